/*
 * Renders a digits-only 2-of-5 barcode onto a caller's GDI+ Graphics or into an image file, and
 * can also write it as SVG. Each digit maps to a five-element bit pattern with exactly two set
 * bits. The digits sit between a three-element start pattern (101) and stop pattern (011).
 * Elements alternate black and white, set bits become wide elements, and a narrow gap follows the
 * start and each digit. The public Draw, DrawDelicate and DrawDirect methods copy their arguments
 * into shared fields, and for image output they swap in a canvas and a cloned Common. Each then
 * calls a private worker that checks the license flags and the characters, draws bars and optional
 * digits, and puts the caller's Graphics and Common back. Draw stretches a unit-sized metafile to
 * a box, DrawDelicate uses a fixed narrow width, and DrawDirect and WriteSVG measure once in units
 * and then redraw with a narrow width derived from the target width.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Pelrira.BarCode
{
	/// <summary>
	///     1D Codes(NEC2of5) を処理する
	/// </summary>
	internal class NEC2of5 : IBarCode
	{
	#region "          Code          "

		//描画先のGraphics
		private Graphics pG;

	#region 1　描画方法1 (Draw メソッド)

		//描画先：解像度ベースの座標
	//対象バーコード：解像度ベースのサイズ
	//名称：	pWidth	横の長さ
	//		pHeight	縦の長さ


		private float pX;

		//描画先：x座標
		private float pY;

		//描画先：y座標
		private float pWidth;

		//対象バーコードの：横の長さ
		private float pHeight;

		//対象バーコードの：縦の長さ
		private float pAngle;

		//対象バーコードの回転角度
		private float pKuroBarChousei;

		//黒バーの微調整値
		private float pShiroBarChousei;

		//白バーの微調整値
		private string _imgFilePath;

		//配布先バーコードを画像で配布

		//配布先バーコードを画像で配布(一番初めに設定した値を保持)

		private string pImgFilePath;

		/// <summary>
		/// Unit of the requested width and height on the image-file paths, handed to the canvas
		/// helper in Draw and DrawDirect and to ToPixel in DrawDelicate; both constructors set it
		/// to Pixel.
		/// </summary>
		private GraphicsUnit _unit;

		//バーコードの基になる寸法の単位

		private bool pJustWidth;

		//self.widthの幅にバーコードがきっかり収まるように調整

	#endregion

	#region 2　描画方法2 (DrawDelicateメソッド)


		private Font pFont = new Font("Arial", 9);

		//Fontオブジェクト

		private float pMinLineWidth = 2;

		//解像度ベースの座標
		//対象バーコード：解像度ベースのサイズ

		//名称：	MinLineWidth	最小バーの幅
		//		Height	高さ
		private string pCode = "";


		/// <summary>
		/// When true, digits are drawn under the bars, and pKintou chooses between even spacing and
		/// placing each digit at the left edge of its own bars.
		/// </summary>
		private bool pTw = true;

		//TextWriteプロパティの値 コードの下にコード番号を表示するか、しないか
		private bool pKintou = true;

		//TextKintouプロパティの値 コード番号を均等にするか、しないか

	#endregion

	#region 5　配布先で文字列を表示する方法


		private float _scale = 1;

		/// <summary>
		/// Holds the dpi and the license and product flags read before drawing; the image paths
		/// clone it on entry and assign the clone back afterwards, so the 600 dpi fallback for a
		/// dpi of 0 lasts only for that call.
		/// </summary>
		private Common cm = new Common();
	#endregion

		//配布先で倍率を調整して描画する倍率(一番最後に設定した値を保持)

		private string pFilePath;

	#endregion

		/// <summary>
		/// Format handed to the canvas helper and to the final image save.
		/// </summary>
		private ImageFormat _imgFormat = ImageFormat.Png;

	#region "          初期化          "

		/// <summary>
	///     GDI+経由でバーコードを描画するときのコンストラクタ
	/// </summary>
	/// <param name="g">描画先のGraphicsオブジェクト</param>
	public NEC2of5(System.Drawing.Graphics g)
		{
			// Direct-drawing setup: with no stored image path, every call draws onto g unless that
			// call supplies its own path.
			pG = g;
			cm = new Common();
			_imgFilePath = null;
			_imgFormat = ImageFormat.Png;
			_unit = GraphicsUnit.Pixel;
		}

		/// <summary>
	///     画像へ描画するときのコンストラクタ
	/// </summary>
	/// <param name="imgFilePath">画像ファイルパス</param>
	/// <param name="imgFormat">出力するフォーマット</param>
	public NEC2of5(string imgFilePath, ImageFormat imgFormat)
		{
			// Image-file setup: dpi starts at 600 and no Graphics is stored, so drawing goes
			// through the canvas created for the image path.
			cm = new Common { dpi = 600f };
			_imgFilePath = imgFilePath;
			_imgFormat = imgFormat;
			_unit = GraphicsUnit.Pixel;
		}

	#endregion

	#region "          #PROPERTIES          "

		/// <summary>
	///     バーコードの下に文字列を表示するか
	/// </summary>
	public bool TextWrite
		{
			get => pTw;
			set => pTw = value;
		}

		/// <summary>
	///     バーコードの下の文字列を均等に配置するかどうか
	/// </summary>
		public bool TextKintou
		{
			// Consulted only when TextWrite is true; true spreads the digits evenly across the
			// width, false puts each one at the start of its own bars.
			get => pKintou;
			set => pKintou = value;
		}

		/// <summary>
	///     描画するテキストのフォント
	/// </summary>
		public Font TextFont
		{
			get => pFont;
			set => pFont = value;
		}

		/// <summary>
	///     描画する角度
	/// </summary>
		public float RotateAngle
		{
			get => pAngle;
			set => pAngle = value;
		}

		/// <summary>
	///     描画するする方法１で描画する場合、線幅を調整することでバーコードを
	///     描画したい座標にきっかり配置するかどうか
	/// </summary>
		public bool JustWidthInDrawDirect
		{
			get => pJustWidth;
			set => pJustWidth = value;
		}


		/// <summary>
	///     描画するする方法２で描画する場合の描画倍率
	/// </summary>
		internal float DrawScale
		{
			// The scale is read only inside the rotation branch of the workers, so it matters only
			// when RotateAngle is nonzero and drawing goes to a Graphics.
			get => _scale;
			set => _scale = value;
		}

		/// <summary>
	///     黒バーの微調整値
	/// </summary>
	/// <remarks>
	///     黒バーを細くしたい場合は負、太くしたい場合は正の値を設定する。
	/// </remarks>
		public float KuroBarChousei
		{
			// Added to every black bar width in DrawDelicate and DrawDirect, and subtracted once
			// per black bar from the target width when DrawDirect derives the narrow width; Draw
			// and WriteSVG do not use it.
			get => pKuroBarChousei;
			set => pKuroBarChousei = value;
		}

		/// <summary>
	///     黒バーの微調整値
	///     ※旧プロパティ名 将来にわたって使えるので廃止はしない
	/// </summary>
	/// <remarks>
	///     黒バーを細くしたい場合は負、太くしたい場合は正の値を設定する。
	/// </remarks>
		public float BlackBarAdjusterByDot
		{
			// Shares the backing field with KuroBarChousei, so setting either one changes both.
			get => pKuroBarChousei;
			set => pKuroBarChousei = value;
		}

		/// <summary>
	///     白バーの微調整値
	/// </summary>
	/// <remarks>
	///     白バーを細くしたい場合は負、太くしたい場合は正の値を設定する。
	/// </remarks>
		public float ShiroBarChousei
		{
			// Added to every white element and to each narrow gap in DrawDelicate and DrawDirect;
			// Draw and WriteSVG do not use it.
			get => pShiroBarChousei;
			set => pShiroBarChousei = value;
		}

		/// <summary>
	///     白バーの微調整値
	///     ※旧プロパティ名 将来にわたって使えるので廃止はしない
	/// </summary>
	/// <remarks>
	///     白バーを細くしたい場合は負、太くしたい場合は正の値を設定する。
	/// </remarks>
		public float WhiteBarAdjusterByDot
		{
			get => pShiroBarChousei;
			set => pShiroBarChousei = value;
		}

		/// <summary>
	///     描画先の単位
	/// </summary>
		public GraphicsUnit ImgDrawUnit
		{
			get => _unit;
			set => _unit = value;
		}

		/// <summary>
	///     出力する解像度
	/// </summary>
	public float ImgDpi
		{
			// Reads and writes the shared Common instance; a value of 0 is replaced by 600 only
			// for the duration of an image-file call.
			get => cm.dpi;
			set => cm.dpi = value;
		}

	#endregion

	#region "          #METHODS          "

	#region 1　描画方法1 (Draw メソッド)

		/// <summary>
	///     バーコードを指定したサイズで指定したGraphicsに描画する
	/// </summary>
	/// <param name="code">バーコードの元になる文字列</param>
	/// <param name="x">描画先：x座標(解像度ベースのピクセル)</param>
	/// <param name="y">描画先：y座標(解像度ベースのピクセル)</param>
	/// <param name="width">対象バーコードの：幅(解像度ベースのピクセル)</param>
	/// <param name="height">対象バーコードの：高さ(解像度ベースのピクセル)</param>

	public void Draw(string code, float x, float y, float width, float height)
		{
			Draw(code, x, y, width, height, null);
		}

		public void Draw(string code, float x, float y, float width, float height, string imgFilePath)
		{
			Common cmForTemporaryStorage = null;



			// Arguments are stored in fields because pDraw takes all of its input from shared
			// state.
			pX = x;
			pY = y;
			pCode = code;
			pWidth = width;
			pHeight = height;
			pImgFilePath = _imgFilePath;


			// A per-call path overrides the constructor path for this call only, since
			// pImgFilePath is reset from _imgFilePath on every call.
			if (imgFilePath != null)
			{
				pImgFilePath = imgFilePath;
			}

			if (pImgFilePath != null)
			{
				// The snapshot is taken before dpi may change and is assigned back in the finally
				// block, so the fallback does not persist.
				cmForTemporaryStorage = cm.Clone();
				if (cm.dpi == 0)
				{
					cm.dpi = 600f;
				}

				// The image canvas has its own origin, so the barcode is placed at its top-left
				// corner whatever x and y were.
				pX = 0;
				pY = 0;
			}


			try
			{
				pDraw();
			}
			finally
			{
				// Runs even when pDraw throws, for example on a non-digit character.
				if (pImgFilePath != null)
				{
					cm = cmForTemporaryStorage;
				}
			}
		}

		private void pDraw()
		{
			// Drawing is refused with an exception when the expiry flag or the stopped-license
			// flag on Common is set.
			if (cm.flgDateOut)
			{
				throw new Exception("試用期間が終了しています。");
			}

			if (cm.flgStopLicense)
			{
				throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
			}

			if (cm.flgDateOut)
			{
				throw new Exception("試用期間が終了しています。");
			}

			if (cm.flgStopLicense)
			{
				throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
			}

			// Produces the string that is actually encoded; font and height are passed by
			// reference, so the helper can change them before layout.
			var bcd = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);


			Bitmap bmp = null;
			Graphics tentativeGrp = null;


			if (pImgFilePath != null)
			{
				// The caller's Graphics is kept for restoring later, and width and height go in by
				// reference, so the layout below uses whatever the canvas helper leaves in them.
				tentativeGrp = pG;
				pG = cm.GetCanvasAndGraphics(ref pWidth, ref pHeight, _unit, cm.dpi, pTw, pFont, _imgFormat, ref bmp);
			}

			// Restored after drawing, and also on the bad-character exit, so the caller's Graphics
			// keeps its transform.
			var mtrxOld = pG.Transform;
			// The Graphics is rotated only in direct mode; image output passes the angle to
			// SaveRotateImage instead. ScaleTransform prepends, so a point (pX, pY) is scaled to
			// (pX*_scale, pY*_scale) before the rotation, matching the scaled values handed to
			// Rotate.
			if (pAngle != 0 && pImgFilePath == null)
			{
				var mat = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
				pG.Transform = mat;
				mat.Dispose();

				pG.ScaleTransform(_scale, _scale);
			}

			// Layout is in abstract units: a cleared bit is 4 units and a set bit is 10 (ratio
			// 2.5). Bars are one unit high because the finished image is stretched to pWidth by
			// pHeight.
			var height = 1;
			var wide = 4;
			var narrow = 10;
			var dots = new[] { wide, narrow };

			var numbers = "0123456789";
			// One pattern per digit, indexed by the digit's position in numbers and read from the
			// highest bit down; elements alternate black, white, black, white, black.
			var patterns = new[] { 0b11000, 0b00011, 0b00101, 0b00110, 0b01001, 0b01010, 0b01100, 0b10001, 0b10010, 0b10100 };
			// Start and stop both read black, white, black: start has its outer elements set and
			// stop its last two.
			var start = 0b101;
			var stop = 0b011;
			float pLeft = 0;

			//--- 最左の境界線線幅取得 ---
			for (var i = 0; i < 3; i++)
			{
				var n = 0;
				// Shift binds tighter than &, so this tests bits 2, 1 and 0 of start in turn.
				if ((start & 0b100 >> i) != 0)
				{
					n = 1;
				}
				// This first pass only measures: start adds 10 + 4 + 10 = 24 units.
				pLeft += dots[n];
			}

			// A 4-unit gap follows start and each digit, so the first digit begins at 28 units.
			pLeft += wide;

			//--- コード部分の線幅取得 ---
			for (var i = 0; i < bcd.Length; i++)
			{
				// Every character is checked in this measuring pass, before anything is drawn.
				var number = bcd.Substring(i, 1);
				var numberIndex = numbers.IndexOf(number);
				// On a non-digit, the rotation and any image canvas are undone before throwing.
				if (numberIndex == -1)
				{
					if (pAngle != 0 && pImgFilePath == null)
					{
						pG.Transform = mtrxOld;
					}

					if (pImgFilePath != null)
					{
						pG.Dispose();
						bmp.Dispose();
						pG = tentativeGrp;
					}

					throw new errNEC2of5BadChar();
				}

				var pattern = patterns[numberIndex];
				for (var pi = 0; pi < 5; pi++)
				{
					var n = 0;
					if ((pattern & 0b10000 >> pi) != 0)
					{
						n = 1;
					}
					pLeft += dots[n];
				}
				// Each digit costs 2 × 10 + 3 × 4 + 4 = 36 units; with stop's 24, the total is 52
				// + 36 × length, e.g. 124 units for "12".
				pLeft += wide;
			}

			//--- 最右の境界線線幅部分取得 ---
			for (var i = 0; i < 3; i++)
			{
				var n = 0;
				if ((stop & 0b100 >> i) != 0)
				{
					n = 1;
				}
				pLeft += dots[n];
			}

			// GetHdc runs with the page unit set to Pixel, and the caller's unit is put back once
			// the metafile exists.
			var strUnit = pG.PageUnit;
			pG.PageUnit = GraphicsUnit.Pixel;
			var pi2 = pG.GetHdc();
			// A metafile frame pLeft units wide and one unit high records the bars, referenced
			// against the target's device context.
			Image img = new Metafile(new System.IO.MemoryStream(), pi2, new RectangleF(
				0, 0, pLeft, height), MetafileFrameUnit.Pixel);
			pG.ReleaseHdc(pi2);

			// Recording in pixel units makes one layout unit equal one pixel of the frame.
			var dumGrp = Graphics.FromImage(img);
			dumGrp.PageUnit = GraphicsUnit.Pixel;
			pG.PageUnit = strUnit;


			//------ バーコード描画
			pLeft = 0;

			//--- 最左の境界線描画 ---
			for (var i = 0; i < 3; i++)
			{
				var n = 0;
				if ((start & 0b100 >> i) != 0)
				{
					n = 1;
				}
				// Only even elements are filled; odd ones are white and just advance pLeft.
				if (i % 2 == 0)
				{
					dumGrp.FillRectangle(Brushes.Black, new RectangleF(pLeft, 0, dots[n], height));
				}
				pLeft += dots[n];
			}

			pLeft += wide;



			// Left edge of each digit in layout units, filled only when digits are placed per bar.
			var flgCodeDrawPoint = new float[bcd.Length];
			//--- コード部分描画 ---
			for (var i = 0; i < bcd.Length; i++)
			{
				if (pTw && !pKintou)
				{
					flgCodeDrawPoint[i] = pLeft;
				}
				var number = bcd.Substring(i, 1);
				var numberIndex = numbers.IndexOf(number);



				// numberIndex cannot be -1 here, because the measuring pass already threw on any
				// non-digit.
				var pattern = patterns[numberIndex];
				for (var pi = 0; pi < 5; pi++)
				{
					var n = 0;
					if ((pattern & 0b10000 >> pi) != 0)
					{
						n = 1;
					}
					if (pi % 2 == 0)
					{
						dumGrp.FillRectangle(Brushes.Black, new RectangleF(pLeft, 0, dots[n], height));
					}
					pLeft += dots[n];
				}
				pLeft += wide;
			}

			//--- 最右の境界線描画 ---
			for (var i = 0; i < 3; i++)
			{
				var n = 0;
				if ((stop & 0b100 >> i) != 0)
				{
					n = 1;
				}
				if (i % 2 == 0)
				{
					dumGrp.FillRectangle(Brushes.Black, new RectangleF(pLeft, 0, dots[n], height));
				}
				pLeft += dots[n];
			}

			// pLeft again holds the total unit width, which maps digit offsets into the stretched
			// image below.
			dumGrp.Dispose();
			// Stretches the one-unit-high frame to the requested box, so the horizontal scale
			// factor is pWidth / pLeft.
			pG.DrawImage(img, pX, pY, pWidth, pHeight);
			img.Dispose();
			dumGrp = null;
			img = null;

			//------ 標準2of5に文字列描画（非均等） ------
			var fH = Convert.ToInt32(pHeight);
			if (pTw)
			{
				if (!pKintou)
				{
					for (var i = 0; i < bcd.Length; i++)
					{
						// Each digit's unit offset is scaled into the stretched width; e.g. with
						// "12" and pWidth 248 the digits land at pX + 56 and pX + 128. The y
						// expression reduces to pY + pHeight + 0.01 cm × pHeight / fH, where fH is
						// pHeight rounded to an integer.
						pG.DrawString(bcd.Substring(i, 1), pFont, Brushes.Black,
						pX
								+ flgCodeDrawPoint[i] * pWidth / pLeft,

						pY + (fH + cm.CmTo(pG, 0.01f)) * pHeight / fH);
					}
				}
				else
				{
					//--- 均等描画
					var dotSpace = (pWidth -
									   cm.PointTo(pG, pFont.SizeInPoints)
										   - cm.CmTo(pG, 0.1f)) / (bcd.Length - 1);
					// Even spacing, computed just above: the width minus the font size and 0.1 cm
					// is split into length − 1 steps, and the first digit is inset by 0.05 cm.
					for (var i = 0; i < bcd.Length; i++)
					{
						pG.DrawString(bcd.Substring(i, 1), pFont, Brushes.Black,
						pX + i * dotSpace + cm.CmTo(pG, 0.05f),
						pY + (fH + cm.CmTo(pG, 0.01f)) * pHeight / fH);
					}
				}
			}


			//--- サンプル表示 ---
			Util.DrawRedText(pG, pX, pY + pHeight - cm.PointTo(pG, 14));

			//回転を元に戻す
			pG.Transform = mtrxOld;


			// In image mode the bitmap and angle go to SaveRotateImage, then the canvas and bitmap
			// are disposed and the caller's Graphics is put back.
			if (pImgFilePath != null)
			{
				Util.SaveRotateImage(pAngle, bmp, pImgFilePath, _imgFormat);

				pG.Dispose();
				bmp.Dispose();
				pG = tentativeGrp;
			}
		}
	#endregion

	#region 2　描画方法2 (DrawDelicateメソッド)

		/// <summary>
	///     バーコードを指定した最小バー幅で指定したGraphicsに描画する
	/// </summary>
	/// <param name="code">バーコードの元になる文字列</param>
	/// <param name="x">描画先：x座標(解像度ベースのピクセル)</param>
	/// <param name="y">描画先：y座標(解像度ベースのピクセル)</param>
	/// <param name="minLineWidth">対象バーコードの：最小バーの幅(解像度ベースのピクセル)</param>
	/// <param name="height">対象バーコードの：高さ(解像度ベースのピクセル)</param>
	public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
		{
			DrawDelicate(code, x, y, minLineWidth, height, null);
		}

		public void DrawDelicate(string code, float x, float y, float minLineWidth, float height, string imgFilePath)
		{
			Common cmForTemporaryStorage = null;



			// pMinLineWidth is the narrow bar width in the target's units; pWidth is left alone
			// because the width follows from the code length.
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
				// Common is cloned as in Draw and assigned back after pDrawDelicate returns.
				cmForTemporaryStorage = cm.Clone();
				if (cm.dpi == 0)
				{
					cm.dpi = 600f;
				}

				pX = 0;
				pY = 0;
			}


			pDrawDelicate();

			if (pImgFilePath != null)
			{
				cm = cmForTemporaryStorage;
			}
		}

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

			// As in pDraw, the helper may change font and height through its ref parameters.
			var bcd = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);

			//画像描画時
			Bitmap bmp = null;
			Graphics tentativeGrp = null;
			if (pImgFilePath != null)
			{
				tentativeGrp = pG;
				// In image mode the height is converted from _unit to pixels, and the canvas is
				// created 0x40000 pixels wide and cropped to the drawn width before saving.
				pHeight = cm.ToPixel(_unit, pHeight);
				pG = cm.GetCanvasAndGraphics(0x40000, ref pHeight, GraphicsUnit.Pixel, cm.dpi, pTw, pFont, _imgFormat, ref bmp);
			}

			var mtrxOld = pG.Transform;
			if (pAngle != 0 && pImgFilePath == null)
			{
				var mat = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
				pG.Transform = mat;
				mat.Dispose();

				pG.ScaleTransform(_scale, _scale);
			}


			// Indices 0 and 1 hold the narrow and wide black widths, and 2 and 3 the narrow and
			// wide white widths, each with its own adjuster; e.g. narrow 2 with no adjustment
			// gives 2, 5, 2, 5.
			var widthOfLine0 = pMinLineWidth + KuroBarChousei;
			var widthOfLine1 = pMinLineWidth * 2.5f + KuroBarChousei;
			var widthOfLine2 = pMinLineWidth + ShiroBarChousei;
			var widthOfLine3 = pMinLineWidth * 2.5f + ShiroBarChousei;
			// When the narrow width is not a multiple of 2, wide becomes three times narrow, e.g.
			// narrow 3 gives wide 9 rather than 7.5.
			if (pMinLineWidth % 2 !=0)
			{
				widthOfLine1 = pMinLineWidth * 3 + KuroBarChousei;
				widthOfLine3 = pMinLineWidth * 3 + ShiroBarChousei;
			}
			var dots = new[] { widthOfLine0, widthOfLine1, widthOfLine2, widthOfLine3 };

			var numbers = "0123456789";
			var patterns = new[] { 0b11000, 0b00011, 0b00101, 0b00110, 0b01001, 0b01010, 0b01100, 0b10001, 0b10010, 0b10100 };
			var start = 0b101;
			var stop = 0b011;
			// Bars are drawn at their final positions, so pLeft starts at pX and ends at the right
			// edge of the stop pattern.
			var pLeft = pX;
			// Multiplier on the per-digit text x, fixed at 1.
			float iw = 1;

			//--- 最左の境界線描画 ---
			for (var i = 0; i < 3; i++)
			{
				var n = 0;
				// n picks the black width and m the white width for the same bit, so a set bit
				// means wide in either colour.
				var m = 2;
				if ((start & 0b100 >> i) != 0)
				{
					n = 1;
					m = 3;
				}
				if (i % 2 == 0)
				{
					pG.FillRectangle(Brushes.Black, new RectangleF(pLeft, pY, dots[n], pHeight));
					pLeft += dots[n];
				}
				else
				{
					pLeft += dots[m];
				}
			}

			// The gap after start and after each digit is the white narrow width, including its
			// adjuster.
			pLeft += widthOfLine2;

			//--- コード部分描画 ---
			for (var i = 0; i < bcd.Length; i++)
			{
				// The digit is drawn at its own left edge, just below the bars, before its bars
				// are filled.
				if (pTw && !pKintou)
				{
					pG.DrawString(bcd.Substring(i, 1), pFont, Brushes.Black, pLeft * iw, pY + pHeight + cm.CmTo(pG, 0.01f));
				}

				var number = bcd.Substring(i, 1);
				var numberIndex = numbers.IndexOf(number);
				// Characters are checked as each digit is reached, with no separate measuring
				// pass; the transform and any canvas are undone before throwing.
				if (numberIndex == -1)
				{
					if (pAngle != 0 && pImgFilePath == null)
					{
						pG.Transform = mtrxOld;
					}

					if (pImgFilePath != null)
					{
						pG.Dispose();
						bmp.Dispose();
						pG = tentativeGrp;
					}

					throw new errNEC2of5BadChar();
				}

				var pattern = patterns[numberIndex];
				for (var pi = 0; pi < 5; pi++)
				{
					var n = 0;
					var m = 2;
					if ((pattern & 0b10000 >> pi) != 0)
					{
						n = 1;
						m = 3;
					}
					if (pi % 2 == 0)
					{
						pG.FillRectangle(Brushes.Black, new RectangleF(pLeft, pY, dots[n], pHeight));
						pLeft += dots[n];
					}
					else
					{
						pLeft += dots[m];
					}
				}
				pLeft += widthOfLine2;
			}

			//--- 最右の境界線描画 ---
			for (var i = 0; i < 3; i++)
			{
				var n = 0;
				var m = 2;
				if ((stop & 0b100 >> i) != 0)
				{
					n = 1;
					m = 3;
				}
				if (i % 2 == 0)
				{
					pG.FillRectangle(Brushes.Black, new RectangleF(pLeft, pY, dots[n], pHeight));
					pLeft += dots[n];
				}
				else
				{
					pLeft += dots[m];
				}
			}


			//------ 標準2of5に文字列描画（均等）
			if (pTw && pKintou)
			{
				// pLeft − pX is the full drawn width, split as in Draw after removing the font
				// size and 0.1 cm.
				var dotSpace = (pLeft - pX -
								   cm.PointTo(pG, pFont.SizeInPoints)
									   - cm.CmTo(pG, 0.1f)) / (bcd.Length - 1);
				for (var i = 0; i < bcd.Length; i++)
				{
					pG.DrawString(bcd.Substring(i, 1), pFont, Brushes.Black,
					pX + i * dotSpace + cm.CmTo(pG, 0.05f),
					pY + pHeight + cm.CmTo(pG, 0.01f));
				}
			}


			//--- サンプル表示 ---
			Util.DrawRedText(pG, pX, pY + pHeight - cm.PointTo(pG, 14));

			//回転を元に戻す
			pG.Transform = mtrxOld;


			if (pImgFilePath != null)
			{
				// Because pX is 0 in image mode, pLeft is the barcode width, and the canvas is
				// cropped to it at full height.
				var aR = new Rectangle(0, 0, (int)pLeft, bmp.Height);
				var aBmp = bmp.Clone(aR, bmp.PixelFormat);

				// The cropped copy is saved; all three images are then disposed and the caller's
				// Graphics is restored.
				Util.SaveRotateImage(pAngle, aBmp, pImgFilePath, _imgFormat);

				pG.Dispose();
				bmp.Dispose();
				aBmp.Dispose();
				pG = tentativeGrp;
			}
		}
	#endregion

	#region 3　描画方法3 (DrawDirectメソッド)

		/// <summary>
	///     バーコードを指定したサイズで指定したGraphicsに描画する
	/// </summary>
	/// <param name="code">バーコードの元になる文字列</param>
	/// <param name="x">描画先：x座標(描画倍率なし mmベースのピクセル)</param>
	/// <param name="y">描画先：y座標(描画倍率なし mmベースのピクセル)</param>
	/// <param name="width">対象バーコードの：幅(描画倍率なし mmベースのピクセル)</param>
	/// <param name="height">対象バーコードの：高さ(描画倍率なし mmベースのピクセル)</param>
	public void DrawDirect(string code, float x, float y, float width, float height)
		{
			DrawDirect(code, x, y, width, height, null);
		}

		public void DrawDirect(string code, float x, float y, float width, float height, string imgFilePath)
		{
			Common cmForTemporaryStorage = null;

			// The page unit is recorded only for direct drawing, where it is switched to Pixel for
			// the call and restored on every exit below.
			GraphicsUnit strUnit = GraphicsUnit.Pixel;



			pImgFilePath = _imgFilePath;


			if (imgFilePath != null)
			{
				pImgFilePath = imgFilePath;
			}


			// In image mode width and height are used as given; in direct mode all four values are
			// first converted to pixels of pG.
			if (pImgFilePath != null)
			{
				cmForTemporaryStorage = cm.Clone();
				if (cm.dpi == 0)
				{
					cm.dpi = 600f;
				}

				pX = 0;
				pY = 0;
				pHeight = height;
				pWidth = width;
			}
			else
			{
				strUnit = pG.PageUnit;
				pX = cm.ToPixel(pG, x);
				pY = cm.ToPixel(pG, y);
				pHeight = cm.ToPixel(pG, height);
				pWidth = cm.ToPixel(pG, width);
				pG.PageUnit = GraphicsUnit.Pixel;
			}

			pCode = code;
			// Starting narrow width; pDrawDirect replaces it with one derived from pWidth.
			pMinLineWidth = 1; //１Pixel

			// An empty code draws nothing but still restores Common or the page unit.
			if (pCode == "")
			{
				if (pImgFilePath != null)
				{
					cm = cmForTemporaryStorage;
				}
				else
				{
					pG.PageUnit = strUnit;
				}
				return;
			}


			// finally restores Common or the page unit even if pDrawDirect throws.
			try
			{
				pDrawDirect();
			}
			finally
			{
				if (pImgFilePath != null)
				{
					cm = cmForTemporaryStorage;
				}
				else
				{
					pG.PageUnit = strUnit;
				}
			}
		}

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


			var bcd = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);

			//画像描画時
			Bitmap bmp = null;
			Graphics tentativeGrp = null;
			if (pImgFilePath != null)
			{
				tentativeGrp = pG;

				// This first canvas serves only the measuring pass; it is replaced once the narrow
				// width is known.
				pG = cm.GetCanvasAndGraphics(ref pWidth, ref pHeight, _unit, cm.dpi, pTw, pFont, _imgFormat, ref bmp);
			}

			var mtrxOld = pG.Transform;
			if (pAngle != 0 && pImgFilePath == null)
			{
				var mat = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
				pG.Transform = mat;
				mat.Dispose();

				pG.ScaleTransform(_scale, _scale);
			}


			var widthOfLine0 = pMinLineWidth + KuroBarChousei;
			var widthOfLine1 = pMinLineWidth * 2.5f + KuroBarChousei;
			var widthOfLine2 = pMinLineWidth + ShiroBarChousei;
			var widthOfLine3 = pMinLineWidth * 2.5f + ShiroBarChousei;
			// With JustWidth off and an odd narrow width, wide is 3× narrow; with JustWidth on,
			// the 2.5 ratio used in measuring is kept for drawing.
			if (pJustWidth == false && pMinLineWidth % 2 !=0)
			{
				widthOfLine1 = pMinLineWidth * 3 + KuroBarChousei;
				widthOfLine3 = pMinLineWidth * 3 + ShiroBarChousei;
			}
			var dots = new[] { widthOfLine0, widthOfLine1, widthOfLine2, widthOfLine3 };

			var numbers = "0123456789";
			var patterns = new[] { 0b11000, 0b00011, 0b00101, 0b00110, 0b01001, 0b01010, 0b01100, 0b10001, 0b10010, 0b10100 };
			var start = 0b101;
			var stop = 0b011;
			float pLeft = 0;



			var blackBarCount = 0;
			// Pass 0 measures in narrow-element units and counts black and white elements without
			// drawing; pass 1 rebuilds the widths from the derived narrow width and draws.
			for (var loop1 = 0; loop1 < 2; loop1++)
			{
				if (loop1 == 0)
				{
					widthOfLine0 = 1;
					widthOfLine2 = 1;
					widthOfLine1 = 2.5f;
					widthOfLine3 = 2.5f;

					// pMinLineWidth is 1 on entry, so with JustWidth off, pass 0 always measures
					// wide elements as 3.
					if (pJustWidth == false && pMinLineWidth % 2 !=0)
					{
						widthOfLine1 = 3;
						widthOfLine3 = 3;
					}
				}
				else
				{
					// Pass 1 applies the 3× rule only if the derived narrow width is odd.
					widthOfLine0 = pMinLineWidth + KuroBarChousei;
					widthOfLine1 = pMinLineWidth * 2.5f + KuroBarChousei;
					widthOfLine2 = pMinLineWidth + ShiroBarChousei;
					widthOfLine3 = pMinLineWidth * 2.5f + ShiroBarChousei;

					if (pJustWidth == false && pMinLineWidth % 2 !=0)
					{
						widthOfLine1 = pMinLineWidth * 3 + KuroBarChousei;
						widthOfLine3 = pMinLineWidth * 3 + ShiroBarChousei;
					}
				}

				dots[0] = widthOfLine0;
				dots[1] = widthOfLine1;
				dots[2] = widthOfLine2;
				dots[3] = widthOfLine3;

				// The offset and both counters restart each pass; pLeft is relative to pX.
				pLeft = 0;
				blackBarCount = 0;
				var whiteBarCount = 0;

				//--- 最左の境界線線幅取得 ---
				for (var i = 0; i < 3; i++)
				{
					var n = 0;
					var m = 2;
					if ((start & 0b100 >> i) != 0)
					{
						n = 1;
						m = 3;
					}
					if (i % 2 == 0)
					{
						// Bars are filled only in pass 1; pass 0 just advances pLeft and counts
						// the element.
						if (loop1 > 0)
						{
							pG.FillRectangle(Brushes.Black, new RectangleF(pX + pLeft, pY, dots[n], pHeight));
						}

						pLeft += dots[n];
						blackBarCount += 1;
					}
					else
					{
						pLeft += dots[m];
						whiteBarCount += 1;
					}
				}

				// Gaps widen pLeft but are not counted as white elements.
				pLeft += widthOfLine2;

				//--- コード部分の線幅取得 ---
				for (var i = 0; i < bcd.Length; i++)
				{
					// Digit text is drawn only in pass 1.
					if (loop1 > 0 && pTw && !pKintou)
					{
						pG.DrawString(bcd.Substring(i, 1), pFont, Brushes.Black, pX + pLeft, pY + pHeight + cm.CmTo(pG, 0.01f));
					}
					var number = bcd.Substring(i, 1);
					var numberIndex = numbers.IndexOf(number);
					// Invalid characters are caught in pass 0, before any bar or digit is drawn.
					if (numberIndex == -1)
					{
						if (pAngle != 0 && pImgFilePath == null)
						{
							pG.Transform = mtrxOld;
						}

						if (pImgFilePath != null)
						{
							pG.Dispose();
							bmp.Dispose();
							pG = tentativeGrp;
						}

						throw new errNEC2of5BadChar();
					}

					var pattern = patterns[numberIndex];
					for (var pi = 0; pi < 5; pi++)
					{
						var n = 0;
						var m = 2;
						if ((pattern & 0b10000 >> pi) != 0)
						{
							n = 1;
							m = 3;
						}
						if (pi % 2 == 0)
						{
							if (loop1 > 0)
							{
								pG.FillRectangle(Brushes.Black, new RectangleF(pX + pLeft, pY, dots[n], pHeight));
							}
							pLeft += dots[n];
							blackBarCount += 1;
						}
						else
						{
							pLeft += dots[m];
							whiteBarCount += 1;
						}
					}
					pLeft += widthOfLine2;
				}

				//--- 最右の境界線線幅部分取得 ---
				for (var i = 0; i < 3; i++)
				{
					var n = 0;
					var m = 2;
					if ((stop & 0b100 >> i) != 0)
					{
						n = 1;
						m = 3;
					}
					if (i % 2 == 0)
					{
						if (loop1 > 0)
						{
							pG.FillRectangle(Brushes.Black, new RectangleF(pX + pLeft, pY, dots[n], pHeight));
						}

						pLeft += dots[n];
						blackBarCount += 1;
					}
					else
					{
						pLeft += dots[m];
						whiteBarCount += 1;
					}
				}

				//------ 標準2of5に文字列描画（均等）
				if (loop1 > 0 && pTw && pKintou)
				{
					// pLeft started at 0, so it is already the drawn width.
					var dotSpace = (pLeft -
									   cm.PointTo(pG, pFont.SizeInPoints)
										   - cm.CmTo(pG, 0.1f)) / (bcd.Length - 1);
					for (var i = 0; i < bcd.Length; i++)
					{
						pG.DrawString(bcd.Substring(i, 1), pFont, Brushes.Black,
						pX + i * dotSpace + cm.CmTo(pG, 0.05f),
						pY + pHeight + cm.CmTo(pG, 0.01f));
					}
				}

				//---- バーの最小幅を再計算
				if (loop1 == 0)
				{
					if (pJustWidth == false)
					{
						// The target width, less all adjusters, is divided by the unit count and
						// truncated. For "12", pass 0 gives 8 + 2 × 10 + 7 = 35 units with 10
						// black and 6 white elements. With pWidth 400 and no adjusters, 400 / 35 =
						// 11.4 → 11, so pass 1 draws 385 pixels wide with wide elements of 33.
						pMinLineWidth = (int)((pWidth - blackBarCount * KuroBarChousei - whiteBarCount * ShiroBarChousei) / pLeft);
					}
					else
					{
						// With JustWidth the fractional narrow width is kept, so the bars stretch
						// toward the target width.
						pMinLineWidth = (pWidth - blackBarCount * KuroBarChousei - whiteBarCount * ShiroBarChousei) / pLeft;
					}
					// A target narrower than the unit count truncates to 0, so one pixel is the
					// floor.
					if (pMinLineWidth == 0)
					{
						pMinLineWidth = 1;
					}

					if (pImgFilePath != null)
					{
						pG.Dispose();
						bmp.Dispose();
						// The new canvas is exactly as wide as pass 1 draws: the unit count times
						// the narrow width, in pixels.
						pWidth = pLeft * pMinLineWidth;
						pG = cm.GetCanvasAndGraphics(pWidth, pHeight, GraphicsUnit.Pixel, cm.dpi, pTw, pFont, _imgFormat, ref bmp);
					}
				}
			}


			//--- サンプル表示 ---
			Util.DrawRedText(pG, pX, pY + pHeight - cm.PointTo(pG, 14));

			//回転を元に戻す
			pG.Transform = mtrxOld;


			// Saved and cleaned up the same way as in pDraw.
			if (pImgFilePath != null)
			{
				Util.SaveRotateImage(pAngle, bmp, pImgFilePath, _imgFormat);

				pG.Dispose();
				bmp.Dispose();
				pG = tentativeGrp;
			}
		}

	#endregion

	#region 5　配布先で文字列を表示する方法

		/// <summary>
		/// SVG出力用ファイルとして保存関数
		/// </summary>
		/// <param name="code">バーコードの元になる文字列</param>
		/// <param name="x">描画先：x座標(描画倍率なし mmベースのピクセル)</param>
		/// <param name="y">描画先：y座標(描画倍率なし mmベースのピクセル)</param>
		/// <param name="width">対象バーコードの：幅(描画倍率なし mmベースのピクセル)</param>
		/// <param name="height">対象バーコードの：高さ(描画倍率なし mmベースのピクセル)</param>
		/// <param name="filePath">画像ファイルパス</param>
	public void WriteSVG(string code, float x, float y, float width, float height, string filePath)
		{
			// Centimetres × 10 gives millimetres; the SVG uses mm for vertical positions and
			// 96-per-inch px for horizontal ones.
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

		private void pWriteSVG()
		{
			// Font properties are copied into the text attributes, with Size written as points.
			var fFont = pFont.Size;
			var bFont = pFont.Bold;
			var iFont = pFont.Italic;
			var uFont = pFont.Underline;
			var sFont = pFont.Strikeout;
			// The family name is taken in language id 1033 (English, US).
			var fName = pFont.FontFamily.GetName(1033);

			// A name not already ending in .svg or .svgz (case-insensitive) gets .svg appended,
			// e.g. "barcode" becomes "barcode.svg".
			if (pFilePath.Substring(pFilePath.Length - 5).ToLower() != ".svgz" && pFilePath.Substring(pFilePath.Length - 4).ToLower() != ".svg")
			{
				pFilePath = pFilePath + ".svg";
			}
			var writer = new System.Xml.XmlTextWriter(pFilePath, System.Text.Encoding.UTF8);
			writer.Formatting = System.Xml.Formatting.Indented;
			writer.WriteStartDocument();
			writer.WriteStartElement("svg");
			writer.WriteAttributeString("xmlns", "http://www.w3.org/2000/svg");
			writer.WriteAttributeString("xmlns:xlink", "http://www.w3.org/1999/xlink");



			// The raw code is encoded here, without the Common helper or the license checks used
			// on the GDI+ paths.
			var bcd = pCode;

			// Only two widths are needed, since SVG output has no bar adjusters.
			var widthOfLine0 = pMinLineWidth;
			var widthOfLine1 = pMinLineWidth * 2.5f;
			if (pMinLineWidth % 2 !=0)
			{
				widthOfLine1 = pMinLineWidth * 3;
			}
			var dots = new[] { widthOfLine0, widthOfLine1 };

			var numbers = "0123456789";
			var patterns = new[] { 0b11000, 0b00011, 0b00101, 0b00110, 0b01001, 0b01010, 0b01100, 0b10001, 0b10010, 0b10100 };
			var start = 0b101;
			var stop = 0b011;
			var pLeft = pX;
			// Baseline of the digits in mm: 0.04 plus the font size in mm, less 0.064 per point,
			// below the bars. For 9 pt this is pY + pHeight + 0.04 + 3.175 − 0.576 = pY + pHeight
			// + 2.639.
			var pTop = pY + pHeight + 0.04f + fFont / 72 * 25.4f - fFont * 0.032f * 2;


			//------ バーコード描画
			for (var loop1 = 0; loop1 < 2; loop1++)
			{
				// Pass 0 measures with narrow 1 and wide 3; pass 1 writes with the narrow width
				// derived from pWidth.
				if (loop1 == 0)
				{
					pMinLineWidth = 1;
				}
				widthOfLine0 = pMinLineWidth;
				widthOfLine1 = pMinLineWidth * 2.5f;

				if (pMinLineWidth % 2 !=0)
				{
					widthOfLine1 = pMinLineWidth * 3;
				}

				dots[0] = widthOfLine0;
				dots[1] = widthOfLine1;
				// Horizontal offsets are in 96-per-inch pixels, relative to pX.
				pLeft = 0;

				//--- 最左の境界線描画 ---
				for (var i = 0; i < 3; i++)
				{
					var n = 0;
					if ((start & 0b100 >> i) != 0)
					{
						n = 1;
					}
					if (loop1 > 0)
					{
						if (i % 2 == 0)
						{
							var dotCnt = 0;
							// Each black bar is written as one 1px vertical line per pixel column,
							// so a bar 5 wide becomes five line elements at consecutive x.
							while (dotCnt < dots[n])
							{
								writer.WriteStartElement("line");
								// x is pX converted from mm to px (÷ 25.4 × 96) plus the offset;
								// the y values stay in mm.
								writer.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString(pX / 25.4 * 96 + pLeft + dotCnt) + "px");
								writer.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
								writer.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString(pX / 25.4 * 96 + pLeft + dotCnt) + "px");
								writer.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight) + "mm");
								writer.WriteAttributeString(PmSvgAttr.Color.Name, "black");
								writer.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
								writer.WriteEndElement();

								dotCnt += 1;
							}
						}
					}
					pLeft += dots[n];
				}

				// Narrow gap after start and after each digit.
				pLeft += pMinLineWidth;


				//--- コード部分描画 ---
				for (var i = 0; i < bcd.Length; i++)
				{
					// Per-digit text is written in pass 1 at the digit's left edge, and the font
					// flags become attributes.
					if (loop1 > 0 && pTw && !pKintou)
					{
						writer.WriteStartElement("text");
						writer.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(pTop) + "mm");
						writer.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX / 25.4 * 96 + pLeft) + "px");
						writer.WriteAttributeString(PmSvgAttr.FontName.Name, fName);
						writer.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(fFont) + "pt");
						// Bold text gets a colour attribute plus the bold attribute; other text
						// gets only the paint colour.
						if (bFont)
						{
							writer.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							writer.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
						}
						else
						{
							writer.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
						}
						if (iFont)
						{
							writer.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
						}
						if (pFont.Strikeout)
						{
							if (pFont.Underline)
							{
								writer.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
							}
							else
							{
								writer.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
							}
						}
						else if (pFont.Underline)
						{
							writer.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
						}
						writer.WriteString(bcd.Substring(i, 1));
						writer.WriteEndElement();
					}

					var number = bcd.Substring(i, 1);
					var numberIndex = numbers.IndexOf(number);
					// Reached only in pass 0, when nothing but the header is written, so the file
					// is closed and deleted before throwing.
					if (numberIndex == -1)
					{
						writer.Close();
						System.IO.File.Delete(pFilePath);
						throw new errNEC2of5BadChar();
					}

					var pattern = patterns[numberIndex];
					for (var pi = 0; pi < 5; pi++)
					{
						var n = 0;
						if ((pattern & 0b10000 >> pi) != 0)
						{
							n = 1;
						}
						if (loop1 > 0)
						{
							if (pi % 2 == 0)
							{
								var dotCnt = 0;
								while (dotCnt < dots[n])
								{
									writer.WriteStartElement("line");
									writer.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString(pX / 25.4 * 96 + pLeft + dotCnt) + "px");
									writer.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
									writer.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString(pX / 25.4 * 96 + pLeft + dotCnt) + "px");
									writer.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight) + "mm");
									writer.WriteAttributeString(PmSvgAttr.Color.Name, "black");
									writer.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
									writer.WriteEndElement();

									dotCnt += 1;
								}
							}
						}
						pLeft += dots[n];
					}
					pLeft += pMinLineWidth;
				}

				//--- 最右の境界線描画 ---
				for (var i = 0; i < 3; i++)
				{
					var n = 0;
					if ((stop & 0b100 >> i) != 0)
					{
						n = 1;
					}
					if (loop1 > 0)
					{
						if (i % 2 == 0)
						{
							var dotCnt = 0;
							while (dotCnt < dots[n])
							{
								writer.WriteStartElement("line");
								writer.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString(pX / 25.4 * 96 + pLeft + dotCnt) + "px");
								writer.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
								writer.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString(pX / 25.4 * 96 + pLeft + dotCnt) + "px");
								writer.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight) + "mm");
								writer.WriteAttributeString(PmSvgAttr.Color.Name, "black");
								writer.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
								writer.WriteEndElement();
								dotCnt += 1;
							}
						}
					}
					pLeft += dots[n];
				}


				//------ 標準2of5に文字列描画（均等）
				if (loop1 > 0 && pTw && pKintou)
				{
					// 3.78 px is 1 mm at 96 px per inch and fFont / 72 × 96 is the font size in
					// px, so this matches the GDI+ even spacing; the 1.89 px below is the 0.5 mm
					// inset.
					var dotSpace = (Single)((pLeft - fFont / 72 * 96
									   - 3.78f) / (bcd.Length - 1));
					for (var i = 0; i < bcd.Length; i++)
					{
						writer.WriteStartElement("text");
						writer.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(pTop) + "mm");
						writer.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX / 25.4 * 96 + i * dotSpace + 1.89f) + "px"
										);
						writer.WriteAttributeString(PmSvgAttr.FontName.Name, fName);
						writer.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(fFont) + "pt");
						if (bFont)
						{
							writer.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							writer.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
						}
						else
						{
							writer.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
						}
						if (iFont)
						{
							writer.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
						}
						if (pFont.Strikeout)
						{
							if (pFont.Underline)
							{
								writer.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
							}
							else
							{
								writer.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
							}
						}
						else if (pFont.Underline)
						{
							writer.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
						}
						writer.WriteString(bcd.Substring(i, 1));
						writer.WriteEndElement();
					}
				}

				//---- バーの最小幅を再計算
				if (loop1 == 0)
				{
					// Target width in px divided by the unit count, then truncated. For "12" at 40
					// mm: 40 / 25.4 × 96 = 151.2 px, and 151.2 / 35 = 4.3 → 4, so pass 1 uses
					// narrow 4 and wide 10.
					pMinLineWidth = (int)(pWidth / 25.4 * 96 / pLeft);
					if (pMinLineWidth == 0)
					{
						pMinLineWidth = 1;
					}
				}
			}

			//--- サンプル表示 ---
			if (!cm.Seihin)
			{
				// Without the product flag, a red SAMPLE label is written near the top-left.
				writer.WriteStartElement("text");
				writer.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(pY + 5) + "px");
				writer.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX) + "px");
				writer.WriteAttributeString(PmSvgAttr.FontName.Name, "Times New Roman");
				writer.WriteAttributeString(PmSvgAttr.FontSize.Name, "9pt");
				writer.WriteAttributeString(PmSvgAttr.PaintColor.Name, "RED");
				writer.WriteString("SAMPLE");
				writer.WriteEndElement();
			}


			// Closes the svg root element, then flushes and closes the file.
			writer.WriteEndElement();
			writer.WriteEndDocument();
			writer.Flush();
			writer.Close();
		}
	#endregion

	#endregion
	}
}
