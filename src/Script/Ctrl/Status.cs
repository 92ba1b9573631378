/*
 * Defines the statuses a MilitaryState steps through. Each status sets its EStatus type in the
 * constructor, starts movement or animation in Enter and advances every frame in Execute. Most
 * report the end of the round with SetCurrRoundStatus(true) and usually drop back to Idle.
 * Movement statuses either give a goal to waypoint pathing (DoWaypoint, then WaypointToGoal each
 * frame) or step directly with MoveToGoal. HitStatus works in two parts: PlayHit sets up effects,
 * facing and an optional knockback curve. UpdateHit then chains the hit, fall, death and get-up
 * animations while moving the character controller along that curve.
 */
using UnityEngine;
using System.Collections.Generic;
using Pathfinding;

/// <summary>
/// Runs the actor straight away from target until it is range away from it, using waypoint pathing.
/// </summary>
public class DodgeStatus:BaseStatus
{
    private Vector3 goal;
    private Vector3 start;
    private bool isFinish;

    private Vector3 target;
    private float fRange;

    public DodgeStatus(Vector3 target,float range)
    {
        this.target = target;
        fRange = range;
        type = EStatus.EDodge;
    }

    public override void Enter(MilitaryState state)
    {
        start = state.GetPosition();
        isFinish = false;
        GenerateGoal(target,fRange);
        state.PlayAnimation("paobu2", -1, false, 1);
        state.DoWaypoint(goal);
    }

    public override void Execute(MilitaryState state)
    {
        // isFinish makes sure the arrival handling runs only once.
        if (!isFinish && state.WaypointToGoal(goal))
        {
            state.StopDoWaypoint();
            state.SetCurrRoundStatus(true);
            state.Idle();
            isFinish = true;
        }
    }

    public override void Exit(MilitaryState state)
    {

    }

    private void GenerateGoal(Vector3 target,float range)
    {
        float dis = Vector3.Distance(start, target);
        Vector3 dire = start - target;
        // The goal lies on the line from target through start, pushed out by range minus the
        // current distance. With start (0,0,4), target at the origin and range 10: dis is 4, the
        // direction is (0,0,1) and the goal is (0,0,10). An actor already beyond range gets a
        // negative factor and moves back toward target. CheckGoalPos can then adjust the goal by
        // reference.
        goal = start + dire.normalized * (range - dis);
        PursueStatus.CheckGoalPos(start, ref goal);
    }
}
/// <summary>
/// Runs to a point computed in world axes around the current position, using waypoint pathing.
/// </summary>
public class EscapeStatus : BaseStatus
{
    private Vector3 goal;
    private bool isFinish;
    private float fRange;
    public EscapeStatus(float range)
    {
        type = EStatus.EEscape;
        fRange = range;
    }

    public override void Enter(MilitaryState state)
    {
        isFinish = false;
        GenerateGoal(fRange, state.GetPosition());
        state.PlayAnimation("paobu1", -1, false, 1);
        state.DoWaypoint(goal);
    }

    public override void Execute(MilitaryState state)
    {
        if (!isFinish && state.WaypointToGoal(goal))
        {
            state.StopDoWaypoint();
            state.SetCurrRoundStatus(true);
            isFinish = true;
            state.Idle( );
        }
    }

    public override void Exit(MilitaryState state)
    {

    }

    private void GenerateGoal(float range,Vector3 start)
    {
        // Starts range units along world -Z, then five times adds a 2-unit step perpendicular to
        // the current offset (its cross product with up). Only the fifth result is kept. For range
        // 10: (0,0,-10) crossed with up is (10,0,0), which normalizes to (1,0,0), so the first
        // step gives (2,0,-10).
        Vector3 vecForward = Vector3.back * range;
        int count = 0;
        while (true)
        {
            Vector3 vecRight = Vector3.Cross(vecForward, Vector3.up);
            vecRight.Normalize();
            vecForward += vecRight * 2;

            goal = vecForward + start;
            count++;
            if (count >= 5)
            {
                break;
            }
        }
    }
}
/// <summary>
/// Follows another actor by repeatedly pathing to a point near it, refreshing that point on a fixed
/// interval.
/// </summary>
public class FollowStatus : BaseStatus
{
    /// <summary>
    /// The distance passed to GetAroundPos when picking a point near the followed actor.
    /// </summary>
    private float RADIUS;
    private Vector3 goal;
    private Vector3 start;
    private bool isFinish;
    private MilitaryState targetScript;

