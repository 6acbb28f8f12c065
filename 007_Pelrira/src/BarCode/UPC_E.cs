/*
 * Draws an eight-character numeric code as bars: a leading 0, six data digits and a check digit
 * computed from them. The output can go to a Graphics, a raster image file or an SVG file. Each
 * public entry point copies its arguments into shared instance fields and then calls a private
 * worker that reads them, so one instance's inputs are overwritten by every call. Every worker
 * validates the code, draws a 3-module start guard, six 7-module characters whose row in upce_l is
 * picked by the check digit, and a 6-module end guard, then optional digits and a watermark. Draw
 * scales a fixed-size metafile into the requested box, DrawDelicate uses a caller-given module
 * width, and DrawDirect and WriteSVG measure once with unit widths to derive an integer module
 * width.
 */
using Pelrira.BarCode;
using System.Xml;

namespace Pelrira.BarCode
{
	/// <summary>
	/// Holds the drawing settings set through its properties and reuses them for every Draw,
	/// DrawDelicate, DrawDirect or WriteSVG call on the same instance.
	/// </summary>
	class UPC_E : IBarCode
	{
		#region "Private フィールド"
		/// <summary>
		/// Target Graphics; it stays null after the file constructor, and in image mode each worker
		/// swaps in a canvas Graphics and puts this value back after saving.
		/// </summary>
		System.Drawing.Graphics pG = null;
		/// <summary>
		/// Drawing origin in the caller's units; the image-mode entry points reset pX and pY to 0
		/// so the symbol starts at the canvas corner.
		/// </summary>
		float pX = 0f;
		float pY = 0f;
		/// <summary>
		/// When true, the digits are spread evenly under the whole symbol and the guard bars are
		/// not lengthened; when false, the first and last digits sit outside the guards.
		/// </summary>
		bool pKintou = false;
		float pHeight = 0f;
		float pWidth = 0f;
		float pAngle = 0f;
		/// <summary>
		/// SVG output path used by pWriteSVG, which appends ".svg" unless it already ends in ".svg"
		/// or ".svgz".
		/// </summary>
		string pFilePath;
		/// <summary>
		/// Added to every black module width in DrawDelicate and DrawDirect, so a run of n black
		/// modules grows by n times this value.
		/// </summary>
		int pKuroBarChousei = 0;
		int pShiroBarChousei = 0;
		//cmはライセンスチェックのため
		private Common cm = new Common();
		/// <summary>
		/// Default output file; each Draw* call uses it unless given its own non-null path, and a
		/// non-null result switches that call into image mode.
		/// </summary>
		private string _imgFilePath;
		private System.Drawing.Imaging.ImageFormat _imgFormat;
		private System.Drawing.GraphicsUnit _unit;
		/// <summary>
		/// Output path actually used by the current call: the per-call argument if non-null,
		/// otherwise _imgFilePath.
		/// </summary>
		string pImgFilePath;
		/// <summary>
		/// Distance passed to CmTo that sets how far left of the start guard the leading digit is
		/// drawn; Draw also shifts pX by it in image mode.
		/// </summary>
		private const float TEXTMARGIN_X = 0.3f;    // mm
		/// <summary>
		/// Module width read by the workers: DrawDelicate takes it from its argument, while
		/// DrawDirect and WriteSVG start at 1 or 2 and then overwrite it with a computed width.
		/// </summary>
		private float pMinLineWidth = 2f;
		private string pCode = "";
		#endregion

		#region "IBarCode Memberへのアクセスマネジャー"
		/// <summary>
		/// 出力先：指定出力先を使用。
		/// </summary>
		///	<param name="g">出力先</param>
		public UPC_E(System.Drawing.Graphics g)
		{
			// No default file path is set here, so calls draw onto g unless a per-call path is
			// passed.
			pG = g;
			cm = new Common();
			_imgFilePath = null;
			_imgFormat = System.Drawing.Imaging.ImageFormat.Png;
			_unit = System.Drawing.GraphicsUnit.Pixel;
		}

		/// <summary>
		/// 出力先：指定ファイルパス、イメージフォーマットでイメージに保存する。
		/// 既定の解像度は 600 dpi。
		///	</summary>
		///	<param name="imgFilePath">保存先ファイル名</param>
		///	<param name="imgFormat">保存ファイルフォーマット</param>
		public UPC_E(string imgFilePath, System.Drawing.Imaging.ImageFormat imgFormat)
		{
			cm = new Common();
			// pG is left null here, so drawing relies on the per-call canvas that image mode
			// creates from _imgFilePath.
			cm.dpi = 600f;
			_imgFilePath = imgFilePath;
			_imgFormat = imgFormat;
			_unit = System.Drawing.GraphicsUnit.Pixel;
		}

		private bool pTw = true;
		/// <summary>
		/// シンボリックコードの下にコードを印刷するかを設定。既定値は TRUE。
		///	</summary>
		public bool TextWrite
		{
			set { pTw = value; }
			get { return pTw; }
		}

		/// <summary>
		/// 文字を前後に間伸ばしするかを設定。（文字の幅がバーコードの幅になる）
		///	</summary>
		public bool TextKintou
		{
			set
			{
				pKintou = value;
			}
			get { return pKintou; }
		}

		/// <summary>
		/// GetParaBarcodeOffice receives this font by ref, so a draw call may replace it.
		/// </summary>
		private System.Drawing.Font pFont = new System.Drawing.Font("ＭＳ ゴシック", 9f);
		/// <summary>
		/// 文字列印刷時の文字フォントを指定。既定値はＭＳ ゴシック、9 ポイント。
		///	</summary>
		public System.Drawing.Font TextFont
		{
			set
			{
				pFont = value;
			}
			get { return pFont; }
		}

		/// <summary>
		/// 指定座標原点を中心に印刷バーコードを指定角度で回転する。時計回りが正。解除は「0」を指定する。
		///	</summary>
		public float RotateAngle
		{
			set { pAngle = value; }
			get { return pAngle; }
		}

		/// <summary>
		/// Magnification applied to both the rotation centre and a ScaleTransform in every worker;
		/// 1 leaves sizes unchanged.
		/// </summary>
		private float _scale = 1f;
		/// <summary>
		/// バーコード描画の拡大率。　既定値：１。　片側の倍率
		///	</summary>
		internal float DrawScale
		{
			set
			{
				_scale = value;
			}
			get { return _scale; }
		}

		/// <summary>
		/// バーコード 黒バー調整： "調整幅" を指定し、黒バーの幅を調整する。
		/// pMinLineWidth の値が小さく（大きく）なりすぎる場合などはこの調整を使用し、適正値を満たす。
		///　　 正の値を指定すれば，バーが太く印刷されます。
		///　　 負の値を指定すれば，バーが細く印刷されます。
		///	</summary>
		public int KuroBarChousei
		{
			get { return pKuroBarChousei; }
			set { pKuroBarChousei = value; }
		}

		/// <summary>
		/// バーコード 空白バー調整： "調整幅" を指定し、空白バーの幅を調整する。
		/// pMinLineWidth の値が小さく（大きく）なりすぎる場合などはこの調整を使用し、適正値を満たす。
		///　　 正の値を指定すれば，黒いバーの間隔が広くなります。
		///　　 負の値を指定すれば，黒バーの感覚が狭くなります。
		///	</summary>
		public int ShiroBarChousei
		{
			set { pShiroBarChousei = value; }
			get { return pShiroBarChousei; }
		}

		/// <summary>
		///  ImgFilePath　指定時の座標、サイズの単位
		/// </summary>
		public System.Drawing.GraphicsUnit ImgDrawUnit
		{
			set { _unit = value; }
			get { return _unit; }
		}

