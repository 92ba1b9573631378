/*
 * Fades the alpha of every child material that has a _Color property toward a target, at
 * FADE_SPEED per second, so a full fade from 1 to 0 takes half a second. Hide and Emerge set the
 * target through Change, either jumping at once or fading; Update steps alpha each frame and stops
 * once alpha equals the target. When a hide finishes, the renderers are switched off if Hide asked
 * for it, and the object is destroyed if DestroyAfterHide is set.
 */
using UnityEngine;

/// <summary>
/// 角色渐隐渐显：改变材质透明度，隐藏完成后关闭渲染，DestroyAfterHide时销毁角色
/// </summary>
public class RoleTransparent : MonoBehaviour
{
    private const float FADE_SPEED = 2f;   // 每秒透明度变化

    public bool DestroyAfterHide = false;
    private float alpha = 1f;
    private float target = 1f;
    private bool isHide = false;
    private bool disableRenderer = false;
    private bool isDone = true;

    public void Init(string model, bool hide)
    {
        // Alpha already equals the target, so the first Update applies the alpha and renderer
        // state and then finishes.
        alpha = target = hide ? 0f : 1f;
        isHide = hide;
        disableRenderer = hide;
        isDone = false;
    }

    public void Hide(bool isFade, float value, bool disable)
    {
        Change(isFade, value, true);
        disableRenderer = disable;
    }

    public void Emerge(bool isFade, float value)
    {
        Change(isFade, value, false);
    }

    private void Change(bool isFade, float value, bool hide)
    {
        isHide = hide;
        target = value;
        if (!isFade)
        {
            alpha = value;
        }
        isDone = false;
    }

    void Update()
    {
        if (isDone)
        {
            return;
        }
        float step = FADE_SPEED * Time.deltaTime;
        // Min and Max clamp the step to the target, so the exact equality test below is reached
        // rather than overshot.
        alpha = alpha < target ? Mathf.Min(alpha + step, target) : Mathf.Max(alpha - step, target);
        bool reached = alpha == target;
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            foreach (Material m in r.materials)
            {
                if (m.HasProperty("_Color"))
                {
                    Color c = m.color;
                    c.a = alpha;
                    m.color = c;
                }
            }
            // Renderers are enabled again on every frame except the final frame of a hide that
            // asked to disable them.
            r.enabled = !(reached && isHide && disableRenderer);
        }
        if (reached)
        {
            isDone = true;
            if (isHide && DestroyAfterHide)
            {
                Destroy(gameObject);
            }
        }
    }
}
