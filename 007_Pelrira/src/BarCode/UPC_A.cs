/*
 * Draws UPC-A barcodes. The code is first checked: it must be 11 or 12 numeric digits, the 12th
 * digit is compared against CheckDigit.Modulus10W3 when present and appended when absent. The code
 * is then split into two six-digit halves and rendered as start guard, left digits, centre guard,
 * right digits and end guard, 3 + 6×7 + 5 + 6×7 + 3 = 95 modules in all, with the dark modules of
 * each digit taken from bit patterns in bindata or bindata1. Draw records the bars at 4 px per
 * module into a metafile and stretches it into the requested box. DrawDelicate lays the bars out
 * at an exact module width, while DrawDirect and WriteSVG first measure the 95 modules to fit a
 * whole-number module width to the requested width. Every public method stores its arguments in
 * the shared p* fields before its private worker reads them, so calls on one instance have to run
 * one at a time.
 */
using System;
using Pelrira.Reports;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
namespace Pelrira.BarCode
{
	/// <summary>
	/// Keeps the state of the current call in fields, not in parameters. Each private worker
	/// (pDraw, pDrawDelicate, pDrawDirect, pWriteSVG) reads those fields, so it depends on its
	/// public wrapper having set them just before.
	/// </summary>
	class UPC_A : IBarCode
	{

		/// <summary>
		/// Passed to cm.CmTo to get the gap between the first digit's text and the start guard. The
		/// image paths also move pX right by the same amount so that digit stays on the canvas.
		/// </summary>
		private const float TEXTMARGIN_X = 0.3f;

		/// <summary>
		/// Target surface. Workers that write an image file swap it for a canvas Graphics and
		/// restore it afterwards; with the file-path constructor it stays null until that swap.
		/// </summary>
		private Graphics pG;
		private float pX; 
		private float pY;
		/// <summary>
		/// When false, the first digit is drawn left of the bars and the check digit right of them,
		/// and the guard bars are lengthened by gh. When true, all 12 digits are spread evenly
		/// under the bars and the guards keep normal height.
		/// </summary>
		private bool pKintou;
		private float pHeight;
		private float pWidth;
		/// <summary>
		/// Module width in device units for DrawDelicate. DrawDirect and WriteSVG overwrite it with
		/// their fitted width, so its value after those calls is not the default.
		/// </summary>
		private float pMinLineWidth = 2;
		private float pAngle;
		private string pCode = "";
		private string pFilePath;
		/// <summary>
		/// When false, no digit text is drawn in any output.
		/// </summary>
		private bool pTw = true;
		/// <summary>
		/// Added to the width of every dark module (size[0]) in DrawDelicate and DrawDirect. It is
		/// an int and may be negative to thin the bars.
		/// </summary>
		private int pKuroBarChousei;
		/// <summary>
		/// Added to the width of every light module (size[2]) in DrawDelicate and DrawDirect.
		/// </summary>
		private int pShiroBarChousei;

		private Common cm = new Common();
		/// <summary>
		/// Applied through ScaleTransform after the rotation matrix is set; it also multiplies the
		/// rotation centre, see pDraw.
		/// </summary>
		private float _scale = 1;

		private Font pFont = new Font("ＭＳ ゴシック", 9);

		/// <summary>
		/// Default output image path given to the second constructor. A non-null path passed to a
		/// draw call overrides it for that call; null means drawing onto pG.
		/// </summary>
		private string _imgFilePath;
		private System.Drawing.Imaging.ImageFormat _imgFormat;
		private System.Drawing.GraphicsUnit _unit;
		/// <summary>
		/// Path used by the current call only. Workers test it to choose between drawing on pG and
		/// drawing on a canvas that is then saved.
		/// </summary>
		private string pImgFilePath;

		private bool _imageWidthIncludeLeftChar = true;

		/// <summary>
		/// Sets up drawing onto an existing Graphics. The image defaults here (PNG, pixel units)
		/// matter only if a later call passes a file path.
		/// </summary>
		public UPC_A(Graphics g)
		{
			pG = g;
			cm = new Common();
			_imgFilePath = null;
			_imgFormat = System.Drawing.Imaging.ImageFormat.Png;
			_unit = GraphicsUnit.Pixel;
		}

		/// <summary>
		/// Sets up image-file output at 600 dpi. pG is left null, so each draw builds its own
		/// canvas through cm.GetCanvasAndGraphics.
		/// </summary>
		public UPC_A(string imgFilePath, System.Drawing.Imaging.ImageFormat imgFormat)
		{
			cm = new Common();
			cm.dpi = 600;
			_imgFilePath = imgFilePath;
			_imgFormat = imgFormat;
			_unit = GraphicsUnit.Pixel;
		}

		public bool TextWrite
		{
			get { return pTw; }
			set { pTw = value; }
		}

		public bool TextKintou
		{
			get { return pKintou; }
			set { pKintou = value; }
		}

		public Font TextFont
		{
			get { return pFont; }
			set { pFont = value; }
		}

		public float RotateAngle
		{
			get { return pAngle; }
			set { pAngle = value; }
		}

		internal float DrawScale
		{
			get { return _scale; }
			set { _scale = value; }
		}

		public int KuroBarChousei
		{
			get { return pKuroBarChousei; }
			set { pKuroBarChousei = value; }
		}

		public int ShiroBarChousei
		{
			get { return pShiroBarChousei; }
			set { pShiroBarChousei = value; }
		}

		/// <summary>
		/// Unit in which the image paths pass widths and heights to canvas creation and pixel
		/// conversion.
		/// </summary>
		public GraphicsUnit ImgDrawUnit
		{
			get { return _unit; }
			set { _unit = value; }
		}

		/// <summary>
		/// Forwards to cm.dpi. Image draws replace a 0 here with 600 for the duration of the call.
		/// </summary>
		public float ImgDpi
		{
			get { return cm.dpi; }
			set { cm.dpi = value; }
		}

		public bool ImageWidthIncludeLeftChar
		{
			get { return _imageWidthIncludeLeftChar; }
			set { _imageWidthIncludeLeftChar = value; }
		}

		/// <summary>
		/// A null path means the constructor's _imgFilePath, if any, decides whether an image is
		/// written.
		/// </summary>
		public void Draw(string code, float x, float y, float width, float height)
		{
			Draw(code, x, y, width, height, null);
		}

		/// <summary>
		/// Copies the arguments into the shared fields, then hands off to pDraw, which stretches
		/// the drawn bars into width × height at x, y.
		/// </summary>
		public void Draw(string code, float x, float y, float width, float height, string imgFilePath)
		{
			Common cm2 = null;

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
			// For image output, cm is cloned first so the dpi default and the RightMargin set
			// inside pDraw can be thrown away afterwards. The origin moves to 0,0 because the
			// canvas holds only this barcode.
			if (pImgFilePath != null)
			{
				cm2 = cm.Clone();
				if (cm.dpi == 0)
				{
					cm.dpi = 600;
				}
				pX = 0;
				pY = 0;
			}

			// The finally block puts the saved clone back even when pDraw throws on a bad code.
			try
			{
				pDraw();
			}
			finally
			{
				if (pImgFilePath != null)
				{
					cm = cm2;
				}
			}
		}

		/// <summary>
		/// Validates the code, records bars into a 380 × (height + gh) pixel metafile, and
		/// stretches that metafile onto pG. Digits are then drawn directly on pG, positioned
		/// through the section borders scaled by pWidth / 380.
		/// </summary>
		private void pDraw()
		{
			// Both cm flags are checked before any field or surface is touched, so a refused call
			// leaves the instance unchanged.
			if (cm.flgDateOut)
			{
				throw new Exception("試用期間が終了しています。");
			}
			else if (cm.flgStopLicense)
			{
				throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
			}


			// The string that gets validated and drawn is the one returned by
			// cm.GetParaBarcodeOffice, not pCode. That call may also replace pFont and pHeight
			// through ref.
			string code = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);

