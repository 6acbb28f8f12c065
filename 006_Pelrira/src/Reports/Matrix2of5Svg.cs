/*
 * Turns a string of digits into an SVG bar code in which each digit becomes five elements, two of
 * them wide. Each bar is written as 1-pixel vertical line elements, and text elements can show the
 * digits. The Draw overloads store position, size and code in fields, return without output on
 * null, empty or non-positive input, and pass the PmSvgOutput given to the constructor on to
 * pDraw. pDraw lays out a start pattern, the digit patterns and a stop pattern twice. The first
 * pass runs at narrow width 1 only to measure the total and validate every character; the second
 * scales the narrow width to the requested width and writes the elements. Horizontal positions are
 * written in pixels at 96 per inch and vertical ones in millimetres.
 */
using System;
using System.Drawing;
using System.Management;
using System.Drawing.Printing;
using Pelrira.BarCode;

namespace Pelrira.Reports
{
    /// <summary>
    ///マトリックス２of５印刷のSVG版出力
    /// </summary>
    /// <remarks>
    /// <para>1次元の場合は、 System.Windows.Forms.dllの参照設定のみ。</para>
    /// </remarks>
    class Matrix2of5Svg : IBarCode
    {
        /// <summary>
        /// Only the Graphics constructor sets this. DrawDelicate returns at once while it is null,
        /// and pDraw does not read it.
        /// </summary>
        Graphics pG;     //Graphics
        float pX;        //左端位置
        float pY;        //上端位置
        bool pKintou;    //文字等倍表示ＯＮ・ＯＦＦ
        float pWidth;  //バー幅
        float pHeight;  //バー高さ
        float pAngle;  //回転角度指定
        bool pDispStartStopCode;//開始文字Ｉ－ｏｆ－５印刷ＯＮ・ＯＦＦ
        float pKuroBarChousei;//黒バー太さ調整
        float pShiroBarChousei;//白バー太さ調整
        /// <summary>
        /// Target of every element pDraw writes. Only the PmSvgOutput constructor sets it, and both
        /// Draw overloads pass it to pDraw.
        /// </summary>
        PmSvgOutput pOutput;
        /// <summary>
        /// Narrow module width in pixels. pDraw overwrites it, first with 1 for measuring and then
        /// with the fitted width, so after a Draw call it holds the fitted width.
        /// </summary>
        float pMinLineWidth = 2; //極細幅
        string pCode = "";   //バーコードデータ
        bool pTw = true;     //文字出力ＯＮ・ＯＦＦ
        float pScale = 1;    //バーコードサイズ倍率
        /// <summary>
        /// Supplies CmTo, which gives the default position and size that Draw(string) uses.
        /// </summary>
        Common cm = new Common();
        Font pFont = new Font("Arial", 9f);   //表示フォント
        // =========================================================
        // コンストラクタとプロパティ、初期化メソッド
        // =========================================================
        /// <summary>
        ///Graphicsオブジェクトを使用してマトリックス２of５コンストラクタを初期化
        /// </summary>
        /// <param name="g">出力先のGraphicsオブジェクト</param>
        public Matrix2of5Svg(Graphics g)
        {
            this.pG = g;
        }
        /// <summary>
        /// The Draw overloads write through pOutput, which only this constructor sets; the Graphics
        /// constructor sets pG instead.
        /// </summary>
        public Matrix2of5Svg(PmSvgOutput output)
        {
            this.pOutput = output;
        }
        /// <summary>
        ///文字出力ＯＮ・ＯＦＦ
        /// </summary>
        /// <remarks>
        /// <para>トゥルーにすると決められた文字を出力</para>
        /// </remarks>
        public bool TextWrite
        {
            set { this.pTw = value; }
            get { return this.pTw; }
        }
        /// <summary>
        ///文字等倍表示ＯＮ・ＯＦＦ
        /// </summary>
        public bool TextKintou
        {
            set { this.pKintou = value; }
            get { return this.pKintou; }
        }
        /// <summary>
        ///表示フォント
        /// </summary>
        public Font TextFont
        {
            set { this.pFont = value; }
            get { return this.pFont; }
        }
        /// <summary>
        ///回転角度指定
        /// </summary>
        public float RotateAngle
        {
            set { this.pAngle = value; }
            get { return this.pAngle; }
        }
        /// <summary>
        ///バーコードサイズ倍率
        /// </summary>
        public float DrawScale
        {
            set { this.pScale = value; }
            get { return this.pScale; }
        }
        /// <summary>
        ///開始文字[I-of-5印刷・終了文字[-of-5印刷ＯＮ・ＯＦＦ]]
        /// </summary>
        public bool DispStartStopCode
        {
            get { return this.pDispStartStopCode; }
            set { this.pDispStartStopCode = value; }
        }
        /// <summary>
        ///黒バー太さ調整
        /// </summary>
        public float KuroBarChousei
        {
            get { return this.pKuroBarChousei; }
            set { this.pKuroBarChousei = value; }
        }
        /// <summary>
        ///白バー太さ調整
        /// </summary>
        public float ShiroBarChousei
        {
            get { return this.pShiroBarChousei; }
            set { this.pShiroBarChousei = value; }
        }




