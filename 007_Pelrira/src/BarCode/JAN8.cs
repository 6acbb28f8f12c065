/*
 * Renders an eight-digit JAN code as bars, either onto a caller-supplied Graphics or onto a canvas
 * that is then saved as an image file, and can also write the code as an SVG document. Each public
 * entry (Draw, DrawDelicate, DrawDirect, WriteSVG) copies its arguments into the shared p-prefixed
 * fields and calls its private worker. The worker validates the digits, checks or appends the
 * eighth digit, and walks the left guard, left data, centre guard, right data and right guard one
 * module at a time. Draw stretches a fixed-width metafile into the requested box, and DrawDelicate
 * uses a caller-given module width. DrawDirect and the SVG writer first make a measuring pass,
 * then pick an integer module width that fits the requested width. The image paths clone cm before
 * the call and put the clone back afterwards, so the 600 dpi fallback for a zero dpi does not
 * persist.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Xml;
using System.IO;

namespace Pelrira.BarCode
{
    /// <summary>
    /// JANコード（8桁）を表示するクラス
    /// </summary>
    internal class JAN8 : IBarCode
    {
        /// <summary>
        /// Target surface given to the Graphics constructor. The image paths swap in a canvas
        /// graphics and put this object back before returning. It stays null after the image
        /// constructor.
        /// </summary>
        private System.Drawing.Graphics pG;
        /// <summary>
        /// Drawing origin of the current call. The image paths reset it to 0, 0 because they draw
        /// on a fresh canvas. DrawDirect's screen path stores it after cm.ToPixel.
        /// </summary>
        private float pX;
        private float pY;
        /// <summary>
        /// Bar height of the current call. It is passed by ref to cm.GetParaBarcodeOffice and
        /// cm.GetCanvasAndGraphics, so either call can overwrite it before the bars are drawn.
        /// </summary>
        private float pHeight;
        /// <summary>
        /// Requested overall width. Draw stretches its metafile to it, DrawDirect divides it to
        /// pick the module width, and WriteSVG holds it in millimetres.
        /// </summary>
        private float pWidth;
        /// <summary>
        /// Set through RotateAngle and handed to cm.Rotate by each bitmap worker; the SVG writer
        /// does not read it.
        /// </summary>
        private float pAngle;
        /// <summary>
        /// pWriteSVG appends .svg to this path when it ends in neither .svg nor .svgz.
        /// </summary>
        private string pFilePath; // SVGファイルの出力先

        // 文字、バー幅微調整のメンバ
        private bool pKintou = false;
        /// <summary>
        /// Module width for DrawDelicate. DrawDirect starts it at 1 and WriteSVG at 2; both replace
        /// it after their measuring pass with a truncated integer fit that is never below 1.
        /// </summary>
        private float pMinLineWidth = 2f; // 2014/05/23 SVG用に1.40000000596046 --> 2f 変更
        /// <summary>
        /// Added to every black module width in DrawDelicate and DrawDirect. DrawDirect also
        /// subtracts it once per counted black module before fitting the width, and a negative
        /// value narrows the bars.
        /// </summary>
        private int pKuroBarChousei = 0;
        /// <summary>
        /// Added to every white module width in DrawDelicate and DrawDirect. DrawDirect also
        /// subtracts it once per counted white module before fitting the width.
        /// </summary>
        private int pShiroBarChousei = 0;
        /// <summary>
        /// Raw code text from the last public call. The bitmap workers encode the string
        /// cm.GetParaBarcodeOffice returns for it, while the SVG writer validates this text itself.
        /// </summary>
        private string pCode = "";
        /// <summary>
        /// Whether digits are drawn with the bars; it defaults to true.
        /// </summary>
        private bool pTw = true;

        /// <summary>
        /// Output path set by the image constructor. A non-null path argument to a draw method
        /// overrides it for that call only, and when both are null the bars go to pG.
        /// </summary>
        private string _imgFilePath;
        private ImageFormat _imgFormat;
        /// <summary>
        /// Unit in which Draw and DrawDirect read width and height when they build the canvas.
        /// DrawDelicate converts its height from this unit with cm.ToPixel.
        /// </summary>
        private GraphicsUnit _unit;
        /// <summary>
        /// Factor applied by ScaleTransform after the cm.Rotate matrix is installed; 1 leaves sizes
        /// unchanged.
        /// </summary>
        private float _scale = 1f;

        // 2014/09/02　追加 CM設定機能
        private Common cm = new Common();

        /// <summary>
        /// Digit font. It is passed by ref to cm.GetParaBarcodeOffice, which can replace it, and
        /// its size also feeds the text spacing.
        /// </summary>
        private Font pFont = new Font("ＭＳ ゴシック", 9F);
        /// <summary>
        /// Effective output path of the current call, resolved by each public draw method before
        /// its worker runs. The workers test it to choose between drawing on pG and saving a file.
        /// </summary>
        private string pImgFilePath = null;

        /// <summary>
        /// 指定されたGraphicsに対してバーコードを作成します。
        /// </summary>
        /// <param name="g">Graphics</param>
        public JAN8(System.Drawing.Graphics g)
        {
            // Only this constructor sets pG; cm.dpi is left as the new Common leaves it.
            this.pG = g;
            this.cm = new Common();
            this._imgFilePath = null;
            // PNG and pixel units are the defaults, used only if a path is later given to a draw
            // call.
            this._imgFormat = ImageFormat.Png;
            this._unit = GraphicsUnit.Pixel;
        }

        /// <summary>
        /// 画像として保存します
        /// </summary>
        /// <param name="imgFilePath">ファイルを出力するパス</param>
        /// <param name="imgFormat">ファイルフォーマット</param>
        public JAN8(string imgFilePath, ImageFormat imgFormat)
        {
            // No Graphics is supplied here, so pG stays null and drawing has to go through the
            // image path.
            this.cm = new Common();

            // 600 dpi becomes the canvas resolution, and ImgDpi can change it later.
            this.cm.dpi = 600f;

            // Every draw call on this instance saves to this path unless the call passes its own.
            this._imgFilePath = imgFilePath;
            this._imgFormat = imgFormat;
            this._unit = GraphicsUnit.Pixel;
        }

        /// <summary>
        /// バーコードの下の数字を出力するかどうかを表します。
        /// </summary>
        /// <param name="value">true:表示する(default),false:表示しない</param>
        public bool TextWrite
        {
            // Read by each worker before it writes digit text; when false, only bars and the
            // SAMPLE or OLD LICENSE marks are drawn.
            get { return pTw; }
            set { pTw = value; }
        }

        /// <summary>
        /// このプロパティが T:trueが設定されている場合、
        /// 文字が全幅に均等に表示される
        /// </summary>
        public bool TextKintou
        {
            // When true, the eight digits are spread evenly over the full drawn width instead of
            // being placed per data character, and buttomKintou becomes 0, so the guard bars end
            // level with the data bars.
            get { return pKintou; }
            set { pKintou = value; }
        }


        /// <summary>
        /// 文字列に使用するフォントを設定します。
        /// </summary>
        public Font TextFont
        {
            // cm.GetParaBarcodeOffice receives this font by ref, so after a draw call the value
            // read back here may differ from the one set.
            get { return pFont; }
            set { pFont = value; }
        }

        /// <summary>
        /// バーコードを指定した角度、右回りに回転します
        /// </summary>
        public float RotateAngle
        {
            get { return pAngle; }
            set { pAngle = value; }
        }

        /// <summary>
        /// Internal scale factor read by the bitmap workers; see _scale.
        /// </summary>
        internal float DrawScale
        {
            get { return _scale; }
            set { _scale = value; }
        }

        /// <summary>
        /// 黒バーの幅を調整します。
        /// </summary>
        public int KuroBarChousei
        {
            // Only DrawDelicate and DrawDirect read this value; Draw and WriteSVG ignore it.
            get { return pKuroBarChousei; }
            set { pKuroBarChousei = value; }
        }

        /// <summary>
        /// 白バーの幅を調整します。
        /// </summary>
        public int ShiroBarChousei
        {
            // Only DrawDelicate and DrawDirect read this value; Draw and WriteSVG ignore it.
            get { return pShiroBarChousei; }
            set { pShiroBarChousei = value; }
        }

        /// <summary>
        /// 画像として保存する時の　指定した長さの単位を指定
        /// 初期値はGraphicsUnit.Pixelと等しいです。
        /// </summary>
        public GraphicsUnit ImgDrawUnit
        {
            // Draw and DrawDirect pass this unit with width and height when they build the canvas,
            // and DrawDelicate converts its height with it. It has no effect when drawing to pG.
            get { return _unit; }
            set { _unit = value; }
        }

        /// <summary>
        /// 画像として保存する時に、dpiを指定します
        /// 初期値は600dpi
        /// </summary>
        public float ImgDpi
        {
            // Reads and writes cm.dpi directly. The image calls restore a clone of cm afterwards,
            // so a zero value is replaced by 600 only for the duration of one call.
            get { return cm.dpi; }
            set { cm.dpi = value; }
        }


        /// <summary>
        /// JANコード（8桁）を表示する。チェック文字がない場合（7桁）、自動付加して印刷を行う<br></br>
        /// 外部コントロールを使用せず、直接バーコードを印字したい場合に使用します<br></br>
        /// </summary>
        /// <param name="code">JANコード　7桁または8桁</param>
        /// <param name="x">X座標</param>
        /// <param name="y">Y座標</param>
        /// <param name="width">指定された幅</param>
        /// <param name="height">指定された高さ</param>
        public void Draw(string code, float x, float y, float width, float height)
        {
            // Forwards with a null path, so the constructor's path, if any, decides whether a file
            // is written.
            Draw(code, x, y, width, height, (System.String)null);
        }
        /// <summary>
        /// JANコード（8桁）を表示する。チェック文字がない場合（7桁）、自動付加して印刷を行う<br></br>
        /// 外部コントロールを使用せず、直接バーコードを印字したい場合に使用します<br></br>
        /// </summary>
        /// <param name="code">JANコード　7桁または8桁</param>
        /// <param name="x">X座標</param>
        /// <param name="y">Y座標</param>
        /// <param name="width">指定された幅</param>
        /// <param name="height">指定された高さ</param>
        /// <param name="imgFilePath">画像の保存先（nullの場合はコンストラクタの指定）</param>
        public void Draw(string code, float x, float y, float width, float height, String imgFilePath)
        {
            // The arguments go into fields because pDraw takes no parameters and reads everything
            // from them.
            pX = x;
            pY = y;
            pCode = code;

            pWidth = width; pHeight = height;
      
            // The path is resolved before the dpi and origin handling below, since both depend on
            // whether a file will be written.
            pImgFilePath = _imgFilePath;
            if (imgFilePath != null)
            {
                pImgFilePath = imgFilePath;
            }
            Common backup = null;

            if (pImgFilePath != null)
            {
                // cm is cloned before the dpi default is applied, and the clone is put back after
                // pDraw returns normally.
                backup = cm.Clone();

                if (cm.dpi == 0)
                {
                    cm.dpi = 600f;
                }

                // On the image path the bars go onto a fresh canvas, so the caller's x and y are
                // dropped and drawing starts at its corner.
                pX = 0;
                pY = 0;
            }

            pDraw();

            if (pImgFilePath != null)
            {
                this.cm = backup;
            }
        }

        /// <summary>
        /// Draws the code as a 67-module pattern on a metafile whose module is 4 units wide, then
        /// stretches that metafile into pWidth by pHeight on pG and places the digits using the
        /// stretch ratio. It throws before drawing when cm.flgDateOut or cm.flgStopLicense is set.
        /// It throws errJAN8BadChar, errJAN8CheckDigit or errJAN8BadLen for bad input.
        /// </summary>
        private void pDraw()
        {
            // CMの試用期間を確認
            if (cm.flgDateOut)
            {
                throw new Exception("試用期間が終了しています。");
            }

            // CMライセンスが停止になっているか確認
            if (cm.flgStopLicense)
            {
                throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
            }

            // The string to encode comes from cm.GetParaBarcodeOffice, not from pCode directly;
            // pFont and pHeight are passed by ref and may be replaced.
            string strOffice = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);

            Bitmap oldBitmap = null;
            Graphics oldG = null;
            // 画像に保存する場合
            if (pImgFilePath != null)
            {
                // The caller's Graphics is kept in oldG so it can be put back after the file is
                // saved. pWidth and pHeight go by ref, so the canvas call can rewrite the size
                // used below.
                oldG = pG;
                pG = cm.GetCanvasAndGraphics(ref pWidth, ref pHeight, this._unit, cm.dpi, pTw, pFont, _imgFormat, ref oldBitmap);
            }

            // 2014/09/02追加　数字ではない場合は中止
            if (!cm.IsNumeric(strOffice))
            {
                throw new errJAN8BadChar();
            }

            // 2014/09/02追加　チェックデジット計算
            CheckDigit cdg = new CheckDigit();

            // A full eight-digit string must already end in the digit cdg.Modulus10W3 returns for
            // its first seven. A seven-digit string gets that digit appended, so strOffice is
            // eight characters from here on. Any other length throws errJAN8BadLen.
            if (strOffice.Length == 8)
            {
                // 引数（コード）のチェックデジットとチェックデジットクラスで算出したものが異なる場合
                if (strOffice.Substring(7, 1) != cdg.Modulus10W3(strOffice.Substring(0, 7)))
                {
                    throw new errJAN8CheckDigit();
                }

            }
            else if (strOffice.Length == 7)
            {
                // チェックデジット付加
                strOffice += cdg.Modulus10W3(strOffice.Substring(0, 7));

            }
            else
            {
                // 7桁、8桁以外で入力されている場合
                throw new errJAN8BadLen();
            }

            // 座標系を退避
            Matrix backupMatrix = pG.Transform;

            // 座標系回転
            Matrix r = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
            // cm.Rotate receives the origin already multiplied by _scale because ScaleTransform
            // below prepends its scale by default: points are scaled first and then go through
            // this matrix.
            pG.Transform = r;
            r.Dispose();

            pG.ScaleTransform(_scale, _scale);

            // The first four digits are read against shtA and the last four against shtB; each
            // table entry is read as seven bits from 0x40 downward, one bit per module.
            string sht1 = strOffice.Substring(0, 4);
            string sht2 = strOffice.Substring(4, 4);

            int[] shtA = new int[] { 0x0D, 0x19, 0x13, 0x3D, 0x23, 0x31, 0x2F, 0x3B, 0x37, 0x0B };
            int[] shtB = new int[] { 0x72, 0x66, 0x6C, 0x42, 0x5C, 0x4E, 0x50, 0x44, 0x48, 0x74 };

            // Width holds the bar height for the pixel-based metafile. pHeight goes through
            // cm.ToCm under the caller's page unit, then through cm.CmTo while PageUnit is Pixel.
            float cmWidth = cm.ToCm(pG, pHeight); // 高さcm
            GraphicsUnit backupUnit = pG.PageUnit;

            pG.PageUnit = GraphicsUnit.Pixel;
            float Width = cm.CmTo(pG, cmWidth);
            // The caller's page unit is restored at once because DrawImage and the text below
            // position things in that unit.
            pG.PageUnit = backupUnit;

            // Each module is minWidth[0] = 4 units wide. The counting loops below add 3 + 4 * 7 +
            // 5 + 4 * 7 + 3 = 67 modules, so maxWidth ends at 268 before any drawing.
            float[] minWidth = new float[] { 4, 10 };
            float maxWidth = 0;
            // 描画前に全体の幅を取得しておく 
            for (int i = 0; i < 3; i++)
            {
                maxWidth += minWidth[0];
            }
            for (int idx = 0; idx < sht1.Length; idx++)
            {
                for (int i = 0; i < 7; i++)
                {
                    maxWidth += minWidth[0];
                }
            }
            for (int i = 0; i < 5; i++)
            {
                maxWidth += minWidth[0];
            }
            for (int idx = 0; idx < sht2.Length; idx++)
            {
                for (int i = 0; i < 7; i++)
                {
                    maxWidth += minWidth[0];
                }
            }
            for (int i = 0; i < 3; i++)
            {
                maxWidth += minWidth[0];
            }

            backupUnit = pG.PageUnit;

            pG.PageUnit = GraphicsUnit.Pixel;
            float buttomKintou;

            // Without full-width text, the guard bars reach below the data bars by the cm.CmTo
            // length of 0.2 taken in pixel units; with TextKintou they end level.
            if (pKintou == false)
            {
                // 0.2cm
                buttomKintou = cm.CmTo(pG, 0.2f);
            }
            else
            {
                buttomKintou = 0;
            }

            float[] markPoint = new float[4];
            // The metafile is recorded against pG's device context. The HDC is released right
            // after, because pG cannot be drawn on while its HDC is held.
            IntPtr hdc = pG.GetHdc();
            // The frame is maxWidth (268) wide and as tall as the guard bars, so every bar drawn
            // below fits inside it.
            Image imgMeta = new Metafile(new System.IO.MemoryStream(), hdc, new RectangleF(0, 0, maxWidth, (int)(Width + buttomKintou)), MetafileFrameUnit.Pixel);
            pG.ReleaseHdc(hdc);

            // gm draws in pixels, so one module is exactly 4 units of the 268-unit frame.
            Graphics gm = Graphics.FromImage(imgMeta);
            gm.PageUnit = GraphicsUnit.Pixel;
            pG.PageUnit = backupUnit;
            // maxWidth is reset and reused as the pen position; after the right guard it is back
            // at 268.
            maxWidth = 0;

            // 文字を出力する場合は、黒バーの下の座標を保持する
            float[] strWidth = new float[strOffice.Length + 1];
            int idx2 = 0;

            // 左ガード
            for (int i = 0; i < 3; i++)
            {
                // Guard modules alternate black, white, black. Only even positions are filled, and
                // they use the guard height.
                if (i % 2 == 0)
                {
                    gm.FillRectangle(System.Drawing.Brushes.Black, new RectangleF(maxWidth, 0, minWidth[0], Width + buttomKintou));					// 縦線
                }
                maxWidth += minWidth[0];
            }

            // データコード左サイド
            markPoint[0] = maxWidth;
            // markPoint holds the pen position at the start and end of each data half: 12, 124,
            // 144 and 256 with 4-unit modules. The digits are placed from these after the metafile
            // is stretched.
            for (int idx = 0; idx < sht1.Length; idx++)
            {
                if (pTw && !pKintou)
                {
                    // 文字はメタファイル上では出力位置の調整はできないため、座標出力しておく
                    strWidth[idx2++] = maxWidth;
                }

                // Set bits are gathered into runs in dot and each run is filled as one rectangle.
                // For example, a pattern of 0x0C advances 3 modules, collects 2 set bits, fills 8
                // units at the first clear bit and steps 3 modules, then steps 1 more, so each
                // digit covers 7 modules.
                int getBit = int.Parse(sht1.Substring(idx, 1));
                int bitWrite = 0x40;
                int dot = 0;
                for (int i = 0; i < 7; i++)
                {
                    if ((shtA[getBit] & (bitWrite >> i)) != 0)
                    {
                        dot++;
                    }
                    else if (dot != 0)
                    {
                        gm.FillRectangle(Brushes.Black, new RectangleF(maxWidth, 0, minWidth[0] * dot, Width));
                        maxWidth += (minWidth[0] * dot) + minWidth[0];
                        dot = 0;
                    }
                    else
                    {
                        maxWidth += minWidth[0];
                    }
                }

                // A run that reaches the seventh module is flushed here without a trailing space,
                // because no clear bit follows it inside the digit.
                if (dot != 0)
                {
                    gm.FillRectangle(Brushes.Black, new RectangleF(maxWidth, 0, minWidth[0] * dot, Width));
                    maxWidth += (minWidth[0] * dot);
                }
            }
            markPoint[1] = maxWidth;

            // センターコード
            for (int i = 0; i < 5; i++)
            {
                // The centre guard fills only its odd positions of five: white, black, white,
                // black, white.
                if ((i % 2) != 0)
                {
                    gm.FillRectangle(System.Drawing.Brushes.Black, new RectangleF(maxWidth, 0, minWidth[0], Width + buttomKintou));					// 縦線
                }
                maxWidth += minWidth[0];
            }

            // データコード右サイド
            markPoint[2] = maxWidth;
            // The right half repeats the run logic with shtB, so the pen advances another 28
            // modules.
            for (int j = 0; j < sht2.Length; j++)
            {
                if (pTw && !pKintou)
                {
                    // 文字はメタファイル上では出力位置の調整はできないため、座標出力しておく
                    strWidth[idx2++] = maxWidth;
                }

                int getBit = int.Parse(sht2.Substring(j, 1));
                int bitWrite = 0x40;
                int dot = 0;
                for (int j2 = 0; j2 < 7; j2++)
                {
                    if ((shtB[getBit] & (bitWrite >> j2)) != 0)
                    {
                        dot++;
                    }
                    else if (dot != 0)
                    {
                        gm.FillRectangle(Brushes.Black, new RectangleF(maxWidth, 0, minWidth[0] * dot, Width));
                        maxWidth += (minWidth[0] * dot) + minWidth[0];
                        dot = 0;
                    }
                    else
                    {
                        maxWidth += minWidth[0];
                    }
                }

                if (dot != 0)
                {
                    gm.FillRectangle(Brushes.Black, new RectangleF(maxWidth, 0, minWidth[0] * dot, Width));
                    maxWidth += (minWidth[0] * dot);
                }
            }
            markPoint[3] = maxWidth;

            // 右終了
            for (int i = 0; i < 3; i++)
            {
                // The right guard mirrors the left: black, white, black, with the guard height.
                if ((i % 2) == 0)
                {
                    gm.FillRectangle(System.Drawing.Brushes.Black, new RectangleF(maxWidth, 0, minWidth[0], Width + buttomKintou));					// 縦線
                }
                maxWidth += minWidth[0];
            }

            if (pKintou == false)
            {
                // 0.2cm
                buttomKintou = cm.CmTo(pG, 0.2f);
            }
            else
            {
                buttomKintou = 0;
            }

            // gm is disposed before DrawImage so the metafile recording is complete when it is
            // played back.
            gm.Dispose();
            // The 268-unit metafile is stretched to exactly pWidth by pHeight, so Draw fits any
            // requested width regardless of module size.
            pG.DrawImage(imgMeta, pX, pY, pWidth, pHeight);
            imgMeta.Dispose();
            gm = null;
            imgMeta = null;

            // 文字位置はメタファイルの幅と描画幅の比率で補正する
            int hight = System.Convert.ToInt32(pHeight);
            if (pTw == true)
            {
                if (pKintou == false)
                {
                    // ガード線に近づける処理
                    // 左ガード線とコード間を縮める
                    markPoint[0] = markPoint[0] - 0;
                    // 中央ガード線とコード間を縮める
                    markPoint[1] = markPoint[1] + 3;
                    markPoint[2] = markPoint[2] - 3;
                    // 右ガード線とコード間を縮める
                    markPoint[3] = markPoint[3] - 2;

                    // delt is the output width of the adjusted left half, less one font size and
                    // the cm.CmTo length of 0.1. Each of the four digits steps delt / 2.9 from the
                    // half's start. For example, with pWidth 536 the ratio pWidth / maxWidth is 2,
                    // and the adjusted half of 127 - 12 = 115 units becomes 230 before the
                    // subtractions.
                    float delt = ((markPoint[1] - markPoint[0]) * (pWidth / maxWidth)) - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f);
                    for (int idx = 0; idx < 4; idx++)
                    {
                        pG.DrawString(strOffice.Substring(idx, 1), pFont, Brushes.Black,
                            pX + (markPoint[0] * (pWidth / maxWidth)) + (delt / 2.9F * idx), pY + ((hight - cm.CmTo(pG, 0.21f)) + 0) * pHeight / hight);
                    }
                    // The right half uses the same spacing rule between the adjusted markPoint[2]
                    // and markPoint[3], that is 141 to 254 in metafile units.
                    delt = ((markPoint[3] - markPoint[2]) * (pWidth / maxWidth)) - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f);
                    for (int idx = 0; idx < 4; idx++)
                    {
                        pG.DrawString(strOffice.Substring(idx + 4, 1), pFont, Brushes.Black,
                            pX + (markPoint[2] * (pWidth / maxWidth)) + ((delt / 2.9F) * idx), pY + ((hight - cm.CmTo(pG, 0.21f)) * pHeight / hight));
                    }
                }
                else
                {
                    // Full-width text spreads all eight digits over pWidth with seven equal gaps
                    // of (pWidth - font size - cm.CmTo(0.1)) / 7, starting the cm.CmTo length of
                    // 0.05 in. The y works out to pY + pHeight plus a small scaled offset, just
                    // below the bars.
                    float delt = ((pWidth - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (strOffice.Length - 1));
                    for (int idx = 0; idx < strOffice.Length; idx++)
                    {
                        pG.DrawString(strOffice.Substring(idx, 1), pFont, Brushes.Black,
                            pX + (idx * delt) + cm.CmTo(pG, 0.05f), pY + ((hight + cm.CmTo(pG, 0.01f)) * pHeight / hight));
                    }
                }
            }

            ///// 2014/09/02　追加　バージョン指定ライセンス確認
            if (cm.oldLicense)
            {
                // cm.oldLicense takes priority: it writes OLD LICENSE in red 14 points above the
                // bottom-left corner, and then the SAMPLE check is skipped.
                pG.DrawString("OLD LICENSE", new Font("Times New Roman", 12F, FontStyle.Bold), Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14f));
            }
            else
            {
                // CMの製品版確認
                if (!cm.Seihin)
                {
                    pG.DrawString("SAMPLE", new Font("Times New Roman", 12F, FontStyle.Bold), Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14f));
                }
            }

            // 座標系
            pG.Transform = backupMatrix;

            if (pImgFilePath != null)
            {
                // The whole canvas bitmap is saved, then the canvas graphics and bitmap are
                // disposed and the caller's Graphics is restored. The transform was restored first
                // because it was set on the canvas graphics.
                oldBitmap.Save(pImgFilePath, _imgFormat);
                pG.Dispose();
                oldBitmap.Dispose();
                pG = oldG;
            }

        }

        /// <summary>
        /// 指定した最小単位幅でJANコード（8桁）を印字
        /// 外部コントロールを使用せず、直接バーコードを印字したい場合に使用します<br></br>
        /// </summary>
        /// <param name="code">JANコード　7桁または8桁</param>
        /// <param name="x">X座標</param>
        /// <param name="y">Y座標</param>
        /// <param name="minLineWidth">最小単位の幅</param>
        /// <param name="height">指定された高さ</param>
        /// <remarks>画像として保存する時に、高さはImgDrawUnitからピクセルに換算します
        /// </remarks>
        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
        {
            // Forwards with a null path, so the constructor's path, if any, decides whether a file
            // is written.
            DrawDelicate(code, x, y, minLineWidth, height, (System.String)null);
        }
        /// <summary>
        /// 指定した最小単位幅でJANコード（8桁）を印字
        /// 外部コントロールを使用せず、直接バーコードを印字したい場合に使用します<br></br>
        /// </summary>
        /// <param name="code">JANコード　7桁または8桁</param>
        /// <param name="x">X座標</param>
        /// <param name="y">Y座標</param>
        /// <param name="minLineWidth">最小単位の幅</param>
        /// <param name="height">指定された高さ</param>
        /// <param name="imgFilePath">画像の保存先（nullの場合はコンストラクタの指定）</param>
        /// <remarks>画像として保存する時に、高さはImgDrawUnitからピクセルに換算します
        /// </remarks>
        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height, String imgFilePath)
        {
            pX = x;
            pY = y;
            pCode = code;
            // The module width comes straight from the caller; no width is taken, and the total
            // width follows as 67 modules plus the adjustments.
            pMinLineWidth = minLineWidth;

            // Height stays in the caller's unit here; on the image path pDrawDelicate converts it
            // from ImgDrawUnit with cm.ToPixel.
            pHeight = height;
            pImgFilePath = _imgFilePath;
            if (imgFilePath != null)
            {
                pImgFilePath = imgFilePath;
            }


            Common backup = null;

            if (pImgFilePath != null)
            {
                // cm is cloned before the dpi default is applied, and the clone is put back after
                // pDrawDelicate returns normally.
                backup = cm.Clone();

                if (cm.dpi == 0)
                {
                    cm.dpi = 600f;
                }

                // On the image path the bars start at the canvas corner, which the final crop
                // depends on.
                pX = 0;
                pY = 0;
            }

            pDrawDelicate();

            if (pImgFilePath != null)
            {
                this.cm = backup;
            }
        }

        /// <summary>
        /// Draws the bars directly on pG, or on a canvas, with module widths taken from
        /// pMinLineWidth plus the black and white adjustments, so the width is not fitted to a box.
        /// Digits are drawn as each data character begins, or spread afterwards when TextKintou is
        /// set. On the image path the canvas is cropped to the drawn width before it is saved.
        /// </summary>
        private void pDrawDelicate()
        {
            // CMの試用期間を確認
            if (cm.flgDateOut)
            {
                throw new Exception("試用期間が終了しています。");
            }

            // CMライセンスが停止になっているか確認
            if (cm.flgStopLicense)
            {
                throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
            }

            // As in pDraw, the encoded string comes from cm.GetParaBarcodeOffice, and pFont and
            // pHeight may be replaced through their refs.
            string strOffice = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);


            Bitmap oldBitmap = null;
            Graphics oldG = null;
            // 画像に保存する場合
            if (pImgFilePath != null)
            {
                oldG = pG;
                // The height is converted from ImgDrawUnit to pixels before the canvas is built.
                // The width passed is a fixed value, and the bitmap is cropped to the drawn width
                // at the end.
                pHeight = cm.ToPixel(this._unit, pHeight);
                pG = cm.GetCanvasAndGraphics(262144F, ref pHeight, GraphicsUnit.Pixel, cm.dpi, pTw, pFont, _imgFormat, ref oldBitmap);
            }

            // 2014/09/02追加　数字ではない場合は中止
            if (!cm.IsNumeric(strOffice))
            {
                throw new errJAN8BadChar();
            }

            // 2014/09/02追加　チェックデジット計算
            CheckDigit cdg = new CheckDigit();

            // Same rule as pDraw: eight digits must carry the digit cdg.Modulus10W3 returns, seven
            // digits get it appended, and any other length throws.
            if (strOffice.Length == 8)
            {
                // 引数（コード）のチェックデジットとチェックデジットクラスで算出したものが異なる場合
                if (strOffice.Substring(7, 1) != cdg.Modulus10W3(strOffice.Substring(0, 7)))
                {
                    throw new errJAN8CheckDigit();
                }

            }
            else if (strOffice.Length == 7)
            {
                // チェックデジット付加
                strOffice += cdg.Modulus10W3(strOffice.Substring(0, 7));

            }
            else
            {
                // 7桁、8桁以外で入力されている場合
                throw new errJAN8BadLen();
            }


            // 座標系を退避
            Matrix backupMatrix = pG.Transform;

            // 座標系回転
            Matrix r = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
            // The origin passed to cm.Rotate is pre-multiplied by _scale because the
            // ScaleTransform that follows is applied to points first.
            pG.Transform = r;
            r.Dispose();

            pG.ScaleTransform(_scale, _scale);


            // The left four digits use shtA and the right four use shtB, each entry read as seven
            // bits from 0x40 down.
            string sht1 = strOffice.Substring(0, 4);
            string sht2 = strOffice.Substring(4, 4);

            int[] shtA = new int[] { 0x0D, 0x19, 0x13, 0x3D, 0x23, 0x31, 0x2F, 0x3B, 0x37, 0x0B };
            int[] shtB = new int[] { 0x72, 0x66, 0x6C, 0x42, 0x5C, 0x4E, 0x50, 0x44, 0x48, 0x74 };


            // バーの作成        
            float barW0 = pMinLineWidth + KuroBarChousei;
            // barW0 and barW2 are one black and one white module. For example, pMinLineWidth 2
            // with KuroBarChousei 1 and ShiroBarChousei -1 gives black modules 3 wide and white
            // modules 1 wide, so a two-module bar followed by a space spans 3 * 2 + 1 = 7.
            float barW1 = (pMinLineWidth * 2.5f) + KuroBarChousei;
            float barW2 = pMinLineWidth + ShiroBarChousei;
            float barW3 = (pMinLineWidth * 2.5f) + ShiroBarChousei;

            // 2015/10/14  偶数/奇数　調整で行幅が均一にならない対策
            if (pMinLineWidth % 2 != 0)
            {
                // For odd module widths the 2.5 factor is replaced by 3; a width of 3 gives 9
                // instead of 7.5.
                barW1 = (pMinLineWidth * 3) + KuroBarChousei;
                barW3 = (pMinLineWidth * 3) + ShiroBarChousei;
            }
            float[] minWidth = new float[] { barW0, barW1, barW2, barW3 };
            // penX starts at pX and is advanced by every module, black or white.
            float penX = pX;

            float buttomKintou;
            // Without full-width text, the guard bars reach below the data bars by the cm.CmTo
            // length of 0.15; with TextKintou they end level.
            if (pKintou == false)
            {
                // 0.15cm
                buttomKintou = cm.CmTo(pG, 0.15f);
            }
            else
            {
                buttomKintou = 0;
            }

            // スタートコード サイド線
            for (int i = 0; i < 3; i++)
            {
                // Guard modules use minWidth[0] for black and minWidth[2] for white; even
                // positions are black and are drawn with the guard height.
                int NarrowBar = 0;
                int WideBar = 2;

                if (i % 2 == 0)
                {
                    pG.FillRectangle(Brushes.Black, new RectangleF(penX, pY, minWidth[NarrowBar], pHeight + buttomKintou));					// 縦線
                }

                if (i % 2 == 0)
                {
                    penX += minWidth[NarrowBar];
                }
                else
                {
                    penX += minWidth[WideBar];
                }
            }

            // データコード左サイド
            for (int idx = 0; idx < sht1.Length; idx++)
            {
                // Each left digit is drawn at the pen position where its pattern starts, the
                // cm.CmTo length of 0.01 below the bars.
                if (pTw && !pKintou)
                {
                    // ちいさな文字
                    pG.DrawString(sht1.Substring(idx, 1), pFont, Brushes.Black, penX, pY + pHeight + cm.CmTo(pG, 0.01f));
                }

                // Runs of set bits are filled as one rectangle dot black modules wide. A clear bit
                // after a run adds the run plus one white module, a lone clear bit adds one white
                // module, and a run that reaches the seventh bit is flushed after the loop.
                int getBit = int.Parse(sht1.Substring(idx, 1));
                int bitWrite = 0x40;
                int dot = 0;
                for (int i = 0; i < 7; i++)
                {
                    if ((shtA[getBit] & (bitWrite >> i)) != 0)
                    {
                        dot++;
                    }
                    else if (dot != 0)
                    {
                        pG.FillRectangle(Brushes.Black, new RectangleF(penX, pY, minWidth[0] * dot, pHeight));
                        penX += (minWidth[0] * dot) + minWidth[2];
                        dot = 0;
                    }
                    else
                    {
                        penX += minWidth[2];
                    }
                }

                if (dot != 0)
                {
                    pG.FillRectangle(Brushes.Black, new RectangleF(penX, pY, minWidth[0] * dot, pHeight));
                    penX += (minWidth[0] * dot);
                }
            }
            // センターコード
            for (int i = 0; i < 5; i++)
            {
                int NarrowBar = 0;
                int WideBar = 2;

                // The centre guard fills only odd positions: black modules use minWidth[0] and
                // white ones minWidth[2].
                if ((i % 2) != 0)
                {
                    pG.FillRectangle(System.Drawing.Brushes.Black, new RectangleF(penX, pY, minWidth[NarrowBar], pHeight + buttomKintou));					// 縦線
                }

                if (i % 2 != 0)
                {
                    penX += minWidth[NarrowBar];
                }
                else
                {
                    penX += minWidth[WideBar];
                }

            }
            // データコード右サイド
            for (int idx = 0; idx < sht2.Length; idx++)
            {
                // Right digits are drawn at the start of each pattern, the same way as the left
                // ones.
                if (pTw && !pKintou)
                {
                    // ちいさな文字
                    pG.DrawString(sht2.Substring(idx, 1), pFont, Brushes.Black, penX, pY + pHeight + cm.CmTo(pG, 0.01f));
                }

                // Same run logic as the left half, reading shtB.
                int getBit = int.Parse(sht2.Substring(idx, 1));
                int bitWrite = 0x40;
                int dot = 0;
                for (int i = 0; i < 7; i++)
                {
                    if ((shtB[getBit] & (bitWrite >> i)) != 0)
                    {
                        dot++;
                    }
                    else if (dot != 0)
                    {
                        pG.FillRectangle(Brushes.Black, new RectangleF(penX, pY, minWidth[0] * dot, pHeight));
                        penX += (minWidth[0] * dot) + minWidth[2];
                        dot = 0;
                    }
                    else
                    {
                        penX += minWidth[2];
                    }
                }

                if (dot != 0)
                {
                    pG.FillRectangle(Brushes.Black, new RectangleF(penX, pY, minWidth[0] * dot, pHeight));
                    penX += (minWidth[0] * dot);
                }
            }

            // 右終了
            for (int i = 0; i < 3; i++)
            {
                int NarrowBar = 0;
                int WideBar = 2;

                // The right guard mirrors the left: black, white, black, with black modules using
                // the guard height.
                if (i % 2 == 0)
                {
                    pG.FillRectangle(System.Drawing.Brushes.Black, new RectangleF(penX, pY, minWidth[NarrowBar], pHeight + buttomKintou));					// 縦線
                }

                if (i % 2 == 0)
                {
                    penX += minWidth[NarrowBar];
                }
                else
                {
                    penX += minWidth[WideBar];
                }
            }

            // 均等割付の文字表示用処理
            if (pTw && pKintou)
            {
                // Full-width text spreads eight digits over the drawn width penX - pX, less one
                // font size and the cm.CmTo length of 0.1, with seven equal gaps.
                float width1 = (penX - pX - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (strOffice.Length - 1);
                for (int idx = 0; idx < strOffice.Length; idx++)
                {
                    pG.DrawString(strOffice.Substring(idx, 1), pFont, Brushes.Black,
                        pX + (idx * width1) + cm.CmTo(pG, 0.05f), pY + pHeight + cm.CmTo(pG, 0.01f));
                }
            }

            ///// 2014/09/02　追加　バージョン指定ライセンス確認
            if (cm.oldLicense)
            {
                // cm.oldLicense takes priority over the SAMPLE mark; both are drawn in red 14
                // points above the bottom-left corner.
                pG.DrawString("OLD LICENSE", new Font("Times New Roman", 12F, FontStyle.Bold), Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14f));
            }
            else
            {
                // CMの製品版確認
                if (!cm.Seihin)
                {
                    pG.DrawString("SAMPLE", new Font("Times New Roman", 12F, FontStyle.Bold), Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14f));
                }
            }

            // 座標系
            pG.Transform = backupMatrix;

            // Only the first (int)penX pixel columns are kept. penX started at 0 on this path, so
            // it equals the drawn width; for example, 67 modules of 3 pixels keep 201 columns.
            if (pImgFilePath != null)
            {
                // 描画した幅でビットマップを切取して再作成

                Rectangle rect = new Rectangle(0, 0, (int)(penX), oldBitmap.Height);

                // 切取り
                Bitmap cloneBitmap = oldBitmap.Clone(rect, oldBitmap.PixelFormat);

                cloneBitmap.Save(pImgFilePath, _imgFormat);
                pG.Dispose();
                oldBitmap.Dispose();
                cloneBitmap.Dispose();
                // The caller's Graphics goes back into pG only after the cropped copy is saved and
                // both bitmaps are disposed.
                pG = oldG;
            }

        }

        /// <summary>
        /// 指定した幅に収まる最小単位幅でJANコード（8桁）を印字
        /// 外部コントロールを使用せず、直接バーコードを印字したい場合に使用します<br></br>
        /// </summary>
        /// <param name="code">JANコード　7桁または8桁</param>
        /// <param name="x">X座標</param>
        /// <param name="y">Y座標</param>
        /// <param name="width">指定された幅</param>
        /// <param name="height">指定された高さ</param>
        public void DrawDirect(string code, float x, float y, float width, float height)
        {
            // Forwards with a null path, so the constructor's path, if any, decides whether a file
            // is written.
            this.DrawDirect(code, x, y, width, height, null);
        }
        /// <summary>
        /// 指定した幅に収まる最小単位幅でJANコード（8桁）を印字
        /// 外部コントロールを使用せず、直接バーコードを印字したい場合に使用します<br></br>
        /// </summary>
        /// <param name="code">JANコード　7桁または8桁</param>
        /// <param name="x">X座標</param>
        /// <param name="y">Y座標</param>
        /// <param name="width">指定された幅</param>
        /// <param name="height">指定された高さ</param>
        /// <param name="imgFilePath">画像の保存先（nullの場合はコンストラクタの指定）</param>
        public void DrawDirect(string code, float x, float y, float width, float height, String imgFilePath)
        {
            // Default for the image path, where the caller's page unit is never touched.
            GraphicsUnit backupGraphicsUnit = GraphicsUnit.Pixel;

            // 画像へ保存する場合
            pImgFilePath = _imgFilePath;
            if (imgFilePath != null)
            {
                pImgFilePath = imgFilePath;
            }

            Common backup = null;

            // 画像を作る場合
            if (pImgFilePath != null)
            {
                // cm設定を退避
                backup = cm.Clone();

                if (cm.dpi == 0)
                {
                    cm.dpi = 600f;
                }


                // The image path keeps width and height in ImgDrawUnit for cm.GetCanvasAndGraphics
                // and starts at the canvas corner.
                pX = 0;
                pY = 0;

                pHeight = height;
                pWidth = width;
            }
            else
            {
                // The screen path stores pG's page unit, converts position and size with
                // cm.ToPixel, switches pG to Pixel and restores the stored unit after drawing.
                backupGraphicsUnit = pG.PageUnit;

                // 座標をピクセル単位に修正
                pX = cm.ToPixel(pG, x);
                pY = cm.ToPixel(pG, y);
                pHeight = cm.ToPixel(pG, height);
                pWidth = cm.ToPixel(pG, width);

                // 画面出力なのでGraphicsUnit.Pixelに設定
                pG.PageUnit = GraphicsUnit.Pixel;
            }



            pCode = code;

            // This start value only sets up the measuring pass; pDrawDirect replaces it with the
            // fitted width.
            pMinLineWidth = 1;

            // An empty code draws nothing. The page unit is restored first, so the early return
            // leaves pG as it was.
            if (pCode == "")
            {
                if (pImgFilePath == null)
                {
                    pG.PageUnit = backupGraphicsUnit;
                }
                return;
            }

            // バーコードを出力
            pDrawDirect();

            // 画像に保存した場合
            if (pImgFilePath != null)
            {
                // cm is put back to the clone taken before the dpi default, while the screen path
                // restores the page unit instead.
                this.cm = backup;
            }
            else
            {
                pG.PageUnit = backupGraphicsUnit;
            }

        }
        /// <summary>
        /// Runs the section walk twice. Pass 0 draws nothing and advances penX with one-unit
        /// modules, reaching 67. The module width is then the truncated quotient of the adjusted
        /// requested width by that count. Pass 1 draws with that width at pX + penX, and on the
        /// image path the canvas is rebuilt between the passes at penX times the module width.
        /// </summary>
        private void pDrawDirect()
        {
            // CMの試用期間を確認
            if (cm.flgDateOut)
            {
                throw new Exception("試用期間が終了しています。");
            }

            // CMライセンスが停止になっているか確認
            if (cm.flgStopLicense)
            {
                throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
            }

            // The encoded string comes from cm.GetParaBarcodeOffice, and pFont and pHeight may be
            // replaced through their refs.
            string strOffice = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);

            Bitmap oldBitmap = null;
            Graphics oldG = null;
            // 画像に保存する場合
            if (pImgFilePath != null)
            {
                oldG = pG;
                // The first canvas uses the requested width; pass 0 replaces it once the fitted
                // width is known.
                pG = cm.GetCanvasAndGraphics(ref pWidth, ref pHeight, this._unit, cm.dpi, pTw, pFont, _imgFormat, ref oldBitmap);
            }

            // 2014/09/02追加　数字ではない場合は中止
            if (!cm.IsNumeric(strOffice))
            {
                throw new errJAN8BadChar();
            }

            // 2014/09/02追加　チェックデジット計算
            CheckDigit cdg = new CheckDigit();

            // Same rule as the other workers: eight digits must carry the digit cdg.Modulus10W3
            // returns, seven digits get it appended, and any other length throws.
            if (strOffice.Length == 8)
            {
                // 引数（コード）のチェックデジットとチェックデジットクラスで算出したものが異なる場合
                if (strOffice.Substring(7, 1) != cdg.Modulus10W3(strOffice.Substring(0, 7)))
                {
                    throw new errJAN8CheckDigit();
                }

            }
            else if (strOffice.Length == 7)
            {
                // チェックデジット付加
                strOffice += cdg.Modulus10W3(strOffice.Substring(0, 7));

            }
            else
            {
                // 7桁、8桁以外で入力されている場合
                throw new errJAN8BadLen();
            }

            // 座標系を退避
            Matrix backupMatrix = pG.Transform;

            // 座標系回転
            Matrix r = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
            // The origin passed to cm.Rotate is pre-multiplied by _scale because ScaleTransform is
            // applied to points first.
            pG.Transform = r;
            r.Dispose();

            pG.ScaleTransform(_scale, _scale);


            string sht1 = strOffice.Substring(0, 4);
            string sht2 = strOffice.Substring(4, 4);

            // バーの作成        
            float barW0 = pMinLineWidth + KuroBarChousei;
            float barW1 = (pMinLineWidth * 2.5f) + KuroBarChousei;
            float barW2 = pMinLineWidth + ShiroBarChousei;
            float barW3 = (pMinLineWidth * 2.5f) + ShiroBarChousei;


            // 2015/10/14  偶数/奇数　調整で行幅が均一にならない対策
            if (pMinLineWidth % 2 != 0)
            {
                barW1 = (pMinLineWidth * 3) + KuroBarChousei;
                barW3 = (pMinLineWidth * 3) + ShiroBarChousei;
            }

            float[] minWidth = new float[] { barW0, barW1, barW2, barW3 };
            int[] shtA = new int[] { 0x0D, 0x19, 0x13, 0x3D, 0x23, 0x31, 0x2F, 0x3B, 0x37, 0x0B };
            int[] shtB = new int[] { 0x72, 0x66, 0x6C, 0x42, 0x5C, 0x4E, 0x50, 0x44, 0x48, 0x74 };

            float buttomKintou;
            if (pKintou == false)
            {
                // 0.15cm
                buttomKintou = cm.CmTo(pG, 0.15f);
            }
            else
            {
                buttomKintou = 0;
            }

            float penX;

            // num 0 measures and num 1 draws. The widths are rebuilt at the top of each pass, so
            // the pMinLineWidth set at the end of pass 0 takes effect in pass 1.
            for (int num = 0; num < 2; num++)
            {
                if (num == 0)
                {
                    // 領域最小
                    barW0 = 1;
                    // Pass 0 uses a one-unit module with no adjustments, so penX ends equal to the
                    // module count of 67.
                    barW2 = 1;
                    barW1 = 2.5f;
                    barW3 = 2.5f;

                    // 2015/10/14  偶数/奇数　調整で行幅が均一にならない対策
                    if (pMinLineWidth % 2 != 0)
                    {
                        barW1 = 3;
                        barW3 = 3;
                    }
                }
                else
                {
                    // Pass 1 rebuilds the widths from the fitted pMinLineWidth plus the
                    // adjustments, as DrawDelicate does.
                    barW0 = pMinLineWidth + KuroBarChousei;
                    barW1 = (pMinLineWidth * 2.5f) + KuroBarChousei;
                    barW2 = pMinLineWidth + ShiroBarChousei;
                    barW3 = (pMinLineWidth * 2.5f) + ShiroBarChousei;

                    // 2015/10/14  偶数/奇数　調整で行幅が均一にならない対策
                    if (pMinLineWidth % 2 != 0)
                    {
                        barW1 = (pMinLineWidth * 3) + KuroBarChousei;
                        barW3 = (pMinLineWidth * 3) + ShiroBarChousei;
                    }
                }
                minWidth[0] = barW0;
                minWidth[1] = barW1;
                minWidth[2] = barW2;
                minWidth[3] = barW3;
                // penX is relative to pX here, so one walk serves both measuring and drawing.
                penX = 0f;


                // スタートコード　サイド
                int maxCnt = 0;		// 黒バーの数
                // maxCnt and minCNt tally modules for the black and white adjustments that are
                // subtracted from pWidth in the fit after pass 0.
                int minCNt = 0;		// 白バーの数
                for (int i = 0; i < 3; i++)
                {
                    int NarrowBar = 0;
                    int WideBar = 2;

                    // Drawing happens only in pass 1; pass 0 advances penX and the counters
                    // exactly as pass 1 does.
                    if (num > 0)
                    {

                        if (i % 2 == 0)
                        {
                            pG.FillRectangle(System.Drawing.Brushes.Black, new RectangleF(pX + penX, pY, minWidth[NarrowBar], pHeight + buttomKintou));					// 縦線
                        }
                    }

                    if (i % 2 == 0)
                    {
                        penX += minWidth[NarrowBar];
                        maxCnt++;
                    }
                    else
                    {
                        penX += minWidth[WideBar];
                        minCNt++;
                    }
                }

                // データコード左サイド
                for (int idx = 0; idx < sht1.Length; idx++)
                {
                    if (num > 0)
                    {
                        if (pTw && !pKintou)
                        {
                            // ちいさな文字
                            pG.DrawString(sht1.Substring(idx, 1), pFont, Brushes.Black, pX + penX, pY + pHeight + cm.CmTo(pG, 0.01f));
                        }
                    }

                    // Runs of set bits are filled as one rectangle; clear bits add one white
                    // module each, and a run ending the digit is flushed after the loop.
                    int getBit = int.Parse(sht1.Substring(idx, 1));
                    int bitWrite = 0x40;
                    int dot = 0;
                    for (int i = 0; i < 7; i++)
                    {
                        if ((shtA[getBit] & (bitWrite >> i)) != 0)
                        {
                            dot++;
                        }
                        else if (dot != 0)
                        {
                            if (num > 0)
                            {
                                pG.FillRectangle(Brushes.Black, new RectangleF(pX + penX, pY, minWidth[0] * dot, pHeight));
                            }
                            penX += (minWidth[0] * dot) + minWidth[2];
                            dot = 0;

                            maxCnt += dot;
                            minCNt++;
                        }
                        else
                        {
                            penX += minWidth[2];
                            minCNt++;
                        }
                    }

                    if (dot != 0)
                    {
                        if (num > 0)
                        {
                            pG.FillRectangle(Brushes.Black, new RectangleF(pX + penX, pY, minWidth[0] * dot, pHeight));
                        }
                        penX += (minWidth[0] * dot);
                        maxCnt += dot;
                    }
                }
                // センターコード
                for (int i = 0; i < 5; i++)
                {
                    int NarrowBar = 0;
                    int WideBar = 2;

                    if (num > 0)
                    {
                        if ((i % 2) != 0)
                        {
                            pG.FillRectangle(System.Drawing.Brushes.Black, new RectangleF(pX + penX, pY, minWidth[NarrowBar], pHeight + buttomKintou));					// 縦線
                        }
                    }

                    if (i % 2 != 0)
                    {
                        penX += minWidth[NarrowBar];
                        maxCnt++;
                    }
                    else
                    {
                        penX += minWidth[WideBar];
                        minCNt++;
                    }

                }
                // データコード右サイド
                for (int idx = 0; idx < sht2.Length; idx++)
                {
                    if (num > 0)
                    {
                        if (pTw && !pKintou)
                        {
                            // ちいさな文字
                            pG.DrawString(sht2.Substring(idx, 1), pFont, Brushes.Black, pX + penX, pY + pHeight + cm.CmTo(pG, 0.01f));
                        }
                    }


                    // Same run logic as the left half, reading shtB.
                    int getBit = int.Parse(sht2.Substring(idx, 1));
                    int bitWrite = 0x40;
                    int dot = 0;
                    for (int i = 0; i < 7; i++)
                    {
                        if ((shtB[getBit] & (bitWrite >> i)) != 0)
                        {
                            dot++;
                        }
                        else if (dot != 0)
                        {
                            if (num > 0)
                            {
                                pG.FillRectangle(Brushes.Black, new RectangleF(pX + penX, pY, minWidth[0] * dot, pHeight));
                            }
                            penX += (minWidth[0] * dot) + minWidth[2];
                            dot = 0;
                            maxCnt += dot;
                            minCNt++;
                        }
                        else
                        {
                            penX += minWidth[2];
                            minCNt++;
                        }
                    }

                    if (dot != 0)
                    {
                        if (num > 0)
                        {
                            pG.FillRectangle(Brushes.Black, new RectangleF(pX + penX, pY, minWidth[0] * dot, pHeight));
                        }
                        penX += (minWidth[0] * dot);
                        maxCnt += dot;
                    }
                }

                // 右終了　サイド
                for (int i = 0; i < 3; i++)
                {
                    int NarrowBar = 0;
                    int WideBar = 2;

                    if (num > 0)
                    {
                        if (i % 2 == 0)
                        {
                            pG.FillRectangle(System.Drawing.Brushes.Black, new RectangleF(pX + penX, pY, minWidth[NarrowBar], pHeight + buttomKintou));					// 縦線
                        }
                    }

                    if (i % 2 == 0)
                    {
                        penX += minWidth[NarrowBar];
                        maxCnt++;

                    }
                    else
                    {
                        penX += minWidth[WideBar];
                        minCNt++;
                    }
                }



                // 文字は上の黒バーに合わせて書く
                if (num > 0)
                {
                    // 均等割付の文字表示用処理
                    if (pTw && pKintou)
                    {
                        // Full-width text spreads eight digits over penX, which is already
                        // relative to pX, less one font size and the cm.CmTo length of 0.1.
                        float width1 = (penX - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (strOffice.Length - 1);
                        for (int idx = 0; idx < strOffice.Length; idx++)
                        {
                            pG.DrawString(strOffice.Substring(idx, 1), pFont, Brushes.Black,
                                    pX + (idx * width1) + cm.CmTo(pG, 0.05f), pY + pHeight + cm.CmTo(pG, 0.01f));
                        }
                    }
                }


                // Fit example: with no adjustments and pWidth 200 pixels, penX is 67 and (int)(200
                // / 67) gives a module width of 2, so the code spans 134. A fit below 1, as with
                // pWidth 50, is raised to 1, and the code then spans 67.
                if (num == 0)
                {
                    // 領域から最小単位幅を求める
                    pMinLineWidth = (int)((pWidth - (maxCnt * KuroBarChousei) - (minCNt * ShiroBarChousei)) / penX);

                    if (pMinLineWidth == 0)
                    {
                        pMinLineWidth = 1;

                    }

                    // 画像の場合　求めた幅に合わせて
                    // グラフィック領域を作り直す
                    if (pImgFilePath != null)
                    {
                        // The canvas built for the requested width is discarded, and a new one is
                        // made at penX * pMinLineWidth, for example 134 pixels, so the saved image
                        // matches the drawn width.
                        pG.Dispose();
                        oldBitmap.Dispose();

                        pWidth = penX * pMinLineWidth;

                        pG = cm.GetCanvasAndGraphics(pWidth, pHeight, GraphicsUnit.Pixel, cm.dpi, pTw, pFont, _imgFormat, ref oldBitmap);
                    }
                }
            }

            // CMの製品版確認
            if (!cm.Seihin)
            {
                // Only the SAMPLE mark is checked on this path; cm.oldLicense is not read here.
                pG.DrawString("SAMPLE", new Font("Times New Roman", 12F, FontStyle.Bold), Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14f));
            }

            // 座標系
            pG.Transform = backupMatrix;

            if (pImgFilePath != null)
            {
                // The rebuilt canvas is saved whole, then disposed, and the caller's Graphics is
                // restored.
                oldBitmap.Save(pImgFilePath, _imgFormat);
                pG.Dispose();
                oldBitmap.Dispose();
                pG = oldG;
            }

        }
        /// <summary>
        /// SVGファイル作成
        /// </summary>
        /// <param name="code">JANコード　7桁または8桁</param>
        /// <param name="x">X座標</param>
        /// <param name="y">Y座標</param>
        /// <param name="width">指定された幅</param>
        /// <param name="height">指定された高さ</param>
        /// <param name="filePath">SVGファイルの出力先</param>
        public void WriteSVG(string code, float x, float y, float width, float height, string filePath)
        {

            // SVGはmm単位
            pX = (float)(cm.ToCm(this.pG, x) * 10);
            // Position and size go through cm.ToCm with this.pG's unit and are multiplied by 10;
            // pG is set only by the Graphics constructor.
            pY = (float)(cm.ToCm(this.pG, y) * 10);
            pCode = code;
            pWidth = (float)(cm.ToCm(this.pG, width) * 10);
            pHeight = (float)(cm.ToCm(this.pG, height) * 10);
            // This start value is replaced by the fit computed in pWriteSVG's first pass.
            pMinLineWidth = 2;
            pFilePath = filePath;

            // An empty code returns before any file is created.
            if (pCode == "")
            {
                return;
            }

            // SVGを出力
            pWriteSVG();
        }

        /// <summary>
        /// Writes an svg document in which each black module column is one 1px line element. X
        /// positions are in px (pX converted from mm at 96 per inch, plus penX), and y positions
        /// stay in mm. Like pDrawDirect it runs a measuring pass with one-unit modules, then a
        /// drawing pass with the fitted integer width. Unlike the bitmap paths it ignores rotation,
        /// scale and bar adjustments, and it validates pCode itself rather than the result of
        /// cm.GetParaBarcodeOffice.
        /// </summary>
        private void pWriteSVG()
        {
            // The comparison is case-insensitive, so a path ending in .SVG keeps its name.
            if (!pFilePath.ToLower().EndsWith(".svgz") && !pFilePath.ToLower().EndsWith(".svg"))
            {
                pFilePath = pFilePath + ".svg";
            }

            // The file is created here, before validation, so each throw below closes the writer
            // first to release the file.
            XmlTextWriter writer = new XmlTextWriter(pFilePath, System.Text.Encoding.UTF8);
            writer.Formatting = Formatting.Indented;

            writer.WriteStartDocument();
            writer.WriteStartElement("svg");
            writer.WriteAttributeString("xmlns", "http://www.w3.org/2000/svg");
            writer.WriteAttributeString("xmlns:xlink", "http://www.w3.org/1999/xlink");

            // 2014/09/02追加　数字ではない場合は中止
            if (!cm.IsNumeric(pCode))
            {
                writer.Close();
                throw new errJAN8BadChar();
            }

            // 2014/09/02追加　チェックデジット計算
            CheckDigit cdg = new CheckDigit();
            string strOffice;

            // Same rule as the bitmap workers: eight digits must carry the digit cdg.Modulus10W3
            // returns, seven digits get it appended, and any other length throws.
            if (pCode.Length == 8)
            {
                // 引数（コード）のチェックデジットとチェックデジットクラスで算出したものが異なる場合
                if (pCode.Substring(7, 1) != cdg.Modulus10W3(pCode.Substring(0, 7)))
                {
                    writer.Close();
                    throw new errJAN8CheckDigit();
                }
                strOffice = pCode;
            }
            else if (pCode.Length == 7)
            {
                // チェックデジット付加
                strOffice = pCode + cdg.Modulus10W3(pCode.Substring(0, 7));
            }
            else
            {
                // 7桁、8桁以外で入力されている場合
                writer.Close();
                throw new errJAN8BadLen();
            }


            string sht1 = strOffice.Substring(0, 4);
            string sht2 = strOffice.Substring(4, 4);

            // バーの作成        
            float barW0 = pMinLineWidth;
            float barW1 = pMinLineWidth * 2.5f;
            // An odd module width uses the factor 3 instead of 2.5; this is recomputed in each
            // pass below.
            if (pMinLineWidth % 2 != 0)
            {
                barW1 = pMinLineWidth * 3;
            }
            float[] minWidth = new float[] { barW0, barW1 };
            // penX is reset to 0 at the start of each pass, so it ends up relative to pX.
            float penX = pX;

            int[] shtA2 = new int[] { 0x0D, 0x19, 0x13, 0x3D, 0x23, 0x31, 0x2F, 0x3B, 0x37, 0x0B };
            int[] shtB2 = new int[] { 0x72, 0x66, 0x6C, 0x42, 0x5C, 0x4E, 0x50, 0x44, 0x48, 0x74 };


            float buttomKintou;
            // Without full-width text, the guard lines run 1.5 mm below the data bars; with
            // TextKintou they end level.
            if (pKintou == false)
            {
                // 1.5mm
                buttomKintou = 1.5F;

            }
            else
            {
                buttomKintou = 0;
            }

            // 文字の出力位置（フォントの大きさを考慮）
            float charAppY = pY + pHeight + 0.04F + (pFont.Size / 72F * 25.4F) - (pFont.Size * 0.032f * 2F);
            // charAppY puts the digits below the bars: the font size converted from points to
            // millimetres (size / 72 * 25.4) less size * 0.064. For 9 pt that is 3.175 - 0.576, so
            // the text sits 2.639 mm plus 0.04 below the bar bottom. runTime 0 measures and
            // runTime 1 writes.
            for (int runTime = 0; runTime < 2; runTime++)
            {
                if (runTime == 0)
                {
                    // 領域最小
                    barW0 = 1;
                    // Pass 0 uses a one-unit module, so penX ends at 67.
                    barW1 = 2.5f;

                    // 2015/10/14  偶数/奇数　調整で行幅が均一にならない対策
                    if (pMinLineWidth % 2 != 0)
                    {
                        barW1 = 3;
                    }
                }
                else
                {
                    barW0 = pMinLineWidth;
                    barW1 = pMinLineWidth * 2.5f;

                    // 2015/10/14  偶数/奇数　調整で行幅が均一にならない対策
                    if (pMinLineWidth % 2 != 0)
                    {
                        barW1 = pMinLineWidth * 3;
                    }
                }
                minWidth[0] = barW0;
                minWidth[1] = barW1;

                penX = 0F;

                // サイド
                for (int i = 0; i < 3; i++)
                {
                    // Guard modules all use minWidth[0]. Each black one becomes minWidth[0] line
                    // elements one px apart; a module width of 2 gives lines at penX and penX + 1.
                    int NarrowBar = 0;

                    if (runTime > 0)
                    {
                        if (i % 2 == 0)
                        {
                            // 縦線
                            for (int i2 = 0; i2 < minWidth[NarrowBar]; i2++)
                            {
                                writer.WriteStartElement("line");
                                // pX is in millimetres, so it is turned into px at 96 per inch and
                                // added to penX, which is already in px.
                                writer.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString((pX / 25.4 * 96) + penX + i2) + "px");
                                writer.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
                                writer.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString((pX / 25.4 * 96) + penX + i2) + "px");
                                writer.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight + buttomKintou) + "mm");
                                writer.WriteAttributeString(PmSvgAttr.Color.Name, "black");
                                writer.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
                                writer.WriteEndElement();
                            }
                        }
                    }
                    penX += minWidth[NarrowBar];

                }

                // バーコード左
                for (int idx = 0; idx < sht1.Length; idx++)
                {
                    // Digit text is written where each data character begins, and its style
                    // attributes follow pFont's bold, italic, strikeout and underline flags.
                    if (runTime > 0 && pTw && !pKintou)
                    {
                        writer.WriteStartElement("text");
                        writer.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(charAppY) + "mm");
                        writer.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString((pX / 25.4 * 96) + penX) + "px");
                        // GetName(1033) asks for the family name in the English (United States)
                        // language.
                        writer.WriteAttributeString(PmSvgAttr.FontName.Name, pFont.FontFamily.GetName(1033));
                        writer.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(pFont.Size) + "pt");
                        // A bold font gets the Color and Bold attributes, and a regular one gets
                        // only PaintColor; the attribute names come from PmSvgAttr.
                        if (pFont.Bold)
                        {
                            writer.WriteAttributeString(PmSvgAttr.Color.Name, "black");
                            writer.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
                        }
                        else
                        {
                            writer.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
                        }
                        if (pFont.Italic)
                        {
                            writer.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
                        }
                        // Strikeout together with underline produces one combined value under the
                        // Strikeout attribute.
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
                        writer.WriteString(sht1.Substring(idx, 1));
                        writer.WriteEndElement();

                    }

                    int getBit = int.Parse(sht1.Substring(idx, 1));
                    int bitWrite = 0x40;
                    for (int i = 0; i < 7; i++)
                    {
                        // Each set bit is written on its own as minWidth[0] lines, and clear bits
                        // only advance penX, so neighbouring black modules form one wider bar.
                        if (runTime > 0 && (shtA2[getBit] & (bitWrite >> i)) != 0)
                        {
                            for (int i2 = 0; i2 < minWidth[0]; i2++)
                            {
                                writer.WriteStartElement("line");
                                writer.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString((pX / 25.4 * 96) + penX + i2) + "px");
                                writer.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
                                writer.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString((pX / 25.4 * 96) + penX + i2) + "px");
                                writer.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight) + "mm");
                                writer.WriteAttributeString(PmSvgAttr.Color.Name, "black");
                                writer.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
                                writer.WriteEndElement();
                            }
                        }
                        penX += minWidth[0];
                    }

                }
                // センター
                for (int i = 0; i < 5; i++)
                {
                    int NarrowBar = 0;

                    if (runTime > 0)
                    {
                        // The centre guard writes lines only at odd positions of its five modules,
                        // with the guard length.
                        if ((i % 2) != 0)
                        {
                            // 縦線
                            for (int i2 = 0; i2 < minWidth[NarrowBar]; i2++)
                            {
                                writer.WriteStartElement("line");
                                writer.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString((pX / 25.4 * 96) + penX + i2) + "px");
                                writer.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
                                writer.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString((pX / 25.4 * 96) + penX + i2) + "px");
                                writer.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight + buttomKintou) + "mm");
                                writer.WriteAttributeString(PmSvgAttr.Color.Name, "black");
                                writer.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
                                writer.WriteEndElement();
                            }
                        }
                    }
                    penX += minWidth[NarrowBar];
                }
                // バーコード右
                for (int idx = 0; idx < sht2.Length; idx++)
                {
                    // Right digits are written at the start of each pattern, with the same style
                    // handling as the left ones.
                    if (runTime > 0 && pTw && !pKintou)
                    {
                        writer.WriteStartElement("text");
                        writer.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(charAppY) + "mm");
                        writer.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString((pX / 25.4 * 96) + penX) + "px");
                        writer.WriteAttributeString(PmSvgAttr.FontName.Name, pFont.FontFamily.GetName(1033));
                        writer.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(pFont.Size) + "pt");
                        if (pFont.Bold)
                        {
                            writer.WriteAttributeString(PmSvgAttr.Color.Name, "black");
                            writer.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
                        }
                        else
                        {
                            writer.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
                        }
                        if (pFont.Italic)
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
                        writer.WriteString(sht2.Substring(idx, 1));
                        writer.WriteEndElement();
                    }

                    int getBit = int.Parse(sht2.Substring(idx, 1));
                    int bitWrite = 0x40;
                    for (int i = 0; i < 7; i++)
                    {
                        // Same per-bit writing as the left half, reading shtB2.
                        if (runTime > 0 && (shtB2[getBit] & (bitWrite >> i)) != 0)
                        {
                            for (int i2 = 0; i2 < minWidth[0]; i2++)
                            {
                                writer.WriteStartElement("line");
                                writer.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString((pX / 25.4 * 96) + penX + i2) + "px");
                                writer.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
                                writer.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString((pX / 25.4 * 96) + penX + i2) + "px");
                                writer.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight) + "mm");
                                writer.WriteAttributeString(PmSvgAttr.Color.Name, "black");
                                writer.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
                                writer.WriteEndElement();
                            }
                        }
                        penX += minWidth[0];
                    }
                }

                // 右終了
                for (int i = 0; i < 3; i++)
                {
                    int NarrowBar = 0;

                    if (runTime > 0)
                    {
                        // The right guard mirrors the left, writing lines at even positions with
                        // the guard length.
                        if (i % 2 == 0)
                        {
                            // 縦線
                            for (int i2 = 0; i2 < minWidth[NarrowBar]; i2++)
                            {
                                writer.WriteStartElement("line");
                                writer.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString((pX / 25.4 * 96) + penX + i2) + "px");
                                writer.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
                                writer.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString((pX / 25.4 * 96) + penX + i2) + "px");
                                writer.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight + buttomKintou) + "mm");
                                writer.WriteAttributeString(PmSvgAttr.Color.Name, "black");
                                writer.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
                                writer.WriteEndElement();
                            }
                        }
                    }
                    penX += minWidth[NarrowBar];
                }

                // 均等割付の文字表示用処理
                if (runTime > 0 && pTw && pKintou)
                {
                    // Full-width text uses seven equal gaps: penX less the font size in px (points
                    // * 96 / 72) and a fixed margin, divided by 7.
                    float width1 = (float)((penX - (float)(pFont.SizeInPoints) / 72F * 96F - 3.78F) / (strOffice.Length - 1));
                    for (int idx = 0; idx < strOffice.Length; idx++)
                    {
                        writer.WriteStartElement("text");
                        writer.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(charAppY) + "mm");
                        writer.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString((pX / 25.4 * 96) + (idx * width1) + 1.89F) + "px");
                        writer.WriteAttributeString(PmSvgAttr.FontName.Name, pFont.FontFamily.GetName(1033));
                        writer.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(pFont.Size) + "pt");
                        if (pFont.Bold)
                        {
                            writer.WriteAttributeString(PmSvgAttr.Color.Name, "black");
                            writer.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
                        }
                        else
                        {
                            writer.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
                        }
                        if (pFont.Italic)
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
                        writer.WriteString(strOffice.Substring(idx, 1));
                        writer.WriteEndElement();
                    }
                }

                // Fit example: pWidth 50 mm is about 188.98 px at 96 per inch. Divided by 67 that
                // is 2.82, truncated to 2, so the drawing pass writes 134 px of bars. A width
                // under 67 px falls back to 1.
                if (runTime == 0)
                {
                    // 領域から最小単位幅を求める
                    pMinLineWidth = (int)(pWidth / 25.4 * 96 / penX);
                    if (pMinLineWidth == 0)
                    {
                        pMinLineWidth = 1;
                    }
                }
            }
            // CMの製品版確認
            if (!cm.Seihin)
            {
                // When cm.Seihin is false, a red SAMPLE text element is added; this 9 pt font
                // supplies only the family name and size.
                System.Drawing.Font drawFont = new System.Drawing.Font("Times New Roman", 9F);

                writer.WriteStartElement("text");
                writer.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(pY + 5F) + "px");
                writer.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX) + "px");
                writer.WriteAttributeString(PmSvgAttr.FontName.Name, drawFont.FontFamily.GetName(1033));
                writer.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(drawFont.Size) + "pt");
                writer.WriteAttributeString(PmSvgAttr.PaintColor.Name, "RED");
                writer.WriteString("SAMPLE");
                writer.WriteEndElement();

            }

            // Closes the root svg element, then flushes and closes the file.
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
            writer.Close();
        }
    }
}