    /// <summary>
    /// Countdown to the next goal refresh. It starts at zero, so the first Execute that has not
    /// arrived already recomputes the goal. After that it refreshes every SYNC_POS_INTER seconds.
    /// </summary>
    private float fInterval;
    private const float SYNC_POS_INTER = 0.5f;

    public FollowStatus(MilitaryState target, float dis)
    {
        type = EStatus.EFollow;
        targetScript = target;
        RADIUS = dis;
    }

    public override void Enter(MilitaryState state)
    {
        GetGoal(state, targetScript);
        state.PlayAnimation("paobu2", -1, false, 1);
        state.DoWaypoint(goal);
    }

    public override void Execute(MilitaryState state)
    {
        if (!isFinish)
        {
            if (state.WaypointToGoal(goal))
            {
                state.StopDoWaypoint();
                isFinish = true;
                state.SetCurrRoundStatus(true);

                state.Idle();
                return;
            }

            fInterval -= Time.deltaTime;

            if (fInterval <= 0)
            {
                fInterval = SYNC_POS_INTER;
                // If the followed actor is gone or dead, the actor stops and idles without
                // reporting the round as done.
                if (targetScript == null || targetScript.IsDead)
                {
                    state.StopDoWaypoint();
                    state.Idle();
                    return;
                }
                GetGoal(state, targetScript);
                state.DoWaypoint(goal);
            }
        }
    }

    public override void Exit(MilitaryState state)
    {

    }

    private void GetGoal(MilitaryState state, MilitaryState actor)
    {
        start = state.GetPosition();

        // Resetting isFinish lets Execute resume after a fresh goal.
        goal = Control.actorManager.GetAroundPos(state, actor, RADIUS);
        isFinish = false;
    }

    /// <summary>
    /// The radius always updates. The goal and path are rebuilt only when the target actually
    /// changes.
    /// </summary>
    public void ModifyTarget(MilitaryState state, MilitaryState target, float dis)
    {
        RADIUS = dis;
        if (targetScript != target)
        {
            targetScript = target;
            GetGoal(state, targetScript);
            state.DoWaypoint(goal);
        }
    }
}
/// <summary>
/// Runs in turn to up to maxnumber living actors of the given camp within [mindis, maxdis] of the
/// start. Each one reached within DIS_FOR_HELP is marked as in battle and given the enemy as its AI
/// target.
/// </summary>
public class ForHelpStatus : BaseStatus
{
    private const float DIS_FOR_HELP = 3;

    private MilitaryState[] friends;

    private Vector3 nextGoal;
    private Vector3 start;

    private int iNumber;
    private int iCurrNumber;

    private long target;

    private int iMaxNumber;
    private float fMinDis;
    private float fMaxDis;
    private CampType eCamp;

    public ForHelpStatus(long enemy, int maxnumber, float mindis, float maxdis,CampType camp)
    {
        type = EStatus.EForhelp;
        target = enemy;
        iMaxNumber = maxnumber;
        fMinDis = mindis;
        fMaxDis = maxdis;
        eCamp = camp;
    }

    public override void Enter(MilitaryState state)
    {
        start = state.GetPosition();
        FindFriends(iMaxNumber, fMinDis, fMaxDis, eCamp);

        // With no helpers found, the actor just idles and later Execute calls do nothing.
        if (iNumber > 0)
        {
            iCurrNumber = 0;
            nextGoal = friends[iCurrNumber].GetPosition();
            state.PlayAnimation("paobu2", -1, false, 1);
        }
        else
        {
            state.Idle();
        }
    }