        /// <summary>
        ///１次元バーコードを描画
        /// </summary>
        /// <param name="code">バーコードデータ</param>
        public void Draw(string code)
        {
            // Default placement from CmTo with GraphicsUnit.Millimeter. The width grows with the
            // number of characters in the code.
            pX = cm.CmTo(GraphicsUnit.Millimeter, 5);
            pY = cm.CmTo(GraphicsUnit.Millimeter, 5);
            this.pCode = code;
            // Null is guarded here because Length is read before the null check below.
            this.pWidth = cm.CmTo(GraphicsUnit.Millimeter, this.pCode == null ? 0 : this.pCode.Length);
            this.pHeight = cm.CmTo(GraphicsUnit.Millimeter, 1.5f);
            // Rejected input returns silently. Only a bad character inside pDraw throws.
            if (this.pCode == null) return;
            if (this.pCode == "") return;
            if (this.pHeight <= 0) return;
            if (this.pWidth <= 0) return;
            pDraw(this.pOutput);
        }





        /// <summary>
        ///１次元バーコードを描画
        /// </summary>
        public void Draw(string code, float x, float y, float width, float height)
        {
            // pDraw converts pX and pWidth from mm to px with /25.4*96 and writes pY and pHeight
            // with an mm suffix, so these arguments are taken as millimetres.
            pX = x;
            pY = y;
            this.pCode = code;
            this.pWidth = width;
            this.pHeight = height;
            if (this.pCode == null) return;
            if (this.pCode == "") return;
            if (this.pHeight <= 0) return;
            if (this.pWidth <= 0) return;
            pDraw(this.pOutput);
        }
        /// <summary>
        ///１次元位細バーコードを描画
        /// </summary>
        public void DrawDirect(string code, float x, float y, float width, float height)
        {
        }
        /// <summary>
        ///マトリックス２of５印刷
        /// </summary>
        private void pDrawDelicate()
        {
        }
        /// <summary>
        ///２次元位細バーコードを描画
        /// </summary>
        public void DrawDelicate(string code, float x, float y,
            float minLineWidth, float height)
        {
            // The arguments are stored before validation, so a rejected call still changes pX, pY,
            // pCode, pMinLineWidth and pHeight.
            pX = x;
            pY = y;
            this.pCode = code;
            this.pMinLineWidth = minLineWidth;
            this.pHeight = height;
            // pG is only set by the Graphics constructor, so an instance built with a PmSvgOutput
            // returns here.
            if (this.pG == null) return;
            if (this.pCode == null) return;
            if (this.pCode == "") return;
            if (this.pHeight <= 0) return;
            if (this.pMinLineWidth <= 0) return;
            pDrawDelicate();
        }

