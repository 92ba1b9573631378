/*
 * Holds a scene event's state on a Unity object, filled by InitData from an EventRequest and shown
 * or hidden by ChangeState. ChangeState stores the state in iState, which RestoreFormBattleMode
 * reads later to show the object again. Both methods loop strOpenClip, a clip name
 * GetAnimationClip picks from the attached Animation.
 */
using UnityEngine;

public class EventState : MonoBehaviour {
	
	public int iPartition;
	public int iState;
	public int iEventId;

    public EEventType iType;
    public string strCloseClip;
    public string strOpenClip;
    public string strNextPartition;
    public string strNext;
	public float fTriggerRadius;
	/// <summary>
	/// Normal and Opendoor equal the 0 and 1 that ChangeState tests as literals.
	/// </summary>
	public static class EEState { public const byte Normal = 0, Opendoor = 1; }
	
    /// <summary>
    /// A clip whose name contains "kai" becomes strOpenClip, else one containing "guan" becomes
    /// strCloseClip; a later match overwrites an earlier one. Without an Animation, one is added
    /// and no names are set.
    /// </summary>
    protected void GetAnimationClip()
    {
        if (animation != null)
        {
            foreach (AnimationState item in animation)
            {
                if (item.name.Contains("kai"))
                {
                    strOpenClip = item.name;
                }
                else if (item.name.Contains("guan"))
                {
                    strCloseClip = item.name;
                }
            }
        }
        else 
        {
            gameObject.AddComponent<Animation>();
        }
    }

	//初始化消息
    public virtual void InitData(EventRequest born)
    {
		iPartition = born.partition;
		iEventId = born.iActorId;
		iType = (EEventType)(born.eventType);
		strNextPartition = born.nextPartition;
		strNext = born.nextConvey;
		fTriggerRadius = born.radius;
    }
 
   // 事件状态改变     开 OR 关
   public virtual void ChangeState(byte state)
   {
       // A state other than 0 or 1 leaves visibility unchanged but is still stored in iState.
       if (state == 0)
           gameObject.SetActive(false);
       else if (state == 1)
       {
	       	gameObject.SetActive(true);
	       	if (animation[strOpenClip] != null)
	           {
	               animation[strOpenClip].wrapMode = WrapMode.Loop;
	               animation.Play(strOpenClip);
	           }
       }
       
       iState = state;
   }
   
    public GameObject GetGameObject()
    {
	       return gameObject;
    }
    public Vector3 GetPosition()
    {
    	return transform.position;
    }
    public int BlindPartition
    {
    	get{return iPartition;}
    }
    public void RestoreFormBattleMode()
    {
        // Only state 1 is reshown; any other state leaves the object as it is.
        if (iState == 1)
        {
	        	gameObject.SetActive(true);
	        	if (animation[strOpenClip] != null)
	            {
	                animation[strOpenClip].wrapMode = WrapMode.Loop;
	                animation.Play(strOpenClip);
	            }
        }
    }
    public EEventType Type
    {
    	get{return iType;}
    }
}
