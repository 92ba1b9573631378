/*
 * Declares the members each screen implements: setup through Init and Open, per-frame Action and
 * Draw, Close, and focus, event and data access.
 */
using UnityEngine;

public interface IGUI
{
    void Init();
    void Open();
    void Close();
    void Action();
    void Draw();
    GuiData GetGUIData();
    void SetFoucs(bool ok);
    int CurrentClickButton();
    void DrawHintBox(Rect targetposition, bool showme, HintType type);
    void GUIEvent(int eventType);
}
