/*
 * Renders a Code 93 barcode as SVG elements through a PmSvgOutput. The Draw overloads store
 * position, size and code in fields, and pDraw writes the start pattern, one six-digit width
 * pattern per character of the uppercased code, two check characters and the stop pattern. Each
 * pattern digit multiplies the narrow width: even positions are black bars, drawn as one 1-pixel
 * vertical line per pixel column, and odd positions are white spaces that only advance the x
 * position. pDraw makes two passes: the first writes nothing and measures the layout at narrow
 * width 1 with no adjustments, then fits an integer narrow width to the requested width; the
 * second writes the bars and, when TextWrite is on, the code's characters below them.
 */
using System;
using System.Windows;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Shapes;
using Pelrira.BarCode;

namespace Pelrira.Reports
{
    /// <summary>
    /// Code93のバーコードをSVGに出力するクラスです。
    /// </summary>
    internal class Code93Svg : IBarCode
    {
        /// <summary>
        /// Passed to FontFamily.GetName so the written font-family is the family's US English name.
        /// </summary>
        private const int wLCID_US = 1033;

        /// <summary>
        /// Narrow width in pixels that every pattern digit multiplies; pDraw sets it to 1 for
        /// measuring and then to the value fitted to pWidth.
        /// </summary>
        private float  pMinLineWidth = 2;   
        /// <summary>
        /// Checked only by DrawDelicate; pDraw does not read it.
        /// </summary>
        private Graphics pG = null;
        private String pCode = "";
        /// <summary>
        /// Position in millimetres: pY is written with an mm suffix, and pX is converted to pixels
        /// as pX / 25.4 * 96.
        /// </summary>
        private float pX = 0;
        private float pY = 0;
        private bool pTw = true;
        /// <summary>
        /// Requested width in millimetres, used only to fit the narrow width after the measuring
        /// pass.
        /// </summary>
        private float pWidth;
        private float pHeight;
        private float pScale = 1;
        /// <summary>
        /// false writes each character at the start of its own pattern; true spreads the characters
        /// evenly over the whole measured width, which includes the start, check and stop patterns.
        /// </summary>
        private bool pKintou = false;
        private float pAngle = 0;
        private Common cm = new Common();
        private bool pDispStartStopCode;
        private Font pFont = new Font("Arial", 9);
        /// <summary>
        /// Pixel adjustments added to the narrow bar and space widths on the drawing pass only.
        /// Each pattern digit multiplies the adjusted width, so an adjustment of 1 on a digit 3
        /// adds 3 pixels.
        /// </summary>
        private float pKuroBarChousei;
        private float pShiroBarChousei;
        /// <summary>
        /// Target of all SVG writes; stays null when the Graphics constructor was used.
        /// </summary>
        private PmSvgOutput pOutput = null;

        /// <summary>
        /// バーコードを描画するグラフィックを指定するコンストラクター
        /// </summary>
        /// <param name="g"></param>
        public Code93Svg(Graphics g)
        {
            this.pG = g;
        }

        /// <summary>
        /// バーコードを描画するグラフィックを指定するコンストラクター
        /// </summary>
        /// <param name="output">バーコードを書き込むSVGの出力オブジェクト</param>
        public Code93Svg(PmSvgOutput output)
        {
            this.pOutput = output;
        }

        /// <summary>
        /// true: バーコードの下に文字を表示する(既定値). false:表示しない
        /// </summary>
        public bool TextWrite
        {
            get { return this.pTw; }
            set { this.pTw = value; }
        }

        /// <summary>
        /// true: 文字と文字の間を等間隔にする. false: しない(既定値)
        /// </summary>
        public bool TextKintou
        {
            get { return pKintou; }
            set { pKintou = value; }
        }

        /// <summary>
        ///  バーコードの下に表示する文字に使用するフォントを指定する。(既定値は新規のArial,9ポイント)
        /// </summary>
        public Font TextFont
        {
            // pDraw reads Size for the baseline and font-size attribute, SizeInPoints for even
            // spacing, the family name and the style flags.
            get { return pFont; }
            set { pFont = value; }
        }

        /// <summary>
        /// 作成するバーコードの回転角度を指定する。
        /// </summary>
        public float RotateAngle
        {
            get { return pAngle; }
            set { pAngle = value; }
        }

