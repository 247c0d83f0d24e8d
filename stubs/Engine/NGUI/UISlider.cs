// Stand-in for NGUI's UISlider: a value from 0 to 1, optionally in steps, that runs its onChange list when it changes.
using System.Collections.Generic;
using UnityEngine;

public class UISlider : MonoBehaviour
{
	// With more than one step the value snaps to 0, 1/(n-1), 2/(n-1) ... 1.
	public int numberOfSteps;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	float mValue = 1f;

	// Kept within 0..1. A change of the (stepped) value runs onChange while the slider is active and enabled, as in NGUI.
	public float value
	{
		get
		{
			if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return mValue;
		}
		set
		{
			float val = Mathf.Clamp01(value);
			if (mValue == val) return;
			float before = this.value;
			mValue = val;
			if (before != this.value && isActiveAndEnabled) EventDelegate.Execute(onChange);
		}
	}
}
