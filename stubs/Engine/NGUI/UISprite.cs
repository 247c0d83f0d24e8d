// Stand-in for NGUI's UISprite: a widget that shows one image of an atlas, known here only by its sprite name.
public class UISprite : UIWidget
{
	string mSpriteName = "";

	// As in NGUI, null is kept as "".
	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value ?? ""; }
	}
}
