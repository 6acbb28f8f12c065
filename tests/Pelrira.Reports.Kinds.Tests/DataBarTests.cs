/*
 * Tests the GS1 DataBar Limited and Expanded encoders and their drawing classes. The static Encode
 * methods return a DataBarSymbol whose Text, Modules, Rows, Heights and Check are asserted
 * directly. Symbols are then drawn on a white pixel canvas, through PmDefBarcodeCreator or the
 * kind class itself. Expanded symbols are checked by reading them back with ZXing, and Limited
 * symbols by sampling a pixel row into a string of modules. The PDF test draws into a Contents
 * object and checks the pictures it collects in Images, in the order they were drawn.
 */
using System;
using System.Drawing;
using System.Linq;
using Pelrira.BarCode;
using Pelrira.Reports;
using Xunit;
using ZXing;

namespace Pelrira.Reports.Kinds.Tests
{
    /// <summary>GS1 DataBar Limited and Expanded (+ Stacked) on screen and into PDF, as PmDefBarcodeCreator builds them.</summary>
    public class DataBarTests
    {
        /// <summary>
        /// Serves as both input and expected read-back, because the reader returns application
        /// identifiers in parentheses, as written here.
        /// </summary>
        private const string Expanded = "(01)18898765432100(3202)012345(15)991231";

        /// <summary>
        /// Only RSS_EXPANDED is allowed, so this helper reads Expanded and Expanded Stacked symbols
        /// only; Limited output is checked by pixel sampling instead. A failed decode gives null,
        /// so Assert.Equal fails instead of throwing.
        /// </summary>
        private static string Read(Bitmap bmp)
        {
            var reader = new BarcodeReader();
            reader.Options.TryHarder = true;
            reader.Options.PossibleFormats = new[] { BarcodeFormat.RSS_EXPANDED };
            Result r = reader.Decode(bmp);
            return r == null ? null : r.Text;
        }

        /// <summary>
        /// The white background and Pixel units make drawing coordinates equal bitmap pixels, which
        /// the module sampling needs. The Graphics goes back to the caller and is not disposed
        /// here.
        /// </summary>
        private static Bitmap Canvas(int width, int height, out Graphics g)
        {
            var bmp = new Bitmap(width, height);
            g = Graphics.FromImage(bmp);
            g.Clear(Color.White);
            g.PageUnit = GraphicsUnit.Pixel;
            return bmp;
        }

        /// <summary>Modules of one pixel row: "1" where the pixel is dark.</summary>
        private static string Modules(Bitmap bmp, int x, int y, int module, int count)
        {
            // Takes one pixel per module at x + i * module and counts it dark when the red channel
            // is below 128. With x = 11 and module = 3, it samples pixels 11, 14, 17 and so on,
            // the middle pixel of each 3-pixel module drawn from x = 10.
            return new string(Enumerable.Range(0, count).Select(i => bmp.GetPixel(x + i * module, y).R < 128 ? '1' : '0').ToArray());
        }

        [Fact]
        public void Limited_DrawsTheSpecificationExample()
        {
            // ISO/IEC 24724:2011 Figure 7, (01)15012345678907, and its five light modules at the end.
            const string figure7 = "0100011001100011011010100111010010101101001101001001011000110111001100110100000";
            // Thirteen digits go in, and the encoder works out the check digit that appears in
            // Text.
            DataBarSymbol s = GS1_DataBar_Limited.EncodeLimited("1501234567890");
            Assert.Equal("(01)15012345678907", s.Text);
            Assert.Equal(79, s.Modules);
            Bitmap bmp = Canvas(300, 80, out Graphics g);
            // Module width 3 from x = 10 and bars from y 10 to 50, so the row at y = 20 crosses
            // every bar.
            PmDefBarcodeCreator.CreateBarcode(PmBarcodeType.DatabarLimited, g).DrawDelicate("1501234567890", 10, 10, 3, 40);
            Assert.Equal(figure7, Modules(bmp, 11, 20, 3, 79));
        }

