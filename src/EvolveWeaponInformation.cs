/// <summary>
/// Weapon mission data: target, stage, progress, goal and text, plus a goods cost whose type
/// defaults to "Gold".
/// </summary>
public class EvolveWeaponInformation
{
	public int nWeaponType;
	public string targetMonster = string.Empty;
	public Constants.MISSION_TYPE missionType;
	public int nTargetStage;
	public int nMissionProgress;
	public int nMissionGoal;
	public string missionText = string.Empty;
	public int nNeedGoodsValue;
	public string needGoodsType = "Gold";
}
