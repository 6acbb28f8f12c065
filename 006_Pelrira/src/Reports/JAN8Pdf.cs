/*
 * Renders an 8-digit bar code into a bitmap and places it, with optional digit text, on the PDF
 * contents object given to the constructor. Callers set the style properties first, then call Draw
 * with a code and a target box. Draw stores these in fields and, unless the code is empty or a
 * size is non-positive, runs pDraw. pDraw transforms contents_, validates or completes the check
 * digit, paints 67 two-pixel modules into a white bitmap, hands it to contents_, and prints the
 * digits either under their bars or evenly spaced. Bad characters, lengths or check digits surface
 * as exceptions from pDraw.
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
    internal class JAN8Pdf : IBarCode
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
        /// Target box; the 134-pixel-wide bitmap is stretched to pWidth.
        /// </summary>
        float pHeight, pWidth;
        float pAngle;
        bool pDispStartStopCode;
        float pKuroBarChousei;
        float pShiroBarChousei;
        float pMinLineWidth = 2.0f;
        string pCode = "";
        /// <summary>
        /// Gates the digit text and the recording of per-digit X positions.
        /// </summary>
        bool pTw = true;
        float pScale = 1.0f;
        /// <summary>
        /// Supplies CmTo, CmToPoint and PointTo for guard-bar length and text offsets.
        /// </summary>
        Pelrira.BarCode.Common cm = new Common();
        System.Drawing.Font pFont = new System.Drawing.Font("Arial", 9.0f);

        public JAN8Pdf(Pelrira.Reports.Pdf.Contents c)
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
        /// Fields are set before the checks, so an early return still leaves the new values stored.
        /// An empty or null code, or a non-positive height or width, returns silently; character,
        /// length and check-digit errors are raised only inside pDraw.
        /// </summary>
        public void Draw(string code, float x, float y, float width, float height)
        {
            pX = x;
            pY = y;
            pCode = code;
            pWidth = width;
            pHeight = height;

            if (pCode == "")
            {
                return;
            }
            if (pCode == null)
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
        /// place the text. The sizing pass and the painting pass must advance aX identically, or
        /// the bitmap width no longer matches what is painted.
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
                // Only parsing as Int64 is tested; a code too large for Int64 is reported as
                // errJAN8BadChar, because length is checked afterwards.
                Int64.Parse(pCode);
            }
            catch
            {
                throw new Pelrira.BarCode.errJAN8BadChar();
            }


            // evaluate check digit to be right
            CheckDigit c = new CheckDigit();
            string jan;
            // An 8-character code must end in the digit Modulus10W3 returns for its first 7; a
            // 7-character code has that digit appended, so jan always holds 8 digits.
            if (pCode.Length == 8)
            {
                if (pCode.Substring(7, 1) != c.Modulus10W3(pCode.Substring(0, 7)))
                {
                    throw new Pelrira.BarCode.errJAN8CheckDigit();
                }
                jan = pCode;
            }
            else if (pCode.Length == 7)
            {
                jan = pCode + c.Modulus10W3(pCode.Substring(0, 7));
            }
            else
            {
                throw new Pelrira.BarCode.errJAN8BadLen();
            }
            // All eight digits get bars, four on each side of the middle guard.
            string aFirstHalf = jan.Substring(0, 4);
            string aSecondHalf = jan.Substring(4, 4);
            // Used by all first-half digits; bits 6 down to 0 of an entry give the seven modules
            // from left to right, and a set bit paints black.
            int[] aQuzR = new int[] { 13, 25, 19, 61, 35, 49, 47, 59, 55, 11 };
            // Used by all second-half digits, read in the same bit order.
            int[] aParC = new int[] { 114, 102, 108, 66, 92, 78, 80, 68, 72, 116 };

            // One pixel taller than requested; guard bars add aWh below this.
            float aHeight = (pHeight + 1); // 高さ
            float w4 = 2;
            float w1 = (5); //ゆらぎ修正　ついでに整数的な数値に
            // Every module below uses aQuzCd[0], so each is 2 pixels wide.
            float[] aQuzCd = new float[] { w4, w1, w4, w1 };
            // Sizing pass: 3 + 4×7 + 5 + 4×7 + 3 = 67 modules at 2 pixels each, so aX ends at 134.
            float aX = (0);

            // start code 3
            for (int i = 0; i < 3; i++)
            {
                aX += aQuzCd[0]; // 白
            }


            // 前半4桁部用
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

            // 後半4桁部用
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

            // Pixel units keep rectangle coordinates equal to the module arithmetic.
            aG.PageUnit = GraphicsUnit.Pixel;
            // White fill first, so unpainted modules read as spaces.
            aG.FillRectangle(aHakuBrush, 0, 0, aPicture.Width, aPicture.Height);

            aX = (0);
            // Slots 0 to 7 take each digit's left edge in order, so slot i lines up with jan digit
            // i.
            float[] aTiSaX = new float[jan.Length + 1];
            int aTiSaX_Idx = 0;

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

            // 前半4桁部
            for (int quzPart = 0; quzPart < aFirstHalf.Length; quzPart++)
            {
                if ((pTw == true) && (pKintou == false))
                {
                    aTiSaX[aTiSaX_Idx++] = (aX);
                }

                m = int.Parse(aFirstHalf.Substring(quzPart, 1));
                // The mask starts at bit 6 and is shifted right by quzC, reaching bit 0 on the
                // seventh module.
                int mask = 1 << 6;
                for (int quzC = 0; quzC < 7; quzC++)
                {
                    // 該当ビットが立っていたら、塗る
                    if ((aQuzR[m] & (mask >> quzC)) != 0)
                    {
                        // Digit bars are aHeight tall, without the aWh extension.
                        aG.FillRectangle(aKuroBrush, aX, 0, aQuzCd[0], aHeight);
                    }

                    // Advances on every module, painted or not, so each digit takes 14 pixels.
                    aX += aQuzCd[0];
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

            // 後半4桁部
            for (int quzPart = 0; quzPart < aSecondHalf.Length; quzPart++)
            {
                if ((pTw == true) && (pKintou == false))
                {
                    aTiSaX[aTiSaX_Idx++] = (aX);
                }

                // The second half reads aParC with the same mask walk as the first half.
                m = int.Parse(aSecondHalf.Substring(quzPart, 1));
                int mask = 1 << 6;
                for (int quzC = 0; quzC < 7; quzC++)
                {
                    // 該当ビットが立っていたら、塗る
                    if ((aParC[m] & (mask >> quzC)) != 0)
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
                    for (int i = 0; i < jan.Length; i++)
                    {
                        // Here aX equals 134, so each slot's pixel is scaled to the target width.
                        // For example, digit 0 at pixel 6 lands at pX + 6 * pWidth / 134, and
                        // digit 4 at pixel 6 + 56 + 10 = 72 lands at pX + 72 * pWidth / 134.
                        contents_.DrawString(jan.Substring(i, 1), pFont, aKuroBrush, (pX + (aTiSaX[i] * pWidth / aX)), (pY + pHeight + 1)); // TEXT追加
                    }
                }
                else
                {

                    // Usable width is pWidth minus the font size (via cm.PointTo) minus 0.1 cm,
                    // split into 7 gaps for 8 digits; digit i sits i gaps right of pX plus 0.05
                    // cm.
                    float w123 = ((pWidth - cm.PointTo(aG, pFont.SizeInPoints) - cm.CmTo(aG, (float)0.1)) / (jan.Length - 1));
                    for (int i = 0; i < jan.Length; i++)
                    {
                        contents_.DrawString(jan.Substring(i, 1), pFont, aKuroBrush, (pX + ((i) * w123) + cm.CmTo(aG, (float)0.05)), (pY + pHeight + 1)); // TEXT追加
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
