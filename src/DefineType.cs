/// <summary>
/// The settings kept by DefineManager. Dungeon_Easy, Dungeon_Normal and Dungeon_Hard stay in this
/// order: ResultPanelManager adds 1 to one of them to reach the next difficulty's key.
/// </summary>
public enum DefineType
{
	Language,
	AcceptUserAgreement,
	GuestMode,
	UpgradePack,
	StarterPack,
	ContinualPlay,
	EventDungeon,
	Dungeon_Easy,
	Dungeon_Normal,
	Dungeon_Hard,
	DungeonOpen,
	Potion,
	WeaponAmos,
	WeaponAndra,
	Angel,
	SkillAmos,
	SkillAndra,
	PlayTutorial,
	DailyReward,
	DayRewardDay,
	IsDailyReward,
	SkinsAmosCharacter,
	SkinsAndraCharacter,
}
