using System;
using System.Drawing;

namespace Pelrira.BarCode
{

	// Matrix2of5のエンコード処理
	internal class Matrix2of5 : IBarCode
	{
		/// <summary>
		/// Target Graphics for direct drawing; the file-output constructor never assigns it, and in
		/// image mode each worker temporarily replaces it with a bitmap canvas.
		/// </summary>
		private System.Drawing.Graphics pG; // pG    ：対象となるキャンパス（Graphics）

		/// <summary>
		/// Set by every public draw method on each call; forced to 0 in image mode because the
		/// canvas starts at its own origin.
		/// </summary>
		private float pX; // pX    ：バーコード描画左上の対象キャンパスX位置※pixel
		private float pY; // pY    ：バーコード描画左上の対象キャンパスY位置※pixel

		/// <summary>
		/// In Draw and DrawDirect this is the target box the bars are fitted into;
		/// GetCanvasAndGraphics receives it by ref and may change it.
		/// </summary>
		private float pWidth;  // pWidth ：バーコード描画の幅※pixel
		private float pHeight; // pHeight：バーコード描画の高さ※pixel
		private float pAngle;  // pAngle ：バーコードの回転角度

		/// <summary>
		/// Added to the width of every black element in DrawDelicate and DrawDirect; Draw and
		/// WriteSVG ignore both adjustments.
		/// </summary>
		private int pKuroBarChousei;  // pKuroBarChousei：黒（細棒）の微調整量
		/// <summary>
		/// Added to every white space width, including the narrow space after each digit, in
		/// DrawDelicate and DrawDirect.
		/// </summary>
		private int pShiroBarChousei; // pShiroBarChousei：白（太棒）の微調整量

		private string _imgFilePath;                 // 出力先の画像ファイルパス
		private System.Drawing.Imaging.ImageFormat _imgFormat; // JPG/GIF/PNG等保存のフォーマット
		private System.Drawing.GraphicsUnit _unit;             // 描画時の単位（マイクロメートル）

		/// <summary>
		/// Narrow element width; DrawDelicate takes it from the caller, while DrawDirect and
		/// WriteSVG overwrite it with a width computed to fit pWidth.
		/// </summary>
		private float pMinLineWidth = 2; // pMinLineWidth：最小線幅（描画スケール）

		private string pCode = "";   // pCode  ：バーコード文字列
		private bool pTw = true;    // pTw    ：バーコード文字表示
		private bool pKintou = true; // pKintou：文字列幅を均等に描画

		/// <summary>
		/// Multiplies both the rotation origin and the ScaleTransform applied before drawing, so 2
		/// doubles every bar, space and offset.
		/// </summary>
		private float _scale = 1; // 描画倍率

		private string pFilePath; // SVG出力先ファイルパス
		/// <summary>
		/// Holds dpi and the license flags; in image mode it is replaced by a clone for the
		/// duration of the call, so a dpi default set during the call does not outlive it.
		/// </summary>
		private Common cm = new Common();

		private System.Drawing.Font pFont = new System.Drawing.Font("ＭＳ ゴシック", 9);    // バーコード文字に適用するフォント

		/// <summary>
		/// Effective output path for the current call: the per-call argument if given, otherwise
		/// the constructor's path; null means draw onto pG.
		/// </summary>
		private string pImgFilePath; // 画像出力の際：出力先の画像ファイルパス

		/// <summary>
		/// Direct mode: no image path, so every call draws on g unless a per-call path is passed.
		/// </summary>
		public Matrix2of5(System.Drawing.Graphics g) // Graphicsへ描画
		{
			pG = g;

			cm = new Common();

			_imgFilePath = null;
			_imgFormat   = System.Drawing.Imaging.ImageFormat.Png; // PNG
			_unit        = System.Drawing.GraphicsUnit.Pixel;      // 1ピクセル単位
		}
		/// <summary>
		/// Image mode: pG is left unassigned and each draw call builds its own bitmap canvas.
		/// </summary>
		public Matrix2of5(string imgFilePath, System.Drawing.Imaging.ImageFormat imgFormat) // ファイル(JPG/GIF/PNG)へ出力
		{
			cm = new Common();
			cm.dpi = 600; // デフォルトは0

			_imgFilePath = imgFilePath;
			_imgFormat   = imgFormat;
			_unit        = System.Drawing.GraphicsUnit.Pixel;      // 1ピクセル単位
		}

		public bool TextWrite
		{
			get
			{
				return this.pTw;
			}
			set
			{
				this.pTw = value;
			}
		}

		public bool TextKintou
		{
			get
			{
				return this.pKintou;
			}
			set
			{
				this.pKintou = value;
			}
		}

		public System.Drawing.Font TextFont
		{
			get
			{
				return this.pFont;
			}
			set
			{
				this.pFont = value;
			}
		}

		public float RotateAngle
		{
			get
			{
				return this.pAngle;
			}
			set
			{
				this.pAngle = value;
			}
		}

		// 描画倍率を取得･設定（※IBarCodeに設けるべきメソッドでない）
		internal float DrawScale
		{
			get
			{
				return this._scale;
			}
			set
			{
				this._scale = value;
			}
		}

		// 黒バー微調整を取得･設定
		public int KuroBarChousei
		{
			get
			{
				return this.pKuroBarChousei;
			}
			set
			{
				this.pKuroBarChousei = value;
			}
		}

		// 白バー微調整を取得･設定
		public int ShiroBarChousei
		{
			get
			{
				return this.pShiroBarChousei;
			}
			set
			{
				this.pShiroBarChousei = value;
			}
		}

		// 画像出力の際の描画単位を変更
		public System.Drawing.GraphicsUnit ImgDrawUnit
		{
			get
			{
				return this._unit;
			}
			set
			{
				this._unit = value; // 描画単位
			}
		}

		// 画像出力の際の解像度（DPI）を変更
		public float ImgDpi
		{
			// Reads and writes the dpi of whatever Common instance is current, so it is best set
			// outside a draw call, because image-mode calls replace cm while they run.
			get
			{
				return this.cm.dpi;
			}
			set
			{
				this.cm.dpi = value;   // 出力する画像の解像度（DPI）：0で親Imageクラスの解像度物理計算値
			}
		}

		// 指定のバーコードを描画 ※左上座標で
		public void Draw(string code, float x, float y, float width, float height)
		{
			this.Draw(code, x, y, width, height, null);
		}

