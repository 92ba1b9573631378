/*
 * A reference-counted holder for one texture or one GameObject, picked by the type code. The
 * constructor starts the count at 1.
 */
using UnityEngine;

/**
	游戏系统资源状态类,作为统一的资源标识查询实体,仅用于游戏内部资源管理使用
*/
public class GameResource
{
	public Texture2D		tex;
	public GameObject		go;
	public int				iCount;
 	private int 			iType;
	
	public GameResource(Object obj, int type)
	{
		iType = type;
		iCount = 1;
		if(type == EGameResourceType.Texture2D)
			tex = (Texture2D)obj;
		else if(type == EGameResourceType.Gameobj)
			go = (GameObject)obj;
	}
	
	/// <summary>
	/// 更新引用计数，计数归零时销毁资源
	/// </summary>
	/// <param name='isLoad'>
	/// 处理计数操作
	/// </param>
	public bool Process(bool isLoad)
	{
		if(isLoad)
		{
			iCount ++;
		}
		else 
		{
			iCount --;
		}
		// Below 1, the asset is destroyed, its field is nulled and true is returned. Example:
		// created (1), loaded (2), released twice (0), destroyed.
		if(iCount < 1)
		{
			if(iType == EGameResourceType.Texture2D)
			{
				Object.Destroy(tex);
				tex = null;
			}
			else if(iType == EGameResourceType.Gameobj)
			{
				Object.Destroy(go);
				go = null;
			}
			return true;
		}
		return false;
	}
}
