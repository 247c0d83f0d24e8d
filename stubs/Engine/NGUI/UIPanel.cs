// Stand-in for NGUI's UIPanel: the holder of a group of widgets, with an alpha that fades them all and a draw depth.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	float mAlpha = 1f;
	int mDepth;

	// As in NGUI, the alpha is kept within 0..1.
	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}
}