		/// <summary>
		/// Stores the arguments and runs pDraw; the result is the whole pattern stretched to
		/// exactly width × height at (x, y).
		/// </summary>
		public void Draw(string code, float x, float y, float width, float height, string imgFilePath)
		{
			Common cm1 = null;

			pX = x;
			pY = y;

			pCode = code;

			pWidth  = width;
			pHeight = height;

			//
			// 画像出力の際の設定
			//
			pImgFilePath = _imgFilePath; // デフォルト
			if(imgFilePath != null)
			{
				pImgFilePath = imgFilePath; // 出力先を変更
			}

			// The clone is taken before the 600 default is applied, so the finally block puts back
			// the original dpi, including 0.
			if(pImgFilePath != null) // 画像出力する時：※GraphicsをBitmapに置き換わるため
			{
				cm1 = this.cm.Clone();
				if(this.cm.dpi == 0) // cmが新規作成でデフォルト値
				{
					this.cm.dpi = 600;
				}

				pX = 0;
				pY = 0;
			}

			// The finally restores cm even when pDraw throws for a bad character or a license
			// flag.
			try
			{
				pDraw();
			}
			finally
			{
				if(pImgFilePath != null) // 復元
				{
					this.cm = cm1;
				}
			}
		}

		/// <summary>
		/// Works in two stages: first it sums the widths of all elements, then it records the bars
		/// into a metafile that is that wide and 1 unit high. Finally it draws the metafile
		/// stretched to pWidth × pHeight, so bar proportions survive any target size.
		/// </summary>
		private void pDraw()
		{
			if(cm.flgDateOut == true)
			{
				throw new Exception("試用期間が終了しています。");
			}
			else if(cm.flgStopLicense == true)
			{
				throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
			}

			// バーコード用短縮化、文字列指定フォントの修正
			string _code = this.cm.GetParaBarcodeOffice(this.pCode, ref pFont, ref pHeight);


			//
			// キャンパスを取得
			//

			System.Drawing.Bitmap cavBitmap = null;

			// chkG keeps the caller's Graphics so every exit path can put it back into pG.
			System.Drawing.Graphics chkG = null;
			if(pImgFilePath != null) // 画像出力する場合
			{
				chkG = pG; // 出力先ではないので退避
				pG = this.cm.GetCanvasAndGraphics(ref pWidth, ref pHeight, _unit, cm.dpi, pTw, pFont, _imgFormat, ref cavBitmap);
			}

			// Saved so the caller's transform is restored both on normal return and on the
			// bad-character exit.
			System.Drawing.Drawing2D.Matrix matBackup = pG.Transform;

			// Rotation is computed around the scaled origin and height; the scale itself is
			// applied afterwards, so coordinates drawn later are in unscaled units.
			System.Drawing.Drawing2D.Matrix mat = this.cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
			pG.Transform = mat;
			mat.Dispose();

			pG.ScaleTransform(_scale, _scale);             // 描画倍率を変更


			// The recorded bars are only 1 unit tall; DrawImage stretches them to pHeight.
			float h = 1; // pHeight

			float w2 = 4; // 細棒
			float w3 = 10; // 太棒
			// Fixed nominal widths 4 and 10; only their ratio matters, since the metafile is
			// stretched to pWidth.
			float[] width = {w2, w3}; // DEC_PARA：0:細棒のピクセル数/1:太棒のピクセル数

			string strDigits = "0123456789";
			// Indexed by the digit's position in strDigits; bit 4-c of the entry decides whether
			// element c of that digit is wide.
			int[] digitPara = {6, 17, 9, 24, 5, 20, 12, 3, 18, 10}; // チェックキャラクタ 以降、0～9の文字列関係

			// 16 tested against 16>>i is non-zero only for i=0, so the start and stop patterns are
			// one wide element followed by four narrow ones: 10+4+4+4+4 = 26 here.
			int startchara = 16; // 010000
			int endchara = 16; // 010000

			// Total width; for an empty code it is 26 + 4 + 26 = 56.
			float x = 0; // 総ピクセル数

			int code = 16; // 010000

			// スタートコード(4コード)分取得
			for(int i = 0; i < 5; i++)
			{
				int c = 0;
				if((startchara & (code >> i)) != 0)
				{
					c = 1;
				}
				x += width[c];
			}
			x += w2; // CONST_CHAL_NARROW_BAR：細棒保障

			// バーコードパターン分取得
			for(int p = 0; p < _code.Length; p++)
			{
				string part = _code.Substring(p, 1);
				int index = strDigits.IndexOf(part);
				// This check runs in the measuring pass, before anything is drawn, so a bad
				// character leaves no partial bars behind.
				if(index == -1)
				{
					pG.Transform = matBackup; // 描画位置を元に戻す：描画位置を変えるので、処理終了前に戻す必要有
					if(pImgFilePath != null) // 画像出力する時
					{
						pG.Dispose();
						cavBitmap.Dispose();
						pG = chkG; // 退避していた正規の出力先を復帰
					}

					throw new errMatrix2of5BadChar();
				}

				code = 16; // 010000
				for(int c = 0; c < 5; c++)
				{
					int b = 0;
					if((digitPara[index] & (code >> c)) != 0)
					{
						b = 1;
					}
					x += width[b];
				}
				x += w2; // CONST_CHAL_NARROW_BAR：細棒保障
			}

			// ストップコード(3コード)分取得
			code = 16; // 010000
			for(int i = 0; i < 5; i++)
			{
				int c = 0;
				if((endchara & (code >> i)) != 0)
				{
					c = 1;
				}
				x += width[c];
			}


			//
			// バーコードを描画
			//

			float[] xS;

			// The metafile is created against the device context in pixel units; the caller's page
			// unit is put back straight afterwards.
			System.Drawing.GraphicsUnit page = pG.PageUnit; // 描画単位を退避
			pG.PageUnit = System.Drawing.GraphicsUnit.Pixel; // 直接描画もなのでピクセルで横が長過ぎるといった現象がある
			IntPtr what = pG.GetHdc();
			// The frame is x wide and 1 high, matching the nominal coordinates used by the
			// FillRectangle calls below.
			System.Drawing.Imaging.Metafile mf = new System.Drawing.Imaging.Metafile(new System.IO.MemoryStream(), what, new System.Drawing.RectangleF(0, 0, x, (int)h), System.Drawing.Imaging.MetafileFrameUnit.Pixel);
			pG.ReleaseHdc(what);

			Graphics obj = Graphics.FromImage(mf);
			obj.PageUnit = System.Drawing.GraphicsUnit.Pixel; // 画像描画なのでピクセル単位
			pG.PageUnit = page;

			// スタートコード(4コード)分描画
			x = 0;
			// Only even-indexed elements are black bars; odd ones just advance x and leave a white
			// gap.
			for(int i = 0; i < 5; i++)
			{
				int c = 0;
				if((startchara & (code >> i)) != 0)
				{
					c = 1;
				}
				if((i % 2) == 0)
				{
					obj.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(x, 0, width[c], (int)h));
				}
				x += width[c];
			}
			x += w2; // CONST_CHAL_NARROW_BAR：細棒保障

