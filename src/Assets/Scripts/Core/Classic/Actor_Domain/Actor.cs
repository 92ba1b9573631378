/*
 * Keeps the live actor registry for the scene and applies queued sync events on the physics tick.
 * Other code registers GameObjects, MilitaryState scripts and AIBehaviour scripts in the static
 * dictionaries and queues destroy, drop, death and revival events through the Set methods.
 * FixedUpdate then drains at most one event per queue per step, but only once the base scene has
 * loaded. Monster deaths feed per-partition lists of remaining ids, so a partition is finished
 * when its last registered monster dies. AroundPos slot helpers are cached per target for surround
 * positioning.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;

public class ActorManager : MonoBehaviour
{
	/// <summary>
	/// The static registries are keyed by actor id and shared by all callers; each Awake replaces
	/// them with new empty dictionaries.
	/// </summary>
	public static Dictionary<long,GameObject> allActor;
	public static Dictionary<long,MilitaryState> allActorScript;
	public static Dictionary<long, AIBehaviour> allAiScript;
	
	/// <summary>
	/// The queues are untyped, so each Dequeue cast in FixedUpdate relies on the element type its
	/// Set method enqueues: long ids, DropData, DeathSync or RevivalSync.
	/// </summary>
	Queue actorDestoryQueue;
	//消失同步队列
	Queue dropBornQueue;
	//掉落诞生队列
	Queue dropDestoryQueue;
	//掉落消失队列
	Queue deathQueue;
	//死亡同步
	Queue revivalQueue;
	
	//复活同步
	public Dictionary<int, List<long>> iSurpMonster; //每个区域剩余怪物数量
	
	/// <summary>
	/// Holds surround-position helpers per target actor id; GetAroundPos creates them lazily.
	/// </summary>
	Dictionary<long, AroundPos> allAroundPos;

	void Awake()
	{
		// Keeps this component alive across scene loads, so the registries outlive a single scene
		// until DeleteAllActor empties them.
		DontDestroyOnLoad(this);
		allActor 	= new Dictionary<long, GameObject>();
		allActorScript 	= new Dictionary<long, MilitaryState>();
		allAiScript = new Dictionary<long, AIBehaviour>();
		allAroundPos = new Dictionary<long, AroundPos>();
		iSurpMonster = new Dictionary<int, List<long>>();
		actorDestoryQueue = new Queue();
		dropBornQueue = new Queue();
		dropDestoryQueue = new Queue();
		deathQueue = new Queue();
		revivalQueue = new Queue();
	}
	
	/// <summary>
	/// Takes at most one event from each queue per physics step, in the order destroy, drop birth,
	/// death, revival, and leaves everything queued until the base scene has finished loading. When
	/// an event names an id with no registered script, the early return also skips the remaining
	/// queues for that step; they are picked up on later steps.
	/// </summary>
	void FixedUpdate()
	{
		//到场景加载完后执行

		if(Control.sceneManager == null || Control.sceneManager.FinishLoadBaseScene == false)
		{
			return;
		}
		
		//主角色消失同步
		if(actorDestoryQueue.Count > 0)
		{
			long id = (long)actorDestoryQueue.Dequeue();
			// The id has already been dequeued, so an event for an unregistered actor is dropped,
			// not retried.
			if (!allActorScript.ContainsKey(id))
			{
				Debuger.Log("消失角色脚本不存在" + id);
				return;
			}
			MilitaryState script = allActorScript[id];
			script.MessageControl(new SyncState(SyncState.SyncDataType.DestroySelf));
		}
		
		//掉落诞生
		if(dropBornQueue.Count>0)
		{
			DropData dropBorn = (DropData)dropBornQueue.Dequeue();
			Utils.DisplayDropEffect(dropBorn);
		}
		
		//死亡同步
		if(deathQueue.Count>0)
		{
			DeathSync deathSync = (DeathSync)deathQueue.Dequeue();
			if (!allActorScript.ContainsKey(deathSync.lRoleId))
			{
				Debuger.Log("死亡同步角色脚本不存在" + deathSync.lRoleId);
				return;
			}
			MilitaryState script = allActorScript[deathSync.lRoleId];
			if (script != null)
			{
				script.MessageControl(deathSync);
			}
		}
		
		//复活同步
		if(revivalQueue.Count > 0)
		{
			RevivalSync revivalSync = (RevivalSync)revivalQueue.Dequeue();
			if (!allActorScript.ContainsKey(revivalSync.lRoleId))
			{
				Debuger.Log("复活同步角色脚本不存在");
				return;
			}
			MilitaryState script = allActorScript[revivalSync.lRoleId];
			script.MessageControl(revivalSync);
		}
	}
	
	public void TriggerChangerControlPlayer()
	{
		if (allActorScript == null)
		{
			return;
		}

		// Every registered actor except PlayerState instances is told to refresh its
		// controlled-player reference.
		foreach (MilitaryState iCurActorScript in allActorScript.Values)
		{
			if (!(iCurActorScript is PlayerState))
			{
				iCurActorScript.ChangeControlPlayer();
			}
		}
	}
	
	
	public void SetDestroySyncState(long id)
	{
		actorDestoryQueue.Enqueue(id);
	}
	
	public void SetDropBornState(DropData drop)
	{
		dropBornQueue.Enqueue(drop);
	}
	
	public void SetDropDestroyState(long id)
	{
		dropDestoryQueue.Enqueue(id);
	}
	
	
	public void SetDeathSync(DeathSync deathSync)
	{
		deathQueue.Enqueue(deathSync);
	}

	
	public MilitaryState FindActorScript(long role)
	{
		if (allActorScript == null || !allActorScript.ContainsKey(role))
			return null;
		return allActorScript[role];
	}
	
	/// <summary>
	/// Unity treats a destroyed GameObject that is still held in the dictionary as null, so it is
	/// reported as missing with Vector3.zero.
	/// </summary>
	public Vector3 FindActorPos(long role, out bool isHitRoleExist)
	{
		if (allActor.ContainsKey(role) && allActor[role] != null)
		{
			isHitRoleExist = true;
			return allActor[role].transform.position;
		}
		else
		{
			isHitRoleExist = false;
			return Vector3.zero;
		}
	}
	
	
	public GameObject FindActor(long roleId)
	{
		if (allActor.ContainsKey(roleId))
		{
			return allActor[roleId];
		}
		else
		{
			return null;
		}
	}
	
	/// <summary>
	/// Ids are appended per partition, and the list accepts the same id twice; RecordDieMonster
	/// removes only one occurrence per death.
	/// </summary>
	public void RegisterMonster(long monster, int partition)
	{
		if (!iSurpMonster.ContainsKey(partition))
		{
			iSurpMonster.Add(partition, new List<long>());
		}
		
		iSurpMonster[partition].Add(monster);
	}
	
	/// <summary>
	/// Awards and kill statistics apply to every type, and type 3 also reports a boss kill with
	/// template as the second argument. Types above 3 stop there, while types 3 and below release
	/// their AroundPos slots and leave the partition list. For example, if partition 2 holds {10,
	/// 11}, the death of 10 leaves {11}, and the death of 11 empties it and calls
	/// FinishPartition(2).
	/// </summary>
	public void RecordDieMonster(long monster, int template, int partition, int type, Vector3 pos)
	{
		//产生奖励
		Control.monsterManager.ProduceAward(template, partition, pos);

		//统计：
		//主线
		SuccessGUI.SetCurrentTaskNum(ETaskType.EKillEnemy, 1, false);
		//成就
		SuccessGUI.SetCurrentSuccessNum(ESuccessType.EKillEnemy, 1, false);
		if(type == 3)
		{
			SuccessGUI.SetCurrentSuccessNum(ESuccessType.EKillBoss, template, false);
		}
		
		//不是小怪直接返回
		if (type > 3)
		{
			return;
		}
		//死亡小怪忽略周边锁定
		if (allAroundPos != null)
		{
			foreach (AroundPos around in allAroundPos.Values)
			{
				around.RemovePos((int)monster);
			}
		}

		if (!iSurpMonster.ContainsKey(partition))
		{
			return;
		}
		
		if (!iSurpMonster[partition].Contains(monster))
		{
			return;
		}
		
		iSurpMonster[partition].Remove(monster);
		
		if (iSurpMonster[partition].Count <= 0)
		{
			Control.sceneManager.FinishPartition(partition);
		}
	}
	
	/// <summary>
	/// Destroys the scene objects, then empties every registry, so lookups return null and
	/// partitions start again empty.
	/// </summary>
	public void DeleteAllActor()
	{
		foreach(GameObject curActor in allActor.Values)
		{
			Destroy(curActor);
		}
		allActor.Clear();
		allActorScript.Clear();
		allAroundPos.Clear();
		iSurpMonster.Clear();
		allAiScript.Clear();
	}

	/// <summary>
	/// One AroundPos per target is built from the target's transform on the first request and
	/// reused afterwards, so all attackers of that target share its slot bookkeeping.
	/// </summary>
	public Vector3 GetAroundPos(MilitaryState actor, MilitaryState target, float range)
	{
		long targetId = target.ActorId;
		if (allAroundPos.ContainsKey(targetId))
		{
			AroundPos aroundPos = allAroundPos[targetId];
			return aroundPos.GetNearestPos(actor, range);
		}
		
		allAroundPos.Add(targetId, new AroundPos(target.transform));
		return allAroundPos[targetId].GetNearestPos(actor, range);
	}
	
	/// <summary>
	/// 清除角色的所有仇恨.
	/// </summary>
	/// <param name='role'>角色Id.</param>
	public void ClearHatre(long role)
	{
		if (allAiScript.Count < 1)
			return;
		foreach (AIBehaviour ai in allAiScript.Values)
			ai.RemoveHatred(role);
	}

	public void ClearAroundPos()
	{
		if (allAroundPos != null)
			allAroundPos.Clear();
	}
	
	/// <summary>
	/// Actors whose big type equals mask are skipped and null entries are ignored; isvisible goes
	/// unchanged to each actor's EnforceVisible.
	/// </summary>
	public void EnforceAllActorVisible(int isvisible, int mask=-1)
	{
		if (allActorScript == null)
			return;
		foreach (MilitaryState ai in allActorScript.Values)
		{
			if(ai != null)
			{
				int bigtype = (int)((Military)ai.GetData()).iBigType;
				if(bigtype == mask)
					continue;
				ai.EnforceVisible(isvisible);
			}
		}
	}

	/// <summary>
	/// Pauses only the actors that have an AI script attached.
	/// </summary>
	public void EnforceGamePause()
	{
		if (allActorScript == null)
			return;
		foreach (MilitaryState ai in allActorScript.Values)
		{
			if(ai != null && ai.AIScript != null)
			{
				ai.AIScript.Pause();
			}
		}
	}
}