    public override void Execute(MilitaryState state)
    {
        if(iNumber>0 )
        {
            if(iCurrNumber<iNumber )
            {
            // MoveToGoal reports arrival at the friend's earlier position. The distance is then
            // re-checked against where the friend is now, because it may have moved. The
            // comparison is squared, so the friend must be within 3 units.
            if (state.MoveToGoal(start, nextGoal))
            {
                float dis = Vector3.SqrMagnitude(state.GetPosition() - friends[iCurrNumber].GetPosition());

                if (dis < DIS_FOR_HELP*DIS_FOR_HELP)
                {
                    friends[iCurrNumber].IsInBattle = true;
                    friends[iCurrNumber].AIScript.SetTarget(target);
                    iCurrNumber++;
                    if(iCurrNumber >= iNumber)
                    {
                        state.SetCurrRoundStatus(true);
                        state.Idle();
                        return;
                    }
                }
               
                // After a friend is recruited, this points at the next one. Otherwise it refreshes
                // the goal to the same friend's current position.
                nextGoal = friends[iCurrNumber].GetPosition();
            }
            }
        }
    }

    public override void Exit(MilitaryState state)
    {

    }

    private void FindFriends(int number, float min, float max, CampType camp)
    {
        if (ActorManager.allActorScript == null)
        {
            return;
        }

        // The array holds at most number entries, and the scan stops once it is full.
        friends = new MilitaryState[number];

        iNumber = 0;

        foreach (IMonoBehaviour actor in ActorManager.allActorScript.Values)
        {
            MilitaryState script = (MilitaryState)actor;
            if (script == null)
            {
                continue;
            }

            if (script.IsDead)
            {
                continue;
            }

            if (script.Camp != camp)
            {
                continue;
            }

            Vector3 pos = script.GetPosition();
            float dis = Vector3.SqrMagnitude(start - pos);
            // Squared distances avoid a square root. For example, min 2 and max 10 accept squared
            // distances from 4 to 100.
            if (dis < min * min || dis > max * max)
            {
                continue;
            }

            friends[iNumber] = script;
            iNumber++;

            if (iNumber >= number)
            {
                break;
            }
        }
    }
}
/// <summary>
/// Finds the first living actor of the given camp in the distance band and runs to where it stood
/// when the status started. The round is reported done on arrival, or at once if none is found.
/// </summary>
public class ForProtestStatus : BaseStatus
{
    private long target;

    private Vector3 nextGoal;
    private Vector3 start;

    private float fMinDis;
    private float fMaxDis;
    private CampType eCamp;

    public ForProtestStatus( float mindis, float maxdis, CampType camp)
    {
        type = EStatus.EForProtest;
        // -1 marks "no friend found". Execute then idles and reports the round done immediately.
        target = -1;
        fMinDis = mindis;
        fMaxDis = maxdis;
        eCamp = camp;
    }

    public override void Enter(MilitaryState state)
    {
        start = state.GetPosition();
        FindFriend(fMinDis, fMaxDis, eCamp);
        state.PlayAnimation("paobu2", -1, false, 1);
    }

    public override void Execute(MilitaryState state)
    {
        if (target !=-1)
        {
            if (state.MoveToGoal(start, nextGoal))
            {
                state.Idle();          
                state.SetCurrRoundStatus(true);
                target = -1;
            }
        }
        else
        {
            state.Idle();
            state.SetCurrRoundStatus(true);
        }
    }

    public override void Exit(MilitaryState state)
    {

    }

    private void FindFriend( float min, float max, CampType camp)
    {
        if (ActorManager.allActorScript == null)
        {
            return;
        }

        foreach (MilitaryState actor in ActorManager.allActorScript.Values)
        {
            if (actor == null)
            {
                continue;
            }

            if(actor.IsDead)
            {
                continue;
            }

            if (actor.Camp != camp)
            {
                continue;
            }

            Vector3 pos = actor.GetPosition();
            float dis = Vector3.SqrMagnitude(start - pos);
            if (dis < min * min || dis > max * max)
            {
                continue;
            }

            // Here the id only serves as the found marker, and Execute resets it to -1 after
            // arrival.
            target = actor.GetData().id;
            nextGoal = pos;

            break;
        }
    }
}
/// <summary>
/// Runs as a global status with two timers. Every FRAME_TIME second it calls FrameCountAction, and
/// every RECOVERY_TIME seconds it calls RecoveryHp if the actor is alive. For example, recoveryTime
/// 5 restores HP every 5 s with a frame action each second. It never reports the round as done.
/// </summary>
public class RecoverStatus : BaseStatus
{
    private float fRecoveryTime;
    private float RECOVERY_TIME;
    private const float FRAME_TIME = 1;
    private float fFramTime;

