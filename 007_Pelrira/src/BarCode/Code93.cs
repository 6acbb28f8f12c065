/*
 * Draws Code 93 barcodes. Each input character is looked up in asc, and its entry in ptn gives
 * alternating bar and space widths in modules. A start pattern, two check characters from
 * CheckDigit and a stop pattern frame the data. Draw renders at a fixed module size into a
 * metafile and stretches it to the requested box, and DrawDelicate draws bars directly at a module
 * width the caller gives. DrawDirect and WriteSVG first run a measuring pass, then derive an
 * integer module width from the requested width before they draw or write SVG lines. Each public
 * entry point stores its arguments in the shared p-fields and then calls a private worker that
 * reads them; with an image path, the worker swaps pG for a canvas obtained from cm, saves it and
 * puts the earlier pG back.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Xml;
using System.Drawing.Drawing2D;

namespace Pelrira.BarCode
{
    /// <summary>
    /// Every draw call writes the same instance fields (position, size, code, module width, pG), so
    /// one instance cannot run two draws at the same time.
    /// </summary>
    internal class Code93 : IBarCode
    {
        /// <summary>
        /// Surface that bars and text go to. In image mode the workers replace it with a canvas
        /// graphics for the call and assign the saved surface back at the end.
        /// </summary>
        private Graphics pG;

        /// <summary>
        /// Position and size of the current call. Their units depend on the entry point: Draw
        /// passes them through, DrawDirect converts them with cm.ToPixel or zeroes the position in
        /// image mode, and WriteSVG stores cm.ToCm results times 10, which it writes with an mm
        /// suffix.
        /// </summary>
        private float pX;
        private float pY;
        private float pWidth;
        private float pHeight;
        /// <summary>
        /// Angle passed to cm.Rotate together with the scaled position and height, before
        /// ScaleTransform is applied.
        /// </summary>
        private float pAngle;
        private Common cm;
        private bool pDispStartStopCode;
        /// <summary>
        /// DrawDelicate uses this module width as given. DrawDirect and WriteSVG set it to 1 for
        /// their measuring pass and then replace it with a derived integer.
        /// </summary>
        private float pMinLineWidth = 2.0f;
        /// <summary>
        /// SVG output path. pWriteSVG appends .svg unless the path already ends in .svg or .svgz,
        /// compared case-insensitively.
        /// </summary>
        private string pFilePath;
        private string pCode = "";
        /// <summary>
        /// Added to the per-module width of filled elements in DrawDelicate and DrawDirect, so a
        /// bar of digit d is d times (module + this). Draw's fixed metafile widths do not read it.
        /// </summary>
        private int pKuroBarChousei;
        /// <summary>
        /// Same as KuroBarChousei, but added to the unfilled elements (gaps).
        /// </summary>
        private int pShiroBarChousei;
        /// <summary>
        /// When true, the code characters are drawn under the bars, or written as SVG text.
        /// </summary>
        private bool pTw = true;
        /// <summary>
        /// With text on, true spreads the characters evenly across the symbol width; false places
        /// each character at the left edge of its own pattern.
        /// </summary>
        private bool pKintou = true;

        /// <summary>
        /// Default output path from the constructor. Null means draws go to pG unless a call passes
        /// its own path.
        /// </summary>
        private string _imgFilePath;
        private ImageFormat _imgFormat;
        private GraphicsUnit _unit;
        /// <summary>
        /// Path for the current call: the per-call argument when one is given, otherwise
        /// _imgFilePath. Every worker branches on whether it is null.
        /// </summary>
        private string pImgFilePath;
        /// <summary>
        /// Applied to pG through ScaleTransform after rotation, and also multiplied into the
        /// rotation origin passed to cm.Rotate.
        /// </summary>
        private float _scale = 1.0f;
        private Font pFont = new Font("ＭＳ ゴシック", 9);

        /// <summary>
        /// The index of a character here selects its entry in ptn. Both hold 47 entries, so their
        /// order must stay aligned. A character not found here raises errCode93BadChar.
        /// </summary>
        private string asc = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%<>?!";
        /// <summary>
        /// Each entry is six digits, read left to right as module counts. Even positions are filled
        /// and odd positions are left as gaps.
        /// </summary>
        private string[] ptn = new string[] {"131112", "111213", "111312", "111411", "121113", "121212",
              "121311", "111114", "131211", "141111", "211113", "211212", "211311", "221112",
              "221211", "231111", "112113", "112212", "112311", "122112", "132111", "111123",
              "111222", "111321", "121122", "131121", "212112", "212211", "211122", "211221",
              "221121", "222111", "112122", "112221", "122121", "123111", "121131", "311112",
              "311211", "321111", "112131", "113121", "211131", "121221", "312111", "311121",
              "122211" };

        /// <summary>
        /// Start is read by the same six-step loops as the characters. Stop has seven digits, so
        /// its loops run to 7 and end on a filled element at index 6. Their digit sums, 9 and 10,
        /// match the widths pDraw reserves for them.
        /// </summary>
        private string ptnStart = "111141";
        private string ptnStop = "1111411";

        /// <summary>
        /// 図を描画するオブジェクトを指定して
        /// このクラスのインスタンスを初期化 
        /// </summary>
        /// <param name="g">図を描画するオブジェクト</param>
        public Code93(Graphics g)
        {
            this.pG = g;
            cm = new Common();
            // No default image path, so Draw, DrawDelicate and DrawDirect draw onto g unless a
            // call supplies a path.
            _imgFilePath = null;
            _imgFormat = ImageFormat.Png;
            _unit = GraphicsUnit.Pixel;
        }

        /// <summary>
        /// 画像ファイル作成の場合初期化
        /// </summary>
        /// <param name="imgFilePath">出力ファイルパス</param>
        /// <param name="imgFormat">出力画像形式 省略可</param>
        public Code93(string imgFilePath, ImageFormat imgFormat)
        {
            // pG is left unassigned here, so drawing depends on the image path, which makes each
            // worker swap in a canvas graphics.
            cm = new Common();
            // The draw methods also fall back to 600 whenever dpi is 0 in image mode.
            cm.dpi = 600f;
            _imgFilePath = imgFilePath;
            _imgFormat = imgFormat;
            _unit = GraphicsUnit.Pixel;
        }

        //フォント
        public Font TextFont
        {
            set { this.pFont = value; }
            get { return pFont; }
        }

        /// <summary>
        /// 回転角度
        /// </summary>
        /// <returns></returns>
        public float RotateAngle
        {
            set { this.pAngle = value; }
            get { return pAngle; }
        }

        /// <summary>
        /// LibBarcodeの規約上の拡大縮小（IBarCode拡張用 for PMA SVG）
        /// </summary>
        /// <returns></returns>
        internal float DrawScale
        {
            // Besides scaling the drawing, this value scales the x, y and height handed to
            // cm.Rotate, so the rotation origin tracks the scaled position.
            set { this._scale = value; }
            get { return _scale; }
        }

        /// <summary>
        /// スタートコード・ストップコード文字列描画指定
        /// </summary>
        public bool DispStartStopCode
        {
            // Stored only; the drawing code shown here does not branch on it.
            set { this.pDispStartStopCode = value; }
            get { return pDispStartStopCode; }
        }

        public int KuroBarChousei
        {
            set { this.pKuroBarChousei = value; }
            get { return pKuroBarChousei; }
        }

        public int ShiroBarChousei
        {
            set { this.pShiroBarChousei = value; }
            get { return pShiroBarChousei; }
        }

        public bool TextWrite
        {
            set { this.pTw = value; }
            get { return pTw; }
        }

        public bool TextKintou
        {
            set { this.pKintou = value; }
            get { return pKintou; }
        }

        public GraphicsUnit ImgDrawUnit
        {
            // Passed as the unit for canvas creation in Draw and DrawDirect, and used to convert
            // the height to pixels in DrawDelicate's image mode.
            set { this._unit = value; }
            get { return _unit; }
        }

        public float ImgDpi
        {
            // Forwards to cm.dpi. Image-mode draws work on this value, but after the call they put
            // back a clone of cm taken before the 600 default was applied.
            set { cm.dpi = value; }
            get { return cm.dpi; }
        }

        #region 一般印刷用

        public void Draw(string code, float x, float y, float width, float height)
        {
            // Passing null means the output goes to the constructor's image path if one was set,
            // otherwise to pG.
            Draw(code, x, y, width, height, null);
        }

        /// <summary>
        /// Stores the arguments in fields for pDraw. width and height are the box that the
        /// fixed-resolution metafile is stretched into.
        /// </summary>
        public void Draw(string code, float x, float y, float width, float height, string imgFilePath)
        {
            Common cmOrg = null;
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
            // In image mode cm is cloned, so the dpi default below and any changes made while
            // drawing are dropped afterward. The position is zeroed because the new canvas holds
            // only the barcode.
            if (pImgFilePath != null)
            {
                //クローンする
                cmOrg = cm.Clone();
                //画像出力の場合、解像度が指定されていない場合は規定値を使う
                if (cm.dpi == 0f) { cm.dpi = 600f; }
                pX = 0f;
                pY = 0f;
            }

            //描画
            pDraw();

            // This restore runs only when pDraw returns normally; if it throws, cm keeps the
            // modified state.
            if (pImgFilePath != null)
            {
                //クローンした変数をもとに戻す
                cm = cmOrg;
            }
        }

        private void pDraw()
        {
            // Both license flags are checked before anything is drawn. The code string then comes
            // back from GetParaBarcodeOffice upper-cased, so lowercase letters still match asc.
            if (cm.flgDateOut == true) { throw new Exception("試用期間が終了しています。"); }
            if (cm.flgStopLicense == true) { throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。"); }
            //パラメータチェック
            string code = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight).ToUpper();

            Bitmap canvas = null;
            Graphics oldG = null;
            // oldG keeps the caller's surface for the final restore. GetCanvasAndGraphics may
            // change pWidth and pHeight through ref.
            if (pImgFilePath != null)
            {
                //描画対象を保管しておく
                oldG = pG;
                //描画対象を変更
                pG = cm.GetCanvasAndGraphics(ref pWidth, ref pHeight, _unit,
                                        cm.dpi, pTw, pFont, _imgFormat, ref canvas);
            }


            //回転を処理する
            Matrix orgView = pG.Transform;
            // orgView is put back before every throw and at the end, so on those paths the
            // caller's transform is left as found.
            Matrix matrix = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
            pG.Transform = matrix;
            matrix.Dispose();

            //拡大縮小の実行
            pG.ScaleTransform(_scale, _scale);

            //高さ cm→ピクセルへ変換
            int h = (int)cm.ToPixel(pG, pHeight);

            // Fixed module width of 4 pixels inside the metafile. The final size comes from
            // stretching, so this sets only the drawing resolution, not the printed size.
            float[] _minLineWidth = new float[] { 4f };
            float a_width = 0;
            // The width estimate reserves 9 modules for start, 9 per character, 9 for each check
            // character and 10 for stop. For "AB" that is 4×(9+18+18+10) = 220 pixels.
            a_width += _minLineWidth[0] * 9;			//Start

            int dump = 0;
            // This pass only validates characters and adds up width. An unknown character restores
            // the transform and throws before any metafile is made.
            for (int ii = 0; ii < code.Length; ii++)
            {
                string a_char = code.Substring(ii, 1);
                dump = asc.IndexOf(a_char);
                if (dump == -1)
                {
                    //回転パラメータを戻す
                    pG.Transform = orgView;
                    throw new errCode93BadChar(a_char);
                }
                a_width += _minLineWidth[0] * 9;
            }
            a_width += _minLineWidth[0] * 9;			//Checkdigit1
            a_width += _minLineWidth[0] * 9;			//Checkdigit2
            a_width += _minLineWidth[0] * 10;			//Stop

            // PageUnit is switched to Pixel while the HDC is taken and the metafile is created
            // with a pixel frame, then restored, so the caller's unit is unchanged afterward.
            GraphicsUnit orgunit = pG.PageUnit;
            pG.PageUnit = GraphicsUnit.Pixel;
            //バーコードイメージ作成（ここからメタファイル）
            IntPtr ptr = pG.GetHdc();
            // The metafile frame is a_width by h pixels. g records into it in pixels, and
            // DrawImage later stretches the result to pWidth by pHeight.
            Image img = new Metafile(new MemoryStream(), ptr, new RectangleF(0, 0, a_width, h), MetafileFrameUnit.Pixel);
            pG.ReleaseHdc(ptr);
            // Bars are drawn on g, the metafile's graphics, not on pG. Only the finished picture
            // reaches pG.
            Graphics g = Graphics.FromImage(img);
            g.PageUnit = GraphicsUnit.Pixel;
            pG.PageUnit = orgunit;

            int ii_start = 0;
            int ii_stop = code.Length;
            // Left edge of each character's pattern in metafile pixels. It is filled only when
            // characters are placed individually.
            float[] nextX = new float[code.Length];
            int dd;
            float basex = 0f;
            string checkdigit;
            // In the start pattern, positions 0, 2 and 4 are filled at 4 pixels per module, and
            // basex advances over bars and gaps alike.
            for (int ii = 0; ii < 6; ii++)
            {
                int ad = int.Parse(ptnStart.Substring(ii, 1));
                if (ii % 2 == 0)
                {
                    g.FillRectangle(Brushes.Black, new RectangleF(basex, 0, _minLineWidth[0] * ad, h));
                }
                basex += _minLineWidth[0] * ad;
            }

            int j2 = 0;
            for (int i = 0; i < code.Length; i++)
            {
                // ii_start and ii_stop span the whole code, so j2 runs in step with i and nextX[i]
                // is the left edge of character i.
                if (pTw && pKintou == false && i >= ii_start && i < ii_stop)
                {
                    nextX[j2] = basex;
                    ++j2;
                }
                string w_ary = code.Substring(i, 1);
                dd = asc.IndexOf(w_ary);
                for (int j = 0; j < 6; j++)
                {
                    int ad = int.Parse(ptn[dd].Substring(j, 1));
                    if (j % 2 == 0)
                    {
                        g.FillRectangle(Brushes.Black, new RectangleF(basex, 0, _minLineWidth[0] * ad, h));
                    }
                    basex += _minLineWidth[0] * ad;
                }
            }

            // The first check character is GetModulus47 over the code with argument 15. Its string
            // form must appear in asc, otherwise the transform is restored and errCode93BadChar is
            // thrown.
            CheckDigit cd = new CheckDigit();
            checkdigit = cd.GetModulus47(code, 15).ToString();
            dd = asc.IndexOf(checkdigit);
            if (dd == -1)
            {
                //回転パラメータを戻す
                pG.Transform = orgView;
                throw new errCode93BadChar(checkdigit);
            }
            for (int j = 0; j < 6; j++)
            {
                int ad = int.Parse(ptn[dd].Substring(j, 1));
                if (j % 2 == 0)
                {
                    g.FillRectangle(Brushes.Black, new RectangleF(basex, 0, _minLineWidth[0] * ad, h));
                }
                basex += _minLineWidth[0] * ad;
            }

            // The second check character is computed over the code plus the first check character,
            // with argument 20, so it always depends on the first.
            CheckDigit cd2 = new CheckDigit();
            string checkdigit2 = cd2.GetModulus47(code + checkdigit, 20).ToString();
            dd = asc.IndexOf(checkdigit2);
            if (dd == -1)
            {
                //回転パラメータを戻す
                pG.Transform = orgView;
                throw new errCode93BadChar(checkdigit2);
            }
            for (int j = 0; j < 6; j++)
            {
                int ad = int.Parse(ptn[dd].Substring(j, 1));
                if (j % 2 == 0)
                {
                    g.FillRectangle(Brushes.Black, new RectangleF(basex, 0, _minLineWidth[0] * ad, h));
                }
                basex += _minLineWidth[0] * ad;
            }

            // Seven elements; index 6 is even, so the symbol ends on a filled bar.
            for (int j = 0; j < 7; j++)
            {
                int ad = int.Parse(ptnStop.Substring(j, 1));
                if (j % 2 == 0)
                {
                    g.FillRectangle(Brushes.Black, new RectangleF(basex, 0, _minLineWidth[0] * ad, h));
                }
                basex += _minLineWidth[0] * ad;

            }

            // Disposing g ends recording into the metafile before the metafile is drawn.
            g.Dispose();
            // basex now equals a_width when every pattern matches the reserved module counts, and
            // this call maps that span onto pWidth.
            pG.DrawImage(img, pX, pY, pWidth, pHeight);
            img.Dispose(); g = null; img = null;

            // h now holds the rounded target height instead of the metafile pixel height, and is
            // used only for the text y below.
            h = Convert.ToInt32(pHeight);

            //文字
            if (pTw)
            {
                if (pKintou == false)
                {
                    // Metafile x is scaled to the target box. For "AB", the first character starts
                    // at basex 36 of 220, so pWidth 5 puts it at pX + 36×5/220 ≈ pX + 0.82.
                    for (int i = ii_start; i < ii_stop; i++)
                    {
                        pG.DrawString(code.Substring(i, 1), pFont, Brushes.Black,
                            pX + nextX[i] * pWidth / basex,
                            pY + (h + cm.CmTo(pG, 0.01f)) * pHeight / h);
                    }
                }
                else
                {
                    //バーコードに合わせて文字をまんべんなく配置する
                    float cWidth =
                        (pWidth
                        - cm.PointTo(pG, pFont.SizeInPoints)
                        - cm.CmTo(pG, 0.1f)) //<- 文字のすれすれを避けるためのセーフティマージン
                        / Math.Max(code.Length - 1, 1);

                    // cWidth divides the width, minus the font size and a margin, by one less than
                    // the character count, so the first and last characters sit near the two ends.
                    // With five characters the divisor is 4; Math.Max keeps a single character
                    // from dividing by zero.
                    for (int i = ii_start; i < ii_stop; i++)
                    {
                        pG.DrawString(code.Substring(i, 1), pFont, Brushes.Black,
                                            pX + i * cWidth + cm.CmTo(pG, 0.05f),
                                            pY + (h + cm.CmTo(pG, 0.01f)) * pHeight / h);
                    }
                }


            }

            // Red text at the lower left: OLD LICENSE when cm.oldLicense is set, otherwise SAMPLE
            // when cm.Seihin is false; otherwise nothing is added.
            if (cm.oldLicense == true)
            {
                pG.DrawString("OLD LICENSE",
                            new Font("Times New Roman", 12f, FontStyle.Bold),
                            Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14f));
            }
            else if (cm.Seihin == false)
            {
                pG.DrawString("SAMPLE",
                            new Font("Times New Roman", 12f, FontStyle.Bold),
                                Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14f));

            }

            //回転パラメータを戻す
            pG.Transform = orgView;

            // The whole canvas is saved in _imgFormat. Then the canvas graphics and bitmap are
            // disposed and the caller's surface goes back into pG.
            if (pImgFilePath != null)
            {
                //画像の保存
                canvas.Save(pImgFilePath, _imgFormat);

                pG.Dispose();
                canvas.Dispose();
                //描画対象を戻す
                pG = oldG;
            }
        }

        #endregion

        #region デリケート印刷用

        /// <summary>
        /// Bars are sized from minLineWidth instead of a target box, so the symbol width grows with
        /// the code length.
        /// </summary>
        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
        {
            DrawDelicate(code, x, y, minLineWidth, height, null);
        }

        /// <summary>
        /// Stores the module width instead of a width. The image-mode setup matches Draw: cm is
        /// cloned for the restore, dpi defaults to 600 and the position is zeroed.
        /// </summary>
        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height, string imgFilePath)
        {
            Common cmOrg = null;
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
                //クローンする
                cmOrg = cm.Clone();
                //画像出力の場合、解像度が指定されていない場合は規定値を使う
                if (cm.dpi == 0f) { cm.dpi = 600f; }
                pX = 0f;
                pY = 0f;
            }

            //描画
            pDrawDelicate();

            if (pImgFilePath != null)
            {
                //クローンした変数をもとに戻す
                cm = cmOrg;
            }
        }

        private void pDrawDelicate()
        {
            // Same license checks and upper-casing as pDraw.
            if (cm.flgDateOut == true) { throw new Exception("試用期間が終了しています。"); }
            if (cm.flgStopLicense == true) { throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。"); }
            //パラメータチェック
            string code = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight).ToUpper();

            Bitmap canvas = null;
            Graphics oldG = null;
            // The height is converted to pixels with _unit, and the canvas is requested 262144
            // pixels wide because the symbol width is known only after drawing. The bitmap is
            // trimmed to kk at the end.
            if (pImgFilePath != null)
            {
                //描画対象を保管しておく
                oldG = pG;
                //高さは使用する単位で設定されているのでピクセル変換しておく
                pHeight = cm.ToPixel(_unit, pHeight);

                //描画対象を変更
                pG = cm.GetCanvasAndGraphics(262144f, ref pHeight,
                                             GraphicsUnit.Pixel,
                                             cm.dpi, pTw,
                                             pFont, _imgFormat, ref canvas);
            }

            //回転を処理する
            Matrix orgView = pG.Transform;
            Matrix matrix = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
            pG.Transform = matrix;
            matrix.Dispose();

            //拡大縮小の実行
            pG.ScaleTransform(_scale, _scale);

            // Only entries 0 (bar) and 2 (gap) are read below, each multiplied by the pattern
            // digit. With module 3 and KuroBarChousei -1, a bar of digit 2 is 2×(3-1) = 4 wide.
            float[] _minLineWidth = new float[] {
				pMinLineWidth + this.KuroBarChousei,
				pMinLineWidth * 1 + this.KuroBarChousei,
				pMinLineWidth + this.ShiroBarChousei,
				pMinLineWidth * 1 + this.ShiroBarChousei,
			};
            if (pMinLineWidth % 2.0f != 0.0f)
            {
                _minLineWidth = new float[] {
				    pMinLineWidth + this.KuroBarChousei,
				    pMinLineWidth * 1 + this.KuroBarChousei,
				    pMinLineWidth + this.ShiroBarChousei,
				    pMinLineWidth * 1 + this.ShiroBarChousei,
			    };
            }

            // kk starts at pX, so it is an absolute x on pG and ends at the right edge of the stop
            // pattern.
            float kk = pX;
            int asc_start = 0;
            int asc_stop = code.Length;
            for (int ii = 0; ii < 6; ii++)
            {
                int ken = int.Parse(ptnStart.Substring(ii, 1));
                if (ii % 2 == 0)	//if tenni
                {
                    pG.FillRectangle(Brushes.Black, new RectangleF(kk, pY, _minLineWidth[0] * ken, pHeight));
                    kk += _minLineWidth[0] * ken;
                }
                else
                    kk += _minLineWidth[2] * ken;
            }

            int dump = 0;
            for (int i = 0; i < code.Length; i++)
            {
                // Non-spread text is drawn at the character's left edge, just below the bars,
                // before that character's bars are filled.
                if (pTw && !pKintou && i >= asc_start && i < asc_stop)
                    pG.DrawString(code.Substring(i, 1), pFont, Brushes.Black, kk, pY + pHeight + cm.CmTo(pG, 0.01f));
                string a_char = code.Substring(i, 1);
                dump = asc.IndexOf(a_char);
                // An unknown character restores the transform before throwing, but the bars
                // already drawn stay on pG.
                if (dump == -1)
                {
                    pG.Transform = orgView;
                    throw new errCode93BadChar(a_char);
                }
                for (int j = 0; j < 6; j++)
                {
                    int ken = int.Parse(ptn[dump].Substring(j, 1));
                    if (j % 2 == 0)	//if tenni
                    {
                        pG.FillRectangle(Brushes.Black, new RectangleF(kk, pY, _minLineWidth[0] * ken, pHeight));
                        kk += _minLineWidth[0] * ken;
                    }
                    else
                        kk += _minLineWidth[2] * ken;
                }
            }



            // The check characters are chained as in pDraw: the second is computed over the code
            // plus the first.
            CheckDigit cd = new CheckDigit();
            string checkdigit = cd.GetModulus47(code, 15).ToString();
            dump = asc.IndexOf(checkdigit);
            if (dump == -1)
            {
                pG.Transform = orgView;
                throw new errCode93BadChar(checkdigit);
            }
            for (int j = 0; j < 6; j++)
            {
                int ken = int.Parse(ptn[dump].Substring(j, 1));
                if (j % 2 == 0)	//if tenni
                {
                    pG.FillRectangle(Brushes.Black, new RectangleF(kk, pY, _minLineWidth[0] * ken, pHeight));
                    kk += _minLineWidth[0] * ken;
                }
                else
                    kk += _minLineWidth[2] * ken;
            }



            CheckDigit cd2 = new CheckDigit();
            string checkdigit2 = cd2.GetModulus47(code + checkdigit, 20).ToString();
            dump = asc.IndexOf(checkdigit2);
            if (dump == -1)
            {
                pG.Transform = orgView;
                throw new errCode93BadChar(checkdigit2);
            }
            for (int j = 0; j < 6; j++)
            {
                int ken = int.Parse(ptn[dump].Substring(j, 1));
                if (j % 2 == 0)	//if tenni
                {
                    pG.FillRectangle(Brushes.Black, new RectangleF(kk, pY, _minLineWidth[0] * ken, pHeight));
                    kk += _minLineWidth[0] * ken;
                }
                else
                    kk += _minLineWidth[2] * ken;
            }


            for (int j = 0; j < 7; j++)
            {
                int ken = int.Parse(ptnStop.Substring(j, 1));
                // The final element at index 6 is filled, so kk ends just past the last bar.
                if (j % 2 == 0)	//if kuro
                {
                    pG.FillRectangle(Brushes.Black, new RectangleF(kk, pY, _minLineWidth[0] * ken, pHeight));
                    kk += _minLineWidth[0] * ken;
                }
                else
                    kk += _minLineWidth[2] * ken;
            }

            //テキスト分割指定のみ
            if (pTw && pKintou)
            {
                // The span is kk - pX because kk is absolute here, unlike DrawDirect, where kk
                // starts at 0.
                float cWidth =
                    (kk
                    - pX
                    - cm.PointTo(pG, pFont.SizeInPoints)
                    - cm.CmTo(pG, 0.1f))
                    / Math.Max(code.Length - 1, 1);
                for (int i = 0; i < code.Length; i++)
                {
                    pG.DrawString(code.Substring(i, 1), pFont, Brushes.Black,
                            pX + i * cWidth + cm.CmTo(pG, 0.05f), pY + pHeight + cm.CmTo(pG, 0.01f));
                }
            }

            if (cm.oldLicense == true)
            {
                pG.DrawString("OLD LICENSE",
                            new Font("Times New Roman", 12f, FontStyle.Bold),
                            Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14f));
            }
            else if (cm.Seihin == false)
            {
                pG.DrawString("SAMPLE",
                            new Font("Times New Roman", 12f, FontStyle.Bold),
                            Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14f));
            }

            //回転パラメータを戻す
            pG.Transform = orgView;

            // Trims the wide canvas to (int)kk. With pX 0, zero adjustments, module 2 and 46
            // modules in total, the saved image is 92 pixels wide.
            if (pImgFilePath != null)
            {
                Rectangle rect = new Rectangle(0, 0, (int)kk, canvas.Height);
                Bitmap trimImage = canvas.Clone(rect, canvas.PixelFormat);
                //画像の保存
                trimImage.Save(pImgFilePath, _imgFormat);

                pG.Dispose();
                canvas.Dispose();
                trimImage.Dispose();
                //描画対象を戻す
                pG = oldG;
            }
        }

        #endregion

        #region 直接指定

        public void DrawDirect(string code, float x, float y, float width, float height)
        {
            // Passing null chooses the constructor's image path or, failing that, pG.
            DrawDirect(code, x, y, width, height, null);
        }
        /// <summary>
        /// ユーザ指定型描画
        /// </summary>
        /// <param name="code">バーコードID</param>
        /// <param name="x">左上コーナーX</param>
        /// <param name="y">左上コーナーY</param>
        /// <param name="width">描画領域横</param>
        /// <param name="height">高さ</param>
        /// <param name="imgFilePath">出力ファイルパス 省略可</param>
        public void DrawDirect(string code, float x, float y, float width, float height, string imgFilePath)
        {
            // In device mode the position and size are converted with cm.ToPixel and PageUnit is
            // set to Pixel; preUnit holds the caller's unit for the restore.
            Common cmOrg = null;

            GraphicsUnit preUnit = GraphicsUnit.Pixel;
            pImgFilePath = _imgFilePath;
            if (imgFilePath != null)
            {
                pImgFilePath = imgFilePath;
            }
            if (pImgFilePath != null)
            {
                //クローンする
                cmOrg = cm.Clone();
                //画像出力の場合、解像度が指定されていない場合は規定値を使う
                if (cm.dpi == 0f) { cm.dpi = 600f; }
                pX = 0f;
                pY = 0f;
                pHeight = height;
                pWidth = width;
            }
            else
            {
                preUnit = pG.PageUnit;
                pX = cm.ToPixel(pG, x);
                pY = cm.ToPixel(pG, y);
                pHeight = cm.ToPixel(pG, height);
                pWidth = cm.ToPixel(pG, width);
                pG.PageUnit = GraphicsUnit.Pixel;
            }
            pCode = code;
            // Module width 1 makes the first pass in pDrawDirect measure in modules. pDrawDirect
            // replaces it after that pass.
            pMinLineWidth = 1f;//とりあえず

            // Empty code returns without drawing or creating a file, and restores the page unit in
            // device mode.
            if (pCode == "") { if (pImgFilePath == null) { pG.PageUnit = preUnit; } return; }

            //描画
            pDrawDirect();

            if (pImgFilePath != null)
            {
                //クローンした変数をもとに戻す
                cm = cmOrg;
            }
            else
            {
                // Puts back the caller's page unit after a normal return in device mode.
                pG.PageUnit = preUnit;
            }
        }

        private void pDrawDirect()
        {
            // Same license checks and upper-casing as the other workers.
            if (cm.flgDateOut == true) { throw new Exception("試用期間が終了しています。"); }
            if (cm.flgStopLicense == true) { throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。"); }

            //パラメータチェック
            string code = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight).ToUpper();

            Bitmap canvas = null;
            Graphics oldG = null;
            // The canvas created here is sized to the requested width. After the measuring pass it
            // is replaced by one sized to the actual symbol.
            if (pImgFilePath != null)
            {
                //描画対象を保管しておく
                oldG = pG;
                //描画対象を変更
                pG = cm.GetCanvasAndGraphics(ref pWidth, ref pHeight, _unit,
                                        cm.dpi, pTw, pFont, _imgFormat, ref canvas);
            }

            //回転を処理する
            Matrix orgView = pG.Transform;
            Matrix matrix = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
            pG.Transform = matrix;
            matrix.Dispose();

            //拡大縮小の実行
            pG.ScaleTransform(_scale, _scale);
            // Starting widths only; the loop below overwrites all four entries at the start of
            // each pass.
            float[] _minLineWidth = new float[]{
				pMinLineWidth + this.KuroBarChousei,
				pMinLineWidth*2.5f + this.KuroBarChousei,
				pMinLineWidth + this.ShiroBarChousei,
				pMinLineWidth*2.5f + this.ShiroBarChousei,
			};
            if (pMinLineWidth % 2.0f != 0.0f)
            {
                _minLineWidth = new float[]{
				    pMinLineWidth + this.KuroBarChousei,
				    pMinLineWidth*3.0f + this.KuroBarChousei,
				    pMinLineWidth + this.ShiroBarChousei,
				    pMinLineWidth*3.0f + this.ShiroBarChousei,
			    };
            }
            int asc_start = 0;
            int asc_stop = code.Length;
            // Two passes over the same layout. Pass 0 draws nothing and measures in module units;
            // pass 1 draws with the module width derived from pass 0.
            for (int loopWord = 0; loopWord < 2; loopWord++)
            {

                if (loopWord == 0)
                {
                    // Pass 0 uses width 1 for bars and gaps, so kk ends as the total module count.
                    _minLineWidth[0] = 1.0f;
                    _minLineWidth[2] = 1.0f;
                    _minLineWidth[1] = 2.5f;
                    _minLineWidth[3] = 2.5f;
                    if (pMinLineWidth % 2.0f != 0.0f)
                    {
                        _minLineWidth[1] = 3.0f;
                        _minLineWidth[3] = 3.0f;
                    }
                }
                else
                {
                    // Pass 1 uses the derived module width plus the bar or gap adjustment,
                    // matching how the width was solved.
                    _minLineWidth[0] = pMinLineWidth + this.KuroBarChousei;
                    _minLineWidth[1] = pMinLineWidth * 2.5f + this.KuroBarChousei;
                    _minLineWidth[2] = pMinLineWidth + this.ShiroBarChousei;
                    _minLineWidth[3] = pMinLineWidth * 2.5f + this.ShiroBarChousei;
                    if (pMinLineWidth % 2.0f != 0.0f)
                    {
                        _minLineWidth[1] = pMinLineWidth * 3.0f + this.KuroBarChousei;
                        _minLineWidth[3] = pMinLineWidth * 3.0f + this.ShiroBarChousei;
                    }


                }

                // Reset on each pass. nb_moji counts bar modules and check_character counts gap
                // modules; pass 0's totals let the adjustments be taken out of the target width.
                float kk = 0f;
                int nb_moji = 0;
                int check_character = 0;
                int dd = 0;

                for (int ii = 0; ii < 6; ii++)
                {
                    int ad = int.Parse(ptnStart.Substring(ii, 1));
                    if (ii % 2 == 0)
                    {
                        if (loopWord > 0)
                        {
                            // Here kk starts at 0, so drawing adds pX explicitly.
                            pG.FillRectangle(Brushes.Black, new RectangleF(pX + kk, pY, _minLineWidth[0] * ad, pHeight));
                        }
                        kk += _minLineWidth[0] * ad;
                        nb_moji += ad;
                    }
                    else
                    {
                        kk += _minLineWidth[2] * ad;
                        check_character += ad;
                    }
                }

                for (int ii = 0; ii < code.Length; ii++)
                {
                    // Text is drawn only in pass 1, at the character's left edge below the bars.
                    if (loopWord > 0 && pTw && !pKintou && ii >= asc_start && ii < asc_stop)
                    {
                        pG.DrawString(code.Substring(ii, 1), pFont, Brushes.Black, pX + kk, pY + pHeight + cm.CmTo(pG, 0.01f));
                    }
                    string w_ary = code.Substring(ii, 1);
                    dd = asc.IndexOf(w_ary);
                    if (dd == -1)
                    {
                        pG.Transform = orgView;
                        throw new errCode93BadChar(w_ary);
                    }
                    for (int j = 0; j < 6; j++)
                    {
                        int ad = int.Parse(ptn[dd].Substring(j, 1));
                        if (j % 2 == 0)
                        {
                            if (loopWord > 0)
                            {
                                pG.FillRectangle(Brushes.Black, new RectangleF(pX + kk, pY, _minLineWidth[0] * ad, pHeight));
                            }
                            kk += _minLineWidth[0] * ad;
                            nb_moji += ad;
                        }
                        else
                        {
                            kk += _minLineWidth[2] * ad;
                            check_character += ad;
                        }
                    }
                }

                CheckDigit cd = new CheckDigit();
                string checkdigit = cd.GetModulus47(code, 15).ToString();
                dd = asc.IndexOf(checkdigit);
                if (dd == -1)
                {
                    pG.Transform = orgView;
                    throw new errCode93BadChar(checkdigit);
                }
                for (int j = 0; j < 6; j++)
                {
                    int ad = int.Parse(ptn[dd].Substring(j, 1));
                    if (j % 2 == 0)
                    {
                        if (loopWord > 0)
                        {
                            pG.FillRectangle(Brushes.Black, new RectangleF(pX + kk, pY, _minLineWidth[0] * ad, pHeight));
                        }
                        kk += _minLineWidth[0] * ad;
                        nb_moji += ad;
                    }
                    else
                    {
                        kk += _minLineWidth[2] * ad;
                        check_character += ad;
                    }
                }

                CheckDigit cd2 = new CheckDigit();
                string checkdigit2 = cd2.GetModulus47(code + checkdigit, 20).ToString();
                dd = asc.IndexOf(checkdigit2);
                if (dd == -1)
                {
                    pG.Transform = orgView;
                    throw new errCode93BadChar(checkdigit2);
                }
                for (int j = 0; j < 6; j++)
                {
                    int ad = int.Parse(ptn[dd].Substring(j, 1));
                    if (j % 2 == 0)
                    {
                        if (loopWord > 0)
                        {
                            pG.FillRectangle(Brushes.Black, new RectangleF(pX + kk, pY, _minLineWidth[0] * ad, pHeight));
                        }
                        kk += _minLineWidth[0] * ad;
                        nb_moji += ad;
                    }
                    else
                    {
                        kk += _minLineWidth[2] * ad;
                        check_character += ad;
                    }
                }

                for (int j = 0; j < 7; j++)
                {
                    int ad = int.Parse(ptnStop.Substring(j, 1));
                    if (j % 2 == 0)
                    {
                        if (loopWord > 0)
                        {
                            pG.FillRectangle(Brushes.Black, new RectangleF(pX + kk, pY, _minLineWidth[0] * ad, pHeight));
                        }
                        kk += _minLineWidth[0] * ad;
                        nb_moji += ad;
                    }
                    else
                    {
                        kk += _minLineWidth[2] * ad;
                        check_character += ad;
                    }
                }

                //テキスト分割指定のみ
                if (loopWord > 0 && pTw && pKintou)
                {
                    // kk is the symbol width itself here, because it started at 0.
                    float cWidth =
                        (kk
                        - cm.PointTo(pG, pFont.SizeInPoints)
                        - cm.CmTo(pG, 0.1f))
                        / Math.Max(code.Length - 1, 1);
                    for (int i = 0; i < code.Length; i++)
                    {
                        pG.DrawString(code.Substring(i, 1), pFont, Brushes.Black,
                                pX + i * cWidth + cm.CmTo(pG, 0.05f), pY + pHeight + cm.CmTo(pG, 0.01f));
                    }
                }

                if (loopWord == 0)
                {

                    // Integer module width that fits the target: the adjustments are removed per
                    // module, then the rest is divided by the module count. For pWidth 500, kk 46
                    // and zero adjustments, (int)(500/46) = 10, giving a 460-pixel symbol. A
                    // result of 0 becomes 1.
                    pMinLineWidth = (int)((pWidth - nb_moji * this.KuroBarChousei - check_character * this.ShiroBarChousei) / kk);
                    if (pMinLineWidth == 0) pMinLineWidth = 1;
                    // The measuring canvas is discarded and a new one is built at the actual
                    // width. Rotation and scale are applied again because they belonged to the old
                    // graphics.
                    if (pImgFilePath != null)
                    {
                        pG.Dispose();
                        canvas.Dispose();
                        // kk still holds the module count from pass 0, so this plus the per-module
                        // adjustments is the symbol width at the new module width. The canvas is
                        // rebuilt to that width.
                        pWidth = kk * pMinLineWidth + nb_moji * this.KuroBarChousei + check_character * this.ShiroBarChousei;
                        //描画対象を変更
                        pG = cm.GetCanvasAndGraphics(pWidth, pHeight,
                            GraphicsUnit.Pixel, cm.dpi, pTw, pFont, _imgFormat, ref canvas);
                        matrix = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
                        pG.Transform = matrix;
                        matrix.Dispose();
                        pG.ScaleTransform(_scale, _scale);
                    }
                }
            }

            // Same red OLD LICENSE or SAMPLE overlay as the other workers, drawn after both
            // passes.
            if (cm.oldLicense == true)
            {
                pG.DrawString("OLD LICENSE",
                            new Font("Times New Roman", 12f, FontStyle.Bold),
                            Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14f));
            }
            else if (cm.Seihin == false)
            {
                pG.DrawString("SAMPLE",
                            new Font("Times New Roman", 12f, FontStyle.Bold),
                            Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14f));
            }

            //回転パラメータを戻す
            pG.Transform = orgView;

            // Saves the canvas built after the measuring pass, then disposes it and puts the
            // caller's pG back.
            if (pImgFilePath != null)
            {
                //画像の保存
                canvas.Save(pImgFilePath, _imgFormat);

                pG.Dispose();
                canvas.Dispose();
                //描画対象を戻す
                pG = oldG;
            }
        }

        #endregion

        #region SVG用
        /// <summary>
        /// Position and size become cm.ToCm results times 10. They are later written with an mm
        /// suffix or converted to px at 96 per 25.4.
        /// </summary>
        public void WriteSVG(string code, float x, float y, float width, float height, string filePath)
        {
            pX = cm.ToCm(pG, x) * 10.0f;
            pY = cm.ToCm(pG, y) * 10.0f;

            pCode = code;
            pWidth = cm.ToCm(pG, width) * 10.0f;
            pHeight = cm.ToCm(pG, height) * 10.0f;
            // pWriteSVG sets this to 1 for measuring and then to a derived integer.
            pMinLineWidth = 2f;//とりあえず

            pFilePath = filePath;

            // Empty code returns before any file is opened.
            if (pCode == "") { return; }

            //描画
            pWriteSVG();
        }

        private void pWriteSVG()
        {
            // Adds .svg when the path ends in neither .svgz nor .svg, so a name without an
            // extension still gets one.
            if (pFilePath.Substring(pFilePath.Length - 5).ToLower() != ".svgz" &&
                pFilePath.Substring(pFilePath.Length - 4).ToLower() != ".svg")
            {
                pFilePath = pFilePath + ".svg";
            }

            //パラメータチェック
            string code = pCode.ToUpper();
            
            // Both bounds span the whole code, so the text loops cover every character.
            int asc_start = 0;
            int asc_stop = code.Length;


            // Opens the output file and starts the svg root with the SVG and XLink namespaces.
            XmlTextWriter w = new XmlTextWriter(pFilePath, System.Text.Encoding.UTF8);
            w.Formatting = Formatting.Indented;
            w.WriteStartDocument();
            w.WriteStartElement("svg");
            w.WriteAttributeString("xmlns", "http://www.w3.org/2000/svg");
            w.WriteAttributeString("xmlns:xlink", "http://www.w3.org/1999/xlink");

            //カスタム属性バーコード描画用
            //SVGフォントベースライン→高さ+0.04インチ+フォントサイズの25.4/72倍-対策を２度する
            float svgY = pY + pHeight + 0.04f + pFont.Size / 72 * 25.4f - pFont.Size * 0.032f * 2;


            // svgY is the text baseline in mm; for a 9 pt font it is pY + pHeight + 0.04 + 3.175 -
            // 0.576 ≈ pY + pHeight + 2.64. The loop runs a measuring pass and then a writing pass,
            // as in DrawDirect.
            for (int loopWord = 0; loopWord < 2; loopWord++)
            {
                if (loopWord == 0)
                {
                    // Module width 1 makes pass 0 count modules into nextX, which restarts at 0 on
                    // each pass.
                    pMinLineWidth = 1f;
                }
                float nextX = 0;
                // write is false in pass 0, so WriteSvgPattern only advances nextX.
                WriteSvgPattern(w, ptnStart, ref nextX, loopWord > 0);

                for (int ii = 0; ii < code.Length; ii++)
                {
                    if (loopWord > 0 && pTw && !pKintou && ii >= asc_start && ii < asc_stop)
                    {
                        //SVGテキストかく
                        w.WriteStartElement("text");
                        w.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(svgY) + "mm");
                        // pX in mm becomes px as pX/25.4×96, so pX 10 gives about 37.8 px, plus
                        // nextX for the character's left edge.
                        w.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString((double)pX / 25.4d * 96d + nextX) + "px");
                        // Language ID 1033 selects the font's English family name for the
                        // attribute.
                        w.WriteAttributeString(PmSvgAttr.FontName.Name, pFont.FontFamily.GetName(1033));
                        w.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(pFont.Size) + "pt");
                        // Bold text gets a color attribute and a bold value of 70; other text gets
                        // a paint color instead.
                        if (pFont.Bold)
                        {
                            w.WriteAttributeString(PmSvgAttr.Color.Name, "black");
                            w.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
                        }
                        else
                        {
                            w.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
                        }
                        if (pFont.Italic)
                        {
                            w.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
                        }
                        // When strikeout and underline are both set, they share one attribute
                        // value; underline alone uses its own attribute.
                        if (pFont.Strikeout)
                        {
                            if (pFont.Underline)
                            {
                                w.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
                            }
                            else
                            {
                                w.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
                            }
                        }
                        else
                        {
                            if (pFont.Underline)
                            {
                                w.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
                            }
                        }
                        w.WriteString(code.Substring(ii, 1));
                        w.WriteEndElement();

                    }
                    string w_ascii = code.Substring(ii, 1);
                    int w_dat = 0;
                    w_dat = asc.IndexOf(w_ascii);
                    // The writer is closed before an unknown input character is reported, so the
                    // partly written file is released.
                    if (w_dat == -1)
                    {
                        w.Close();
                        throw (new errCode93BadChar(w_ascii));
                    }
                    WriteSvgPattern(w, this.ptn[w_dat], ref nextX, loopWord > 0);
                } //END ONE MOJI

                // Chained check characters as in the other workers; they are written as bar
                // patterns only, with no text.
                CheckDigit cd = new CheckDigit();
                string checkdigit = cd.GetModulus47(code, 15).ToString();
                if (asc.IndexOf(checkdigit) == -1)
                {
                    throw (new errCode93BadChar(checkdigit));
                }
                WriteSvgPattern(w, this.ptn[asc.IndexOf(checkdigit)], ref nextX, loopWord > 0);

                CheckDigit cd2 = new CheckDigit();
                string checkdigit2 = cd2.GetModulus47(code + checkdigit, 20).ToString();
                if (asc.IndexOf(checkdigit2) == -1)
                {
                    throw (new errCode93BadChar(checkdigit2));
                }
                WriteSvgPattern(w, this.ptn[asc.IndexOf(checkdigit2)], ref nextX, loopWord > 0);
                // The stop pattern ends the bars; nextX is then the full symbol width in px.
                WriteSvgPattern(w, ptnStop, ref nextX, loopWord > 0);

                //テキスト分割指定のみ
                if (loopWord > 0 && pTw && pKintou)
                {
                    float cWidth =
                        (float)((nextX
                        - pFont.SizeInPoints / 72 * 96 //<- これでmm単位の戻り値になるところを、pxに補正している
                        - 3.78f) //<- 文字のすれすれを避けるためのセーフティマージン 1mm=3.78px
                        / Math.Max(code.Length - 1, 1));

                    // With nextX 328 px, a 9 pt font (12 px) and five characters, cWidth = (328 -
                    // 12 - 3.78)/4 ≈ 78.06 px.
                    for (int ii = asc_start; ii < asc_stop; ii++)
                    {
                        //SVGテキストかく
                        w.WriteStartElement("text");
                        w.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(svgY) + "mm");
                        // The 1.89 px offset is half of the 3.78 px margin, which centres the
                        // margin between the two ends.
                        w.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString((double)pX / 25.4d * 96d + (ii - asc_start) * cWidth + 1.89f) + "px");
                        w.WriteAttributeString(PmSvgAttr.FontName.Name, pFont.FontFamily.GetName(1033));
                        w.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(pFont.Size) + "pt");
                        if (pFont.Bold)
                        {
                            w.WriteAttributeString(PmSvgAttr.Color.Name, "black");
                            w.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
                        }
                        else
                        {
                            w.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
                        }
                        if (pFont.Italic)
                        {
                            w.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
                        }
                        if (pFont.Strikeout)
                        {
                            if (pFont.Underline)
                            {
                                w.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
                            }
                            else
                            {
                                w.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
                            }
                        }
                        else
                        {
                            if (pFont.Underline)
                            {
                                w.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
                            }
                        }
                        w.WriteString(code.Substring(ii, 1));
                        w.WriteEndElement();
                    }
                }


                if (loopWord == 0)
                {
                    // pWidth in mm is converted to px and divided by the module count. 50 mm ≈
                    // 188.98 px over 46 modules gives (int)4.1 = 4, and 0 becomes 1.
                    pMinLineWidth = (int)((double)pWidth / 25.4d * 96d / nextX);
                    if (pMinLineWidth == 0) pMinLineWidth = 1;
                }



            } //END ONE LOOP

            // Only cm.Seihin is checked here; SAMPLE is written in red near the top-left.
            if (cm.Seihin == false)
            {
                System.Drawing.Font _font = new Font("Times New Roman", 9f);

                w.WriteStartElement("text");
                w.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(pY + 5f) + "px");
                w.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX) + "px");
                w.WriteAttributeString(PmSvgAttr.FontName.Name, _font.FontFamily.GetName(1033));
                w.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(_font.Size) + "pt");
                w.WriteAttributeString(PmSvgAttr.PaintColor.Name, "RED");
                w.WriteString("SAMPLE");
                w.WriteEndElement();
            }



            // Closes the svg root and the document, then flushes and closes the file.
            w.WriteEndElement();
            w.WriteEndDocument();
            w.Flush();
            w.Close();
        }

        /// <summary>
        /// Advances nextX by each digit times pMinLineWidth. When write is set, each even (bar)
        /// element is written as vertical lines from pY to pY + pHeight mm.
        /// </summary>
        private void WriteSvgPattern(XmlTextWriter w, string pattern, ref float nextX, bool write)
        {
            for (int i = 0; i < pattern.Length; i++)
            {
                float ew = int.Parse(pattern.Substring(i, 1)) * pMinLineWidth;
                if (write && i % 2 == 0)
                {
                    // One line is written per whole pixel of element width.
                    for (int j = 0; j < ew; j++)
                    {
                        w.WriteStartElement("line");
                        // The x is pX converted to px plus nextX plus j, so a bar element 8 px
                        // wide produces lines at offsets 0 through 7.
                        w.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString((double)pX / 25.4d * 96d + nextX + j) + "px");
                        w.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
                        w.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString((double)pX / 25.4d * 96d + nextX + j) + "px");
                        w.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight) + "mm");
                        w.WriteAttributeString(PmSvgAttr.Color.Name, "black");
                        w.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
                        w.WriteEndElement();
                    }
                }
                nextX += ew;
            }
        }






        #endregion

    }
}
