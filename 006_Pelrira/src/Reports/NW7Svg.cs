/*
 * Writes a barcode over the 20 characters A-D, ".", "+", ":", "/", "$", "-" and 0-9 as SVG line
 * and text elements through a PmSvgOutput. The Draw overloads store placement, size and code in
 * fields, reject a null or empty code and non-positive sizes, and call pDraw. pDraw upper-cases
 * the code and frames it with start and stop letters. Each character then becomes seven
 * thin-or-thick elements (four bars, three spaces) followed by a gap. A silent first pass at thin
 * width 1 measures the width, a whole thin width is fitted to the requested width, and a second
 * pass writes the bars and the optional text.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Pelrira.BarCode;

namespace Pelrira.Reports
{
    /// <summary>
    /// Draw needs the PmSvgOutput constructor, because pDraw writes only to pOutput. pG is read
    /// only by the null check in DrawDelicate.
    /// </summary>
    internal class NW7Svg : IBarCode
    {

        public NW7Svg(Graphics g)
        {
            pG = g;
        }
        
        public NW7Svg(PmSvgOutput output)
        {
            this.pOutput = output;
        }

        private Graphics pG;
        private float pX;
        private float pY;
        private float pHeight;
        private float pWidth;
        /// <summary>
        /// Thin width in px. pDraw sets it to 1 for measuring and then to the fitted whole value,
        /// which remains after the call.
        /// </summary>
        private float pMinLineWidth = 2;
        private float pAngle;
        /// <summary>
        /// When false, pDraw writes no text for the first and last character of the framed code, in
        /// either text layout.
        /// </summary>
        private bool pDispStartStopCode;
        private string pCode = "";
        private bool pTw = true;
        /// <summary>
        /// False places each character at the left edge of its bars. True spreads the characters
        /// evenly after all bars are written.
        /// </summary>
        private bool pKintou = false;
        private float pScale = 1;
        /// <summary>
        /// Added to every black bar width in both passes, so it also affects the fitted thin width.
        /// </summary>
        private float pKuroBarChousei = 0;
        /// <summary>
        /// Added to every white space and to each gap between characters.
        /// </summary>
        private float pShiroBarChousei = 0;
        private Common cm = new Common();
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
            pX = cm.CmTo(GraphicsUnit.Millimeter, 5);
            pY = cm.CmTo(GraphicsUnit.Millimeter, 5);
            pCode = code;
            // The null test is needed because this width is computed before the null check below.
            pWidth = cm.CmTo(GraphicsUnit.Millimeter, ((pCode == null ? 0 : pCode.Length) * 1));
            pHeight = cm.CmTo(GraphicsUnit.Millimeter, 1.5f);

            // A null or empty code, or a non-positive height or width, returns without writing.
            // This also keeps Substring in pDraw from seeing an empty string.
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
        public void Draw(string code, float x, float y, float width, float height)
        {

            // Values are in mm. pDraw converts pX and pWidth to px at 96 per 25.4 and leaves Y in
            // mm.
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
            // The fields change before any check, so a call that returns early still replaces
            // them.
            pX = x;
            pY = y;
            pCode = code;
            pMinLineWidth = minLineWidth;
            pHeight = height;
            

            // pG is set only by the Graphics constructor.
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
        /// Throws errNW7BadChar with the offending character for anything outside the 20-character
        /// set. The throw happens in pass 0, before anything is written.
        /// </summary>
        private void pDraw(PmSvgOutput output)
        {
            string strCode;
            // ToUpper uses the current culture and lets lower-case letters match the upper-case
            // table.
            string c = pCode.ToUpper();
            string strBegin = c.Substring(0, 1);
            string strLast = c.Substring(c.Length - 1, 1);

            // "A123A" is kept as is. "A123B" becomes "CA123BC", with A and B then encoded as
            // ordinary characters. "123" becomes "C123C". A one-character code such as "B" starts
            // and ends with B and is kept.
            if (strBegin == strLast)
            {
                if (strBegin == "A" || strBegin == "B" || strBegin == "C" || strBegin == "D")
                {
                    strCode = c;
                }
                else
                {
                    //スタートコードが不正な文字なら Cで挟みます
                    strCode = "C" + c + "C";
                }
            }
            else
            {
                //スタートとストップが異なるなら Cで挟みます
                strCode = "C" + c + "C";
            }

            Int32 i;
            Int32 j;
            float b33;
            Int32 temp;
            float b1;
            float b2;
            float s1;
            float s2;
            Int32 nData;

            b1 = pMinLineWidth + pKuroBarChousei; //黒バー（細）
            b2 = (pMinLineWidth * 2.5f) + pKuroBarChousei; //黒バー（太）
            s1 = pMinLineWidth + pShiroBarChousei; //白バー（細）
            s2 = (pMinLineWidth * 2.5f) + pShiroBarChousei; //白バー（太）
            //２倍幅分から描画する
            if (pMinLineWidth % 2 != 0)
            {
                b2 = (pMinLineWidth * 3) + pKuroBarChousei; //黒バー（太）
                s2 = (pMinLineWidth * 3) + pShiroBarChousei; //白バー（太）
            }
            

            float[] BS = { b1, b2, s1, s2 };

            // The index of a character in this string selects its entry in BARDATAOBJ, so the
            // order of the two must match.
            string BARCODEOBJ = "ABCD.+:/$-0123456789";
            // The low seven bits of each entry are read from 0x40 downward, and a set bit makes
            // that element thick.
            int[] BARDATAOBJ = {0x1A,0x29,0xB,0xE,0x54,0x15,
            0x45,0x51,0x18,0x0C,0x03,0x06,0x09,0x60,0x12,0x42,
            0x21,0x24,0x30,0x48};
            Int32 dataStart;
            Int32 dataEnd;
            float BarStart;
            float TextY;

            // In the per-character layout, text covers indexes dataStart to dataEnd-1. Example:
            // "C123C" with start and stop hidden gives text for indexes 1-3, "123".
            dataStart = 0;
            dataEnd = strCode.Length;
            if (!pDispStartStopCode)
            {
                dataStart = 1;
                dataEnd = strCode.Length - 1;
            }

            TextY = pY + pHeight + 0.04f + (pFont.Size / 72) * 25.4f - pFont.Size * 0.032f * 2f;//96dpi


            for (j = 0; j < 2; j++)
            {
                if (j == 0)
                {
                    // Pass 0 measures at thin width 1 and writes nothing, since every write below
                    // requires j > 0.
                    pMinLineWidth = 1;
                }

                // Thick is 2.5 times thin, or 3 times when thin is odd: thin 1 gives 3, thin 2
                // gives 5.
                b1 = pMinLineWidth + pKuroBarChousei; //黒バー（細）
                b2 = (pMinLineWidth * 2.5f) + pKuroBarChousei; //黒バー（太）
                s1 = pMinLineWidth + pShiroBarChousei; //白バー（細）
                s2 = (pMinLineWidth * 2.5f) + pShiroBarChousei; //白バー（太）

                //２倍幅分から描画する
                if (pMinLineWidth % 2 != 0)
                {
                    b2 = (pMinLineWidth * 3) + pKuroBarChousei; //黒バー（太）
                    s2 = (pMinLineWidth * 3) + pShiroBarChousei; //白バー（太）
                }
                

                BS[0] = b1;
                BS[1] = b2;
                BS[2] = s1;
                BS[3] = s2;


                // BarStart is the px offset from pX to the next element's left edge, restarted for
                // each pass.
                BarStart = 0;

                for (i = 0; i < strCode.Length; i++)
                {
                    //描画データを取得
                    if (j > 0 & pTw & pKintou == false)
                    {
                        // Text for a character is written before its bars, so its X is the
                        // character's left edge.
                        if ((i >= dataStart) & (i < dataEnd))
                        {

                            output.WriteStartElement(PmSvgNode.Text);
                            output.WriteAttribute(PmSvgAttr.Y, System.Convert.ToString(TextY) + "mm");
                            output.WriteAttribute(PmSvgAttr.X, System.Convert.ToString(pX / 25.4 * 96 + BarStart) + "px");
                            // 0x409 requests the family name in the en-US language id.
                            output.WriteAttribute(PmSvgAttr.FontName, pFont.FontFamily.GetName(0x409));
                            output.WriteAttribute(PmSvgAttr.FontSize, System.Convert.ToString(pFont.Size) + "pt");
                            // Bold writes Color plus Bold "70"; otherwise PaintColor is written.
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
                            // Strikeout combined with underline uses one Strikeout value;
                            // underline alone uses Underline.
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
                            // Attributes must all precede this ">", because the character follows
                            // it as content.
                            output.Write(">");
                            output.Write(strCode.Substring(i, 1));
                            output.WriteEndElement(PmSvgNode.Text);
                        }
                    }
                    string wCode = strCode.Substring(i, 1);
                    //２分割（１）（１文字ずつ取り出す）                    

                    nData = BARCODEOBJ.IndexOf(wCode);
                    // -1 means the character is not in BARCODEOBJ. This includes A-D framing
                    // letters only if they were somehow removed from the table.
                    if (nData == -1)
                    {
                        throw new errNW7BadChar(wCode);
                    }


                    // Elements 0, 2, 4 and 6 are bars and 1, 3 and 5 are spaces. A bar uses
                    // BS[bit] and a space uses BS[bit + 2].
                    for (int iBar = 0; iBar < 7; iBar++)
                    {
                        temp = System.Convert.ToInt32((BARDATAOBJ[nData] & (0x40 >> iBar))) !=0  ? 1 : 0;
                        if (j > 0 & (iBar % 2) == 0)
                        {
                            // Drawn as ceil(w) one-px-apart lines of stroke 1 px. X is in
                            // px, Y in mm.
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

                        if (iBar % 2 == 0)
                        {
                            // BarStart moves in both passes, even when an adjusted width is zero
                            // or less and no line is drawn.
                            BarStart = BarStart + BS[temp];
                        }
                        else
                        {
                            BarStart = BarStart + BS[temp + 2];
                        }
                        
                    }
                    // The gap is twice the base thin width plus the white adjustment, without the
                    // odd-width rule. It is added after the last character too, so at thin 1
                    // BarStart ends 2 px past the final bar.
                    BarStart = BarStart + (pMinLineWidth * 2) + pShiroBarChousei;
                }

                if (j > 0 & pTw & pKintou == true)
                {
                    Single kosa;
                    if (pDispStartStopCode)
                    {//左右左右（左右開始登録終了有）
                        // Example: "C123C", BarStart 300, 9 pt = 12 px: (300-12-3.78)/4 ≈ 71.06 px
                        // per character.
                        kosa = (Single)((((BarStart - (pFont.SizeInPoints / 72 * 96)) - 3.78f) / (strCode.Length - 1)));
                    }
                    else
                    {//左右左右（左右開始登録終了無）
                        Int32 lCount = strCode.Length - 2;
                        // Only len-2 characters are shown. "C123C" has 3, so the step divides by
                        // 2. The Max keeps a single shown character from dividing by 0.
                        kosa = (Single)((((BarStart - (pFont.SizeInPoints / 72 * 96)) - 3.78f) / Math.Max(lCount - 1, 1)));
                    }

                    for (int ii = 0; ii < strCode.Length; ii++)
                    {
                        if (pDispStartStopCode == false)
                        {
                            // The first and last characters are skipped whether they came with the
                            // input or were added as C.
                            if (ii == 0 || ii == (strCode.Length - 1))
                            {
                                continue;
                            }
                        }
                        output.WriteStartElement(PmSvgNode.Text);
                        if (pDispStartStopCode)
                        {//左右左右（左右開始登録終了有）
                            output.WriteAttribute(PmSvgAttr.Y, System.Convert.ToString(TextY) + "mm");
                            output.WriteAttribute(PmSvgAttr.X, System.Convert.ToString(pX / 25.4 * 96 + ii * kosa + 1.89f) + "px");
                        }
                        else
                        {//左右左右（左右開始登録終了無）
                            output.WriteAttribute(PmSvgAttr.Y, System.Convert.ToString(TextY) + "mm");
                            // ii - 1 moves the first shown character, index 1, to the 1.89 px
                            // start, so the last shown one ends up at BarStart minus the font px
                            // minus 1.89.
                            output.WriteAttribute(PmSvgAttr.X, System.Convert.ToString(pX / 25.4 * 96 + (ii - 1) * kosa + 1.89f) + "px");
                        }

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
                    // A requested width below the measured one gives 0. It is raised to 1, so pass
                    // 1 draws at the measured width, wider than asked.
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
