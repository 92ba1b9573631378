/*
 * Keeps one shared font from Resources and font sizes scaled by Utils.scaleX. Load(true) loads the
 * font only if none is held and recomputes every size from its base number, so repeated calls
 * never compound (scaleX 1.5 gives Size20 30); Load(false) drops the font but keeps the sizes.
 */
using UnityEngine;

public class CommonFont {
	public static Font commonFont = null;
	
	public static int Size50 = 50;
	public static int Size30 = 30;

	public static int Size28 = 28;
	public static int Size26 = 26;
	public static int Size24 = 24;
	public static int Size22 = 22;
	public static int Size20 = 20;
    public static int Size16 = 16;

	public static void Load(bool isLoad)
	{
		if(isLoad)
		{
            if (!commonFont)
			    commonFont = (Font)Resources.Load("Font/Font", typeof(Font));
			Size50 = (int)(Utils.scaleX * 50);
			Size30 = (int)(Utils.scaleX * 30);
			Size28 = (int)(Utils.scaleX * 28);
			Size26 = (int)(Utils.scaleX * 26);
			Size24 = (int)(Utils.scaleX * 24);
			Size22 = (int)(Utils.scaleX * 22);
			Size20 = (int)(Utils.scaleX * 20);
            Size16 = (int)(Utils.scaleX * 16);
		}else
		{
			commonFont = null;
		}
	}
}
