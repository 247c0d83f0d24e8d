// Stand-in for NGUI's UICamera: the UI's event camera. Here it only tells which camera the current touch event came through.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static Camera mCurrentCamera;

	// The camera of the current event; the host may set it, and when it has not, this is Camera.main.
	public static Camera currentCamera
	{
		get { return mCurrentCamera != null ? mCurrentCamera : Camera.main; }
		set { mCurrentCamera = value; }
	}
}