        /// <summary>
        /// 作成するバーコードの拡大/縮小をガジェットの指定した値をもとに指定する。
        /// </summary>
        public float DrawScale
        {
            get { return this.pScale; }
            set { this.pScale = value; }
        }

        /// <summary>
        /// true: スタートコードとストップコードを表示する. false:しない (既定値)
        /// </summary>
        public bool DispStartStopCode
        {
            get { return pDispStartStopCode; }
            set { pDispStartStopCode = value; }
        }
        /// <summary>
        /// k - 黒バーの太さ + word(ドット)
        /// </summary>
       public float KuroBarChousei
        {
            // Applied on the drawing pass only. The measuring pass ignores it, so the fitted
            // narrow width does not account for it, and a positive value can make the barcode
            // wider than pWidth.
            get { return pKuroBarChousei; }
            set { pKuroBarChousei = value; }
        }

        /// <summary>
        /// k - 白バーの太さ + word(ドット)
        /// </summary>
        public float ShiroBarChousei
        {
            // Same as the black adjustment but for white spaces; this layout has no separate gap
            // between characters for it to widen.
            get { return pShiroBarChousei; }
            set { pShiroBarChousei = value; }
        }

        /// <summary>
        /// Characters accepted in the code, 47 in all. A character's index here selects its pattern
        /// in ptn, so the string and the table must keep the same order and length. The check
        /// characters are also looked up here.
        /// </summary>
        private string asc = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%<>?!";
        /// <summary>
        /// Six digits per entry, alternating bar and space and starting with a bar; each digit is a
        /// multiple of the narrow width, so only hBarKyori[0] and hBarKyori[2] are used with them.
        /// </summary>
        private string[] ptn = {    "131112", "111213", "111312", "111411", "121113", "121212", "121311", "111114",
                    "131211", "141111", "211113", "211212", "211311", "221112", "221211", "231111",
                    "112113", "112212", "112311", "122112", "132111", "111123", "111222", "111321",
                    "121122", "131121", "212112", "212211", "211122", "211221", "221121", "222111",
                    "112122", "112221", "122121", "123111", "121131", "311112", "311211", "321111",
                    "112131", "113121", "211131", "121221", "312111", "311121",  "122211"};         

        /// <summary>
        /// Start pattern of six elements, read like the ptn entries.
        /// </summary>
        private String ptnStart = "111141";
        /// <summary>
        /// Stop pattern of seven elements, so it begins and ends with a bar.
        /// </summary>
        private String ptnStop = "1111411";

       /// <summary>
        /// バーコードを描画します。
        /// </summary>
        /// <param name="code">バーコードにしたい数値の文字列</param>
       public void Draw(String code)
        {
            // Defaults are 5 cm from the left and top, 1 cm per character and 1.5 cm tall, each
            // converted to the millimetres that the SVG is written in.
            pX = cm.CmTo(GraphicsUnit.Millimeter, 5);
            pY = cm.CmTo(GraphicsUnit.Millimeter, 5);
            pCode = code;
            // The start, stop and check patterns are not counted in this default width.
            pWidth = cm.CmTo(GraphicsUnit.Millimeter, pCode.Length);
            pHeight = cm.CmTo(GraphicsUnit.Millimeter,1.5f);

            // An instance made from a Graphics has no SVG output and returns here. The
            // five-argument Draw has no such check.
            if ( this.pOutput == null) return;
            if ( pCode == null) return;
            if ( pCode == "") return;
            if ( pHeight <= 0 ) return;
            if ( pWidth <= 0 ) return;

            pDraw(pOutput);

        }

       /// <summary>
       /// バーコードを描画します。
       /// </summary>
       /// <param name="code">バーコードにしたい数値の文字列</param>
       /// <param name="x">バーが描かれるスタート位置の x 座標。</param>
       /// <param name="y">バーが描かれるスタート位置の y 座標。</param>
       /// <param name="width">描かれたバーの全長。</param>
       /// <param name="height">描かれたバーの全高。</param>
       public void Draw( String code, float x, float y, float width, float height)
        {
            // All values are in millimetres; they go into fields because pDraw reads the fields.
            this.pX = x;
            this.pY = y;
            this.pCode = code;
            this.pWidth = width;
            this.pHeight = height;

            if ( pCode == null) return;
            if ( pCode == "") return;
            if ( pHeight <= 0 ) return;
            if ( pWidth <= 0 ) return;

            pDraw(pOutput);
        }