        [Theory]
        [InlineData("12345678901234")]   // 14 digits: the check digit is worked out, not given
        [InlineData("12345A")]
        [InlineData("2000000000000")]    // Limited holds GTINs that start with 0 or 1
        public void Limited_RejectsBadCodes(string code)
        {
            Bitmap bmp = Canvas(300, 80, out Graphics g);
            // Assert.Throws needs the exact Exception type, so a derived exception type would fail
            // these cases. The width 237 is 79 modules of 3 pixels.
            Assert.Throws<Exception>(() => new GS1_DataBar_Limited(g).Draw(code, 10, 10, 237, 40));
        }

        [Theory]
        [InlineData(Expanded, Expanded)]                                           // method 1, numeric field
        [InlineData("{FNC1}0114938365260100{AI}17120930{FNC1}102D", "(01)14938365260100(17)120930(10)2D")]
        [InlineData("(10)AB-12/x.y(21)1234567(240)Kg 5%", "(10)AB-12/x.y(21)1234567(240)Kg 5%")]   // method 00, FNC1s, all three modes
        [InlineData("0190012345678908310301223311991231", "(01)90012345678908(3103)012233(11)991231")]   // plain, as the designer writes it
        [InlineData("0100012345678905{AI}10ABC123\u001d2112", "(01)00012345678905(10)ABC123(21)12")]
        public void Expanded_DrawsReadableSymbol(string code, string read)
        {
            // The symbol is encoded first to learn its width. At 2 pixels per module plus 40,
            // there are 20 light pixels on each side of the bars drawn from x = 20.
            DataBarSymbol s = GS1_DataBar_Expanded.EncodeExpanded(code, false);
            Bitmap bmp = Canvas(s.Modules * 2 + 40, 90, out Graphics g);
            PmDefBarcodeCreator.CreateBarcode(PmBarcodeType.DatabarExpanded, g).Draw(code, 20, 10, s.Modules * 2, 50);
            Assert.Equal(read, Read(bmp));
        }

        [Theory]
        [InlineData("(01)90012345678908(3103)032767", 5)]              // 0100: weight in 15 bits
        [InlineData("(01)90012345678908(3203)022767", 5)]              // 0101
        [InlineData("(01)90012345678908(3209)099999(17)251231", 7)]    // 0111 + date in 16 bits
        [InlineData("(01)90012345678908(3933)97812", 6)]               // 01101: currency in 10 bits
        [InlineData("(01)10012345678902(3103)032767", 7)]              // indicator 1: method 1
        public void Expanded_VariableMeasure_TakesTheShortMethods(string code, int dataCharacters)
        {
            DataBarSymbol s = GS1_DataBar_Expanded.EncodeExpanded(code, false);
            // Subtracting Check % 211 keeps only the multiple of 211 in Check. That multiple must
            // be 211 times (dataCharacters - 3): with 5 data characters, Check must lie between
            // 422 and 632.
            Assert.Equal(211 * (dataCharacters + 1 - 4), s.Check - s.Check % 211);
            Bitmap bmp = Canvas(s.Modules * 2 + 40, 90, out Graphics g);
            // The kind class is drawn directly here, and the read-back must equal the input string
            // exactly.
            new GS1_DataBar_Expanded(g).DrawDirect(code, 20, 10, s.Modules * 2, 50);
            Assert.Equal(code, Read(bmp));
        }

        [Fact]
        public void Expanded_MatchesPublishedModulePatterns()
        {
            // The GS1 example (01)98898765432106(3202)012345(15)991231, method 0111 with a date.
            Assert.Equal("01001000011000110110111111110000101110000110010100011010000001100010101111110000111010011100000010010100111110111001100011111100001011101100000100100100011110010110001011111111001110001101111010000101",
                GS1_DataBar_Expanded.EncodeExpanded("(01)98898765432106(3202)012345(15)991231", false).Rows[0]);
            // Stacked: 7 symbol characters, a full row of two pairs, then a short last row kept left
            // to right one module in; the separator rows between them.
            string[] rows = {
                "010010100001111000101111111100001010000010001110110100111110001011101011111100001110001111010011000101",
                "000001011110000111010000000010100101111101110001001011000001110100010100000010100001110000101100110000",
                "000001010101010101010101010101010101010101010101010101010101010101010101010101010101010101010101010000",
                "000000100000000101111110110001101011110001110011010100101000000101000010010111000000000000000000000000",
                "101110011111111010000001001110010100001110001100101010000111111000111101101000111101000000000000000000" };
            // Shorter rows are padded on the right to 102 characters, so the whole array can be
            // compared in one assert.
            Assert.Equal(rows, GS1_DataBar_Expanded.EncodeExpanded("(90)12345678901234567", true).Rows.Select(r => r.PadRight(102, '0')).ToArray());
        }

