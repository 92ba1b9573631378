using UnityEngine;

//掉落中的道具数据
public class DropData : BaseObject {
	
	/// <summary>
	/// Data only. Nothing here counts down fDuration or destroys the drop.
	/// </summary>
	public long lDropId;		//掉落物ID Server分配
	public string	strName;	//掉落物名称
	
	public string	strModel;	//模型路径	
	public string 	strEffect;	//效果路径
	public float	fDuration;	//掉落停留时间，过时销毁
	
	public Vector3	bornPos;	//初始位置

}