        /// <summary>
        /// Top-Leftとされた位置から指定した幅と高さでバーコードを描きます。
        /// 
        /// </summary>
        /// <param name="code">バーコードにしたい数値の文字列</param>
        /// <param name="x">x バーコードの Top-Left のX座標。</param>
        /// <param name="y">y バーコードの Top-Left のY座標。</param>
        /// <param name="width">描かれたバーの全長。</param>
        /// <param name="height">描かれたバーの全高。</param>
         public void DrawDirect(String code, float x, float y, float width, float height)
        {

        }

        /// <summary>
        /// バーコードを描画します。
        /// </summary>
        /// <param name="code">バーコードにしたい数値の文字列</param>
        /// <param name="x">バーが描かれるスタート位置の x 座標。</param>
        /// <param name="y">バーが描かれるスタート位置の y 座標。</param>
        /// <param name="minLineWidth">バーの最小太さ。</param>
        /// <param name="height">描かれるバーの全高。</param>
        public void DrawDelicate(String code, float x, float y, 
                                            float minLineWidth, float height)
        {
            this.pX = x;
            this.pY = y;
            this.pCode = code;
            this.pMinLineWidth = minLineWidth;
            this.pHeight = height;

            // Requires the Graphics constructor and a positive minLineWidth.
            if ( this.pG == null) return;
            if ( pCode == null) return;
            if ( pCode == "") return;
            if ( pHeight <= 0 ) return;
            if ( pMinLineWidth <= 0 ) return;

            pDrawDelicate();
        }

        private void pDrawDelicate()
        {
        }

