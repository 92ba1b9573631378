/*
 * Holds a type number and a long id that stays -1 until SetID assigns one.
 */
using UnityEngine;

/// <summary>
/// 需要留存的gameobjet对象基类，防止完成一次游戏执行场景切换时被GC回收
/// </summary>
public class BaseObject
{
    public int type;
    public long id = -1;//猎人和精灵的唯一id是长整形
    public void SetID(long id)
    {
        this.id = id;
    }
    public long GetID()
    {
        return id;
    }
    public void SetType(int type)
    {
        this.type = type;
    }
}