			System.Drawing.Bitmap bmp = null;
			System.Drawing.Graphics tempg = null;

			if (cm.IsNumeric(code) == false)
			{
				throw (new errUPC_ABadChar());
			}
			CheckDigit checkDigit = new CheckDigit();
			// For example, 12 digits keep their last digit only if it equals Modulus10W3 of the
			// first 11. Eleven digits gain the computed digit, giving 12. Any other length throws
			// errUPC_ABadLen, so code below can rely on exactly 12 digits.
			if (code.Length == 12)
			{
				if (code.Substring(11, 1) != checkDigit.Modulus10W3(code.Substring(0, 11)))
				{
					throw (new errUPC_ACheckDigit());
				}
			}
			else if (code.Length == 11)
			{
				code += checkDigit.Modulus10W3(code.Substring(0, 11));
			}
			else
			{
				throw new errUPC_ABadLen();
			}

			// In the standard text layout the bars start TEXTMARGIN_X in and cm.RightMargin is set
			// to the same value. This must happen before the canvas is created, because
			// GetCanvasAndGraphics receives pX and pWidth by ref.
			if (pImgFilePath != null)
			{
				if (!pKintou)
				{
					float mLeft = cm.CmTo(_unit, TEXTMARGIN_X);
					pX += mLeft;
					cm.RightMargin = mLeft;
				}
				tempg = pG;
				pG = cm.GetCanvasAndGraphics(ref pX, ref pWidth, ref pHeight, _unit, cm.dpi, pTw, pFont, _imgFormat, ref bmp);
			}

			// The current transform is saved and restored at the end. The rotation centre is
			// multiplied by _scale because ScaleTransform prepends the scale, so drawing
			// coordinates are scaled before they are rotated.
			System.Drawing.Drawing2D.Matrix matX = pG.Transform;
			Matrix matT = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
			pG.Transform = matT;
			matT.Dispose();
			pG.ScaleTransform(_scale, _scale);

            ////① S【スタートコード】3バー：101
            ////② C1【1桁目～6桁目】7バー×6
            ////③ M【センターコード】5バー：01010
            ////④ C2【7桁目～12桁目】7バー×6
            ////⑤ E【エンドコード】3バー：101

			string code1 = code.Substring(0, 6);
			string code2 = code.Substring(6, 6);
			// bindata is used for the six left digits and bindata1 for the six right ones. Each
			// entry is read as 7 bits from mask 0x40 down to 0x01, and a set bit means a dark
			// module.
			int[] bindata = new int[] { 13, 25, 19, 61, 35, 49, 47, 59, 55, 11 };
			int[] bindata1 = new int[] { 114, 102, 108, 66, 92, 78, 80, 68, 72, 116 };
			// pHeight is turned into pixels by going through cm.ToCm in the current page unit and
			// then cm.CmTo with PageUnit set to Pixel. The unit is put back at once so later calls
			// see the caller's unit.
			float lineWidth = cm.ToCm(pG, pHeight);

			System.Drawing.GraphicsUnit bak = pG.PageUnit;
			pG.PageUnit = System.Drawing.GraphicsUnit.Pixel;
			float height = cm.CmTo(pG, lineWidth);
			pG.PageUnit = bak;

			//////① S【スタートコード】
			float w = 4;
			float w3 = 10;
			float[] ww = new float[] { w, w3 };
			// This pass only measures: 95 modules × 4 px = 380 px, which becomes the metafile
			// frame width.
			float pRowWidth = 0;
			for (int i = 0; i <= 2; i++)
			{
				pRowWidth += ww[0];
			}

			//////② C1【1桁目～6桁目】
			for (int i = 0; i < code1.Length; i++)
			{
				for (int j = 0; j <= 6; j++)
				{
					pRowWidth += ww[0];
				}
			}

			//////③ M【センターコード】
			for (int i = 0; i <= 4; i++)
			{
				pRowWidth += ww[0];
			}

			//////④ C2【7桁目～12桁目】
			for (int i = 0; i < code2.Length; i++)
			{
				for (int j = 0; j <= 6; j++)
				{
					pRowWidth += ww[0];
				}
			}
			//////⑤ E【エンドコード】
			for (int i = 0; i <= 2; i++)
			{
				pRowWidth += ww[0];
			}