    public RecoverStatus(float recoveryTime)
    {
        type = EStatus.EGlobal;
        RECOVERY_TIME = recoveryTime;
    }

    public override void Enter(MilitaryState state)
    {
        fRecoveryTime = RECOVERY_TIME;
        fFramTime = FRAME_TIME;
    }

    public override void Execute(MilitaryState state)
    {
        fRecoveryTime -= Time.deltaTime;

        fFramTime -= Time.deltaTime;
        if (fFramTime <= 0)
        {
            state.FrameCountAction();
            fFramTime = FRAME_TIME;
        }
        if (fRecoveryTime <= 0)
        {
            if (!state.IsDead)
            {
                state.RecoveryHp();
            }
            fRecoveryTime = RECOVERY_TIME;
        }
    }
}
public class HitStatus : BaseStatus
{
    /// <summary>
    /// Bone transforms by name, used to attach hit visual effects.
    /// </summary>
    protected Dictionary<string, Transform> bones = new Dictionary<string, Transform>();
    protected Hit hitData;
    protected BulletHelper bulletHelper;
    protected float hit_time;
    protected float gravity = 10;
    protected bool toDie;
	protected Vector3 velocity = Vector3.zero;
    protected bool triger_action = true;

    public float	move_speed = 5;
    
	public HitHelper current_hithelper;
	public bool isFirstHit;

    public EStatus currRealStatus = EStatus.EHit;
    public HitStatus(Dictionary<string, Transform> bones, Hit hit, BulletHelper bullet, bool _toDie, bool triger_action = true)
    {
        this.bones = bones;
        hitData = hit;
        bulletHelper = bullet;
        toDie = _toDie;
        this.triger_action = triger_action;
        currRealStatus = type =  EStatus.EHit;
    }

    /// <summary>
    /// isFirstHit is true only during this call. That way the facing rule for the first hit applies
    /// here, and later PlayHit calls made while already hit take the other branches. While this
    /// status is active on a player, attack input is disabled, and Exit turns it back on.
    /// </summary>
    public override void Enter(MilitaryState state)
    {
        state.StopDoWaypoint();
        isFirstHit = true;
        PlayHit(hitData, bulletHelper, state, toDie, triger_action);
		isFirstHit = false;

        if (toDie)
        {
            type = EStatus.EDie;
        }

        if (state is PlayerState)
            Control.fightGUI.EnabeAttack = false;
    }

    public override void Execute(MilitaryState state)
    {
		// Once 0.1 s have passed since the latest hit, this calls SetMaterialColor with red and
		// true, after PlayHit set the hit color with false.
		if(current_hithelper != null)
		{
			if(Time.time - current_hithelper.hit_time > 0.1f)
			{
				state.SetMaterialColor(Color.red, true);
			}
		}
        UpdateHit(state);

        state.ModifyShadow();
    }

    public override void Exit(MilitaryState state)
    {
        if (state is PlayerState)
            Control.fightGUI.EnabeAttack = true;
    }
    
