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
	// so a child centred before stays centred unless another is nearer; after a drag along x the next
	// active child in the drag's direction is centred instead (a finger moving left brings in the child
	// after the centred one), as on a row of children laid out one view apart.
	public void Recenter()
	{
		UIScrollView view;
		if (mCenteredObject != null && mCenteredObject.transform.parent == transform && TryGetComponent(out view) && view.dragX != 0f)
		{
			int step = view.dragX < 0f ? 1 : -1;
			int current = 0;
			while (transform.GetChild(current) != mCenteredObject.transform) current++;
			for (int i = current + step; i >= 0 && i < transform.childCount; i += step)
			{
				if (transform.GetChild(i).gameObject.activeInHierarchy)
				{
					mCenteredObject = transform.GetChild(i).gameObject;
					return;
				}
			}
			return;
		}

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
