using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Xml;
using Pelrira.BarCode;
using Pelrira.Reports.Pdf;
using Xunit;
using ZXing;

namespace Pelrira.Reports.Tests
{
    /// <summary>Barcodes written into a PDF page (Pdf.Contents) and an SVG document (PmSvgOutput).</summary>
    public class WriterTests
    {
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
                new ITFPdf(page3) { RotateAngle = 90 }.Draw("12345678", 200, 100, 250, 60);
                string pdf = Path.Combine(dir, "out.pdf");
                doc.Save(pdf);

                string text = Run("pdftotext", "\"" + pdf + "\" -").Replace(" ", "");
                Assert.Contains("4901234567894", text.Replace("\n", ""));
                Run("pdftoppm", "-r 300 -aa no -aaVector no -png \"" + pdf + "\" \"" + Path.Combine(dir, "p") + "\"");
                string[] pngs = Directory.GetFiles(dir, "p*.png");
                Array.Sort(pngs);
                Assert.Equal(3, pngs.Length);
                using (var b = new Bitmap(pngs[0])) Assert.Equal("4901234567894", Decode.Read(b, BarcodeFormat.EAN_13));
                using (var b = new Bitmap(pngs[1])) Assert.Equal("PELRIRA-93", Decode.Read(b, BarcodeFormat.CODE_93));
                using (var b = new Bitmap(pngs[2]))
                {
                    b.RotateFlip(RotateFlipType.Rotate270FlipNone);
                    Assert.Equal("12345678", Decode.Read(b, BarcodeFormat.ITF));
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void SvgDocumentParsesWithBarsAndDigits()
        {
            var sw = new StringWriter();
            sw.Write("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"210mm\" height=\"297mm\">");
            var output = new PmSvgOutput(sw);
            new UPC_ASvg(output).Draw("03600029145", 20, 20, 60, 15);
            new Code39Svg(output).Draw("ABC-1", 20, 60, 60, 15);
            sw.Write("</svg>");

            var xml = new XmlDocument();
            xml.LoadXml(sw.ToString());
            var ns = new XmlNamespaceManager(xml.NameTable);
            ns.AddNamespace("s", "http://www.w3.org/2000/svg");
            Assert.True(xml.SelectNodes("//s:line", ns).Count > 50);
            string digits = "";
            foreach (XmlNode t in xml.SelectNodes("//s:text", ns)) digits += t.InnerText;
            Assert.StartsWith("036000291452", digits);
            Assert.Contains("ABC-1", digits);
        }
    }
}