		/// <summary>
		///  ImgFilePath指定時の解像度
		/// </summary>
		public float ImgDpi
		{
			set { cm.dpi = value; }
			get { return cm.dpi; }
		}

		#endregion

		/// <summary>
		/// 描画するコードを指定し、バーコードを描画する。
		/// </summary>
		public void Draw(string code, float x, float y, float width, float height)
		{
			// Passing null means the constructor's _imgFilePath decides between screen and image
			// output.
			Draw(code, x, y, width, height, null);
		}

		public void Draw(string code, float x, float y, float width, float height, string imgFilePath)
		{
			Common cmTemp = null;

			// These fields are the only inputs pDraw reads, so they must be set before the call.
			pX = x;
			pY = y;
			pCode = code;
			pWidth = width;
			pHeight = height;
			pImgFilePath = _imgFilePath;
			if (!(imgFilePath == null))
			{
				pImgFilePath = imgFilePath;
			}
			if (!(pImgFilePath == null))
			{
				// cm is cloned before dpi is defaulted, and the clone is put back after pDraw, so
				// dpi and RightMargin changes made during this draw do not carry over to later
				// calls.
				cmTemp = cm.Clone();
				if (cm.dpi == 0f)
				{
					cm.dpi = 600f;
				}
				// In image mode the symbol is drawn at the canvas origin, whatever x and y the
				// caller passed.
				pX = 0f;
				pY = 0;
			}
			pDraw();
			if (!(pImgFilePath == null))
			{
				cm = cmTemp;
			}
		}

		private void pDraw()
		{
			// Both flags raise an exception before anything is drawn or any file is written.
			if (cm.flgDateOut)
			{
				throw new System.Exception("試用期間が終了しています。");
			}
			if (cm.flgStopLicense)
			{
				throw new System.Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
			}
			// GetParaBarcodeOffice returns the code to encode and may also change pFont and
			// pHeight, which it receives by ref.
			string sCode = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);
			string s = "";
			System.Drawing.Bitmap bitmap = null;
			System.Drawing.Graphics origingGraphics = null;

			if (!(cm.IsNumeric(sCode)))
			{
				throw new errUPC_EBadChar();
			}

			//チェックディジットあるかな??
			string sCd = "";
			// Six digits are used as they are. Seven digits drop the first character, and eight
			// digits drop the first character and keep the last as a check digit to verify. Any
			// other length throws errUPC_EBadLen. Example: "01234565" gives sCd "5" and sCode
			// "123456". The first character is dropped whatever its value.
			if (!(sCode.Length == 6))
			{
				if (sCode.Length == 7)
				{
					sCode = sCode.Substring(1, 6);
				}
				else if (sCode.Length == 8)
				{
					sCd = sCode.Substring(7, 1);
					sCode = sCode.Substring(1, 6);
				}
				else
				{
					throw new errUPC_EBadLen();
				}
			}
			// The check digit is computed over these seven characters: "0" followed by the six
			// data digits.
			s = "0" + sCode;

			CheckDigit cd = new CheckDigit();
			//チェックディジットを作成
			string sCheckDigit = cd.Modulus10W3_UPC_E(s.Substring(0, 7));
			// An empty string from Modulus10W3_UPC_E is treated as a code for which no check digit
			// can be formed.
			if (sCheckDigit == "")
			{
				throw new errUPC_E_BadCodeForCheckDigit();
			}

			// A supplied check digit is only compared when eight digits were given; with six or
			// seven, the computed one is used unchecked.
			if (!(sCd == "") && !(sCd == sCheckDigit))
			{
				throw new errUPC_ECheckDigit();
			}

			// s now has 8 characters: index 0 is the fixed "0", indexes 1 to 6 are the data and
			// index 7 is the check digit, which is how the text-drawing code below indexes it.
			s = "0" + sCode + sCheckDigit;

			if (!(pImgFilePath == null))
			{
				if (!pKintou)
				{
					// Without even spacing the leading digit is drawn left of pX, so pX is moved
					// right by that margin and the same width is set as RightMargin on cm before
					// the canvas is built.
					float leftMargin = cm.CmTo(_unit, TEXTMARGIN_X);
					pX += leftMargin;
					cm.RightMargin = leftMargin;
				}
				origingGraphics = pG;
				// GetCanvasAndGraphics takes pX, pWidth and pHeight by ref and returns a Graphics
				// over the new bitmap; the caller's Graphics is kept in origingGraphics and put
				// back after saving.
				pG=cm.GetCanvasAndGraphics(ref pX,ref pWidth,ref pHeight, _unit, cm.dpi, pTw, pFont, _imgFormat,
				   ref bitmap);
			}

			// The caller's transform is saved here and restored near the end, so rotation and
			// scaling apply only to this symbol.
			System.Drawing.Drawing2D.Matrix backupMatrix = pG.Transform;
			// ScaleTransform below prepends by default, so drawing coordinates are scaled before
			// this rotation is applied; that is why the rotation centre is already multiplied by
			// _scale.
			System.Drawing.Drawing2D.Matrix matrix = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
			pG.Transform = matrix;
			matrix.Dispose();

			pG.ScaleTransform(_scale, _scale);

			// The check digit, from 0 to 9, indexes UPCE_leftpattern.
			int iCheckDigit = int.Parse(sCheckDigit);
			//チェックディジットから1文字目左パターンを出力
			int[] UPCE_leftpattern = {
											7, 11, 13, 14, 19, 25, 28, 21, 22, 26
											};

			// upce_l[row, digit] is a 7-bit module pattern read from bit 64 down to bit 1, where a
			// set bit is a black module.
			int[,] upce_l = {
								{39, 51, 27, 33, 29, 57, 5, 17, 9, 23},
								{13, 25, 19, 61, 35, 49, 47, 59, 55, 11}
							};

			// pHeight is passed through ToCm and then CmTo with PageUnit temporarily set to Pixel,
			// and lBB is used as the bar height in the pixel-framed metafile.
			float lw = cm.ToCm(pG, pHeight);

			System.Drawing.GraphicsUnit lPrevUnit = pG.PageUnit;
			pG.PageUnit = System.Drawing.GraphicsUnit.Pixel;
			float lBB = cm.CmTo(pG, lw);
			pG.PageUnit = lPrevUnit;

			// Inside the metafile one module is 4 pixels wide; the final size comes from
			// stretching the metafile in DrawImage.
			float uw1 = 4f;
			float uw2 = 10f;

			// Total metafile width: (3 + 6 × 7 + 6) modules × 4 = 204 pixels.
			float reqwidth = 0f;
			float[] uw = {
				uw1,
				uw2
				};

			//開始PATTARNまで
			for (int i = 0; i < 3; i++)
			{
				reqwidth += uw[0];
			}
			for (int i = 0; i < sCode.Length; i++)
			{
				for (int ii = 0; ii < 7; ii++)
				{
					reqwidth += uw[0];
				}
			}
			for (int i = 0; i < 6; i++)
			{
				reqwidth += uw[0];
			}

			System.Drawing.GraphicsUnit value = pG.PageUnit;
			pG.PageUnit = System.Drawing.GraphicsUnit.Pixel;
			float TEXTMARGIN_X1;
			// Guard bars reach TEXTMARGIN_X1 below the data bars when digits are not spread
			// evenly; with even spacing all bars share the height lBB.
			if (!pKintou)
			{
				TEXTMARGIN_X1 = cm.CmTo(pG, 0.2f);
			}
			else
			{
				TEXTMARGIN_X1 = 0f;
			}
			
			// The metafile needs a reference device context taken from pG, and ReleaseHdc must be
			// called before pG is drawn on again.
			System.IntPtr lHdc = pG.GetHdc();
			System.Drawing.Image metaImg = new System.Drawing.Imaging.Metafile(new System.IO.MemoryStream(), 
				lHdc, new System.Drawing.RectangleF(0f, 0f, reqwidth, (int)(lBB + TEXTMARGIN_X1)), 
				System.Drawing.Imaging.MetafileFrameUnit.Pixel);
			pG.ReleaseHdc(lHdc);

