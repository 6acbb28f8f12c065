/*
 * Renders a 12-digit bar code into a bitmap and places it, with optional digit text, on the PDF
 * contents object given to the constructor. Callers set the style properties, then call Draw with
 * a code and a target box; Draw stores these in fields and runs pDraw unless the code is empty or
 * a size is non-positive. pDraw transforms contents_, checks the characters with cm.IsNumeric,
 * validates or completes the check digit, and paints 95 two-pixel modules, merging adjacent black
 * modules into single rectangles. The bitmap goes to contents_, and digit text follows, with the
 * first and last digits printed outside the guard bars.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;

using Pelrira.BarCode;

namespace Pelrira.Reports
{
    /// <summary>
    /// Each Draw call overwrites the previous call's position, size and code in the fields below
    /// before pDraw reads them, so one instance draws one bar code at a time.
    /// </summary>
    internal class UPC_APdf : IBarCode
    {
        /// <summary>
        /// Receives every transform, image and string this class emits; it is fixed at
        /// construction.
        /// </summary>
        Pelrira.Reports.Pdf.Contents contents_;
        float pX, pY;
        /// <summary>
        /// When true, guard bars get no extra height, the bitmap goes through DrawImage_Barcode,
        /// and all twelve digits are spaced evenly.
        /// </summary>
        bool pKintou;
        /// <summary>
        /// Target box; the 190-pixel-wide bitmap is stretched to pWidth.
        /// </summary>
        float pHeight, pWidth;
        float pAngle;
        bool pDispStartStopCode;
        float pKuroBarChousei;
        float pShiroBarChousei;
        float pMinLineWidth = 2.0f;
        string pCode = "";
        /// <summary>
        /// Gates the digit text and the recording of per-digit X positions in aTiSaX.
        /// </summary>
        bool pTw = true;
        float pScale = 1.0f;
        /// <summary>
        /// Supplies IsNumeric, CmTo, CmToPoint and PointTo for the character check, guard-bar
        /// length and text offsets.
        /// </summary>
        Pelrira.BarCode.Common cm = new Common();
        System.Drawing.Font pFont = new System.Drawing.Font("Arial", 9.0f);

        public UPC_APdf(Pelrira.Reports.Pdf.Contents c)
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
        /// stored. A null or empty code, or a non-positive height or width, returns without
        /// drawing; every other check is made in pDraw.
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
        /// place the text. Painting merges black runs, but it must still advance aX by exactly 2
        /// pixels per module, or the sizing pass and the painted image disagree.
        /// </summary>
        private void pDraw()
        {
            //回転
            contents_.Rotate(pAngle, (pX * pScale), (pY * pScale) + (pHeight * pScale));
            // The rotation just above pivots on the scaled point (pX, pY + pHeight); both
            // transforms are applied before the code is checked.
            contents_.ScaleTransform(pScale, pScale);

            // a check digit string is NUMERIC ...
            string aText = this.pCode;
            // cm.IsNumeric decides character validity here, and a code it rejects raises
            // errUPC_ABadChar before any length check.
            if (cm.IsNumeric(aText) == false)
            {
                throw new Pelrira.BarCode.errUPC_ABadChar();
            }

            // evaluate check digit to be right
            CheckDigit c = new CheckDigit();
            // A 12-character code must end in the digit Modulus10W3 returns for its first 11; an
            // 11-character code has that digit appended, so aText always holds 12 digits.
            if (aText.Length == 12)
            {
                if (aText.Substring(11, 1) != c.Modulus10W3(aText.Substring(0, 11)))
                {
                    throw new Pelrira.BarCode.errUPC_ACheckDigit();
                }
            }
            else if (aText.Length == 11)
            {
                aText = aText + c.Modulus10W3(aText.Substring(0, 11));
            }
            else
            {
                throw new Pelrira.BarCode.errUPC_ABadLen();
            }

            // All twelve digits get bars, six on each side of the middle guard.
            string aFirstHalf = aText.Substring(0, 6);
            string aSecondHalf = aText.Substring(6, 6);

            int[] aParA = new int[] { 0, 11, 13, 14, 19, 25, 28, 21, 22, 26 };
            // Used by all first-half digits; bits 6 down to 0 of an entry give the seven modules
            // from left to right, and a set bit paints black.
            int[] aQuzR = new int[] { 13, 25, 19, 61, 35, 49, 47, 59, 55, 11 };
            // Used by all second-half digits, read in the same bit order.
            int[] aParC = new int[] { 114, 102, 108, 66, 92, 78, 80, 68, 72, 116 };

            // One pixel taller than requested; guard bars add aWh below this.
            float aHeight = (pHeight + 1); // 高さ
            float w4 = 2;
            float w1 = 5; //ゆらぎ修正　ついでに整数的な数値に
            // Only aQuzCd[0] is read below, so each module is 2 pixels wide.
            float[] aQuzCd = new float[] { w4, w1, w4, w1 };
            // Sizing pass: 3 + 6×7 + 5 + 6×7 + 3 = 95 modules at 2 pixels each, so aX ends at 190.
            float aX = 0;

            // start code 3
            for (int i = 0; i < 3; i++)
            {
                aX += aQuzCd[0]; // 白
            }


            // 前半6桁部用
            for (int k = 0; k < aFirstHalf.Length; k++)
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
            for (int k = 0; k < aSecondHalf.Length; k++)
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
            // Extra guard-bar length converted from 0.19 cm; 0 in kintou mode, so all bars end
            // level.
            if (pKintou) aWh = 0;
            else aWh = cm.CmToPoint((float)0.19); // 白黒線修正

            System.Drawing.Brush aKuroBrush = System.Drawing.Brushes.Black;
            System.Drawing.Brush aHakuBrush = System.Drawing.Brushes.White;

            // The int casts truncate fractional sizes; the height leaves room for the extended
            // guards.
            Image aPicture = new Bitmap((int)aMaxX, (int)(aHeight + aWh));
            Graphics aG = Graphics.FromImage(aPicture);

            // Pixel units keep rectangle coordinates equal to the module arithmetic; the white
            // fill makes unpainted modules read as spaces.
            aG.PageUnit = GraphicsUnit.Pixel;
            aG.FillRectangle(aHakuBrush, 0, 0, aPicture.Width, aPicture.Height);

            aX = 0;
            // Slots fill as follows: 0 left of the start guard, 1 to 5 for first-half digits 1 to
            // 5, 6 to 10 for second-half digits 0 to 4, and 11 right of the end guard, so slot i
            // lines up with aText digit i.
            float[] aTiSaX = new float[aText.Length + 1];
            int aTiSaX_Idx = 0;
            if ((pTw == true) && (pKintou == false))
            {
                // Slot 0 is written, but the text loop starts at slot 1, and digit 0 uses its own
                // offset.
                aTiSaX[aTiSaX_Idx++] = (aX - cm.CmTo(aG, 1));
            }


            // start code
            for (int quzC = 0; quzC < 3; quzC++)
            {
                // 偶数の場合は黒
                int cd = 0;
                // Black, white, black, one module each, and extended by aWh.
                if (quzC % 2 == 0)
                {
                    aG.FillRectangle(aKuroBrush, aX, 0, aQuzCd[cd], aHeight + aWh);
                }

                aX += aQuzCd[cd];
            }


            int m;

            // 前半6桁部
            for (int quzPart = 0; quzPart < aFirstHalf.Length; quzPart++)
            {
                // quzPart 0 is skipped because aText digit 0 is printed left of the bars, not
                // under them.
                if ((pTw == true) && (pKintou == false) && (quzPart > 0))
                {
                    aTiSaX[aTiSaX_Idx++] = (aX);
                }

                m = int.Parse(aFirstHalf.Substring(quzPart, 1));
                int mask = 1 << 6;
                // Counts consecutive black modules so that each run is filled as one rectangle.
                int blackWidth = 0;
                for (int quzC = 0; quzC < 7; quzC++)
                {
                    // 該当ビットが立っていたら、塗る
                    if ((aQuzR[m] & (mask >> quzC)) != 0)
                    {
                        blackWidth++;
                    }
                    else
                    {
                        if (blackWidth != 0)
                        {
                            aG.FillRectangle(aKuroBrush, aX, 0, aQuzCd[0] * blackWidth, aHeight);
                            // The advance covers the run plus the current white module. For
                            // example, white, black, black, white: the first white adds 2, the
                            // blacks only count, the second white paints one 4-pixel rectangle and
                            // adds 6, for 8 pixels over 4 modules.
                            aX += aQuzCd[0] * blackWidth + aQuzCd[0];
                            blackWidth = 0;
                        }
                        else
                        {
                            aX += aQuzCd[0];
                        }
                    }
                }
                // A run that reaches the seventh module is painted here, so every digit still
                // advances exactly 14 pixels.
                if (blackWidth != 0)
                {
                    aG.FillRectangle(aKuroBrush, aX, 0, aQuzCd[0] * blackWidth, aHeight);
                    aX += aQuzCd[0] * blackWidth;
                }
            }


            // middle code 5
            for (int quzC = 0; quzC < 5; quzC++)
            {
                // 偶数の場合は白
                int cd = 0;
                // Only the odd positions of the five are painted, giving white, black, white,
                // black, white.
                if (quzC % 2 != 0)
                {
                    aG.FillRectangle(aKuroBrush, aX, 0, aQuzCd[cd], aHeight + aWh);
                }

                aX += aQuzCd[cd];
            }

            // 後半6桁部
            for (int quzPart = 0; quzPart < aSecondHalf.Length; quzPart++)
            {
                // The last second-half digit gets no slot here; its slot is added after the end
                // guard so that its text prints right of the bars.
                if ((pTw == true) && (pKintou == false) && (quzPart < aSecondHalf.Length - 1))
                {
                    aTiSaX[aTiSaX_Idx++] = (aX);
                }

                m = int.Parse(aSecondHalf.Substring(quzPart, 1));
                int mask = 1 << 6;
                int blackWidth = 0;
                for (int quzC = 0; quzC < 7; quzC++)
                {
                    // 該当ビットが立っていたら、塗る
                    if ((aParC[m] & (mask >> quzC)) != 0)
                    {
                        blackWidth++;
                    }
                    else
                    {
                        if (blackWidth != 0)
                        {
                            // Same run merging as the first half, applied to aParC patterns.
                            aG.FillRectangle(aKuroBrush, aX, 0, aQuzCd[0] * blackWidth, aHeight);
                            aX += aQuzCd[0] * blackWidth + aQuzCd[0];
                            blackWidth = 0;
                        }
                        else
                        {
                            aX += aQuzCd[0];
                        }
                    }
                }

                if (blackWidth != 0)
                {
                    aG.FillRectangle(aKuroBrush, aX, 0, aQuzCd[0] * blackWidth, aHeight);
                    aX += aQuzCd[0] * blackWidth;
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

            if ((pTw == true) && (pKintou == false))
            {
                // Slot 11 sits an eighth of CmTo(aG, 1) past the end guard's right edge, which is
                // where the last digit prints.
                aTiSaX[aTiSaX_Idx++] = (aX + cm.CmTo(aG, 1) / 8);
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

            if (pTw == true)
            {
                if (pKintou == false)
                {
                    // Digit 0 sits 0.3 cm left of pX, on the text line at pY + pHeight + 1.
                    contents_.DrawString(aText.Substring(0, 1), pFont, aKuroBrush, (pX - cm.CmTo(aG, (float)0.3)), (pY + pHeight + 1)); // TEXT追加
                    for (int i = 1; i < aText.Length; i++)
                    {
                        // Here aX equals 190, so each slot's pixel is scaled to the target width.
                        // For example, digit 1 at pixel 6 + 14 = 20 lands at pX + 20 * pWidth /
                        // 190.
                        contents_.DrawString(aText.Substring(i, 1), pFont, aKuroBrush, (pX + (aTiSaX[i] * pWidth / aX)), (pY + pHeight + 1)); // TEXT追加
                    }
                }
                else
                {
                    // Usable width is pWidth minus the font size (via cm.PointTo) minus 0.1 cm,
                    // split into 11 gaps for 12 digits; digit i sits i gaps right of pX plus 0.05
                    // cm.
                    float w123 = ((pWidth - cm.PointTo(aG, pFont.SizeInPoints) - cm.CmTo(aG, (float)0.1)) / (aText.Length - 1));
                    for (int i = 0; i < aText.Length; i++)
                    {
                        contents_.DrawString(aText.Substring(i, 1), pFont, aKuroBrush, (pX + ((i) * w123) + cm.CmTo(aG, (float)0.05)), (pY + pHeight + 1)); // TEXT追加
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
