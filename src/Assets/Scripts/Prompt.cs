/*
 * BattleNumberMsg and CombatPromptMsg are floating battle numbers driven by the state fields of
 * the PromptMsg base. Each frame, Action advances a small state machine and returns the new state:
 * Delay counts down, Redo restarts the clock, and Draw animates a scale. Draw then renders at the
 * rectangle that CalculatePos placed above a name rectangle. BattleNumberMsg stays on screen after
 * its pop animation, can be updated in place, and can show a growing crit image on top.
 * CombatPromptMsg frees itself after half a second. CalculatePos marks either message Free when it
 * would sit off the top or left edge or would have no size.
 */
using System;
using UnityEngine;

/// <summary>
/// 战场数值提示
/// </summary>
public class BattleNumberMsg : PromptMsg
{
    private const float END_SCALE = 2.8f;
    private const float BEGIN_SCALE = 1f;
    private const float SPEED = 3.5f;
    /// <summary>
    /// Set once the pop animation ends; Draw keeps rendering in this state, and only a new value
    /// passed to ModifyValue restarts the animation via Redo.
    /// </summary>
    private const int STATE_HOLD = 4;
    private int iValue;
    private Rect numberRect;
    private Rect bgRect;
    private Texture2D tex;
    private Rect critBgRect;
    private Texture2D critTex;
    private bool isDrawCrit;
    private Vector2 currScale;
    private Vector2 currPivot;

    public BattleNumberMsg(int value, GUIResource guiRes)
    {
        fStartTime = Time.time;
        iValue = value;
        state = (int)EMsgState.Draw;
        fDuration = 0.25f;
        msgType = EMsgType.ECombat;
        critBgRect = guiRes.rects[(int)ERects.Resource_10];
        // The crit image is drawn at half its resource size, and the pivot below is the centre of
        // that halved rectangle, so the crit scaling grows from its middle.
        critBgRect.width /= 2.0f;
        critBgRect.height /= 2.0f;
        critTex = guiRes.images[(int)EImages.Resource_10];
        tex = guiRes.images[(int)EImages.Resource_20];
        bgRect = guiRes.rects[(int)ERects.Resource_20];
        numberRect = guiRes.rects[(int)ERects.Resource_19];
        currPivot = new Vector2();
        currPivot.x = critBgRect.x + critBgRect.width * 0.5f;
        currPivot.y = critBgRect.y + critBgRect.height * 0.5f;
    }

    public void ModifyValue(int value)
    {
        // A changed value restarts the pop through Redo, while an equal value leaves the state
        // alone. Passing -1 also turns off the crit overlay, and since Draw shows numbers only
        // above zero, the number disappears too.
        if (iValue != value)
        {
            iValue = value;
            state = (int)EMsgState.Redo;
        }
        if (value == -1)
        {
            isDrawCrit = false;
        }
    }

    public void DrawCritHit()
    {
        // Restarts the crit overlay at scale 1; Action grows it until it passes END_SCALE.
        isDrawCrit = true;
        currScale = new Vector2(BEGIN_SCALE, BEGIN_SCALE);
    }

    public override int Action()
    {
        switch (state)
        {
            case (int)EMsgState.Delay:
                fDelay -= Time.deltaTime;
                // The move to Redo happens once the remaining delay, after this frame is
                // subtracted, is at most one frame's length.
                if (fDelay <= Time.deltaTime)
                {
                    state = (int)EMsgState.Redo;
                }
                break;
            case (int)EMsgState.Redo:
                fStartTime = Time.time;
                state = (int)EMsgState.Draw;
                break;
            case (int)EMsgState.Draw:
                float temp = Time.time - fStartTime;
                if (temp <= fDuration)
                {
                    // Scale rises from 1 to 1.5 over the first 0.125 s and then stays at 1.5 for
                    // the rest of the 0.25 s.
                    if (temp < fDuration * 0.5f)
                    {
                        iScaleSize = Mathf.Lerp(BEGIN_SCALE, 1.5f, temp / (0.5f * fDuration));
                    }
                }
                else
                {
                    state = STATE_HOLD;
                }
                break;
        }

        if (isDrawCrit)
        {
            // Growth is fixedDeltaTime times 3.5 per call, whatever the frame length. With a
            // fixedDeltaTime of 0.02 that adds 0.07 per call, so climbing from 1 past 2.8 takes 26
            // calls.
            currScale.x += Time.fixedDeltaTime * SPEED;
            currScale.y += Time.fixedDeltaTime * SPEED;
            if (currScale.x > END_SCALE)
            {
                isDrawCrit = false;
            }
        }
        return state;
    }

    public override void Draw()
    {
        // The number and its background show only for values above zero, and only while animating
        // or holding.
        if (iValue > 0)
        {
            if (state != (int)EMsgState.Draw && state != STATE_HOLD)
            {
                return;
            }

            GUI.DrawTexture(bgRect, tex);
            Graphics.DrawBattleNumber(iValue, iScaleSize, numberRect.x + numberRect.width, numberRect.y, numberRect.width, numberRect.height, Resource.battleCountNumberTexture);
        }
        if (isDrawCrit)
        {
            // ScaleAroundPivot changes GUI.matrix, so the saved matrix is put back to keep later
            // GUI drawing unscaled.
            Matrix4x4 temp = GUI.matrix;
            GUIUtility.ScaleAroundPivot(currScale, currPivot);
            Graphics.DrawFlashTexture(critBgRect, critTex);
            GUI.matrix = temp;
        }
    }