        [Theory]
        [InlineData(Expanded, 3)]              // 10 data characters + check: 6 pairs, the middle row right to left
        [InlineData("(01)98898765432106", 2)]  // 3 pairs: the short last row stays left to right, one module in
        public void ExpandedStacked_RowsOfFourSegments_AreReadBack(string code, int rows)
        {
            DataBarSymbol s = GS1_DataBar_Expanded.EncodeExpanded(code, true);
            // For 3 rows, Heights has 9 entries and exactly 3 of them are negative. For 2 rows, it
            // has 5 entries and 2 negative.
            Assert.Equal(rows * 4 - 3, s.Heights.Count);
            Assert.Equal(rows, s.Heights.Count(h => h < 0));
            // The width is 102 modules, whatever the number of rows.
            Assert.Equal(4 + 49 * 2, s.Modules);
            Bitmap bmp = Canvas(300, 60 * rows + 40, out Graphics g);
            PmDefBarcodeCreator.CreateBarcode(PmBarcodeType.DatabarExpandedStacked, g).DrawDirect(code, 20, 10, s.Modules * 2, 60 * rows);
            Assert.Equal(code, Read(bmp));
            // Checks the 60 pixels right of the symbol's edge at x = 20 + 204, on the row y = 30.
            // None may be dark, so no row is wider than 102 modules.
            Assert.DoesNotContain('1', Modules(bmp, 20 + s.Modules * 2, 30, 1, 60));   // rows of 102 modules
        }

        [Theory]
        [InlineData("(01)18898765432101")]          // wrong GTIN check digit
        [InlineData("(01)9889876543210")]           // 13 digits
        [InlineData("(10)AB#C")]                     // not in the GS1 character set
        [InlineData("A98898765432106")]              // no application identifier
        [InlineData("(10)123456789012345678901234567890123456789012345678901234567890123456789012345678")]   // over 21 characters
        public void Expanded_RejectsBadCodes(string code)
        {
            // Each bad code must fail in the encoder itself, before anything is drawn.
            Assert.Throws<Exception>(() => GS1_DataBar_Expanded.EncodeExpanded(code, false));
        }

        [Fact]
        public void Pdf_PlacesTheSymbolPicture()
        {
            // Each Draw on this Contents adds one picture to Images, in call order, so index 0 is
            // the stacked symbol and index 1 is the Limited one.
            var c = new Pelrira.Reports.Pdf.Contents(595, 842);
            PmDefBarcodeCreator.CreateBarcodePdf(PmBarcodeType.DatabarExpandedStacked, c).Draw(Expanded, 50, 50, 200, 60);
            PmDefBarcodeCreator.CreateBarcodePdf(PmBarcodeType.DatabarLimited, c).Draw("1501234567890", 50, 200, 158, 20);
            Assert.Equal(2, c.Images.Count);
            // The stacked picture is 102 modules at 2 pixels each, 204 pixels wide.
            Assert.Equal((4 + 49 * 2) * 2, c.Images[0].Width);
            // The picture is copied with a 20-pixel white border so the reader has light space
            // around the bars.
            Bitmap stacked = new Bitmap(c.Images[0].Width + 40, c.Images[0].Height + 40);
            using (Graphics g = Graphics.FromImage(stacked))
            {
                g.Clear(Color.White);
                g.DrawImageUnscaled(c.Images[0], 20, 20);
            }
            Assert.Equal(Expanded, Read(stacked));
            Assert.Equal(158, c.Images[1].Width);
            // Samples 74 modules at 2 pixels each on row 5, so the encoder's first row must be
            // exactly 74 characters long, five fewer than the 79 modules of the symbol.
            Assert.Equal(GS1_DataBar_Limited.EncodeLimited("1501234567890").Rows[0], Modules(c.Images[1], 0, 5, 2, 74));
        }
    }
}
