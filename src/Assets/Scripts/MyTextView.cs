/*
 * Lays out and draws a string that holds inline <Attr ...>...</Attr> markup, which changes colour,
 * size, alignment or font style, or turns text into clickable buttons. The constructor parses the
 * markup once. ComputeContent walks the text with a stack of attribute indices, DoSetChar records
 * each visible character with the index on top of that stack, and DoSetString joins runs of equal
 * attributes into measured segments, splitting them where a fixed width is reached. Draw paints
 * those segments left to right, row by row, from the position set by SetStartPos, and reports
 * which button was clicked. Width, Height and RealRect expose the measured size.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MyTextView
{
    #region members
        private string content = null;          //文本内容
        /// <summary>
        /// Filled by ComputeContent and emptied again at the end of DoSetString.
        /// </summary>
        private List<MyChar> charData;          //字符的属性
        /// <summary>
        /// Built once by DoSetString. Draw walks it in order, and its toNewLine flags decide where
        /// rows break.
        /// </summary>
        private List<MyString> stringData;      //所有相同属性的字符组成的字符串
        /// <summary>
        /// Index 0 is the default attribute made in the constructor. Each valid opening tag appends
        /// one more entry, and no entry is ever removed, so stored indices stay valid.
        /// </summary>
        private List<Attribute> attrArray;      //所有字符集属性

        private GUIStyle myStyle;               //显示字符集的样式

        private bool isFixedRange;              //用户是否以设置最大宽和高
        private int iFontSize;                  //一般字符的大小

        private bool isMultiColor = false;      //是否是多样颜色

        /// <summary>
        /// With a fixed width this stays the wrap limit; otherwise it grows by the width of every
        /// segment.
        /// </summary>
        private float fWidth;                   //字符串的宽度
        /// <summary>
        /// With a free height this grows by each row's tallest segment; otherwise it stays the
        /// limit Draw stops at.
        /// </summary>
        private float fHeight;                  //字符串的高度


        /// <summary>
        /// Row heights are always added here, so RealRect can report the whole text height even
        /// when fHeight is fixed.
        /// </summary>
        private float fRealHeight = 0;          //不受设置了定长高度影响的高度
        private float fStartY = 0;              //开始绘制的Y坐标
        private float fStartX = 0;              //开始绘制的X坐标

        private bool isFixedWidth;              //宽度是否固定
        private bool isFixedHeight;             //高度是否固定
    #endregion

    #region method
        /// <summary>
        /// Passing -1 for width or height leaves that size free to grow with the text, and -1 for
        /// size selects CommonFont.Size28. All layout work happens here; no member runs it again
        /// later.
        /// </summary>
        public MyTextView(string text, Color color, float width = -1, float height = -1,int size = -1 ) {

            content = text;
            this.InitGUIStyle(color);
            if(size == -1) {
                size = CommonFont.Size28;
            }
            iFontSize = size;
            charData = new List<MyChar>();
            stringData = new List<MyString>();
            attrArray = new List<Attribute>();
            attrArray.Add(new Attribute(color, iFontSize));

            fWidth = width;
            fHeight = height;

            
            // A negative height is clamped to 0 so that a free height can be summed from zero in
            // DoSetString.
            if (fHeight < 0)
            {
                fHeight = 0;
            }

            
            isFixedRange = false;
            isFixedWidth = (fWidth == -1) ? false : true;
            isFixedHeight = (height == -1) ? false : true;
            
            this.ComputeContent();
        }

        /// <summary>
        /// Returns the event number of a button segment clicked during this call, or -1 when
        /// nothing was clicked or there is no text.
        /// </summary>
        public int Draw() {
            if (content == null)
            {
                return -1;
            }
            int iButtonEvent = -1;
            
            if (isFixedRange)
            {
            }
            else
            {
                // tempX and tempY mark where the next segment goes. fRowHeight holds the tallest
                // segment seen so far and is the step taken at each row break.
                float tempX = fStartX;                
                float tempY = fStartY;                
                float fRowHeight = 0;
                for (int i = 0; i < stringData.Count; ++i)
                {
                    Color backupColor = myStyle.normal.textColor;
                    // Each segment takes its colour, size, style and alignment from its attribute
                    // entry; only the colour is put back afterwards.
                    myStyle.normal.textColor = attrArray[stringData[i].attrId].textColor;
                    myStyle.fontSize = attrArray[stringData[i].attrId].iSize;
                    myStyle.fontStyle = attrArray[stringData[i].attrId].fontStyle;
                    myStyle.alignment = attrArray[stringData[i].attrId].textAnchor;
                    //通过iButtonEvent是否有意义来边距不同的按钮

                    //背景
                    GUI.Label(new Rect(tempX, tempY,stringData[i].width, stringData[i].height), stringData[i].txt, myStyle);

                    // Segments with a button event of 0 or more are drawn as buttons in the same
                    // style, and GUI.Button returns true on the call in which it is clicked.
                    if ( stringData[i].iButtonEvent >= 0)
                    {
                        if (GUI.Button(new Rect(tempX, tempY, stringData[i].width, stringData[i].height), stringData[i].txt, myStyle))
                        {
                            iButtonEvent = stringData[i].iButtonEvent;
                        }

                    }
                    else
                    {
                        GUI.Label(new Rect(tempX, tempY, stringData[i].width, stringData[i].height), stringData[i].txt, myStyle);
                    }
                    
                    myStyle.normal.textColor = backupColor;
                    tempX += stringData[i].width;

                    if (fRowHeight < stringData[i].height)
                    {
                        fRowHeight = stringData[i].height;
                    }

                    // Rows break only where DoSetString set toNewLine. With a fixed height,
                    // drawing stops once one more row would pass the bottom: for fStartY 0,
                    // fHeight 60 and rows of 30, two rows are drawn and then 60 + 30 > 60 stops
                    // the loop.
                    if (stringData[i].toNewLine)
                    {
                        tempY += fRowHeight;
                        tempX = fStartX;
                        if (isFixedHeight && tempY + fRowHeight - fStartY > fHeight)
                        {
                            break;
                        }
                    }
                }
            }
            return iButtonEvent;
        }

        public void SetStartPos(float x, float y)
        {
            fStartX = x;
            fStartY = y;
        }

        /// <summary>
        /// Layout box at the start position. With a free height it uses fRealHeight; otherwise it
        /// uses the fixed height.
        /// </summary>
        public Rect RealRect
        {
            get
            {
                Rect tempRect = new Rect(fStartX, fStartY, fWidth, fHeight);
                if (!isFixedHeight)
                {
                    tempRect.height = fRealHeight;
                }
                return tempRect;
            }
        }

        public float Width
        {
            get { return fWidth; }
        }


        /// <summary>
        /// With a free height this is the sum of the row heights found by DoSetString.
        /// </summary>
        public float Height
        {
            get { return fHeight; }
        }

    #region private method

        /// <summary>
        /// Base style shared by all segments. Draw overwrites its colour, size, style and alignment
        /// for each segment.
        /// </summary>
        private void InitGUIStyle(Color color)
        {
            myStyle = new GUIStyle();
            myStyle.font = CommonFont.commonFont;
            myStyle.fontSize = CommonFont.Size28;
            myStyle.normal.textColor = color;
            myStyle.alignment = TextAnchor.MiddleCenter;
            myStyle.fontStyle = FontStyle.Normal;
        }
        
        /// <summary>
        /// One entry of attrArray. Characters and segments refer to it by index only.
        /// </summary>
        private class Attribute
        {
            /// <summary>
            /// 字符的颜色
            /// </summary>
            public Color textColor;
            public int iSize;
            /// <summary>
            /// 字符的位置
            /// </summary>
            public TextAnchor textAnchor;
            /// <summary>
            /// 字符集的样式
            /// </summary>
            public FontStyle fontStyle;
            /// <summary>
            /// 是不是Button事件
            /// </summary>
            public int iButtonEvent;



            public Attribute(Color defaultColor, int size)
            {
                textColor = defaultColor;
                iSize = size;

                textAnchor = TextAnchor.MiddleCenter;
                fontStyle = FontStyle.Normal;
                // -1 marks plain text, because Draw only turns values of 0 or more into buttons.
                iButtonEvent = -1;
            }

            /// <summary>
            /// Copies every field, so a tag can change its copy without touching the attribute it
            /// inherits from. Null returns null.
            /// </summary>
            static public Attribute Clone(Attribute attr)
            {
                if (attr == null)
                {
                    return null;
                }

                Attribute _attr = new Attribute(attr.textColor, attr.iSize);
                _attr.textColor = attr.textColor;
                _attr.iSize = attr.iSize;
                _attr.textAnchor = attr.textAnchor;
                _attr.fontStyle = attr.fontStyle;
                _attr.iButtonEvent = attr.iButtonEvent;
                return _attr;
            }
        }

        /// <summary>
        /// A visible character together with the index of the attribute that was active where it
        /// appeared.
        /// </summary>
        private class MyChar
        {
            /// <summary>
            /// 字符值
            /// </summary>
            public char c;
            /// <summary>
            /// 字符属性id
            /// </summary>
            public int attrId;
        }

        /// <summary>
        /// A run of characters drawn with one attribute, along with its measured size. When
        /// toNewLine is set, the row ends after this run.
        /// </summary>
        private class MyString
        {
            /// <summary>
            /// 字符串
            /// </summary>
            public string txt;
            /// <summary>
            /// 属性Id
            /// </summary>
            public int attrId;
            /// <summary>
            /// 宽度
            /// </summary>
            public float width;
            /// <summary>
            /// 高度
            /// </summary>
            public float height;
            /// <summary>
            /// 属性类别
            /// </summary>
            public int type;
            /// <summary>
            /// 是否新起一行
            /// </summary>
            public bool toNewLine;
            /// <summary>
            /// 是Button是按下去的事件值
            /// </summary>
            public int iButtonEvent;
        }

        private bool IsDigit(char c)
        {
            if (c >= '0' && c <= '9')
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Accepts 0-9 and both cases of A-F.
        /// </summary>
        private bool IsHex(char c)
        {
            if (c >= 'A' && c <= 'F')
            {
                return true;
            }
            if (c >= 'a' && c <= 'f')
            {
                return true;
            }
            return IsDigit(c);
        }
        
        /// <summary>
        /// Reads digits from right to left, and the place value grows by 16 at each step: "80"
        /// gives 0*1 + 8*16 = 128. Returns -1 at the first character that is not a hex digit. The
        /// input is upper-cased first, so lower-case digits are accepted.
        /// </summary>
        private int HexStringToInt(String hexString)
        {
            int result = 0;
            int factor = 1;

            hexString = hexString.ToUpper();
            char[] digit = hexString.ToCharArray(0, hexString.Length);


            for (int i = hexString.Length - 1; i >= 0; i--)
            {
                int tempInt = 0;
                if (digit[i] >= '0' && digit[i] <= '9')
                {
                    tempInt = digit[i] - '0';
                }
                else if (digit[i] >= 'A' && digit[i] <= 'F')
                {
                    tempInt = digit[i] - 'A' + 10;
                }
                else
                {
                    return -1;
                }
                result += tempInt * factor;
                factor *= 16;
            }
            return result;
        }
        
        /// <summary>
        /// Scans the text once, turning valid tags into attribute entries and every other character
        /// into a MyChar. attrStack holds indices into attrArray. Its bottom entry, 0, is never
        /// popped, so an unmatched &lt;/Attr&gt; is skipped with no effect. Example: "Hi&lt;Attr
        /// CR&gt;red&lt;/Attr&gt;!" adds a red attribute at index 1, giving H and i index 0, r, e
        /// and d index 1, and ! index 0.
        /// </summary>
        private void ComputeContent()
        {
            if (content != null)
            {
                List<int> attrStack = new List<int>();
                attrStack.Add(0);
                int length = content.Length;
                int i = 0;
                while (i < length)
                {
                    // Only '<' can start a tag. Every other character falls through to DoSetChar
                    // at the bottom of the loop.
                    if (content.Substring(i, 1) == "<")
                    {
                        // Seven characters must be left from here: enough for "</Attr>", or for
                        // "<Attr " plus one more. If fewer are left, or neither tag matches, the
                        // '<' is kept as text.
                        if (i + 6 < length)
                        {
                            int beginPos = i;//记录markup begin
                            if (content[i + 1] == 'A' && content[i + 2] == 't' && content[i + 3] == 't' && content[i + 4] == 'r' && content[i + 5] == ' ')
                            {
                                i += 6;
                                // The new attribute starts as a copy of the one on top of the
                                // stack, so nested tags inherit everything they do not set
                                // themselves.
                                int currTopAttr = attrStack[attrStack.Count - 1];
                                Attribute currAttr = Attribute.Clone(attrArray[currTopAttr]);

                                bool isMarkUpEnd = false;//markup是否结束
                                bool isMarkUpValid = false;//markup是否有效
                                // Reads modifier letters up to '>'. Letters with no case, such as
                                // spaces, are passed over. Cases that read digits step i back by
                                // one, so the loop's i++ lands on the first unread character.
                                for (; i < length && !isMarkUpEnd; i++)
                                {
                                    
                                    switch (content[i])
                                    {
                                        case '>':
                                            isMarkUpEnd = true;
                                            break;
                                        case 'A':
                                        case 'a':
                                            // A1 to A9 choose the text anchor; for example, A5
                                            // gives MiddleLeft. Other numbers leave both the
                                            // anchor and the validity flag unchanged.
                                            int tempInt = 0;
                                            i++;
                                            while (i < length)
                                            {
                                                if (this.IsDigit(content[i]))
                                                {
                                                    tempInt = tempInt * 10 + content[i] - '0';
                                                    i++;
                                                }
                                                else
                                                {
                                                    break;
                                                }
                                            }
                                            if (tempInt > 0 && tempInt < 10)
                                            {
                                                switch (tempInt)
                                                {
                                                    case 1:
                                                        currAttr.textAnchor = TextAnchor.LowerCenter;
                                                        break;
                                                    case 2:
                                                        currAttr.textAnchor = TextAnchor.LowerLeft;
                                                        break;
                                                    case 3:
                                                        currAttr.textAnchor = TextAnchor.LowerRight;
                                                        break;
                                                    case 4:
                                                        currAttr.textAnchor = TextAnchor.MiddleCenter;
                                                        break;
                                                    case 5:
                                                        currAttr.textAnchor = TextAnchor.MiddleLeft;
                                                        break;
                                                    case 6:
                                                        currAttr.textAnchor = TextAnchor.MiddleRight;
                                                        break;
                                                    case 7:
                                                        currAttr.textAnchor = TextAnchor.UpperCenter;
                                                        break;
                                                    case 8:
                                                        currAttr.textAnchor = TextAnchor.UpperLeft;
                                                        break;
                                                    case 9:
                                                        currAttr.textAnchor = TextAnchor.UpperRight;
                                                        break;
                                                }
                                                isMarkUpValid = true;//格式有效
                                            }
                                            i--;
                                            break;
                                        case 'B':
                                        case 'b':
                                            currAttr.fontStyle = FontStyle.Bold;
                                            isMarkUpValid = true;
                                            break;
                                        case 'I':
                                        case 'i':
                                            currAttr.fontStyle = FontStyle.Italic;
                                            isMarkUpValid = true;
                                            break;
                                        case 'U':
                                        case 'u':
                                            isMarkUpValid = true;
                                            break;
                                        case 'E':
                                        case 'e'://<Attr Ennn>...</Attr> : This is a Button.And nnn is Button Event
                                            // Ennn turns the tagged text into a button that
                                            // reports nnn when clicked; E12 stores 12. The digits
                                            // are parsed again after each one is appended. When
                                            // int.Parse throws on overflow, reading stops and the
                                            // validity flag is cleared.
                                            i++;                                            
                                            // When E or C is the last character or is followed
                                            // straight by '>', stepping back lets the loop see
                                            // that '>' and end the tag.
                                            if (i >= length || content[i] == '>')
                                            {
                                                i--;
                                            }
                                            else
                                            {
                                                string temp = string.Empty;
                                                while (i < length)
                                                {
                                                    if (this.IsDigit(content[i]))
                                                    {
                                                        try
                                                        {
                                                            isMarkUpValid = true;
                                                            temp = temp + content[i];
                                                            currAttr.iButtonEvent = int.Parse(temp);
                                                        }
                                                        catch (Exception)
                                                        {
                                                            i--;
                                                            isMarkUpValid = false;
                                                            break;
                                                        }
                                                        i++;
                                                    }
                                                    else
                                                    {
                                                        i--;
                                                        break;
                                                    }
                                                }
                                                break;
                                            }
                                            break;
                                        case 'C':
                                        case 'c':
                                            // A colour is either one of the named letters below or
                                            // eight hex digits.
                                            bool isPreDefineColor = false;
                                            i++;                           
                                            if (i >= length || content[i] == '>')
                                            {
                                                i--;
                                            }
                                            else
                                            {
                                                if (!this.IsDigit(content[i]))
                                                {
                                                    switch (content[i])
                                                    {
                                                        // B and C are also hex digits, so they name black or
                                                        // cyan only when '>' follows at once. Otherwise the
                                                        // hex branch below may read them as the start of an
                                                        // RGBA value.
                                                        case 'B':
                                                        case 'b':
                                                            if (i + 1 >= length || content[i + 1] != '>')
                                                            {
                                                                break;
                                                            }
                                                            currAttr.textColor = Color.black;
                                                            isMarkUpValid = true;
                                                            isPreDefineColor = true;
                                                            break;
                                                        case 'C':
                                                        case 'c':
                                                            if (i + 1 >= length || content[i + 1] != '>')
                                                            {
                                                                break;
                                                            }
                                                            currAttr.textColor = Color.cyan;
                                                            isMarkUpValid = true;
                                                            isPreDefineColor = true;
                                                            break;
                                                        case 'G':
                                                        case 'g':
                                                            currAttr.textColor = Color.green;
                                                            isMarkUpValid = true;
                                                            isPreDefineColor = true;
                                                            break;
                                                        case 'L':
                                                        case 'l':
                                                            currAttr.textColor = Color.blue;
                                                            isMarkUpValid = true;
                                                            isPreDefineColor = true;
                                                            break;
                                                        case 'M':
                                                        case 'm':
                                                            currAttr.textColor = Color.magenta;
                                                            isMarkUpValid = true;
                                                            isPreDefineColor = true;
                                                            break;
                                                        case 'R':
                                                        case 'r':
                                                            currAttr.textColor = Color.red;
                                                            isMarkUpValid = true;
                                                            isPreDefineColor = true;
                                                            break;
                                                        case 'W':
                                                        case 'w':
                                                            currAttr.textColor = Color.white;
                                                            isMarkUpValid = true;
                                                            isPreDefineColor = true;
                                                            break;
                                                        case 'Y':
                                                        case 'y':
                                                            currAttr.textColor = Color.yellow;
                                                            isMarkUpValid = true;
                                                            isPreDefineColor = true;
                                                            break;
                                                        default:
                                                            break;
                                                    }
                                                }
                                                // Eight hex digits give RRGGBBAA, and each pair is
                                                // divided by 255: CFF000080 gives red 1, green 0,
                                                // blue 0 and alpha 128/255, about 0.5. The check
                                                // needs at least one character after the eighth
                                                // digit. i += 7 plus the loop's i++ steps past all
                                                // eight.
                                                if (i + 7 < length && !isPreDefineColor && this.IsHex(content[i]) && this.IsHex(content[i + 1])
                                                    && this.IsHex(content[i + 2]) && this.IsHex(content[i + 3]) && this.IsHex(content[i + 4])
                                                    && this.IsHex(content[i + 5]) && this.IsHex(content[i + 6]) && this.IsHex(content[i + 7]))
                                                {
                                                    string colorString_R = content.Substring(i, 2);
                                                    string colorString_G = content.Substring(i + 2, 2);
                                                    string colorString_B = content.Substring(i + 4, 2);
                                                    string colorString_A = content.Substring(i + 6, 2);
                                                    float colorFloat_R = (float)this.HexStringToInt(colorString_R) / 255.0f;
                                                    float colorFloat_G = (float)this.HexStringToInt(colorString_G) / 255.0f;
                                                    float colorFloat_B = (float)this.HexStringToInt(colorString_B) / 255.0f;
                                                    float colorFloat_A = (float)this.HexStringToInt(colorString_A) / 255.0f;
                                                    if (colorFloat_R < 0 || colorFloat_G < 0 || colorFloat_B < 0 || colorFloat_A < 0)
                                                    {
                                                        return;
                                                    }
                                                    currAttr.textColor = new Color(colorFloat_R, colorFloat_G, colorFloat_B,colorFloat_A);
                                                    i += 7;
                                                    isMarkUpValid = true;
                                                }
                                                break;
                                            }
                                            break;
                                        case 'S':// set font size 
                                        case 's':
                                            // Snnn sets the font size, so S32 gives 32. An S with
                                            // no digits, or S0, changes nothing.
                                            int size = 0;
                                            i++;
                                            while (i < length)
                                            {
                                                if (this.IsDigit(content[i]))
                                                {
                                                    size = size * 10 + content[i] - '0';
                                                    i++;
                                                }
                                                else
                                                {
                                                    break;
                                                }
                                            }
                                            if (size != 0)
                                            {
                                                currAttr.iSize = size;
                                                isMarkUpValid = true;
                                            }
                                            //后退一个字符，有一个++抵消
                                            i--;
                                            break;
                                        default:
                                            break;
                                    }
                                    //配到结束符则退出
                                    if (isMarkUpEnd)
                                    {
                                        break;
                                    }
                                }
                                // A tag counts only if at least one modifier was recognised. A tag
                                // with none is kept as literal text from '<' through '>', drawn in
                                // the current attribute.
                                if (isMarkUpEnd)//查找到正确的markup结束符
                                {
                                    if (isMarkUpValid)
                                    {
                                        // The index pushed is attrArray.Count taken before the
                                        // add, which is exactly the slot currAttr then fills.
                                        attrStack.Add(attrArray.Count);
                                        attrArray.Add(currAttr);
                                        currAttr = null;
                                        isMarkUpValid = false;
                                    }
                                    else
                                    {
                                        for (int j = beginPos; j < i + 1; j++)
                                        {
                                            this.DoSetChar(content[j], attrStack[attrStack.Count - 1]);
                                        }
                                    }
                                    // Steps past the '>' that the inner loop stopped on.
                                    i++;
                                }
                                else//未找到markup结束符
                                {
                                    // With no closing '>', the scan has reached the end of the
                                    // text, so the partial tag produces no characters.
                                    currAttr = null;
                                }
                                continue;
                            }
                            else if (content[i + 1] == '/' && content[i + 2] == 'A' && content[i + 3] == 't' && content[i + 4] == 't' && content[i + 5] == 'r' && content[i + 6] == '>')
                            {
                                // Closing tag: returns to the enclosing attribute.
                                i += 7;
                                if (attrStack.Count > 1)
                                {
                                    attrStack.RemoveAt(attrStack.Count - 1);
                                }
                                continue;
                            }
                        }
                    }
                    this.DoSetChar(content[i], attrStack[attrStack.Count - 1]);
                    i++;
                }
                //List类没有Destroy方法...
                attrStack = null;
            }
            // Runs even when content is null; DoSetString returns at once when no characters were
            // recorded.
            this.DoSetString();
            if(isFixedRange) {
            }
        }

        //将MyChar类加入到charData(List)中
        private void DoSetChar(char _c,int _aAttrId)
        {
            // Control characters below space are dropped, except '\n', which is kept as an
            // ordinary character. Rows still break only through width wrapping in DoSetString.
            if (_c < ' ' && _c != '\n')
            {
                return;
            }
            MyChar tempChar = new MyChar();
            tempChar.c = _c;
            tempChar.attrId = _aAttrId;
            charData.Add(tempChar);
        }  
        
        //根据charData中的MyChar对象里的属性，规划MyString对象的属性，然后加入到stringData(List)中
        private void DoSetString()
        {
            // With no characters, stringData stays empty and the sizes keep their constructor
            // values.
            if (charData.Count <= 0)
            {
                return;
            }

            //设置第一个字符串
            string s = string.Empty + charData[0].c;
            int iBeginPos = 0;//迭代次数的起始值

            GUIStyle tempStyle = new GUIStyle();
            tempStyle.font = CommonFont.commonFont;
            
            float tempOffset = 0;
            float tempMaxRowHeight = 0;
            float tempRealLen = 0;
            Vector2 v2RealSize = new Vector2();
            //检查是否需要创建新的串
            for (int i = 1; i < charData.Count; i++)
            {
                
                // At each step, s holds the run that ends at character i-1 and is measured in that
                // character's attribute. tempOffset is the x already used on the current row, so
                // tempRealLen is where the run would end.
                int attrId = charData[i - 1].attrId;
                //以attrId为标准
                tempStyle.fontSize = attrArray[attrId].iSize;
                tempStyle.alignment = attrArray[attrId].textAnchor;
                tempStyle.fontStyle = attrArray[attrId].fontStyle;
                v2RealSize = tempStyle.CalcSize(new GUIContent(s));

                tempRealLen = tempOffset + v2RealSize.x;                
                
                // Only a fixed width wraps. Reaching or passing it ends the row.
                bool bToNewLine = isFixedWidth && (tempRealLen >= fWidth);                

                // A run closes when the attribute changes or when the row is full.
                if (charData[i].attrId != charData[i - 1].attrId || bToNewLine)
                {
                    //当实际宽度超过设定宽度的时候，去掉最后一个字符，新建一个int,MyChar,MyStirng
                    if (tempRealLen > fWidth && isFixedWidth && s.Length > 1)
                    {
                        // If the run passes the width, its last character moves to the next row: i
                        // steps back, s is trimmed and the run is measured again. With fWidth 100
                        // and a run of 104, the trimmed run might measure 96 and end the row. A
                        // one-character run is kept whole even when it is too wide, and a run that
                        // ends exactly at the width keeps all its characters.
                        i--;
                        s = s.Substring(0, s.Length - 1);
                        //实时RealSize以便修改fRealWidth
                        v2RealSize = tempStyle.CalcSize(new GUIContent(s));
                    }
                    iBeginPos = i;

                    MyString tempStr = new MyString();
                    tempStr.txt = s;
                    tempStr.attrId = attrId;
                    tempStr.width = v2RealSize.x;
                    tempStr.height = v2RealSize.y;
                    tempStr.iButtonEvent = attrArray[attrId].iButtonEvent;
                    if (tempMaxRowHeight < tempStr.height)
                    {
                        tempMaxRowHeight = tempStr.height;
                    }
                    // A row break resets the x offset and adds the row's tallest height to
                    // fRealHeight. Otherwise the next run starts where this one ends.
                    if (bToNewLine)
                    {
                        tempStr.toNewLine = true;
                        tempOffset = 0;
                        tempRealLen = 0;
                        fRealHeight += tempMaxRowHeight;
                    }
                    else
                    {
                        tempOffset += tempStr.width;
                    }
                    
                    //每次新起一行的时候，增加字符集实际高度
                    
                    if (!isFixedWidth) {
                        // A free width grows with every run. Since a free width never wraps, the
                        // whole text then stays on one row.
                        fWidth += tempStr.width;
                    }
                    
                    // A free height grows by each finished row, and the row maximum starts over
                    // for the next row.
                    if (!isFixedHeight && bToNewLine)
                    {                        
                        fHeight += tempMaxRowHeight;
                        tempMaxRowHeight = 0;
                    }
                    stringData.Add(tempStr);
                    // The next run starts with character i, which after a step back is the
                    // character that was trimmed.
                    s = string.Empty + charData[i].c;
                }
                else
                {
                    s += charData[i].c;
                }
            }

            //设置最后一个字符串
            if (s.Length > 0)
            {
                // The final run takes the attribute of the last character, which all of its
                // characters share, and its row is counted as the last one in the heights.
                MyString tempStr = new MyString();
                tempStr.txt = s;
                tempStr.attrId = charData[charData.Count - 1].attrId;
                tempStyle.fontSize = attrArray[tempStr.attrId].iSize;
                tempStyle.alignment = attrArray[tempStr.attrId].textAnchor;
                tempStyle.fontStyle = attrArray[tempStr.attrId].fontStyle;
                tempStr.iButtonEvent = attrArray[tempStr.attrId].iButtonEvent;
                Vector2 realSize = tempStyle.CalcSize(new GUIContent(tempStr.txt));
                tempStr.width = realSize.x;
                tempStr.height = realSize.y;
                if (tempMaxRowHeight < tempStr.height)
                {
                    tempMaxRowHeight = tempStr.height;
                }
                
                if (!isFixedHeight)
                {
                    fHeight += tempMaxRowHeight;
                }
                fRealHeight += tempMaxRowHeight;
                
                if (!isFixedWidth) {
                    fWidth += tempStr.width;
                }
                
                stringData.Add(tempStr);
            }

            // The characters are only needed during layout, so the list is emptied.
            charData.Clear();
        }
    #endregion
    #endregion
}
