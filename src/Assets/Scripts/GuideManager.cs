/*
 * Guide holds one story step's data and its entry conditions. ComputeConditions must run first: it
 * fills the parallel needProp and needPropNumber arrays from a text expression. MeetTheConditions
 * then checks each pair against the player's live state. Negative keys read player stats or pet
 * state from PlayerManager, PackageManager and PetGUI, while keys of zero or more count items
 * through the package manager. A Guide with no parsed conditions always passes. GuideInfo carries
 * no data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Guide
{
    public int iStroyId;
    public int iGUI;//现在正在处理中的对话
    public int iTime;
    public int iNextStroy;
    public byte saveTime;
    public bool isPause;
    public int[] needProp;//key存储角色属性，value表示需求角色属性的量的,如果id<0，表示id表示的是角色属性
    /// <summary>
    /// Parallel to needProp by index: entry i is the amount needed, or for keys -10 to -12 the guid
    /// of the pet being checked.
    /// </summary>
    public int[] needPropNumber;
    public List<GuideActor> actors;
    public Queue<List<GuideSubStep>> allSteps;

    public Guide()
    {

    }

    /// <summary>
    /// 分析条件表达式
    /// </summary>
    /// <param name="conditions"></param>
    public void ComputeConditions(string conditions)
    {
        // A null expression returns before touching the arrays, so any earlier result is kept.
        if (conditions == null)
        {
            return;
        }
        // Conditions are separated by '|' and each is written as key,amount; e.g. "-1,100|5,3"
        // yields needProp [-1,5] and needPropNumber [100,3].
        string[] str = conditions.Split('|');
        if (str == null || str.Length < 1)
        {
            return;
        }
        List<int> props = new List<int>();
        List<int> num = new List<int>();
        foreach (string strr in str)
        {
            //一种属性限制条件格式为type,num，type表示属性的类型，num表示类型为type的属性的量
            string[] prop = strr.Split(',');
            // A piece with no comma, such as the empty string from "" or a trailing '|', is
            // skipped; fields after the second are ignored.
            if (prop == null || prop.Length < 2)
            {
                continue;
            }
            // flag records how far parsing got, so the catch knows whether a key was already
            // added.
            int flag = 0;
            try
            {
                flag = 1;
                //把type装进数组
                props.Add(int.Parse(prop[0]));
                flag = 2;
                //把num装进数组
                num.Add(int.Parse(prop[1]));
                flag = 3;
            }
            catch (Exception)
            {
                //防止出现一个装进数组，一个装进失败
                if (flag == 2)
                {
                    // With flag 2 the key was added but the amount failed, e.g. "5,x", so the key
                    // is dropped to keep both lists the same length; with flag 1 nothing had been
                    // added yet.
                    props.RemoveAt(props.Count - 1);
                }
            }
        }
        // The arrays replace any previous conditions; an expression with no valid pair leaves them
        // empty, which MeetTheConditions treats as met.
        needProp = props.ToArray();
        needPropNumber = num.ToArray();
    }

    /// <summary>
    /// 查看是否满足所有条件
    /// </summary>
    /// <returns></returns>
    public bool MeetTheConditions()
    {
        // No conditions means the guide may run.
        if (needProp == null || needProp.Length < 1)
        {
            return true;
        }
        // Every pair must hold; the first failing one returns false at once.
        for (int i = 0; i < needProp.Length; i++)
        {
            // Only keys -10 to -12 use this; it stays true when no pet with the wanted guid is
            // found, so such a check then passes.
            bool special = true;//用于判断精灵状态管理时的bool值
            //默认表示没有找到该记录
            int prop = -1;
            if (needProp[i] < 0)
            {
                // Keys -10 to -12 leave prop alone and instead test one pet's state, treating
                // needPropNumber[i] as the pet guid.
                switch (needProp[i])
                {
                    case -1://玩家金币
                        prop = PlayerManager.currRecord.iGold;
                        break;
                    case -2://玩家经验
                        prop = PlayerManager.CurrControlPlayer.iCurExperience;
                        break;
                    case -3://玩家体力当前体力
                        prop = PlayerManager.currRecord.CurrTili;
                        break;
                    case -4://玩家背包当前数量
                        prop = PackageManager.iHadPackageCount;
                        break;
                    case -5://玩家等级
                        prop = PlayerManager.CurrLevel;
                        break;
                    case -6://玩家背包精灵数
                        if (PetGUI.allPet == null)
                        {
                            prop = 0;
                            break;
                        }
                        int jingling_bag = 0;
                        // Pets with iPos below zero are counted as in the bag; case -7 counts
                        // those with iPos of zero or more.
                        foreach (PetData p in PetGUI.allPet)
                        {
                            if (p.iPos < 0)
                            {
                                jingling_bag++;
                            }
                        }
                        prop = jingling_bag;
                        break;
                    case -7://玩家合体中精灵数
                        if (PetGUI.allPet == null)
                        {
                            prop = 0;
                            break;
                        }
                        int jingling_pos = 0;
                        foreach (PetData p in PetGUI.allPet)
                        {
                            if (p.iPos >= 0)
                            {
                                jingling_pos++;
                            }
                        }
                        prop = jingling_pos;
                        break;
                    case -8://玩家拥有精灵数
                        if (PetGUI.allPet == null)
                        {
                            prop = 0;
                            break;
                        }
                        prop = PetGUI.allPet.Count;
                        break;
                    case -10://玩家是否拥有需求精灵
                        if (PetGUI.allPet == null)
                        {
                            // A missing pet list fails these pet checks outright, unlike the
                            // counting cases above, which treat it as zero.
                            return false;
                        }
                        foreach (PetData p in PetGUI.allPet)
                        {
                            if (p.iGuid == needPropNumber[i])
                            {
                                special = p.isHad;
                                break;
                            }
                        }
                        break;
                    case -11://是否在精灵背包中
                        if (PetGUI.allPet == null)
                        {
                            return false;
                        }
                        foreach (PetData p in PetGUI.allPet)
                        {
                            if (p.iGuid == needPropNumber[i])
                            {
                                special = p.iPos < 0;
                                break;
                            }
                        }
                        break;
                    case -12://是否在合体中
                        if (PetGUI.allPet == null)
                        {
                            return false;
                        }
                        foreach (PetData p in PetGUI.allPet)
                        {
                            if (p.iGuid == needPropNumber[i])
                            {
                                special = p.iPos >= 0;
                                break;
                            }
                        }
                        break;
                }
            }
            else
            {
                // Keys of zero or more are item ids, and the held count comes from the package
                // manager.
                prop = Control.packageManager.GetPropsNumByID(needProp[i], 1);
            }
            // Keys -10 and below test the pet flag; every other key needs prop to reach the
            // amount, e.g. key -1 with amount 100 fails when gold is 99.
            if (needProp[i] <= -10)
            {
                if (!special)
                {
                    return false;
                }
            }
            else if (prop < needPropNumber[i])
            {
                return false;
            }
        }
        return true;
    }
}

public class GuideInfo
{
    public GuideInfo()
    {

    }
}
