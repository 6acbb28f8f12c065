/*
 * Every public draw call stores the position, size and code in fields, gets a Code128Encoder from
 * the virtual Encode, and passes it to pDraw. pDraw turns the contents, fills a small white bitmap
 * through the encoder's Layout callback, and hands it to Contents.DrawImage_Barcode. It then
 * writes the text in one of three ways, chosen by pConviText, TextWrite and TextKintou.
 * RunConvenience is the only method that sets pConviText, and it clears it again when it finishes.
 * The overloads that take an image path do nothing.
 */
using System;
using System.Drawing;
using Pelrira.BarCode;

namespace Pelrira.Reports
{
    /// <summary>
    /// Draws Code 128 into PDF contents (points): the bars as a picture stretched over the box,
    /// the text through Contents.DrawString.
    /// </summary>
    internal class Code128Pdf : IBarCode
    {
        private Pdf.Contents contents_;
        private Common cm = new Common();
        private float pX;
        private float pY;
        private float pWidth;
        private float pHeight;
        private string pCode = "";
        private bool pTw = true;
        private bool pKintou;
        private float pScale = 1f;
        private float pAngle;
        private Font pFont = new Font("Arial", 9);
        private float pKuroBarChousei;
        private float pShiroBarChousei;
        /// <summary>
        /// The two lines of convenience-store text. This field is not null only while
        /// RunConvenience is running; the finally block there clears it, so a later Draw writes the
        /// normal labels again.
        /// </summary>
        private string[] pConviText;

        public Code128Pdf(Pdf.Contents c)
        {
            contents_ = c;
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

        public Font TextFont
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

        public float KuroBarChousei
        {
            get { return pKuroBarChousei; }
            set { pKuroBarChousei = value; }
        }

        public float ShiroBarChousei
        {
            get { return pShiroBarChousei; }
            set { pShiroBarChousei = value; }
        }

        public float ImgDpi { get; set; }

        public GraphicsUnit ImgDrawUnit { get; set; }

        /// <summary>
        /// Every drawing path gets its modules from here, so a subclass can override this to change
        /// how the code is encoded.
        /// </summary>
        internal virtual Code128Encoder Encode(string code)
        {
            return Code128Encoder.Encode(code, false);
        }

        /// <summary>Null or empty code and non-positive sizes draw nothing.</summary>
        public void Draw(string code, float x, float y, float width, float height)
        {
            pX = x;
            pY = y;
            pCode = code;
            pWidth = width;
            pHeight = height;
            if (string.IsNullOrEmpty(pCode) || pHeight <= 0 || pWidth <= 0) { return; }
            pDraw(Encode(pCode));
        }

        /// <summary>The box is as wide as the modules at minLineWidth points each.</summary>
        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
        {
            if (string.IsNullOrEmpty(code) || height <= 0 || minLineWidth <= 0) { return; }
            pX = x;
            pY = y;
            pCode = code;
            pHeight = height;
            Code128Encoder enc = Encode(code);
            // Example: a symbol of 90 modules at minLineWidth 0.5 gives a box 45 points wide.
            pWidth = enc.Modules * minLineWidth;
            pDraw(enc);
        }

        /// <summary>A PDF has no device pixels: the same as Draw.</summary>
        public void DrawDirect(string code, float x, float y, float width, float height)
        {
            Draw(code, x, y, width, height);
        }

        /// <summary>The convenience-store layout (see EAN128.DrawConvenience): module 2/300 inch.</summary>
        internal void RunConvenience(string code, float x, float y, float height)
        {
            Code128Encoder enc = Encode(code);
            // With TextWrite off, pConviText stays null and pTw is false, so pDraw writes no text
            // at all.
            pConviText = pTw ? Code128Encoder.ConvenienceText(code) : null;
            pX = x;
            pY = y;
            pCode = code;
            pHeight = height;
            // There are 72 points to the inch, so each module is 72 × 2 / 300 = 0.48 pt; 100
            // modules give 48 pt.
            pWidth = enc.Modules * 72f * 2f / 300f;
            try
            {
                pDraw(enc);
            }
            finally
            {
                pConviText = null;
            }
        }

        private void pDraw(Code128Encoder enc)
        {
            // The pivot passed to Rotate is the scaled bottom-left corner of the box, (pX, pY +
            // pHeight) × pScale. The scale is applied after the rotation.
            contents_.Rotate(pAngle, pX * pScale, pY * pScale + pHeight * pScale);
            contents_.ScaleTransform(pScale, pScale);
            // The picture holds 2 pixels a module and is stretched over pWidth by pHeight.
            float[] symX;
            using (Bitmap img = new Bitmap(enc.Modules * 2, 2))
            {
                using (Graphics g = Graphics.FromImage(img))
                {
                    g.PageUnit = GraphicsUnit.Pixel;
                    g.Clear(Color.White);
                    symX = enc.Layout(0f, 2f, 2f, (left, w) => g.FillRectangle(Brushes.Black, left, 0f, w, 2f));
                }
                contents_.DrawImage_Barcode(img, pX, pY, pWidth, pHeight);
            }
            // This converts bitmap pixels to points. Example: pWidth 100 pt over 50 modules is 100
            // px, so rate is 1.
            float rate = pWidth / (enc.Modules * 2f);
            if (pConviText != null)
            {
                // The first line sits 0.1 cm below the bars, and the second one font size lower.
                float lineY = pY + pHeight + cm.CmToPoint(0.1f);
                contents_.DrawString(pConviText[0], pFont, Brushes.Black, pX, lineY);
                contents_.DrawString(pConviText[1], pFont, Brushes.Black, pX, lineY + pFont.SizeInPoints);
            }
            else if (pTw)
            {
                if (!pKintou)
                {
                    for (int i = 0; i < enc.Labels.Count; i++)
                    {
                        // Each label is placed at its module position, scaled by rate, 1 pt below
                        // the bars.
                        contents_.DrawString(enc.Labels[i], pFont, Brushes.Black, pX + Code128Encoder.LabelX(symX, enc.LabelPos[i]) * rate, pY + pHeight + 1);
                    }
                }
                else
                {
                    // Even spacing: the width, less one font size and 0.1 cm, over the gaps.
                    string text = enc.Text;
                    // Example: pWidth 100, a 9 pt font and 0.1 cm ≈ 2.835 pt leave 88.165 pt. Ten
                    // characters give a pitch of 88.165 / 9 ≈ 9.80 pt. A single character gets
                    // pitch 0 and sits 0.05 cm in from pX.
                    float pitch = text.Length > 1 ? (pWidth - pFont.SizeInPoints - cm.CmToPoint(0.1f)) / (text.Length - 1) : 0f;
                    for (int i = 0; i < text.Length; i++)
                    {
                        contents_.DrawString(text.Substring(i, 1), pFont, Brushes.Black, pX + i * pitch + cm.CmToPoint(0.05f), pY + pHeight + 1);
                    }
                }
            }
        }

        /// <summary>
        /// PDF output makes no image file, so this overload and the two below draw nothing.
        /// </summary>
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
