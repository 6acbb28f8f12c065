/*
 * Renders a UPC-A symbol from an 11- or 12-digit string onto a caller's Graphics, into an image
 * file, or as an SVG file. Every path rejects non-numeric input, appends the check digit to 11
 * digits or verifies it on 12, and then walks the same 95-module layout: a 3-module guard, six
 * left digits from the codeL masks, a 5-module centre guard, six right digits from the codeR2
 * masks, and a closing 3-module guard. Draw renders at a fixed 4 units per module into a metafile
 * and stretches it to the requested box. DrawDelicate uses a module width given by the caller.
 * DrawDirect and WriteSVG first measure at one unit per module and then derive the module width
 * from the requested width. Each public method stores its arguments in the p-prefixed fields
 * before calling its private worker; for file output, cm is replaced afterwards by the object
 * cm.Clone() returned beforehand, and pG is swapped for an image canvas and then restored.
 */
using System;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
namespace Pelrira.BarCode
{
	/// <summary>
	/// 印刷可能なバーコードを生成する（UPC-A){最小バー幅2}
	/// </summary>
	internal class UPC_A : IBarCode
	{
		/// <summary>
		/// Drawing target. During file output it temporarily holds the canvas Graphics, and the
		/// caller's object is put back after saving. The image-file constructor does not assign it.
		/// </summary>
		private Graphics pG;
		/// <summary>
		/// Left edge for the current call. It is overwritten by every public draw method and forced
		/// to 0 when an image file is written.
		/// </summary>
		private float pX;
		private float pY;
		/// <summary>
		/// Passed by ref to cm.GetParaBarcodeOffice in the pixel paths, so a draw may replace the
		/// font held here.
		/// </summary>
		private Font pFont = new Font("Arial", 9);
		/// <summary>
		/// When true, the digits are spread evenly under the bars, the guard bars are not
		/// lengthened, and no left text margin is reserved.
		/// </summary>
		private bool pKintou = false;
		/// <summary>
		/// Width of one module. DrawDirect and WriteSVG overwrite it during their measuring pass,
		/// so its value after a call reflects the last computed width.
		/// </summary>
		private float pMinLineWidth = 2;
		private float pHeight;
		private float pWidth;
		private float pAngle;
		private String pCode = "";
		private bool pTw = true;
		private string pFilePath;
		/// <summary>
		/// Added to the width of every black module or black run module in DrawDelicate and
		/// DrawDirect. For example, with a module width of 2 and an adjustment of -0.5, each black
		/// module is 1.5 wide.
		/// </summary>
		private float pKuroBarChousei = 0;
		/// <summary>
		/// Added to every white module in DrawDelicate and DrawDirect, in the same way that
		/// pKuroBarChousei is added to black modules.
		/// </summary>
		private float pShiroBarChousei = 0;
		/// <summary>
		/// Applied through ScaleTransform only when a non-zero angle is set and output goes to pG,
		/// not to a file.
		/// </summary>
		private float _scale = 1;
		private Common cm = new Common();
		/// <summary>
		/// Default output path set by the image-file constructor. A non-null imgFilePath argument
		/// to a draw method takes precedence for that call only.
		/// </summary>
		private string _imgFilePath = null;
		/// <summary>
		/// Output path in effect for the current call. Null means the symbol is drawn straight onto
		/// pG.
		/// </summary>
		private string pImgFilePath;
		private System.Drawing.GraphicsUnit _unit = System.Drawing.GraphicsUnit.Pixel;
		private bool _imageWidthIncludeLeftChar = true;
		/// <summary>
		/// Horizontal text margin. It is used as the offset of the leading digit to the left of the
		/// bars and as the extra canvas margin in file output.
		/// </summary>
		private const float TEXTMARGIN_X = 0.3f;
		private System.Drawing.Imaging.ImageFormat _imgFormat = System.Drawing.Imaging.ImageFormat.Png;
		/// <summary>
		/// Read only by pDrawDirect.
		/// </summary>
		private bool pJustWidth = false;


		/// <summary>
		/// インスタンスの生成
		/// </summary>
		/// <param name="g">描画先のグラフィックス</param>
		public UPC_A(Graphics g)
		{
			// Drawing on a caller-owned Graphics leaves _imgFilePath null, so output goes to g
			// unless a call supplies a path.
			pG = g;
			cm = new Common();
			_imgFilePath = null;
			_imgFormat = ImageFormat.Png;
			_unit = GraphicsUnit.Pixel;
		}

		/// <summary>
		/// インスタンスの生成
		/// </summary>
		/// <param name="imgFilePath"></param>
		/// <param name="imgFormat"></param>
		public UPC_A(string imgFilePath, ImageFormat imgFormat)
		{
			// pG is not assigned here, so drawing relies on the stored image path or on a path
			// passed to the call. The dpi starts at 600.
			cm = new Common();
			cm.dpi = 600;
			_imgFilePath = imgFilePath;
			_imgFormat = imgFormat;
			_unit = GraphicsUnit.Pixel;
		}

		/// <summary>
		/// テキスト出力する／しない
		/// </summary>
		public bool TextWrite
		{
			get { return pTw; }
			set { pTw = value; }
		}

		/// <summary>
		/// JAN項目間の余白縮小／必要な余白確保
		/// </summary>
		public bool TextKintou
		{
			get { return pKintou; }
			set { pKintou = value; }
		}

		/// <summary>
		/// 表示テキストのフォントを指定／確認する
		/// </summary>
		public Font TextFont
		{
			get { return pFont; }
			set { pFont = value; }
		}

		/// <summary>
		/// バーコードの回転（描画方向）角度指定／確認
		/// </summary>
		public float RotateAngle
		{
			get { return pAngle; }
			set { pAngle = value; }
		}

		/// <summary>
		/// DrawDirectメソッドのみ
		/// </summary>
		public bool JustWidthInDrawDirect
		{
			// When true, DrawDirect keeps the fractional module width instead of truncating it,
			// and wide elements stay at 2.5 times the module width even for odd widths.
			get { return pJustWidth; }
			set { pJustWidth = value; }
		}

		/// <summary>
		/// 拡大縮小
		/// </summary>
		internal float DrawScale
		{
			get { return _scale; }
			set { _scale = value; }
		}

		/// <summary>
		/// 黒棒幅の調整 / precision of black width.
		/// EXP)　ドット数の+/-調整。mmの+/-調整。
		/// （aドットのバーにnドットの任意調整をすると、合計a+nのバーになる。）
		/// </summary>
		public float KuroBarChousei
		{
			get { return pKuroBarChousei; }
			set { pKuroBarChousei = value; }
		}

		/// <summary>
		/// 黒棒幅の調整 / precision of black width.
		/// EXP)　ドット数の+/-調整。mmの+/-調整。
		/// （aドットのバーにnドットの任意調整をすると、合計a+nのバーになる。）
		/// </summary>
		public float BlackBarAdjusterByDot
		{
			// Alias of KuroBarChousei; both read and write the same field.
			get { return pKuroBarChousei; }
			set { pKuroBarChousei = value; }
		}

		/// <summary>
		/// 白棒幅の調整 / precision of white width.
		/// EXP)　ドット数の+/-調整。mmの+/-調整。
		/// （aドットのバーにnドットの任意調整をすると、合計a+nのバーになる。）
		/// </summary>
		public float ShiroBarChousei
		{
			get { return pShiroBarChousei; }
			set { pShiroBarChousei = value; }
		}

		/// <summary>
		/// 白棒幅の調整 / precision of white width.
		/// EXP)　ドット数の+/-調整。mmの+/-調整。
		/// （aドットのバーにnドットの任意調整をすると、合計a+nのバーになる。）
		/// </summary>
		public float WhiteBarAdjusterByDot
		{
			// Alias of ShiroBarChousei; both read and write the same field.
			get { return pShiroBarChousei; }
			set { pShiroBarChousei = value; }
		}

		/// <summary>
		/// NEED: ImgFilePath set.
		/// 画像出力の画像サイズをPixel以外で入力する際に使用する。
		/// </summary>
		public System.Drawing.GraphicsUnit ImgDrawUnit
		{
			get { return _unit; }
			set { _unit = value; }
		}

		/// <summary>
		/// NEED: ImgFilePath set.<br />
		/// 画像出力の解像度設定
		/// </summary>
		public float ImgDpi
		{
			// Read and written through cm.dpi. For file output, a value of 0 is replaced by 600
			// only for the duration of one call.
			get { return cm.dpi; }
			set { cm.dpi = value; }
		}

		/// <summary>
		/// 下部項目を含めた出力画像全体の横幅に指定する時はtrue.<br />
		/// if this parameter is true, a image width include left char of drawing code.<br />
		/// </summary>
		public bool ImageWidthIncludeLeftChar
		{
			get { return _imageWidthIncludeLeftChar; }
			set { _imageWidthIncludeLeftChar = value; }
		}


		/// <summary>
		///  バーコードの印刷
		/// 　描画幅の縮小はされないため、幅はバーコードの幅以上を指定すること
		/// </summary>
		/// <param name="code">印字したい文字列</param>
		/// <param name="x">印字を開始する位置：着目したい部位の左端を指定すること</param>
		/// <param name="y">印字を開始する位置：Ｘと同様に着目したい部位の上端を指定すること</param>
		/// <param name="width">印字する幅:バーコードを囲んだ四角形の幅（白マージン込・文字あり時は文字も入る）</param>
		/// <param name="height">印字する高さ:バーコードを囲んだ四角形の高さ（白マージン込・文字あり時は文字も入る）</param>
		public void Draw(string code, float x, float y, float width, float height)
		{
			// Passing null keeps the path configured in the constructor, if any.
			Draw(code, x, y, width, height, null);
		}

