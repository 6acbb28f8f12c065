/*
 * Tests the ArtText runtime object. Read parses one element with FromXml, and Write serialises it
 * again through PmDataOutput into a string. The round trip is run under a decimal-comma culture
 * and must give back the same attributes and the same XML. Recorder implements IPrintDraw and logs
 * each DrawArtText call as text, cell indexes, font and angle. These logs check how a static text,
 * a table of dynamic values and the definition are drawn.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml;
using Xunit;

namespace Pelrira.Reports.Tests
{
    /// <summary>The ArtText runtime object: read from XML, written back, drawn through IPrintDraw.</summary>
    public class ArtTextTests
    {
        /// <summary>
        /// The escaped entities must read back as "A &amp; B &lt;1&gt;". The float attributes are
        /// what the culture test turns into comma form.
        /// </summary>
        private const string Sample =
            "<ArtText Name=\"Title\" X=\"12.5\" Y=\"30\" Width=\"80.25\" Height=\"20\" Angle=\"15\" " +
            "BackColor=\"Yellow\" WriteVertically=\"True\" FontName=\"IPAGothic\" FontBold=\"True\" Color=\"ff102030\" " +
            "CharAngle=\"10\" OutLineWidth=\"2\" OutLineColor=\"Red\" PileRate=\"2\" ShearX=\"0.5\" " +
            "ShadowX=\"1.5\" ShadowY=\"2\" ShadowColor=\"Gray\" ShadowLineColor=\"Blue\" ShadowLineWidth=\"0.3\" " +
            "Text=\"A &amp; B &lt;1&gt;\" IntervalX=\"25\" RepeatXYBoth=\"True\" Repeat=\"2\" RepeatX=\"3\" />";

        private static PmDefArtText Read(string xml)
        {
            var reader = new XmlTextReader(new StringReader(xml));
            // FromXml is handed the reader already positioned on the ArtText element.
            reader.MoveToContent();
            return PmDefArtText.FromXml(reader, new PmDefine());
        }

        private static string Write(PmDefArtText art)
        {
            var sw = new StringWriter();
            art.ConvertToXml(new PmDataOutput(sw));
            return sw.ToString();
        }

        // Written in a culture with a decimal comma and read back in it.
        [Fact]
        public void ReadWriteReadKeepsTheAttributes()
        {
            CultureInfo old = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                // The decimal points become commas, so reading 12.5 back depends on the current
                // de-DE culture.
                PmDefArtText first = Read(Sample.Replace("12.5", "12,5").Replace("80.25", "80,25")
                    .Replace("0.5", "0,5").Replace("1.5", "1,5").Replace("0.3", "0,3"));
                string xml = Write(first);
                Assert.StartsWith("<ArtText ", xml);
                PmDefArtText again = Read(xml);

                Assert.Equal("Title", again.Name);
                Assert.Equal(12.5f, again.X);
                Assert.Equal(80.25f, again.Width);
                Assert.Equal(15f, again.Angle);
                Assert.Equal(Color.Yellow, again.BackColor);
                Assert.True(again.WriteVertically);
                Assert.True(again.FontBold);
                Assert.Equal(Color.FromArgb(0xff, 0x10, 0x20, 0x30), again.Color);
                Assert.Equal(10, again.CharAngle);
                Assert.Equal(Color.Red, again.OutLineColor);
                Assert.Equal(2, again.PileRate);
                Assert.Equal(0.5f, again.ShearX);
                Assert.Equal(Color.Blue, again.ShadowLineColor);
                Assert.Equal(0.3f, again.ShadowLineWidth);
                Assert.Equal("A & B <1>", again.Text);
                Assert.Equal(25f, again.IntervalX);
                Assert.True(again.RepeatXYBoth);
                // Writing the reread object must give the same XML, so the output is stable after
                // one round trip.
                Assert.Equal(xml, Write(again));
            }
            finally
            {
                // The culture is restored in finally so later tests on this thread see the old
                // culture even if an assert fails.
                Thread.CurrentThread.CurrentCulture = old;
            }
        }

        private class Recorder : IPrintDraw
        {
            /// <summary>
            /// One entry per DrawArtText call, made of text@indexX,indexY/font/angle; the other
            /// arguments are not recorded.
            /// </summary>
            public readonly List<string> Calls = new List<string>();
            public int z_index { get; set; }

            public void DrawArtText(float x, float y, string text, float width, float height, float angle, float outLineWidth,
                Color outLineColor, Color backColor, bool revText, bool writeVertically, string fontName, bool fontBold, Color color,
                int charAngle, bool delimiterProcess, string delimiterString, int delimiterPileRatef, int delimiterPileRater,
                float shearX, float shearY, bool shearStretch, int pileRate, bool pileOrderLeftFront, bool projectionX, bool projectionY,
                float shadowX, float shadowY, Color shadowColor, Color shadowLineColor, float shadowLineWidth, bool shadowStretch,
                int indexX, int indexY, float intervalX, float intervalY, bool repeatXYBoth)
            {
                Calls.Add(text + "@" + indexX + "," + indexY + "/" + fontName + "/" + angle);
            }
        }

        [Fact]
        public void DrawingPassesEachCellOnce()
        {
            PmDefArtText art = Read(Sample);
            var draw = new Recorder();
            // Without dynamic values, the object draws once at cell 0,0 with its own Text.
            art.DrawInstance(draw);
            Assert.Equal(new[] { "A & B <1>@0,0/IPAGothic/15" }, draw.Calls);

            // 2 rows x 3 columns; a cell without a value is not drawn.
            draw.Calls.Clear();
            // The first array index is the row (indexY) and the second the column (indexX). So "c"
            // at [0,2] is logged as "c@2,0", the null cell is skipped and the order is row by row.
            art.DrawInstance(draw, new PmDynamicValue(new[,] { { "a", null, "c" }, { "d", "e", "f" } }));
            Assert.Equal(new[] { "a@0,0/IPAGothic/15", "c@2,0/IPAGothic/15", "d@0,1/IPAGothic/15",
                "e@1,1/IPAGothic/15", "f@2,1/IPAGothic/15" }, draw.Calls);

            draw.Calls.Clear();
            // Drawing the definition must make exactly six calls and leave z_index at 2.
            art.DrawDefinition(draw);
            Assert.Equal(6, draw.Calls.Count);
            Assert.Equal(2, draw.z_index);
        }
    }
}
