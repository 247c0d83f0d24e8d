// Stand-in for NGUI's UICenterOnChild: keeps one child of a scroll view centred and tells which one it is.
// Nothing moves here: the centred child is only recorded.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	GameObject mCenteredObject;

	// The child last centred (null until one is).
	public GameObject centeredObject
	{
		get { return mCenteredObject; }
	}

	// Centres the active child nearest the view's middle, its local origin. The view does not move here,
	// so a child centred before stays centred unless another is nearer.
	public void Recenter()
	{
		Transform nearest = null;
		float best = float.MaxValue;
		if (mCenteredObject != null && mCenteredObject.activeInHierarchy && mCenteredObject.transform.parent == transform)
		{
			nearest = mCenteredObject.transform;
			best = nearest.localPosition.sqrMagnitude;
		}
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeInHierarchy) continue;
			float distance = child.localPosition.sqrMagnitude;
			if (distance < best)
			{
				best = distance;
				nearest = child;
			}
		}
		if (nearest != null) mCenteredObject = nearest.gameObject;
	}

	// Centres the given child.
	public void CenterOn(Transform target)
	{
		if (target != null) mCenteredObject = target.gameObject;
	}
}
