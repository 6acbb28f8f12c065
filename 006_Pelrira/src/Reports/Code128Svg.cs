/*
 * Each drawing call sets a module width in px and passes an encoder from the virtual Encode to
 * pDraw. Draw derives the module from a width in mm, DrawDelicate takes it as given, and
 * RunConvenience fixes it at 0.64 px. pDraw converts pX from mm to px and lets the encoder's
 * Layout emit one line element for each bar. It then writes the text through WriteText, choosing
 * the convenience lines, the labels or evenly spaced characters. pConviText is set only for the
 * length of RunConvenience. DrawDirect and the image-path overloads write nothing.
 */
using System;
using System.Drawing;
using System.Globalization;
using Pelrira.BarCode;

namespace Pelrira.Reports
{
    /// <summary>
    /// Writes Code 128 as SVG line and text elements through PmSvgOutput: x in px at 96 px per
    /// inch, y in mm, one line a bar (as wide as the bar) at its middle.
    /// </summary>
    class Code128Svg : IBarCode
    {
        private PmSvgOutput pOutput;
        private float pX;
        private float pY;
        private float pHeight;
        private float pMinLineWidth = 1f;
        private string pCode = "";
        private bool pTw = true;
        private bool pKintou;
        private float pScale = 1f;
        private float pAngle;
        private float pKuroBarChousei;
        private float pShiroBarChousei;
        private Font pFont = new Font("Arial", 9);
        /// <summary>
        /// Holds the convenience text only while RunConvenience is running; it is cleared in its
        /// finally block.
        /// </summary>
        private string[] pConviText;

        public Code128Svg(PmSvgOutput output)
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

        /// <summary>Added to every bar module, in px.</summary>
        public float KuroBarChousei
        {
            get { return pKuroBarChousei; }
            set { pKuroBarChousei = value; }
        }

        /// <summary>Added to every space module, in px.</summary>
        public float ShiroBarChousei
        {
            get { return pShiroBarChousei; }
            set { pShiroBarChousei = value; }
        }

        public float ImgDpi { get; set; }

        public GraphicsUnit ImgDrawUnit { get; set; }

        /// <summary>
        /// Every drawing path encodes through here, so a subclass can override this to change the
        /// modules.
        /// </summary>
        internal virtual Code128Encoder Encode(string code)
        {
            return Code128Encoder.Encode(code, false);
        }

        /// <summary>
        /// x, y, width and height in mm. The module is the whole number of px that fits the width
        /// (at least 1). Null, empty or a non-positive size writes nothing.
        /// </summary>
        public void Draw(string code, float x, float y, float width, float height)
        {
            pX = x;
            pY = y;
            pCode = code;
            pHeight = height;
            if (string.IsNullOrEmpty(pCode) || pHeight <= 0 || width <= 0) { return; }
            Code128Encoder enc = Encode(pCode);
            // The module is truncated to whole px. Example: 50 mm is 50 / 25.4 × 96 ≈ 188.98 px,
            // and over 90 modules that gives 2.099, so 2 px. The symbol then comes out narrower
            // than the width asked for. With 200 modules the result is 0, which the next line
            // raises to 1.
            pMinLineWidth = (int)((width / 25.4 * 96) / enc.Modules);
            if (pMinLineWidth == 0) { pMinLineWidth = 1; }
            pDraw(enc);
        }

        /// <summary>
        /// SVG has no device pixels, so this call writes nothing.
        /// </summary>
        public void DrawDirect(string code, float x, float y, float width, float height)
        {
            // 該当svg出力対象無
        }

        /// <summary>The module is minLineWidth px.</summary>
        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
        {
            pX = x;
            pY = y;
            pCode = code;
            pMinLineWidth = minLineWidth;
            pHeight = height;
            // The fields are assigned before this check, but a rejected call writes nothing.
            if (string.IsNullOrEmpty(pCode) || pHeight <= 0 || pMinLineWidth <= 0) { return; }
            pDraw(Encode(pCode));
        }

        /// <summary>The convenience-store layout (see EAN128.DrawConvenience): module 2/300 inch.</summary>
        internal void RunConvenience(string code, float x, float y, float height)
        {
            Code128Encoder enc = Encode(code);
            pConviText = pTw ? Code128Encoder.ConvenienceText(code) : null;
            pX = x;
            pY = y;
            pCode = code;
            pHeight = height;
            // At 96 px to the inch, 2/300 inch is 96 × 2 / 300 = 0.64 px per module.
            pMinLineWidth = 96f * 2f / 300f;
            try
            {
                pDraw(enc);
            }
            finally
            {
                pConviText = null;
            }
        }

        /// <summary>
        /// Writes up to three decimals with the invariant culture, so the separator is always a
        /// dot. For example, 12.34567 becomes "12.346" and 5.0 becomes "5".
        /// </summary>
        private static string N(double v)
        {
            return v.ToString("0.###", CultureInfo.InvariantCulture);
        }

