/*
 * Shows a word-wrapped message over a translucent background, centred above a name rectangle that
 * the caller passes in, until its countdown runs out. InitAttr loads the text, colour and lifetime
 * and measures the box. Action has to be called every frame to count the lifetime down. Draw moves
 * and paints the box only while it is still visible. One Rect and one GUIStyle are reused for
 * every message.
 */
using System;
using UnityEngine;

public class MsgBubble {
    #region fields
        /// <summary>
        /// Widest the box may be. Text wraps at this width, and InitAttr narrows the box when the
        /// text fits in less.
        /// </summary>
        private const float BUBBLE_WIDTH = 300f;        
        
        private Rect rect;
        private GUIStyle style;
        
        private float duration;
        
        private string content;
        
        private bool isDraw = false;
    #endregion
    
    #region method
        public MsgBubble() {
            rect = new Rect();
            rect.width = BUBBLE_WIDTH;
            
            style = new GUIStyle();
            style.alignment = TextAnchor.MiddleCenter;
            style.font = CommonFont.commonFont;
            style.fontSize = CommonFont.Size24;
            style.alignment = TextAnchor.MiddleCenter;
            style.normal.textColor = Color.white;
            style.wordWrap = true;
        }
        
        public void Draw(Rect _nameRect) {
            if(!isDraw) {
                return;   
            }
            
            this.ComputeDisPos(_nameRect);            
                    
            Color color = GUI.color;

            // Draws the background texture at 30 percent alpha, then puts the previous GUI colour
            // back so later GUI calls are not faded.
            GUI.color = new Color(1.0f,1.0f,1.0f,0.3f);            
            GUI.DrawTexture(new Rect(rect.x,rect.y,rect.width,rect.height), FadeInOut.fadeOutTexture);
            GUI.color = color;
            
            int depth = GUI.depth;
            // Raises the label's GUI depth for this one call only, and the old depth is restored
            // right after.
            GUI.depth = 9000;
            
            GUI.Label(rect,content,style);
            
            GUI.depth = depth;
                    
        }
        
        /// <summary>
        /// Only a positive lifetime counts down. A lifetime of -1, zero or less never expires, so
        /// the bubble stays visible.
        /// </summary>
        public void Action() {
            if(duration != -1 && duration > 0) {
                duration -= Time.deltaTime;
                if(duration <= 0) {
                    isDraw = false;
                }
            }
        }
        
        public void InitAttr(string _content,Color _color,float _remainTime) {
            // Null or empty text returns early and leaves any previous message and its visibility
            // as they were.
            if(_content == null || _content == string.Empty) {
                return;
            }
            
            rect.x = 0;
            rect.y = 0;
            rect.width = BUBBLE_WIDTH;
            
            content = _content;
            style.normal.textColor = _color;
            duration = _remainTime;
                    
            // Height is measured at the full wrap width before any narrowing. A short text whose
            // single-line width is 180 then shrinks the box from 300 to 180.
            rect.height = style.CalcHeight(new GUIContent(_content),rect.width);   

            Vector2 realSize = style.CalcSize(new GUIContent(_content));  
            if(realSize.x < rect.width) {
                rect.width  = realSize.x;
            }
            
            isDraw = true;
        }
    #region private Method
        private void ComputeDisPos(Rect _nameRect) {
            // Centres the box over the name and sets it 10 px above it. For example, name x 100,
            // width 80 and box width 120 give x = 100 + 40 - 60 = 80. The box is then clamped
            // inside the screen, and the left and top edges win when the box is bigger than the
            // screen.
            rect.x = _nameRect.x + _nameRect.width/2 - rect.width/2;            
            rect.y = _nameRect.y - rect.height - 10;
            
            if(rect.x + rect.width > Screen.width) {
                rect.x = Screen.width - rect.width;
            }
            if(rect.x < 0) {
                rect.x = 0;
            }            
            if(rect.y + rect.height > Screen.height) {
                rect.y = Screen.height - rect.height;
            }
            if(rect.y < 0) {
                rect.y = 0;
            }
        }
    #endregion
    #endregion
}
