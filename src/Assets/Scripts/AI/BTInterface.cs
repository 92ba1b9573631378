/*
 * Turns one behaviour-tree node into a call on the AI agent and reports whether it succeeded.
 * Decorate nodes only check the agent's counter. Every other node must first pass its cooldown
 * check, and then behaviorID picks one query or action. Parameters come from parmV (numbers) and
 * parmStr (text), with a fixed default used for many behaviours when a parameter is absent.
 * BehaviorTree calls this for Action and Decorate nodes and uses the returned flag to drive its
 * select, sequence and parallel logic.
 */
using UnityEngine;

public class BTInterface : IBTCallFunction
{

    public BTInterface()
    {
    }

    /// <summary>
    /// Returns the node's success flag. flag starts false, so IDs with an empty case (2, 9, 48) and
    /// condition cases missing their parameters report failure.
    /// </summary>
    public bool CallFunction(AIBehaviour obj, EActorType type, BTNode node)
    {
        // Decorate nodes skip the cooldown check and pass the node id and parmV[0] as an int to
        // the agent's counter; BehaviorTree runs the decorator's child only when this is true.
        if (node.type == EBehaviorNodeType.Decorate)
        {
            return obj.Counter(node.id, (int)node.parmV[0]);
        }
        bool flag = false;
        // A node whose cooldown check fails returns false before any behaviour runs; here -1 is
        // passed as the time, unlike case 15, which passes its own time.
        if (obj.IsNodeOutCdTime(node, -1f) == false)
        {
            return false;
        }

        switch (node.behaviorID)
        {
            // Comparison cases 1, 3, 4 and 10 share one pattern: parmV[0] is the value compared,
            // an optional parmV[1] cast to int is the second argument with -1 when absent, and a
            // null or empty parmV leaves the result false.
            case 1:
                {
                    if (node.parmV != null)
                    {
                        if (node.parmV.Length > 1)
                        {
                            flag = obj.CampareHp(node.parmV[0], (int)node.parmV[1]);
                        }
                        else if (node.parmV.Length > 0)
                        {
                            flag = obj.CampareHp(node.parmV[0], -1);
                        }
                    }
                }
                break;
            case 2:
                break;
            case 3:
                {
                    if (node.parmV != null)
                    {
                        if (node.parmV.Length > 1)
                        {
                            flag = obj.CampareMaxHp(node.parmV[0], (int)node.parmV[1]);
                        }
                        else if (node.parmV.Length > 0)
                        {
                            flag = obj.CampareMaxHp(node.parmV[0], -1);
                        }
                    }
                }
                break;
            case 4:
                {
                    if (node.parmV != null)
                    {
                        if (node.parmV.Length > 1)
                        {
                            flag = obj.CampareDistance(node.parmV[0], (int)node.parmV[1]);
                        }
                        else if (node.parmV.Length  > 0)
                        {
                            flag = obj.CampareDistance(node.parmV[0], -1);
                        }
                    }
                }
                break;
            // Cases 5 and 6 succeed outright when no threshold is given; otherwise the HP check
            // against parmV[0] decides.
            case 5:                
                if (node.parmV != null && node.parmV.Length > 0)
                {
                    flag = obj.HpOver(node.parmV[0]);
                }
                else
                    flag = true;
                break;
            case 6:
                if (node.parmV != null && node.parmV.Length > 0)
                {
                    flag = obj.HpLess(node.parmV[0]);
                }
                else
                    flag = true;
                break;
            // Cases 7 and 8 succeed only without parameters; when parameters are present nothing
            // runs and the result stays false.
            case 7:
                if (node.parmV != null && node.parmV.Length > 0)
                {
                }
                else
                    flag = true;
                break;
            case 8:                
                if (node.parmV != null && node.parmV.Length > 0)
                {
                }
                else
                    flag = true;
                break;
            case 9:
                break;
            case 10:
            {
                if (node.parmV != null)
                {
                    if (node.parmV.Length > 1)
                    {
                        flag = obj.CampareBattleTime(node.parmV[0], (int)node.parmV[1]);
                    }
                    else if (node.parmV.Length > 0)
                    {
                        flag = obj.CampareBattleTime(node.parmV[0], -1);
                    }
                }
            }
            break;
            case 11:
                flag = obj.IsInBattle;
                break;
            case 12:
                flag = obj.IsInAttackRadius();

                break;
            case 13:
                flag = obj.IsInChaseRadius();
                break;
            case 14:
                // Without a parameter the enemy search uses a distance of 10.
                if (node.parmV != null && node.parmV.Length > 0)
                {
                    flag = obj.IsEnemyNear(node.parmV[0]);
                }
                else
                {
                    flag = obj.IsEnemyNear(10);
                }
                break;
            // Case 15 repeats the cooldown check with an explicit time after the -1 check above
            // has passed. With two parameters the time is a random float between them (for example
            // 2 and 5 can give 3.7); with one parameter that value is used directly.
            case 15:
                if (node.parmV != null)
                {
                    if (node.parmV.Length > 1)
                    {
                        float range = UnityEngine.Random.Range((float)node.parmV[0], (float)node.parmV[1]);
                        flag = obj.IsNodeOutCdTime(node, range);
                    }
                    else
                    {
                        float range = (float)node.parmV[0];
                        flag = obj.IsNodeOutCdTime(node, range);
                    }
                }
                break;
            case 16:
                // Three forms: all three parameters, two with -1 as the third, or one with 0 and
                // -1 filling the rest; an empty parmV leaves the result false.
                if (node.parmV != null && node.parmV.Length > 0)
                {
                    if (node.parmV.Length > 2)
                    {
                        flag = obj.CampareLocalPlayerHp(node.parmV[0], (int)node.parmV[1], (int)node.parmV[2]);
                    }
                    else if (node.parmV.Length > 1)
                    {
                        flag = obj.CampareLocalPlayerHp(node.parmV[0], (int)node.parmV[1], -1);
                    }
                    else
                    {
                        flag = obj.CampareLocalPlayerHp(node.parmV[0], 0, -1);
                    }
                }
                break;
            case 17://巡逻
                // Patrol defaults to 1 when no parameter is given.
                if (node.parmV == null || node.parmV.Length < 1)
                {
                    flag = obj.Patrol(1);
                }
                else
                    flag = obj.Patrol((int)node.parmV[0]);
                break;
            case 18:
                flag = obj.Guard();
                break;
            case 19://设置追打目标为仇恨列表的第一名
                flag = obj.GetHatest();
                break;
            case 20://随机设置追打目标为仇恨列表中的敌人
                flag = obj.RandomEnemyTarget();
                break;
            case 21://重置受到的伤害
                flag = obj.ResetHarted();
                break;
            case 22://追打目标
                // Pursue defaults to 3 and Follow (case 23) to 2 when parmV is missing or empty.
                if (node.parmV == null || node.parmV.Length < 1)
                {
                    flag = obj.Pursue(3);
                }
                else
                    flag = obj.Pursue(node.parmV[0]);
                break;
            case 23://尾随目标
                if (node.parmV == null || node.parmV.Length < 1)
                {
                    flag = obj.Follow(2);
                }
                else
                {
                    flag = obj.Follow(node.parmV[0]);
                }
                break;
            case 24://挑衅
                flag = obj.Provoke((int)node.parmV[0]);
                break;
            case 25://次级巡逻
                // Wander takes 0 and 10 by default; a single parameter replaces only the first
                // argument, and the second stays 10.
                if (node.parmV == null || node.parmV.Length < 1)
                {
                    flag = obj.Wander(0, 10);
                }
                else if (node.parmV.Length > 1)
                {
                    flag = obj.Wander((int)node.parmV[0], node.parmV[1]);
                }
                else
                {
                    flag =  obj.Wander((int)node.parmV[0], 10);
                }
                break;
            case 26://说话
                // Chat takes an int from parmV[0], or -1 when absent, and text from parmStr[0], or
                // an empty string; each combination of present and missing arrays is handled
                // separately.
                if (node.parmV == null || node.parmV.Length < 1)
                {
                    if (node.parmStr == null || node.parmStr.Length < 1)
                    {
                        flag = obj.Chat(-1, string.Empty);
                    }
                    else
                    {
                        flag = obj.Chat(-1, node.parmStr[0]);
                    }
                }
                else
                {
                    if (node.parmStr == null || node.parmStr.Length < 1)
                    {
                        flag = obj.Chat((int)node.parmV[0], string.Empty);
                    }
                    else
                    {
                        flag = obj.Chat((int)node.parmV[0], node.parmStr[0]);
                    }
                }
                break;
            case 27://释放技能只对自己，boss
                flag = obj.SelectSkill((int)node.parmV[0]);
                break;
            case 28://attack
                flag = obj.Attack();
                break;
            case 29://escape
                flag = obj.Escape();
                break;
            case 30://searchHelp
                // The help search defaults to 10 when no parameter is given.
                if (node.parmV == null || node.parmV.Length < 1)
                {
                    flag = obj.Forhelp(10);
                }
                else
                    flag = obj.Forhelp((int)node.parmV[0]);
                break;
            case 31://ForProtest
                flag = obj.ForProtest();
                break;
            case 32://Summon
                // Summon always receives -1 and 0 as its second and third arguments; only the
                // first comes from the node.
                flag = obj.Summon((int)node.parmV[0], -1, 0);
                break;
            case 33://Dodge
                // Dodge defaults to 5.
                if (node.parmV != null && node.parmV.Length > 0)
                {
                    flag = obj.Dodge((int)node.parmV[0]);
                }
                else
                {
                    flag = obj.Dodge(5);
                }
                break;
            case 34://压制
                flag = obj.Dispper();
                break;
            case 35://待战（参数可为战斗ID）
                // CombatStandBy defaults to 0 when no battle id is given.
                if (node.parmV != null && node.parmV.Length > 0)
                {
                    flag = obj.CombatStandBy((int)node.parmV[0]);
                }
                else
                {
                    flag = obj.CombatStandBy(0);
                }
                break;
            case 36://待机
                flag = obj.IdleStandBy();
                break;
            case 37://重置计数器
                flag = obj.ResetCounter();
                break;
            case 38://始终判断真
                // Cases 38 and 39 give constant results, so a tree can force a branch to pass or
                // fail.
                flag = true;
                break;
            case 39://始终判断假
                flag = false;
                break;
            case 40://发呆
                // Idle defaults to 0.
                if (node.parmV != null && node.parmV.Length > 0)
                {
                    flag = obj.Idle((int)node.parmV[0]);
                }
                else
                {
                    flag = obj.Idle(0);
                }
                break;
            case 41://设置目标范围(范围半径)
                // Target-filter defaults: radius 10 (this case), camp Monster (42), type 2 (43),
                // and include-self and include-dead both true (44, 45).
                if (node.parmV == null || node.parmV.Length < 1)
                {
                    flag = obj.SetTargetRadius(10);
                }
                else
                {
                    flag = obj.SetTargetRadius(node.parmV[0]);
                }
                break;
            case 42://设置目标阵营(目标阵营)
                if (node.parmV == null || node.parmV.Length < 1)
                {
                    flag = obj.SetTargetCamp(CampType.Monster);
                }
                else
                {
                    // The stored double is cast to int and then to the CampType enum.
                    flag = obj.SetTargetCamp((CampType)(int)node.parmV[0]);
                }
                break;
            case 43://设置目标类型(目标类型)
                if (node.parmV == null || node.parmV.Length < 1)
                {
                    flag = obj.SetTargetType(2);
                }
                else
                {
                    flag = obj.SetTargetType((int)node.parmV[0]);
                }
                break;
            case 44://设置目标大类(是否包含自己)
                if (node.parmV == null || node.parmV.Length < 1)
                {
                    flag = obj.InCludeSelf(true);
                }
                else
                {
                    // Only a value of exactly 1 means true, and 0 or anything else means false; a
                    // missing parameter instead defaults to true.
                    flag = obj.InCludeSelf((int)node.parmV[0] == 1 ? true : false);
                }
                break;
            case 45://设置目标大类(是否包含死亡的Actor)
                if (node.parmV == null || node.parmV.Length < 1)
                {
                    flag = obj.IncludeDead(true);
                }
                else
                {
                    flag = obj.IncludeDead((int)node.parmV[0] == 1 ? true : false);
                }
                break;
            case 46:
                flag = obj.WithBuffer((int)node.parmV[0]);
                break;
            case 47:
                flag = obj.SelectTarget();
                break;
            case 48:
                break;
            case 49://引导
                // Case 49 acts on the global guide manager rather than the agent and fails when no
                // id is given.
                if (node.parmV != null && node.parmV.Length > 0)
                {
                    flag = Control.guideManager.DoStroy((int)node.parmV[0]);
                }
                break;
            case 50://打开GUI
                // The GUI is looked up by id parmV[0] and an optional name parmStr[0]; the case
                // succeeds only if a GUI is found and opened.
                if (node.parmV != null && node.parmV.Length > 0)
                {
                    IGUI igui = null;
                    if (node.parmStr != null && node.parmStr.Length > 0)
                    {
                        igui = Control.guiManager.GetGUIFromID((int)node.parmV[0], node.parmStr[0], -1);
                    }
                    else
                    {
                        igui = Control.guiManager.GetGUIFromID((int)node.parmV[0], string.Empty, -1);
                    }
                    

                    if (igui != null)
                    {
                        Control.guiManager.OpenGUI(igui);
                        flag = true;
                    }
                }
                break;
        }
        return flag;
    }
}
