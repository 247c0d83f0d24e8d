// Stand-in for NGUI's UILabel: a widget that shows a line of text (NGUI colour tags such as "[f0ebdc]" stay in it).
public class UILabel : UIWidget
{
	string mText = "";

	// As in NGUI, null is kept as "".
	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}
