namespace WebProtocol
{
	/// <summary>
	/// The difficulty sent to the server (stage_level, mission_level), numbered like DungeonType.
	/// </summary>
	public enum DifficultLevel
	{
		Easy = 0,
		Normal = 1,
		Hard = 2,
	}
}
