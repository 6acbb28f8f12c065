/*
 * Writes a barcode of digits only as SVG line and text elements through a PmSvgOutput. Each digit
 * becomes five thin-or-thick elements (three bars and two spaces), set between a three-element
 * leading pattern and a three-element trailing pattern. The public Draw overloads store position,
 * size and code in fields and return early on a null or empty code or a non-positive size. They
 * then call pDraw, which makes two passes. The first pass writes nothing and only measures the
 * total width at a thin width of 1 px; from that it picks the largest whole thin width that fits
 * the requested width, and the second pass writes every bar and the optional digit text at that
 * width.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Pelrira.BarCode;

namespace Pelrira.Reports
{
    /// <summary>
    /// Draw only has a writer when the instance is built with the PmSvgOutput constructor, because
    /// pDraw writes to nothing but pOutput.
    /// </summary>
    internal class NEC2of5Svg : IBarCode
    {

        /// <summary>
        /// This constructor leaves pOutput unset. pG is read only by the null check in
        /// DrawDelicate.
        /// </summary>
        public NEC2of5Svg(Graphics g)
        {
            pG = g;
        }
        
        public NEC2of5Svg(PmSvgOutput output)
        {
            this.pOutput = output;
        }

        private Graphics pG;
        private float pX;
        private float pY;
        private float pHeight;
        private float pWidth;
        /// <summary>
        /// Thin element width in px. pDraw overwrites it: with 1 for the measuring pass, then with
        /// the fitted whole value, which stays in the field after the call. DrawDelicate also
        /// writes it.
        /// </summary>
        private float pMinLineWidth = 2;
        private float pAngle;
        private bool pDispStartStopCode;
        private string pCode = "";
        /// <summary>
        /// When false, pDraw writes no digit text in either layout.
        /// </summary>
        private bool pTw = true;
        /// <summary>
        /// False places each digit at the left edge of its own bars. True spreads the digits evenly
        /// over the barcode after all of its bars are written.
        /// </summary>
        private bool pKintou = false;
        private float pScale = 1;
        /// <summary>
        /// Added to every black bar width in both passes, so it also changes the measured width and
        /// therefore the fitted thin width.
        /// </summary>
        private float pKuroBarChousei = 0;
        /// <summary>
        /// Added to every white space width, including the gaps between digits, in both passes.
        /// </summary>
        private float pShiroBarChousei = 0;
        private Common cm = new Common();
        /// <summary>
        /// Size is used as points both for TextY and for the written font-size. The Bold, Italic,
        /// Strikeout and Underline flags choose which extra text attributes are written.
        /// </summary>
        private System.Drawing.Font pFont = new Font("Arial", 9);
        private PmSvgOutput pOutput;

        /// <summary>文字列出力するか</summary>
        public bool TextWrite
        {
            get
            {
                return pTw;
            }
            set
            {
                pTw = value;
            }
        }

        /// <summary>文字が均等に描くか</summary>
        public bool TextKintou
        {
            get
            {
                return pKintou;
            }
            set
            {
                pKintou = value;
            }
        }

        /// <summary>文字列書き出し用フォント</summary>
        public Font TextFont
        {
            get
            {
                return pFont;
            }
            set
            {
                pFont = value;
            }
        }

        /// <summary>回転する角度</summary>
        public float RotateAngle
        {
            set
            {
                pAngle = value;
            }

            get
            {
                return pAngle;
            }
        }

        public float DrawScale
        {
            get
            {
                return pScale;
            }
            set
            {
                pScale = value;
            }
        }

        /// <summary>スタートコードおよびストップコードを描画するか</summary>
        public bool DispStartStopCode
        {
            get
            {
                return pDispStartStopCode;
            }
            set
            {
                pDispStartStopCode = value;
            }
        }

        public float KuroBarChousei
        {
            get
            {
                return pKuroBarChousei;
            }
            set
            {
                pKuroBarChousei = value;
            }
        }

        public float ShiroBarChousei
        {
            get
            {
                return pShiroBarChousei;
            }
            set
            {
                pShiroBarChousei = value;
            }
        }


        /// <summary>
        /// バーコードの描画を行います
        /// </summary>
        /// <param name="code">バーコードとして印刷する文字列</param>
        public void Draw(string code)
        {
            // The default placement and size come from Common.CmTo with fixed values, and the
            // width grows with the code length.
            pX = cm.CmTo(GraphicsUnit.Millimeter, 5);
            pY = cm.CmTo(GraphicsUnit.Millimeter, 5);
            pCode = code;
            // This null test is needed because the width is computed before the null check below.
            pWidth = cm.CmTo(GraphicsUnit.Millimeter, (pCode == null ? 0 : pCode.Length * 1));
            pHeight = cm.CmTo(GraphicsUnit.Millimeter, 1.5f);

            // A null or empty code, or a height or width of zero or less, returns without writing
            // anything.
            if (pCode == null)
            {
                return;
            }
            if (pCode == "")
            {
                return;
            }
            if (pHeight <= 0)
            {
                return;
            }
            if (pWidth <= 0)
            {
                return;
            }
            
            // pDraw reads pX, pY, pWidth, pHeight and pCode from the fields, so they must be set
            // before this call.
            pDraw(pOutput);
        }
        /// <summary>
        /// バーコードの描画を行います
        /// </summary>
        /// <param name="code">バーコードとして印刷する文字列</param>
        /// <param name="x">X座標[ミリ]</param>
        /// <param name="y">Y座標[ミリ]</param>
        /// <param name="width">横幅[ミリ]</param>
        /// <param name="height">縦幅[ミリ]</param>
        public void Draw(string code, float x, float y, float width, float height)
        {

            // Values are stored as given, in mm. pDraw converts pX and pWidth to px at 96 per 25.4
            // and keeps Y values in mm.
            pX = x;
            pY = y;
            pCode = code;
            pWidth = width;
            pHeight = height;
            
            if (pCode == null)
            {
                return;
            }
            if (pCode == "")
            {
                return;
            }
            if (pHeight <= 0)
            {
                return;
            }
            if (pWidth <= 0)
            {
                return;
            }

            pDraw(pOutput);
        }

        /// <summary>
        /// バーコードの描画を行います
        /// </summary>
        /// <param name="code">バーコードとして印刷する文字列</param>
        /// <param name="x">X座標[ミリ]</param>
        /// <param name="y">Y座標[ミリ]</param>
        /// <param name="width">横幅[ミリ]</param>
        /// <param name="height">縦幅[ミリ]</param>
        public void DrawDirect(string code, float x, float y, float width, float height)
        {
        }

        private void pDrawDelicate()
        {
        }

        /// <summary>
        ///  バーコードの描画を行います
        /// </summary>
        /// <param name="code">バーコードとして印刷する文字列</param>
        /// <param name="x">X座標[ミリ]</param>
        /// <param name="y">Y座標[ミリ]</param>
        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
        {
            // The fields are replaced before any check, so even a call that returns early changes
            // pX, pY, pCode, pMinLineWidth and pHeight.
            pX = x;
            pY = y;
            pCode = code;
            pMinLineWidth = minLineWidth;
            pHeight = height;
            

            // pG is set only by the Graphics constructor, so an instance built for SVG output
            // returns here.
            if (pG == null)
            {
                return;
            }
            if (pCode == null)
            {
                return;
            }
            if (pCode == "")
            {
                return;
            }
            if (pHeight <= 0)
            {
                return;
            }
            if (pMinLineWidth <= 0)
            {
                return;
            }

            pDrawDelicate();
        }


        /// <summary>
        /// Builds the whole element sequence twice. Pass 0 only advances BarStart; pass 1 writes
        /// the SVG. Any character outside 0-9 throws errNEC2of5BadChar, and because pass 0 writes
        /// nothing, that exception comes before any element reaches output.
        /// </summary>
        private void pDraw(PmSvgOutput output)
        {
            string strCode = pCode;
            Int32 i;
            Int32 j;
            float b33;
            Int32 temp;
            float b1;
            float b2;
            float s1;
            float s2;
            Int32 nData;

            b1 = pMinLineWidth + pKuroBarChousei;  //黒バー（細）
            b2 = (pMinLineWidth * 2.5f) + pKuroBarChousei; //黒バー（太）
            s1 = pMinLineWidth + pShiroBarChousei;  //白バー（細）
            s2 = (pMinLineWidth * 2.5f) + pShiroBarChousei; //白バー（太）
            //２倍幅分から描画する
            if (pMinLineWidth % 2 != 0)
            {//細線が奇数
                b2 = (pMinLineWidth * 3) + pKuroBarChousei; //黒バー（太）
                s2 = (pMinLineWidth * 3) + pShiroBarChousei; //白バー（太）

            }
            // The order of BS is fixed: 0 and 1 are thin and thick bars, 2 and 3 are thin and
            // thick spaces. A pattern bit therefore picks BS[bit] for a bar and BS[bit + 2] for a
            // space.
            float[] BS = { b1, b2, s1, s2 };

            // The position of a digit in this string selects its entry in BARDATAOBJ, so the two
            // must stay in the same order.
            string BARCODEOBJ = "0123456789";
            // The low five bits of each entry are read from 0x10 downward, and a set bit makes
            // that element thick.
            int[] BARDATAOBJ = { 0x18, 0x3, 0x5, 0x6, 0x9, 0xa, 0xc, 0x11, 0x12, 0x14 };
            // Entry 0 is read before the digits and entry 1 after them, each as three elements
            // taken from bit 0x4 downward.
            int[] JYOSU = { 0x5, 0x3 };

            float BarStart;
            float TextY;
            // With the default 9 pt font, 9/72*25.4 = 3.175 mm, minus 9*0.064 = 0.576 mm, plus
            // 0.04, places the text 2.639 mm below the bottom of the bars.
            TextY = pY + pHeight + 0.04f + (pFont.Size / 72) * 25.4f - pFont.Size * 0.032f * 2f;

            for (j = 0; j < 2; j++)
            {
                if (j == 0)
                {
                    // Measuring at thin width 1 makes the final BarStart of this pass the barcode
                    // width in thin-width units, plus the adjustment terms.
                    pMinLineWidth = 1;
                    
                }

                b1 = pMinLineWidth + pKuroBarChousei;  //黒バー（細）
                // Thick is 2.5 times thin, or 3 times when thin is odd. With whole thin widths the
                // thick width stays whole: thin 1 gives 3, thin 2 gives 5, thin 3 gives 9.
                b2 = (pMinLineWidth * 2.5f) + pKuroBarChousei; //黒バー（太）
                s1 = pMinLineWidth + pShiroBarChousei;  //白バー（細）
                s2 = (pMinLineWidth * 2.5f) + pShiroBarChousei; //白バー（太）
                //２倍幅分から描画する
                if (pMinLineWidth % 2 != 0)
                {//細線が奇数
                    b2 = (pMinLineWidth * 3) + pKuroBarChousei; //黒バー（太）
                    s2 = (pMinLineWidth * 3) + pShiroBarChousei; //白バー（太）
                }

                BS[0] = b1;
                BS[1] = b2;
                BS[2] = s1;
                BS[3] = s2;

                // BarStart is the running px offset from pX to the left edge of the next element,
                // and it restarts at 0 in each pass.
                BarStart = 0;

                for (i = 0; i < 3; i++)
                {

                    // Elements 0 and 2 are bars and element 1 is a space, so only even i writes
                    // lines, and only in pass 1.
                    temp = System.Convert.ToInt32((JYOSU[0] & (0x4 >> i))) != 0 ? 1 : 0;
                    if (j > 0 & (i % 2) == 0)
                    {
                        // A bar of width w becomes ceil(w) vertical lines one px apart, each
                        // 1 px wide. X is pX converted from mm to px plus the px
                        // offset; Y stays in mm.
                        for (b33 = 0; b33 < BS[temp]; b33++)
                        {                
                            //描画
                            output.WriteStartElement(PmSvgNode.Line);
                            output.WriteAttribute(PmSvgAttr.StartX, System.Convert.ToString(pX / 25.4 * 96 + BarStart + b33) + "px");
                            output.WriteAttribute(PmSvgAttr.StartY, System.Convert.ToString(pY) + "mm");
                            output.WriteAttribute(PmSvgAttr.EndX, System.Convert.ToString(pX / 25.4 * 96 + BarStart + b33) + "px");
                            output.WriteAttribute(PmSvgAttr.EndY, System.Convert.ToString(pY + pHeight) + "mm");
                            output.WriteAttribute(PmSvgAttr.Color, "black");
                            output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                            output.WriteEndElement(null);
                        }
                    }                   

                    if (i % 2 == 0)
                    {
                        // BarStart advances in both passes. If an adjustment makes a width zero or
                        // less, no line is drawn for that element but BarStart still moves by that
                        // width.
                        BarStart = BarStart + BS[temp];
                    }
                    else
                    {
                        BarStart = BarStart + BS[temp + 2];
                    }
                }
                // A thin space separates the leading pattern from the first digit.
                BarStart = BarStart + s1; //開始データの白バーを描く

                for (i = 0; i < strCode.Length; i++)
                {
                    if (j > 0)
                    {
                        // Per-digit text is written before that digit's bars, so its X is the
                        // digit's left edge.
                        if (pTw && pKintou == false)
                        {
                            output.WriteStartElement(PmSvgNode.Text);
                            output.WriteAttribute(PmSvgAttr.Y, System.Convert.ToString(TextY) + "mm");
                            output.WriteAttribute(PmSvgAttr.X, System.Convert.ToString(pX / 25.4 * 96 + BarStart) + "px");
                            // 0x409 asks for the family name in the en-US language id.
                            output.WriteAttribute(PmSvgAttr.FontName, pFont.FontFamily.GetName(0x409));
                            output.WriteAttribute(PmSvgAttr.FontSize, System.Convert.ToString(pFont.Size) + "pt");
                            // Bold writes Color plus Bold "70"; non-bold writes PaintColor
                            // instead.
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
                            // Strikeout combined with underline goes into a single Strikeout
                            // value; underline alone uses the Underline attribute.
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
                            // Every attribute must be written before this ">", because the digit
                            // follows it as the element's content.
                            output.Write(">");
                            output.Write(strCode.Substring(i, 1));
                            output.WriteEndElement(PmSvgNode.Text);
                        }
                    }
                    string wCode = strCode.Substring(i, 1);

                    nData = BARCODEOBJ.IndexOf(wCode);
                    if (nData == -1)
                    {
                        throw new errNEC2of5BadChar();
                    }

                    // Elements 0, 2 and 4 are bars and elements 1 and 3 are spaces.
                    for (int iBar = 0; iBar < 5; iBar++)
                    {
                        temp = System.Convert.ToInt32((BARDATAOBJ[nData] & (0x10 >> iBar))) != 0 ? 1 : 0;
                        if (j > 0 & (iBar % 2) == 0)
                        {
                            for (b33 = 0; b33 < BS[temp]; b33++)
                            {
                                output.WriteStartElement(PmSvgNode.Line);
                                output.WriteAttribute(PmSvgAttr.StartX, System.Convert.ToString(pX / 25.4 * 96 + BarStart + b33) + "px");
                                output.WriteAttribute(PmSvgAttr.StartY, System.Convert.ToString(pY) + "mm");
                                output.WriteAttribute(PmSvgAttr.EndX, System.Convert.ToString(pX / 25.4 * 96 + BarStart + b33) + "px");
                                output.WriteAttribute(PmSvgAttr.EndY, System.Convert.ToString(pY + pHeight) + "mm");
                                output.WriteAttribute(PmSvgAttr.Color, "black");
                                output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                                output.WriteEndElement(null);
                            }
                        }
                        if (iBar % 2 == 0)
                        {
                            BarStart = BarStart + BS[temp];
                        }
                        else
                        {
                            BarStart = BarStart + BS[temp + 2];
                        }
                    }
                    // A thin gap follows each digit, including the last. Example at thin 1 with no
                    // adjustments: a digit with two thick elements spans 1+1+1+3+3 = 9 px, plus
                    // this 1 px gap.
                    BarStart = BarStart + s1;
                }

                for (i = 0; i < 3; i++)
                {
                    // No gap is added after the trailing pattern, so the final BarStart is the
                    // right edge of its last bar, which is the barcode width in px.
                    temp = System.Convert.ToInt32((JYOSU[1] & (0x4 >> i))) != 0 ? 1 : 0;
                    if (j > 0 & (i % 2) == 0)
                    {
                        for (b33 = 0; b33 < BS[temp]; b33++)
                        {
                            output.WriteStartElement(PmSvgNode.Line);
                            output.WriteAttribute(PmSvgAttr.StartX, System.Convert.ToString(pX / 25.4 * 96 + BarStart + b33) + "px");
                            output.WriteAttribute(PmSvgAttr.StartY, System.Convert.ToString(pY) + "mm");
                            output.WriteAttribute(PmSvgAttr.EndX, System.Convert.ToString(pX / 25.4 * 96 + BarStart + b33) + "px");
                            output.WriteAttribute(PmSvgAttr.EndY, System.Convert.ToString(pY + pHeight) + "mm");
                            output.WriteAttribute(PmSvgAttr.Color, "black");
                            output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                            output.WriteEndElement(null);
                        }
                    }
                    if (i % 2 == 0)
                    {
                        BarStart = BarStart + BS[temp];
                    }
                    else
                    {
                        BarStart = BarStart + BS[temp + 2];
                    }
                }

                if (j > 0 & pTw & pKintou == true)
                {
                    // The step is the barcode width minus the font size in px minus 3.78, shared
                    // over the gaps between characters. Example: BarStart 200, 9 pt = 12 px, 10
                    // digits gives (200-12-3.78)/9 ≈ 20.47 px. A single digit divides by 1, and
                    // only index 0 is used.
                    Single kosa = (Single)((((BarStart - (pFont.SizeInPoints / 72 * 96)) - 3.78f) / Math.Max(strCode.Length - 1, 1)));
                    for (int ii = 0; ii < strCode.Length; ii++)
                    {
                        
                        output.WriteStartElement(PmSvgNode.Text);
                        output.WriteAttribute(PmSvgAttr.Y, System.Convert.ToString(TextY) + "mm");
                        // The first character starts 1.89 px right of pX. The last one lands at
                        // BarStart minus the font px minus 1.89.
                        output.WriteAttribute(PmSvgAttr.X, System.Convert.ToString(pX / 25.4 * 96 + ii * kosa + 1.89f) + "px");
                        output.WriteAttribute(PmSvgAttr.FontName, pFont.FontFamily.GetName(0x409));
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
                        output.Write(strCode.Substring(ii, 1));
                        output.WriteEndElement(PmSvgNode.Text);
                    }
                }

                if (j == 0)
                {
                    //2度目の表示ではBarStartが描画座標となる
                    pMinLineWidth = (int)(pWidth / 25.4 * 96 / BarStart);
                    // A width smaller than the measured barcode gives 0 here. Raising it to 1 lets
                    // pass 1 still draw, at the measured width, which is wider than requested.
                    if (pMinLineWidth == 0)
                    {
                        pMinLineWidth = 1;
                    }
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
