/// <summary>
/// Builds a shared palette of eleven text colors and, from it, ready-made IMGUI text styles that
/// other UI code reads through static arrays. Load first fills textColors and then a hex string for
/// each color. For each of eight font sizes it then allocates five arrays, one per alignment, each
/// sized to the palette, and fills them so the style at index i uses color i. Every style takes the
/// font held in CommonFont.commonFont, turns on word wrap and sets only its normal-state text
/// color. All fields stay null until Load runs, and because styles read CommonFont at that moment,
/// the font must be ready first.
/// </summary>
public class CommonText
{
	/// <summary>
	/// Size-16 styles with text vertically centered and left aligned; after Load, index i pairs
	/// with textColors[i], so the array holds exactly one style per palette color.
	/// </summary>
	public static UnityEngine.GUIStyle[] str16leftStyles;

	/// <summary>
	/// Horizontally and vertically centered counterpart of str16leftStyles, with the same font size
	/// and color indexing.
	/// </summary>
	public static UnityEngine.GUIStyle[] str16middleStyles;

	/// <summary>
	/// MiddleRight anchor: text is vertically centered and pushed against the right edge of the
	/// rect it is drawn in.
	/// </summary>
	public static UnityEngine.GUIStyle[] str16rightStyles;

	/// <summary>
	/// LowerRight anchor: text sits against the bottom and right edges of the draw rect.
	/// </summary>
	public static UnityEngine.GUIStyle[] str16lowerrightStyles;

	/// <summary>
	/// UpperLeft anchor: text starts at the top-left corner and, with word wrap on, flows downward
	/// through the rect.
	/// </summary>
	public static UnityEngine.GUIStyle[] str16upperleftStyles;

	/// <summary>
	/// Same five-alignment layout as the size-16 group, built with CommonFont.Size20; the number in
	/// each name is matched to a CommonFont size field in Load, not to a pixel value set in this
	/// class.
	/// </summary>
	public static UnityEngine.GUIStyle[] str20leftStyles;

	public static UnityEngine.GUIStyle[] str20middleStyles;

	public static UnityEngine.GUIStyle[] str20rightStyles;

	public static UnityEngine.GUIStyle[] str20lowerrightStyles;

	public static UnityEngine.GUIStyle[] str20upperleftStyles;

	/// <summary>
	/// Size-22 group; like every group it is null before Load, and each Load call replaces it with
	/// a fresh array of new styles.
	/// </summary>
	public static UnityEngine.GUIStyle[] str22leftStyles;

	public static UnityEngine.GUIStyle[] str22middleStyles;

	public static UnityEngine.GUIStyle[] str22rightStyles;

	public static UnityEngine.GUIStyle[] str22lowerrightStyles;

	public static UnityEngine.GUIStyle[] str22upperleftStyles;

	/// <summary>
	/// Size-24 group; callers holding an array from an earlier Load keep the old objects, because
	/// Load assigns new arrays rather than refilling existing ones.
	/// </summary>
	public static UnityEngine.GUIStyle[] str24leftStyles;

	public static UnityEngine.GUIStyle[] str24middleStyles;

	public static UnityEngine.GUIStyle[] str24rightStyles;

	public static UnityEngine.GUIStyle[] str24lowerrightStyles;

	public static UnityEngine.GUIStyle[] str24upperleftStyles;

	/// <summary>
	/// Size-26 group, indexed by palette color like all the others.
	/// </summary>
	public static UnityEngine.GUIStyle[] str26leftStyles;

	public static UnityEngine.GUIStyle[] str26middleStyles;

	public static UnityEngine.GUIStyle[] str26rightStyles;

	public static UnityEngine.GUIStyle[] str26lowerrightStyles;

	public static UnityEngine.GUIStyle[] str26upperleftStyles;

	/// <summary>
	/// Size-28 group, built from CommonFont.Size28.
	/// </summary>
	public static UnityEngine.GUIStyle[] str28leftStyles;

	public static UnityEngine.GUIStyle[] str28middleStyles;

	public static UnityEngine.GUIStyle[] str28rightStyles;

