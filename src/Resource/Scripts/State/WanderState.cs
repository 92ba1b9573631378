/*
 * Walks a character through one to four random points around an origin, then idles and marks its
 * round action done. The points are made once in the constructor, and each Enter restarts from the
 * first. Each leg's goal is clipped by PursueStatus.CheckGoalPos from the position where that leg
 * starts.
 */
using UnityEngine;

public class WanderStatus : BaseStatus
{
    private const int MAX_POINT = 5;
    private const int MIN_POINT = 1;

    private Vector3 goal;
    private Vector3 start;
    private int iCurrIndex;

    Vector3[] wanders;

    private bool isFinish;

    public WanderStatus(Vector3 origion, float radius = 10)
    {
        type = EStatus.EWander;
        //载入随机点
        GenerateRandomPoints( origion , radius );
    }

    public override void Enter(MilitaryState state)
    {
        iCurrIndex = 0;
        start = state.GetPosition();
        goal = wanders[iCurrIndex];

        PursueStatus.CheckGoalPos(start, ref goal);
        isFinish = false;
        state.PlayAnimation("paobu2", -1, false, 1, 0);
    }

    public override void Execute(MilitaryState state)
    {
        if (isFinish)
            return;

        // A true result from MoveToGoal advances to the next point. The next leg starts from where
        // the character actually stopped.
        if ( state.MoveToGoal(start, goal, 0f, true))
        {
            iCurrIndex++;
            if (iCurrIndex >= wanders.Length)
            {
                isFinish = true;
                state.Idle();
                state.SetCurrRoundStatus(true);
            }
            else
            {
                start = state.GetPosition();
                goal = wanders[iCurrIndex];
                PursueStatus.CheckGoalPos(start, ref goal);
            }
        }
    }

    /// <summary>
    /// 产生随机点集合
    /// </summary>
    private void GenerateRandomPoints(Vector3 origion, float radius = 10)
    {
        // Random.Range with int arguments excludes the upper bound, so the count is 1 to 4. The
        // distance is uniform in radius, so points fall near the origin more often than a uniform
        // spread over the disc would give.
        wanders = new Vector3[UnityEngine.Random.Range(MIN_POINT, MAX_POINT)];
        for (int i = 0; i < wanders.Length; i++)
        {
            float angle = UnityEngine.Random.value * 360;
            float range = UnityEngine.Random.value * radius;
            Quaternion q = Quaternion.Euler(0, angle, 0);
            wanders[i] = origion + q * (Vector3.forward * range);
        }
    }
}
