/*
 * Renders 13-digit JAN barcodes. It checks that the input is all digits and 12 or 13 long, and
 * computes or verifies the last digit with Modulus10W3. Each public entry point copies its
 * arguments into the p-prefixed fields and then calls a private worker that reads them, so those
 * fields are per-call state and a worker never runs on its own. Draw lays the bars out in a
 * metafile and stretches it onto a target rectangle. DrawDelicate draws with a given module width,
 * DrawDirect first measures in order to fit a whole module width into a given width, and WriteSVG
 * writes an SVG file made of one-pixel lines. When an image path is in effect, the workers draw
 * onto a fresh canvas instead of pG, save it, and then restore pG and the Common settings.
 */
using System;
using System.Xml;
using System.Text;

namespace Pelrira.BarCode
{
	class JAN13 : IBarCode
	{
		/// <summary>
		/// Target surface. While an image file is produced it is swapped for the canvas graphics,
		/// and the saved reference is put back at the end.
		/// </summary>
		private System.Drawing.Graphics pG;
		/// <summary>
		/// pX, pY, pWidth and pHeight hold the current call's geometry. Image-file calls reset pX
		/// and pY to 0, and DrawDirect first runs them through ToPixel.
		/// </summary>
		private float pX;
		private float pY;
		/// <summary>
		/// When true, digits are drawn with the bars. Every worker checks it together with pKintou
		/// to decide where they go.
		/// </summary>
		private bool pTw = true;
		/// <summary>
		/// False puts the leading digit left of the start guard and the other twelve under their
		/// halves, and lengthens the guard bars. True spreads all thirteen digits evenly across the
		/// barcode width and keeps the guards level with the digit bars.
		/// </summary>
		private bool pKintou;
		private float pHeight;
		private float pWidth;
		private float pAngle;
		private string pCode = ""; // バーコードデータ
		private System.Drawing.Font pFont = new System.Drawing.Font("ＭＳ ゴシック", 9);
		/// <summary>
		/// Destination of WriteSVG, stored before pWriteSVG runs.
		/// </summary>
		private string pFilePath;
		/// <summary>
		/// Module width in drawing units for DrawDelicate. DrawDirect resets it to 1 and recomputes
		/// it in its measuring pass; WriteSVG does the same with pixel values derived from
		/// millimetres.
		/// </summary>
		private float pMinLineWidth = 2;
		private Common cm = new Common();
		/// <summary>
		/// Applied twice: it scales the origin and height passed to Rotate, and it is set as a
		/// ScaleTransform on the graphics.
		/// </summary>
		private float _scale = 1;
		/// <summary>
		/// Added to the width of every dark module in DrawDelicate and DrawDirect. DrawDirect also
		/// subtracts it once per dark module before choosing the module width.
		/// </summary>
		private int pKuroBarChousei;
		/// <summary>
		/// Added to the width of every light module. DrawDirect subtracts it once per light module
		/// when it fits the module width.
		/// </summary>
		private int pShiroBarChousei;
		/// <summary>
		/// Default output path fixed by the constructor. A non-null path passed to a call overrides
		/// it for that call only.
		/// </summary>
		private string _imgFilePath;
		private System.Drawing.Imaging.ImageFormat _imgFormat;
		private System.Drawing.GraphicsUnit _unit;
		/// <summary>
		/// Effective path for the current call. Null means drawing goes straight onto pG.
		/// </summary>
		private string pImgFilePath;

		private bool _imageWidthIncludeLeftChar = true;

		/// <summary>
		/// Offset handed to CmTo for the gap between the leading digit and the start guard. Image
		/// canvases shift their origin right by the same amount so that digit stays on the canvas.
		/// </summary>
		const float TEXTMARGIN_X = 0.3f;

		/// <summary>
		/// Draws onto the caller's Graphics. With no default image path, output goes to g unless a
		/// call passes its own path.
		/// </summary>
		public JAN13(System.Drawing.Graphics g)
		{
			pG = g;
			cm = new Common();
			_imgFilePath = null;
			_imgFormat = System.Drawing.Imaging.ImageFormat.Png;
			_unit = System.Drawing.GraphicsUnit.Pixel;
		}

