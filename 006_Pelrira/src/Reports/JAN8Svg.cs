/*
 * Renders a JAN-8 barcode as SVG line and text elements written to a PmSvgOutput. The Draw
 * overloads store the code, position and size in fields. They return early on a null or empty code
 * or a non-positive size, and otherwise call pDraw, which checks the digits and the check digit
 * and then walks the bar layout twice. The first pass writes nothing and measures the layout at a
 * module width of 1 so that a module width can be derived from the requested width; the second
 * pass writes the bars and the digit text. X positions are written in pixels at 96 per inch and Y
 * positions in millimetres, and the text, font and bar-adjustment properties take effect only when
 * set before a Draw call.
 */
using System;
using Pelrira.BarCode;
using System.Drawing;

namespace Pelrira.Reports
{
    /// <summary>
    /// JAN－8バーコードをSVGで出力するためのクラスです。
    /// </summary>
    internal class JAN8Svg : IBarCode
    {
        /// <summary>
        /// 描画対象グラフィックス
        /// </summary>
        private Graphics pG;

        /// <summary>
        /// X座標
        /// </summary>
        private float pX;

        /// <summary>
        /// Y座標
        /// </summary>
        private float pY;

        /// <summary>
        /// 文字列間隔調整フラグ
        /// </summary>
        private bool pKintou = false;

        /// <summary>
        /// 高さ（mm）
        /// </summary>
        private float pHeight;

        /// <summary>
        /// 幅（mm)
        /// </summary>
        private float pWidth;

        /// <summary>
        /// コード文字列の回転角度
        /// </summary>
        private float pAngle;

        /// <summary>
        /// コードを印字するか
        /// </summary>
        private bool pDispStartStopCode = false;

        /// <summary>
        /// 本来の太さより黒色をどれくらい太くするか調整する値
        /// </summary>
        private float pKuroBarChousei = 0;

        /// <summary>
        /// 本来の太さより白色をどれくらい太くするか調整する値
        /// </summary>
        private float pShiroBarChousei = 0;

        /// <summary>
        /// バーコードを印刷するコードです
        /// </summary>
        private string pCode = "";

        /// <summary>
        /// バーコードの下にコード文字列を印刷するかどうか
        /// </summary>
        private bool pTw = true;

        /// <summary>
        /// 倍率（0.5〜3.0）
        /// </summary>
        private float pScale = 1.0f;

        /// <summary>
        /// バーコード線の最小幅を設定します
        /// </summary>
        private float pMinLineWidth = 2;

        /// <summary>
        /// バーコード描画に関する共通プロシージャを提供します
        /// </summary>
        private Common cm = new Common();

        /// <summary>
        /// バーコードの下のコード文字列のフォント
        /// </summary>
        private System.Drawing.Font pFont = new Font("Arial", 9);

        /// <summary>
        /// SVGの出力先
        /// </summary>
        private PmSvgOutput pOutput = null;

        /// <summary>
        /// インスタンスを作成します
        /// </summary>
        /// <param name="g">バーコードを描画するグラフィックスを設定します</param>
        public JAN8Svg(System.Drawing.Graphics g)
        {
            // Sets only the Graphics target and leaves pOutput null, so Draw(string) returns
            // without writing; pG is read only by the check in DrawDelicate.
            pG = g;
        }
        /// <summary>
        /// Sets the SVG target that pDraw writes every element to; pG stays null here, so
        /// DrawDelicate returns at its first check on an instance built this way.
        /// </summary>
        public JAN8Svg(PmSvgOutput output)
        {
            pOutput = output;
        }

        /// <summary>
        /// バーコードの下にコード文字列を印刷するかどうか
        /// </summary>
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

        /// <summary>
        /// コード文字列の文字間隔を調整するかどうか
        /// </summary>
        public bool TextKintou { get { return pKintou; } set { pKintou = value; } }

        /// <summary>
        /// バーコードの下のコード文字列のフォント
        /// </summary>
        public System.Drawing.Font TextFont { get { return pFont; } set { pFont = value; } }

        /// <summary>
        /// コード文字列の回転角度
        /// </summary>
        public float RotateAngle { get { return pAngle; } set { pAngle = value; } }

        /// <summary>
        /// 倍率（0.5〜3.0）
        /// </summary>
        public float DrawScale { get { return pScale; } set { pScale = value; } }

