/*
 * Encodes a string of decimal digits as a 2-of-5 barcode and writes it as SVG line and text
 * elements through a PmSvgOutput. The public Draw overloads store position, size and code in
 * fields, return early on empty input, and call pDraw. pDraw walks the whole symbol twice. The
 * first pass uses a narrow width of one pixel and only measures the total length; that length
 * fixes the narrow width used by the second pass. The second pass emits one 1px line per pixel
 * column of every bar, plus optional digit labels. Horizontal positions are written in pixels at
 * 96 per inch, and vertical positions in millimetres.
 */
using System;
using System.Drawing;
using Pelrira.BarCode;

namespace Pelrira.Reports
{
    /// <summary>
    /// バーコードを描画するクラスです。
    /// 日本工業規格 X0504-1984 「物流コード表示シンボル」を完全準拠して描画します。
    /// </summary>
    internal class NEC2of5Svg:IBarCode
    {
        /// <summary>
        /// バーコードを描画する Graphicsオブジェクト
        /// </summary>
        private System.Drawing.Graphics pG;
        /// <summary>
        /// バーコードを描画する X座標（移動前の値のブックマーク）
        /// </summary>
        private float pX        = 0;
        /// <summary>
        /// バーコードを描画する Y座標（移動前の値のブックマーク）
        /// </summary>
        private float pY        = 0;
        /// <summary>
        /// コードをバーコードの直下に描画するか
        /// </summary>
        private bool pKintou = false;
        /// <summary>
        /// バーコードを描画する 太さ
        /// </summary>
        private float pWidth    = 0;
        /// <summary>
        /// バーコードを描画する 高さ
        /// </summary>
        private float pHeight   = 0;
        /// <summary>
        /// バーコードを回転する角度です。
        /// </summary>
        private float pAngle    = 0;
        /// <summary>
        /// Start/Stopコードを画面表示する、
        /// True:表示する
        /// False:表示しない（隠す）
        /// </summary>
        private bool  pDispStartStopCode = false;
        /// <summary>
        /// 最小描画幅
        /// </summary>
        private float pMinLineWidth = 2;
        /// <summary>
        /// 描画するコードデータ
        /// </summary>
        private string pCode= "";
        /// <summary>
        /// コードの文字列を描画するかどうかを設定します。
        /// true:描画する
        /// false:描画しない
        /// </summary>
        private bool pTw = true;
        /// <summary>
        /// 描画の際の縮尺
        /// 拡大率を指定します。
        /// 1.0で等倍、0.5で1/2、2.0で2倍に描画されます。
        /// </summary>
        private float pScale = 1.0f;
        /// <summary>
        /// 单位计算工具
        /// </summary>
        private Pelrira.BarCode.Common cm = new Common();

        /// <summary>
        /// バーコードのデータの下に書く 文字の情報
        /// </summary>
        private System.Drawing.Font pFont = new Font("Arial",9);
        /// <summary>
        /// 描画に必用なGraphicsオブジェクトを受けて、
        /// クラスを生成します。
        /// </summary>
        public NEC2of5Svg(Graphics g)
        {
            // The Graphics stored here is checked only by DrawDelicate; pDraw never uses it and
            // writes to pOutput instead.
            pG = g;
        }

        /// <summary>
        /// Constructor for SVG output: the writer stored here is the one every Draw overload hands
        /// to pDraw.
        /// </summary>
        public NEC2of5Svg(PmSvgOutput output)
        {
            pOutput = output;
        }

        /// <summary>
        /// Receives every SVG element; it is assigned only by the PmSvgOutput constructor, so an
        /// instance built from a Graphics has none.
        /// </summary>
        private PmSvgOutput pOutput;

        /// <summary>
        /// コードの文字列を描画するかどうかを設定します。
        /// true:描画する
        /// false:描画しない
        /// </summary>
        public bool TextWrite{
            get{ return pTw; }
            set{ pTw = value; }
        }

