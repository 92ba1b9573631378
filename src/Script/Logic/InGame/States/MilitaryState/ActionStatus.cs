/*
 * Military-state status that counts a duration down each frame, then calls
 * SetCurrRoundStatus(true) and Idle on the state.
 */
using UnityEngine;

public class ActionStatus : BaseStatus
{
	private float fCurStateDuration;

	public ActionStatus(float duration)
	{
		type = EStatus.EAction;
		fCurStateDuration = duration;
	}

	public override void Execute(MilitaryState state)
	{
		// A value of -1 means no countdown; it is also set on expiry so the transition fires only
		// once.
		if (fCurStateDuration != -1f)
		{
			fCurStateDuration -= UnityEngine.Time.deltaTime;
			if (fCurStateDuration <= 0f)
			{
				state.SetCurrRoundStatus(true);
				fCurStateDuration = -1f;
				state.Idle();
			}
		}
	}

	public override void Exit(MilitaryState state)
	{
	}
}
