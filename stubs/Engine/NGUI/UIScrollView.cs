// Stand-in for NGUI's UIScrollView: a draggable view. Nothing drags it here unless the host or a test sets isDragging;
// when a drag ends, a UICenterOnChild on the same object picks the child to centre, as in NGUI.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	bool mDragging;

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
}
