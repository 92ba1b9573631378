/*
 * Two records: a daily task with its content, award strings and completion state, and TaskIcon,
 * one reward item.
 */
using UnityEngine;

public class EverydayTaskData {
	public int id;
	public string strContent;
	public int iContentNumber;
	public string strAward;
	public string strToIntAward;
	public bool isSuccess;				//是否是完成任务
	public int iSuccess;
	public TaskIcon [] icon;
}
public class TaskIcon
{
    public int id;              //物品id
    public Texture2D icon;      //物品图标
    public int num;             //数量
    public string strName;      //物品名
}
