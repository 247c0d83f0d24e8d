/// <summary>
/// The four pad directions; DIRECTION_TOTAL stands for none.
/// </summary>
public enum DIRECTION
{
	DIRECTION_UP,
	DIRECTION_DOWN,
	DIRECTION_LEFT,
	DIRECTION_RIGHT,
	DIRECTION_TOTAL
}
