/*
 * Draws an NW-7 barcode from a string, either onto a caller's Graphics or into a bitmap that is
 * then saved as an image file, and can also write the barcode as SVG. Each public entry point
 * stores its arguments in instance fields and then calls a private worker (pDraw, pDrawDelicate,
 * pDrawDirect, pWriteSVG) that reads those fields, so calls on one instance must not overlap.
 * Every worker uppercases the code and wraps it in C start/stop characters unless it already
 * begins and ends with A–D. It then looks each character up in a 20-entry pattern table and turns
 * seven pattern bits into alternating bars and spaces, where a set bit means a wide element. The
 * bitmap modes differ in how widths are found: stretching a one-pixel-high metafile, fixed widths
 * from a minimum line width, or a measuring pass that derives that minimum from a target width. In
 * file mode pG is swapped for a temporary canvas, and cm for a clone that is put back when the
 * worker returns.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;


namespace Pelrira.BarCode
{
	/// <summary>
	/// NW7の作成を行うインターフェイスIBarCodeを実装するクラス。
	/// </summary>
	internal class NW7 : IBarCode
	{
		/// <summary>
		/// Target surface. In file mode it is temporarily replaced by the Graphics of a bitmap
		/// canvas, and restored from orgG at the end of the worker and before the bad-character
		/// throws.
		/// </summary>
		private Graphics pG;
		/// <summary>
		/// Top-left of the barcode in the current worker's units. File modes reset it to 0 so the
		/// barcode starts at the canvas corner, DrawDirect converts it to pixels, and WriteSVG
		/// converts it to millimetres.
		/// </summary>
		private float pX;
		private float pY;
		private float pHeight;
		private float pWidth;
		/// <summary>
		/// Passed to cm.Rotate when drawing on pG, or to Util.SaveRotateImage when saving a file; a
		/// value of 0 skips the on-screen rotation.
		/// </summary>
		private float pAngle;
		/// <summary>
		/// SVG output path; pWriteSVG appends ".svg" when the path ends in neither .svg nor .svgz.
		/// </summary>
		private string pFilePath;
		/// <summary>
		/// Added to every black bar's width in the DrawDelicate and DrawDirect modes; also exposed
		/// as BlackBarAdjusterByDot.
		/// </summary>
		private float pKuroBarChousei;
		/// <summary>
		/// Added to every white element's width in the DrawDelicate and DrawDirect modes; also
		/// exposed as WhiteBarAdjusterByDot.
		/// </summary>
		private float pShiroBarChousei;
		/// <summary>
		/// Default image path set by the file constructor; null means drawing goes to pG. A
		/// non-null path given to a drawing call overrides it for that call only.
		/// </summary>
		private string _imgFilePath;
		/// <summary>
		/// Path in effect for the current call. Every bitmap worker checks it to choose between
		/// drawing on pG and drawing into a bitmap that is saved.
		/// </summary>
		private string pImgFilePath;
		/// <summary>
		/// Unit of the width and height used when Draw and DrawDirect create a file canvas, and the
		/// unit from which DrawDelicate converts its height to pixels.
		/// </summary>
		private GraphicsUnit _unit;
		/// <summary>
		/// When true, DrawDirect keeps a fractional minimum line width and always uses 2.5× wide
		/// elements, so the bars fill the requested width; when false, the width is truncated to
		/// whole units.
		/// </summary>
		private bool pJustWidth;
		/// <summary>
		/// Width of a narrow element. DrawDelicate takes it from the caller, while DrawDirect and
		/// WriteSVG overwrite it with a value derived from the target width.
		/// </summary>
		private float pMinLineWidth = 2f;
		private string pCode = "";
		/// <summary>
		/// Supplies dpi, licence flags, unit conversions, canvas creation and rotation. File-mode
		/// calls clone it first and assign the clone back afterwards, so changes such as the 600
		/// dpi default do not outlast the call.
		/// </summary>
		private Common cm = new Common();
		/// <summary>
		/// When false, the printed text skips the first and last characters of the wrapped code;
		/// the bars still include them.
		/// </summary>
		private bool pDispStartStopCode = true;
		private ImageFormat _imgFormat = ImageFormat.Png;

		#region 構築子

		/// <summary>
		/// このクラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="g">描画に使用するGraphicsオブジェクト</param>
		public NW7(Graphics g)
		{
			// Screen mode: no default file path is set, so drawing calls render onto g unless they
			// are given a path.
			pG  = g;

			cm	= new Common();

			_imgFilePath = null;

			_imgFormat = ImageFormat.Png;
			_unit = GraphicsUnit.Pixel;
		}


		/// <summary>
		/// このクラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="imgFilePath">出力するイメージファイルのパス</param> 
		/// <param name="imgFormat">出力するイメージファイルの形式</param> 
		public NW7(string imgFilePath,  ImageFormat imgFormat)
		{
			cm	= new Common();

			// File mode starts at 600 dpi; ImgDpi can change this before drawing.
			cm.dpi = 600;

			_imgFilePath = imgFilePath;
			_imgFormat = imgFormat;
			_unit = GraphicsUnit.Pixel;
		}

		#endregion 構築子
		#region プロパティ

		/// <summary>
		/// バーコードの下に解読用の英数字を印字するかどうか
		/// </summary>
		public bool  TextWrite
		{
			get { return pTw; }
			set { pTw  = value; }
		}
		private bool pTw = true;


		/// <summary>
		/// 印字する解読用の英数字の，文字幅を均等にするかどうか（等幅印字
		/// </summary>
		public bool  TextKintou
		{
			// True spreads the text characters evenly across the barcode; false puts each one at
			// the left edge of its own bar pattern.
			get { return pKintou; }
			set { pKintou = value; }
		}
		private bool pKintou = true;

		/// <summary>
		/// 印字する解読用の英数字のフォント
		/// </summary>
		public System.Drawing.Font TextFont
		{
			get { return pFont; }
			set { pFont = value; }
		}
		/// <summary>
		/// Default text font. GetParaBarcodeOffice receives it by ref and can replace it.
		/// </summary>
		private Font pFont = new Font("Arial", 9);

		/// <summary>
		/// バーコードを指定した角度回転させて描画する。
		/// </summary>
		public float  RotateAngle
		{
			get { return pAngle; }
			set { pAngle = value; }
		}

		/// <summary>
		/// Used only when drawing on pG with a rotation: it scales the rotation origin passed to
		/// cm.Rotate and is then applied with ScaleTransform.
		/// </summary>
		private float _scale = 1f;

		/// <summary>
		/// バーコードを描画する時それに掛ける倍率。
		/// </summary>
		internal float DrawScale
		{
			get { return _scale; }
			set { _scale = value; }
		}

		/// <summary>
		/// DrawDirect(…)でバーコードの幅を指定した幅にちょうど合わせるかどうか。
		/// </summary>
		public bool  JustWidthInDrawDirect
		{
			get { return pJustWidth; }
			set { pJustWidth = value; }
		}


		/// <summary>
		/// （印字）解読文字をスタート/ストップコードも含めて印字するかどうか
		/// </summary>
		public bool  DispStartStopCode
		{
			get { return pDispStartStopCode; }
			set { pDispStartStopCode = value; }
		}


		/// <summary>
		/// 微細化描画処理の場合バーコードの黒棒の太さ調整値
		/// </summary>
		public float KuroBarChousei
		{
			get { return pKuroBarChousei; }
			set { pKuroBarChousei = value; }
		}

		/// <summary>
		/// 微細化描画処理の場合バーコードの黒棒の太さ調整値
		/// </summary>
		public float BlackBarAdjusterByDot
		{
			// Shares its field with KuroBarChousei, so setting either property changes both.
			get { return pKuroBarChousei; }
			set { pKuroBarChousei = value; }
		}


		/// <summary>
		/// 微細化描画処理の場合バーコードの白棒の太さ調整値
		/// </summary>
		public float ShiroBarChousei
		{
			get { return pShiroBarChousei; }
			set { pShiroBarChousei = value; }
		}


		/// <summary>
		///  微細化描画処理の場合バーコードの白棒の太さ調整値
		/// </summary>
		public float WhiteBarAdjusterByDot
		{
			// Shares its field with ShiroBarChousei, so setting either property changes both.
			get { return pShiroBarChousei; }
			set { pShiroBarChousei = value; }
		}


		/// <summary>
		/// 作成する画像ファイルのイメージサイズを指定するための単位
		/// </summary>
		public GraphicsUnit ImgDrawUnit
		{
			get { return _unit; }
			set { _unit = value; }
		}


		/// <summary>
		/// 作成する画像ファイルの解像度(dpi)
		/// </summary>
		public float ImgDpi
		{
			// Kept in cm; file-mode drawing treats 0 as 600 for the duration of a call.
			get { return cm.dpi; }
			set { cm.dpi = value; }
		}

		#endregion プロパティ
		#region 一般的な描画メソッド

		/// <summary>
		/// バーコードを描画。
		/// </summary>
		/// <param name="code">描画するバーコードとして使用するキャラクタ</param>
		/// <param name="x">バーコードを描画する座標（X）</param>
		/// <param name="y">バーコードを描画する座標（Y）</param>
		/// <param name="width">バーコードを描画する幅</param>
		/// <param name="height">バーコードを描画する高さ</param>
		public void Draw(string code, float x, float y, float width, float height)
		{
			// A null path lets the constructor's default path, if any, decide between screen and
			// file output.
			Draw(code, x, y, width, height, null);
		}


		/// <summary>
		/// バーコードを描画。
		/// </summary>
		/// <param name="code">描画するバーコードとして使用するキャラクタ</param>
		/// <param name="x">バーコードを描画する座標（X）</param>
		/// <param name="y">バーコードを描画する座標（Y）</param>
		/// <param name="width">バーコードを描画する幅</param>
		/// <param name="height">バーコードを描画する高さ</param>
		/// <param name="imgFilePath">出力するイメージファイルのパス</param> 
		public void Draw(string code, float x, float y, float width, float height, string imgFilePath)
		{
			Common newCm = null;
			
			// Stored in fields because pDraw reads them instead of taking parameters.
			pX		= x;
			pY		= y;
			pCode	= code;
			pWidth	= width;
			pHeight	= height;

			pImgFilePath = _imgFilePath;
			if(imgFilePath != null)
			{
				pImgFilePath = imgFilePath;
			}

			if(pImgFilePath != null)
			{
				// The clone is taken before the dpi default is applied, so restoring it afterwards
				// leaves a caller's dpi of 0 unchanged.
				newCm = cm.Clone();

				if(cm.dpi == 0) {
					cm.dpi = 600;
				}

				// The file canvas is sized to the barcode, so drawing starts at its origin and the
				// x and y arguments are ignored.
				pX = 0;
				pY = 0;
			}

			pDraw();

			if(pImgFilePath != null)
			{
				cm = newCm;
			}
		}


		/// <summary>
		/// バーコードを描画。
		/// </summary>
		private void pDraw()
		{
			// Both flag checks run before any canvas or transform is touched, so a throw here
			// leaves pG as it was.
			if (cm.flgDateOut == true )
			{
				throw new Exception("試用期間が終了しています。");
			}

			if (cm.flgStopLicense == true)
			{
				throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
			}

			// Returns the text to encode, and can replace the font and height through their ref
			// parameters.
			string	tmp = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);
			string headChar, tailChar;
			string StartStop_;
			bool flgStartStopChar_inCode = false;

			// Taken before ToUpper, so printed start/stop characters keep the caller's case while
			// encoding uses the uppercase copy.
			string startCode = tmp.Substring(0, 1);
			string stopCode = tmp.Substring(tmp.Length - 1, 1);

			tmp = tmp.ToUpper();

			Bitmap	bmp = null;

			Graphics	orgG = null;
			if(pImgFilePath != null)
			{
				orgG = pG;
				// Creates the bitmap canvas from width and height in _unit at cm.dpi; both values
				// are passed by ref so the call can update them. The caller's Graphics is kept in
				// orgG.
				pG	 = cm.GetCanvasAndGraphics(ref pWidth, ref pHeight, _unit, cm.dpi, pTw, pFont, _imgFormat, ref bmp);
			}

			// Restored at the end and before the character-table error, so an applied rotation is
			// undone on those paths.
			Matrix	org = pG.Transform;
			// Image files are rotated when saved by Util.SaveRotateImage, so the file canvas
			// itself is drawn unrotated.
			if(pAngle != 0 && pImgFilePath == null)
			{
				Matrix matrix = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);

				pG.Transform	= matrix;
				matrix.Dispose();

				// Scaling follows the rotation matrix, so the coordinates below stay in unscaled
				// units.
				pG.ScaleTransform(_scale, _scale);
			}



			//スタート／ストップ文字の存在をチェック
			headChar = tmp.Substring(0, 1);
			tailChar = tmp.Substring(tmp.Length - 1, 1);
			// Both ends in A–D means the code already carries its own start and stop characters;
			// for example, "a123b" becomes "A123B" and is encoded as it stands.
			if((headChar == "A" || headChar == "B" || headChar == "C" || headChar == "D") &&
				(tailChar == "A" || tailChar == "B" || tailChar == "C" || tailChar == "D"))
			{
				StartStop_				  = tmp;
				flgStartStopChar_inCode = true;
			}
			else
			{
				// A start/stop character at only one end is rejected; for example, "A123" throws.
				// In file mode the temporary canvas is disposed and pG restored first.
				if(headChar == "A" || headChar == "B" || headChar == "C" || headChar == "D" || 
					tailChar == "A" || tailChar == "B" || tailChar == "C" || tailChar == "D")
				{
					if(pImgFilePath != null) { pG.Dispose(); bmp.Dispose(); pG = orgG; }
					throw new errNW7BadChar(tmp);
				}

				// Neither end is a start/stop character, so C is added on both sides: "123"
				// becomes "C123C".
				StartStop_ = "C" + tmp + "C";
			}

			// A character's position in this string is its index into c128, so the two must stay
			// aligned entry for entry.
			string c128CharSet = "ABCD.+:/$-0123456789";
			int[]  c128 = {26, 41, 11, 14, 84, 21, 69, 81, 24, 12, 3, 6, 9, 96, 18, 66, 33, 36, 48, 72};
			// Height of the intermediate metafile. Bars are one unit tall there and are stretched
			// to pHeight by DrawImage.
			int    h			 = 1;

			//細いバーと太いバーの幅（ドット数）
			float narrowBar = 4F;
			float wideBar = 10F;
			// Indexed by the pattern bit: 0 gives narrow, 1 gives wide, so the 4:10 ratio makes
			// wide elements 2.5 times narrow ones.
			float[] barCh = {narrowBar, wideBar};

			// バーコード全体の幅（ドット数）
			float WIDTH = 0;
			// This pass only measures. A character with w wide elements costs 7×4 + w×6 + 8 units,
			// so two wide elements give 48; the total becomes the metafile frame width.
			for(int i = 0; i < StartStop_.Length; i++)
			{
				string cChar = StartStop_.Substring (i, 1);
				int    cNo	 = c128CharSet.IndexOf (cChar);

				// A character outside the table throws after the rotation is undone and any file
				// canvas is disposed.
				if(cNo == -1)
				{
					if(pAngle != 0 && pImgFilePath == null)
					{
						pG.Transform	= org;
					}

					if(pImgFilePath != null) { pG.Dispose(); bmp.Dispose(); pG = orgG; }
					throw new errNW7BadChar(cChar);
				}

				// Mask at the seventh bit; shifting it right by j reads the pattern from the
				// highest of seven bits down, one bit per element.
				int g = 0x40;

				for(int j = 0; j < 7; j++)
				{
					int iw = 0;

					// cNo 番目の記号キャラクタのｊバー目のビットが立っていれば、
					// 太いバー
					if ((c128[cNo] & (g >> j)) != 0)
					{
						iw = 1;
					}

					WIDTH += barCh[iw];
				}

				// Gap between characters: two narrow widths.
				WIDTH += narrowBar * 2;
			}


			//バーコード描画

			var pageUnit = pG.PageUnit;
			// GetHdc and the metafile frame work in pixels; the page unit is switched only for
			// this step and restored straight after.
			pG.PageUnit = GraphicsUnit.Pixel;


			// The device context serves only as the metafile's reference device. It is released
			// before pG is used again, because a Graphics cannot draw while its HDC is held.
			IntPtr hdc = pG.GetHdc();

			// In-memory metafile WIDTH by 1 pixel. Bars recorded into it as rectangles keep their
			// proportions when the image is stretched to pWidth.
			Image avHDC = new Metafile(new MemoryStream(), 
									   hdc, 
									   new RectangleF (0, 0, WIDTH, h), 
									   MetafileFrameUnit.Pixel);

			pG.ReleaseHdc(hdc);

			Graphics iG = Graphics.FromImage(avHDC);
			iG.PageUnit = GraphicsUnit.Pixel;

			pG.PageUnit = pageUnit;

			// iStart..iEnd selects the characters that get text. With start/stop hidden, the first
			// and last are skipped and dpX is two entries shorter.
			int iStart = 0;
			int iEnd = StartStop_.Length;
			float[] dpX;
			dpX      = new float[StartStop_.Length];
			if(!pDispStartStopCode)
			{
				iStart = 1;
				iEnd = StartStop_.Length - 1;
				dpX      = new float[StartStop_.Length - 2];
			}

			// The drawing pass repeats the width sum, so WIDTH ends equal to the total measured
			// above.
			WIDTH = 0;

			int dpXNo = 0;
			int j1	  = 0;

			for(int i = 0; i < StartStop_.Length; i++)
			{
				// Records each text character's left edge in metafile units, filling dpX from
				// index 0.
				if(pTw && !pKintou && i >= iStart  && i < iEnd)
				{
					dpX[dpXNo++] = WIDTH;
				}

				string cChar = StartStop_.Substring(i, 1);
				int	   cNo   = c128CharSet.IndexOf (cChar);
				
				int	g = 0x40;

				for(j1 = 0; j1 < 7; j1++)
				{
					int	 iw = 0;

					if((c128[cNo] & (g >> j1)) != 0)
					{
						iw = 1;
					}

					// バーを描画
					if(j1 % 2 == 0)
					{
						// Even j are black bars; odd j are spaces that only advance WIDTH. Each
						// character therefore has four bars and three spaces.
						iG.FillRectangle(
							Brushes.Black, 
							new RectangleF(WIDTH, 0, barCh[iw], h)
						);
					}

					WIDTH += barCh[iw];
				}

				WIDTH += narrowBar * 2;
			}

			// Disposing iG completes the recording before the metafile is drawn.
			iG.Dispose();


			//avHDCを拡大/縮小して、バーコードを描画
			pG.DrawImage(avHDC, pX, pY, pWidth, pHeight);
			avHDC.Dispose();
			iG	  = null;
			avHDC = null;


			//解読文字描画

			int hei = System.Convert.ToInt32(pHeight);

			// Text sits just under the bars at pY + (hei + 0.01 cm) × pHeight / hei. hei is
			// pHeight rounded to an integer, so the factor is close to 1; a pHeight of 40.4 gives
			// a hei of 40.
			if(pTw)
			{
				if(!pKintou)
				{
					//文字の移動なし
					for(int i = iStart; i < iEnd; i++)
					{
						if(pDispStartStopCode)
						{
							// Start and stop characters that were in the input are printed in the
							// caller's case; added C characters go through the normal branch.
							if((i == iStart) && flgStartStopChar_inCode)
							{//開始文字

								// dpX[i] × pWidth / WIDTH maps a metafile position onto the
								// stretched drawing; for example, 36 of 360 units on a barcode 180
								// wide lands 18 right of pX.
								pG.DrawString(startCode, pFont , Brushes.Black, pX + dpX[i] * pWidth / WIDTH, pY + (hei + cm.CmTo(pG, 0.01f)) * pHeight / hei );
							}
							else if((i == iEnd - 1) && flgStartStopChar_inCode)
							{//終了文字

								pG.DrawString(stopCode, pFont , Brushes.Black, pX + dpX[i] * pWidth / WIDTH, pY + (hei + cm.CmTo(pG, 0.01f)) * pHeight / hei );
							}
							else
							{//通常の文字

								pG.DrawString(StartStop_.Substring(i, 1), pFont , Brushes.Black, pX + dpX[i] * pWidth / WIDTH, pY + (hei + cm.CmTo(pG, 0.01f)) * pHeight / hei );
							}
						}
						else
						{
							// With start/stop hidden, dpX was filled starting from character 1, so
							// character i's position is stored at dpX[i − 1].
							pG.DrawString(StartStop_.Substring(i, 1), pFont , Brushes.Black, pX + dpX[i - 1] * pWidth / WIDTH, pY + (hei + cm.CmTo(pG, 0.01f)) * pHeight / hei );
						}
					}
				}
				else
				{
					//文字の移動あり
					if(pDispStartStopCode)
					{
						// Even spacing: the width less the font size and 0.1 cm, divided over
						// length − 1 gaps. If that leaves 120 for seven characters, pLet is 20,
						// and each character starts 0.05 cm right of pX + i × pLet.
						float  pLet = (pWidth - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (StartStop_.Length - 1);
						for(int i = iStart; i < iEnd; i++)
						{
							if((i == iStart) && flgStartStopChar_inCode)
							{//開始文字
								pG.DrawString(startCode, pFont , Brushes.Black, pX + i * pLet + cm.CmTo(pG, 0.05f), pY + (hei + cm.CmTo(pG, 0.01f)) * pHeight / hei );
							}
							else if((i == iEnd - 1) && flgStartStopChar_inCode)
							{//終了文字

								pG.DrawString(stopCode, pFont , Brushes.Black, pX + i * pLet + cm.CmTo(pG, 0.05f), pY + (hei + cm.CmTo(pG, 0.01f)) * pHeight / hei );
							}
							else
							{//通常の文字

								pG.DrawString(StartStop_.Substring(i, 1), pFont , Brushes.Black, pX + i * pLet + cm.CmTo(pG, 0.05f), pY + (hei + cm.CmTo(pG, 0.01f)) * pHeight / hei );
							}
						}
					}
					else
					{
						// With start/stop hidden there are two fewer characters, so there are
						// length − 3 gaps, and the index i − 1 puts the first shown character at
						// the left.
						float pLet = (pWidth - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (StartStop_.Length - 2 - 1);
						for(int i = iStart; i < iEnd; i++)
						{
							pG.DrawString(StartStop_.Substring(i, 1), pFont , Brushes.Black, pX + (i - 1) * pLet + cm.CmTo(pG, 0.05f), pY + (hei + cm.CmTo(pG, 0.01f)) * pHeight / hei );
						}
					}
				}
			}

			// Util.DrawRedText receives a point 14 points above the barcode's bottom edge.
			Util.DrawRedText(pG, pX, pY + pHeight - cm.PointTo(pG, 14));
			// The caller's transform is put back before any file is saved or the caller's Graphics
			// is restored.
			pG.Transform = org;


			if(pImgFilePath != null)
			{
				// The file is rotated by pAngle as it is saved; then the canvas is disposed and
				// the caller's Graphics restored.
				Util.SaveRotateImage(pAngle, bmp, pImgFilePath, _imgFormat);

				pG.Dispose();
				bmp.Dispose();

				pG = orgG;
			}
		}
		#endregion 一般的な描画メソッド
		#region バーコード微細化描画メソッド

		/// <summary>
		/// バーコードを描画。
		/// 微細化モードで描画を行う。コードに英大文字が使用できないNW-7用のバーコードでは、
		/// 入力したコードの前後にスタートキャラクタ、ストップキャラクタを付加します。
		/// </summary>
		/// <param name="code">描画するバーコードとして使用するキャラクタ</param>
		/// <param name="x">バーコードを描画する座標（X）</param>
		/// <param name="y">バーコードを描画する座標（Y）</param>
		/// <param name="minLineWidth">描画最小線幅</param>
		/// <param name="height">バーコードを描画する高さ</param>
		public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
		{
			DrawDelicate(code, x, y, minLineWidth, height, null);
		}


		/// <summary>
		/// バーコードを描画。
		/// 微細化モードで描画を行う。コードに英大文字が使用できないNW-7用のバーコードでは、
		/// 入力したコードの前後にスタートキャラクタ、ストップキャラクタを付加します。
		/// </summary>
		/// <param name="code">描画するバーコードとして使用するキャラクタ</param>
		/// <param name="x">バーコードを描画する座標（X）</param>
		/// <param name="y">バーコードを描画する座標（Y）</param>
		/// <param name="minLineWidth">描画最小線幅</param>
		/// <param name="height">バーコードを描画する高さ</param>
		/// <param name="imgFilePath">出力するイメージファイルのパス</param> 
		public void DrawDelicate(string code, float x, float y, float minLineWidth, float height, string imgFilePath)
		{
			Common newCm = null;
			
			pX				= x;
			pY				= y;
			pCode			= code;
			// This mode takes a minimum line width instead of a total width; the barcode's overall
			// width follows from the code length.
			pMinLineWidth	= minLineWidth;
			pHeight			= height;


			pImgFilePath = _imgFilePath;
			if(imgFilePath != null)
			{
				pImgFilePath = imgFilePath;
			}

			// File-mode setup is the same as in Draw: cm is cloned before the dpi default, and
			// drawing starts at the canvas origin.
			if(pImgFilePath != null)
			{
				newCm = cm.Clone();

				if(cm.dpi == 0) {
					cm.dpi = 600;
				}

				pX = 0;
				pY = 0;
			}

			pDrawDelicate();
			
			if(pImgFilePath != null) {
				cm = newCm;
			}
		}


		/// <summary>
		/// バーコードを描画。
		/// </summary>
		private void pDrawDelicate()
		{

			if (cm.flgDateOut == true )
			{
				throw new Exception("試用期間が終了しています。");
			}

			if (cm.flgStopLicense == true)
			{
				throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
			}

			// The same start/stop rules as pDraw, but the printed text uses the uppercase form.
			string tmp = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight).ToUpper();

			Bitmap	bmp = null;

			Graphics orgG = null;
			if(pImgFilePath != null) {
				orgG = pG;
				// Height is converted from _unit to pixels. The width is unknown until the bars
				// are laid out, so the canvas is 256 × 1024 pixels wide and is cropped to Lpos
				// later.
				pHeight = cm.ToPixel(_unit, pHeight);
				pG = cm.GetCanvasAndGraphics(256 * 1024, ref pHeight, GraphicsUnit.Pixel, cm.dpi, pTw, pFont, _imgFormat, ref bmp);
			}


			Matrix org = pG.Transform;

			if(pAngle != 0 && pImgFilePath == null)
			{
				Matrix matrix = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);

				pG.Transform	= matrix;
				matrix.Dispose();

				pG.ScaleTransform(_scale, _scale);
			}

			//スタート／ストップ文字の存在をチェック
			string startChar = tmp.Substring(0, 1);
			string stopChar = tmp.Substring(tmp.Length - 1, 1);
			string StartStop_;

			if((startChar == "A" || startChar == "B" || startChar == "C" || startChar == "D") && 
				(stopChar == "A" || stopChar == "B" || stopChar == "C" || stopChar == "D"))
			{
				StartStop_ = tmp;
			}
			else
			{
				if(startChar == "A" || startChar == "B" || startChar == "C" || startChar == "D" || 
					stopChar == "A" || stopChar == "B" || stopChar == "C" || stopChar == "D")
				{
					if(pImgFilePath != null) { pG.Dispose(); bmp.Dispose(); pG = orgG; }
					throw new errNW7BadChar(tmp);
				}

				StartStop_ = "C" + tmp + "C";
			}

			//黒棒総太さ
			float kuroL = pMinLineWidth + pKuroBarChousei;
			float kuroS = pMinLineWidth * 2.5F + pKuroBarChousei;

			//白棒総太さ
			float shirL = pMinLineWidth + pShiroBarChousei;
			float shirS = pMinLineWidth * 2.5F + pShiroBarChousei;

			// An odd minimum switches wide elements to 3×: a minimum of 2 gives 2 and 5, a minimum
			// of 3 gives 3 and 9.
			if(pMinLineWidth % 2 != 0)
			{
				kuroS = pMinLineWidth * 3F + pKuroBarChousei;
				shirS = pMinLineWidth * 3F + pShiroBarChousei;
			}

			// Black narrow, black wide, white narrow, white wide: iw picks 0 or 1 for bars, and gp
			// picks 2 or 3 for spaces.
			float[] barCh = {kuroL, kuroS, shirL, shirS};

			string c128CharSet = "ABCD.+:/$-0123456789";
			int[]  c128 = {26, 41, 11, 14, 84, 21, 69, 81, 24, 12, 3, 6, 9, 96, 18, 66, 33, 36, 48, 72};

			int iStart	= 0;
			int iEnd	= StartStop_.Length;
			if(!pDispStartStopCode)
			{
				iStart = 1;
				iEnd = StartStop_.Length - 1;
			}

			// Running x in pG units. It places every element and, in file mode, also gives the
			// crop width.
			float Lpos = pX;



			for(int i = 0; i < StartStop_.Length; i++)
			{
				//解読文字描画
				if(pTw && !pKintou && i >= iStart && i < iEnd)
				{
					// Text is drawn at the current x before the character's bars, so it starts at
					// that character's left edge, 0.01 cm below the bars.
					pG.DrawString(StartStop_.Substring(i, 1), 
								  pFont, 
								  Brushes.Black, 
								  Lpos, 
								  pY + pHeight + cm.CmTo(pG, 0.01F));
				}


				//バーコード描画
				string cChar = StartStop_.Substring(i, 1);
				int	cNo = c128CharSet.IndexOf(cChar);

				if(cNo == -1)
				{

					if(pAngle != 0 && pImgFilePath == null)
					{
						pG.Transform	= org;
					}

					if(pImgFilePath != null) { pG.Dispose(); bmp.Dispose(); pG = orgG; }
					throw new errNW7BadChar(cChar);
				}

				int g = 0x40;

				for(int j = 0; j < 7; j++)
				{
					int		iw = 0, gp = 2;
	
					if((c128[cNo] & (g >> j)) != 0)
					{
						iw = 1;
						gp = 3;
					}

					//バーを描画
					if(j % 2 == 0)
					{
						// Only bars are filled; spaces advance Lpos by their white width and leave
						// the background showing.
						pG.FillRectangle(
							Brushes.Black, 
							new RectangleF(Lpos, pY, barCh[iw], pHeight)
						);
					
						Lpos += barCh[iw];
					}
					else
					{
						Lpos += barCh[gp];
					}
				}

				// Gap between characters: two narrow white widths, adjuster included.
				Lpos += shirL * 2;
			}


			//レイアウト用
			if(pTw && pKintou)
			{
				int posPoint = 0;
				if(!pDispStartStopCode)
				{
					posPoint = 2;
				}

				// Uniform spacing as in pDraw, but over the laid-out width Lpos − pX. A posPoint
				// of 2 removes the hidden start and stop from both the gap count and the loop
				// range.
				float cul =  (Lpos - pX - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1F)) / (StartStop_.Length - posPoint - 1);
				for (int i = posPoint / 2; i < StartStop_.Length - posPoint / 2; i++)
				{
					pG.DrawString(StartStop_.Substring(i,1), pFont, Brushes.Black, pX + (i - posPoint / 2) * cul + cm.CmTo(pG, 0.05f), pY + pHeight + cm.CmTo(pG, 0.01f));
				}
			}


			Util.DrawRedText(pG, pX, pY + pHeight - cm.PointTo(pG, 14));
			pG.Transform = org;

			if(pImgFilePath != null)
			{
				// Crops the oversized canvas to the drawn width before rotating and saving; pX is
				// 0 in file mode, so Lpos equals the barcode width.
				Rectangle rect = new Rectangle(0, 0, (int)Lpos, bmp.Height);
				Bitmap biRotSrc = bmp.Clone(rect, bmp.PixelFormat);
				Util.SaveRotateImage(pAngle, biRotSrc, pImgFilePath, _imgFormat);

				pG.Dispose();
				bmp.Dispose();
				biRotSrc.Dispose();

				pG = orgG;
			}
		}
		#endregion バーコード微細化描画メソッド
		#region バーコード旧式描画メソッド

		/// <summary>
		/// バーコードを描画。
		/// </summary>
		/// <param name="code">描画するバーコードとして使用するキャラクタ</param>
		/// <param name="x">バーコードを描画する座標（X）</param>
		/// <param name="y">バーコードを描画する座標（Y）</param>
		/// <param name="width">バーコードを描画する幅</param>
		/// <param name="height">バーコードを描画する高さ</param>
		public void DrawDirect(string code, float x, float y, float width, float height)
		{
			DrawDirect(code, x, y, width, height, null);
		}


		/// <summary>
		/// バーコードを描画。
		/// </summary>
		/// <param name="code">描画するバーコードとして使用するキャラクタ</param>
		/// <param name="x">バーコードを描画する座標（X）</param>
		/// <param name="y">バーコードを描画する座標（Y）</param>
		/// <param name="width">バーコードを描画する幅</param>
		/// <param name="height">バーコードを描画する高さ</param>
		/// <param name="imgFilePath">出力するイメージファイルのパス</param> 
		public void DrawDirect(string code, float x, float y, float width, float height, string imgFilePath)
		{
			Common newCm = null;
			
			// Holds pG's page unit for restoring; it stays Pixel in file mode, where pG's unit is
			// left alone.
			GraphicsUnit orgUnit = GraphicsUnit.Pixel;

			pImgFilePath = _imgFilePath;
			if(imgFilePath != null)
			{
				pImgFilePath = imgFilePath;
			}

			if(pImgFilePath != null)
			{
				newCm = cm.Clone();

				if(cm.dpi == 0) {
					cm.dpi = 600;
				}

				pX = 0;
				pY = 0;
				pHeight = height;
				pWidth = width;
			}
			else
			{
				// Screen mode converts every coordinate to pixels and switches pG to pixel units,
				// so element widths are measured in device pixels.
				orgUnit = pG.PageUnit;
				
				pX		= cm.ToPixel(pG, x);
				pY		= cm.ToPixel(pG, y);
				pHeight	= cm.ToPixel(pG, height);
				pWidth	= cm.ToPixel(pG, width);

				pG.PageUnit = GraphicsUnit.Pixel;
			}

			pCode = code;
			// Starting value only; pDrawDirect replaces it with the width that fits pWidth.
			pMinLineWidth = 1;

			// An empty code draws nothing, since the later Substring calls need at least one
			// character; the settings are still put back.
			try
			{
				if(pCode != "")
					pDrawDirect();
			}
			finally
			{
				if(pImgFilePath != null)
				{
					cm = newCm;
				}
				else
				{
					pG.PageUnit = orgUnit;
				}
			}
		}


		/// <summary>
		/// バーコードを描画。
		/// </summary>
		private void pDrawDirect()
		{

			if (cm.flgDateOut == true )
			{
				throw new Exception("試用期間が終了しています。");
			}

			if (cm.flgStopLicense == true)
			{
				throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
			}

			string tmp = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight).ToUpper();

			Bitmap	bmp = null;

			Graphics orgG = null;
			if(pImgFilePath != null) {
				orgG = pG;
				// This file canvas is replaced after the measuring pass, once the real width is
				// known.
				pG = cm.GetCanvasAndGraphics(ref pWidth, ref pHeight, _unit, cm.dpi, pTw, pFont, _imgFormat, ref bmp);
			}


			Matrix org = pG.Transform;

			if(pAngle != 0 && pImgFilePath == null)
			{
				Matrix matrix = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);

				pG.Transform	= matrix;
				matrix.Dispose();

				pG.ScaleTransform(_scale, _scale);
			}

			//スタート／ストップ文字の存在をチェック
			string startChar = tmp.Substring(0, 1);
			string stopChar = tmp.Substring(tmp.Length - 1, 1);
			string StartStop_;

			if((startChar == "A" || startChar == "B" || startChar == "C" || startChar == "D") && 
				(stopChar == "A" || stopChar == "B" || stopChar == "C" || stopChar == "D"))
			{
				StartStop_ = tmp;
			}
			else
			{
				if(startChar == "A" || startChar == "B" || startChar == "C" || startChar == "D" || 
					stopChar == "A" || stopChar == "B" || stopChar == "C" || stopChar == "D")
				{
					if(pImgFilePath != null) { pG.Dispose(); bmp.Dispose(); pG = orgG; }
					throw new errNW7BadChar(tmp);
				}

				StartStop_ = "C" + tmp + "C";
			}

			//黒棒総太さ
			float kuroL = pMinLineWidth + pKuroBarChousei;
			float kuroS = pMinLineWidth * 2.5F + pKuroBarChousei;

			//白棒総太さ
			float shirL = pMinLineWidth + pShiroBarChousei;
			float shirS = pMinLineWidth * 2.5F + pShiroBarChousei;
			
			// Without JustWidth, an odd minimum gives 3× wide elements as in DrawDelicate; with
			// JustWidth, wide elements stay at 2.5×.
			if(!pJustWidth)
			{
				if(pMinLineWidth % 2 != 0)
				{
					kuroS = pMinLineWidth * 3F + pKuroBarChousei;
					shirS = pMinLineWidth * 3F + pShiroBarChousei;
				}
			}

			float[] barCh = {kuroL, kuroS, shirL, shirS};

			string c128CharSet = "ABCD.+:/$-0123456789";
			int[]  c128 = {26, 41, 11, 14, 84, 21, 69, 81, 24, 12, 3, 6, 9, 96, 18, 66, 33, 36, 48, 72};

			int iStart		= 0;
			int iEnd		= StartStop_.Length;
			if(!pDispStartStopCode)
			{
				iStart = 1;
				iEnd = StartStop_.Length - 1;
			}

			// バーコード全体の幅（ピクセル，ドット数）
			float WIDTH = 0;

			int count_bar = 0; int count_white  = 0;

			// Pass 0 lays the code out at unit widths without adjusters, measuring WIDTH and
			// counting bars and spaces; pass 1 draws with the minimum width derived from that
			// measurement.
			for(int ctchk = 0; ctchk < 2; ctchk++)
			{
				if(ctchk == 0)
				{
					// Unit widths: narrow 1 and wide 3, because pMinLineWidth is still the odd
					// value 1 here; with JustWidth, wide is 2.5.
					kuroL = 1;
					kuroS = 2.5F;

					shirL = 1;
					shirS = 2.5F;

					if(!pJustWidth)
					{
						if(pMinLineWidth % 2 != 0)
						{
							kuroS = 3;
							shirS = 3;
						}
					}
				}

				if(ctchk == 1)
				{
					kuroL = pMinLineWidth + pKuroBarChousei;
					kuroS = pMinLineWidth * 2.5F + pKuroBarChousei;

					shirL = pMinLineWidth + pShiroBarChousei;
					shirS = pMinLineWidth * 2.5F + pShiroBarChousei;
			
					if(!pJustWidth)
					{
						if(pMinLineWidth % 2 != 0)
						{
							kuroS = pMinLineWidth * 3F + pKuroBarChousei;
							shirS = pMinLineWidth * 3F + pShiroBarChousei;
						}
					}
				}

				barCh[0] = kuroL;
				barCh[1] = kuroS;
				barCh[2] = shirL;
				barCh[3] = shirS;

				WIDTH = 0;

				count_bar = 0;
				count_white  = 0;

				for(int i = 0; i < StartStop_.Length; i++)
				{
					// 解読文字の描写。
					if(ctchk > 0)
					{
						// Text is drawn only in the drawing pass, at the character's left edge.
						if(pTw && !pKintou && i >= iStart && i < iEnd)
						{
							pG.DrawString(StartStop_.Substring(i, 1), 
										  pFont, 
										  Brushes.Black, 
										  pX + WIDTH, 
										  pY + pHeight + cm.CmTo(pG, 0.01F));
						}
					}


					string cChar = StartStop_.Substring(i, 1);
					int	cNo = c128CharSet.IndexOf(cChar);

					if(cNo == -1)
					{
						if(pAngle != 0 && pImgFilePath == null)
						{
							pG.Transform	= org;
						}

						if(pImgFilePath != null) { pG.Dispose(); bmp.Dispose(); pG = orgG; }
						throw new errNW7BadChar(cChar);
					}

					int g = 0x40;

					// バーコードの描写。
					for(int j = 0; j < 7; j++)
					{
						int		iw = 0, gp = 2;
	
						if((c128[cNo] & (g >> j)) != 0)
						{
							iw = 1;
							gp = 3;
						}

						if(j % 2 == 0)
						{
							if(ctchk > 0)
							{
								pG.FillRectangle(
									Brushes.Black, 
									new RectangleF(pX + WIDTH, pY, barCh[iw], pHeight)
								);
							}
							
							WIDTH += barCh[iw];

							// Bars and spaces are counted because the adjusters apply per element
							// and are subtracted from the available width below.
							count_bar++;
						}
						else
						{
							WIDTH += barCh[gp];

							count_white ++;
						}
					}

					// Gap between characters: two narrow white widths.
					WIDTH += shirL * 2;
				}


				// 解読文字の描写。
				if(ctchk > 0)
				{
					if(pTw && pKintou)
					{
						int posPoint = 0;
						if(!pDispStartStopCode)
						{
							posPoint = 2;
						}

						// Uniform spacing over the drawn width WIDTH, with posPoint excluding
						// hidden start and stop characters as in pDrawDelicate.
						float cul =  (WIDTH - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1F)) / (StartStop_.Length - posPoint - 1);
						for (int i = posPoint / 2; i < StartStop_.Length - posPoint / 2; i++)
						{
							pG.DrawString(StartStop_.Substring(i,1), 
										  pFont, 
										  Brushes.Black, 
										  pX + (i - posPoint / 2) * cul + cm.CmTo(pG, 0.05f), 
										  pY + pHeight + cm.CmTo(pG, 0.01F));
						}
					}
				}



				if(ctchk == 0)
				{
					if(!pJustWidth)
					{
						// Available width less all adjusters, divided by the unit layout width.
						// For example, pWidth 400, zero adjusters and WIDTH 150 give 2.67, which
						// becomes 2 without JustWidth and stays 2.67 with it.
						pMinLineWidth = (int)((pWidth - count_bar * pKuroBarChousei - count_white * pShiroBarChousei) / WIDTH );
					}
					else
					{
						pMinLineWidth = (float)((pWidth - count_bar * pKuroBarChousei - count_white * pShiroBarChousei) / WIDTH );						
					}

					// A layout wider than pWidth yields 0; it is raised to 1 so the bars still
					// draw, wider than requested.
					if(pMinLineWidth == 0)
					{
						pMinLineWidth = 1F;
					}
	
					// 再描写。
					if(pImgFilePath != null)
					{
						// The file canvas is recreated in pixels at WIDTH × pMinLineWidth, the
						// unit layout scaled by the derived minimum.
						pG.Dispose();
						bmp.Dispose();
						
						pWidth = WIDTH * pMinLineWidth;
						pG = cm.GetCanvasAndGraphics(pWidth, pHeight, GraphicsUnit.Pixel, cm.dpi, pTw, pFont, _imgFormat, ref bmp);
					}
				}
			}

			
			// Util.DrawRedText is called after both passes, on the final canvas.
			Util.DrawRedText(pG, pX, pY + pHeight - cm.PointTo(pG, 14));
			pG.Transform = org;

			if(pImgFilePath != null)
			{
				// Rotated on save as in pDraw; then the canvas is disposed and the caller's
				// Graphics restored.
				Util.SaveRotateImage(pAngle, bmp, pImgFilePath, _imgFormat);

				pG.Dispose();
				bmp.Dispose();

				pG = orgG;
			}
		}
		#endregion バーコード旧式描画メソッド

		#region SVGファイル出力メソッド
		
		/// <summary>
		/// バーコードをSVGファイルに出力。
		/// </summary>
		/// <param name="code">描画するバーコードとして使用するキャラクタ</param>
		/// <param name="x">バーコードを描画する座標（X）</param>
		/// <param name="y">バーコードを描画する座標（Y）</param>
		/// <param name="width">バーコードを描画する幅</param>
		/// <param name="height">バーコードを描画する高さ</param>
		/// <param name="filePath">出力SVGファイルパス</param>
		public void WriteSVG(string code, float x, float y, float width, float height, string filePath)
		{
			// Converted to centimetres through pG and multiplied by 10, giving millimetres; y
			// attributes are written in mm and x attributes in px.
			pX		= cm.ToCm(pG, x) * 10;
			pY		= cm.ToCm(pG, y) * 10;
			pCode	= code;
			pWidth	= cm.ToCm(pG, width) * 10;
			pHeight	= cm.ToCm(pG, height) * 10;
			pMinLineWidth = 2;
			pFilePath = filePath;


			// An empty code writes no file at all.
			if(pCode == "")
			{
				return;
			}

			pWriteSVG();
		}


		/// <summary>
		/// バーコードをSVGファイルに出力。
		/// </summary>
		private void pWriteSVG()
		{
			float	fontSize = pFont.Size;
			bool	flagBold = pFont.Bold;
			bool	flagItalic = pFont.Italic;
			// Family name in the English (United States) language, LCID 1033.
			string	fontName = pFont.FontFamily.GetName(1033);


			if(!pFilePath.ToLower().EndsWith(".svgz") &&
				!pFilePath.ToLower().EndsWith(".svg"))
			{
				pFilePath += ".svg";
			}

			// Creates or overwrites the file, writing UTF-8.
			System.Xml.XmlTextWriter xw = new System.Xml.XmlTextWriter(pFilePath, System.Text.Encoding.UTF8);
			xw.Formatting = System.Xml.Formatting.Indented;

			xw.WriteStartDocument();
			xw.WriteStartElement("svg");
			xw.WriteAttributeString("xmlns", "http://www.w3.org/2000/svg");
			xw.WriteAttributeString("xmlns:xlink", "http://www.w3.org/1999/xlink");

			string tmp, startChar, stopChar;
			string code = pCode.ToUpper();

			startChar = code.Substring(0, 1);
			stopChar  = code.Substring(code.Length - 1, 1);

			if((startChar == "A" || startChar == "B" || startChar == "C"  || startChar == "D") && 
				(stopChar == "A" || stopChar == "B" || stopChar == "C" || stopChar == "D"))
			{
				tmp = code;
			}
			else
			{
				if(startChar == "A" || startChar == "B" || startChar == "C" || startChar == "D" || 
					stopChar == "A" || stopChar == "B" || stopChar == "C" || stopChar == "D")
				{
					// On a one-sided start/stop, the writer is closed and the partial file deleted
					// before the throw.
					xw.Close(); System.IO.File.Delete(pFilePath);
					throw new errNW7BadChar(code);
				}

				tmp =  "C" + code + "C";
			}



			float kuroL = pMinLineWidth;
			float kuroS = pMinLineWidth * 2.5f;

			if(pMinLineWidth % 2 != 0)
			{
				kuroS = pMinLineWidth * 3;
			}

			float[] barCh = {kuroL, kuroS};

			string c128CharSet = "ABCD.+:/$-0123456789";
			int[]  c128 =			{26, 41, 11, 14, 84, 21, 69, 81, 24, 12, 3, 6, 9, 96, 18, 66, 33, 36, 48, 72};

			int iStart = 0;
			int iEnd = tmp.Length;
			
			if(!pDispStartStopCode)
			{
				iStart = 1;
				iEnd = tmp.Length - 1;
			}
			
			float Lpos = pX;
			// Text baseline in mm: below the bars by 0.04 mm plus the font size converted from
			// points (÷ 72 × 25.4), less an amount proportional to the font size.
			float postY = pY + pHeight + 0.04F + fontSize / 72 * 25.4F - fontSize * 0.032F * 2;

			// Two passes as in DrawDirect: pass 0 measures at width 1 and writes nothing, and pass
			// 1 writes the elements.
			for(int ctchk = 0; ctchk < 2; ctchk++)
			{
				if(ctchk == 0)
				{
					pMinLineWidth = 1;
				}
	
				kuroL = pMinLineWidth;
				kuroS = pMinLineWidth * 2.5F;
			
				if(pMinLineWidth % 2 != 0)
				{
					kuroS = pMinLineWidth * 3;
				}

				barCh[0] = kuroL;
				barCh[1] = kuroS;

				// Counts pixels from the barcode's left edge; pX is added separately after
				// conversion from mm to px.
				Lpos = 0;

				for(int i = 0; i < tmp.Length; i++)
				{
					if(ctchk > 0 && pTw && !pKintou && i >= iStart && i < iEnd)
					{//解読文字描画

						xw.WriteStartElement("text");
						xw.WriteAttributeString(PmSvgAttr.Y.Name, System.Convert.ToString(postY) + "mm");
						// pX / 25.4 × 96 turns the millimetre x into pixels at 96 per inch.
						xw.WriteAttributeString(PmSvgAttr.X.Name, System.Convert.ToString(pX / 25.4 * 96 + Lpos) + "px");
						xw.WriteAttributeString(PmSvgAttr.FontName.Name, fontName);
						xw.WriteAttributeString(PmSvgAttr.FontSize.Name, System.Convert.ToString(fontSize) + "pt");

						// Bold text gets a colour attribute plus a weight; other text gets
						// PaintColor only.
						if(flagBold == true)
						{
							xw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							xw.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
						}
						else
						{
							xw.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
						}

						if(flagItalic == true)
						{
							xw.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
						}

						// Strikeout and underline are combined into one attribute when both are
						// set.
						if(pFont.Strikeout == true)
						{
							if(pFont.Underline == true)
							{
								xw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
							}
							else
							{
								xw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
							}
						}
						else if(pFont.Underline == true)
						{
							xw.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
						}

						xw.WriteString(tmp.Substring(i, 1));
						xw.WriteEndElement();
					}


					//バーコードの描画
					string cChar = tmp.Substring(i, 1);
					int	cNo = c128CharSet.IndexOf(cChar);
					if(cNo == -1)
					{
						xw.Close(); System.IO.File.Delete(pFilePath);
						throw new errNW7BadChar(cChar);
					}

					int g = 0x40;

					int		j;

					for(j = 0; j < 7; j++)
					{
						int		iw = 0;
	
						if((c128[cNo] & (g >> j)) != 0)
						{
							iw = 1;
						}

						if(ctchk > 0)
						{
							if(j % 2 == 0)
							{
								// Each bar is written as 1px vertical lines, one per pixel of its
								// width. m runs while it is below the width, so a width of 2.5
								// gives three lines.
								for(int m = 0; m < barCh[iw]; m++)
								{
									xw.WriteStartElement ("line");
									xw.WriteAttributeString (PmSvgAttr.StartX.Name, System.Convert.ToString(pX / 25.4 * 96 + Lpos + m) + "px");
									xw.WriteAttributeString (PmSvgAttr.StartY.Name, System.Convert.ToString(pY) + "mm");
									xw.WriteAttributeString (PmSvgAttr.EndX.Name, System.Convert.ToString(pX / 25.4 * 96 + Lpos + m) + "px");
									xw.WriteAttributeString (PmSvgAttr.EndY.Name, System.Convert.ToString(pY + pHeight) + "mm");
									xw.WriteAttributeString (PmSvgAttr.Color.Name, "black");
									xw.WriteAttributeString (PmSvgAttr.LineWidth.Name, "1px");
									xw.WriteEndElement();
								}
							}
						}

						Lpos += barCh[iw];
					}

					// Gap between characters: two narrow widths.
					Lpos += kuroL * 2;
				}

				if(ctchk > 0)
				{
					if(pTw && pKintou)
					{
						float subpos;
						if(pDispStartStopCode)
						{
							// Lpos less the font size in pixels (points ÷ 72 × 96) and a fixed
							// margin, divided over length − 1 gaps, or length − 3 when start/stop
							// are hidden.
							subpos = (float)((Lpos - fontSize / 72 * 96 - 3.78F) / (tmp.Length - 1));
						}
						else
						{
							subpos = (float)((Lpos - fontSize / 72 * 96 - 3.78F) / (tmp.Length - 2 - 1));
						}

						for (int i = iStart; i < iEnd; i++)
						{//解読文字描画
							xw.WriteStartElement("text");
							xw.WriteAttributeString(PmSvgAttr.Y.Name, System.Convert.ToString(postY) + "mm");
							// i − iStart puts the first shown character at the left edge.
							xw.WriteAttributeString(PmSvgAttr.X.Name, System.Convert.ToString(pX / 25.4 * 96 + (i - iStart) * subpos + 1.88999998569488525390625) + "px");
							xw.WriteAttributeString(PmSvgAttr.FontName.Name, fontName);
							xw.WriteAttributeString(PmSvgAttr.FontSize.Name, System.Convert.ToString(fontSize) + "pt");

							if(flagBold == true)
							{
								xw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
								xw.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
							}
							else
							{
								xw.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
							}

							if(flagItalic == true)
							{
								xw.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
							}

							if(pFont.Strikeout == true)
							{
								if(pFont.Underline == true)
								{
									xw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
								}
								else
								{
									xw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
								}
							}
							else if(pFont.Underline == true)
							{
								xw.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
							}

							xw.WriteString(tmp.Substring(i, 1));
							xw.WriteEndElement();
						}
					}
				}


				if(ctchk == 0)
				{
					// The target width in mm is converted to px and divided by the measured unit
					// width, then truncated: 40 mm ≈ 151.2 px over a 100 px layout gives 1.
					pMinLineWidth = (int)((pWidth / 25.4 * 96) / Lpos );

					if(pMinLineWidth == 0)
					{
						pMinLineWidth = 1;	
					}
				}
			}

			// When cm.Seihin is false, a red "SAMPLE" text element is added near the top-left.
			if(!cm.Seihin)
			{
				xw.WriteStartElement("text");
				xw.WriteAttributeString(PmSvgAttr.Y.Name, System.Convert.ToString(pY + 5) + "px");
				xw.WriteAttributeString(PmSvgAttr.X.Name, System.Convert.ToString(pX) + "px");
				xw.WriteAttributeString(PmSvgAttr.FontName.Name, "Times New Roman");
				xw.WriteAttributeString(PmSvgAttr.FontSize.Name, "9pt");
				xw.WriteAttributeString(PmSvgAttr.PaintColor.Name, "RED");
				xw.WriteString(("SAMPLE"));
				xw.WriteEndElement();
			}
			// Closes the svg root; Flush and Close then write everything to the file.
			xw.WriteEndElement();

			xw.WriteEndDocument();
			xw.Flush();
			xw.Close();
		}
		#endregion 

	}
}
