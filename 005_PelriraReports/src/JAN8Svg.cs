/*
 * Renders a JAN-8 (EAN-8) barcode as SVG line and text elements, written to a PmSvgOutput. The
 * public Draw overloads store the position, size and digits in fields. They return early on an
 * empty code or a non-positive size, and otherwise hand off to pDraw. pDraw validates the digits,
 * adds or checks the check digit, and then walks the 67-module layout twice: the first pass only
 * measures, to pick a whole-pixel module width that fits pWidth, and the second writes one 1 px
 * vertical line per pixel of each dark module, plus optional digit text. X positions are pixels at
 * 96 per inch, derived from pX in mm, while Y positions stay in mm.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;

using Pelrira.BarCode;

namespace Pelrira.Reports
{
    /// <summary>
    /// Instance state carries over between calls, including pMinLineWidth, which pDraw overwrites
    /// with the module width it computes.
    /// </summary>
    class JAN8Svg : IBarCode
    {
        //フィールドの宣言
        private Graphics pG;                //印字先
        /// <summary>
        /// Left edge in millimetres; every X attribute is pX/25.4*96, the millimetres turned into
        /// 96-per-inch pixels, plus the running pixel offset ox.
        /// </summary>
        private float pX;                //描画開始位置（ｍｍ単位）
        /// <summary>
        /// Top of the bars in mm; written with an mm suffix for the Y attributes and used as the
        /// base of the text baseline.
        /// </summary>
        private float pY;                //印字開始位置（ｍｍ単位）
        /// <summary>
        /// Module width in px. pDraw sets it to 1 for its measuring pass and then stores the
        /// truncated fit, so after a draw it holds that result rather than 2 or a DrawDelicate
        /// value.
        /// </summary>
        private float pMinLineWidth = 2f;    //描画モジュールの最小幅（ｍｍ単位）
        /// <summary>
        /// When true, the per-digit text under each half is replaced by all eight digits spread
        /// evenly over the full width, and the guard bars are not lengthened.
        /// </summary>
        private bool pKintou = false;            //テキストを等間隔にする
        private string pCode = "";            //バーコードのデータ
        /// <summary>
        /// Bar length in mm; the guard bars may extend past it by whiteLineadj.
        /// </summary>
        private float pHeight;            //バーコードの高さ
        /// <summary>
        /// Requested overall width in mm; only the measuring pass reads it, to derive the module
        /// width.
        /// </summary>
        private float pWidth;            //バーコードの幅
        private float pAngle = 0;            //回転角度
        private float pScale = 1;            //描画スケール
        private bool pDispStartStopCode = false;    //丁番を表示するか

        /// <summary>
        /// Used by Draw(code) to derive its default position and size.
        /// </summary>
        Common cm = new Common();
        /// <summary>
        /// Master switch for digit text; when false, neither text mode writes anything.
        /// </summary>
        private bool pTw = true;
        /// <summary>
        /// Its size sets the baseline offset and, in equal-spacing mode, the digit step; its style
        /// flags map to SVG attributes.
        /// </summary>
        private Font pFont = new Font("Arial", 9);
        /// <summary>
        /// Pixels added to every dark module's width in both passes, so it also changes the fitted
        /// module width.
        /// </summary>
        private int pKuroBarChousei = 0;
        /// <summary>
        /// Pixels added to every light module's width in both passes, in the same way as the dark
        /// adjustment.
        /// </summary>
        private int pShiroBarChousei = 0;

        /// <summary>
        /// Destination passed to pDraw; only the PmSvgOutput constructor sets it.
        /// </summary>
        private PmSvgOutput pOutput;

        public JAN8Svg(Graphics g)
        {
            pG = g;
        }

        public JAN8Svg(PmSvgOutput output)
        {
            pOutput = output;
        }

        ///<summary>
        ///バーコードに読み取りも入力する (テキストオブジェクト作成)
        ///</summary>
        public bool TextWrite
        {
            get { return pTw; }
            set { pTw = value; }
        }

        ///<summary>
        ///テキストの間隔を等間隔にする
        ///</summary>
        public bool TextKintou
        {
            get { return pKintou; }
            set { pKintou = value; }
        }

        ///<summary>
        ///テキストのフォント 
        ///</summary>
        public Font TextFont
        {
            get { return pFont; }
            set { pFont = value; }
        }

        ///<summary>
        ///アングル
        ///</summary>
        public float RotateAngle
        {
            get { return pAngle; }
            set { pAngle = value; }
        }

        ///<summary>
        ///プレビュー(データ作成、貼付)時のスケール
        ///</summary>
        public float DrawScale
        {
            get { return pScale; }
            set { pScale = value; }
        }

        ///<summary>
        ///印字開始丁番と印字終了丁番をバーコードの前後につけます
        ///</summary>
        public bool DispStartStopCode
        {
            get { return pDispStartStopCode; }
            set { pDispStartStopCode = value; }
        }

        ///<summary>
        ///印字のバーをちょうせい
        ///</summary>
        public int KuroBarChousei
        {
            get { return pKuroBarChousei; }
            set { pKuroBarChousei = value; }
        }

        ///<summary>
        ///印字のバーをちょうせい
        ///</summary>
        public int ShiroBarChousei
        {
            get { return pShiroBarChousei; }
            set { pShiroBarChousei = value; }
        }

        /// <summary>
        /// JAN8を描画する
        /// </summary>
        public void Draw(String code)
        {
            //印字を開始するＸ座標
            pX = cm.CmTo(GraphicsUnit.Millimeter, 5f);
            //印字を開始するＹ座標
            pY = cm.CmTo(GraphicsUnit.Millimeter, 5f);
            //印字するデータ
            pCode = code;
            //印字する幅
            pWidth = cm.CmTo(GraphicsUnit.Millimeter, pCode.Length);
            //印字する高さ
            pHeight = cm.CmTo(GraphicsUnit.Millimeter, 1.5f);

            if (pCode == null) return;

            // An empty code, or a height or width that is zero or negative, ends the call with no
            // output and no exception.
            if (pCode == "") return;
            if (pHeight <= 0)   return;
            if (pWidth  <= 0)   return;

            // Format errors are raised only inside pDraw, as errJAN8BadChar, errJAN8CheckDigit or
            // errJAN8BadLen.
            pDraw(pOutput);
        }

        /// <summary>
        /// JAN8を描画する
        /// </summary>
        public void Draw(String code, float x, float y, float width, float height)
        {
            //印字を開始するＸ座標
            pX = x;
            //印字を開始するＹ座標
            pY = y;
            //印字するデータ
            pCode = code;
            //印字する幅
            pWidth = width;
            //印字する高さ
            pHeight = height;

            // The same early exits as Draw(code) apply; width and height are millimetres, and
            // width is the target that the module width is fitted to.
            if (pCode == null) return;

            if (pCode == "") return;
            if (pHeight <= 0)   return;
            if (pWidth  <= 0)   return;

            pDraw(pOutput);
        }

        /// <summary>
        /// JAN8を描画する
        /// </summary>
        public void DrawDirect(String code, float x, float y, float width, float height)
        {
        }

        /// <summary>
        /// JAN8を細かい描画をして描画する
        /// </summary>
        public void DrawDelicate(String code, float x, float y, float minLineWidth, float height)
        {
            pX = x;                //印字を開始するＸ座標
            pY = y;                //印字を開始するＹ座標
            pCode = code;                //印字するデータ
            pMinLineWidth = minLineWidth;    //印字するモジュールの最小サイズ
            pHeight = height;
            

            // This path needs the Graphics constructor, because with no pG it returns silently; it
            // checks minLineWidth instead of a width.
            if (pG == null) return;
            if (pCode == null) return;
            if (pCode == "") return;
            if (pHeight <= 0) return;
            if (pMinLineWidth <= 0) return;

            pDrawDelicate();
        }

        /// <summary>
        /// JAN8を細かい描画をして描画します
        /// </summary>
        private void pDrawDelicate()
        {
        }

        /// <summary>
        /// JAN8を描画する
        /// </summary>
        private void pDraw(PmSvgOutput output)
        {
            // long.Parse serves only as a format check: its value is discarded, and any parse
            // failure, such as letters or a string too long for a long, is rethrown as
            // errJAN8BadChar.
            try
            {
                long.Parse(this.pCode);
            }
            catch
            {
                throw new errJAN8BadChar();
            }

            CheckDigit cd = new CheckDigit();

            string code;
            //７桁の場合はチェックデジットを追加する
            if (pCode.Length == 8)
            {
                // An 8-digit code must already end with the digit that Modulus10W3 returns for its
                // first seven; otherwise errJAN8CheckDigit is thrown.
                if (pCode.Substring(7, 1) != cd.Modulus10W3(pCode.Substring(0, 7)))
                {
                    throw new errJAN8CheckDigit();
                }
                code = pCode;
            }
            else if (pCode.Length == 7)
            {
                // Seven digits get the computed digit appended, so code has exactly eight
                // characters from here on.
                code = pCode + cd.Modulus10W3(pCode.Substring(0, 7));
            }
            //７か８桁以外はエラー
            else
            {
                // Any other length is rejected, including 12 or 13 digits.
                throw new errJAN8BadLen();
            }

            //左側データの取り出し
            string codeL = code.Substring(0, 4);
            //右側データの取り出し
            string codeR = code.Substring(4, 4);

            //線のモジュールの取り込み
            float S1 = pMinLineWidth + KuroBarChousei;
            // These widths and lSize are recomputed at the top of each pass, so the module size
            // finally used depends on pWidth, not on pMinLineWidth on entry.
            float B2 = (pMinLineWidth * 2.5f) + KuroBarChousei;
            float S2 = pMinLineWidth + ShiroBarChousei;
            float B1 = (pMinLineWidth * 2.5f) + ShiroBarChousei;

                if (pMinLineWidth % 2 != 0) {
                    B2 = (pMinLineWidth * 3) + KuroBarChousei;
                    B1 = (pMinLineWidth * 3) + ShiroBarChousei;
                }

            // The layout below advances by lSize[0] for a dark module, drawing that many 1 px
            // lines, and by lSize[2] for a light one.
            float[] lSize = { S1, B2, S2, B1 };    //モジュールの配列化（白、黒、白、黒）

            // Running horizontal offset in px relative to pX; each pass resets it to 0.
            float ox = pX;                //モジュールの印字位置計算用Ｘ座標

            //左・中央・右
            int[] cLeft = { 13, 25, 19, 61, 35, 49, 47, 59, 55, 11 };    //左側の表示
            // cLeft and cRight hold the standard EAN/JAN 7-module digit patterns for the left half
            // (set A) and the right half (set C), read from bit 0x40 as the leftmost module, with
            // 1 meaning dark. Left digit 0 is 13 = 0001101: three light, two dark, one light, one
            // dark.
            int[] cRight = { 114, 102, 108, 66, 92, 78, 80, 68, 72, 116 };    //右側の表示

            float whiteLineadj;
            //テキストを等間隔にする場合、白線を印字をしない
            if (pKintou == false) {
                // Outside equal-spacing mode, guard bars end 1.5 mm below the data bars, level
                // with the digit text under each half.
                whiteLineadj = 1.5f;
            } else {
                whiteLineadj = 0;
            }

            float taiouHt;
            // Text baseline in mm, below the bars by 0.04 plus the font size taken as points and
            // converted to mm, less 0.064 per size unit. With the default 9 pt font that is 0.04 +
            // 3.175 - 0.576 = 2.639 mm under pY + pHeight.
            taiouHt = pY + pHeight + 0.04f + pFont.Size / 72.0f * 25.4f - pFont.Size * 0.032f * 2;

            // Pass 0 lays out the whole symbol with a 1 px module and writes nothing, leaving ox
            // as the total width. Pass 1 repeats the same walk at the fitted width and writes
            // elements, so both passes must keep identical advances.
            for (int sr = 0; sr < 2; sr++) {
                //１週目はバーと文字の配置の計算
                //２週目に描画
                if (sr == 0) {
                    pMinLineWidth = 1;
                }

                S1 = pMinLineWidth + KuroBarChousei;
                B2 = (pMinLineWidth * 2.5f) + KuroBarChousei;
                S2 = pMinLineWidth + ShiroBarChousei;
                B1 = (pMinLineWidth * 2.5f) + ShiroBarChousei;

                if (pMinLineWidth % 2 != 0) {
                    B2 = (pMinLineWidth * 3) + KuroBarChousei;
                    B1 = (pMinLineWidth * 3) + ShiroBarChousei;
                }

                lSize[0] = S1;
                lSize[1] = B2;
                lSize[2] = S2;
                lSize[3] = B1;


                // Each pass starts at pX; all positions in the pass are offsets from it.
                ox = 0;

                //左ガード部分の印字
                for (int IntGurd = 0; IntGurd < 3; IntGurd++) {

                    // The left guard is dark, light, dark. Even steps advance by lSize[0] (and
                    // draw in pass 1); the odd step only advances by lSize[2]. With no adjustments
                    // this takes 3 modules.
                    int i = 0;
                    int j = 2;

                    //左マージン比部分白を表示
                    if (sr > 0) //１週目は表示計算なので
                    {

                        //左マージン部分白を表示
                        if ((IntGurd % 2) == 0) {
                            // Each dark module becomes lSize[0] adjacent vertical 1 px lines from
                            // pY to pY + pHeight + whiteLineadj mm. A zero or negative lSize[0]
                            // draws none, but ox still moves.
                            for (int k = 0; k < lSize[i]; k++) {
                                output.WriteStartElement(PmSvgNode.Line);
                                output.WriteAttribute(PmSvgAttr.StartX, Convert.ToString(pX / 25.4 * 96 + ox + k, CultureInfo.InvariantCulture) + "px");
                                output.WriteAttribute(PmSvgAttr.StartY, Convert.ToString(pY, CultureInfo.InvariantCulture) + "mm");
                                output.WriteAttribute(PmSvgAttr.EndX, Convert.ToString(pX / 25.4 * 96 + ox + k, CultureInfo.InvariantCulture) + "px");
                                output.WriteAttribute(PmSvgAttr.EndY, Convert.ToString(pY + pHeight + whiteLineadj, CultureInfo.InvariantCulture) + "mm");
                                output.WriteAttribute(PmSvgAttr.Color, "black");
                                output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                                output.WriteEndElement();
                            }
                        }

                    }

                    //左図形部分の印字
                    //iは、奇数の時は白、偶数の時黒
                    //jは、奇数の時白、偶数の時白
                    if ((IntGurd % 2) == 0) {
                        ox += lSize[i];
                    } else {
                        ox += lSize[j];
                    }
                }
                
                //左側データの印字
                for (int k = 0; k < codeL.Length; k++) {

                    //文字表示
                    if ((sr > 0) && pTw && pKintou == false) {
                        // Outside equal-spacing mode, each digit's text starts at the left edge of
                        // its 7-module pattern, before ox advances over it.
                        output.WriteStartElement(PmSvgNode.Text);
                        output.WriteAttribute(PmSvgAttr.Y, Convert.ToString(taiouHt) + "mm");
                        output.WriteAttribute(PmSvgAttr.X, Convert.ToString(pX / 25.4 * 96 + ox) + "px");
                        // The family name is looked up for language identifier 1033 rather than
                        // the current UI language.
                        output.WriteAttribute(PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
                        output.WriteAttribute(PmSvgAttr.FontSize, Convert.ToString(pFont.Size) + "pt");
                        // Bold text gets Color plus a Bold value of 70; other text gets PaintColor
                        // instead.
                        if (pFont.Bold) {
                            output.WriteAttribute(PmSvgAttr.Color, "black");
                            output.WriteAttribute(PmSvgAttr.Bold, "70");
                        }
                        else {
                            output.WriteAttribute(PmSvgAttr.PaintColor, "black");
                        }

                        if (pFont.Italic) {
                            output.WriteAttribute(PmSvgAttr.Italic, "italic");
                        }

                        // Strikeout and underline together go into a single Strikeout value;
                        // underline alone uses the Underline attribute.
                        if (pFont.Strikeout) {
                            if (pFont.Underline) {
                                output.WriteAttribute(PmSvgAttr.Strikeout, "line-through underLine");
                            }
                            else {
                                output.WriteAttribute(PmSvgAttr.Strikeout, "line-through");
                            }
                        }
                        else if (pFont.Underline) {
                            output.WriteAttribute(PmSvgAttr.Underline, "underLine");
                        }
                        // The content is the single digit, preceded by a literal '>' written here
                        // and closed with the Text-specific WriteEndElement overload.
                        output.Write(">");
                        output.Write(codeL.Substring(k, 1));
                        output.WriteEndElement(PmSvgNode.Text);
                    }

                    //黒いバーの印字
                    //バーコードの黒を表示
                    int tmp = int.Parse(codeL.Substring(k, 1));
                    // j >> i walks 0x40 down to 0x01, testing bits from the leftmost module. For
                    // left digit 1, 25 = 0011001 gives light, light, dark, dark, light, light,
                    // dark.
                    int j = 0x40;
                    for (int i = 0; i < 7; i++) {
                        // Bars are drawn only in pass 1, but the advance below runs in both
                        // passes.
                        if (sr > 0 && (cLeft[tmp] & (j >> i)) != 0) {
                            for (int l = 0; l < lSize[0]; l++) {
                                output.WriteStartElement(PmSvgNode.Line);
                                output.WriteAttribute(PmSvgAttr.StartX, Convert.ToString(pX / 25.4 * 96 + ox + l) + "px");
                                output.WriteAttribute(PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                                output.WriteAttribute(PmSvgAttr.EndX, Convert.ToString(pX / 25.4 * 96 + ox + l) + "px");
                                output.WriteAttribute(PmSvgAttr.EndY, Convert.ToString(pY + pHeight) + "mm");
                                output.WriteAttribute(PmSvgAttr.Color, "black");
                                output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                                output.WriteEndElement();
                            }
                        }
                        //青線を書いていない時はOxが進まないので
                        //OxをSizeLine[0],[2]分増加させています。
                        if ((cLeft[tmp] & (j >> i)) != 0) {
                            // Advancing on every bit, drawn or not, keeps pass 0's measured width
                            // equal to pass 1's layout.
                            ox += lSize[0];
                        } else {
                            ox += lSize[2];
                        }
                    }
                }
                    
                //中線部分の印字
                for (int h = 0; h < 5; h++) {

                    // The centre guard is light, dark, light, dark, light. Odd h draws and
                    // advances by lSize[0]; even h advances by lSize[2]. That makes 5 modules with
                    // no adjustments.
                    int i = 0;
                    int j = 2;

                    //中ガード部分白を表示
                    if ((sr > 0) && ((h % 2) != 0)) {
                        for (int k = 0; k < lSize[i]; k++) {
                            output.WriteStartElement(PmSvgNode.Line);
                            output.WriteAttribute(PmSvgAttr.StartX, Convert.ToString(pX / 25.4 * 96 + ox + k) + "px");
                            output.WriteAttribute(PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                            output.WriteAttribute(PmSvgAttr.EndX, Convert.ToString(pX / 25.4 * 96 + ox + k) + "px");
                            output.WriteAttribute(PmSvgAttr.EndY, Convert.ToString(pY + pHeight + whiteLineadj) + "mm");
                            output.WriteAttribute(PmSvgAttr.Color, "black");
                            output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                            output.WriteEndElement();
                        }
                    }

                    //iは、奇数の時は白、偶数の時黒
                    //jは、奇数の時白、偶数の時白
                    if ((h % 2) != 0) {
                        ox += lSize[i];
                    } else {
                        ox += lSize[j];
                    }
                }

                //右側文字列の印字
                for (int k = 0; k < codeR.Length; k++) {
                    //文字表示
                    if ((sr > 0) && pTw && pKintou == false) {
                        // Right-half digits use the same text attributes as the left half and are
                        // placed at the start of each right pattern.
                        output.WriteStartElement(PmSvgNode.Text);
                        output.WriteAttribute(PmSvgAttr.Y, Convert.ToString(taiouHt) + "mm");
                        output.WriteAttribute(PmSvgAttr.X, Convert.ToString(pX / 25.4 * 96 + ox) + "px");
                        output.WriteAttribute(PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
                        output.WriteAttribute(PmSvgAttr.FontSize, Convert.ToString(pFont.Size) + "pt");
                        if (pFont.Bold) {
                            output.WriteAttribute(PmSvgAttr.Color, "black");
                            output.WriteAttribute(PmSvgAttr.Bold, "70");
                        }
                        else {
                            output.WriteAttribute(PmSvgAttr.PaintColor, "black");
                        }

                        if (pFont.Italic) {
                            output.WriteAttribute(PmSvgAttr.Italic, "italic");
                        }

                        if (pFont.Strikeout) {
                            if (pFont.Underline) {
                                output.WriteAttribute(PmSvgAttr.Strikeout, "line-through underLine");
                            }
                            else {
                                output.WriteAttribute(PmSvgAttr.Strikeout, "line-through");
                            }
                        }
                        else if (pFont.Underline) {
                            output.WriteAttribute(PmSvgAttr.Underline, "underLine");
                        }
                        output.Write(">");
                        output.Write(codeR.Substring(k, 1));
                        output.WriteEndElement(PmSvgNode.Text);
                    }

                    //右バーコードの印字
                    //バーコードの黒を表示
                    int tmp = int.Parse(codeR.Substring(k, 1));
                    // Each cRight entry is the 7-bit complement of the matching cLeft entry (each
                    // pair sums to 127); for example, digit 0 is 114 = 1110010.
                    int j = 0x40;
                    for (int i = 0; i < 7; i++) {
                        if (sr > 0 && (cRight[tmp] & (j >> i)) != 0) {
                            for (int l = 0; l < lSize[0]; l++) {
                                output.WriteStartElement(PmSvgNode.Line);
                                output.WriteAttribute(PmSvgAttr.StartX, Convert.ToString(pX / 25.4 * 96 + ox + l) + "px");
                                output.WriteAttribute(PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                                output.WriteAttribute(PmSvgAttr.EndX, Convert.ToString(pX / 25.4 * 96 + ox + l) + "px");
                                output.WriteAttribute(PmSvgAttr.EndY, Convert.ToString(pY + pHeight) + "mm");
                                output.WriteAttribute(PmSvgAttr.Color, "black");
                                output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                                output.WriteEndElement();
                            }
                        }
                        //青線を書いていない時はOxが進まないので
                        //OxをSizeLine[0],[2]分増加させています。
                        if ((cRight[tmp] & (j >> i)) != 0) {
                            // Same unconditional advance as the left half, for the same reason.
                            ox += lSize[0];
                        } else {
                            ox += lSize[2];
                        }
                    }

                }

                //右ガード部分の印字
                for (int h = 0; h < 3; h++) {

                    // The right guard mirrors the left one: dark, light, dark. After it, ox is the
                    // full symbol width in px: 67 modules plus any per-module adjustments.
                    int i = 0;
                    int j = 2;

                    //右マージン比部分白を表示
                    if ((sr > 0) && ((h % 2) == 0)) {
                        for (int k = 0; k < lSize[i]; k++) {
                            output.WriteStartElement(PmSvgNode.Line);
                            output.WriteAttribute(PmSvgAttr.StartX, Convert.ToString(pX / 25.4 * 96 + ox + k) + "px");
                            output.WriteAttribute(PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                            output.WriteAttribute(PmSvgAttr.EndX, Convert.ToString(pX / 25.4 * 96 + ox + k) + "px");
                            output.WriteAttribute(PmSvgAttr.EndY, Convert.ToString(pY + pHeight + whiteLineadj) + "mm");
                            output.WriteAttribute(PmSvgAttr.Color, "black");
                            output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                            output.WriteEndElement();
                        }
                    }

                    //右図形部分の印字
                    //iは、奇数の時は白、偶数の時黒
                    //jは、奇数の時白、偶数の時黒
                    if ((h % 2) == 0) {
                        ox += lSize[i];
                    } else {
                        ox += lSize[j];
                    }
                }

                //テキストを旺子のバーコード長を使い印字する
                if (sr > 0 && pTw && pKintou) {
                    // Equal-spacing step in px: the total width, less the font size converted from
                    // points to px at 96 per inch, less 3.780, shared over the 7 gaps between 8
                    // digits. With ox = 134 and a 9 pt font: (134 - 12 - 3.78) / 7 ≈ 16.89 px.
                    float o = (float)((ox - (pFont.SizeInPoints / 72.0f * 96.0f) - 3.780f) / (code.Length - 1));
                    for (int k = 0; k < code.Length; k++) {
                        output.WriteStartElement(PmSvgNode.Text);
                        output.WriteAttribute(PmSvgAttr.Y, Convert.ToString(taiouHt) + "mm");
                        // Digit k sits at pX in px plus 1.89 plus k steps, so the eighth digit
                        // starts 7 steps to the right of the first.
                        output.WriteAttribute(PmSvgAttr.X, Convert.ToString(pX / 25.4 * 96 + k * o + 1.89f) + "px");
                        output.WriteAttribute(PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
                        output.WriteAttribute(PmSvgAttr.FontSize, Convert.ToString(pFont.Size) + "pt");
                        if (pFont.Bold) {
                            output.WriteAttribute(PmSvgAttr.Color, "black");
                            output.WriteAttribute(PmSvgAttr.Bold, "70");
                        }
                        else {
                            output.WriteAttribute(PmSvgAttr.PaintColor, "black");
                        }

                        if (pFont.Italic) {
                            output.WriteAttribute(PmSvgAttr.Italic, "italic");
                        }

                        if (pFont.Strikeout) {
                            if (pFont.Underline) {
                                output.WriteAttribute(PmSvgAttr.Strikeout, "line-through underLine");
                            }
                            else {
                                output.WriteAttribute(PmSvgAttr.Strikeout, "line-through");
                            }
                        }
                        else if (pFont.Underline) {
                            output.WriteAttribute(PmSvgAttr.Underline, "underLine");
                        }
                        output.Write(">");
                        output.Write(code.Substring(k, 1));
                        output.WriteEndElement(PmSvgNode.Text);
                    }
                }

                //１週目なら計算してモジュールのサイズを出す
                if (sr == 0) {
                    // Fitted module width = pWidth converted to px, divided by the pass-0 total,
                    // truncated toward zero. For example, 40 mm is 151.18 px, and 151.18 / 67 =
                    // 2.26 gives 2 and a 134 px symbol; 30 mm gives 1.69, truncated to 1.
                    pMinLineWidth = (int)(pWidth / 25.4 * 96 / ox);

                    // A zero result is raised to 1, so a narrow request renders wider than pWidth:
                    // 10 mm (37.8 px) still yields a 67 px symbol.
                    if (pMinLineWidth == 0) {
                        pMinLineWidth = 1;
                    }
                }
            }

        }

        /// <summary>
        /// pDraw's conversions use a fixed 96 px per inch and do not read this property.
        /// </summary>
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
