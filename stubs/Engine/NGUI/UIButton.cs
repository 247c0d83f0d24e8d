// Stand-in for NGUI's UIButton: a tappable button that can be turned off (then it takes no taps), shows the sprite and colour of its state, and runs its onClick list on a tap.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public string hoverSprite = "";
	public string pressedSprite = "";
	public string disabledSprite = "";

	bool mIsEnabled = true;
	string mNormalSprite = "";
	Color mDefaultColor = Color.white;

	// False also when the component itself is disabled, as in NGUI.
	public bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set
		{
			if (mIsEnabled == value) return;
			mIsEnabled = value;
			UpdateState();
		}
	}

	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value ?? "";
			UpdateState();
		}
	}

	// The colour of the target widget while the button is on.
	public Color defaultColor
	{
		get { return mDefaultColor; }
		set
		{
			mDefaultColor = value;
			UpdateState();
		}
	}

	// A tap: runs onClick when the button is on.
	void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}

	// Shows the state on the target sprite: the normal sprite and default colour when on, the
	// disabled sprite when off. An empty sprite name leaves the sprite as it is, as in NGUI.
	void UpdateState()
	{
		UISprite sprite = TargetSprite();
		if (sprite == null) return;
		string name = mIsEnabled ? mNormalSprite : disabledSprite;
		if (!string.IsNullOrEmpty(name)) sprite.spriteName = name;
		if (mIsEnabled) sprite.color = mDefaultColor;
	}

	// NGUI's tween target: the sprite on the button itself, or else on its "Background" child, as this
	// game's buttons are built. Nothing is created when neither exists.
	UISprite TargetSprite()
	{
		UISprite sprite;
		if (TryGetComponent(out sprite)) return sprite;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (child.name == "Background" && child.TryGetComponent(out sprite)) return sprite;
		}
		return null;
	}
}
