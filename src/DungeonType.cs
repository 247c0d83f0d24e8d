/// <summary>
/// The dungeon difficulty, also used as an index (0, 1, 2) and cast to WebProtocol.DifficultLevel.
/// </summary>
public enum DungeonType
{
	Easy = 0,
	Normal = 1,
	Hard = 2,
}
