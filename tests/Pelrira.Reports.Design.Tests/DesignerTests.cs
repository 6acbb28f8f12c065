/*
 * Drives the report designer form end to end. Layouts load from the sample file beside the test
 * assembly, are edited through their shapes or through menu items, then saved to the temp folder
 * and reopened to check that names, texts, fonts, pens and barcodes survive. Barcode drawings from
 * DesignForm.DrawBarcode are painted onto a bitmap and read back with ZXing, or have their dark
 * pixels counted for kinds ZXing cannot read. Menu tests close the modal dialogs they raise and
 * collect the texts shown. Language tests set the static PelriraC.Lang and put the old value back
 * in a finally block.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Pelrira.Reports.Designer;
using Pelrira.Tests.Shared;
using Xunit;
using ZXing;
using ZXing.Common;

namespace Pelrira.Reports.Design.Tests
{
    using PelriraC = Pelrira.Text.PelriraC;

    public class DesignerTests
    {
        /// <summary>
        /// Resolves against the directory of the loaded test assembly, so sample.prepd has to be
        /// copied to the build output next to it.
        /// </summary>
        static string Sample => Path.Combine(Path.GetDirectoryName(typeof(DesignerTests).Assembly.Location), "sample.prepd");

        /// <summary>
        /// Each test uses its own fixed name under the temp folder, and nothing deletes these
        /// files, so every run overwrites the previous ones.
        /// </summary>
        static string Temp(string name) => Path.Combine(Path.GetTempPath(), "design-tests-" + name);

        /// <summary>
        /// Single throws when no entry or more than one entry in ois has the name, so a lookup
        /// fails while a pasted duplicate exists; the cast throws if ObjectOf returns another shape
        /// type.
        /// </summary>
        static T Shape<T>(DesignForm f, string name) =>
            (T)f.ObjectOf(f.ois.Single(o => o.Name == name));

        [Fact]
        public void SavedLayoutReopensWithTheSameShapesAndValues()
        {
            using (DesignForm f = new DesignForm(new[] { Sample }))
            {
                // The layout must survive a first save and a reopen through the constructor's file
                // list before the second save below.
                f.Save(Temp("a.prepd"));
                using (DesignForm g = new DesignForm(new[] { Temp("a.prepd") }))
                {
                    // Compares type and name of every entry in order, so a reordered, dropped or
                    // added shape fails here before any value is checked.
                    Assert.Equal(f.ois.Select(o => o.ObjName + ":" + o.Name), g.ois.Select(o => o.ObjName + ":" + o.Name));
                    // A mix of non-ASCII characters and an ampersand, which the save format has to
                    // escape and the reader has to unescape.
                    Assert.Equal("見積書 & Quote", Shape<Field>(g, "Title").Text);
                    Assert.Equal(PelriraAlign.中央, Shape<Field>(g, "Title").Align);
                    Assert.Equal(12f, Shape<Field>(g, "Title").font.SizeInPoints);
                    Assert.Equal(190f, Shape<Line>(g, "Rule").終点Ｘ);
                    Assert.Equal(System.Drawing.Drawing2D.DashStyle.Dash, Shape<Line>(g, "Rule").Ds);
                    Assert.Equal(new[] { false, true, true, true }, Shape<Square>(g, "Box").RPos);
                    Assert.Equal(30, Shape<Square>(g, "Box").HatchDensity);
                    Assert.Equal(Color.Yellow.ToArgb(), Shape<Circle>(g, "Stamp").PaintColor.ToArgb());
                    Assert.Equal(16, Shape<Gazo>(g, "Logo").ImageData.Width);
                    Assert.Equal("Pelrira", Shape<ArtText>(g, "Deco")._Text);
                    Assert.Equal(PelriraBarKind.UPC_A, Shape<Barcode>(g, "UpcA").Kind);
                    Assert.Equal(PelriraBarKind.DataMatrix, Shape<Barcode>(g, "Matrix").Kind);
                    // The reopened layout is saved again without edits.
                    g.Save(Temp("b.prepd"));
                }
            }
            // Both files are read after both forms are disposed; equal text means the second save
            // reproduced the first exactly, so the writer is deterministic and loses nothing the
            // reader restored.
            Assert.Equal(File.ReadAllText(Temp("a.prepd")), File.ReadAllText(Temp("b.prepd")));
        }

        [Fact]
        public void TypedTextCodesAndNamesWithMarkupCharactersReopenUnchanged()
        {
            // Holds the ampersand, angle brackets and both quote marks, which are the characters
            // XML has to escape in text and attributes.
            const string typed = "R&D <Art> \"1\" 'x'";
            using (DesignForm f = new DesignForm(new[] { Sample }))
            {
                Shape<Field>(f, "Title").Text = typed;
                Shape<ArtText>(f, "Deco")._Text = typed;
                // The shape's name changes too, so the reopened shape has to be looked up under
                // the typed string rather than "Deco".
                Shape<ArtText>(f, "Deco").Name = typed;
                Shape<Barcode>(f, "Code128").Code = "A&B<1>\"";
                f.Save(Temp("m.prepd"));
                // Built with a null argument list and no layout, so loading goes through Open
                // rather than through the constructor.
                using (DesignForm g = new DesignForm(null))
                {
                    g.Open(Temp("m.prepd"));
                    Assert.Equal(typed, Shape<Field>(g, "Title").Text);
                    Assert.Equal(typed, Shape<ArtText>(g, typed)._Text);
                    Assert.Equal("A&B<1>\"", Shape<Barcode>(g, "Code128").Code);
                }
            }
        }

        [Fact]
        public void AShadowWithOneOffsetKeepsItsColourAndLineWidth()
        {
            using (DesignForm f = new DesignForm(new[] { Sample }))
            {
                ArtText a = Shape<ArtText>(f, "Deco");
                a.影Ｘ位置 = 2f;
                // Only one of the two offsets is non-zero; the assertions check that the colour
                // and line width still come back.
                a.影Ｙ位置 = 0f;
                a.影文字色 = Color.Red;
                a.影枠線幅 = 1f;
                f.Save(Temp("s.prepd"));
                using (DesignForm g = new DesignForm(new[] { Temp("s.prepd") }))
                {
                    Assert.Equal(Color.Red.ToArgb(), Shape<ArtText>(g, "Deco").影文字色.ToArgb());
                    Assert.Equal(1f, Shape<ArtText>(g, "Deco").影枠線幅);
                }
            }
        }

        [Fact]
        public void FileOpenOfAFileThatIsNotALayoutShowsTheMessageAndKeepsTheLayout()
        {
            // Plain text, so loading it fails at the XML reader's very first character.
            File.WriteAllText(Temp("bad.prepd"), "this is not a layout");
            using (DesignForm f = new DesignForm(new[] { Sample }))
            {
                int n = f.ois.Count;
                var shown = new List<string>();
                // A Windows Forms timer ticks on the UI thread, and it still ticks while the modal
                // dialog's own message loop runs inside PerformClick below.
                var timer = new Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    // ToList takes a snapshot, because closing a dialog changes OpenForms during
                    // the loop.
                    foreach (Form dlg in Application.OpenForms.Cast<Form>().Where(o => o.Modal).ToList())
                    {
                        // The Open dialog gets the file name, the message box is read and closed.
                        ComboBox name = dlg.Controls.OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                        // The file dialog is the only one with an editable combo box; after
                        // accepting it, continue leaves it open so that its own close follows the
                        // click.
                        if (name != null) { name.Text = Temp("bad.prepd"); dlg.AcceptButton.PerformClick(); continue; }
                        // Every other modal window is taken to be the message box, and its text is
                        // kept for the assertion.
                        shown.Add(FormsHelper.TextOf(dlg));
                        dlg.Close();
                    }
                };
                timer.Start();
                // Blocks until the file dialog and then the message box have been closed by the
                // timer.
                f.mnuOpen.PerformClick();
                // Stopped only after the click returns, so a later modal window in the same
                // process is left alone.
                timer.Dispose();
                // The text is the XML reader's own exception message, which the form has to pass
                // on to the user.
                Assert.Contains(shown, t => t.Contains("Data at the root level is invalid"));
                // A failed open must not clear or replace the layout that was already loaded.
                Assert.Equal(n, f.ois.Count);
                Assert.Equal("Pelrira", Shape<ArtText>(f, "Deco")._Text);
            }
        }

        [Fact]
        public void AFontOrPenChangedInTheGridIsSavedUnderItsOwnDefinition()
        {
            using (DesignForm f = new DesignForm(new[] { Sample }))
            {
                // The font is set through the property the grid shows, not through the font field
                // the assertions read.
                Shape<Field>(f, "Title").フォント = new Font("IPAGothic", 20f);
                Shape<Line>(f, "Rule").線色 = Color.Red;
                f.Save(Temp("c.prepd"));
                using (DesignForm g = new DesignForm(new[] { Temp("c.prepd") }))
                {
                    Assert.Equal(20f, Shape<Field>(g, "Title").font.SizeInPoints);
                    Assert.Equal(Color.Red.ToArgb(), Shape<Line>(g, "Rule").LineColor.ToArgb());
                    // The Jan13 barcode was not edited and must keep its 9 pt font, so the Title's
                    // new font is saved as a separate definition.
                    Assert.Equal(9f, Shape<Barcode>(g, "Jan13").font.SizeInPoints);
                }
            }
        }

        /// <summary>
        /// Draws onto a 900 x 260 white bitmap and lets ZXing look only for the given format.
        /// PureBarcode is false because the picture has margins and printed text, and the ?.
        /// returns null when nothing is read, so the assertion shows a mismatch rather than
        /// throwing.
        /// </summary>
        static string Decode(Barcode b, BarcodeFormat format)
        {
            using (Bitmap bmp = new Bitmap(900, 260))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                DesignForm.DrawBarcode(g, b);
                var reader = new BarcodeReader { Options = new DecodingOptions { PossibleFormats = new[] { format }, TryHarder = true, PureBarcode = false } };
                return reader.Decode(bmp)?.Text;
            }
        }

        /// <summary>
        /// One shared 1 x 1 Graphics that every barcode built by Bar is constructed with; drawing
        /// itself goes to the Graphics passed to DrawBarcode.
        /// </summary>
        static readonly Graphics Screen = Graphics.FromImage(new Bitmap(1, 1));

        /// <summary>
        /// Places the symbol at 100,20 and 700 x 150, which leaves 100 px of white on the left and
        /// right and 90 px below the 260 px bitmap's symbol, giving the reader quiet zones.
        /// </summary>
        static Barcode Bar(PelriraBarKind kind, string code, WriteBarKind how = WriteBarKind.全体幅以内ﾄﾞｯﾄ直接描画)
        {
            Barcode b = new Barcode(Screen);
            b.Kind = kind;
            b.Code = code;
            b.WriteKind = how;
            b.font = new Font("IPAGothic", 9f);
            b.X = 100; b.Y = 20; b.Width = 700; b.Height = 150;
            return b;
        }

        /// <summary>
        /// Expected texts are what ZXing returns: check digits appended, NW7 start and stop letters
        /// and the {FNC1} marker left out, and DataBar application identifiers bracketed. JAN13
        /// example: weights 3,1 from the right over 490123456789 give 102 + 24 = 126, so the check
        /// digit is 10 - 6 = 4.
        /// </summary>
        [Theory]
        [InlineData(PelriraBarKind.JAN13, "490123456789", BarcodeFormat.EAN_13, "4901234567894")]
        [InlineData(PelriraBarKind.JAN8, "4901234", BarcodeFormat.EAN_8, "49012347")]
        [InlineData(PelriraBarKind.ITF, "12345678", BarcodeFormat.ITF, "12345678")]
        [InlineData(PelriraBarKind.NW7, "A1234B", BarcodeFormat.CODABAR, "1234")]
        [InlineData(PelriraBarKind.Code39, "ABC-123", BarcodeFormat.CODE_39, "ABC-123")]
        [InlineData(PelriraBarKind.Code128, "Pelrira-128", BarcodeFormat.CODE_128, "Pelrira-128")]
        [InlineData(PelriraBarKind.Code128, "A_B", BarcodeFormat.CODE_128, "A_B")]
        [InlineData(PelriraBarKind.GS1_128, "{FNC1}0114938365260100", BarcodeFormat.CODE_128, "0114938365260100")]
        [InlineData(PelriraBarKind.UCCEAN128, "A1234", BarcodeFormat.CODE_128, "A1234")]
        [InlineData(PelriraBarKind.UPC_A, "12345678901", BarcodeFormat.UPC_A, "123456789012")]
        [InlineData(PelriraBarKind.DATABAR_拡張型, "0190012345678908310301223311991231", BarcodeFormat.RSS_EXPANDED, "(01)90012345678908(3103)012233(11)991231")]
        public void EachDrawerDrawsAReadableBarcode(PelriraBarKind kind, string code, BarcodeFormat format, string expected)
        {
            Assert.Equal(expected, Decode(Bar(kind, code), format));
        }

        [Fact]
        public void TheStretchedDrawingIsReadableToo()
        {
            // The same Code 39 drawn with the other WriteKind, which the grid shows in English as
            // "Stretch".
            Assert.Equal("ABC-123", Decode(Bar(PelriraBarKind.Code39, "ABC-123", WriteBarKind.全体幅に縮小描画), BarcodeFormat.CODE_39));
        }

        [Theory]
        [InlineData(PelriraBarKind.Matrix2of5)]
        [InlineData(PelriraBarKind.NEC2of5)]
        public void TheTwoOfFiveDrawersDrawBarsAndRefuseLetters(PelriraBarKind kind)
        {
            // ZXing has no reader for these two kinds, so the test only checks that bars are
            // drawn.
            using (Bitmap bmp = new Bitmap(900, 260))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                DesignForm.DrawBarcode(g, Bar(kind, "123456"));
                int dark = 0;
                // Row 100 crosses the symbol, which runs from y 20 to y 170.
                for (int x = 0; x < bmp.Width; x++) if (bmp.GetPixel(x, 100).GetBrightness() < 0.5f) dark++;
                // At least 50 dark pixels means bars were drawn; at most 700 of the 900 means the
                // row is not filled solid.
                Assert.InRange(dark, 50, 700);
                // ThrowsAny also accepts types derived from ApplicationException, so the
                // kind-specific bad-character error passes.
                Assert.ThrowsAny<ApplicationException>(() => DesignForm.DrawBarcode(g, Bar(kind, "12A4")));
            }
        }

        [Fact]
        public void CopyPasteAndUndoThroughTheForm()
        {
            using (DesignForm f = new DesignForm(new[] { Sample }))
            {
                int n = f.ois.Count;
                // Selects entries 0 and 6 of ois; entry 0 is the Title field.
                f.Select(0, 6);
                f.mnuCopy.PerformClick();
                f.mnuPaste.PerformClick();
                // The pasted copies are appended at the end of ois.
                Assert.Equal(n + 2, f.ois.Count);
                Field copy = (Field)f.ObjectOf(f.ois[n]);
                Assert.Equal("Title", copy.Name);
                // The copy sits 5 further along X than the original Title at 20.
                Assert.Equal(25f, copy.Ｘ);
                // After a paste only the new copies stay selected.
                Assert.Equal(new[] { n, n + 1 }, f.ois.Select((o, i) => o.Selected ? i : -1).Where(i => i >= 0));

                // One undo takes back the whole paste of both shapes.
                f.mnuUndo.PerformClick();
                Assert.Equal(n, f.ois.Count);
                // Single succeeds again only because undo removed the copy also named Title; the
                // original's X of 20 was never moved.
                Assert.Equal(20f, Shape<Field>(f, "Title").Ｘ);
            }
        }

        [Fact]
        public void UndoTakesBackAGridEdit()
        {
            using (DesignForm f = new DesignForm(new[] { Sample }))
            {
                // Entry 5 is the Deco shape, which the grid shows through its 文字列 property.
                f.Select(5);
                // What the grid does on an edit: set the value, then raise PropertyValueChanged.
                TypeDescriptor.GetProperties(f.grid.SelectedObject)["文字列"].SetValue(f.grid.SelectedObject, "changed");
                // OnPropertyValueChanged is protected, so it is called by reflection; the event
                // carries the old value "Pelrira", which undo has to restore.
                typeof(PropertyGrid).GetMethod("OnPropertyValueChanged", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(f.grid, new object[] { new PropertyValueChangedEventArgs(null, "Pelrira") });
                Assert.Equal("changed", Shape<ArtText>(f, "Deco")._Text);
                f.mnuUndo.PerformClick();
                Assert.Equal("Pelrira", Shape<ArtText>(f, "Deco")._Text);
            }
        }

        [Fact]
        public void TheGridShowsEnglishOrJapaneseNamesAndEnumNames()
        {
            // PelriraC.Lang is static, so it is saved and put back in the finally block for the
            // other tests.
            PelriraC.enmLang old = PelriraC.Lang;
            try
            {
                Barcode b = Bar(PelriraBarKind.JAN13, "490123456789");
                // As the grid reads them: through the class's PropertyDisplayConverter.
                PropertyDescriptorCollection props = TypeDescriptor.GetConverter(b).GetProperties(b);
                // Descriptors are fetched once, before the language changes; DisplayName below is
                // read again after each switch, so the same descriptor follows the language.
                PropertyDescriptor kind = props["種類"];
                PropertyDescriptor how = props["バーコード描画方法"];
                PelriraC.Lang = PelriraC.enmLang.En;
                Assert.Equal("Kind", kind.DisplayName);
                Assert.Equal("4.Barcode", TypeDescriptor.GetConverter(b).GetProperties(b)["種類"].Category);
                Assert.Equal("Direct", how.Converter.ConvertToString(b.WriteKind));
                Assert.Equal(WriteBarKind.全体幅に縮小描画, how.Converter.ConvertFromString("Stretch"));
                // The enum value PelriraBool2.する is shown as "True" when the language is English.
                Assert.Equal("True", props["添え字表示"].Converter.ConvertToString(PelriraBool2.する));

                PelriraC.Lang = PelriraC.enmLang.Ja;
                Assert.Equal("種類", kind.DisplayName);
                Assert.Equal("全体幅以内ﾄﾞｯﾄ直接描画", how.Converter.ConvertToString(b.WriteKind));
            }
            finally
            {
                PelriraC.Lang = old;
            }
        }

        [Fact]
        public void TheLicenceMenuShowsTheKeyDialogInTrialState()
        {
            // An empty file list opens no layout.
            using (DesignForm f = new DesignForm(new string[0]))
            {
                // Runs the click while the helper closes any windows it opens, and returns the
                // text of each one.
                List<string> shown = FormsHelper.RunClosingWindows(() => f.mnuLicense.PerformClick());
                Assert.Contains(shown, s => s.Contains("ライセンスキー入力・確認"));
            }
        }
    }
}
