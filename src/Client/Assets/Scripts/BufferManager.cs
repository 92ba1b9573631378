/*
 * Tracks timed buffs per role id. AddBuffer checks a new buff against the role's list: a conflict
 * code of 3 rejects it, a code of 2 removes the matching old buffs and accepts it, and otherwise a
 * cap of six per category applies. Update counts down each buff, fires periodic ticks for hurt and
 * cure buffs, and removes expired ones. After any removal, ResetRoleMechanic rebuilds the role's
 * mechanic flags by ORing those of its remaining gain and debuffs.
 */
using UnityEngine;
using System.Collections.Generic;



public class BufferManager : MonoBehaviour {
	
	/// <summary>
	/// The cap applies separately to the cure+gain group and the debuff+hurt group.
	/// </summary>
	private const int MAX_BUFF_PER_TYPE = 6;
	private Dictionary<long, List<Buffer>> allBuffers;
	
	
	void Awake()
	{
		allBuffers = new Dictionary<long, List<Buffer>>();
	}
	
	//更新buf状态
	void Update () {
		if(allBuffers != null && allBuffers.Count > 0)
		{
			foreach(List<Buffer> buffList in allBuffers.Values)
			{
				// Expired buffs are collected first and removed after the inner loop, because a
				// List cannot change while foreach enumerates it.
				List<Buffer> removeList = new List<Buffer>();
				foreach(Buffer buff in buffList)
				{
					//buff的剩余时间更新
					buff.fSurplusTime -= Time.deltaTime;
				
					if(buff.effectType == EEffectType.EHurtBuff || buff.effectType == EEffectType.ECureBuff)
					{
						 
						// A tick fires once the remaining time falls to fAffectTime, and the next
						// threshold is then set one interval lower. Example: iMaxTime 3, fInterval
						// 1 ticks at remaining times 2, 1 and 0, then stops once iCurTime reaches
						// 3.
						if(buff.iMaxTime > buff.iCurTime 
						&& buff.fSurplusTime <= buff.fAffectTime)
						{
							
							if(buff.script != null)
							{
								buff.script.DisplayBufEffect(buff, false);
							}
							buff.iCurTime += 1;
							buff.fAffectTime = buff.fInterval*(buff.iMaxTime - buff.iCurTime);
						}
					}
					
					//标记已经time out的buf
					if(buff.fSurplusTime <= 0)
					{
						removeList.Add(buff);
					}
				}

                if (removeList.Count > 0)
                {
                    // The flags are rebuilt using the first removed buff's owner, on the
                    // assumption that every buff in one list shares that owner.
                    MilitaryState removed_state = removeList[0].script;

                    //当buf已经time out时，先去除其对应的效果
                    foreach (Buffer buff in removeList)
                    {
                        RemoveBufferAffect(buff);
                        buffList.Remove(buff);
                    }

                    ResetRoleMechanic(removed_state, removed_state.ActorId);

                    removeList.Clear();
                }
			}
		}
	}

    /// <summary>
    /// Returns the live list itself, so callers that change it change this manager's state.
    /// </summary>
    public List<Buffer> GetBuffers(long roleID)
    {
        if (allBuffers.ContainsKey(roleID))
        {
            return allBuffers[roleID];
        }

        return null;
    }
	
	//=======================================================
	// 角色死亡后需要清除buf
	//=======================================================
	public void ClearBuffers(long roleId)
	{
		
		// Each buff's effect is undone before the role's entry is dropped.
		if(allBuffers.ContainsKey(roleId))
		{
			foreach (Buffer buffer in allBuffers[roleId]) 
			{
				RemoveBufferAffect(buffer);
			}

            allBuffers[roleId].Clear();

            allBuffers.Remove(roleId);
			
		}

	}
	
	
	//=======================================================
	// 玩家退出后需要清除buf
	//=======================================================
	public void RemoveAllBuffers()
	{
		// Drops all entries without undoing any effects or visuals.
		allBuffers.Clear();
	}