			// mG draws into the metafile in pixel units, so module positions are plain multiples
			// of 4.
			System.Drawing.Graphics mG = System.Drawing.Graphics.FromImage(metaImg);
			mG.PageUnit = System.Drawing.GraphicsUnit.Pixel;

			// pG's page unit, switched to Pixel for the margin and metafile setup, goes back to
			// the caller's value.
			pG.PageUnit = value;

			//left-to-right
			reqwidth = 0f;

			float[] StartOfBarIndex = new float[(s.Length + 1)];
			int StartOfBarIndex_ptr;
			StartOfBarIndex_ptr = 0;

			float[] sBarIndx = new float[4];
			sBarIndx[0] = reqwidth - cm.CmTo(mG, TEXTMARGIN_X);
			if (pTw && !pKintou)
			{
				StartOfBarIndex[StartOfBarIndex_ptr++] = reqwidth - cm.CmTo(mG, TEXTMARGIN_X);
			}
			// Start guard: modules 0 and 2 are black and module 1 is white, each 4 pixels, and the
			// bars are lengthened by TEXTMARGIN_X1.
			for (int i = 0; i < 3; i++)
			{
				int wp = 0;
				if (i % 2 == 0)
				{
					mG.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(reqwidth, 0f, uw[wp], lBB + TEXTMARGIN_X1));
				}

				reqwidth += uw[wp];
			}
			// The data area starts after the guard, at 12 metafile pixels.
			sBarIndx[1] = reqwidth;