        /// <summary>
        /// コードの直下に描画するかどうかを指定します。
        /// TextWrite　が true の場合に機能します。
        /// </summary>
        public bool TextKintou{
            get{ return pKintou; }
            set{ pKintou = value; }
        }
        /// <summary>
        /// バーコードのデータの下に書く 文字の情報
        /// </summary>
        public Font TextFont{
            get{ return pFont; }
            set{ pFont = value; }
        }

      
        /// <summary>
        /// バーコードを回転する角度です
        /// </summary>
        public float  RotateAngle{
            get{ return pAngle; }
            set{ pAngle = value; }
        }

        public float DrawScale
        {
            get { return pScale; }
            set { pScale = value; }
        }

        /// <summary>
        /// Start/Stopコードを画面表示する、
        /// True:表示する
        /// False:表示しない（隠す）
        /// </summary>
        public bool DispStartStopCode{
            get{ return pDispStartStopCode; }
            set{ pDispStartStopCode = value; }
        }

        /// <summary>
        /// Whole-pixel adjustments that pDraw adds, in both passes, to every bar width (Kuro) and
        /// every space width (Shiro). For example, with a narrow width of 2 and KuroBarChousei -1,
        /// narrow bars become 1px and wide bars 4px. A value that brings a width to zero or below
        /// draws no lines for that bar, but li still moves by it.
        /// </summary>
        private int pKuroBarChousei = 0;
        private int pShiroBarChousei = 0;

        public int KuroBarChousei
        {
            get { return pKuroBarChousei; }
            set { pKuroBarChousei = value; }
        }

        public int ShiroBarChousei
        {
            get { return pShiroBarChousei; }
            set { pShiroBarChousei = value; }
        }
        /// <summary>
        /// バーコードを標準のサイズで描画します。
        /// </summary>
        /// <param name="code">描画するデータ</param>
        public void Draw(string code){

            // pDraw reads pX, pY and pHeight as millimetres and converts pWidth from millimetres
            // to pixels, so the target width here grows with the number of characters in the code.
            pX  = cm.CmTo( GraphicsUnit.Millimeter, 5);
            pY  = cm.CmTo( GraphicsUnit.Millimeter, 5);
            pCode = code;
            pWidth = cm.CmTo( GraphicsUnit.Millimeter, pCode.Length);
            pHeight = cm.CmTo( GraphicsUnit.Millimeter, 1.5f);

            if(pCode == null) return;
            if(pCode == "") return;
            if(pHeight <= 0) return;
            if(pWidth <= 0) return;

            pDraw(pOutput);
        }
        /// <summary>
        /// バーコードをサイズを指定して、描画します。
        /// </summary>
        /// <param name="code">描画するデータ</param>
        /// <param name="x">X座標</param>
        /// <param name="y">Y座標</param>
        /// <param name="width">グラフィック Widthを100とする</param>
        /// <param name="height">グラフィック Heightを100とする</param>
        public void Draw(string code, float x, float y, float width, float height){
            
            // pDraw treats x, y, width and height as millimetres. It converts x and width to
            // pixels by /25.4*96 and writes y and height with an mm unit. For example, a width of
            // 50 gives about 189 pixels for the whole symbol.
            pX = x;
            pY = y;
            pCode = code;
            pWidth = width;
            pHeight = height;

            // These guards return before any output when the code is null or empty, or when the
            // box has no positive size. pDraw relies on them, since it reads the code and sizes
            // without checking them.
            if(pCode == null)   return;
            if(pCode == "")     return;
            if(pHeight <= 0)    return;
            if(pWidth <= 0)     return;
            
            pDraw(pOutput);
        }

        /// <summary>
        /// 描画データを作成しません。
        /// 今のところ、何もしません。
        /// </summary>
        /// <param name="code"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void DrawDirect(string code, float x, float y, float width, float height)
        {
        }