		/// <summary>
		/// Image-file mode. The dpi starts at 600, and because the default path is set, every draw
		/// renders to a new canvas and saves it in imgFormat.
		/// </summary>
		public JAN13(string imgFilePath, System.Drawing.Imaging.ImageFormat imgFormat)
		{
			cm = new Common();
			cm.dpi = 600F;
			_imgFilePath = imgFilePath;
			_imgFormat = imgFormat;
			_unit = System.Drawing.GraphicsUnit.Pixel;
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

		public System.Drawing.Font TextFont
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

		public System.Drawing.GraphicsUnit ImgDrawUnit
		{
			get { return _unit; }
			set { _unit = value; }
		}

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
		/// Passes a null path, so the constructor's default decides between image output and
		/// graphics output.
		/// </summary>
		public void Draw(string code, float x, float y, float width, float height)
		{
			Draw(code, x, y, width, height, null);
		}

		public void Draw(string code, float x, float y, float width, float height, string imgFilePath)
		{
			// Holds a clone of the Common settings while an image is made, so the dpi change below
			// lasts only for this call.
			Common oldCm = null;

			pX = x;
			pY = y;
			pCode = code;
			pWidth = width;
			pHeight = height;
			pImgFilePath = _imgFilePath;

			// A path given here wins over the constructor's default for this call.
			if (imgFilePath != null)
			{
				pImgFilePath = imgFilePath;
			}

			if (pImgFilePath != null)
			{
				oldCm = (Common)cm.Clone();
				// A dpi of 0 would give no canvas size, so 600 is used instead.
				if (cm.dpi == 0)
				{
					cm.dpi = 600;
				}

				// The barcode fills its own canvas, so the caller's position is dropped.
				pX = 0;
				pY = 0;
			}

			pDraw();

			if (pImgFilePath != null)
			{
				// Puts the settings back as they were before the call.
				cm = oldCm;
			}
		}

		/// <summary>
		/// Lays out the 95 modules in an in-memory metafile with a module of 4 units. It then
		/// stretches that metafile into pX, pY, pWidth, pHeight and draws the digits and license
		/// text in target coordinates.
		/// </summary>
		void pDraw()
		{
            // Either license flag stops the work before any output is made.
            if (cm.flgDateOut)
                throw new Exception("試用期間が終了しています。");
            if (cm.flgStopLicense)
                throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");

			// コードの整理 pCode-->code
			string code;	//バーコード化するデータ
			// GetParaBarcodeOffice produces the digits actually encoded. It receives pFont and
			// pHeight by ref, so it can change both before layout.
			code = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);

			//
			// 画像ファイル出力の場合
			//
			System.Drawing.Bitmap img = null;
			System.Drawing.Graphics refG = null;

			// Input that is not numeric throws errJAN13BadChar before any canvas exists.
			if (cm.IsNumeric(code) == false)
			{
				//非数字エラー
				throw new errJAN13BadChar();
			}

			//チェックデジットの確認
			CheckDigit checkDigit = new CheckDigit();

			// A 13-digit code must end in Modulus10W3 of its first 12 digits, and a 12-digit code
			// gets that digit appended. Any other length throws errJAN13BadLen. Every later
			// substring assumes exactly 13 digits.
			switch (code.Length)
			{
				case 13:
					// チェックデジットをチェック
					if (code.Substring(12, 1) != checkDigit.Modulus10W3(code.Substring(0, 12)))
					{
						throw new errJAN13CheckDigit();
					}
					break;
				case 12:
					// チェックデジットの算出
					code += checkDigit.Modulus10W3(code.Substring(0, 12));
					break;
				default:
					// 桁数エラー
					throw new errJAN13BadLen();
			}

			if (pImgFilePath != null)
			{
				// When digits sit between the guards, pX moves right by TEXTMARGIN_X converted
				// with _unit. This leaves canvas room for the leading digit left of the bars.
				if (pKintou == false)
				{
					// 数字をバーコードのガード外左に出力するため、
					// 先頭の数字の分だけ描画位置を右にずらしておく
					float ladjust = cm.CmTo(_unit, TEXTMARGIN_X);
					pX += ladjust;
				}

				// The caller's graphics are parked in refG. GetCanvasAndGraphics takes pX, pWidth
				// and pHeight by ref and returns the canvas graphics, with the bitmap in img.
				refG = pG;
				pG = cm.GetCanvasAndGraphics(ref pX, ref pWidth, ref pHeight, _unit, cm.dpi, pTw, pFont, _imgFormat, ref img);
			}


			// The current transform is kept and reinstated after drawing. The rotation is built
			// from the scaled origin and height, and the ScaleTransform below multiplies
			// everything drawn after it.
			System.Drawing.Drawing2D.Matrix oldMatrix = pG.Transform;
			System.Drawing.Drawing2D.Matrix _matrix = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
			pG.Transform = _matrix;
			_matrix.Dispose();

			//
			// バーコードの印刷
			//
			pG.ScaleTransform(_scale, _scale);

			// The first digit gets no bars of its own. Through sequence, it picks which row of
			// codeA each of the next six digits uses. right holds digits 2 to 7, drawn after the
			// start guard; left holds digits 8 to 13, drawn after the centre guard.
			int codeDigit = int.Parse(code.Substring(0, 1));
			string right = code.Substring(1, 6);
			string left = code.Substring(7, 6);

			// http://www.gs1japan.jp/solution/code/jan/166_standard.pdf
			// 118 ガード・キャラクター間記号
			int[] sequence = { 0, 11, 13, 14, 19, 25, 28, 21, 22, 26 };
			// 119 7セグメントで表したセットA及びセットB
			// 0 セグメント(A-1, B-1)
			// 1 セグメント(A-2, B-2)
			// 2 セグメント(A-3, B-3)
			// 3 セグメント(A-4, B-4)
			// 4 セグメント(A-5, B-5)
			// 5 セグメント(A-6, B-6)
			// 6 セグメント(A-7, B-7)
			int[,] codeA = {
							{13, 25, 19, 61, 35, 49, 47, 59, 55, 11},
							{39, 51, 27, 33, 29, 57, 05, 17, 09, 23},
						   };
			// 120 パリティ
			int[] codeC = { 114, 102, 108, 66, 92, 78, 80, 68, 72, 116 };
			// dotW is pHeight taken through ToCm under the caller's page unit and back through
			// CmTo under Pixel. The original PageUnit is restored right after.
			float dotW = cm.ToCm(pG, pHeight);
			System.Drawing.GraphicsUnit pageUnit_ = pG.PageUnit;
			pG.PageUnit = System.Drawing.GraphicsUnit.Pixel;
			dotW = cm.CmTo(pG, dotW);
			pG.PageUnit = pageUnit_;
			// Bars are laid out with a module of width[0], 4 metafile pixels. DrawImage later
			// stretches the result to pWidth, so this value only sets the metafile's horizontal
			// resolution.
			float[] width = { 4, 10 };
			float sumW;
			{
				// Measuring pass: 3 start-guard modules, 6 × 7 digit modules, 5 centre modules, 6
				// × 7 more and 3 end modules. That gives sumW = 95 × 4 = 380 before anything is
				// drawn.
				float adWidth = width[0];
				sumW = 0;

				// rhs bars
				for (int i = 0; i < 3; i++)
				{
					sumW = sumW + adWidth;
				}
				// left below bars
				for (int i = 0; i < right.Length; i++)
				{
					for (int seg = 0; seg < 7; seg++)
					{
						sumW = sumW + adWidth;
					}
				}

				// parity bars
				for (int i = 0; i < 5; i++)
				{
					sumW = sumW + adWidth;
				}

				// right below bars
				for (int i = 0; i < left.Length; i++)
				{
					for (int seg = 0; seg < 7; seg++)
					{
						sumW = sumW + adWidth;
					}
				}

				// lsh bars
				for (int i = 0; i < 3; i++)
				{
					sumW = sumW + adWidth;
				}

			}
			pageUnit_ = pG.PageUnit;
			pG.PageUnit = System.Drawing.GraphicsUnit.Pixel;
			float decPaddingWidth;
			// When digits sit between the guards, the metafile is made CmTo(pG, 0.2F) taller so
			// the guard bars can run below the digit bars.
			if (pKintou == false)
			{
				// 数字をバーコードのガード内に出力するため、
				// パディングを描画領域に加える
				decPaddingWidth = cm.CmTo(pG, 0.2F);
			}
			else
			{
				decPaddingWidth = 0;
			}
			// The metafile is created against pG's device context. The handle is released at once
			// because pG cannot be drawn on while GetHdc holds it.
			IntPtr hdc = pG.GetHdc();
			// The frame is sumW (380) wide and dotW plus the padding high, in pixels. Recording
			// goes to a MemoryStream.
			System.Drawing.Imaging.Metafile wmf = new System.Drawing.Imaging.Metafile(new System.IO.MemoryStream(), hdc, new System.Drawing.RectangleF(0, 0, sumW, dotW + decPaddingWidth), System.Drawing.Imaging.MetafileFrameUnit.Pixel);
			pG.ReleaseHdc(hdc);

			// gf records the bar rectangles into wmf in pixel units, independent of pG's page
			// unit, which is restored next.
			System.Drawing.Graphics gf = System.Drawing.Graphics.FromImage(wmf);
			gf.PageUnit = System.Drawing.GraphicsUnit.Pixel;

            pG.PageUnit = pageUnit_;

            // totalBarWidth stores the x reached after the start guard, the first six digits, the
            // centre guard and the second six digits. The text layout uses these to place digits
            // under each half.
            float[] totalBarWidth = new float[4];
			// Restarts from 0, because the earlier total only sized the metafile.
			sumW = 0;
			float[] sumbufs = new float[code.Length + 1];
			int bufn = 0;

			//JANコード上の数字標準出力
			if (pTw == true && pKintou == false)
				sumbufs[bufn++] = sumW - cm.CmTo(gf, TEXTMARGIN_X) + 0f;

			{
				float adWidth = width[0];

				// rhs bars
				for (int i = 0; i < 3; i++)
				{
					int dots = 0;
					if (i % 2 == 0)
					{
						// 1つの長方形を塗りつぶす
						gf.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(sumW, 0, adWidth + dots, dotW + decPaddingWidth));
					}
					sumW = sumW + adWidth;
				}
				// 3 modules × 4 = 12.
				totalBarWidth[0] = sumW;
			}

