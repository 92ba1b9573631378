/*
 * Stores a character label, ordered actions, attack distance and a stack flag as a Unity asset.
 * Clone appends the source's Action references without copying them, so both skills then share
 * those actions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 技能数据类
/// </summary>
[Serializable]
public class Skill : ScriptableObject
{
	public string character; 
	public List<Action> actions = new List<Action>(); //随技能释放流程进行的动作
	public float attack_dis = 1f; //最大攻击距离
	public bool can_stack;
	
	public Skill(){}
	
	public void Clone(Skill source)
	{
		character = source.character;
		for(int i=0;i<source.actions.Count;i++){
			actions.Add(source.actions[i]);
		}
		attack_dis = source.attack_dis;
		can_stack = source.can_stack;
	}
}
