/// <summary>
/// The two heroes, 0-based (the server's character_idx is the value plus one). Both spellings
/// are in use.
/// </summary>
public enum CharacterType
{
	AMOS = 0,
	ANDRA = 1,

	Amos = AMOS,
	Andra = ANDRA,
}
