/*
 * Encodes a code string as an NW-7 barcode and writes it as SVG line and text elements through a
 * PmSvgOutput. The Draw overloads store position, size and code in fields and call pDraw. pDraw
 * upper-cases the code and adds C start/stop characters unless it already begins and ends with the
 * same letter A to D. It then walks the symbol twice. The first pass measures the length with a
 * one-pixel narrow width; the second uses the narrow width fitted to the requested width to emit
 * one 1px line per pixel column of every bar, plus optional labels. DispStartStopCode only decides
 * whether the start and stop characters get labels.
 */
using System;
using System.Drawing;
using Pelrira.BarCode;

namespace Pelrira.Reports
{
    /// <summary>
    /// バーコードを描画するクラスです。
    /// 日本工業規格 Z 9061-1984「NW-7バーコードシンボリジー」の NarrowとWideの間が0.5mmであるものを
    /// 完全準拠して描画します。
    /// </summary>
    internal class NW7Svg:IBarCode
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
        /// バーコードを描画する 高さ
        /// </summary>
        private float pHeight   = 0;
        /// <summary>
        /// バーコードを描画する 幅
        /// </summary>
        private float pWidth    = 0;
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
        public NW7Svg(Graphics g)
        {
            // The Graphics kept here is checked only by DrawDelicate; pDraw writes to pOutput
            // instead.
            pG = g;
        }
        /// <summary>
        /// Constructor for SVG output: every Draw overload passes the writer stored here to pDraw.
        /// </summary>
        public NW7Svg(PmSvgOutput output)
        {
            pOutput = output;
        }

        /// <summary>
        /// Receives every SVG element; it is set only by the PmSvgOutput constructor, so an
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
        public  Font TextFont{
            get{ return pFont; }
            set{ pFont = value; }
        }
     
        /// <summary>
        /// バーコードを回転する角度です。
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
        /// Start/Stopコードを画面描画する、
        /// True:描画する
        /// False:描画しない
        /// </summary>
        public bool DispStartStopCode{
            get{ return pDispStartStopCode; }
            set{ pDispStartStopCode = value; }
        }

        /// <summary>
        /// Whole-pixel adjustments added to every bar width (Kuro) and every space width (Shiro) in
        /// both passes. The space adjustment is also added to the gap after each character. For
        /// example, with narrow 3 and ShiroBarChousei 1, narrow spaces are 4px and wide spaces
        /// 10px.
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
            // to pixels, so the target width here grows with the code length.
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
            
            // pDraw takes x, y, width and height as millimetres. x and width are converted to
            // pixels by /25.4*96, while y and height are written with an mm unit.
            pX = x;
            pY = y;
            pCode = code;
            pWidth = width;
            pHeight = height;

            // These guards return before output on a null or empty code or a non-positive size.
            // pDraw depends on them, because it takes the first and last characters of the code
            // without checking its length.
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
            // PmSvgOutput has pG null and returns here.
            if(pG == null)          return;
            if(pCode == null)       return;
            if(pCode == "")         return;
            if(pHeight <= 0)        return;
            if(pMinLineWidth <= 0)  return;

