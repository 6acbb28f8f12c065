/*
 * Renders a 13-digit bar code into a bitmap and places it, with optional digit text, on the PDF
 * contents object given to the constructor. Callers set the style properties first, then call Draw
 * with a code and a target box. Draw stores these in fields and, unless the code is empty or a
 * size is non-positive, runs pDraw, which reads only those fields. pDraw transforms contents_,
 * validates or completes the check digit, paints 95 two-pixel modules into a white bitmap, hands
 * it to contents_, then prints each digit at a pixel position scaled to the target width. Bad
 * characters, lengths or check digits surface as exceptions from pDraw.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Pelrira.BarCode;

namespace Pelrira.Reports
{
    /// <summary>
    /// Each Draw call overwrites the previous call's position, size and code in the fields below
    /// before pDraw reads them, so one instance draws one bar code at a time.
    /// </summary>
    internal class JAN13Pdf : IBarCode
    {
        /// <summary>
        /// Receives every transform, image and string this class emits; it is fixed at
        /// construction.
        /// </summary>
        Pelrira.Reports.Pdf.Contents contents_;
        float pX, pY;
        /// <summary>
        /// When true, guard bars get no extra height, the bitmap goes through DrawImage_Barcode,
        /// and digits are spaced evenly rather than under their own bars.
        /// </summary>
        bool pKintou;
        /// <summary>
        /// Target box; the 190-pixel-wide bitmap is stretched to pWidth, and both values pass
        /// through the scale set on contents_.
        /// </summary>
        float pHeight, pWidth;
        float pAngle;
        bool pDispStartStopCode;
        float pKuroBarChousei;
        float pShiroBarChousei;
        float pMinLineWidth = 2.0f;
        string pCode = "";
        /// <summary>
        /// Gates the digit text and also the collection of per-digit X positions in aTiSaX.
        /// </summary>
        bool pTw = true;
        float pScale = 1.0f;
        /// <summary>
        /// Supplies the unit conversions (CmTo, CmToPoint, PointTo) used for guard-bar extension
        /// and text offsets.
        /// </summary>
        Pelrira.BarCode.Common cm = new Common();
        /// <summary>
        /// Default text font; a font set through TextFont replaces it for both the glyphs and the
        /// even-spacing margin.
        /// </summary>
        System.Drawing.Font pFont = new System.Drawing.Font("Arial", 9.0f);

        public JAN13Pdf(Pelrira.Reports.Pdf.Contents c)
        {
            this.contents_ = c;
        }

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

        public bool TextKintou
        {
            get
            {
                return pKintou;
            }

            set
            {
                pKintou = value;
            }
        }

        public Font TextFont
        {
            get
            {
                return pFont;
            }

            set
            {
                pFont = value;
            }
        }

        public float RotateAngle
        {
            get
            {
                return pAngle;
            }

            set
            {
                pAngle = value;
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

        public bool DispStartStopCode
        {
            get
            {
                return pDispStartStopCode;
            }

            set
            {
                pDispStartStopCode = value;
            }
        }

        public float KuroBarChousei
        {
            get
            {
                return this.pKuroBarChousei;
            }
            set
            {
                this.pKuroBarChousei = value;
            }
        }

        public float ShiroBarChousei
        {
            get
            {
                return this.pShiroBarChousei;
            }
            set
            {
                this.pShiroBarChousei = value;
            }
        }

        public void Draw(string code)
        {
        }

        /// <summary>
        /// Fields are assigned before validation, so an early return still leaves the new values
        /// stored. A null or empty code, or a non-positive height or width, returns without drawing
        /// or throwing; all other checks happen in pDraw.
        /// </summary>
        public void Draw(string code, float x, float y, float width, float height)
        {
            pX = x;
            pY = y;
            pCode = code;
            pWidth = width;
            pHeight = height;

            if (pCode == null)
            {
                return;
            }
            if (pCode == "")
            {
                return;
            }

            if (pHeight <= 0)
            {
                return;
            }
            if (pWidth <= 0)
            {
                return;
            }

            pDraw();
        }

        public void DrawDirect(string code, float x, float y, float width, float height)
        {
        }

        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
        {
            pX = x;
            pY = y;
            pCode = code;
            pMinLineWidth = minLineWidth;
            pHeight = height;

            if (pCode == null)
            {
                return;
            }
            if (pCode == "")
            {
                return;
            }

            if (pHeight <= 0)
            {
                return;
            }
            if (pMinLineWidth <= 0)
            {
                return;
            }

            pDrawDelicate();
        }

        #region メソッド...

        /// <summary>
        /// Runs in a fixed order: transform, validate, size the bitmap, paint, place the image,
        /// place the text. The bitmap is sized by a first pass that only advances aX; the painting
        /// pass repeats the same advances, so the two passes must stay in step or the image is
        /// clipped or padded.
        /// </summary>
        private void pDraw()
        {
            //回転
            contents_.Rotate(pAngle, (pX * pScale), (pY * pScale) + (pHeight * pScale));
            // The rotation just above pivots on the scaled point (pX, pY + pHeight); both
            // transforms are applied before any validation runs.
            contents_.ScaleTransform(pScale, pScale);

            // a check digit string is NUMERIC ...
            try
            {
                // Only parsing as Int64 is tested here; length is checked later, so a digit string
                // too large for Int64 is reported as errJAN13BadChar rather than errJAN13BadLen.
                Int64.Parse(pCode);
            }
            catch
            {
                throw new Pelrira.BarCode.errJAN13BadChar();
            }

            // evaluate check digit to be right
            CheckDigit c = new CheckDigit();
            string jan;
            // A 13-character code must already end in the digit Modulus10W3 returns for its first
            // 12; a 12-character code has that digit appended, so jan always holds 13 digits after
            // this block.
            if (pCode.Length == 13)
            {
                if (pCode.Substring(12, 1) != c.Modulus10W3(pCode.Substring(0, 12)))
                {
                    throw new Pelrira.BarCode.errJAN13CheckDigit();
                }
                jan = pCode;
            }
            else if (pCode.Length == 12)
            {
                jan = pCode + c.Modulus10W3(pCode.Substring(0, 12));
            }
            else
            {
                throw new Pelrira.BarCode.errJAN13BadLen();
            }
            // The leading digit gets no bars of its own; it only chooses, through aParA, which
            // aQuzR row each first-half digit uses.
            int aTop = Int32.Parse(jan.Substring(0, 1));
            string aFirstHalf = jan.Substring(1, 6);
            string aSecondHalf = jan.Substring(7, 6);
            // Indexed as [row, digit]; bits 6 down to 0 of an entry give a digit's seven modules
            // from left to right, and a set bit paints black.
            int[,] aQuzR =
                new int[,]{
                    {13, 25, 19, 61, 35, 49, 47, 59, 55, 11}, 
                    { 39, 51, 27, 33, 29, 57, 5, 17, 9, 23}
                }
            ;
            // Indexed by aTop; bits 5 down to 0 choose the aQuzR row for first-half digits 0 to 5.
            int[] aParA = new int[] { 0, 11, 13, 14, 19, 25, 28, 21, 22, 26 };
            int[] aParC = new int[]{114, 102, 108, 66, 92, 78, 80, 68, 72, 116};

            // One pixel taller than requested; guard bars add aWh below this.
            float aHeight = (pHeight + 1); // 高さ
            float w4 = 2;
            float w1 = (5); //ゆらぎ修正　ついでに整数的な数値に
            // Every module below uses aQuzCd[0], so each of the 95 modules is 2 pixels wide.
            float[] aQuzCd = new float[] { w4, w1, w4, w1 };
            // Sizing pass: 3 + 6×7 + 5 + 6×7 + 3 = 95 modules at 2 pixels each, so aX ends at 190.
            float aX = (0);

            // start code 3
            for (int i = 0; i < 3; i++)
            {
                aX += aQuzCd[0]; // 白
            }

            // Bit 5 is tested for the first digit; shifting right by quzPart reaches bit 0 for the
            // sixth.
            int aMask = 1 << 5;

            // 前半6桁部用
            for (int i = 0; i < aFirstHalf.Length; i++)
            {
                for (int j = 0; j < 7; j++)
                {
                    aX += aQuzCd[0]; // 白
                }
            }

            // middle code 5
            for (int i = 0; i < 5; i++)
            {
                aX += aQuzCd[0]; // 白
            }

            // 後半6桁部用
            for (int i = 0; i < aSecondHalf.Length; i++)
            {
                for (int j = 0; j < 7; j++)
                {
                    aX += aQuzCd[0]; // 白
                }
            }

            // end code 3
            for (int i = 0; i < 3; i++)
            {
                aX += aQuzCd[0]; // 白
            }


            float aMaxX = aX;

            float aWh;// 白黒先修正
            // aWh is the extra length of the guard bars, converted from 0.19 cm by cm.CmToPoint;
            // in kintou mode it is 0, so all bars end level.
            if (pKintou) aWh = 0;
            else aWh = cm.CmToPoint((float)0.19); // 白黒線修正

            System.Drawing.Brush aKuroBrush = System.Drawing.Brushes.Black;
            System.Drawing.Brush aHakuBrush = System.Drawing.Brushes.White;

            // The int casts truncate fractional sizes; the height leaves room for guard bars
            // extended by aWh.
            Image aPicture = new Bitmap((int)aMaxX, (int)(aHeight + aWh));
            Graphics aG = Graphics.FromImage(aPicture);

            // Pixel units keep rectangle coordinates equal to the module arithmetic.
            aG.PageUnit = GraphicsUnit.Pixel;
            // White fill first, so any module not painted black reads as a space.
            aG.FillRectangle(aHakuBrush, 0, 0, aPicture.Width, aPicture.Height);

            aX = (0);
            // Slot 0 marks a point left of the start guard; slots 1 to 12 take the left edge of
            // each drawn digit, so slot i lines up with jan digit i.
            float[] aTiSaX = new float[jan.Length + 1];
            int aTiSaX_Idx = 0;

            // start code
            if ((pTw == true) && (pKintou == false))
            {
                // Slot 0 is written, but digit 0's text uses its own offset instead.
                aTiSaX[aTiSaX_Idx++] = (aX - cm.CmTo(aG, 1));
            }
            // Black, white, black, one module each, and extended by aWh.
            for (int quzC = 0; quzC < 3; quzC++)
            {
                // 偶数の場合は黒
                int cd = 0;
                if (quzC % 2 == 0)
                {
                    aG.FillRectangle(aKuroBrush, aX, 0, aQuzCd[cd], aHeight + aWh);
                }

                aX += aQuzCd[cd];
            }


            int aIdx;

            // 前半6桁部
            for (int quzPart = 0; quzPart < aFirstHalf.Length; quzPart++)
            {
                if ((pTw == true) && (pKintou == false))
                {
                    aTiSaX[aTiSaX_Idx++] = (aX);
                }

                // For example, quzPart 0 tests bit 5 of aParA[aTop]; a leading digit whose entry
                // is 0 keeps all six digits in row 0.
                if ((aParA[aTop] & (aMask >> quzPart)) != 0) // 0-9の右シフト
                {
                    aIdx = 1;
                }
                else
                {
                    aIdx = 0;
                }

                int digit;
                digit = int.Parse(aFirstHalf.Substring(quzPart, 1));
                // Each iteration advances 2 pixels whether or not it paints, so every digit takes
                // exactly 14 pixels.
                int b = 1 << 6;
                for (int i = 0; i < 7; i++)
                {
                    if ((aQuzR[aIdx, digit] & (b >> i)) != 0)
                    {
                        // Digit bars are aHeight tall, without the aWh extension.
                        aG.FillRectangle(aKuroBrush, aX, 0, aQuzCd[0], aHeight);
                    }

                    aX += aQuzCd[0];
                }
            }


            // middle code 5
            for (int quzC = 0; quzC < 5; quzC++)
            {
                // 偶数の場合は白
                int cd = 0;
                // White, black, white, black, white: only the odd positions are painted, and they
                // are extended by aWh.
                if (quzC % 2 != 0)
                {
                    aG.FillRectangle(aKuroBrush, aX, 0, aQuzCd[cd], aHeight + aWh);
                }

                aX += aQuzCd[cd];
            }

            // 後半6桁部
            for (int quzPart = 0; quzPart < aSecondHalf.Length; quzPart++)
            {
                if ((pTw == true) && (pKintou == false))
                {
                    aTiSaX[aTiSaX_Idx++] = (aX);
                }

                int digit = int.Parse(aSecondHalf.Substring(quzPart, 1));
                int b = 1 << 6;
                for (int i = 0; i < 7; i++)
                {
                    // Second-half digits always use aParC, whatever the leading digit is.
                    if ((aParC[digit] & (b >> i)) != 0)
                    {
                        aG.FillRectangle(aKuroBrush, aX, 0, aQuzCd[0], aHeight);
                    }

                    aX += aQuzCd[0];
                }
            }

            // end code 3
            for (int quzC = 0; quzC < 3; quzC++)
            {
                // 偶数の場合は黒
                int cd = 0;
                // Same black, white, black pattern as the start guard.
                if (quzC % 2 == 0)
                {
                    aG.FillRectangle(aKuroBrush, aX, 0, aQuzCd[cd], aHeight + aWh);
                }

                aX += aQuzCd[cd];
            }


            // The non-kintou image is placed pHeight + aWh tall so the extended guards fit; the
            // kintou image is placed pHeight tall.
            if (pKintou == false) // 白黒先修正
            {
                aWh = cm.CmToPoint((float)0.19); // 白黒線修正
                contents_.DrawImage_QR(aPicture, pX, pY, pWidth, (pHeight + aWh));
            }
            else
            {
                contents_.DrawImage_Barcode(aPicture, pX, pY, pWidth, pHeight);
            }

            //文字列追加
            if (pTw == true)
            {
                if (pKintou == false)
                {
                    // Digit 0 sits 0.3 cm left of pX, on the text line at pY + pHeight + 1.
                    contents_.DrawString(jan.Substring(0, 1), pFont, aKuroBrush, (pX - cm.CmTo(aG, (float)0.3)), (pY + pHeight + 1)); // TEXT追加
                    for (int i = 1; i < jan.Length; i++)
                    {
                        // Here aX equals 190, so aTiSaX[i] * pWidth / aX maps a bitmap pixel to
                        // the target width. For example, digit 1 at pixel 6 lands at pX + 6 *
                        // pWidth / 190, and digit 7 at pixel 6 + 84 + 10 = 100 lands at pX + 100 *
                        // pWidth / 190.
                        contents_.DrawString(jan.Substring(i, 1), pFont, aKuroBrush, (pX + (aTiSaX[i] * pWidth / aX)), (pY + pHeight + 1)); // TEXT追加
                    }
                }
                else
                {
                    // Usable width is pWidth minus the font size (via cm.PointTo) minus 0.1 cm,
                    // split into 12 gaps for 13 digits; digit i sits i gaps right of pX plus 0.05
                    // cm.
                    float w123 = ((pWidth - cm.PointTo(aG, pFont.SizeInPoints) - cm.CmTo(aG, (float)0.1)) / (jan.Length - 1));
                    for (int i = 0; i < jan.Length; i++)
                    {
                        contents_.DrawString(jan.Substring(i, 1), pFont, aKuroBrush, (pX + ((i) * w123) + cm.CmTo(aG, (float)0.05)), (pY + aHeight)); // TEXT追加
                    }
                }
            }

            var se = cm.Seihin;

            // The Graphics is disposed only after the last CmTo and PointTo calls, because those
            // take aG.
            aG.Dispose();
        }

        private void pDrawDelicate()
        {
        }
        #endregion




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
