/*
 * Drop entry with a type and paired item id and chance arrays.
 */
using UnityEngine;

public class BaseEvent
{
    public const int MAX_COUNT = 7;

    public int iDropId;
    public int iType;                           //类型
    public int[] propIds;
    public float[] propPros;
}