            pDrawDelicate();
        }



        private void pDrawDelicate()
        {
        }
        /// <summary>
        /// バーコードを描画します。
        /// </summary>
        private void pDraw(PmSvgOutput output){
    
            string xCode;
            // Upper-casing lets a-d serve as start/stop letters. Other lower-case letters still
            // become letters missing from xNW7Tbl and throw.
            string uc = pCode.ToUpper();

            string ucs, uce;

            ucs = uc.Substring(0,1);
            uce = uc.Substring(uc.Length - 1,1);

            //バーコードの類に合わせて、Start/Stopキャラクタを付加する
            if(ucs == uce && (ucs=="A" || ucs=="B" || ucs=="C" || ucs=="D")){
                xCode = uc;
            }else{
                xCode = "C" + uc + "C";
            }



            // Wide elements are 2.5 times the narrow width when that width is even and 3 times
            // when it is odd, keeping whole-number widths whole: narrow 2 gives wide 5, and narrow
            // 1 gives wide 3.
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
            // space. Each element picks b or s by its pattern bit.
            float [] wd = {bb, bs, sb, ss};
            //                 A.Start/Stop B.Start/Stopと同じ　C.Start/Stop D.Start/Stopと同じ

            string xNW7Tbl = "ABCD.+:/$-0123456789";
            // Seven-bit patterns in the order of xNW7Tbl, read from the high bit (magari) down.
            // Even positions are bars and odd positions spaces, and a set bit makes the element
            // wide. For '0' (0x03, 0000011) that is five narrow elements followed by a wide space
            // and a wide bar.
            int   [] xNW7Num = {0x1A, 0x29, 0x0B, 0x0E,     
                                          0x54, 0x15,     
                                 0x45, 0x51, 0x18, 0x0C,     
                                 0x03, 0x06, 0x09, 0x60,
                                 0x12, 0x42, 0x21, 0x24,     
                                 0x30, 0x48}; 
            //バーは　2 or 3  (2:狭い   3:広い)
            //ススは　2 or 3  (2:狭い   3:広い)

            int magari = 0x40;       //  (1000000)b

            int f, sp, ep;

            // sp and ep bound which characters of xCode get labels. Hiding start/stop skips the
            // first and last, so for "C1234C" only indexes 1 to 4 are labelled. Bars are drawn for
            // every character either way.
            sp = 0;
            ep = xCode.Length;
            if (pDispStartStopCode == false)
            {
                sp = 1;
                ep = xCode.Length - 1;
            }

            float li = pX;
            // Text baseline in millimetres below the bars. It adds the font size converted from
            // points to mm and subtracts 0.064 mm per point; a 9pt font lands about 2.64 mm under
            // the bottom of the bars.
            float mi = pY + pHeight + 0.04F + pFont.Size /72 * 25.4f - pFont.Size* 0.032f * 2;

          

            //線幅を算出

            for (int f2 = 0; f2 < 2; f2++)
            {

                // Pass 0 uses a one-pixel narrow width and only advances li to measure the symbol.
                // Pass 1 writes elements using the width derived from that measurement. Pass 0
                // also looks up every character, so a bad character throws before any output.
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


                // li is the pixel offset from the left edge; each x written is pX converted to
                // pixels plus li.
                li = 0;

                for (f = 0; f < xCode.Length; f++)
                {
                    if (f2 == 1)
                    {
                        if (pTw   == true && pKintou == false)
                        {
                            // In this mode each label is placed at the left edge of its
                            // character's first bar, before those bars are written.
                            if (f >= sp && f < ep)
                            {
                                output.WriteStartElement(PmSvgNode.Text);
                                output.WriteAttribute(PmSvgAttr.Y, Convert.ToString(mi) + "mm");
                                output.WriteAttribute(PmSvgAttr.X, Convert.ToString(pX / 25.4 * 96 + li) + "px");
                                // The family name is taken for language 0x409 (US English). Bold
                                // text gets Color plus Bold "70", and other text gets PaintColor.
                                // Strikeout and underline combine into one value when both are
                                // set.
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
                                output.Write(xCode.Substring(f, 1));
                                output.WriteEndElement(PmSvgNode.Text);
                            }
                        }
                    }
                    // Characters outside xNW7Tbl throw errNW7BadChar carrying the offending
                    // character. Pass 0 meets this first, so nothing has been written when it
                    // throws.
                    string chr = xCode.Substring(f, 1);
                    int npos = xNW7Tbl.IndexOf(chr);
                    if (npos == -1)
                    {
                        throw new errNW7BadChar(chr);
                    }
                    else
                    {
                        //  ナローとワイドのマトリクス表
                        for (int li2 = 0; li2 < 7; li2++)
                        {
                            int b = 0;
                            int s = 2;

                            // The mask starts at 0x40 and shifts right once per element, since >>
                            // binds tighter than &. Elements 0, 2, 4 and 6 are bars and 1, 3 and 5
                            // are spaces.
                            if ((xNW7Num[npos] & magari >> li2) != 0)
                            {
                                b = 1;
                                s = 3;
                            }
                            if (f2 == 1)
                            {

                                if (li2 % 2 == 0)
                                {
                                    
                                    // A bar of width w becomes w separate 1px vertical lines at
                                    // consecutive pixel columns, running from pY to pY + pHeight
                                    // mm.
                                    for (int i3 = 0; i3 < wd[b]; i3++)
                                    {
                                        output.WriteStartElement(PmSvgNode.Line);
                                        output.WriteAttribute(PmSvgAttr.StartX, Convert.ToString(pX / 25.4 * 96 + li + i3) + "px");
                                        output.WriteAttribute(PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                                        output.WriteAttribute(PmSvgAttr.EndX, Convert.ToString(pX / 25.4 * 96 + li + i3) + "px");
                                        output.WriteAttribute(PmSvgAttr.EndY, Convert.ToString(pY + pHeight) + "mm");
                                        output.WriteAttribute(PmSvgAttr.Color, "black");
                                        output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                                        output.WriteEndElement(null);
                                    }
                                }
                            }
                            if (li2 % 2 == 0)
                            {
                                li += wd[b];
                            }
                            else
                            {
                                li += wd[s];
                            }
                        }

                        // The gap between characters is twice the current narrow width plus the
                        // space adjustment. It also follows the stop character, so li ends one gap
                        // past the last bar.
                        li += pMinLineWidth * 2 + ShiroBarChousei;   //  文字ごとのススと考える
                    }
                }
                if (f2 == 1)
                {
                    if (pTw == true && pKintou == true)
                    {
                        float mmStep;
                        if (pDispStartStopCode == true)
                        {
                            // With start/stop labels shown, the width left after removing the font
                            // size in pixels and a 3.78 px margin is divided by one less than the
                            // character count. With them hidden, it is divided by the count minus
                            // three (at least 1), which is one less than the number of labels. For
                            // "C1234C" at 9pt with li = 150: (150 - 12 - 3.78) / 3 ≈ 44.7 px
                            // between the four labels.
                            mmStep = Convert.ToSingle(((li - pFont.SizeInPoints / 72 * 96 - 3.78f) / (xCode.Length - 1)));

                        }
                        else
                        {
                            mmStep = Convert.ToSingle(((li - pFont.SizeInPoints / 72 * 96 - 3.78f) / Math.Max(xCode.Length - 2 - 1, 1)));
                        }

                        for (int f3 = sp; f3 < ep; f3++)
                        {
                            output.WriteStartElement(PmSvgNode.Text);
                            output.WriteAttribute(PmSvgAttr.Y, Convert.ToString(mi) + "mm");
                            // Positions count from sp, so the first shown label always sits 1.89
                            // px right of pX.
                            output.WriteAttribute(PmSvgAttr.X, Convert.ToString(pX / 25.4 * 96 + (f3 - sp) * mmStep + 1.89f) + "px");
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
                            output.Write(xCode.Substring(f3, 1));
                            output.WriteEndElement(PmSvgNode.Text);
                            
                        }
                        
                    }
                }
                // Narrow width for pass 1 is the target width in pixels divided by the pass-0
                // length, truncated and raised to 1 if smaller. Without adjustments the symbol
                // then fits within pWidth. For example, 60 mm (about 227 px) and li 100 give 2.27,
                // truncated to 2. The field keeps this value after the call.
                if (f2 == 0)
                {
                    //  小数点以下の処理は、実装ごとに異なる問題があるので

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
        /// <param name="x">X座標の位置を、ビットマップの1ピクセルを基準にして正の整数で指定して下さい。</param>
        /// <param name="y">Y座標の位置を、ビットマップの1ピクセルを基準にして正の整数で指定して下さい。</param>
        /// <param name="width">描画する幅を正の整数で指定して下さい。指定の幅を超える場合は指定の幅を優先します。</param>
        /// <param name="height">描画するバーの高さを正の整数で指定して下さい。</param>
        /// <param name="imageFilePath">描画する画像の出力先のパスを指定します。</param>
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
