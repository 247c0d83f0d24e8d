/*
 * Static helpers that adapt UI laid out for a 1136 by 640 design screen to the device's real size.
 * The screen width, height and ratios are captured once in static fields, and every method
 * computes from them. Left and right alignment move an x coordinate so its distance from the
 * design edge is kept from the device's visible edge. Top and bottom alignment do the same for y,
 * using the visible height when the width is fixed at 1136.
 */
using UnityEngine;

public class LandscapeUIUtility
{
	/// <summary>
	/// 원본 화면 사이즈
	/// </summary>
	public static float _originScreenWidth = 1136f;	// 원본 가로사이즈
	public static float _originScreenHeight = 640f;	// 원본 세로사이즈

	/// <summary>
	/// 원본 화면 비율
	/// </summary>
	public static float _defaultRatio = _originScreenHeight / _originScreenWidth;

	/// <summary>
	/// 현재 화면 사이즈
	/// </summary>
	public static float _screenWidth = Screen.width;
	public static float _screenHeight = Screen.height;

	/// <summary>
	/// 현재 화면 비율
	/// </summary>
	public static float _screenRatio = _screenWidth / _screenHeight;

	/// <summary>
	/// Ui 카메라 비율에 맞게 조정하는 함수
	/// </summary>
	public static void SetUICameraSize(Camera uiCamera, GameObject resizeObject)
	{
		// Height over the design height; a 1280-pixel-tall screen gives 2, while any screen 640 or
		// shorter returns with nothing changed.
		double changeRatio = _screenHeight / _originScreenHeight;

		if (changeRatio <= 1)
			return;

		// Any screen taller than 640 pixels gets the same 90% width squeeze and orthographic size
		// of 1.1, however much taller it is.
		resizeObject.transform.localScale = new Vector3(0.9f, 1f, 1f);
		uiCamera.orthographicSize = 1.1f;
	}

	/// <summary>
	/// Aos 에서 처리해줘야되는 세로사이즈 리턴
	/// </summary>
	public static int GetManualHeight()
	{
		// Scales the screen height by the factor that maps the device width to 1136; 1920 by 1080
		// gives 1136/1920*1080 = 639, and 2048 by 1536 gives 852, truncated to int.
		return (int)((_originScreenWidth / _screenWidth) * _screenHeight);
	}

	public enum AlignmentType
	{
		Alignment_None,
		Alignment_Left,
		Alignment_Right,
		Alignment_Top,
		Alignment_Bottom,
	}

	public static void SetLandScapeUIAlignment(GameObject uiObject, AlignmentType type)
	{
		// Visible width in design units when the height is held at 640; on 1920 by 1080 it is
		// 1920*640/1080 ≈ 1137.8, so each edge sits about 568.9 from the centre.
		float tempMaxLinePosX = (_screenWidth * _originScreenHeight) / _screenHeight;
		float tempPosX = uiObject.transform.localPosition.x;

		switch (type)
		{
			case AlignmentType.Alignment_Left:
				// Signed distance from the design left edge at -568, kept from the device's left
				// edge: x = -500 gives -68, and on 1920 by 1080 the new x is -568.9 + 68 = -500.9.
				float tempLeftXDistance = -_originScreenWidth * 0.5f - tempPosX;
				uiObject.transform.localPosition = new Vector3(-(tempMaxLinePosX / 2f) - tempLeftXDistance, uiObject.transform.localPosition.y, uiObject.transform.localPosition.z);
				break;
			case AlignmentType.Alignment_Right:
				float tempRightXDistance = _originScreenWidth * 0.5f - tempPosX;
				uiObject.transform.localPosition = new Vector3((tempMaxLinePosX / 2f) - tempRightXDistance, uiObject.transform.localPosition.y, uiObject.transform.localPosition.z);
				break;
			case AlignmentType.Alignment_None:
				break;
		}
	}

	/// <summary>
	/// Same arithmetic as SetLandScapeUIAlignment applied to a position value; any type other than
	/// left or right returns the position unchanged.
	/// </summary>
	public static Vector3 GetConvertedPosition(Vector3 position, AlignmentType type)
	{
		float tempMaxLinePosX = (_screenWidth * _originScreenHeight) / _screenHeight;
		float tempPosX = position.x;

		if (type == AlignmentType.Alignment_Left)
		{
			float tempLeftXDistance = -_originScreenWidth * 0.5f - tempPosX;
			return new Vector3(-(tempMaxLinePosX / 2f) - tempLeftXDistance, position.y, position.z);
		}
		else if (type == AlignmentType.Alignment_Right)
		{
			float tempRightXDistance = _originScreenWidth * 0.5f - tempPosX;
			return new Vector3((tempMaxLinePosX / 2f) - tempRightXDistance, position.y, position.z);
		}
		else
			return position;
	}


	public static void Set_IMAX_UIAlignment(GameObject uiObject, AlignmentType type)
	{
		// Half the visible height in design units when the width is held at 1136:
		// 1136/2048*1536*0.5 = 426 on a 2048 by 1536 screen, against 320 on the design screen.
		float tempMaxLineHeight = (_originScreenWidth / _screenWidth * _screenHeight) * 0.5f;
		float tempHeight = uiObject.transform.localPosition.y;

		switch (type)
		{
			case AlignmentType.Alignment_Top:
				// Keeps the object's gap below the design top edge at 320: y = 300 gives a gap of
				// 20, so on the 2048 by 1536 screen the new y is 426 - 20 = 406.
				float tempTopYDistance = _originScreenHeight * 0.5f - tempHeight;
				uiObject.transform.localPosition = new Vector3(uiObject.transform.localPosition.x, tempMaxLineHeight - tempTopYDistance, uiObject.transform.localPosition.z);
				break;
			case AlignmentType.Alignment_Bottom:
				float tempBottomYDistance = -_originScreenHeight * 0.5f - tempHeight;
				uiObject.transform.localPosition = new Vector3(uiObject.transform.localPosition.x, -tempMaxLineHeight - tempBottomYDistance, uiObject.transform.localPosition.z);
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// For any type other than top or bottom this returns Vector3.zero rather than the input,
	/// unlike GetConvertedPosition.
	/// </summary>
	public static Vector3 GetConvertedIMaxPosition(Vector3 position, AlignmentType type)
	{
		float tempMaxLineHeight = (_originScreenWidth / _screenWidth * _screenHeight) * 0.5f;
		float tempHeight = position.y;

		switch (type)
		{
			case AlignmentType.Alignment_Top:
				float tempTopYDistance = _originScreenHeight * 0.5f - tempHeight;
				return new Vector3(position.x, tempMaxLineHeight - tempTopYDistance, position.z);
			case AlignmentType.Alignment_Bottom:
				float tempBottomYDistance = -_originScreenHeight * 0.5f - tempHeight;
				return new Vector3(position.x, -tempMaxLineHeight - tempBottomYDistance, position.z);
			default:
				return Vector3.zero;
		}
	}
}
