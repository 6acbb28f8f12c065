/*
 * Renders a Code 39 barcode as SVG elements through a PmSvgOutput. The Draw overloads store
 * position, size and code in fields. pDraw then wraps the uppercased code in asterisks, looks each
 * character up in a 44-entry pattern table, and writes one 1-pixel vertical line per pixel column
 * of every black bar. pDraw makes two passes over the same layout: the first writes nothing and
 * measures the total width at unit narrow width, and from that it fits an integer narrow-bar width
 * to the requested width; the second writes the bars and, if TextWrite is on, the characters below
 * them. Horizontal positions are written in pixels at 96 per inch, vertical ones in millimetres.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Shapes;
using Pelrira.BarCode;

namespace Pelrira.Reports
{
    /// <summary>
    /// Code39のバーコードをSVGに出力するクラスです。
    /// </summary>
    internal class Code39Svg : IBarCode
    {
        /// <summary>
        /// Locale ID passed to FontFamily.GetName, so the font-family written to the SVG is the
        /// family's US English name whatever the current culture is.
        /// </summary>
        private const int wLCID_US = 1033;

        /// <summary>
        /// Narrow-bar width in pixels; pDraw sets it to 1 for its measuring pass and then replaces
        /// it with the value fitted to pWidth, so a value stored by DrawDelicate does not survive a
        /// pDraw call.
        /// </summary>
        private float  pMinLineWidth = 2;   
        /// <summary>
        /// Set only by the Graphics constructor; DrawDelicate returns early when it is null, and
        /// pDraw does not read it.
        /// </summary>
        private Graphics pG = null;
        private String pCode = "";
        /// <summary>
        /// Top-left of the barcode in millimetres; pDraw writes pY directly with an mm suffix and
        /// converts pX to pixels as pX / 25.4 * 96.
        /// </summary>
        private float pX = 0;
        private float pY = 0;
        private bool pTw = true;
        /// <summary>
        /// Requested total width in millimetres; only the end of the measuring pass uses it, to fit
        /// the narrow-bar width.
        /// </summary>
        private float pWidth;
        /// <summary>
        /// Bar height in millimetres; the text baseline is placed below pY plus this height.
        /// </summary>
        private float pHeight;
        private float pScale = 1;
        /// <summary>
        /// Chooses the text layout: false places each character at the left edge of its own bar
        /// pattern, true spreads the characters evenly across the measured barcode width.
        /// </summary>
        private bool pKintou = false;
        private float pAngle = 0;
        private Common cm = new Common();
        private bool pDispStartStopCode;
        private Font pFont = new Font("Arial", 9);
        /// <summary>
        /// Pixel adjustments added to every black bar width (pKuroBarChousei) and to every white
        /// space and inter-character gap (pShiroBarChousei); negative values thin them.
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
        public Code39Svg(Graphics g)
        {
            // With this constructor the SVG output stays null, so Draw(String) returns without
            // drawing.
            this.pG = g;
        }

        /// <summary>
        /// バーコードを描画するグラフィックを指定するコンストラクター
        /// </summary>
        /// <param name="output">バーコードを書き込むSVGの出力オブジェクト</param>
        public Code39Svg(PmSvgOutput output)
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
            // spacing, the family name, and the Bold, Italic, Strikeout and Underline flags.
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
            // Read by pDraw on both passes, so it also widens the measured layout and a large
            // value lowers the fitted narrow-bar width.
            get { return pKuroBarChousei; }
            set { pKuroBarChousei = value; }
        }

        /// <summary>
        /// k - 白バーの太さ + word(ドット)
        /// </summary>
        public float ShiroBarChousei
        {
            // Added to white spaces and also to the gap after each character, on both passes.
            get { return pShiroBarChousei; }
            set { pShiroBarChousei = value; }
        }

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
            // pCode.Length counts only the caller's code, so the two asterisks pDraw adds are not
            // included in this default width.
            pWidth = cm.CmTo(GraphicsUnit.Millimeter, pCode.Length);
            pHeight = cm.CmTo(GraphicsUnit.Millimeter,1.5f);

            // An instance made from a Graphics has no SVG output and returns here.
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
            // All five values are in millimetres; they go into fields because pDraw reads its
            // inputs from the fields, not from parameters.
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

            // Needs an instance built with a Graphics, and minLineWidth must be positive.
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
            // *を先頭と末尾に付ける。
            String wcode = "*" + pCode.ToUpper() + "*";
            float wBN1 = pMinLineWidth + pKuroBarChousei; // 黒バーの太さ
            float wBN2 = (pMinLineWidth * 2.5f) + pKuroBarChousei; // 黒バーの太さ
            float wWN1 = pMinLineWidth + pShiroBarChousei; // 白バーの太さ
            float wWN2 = (pMinLineWidth * 2.5f) + pShiroBarChousei; // 白バーの太さ

            // A narrow width whose remainder by 2 is non-zero gets wide elements three times as
            // wide instead of 2.5 times: width 1 gives 3, 2 gives 5, 3 gives 9.
            if (pMinLineWidth % 2 != 0)
            {
                wBN2 = pMinLineWidth * 3 + pKuroBarChousei;
                wWN2 = pMinLineWidth * 3 + pShiroBarChousei;
            }
            // Indexes 0 and 1 hold the narrow and wide black widths, 2 and 3 the narrow and wide
            // white widths; the loop below refills all four on each pass.
            float[] hBarKyori = { wBN1, wBN2, wWN1, wWN2 };

            String asc = "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ-. *$/+%";

            // One entry per character of asc at the same index, 44 in each, so a change to the
            // string or the table needs the matching change in the other. Only the low nine bits
            // are read, from bit 8 down to bit 0, one per bar or space.
            int[] ptn = { 0x121, 0x061, 0x160, 0x031, 0x130, 0x070, 0x025, 0x124, 0x064,
            0x034, 0x109, 0x049, 0x148, 0x019, 0x118, 0x058, 0x00D, 0x10C, 0x04C, 0x01C, 
            0x103, 0x043, 0x142, 0x013, 0x112, 0x052, 0x007, 0x106, 0x046, 0x016, 0x181, 
            0x0C1, 0x1C0, 0x091, 0x190, 0x0D0, 0x085, 0x184, 0x0C4, 0x094, 0x0A8,0x0A2,
            0x08A,0x02A};

            int pMojiNo= 0;
            int mojiNo2 = wcode.Length;

            // Limits the text range to indexes 1 through Length − 2, so the asterisks are skipped
            // in both text layouts.
            if ( pDispStartStopCode == false)
            {
                pMojiNo = 1;
                mojiNo2 = wcode.Length - 1;
            }

            // Text baseline in millimetres: the font size in points is turned into millimetres (/
            // 72 × 25.4) and adjusted by fixed offsets. For the default 9-point font this is 0.04
            // + 3.175 − 0.576 = 2.639 mm below pY + pHeight.
            float wY = pY + pHeight + 0.04f + (pFont.Size / 72f * 25.4f) - (pFont.Size * 0.032f * 2);

            // バーコードとテキスト文字の二回に分けて書く。
            for (int j = 0; j < 2; j++)
            {
                // Pass 0 lays out with a unit narrow width to measure; pass 1 uses the width
                // fitted at the end of pass 0.
                if (j == 0)
                    pMinLineWidth = 1;

                wBN1 = pMinLineWidth + pKuroBarChousei; // 黒バーの太さ
                wBN2 = (pMinLineWidth * 2.5f) + pKuroBarChousei; // 黒バーの太さ
                wWN1 = pMinLineWidth + pShiroBarChousei; // 白バーの太さ
                wWN2 = (pMinLineWidth * 2.5f) + pShiroBarChousei; // 白バーの太さ

                if (pMinLineWidth % 2 != 0)
                {
                    wBN2 = pMinLineWidth * 3 + pKuroBarChousei;
                    wWN2 = pMinLineWidth * 3 + pShiroBarChousei;
                }
                hBarKyori[0] = wBN1;
                hBarKyori[1] = wBN2;
                hBarKyori[2] = wWN1;
                hBarKyori[3] = wWN2;

                float wLeft = 0;

                for (int i = 0; i < wcode.Length; i++)
                {
                    // Per-character text is written before that character's bars, at the x where
                    // its pattern starts.
                    if (j > 0 &&  this.pTw == true && this.pKintou == false && i >= pMojiNo && i < mojiNo2)
                    {
                        output.WriteStartElement(PmSvgNode.Text);
                        // テキストのY座標(ミリメートル)
                        output.WriteAttribute(PmSvgAttr.Y, Convert.ToString(wY, CultureInfo.InvariantCulture) + "mm");
                        // このグループはバーコード下のテキスト文字を１文字づつ書き込む場合の間隔をミリメートル＝＞ピクセル変換しています。
                        output.WriteAttribute(PmSvgAttr.X, Convert.ToString(((this.pX / 25.4) * 96) + wLeft, CultureInfo.InvariantCulture) + "px");
                        // フォントの名前
                        output.WriteAttribute(PmSvgAttr.FontName, pFont.FontFamily.GetName(wLCID_US));
                        // フォントのサイズ
                        output.WriteAttribute(PmSvgAttr.FontSize, Convert.ToString(pFont.Size, CultureInfo.InvariantCulture) + "pt");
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
                        else
                        {
                            if (pFont.Underline)
                            {
                                output.WriteAttribute(PmSvgAttr.Underline, "underLine");
                            }
                        }

                        // Attributes are written after WriteStartElement, so the start tag is
                        // closed here before the character is written as element content.
                        output.Write(">");
                        output.Write(wcode.Substring(i, 1));
                        output.WriteEndElement(PmSvgNode.Text);
                    }

                    String moji = wcode.Substring(i, 1);
                    // A lowercase letter has already been uppercased; any other character not in
                    // asc stops here. Pass 0 writes nothing, so a bad character throws before any
                    // element is output.
                    int moji_n = asc.IndexOf(moji);
                    if (moji_n == -1)
                    {
                        throw new errCode39BadChar(moji);
                    }

                    // 39バーコードのバーの幅組み合わせを計算する。
                    int ptn2 = (int)0x100;
                    // k runs over nine elements; ptn2 >> k tests bit 8 for the first element and
                    // bit 0 for the last, and a set bit selects the wide width.
                    for (int k = 0; k < 9; k++)
                    {
                        int kind_i = 0;
                        int kind_i2 = 2;

                        // Even k is a black bar and odd k a white space; kind_i picks the black
                        // slot and kind_i2 the white slot of hBarKyori.
                        if ((ptn[moji_n] & (ptn2 >> k)) != 0)
                        {
                            kind_i = 1;
                            kind_i2 = 3;
                        }

                        // バーコードを書き込むグループ                                        
                        if (j > 0)
                        {
                            // バーの上線を引く
                            if (k % 2 == 0)
                            {
                                // バーの太さを変更します。
                                for (int bh = 0; bh < hBarKyori[kind_i]; bh++)
                                {
                                    // One 1-pixel vertical line per integer pixel column: bh
                                    // counts up while below the bar width, so a 2.5-pixel bar
                                    // gives lines at offsets 0, 1 and 2.
                                    output.WriteStartElement(PmSvgNode.Line);
                                    output.WriteAttribute(PmSvgAttr.StartX, Convert.ToString(((pX / 25.4)*96) + wLeft + bh, CultureInfo.InvariantCulture) + "px");
                                    output.WriteAttribute(PmSvgAttr.StartY, Convert.ToString(pY, CultureInfo.InvariantCulture) + "mm");
                                    output.WriteAttribute(PmSvgAttr.EndX, Convert.ToString(((pX / 25.4)*96) + wLeft + bh, CultureInfo.InvariantCulture) + "px");
                                    output.WriteAttribute(PmSvgAttr.EndY, Convert.ToString(pY + pHeight, CultureInfo.InvariantCulture) + "mm");
                                    output.WriteAttribute(PmSvgAttr.Color, "black");
                                    output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                                    output.WriteEndElement(null);
                                }
                            }
                        }

                        // wLeft advances on both passes, so at the end of pass 0 it holds the full
                        // layout width in pixels at unit narrow width.
                        if (k % 2 == 0)
                        {
                            wLeft = wLeft + hBarKyori[kind_i];
                        }
                        else
                        {
                            wLeft = wLeft + hBarKyori[kind_i2];
                        }
                    }
                    // Inter-character gap of two narrow widths plus the white adjustment, for
                    // example 2 pixels on pass 0 with no adjustment.
                    wLeft = wLeft + (pMinLineWidth * 2.0f) + pShiroBarChousei;
                }


                // 文字にバーコードを書き込むグループ                                        
                if (j > 0 &&  this.pTw == true && this.pKintou == true )
                {
                    float wKan;
                    if (pDispStartStopCode == true)
                    {
                        // Even spacing: the measured width, less the font size in pixels (points /
                        // 72 × 96, 12 px for 9 points) and a fixed 3.78 pixels, is split into
                        // Length − 1 steps when the asterisks are shown.
                        wKan = (float)((wLeft - ((pFont.SizeInPoints / 72.0f * 96) * 1) - (3.78f)) / (wcode.Length - 1));
                    }
                    else
                    {
                        // Without the asterisks, Length − 2 characters are visible, giving Length
                        // − 3 steps with a floor of 1; "AB" becomes "*AB*" and the width is
                        // divided by 1.
                        wKan = (float)((wLeft - ((pFont.SizeInPoints / 72.0f * 96) * 1) - (3.78f)) / Math.Max(wcode.Length - 2 - 1, 1));
                    }

                    for (int i = pMojiNo; i < mojiNo2; i++)
                    {
                        output.WriteStartElement(PmSvgNode.Text);
                        // テキストのY座標(ミリメートル)
                        output.WriteAttribute(PmSvgAttr.Y, Convert.ToString(wY, CultureInfo.InvariantCulture) + "mm");
                        // Each character is offset from the left edge by its index among the
                        // visible characters times wKan, plus 1.89 pixels.
                        output.WriteAttribute(PmSvgAttr.X, Convert.ToString(((pX / 25.4) * 96) + ((i - pMojiNo) * wKan) + 1.89f, CultureInfo.InvariantCulture) + "px");
                        // フォントの名前
                        output.WriteAttribute(PmSvgAttr.FontName, pFont.FontFamily.GetName(wLCID_US));
                        // フォントのサイズ
                        output.WriteAttribute(PmSvgAttr.FontSize, Convert.ToString(pFont.Size, CultureInfo.InvariantCulture) + "pt");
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
                    // Fits the narrow width as the requested width in pixels divided by the pass-0
                    // width, truncated. With pWidth = 100 mm (377.95 px) and 128 px measured this
                    // gives 2, so wide elements become 5 px on pass 1. A ratio below 1 falls back
                    // to 1, so the barcode can then exceed pWidth.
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
