/*
 * Draws Code 93 barcodes. Each input character is looked up in a 47-entry table of six-element
 * bar/space module patterns. The symbol is a start pattern, the data characters, two modulus-47
 * check characters and a stop pattern, with the characters optionally printed underneath. Each
 * public entry point stores its arguments in the p-prefixed fields, may switch to a bitmap canvas
 * and a saved copy of the Common helper, and then calls its private worker; the worker restores
 * the caller's Graphics and transform at the end. Draw renders into a metafile at a fixed module
 * width and stretches it into the box, DrawDelicate uses a caller-given pixel module width, and
 * DrawDirect first measures the symbol in modules to derive a width that fits the box. WriteSVG
 * writes the same sequence as SVG line elements, using the same measure-then-draw scheme.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml;
using System.Drawing.Drawing2D;

namespace Pelrira.BarCode
{
    /// <summary>
    /// Code93バーコードを描画するクラス
    /// </summary>
    /// <remarks>
    /// Code93バーコードに対応
    /// </remarks>
    internal class Code93 : IBarCode
    {
        //  描画オブジェクトのローカルコピー
        private Graphics pG;

        //  アクセス用プロパティへの格納値
        private System.Drawing.Font pFont = new System.Drawing.Font("Arial", 9);
        /// <summary>
        /// Set through TextWrite; when false, none of the drawing paths print the characters below
        /// the bars.
        /// </summary>
        private bool pTw = true;
         /// <summary>
         /// Chooses the text layout in every path: true spreads the characters evenly across the
         /// bar width, false starts each character at the x where its own bars begin.
         /// </summary>
         private bool pKintou = true;
        /// <summary>
        /// Origin of the current draw. Image output resets it to 0, DrawDirect holds it in pixels
        /// and WriteSVG holds it in millimetres.
        /// </summary>
        private float pX;
        private float pY;
        /// <summary>
        /// Width of one module. DrawDelicate takes it from the caller, while DrawDirect and
        /// WriteSVG overwrite it with a measured value in their first pass. pDraw does not read it
        /// and uses its own fixed width.
        /// </summary>
        private float pMinLineWidth = 2;
        /// <summary>
        /// Target box of the current draw. Helpers take these by ref and may change them, so the
        /// values read after such a call can differ from the arguments.
        /// </summary>
        private float pWidth;
        private float pHeight;
        private string pCode = "";
        /// <summary>
        /// Read only when a rotation angle is set and output goes to the caller's Graphics: it
        /// scales the rotation origin and is added as a scale transform.
        /// </summary>
        private float _scale = 1;
        private float pAngle;
        /// <summary>
        /// Helper for unit conversion, license flags, canvas creation and rotation. Image output
        /// saves a clone of it first and puts the clone back afterwards, so a dpi filled in during
        /// the call is not kept.
        /// </summary>
        private Common cm;

        //外部変数
        private bool pDispStartStopCode;
        /// <summary>
        /// Target of WriteSVG; pWriteSVG may append an .svg extension to it.
        /// </summary>
        private string pFilePath;
        private float pKuroBarChousei;
        private float pShiroBarChousei;
        /// <summary>
        /// _imgFilePath is the default output path given to the constructor. pImgFilePath is the
        /// path for the current call: the argument when given, else the default. A non-null
        /// pImgFilePath makes the bitmap paths draw on a new bitmap saved to that path instead of
        /// on pG.
        /// </summary>
        private string _imgFilePath;
        private string pImgFilePath;
        /// <summary>
        /// Format and unit used only when drawing to an image file.
        /// </summary>
        private ImageFormat _imgFormat = ImageFormat.Png;
        private GraphicsUnit _unit = GraphicsUnit.Pixel;
        /// <summary>
        /// Read only by pDrawDirect: when false the fitted module width is truncated to whole
        /// pixels, when true it is kept fractional so the symbol fills the box exactly.
        /// </summary>
        private bool pJustWidth;

        /// <summary>
        /// Code93バーコードクラスのコンストラクタ
        /// </summary>
        /// <param name="g">描画オブジェクト</param>
        public Code93(Graphics g)
		{
			// Output goes to this Graphics unless a path is given to a draw call.
			pG = g;
			cm = new Common();
			_imgFilePath = null;
			_imgFormat = ImageFormat.Png;
			_unit = GraphicsUnit.Pixel;
		}

		/// <summary>
		/// Code93バーコードクラスのコンストラクタ
		/// </summary>
		/// <param name="imgFilePath">画像ファイルパス</param>
		/// <param name="imgFormat">画像フォーマット</param>
		/// <history>
		/// 1.6.0 単位メソッドの変更帰還サブルーチンのメソッドで作成し直す
		/// </history>
		public Code93(string imgFilePath, ImageFormat imgFormat)
        {
            // pG stays unset here, so drawing relies on the bitmap canvas the workers create when
            // a path is in effect; the dpi starts at 600.
            cm = new Common();
			cm.dpi = 600;
			_imgFilePath = imgFilePath;
            _imgFormat = imgFormat;
			_unit = GraphicsUnit.Pixel;
        }

        /// <summary>
        /// 文字表示を行う・行わないを指定
        /// </summary>
        /// <remarks>
        /// 指定しない場合はTrueになっています
        /// </remarks>
        public bool TextWrite
        {
            get	{ return pTw; }
            set	{ pTw = value; }
        }

        /// <summary>
        /// When true the characters are spaced evenly under the bars; when false each one sits at
        /// the start of its own pattern.
        /// </summary>
        public bool TextKintou
        {
            get { return pKintou; }
            set { pKintou = value; }
        }
        /// <summary>
        /// バーコード文字用のフォントを指定
        /// </summary>
        /// <remarks>
        /// 指定しない場合はArial、サイズ９になっています
        /// </remarks>
        public Font TextFont
        {
            get	{ return pFont; }
            set	{ pFont = value; }
        }

        /// <summary>
        /// バーコード全体の回転角度を指定します
        /// </summary>
        /// <remarks>
        /// 指定しない場合はな0度になっています
        /// </remarks>
        public float RotateAngle
        {
            get { return pAngle; }
            set { pAngle = value; }
        }

        public bool JustWidthInDrawDirect
        {
            get { return pJustWidth;	}
            set { pJustWidth = value; }
        }

        /// <summary>
        /// Applied only together with RotateAngle when drawing on the caller's Graphics.
        /// </summary>
        internal float DrawScale
        {
            get { return _scale;  }
            set {  _scale = value; }
        }

		/// <summary>
		/// 描画にスタート、ストップパターンを含めて描画するかどうか
		/// </summary>
		public bool DispStartStopCode
        {
            get	{ return pDispStartStopCode; }
            set	{ pDispStartStopCode = value; }
        }

        /// <summary>
        /// 黒いバーの幅を調整
        /// </summary>
        /// <remarks>
        /// DrawDelicateメソッドで使用可能です
        /// </remarks>
        public float KuroBarChousei
        {
            get	{ return pKuroBarChousei; }
            set	{ pKuroBarChousei = value; }
        }

        /// <summary>
        /// ブラックバーの幅を調整
        /// </summary>
        /// <remarks>
        /// DrawDelicateメソッドで使用可能です
        /// </remarks>
        public float BlackBarAdjusterByDot
        {
            // Same field as KuroBarChousei, so setting either one changes both. The value is added
            // to the width of every black module in DrawDelicate and DrawDirect.
            get { return pKuroBarChousei; }
            set { pKuroBarChousei = value; }
        }

        /// <summary>
        /// 白いバーの幅を調整
        /// </summary>
        /// <remarks>
        /// DrawDelicateメソッドで使用可能です
        /// </remarks>
        public float ShiroBarChousei
        {
            get	{ return pShiroBarChousei; }
            set	{ pShiroBarChousei = value; }
        }

        /// <summary>
        /// ホワイトバーの幅を調整
        /// </summary>
        /// <remarks>
        /// DrawDelicateメソッドで使用可能です
        /// </remarks>
        public float WhiteBarAdjusterByDot
        {
            // Same field as ShiroBarChousei; it is added to the width of every white module in
            // DrawDelicate and DrawDirect.
            get { return pShiroBarChousei;  }
            set { pShiroBarChousei = value; }
        }

		/// <summary>
		/// Passed to canvas creation by Draw and pDrawDirect, and used by pDrawDelicate to convert
		/// the height to pixels. It has no effect when drawing on the caller's Graphics.
		/// </summary>
		public GraphicsUnit ImgDrawUnit
		{
			get { return _unit; }
			set { _unit = value; }
		}

		public float ImgDpi
		{
			// Reads and writes the helper's dpi directly. The 600 or 96 default that the image
			// paths fill in when it is 0 is undone after each call, but a value set here stays.
			get { return cm.dpi; }
			set { cm.dpi = value; }
		}

        // バーコードの描画イメージ
        // |||| || || || ||| |||||| |||||||| || || || |||| ||||
        // |    | || || || ||| |||||| |||||||| || || || |    |
        // |    | || || || ||| |||||| |||||||| || || || |    |
        // |    | || || || ||| |||||| |||||||| || || || |    |
        // |    | || || || ||| |||||| |||||||| || || || |    |
        // ※  || || ||||||| || || || || ||| |||||| || |||  |
        // ※  || || ||||||| || || || || ||| |||||| || |||  |
        // ※  || || ||||||| || || || || ||| |||||| || |||  |
        // ※  || || ||||||| || || || || ||| |||||| || |||  |
        // ※  || || ||||||| || || || || ||| |||||| || |||  |
        // 3128150247-

        /// <summary>
        /// Code93バーコードを描画する
        /// </summary>
        /// <param name="code">描画するバーコードデータ</param>
        /// <param name="x">描画領域左上隅のX座標（単位：PageUnit）</param>
        /// <param name="y">描画領域左上隅のY座標（単位：PageUnit）</param>
        /// <param name="width">描画領域幅（単位：cm）</param>
        /// <param name="height">描画領域高さ（単位：PageUnit）
        /// </param>
        public void Draw(string code, float x, float y, float width, float height)
        {
            // No per-call path, so output goes to the constructor's path if one was given, else to
            // pG.
            Draw(code, x, y, width, height, null);
        }

        /// <summary>
        /// Code93バーコードを描画する　画像に出力対応
        /// </summary>
        /// <param name="code">描画するバーコードデータ</param>
        /// <param name="x">描画領域左上隅のX座標（単位：PageUnit）</param>
        /// <param name="y">描画領域左上隅のY座標（単位：PageUnit）</param>
        /// <param name="width">描画領域幅（単位：cm）</param>
        /// <param name="height">描画領域高さ（単位：PageUnit）</param>
        /// <param name="imgFilePath">バーコードの画像を保存するパスを指定(ファイルネームなので拡張子を含めて).保存画像の拡張子はコンストラクタでのimgFormatによる</param>
        public void Draw(string code, float x, float y, float width, float height, string imgFilePath)
        {
            Common ocm = null;
            pX = x;
            pY = y;
            pCode = code;
            pWidth = width;
            pHeight = height;

            // The argument path wins over the constructor path; either one turns on image output.
            pImgFilePath = _imgFilePath;
            if (imgFilePath != null) pImgFilePath = imgFilePath;
            if (pImgFilePath != null)
            {
                // Saved so the dpi default below lasts only for this call; cm is set back to this
                // copy after pDraw returns.
                ocm = cm.Clone();
                if (cm.dpi == 0)
                {
                    //dpi不指定の場合600dpi
                    cm.dpi = 600;
                }
                // The image canvas is sized to the barcode, so drawing starts at its corner.
                pX = 0;
                pY = 0;
            }

            pDraw();

            if (pImgFilePath != null) cm = ocm;
        }

        /// <summary>
        /// Code93バーコードを描画する（プライベートメソッド）
        /// </summary>
        private void pDraw()
        {
			// ライセンスチェック
			if (cm.flgDateOut)
				throw new System.Exception("試用期間が終了しています。");
			// Both helper flags stop drawing with an exception before any Graphics is touched.
			if (cm.flgStopLicense)
				throw new System.Exception("ライセンス違反：停止されたライセンスを使用しないでください。");

			//文字数取得
			string code = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight).ToUpper();

            // From here on the code string is the helper's result, upper-cased so that lower-case
            // letters find their table entries. Font and height went into that call by reference
            // and may have been replaced.
            Bitmap bmp = null;
            Graphics g = null;
            if (pImgFilePath != null)
            {
                // The caller's Graphics is parked in g, and pG points at a new bitmap canvas until
                // the end of pDraw. The bad-character exit below swaps it back before throwing.
                g = pG;
				//2012/08/04 高さを文字分引いているように見えていたが、実は引いていなかった。
				pG = cm.GetCanvasAndGraphics(ref pWidth, ref pHeight, _unit, cm.dpi, pTw, pFont, _imgFormat, ref bmp);
            }
            // Saved so the rotation does not stay on the caller's Graphics after drawing.
            System.Drawing.Drawing2D.Matrix mBack = pG.Transform;

            // Only the caller's Graphics is rotated. Image output is drawn unrotated, and the
            // angle is handed to SaveRotateImage at the end. ScaleTransform prepends, so
            // coordinates are scaled before they are rotated.
            if (pAngle != 0 && pImgFilePath == null)
            {
                Matrix m = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
                pG.Transform = m;
                m.Dispose();
				pG.ScaleTransform(_scale, _scale);
            }

            // Metafile height in pixels of the target Graphics, truncated to an integer.
            int intHeight = (int)cm.ToPixel(pG, pHeight);

            // Fixed module width in metafile pixels. The final size comes from stretching the
            // metafile into pWidth by pHeight, so this only sets how finely the bars are recorded.
            float minLineWidth = 4;

            float[] lineWidth = new float[1] {minLineWidth};

            float widthImg = (float)(0);
            // Every character pattern and the start cover 9 modules and the stop covers 10, so the
            // width is 4 × (9 × (n + 3) + 10) for n data characters (start, data, two checks). For
            // 3 characters that is 4 × (54 + 10) = 256.
            widthImg += lineWidth[0]*9;

            int iAscIndex;
            // This sizing loop also rejects any character missing from asc, before anything has
            // been drawn.
            for (int i = 0; i < code.Length; i++) 
            {
                string s = code.Substring(i, 1);
                iAscIndex = asc.IndexOf(s);
                if (iAscIndex == -1)
                {
                    // Undo the rotation and, for image output, free the canvas and bring back the
                    // caller's Graphics before throwing.
                    if (pAngle != 0 && pImgFilePath == null) pG.Transform = mBack;
                    if (pImgFilePath != null) { pG.Dispose(); bmp.Dispose(); pG = g; }
                    throw new errCode93BadChar(s);
                }

                widthImg += lineWidth[0]*9;
            }
            widthImg += lineWidth[0]*9;
            widthImg += lineWidth[0]*9;
            widthImg += lineWidth[0]*10;

            // Metafileを使用
            GraphicsUnit OrgUnit = pG.PageUnit;
            // The metafile frame is given in pixels, so the page unit is switched to Pixel while
            // it is created and restored afterwards.
            pG.PageUnit = GraphicsUnit.Pixel;
            // The device context is held only while the Metafile is constructed; pG cannot be
            // drawn on until ReleaseHdc.
            IntPtr ptrDC = pG.GetHdc();
            // Backed by a memory stream; the metafile is only drawn into pG below, never saved.
            Image mImgBar = new Metafile(new System.IO.MemoryStream(), ptrDC, new RectangleF(0, 0, widthImg, intHeight), MetafileFrameUnit.Pixel);
            pG.ReleaseHdc(ptrDC);
            Graphics mGraBar = Graphics.FromImage(mImgBar);
            mGraBar.PageUnit = GraphicsUnit.Pixel;
            pG.PageUnit = OrgUnit;

            // Range of character indexes that get text: 0 up to, but not including, the length, so
            // every character.
            int noZero = 0;
            int noOne = code.Length;

            // Left x, in metafile pixels, of each character's bars; filled only for the
            // per-character text layout.
            float[] tX = new float[code.Length];
            // Reset so that from now on the width counter tracks the drawing position.
            widthImg = (float)(0);

            //スタート文字
            for (int i = 0; i < 6; i++)
            {
                // Each digit is a module count. Even positions are bars and are filled; odd
                // positions are spaces and only advance x. For the start 111141 at 4 px, the bars
                // sit at 0, 8 and 16 with widths 4, 4 and 16, and x ends at 36.
                int pat = int.Parse(ptnStart.Substring(i, 1));
                if (i % 2 == 0)
                {
                    mGraBar.FillRectangle(Brushes.Black, new RectangleF(widthImg, 0, lineWidth[0] * pat, intHeight));
                }
                widthImg += lineWidth[0] * pat;
            }

            //内容の文字
            int j = 0;
            for (int i = 0; i < code.Length; i++)
            {
                // Records the x before this character's bars, for the per-character text layout.
                if (pTw)
                    if (!pKintou)
                        if (i >= noZero && i < noOne)
                            tX[j++] = widthImg;
                
                string s = code.Substring(i, 1);
                // Position in asc selects the pattern; every character was already checked in the
                // sizing loop.
                int pos = asc.IndexOf(s);
                for (int k = 0; k < 6; k++)
                {
                    int pat = int.Parse(ptn[pos].Substring(k, 1));
                    if (k % 2 == 0)
                    {
                        mGraBar.FillRectangle(Brushes.Black, new RectangleF(widthImg, 0, lineWidth[0] * pat, intHeight));
                    }
                    widthImg += lineWidth[0] * pat;
                }
            }

            //チェックデジット
            CheckDigit cd = new CheckDigit();
            // The first check character uses weights cycling up to 20 over the data. Its value is
            // turned into text and looked up in asc, so GetModulus47 must return something whose
            // string form is found there, otherwise errCode93BadChar is thrown.
            string strCD = cd.GetModulus47(code, 20).ToString();

            // The check character's text must be found in asc to get its pattern.
            iAscIndex = asc.IndexOf(strCD);
            if (iAscIndex == -1)
            {
                if (pAngle != 0 && pImgFilePath == null) pG.Transform = mBack;
                throw new errCode93BadChar(strCD);
            }

            // Same bar/space walk as the start, using the first check character's pattern.
            for (int i = 0; i < 6; i++)
            {
                int pat = int.Parse(ptn[iAscIndex].Substring(i, 1));
                if (i % 2 == 0)
                {
                    mGraBar.FillRectangle(Brushes.Black, new RectangleF(widthImg, 0, lineWidth[0] * pat, intHeight));
                }
                widthImg += lineWidth[0] * pat;
            }

            //チェックデジット２
            CheckDigit cd2 = new CheckDigit();
            // The second check character is computed over the data plus the first check character
            // with weights cycling up to 15. For that reason it must come after strCD.
            string strCD2 = cd2.GetModulus47(code + strCD, 15).ToString();

            // The second check character is looked up the same way.
            iAscIndex = asc.IndexOf(strCD2);
            if (iAscIndex == -1)
            {
                if (pAngle != 0 && pImgFilePath == null) pG.Transform = mBack;
                throw new errCode93BadChar(strCD2);
            }

            for (int i = 0; i < 6; i++)
            {
                int pat = int.Parse(ptn[iAscIndex].Substring(i, 1));
                if (i % 2 == 0)
                {
                    mGraBar.FillRectangle(Brushes.Black, new RectangleF(widthImg, 0, lineWidth[0] * pat, intHeight));
                }
                widthImg += lineWidth[0] * pat;
            }

            //ストップ文字
            for (int i = 0; i < 7; i++)
            {
                // The stop has seven elements ending in a one-module bar, so the symbol both
                // starts and ends with a bar.
                int pat = int.Parse(ptnStop.Substring(i, 1));
                if (i % 2 == 0)
                {
                    mGraBar.FillRectangle(Brushes.Black, new RectangleF(widthImg, 0, lineWidth[0] * pat, intHeight));
                }
                widthImg += lineWidth[0] * pat;
            }

            // The metafile's Graphics is disposed before the metafile is drawn, which completes
            // its records.
            mGraBar.Dispose();

            // Stretches the whole symbol into the target box, so each 4 px module becomes 4 ×
            // pWidth / widthImg page units.
            pG.DrawImage(mImgBar, pX, pY, pWidth, pHeight);
            mImgBar.Dispose();
            mGraBar = null;
            mImgBar = null;

            // The text y works out to pY + pHeight + 0.01 cm × pHeight / intHeight, just below the
            // bars, because intHeight is pHeight rounded.
            intHeight = Convert.ToInt32(pHeight);
            if (pTw)
            {
                if (!pKintou) 
                {
                    for (int i = noZero; i < noOne; i++)
                    { 
                        // tX holds metafile pixels, so multiplying by pWidth / widthImg maps it
                        // into the stretched image; widthImg now equals the full symbol width.
                        pG.DrawString(
                            code.Substring(i, 1),
                            pFont,
                            Brushes.Black,
                            pX + tX[i] * pWidth / widthImg,
                            pY + (intHeight + cm.CmTo(pG, 0.01f)) * pHeight / intHeight);
                    }
                }
                else
                {
                    // For evenly spread text, the width minus one glyph and a 0.1 cm margin is
                    // divided across code.Length - 1 gaps, or one gap for a one-character code.
                    float adjustAve = (pWidth - cm.PointTo(pG, pFont.SizeInPoints)
                                        - cm.CmTo(pG, 0.1f)) / (code.Length > 1 ? code.Length - 1 : 1);
                    // Character i starts 0.05 cm in from the left plus i gaps of adjustAve.
                    for (int i = noZero; i < noOne; i++)
                    {
                        pG.DrawString(
                            code.Substring(i, 1),
                            pFont,
                            Brushes.Black,
                            pX + i * adjustAve + cm.CmTo(pG, 0.05f),
                            pY + (intHeight + cm.CmTo(pG, 0.01f)) * pHeight / intHeight);   
                    }
                }
            }

            // Called regardless of the text settings, with a point 14 points above the bottom edge
            // of the bars.
            Util.DrawRedText(pG, pX, pY + pHeight - cm.PointTo(pG, 14));

            //回転戻す
            pG.Transform = mBack;
            // With image output the bitmap is saved, rotated by pAngle inside SaveRotateImage;
            // then the canvas is disposed and the caller's Graphics restored.
            if (pImgFilePath != null)
            {
                Util.SaveRotateImage(pAngle, bmp, pImgFilePath, _imgFormat);
                pG.Dispose();
                bmp.Dispose();
                pG = g;
            }

        }   //pDraw

        /// <summary>
        /// Code93バーコードを描画する
        /// （DrawDelicateメソッド）
        /// </summary>
        /// <param name="code">描画するバーコードデータ</param>
        /// <param name="x">描画領域左上隅のX座標（単位：PageUnit）</param>
        /// <param name="y">描画領域左上隅のY座標（単位：PageUnit）</param>
        /// <param name="minLineWidth">最小線幅を指定（単位：ピクセル</param>
        /// <param name="height">描画領域高さ（単位：ピクセル）</param>
        /// <remarks>
        /// 1.4.9	最下部の文字が切れる不具合　最後にYを+1からYを+文字分に修正した
        /// </remarks>
        public void DrawDelicate(string code, float x, float y, float minLineWidth,
                float height)
        {
            DrawDelicate(code, x, y, minLineWidth, height, null);
        }

        /// <summary>
        /// Code93バーコードを描画する
        /// （DrawDelicateメソッド　画像に描画する場合）
        /// </summary>
        /// <param name="code">描画するバーコードデータ</param>
        /// <param name="x">描画領域左上隅のX座標（単位：PageUnit）</param>
        /// <param name="y">描画領域左上隅のY座標（単位：PageUnit）</param>
        /// <param name="minLineWidth">最小線幅を指定（単位：ピクセル</param>
        /// <param name="height">描画領域高さ（単位：ピクセル）</param>
        /// <param name="imgFilePath">バーコードの画像を保存するパスを指定(ファイルネームなので拡張子を含めて).保存画像の拡張子はコンストラクタでのimgFormatによる</param>
        public void DrawDelicate(string code, float x, float y,
            float minLineWidth, float height, string imgFilePath) 
        {
            Common ocm = null;
            pX = x;
            pY = y;
            pCode = code;
            pMinLineWidth = minLineWidth;
            pHeight = height;

            pImgFilePath = _imgFilePath;
            // As in Draw, the argument path wins and either path switches to image output.
            if (imgFilePath != null) pImgFilePath = imgFilePath;
            if (pImgFilePath != null)
            {
                // Default dpi here is 96 rather than Draw's 600; the saved copy undoes it
                // afterwards.
                ocm = cm.Clone();
                if (cm.dpi == 0)
                {
                    //dpi不指定の場合96dpi
                    cm.dpi = 96;
                }
                pX = 0;
                pY = 0;
            }

            pDrawDelicate();

            if (pImgFilePath != null) cm = ocm;
        }

        /// <summary>
        /// Code93バーコードを描画する
        /// （pDrawDelicateメソッド　プライベートメソッド）
        /// </summary>
        /// <remarks>
        /// 1.4.9	最下部の文字が切れる不具合　最後にYを+1からYを+文字分に修正した
        /// </remarks>
        private void pDrawDelicate() 
        {
			// ライセンスチェック
			if (cm.flgDateOut) 
				throw new System.Exception("試用期間が終了しています。");
			if (cm.flgStopLicense)
				throw new System.Exception("ライセンス違反：停止されたライセンスを使用しないでください。");

			//文字数取得
			string code = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight).ToUpper();

			Bitmap bmp = null;
			Graphics g = null;
			if (pImgFilePath != null)
			{
				g = pG;
				// Height is converted from ImgDrawUnit to pixels because the canvas is created in
				// pixels. Its width is the fixed value passed in, and the bitmap is cropped to the
				// drawn width before saving.
				pHeight = cm.ToPixel(_unit, pHeight);
				pG = cm.GetCanvasAndGraphics(0x40000, ref pHeight, GraphicsUnit.Pixel, cm.dpi, pTw, pFont, 
					_imgFormat, ref bmp);
			}
			// Saved so the rotation can be removed at the end.
			System.Drawing.Drawing2D.Matrix mBack = pG.Transform;

            if (pAngle != 0 && pImgFilePath == null) 
            {
                Matrix m = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
                pG.Transform = m;
                m.Dispose();
                pG.ScaleTransform(_scale, _scale);
            }
                // Black and white modules get separate widths: the caller's pixel width plus the
                // matching adjustment. With width 2, black +1 and white 0, the start 111141 has 6
                // black and 3 white modules and takes 6 × 3 + 3 × 2 = 24 px.
                float kuro = pMinLineWidth + KuroBarChousei;
 
            float fLen = 0;

			float shiro = pMinLineWidth + ShiroBarChousei;

			float[] lineWidth = new float[4] {kuro, kuro, shiro, shiro};

            int noZero = 0;
            int noOne = code.Length;
            // Positions here are absolute: fLen starts at pX and is used as the x directly.
            fLen = pX;

			//線幅
			float wid = (float)(1);

			//スタート文字
			for (int i = 0; i < 6; i++)
            {
                // A bar is filled at fLen; bars and spaces each advance fLen by their own module
                // width.
                int pat = int.Parse(ptnStart.Substring(i, 1));
                if (i % 2 == 0)
                {
                    pG.FillRectangle(Brushes.Black, new RectangleF(fLen, pY, lineWidth[0] * pat, pHeight));
					fLen += lineWidth[0] * pat;
                }
                else
                    fLen += lineWidth[2]  * pat;
            }

			int pos = 0;
            //文字
			for (int i = 0; i < code.Length; i++)
            {
                // Per-character text is drawn at the x where the character's bars start, before
                // those bars; wid is 1, so the x is fLen.
                if (pTw && !pKintou)
                    if (i >= noZero && i < noOne)
                        pG.DrawString(code.Substring(i, 1), pFont, Brushes.Black, fLen * wid, pY + pHeight + cm.CmTo(pG, 0.01f));
                
                string s = code.Substring(i, 1);
                pos = asc.IndexOf(s);
				
				if (pos == -1)
				{
					// The transform and, for image output, the caller's Graphics are restored
					// before the exception leaves.
					if (pAngle != 0 && pImgFilePath == null)
						pG.Transform = mBack;
					if (pImgFilePath != null) { pG.Dispose(); bmp.Dispose(); pG = g; }
					throw new errCode93BadChar(s);
				}

                for (int j = 0; j < 6; j++)
                {
                    int pat = int.Parse(ptn[pos].Substring(j, 1));
                    if (j % 2 == 0)
                    {
                        pG.FillRectangle(Brushes.Black, new RectangleF(fLen, pY, lineWidth[0] * pat, pHeight));
						fLen += lineWidth[0] * pat;
                    }
					else
	                    fLen += lineWidth[2]  * pat;
				}
            }

            //チェックデジット
            CheckDigit cd = new CheckDigit();
            // Check characters are computed from the upper-cased code as drawn, not from pCode.
            string strCD = cd.GetModulus47(code, 20).ToString();

            pos = asc.IndexOf(strCD);

			if (pos == -1)
			{
				if (pAngle != 0 && pImgFilePath == null)
					pG.Transform = mBack;
				throw new errCode93BadChar(strCD);
			}

			for (int i = 0; i < 6; i++)
            {
                int pat = int.Parse(ptn[pos].Substring(i, 1));
                if (i % 2 == 0)
                {
                    pG.FillRectangle(Brushes.Black, new RectangleF(fLen, pY, lineWidth[0] * pat, pHeight));
					fLen += lineWidth[0] * pat;
                }
				else
                    fLen += lineWidth[2]  * pat;
			}

			//チェックデジット２
			CheckDigit cd2 = new CheckDigit();
			string strCD2 = cd2.GetModulus47(code + strCD, 15).ToString();

			pos = asc.IndexOf(strCD2);
            if (pos == -1)
			{
				if (pAngle != 0 && pImgFilePath == null)
					pG.Transform = mBack;
				throw new errCode93BadChar(strCD2);
			}

			for (int i = 0; i < 6; i++)
            {
                int pat = int.Parse(ptn[pos].Substring(i, 1));
                if (i % 2 == 0)
                {
                    pG.FillRectangle(Brushes.Black, new RectangleF(fLen, pY, lineWidth[0] * pat, pHeight));
					fLen += lineWidth[0] * pat;
                }
				else
	                fLen += lineWidth[2]  * pat;
			}

			//ストップ文字
			for (int i = 0; i < 7; i++)
            {
                int pat = int.Parse(ptnStop.Substring(i, 1));
                if (i % 2 == 0)
                {
                    pG.FillRectangle(Brushes.Black, new RectangleF(fLen, pY, lineWidth[0] * pat, pHeight));
					fLen += lineWidth[0] * pat;
                }
				else
	                fLen += lineWidth[2]  * pat;
			}

            // The even layout spreads the text over the drawn width fLen − pX, which is known only
            // after the stop, so this runs after all bars.
            if (pTw && pKintou)
            {
                float adjustAve = (fLen - pX - cm.PointTo(pG, pFont.SizeInPoints) - 
                    cm.CmTo(pG, 0.1f)) / (code.Length > 1 ? code.Length - 1 : 1);
                for (int i = 0; i < code.Length; i++)
                {
                    pG.DrawString(code.Substring(i, 1), pFont, Brushes.Black, pX + i * adjustAve +
                        cm.CmTo(pG, 0.05f), pY + pHeight + cm.CmTo(pG, 0.01f));
                }
            }

            Util.DrawRedText(pG, pX, pY + pHeight - cm.PointTo(pG, 14));

			//回転戻す
			pG.Transform = mBack;
			if (pImgFilePath != null)
			{
				// pX is 0 for images, so fLen is the drawn width. The wide canvas is cropped to
				// that width at full bitmap height before saving.
				Rectangle rect = new Rectangle(0, 0, (int)fLen, bmp.Height);
				Bitmap cloneBmp = bmp.Clone(rect, bmp.PixelFormat);
				Util.SaveRotateImage(pAngle, cloneBmp, pImgFilePath, _imgFormat);
				pG.Dispose();
				bmp.Dispose();
				cloneBmp.Dispose();
				pG = g;
			}

        }   //pDrawDelicate

        /// <summary>
        /// Code93バーコードを描画する
        /// （DrawDirectメソッド　外部からコールされるメソッド）
        /// </summary>
        /// <param name="code">描画するバーコードデータ</param>
        /// <param name="x">描画領域左上隅のX座標（単位：PageUnit）</param>
        /// <param name="y">描画領域左上隅のY座標（単位：PageUnit）</param>
        /// <param name="width">描画領域幅（単位：PageUnit）</param>
        /// <param name="height">描画領域高さ（単位：PageUnit）</param>
        public void DrawDirect(string code, float x, float y, float width,
                float height)
        {
            DrawDirect(code, x, y, width, height, null);
        }

        /// <summary>
        /// Code93バーコードを描画する
        /// （DrawDirectメソッド　外部からコールされるメソッド）
        /// </summary>
        /// <param name="code">描画するバーコードデータ</param>
        /// <param name="x">描画領域左上隅のX座標（単位：PageUnit）</param>
        /// <param name="y">描画領域左上隅のY座標（単位：PageUnit）</param>
        /// <param name="width">描画領域幅（単位：PageUnit）</param>
        /// <param name="height">描画領域高さ（単位：PageUnit）</param>
        /// <param name="imgFilePath">バーコードの画像を保存するパスを指定(ファイルネームなので拡張子を含めて).保存画像の拡張子はコンストラクタでのimgFormatによる</param>
        public void DrawDirect(string code, float x, float y, 
            float width, float height, string imgFilePath)
        {
            Common ocm = null;
			// Holds the caller's page unit so it can be restored; used only when drawing on the
			// caller's Graphics.
			GraphicsUnit orgtGraphicsUnit = GraphicsUnit.Pixel;
      
			pImgFilePath = _imgFilePath;
            if (imgFilePath != null) pImgFilePath = imgFilePath;
            if (pImgFilePath != null)
            {
                ocm = cm.Clone();
                if (cm.dpi == 0)
                {
                    //dpi不指定の場合96dpi
                    cm.dpi = 96;
                }
                // For images the sizes are kept as given and passed to canvas creation with
                // ImgDrawUnit.
                pX = 0;
                pY = 0;
                pHeight = height;
                pWidth = width;
            }
            else  //画像ファイルパス指定なし
            {
                // On the caller's Graphics every measure is turned into pixels and the page unit
                // switched to Pixel, so a module can be a whole number of device pixels; the
                // finally block puts the unit back.
                orgtGraphicsUnit = pG.PageUnit;

                //PageUnitの取得
                pX = cm.ToPixel(pG, x);
                pY = cm.ToPixel(pG, y);
                pHeight = cm.ToPixel(pG, height);
                pWidth = cm.ToPixel(pG, width);

                //単位変更
                pG.PageUnit = GraphicsUnit.Pixel;
            }
            pCode = code;
            // Start value only; pDrawDirect replaces it with the width that fits the box.
            pMinLineWidth = (float)(1);
            // Empty code draws nothing but still restores the unit or the helper.
            if (pCode == "")
            {
                if (pImgFilePath != null)
                    cm = ocm;
                else
                    pG.PageUnit = orgtGraphicsUnit;
                return;
            }

            // The try/finally restores the page unit or helper even when pDrawDirect throws.
            try
            {
                pDrawDirect();
            }
            finally
            {
                if (pImgFilePath != null)
                    cm = ocm;
                else
                    pG.PageUnit = orgtGraphicsUnit;
            }
        } //DrawDirect

        /// <summary>
        /// Code93バーコードを描画する
        /// （pDrawDirectメソッド　プライベートメソッド）
        /// </summary>
        private void pDrawDirect() 
        {
			// ライセンスチェック
			if (cm.flgDateOut) 
				throw new System.Exception("試用期間が終了しています。");
			if (cm.flgStopLicense)
				throw new System.Exception("ライセンス違反：停止されたライセンスを使用しないでください。");

			//文字数取得
			string code = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight).ToUpper();

			Bitmap bmp = null;
			Graphics g = null;
			if (pImgFilePath != null)
			{
				g = pG;
				// This first canvas serves only the measuring pass and is replaced by one sized to
				// the final width.
				pG = cm.GetCanvasAndGraphics(ref pWidth, ref pHeight, _unit, cm.dpi, pTw, pFont, _imgFormat, ref bmp);
			}
			System.Drawing.Drawing2D.Matrix mBack = pG.Transform;

            if (pAngle != 0 && pImgFilePath == null) 
            {
                Matrix m = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
                pG.Transform = m;
                m.Dispose();
                pG.ScaleTransform(_scale, _scale);
            }

            // These starting widths are overwritten at the top of each pass below.
            float kuro = pMinLineWidth + KuroBarChousei;
            float kuro2 = pMinLineWidth * (float)(2.5) + KuroBarChousei;
            float shiro = pMinLineWidth + ShiroBarChousei;
            float shiro2 = pMinLineWidth * (float)(2.5) + ShiroBarChousei;

            if (!pJustWidth && pMinLineWidth % 2 != 0) 
            {
                kuro2 = pMinLineWidth * (float)(3) + KuroBarChousei;
                shiro2 = pMinLineWidth * (float)(3) + ShiroBarChousei;
            }

            float[] lineWidth = new float[4] { kuro, kuro2, shiro, shiro2 };

            int noZero = 0;     //着目する文字の先頭
            int noOne = code.Length;    //着目する文字の末尾

            float fLen = 0;

            // Pass 0 walks the symbol with unit widths and draws nothing, so fLen ends as the
            // module count. Pass 1 draws with the module width fitted from that count. Every draw
            // call inside is guarded by nApeaRange > 0.
            for (int nApeaRange = 0; nApeaRange < 2; nApeaRange++) 
            { 
                if (nApeaRange == 0)    //文字解析Range
            	{
                    // Unit widths with no adjustments, so this pass counts modules.
                    kuro = (float)(1);
                    shiro = (float)(1);
                    kuro2 = (float)(2.5);
                    shiro2 = (float)(2.5);
                    
                    if (!pJustWidth && pMinLineWidth % 2 != 0) 
                    {
                        kuro2 = (float)(3);
                        shiro2 = (float)(3);
                    }
	            }
                else    //実際の印刷Range
	            {
                    // Uses pMinLineWidth as set at the end of pass 0.
                    kuro = pMinLineWidth + KuroBarChousei;
                    kuro2 = pMinLineWidth * (float)(2.5) + KuroBarChousei;
                    shiro = pMinLineWidth + ShiroBarChousei;
                    shiro2 = pMinLineWidth * (float)(2.5) + ShiroBarChousei;

                    if (!pJustWidth && pMinLineWidth % 2 != 0) {
                        kuro2 = pMinLineWidth * (float)(3) + KuroBarChousei;
                        shiro2 = pMinLineWidth * (float)(3) + ShiroBarChousei;
                    }
	            }
       
           		lineWidth[0] = kuro;lineWidth[1] = kuro2;lineWidth[2] = shiro;lineWidth[3] = shiro2;


                // Reset for each pass. kuroCnt and shiroCnt count black and white modules so that
                // the adjustments can be taken out of the box width.
                fLen = 0;
                int kuroCnt = 0;
                int shiroCnt = 0;
                int pos;

			    //スタート文字
			    for (int i = 0; i < 6; i++)
                {
                    int pat = int.Parse(ptnStart.Substring(i, 1));
                    if (i % 2 == 0)
                    {
                        // Positions are pX + fLen, since fLen starts at 0 here.
                        if (nApeaRange > 0)
                            pG.FillRectangle(Brushes.Black, new RectangleF(pX + fLen, pY, lineWidth[0] * pat, pHeight));//黒バー
						fLen += lineWidth[0] * pat;
						kuroCnt += pat;
	                }
                    else
                    {
                        fLen += lineWidth[2] * pat;//白バー
						shiroCnt += pat;
					}
                }
            
				//文字
				for (int i = 0; i < code.Length; i++)//文字数分ループ
                {
                    // Per-character text goes at the start of the character's bars, only in the
                    // drawing pass.
                    if (nApeaRange > 0)
                        if (pTw)
                            if (!pKintou)
                                if (i >= noZero && i < noOne)
                                     pG.DrawString(code.Substring(i, 1), pFont, Brushes.Black,
                                        pX + fLen, pY + pHeight + cm.CmTo(pG, 0.01f));

                    string s = code.Substring(i, 1);
                    pos = asc.IndexOf(s);
					
					if (pos == -1)
					{
						if (pAngle != 0 && pImgFilePath == null)
							pG.Transform = mBack;
						// Image output frees the canvas and restores the caller's Graphics before
						// throwing.
						if (pImgFilePath != null) { pG.Dispose(); bmp.Dispose(); pG = g; }
						throw new errCode93BadChar(s);
					}

					for (int j = 0; j < 6; j++)
                    {
                        int pat = int.Parse(ptn[pos].Substring(j, 1));
                        if (j % 2 == 0)
                        {
                            if (nApeaRange > 0)
                                pG.FillRectangle(Brushes.Black, new RectangleF(pX + fLen, pY, lineWidth[0] * pat, pHeight));//黒バー
 							fLen += lineWidth[0] * pat;
							kuroCnt += pat;
	                    }
                        else
                        {
                            fLen += lineWidth[2] * pat;//白バー
							shiroCnt += pat;
						}
                    }
                }

                //チェックデジット
                CheckDigit cd = new CheckDigit();
                // Computed again in each pass; both passes get the same result from the same code.
                string strCD = cd.GetModulus47(code, 20).ToString();

                pos = asc.IndexOf(strCD);
				if (pos == -1)
				{
					if (pAngle != 0 && pImgFilePath == null)
						pG.Transform = mBack;
					throw new errCode93BadChar(strCD);
				}

				for (int i = 0; i < 6; i++)
                {
                    int pat = int.Parse(ptn[pos].Substring(i, 1));
                    if (i % 2 == 0)
                    {
                        if (nApeaRange > 0)
                            pG.FillRectangle(Brushes.Black, new RectangleF(pX + fLen, pY, lineWidth[0] * pat, pHeight));//黒バー
 						fLen += lineWidth[0] * pat;
						kuroCnt += pat;
	                }
                    else
                    {
                        fLen += lineWidth[2] * pat;//白バー
						shiroCnt += pat;
					}
                }

                //チェックデジット２
                CheckDigit cd2 = new CheckDigit();
                string strCD2 = cd2.GetModulus47(code + strCD, 15).ToString();

                pos = asc.IndexOf(strCD2);
				if (pos == -1)
				{
					if (pAngle != 0 && pImgFilePath == null)
						pG.Transform = mBack;
					throw new errCode93BadChar(strCD2);
				}

				for (int i = 0; i < 6; i++)
                {
                    int pat = int.Parse(ptn[pos].Substring(i, 1));
                    if (i % 2 == 0)
                    {
                        if (nApeaRange > 0)
                            pG.FillRectangle(Brushes.Black, new RectangleF(pX + fLen, pY, lineWidth[0] * pat, pHeight));//黒バー
						fLen += lineWidth[0] * pat;
						kuroCnt += pat;
	                }
                    else
                    {
                        fLen += lineWidth[2] * pat;//白バー
						shiroCnt += pat;
					}
                }

				//ストップ文字
				for (int i = 0; i < 7; i++)
                {
                    int pat = int.Parse(ptnStop.Substring(i, 1));
                    if (i % 2 == 0)
                    {
                        if (nApeaRange > 0)
                            pG.FillRectangle(Brushes.Black, new RectangleF(pX + fLen, pY, lineWidth[0] * pat, pHeight));//黒バー
 						fLen += lineWidth[0] * pat;
						kuroCnt += pat;
                    }
                    else
                    {
                        fLen += lineWidth[2] * pat;//白バー
						shiroCnt += pat;
					}
                }

                if (nApeaRange > 0)
                    if (pTw && pKintou)
                    {
                        // fLen is relative to pX here, so it is the drawn width itself.
                        float adjustAve = (fLen - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (code.Length > 1 ? code.Length - 1 : 1);
                        for (int i = 0; i < code.Length; i++)
                            pG.DrawString(code.Substring(i, 1), pFont, Brushes.Black, pX + i * adjustAve +
                                cm.CmTo(pG, 0.05f), pY + pHeight + cm.CmTo(pG, 0.01f));
                    }

                //線幅計算
                if (nApeaRange == 0)
                {
                    
                    // Module width = (box width − black modules × black adjustment − white modules
                    // × white adjustment) / total modules. Three characters give 9 × 6 + 10 = 64
                    // modules; a 200 px box with no adjustments gives 3.125, truncated to 3 (192
                    // px) unless JustWidthInDrawDirect keeps 3.125.
                    if (!pJustWidth)     //整数値で計算
                      pMinLineWidth = (int)((pWidth - kuroCnt * KuroBarChousei - shiroCnt * ShiroBarChousei) / fLen);
                    else
                        pMinLineWidth = (pWidth - kuroCnt * KuroBarChousei - shiroCnt * ShiroBarChousei) / fLen;

                    // A box narrower than the module count truncates to 0. One pixel is the floor,
                    // so the barcode is then wider than the box.
                    if (pMinLineWidth == 0) 
                        pMinLineWidth = (float)(1);

                    // Image output swaps the measuring canvas for one exactly as wide as pass 1
                    // will draw: for the example above, 64 × 3 = 192 px plus any adjustments.
                    if (pImgFilePath != null)
                    {
                        pG.Dispose();
                        bmp.Dispose();
						//2012/08/04 上部との整合を考えるとここは高さはそのままでよかった。
                        pWidth = fLen * pMinLineWidth + kuroCnt * KuroBarChousei + shiroCnt * ShiroBarChousei;
						pG = cm.GetCanvasAndGraphics(pWidth, pHeight, GraphicsUnit.Pixel, cm.dpi, pTw,
							pFont, _imgFormat, ref bmp);

                    }
                }   //if (nApeaRange == 0)

            }   //for

            // Runs once after both passes, on the final Graphics.
            Util.DrawRedText(pG, pX, pY + pHeight - cm.PointTo(pG, 14));

			//回転戻す
			pG.Transform = mBack;
			// The final canvas is saved rotated, then freed, and the caller's Graphics put back.
			if (pImgFilePath != null)
			{
				Util.SaveRotateImage(pAngle, bmp, pImgFilePath, _imgFormat);
				pG.Dispose();
				bmp.Dispose();
				pG = g;
			}
		} //pDrawDirect

				
		/// <summary>
		/// 在庫管理0401対応でSVG出力可能になる対応
		/// Code93バーコードを描画する
		/// </summary>
		/// <param name="code">描画するバーコードデータ</param>
		/// <param name="x">描画領域左上隅のX座標（単位：PageUnit）</param>
		/// <param name="y">描画領域左上隅のY座標（単位：PageUnit）</param>
		/// <param name="width">描画領域幅（単位：cm）</param>
		/// <param name="height">描画領域高さ（単位：cm）
		/// </param>
		public void WriteSVG(string code, float x, float y, float width, float height, string filePath)
		{
			// Positions and sizes go from the Graphics unit to centimetres through the helper,
			// then × 10 to millimetres, the unit the SVG y values use.
			pX = cm.ToCm(pG, x) * 10;
			pY = cm.ToCm(pG, y) * 10;
			pCode = code;
			pWidth = cm.ToCm(pG, width) * 10;
			pHeight = cm.ToCm(pG, height) * 10;
			// Overwritten in pass 0 of pWriteSVG.
			pMinLineWidth = (float)(2);
			pFilePath = filePath;
			// Empty code returns before any file is opened.
			if (pCode == "") return;

			pWriteSVG();
		} //WriteSVG

		private void pWriteSVG()
		{
			//Font
			float wFontSize = pFont.Size;
			bool wFontBold = pFont.Bold;
			bool wFontItalic = pFont.Italic;
			// Uses the English (LCID 1033) family name, so the SVG font name does not depend on
			// the system language.
			string wFontName = pFont.FontFamily.GetName(1033);
			// Appends .svg unless the path already ends in .svg or .svgz, compared
			// case-insensitively.
			if (pFilePath.Substring(pFilePath.Length - 5).ToLower() != ".svgz")
				if (pFilePath.Substring(pFilePath.Length - 4).ToLower() != ".svg")
					pFilePath = pFilePath + ".svg";

			//文字数取得
			string code = pCode.ToUpper();

			int noZero = 0;     //着目する文字の先頭
			int noOne = code.Length;    //着目する文字の末尾

			// The code here is only upper-cased, without the helper call or license checks of the
			// bitmap paths. The writer opens the file at once with UTF-8 encoding and indented
			// output.
			XmlTextWriter xW = new XmlTextWriter(pFilePath, System.Text.Encoding.UTF8);
			xW.Formatting = Formatting.Indented;
			xW.WriteStartDocument();
			// <svg>要素
			xW.WriteStartElement("svg");
			xW.WriteAttributeString("xmlns", "http://www.w3.org/2000/svg");
			xW.WriteAttributeString("xmlns:xlink", "http://www.w3.org/1999/xlink");

			// Text y in millimetres: below the bars by 0.04 mm plus the font size in mm, minus
			// 0.064 mm per point. For 9 pt: 0.04 + 3.175 − 0.576 = 2.639 mm under pY + pHeight.
			float textY = pY + pHeight + (float)0.04 + (wFontSize / 72f) * 25.4f - wFontSize * 0.032f * 2;

			// Same two-pass scheme as pDrawDirect. Pass 0 measures with a 1 px module and writes
			// nothing; pass 1 writes the elements.
			for (int nApeaRange = 0; nApeaRange < 2; nApeaRange++)	//wRange_main
			{
				if (nApeaRange == 0)    //文字解析Range
				{
					pMinLineWidth = (float)(1);
				}

				// Each pWriteSVGBars call returns the x after its pattern, which feeds the next
				// call.
				float fLen = pWriteSVGBars(xW, ptnStart, 0, nApeaRange > 0);

				for (int i = 0; i < code.Length; i++)
				{
					if (nApeaRange > 0)
						if (pTw && !pKintou)
							if (i >= noZero && i < noOne)
							{
								xW.WriteStartElement("text");	//Text要素
								xW.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(textY) + "mm");
								// pX in millimetres is converted to pixels at 96 per inch, and
								// fLen, already in pixels, is added; y stays in millimetres.
								xW.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString((pX / 25.4) * 96 + fLen) + "px");
								xW.WriteAttributeString(PmSvgAttr.FontName.Name, wFontName);
								xW.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(wFontSize) + "pt");
								// Bold fonts get the Color and Bold attributes, other fonts the
								// PaintColor attribute, in black either way.
								if (wFontBold)
								{
									xW.WriteAttributeString(PmSvgAttr.Color.Name, "black");
									xW.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
								}
								else
								{
									xW.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
								}

								if (wFontItalic)
								{
									xW.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
								}
								// Strikeout and underline are written as one decoration value when
								// both are set.
								if (pFont.Strikeout)
								{
									if (pFont.Underline)
									{
										xW.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
									}
									else
									{
										xW.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
									}
								}
								else
								{
									if (pFont.Underline)
									{
										xW.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
									}
								}

								xW.WriteString(code.Substring(i, 1));
								xW.WriteEndElement();
							}

					#region 絵の作成
					string s = code.Substring(i, 1);
					int iPos = asc.IndexOf(s);

					// A character not in asc throws errCode93BadChar.
					if (iPos == -1)
						throw new errCode93BadChar(s);

					fLen = pWriteSVGBars(xW, ptn[iPos], fLen, nApeaRange > 0);
					#endregion
				}

				// The two check characters (weights to 20, then to 15) and the stop follow the
				// data, as in the bitmap paths.
				string strCD = new CheckDigit().GetModulus47(code, 20).ToString();
				// Check-character patterns are taken by their asc position, in the same order as
				// the bitmap paths.
				fLen = pWriteSVGBars(xW, ptn[asc.IndexOf(strCD)], fLen, nApeaRange > 0);
				string strCD2 = new CheckDigit().GetModulus47(code + strCD, 15).ToString();
				fLen = pWriteSVGBars(xW, ptn[asc.IndexOf(strCD2)], fLen, nApeaRange > 0);
				fLen = pWriteSVGBars(xW, ptnStop, fLen, nApeaRange > 0);

				if (nApeaRange > 0)
				{
					if (pTw && pKintou)
					{

						// The spacing is like the bitmap paths. The font size goes from points to
						// pixels (× 96 / 72), and 3.78 px is what 0.1 cm comes to at 96 px per
						// inch.
						float AdjustAve = (float)((fLen - wFontSize / 72f * 96 - 3.78f) / (code.Length > 1 ? code.Length - 1 : 1));

						for (int i = noZero; i < noOne; i++)
						{
							xW.WriteStartElement("text");	//Text要素
							xW.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(textY) + "mm");
							// 1.89 px, half of that margin, shifts every character right.
							xW.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString((pX / 25.4) * 96 + i * AdjustAve + 1.89f) + "px");
							xW.WriteAttributeString(PmSvgAttr.FontName.Name, wFontName);
							xW.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(wFontSize) + "pt");
							if (wFontBold)
							{
								xW.WriteAttributeString(PmSvgAttr.Color.Name, "black");
								xW.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
							}
							else
							{
								xW.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
							}

							if (wFontItalic)
							{
								xW.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
							}
							if (pFont.Strikeout)
							{
								if (pFont.Underline)
								{
									xW.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
								}
								else
								{
									xW.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
								}
							}
							else
							{
								if (pFont.Underline)
								{
									xW.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
								}
							}

							xW.WriteString(code.Substring(i, 1));
							xW.WriteEndElement();
						}
					}
				}

				//線幅計算
				if (nApeaRange == 0)
				{

					// Whole pixels per module at 96 px per inch. A 50 mm box is 50 / 25.4 × 96 ≈
					// 189 px, and 3 characters (64 modules) give 2.95, truncated to 2.
					pMinLineWidth = (int)(pWidth / 25.4 * 96 / fLen);


					// A box narrower than the module count truncates to 0, so 1 px is used
					// instead.
					if (pMinLineWidth == 0)
						pMinLineWidth = (float)(1);
				}

			}

			// When the helper's Seihin flag is false, a red SAMPLE text element is written at the
			// top left.
			if (!cm.Seihin)
			{
				xW.WriteStartElement("text");	//Text要素
				xW.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(pY + 5) + "px");
				xW.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX) + "px");
				xW.WriteAttributeString(PmSvgAttr.FontName.Name, "Times New Roman");
				xW.WriteAttributeString(PmSvgAttr.FontSize.Name, "9pt");
				xW.WriteAttributeString(PmSvgAttr.PaintColor.Name, "RED");
				xW.WriteString("SAMPLE");
				xW.WriteEndElement();
			}

			// Closes the svg element opened at the start.
			xW.WriteEndElement();
			//----　ここでは　svgが終わったに過ぎない　-----

			xW.WriteEndDocument();
			// The buffered output is flushed and the file closed only after everything has been
			// written.
			xW.Flush();		// 出力バッファの保存
			xW.Close();

		}

		/// <summary>
		/// Writes one pattern (module counts, bar first) from x = fLen px as 1 px lines, one per
		/// pixel of each bar, when write is set, and returns the x after it.
		/// </summary>
		private float pWriteSVGBars(XmlTextWriter xW, string pattern, float fLen, bool write)
		{
			for (int k = 0; k < pattern.Length; k++)
			{
				// w is in pixels: module count × pMinLineWidth.
				float w = int.Parse(pattern.Substring(k, 1)) * pMinLineWidth;
				if (write && k % 2 == 0)
				{
					// A bar w pixels wide becomes one 1 px vertical line for each integer j below
					// w, so a 4-module bar at 2 px writes 8 lines. In pass 1 pMinLineWidth is a
					// whole number, so w is too.
					for (int j = 0; j < w; j++)
					{
						xW.WriteStartElement("line");
						xW.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString((pX / 25.4) * 96 + fLen + j) + "px");
						xW.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
						xW.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString((pX / 25.4) * 96 + fLen + j) + "px");
						xW.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight) + "mm");
						xW.WriteAttributeString(PmSvgAttr.Color.Name, "black");
						xW.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
						xW.WriteEndElement();
					}
				}
				// Spaces, and bars in the measuring pass, only advance the position.
				fLen += w;
			}
			return fLen;
		}

        //9桁の幅、0-9A-Z-. $/+%の文字、3128150247-形式
        private string asc = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%<>?!";

        /// <summary>
        /// Indexed by position in asc: entry i is the pattern for asc[i]. Every entry has six
        /// elements summing to 9 modules, bars at even positions. pDraw's sizing depends on that
        /// sum, and asc and this table must keep the same order and 47 entries.
        /// </summary>
        string[] ptn = new string[47]
                {"131112",//0
                "111213",//1
                "111312",//2
                "111411",//3
                "121113",//4
                "121212",//5
                "121311",//6
                "111114",//7
                "131211",//8
                "141111",//9
                "211113",//A
                "211212",//B
                "211311",//C
                "221112",//D
                "221211",//E
                "231111",//F
                "112113",//G
                "112212",//H
                "112311",//I
                "122112",//J
                "132111",//K
                "111123",//L
                "111222",//M
                "111321",//N
                "121122",//O
                "131121",//P
                "212112",//Q
                "212211",//R
                "211122",//S
                "211221",//T
                "221121",//U
                "222111",//V
                "112122",//W
                "112221",//X
                "122121",//Y
                "123111",//Z
                "121131",//-
                "311112",//.
                "311211",//空白
                "321111",//$
                "112131",///
                "113121",//+
                "211131",//%
                "121221",//ストップのためのダミー CODE49
                "312111",//ダミー CODE49
                "311121",//ダミー CODE49
                "122211"};//ダミー CODE49

        /// <summary>
        /// Start pattern: 9 modules, beginning with a bar and ending with a space.
        /// </summary>
        string ptnStart = "111141";
        /// <summary>
        /// Stop pattern: 10 modules in seven elements, so it ends with a bar.
        /// </summary>
        string ptnStop = "1111411";	//9桁×2＋１のパターン
    }
}