        /// <summary>
        /// コードを印字するか (デフォルトは印字しない設定)
        /// </summary>
        public bool DispStartStopCode { get { return pDispStartStopCode; } set { pDispStartStopCode = value; } }

        /// <summary>
        /// 本来の太さより黒色をどれくらい太くするか調整する値
        /// </summary>
        public float KuroBarChousei { get { return pKuroBarChousei; } set { pKuroBarChousei = value; } }

        /// <summary>
        /// 本来の太さより白色をどれくらい太くするか調整する値
        /// </summary>
        public float ShiroBarChousei { get { return pShiroBarChousei; } set { pShiroBarChousei = value; } }


        #region "バーコード描画関連プロシージャ"

        /// <summary>
        /// 指定した文字列をJAN-8バーコードに変換し、メンバ変数で指定された値を使ってバーコードを描画します
        /// </summary>
        /// <param name="code">JAN-8バーコードに変換する文字列を指定します</param>
        public void Draw(string code)
        {
            // Position and size come from cm.CmTo calls with fixed arguments, and the width
            // argument is the code's character count, with 0 for a null code, so a null or empty
            // code stops at the checks below.
            pX = cm.CmTo(GraphicsUnit.Millimeter, 5);
            pY = cm.CmTo(GraphicsUnit.Millimeter, 5);
            pCode = code;
            pWidth = cm.CmTo(GraphicsUnit.Millimeter, pCode == null ? 0 : pCode.Length);
            pHeight = cm.CmTo(GraphicsUnit.Millimeter, 1.5f);

            // The checks run after the fields are assigned, so even an early return leaves pCode,
            // pX, pY, pWidth and pHeight holding this call's values.
            if (pCode == null)
                return;
            if (pCode == "")
                return;
            if (pHeight <= 0)
                return;
            if (pWidth <= 0)
                return;
            // Unlike the five-argument overload, this one also returns when no SVG output was
            // given, as with the Graphics constructor.
            if (pOutput == null)
                return;

            // pDraw may throw errJAN8BadChar, errJAN8CheckDigit or errJAN8BadLen, and those throws
            // all happen before any element is written.
            pDraw(pOutput);
        }

        /// <summary>
        /// 指定した文字列をJAN-8バーコードに変換し、指定した座標、幅、高さでバーコードを描画します
        /// </summary>
        /// <param name="code">JAN-8バーコードに変換する文字列を指定します</param>
        /// <param name="x">バーコードのX座標を設定します</param>
        /// <param name="y">バーコードのY座標を設定します</param>
        /// <param name="width">バーコードの幅を設定します</param>
        /// <param name="height">バーコードの高さを設定します</param>
        public void Draw(string code, float x, float y, float width, float height)
        {
            // pDraw converts pX and pWidth with / 25.4 * 96 into pixels and writes pY and pHeight
            // as mm values, so x and width are taken in millimetres here.
            pX = x;
            pY = y;
            pCode = code;
            pWidth = width;
            pHeight = height;

            if (pCode == null)
                return;
            if (pCode == "")
                return;
            if (pHeight <= 0)
                return;
            if (pWidth <= 0)
                return;

            // pDraw derives the module width from width in its first pass, so an earlier
            // pMinLineWidth, for example one set by DrawDelicate, does not change the result.
            pDraw(pOutput);
        }

        /// <summary>
        /// 指定した座標、幅、高さでバーコードを描画します（未使用）
        /// </summary>
        /// <param name="code">JAN-8バーコードに変換する文字列を指定します</param>
        /// <param name="x">バーコードのX座標を設定します</param>
        /// <param name="y">バーコードのY座標を設定します</param>
        /// <param name="width">バーコードの幅を設定します</param>
        /// <param name="height">バーコードの高さを設定します</param>
        public void DrawDirect(string code, float x, float y, float width, float height)
        {
            //未使用
        }

        /// <summary>
        /// 指定した座標、最小線幅、高さを設定し、値をチェックします（描画処理は未使用）
        /// </summary>
        /// <param name="code">JAN-8バーコードに変換する文字列を指定します</param>
        /// <param name="x">バーコードのX座標を設定します</param>
        /// <param name="y">バーコードのY座標を設定します</param>
        /// <param name="minLineWidth">最小線幅（図形で指定する値）を指定します</param>
        /// <param name="height">バーコードの高さを設定します</param>
        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
        {
            // Stores the arguments in the same fields pDraw uses; pMinLineWidth set here is
            // overwritten the next time pDraw runs its first pass.
            pX = x;
            pY = y;
            pCode = code;
            pMinLineWidth = minLineWidth;
            pHeight = height;

            //値のチェック
            if (pG == null)
                return;
            if (pCode == null)
                return;
            if (pCode == "")
                return;
            if (pHeight <= 0)
                return;
            if (pMinLineWidth <= 0)
                return;

            // pDrawDelicate has an empty body, so even when every check passes nothing is written
            // or drawn.
            pDrawDelicate();

            return;
        }

