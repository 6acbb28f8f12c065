/*
 * Helpers that let barcode tests check rendered output from its pixels: Canvas gives a white
 * bitmap to draw on, Read decodes the picture with ZXing.Net, and Runs measures bar and gap widths
 * along one row so module sizes can be asserted directly.
 */
using System.Drawing;
using ZXing;

namespace Pelrira.Reports.Tests
{
    /// <summary>Reads a barcode back from a picture with ZXing.Net.</summary>
    internal static class Decode
    {
        internal static string Read(Bitmap bmp, BarcodeFormat format)
        {
            // The normal scan runs first, then a pass with PureBarcode set, which assumes the
            // image holds only the symbol; the first non-null result is returned.
            foreach (bool pure in new[] { false, true })
            {
                var reader = new BarcodeReader();
                reader.Options.TryHarder = true;
                reader.Options.PureBarcode = pure;
                reader.Options.PossibleFormats = new[] { format };
                Result r = reader.Decode(bmp);
                if (r != null) return r.Text;
            }
            // Null means neither pass found a symbol of the requested format.
            return null;
        }

        /// <summary>A white canvas in pixels.</summary>
        internal static Bitmap Canvas(int width, int height, out Graphics g)
        {
            var bmp = new Bitmap(width, height);
            g = Graphics.FromImage(bmp);
            g.Clear(Color.White);
            g.PageUnit = GraphicsUnit.Pixel;
            return bmp;
        }

        /// <summary>Widths of the dark and light runs along row y, from the first dark pixel.</summary>
        internal static System.Collections.Generic.List<int> Runs(Bitmap bmp, int y)
        {
            var runs = new System.Collections.Generic.List<int>();
            bool? dark = null;
            int run = 0;
            for (int x = 0; x < bmp.Width; x++)
            {
                // Only the red channel is tested, so a pixel counts as dark when red is below 128.
                bool d = bmp.GetPixel(x, y).R < 128;
                if (dark == null) { if (!d) continue; dark = true; }
                if (d == dark) run++;
                else { runs.Add(run); dark = d; run = 1; }
            }
            // A trailing light run is never added, so a row
            // light,light,dark,dark,light,dark,dark,dark gives [2,1,3],
            // light,light,dark,dark,light gives [2], and a row with no dark pixel gives an empty
            // list.
            if (dark == true) runs.Add(run);
            return runs;
        }
    }
}