	public HitHelper PlayHit(Hit hit, BulletHelper bullet, MilitaryState state, bool _toDie, bool triger_action = true)
    {
        HitHelper last_hithelper = null;
        // The previous hit is kept only when the actor is already in the hit state. It lets an
        // airborne follow-up hit continue the earlier knockback.
        if (state.CurrState == EStatus.EHit && current_hithelper != null)
		{
			last_hithelper = current_hithelper;
		}

        HitHelper hithelper = new HitHelper(hit, Time.time);
		hithelper.attacker = bullet.master;
		hithelper.bullet_helper = bullet;

        toDie = _toDie;
        if (toDie) type = EStatus.EDie;
		state.SetMaterialColor(hithelper.hit.hit_color, false);
		// The effect attaches to the bone named by the effect's binding. Failing that, it tries
		// the Bip001 and then Bip01 spine bones, and otherwise the actor's own transform.
		if (hithelper.hit.visual_effect != null && hithelper.hit.visual_effect.asset != null && hithelper.hit.visual_effect.asset.Length > 0)
		{
            Transform root = state.Transform;
            if (bones.ContainsKey(hithelper.hit.visual_effect.binding))
            {
                root = bones[hithelper.hit.visual_effect.binding];
            }
            else if (bones.ContainsKey("Bip001 Spine1"))
            {
                root = bones["Bip001 Spine1"];
            }
            else if (bones.ContainsKey("Bip001 Spine"))
            {
                root = bones["Bip001 Spine"];
            }
            else if (bones.ContainsKey("Bip01 Spine1"))
            {
                root = bones["Bip01 Spine1"];
            }
            else if (bones.ContainsKey("Bip01 Spine"))
            {
                root = bones["Bip01 Spine"];
            }
            EffectManager.Instance.PlayVisualEffect(root, hithelper.hit.visual_effect, state.VisualScale);
		}

        EffectManager.Instance.PlaySoundEffect(state.gameObject, hithelper.hit.sound_effect);

        EffectManager.Instance.PlayShockEffect(hithelper.hit.shock_effect);

        current_hithelper = hithelper;
        // A hit that does not trigger an action plays its effects only, with no turning, movement
        // or animation.
        if (!triger_action)
        {
            return hithelper;
        }
		Vector3 hurt_dire;
		// Uses a flat vector from the actor toward the bullet's base, or toward its initial base
		// position when base_node is gone. A zero-length vector leaves the rotation unchanged.
		if(bullet.base_node)
		{
			hurt_dire = new Vector3(bullet.base_node.position.x - state.Transform.position.x, 0, bullet.base_node.position.z - state.Transform.position.z);
		}
		else
		{
			hurt_dire = new Vector3(bullet.init_base_pos.x - state.Transform.position.x, 0, bullet.init_base_pos.z - state.Transform.position.z);
		}
		Quaternion rot = state.Transform.rotation;
		hithelper.start_pos = state.Transform.position;
		if(hurt_dire.sqrMagnitude > 0)
		{
			rot = Quaternion.LookRotation(hurt_dire);
		}
		if(isFirstHit)
		{
            // On the first hit, the actor turns toward the attacker only when it came from the
            // base or move state.
            if (state.LastState == EStatus.EBase || state.LastState == EStatus.EMove)
            {
                state.Transform.rotation = rot;
            }
		}
		else if(last_hithelper != null && !state.Controller.isGrounded && last_hithelper.move_curve != null)
		{
			// Handles a hit while airborne during a previous knockback. It forces Fly and lowers
			// the vertical offset by how far the actor has already risen above the earlier start
			// position. For example, a source offset.y of 3 after rising 1 becomes 2. The earlier
			// start position is kept.
			hithelper.hit = new Hit(hithelper.hit);
			hithelper.hit.anim = HitAnim.Fly;

			if(hithelper.source_hit.offset.y > 0)
			{
				hithelper.hit.offset.y = hithelper.source_hit.offset.y - (state.Transform.position.y - last_hithelper.start_pos.y);
			}
			hithelper.start_pos = last_hithelper.start_pos;
		}
		else
		{
			state.Transform.rotation = rot;
		}
		
		// A knockback curve is built only when there is an offset, or the actor is airborne, and
		// offset_e is greater than offset_s.
		if(hithelper.hit.offset != Vector3.zero || !state.Controller.isGrounded)
		{
			if(hithelper.hit.offset_e > hithelper.hit.offset_s)
			{
				// The landing point is offset in the actor's local x/z. A downward ray cast from
				// offset height, ignoring dynamic layers, snaps it to the ground.
				Vector3 pos = state.Transform.TransformDirection(new Vector3(hithelper.hit.offset.x, 0, hithelper.hit.offset.z)) + state.Transform.position;
				RaycastHit hit_info;
				if(Physics.Raycast(new Vector3(pos.x, state.Transform.position.y + hithelper.hit.offset.y, pos.z), Vector3.down, out hit_info, 100000, ~(Layers.LAYER_MASK_DYNAMIC)))
				{
					pos = hit_info.point;
				}
				
				// The curve's control point sits half the horizontal distance away and twice
				// offset.y high. The curve runs from zero to the landing point relative to the
				// current position.
				Vector3 dirction = new Vector3((pos.x - state.Transform.position.x) * 0.5f, hithelper.hit.offset.y * 2f, (pos.z - state.Transform.position.z) * 0.5f);
				hithelper.move_curve = new QuadBez(Vector3.zero, pos - state.Transform.position, dirction);
			}
			
		}
		
		// Easing is applied only to grounded hits with no vertical offset.
		hithelper.can_tween = state.Controller.isGrounded && hithelper.hit.offset.y == 0;
        switch (hithelper.hit.anim)
        {
            case HitAnim.Fly:
                state.PlayAnimation("fukong", 0, true, hithelper.hit.anim_scale);
                break;
            case HitAnim.Stiff:
                // Plays shouji2 if it exists, otherwise shouji1.
                if (!state.PlayAnimation("shouji2", 0, true, hithelper.hit.anim_scale))
                {
                    state.PlayAnimation("shouji1", 0, true, hithelper.hit.anim_scale);
                }
                break;
        }

        return hithelper;
    }
    
