/*
 * Tests the preview runtime from end to end. A print file is loaded from XML, drawn in millimetres
 * onto bitmaps at a chosen dpi, shown in PreviewWindow, printed through PrintDocument and saved as
 * PDF, XML and SVG. Page renders a file the way the window does, Count counts matching pixels
 * inside a box given in millimetres, and Read decodes barcodes with ZXing. The PDF output is
 * checked with the external pdftotext and pdftoppm tools, which must be on the PATH, and the XML
 * output by loading it again and comparing pixels.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Pelrira.Reports.Preview;
using Xunit;
using ZXing;

namespace Pelrira.Reports.Preview.Tests
{
    public class PreviewTests
    {
        /// <summary>
        /// The sample print file must be copied next to the test assembly.
        /// </summary>
        static string Sample => Path.Combine(Path.GetDirectoryName(typeof(PreviewTests).Assembly.Location), "sample.prepe");

        /// <summary>
        /// xUnit makes a new class instance for each test, so each test writes into its own
        /// GUID-named folder.
        /// </summary>
        readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "pelrira-preview-" + Guid.NewGuid())).FullName;

        string Temp(string name) => Path.Combine(dir, name);

        /// <summary>
        /// Runs a tool without the shell and returns its standard output. The output is read to the
        /// end before WaitForExit, so a full pipe cannot stall the child, and any nonzero exit code
        /// fails the test.
        /// </summary>
        static string Run(string file, string args)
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

        static string Read(Bitmap bmp, BarcodeFormat format)
        {
            var reader = new BarcodeReader();
            reader.Options.TryHarder = true;
            reader.Options.PossibleFormats = new[] { format };
            return reader.Decode(bmp)?.Text;
        }

        /// <summary>The page of a print file at dpi, white, drawn as the window draws it.</summary>
        static Bitmap Page(PrintFile file, float dpi)
        {
            // Pixel size comes from millimetres times dpi / 25.4: a 210 mm width at 200 dpi gives
            // (int)(210 / 25.4 * 200) = 1653 pixels.
            var bmp = new Bitmap((int)(PrintFile.PageWidth / 25.4f * dpi), (int)(PrintFile.PageHeight / 25.4f * dpi));
            // The resolution makes the Millimeter page unit map at this dpi, and Count reads the
            // dpi back from it.
            bmp.SetResolution(dpi, dpi);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                g.PageUnit = GraphicsUnit.Millimeter;
                file.Draw(g);
            }
            return bmp;
        }

        /// <summary>Pixels of the colour in the box (mm) of a page drawn at dpi.</summary>
        static int Count(Bitmap bmp, RectangleF mm, Func<Color, bool> match)
        {
            // k is pixels per millimetre, taken from the horizontal resolution and used for both
            // axes. At 200 dpi, k is about 7.874, so the box 20..190 mm wide and 20..50 mm high
            // covers x 157..1495 and y 157..393, end pixels excluded.
            float k = bmp.HorizontalResolution / 25.4f;
            int n = 0;
            for (int y = (int)(mm.Top * k); y < (int)(mm.Bottom * k); y++)
                for (int x = (int)(mm.Left * k); x < (int)(mm.Right * k); x++)
                    if (match(bmp.GetPixel(x, y))) n++;
            return n;
        }

        /// <summary>
        /// Strongly blue pixels only, so black bars and dark-red text do not count.
        /// </summary>
        static bool Blue(Color c) => c.B > 150 && c.R < 100 && c.G < 100;

        /// <summary>A print file with a JAN13 whose code its kind refuses, then a blue art text.</summary>
        string BadPrintFile()
        {
            // The JAN13 code holds letters that the kind refuses. The blue ArtText after it shows
            // whether later objects still draw after that failure.
            string path = Temp("bad.prepe");
            File.WriteAllText(path, "<PelriraReports><Barcode X=\"10\" Y=\"10\" Width=\"40\" Height=\"15\" Kind=\"JAN13\" Code=\"49ABC\" WriteDirect=\"True\" />"
                + "<ArtText X=\"10\" Y=\"40\" Width=\"50\" Height=\"20\" FontName=\"IPAGothic\" Color=\"Blue\" Text=\"OK\" /></PelriraReports>");
            return path;
        }

        [Fact]
        public void StartOpensThePrintFileInThePreviewWindow()
        {
            PreviewWindow shown = null;
            int objects = -1;
            // Ticks every 200 ms on the message loop that Run pumps. Once the window appears, the
            // tick records its object count and closes it, which lets Run return.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                shown = Application.OpenForms.OfType<PreviewWindow>().FirstOrDefault();
                if (shown == null) return;
                timer.Stop();
                objects = shown.Document.Objects.Count;
                shown.Close();
            };
            timer.Start();
            new ReportStartImpl().Run(new[] { Sample });
            timer.Dispose();
            // Two ArtText and two barcodes; the QR code and the line have no runtime class.
            Assert.Equal(4, objects);
            Assert.Equal("Pelrira.Reports.Preview - sample.prepe", shown.Text);
        }

        [Fact]
        public void ScreenDrawsTheArtTextAndTheBarcodesInTheirBoxes()
        {
            PrintFile file = PrintFile.Load(Sample);
            using (Bitmap page = Page(file, 200))
            {
                // The blue title fills its box (20, 20, 170 x 30) and stays out of the rest of the page.
                Assert.True(Count(page, new RectangleF(20, 20, 170, 30), Blue) > 20000);
                // Nothing blue may appear below y = 55 mm, so the title stays inside its box.
                Assert.Equal(0, Count(page, new RectangleF(0, 55, 210, 242), Blue));
                // The vertical text on its back colour, dark red.
                Assert.True(Count(page, new RectangleF(20, 70, 20, 80), c => c.R > 100 && c.G < 30) > 5000);
                // At 200 dpi, this pixel rectangle covers about 50.8..172.7 mm across and
                // 106.7..137.2 mm down.
                Assert.Equal("Pelrira-128", Read(page.Clone(new Rectangle(400, 840, 960, 240), page.PixelFormat), BarcodeFormat.CODE_128));
                Assert.Equal("4901234567894", Read(page.Clone(new Rectangle(400, 500, 600, 300), page.PixelFormat), BarcodeFormat.EAN_13));
            }
        }

        [Fact]
        public void ABarcodeItsKindRefusesIsReportedAndTheRestStillDrawn()
        {
            string path = BadPrintFile();
            PrintFile file = PrintFile.Load(path);
            var errors = new System.Collections.Generic.List<Exception>();
            using (var bmp = new Bitmap(400, 600))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                bmp.SetResolution(96, 96);
                g.PageUnit = GraphicsUnit.Millimeter;
                // With an error callback, the failing barcode is handed to errors.Add and drawing
                // goes on to the ArtText.
                file.Draw(g, errors.Add);
                // The page unit must still be Millimeter after the failed barcode.
                Assert.Equal(GraphicsUnit.Millimeter, g.PageUnit);
                Assert.IsType<Pelrira.BarCode.errJAN13BadChar>(Assert.Single(errors));
                Assert.True(Count(bmp, new RectangleF(10, 40, 50, 20), Blue) > 1000);
                // Without a callback, Draw throws the barcode's exception instead.
                Assert.Throws<Pelrira.BarCode.errJAN13BadChar>(() => file.Draw(g));
            }
        }

        [Fact]
        public void WindowReportsAFailingObjectOnceAndPrintsTheRest()
        {
            string path = BadPrintFile();
            using (var w = new PreviewWindow())
            using (var bmp = new Bitmap(900, 900))
            {
                w.Open(path);
                // The page control is the first child of the window's single Panel, and the status
                // text is the first item of its StatusStrip.
                Control page = w.Controls.OfType<Panel>().Single().Controls[0];
                ToolStripItem status = w.Controls.OfType<StatusStrip>().Single().Items[0];
                // DrawToBitmap runs a paint, and that paint writes the barcode error into the
                // status text.
                page.DrawToBitmap(bmp, new Rectangle(0, 0, 900, 900));
                Assert.Contains("JAN13", status.Text);
                // A later paint leaves the status text alone while the message is the same (e.g. Save's path).
                status.Text = "saved";
                page.DrawToBitmap(bmp, new Rectangle(0, 0, 900, 900));
                Assert.Equal("saved", status.Text);

                using (var pd = w.CreatePrintDocument())
                using (var printed = new Bitmap(900, 1200))
                {
                    printed.SetResolution(100, 100);
                    Graphics g = Graphics.FromImage(printed);
                    // The page as PrintDocument.Print hands it to the printer, drawn on a bitmap (no printer needed).
                    typeof(PrintDocument).GetMethod("OnPrintPage", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(pd, new object[] { new PrintPageEventArgs(g, Rectangle.Empty, Rectangle.Empty, null) });
                    g.Dispose();
                    Assert.Contains("JAN13", status.Text);
                    Assert.True(Count(printed, new RectangleF(10, 40, 50, 20), Blue) > 1000);
                }
            }
        }

        [Fact]
        public void SavesPdfXmlAndSvgThatReadBack()
        {
            PrintFile file = PrintFile.Load(Sample);
            string pdf = Temp("out.pdf"), xml = Temp("out.xml"), svg = Temp("out.svg");
            file.Save(pdf);
            file.Save(xml);
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            // de-DE formats numbers with a decimal comma, and the check on the line x1 attributes
            // below makes sure none reaches the SVG.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");   // a decimal comma
            try { file.Save(svg); } finally { System.Globalization.CultureInfo.CurrentCulture = culture; }

            // Spaces are removed because the extracted text may split the digits.
            Assert.Contains("4901234567894", Run("pdftotext", "\"" + pdf + "\" -").Replace(" ", ""));
            // The extension is removed because pdftoppm with -singlefile adds ".png" to the name
            // it is given.
            string png = Path.ChangeExtension(pdf, null);
            Run("pdftoppm", "-r 200 -singlefile -png \"" + pdf + "\" \"" + png + "\"");
            using (var page = new Bitmap(png + ".png"))
            {
                // The resolution is set to 200 to match -r 200, so Count converts millimetres at
                // the right scale.
                page.SetResolution(200, 200);
                Assert.True(Count(page, new RectangleF(20, 20, 170, 30), Blue) > 20000);
                Assert.Equal("Pelrira-128", Read(page.Clone(new Rectangle(400, 840, 960, 240), page.PixelFormat), BarcodeFormat.CODE_128));
            }

            PrintFile again = PrintFile.Load(xml);
            // Loading the saved XML must give the same object types in the same order, so indexes
            // 1 and 3 are the art text and the barcode.
            Assert.Equal(file.Objects.Select(o => o.GetType()), again.Objects.Select(o => o.GetType()));
            Assert.Equal("装飾文字", ((PmDefArtText)again.Objects[1]).Text);
            Assert.Equal("Pelrira-128", ((PrintBarcode)again.Objects[3]).Code);
            using (Bitmap a = Page(file, 50), b = Page(again, 50))
                Assert.True(Enumerable.Range(0, a.Width * a.Height).All(i => a.GetPixel(i % a.Width, i / a.Width) == b.GetPixel(i % a.Width, i / a.Width)));

            var doc = new XmlDocument();
            doc.Load(svg);
            Assert.Equal("svg", doc.DocumentElement.Name);
            Assert.True(doc.GetElementsByTagName("line").Count > 40);
            Assert.All(doc.GetElementsByTagName("line").Cast<XmlElement>(), l => Assert.DoesNotContain(",", l.GetAttribute("x1")));
            Assert.Contains("4901234567894", doc.DocumentElement.InnerText.Replace(" ", ""));
        }
    }
}
