/*
 * Draws a string as a Code 128 barcode on a GDI+ Graphics. It encodes text either one printable
 * character per symbol or two digits per symbol, switches between the two sets partway through the
 * string, and ends with a check symbol from CheckDigit.Modulus103W1 and a stop pattern. The
 * rotation, scale, font, text and bar-adjustment properties must be set before calling Draw,
 * DrawDelicate or DrawDirect; each of these stores position, size and code in the shared fields
 * and calls pDraw, pDrawDelicate or pDrawDirect. pDraw measures the symbol, paints it into a
 * bitmap and stretches that onto the target; pDrawDelicate paints bars directly at a given module
 * width; pDrawDirect measures first and then picks an integer module width to fit. Each renderer
 * installs a rotate-and-scale transform and puts the caller's transform back at its end.
 */
using System;
using System.Drawing;

//2010/5/25 黒棒と白棒の長さを、印刷ごとに変更できるようにした
//2015.4.14 IBarcodeDrawインターフェースをサポートしたクラス

namespace Pelrira.Reports.Designer
{
    class Code128 : IBarcodeDraw
    {
        /// <summary>
        /// Target size in the caller's page units. Every Draw variant overwrites it, and the fields
        /// keep the new values even when the call returns early.
        /// </summary>
        float pHeight;
        float pWidth;
        /// <summary>
        /// Passed to cm.Rotate together with the scaled origin and height in every renderer.
        /// </summary>
        float pAngle;
        Graphics pG = null;
        /// <summary>
        /// Module width used by pDrawDelicate (taken from its minLineWidth argument) and
        /// pDrawDirect (computed). Both renderers add the bar adjustment to this field, so after a
        /// draw it no longer holds the value that was passed in.
        /// </summary>
        float pMinLineWidth = 2;
        string pCode = "";
        float pX = 0;
        float pY = 0;
        /// <summary>
        /// When true, the code's characters are printed below the bars.
        /// </summary>
        bool pTw = true;
        /// <summary>
        /// With pTw, true spreads the characters at equal steps across the symbol. False places
        /// each character under its own symbol.
        /// </summary>
        bool pKintou = false;
        /// <summary>
        /// Multiplies the rotation origin and, through ScaleTransform, every coordinate drawn
        /// afterwards.
        /// </summary>
        float pScale = 1;
        Common cm = new Common();
        Font pFont = new Font("Arial", 9);
        /// <summary>
        /// KuroBarChousei and ShiroBarChousei are only ever used as a sum. pDrawDelicate and
        /// pDrawDirect divide that sum by pG.DpiX (giving inches) and multiply by 2.54, then add
        /// the result to the module width. For example, 2 + 1 at 96 DPI adds 3/96*2.54 ≈ 0.079.
        /// </summary>
        int pKuroBarChousei = 0;
        int pShiroBarChousei = 0;

