/*
 * Counts frames over windows of at least half a second of real time and, when IsShowFPS is set,
 * shows their average rate in the top-left corner.
 */
using UnityEngine;

/// <summary>
/// 显示帧率
/// </summary>
public class ShowFps : MonoBehaviour
{
    public bool IsShowFPS = false;
    private float lastTime;
    private int frames;
    private float fps;

    void Start()
    {
        lastTime = Time.realtimeSinceStartup;
    }

    void Update()
    {
        frames++;
        float now = Time.realtimeSinceStartup;
        if (now - lastTime >= 0.5f)
        {
            // For example, 16 frames over 0.533 s gives 30.0.
            fps = frames / (now - lastTime);
            frames = 0;
            lastTime = now;
        }
    }

    void OnGUI()
    {
        if (IsShowFPS)
        {
            GUI.Label(new Rect(10, 10, 120, 30), "FPS:" + fps.ToString("f1"));
        }
    }
}