		/// <summary>
		/// Fills the per-call fields and then hands over to pDraw. The symbol is stretched to
		/// width×height rather than sized by modules.
		/// </summary>
		public void Draw(string code, float x, float y, float width, float height, string imgFilePath)
		{

			Common cmTmp = null;

			this.pX = x;
			this.pY = y;
			this.pCode = code;
			this.pWidth = width;
			this.pHeight = height;

			// 画像ファイル出力変数名
			this.pImgFilePath = _imgFilePath;
			// A non-null argument overrides the constructor's path for this call only.
			if (imgFilePath != null)
			{
				this.pImgFilePath = imgFilePath;
			}

			// 出力ファイル指定
			if ((pImgFilePath != null))
			{
				// Snapshot taken before any cm state is changed for file output. It replaces cm at
				// the end, so the dpi fallback and RightMargin set during the draw do not persist.
				cmTmp = cm.Clone();

				// 解像度のチェック
				if ((cm.dpi == 0))
				{
					// Fallback resolution, used only while this call runs.
					cm.dpi = 600;
				}
				// Image output always starts at the canvas origin, so the caller's x and y are
				// ignored.
				pX = 0;
				pY = 0;
			}

			// 描画処理
			pDraw();

			// 終了処理
			if ((pImgFilePath != null))
			{
				// Puts back the snapshot taken before the draw.
				cm = cmTmp;
			}
		}

		/// <summary>
		/// Builds the bar pattern in a metafile at 4 units per module (95 modules, so 380 units
		/// wide), stretches it into pWidth×pHeight on pG, and then places the digits using the x[]
		/// boundaries scaled by pWidth/380.
		/// </summary>
		private void pDraw()
		{

			// ライセンスチェック
			if ((cm.flgDateOut))
			{
				// Drawing stops with an exception when either flag on cm is set.
				throw new Exception("試用期間が終了しています。");
			}
			if ((cm.flgStopLicense))
			{
				throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
			}


			// バーコードで表示できる文字にパラメータを変更・合わせる

			string codeR = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);

			// 画像出力処理用(local variable)
			System.Drawing.Bitmap pImg = null;

			// 数字確認
			if (!(cm.IsNumeric(codeR)))
			{
				// Non-digit characters are rejected before any length or check digit logic runs.
				throw (new errUPC_ABadChar());
			}

			// チェックデジット
			CheckDigit cd = new CheckDigit();
			// With 12 digits the last one must equal the value cd.Modulus10W3 returns for the
			// first 11. With 11 digits that value is appended, so codeR always has 12 characters
			// after this block.
			if (codeR.Length == 12)
			{
				if (codeR.Substring(11, 1) != cd.Modulus10W3(codeR.Substring(0, 11)))
				{
					throw (new errUPC_ACheckDigit());
				}
			}
			else if (codeR.Length == 11)
			{
				// On an 11-character string, Substring(0, 11) is the whole input.
				codeR += cd.Modulus10W3(codeR.Substring(0, 11));
			}
			else
			{
				// Any other length, including empty input, ends here.
				throw (new errUPC_ABadLen());
			}

			// グラフィックスオブジェクト保存
			System.Drawing.Graphics tmpGraphics = null;
			if ((pImgFilePath != null))
			{
				// Shifts the drawing right and records the same amount in cm.RightMargin, leaving
				// room for the leading digit, which is later drawn to the left of pX.
				if ((pKintou == false))
				{
					float rm = cm.CmTo(_unit, TEXTMARGIN_X);
					pX += rm;
					cm.RightMargin = rm;
				}
				// Caller's Graphics, restored after the image is saved.
				tmpGraphics = pG;
				// pX, pWidth and pHeight are passed by ref, so the canvas call may change the
				// values that the rest of this method uses.
				pG = cm.GetCanvasAndGraphics(ref pX, ref pWidth, ref pHeight, _unit, cm.dpi, pTw, pFont, _imgFormat, ref pImg);
			}

			// 画面にあわせる
			System.Drawing.Drawing2D.Matrix oldMatrix;
			// Restored at the end, so the rotation and scaling below do not leak into the caller's
			// Graphics.
			oldMatrix = pG.Transform;
			// Rotation is applied here only for on-screen output. For files, pAngle is handed to
			// Util.SaveRotateImage instead.
			if (pAngle != 0 & pImgFilePath == null)
			{
				System.Drawing.Drawing2D.Matrix rM;
				rM = cm.Rotate(pAngle, (float)(pX * _scale), (float)(pY * _scale), (float)(pHeight * _scale));
				pG.Transform = rM;
				// 不要になったので解放
				rM.Dispose();
				// The scaling is composed after the rotation matrix and only inside this branch,
				// so _scale has no effect when the angle is 0.
				pG.ScaleTransform(_scale, _scale);
			}

			// pHeight goes through cm.ToCm under the current page unit and then back through
			// cm.CmTo while PageUnit is Pixel, giving the height used for the metafile, whose
			// frame is in pixels. PageUnit is put back right after.
			float _heightToPixel = cm.ToCm(pG, pHeight);
			System.Drawing.GraphicsUnit pgu;
			pgu = pG.PageUnit;
			pG.PageUnit = System.Drawing.GraphicsUnit.Pixel;
			float _heightToPixel2 = cm.CmTo(pG, _heightToPixel);
			pG.PageUnit = pgu;

			// 前後文字の格納
			string strB = codeR.Substring(0, 6);
			string strA = codeR.Substring(6, 6);

			// コードデータ 定義
			int[] codeL = {13, 25, 19, 61, 35, 49, 47, 59, 55, 11};
			int[] codeR2 = {114, 102, 108, 66, 92, 78, 80, 68, 72, 116};

			// バー幅 定義
			float bHaba = (float)4; 
			float bHaba2 = (float)10;

			// Only bARatio[0] is read below, so every module in this path is 4 units wide.
			float[] bARatio = {bHaba, bHaba2};

			// Total pattern width: (3 + 6×7 + 5 + 6×7 + 3) modules × 4 = 95 × 4 = 380. It sizes
			// the metafile frame and later serves as the divisor that maps pattern units to output
			// units.
			float testX = 0;

			// バーコードの全幅
			for (int i1 = 0; i1 < 3; i1++)
			{
				testX += bARatio[0];
			}
			for (int i1 = 0; i1 < strB.Length; i1++)
			{
				for (int i2 = 0; i2 < 7; i2++)
				{
					testX += bARatio[0];
				}
			}
			for (int i1 = 0; i1 < 5; i1++)
			{
				testX += bARatio[0];
			}
			for (int i1 = 0; i1 < strA.Length; i1++)
			{
				for (int i2 = 0; i2 < 7; i2++)
				{
					testX += bARatio[0];
				}
			}
			for (int i1 = 0; i1 < 3; i1++)
			{
				testX += bARatio[0];
			}

			// メタファイルの生成
			System.Drawing.GraphicsUnit pgu2;
			// The page unit is switched to Pixel only while the HDC is taken and the metafile is
			// created, and is restored at 398.
			pgu2 = pG.PageUnit;
			pG.PageUnit = System.Drawing.GraphicsUnit.Pixel;
			float qx2;
			// Extra height that lets the guard bars reach below the data bars. It is 0 when digits
			// are spaced evenly.
			if (!(pKintou))
			{
				qx2 = cm.CmTo(pG, 0.2f);
			}
			else
			{
				qx2 = 0;
			}
			IntPtr hdc2;
			// The HDC must be released before pG is used again; GDI+ refuses calls on a Graphics
			// while its HDC is held.
			hdc2 = pG.GetHdc();
			System.Drawing.Image im2;
			// The metafile frame is the pattern size (380 × height plus the guard extension) in
			// pixels. It is backed by a MemoryStream, so nothing is written to disk.
			im2 = new System.Drawing.Imaging.Metafile(new System.IO.MemoryStream(), hdc2, new System.Drawing.RectangleF(0, 0, testX, (float)(_heightToPixel2 + qx2)), System.Drawing.Imaging.MetafileFrameUnit.Pixel);
			pG.ReleaseHdc(hdc2);

			System.Drawing.Graphics g2;
			g2 = System.Drawing.Graphics.FromImage(im2);
			g2.PageUnit = System.Drawing.GraphicsUnit.Pixel;

			pG.PageUnit = pgu2;

			// 各部の位置
			float[] x = new float[5];
			// Reused as the running pen position, from 0 up to 380.
			testX = 0;

			// 左ガードバー
			for (int i1 = 0; i1 < 3; i1++)
			{
				int bInxTmp = 0;
				// Even indices are black, giving black–white–black. The guard is drawn with the
				// extended height.
				if (i1 % 2 == 0)
				{
					g2.FillRectangle(Brushes.Black, new RectangleF(testX, 0, bARatio[bInxTmp], (float)(_heightToPixel2 + qx2)));
				}
				testX += bARatio[bInxTmp];

			}

			// x[0..4] record the pattern positions after the left guard, the left digits, the
			// centre guard, the right digits and the right guard; the text placement uses them.
			x[0] = testX;