        private void pDraw(Code128Encoder enc)
        {
            PmSvgOutput output = pOutput;
            // The mm value is converted to px at 96 per inch; for example, 10 mm ≈ 37.795 px.
            float left = (float)(pX / 25.4 * 96);
            // Each bar module is widened by KuroBarChousei and each space module by
            // ShiroBarChousei. The callback gets a bar's left edge bx and its width w, and strokes
            // a line of width w at bx + w/2, so the bar covers bx to bx + w.
            float[] symX = enc.Layout(left, pMinLineWidth + pKuroBarChousei, pMinLineWidth + pShiroBarChousei, (bx, w) =>
            {
                output.WriteStartElement(PmSvgNode.Line);
                output.WriteAttribute(PmSvgAttr.StartX, N(bx + w / 2) + "px");
                output.WriteAttribute(PmSvgAttr.StartY, N(pY) + "mm");
                output.WriteAttribute(PmSvgAttr.EndX, N(bx + w / 2) + "px");
                output.WriteAttribute(PmSvgAttr.EndY, N(pY + pHeight) + "mm");
                output.WriteAttribute(PmSvgAttr.Color, "black");
                output.WriteAttribute(PmSvgAttr.LineWidth, N(w) + "px");
                output.WriteEndElement(null);
            });
            // The baseline sits under the bars by the font size less 0.064 mm a point.
            float textY = pY + pHeight + 0.04f + (pFont.Size / 72 * 25.4f) - (pFont.Size * 0.032f * 2);
            if (pConviText != null)
            {
                WriteText(left, textY, pConviText[0]);
                // The second convenience line sits one font size, converted to mm, below the
                // first.
                WriteText(left, textY + pFont.Size / 72 * 25.4f, pConviText[1]);
            }
            else if (pTw)
            {
                if (!pKintou)
                {
                    for (int i = 0; i < enc.Labels.Count; i++)
                    {
                        // symX already holds px, so the label x needs no further scaling.
                        WriteText(Code128Encoder.LabelX(symX, enc.LabelPos[i]), textY, enc.Labels[i]);
                    }
                }
                else
                {
                    // Even spacing from 1.89 px (half a mm) to one font size and 1.89 px before the end.
                    string text = enc.Text;
                    // The width runs from left to the symX entry at index Values.Count, so the
                    // adjusted bar and space widths are included in it.
                    float width = symX[enc.Values.Count] - left;
                    // Example: 200 px, a 9 pt font (12 px) and 3.78 px leave 184.22 px. Ten
                    // characters give a pitch of about 20.47 px, and a single character gets pitch
                    // 0.
                    float pitch = text.Length > 1 ? (width - (pFont.SizeInPoints / 72 * 96f) - (1.89f * 2)) / (text.Length - 1) : 0f;
                    for (int i = 0; i < text.Length; i++)
                    {
                        WriteText(left + i * pitch + 1.89f, textY, text.Substring(i, 1));
                    }
                }
            }
        }

        private void WriteText(float xPx, float yMm, string s)
        {
            pOutput.WriteStartElement(PmSvgNode.Text);
            pOutput.WriteAttribute(PmSvgAttr.Y, N(yMm) + "mm");
            pOutput.WriteAttribute(PmSvgAttr.X, N(xPx) + "px");
            // Language ID 1033 (English, United States) asks for the English name of the family.
            pOutput.WriteAttribute(PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
            pOutput.WriteAttribute(PmSvgAttr.FontSize, N(pFont.Size) + "pt");
            // Bold text gets Color plus a Bold weight of 70, while regular text gets PaintColor
            // instead.
            if (pFont.Bold)
            {
                pOutput.WriteAttribute(PmSvgAttr.Color, "black");
                pOutput.WriteAttribute(PmSvgAttr.Bold, "70");
            }
            else
            {
                pOutput.WriteAttribute(PmSvgAttr.PaintColor, "black");
            }
            if (pFont.Italic)
            {
                pOutput.WriteAttribute(PmSvgAttr.Italic, "italic");
            }
            // When strikeout and underline are both set, they go into the one Strikeout attribute;
            // underline alone uses its own attribute.
            if (pFont.Strikeout)
            {
                pOutput.WriteAttribute(PmSvgAttr.Strikeout, pFont.Underline ? "line-through underLine" : "line-through");
            }
            else if (pFont.Underline)
            {
                pOutput.WriteAttribute(PmSvgAttr.Underline, "underLine");
            }
            // The start tag is closed by hand before the content, because the text goes between it
            // and the end element.
            pOutput.Write(">");
            pOutput.Write(s);
            pOutput.WriteEndElement(PmSvgNode.Text);
        }

        /// <summary>
        /// SVG output makes no image file, so this overload and the two below write nothing.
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
