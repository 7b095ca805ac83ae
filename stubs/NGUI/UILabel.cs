// Stand-in for NGUI's UILabel (NGUI is not on any registry): keeps its text; nothing is drawn.
using UnityEngine;

public class UILabel : UIWidget
{
	string mText = string.Empty;

	public string text
	{
		get { return mText; }
		set
		{
			mText = value;
			MarkAsChanged();
		}
	}
}
