using UnityEngine;

public class FadeInOut : MonoBehaviour {

    /// <summary>
    /// Static, so the texture and colour are shared by every instance and by DrawAlpha.
    /// </summary>
    public static Texture2D fadeOutTexture;        // Texture that will overlay the screen. This can be a black image or a loading graphic.
    public static Color color = new Color(0, 0, 0, 0);
    private float alpha;
    private float target;
    private float fadeSpeed = 0.3f;                // Speed that the screen fades to and from black.
    int drawDepth = -1000;                // Texture order in draw hierarchy: low numbers get drawn on top.
    float fadeDir = -1f;

    void Awake() {
        SetTexture();
    }

    void OnGUI() {
        // The exact comparison works because the clamp lands exactly on 0 or 1. At 0.3 per second
        // a full fade takes about 3.3 s.
        if (alpha != target) {
            alpha += fadeDir * fadeSpeed * Time.deltaTime;
            alpha = Mathf.Clamp01(alpha);
        }
        color.a = alpha;
        GUI.color = color;
        GUI.depth = drawDepth;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeOutTexture);
    }

    public void FadeIn() {
        alpha = 1;
        target = 0;
        fadeDir = -1;
    }

    public void FadeOut() {
        alpha = 0;
        target = 1;
        fadeDir = 1;
    }

    public void SetTexture() {
        fadeOutTexture = (Texture2D)Resources.Load("UI/fade", typeof(Texture2D));
    }

    public static void DrawAlpha(Rect rect, float a = -1) {
        // -1 means the 0.5 default. GUI.color is restored afterwards, but the shared color.a keeps
        // this value until the next OnGUI.
        if (a == -1) {
            a = 0.5f; //default value
        }
        color.a = a;
        Color act = GUI.color;
        GUI.color = color;
        GUI.DrawTexture(rect, fadeOutTexture);
        GUI.color = act;
    }
}
