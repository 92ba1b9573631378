/*
 * Loads and releases a fixed set of UI textures from Resources paths under "UI/" and keeps them in
 * static fields for other UI code. LoadCommonTexture(true) fills every field, and
 * LoadCommonTexture(false) passes each texture to Resources.UnloadAsset. Single textures go
 * through LoadTexture, whose out parameter is written back to the same static field that was
 * passed in.
 */
using UnityEngine;

public class CommonTexture
{
	public static UnityEngine.Texture2D[] PropsColorBGSquare;

	public static UnityEngine.Texture2D[] PropsColorStarSquare;

	public static UnityEngine.Texture2D SelectFrameSquare;

	public static UnityEngine.Texture2D PropsBGSquare;

	public static UnityEngine.Texture2D SelectRound;

	public static UnityEngine.Texture2D SkillBGRound;

	public static UnityEngine.Texture2D rotateImage1;

	public static UnityEngine.Texture2D rotateImage2;

	public static UnityEngine.Texture2D LuckyAward;

	public static void LoadCommonTexture(bool load)
	{
		if (load)
		{
			LoadPropsColorBGSquare(load: true);
			LoadSelectFrameSquare(load: true);
			LoadPropsBGSquare(load: true);
			LoadSelectRound(load: true);
			LoadSkillBGRound(load: true);
			LoadRoateImage(load: true);
			LoadLuckyAward(load: true);
		}
		else
		{
			LoadRoateImage(load: false);
			LoadPropsColorBGSquare(load: false);
			LoadSelectFrameSquare(load: false);
			LoadPropsBGSquare(load: false);
			LoadSkillBGRound(load: false);
			LoadSelectRound(load: false);
			LoadLuckyAward(load: false);
		}
	}

	/// <summary>
	/// Loads five border textures and four star slots; all four star slots load the same resource
	/// path. Unloading walks the longer border array and unloads a star entry only while i is below
	/// the star array's length, so at i = 4 only PropsColorBGSquare[4] is unloaded. Unloading reads
	/// both arrays' lengths, so it needs a prior load.
	/// </summary>
	private static void LoadPropsColorBGSquare(bool load)
	{
		if (load)
		{
			PropsColorBGSquare = new UnityEngine.Texture2D[5];
			PropsColorStarSquare = new UnityEngine.Texture2D[4];
			PropsColorBGSquare[0] = (UnityEngine.Texture2D)UnityEngine.Resources.Load("UI/ui_biankuang_bai", typeof(UnityEngine.Texture2D));
			PropsColorBGSquare[1] = (UnityEngine.Texture2D)UnityEngine.Resources.Load("UI/ui_biankuang_lv", typeof(UnityEngine.Texture2D));
			PropsColorBGSquare[2] = (UnityEngine.Texture2D)UnityEngine.Resources.Load("UI/ui_biankuang_zi", typeof(UnityEngine.Texture2D));
			PropsColorBGSquare[3] = (UnityEngine.Texture2D)UnityEngine.Resources.Load("UI/ui_biankuang_cheng", typeof(UnityEngine.Texture2D));
			PropsColorBGSquare[4] = (UnityEngine.Texture2D)UnityEngine.Resources.Load("UI/ui_biankuang_jin", typeof(UnityEngine.Texture2D));
			PropsColorStarSquare[0] = (UnityEngine.Texture2D)UnityEngine.Resources.Load("UI/ui_xingxing", typeof(UnityEngine.Texture2D));
			PropsColorStarSquare[1] = (UnityEngine.Texture2D)UnityEngine.Resources.Load("UI/ui_xingxing", typeof(UnityEngine.Texture2D));
			PropsColorStarSquare[2] = (UnityEngine.Texture2D)UnityEngine.Resources.Load("UI/ui_xingxing", typeof(UnityEngine.Texture2D));
			PropsColorStarSquare[3] = (UnityEngine.Texture2D)UnityEngine.Resources.Load("UI/ui_xingxing", typeof(UnityEngine.Texture2D));
			return;
		}
		for (int i = 0; i < PropsColorBGSquare.Length; i++)
		{
			UnityEngine.Resources.UnloadAsset(PropsColorBGSquare[i]);
			if (i < PropsColorStarSquare.Length)
			{
				UnityEngine.Resources.UnloadAsset(PropsColorStarSquare[i]);
			}
		}
		PropsColorBGSquare = null;
	}

	private static void LoadSelectFrameSquare(bool load)
	{
		LoadTexture(load, "xuanzhongzhuangtaifang", SelectFrameSquare, out SelectFrameSquare);
	}

	private static void LoadPropsBGSquare(bool load)
	{
		LoadTexture(load, "fangkuang", PropsBGSquare, out PropsBGSquare);
	}

	private static void LoadSelectRound(bool load)
	{
		LoadTexture(load, "xuanzhongzhuangtaiyuan", SelectRound, out SelectRound);
	}

	private static void LoadSkillBGRound(bool load)
	{
		LoadTexture(load, "yuankuang", SkillBGRound, out SkillBGRound);
	}

	private static void LoadRoateImage(bool load)
	{
		LoadTexture(load, "texiao3", rotateImage1, out rotateImage1);
		LoadTexture(load, "texiao4", rotateImage2, out rotateImage2);
	}

	private static void LoadLuckyAward(bool load)
	{
		LoadTexture(load, "choujianganniu", LuckyAward, out LuckyAward);
	}

	/// <summary>
	/// tex1 carries the field's current value in. On load it is replaced by the asset at "UI/" +
	/// file, and on unload it is passed to UnloadAsset. Either way it comes back through tex2, so
	/// the caller's field holds the loaded texture, or after unload the same reference it had
	/// before.
	/// </summary>
	private static void LoadTexture(bool load, string file, UnityEngine.Texture2D tex1, out UnityEngine.Texture2D tex2)
	{
		tex2 = null;
		if (load)
		{
			tex1 = (UnityEngine.Texture2D)UnityEngine.Resources.Load("UI/" + file, typeof(UnityEngine.Texture2D));
		}
		else
		{
			UnityEngine.Resources.UnloadAsset(tex1);
		}
		tex2 = tex1;
	}
}
