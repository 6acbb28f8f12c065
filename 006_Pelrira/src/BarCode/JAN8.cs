/*
 * Renders JAN8 barcodes in four ways. Draw paints the bars into an in-memory metafile built from
 * fixed 4-pixel modules, then stretches that picture into the requested rectangle. DrawDelicate
 * paints directly with a module width the caller gives. DrawDirect first walks the pattern once
 * with unit modules to fit a module width to the requested width, then draws with it, and WriteSVG
 * does the same two-pass fit while writing SVG line and text elements. Every path validates the
 * digits and the check digit, then lays out a left guard, four digits from pty1, a five-module
 * centre, four digits from pty2 and a right guard, 67 modules in all. When an image path is in
 * effect, the raster paths swap pG for a canvas from cm.GetCanvasAndGraphics, draw from the
 * origin, save through Util.SaveRotateImage and put pG back; because the per-call settings live in
 * fields, calls on one instance overwrite each other's state.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Xml;

namespace Pelrira.BarCode
{
	/// <summary>
	/// Each public Draw method copies its arguments into pX, pY, pCode, pHeight and the width
	/// fields before it delegates to its private counterpart, which reads them back from those
	/// fields.
	/// </summary>
	internal class JAN8 : IBarCode
	{
		/// <summary>
		/// Surface that is drawn on. In image mode it is swapped for a bitmap canvas during the
		/// draw and restored afterwards; the constructor that takes a file path never assigns it.
		/// </summary>
		private Graphics pG;
		private float pX;
		private float pY;
		private Font pFont = new Font("Arial", 9F);
		/// <summary>
		/// When true, the digits are spread evenly across the whole symbol and every bar has the
		/// same height (k2 = 0). When false, each half's four digits sit under that half and the
		/// guard and centre bars run longer than the data bars.
		/// </summary>
		private bool pKintou = false;
		private float pHeight;
		private float pWidth;
		private float pAngle;
		/// <summary>
		/// Width of one module. DrawDelicate takes it from the caller, DrawDirect resets it to 1
		/// and pass 0 of pDrawDirect replaces it with a fitted value, and WriteSVG starts at 2 and
		/// refits it.
		/// </summary>
		private float pMinLineWidth = 2F;
		private string pCode = "";
		private string pFilePath;
		/// <summary>
		/// Added to every black module rather than once per bar, so a run of three black modules
		/// grows by three times this value.
		/// </summary>
		private float pKuroBarChousei = 0F;
		/// <summary>
		/// Added to every white module in the same per-module way.
		/// </summary>
		private float pShiroBarChousei = 0F;
		/// <summary>
		/// Default image path set by the constructor; pImgFilePath holds the path in effect for the
		/// current call, and a non-null path passed to a Draw method takes its place.
		/// </summary>
		private string _imgFilePath = null;
		private string pImgFilePath;
		private bool pTw = true;
		/// <summary>
		/// Unit in which width and height are read when a canvas is created for image output.
		/// </summary>
		private GraphicsUnit _unit;
		/// <summary>
		/// In DrawDirect, true keeps the fitted module width fractional so the symbol fills the
		/// requested width; false truncates it to a whole number.
		/// </summary>
		private bool pJustWidth = false;
		/// <summary>
		/// Helper used for unit conversion, digit checks, rotation and canvas creation; it also
		/// carries dpi and the flags tested before drawing. Image-mode calls replace it at the end
		/// with a clone taken at entry.
		/// </summary>
		private Common cm = new Common();
		private ImageFormat _imgFormat = ImageFormat.Png;
		/// <summary>
		/// Multiplies the rotation origin and height and is applied as a ScaleTransform. pDraw
		/// always applies it; the other raster paths apply it only when they rotate on the caller's
		/// surface.
		/// </summary>
		private float _scale = 1;

		/// <summary>
		/// Draws onto the given Graphics in its own units; no default image path is set.
		/// </summary>
		public JAN8(Graphics g)
		{
			this.pG = g;
			cm = new Common();
			this._imgFilePath = null;
			this._imgFormat = ImageFormat.Png;
			this._unit = GraphicsUnit.Pixel;
		}

		/// <summary>
		/// With no Graphics supplied, every draw goes to a new bitmap that is saved to imgFilePath
		/// in imgFormat, starting at 600 dpi.
		/// </summary>
		public JAN8(string imgFilePath, ImageFormat imgFormat)
		{
			cm = new Common();
			cm.dpi = 600;
			this._imgFilePath = imgFilePath;
			this._imgFormat = imgFormat;
			this._unit = GraphicsUnit.Pixel;
		}

		// プロパティー群 //////////////////////////////////////////////////////////////////////////////////////////////////////////////
		public bool TextWrite
		{
			get { return this.pTw; }
			set { this.pTw = value; }
		}

		public bool TextKintou
		{
			get { return this.pKintou; }
			set { this.pKintou = value; }
		}

		public Font TextFont
		{
			get { return this.pFont; }
			set { this.pFont = value; }
		}

		public float RotateAngle
		{
			get { return this.pAngle; }
			set { this.pAngle = value; }
		}

		public bool JustWidthInDrawDirect
		{
			get { return this.pJustWidth; }
			set { this.pJustWidth = value; }
		}

		internal float DrawScale
		{
			get { return this._scale; }
			set { this._scale = value; }
		}

		public float KuroBarChousei
		{
			get { return this.pKuroBarChousei; }
			set { this.pKuroBarChousei = value; }
		}

		/// <summary>
		/// Alias of KuroBarChousei; both read and write pKuroBarChousei.
		/// </summary>
		public float BlackBarAdjusterByDot
		{
			get { return this.pKuroBarChousei; }
			set { this.pKuroBarChousei = value; }
		}

		public float ShiroBarChousei
		{
			get { return this.pShiroBarChousei; }
			set { this.pShiroBarChousei = value; }
		}

		/// <summary>
		/// Alias of ShiroBarChousei; both read and write pShiroBarChousei.
		/// </summary>
		public float WhiteBarAdjusterByDot
		{
			get { return this.pShiroBarChousei; }
			set { this.pShiroBarChousei = value; }
		}

		public GraphicsUnit ImgDrawUnit
		{
			get { return this._unit; }
			set { this._unit = value; }
		}

		/// <summary>
		/// Reads and writes cm.dpi. A value of zero is replaced by 600 only for the length of one
		/// image-mode draw.
		/// </summary>
		public float ImgDpi
		{
			get { return cm.dpi; }
			set { cm.dpi = value; }
		}
		// プロパティー群 ここまで///////////////////////////////////////////////////////////////////////////////////////////////////////


		// バーコードを描画 /////////////////////////////////////////////////////////////////////////////////////////////////////////////
		public void Draw(string code, float x, float y, float width, float height)
		{
			Draw(code, x, y, width, height, null);
		}

		/// <summary>
		/// The bitmap canvas is drawn from its own origin, so in image mode x and y are replaced by
		/// 0.
		/// </summary>
		public void Draw(string code, float x, float y, float width, float height, string imgFilePath)
		{
			Common cmClone = null;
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
				// The clone is taken before the zero-dpi default is applied. Assigning it back
				// afterwards returns dpi to its earlier value and drops any other change made to
				// cm during the draw.
				cmClone = cm.Clone();
				if (cm.dpi == 0)
				{
					cm.dpi = 600;
				}
				pX = 0;
				pY = 0;
			}
			this.pDraw();
			if (pImgFilePath != null)
			{
				cm = cmClone;
			}
		}

		/// <summary>
		/// Bars are built in a metafile measured in fixed modules and then stretched into pWidth by
		/// pHeight at pX, pY, so bar widths scale with the requested width instead of snapping to
		/// whole device pixels.
		/// </summary>
		private void pDraw()
		{
			// Either flag on cm stops drawing with an exception before any output is made.
			if (cm.flgDateOut == true)
			{
				throw (new Exception("試用期間が終了しています。"));
			}
			if (cm.flgStopLicense == true)
			{
				throw (new Exception("ライセンス違反：停止されたライセンスを使用しないでください。"));
			}

			// The string returned here is what gets validated and encoded, not pCode itself. pFont
			// and pHeight are passed by reference, so this call can change the font and height
			// used below.
			string para = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);
			Bitmap rotatedImage = null;
			Graphics gTmp = null;
			if (!cm.IsNumeric(para))
			{
				throw (new errJAN8BadChar());
			}
			CheckDigit cd = new CheckDigit();
			// With eight digits, the last one must equal the Modulus10W3 digit of the first seven
			// or errJAN8CheckDigit is thrown. With seven digits, that digit is appended. Any other
			// length throws errJAN8BadLen.
			if (para.Length == 8)
			{
				if (para.Substring(7, 1) != cd.Modulus10W3(para.Substring(0, 7)))
				{
					throw (new errJAN8CheckDigit());
				}
			}
			else if (para.Length == 7)
			{
				para += cd.Modulus10W3(para.Substring(0, 7));
			}
			else
			{
				throw (new errJAN8BadLen());
			}

			// The caller's Graphics is kept in gTmp and drawing moves to a fresh canvas. pWidth
			// and pHeight are passed by reference, so the canvas helper can rewrite them in its
			// own terms.
			if (pImgFilePath != null)
			{
				gTmp = pG;
				pG = cm.GetCanvasAndGraphics(ref pWidth, ref pHeight, this._unit, cm.dpi, pTw, pFont, this._imgFormat, ref rotatedImage);
			}

			// 回転
			Matrix backupMatrix = pG.Transform;
			// In image mode the angle here is 0, and pAngle is handed to Util.SaveRotateImage when
			// the bitmap is saved.
			Matrix mat = cm.Rotate(pImgFilePath == null ? pAngle : 0, pX * this._scale, pY * this._scale, pHeight * this._scale);
			pG.Transform = mat;
			mat.Dispose();
			pG.ScaleTransform(this._scale, this._scale);

			// pHeight in the current page unit is turned into centimetres. The page unit is then
			// switched to pixels so the same length comes back as tmp pixels, which is the
			// data-bar height inside the metafile.
			float a = cm.ToCm(pG, pHeight);		// バーが最大になる値 
			GraphicsUnit unitBackup = pG.PageUnit; // 単位変換のためpxに
			pG.PageUnit = GraphicsUnit.Pixel;
			float tmp = cm.CmTo(pG, a);
			pG.PageUnit = unitBackup;

			string hireetu1 = para.Substring(0, 4);
			string hireetu2 = para.Substring(4, 4);
			//						n --番号
			int[] pty1 = { 13, 25, 19, 61, 35, 49, 47, 59, 55, 11 };	//--64--1
			int[] pty2 = { 114, 102, 108, 66, 92, 78, 80, 68, 72, 116 };	//--3---4

			// Every module is `zero` = 4 metafile pixels wide.
			float zero = 4;
			float ichi = 10;
			float[] haba = { zero, ichi };
			// The metafile width adds up 3 guard, 4 × 7 digit, 5 centre, 4 × 7 digit and 3 guard
			// modules: 67 modules × 4 = 268 pixels.
			float keisan = 0F;
			for (int içi = 0; içi < 3; içi++)
			{
				keisan += haba[0];
			}
			for (int içi = 0; içi < hireetu1.Length; içi++)
			{
				for (int içi2 = 0; içi2 < 7; içi2++)
				{
					keisan += haba[0];
				}
			}
			for (int içi = 0; içi < 5; içi++)
			{
				keisan += haba[0];
			}
			for (int içi = 0; içi < hireetu2.Length; içi++)
			{
				for (int içi2 = 0; içi2 < 7; içi2++)
				{
					keisan += haba[0];
				}
			}
			for (int içi = 0; içi < 3; içi++)
			{
				keisan += haba[0];
			}

			unitBackup = pG.PageUnit;
			pG.PageUnit = GraphicsUnit.Pixel;
			float k2;
			// k2 is 0.2 cm expressed in pixels, added to the height of the guard and centre bars
			// only.
			if (pKintou != true)
			{
				k2 = cm.CmTo(pG, 0.2F);
			}
			else
			{
				k2 = 0F;
			}

			// The metafile is created against the target's device context and sized keisan by tmp
			// + k2 pixels. The HDC is released before pG is used again, as GDI+ requires.
			IntPtr hdc = pG.GetHdc();
			Image mImage = new Metafile(new System.IO.MemoryStream(), hdc, new RectangleF(0, 0, keisan, (int)(tmp + k2)), MetafileFrameUnit.Pixel);
			pG.ReleaseHdc(hdc);

            //Begin default graphics context:
			Graphics g = Graphics.FromImage(mImage);
			g.PageUnit = GraphicsUnit.Pixel;
			pG.PageUnit = unitBackup;	//Back.
            //End default graphics context

			float[] xp = new float[4];
			float xd = 0;

			float[] lineX = new float[para.Length + 1];
			int jj = 0;
			// Left guard of three modules: positions 0 and 2 are black and drawn at full height
			// tmp + k2, and xd advances one module at each step.
			for (int içi = 0; içi < 3; içi++)
			{
				int içi2 = 0;
				if ((içi % 2) == 0)
				{
					g.FillRectangle(Brushes.Black, new RectangleF(xd, 0, haba[0], (tmp + k2)));
				}
				xd += haba[içi2];
			}
			// xp[0] to xp[3] record where each data half starts and ends in metafile pixels; the
			// digit text is placed from them later.
			xp[0] = xd;

			//1
			for (int içi = 0; içi < hireetu1.Length; içi++)
			{
				if ((this.pTw == true) && (pKintou != true))
				{
					lineX[jj] = xd;
					jj += 1;
				}

				// Each digit indexes pty1, and the entry's seven bits are read from 64 down to 1:
				// a set bit is a black module and a clear bit a white one. Black modules in a row
				// become one rectangle. For bits 1100000, me reaches 2, the first clear bit draws
				// a 2-module bar and moves three modules on, and the last four bits each move one.
				int number = int.Parse(hireetu1.Substring(içi, 1));
				int ab = 64;
				int me = 0;
				for (int içi2 = 0; içi2 < 7; içi2++)
				{
					// Shift binds tighter than &, so this tests bit (64 >> içi2) of the entry.
					if ((pty1[number] & ab >> içi2) != 0)
					{
						me += 1;
					}
					else
					{
						if (me != 0)
						{
							g.FillRectangle(Brushes.Black, new RectangleF(xd, 0, haba[0] * me, tmp));
							xd += haba[0] * me + haba[0];
							me = 0;
						}
						else
						{
							xd += haba[0];
						}
					}
				}
				// A black run still open after the seventh bit ends at the digit boundary and is
				// drawn here with no space after it.
				if (me != 0)
				{
					g.FillRectangle(Brushes.Black, new RectangleF(xd, 0, haba[0] * me, tmp));
					xd += haba[0] * me;
				}
			}
			xp[1] = xd;

			//中カ
			for (int içi = 0; içi < 5; içi++)
			{
				// Centre pattern of five modules: the odd positions 1 and 3 are black and drawn at
				// full height.
				int içi2 = 0;
				if ((içi % 2) != 0)
				{
					g.FillRectangle(Brushes.Black, new RectangleF(xd, 0, haba[0], (tmp + k2)));
				}
				xd += haba[içi2];
			}
			xp[2] = xd;

			//2
			for (int içi = 0; içi < hireetu2.Length; içi++)
			{
				if ((this.pTw == true) && (pKintou != true))
				{
					lineX[jj] = xd;
					jj += 1;
				}

				int number = int.Parse(hireetu2.Substring(içi, 1));
				int ab = 64;
				int me = 0;
				for (int içi2 = 0; içi2 < 7; içi2++)
				{
					if ((pty2[number] & ab >> içi2) != 0)
					{
						me += 1;
					}
					else
					{
						if (me != 0)
						{
							g.FillRectangle(Brushes.Black, new RectangleF(xd, 0, haba[0] * me, tmp));
							xd += haba[0] * me + haba[0];
							me = 0;
						}
						else
						{
							xd += haba[0];
						}
					}
				}
				if (me != 0)
				{
					g.FillRectangle(Brushes.Black, new RectangleF(xd, 0, haba[0] * me, tmp));
					xd += haba[0] * me;
				}
			}
			xp[3] = xd;

			//右アキ
			for (int içi = 0; içi < 3; içi++)
			{
				int içi2 = 0;
				if ((içi % 2) == 0)
				{
					g.FillRectangle(Brushes.Black, new RectangleF(xd, 0, haba[0], (tmp + k2)));
				}
				xd += haba[içi2];
			}
			//Bar *************************************
			if (pKintou != true)
			{
				k2 = cm.CmTo(pG, 0.22F);
			}
			else
			{
				k2 = 0F;
			}
			// The metafile's Graphics is disposed before the image is used, which completes the
			// recording. DrawImage then stretches the 268-pixel-wide picture into pWidth by
			// pHeight.
			g.Dispose();
			pG.DrawImage(mImage, pX, pY, pWidth, pHeight);
			mImage.Dispose();
			g = null;
			mImage = null;
			// pHeight rounded to an integer; it is used only to place the digit baseline.
			int whei = Convert.ToInt32(pHeight);
			//Texto *******************************************
			if (this.pTw == true)
			{
				// For the per-half layout, the xp[] nudges are in metafile pixels and pWidth / xd
				// turns them into target units. The font's point size, converted to target units,
				// is taken off each half's span, and what is left is split into three gaps for
				// four digits.
				if (pKintou != true)
				{
					xp[0] -= 0;
					xp[1] += 3;
					xp[2] -= 3;
					xp[3] -= 2;
					float pitch = ((xp[1] - xp[0]) * (pWidth / xd) - cm.PointTo(pG, pFont.SizeInPoints)) / 3;
					for (int içi = 0; içi < 4; içi++)
					{
						// The y value works out to pY + pHeight - 0.16 cm × pHeight / whei, close
						// to 0.16 cm above the bottom edge of the stretched image.
						pG.DrawString(para.Substring(içi, 1), pFont, Brushes.Black, pX + xp[0] * (pWidth / xd) + içi * pitch + cm.CmTo(pG, 0.04F), pY + (whei - cm.CmTo(pG, 0.16F)) * pHeight / whei);
					}
					pitch = ((xp[3] - xp[2]) * (pWidth / xd) - cm.PointTo(pG, pFont.SizeInPoints)) / 3;
					for (int içi = 0; içi < 4; içi++)
					{
						pG.DrawString(para.Substring(içi + 4, 1), pFont, Brushes.Black, pX + xp[2] * (pWidth / xd) + içi * pitch + cm.CmTo(pG, 0.04F), pY + (whei - cm.CmTo(pG, 0.16F)) * pHeight / whei);
					}
				}
				else
				{
					// For the even layout, the full width minus one character size and 0.1 cm is
					// split into seven gaps for eight digits, starting 0.05 cm in from pX.
					float pitch = (pWidth - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1F)) / (para.Length - 1);
					for (int içi = 0; içi < para.Length; içi++)
					{
						pG.DrawString(para.Substring(içi, 1), pFont, Brushes.Black, pX + içi * pitch + cm.CmTo(pG, 0.05F), pY + (whei + cm.CmTo(pG, 0.01F)) * pHeight / whei);
					}
				}
			}

			// Util.DrawRedText is given the left edge and a point 14 points above the bottom of
			// the symbol.
			Util.DrawRedText(pG, pX, pY + pHeight - cm.PointTo(pG, 14));

			// The saved transform goes back before image mode disposes its canvas and restores the
			// caller's Graphics.
			pG.Transform = backupMatrix;
			if (pImgFilePath != null)
			{
				// Saving has to come before disposal, because rotatedImage is the bitmap that was
				// filled through the ref argument.
				Util.SaveRotateImage(pAngle, rotatedImage, pImgFilePath, this._imgFormat);
				pG.Dispose();
				rotatedImage.Dispose();
				pG = gTmp;
			}
		}

		public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
		{
			DrawDelicate(code, x, y, minLineWidth, height, null);
		}

		/// <summary>
		/// Draws with an explicit module width instead of fitting one; the symbol ends up 67
		/// modules wide plus the per-module adjustments.
		/// </summary>
		public void DrawDelicate(string code, float x, float y, float minLineWidth, float height, string imgFilePath)
		{
			Common cmClone = null;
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
				// As in Draw, the clone is taken before the dpi default, and the origin becomes 0
				// on the canvas.
				cmClone = cm.Clone();
				if (cm.dpi == 0)
				{
					cm.dpi = 600;
				}
				pX = 0;
				pY = 0;
			}
			this.pDrawDelicate();
			if (pImgFilePath != null)
			{
				cm = cmClone;
			}
		}

		/// <summary>
		/// Every bar is filled straight onto pG at widths taken from haba. Nothing is stretched, so
		/// each edge keeps the exact module width.
		/// </summary>
		private void pDrawDelicate()
		{
			if (cm.flgDateOut == true)
			{
				throw (new Exception("試用期間が終了しています。"));
			}
			if (cm.flgStopLicense == true)
			{
				throw (new Exception("ライセンス違反：停止されたライセンスを使用しないでください。"));
			}

			string para = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);
			Bitmap rotatedImage = null;
			Graphics gTmp = null;
			if (!cm.IsNumeric(para))
			{
				throw (new errJAN8BadChar());
			}
			CheckDigit cd = new CheckDigit();
			if (para.Length == 8)
			{
				if (para.Substring(7, 1) != cd.Modulus10W3(para.Substring(0, 7)))
				{
					throw (new errJAN8CheckDigit());
				}
			}
			else if (para.Length == 7)
			{
				para += cd.Modulus10W3(para.Substring(0, 7));
			}
			else
			{
				throw (new errJAN8BadLen());
			}

			if (pImgFilePath != null)
			{
				gTmp = pG;
				// Height is converted from _unit to pixels, and the canvas is requested 262144
				// pixels wide with a pixel unit. After drawing, it is cut down to the width
				// actually used.
				pHeight = cm.ToPixel(_unit, pHeight);
				pG = cm.GetCanvasAndGraphics(262144, ref pHeight, GraphicsUnit.Pixel, cm.dpi, pTw, pFont, this._imgFormat, ref rotatedImage);
			}

			// 回転
			Matrix backupMatrix = pG.Transform;
			// Rotation and scaling are applied only for a non-zero angle on the caller's surface.
			if (this.pAngle != 0 && pImgFilePath == null)
			{
				Matrix mat = cm.Rotate(pAngle, pX * this._scale, pY * this._scale, pHeight * this._scale);
				pG.Transform = mat;
				mat.Dispose();
				pG.ScaleTransform(this._scale, this._scale);
			}

			string hireetu1 = para.Substring(0, 4);
			string hireetu2 = para.Substring(4, 4);
			//						n --番号
			float kuroBarHaba = pMinLineWidth + this.KuroBarChousei;
			float kuroBarSpace = pMinLineWidth * 2.5f + this.KuroBarChousei;
			float shiroBarHaba = pMinLineWidth + this.ShiroBarChousei;
			float shiroBarSpace = pMinLineWidth * 2.5f + this.ShiroBarChousei;
			// ワイド＆パワー
			if ((pMinLineWidth % 2) != 0)
			{
				kuroBarSpace = pMinLineWidth * 3 + this.KuroBarChousei;
				shiroBarSpace = pMinLineWidth * 3 + this.ShiroBarChousei;
			}
			float[] haba = { kuroBarHaba, kuroBarSpace, shiroBarHaba, shiroBarSpace };
			// xp walks from pX across the symbol. In image mode pX is 0, so its final value is the
			// width used for the crop.
			float xp = pX;

			int[] pty1 = { 13, 25, 19, 61, 35, 49, 47, 59, 55, 11 };	//--64--1
			int[] pty2 = { 114, 102, 108, 66, 92, 78, 80, 68, 72, 116 };	//--3---4

			float doraScale = 1;
			float k2;
			// Guard and centre bars are k2 longer than the data bars: 0.22 cm in pG's units, or 0
			// when pKintou is set.
			if (pKintou != true)
			{
				k2 = cm.CmTo(pG, 0.22F);
			}
			else
			{
				k2 = 0F;
			}
			// Left guard: the black modules at positions 0 and 2 use haba[0], and the white one at
			// position 1 uses haba[2].
			for (int içi = 0; içi < 3; içi++)
			{
				int içi2 = 0;
				int içi3 = 2;
				if ((içi % 2) == 0)
				{
					pG.FillRectangle(Brushes.Black, new RectangleF(xp, pY, haba[içi2], pHeight + k2));
				}
				if ((içi % 2) == 0)
				{
					xp += haba[içi2];
				}
				else
				{
					xp += haba[içi3];
				}
			}

			// x22 and x23 bracket the left data half. doraScale is 1, so each product equals xp.
			float x22 = xp * doraScale;

			for (int içi = 0; içi < hireetu1.Length; içi++)
			{
				int number = int.Parse(hireetu1.Substring(içi, 1));
				int ab = 64;
				int me = 0;
				for (int içi2 = 0; içi2 < 7; içi2++)
				{
					if ((pty1[number] & ab >> içi2) != 0)
					{
						me += 1;
					}
					else
					{
						if (me != 0)
						{
							pG.FillRectangle(Brushes.Black, new RectangleF(xp, pY, haba[0] * me, pHeight));
							xp += haba[0] * me + haba[2];
							me = 0;
						}
						else
						{
							xp += haba[2];
						}
					}
				}
				if (me != 0)
				{
					pG.FillRectangle(Brushes.Black, new RectangleF(xp, pY, haba[0] * me, pHeight));
					xp += haba[0] * me;
				}
			}

			float x23 = xp * doraScale;

			// The left half's digits are spread over its span: three gaps after the font size is
			// taken off, starting 0.04 cm in and 0.01 cm below the data bars.
			if ((this.pTw == true) && (pKintou != true))
			{
				float pitch = (x23 - x22 - cm.PointTo(pG, pFont.SizeInPoints)) / 3;
				for (int içi = 0; içi < 4; içi++)
				{
					pG.DrawString(para.Substring(içi, 1), pFont, Brushes.Black, x22 + içi * pitch + cm.CmTo(pG, 0.04F), pY + pHeight + cm.CmTo(pG, 0.01F));
				}
			}

			// Centre: black modules at the odd positions 1 and 3, each haba[0] wide and k2 longer.
			for (int içi = 0; içi < 5; içi++)
			{
				int içi2 = 0;
				int içi3 = 2;
				if ((içi % 2) != 0)
				{
					pG.FillRectangle(Brushes.Black, new RectangleF(xp, pY, haba[içi2], pHeight + k2));
				}
				if ((içi % 2) != 0)
				{
					xp += haba[içi2];
				}
				else
				{
					xp += haba[içi3];
				}
			}

			x22 = xp * doraScale;
			for (int içi = 0; içi < hireetu2.Length; içi++)
			{
				int number = int.Parse(hireetu2.Substring(içi, 1));
				int ab = 64;
				int me = 0;
				for (int içi2 = 0; içi2 < 7; içi2++)
				{
					if ((pty2[number] & ab >> içi2) != 0)
					{
						me += 1;
					}
					else
					{
						if (me != 0)
						{
							pG.FillRectangle(Brushes.Black, new RectangleF(xp, pY, haba[0] * me, pHeight));
							xp += haba[0] * me + haba[2];
							me = 0;
						}
						else
						{
							xp += haba[2];
						}
					}
				}
				if (me != 0)
				{
					pG.FillRectangle(Brushes.Black, new RectangleF(xp, pY, haba[0] * me, pHeight));
					xp += haba[0] * me;
				}
			}
			x23 = xp * doraScale;
			if ((this.pTw == true) && (pKintou != true))
			{
				{
					float pitch = (x23 - x22 - cm.PointTo(pG, pFont.SizeInPoints)) / 3;
					for (int içi = 4; içi < 8; içi++)
					{
						pG.DrawString(para.Substring(içi, 1), pFont, Brushes.Black, x22 + (içi - 4) * pitch + cm.CmTo(pG, 0.04F), pY + pHeight + cm.CmTo(pG, 0.01F));
					}
				}
			}

			for (int içi = 0; içi < 3; içi++)
			{
				int içi2 = 0;
				int içi3 = 2;
				if ((içi % 2) == 0)
				{
					pG.FillRectangle(Brushes.Black, new RectangleF(xp, pY, haba[içi2], pHeight + k2));
				}
				if ((içi % 2) == 0)
				{
					xp += haba[içi2];
				}
				else
				{
					xp += haba[içi3];
				}
			}


			// The even layout uses the whole span from pX to xp, split into seven gaps.
			if ((this.pTw == true) && (pKintou == true))
			{
				{
					float pitch = (xp - pX - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1F)) / (para.Length - 1);
					for (int içi = 0; içi < para.Length; içi++)
					{
						pG.DrawString(para.Substring(içi, 1), pFont, Brushes.Black, pX + içi * pitch + cm.CmTo(pG, 0.05F), pY + pHeight + cm.CmTo(pG, 0.01F));
					}
				}
			}

			Util.DrawRedText(pG, pX, pY + pHeight - cm.PointTo(pG, 14));

			pG.Transform = backupMatrix;
			if (pImgFilePath != null)
			{
				// 任意の領域で切り抜く
				Rectangle cropArea = new Rectangle(0, 0, (int)xp, rotatedImage.Height);
				Bitmap cropImg = rotatedImage.Clone(cropArea, rotatedImage.PixelFormat);
				// 回転した画像を生成
				Util.SaveRotateImage(pAngle, cropImg, pImgFilePath, this._imgFormat);
				pG.Dispose();
				rotatedImage.Dispose();
				cropImg.Dispose();
				pG = gTmp;
			}
		}

		public void DrawDirect(string code, float x, float y, float width, float height)
		{
			DrawDirect(code, x, y, width, height, null);
		}

		/// <summary>
		/// On the caller's surface, position and size are converted to pixels and the page unit is
		/// switched to pixels for the draw, then restored. In image mode the values stay in _unit
		/// for canvas creation.
		/// </summary>
		public void DrawDirect(string code, float x, float y, float width, float height, string imgFilePath)
		{
			Common cmClone = null;

			GraphicsUnit unitBackup = GraphicsUnit.Pixel;
			pImgFilePath = _imgFilePath;
			if (imgFilePath != null)
			{
				pImgFilePath = imgFilePath;
			}
			if (pImgFilePath != null)
			{
				cmClone = cm.Clone();
				if (cm.dpi == 0)
				{
					cm.dpi = 600;
				}
				pX = 0;
				pY = 0;
				pHeight = height;
				pWidth = width;
			}
			else
			{
				unitBackup = pG.PageUnit;
				pX = cm.ToPixel(pG, x);
				pY = cm.ToPixel(pG, y);
				pHeight = cm.ToPixel(pG, height);
				pWidth = cm.ToPixel(pG, width);
				pG.PageUnit = GraphicsUnit.Pixel;
			}

			pCode = code;
			// Reset here because pDrawDirect replaces it with the fitted width during its first
			// pass.
			pMinLineWidth = 1;
			// An empty code draws nothing; the page unit or the cloned settings are still restored.
			if (pCode != "")
				this.pDrawDirect();
			if (pImgFilePath != null)
			{
				cm = cmClone;
			}
			else
			{
				pG.PageUnit = unitBackup;
			}
		}

		/// <summary>
		/// Runs the layout twice. Pass 0 draws nothing and walks the pattern with unit modules, so
		/// xp ends at the module count, 67; it then fits pMinLineWidth from the tallies. Pass 1
		/// repeats the walk with the fitted widths and draws at pX + xp.
		/// </summary>
		private void pDrawDirect()
		{
			if (cm.flgDateOut == true)
			{
				throw (new Exception("試用期間が終了しています。"));
			}
			if (cm.flgStopLicense == true)
			{
				throw (new Exception("ライセンス違反：停止されたライセンスを使用しないでください。"));
			}

			string para = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);
			Bitmap rotatedImage = null;
			Graphics gTmp = null;
			if (!cm.IsNumeric(para))
			{
				throw (new errJAN8BadChar());
			}
			CheckDigit cd = new CheckDigit();
			if (para.Length == 8)
			{
				if (para.Substring(7, 1) != cd.Modulus10W3(para.Substring(0, 7)))
				{
					throw (new errJAN8CheckDigit());
				}
			}
			else if (para.Length == 7)
			{
				para += cd.Modulus10W3(para.Substring(0, 7));
			}
			else
			{
				throw (new errJAN8BadLen());
			}

			if (pImgFilePath != null)
			{
				gTmp = pG;
				// Image mode draws onto a fresh canvas sized from pWidth and pHeight in _unit; the
				// caller's Graphics is kept in gTmp.
				pG = cm.GetCanvasAndGraphics(ref pWidth, ref pHeight, this._unit, cm.dpi, pTw, pFont, this._imgFormat, ref rotatedImage);
			}

			// 回転
			Matrix backupMatrix = pG.Transform;
			if (this.pAngle != 0 && pImgFilePath == null)
			{
				Matrix mat = cm.Rotate(pAngle, pX * this._scale, pY * this._scale, pHeight * this._scale);
				pG.Transform = mat;
				mat.Dispose();
				pG.ScaleTransform(this._scale, this._scale);
			}

			string hireetu1 = para.Substring(0, 4);
			string hireetu2 = para.Substring(4, 4);
			//						n --番号
			float kuroBarHaba = pMinLineWidth + this.KuroBarChousei;
			float kuroBarSpace = pMinLineWidth * 2.5f + this.KuroBarChousei;
			float shiroBarHaba = pMinLineWidth + this.ShiroBarChousei;
			float shiroBarSpace = pMinLineWidth * 2.5f + this.ShiroBarChousei;
			// ワイド＆パワー
			if ((pJustWidth == false) && (pMinLineWidth % 2) != 0)
			{
				kuroBarSpace = pMinLineWidth * 3 + this.KuroBarChousei;
				shiroBarSpace = pMinLineWidth * 3 + this.ShiroBarChousei;
			}
			float[] haba = { kuroBarHaba, kuroBarSpace, shiroBarHaba, shiroBarSpace };

			int[] pty1 = { 13, 25, 19, 61, 35, 49, 47, 59, 55, 11 };	//--64--1
			int[] pty2 = { 114, 102, 108, 66, 92, 78, 80, 68, 72, 116 };	//--3---4

			float k2;
			if (pKintou != true)
			{
				k2 = cm.CmTo(pG, 0.22F);
			}
			else
			{
				k2 = 0F;
			}

			float xp = 0;
			float doraScale = 1;
			for (int pass = 0; pass < 2; pass++)
			{
				// Unit widths make xp after this pass a module count rather than a length.
				if (pass == 0)
				{
					kuroBarHaba = 1;
					shiroBarHaba = 1;
					kuroBarSpace = 2.5f;
					shiroBarSpace = 2.5f;
					if ((pJustWidth == false) && (pMinLineWidth % 2) != 0)
					{
						kuroBarSpace = 3f;
						shiroBarSpace = 3;
					}
				}
				else
				{
					kuroBarHaba = pMinLineWidth + this.KuroBarChousei;
					kuroBarSpace = pMinLineWidth * 2.5f + this.KuroBarChousei;
					shiroBarHaba = pMinLineWidth + this.ShiroBarChousei;
					shiroBarSpace = pMinLineWidth * 2.5f + this.ShiroBarChousei;
					if ((pJustWidth == false) && (pMinLineWidth % 2) != 0)
					{
						kuroBarSpace = pMinLineWidth * 3 + this.KuroBarChousei;
						shiroBarSpace = pMinLineWidth * 3 + this.ShiroBarChousei;
					}
				}
				haba[0] = kuroBarHaba;
				haba[1] = kuroBarSpace;
				haba[2] = shiroBarHaba;
				haba[3] = shiroBarSpace;
				// xp restarts at 0 in each pass and drawing adds pX, so xp stays relative to the
				// symbol's left edge.
				xp = 0;
				// kuro goes up once for every white module walked. Ctntkr goes up for the black
				// guard and centre modules and, by me, for a black run that closes a digit; both
				// tallies scale the adjustments in the fit.
				int Ctntkr = 0;
				int kuro = 0;
				for (int içi = 0; içi < 3; içi++)
				{
					int içi2 = 0;
					int içi3 = 2;
					if ((içi % 2) == 0)
					{
						if (pass > 0)
						{
							pG.FillRectangle(Brushes.Black, new RectangleF(pX + xp, pY, haba[içi2], pHeight + k2));
						}
						xp += haba[içi2];
						Ctntkr += 1;
					}
					else
					{
						xp += haba[içi3];
						kuro += 1;
					}
				}

				float x22 = xp * doraScale;

				for (int içi = 0; içi < hireetu1.Length; içi++)
				{
					int number = int.Parse(hireetu1.Substring(içi, 1));
					int ab = 64;
					int me = 0;
					for (int içi2 = 0; içi2 < 7; içi2++)
					{
						if ((pty1[number] & ab >> içi2) != 0)
						{
							me += 1;
						}
						else
						{
							if (me != 0)
							{
								if (pass > 0)
								{
									pG.FillRectangle(Brushes.Black, new RectangleF(pX + xp, pY, haba[0] * me, pHeight));
								}
								xp += haba[0] * me + haba[2];
								me = 0;
								Ctntkr += me;
								kuro += 1;
							}
							else
							{
								xp += haba[2];
								kuro += 1;
							}
						}
					}
					if (me != 0)
					{
						if (pass > 0)
						{
							pG.FillRectangle(Brushes.Black, new RectangleF(pX + xp, pY, haba[0] * me, pHeight));
						}
						xp += haba[0] * me;
						Ctntkr += me;
					}
				}

				float x23 = xp * doraScale;

				// Digits are written only in pass 1, once the widths are final.
				if ((pass > 0) && (this.pTw == true) && (pKintou != true))
				{
					x22 *= doraScale;
					x23 *= doraScale;
					float pitch = (x23 - x22 - cm.PointTo(pG, pFont.SizeInPoints)) / 3;
					for (int içi = 0; içi < 4; içi++)
					{
						pG.DrawString(para.Substring(içi, 1), pFont, Brushes.Black, pX * doraScale + x22 + içi * pitch + cm.CmTo(pG, 0.04F), pY + pHeight + cm.CmTo(pG, 0.01F));
					}
				}

				for (int içi = 0; içi < 5; içi++)
				{
					int içi2 = 0;
					int içi3 = 2;
					if ((içi % 2) != 0)
					{
						if (pass > 0)
						{
							pG.FillRectangle(Brushes.Black, new RectangleF(pX + xp, pY, haba[içi2], pHeight + k2));
						}
						xp += haba[içi2];
						Ctntkr += 1;
					}
					else
					{
						xp += haba[içi3];
						kuro += 1;
					}
				}

				x22 = xp * doraScale;

				for (int içi = 0; içi < hireetu2.Length; içi++)
				{
					int number = int.Parse(hireetu2.Substring(içi, 1));
					int ab = 64;
					int me = 0;
					for (int içi2 = 0; içi2 < 7; içi2++)
					{
						if ((pty2[number] & ab >> içi2) != 0)
						{
							me += 1;
						}
						else
						{
							if (me != 0)
							{
								if (pass > 0)
								{
									pG.FillRectangle(Brushes.Black, new RectangleF(pX + xp, pY, haba[0] * me, pHeight));
								}
								xp += haba[0] * me + haba[2];
								me = 0;
								Ctntkr += me;
								kuro += 1;
							}
							else
							{
								xp += haba[2];
								kuro += 1;
							}
						}
					}
					if (me != 0)
					{
						if (pass > 0)
						{
							pG.FillRectangle(Brushes.Black, new RectangleF(pX + xp, pY, haba[0] * me, pHeight));
						}
						xp += haba[0] * me;
						Ctntkr += me;
					}
				}

				x23 = xp * doraScale;
				if ((pass > 0) && (this.pTw == true) && (pKintou != true))
				{
					x22 *= doraScale;
					x23 *= doraScale;
					float pitch = (x23 - x22 - cm.PointTo(pG, pFont.SizeInPoints)) / 3;
					for (int içi = 4; içi < 8; içi++)
					{
						pG.DrawString(para.Substring(içi, 1), pFont, Brushes.Black, pX * doraScale + x22 + (içi - 4) * pitch + cm.CmTo(pG, 0.04F), pY + pHeight + cm.CmTo(pG, 0.01F));
					}
				}

				for (int içi = 0; içi < 3; içi++)
				{
					int içi2 = 0;
					int içi3 = 2;
					if ((içi % 2) == 0)
					{
						if (pass > 0)
						{
							pG.FillRectangle(Brushes.Black, new RectangleF(pX + xp, pY, haba[içi2], pHeight + k2));
						}
						xp += haba[içi2];
						Ctntkr += 1;
					}
					else
					{
						xp += haba[içi3];
						kuro += 1;
					}
				}

				if (pass > 0)
				{
					if ((this.pTw == true) && (pKintou == true))
					{
						float pitch = (xp - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1F)) / (para.Length - 1);
						for (int içi = 0; içi < para.Length; içi++)
						{
							pG.DrawString(para.Substring(içi, 1), pFont, Brushes.Black, pX + içi * pitch + cm.CmTo(pG, 0.05F), pY + pHeight + cm.CmTo(pG, 0.01F));
						}
					}
				}
				else if (pass == 0)
				{
					if (this.pJustWidth == false)
					{
						// The width left after removing the adjustments is divided by the module
						// count. Example: pWidth 300 px, no adjustments, xp 67 gives 4.477. That
						// is truncated to 4, so the symbol is 268 px wide; with
						// JustWidthInDrawDirect it stays 4.477 and fills 300 px.
						pMinLineWidth = (int)((pWidth - Ctntkr * this.KuroBarChousei - kuro * this.ShiroBarChousei) / xp);
					}
					else
					{
						pMinLineWidth = (pWidth - Ctntkr * this.KuroBarChousei - kuro * this.ShiroBarChousei) / xp;
					}

					// When truncation gives 0, the module width becomes 1, so a request narrower
					// than 67 pixels still draws 67 pixels wide.
					if (pMinLineWidth == 0)
					{
						pMinLineWidth = 1;
					}
					if (pImgFilePath != null)
					{
						// The first canvas and its bitmap are released before the replacement is
						// created.
						pG.Dispose();
						rotatedImage.Dispose();
						// The canvas from the first allocation was sized for the requested width;
						// it is replaced with one exactly as wide as the module count times the
						// chosen module width plus the adjustments, so the saved image has no
						// empty margin.
						pWidth = xp * pMinLineWidth + Ctntkr * this.KuroBarChousei + kuro * this.ShiroBarChousei;
						pG = cm.GetCanvasAndGraphics(pWidth, pHeight, GraphicsUnit.Pixel, cm.dpi, pTw, pFont, this._imgFormat, ref rotatedImage);
					}
				}
			}

			// Util.DrawRedText gets the same position as in the other raster paths.
			Util.DrawRedText(pG, pX, pY + pHeight - cm.PointTo(pG, 14));

			pG.Transform = backupMatrix;
			// The fitted canvas is saved with pAngle, and then the caller's Graphics is restored.
			if (pImgFilePath != null)
			{
				Util.SaveRotateImage(pAngle, rotatedImage, pImgFilePath, this._imgFormat);
				pG.Dispose();
				rotatedImage.Dispose();
				pG = gTmp;
			}
		}

		/// <summary>
		/// Position and size are converted from pG's units to millimetres (centimetres × 10); the
		/// SVG output mixes these millimetres with pixels at 96 per inch. An empty code returns
		/// before any file is created.
		/// </summary>
		public void WriteSVG(string code, float x, float y, float width, float height, string filePath)
		{
			pX = cm.ToCm(pG, x) * 10;
			pY = cm.ToCm(pG, y) * 10;

			pCode = code;
			pWidth = cm.ToCm(pG, width) * 10;
			pHeight = cm.ToCm(pG, height) * 10;
			pMinLineWidth = 2;
			pFilePath = filePath;
			if (pCode == "")
			{
				return;
			}
			this.pWriteSVG();
		}

		/// <summary>
		/// Writes one SVG file with XmlTextWriter: a root svg element, one line element per pixel
		/// column of each black module, optional text elements, an optional sample mark, and then
		/// the document is closed. pCode is validated as given, with no GetParaBarcodeOffice step.
		/// </summary>
		private void pWriteSVG()
		{
			float size = pFont.Size;
			bool Gb = pFont.Bold;
			bool Gi = pFont.Italic;
			bool Gu = pFont.Underline;
			bool Gs = pFont.Strikeout;
			// The family name is taken for language id 0x409, US English, and written as the font
			// name.
			string name = pFont.FontFamily.GetName(0x409);
			// Paths that end in neither .svg nor .svgz, compared case-insensitively, get .svg
			// appended.
			if (((pFilePath.Substring(pFilePath.Length - 5)).ToLower() != ".svgz") && ((pFilePath.Substring(pFilePath.Length - 4)).ToLower() != ".svg"))
			{
				pFilePath += ".svg";
			}
			XmlTextWriter xtw = new XmlTextWriter(pFilePath, System.Text.Encoding.UTF8);
			xtw.Formatting = Formatting.Indented;
			xtw.WriteStartDocument();
			xtw.WriteStartElement("svg");
			xtw.WriteAttributeString("xmlns", "http://www.w3.org/2000/svg");
			xtw.WriteAttributeString("xmlns:xlink", "http://www.w3.org/1999/xlink");

			if (!cm.IsNumeric(pCode))
			{
				throw (new errJAN8BadChar());
			}
			CheckDigit cd = new CheckDigit();
			string para;
			if (pCode.Length == 8)
			{
				if (pCode.Substring(7, 1) != cd.Modulus10W3(pCode.Substring(0, 7)))
				{
					throw (new errJAN8CheckDigit());
				}
				para = pCode;
			}
			else if (pCode.Length == 7)
			{
				para = pCode + cd.Modulus10W3(pCode.Substring(0, 7));
			}
			else
			{
				throw (new errJAN8BadLen());
			}

			string hireetu1 = para.Substring(0, 4);
			string hireetu2 = para.Substring(4, 4);
			//						n --番号
			float kuroBarHaba = pMinLineWidth;
			float kuroBarSpace = pMinLineWidth * 2.5f;
			// ワイド＆パワー
			if ((pMinLineWidth % 2) != 0)
			{
				kuroBarSpace = pMinLineWidth * 3;
			}
			float[] haba = { kuroBarHaba, kuroBarSpace };
			float xp = pX;

			int[] pty1 = { 13, 25, 19, 61, 35, 49, 47, 59, 55, 11 };	//--64--1
			int[] pty2 = { 114, 102, 108, 66, 92, 78, 80, 68, 72, 116 };	//--3---4

			// Guard and centre lines run 1.5 mm below the data lines unless pKintou is set.
			float k2;
			if (pKintou != true)
			{
				k2 = 1.5F;
			}
			else
			{
				k2 = 0F;
			}

			// Text baseline in millimetres: the bottom of the bars, plus 0.04, plus the font size
			// converted from points (size / 72 × 25.4), minus 0.064 per point. For 9 pt that is pY
			// + pHeight + 0.04 + 3.175 - 0.576 = pY + pHeight + 2.639.
			float yous = pY + pHeight + 0.04F + (size / 72) * 25.4F - size * 0.032F * 2;
			// Pass 0 writes nothing and measures the symbol with 1-pixel modules; pass 1 writes it
			// with the fitted width.
			for (int pass = 0; pass < 2; pass++)
			{
				if (pass == 0)
				{
					pMinLineWidth = 1;
				}
				kuroBarHaba = pMinLineWidth;
				kuroBarSpace = pMinLineWidth * 2.5f;
				// ワイド＆パワー
				if ((pMinLineWidth % 2) != 0)
				{
					kuroBarSpace = pMinLineWidth * 3;
				}
				haba[0] = kuroBarHaba;
				haba[1] = kuroBarSpace;
				// xp counts pixels from the symbol's left edge and restarts at 0 in each pass.
				xp = 0;
				for (int içi = 0; içi < 3; içi++)
				{
					int içi3 = 0;
					if ((pass > 0) && ((içi % 2) == 0))
					{
						// A black module of width haba[0] is written as that many vertical lines
						// one pixel apart, each with stroke width pMinLineWidth. Its x is pX
						// turned from millimetres into pixels at 96 per inch (pX / 25.4 × 96),
						// plus xp.
						for (int içi2 = 0; içi2 < haba[içi3]; içi2++)
						{
							xtw.WriteStartElement("line");
							xtw.WriteAttributeString(PmSvgAttr.StartX.Name, System.Convert.ToString((((pX / 25.4) * 96) + xp) + içi2) + "px");
							xtw.WriteAttributeString(PmSvgAttr.StartY.Name, System.Convert.ToString(pY) + "mm");
							xtw.WriteAttributeString(PmSvgAttr.EndX.Name, System.Convert.ToString((((pX / 25.4) * 96) + xp) + içi2) + "px");
							xtw.WriteAttributeString(PmSvgAttr.EndY.Name, System.Convert.ToString(pY + pHeight + k2) + "mm");
							xtw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							xtw.WriteAttributeString(PmSvgAttr.LineWidth.Name, System.Convert.ToString(pMinLineWidth) + "px");
							xtw.WriteEndElement();
						}
					}
					xp += haba[içi3];
				}

				for (int içi = 0; içi < hireetu1.Length; içi++)
				{
					// In the per-half layout, each digit's text starts at the x of its own
					// seven-module pattern.
					if ((pass > 0) && (this.pTw == true) && (pKintou != true))
					{
						xtw.WriteStartElement("text");
						xtw.WriteAttributeString(PmSvgAttr.Y.Name, System.Convert.ToString(yous) + "mm");
						xtw.WriteAttributeString(PmSvgAttr.X.Name, System.Convert.ToString((((pX / 25.4) * 96) + xp)) + "px");
						xtw.WriteAttributeString(PmSvgAttr.FontName.Name, name);
						xtw.WriteAttributeString(PmSvgAttr.FontSize.Name, System.Convert.ToString(size) + "pt");
						// Bold text gets the Color and Bold attributes and other text the
						// PaintColor attribute. When both strikeout and underline are set, they
						// share one decoration value.
						if (Gb == true)
						{
							xtw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							xtw.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
						}
						else
						{
							xtw.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
						}
						if (Gi == true)
						{
							xtw.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
						}
						if (pFont.Strikeout == true)
						{
							if (pFont.Underline == true)
							{
								xtw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
							}
							else
							{
								xtw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
							}
						}
						else if (pFont.Underline == true)
						{
							xtw.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
						}
						xtw.WriteString(hireetu1.Substring(içi, 1));
						xtw.WriteEndElement();
					}

					// Set bits of the pty1 entry, read from 64 down, write lines. Every module,
					// black or white, moves xp on by haba[0], so white modules need no element.
					int number = int.Parse(hireetu1.Substring(içi, 1));
					int ab = 64;

					for (int içi2 = 0; içi2 < 7; içi2++)
					{
						if ((pass > 0) && ((pty1[number] & ab >> içi2) != 0))
						{
							for (int içi3 = 0; içi3 < haba[0]; içi3++)
							{
								xtw.WriteStartElement("line");
								xtw.WriteAttributeString(PmSvgAttr.StartX.Name, System.Convert.ToString((((pX / 25.4) * 96) + xp) + içi3) + "px");
								xtw.WriteAttributeString(PmSvgAttr.StartY.Name, System.Convert.ToString(pY) + "mm");
								xtw.WriteAttributeString(PmSvgAttr.EndX.Name, System.Convert.ToString((((pX / 25.4) * 96) + xp) + içi3) + "px");
								xtw.WriteAttributeString(PmSvgAttr.EndY.Name, System.Convert.ToString(pY + pHeight) + "mm");
								xtw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
								xtw.WriteAttributeString(PmSvgAttr.LineWidth.Name, System.Convert.ToString(pMinLineWidth) + "px");
								xtw.WriteEndElement();
							}
						}
						xp += haba[0];
					}

				}

				// Centre: lines for the odd positions 1 and 3, drawn 1.5 mm longer unless pKintou
				// is set.
				for (int içi = 0; içi < 5; içi++)
				{
					int içi3 = 0;
					if ((pass > 0) && ((içi % 2) != 0))
					{
						for (int içi2 = 0; içi2 < haba[içi3]; içi2++)
						{
							xtw.WriteStartElement("line");
							xtw.WriteAttributeString(PmSvgAttr.StartX.Name, System.Convert.ToString((((pX / 25.4) * 96) + xp) + içi2) + "px");
							xtw.WriteAttributeString(PmSvgAttr.StartY.Name, System.Convert.ToString(pY) + "mm");
							xtw.WriteAttributeString(PmSvgAttr.EndX.Name, System.Convert.ToString((((pX / 25.4) * 96) + xp) + içi2) + "px");
							xtw.WriteAttributeString(PmSvgAttr.EndY.Name, System.Convert.ToString(pY + pHeight + k2) + "mm");
							xtw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							xtw.WriteAttributeString(PmSvgAttr.LineWidth.Name, System.Convert.ToString(pMinLineWidth) + "px");
							xtw.WriteEndElement();
						}
					}
					xp += haba[içi3];
				}


				for (int içi = 0; içi < hireetu2.Length; içi++)
				{
					if ((pass > 0) && (this.pTw == true) && (pKintou != true))
					{
						xtw.WriteStartElement("text");
						xtw.WriteAttributeString(PmSvgAttr.Y.Name, System.Convert.ToString(yous) + "mm");
						xtw.WriteAttributeString(PmSvgAttr.X.Name, System.Convert.ToString((((pX / 25.4) * 96) + xp)) + "px");
						xtw.WriteAttributeString(PmSvgAttr.FontName.Name, name);
						xtw.WriteAttributeString(PmSvgAttr.FontSize.Name, System.Convert.ToString(size) + "pt");
						if (Gb == true)
						{
							xtw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							xtw.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
						}
						else
						{
							xtw.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
						}
						if (Gi == true)
						{
							xtw.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
						}
						if (pFont.Strikeout == true)
						{
							if (pFont.Underline == true)
							{
								xtw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
							}
							else
							{
								xtw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
							}
						}
						else if (pFont.Underline == true)
						{
							xtw.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
						}
						xtw.WriteString(hireetu2.Substring(içi, 1));
						xtw.WriteEndElement();
					}

					// The right half reads pty2 entries in the same bit order.
					int number = int.Parse(hireetu2.Substring(içi, 1));
					int ab = 64;
					for (int içi2 = 0; içi2 < 7; içi2++)
					{
						if ((pass > 0) && ((pty2[number] & ab >> içi2) != 0))
						{
							for (int içi3 = 0; içi3 < haba[0]; içi3++)
							{
								xtw.WriteStartElement("line");
								xtw.WriteAttributeString(PmSvgAttr.StartX.Name, System.Convert.ToString((((pX / 25.4) * 96) + xp) + içi3) + "px");
								xtw.WriteAttributeString(PmSvgAttr.StartY.Name, System.Convert.ToString(pY) + "mm");
								xtw.WriteAttributeString(PmSvgAttr.EndX.Name, System.Convert.ToString((((pX / 25.4) * 96) + xp) + içi3) + "px");
								xtw.WriteAttributeString(PmSvgAttr.EndY.Name, System.Convert.ToString(pY + pHeight) + "mm");
								xtw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
								xtw.WriteAttributeString(PmSvgAttr.LineWidth.Name, System.Convert.ToString(pMinLineWidth) + "px");
								xtw.WriteEndElement();
							}
						}
						xp += haba[0];
					}
				}

				// The right guard matches the left: lines for positions 0 and 2.
				for (int içi = 0; içi < 3; içi++)
				{
					int içi3 = 0;
					if ((pass > 0) && ((içi % 2) == 0))
					{
						for (int içi2 = 0; içi2 < haba[içi3]; içi2++)
						{
							xtw.WriteStartElement("line");
							xtw.WriteAttributeString(PmSvgAttr.StartX.Name, System.Convert.ToString((((pX / 25.4) * 96) + xp) + içi2) + "px");
							xtw.WriteAttributeString(PmSvgAttr.StartY.Name, System.Convert.ToString(pY) + "mm");
							xtw.WriteAttributeString(PmSvgAttr.EndX.Name, System.Convert.ToString((((pX / 25.4) * 96) + xp) + içi2) + "px");
							xtw.WriteAttributeString(PmSvgAttr.EndY.Name, System.Convert.ToString(pY + pHeight + k2) + "mm");
							xtw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							xtw.WriteAttributeString(PmSvgAttr.LineWidth.Name, System.Convert.ToString(pMinLineWidth) + "px");
							xtw.WriteEndElement();
						}
					}
					xp += haba[içi3];
				}

				//Human Font
				if ((pass > 0) && (this.pTw == true) && (pKintou == true))
				{
					// For even text, the symbol width in pixels minus the font size in pixels
					// (size / 72 × 96) and 3.78 is split into seven gaps for eight digits.
					float pitch = (float)((xp - (size / 72) * 96 - 3.78F) / (para.Length - 1));
					for (int içi = 0; içi < para.Length; içi++)
					{
						xtw.WriteStartElement("text");
						xtw.WriteAttributeString(PmSvgAttr.Y.Name, System.Convert.ToString(yous) + "mm");
						xtw.WriteAttributeString(PmSvgAttr.X.Name, System.Convert.ToString((((pX / 25.4) * 96) + içi * pitch + 1.89F)) + "px");
						xtw.WriteAttributeString(PmSvgAttr.FontName.Name, name);
						xtw.WriteAttributeString(PmSvgAttr.FontSize.Name, System.Convert.ToString(size) + "pt");
						if (Gb == true)
						{
							xtw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							xtw.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
						}
						else
						{
							xtw.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
						}
						if (Gi == true)
						{
							xtw.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
						}
						if (pFont.Strikeout == true)
						{
							if (pFont.Underline == true)
							{
								xtw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
							}
							else
							{
								xtw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
							}
						}
						else if (pFont.Underline == true)
						{
							xtw.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
						}
						xtw.WriteString(para.Substring(içi, 1));
						xtw.WriteEndElement();
					}
				}
				if (pass == 0)
				{
					// Fits the module width: the requested width in mm is converted to pixels at
					// 96 per inch, divided by the 67 measured modules and truncated. For 50 mm:
					// 188.98 px / 67 = 2.82, giving 2.
					pMinLineWidth = (int)(((pWidth / 25.4) * 96) / xp);

					// A result of 0 is raised to 1, so the symbol can end up wider than requested.
					if (pMinLineWidth == 0)
					{
						pMinLineWidth = 1;
					}
				}
			}

			// When cm.Seihin is not set, a red SAMPLE text is written near the symbol's origin.
			if (cm.Seihin != true)
			{
				//見本
				xtw.WriteStartElement("text");
				xtw.WriteAttributeString(PmSvgAttr.Y.Name, System.Convert.ToString(pY + 5) + "px");
				xtw.WriteAttributeString(PmSvgAttr.X.Name, System.Convert.ToString(pX) + "px");
				xtw.WriteAttributeString(PmSvgAttr.FontName.Name, "Times New Roman");
				xtw.WriteAttributeString(PmSvgAttr.FontSize.Name, "9pt");
				xtw.WriteAttributeString(PmSvgAttr.PaintColor.Name, "RED");
				xtw.WriteString("SAMPLE");
				xtw.WriteEndElement();
			}


			// Closing the root element and the document, then flushing and closing the writer,
			// completes the file.
			xtw.WriteEndElement();
			xtw.WriteEndDocument();
			xtw.Flush();
			xtw.Close();
		}
	}
}
