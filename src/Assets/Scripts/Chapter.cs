/*
 * Holds one chapter's settings as plain public fields, such as its name, star count, icon texture
 * and background music playback options.
 */
using UnityEngine;

public class Chapter
{
	public int iChapterID;
	public int iFront;
	public string strName;
	public int iStarNum;
	public int iPresentTili;//添加章节时所需体力
	public string strIcon;
	public Texture2D icon;
	public string strBgMusic;//背景音乐名
	public byte musicMode;//背景音乐播放方式
	public float fMusicInterval;//背景音乐循环播放时的间隔时间
	public bool isPrompt;
	public int index;
	 public Chapter()
	 {
	 }
}
