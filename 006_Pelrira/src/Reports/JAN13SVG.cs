/*
 * Renders a 13-digit JAN/EAN barcode as SVG line and text elements written to a PmSvgOutput. Each
 * public Draw overload stores position, size and code in instance fields, returns silently on
 * empty or non-positive input, and hands off to pDraw. pDraw validates the digits and the check
 * digit, then runs the same layout twice. The first pass only measures the symbol at one pixel per
 * module and derives a whole-pixel module width that fits the requested width; the second pass
 * emits bars and digits at that width. Bars are drawn as runs of 1 px vertical lines, with X given
 * in pixels at 96 px per inch and Y in millimetres, and the font, text layout and bar adjustments
 * are read from properties during each draw.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Numerics;
using Pelrira.BarCode;

namespace Pelrira.Reports
{
    class JAN13Svg : IBarCode
    {
        //--------------------
        // グローバル変数
        //--------------------
        private Graphics pG;		//Graphics オブジェクト
        /// <summary>
        /// Left edge in millimetres; pDraw turns it into pixels with pX / 25.4 * 96 for every X
        /// coordinate it writes.
        /// </summary>
        private float pX;		//バーコード印刷X位置
        /// <summary>
        /// Top edge in millimetres, written unconverted with an mm suffix on every line and text
        /// element.
        /// </summary>
        private float pY;		//バーコード印刷Y位置
        /// <summary>
        /// When true, all 13 digits are spread evenly under the whole symbol and guard bars keep
        /// the data-bar height. When false, each digit sits under its own modules and the guard
        /// bars extend 1.5 mm further down.
        /// </summary>
        private bool pKintou;		//文字印刷倍幅指定
        /// <summary>
        /// Bar height in mm; guard bars add guardExtend to it, and the text baseline is placed
        /// below it.
        /// </summary>
        private float pHeight;		//バーの高さ
        /// <summary>
        /// Requested total width in mm, read only at the end of pass 0 to derive the module width.
        /// </summary>
        private float pWidth;		//バーコード全体の幅
        /// <summary>
        /// Module width in px. pDraw resets it to 1 to measure, then replaces it with the fitted
        /// whole-pixel value, which stays on the instance after the call.
        /// </summary>
        private float pMinLineWidth = 1f;	//バーの最小幅
        private float pAngle;		//バーコード印刷角度
        private string pCode = "";	//JAN covert code の配列
        private bool pTw = true;	//文字の有無
        private float pScale = 1f;	//拡大率
        private bool pDispStartStopCode;//スタート＆ストップコードの有無を指定
        /// <summary>
        /// Added in px to every dark module and guard bar, so it changes both the drawn bar and the
        /// step to the next module.
        /// </summary>
        private float pKuroBarChousei;  //黒バーの太さ調整値(0.2単位で指定可能)
        /// <summary>
        /// Added in px to every light module and guard space, changing only the gaps and the total
        /// width.
        /// </summary>
        private float pShiroBarChousei; //白バーの太さ調整値(0.2単位で指定可能)
        /// <summary>
        /// Receives every element that pDraw emits; both Draw overloads pass this field in.
        /// </summary>
        private PmSvgOutput pOutput;
        /// <summary>
        /// Used only by the one-argument Draw to convert its default sizes from cm to mm.
        /// </summary>
        private Common cm = new Common();
        /// <summary>
        /// Font(string, float) measures the size in points, which the textY and textPitch formulas
        /// below assume.
        /// </summary>
        private Font pFont = new Font("Arial", 9);

        public JAN13Svg(Graphics g)
        {
            pG = g;
        }

        public JAN13Svg(PmSvgOutput output)
        {
            pOutput = output;
        }

        /// <summary>
        /// When false, no digit text is written at all, but the guard extension still depends on
        /// TextKintou alone.
        /// </summary>
        public bool TextWrite
        {
            get { return	pTw; }
            set { pTw = value; }
        }

        public bool TextKintou
        {
            get { return pKintou; }
            set { pKintou = value; }
        }

        /// <summary>
        /// The family, size and style flags of this font are copied into the attributes of every
        /// text element.
        /// </summary>
        public Font TextFont
        {
            get {return pFont;}
            set {pFont = value;} 
        }

        public float RotateAngle
        {
            get { return	pAngle; }
            set { pAngle = value; }
        }

        public float DrawScale
        {
            get { return	pScale; }
            set { pScale = value; }
        }

        public bool DispStartStopCode    //スタート＆ストップコードの有無を指定
        {
            get { return pDispStartStopCode; }
            set { pDispStartStopCode = value; } 
        }

        public float KuroBarChousei      //黒バーの太さ調整値(0.2単位で指定可能)
        {
            get { return pKuroBarChousei; }
            set { pKuroBarChousei = value; }
        }

        public float ShiroBarChousei      //白バーの太さ調整値(0.2単位で指定可能)
        {
            get { return pShiroBarChousei; }
            set { pShiroBarChousei = value; }
        }

        /// <summary>
        /// Fills every geometry field from defaults, then shares the validation and the pDraw path
        /// of the five-argument overload.
        /// </summary>
        public void Draw(string code)
        {
            // With no geometry given, the barcode is placed 5 cm from the left and top, with 1 cm
            // of width per input character and 1.5 cm of bars, all converted to mm.
            pX = cm.CmTo(GraphicsUnit.Millimeter, 5);
            pY = cm.CmTo(GraphicsUnit.Millimeter, 5);
            pCode = code;
            pWidth = cm.CmTo(GraphicsUnit.Millimeter, pCode.Length);
            pHeight = cm.CmTo(GraphicsUnit.Millimeter, 1.5f);
            // Each check returns without drawing or throwing, and the fields already set above
            // stay changed on the instance.
            if (pCode == null) { return; }
            if (pCode == "") { return; }
            if (pHeight <= 0) { return; }
            if (pWidth <= 0) { return; }
            pDraw(pOutput);
        }

        /// <summary>
        /// x, y, width and height are millimetres: x becomes pixels at 96 px per inch, while y and
        /// height are written with an mm suffix and width is used only to fit the module width.
        /// </summary>
        public void Draw(string code, float x, float y, float width, float height)
        {
            pX = x;
            pY = y;
            pCode = code;
            pWidth = width;
            pHeight = height;
            if (pCode == null) { return; }
            if (pCode == "") { return; }
            if (pHeight <= 0) { return; }
            if (pWidth <= 0) { return; }
            pDraw(pOutput);
        }

        public void DrawDirect(string code, float x, float y, float width, float height)
        {
            // 該当svg出力対象無
        }        

        /// <summary>
        /// Stores a caller-chosen module width instead of a total width. Any value stored here is
        /// replaced when pDraw next runs, because pDraw sets pMinLineWidth to 1 on its first pass.
        /// </summary>
        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
        {
            pX = x;
            pY = y;
            pCode = code;
            pMinLineWidth = minLineWidth;
            pHeight = height;
            if (pCode == null) { return; }
            if (pCode == "") { return; }
            if (pHeight <= 0) { return; }
            if (pMinLineWidth <= 0) { return; }
            pDrawDelicate();
        }

        private void pDrawDelicate()
        {
        }

        /// <summary>
        /// Validates and completes the code, then lays out start guard, six left digits, centre
        /// guard, six right digits and end guard. The layout runs once to measure and once to draw.
        /// </summary>
        private void pDraw(PmSvgOutput output)
        {
            //****************
            //GTIN covert code
            //****************
            try
            {
                // long.Parse only confirms that the text is a number that fits in a long. Anything
                // it rejects is reported as errJAN13BadChar, and the original exception is
                // dropped.
                long.Parse(pCode);
            }
            catch
            {
                throw new errJAN13BadChar();
            }
            // Modulus10W3 is applied to the first 12 characters, and its string result is either
            // compared with the 13th character or appended as the 13th.
            BarCode.CheckDigit obj = new BarCode.CheckDigit();
            string join_code;
            if (pCode.Length == 13)
            {
                // A 13-digit code must already carry the matching check character; otherwise
                // errJAN13CheckDigit is thrown before anything is written.
                if (pCode.Substring(12, 1) != obj.Modulus10W3(pCode.Substring(0, 12))) { throw new errJAN13CheckDigit(); };
                join_code = pCode;
            }
            else if (pCode.Length == 12)
            {
                // A 12-digit code gets the computed check character appended, giving the 13 digits
                // the layout needs.
                join_code = pCode + obj.Modulus10W3(pCode.Substring(0, 12));
            }
            else
            {
                // Any other length that long.Parse accepted, such as 1 to 11 or 14 to 19 digits,
                // throws errJAN13BadLen.
                throw new errJAN13BadLen();
            }

            //*********
            //疑似関数
            //*********
            int firstDigit = int.Parse(join_code.Substring(0, 1));
            // The first digit has no bars of its own; it only selects the parity rows for the left
            // six, while indices 7 to 12 form the right half.
            string leftDigits = join_code.Substring(1, 6);
            string rightDigits = join_code.Substring(7, 6);
            // These values are overwritten at the start of each pass below; only the widths array
            // object created here is reused.
            float narrowBar = pMinLineWidth + KuroBarChousei;              // 20140224 修正
            float wideBar = pMinLineWidth * 2.5f + KuroBarChousei;              // 20140224 修正
            float narrowSpace = pMinLineWidth + ShiroBarChousei;             // 20140224 修正
            float wideSpace = pMinLineWidth * 2.5f + ShiroBarChousei;      // 20140224 修正
            // An odd module width, or one with a fraction, makes the wide values three times the
            // module instead of 2.5 times.
            if ((pMinLineWidth % 2) != 0) // 偶数対応 2013/06/04
            {
                wideBar = pMinLineWidth * 3.0f + KuroBarChousei;                                   // 20140224 修正
                wideSpace = pMinLineWidth * 3.0f + ShiroBarChousei;                                  // 20140224 修正
            }
            // Index 0 is the narrow bar and index 2 the narrow space; the module loops below step
            // by widths[0] for dark modules and widths[2] for light ones.
            float[] widths = new float[] { narrowBar, wideBar, narrowSpace, wideSpace };
            float offset = pX;

            // Indexed by the first digit, each entry holds six bits read from 32 down to 1. A set
            // bit sends the matching left digit to row 1 of leftPatterns, and an entry of 0 keeps
            // all six on row 0.
            int[] parityPattern = new int[]{
                0, 11, 13, 14, 19, 25, 28, 21, 22, 26
            };
            // Each value is a 7-bit module mask for one left-half digit, read from the most
            // significant bit (64 >> module). A set bit is a dark module.
            int[,] leftPatterns = new int[2, 10]{
                {
                 13, 25, 19, 61, 35, 49, 47, 59, 55, 11 // ゼロ - 9 odd parity data
                },
                {
                 39, 51, 27, 33, 29, 57, 5, 17, 9, 23 // ゼロ - 9 even parity data
                }
            };
            // Right-half digits use this single row, read the same 7-bit way, with no parity
            // choice.
            int[] rightPatterns = new int[]{
                114, // ゼロ odd parity data
                102, // 1
                108, // 2
                66, // 3
                92, // 4
                78, // 5
                80, // 6
                68, // 7
                72, // 8
                116// 9
            };
            // The extension is in mm because it is added to pHeight. It depends only on pKintou,
            // so guards still extend when TextWrite is off.
            float guardExtend;
            if (!pKintou)
            {
                guardExtend = 1.5f;
            }
            else
            {
                guardExtend = 0;
            }

            // Places the text baseline below the bars. For a 9 pt font: 9 / 72 * 25.4 = 3.175 mm
            // and 9 * 0.064 = 0.576, so textY = pY + pHeight + 2.639 mm.
            float textY = pY + pHeight + 0.04f + (pFont.Size / 72 * 25.4f) - (pFont.Size * 0.032f * 2);
                                
            //*************
            //バーコード出力
            //*************
            for (int i = 0; i < 2; i++)
            {
                // Pass 0 emits nothing, because every write below is guarded by i > 0; it only
                // accumulates offset to measure the symbol. Pass 1 draws.
                if (i == 0)
                {
                    // Pass 0 always measures at 1 px per module; pass 1 keeps the value computed
                    // at the end of pass 0.
                    pMinLineWidth = 1f;
                }
                // Widths are recomputed in each pass so the adjustments are added to that pass's
                // module width.
                narrowBar = pMinLineWidth + KuroBarChousei;                     // 20140224 修正
                wideBar = pMinLineWidth * 2.5f + KuroBarChousei;              // 20140224 修正
                narrowSpace = pMinLineWidth + ShiroBarChousei;                    // 20140224 修正
                wideSpace = pMinLineWidth * 2.5f + ShiroBarChousei;             // 20140224 修正
                if ((pMinLineWidth % 2) != 0) // 偶数対応 2013/06/04
                {
                    wideBar = pMinLineWidth * 3.0f + KuroBarChousei;          // 20140224 修正
                    wideSpace = pMinLineWidth * 3.0f + ShiroBarChousei;         // 20140224 修正
                }
                widths[0] = narrowBar;
                widths[1] = wideBar;
                widths[2] = narrowSpace;
                widths[3] = wideSpace;
                // Both passes measure from 0, and pX is added separately to every X coordinate.
                offset = 0;

                //************************
                //先頭桁文字
                //************************
                if ((i > 0) && pTw && !pKintou)
                {
                    // In the per-digit layout, the first digit is written once, before the start
                    // guard.
                    output.WriteStartElement(PmSvgNode.Text);
                    output.WriteAttribute(PmSvgAttr.Y, System.Convert.ToString(textY) + "mm");
                    // The -11.34 px, about 3 mm at 96 px per inch, puts the first digit left of
                    // the start guard; offset is still 0 here.
                    output.WriteAttribute(PmSvgAttr.X, System.Convert.ToString((pX / 25.4 * 96) + offset - 11.34f) + "px");

                    // GetName(1033) requests the US English family name, so the SVG gets the same
                    // name whatever the system language.
                    output.WriteAttribute(PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
                    output.WriteAttribute(PmSvgAttr.FontSize, System.Convert.ToString(pFont.Size) + "pt");
                    // Bold text is written with Color plus a Bold value, and normal text with
                    // PaintColor only.
                    if (pFont.Bold)
                    {
                        output.WriteAttribute(PmSvgAttr.Color, "black");
                        output.WriteAttribute(PmSvgAttr.Bold, "70");
                    }
                    else
                    {
                        output.WriteAttribute(PmSvgAttr.PaintColor, "black");
                    }

                    if (pFont.Italic)
                    {
                        output.WriteAttribute(PmSvgAttr.Italic, "italic");
                    }
                    // Strikeout and underline together are combined into the one Strikeout
                    // attribute value; underline alone uses the Underline attribute.
                    if (pFont.Strikeout)
                    {
                        if (pFont.Underline)
                        {
                            output.WriteAttribute(PmSvgAttr.Strikeout, "line-through underLine");
                        }
                        else
                        {
                            output.WriteAttribute(PmSvgAttr.Strikeout, "line-through");
                        }
                    }
                    else if (pFont.Underline)
                    {
                        output.WriteAttribute(PmSvgAttr.Underline, "underLine");
                    }
                    // The start tag is closed by hand here so the digit is written as element
                    // content.
                    output.Write(">");
                    output.Write(firstDigit.ToString());
                    output.WriteEndElement(PmSvgNode.Text);
                }

                //************************
                //左ガード部
                //************************
                //ガードバーは倍幅指定に依らずに出力する ※数値コード以外にも同様の事象有り 
                //文字部は if(pTw && !pKintou){} で判断してコントロール
                for (int j = 0; j < 3; j++)
                {
                    int barIndex = 0;
                    int spaceIndex = 2;
                    // Positions 0 and 2 are bars and 1 is a space, giving bar-space-bar. Lines are
                    // written only in pass 1, but the offset below advances in both passes.
                    if ((i > 0) && ((j) % (2) == 0))
                    {
                        for (int k = 0; k < widths[barIndex]; k++)
                        {
                            output.WriteStartElement(PmSvgNode.Line);
                            output.WriteAttribute(PmSvgAttr.StartX, System.Convert.ToString(((pX / 25.4 * 96) + offset) + k) + "px");
                            output.WriteAttribute(PmSvgAttr.StartY, System.Convert.ToString(pY) + "mm");
                            output.WriteAttribute(PmSvgAttr.EndX, System.Convert.ToString(((pX / 25.4 * 96) + offset) + k) + "px");
                            // Guard bars reach pHeight + guardExtend, so with TextKintou off they
                            // run 1.5 mm below the data bars, beside the digit text.
                            output.WriteAttribute(PmSvgAttr.EndY, System.Convert.ToString(pY + (pHeight + guardExtend)) + "mm");
                            output.WriteAttribute(PmSvgAttr.Color, "black");
                            output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                            output.WriteEndElement();
                        }
                    }
                    if (((j) % (2) == 0))
                    {
                        offset += widths[barIndex];
                    }
                    else
                    {
                        offset += widths[spaceIndex];
                    }
                }

                //************************
                //左数値コード(前６桁)
                //************************
                int parityMask = 32;
                // parityMask is shifted right by digitPos, walking the first digit's parity entry
                // from bit 32 down to bit 1, one bit per left digit.
                for (int digitPos = 0; digitPos < leftDigits.Length; digitPos++)
                {
                    if ((i > 0) && pTw && !pKintou)
                    {
                        output.WriteStartElement(PmSvgNode.Text);
                        output.WriteAttribute(PmSvgAttr.Y, System.Convert.ToString(textY) + "mm");
                        // Each left digit's text starts at the left edge of its seven modules,
                        // taken from offset before they are advanced.
                        output.WriteAttribute(PmSvgAttr.X, System.Convert.ToString((pX / 25.4 * 96) + offset) + "px");

                        output.WriteAttribute(PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
                        output.WriteAttribute(PmSvgAttr.FontSize, System.Convert.ToString(pFont.Size) + "pt");
                        if (pFont.Bold)
                        {
                            output.WriteAttribute(PmSvgAttr.Color, "black");
                            output.WriteAttribute(PmSvgAttr.Bold, "70");
                        }
                        else
                        {
                            output.WriteAttribute(PmSvgAttr.PaintColor, "black");
                        }

                        if (pFont.Italic)
                        {
                            output.WriteAttribute(PmSvgAttr.Italic, "italic");
                        }
                        if (pFont.Strikeout)
                        {
                            if (pFont.Underline)
                            {
                                output.WriteAttribute(PmSvgAttr.Strikeout, "line-through underLine");
                            }
                            else
                            {
                                output.WriteAttribute(PmSvgAttr.Strikeout, "line-through");
                            }
                        }
                        else if (pFont.Underline)
                        {
                            output.WriteAttribute(PmSvgAttr.Underline, "underLine");
                        }
                        output.Write(">");
                        output.Write(leftDigits.Substring(digitPos, 1));
                        output.WriteEndElement(PmSvgNode.Text);

                    }
                    int parity = 0;
                    // The bit for this position decides between the odd row 0 and the even row 1
                    // of leftPatterns.
                    if ((parityPattern[(firstDigit)] & (parityMask >> digitPos)) != 0)
                    {
                        parity = 1;
                    }
                    int digit = int.Parse(leftDigits.Substring(digitPos, 1));
                    // Bits are read from 64 down to 1, so module 0 is the leftmost of the seven.
                    int moduleMask = 64;
                    for (int module = 0; module < 7; module++)
                    {
                        if (i > 0)
                        {
                            if ((leftPatterns[(parity), (digit)] & (moduleMask >> module)) != 0)
                            {
                                // One vertical line is drawn per whole pixel across the bar width,
                                // each stroked 1 px wide, so the lines tile the bar.
                                // A fractional width rounds the count up: 3.2 px gives lines at
                                // +0, +1, +2 and +3.
                                for (int px = 0; px < widths[0]; px++)
                                {
                                    output.WriteStartElement(PmSvgNode.Line);
                                    output.WriteAttribute(PmSvgAttr.StartX, System.Convert.ToString(((pX / 25.4 * 96) + offset) + px) + "px");
                                    output.WriteAttribute(PmSvgAttr.StartY, System.Convert.ToString(pY) + "mm");
                                    output.WriteAttribute(PmSvgAttr.EndX, System.Convert.ToString(((pX / 25.4 * 96) + offset) + px) + "px");
                                    // Data bars end at pHeight, so guard bars stand out below them
                                    // by guardExtend.
                                    output.WriteAttribute(PmSvgAttr.EndY, System.Convert.ToString(pY + (pHeight)) + "mm");
                                    output.WriteAttribute(PmSvgAttr.Color, "black");
                                    output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                                    output.WriteEndElement();
                                }
                            }
                        }

                        // The step follows the module's colour: dark modules take the bar
                        // width and light ones the space width, matching the drawn bars.
                        if ((leftPatterns[(parity), (digit)] & (moduleMask >> module)) != 0)
                        {
                            offset += widths[0];
                        }
                        else
                        {
                            offset += widths[2];
                        }
                    }
                }

                //************************
                //中央ガード部
                //************************
                for (int guardPos = 0; guardPos < 5; guardPos++)
                {
                    int barIndex = 0;
                    int spaceIndex = 2;
                    // The five centre positions run space-bar-space-bar-space, so only odd
                    // positions are bars, the reverse of the side guards.
                    if ((i > 0) && (((guardPos) % (2) != 0)))
                    {
                        for (int px = 0; px < widths[barIndex]; px++)
                        {
                            output.WriteStartElement(PmSvgNode.Line);
                            output.WriteAttribute(PmSvgAttr.StartX, System.Convert.ToString(((pX / 25.4 * 96) + offset) + px) + "px");
                            output.WriteAttribute(PmSvgAttr.StartY, System.Convert.ToString(pY) + "mm");
                            output.WriteAttribute(PmSvgAttr.EndX, System.Convert.ToString(((pX / 25.4 * 96) + offset) + px) + "px");
                            output.WriteAttribute(PmSvgAttr.EndY, System.Convert.ToString(pY + (pHeight + guardExtend)) + "mm");
                            output.WriteAttribute(PmSvgAttr.Color, "black");
                            output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                            output.WriteEndElement();
                        }
                    }
                    if (((guardPos) % (2) != 0))
                    {
                        offset += widths[barIndex];
                    }
                    else
                    {
                        offset += widths[spaceIndex];
                    }
                }

                //************************
                //右数値コード(後６桁)
                //************************
                for (int digitPos = 0; digitPos < rightDigits.Length; digitPos++)
                {
                    if ((i > 0) && pTw && !pKintou)
                    {
                        output.WriteStartElement(PmSvgNode.Text);
                        output.WriteAttribute(PmSvgAttr.Y, System.Convert.ToString(textY) + "mm");
                        // Right digits are placed the same way as left ones, at the left edge of
                        // their own seven modules.
                        output.WriteAttribute(PmSvgAttr.X, System.Convert.ToString((pX / 25.4 * 96) + offset) + "px");

                        output.WriteAttribute(PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
                        output.WriteAttribute(PmSvgAttr.FontSize, System.Convert.ToString(pFont.Size) + "pt");
                        if (pFont.Bold)
                        {
                            output.WriteAttribute(PmSvgAttr.Color, "black");
                            output.WriteAttribute(PmSvgAttr.Bold, "70");
                        }
                        else
                        {
                            output.WriteAttribute(PmSvgAttr.PaintColor, "black");
                        }

                        if (pFont.Italic)
                        {
                            output.WriteAttribute(PmSvgAttr.Italic, "italic");
                        }
                        if (pFont.Strikeout)
                        {
                            if (pFont.Underline)
                            {
                                output.WriteAttribute(PmSvgAttr.Strikeout, "line-through underLine");
                            }
                            else
                            {
                                output.WriteAttribute(PmSvgAttr.Strikeout, "line-through");
                            }
                        }
                        else if (pFont.Underline)
                        {
                            output.WriteAttribute(PmSvgAttr.Underline, "underLine");
                        }
                        output.Write(">");
                        output.Write(rightDigits.Substring(digitPos, 1));
                        output.WriteEndElement(PmSvgNode.Text);

                    }
                    int digit = int.Parse(rightDigits.Substring(digitPos, 1));
                    int moduleMask = 64;
                    for (int module = 0; module < 7; module++)
                    {
                        // Right-half modules draw in pass 1 only, and in both passes they advance
                        // by widths[0] or widths[2] according to their colour, as in the left
                        // half.
                        if ((i > 0) && ((rightPatterns[(digit)] & (moduleMask >> module)) != 0))
                        {
                            for (int px = 0; px < widths[0]; px++)
                            {
                                output.WriteStartElement(PmSvgNode.Line);
                                output.WriteAttribute(PmSvgAttr.StartX, (System.Convert.ToString((((pX / 25.4 * 96) + offset) + px))) + "px");
                                output.WriteAttribute(PmSvgAttr.StartY, System.Convert.ToString(pY) + "mm");
                                output.WriteAttribute(PmSvgAttr.EndX, System.Convert.ToString(((pX / 25.4 * 96) + offset) + px) + "px");
                                output.WriteAttribute(PmSvgAttr.EndY, System.Convert.ToString(pY + (pHeight)) + "mm");
                                output.WriteAttribute(PmSvgAttr.Color, "black");
                                output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                                output.WriteEndElement();
                            }
                        }

                        if ((rightPatterns[(digit)] & (moduleMask >> module)) != 0)
                        {
                            offset += widths[0];
                        }
                        else
                        {
                            offset += widths[2];
                        }
                    }
                }

                //************************
                //右ガード部
                //************************
                for (int guardPos = 0; guardPos < 3; guardPos++)
                {
                    int barIndex = 0;
                    int spaceIndex = 2;
                    // The end guard repeats bar-space-bar; after it, offset holds the full symbol
                    // width of 3 + 42 + 5 + 42 + 3 = 95 modules.
                    if ((i > 0) && ((guardPos) % (2) == 0))
                    {
                        for (int px = 0; px < widths[barIndex]; px++)
                        {
                            output.WriteStartElement(PmSvgNode.Line);
                            output.WriteAttribute(PmSvgAttr.StartX, System.Convert.ToString(((pX / 25.4 * 96) + offset) + px) + "px");
                            output.WriteAttribute(PmSvgAttr.StartY, System.Convert.ToString(pY) + "mm");
                            output.WriteAttribute(PmSvgAttr.EndX, System.Convert.ToString(((pX / 25.4 * 96) + offset) + px) + "px");
                            output.WriteAttribute(PmSvgAttr.EndY, System.Convert.ToString(pY + (pHeight + guardExtend)) + "mm");
                            output.WriteAttribute(PmSvgAttr.Color, "black");
                            output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                            output.WriteEndElement();
                        }
                    }
                    if (((guardPos) % (2) == 0))
                    {
                        offset += widths[barIndex];
                    }
                    else
                    {
                        offset += widths[spaceIndex];
                    }
                }

                // The evenly spaced layout writes all 13 digits in one run after the bars, in
                // place of the per-digit text above.
                if ((i > 0) && pTw && pKintou)
                {
                    // The pitch spreads 12 gaps over the symbol width, less one font size in px
                    // and 0.5 mm (1.89 px) at each end. At 285 px with a 9 pt (12 px) font: (285 -
                    // 12 - 3.78) / 12 = 22.435 px.
                    float textPitch = (float)((offset - (pFont.SizeInPoints / 72 * 96f) - (1.89f * 2)) / (join_code.Length - 1));

                    for (int digitPos = 0; digitPos < join_code.Length; digitPos++)
                    {
                        output.WriteStartElement(PmSvgNode.Text);
                        output.WriteAttribute(PmSvgAttr.Y, System.Convert.ToString(textY) + "mm");
                        // Digits start 1.89 px in from the left edge; with the numbers above, the
                        // last one starts at 1.89 + 12 * 22.435 = 271.11 px.
                        output.WriteAttribute(PmSvgAttr.X, System.Convert.ToString((pX / 25.4 * 96) + (digitPos * textPitch) + 1.89f) + "px");

                        output.WriteAttribute(PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
                        output.WriteAttribute(PmSvgAttr.FontSize, System.Convert.ToString(pFont.Size) + "pt");
                        if (pFont.Bold)
                        {
                            output.WriteAttribute(PmSvgAttr.Color, "black");
                            output.WriteAttribute(PmSvgAttr.Bold, "70");
                        }
                        else
                        {
                            output.WriteAttribute(PmSvgAttr.PaintColor, "black");
                        }

                        if (pFont.Italic)
                        {
                            output.WriteAttribute(PmSvgAttr.Italic, "italic");
                        }
                        if (pFont.Strikeout)
                        {
                            if (pFont.Underline)
                            {
                                output.WriteAttribute(PmSvgAttr.Strikeout, "line-through underLine");
                            }
                            else
                            {
                                output.WriteAttribute(PmSvgAttr.Strikeout, "line-through");
                            }
                        }
                        else if (pFont.Underline)
                        {
                            output.WriteAttribute(PmSvgAttr.Underline, "underLine");
                        }
                        output.Write(">");
                        output.Write(join_code.Substring(digitPos, 1));
                        output.WriteEndElement(PmSvgNode.Text);
                    }
                }
                if (i == 0)
                {
                    // The module width in whole pixels is the requested width, converted from mm
                    // to px at 96 px per inch, divided by the pass-0 width and truncated. With
                    // both adjustments at 0, the pass-0 width is 95 px, one per module.
                    // So 76 mm gives 287.2 / 95 = 3.02, which becomes 3 px and a 285 px
                    // barcode. With zero adjustments, truncation keeps the drawn width at or under
                    // the request.
                    this.pMinLineWidth = (int)((pWidth / 25.4 * 96) / offset);
                    // A requested width narrower than the pass-0 width truncates to 0, so the
                    // module is held at 1 px and the barcode is drawn wider than asked.
                    if (pMinLineWidth == 0) { pMinLineWidth = 1; };
                }
            }            
        }              

        public float ImgDpi { get; set; }
        public GraphicsUnit ImgDrawUnit { get; set; }

        public void Draw(string code, float x, float y, float width, float height, string imageFilePath)
        {
        }

        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height, string imageFilePath)
        {
        }

        public void DrawDirect(string code, float x, float y, float width, float height, string imageFilePath)
        {
        }
    }
}
