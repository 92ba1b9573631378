/*
 * Plain data records for synchronized state. EventSyncState holds an event's id, type, model,
 * position, direction, scale and linking fields, and Clone copies one. DeathSync describes a
 * role's death and killer, and RevivalSync an in-place revival position. Both set their
 * SyncDataType in the constructor.
 */
using UnityEngine;
using GpbProtocol;

/// <summary> 事件队列状态 </summary>
public class EventSyncState : SyncState
{
    #region member
    public int id;
    public int eventType;
    public string strModel;
    public float px;
    public float py;
    public float pz;
    public float dx;
    public float dy;
    public float dz;
    public float sx;
    public float sy;
    public float sz;
    /// <summary>
    /// Defaults to 1, the same default as EventRequest.partition.
    /// </summary>
    public int partition=1;
    public string nextPartition;
    public int triggerEvent;
    public int linkTask;
    public string nextConvey;
    public float radius;
    #endregion

    #region fun
    //静态clone函数从一个EventSyncState实例创建副本并返回
    public static EventSyncState Clone(EventSyncState evt)
    {
        // Null input gives null. Otherwise only the fields declared in this class are copied, so
        // base SyncState fields keep their defaults in the copy. Strings are shared, but they are
        // immutable.
        if (evt == null)
        {
            return null;
        }

        return new EventSyncState
        {
            id = evt.id,
            eventType = evt.eventType,
            strModel = evt.strModel,
            px = evt.px,
            py = evt.py,
            pz = evt.pz,
            dx = evt.dx,
            dy = evt.dy,
            dz = evt.dz,
            sx = evt.sx,
            sy = evt.sy,
            sz = evt.sz,
            partition = evt.partition,
            nextPartition = evt.nextPartition,
            triggerEvent = evt.triggerEvent,
            linkTask = evt.linkTask,
            nextConvey = evt.nextConvey,
            radius = evt.radius
        };
    }
    #endregion
}

/// <summary>
/// 角色死亡状态
/// </summary>
public class DeathSync : SyncState
{
    public long lRoleId;
    public long lKiller;
    public string strKiller;
    public int iFreeRevivalTime;
    public EDieType dieType;
    public DeathSync()
    {
        // The type tag is fixed at construction so code handling the base SyncState can tell a
        // death from other sync kinds.
        type = SyncDataType.Die;
    }
}

/// <summary>
/// 角色原地复活
/// </summary>
public class RevivalSync : SyncState
{
    public long lRoleId;
    public Vector2 pos;
    public RevivalSync()
    {
        type = SyncDataType.Revival;
    }
}