			// Each digit's 7 bits are turned into runs: consecutive set bits accumulate in lCount
			// and are drawn as one rectangle when a clear bit ends the run. For bits 0,1,1,0,1,1,0
			// at 4 units per module: advance to 4, an 8-wide bar at 4, pen to 16, an 8-wide bar at
			// 16, pen to 28, exactly 7 modules.
			for (int i1 = 0; i1 < strB.Length; i1++)
			{
				int c = int.Parse(strB.Substring(i1, 1));
				int bit = 0x40;
				int lCount = 0;
				for (int j = 0; j < 7; j++)
				{
					if ((codeL[c] & (bit >> j)) != 0)
					{
						// 黒線の連続
						lCount += 1;
					}
					else if (lCount != 0)
					{
						// 黒線のあとの白線
						g2.FillRectangle(Brushes.Black, new RectangleF(testX, 0, bARatio[0] * lCount, _heightToPixel2));
						// Skips the run just drawn plus the clear module that ended it.
						testX += bARatio[0] * lCount + bARatio[0];
						lCount = 0;
					}
					else
					{
						testX += bARatio[0];
					}
				}
				// Flushes a run that reaches the digit's last bit, which has no clear bit after it
				// to trigger drawing.
				if (lCount != 0)
				{
					g2.FillRectangle(Brushes.Black, new RectangleF(testX, 0, bARatio[0] * lCount, _heightToPixel2));
					testX += bARatio[0] * lCount;
				}
			}

			x[1] = testX;

			// センターガードバー
			for (int i1 = 0; i1 < 5; i1++)
			{
				int bInxTmp = 0;

				// Odd indices are black, so the centre guard reads white–black–white–black–white.
				if (i1 % 2 != 0)
				{
					g2.FillRectangle(Brushes.Black, new RectangleF(testX, 0, bARatio[bInxTmp], (float)(_heightToPixel2 + qx2)));
				}
				testX += bARatio[bInxTmp];

			}

			x[2] = testX;

			// Same run logic as the left half, using the codeR2 masks.
			for (int i1 = 0; i1 < strA.Length; i1++)
			{
				int c = int.Parse(strA.Substring(i1, 1));
				int bit = 0x40;

				int lCount = 0;
				for (int j = 0; j < 7; j++)
				{
					if ((codeR2[c] & (bit >> j)) != 0)
					{
						// 黒線の連続
						lCount += 1;
					}
					else if (lCount != 0)
					{
						// 黒線のあとの白線
						g2.FillRectangle(Brushes.Black, new RectangleF(testX, 0, bARatio[0] * lCount, _heightToPixel2));
						testX += bARatio[0] * lCount + bARatio[0];
						lCount = 0;
					}
					else
					{
						testX += bARatio[0];
					}
				}
				if (lCount != 0)
				{
					g2.FillRectangle(Brushes.Black, new RectangleF(testX, 0, bARatio[0] * lCount, _heightToPixel2));
					testX += bARatio[0] * lCount;
				}
			}

			x[3] = testX;

			// 右ガードバー
			for (int i1 = 0; i1 < 3; i1++)
			{
				int bInxTmp = 0;
				// Same black–white–black layout as the left guard.
				if (i1 % 2 == 0)
				{
					g2.FillRectangle(Brushes.Black, new RectangleF(testX, 0, bARatio[bInxTmp], (float)(_heightToPixel2 + qx2)));
				}
				testX += bARatio[bInxTmp];

			}

			x[4] = testX;


			g2.Dispose();
			// Stretches the 380-unit pattern into pWidth×pHeight, which is why the text below
			// converts x[] positions by pWidth / testX.
			pG.DrawImage(im2, pX, pY, pWidth, pHeight);
			im2.Dispose();
			g2 = null;
			im2 = null;

			// After this, (_heightToPixel2 - offset) * pHeight / _heightToPixel2 is close to
			// pHeight - offset. For example, with pHeight 100 the digits sit the cm.CmTo(pG,
			// 0.16f) amount above the bottom of the box.
			_heightToPixel2 = System.Convert.ToInt32(pHeight);

