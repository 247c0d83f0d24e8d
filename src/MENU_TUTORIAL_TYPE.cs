/// <summary>
/// The five one-time menu tutorials of MenuTutorialManager.
/// </summary>
public enum MENU_TUTORIAL_TYPE
{
	DIFFICULTY_TYPE,
	EQUIP_TYPE,
	FRIEND_TYPE,
	STAGE_TYPE,
	SWAP_TYPE,
}
