using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Pelrira.BarCode
{
	/// <summary>
	/// Helpers the encoders share.
	/// </summary>
	internal static class Util
	{
		/// <summary>
		/// The SAMPLE stamp: unless the output is the product's (Common.Seihin), writes a red
		/// "SAMPLE" with its top-left corner at (x, y).
		/// </summary>
		internal static void DrawRedText(Graphics g, float x, float y)
		{
			if (new Common().Seihin)
			{
				return;
			}
			using (Font font = new Font("Times New Roman", 9))
			{
				g.DrawString("SAMPLE", font, Brushes.Red, x, y);
			}
		}

		/// <summary>
		/// Saves the picture of image-file output to path in format, turned clockwise by angle
		/// degrees (the encoders draw unrotated into the file canvas). Quarter turns are exact;
		/// other angles go onto a white canvas that holds the whole turned picture.
		/// </summary>
		internal static void SaveRotateImage(float angle, Bitmap bmp, string path, ImageFormat format)
		{
			float a = ((angle % 360) + 360) % 360;
			if (a == 0 || a == 90 || a == 180 || a == 270)
			{
				using (Bitmap copy = (Bitmap)bmp.Clone())
				{
					copy.RotateFlip(a == 90 ? RotateFlipType.Rotate90FlipNone
						: a == 180 ? RotateFlipType.Rotate180FlipNone
						: a == 270 ? RotateFlipType.Rotate270FlipNone : RotateFlipType.RotateNoneFlipNone);
					copy.Save(path, format);
				}
				return;
			}
			PointF[] corners = { new PointF(0, 0), new PointF(bmp.Width, 0), new PointF(0, bmp.Height), new PointF(bmp.Width, bmp.Height) };
			using (Matrix m = new Matrix())
			{
				m.Rotate(a);
				m.TransformPoints(corners);
				float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
				foreach (PointF p in corners)
				{
					minX = System.Math.Min(minX, p.X); maxX = System.Math.Max(maxX, p.X);
					minY = System.Math.Min(minY, p.Y); maxY = System.Math.Max(maxY, p.Y);
				}
				using (Bitmap turned = new Bitmap((int)System.Math.Ceiling(maxX - minX), (int)System.Math.Ceiling(maxY - minY), PixelFormat.Format24bppRgb))
				using (Graphics g = Graphics.FromImage(turned))
				{
					turned.SetResolution(bmp.HorizontalResolution, bmp.VerticalResolution);
					g.Clear(Color.White);
					g.TranslateTransform(-minX, -minY);
					g.RotateTransform(a);
					g.DrawImage(bmp, 0, 0, bmp.Width, bmp.Height);
					turned.Save(path, format);
				}
			}
		}
	}
}
