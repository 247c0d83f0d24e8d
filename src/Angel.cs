using UnityEngine;

/// <summary>
/// The hero's companion: it floats behind and above the hero it is given and eases after it.
/// </summary>
public class Angel : MonoBehaviour
{
	private Transform targetTransform;

	// Place beside the hero: behind it on x (the side away from its facing), above it and a little back.
	private float fDistanceBehind = 0.6f;
	private float fHeight = 1.2f;
	private float fDepth = 0.3f;
	private float fFollowSpeed = 4.0f;

	public void SetTargetTransform(Transform target)
	{
		targetTransform = target;
	}

	void Update()
	{
		if(null == targetTransform)
		{
			return;
		}

		// Yaw 270 looks left, so the angel keeps to the hero's right; otherwise to its left.
		float side = (1.0f > Mathf.Abs(270.0f - targetTransform.eulerAngles.y)) ? 1.0f : -1.0f;
		Vector3 positionGoal = targetTransform.position + new Vector3(side * fDistanceBehind, fHeight, fDepth);

		// Each frame covers a part of the remaining gap, so the angel trails the hero smoothly.
		float factor = Mathf.Min(1.0f, fFollowSpeed * Time.deltaTime);
		transform.position = transform.position + (positionGoal - transform.position) * factor;
		transform.rotation = targetTransform.rotation;
	}
}
