/// <summary>
/// What the goods shop sells: a currency, or the special package offer.
/// </summary>
public enum GoodsType
{
	Gold,
	BlackSoul,
	RedSoul,
	PopupSpecial,
}
