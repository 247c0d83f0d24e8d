/// <summary>
/// The item shop tabs. Weapon comes first, so a new shop opens on the weapon tab.
/// </summary>
public enum ItemShopType
{
	Weapon,
	Angel,
	Skill,
	Misc,
}