        private void pDrawDelicate()
        {
        }
        /// <summary>
        /// バーコードを最小線幅方式で描画します。
        /// </summary>
        /// <param name="code">描画するデータ</param>
        /// <param name="x">X座標</param>
        /// <param name="y">Y座標</param>
        /// <param name="minLineWidth">最小描画幅</param>
        /// <param name="height">バーの高さ（センチメートル;cm)</param>
        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
        {
            pX            = x;
            pY            = y;
            pCode         = code;
            pMinLineWidth = minLineWidth;
            pHeight       = height;

            // Only this entry point needs the Graphics object; an instance built from a
            // PmSvgOutput has pG null and returns here at once.
            if(pG == null)          return;
            if(pCode == null)       return;
            if(pCode == "")         return;
            if(pHeight <= 0)        return;
            if(pMinLineWidth <= 0)  return;

            pDrawDelicate();
        }

        /// <summary>
        /// バーコードを描画します。
        /// </summary>
        private void pDraw(PmSvgOutput output){
            string xCode;

            xCode = pCode;

            // Wide elements are 2.5 times the narrow width when that width is even and 3 times
            // when it is odd, so with whole-number widths every element stays a whole number of
            // pixels: narrow 2 gives wide 5, and narrow 3 gives wide 9.
            float bb = pMinLineWidth + KuroBarChousei;
            float bs = pMinLineWidth * 2.5f + KuroBarChousei;
            float sb = pMinLineWidth + ShiroBarChousei;
            float ss = pMinLineWidth * 2.5f + ShiroBarChousei;

            if (pMinLineWidth % 2 != 0)
            {

                bs = pMinLineWidth * 3 + KuroBarChousei;
                ss = pMinLineWidth * 3 + ShiroBarChousei;

            }

            // wd index meanings: 0 is a narrow bar, 1 a wide bar, 2 a narrow space and 3 a wide
            // space. Each element loop selects b (0 or 1) for a bar and s (2 or 3) for a space.
            float [] wd = {bb, bs, sb, ss};
            string xNec2of5Tbl =   "0123456789";
            // One five-bit pattern per digit, in the order of xNec2of5Tbl and read from the high
            // bit down. A set bit makes that element wide, and every entry has exactly two set
            // bits. Even positions are bars and odd ones spaces, so '1' (00011) is narrow bar,
            // narrow space, narrow bar, wide space, wide bar.
            int   [] xNec2of5Num = {0x18,   3,   5,   6,   9,  10,  12,  17,  18,   20 };
            //  バーは　2 or 3  (2:狭い   3:広い)
            //  ススは　2 or 3  (2:狭い   3:広い)

            int kakko = 0x05;       //  (00101)b
            // The start pattern kakko reads as wide bar, narrow space, wide bar. This stop pattern
            // reads as narrow bar, wide space, wide bar, because its loop tests (0x04 >> i) & kiri
            // for i = 0, 1, 2.
            int kiri  = 0x03;       //  (00011)b

            float li = pX;
            // Text baseline in millimetres below the bars. The font size in points is converted to
            // mm and then reduced by 0.064 mm per point. For a 9pt font this gives pY + pHeight +
            // 0.04 + 3.175 - 0.576, about 2.64 mm under the bottom of the bars.
            float mi = pY + pHeight + 0.04F + pFont.Size / 72 * 25.4f - pFont.Size * 0.032f * 2;

            //線幅を算出

            for (int f2 = 0; f2 < 2; f2++)
            {

                // Pass 0 sets the narrow width to one pixel and only advances li, so at its end li
                // is the symbol length at that width. Pass 1 uses the width computed from that
                // length and writes the elements. Pass 0 also looks up every character, so a bad
                // character throws before anything is written.
                if (f2 == 0)
                    pMinLineWidth = 1;
                bb = pMinLineWidth + KuroBarChousei;
                bs = pMinLineWidth * 2.5f + KuroBarChousei;
                sb = pMinLineWidth + ShiroBarChousei;
                ss = pMinLineWidth * 2.5f + ShiroBarChousei;

                if (pMinLineWidth % 2 != 0)
                {
                   
                    bs = pMinLineWidth * 3 + KuroBarChousei;
                    ss = pMinLineWidth * 3 + ShiroBarChousei;

                }
                

                wd[0] = bb;
                wd[1] = bs;
                wd[2] = sb;
                wd[3] = ss;


                // li is the pixel offset from the left edge; every x written is pX converted to
                // pixels plus li.
                li = 0;

                //  描画開始点のクワイエットゾーン
                int ll = 0x04;
                // Walks the three start-pattern elements. Lines are drawn only in pass 1 and only
                // for even i, which are the bars; spaces only advance li.
                for (int i = 0; i < 3; i++) //quiet zone
                {
                    int b = 0;
                    int s = 2;
                    if ((kakko & ll >> i) != 0)
                    {
                        b = 1;
                        s = 3;
                    }
                    if (f2 == 1)
                    {
                        if (i % 2 == 0)
                        {
                            // A bar of width w becomes w separate 1px vertical lines at
                            // consecutive pixel columns, each running from pY to pY + pHeight in
                            // mm.
                            for (int i2 = 0; i2 < wd[b]; i2++)
                            {
                                output.WriteStartElement(PmSvgNode.Line);
                                output.WriteAttribute (PmSvgAttr.StartX , Convert.ToString(pX / 25.4 * 96 + li + i2) + "px");
                                output.WriteAttribute (PmSvgAttr.StartY , Convert.ToString(pY)+ "mm");
                                output.WriteAttribute (PmSvgAttr.EndX , Convert.ToString(pX / 25.4 * 96 + li + i2)+ "px");
                                output.WriteAttribute (PmSvgAttr.EndY , Convert.ToString(pY + pHeight)+ "mm");
                                output.WriteAttribute (PmSvgAttr.Color , "black");
                                output.WriteAttribute (PmSvgAttr.LineWidth , "1px");
                                output.WriteEndElement (null);
                            }
                          
                        }
                    }
                    if (i % 2 == 0)
                    {
                        li += wd[b];
                    }
                    else {
                        li += wd[s];
                    }

                }
                // A narrow space separates the start pattern from the first digit; the same gap
                // follows every digit.
                li += sb;   //  開始キャラクタ
                for (int ip = 0; ip < xCode.Length; ip++)
                {
                    if (f2 == 1)
                    {
                        // In this mode each label sits at the left edge of its digit's first bar
                        // and is written just before those bars, so it follows the real bar
                        // widths.
                        if (pTw == true && pKintou == false)
                        {

                            output.WriteStartElement(PmSvgNode.Text);
                            output.WriteAttribute(PmSvgAttr.Y, Convert.ToString(mi) + "mm");
                            output.WriteAttribute(PmSvgAttr.X, Convert.ToString(pX / 25.4 * 96 + li) + "px");
                            // The family name is taken for language 0x409 (US English). Bold text
                            // gets Color plus Bold "70", and other text gets PaintColor. Strikeout
                            // and underline are merged into one value when both are set.
                            output.WriteAttribute(PmSvgAttr.FontName, pFont.FontFamily.GetName(0x409));
                            output.WriteAttribute(PmSvgAttr.FontSize, Convert.ToString(pFont.Size) + "pt");
                            if(pFont.Bold ==true)
                            {
                              output.WriteAttribute(PmSvgAttr.Color, "black");
                              output.WriteAttribute(PmSvgAttr.Bold, "70");
                            }else{
                              output.WriteAttribute(PmSvgAttr.PaintColor, "black");
                            }
                            if(pFont.Italic==true)
                            {
                                output.WriteAttribute(PmSvgAttr.Italic, "italic");
                            }
                            if(pFont.Strikeout==true)
                            {
                                    if (pFont.Underline==true)
                                    {
                                        output.WriteAttribute(PmSvgAttr.Strikeout, "line-through underLine");
                                    }else{
                                        output.WriteAttribute(PmSvgAttr.Strikeout, "line-through");
                                    }
                            }else{
                                if (pFont.Underline==true)
                                {
                                    output.WriteAttribute(PmSvgAttr.Underline, "underLine");
                                }
                            }
                            output.Write(">");
                            output.Write(xCode.Substring(ip, 1));
                            output.WriteEndElement(PmSvgNode.Text);

                         
                        }
                    }
                    string chr = xCode.Substring(ip, 1);
                    // Any character outside 0-9, including letters and spaces, gives npos -1 and
                    // throws errNEC2of5BadChar. Pass 0 reaches this for the whole code first, so
                    // the output receives nothing for such input.
                    int npos = xNec2of5Tbl.IndexOf(chr);
                    if (npos == -1)
                    {
                        throw new errNEC2of5BadChar();
                    }
                    else
                    {
                        // The mask starts at the high bit 0x10 and shifts right once per element;
                        // >> binds tighter than &, so each test isolates one bit.
                        ll = 0x10;
                        //  ナローとワイドのマトリクス表
                        for (int i2 = 0; i2 < 5; i2++)
                        {
                            int b = 0;
                            int s = 2;

                            if ((xNec2of5Num[npos] & ll >> i2) != 0)
                            {
                                b = 1;
                                s = 3;
                            }
                            if (f2 == 1)
                            {
                                if (i2 % 2 == 0)
                                {
                                    for (int i3 = 0; i3 < wd[b]; i3++)
                                    {
                                        output.WriteStartElement(PmSvgNode.Line);
                                        output.WriteAttribute (PmSvgAttr.StartX , Convert.ToString(pX / 25.4 * 96 + li + i3) + "px");
                                        output.WriteAttribute (PmSvgAttr.StartY , Convert.ToString(pY)+ "mm");
                                        output.WriteAttribute (PmSvgAttr.EndX , Convert.ToString(pX / 25.4 * 96 + li + i3)+ "px");
                                        output.WriteAttribute (PmSvgAttr.EndY , Convert.ToString(pY + pHeight)+ "mm");
                                        output.WriteAttribute (PmSvgAttr.Color , "black");
                                        output.WriteAttribute (PmSvgAttr.LineWidth , "1px");
                                        output.WriteEndElement (null);
                                    }
                                    
                                }
                            }
                            if (i2 % 2 == 0)
                            {
                                li += wd[b];
                            }
                            else
                            {
                                li += wd[s];
                            }
                        }

                        li += sb;
                    }
                }
                // 終了キャラクタ
                ll = 0x04;
                // Stop pattern, drawn the same way as the start. After it, li holds the full
                // symbol width from the first start bar through the last stop bar; pass 0 uses
                // that width for sizing and the evenly spaced labels use it for spacing.
                for (int i = 0; i < 3; i++) //Line code
                {
                    int b = 0;
                    int s = 2;

                    if ((ll >> i & kiri) != 0)
                    {
                        b = 1;
                        s = 3;
                    }
                    if (f2 == 1)
                    {
                        if (i % 2 == 0)
                        {
                            for (int i2 = 0; i2 < wd[b]; i2++)
                            {
                                output.WriteStartElement(PmSvgNode.Line);
                                output.WriteAttribute (PmSvgAttr.StartX , Convert.ToString(pX / 25.4 * 96 + li + i2)+ "px");
                                output.WriteAttribute (PmSvgAttr.StartY , Convert.ToString(pY)+ "mm");
                                output.WriteAttribute (PmSvgAttr.EndX , Convert.ToString(pX / 25.4 * 96 + li + i2)+ "px");
                                output.WriteAttribute (PmSvgAttr.EndY , Convert.ToString(pY + pHeight)+ "mm");
                                output.WriteAttribute (PmSvgAttr.Color , "black");
                                output.WriteAttribute (PmSvgAttr.LineWidth , "1px");
                                output.WriteEndElement (null);
                            }
                            
                        }
                    }

                    if (i % 2 == 0)
                    {
                        li += wd[b];
                    }
                    else
                    {
                        li += wd[s];
                    }

                }
                if (f2 == 1)
                {
                    if (pTw == true && pKintou == true)
                    {
                        // Spreads the labels evenly over the finished symbol. The font size in
                        // pixels and a 3.78 px margin are subtracted from li, and the rest is
                        // divided by one less than the digit count (at least 1). The first label
                        // starts 1.89 px in. For 13 digits, li = 189 and 9pt: (189 - 12 - 3.78) /
                        // 12 ≈ 14.4 px per step.
                        float mmWidth2 = Convert.ToSingle(((li - pFont.SizeInPoints / 72 * 96 - 3.78f) / Math.Max(xCode.Length - 1, 1)));
                        for (int ip = 0; ip < xCode.Length; ip++)
                        {
                            output.WriteStartElement(PmSvgNode.Text);
                            output.WriteAttribute(PmSvgAttr.Y, Convert.ToString(mi) + "mm");
                            output.WriteAttribute(PmSvgAttr.X, Convert.ToString(pX / 25.4 * 96 + ip * mmWidth2 + 1.89f) + "px");
                            output.WriteAttribute(PmSvgAttr.FontName, pFont.FontFamily.GetName(0x409));
                            output.WriteAttribute(PmSvgAttr.FontSize, Convert.ToString(pFont.Size) + "pt");
                            if (pFont.Bold == true)
                            {
                                output.WriteAttribute(PmSvgAttr.Color, "black");
                                output.WriteAttribute(PmSvgAttr.Bold, "70");
                            }
                            else
                            {
                                output.WriteAttribute(PmSvgAttr.PaintColor, "black");
                            }
                            if (pFont.Italic == true)
                            {
                                output.WriteAttribute(PmSvgAttr.Italic, "italic");
                            }
                            if (pFont.Strikeout == true)
                            {
                                if (pFont.Underline == true)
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
                                if (pFont.Underline == true)
                                {
                                    output.WriteAttribute(PmSvgAttr.Underline, "underLine");
                                }
                            }
                            output.Write(">");
                            output.Write(xCode.Substring(ip, 1));
                            output.WriteEndElement(PmSvgNode.Text);
                            
                        }
                       
                    }
                }
                // Narrow width for pass 1 is the target width in pixels divided by the pass-0
                // length, truncated and raised to 1 if smaller. Without adjustments this keeps the
                // symbol within pWidth. For example, 50 mm (about 189 px) and li 70 give 2.7,
                // truncated to 2, so wide elements are 5 px. The field keeps this value after the
                // call.
                if (f2 == 0)
                {
                    //  残りが洩れる場合があるので、切捨て
                    pMinLineWidth = (int)(pWidth / 25.4 * 96 / li);
                    if (pMinLineWidth == 0)
                        pMinLineWidth = 1;
                }
            }

        }

