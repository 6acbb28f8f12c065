/*
 * Each symbology is encoded with Code128Encoder and drawn on screen bitmaps, in PDF page contents
 * and as SVG lines, then decoded with ZXing's BarcodeReader to show the bars scan back to the
 * input. Read limits ZXing to Code 128 and assumes GS1, so a leading FNC1 reads as "]C1" and an
 * inner FNC1 reads as GS. Canvas gives white pixel bitmaps. PDF images and SVG lines are painted
 * onto such canvases before they are read.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Pelrira.BarCode;
using Pelrira.Reports;
using Xunit;
using ZXing;

namespace Pelrira.Reports.Kinds.Tests
{
    /// <summary>Code 128 and UCC/EAN-128 (GS1-128) on screen, into PDF and SVG, read back with ZXing.Net.</summary>
    public class Code128Tests
    {
        /// <summary>
        /// Per Gs1Read, {FNC1} becomes a real FNC1 symbol character, while {AI} before 17 adds
        /// nothing to the scanned data; enc.Text shows both as AI labels.
        /// </summary>
        private const string Gs1Code = "{FNC1}0114938365260100{AI}17120930{FNC1}102D";
        /// <summary>As ZXing reads it: the leading FNC1 as the GS1 identifier ]C1, the inner one as GS (29).</summary>
        private const string Gs1Read = "]C1011493836526010017120930\u001d102D";
        /// <summary>
        /// A convenience-payment code; ConvenienceText splits it into the two lines printed under
        /// the symbol.
        /// </summary>
        private const string ConviCode = "{FNC1}91912345000000000000004520875004013100295006";

        private static string Read(Bitmap bmp)
        {
            var reader = new BarcodeReader();
            reader.Options.TryHarder = true;
            reader.Options.AssumeGS1 = true;
            reader.Options.PossibleFormats = new[] { BarcodeFormat.CODE_128 };
            Result r = reader.Decode(bmp);
            // The result is null when ZXing finds no symbol, so a failed scan shows up as a
            // mismatch, not as an exception.
            return r == null ? null : r.Text;
        }

        /// <summary>A white canvas with a quiet zone; draw at x = 40 px.</summary>
        private static Bitmap Canvas(int width, int height, out Graphics g)
        {
            var bmp = new Bitmap(width, height);
            g = Graphics.FromImage(bmp);
            g.Clear(Color.White);
            // Pixel units make the draw coordinates pixels; drawing at x = 40 leaves a 40 px quiet
            // zone on the left.
            g.PageUnit = GraphicsUnit.Pixel;
            return bmp;
        }

        /// <summary>
        /// For "AB123456cd" the values are 104 (start B), 33, 34, 99 (code C), 12, 34, 56, 100
        /// (code B), 67 and 68. The weighted sum is 104 + 33·1 + 34·2 + … + 68·9 = 2904, and 2904
        /// mod 103 = 20. The value -1 skips the check.
        /// </summary>
        [Theory]
        [InlineData("AB123456cd", 20)]   // start B, switch to C and back
        [InlineData("12345678", -1)]     // start C
        [InlineData("x1234567_~", -1)]   // odd digit run: one digit in B, then C
        public void Code128_DrawsReadableSymbol_WithMod103Check(string code, int check)
        {
            // False selects plain Code 128, so Text is the input unchanged; true switches to GS1
            // handling.
            Code128Encoder enc = Code128Encoder.Encode(code, false);
            if (check >= 0) Assert.Equal(check, enc.CheckValue);
            Assert.Equal(code, enc.Text);
            Bitmap bmp = Canvas(700, 140, out Graphics g);
            IBarCode bc = PmDefBarcodeCreator.CreateBarcode(PmBarcodeType.Code128, g);
            bc.Draw(code, 40, 10, 600, 80);
            Assert.Equal(code, Read(bmp));
        }

        [Fact]
        public void Code128_DelicateAndDirect_DrawWholeModules()
        {
            Code128Encoder enc = Code128Encoder.Encode("Pelrira-128", false);
            Bitmap bmp = Canvas(600, 100, out Graphics g);
            new Code128(g) { TextWrite = false }.DrawDelicate("Pelrira-128", 40, 10, 3, 60);
            Assert.Equal("Pelrira-128", Read(bmp));
            // A 3 px module makes the symbol exactly Modules × 3 px wide: the last pixel column is
            // dark and the next one is white.
            Assert.True(bmp.GetPixel(40 + enc.Modules * 3 - 1, 30).R < 128);   // ends with the stop bar
            Assert.True(bmp.GetPixel(40 + enc.Modules * 3, 30).R > 128);

            bmp = Canvas(600, 100, out g);
            g.PageUnit = GraphicsUnit.Millimeter;
            new Code128(g).DrawDirect("Pelrira-128", 10, 2, 120, 15);
            // DrawDirect works in millimetres and leaves the caller's PageUnit as it found it.
            Assert.Equal(GraphicsUnit.Millimeter, g.PageUnit);
            g.Dispose();
            Assert.Equal("Pelrira-128", Read(bmp));
        }

        [Fact]
        public void BadCharacters_ThrowWithTheirCode()
        {
            Bitmap bmp = Canvas(400, 100, out Graphics g);
            var e1 = Assert.Throws<errCode128BadChar>(() => new Code128(g).Draw("AB\u0007C", 10, 10, 300, 50));
            Assert.Contains("'\u0007'", e1.Message);
            // The message names the bad character and its hex code; for GS1 a 16-bit value such as
            // 0x3042 is shown in full.
            Assert.Contains("(0x07)", e1.Message);
            var e2 = Assert.Throws<errGS1_128BadChar>(() => new EAN128(g).Draw("{FNC1}10あ", 10, 10, 300, 50));
            Assert.Contains("(0x3042)", e2.Message);
            Assert.Contains("GS1-128", e2.Message);
        }

        [Fact]
        public void LicenceFlags_StopTheScreenEncoder()
        {
            Bitmap bmp = Canvas(400, 100, out Graphics g);
            var bc = new EAN128(g);
            // The private field cm is read through typeof(Code128) on an EAN128, so EAN128
            // inherits it. Either flag alone makes Draw throw exactly Exception, because
            // Assert.Throws does not accept subclasses.
            var cm = (Common)typeof(Code128).GetField("cm", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(bc);
            cm.flgDateOut = true;
            Assert.Throws<Exception>(() => bc.Draw(Gs1Code, 10, 10, 300, 50));
            cm.flgDateOut = false;
            cm.flgStopLicense = true;
            Assert.Throws<Exception>(() => bc.Draw(Gs1Code, 10, 10, 300, 50));
        }

        [Fact]
        public void Gs1_128_FNC1AndAILabels()
        {
            Code128Encoder enc = Code128Encoder.Encode(Gs1Code, true);
            // The weighted sum over start C, FNC1, the digit pairs, code B, then '2' (18) and 'D'
            // (36) comes to 6550, and 6550 mod 103 = 61.
            Assert.Equal(61, enc.CheckValue);
            Assert.Equal("(01)14938365260100(17)120930(10)2D", enc.Text);
            // The values are 105 (start C), 102 (FNC1) and 1 (the digit pair "01").
            Assert.Equal(new[] { 105, 102, 1 }, enc.Values.Take(3));
            // Without a leading {FNC1} the symbol still begins with one.
            Assert.Equal(new[] { 105, 102, 10, 20 }, Code128Encoder.Encode("1020", true).Values.Take(4));

            // Both kinds give the same scan, so they draw the same symbol.
            foreach (PmBarcodeType kind in new[] { PmBarcodeType.UCCEAN128, PmBarcodeType.GS1_128 })
            {
                Bitmap bmp = Canvas(800, 140, out Graphics g);
                PmDefBarcodeCreator.CreateBarcode(kind, g).Draw(Gs1Code, 40, 10, 700, 80);
                Assert.Equal(Gs1Read, Read(bmp));
            }
        }

        [Fact]
        public void Convenience_LayoutAndErrors()
        {
            Assert.Equal(new[] { "(91)912345-0000000000000045208750", "040131-0-029500-6" }, Code128Encoder.ConvenienceText(ConviCode));
            var bmp = new Bitmap(700, 140);
            // Inch page units make the arguments 0.1, 0.05 and 0.3 inches.
            bmp.SetResolution(300, 300);   // a 300 dpi printer: 2 px a module
            Graphics g = Graphics.FromImage(bmp);
            g.Clear(Color.White);
            g.PageUnit = GraphicsUnit.Inch;
            new EAN128(g).DrawConvenience(ConviCode, 0.1f, 0.05f, 0.3f);
            Assert.Equal(GraphicsUnit.Inch, g.PageUnit);
            // Substring(6) removes the "{FNC1}" token, which ZXing reports as the "]C1" prefix.
            Assert.Equal("]C1" + ConviCode.Substring(6), Read(bmp));
            var e = Assert.Throws<Exception>(() => new EAN128(g).DrawConvenience("{FNC1}9191234500", 40, 10, 80));
            Assert.Contains("代理収納用", e.Message);
        }

        [Fact]
        public void Pdf_PlacesTheSymbolAndText()
        {
            var doc = new Pdf.Document();
            Pdf.Contents c = doc.AddPage(Pdf.Document.A4Width, Pdf.Document.A4Height);
            PmDefBarcodeCreator.CreateBarcodePdf(PmBarcodeType.GS1_128, c).Draw(Gs1Code, 50, 50, 300, 40);
            IBarCode code128 = PmDefBarcodeCreator.CreateBarcodePdf(PmBarcodeType.Code128, c);
            code128.TextKintou = true;
            code128.DrawDelicate("AB123456cd", 50, 150, 1, 40);
            ((EAN128Pdf)PmDefBarcodeCreator.CreateBarcodePdf(PmBarcodeType.Convi, c)).DrawConvenience(ConviCode, 50, 250, 40);
            // Each of the three draws adds exactly one image to the page.
            Assert.Equal(3, c.Images.Count);
            Assert.Equal(Gs1Read, Read(Padded(c.Images[0])));
            Assert.Equal("AB123456cd", Read(Padded(c.Images[1])));
            string ops = Encoding.ASCII.GetString(c.ToBytes());
            // AI labels are PDF strings with escaped parentheses, so they are unescaped before
            // searching.
            Assert.Contains("((01)) Tj", ops.Replace("\\(", "(").Replace("\\)", ")"));
            // A lone "(c) Tj" shows that, with TextKintou on, at least the c is written as its own
            // text string.
            Assert.Contains("(c) Tj", ops);
            Assert.Contains("(040131-0-029500-6) Tj", ops);
            Assert.Equal("]C1" + ConviCode.Substring(6), Read(Padded(c.Images[2])));
        }

        /// <summary>The PDF picture (2 px a module, 2 px high) on a taller white canvas with quiet zones.</summary>
        private static Bitmap Padded(Bitmap img)
        {
            Bitmap bmp = Canvas(img.Width + 40, 40, out Graphics g);
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
            // Nearest-neighbour stretching takes the picture from its own height to 30 px without
            // blurring module edges, and leaves 20 px of white on each side.
            g.DrawImage(img, new Rectangle(20, 5, img.Width, 30), new Rectangle(0, 0, img.Width, img.Height), GraphicsUnit.Pixel);
            g.Dispose();
            return bmp;
        }

        [Fact]
        public void Svg_WritesOneLinePerBar()
        {
            var sw = new StringWriter();
            PmDefBarcodeCreator.CreateBarcodeSvg(PmBarcodeType.UCCEAN128, new PmSvgOutput(sw)).Draw(Gs1Code, 10, 5, 120, 15);
            // The output is a run of sibling elements, so it gets a root element before it is
            // parsed.
            XElement svg = XElement.Parse("<svg>" + sw + "</svg>");
            Assert.Contains(svg.Elements("text"), t => t.Value == "(17)");
            // Paint the lines (x in px, stroke-width in px) and read them back.
            Bitmap bmp = Canvas(700, 60, out Graphics g);
            foreach (XElement l in svg.Elements("line"))
            {
                float x = float.Parse(l.Attribute("x1").Value.Replace("px", ""), System.Globalization.CultureInfo.InvariantCulture);
                float w = float.Parse(l.Attribute("stroke-width").Value.Replace("px", ""), System.Globalization.CultureInfo.InvariantCulture);
                // Each bar is treated as centred on x1, so a w-wide black rectangle is filled from
                // x − w/2.
                g.FillRectangle(Brushes.Black, x - w / 2, 5, w, 40);
            }
            g.Dispose();
            Assert.Equal(Gs1Read, Read(bmp));
        }
    }
}
