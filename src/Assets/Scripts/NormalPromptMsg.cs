/*
 * A floating prompt that waits out an optional delay, then rises from just above a name rectangle
 * and finishes. Its text is laid out by a MyTextView with free width and height. CalculatePos
 * places it, Action advances a state kept in the base class once per frame, and Draw paints only
 * in the rising state.
 */
using System;
using UnityEngine;

public class NormalPromptMsg : PromptMsg {
    #region fields
        MyTextView textView;
    #endregion
    #region method
        public NormalPromptMsg():base() {}

        /// <summary>
        /// A positive delay starts in the waiting state 0; otherwise rising starts at once in state
        /// 1. The rise lasts one second.
        /// </summary>
        public NormalPromptMsg(string info, float delay = 0) {            
            textView = new MyTextView(info, Color.white, -1, -1);            
            fStartTime = Time.time;            
            fDelay = delay;
            if(delay > 0) {
                state = 0;                
            }else {
                state = 1;
            }
            fDuration = 1.0f;            
            msgType = EMsgType.ENormal;
        }

        public NormalPromptMsg(string info, Color color, float delay = 0) {
            textView = new MyTextView(info, color, -1, -1);
            fStartTime = Time.time;            
            fDelay = delay;
            if(delay > 0) {
                state = 0;                
            }else {
                state = 1;
            }
            fDuration = 1.0f;            
            msgType = EMsgType.ENormal;
        }

        
        public override int Action() {
            // States: 0 counts the delay down, 3 restarts the clock so the rise starts from zero,
            // 1 rises and 2 is finished. The state is returned so the caller can see when the
            // prompt ends.
            switch(state) {                
                case 0://listing
                    fDelay -= Time.deltaTime;
                    if(fDelay <= Time.deltaTime) {
                        state = 3;       
                    }
                    break;
                case 3://listing
                    fStartTime = Time.time;    
                    state = 1;
                    break;
                case 1:
                    float curTime = Time.time - fStartTime;                                 

                    if(curTime <= fDuration) {
                        // Moves up by as much as 88 px over fDuration, so half way through y is
                        // fStartY - 44. Reaching the top of the screen also finishes it.
                        float height = Mathf.Lerp(0,88,curTime/fDuration);
                        rPos.y = fStartY - height;
                        if(rPos.y <= 0) {
                            state = 2;
                        }
                    }else {                        
                        state = 2;
                    }
                    break;
                default:
                    break;
            }
            
            return state;
        }
        
        //绘制函数
        public override void Draw() {
            if(state != 1) {                
                return;
            }
            
            if(textView != null) {
                
                textView.SetStartPos(rPos.x,rPos.y);
                textView.Draw();
            }
        }
        
        /// <summary>
        /// Moves the name rectangle up by height, then centres the text box above it and records
        /// its y as the start of the rise. A box at or past the left or top edge, or of zero size,
        /// is finished at once.
        /// </summary>
        public override Rect CalculatePos(Rect nameRect, float height = 0) {
            nameRect.y -= height;
            
            rPos.width = textView.Width;
            rPos.height = textView.Height;
            
            rPos.x = nameRect.x + (nameRect.width - rPos.width) * 0.5f;
            rPos.y = nameRect.y - rPos.height;
            fStartY = rPos.y;
            
            if(rPos.y <= 0 || rPos.x <= 0 || rPos.width == 0 || rPos.height == 0) {
                state = 2;
            }
            return rPos;
        }
    #endregion    
}