	public void UpdateHit(MilitaryState state)
	{
		// Does nothing without a current hit or once the actor is being destroyed.
		if (current_hithelper == null || state.CurrState == EStatus.EDestroy) return;

		float dtime = Time.time - current_hithelper.hit_time;
		
		switch(current_hithelper.hit.anim)
		{
			case HitAnim.Fly:
				// A Fly hit with no curve left means the actor has landed. When each animation
				// ends, the next one is chosen: fukong goes to death (siwang2 if present, else
				// siwang1) or to daodi, daodi goes to qishen, and qishen ends the hit.
				if(current_hithelper.move_curve == null)
				{
					if(!state.IsPlayingAnimation)
					{
						if(state.current_animation.Contains("siwang"))
						{
							// When a death animation finishes, the status switches to EDestroy and
							// destroy sync is requested. Partners are excluded.
							if (!(state is PartnerState))
                            {
                                type = EStatus.EDestroy;
                                Control.actorManager.SetDestroySyncState(state.ActorId);
                            }
						}
						else
						{
							switch(state.current_animation)
							{
								case "fukong":
                                    if (toDie)
                                    {
                                        if (state.Aniamtions.ContainsKey("siwang2"))
                                        {
                                            state.PlayAnimation("siwang2", 0, false, 1);
                                        }
                                        else
                                        {
                                            state.PlayAnimation("siwang1", 0, false, 1);
                                        }
                                    }
                                    else
                                    {
                                        state.PlayAnimation("daodi", 0, false, 1);
                                    }
									break;
								case "daodi":
									state.PlayAnimation("qishen", 0, false, 1);
									break;
								case "qishen":
									EndHit(state);
									return;
							}
						}
					}
					else
					{
						// xialuo is the fall loop started after fukong. Once the curve is done, it
						// is replaced at once by death or daodi.
						if(state.current_animation == "xialuo")
						{
							if(toDie)
							{
								velocity = Vector3.zero;
                                if (state.Aniamtions.ContainsKey("siwang2"))
                                {
                                    state.PlayAnimation("siwang2", 0, false, 1);
                                }
                                else
                                {
                                    state.PlayAnimation("siwang1", 0, false, 1);
                                }
							}
							else
							{
								state.PlayAnimation("daodi", 0, false, 1);
							}
							
						}
					}
					
					// Timeout for hits that are not fatal. After offset_e seconds, the hit ends if
					// the actor is invisible or has no qishen animation to finish on.
					if(dtime > current_hithelper.hit.offset_e && !toDie)
					{
						if(state.IsVisible)
						{
							if(!state.Aniamtions.ContainsKey("qishen"))
							{
								EndHit(state);
							}
						}
						else
						{
							EndHit(state);
						}
					}
				}
				else
				{
					// While the curve is still running, a finished fukong switches to the looping
					// xialuo fall.
					if(!state.IsPlayingAnimation)
					{
						switch(state.current_animation)
						{
							case "fukong":
								state.PlayAnimation("xialuo", -1, false, 1);
								break;
						}
					}
				}
			break;
			case HitAnim.Stiff:
				if(current_hithelper.move_curve == null)
				{
					if(!state.IsPlayingAnimation)
					{
						if(state.current_animation.Contains("shouji"))
						{
							if(toDie)
							{
                                string siwang = "siwang1";
                                if (state.Aniamtions.ContainsKey("siwang2"))
                                {
                                    // Random.Range with ints excludes the upper bound, so this
                                    // picks siwang1 or siwang2.
                                    siwang = "siwang" + UnityEngine.Random.Range(1, 3); 
                                }
                                state.PlayAnimation(siwang, 0, false, 1);
							}
							else
							{
								// After offset_e seconds, a finished shouji animation plays its
								// recovery animation, such as shouji1_hui. If that animation is
								// missing or the actor is invisible, the hit ends. Once a hui
								// animation finishes, the hit ends.
								if(!state.current_animation.Contains("hui"))
								{
									if(dtime > current_hithelper.hit.offset_e)
									{
										if(state.IsVisible)
										{
											if(!state.PlayAnimation(state.current_animation + "_hui", 0, false, 1))
											{
												EndHit(state);
											}
										}
										else
										{
											EndHit(state);
										}
									}
								}
								else
								{
									EndHit(state);
								}
							}
						}
                        else if (state.current_animation.Contains("siwang"))
                        {
                            if (!(state is PartnerState))
                            {
                                type = EStatus.EDestroy;
                                Control.actorManager.SetDestroySyncState(state.ActorId);
                            }
                        }
					}
				}
			break;
		}
		
		if(current_hithelper.move_curve == null) return;
		// factor is progress along the curve, starting at offset_s and lasting move_time seconds.
		// For example, offset_s 0.1, move_time 0.5 and dtime 0.35 give 0.5. Before offset_s it is
		// negative and horizontal velocity is zeroed.
		float factor = (dtime - current_hithelper.hit.offset_s) / current_hithelper.move_time;
		if(current_hithelper.can_tween)
		{
			factor = Utils.TweenQuintEaseOut(factor);
		}
		if(factor < 0)
		{
			velocity.x = 0;
            velocity.z = 0;
		}
		else
		{	
			Vector3 pos = current_hithelper.move_curve.Interp(factor);
            // Velocity is the step between successive curve points, so Move receives this frame's
            // displacement.
            velocity = pos - current_hithelper.last_pos;
			current_hithelper.last_pos = pos;
		}
		state.Controller.Move(velocity);
		
		// The curve is dropped when it completes, or when a hit with upward offset touches ground.
		// UpdateHit then takes the no-curve branches.
		if(factor >= 1 || (current_hithelper.hit.offset.y > 0 && state.Controller.isGrounded))
		{
			current_hithelper.move_curve = null;
		}
	}

