// Stand-in for NGUI's UICamera: the UI's event camera. It tells which camera the current touch event came through, and,
// on the UI's camera object, hands the finger to the UI as NGUI does: the object whose box collider is under the touch
// gets OnPress(true), OnDrag while the finger moves and OnPress(false) when it lifts.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static Camera mCurrentCamera;
	GameObject mPressed;
	Vector2 mLastPosition;

	// The camera of the current event; the host may set it, and when it has not, this is Camera.main.
	public static Camera currentCamera
	{
		get { return mCurrentCamera != null ? mCurrentCamera : Camera.main; }
		set { mCurrentCamera = value; }
	}

	void Update()
	{
		if (Input.touchCount == 0) return;
		Touch touch = Input.GetTouch(0);
		if (touch.phase == TouchPhase.Began)
		{
			// Screen and world are one here (the cameras draw nothing), so the ray goes into the screen at the touch.
			RaycastHit hit;
			mPressed = Physics.Raycast(new Ray(new Vector3(touch.position.x, touch.position.y, -1000f), Vector3.forward), out hit) ? hit.collider.gameObject : null;
			if (mPressed != null) mPressed.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		}
		else if (mPressed == null) return;
		else if (touch.phase == TouchPhase.Moved && touch.position != mLastPosition)
			mPressed.SendMessage("OnDrag", touch.position - mLastPosition, SendMessageOptions.DontRequireReceiver);
		else if (touch.phase == TouchPhase.Ended)
		{
			mPressed.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			mPressed = null;
		}
		mLastPosition = touch.position;
	}
}