	public static UnityEngine.GUIStyle[] str28lowerrightStyles;

	public static UnityEngine.GUIStyle[] str28upperleftStyles;

	/// <summary>
	/// Size-30 group, built from CommonFont.Size30.
	/// </summary>
	public static UnityEngine.GUIStyle[] str30leftStyles;

	public static UnityEngine.GUIStyle[] str30middleStyles;

	public static UnityEngine.GUIStyle[] str30rightStyles;

	public static UnityEngine.GUIStyle[] str30lowerrightStyles;

	public static UnityEngine.GUIStyle[] str30upperleftStyles;

	/// <summary>
	/// Size-50 group; the last block filled by Load, from CommonFont.Size50.
	/// </summary>
	public static UnityEngine.GUIStyle[] str50leftStyles;

	public static UnityEngine.GUIStyle[] str50middleStyles;

	public static UnityEngine.GUIStyle[] str50rightStyles;

	public static UnityEngine.GUIStyle[] str50lowerrightStyles;

	public static UnityEngine.GUIStyle[] str50upperleftStyles;

	/// <summary>
	/// Palette of eleven colors built in Load from 0-255 channel values divided by 255; its length
	/// sets the length of every style array, so adding a color here adds one style to each of the
	/// forty arrays.
	/// </summary>
	public static UnityEngine.Color[] textColors;

	/// <summary>
	/// Hex strings for the palette, produced by Utils.ColorToHex from textColors at the same index.
	/// </summary>
	public static string[] strTextColors;