			System.Drawing.GraphicsUnit perBak = pG.PageUnit;
			pG.PageUnit = System.Drawing.GraphicsUnit.Pixel;
			{
			
				// gh is the extra length of the guard bars below the digit bars; with pKintou set
				// there is no text band, so it is 0.
				float gh;
				if (!pKintou)
				{
					gh = cm.CmTo(pG, 0.2f);
				}
				else
				{
					gh = 0;
				}
				// The metafile takes pG's device context as its reference and is backed by an
				// in-memory stream. The hdc is released right after, since pG cannot be drawn on
				// while it is held.
				IntPtr hdc = pG.GetHdc();
				var img = new System.Drawing.Imaging.Metafile(new System.IO.MemoryStream(), hdc, new RectangleF(0, 0, pRowWidth, height + gh), System.Drawing.Imaging.MetafileFrameUnit.Pixel);
				pG.ReleaseHdc(hdc);
				var g = Graphics.FromImage(img);
				g.PageUnit = System.Drawing.GraphicsUnit.Pixel;

				// The unit change only mattered for the pixel conversions above, so the caller's
				// unit is restored before any drawing on pG.
				pG.PageUnit = perBak;


				// borders records the cursor after the start guard, left digits, centre guard,
				// right digits and end guard, in metafile pixels. With 4 px modules these are 12,
				// 180, 200, 368 and 380.
				float[] borders = new float[5];
				// The cursor is reset and reused for drawing. Each section advances it by the same
				// total as the measuring loops, so it ends at 380 again.
				pRowWidth = 0;
				Single[] barcodeCharRects = new Single[code.Length + 1];
				int barcodeCharRectCount = 0;
				if (pTw)
				{
					if (!pKintou)
					{
						barcodeCharRects[barcodeCharRectCount++] = pRowWidth - cm.CmTo(g, TEXTMARGIN_X);
					}
				}


				//////① S【スタートコード】
				for (int j = 0; j <= 2; j++)
				{

					// Even j is dark, giving the 1-0-1 start guard; the dark bars are made gh
					// taller than the digit bars.
					int index = 0;
					if ((j % 2) == 0)
					{
						g.FillRectangle(Brushes.Black, new RectangleF(pRowWidth, 0, ww[index], height + gh));
					}

					pRowWidth += ww[index];
				}

				borders[0] = pRowWidth;

				//////② C1【1桁目～6桁目】
				for (int i = 0; i < code1.Length; i++)
				{
					if (pTw)
					{
						if (!pKintou)
						{
							if (i > 0)
							{
								barcodeCharRects[barcodeCharRectCount++] = pRowWidth;
							}
						}
					}

					// The digit character selects its 7-bit pattern from the table.
					int temp = Convert.ToInt32(code1.Substring(i, 1));

					// Runs of set bits become one rectangle. For pattern 0110011: j0 advances 4,
					// j1–j2 build len 2, j3 draws 8 px at 4 and moves to 16, j4 moves to 20, j5–j6
					// build len 2, and the flush after the loop draws 8 px at 20, ending at 28 = 7
					// modules.
					int mask = 0x40;
					int len = 0;
					for (int j = 0; j <= 6; j++)
					{
						if ((bindata[temp] & (mask >> j)) != 0)
						{
							len += 1;
						}
						else if (len != 0)
						{
							g.FillRectangle(Brushes.Black, new RectangleF(pRowWidth, 0, ww[0] * len, height));
							pRowWidth += ww[0] * len + ww[0];
							len = 0;
						}
						else
						{
							pRowWidth += ww[0];
						}
					}

					// A run reaching the last bit has no following 0 bit to trigger it, so it is
					// drawn here.
					if (len != 0)
					{
						g.FillRectangle(Brushes.Black, new RectangleF(pRowWidth, 0, ww[0] * len, height));
						pRowWidth += ww[0] * len;
					}
				}

				borders[1] = pRowWidth;

				//////③ M【センターコード】
				for (int i = 0; i <= 4; i++)
				{
					int index = 0;
					// Odd i is dark, giving the 0-1-0-1-0 centre guard, also lengthened by gh.
					if (i % 2 != 0)
					{
						g.FillRectangle(Brushes.Black, new RectangleF(pRowWidth, 0, ww[index], height + gh));
					}

					pRowWidth += ww[index];
				}

				borders[2] = pRowWidth;

				//////④ C2【7桁目～12桁目】
				for (int i = 0; i < code2.Length; i++)
				{
					if (pTw)
					{
						if (!pKintou)
						{
							if (i < code2.Length - 1)
							{
								barcodeCharRects[barcodeCharRectCount++] = pRowWidth + ww[0] * 5;
							}
						}
					}


					int temp = Convert.ToInt32(code2.Substring(i, 1));

					int mask = 0x40;
					int len = 0;
					for (int j = 0; j <= 6; j++)
					{
						// Same run-length drawing as the left half, but patterns come from
						// bindata1.
						if ((bindata1[temp] & (mask >> j)) != 0)
						{
							len += 1;
						}
						else if (len != 0)
						{
							g.FillRectangle(Brushes.Black, new RectangleF(pRowWidth, 0, ww[0] * len, height));
							pRowWidth += ww[0] * len + ww[0];
							len = 0;
						}
						else
						{
							pRowWidth += ww[0];
						}
					}
					if (len != 0)
					{
						g.FillRectangle(Brushes.Black, new RectangleF(pRowWidth, 0, ww[0] * len, height));
						pRowWidth += ww[0] * len;
					}
				}

				borders[3] = pRowWidth;

				//////⑤ E【エンドコード】
				for (int j = 0; j <= 2; j++)
				{
					int index = 0;
					// End guard uses the same 1-0-1 rule and extended height as the start guard.
					if ((j % 2) == 0)
					{
						g.FillRectangle(Brushes.Black, new RectangleF(pRowWidth, 0, ww[index], height + gh));
					}

					pRowWidth += ww[index];
				}
				if (pTw)
				{
					if (!pKintou)
					{
						barcodeCharRects[barcodeCharRectCount++] = pRowWidth + cm.CmTo(pG, 0.0375f);
					}
				}

				borders[4] = pRowWidth;



				if (!pKintou)
				{
					gh = cm.CmTo(pG, 0.2f);
				}
				else
				{
					gh = 0;
				}


				// Disposing g finishes the recording before the metafile is drawn. DrawImage
				// stretches 380 px into pWidth, so each 4-px module becomes pWidth / 95 wide.
				if (g != null) { g.Dispose(); g = null; }
				pG.DrawImage(img, pX, pY, pWidth, pHeight);
				if (img != null) { img.Dispose(); img = null; }

				// height becomes pHeight rounded, so pHeight / height is close to 1. For example,
				// pHeight 50.4 gives height 50 and a ratio of 1.008; the text y is then about pY +
				// pHeight − 0.21 cm, inside the band left under the shorter digit bars.
				height = Convert.ToInt32(pHeight);

				if (pTw)
				{
					if (!pKintou)
					{
						// Each half's text area is narrowed by one module (4 metafile px) at its
						// outer edge.
						borders[0] += 4;
						borders[3] -= 4;
						////① S【スタートコード】


						pG.DrawString(code.Substring(0, 1), pFont, Brushes.Black, pX - cm.CmTo(pG, TEXTMARGIN_X), pY + ((float)height - cm.CmTo(pG, 0.21f)) * pHeight / (float)height);


						////② C【コード】
						float pW = ((borders[1] - borders[0]) * (pWidth / pRowWidth) - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / 3.9f;
						// pW is the pitch for five digits: the half's width in pG units, minus the
						// font size and 0.1 cm, divided by 3.9. For example, with scale 1, a half
						// of 164 px, a font converting to 12 and 0.1 cm to 4, the pitch is (164 −
						// 12 − 4) / 3.9 ≈ 37.9. The first digit sits left of the bars.
						for (int i = 0; i < 5; i++)
						{
							pG.DrawString(code.Substring(i + 1, 1), pFont, Brushes.Black, pX + borders[0] * (pWidth / pRowWidth) + i * pW, pY + ((float)height - cm.CmTo(pG, 0.21f)) * pHeight / (float)height);
						}

						// The right half uses digits 7 to 11 with the same pitch rule, measured
						// from borders[2]. The check digit then goes right of the end guard,
						// 0.0375 cm past borders[4].
						pW = ((borders[3] - borders[2]) * (pWidth / pRowWidth) - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / 3.9f;
						for (int i = 0; i < 5; i++)
						{
							pG.DrawString(code.Substring(i + 6, 1), pFont, Brushes.Black, pX + borders[2] * (pWidth / pRowWidth) + i * pW, pY + ((float)height - cm.CmTo(pG, 0.21f)) * pHeight / (float)height);
						}


						////⑤ E【エンドコード】
						pG.DrawString(code.Substring(11, 1), pFont, Brushes.Black, pX + borders[4] * (pWidth / pRowWidth) + cm.CmTo(pG, 0.0375f), pY + ((float)height - cm.CmTo(pG, 0.21f)) * pHeight / (float)height);
					}
					else
					{
						// All 12 digits share one pitch across the box. For example, pWidth 300,
						// font 12 and 0.1 cm = 4 give (300 − 12 − 4) / 11 ≈ 25.8, with 11 gaps
						// between the 12 digits.
						float w2 = (pWidth - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (code.Length - 1);
						for (int i = 0; i < code.Length; i++)
						{
							// y is scaled height plus 0.01 cm, so these digits sit just below the
							// stretched image.
							pG.DrawString(code.Substring(i, 1), pFont, Brushes.Black, pX + i * w2 + cm.CmTo(pG, 0.05f), pY + ((float)height + cm.CmTo(pG, 0.01f)) * pHeight / (float)height);
						}
					}
				}

				// An old licence takes priority over the SAMPLE mark; both are red text at the
				// lower left of the box.
				if (cm.oldLicense)
				{
					pG.DrawString("OLD LICENSE", new System.Drawing.Font("Times New Roman", 12, System.Drawing.FontStyle.Bold), Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14));
				}
				else if (cm.Seihin == false)
				{
					pG.DrawString("SAMPLE", new System.Drawing.Font("Times New Roman", 12, System.Drawing.FontStyle.Bold), Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14));
				}
			}
			pG.Transform = matX;

			// For image output the canvas bitmap is saved, its Graphics disposed, and the caller's
			// surface put back into pG.
			if (pImgFilePath != null)
			{
				bmp.Save(pImgFilePath, _imgFormat);
				pG.Dispose();

				bmp.Dispose();
				pG = tempg;
			}

		}


		/// <summary>
		/// Unlike Draw, the third size argument is the module width, not the total width.
		/// </summary>
		public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
		{
			DrawDelicate(code, x, y, minLineWidth, height, null);
		}

