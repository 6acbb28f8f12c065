/*
 * Encodes a numeric item number of up to 13 digits as a GS1 DataBar symbol in one of three
 * layouts, and draws it with GDI+ onto a caller's Graphics or into a saved image file. The encode
 * method turns the digits into four character values, expands each into bar and space widths with
 * getWidths and getCombinations, and uses a checksum to choose two finder patterns. It lays the
 * modules into the grid and converts each grid row into a run-length string in pattern, with a
 * matching entry in row_height. It also builds the human-readable digits in hrt. Draw,
 * DrawDelicate and DrawDirect each call encode and then read pattern, row_height and hrt, so
 * encode must run first in every drawing call. WriteSVG follows a separate path that writes bars
 * for a '*'-wrapped string from a 44-entry table and never calls encode.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
namespace Pelrira.BarCode
{
	/// <summary>
	/// All per-call inputs and results live in instance fields and are overwritten by each call, so
	/// calls on one instance must not overlap.
	/// </summary>
	internal class GS1_DataBar_14 : IBarCode
	{
		/// <summary>
		/// encode fills one grid row for OMNIDIRECTIONAL, three for STACKED and five for
		/// STACKED_OMNIDIRECTIONAL, plus a leading separator row when linkageFlag is set.
		/// </summary>
		public enum DatabarType
		{
			OMNIDIRECTIONAL,
			STACKED,
			STACKED_OMNIDIRECTIONAL
		}

		private Graphics pG;

		/// <summary>
		/// Width of one module in drawing units. Draw resets it to 2, DrawDelicate takes it from
		/// the caller, and DrawDirect computes it so the symbol fills the requested width.
		/// </summary>
		private float pMinLineWidth = 2f;

		private string pCode = "";

		private float pX;

		private float pY;

		private float pWidth;

		private float pHeight;

		private float pAngle;

		/// <summary>
		/// When true, the drawing paths print "(01)" plus hrt under the bars, and the SVG path
		/// prints the code characters.
		/// </summary>
		private bool pTw = true;

		/// <summary>
		/// Read only by pWriteSVG, where true spaces the text evenly after the bars are written and
		/// false writes each character at the start of its bars.
		/// </summary>
		private bool pKintou = true;

		private Common cm;

		private Font pFont = new Font("ＭＳ ゴシック", 9f);

		/// <summary>
		/// Multiplied into the rotation origin and applied through ScaleTransform in every drawing
		/// path.
		/// </summary>
		private float _scale = 1f;

		private bool pDispStartStopCode = true;

		private int pKuroBarChousei;

		private int pShiroBarChousei;

		private string pFilePath;

		/// <summary>
		/// Default output path set by the file constructor; a non-null path passed to a drawing
		/// call overrides it for that call only.
		/// </summary>
		private string _imgFilePath;

		private ImageFormat _imgFormat;

		private GraphicsUnit _unit;

		private string pImgFilePath;

		/// <summary>
		/// Read by encode to pick the grid layout and by the drawing loops to size rows, so it must
		/// be set before drawing.
		/// </summary>
		public DatabarType SymbolType;

		/// <summary>
		/// Set only through setLinkageFlag. When true, encode adds 10^13 to the value and emits an
		/// extra separator row ahead of the symbol rows.
		/// </summary>
		private bool linkageFlag;

		/// <summary>
		/// One string per output row. Each digit is a run width in modules, and runs alternate bar
		/// and space starting with a bar, because the drawing loops fill even indices only.
		/// </summary>
		private string[] pattern;

		/// <summary>
		/// Row heights in modules, parallel to pattern. A value of -1 marks a row whose height is
		/// taken from the overall requested height instead.
		/// </summary>
		private int[] row_height;

		/// <summary>
		/// Holds 14 digits after encode: the input left-padded with zeros to 13 digits, followed by
		/// a mod-10 check digit.
		/// </summary>
		private string hrt;

		/// <summary>
		/// Indexed by group: 0–4 for the outer characters and 5–8 for the inner ones. Each entry is
		/// the first value of that group's range, matching the thresholds tested in encode, and is
		/// subtracted before the value is split.
		/// </summary>
		private int[] g_sum_table = new int[9] { 0, 161, 961, 2015, 2715, 0, 336, 1036, 1516 };

		/// <summary>
		/// Per-group divisor that encode uses to split a character's offset within its group into
		/// an odd-element value and an even-element value.
		/// </summary>
		private int[] t_table = new int[9] { 1, 10, 34, 70, 126, 4, 20, 48, 81 };

		/// <summary>
		/// Output buffer of getWidths. It holds four element widths from the most recent call, so
		/// each result must be copied out before the next call.
		/// </summary>
		private int[] widths = new int[8];

		/// <summary>
		/// These four tables are indexed by group. modules_* gives the total modules shared by the
		/// four odd or the four even elements, and widest_* gives the largest width any single
		/// element may take. Each group's odd and even totals add up to 16 for groups 0–4 and 15
		/// for groups 5–8.
		/// </summary>
		private int[] modules_odd = new int[9] { 12, 10, 8, 6, 4, 5, 7, 9, 11 };

		private int[] modules_even = new int[9] { 4, 6, 8, 10, 12, 10, 8, 6, 4 };

		private int[] widest_odd = new int[9] { 8, 6, 4, 3, 1, 2, 4, 6, 8 };

		private int[] widest_even = new int[9] { 1, 3, 5, 6, 8, 7, 5, 3, 1 };

		/// <summary>
		/// Eight weights per character, taken in character order 0, 1, 2, 3 and applied to that
		/// character's eight widths in encode.
		/// </summary>
		private int[] checksum_weight = new int[32]
		{
			1, 3, 9, 27, 2, 6, 18, 54, 4, 12,
			36, 29, 8, 24, 72, 58, 16, 48, 65, 37,
			32, 17, 51, 74, 64, 34, 23, 69, 49, 68,
			46, 59
		};

		/// <summary>
		/// Nine finder patterns of five widths each. Each pattern sums to 15 modules, and encode
		/// selects two of them using the checksum.
		/// </summary>
		private int[] finder_pattern = new int[45]
		{
			3, 8, 2, 1, 1, 3, 5, 5, 1, 1,
			3, 3, 7, 1, 1, 3, 1, 9, 1, 1,
			2, 7, 4, 1, 1, 2, 5, 6, 1, 1,
			2, 3, 8, 1, 1, 1, 5, 7, 1, 1,
			1, 3, 9, 1, 1
		};

		/// <summary>
		/// Module matrix: true marks a bar. Five rows cover the tallest layout, and 100 columns
		/// cover the 96 modules of the single-row layout.
		/// </summary>
		private bool[,] grid = new bool[5, 100];

		/// <summary>
		/// Separator row, used only when linkageFlag is set. It is cleared at the start of every
		/// encode call.
		/// </summary>
		private bool[] seperator = new bool[100];

		/// <summary>
		/// Set by encode before it returns false; each drawing path throws an Exception carrying
		/// this text.
		/// </summary>
		private string error_msg = "";

		public bool TextWrite
		{
			get
			{
				return pTw;
			}
			set
			{
				pTw = value;
			}
		}

		public bool TextKintou
		{
			get
			{
				return pKintou;
			}
			set
			{
				pKintou = value;
			}
		}

		public Font TextFont
		{
			get
			{
				return pFont;
			}
			set
			{
				pFont = value;
			}
		}

		public float RotateAngle
		{
			get
			{
				return pAngle;
			}
			set
			{
				pAngle = value;
			}
		}

		internal float DrawScale
		{
			get
			{
				return _scale;
			}
			set
			{
				_scale = value;
			}
		}

		public bool DispStartStopCode
		{
			get
			{
				return pDispStartStopCode;
			}
			set
			{
				pDispStartStopCode = value;
			}
		}

		public int KuroBarChousei
		{
			get
			{
				return pKuroBarChousei;
			}
			set
			{
				pKuroBarChousei = value;
			}
		}

		public int ShiroBarChousei
		{
			get
			{
				return pShiroBarChousei;
			}
			set
			{
				pShiroBarChousei = value;
			}
		}

		public GraphicsUnit ImgDrawUnit
		{
			get
			{
				return _unit;
			}
			set
			{
				_unit = value;
			}
		}

		public float ImgDpi
		{
			get
			{
				return cm.dpi;
			}
			set
			{
				cm.dpi = value;
			}
		}

		/// <summary>
		/// Draws onto the given Graphics. The image path stays null unless a path is passed to a
		/// drawing call.
		/// </summary>
		public GS1_DataBar_14(Graphics g)
		{
			pG = g;
			cm = new Common();
			_imgFilePath = null;
			_imgFormat = ImageFormat.Png;
			_unit = GraphicsUnit.Pixel;
			linkageFlag = false;
			SymbolType = DatabarType.OMNIDIRECTIONAL;
		}

		/// <summary>
		/// Image-output mode: no Graphics is stored, dpi starts at 600, and each drawing call
		/// renders onto a canvas from GetCanvasAndGraphics and saves it to imgFilePath in
		/// imgFormat.
		/// </summary>
		public GS1_DataBar_14(string imgFilePath, ImageFormat imgFormat)
		{
			cm = new Common();
			cm.dpi = 600f;
			_imgFilePath = imgFilePath;
			_imgFormat = imgFormat;
			_unit = GraphicsUnit.Pixel;
			linkageFlag = false;
			SymbolType = DatabarType.OMNIDIRECTIONAL;
		}

		public void Draw(string code, float x, float y, float width, float height)
		{
			Draw(code, x, y, width, height, null);
		}

		/// <summary>
		/// Fits the symbol into width by height. For image output, cm is cloned first and put back
		/// afterwards, so the dpi default of 600 and any change made while drawing do not outlast
		/// the call; the origin is also forced to 0,0 on the canvas.
		/// </summary>
		public void Draw(string code, float x, float y, float width, float height, string imgFilePath)
		{
			Common common = null;
			pX = x;
			pY = y;
			pCode = code;
			pWidth = width;
			pHeight = height;
			pImgFilePath = _imgFilePath;
			if (imgFilePath != null)
			{
				pImgFilePath = imgFilePath;
			}
			if (pImgFilePath != null)
			{
				common = cm.Clone();
				if (cm.dpi == 0f)
				{
					cm.dpi = 600f;
				}
				pX = 0f;
				pY = 0f;
			}
			pDraw();
			if (pImgFilePath != null)
			{
				cm = common;
			}
		}

		/// <summary>
		/// Renders the bars into a metafile at 2 units per module, then stretches that image into
		/// pWidth by pHeight, so the module width follows from the requested size.
		/// </summary>
		private void pDraw()
		{
			if (cm.flgDateOut)
			{
				throw new Exception("試用期間が終了しています。");
			}
			if (cm.flgStopLicense)
			{
				throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
			}
			// The upper-cased string returned here, not pCode itself, is what encode receives;
			// pFont and pHeight are passed by reference and may be changed by this call.
			string code = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight).ToUpper();
			Bitmap bm = null;
			Graphics graphics = null;
			// The caller's Graphics is kept in a local and swapped back at the end, so the field
			// points at the image canvas only while it is being drawn.
			if (pImgFilePath != null)
			{
				graphics = pG;
				pG = cm.GetCanvasAndGraphics(ref pWidth, ref pHeight, _unit, cm.dpi, pTw, pFont, _imgFormat, ref bm);
			}
			Matrix transform = pG.Transform;
			// Rotation is set before scaling, so the rotation origin uses coordinates already
			// multiplied by _scale.
			Matrix matrix = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
			pG.Transform = matrix;
			matrix.Dispose();
			pG.ScaleTransform(_scale, _scale);
			int height_p = (int)cm.ToPixel(pG, pHeight);
			pMinLineWidth = 2f;
			if (!encode(code))
			{
				throw new Exception(error_msg);
			}
			// The first pass only measures. num collects the row width at 2 per module (192 for
			// the 96-module single row), and num2 sums the row heights to give the metafile's
			// frame size.
			float num = 0f;
			float num2 = 0f;
			float[] array = new float[row_height.Length];
			for (int i = 0; i < pattern.Length; i++)
			{
				num = 0f;
				if (SymbolType == DatabarType.OMNIDIRECTIONAL)
				{
					array[0] = height_p;
				}
				else if (SymbolType == DatabarType.STACKED)
				{
					array[i] = pMinLineWidth * (float)row_height[i];
				}
				else if (SymbolType == DatabarType.STACKED_OMNIDIRECTIONAL)
				{
					array[i] = pMinLineWidth * (float)row_height[i];
					if (array[i] < 0f)
					{
						// Rows marked -1 share what remains of the height after the three
						// one-module middle rows. For example, height_p 100 gives (100 − 6) / 2 =
						// 47 each.
						array[i] = ((float)height_p - pMinLineWidth * 3f) / 2f;
					}
				}
				for (int j = 0; j < pattern[i].Length; j++)
				{
					int num3 = int.Parse(pattern[i].Substring(j, 1));
					num += (float)num3 * pMinLineWidth;
				}
				num2 += array[i];
			}
			GraphicsUnit pageUnit = pG.PageUnit;
			pG.PageUnit = GraphicsUnit.Pixel;
			IntPtr hdc = pG.GetHdc();
			// The metafile is recorded against the target's device context, with a frame in pixels
			// equal to the measured width and height.
			Image image = new Metafile(new MemoryStream(), hdc, new RectangleF(0f, 0f, num, num2), MetafileFrameUnit.Pixel);
			pG.ReleaseHdc(hdc);
			Graphics graphics2 = Graphics.FromImage(image);
			graphics2.PageUnit = GraphicsUnit.Pixel;
			pG.PageUnit = pageUnit;
			float num6 = num;
			float num7 = num2;
			num = 0f;
			num2 = 0f;
			for (int k = 0; k < pattern.Length; k++)
			{
				num = 0f;
				if (SymbolType == DatabarType.OMNIDIRECTIONAL)
				{
					array[0] = height_p;
				}
				else if (SymbolType == DatabarType.STACKED)
				{
					// The frame height divided by 13 (5+1+7 modules) gives the per-module height.
					// With the first pass at 2 per module, num7 is 26, so each row keeps its
					// measured height.
					float num8 = num7 / 13f;
					array[k] = (float)row_height[k] * num8;
				}
				else if (SymbolType == DatabarType.STACKED_OMNIDIRECTIONAL)
				{
					// Module size in target pixels: for example, a width of 100 pixels over a
					// 50-module row gives 2. This sets the height of the one-module rows, and the
					// -1 rows share the rest.
					float num9 = cm.ToPixel(pG, pWidth) / (num6 / pMinLineWidth);
					array[k] = (float)row_height[k] * num9;
					if (array[k] < 0f)
					{
						array[k] = ((float)height_p - num9 * 3f) / 2f;
					}
				}
				for (int l = 0; l < pattern[k].Length; l++)
				{
					int num10 = int.Parse(pattern[k].Substring(l, 1));
					// Even positions in a pattern string are bars and odd positions are spaces;
					// only the bars are filled, but both advance x.
					if (l % 2 == 0)
					{
						graphics2.FillRectangle(Brushes.Black, new RectangleF(num, num2, (float)num10 * pMinLineWidth, array[k]));
						num += (float)num10 * pMinLineWidth;
					}
					else
					{
						num += (float)num10 * pMinLineWidth;
					}
				}
				num2 += array[k];
			}
			graphics2.Dispose();
			// The whole symbol image is stretched to the requested box; this is where the 2-unit
			// modules are scaled to the final size.
			pG.DrawImage(image, pX, pY, pWidth, pHeight);
			image.Dispose();
			graphics2 = null;
			image = null;
			height_p = Convert.ToInt32(pHeight);
			if (pTw)
			{
				// Prints the 18 characters of "(01)" plus hrt one at a time, so they can be spread
				// across the symbol width.
				string text = "(01)" + hrt;
				// Spacing = (width − one font size − 0.1 cm) / 17 gaps, which leaves room for the
				// last glyph at the right edge.
				float num11 = (pWidth - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (float)(text.Length - 1);
				for (int m = 0; m < text.Length; m++)
				{
					pG.DrawString(text.Substring(m, 1), pFont, Brushes.Black, pX + (float)m * num11 + cm.CmTo(pG, 0.05f), pY + ((float)height_p + cm.CmTo(pG, 0.01f)) * pHeight / (float)height_p);
				}
			}
			// A red marker is drawn at the bottom left when cm reports oldLicense or not Seihin.
			if (cm.oldLicense)
			{
				pG.DrawString("OLD LICENSE", new Font("Times New Roman", 12f, FontStyle.Bold), Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 6f));
			}
			else if (!cm.Seihin)
			{
				pG.DrawString("SAMPLE", new Font("Times New Roman", 12f, FontStyle.Bold), Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 6f));
			}
			// Restores the transform captured before rotation, so the caller's Graphics is left as
			// it was found.
			pG.Transform = transform;
			if (pImgFilePath != null)
			{
				// The canvas is saved, and then the canvas Graphics and Bitmap are disposed before
				// the caller's Graphics is restored.
				bm.Save(pImgFilePath, _imgFormat);
				pG.Dispose();
				bm.Dispose();
				pG = graphics;
			}
		}

		public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
		{
			DrawDelicate(code, x, y, minLineWidth, height, null);
		}

		/// <summary>
		/// Draws with a caller-given module width instead of fitting a width; the symbol's width
		/// follows from the module count times minLineWidth.
		/// </summary>
		public void DrawDelicate(string code, float x, float y, float minLineWidth, float height, string imgFilePath)
		{
			Common common = null;
			pX = x;
			pY = y;
			pCode = code;
			pMinLineWidth = minLineWidth;
			pHeight = height;
			pImgFilePath = _imgFilePath;
			if (imgFilePath != null)
			{
				pImgFilePath = imgFilePath;
			}
			if (pImgFilePath != null)
			{
				common = cm.Clone();
				if (cm.dpi == 0f)
				{
					cm.dpi = 600f;
				}
				pX = 0f;
				pY = 0f;
			}
			pDrawDelicate();
			if (pImgFilePath != null)
			{
				cm = common;
			}
		}

		/// <summary>
		/// Draws the bars straight onto the target at pX,pY, with no metafile, so bar edges fall
		/// exactly on multiples of pMinLineWidth.
		/// </summary>
		private void pDrawDelicate()
		{
			if (cm.flgDateOut)
			{
				throw new Exception("試用期間が終了しています。");
			}
			if (cm.flgStopLicense)
			{
				throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
			}
			string code = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight).ToUpper();
			Bitmap bm = null;
			Graphics graphics = null;
			if (pImgFilePath != null)
			{
				graphics = pG;
				// For image output, the height is converted to pixels and the canvas is made
				// 262144 pixels wide, because the final width is only known after drawing; the
				// result is cropped below.
				pHeight = cm.ToPixel(_unit, pHeight);
				pG = cm.GetCanvasAndGraphics(262144f, ref pHeight, GraphicsUnit.Pixel, cm.dpi, pTw, pFont, _imgFormat, ref bm);
			}
			Matrix transform = pG.Transform;
			Matrix matrix = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
			pG.Transform = matrix;
			matrix.Dispose();
			pG.ScaleTransform(_scale, _scale);
			if (!encode(code))
			{
				throw new Exception(error_msg);
			}
			// x and y start at the symbol origin. After the loop, num is the right edge of the
			// last row and num2 is the bottom of the bars.
			float num = pX;
			float num2 = pY;
			float[] array = new float[row_height.Length];
			for (int i = 0; i < pattern.Length; i++)
			{
				num = pX;
				if (SymbolType == DatabarType.OMNIDIRECTIONAL)
				{
					array[0] = pHeight;
				}
				else if (SymbolType == DatabarType.STACKED)
				{
					array[i] = pMinLineWidth * (float)row_height[i];
				}
				else if (SymbolType == DatabarType.STACKED_OMNIDIRECTIONAL)
				{
					array[i] = pMinLineWidth * (float)row_height[i];
					if (array[i] < 0f)
					{
						array[i] = (pHeight - pMinLineWidth * 3f) / 2f;
					}
				}
				for (int j = 0; j < pattern[i].Length; j++)
				{
					int num3 = int.Parse(pattern[i].Substring(j, 1));
					if (j % 2 == 0)
					{
						pG.FillRectangle(Brushes.Black, new RectangleF(num, num2, (float)num3 * pMinLineWidth, array[i]));
					}
					num += (float)num3 * pMinLineWidth;
				}
				num2 += array[i];
			}
			if (pTw)
			{
				string text = "(01)" + hrt;
				// The text spacing uses the width actually drawn (num − pX), since no target width
				// was given.
				float num4 = (num - pX - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (float)(text.Length - 1);
				for (int k = 0; k < text.Length; k++)
				{
					pG.DrawString(text.Substring(k, 1), pFont, Brushes.Black, pX + (float)k * num4 + cm.CmTo(pG, 0.05f), num2 + cm.CmTo(pG, 0.01f));
				}
			}
			if (cm.oldLicense)
			{
				pG.DrawString("OLD LICENSE", new Font("Times New Roman", 12f, FontStyle.Bold), Brushes.Red, pX, num2 - cm.PointTo(pG, 6f));
			}
			else if (!cm.Seihin)
			{
				pG.DrawString("SAMPLE", new Font("Times New Roman", 12f, FontStyle.Bold), Brushes.Red, pX, num2 - cm.PointTo(pG, 6f));
			}
			pG.Transform = transform;
			if (pImgFilePath != null)
			{
				// The crop keeps the drawn width and the bar height plus the text line, limited to
				// the canvas height so that Clone stays inside the bitmap.
				float num5 = num2;
				if (pTw)
				{
					num5 += cm.CmTo(pG, 0.01f) + cm.PointTo(pG, pFont.SizeInPoints);
				}
				if (num5 > (float)bm.Height)
				{
					num5 = bm.Height;
				}
				Rectangle rect = new Rectangle(0, 0, (int)num, (int)num5);
				Bitmap bitmap = bm.Clone(rect, bm.PixelFormat);
				bitmap.Save(pImgFilePath, _imgFormat);
				pG.Dispose();
				bm.Dispose();
				bitmap.Dispose();
				pG = graphics;
			}
		}

		public void DrawDirect(string code, float x, float y, float width, float height)
		{
			DrawDirect(code, x, y, width, height, null);
		}

		/// <summary>
		/// Fits the symbol into width by height by computing a fractional module width. For a
		/// caller Graphics, the inputs are converted to pixels and PageUnit is switched to Pixel,
		/// then restored afterwards. An empty code draws nothing, but still restores the page unit.
		/// </summary>
		public void DrawDirect(string code, float x, float y, float width, float height, string imgFilePath)
		{
			Common common = null;
			GraphicsUnit graphicsUnit = GraphicsUnit.Pixel;
			pImgFilePath = _imgFilePath;
			if (imgFilePath != null)
			{
				pImgFilePath = imgFilePath;
			}
			if (pImgFilePath != null)
			{
				common = cm.Clone();
				if (cm.dpi == 0f)
				{
					cm.dpi = 600f;
				}
				pX = 0f;
				pY = 0f;
				pHeight = height;
				pWidth = width;
			}
			else
			{
				graphicsUnit = pG.PageUnit;
				pX = cm.ToPixel(pG, x);
				pY = cm.ToPixel(pG, y);
				pHeight = cm.ToPixel(pG, height);
				pWidth = cm.ToPixel(pG, width);
				pG.PageUnit = GraphicsUnit.Pixel;
			}
			pCode = code;
			pMinLineWidth = 1f;
			if (!(pCode == ""))
			{
				pDrawDirect();
				if (pImgFilePath != null)
				{
					cm = common;
				}
				else
				{
					pG.PageUnit = graphicsUnit;
				}
			}
			else if (pImgFilePath == null)
			{
				pG.PageUnit = graphicsUnit;
			}
		}

		/// <summary>
		/// Runs the row loop twice: first at 1 unit per module to count modules, then at the
		/// computed module width to draw.
		/// </summary>
		private void pDrawDirect()
		{
			if (cm.flgDateOut)
			{
				throw new Exception("試用期間が終了しています。");
			}
			if (cm.flgStopLicense)
			{
				throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
			}
			string code = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight).ToUpper();
			Bitmap bm = null;
			Graphics graphics = null;
			if (pImgFilePath != null)
			{
				graphics = pG;
				pG = cm.GetCanvasAndGraphics(ref pWidth, ref pHeight, _unit, cm.dpi, pTw, pFont, _imgFormat, ref bm);
			}
			Matrix transform = pG.Transform;
			Matrix matrix = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
			pG.Transform = matrix;
			matrix.Dispose();
			pG.ScaleTransform(_scale, _scale);
			if (!encode(code))
			{
				throw new Exception(error_msg);
			}
			float num = pX;
			float num2 = pY;
			pMinLineWidth = 1f;
			float[] array = new float[row_height.Length];
			// Measuring pass: with module width 1, num − pX equals the module count, for example
			// 96 for the single-row layout or 50 for the stacked layouts.
			for (int i = 0; i < pattern.Length; i++)
			{
				num = pX;
				if (SymbolType == DatabarType.OMNIDIRECTIONAL)
				{
					array[0] = pHeight;
				}
				else if (SymbolType == DatabarType.STACKED)
				{
					array[i] = pMinLineWidth * (float)row_height[i];
				}
				else if (SymbolType == DatabarType.STACKED_OMNIDIRECTIONAL)
				{
					array[i] = pMinLineWidth * (float)row_height[i];
					if (array[i] < 0f)
					{
						array[i] = (pHeight - pMinLineWidth * 3f) / 2f;
					}
				}
				for (int j = 0; j < pattern[i].Length; j++)
				{
					int num3 = int.Parse(pattern[i].Substring(j, 1));
					num += (float)num3 * pMinLineWidth;
				}
				num2 += array[i];
			}
			// Module width = target width / module count; for example, 192 pixels over 96 modules
			// gives 2.
			float num4 = pWidth / (num - pX);
			pMinLineWidth = num4;
			// For image output, the first canvas is thrown away and a new one is sized to the
			// exact symbol width, with the origin at 0 so that num equals the module count. For
			// STACKED, the height is also recomputed from the 5+1+7 module rows.
			if (pImgFilePath != null)
			{
				pG.Dispose();
				bm.Dispose();
				pWidth = num * pMinLineWidth;
				if (SymbolType == DatabarType.STACKED)
				{
					pHeight = array[0] * pMinLineWidth + array[1] * pMinLineWidth + array[2] * pMinLineWidth;
				}
				pG = cm.GetCanvasAndGraphics(pWidth, pHeight, GraphicsUnit.Pixel, cm.dpi, pTw, pFont, _imgFormat, ref bm);
			}
			num = pX;
			num2 = pY;
			// Drawing pass: each row height is recomputed from the new module width, and -1 rows
			// again share the height left after three modules.
			for (int k = 0; k < pattern.Length; k++)
			{
				num = pX;
				if (SymbolType == DatabarType.OMNIDIRECTIONAL)
				{
					array[0] = pHeight;
				}
				else if (SymbolType == DatabarType.STACKED)
				{
					array[k] = pMinLineWidth * (float)row_height[k];
				}
				else if (SymbolType == DatabarType.STACKED_OMNIDIRECTIONAL)
				{
					array[k] = pMinLineWidth * (float)row_height[k];
					if (array[k] < 0f)
					{
						array[k] = (pHeight - pMinLineWidth * 3f) / 2f;
					}
				}
				for (int l = 0; l < pattern[k].Length; l++)
				{
					int num5 = int.Parse(pattern[k].Substring(l, 1));
					if (l % 2 == 0)
					{
						pG.FillRectangle(Brushes.Black, new RectangleF(num, num2, (float)num5 * pMinLineWidth, array[k]));
					}
					num += (float)num5 * pMinLineWidth;
				}
				num2 += array[k];
			}
			if (pTw)
			{
				string text = "(01)" + hrt;
				float num6 = (num - pX - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (float)(text.Length - 1);
				for (int m = 0; m < text.Length; m++)
				{
					pG.DrawString(text.Substring(m, 1), pFont, Brushes.Black, pX + (float)m * num6 + cm.CmTo(pG, 0.05f), num2 + cm.CmTo(pG, 0.01f));
				}
			}
			if (cm.oldLicense)
			{
				pG.DrawString("OLD LICENSE", new Font("Times New Roman", 12f, FontStyle.Bold), Brushes.Red, pX, num2 - cm.PointTo(pG, 6f));
			}
			else if (!cm.Seihin)
			{
				pG.DrawString("SAMPLE", new Font("Times New Roman", 12f, FontStyle.Bold), Brushes.Red, pX, num2 - cm.PointTo(pG, 6f));
			}
			pG.Transform = transform;
			if (pImgFilePath != null)
			{
				bm.Save(pImgFilePath, _imgFormat);
				pG.Dispose();
				bm.Dispose();
				pG = graphics;
			}
		}

		/// <summary>
		/// Inputs are converted with ToCm and multiplied by 10, and are later written with an "mm"
		/// suffix. An empty code writes no file.
		/// </summary>
		public void WriteSVG(string code, float x, float y, float width, float height, string filePath)
		{
			pX = cm.ToCm(pG, x) * 10f;
			pY = cm.ToCm(pG, y) * 10f;
			pCode = code;
			pWidth = cm.ToCm(pG, width) * 10f;
			pHeight = cm.ToCm(pG, height) * 10f;
			pMinLineWidth = 2f;
			pFilePath = filePath;
			if (!(pCode == ""))
			{
				pWriteSVG();
			}
		}

		/// <summary>
		/// Writes each bar as a stack of 1px vertical SVG lines, so bar widths are whole pixels.
		/// Millimetre positions become pixels as mm / 25.4 × 96.
		/// </summary>
		private void pWriteSVG()
		{
			// A path not ending in .svg or .svgz, compared case-insensitively, gets ".svg"
			// appended.
			if (pFilePath.Substring(pFilePath.Length - 5).ToLower() != ".svgz" && pFilePath.Substring(pFilePath.Length - 4).ToLower() != ".svg")
			{
				pFilePath += ".svg";
			}
			// The code is upper-cased and wrapped in '*'; these outer characters are encoded like
			// any other, and their text is optional.
			string text = "*" + pCode.ToUpper() + "*";
			float num = pMinLineWidth;
			// The wide element is 2.5 narrow units when the narrow width is even and 3 otherwise:
			// width 2 gives 5, width 1 gives 3.
			float num2 = pMinLineWidth * 2.5f;
			if (pMinLineWidth % 2f != 0f)
			{
				num2 = pMinLineWidth * 3f;
			}
			float[] array = new float[2] { num, num2 };
			string text2 = "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ-. *$/+%";
			// The entry for each character in text2 sits at the same index. Its low 9 bits are
			// read from bit 8 down to bit 0, and a set bit selects the wide width.
			int[] array2 = new int[44]
			{
				289, 97, 352, 49, 304, 112, 37, 292, 100, 52,
				265, 73, 328, 25, 280, 88, 13, 268, 76, 28,
				259, 67, 322, 19, 274, 82, 7, 262, 70, 22,
				385, 193, 448, 145, 400, 208, 133, 388, 196, 148,
				168, 162, 138, 42
			};
			int num3 = 0;
			int num4 = text.Length;
			// With DispStartStopCode off, text is written only for indices 1 through Length−2,
			// which skips the two '*' characters.
			if (!pDispStartStopCode)
			{
				num3 = 1;
				num4 = text.Length - 1;
			}
			XmlTextWriter xmlTextWriter = new XmlTextWriter(pFilePath, Encoding.UTF8);
			xmlTextWriter.Formatting = Formatting.Indented;
			xmlTextWriter.WriteStartDocument();
			xmlTextWriter.WriteStartElement("svg");
			xmlTextWriter.WriteAttributeString("xmlns", "http://www.w3.org/2000/svg");
			xmlTextWriter.WriteAttributeString("xmlns:xlink", "http://www.w3.org/1999/xlink");
			// Text baseline in mm: below the bars by 0.04, plus the font size converted from
			// points to mm, minus a size-based adjustment.
			float num5 = pY + pHeight + 0.04f + pFont.Size / 72f * 25.4f - pFont.Size * 0.032f * 2f;
			// Pass 0 writes nothing and only measures the width at narrow = 1. Pass 1 writes with
			// the narrow width recomputed from that measurement.
			for (int i = 0; i < 2; i++)
			{
				if (i == 0)
				{
					pMinLineWidth = 1f;
				}
				num = pMinLineWidth;
				num2 = pMinLineWidth * 2.5f;
				if (pMinLineWidth % 2f != 0f)
				{
					num2 = pMinLineWidth * 3f;
				}
				array[0] = num;
				array[1] = num2;
				float num6 = 0f;
				for (int j = 0; j < text.Length; j++)
				{
					// Text per character, written at the x where that character's bars begin; used
					// when evenly spaced text is off.
					if (i > 0 && pTw && !pKintou && j >= num3 && j < num4)
					{
						xmlTextWriter.WriteStartElement("text");
						xmlTextWriter.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(num5) + "mm");
						xmlTextWriter.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX / 25.4 * 96.0 + (double)num6) + "px");
						xmlTextWriter.WriteAttributeString(PmSvgAttr.FontName.Name, pFont.FontFamily.GetName(1033));
						xmlTextWriter.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(pFont.Size) + "pt");
						if (pFont.Bold)
						{
							xmlTextWriter.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							xmlTextWriter.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
						}
						else
						{
							xmlTextWriter.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
						}
						if (pFont.Italic)
						{
							xmlTextWriter.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
						}
						if (pFont.Strikeout)
						{
							if (pFont.Underline)
							{
								xmlTextWriter.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
							}
							else
							{
								xmlTextWriter.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
							}
						}
						else if (pFont.Underline)
						{
							xmlTextWriter.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
						}
						xmlTextWriter.WriteString(text.Substring(j, 1));
						xmlTextWriter.WriteEndElement();
					}
					string text3 = text.Substring(j, 1);
					// Any character outside text2 closes the writer and throws errCode39BadChar,
					// leaving a partly written file.
					int num7 = text2.IndexOf(text3);
					if (num7 == -1)
					{
						xmlTextWriter.Close();
						throw new errCode39BadChar(text3);
					}
					// Even k are bars and odd k are spaces; nine elements per character.
					int num8 = 256;
					for (int k = 0; k < 9; k++)
					{
						int num9 = 0;
						if ((array2[num7] & (num8 >> k)) != 0)
						{
							num9 = 1;
						}
						// A bar w pixels wide becomes w adjacent 1px lines, one per pixel column.
						if (i > 0 && k % 2 == 0)
						{
							for (int l = 0; l < array[num9]; l++)
							{
								xmlTextWriter.WriteStartElement("line");
								xmlTextWriter.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString(pX / 25.4 * 96.0 + (double)num6 + (double)l) + "px");
								xmlTextWriter.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
								xmlTextWriter.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString(pX / 25.4 * 96.0 + (double)num6 + (double)l) + "px");
								xmlTextWriter.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight) + "mm");
								xmlTextWriter.WriteAttributeString(PmSvgAttr.Color.Name, "black");
								xmlTextWriter.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
								xmlTextWriter.WriteEndElement();
							}
						}
						num6 += array[num9];
					}
					// One narrow width of space separates consecutive characters.
					num6 += num;
				}
				if (i > 0 && pTw && pKintou)
				{
					// Even spacing over the printed characters' gaps. For example, "*AB*" with
					// start/stop hidden prints 2 characters over 4 − 2 − 1 = 1 gap.
					float num10 = ((!pDispStartStopCode) ? ((num6 - pFont.SizeInPoints / 72f * 96f - 3.78f) / (float)(text.Length - 2 - 1)) : ((num6 - pFont.SizeInPoints / 72f * 96f - 3.78f) / (float)(text.Length - 1)));
					for (int m = num3; m < num4; m++)
					{
						xmlTextWriter.WriteStartElement("text");
						xmlTextWriter.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(num5) + "mm");
						xmlTextWriter.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX / 25.4 * 96.0 + (double)((float)(m - num3) * num10) + 1.8899999856948853) + "px");
						xmlTextWriter.WriteAttributeString(PmSvgAttr.FontName.Name, pFont.FontFamily.GetName(1033));
						xmlTextWriter.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(pFont.Size) + "pt");
						if (pFont.Bold)
						{
							xmlTextWriter.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							xmlTextWriter.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
						}
						else
						{
							xmlTextWriter.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
						}
						if (pFont.Italic)
						{
							xmlTextWriter.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
						}
						if (pFont.Strikeout)
						{
							if (pFont.Underline)
							{
								xmlTextWriter.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
							}
							else
							{
								xmlTextWriter.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
							}
						}
						else if (pFont.Underline)
						{
							xmlTextWriter.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
						}
						xmlTextWriter.WriteString(text.Substring(m, 1));
						xmlTextWriter.WriteEndElement();
					}
				}
				if (i == 0)
				{
					// Narrow width = floor(target width in px / width measured at narrow 1), with
					// 1 as the minimum, so the symbol can come out narrower than requested.
					pMinLineWidth = (int)(pWidth / 25.4 * 96.0 / (double)num6);
					if (pMinLineWidth == 0f)
					{
						pMinLineWidth = 1f;
					}
				}
			}
			// When not Seihin, a red "SAMPLE" label is added near the top left.
			if (!cm.Seihin)
			{
				Font font = new Font("Times New Roman", 9f);
				xmlTextWriter.WriteStartElement("text");
				xmlTextWriter.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(pY + 5f) + "px");
				xmlTextWriter.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX) + "px");
				xmlTextWriter.WriteAttributeString(PmSvgAttr.FontName.Name, font.FontFamily.GetName(1033));
				xmlTextWriter.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(font.Size) + "pt");
				xmlTextWriter.WriteAttributeString(PmSvgAttr.PaintColor.Name, "RED");
				xmlTextWriter.WriteString("SAMPLE");
				xmlTextWriter.WriteEndElement();
			}
			xmlTextWriter.WriteEndElement();
			xmlTextWriter.WriteEndDocument();
			xmlTextWriter.Flush();
			xmlTextWriter.Close();
		}

		/// <summary>
		/// These two methods toggle the flag read by encode. It must be set before encode runs to
		/// add the separator row and the value offset.
		/// </summary>
		private void setLinkageFlag()
		{
			linkageFlag = true;
		}

		private void unsetLinkageFlag()
		{
			linkageFlag = false;
		}

		/// <summary>
		/// Returns false with error_msg set for input that is empty, non-numeric or longer than 13
		/// digits. On success it replaces grid, pattern, row_height and hrt.
		/// </summary>
		private bool encode(string content)
		{
			int num = 0;
			int[] array = new int[4];
			int[] array2 = new int[4];
			int[] array3 = new int[4];
			int[] array4 = new int[4];
			int[,] array5 = new int[8, 4];
			int[] array6 = new int[46];
			// Thirteen digits at most keeps the value below 10^13; a leading '+', a space or an
			// empty string fails the regex.
			if (content.Length > 13)
			{
				error_msg = "Input too long";
				return false;
			}
			if (!Regex.IsMatch(content, "^[0-9]+$"))
			{
				error_msg = "Invalid characters in input";
				return false;
			}
			// A fresh grid each call, because the stacked layouts only write the columns they use.
			grid = new bool[5, 100];
			BigInteger bigInteger = BigInteger.Parse(content);
			if (linkageFlag)
			{
				bigInteger += BigInteger.Parse("10000000000000");
				num++;
			}
			// Splits the value as left × 4537077 + right, then each half by 1597 into two
			// character values. For example, 4537078 gives left 1 and right 1, so the values are
			// 0, 1, 0, 1.
			BigInteger num3 = bigInteger / BigInteger.Parse("4537077");
			BigInteger bigInteger2 = bigInteger % BigInteger.Parse("4537077");
			bigInteger = num3 / BigInteger.Parse("1597");
			array[0] = (int)bigInteger;
			bigInteger = num3 % BigInteger.Parse("1597");
			array[1] = (int)bigInteger;
			bigInteger = bigInteger2 / BigInteger.Parse("1597");
			array[2] = (int)bigInteger;
			bigInteger = bigInteger2 % BigInteger.Parse("1597");
			array[3] = (int)bigInteger;
			// The outer values (0 and 2) fall into groups 0–4 and the inner values (1 and 3) into
			// groups 5–8. Each range starts at that group's g_sum_table entry, so 200 lands in
			// group 1.
			if (array[0] >= 0 && array[0] <= 160)
			{
				array2[0] = 0;
			}
			if (array[0] >= 161 && array[0] <= 960)
			{
				array2[0] = 1;
			}
			if (array[0] >= 961 && array[0] <= 2014)
			{
				array2[0] = 2;
			}
			if (array[0] >= 2015 && array[0] <= 2714)
			{
				array2[0] = 3;
			}
			if (array[0] >= 2715 && array[0] <= 2840)
			{
				array2[0] = 4;
			}
			if (array[1] >= 0 && array[1] <= 335)
			{
				array2[1] = 5;
			}
			if (array[1] >= 336 && array[1] <= 1035)
			{
				array2[1] = 6;
			}
			if (array[1] >= 1036 && array[1] <= 1515)
			{
				array2[1] = 7;
			}
			if (array[1] >= 1516 && array[1] <= 1596)
			{
				array2[1] = 8;
			}
			if (array[3] >= 0 && array[3] <= 335)
			{
				array2[3] = 5;
			}
			if (array[3] >= 336 && array[3] <= 1035)
			{
				array2[3] = 6;
			}
			if (array[3] >= 1036 && array[3] <= 1515)
			{
				array2[3] = 7;
			}
			if (array[3] >= 1516 && array[3] <= 1596)
			{
				array2[3] = 8;
			}
			if (array[2] >= 0 && array[2] <= 160)
			{
				array2[2] = 0;
			}
			if (array[2] >= 161 && array[2] <= 960)
			{
				array2[2] = 1;
			}
			if (array[2] >= 961 && array[2] <= 2014)
			{
				array2[2] = 2;
			}
			if (array[2] >= 2015 && array[2] <= 2714)
			{
				array2[2] = 3;
			}
			if (array[2] >= 2715 && array[2] <= 2840)
			{
				array2[2] = 4;
			}
			// The offset within the group is split by t_table. Outer characters put the quotient
			// on the odd elements, and inner characters put the remainder there. For example, 200
			// in group 1: (200 − 161) / 10 = 3 odd and 9 even.
			array3[0] = (array[0] - g_sum_table[array2[0]]) / t_table[array2[0]];
			array4[0] = (array[0] - g_sum_table[array2[0]]) % t_table[array2[0]];
			array3[1] = (array[1] - g_sum_table[array2[1]]) % t_table[array2[1]];
			array4[1] = (array[1] - g_sum_table[array2[1]]) / t_table[array2[1]];
			array3[3] = (array[3] - g_sum_table[array2[3]]) % t_table[array2[3]];
			array4[3] = (array[3] - g_sum_table[array2[3]]) / t_table[array2[3]];
			array3[2] = (array[2] - g_sum_table[array2[2]]) / t_table[array2[2]];
			array4[2] = (array[2] - g_sum_table[array2[2]]) % t_table[array2[2]];
			// Odd widths go to the even slots and even widths to the odd slots, interleaving eight
			// widths per character. The narrow-element rule passed as the last argument is swapped
			// between the outer and inner characters.
			for (int i = 0; i < 4; i++)
			{
				if (i == 0 || i == 2)
				{
					getWidths(array3[i], modules_odd[array2[i]], 4, widest_odd[array2[i]], 1);
					array5[0, i] = widths[0];
					array5[2, i] = widths[1];
					array5[4, i] = widths[2];
					array5[6, i] = widths[3];
					getWidths(array4[i], modules_even[array2[i]], 4, widest_even[array2[i]], 0);
					array5[1, i] = widths[0];
					array5[3, i] = widths[1];
					array5[5, i] = widths[2];
					array5[7, i] = widths[3];
				}
				else
				{
					getWidths(array3[i], modules_odd[array2[i]], 4, widest_odd[array2[i]], 0);
					array5[0, i] = widths[0];
					array5[2, i] = widths[1];
					array5[4, i] = widths[2];
					array5[6, i] = widths[3];
					getWidths(array4[i], modules_even[array2[i]], 4, widest_even[array2[i]], 1);
					array5[1, i] = widths[0];
					array5[3, i] = widths[1];
					array5[5, i] = widths[2];
					array5[7, i] = widths[3];
				}
			}
			// Weighted sum of all 32 widths mod 79. Values 8 and up are shifted up by 1, and
			// values 72 and up (after the first shift) by another 1, so the result ranges from 0
			// to 80.
			uint num4 = 0u;
			for (int i = 0; i < 8; i++)
			{
				num4 += (uint)(checksum_weight[i] * array5[i, 0]);
				num4 += (uint)(checksum_weight[i + 8] * array5[i, 1]);
				num4 += (uint)(checksum_weight[i + 16] * array5[i, 2]);
				num4 += (uint)(checksum_weight[i + 24] * array5[i, 3]);
			}
			num4 %= 79u;
			if (num4 >= 8)
			{
				num4++;
			}
			if (num4 >= 72)
			{
				num4++;
			}
			// The checksum picks the finder patterns in base 9. For example, 71 becomes 73, which
			// gives left pattern 8 and right pattern 1.
			int num5 = (int)num4 / 9;
			int num6 = (int)num4 % 9;
			// Widths for the full 46-element row: guards 1,1; character 0; the left finder;
			// character 1 reversed; character 3; the right finder reversed; character 2 reversed;
			// guards 1,1. Together they total 96 modules.
			array6[0] = 1;
			array6[1] = 1;
			array6[44] = 1;
			array6[45] = 1;
			for (int i = 0; i < 8; i++)
			{
				array6[i + 2] = array5[i, 0];
				array6[i + 15] = array5[7 - i, 1];
				array6[i + 23] = array5[i, 3];
				array6[i + 36] = array5[7 - i, 2];
			}
			for (int i = 0; i < 5; i++)
			{
				array6[i + 10] = finder_pattern[i + 5 * num5];
				array6[i + 31] = finder_pattern[4 - i + 5 * num6];
			}
			int num7 = 0;
			int num8 = 0;
			// Separator bits are cleared every call, since the array is reused rather than
			// reallocated.
			for (int i = 0; i < 100; i++)
			{
				seperator[i] = false;
			}
			// Single row: widths alternate space then bar, starting with a space, and each bar
			// module sets a grid cell. num8 ends at the 96-column row width.
			if (SymbolType == DatabarType.OMNIDIRECTIONAL)
			{
				int num9 = 0;
				char c = '0';
				for (int i = 0; i < 46; i++)
				{
					for (int j = 0; j < array6[i]; j++)
					{
						if (c == '1')
						{
							setGridModule(num7, num9);
						}
						num9++;
					}
					if (c == '1')
					{
						c = '0';
					}
					else
					{
						c = '1';
					}
				}
				if (num8 < num9)
				{
					num8 = num9;
				}
				// The separator is the inverse of row 0 from column 4. Over the finder spans,
				// 16–31 and 63–77, the space runs are instead alternated set/unset, with the
				// alternation restarting after each bar.
				if (linkageFlag)
				{
					for (int i = 4; i < 92; i++)
					{
						seperator[i] = !grid[0, i];
					}
					c = '1';
					for (int i = 16; i < 32; i++)
					{
						if (!grid[0, i])
						{
							if (c == '1')
							{
								seperator[i] = true;
								c = '0';
							}
							else
							{
								seperator[i] = false;
								c = '1';
							}
						}
						else
						{
							seperator[i] = false;
							c = '1';
						}
					}
					c = '1';
					for (int i = 63; i < 78; i++)
					{
						if (!grid[0, i])
						{
							if (c == '1')
							{
								seperator[i] = true;
								c = '0';
							}
							else
							{
								seperator[i] = false;
								c = '1';
							}
						}
						else
						{
							seperator[i] = false;
							c = '1';
						}
					}
				}
				num7++;
			}
			int num20 = 0;
			int num21 = 0;
			// Left-pads to 13 digits. Even positions weigh 3 and odd positions 1; for example,
			// "1234567890123" sums to 109, so the check digit is 1.
			hrt = "";
			for (int i = content.Length; i < 13; i++)
			{
				hrt += "0";
			}
			hrt += content;
			for (int i = 0; i < 13; i++)
			{
				num20 += hrt[i] - 48;
				if ((i & 1) == 0)
				{
					num20 += 2 * (hrt[i] - 48);
				}
			}
			num21 = 10 - num20 % 10;
			if (num21 == 10)
			{
				num21 = 0;
			}
			hrt += ((char)(num21 + 48)).ToString();
			// Two half-rows 50 columns wide: the first 23 widths in row 0 end with a bar and a
			// space, and row 2 starts with a bar and a space before widths 23–45. Row 1 is the
			// separator between them.
			if (SymbolType == DatabarType.STACKED)
			{
				int num9 = 0;
				char c = '0';
				for (int i = 0; i < 23; i++)
				{
					for (int j = 0; j < array6[i]; j++)
					{
						if (c == '1')
						{
							setGridModule(num7, num9);
						}
						else
						{
							unsetGridModule(num7, num9);
						}
						num9++;
					}
					if (c == '1')
					{
						c = '0';
					}
					else
					{
						c = '1';
					}
				}
				setGridModule(num7, num9);
				unsetGridModule(num7, num9 + 1);
				num7 += 2;
				setGridModule(num7, 0);
				unsetGridModule(num7, 1);
				num9 = 0;
				c = '1';
				for (int i = 23; i < 46; i++)
				{
					for (int j = 0; j < array6[i]; j++)
					{
						if (c == '1')
						{
							setGridModule(num7, num9 + 2);
						}
						else
						{
							unsetGridModule(num7, num9 + 2);
						}
						num9++;
					}
					if (c == '1')
					{
						c = '0';
					}
					else
					{
						c = '1';
					}
				}
				// Separator columns 4–45: where the rows agree, the cell is set if both are
				// spaces. Where they differ, the cell is set unless the cell to its left in the
				// separator is set, which breaks up long runs.
				for (int i = 4; i < 46; i++)
				{
					if (gridModuleIsSet(num7 - 2, i) == gridModuleIsSet(num7, i))
					{
						if (!gridModuleIsSet(num7 - 2, i))
						{
							setGridModule(num7 - 1, i);
						}
					}
					else if (!gridModuleIsSet(num7 - 1, i - 1))
					{
						setGridModule(num7 - 1, i);
					}
				}
				if (linkageFlag)
				{
					for (int i = 4; i < 46; i++)
					{
						seperator[i] = !grid[0, i];
					}
					c = '1';
					for (int i = 16; i < 32; i++)
					{
						if (!grid[0, i])
						{
							if (c == '1')
							{
								seperator[i] = true;
								c = '0';
							}
							else
							{
								seperator[i] = false;
								c = '1';
							}
						}
						else
						{
							seperator[i] = false;
							c = '1';
						}
					}
				}
				num7++;
				if (num8 < 50)
				{
					num8 = 50;
				}
			}
			// Top half in row 0 and bottom half in row 4, built as in STACKED. Rows 1 and 3 invert
			// their neighbour, with alternating fill over the finder span, and row 2 has a bar at
			// every odd column from 5 to 45.
			if (SymbolType == DatabarType.STACKED_OMNIDIRECTIONAL)
			{
				int num9 = 0;
				char c = '0';
				for (int i = 0; i < 23; i++)
				{
					for (int j = 0; j < array6[i]; j++)
					{
						if (c == '1')
						{
							setGridModule(num7, num9);
						}
						else
						{
							unsetGridModule(num7, num9);
						}
						num9++;
					}
					c = ((c != '1') ? '1' : '0');
				}
				setGridModule(num7, num9);
				unsetGridModule(num7, num9 + 1);
				num7 += 4;
				setGridModule(num7, 0);
				unsetGridModule(num7, 1);
				num9 = 0;
				c = '1';
				for (int i = 23; i < 46; i++)
				{
					for (int j = 0; j < array6[i]; j++)
					{
						if (c == '1')
						{
							setGridModule(num7, num9 + 2);
						}
						else
						{
							unsetGridModule(num7, num9 + 2);
						}
						num9++;
					}
					if (c == '1')
					{
						c = '0';
					}
					else
					{
						c = '1';
					}
				}
				for (int i = 5; i < 46; i += 2)
				{
					setGridModule(num7 - 2, i);
				}
				for (int i = 4; i < 46; i++)
				{
					if (!gridModuleIsSet(num7 - 4, i))
					{
						setGridModule(num7 - 3, i);
					}
				}
				c = '1';
				for (int i = 17; i < 33; i++)
				{
					if (!gridModuleIsSet(num7 - 4, i))
					{
						if (c == '1')
						{
							setGridModule(num7 - 3, i);
							c = '0';
						}
						else
						{
							unsetGridModule(num7 - 3, i);
							c = '1';
						}
					}
					else
					{
						unsetGridModule(num7 - 3, i);
						c = '1';
					}
				}
				for (int i = 4; i < 46; i++)
				{
					if (!gridModuleIsSet(num7, i))
					{
						setGridModule(num7 - 1, i);
					}
				}
				c = '1';
				for (int i = 16; i < 32; i++)
				{
					if (!gridModuleIsSet(num7, i))
					{
						if (c == '1')
						{
							setGridModule(num7 - 1, i);
							c = '0';
						}
						else
						{
							unsetGridModule(num7 - 1, i);
							c = '1';
						}
					}
					else
					{
						unsetGridModule(num7 - 1, i);
						c = '1';
					}
				}
				if (num8 < 50)
				{
					num8 = 50;
				}
				if (linkageFlag)
				{
					for (int i = 4; i < 46; i++)
					{
						seperator[i] = !grid[0, i];
					}
					c = '1';
					for (int i = 16; i < 32; i++)
					{
						if (!grid[0, i])
						{
							if (c == '1')
							{
								seperator[i] = true;
								c = '0';
							}
							else
							{
								seperator[i] = false;
								c = '1';
							}
						}
						else
						{
							seperator[i] = false;
							c = '1';
						}
					}
				}
				num7++;
			}
			// Row count = grid rows plus 1 for the separator when linkageFlag is set; num shifts
			// the symbol rows down by that one row.
			pattern = new string[num7 + num];
			row_height = new int[num7 + num];
			if (linkageFlag)
			{
				string text = "";
				for (int i = 0; i < num8; i++)
				{
					if (seperator[i])
					{
						text += "1";
					}
					else
					{
						text += "0";
					}
				}
				// The separator row is bin2pat applied to its 0/1 string and is one module high.
				pattern[0] = cm.bin2pat(text);
				row_height[0] = 1;
			}
			for (int i = 0; i < num7; i++)
			{
				string text = "";
				for (int l = 0; l < num8; l++)
				{
					if (grid[i, l])
					{
						text += "1";
					}
					else
					{
						text += "0";
					}
				}
				pattern[i + num] = cm.bin2pat(text);
			}
			// Heights in modules per layout. For example, STACKED is 5, 1, 7 (13 total), and the
			// two -1 rows of STACKED_OMNIDIRECTIONAL share the remaining height when drawn.
			if (SymbolType == DatabarType.OMNIDIRECTIONAL)
			{
				row_height[num] = -1;
			}
			if (SymbolType == DatabarType.STACKED)
			{
				row_height[num] = 5;
				row_height[1 + num] = 1;
				row_height[2 + num] = 7;
			}
			if (SymbolType == DatabarType.STACKED_OMNIDIRECTIONAL)
			{
				row_height[num] = -1;
				row_height[1 + num] = 1;
				row_height[2 + num] = 1;
				row_height[3 + num] = 1;
				row_height[4 + num] = -1;
			}
			return true;
		}

		/// <summary>
		/// Binomial coefficient C(n, r): it multiplies n down to the larger of r and n−r while
		/// dividing by 1, 2, … up to the smaller, which keeps intermediate values exact. For
		/// example, C(5,2) goes 5/1 = 5, then 20/2 = 10. r = 0 returns 1.
		/// </summary>
		private int getCombinations(int n, int r)
		{
			int num;
			int num2;
			int num3;
			int num4;
			if (n - r > r)
			{
				num = r;
				num2 = n - r;
			}
			else
			{
				num = n - r;
				num2 = r;
			}
			int num5 = 1;
			num3 = 1;
			for (num4 = n; num4 > num2; num4--)
			{
				num5 *= num4;
				if (num3 <= num)
				{
					num5 /= num3;
					num3++;
				}
			}
			while (num3 <= num)
			{
				num5 /= num3;
				num3++;
			}
			return num5;
		}

		/// <summary>
		/// Finds the val-th width sequence of the given number of elements summing to n, with no
		/// element wider than maxWidth. Each element is tried at width 1, 2, … while the count of
		/// sequences with that width is subtracted from val; the width where val goes negative is
		/// kept. The last element takes what is left, so widths always sum to n.
		/// </summary>
		private void getWidths(int val, int n, int elements, int maxWidth, int noNarrow)
		{
			int num = 0;
			int i;
			for (i = 0; i < elements - 1; i++)
			{
				int num2 = 1;
				int num3;
				// Bit i is set while the current element is tried at width 1 and cleared once it
				// widens, so num == 0 means no element so far has width 1.
				num |= 1 << i;
				while (true)
				{
					num3 = getCombinations(n - num2 - 1, elements - i - 2);
					// With noNarrow 0 and no narrow element yet, a second combination count is
					// subtracted from the candidates.
					if (noNarrow == 0 && num == 0 && n - num2 - (elements - i - 1) >= elements - i - 1)
					{
						num3 -= getCombinations(n - num2 - (elements - i), elements - i - 2);
					}
					// Sequences whose remaining elements would exceed maxWidth are removed from
					// the count. With one element left, that element takes the whole remainder, so
					// a remainder above maxWidth removes one sequence. For example, n = 4 over 4
					// elements with maxWidth 1 leaves only 1,1,1,1.
					if (elements - i - 1 > 1)
					{
						int num4 = 0;
						for (int j = n - num2 - (elements - i - 2); j > maxWidth; j--)
						{
							num4 += getCombinations(n - num2 - j - 1, elements - i - 3);
						}
						num3 -= num4 * (elements - 1 - i);
					}
					else if (n - num2 > maxWidth)
					{
						num3--;
					}
					// Once val drops below zero, the current width holds the target sequence; val
					// is restored for the next element by adding back the last count.
					val -= num3;
					if (val < 0)
					{
						break;
					}
					num2++;
					num &= ~(1 << i);
				}
				val += num3;
				n -= num2;
				widths[i] = num2;
			}
			widths[i] = n;
		}

		/// <summary>
		/// These helpers read and write grid without bounds checks of their own.
		/// </summary>
		private void setGridModule(int row, int column)
		{
			grid[row, column] = true;
		}

		private void unsetGridModule(int row, int column)
		{
			grid[row, column] = false;
		}

		private bool gridModuleIsSet(int row, int column)
		{
			return grid[row, column];
		}
	}
}
