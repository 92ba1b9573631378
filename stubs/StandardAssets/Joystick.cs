// Stand-in for the Joystick script of Unity's Standard Assets (Mobile), as the game's DualJoysticks prefab
// carries it: a touch that begins in the bottom-left 340x340 zone (of a 1280x720 screen) drives `position`,
// its drag from the start point divided by the zone's half size (-1..1 on each axis); 0 when released or
// when IsEnable is false.
using UnityEngine;

public class Joystick : MonoBehaviour
{
    public Vector2 position;
    bool isEnable = true;
    int fingerId = -1;
    Vector2 start;

    public bool IsEnable
    {
        get => isEnable;
        set
        {
            isEnable = value;
            if (!value) Release();
        }
    }

    void Release()
    {
        fingerId = -1;
        position = Vector2.zero;
    }

    void Update()
    {
        if (!isEnable) return;
        float half = 170f * Screen.width / 1280f;
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            Vector2 from = touch.position - touch.deltaPosition;
            if (fingerId < 0 && touch.phase == TouchPhase.Began && from.x < 2 * half && from.y < 2 * half)
            {
                fingerId = touch.fingerId;
                start = from;
            }
            if (touch.fingerId != fingerId) continue;
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) Release();
            else position = new Vector2(Mathf.Clamp((touch.position.x - start.x) / half, -1f, 1f), Mathf.Clamp((touch.position.y - start.y) / half, -1f, 1f));
        }
    }
}