    //a trick for mechanic
    //check wether the actor state should change
    public void HandleHurt(long roleId)
    {
        // Removes buffs flagged isRemoveWhenHurt, undoing their effects; the removals are
        // collected so the list is not changed during enumeration.
        if (!allBuffers.ContainsKey(roleId)) return;
        bool set_state = false;
        MilitaryState state = null;
        List<Buffer> removed_buffers = new List<Buffer>();
        foreach(Buffer b in allBuffers[roleId])
        {
            if (b.iRoleId == roleId && b.isRemoveWhenHurt)
            {
                RemoveBufferAffect(b);
                set_state = true;
                state = b.script;
                removed_buffers.Add(b);
            }
        }

        if (removed_buffers.Count > 0)
        {
            foreach (Buffer b in removed_buffers)
                allBuffers[roleId].Remove(b);
        }
        removed_buffers.Clear();
        removed_buffers = null;

        if (set_state)
        {
            ResetRoleMechanic(state, state.ActorId);
        }
    }

	//=======================================================
	// 缓慢作用OK
	// 添加buf
	// 当添加buf时，检查是否有与其冲突的buf,有，则替换其原buf
	// 冲突时2种情况，1，有包含关系，2，不可叠加
	
	public bool AddBuffer(Buffer buffer)
	{
        // Returns true when the buff is stored. A role seen for the first time gets a new list and
        // accepts the buff without any conflict or cap checks.
        if(buffer == null || buffer.script == null) {			
			return false;			
		}
		bool bAddSuccess = false;
		if(allBuffers.ContainsKey(buffer.iRoleId))
		{
			List<Buffer> buffList = allBuffers[buffer.iRoleId];
			if(IsExistConflictBuf(buffer.iBufId, buffList))
			{
				return false;
			}
			else if(IsExistReplaceBuf(buffer.iBufId, buffList))
			{
				// Replacement has already removed the displaced buffs inside IsExistReplaceBuf, so
				// the new one is accepted without the cap check.
				bAddSuccess = true;
			}
			else 
			{
				bAddSuccess = IsBufCanBeAdd(buffer.effectType, buffList);
			}
		}
		else
		{
			allBuffers.Add(buffer.iRoleId, new List<Buffer>());
			bAddSuccess = true;
		}
		if (bAddSuccess == false)
		{
			return false;
		}
		
		allBuffers[buffer.iRoleId].Add(buffer);

        if (buffer.script != null)
        {
            // The returned effect name is stored so RemoveBufferAffect can stop the same visual
            // later.
            buffer.strLastingVisual = Control.skillManager.AddVisualEffect(buffer.iLastingVisual, buffer.script.Transform, buffer.fSurplusTime, buffer.script.VisualScale);
        }

		if(buffer.effectType == EEffectType.EDeBuff || buffer.effectType == EEffectType.EGainBuff)
		{
			// Velocity is rewritten as an addition or reduction with a positive value, so the sign
			// is carried by the attribute instead. Example: a debuff of -3 velocity becomes
			// EVelReduction 3.
			if(buffer.firProperty == EMiliAttr.EVelocity)
			{
				buffer.fFirProValue = Mathf.Abs(buffer.fFirProValue);
				if(buffer.effectType == EEffectType.EGainBuff)
					buffer.firProperty = EMiliAttr.EVelAddition;
				else
					buffer.firProperty = EMiliAttr.EVelReduction;
			}
			
			if(buffer.isAffSecPro && buffer.secProperty == EMiliAttr.EVelocity)
			{
				buffer.fSecProValue = Mathf.Abs(buffer.fSecProValue);
				if(buffer.effectType == EEffectType.EGainBuff)
					buffer.secProperty = EMiliAttr.EVelAddition;
				else
					buffer.secProperty = EMiliAttr.EVelReduction;
			}
			
			// Gain and debuffs apply their effect once on add; hurt and cure buffs act only
			// through the ticks in Update.
			buffer.script.DisplayBufEffect(buffer, false);
            buffer.script.SetMechanic(true, buffer.iMechanic);
		}
		
		return true;
	}
	
	//========================= 缓慢作用OK
	// 检查roleID中是否有对应于buffer的buf
	
	public bool IsRoleExistBuffer(long role, int buffer)
	{
		// Matches on the buff's id field, not iBufId.
		if(allBuffers.ContainsKey(role) && allBuffers[role] != null)
		{
			foreach(Buffer buff in allBuffers[role])
			{
				if(buff.id == buffer)
				{
					return true;
				}
			}
		}
		return false;
	}
	

