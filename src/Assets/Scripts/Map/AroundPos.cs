/*
 * Works out standing points around an actor transform at a given range for other roles. Each role
 * id and the angle assigned to it are kept at the same index in two lists. A player role is placed
 * on the line from the actor toward it, and the lists are reset to hold only that role. Partners
 * are spread by 360 divided by the partner count, measured from the actor's facing or from the
 * direction of the controlled player. Any other role gets a 60-degree slot that is kept on later
 * calls. RemovePos frees a role's slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AroundPos
{
    private const float MARGIN = 2.0f;
    private Transform actor = null;
    /// <summary>
    /// allRole[i] and allPos[i] always describe the same role, so both lists must change together.
    /// </summary>
    private List<long> allRole = null;
    private List<float> allPos = null;

    public AroundPos(Transform tr)
    {
        actor = tr;
        allRole = new List<long>();
        allPos = new List<float>();
    }

    public void RemovePos(int role)
    {
        if (allRole.Contains(role))
        {
            // The index is looked up before removal so the angle at the same position is removed
            // too.
            int idx = allRole.IndexOf(role);
            allPos.RemoveAt(idx);
            allRole.Remove(role);
        }
    }

    public Vector3 GetNearestPos(MilitaryState roleScript, float range)
    {
        Vector3 retPos = roleScript.GetPosition();
        if (actor != null)
        {
            Vector3 currNpcPos = actor.position;
            bool isCalculated = false;
            switch (roleScript.ActorType)
            {
                case EActorType.EPlayer:
                    // Example: a player 10 away and range 3 gives a point 3 from the actor toward
                    // the player; a player at the actor's exact position leaves the direction
                    // zero, so the actor's own position is returned.
                    Vector3 diffV = retPos - currNpcPos;
                    retPos = currNpcPos + range * diffV.normalized;
                    float angle_ = Vector3.Angle(actor.forward, roleScript.GetPosition() - actor.position);
                    allRole.Clear();
                    allPos.Clear();
                    allRole.Add(roleScript.ActorId);
                    allPos.Add(angle_);
                    isCalculated = true;
                    break;
                case EActorType.EPartner:
                    // When the actor is tagged Player, the first partner sits at 120 degrees, and
                    // each new partner adds 360 / partner count to the last stored angle, using
                    // integer division: 3 partners give 120, 240 and 360.
                    if (actor.tag == "Player")
                    {
                        int ptCnt_ = PlayerManager.partners.Count;
                        float angle = 120;
                        long guid_ = roleScript.ActorId;
                        if (allRole.Contains(guid_))
                        {
                            int idx_ = allRole.IndexOf(guid_);
                            angle = allPos[idx_];
                        }
                        else
                        {
                            if (allPos.Count > 0)
                            {
                                angle = allPos[allRole.Count - 1];
                                angle += 360 / ptCnt_;
                            }
                            allRole.Add(guid_);
                            allPos.Add(angle);
                        }

                        // The position is actor.forward turned by -angle degrees of yaw and scaled
                        // to range.
                        Quaternion rotateQ = Quaternion.Euler(0, -angle, 0);
                        retPos = currNpcPos + rotateQ * actor.forward * range;
                        isCalculated = true;
                    }
                    else
                    {
                        // Otherwise the player takes one of the slots. Each partner's angle is
                        // recomputed from the direction toward the controlled player plus its
                        // index times 360 / slot count, so the formation follows the player.
                        // Example: 2 partners give 3 slots and a step of 120; with a base of 30,
                        // indices 0 and 1 sit at 30 and 150.
                        int ptCnt = PlayerManager.partners.Count + 1;
                        Vector3 LocalDiff = PlayerManager.CurrControlPlayerTrans.position - currNpcPos;
                        float angle = Vector3.Angle(actor.forward, LocalDiff);
                        bool findFlag = false;
                        if (allRole.Count > 0)
                        {
                            for (int i = 0; i < allRole.Count; i++)
                            {
                                if (allRole[i] == roleScript.ActorId)
                                {
                                    angle += i * (360 / ptCnt);
                                    findFlag = true;
                                    allPos[i] = angle;
                                    break;
                                }
                            }
                        }

                        if (!findFlag)
                        {
                            angle += allRole.Count * (360 / ptCnt);
                            allRole.Add(roleScript.ActorId);
                            allPos.Add(angle);
                        }

                        Quaternion rotateQ = Quaternion.Euler(0, -angle, 0);
                        retPos = currNpcPos + rotateQ * actor.forward * range;
                        isCalculated = true;
                    }
                    break;
            }

            if (!isCalculated)
            {
                // A known role reuses its stored angle. A new role starts 60 degrees past the last
                // stored angle and moves on in 60-degree steps until it finds an unused value:
                // with [60, 120] stored, the new role gets 180.
                float angle = 0.0f;
                long guid_ = roleScript.ActorId;
                if (allRole.Contains(guid_))
                {
                    int idx_ = allRole.IndexOf(guid_);
                    angle = allPos[idx_];
                    Quaternion rotateQ = Quaternion.Euler(0, -angle, 0);
                    retPos = currNpcPos + rotateQ * actor.forward * range;
                }
                else
                {
                    if (allPos.Count > 0)
                    {
                        angle = allPos[allRole.Count - 1];
                    }
                    angle += (360.0f / 6.0f);
                    while (true)
                    {
                        if (allPos.Contains(angle))
                        {
                            angle += (360.0f / 6.0f);
                            continue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    Quaternion rotateQ = Quaternion.Euler(0, -angle, 0);
                    retPos = currNpcPos + rotateQ * actor.forward * range;
                    allRole.Add(guid_);
                    allPos.Add(angle);
                }
            }
        }

        // When actor is null, the role's own position is returned unchanged.
        return retPos;
    }
}