        private void pDraw(PmSvgOutput output)
        {
            // No delimiter characters are added; the start and stop come from ptnStart and
            // ptnStop, and every character of the code is a text position.
            String wcode = pCode.ToUpper();
            float wBN1 = pMinLineWidth + pKuroBarChousei; // 黒バーの太さ
            float wBN2 = (pMinLineWidth * 2.5f) + pKuroBarChousei; // 黒バーの太さ
            float wWN1 = pMinLineWidth + pShiroBarChousei; // 白バーの太さ
            float wWN2 = (pMinLineWidth * 2.5f) + pShiroBarChousei; // 白バーの太さ

            // Even narrow widths give wide values 2.5 times as wide, others 3 times; the arrays
            // are refilled on each pass below.
            if (pMinLineWidth % 2 != 0)
            {
                wBN2 = pMinLineWidth * 3 + pKuroBarChousei;
                wWN2 = pMinLineWidth * 3 + pShiroBarChousei;
            }
            float[] hBarKyori = { wBN1, wBN2, wWN1, wWN2 };

            int pMojiNo = 0;
            int mojiNo2 = wcode.Length;

            // Text baseline in millimetres below the bars; for the default 9-point font this is
            // 0.04 + 3.175 − 0.576 = 2.639 mm below pY + pHeight.
            float wY = pY + pHeight + 0.04f + (pFont.Size / 72f * 25.4f) - (pFont.Size * 0.032f * 2);

            // バーコードとテキスト文字の二回に分けて書く。
            for (int j = 0; j < 2; j++)
            {
                if (j == 0)
                    pMinLineWidth = 1;

                // Pass 0 uses bare unit widths without the adjustment fields, so measuring is
                // independent of KuroBarChousei and ShiroBarChousei.
                if (j == 0)
                {
                    wBN1 = 1; // 黒バーの太さ
                    wWN1 = 1; // 白バーの太さ
                    wBN2 = (1 * 2.5f); // 黒バーの太さ
                    wWN2 = (1 * 2.5f); // 白バーの太さ
                    if (pMinLineWidth % 2 != 0)
                    {
                        wBN2 = 1 * 3;
                        wWN2 = 1 * 3;
                    }
                }
                else
                {
                    // Pass 1 uses the fitted width plus the adjustments.
                    wBN1 = pMinLineWidth + pKuroBarChousei; // 黒バーの太さ
                    wBN2 = (pMinLineWidth * 2.5f) + pKuroBarChousei; // 黒バーの太さ
                    wWN1 = pMinLineWidth + pShiroBarChousei; // 白バーの太さ
                    wWN2 = (pMinLineWidth * 2.5f) + pShiroBarChousei; // 白バーの太さ

                    if (pMinLineWidth % 2 != 0)
                    {
                        wBN2 = pMinLineWidth * 3 + pKuroBarChousei;
                        wWN2 = pMinLineWidth * 3 + pShiroBarChousei;
                    }
                }

                hBarKyori[0] = wBN1;
                hBarKyori[1] = wBN2;
                hBarKyori[2] = wWN1;
                hBarKyori[3] = wWN2;

                float wLeft = 0;
                int wId = 0;
                int wId2 = 0;

                // 最初の文字のパターンを描く
                for (int i = 0; i < 6; i++)
                {
                    // Each digit is parsed as the multiplier for the current element: with a
                    // fitted narrow width of 2, a digit 4 gives an 8-pixel bar drawn as 8
                    // one-pixel lines.
                    int wPtn = int.Parse(ptnStart.Substring(i, 1));
                    // Even positions are bars, drawn only on pass 1; odd positions are spaces,
                    // which only move wLeft.
                    if (i % 2 == 0)
                    {
                        if (j > 0)
                        {
                            // バーの上線を引く
                            // バーの太さを変更します。
                            for (int bh = 0; bh < hBarKyori[0] * wPtn; bh++)
                            {
                                output.WriteStartElement(PmSvgNode.Line);
                                // x is converted from millimetres to pixels, y stays in
                                // millimetres, and each line spans the full bar height.
                                output.WriteAttribute(PmSvgAttr.StartX, Convert.ToString(((pX / 25.4) * 96) + wLeft + bh) + "px");
                                output.WriteAttribute(PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                                output.WriteAttribute(PmSvgAttr.EndX, Convert.ToString(((pX / 25.4) * 96) + wLeft + bh) + "px");
                                output.WriteAttribute(PmSvgAttr.EndY, Convert.ToString(pY + pHeight) + "mm");
                                output.WriteAttribute(PmSvgAttr.Color, "black");
                                output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                                output.WriteEndElement(null);
                            }
                        }
                        // wLeft advances on both passes, so after pass 0 it holds the full width
                        // at unit narrow width.
                        wLeft = wLeft + (hBarKyori[0] * wPtn); // 黒バーの太さ
                        wId = wId + wPtn;
                    }
                    else
                    {
                        wLeft = wLeft + (hBarKyori[2] * wPtn); // 白バーの太さ
                        wId2 = wId2 + wPtn;
                    }
                }

                // バーコードの文字集合のぬり潰し
                for (int i = 0; i < wcode.Length; i++)
                {
                    // Per-character text is written on pass 1 at the x where that character's
                    // pattern begins, which is after the start pattern.
                    if (j > 0 &&  this.pTw == true && this.pKintou == false && i >= pMojiNo && i < mojiNo2)
                    {
                        output.WriteStartElement(PmSvgNode.Text);
                        // テキストのY座標(ミリメートル)
                        output.WriteAttribute(PmSvgAttr.Y, Convert.ToString(wY) + "mm");
                        // このグループはバーコード下のテキスト文字を１文字づつ書き込む場合の間隔をミリメートル＝＞ピクセル変換しています。
                        output.WriteAttribute(PmSvgAttr.X, Convert.ToString(((pX / 25.4) * 96) + wLeft) + "px");
                        // フォントの名前
                        output.WriteAttribute(PmSvgAttr.FontName, pFont.FontFamily.GetName(wLCID_US));
                        // フォントのサイズ
                        output.WriteAttribute(PmSvgAttr.FontSize, Convert.ToString(pFont.Size) + "pt");
                        // Bold text gets Color plus a Bold weight; other text gets PaintColor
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

                        // Strikeout together with underline goes into one combined Strikeout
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
                        else
                        {
                            if (pFont.Underline)
                            {
                                output.WriteAttribute(PmSvgAttr.Underline, "underLine");
                            }
                        }

                        // Attributes follow WriteStartElement, so the start tag is closed here
                        // before the character is written as content.
                        output.Write(">");
                        output.Write(wcode.Substring(i, 1));
                        output.WriteEndElement(PmSvgNode.Text);
                    }

                    // Lowercase letters are already uppercased; any other character outside asc
                    // throws. Pass 0 writes nothing, so the exception comes before any element is
                    // output.
                    String moji = wcode.Substring(i, 1);
                    int moji_n = asc.IndexOf(moji);
                    if (moji_n == -1)
                    {
                        throw new errCode93BadChar(moji);
                    }

                    // 93バーコードのバーの幅組み合わせを計算する。
                    for (int k = 0; k < 6; k++)
                    {
                        // k from 0 to 5 walks the six digits: even k draws a bar of digit × narrow
                        // width, odd k skips a space of digit × narrow width.
                        int wPtn = int.Parse(ptn[moji_n].Substring(k, 1));

                       if (k % 2 == 0)
                        {
                            if (j > 0)
                            {
                                for (int bh = 0; bh < hBarKyori[0] * wPtn; bh++)
                                {
                                    output.WriteStartElement(PmSvgNode.Line);
                                    output.WriteAttribute(PmSvgAttr.StartX, Convert.ToString(((pX / 25.4) * 96) + wLeft + bh) + "px");
                                    output.WriteAttribute(PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                                    output.WriteAttribute(PmSvgAttr.EndX, Convert.ToString(((pX / 25.4) * 96) + wLeft + bh) + "px");
                                    output.WriteAttribute(PmSvgAttr.EndY, Convert.ToString(pY + pHeight) + "mm");
                                    output.WriteAttribute(PmSvgAttr.Color, "black");
                                    output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                                    output.WriteEndElement(null);
                                }
                            }
                            wLeft = wLeft + (hBarKyori[0] * wPtn); // 黒バーの太さ
                            wId = wId + wPtn;
                        }
                        else
                        {
                            wLeft = wLeft + (hBarKyori[2] * wPtn); // 白バーの太さ
                            wId2 = wId2 + wPtn;
                        }
                    }
                }

                // チェックサムの計算
                CheckDigit wCd = new CheckDigit();
                // First check character: GetModulus47 over the uppercased code with 20 as its
                // second argument. Its ToString form is looked up in asc, and a result not found
                // there throws errCode93BadChar.
                String wCd1 = wCd.GetModulus47(wcode, 20).ToString();
                int pos = asc.IndexOf(wCd1);
                if (pos == -1)
                {
                    throw new errCode93BadChar(wCd1);
                }
                // Drawn with the same bar and space rules as the data characters, directly after
                // them.
                for (int k = 0; k < 6; k++)
                {
                    int wPtn = int.Parse(ptn[pos].Substring(k, 1));
                    if (k % 2 == 0)
                    {
                        if (j > 0)
                        {
                            for (int bh = 0; bh < hBarKyori[0] * wPtn; bh++)
                            {
                                output.WriteStartElement(PmSvgNode.Line);
                                output.WriteAttribute(PmSvgAttr.StartX, Convert.ToString(((pX / 25.4) * 96) + wLeft + bh) + "px");
                                output.WriteAttribute(PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                                output.WriteAttribute(PmSvgAttr.EndX, Convert.ToString(((pX / 25.4) * 96) + wLeft + bh) + "px");
                                output.WriteAttribute(PmSvgAttr.EndY, Convert.ToString(pY + pHeight) + "mm");
                                output.WriteAttribute(PmSvgAttr.Color, "black");
                                output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                                output.WriteEndElement(null);
                            }
                        }
                        wLeft = wLeft + (hBarKyori[0] * wPtn); // 黒バーの太さ
                        wId = wId + wPtn;
                    }
                    else
                    {
                        wLeft = wLeft + (hBarKyori[2] * wPtn); // 白バーの太さ
                        wId2 = wId2 + wPtn;
                    }
                }

                CheckDigit wCd2 = new CheckDigit();
                // Second check character, computed over the code with the first check character's
                // string appended, using 15 as the second argument.
                String wCd3= (wCd2.GetModulus47(wcode + wCd1, 15).ToString());
                pos = asc.IndexOf(wCd3);

                if (pos == -1)
                {
                    throw new errCode93BadChar(wCd3);
                }
                for (int k = 0; k < 6; k++)
                {
                    // Drawn right after the first check character and before the stop pattern.
                    int wPtn = int.Parse(ptn[pos].Substring(k, 1));
                    if (k % 2 == 0)
                    {
                        if (j > 0)
                        {
                           for (int bh = 0; bh < hBarKyori[0] * wPtn; bh++)
                            {
                                output.WriteStartElement(PmSvgNode.Line);
                                output.WriteAttribute(PmSvgAttr.StartX, Convert.ToString(((pX / 25.4) * 96) + wLeft + bh) + "px");
                                output.WriteAttribute(PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                                output.WriteAttribute(PmSvgAttr.EndX, Convert.ToString(((pX / 25.4) * 96) + wLeft + bh) + "px");
                                output.WriteAttribute(PmSvgAttr.EndY, Convert.ToString(pY + pHeight) + "mm");
                                output.WriteAttribute(PmSvgAttr.Color, "black");
                                output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                                output.WriteEndElement(null);
                            }
                        }
                        wLeft = wLeft + (hBarKyori[0] * wPtn); // 黒バーの太さ
                        wId = wId + wPtn;
                    }
                    else
                    {
                        wLeft = wLeft + (hBarKyori[2] * wPtn); // 白バーの太さ
                        wId2 = wId2 + wPtn;
                    }
                }

                // Stopコードの描画
                for (int i = 0; i < 7; i++)
                {
                    // Seven elements, with bars at positions 0, 2, 4 and 6, so the barcode ends on
                    // black.
                    int wPtn = int.Parse(ptnStop.Substring(i, 1));
                    if (i % 2 == 0)
                    {
                        if (j > 0)
                        {
                            // バーの上線を引く
                            // バーの太さを変更します。
                            for (int bh = 0; bh < hBarKyori[0] * wPtn; bh++)
                            {
                                output.WriteStartElement(PmSvgNode.Line);
                                output.WriteAttribute(PmSvgAttr.StartX, Convert.ToString(((pX / 25.4) * 96) + wLeft + bh) + "px");
                                output.WriteAttribute(PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                                output.WriteAttribute(PmSvgAttr.EndX, Convert.ToString(((pX / 25.4) * 96) + wLeft + bh) + "px");
                                output.WriteAttribute(PmSvgAttr.EndY, Convert.ToString(pY + pHeight) + "mm");
                                output.WriteAttribute(PmSvgAttr.Color, "black");
                                output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                                output.WriteEndElement(null);
                            }
                        }
                        wLeft = wLeft + (hBarKyori[0] * wPtn); // 黒バーの太さ
                        wId = wId + wPtn;
                    }
                    else
                    {
                        wLeft = wLeft + (hBarKyori[2] * wPtn); // 白バーの太さ
                        wId2 = wId2 + wPtn;
                    }
                }

                // 文字にバーコードを書き込むグループ                                        
                if (j > 0 &&  this.pTw == true && this.pKintou == true )
                {
                    float wKan;
                    // Even spacing: the total measured width, less the font size in pixels and a
                    // fixed 3.78 pixels, divided into Length − 1 steps. For "ABC" and a 9-point
                    // font (12 px), a width W gives (W − 15.78) / 2.
                    wKan = (float)((wLeft - ((pFont.SizeInPoints / 72.0f * 96) * 1) - (3.78f)) / (wcode.Length - 1));

                    for (int i = pMojiNo; i < mojiNo2; i++)
                    {
                        output.WriteStartElement(PmSvgNode.Text);
                        // テキストのY座標(ミリメートル)
                        output.WriteAttribute(PmSvgAttr.Y, Convert.ToString(wY) + "mm");
                        // Characters sit at their index times wKan plus 1.89 pixels from the left
                        // edge of the start pattern.
                        output.WriteAttribute(PmSvgAttr.X, Convert.ToString(((pX / 25.4) * 96) + ((i - pMojiNo) * wKan) + 1.89f) + "px");
                        // フォントの名前
                        output.WriteAttribute(PmSvgAttr.FontName, pFont.FontFamily.GetName(wLCID_US));
                        // フォントのサイズ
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
                            {
                                output.WriteAttribute(PmSvgAttr.Strikeout, "line-through underLine");
                            }
                            else
                            {
                                output.WriteAttribute(PmSvgAttr.Strikeout, "line-through");
                            }
                        }
                        else
                        {
                            if (pFont.Underline)
                            {
                                output.WriteAttribute(PmSvgAttr.Underline, "underLine");
                            }
                        }

                        output.Write(">");
                        output.Write(wcode.Substring(i, 1));
                        output.WriteEndElement(PmSvgNode.Text);
                    }
                }


                if (j == 0)
                {
                    // Fits the narrow width as the requested width in pixels over the pass-0
                    // width, truncated. With pWidth = 50 mm (188.98 px) and 90 px measured the
                    // result is 2; anything below 1 becomes 1.
                    pMinLineWidth = (int)(((pWidth / 25.4) * 96) / wLeft);
                    if (pMinLineWidth == 0) pMinLineWidth = (float)1;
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
