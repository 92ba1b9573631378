/*
 * Holds one crossing's data, its map position and screen rectangles, and makes crossings sortable
 * by iCroID through IComparable.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;

public class Crossing : IComparable
{
	public int iChapter;//章节
	public int iCroID;
	public string strName;
	public string strIcon;
	public byte iLevel;
	public int iArrow{get;set;}//1左2右
	public int iFront;
	public string strDes;
	public int iPower;//行动体力
	
	public float posX;
	public float posY;
	
	public int iAppraisal = -1;	//评价-1代表未打，0代表挂了，1，2，3代表评级
	public byte iState = 2;//当前状态，null,打开，锁住，供不应求
	
	public bool isCanRelive;//是否能复活
	public int iLimiIndex;
	public int type;
	public Texture2D icon;
	public Rect croRect;
	public Rect nameRect;
	public Rect starRect;
	/// <summary>
	/// Sorting orders crossings by iCroID ascending; obj must be a Crossing, since any other type
	/// fails the cast and null fails reading iCroID.
	/// </summary>
	public int CompareTo (object obj)
	{
		Crossing a = (Crossing)obj;
		return this.iCroID.CompareTo(a.iCroID);
	}
}
