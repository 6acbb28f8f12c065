using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Pelrira.BarCode;
using Xunit;
using ZXing;

namespace Pelrira.Reports.Tests
{
    /// <summary>Screen encoders of the runtime (Pelrira.BarCode), read back with ZXing.Net.</summary>
    public class BarcodeTests
    {
        private static IBarCode Make(string kind, Graphics g)
        {
            switch (kind)
            {
                case "JAN13": return new JAN13(g);
                case "JAN8": return new JAN8(g);
                case "UPC_A": return new UPC_A(g);
                case "UPC_E": return new UPC_E(g);
                case "ITF": return new ITF(g);
                case "NW7": return new NW7(g);
                case "Code39": return new Code39(g);
                case "Code93": return new Code93(g);
                case "Matrix2of5": return new Matrix2of5(g);
                case "NEC2of5": return new NEC2of5(g);
                default: return new GS1_DataBar_14(g);
            }
        }

        // DrawDirect and DrawDelicate draw the bars; Draw goes through a Metafile, which
        // libgdiplus leaves empty (see README), so it is not read here.
        [Theory]
        [InlineData("JAN13", "490123456789", "4901234567894", BarcodeFormat.EAN_13)]
        [InlineData("JAN8", "4901234", "49012347", BarcodeFormat.EAN_8)]
        [InlineData("UPC_A", "03600029145", "036000291452", BarcodeFormat.UPC_A)]
        [InlineData("UPC_E", "0123456", "01234565", BarcodeFormat.UPC_E)]
        [InlineData("ITF", "12345678", "12345678", BarcodeFormat.ITF)]
        [InlineData("NW7", "A12345B", "12345", BarcodeFormat.CODABAR)]
        [InlineData("Code39", "ABC-123", "ABC-123", BarcodeFormat.CODE_39)]
        // More than 15 characters, so both Code 93 check characters wrap their weights.
        [InlineData("Code93", "ABCDEFGHIJKLMNOPQRST123", "ABCDEFGHIJKLMNOPQRST123", BarcodeFormat.CODE_93)]
        [InlineData("DataBar14", "0950110153000", "09501101530003", BarcodeFormat.RSS_14)]
        public void LinearSymbolReadsBack(string kind, string code, string expected, BarcodeFormat format)
        {
            foreach (bool delicate in new[] { false, true })
            {
                Bitmap bmp = Decode.Canvas(800, 200, out Graphics g);
                IBarCode bc = Make(kind, g);
                if (delicate) bc.DrawDelicate(code, 120, 20, 2, 100);
                else bc.DrawDirect(code, 120, 20, 500, 100);
                g.Dispose();
                Assert.Equal(expected, Decode.Read(bmp, format));
            }
        }

        // A black-bar adjustment counts every black module, so the fitted symbol keeps its width.
        [Fact]
        public void UpcAJustWidthWithBlackAdjustmentKeepsTheWidth()
        {
            Bitmap bmp = Decode.Canvas(800, 200, out Graphics g);
            new UPC_A(g) { JustWidthInDrawDirect = true, KuroBarChousei = 2 }.DrawDirect("03600029145", 120, 20, 500, 100);
            g.Dispose();
            int width = 0;
            foreach (int run in Decode.Runs(bmp, 60)) width += run;
            Assert.InRange(width, 490, 505);
        }

        // ZXing has no reader for these two; the digits are read from the bar widths with the
        // 2 of 5 tables (five elements, two wide, after the start mark and between digit gaps).
        [Theory]
        [InlineData("Matrix2of5", 6, new[] { 6, 17, 9, 24, 5, 20, 12, 3, 18, 10 })]
        [InlineData("NEC2of5", 4, new[] { 24, 3, 5, 6, 9, 10, 12, 17, 18, 20 })]
        public void TwoOfFiveBarsHoldTheDigits(string kind, int startRuns, int[] table)
        {
            Bitmap bmp = Decode.Canvas(800, 200, out Graphics g);
            Make(kind, g).DrawDirect("0123456789", 100, 20, 600, 100);
            g.Dispose();
            var runs = Decode.Runs(bmp, 60);
            int narrow = int.MaxValue;
            foreach (int r in runs) narrow = Math.Min(narrow, r);
            string digits = "";
            for (int i = startRuns; i + 5 <= runs.Count && digits.Length < 10; i += 6)
            {
                int bits = 0;
                for (int j = 0; j < 5; j++) bits = bits * 2 + (runs[i + j] > narrow * 1.75 ? 1 : 0);
                digits += Array.IndexOf(table, bits);
            }
            Assert.Equal("0123456789", digits);
        }