			// Holds each digit's left edge in metafile units; it is filled only for per-digit
			// (non-even) text.
			xS = new float[_code.Length];
			// バーコードパターン分描画
			for(int p = 0; p < _code.Length; p++)
			{
				if(pTw == true && pKintou == false)
				{
					xS[p] = x;
				}

				string part = _code.Substring(p, 1);
				int index = strDigits.IndexOf(part);
				code = 16; // 010000
				for(int c = 0; c < 5; c++)
				{
					int b = 0;
					if((digitPara[index] & (code >> c)) != 0)
					{
						b = 1;
					}
					if((c % 2) == 0)
					{
						obj.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(x, 0, width[b], (int)h));
					}
					x += width[b];
				}
				x += w2; // CONST_CHAL_NARROW_BAR：細棒保障
			}

			// ストップコード(3コード)分描画
			for(int i = 0; i < 5; i++)
			{
				int c = 0;
				if((endchara & (code >> i)) != 0)
				{
					c = 1;
				}
				if((i % 2) == 0)
				{
					obj.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(x, 0, width[c], (int)h));
				}
				x += width[c];
			}

			// オフスクリーンを描画
			obj.Dispose(); // 先に解放しないとpG.DrawImageで「一般Gdiプラスエラー」が発生

			// Stretching maps nominal x to output: a digit at nominal 30 in a 300-wide pattern
			// with pWidth 150 lands 15 px right of pX.
			pG.DrawImage(mf, pX, pY, pWidth, pHeight); // pX, pY, x, h

			mf.Dispose();

			obj = null;
			mf = null;

			// Rounded height; the text Y below works out to about pY + pHeight plus a 0.01 cm gap,
			// scaled by pHeight/h.
			h = Convert.ToInt32(pHeight); // 下の文字描画のY座標のために求める

			// バーコードに文字描画
			if(pTw == true)
			{
				if(pKintou == false)
				{
					for(int p = 0; p < _code.Length; p++)
					{
                        // Converts each stored nominal left edge to output coordinates by the same
                        // pWidth/x ratio used for the bars.
                        pG.DrawString(_code.Substring(p, 1), pFont, System.Drawing.Brushes.Black, this.pX + (float)(xS[p] * pWidth / x), this.pY + (h + cm.CmTo(pG, (float)0.01)) * pHeight / h);
					}
				}
				else
				{
					// Spreads the characters evenly over pWidth, less one font size and 0.1 cm;
					// Math.Max keeps a one-character code from dividing by zero.
					float xOffset = (this.pWidth - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, (float)0.1)) / Math.Max(_code.Length - 1, 1); // 文字間のX軸オフセット値を均等に
					for(int p = 0; p < _code.Length; p++)
					{
                        pG.DrawString(_code.Substring(p, 1), pFont, System.Drawing.Brushes.Black, this.pX + (xOffset * p) + cm.CmTo(pG, (float)0.05), this.pY + (h + cm.CmTo(pG, (float)0.01)) * pHeight / h);
					}
				}
			}


			// SAMPLE表示
			if(cm.oldLicense == true)
			{
				// Only this method checks oldLicense before falling back to the SAMPLE mark; both
				// marks sit 14 pt above the bottom edge.
				pG.DrawString("OLD LICENSE", 
				new Font("Times New Roman",(float)12,FontStyle.Bold), 
				Brushes.Red, pX,  pY + pHeight - cm.PointTo(pG, (float)14));
			}
			else if(cm.Seihin == false)
			{
				pG.DrawString("SAMPLE", 
				new Font("Times New Roman",(float)12,FontStyle.Bold), 
				Brushes.Red, pX,  pY + pHeight - cm.PointTo(pG, (float)14));
			}


			// Restored before saving so the caller's Graphics (put back just below) keeps its
			// original transform.
			pG.Transform = matBackup; // 描画位置を元に戻す

			if(pImgFilePath != null) // 画像出力する時
			{
				cavBitmap.Save(pImgFilePath, _imgFormat);
				pG.Dispose();
				cavBitmap.Dispose();
				pG = chkG; // 退避していた正規の出力先を復帰
			}
		}

		
		// バーコードを微細描画 ※左上座標で
		public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
		{
			this.DrawDelicate(code, x, y, minLineWidth, height, null);
		}

		/// <summary>
		/// Unlike Draw, the overall width is not given: the bars take the width that follows from
		/// minLineWidth and the adjustments.
		/// </summary>
		public void DrawDelicate(string code, float x, float y, float minLineWidth, float height, string imgFilePath)
		{
			Common cm1 = null;

			pX = x;
			pY = y;

			pCode = code;
			pMinLineWidth = minLineWidth; // 描画スケール

			pHeight = height;

			//
			// 画像出力の際の設定
			//
			pImgFilePath = _imgFilePath; // デフォルト
			if(imgFilePath != null)
			{
				pImgFilePath = imgFilePath; // 出力先を変更
			}

			// Same cm clone/restore and origin reset as Draw.
			if(pImgFilePath != null) // 画像出力する時：※GraphicsをBitmapに置き換わるため
			{
				cm1 = this.cm.Clone();
				if(this.cm.dpi == 0) // cmが新規作成でデフォルト値
				{
					this.cm.dpi = 600;
				}

				pX = 0;
				pY = 0;
			}

			try
			{
				pDrawDelicate();
			}
			finally
			{
				if(pImgFilePath != null) // 復元
				{
					this.cm = cm1;
				}
			}
		}

		/// <summary>
		/// Draws bars at their true widths in one pass, measuring as it goes; in image mode the
		/// canvas is made very wide and cropped afterwards to the width actually used.
		/// </summary>
		private void pDrawDelicate()
		{
			if(cm.flgDateOut == true)
			{
				throw new Exception("試用期間が終了しています。");
			}
			else if(cm.flgStopLicense == true)
			{
				throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
			}

			// バーコード用短縮化、文字列指定フォントの修正
			string _code = this.cm.GetParaBarcodeOffice(this.pCode, ref pFont, ref pHeight);


			//
			// キャンパスを取得
			//

			System.Drawing.Bitmap cavBitmap = null;

			System.Drawing.Graphics chkG = null;
			if(pImgFilePath != null) // 画像出力する場合
			{
				chkG = pG; // 出力先ではないので退避
				// In image mode the height is converted to pixels first, because the canvas below
				// is always requested in pixel units.
				pHeight = this.cm.ToPixel(_unit, pHeight); // 単位選択中だと指定Heightがおかしい

				// Canvas width 262144 px is only an upper bound; the saved image is cropped to x
				// below.
				pG = this.cm.GetCanvasAndGraphics(262144, ref pHeight, System.Drawing.GraphicsUnit.Pixel, cm.dpi, pTw, pFont, _imgFormat, ref cavBitmap);
			}

			System.Drawing.Drawing2D.Matrix matBackup = pG.Transform;

			System.Drawing.Drawing2D.Matrix mat = this.cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
			pG.Transform = mat;
			mat.Dispose();

			pG.ScaleTransform(_scale, _scale);             // 描画倍率を変更


			// Indices 0/1 are black narrow/wide and 2/3 white narrow/wide. With minLineWidth 2 and
			// no adjustment the widths are 2 and 5; an odd value such as 3 uses 3× instead, giving
			// 3 and 9, which keeps the wide width whole.
			float w2 = pMinLineWidth + KuroBarChousei;         // 細棒（黒）
            float w3 = pMinLineWidth * 2.5f + KuroBarChousei;  // 太棒（黒）
			float w2_ = pMinLineWidth + ShiroBarChousei;        // 細棒（白）
            float w3_ = pMinLineWidth * 2.5f + ShiroBarChousei; // 太棒（白）
			if((pMinLineWidth % 2) != 0)
			{
				w3 = pMinLineWidth * 3 + KuroBarChousei;
				w3_ = pMinLineWidth * 3 + ShiroBarChousei;
			}
			float[] width = {w2, w3, w2_, w3_}; // DEC_PARA：0:細棒のピクセル数/1:太棒のピクセル数

			string strDigits = "0123456789";
			int[] digitPara = {6, 17, 9, 24, 5, 20, 12, 3, 18, 10}; // チェックキャラクタ 以降、0～9の文字列関係

			int startchara = 16; // 010000
			int endchara = 16; // 010000


			float x = this.pX;

			int code = 16; // 010000
			// スタートコード(4コード)分描画
			for(int i = 0; i < 5; i++)
			{
				int c = 0;
				// w_ picks the white width (2 narrow, 3 wide) for the same pattern bit that c uses
				// for black.
				int w_ = 2;
				if((startchara & (code >> i)) != 0)
				{
					c = 1;
					w_ = 3;
				}
				if((i % 2) == 0)
				{
					pG.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(x, this.pY, width[c], this.pHeight));
					x += width[c];
				}
				else // 白
				{
					x += width[w_]; // 白のスペース
				}
			}
			// The narrow space after the start pattern uses the white width, so it includes
			// ShiroBarChousei.
			x += w2_; // CONST_CHAL_NARROW_BAR：細棒保障

			// バーコードパターン分描画
			for(int p = 0; p < _code.Length; p++)
			{
				// Per-digit text is drawn at the digit's left edge before its bars, directly under
				// them.
				if(this.pTw == true && this.pKintou == false)
				{
					pG.DrawString(_code.Substring(p, 1), pFont, System.Drawing.Brushes.Black, x, this.pY + this.pHeight + cm.CmTo(pG, (float)0.01));
				}

				string part = _code.Substring(p, 1);
				int index = strDigits.IndexOf(part);
				// Drawing and checking are interleaved, so on a direct Graphics the digits before
				// a bad character are already drawn when the exception is thrown.
				if(index == -1)
				{
					pG.Transform = matBackup; // 描画位置を元に戻す：描画位置を変えるので、処理終了前に戻す必要有
					if(pImgFilePath != null) // 画像出力する時
					{
						pG.Dispose();
						cavBitmap.Dispose();
						pG = chkG; // 退避していた正規の出力先を復帰
					}

					throw new errMatrix2of5BadChar();
				}

				code = 16; // 010000
				for(int c = 0; c < 5; c++)
				{
					int b = 0;
					int w_ = 2;
					if((digitPara[index] & (code >> c)) != 0)
					{
						b = 1;
						w_ = 3;
					}
					if((c % 2) == 0)
					{
						pG.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(x, this.pY, width[b], this.pHeight));
						x += width[b];
					}
					else // 白
					{
						x += width[w_]; // 白のスペース
					}
				}
				x += w2_; // CONST_CHAL_NARROW_BAR：細棒保障
			}

			// ストップコード(3コード)分描画
			code = 16; // 010000
			for(int i = 0; i < 5; i++)
			{
				int c = 0;
				int w_ = 2;
				if((endchara & (code >> i)) != 0)
				{
					c = 1;
					w_ = 3;
				}
				if((i % 2) == 0)
				{
					pG.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(x, this.pY, width[c], this.pHeight));
					x += width[c];
				}
				else // 白
				{
					x += width[w_]; // 白のスペース
				}
			}


			if(pTw == true) 
			{
				if(pKintou == true)
				{
					// Even spacing is based on the real drawn width (x - pX) rather than pWidth,
					// which this method never sets.
					float xOffset = (x - this.pX - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, (float)0.1)) / Math.Max(_code.Length - 1, 1); // バーコード文字をバーコードの左寄せ：文字幅を均等に描画する場合
					for(int p = 0; p < _code.Length; p++)
					{
						pG.DrawString(_code.Substring(p, 1), pFont, System.Drawing.Brushes.Black, this.pX + (xOffset * p) + cm.CmTo(pG, (float)0.05), this.pY + this.pHeight + cm.CmTo(pG, (float)0.01)); // 続けて描画
					}
				}
			}


			// SAMPLE表示
			if(cm.Seihin == false)
			{
				// No oldLicense check here; only the SAMPLE mark is drawn.
				pG.DrawString("SAMPLE", 
				new Font("Times New Roman",(float)12,FontStyle.Bold), 
				Brushes.Red, this.pX, this.pY + this.pHeight - cm.PointTo(pG, (float)14));
			}


			pG.Transform = matBackup; // 描画位置を元に戻す

			if(pImgFilePath != null) // 画像出力する時
			{
				// Because pX is 0 in image mode, x is exactly the drawn width, so the crop keeps
				// the bars and drops the unused canvas.
				System.Drawing.Rectangle theBound = new System.Drawing.Rectangle(0, 0, (int)x, (int)cavBitmap.Height);
				System.Drawing.Bitmap tmpBitmap = (System.Drawing.Bitmap)cavBitmap.Clone(theBound, cavBitmap.PixelFormat);

				tmpBitmap.Save(pImgFilePath, _imgFormat);
				pG.Dispose();
				cavBitmap.Dispose();
				tmpBitmap.Dispose();

				pG = chkG; // 退避していた正規の出力先を復帰
			}
		}

		// 直線的直接描画 ※左上座標で
		public void DrawDirect(string code, float x, float y, float width, float height)
		{
			this.DrawDirect(code, x, y, width, height, null);
		}

		// 直線的直接描画 ※左上座標で
		public void DrawDirect(string code, float x, float y, float width, float height, string imgFilePath)
		{
			// page defaults to Pixel and is meaningful only in direct mode, where it holds the
			// caller's PageUnit for restoring.
			Common cm1 = null;
			System.Drawing.GraphicsUnit page = System.Drawing.GraphicsUnit.Pixel;

			//
			// 画像出力の際の設定
			//
			pImgFilePath = _imgFilePath; // デフォルト
			if(imgFilePath != null)
			{
				pImgFilePath = imgFilePath; // 出力先を変更
			}

			// In image mode sizes stay in the caller's units, and GetCanvasAndGraphics converts
			// them using _unit.
			if(pImgFilePath != null) // 画像出力する時：※GraphicsをBitmapに置き換わるため
			{
				cm1 = this.cm.Clone();
				if(this.cm.dpi == 0) // cmが新規作成でデフォルト値
				{
					this.cm.dpi = 600;
				}

				pX = 0;
				pY = 0;

				pHeight = height;
				pWidth  = width;
			}
			else
			{
				// In direct mode all coordinates are converted to pixels and the page unit is
				// switched to pixels, so bar widths are whole device pixels.
				page = pG.PageUnit; // バックアップ

				pX = this.cm.ToPixel(pG, x);
				pY = this.cm.ToPixel(pG, y);

				pHeight = this.cm.ToPixel(pG, height);
				pWidth  = this.cm.ToPixel(pG, width);

				pG.PageUnit = System.Drawing.GraphicsUnit.Pixel; // このメソッド内はピクセル単位で
			}


			pCode = code;

			// Starting value 1 is odd, so the measuring pass in pDrawDirect uses nominal wide
			// width 3.
			pMinLineWidth = 1; // 違う単位でも上書きが不要

			// An empty code draws nothing, but the page unit is still restored on this early
			// return.
			if(pCode == "")
			{
				if(pImgFilePath == null)
				{
					pG.PageUnit = page; // 元に戻す
				}
				return;
			}


			// The finally restores either cm (image mode) or the caller's page unit (direct mode),
			// whichever was changed above.
			try
			{
				pDrawDirect();
			}
			finally
			{
				// 元に戻す
				if(pImgFilePath != null)
				{
					this.cm = cm1;
				}
				else
				{
					pG.PageUnit = page;
				}
			}
		}

		/// <summary>
		/// Fits the bars to pWidth with whole-pixel element widths. Pass 0 measures with nominal
		/// widths and counts the black and white elements, then derives the narrow width. Pass 1
		/// draws with that width. In image mode the canvas is recreated between the passes to fit
		/// the final width.
		/// </summary>
		private void pDrawDirect()
		{
			if(cm.flgDateOut == true)
			{
				throw new Exception("試用期間が終了しています。");
			}
			else if(cm.flgStopLicense == true)
			{
				throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
			}

			// バーコード用短縮化、文字列指定フォントの修正
			string _code = this.cm.GetParaBarcodeOffice(this.pCode, ref pFont, ref pHeight);


			//
			// キャンパスを取得
			//

			System.Drawing.Bitmap cavBitmap = null;

			System.Drawing.Graphics chkG = null;
			if(pImgFilePath != null) // 画像出力する場合
			{
				chkG = pG; // 出力先ではないので退避
				pG = this.cm.GetCanvasAndGraphics(ref pWidth, ref pHeight, _unit, cm.dpi, pTw, pFont, _imgFormat, ref cavBitmap);
			}

			System.Drawing.Drawing2D.Matrix matBackup = pG.Transform;

			System.Drawing.Drawing2D.Matrix mat = this.cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
			pG.Transform = mat;
			mat.Dispose();

			pG.ScaleTransform(_scale, _scale);             // 描画倍率を変更


			// These initial values are overwritten at the start of each pass; they only make sure
			// width has four entries.
			float w2 = pMinLineWidth + KuroBarChousei;         // 細棒（黒）
            float w3 = pMinLineWidth * 2.5f + KuroBarChousei;  // 太棒（黒）
			float w2_ = pMinLineWidth + ShiroBarChousei;        // 細棒（白）
            float w3_ = pMinLineWidth * 2.5f + ShiroBarChousei; // 太棒（白）
			if(pMinLineWidth % 2 != 0)
			{
                w3 = pMinLineWidth * 3 + KuroBarChousei;
                w3_ = pMinLineWidth * 3 + ShiroBarChousei;
			}
			float[] width = {w2, w3, w2_, w3_}; // DEC_PARA：0:細棒のピクセル数/1:太棒のピクセル数

			string strDigits = "0123456789";
			int[] digitPara = {6, 17, 9, 24, 5, 20, 12, 3, 18, 10}; // チェックキャラクタ 以降、0～9の文字列関係

			int startchara = 16; // 010000
			int endchara = 16; // 010000

            // L = 0 measures only (every Fill/DrawString is guarded by L > 0); L = 1 draws.
            for (int L = 0; L < 2; L++)
			{
				if(L == 0) // カウント用公称値
				{
					// Nominal unit widths, so x after pass 0 is the pattern width in narrow-width
					// units.
					w2 = 1; 
					w2_ = 1; 
					w3 = 2.5f; 
					w3_ = 2.5f;

					if(pMinLineWidth % 2 != 0)
					{
						w3 = 3;
						w3_ = 3;
					}
				}
				else // 実用値
				{
					w2 = pMinLineWidth + KuroBarChousei;         // 細棒（黒）
                    w3 = pMinLineWidth * 2.5f + KuroBarChousei;  // 太棒（黒）
					w2_ = pMinLineWidth + ShiroBarChousei;        // 細棒（白）
                    w3_ = pMinLineWidth * 2.5f + ShiroBarChousei; // 太棒（白）
					if(pMinLineWidth % 2 != 0)
					{
						w3 = pMinLineWidth * 3 + KuroBarChousei;
						w3_ = pMinLineWidth * 3 + ShiroBarChousei;
					}
				}
				width[0] = w2;
				width[1] = w3;
				width[2] = w2_;
				width[3] = w3_;

				float x = 0;
				// Counts exclude the narrow space after the start and after each digit; those
				// spaces are accounted for separately when the canvas is resized.
				int kuroCount = 0;
				int shiroCount = 0;

				int code = 16; // 010000
				// スタートコード(4コード)分描画
				for(int i = 0; i < 5; i++)
				{
					int c = 0;
					int w_ = 2;
					if((startchara & (code >> i)) != 0)
					{
						c = 1;
						w_ = 3;
					}
					if((i % 2) == 0) // 黒
					{
						if(L > 0)
						{
							pG.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(this.pX + x, this.pY, width[c], this.pHeight));
						}
						x += width[c];
						kuroCount += 1;
					}
					else // 白
					{
						x += width[w_];// 白のスペース
						shiroCount += 1;
					}
				}
				x += w2_; // CONST_CHAL_NARROW_BAR：細棒保障

				// バーコードパターン分描画
				for(int p = 0; p < _code.Length; p++)
				{
					if(L > 0 && this.pTw == true && this.pKintou == false)
					{
						pG.DrawString(_code.Substring(p, 1), pFont, System.Drawing.Brushes.Black, this.pX + x, this.pY + this.pHeight + cm.CmTo(pG, (float)0.01));
					}

					string part = _code.Substring(p, 1);
					int index = strDigits.IndexOf(part);
					// Pass 0 hits this first and has drawn nothing yet, so a bad character leaves
					// the target untouched.
					if(index == -1)
					{
						pG.Transform = matBackup; // 描画位置を元に戻す：描画位置を変えるので、処理終了前に戻す必要有
						if(pImgFilePath != null) // 画像出力する時
						{
							pG.Dispose();
							cavBitmap.Dispose();
							pG = chkG; // 退避していた正規の出力先を復帰
						}

						throw new errMatrix2of5BadChar();
					}

					code = 16; // 010000
					for(int c = 0; c < 5; c++)
					{
						int b = 0;
						int w_ = 2;
						if((digitPara[index] & (code >> c)) != 0)
						{
							b = 1;
							w_ = 3;
						}
						if((c % 2) == 0) // 黒
						{
							if(L > 0)
							{
								pG.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(this.pX + x, this.pY, width[b], this.pHeight));
							}
							x += width[b];
							kuroCount += 1;
						}
						else // 白
						{
							x += width[w_];// 白のスペース
							shiroCount += 1;
						}
					}
					x += w2_; // CONST_CHAL_NARROW_BAR：細棒保障
				}

				// ストップコード(3コード)分描画
				code = 16; // 010000
				for(int i = 0; i < 5; i++)
				{
					int c = 0;
					int w_ = 2;
					if((endchara & (code >> i)) != 0)
					{
						c = 1;
						w_ = 3;
					}
					if((i % 2) == 0) // 黒
					{
						if(L > 0)
						{
							pG.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(this.pX + x, this.pY, width[c], this.pHeight));
						}
						x += width[c];
						kuroCount += 1;
					}
					else // 白
					{
						x += width[w_];// 白のスペース
						shiroCount += 1;
					}
				}


				if(L > 0 && pTw == true) 
				{
					if(pKintou == true)
					{
						// Unlike DrawDelicate, x here already excludes pX because bars are placed
						// at pX + x.
						float xOffset = (x - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, (float)0.1)) / Math.Max(_code.Length - 1, 1); // バーコード文字をバーコードの左寄せ：文字幅を均等に描画する場合
						for(int p = 0; p < _code.Length; p++)
						{
							pG.DrawString(_code.Substring(p, 1), pFont, System.Drawing.Brushes.Black, this.pX + (xOffset * p) + cm.CmTo(pG, (float)0.05), this.pY + this.pHeight + cm.CmTo(pG, (float)0.01)); // 続けて描画
						}
					}
				}


				if(L == 0) // 公称値描画完了後：画像ファイルを作成し直す（※描画スケール直前-最小細線を実時幅に合わせる）
				{
					// Narrow width = (target width − total adjustments) / nominal units,
					// truncated. For example, pWidth 350 with nominal x 100 and no adjustments
					// gives 3; a result of 0 is raised to 1 so bars stay visible.
					this.pMinLineWidth = (int)((this.pWidth - (kuroCount * KuroBarChousei) - (shiroCount * ShiroBarChousei)) / x); // 細棒（黒）を求める
					if(pMinLineWidth == 0)
					{
						pMinLineWidth = 1;
					}

					// The first canvas was sized from the requested width; it is discarded and
					// rebuilt at the fitted width.
					if(this.pImgFilePath != null)
					{
						pG.Dispose();
						cavBitmap.Dispose();

						// The replacement canvas is sized as the nominal width times the new
						// narrow width plus the per-element adjustments, and pass 1 draws into it.
						this.pWidth = x * this.pMinLineWidth + (kuroCount * KuroBarChousei) + ((shiroCount + _code.Length + 1) * ShiroBarChousei);
						pG = this.cm.GetCanvasAndGraphics(pWidth, pHeight, System.Drawing.GraphicsUnit.Pixel, cm.dpi, pTw, pFont, _imgFormat, ref cavBitmap);

						// The new Graphics has no transform yet, so rotation and scale are applied
						// again in the same order as before pass 0.
						mat = this.cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
						pG.Transform = mat;
						mat.Dispose();

						pG.ScaleTransform(_scale, _scale);             // 描画倍率を変更
					}
				}
			}
			

			// SAMPLE表示
			if(cm.Seihin == false)
			{
				pG.DrawString("SAMPLE", 
				new Font("Times New Roman",(float)12,FontStyle.Bold), 
				Brushes.Red, this.pX, this.pY + this.pHeight - cm.PointTo(pG, (float)14));
			}


			pG.Transform = matBackup; // 描画位置を元に戻す

			// Saved uncropped, since the canvas was already sized to the fitted width.
			if(pImgFilePath != null) // 画像出力する時
			{
				cavBitmap.Save(pImgFilePath, _imgFormat);
				pG.Dispose();
				cavBitmap.Dispose();

				pG = chkG; // 退避していた正規の出力先を復帰
			}
		}


		// バーコードをSVGで描画
		public void WriteSVG(string code, float x, float y, float width, float height, string filePath)
		{
			// Inputs are converted from pG's units to cm and then ×10 to millimetres; pX and pY
			// stay in mm and are turned into px at 96 per inch when written.
			this.pX = (float)(cm.ToCm(pG, x) * 10); // ピクセル値をmm値に 10:描画スケール
			this.pY = (float)(cm.ToCm(pG, y) * 10); // ピクセル値をmm値に 10:描画スケール

			this.pCode = code;

			this.pWidth = (float)(cm.ToCm(pG, width) * 10); // ピクセル値をmm値に 10:描画スケール
			this.pHeight = (float)(cm.ToCm(pG, height) * 10); // ピクセル値をmm値に 10:描画スケール
			// Overwritten inside pWriteSVG, which measures at 1 and then computes the fitted
			// width.
			this.pMinLineWidth = 2; // 描画スケール：0.1mmは2ピクセル相当

			this.pFilePath = filePath;

			// An empty code returns before any file is created.
			if(pCode == "")
			{
				return;
			}


			pWriteSVG();
		}

		/// <summary>
		/// Writes the SVG in two passes like pDrawDirect. Pass 0 measures in narrow-width units;
		/// pass 1 writes one 1 px line element per whole pixel of each black bar, plus text
		/// elements.
		/// </summary>
		private void pWriteSVG()
		{
			// SVG自体のファイル設定
			if(this.pFilePath.Substring(this.pFilePath.Length - 5).ToLower() != ".svgz" && this.pFilePath.Substring(this.pFilePath.Length - 4).ToLower() != ".svg")
			{
				// A path without .svg or .svgz (any case) gets ".svg" appended; .svgz keeps its
				// name even though plain XML is written.
				this.pFilePath = this.pFilePath + ".svg";
			}

			// SVG構成要素の作成
			System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(this.pFilePath, System.Text.Encoding.UTF8);
			// Opening the writer creates or overwrites the file immediately, so a later
			// bad-character exception leaves a partial file.
			writer.Formatting = System.Xml.Formatting.Indented;        // タグ付けは段付け/未使用は「System.Xml.Formatting.None」

			writer.WriteStartDocument();
			writer.WriteStartElement("svg"); // svg開始
			writer.WriteAttributeString("xmlns", "http://www.w3.org/2000/svg");                // svg名前空間
			writer.WriteAttributeString("xmlns:xlink", "http://www.w3.org/1999/xlink");      // XLink名前空間


			// バーコードに転記する対象情報
			string barCode = this.pCode;
			float w2 = this.pMinLineWidth; // 細棒 スタートコード(4コード)分取得
			float w3 = this.pMinLineWidth * 2.5f; // 太棒 スタートコード(4コード)分取得
			if(pMinLineWidth % 2 != 0)
			{
				w3 = this.pMinLineWidth * 3;
			}
			float[] width = {w2, w3}; // DEC_PARA：0:細棒のピクセル数/1:太棒のピクセル数

			string strDigits = "0123456789";
			int[] digitPara = {6, 17, 9, 24, 5, 20, 12, 3, 18, 10}; // チェックキャラクタ 以降、0～9の文字列関係

			int startchara = 16; // 010000
			int endchara = 16; // 010000


			// x is reset to 0 in each pass; pX is added separately when coordinates are written.
			float x = this.pX; // この座標以降に続けて描画
			// Text baseline in mm: below the bars, plus the font size converted from points to mm,
			// minus 0.064 mm per point. For size 9 that is pY + pHeight + 0.04 + 3.175 − 0.576 ≈
			// pY + pHeight + 2.64.
			float yMojiOffset = this.pY + this.pHeight + (float)(0.04) + this.pFont.Size / 72 * (float)25.4 - this.pFont.Size * (float)0.032 * 2; // 試験的なバーコード文字位置メカ調整
			for(int L = 0; L < 2; L++)
			{
				if(L == 0) // カウント用公称値
				{
					// Measuring at 1 makes the odd branch choose wide = 3, so x counts narrow
					// units with wide = 3.
					this.pMinLineWidth = 1;
				}

				w2 = this.pMinLineWidth;
				w3 = this.pMinLineWidth * 2.5f;
				if(pMinLineWidth % 2 != 0)
				{
					w3 = this.pMinLineWidth * 3;
				}
				width[0] = w2;
				width[1] = w3;

				x = 0;

				int code = 16; // 010000
				// スタートコード(4コード)分描画
				for(int i = 0; i < 5; i++)
				{
					int c = 0;
					if((startchara & (code >> i)) != 0)
					{
						c = 1;
					}
					// Black elements only exist in pass 1; in pass 0 they just add to x.
					if(L > 0 && (i % 2) == 0)
					{
						// One line is written per whole unit of bar width, spaced 1 px apart and
						// each stroked 1 px wide. X is pX converted from mm to px,
						// plus the offset within the barcode.
						for(int l = 0; l < width[c]; l++) // 全文字幅に渡る描画
						{
							writer.WriteStartElement("line"); // 描画バー開始
							writer.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString(this.pX / 25.4 * 96 + x + l) + "px");
							writer.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(this.pY) + "mm");
							writer.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString(this.pX / 25.4 * 96 + x + l) + "px");
							writer.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(this.pY + this.pHeight) + "mm");
							writer.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							writer.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
							writer.WriteEndElement(); // 描画バー閉じ
						}
					}
					x += width[c];
				}
				x += w2; // CONST_CHAL_NARROW_BAR：細棒保障

				// バーコードパターン分描画
				for(int p = 0; p < barCode.Length; p++)
				{
					// Per-digit text goes at the digit's left edge, in the same px coordinates as
					// its bars.
					if(L > 0 && this.pTw == true && this.pKintou == false)
					{
						writer.WriteStartElement("text"); // テキスト開始
						writer.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(yMojiOffset) + "mm"); // ※点描画文字位置と同じないと変
						writer.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(this.pX / 25.4 * 96 + x) + "px"); // ※点描画文字位置と同じないと変
						writer.WriteAttributeString(PmSvgAttr.FontName.Name, this.pFont.FontFamily.GetName(1033));
						writer.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(this.pFont.Size) + "pt");
						if(this.pFont.Bold == true)
						{
							writer.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							writer.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
						}
						else
						{
							writer.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
						}
						if(this.pFont.Italic == true)
						{
							writer.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
						}
						// 打ち消し線系が任意化されたら
						if(this.pFont.Strikeout == true)
						{
							if(this.pFont.Underline == true)
							{
								writer.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
							}
							else
							{
								writer.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
							}
						}
						else if(this.pFont.Underline == true)
						{
							writer.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
						}
						writer.WriteString(barCode.Substring(p, 1));
						writer.WriteEndElement(); // Close Text Tag
					}

					string part = barCode.Substring(p, 1);
					int index = strDigits.IndexOf(part);
					// Pass 0 reaches this first, so only the document header and svg start have
					// been written when the writer is closed.
					if(index == -1)
					{
						writer.Close();
						throw new errMatrix2of5BadChar();
					}

					code = 16; // 010000
					for(int c = 0; c < 5; c++)
					{
						int b = 0;
						if((digitPara[index] & (code >> c)) != 0)
						{
							b = 1;
						}
						if(L > 0 && (c % 2) == 0)
						{
							// A fractional width rounds up in line count: width 2.5 gives lines at
							// l = 0, 1, 2.
							for(int l = 0; l < width[b]; l++)
							{
								writer.WriteStartElement("line"); // 描画バー開始
								writer.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString(this.pX / 25.4 * 96 + x + l) + "px");
								writer.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(this.pY) + "mm");
								writer.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString(this.pX / 25.4 * 96 + x + l) + "px");
								writer.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(this.pY + this.pHeight) + "mm");
								writer.WriteAttributeString(PmSvgAttr.Color.Name, "black");
								writer.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
								writer.WriteEndElement(); // 描画バー閉じ
							}
						}
						x += width[b];
					}
					x += w2; // CONST_CHAL_NARROW_BAR：細棒保障
				}

				// ストップコード(3コード)分描画
				code = 16; // 010000
				// code is 16 again after the digit loop, so the stop pattern matches the start
				// pattern.
				for(int i = 0; i < 5; i++)
				{
					int c = 0;
					if((endchara & (code >> i)) != 0)
					{
						c = 1;
					}
					if(L > 0 && (i % 2) == 0)
					{
						for(int l = 0; l < width[c]; l++)
						{
							writer.WriteStartElement("line"); // 描画バー開始
							writer.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString(this.pX / 25.4 * 96 + x + l) + "px");
							writer.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(this.pY) + "mm");
							writer.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString(this.pX / 25.4 * 96 + x + l) + "px");
							writer.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(this.pY + this.pHeight) + "mm");
							writer.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							writer.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
							writer.WriteEndElement(); // 描画バー閉じ
						}
					}
					x += width[c];
				}


				// Even spacing uses the measured px width x; the font size is converted from
				// points to px at 96 per inch.
				if(L > 0 && pTw == true && pKintou == true)
				{
					// バーコード文字
					float xOffset = (float)((x - pFont.SizeInPoints / 72 * 96 - 3.78f) / Math.Max(barCode.Length - 1, 1)); // バーコード文字をバーコードの左寄せ：文字幅を均等に描画する場合
					for(int p = 0; p < barCode.Length; p++)
					{
						writer.WriteStartElement("text"); // テキスト開始
						writer.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(yMojiOffset) + "mm"); // ※点描画文字位置と同じないと変
						writer.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(this.pX / 25.4 * 96 + (xOffset * p) + 1.89f) + "px"); // 試験的なバーコード文字位置メカ調整のためfloat使用
						writer.WriteAttributeString(PmSvgAttr.FontName.Name, this.pFont.FontFamily.GetName(1033));
						writer.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(this.pFont.Size) + "pt");
						if(this.pFont.Bold == true)
						{
							writer.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							writer.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
						}
						else
						{
							writer.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
						}
						if(this.pFont.Italic == true)
						{
							writer.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
						}
						// 打ち消し線系が任意化されたら
						if(this.pFont.Strikeout == true)
						{
							if(this.pFont.Underline == true)
							{
								writer.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
							}
							else
							{
								writer.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
							}
						}
						else if(this.pFont.Underline == true)
						{
							writer.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
						}
						writer.WriteString(barCode.Substring(p, 1));
						writer.WriteEndElement(); // Close Text Tag
					}
				}


				// Only pass 0 recomputes the width; pass 1 keeps the value it draws with.
				if(L == 0) // 公称値描画完了後：画像ファイルを作成し直す（※描画スケール直前-最小細線を実時幅に合わせる）
				{
					// Target width in mm converted to px at 96 per inch, divided by nominal units
					// and truncated. For example, 50 mm ≈ 189 px over 100 units gives 1; 0 is
					// raised to 1.
					this.pMinLineWidth = (int)((this.pWidth / 25.4 * 96) / x); // 細棒（黒）を求める
					if(pMinLineWidth == 0)
					{
						pMinLineWidth = 1;
					}
				}
			} // 描画回数の括り


			// SAMPLE表示
			if(cm.Seihin == false)
			{
                // The mark uses its own 9 pt font, independent of TextFont, and is written after
                // all bars and text.
                System.Drawing.Font sampleFont = new Font("Times New Roman", (float)9);
                writer.WriteStartElement("text"); // テキスト開始
				writer.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(this.pY + 5) + "px"); // 強引！
				writer.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(this.pX) + "px");
				writer.WriteAttributeString(PmSvgAttr.FontName.Name, sampleFont.FontFamily.GetName(1033));
				writer.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(sampleFont.Size) + "pt");
				writer.WriteAttributeString(PmSvgAttr.PaintColor.Name, "RED");
				writer.WriteString("SAMPLE");
				writer.WriteEndElement(); // Close Text Tag
			}


			// SVG構成に情報を転記後始末
			writer.WriteEndElement(); // Close svg Tag

			// 処理完了
			writer.WriteEndDocument();
			// The svg element and the document are closed before flushing, so the file is
			// well-formed only when this point is reached.
			writer.Flush();
			writer.Close();
		}
	}
}