	public static void Load(bool isLoad)
	{
		// The palette size fixed here drives every loop below, since each style array is allocated
		// with textColors.Length.
		textColors = new UnityEngine.Color[11];
		// Divisor that turns byte-style channel values into Unity's 0-1 float range; for example
		// 150f / num is about 0.588.
		float num = 255f;
		// Index 0 is pure white; the three-argument Color constructor leaves alpha at 1, so every
		// palette entry is fully opaque.
		textColors[0] = new UnityEngine.Color(1f, 1f, 1f);
		// Entries are written as 0-255 triples: index 1 is (50, 150, 45), which becomes about
		// (0.196, 0.588, 0.176) after division.
		textColors[1] = new UnityEngine.Color(50f / num, 150f / num, 45f / num);
		textColors[2] = new UnityEngine.Color(50f / num, 127f / num, 145f / num);
		textColors[3] = new UnityEngine.Color(106f / num, 35f / num, 161f / num);
		textColors[4] = new UnityEngine.Color(128f / num, 86f / num, 36f / num);
		textColors[5] = new UnityEngine.Color(225f / num, 225f / num, 102f / num);
		textColors[6] = new UnityEngine.Color(193f / num, 82f / num, 82f / num);
		textColors[7] = new UnityEngine.Color(163f / num, 43f / num, 43f / num);
		// Index 8 is pure black, the only entry with all three channels at zero.
		textColors[8] = new UnityEngine.Color(0f, 0f, 0f);
		// Indexes 9 and 10 are near-neutral grays, their channels differing by at most 14 out of
		// 255 (181, 189, 195 for index 10).
		textColors[9] = new UnityEngine.Color(123f / num, 124f / num, 125f / num);
		textColors[10] = new UnityEngine.Color(181f / num, 189f / num, 195f / num);
		// The array has 15 slots, but only indexes 0 to 10 are assigned below; indexes 11 to 14
		// keep the default null for strings.
		strTextColors = new string[15];
		// Each hex string comes from the already-built Color at the same index, so editing a
		// palette entry above changes its hex form too; the string format is whatever
		// Utils.ColorToHex produces.
		strTextColors[0] = Utils.ColorToHex(textColors[0]);
		strTextColors[1] = Utils.ColorToHex(textColors[1]);
		strTextColors[2] = Utils.ColorToHex(textColors[2]);
		strTextColors[3] = Utils.ColorToHex(textColors[3]);
		strTextColors[4] = Utils.ColorToHex(textColors[4]);
		strTextColors[5] = Utils.ColorToHex(textColors[5]);
		strTextColors[6] = Utils.ColorToHex(textColors[6]);
		strTextColors[7] = Utils.ColorToHex(textColors[7]);
		strTextColors[8] = Utils.ColorToHex(textColors[8]);
		strTextColors[9] = Utils.ColorToHex(textColors[9]);
		strTextColors[10] = Utils.ColorToHex(textColors[10]);
		// All five size-16 arrays are allocated before the loop so each iteration can fill every
		// alignment at the same color index.
		str16leftStyles = new UnityEngine.GUIStyle[textColors.Length];
		str16rightStyles = new UnityEngine.GUIStyle[textColors.Length];
		str16middleStyles = new UnityEngine.GUIStyle[textColors.Length];
		str16lowerrightStyles = new UnityEngine.GUIStyle[textColors.Length];
		str16upperleftStyles = new UnityEngine.GUIStyle[textColors.Length];
		// The bound is str16leftStyles.Length, which equals textColors.Length, so i stays valid
		// both for textColors and for all five arrays of this size.
		for (int i = 0; i < str16leftStyles.Length; i++)
		{
			// Each entry gets its own GUIStyle object; nothing is shared across alignments or
			// colors, so changing one entry at runtime affects only that size, alignment and color
			// combination.
			str16leftStyles[i] = new UnityEngine.GUIStyle();
			// The font is read from CommonFont at this moment; later changes to
			// CommonFont.commonFont do not reach styles already built, and a null font makes Unity
			// fall back to the current GUISkin's font.
			str16leftStyles[i].font = CommonFont.commonFont;
			str16leftStyles[i].fontSize = CommonFont.Size16;
			str16leftStyles[i].alignment = UnityEngine.TextAnchor.MiddleLeft;
			// Word wrap lets long text break onto further lines inside the rect instead of running
			// past its width.
			str16leftStyles[i].wordWrap = true;
			// Only the normal state gets a color, so hover, active and focused states keep the
			// defaults of a new GUIStyle.
			str16leftStyles[i].normal.textColor = textColors[i];
			// The middle style differs from the left one only in alignment; font, size, wrap and
			// color are set the same way.
			str16middleStyles[i] = new UnityEngine.GUIStyle();
			str16middleStyles[i].font = CommonFont.commonFont;
			str16middleStyles[i].fontSize = CommonFont.Size16;
			str16middleStyles[i].alignment = UnityEngine.TextAnchor.MiddleCenter;
			str16middleStyles[i].wordWrap = true;
			str16middleStyles[i].normal.textColor = textColors[i];
			str16rightStyles[i] = new UnityEngine.GUIStyle();
			str16rightStyles[i].font = CommonFont.commonFont;
			str16rightStyles[i].fontSize = CommonFont.Size16;
			str16rightStyles[i].alignment = UnityEngine.TextAnchor.MiddleRight;
			str16rightStyles[i].wordWrap = true;
			str16rightStyles[i].normal.textColor = textColors[i];
			// LowerRight is the only bottom-anchored alignment in each group; together with
			// UpperLeft it breaks the otherwise vertically centered set.
			str16lowerrightStyles[i] = new UnityEngine.GUIStyle();
			str16lowerrightStyles[i].font = CommonFont.commonFont;
			str16lowerrightStyles[i].fontSize = CommonFont.Size16;
			str16lowerrightStyles[i].alignment = UnityEngine.TextAnchor.LowerRight;
			str16lowerrightStyles[i].wordWrap = true;
			str16lowerrightStyles[i].normal.textColor = textColors[i];
			str16upperleftStyles[i] = new UnityEngine.GUIStyle();
			str16upperleftStyles[i].font = CommonFont.commonFont;
			str16upperleftStyles[i].fontSize = CommonFont.Size16;
			str16upperleftStyles[i].alignment = UnityEngine.TextAnchor.UpperLeft;
			str16upperleftStyles[i].wordWrap = true;
			str16upperleftStyles[i].normal.textColor = textColors[i];
		}
		// Size-20 block repeats the size-16 pattern; for example str20rightStyles[7] ends up with
		// Size20, MiddleRight and color (163, 43, 43) divided by 255.
		str20leftStyles = new UnityEngine.GUIStyle[textColors.Length];
		str20rightStyles = new UnityEngine.GUIStyle[textColors.Length];
		str20middleStyles = new UnityEngine.GUIStyle[textColors.Length];
		str20lowerrightStyles = new UnityEngine.GUIStyle[textColors.Length];
		str20upperleftStyles = new UnityEngine.GUIStyle[textColors.Length];
		// Separate loop variable per block; each loop runs eleven times, once per palette color.
		for (int j = 0; j < str20leftStyles.Length; j++)
		{
			str20leftStyles[j] = new UnityEngine.GUIStyle();
			str20leftStyles[j].font = CommonFont.commonFont;
			// The font size constant is the only setting that sets this group apart from the
			// size-16 one.
			str20leftStyles[j].fontSize = CommonFont.Size20;
			str20leftStyles[j].alignment = UnityEngine.TextAnchor.MiddleLeft;
			str20leftStyles[j].wordWrap = true;
			str20leftStyles[j].normal.textColor = textColors[j];
			str20middleStyles[j] = new UnityEngine.GUIStyle();
			str20middleStyles[j].font = CommonFont.commonFont;
			str20middleStyles[j].fontSize = CommonFont.Size20;
			str20middleStyles[j].alignment = UnityEngine.TextAnchor.MiddleCenter;
			str20middleStyles[j].wordWrap = true;
			str20middleStyles[j].normal.textColor = textColors[j];
			str20rightStyles[j] = new UnityEngine.GUIStyle();
			str20rightStyles[j].font = CommonFont.commonFont;
			str20rightStyles[j].fontSize = CommonFont.Size20;
			str20rightStyles[j].alignment = UnityEngine.TextAnchor.MiddleRight;
			str20rightStyles[j].wordWrap = true;
			str20rightStyles[j].normal.textColor = textColors[j];
			str20lowerrightStyles[j] = new UnityEngine.GUIStyle();
			str20lowerrightStyles[j].font = CommonFont.commonFont;
			str20lowerrightStyles[j].fontSize = CommonFont.Size20;
			str20lowerrightStyles[j].alignment = UnityEngine.TextAnchor.LowerRight;
			str20lowerrightStyles[j].wordWrap = true;
			str20lowerrightStyles[j].normal.textColor = textColors[j];
			str20upperleftStyles[j] = new UnityEngine.GUIStyle();
			str20upperleftStyles[j].font = CommonFont.commonFont;
			str20upperleftStyles[j].fontSize = CommonFont.Size20;
			str20upperleftStyles[j].alignment = UnityEngine.TextAnchor.UpperLeft;
			str20upperleftStyles[j].wordWrap = true;
			str20upperleftStyles[j].normal.textColor = textColors[j];
		}
		// Size-22 arrays; each is allocated at palette length so that index j below matches
		// textColors[j].
		str22leftStyles = new UnityEngine.GUIStyle[textColors.Length];
		str22rightStyles = new UnityEngine.GUIStyle[textColors.Length];
		str22middleStyles = new UnityEngine.GUIStyle[textColors.Length];
		str22lowerrightStyles = new UnityEngine.GUIStyle[textColors.Length];
		str22upperleftStyles = new UnityEngine.GUIStyle[textColors.Length];
		// For k = 6 this loop builds five size-22 styles, all colored (193, 82, 82) divided by 255
		// and differing only in alignment.
		for (int k = 0; k < str22leftStyles.Length; k++)
		{
			str22leftStyles[k] = new UnityEngine.GUIStyle();
			str22leftStyles[k].font = CommonFont.commonFont;
			// Size22 comes from CommonFont, so its actual value is set there, not in this class.
			str22leftStyles[k].fontSize = CommonFont.Size22;
			str22leftStyles[k].alignment = UnityEngine.TextAnchor.MiddleLeft;
			str22leftStyles[k].wordWrap = true;
			str22leftStyles[k].normal.textColor = textColors[k];
			str22middleStyles[k] = new UnityEngine.GUIStyle();
			str22middleStyles[k].font = CommonFont.commonFont;
			str22middleStyles[k].fontSize = CommonFont.Size22;
			str22middleStyles[k].alignment = UnityEngine.TextAnchor.MiddleCenter;
			str22middleStyles[k].wordWrap = true;
			str22middleStyles[k].normal.textColor = textColors[k];
			str22rightStyles[k] = new UnityEngine.GUIStyle();
			str22rightStyles[k].font = CommonFont.commonFont;
			str22rightStyles[k].fontSize = CommonFont.Size22;
			str22rightStyles[k].alignment = UnityEngine.TextAnchor.MiddleRight;
			str22rightStyles[k].wordWrap = true;
			str22rightStyles[k].normal.textColor = textColors[k];
			str22lowerrightStyles[k] = new UnityEngine.GUIStyle();
			str22lowerrightStyles[k].font = CommonFont.commonFont;
			str22lowerrightStyles[k].fontSize = CommonFont.Size22;
			str22lowerrightStyles[k].alignment = UnityEngine.TextAnchor.LowerRight;
			str22lowerrightStyles[k].wordWrap = true;
			str22lowerrightStyles[k].normal.textColor = textColors[k];
			str22upperleftStyles[k] = new UnityEngine.GUIStyle();
			str22upperleftStyles[k].font = CommonFont.commonFont;
			str22upperleftStyles[k].fontSize = CommonFont.Size22;
			str22upperleftStyles[k].alignment = UnityEngine.TextAnchor.UpperLeft;
			str22upperleftStyles[k].wordWrap = true;
			str22upperleftStyles[k].normal.textColor = textColors[k];
		}
		// Size-24 arrays, allocated in the same order as the other blocks: left, right, middle,
		// lower right, upper left.
		str24leftStyles = new UnityEngine.GUIStyle[textColors.Length];
		str24rightStyles = new UnityEngine.GUIStyle[textColors.Length];
		str24middleStyles = new UnityEngine.GUIStyle[textColors.Length];
		str24lowerrightStyles = new UnityEngine.GUIStyle[textColors.Length];
		str24upperleftStyles = new UnityEngine.GUIStyle[textColors.Length];
		// Fills the size-24 arrays; the order of the five assignments inside the loop does not
		// matter, since each writes a different array.
		for (int l = 0; l < str24leftStyles.Length; l++)
		{
			str24leftStyles[l] = new UnityEngine.GUIStyle();
			str24leftStyles[l].font = CommonFont.commonFont;
			// Size24 is the only value changed from the size-22 block.
			str24leftStyles[l].fontSize = CommonFont.Size24;
			str24leftStyles[l].alignment = UnityEngine.TextAnchor.MiddleLeft;
			str24leftStyles[l].wordWrap = true;
			str24leftStyles[l].normal.textColor = textColors[l];
			str24middleStyles[l] = new UnityEngine.GUIStyle();
			str24middleStyles[l].font = CommonFont.commonFont;
			str24middleStyles[l].fontSize = CommonFont.Size24;
			str24middleStyles[l].alignment = UnityEngine.TextAnchor.MiddleCenter;
			str24middleStyles[l].wordWrap = true;
			str24middleStyles[l].normal.textColor = textColors[l];
			str24rightStyles[l] = new UnityEngine.GUIStyle();
			str24rightStyles[l].font = CommonFont.commonFont;
			str24rightStyles[l].fontSize = CommonFont.Size24;
			str24rightStyles[l].alignment = UnityEngine.TextAnchor.MiddleRight;
			str24rightStyles[l].wordWrap = true;
			str24rightStyles[l].normal.textColor = textColors[l];
			str24lowerrightStyles[l] = new UnityEngine.GUIStyle();
			str24lowerrightStyles[l].font = CommonFont.commonFont;
			str24lowerrightStyles[l].fontSize = CommonFont.Size24;
			str24lowerrightStyles[l].alignment = UnityEngine.TextAnchor.LowerRight;
			str24lowerrightStyles[l].wordWrap = true;
			str24lowerrightStyles[l].normal.textColor = textColors[l];
			str24upperleftStyles[l] = new UnityEngine.GUIStyle();
			str24upperleftStyles[l].font = CommonFont.commonFont;
			str24upperleftStyles[l].fontSize = CommonFont.Size24;
			str24upperleftStyles[l].alignment = UnityEngine.TextAnchor.UpperLeft;
			str24upperleftStyles[l].wordWrap = true;
			str24upperleftStyles[l].normal.textColor = textColors[l];
		}
		// Size-26 arrays, sized from textColors.Length like all the others.
		str26leftStyles = new UnityEngine.GUIStyle[textColors.Length];
		str26rightStyles = new UnityEngine.GUIStyle[textColors.Length];
		str26middleStyles = new UnityEngine.GUIStyle[textColors.Length];
		str26lowerrightStyles = new UnityEngine.GUIStyle[textColors.Length];
		str26upperleftStyles = new UnityEngine.GUIStyle[textColors.Length];
		// For m = 0 each size-26 style gets white text, since textColors[0] is (1, 1, 1).
		for (int m = 0; m < str26leftStyles.Length; m++)
		{
			str26leftStyles[m] = new UnityEngine.GUIStyle();
			str26leftStyles[m].font = CommonFont.commonFont;
			// Size26 distinguishes this block.
			str26leftStyles[m].fontSize = CommonFont.Size26;
			str26leftStyles[m].alignment = UnityEngine.TextAnchor.MiddleLeft;
			str26leftStyles[m].wordWrap = true;
			str26leftStyles[m].normal.textColor = textColors[m];
			str26middleStyles[m] = new UnityEngine.GUIStyle();
			str26middleStyles[m].font = CommonFont.commonFont;
			str26middleStyles[m].fontSize = CommonFont.Size26;
			str26middleStyles[m].alignment = UnityEngine.TextAnchor.MiddleCenter;
			str26middleStyles[m].wordWrap = true;
			str26middleStyles[m].normal.textColor = textColors[m];
			str26rightStyles[m] = new UnityEngine.GUIStyle();
			str26rightStyles[m].font = CommonFont.commonFont;
			str26rightStyles[m].fontSize = CommonFont.Size26;
			str26rightStyles[m].alignment = UnityEngine.TextAnchor.MiddleRight;
			str26rightStyles[m].wordWrap = true;
			str26rightStyles[m].normal.textColor = textColors[m];
			str26lowerrightStyles[m] = new UnityEngine.GUIStyle();
			str26lowerrightStyles[m].font = CommonFont.commonFont;
			str26lowerrightStyles[m].fontSize = CommonFont.Size26;
			str26lowerrightStyles[m].alignment = UnityEngine.TextAnchor.LowerRight;
			str26lowerrightStyles[m].wordWrap = true;
			str26lowerrightStyles[m].normal.textColor = textColors[m];
			str26upperleftStyles[m] = new UnityEngine.GUIStyle();
			str26upperleftStyles[m].font = CommonFont.commonFont;
			str26upperleftStyles[m].fontSize = CommonFont.Size26;
			str26upperleftStyles[m].alignment = UnityEngine.TextAnchor.UpperLeft;
			str26upperleftStyles[m].wordWrap = true;
			str26upperleftStyles[m].normal.textColor = textColors[m];
		}
		// Size-28 arrays; a caller indexing past textColors.Length - 1 (here 10) goes out of range
		// in any of them.
		str28leftStyles = new UnityEngine.GUIStyle[textColors.Length];
		str28rightStyles = new UnityEngine.GUIStyle[textColors.Length];
		str28middleStyles = new UnityEngine.GUIStyle[textColors.Length];
		str28lowerrightStyles = new UnityEngine.GUIStyle[textColors.Length];
		str28upperleftStyles = new UnityEngine.GUIStyle[textColors.Length];
		// For n = 8 the size-28 styles get black text, textColors[8].
		for (int n = 0; n < str28leftStyles.Length; n++)
		{
			str28leftStyles[n] = new UnityEngine.GUIStyle();
			str28leftStyles[n].font = CommonFont.commonFont;
			// Size28 distinguishes this block.
			str28leftStyles[n].fontSize = CommonFont.Size28;
			str28leftStyles[n].alignment = UnityEngine.TextAnchor.MiddleLeft;
			str28leftStyles[n].wordWrap = true;
			str28leftStyles[n].normal.textColor = textColors[n];
			str28middleStyles[n] = new UnityEngine.GUIStyle();
			str28middleStyles[n].font = CommonFont.commonFont;
			str28middleStyles[n].fontSize = CommonFont.Size28;
			str28middleStyles[n].alignment = UnityEngine.TextAnchor.MiddleCenter;
			str28middleStyles[n].wordWrap = true;
			str28middleStyles[n].normal.textColor = textColors[n];
			str28rightStyles[n] = new UnityEngine.GUIStyle();
			str28rightStyles[n].font = CommonFont.commonFont;
			str28rightStyles[n].fontSize = CommonFont.Size28;
			str28rightStyles[n].alignment = UnityEngine.TextAnchor.MiddleRight;
			str28rightStyles[n].wordWrap = true;
			str28rightStyles[n].normal.textColor = textColors[n];
			str28lowerrightStyles[n] = new UnityEngine.GUIStyle();
			str28lowerrightStyles[n].font = CommonFont.commonFont;
			str28lowerrightStyles[n].fontSize = CommonFont.Size28;
			str28lowerrightStyles[n].alignment = UnityEngine.TextAnchor.LowerRight;
			str28lowerrightStyles[n].wordWrap = true;
			str28lowerrightStyles[n].normal.textColor = textColors[n];
			str28upperleftStyles[n] = new UnityEngine.GUIStyle();
			str28upperleftStyles[n].font = CommonFont.commonFont;
			str28upperleftStyles[n].fontSize = CommonFont.Size28;
			str28upperleftStyles[n].alignment = UnityEngine.TextAnchor.UpperLeft;
			str28upperleftStyles[n].wordWrap = true;
			str28upperleftStyles[n].normal.textColor = textColors[n];
		}
		// Size-30 arrays, again one slot per palette color.
		str30leftStyles = new UnityEngine.GUIStyle[textColors.Length];
		str30rightStyles = new UnityEngine.GUIStyle[textColors.Length];
		str30middleStyles = new UnityEngine.GUIStyle[textColors.Length];
		str30lowerrightStyles = new UnityEngine.GUIStyle[textColors.Length];
		str30upperleftStyles = new UnityEngine.GUIStyle[textColors.Length];
		// Fills the size-30 arrays with the same per-color settings as every other block.
		for (int num2 = 0; num2 < str30leftStyles.Length; num2++)
		{
			str30leftStyles[num2] = new UnityEngine.GUIStyle();
			str30leftStyles[num2].font = CommonFont.commonFont;
			// Size30 distinguishes this block.
			str30leftStyles[num2].fontSize = CommonFont.Size30;
			str30leftStyles[num2].alignment = UnityEngine.TextAnchor.MiddleLeft;
			str30leftStyles[num2].wordWrap = true;
			str30leftStyles[num2].normal.textColor = textColors[num2];
			str30middleStyles[num2] = new UnityEngine.GUIStyle();
			str30middleStyles[num2].font = CommonFont.commonFont;
			str30middleStyles[num2].fontSize = CommonFont.Size30;
			str30middleStyles[num2].alignment = UnityEngine.TextAnchor.MiddleCenter;
			str30middleStyles[num2].wordWrap = true;
			str30middleStyles[num2].normal.textColor = textColors[num2];
			str30rightStyles[num2] = new UnityEngine.GUIStyle();
			str30rightStyles[num2].font = CommonFont.commonFont;
			str30rightStyles[num2].fontSize = CommonFont.Size30;
			str30rightStyles[num2].alignment = UnityEngine.TextAnchor.MiddleRight;
			str30rightStyles[num2].wordWrap = true;
			str30rightStyles[num2].normal.textColor = textColors[num2];
			str30lowerrightStyles[num2] = new UnityEngine.GUIStyle();
			str30lowerrightStyles[num2].font = CommonFont.commonFont;
			str30lowerrightStyles[num2].fontSize = CommonFont.Size30;
			str30lowerrightStyles[num2].alignment = UnityEngine.TextAnchor.LowerRight;
			str30lowerrightStyles[num2].wordWrap = true;
			str30lowerrightStyles[num2].normal.textColor = textColors[num2];
			str30upperleftStyles[num2] = new UnityEngine.GUIStyle();
			str30upperleftStyles[num2].font = CommonFont.commonFont;
			str30upperleftStyles[num2].fontSize = CommonFont.Size30;
			str30upperleftStyles[num2].alignment = UnityEngine.TextAnchor.UpperLeft;
			str30upperleftStyles[num2].wordWrap = true;
			str30upperleftStyles[num2].normal.textColor = textColors[num2];
		}
		// Size-50 arrays, the last group; after this block Load has built 8 sizes times 5
		// alignments times 11 colors, 440 GUIStyle objects in all.
		str50leftStyles = new UnityEngine.GUIStyle[textColors.Length];
		str50rightStyles = new UnityEngine.GUIStyle[textColors.Length];
		str50middleStyles = new UnityEngine.GUIStyle[textColors.Length];
		str50lowerrightStyles = new UnityEngine.GUIStyle[textColors.Length];
		str50upperleftStyles = new UnityEngine.GUIStyle[textColors.Length];
		// Final fill loop; once it ends, every style array holds a non-null style at each index.
		for (int num3 = 0; num3 < str50leftStyles.Length; num3++)
		{
			str50leftStyles[num3] = new UnityEngine.GUIStyle();
			str50leftStyles[num3].font = CommonFont.commonFont;
			// Size50 distinguishes this block; word wrap is still on, so large text wraps within
			// narrow rects.
			str50leftStyles[num3].fontSize = CommonFont.Size50;
			str50leftStyles[num3].alignment = UnityEngine.TextAnchor.MiddleLeft;
			str50leftStyles[num3].wordWrap = true;
			str50leftStyles[num3].normal.textColor = textColors[num3];
			str50middleStyles[num3] = new UnityEngine.GUIStyle();
			str50middleStyles[num3].font = CommonFont.commonFont;
			str50middleStyles[num3].fontSize = CommonFont.Size50;
			str50middleStyles[num3].alignment = UnityEngine.TextAnchor.MiddleCenter;
			str50middleStyles[num3].wordWrap = true;
			str50middleStyles[num3].normal.textColor = textColors[num3];
			str50rightStyles[num3] = new UnityEngine.GUIStyle();
			str50rightStyles[num3].font = CommonFont.commonFont;
			str50rightStyles[num3].fontSize = CommonFont.Size50;
			str50rightStyles[num3].alignment = UnityEngine.TextAnchor.MiddleRight;
			str50rightStyles[num3].wordWrap = true;
			str50rightStyles[num3].normal.textColor = textColors[num3];
			str50lowerrightStyles[num3] = new UnityEngine.GUIStyle();
			str50lowerrightStyles[num3].font = CommonFont.commonFont;
			str50lowerrightStyles[num3].fontSize = CommonFont.Size50;
			str50lowerrightStyles[num3].alignment = UnityEngine.TextAnchor.LowerRight;
			str50lowerrightStyles[num3].wordWrap = true;
			str50lowerrightStyles[num3].normal.textColor = textColors[num3];
			str50upperleftStyles[num3] = new UnityEngine.GUIStyle();
			str50upperleftStyles[num3].font = CommonFont.commonFont;
			str50upperleftStyles[num3].fontSize = CommonFont.Size50;
			str50upperleftStyles[num3].alignment = UnityEngine.TextAnchor.UpperLeft;
			str50upperleftStyles[num3].wordWrap = true;
			str50upperleftStyles[num3].normal.textColor = textColors[num3];
		}
	}
}
