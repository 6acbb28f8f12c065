using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Pelrira.Reports.Pdf
{
    /// <summary>
    /// The drawing of one PDF page, as the *Pdf barcode writers use it. Coordinates are points
    /// (1/72 inch) from the top-left corner of the page, y downwards, as on a Graphics.
    /// Rotate starts a new transform (rotation about a point) and ScaleTransform scales it; the
    /// transform holds for everything drawn until the next Rotate.
    /// </summary>
    internal class Contents
    {
        private readonly StringBuilder ops_ = new StringBuilder();
        private readonly List<Bitmap> images_ = new List<Bitmap>();
        private Matrix transform_ = new Matrix();

        internal Contents(float width, float height)
        {
            Width = width;
            Height = height;
        }

        /// <summary>Page size in points.</summary>
        internal float Width { get; private set; }
        internal float Height { get; private set; }

        /// <summary>Images placed on the page, in the order of their names /Im0, /Im1, ...</summary>
        internal IList<Bitmap> Images
        {
            get { return images_; }
        }

        /// <summary>Whether the page uses the regular (F1) and the bold (F2) font.</summary>
        internal bool UsesFont { get; private set; }
        internal bool UsesBoldFont { get; private set; }

        /// <summary>Sets the transform to a rotation of angle degrees about (x, y).</summary>
        internal void Rotate(float angle, float x, float y)
        {
            transform_.Dispose();
            transform_ = new Matrix();
            transform_.RotateAt(angle, new PointF(x, y));
        }

        /// <summary>Scales what follows, as Graphics.ScaleTransform does.</summary>
        internal void ScaleTransform(float sx, float sy)
        {
            transform_.Scale(sx, sy);
        }

        /// <summary>Places a barcode picture stretched over the box, with hard pixel edges.</summary>
        internal void DrawImage_Barcode(Image image, float x, float y, float width, float height)
        {
            DrawImage(image, x, y, width, height);
        }

        /// <summary>
        /// Places a picture whose modules must stay sharp in both directions (2D codes, bars
        /// with guard extensions) stretched over the box.
        /// </summary>
        internal void DrawImage_QR(Image image, float x, float y, float width, float height)
        {
            DrawImage(image, x, y, width, height);
        }

        /// <summary>
        /// Writes text with its top-left corner at (x, y), in the font's size and boldness and
        /// the brush's colour (Helvetica stands in for every font face).
        /// </summary>
        internal void DrawString(string s, Font font, Brush brush, float x, float y)
        {
            if (string.IsNullOrEmpty(s)) return;
            Color color = brush is SolidBrush ? ((SolidBrush)brush).Color : Color.Black;
            float size = font.SizeInPoints;
            if (font.Bold) UsesBoldFont = true; else UsesFont = true;
            Begin();
            ops_.AppendFormat(CultureInfo.InvariantCulture, "{0:0.###} {1:0.###} {2:0.###} rg\n",
                color.R / 255f, color.G / 255f, color.B / 255f);
            // The text matrix turns the glyphs upright again in the y-down space; the baseline
            // lies one ascent (0.905 em, as Arial) below the top.
            ops_.AppendFormat(CultureInfo.InvariantCulture, "BT /{0} {1} Tf 1 0 0 -1 {2} {3} Tm ({4}) Tj ET\n",
                font.Bold ? "F2" : "F1", N(size), N(x), N(y + size * 0.905f), EscapeText(s));
            End();
        }

        /// <summary>The content stream of the page.</summary>
        internal byte[] ToBytes()
        {
            return Encoding.ASCII.GetBytes(ops_.ToString());
        }

        private void DrawImage(Image image, float x, float y, float width, float height)
        {
            string name = "Im" + images_.Count;
            images_.Add(new Bitmap(image));
            Begin();
            ops_.AppendFormat(CultureInfo.InvariantCulture, "{0} 0 0 {1} {2} {3} cm /{4} Do\n",
                N(width), N(-height), N(x), N(y + height), name);
            End();
        }

        // Saves the state, turns the page into the y-down space and applies the transform.
        private void Begin()
        {
            float[] m = transform_.Elements;
            ops_.Append("q\n");
            ops_.AppendFormat(CultureInfo.InvariantCulture, "1 0 0 -1 0 {0} cm\n", N(Height));
            ops_.AppendFormat(CultureInfo.InvariantCulture, "{0} {1} {2} {3} {4} {5} cm\n",
                N(m[0]), N(m[1]), N(m[2]), N(m[3]), N(m[4]), N(m[5]));
        }

        private void End()
        {
            ops_.Append("Q\n");
        }

        internal static string N(float v)
        {
            return v.ToString("0.####", CultureInfo.InvariantCulture);
        }

        // PDF string literal in WinAnsi: \ ( ) escaped, other bytes above 126 as octal.
        private static string EscapeText(string s)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in s)
            {
                if (c == '\\' || c == '(' || c == ')') sb.Append('\\').Append(c);
                else if (c >= 32 && c < 127) sb.Append(c);
                else if (c >= 160 && c < 256) sb.Append('\\').Append(Convert.ToString(c, 8));
                else sb.Append('?');
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// A PDF document: AddPage gives the Contents of a new page, Save writes the file
    /// (one content stream per page, pictures as Flate-compressed RGB images, the standard
    /// Helvetica fonts).
    /// </summary>
    internal class Document
    {
        private readonly List<Contents> pages_ = new List<Contents>();

        /// <summary>A4 portrait, in points.</summary>
        internal const float A4Width = 595.28f, A4Height = 841.89f;

        internal Contents AddPage(float width, float height)
        {
            Contents c = new Contents(width, height);
            pages_.Add(c);
            return c;
        }

        internal void Save(string path)
        {
            using (FileStream fs = File.Create(path))
            {
                Save(fs);
            }
        }

        internal void Save(Stream stream)
        {
            // Objects: 1 catalog, 2 page tree, 3 Helvetica, 4 Helvetica-Bold, then per page the
            // page, its content stream and its images.
            List<byte[]> objs = new List<byte[]>();
            objs.Add(null);
            objs.Add(null);
            objs.Add(Ascii("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"));
            objs.Add(Ascii("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica-Bold /Encoding /WinAnsiEncoding >>"));
            StringBuilder kids = new StringBuilder();
            foreach (Contents page in pages_)
            {
                int pageNo = objs.Count + 1;
                kids.Append(pageNo).Append(" 0 R ");
                objs.Add(null);
                objs.Add(StreamObject("", page.ToBytes()));
                StringBuilder xobjects = new StringBuilder();
                for (int i = 0; i < page.Images.Count; i++)
                {
                    xobjects.Append("/Im").Append(i).Append(' ').Append(objs.Count + 1).Append(" 0 R ");
                    objs.Add(ImageObject(page.Images[i]));
                }
                objs[pageNo - 1] = Ascii(string.Format(CultureInfo.InvariantCulture,
                    "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {0} {1}] /Contents {2} 0 R " +
                    "/Resources << /Font << /F1 3 0 R /F2 4 0 R >> /XObject << {3}>> >> >>",
                    Contents.N(page.Width), Contents.N(page.Height), pageNo + 1, xobjects));
            }
            objs[0] = Ascii("<< /Type /Catalog /Pages 2 0 R >>");
            objs[1] = Ascii("<< /Type /Pages /Kids [" + kids + "] /Count " + pages_.Count + " >>");

            long start = stream.Position;
            List<long> offsets = new List<long>();
            Write(stream, Ascii("%PDF-1.4\n%\u00e2\u00e3\u00cf\u00d3\n"));
            for (int i = 0; i < objs.Count; i++)
            {
                offsets.Add(stream.Position - start);
                Write(stream, Ascii((i + 1) + " 0 obj\n"));
                Write(stream, objs[i]);
                Write(stream, Ascii("\nendobj\n"));
            }
            long xref = stream.Position - start;
            StringBuilder sb = new StringBuilder();
            sb.Append("xref\n0 ").Append(objs.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (long o in offsets) sb.Append(o.ToString("D10")).Append(" 00000 n \n");
            sb.Append("trailer\n<< /Size ").Append(objs.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n")
              .Append(xref).Append("\n%%EOF\n");
            Write(stream, Ascii(sb.ToString()));
        }

        private static byte[] ImageObject(Bitmap bmp)
        {
            byte[] rgb = new byte[bmp.Width * bmp.Height * 3];
            int k = 0;
            for (int y = 0; y < bmp.Height; y++)
            {
                for (int x = 0; x < bmp.Width; x++)
                {
                    // Transparent pixels are white paper.
                    Color c = bmp.GetPixel(x, y);
                    int a = c.A;
                    rgb[k++] = (byte)((c.R * a + 255 * (255 - a)) / 255);
                    rgb[k++] = (byte)((c.G * a + 255 * (255 - a)) / 255);
                    rgb[k++] = (byte)((c.B * a + 255 * (255 - a)) / 255);
                }
            }
            return StreamObject(string.Format(CultureInfo.InvariantCulture,
                "/Type /XObject /Subtype /Image /Width {0} /Height {1} /ColorSpace /DeviceRGB " +
                "/BitsPerComponent 8 /Interpolate false /Filter /FlateDecode ", bmp.Width, bmp.Height), Zlib(rgb));
        }

        private static byte[] StreamObject(string dict, byte[] data)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                Write(ms, Ascii("<< " + dict + "/Length " + data.Length + " >>\nstream\n"));
                Write(ms, data);
                Write(ms, Ascii("\nendstream"));
                return ms.ToArray();
            }
        }

        // zlib wrapper (RFC 1950) around a deflate stream, as /FlateDecode expects.
        private static byte[] Zlib(byte[] data)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                ms.WriteByte(0x78);
                ms.WriteByte(0x9C);
                using (DeflateStream ds = new DeflateStream(ms, CompressionMode.Compress, true))
                {
                    ds.Write(data, 0, data.Length);
                }
                uint a = 1, b = 0;
                foreach (byte d in data)
                {
                    a = (a + d) % 65521;
                    b = (b + a) % 65521;
                }
                uint adler = (b << 16) | a;
                ms.WriteByte((byte)(adler >> 24));
                ms.WriteByte((byte)(adler >> 16));
                ms.WriteByte((byte)(adler >> 8));
                ms.WriteByte((byte)adler);
                return ms.ToArray();
            }
        }

        private static byte[] Ascii(string s)
        {
            return Encoding.GetEncoding("ISO-8859-1").GetBytes(s);
        }

        private static void Write(Stream s, byte[] b)
        {
            s.Write(b, 0, b.Length);
        }
    }
}
