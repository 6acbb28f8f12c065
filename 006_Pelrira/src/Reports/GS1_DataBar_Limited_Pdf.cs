/*
 * Draws a GS1 DataBar Limited symbol, or another kind through the virtual Encode, onto a PDF
 * page's Contents. Draw and DrawDelicate store the code, position and box in fields and pass the
 * encoded symbol to pDraw. pDraw sets the rotation and DrawScale, paints the modules into a bitmap
 * at two pixels a module, and stretches that bitmap over the box. When TextWrite is set, it then
 * writes the symbol's text under the bars. The settings are fields that keep their values from one
 * call to the next.
 */
using System;
using System.Drawing;
using Pelrira.BarCode;

namespace Pelrira.Reports
{
    /// <summary>
    /// GS1 DataBar Limited into a PDF page (see GS1_DataBar_Limited for the code): the modules are
    /// drawn into a picture at 2 pixels a module, which is stretched over the box.
    /// </summary>
    internal class GS1_DataBar_Limited_Pdf : IBarCode
    {
        private Pdf.Contents contents_;
        private Common cm = new Common();
        private float pX;
        private float pY;
        private float pWidth;
        private float pHeight;
        private string pCode = "";
        /// <summary>
        /// By default the text is written, and spaced evenly.
        /// </summary>
        private bool pTw = true;
        private bool pKintou = true;
        /// <summary>
        /// At 1, the pivot and the drawing are unscaled.
        /// </summary>
        private float pScale = 1f;
        private float pAngle;
        private Font pFont = new Font("Arial", 9);
        private float pKuroBarChousei;
        private float pShiroBarChousei;

        public GS1_DataBar_Limited_Pdf(Pdf.Contents c)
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

        internal float DrawScale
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

        /// <summary>The modules of a code; GS1_DataBar_Expanded_Pdf encodes its own kind.</summary>
        internal virtual DataBarSymbol Encode(string code)
        {
            return GS1_DataBar_Limited.EncodeLimited(code);
        }

        public void Draw(string code, float x, float y, float width, float height)
        {
            pX = x;
            pY = y;
            pCode = code;
            pWidth = width;
            pHeight = height;
            // The fields are stored before this check, so a rejected call still overwrites the
            // last position and code.
            if (string.IsNullOrEmpty(pCode) || pHeight <= 0 || pWidth <= 0) { return; }
            pDraw(Encode(pCode));
        }

        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
        {
            // This check comes before any field is set, so a rejected call leaves the stored
            // values as they were.
            if (string.IsNullOrEmpty(code) || height <= 0 || minLineWidth <= 0) { return; }
            pX = x;
            pY = y;
            pCode = code;
            pHeight = height;
            DataBarSymbol symbol = Encode(code);
            // The width follows from the module count: 50 modules at 0.5 pt each give a 25 pt box.
            pWidth = symbol.Modules * minLineWidth;
            pDraw(symbol);
        }

        public void DrawDirect(string code, float x, float y, float width, float height)
        {
            Draw(code, x, y, width, height);
        }

        private void pDraw(DataBarSymbol symbol)
        {
            // Rotate replaces the page transform, so it must run before ScaleTransform. The pivot
            // is the box's lower-left corner, multiplied by DrawScale.
            contents_.Rotate(pAngle, pX * pScale, pY * pScale + pHeight * pScale);
            contents_.ScaleTransform(pScale, pScale);
            // Rows are measured in points, then drawn at 2 pixels a module.
            float module = pWidth / symbol.Modules;
            // Pixels per point. For example, 100 pt over 50 modules gives 2 pt a module and a rate
            // of 1.
            float rate = 2f / module;
            // This first pass only measures: the callback does nothing, and the result is the
            // bars' height in points. The image is placed at that height, not at pHeight.
            float barsHeight = symbol.Layout(0f, 0f, module, pHeight, r => { });
            // The bitmap's height is rounded up and is never less than one pixel.
            using (Bitmap img = new Bitmap(symbol.Modules * 2, Math.Max(1, (int)Math.Ceiling(barsHeight * rate))))
            {
                using (Graphics g = Graphics.FromImage(img))
                {
                    g.PageUnit = GraphicsUnit.Pixel;
                    g.Clear(Color.White);
                    // This pass uses 2-pixel modules and a height scaled by rate, so it keeps the
                    // proportions of the measuring pass.
                    symbol.Layout(0f, 0f, 2f, pHeight * rate, r => g.FillRectangle(Brushes.Black, r));
                }
                // The bitmap is stretched back over pWidth by barsHeight points.
                contents_.DrawImage_QR(img, pX, pY, pWidth, barsHeight);
            }
            if (pTw)
            {
                string text = symbol.Text;
                if (pKintou)
                {
                    // Even spacing: the width, less one font size and 0.1 cm, over the gaps.
                    float pitch = (pWidth - pFont.SizeInPoints - cm.CmToPoint(0.1f)) / (text.Length - 1);
                    for (int i = 0; i < text.Length; i++)
                    {
                        // Each character is offset 0.05 cm from the left and placed 1 pt below the
                        // bars.
                        contents_.DrawString(text.Substring(i, 1), pFont, Brushes.Black, pX + i * pitch + cm.CmToPoint(0.05f), pY + barsHeight + 1);
                    }
                }
                else
                {
                    contents_.DrawString(text, pFont, Brushes.Black, pX, pY + barsHeight + 1);
                }
            }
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