			if (pTw == true)
			{
				if ((pKintou == false))
				{
					// 前後文字の格納
					x[0] = x[0] + 4;
					// Together with the preceding line, this moves both digit areas one module (4
					// units) inward from the guard bars.
					x[3] = x[3] - 4;
					// Leading digit, placed to the left of pX by the text margin, outside the
					// bars.
					pG.DrawString(strB.Substring(0, 1), pFont, Brushes.Black, pX - cm.CmTo(pG, TEXTMARGIN_X), pY + ((float)_heightToPixel2 - cm.CmTo(pG, 0.16f)) * pHeight / _heightToPixel2);
					// Step between the five left digits: the scaled width of the left data area,
					// minus one font size and a small gap, divided by 3.9.
					float markOne = ((x[1] - x[0]) * (pWidth / testX) - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / ((float)3.9);
					for (int n = 0; n < 5; ++n)
					{
						// Draws strB digits 2–6; the first was drawn separately at 530.
						pG.DrawString(strB.Substring(n + 1, 1), pFont, Brushes.Black, pX + x[0] * (pWidth / testX) + (float)(n * markOne), pY + ((float)_heightToPixel2 - cm.CmTo(pG, 0.16f)) * pHeight / _heightToPixel2);
					}
					// The right step is computed the same way from the right data area (x[2] to
					// x[3]).
					markOne = ((x[3] - x[2]) * (pWidth / testX) - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (float)3.9;
					for (int n = 0; n < 5; ++n)
					{
						pG.DrawString(codeR.Substring(n + 6, 1), pFont, Brushes.Black, pX + x[2] * (pWidth / testX) + (float)(n * markOne), pY + ((float)_heightToPixel2 - cm.CmTo(pG, 0.16f)) * pHeight / _heightToPixel2);
					}
					// The check digit goes to the right of the closing guard (x[4]), outside the
					// bars.
					pG.DrawString(codeR.Substring(11, 1), pFont, Brushes.Black, pX + x[4] * (pWidth / testX) + cm.CmTo(pG, 0.0375f), pY + ((float)_heightToPixel2 - cm.CmTo(pG, 0.16f)) * pHeight / _heightToPixel2);
				}
				else
				{
					// 均等配置
					float a = (pWidth - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (codeR.Length - 1);

					// Evenly spaced text: the width minus one font size and a gap, divided by 11
					// intervals, places all 12 digits starting near pX.
					for (int n = 0; n < codeR.Length; ++n)
					{
						pG.DrawString(codeR.Substring(n, 1), pFont, Brushes.Black,
										pX + n * a + cm.CmTo(pG, 0.05f), pY + ((float)_heightToPixel2 + cm.CmTo(pG, 0.01f)) * pHeight / _heightToPixel2);
					}
				}
			}

			// Called with a point near the lower-left corner, 14 points above the bottom of the
			// box.
			Util.DrawRedText(pG, pX, pY + pHeight - cm.PointTo(pG, 14));
			pG.Transform = oldMatrix;

			// save file
			if ((pImgFilePath != null))
			{
				// File output is rotated and written here, using the angle that was skipped for
				// the transform.
				Util.SaveRotateImage(pAngle, pImg, pImgFilePath, _imgFormat);
				// The canvas Graphics and bitmap are disposed before the caller's Graphics is
				// restored into pG.
				pG.Dispose();
				pImg.Dispose();
				pG = tmpGraphics;
			}
		}


		/// <summary>
		/// バーコードの印刷
		/// </summary>
		/// <param name="code">印字したい文字列</param>
		/// <param name="x">印字を開始する位置：着目したい部位の左端を指定すること</param>
		/// <param name="y">印字を開始する位置：Ｘと同様に着目したい部位の上端を指定すること</param>
		/// <param name="minLineWidth">単位幅（パラメータ∴単位コード幅°〜㎜）：
		///  バーコードボディ内の有効構成線の幅</param>
		/// <param name="height">印字する高さ:バーコードを囲んだ四角形の高さ（白マージン込・文字あり時は文字も入る）</param>
		public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
		{
			DrawDelicate(code, x, y, minLineWidth, height, null);
		}

		/// <summary>
		/// Like Draw, but width is not an input: the symbol is as wide as 95 modules of
		/// minLineWidth plus the per-module adjustments.
		/// </summary>
		public void DrawDelicate(string code, float x, float y, float minLineWidth, float height, string imgFilePath)
		{
			Common cmTmp = null;

			this.pX = x;
			this.pY = y;
			this.pCode = code;
			this.pMinLineWidth = minLineWidth;
			this.pHeight = height;

			// 画像ファイル出力変数名
			this.pImgFilePath = _imgFilePath;
			if (imgFilePath != null)
			{
				this.pImgFilePath = imgFilePath;
			}

			// 出力ファイル指定
			if ((pImgFilePath != null))
			{
				// Same snapshot and restore of cm as in Draw, so file-mode changes to cm do not
				// outlast the call.
				cmTmp = cm.Clone();

				// 解像度のチェック
				if ((cm.dpi == 0))
				{
					cm.dpi = 600;
				}
				pX = 0;
				pY = 0;
			}

			// 描画処理
			pDrawDelicate();

			// 終了処理
			if ((pImgFilePath != null))
			{
				cm = cmTmp;
			}
		}

		/// <summary>
		/// Draws each bar straight onto pG with widths derived from pMinLineWidth and the
		/// adjustments, with no stretching. For file output it draws on an oversized canvas and
		/// crops it to the width actually used.
		/// </summary>
		private void pDrawDelicate()
		{
			// ライセンスチェック
			if ((cm.flgDateOut))
			{
				throw new Exception("試用期間が終了しています。");
			}
			if ((cm.flgStopLicense))
			{
				throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
			}


			// バーコードで表示できる文字にパラメータを変更・合わせる

			string codeR = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);

			// Horizontal offset added to every x coordinate in file output when digits are not
			// spaced evenly. It reserves the left text margin and is counted twice in the crop
			// width at 900.
			float pKinxou = 0f;
			if (!(pImgFilePath == null) & !(pKintou))
			{
				pKinxou = cm.CmTo(GraphicsUnit.Pixel, TEXTMARGIN_X);
			}



			// 数字確認
			if (!(cm.IsNumeric(codeR)))
			{
				throw (new errUPC_ABadChar());
			}

			// チェックデジット
			CheckDigit cd = new CheckDigit();
			if (codeR.Length == 12)
			{
				if (codeR.Substring(11, 1) != cd.Modulus10W3(codeR.Substring(0, 11)))
				{
					throw (new errUPC_ACheckDigit());
				}
			}
			else if (codeR.Length == 11)
			{
				codeR += cd.Modulus10W3(codeR.Substring(0, 11));
			}
			else
			{
				throw (new errUPC_ABadLen());
			}

			// グラフィックスオブジェクト保存
			System.Drawing.Bitmap pImg = null;
			System.Drawing.Graphics tmpGraphics = null;
			if ((pImgFilePath != null))
			{
				tmpGraphics = pG;
				// Height is brought into pixels before the canvas is created, since the canvas and
				// all drawing below use the pixel unit.
				pHeight = cm.ToPixel(_unit, pHeight);
				// Canvas width is a fixed constant instead of the symbol width, and the image is
				// cropped after drawing.
				pG = cm.GetCanvasAndGraphics(262144, ref pHeight, GraphicsUnit.Pixel, cm.dpi, pTw, pFont, _imgFormat, ref pImg);
			}

			// 画面にあわせる
			Matrix oldMatrix;
			oldMatrix = pG.Transform;
			if (pAngle != 0 & (pImgFilePath == null))
			{
				System.Drawing.Drawing2D.Matrix rM;
				rM = cm.Rotate(pAngle, (float)(pX * _scale), (float)(pY * _scale), (float)(pHeight * _scale));
				pG.Transform = rM;
				// 不要になったので解放
				rM.Dispose();
				pG.ScaleTransform(_scale, _scale);
			}


			// 前後文字の格納
			string strB = codeR.Substring(0, 6), strA = codeR.Substring(6, 6);



			// バー幅定義
			float single1 = pMinLineWidth + KuroBarChousei;
			// Each black module is pMinLineWidth + KuroBarChousei wide and each white module
			// pMinLineWidth + ShiroBarChousei. With a width of 2 and no adjustments, the 95
			// modules span 190.
			float single2 = pMinLineWidth * 2.5f + KuroBarChousei;
			float single3 = pMinLineWidth + ShiroBarChousei;
			float single4 = pMinLineWidth * 2.5f + ShiroBarChousei;
			// For odd module widths the wide values use 3× instead of 2.5×: 3 gives 9 instead of
			// 7.5.
			if (pMinLineWidth % 2 != 0)
			{
				single2 = pMinLineWidth * 3 + KuroBarChousei;
				single4 = pMinLineWidth * 3 + ShiroBarChousei;
			}


			// Runs and guards below read ratio[0] for black and ratio[2] for white.
			float[] ratio = {single1, single2, single3, single4};

			// Pen position that advances from pX across the pattern; its final value gives the
			// crop width.
			float tx = pX;

			// コードデータ 定義
			int[] codeL = {13, 25, 19, 61, 35, 49, 47, 59, 55, 11};
			int[] codeR2 = {114, 102, 108, 66, 92, 78, 80, 68, 72, 116};

			// Because this stays 1, tx * testX equals tx and the (1 - testX) terms are 0 in the
			// text positions.
			float testX = 1;

			// ガードバーの延長分
			float y1;
			// Guard bars are lengthened by this amount below the data bars. It is 0 when digits
			// are spaced evenly.
			if (!(pKintou))
			{
				y1 = cm.CmTo(pG, 0.22f);
			}
			else
			{
				y1 = 0;
			}

			// Leading digit, drawn before any bar, to the left of pX by the text margin (shifted
			// by pKinxou in file output).
			if ((pTw == true & !(pKintou)))
			{
				pG.DrawString(codeR.Substring(0, 1), pFont, Brushes.Black, tx * testX - cm.CmTo(pG, TEXTMARGIN_X) + pKinxou, pY + pHeight + cm.CmTo(pG, 0.01f));
			}

			// 左ガードバー
			for (int i1 = 0; i1 < 3; ++i1)
			{
				// Guard black modules use ratio[0] and white modules ratio[2], so each adjustment
				// also applies to the guards.
				int bInxTmp = 0;
				int bInx2Tmp = 2;
				if (i1 % 2 == 0)
				{
					pG.FillRectangle(Brushes.Black, new RectangleF((float)(tx + pKinxou), pY, ratio[bInxTmp], pHeight + y1));

				}
				if (i1 % 2 == 0)
				{
					tx += ratio[bInxTmp];
				}
				else
				{
					tx += ratio[bInx2Tmp];
				}
			}


			for (int i1 = 0; i1 < strB.Length; i1++)
			{

				// Digits 2–6 of the left half are printed at the pen position where each digit's
				// bars begin. The first digit was printed at 738.
				if ((pTw & i1 > 0) & !(pKintou))
				{
					pG.DrawString(strB.Substring(i1, 1), pFont, Brushes.Black, tx * testX + pKinxou - (1 - testX) * 6, pY + pHeight + cm.CmTo(pG, 0.01f));
				}


				int c = int.Parse(strB.Substring(i1, 1));
				int bit = 0x40;


				int lCount = 0;
				for (int j = 0; j < 7; j++)
				{
					if ((codeL[c] & (bit >> j)) != 0)
					{
						// 黒線の連続
						lCount += 1;
					}
					else if (lCount != 0)
					{
						// 黒線のあとの白線
						pG.FillRectangle(Brushes.Black, new RectangleF((float)(tx + pKinxou), pY, ratio[0] * lCount, pHeight));
						// Skips the black run plus the white module that ended it, each with its
						// own adjusted width.
						tx += (float)(ratio[0] * lCount + ratio[2]);
						lCount = 0;
					}
					else
					{
						tx += ratio[2];
					}
				}
				// A run ending on the digit's last bit is drawn here after the loop.
				if (lCount != 0)
				{
					pG.FillRectangle(Brushes.Black, new RectangleF((float)(tx + pKinxou), pY, ratio[0] * lCount, pHeight));
					tx += ratio[0] * lCount;
				}
			}


			// センターガードバー
			for (int i1 = 0; i1 < 5; ++i1)
			{

				int bInxTmp = 0;
				int bInx2Tmp = 2;
				// Odd indices are black, as in the other paths.
				if (i1 % 2 != 0)
				{
					pG.FillRectangle(Brushes.Black, new RectangleF((float)(tx + pKinxou), pY, ratio[bInxTmp], pHeight + y1));
				}

				if (i1 % 2 != 0)
				{
					tx += ratio[bInxTmp];
				}
				else
				{
					tx += ratio[bInx2Tmp];
				}
			}


			for (int i1 = 0; i1 < strA.Length; i1++)
			{
				// The first five right digits are printed at the pen position plus five black
				// module widths. The sixth, the check digit, is printed after the guard at 883.
				if ((pTw & !(pKintou)) & i1 < strA.Length - 1)
				{
					pG.DrawString(strA.Substring(i1, 1), pFont, Brushes.Black, tx * testX + pKinxou + ratio[0] * 5 - (1 - testX) * 14, pY + pHeight + cm.CmTo(pG, 0.01f));
				}
				int c = int.Parse(strA.Substring(i1, 1));
				int bit = 0x40;

				int lCount = 0;
				for (int j = 0; j < 7; j++)
				{
					if ((codeR2[c] & (bit >> j)) != 0)
					{
						// 黒線の連続
						lCount += 1;
					}
					else if (lCount != 0)
					{
						// 黒線のあとの白線
						pG.FillRectangle(Brushes.Black, new RectangleF((float)(tx + pKinxou), pY, ratio[0] * lCount, pHeight));
						tx += (float)(ratio[0] * lCount + ratio[2]);
						lCount = 0;
					}
					else
					{
						tx += ratio[2];
					}
				}
				if (lCount != 0)
				{
					pG.FillRectangle(Brushes.Black, new RectangleF((float)(tx + pKinxou), pY, ratio[0] * lCount, pHeight));
					tx += ratio[0] * lCount;
				}
			}

			// 右ガードバー
			for (int i1 = 0; i1 < 3; ++i1)
			{
				int bInxTmp = 0;
				int bInx2Tmp = 2;

				if (i1 % 2 == 0)
				{
					pG.FillRectangle(Brushes.Black, new RectangleF((float)(tx + pKinxou), pY, ratio[bInxTmp], pHeight + y1));
				}
				if (i1 % 2 == 0)
				{
					tx += ratio[bInxTmp];
				}
				else
				{
					tx += ratio[bInx2Tmp];
				}
			}

			if (pTw & !pKintou)
			{
				// Check digit to the right of the closing guard.
				pG.DrawString(codeR.Substring(11, 1), pFont, Brushes.Black, tx * testX + pKinxou + cm.CmTo(pG, 0.1f), pY + pHeight + cm.CmTo(pG, 0.01f));
			}
			if (pTw & pKintou)
			{
				// Even spacing over the drawn width (tx - pX): minus one font size and a gap,
				// divided by 11 intervals for 12 digits.
				float x = (float)((tx - pX - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (codeR.Length - 1)); // 前後文字の格納
				for (int n = 0; n < codeR.Length; ++n)
				{
					pG.DrawString(codeR.Substring(n, 1), pFont, Brushes.Black, pX + n * x + cm.CmTo(pG, 0.05f), pY + pHeight + cm.CmTo(pG, 0.01f));// 前後文字の格納
				}
			}

			// Called with a point near the lower-left corner of the bars, 14 points above their
			// bottom.
			Util.DrawRedText(pG, pX, pY + pHeight - cm.PointTo(pG, 14));
			pG.Transform = oldMatrix;

			// save file
			if ((pImgFilePath != null))
			{
				// Crops the oversized canvas to the drawn width plus pKinxou on both sides, at
				// full canvas height, before saving.
				Rectangle destRect = new Rectangle(0, 0, (int)(tx + pKinxou * 2), pImg.Height);
				Bitmap newImg = pImg.Clone(destRect, pImg.PixelFormat);
				// The cropped copy is saved and then disposed along with the full canvas.
				Util.SaveRotateImage(pAngle, newImg, pImgFilePath, _imgFormat);
				pG.Dispose();
				pImg.Dispose();
				newImg.Dispose();
				pG = tmpGraphics;
			}
		}


		/// <summary>
		/// バーコードの印刷
		/// 　描画幅の縮小はされないため、幅はバーコードの幅以上を指定すること
		/// </summary>
		/// <param name="code">印字したい文字列</param>
		/// <param name="x">印字を開始する位置：着目したい部位の左端を指定すること</param>
		/// <param name="y">印字を開始する位置：Ｘと同様に着目したい部位の上端を指定すること</param>
		/// <param name="width">印字する幅:バーコードを囲んだ四角形の幅（白マージン込・文字あり時は文字も入る）</param>
		/// <param name="height">印字する高さ:バーコードを囲んだ四角形の高さ（白マージン込・文字あり時は文字も入る）</param>
		public void DrawDirect(string code, float x, float y, float width, float height)
		{
			DrawDirect(code, x, y, width, height, null);
		}

		/// <summary>
		/// Fits the symbol into the given width by computing the module width, then draws bars
		/// directly at that width rather than stretching an image.
		/// </summary>
		public void DrawDirect(string code, float x, float y, float width, float height, string imgFilePath)
		{

			Common cmTmp = null;

			// Page unit to restore at the end when drawing on the caller's Graphics.
			System.Drawing.GraphicsUnit pagePrevUnit = System.Drawing.GraphicsUnit.Pixel;

			// 画像ファイル出力変数名
			this.pImgFilePath = _imgFilePath;
			if (imgFilePath != null)
			{
				this.pImgFilePath = imgFilePath;
			}

			// 出力ファイル指定
			if ((pImgFilePath != null))
			{
				cmTmp = cm.Clone();

				// 解像度のチェック
				if ((cm.dpi == 0))
				{
					// Fallback resolution for this call only; the cm snapshot is put back
					// afterwards.
					cm.dpi = 600;
				}
				pX = 0;
				pY = 0;
				// In file mode, width and height are passed on unconverted, and the canvas call
				// interprets them with _unit.
				pHeight = height;
				pWidth = width;

			}
			else
			{
				// On-screen, all four inputs go through cm.ToPixel and the page unit is switched
				// to Pixel, so the module arithmetic below works in pixels. The original unit is
				// restored at 982.
				pagePrevUnit = pG.PageUnit;
				pX = cm.ToPixel(pG, x);
				pY = cm.ToPixel(pG, y);
				pHeight = cm.ToPixel(pG, height);
				pWidth = cm.ToPixel(pG, width);
				pG.PageUnit = GraphicsUnit.Pixel;
			}

			this.pCode = code;
			// Reset each call so the measuring pass in pDrawDirect starts from a known value and a
			// previous fit does not carry over.
			this.pMinLineWidth = 1;

			// 長さ異常: an empty code draws nothing; the page unit or the settings are still restored.
			if (pCode != "")
			{
				// 描画処理
				pDrawDirect();
			}

			// 終了処理
			if (pImgFilePath != null)
			{
				cm = cmTmp;
			}
			else
			{
				pG.PageUnit = pagePrevUnit;
			}
		}


		/// <summary>
		/// Runs the same layout twice. Pass 0 draws nothing and only measures at one unit per
		/// module, counting black and white modules. Pass 1 recomputes the widths from the module
		/// width fitted to pWidth and draws.
		/// </summary>
		private void pDrawDirect()
		{

			// ライセンスチェック
			if ((cm.flgDateOut))
			{
				throw new Exception("試用期間が終了しています。");
			}
			if ((cm.flgStopLicense))
			{
				throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
			}


			// バーコードで表示できる文字にパラメータを変更・合わせる

			string codeR = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);


			// Text-margin offset for file output, applied to every x and added twice to the final
			// canvas width.
			float pKinxou = 0f;
			if (!(pImgFilePath == null) & !(pKintou))
			{
				pKinxou = cm.CmTo(GraphicsUnit.Pixel, TEXTMARGIN_X);
			}



			// 数字確認
			if (!(cm.IsNumeric(codeR)))
			{
				throw (new errUPC_ABadChar());
			}

			// チェックデジット
			CheckDigit cd = new CheckDigit();
			if (codeR.Length == 12)
			{
				if (codeR.Substring(11, 1) != cd.Modulus10W3(codeR.Substring(0, 11)))
				{
					throw (new errUPC_ACheckDigit());
				}
			}
			else if (codeR.Length == 11)
			{
				codeR += cd.Modulus10W3(codeR.Substring(0, 11));
			}
			else
			{
				throw (new errUPC_ABadLen());
			}

			// グラフィックスオブジェクト保存
			System.Drawing.Bitmap pImg = null;
			System.Drawing.Graphics tmpGraphics = null;
			if ((pImgFilePath != null))
			{
				tmpGraphics = pG;
				// First canvas sized from the requested width and height. In pass 0 it is thrown
				// away and rebuilt at the exact fitted width.
				pG = cm.GetCanvasAndGraphics(ref pWidth, ref pHeight, _unit, cm.dpi, pTw, pFont, _imgFormat, ref pImg);
			}

			// 画面にあわせる
			Matrix oldMatrix;
			oldMatrix = pG.Transform;
			// Rotation and scaling are set up once, before both passes, and only for on-screen
			// output.
			if (pAngle != 0 & (pImgFilePath == null))
			{
				System.Drawing.Drawing2D.Matrix rM;
				rM = cm.Rotate(pAngle, (float)(pX * _scale), (float)(pY * _scale), (float)(pHeight * _scale));
				pG.Transform = rM;
				// 不要になったので解放
				rM.Dispose();
				pG.ScaleTransform(_scale, _scale);
			}

			// バー幅定義
			float single1 = pMinLineWidth + KuroBarChousei;
			float single2 = pMinLineWidth * 2.5f + KuroBarChousei;
			float single3 = pMinLineWidth + ShiroBarChousei;
			float single4 = pMinLineWidth * 2.5f + ShiroBarChousei;
			if (!(pJustWidth) && pMinLineWidth % 2 != 0)
			{
				single2 = pMinLineWidth * 3 + KuroBarChousei;
				single4 = pMinLineWidth * 3 + ShiroBarChousei;
			}
			float[] ratio = { single1, single2, single3, single4 };

			// 前後文字の格納
			string strB = codeR.Substring(0, 6), strA = codeR.Substring(6, 6);

			// コードデータ 定義
			int[] codeL = {13, 25, 19, 61, 35, 49, 47, 59, 55, 11};
			int[] codeR2 = {114, 102, 108, 66, 92, 78, 80, 68, 72, 116};

			// ガードバーの延長分
			float y1;
			if (!(pKintou))
			{
				y1 = cm.CmTo(pG, 0.22f);
			}
			else
			{
				y1 = 0;
			}

			float testX = 0;
			// Stays 1, so the xScale terms in the text positions reduce to plain pen positions.
			float xScale = 1f;

			// 1回目：単位幅での全幅計測、2回目：描画
			for (int tx = 0; tx < 2; tx++)
			{
				if (tx == 0)
				{
					// Measuring widths: one unit per narrow module, so after pass 0 testX equals
					// the module count, 95.
					ratio[0] = 1;
					ratio[2] = 1;
					ratio[1] = (float)2.5;
					ratio[3] = (float)2.5;

					if (!(pJustWidth) && pMinLineWidth % 2 != 0)
					{
						ratio[1] = 3f;
						ratio[3] = 3f;
					}

				}
				else
				{
					// Drawing widths, recomputed from the pMinLineWidth fitted in pass 0 and with
					// the per-module adjustments added.
					single1 = pMinLineWidth + KuroBarChousei;
					single2 = pMinLineWidth * (float)2.5 + KuroBarChousei;
					single3 = pMinLineWidth + ShiroBarChousei;
					single4 = pMinLineWidth * (float)2.5 + ShiroBarChousei;
					if (!(pJustWidth) && pMinLineWidth % 2 != 0)
					{
						single2 = pMinLineWidth * 3 + KuroBarChousei;
						single4 = pMinLineWidth * 3 + ShiroBarChousei;
					}
					// バー幅再設定
					ratio[0] = single1;
					ratio[1] = single2;
					ratio[2] = single3;
					ratio[3] = single4;
				}



				// Reset for each pass, so testX and the counters describe only the pass being run.
				testX = 0;
				// counterB counts black modules and counterW white ones. Each digit adds 7 between
				// them, so after a pass they sum to 95. Pass 0 uses them to subtract the
				// adjustments from the target width.
				int counterB = 0;
				int counterW = 0;

				if (tx > 0 && pTw == true & !pKintou)
				{
					// Leading digit, drawn only in the drawing pass.
					pG.DrawString(strB.Substring(0, 1), pFont, Brushes.Black, (float)((pX + testX) * xScale + pKinxou - cm.CmTo(pG, TEXTMARGIN_X)), pY + pHeight + cm.CmTo(pG, 0.01f));
				}
				// 左ガードバー
				for (int i1 = 0; i1 < 3; i1++)
				{

					int bInxTmp = 0;
					int bInx2Tmp = 2;
					if (i1 % 2 == 0)
					{
						// Rectangles are drawn only in pass 1; pass 0 still advances testX and the
						// counters so both passes stay in step.
						if (tx > 0)
						{
							pG.FillRectangle(Brushes.Black, new RectangleF((float)(pX + testX + pKinxou), pY, ratio[bInxTmp], (float)(pHeight + y1)));
						}
						testX += ratio[bInxTmp];
						counterB += 1;
					}
					else
					{
						testX += ratio[bInx2Tmp];
						counterW += 1;
					}
				}


				for (int i1 = 0; i1 < strB.Length; i1++)
				{

					// tx % 2 > 0 holds only for tx = 1, the drawing pass.
					if (tx % 2 > 0 & pTw == true & !pKintou & i1 > 0)
					{
						pG.DrawString(strB.Substring(i1, 1), pFont, Brushes.Black, (float)((pX + testX) * xScale + pKinxou - (1 - xScale) * 6), pY + pHeight + cm.CmTo(pG, 0.01f));
					}

					int c = int.Parse(strB.Substring(i1, 1));
					int bit = 0x40;


					int lCount = 0;
					for (int j = 0; j < 7; j++)
					{
						if ((codeL[c] & (bit >> j)) != 0)
						{
							// 黒線の連続
							lCount += 1;
						}
						else if (lCount != 0)
						{
							// 黒線のあとの白線
							if (tx % 2 > 0)
							{
								pG.FillRectangle(Brushes.Black, new RectangleF((float)(pX + testX + pKinxou), pY, ratio[0] * lCount, pHeight));
							}

							// Advances over the black run plus the white module that ended it,
							// counting both kinds.
							testX += (float)(ratio[0] * lCount + ratio[2]);
							counterB += lCount;
							lCount = 0;
							counterW += 1;
						}
						else
						{
							testX += ratio[2];
							counterW += 1;
						}
					}
					// Flushes a run that reaches the last bit of the digit.
					if (lCount != 0)
					{
						if (tx % 2 > 0)
						{
							pG.FillRectangle(Brushes.Black, new RectangleF((float)(pX + testX + pKinxou), pY, ratio[0] * lCount, pHeight));
						}
						testX += ratio[0] * lCount;
						counterB += lCount;
					}
				}


				// センターガードバー
				for (int i1 = 0; i1 < 5; i1++)
				{
					int bInxTmp = 0;
					int bInx2Tmp = 2;
					if (i1 % 2 != 0)
					{
						if (tx > 0)
						{
							pG.FillRectangle(Brushes.Black, new RectangleF((float)(pX + testX + pKinxou), pY, ratio[bInxTmp], (float)(pHeight + y1)));
						}
						testX += ratio[bInxTmp];
						counterB += 1;
					}
					else
					{
						testX += ratio[bInx2Tmp];
						counterW += 1;
					}
				}
				for (int i1 = 0; i1 < strA.Length; i1++)
				{
					// The first five right digits are printed after five black module widths; the
					// check digit is printed separately at 1302.
					if (tx > 0 && (pTw == true & !pKintou) & i1 < strA.Length - 1)
					{
						pG.DrawString(strA.Substring(i1, 1), pFont, Brushes.Black, (float)((pX + testX) * xScale + pKinxou + ratio[0] * 5 - (1 - xScale) * 14), pY + pHeight + cm.CmTo(pG, 0.01f));
					}
					int c = int.Parse(strA.Substring(i1, 1));
					int bit = 0x40;

					int lCount = 0;
					for (int j = 0; j < 7; j++)
					{
						if ((codeR2[c] & (bit >> j)) != 0)
						{
							// 黒線の連続
							lCount += 1;
						}
						else if (lCount != 0)
						{
							// 黒線のあとの白線
							if (tx > 0)
							{
								pG.FillRectangle(Brushes.Black, new RectangleF((float)(pX + testX + pKinxou), pY, ratio[0] * lCount, pHeight));
							}
							testX += (float)(ratio[0] * lCount + ratio[2]);
							counterB += lCount;
							lCount = 0;
							counterW += 1;
						}
						else
						{
							testX += ratio[2];
							counterW += 1;
						}
					}
					if (lCount != 0)
					{
						if (tx > 0)
						{
							pG.FillRectangle(Brushes.Black, new RectangleF((float)(pX + testX + pKinxou), pY, ratio[0] * lCount, pHeight));
						}
						testX += ratio[0] * lCount;
						counterB += lCount;
					}
				}
				// 右ガードバー
				for (int i1 = 0; i1 < 3; i1++)
				{
					int bInxTmp = 0;
					int bInx2Tmp = 2;
					if (i1 % 2 == 0)
					{
						if (tx > 0)
						{
							pG.FillRectangle(Brushes.Black, new RectangleF((float)(pX + testX + pKinxou), pY, ratio[bInxTmp], (float)(pHeight + y1)));
						}
						testX += ratio[bInxTmp];
						counterB += 1;
					}
					else
					{
						testX += ratio[bInx2Tmp];
						counterW += 1;
					}
				}

				if (tx > 0)
				{
					if (pTw && !pKintou)
					{
						// Check digit to the right of the closing guard.
						pG.DrawString(codeR.Substring(11, 1), pFont, Brushes.Black, pX + testX + pKinxou + cm.CmTo(pG, 0.1f), pY + pHeight + cm.CmTo(pG, 0.01f));
					}
					else if (pTw && pKintou)
					{
						// Even spacing: the drawn width testX, minus one font size and a gap,
						// divided by 11 intervals for 12 digits.
						float x = (testX - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (codeR.Length - 1); // 前後文字の格納
						for (int n = 0; n < codeR.Length; n++)
						{
							pG.DrawString(codeR.Substring(n, 1), pFont, Brushes.Black,
							pX + n * x + cm.CmTo(pG, 0.05f), pY + pHeight + cm.CmTo(pG, 0.01f));// 前後文字の格納
						}
					}
				}
				else if (tx == 0)
				{
					// 単位幅の算出
					if (!(pJustWidth))
					{
						// Module width = (target width - black count × black adjustment - white
						// count × white adjustment) / 95, truncated. For pWidth 400 with no
						// adjustments: (int)(400 / 95) = (int)4.21 = 4, so the drawn symbol is 380
						// wide.
						pMinLineWidth = (int)((pWidth - counterB * KuroBarChousei - counterW * ShiroBarChousei) / testX);
					}
					else
					{
						// Untruncated: for pWidth 400 the module is 4.2105…, and pass 1 fills
						// exactly 400.
						pMinLineWidth = (pWidth - counterB * KuroBarChousei - counterW * ShiroBarChousei) / testX;
					}

					// 0になった時は1に設定する
					if (pMinLineWidth == 0)
					{
						// A target narrower than 95 gives 0 after truncation, for example (int)(50
						// / 95) = 0. The width is then set to 1, and the symbol comes out 95 wide,
						// wider than requested.
						pMinLineWidth = 1;
					}
					if ((pImgFilePath != null))
					{
						// The first canvas is thrown away. A new one is made exactly 95×module
						// wide plus the adjustments, plus the text margin on both sides.
						pG.Dispose();
						pImg.Dispose();
						// Exact symbol width: 95 × module + black count × black adjustment + white
						// count × white adjustment. For module 4 with no adjustments this is 380.
						pWidth = testX * pMinLineWidth + counterB * KuroBarChousei + counterW * ShiroBarChousei;
						pG = cm.GetCanvasAndGraphics(pWidth + pKinxou * 2, pHeight, GraphicsUnit.Pixel, cm.dpi, pTw, pFont, _imgFormat, ref pImg);
					}
				}
			}

			// Called with a point near the lower-left corner, 14 points above the bottom of the
			// bars.
			Util.DrawRedText(pG, pX, pY + pHeight - cm.PointTo(pG, 14));
			pG.Transform = oldMatrix;

			// save file
			if ((pImgFilePath != null))
			{
				// Saves the rebuilt canvas, rotated by pAngle, then disposes it and restores the
				// caller's Graphics.
				Util.SaveRotateImage(pAngle, pImg, pImgFilePath, _imgFormat);
				pG.Dispose();
				pImg.Dispose();
				pG = tmpGraphics;
			}
		}

		/// <param name="x">印字を開始する位置：着目したい部位の左端を指定すること</param>
		/// <param name="y">印字を開始する位置：Ｘと同様に着目したい部位の上端を指定すること</param>
		/// <param name="width">印字する幅:バーコードを囲んだ四角形の幅（白マージン込・文字あり時は文字も入る）</param>
		/// <param name="height">印字する高さ:バーコードを囲んだ四角形の高さ（白マージン込・文字あり時は文字も入る）</param>
		/// <param name="filePath">出力対象ファイル名</param>
		/// <remarks></remarks>
		public void WriteSVG(string code, float x, float y, float width, float height, string filePath)
		{
			// mm単位
			this.pX = (float)(cm.ToCm(pG, x) * 10);
			// Position and size are turned into millimetres by multiplying the cm.ToCm result by
			// 10, which is why pWriteSVG divides by 25.4 and multiplies by 96 to get pixels.
			this.pY = (float)(cm.ToCm(pG, y) * 10);
			this.pCode = code;
			this.pWidth = (float)(cm.ToCm(pG, width) * 10);
			this.pHeight = (float)(cm.ToCm(pG, height) * 10);
			// This value is overwritten in the measuring pass of pWriteSVG.
			this.pMinLineWidth = 2;
			this.pFilePath = filePath;

			// 長さ異常
			if (pCode == "")
			{
				// An empty code returns before any file is created.
				return;
			}

			// 描画処理
			pWriteSVG();

		}

		/// <summary>
		/// Writes an SVG document in two passes. Pass 0 measures the pattern at one unit per module
		/// to fit the module width to pWidth. Pass 1 emits one line element per pixel column of
		/// every black module, plus text elements for the digits. Unlike the pixel paths, pCode is
		/// validated directly, without passing through cm.GetParaBarcodeOffice.
		/// </summary>
		private void pWriteSVG()
		{


			// 書体定義
			float fontSize;
			// Font properties are read once here and repeated as attributes on every text element.
			fontSize = pFont.Size;
			bool fB;
			fB = pFont.Bold;
			bool fI;
			fI = pFont.Italic;
			bool fU;
			fU = pFont.Underline;
			bool fLS;
			fLS = pFont.Strikeout;
			string sFN;
			sFN = pFont.FontFamily.GetName(0x409);

			// ファイル作成
			if (!(pFilePath.Substring(pFilePath.Length - 5).ToLower() == ".svgz") & pFilePath.Substring(pFilePath.Length - 4).ToLower() != ".svg")
			{
				// A path ending in .svg or .svgz (in any letter case) is kept; anything else gets
				// .svg appended.
				pFilePath += ".svg";
			}

			// The file is created and the root element begins before the digits are validated
			// below.
			XmlTextWriter tWriter = new XmlTextWriter(pFilePath, System.Text.Encoding.UTF8);
			// タグの自動改行
			tWriter.Formatting = Formatting.Indented;

			// XML宣言を書く
			tWriter.WriteStartDocument();

			// ルート要素の開始タグを書く
			tWriter.WriteStartElement("svg");

			// 属性
			tWriter.WriteAttributeString("xmlns", "http://www.w3.org/2000/svg");
			tWriter.WriteAttributeString("xmlns:xlink", "http://www.w3.org/1999/xlink");

			// 数字確認
			if (!(cm.IsNumeric(pCode)))
			{
				throw (new errUPC_ABadChar());
			}

			// チェックデジット
			CheckDigit cd = new CheckDigit();
			string codeR;
			// Same rule as the pixel paths: 12 digits are verified, 11 get the check digit
			// appended, and any other length throws.
			if (pCode.Length == 12)
			{
				if (pCode.Substring(11, 1) != cd.Modulus10W3(pCode.Substring(0, 11)))
				{
					throw (new errUPC_ACheckDigit());
				}
				codeR = pCode;
			}
			else if (pCode.Length == 11)
			{
				codeR = pCode + cd.Modulus10W3(pCode.Substring(0, 11));
			}
			else
			{
				throw (new errUPC_ABadLen());
			}

			// 前後文字の格納
			string strB = codeR.Substring(0, 6), strA = codeR.Substring(6, 6);


			// コードデータ 定義
			int[] codeL = {13, 25, 19, 61, 35, 49, 47, 59, 55, 11};
			int[] codeR2 = {114, 102, 108, 66, 92, 78, 80, 68, 72, 116};


			// バー幅定義
			float single1 = pMinLineWidth;
			// Only ratio[0] is read when emitting lines.
			float single2 = pMinLineWidth * 2.5f;
			if (pMinLineWidth % 2 != 0)
			{
				single2 = pMinLineWidth * 3;
			}
			float[] ratio = {single1, single2};
            // Horizontal pen offset in pixels from the left edge, whose pixel position is pX mm /
            // 25.4 × 96.
            float signed = pX;

			// ガードバーの延長分
			float y;
			// Guard bars extend 1.5 mm below the data bars unless digits are spaced evenly.
			if (!(pKintou))
			{
				y = (float)(1.5);
			}
			else
			{
				y = 0;
			}

			// 文字の縦位置
			float indx;
			// Text baseline in mm: the bottom of the bars, plus 0.04, plus the font size in mm (pt
			// / 72 × 25.4), minus 0.064 × the font size. For 9 pt: pY + pHeight + 0.04 + 3.175 -
			// 0.576 = pY + pHeight + 2.639.
			indx = pY + pHeight + 0.04f + fontSize / 72 * 25.4f - fontSize * 0.032f * 2;

			// 1回目：単位幅での全幅計測、2回目：出力
			for (int i = 0; i < 2; i++)
			{
				if (i == 0)
				{
					// Pass 0 measures with a unit module, so signed ends at 95.
					pMinLineWidth = 1;
				}
				// In pass 1, pMinLineWidth already holds the width fitted at the end of pass 0.
				single1 = pMinLineWidth;
				single2 = pMinLineWidth * 2.5f;
				if (pMinLineWidth % 2 != 0)
				{
					single2 = pMinLineWidth * 3;
				}
				ratio[0] = single1;
				ratio[1] = single2;

				// Offset restarts for each pass, so pass 1 draws from the left edge again.
				signed = 0;

				// 前後文字の格納
				if (i > 0 && pTw == true & !pKintou)
				{
					tWriter.WriteStartElement("text");
					// 属性
					tWriter.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(indx) + "mm");
					// Leading digit, placed a fixed number of pixels to the left of the bars.
					tWriter.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(((pX / 25.4) * 96 + signed) - 11.34f) + "px");
					tWriter.WriteAttributeString(PmSvgAttr.FontName.Name, sFN);
					tWriter.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(fontSize) + "pt");
					// Bold text gets the Color and Bold attributes; otherwise only the PaintColor
					// attribute is written. Attribute names come from PmSvgAttr.
					if (fB == true)
					{
						tWriter.WriteAttributeString(PmSvgAttr.Color.Name, "black");
						tWriter.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
					}
					else
					{
						tWriter.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
					}

					if (fI == true)
					{
						tWriter.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
					}

					// Strikeout and underline share one attribute when both are set; underline
					// alone uses the Underline attribute.
					if (fLS == true)
					{
						if (fU == true)
						{
							tWriter.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
						}
						else
						{
							tWriter.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
						}
					}
					else if (fU == true)
					{
						tWriter.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
					}

					tWriter.WriteString(codeR.Substring(0, 1));

					// 要素の終了タグ
					tWriter.WriteEndElement();
				}

				// 左ガードバー
				for (int k1 = 0; k1 < 3; k1++)
				{
					int bInxTmp = 0;
					// In pass 1, each black module becomes ratio[0] vertical lines spaced 1 px
					// apart, each stroked pMinLineWidth px wide. For module width 2, lines are
					// placed at offsets 0 and 1.
					if (i > 0 && k1 % 2 == 0)
					{
						for (int k2 = 0; k2 < ratio[bInxTmp]; ++k2)
						{
							tWriter.WriteStartElement("line");
							tWriter.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString((pX / 25.4) * 96 + signed + k2) + "px");
							tWriter.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
							tWriter.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString((pX / 25.4) * 96 + signed + k2) + "px");
							tWriter.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight + y) + "mm");
							tWriter.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							tWriter.WriteAttributeString(PmSvgAttr.LineWidth.Name, Convert.ToString((pMinLineWidth)) + "px");
							// 要素の終了タグ
							tWriter.WriteEndElement();

						}
					}
					// The offset advances in both passes, so pass 0 measures the same layout that
					// pass 1 draws.
					signed += ratio[bInxTmp];
				}

				// 左側データ
				for (int i1 = 0; i1 < strB.Length; i1++)
				{
					// Digits 2–6 of the left half are printed at the offset where each digit
					// begins.
					if (i1 > 0 && i > 0 && pTw == true & !pKintou)
					{
						tWriter.WriteStartElement("text");

						// 属性
						tWriter.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(indx) + "mm");
						tWriter.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString((pX / 25.4) * 96 + signed) + "px");
						tWriter.WriteAttributeString(PmSvgAttr.FontName.Name, sFN);
						tWriter.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(fontSize) + "pt");
						if (fB == true)
						{
							tWriter.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							tWriter.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
						}
						else
						{
							tWriter.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");

						}
						if (fI == true)
						{
							tWriter.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
						}
						if (fLS == true)
						{
							if (fU == true)
							{
								tWriter.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
							}
							else
							{
								tWriter.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
							}
						}
						else if (fU == true)
						{
							tWriter.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
						}

						tWriter.WriteString(strB.Substring(i1, 1));

						// 要素の終了タグ
						tWriter.WriteEndElement();
					}

					int c, bit = 0x40;
					c = int.Parse(strB.Substring(i1, 1));

					// Unlike the pixel paths, each set bit is emitted as its own module instead of
					// merging runs. Every bit advances the offset by one module.
					for (int j = 0; j < 7; j++)
					{
						if (i > 0 && (codeL[c] & (bit >> j)) != 0)
						{
							for (int k2 = 0; k2 < ratio[0]; ++k2)
							{
								tWriter.WriteStartElement("line");
								tWriter.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString((pX / 25.4) * 96 + signed + k2) + "px");
								tWriter.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
								tWriter.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString((pX / 25.4) * 96 + signed + k2) + "px");
								tWriter.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight) + "mm");
								tWriter.WriteAttributeString(PmSvgAttr.Color.Name, "black");
								tWriter.WriteAttributeString(PmSvgAttr.LineWidth.Name, Convert.ToString((pMinLineWidth)) + "px");
								// 要素の終了タグ
								tWriter.WriteEndElement();
							}
						}
						signed += ratio[0];
					}

				}

				// センターガードバー
				for (int k1 = 0; k1 < 5; k1++)
				{
					int bInxTmp = 0;

					// Odd indices are black, as in the other paths.
					if (i > 0 && k1 % 2 != 0)
					{
						for (int k2 = 0; k2 < ratio[bInxTmp]; ++k2)
						{
							tWriter.WriteStartElement("line");
							tWriter.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString((pX / 25.4) * 96 + signed + k2) + "px");
							tWriter.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
							tWriter.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString((pX / 25.4) * 96 + signed + k2) + "px");
							tWriter.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight + y) + "mm");
							tWriter.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							tWriter.WriteAttributeString(PmSvgAttr.LineWidth.Name, Convert.ToString((pMinLineWidth)) + "px");
							// 要素の終了タグ
							tWriter.WriteEndElement();
						}
					}
					signed += ratio[bInxTmp];
				}

				// 右側データ
				for (int i1 = 0; i1 < strA.Length; i1++)
				{
					// The last right digit, the check digit, is skipped here and printed after the
					// closing guard.
					if (i1 < strA.Length - 1 && i > 0 && pTw == true & !pKintou)
					{
						tWriter.WriteStartElement("text");

						// 属性
						tWriter.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(indx) + "mm");
						tWriter.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString((pX / 25.4) * 96 + signed) + "px");
						tWriter.WriteAttributeString(PmSvgAttr.FontName.Name, sFN);
						tWriter.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(fontSize) + "pt");
						if (fB == true)
						{
							tWriter.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							tWriter.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
						}
						else
						{
							tWriter.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");

						}
						if (fI == true)
						{
							tWriter.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
						}
						if (fLS == true)
						{
							if (fU == true)
							{
								tWriter.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
							}
							else
							{
								tWriter.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
							}
						}
						else if (fU == true)
						{
							tWriter.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
						}

						tWriter.WriteString(strA.Substring(i1, 1));

						// 要素の終了タグ
						tWriter.WriteEndElement();
					}

					int c, bit = 0x40;
					c = int.Parse(strA.Substring(i1, 1));

					for (int j = 0; j < 7; j++)
					{
						// Same per-bit emission as the left half, using the codeR2 masks.
						if (i > 0 && (codeR2[c] & (bit >> j)) != 0)
						{
							for (int k2 = 0; k2 < ratio[0]; ++k2)
							{
								tWriter.WriteStartElement("line");
								tWriter.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString((pX / 25.4) * 96 + signed + k2) + "px");
								tWriter.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
								tWriter.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString((pX / 25.4) * 96 + signed + k2) + "px");
								tWriter.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight) + "mm");
								tWriter.WriteAttributeString(PmSvgAttr.Color.Name, "black");
								tWriter.WriteAttributeString(PmSvgAttr.LineWidth.Name, Convert.ToString((pMinLineWidth)) + "px");
								// 要素の終了タグ
								tWriter.WriteEndElement();
							}
						}
						signed += ratio[0];
					}

				}

				// 右ガードバー
				for (int k1 = 0; k1 < 3; k1++)
				{
					int bInxTmp = 0;
					// Same black–white–black layout as the left guard.
					if (i > 0 && k1 % 2 == 0)
					{
						for (int k2 = 0; k2 < ratio[bInxTmp]; ++k2)
						{
							tWriter.WriteStartElement("line");
							tWriter.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString((pX / 25.4) * 96 + signed + k2) + "px");
							tWriter.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
							tWriter.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString((pX / 25.4) * 96 + signed + k2) + "px");
							tWriter.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight + y) + "mm");
							tWriter.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							tWriter.WriteAttributeString(PmSvgAttr.LineWidth.Name, Convert.ToString((pMinLineWidth)) + "px");
							// 要素の終了タグ
							tWriter.WriteEndElement();
						}
					}
					signed += ratio[bInxTmp];
				}

				// 下部文字処理
				if (i > 0 && pTw == true & !pKintou)
				{
					tWriter.WriteStartElement("text");

					// 属性
					tWriter.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(indx) + "mm");
					// Check digit, placed a fixed number of pixels to the right of the closing
					// guard.
					tWriter.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString((pX / 25.4) * 96 + signed + 5.67f) + "px");
					tWriter.WriteAttributeString(PmSvgAttr.FontName.Name, sFN);
					tWriter.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(fontSize) + "pt");
					if (fB == true)
					{
						tWriter.WriteAttributeString(PmSvgAttr.Color.Name, "black");
						tWriter.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
					}
					else
					{
						tWriter.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");

					}
					if (fI == true)
					{
						tWriter.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
					}
					if (fLS == true)
					{
						if (fU == true)
						{
							tWriter.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
						}
						else
						{
							tWriter.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
						}
					}
					else if (fU == true)
					{
						tWriter.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
					}

					tWriter.WriteString(codeR.Substring(11, 1));

					// 要素の終了タグ
					tWriter.WriteEndElement();
				}
				else if (i > 0 && pTw == true && pKintou)
				{
					// Even spacing: the pattern width in px, minus the font size in px (pt / 72 ×
					// 96) and a fixed gap, divided by 11 intervals for 12 digits.
					float x = (signed - fontSize / 72 * 96 - 3.78f) / (codeR.Length - 1); // 前後文字の格納
					for (int n = 0; n < codeR.Length; ++n)
					{
						// 要素の開始タグ
						tWriter.WriteStartElement("text");

						// 属性
						tWriter.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(indx) + "mm");
						tWriter.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString((pX / 25.4) * 96 + n * x + 1.89f) + "px");
						tWriter.WriteAttributeString(PmSvgAttr.FontName.Name, sFN);
						tWriter.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(fontSize) + "pt");
						if (fB == true)
						{
							tWriter.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							tWriter.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
						}
						else
						{
							tWriter.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");

						}
						if (fI == true)
						{
							tWriter.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
						}
						if (fLS == true)
						{
							if (fU == true)
							{
								tWriter.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
							}
							else
							{
								tWriter.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
							}
						}
						else if (fU == true)
						{
							tWriter.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
						}

						tWriter.WriteString(codeR.Substring(n, 1));

						// 要素の終了タグ
						tWriter.WriteEndElement();
					}
				}
				// Module width in whole pixels = target width in px / 95, truncated. For 60 mm: 60
				// / 25.4 × 96 = 226.8; divided by 95 gives 2.39, so the width is 2.
				if (i == 0)
				{
					// 単位幅の算出
					pMinLineWidth = (int)((pWidth / 25.4) * 96 / signed);

					// 0になった時は1に設定する
					if (pMinLineWidth == 0)
					{
						// Targets narrower than 95 px truncate to 0 and fall back to 1, giving a
						// 95 px pattern.
						pMinLineWidth = 1;
					}
				}
			}

			// 製品版でない時はサンプル表示
			if (cm.Seihin == false)
			{
				// When cm.Seihin is false, a red "SAMPLE" text element is added near the top-left
				// corner.
				tWriter.WriteStartElement("text");

				// 属性
				tWriter.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(pY + 5) + "px");
				tWriter.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX) + "px");
				tWriter.WriteAttributeString(PmSvgAttr.FontName.Name, "Times New Roman");
				tWriter.WriteAttributeString(PmSvgAttr.FontSize.Name, "9pt");
				tWriter.WriteAttributeString(PmSvgAttr.PaintColor.Name, "RED");
				tWriter.WriteString("SAMPLE");

				// 要素の終了タグ
				tWriter.WriteEndElement();
			}

			// ルート要素の終了
			tWriter.WriteEndElement();

			// ドキュメントを終了
			tWriter.WriteEndDocument();

			// バッファをフラッシュしてリソースを開放
			tWriter.Flush();

			// ライターを閉じる
			tWriter.Close();

		}
	}
}
