/*
 * An event record holding an object. The statics are NOT_SHOW = 1 and SHOW = 2.
 */
using UnityEngine;

public class GameEvent {
    public int id;
    public int type;
    public string name;
    public GameObject obj;

    public static int NOT_SHOW = 1;
    public static int SHOW = 2;
}