		/// <summary>
		/// Copies the arguments into the fields used by pDrawDelicate, with the same
		/// clone-and-restore of cm and 0,0 origin for image output as Draw.
		/// </summary>
		public void DrawDelicate(string code, float x, float y, float minLineWidth, float height, string imgFilePath)
		{
			Common cm2 = null;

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
				cm2 = cm.Clone();
				if (cm.dpi == 0)
				{
					cm.dpi = 600;
				}
				pX = 0;
				pY = 0;
			}

			pDrawDelicate();

			if (pImgFilePath != null)
			{
				cm = cm2;
			}
		}

		/// <summary>
		/// Draws bars directly on pG at exact widths, with no metafile or stretching. Each dark
		/// module is pMinLineWidth + KuroBarChousei wide and each light one pMinLineWidth +
		/// ShiroBarChousei, so the total width follows from the module width.
		/// </summary>
		private void pDrawDelicate()
		{
			if (cm.flgDateOut)
			{
				throw new Exception("試用期間が終了しています。");
			}
			else if (cm.flgStopLicense)
			{
				throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
			}

			string code = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);


			System.Drawing.Bitmap bmp = null;
			System.Drawing.Graphics tempg = null;
			if (cm.IsNumeric(code) == false)
			{
				throw (new errUPC_ABadChar());
			}
			CheckDigit checkDigit = new CheckDigit();
			if (code.Length == 12)
			{
				if (code.Substring(11, 1) != checkDigit.Modulus10W3(code.Substring(0, 11)))
				{
					throw (new errUPC_ACheckDigit());
				}
			}
			else if (code.Length == 11)
			{
				code += checkDigit.Modulus10W3(code.Substring(0, 11));
			}
			else
			{
				throw new errUPC_ABadLen();
			}

			// The image canvas is built in pixels, so pHeight is converted from _unit first.
			if (pImgFilePath != null)
			{
				tempg = pG;
				pHeight = cm.ToPixel(_unit, pHeight);
				pG = cm.GetCanvasAndGraphics(262144, ref pHeight, System.Drawing.GraphicsUnit.Pixel, cm.dpi, pTw, pFont, _imgFormat, ref bmp);
				if (pTw && !pKintou)
				{
					// The first digit is drawn left of the bars, so the bars start that much in.
					pX += cm.CmTo(pG, TEXTMARGIN_X);
				}
			}

			// Same save, rotate and scale sequence as pDraw.
			System.Drawing.Drawing2D.Matrix matX = pG.Transform;
			Matrix matT = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
			pG.Transform = matT;
			matT.Dispose();
			pG.ScaleTransform(_scale, _scale);

            ////① S【スタートコード】3バー：101
            ////② C1【1桁目～6桁目】7バー×6
            ////③ M【センターコード】5バー：01010
            ////④ C2【7桁目～12桁目】7バー×6
            ////⑤ E【エンドコード】3バー：101

			string code1 = code.Substring(0, 6);
			string code2 = code.Substring(6, 6);

			// size[0] is the dark module width and size[2] the light one. For example,
			// pMinLineWidth 2 with KuroBarChousei −1 and ShiroBarChousei 0 gives 1 px bars and 2
			// px spaces.
			float n = pMinLineWidth + KuroBarChousei;
			float n2 = pMinLineWidth * 2.5f + KuroBarChousei;
			float n3 = pMinLineWidth + ShiroBarChousei;
			float n4 = pMinLineWidth * 2.5f + ShiroBarChousei;
			if (pMinLineWidth % 2 != 0)
			{
				n2 = pMinLineWidth * 3 + KuroBarChousei;
				n4 = pMinLineWidth * 3 + ShiroBarChousei;
			}
			float[] size = new float[] { n, n2, n3, n4 };

			// x is the drawing cursor. It starts at pX and ends at the right edge of the end
			// guard, which pKintou text and the image crop then use.
			float x = pX;

			int[] bindata = new int[] { 13, 25, 19, 61, 35, 49, 47, 59, 55, 11 };
			int[] bindata1 = new int[] { 114, 102, 108, 66, 92, 78, 80, 68, 72, 116 };

			// Extra guard bar length below the digit bars, 0 when pKintou is set.
			float gh;
			if (!pKintou)
			{
				gh = cm.CmTo(pG, 0.15f);
			}
			else
			{
				gh = 0f;
			}


			if (pTw)
			{
				if (!pKintou)
				{
					pG.DrawString(code.Substring(0, 1), pFont, Brushes.Black, x - cm.CmTo(pG, TEXTMARGIN_X), pY + pHeight + cm.CmTo(pG, 0.01f));
				}
			}
			// Even i draws a dark module extended by gh and advances size[0]; odd i only advances
			// the light width size[2].
			for (int i = 0; i <= 2; i++)
			{
				int index = 0;
				int index2 = 2;
				if ((i % 2) == 0)
				{
					pG.FillRectangle(Brushes.Black, new RectangleF(x, pY, size[index], pHeight + gh));
				}

				if ((i % 2) == 0)
				{
					x += size[index];
				}
				else
				{
					x += size[index2];
				}
			}

			// Digit text for positions 2 to 6 is drawn at the cursor before that digit's bars; the
			// first digit was already drawn left of the start guard.
			for (int i = 0; i < code1.Length; i++)
			{
				if (pTw)
				{
					if (!pKintou)
					{
						if (i > 0)
						{
							pG.DrawString(code1.Substring(i, 1), pFont, Brushes.Black, x, pY + pHeight + cm.CmTo(pG, 0.01f));
						}
					}
				}



				int temp = Convert.ToInt32(code1.Substring(i, 1));

				int mask = 0x40;
				int len = 0;
				// Run-length drawing with separate widths. For pattern 0110011 with size[0] 3 and
				// size[2] 2: +2, draw 6 at 2, move to 10, +2 to 12, flush 6 at 12, ending at 18 =
				// 4×3 + 3×2.
				for (int j = 0; j <= 6; j++)
				{
					if ((bindata[temp] & (mask >> j)) != 0)
					{
						len += 1;
					}
					else if (len != 0)
					{
						pG.FillRectangle(Brushes.Black, new RectangleF(x, pY, size[0] * len, pHeight));
						x += size[0] * len + size[2];
						len = 0;
					}
					else
					{
						x += size[2];
					}
				}

				if (len != 0)
				{
					pG.FillRectangle(Brushes.Black, new RectangleF(x, pY, size[0] * len, pHeight));
					x += size[0] * len;
				}
			}

			// Odd i is dark in the centre guard, again extended by gh.
			for (int i = 0; i <= 4; i++)
			{
				int index = 0;
				int index2 = 2;
				if ((i % 2) != 0)
				{
					pG.FillRectangle(Brushes.Black, new RectangleF(x, pY, size[index], pHeight + gh));
				}

				if ((i % 2) != 0)
				{
					x += size[index];
				}
				else
				{
					x += size[index2];
				}
			}

			// Right-half text is placed five dark-module widths into each digit. The last digit of
			// code2, the check digit, is skipped here and drawn after the end guard.
			for (int i = 0; i < code2.Length; i++)
			{
				if (pTw)
				{
					if (!pKintou)
					{
						if (i < code2.Length - 1)
						{
							pG.DrawString(code2.Substring(i, 1), pFont, Brushes.Black, x + size[0] * 5, pY + pHeight + cm.CmTo(pG, 0.01f));
						}
					}
				}

				int temp = Convert.ToInt32(code2.Substring(i, 1));

				int mask = 0x40;
				int len = 0;
				for (int j = 0; j <= 6; j++)
				{
					if ((bindata1[temp] & (mask >> j)) != 0)
					{
						len += 1;
					}
					else if (len != 0)
					{
						pG.FillRectangle(Brushes.Black, new RectangleF(x, pY, size[0] * len, pHeight));
						x += size[0] * len + size[2];
						len = 0;
					}
					else
					{
						x += size[2];
					}
				}
				if (len != 0)
				{
					pG.FillRectangle(Brushes.Black, new RectangleF(x, pY, size[0] * len, pHeight));
					x += size[0] * len;
				}
			}