    private void EndHit(MilitaryState state)
    {
        // Returns the actor to idle, stops knockback motion and reports the round as done.
        state.Idle();
        velocity = Vector3.zero;
        state.SetCurrRoundStatus(true); 
    }



}
public class IdleStatus : BaseStatus
{
    private float fEnterTime;
    private float fDuration;
    /// <summary>
    /// The default duration of 0 reports the round as done on the first Execute after any real time
    /// passes. Real time ignores the time scale.
    /// </summary>
    public IdleStatus(float time = 0)
    {
        type = EStatus.EBase;
        fDuration = time ;
    }

    public override void Enter(MilitaryState state)
    {
        fEnterTime = Time.realtimeSinceStartup;

        // Actors in battle use the combat idle animation. Others use the normal one.
        if (state.IsInBattle)
        {
            state.PlayAnimation("zhandoudaiji", -1, false, 1);
        }
        else
        {
            state.PlayAnimation("daiji1", -1, false, 1);
        }
    }

    public override void Execute(MilitaryState state)
    {
        if (Time.realtimeSinceStartup - fEnterTime > fDuration)
        {
            state.SetCurrRoundStatus(true); 
        }
    }
}
public class MoveStatus : BaseStatus
{
    private Vector3 goal;
    private Vector3 start;
    private bool isFinish;
    private long lFaceTarget = -1;
    private bool isDoingWaypoint =false;
    private float fSpeed;

