using UnityEngine;

/// <summary>
/// A pad reading: the angle in degrees (0 to 360, -1 on an exact axis), its direction sector and the unit
/// move vector.
/// </summary>
public struct DirectionAndAngle
{
	public float angle;
	public DIRECTION direction;
	public Vector2 distance;
}