    public override Rect CalculatePos(Rect nameRect, float height = 0)
    {
        nameRect.y -= height;
        if (iValue >= 0)
        {
            // Width is the digit count times one digit's width, e.g. 125 with 20-pixel digits
            // gives 60; negative values use the special texture size instead.
            string value = string.Empty + Mathf.Abs(iValue);
            float width = value.Length * numberRect.width;
            rPos.width = width;
            rPos.height = numberRect.height;
        }
        else
        {
            rPos.width = Resource.specialNumberTexWidth;
            rPos.height = Resource.specialNumberTexHeight;
        }
        // Centred horizontally on the name rectangle and placed just above it, after first lifting
        // it by height.
        rPos.x = nameRect.x + (nameRect.width - rPos.width) * 0.5f;
        rPos.y = nameRect.y - rPos.height;
        fStartY = rPos.y;
        // A position at or past the top or left edge, or a zero size, frees the message instead of
        // drawing it.
        if (rPos.y <= 0 || rPos.x <= 0 || rPos.width == 0 || rPos.height == 0)
        {
            state = (int)EMsgState.Free;
        }
        return rPos;
    }

    public void Free()
    {
        // Unloads the background texture through Resources.UnloadAsset when one is set.
        if (tex != null)
        {
            Resources.UnloadAsset(tex);
        }
    }
}

/// <summary>
/// 战场浮字提示
/// </summary>
public class CombatPromptMsg : PromptMsg
{
    private int iValue;
    private bool isCrit;
    private ECombatColor msgColor;

    public CombatPromptMsg(int value, bool crit, ECombatColor color)
    {
        fStartTime = Time.time;
        msgColor = color;
        iValue = value;
        isCrit = crit;
        state = (int)EMsgState.Draw;
        fDuration = 0.5f;
        msgType = EMsgType.ECombat;
        // A critical hit in red is switched to yellow; other colours stay as they are even when
        // critical.
        if (msgColor == ECombatColor.ERED && isCrit)
        {
            msgColor = ECombatColor.EYELLOW;
        }
    }

    public override int Action()
    {
        switch (state)
        {
            case (int)EMsgState.Delay:
                fDelay -= Time.deltaTime;
                if (fDelay <= Time.deltaTime)
                {
                    state = (int)EMsgState.Redo;
                }
                break;
            case (int)EMsgState.Redo:
                fStartTime = Time.time;
                state = (int)EMsgState.Draw;
                break;
            case (int)EMsgState.Draw:
                float temp = Time.time - fStartTime;
                if (temp <= fDuration)
                {
                    // Over 0.5 s the scale rises in the first 0.25 s and falls in the second,
                    // where temp / 0.25 - 1 runs from 0 to 1. Crits go 1 to 3 to 1, and normal
                    // hits go 1 to 2 to 0.5. E.g. temp 0.375 gives 0.5, so a crit is at 2 and a
                    // normal hit at 1.25.
                    if (isCrit)
                    {
                        if (temp < fDuration * 0.5f)
                        {
                            iScaleSize = Mathf.Lerp(1f, 3f, temp / (0.5f * fDuration));
                        }
                        else
                        {
                            iScaleSize = Mathf.Lerp(3f, 1f, temp / (0.5f * fDuration) - 1);
                        }
                    }
                    else
                    {
                        if (temp < fDuration * 0.5f)
                        {
                            iScaleSize = Mathf.Lerp(1f, 2f, temp / (0.5f * fDuration));
                        }
                        else
                        {
                            iScaleSize = Mathf.Lerp(2f, 0.5f, temp / (0.5f * fDuration) - 1);
                        }
                    }
                }
                else
                {
                    // Unlike BattleNumberMsg, this message is freed as soon as its animation ends.
                    state = (int)EMsgState.Free;
                }
                break;
        }
        return state;
    }

    public override void Draw()
    {
        if (state != (int)EMsgState.Draw)
        {
            return;
        }
        // Drawn from the horizontal centre of rPos at the animated scale.
        Graphics.DrawBattleNumber(msgColor, iValue, rPos.x + rPos.width * 0.5f, rPos.y, iScaleSize);
    }

    public override Rect CalculatePos(Rect nameRect, float height = 0)
    {
        nameRect.y -= height;
        if (iValue >= 0)
        {
            string value = string.Empty + Mathf.Abs(iValue);
            // Same sizing as BattleNumberMsg, but using the shared battle digit texture sizes.
            float width = value.Length * Resource.battleNumberTexWidth;
            rPos.width = width;
            rPos.height = Resource.battleNumberTexHeight;
        }
        else
        {
            rPos.width = Resource.specialNumberTexWidth;
            rPos.height = Resource.specialNumberTexHeight;
        }
        rPos.x = nameRect.x + (nameRect.width - rPos.width) * 0.5f;
        rPos.y = nameRect.y - rPos.height;
        fStartY = rPos.y;
        if (rPos.y <= 0 || rPos.x <= 0 || rPos.width == 0 || rPos.height == 0)
        {
            state = (int)EMsgState.Free;
        }
        return rPos;
    }

    public static ECombatColor GetColor(bool isCure, byte skillType, EMiliAttr attr)
    {
        // Only current-HP changes can be red, for damage; healing and every other attribute are
        // green.
        if (attr == EMiliAttr.ECurHP)
        {
            if (isCure)
            {
                return ECombatColor.EGREEN;
            }
            else
            {
                return ECombatColor.ERED;
            }
        }
        return ECombatColor.EGREEN;
    }
}