        /// <summary>
        /// バーコードの解像度を取得または設定します。
        /// バーコードをビットマップに描画する際の解像度を指定します。
        /// </summary>
        public float ImgDpi
        {
            get;
            set;
        }

        /// <summary>
        /// バーコードの描画のための単位系を取得または設定します。
        /// </summary>
        public GraphicsUnit ImgDrawUnit
        {
            get;
            set;
        }

        /// <summary>
        /// バーコードをビットマップファイルに描画します。
        /// </summary>
        /// <param name="code">コードごとの</param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="imageFilePath"></param>
        public void Draw(string code, float x, float y, float width, float height, string imageFilePath)
        {
            
        }

        /// <summary>
        /// バーコードを最小線幅一定方式でビットマップファイルに描画します。
        /// 一つの線が1ドットであることを保証します。
        /// </summary>
        /// <param name="code">描画するバーコードの値</param>
        /// <param name="x">X座標の位置を、ビットマップの1ピクセルを基準にして正の整数で指定して下さい。</param>
        /// <param name="y">Y座標の位置を、ビットマップの1ピクセルを基準にして正の整数で指定して下さい。</param>
        /// <param name="minLineWidth">線の幅を、ビットマップの1ピクセルを標準にして正の整数で指定して下さい。</param>
        /// <param name="height">線の高さを、ビットマップの1ピクセルを標準にして正の整数で指定して下さい。</param>
        /// <param name="imageFilePath">描画する画像の出力先のパスを指定します。</param>
        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height, string imageFilePath)
        {
            
        }

        /// <summary>
        /// バーコードをビットマップファイルに直接描画します。
        /// 線の太さは感覚的な指定となります。
        /// </summary>
        /// <param name="code"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="imageFilePath"></param>
        public void DrawDirect(string code, float x, float y, float width, float height, string imageFilePath)
        {
        }
    }
}
