/*
 * Turns the names in wupinName into one announcement text view; an empty or null list logs an
 * error and leaves textView unchanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LuckyNotice
{
	public List<string> wupinName;
	public MyTextView textView;

	public LuckyNotice()
	{
	}

	public void BuildTextView(float fDigMsgWidth)
	{
		string message = string.Empty;
		if (this.wupinName != null && this.wupinName.Count > 0)
		{
			try
			{
				for (int i = 0; i < this.wupinName.Count; i++)
				{
					// Greetings are appended with no separator, so two names run together in one
					// string.
					message += string.Format("恭喜获得：{0}", this.wupinName[i]);
				}
				this.textView = new MyTextView(message, Color.white, fDigMsgWidth, -1f, CommonFont.Size20);
			}
			catch (Exception)
			{
				// If the first construction throws, this retries with the width reduced by one and
				// the arguments in a different order.
				this.textView = new MyTextView(message, Color.white, fDigMsgWidth - 1f, CommonFont.Size20, -1);
			}
		}
		else
		{
			Debuger.LogError("wupinId=null || wupinId.Length <= 0");
		}
	}
}
