/// <summary>
/// The parts of the in-game tutorial (TutorialManager): three base parts shown on the first plays, then
/// the pages of newly owned skills.
/// </summary>
public enum TUTORIAL_TYPE
{
	BASE_TYPE_FIRST,
	BASE_TYPE_SECOND,
	BASE_TYPE_THIRD,
	SKILL_TYPE,
}
