/// <summary>
/// The languages the game's texts come in; the saved Language define holds their codes
/// ("bra", "chn", "eng", "esp", "jpn", "kor", "rus", "tpe").
/// </summary>
public enum Language
{
	Brazil,
	Chinese,
	English,
	Spain,
	Japanese,
	Korean,
	Russia,
	Taiwan,
}
