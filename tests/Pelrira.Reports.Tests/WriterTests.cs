/*
 * Checks the PDF and SVG barcode writers by turning their output back into pictures ZXing can
 * read. The PDF test saves a three-page document, extracts its text with pdftotext and rasterises
 * it with pdftoppm, so both programs have to be on the path. The SVG tests parse the written XML
 * and paint each line element as a black rectangle on a Decode.Canvas bitmap before reading it.
 * Two tests look inside a page directly: the embedded image of a UPC-E and the operator bytes of a
 * one-character Code 39.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using Pelrira.BarCode;
using Pelrira.Reports.Pdf;
using Xunit;
using ZXing;

namespace Pelrira.Reports.Tests
{
    /// <summary>Barcodes written into a PDF page (Pdf.Contents) and an SVG document (PmSvgOutput).</summary>
    public class WriterTests
    {
        /// <summary>
        /// Standard output is read to the end before WaitForExit, so the child cannot block on a
        /// full pipe; a non-zero exit code fails the test.
        /// </summary>
        private static string Run(string file, string args)
        {
            var psi = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process p = Process.Start(psi))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                Assert.Equal(0, p.ExitCode);
                return output;
            }
        }

        [Fact]
        public void PdfPageHoldsReadableBarcodesAndText()
        {
            string dir = Path.Combine(Path.GetTempPath(), "pelrira-pdf-" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            try
            {
                var doc = new Document();
                Contents page = doc.AddPage(Document.A4Width, Document.A4Height);
                new JAN13Pdf(page).Draw("490123456789", 100, 100, 250, 60);
                Contents page2 = doc.AddPage(Document.A4Width, Document.A4Height);
                new Code93Pdf(page2).Draw("PELRIRA-93", 100, 100, 250, 60);
                // A turned barcode: the transform of Rotate holds for the picture and its text.
                Contents page3 = doc.AddPage(Document.A4Width, Document.A4Height);
                // Turned 90 degrees; the last page is turned back before it is read.
                new ITFPdf(page3) { RotateAngle = 90 }.Draw("12345678", 200, 100, 250, 60);
                string pdf = Path.Combine(dir, "out.pdf");
                doc.Save(pdf);

                // The "-" argument sends the text to standard output. Spaces are removed because
                // the digits under the bars may be written apart.
                string text = Run("pdftotext", "\"" + pdf + "\" -").Replace(" ", "");
                Assert.Contains("4901234567894", text.Replace("\n", ""));
                // 300 dpi with anti-aliasing off for text and vectors, so bar edges come out hard;
                // each page becomes p-N.png in the temp folder.
                Run("pdftoppm", "-r 300 -aa no -aaVector no -png \"" + pdf + "\" \"" + Path.Combine(dir, "p") + "\"");
                string[] pngs = Directory.GetFiles(dir, "p*.png");
                // Sorting restores page order; with single-digit page numbers the names sort the
                // same as the pages.
                Array.Sort(pngs);
                Assert.Equal(3, pngs.Length);
                using (var b = new Bitmap(pngs[0])) Assert.Equal("4901234567894", Decode.Read(b, BarcodeFormat.EAN_13));
                using (var b = new Bitmap(pngs[1])) Assert.Equal("PELRIRA-93", Decode.Read(b, BarcodeFormat.CODE_93));
                using (var b = new Bitmap(pngs[2]))
                {
                    // Rotate270 undoes the 90-degree turn, so the bars stand upright again for the
                    // 1D reader.
                    b.RotateFlip(RotateFlipType.Rotate270FlipNone);
                    Assert.Equal("12345678", Decode.Read(b, BarcodeFormat.ITF));
                }
            }
            finally
            {
                // Deleted recursively, which removes the PDF and every rendered page.
                Directory.Delete(dir, true);
            }
        }

        // The encoder's own SVG file: its 1 px lines drawn as columns read back as Code 93.
        [Fact]
        public void Code93SvgFileReadsBack()
        {
            string path = Path.Combine(Path.GetTempPath(), "pelrira-c93-" + Guid.NewGuid() + ".svg");
            try
            {
                Bitmap bmp = Decode.Canvas(1000, 100, out Graphics g);
                // Writes the file itself, so the Graphics passed to the constructor is used below
                // only for painting.
                new Code93(g).WriteSVG("A", 0, 0, 600, 20, path);
                var xml = new XmlDocument();
                xml.Load(path);
                foreach (XmlNode l in xml.GetElementsByTagName("line"))
                {
                    // x1 carries a px unit that float.Parse cannot take, so the unit is stripped
                    // first.
                    float x = float.Parse(l.Attributes["x1"].Value.Replace("px", ""));
                    // Each line becomes a 1 px column, shifted 50 px right to leave a quiet zone.
                    g.FillRectangle(Brushes.Black, 50 + x, 10, 1, 80);
                }
                g.Dispose();
                Assert.Equal("A", Decode.Read(bmp, BarcodeFormat.CODE_93));
                // Text x positions are computed values and must come out as numbers.
                foreach (XmlNode t in xml.GetElementsByTagName("text")) Assert.DoesNotContain("NaN", t.Attributes["x"].Value);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void SvgDocumentParsesWithBarsAndDigits()
        {
            var sw = new StringWriter();
            // The root element with the SVG namespace is written by hand; PmSvgOutput writes only
            // the elements inside it.
            sw.Write("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"210mm\" height=\"297mm\">");
            var output = new PmSvgOutput(sw);
            new UPC_ASvg(output).Draw("03600029145", 20, 20, 60, 15);
            new Code39Svg(output).Draw("ABC-1", 20, 60, 60, 15);
            sw.Write("</svg>");

            var xml = new XmlDocument();
            // LoadXml throws unless both writers produced well-formed markup.
            xml.LoadXml(sw.ToString());
            var ns = new XmlNamespaceManager(xml.NameTable);
            ns.AddNamespace("s", "http://www.w3.org/2000/svg");
            // More than 50 lines shows that bars were written for both symbols.
            Assert.True(xml.SelectNodes("//s:line", ns).Count > 50);
            string digits = "";
            foreach (XmlNode t in xml.SelectNodes("//s:text", ns)) digits += t.InnerText;
            // Texts are joined in document order, so the UPC-A digits with check digit 2 come
            // first.
            Assert.StartsWith("036000291452", digits);
            Assert.Contains("ABC-1", digits);
        }

        // The previewer's SVG writers: bars of several modules and a black-bar adjustment.
        [Theory]
        [InlineData("JAN13", "490123456789", -1, "4901234567894", BarcodeFormat.EAN_13)]
        [InlineData("Code93", "CODE-93", 0, "CODE-93", BarcodeFormat.CODE_93)]
        public void SvgBarsRead(string kind, string code, float kuro, string expected, BarcodeFormat format)
        {
            var sw = new StringWriter();
            // The kind string has to match a PmBarcodeType member name exactly.
            IBarCode svg = PmDefBarcodeCreator.CreateBarcodeSvg((PmBarcodeType)Enum.Parse(typeof(PmBarcodeType), kind), new PmSvgOutput(sw));
            svg.KuroBarChousei = kuro;
            svg.Draw(code, 20, 5, 100, 15);
            // Paint the lines (x in px, stroke-width in px) and read them back.
            Bitmap bmp = Decode.Canvas(800, 60, out Graphics g);
            foreach (XElement l in XElement.Parse("<svg>" + sw + "</svg>").Elements("line"))
            {
                // Parsed with the invariant culture, so a decimal point reads the same under any
                // current culture.
                float x = float.Parse(l.Attribute("x1").Value.Replace("px", ""), System.Globalization.CultureInfo.InvariantCulture);
                float w = float.Parse(l.Attribute("stroke-width").Value.Replace("px", ""), System.Globalization.CultureInfo.InvariantCulture);
                // An SVG stroke is centred on its line, so the rectangle starts half a stroke
                // width to the left of x1.
                g.FillRectangle(Brushes.Black, x - w / 2, 5, w, 50);
            }
            g.Dispose();
            Assert.Equal(expected, Decode.Read(bmp, format));
        }

        // Draw with the code alone places the symbol 5 cm in, in the millimetres the SVG is written in.
        [Theory]
        [InlineData("JAN13", "490123456789")]
        [InlineData("Code93", "CODE-93")]
        public void SvgDrawWithTheCodeAloneWritesBars(string kind, string code)
        {
            var sw = new StringWriter();
            if (kind == "JAN13") new JAN13Svg(new PmSvgOutput(sw)).Draw(code);
            else new Code93Svg(new PmSvgOutput(sw)).Draw(code);
            XElement line = XElement.Parse("<svg>" + sw + "</svg>").Element("line");
            Assert.NotNull(line);
            // The first line element's y1 is 50mm.
            Assert.Equal("50mm", line.Attribute("y1").Value);
        }

        [Fact]
        public void PdfUpcEWithCheckDigitZeroReads()
        {
            Contents page = new Document().AddPage(Document.A4Width, Document.A4Height);
            // 0123419 expands to 01234100009, whose weighted sum is 50, so the check digit is 0.
            new UPC_EPdf(page).Draw("0123419", 100, 100, 250, 60);
            // The picture (one module a few pixels) on a wider white canvas with quiet zones.
            Bitmap img = page.Images[0];
            // Four times the width plus 80 px of white on each side gives the reader quiet zones.
            Bitmap bmp = Decode.Canvas(img.Width * 4 + 160, 60, out Graphics g);
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
            // Nearest-neighbour scaling keeps the module edges sharp instead of blending them into
            // grey.
            g.DrawImage(img, new Rectangle(80, 5, img.Width * 4, 50), new Rectangle(0, 0, img.Width, img.Height), GraphicsUnit.Pixel);
            g.Dispose();
            Assert.Equal("01234190", Decode.Read(bmp, BarcodeFormat.UPC_E));
        }

        [Fact]
        public void PdfSpreadTextOfOneCharacterHasNumbers()
        {
            Contents page = new Document().AddPage(Document.A4Width, Document.A4Height);
            // Spread text with the start and stop characters hidden leaves a single character to
            // space.
            new Code39Pdf(page) { TextKintou = true, DispStartStopCode = false }.Draw("A", 100, 100, 250, 60);
            string ops = System.Text.Encoding.ASCII.GetString(page.ToBytes());
            // The character has to appear as a show-text operator in the page stream.
            Assert.Contains("(A) Tj", ops);
            // The spacing worked out for a single character must be written as numbers.
            Assert.DoesNotContain("NaN", ops);
        }
    }
}