        /// <summary>
        /// 最小線幅を指定した描画（未使用）
        /// </summary>
        private void pDrawDelicate()
        {
            //未使用
        }

        /// <summary>
        /// バーコードを描画します
        /// </summary>
        /// <param name="output">SVGの出力先を指定します</param>
        private void pDraw(PmSvgOutput output)
        {
            // Modulus10W3 is given the first seven characters, and its result is compared with, or
            // appended to, the code as a one-character string.
            Pelrira.BarCode.CheckDigit cd = new Pelrira.BarCode.CheckDigit();

            String val = pCode;

            //数値変換できるかの確認を行う。
            try
            {
                // The parsed value is discarded; this only tests that the code parses as a whole
                // number. A code too long for a long, such as twenty digits, fails here and is
                // reported as errJAN8BadChar rather than errJAN8BadLen.
                long.Parse(val);
            }
            catch
            {
                throw new errJAN8BadChar();
            }

            //文字数チェック
            //8桁の場合はサムチェックデジットが間違ってないか確認
            //7桁はサムチェックデジット計算して付加
            if (val.Length == 8)
            {
                // With eight characters the last one must equal the check digit computed from the
                // first seven, or errJAN8CheckDigit is thrown.
                if (val.Substring(7, 1) != cd.Modulus10W3(val.Substring(0, 7)))
                {
                    throw new errJAN8CheckDigit();
                }
            }
            else if (val.Length == 7)
            {
                // With seven characters the computed digit is appended, so val has exactly eight
                // characters from here on; the halves below and the divisor val.Length - 1 in the
                // even-spacing path rely on that.
                val = val + cd.Modulus10W3(val.Substring(0, 7));
            }
            else
            {
                // Any other length, six or nine digits for instance, ends here.
                throw new errJAN8BadLen();
            }
            //ここまでで7桁の入力ならば、
            //valにはサムチェックデジットを付加した8桁がセットされている
            //8桁の入力ならば、val＝入力値


            String headerVal = val.Substring(0, 4);
            // The first four characters are placed left of the centre guard and the last four,
            // ending with the check digit, right of it.
            String tailVal = val.Substring(4, 4);

            //マジックリテラル…
            float bar1 = pMinLineWidth + KuroBarChousei;
            // These starting values are rebuilt at the top of each pass below, so the loop's
            // values are the ones drawn.
            float bar2 = (pMinLineWidth * 2.5f) + KuroBarChousei;
            float bar3 = pMinLineWidth + ShiroBarChousei;
            float bar4 = (pMinLineWidth * 2.5f) + ShiroBarChousei;
            if (pMinLineWidth % 2 != 0)
            {
                bar2 = (pMinLineWidth * 3) + KuroBarChousei;
                bar4 = (pMinLineWidth * 3) + ShiroBarChousei;
            }
            float[] lineWidth = { bar1, bar2, bar3, bar4 };


            // nextPosition is the running x offset in pixels from the left edge at pX; each pass
            // resets it to 0 before walking the layout.
            float nextPosition = pX;
            //文字変換用
            int[] startPatternNum = { 13, 25, 19, 61, 35, 49, 47, 59, 55, 11 };
            // Both tables hold one entry per digit 0 to 9, indexed by the digit; the low seven
            // bits of an entry, read from 64 down to 1, give its seven modules from left to right,
            // with a set bit meaning black.
            int[] endPatternNum = { 114, 102, 108, 66, 92, 78, 80, 68, 72, 116 };

            // Guard bars run plFont mm below the digit bars, which stop at pY + pHeight, and with
            // even spacing on they end level. The text Y position codeMojiTate is in mm: for the
            // default 9-point font it is pY + pHeight + 0.04 + 3.175 - 0.576, which is 2.639 mm
            // below the bars.
            float plFont = 1.5f;
            if (pKintou)
            { plFont = 0; }

            //コード文字列の描画
            float codeMojiTate = pY + pHeight + 0.04f + (pFont.Size / 72 * 25.4f) - ((pFont.Size) * 0.032f * 2);
            // Pass 0 writes nothing and only advances nextPosition to measure the full layout at a
            // module width of 1; pass 1 repeats the same walk with the derived width and writes
            // the elements. Both passes must take the same path through the loops, or the measured
            // width would not match what is drawn.
            for (int dFlg = 0; dFlg < 2; dFlg++)
            {

                //１回目はサイズチェックのため無理くり数値変更
                if (dFlg == 0)
                    pMinLineWidth = 1;

                // Index 0 and 2 are the narrow black and white widths, the minimum plus
                // KuroBarChousei or ShiroBarChousei; index 1 and 3 are wide widths of 2.5 times
                // the minimum.
                bar1 = pMinLineWidth + KuroBarChousei;
                bar2 = (pMinLineWidth * 2.5f) + KuroBarChousei;
                bar3 = pMinLineWidth + ShiroBarChousei;
                bar4 = (pMinLineWidth * 2.5f) + ShiroBarChousei;
                // pMinLineWidth is a float, so a width such as 2.5 also takes this branch; a
                // minimum of 2 gives wide widths of 5, and a minimum of 3 gives 9.
                if (pMinLineWidth % 2 != 0)
                {
                    bar2 = (pMinLineWidth * 3) + KuroBarChousei;
                    bar4 = (pMinLineWidth * 3) + ShiroBarChousei;
                }
                lineWidth[0] = bar1;
                lineWidth[1] = bar2;
                lineWidth[2] = bar3;
                lineWidth[3] = bar4;

                //左マージン
                nextPosition = 0;

                //スタートコード
                for (int i = 0; i < 3; i++)
                {
                    // The start guard alternates from black: i = 0 and 2 are black modules of
                    // lineWidth[0], and i = 1 is a white module of lineWidth[2].
                    int pattern1 = 0;
                    int pattern2 = 2;

                    if (dFlg > 0 && i % 2 == 0)
                    {
                        // Guard lines are filled like digit modules but end at pY + pHeight +
                        // plFont, below the digit bars.
                        for (int w = 0; w < lineWidth[pattern1]; w++)
                        {
                            output.WriteStartElement(PmSvgNode.Line);
                            // The base x is pX converted from mm to pixels at 96 per inch; for pX
                            // = 10 mm that is 10 / 25.4 * 96, about 37.8 px, plus the running
                            // offset and w.
                            output.WriteAttribute(PmSvgAttr.StartX, Convert.ToString(((pX / 25.4) * 96) + nextPosition + w) + "px");
                            // Y values carry an mm suffix while X values carry px, so each element
                            // mixes both units.
                            output.WriteAttribute(PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                            output.WriteAttribute(PmSvgAttr.EndX, Convert.ToString(((pX / 25.4) * 96) + nextPosition + w) + "px");
                            output.WriteAttribute(PmSvgAttr.EndY, Convert.ToString(pY + pHeight + plFont) + "mm");
                            output.WriteAttribute(PmSvgAttr.Color, "black");
                            output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                            output.WriteEndElement(null);

                        }
                    }


                    // White modules advance the offset without writing anything, which is what
                    // leaves the gaps between bars.
                    if (i % 2 == 0)
                        nextPosition += lineWidth[pattern1];
                    else
                        nextPosition += lineWidth[pattern2];
                }

                //文字コード左側
                for (int i = 0; i < headerVal.Length; i++)
                {
                    //コード文字列描画
                    if (dFlg > 0)
                    {
                        // Per-digit text is written only when text is on and even spacing is off;
                        // each digit starts at the x where its seven modules begin.
                        if (pTw == true && pKintou == false)
                        {
                            output.WriteStartElement(PmSvgNode.Text);
                            output.WriteAttribute(PmSvgAttr.Y, Convert.ToString(codeMojiTate) + "mm");
                            output.WriteAttribute(PmSvgAttr.X, Convert.ToString((pX / 25.4) * 96 + nextPosition) + "px");
                            // GetName(1033) asks for the family name in the US English language
                            // ID.
                            output.WriteAttribute(PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
                            output.WriteAttribute(PmSvgAttr.FontSize, Convert.ToString(pFont.Size) + "pt");
                            // Bold text gets the Color attribute plus Bold "70", while regular
                            // text gets PaintColor instead.
                            if (this.pFont.Bold == true)
                            {
                                output.WriteAttribute(PmSvgAttr.Color, "black");
                                output.WriteAttribute(PmSvgAttr.Bold, "70");
                            }
                            else
                            {
                                output.WriteAttribute(PmSvgAttr.PaintColor, "black");
                            }
                            if (this.pFont.Italic)
                            {
                                output.WriteAttribute(PmSvgAttr.Italic, "italic");
                            }
                            // Strikeout combined with underline goes into the single Strikeout
                            // attribute, and underline alone uses Underline.
                            if (this.pFont.Strikeout)
                            {
                                if (this.pFont.Underline)
                                    output.WriteAttribute(PmSvgAttr.Strikeout, "line-through underLine");
                                else
                                    output.WriteAttribute(PmSvgAttr.Strikeout, "line-through");
                            }
                            else
                            {
                                if (this.pFont.Underline)
                                    output.WriteAttribute(PmSvgAttr.Underline, "underLine");
                            }
                            // Line elements close with WriteEndElement(null), while text elements
                            // get a literal ">" before the digit and close with
                            // WriteEndElement(PmSvgNode.Text).
                            output.Write(">");
                            output.Write(headerVal.Substring(i, 1));
                            output.WriteEndElement(PmSvgNode.Text);

                        }

                    }
                    //コード描画
                    int num = int.Parse(headerVal.Substring(i, 1));

                    // checkPortion >> h selects bit 64 for h = 0 down to bit 1 for h = 6, so the
                    // seven modules are read from the most significant bit first.
                    int checkPortion = 64;
                    //左値
                    for (int h = 0; h < 7; h++)
                    {
                        // Lines are written only in pass 1, but pass 0 still runs the advance
                        // below so that both passes measure the same width.
                        if (dFlg > 0 &&
                            (startPatternNum[num] & (checkPortion >> h)) != 0)
                        {
                            // A module is filled with one line per pixel, each 1 px
                            // thick, at offsets 0, 1, … below lineWidth[0]. A fractional width
                            // such as 2.3 gives 3 lines.
                            for (int w = 0; w < lineWidth[0]; w++)
                            {
                                output.WriteStartElement(PmSvgNode.Line);
                                output.WriteAttribute(PmSvgAttr.StartX, Convert.ToString(((pX / 25.4) * 96) + nextPosition + w) + "px");
                                output.WriteAttribute(PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                                output.WriteAttribute(PmSvgAttr.EndX, Convert.ToString(((pX / 25.4) * 96) + nextPosition + w) + "px");
                                output.WriteAttribute(PmSvgAttr.EndY, Convert.ToString(pY + pHeight) + "mm");
                                output.WriteAttribute(PmSvgAttr.Color, "black");
                                output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                                output.WriteEndElement(null);
                            }
                        }


                        // The advance follows the module's colour: a black module steps by the
                        // black width and a white one by the white width. With both adjustments
                        // zero, every module advances pMinLineWidth.
                        if ((startPatternNum[num] & (checkPortion >> h)) != 0)
                            nextPosition += lineWidth[0];
                        else
                            nextPosition += lineWidth[2];
                    }
                }

                //センターマーカー
                for (int i = 0; i < 5; i++)
                {
                    int pattern1 = 0;
                    int pattern2 = 2;

                    // The centre guard starts and ends with white: i = 1 and 3 are black and i =
                    // 0, 2 and 4 are white, five modules in all, extended by plFont like the other
                    // guards.
                    if (dFlg > 0 && i % 2 != 0)
                    {
                        for (int w = 0; w < lineWidth[pattern1]; w++)
                        {
                            output.WriteStartElement(PmSvgNode.Line);
                            output.WriteAttribute(PmSvgAttr.StartX, Convert.ToString(((pX / 25.4) * 96) + nextPosition + w) + "px");
                            output.WriteAttribute(PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                            output.WriteAttribute(PmSvgAttr.EndX, Convert.ToString(((pX / 25.4) * 96) + nextPosition + w) + "px");
                            output.WriteAttribute(PmSvgAttr.EndY, Convert.ToString(pY + pHeight + plFont) + "mm");
                            output.WriteAttribute(PmSvgAttr.Color, "black");
                            output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                            output.WriteEndElement(null);
                        }
                    }

                    if (i % 2 != 0)
                        nextPosition += lineWidth[pattern1];
                    else
                        nextPosition += lineWidth[pattern2];
                }

                //文字コード右側
                for (int i = 0; i < tailVal.Length; i++)
                {
                    //コード文字列描画
                    if (dFlg > 0)
                    {
                        // Same text element as for the left half but with the tail digits; with
                        // even spacing on, the whole code is instead written after the end guard.
                        if (pTw == true && pKintou == false)
                        {
                            output.WriteStartElement(PmSvgNode.Text);
                            output.WriteAttribute(PmSvgAttr.Y, Convert.ToString(codeMojiTate) + "mm");
                            output.WriteAttribute(PmSvgAttr.X, Convert.ToString((pX / 25.4) * 96 + nextPosition) + "px");
                            output.WriteAttribute(PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
                            output.WriteAttribute(PmSvgAttr.FontSize, Convert.ToString(pFont.Size) + "pt");
                            if (this.pFont.Bold == true)
                            {
                                output.WriteAttribute(PmSvgAttr.Color, "black");
                                output.WriteAttribute(PmSvgAttr.Bold, "70");
                            }
                            else
                            {
                                output.WriteAttribute(PmSvgAttr.PaintColor, "black");
                            }
                            if (this.pFont.Italic)
                            {
                                output.WriteAttribute(PmSvgAttr.Italic, "italic");
                            }
                            if (this.pFont.Strikeout)
                            {
                                if (this.pFont.Underline)
                                    output.WriteAttribute(PmSvgAttr.Strikeout, "line-through underLine");
                                else
                                    output.WriteAttribute(PmSvgAttr.Strikeout, "line-through");
                            }
                            else
                            {
                                if (this.pFont.Underline)
                                    output.WriteAttribute(PmSvgAttr.Underline, "underLine");
                            }
                            output.Write(">");
                            output.Write(tailVal.Substring(i, 1));
                            output.WriteEndElement(PmSvgNode.Text);
                        }
                    }

                    //コード描画
                    int num = int.Parse(tailVal.Substring(i, 1));

                    // endPatternNum is read the same way as the left table, bit 64 first.
                    int checkPortion = 64;
                    //右値
                    for (int h = 0; h < 7; h++)
                    {
                        if (dFlg > 0 &&
                            (endPatternNum[num] & (checkPortion >> h)) != 0)
                        {
                            for (int w = 0; w < lineWidth[0]; w++)
                            {
                                output.WriteStartElement(PmSvgNode.Line);
                                output.WriteAttribute(PmSvgAttr.StartX, Convert.ToString(((pX / 25.4) * 96) + nextPosition + w) + "px");
                                output.WriteAttribute(PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                                output.WriteAttribute(PmSvgAttr.EndX, Convert.ToString(((pX / 25.4) * 96) + nextPosition + w) + "px");
                                output.WriteAttribute(PmSvgAttr.EndY, Convert.ToString(pY + pHeight) + "mm");
                                output.WriteAttribute(PmSvgAttr.Color, "black");
                                output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                                output.WriteEndElement(null);
                            }
                        }


                        if ((endPatternNum[num] & (checkPortion >> h)) != 0)
                            nextPosition += lineWidth[0];
                        else
                            nextPosition += lineWidth[2];
                    }
                }

                //エンドコード
                for (int i = 0; i < 3; i++)
                {
                    int pattern1 = 0;
                    int pattern2 = 2;

                    // The end guard repeats the start guard: black, white, black, one module each,
                    // extended by plFont.
                    if (dFlg > 0 && i % 2 == 0)
                    {
                        for (int w = 0; w < lineWidth[pattern1]; w++)
                        {
                            output.WriteStartElement(PmSvgNode.Line);
                            output.WriteAttribute(PmSvgAttr.StartX, Convert.ToString(((pX / 25.4) * 96) + nextPosition + w) + "px");
                            output.WriteAttribute(PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                            output.WriteAttribute(PmSvgAttr.EndX, Convert.ToString(((pX / 25.4) * 96) + nextPosition + w) + "px");
                            output.WriteAttribute(PmSvgAttr.EndY, Convert.ToString(pY + pHeight + plFont) + "mm");
                            output.WriteAttribute(PmSvgAttr.Color, "black");
                            output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                            output.WriteEndElement(null);
                        }
                    }

                    if (i % 2 == 0)
                        nextPosition += lineWidth[pattern1];
                    else
                        nextPosition += lineWidth[pattern2];
                }

                //コード文字列
                if (dFlg > 0)
                {
                    // With even spacing, the eight characters are spread over the measured width.
                    // codeMojiYoko is (nextPosition - font size in px - 3.78) / 7, where the font
                    // size in px is SizeInPoints / 72 * 96. With a module width of 3, no
                    // adjustments and a 9-point font, nextPosition is 201, so the step is (201 -
                    // 12 - 3.78) / 7, about 26.46 px.
                    if (pTw == true && pKintou == true)
                    {
                        //マジックリテラル…
                        float codeMojiYoko = (nextPosition - ((pFont.SizeInPoints / 72f) * 96f) - 3.78f) / (val.Length - 1);
                        // All eight characters of val, check digit included, are written, each at
                        // the base x plus i * codeMojiYoko + 1.89 px; in the example above the
                        // last one lands about 187.1 px right of pX.
                        for (int i = 0; i < val.Length; i++)
                        {
                            output.WriteStartElement(PmSvgNode.Text);
                            output.WriteAttribute(PmSvgAttr.Y, Convert.ToString(codeMojiTate) + "mm");
                            output.WriteAttribute(PmSvgAttr.X, Convert.ToString(((pX / 25.4) * 96) + (i * codeMojiYoko) + 1.89f) + "px");
                            output.WriteAttribute(PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
                            output.WriteAttribute(PmSvgAttr.FontSize, Convert.ToString(pFont.Size) + "pt");
                            if (this.pFont.Bold == true)
                            {
                                output.WriteAttribute(PmSvgAttr.Color, "black");
                                output.WriteAttribute(PmSvgAttr.Bold, "70");
                            }
                            else
                            {
                                output.WriteAttribute(PmSvgAttr.PaintColor, "black");
                            }
                            if (this.pFont.Italic)
                            {
                                output.WriteAttribute(PmSvgAttr.Italic, "italic");
                            }
                            if (this.pFont.Strikeout)
                            {
                                if (this.pFont.Underline)
                                    output.WriteAttribute(PmSvgAttr.Strikeout, "line-through underLine");
                                else
                                    output.WriteAttribute(PmSvgAttr.Strikeout, "line-through");
                            }
                            else
                            {
                                if (this.pFont.Underline)
                                    output.WriteAttribute(PmSvgAttr.Underline, "underLine");
                            }
                            output.Write(">");
                            output.Write(val.Substring(i, 1));
                            output.WriteEndElement(PmSvgNode.Text);
                        }
                    }
                }


                //１回目はサイズチェックのための動作
                if (dFlg == 0)
                {
                    // With both adjustments zero, pass 0 ends at 3 + 28 + 5 + 28 + 3 = 67 px. A
                    // width of 40 mm is 151.18 px, and 151.18 / 67 = 2.26 truncates to a module
                    // width of 2, so the drawn code is 134 px, about 35.5 mm, and is never wider
                    // than requested once the width is at least 1.
                    pMinLineWidth = (int)(((pWidth / 25.4) * 96) / nextPosition);
                    // A requested width under one pixel per module truncates to 0 and is raised to
                    // 1, so the barcode then comes out wider than pWidth.
                    if (pMinLineWidth == 0)
                    {
                        pMinLineWidth = 1;
                    }
                }
            }



            return;
        }

#endregion

#region "===2016/1/8 - S - Code128SVG追加関連変数===..."

        public float ImgDpi { get; set; }

        public GraphicsUnit ImgDrawUnit { get; set; }

#endregion "===2016/1/8 - E - Code128SVG追加関連変数==="

#region "===2016/1/8 - S - Code128SVG追加関連プロシージャ===..."

        /// <summary>
        /// The body is empty: unlike the five-argument Draw, it changes no field and writes
        /// nothing.
        /// </summary>
        public void Draw(string code, float x, float y, float width, float height, string imageFilePath)
        {
            //未使用
        }

        /// <summary>
        /// The body is empty, so neither the arguments nor the image path are stored or checked.
        /// </summary>
        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height, string imageFilePath)
        {
            //未使用
        }

        /// <summary>
        /// The body is empty, like the five-argument DrawDirect.
        /// </summary>
        public void DrawDirect(string code, float x, float y, float width, float height, string imageFilePath)
        {
            //未使用
        }

#endregion "===2016/1/8 - E - Code128SVG追加関連プロシージャ==="

    }

}