			// left below bars
			int codeB = 0x20;
			for (int x = 0; x < right.Length; x++)
			{
				//JANコード上の数字標準出力
				if (pTw == true && pKintou == false)
					sumbufs[bufn++] = sumW;

				int d = 0;
				// Bit (0x20 >> x) of sequence[codeDigit] is tested, from 0x20 for x = 0 down to
				// 0x01 for x = 5. It chooses row d of codeA for this digit.
				if ((sequence[codeDigit] & (codeB >> x)) != 0)
					d = 1;
				int dib = int.Parse(right.Substring(x, 1));
				int seg;
				int cb = 0x40;
				int di;
				di = 0;

				// Each table entry is read as seven bits, 0x40 first, and a set bit is a dark
				// module. Runs of set bits are counted in di and filled as one rectangle when a
				// clear bit arrives. For bits 0110011, the loop skips one light module, draws 2
				// dark plus one light, skips one more light, and the check after the loop draws
				// the last 2, covering 7 modules.
				for (seg = 0; seg < 7; seg++)
				{
					if ((codeA[d, dib] & (cb >> seg)) != 0)
					{
						di++;
					}
					else
					{
						if (di != 0)
						{
							// Digit bars are dotW high, which is shorter than the guards by the
							// padding.
							gf.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(sumW, 0, width[0] * di, dotW));

							sumW = sumW + width[0] * di;
							di = 0;
							sumW = sumW + width[0];
						}
						else
						{
							sumW = sumW + width[0];
						}
					}
				}
				// A run that reaches the seventh bit is only closed here.
				if (di != 0)
				{
					gf.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(sumW, 0, width[0] * di, dotW));
					sumW = sumW + width[0] * di;
				}
			}

			// 12 + 6 × 28 = 180.
			totalBarWidth[1] = sumW;
			{

				float adWidth = width[0];

				// parity bars
				for (int i = 0; i < 5; i++)
				{
					int dots = 0;
					if (i % 2 != 0)
					{
						// 1つの長方形を塗りつぶす
						gf.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(sumW, 0, adWidth, dotW + decPaddingWidth));
					}
					sumW = sumW + adWidth;
				}
				totalBarWidth[2] = sumW;
			}

			// right below bars
			for (int x = 0; x < left.Length; x++)
			{
				//JANコード上の数字標準出力
				if (pTw == true && pKintou == false)
					sumbufs[bufn++] = sumW;

				int dib = int.Parse(left.Substring(x, 1));
				int seg;
				int cb = 0x40;
				int di;
				di = 0;

				for (seg = 0; seg < 7; seg++)
				{
					if ((codeC[dib] & (cb >> seg)) != 0)
					{
						di++;
					}
					else
					{
						if (di != 0)
						{
							gf.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(sumW, 0, width[0] * di, dotW));

							sumW = sumW + width[0] * di;
							di = 0;
							sumW = sumW + width[0];
						}
						else
						{
							sumW = sumW + width[0];
						}
					}
				}
				if (di != 0)
				{
					gf.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(sumW, 0, width[0] * di, dotW));

					sumW = sumW + width[0] * di;
				}
			}

			// 200 + 168 = 368. The end guard adds 12 more, bringing sumW back to 380.
			totalBarWidth[3] = sumW;

			{

				float adWidth = width[0];

				// lhs bars
				for (int i = 0; i < 3; i++)
				{
					int dots = 0;
					if (i % 2 == 0)
					{
						// 1つの長方形を塗りつぶす
						gf.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(sumW, 0, adWidth + dots, dotW + decPaddingWidth));
					}
					sumW = sumW + adWidth;
				}
			}

			if (pKintou == false)
			{
				// 数字をバーコードのガード内に出力します。
				decPaddingWidth = cm.CmTo(pG, 0.2F);
			}
			else
			{
				decPaddingWidth = 0;
			}

			// The recording Graphics is disposed before the metafile is played, so the records are
			// complete.
			gf.Dispose();

			// Stretches the 380-wide metafile, padding included, into pWidth by pHeight. Metafile
			// x values map to target x by the factor pWidth / sumW.
			pG.DrawImage(wmf, pX, pY, pWidth, pHeight);
			wmf.Dispose();
			gf = null;
			wmf = null;

			// dotW now holds pHeight rounded to an integer, so pHeight / dotW in the text
			// positions stays close to 1.
			dotW = Convert.ToInt32(pHeight);

			//JANコード上の数字標準出力
			if (pTw == true)
			{
				if (pKintou == false)
				{
					//ガード内に収める
					totalBarWidth[0] += 4;
					totalBarWidth[3] -= 4;

					// The leading digit is placed TEXTMARGIN_X left of pX, offsetting the
					// rightward shift made for image canvases. Its top is CmTo(pG, 0.21F) above
					// the bottom, so it sits inside the bar area.
					pG.DrawString(code.Substring(0, 1), pFont, System.Drawing.Brushes.Black, pX - cm.CmTo(pG, TEXTMARGIN_X), pY + (dotW - cm.CmTo(pG, 0.21F)) * pHeight / dotW);

					// Digit pitch is the half's span mapped to target units, minus one font size
					// and CmTo(pG, 0.1F), split into 4.9 steps for six digits. With pWidth equal
					// to 380, the span is 180 - 16 = 164 before those subtractions.
					float fixWidth = ((totalBarWidth[1] - totalBarWidth[0]) * (pWidth / sumW) - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1F)) / 4.9F;
					for (int i = 0; i < 6; i++)
					{
						pG.DrawString(code.Substring(i + 1, 1), pFont, System.Drawing.Brushes.Black, pX + totalBarWidth[0] * (pWidth / sumW) + i * fixWidth, pY + (dotW - cm.CmTo(pG, 0.21F)) * pHeight / dotW);
					}

					// Same pitch rule for the second half, measured from 200 to 364.
					fixWidth = ((totalBarWidth[3] - totalBarWidth[2]) * (pWidth / sumW) - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1F)) / 4.9F;
					for (int i = 0; i < 6; i++)
					{
						pG.DrawString(code.Substring(i + 7, 1), pFont, System.Drawing.Brushes.Black, pX + totalBarWidth[2] * (pWidth / sumW) + i * fixWidth, pY + (dotW - cm.CmTo(pG, 0.21F)) * pHeight / dotW);
					}
				}
				else
				{
					// ガードの外に配置
					float fixWidth = (pWidth - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1F)) / (code.Length - 1);
					for (int i = 0; i < code.Length; i++)
					{
						pG.DrawString(code.Substring(i, 1), pFont, System.Drawing.Brushes.Black, pX + i * fixWidth + cm.CmTo(pG, 0.05F), pY + (dotW + cm.CmTo(pG, 0.01F)) * pHeight / dotW);
					}
				}
			}

			// ライセンス警告
			if (cm.oldLicense)
				pG.DrawString("OLD LICENSE", new System.Drawing.Font("Times New Roman", 12, System.Drawing.FontStyle.Bold), System.Drawing.Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14));
			else if (!cm.Seihin)
				pG.DrawString("SAMPLE", new System.Drawing.Font("Times New Roman", 12, System.Drawing.FontStyle.Bold), System.Drawing.Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14));

			// Restores the saved transform after the red license text, which goes 14 points above
			// the bottom-left corner. OLD LICENSE takes priority over SAMPLE.
			pG.Transform = oldMatrix;

			//
			// 画像ファイル出力の場合
			//
			if (pImgFilePath != null)
			{
				// Saves the canvas, disposes it and its graphics, and points pG back at the
				// caller's graphics.
				img.Save(pImgFilePath, _imgFormat);
				pG.Dispose();
				img.Dispose();
				pG = refG;
			}
		}

		public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
		{
			DrawDelicate(code, x, y, minLineWidth, height, null);
		}

		/// <summary>
		/// Same setup as Draw, except the third argument is the module width kept in pMinLineWidth.
		/// No target width is stored, so the result is as wide as 95 modules plus the adjustments.
		/// </summary>
		public void DrawDelicate(string code, float x, float y, float minLineWidth, float height, string imgFilePath)
		{
			Common oldCm = null;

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
				oldCm = (Common)cm.Clone();
				if (cm.dpi == 0)
				{
					cm.dpi = 600;
				}

				pX = 0;
				pY = 0;
			}

			// Drawing happens with the fields just set; cm is restored only after it returns.
			pDrawDelicate();

			if (pImgFilePath != null)
			{
				cm = oldCm;
			}
		}

		// 精密印刷
		void pDrawDelicate()
		{

            // Draws the bars directly on pG, advancing sumW from pX by module widths; nothing is
            // stretched to a target width. Either license flag stops drawing first.
            if (cm.flgDateOut)
                throw new Exception("試用期間が終了しています。");
            if (cm.flgStopLicense)
                throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");

			// コードの整理 pCode-->code
			string code;	//バーコード化するデータ
			// As in pDraw, this call can change pFont and pHeight before layout.
			code = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);

			//
			// 画像ファイル出力の場合
			//
			System.Drawing.Bitmap img = null;
			System.Drawing.Graphics refG = null;
			if (cm.IsNumeric(code) == false)
			{
				//非数字エラー
				throw new errJAN13BadChar();
			}

			// チェックデジットをチェック、合わなければ停止
			CheckDigit checkDigit = new CheckDigit();

			// Same length and check-digit rules as pDraw.
			switch (code.Length)
			{
				case 13:
					// チェックデジットをチェック
					if (code.Substring(12, 1) != checkDigit.Modulus10W3(code.Substring(0, 12)))
					{
						throw new errJAN13CheckDigit();
					}
					break;
				case 12:
					// チェックデジットの算出
					code += checkDigit.Modulus10W3(code.Substring(0, 12));
					break;
				default:
					// 桁数エラー
					throw new errJAN13BadLen();
			}

			if (pImgFilePath != null)
			{
				refG = pG;
				// pHeight goes through ToPixel with _unit. The canvas starts 262144 pixels wide
				// and is cropped to the drawn width when saved.
				pHeight = cm.ToPixel(_unit, pHeight);
				pG = cm.GetCanvasAndGraphics(262144, ref pHeight, System.Drawing.GraphicsUnit.Pixel, cm.dpi, pTw, pFont, _imgFormat, ref img);
				// Room for the leading digit is added only when that digit is actually drawn, that
				// is with pTw true and pKintou false.
				if (pTw == true && pKintou == false)
				{
					// 先頭の数字の分だけ描画位置を右にずらしておく
					pX += cm.CmTo(pG, TEXTMARGIN_X);
				}
			}

			System.Drawing.Drawing2D.Matrix oldMatrix = pG.Transform;
			System.Drawing.Drawing2D.Matrix _matrix = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
			pG.Transform = _matrix;
			_matrix.Dispose();

			//
			// バーコードの印刷
			//
			pG.ScaleTransform(_scale, _scale);

			int codeDigit = int.Parse(code.Substring(0, 1));
			string right = code.Substring(1, 6);
			string left = code.Substring(7, 6);

			// http://www.gs1japan.jp/solution/code/jan/166_standard.pdf
			// 118 ガード・キャラクター間記号
			int[] sequence = { 0, 11, 13, 14, 19, 25, 28, 21, 22, 26 };
			// 119 7セグメントで表したセットA及びセットB
			// 0 セグメント(A-1, B-1)
			// 1 セグメント(A-2, B-2)
			// 2 セグメント(A-3, B-3)
			// 3 セグメント(A-4, B-4)
			// 4 セグメント(A-5, B-5)
			// 5 セグメント(A-6, B-6)
			// 6 セグメント(A-7, B-7)
			int[,] codeA = {
							{13, 25, 19, 61, 35, 49, 47, 59, 55, 11},
							{39, 51, 27, 33, 29, 57, 05, 17, 09, 23},
						   };
			// 120 パリティ
			int[] codeC = { 114, 102, 108, 66, 92, 78, 80, 68, 72, 116 };

			// width[0] and width[2] are the dark and light module widths, each with its adjustment
			// added; width[1] and width[3] are 2.5 modules. For example, pMinLineWidth 2 with no
			// adjustments gives {2, 5, 2, 5}.
			float[] width = { pMinLineWidth + KuroBarChousei, pMinLineWidth * 2.5F + KuroBarChousei, pMinLineWidth + ShiroBarChousei, pMinLineWidth * 2.5F + ShiroBarChousei };

			// A module width with a nonzero remainder mod 2 uses 3 times instead, so pMinLineWidth
			// 3 gives {3, 9, 3, 9}.
			if ((pMinLineWidth % 2) != 0)
			{
				width[1] = pMinLineWidth * 3 + KuroBarChousei;
				width[3] = pMinLineWidth * 3 + ShiroBarChousei;
			}

			// sumW is an absolute x on pG, starting at pX.
			float sumW = pX;

			float altoFactorW;
			// Guard bars reach CmTo(pG, 0.15F) further down when digits sit between them.
			if (pKintou == false)
			{
				altoFactorW = cm.CmTo(pG, 0.15F);
			}
			else
			{
				altoFactorW = 0;
			}

			if (pTw == true && pKintou == false)
			{
				// JANコード上の数字標準出力
				pG.DrawString(codeDigit.ToString(), pFont, System.Drawing.Brushes.Black, sumW - cm.CmTo(pG, TEXTMARGIN_X), pY + pHeight + cm.CmTo(pG, 0.01F));
			}

			// adWidth stays 0, so dark modules take width[0] and light modules take width[2].
			int adWidth = 0;
			// 0(right)
			for (int i = 0; i < 3; i++)
			{
				int dots = 0;
				if (i % 2 == 0)
				{
					// 1つの長方形を塗りつぶす
					pG.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(sumW, pY, width[adWidth] + dots, pHeight + altoFactorW));
					// Dark and light modules can differ in width, so the two branches advance by
					// different amounts.
					sumW += (width[adWidth] + dots);
				}
				else
				{
					sumW += width[adWidth + 2];
				}
			}

			//
			//
			int codeB = 0x20;// 0b100000;
			for (int x = 0; x < right.Length; x++)
			{
				if (pTw == true && pKintou == false)
				{
					// JANコード上の数字標準出力
					pG.DrawString(right.Substring(x, 1), pFont, System.Drawing.Brushes.Black, sumW, pY + pHeight + cm.CmTo(pG, 0.01F));
				}
				int d = 0;
				if ((sequence[codeDigit] & (codeB >> x)) != 0)
					d = 1;
				int dib = int.Parse(right.Substring(x, 1));
				int cb = 0x40;// 0b1000000;
				int di = 0;

				// Same run walk as in pDraw, except a closed run advances by di dark widths plus
				// one light width.
				for (int seg = 0; seg < 7; seg++)
				{
					if ((codeA[d, dib] & (cb >> seg)) != 0)
					{
						di++;
					}
					else
					{
						if (di != 0)
						{
							pG.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(sumW, pY, width[adWidth] * di, pHeight));
							sumW += width[adWidth] * di + width[adWidth + 2];
							di = 0;
						}
						else
						{
							sumW += width[adWidth + 2];
						}
					}
				}
				// A run ending on the last bit is drawn here.
				if (di != 0)
				{
					pG.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(sumW, pY, width[adWidth] * di, pHeight));
					sumW += width[adWidth] * di;
				}
			}

			adWidth = 0;
			// Centre guard: dark at odd indices, with the guard extension.
			for (int i = 0; i < 5; i++)
			{
				int dots = 0;
				if (i % 2 != 0)
				{
					// 1つの長方形を塗りつぶす
					pG.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(sumW, pY, width[adWidth] + dots, pHeight + altoFactorW));
					sumW += width[adWidth] + dots;
				}
				else
				{
					sumW += width[adWidth + 2];
				}
			}

			// The second half uses codeC only, with the same run walk.
			for (int x = 0; x < left.Length; x++)
			{
				if (pTw == true && pKintou == false)
				{
					// JANコード上の数字標準出力
					pG.DrawString(left.Substring(x, 1), pFont, System.Drawing.Brushes.Black, sumW, pY + pHeight + cm.CmTo(pG, 0.01F));
				}
				int dib = int.Parse(left.Substring(x, 1));
				int cb = 0x40;// 0b1000000;
				int di = 0;

				for (int seg = 0; seg < 7; seg++)
				{
					if ((codeC[dib] & (cb >> seg)) != 0)
					{
						di++;
					}
					else
					{
						if (di != 0)
						{
							pG.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(sumW, pY, width[adWidth] * di, pHeight));
							sumW += width[adWidth] * di + width[adWidth + 2];
							di = 0;
						}
						else
						{
							sumW += width[adWidth + 2];
						}
					}
				}
				if (di != 0)
				{
					pG.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(sumW, pY, width[adWidth] * di, pHeight));
					sumW += width[adWidth] * di;
				}
			}

			adWidth = 0;
			// End guard: dark, light, dark.
			for (int i = 0; i < 3; i++)
			{
				int dots = 0;
				if (i % 2 == 0)
				{
					// 1つの長方形を塗りつぶす
					pG.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(sumW, pY, width[adWidth] + dots, pHeight + altoFactorW));
					sumW += width[adWidth] + dots;
				}
				else
				{
					sumW += width[adWidth + 2];
				}
			}

			// sumW - pX is the drawn width including every adjustment. The 13 digits share it in
			// 12 steps.
			if (pTw == true && pKintou == true)
			{
				// JANコード上の数字標準出力
				float fixWidth = (sumW - pX - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1F)) / (code.Length - 1);
				for (int i = 0; i < code.Length; i++)
				{
					pG.DrawString(code.Substring(i, 1), pFont, System.Drawing.Brushes.Black, pX + i * fixWidth + cm.CmTo(pG, 0.05F), pY + pHeight + cm.CmTo(pG, 0.01F));
				}
			}

			// ライセンス警告
			if (cm.oldLicense)
				pG.DrawString("OLD LICENSE", new System.Drawing.Font("Times New Roman", 12, System.Drawing.FontStyle.Bold), System.Drawing.Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14));
			else if (!cm.Seihin)
				pG.DrawString("SAMPLE", new System.Drawing.Font("Times New Roman", 12, System.Drawing.FontStyle.Bold), System.Drawing.Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14));

			pG.Transform = oldMatrix;

			//
			// 画像ファイル出力の場合
			//
			if (pImgFilePath != null)
			{
				// In image mode sumW is the drawn width from the canvas origin. The fraction is
				// dropped, so a partial last pixel is cut off.
				System.Drawing.Rectangle grect = new System.Drawing.Rectangle(0, 0, (int)sumW, img.Height);
				// Copies only the drawn part of the wide canvas before saving.
				System.Drawing.Bitmap gbmp = img.Clone(grect, img.PixelFormat);

				gbmp.Save(pImgFilePath, _imgFormat);
				pG.Dispose();
				img.Dispose();
				gbmp.Dispose();
				pG = refG;
			}
		}

		public void DrawDirect(string code, float x, float y, float width, float height)
		{
			DrawDirect(code, x, y, width, height, null);
		}

		/// <summary>
		/// Fits the barcode into width using a whole-number module width. Outside image mode,
		/// coordinates go through ToPixel under pG's page unit and pG switches to Pixel for the
		/// call; the old unit is put back on the early return and after drawing.
		/// </summary>
		public void DrawDirect(string code, float x, float y, float width, float height, string imgFilePath)
		{
			Common oldCm = null;
			System.Drawing.GraphicsUnit oldUnit = System.Drawing.GraphicsUnit.Pixel;

			pImgFilePath = _imgFilePath;

			if (imgFilePath != null)
			{
				pImgFilePath = imgFilePath;
			}

			if (pImgFilePath != null)
			{
				oldCm = (Common)cm.Clone();
				if (cm.dpi == 0)
				{
					cm.dpi = 600;
				}

				pX = 0;
				pY = 0;
				// In image mode, width and height stay in the caller's units and are handed by ref
				// to GetCanvasAndGraphics.
				pHeight = height;
				pWidth = width;
			}
			else
			{
				oldUnit = pG.PageUnit;
				pX = cm.ToPixel(pG, x);
				pY = cm.ToPixel(pG, y);
				pHeight = cm.ToPixel(pG, height);
				pWidth = cm.ToPixel(pG, width);
				pG.PageUnit = System.Drawing.GraphicsUnit.Pixel;
			}

			pCode = code;
			// Starting value; the measuring pass replaces it.
			pMinLineWidth = 1;
			// An empty code draws nothing, and the page unit is restored before returning.
			if (pCode == "")
			{
				if (pImgFilePath == null)
				{
					pG.PageUnit = oldUnit;
				}
				return;
			}
			pDrawDirect();

			if (pImgFilePath != null)
			{
				cm = oldCm;
			}
			else
			{
				pG.PageUnit = oldUnit;
			}
		}

		void pDrawDirect()
		{

            // Either license flag stops the call before any canvas is made.
            if (cm.flgDateOut)
                throw new Exception("試用期間が終了しています。");
            if (cm.flgStopLicense)
                throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");

			// コードの整理 pCode-->code
			string code;	//バーコード化するデータ
			// As in the other drawing paths, pFont and pHeight may change here.
			code = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);

			//
			// 画像ファイル出力の場合
			//
			System.Drawing.Bitmap img = null;
			System.Drawing.Graphics refG = null;

			if (cm.IsNumeric(code) == false)
			{
				//非数字エラー
				throw new errJAN13BadChar();
			}

			// チェックデジットをチェック、合わなければ停止
			CheckDigit checkDigit = new CheckDigit();

			// Same length and check-digit rules as pDraw.
			switch (code.Length)
			{
				case 13:
					// チェックデジットをチェック
					if (code.Substring(12, 1) != checkDigit.Modulus10W3(code.Substring(0, 12)))
					{
						throw new errJAN13CheckDigit();
					}
					break;
				case 12:
					// チェックデジットの算出
					code += checkDigit.Modulus10W3(code.Substring(0, 12));
					break;
				default:
					// 桁数エラー
					throw new errJAN13BadLen();
			}

			if (pImgFilePath != null)
			{
				refG = pG;
				// In image mode the canvas is sized from pWidth and pHeight in _unit, and refG
				// keeps the caller's graphics.
				pG = cm.GetCanvasAndGraphics(ref pWidth, ref pHeight, _unit, cm.dpi, pTw, pFont, _imgFormat, ref img);
			}

			// The transform is saved now and restored after both passes.
			System.Drawing.Drawing2D.Matrix oldMatrix = pG.Transform;
			System.Drawing.Drawing2D.Matrix _matrix = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
			pG.Transform = _matrix;
			_matrix.Dispose();

			//
			// バーコードの印刷
			//
			pG.ScaleTransform(_scale, _scale);

			int codeDigit = int.Parse(code.Substring(0, 1));
			string right = code.Substring(1, 6);
			string left = code.Substring(7, 6);

			// http://www.gs1japan.jp/solution/code/jan/166_standard.pdf
			// 118 ガード・キャラクター間記号
			int[] sequence = { 0, 11, 13, 14, 19, 25, 28, 21, 22, 26 };
			// 119 7セグメントで表したセットA及びセットB
			// 0 セグメント(A-1, B-1)
			// 1 セグメント(A-2, B-2)
			// 2 セグメント(A-3, B-3)
			// 3 セグメント(A-4, B-4)
			// 4 セグメント(A-5, B-5)
			// 5 セグメント(A-6, B-6)
			// 6 セグメント(A-7, B-7)
			int[,] codeA = {
							{13, 25, 19, 61, 35, 49, 47, 59, 55, 11},
							{39, 51, 27, 33, 29, 57, 05, 17, 09, 23},
						   };
			// 120 パリティ
			int[] codeC = { 114, 102, 108, 66, 92, 78, 80, 68, 72, 116 };

			// These widths are replaced at the start of each pass below.
			float[] width = { pMinLineWidth + KuroBarChousei, pMinLineWidth * 2.5F + KuroBarChousei, pMinLineWidth + ShiroBarChousei, pMinLineWidth * 2.5F + ShiroBarChousei };

			if ((pMinLineWidth % 2) != 0)
			{
				width[1] = pMinLineWidth * 3 + KuroBarChousei;
				width[3] = pMinLineWidth * 3 + ShiroBarChousei;
			}

			float altoFactorW;
			if (pKintou == false)
			{
				altoFactorW = cm.CmTo(pG, 0.15F);
			}
			else
			{
				altoFactorW = 0;
			}


			//二重に描画処理を行い、１回目で線の太さを取得
			for (int adPass = 0; adPass < 2; adPass++)
			{
				if (adPass == 0)
				{
					// Pass 0 uses a module of 1, so totalDotX ends up as the module count, 95.
					width[0] = 1;
					width[2] = 1;
					width[1] = 2.5F;
					width[3] = 2.5F;

					if ((pMinLineWidth % 2) != 0)
					{
						width[1] = 3;
						width[3] = 3;
					}
				}
				else
				{
					// Pass 1 uses the fitted module width plus each adjustment.
					width[0] = pMinLineWidth + KuroBarChousei;
					width[1] = pMinLineWidth * 2.5F + KuroBarChousei;
					width[2] = pMinLineWidth + ShiroBarChousei;
					width[3] = pMinLineWidth * 2.5F + ShiroBarChousei;

					if ((pMinLineWidth % 2) != 0)
					{
						width[1] = pMinLineWidth * 3 + KuroBarChousei;
						width[3] = pMinLineWidth * 3 + ShiroBarChousei;
					}
				}
				// totalDotX is relative to pX and restarts at 0 in each pass.
				float totalDotX = 0;
				// black counts dark modules and white counts light ones, including those inside
				// runs, so together they total 95.
				int black = 0, white = 0;

				if (adPass > 0 && pTw == true && pKintou == false)
				{
					pG.DrawString(codeDigit.ToString(), pFont, System.Drawing.Brushes.Black, pX + totalDotX - cm.CmTo(pG, TEXTMARGIN_X), pY + pHeight + cm.CmTo(pG, 0.01F));
				}
				int adWidth = 0;
				// 0(right)
				for (int i = 0; i < 3; i++)
				{
					int dots = 0;
					if (i % 2 == 0)
					{
						// 1つの長方形を塗りつぶす
						if (adPass > 0)
						{
							pG.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(pX + totalDotX, pY, width[adWidth] + dots, pHeight + altoFactorW));
						}
						totalDotX += (width[adWidth] + dots);
						black++;
					}
					else
					{
						totalDotX += width[adWidth + 2];
						white++;
					}
				}

				//
				//
				int codeB = 0x20;// 0b100000;
				for (int x = 0; x < right.Length; x++)
				{
					if (adPass > 0 && pTw == true && pKintou == false)
					{
						pG.DrawString(right.Substring(x, 1), pFont, System.Drawing.Brushes.Black, pX + totalDotX, pY + pHeight + cm.CmTo(pG, 0.01F));
					}
					int d = 0;
					if ((sequence[codeDigit] & (codeB >> x)) != 0)
						d = 1;
					int dib = int.Parse(right.Substring(x, 1));
					int cb = 0x40;// 0b1000000;
					int di = 0;

					for (int seg = 0; seg < 7; seg++)
					{
						if ((codeA[d, dib] & (cb >> seg)) != 0)
						{
							di++;
						}
						else
						{
							if (di != 0)
							{
								if (adPass > 0)
								{
									pG.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(pX + totalDotX, pY, width[adWidth] * di, pHeight));
								}
								// A closed run adds di to black and its following light module to
								// white.
								totalDotX += width[adWidth] * di + width[adWidth + 2];
								black += di;
								di = 0;
								white++;
							}
							else
							{
								totalDotX += width[adWidth + 2];
								white++;
							}
						}
					}
					if (di != 0)
					{
						if (adPass > 0)
						{
							pG.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(pX + totalDotX, pY, width[adWidth] * di, pHeight));
						}
						totalDotX += width[adWidth] * di;
						black += di;
					}
				}

				adWidth = 0;
				for (int i = 0; i < 5; i++)
				{
					int dots = 0;
					if (i % 2 != 0)
					{
						// 1つの長方形を塗りつぶす
						if (adPass > 0)
						{
							pG.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(pX + totalDotX, pY, width[adWidth] + dots, pHeight + altoFactorW));
						}
						totalDotX += width[adWidth] + dots;
						black++;
					}
					else
					{
						totalDotX += width[adWidth + 2];
						white++;
					}
				}

				for (int x = 0; x < left.Length; x++)
				{
					if (adPass > 0 && pTw == true && pKintou == false)
					{
						pG.DrawString(left.Substring(x, 1), pFont, System.Drawing.Brushes.Black, pX + totalDotX, pY + pHeight + cm.CmTo(pG, 0.01F));
					}
					int dib = int.Parse(left.Substring(x, 1));
					int cb = 0x40;// 0b1000000;
					int di = 0;

					for (int seg = 0; seg < 7; seg++)
					{
						if ((codeC[dib] & (cb >> seg)) != 0)
						{
							di++;
						}
						else
						{
							if (di != 0)
							{
								if (adPass > 0)
								{
									pG.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(pX + totalDotX, pY, width[adWidth] * di, pHeight));
								}
								totalDotX += width[adWidth] * di + width[adWidth + 2];
								black += di;
								di = 0;
								white++;
							}
							else
							{
								totalDotX += width[adWidth + 2];
								white++;
							}
						}
					}
					if (di != 0)
					{
						if (adPass > 0)
						{
							pG.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(pX + totalDotX, pY, width[adWidth] * di, pHeight));
						}
						totalDotX += width[adWidth] * di;
						black += di;
					}
				}

				adWidth = 0;
				for (int i = 0; i < 3; i++)
				{
					int dots = 0;
					if (i % 2 == 0)
					{
						// 1つの長方形を塗りつぶす
						if (adPass > 0)
						{
							pG.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(pX + totalDotX, pY, width[adWidth] + dots, pHeight + altoFactorW));
						}
						totalDotX += width[adWidth] + dots;
						black++;
					}
					else
					{
						totalDotX += width[adWidth + 2];
						white++;
					}
				}

				// Evenly spaced digits use the whole drawn width, totalDotX, across 12 steps.
				if (adPass > 0 && pTw == true && pKintou == true)
				{
					float fixWidth = (totalDotX - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1F)) / (code.Length - 1);
					for (int i = 0; i < code.Length; i++)
					{
						pG.DrawString(code.Substring(i, 1), pFont, System.Drawing.Brushes.Black, pX + i * fixWidth + cm.CmTo(pG, 0.05F), pY + pHeight + cm.CmTo(pG, 0.01F));
					}
				}

				if (adPass == 0)
				{
					// The width left after the per-module adjustments is divided by 95 and
					// truncated. pWidth 400 with no adjustments gives 4.21, so 4; with
					// KuroBarChousei 1 and 30 dark modules, (400 - 30) / 95 = 3.89 gives 3. A
					// result of 0 is raised to 1.
					pMinLineWidth = (int)((pWidth - black * KuroBarChousei - white * ShiroBarChousei) / (totalDotX));
					if (pMinLineWidth == 0)
					{
						pMinLineWidth = 1;
					}
					if (pImgFilePath != null)
					{
						// 画像ファイル出力の場合 図形を一度破棄して作りなおす
						pG.Dispose();
						img.Dispose();
						// The pass-0 canvas was only a placeholder. It is replaced by one 95 ×
						// module width wide plus the per-module adjustments and room for the leading digit,
						// before anything is drawn.
						if (pTw == true && pKintou == false)
						{
							// pX becomes the leading-digit gap in pixels only when that digit is
							// drawn; otherwise it stays 0.
							pX = cm.CmTo(System.Drawing.GraphicsUnit.Pixel, TEXTMARGIN_X);
						}
						// Module 4, no adjustments and pX 0 give 95 × 4 = 380 pixels.
						pWidth = (float)(totalDotX * pMinLineWidth) + black * KuroBarChousei + white * ShiroBarChousei + pX;
						pG = cm.GetCanvasAndGraphics(pWidth, pHeight, System.Drawing.GraphicsUnit.Pixel, cm.dpi, pTw, pFont, _imgFormat, ref img);
						// The new Graphics has no transform, so rotation and scale are applied
						// again before pass 1 draws.
						_matrix = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
						pG.Transform = _matrix;
						_matrix.Dispose();
						pG.ScaleTransform(_scale, _scale);
					}
				}
			}

			// ライセンス警告
			if (!cm.Seihin)
				pG.DrawString("SAMPLE", new System.Drawing.Font("Times New Roman", 12, System.Drawing.FontStyle.Bold), System.Drawing.Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14));

			// Restores the transform saved before the passes.
			pG.Transform = oldMatrix;

			//
			// 画像ファイル出力の場合
			//
			if (pImgFilePath != null)
			{
				// Saves the canvas, releases it, and returns pG to the caller's graphics.
				img.Save(pImgFilePath, _imgFormat);
				pG.Dispose();
				img.Dispose();
				pG = refG;
			}
		}

		public void WriteSVG(string code, float x, float y, float width, float height, string filePath)
		{
			// ＳＶＧの場合はミリで処理する
			pX = cm.ToCm(pG, x) * 10F;
			pY = cm.ToCm(pG, y) * 10F;
			pCode = code;
			pWidth = cm.ToCm(pG, width) * 10F;
			pHeight = cm.ToCm(pG, height) * 10F;
			// Overwritten by the measuring pass, which starts at 1.
			pMinLineWidth = 2;
			pFilePath = filePath;
			// An empty code returns before any file is opened.
			if (pCode == "")
			{
				return;
			}
			pWriteSVG();
		}

		void pWriteSVG()
		{
			// エクスポートファイルの拡張子補正
			if (pFilePath.Substring(pFilePath.Length - 5).ToLower() == ".svgz" || pFilePath.Substring(pFilePath.Length - 4).ToLower() == ".svg")
			{
			}
			else
			{
				// A path not ending in .svg or .svgz, compared case-insensitively, gets .svg
				// appended.
				pFilePath += ".svg";
			}

			// The writer opens before validation, so the file and its svg root exist even when the
			// code is rejected. Each error branch closes the writer before throwing.
			XmlTextWriter wr = new XmlTextWriter(pFilePath, Encoding.UTF8);
			wr.Formatting = Formatting.Indented;
			wr.WriteStartDocument();

			wr.WriteStartElement("svg");
			wr.WriteAttributeString("xmlns", "http://www.w3.org/2000/svg");
			wr.WriteAttributeString("xmlns:xlink", "http://www.w3.org/1999/xlink");

			// Unlike the drawing paths, the raw pCode is validated and encoded without
			// GetParaBarcodeOffice.
			if (cm.IsNumeric(pCode) == false)
			{
				//非数字エラー
				wr.Close();
				throw new errJAN13BadChar();
			}

			//チェックデジットの確認
			string code;
			CheckDigit checkDigit = new CheckDigit();

			switch (pCode.Length)
			{
				case 13:
					// チェックデジットをチェック
					if (pCode.Substring(12, 1) != checkDigit.Modulus10W3(pCode.Substring(0, 12)))
					{
						wr.Close();
						throw new errJAN13CheckDigit();
					}
					code = pCode;
					break;
				case 12:
					// チェックデジットの算出
					code = pCode + checkDigit.Modulus10W3(pCode.Substring(0, 12));
					break;
				default:
					// 桁数エラー
					wr.Close();
					throw new errJAN13BadLen();
			}

			int codeDigit = int.Parse(code.Substring(0, 1));
			string right = code.Substring(1, 6);
			string left = code.Substring(7, 6);

			// http://www.gs1japan.jp/solution/code/jan/166_standard.pdf
			// 118 ガード・キャラクター間記号
			int[] sequence = { 0, 11, 13, 14, 19, 25, 28, 21, 22, 26 };
			// 119 7セグメントで表したセットA及びセットB
			// 0 セグメント(A-1, B-1)
			// 1 セグメント(A-2, B-2)
			// 2 セグメント(A-3, B-3)
			// 3 セグメント(A-4, B-4)
			// 4 セグメント(A-5, B-5)
			// 5 セグメント(A-6, B-6)
			// 6 セグメント(A-7, B-7)
			int[,] codeA = {
							{13, 25, 19, 61, 35, 49, 47, 59, 55, 11},
							{39, 51, 27, 33, 29, 57, 05, 17, 09, 23},
						   };
			// 120 パリティ
			int[] codeC = { 114, 102, 108, 66, 92, 78, 80, 68, 72, 116 };

			// These widths are recomputed at the start of each pass.
			float w1 = pMinLineWidth;
			float w2 = pMinLineWidth * 2.5F;

			if ((pMinLineWidth % 2) != 0)
			{
				w2 = pMinLineWidth * 3;
			}

			float[] width = { w1, w2 };

			float totalDotX = pX;

			float altoFactorW;
			if (pKintou == false)
			{
				// Guard bars extend 1.5 further, in the same mm units as the y values.
				altoFactorW = 1.5F;
			}
			else
			{
				altoFactorW = 0;
			}

			// Baseline below the bars: font size in points turned into mm, minus a size-based
			// allowance. Size 9 gives pY + pHeight + 0.04 + 3.175 - 0.576.
			float textY =
				pY +
				pHeight +
				0.04f +
				pFont.Size / 72f * 25.4f -
				pFont.Size * 0.032f * 2f;

			//二重に描画処理を行い、１回目で線の太さを取得
			for (int adPass = 0; adPass < 2; adPass++)
			{
				// Pass 0 measures with a module of 1; only pass 1 writes elements.
				if (adPass == 0)
				{
					pMinLineWidth = 1;
				}

				w1 = pMinLineWidth;
				w2 = pMinLineWidth * 2.5F;

				if ((pMinLineWidth % 2) != 0)
				{
					w2 = pMinLineWidth * 3;
				}

				width[0] = w1;
				width[1] = w2;

				// Module positions are relative and restart at 0 in each pass.
				totalDotX = 0;

				if (adPass > 0 && pTw == true && pKintou == false)
				{
					// JANコード上の数字標準出力
					wr.WriteStartElement("text");
					wr.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(textY) + "mm");
					// x is written in px, pX in mm times 96 / 25.4. The 11.34 px offset equals 3
					// mm at 96 per inch, matching TEXTMARGIN_X.
					wr.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX / 25.4 * 96 + totalDotX - 11.34f) + "px");
					wr.WriteAttributeString(PmSvgAttr.FontName.Name, pFont.FontFamily.GetName(1033 /*LANG_USER_DEFAULT*/));
					wr.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(pFont.Size) + "pt");
					if (pFont.Bold == true)
					{
						wr.WriteAttributeString(PmSvgAttr.Color.Name, "black");
						wr.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
					}
					else
					{
						wr.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
					}
					if (pFont.Italic == true)
					{
						wr.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
					}
					if (pFont.Strikeout == true && pFont.Underline == true)
					{
						wr.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
					}
					else if (pFont.Strikeout == true)
					{
						wr.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
					}
					else if (pFont.Underline == true)
					{
						wr.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
					}
					wr.WriteString(codeDigit.ToString());
					wr.WriteEndElement();
				}

				int adWidth = 0;
				// 0(right)
				for (int i = 0; i < 3; i++)
				{
					int dots = 0;
					if (adPass > 0 && i % 2 == 0)
					{
						// Each dark element is written as one 1px vertical line per pixel column,
						// so a width of 2 yields lines at x and x + 1.
						for (int ds = 0; ds < width[adWidth] + dots; ds++)
						{
							wr.WriteStartElement("line");
							wr.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString(pX / 25.4 * 96 + ds + totalDotX) + "px");
							wr.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
							wr.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString(pX / 25.4 * 96 + ds + totalDotX) + "px");
							wr.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight + altoFactorW) + "mm");
							wr.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							wr.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
							wr.WriteEndElement();
						}
					}
					totalDotX += (width[adWidth] + dots);
				}

				//
				//
				int codeB = 0x20;// 0b100000;
				for (int x = 0; x < right.Length; x++)
				{
					if (adPass > 0 && pTw == true && pKintou == false)
					{
						wr.WriteStartElement("text");
						wr.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(textY) + "mm");
						wr.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX / 25.4 * 96 + totalDotX) + "px");
						wr.WriteAttributeString(PmSvgAttr.FontName.Name, pFont.FontFamily.GetName(1033 /*LANG_USER_DEFAULT*/));
						wr.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(pFont.Size) + "pt");
						if (pFont.Bold == true)
						{
							wr.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							wr.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
						}
						else
						{
							wr.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
						}
						if (pFont.Italic == true)
						{
							wr.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
						}
						if (pFont.Strikeout == true && pFont.Underline == true)
						{
							wr.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
						}
						else if (pFont.Strikeout == true)
						{
							wr.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
						}
						else if (pFont.Underline == true)
						{
							wr.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
						}
						wr.WriteString(right.Substring(x, 1));
						wr.WriteEndElement();
					}
					int d = 0;
					if ((sequence[codeDigit] & (codeB >> x)) != 0)
						d = 1;
					int dib = int.Parse(right.Substring(x, 1));
					int cb = 0x40;// 0b1000000;

					// Every module is handled on its own, with no run merging. A set bit writes
					// width[0] lines, and every bit advances width[0].
					for (int seg = 0; seg < 7; seg++)
					{
						if ((codeA[d, dib] & (cb >> seg)) != 0)
						{
							if (adPass > 0)
							{
								for (int ds = 0; ds < width[0]; ds++)
								{
									wr.WriteStartElement("line");
									wr.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString(pX / 25.4 * 96 + ds + totalDotX) + "px");
									wr.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
									wr.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString(pX / 25.4 * 96 + ds + totalDotX) + "px");
									wr.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight) + "mm");
									wr.WriteAttributeString(PmSvgAttr.Color.Name, "black");
									wr.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
									wr.WriteEndElement();
								}
							}
						}
						totalDotX += width[0];
					}
				}

				adWidth = 0;

				// Centre guard: dark at odd indices, extended like the outer guards.
				for (int i = 0; i < 5; i++)
				{
					int dots = 0;
					if (adPass > 0 && i % 2 != 0)
					{
						for (int ds = 0; ds < width[adWidth]; ds++)
						{
							wr.WriteStartElement("line");
							wr.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString(pX / 25.4 * 96 + ds + totalDotX) + "px");
							wr.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
							wr.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString(pX / 25.4 * 96 + ds + totalDotX) + "px");
							wr.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight + altoFactorW) + "mm");
							wr.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							wr.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
							wr.WriteEndElement();
						}
					}
					totalDotX += width[adWidth];
				}

				// The second half reads codeC the same way.
				for (int x = 0; x < left.Length; x++)
				{
					if (adPass > 0 && pTw == true && pKintou == false)
					{
						wr.WriteStartElement("text");
						wr.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(textY) + "mm");
						wr.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX / 25.4 * 96 + totalDotX) + "px");
						wr.WriteAttributeString(PmSvgAttr.FontName.Name, pFont.FontFamily.GetName(1033 /*LANG_USER_DEFAULT*/));
						wr.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(pFont.Size) + "pt");
						if (pFont.Bold == true)
						{
							wr.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							wr.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
						}
						else
						{
							wr.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
						}
						if (pFont.Italic == true)
						{
							wr.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
						}
						if (pFont.Strikeout == true && pFont.Underline == true)
						{
							wr.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
						}
						else if (pFont.Strikeout == true)
						{
							wr.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
						}
						else if (pFont.Underline == true)
						{
							wr.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
						}
						wr.WriteString(left.Substring(x, 1));
						wr.WriteEndElement();
					}
					int dib = int.Parse(left.Substring(x, 1));
					int cb = 0x40;// 0b1000000;

					for (int seg = 0; seg < 7; seg++)
					{
						if ((codeC[dib] & (cb >> seg)) != 0)
						{
							if (adPass > 0)
							{
								for (int ds = 0; ds < width[0]; ds++)
								{
									wr.WriteStartElement("line");
									wr.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString(pX / 25.4 * 96 + ds + totalDotX) + "px");
									wr.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
									wr.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString(pX / 25.4 * 96 + ds + totalDotX) + "px");
									wr.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight) + "mm");
									wr.WriteAttributeString(PmSvgAttr.Color.Name, "black");
									wr.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
									wr.WriteEndElement();
								}
							}
						}
						totalDotX += width[0];
					}
				}

				adWidth = 0;
				for (int i = 0; i < 3; i++)
				{
					int dots = 0;
					if (adPass > 0 && i % 2 == 0)
					{
						for (int ds = 0; ds < width[adWidth] + dots; ds++)
						{
							wr.WriteStartElement("line");
							wr.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString(pX / 25.4 * 96 + ds + totalDotX) + "px");
							wr.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
							wr.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString(pX / 25.4 * 96 + ds + totalDotX) + "px");
							wr.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight + altoFactorW) + "mm");
							wr.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							wr.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
							wr.WriteEndElement();
						}
					}
					totalDotX += (width[adWidth] + dots);
				}

				if (adPass > 0 && pTw == true && pKintou == true)
				{
					// Text pitch for 13 digits is totalDotX less the font size in px (points × 96
					// / 72) and 3.78 px (1 mm), over 12 steps. Each digit starts 1.89 px (0.5 mm)
					// right of pX.
					float fixWidth = ((float)(totalDotX - pFont.SizeInPoints / 72f * 96f - 3.78f) / (code.Length - 1));
					for (int i = 0; i < code.Length; i++)
					{
						wr.WriteStartElement("text");
						wr.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(textY) + "mm");
						wr.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX / 25.4 * 96 + i * fixWidth + (float)(0.5 * 3.78)) + "px");
						wr.WriteAttributeString(PmSvgAttr.FontName.Name, pFont.FontFamily.GetName(1033 /*LANG_USER_DEFAULT*/));
						wr.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(pFont.Size) + "pt");
						if (pFont.Bold == true)
						{
							wr.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							wr.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
						}
						else
						{
							wr.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
						}
						if (pFont.Italic == true)
						{
							wr.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
						}
						if (pFont.Strikeout == true && pFont.Underline == true)
						{
							wr.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
						}
						else if (pFont.Strikeout == true)
						{
							wr.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
						}
						else if (pFont.Underline == true)
						{
							wr.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
						}
						wr.WriteString(code.Substring(i, 1));
						wr.WriteEndElement();
					}
				}

				if (adPass == 0)
				{
					// 印刷サイズ計算
					pMinLineWidth = (int)((pWidth / 25.4 * 96) / (totalDotX));
					if (pMinLineWidth == 0)
					{
						pMinLineWidth = 1;
					}
				}
			}

			// ライセンス警告
			if (!cm.Seihin)
			{
				// Without Seihin, a red SAMPLE text element is appended after the bars.
				System.Drawing.Font ft = new System.Drawing.Font("Times New Roman", 9);

				wr.WriteStartElement("text");
				wr.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(pY + 5) + "px");
				wr.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX) + "px");
				wr.WriteAttributeString(PmSvgAttr.FontName.Name, ft.FontFamily.GetName(1033 /*LANG_USER_DEFAULT*/));
				wr.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(ft.Size) + "pt");
				wr.WriteAttributeString(PmSvgAttr.PaintColor.Name, "RED");
				wr.WriteString("SAMPLE");
				wr.WriteEndElement();
			}

			// Closes the svg root, then the document, and flushes before the file is closed.
			wr.WriteEndElement();

			wr.WriteEndDocument();
			wr.Flush();
			wr.Close();
		}
	}
}
