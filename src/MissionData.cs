/// <summary>
/// The day's three missions: the index of each in the mission table, the progress made and whether
/// its reward was taken. MissionPanelManager writes the AlreadyReward flags, then calls
/// MissionManager.GetReward to keep them.
/// </summary>
public class MissionData
{
	public int EasyIndex;
	public int NormalIndex;
	public int HardIndex;

	public int EasyProgress;
	public int NormalProgress;
	public int HardProgress;

	public bool EasyAlreadyReward;
	public bool NormalAlreadyReward;
	public bool HardAlreadyReward;
}