    public MoveStatus(Vector3 goal, long target = -1)
    {
        type = EStatus.EMove;
        this.goal = goal;
        lFaceTarget = target;
    }

    public override void Enter(MilitaryState state)
    {
        start = state.GetPosition();
        isFinish = false;
        fSpeed = state.MoveSpeed;
        state.PlayAnimation("paobu2", -1, false, 1);
    }

    public override void Execute(MilitaryState state)
    {
        // Moves straight from start toward goal. On arrival it finishes the move, idles, and turns
        // to face lFaceTarget if FindActor returns an object.
        if (!isFinish && state.MoveToGoal(start, goal))
        {
            isFinish = true;
            state.FinishMoveToNextGoal();
            state.SetCurrRoundStatus( true);
            state.Idle( );
            GameObject target = Control.actorManager.FindActor(lFaceTarget);
            if (target != null)
            {
                state.TurnTo(target.transform.position);
            }
        }
    }

    /// <summary>
    /// Retargets the move in place. Resetting start makes MoveToGoal measure from the current
    /// position. The run animation restarts only if the move speed changed since it last played.
    /// </summary>
    public void ModifyGoal(MilitaryState state, Vector3 pos, long target = -1)
    {
        start = state.GetPosition();
        lFaceTarget = target;
        goal = pos;

        if (fSpeed != state.MoveSpeed)
        {
            fSpeed = state.MoveSpeed;
            state.PlayAnimation("paobu2", -1, false, 1);
        }
    }
}
public class PatrolStatus : BaseStatus
{
    private Vector3[] patrols;
    private int iCurrPatrol;

    private Vector3 nextGoal;
    private bool isFindEnemy;
    private const float AUTO_FIND_ENEMY = 0.33f;
    private float fEnterTime;
    private bool isHadPatrols;
    private bool isLoop;

    public PatrolStatus(Vector3[] data,int loop = 1,int startindex = 0)
    {
        patrols = data;
        type = EStatus.EPatrol;
        // Only loop == 1 makes the patrol loop. startindex must be a valid index into data.
        isLoop = loop == 1;
        iCurrPatrol = startindex;
    }

    public override void Enter(MilitaryState state)
    {

        fEnterTime = Time.realtimeSinceStartup;
        // With no patrol points, the actor just idles, but the enemy scan in Execute still runs.
        if (patrols != null && patrols.Length >=1)
        {
            isHadPatrols = true;
            state.PlayAnimation("paobu2", -1, false, 1);
            nextGoal = patrols[iCurrPatrol];
            state.DoWaypoint(nextGoal);
        }
        else
        {
            isHadPatrols = false;
            state.PlayAnimation("daiji1",-1,false,1);
        }

    }

    public override void Execute(MilitaryState state)
    {
        if (isHadPatrols )
        {
            if (state.WaypointToGoal(nextGoal))
            {
                iCurrPatrol++;
                // Wraps around: with 3 points, reaching index 2 moves on to 0.
                if (iCurrPatrol >= patrols.Length)
                {
                    iCurrPatrol = 0;
                }
                if (isLoop)
                {
                    nextGoal = patrols[iCurrPatrol];
                    state.DoWaypoint(nextGoal);
                }
                else
                {
                    state.StopDoWaypoint();
                    // When not looping, the patrol stops after each point and reports the round
                    // with the index of the next point.
                    state.AIScript.SetCurrRoundStatus(true, iCurrPatrol);
                }
                
            }
        }

        // Scans for the nearest enemy every AUTO_FIND_ENEMY seconds until one is found. It then
        // reports the round with the current patrol index and stops scanning.
        if (!isFindEnemy && Time.realtimeSinceStartup - fEnterTime > AUTO_FIND_ENEMY)
        {
            if (state.AIScript.FindNearestEnemy())
            {
                isFindEnemy = true;
                state.AIScript.SetCurrRoundStatus(true, iCurrPatrol);
            }
            fEnterTime = Time.realtimeSinceStartup;
        }
    }
}
