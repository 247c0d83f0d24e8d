// Stand-in for NGUI's UIScrollView: a draggable view. The host's finger drags it: a finger put down and moved
// while the view is active drags it (a test may also set isDragging); when a drag ends, a UICenterOnChild on the
// same object picks the child to centre, as in NGUI.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	bool mDragging;
	Vector2 mPressPosition;

	// How far the finger of the last drag moved along x (negative: to the left).
	public float dragX { get; private set; }

	// True while a finger drags the view.
	public bool isDragging
	{
		get { return mDragging; }
		set
		{
			bool ended = mDragging && !value;
			mDragging = value;
			UICenterOnChild center;
			if (ended && TryGetComponent(out center) && center.enabled) center.Recenter();
		}
	}

	void Update()
	{
		if (Input.touchCount == 0) return;
		Touch touch = Input.GetTouch(0);
		if (touch.phase == TouchPhase.Began)
		{
			mPressPosition = touch.position;
			dragX = 0f;
		}
		else if (touch.phase == TouchPhase.Moved)
		{
			dragX = touch.position.x - mPressPosition.x;
			if (!mDragging) isDragging = true;
		}
		else if (touch.phase == TouchPhase.Ended && mDragging)
		{
			isDragging = false;
		}
	}
}
