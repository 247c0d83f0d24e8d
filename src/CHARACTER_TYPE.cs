/// <summary>
/// The older name of the hero types: NINAN is the first hero, CharacterType.AMOS.
/// </summary>
public static class CHARACTER_TYPE
{
	public const CharacterType NINAN = CharacterType.AMOS;
}
