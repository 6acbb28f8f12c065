/*
 * Checks CheckDigit results on known codes, including the UPC-E zero-suppression expansions and
 * the two Code 93 modulus 47 characters. Each encoder's DrawDirect is then given a code with one
 * fault (length, character or check digit) and has to throw exactly its own exception type.
 * Further tests check that a failed or empty draw leaves the caller's Graphics and page unit as
 * they were, so a later symbol still lands on the caller's bitmap, and that error messages follow
 * PelriraC.Lang.
 */
using System;
using System.Drawing;
using Pelrira.BarCode;
using Xunit;

namespace Pelrira.Reports.Tests
{
    /// <summary>Check characters and the errors the encoders raise on bad codes.</summary>
    public class CheckAndErrorTests
    {
        [Fact]
        public void CheckCharacters()
        {
            var cd = new CheckDigit();
            // Weight 3 goes on the rightmost digit and every second digit to its left: 9,7,5,3,1,9
            // x 3 = 102, the rest sum to 24, 126 leaves 4 to the next ten.
            Assert.Equal("4", cd.Modulus10W3("490123456789"));
            // For 03600029145: 5,1,2,0,6,0 x 3 = 42, plus 4,9,0,0,3 = 16, total 58, so the check
            // digit is 2.
            Assert.Equal("2", cd.Modulus10W3("03600029145"));
            // UPC-E "0 123456" expands to UPC-A 01234500006; each zero-suppression rule:
            Assert.Equal("5", cd.Modulus10W3_UPC_E("0123456"));
            // A last digit of 0 puts the first two digits before five zeros and the next three
            // digits after them.
            Assert.Equal(cd.Modulus10W3("01200000345"), cd.Modulus10W3_UPC_E("0123450"));
            // With last digit 3, three digits come before five zeros and two after.
            Assert.Equal(cd.Modulus10W3("01230000045"), cd.Modulus10W3_UPC_E("0123453"));
            // With last digit 4, four digits come before five zeros and one digit after.
            Assert.Equal(cd.Modulus10W3("01234000005"), cd.Modulus10W3_UPC_E("0123454"));
            // Bodies no rule produces, and number systems other than 0 and 1.
            Assert.Equal("", cd.Modulus10W3_UPC_E("0120453"));
            Assert.Equal("", cd.Modulus10W3_UPC_E("0123044"));
            Assert.Equal("", cd.Modulus10W3_UPC_E("0123406"));
            Assert.Equal("", cd.Modulus10W3_UPC_E("2123456"));
            // Code 93 "TEST93": C = "+" (weights to 20), K = "6" (weights to 15).
            Assert.Equal('+', cd.GetModulus47("TEST93", 20));
            // K is computed over the data with C already appended.
            Assert.Equal('6', cd.GetModulus47("TEST93+", 15));
            // Modulus10W3 throws on a non-digit instead of returning an empty string.
            Assert.Throws<errCheckDigitBadChar>(() => cd.Modulus10W3("12a"));
        }

        /// <summary>
        /// Each row carries one fault: for example JAN13 with 11 digits is a bad length, and
        /// 4901234567890 ends in 0 where the check digit is 4.
        /// </summary>
        [Theory]
        [InlineData("JAN13", "49012345678", typeof(errJAN13BadLen))]
        [InlineData("JAN13", "4901234567890", typeof(errJAN13CheckDigit))]
        [InlineData("JAN13", "49012345678X", typeof(errJAN13BadChar))]
        [InlineData("JAN8", "49012340", typeof(errJAN8CheckDigit))]
        [InlineData("UPC_A", "036000291453", typeof(errUPC_ACheckDigit))]
        [InlineData("UPC_A", "0360002914", typeof(errUPC_ABadLen))]
        [InlineData("UPC_A", "0360002914A", typeof(errUPC_ABadChar))]
        [InlineData("UPC_E", "01234564", typeof(errUPC_ECheckDigit))]
        [InlineData("UPC_E", "01234", typeof(errUPC_EBadLen))]
        [InlineData("UPC_E", "012A45", typeof(errUPC_EBadChar))]
        [InlineData("UPC_E", "120453", typeof(errUPC_E_BadCodeForCheckDigit))]
        [InlineData("ITF", "12A4", typeof(errITFBadChar))]
        [InlineData("NW7", "A12E4B", typeof(errNW7BadChar))]
        [InlineData("Code39", "ABC#", typeof(errCode39BadChar))]
        [InlineData("Code93", "ABC#", typeof(errCode93BadChar))]
        [InlineData("Matrix2of5", "12A4", typeof(errMatrix2of5BadChar))]
        [InlineData("NEC2of5", "12A4", typeof(errNEC2of5BadChar))]
        public void BadCodesRaiseTheirError(string kind, string code, Type error)
        {
            // Only the Graphics is used; the bitmap behind it is never read.
            Decode.Canvas(400, 100, out Graphics g);
            IBarCode bc;
            switch (kind)
            {
                case "JAN13": bc = new JAN13(g); break;
                case "JAN8": bc = new JAN8(g); break;
                case "UPC_A": bc = new UPC_A(g); break;
                case "UPC_E": bc = new UPC_E(g); break;
                case "ITF": bc = new ITF(g); break;
                case "NW7": bc = new NW7(g); break;
                case "Code39": bc = new Code39(g); break;
                case "Code93": bc = new Code93(g); break;
                case "Matrix2of5": bc = new Matrix2of5(g); break;
                default: bc = new NEC2of5(g); break;
            }
            // Record.Exception returns null when nothing is thrown, and IsType then fails; IsType
            // needs the exact type, not a derived one.
            Exception e = Record.Exception(() => bc.DrawDirect(code, 10, 10, 300, 50));
            Assert.IsType(error, e);
        }