			// End guard uses the same even-dark rule as the start guard.
			for (int i = 0; i <= 2; i++)
			{
				int index = 0;
				int index2 = 2;
				if ((i % 2) == 0)
				{
					pG.FillRectangle(Brushes.Black, new RectangleF(x, pY, size[index], pHeight + gh));
				}

				if ((i % 2) == 0)
				{
					x += size[index];
				}
				else
				{
					x += size[index2];
				}
			}

			if (pTw)
			{
				if (!pKintou)
				{
					pG.DrawString(code.Substring(11, 1), pFont, Brushes.Black, x + cm.CmTo(pG, 0.0375f), pY + pHeight + cm.CmTo(pG, 0.01f));
				}
			}
			// The even pitch is taken from the actual drawn width x − pX, not from any requested
			// width.
			if (pTw)
			{
				if (pKintou)
				{
					float w2 = (x - pX - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (code.Length - 1);
					for (int i = 0; i < code.Length; i++)
					{
						pG.DrawString(code.Substring(i, 1), pFont, Brushes.Black, pX + i * w2 + cm.CmTo(pG, 0.05f), pY + pHeight + cm.CmTo(pG, 0.01f));
					}
				}
			}

			if (cm.oldLicense)
			{
				pG.DrawString("OLD LICENSE", new System.Drawing.Font("Times New Roman", 12, System.Drawing.FontStyle.Bold), Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14));
			}
			else if (cm.Seihin == false)
			{
				pG.DrawString("SAMPLE", new System.Drawing.Font("Times New Roman", 12, System.Drawing.FontStyle.Bold), Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14));
			}
			// The transform is restored before the canvas is saved, so pG goes back to the caller
			// as it was.
			pG.Transform = matX;

			if (pImgFilePath != null)
			{
				// The canvas is created 262144 pixels wide because the width is unknown in
				// advance. Only the part actually used, up to the final x and the check digit
				// drawn after it, is copied out and saved.
				int cropWidth = (int)x;
				if (pTw && !pKintou)
				{
					cropWidth = (int)Math.Ceiling(x + cm.CmTo(pG, 0.0375f) + pG.MeasureString(code.Substring(11, 1), pFont).Width);
				}
				var rect = new System.Drawing.Rectangle(0, 0, cropWidth, bmp.Height);
				var pasteImg = bmp.Clone(rect, bmp.PixelFormat);
				pasteImg.Save(pImgFilePath, _imgFormat);

				pG.Dispose();

				bmp.Dispose();
				pasteImg.Dispose();
				pG = tempg;
			}
		}



		/// <summary>
		/// Here width is the target total width; the module width is derived from it in
		/// pDrawDirect.
		/// </summary>
		public void DrawDirect(string code, float x, float y, float width, float height)
		{
			DrawDirect(code, x, y, width, height, null);
		}

		public void DrawDirect(string code, float x, float y, float width, float height, string imgFilePath)
		{


			Common cm2 = null;
			System.Drawing.GraphicsUnit peGBak = System.Drawing.GraphicsUnit.Pixel;

			pImgFilePath = _imgFilePath;
			if (imgFilePath != null)
			{
				pImgFilePath = imgFilePath;
			}
			// For image output the sizes stay in the caller's unit and go to canvas creation.
			if (pImgFilePath != null)
			{
				cm2 = cm.Clone();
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
				// On-screen, coordinates are converted with cm.ToPixel and PageUnit is switched to
				// Pixel so module widths are whole pixels. peGBak is restored on every exit below.
				peGBak = pG.PageUnit;
				pX = cm.ToPixel(pG, x);
				pY = cm.ToPixel(pG, y);
				pHeight = cm.ToPixel(pG, height);
				pWidth = cm.ToPixel(pG, width);
				pG.PageUnit = GraphicsUnit.Pixel;
			}

			pCode = code;
			// Starting value; pDrawDirect replaces it with the fitted width.
			pMinLineWidth = 1;

			// An empty code draws nothing and throws nothing, after undoing the unit or cm changes
			// above.
			if (pCode == "")
			{
				if (pImgFilePath != null)
				{
					cm = cm2;
				}
				else
				{
					pG.PageUnit = peGBak;
				}
				return;
			}

			pDrawDirect();

			if (pImgFilePath != null)
			{
				cm = cm2;
			}
			else
			{
				pG.PageUnit = peGBak;
			}
		}

		/// <summary>
		/// Makes two passes over the same layout. Pass 0 draws nothing: with 1-unit modules it
		/// counts dark modules (index2), light modules (index3) and the width (95). The module
		/// width is fitted from those counts, and pass 1 draws with it.
		/// </summary>
		private void pDrawDirect()
		{
			if (cm.flgDateOut)
			{
				throw new Exception("試用期間が終了しています。");
			}
			else if (cm.flgStopLicense)
			{
				throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
			}


			string code = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);

			System.Drawing.Bitmap bmp = null;
			System.Drawing.Graphics tempg = null;
			if (cm.IsNumeric(code) == false)
			{
				throw (new errUPC_ABadChar());
			}
			CheckDigit checkDigit = new CheckDigit();
			if (code.Length == 12)
			{
				if (code.Substring(11, 1) != checkDigit.Modulus10W3(code.Substring(0, 11)))
				{
					throw (new errUPC_ACheckDigit());
				}
			}
			else if (code.Length == 11)
			{
				code += checkDigit.Modulus10W3(code.Substring(0, 11));
			}
			else
			{
				throw new errUPC_ABadLen();
			}

			// This first canvas is sized from the requested width; after the fit it is replaced by
			// one sized to the real barcode.
			if (pImgFilePath != null)
			{
				tempg = pG;
				pG = cm.GetCanvasAndGraphics(ref pWidth, ref pHeight, _unit, cm.dpi, pTw, pFont, _imgFormat, ref bmp);
			}

			System.Drawing.Drawing2D.Matrix matX = pG.Transform;
			Matrix matT = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
			pG.Transform = matT;
			matT.Dispose();
			pG.ScaleTransform(_scale, _scale);

			float n = pMinLineWidth + KuroBarChousei;
			float n2 = pMinLineWidth * 2.5f + KuroBarChousei;
			float n3 = pMinLineWidth + ShiroBarChousei;
			float n4 = pMinLineWidth * 2.5f + ShiroBarChousei;
			if (pMinLineWidth % 2 != 0)
			{
				n2 = pMinLineWidth * 3 + KuroBarChousei;
				n4 = pMinLineWidth * 3 + ShiroBarChousei;
			}
			float[] size = new float[] { n, n2, n3, n4 };

            ////① S【スタートコード】3バー：101
            ////② C1【1桁目～6桁目】7バー×6
            ////③ M【センターコード】5バー：01010
            ////④ C2【7桁目～12桁目】7バー×6
            ////⑤ E【エンドコード】3バー：101

			string code1 = code.Substring(0, 6);
			string code2 = code.Substring(6, 6);

			int[] bindata = new int[] { 13, 25, 19, 61, 35, 49, 47, 59, 55, 11 };
			int[] bindata1 = new int[] { 114, 102, 108, 66, 92, 78, 80, 68, 72, 116 };

			float pRowWidth;

			// Extra guard bar length below the digit bars, 0 when pKintou is set.
			float ghk;
			if (!pKintou)
			{
				ghk = cm.CmTo(pG, 0.15f);
			}
			else
			{
				ghk = 0f;
			}

			for (int i = 0; i < 2; i++)
			{
				// Pass 0 uses width 1 for every module and ignores the adjustments, so pRowWidth
				// ends as the module count, 95.
				if (i == 0)
				{
					n = 1;
					n3 = 1;
					n2 = 5 / 2.0f;
					n4 = 5 / 2.0f;
					if (pMinLineWidth % 2 != 0)
					{
						n2 = 3;
						n4 = 3;
					}
				}
				else
				{
					// Pass 1 uses the fitted pMinLineWidth plus the per-colour adjustments.
					n = pMinLineWidth + KuroBarChousei;
					n2 = pMinLineWidth * 2.5f + KuroBarChousei;
					n3 = pMinLineWidth + ShiroBarChousei;
					n4 = pMinLineWidth * 2.5f + ShiroBarChousei;
					if (pMinLineWidth % 2 != 0)
					{
						n2 = pMinLineWidth * 3 + KuroBarChousei;
						n4 = pMinLineWidth * 3 + ShiroBarChousei;
					}
				}

				size[0] = n;
				size[1] = n2;
				size[2] = n3;
				size[3] = n4;

				// pRowWidth is an offset from pX and restarts at 0 each pass.
				pRowWidth = 0;

				// index2 counts dark modules and index3 light ones; the adjustment widths are
				// multiplied by these counts in the fit.
				int index2 = 0;
				int index3 = 0;
				if (i > 0 && pTw)
				{
					if (!pKintou)
					{
						pG.DrawString(code1.Substring(0, 1), pFont, Brushes.Black, pX + pRowWidth - cm.CmTo(pG, TEXTMARGIN_X), pY + pHeight + cm.CmTo(pG, 0.01f));
					}
				}


				for (int j = 0; j <= 2; j++)
				{

					int index = 0;
					int index4 = 2;
					if ((j % 2) == 0)
					{
						// Every FillRectangle and DrawString in this loop body is gated on i > 0,
						// so pass 0 only advances the width and the counters.
						if (i > 0)
						{
							pG.FillRectangle(Brushes.Black, new RectangleF(pX + pRowWidth, pY, size[index], pHeight + ghk));
						}

						pRowWidth += size[index];
						;
						index2 += 1;
					}
					else
					{
						pRowWidth += size[index4];
						;
						index3 += 1;
					}
				}


				for (int k = 0; k < code1.Length; k++)
				{
					if (i > 0 && pTw)
					{
						if (!pKintou)
						{
							if (k > 0)
							{
								pG.DrawString(code1.Substring(k, 1), pFont, Brushes.Black, pX + pRowWidth, pY + pHeight + cm.CmTo(pG, 0.01f));
								;
							}
						}
					}



					int temp = Convert.ToInt32(code1.Substring(k, 1));

					int mask = 0x40;

					int len = 0;
					for (int j = 0; j <= 6; j++)
					{
						if ((bindata[temp] & (mask >> j)) != 0)
						{
							len += 1;
						}
						else if (len != 0)
						{
							if (i > 0)
							{
								pG.FillRectangle(Brushes.Black, new RectangleF(pX + pRowWidth, pY, size[0] * len, pHeight));
								;
							}
							pRowWidth += size[0] * len + size[2];
							;
							// A run of len dark modules adds len to the dark count; the 0 bit that
							// ended it adds one to the light count.
							index2 += len;
							len = 0;

							index3 += 1;
						}
						else
						{
							pRowWidth += size[2];
							;
							index3 += 1;
						}
					}

					if (len != 0)
					{
						if (i > 0)
						{
							pG.FillRectangle(Brushes.Black, new RectangleF(pX + pRowWidth, pY, size[0] * len, pHeight));
							;
						}
						pRowWidth += size[0] * len;
						;

						index2 += len;
					}
				}


				for (int j = 0; j <= 4; j++)
				{
					int index = 0;
					int index4 = 2;
					if (j % 2 != 0)
					{
						if (i > 0)
						{
							pG.FillRectangle(Brushes.Black, new RectangleF(pX + pRowWidth, pY, size[index], pHeight + ghk));
							;
						}

						pRowWidth += size[index];
						;
						index2 += 1;
					}
					else
					{
						pRowWidth += size[index4];
						;
						index3 += 1;
					}
				}


				for (int k = 0; k < code2.Length; k++)
				{
					if (i > 0 && pTw)
					{
						if (!pKintou)
						{
							if (k < code2.Length - 1)
							{
								pG.DrawString(code2.Substring(k, 1), pFont, Brushes.Black, pX + pRowWidth + size[0] * 5, pY + pHeight + cm.CmTo(pG, 0.01f));
								;
							}
						}
					}

					int temp = Convert.ToInt32(code2.Substring(k, 1));

					int mask = 0x40;
					int len = 0;
					for (int j = 0; j <= 6; j++)
					{
						if ((bindata1[temp] & (mask >> j)) != 0)
						{
							len += 1;
						}
						else if (len != 0)
						{
							if (i > 0)
							{
								pG.FillRectangle(Brushes.Black, new RectangleF(pX + pRowWidth, pY, size[0] * len, pHeight));
								;
							}
							pRowWidth += size[0] * len + size[2];
							;
							index2 += len;
							len = 0;

							index3 += 1;
						}
						else
						{
							pRowWidth += size[2];
							;
							index3 += 1;
						}
					}
					if (len != 0)
					{
						if (i > 0)
						{
							pG.FillRectangle(Brushes.Black, new RectangleF(pX + pRowWidth, pY, size[0] * len, pHeight));
							;
						}
						pRowWidth += size[0] * len;
						;

						index2 += len;
					}
				}


				for (int j = 0; j <= 2; j++)
				{
					int index = 0;
					int index4 = 2;
					if ((j % 2) == 0)
					{
						if (i > 0)
						{
							pG.FillRectangle(Brushes.Black, new RectangleF(pX + pRowWidth, pY, size[index], pHeight + ghk));
							;
						}

						pRowWidth += size[index];
						;
						index2 += 1;
					}
					else
					{
						pRowWidth += size[index4];
						;
						index3 += 1;
					}
				}

				if (i > 0 && pTw)
				{
					if (!pKintou)
					{
						pG.DrawString(code.Substring(11, 1), pFont, Brushes.Black, pX + pRowWidth + cm.CmTo(pG, 0.0375f), pY + pHeight + cm.CmTo(pG, 0.01f));
					}
				}
				if (i > 0 && pTw)
				{
					if (pKintou)
					{
						float w2 = (pRowWidth - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (code.Length - 1);
						for (int i2 = 0; i2 < code.Length; i2++)
						{
							pG.DrawString(code.Substring(i2, 1), pFont, Brushes.Black, pX + i2 * w2 + cm.CmTo(pG, 0.05f), pY + pHeight + cm.CmTo(pG, 0.01f));
						}
					}
				}

				// The fit subtracts the adjustment total from the target and divides by the module
				// count, truncating to an integer. For example, pWidth 400 with both adjustments 0
				// gives (int)(400 / 95) = 4; a result of 0 is raised to 1.
				if (i == 0)
				{
					pMinLineWidth = (int)((pWidth - index2 * KuroBarChousei - index3 * ShiroBarChousei) / pRowWidth);
					if (pMinLineWidth == 0)
					{
						pMinLineWidth = 1;
					}

					if (pImgFilePath != null)
					{
						pG.Dispose();
						bmp.Dispose();

						// Pixel canvas offset and right margin for the first and check digits,
						// only in the standard text layout.
						if (pTw && !pKintou)
						{
							// Room for the first digit left of the bars and the check digit right of them.
							pX = cm.CmTo(System.Drawing.GraphicsUnit.Pixel, TEXTMARGIN_X);
							cm.RightMargin = pX;
						}
						// New canvas width is the actual drawn width plus the left offset. For
						// example, 95 × 4 + 0 + 0 + pX.
						pWidth = pRowWidth * pMinLineWidth + index2 * KuroBarChousei + index3 * ShiroBarChousei + pX;
						// The image canvas made before the fit was sized to the requested width.
						// It is thrown away and rebuilt at modules × fitted width plus the
						// adjustments, so the saved file has no unused right margin.
						pG = cm.GetCanvasAndGraphics((float)pWidth, (float)pHeight, System.Drawing.GraphicsUnit.Pixel, cm.dpi, pTw, pFont, _imgFormat, ref bmp);
						// The rotation and scale are applied again because they belonged to the
						// disposed Graphics.
						matT = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
						pG.Transform = matT;
						matT.Dispose();
						pG.ScaleTransform(_scale, _scale);

					}
				}
			}
			// Marks unlicensed output with red SAMPLE text at the lower left.
			if (cm.Seihin == false)
			{
				pG.DrawString("SAMPLE", new System.Drawing.Font("Times New Roman", 12, System.Drawing.FontStyle.Bold), Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14));
			}
			pG.Transform = matX;



			// Same save, dispose and restore of pG as in pDraw.
			if (pImgFilePath != null)
			{
				bmp.Save(pImgFilePath, _imgFormat);
				pG.Dispose();

				bmp.Dispose();
				pG = tempg;
			}

		}



		/// <summary>
		/// Positions and sizes are converted with cm.ToCm(pG, …) × 10, so the fields hold
		/// millimetres here, and the module width restarts at 2.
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

			// An empty code returns before any file is created.
			if (pCode == "")
			{
				return;
			}

			pWriteSVG();
		}

		/// <summary>
		/// Writes an SVG whose bars are 1-px line elements. x positions are in px, from pX
		/// converted at 25.4 mm per inch and 96 px per inch, plus the module cursor; y positions
		/// and lengths are in mm.
		/// </summary>
		private void pWriteSVG()
		{
			// The extension test is case-insensitive. A path ending in neither .svg nor .svgz gets
			// .svg appended, so for example "out" becomes "out.svg".
			if (!pFilePath.ToLower().EndsWith(".svgz") && !pFilePath.ToLower().EndsWith(".svg"))
			{
				pFilePath += ".svg";
			}

			// The writer creates the file immediately, so validation failures below close it
			// before throwing, leaving a partial file.
			System.Xml.XmlTextWriter xw = new System.Xml.XmlTextWriter(pFilePath, System.Text.Encoding.UTF8);
			xw.Formatting = System.Xml.Formatting.Indented;
			xw.WriteStartDocument();

			xw.WriteStartElement("svg");
			xw.WriteAttributeString("xmlns", "http://www.w3.org/2000/svg");
			xw.WriteAttributeString("xmlns:xlink", "http://www.w3.org/1999/xlink");

			if (cm.IsNumeric(pCode) == false)
			{
				xw.Close();
				throw (new errUPC_ABadChar());
			}
			CheckDigit checkDigit = new CheckDigit();
			string code;
			if (pCode.Length == 12)
			{
				if (pCode.Substring(11, 1) != checkDigit.Modulus10W3(pCode.Substring(0, 11)))
				{
					xw.Close();
					throw (new errUPC_ACheckDigit());
				}
				code = pCode;
			}
			else if (pCode.Length == 11)
			{
				code = pCode + checkDigit.Modulus10W3(pCode.Substring(0, 11));
			}
			else
			{
				xw.Close();
				throw new errUPC_ABadLen();
			}

            ////① S【スタートコード】3バー：101
            ////② C1【1桁目～6桁目】7バー×6
            ////③ M【センターコード】5バー：01010
            ////④ C2【7桁目～12桁目】7バー×6
            ////⑤ E【エンドコード】3バー：101
			string code1 = code.Substring(0, 6);
			string code2 = code.Substring(6, 6);


			int[] bindata = new int[] { 13, 25, 19, 61, 35, 49, 47, 59, 55, 11 };
			int[] bindata1 = new int[] { 114, 102, 108, 66, 92, 78, 80, 68, 72, 116 };

			// Only size[0] is read by the drawing below. Every module, dark or light, advances x
			// by size[0], and no adjustments apply in this output.
			float n = pMinLineWidth;
			float n2 = pMinLineWidth * 2.5f;
			if (pMinLineWidth % 2 != 0)
			{
				n2 = pMinLineWidth * 3;
			}
			float[] size = new float[] { n, n2 };
			float x = pX;

			// Guard bars extend 1.5 mm further down in the standard text layout.
			float ghk;
			if (!pKintou)
			{
				ghk = 1.5f;
			}
			else
			{
				ghk = 0f;
			}


			// Text baseline in mm below the bars. For example, a 9 pt font gives 0.04 + 3.175 −
			// 0.576, so the baseline sits at pY + pHeight + 2.639 mm.
			float bandY = pY + pHeight + 0.04f + pFont.Size / 72.0f * 25.4f - ((pFont.Size * 0.032f)) * 2;
			// Pass 0 writes nothing and measures the width at module width 1, ending with x = 95.
			// Pass 1 writes lines with the fitted width.
			for (int i = 0; i < 2; i++)
			{
				if (i == 0)
				{
					pMinLineWidth = 1;
				}
				n = pMinLineWidth;
				n2 = pMinLineWidth * 2.5f;
				if (pMinLineWidth % 2 != 0)
				{
					n2 = pMinLineWidth * 3;
				}
				size[0] = n;
				size[1] = n2;


				x = 0;
				if (i > 0 && pTw)
				{
					if (!pKintou)
					{
						xw.WriteStartElement("text");
						{
							xw.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(bandY) + "mm");
							;
							xw.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX / 25.4 * 96 + x - 11.34000015258789) + "px");
							;
							// Font family uses its English name (LCID 1033) and the size is in pt.
							// Bold, italic, strikeout and underline map to PmSvgAttr attributes;
							// the same block repeats for every text element below.
							xw.WriteAttributeString(PmSvgAttr.FontName.Name, pFont.FontFamily.GetName(1033));
							xw.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(pFont.Size) + "pt");
							if (pFont.Bold == true)
							{
								xw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
								xw.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
							}
							else
							{
								xw.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
							}
							if (pFont.Italic == true)
							{
								xw.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
							}
							if (pFont.Strikeout == true)
							{
								if (pFont.Underline == true)
								{
									xw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
								}
								else
								{
									xw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
								}
							}
							else if (pFont.Underline == true)
							{
								xw.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
							}
							xw.WriteString(code1.Substring(0, 1));
							xw.WriteEndElement();
						}
					}
				}

				for (int j = 0; j <= 2; j++)
				{
					int index = 0;
					if (i > 0)
					{
						if ((j % 2) == 0)
						{
							// A dark module is drawn as size[0] side-by-side 1-px lines. For
							// example, size[0] 2 gives lines at x and x + 1.
							for (int k = 0; k <= size[0] - 1; k++)
							{
								xw.WriteStartElement("line");
								{
									xw.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString(pX / 25.4 * 96 + x + k) + "px");
									xw.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
									xw.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString(pX / 25.4 * 96 + x + k) + "px");
									xw.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight + ghk) + "mm");
									xw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
									xw.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
									xw.WriteEndElement();
								}
							}
						}
					}

					x = x + size[index];
				}

				for (int j = 0; j < code1.Length; j++)
				{
					if (j > 0)
					{
						if (i > 0)
						{
							if (pTw)
							{
								if (!pKintou)
								{
									xw.WriteStartElement("text");
									{
										xw.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(bandY) + "mm");
										;
										xw.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX / 25.4 * 96 + x) + "px");
										xw.WriteAttributeString(PmSvgAttr.FontName.Name, pFont.FontFamily.GetName(1033));
										xw.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(pFont.Size) + "pt");
										if (pFont.Bold == true)
										{
											xw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
											xw.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
										}
										else
										{
											xw.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
										}
										if (pFont.Italic == true)
										{
											xw.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
										}
										if (pFont.Strikeout == true)
										{
											if (pFont.Underline == true)
											{
												xw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
											}
											else
											{
												xw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
											}
										}
										else if (pFont.Underline == true)
										{
											xw.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
										}
										xw.WriteString(code1.Substring(j, 1));
										xw.WriteEndElement();
									}
								}
							}
						}
					}

					int temp = Convert.ToInt32(code1.Substring(j, 1));

					int mask = 0x40;
					// x advances one module per bit whether or not a line was written, so pass 0
					// still measures the full width.
					for (int k = 0; k <= 6; k++)
					{
						if (i > 0 && (bindata[temp] & (mask >> k)) != 0)
						{
							for (int l = 0; l <= size[0] - 1; l++)
							{
								xw.WriteStartElement("line");
								{
									xw.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString(pX / 25.4 * 96 + x + l) + "px");
									xw.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
									xw.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString(pX / 25.4 * 96 + x + l) + "px");
									xw.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight) + "mm");
									xw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
									xw.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
									xw.WriteEndElement();
								}
							}
						}

						x = x + size[0];
					}
				}


				// Odd j is dark, giving the centre guard, with lines extended by ghk.
				for (int j = 0; j <= 4; j++)
				{
					int index = 0;
					if (i > 0)
					{
						if (j % 2 != 0)
						{
							for (int k = 0; k <= size[0] - 1; k++)
							{
								xw.WriteStartElement("line");
								{
									xw.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString(pX / 25.4 * 96 + x + k) + "px");
									xw.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
									xw.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString(pX / 25.4 * 96 + x + k) + "px");
									xw.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight + ghk) + "mm");
									xw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
									xw.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
									xw.WriteEndElement();
								}
							}
						}
					}

					x = x + size[index];
				}


				// The last right-half digit is not labelled here; it is written after the end
				// guard.
				for (int j = 0; j < code2.Length; j++)
				{
					if (j < code2.Length - 1)
					{
						if (i > 0)
						{
							if (pTw)
							{
								if (!pKintou)
								{
									xw.WriteStartElement("text");
									{
										xw.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(bandY) + "mm");
										;
										xw.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX / 25.4 * 96 + x) + "px");
										xw.WriteAttributeString(PmSvgAttr.FontName.Name, pFont.FontFamily.GetName(1033));
										xw.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(pFont.Size) + "pt");
										if (pFont.Bold == true)
										{
											xw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
											xw.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
										}
										else
										{
											xw.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
										}
										if (pFont.Italic == true)
										{
											xw.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
										}
										if (pFont.Strikeout == true)
										{
											if (pFont.Underline == true)
											{
												xw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
											}
											else
											{
												xw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
											}
										}
										else if (pFont.Underline == true)
										{
											xw.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
										}
										xw.WriteString(code2.Substring(j, 1));
										xw.WriteEndElement();
									}
								}
							}
						}
					}

					int temp = Convert.ToInt32(code2.Substring(j, 1));

					int mask = 0x40;
					for (int k = 0; k <= 6; k++)
					{
						if (i > 0 && (bindata1[temp] & (mask >> k)) != 0)
						{
							for (int l = 0; l <= size[0] - 1; l++)
							{
								xw.WriteStartElement("line");
								{
									xw.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString(pX / 25.4 * 96 + x + l) + "px");
									xw.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
									xw.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString(pX / 25.4 * 96 + x + l) + "px");
									xw.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight) + "mm");
									xw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
									xw.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
									xw.WriteEndElement();
								}
							}
						}

						x = x + size[0];
					}
				}

				for (int j = 0; j <= 2; j++)
				{
					int index = 0;
					if (i > 0)
					{
						if ((j % 2) == 0)
						{
							for (int k = 0; k <= size[0] - 1; k++)
							{
								xw.WriteStartElement("line");
								{
									xw.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString(pX / 25.4 * 96 + x + k) + "px");
									xw.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
									xw.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString(pX / 25.4 * 96 + x + k) + "px");
									xw.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight + ghk) + "mm");
									xw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
									xw.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
									xw.WriteEndElement();
								}
							}
						}
					}

					x = x + size[index];
				}

				if (i > 0 && pTw)
				{
					if (!pKintou)
					{
						xw.WriteStartElement("text");
						{
							xw.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(bandY) + "mm");
							;
							xw.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX / 25.4 * 96 + x + 5.670000076293945) + "px");
							xw.WriteAttributeString(PmSvgAttr.FontName.Name, pFont.FontFamily.GetName(1033));
							xw.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(pFont.Size) + "pt");
							if (pFont.Bold == true)
							{
								xw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
								xw.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
							}
							else
							{
								xw.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
							}
							if (pFont.Italic == true)
							{
								xw.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
							}
							if (pFont.Strikeout == true)
							{
								if (pFont.Underline == true)
								{
									xw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
								}
								else
								{
									xw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
								}
							}
							else if (pFont.Underline == true)
							{
								xw.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
							}
							xw.WriteString(code.Substring(11, 1));
							xw.WriteEndElement();
						}
					}
				}
				if (i > 0 && pTw)
				{
					if (pKintou)
					{
						// Even pitch over the measured width in px, with the font size converted
						// from points at 96 px per inch.
						float w2 = (x - pFont.SizeInPoints / 72.0f * 96 - 3.78f) / (code.Length - 1);
						for (int l = 0; l < code.Length; l++)
						{
							xw.WriteStartElement("text");
							{
								xw.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(bandY) + "mm");
								xw.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX / 25.4 * 96 + l * w2 + 1.8899999856948853) + "px");
								xw.WriteAttributeString(PmSvgAttr.FontName.Name, pFont.FontFamily.GetName(1033));
								xw.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(pFont.Size) + "pt");
								if (pFont.Bold == true)
								{
									xw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
									xw.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
								}
								else
								{
									xw.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
								}
								if (pFont.Italic == true)
								{
									xw.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
								}
								if (pFont.Strikeout == true)
								{
									if (pFont.Underline == true)
									{
										xw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
									}
									else
									{
										xw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
									}
								}
								else if (pFont.Underline == true)
								{
									xw.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
								}
								xw.WriteString(code.Substring(l, 1));
								xw.WriteEndElement();
							}
						}
					}
				}

				// Fit from pass 0. For example, pWidth 60 mm is 226.77 px, and 226.77 / 95 ≈ 2.38
				// gives a module width of 2; 40 mm would give 1, and 0 is raised to 1.
				if (i == 0)
				{
					pMinLineWidth = (int)(pWidth / 25.4 * 96 / x);
					if (pMinLineWidth == 0)
					{
						pMinLineWidth = 1;
					}
				}
			}

			// Marks unlicensed output with a red SAMPLE text element.
			if (cm.Seihin == false)
			{
				System.Drawing.Font pTextFont = new System.Drawing.Font("Times New Roman", 9);
				xw.WriteStartElement("text");
				xw.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(pY + 5) + "px");
				xw.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX) + "px");
				xw.WriteAttributeString(PmSvgAttr.FontName.Name, pTextFont.FontFamily.GetName(1033));
				xw.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(pTextFont.Size) + "pt");
				xw.WriteAttributeString(PmSvgAttr.PaintColor.Name, "RED");
				xw.WriteString("SAMPLE");
				xw.WriteEndElement();
			}

			// The root svg element is closed before the document is ended and the file flushed and
			// closed.
			xw.WriteEndElement();
			xw.WriteEndDocument();
			xw.Flush();
			xw.Close();

		}
	}
}