        [Fact]
        public void JapanPostCustomerCodeHas67Bars()
        {
            Bitmap bmp = Decode.Canvas(800, 100, out Graphics g);
            new YubinCustomer(g).Draw("1000001-3-2-503", 20, 20, 10);
            g.Dispose();
            // The middle (tracker) line crosses every bar: start 2 + 20 characters x 3 + check 3 + stop 2.
            int y = 0, most = 0;
            for (int row = 0; row < bmp.Height; row++)
            {
                int n = (Decode.Runs(bmp, row).Count + 1) / 2;
                if (n > most) { most = n; y = row; }
            }
            Assert.Equal(67, most);
        }

        // A letter that falls in the 20th place writes only its own control symbol (K: CC2 = 3 4 2).
        [Fact]
        public void JapanPostLetterInLastPlaceKeepsItsControlSymbol()
        {
            var bmp = new Bitmap(1200, 100);
            bmp.SetResolution(300, 300);
            Graphics g = Graphics.FromImage(bmp);
            g.Clear(Color.White);
            g.PageUnit = GraphicsUnit.Pixel;
            new YubinCustomer(g).Draw("1234567890123456789K", 20, 20, 10);
            g.Dispose();
            // Rows 41 (tracker), 24 (ascender) and 58 (descender) of the 42.5 px high bars at y 20.
            string bars = "";
            for (int x = 1; x < bmp.Width; x++)
            {
                if (bmp.GetPixel(x, 41).R >= 128 || bmp.GetPixel(x - 1, 41).R < 128) continue;
                bool top = bmp.GetPixel(x + 3, 24).R < 128, bottom = bmp.GetPixel(x + 3, 58).R < 128;
                bars += top ? (bottom ? "1" : "2") : (bottom ? "3" : "4");
            }
            Assert.Equal(67, bars.Length);
            Assert.Equal("342", bars.Substring(2 + 19 * 3, 3));
        }

        [Fact]
        public void DataMatrixReadsBackPlainAndGs1()
        {
            foreach (string code in new[] { "Hello DataMatrix 123", "{FNC1}0104912345123459" })
            {
                Bitmap bmp = Decode.Canvas(400, 400, out Graphics g);
                new DataMatrix(g).Draw(code, 50, 50, 200, 200);
                g.Dispose();
                string text = Decode.Read(bmp, BarcodeFormat.DATA_MATRIX);
                Assert.Equal(code.Replace("{FNC1}", ""), text.TrimStart('\u001d'));
            }
        }

        // A rectangular DataMatrix (8 x 18 modules) through the fixed-pitch path.
        [Fact]
        public void RectangularDataMatrixReadsBack()
        {
            Bitmap bmp = Decode.Canvas(400, 200, out Graphics g);
            new DataMatrix(g) { CodeSize = DxCodeSize.DxSzRectAuto }.DrawDelicate("12345", 50, 50, 10);
            g.Dispose();
            Assert.Equal("12345", Decode.Read(bmp, BarcodeFormat.DATA_MATRIX));
        }

        // The image-file constructor has no Graphics: the text margin is measured on the canvas.
        [Theory]
        [InlineData("UPC_E", "0123456")]
        [InlineData("UPC_A", "03600029145")]
        public void UpcImageFileWithTextBesideTheBars(string kind, string code)
        {
            string path = Path.Combine(Path.GetTempPath(), "pelrira-upc-" + Guid.NewGuid() + ".png");
            try
            {
                IBarCode upc = kind == "UPC_E" ? (IBarCode)new UPC_E(path, ImageFormat.Png) : new UPC_A(path, ImageFormat.Png);
                upc.TextKintou = false;
                upc.ImgDpi = 300;
                upc.DrawDirect(code, 0, 0, 300, 100);
                using (var bmp = new Bitmap(path)) Assert.True(bmp.Width > 200);
            }
            finally
            {
                File.Delete(path);
            }
        }

        // Image-file output: the canvas of Common.GetCanvasAndGraphics, saved turned by SaveRotateImage.
        [Fact]
        public void ImageFileOutputReadsBackAndTurns()
        {
            string path = Path.Combine(Path.GetTempPath(), "pelrira-itf-" + Guid.NewGuid() + ".png");
            try
            {
                var itf = new ITF(path, ImageFormat.Png) { ImgDrawUnit = GraphicsUnit.Millimeter, ImgDpi = 300 };
                itf.Draw("12345678", 0, 0, 40, 15);
                using (var bmp = new Bitmap(path))
                {
                    Assert.Equal("12345678", Decode.Read(bmp, BarcodeFormat.ITF));
                    Assert.True(bmp.Width > bmp.Height);
                }
                itf.RotateAngle = 90;
                itf.Draw("12345678", 0, 0, 40, 15);
                using (var bmp = new Bitmap(path))
                {
                    Assert.True(bmp.Height > bmp.Width);
                }
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
