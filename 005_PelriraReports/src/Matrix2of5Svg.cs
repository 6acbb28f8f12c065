/*
 * Renders a string of digits as a Matrix 2 of 5 style bar pattern into SVG through a PmSvgOutput,
 * writing each black bar as a run of 1px line elements and, optionally, one text element per
 * digit. The Draw overloads store position, size and code in fields, return quietly on null, empty
 * or nonpositive input, and hand over to pDraw. pDraw walks the start pattern, the digits and the
 * stop pattern twice. The first pass only measures the width in narrow units and derives from it
 * an integer pixel line width that fits the requested width. The second pass writes the elements
 * with that width.
 */
using System;
using System.Drawing;

namespace Pelrira.Reports
{
    /// <summary>
    /// Each constructor sets only one target: pOutput for SVG writing through Draw, or pG, which
    /// DrawDelicate checks before it continues.
    /// </summary>
    class Matrix2of5Svg : Pelrira.BarCode.IBarCode
    {
        System.Drawing.Graphics pG;
        float pX;
        float pY;
        bool pKintou;
        float pWidth;
        float pHeight;
        /// <summary>
        /// Narrow element width in pixels, 2 until a draw runs. pDraw overwrites it with 1 for
        /// measuring and then with the fitted width, so after a call it holds the width last used.
        /// </summary>
        float pMinLineWidth = 2.0f;
        float pAngle;
        bool pDispStartStopCode;
        int pKuroBarChousei;
        int pShiroBarChousei;
        string pCode = "";
        /// <summary>
        /// Null when the Graphics constructor is used; pDraw then stops after its measuring pass
        /// without writing anything.
        /// </summary>
        PmSvgOutput pOutput = null;
        bool pTw = true;
        float pScale = 1.0f;
        BarCode.Common cm = new BarCode.Common();
        /// <summary>
        /// Font(string, float) sizes in points, which matches pDraw treating Size as points when it
        /// converts it to millimetres and pixels.
        /// </summary>
        System.Drawing.Font pFont = new System.Drawing.Font("Arial", 9.0f);
        public Matrix2of5Svg(System.Drawing.Graphics g)
        {
            pG = g;
        }
        public Matrix2of5Svg(PmSvgOutput output)
        {
            pOutput = output;
        }
        public bool TextWrite
        {
            get { return pTw; }
            set { pTw = value; }
        }
        public bool TextKintou
        {
            get { return pKintou; }
            set { pKintou = value; }
        }
        public System.Drawing.Font TextFont
        {
            get { return pFont; }
            set { pFont = value; }
        }
        public float RotateAngle
        {
            get { return pAngle; }
            set { pAngle = value; }
        }
        public float DrawScale
        {
            get { return pScale; }
            set { pScale = value; }
        }
        public bool DispStartStopCode
        {
            get { return pDispStartStopCode; }
            set { pDispStartStopCode = value; }
        }
        /// <summary>
        /// Added in pixels to both the narrow and the wide black widths in every pass, so it also
        /// enters the measured width and therefore the fitted line width.
        /// </summary>
        public int KuroBarChousei
        {
            get { return pKuroBarChousei; }
            set { pKuroBarChousei = value; }
        }
        /// <summary>
        /// Same as KuroBarChousei but for the narrow and wide white gaps, including the gap after
        /// each character.
        /// </summary>
        public int ShiroBarChousei
        {
            get { return pShiroBarChousei; }
            set { pShiroBarChousei = value; }
        }
        public void Draw(string code)
        {
            // Default placement and size come from cm.CmTo; the width term guards against null
            // because the null check only comes after it.
            pX = cm.CmTo(GraphicsUnit.Millimeter, 5);
            pY = cm.CmTo(GraphicsUnit.Millimeter, 5);
            pCode = code;
            pWidth = cm.CmTo(GraphicsUnit.Millimeter, pCode == null ? 0 : pCode.Length);
            pHeight = cm.CmTo(GraphicsUnit.Millimeter, 1.5f);
            // Null or empty code, or zero or negative height or width, returns without writing and
            // without an exception.
            if (pCode == null) { return; }
            if (pCode == "") { return; }
            if (pHeight <= 0) { return; }
            if (pWidth <= 0) { return; }
            pDraw(pOutput); 
        }
        /// <summary>
        /// x, y, width and height are millimetres: pDraw writes the y values in mm, converts x to
        /// pixels, and converts width to pixels at 96 per 25.4 mm to fit the line width.
        /// </summary>
        public void Draw(string code, float x, float y, float width, float height)
        {
            pX = x;
            pY = y;
            pCode = code;
            pWidth = width;
            pHeight = height;
            if (pCode == null) { return; }
            if (pCode == "") { return; }
            if (pHeight <= 0) { return; }
            if (pWidth <= 0) { return; }
            pDraw(pOutput); 
        }
        public void DrawDirect(string code, float x, float y, float width, float height)
        {
            
        }
        void pDrawDelicate()
        {

        }
        /// <summary>
        /// Takes pMinLineWidth from the argument instead of fitting it, and returns at once unless
        /// the instance was built with a Graphics.
        /// </summary>
        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
        {
            pX = x;
            pY = y;
            pCode = code;
            pMinLineWidth = minLineWidth;
            pHeight = height;
            if (pG == null) { return; }
            if (pCode == null) { return; }
            if (pCode == "") { return; }
            if (pHeight <= 0) { return; }
            if (pMinLineWidth <= 0) { return; }
            pDrawDelicate();
        }
        /// <summary>
        /// Builds the whole symbol: the start pattern, one narrow gap, each digit as five elements
        /// plus a narrow gap, then the stop pattern. posX is the running x offset in pixels,
        /// relative to the symbol start.
        /// </summary>
        void pDraw(PmSvgOutput output)
        {
            string s = pCode;
            //線の太さ。
            float wb, wbb, ws, wss;
            wb = pMinLineWidth + KuroBarChousei;
            wbb = pMinLineWidth * 2.5f + KuroBarChousei;
            ws = pMinLineWidth + ShiroBarChousei;
            wss = pMinLineWidth * 2.5f + ShiroBarChousei;
            if (pMinLineWidth % 2 != 0)
            {
                wbb = pMinLineWidth * 3 + KuroBarChousei;
                wss = pMinLineWidth * 3 + ShiroBarChousei;
            }
            float[] pw = { wb, wbb, ws, wss };
            string chTbl = "0123456789";
            int[] wTbl, start, stop;
            // Pattern per digit, indexed by the digit's position in chTbl. The five low bits,
            // tested from 16 down to 1, decide narrow or wide for the digit's five elements, which
            // alternate bar, gap, bar, gap, bar.
            wTbl = new int[] {
                     6,17, 9,24, 5,20,12, 3,18,10  // 0- 9
	              };
            // Tested as start[4 - i] & (16 >> i); every entry is 16, so only i = 0 matches, and
            // start and stop each become a wide bar followed by a narrow gap, narrow bar, narrow
            // gap and narrow bar.
            start = new int[] { 16, 16, 16, 16, 16 };
            stop = new int[] { 16, 16, 16, 16, 16 };
            
            //テキスト表示位置
            float posX = pX;
            //テキストY位置。
            float txtBaseY;
            // Text baseline in millimetres: 0.04 mm plus the font size in mm below the bars, less
            // 0.064 mm per point. For 9 pt that is 3.175 − 0.576 + 0.04, giving pY + pHeight +
            // 2.639 mm.
            txtBaseY = pY + pHeight + 0.04f + (pFont.Size / 72 * 25.4f) - (pFont.Size * 0.032f * 2);
            for (int pass = 0; pass < 2; pass++)
            {
                if (pass == 0)
                {
                    // Unit width 1 for measuring; pass 1 keeps the value fitted at the end of pass
                    // 0.
                    pMinLineWidth = 1;
                }
                //線の太さ
                wb = pMinLineWidth + KuroBarChousei;
                wbb = pMinLineWidth * 2.5f + KuroBarChousei;
                ws = pMinLineWidth + ShiroBarChousei;
                wss = pMinLineWidth * 2.5f + ShiroBarChousei;
                // An odd narrow width makes wide elements 3× narrow rather than 2.5×: 1 gives 3, 2
                // gives 5, 3 gives 9. The test is a float modulus, so 1.5 also takes the 3× rule
                // and gives 4.5.
                if (pMinLineWidth % 2 != 0)
                {
                    wbb = pMinLineWidth * 3 + KuroBarChousei;
                    wss = pMinLineWidth * 3 + ShiroBarChousei;
                }
                // Index order the patterns rely on: 0 narrow bar, 1 wide bar, 2 narrow gap, 3 wide
                // gap. A set bit moves from 0 to 1 or from 2 to 3.
                pw[0] = wb;
                pw[1] = wbb;
                pw[2] = ws;
                pw[3] = wss;

                // Reset each pass so that both passes lay out the same positions; pX is added only
                // when coordinates are written.
                posX = 0;
                //スタート記号
                int white, bbit;
                bbit = 16;
                for (int i = 0; i < 5; i++)
                {
                    int xor;
                    xor = 0;
                    white = 2;
                    if ((start[4 - i] & bbit >> i) != 0)
                    {
                        xor = 1;
                        white = 3;
                    }
                    // Only even elements are bars and only pass 1 writes; odd elements, and every
                    // element in pass 0, just advance posX.
                    if ((pass > 0) && (i % 2 == 0))
                    {
                        // One 1px line per pixel column; with a float bound, a 2.5 width draws
                        // lines at j = 0, 1 and 2 while posX advances by 2.5.
                        for (int j = 0; j < pw[xor]; j++)
                        {
                            output.WriteStartElement(PmSvgNode.Line);
                            // pX goes from millimetres to pixels (×96/25.4) before posX and j are
                            // added, so x is in px while the y values stay in mm.
                            output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.StartX, Convert.ToString(pX / 25.4 * 96 + posX + j) + "px");
                            output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                            output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.EndX, Convert.ToString(pX / 25.4 * 96 + posX + j ) + "px");
                            output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.EndY, Convert.ToString(pY + pHeight) + "mm");
                            output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Color, "black");
                            output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.LineWidth, "1px");
                            output.WriteEndElement(null);
                        }
                    }
                    if (i % 2 == 0)
                    {
                        posX += pw[xor];
                    }else{
                        posX += pw[white];
                    }
                }
                // Narrow gap after the start pattern; each digit is followed by the same gap,
                // while the stop pattern is not.
                posX += ws;
                for (int i = 0; i < s.Length; i++)
                {
                    //テキスト出力.
                    if ((pass > 0) && (pTw) && (!pKintou))
                    {
                        //テキスト開始
                        output.WriteStartElement(PmSvgNode.Text);
                        output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Y, Convert.ToString(txtBaseY) + "mm");
                        output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.X, Convert.ToString(pX / 25.4 * 96 + posX) + "px");
                        // Family name in the US English locale (1033).
                        output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
                        output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.FontSize, Convert.ToString(pFont.Size) + "pt");
                        // Bold text gets the Color and Bold attributes, regular text gets
                        // PaintColor; both are black.
                        if (pFont.Bold)
                        {
                            output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Color, "black");
                            output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Bold, "70");
                        }
                        else
                        {
                            output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.PaintColor, "black");
                        }
                        if (pFont.Italic)
                        {
                            output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Italic, "italic");
                        }
                        if (pFont.Strikeout)
                        {
                            // Strikeout with underline is written as one combined Strikeout value;
                            // underline alone uses the Underline attribute.
                            if (pFont.Underline)
                            {
                                output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Strikeout, "line-through underLine");
                            }
                            else
                            {
                                output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Strikeout, "line-through");
                            }
                        }
                        else if (pFont.Underline)
                        {
                            output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Underline, "underLine");
                        }
                        // Ends the open start tag so that the digit becomes the element's content
                        // before WriteEndElement closes it.
                        output.Write(">");
                        output.Write(s.Substring(i, 1));
                        output.WriteEndElement(PmSvgNode.Text);
                    }


                    string sub;
                    sub = s.Substring(i, 1);
                    int d;
                    // Characters outside 0–9 throw errMatrix2of5BadChar. Pass 0 already visits
                    // every character, so the throw comes before any element is written.
                    d = chTbl.IndexOf(sub);
                    if (d == -1)
                    {
                        throw new Pelrira.BarCode.errMatrix2of5BadChar();
                    }
                    bbit = 16;

                    for (int j = 0; j < 5; j++)
                    {
                        int xor;
                        xor = 0;
                        white = 2;
                        // Shift binds tighter than &, so this tests bit 16 >> j: 16 for j = 0,
                        // down to 1 for j = 4.
                        if ((wTbl[d] & bbit >> j) != 0)
                        {
                            xor = 1;
                            white = 3;
                        }
                        if ((pass > 0) && (j % 2 == 0))
                        {
                            for (int k = 0; k < pw[xor]; k++)
                            {
                                output.WriteStartElement(PmSvgNode.Line);
                                output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.StartX, Convert.ToString(pX / 25.4 * 96 + posX + k) + "px");
                                output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                                output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.EndX, Convert.ToString(pX / 25.4 * 96 + posX + k) + "px");
                                output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.EndY, Convert.ToString(pY + pHeight) + "mm");
                                output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Color, "black");
                                output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.LineWidth, "1px");
                                output.WriteEndElement(null);
                            }
                        }
                        if (j % 2 == 0)
                        {
                            posX += pw[xor];
                        }
                        else
                        {
                            posX += pw[white];
                        }
                    }
                    posX += ws;
                }

                //ストップ記号
                int xor2;
                bbit = 16;
                for (int i = 0; i < 5; i++)
                {
                    xor2 = 0;
                    white = 2;
                    if ((stop[4 - i] & bbit >> i) != 0)
                    {
                        xor2 = 1;
                        white = 3;
                    }
                    if ((pass > 0) && (i % 2 == 0))
                    {
                        for (int j = 0; j < pw[xor2]; j++)
                        {
                            output.WriteStartElement(PmSvgNode.Line);
                            output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.StartX, Convert.ToString(pX / 25.4 * 96 + posX + j) + "px");
                            output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                            output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.EndX, Convert.ToString(pX / 25.4 * 96 + posX + j) + "px");
                            output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.EndY, Convert.ToString(pY + pHeight) + "mm");
                            output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Color, "black");
                            output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.LineWidth, "1px");
                            output.WriteEndElement(null);
                        }
                    }
                    if (i % 2 == 0)
                    {
                        posX += pw[xor2];
                    }
                    else
                    {
                        posX += pw[white];
                    }
                }
                // Evenly spaced labels are written after the stop pattern, when posX holds the
                // full symbol width.
                if ((pass > 0) && (pTw) && pKintou)
                {
                    float dist;
                    // Spreads the labels over the symbol width less one font size in pixels and
                    // 3.78 px. Example: posX 200, 9 pt (12 px), 5 digits gives (200 − 12 − 3.78) /
                    // 4 = 46.05 px. Math.Max keeps a one-digit code from dividing by zero.
                    dist = (posX - (pFont.SizeInPoints / 72 * 96) - (7.56f * 0.5f)) / Math.Max(s.Length - 1, 1);
                    for (int m = 0; m < s.Length; m++)
                    {
                        //テキスト開始
                        output.WriteStartElement(PmSvgNode.Text);
                        output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Y, Convert.ToString(txtBaseY) + "mm");
                        // Each label starts 1.89 px right of the symbol's left edge, plus m steps
                        // of dist.
                        output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.X, Convert.ToString(pX / 25.4 * 96 + (m * dist) + (7.56f * 0.25f)) + "px");
                        output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
                        output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.FontSize, Convert.ToString(pFont.Size) + "pt");
                        if (pFont.Bold)
                        {
                            output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Color, "black");
                            output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Bold, "70");
                        }
                        else
                        {
                            output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.PaintColor, "black");
                        }
                        if (pFont.Italic)
                        {
                            output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Italic, "italic");
                        }
                        if (pFont.Strikeout)
                        {
                            if (pFont.Underline)
                            {
                                output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Strikeout, "line-through underLine");
                            }
                            else
                            {
                                output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Strikeout, "line-through");
                            }
                        }
                        else if (pFont.Underline)
                        {
                            output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Underline, "underLine");
                        }
                        output.Write(">");
                        output.Write(s.Substring(m, 1));
                        output.WriteEndElement(PmSvgNode.Text);
                    }
                }
                if (pass == 0)
                {
                    // Fits the line width as the target width in pixels over the width measured at
                    // unit 1, truncated. Example: 50 mm is 188.98 px, and a measured posX of 60
                    // gives 3.149, so 3. A result of 0, when the target is narrower than the
                    // measured symbol, is raised to 1.
                    pMinLineWidth = (int)(((pWidth / 25.4 * 96) / posX));
                    if (pMinLineWidth == 0)
                    {
                        pMinLineWidth = 1;
                    }
                    // With no output target the call ends here, after measuring and fitting.
                    if (output == null) { return; }
                }
            }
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
