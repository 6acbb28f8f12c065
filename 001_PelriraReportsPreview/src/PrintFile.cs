using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace Pelrira.Reports.Preview
{
    /// <summary>
    /// A print file (.prepe): the XML that PmDataOutput writes, one A4 portrait page in mm.
    /// ArtText elements are read through PmDefArtText.FromXml, Barcode elements through
    /// PrintBarcode, the named fonts of the Define element for the barcodes' text; elements with
    /// no runtime class are passed over. It draws on a screen / printer Graphics and saves as
    /// PDF, XML or SVG.
    /// </summary>
    internal class PrintFile
    {
        internal const float PageWidth = 210f, PageHeight = 297f;

        private static readonly PmXmlNode RootNode = new PmXmlNode("PelriraReports");
        private static readonly PmXmlNode DefineNode = new PmXmlNode("Define");
        private static readonly PmXmlNode FontAttrNode = new PmXmlNode("FontAttr");
        private static readonly PmXmlAttr AttrName = new PmXmlAttr("AttrName");

        /// <summary>The objects in file order: PmDefArtText and PrintBarcode.</summary>
        internal readonly List<object> Objects = new List<object>();

        // The Define element's entries, written back as read.
        private readonly List<KeyValuePair<string, List<KeyValuePair<string, string>>>> defines_ =
            new List<KeyValuePair<string, List<KeyValuePair<string, string>>>>();

        internal static PrintFile Load(string path)
        {
            PrintFile file = new PrintFile();
            PmDefine define = new PmDefine();
            Hashtable fonts = new Hashtable();
            bool inDefine = false;
            using (XmlTextReader reader = new XmlTextReader(path))
            {
                reader.WhitespaceHandling = WhitespaceHandling.None;
                while (reader.Read())
                {
                    if (reader.Name == DefineNode.Name)
                    {
                        inDefine = reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement;
                        continue;
                    }
                    if (reader.NodeType != XmlNodeType.Element) continue;
                    if (reader.Name == PmXmlNode.ArtText.Name)
                    {
                        file.Objects.Add(PmDefArtText.FromXml(reader, define));
                    }
                    else if (reader.Name == PmXmlNode.Barcode.Name)
                    {
                        PrintBarcode b = PrintBarcode.FromXml(reader, fonts);
                        if (b != null) file.Objects.Add(b);
                    }
                    else if (inDefine)
                    {
                        if (reader.Name == FontAttrNode.Name) fonts[reader.GetAttribute(AttrName.Name)] = ReadFont(reader);
                        List<KeyValuePair<string, string>> attrs = new List<KeyValuePair<string, string>>();
                        while (reader.MoveToNextAttribute()) attrs.Add(new KeyValuePair<string, string>(reader.Name, reader.Value));
                        reader.MoveToElement();
                        file.defines_.Add(new KeyValuePair<string, List<KeyValuePair<string, string>>>(reader.Name, attrs));
                    }
                }
            }
            return file;
        }

        /// <summary>A named font as the designer writes it (FontName, Size in points, Bold, Italic).</summary>
        private static Font ReadFont(XmlTextReader r)
        {
            FontStyle st = FontStyle.Regular;
            if (Convert.ToBoolean(r.GetAttribute("Bold"))) st |= FontStyle.Bold;
            if (Convert.ToBoolean(r.GetAttribute("Italic"))) st |= FontStyle.Italic;
            float size = (float)Convert.ToDouble(r.GetAttribute("Size"));
            return new Font(r.GetAttribute(PmXmlAttr.FontName.Name) ?? FontFamily.GenericSansSerif.Name, size > 0 ? size : 9f, st);
        }

        /// <summary>
        /// Draws the page on a Graphics whose page unit is the millimetre. Given error, an object
        /// that fails (e.g. a barcode whose code its kind refuses) is reported to it and the others
        /// are still drawn; without it the failure is thrown.
        /// </summary>
        internal void Draw(Graphics g, Action<Exception> error = null)
        {
            ScreenDraw draw = new ScreenDraw(g);
            foreach (object o in Objects)
            {
                GraphicsState state = g.Save();
                try
                {
                    if (o is IDrawObject) ((IDrawObject)o).DrawInstance(draw);
                    else ((PrintBarcode)o).Draw(g);
                }
                catch (Exception ex) when (error != null)
                {
                    error(ex);
                }
                finally
                {
                    g.Restore(state);
                }
            }
        }

        internal void Save(string path)
        {
            string ext = Path.GetExtension(path).ToLowerInvariant();
            if (ext == ".xml" || ext == ".prepe") SaveXml(path);
            else if (ext == ".svg") SaveSvg(path);
            else SavePdf(path);
        }

        /// <summary>
        /// The art text, drawn as the screen draws it into a picture of the area it covers
        /// (300 dpi), and the barcodes through their PDF writers.
        /// </summary>
        internal void SavePdf(string path)
        {
            const float pt = 72f / 25.4f, dpi = 300f;
            Pdf.Document doc = new Pdf.Document();
            Pdf.Contents c = doc.AddPage(Pdf.Document.A4Width, Pdf.Document.A4Height);
            using (Bitmap one = new Bitmap(1, 1))
            using (Graphics mg = Graphics.FromImage(one))
            {
                foreach (object o in Objects)
                {
                    IDrawObject art = o as IDrawObject;
                    if (art == null)
                    {
                        ((PrintBarcode)o).DrawPdf(c);
                        continue;
                    }
                    ScreenDraw measure = new ScreenDraw(mg) { Measure = true };
                    art.DrawInstance(measure);
                    RectangleF r = measure.Bounds;
                    if (r.Width <= 0 || r.Height <= 0) continue;
                    using (Bitmap bmp = new Bitmap(Math.Max(1, (int)Math.Ceiling(r.Width / 25.4f * dpi)),
                        Math.Max(1, (int)Math.Ceiling(r.Height / 25.4f * dpi)), PixelFormat.Format32bppArgb))
                    {
                        bmp.SetResolution(dpi, dpi);
                        using (Graphics g = Graphics.FromImage(bmp))
                        {
                            g.PageUnit = GraphicsUnit.Millimeter;
                            g.SmoothingMode = SmoothingMode.AntiAlias;
                            g.TranslateTransform(-r.X, -r.Y);
                            art.DrawInstance(new ScreenDraw(g));
                        }
                        c.DrawImage_QR(bmp, r.X * pt, r.Y * pt, bmp.Width / dpi * 72f, bmp.Height / dpi * 72f);
                    }
                }
            }
            doc.Save(path);
        }

        /// <summary>The print file again, through PmDataOutput and each object's ConvertToXml.</summary>
        internal void SaveXml(string path)
        {
            using (StreamWriter w = new StreamWriter(path, false, new UTF8Encoding(false)))
            {
                PmDataOutput output = new PmDataOutput(w);
                w.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<" + RootNode.Name + ">\r\n");
                if (defines_.Count > 0)
                {
                    w.Write("<" + DefineNode.Name + ">\r\n");
                    foreach (KeyValuePair<string, List<KeyValuePair<string, string>>> d in defines_)
                    {
                        output.WriteStartElement(new PmXmlNode(d.Key));
                        foreach (KeyValuePair<string, string> a in d.Value) output.WriteAttribute(new PmXmlAttr(a.Key), a.Value);
                        output.WriteEndElement(null);
                    }
                    output.WriteEndElement(DefineNode);
                }
                foreach (object o in Objects)
                {
                    if (o is IDrawObject) ((IDrawObject)o).ConvertToXml(output);
                    else ((PrintBarcode)o).ConvertToXml(output);
                }
                output.WriteEndElement(RootNode);
            }
        }

        /// <summary>
        /// An A4 SVG document: the barcodes through their SVG writers, the art text through its
        /// ConvertToSvg.
        /// </summary>
        internal void SaveSvg(string path)
        {
            // SVG lengths take a decimal point, so the writers' numbers are written in the invariant
            // culture whatever the user's culture is.
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                using (StreamWriter w = new StreamWriter(path, false, new UTF8Encoding(false)))
                {
                    PmSvgOutput output = new PmSvgOutput(w);
                    w.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<svg xmlns=\"http://www.w3.org/2000/svg\" width=\""
                        + PageWidth + "mm\" height=\"" + PageHeight + "mm\">\n");
                    foreach (object o in Objects)
                    {
                        if (o is IDrawObject) ((IDrawObject)o).ConvertToSvg(output, null);
                        else ((PrintBarcode)o).DrawSvg(output);
                    }
                    w.Write("</svg>\n");
                }
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
