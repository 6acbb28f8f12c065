using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Pelrira.Reports.Preview
{
    /// <summary>
    /// The screen and printer IPrintDraw: draws the report objects with System.Drawing on a
    /// Graphics whose page unit is the millimetre. With Measure set it draws nothing and only
    /// gathers the page area (mm) that the drawing would cover, in Bounds.
    /// </summary>
    internal class ScreenDraw : IPrintDraw
    {
        private readonly Graphics g_;

        internal ScreenDraw(Graphics g)
        {
            g_ = g;
        }

        public int z_index { get; set; }

        /// <summary>The Graphics drawn on (the barcode writers draw on it too).</summary>
        internal Graphics Graphics
        {
            get { return g_; }
        }

        internal bool Measure;
        internal RectangleF Bounds = RectangleF.Empty;

        /// <summary>
        /// Art text fills its box: the characters are laid side by side (or one under the other
        /// when vertical), each turned by charAngle, overlapping by pileRate percent (around a
        /// delimiter character by delimiterPileRatef before it and delimiterPileRater after it);
        /// the row is sheared, mirrored (projectionX upside down, projectionY left to right) and
        /// stretched over the box (with shearStretch the sheared row, otherwise the upright row
        /// sheared about the centre afterwards; with shadowStretch the box less the shadow
        /// offset). The shadow is drawn first, offset by shadowX / shadowY mm, then the
        /// characters with their outline (pileOrderLeftFront: the first character in front).
        /// The box stands at (x, y) turned by angle degrees about that corner; copy (indexX,
        /// indexY) of a repeat grid is moved by intervalX / intervalY per step.
        /// </summary>
        public void DrawArtText(float x, float y, string text, float width, float height,
            float angle, float outLineWidth, Color outLineColor, Color backColor, bool revText, bool writeVertically,
            string fontName, bool fontBold, Color color, int charAngle, bool delimiterProcess, string delimiterString,
            int delimiterPileRatef, int delimiterPileRater, float shearX, float shearY, bool shearStretch,
            int pileRate, bool pileOrderLeftFront,
            bool projectionX, bool projectionY,
            float shadowX, float shadowY, Color shadowColor, Color shadowLineColor, float shadowLineWidth, bool shadowStretch,
            int indexX, int indexY, float intervalX, float intervalY, bool repeatXYBoth)
        {
            // Without repeatXYBoth the copies run in one line, a step of both intervals each.
            float dx = (repeatXYBoth ? indexX : indexY) * intervalX;
            float dy = indexY * intervalY;
            using (Matrix world = new Matrix())
            {
                world.Translate(x + dx, y + dy);
                world.Rotate(angle);

                if (backColor.A != 0)
                {
                    using (GraphicsPath box = new GraphicsPath())
                    {
                        box.AddRectangle(new RectangleF(0, 0, width, height));
                        box.Transform(world);
                        Fill(box, backColor);
                    }
                }
                if (string.IsNullOrEmpty(text) || width <= 0 || height <= 0) return;

                List<GraphicsPath> chars = Layout(text, revText, writeVertically, fontName, fontBold, charAngle,
                    delimiterProcess ? delimiterString ?? "" : "", delimiterPileRatef, delimiterPileRater, pileRate);
                if (chars.Count == 0) return;

                float sx = Math.Abs(shadowX), sy = Math.Abs(shadowY);
                RectangleF target = new RectangleF(0, 0, width, height);
                if (shadowStretch && sx < width && sy < height)
                {
                    target = new RectangleF(shadowX < 0 ? sx : 0, shadowY < 0 ? sy : 0, width - sx, height - sy);
                }

                using (Matrix shear = new Matrix())
                using (Matrix m = new Matrix())
                {
                    shear.Shear(shearX, shearY);
                    if (shearStretch) m.Multiply(shear, MatrixOrder.Append);
                    RectangleF u = Union(chars, m);
                    m.Translate(-u.X, -u.Y, MatrixOrder.Append);
                    m.Scale(u.Width > 0 ? target.Width / u.Width : 1, u.Height > 0 ? target.Height / u.Height : 1, MatrixOrder.Append);
                    m.Translate(target.X, target.Y, MatrixOrder.Append);
                    // Shear (when the row is not stretched to it) and mirroring about the centre.
                    PointF c = new PointF(target.X + target.Width / 2, target.Y + target.Height / 2);
                    m.Translate(-c.X, -c.Y, MatrixOrder.Append);
                    if (!shearStretch) m.Multiply(shear, MatrixOrder.Append);
                    m.Scale(projectionY ? -1 : 1, projectionX ? -1 : 1, MatrixOrder.Append);
                    m.Translate(c.X, c.Y, MatrixOrder.Append);
                    m.Multiply(world, MatrixOrder.Append);
                    foreach (GraphicsPath p in chars) p.Transform(m);
                }

                // The later character is drawn over the earlier one, so the one in front comes last.
                if (pileOrderLeftFront) chars.Reverse();
                if (shadowX != 0 || shadowY != 0)
                {
                    PointF[] v = { new PointF(shadowX, shadowY) };
                    world.TransformVectors(v);
                    using (Matrix offset = new Matrix())
                    {
                        offset.Translate(v[0].X, v[0].Y);
                        foreach (GraphicsPath p in chars)
                        {
                            using (GraphicsPath s = (GraphicsPath)p.Clone())
                            {
                                s.Transform(offset);
                                Fill(s, shadowColor);
                                Outline(s, shadowLineColor, shadowLineWidth);
                            }
                        }
                    }
                }
                foreach (GraphicsPath p in chars)
                {
                    Fill(p, color);
                    Outline(p, outLineColor, outLineWidth);
                    p.Dispose();
                }
            }
        }

        /// <summary>
        /// One path per character, in font units, placed along the row or column.
        /// </summary>
        private static List<GraphicsPath> Layout(string text, bool revText, bool vertical, string fontName, bool bold,
            int charAngle, string delimiters, int rateBefore, int rateAfter, int pileRate)
        {
            const float em = 100f;
            char[] cs = text.ToCharArray();
            if (revText) Array.Reverse(cs);
            FontFamily family = Family(fontName);
            FontStyle style = bold && family.IsStyleAvailable(FontStyle.Bold) ? FontStyle.Bold : FontStyle.Regular;
            List<GraphicsPath> list = new List<GraphicsPath>();
            float pos = 0;
            for (int i = 0; i < cs.Length; i++)
            {
                GraphicsPath p = new GraphicsPath();
                p.AddString(cs[i].ToString(), family, (int)style, em, PointF.Empty, StringFormat.GenericTypographic);
                RectangleF b = p.GetBounds();
                bool blank = p.PointCount == 0 || b.Width <= 0 || b.Height <= 0;
                if (blank) b = vertical ? new RectangleF(0, 0, em, em / 3) : new RectangleF(0, 0, em / 3, em);
                float size = vertical ? b.Height : b.Width;
                using (Matrix m = new Matrix())
                {
                    // Horizontal: on a common baseline; vertical: centred in the column.
                    if (vertical) m.Translate(-b.X - b.Width / 2, pos - b.Y);
                    else m.Translate(pos - b.X, 0);
                    if (charAngle != 0)
                    {
                        PointF c = vertical ? new PointF(0, pos + size / 2) : new PointF(pos + size / 2, b.Y + b.Height / 2);
                        m.RotateAt(charAngle, c, MatrixOrder.Append);
                    }
                    p.Transform(m);
                }
                if (blank)
                {
                    p.Dispose();
                }
                else
                {
                    list.Add(p);
                }
                if (i + 1 < cs.Length)
                {
                    int rate = pileRate;
                    if (delimiters.IndexOf(cs[i + 1]) >= 0) rate = rateBefore;
                    else if (delimiters.IndexOf(cs[i]) >= 0) rate = rateAfter;
                    pos += size * (100 - Math.Max(0, Math.Min(90, rate))) / 100f;
                }
            }
            return list;
        }

        private static FontFamily Family(string name)
        {
            try
            {
                if (!string.IsNullOrEmpty(name)) return new FontFamily(name);
            }
            catch (ArgumentException)
            {
                // Not installed: the default face stands in.
            }
            return FontFamily.GenericSansSerif;
        }

        private static RectangleF Union(List<GraphicsPath> paths, Matrix m)
        {
            RectangleF u = RectangleF.Empty;
            foreach (GraphicsPath p in paths)
            {
                RectangleF b = p.GetBounds(m);
                u = u.IsEmpty ? b : RectangleF.Union(u, b);
            }
            return u;
        }

        private void Fill(GraphicsPath p, Color c)
        {
            if (Measure)
            {
                Add(p.GetBounds());
                return;
            }
            if (c.A == 0) return;
            using (SolidBrush b = new SolidBrush(c))
            {
                g_.FillPath(b, p);
            }
        }

        private void Outline(GraphicsPath p, Color c, float width)
        {
            if (width <= 0) return;
            if (Measure)
            {
                RectangleF b = p.GetBounds();
                b.Inflate(width, width);
                Add(b);
                return;
            }
            if (c.A == 0) return;
            using (Pen pen = new Pen(c, width) { LineJoin = LineJoin.Round })
            {
                g_.DrawPath(pen, p);
            }
        }

        private void Add(RectangleF r)
        {
            Bounds = Bounds.IsEmpty ? r : RectangleF.Union(Bounds, r);
        }
    }
}