			//Upce_l開始(1+6+1)
			int mybits = 32;
			for (int ii = 0; ii < sCode.Length; ii++)
			{
				if (pTw && !pKintou)
				{
					StartOfBarIndex[StartOfBarIndex_ptr++] = reqwidth;
				}

				int pp = 0;

				if ((UPCE_leftpattern[iCheckDigit] & mybits >> ii) != 0)
				{
					pp = 1;
				}

				int rs = int.Parse(sCode.Substring(ii, 1));
				int mybitswork = 64;
				int emiNb = 0;
				// Consecutive set bits are counted in emiNb. A clear bit first paints any pending
				// run as one rectangle of emiNb modules and then skips one white module. A run
				// that reaches the seventh bit is painted after the loop.
				for (int i = 0; i < 7; i++)
				{
					if ((upce_l[pp, rs] & mybitswork >> i) == 0)
					{
						if (emiNb != 0)
						{
							mG.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(reqwidth, 0f, uw[0] * emiNb, lBB));
							reqwidth += uw[0] * emiNb + uw[0];
							emiNb = 0;
						}
						else
						{
							reqwidth += uw[0];
						}
					}
					else
					{
						emiNb += 1;
					}
				}
				if (emiNb != 0)
				{
					mG.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(reqwidth, 0f, uw[0] * emiNb, lBB));
					reqwidth += uw[0] * emiNb;
				}
			}
			// The data area ends after six 7-module characters, at 12 + 168 = 180 metafile pixels.
			sBarIndx[2] = reqwidth;

			//リミTTER開始(6)
			for (int i = 0; i < 6; i++)
			{
				int wp = 0;
				// End guard: the odd modules 1, 3 and 5 are black and the even ones white, with
				// the bars lengthened like the start guard.
				if (i % 2 != 0)
				{
					mG.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(reqwidth, 0f, uw[wp], lBB + TEXTMARGIN_X1));
				}

				reqwidth += uw[wp];
			}

			if (pTw && !pKintou)
			{
				StartOfBarIndex[StartOfBarIndex_ptr++] = reqwidth + cm.CmTo(pG, 0.0375f);
			}

			//リミTTER終了後
			sBarIndx[3] = reqwidth;

			mG.Dispose();
			// Every metafile x position maps to pX plus x × pWidth / 204, which is why the text
			// code below multiplies the sBarIndx values by pWidth / reqwidth.
			pG.DrawImage(metaImg, pX, pY, pWidth, pHeight);
			metaImg.Dispose();
			mG = null;
			metaImg = null;

			// mw is pHeight rounded to an integer, and the text y offsets are scaled by pHeight /
			// mw, a factor close to 1.
			float mw = System.Convert.ToInt32(pHeight);
			if (pTw)
			{
				float splgap;
				if (!pKintou)
				{
					// The data area width in page units, minus the font size and a 0.1 margin, is
					// divided by 4.9 to get the step between the six digits. Example: pWidth 102
					// makes the factor 0.5, so the 168-pixel data area becomes 84 units and the
					// first digit starts 6 units right of pX.
					splgap = ((sBarIndx[2] - sBarIndx[1]) * (pWidth / reqwidth) - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / 4.9f;
					// The leading "0" is drawn left of the start guard, at pX minus the
					// TEXTMARGIN_X distance.
					pG.DrawString(s.Substring(0, 1), pFont, System.Drawing.Brushes.Black, pX - cm.CmTo(pG, TEXTMARGIN_X), pY + (mw - cm.CmTo(pG, 0.21f)) * pHeight / mw);
					for (int i = 0; i < 6; i++)
					{
						pG.DrawString(s.Substring(i + 1, 1), pFont, System.Drawing.Brushes.Black, pX + sBarIndx[1] * (pWidth / reqwidth) + i * splgap, pY + (mw - cm.CmTo(pG, 0.21f)) * pHeight / mw);
					}
					// The check digit is drawn just right of the end guard, 0.0375 beyond its
					// edge.
					pG.DrawString(s.Substring(7, 1), pFont, System.Drawing.Brushes.Black, pX + sBarIndx[3] * (pWidth / reqwidth) + cm.CmTo(pG, 0.0375f), pY + (mw - cm.CmTo(pG, 0.21f)) * pHeight / mw);
				}
				else
				{
					// With even spacing all 8 characters are spread over pWidth, minus the font
					// size and a margin, in 7 equal steps.
					splgap = (pWidth - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (s.Length - 1);
					for (int i = 0; i < s.Length; i++)
					{
						pG.DrawString(s.Substring(i, 1), pFont, System.Drawing.Brushes.Black, pX + i * splgap + cm.CmTo(pG, 0.05f), pY + (mw + cm.CmTo(pG, 0.01f)) * pHeight / mw);
					}
				}
			}

			//試用品 OKパターン
			if (cm.oldLicense)
			{
				pG.DrawString("OLD LICENSE", new System.Drawing.Font("Times New Roman", 12f, System.Drawing.FontStyle.Bold), System.Drawing.Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14f));
			}
			else if (!cm.Seihin)
			{
				pG.DrawString("SAMPLE", new System.Drawing.Font("Times New Roman", 12f, System.Drawing.FontStyle.Bold), System.Drawing.Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14f));
			}

			pG.Transform = backupMatrix;

			if (!(pImgFilePath == null))
			{
				// The bitmap is saved in _imgFormat, the canvas Graphics and bitmap are disposed,
				// and the caller's Graphics is restored.
				bitmap.Save(pImgFilePath, _imgFormat);
				pG.Dispose();
				bitmap.Dispose();
				pG = origingGraphics;
			}
		}

		/// <summary>
		/// 描画するコードを指定し、シャーププリンター対策バーコードを描画する。
		/// </summary>
		public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
		{
			// Passing null means the constructor's _imgFilePath decides between screen and image
			// output.
			DrawDelicate(code, x, y, minLineWidth, height, null);
		}

		/// <summary>
		/// 描画するコードを指定し、シャーププリンター対策バーコードを描画する。
		/// </summary>
		public void DrawDelicate(string code, float x, float y, float minLineWidth, float height, string imgFilePath)
		{
			Common cmTemp = null;

			pX = x;
			pY = y;
			pCode = code;
			// Unlike Draw, this path takes no width: the module width comes from minLineWidth and
			// the adjustments, and the symbol is as wide as those widths make it.
			pMinLineWidth = minLineWidth;
			pHeight = height;
			pImgFilePath = _imgFilePath;
			if (!(imgFilePath == null))
			{
				pImgFilePath = imgFilePath;
			}
			if (!(pImgFilePath == null))
			{
				cmTemp = cm.Clone();
				if (cm.dpi == 0f)
				{
					cm.dpi = 600f;
				}
				pX = 0f;
				pY = 0;
			}
			pDrawDelicate();
			if (!(pImgFilePath == null))
			{
				cm = cmTemp;
			}
		}

		void pDrawDelicate()
		{
			if (cm.flgDateOut)
			{
				throw new System.Exception("試用期間が終了しています。");
			}
			if (cm.flgStopLicense)
			{
				throw new System.Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
			}
			string sCode = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);
			string s = "";
			System.Drawing.Bitmap bitmap = null;
			System.Drawing.Graphics origingGraphics = null;

			if (!(cm.IsNumeric(sCode)))
			{
				throw new errUPC_EBadChar();
			}

			//チェックディジットあるかな??
			string sCd = "";
			if (!(sCode.Length == 6))
			{
				if (sCode.Length == 7)
				{
					sCode = sCode.Substring(1, 6);
				}
				else if (sCode.Length == 8)
				{
					sCd = sCode.Substring(7, 1);
					sCode = sCode.Substring(1, 6);
				}
				else
				{
					throw new errUPC_EBadLen();
				}
			}
			s = "0" + sCode;

			CheckDigit cd = new CheckDigit();
			//チェックディジットを作成
			string sCheckDigit = cd.Modulus10W3_UPC_E(s.Substring(0, 7));
			if (sCheckDigit == "")
			{
				throw new errUPC_E_BadCodeForCheckDigit();
			}

			if (!(sCd == "") && !(sCd == sCheckDigit))
			{
				throw new errUPC_ECheckDigit();
			}

			s = "0" + sCode + sCheckDigit;

			if (!(pImgFilePath == null))
			{
				origingGraphics = pG;
				// pHeight is converted to pixels, and the canvas is created 262144 pixels wide so
				// that any bar layout fits; it is cropped to the drawn width before saving.
				pHeight = cm.ToPixel(_unit, pHeight);
				pG = cm.GetCanvasAndGraphics(262144f, ref pHeight, System.Drawing.GraphicsUnit.Pixel, cm.dpi, pTw, pFont, _imgFormat, ref bitmap);
			}

			System.Drawing.Drawing2D.Matrix backupMatrix = pG.Transform;
			System.Drawing.Drawing2D.Matrix matrix = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
			pG.Transform = matrix;
			matrix.Dispose();

			pG.ScaleTransform(_scale, _scale);

			int iCheckDigit = int.Parse(sCheckDigit);

			//チェックディジットから1文字目左パターンを出力
			int[] UPCE_leftpattern = {
											7, 11, 13, 14, 19, 25, 28, 21, 22, 26
											};

			int[,] upce_l = {
								{39, 51, 27, 33, 29, 57, 5, 17, 9, 23},
								{13, 25, 19, 61, 35, 49, 47, 59, 55, 11}
							};

			// uw[0] is the black module width and uw[2] the white module width. Example:
			// minLineWidth 2 with KuroBarChousei 1 and ShiroBarChousei -1 makes a run of 3 black
			// modules 9 wide and each white module 1 wide.
			float upw = pMinLineWidth + KuroBarChousei;
			float upw2 = pMinLineWidth * 2.5f + KuroBarChousei;	//３バー取る場合、2.5-3
			float ww = pMinLineWidth + ShiroBarChousei;
			float ww2 = pMinLineWidth * 2.5f + ShiroBarChousei;	//３バー取る場合、2.5-3
			// Any width whose remainder modulo 2 is non-zero, such as 3 or 2.5, uses 3 times the
			// width for the wide values instead of 2.5 times; 3 gives 9.
			if (pMinLineWidth % 2 != 0f)
			{
				upw2 = pMinLineWidth * 3 + KuroBarChousei;
				ww2 = pMinLineWidth * 3 + ShiroBarChousei;
			}
			float[] uw = {
				upw,
				upw2,
				ww,
				ww2
				};

			// mb is the x cursor, starting at pX and advancing by black or white module widths.
			float mb = pX;

			float TEXTMARGIN_Y;
			// Guard bars reach TEXTMARGIN_Y below the data bars unless digits are spread evenly.
			if (!pKintou)
			{
				TEXTMARGIN_Y = cm.CmTo(pG, 0.15f);
			}
			else
			{
				TEXTMARGIN_Y = 0;
			}

			// The leading "0" is drawn left of the start guard and just below the bars.
			if (pTw && !pKintou)
			{
				pG.DrawString(s.Substring(0, 1), pFont, System.Drawing.Brushes.Black, mb - cm.CmTo(pG, TEXTMARGIN_X),
					pY + pHeight + cm.CmTo(pG, 0.01f));
			}

			// Even modules draw a bar uw[0] wide and advance by uw[0]; the odd module only
			// advances by the white width uw[2].
			for (int i = 0; i < 3; i++)
			{
				int wp = 0;
				int up = 2;
				if (i % 2 == 0)
				{
					pG.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(mb, pY, uw[wp], pHeight + TEXTMARGIN_Y));
				}

				if (i % 2 == 0)
				{
					mb += uw[wp];
				}
				else
				{
					mb += uw[up];
				}
			}

			// The six data digits are laid out from startQ, the cursor after the start guard
			// offset by ToCm(pG, 20).
			float startQ = mb + cm.ToCm(pG, 20);

			//チェックディジットに応じた1文字目左パターンをBitに集計
			int mybits = 32;

			// The same row selection and run-length painting as in pDraw, but with separate black
			// and white module widths.
			for (int ii = 0; ii < sCode.Length; ii++)
			{
				int pp = 0;
				if ((UPCE_leftpattern[iCheckDigit] & mybits >> ii) != 0)
				{
					pp = 1;
				}

				int rs = int.Parse(sCode.Substring(ii, 1));
				int mybitswork = 64;
				int emiNb = 0;
				for (int i = 0; i < 7; i++)
				{
					if ((upce_l[pp, rs] & mybitswork >> i) != 0)
					{
						emiNb += 1;
					}
					else
					{
						if (emiNb != 0)
						{
							pG.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(mb, pY, uw[0] * emiNb, pHeight));
							mb += uw[0] * emiNb + uw[2];
							emiNb = 0;
						}
						else
						{
							mb += uw[2];
						}
					}
				}
				if (emiNb != 0)
				{
					pG.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(mb, pY, uw[0] * emiNb, pHeight));
					mb += uw[0] * emiNb;
				}
			}


			// endQ is the right edge of the data characters and is used only to space the digits.
			float endQ = mb;
			if (pTw && !pKintou)
			{
				// The digit step is the data span, minus the font size and a 0.1 margin, divided
				// by 4.9.
				float splgap = (endQ - startQ - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / 4.9f;
				for (int i = 0; i < 6; i++)
				{
					pG.DrawString(s.Substring(i + 1, 1), pFont, System.Drawing.Brushes.Black, startQ + i * splgap, pY + pHeight + cm.CmTo(pG, 0.01f));
				}
			}

			//リミTTER開始
			for (int i = 0; i < 6; i++)
			{
				// End guard: odd modules are black and even ones advance by the white width,
				// matching the pattern in pDraw.
				int wp = 0;
				int up = 2;
				if (i % 2 != 0)
				{
					pG.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(mb, pY, uw[wp], pHeight + TEXTMARGIN_Y));
				}
				if (i % 2 != 0)
				{
					mb += uw[wp];
				}
				else
				{
					mb += uw[up];
				}
			}
			if (pTw && !pKintou)
			{
				pG.DrawString(s.Substring(7, 1), pFont, System.Drawing.Brushes.Black, mb + cm.CmTo(pG, 0.0375f),
					pY + pHeight + cm.CmTo(pG, 0.01f));
			}

			//抜き文字の印刷
			if (pTw && pKintou)
			{
				// With even spacing all 8 characters share the span from pX to the symbol's right
				// edge, in 7 steps.
				float splgap = (mb - pX - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (s.Length - 1);
				for (int i = 0; i < s.Length; i++)
				{
					pG.DrawString(s.Substring(i, 1), pFont, System.Drawing.Brushes.Black, pX + i * splgap + cm.CmTo(pG, 0.05f), pY + pHeight + cm.CmTo(pG, 0.01f));
				}
			}

			//試用品 OKパターン
			if (cm.oldLicense)
			{
				pG.DrawString("OLD LICENSE", new System.Drawing.Font("Times New Roman", 12f, System.Drawing.FontStyle.Bold), System.Drawing.Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14f));
			}
			else if (!cm.Seihin)
			{
				pG.DrawString("SAMPLE", new System.Drawing.Font("Times New Roman", 12f, System.Drawing.FontStyle.Bold), System.Drawing.Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14f));
			}

			pG.Transform = backupMatrix;

			if (!(pImgFilePath == null))
			{
				// Only the drawn part is kept: the canvas is cropped to (int)mb pixels wide (pX is
				// 0 in image mode), so a right edge of 204.6 gives a 204-pixel image.
				System.Drawing.Rectangle srcrect = new System.Drawing.Rectangle(0, 0, (int)mb, bitmap.Height);
				System.Drawing.Bitmap mybitmap = bitmap.Clone(srcrect, bitmap.PixelFormat);
				mybitmap.Save(pImgFilePath, _imgFormat);
				pG.Dispose();
				bitmap.Dispose();
				mybitmap.Dispose();
				pG = origingGraphics;
			}
		}

		/// <summary>
		/// 描画するコードを指定し、シャーププリンター対策バーコードを描画する。
		/// </summary>
		public void DrawDirect(string code, float x, float y, float width, float height)
		{
			DrawDirect(code, x, y, width, height, null);
		}

		public void DrawDirect(string code, float x, float y, float width, float height, string imgFilePath)
		{
			Common cmTemp = null;
			System.Drawing.GraphicsUnit PrevPageUnt = System.Drawing.GraphicsUnit.Pixel;

			pImgFilePath = _imgFilePath;
			if (!(imgFilePath == null))
			{
				pImgFilePath = imgFilePath;
			}
			if (!(pImgFilePath == null))
			{
				cmTemp = cm.Clone();
				if (cm.dpi == 0f)
				{
					cm.dpi = 600f;
				}
				pX = 0f;
				pY = 0;
				pHeight = height;
				pWidth = width;
			}
			else
			{
				// Without a file, coordinates are converted to pixels and the caller's PageUnit is
				// switched to Pixel; both exits below put the saved unit back.
				PrevPageUnt = pG.PageUnit;
				pX = cm.ToPixel(pG, x);
				pY = cm.ToPixel(pG, y);
				pHeight = cm.ToPixel(pG, height);
				pWidth = cm.ToPixel(pG, width);
				pG.PageUnit = System.Drawing.GraphicsUnit.Pixel;
			}
			pCode = code;
			// The worker starts from a module width of 1 for its measuring pass and then replaces
			// it with the width derived from pWidth.
			pMinLineWidth = 1;
			// An empty code draws and writes nothing, and the page unit is restored before
			// returning.
			if (pCode == "")
			{
				if (pImgFilePath == null)
				{
					pG.PageUnit = PrevPageUnt;
				}
				return;
			}
			pDrawDirect();
			if (!(pImgFilePath == null))
			{
				cm = cmTemp;
			}
			else
			{
				pG.PageUnit = PrevPageUnt;
			}
		}

		void pDrawDirect()
		{
			if (cm.flgDateOut)
			{
				throw new System.Exception("試用期間が終了しています。");
			}
			if (cm.flgStopLicense)
			{
				throw new System.Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
			}
			string sCode = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);
			string s = "";
			System.Drawing.Bitmap bitmap = null;
			System.Drawing.Graphics origingGraphics = null;

			if (!(cm.IsNumeric(sCode)))
			{
				throw new errUPC_EBadChar();
			}

			//チェックディジットあるかな??
			string sCd = "";
			if (!(sCode.Length == 6))
			{
				if (sCode.Length == 7)
				{
					sCode = sCode.Substring(1, 6);
				}
				else if (sCode.Length == 8)
				{
					sCd = sCode.Substring(7, 1);
					sCode = sCode.Substring(1, 6);
				}
				else
				{
					throw new errUPC_EBadLen();
				}
			}
			s = "0" + sCode;

			CheckDigit cd = new CheckDigit();
			//チェックディジットを作成
			string sCheckDigit = cd.Modulus10W3_UPC_E(s.Substring(0, 7));
			if (sCheckDigit == "")
			{
				throw new errUPC_E_BadCodeForCheckDigit();
			}

			if (!(sCd == "") && !(sCd == sCheckDigit))
			{
				throw new errUPC_ECheckDigit();
			}

			s = "0" + sCode + sCheckDigit;

			if (!(pImgFilePath == null))
			{
				origingGraphics = pG;
				// An initial canvas sized from pWidth and pHeight is created here; it is replaced
				// after the measuring pass once the real width is known.
				pG = cm.GetCanvasAndGraphics(ref pWidth, ref pHeight, _unit, cm.dpi, pTw, pFont, _imgFormat, ref bitmap);
			}

			System.Drawing.Drawing2D.Matrix backupMatrix = pG.Transform;
			System.Drawing.Drawing2D.Matrix matrix = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
			pG.Transform = matrix;
			matrix.Dispose();

			pG.ScaleTransform(_scale, _scale);

			int iCheckDigit = int.Parse(sCheckDigit);

			//チェックディジットから1文字目左パターンを出力
			int[] UPCE_leftpattern = {
											7, 11, 13, 14, 19, 25, 28, 21, 22, 26
											};

			int[,] upce_l = {
								{39, 51, 27, 33, 29, 57, 5, 17, 9, 23},
								{13, 25, 19, 61, 35, 49, 47, 59, 55, 11}
							};

			float upw;
			float upw2;

			if (pMinLineWidth == 1)
			{
				upw = pMinLineWidth + KuroBarChousei;
				upw2 = 2.5f + KuroBarChousei;
				if (pMinLineWidth % 2 != 0)
				{
					upw2 = 3 + KuroBarChousei;
				}
			}
			else
			{
				upw = pMinLineWidth + KuroBarChousei;
				upw2 = pMinLineWidth * 2.5f + KuroBarChousei;	//３バー取る場合、2.5-3
				if (pMinLineWidth % 2 != 0)
				{
					upw2 = pMinLineWidth * 3 + KuroBarChousei;
				}
			}

			float ww = pMinLineWidth + ShiroBarChousei;
			float ww2 = pMinLineWidth * 2.5f + ShiroBarChousei;	//３バー取る場合、2.5-3
			if (pMinLineWidth % 2 != 0f)
			{
				ww2 = pMinLineWidth * 3 + ShiroBarChousei;
			}

			// Each pass of the loop below overwrites all four entries of uw before use.
			float[] uw = {
				upw,
				upw2,
				ww,
				ww2
				};

			float TEXTMARGIN_Y;
			if (!pKintou)
			{
				TEXTMARGIN_Y = cm.CmTo(pG, 0.15f);
			}
			else
			{
				TEXTMARGIN_Y = 0f;
			}

			// Pass 0 lays out the symbol with 1-pixel modules and draws nothing, only measuring.
			// Pass 1 draws with the module width derived from that measurement.
			for (int xx = 0; xx < 2; xx++)
			{
				//幅取得時：１に、印字時は実線とする
				if (xx == 0)
				{
					upw = 1;
					ww = 1;
					upw2 = 2.5f;
					ww2 = 2.5f;
					if (pMinLineWidth % 2 != 0f)
					{
						upw2 = 3;
						ww2 = 3;
					}
				}
				else
				{
					upw = pMinLineWidth + KuroBarChousei;
					upw2 = pMinLineWidth * 2.5f + KuroBarChousei;	//３バー取る場合、2.5-3
					ww = pMinLineWidth + ShiroBarChousei;
					ww2 = pMinLineWidth * 2.5f + ShiroBarChousei;	//３バー取る場合、2.5-3
					if (pMinLineWidth % 2 != 0f)
					{
						upw2 = pMinLineWidth * 3 + KuroBarChousei;
						ww2 = pMinLineWidth * 3 + ShiroBarChousei;
					}
				}
				uw[0] = upw;
				uw[1] = upw2;
				uw[2] = ww;
				uw[3] = ww2;

				//これはBarコードの長さ
				float mb = 0;

				// During pass 0, startofUpceOBCA counts black modules and maCheckDigit counts
				// white modules; together they cover all 51 modules.
				int startofUpceOBCA = 0;

				int maCheckDigit = 0;

				if (xx > 0 && pTw && !pKintou)
				{
					pG.DrawString(s.Substring(0, 1), pFont, System.Drawing.Brushes.Black, pX + mb - cm.CmTo(pG, TEXTMARGIN_X),
						pY + pHeight + cm.CmTo(pG, 0.01f));
				}

				for (int i = 0; i < 3; i++)
				{
					int wp = 0;
					int up = 2;
					if (i % 2 == 0)
					{
						if (xx > 0)
						{
							pG.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(pX + mb, pY, uw[wp], pHeight + TEXTMARGIN_Y));
						}
						mb += uw[wp];
						startofUpceOBCA += 1;
					}
					else
					{
						mb += uw[up];
						maCheckDigit += 1;
					}
				}

				// As in DrawDelicate, the data digits are laid out from after the start guard plus
				// ToCm(pG, 20).
				float startQ = mb + cm.ToCm(pG, 20);

				//チェックディジットに応じた1文字目左パターンをBitに集計
				int mybits = 32;

				for (int ii = 0; ii < sCode.Length; ii++)
				{
					int pp = 0;
					if ((UPCE_leftpattern[iCheckDigit] & (mybits >> ii)) != 0)
					{
						pp = 1;
					}

					int rs = int.Parse(sCode.Substring(ii, 1));
					int mybitswork = 64;
					int emiNb = 0;
					for (int i = 0; i < 7; i++)
					{
						if ((upce_l[pp, rs] & (mybitswork >> i)) != 0)
						{
							emiNb += 1;
						}
						else
						{
							if (emiNb != 0)
							{
								if (xx > 0)
								{
									pG.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(pX + mb, pY, uw[0] * emiNb, pHeight));
								}

								mb += uw[0] * emiNb + uw[2];
								startofUpceOBCA += emiNb;
								emiNb = 0;
								maCheckDigit += 1;

							}
							else
							{
								mb += uw[2];
								maCheckDigit += 1;

							}
						}
					}
					if (emiNb != 0)
					{
						if (xx > 0)
						{
							pG.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(pX + mb, pY, uw[0] * emiNb, pHeight));
						}

						mb += uw[0] * emiNb;
						startofUpceOBCA += emiNb;
					}
				}
				float endQ = mb;
				if (xx > 0 && pTw && !pKintou)
				{
					float splgap = (endQ - startQ - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / 4.9f;
					for (int i = 0; i < 6; i++)
					{
						pG.DrawString(s.Substring(i + 1, 1), pFont, System.Drawing.Brushes.Black, pX + startQ + i * splgap, pY + pHeight + cm.CmTo(pG, 0.01f));
					}
				}
				//リミTTER開始
				for (int i = 0; i < 6; i++)
				{
					int wp = 0;
					int up = 2;
					if (i % 2 != 0)
					{
						if (xx > 0)
						{
							pG.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(pX + mb, pY, uw[wp], pHeight + TEXTMARGIN_Y));
						}
						mb += uw[wp];
						startofUpceOBCA += 1;
					}
					else
					{
						mb += uw[up];
						maCheckDigit += 1;
					}
				}
				if (xx > 0 && pTw && !pKintou)
				{
					pG.DrawString(s.Substring(7, 1), pFont, System.Drawing.Brushes.Black, pX + mb + cm.CmTo(pG, 0.0375f),
						pY + pHeight + cm.CmTo(pG, 0.01f));
				}

				//抜き文字の印刷
				if (xx > 0 && pTw && pKintou)
				{
					// With even spacing the 8 characters span the measured width mb in 7 steps.
					float splgap = (mb - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (s.Length - 1);
					for (int i = 0; i < s.Length; i++)
					{
						pG.DrawString(s.Substring(i, 1), pFont, System.Drawing.Brushes.Black, pX + i * splgap + cm.CmTo(pG, 0.05f), pY + pHeight + cm.CmTo(pG, 0.01f));
					}
				}

				//幅取得時処理
				if (xx == 0)
				{
					// Total width = w × 51 + black count × KuroBarChousei + white count ×
					// ShiroBarChousei, solved here for w and truncated. Example: pWidth 300 with
					// no adjustments gives 300 / 51 = 5.88, so w = 5 and the symbol is 255 pixels
					// wide. A result of 0 becomes 1.
					pMinLineWidth = (int)((pWidth - startofUpceOBCA * KuroBarChousei - maCheckDigit * ShiroBarChousei) / mb);
					if (pMinLineWidth == 0f)
					{
						pMinLineWidth = 1;
					}
					// The measuring canvas is discarded and a new one of exactly mb × width pixels
					// (51 × 5 = 255 in the example) is created for the drawing pass.
					if (!(pImgFilePath == null))
					{
						pG.Dispose();
						bitmap.Dispose();
						pWidth = mb * pMinLineWidth;
						pG = cm.GetCanvasAndGraphics(pWidth, pHeight, System.Drawing.GraphicsUnit.Pixel, cm.dpi, pTw, pFont, _imgFormat, ref bitmap);
					}
				}
			}

			//試用品 OKパターン
			if (!cm.Seihin)
			{
				pG.DrawString("SAMPLE", new System.Drawing.Font("Times New Roman", 12f, System.Drawing.FontStyle.Bold), System.Drawing.Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14f));
			}

			pG.Transform = backupMatrix;

			if (!(pImgFilePath == null))
			{
				bitmap.Save(pImgFilePath, _imgFormat);
				pG.Dispose();
				bitmap.Dispose();
				pG = origingGraphics;
			}
		}

		/// <summary>
		/// 描画するコードを指定し、バーコードを SVG ファイルに出力する。
		///	</summary>
		public void WriteSVG(string code, float x, float y, float width, float height, string filePath)
		{
			// Inputs go through ToCm and are multiplied by 10; the SVG writer later emits them
			// with an "mm" suffix or converts them to pixels at 96 per 25.4.
			pX = cm.ToCm(pG, x) * 10f;
			pY = cm.ToCm(pG, y) * 10f;
			pCode = code;

			pWidth = cm.ToCm(pG, width) * 10f;
			pHeight = cm.ToCm(pG, height) * 10f;

			pMinLineWidth = 2f;

			pFilePath = filePath;

			// An empty code returns before any file is created.
			if (pCode == "")
			{
				return;
			}
			pWriteSVG();
		}

		void pWriteSVG()
		{
			if (pFilePath.Substring(pFilePath.Length - 5).ToLower() != ".svgz" && pFilePath.Substring(pFilePath.Length - 4).ToLower() != ".svg")
			{
				pFilePath += ".svg";
			}
			// The code is taken as given: unlike the drawing paths, neither GetParaBarcodeOffice
			// nor the flgDateOut and flgStopLicense checks are applied.
			string sCode = pCode;
			string s = "";

			if (!cm.IsNumeric(sCode))
			{
				throw new errUPC_EBadChar();
			}

			//チェックディジットあるかな??
			string sCd = "";
			if (!(sCode.Length == 6))
			{
				if (sCode.Length == 7)
				{
					sCode = sCode.Substring(1, 6);
				}
				else if (sCode.Length == 8)
				{
					sCd = sCode.Substring(7, 1);
					sCode = sCode.Substring(1, 6);
				}
				else
				{
					throw new errUPC_EBadLen();
				}
			}
			s = "0" + sCode;

			CheckDigit cd = new CheckDigit();
			//チェックディジットを作成
			string sCheckDigit = cd.Modulus10W3_UPC_E(s.Substring(0, 7));
			if (sCheckDigit == "")
			{
				throw new errUPC_E_BadCodeForCheckDigit();
			}

			if (!(sCd == "") && !(sCd == sCheckDigit))
			{
				throw new errUPC_ECheckDigit();
			}

			s = "0" + sCode + sCheckDigit;

			// The file is written as UTF-8 and indented; the root svg element carries the SVG and
			// XLink namespaces.
			XmlTextWriter XmlW = new XmlTextWriter(pFilePath, System.Text.Encoding.UTF8);

			XmlW.Formatting = System.Xml.Formatting.Indented;
			XmlW.WriteStartDocument();

			XmlW.WriteStartElement("svg");

			XmlW.WriteAttributeString("xmlns", "http://www.w3.org/2000/svg");
			XmlW.WriteAttributeString("xmlns:xlink", "http://www.w3.org/1999/xlink");

			float uw1 = pMinLineWidth;
			float uw2 = pMinLineWidth * 2.5f;
			if (pMinLineWidth % 2 != 0)
			{
				uw2 = pMinLineWidth * 3;
			}

			float[] uw = {
				uw1,
				uw2
				};

			//これはBarコードの長さ
			float mb = pX;

			int iCheckDigit = int.Parse(sCheckDigit);

			//チェックディジットから1文字目左パターンを出力
			int[] UPCE_leftpattern = {
											7, 11, 13, 14, 19, 25, 28, 21, 22, 26
											};

			int[,] upce_l = {
								{39, 51, 27, 33, 29, 57, 5, 17, 9, 23},
								{13, 25, 19, 61, 35, 49, 47, 59, 55, 11}
							};
			// Guard lines end ww (1.5, in mm) below the data lines unless digits are spread
			// evenly.
			float ww;
			if (!pKintou)
			{
				ww = 1.5f;
			}
			else
			{
				ww = 0;
			}

			// Text baseline in mm: below the bars by 0.04 plus the font size converted from points
			// to mm, minus 0.064 × size. Example: size 9 gives 0.04 + 3.175 − 0.576, so the
			// baseline is 2.639 below the bars.
			float mw = pY + pHeight + 0.04f + pFont.Size / 72f * 25.4f - pFont.Size * 0.032f * 2f;

			// As in DrawDirect, pass 0 measures with 1-pixel modules and writes no elements, and
			// pass 1 writes lines and text with the derived width.
			for (int i = 0; i < 2; i++)
			{
				if (i == 0)
				{
					pMinLineWidth = 1;
				}

				//幅取得時：１に、印字時は実線とする
				uw1 = pMinLineWidth;
				uw2 = pMinLineWidth * 2.5f;   //３バー取る場合、2.5-3
				if (pMinLineWidth % 2 != 0)
				{
					uw2 = pMinLineWidth * 3;
				}

				uw[0] = uw1;
				uw[1] = uw2;

				mb = 0;

				if (i > 0 && pTw && !pKintou)
				{
					XmlW.WriteStartElement("text");
					XmlW.WriteAttributeString(PmSvgAttr.Y.Name, System.Convert.ToString(mw) + "mm");
					// pX in mm is converted to pixels at 96 per 25.4 before the pixel cursor mb is
					// added; pX 25.4 gives 96 px.
					XmlW.WriteAttributeString(PmSvgAttr.X.Name, System.Convert.ToString(pX / 25.4 * 96 + mb - 11.34f) + "px");
					// The font family is written under its English (United States) name; bold,
					// italic, strikeout and underline become extra attributes.
					XmlW.WriteAttributeString(PmSvgAttr.FontName.Name, pFont.FontFamily.GetName(1033));
					XmlW.WriteAttributeString(PmSvgAttr.FontSize.Name, System.Convert.ToString(pFont.Size) + "pt");
					if (pFont.Bold == true)
					{
						XmlW.WriteAttributeString(PmSvgAttr.Color.Name, "black");
						XmlW.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
					}
					else
					{
						XmlW.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
					}
					if (pFont.Italic == true)
					{
						XmlW.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
					}
					if (pFont.Strikeout == true)
					{
						if (pFont.Underline == true)
						{
							XmlW.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
						}
						else
						{
							XmlW.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
						}
					}
					else if (pFont.Underline == true)
					{
						XmlW.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
					}
					XmlW.WriteString(s.Substring(0, 1));
					XmlW.WriteEndElement();
				}
				for (int i1 = 0; i1 < 3; i1++)
				{
					int wp = 0;
					if ((i > 0) && i1 % 2 == 0)
					{
						// Each black module is written as uw[0] vertical 1-pixel lines, one per
						// pixel column, so width 2 gives lines at mb and mb + 1.
						for (int ii = 0; ii < uw[wp]; ii++)
						{
							XmlW.WriteStartElement("line");
							XmlW.WriteAttributeString(PmSvgAttr.StartX.Name, System.Convert.ToString(pX / 25.4 * 96 + mb + ii) + "px");
							XmlW.WriteAttributeString(PmSvgAttr.StartY.Name, System.Convert.ToString(pY) + "mm");
							XmlW.WriteAttributeString(PmSvgAttr.EndX.Name, System.Convert.ToString(pX / 25.4 * 96 + mb + ii) + "px");
							XmlW.WriteAttributeString(PmSvgAttr.EndY.Name, System.Convert.ToString(pY + pHeight + ww) + "mm");
							XmlW.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							XmlW.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
							XmlW.WriteEndElement();
						}
					}
					mb += uw[wp];
				}

				int mybits = 32;

				//チェックディジットに応じた1文字目左パターンをBitに集計
				for (int ii = 0; ii < sCode.Length; ii++)
				{
					// In this path each data digit is written at the left edge of its own 7-module
					// character instead of at computed even steps.
					if (i > 0 && pTw && !pKintou)
					{
						XmlW.WriteStartElement("text");
						XmlW.WriteAttributeString(PmSvgAttr.Y.Name, System.Convert.ToString(mw) + "mm");
						XmlW.WriteAttributeString(PmSvgAttr.X.Name, System.Convert.ToString(pX / 25.4 * 96 + mb) + "px");
						XmlW.WriteAttributeString(PmSvgAttr.FontName.Name, pFont.FontFamily.GetName(1033));
						XmlW.WriteAttributeString(PmSvgAttr.FontSize.Name, System.Convert.ToString(pFont.Size) + "pt");
						if (pFont.Bold == true)
						{
							XmlW.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							XmlW.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
						}
						else
						{
							XmlW.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
						}
						if (pFont.Italic == true)
						{
							XmlW.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
						}
						if (pFont.Strikeout == true)
						{
							if (pFont.Underline == true)
							{
								XmlW.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
							}
							else
							{
								XmlW.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
							}
						}
						else if (pFont.Underline == true)
						{
							XmlW.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
						}
						XmlW.WriteString(sCode.Substring(ii, 1));
						XmlW.WriteEndElement();
					}

					int pp = 0;
					if ((UPCE_leftpattern[iCheckDigit] & (mybits >> ii)) != 0)
					{
						pp = 1;
					}

					int rs = int.Parse(sCode.Substring(ii, 1));
					int mybitswork = 64;
					for (int i2 = 0; i2 < 7; i2++)
					{
						// Lines are written only for set pattern bits in pass 1; the cursor
						// advances one module for every bit in both passes.
						if (i > 0 && (upce_l[pp, rs] & (mybitswork >> i2)) != 0)
						{
							for (int iii = 0; iii < uw[0]; iii++)
							{
								XmlW.WriteStartElement("line");
								XmlW.WriteAttributeString(PmSvgAttr.StartX.Name, System.Convert.ToString(pX / 25.4 * 96 + mb + iii) + "px");
								XmlW.WriteAttributeString(PmSvgAttr.StartY.Name, System.Convert.ToString(pY) + "mm");
								XmlW.WriteAttributeString(PmSvgAttr.EndX.Name, System.Convert.ToString(pX / 25.4 * 96 + mb + iii) + "px");
								XmlW.WriteAttributeString(PmSvgAttr.EndY.Name, System.Convert.ToString(pY + pHeight) + "mm");
								XmlW.WriteAttributeString(PmSvgAttr.Color.Name, "black");
								XmlW.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
								XmlW.WriteEndElement();
							}
						}
						mb += uw[0];
					}
				}
				//リミTTER開始
				for (int i2 = 0; i2 < 6; i2++)
				{
					int wp = 0;
					// End guard: lines for odd modules, each module advancing the cursor by uw[0].
					if ((i > 0) && i2 % 2 != 0)
					{
						for (int ii = 0; ii < uw[0]; ii++)
						{
							XmlW.WriteStartElement("line");
							XmlW.WriteAttributeString(PmSvgAttr.StartX.Name, System.Convert.ToString(pX / 25.4 * 96 + mb + ii) + "px");
							XmlW.WriteAttributeString(PmSvgAttr.StartY.Name, System.Convert.ToString(pY) + "mm");
							XmlW.WriteAttributeString(PmSvgAttr.EndX.Name, System.Convert.ToString(pX / 25.4 * 96 + mb + ii) + "px");
							XmlW.WriteAttributeString(PmSvgAttr.EndY.Name, System.Convert.ToString(pY + pHeight + ww) + "mm");
							XmlW.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							XmlW.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
							XmlW.WriteEndElement();
						}
					}

					mb += uw[wp];

				}

				if ((i > 0) && pTw && !pKintou)
				{
					XmlW.WriteStartElement("text");
					XmlW.WriteAttributeString(PmSvgAttr.Y.Name, System.Convert.ToString(mw) + "mm");
					XmlW.WriteAttributeString(PmSvgAttr.X.Name, System.Convert.ToString(pX / 25.4 * 96 + mb + 5.67f) + "px");
					XmlW.WriteAttributeString(PmSvgAttr.FontName.Name, pFont.FontFamily.GetName(1033));
					XmlW.WriteAttributeString(PmSvgAttr.FontSize.Name, System.Convert.ToString(pFont.Size) + "pt");

					if (pFont.Bold == true)
					{
						XmlW.WriteAttributeString(PmSvgAttr.Color.Name, "black");
						XmlW.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
					}
					else
					{
						XmlW.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
					}
					if (pFont.Italic == true)
					{
						XmlW.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
					}
					if (pFont.Strikeout == true)
					{
						if (pFont.Underline == true)
						{
							XmlW.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
						}
						else
						{
							XmlW.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
						}
					}
					else if (pFont.Underline == true)
					{
						XmlW.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
					}
					XmlW.WriteString(s.Substring(7, 1));
					XmlW.WriteEndElement();
				}

				//抜き文字の印刷
				if ((i > 0) && pTw && pKintou)
				{
					// Even spacing over mb minus the font size in pixels and 3.78. Example: a
					// 9-point font is 12 px, so mb 102 gives (102 − 12 − 3.78) / 7 ≈ 12.32 px per
					// character.
					float splgap = (mb - pFont.SizeInPoints / 72f * 96f - 3.78f) / (s.Length - 1);
					for (int i2 = 0; i2 < s.Length; i2++)
					{
						XmlW.WriteStartElement("text");
						XmlW.WriteAttributeString(PmSvgAttr.Y.Name, System.Convert.ToString(mw) + "mm");
						XmlW.WriteAttributeString(PmSvgAttr.X.Name, System.Convert.ToString(pX / 25.4 * 96 + i2 * splgap + 1.89f) + "px");
						XmlW.WriteAttributeString(PmSvgAttr.FontName.Name, pFont.FontFamily.GetName(1033));
						XmlW.WriteAttributeString(PmSvgAttr.FontSize.Name, System.Convert.ToString(pFont.Size) + "pt");

						if (pFont.Bold == true)
						{
							XmlW.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							XmlW.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
						}
						else
						{
							XmlW.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
						}
						if (pFont.Italic == true)
						{
							XmlW.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
						}
						if (pFont.Strikeout == true)
						{
							if (pFont.Underline == true)
							{
								XmlW.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
							}
							else
							{
								XmlW.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
							}
						}
						else if (pFont.Underline == true)
						{
							XmlW.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
						}
						XmlW.WriteString(s.Substring(i2, 1));
						XmlW.WriteEndElement();
					}
				}

				//幅取得時処理
				if (i == 0)
				{
					// pWidth is converted from mm to pixels and divided by the 51 measured
					// modules, then truncated. Example: 30 mm is 113.39 px, giving 2.22 and so a
					// width of 2. A result of 0 becomes 1.
					pMinLineWidth = (int)(pWidth / 25.4 * 96 / mb);
					if (pMinLineWidth == 0f)
					{
						pMinLineWidth = 1;
					}
				}
			}

			//試用品 OKパターン
			if (!cm.Seihin)
			{
				// The watermark is a red 9-point Times New Roman "SAMPLE" text element placed at
				// pX, pY + 5.
				System.Drawing.Font sampleFont = new System.Drawing.Font("Times New Roman", 9f);
				XmlW.WriteStartElement("text");
				XmlW.WriteAttributeString(PmSvgAttr.Y.Name, System.Convert.ToString(pY + 5f) + "px");
				XmlW.WriteAttributeString(PmSvgAttr.X.Name, System.Convert.ToString(pX) + "px");
				XmlW.WriteAttributeString(PmSvgAttr.FontName.Name, sampleFont.FontFamily.GetName(1033));
				XmlW.WriteAttributeString(PmSvgAttr.FontSize.Name, System.Convert.ToString(sampleFont.Size) + "pt");
				XmlW.WriteAttributeString(PmSvgAttr.PaintColor.Name, "RED");
				XmlW.WriteString("SAMPLE");
				XmlW.WriteEndElement();
			}

			// Closes the svg root, ends the document and flushes and closes the writer, which
			// completes the file on disk.
			XmlW.WriteEndElement();
			XmlW.WriteEndDocument();

			XmlW.Flush();
			XmlW.Close();
		}
	}
}