        /// <summary>
        /// pG is kept for every later call. Draw(code, x, y, w, h) and DrawDelicate return without
        /// drawing when it is null.
        /// </summary>
        public Code128(Graphics g)
        {
            pG = g;
        }
        public bool TextWrite
        {
            set
            {
                pTw = value;
            }
            get
            {
                return pTw;
            }
        }
        public bool TextKintou
        {
            set
            {
                pKintou = value;
            }
            get
            {
                return pKintou;
            }
        }
        public Font TextFont
        {
            set
            {
                pFont = value;
            }
            get
            {
                return pFont;
            }
        }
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
        public int KuroBarChousei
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
        public int ShiroBarChousei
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
        public void Draw(string code)
        {
            // Default placement uses 5 for the origin, 1.5 for the height and the character count
            // for the width, each passed through cm.CmTo. A 10-character code therefore gets
            // CmTo(pG, 10) as its width.
            pX = cm.CmTo(pG, 5);
            pY = cm.CmTo(pG, 5);
            pCode = code;
            pWidth = cm.CmTo(pG, pCode == null ? 0 : pCode.Length);
            pHeight = cm.CmTo(pG, 1.5f);

            // A null or empty code, or a non-positive height or width, ends the call without
            // drawing.
            if (pG == null) return;
            if (pCode == null) return;
            if (pCode == "") return;
            if (pHeight <= 0) return;
            if (pWidth <= 0) return;
            pDraw();
        }
        public void Draw(string code, float x, float y, float width, float height)
        {
            pX = x;
            pY = y;
            pCode = code;
            pWidth = width;
            pHeight = height;

            if (pG == null) return;
            if (pCode == null) return;
            if (pCode == "") return;
            if (pHeight <= 0) return;
            if (pWidth <= 0) return;
            pDraw();
        }
        /// <summary>
        /// The symbol's width comes from minLineWidth times the module count, not from a target
        /// width, so pWidth is left as it was.
        /// </summary>
        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
        {
            pX = x;
            pY = y;
            pCode = code;
            pMinLineWidth = minLineWidth;
            pHeight = height;

            if (pG == null) return;
            if (pCode == null) return;
            if (pCode == "") return;
            if (pHeight <= 0) return;
            if (pMinLineWidth <= 0) return;
            pDrawDelicate();
        }
        /// <summary>
        /// Makes two passes over the same encoding logic. The first adds up module widths at 10 px
        /// each to size a 500 px high bitmap; the second paints bars into that bitmap. The bitmap
        /// is then stretched to pWidth × pHeight, so the effective module width is pWidth divided
        /// by the module count and may be fractional.
        /// </summary>
        private void pDraw()
        {
            Common cm = new Common();
            System.Drawing.Drawing2D.Matrix savedTransform = pG.Transform;
            // The pivot is given in scaled coordinates. ScaleTransform below is prepended (the
            // GDI+ default), so drawing coordinates are scaled before this rotation applies, and
            // the unscaled pX and pY used later land on the same point.
            System.Drawing.Drawing2D.Matrix m = cm.Rotate(pAngle, pX * pScale, pY * pScale, pHeight * pScale);
            pG.Transform = m;
            pG.ScaleTransform(pScale, pScale);

            string originalString = pCode;
            // The index in this string is the value of the symbol in the pattern table. The
            // character after '^' is an underscore, at value 63. No
            // character here reaches value 64.
            string strStringSeq = " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~";

            #region 変数の初期化
            // Each entry's index equals its two-digit value. A linear search over this array
            // therefore yields a pair's symbol value, and when nothing matches the search ends at
            // index 100.
            string[] patternSeq = new string[] { 
                "00", "01", "02", "03", "04", "05", "06", "07", "08", "09", "10", 
                "11", "12", "13", "14", "15", "16", "17", "18", "19", "20", "21",
                "22", "23", "24", "25", "26", "27", "28", "29", "30", "31", "32",
                "33", "34", "35", "36", "37", "38", "39", "40", "41", "42", "43",
                "44", "45", "46", "47", "48", "49", "50", "51", "52", "53", "54",
                "55", "56", "57", "58", "59", "60", "61", "62", "63", "64", "65",
                "66", "67", "68", "69", "70", "71", "72", "73", "74", "75", "76",
                "77", "78", "79", "80", "81", "82", "83", "84", "85", "86", "87",
                "88", "89", "90", "91", "92", "93", "94", "95", "96", "97", "98", "99" };

            // Indexed by symbol value. Each string gives six element widths in modules,
            // alternating bar and space and starting with a bar; for example, "212222" is
            // 2+1+2+2+2+2 = 11 modules.
            string[] pattern = new string[] 
            { 
                "212222", "222122", "222221", "121223", "121322", "131222", "122213", "122312", "132212", "221213", //0～9
                "221312", "231212", "112232", "122132", "122231", "113222", "123122", "123221", "223211", "221132", //10～19
                "221231", "213212", "223112", "312131", "311222", "321122", "321221", "312212", "322112", "322211", //20～29
                "212123", "212321", "232121", "111323", "131123", "131321", "112313", "132113", "132311", "211313", //30～39
                "231113", "231311", "112133", "112331", "132131", "113123", "113321", "133121", "313121", "211331", //40～49
                "231131", "213113", "213311", "213131", "311123", "311321", "331121", "312113", "312311", "332111", //50～59
                "314111", "221411", "431111", "111224", "111422", "121124", "121421", "141122", "141221", "112214", //60～69
                "112412", "122114", "122411", "142112", "142211", "241211", "221114", "413111", "241112", "134111", //70～79
                "111242", "121142", "121241", "114212", "124112", "124211", "411212", "421112", "421211", "212141", //80～89
                "214121", "412121", "111143", "111341", "131141", "114113", "114311", "411113", "411311", "113141", //90～99
                "114131", "311141", "411131" }; //100～102

            // Indexed by the set being entered. [0] ("114131", the same as pattern[100]) is drawn
            // when returning to the character set; [1] ("113141", the same as pattern[99]) is
            // drawn when entering the digit-pair set.
            string[] patternSprit = new string[] { "114131", "113141" };
            // Start patterns. [0] begins in the character set and [1] in the digit-pair set,
            // selected by codemode.
            string[] patternChangC = new string[] { "211214", "211232" };

            // The stop pattern has seven elements summing to 13 modules, which is why its loops
            // run j from 0 to 6 instead of 0 to 5.
            string closstable = "2331112";
            string strCheckChar = "0123456789";

            int I = 0;
            int j = 0;
            int patternIndex = 0;
            for (I = 0; I <= originalString.Length - 2; I++)
            {
                if (strCheckChar.IndexOf(originalString.Substring(I, 1)) == -1)
                    break;
            }
            int codemode = 0;
            // Fewer than three leading digits starts in the character set; otherwise the
            // digit-pair set is used.
            if (I < 3)
                codemode = 0;
            else
                codemode = 1;
            // These values are bitmap pixels: the image is always 500 px tall and one module is 10
            // px wide.
            float strgazoheight = 500; //BarCode高さ
            float minlinewidth = 10f; //BarCode最小線幅
            float[] Linewidth = new float[2];
            Linewidth[0] = minlinewidth;
            Linewidth[1] = minlinewidth;
            float strbarstats = 0;
            #endregion

            // A start pattern is 11 modules, so strbarstats becomes 110 here.
            for (j = 0; j <= 5; j++)
            {
                for (int k = 0; k <= int.Parse(patternChangC[codemode].Substring(j, 1)) - 1; k++)
                {
                    strbarstats += Linewidth[0];
                }
            }

            // This measuring pass must make exactly the same mode decisions as the painting pass
            // below, or the bitmap would not match the painted width.
            for (j = 0; j <= originalString.Length - 1; j++)
            {
                bool FLG_DoingA_B = false;
                if (codemode == 0)
                {
                    try
                    {
                        // In the character set, the code looks four characters ahead. Substring or
                        // int.Parse throws when fewer than four characters remain or they are not
                        // numeric, and the empty catch keeps the current set. For example, in
                        // "AB1234" the test fails at j=0 ("AB12") and succeeds at j=2 ("1234").
                        int intA = int.Parse(originalString.Substring(j, 4));
                        // int.Parse accepts a leading sign or space, so "+123", "-123" and " 123"
                        // would parse. This test keeps such runs from switching to digit pairs.
                        if (originalString.Substring(j, 1) != "+" & originalString.Substring(j, 1) != "-" & originalString.Substring(j, 1) != " ")
                        {
                            if (intA >= 0)
                            {
                                codemode = 1;
                                FLG_DoingA_B = true;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                else
                {
                    try
                    {
                        string strCurrentStrings = "";
                        // In the digit-pair set, Substring throws when only one character is left,
                        // and the catch returns to the character set. A pair missing from
                        // patternSeq (index 100, e.g. "3A") does the same.
                        strCurrentStrings = originalString.Substring(j, 2);
                        for (patternIndex = 0; patternIndex <= 99; patternIndex++)
                        {
                            if (strCurrentStrings == patternSeq[patternIndex])
                                break;
                        }
                        if (!(patternIndex <= 99))
                        {
                            codemode = 0;
                            FLG_DoingA_B = true;
                        }
                    }
                    catch
                    {
                        codemode = 0;
                        FLG_DoingA_B = true;
                    }
                }
                // A switch symbol is counted before the current character whenever the set changed
                // during this iteration.
                if (FLG_DoingA_B)
                {
                    for (int n = 0; n <= 5; n++)
                    {
                        for (int K = 0; K <= int.Parse(patternSprit[codemode].Substring(n, 1)) - 1; K++)
                        {
                            strbarstats += Linewidth[0];
                        }
                    }
                }
                string strCurrentChar;
                if (codemode == 0)
                {
                    strCurrentChar = originalString.Substring(j, 1);
                    // The symbol value is the character's position in strStringSeq; for example,
                    // 'A' gives 33. A character not in that string gives -1, and pattern[-1] below
                    // throws.
                    patternIndex = strStringSeq.IndexOf(strCurrentChar);
                }
                else
                {
                    string strCurrentStrings = "";
                    strCurrentChar = "";
                    strCurrentStrings = originalString.Substring(j, 2);
                    for (patternIndex = 0; patternIndex <= 99; patternIndex++)
                    {
                        if (strCurrentStrings == patternSeq[patternIndex])
                            break;
                    }
                    // The extra step makes a pair consume two characters, so "1234" becomes two
                    // symbols.
                    j = j + 1;
                }
                for (int Istats = 0; Istats <= 5; Istats++)
                {
                    for (int Kstats = 0; Kstats <= int.Parse(pattern[patternIndex].Substring(Istats, 1)) - 1; Kstats++)
                    {
                        strbarstats += Linewidth[0];
                    }
                }
            }
            CheckDigit checkDigit = new CheckDigit();
            // The returned value is used directly as an index into pattern, so it has to fall
            // within 0..102.
            int ModulasValue = checkDigit.Modulus103W1(originalString);
            for (j = 0; j <= 5; j++)
            {
                for (int K = 0; K <= int.Parse(pattern[ModulasValue].Substring(j, 1)) - 1; K++)
                {
                    strbarstats += Linewidth[0];
                }
            }
            // The stop pattern adds 13 modules. For "ABC" the total is 11 (start) + 33 + an
            // 11-module check symbol + 13 = 68 modules, which makes a 680 × 500 bitmap.
            for (j = 0; j <= 6; j++)
            {
                for (int K = 0; K <= int.Parse(closstable.Substring(j, 1)) - 1; K++)
                {
                    strbarstats += Linewidth[0];
                }
            }
            System.Drawing.GraphicsUnit current_unit = pG.PageUnit;
            // PageUnit is Pixel only while the Bitmap is created from pG, then the caller's unit
            // is restored. All sizes inside the bitmap are pixels.
            pG.PageUnit = System.Drawing.GraphicsUnit.Pixel;
            Image strgazo = new Bitmap((int)strbarstats, (int)strgazoheight, pG);
            Graphics g = Graphics.FromImage(strgazo);
            g.PageUnit = GraphicsUnit.Pixel;
            pG.PageUnit = current_unit;

            if (I < 3)
                codemode = 0;
            else
                codemode = 1;

            strbarstats = 0;
            for (j = 0; j <= 5; j++)
            {
                for (int K = 0; K <= int.Parse(patternChangC[codemode].Substring(j, 1)) - 1; K++)
                {
                    // Even-indexed elements are bars and odd ones are spaces. A bar is painted as
                    // Linewidth[0] adjacent 1 px lines, while a space only advances strbarstats.
                    if (j % 2 == 0)
                    {
                        for (int k = 0; k < Linewidth[0]; k++)
                        {
                            g.DrawLine(new Pen(Brushes.Black, 1), strbarstats + k, 0, strbarstats + k, strgazoheight);
                        }
                    }
                    strbarstats += Linewidth[0];
                }
            }

            // Holds one x position in bitmap pixels per character. In the character set each
            // symbol fills one slot; in the digit-pair set each symbol fills two, so the slot
            // count matches the string length.
            float[] BarCodeText = new float[originalString.Length];
            int BarCodeText_WritePos = 0;
            float BarCodeText_StartPos = 0;

            for (j = 0; j <= originalString.Length - 1; j++)
            {
                bool FLG_DoingA_B = false;
                if (codemode == 0)
                {
                    try
                    {
                        int intA = Int32.Parse(originalString.Substring(j, 4));
                        if (originalString.Substring(j, 1) != "+" & originalString.Substring(j, 1) != "-" & originalString.Substring(j, 1) != " ")
                        {
                            if (intA >= 0)
                            {
                                codemode = 1;
                                FLG_DoingA_B = true;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                else
                {
                    try
                    {
                        string strCurrentStrings;
                        strCurrentStrings = originalString.Substring(j, 2);
                        for (patternIndex = 0; patternIndex <= 99; patternIndex++)
                        {
                            if (strCurrentStrings == patternSeq[patternIndex])
                                break;
                        }
                        if (!(patternIndex <= 99))
                        {
                            codemode = 0;
                            FLG_DoingA_B = true;
                        }
                    }
                    catch
                    {
                        codemode = 0;
                        FLG_DoingA_B = true;
                    }
                }
                if (FLG_DoingA_B)
                {
                    for (int n = 0; n <= 5; n++)
                    {
                        for (int K = 0; K <= int.Parse(patternSprit[codemode].Substring(n, 1)) - 1; K++)
                        {
                            if (n % 2 == 0)
                            {
                                for (int k = 0; k < Linewidth[0]; k++)
                                {
                                    g.DrawLine(new Pen(Brushes.Black, 1), strbarstats + k, 0, strbarstats + k, strgazoheight);
                                }
                            }
                            strbarstats += Linewidth[0];
                        }
                    }
                }
                // The position is recorded after any switch symbol, so a label starts at its own
                // symbol rather than at the switch.
                if (pTw && !pKintou)
                {
                    BarCodeText[BarCodeText_WritePos++] = strbarstats;
                    BarCodeText_StartPos = strbarstats;
                }
                string strCurrentChar;
                if (codemode == 0)
                {
                    strCurrentChar = originalString.Substring(j, 1);
                    patternIndex = strStringSeq.IndexOf(strCurrentChar);
                }
                else
                {
                    string strCurrentStrings = "";
                    strCurrentChar = "";
                    strCurrentStrings = originalString.Substring(j, 2);
                    for (patternIndex = 0; patternIndex <= 99; patternIndex++)
                    {
                        if (strCurrentStrings == patternSeq[patternIndex])
                            break;
                    }
                    j += 1;
                }
                for (int Istats = 0; Istats <= 5; Istats++)
                {
                    for (int Kstats = 0; Kstats <= int.Parse(pattern[patternIndex].Substring(Istats, 1)) - 1; Kstats++)
                    {
                        if (Istats % 2 == 0)
                        {
                            for (int k = 0; k < Linewidth[0]; k++)
                            {
                                g.DrawLine(new Pen(Brushes.Black, 1), strbarstats + k, 0, strbarstats + k, strgazoheight);
                            }
                        }
                        strbarstats += Linewidth[0];
                    }
                }
                // The second digit of a pair gets the midpoint of the pair's symbol. For a symbol
                // spanning 110 to 220, the first digit is placed at 110 and the second at 165.
                if (codemode == 1)
                {
                    if (pTw && (!pKintou))
                        BarCodeText[BarCodeText_WritePos++] = BarCodeText_StartPos + (strbarstats - BarCodeText_StartPos) / 2;
                }
            }
            for (j = 0; j <= 5; j++)
            {
                for (int K = 0; K <= int.Parse(pattern[ModulasValue].Substring(j, 1)) - 1; K++)
                {
                    if (j % 2 == 0)
                    {
                        for (int k = 0; k < Linewidth[0]; k++)
                        {
                            g.DrawLine(new Pen(Brushes.Black, 1), strbarstats + k, 0, strbarstats + k, strgazoheight);
                        }
                    }
                    strbarstats += Linewidth[0];
                }
            }
            for (j = 0; j <= 6; j++)
            {
                for (int K = 0; K <= int.Parse(closstable.Substring(j, 1)) - 1; K++)
                {
                    if (j % 2 == 0)
                    {
                        for (int k = 0; k < Linewidth[0]; k++)
                        {
                            g.DrawLine(new Pen(Brushes.Black, 1), strbarstats + k, 0, strbarstats + k, strgazoheight);
                        }
                    }
                    strbarstats += Linewidth[0];
                }
            }

            // strbarstats now equals the bitmap width. A bitmap x therefore maps to pX +
            // x*pWidth/strbarstats, which the label positions below rely on.
            pG.DrawImage(strgazo, pX, pY, pWidth, pHeight);
            g.Dispose();
            strgazo.Dispose();

            if (pTw)
            {
                if (!pKintou)
                {
                    for (int i = 0; i < originalString.Length; i++)
                    {
                        // The vertical position scales the bitmap height plus a small CmTo(pG,
                        // 0.03f) gap by pHeight/500, putting the text just below the stretched
                        // bars.
                        pG.DrawString(originalString.Substring(i, 1), pFont, Brushes.Black, pX + BarCodeText[i] * pWidth / (float)strbarstats, pY + (strgazoheight + cm.CmTo(pG,0.03f)) * pHeight / (float)strgazoheight);
                    }
                }
                else
                {
                    // The target width, minus the font size converted with cm.PointTo and a 0.1
                    // margin, is divided into Length-1 equal steps. The first character is placed
                    // 0.05 in from pX.
                    float width = (pWidth - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (originalString.Length - 1);
                    for (int i = 0; i < originalString.Length; i++)
                    {
                        pG.DrawString(originalString.Substring(i, 1), pFont, Brushes.Black, pX + i * width + cm.CmTo(pG, 0.05f), pY + (strgazoheight + cm.CmTo(pG,0.01f)) * pHeight / (float)strgazoheight);
                    }

                }
            }
            // When cm.Seihin is false, a red bold SAMPLE mark is drawn at the left edge, 14 points
            // (converted with cm.PointTo) above the bottom of the bars.
            if (!cm.Seihin)
            {
                pG.DrawString("SAMPLE", new Font("Times New Roman", 12f, FontStyle.Bold), Brushes.Red, pX, pY + pHeight - cm.PointTo(pG,14));
            }

            // Puts back the caller's transform so that later drawing on pG is not rotated or
            // scaled.
            pG.Transform = savedTransform;
        }
        /// <summary>
        /// Paints bars straight onto pG starting at pX, with no bitmap and no target width. The
        /// overall width is the module count times the adjusted pMinLineWidth; for example, 68
        /// modules at 0.05 span 3.4 page units.
        /// </summary>
        private void pDrawDelicate()
        {
            Common cm = new Common();
            System.Drawing.Drawing2D.Matrix savedTransform = pG.Transform;
            System.Drawing.Drawing2D.Matrix m = cm.Rotate(pAngle, pX * pScale, pY * pScale, pHeight * pScale);
            pG.Transform = m;
            pG.ScaleTransform(pScale, pScale);
            string originalString = pCode;

            // This adds the bar adjustment to the field itself. DrawDelicate resets the field from
            // its argument on each call.
            pMinLineWidth = pMinLineWidth + (float)(((float)pShiroBarChousei + (float)pKuroBarChousei) / (float)pG.DpiX) * 2.54f;
            float minLineCount = pMinLineWidth;

            #region 変数の初期化
            float[] Linewidth = new float[2];
            Linewidth[0] = minLineCount;
            Linewidth[1] = minLineCount;
            float currentPosX = pX;
            string[] patternSeq = new string[] { 
                "00", "01", "02", "03", "04", "05", "06", "07", "08", "09", "10", 
                "11", "12", "13", "14", "15", "16", "17", "18", "19", "20", "21",
                "22", "23", "24", "25", "26", "27", "28", "29", "30", "31", "32",
                "33", "34", "35", "36", "37", "38", "39", "40", "41", "42", "43",
                "44", "45", "46", "47", "48", "49", "50", "51", "52", "53", "54",
                "55", "56", "57", "58", "59", "60", "61", "62", "63", "64", "65",
                "66", "67", "68", "69", "70", "71", "72", "73", "74", "75", "76",
                "77", "78", "79", "80", "81", "82", "83", "84", "85", "86", "87",
                "88", "89", "90", "91", "92", "93", "94", "95", "96", "97", "98",
                "99" };
            string strStringSeq = " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~";
            string[] Pattern = new string[] { 
                "212222", "222122", "222221", "121223", "121322", "131222", "122213", "122312", "132212", "221213",
                "221312", "231212", "112232", "122132", "122231", "113222", "123122", "123221", "223211", "221132",
                "221231", "213212", "223112", "312131", "311222", "321122", "321221", "312212", "322112", "322211",
                "212123", "212321", "232121", "111323", "131123", "131321", "112313", "132113", "132311", "211313",
                "231113", "231311", "112133", "112331", "132131", "113123", "113321", "133121", "313121", "211331",
                "231131", "213113", "213311", "213131", "311123", "311321", "331121", "312113", "312311", "332111",
                "314111", "221411", "431111", "111224", "111422", "121124", "121421", "141122", "141221", "112214",
                "112412", "122114", "122411", "142112", "142211", "241211", "221114", "413111", "241112", "134111",
                "111242", "121142", "121241", "114212", "124112", "124211", "411212", "421112", "421211", "212141",
                "214121", "412121", "111143", "111341", "131141", "114113", "114311", "411113", "411311", "113141",
                "114131", "311141", "411131" };
            string[] PatternSprit = new string[] { "114131", "113141" };
            string[] PatternChangC = new string[] { "211214", "211232" };
            string closstable = "2331112";
            string strCheckChar = "0123456789";
            float len = 0;
            #endregion

            int I = 0;
            int j = 0;
            for (I = 0; I <= originalString.Length - 2; I++)
            {
                if (strCheckChar.IndexOf(originalString.Substring(I, 1)) == -1)
                    break;
            }
            int codemode = 0;
            if (I < 3)
                codemode = 0;
            else
                codemode = 1;

            for (j = 0; j <= 5; j++)
            {
                // Looping while k is less than the digit is the same count as pDraw's "<= digit -
                // 1".
                for (int k = 0; k < int.Parse(PatternChangC[codemode].Substring(j, 1)); k++)
                {
                    if (j % 2 == 0)
                    {
                        for (int s = 0; s < Linewidth[0]; s++)
                        {
                            // A bar is painted as one-unit-wide lines at offsets 0, 1, 2, … while
                            // below Linewidth[0]. A width of 2.05 therefore gives lines at offsets
                            // 0, 1 and 2.
                            pG.DrawLine(new Pen(Brushes.Black, 1), currentPosX + s, pY, currentPosX + s, pY + pHeight);
                        }
                    }
                    currentPosX += Linewidth[0];
                }
            }
            for (j = 0; j < originalString.Length; j++)
            {
                bool FLG_DoingA_B = false;
                if (codemode == 0)
                {
                    try
                    {
                        int intA = Int32.Parse(originalString.Substring(j, 4));
                        if (originalString.Substring(j, 1) != "+" & originalString.Substring(j, 1) != "-" & originalString.Substring(j, 1) != " ")
                        {
                            if (intA >= 0)
                            {
                                codemode = 1;
                                FLG_DoingA_B = true;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                else
                {
                    try
                    {
                        string strCurrentStrings;
                        strCurrentStrings = originalString.Substring(j, 2);
                        for (I = 0; I <= 99; I++)
                        {
                            if (strCurrentStrings == patternSeq[I])
                                break;
                        }
                        if (!(I <= 99))
                        {
                            codemode = 0;
                            FLG_DoingA_B = true;
                        }
                    }
                    catch
                    {
                        codemode = 0;
                        FLG_DoingA_B = true;
                    }
                }
                if (FLG_DoingA_B)
                {
                    for (int n = 0; n <= 5; n++)
                    {
                        for (int K = 0; K < int.Parse(PatternSprit[codemode].Substring(n, 1)); K++)
                        {
                            if (n % 2 == 0)
                            {
                                for (int s = 0; s < Linewidth[0]; s++)
                                {
                                    pG.DrawLine(new Pen(Brushes.Black, 1), currentPosX + s, pY, currentPosX + s, pY + pHeight);
                                }
                            }
                            currentPosX += Linewidth[0];
                        }
                    }
                }
                // The label goes at the left edge of the character's symbol, after any switch
                // symbol. len keeps that edge so the second digit of a pair can be centred.
                if (pTw && !pKintou)
                {
                    pG.DrawString(originalString.Substring(j, 1), pFont, Brushes.Black, currentPosX, pY + pHeight + cm.CmTo(pG,0.01f));
                    len = currentPosX;
                }
                string strCurrentChar;
                if (codemode == 0)
                {
                    strCurrentChar = originalString.Substring(j, 1);
                    I = strStringSeq.IndexOf(strCurrentChar);
                }
                else
                {
                    string strCurrentStrings = "";
                    strCurrentChar = "";
                    strCurrentStrings = originalString.Substring(j, 2);
                    for (I = 0; I <= 99; I++)
                    {
                        if (strCurrentStrings == patternSeq[I])
                            break;
                    }
                    j += 1;
                }
                for (int i = 0; i <= 5; i++)
                {
                    for (int K = 0; K < int.Parse(Pattern[I].Substring(i, 1)); K++)
                    {
                        if (i % 2 == 0)
                        {
                            for (int s = 0; s < Linewidth[0]; s++)
                            {
                                pG.DrawLine(new Pen(Brushes.Black, 1), currentPosX + s, pY, currentPosX + s, pY + pHeight);
                            }
                        }
                        currentPosX = currentPosX + Linewidth[0];
                    }
                }
                if (codemode == 1)
                {
                    // The second digit of a pair goes at the midpoint between len and the end of
                    // the pair's symbol.
                    if (pTw && (!pKintou))
                        pG.DrawString(originalString.Substring(j, 1), pFont, Brushes.Black, len + (currentPosX - len) / 2, pY + pHeight + cm.CmTo(pG, 0.01f));
                }
            }
            CheckDigit checkDigit = new CheckDigit();
            int ModulasValue = checkDigit.Modulus103W1(originalString);
            for (j = 0; j <= 5; j++)
            {
                for (int K = 0; K < int.Parse(Pattern[ModulasValue].Substring(j, 1)); K++)
                {
                    if (j % 2 == 0)
                    {
                        for (int s = 0; s < Linewidth[0]; s++)
                        {
                            pG.DrawLine(new Pen(Brushes.Black, 1), currentPosX + s, pY, currentPosX + s, pY + pHeight);
                        }
                    }
                    currentPosX += Linewidth[0];
                }
            }
            for (j = 0; j <= 6; j++)
            {
                for (int K = 0; K < int.Parse(closstable.Substring(j, 1)); K++)
                {
                    if (j % 2 == 0)
                    {
                        for (int s = 0; s < Linewidth[0]; s++)
                        {
                            pG.DrawLine(new Pen(Brushes.Black, 1), currentPosX + s, pY, currentPosX + s, pY + pHeight);
                        }
                    }
                    currentPosX += Linewidth[0];
                }
            }
            if (pTw && pKintou)
            {
                // Unlike pDraw, the span is measured from the drawn bars (currentPosX - pX) rather
                // than from pWidth.
                float width = (currentPosX - pX - cm.PointTo(pG,pFont.SizeInPoints) - cm.CmTo(pG,0.1f)) / (originalString.Length - 1);
                for (int i = 0; i < originalString.Length; i++)
                {
                    pG.DrawString(originalString.Substring(i,1), pFont, Brushes.Black, pX + i * width + cm.CmTo(pG,0.05f), pY + pHeight + cm.CmTo(pG,0.01f));
                }

            }
            if (!cm.Seihin)
            {
                pG.DrawString("SAMPLE", new Font("Times New Roman", 12f, FontStyle.Bold), Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14f));
            }

            pG.Transform = savedTransform;
        }
        /// <summary>
        /// Sets pG.PageUnit to Pixel while drawing and restores the caller's unit afterwards.
        /// </summary>
        public void DrawDirect(string code, float x, float y, float width, float height)
        {
            // Only a null or empty code is rejected here. The module width comes from width inside
            // pDrawDirect, and pMinLineWidth is reset to 1 on each call.
            System.Drawing.GraphicsUnit oldUnit = pG.PageUnit;
            pG.PageUnit = System.Drawing.GraphicsUnit.Pixel;
            try {
            pX = x;
            pY = y;
            pCode = code;
            pHeight = height;
            pWidth = width;
            pMinLineWidth = 1;
            if (pCode == null) return;
            if (pCode == "") return;
            pDrawDirect();
            } finally {
                pG.PageUnit = oldUnit;
            }
        }
        /// <summary>
        /// Runs the encoder twice. Pass 0 paints nothing and uses a module width of 1, so
        /// currentPosX ends as the module count. Pass 1 paints with the module width derived from
        /// that count. For "ABC" (68 modules with an 11-module check symbol) and a width of 300,
        /// the module is 4 px and the bars span 272 px before the adjustment.
        /// </summary>
        private void pDrawDirect()
        {
            System.Drawing.Drawing2D.Matrix savedTransform = pG.Transform;
            System.Drawing.Drawing2D.Matrix m = cm.Rotate(pAngle, pX * pScale, pY * pScale, pHeight * pScale);
            pG.Transform = m;
            pG.ScaleTransform(pScale, pScale);
            string originalString = pCode;

            pMinLineWidth = pMinLineWidth + (float)(((float)pShiroBarChousei + (float)pKuroBarChousei) / (float)pG.DpiX) * 2.54f;
            float minLineCount = pMinLineWidth;

            #region 変数の初期化
            float[] Linewidth = new float[2];
            Linewidth[0] = minLineCount;
            Linewidth[1] = minLineCount;
            float currentPosX = pX;
            string strStringSeq = " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~";
            string[] patternSeq = new string[] { 
                "00", "01", "02", "03", "04", "05", "06", "07", "08", "09", "10", 
                "11", "12", "13", "14", "15", "16", "17", "18", "19", "20", "21",
                "22", "23", "24", "25", "26", "27", "28", "29", "30", "31", "32",
                "33", "34", "35", "36", "37", "38", "39", "40", "41", "42", "43",
                "44", "45", "46", "47", "48", "49", "50", "51", "52", "53", "54",
                "55", "56", "57", "58", "59", "60", "61", "62", "63", "64", "65",
                "66", "67", "68", "69", "70", "71", "72", "73", "74", "75", "76",
                "77", "78", "79", "80", "81", "82", "83", "84", "85", "86", "87",
                "88", "89", "90", "91", "92", "93", "94", "95", "96", "97", "98",
                "99" };

            string[] pattern = new string[] { 
                "212222", "222122", "222221", "121223", "121322", "131222", "122213", "122312", "132212", "221213",
                "221312", "231212", "112232", "122132", "122231", "113222", "123122", "123221", "223211", "221132",
                "221231", "213212", "223112", "312131", "311222", "321122", "321221", "312212", "322112", "322211",
                "212123", "212321", "232121", "111323", "131123", "131321", "112313", "132113", "132311", "211313",
                "231113", "231311", "112133", "112331", "132131", "113123", "113321", "133121", "313121", "211331",
                "231131", "213113", "213311", "213131", "311123", "311321", "331121", "312113", "312311", "332111",
                "314111", "221411", "431111", "111224", "111422", "121124", "121421", "141122", "141221", "112214",
                "112412", "122114", "122411", "142112", "142211", "241211", "221114", "413111", "241112", "134111",
                "111242", "121142", "121241", "114212", "124112", "124211", "411212", "421112", "421211", "212141",
                "214121", "412121", "111143", "111341", "131141", "114113", "114311", "411113", "411311", "113141",
                "114131", "311141", "411131" };

            string[] patternSprit = new string[] { "114131", "113141" };

            string[] patternChangC = new string[] { "211214", "211232" };

            string closstable = "2331112";
            string strCheckChar = "0123456789";
            float len = 0;
            #endregion

            // i selects the pass: 0 measures and 1 paints. Every drawing call below is guarded
            // with i > 0.
            for (int i = 0; i <= 1; i++)
            {
                int I = 0;
                int j = 0;
                for (I = 0; I <= originalString.Length - 2; I++)
                {
                    if (strCheckChar.IndexOf(originalString.Substring(I,1)) == -1)
                        break;
                }
                int codemode = 0;
                if (I < 3)
                    codemode = 0;
                else
                    codemode = 1;

                if (i == 0)
                {
                    minLineCount = 1;
                }
                else
                {
                    minLineCount = this.pMinLineWidth;
                }
                Linewidth[0] = minLineCount;
                Linewidth[1] = minLineCount;
                // currentPosX is relative to pX, so after pass 0 it holds the bare module count,
                // and pass 1 draws at pX + currentPosX.
                currentPosX = 0;

                for (j = 0; j <= 5; j++)
                {
                    for (int k = 0; k < int.Parse(patternChangC[codemode].Substring(j, 1)); k++)
                    {
                        if (i > 0 && j % 2 == 0)
                        {
                            for (int s = 0; s < Linewidth[0]; s++)
                            {
                                pG.DrawLine(new Pen(Brushes.Black, 1), pX + currentPosX + s, pY, pX + currentPosX + s, pY + pHeight);
                            }
                        }
                        currentPosX += Linewidth[0];
                    }
                }
                len = 0;
                for (j = 0; j < originalString.Length; j++)
                {
                    bool FLG_DoingA_B = false;
                    if (codemode == 0)
                    {
                        try
                        {
                            int intA = Int32.Parse(originalString.Substring(j, 4));
                            if (originalString.Substring(j, 1) != "+" & originalString.Substring(j, 1) != "-" & originalString.Substring(j, 1) != " ")
                            {
                                if (intA >= 0)
                                {
                                    codemode = 1;
                                    FLG_DoingA_B = true;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        try
                        {
                            string strCurrentStrings;
                            strCurrentStrings = originalString.Substring(j, 2);
                            for (I = 0; I <= 99; I++)
                            {
                                if (strCurrentStrings == patternSeq[I])
                                    break;
                            }
                            if (!(I <= 99))
                            {
                                codemode = 0;
                                FLG_DoingA_B = true;
                            }
                        }
                        catch
                        {
                            codemode = 0;
                            FLG_DoingA_B = true;
                        }
                    }
                    if (FLG_DoingA_B)
                    {
                        for (int n = 0; n <= 5; n++)
                        {
                            for (int K = 0; K < int.Parse(patternSprit[codemode].Substring(n, 1)); K++)
                            {
                                if (i > 0 && n % 2 == 0)
                                {
                                    for (int s = 0; s < Linewidth[0]; s++)
                                    {
                                        pG.DrawLine(new Pen(Brushes.Black, 1), pX + currentPosX + s, pY, pX + currentPosX + s, pY + pHeight);
                                    }
                                }
                                currentPosX += Linewidth[0];
                            }
                        }
                    }
                    if (i > 0 && pTw && !pKintou)
                    {
                        // Text is drawn only on the painting pass, at the left edge of the
                        // character's symbol.
                        pG.DrawString(originalString.Substring(j, 1), pFont, Brushes.Black, pX + currentPosX, pY + pHeight + cm.CmTo(pG, 0.01f));
                        len = currentPosX;
                    }
                    string strCurrentChar;
                    if (codemode == 0)
                    {
                        strCurrentChar = originalString.Substring(j, 1);
                        I = strStringSeq.IndexOf(strCurrentChar);
                    }
                    else
                    {
                        string strCurrentStrings = "";
                        strCurrentChar = "";
                        strCurrentStrings = originalString.Substring(j, 2);
                        for (I = 0; I <= 99; I++)
                        {
                            if (strCurrentStrings == patternSeq[I])
                                break;
                        }
                        j++;
                    }
                    for (int Istats = 0; Istats <= 5; Istats++)
                    {
                        for (int Kstats = 0; Kstats < int.Parse(pattern[I].Substring(Istats, 1)); Kstats++)
                        {
                            if (i > 0 && Istats % 2 == 0)
                            {
                                for (int s = 0; s < Linewidth[0]; s++)
                                {
                                    pG.DrawLine(new Pen(Brushes.Black, 1), pX + currentPosX + s, pY, pX + currentPosX + s, pY + pHeight);
                                }
                            }
                            currentPosX = currentPosX + Linewidth[0];
                        }
                    }
                    if (codemode == 1)
                    {
                        // Centres the second digit of a pair between len and the symbol's end,
                        // both offset by pX.
                        if (i > 0 && pTw && (!pKintou))
                            pG.DrawString(originalString.Substring(j, 1), pFont, Brushes.Black, pX + len + (currentPosX - len) / 2, pY + pHeight + cm.CmTo(pG, 0.01f));
                    }
                }
                CheckDigit checkDigit = new CheckDigit();
                int ModulasValue = checkDigit.Modulus103W1(originalString);
                for (j = 0; j <= 5; j++)
                {
                    for (int K = 0; K < int.Parse(pattern[ModulasValue].Substring(j, 1)); K++)
                    {
                        if (i > 0 && j % 2 == 0)
                        {
                            for (int s = 0; s < Linewidth[0]; s++)
                            {
                                pG.DrawLine(new Pen(Brushes.Black, 1f), pX + currentPosX + s, pY, pX + currentPosX + s, pY + pHeight);
                            }
                        }
                        currentPosX += Linewidth[0];
                    }
                }
                for (j = 0; j <= 6; j++)
                {
                    for (int K = 0; K < int.Parse(closstable.Substring(j, 1)); K++)
                    {
                        if (i > 0 && j % 2 == 0)
                        {
                            for (int s = 0; s < Linewidth[0]; s++)
                            {
                                pG.DrawLine(new Pen(Brushes.Black, 1f), pX + currentPosX + s, pY, pX + currentPosX + s, pY + pHeight);
                            }
                        }
                        currentPosX += Linewidth[0];
                    }
                }
                if (i > 0 && pTw && pKintou)
                {
                    // currentPosX is already relative to pX here, so it is used as the symbol
                    // width directly.
                    float width = (currentPosX - cm.PointTo(pG,pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (originalString.Length - 1);
                    for (int k = 0; k < originalString.Length; k++)
                    {
                        pG.DrawString(originalString.Substring(k,1), pFont, Brushes.Black, pX + k * width + cm.CmTo(pG, 0.05f), pY + pHeight + cm.CmTo(pG,0.01f));
                    }

                }
                if (i == 0)
                {
                    // The cast truncates. A width smaller than the module count (e.g. 50 for 68
                    // modules) gives 0, which is raised to 1, so those bars come out wider than
                    // the requested width.
                    pMinLineWidth = (int)(pWidth / currentPosX);
                    if (pMinLineWidth == 0)
                    {
                        pMinLineWidth = 1;
                    }
                    // The bar adjustment is added after the integer fit, so the painted module
                    // width can be fractional.
                    pMinLineWidth = pMinLineWidth + (float)(((float)pShiroBarChousei + (float)pKuroBarChousei) / (float)pG.DpiX) * 2.54f;
                }
            }
            // The red SAMPLE mark is drawn once after both passes whenever cm.Seihin is false.
            if (!cm.Seihin)
            {
                pG.DrawString("SAMPLE", new Font("Times New Roman", 12f, FontStyle.Bold), Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14f));
            }

            // Puts back the caller's transform. DrawDirect then restores the page unit in its
            // finally block.
            pG.Transform = savedTransform;
        }
    }
}