        //描画処理
        private void pDraw(PmSvgOutput output)
        {
            string tp;
            tp = this.pCode;

            // A wide element is 2.5 narrow widths when the narrow width is even and 3 when it is
            // odd, so a whole narrow width gives a whole wide width: 2 gives 5, 3 gives 9. The
            // black and white adjustment properties are then added separately.
            float kuroBarNormal = pMinLineWidth + KuroBarChousei;
            float kuroBarRouge = pMinLineWidth * 2.5f + KuroBarChousei;

            float shiroBarNormal = pMinLineWidth + ShiroBarChousei;
            float shiroBarRouge = pMinLineWidth * 2.5f + ShiroBarChousei;
            if ((pMinLineWidth % 2) != 0)
            {
                kuroBarRouge = pMinLineWidth * 3 + KuroBarChousei;
                shiroBarRouge = pMinLineWidth * 3 + ShiroBarChousei;
            }

            // Index 0 is a narrow bar, 1 a wide bar, 2 a narrow space and 3 a wide space. The
            // element loops choose 0 or 1 for bars and 2 or 3 for spaces.
            float[] BarWidth = { kuroBarNormal, kuroBarRouge, shiroBarNormal, shiroBarRouge };

            //PGP３２よりコピー
            string Elements = "0123456789";
            // Each digit has a five-bit pattern, looked up by its position in Elements. Bit 4
            // governs the first element and bit 0 the last, and a set bit makes that element wide.
            // Every value has exactly two bits set.
            int[] Patterns = {
        /*0*/   6,
        /*1*/   17,
        /*2*/   9,
        /*3*/   24,
        /*4*/   5,
        /*5*/   20,
        /*6*/   12,
        /*7*/   3,
        /*8*/   18,
        /*9*/   10
        };
            // Octal "20" is 16, binary 10000, so the start and stop patterns make only their first
            // element wide. Start also serves as the 16 mask in the digit loop.
            int Start = Convert.ToInt32("20", 8);
            int Stop = Convert.ToInt32("20", 8);

            // Text baseline in mm below the bars: 0.04 plus the font size in mm, minus 0.064 mm
            // per point. A 9 pt font gives 0.04 + 3.175 - 0.576, so the baseline is pY + pHeight +
            // 2.639.
            float barLen = pY + pHeight + 0.04f + (pFont.Size / 72f * 25.4f) - (pFont.Size * 0.032f * 2);

            float tpX = pX;

            // Pass 0 uses narrow width 1, writes nothing and only sums widths. Pass 1 draws with
            // the width derived at the end of pass 0. Pass 0 looks up every character, so a bad
            // character throws before any element is written.
            for (int J = 0; J < 2; J++)
            {
                if (J == 0)
                {
                    pMinLineWidth = 1;
                }
                kuroBarNormal = pMinLineWidth + KuroBarChousei;
                kuroBarRouge = pMinLineWidth * 2.5f + KuroBarChousei;

                shiroBarNormal = pMinLineWidth + ShiroBarChousei;
                shiroBarRouge = pMinLineWidth * 2.5f + ShiroBarChousei;
                if ((pMinLineWidth % 2) != 0)
                {
                    kuroBarRouge = pMinLineWidth * 3 + KuroBarChousei;
                    shiroBarRouge = pMinLineWidth * 3 + ShiroBarChousei;
                }

                BarWidth[0] = kuroBarNormal;
                BarWidth[1] = kuroBarRouge;
                BarWidth[2] = shiroBarNormal;
                BarWidth[3] = shiroBarRouge;
                // Offset in pixels from the bar code's left edge. pX is added separately whenever
                // an element is written.
                tpX = 0f;

                int tc = 16;
                for (int I = 0; I < 5; I++)
                {
                    int tmplist = 0;
                    int tmplink = 2;
                    if ((Start & tc >> I) != 0)
                    {
                        tmplist = 1;
                        tmplink = 3;
                    }
                    // Even positions are bars and are drawn only on pass 1. Odd positions are
                    // spaces and only move tpX.
                    if ((J > 0) && (I % 2 == 0))
                    {
                        // A bar becomes one 1 px line per whole pixel from tpX, so a width of 2.5
                        // gives lines at offsets 0, 1 and 2. A width of 0 or less gives none.
                        for (int W = 0; W < BarWidth[tmplist]; W++)
                        {
                            output.WriteStartElement(PmSvgNode.Line);
                            // x mixes units: pX is converted from mm to px at 96 per inch and the
                            // pixel offset is added. The y values stay in mm.
                            output.WriteAttribute(PmSvgAttr.StartX, Convert.ToString(pX / 25.4 * 96 + tpX + W) + "px");
                            output.WriteAttribute(PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                            output.WriteAttribute(PmSvgAttr.EndX, Convert.ToString(pX / 25.4 * 96 + tpX + W) + "px");
                            output.WriteAttribute(PmSvgAttr.EndY, Convert.ToString(pY + pHeight) + "mm");
                            output.WriteAttribute(PmSvgAttr.Color, "black");
                            output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                            output.WriteEndElement();
                        }
                    }

                    if (I % 2 == 0)
                    {
                        tpX += BarWidth[tmplist];
                    }
                    else
                    {
                        tpX += BarWidth[tmplink];
                    }
                }
                // One narrow space follows the start pattern and each digit, which separates
                // neighbouring patterns.
                tpX += BarWidth[2];

                for (int K = 0; K < tp.Length; K++)
                {
                    // Per-digit text starts at the left edge of that digit's pattern. In evenly
                    // spaced mode this is skipped, and the text is written after the stop pattern
                    // once the full width is known.
                    if ((J > 0) && (pTw == true) && (pKintou == false))
                    {
                        output.WriteStartElement(PmSvgNode.Text);
                        output.WriteAttribute(PmSvgAttr.Y, Convert.ToString(barLen) + "mm");
                        output.WriteAttribute(PmSvgAttr.X, Convert.ToString(pX / 25.4 * 96 + tpX) + "px");
                        // 1033 asks for the family name in US English, so the name written does
                        // not depend on the system language.
                        output.WriteAttribute(PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
                        output.WriteAttribute(PmSvgAttr.FontSize, Convert.ToString(pFont.Size) + "pt");
                        //PGPからのコーディングを参照し、黒枠異常
                        if (pFont.Bold)
                        {
                            // Bold fonts get Color plus Bold "70"; other fonts get PaintColor.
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
                        // Strikeout with underline is written as one combined Strikeout value.
                        // Underline alone uses the Underline attribute.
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
                        // The start tag is closed with a literal '>' before the digit is written
                        // as content, and the element is then ended with its node type.
                        output.Write(">");
                        output.Write(tp.Substring(K, 1));
                        output.WriteEndElement(PmSvgNode.Text);
                    }
                    string Symbol = tp.Substring(K, 1);
                    int Index = Elements.IndexOf(Symbol);
                    // Any character outside '0' to '9' ends the whole call with
                    // errMatrix2of5BadChar.
                    if (Index == -1)
                    {
                        // 不正文字 もう一度入力してください。
                        throw new errMatrix2of5BadChar();
                    }
                    for (int I1 = 0; I1 < 5; I1++)
                    {
                        int tmplist = 0;
                        int tmplink = 2;
                        // Start >> I1 steps the mask through 16, 8, 4, 2, 1. Digit 0 has pattern
                        // 6, binary 00110, so its elements are narrow bar, narrow space, wide bar,
                        // wide space, narrow bar.
                        if ((Patterns[Index] & Start >> I1) != 0)
                        {
                            tmplist = 1;
                            tmplink = 3;
                        }
                        if ((J > 0) && (I1 % 2 == 0))
                        {
                            for (int W = 0; W < BarWidth[tmplist]; W++)
                            {
                                output.WriteStartElement(PmSvgNode.Line);
                                output.WriteAttribute(PmSvgAttr.StartX, Convert.ToString(pX / 25.4 * 96 + tpX + W) + "px");
                                output.WriteAttribute(PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                                output.WriteAttribute(PmSvgAttr.EndX, Convert.ToString(pX / 25.4 * 96 + tpX + W) + "px");
                                output.WriteAttribute(PmSvgAttr.EndY, Convert.ToString(pY + pHeight) + "mm");
                                output.WriteAttribute(PmSvgAttr.Color, "black");
                                output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                                output.WriteEndElement();
                            }
                        }
                        if (I1 % 2 == 0)
                        {
                            tpX += BarWidth[tmplist];
                        }
                        else
                        {
                            tpX += BarWidth[tmplink];
                        }
                    }
                    tpX += BarWidth[2];
                }
                // The stop pattern uses the same element logic as the start pattern with no gap
                // after it, so tpX after this loop is the total width.
                for (int I = 0; I < 5; I++)
                {
                    int tmplist = 0;
                    int tmplink = 2;
                    if ((Stop & tc >> I) != 0)
                    {
                        tmplist = 1;
                        tmplink = 3;
                    }
                    if ((J > 0) && (I % 2 == 0))
                    {

                        for (int W = 0; W < BarWidth[tmplist]; W++)
                        {
                            output.WriteStartElement(PmSvgNode.Line);
                            output.WriteAttribute(PmSvgAttr.StartX, Convert.ToString(pX / 25.4 * 96 + tpX + W) + "px");
                            output.WriteAttribute(PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                            output.WriteAttribute(PmSvgAttr.EndX, Convert.ToString(pX / 25.4 * 96 + tpX + W) + "px");
                            output.WriteAttribute(PmSvgAttr.EndY, Convert.ToString(pY + pHeight) + "mm");
                            output.WriteAttribute(PmSvgAttr.Color, "black");
                            output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                            output.WriteEndElement();
                        }
                    }
                    if (I % 2 == 0)
                    {
                        tpX += BarWidth[tmplist];
                    }
                    else
                    {
                        tpX += BarWidth[tmplink];
                    }
                }
                if ((J > 0) && (pTw == true) && (pKintou == true))
                {
                    // Evenly spaced digits: step = (total width - font size in pixels - 3.78) /
                    // (digits - 1). Example: tpX 120, a 9 pt font (12 px) and 5 digits give
                    // 26.055. A single digit keeps a divisor of 1.
                    float tmp = (float)((tpX - pFont.SizeInPoints / 72f * 96f - 3.78f) / Math.Max(tp.Length - 1, 1));
                    for (int i = 0; i < tp.Length; i++)
                    {
                        output.WriteStartElement(PmSvgNode.Text);
                        output.WriteAttribute(PmSvgAttr.Y, Convert.ToString(barLen) + "mm");
                        output.WriteAttribute(PmSvgAttr.X, Convert.ToString(pX / 25.4 * 96 + i * tmp + 1.89f) + "px");
                        output.WriteAttribute(PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
                        output.WriteAttribute(PmSvgAttr.FontSize, Convert.ToString(pFont.Size) + "pt");
                        //PGPからのコーディングを参照し、黒枠異常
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
                        if(pFont.Strikeout)
                        {
                            if(pFont.Underline)
                            {
                                output.WriteAttribute(PmSvgAttr.Strikeout, "line-through underLine");
                            }
                            else
                            {
                                output.WriteAttribute(PmSvgAttr.Strikeout, "line-through");
                            }
                        }
                        else if(pFont.Underline)
                        {
                            output.WriteAttribute(PmSvgAttr.Underline, "underLine");
                        }
                        output.Write(">");
                        output.Write(tp.Substring(i, 1));
                        output.WriteEndElement(PmSvgNode.Text);
                    }
                }
                if (J == 0)
                {
                    // The requested width in mm is converted to px, divided by the unit-width
                    // total and truncated. For code "12", the start pattern is 7 plus a gap of 1,
                    // each digit is two wide of 3 plus three narrow of 1 plus a gap, which is 10,
                    // and the stop pattern is 7, for 35 px in all. A 30 mm width is 113.39 px,
                    // which gives 3, so pass 1 uses narrow 3 and wide 9.
                    pMinLineWidth = (int)(pWidth / 25.4 * 96 / tpX);
                    // A requested width below the unit-width total truncates to 0. The narrow
                    // width is then held at 1, so the code comes out wider than asked.
                    if (pMinLineWidth == 0) pMinLineWidth = 1; //ミニマムチェック
                }
            }
            //PGP32よりコピーここまで
        }






        public float ImgDpi
        {
            get;
            set;
        }

        public GraphicsUnit ImgDrawUnit
        {
            get;
            set;
        }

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
