/*
 * Draws NW-7 barcodes from a character string onto a caller's Graphics or into an image file, and
 * can also write the bars as SVG. Each public Draw, DrawDelicate, DrawDirect and WriteSVG call
 * copies its arguments into the shared p-fields, then runs a private worker that reads those
 * fields, so calls on one instance must not overlap. Every worker validates or adds the start and
 * stop characters and looks up each character in the same 20-entry table. Each character becomes
 * four bars and three spaces plus a gap, and the worker then prints the readable text and any
 * watermark. In image-file mode the GDI workers swap pG for a bitmap's Graphics, save the bitmap
 * and put pG back, while the public wrapper restores cm from a clone taken before the call.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace Pelrira.BarCode
{
	/// <summary>
	/// NW7バーコードを出力するクラスです。
	/// </summary>
	class NW7 : IBarCode
	{
		/// <summary>
		/// Target surface; in file mode each GDI worker replaces it with a bitmap's Graphics for
		/// the call and hands the caller's object back before returning normally.
		/// </summary>
		private Graphics pG = null;
		/// <summary>
		/// Position and size read by the workers; every public call overwrites them, and file mode
		/// forces the position to 0,0.
		/// </summary>
		private float pX;
		private float pY;
		private float pHeight;
		private float pWidth;
		private float pAngle = 0;
		/// <summary>
		/// Narrow-element width for DrawDelicate; DrawDirect and WriteSVG overwrite it with the
		/// unit they compute from the requested width.
		/// </summary>
		private float pMinLineWidth = 2;
		private string pCode = "";
		private string pFilePath;
		/// <summary>
		/// Whether to print the characters under the bars; pKintou then chooses even spacing across
		/// the width (true) or each character at the start of its own bars (false).
		/// </summary>
		private bool pTw = true;
		private bool pKintou = true;
		/// <summary>
		/// Signed widths added to every bar (Kuro) or space (Shiro) in DrawDelicate and DrawDirect;
		/// Draw and WriteSVG do not read them.
		/// </summary>
		private int pKuroBarChousei;
		private int pShiroBarChousei;
		/// <summary>
		/// Shared helper holding dpi and license flags; file-mode calls swap it for a clone taken
		/// before the call, which undoes any dpi defaulting done during the call.
		/// </summary>
		private Common cm = new Common();
		/// <summary>
		/// Default output file set by the image constructor; a non-null path passed to a draw call
		/// wins for that call only.
		/// </summary>
		private string _imgFilePath;
		private System.Drawing.Imaging.ImageFormat _imgFormat;
		private Font pFont = new Font("ＭＳ ゴシック", 9);
		/// <summary>
		/// Path chosen for the current call; non-null switches the GDI workers into file mode.
		/// </summary>
		private string pImgFilePath = null;
		private float _scale = 1;//コンポーネントが印刷時に合わせてスケーリングするための値


		/// <summary>
		/// When false, the start and stop characters are still encoded as bars but left out of the
		/// printed text.
		/// </summary>
		private bool pDispStartStopCode = true;

		/// <summary>
		/// NW7クラスのインスタンスを初期化します。
		/// </summary>
		public NW7(Graphics g)
		{
			// Surface mode: no default file path, with PNG as the format if a path is passed to a
			// draw call later.
			pG = g;
			cm = new Common();
			_imgFilePath = null;
			_imgFormat = System.Drawing.Imaging.ImageFormat.Png;
			_unit = GraphicsUnit.Pixel;
		}


		/// <summary>
		/// NW7クラスのインスタンスを初期化します。
		/// </summary>
		/// <param name="imgFilePath">バーコードを描画するファイル名を指定します。</param>
		/// <param name="imgFormat">画像の形式を指定します。</param>
		public NW7(string imgFilePath, ImageFormat imgFormat)
		{
			cm = new Common();
			// File-mode constructor: pG stays null, so draws on this instance go through a file
			// path, given here or per call; 600 dpi is the starting resolution.
			cm.dpi = 600f;
			_imgFilePath = imgFilePath;
			_imgFormat = imgFormat;
			_unit = GraphicsUnit.Pixel;
		}

		/// <summary>
		/// バーコードの下にコードを書くかどうかを指定します
		/// </summary>
		public bool TextWrite
		{
			get { return pTw; }
			set { pTw = value; }
		}

		/// <summary>
		/// コードをバーコードの幅一杯に均等に配置するかどうかを指定します
		/// </summary>
		public bool TextKintou
		{
			get { return pKintou; }
			set { pKintou = value; }
		}

		/// <summary>
		/// コードを書くフォントを指定します。
		/// </summary>
		public Font TextFont
		{
			get { return pFont; }
			set
			{
				// The workers pass this font by ref to GetParaBarcodeOffice, so the font read back
				// after a draw may differ from the one set here.
				pFont = value;
			}
		}

		/// <summary>
		/// 回転角度を指定します 90度単位
		/// </summary>
		public float RotateAngle
		{
			get { return pAngle; }
			set
			{
				// Passed to cm.Rotate together with the scaled position and height to build the
				// rotation matrix for every GDI draw.
				pAngle = value;
			}
		}
		/// <summary>
		///コンポーネントが印刷時に合わせてスケーリングする。画像ファイルで出力時は使用しない
		/// </summary>
		internal float DrawScale
		{
			get
			{
				// Multiplies the position and height given to cm.Rotate and is then applied as a
				// ScaleTransform, so callers give coordinates and sizes unscaled.
				return _scale;
			}
			set
			{
				_scale = value;
			}
		}
		/// <summary>
		/// NW-7開始/停止キャラクタを出力するかどうかを指定します。
		/// </summary>
		public bool DispStartStopCode
		{
			get { return pDispStartStopCode; }
			set { pDispStartStopCode = value; }
		}

		/// <summary>
		/// 黒色の線を太くする場合(正の数)、細くする場合(負の数)の長さ(ドット)を指定します。
		/// </summary>
		public int KuroBarChousei
		{
			get { return pKuroBarChousei; }
			set { pKuroBarChousei = value; }
		}

		/// <summary>
		/// 白色の線を太くする場合(正の数)、細くする場合(負の数)の長さ(ドット)を指定します。
		/// </summary>
		public int ShiroBarChousei
		{
			get { return pShiroBarChousei; }
			set { pShiroBarChousei = value; }
		}
		/// <summary>
		/// Unit of the size arguments when the image canvas is built in file mode; the SVG writer
		/// does not read it.
		/// </summary>
		private GraphicsUnit _unit;
		/// <summary>
		/// 画像ファイルに書き出す場合の座標、バーコードサイズ指定の単位
		/// </summary>
		public GraphicsUnit ImgDrawUnit
		{
			get { return _unit; }
			set
			{
				_unit = value;
			}
		}

		/// <summary>
		/// ファイルに書き出す場合のdpiを指定します
		/// </summary>
		public float ImgDpi
		{
			// Backed by cm.dpi; file-mode draws set 600 only while the value is zero and restore
			// the earlier value afterwards.
			get { return cm.dpi; }
			set { cm.dpi = value; }
		}

		/// <summary>
		/// バーコードを印刷します。
		/// </summary>
		/// <param name="code">
		/// １文字目と最終文字をアルファベットで指定します。
		/// 例:"A1234B"
		/// バーコードのみ指定すると、スタートコードは"C"、ストップコードは"C"となります。
		/// コード本体に使用可能な文字はアルファベット以外の"ABCD.+:/$-0123456789"のみです。
		/// アルファベット、スペースは使用できません。
		/// </param>
		/// <param name="x">バーコードを表示するX座標を指定します(1/100mm単位)</param>
		/// <param name="y">バーコードを表示するY座標を指定します(1/100mm単位)</param>
		/// <param name="width">バーコードを表示するをx座標の幅を指定します(1/100mm単位)</param>
		/// <param name="height">コードを表示する高さを指定します(1/100mm単位)</param>
		public void Draw(string code, float x, float y, float width, float height)
		{
			Draw(code, x, y, width, height, null);
		}
		/// <summary>
		/// バーコードを印刷します。
		/// </summary>
		/// <param name="code">
		/// １文字目と最終文字をアルファベットで指定します。
		/// 例:"A1234B"
		/// バーコードのみ指定すると、スタートコードは"C"、ストップコードは"C"となります。
		/// コード本体に使用可能な文字はアルファベット以外の"ABCD.+:/$-0123456789"のみです。
		/// アルファベット、スペースは使用できません。
		/// </param>
		/// <param name="x">バーコードを表示するX座標を指定します(1/100mm単位)</param>
		/// <param name="y">バーコードを表示するY座標を指定します(1/100mm単位)</param>
		/// <param name="width">バーコードを表示するをx座標の幅を指定します(1/100mm単位)</param>
		/// <param name="height">コードを表示する高さを指定します(1/100mm単位)</param>
		/// <param name="imgFilePath">保存する画像ファイル名を指定します</param>
		public void Draw(string code, float x, float y, float width, float height, string imgFilePath)
		{
			// Copy of cm taken before any change, so file mode can put it back after pDraw.
			Common wcm = null;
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


			// File mode draws from the bitmap's origin, so the caller's x and y are dropped.
			if (pImgFilePath != null)
			{
				wcm = cm.Clone();
				// Only the live cm gets 600 dpi; the clone keeps the earlier value, so a zero dpi
				// returns after the call.
				if (cm.dpi == 0) cm.dpi = 600f;
				pX = 0;
				pY = 0;
			}
			pDraw();

			if (pImgFilePath != null)
			{
				// Restoring the clone also discards any other state the worker changed on cm
				// during file output.
				cm = wcm;
			}
		}
		/// <summary>
		/// 内部関数
		/// </summary>
		private void pDraw()
		{
			// Trial-expired and stopped-license flags throw before anything touches the surface.
			if (cm.flgDateOut)
			{
				throw new Exception("試用期間が終了しています。");
			}
			if (cm.flgStopLicense)
			{
				throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
			}
			// May rewrite the code and, through ref, replace font and height; cstart and cend keep
			// the first and last characters in their input case, before ToUpper, for the printed
			// text.
			String code = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);
			string cstart = code.Substring(0, 1);
			string cend = code.Substring(code.Length - 1, 1);

			bool startStopFlg = false;
			// Uppercasing lets lowercase a to d act as start and stop characters.
			code = code.ToUpper();

			Bitmap bitmap = null;
			Graphics gwk = null;
			if (pImgFilePath != null)
			{
				gwk = pG;
				// The canvas call takes width and height by ref and may change them; the caller's
				// Graphics waits in gwk until the bitmap is saved.
				pG = cm.GetCanvasAndGraphics(ref pWidth, ref pHeight, _unit, cm.dpi, pTw, pFont, _imgFormat, ref bitmap);
			}
			//回転
			System.Drawing.Drawing2D.Matrix matrix = pG.Transform;
			// The caller's transform is saved in matrix and written back before each validation
			// throw below and at the end.
			System.Drawing.Drawing2D.Matrix rmatrix = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
			pG.Transform = rmatrix;
			rmatrix.Dispose();

			//リサイズ
			pG.ScaleTransform(_scale, _scale);

			string barcode;
			string start = code.Substring(0, 1);
			string stop = code.Substring(code.Length - 1, 1);
			// Both ends in A to D: used as given. Exactly one end: rejected. Neither: wrapped, so
			// "1234" becomes "C1234C".
			if ((start == "A" || start == "B" || start == "C" || start == "D")
					&& (stop == "A" || stop == "B" || stop == "C" || stop == "D"))
			{
				barcode = code;
				startStopFlg = true;
			}
			else if (start == "A" || start == "B" || start == "C" || start == "D"
					|| stop == "A" || stop == "B" || stop == "C" || stop == "D")
			{
				pG.Transform = matrix;
				throw new errNW7BadChar(code);
			}
			else//付加
			{
				barcode = "C" + code + "C";
			}

			// A character's index in codestr selects its 7-bit entry in bitPattern; the two must
			// stay the same length and in the same order.
			string codestr = "ABCD.+:/$-0123456789";
			int[] bitPattern = { 26, 41, 11, 14, 84, 21, 69, 81, 24, 12, 3, 6, 9, 96, 18, 66, 33, 36, 48, 72 };

			//描画
			int height = 1;//拡大するバーのベース
			// Layout units for this method: narrow element 4, wide 10 (pitch * 2.5), and a gap of
			// 8 after each character.
			float pitch = 4;//1バーコードあたりのドット数
			float[] blockWidth = { pitch, pitch * 2.5f };
			// Measuring pass: x ends as the total width in layout units; a character with two wide
			// elements adds 5 * 4 + 2 * 10 + 8 = 48.
			float x = 0;

			//バーコード文字列のすべてのブロックのドット数を調べて描画領域を作成
			for (int i = 0; i < barcode.Length; i++)
			{
				String ch = barcode.Substring(i, 1);
				int ci = codestr.IndexOf(ch);

				// Any character outside codestr, such as a space or a letter other than A to D,
				// throws after the transform is restored.
				if (ci == -1)
				{
					pG.Transform = matrix;
					throw new errNW7BadChar(ch);

				}

				int bitmask = 64;
				for (int bitcntr = 0; bitcntr < 7; bitcntr++)
				{
					int bit = 0;
					// Bits are read from the highest of seven (mask 64) downwards; a set bit
					// selects the wide width, blockWidth[1].
					if ((bitPattern[ci] & (bitmask >> bitcntr)) != 0) bit = 1;
					x += blockWidth[bit];
				}
				x += pitch * 2;
			}

			GraphicsUnit gu = pG.PageUnit;
			// The metafile is opened against pG's device context in pixels; the caller's PageUnit
			// comes back as soon as it exists.
			pG.PageUnit = GraphicsUnit.Pixel;


			//ビットマップイメージ作成
			IntPtr hdc = pG.GetHdc();
			// The frame is x units wide and 1 high, so each layout unit is one step that DrawImage
			// later stretches to pWidth by pHeight.
			Image mf = new Metafile(new MemoryStream(), hdc, new RectangleF(0.0f, 0.0f, x, height), MetafileFrameUnit.Pixel);
			pG.ReleaseHdc(hdc);
			Graphics g = Graphics.FromImage(mf);
			g.PageUnit = GraphicsUnit.Pixel;
			pG.PageUnit = gu;
			int idxStart = 0;
			int idxEnd = barcode.Length;
			// bl holds each printed character's start in layout units; without start/stop text it
			// has two fewer slots filled from index 0, which is why that branch reads bl[i - 1].
			float[] bl = new float[barcode.Length];
			if (!pDispStartStopCode)
			{
				idxStart = 1;
				idxEnd = barcode.Length - 1;
				bl = new float[barcode.Length - 2];
			}

			//再びバーコード文字列のすべてのブロックを描画
			x = 0;
			int j = 0;
			for (int i = 0; i < barcode.Length; i++)
			{
				// Start offsets are only needed for per-character text placement.
				if (pTw && !pKintou && i >= idxStart && i < idxEnd)
				{
					bl[j++] = x;
				};

				string ch = barcode.Substring(i, 1);
				int ci = codestr.IndexOf(ch);

				int bitmask = 64;
				for (int bitcntr = 0; bitcntr < 7; bitcntr++)
				{
					int bit = 0;
					if ((bitPattern[ci] & (bitmask >> bitcntr)) != 0) bit = 1;

					//"1"の場合は黒いバーを描画
					if (bitcntr % 2 == 0)
					{
						// Elements 0, 2, 4 and 6 are bars and are filled; 1, 3 and 5 are spaces
						// and only move x on.
						g.FillRectangle(Brushes.Black, new RectangleF(x, 0, blockWidth[bit], height));
					}
					//次のブロックの左上座標
					x += blockWidth[bit];
				}
				x += pitch * 2;
			}

			// The metafile's Graphics is disposed first so the recording is complete before the
			// image is drawn.
			g.Dispose();

			// Stretches the one-unit-high strip into the requested box, so one layout unit maps to
			// pWidth / x output units.
			pG.DrawImage(mf, pX, pY, pWidth, pHeight);

			mf.Dispose();
			g = null;
			mf = null;
			// Text y is pY + (height + 0.01 cm) * pHeight / height, just below the bars; the ratio
			// undoes the rounding of pHeight to an integer.
			height = Convert.ToInt32(pHeight);

			//バーコードの値を印字する
			if (pTw)
			{
				if (!pKintou)
				{
					for (int i = idxStart; i < idxEnd; i++)
					{
						if (pDispStartStopCode)
						{
							if (startStopFlg && i == idxStart)
							{
								// With explicit start/stop characters the input-case letters are
								// printed at both ends; a wrapper-added C is printed as C.
								pG.DrawString(cstart, pFont, Brushes.Black, pX + bl[i] * pWidth / x, pY + (height + cm.CmTo(pG, 0.01f)) * pHeight / height);
							}
							else if (startStopFlg && i == idxEnd - 1)
							{
								pG.DrawString(cend, pFont, Brushes.Black, pX + bl[i] * pWidth / x, pY + (height + cm.CmTo(pG, 0.01f)) * pHeight / height);
							}
							else
							{
								pG.DrawString(barcode.Substring(i, 1), pFont, Brushes.Black, pX + bl[i] * pWidth / x, pY + (height + cm.CmTo(pG, 0.01f)) * pHeight / height);
							}
						}
						else
						{
							// Shifted by one because bl's first slot belongs to the first data
							// character.
							pG.DrawString(barcode.Substring(i, 1), pFont, Brushes.Black, pX + bl[i - 1] * pWidth / x, pY + (height + cm.CmTo(pG, 0.01f)) * pHeight / height);

						}
					}
				}
				else
				{
					if (pDispStartStopCode)
					{
						// Even spacing: the first character starts 0.05 cm in and the last starts
						// a font-size width plus 0.1 cm before the right edge, with Length - 1
						// steps between them.
						float displaw = (pWidth - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (barcode.Length - 1);
						for (int i = idxStart; i < idxEnd; i++)
						{
							if (startStopFlg && i == idxStart)
							{
								pG.DrawString(cstart, pFont, Brushes.Black, pX + i * displaw + cm.CmTo(pG, 0.05f), pY + (height + cm.CmTo(pG, 0.01f)) * pHeight / height);
							}
							else if (startStopFlg && i == idxEnd - 1)
							{
								pG.DrawString(cend, pFont, Brushes.Black, pX + i * displaw + cm.CmTo(pG, 0.05f), pY + (height + cm.CmTo(pG, 0.01f)) * pHeight / height);
							}
							else
							{
								pG.DrawString(barcode.Substring(i, 1), pFont, Brushes.Black, pX + i * displaw + cm.CmTo(pG, 0.05f), pY + (height + cm.CmTo(pG, 0.01f)) * pHeight / height);
							}
						}
					}
					else
					{
						// Only data characters print, giving Length - 3 steps; Math.Max stops a
						// one-character body dividing by zero, and (i - 1) starts the first data
						// character at the margin.
						float displaw = (pWidth - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / Math.Max(barcode.Length - 2 - 1, 1);
						for (int i = idxStart; i < idxEnd; i++)
						{
							pG.DrawString(barcode.Substring(i, 1), pFont, Brushes.Black, pX + (i - 1) * displaw + cm.CmTo(pG, 0.05f), pY + (height + cm.CmTo(pG, 0.01f)) * pHeight / height);
						}
					}
				}
			}

			if (cm.oldLicense)
			{
				// Red watermark 14 points above the bottom edge: OLD LICENSE for an old license,
				// otherwise SAMPLE when the product flag is not set.
				pG.DrawString("OLD LICENSE", new Font("Times New Roman", 12, FontStyle.Bold), Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14));
			}
			else
			{
				if (!cm.Seihin) pG.DrawString("SAMPLE", new Font("Times New Roman", 12, FontStyle.Bold), Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14));
			}

			//元に戻す
			pG.Transform = matrix;
			// Save the bitmap, release the temporary Graphics and bitmap, and hand the caller's
			// Graphics back.
			if (pImgFilePath != null)
			{
				bitmap.Save(pImgFilePath, _imgFormat);
				pG.Dispose();
				bitmap.Dispose();
				pG = gwk;
			}
		}

		/// <summary>
		/// 商品案内に準拠したバーコードを印刷します明細線の太さが1/100mm単位でしか指定できません。
		/// </summary>
		/// <param name="code">
		/// １文字目と最終文字をアルファベットで指定します。
		/// 例:"A1234B"
		/// バーコードのみ指定すると、スタートコードは"C"、ストップコードは"C"となります。
		/// コード本体に使用可能な文字はアルファベット以外の"ABCD.+:/$-0123456789"のみです。
		/// アルファベット、スペースは使用できません。
		/// </param>
		/// <param name="x">バーコードを表示するX座標を指定します(1/100mm単位)</param>
		/// <param name="y">バーコードを表示するY座標を指定します(1/100mm単位)</param>
		/// <param name="minLineWidth">バーコードを表示するをx座標の幅を指定します(1/100mm単位)</param>
		/// <param name="height">コードを表示する高さを指定します(1/100mm単位)</param>
		public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
		{
			DrawDelicate(code, x, y, minLineWidth, height, null);
		}
		/// <summary>
		/// 商品案内に準拠したバーコードを印刷します明細線の太さが1/100mm単位でしか指定できません。
		/// </summary>
		/// <param name="code">
		/// １文字目と最終文字をアルファベットで指定します。
		/// 例:"A1234B"
		/// バーコードのみ指定すると、スタートコードは"C"、ストップコードは"C"となります。
		/// コード本体に使用可能な文字はアルファベット以外の"ABCD.+:/$-0123456789"のみです。
		/// アルファベット、スペースは使用できません。
		/// </param>
		/// <param name="x">バーコードを表示するX座標を指定します(1/100mm単位)</param>
		/// <param name="y">バーコードを表示するY座標を指定します(1/100mm単位)</param>
		/// <param name="minLineWidth">バーコードを表示するをx座標の幅を指定します(1/100mm単位)</param>
		/// <param name="height">コードを表示する高さを指定します(1/100mm単位)</param>
		/// <param name="imgFilePath">保存する画像ファイル名を指定します</param>
		public void DrawDelicate(string code, float x, float y, float minLineWidth, float height, string imgFilePath)
		{
			// Same file-mode handling as Draw, but the fourth argument is the narrow element
			// width, so the total length follows from the code.
			Common wcm = null;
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
				wcm = cm.Clone();
				if (cm.dpi == 0) cm.dpi = 600f;

				pX = 0;
				pY = 0;
			}
			pDrawDelicate();

			if (pImgFilePath != null)
			{
				cm = wcm;
			}

		}

		/// <summary>
		/// 内部関数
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
			String code = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);
			code = code.ToUpper();

			Bitmap bitmap = null;
			Graphics gwk = null;

			if (pImgFilePath != null)
			{
				gwk = pG;
				//バーコードが画像いっぱいになるように幅を調整（文字が途中で切れないように）
				pHeight = cm.ToPixel(_unit, pHeight);
				pG = cm.GetCanvasAndGraphics(262144, ref pHeight, System.Drawing.GraphicsUnit.Pixel, cm.dpi, pTw, pFont, _imgFormat, ref bitmap);
			}
			//回転
			System.Drawing.Drawing2D.Matrix matrix = pG.Transform;
			System.Drawing.Drawing2D.Matrix rmatrix = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
			pG.Transform = rmatrix;
			rmatrix.Dispose();

			//リサイズ
			pG.ScaleTransform(_scale, _scale);

			string barcode;
			string start = code.Substring(0, 1);
			string stop = code.Substring(code.Length - 1, 1);
			if ((start == "A" || start == "B" || start == "C" || start == "D")
					&& (stop == "A" || stop == "B" || stop == "C" || stop == "D"))
			{
				barcode = code;
			}
			else if (start == "A" || start == "B" || start == "C" || start == "D"
					|| stop == "A" || stop == "B" || stop == "C" || stop == "D")
			{
				pG.Transform = matrix;
				throw new errNW7BadChar(code);
			}
			else//付加
			{
				barcode = "C" + code + "C";
			}
			// Bars get KuroBarChousei, spaces ShiroBarChousei. Wide is 2.5 times narrow, or 3
			// times when narrow is not even: 2 gives 2 and 5, 3 gives 3 and 9.
			float pitch1 = pMinLineWidth + KuroBarChousei;
			float pitch2 = (pMinLineWidth * 2.5f) + KuroBarChousei;
			float pitch3 = pMinLineWidth + ShiroBarChousei;
			float pitch4 = (pMinLineWidth * 2.5f) + ShiroBarChousei;
			if (pMinLineWidth % 2 != 0)
			{
				pitch2 = pMinLineWidth * 3 + KuroBarChousei;
				pitch4 = pMinLineWidth * 3 + ShiroBarChousei;
			}

			// Indices 0 and 1 are narrow and wide bars, 2 and 3 narrow and wide spaces.
			float[] blockWidth = { pitch1, pitch2, pitch3, pitch4 };

			//描画
			string codestr = "ABCD.+:/$-0123456789";
			int[] bitPattern = { 26, 41, 11, 14, 84, 21, 69, 81, 24, 12, 3, 6, 9, 96, 18, 66, 33, 36, 48, 72 };

			int idxStart = 0;
			int idxEnd = barcode.Length;
			if (!pDispStartStopCode)
			{
				idxStart = 1;
				idxEnd = barcode.Length - 1;
			}
			// Bars go straight onto pG from pX with no metafile, so each width is used as
			// computed.
			float x = pX;
			for (int i = 0; i < barcode.Length; i++)
			{
				if (pTw && !pKintou && i >= idxStart && i < idxEnd)
				{
					// Per-character text starts at the left edge of the character's first bar,
					// 0.01 cm under the bars.
					pG.DrawString(barcode.Substring(i, 1), pFont, Brushes.Black, x, pY + pHeight + cm.CmTo(pG, 0.01f));
				};

				String ch = barcode.Substring(i, 1);
				int ci = codestr.IndexOf(ch);
				if (ci == -1)
				{
					pG.Transform = matrix;
					throw new errNW7BadChar(ch);

				}

				int bitmask = 64;
				for (int bitcntr = 0; bitcntr < 7; bitcntr++)
				{
					int bit = 0;
					// bitB picks the space width for the same bit, so a set bit widens a space as
					// well as a bar.
					int bitB = 2;
					if ((bitPattern[ci] & (bitmask >> bitcntr)) != 0)
					{
						bit = 1;
						bitB = 3;
					}

					//"1"の場合は黒いバーを描画
					if (bitcntr % 2 == 0)
					{
						pG.FillRectangle(Brushes.Black, new RectangleF(x, pY, blockWidth[bit], pHeight));
						x += blockWidth[bit];
					}
					else
					{
						x += blockWidth[bitB];
					}

				}
				// The gap between characters is two narrow spaces, each with the Shiro adjustment.
				x += pitch3 * 2;
			}
			if (pTw && pKintou)
			{
				if (pDispStartStopCode)
				{
					// The span is the drawn width x - pX; every character, start and stop
					// included, is printed from the uppercased barcode string.
					float displaw = (x - pX - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (barcode.Length - 1);
					for (int i = 0; i < barcode.Length; i++)
					{
						pG.DrawString(barcode.Substring(i, 1), pFont, Brushes.Black, pX + i * displaw + cm.CmTo(pG, 0.05f), pY + pHeight + cm.CmTo(pG, 0.01f));
					}
				}
				else
				{
					float displaw = (x - pX - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / Math.Max(barcode.Length - 2 - 1, 1);
					for (int i = 1; i < barcode.Length - 1; i++)
					{
						pG.DrawString(barcode.Substring(i, 1), pFont, Brushes.Black, pX + (i - 1) * displaw + cm.CmTo(pG, 0.05f), pY + pHeight + cm.CmTo(pG, 0.01f));
					}
				}
			}

			if (cm.oldLicense)
			{
				pG.DrawString("OLD LICENSE", new Font("Times New Roman", 12, FontStyle.Bold), Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14));
			}
			else
			{
				if (!cm.Seihin) pG.DrawString("SAMPLE", new Font("Times New Roman", 12, FontStyle.Bold), Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14));
			}
			//元に戻す
			pG.Transform = matrix;
			if (pImgFilePath != null)
			{
				// Cuts the canvas at the end of the last gap; pX is 0 in file mode, so x is the
				// full drawn width.
				System.Drawing.Rectangle trimRect = new System.Drawing.Rectangle(0, 0, (int)x, bitmap.Height);
				Bitmap trim = bitmap.Clone(trimRect, bitmap.PixelFormat);
				trim.Save(pImgFilePath, _imgFormat);
				pG.Dispose();
				bitmap.Dispose();
				trim.Dispose();
				pG = gwk;
			}
		}

		/// <summary>
		/// バーコードを印刷します。
		///	可変長ですが、レンダリングの際に1/300インチ単位にドットの調整を行います。
		/// 明細線の太さが300分の1インチ単位であれば、かなり綺麗な仕上がりになります。
		/// 明細線が100分の1インチ単位であれば、引数を100 / 2.54 / 300 = 0.1312335958に
		/// すれば綺麗な仕上がりになります。
		/// </summary>
		/// <param name="code">コード</param>
		/// <param name="x">左上のx座標</param>
		/// <param name="y">左上のy座標</param>
		/// <param name="width">幅(最小値)</param>
		/// <param name="height">高さ</param>
		public void DrawDirect(string code, float x, float y, float width, float height)
		{
			DrawDirect(code, x, y, width, height, null);
		}
		/// <summary>
		/// バーコードを印刷します。
		///	可変長ですが、レンダリングの際に1/300インチ単位にドットの調整を行います。
		/// 明細線の太さが300分の1インチ単位であれば、かなり綺麗な仕上がりになります。
		/// 明細線が100分の1インチ単位であれば、引数を100 / 2.54 / 300 = 0.1312335958に
		/// すれば綺麗な仕上がりになります。
		/// </summary>
		/// <param name="code">コード</param>
		/// <param name="x">左上のx座標</param>
		/// <param name="y">左上のy座標</param>
		/// <param name="width">幅(最小値)</param>
		/// <param name="height">高さ</param>
		/// <param name="imgFilePath">保存する画像ファイル名を指定します</param>
		public void DrawDirect(string code, float x, float y, float width, float height, string imgFilePath)
		{
			Common wcm = null;
			// u keeps the caller's PageUnit; in surface mode all four measures are converted to
			// pixels and drawing runs in pixels.
			GraphicsUnit u = GraphicsUnit.Pixel;
			pImgFilePath = _imgFilePath;
			if (imgFilePath != null)
			{
				pImgFilePath = imgFilePath;
			}

			if (pImgFilePath != null)
			{
				wcm = cm.Clone();
				if (cm.dpi == 0) cm.dpi = 600f;
				pX = 0;
				pY = 0;
				pHeight = height;
				pWidth = width;
			}
			else
			{
				u = pG.PageUnit;
				pX = cm.ToPixel(pG, x);
				pY = cm.ToPixel(pG, y);
				pHeight = cm.ToPixel(pG, height);
				pWidth = cm.ToPixel(pG, width);
				pG.PageUnit = GraphicsUnit.Pixel;
			}


			pCode = code;
			// Starting value 1 is odd, so the measuring pass uses wide elements of 3.
			pMinLineWidth = 1;
			// Empty input returns before any drawing, restoring the page unit in surface mode.
			if (pCode == "") { if (pImgFilePath == null) pG.PageUnit = u; return; }
			pDrawDirect();

			if (pImgFilePath != null)
			{
				cm = wcm;
			}
			else
			{
				pG.PageUnit = u;
			}
		}

		/// <summary>
		/// 内部関数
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
			string code = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);
			code = code.ToUpper();
			Bitmap bitmap = null;
			Graphics gwk = null;
			if (pImgFilePath != null)
			{
				gwk = pG;
				// The first canvas uses the requested width; after measuring it is rebuilt at the
				// width the bars need.
				pG = cm.GetCanvasAndGraphics(ref pWidth, ref pHeight, _unit, cm.dpi, pTw, pFont, _imgFormat, ref bitmap);
			}
			//回転
			System.Drawing.Drawing2D.Matrix matrix = pG.Transform;
			System.Drawing.Drawing2D.Matrix rmatrix = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
			pG.Transform = rmatrix;
			rmatrix.Dispose();

			//リサイズ
			pG.ScaleTransform(_scale, _scale);

			string barcode;
			string start = code.Substring(0, 1);
			string stop = code.Substring(code.Length - 1, 1);
			if ((start == "A" || start == "B" || start == "C" || start == "D")
					&& (stop == "A" || stop == "B" || stop == "C" || stop == "D"))
			{
				barcode = code;
			}
			else if (start == "A" || start == "B" || start == "C" || start == "D"
					|| stop == "A" || stop == "B" || stop == "C" || stop == "D")
			{
				pG.Transform = matrix;
				throw new errNW7BadChar(code);
			}
			else//付加
			{
				barcode = "C" + code + "C";
			}
			float pitch1 = pMinLineWidth + KuroBarChousei;
			float pitch2 = (pMinLineWidth * 2.5f) + KuroBarChousei;
			float pitch3 = pMinLineWidth + ShiroBarChousei;
			float pitch4 = (pMinLineWidth * 2.5f) + ShiroBarChousei;
			if (pMinLineWidth % 2 != 0)
			{
				pitch2 = pMinLineWidth * 3 + KuroBarChousei;
				pitch4 = pMinLineWidth * 3 + ShiroBarChousei;
			}
			float[] blockWidth = { pitch1, pitch2, pitch3, pitch4 };

			//描画
			string codestr = "ABCD.+:/$-0123456789";
			int[] bitPattern = { 26, 41, 11, 14, 84, 21, 69, 81, 24, 12, 3, 6, 9, 96, 18, 66, 33, 36, 48, 72 };

			int idxStart = 0;
			int idxEnd = barcode.Length;
			if (!pDispStartStopCode)
			{
				idxStart = 1;
				idxEnd = barcode.Length - 1;
			}


			//Main process
			//1st Path -- Calc Code Width
			for (int pass = 0; pass < 2; pass++)
			{
				// Pass 0 uses unit widths and draws nothing, measuring the code; pass 1 draws with
				// the unit derived from pWidth.
				if (pass == 0)
				{
					pitch1 = 1; pitch3 = 1;
					pitch2 = (2.5f); pitch4 = (2.5f);
					if (pMinLineWidth % 2 != 0)
					{
						pitch2 = (3); pitch4 = (3);
					}
				}
				else
				{
					pitch1 = pMinLineWidth + KuroBarChousei;
					pitch2 = (pMinLineWidth * 2.5f) + KuroBarChousei;
					pitch3 = pMinLineWidth + ShiroBarChousei;
					pitch4 = (pMinLineWidth * 2.5f) + ShiroBarChousei;
					if (pMinLineWidth % 2 != 0)
					{
						pitch2 = pMinLineWidth * 3 + KuroBarChousei;
						pitch4 = pMinLineWidth * 3 + ShiroBarChousei;
					}
				}
				blockWidth[0] = pitch1; blockWidth[1] = pitch2; blockWidth[2] = pitch3; blockWidth[3] = pitch4;

				float x = 0;
				// Counting bars and spaces lets the Kuro and Shiro adjustments come out of the
				// available width before dividing.
				int black_blocks = 0, white_blocks = 0;
				for (int i = 0; i < barcode.Length; i++)
				{
					if (pass == 1)
					{//2nd path -- Write Human Readable Text
						if (pTw && !pKintou && i >= idxStart && i < idxEnd)
						{
							// Per-character text starts at the character's first bar, 0.01 cm
							// below the bars.
							pG.DrawString(barcode.Substring(i, 1), pFont, Brushes.Black, pX + x, pY + pHeight + cm.CmTo(pG, 0.01f));
						};
					}

					String ch = barcode.Substring(i, 1);
					int ci = codestr.IndexOf(ch);
					if (ci == -1)
					{
						pG.Transform = matrix;
						throw new errNW7BadChar(ch);
					}

					int bitmask = 64;
					for (int bitcntr = 0; bitcntr < 7; bitcntr++)
					{//Write Block Loop
						int bit = 0;
						int bitB = 2;
						if ((bitPattern[ci] & (bitmask >> bitcntr)) != 0)
						{
							bit = 1;
							bitB = 3;
						}

						//"1"の場合は黒いバーを描画
						if (bitcntr % 2 == 0)
						{
							if (pass == 1)
								pG.FillRectangle(Brushes.Black, new RectangleF(pX + x, pY, blockWidth[bit], pHeight));
							x += blockWidth[bit];
							black_blocks++;
						}
						else
						{
							x += blockWidth[bitB];
							white_blocks++;
						}
					}//End of Write Block Loop

					// In pass 0 pitch3 is 1, so each gap adds 2 units.
					x += pitch3 * 2;
				}//End of Code Loop

				//続いて文字の印字
				if (pass == 1 && pTw && pKintou)
				{
					if (pDispStartStopCode)
					{
						float displaw = (x - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (barcode.Length - 1);
						for (int i = 0; i < barcode.Length; i++)
						{
							pG.DrawString(barcode.Substring(i, 1), pFont, Brushes.Black, pX + i * displaw + cm.CmTo(pG, 0.05f), pY + pHeight + cm.CmTo(pG, 0.01f));
						}
					}
					else
					{
						float displaw = (x - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / Math.Max(barcode.Length - 2 - 1, 1);
						for (int i = 1; i < barcode.Length - 1; i++)
						{
							pG.DrawString(barcode.Substring(i, 1), pFont, Brushes.Black, pX + (i - 1) * displaw + cm.CmTo(pG, 0.05f), pY + pHeight + cm.CmTo(pG, 0.01f));
						}
					}
				}
				//Optimization of next start
				if (pass == 0)
				{
					// Unit = floor((pWidth - bars * Kuro - spaces * Shiro) / x), at least 1. With
					// x = 200, pWidth = 650 and no adjustments, it is 3, and an odd 3 gives wide
					// elements of 9.
					pMinLineWidth = (int)((pWidth - black_blocks * KuroBarChousei - white_blocks * ShiroBarChousei) / x);
					if (pMinLineWidth == 0) pMinLineWidth = 1;
					if (pImgFilePath != null)
					{
						//バーコード描画を取り消して再度調整した値で描画する
						pG.Dispose();
						bitmap.Dispose();
						// Pass 0 drew nothing, so the canvas is rebuilt at the width pass 1 needs:
						// x times the unit found above, plus the per-bar and per-space adjustments.
						pWidth = x * pMinLineWidth + black_blocks * KuroBarChousei + (white_blocks + barcode.Length * 2) * ShiroBarChousei;
						pG = cm.GetCanvasAndGraphics(pWidth, pHeight, System.Drawing.GraphicsUnit.Pixel, cm.dpi, pTw, pFont, _imgFormat, ref bitmap);
						// Rotation and scale are applied again because they were set on the
						// disposed Graphics.
						rmatrix = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
						pG.Transform = rmatrix;
						rmatrix.Dispose();
						pG.ScaleTransform(_scale, _scale);
					}
				}
			}//End of Pass Loop
			// Unlike Draw and DrawDelicate, the old-license flag is not checked here.
			if (!cm.Seihin) pG.DrawString("SAMPLE", new Font("Times New Roman", 12, FontStyle.Bold), Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14));
			//元に戻す
			pG.Transform = matrix;
			if (pImgFilePath != null)
			{
				bitmap.Save(pImgFilePath, _imgFormat);
				pG.Dispose();
				bitmap.Dispose();
				pG = gwk;
			}
		}
		/// <summary>
		/// バーコードをSVG(XML)形式でファイルに出力します。
		/// 商品案内バーコードと同等の仕様になります。
		/// </summary>
		/// <param name="code">
		/// バーコードのみ指定すると、スタートコードは"C"、ストップコードは"C"となります。
		/// コード本体に使用可能な文字はアルファベット以外の"ABCD.+:/$-0123456789"のみです。
		/// アルファベット、スペースは使用できません。
		/// </param>
		/// <param name="x">バーコードを表示するX座標を指定します(1/100mm単位)</param>
		/// <param name="y">バーコードを表示するY座標を指定します(1/100mm単位)</param>
		/// <param name="width">バーコードを表示するをx座標の幅を指定します(1/100mm単位)</param>
		/// <param name="height">コードを表示する高さを指定します(1/100mm単位)</param>
		/// <param name="filePath">保存先のファイル名(SVG(XML)ファイル)</param>
		public void WriteSVG(string code, float x, float y, float width, float height, string filePath)
		{
			// Coordinates and sizes become millimetres (centimetres times 10) for the SVG writer.
			pX = cm.ToCm(pG, x) * 10;
			pY = cm.ToCm(pG, y) * 10;
			pCode = code;
			pWidth = cm.ToCm(pG, width) * 10;
			pHeight = cm.ToCm(pG, height) * 10;
			pMinLineWidth = 2;
			pFilePath = filePath;

			// Empty code writes no file.
			if (pCode == "") return;
			pWriteSVG();
		}
		private void pWriteSVG()
		{

			// Names not ending in .svg or .svgz, ignoring case, get .svg appended.
			if (pFilePath.Substring(pFilePath.Length - 5).ToLower() != ".svgz" && pFilePath.Substring(pFilePath.Length - 4).ToLower() != ".svg")
			{
				pFilePath = pFilePath + ".svg";
			}
			XmlTextWriter xw = new XmlTextWriter(pFilePath, System.Text.Encoding.UTF8);
			xw.Formatting = Formatting.Indented;
			xw.WriteStartDocument();
			// ルート要素
			xw.WriteStartElement("svg");
			//ネームスペース及び名前空間接頭辞を指定するには
			xw.WriteAttributeString("xmlns", "http://www.w3.org/2000/svg");
			xw.WriteAttributeString("xmlns:xlink", "http://www.w3.org/1999/xlink");
			string barcode;
			string code = pCode.ToUpper();
			string start = code.Substring(0, 1);
			string stop = code.Substring(code.Length - 1, 1);
			if ((start == "A" || start == "B" || start == "C" || start == "D")
					&& (stop == "A" || stop == "B" || stop == "C" || stop == "D"))
			{
				barcode = code;
			}
			else if (start == "A" || start == "B" || start == "C" || start == "D"
					|| stop == "A" || stop == "B" || stop == "C" || stop == "D")
			{
				// Closing frees the output file before the exception leaves.
				xw.Close();
				throw new errNW7BadChar(code);
			}
			else//付加
			{
				barcode = "C" + code + "C";
			}
			float pitch = pMinLineWidth;
			float pitch2 = pMinLineWidth * 2.5f;
			if (pMinLineWidth % 2 != 0)
			{
				pitch2 = pMinLineWidth * 3;
			}
			float[] blockWidth = { pitch, pitch2 };

			//描画
			string codestr = "ABCD.+:/$-0123456789";
			int[] bitPattern = { 26, 41, 11, 14, 84, 21, 69, 81, 24, 12, 3, 6, 9, 96, 18, 66, 33, 36, 48, 72 };

			int idxStart = 0;
			int idxEnd = barcode.Length;
			if (!pDispStartStopCode)
			{
				idxStart = 1;
				idxEnd = barcode.Length - 1;
			}

			float x = pX;
			// Baseline in mm: bar bottom + 0.04 + Size / 72 * 25.4 - 0.064 * Size; a 9 pt font
			// gives 0.04 + 3.175 - 0.576 = 2.639 mm below the bars.
			float y = pY + pHeight + 0.04f + pFont.Size / 72 * 25.4f - pFont.Size * 0.032f * 2;  //y は文字高さ＋庶体による誤差
			// Same two-pass scheme as DrawDirect: pass 0 measures in px with unit widths and
			// writes nothing; pass 1 writes text and lines with the computed unit.
			for (int pass = 0; pass < 2; pass++)
			{
				if (pass == 0)
				{
					// Odd value 1 gives wide elements of 3 while measuring.
					pMinLineWidth = 1;

				}
				pitch = pMinLineWidth; pitch2 = pMinLineWidth * 2.5f;
				if (pMinLineWidth % 2 != 0)
				{
					pitch2 = pMinLineWidth * 3;
				}
				blockWidth[0] = pitch; blockWidth[1] = pitch2;


				x = 0;
				for (int i = 0; i < barcode.Length; i++)
				{
					if (pass > 0 && pTw && !pKintou && i >= idxStart && i < idxEnd)
					{
						xw.WriteStartElement("text");
						xw.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(y) + "mm");
						// x counts px from 0, so the mm origin is turned into px at 96 per inch
						// and added.
						xw.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX / 25.4 * 96 + x) + "px");
						// 1033 asks for the family name in the en-US culture.
						xw.WriteAttributeString(PmSvgAttr.FontName.Name, pFont.FontFamily.GetName(1033));
						xw.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(pFont.Size) + "pt");
						if (pFont.Bold)
						{
							// Bold text carries Color and Bold attributes, plain text PaintColor;
							// the attribute names come from PmSvgAttr.
							xw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							xw.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
						}
						else
						{
							xw.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
						}
						if (pFont.Italic)
						{
							xw.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
						}
						if (pFont.Strikeout)
						{
							if (pFont.Underline)
							{
								xw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
							}
							else
							{
								xw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
							}
						}
						else if (pFont.Underline)
						{
							xw.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
						}
						xw.WriteString(barcode.Substring(i, 1));
						xw.WriteEndElement();
					};

					string ch = barcode.Substring(i, 1);
					int ci = codestr.IndexOf(ch);
					if (ci == -1)
					{
						xw.Close();
						throw new errNW7BadChar(ch);

					}

					int bitmask = 64;
					for (int bitcntr = 0; bitcntr < 7; bitcntr++)
					{
						int bit = 0;
						if ((bitPattern[ci] & (bitmask >> bitcntr)) != 0) bit = 1;

						//"1"の場合は黒いバーを描画
						if (pass > 0 && bitcntr % 2 == 0)
						{
							// Each bar becomes one vertical line per whole unit of its width, 1 px
							// apart, each stroked at 1 px. A block of 2.5 gives three
							// lines (j = 0, 1, 2).
							for (int j = 0; j < blockWidth[bit]; j++)
							{
								xw.WriteStartElement("line");
								// StartX and EndX match, so each line is vertical; its ends are in
								// mm while x is in px.
								xw.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString(pX / 25.4 * 96 + x + j) + "px");
								xw.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
								xw.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString(pX / 25.4 * 96 + x + j) + "px");
								xw.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight) + "mm");
								xw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
								xw.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
								xw.WriteEndElement();

							}
						}
						//次のブロックの左上座標
						x += blockWidth[bit];
					}
					// Gap of two narrow units in px after each character.
					x += pitch * 2;
				}
				if (pass > 0 && pTw && pKintou)
				{
					float displaw;
					if (pDispStartStopCode)
					{
						// Even spacing in px keeps the font size (points at 96 per inch) and a
						// fixed 3.78 px free at the right; positions start 1.89 px in and count
						// from the first printed character.
						displaw = (float)((x - (((float)pFont.SizeInPoints) / 72f) * 96f - 3.78f) / (barcode.Length - 1));
					}
					else
					{
						displaw = (float)((x - (((float)pFont.SizeInPoints) / 72f) * 96f - 3.78f) / Math.Max(barcode.Length - 2 - 1, 1));
					}
					for (int i = idxStart; i < idxEnd; i++)
					{
						xw.WriteStartElement("text");
						xw.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(y) + "mm");
						xw.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX / 25.4 * 96 + (i - idxStart) * displaw + 1.89f) + "px");
						xw.WriteAttributeString(PmSvgAttr.FontName.Name, pFont.FontFamily.GetName(1033));
						xw.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(pFont.Size) + "pt");
						if (pFont.Bold)
						{
							xw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							xw.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
						}
						else
						{
							xw.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
						}
						if (pFont.Italic)
						{
							xw.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
						}
						if (pFont.Strikeout)
						{
							if (pFont.Underline)
							{
								xw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
							}
							else
							{
								xw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
							}
						}
						else if (pFont.Underline)
						{
							xw.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
						}
						xw.WriteString(barcode.Substring(i, 1));
						xw.WriteEndElement();
					}
				}

				//Optimization of next start
				if (pass == 0)
				{
					// Unit = floor(width in px / measured x), at least 1; 50 mm is about 189 px,
					// and x = 180 gives 1.
					pMinLineWidth = (int)(((pWidth / 25.4 * 96) / x));
					if (pMinLineWidth == 0) pMinLineWidth = 1;
				}
			}
			// Watermark is written only when the product flag is not set, in red 9 pt Times New
			// Roman.
			if (!cm.Seihin)
			{
				Font wfont = new Font("Times New Roman", 9);
				xw.WriteStartElement("text");
				xw.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(pY + 5f) + "px");
				xw.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX) + "px");
				xw.WriteAttributeString(PmSvgAttr.FontName.Name, wfont.FontFamily.GetName(1033));
				xw.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(wfont.Size) + "pt");
				xw.WriteAttributeString(PmSvgAttr.PaintColor.Name, "RED");
				xw.WriteString("SAMPLE");
				xw.WriteEndElement();
			}


			//root要素閉じる
			xw.WriteEndElement();

			// Closing the document after the root element ends any open elements before flush and
			// close.
			xw.WriteEndDocument();
			// 確定
			xw.Flush();
			// 閉じる
			xw.Close();

		}
	}
}
