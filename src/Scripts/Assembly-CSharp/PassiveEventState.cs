using UnityEngine;

/// <summary>
/// Passive event state.
/// </summary>
public class PassiveEventState : EventState
{
	public PassiveEventState()
	{
	}
	void Awake ()
	{
		GetAnimationClip();
	}
	
	void Start () 
	{
		Utils.SetLayer(transform, Config.LAYER_EVENT);
	}

	/// <summary>
	/// Active the Event.
	/// </summary>
	public void Active()
	{
		// Activating the event restores hp and mp through the player manager.
		Control.playerManager.RecoveryHpMp();
	}
}