        // A bad code puts back the caller's Graphics (image-file output) and its page unit (DrawDirect).
        [Fact]
        public void BadCodeLeavesTheCallersGraphics()
        {
            Bitmap bmp = Decode.Canvas(800, 200, out Graphics g);
            var bc = new Matrix2of5(g);
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "pelrira-m25-" + Guid.NewGuid() + ".png");
            // Millimetres are set before the failing call, so the assertion shows whether
            // DrawDirect restored the page unit.
            g.PageUnit = GraphicsUnit.Millimeter;
            Assert.Throws<errMatrix2of5BadChar>(() => bc.DrawDirect("12A4", 10, 5, 80, 15));
            Assert.Equal(GraphicsUnit.Millimeter, g.PageUnit);
            g.PageUnit = GraphicsUnit.Pixel;
            // This overload writes to an image file and uses its own canvas in place of the
            // caller's Graphics.
            Assert.Throws<errMatrix2of5BadChar>(() => bc.DrawDirect("12A4", 0, 0, 300, 50, path));
            // After both failures the next draw has to reach g's bitmap; the runs on row 60 show
            // that it did.
            bc.DrawDirect("0123456789", 100, 20, 600, 100);
            g.Dispose();
            Assert.NotEmpty(Decode.Runs(bmp, 60));
        }

        // UPC-A: an empty code keeps the page unit (DrawDirect); a bad code keeps the caller's
        // Graphics (image-file output), so the next symbol lands on the caller's picture.
        [Fact]
        public void UpcAEmptyOrBadCodeLeavesTheCallersGraphics()
        {
            Bitmap bmp = Decode.Canvas(800, 200, out Graphics g);
            var bc = new UPC_A(g);
            g.PageUnit = GraphicsUnit.Millimeter;
            // An empty code returns without throwing and must still leave the unit in millimetres.
            bc.DrawDirect("", 10, 5, 80, 15);
            Assert.Equal(GraphicsUnit.Millimeter, g.PageUnit);
            g.PageUnit = GraphicsUnit.Pixel;
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "pelrira-upca-" + Guid.NewGuid() + ".png");
            Assert.Throws<errUPC_ABadChar>(() => bc.Draw("0360002914A", 0, 0, 300, 50, path));
            bc.DrawDirect("03600029145", 120, 20, 500, 100);
            g.Dispose();
            // The symbol drawn after the failed file output reads back with its check digit 2, so
            // it reached the caller's bitmap.
            Assert.Equal("036000291452", Decode.Read(bmp, ZXing.BarcodeFormat.UPC_A));
        }

        [Fact]
        public void MessagesFollowTheLanguage()
        {
            // Same static language switch as the designer tests; the finally block restores it.
            var old = PelriraC.Lang;
            try
            {
                PelriraC.Lang = PelriraC.enmLang.Ja;
                // The message quotes the rejected character.
                Assert.Contains("使用できない文字 = '#'", new errCode93BadChar("#").Message);
                Assert.Contains("チェックデジット", new errUPC_ECheckDigit().Message);
                PelriraC.Lang = PelriraC.enmLang.En;
                Assert.Contains("Invalid character = '#'", new errCode93BadChar("#").Message);
                Assert.Contains("UPC-E", new errUPC_E_BadCodeForCheckDigit().Message);
            }
            finally
            {
                PelriraC.Lang = old;
            }
        }
    }
}
