// Stand-in for NGUI's UIImageButton: a button that can be turned off (then it takes no taps) and shows its normal or disabled sprite.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
	public string normalSprite = "";
	public string hoverSprite = "";
	public string pressedSprite = "";
	public string disabledSprite = "";

	bool mIsEnabled = true;

	// False also when the component itself is disabled.
	public bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set
		{
			mIsEnabled = value;
			UpdateImage();
		}
	}

	// Sets the target sprite to the normal or the disabled sprite; an empty name leaves it as it is.
	void UpdateImage()
	{
		UISprite target = TargetSprite();
		if (target == null) return;
		string name = mIsEnabled ? normalSprite : disabledSprite;
		if (!string.IsNullOrEmpty(name)) target.spriteName = name;
	}

	// NGUI's target: the first sprite on the button or below it. Nothing is created when there is none.
	UISprite TargetSprite()
	{
		UISprite[] sprites = GetComponentsInChildren<UISprite>(true);
		return sprites.Length > 0 ? sprites[0] : null;
	}
}