	//当有buffer time out时，需要判定该buffer的属性影响，
	//避免属性影响出错
    private void RemoveBufferAffect(Buffer buffer)
	{
		// Reverses the effect only for gain and debuffs, matching where AddBuffer applied it, and
		// stops the lasting visual for every buff type.
		if(buffer == null)
		{
			return;
		}
		


		if(buffer.script != null)
		{
			if(buffer.effectType == EEffectType.EDeBuff || buffer.effectType == EEffectType.EGainBuff)
			{
				buffer.script.DisplayBufEffect(buffer, true);
			}
			
			//remove visual
			EffectManager.Instance.StopVisualEffect (buffer.strLastingVisual);
		}
		
	}
	
	private void RemoveVisual(string name, GameObject parent)
	{
		if(parent == null)
			return;
		
		GameObject visual = Utils.GetChildrenGameObject(parent, name);
		if(visual != null)
		{
			// Unparenting first takes the object out of the parent's children at once, because
			// Destroy only takes effect at the end of the frame.
			visual.transform.parent = null;
			Destroy(visual);
		}
	}
	
	//=============================*缓慢作用OK*
	// 判断BufList是否存在与buf发生冲突的buf
	
	private bool IsExistConflictBuf(int buf, List<Buffer> buffers)
	{
		if(buffers == null)
		{
			return false;
		}
		
		foreach(Buffer buff in buffers)
		{
			// A conflict code of 3 with any existing buff blocks the new one outright.
			if(Control.skillManager.GetBufConflict(buff.iBufId , buf) == 3)
			{
				return true;
			}
		}
		return false;
	}
	
	//=============================*缓慢作用OK*
	// 判断BufList是否存在与buf发生替换的buf
	private bool IsExistReplaceBuf(int buf, List<Buffer> buffers)
	{
        if (buffers == null)
        {
            return false;
        }

        bool result = false;

        List<Buffer> removeList = new List<Buffer>();

        foreach (Buffer buff in buffers)
        {
            // A conflict code of 2 marks an existing buff for replacement; its effect is undone
            // here, during the check, so this call has side effects even though it only answers a
            // question.
            if (Control.skillManager.GetBufConflict(buff.iBufId, buf) == 2)
            {
                //去除原buff的状态影响
                RemoveBufferAffect(buff);
                removeList.Add(buff);

                result = true;
            }
        }

        if (removeList.Count > 0)
        {
            MilitaryState removed_state = removeList[0].script;

            foreach (Buffer buff in removeList)
            {
                buffers.Remove(buff);
            }

            ResetRoleMechanic(removed_state, removed_state.ActorId);

            removeList.Clear();
        }


        return result;

    }
	
	//判断buf能否被添加在角色身上
	//========================*缓慢作用OK*
	
	private bool IsBufCanBeAdd(EEffectType bufType, List<Buffer> buffers)
	{
		// Counts the existing buffs in the same group as the new one. Example: five gain and cure
		// buffs allow a sixth cure buff, but six block it.
		if(buffers == null)
		{
			return true;
		}
	
		int curBufNum = 0;
		if(bufType == EEffectType.ECureBuff || bufType == EEffectType.EGainBuff)
		{
			foreach(Buffer buff in buffers)
			{
				if(buff.effectType == EEffectType.ECureBuff 
				|| buff.effectType == EEffectType.EGainBuff)
				{
					curBufNum += 1;
				}
			}
		}
		else
		{
			foreach(Buffer buff in buffers)
			{
				if(buff.effectType == EEffectType.EDeBuff 
				|| buff.effectType == EEffectType.EHurtBuff)
				{
					curBufNum += 1;
				}
			}
		}
		
		if(curBufNum >= MAX_BUFF_PER_TYPE)
		{
			return false;
		}
		
		return true;
	}

    /// <summary>
    /// Nothing happens if the role has no entry; an empty list clears the mechanic flags.
    /// </summary>
    public void ResetRoleMechanic(MilitaryState state, int actor)
    {
        if (state == null || !allBuffers.ContainsKey(actor))
            return;


        List<Buffer> buffers = allBuffers[actor];
        if (buffers == null || buffers.Count <= 0)
        {
            state.SetMechanic(false, 0);

            return;
        }

        // ORs the flags of the gain and debuffs still held, so a removed buff's flag survives only
        // if another buff also sets it.
        int mechanic = 0;

        foreach (Buffer buff in buffers)
        {

            if (buff.effectType == EEffectType.EGainBuff || buff.effectType == EEffectType.EDeBuff)
            {
                mechanic = mechanic | buff.iMechanic;
            }
        }

        // The flags are applied through the first buff's owner, not through the state argument.
        buffers[0].script.SetMechanic(false, mechanic);
    
    }

}
