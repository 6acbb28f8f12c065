/*
 * Renders a JAN-13 barcode as SVG line and text elements written to a PmSvgOutput. Each rendering
 * Draw overload stores the code, position and size in fields, returns early on empty or
 * non-positive input, and then calls pDraw, which reads those fields. pDraw checks that the code
 * is numeric and checks or appends the check digit. It then walks the 95 modules from left to
 * right twice: a first pass with a 1 px module measures the total width and derives the module
 * width from it, and a second pass writes the bars and digits. Properties such as TextFont,
 * TextKintou and the bar corrections must be set before Draw, because pDraw reads them while it
 * writes.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Pelrira.BarCode;
using Microsoft.Win32;


namespace Pelrira.Reports 
{
    //*************************************************************************    
    //**                                                                     **
    //**                  ＪＡＮ－１３バーコード（ＳＶＧ）                  **
    //**                                                                     **
    //*************************************************************************

    internal class JAN13Svg : IBarCode
    {
        private Graphics pG;                        // 描画オブジェクト
        private Common cm = new Common();           // 共通処理
        private string pCode = "";                  // コード
        /// <summary>
        /// In mm. pDraw converts it to px with pX / 25.4 * 96, so 5 mm puts the left edge at about
        /// 18.9 px.
        /// </summary>
        private float pX;                           // コードバーを打つ左端Ｘ座標
        /// <summary>
        /// In mm. The bars run from pY down to pY + pHeight, and the text baseline is placed below
        /// them.
        /// </summary>
        private float pY;                           // コードバーを打つ左端Ｙ座標
        /// <summary>
        /// When true, all digits are spread evenly under the whole symbol after the bars are drawn,
        /// and guard bars are not lengthened. When false, each digit sits under its own bars and
        /// the guards run 1.5 mm longer.
        /// </summary>
        private bool pKintou;//等倍印刷
        private float pHeight;                      // コードバーの高さ
        /// <summary>
        /// Requested overall width in mm. Within pDraw it is read only to derive pMinLineWidth
        /// after the measuring pass.
        /// </summary>
        private float pWidth;                       // コードバー全体の幅
        private bool pTw = true;                    // テキスト印刷有無（true = 印刷する）
        private Font pFont = new Font("Arial", 9f); // テキストフォント
        private float pAngle;                       // 回転角
        private float pScale = 1f;                  // 印刷倍率
        /// <summary>
        /// Module width in px. pDraw overwrites it, setting it to 1 for the measuring pass and then
        /// to the width that fits pWidth, so a value set by DrawDelicate does not carry into a
        /// later Draw.
        /// </summary>
        private float pMinLineWidth = 1;            // 最細バーの線幅
        private bool pDispStartStopCode;            // スタートストップ文字の表示（true = 表示する）
        /// <summary>
        /// Added to the px width of each black module in pDraw. With a module width of 2 and a
        /// value of 1, each black module is drawn as 3 one-px lines.
        /// </summary>
        private int pKuroBarChousei;                // 黒バー側線幅補正（単位 pix / 300 DPI）
        /// <summary>
        /// Added to each white module's width in the same way, so it widens or narrows the gaps. It
        /// also counts during the measuring pass and so changes the derived module width.
        /// </summary>
        private int pShiroBarChousei;               // 白バー側線幅補正（単位 pix / 300 DPI）

        /// <summary>
        /// Receives every SVG element that pDraw writes.
        /// </summary>
        private PmSvgOutput pOutput;                        // 出力オブジェクト


        // ============================================
        //  コンストラクタ
        // ============================================
        public JAN13Svg(Graphics g)
        {
            pG = g;
        }

        /// <summary>
        /// Only this constructor sets pOutput, which the rendering Draw overloads pass to pDraw.
        /// </summary>
        public JAN13Svg(PmSvgOutput output)
        {
            pOutput = output;
        }

        // ============================================
        //  テキストを印刷するか  true= 印刷する
        // ============================================
        public bool TextWrite
        {
            // When false, pDraw writes no text elements in either text mode.
            get { return pTw; }
            set { pTw = value; }
        }

        /// <summary>
        /// Chooses per-digit text under the bars (false, the default) or evenly spaced text after
        /// the bars (true). It also decides whether guard bars are lengthened by 1.5 mm.
        /// </summary>
        public bool TextKintou
        {
            get { return pKintou; }
            set { pKintou = value; }
        }
        // ============================================
        //  テキストのフォント
        // ============================================
        public Font TextFont
        {
            get { return pFont; }
            set { pFont = value; }
        }

        // ============================================
        //  回転角度（時計回り）
        // ============================================
        public float RotateAngle
        {
            get { return pAngle; }
            set { pAngle = value; }
        }

        // ============================================
        //  印刷倍率
        // ============================================
        public float DrawScale
        {
            get { return pScale; }
            set { pScale = value; }
        }

        // ============================================
        //  スタートストップコード表示指示
        //
        //　　　　true = 表示する
        //  　　　  false= 表示しない（デフォルト）
        // ============================================
        public bool DispStartStopCode
        {
            get { return pDispStartStopCode; }
            set { pDispStartStopCode = value; }
        }

        // ============================================
        //  黒バーの線幅補正値
        // ============================================
        public int KuroBarChousei
        {
            get { return pKuroBarChousei; }
            set { pKuroBarChousei = value; }
        }

        // ============================================
        //  白バーの線幅補正値
        // ============================================
        public int ShiroBarChousei
        {
            get { return pShiroBarChousei; }
            set { pShiroBarChousei = value; }
        }

        // ============================================
        //  １バーコードを描画 （CMの単位で指定可能）
        // ============================================
        public void Draw(string code)
        {
            // The position is fixed: both coordinates come from cm.CmTo with 5, the width is
            // cm.CmTo of the code's character count, and the height is cm.CmTo of 1.5.
            pX = cm.CmTo(GraphicsUnit.Millimeter, 5f);
            pY = cm.CmTo(GraphicsUnit.Millimeter, 5f);

            pCode = code;
            // pCode.Length is read only when pCode is not null; a null code gets width 0 and then
            // returns at the checks below.
            pWidth = cm.CmTo(GraphicsUnit.Millimeter, pCode == null ? 0 : pCode.Length);
            pHeight = cm.CmTo(GraphicsUnit.Millimeter, 1.5f);

            if (pCode == null) return;
            if (pCode == "") return;
            if (pHeight <= 0) return;
            if (pWidth <= 0) return;

            // pDraw can still throw errJAN13BadChar, errJAN13CheckDigit or errJAN13BadLen after
            // these checks pass.
            pDraw(pOutput);
        }

        // ============================================
        //  １バーコードを描画 （mmの単位で指定可能）
        // ============================================
        public void Draw(string code, float x, float y, float width, float height)
        {
            // x, y, width and height are taken as mm, which is how pDraw treats them.
            pX = x;
            pY = y;

            pCode = code;
            pWidth = width;
            pHeight = height;

            if (pCode == null) return;
            if (pCode == "") return;
            if (pHeight <= 0) return;
            if (pWidth <= 0) return;

            pDraw(pOutput);
        }

        // ============================================
        //  １バーコードを描画 （バーコードサイズを補正しない）
        // ============================================
        public void DrawDirect(string code, float x, float y, float width, float height)
        {

        }

        // ============================================
        //  １バーコードを描画 （バーコードの最細線幅を指定する）
        // ============================================
        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
        {
            // Stores the module width directly instead of deriving it from a total width, and
            // checks that value instead of pWidth.
            pX = x;
            pY = y;
            pCode = code;
            pMinLineWidth = minLineWidth;
            pHeight = height;

            if (pCode == null) return;
            if (pCode == "") return;
            if (pHeight <= 0) return;
            if (pMinLineWidth <= 0) return;

            pDrawDelicate();
        }

        private void pDrawDelicate()
        {
            // まだ禁止
        }

        // ============================================
        //  コードバー描画  
        //      mm を基準とする
        // ============================================
        private void pDraw(PmSvgOutput output)
        {
            // Int64.Parse rejects letters, and digit strings too long for a 64-bit integer. The
            // bare catch turns any such failure into errJAN13BadChar, so this check runs before
            // the length check.
            try
            {
                Int64.Parse(pCode);
            }
            catch
            {
                throw new errJAN13BadChar();
            }

            // 入力値チェック

            CheckDigit cd = new CheckDigit();
            String jan13;
            // A 13-digit code must end with the Modulus10W3 result of its first 12 digits. A
            // 12-digit code has that digit appended, so both paths leave jan13 with exactly 13
            // characters.
            if (pCode.Length == 13)
            {
                if (pCode.Substring(12, 1) != cd.Modulus10W3(pCode.Substring(0, 12)))
                {
                    throw new errJAN13CheckDigit();
                }
                jan13 = pCode;
            }
            else if (pCode.Length == 12)
            {
                jan13 = pCode + cd.Modulus10W3(pCode.Substring(0, 12));
            }
            else
            {
                // Any other length, such as 11 or 14 digits, is rejected here.
                throw new errJAN13BadLen();
            }

            // The first digit gets no bars of its own; through code0 it only selects how each of
            // the next six digits is encoded. justTop holds characters 1 to 6 and justBottom holds
            // characters 7 to 12.
            int leading = Int32.Parse(jan13.Substring(0, 1));
            string justTop = jan13.Substring(1, 6);
            string justBottom = jan13.Substring(7, 6);

            // バーの線幅計算

            float LB = pMinLineWidth + KuroBarChousei;
            float WB = pMinLineWidth * 2.5f + KuroBarChousei;
            float LW = pMinLineWidth + ShiroBarChousei;
            float WW = pMinLineWidth * 2.5f + ShiroBarChousei;

            // An odd module width makes the wide widths 3 modules instead of 2.5. Width 1 with no
            // correction gives LB = LW = 1 and WB = WW = 3, while width 2 gives 2 and 5.
            if (pMinLineWidth % 2 != 0)
            {
                WB = pMinLineWidth * 3f + KuroBarChousei;
                WW = pMinLineWidth * 3f + ShiroBarChousei;
            }
            // The order is black narrow, black wide, white narrow, white wide. The loops below
            // read only lines[0] for black modules and lines[2] for white ones.
            float[] lines = new float[] { LB, WB, LW, WW };

            // コードバー描画

            float i = pX;

            // Indexed by the leading digit. Its six low bits, read from 0x20 down, choose for each
            // top digit which row of code1 encodes it.
            int[] code0 = new int[] { 0, 11, 13, 14, 19, 25, 28, 21, 22, 26 };

            // code1[row, digit] and code2[digit] each give a 7-bit pattern read from 0x40 down,
            // one bit per module, with a set bit meaning black. code1 serves the six top digits
            // and code2 the six bottom digits.
            int[,] code1 = new int[,] {{13,25,19,61,35,49,47,59,55,11}
                                      ,{39,51,27,33,29,57, 5,17, 9,23} };

            int[] code2 = new int[] { 114, 102, 108, 66, 92, 78, 80, 68, 72, 116 };

            // Extra length in mm for the guard bars. They reach below the data bars only in
            // per-digit text mode, where digits sit between them.
            float v;
            if (pKintou == false)
                v = 1.5f;
            else
                v = 0f;

            // Text baseline in mm: below the bars by 0.04 mm plus the font size converted from
            // points to mm, less 0.064 mm per point. For a 9 pt font this is 0.04 + 3.175 - 0.576,
            // so 2.639 mm below pY + pHeight.
            float s = pY + pHeight + 0.04f + (pFont.Size / 72f * 25.4f) - (pFont.Size * 0.032f * 2.0f);    // 太字は位置補正が必要
            // Pass 0 writes nothing and only measures the advance i at a 1 px module; pass 1
            // repeats the same walk with the derived module width and writes every element. The
            // two passes must advance i the same way apart from the widths, or the measurement
            // will not match what is drawn.
            for (int j = 0; j < 2; j++)
            {
                // Forcing 1 here makes the measuring pass independent of any earlier module width.
                if (j == 0) pMinLineWidth = 1;

                // The widths are rebuilt on each pass because pass 1 uses the module width that
                // pass 0 derived.
                LB = pMinLineWidth + KuroBarChousei;
                WB = pMinLineWidth * 2.5f + KuroBarChousei;
                LW = pMinLineWidth + ShiroBarChousei;
                WW = pMinLineWidth * 2.5f + ShiroBarChousei;

                if (pMinLineWidth % 2 != 0)
                {
                    WB = pMinLineWidth * 3f + KuroBarChousei;
                    WW = pMinLineWidth * 3f + ShiroBarChousei;
                }
                lines[0] = LB;
                lines[1] = WB;
                lines[2] = LW;
                lines[3] = WW;

                // i is the running x offset in px from the left edge of the symbol, which sits at
                // pX converted to px.
                i = 0;

                // The leading digit is written only in pass 1 and only in per-digit text mode,
                // 11.34 px (3 mm at 96 px per inch) left of the first bar.
                if (j > 0 && pTw && pKintou == false)
                {
                    output.WriteStartElement(PmSvgNode.Text);
                    // Y is written in mm and X in px, with each unit appended to its attribute
                    // value.
                    output.WriteAttribute(PmSvgAttr.Y, Convert.ToString(s) + "mm");
                    output.WriteAttribute(PmSvgAttr.X, Convert.ToString(pX / 25.4 * 96 + i - 11.34f) + "px");

                    // 1033 is the US English locale id, so the family name is written in English
                    // whatever the system language.
                    output.WriteAttribute(PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
                    output.WriteAttribute(PmSvgAttr.FontSize, Convert.ToString(pFont.Size) + "pt");
                    // Bold text is written with Color and a Bold value of 70; other text uses
                    // PaintColor instead.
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
                    // When both strikeout and underline are set, they share the Strikeout
                    // attribute; underline alone gets its own attribute.
                    if (pFont.Strikeout)
                    {
                        if (pFont.Underline)
                            output.WriteAttribute(PmSvgAttr.Strikeout, "line-through underLine");
                        else
                            output.WriteAttribute(PmSvgAttr.Strikeout, "line-through");
                    }
                    else if (pFont.Underline)
                    {
                        output.WriteAttribute(PmSvgAttr.Underline, "underLine");
                    }

                    // The literal > ends the opening tag, so every attribute must be written above
                    // it, and the digit follows as the element's content.
                    output.Write(">");
                    output.Write(leading.ToString());
                    output.WriteEndElement(PmSvgNode.Text);
                }

                // Start guard: n = 0, 1, 2 gives black, white, black, each one module wide, with
                // the black bars drawn down to pY + pHeight + v.
                for (int n = 0; n < 3; n++)
                {
                    int hl = 0;
                    int hw = 2;

                    if (j > 0 && n % 2 == 0)
                    {
                        // A bar is drawn as one line per px of its width, 1 px apart, each with
                        // stroke 1 px, so the lines tile the bar.
                        for (int w = 0; w < lines[hl]; w++)
                        {
                            output.WriteStartElement(PmSvgNode.Line);
                            output.WriteAttribute(PmSvgAttr.StartX, Convert.ToString(pX / 25.4 * 96 + i + w) + "px");
                            output.WriteAttribute(PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                            output.WriteAttribute(PmSvgAttr.EndX, Convert.ToString(pX / 25.4 * 96 + i + w) + "px");
                            output.WriteAttribute(PmSvgAttr.EndY, Convert.ToString(pY + pHeight + v) + "mm");
                            output.WriteAttribute(PmSvgAttr.Color, "black");

                            output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                            output.WriteEndElement();
                        }
                    }
                    // i advances in both passes; only the drawing above is limited to pass 1.
                    if (n % 2 == 0)
                    {
                        i += lines[hl];
                    }
                    else
                    {
                        i += lines[hw];
                    }
                }

                // checkbit >> m tests bit 0x20 for the first top digit, down to 0x01 for the
                // sixth.
                int checkbit = 0x20;

                for (int m = 0; m < justTop.Length; m++)
                {
                    // 数字表示

                    if (j > 0 && pTw && pKintou == false)
                    {
                        output.WriteStartElement(PmSvgNode.Text);
                        output.WriteAttribute(PmSvgAttr.Y, Convert.ToString(s) + "mm");
                        // Each top digit is placed at the x of its first module.
                        output.WriteAttribute(PmSvgAttr.X, Convert.ToString(pX / 25.4 * 96 + i) + "px");
                        output.WriteAttribute(PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
                        output.WriteAttribute(PmSvgAttr.FontSize, Convert.ToString(pFont.Size) + "pt");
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
                                output.WriteAttribute(PmSvgAttr.Strikeout, "line-through underLine");
                            else
                                output.WriteAttribute(PmSvgAttr.Strikeout, "line-through");
                        }
                        else if (pFont.Underline)
                        {
                            output.WriteAttribute(PmSvgAttr.Underline, "underLine");
                        }

                        output.Write(">");
                        output.Write(justTop.Substring(m, 1));
                        output.WriteEndElement(PmSvgNode.Text);
                    }
                    // バー表示

                    int ch = 0;
                   
                    // ch is 1 when the leading digit's code0 bit for this position is set,
                    // otherwise 0, and it picks the code1 row.
                    if ((code0[leading] & (checkbit >> m)) != 0)
                    {
                        ch = 1;
                    }
                    int n = Int32.Parse(justTop.Substring(m, 1));
                    int bit1 = 0x40;

                    // Seven modules per digit, the leftmost taken from bit 0x40. With a 1 px
                    // module and no correction, each digit advances i by 7, or 42 over the six top
                    // digits.
                    for (int y = 0; y < 7; y++)
                    {
                        if (j > 0 && (code1[ch, n] & (bit1 >> y)) != 0)
                        {
                            for (int w = 0; w < lines[0]; w++)
                            {
                                output.WriteStartElement(PmSvgNode.Line);
                                output.WriteAttribute(PmSvgAttr.StartX, Convert.ToString(pX / 25.4 * 96 + i + w) + "px");
                                output.WriteAttribute(PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                                output.WriteAttribute(PmSvgAttr.EndX, Convert.ToString(pX / 25.4 * 96 + i + w) + "px");
                                output.WriteAttribute(PmSvgAttr.EndY, Convert.ToString(pY + pHeight) + "mm");
                                output.WriteAttribute(PmSvgAttr.Color, "black");

                                output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                                output.WriteEndElement();
                            }
                        }
                        // Each module steps by the black width when its bit is set and by the
                        // white width when its bit is clear.
                        if ((code1[ch, n] & (bit1 >> y)) != 0)
                        {
                            i += lines[0];
                        }
                        else
                        {
                            i += lines[2];
                        }
                    }
                }

                // Center guard: n = 0 to 4 gives white, black, white, black, white, and its black
                // bars are lengthened by v like the other guards.
                for (int n = 0; n < 5; n++)
                {

                    int hl = 0;
                    int hw = 2;
                    if (j > 0 && n % 2 != 0)
                    {
                        for (int w = 0; w < lines[hl]; w++)
                        {
                            output.WriteStartElement(PmSvgNode.Line);
                            output.WriteAttribute(PmSvgAttr.StartX, Convert.ToString(pX / 25.4 * 96 + i + w) + "px");
                            output.WriteAttribute(PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                            output.WriteAttribute(PmSvgAttr.EndX, Convert.ToString(pX / 25.4 * 96 + i + w) + "px");
                            output.WriteAttribute(PmSvgAttr.EndY, Convert.ToString(pY + pHeight + v) + "mm");
                            output.WriteAttribute(PmSvgAttr.Color, "black");

                            output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                            output.WriteEndElement();
                        }
                    }
                    if (n % 2 != 0)
                    {
                        i += lines[hl];
                    }
                    else
                    {
                        i += lines[hw];
                    }
                }

                // Bottom digits are encoded with code2 alone; the leading digit plays no part
                // here.
                for (int m = 0; m < justBottom.Length; m++)
                {
                    // 数字表示

                    if (j > 0 && pTw && pKintou == false)
                    {
                        output.WriteStartElement(PmSvgNode.Text);
                        output.WriteAttribute(PmSvgAttr.Y, Convert.ToString(s) + "mm");
                        output.WriteAttribute(PmSvgAttr.X, Convert.ToString(pX / 25.4 * 96 + i) + "px");
                        output.WriteAttribute(PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
                        output.WriteAttribute(PmSvgAttr.FontSize, Convert.ToString(pFont.Size) + "pt");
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
                                output.WriteAttribute(PmSvgAttr.Strikeout, "line-through underLine");
                            else
                                output.WriteAttribute(PmSvgAttr.Strikeout, "line-through");
                        }
                        else if (pFont.Underline)
                        {
                            output.WriteAttribute(PmSvgAttr.Underline, "underLine");
                        }

                        output.Write(">");
                        output.Write(justBottom.Substring(m, 1));
                        output.WriteEndElement(PmSvgNode.Text);
                    }
                    // バー表示

                    int n = Int32.Parse(justBottom.Substring(m, 1));
                    int bit1 = 0x40;
                    for (int y = 0; y < 7; y++)
                    {
                        if (j > 0 && ((code2[n] & (bit1 >> y)) != 0))
                        {
                            for (int w = 0; w < lines[0]; w++)
                            {
                                output.WriteStartElement(PmSvgNode.Line);
                                output.WriteAttribute(PmSvgAttr.StartX, Convert.ToString(pX / 25.4 * 96 + i + w) + "px");
                                output.WriteAttribute(PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                                output.WriteAttribute(PmSvgAttr.EndX, Convert.ToString(pX / 25.4 * 96 + i + w) + "px");
                                output.WriteAttribute(PmSvgAttr.EndY, Convert.ToString(pY + pHeight) + "mm");
                                output.WriteAttribute(PmSvgAttr.Color, "black");

                                output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                                output.WriteEndElement();
                            }
                        }
                        if ((code2[n] & (bit1 >> y)) != 0)
                        {
                            i += lines[0];
                        }
                        else
                        {
                            i += lines[2];
                        }
                    }
                }

                // End guard, the same black, white, black pattern as the start guard. After it, i
                // holds the full width, which is 95 px in pass 0 when both corrections are zero.
                for (int n = 0; n < 3; n++)
                {
                    int hl = 0;
                    int hw = 2;
                    if (j > 0 && n % 2 == 0)
                    {
                        for (int w = 0; w < lines[hl]; w++)
                        {
                            output.WriteStartElement(PmSvgNode.Line);
                            output.WriteAttribute(PmSvgAttr.StartX, Convert.ToString(pX / 25.4 * 96 + i + w) + "px");
                            output.WriteAttribute(PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                            output.WriteAttribute(PmSvgAttr.EndX, Convert.ToString(pX / 25.4 * 96 + i + w) + "px");
                            output.WriteAttribute(PmSvgAttr.EndY, Convert.ToString(pY + pHeight + v) + "mm");
                            output.WriteAttribute(PmSvgAttr.Color, "black");
                            output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                            output.WriteEndElement();
                        }
                    }
                    if (n % 2 == 0)
                    {
                        i += lines[hl];
                    }
                    else
                    {
                        i += lines[hw];
                    }
                }

                // In even-spaced mode, all 13 digits, the leading digit included, are written
                // after the bars, because the spacing depends on the final i.
                if (j > 0 && pTw && pKintou == true)
                {
                    // The step between digit x positions is the drawn width less one character
                    // width in px (points / 72 * 96) and 3.78 px (1 mm), divided by 12 gaps. With
                    // i = 190 and a 9 pt font: (190 - 12 - 3.78) / 12 = 14.52 px.
                    float kankaku = (float)((i - ((pFont.SizeInPoints / 72) * 96) - 3.78f) / (jan13.Length - 1));

                    for (int w = 0; w < jan13.Length; w++)
                    {
                        output.WriteStartElement(PmSvgNode.Text);
                        output.WriteAttribute(PmSvgAttr.Y, Convert.ToString(s) + "mm");
                        // The first digit starts 1.89 px (0.5 mm) right of the left edge.
                        output.WriteAttribute(PmSvgAttr.X, Convert.ToString(pX / 25.4 * 96 + w * kankaku + 1.89f) + "px");
                        output.WriteAttribute(PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
                        output.WriteAttribute(PmSvgAttr.FontSize, Convert.ToString(pFont.Size) + "pt");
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
                                output.WriteAttribute(PmSvgAttr.Strikeout, "line-through underLine");
                            else
                                output.WriteAttribute(PmSvgAttr.Strikeout, "line-through");
                        }
                        else if (pFont.Underline)
                        {
                            output.WriteAttribute(PmSvgAttr.Underline, "underLine");
                        }
                        output.Write(">");
                        output.Write(jan13.Substring(w, 1));
                        output.WriteEndElement(PmSvgNode.Text);
                    }
                }

                // After the measuring pass, the module width becomes the whole number of px that
                // fits pWidth into the measured advance. For example, 60 mm is 226.8 px, which
                // divided by 95 gives 2.39 and truncates to 2, so pass 1 draws 190 px.
                if (j == 0)
                {
                    pMinLineWidth = (int)((pWidth / 25.4) * 96 / i);

                    // A requested width under 95 px truncates to 0, so the module width is held at
                    // 1 and the symbol comes out wider than requested.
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
