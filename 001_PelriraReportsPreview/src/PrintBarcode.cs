using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

using Pelrira.BarCode;

namespace Pelrira.Reports.Preview
{
    /// <summary>
    /// A Barcode element of a print file, with the attributes the designer's Barcode.ConvertToXml
    /// writes (box in mm, Kind by the designer's kind name, Code, WriteDirect, Soeji with its
    /// FontAttr, Kintou, StartStop, bar adjustments). It draws through the writers that
    /// PmDefBarcodeCreator builds for the screen, a PDF page and an SVG document.
    /// </summary>
    internal class PrintBarcode
    {
        /// <summary>The designer's kind names and the runtime kinds they stand for.</summary>
        private static readonly Dictionary<string, PmBarcodeType> Kinds = new Dictionary<string, PmBarcodeType>
        {
            { "JAN13", PmBarcodeType.JAN13 }, { "JAN8", PmBarcodeType.JAN8 },
            { "UPC_A", PmBarcodeType.UPC_A }, { "UPC_E", PmBarcodeType.UPC_E },
            { "ITF", PmBarcodeType.ITF }, { "Matrix2of5", PmBarcodeType.Matrix2of5 },
            { "NEC2of5", PmBarcodeType.NEC2of5 }, { "NW7", PmBarcodeType.NW7 },
            { "Code39", PmBarcodeType.Code39 }, { "Code93", PmBarcodeType.Code93 },
            { "Code128", PmBarcodeType.Code128 }, { "UCCEAN128", PmBarcodeType.UCCEAN128 },
            { "GS1_128", PmBarcodeType.GS1_128 }, { "コンビニバーコード", PmBarcodeType.Convi },
            { "DATABAR_標準型", PmBarcodeType.Databar14Omni },
            { "DATABAR_二層型", PmBarcodeType.Databar14Stacked },
            { "DATABAR_標準二層型", PmBarcodeType.Databar14StackedOmni },
            { "DATABAR_限定型", PmBarcodeType.DatabarLimited },
            { "DATABAR_拡張型", PmBarcodeType.DatabarExpanded },
            { "DATABAR_拡張多層型", PmBarcodeType.DatabarExpandedStacked },
        };

        internal PmBarcodeType Kind;
        internal string Code;
        internal float X, Y, Width, Height, Angle;
        internal bool Soeji, Kintou, StartStop, WriteDirect;
        internal float KuroBarChousei, ShiroBarChousei;
        internal Font Font;

        // The element's attributes as read, written back as they are.
        private readonly List<KeyValuePair<string, string>> attrs_ = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Reads the element; null for a kind that has no runtime writer (customer code, QR code,
        /// DataMatrix, PDF417), which the previewer passes over.
        /// </summary>
        internal static PrintBarcode FromXml(XmlTextReader reader, Hashtable fonts)
        {
            PmBarcodeType kind;
            if (!Kinds.TryGetValue(reader.GetAttribute(PmXmlAttr.Kind.Name) ?? "", out kind)) return null;
            PrintBarcode b = new PrintBarcode { Kind = kind };
            b.Code = reader.GetAttribute(PmXmlAttr.Code.Name);
            b.X = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.X.Name));
            b.Y = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.Y.Name));
            b.Width = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.Width.Name));
            b.Height = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.Height.Name));
            b.Angle = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.Angle.Name));
            b.Soeji = Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.Soeji.Name));
            b.Kintou = Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.Kintou.Name));
            b.StartStop = Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.StartStop.Name));
            b.WriteDirect = Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.WriteDirect.Name));
            b.KuroBarChousei = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.KuroBarChousei.Name));
            b.ShiroBarChousei = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.ShiroBarChousei.Name));
            string fontAttr = reader.GetAttribute(PmXmlAttr.FontAttr.Name);
            b.Font = (fontAttr != null ? (Font)fonts[fontAttr] : null) ?? new Font(FontFamily.GenericSansSerif, 9f);
            while (reader.MoveToNextAttribute())
            {
                b.attrs_.Add(new KeyValuePair<string, string>(reader.Name, reader.Value));
            }
            reader.MoveToElement();
            return b;
        }

        /// <summary>On a Graphics whose page unit is the millimetre; WriteDirect picks DrawDirect.</summary>
        internal void Draw(Graphics g)
        {
            Draw(PmDefBarcodeCreator.CreateBarcode(Kind, g), X, Y, Width, Height, WriteDirect);
        }

        /// <summary>
        /// On a PDF page, whose unit is the point. The PDF and SVG writers have no direct drawing
        /// (whole device pixels per module), so they always fit the symbol into the box.
        /// </summary>
        internal void DrawPdf(Pdf.Contents c)
        {
            const float pt = 72f / 25.4f;
            Draw(PmDefBarcodeCreator.CreateBarcodePdf(Kind, c), X * pt, Y * pt, Width * pt, Height * pt, false);
        }

        /// <summary>Into an SVG document (the writers take mm).</summary>
        internal void DrawSvg(PmSvgOutput output)
        {
            Draw(PmDefBarcodeCreator.CreateBarcodeSvg(Kind, output), X, Y, Width, Height, false);
        }

        private void Draw(IBarCode r, float x, float y, float width, float height, bool direct)
        {
            if (r == null) return;
            r.TextWrite = Soeji;
            r.TextKintou = Kintou;
            r.TextFont = Font;
            r.RotateAngle = Angle;
            r.KuroBarChousei = KuroBarChousei;
            r.ShiroBarChousei = ShiroBarChousei;
            if (Kind == PmBarcodeType.NW7 || Kind == PmBarcodeType.Code39)
            {
                // NW7 / Code39 and their PDF and SVG writers show the start and stop characters on request.
                r.GetType().GetProperty("DispStartStopCode")?.SetValue(r, StartStop);
            }
            // The convenience-store code has its own fixed-module, two-line layout.
            if (Kind == PmBarcodeType.Convi && r is EAN128 conv) conv.DrawConvenience(Code, x, y, height);
            else if (Kind == PmBarcodeType.Convi && r is EAN128Pdf convPdf) convPdf.DrawConvenience(Code, x, y, height);
            else if (Kind == PmBarcodeType.Convi && r is EAN128Svg convSvg) convSvg.DrawConvenience(Code, x, y, height);
            else if (direct) r.DrawDirect(Code, x, y, width, height);
            else r.Draw(Code, x, y, width, height);
        }

        /// <summary>Writes the element back with the attributes it was read with.</summary>
        internal string ConvertToXml(PmDataOutput output)
        {
            output.WriteStartElement(PmXmlNode.Barcode);
            foreach (KeyValuePair<string, string> a in attrs_)
            {
                output.WriteAttribute(new PmXmlAttr(a.Key), a.Value);
            }
            output.WriteEndElement(null);
            return null;
        }
    }
}
