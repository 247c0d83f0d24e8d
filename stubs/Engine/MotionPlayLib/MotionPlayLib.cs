// Stand-in for the tilt-sensor device library the virtual pad can read: no sensor is attached here, so its
// data is never valid and both axes read zero.
public static class MotionPlayLib
{
	public static bool IsSensorDataValid() { return false; }
	public static float GetX() { return 0f; }
	public static float GetY() { return 0f; }
}
