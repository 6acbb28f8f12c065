/*
 * Draws NEC 2-of-5 barcodes for a numeric string onto a Graphics, into a bitmap image file, or
 * into an SVG file. Each public Draw, DrawDelicate and DrawDirect call copies its arguments into
 * the p-prefixed fields and decides on image mode from the per-call or constructor path. In image
 * mode it also clones cm so the dpi default can be undone afterwards, and then it runs the
 * matching private routine. That routine checks cm's licence flags, takes the text from
 * cm.GetParaBarcodeOffice, applies rotation and DrawScale, draws the start code, one five-element
 * pattern per digit and the stop code, then restores the caller's transform. Draw stretches a
 * metafile drawn in fixed units to the requested box, DrawDelicate uses a given pixel width for
 * the narrowest element, and DrawDirect and WriteSVG measure once at unit width and then use the
 * largest whole narrow width that fits.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml;

namespace Pelrira.BarCode
{
    /// <summary>
    /// NEC2of5 (Nippon Electric Company 2 of 5 コード)
    /// </summary>
    internal class NEC2of5 : IBarCode
    {
        /// <summary>
        /// Target surface; set by the Graphics constructor, swapped for a bitmap canvas from cm
        /// while an image file is produced, and put back after saving; the image-path constructor
        /// does not set it.
        /// </summary>
        private Graphics pG;
        /// <summary>
        /// Per-call position and size copied from the public arguments; in image mode pX and pY are
        /// forced to 0 so the code starts at the canvas origin.
        /// </summary>
        private float pX;
        private float pY;
        private float pWidth;
        private float pHeight;
        /// <summary>
        /// Rotation angle handed to cm.Rotate on every draw; set through RotateAngle.
        /// </summary>
        private float pAngle;
        /// <summary>
        /// Narrowest element width for DrawDelicate, DrawDirect and the SVG writer; DrawDirect and
        /// WriteSVG overwrite it with a starting value and then with the fitted value, so it
        /// changes across calls.
        /// </summary>
        private float pMinLineWidth = 2;

        /// <summary>
        /// SVG output path; pWriteSVG appends .svg to it when needed.
        /// </summary>
        private string pFilePath;

        /// <summary>
        /// Code to encode, set by each public entry point before the private routine runs.
        /// </summary>
        private string pCode = "";
        /// <summary>
        /// pTw turns text under the bars on; pKintou chooses even spacing across the width over one
        /// character per digit position.
        /// </summary>
        private bool pTw = true;
        private bool pKintou = true;

        /// <summary>
        /// Multiplies the rotation origin and, through ScaleTransform, everything drawn afterwards;
        /// 1 means no scaling.
        /// </summary>
        private float _scale = 1f;

        /// <summary>
        /// Passed by reference to cm.GetParaBarcodeOffice, so a draw call can replace the font used
        /// for later calls.
        /// </summary>
        private Font pFont = new Font("ＭＳ ゴシック", 9);

        /// <summary>
        /// Shared helper holding dpi, licence flags and unit conversions; image-mode calls replace
        /// it with the clone taken before the call.
        /// </summary>
        private Common cm = new Common();

        //黒白バーの幅調整
        private int pKuroBarChousei;
        /// <summary>
        /// Pixel adjustments added to every black bar (Kuro) and every white space (Shiro) in
        /// DrawDelicate and DrawDirect; Draw and WriteSVG do not read them.
        /// </summary>
        private int pShiroBarChousei;

        // 画像ファイルに描く時に使うプロパティ
        private string _imgFilePath;
        /// <summary>
        /// Format used both to create the canvas and to save the file; the Graphics constructor
        /// defaults it to Png.
        /// </summary>
        private System.Drawing.Imaging.ImageFormat _imgFormat;
        /// <summary>
        /// Unit passed to GetCanvasAndGraphics for sizing the canvas; both constructors start it at
        /// Pixel.
        /// </summary>
        private GraphicsUnit _unit;
        /// <summary>
        /// Effective image path for the current call; non-null means image mode.
        /// </summary>
        private string pImgFilePath;

        /// <summary>
        /// 普通に描くときに使うコンストラクター
        /// </summary>
        /// <param name="g">描く場所</param>
        public NEC2of5(Graphics g)
        {
            // No image path is set here, so calls draw on g unless a path is passed per call.
            pG = g;
            cm = new Common();
            _imgFilePath = null;
            _imgFormat = System.Drawing.Imaging.ImageFormat.Png;
            _unit = GraphicsUnit.Pixel;
        }
        /// <summary>
        /// 画像ファイルを作成する時に使うコンストラクター。
        /// </summary>
        /// <param name="imgFilePath">画像ファイル</param>
        /// <param name="imgFormat">画像の形式</param>
        public NEC2of5(string imgFilePath, System.Drawing.Imaging.ImageFormat imgFormat)
        {
            // The constructor path is kept for every later call and the dpi starts at 600; pG is
            // left null, so drawing relies on an image path being in effect.
            cm = new Common();
            cm.dpi = 600;
            _imgFilePath = imgFilePath;
            _imgFormat = imgFormat;
            _unit = GraphicsUnit.Pixel;
        }
        /// <summary>
        /// バーコードの下に文字を印刷するかどうかのフラグ
        /// </summary>
        public bool TextWrite { get { return pTw; } set { pTw = value; } }
        /// <summary>
        /// バーコードの下に文字を均等に印刷するかどうかのフラグ
        /// </summary>
        public bool TextKintou { get { return pKintou; } set { pKintou = value; } }
        /// <summary>
        /// バーコードの下に印刷する文字のフォント
        /// </summary>
        public Font TextFont { get { return pFont; } set { pFont = value; } }
        /// <summary>
        /// バーコードを回転して印刷したい場合に角度をセットして使用します。
        /// </summary>
        public float RotateAngle { get { return pAngle; } set { pAngle = value; } }
        /// <summary>
        /// Internal scale factor read by the rotation origin and ScaleTransform in each draw
        /// routine.
        /// </summary>
        internal float DrawScale { get { return _scale; } set { _scale = value; } }
        /// <summary>
        /// Adjustments in pixels applied per element, not scaled by the narrow width.
        /// </summary>
        public int KuroBarChousei { get { return pKuroBarChousei; } set { pKuroBarChousei = value; } }
        public int ShiroBarChousei { get { return pShiroBarChousei; } set { pShiroBarChousei = value; } }
        /// <summary>
        /// Unit for interpreting width and height when building an image canvas.
        /// </summary>
        public GraphicsUnit ImgDrawUnit { get { return _unit; } set { _unit = value; } }
        /// <summary>
        /// Reads and writes cm.dpi directly; in image mode the clone restored after the call undoes
        /// only the dpi default applied during that call.
        /// </summary>
        public float ImgDpi { get { return cm.dpi; } set { cm.dpi = value; } }

        /// <summary>
        /// NEC2of5(NECの２of５)コードを描きます。
        /// </summary>
        /// <param name="code">数値のみの文字列</param>
        /// <param name="x">x座標（印刷する場所は左上端を基準にどこに印刷するか。単位はCm）</param>
        /// <param name="y">y座標（印刷する場所は左上端を基準にどこに印刷するか。単位はCm）</param>
        /// <param name="height">バーの高さを指定します。この場所に指定した文字のフォント高さも加算したサイズが印刷されます。</param>
        public void Draw(String code, float x, float y, float width, float height)
        {
            // Null lets the path given to the constructor, if any, decide image mode.
            Draw(code, x, y, width, height, null);
        }
        /// <summary>
        /// NEC2of5(NECの２of５)コードを描きます。
        /// </summary>
        /// <param name="code">数値のみの文字列</param>
        /// <param name="x">x座標（印刷する場所は左上端を基準にどこに印刷するか。単位はCm）</param>
        /// <param name="y">y座標（印刷する場所は左上端を基準にどこに印刷するか。単位はCm）</param>
        /// <param name="height">バーの高さを指定します。この場所に指定した文字のフォント高さも加算したサイズが印刷されます。</param>
        /// <param name="imgFilePath">画像ファイルのパス。nullの場合はImgFilePathに指定したパスが使われます</param>
        public void Draw(String code, float x, float y, float width, float height, string imgFilePath)
        {
            // Holds the cm clone in image mode so cm can be put back after drawing.
            Common saveCmClass = null;
            pX = x;
            pY = y;
            pCode = code;
            pWidth = width;
            pHeight = height;
            // A non-null per-call path overrides the constructor path; either one being non-null
            // switches this call to image mode.
            pImgFilePath = _imgFilePath;
            if (imgFilePath != null)
            {
                pImgFilePath = imgFilePath;
            }
            if (pImgFilePath != null)
            {
                // cm is cloned before the dpi default is applied and restored afterwards, so a dpi
                // of 0 on entry is used as 600 for this call only and reads 0 again after it.
                saveCmClass = cm.Clone();
                if (cm.dpi == 0)
                {
                    cm.dpi = 600;
                }
                // The canvas is sized to the code alone, so the given position is dropped and
                // drawing starts at its origin.
                pX = 0;
                pY = 0;
            }
            pDraw();
            if (pImgFilePath != null)
            {
                cm = saveCmClass;
            }
        }

        /// <summary>
        /// Renders through a metafile: first sums element widths in fixed units (narrow 4, wide 10)
        /// while checking every character, then records the bars into a metafile one unit high and
        /// stretches it to pWidth by pHeight, so the narrow to wide ratio stays 4:10 at any size.
        /// </summary>
        private void pDraw()
        {

            // Licence flags on cm stop the call with an exception before anything is drawn or any
            // canvas is created.
            if (cm.flgDateOut)
            {
                throw (new Exception("試用期間が終了しています。"));
            }
            if (cm.flgStopLicense)
            {
                throw (new Exception("ライセンス違反：停止されたライセンスを使用しないでください。"));
            }
            if (cm.flgDateOut)
            {
                throw (new Exception("試用期間が終了しています。"));
            }
            if (cm.flgStopLicense)
            {
                throw (new Exception("ライセンス違反：停止されたライセンスを使用しないでください。"));
            }

            //文字列と印刷位置を取得する処理
            string otext;			//最終的に印刷する文字列
            // The returned string is what gets encoded and printed; pFont and pHeight go by
            // reference, so this call can change both before layout uses them.
            otext = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);

            System.Drawing.Bitmap bmp = null;
            System.Drawing.Graphics saveG = null;
            // The caller's Graphics is set aside and a bitmap canvas from cm is drawn on instead;
            // pWidth and pHeight are passed by reference and can come back resized to that canvas.
            if (pImgFilePath != null)
            {
                // 現在のGraphicsを退避
                saveG = pG;
                // 印刷可能な領域を取得します。
                pG = cm.GetCanvasAndGraphics(
                    ref pWidth, ref pHeight, _unit, cm.dpi,
                    pTw, pFont, _imgFormat, ref bmp);
            }

            //変形用の行列を取得
            System.Drawing.Drawing2D.Matrix mtx = pG.Transform;
            //回転を得るために行列の更新
            //（ページ座標左上を原点(0,0)として印刷位置の左上の座標を指定すればbarcode及び文字を角度指定に基づいて回転させる）
            System.Drawing.Drawing2D.Matrix rotate;
            // The rotation origin and height are multiplied by DrawScale here, and ScaleTransform
            // below scales all later drawing; mtx keeps the caller's matrix, which is restored at
            // the end and before a bad-character throw.
            rotate = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);

            //変形を新規に定義
            pG.Transform = rotate;
            //後始末
            rotate.Dispose();

            pG.ScaleTransform(_scale, _scale);



            // One unit is enough height for the recording, since only the horizontal layout
            // matters and DrawImage stretches it to pHeight.
            int LineHeight = 1;
            // Abstract units rather than pixels; after stretching only their 4:10 ratio remains.
            float FatNarrow = 4; //細いバーの幅
            float FatWide = 10; //太いバーの幅

            // Indexed by the fat flag: 0 for a narrow element, 1 for a wide one.
            float[] LineWidth = new float[] { FatNarrow, FatWide };


            // A character's index in this string is its index into the pattern table; anything
            // else gives -1 and is rejected.
            string BARCODE_ID = "0123456789";
            // Each entry's five low bits, read from bit 4 down to bit 0, set bar, space, bar,
            // space, bar to wide when 1; every entry has exactly two bits set, so each digit has
            // two wide and three narrow elements.
            int[] NEC2of5_CODE_TABLE =
            new int[]{24, //0［11000］ 
                      3,  //1［00011］
                      5,  //2［00101］
                      6,  //3［00110］
                      9,  //4［01001］
                      10, //5［01010］
                      12, //6［01100］
                      17, //7［10001］
                      18, //8［10010］
                      20};//9［10100］
            // Three-element patterns read from bit 2 down: 5 gives wide bar, narrow space, wide
            // bar and 3 gives narrow bar, wide space, wide bar.
            int START_CODE = 5;//開始コード
            int STOP_CODE = 3;//終了コード

            // First pass total in 4/10 units, used as the metafile width and as the divisor when
            // placing text. Worked: start 10+4+10 plus a 4 gap is 28, each digit 2*10+3*4 plus a 4
            // gap is 36, stop 4+10+10 is 24, so n digits give 52 + 36n, e.g. 88 for one digit.
            float bx = 0;

            // val >> i moves the test bit from bit 2 to bit 0 as i goes 0, 1, 2.
            int val = 4;
            //開始コードの幅
            for (int i = 0; i < 3; i++)
            {
                int fat = 0;
                if ((START_CODE & (val >> i)) != 0)
                {
                    fat = 1;
                }
                bx += LineWidth[fat];
            }
            // Narrow space between the start code's last bar and the first digit's first bar.
            bx += FatNarrow;


            // This loop also validates: any non-digit throws here, before the metafile is created
            // or anything is drawn.
            for (int j = 0; j < otext.Length; j++)
            {
                String target = otext.Substring(j, 1);

                int pos = BARCODE_ID.IndexOf(target);
                if (pos == -1)
                {
                    //変形を元に戻す
                    pG.Transform = mtx;

                    // The transform is restored first so the caller's Graphics is not left rotated
                    // and scaled after the exception.
                    throw (new errNEC2of5BadChar());
                }

                // Mask 16 tests bit 4 first, so the pattern is read left to right as in the table
                // comments.
                val = 16;
                for (int i = 0; i < 5; i++)
                {
                    int fat;
                    fat = 0;
                    if ((NEC2of5_CODE_TABLE[pos] & (val >> i)) != 0)
                    {
                        fat = 1;
                    }
                    bx += LineWidth[fat];
                }
                // Narrow space separating this digit from the next element.
                bx += FatNarrow;
            }

            //終了コードの幅
            val = 4;
            for (int i = 0; i < 3; i++)
            {
                int fat = 0;
                if ((STOP_CODE & (val >> i)) != 0)
                {
                    fat = 1;
                }
                bx += LineWidth[fat];
            }

            //単位をPixelに一時保存
            GraphicsUnit saveUnit;

            // GetHdc and the metafile frame are set up in pixels, so the page unit is switched for
            // that stretch and restored right after.
            saveUnit = pG.PageUnit;
            pG.PageUnit = GraphicsUnit.Pixel;

            //GraphicsのコンテキストのメモリDC化
            //https://msdn.microsoft.com/ja-jp/library/system.drawing.graphics.gethdc(v=vs.110).aspx#Anchor_2
            IntPtr hdc = pG.GetHdc();

            //MetafileオブジェクトはFileオブジェクトをnew宣言で定義しなくていいように
            //メモリストリームオブジェクトを使ってインスタンス化される（コンストラクタ引数）
            //メモリDCからメタファイルを作成し、それのサイズをもとにbarcodeを描画する
            Metafile image = new Metafile(new MemoryStream(), hdc,
              new RectangleF(0f, 0f, bx, LineHeight), MetafileFrameUnit.Pixel);

            //メモリDCの解除
            pG.ReleaseHdc(hdc);

            // The metafile is bx units wide and 1 high in pixel frame units; drawing through its
            // own Graphics records the bars at those coordinates.
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(image);

            // Pixel units keep the recorded coordinates equal to the bx values computed in the
            // first pass.
            g.PageUnit = GraphicsUnit.Pixel;
            //単位を戻す
            pG.PageUnit = saveUnit;

            // bx is reset and rebuilt in the same order, so this pass ends on the same total as
            // the first.
            bx = 0;

            //開始コードの描画
            val = 4;
            for (int i = 0; i < 3; i++)
            {
                int fat = 0;
                if ((START_CODE & (val >> i)) != 0)
                {
                    fat = 1;
                }
                // Only even positions are bars; odd positions advance bx as spaces.
                if (i % 2 == 0)
                {
                    g.FillRectangle(Brushes.Black, new RectangleF(bx, 0, LineWidth[fat], LineHeight));
                }
                bx += LineWidth[fat];
            }
            bx += FatNarrow;

            //文字「"0123456789"」に対する「２or５」パターンによる描画
            float[] xs;
            // Each digit's start x in metafile units; filled only when text is drawn per character
            // (pTw set, pKintou clear), the only case that reads it.
            xs = new float[otext.Length];
            for (int j = 0; j < otext.Length; j++)
            {
                //一文字ごとの印刷開始位置であり、後に文字を印刷する時に必要となる変数
                if (pTw && !pKintou)
                {
                    xs[j] = bx;
                }

                string target = otext.Substring(j, 1);

                // No -1 check is needed here because the first pass already threw on any
                // non-digit.
                int pos = BARCODE_ID.IndexOf(target);

                val = 16;
                for (int i = 0; i < 5; i++)
                {
                    int fat;
                    fat = 0;
                    if ((NEC2of5_CODE_TABLE[pos] & (val >> i)) != 0)
                    {
                        fat = 1;
                    }
                    if (i % 2 == 0)
                    {
                        g.FillRectangle(Brushes.Black, new RectangleF(bx, 0, LineWidth[fat], LineHeight));
                    }
                    bx += LineWidth[fat];
                }
                bx += FatNarrow;

            }

            //終了コードの描画
            val = 4;
            for (int i = 0; i < 3; i++)
            {
                int fat = 0;
                if ((STOP_CODE & (val >> i)) != 0)
                {
                    fat = 1;
                }
                if (i % 2 == 0)
                {
                    g.FillRectangle(Brushes.Black, new RectangleF(bx, 0, LineWidth[fat], LineHeight));
                }
                bx += LineWidth[fat];
            }

            // Disposing the recording Graphics ends the recording, which has to happen before the
            // metafile is drawn.
            g.Dispose();


            // Stretching maps bx units onto pWidth, so a metafile x of xs[j] lands at pX + xs[j] *
            // pWidth / bx in the target.
            pG.DrawImage(image, pX, pY, pWidth, pHeight);

            image.Dispose(); 
            g = null;
            image = null;

            // pHeight rounded to a whole number, with 0 raised to 1 so the text position below
            // never divides by zero.
            LineHeight = Convert.ToInt32(pHeight);
            if (LineHeight == 0)
            {
                LineHeight = 1;
            }


            if (pTw)
            {
                //バーコードの下部に「0 ～ 9」を表示する
                if (!pKintou)
                {
                    // One character under each digit, at that digit's first bar after scaling from
                    // metafile units to pWidth.
                    for (int the = 0; the < otext.Length; the++)
                    {
                        // The y reduces to pY + pHeight + 0.01 cm * pHeight / LineHeight, about
                        // 0.01 cm below the bars when pHeight is near a whole number.
                        pG.DrawString(otext.Substring(the, 1),
                            pFont,
                            Brushes.Black,
                            pX + xs[the] * pWidth / bx,
                            pY + (LineHeight + cm.CmTo(pG, 0.01f)) * pHeight / LineHeight);
                    }
                }
                else
                {
                    //文字は、バーコードの長さに応じて均等に配置される。
                    float stepw = (pWidth - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / Math.Max(otext.Length - 1, 1);
                    // stepw spreads the characters over pWidth less one font size and 0.1 cm, so
                    // the first sits 0.05 cm in and the last starts a font size plus 0.05 cm
                    // before the right edge; with one character the divisor is 1 and it sits 0.05
                    // cm from pX.
                    for (int the = 0; the < otext.Length; the++)
                    {
                        pG.DrawString(otext.Substring(the, 1),
                            pFont,
                            Brushes.Black,
                            pX + the * stepw + cm.CmTo(pG, 0.05f),
                            pY + (LineHeight + cm.CmTo(pG, 0.01f)) * pHeight / LineHeight);
                    }
                }
            }
            // OLD LICENSE takes precedence over SAMPLE; either is drawn in red with its top 14
            // points above the bottom of the bars.
            if (cm.oldLicense)
            {
                pG.DrawString("OLD LICENSE", new Font("Times New Roman", 12, FontStyle.Bold), Brushes.Red,
                pX, pY + pHeight - cm.PointTo(pG, 14));
            }
            else if (!cm.Seihin)
            {
                pG.DrawString("SAMPLE", new Font("Times New Roman", 12, FontStyle.Bold), Brushes.Red,
                pX, pY + pHeight - cm.PointTo(pG, 14));
            }

            // Restored before saving so the caller's Graphics regains its original matrix.
            pG.Transform = mtx;

            if (pImgFilePath != null)
            {
                // The canvas Graphics and bitmap are disposed after saving and the caller's
                // Graphics is put back for the next call.
                bmp.Save(pImgFilePath, _imgFormat);
                pG.Dispose();
                bmp.Dispose();
                pG = saveG;
            }
        }

        /// <summary>
        /// 微細な印刷を行うときに使用します。
        /// パラメータのPixelは重要で、PictureBoxやDialog、FormにControlを貼り付けて描画したり、
        /// PreviewDialogなどを使用し、拡大・縮小を行う場合は決してこの関数を使わないでください。
        /// </summary>
        /// <param name="code">数値のみの文字列</param>
        /// <param name="x">x座標（印刷する場所は左上端を基準にどこに印刷するか。単位Pixel）</param>
        /// <param name="y">y座標（印刷する場所は左上端を基準にどこに印刷するか。単位はPixel）</param>
        /// <param name="minLineWidth">バーの最も細いパーツの線幅。単位はpixel</param>
        /// <param name="height">バーの高さを指定。単位はpixel</param>
        public void DrawDelicate(String code, float x, float y, float minLineWidth, float height)
        {
            // Null lets the constructor path, if any, decide image mode.
            DrawDelicate(code, x, y, minLineWidth, height, null);
        }
        /// <summary>
        /// 微細な印刷を行うときに使用します。
        /// パラメータのPixelは重要で、PictureBoxやDialog、FormにControlを貼り付けて描画したり、
        /// PreviewDialogなどを使用し、拡大・縮小を行う場合は決してこの関数を使わないでください。
        /// </summary>
        /// <param name="code">数値のみの文字列</param>
        /// <param name="x">x座標（印刷する場所は左上端を基準にどこに印刷するか。単位Pixel）</param>
        /// <param name="y">y座標（印刷する場所は左上端を基準にどこに印刷するか。単位はPixel）</param>
        /// <param name="minLineWidth">バーの最も細いパーツの線幅。単位はpixel</param>
        /// <param name="height">バーの高さを指定。単位はpixel</param>
        /// <param name="imgFilePath">画像ファイルのパス。nullの場合はImgFilePathに指定したパスが使われます</param>
        public void DrawDelicate(String code, float x, float y, float minLineWidth, float height, string imgFilePath)
        {
            Common saveCmClass = null;
            pX = x;
            pY = y;
            pCode = code;
            // The narrow width comes from the caller; there is no width argument because the total
            // width follows from the element widths.
            pMinLineWidth = minLineWidth;
            pHeight = height;

            pImgFilePath = _imgFilePath;
            if (imgFilePath != null)
            {
                pImgFilePath = imgFilePath;
            }
            if (pImgFilePath != null)
            {
                // Same clone-and-restore of cm as in Draw, so the 600 dpi default lasts only for
                // this call.
                saveCmClass = cm.Clone();
                if (cm.dpi == 0)
                {
                    cm.dpi = 600;
                }
                pX = 0;
                pY = 0;
            }

            pDrawDelicate();

            if (pImgFilePath != null)
            {
                cm = saveCmClass;
            }

        }

        /// <summary>
        /// Draws straight onto pG element by element, using a narrow width of pMinLineWidth, a wide
        /// width of 2.5 or 3 times that, and the Kuro/Shiro adjustments; x runs across the code,
        /// and its final value is the code's right edge.
        /// </summary>
        private void pDrawDelicate()
        {

            if (cm.flgDateOut)
            {
                throw (new Exception("試用期間が終了しています。"));
            }
            if (cm.flgStopLicense)
            {
                throw (new Exception("ライセンス違反：停止されたライセンスを使用しないでください。"));
            }

            //文字列と印刷位置を取得する処理
            string otext;			//最終的に印刷する文字列
            // The returned string is encoded and printed; the call can change pFont and pHeight
            // through ref.
            otext = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);

            System.Drawing.Bitmap bmp = null;
            System.Drawing.Graphics saveG = null;
            if (pImgFilePath != null)
            {
                // 現在のGraphicsを退避
                saveG = pG;
                // 印刷可能な領域を取得します。
                pHeight = cm.ToPixel(_unit, pHeight);
                // A width of 262144 reserves a canvas wide enough before the real width is known;
                // the bitmap is cropped to the drawn width before saving.
                pG = cm.GetCanvasAndGraphics(
                    262144f,
                    ref pHeight,
                    GraphicsUnit.Pixel,
                    cm.dpi,
                    pTw, pFont, _imgFormat, ref bmp);
            }

            //変形用の行列を取得
            System.Drawing.Drawing2D.Matrix mtx = pG.Transform;
            //回転を得るために行列の更新
            //（ページ座標左上を原点(0,0)として印刷位置の左上の座標を指定すればbarcode及び文字を角度指定に基づいて回転させる）
            System.Drawing.Drawing2D.Matrix rotate;
            rotate = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);

            //変形を新規に定義
            pG.Transform = rotate;
            //後始末
            rotate.Dispose();

            pG.ScaleTransform(_scale, _scale);

            // Kuro changes only black bars and Shiro only white spaces, including the gap after
            // each digit, which uses narrow_all.
            float fat_width = pMinLineWidth + KuroBarChousei;					//細い黒バーの幅
            float fat_long = pMinLineWidth * 2.5f + KuroBarChousei;	//太い黒バーの幅
            float narrow_all = pMinLineWidth + ShiroBarChousei;					//細い白バーの幅
            float narrow_bar = pMinLineWidth * 2.5f + ShiroBarChousei;	//太い白バーの幅

            // For whole widths this keeps every element a whole pixel: 2 gives a wide of 5, while
            // 3 would give 7.5 at 2.5x and so gets 9.
            if ((pMinLineWidth % 2) != 0)
            {
                //奇数ならば太いバーを細いバーの3倍とする
                fat_long = pMinLineWidth * 3.0f + KuroBarChousei;	//太い黒バーの幅
                narrow_bar = pMinLineWidth * 3.0f + ShiroBarChousei;	//太い白バーの幅
            }

            float[] LineWidth = new float[] { fat_width, fat_long, narrow_all, narrow_bar };//描画パーツの線の太さ配列（黒細、黒太、白細、白太）
            string BARCODE_ID = "0123456789";
            int[] NEC2of5_CODE_TABLE =
            new int[]{24, //0［11000］ 
                      3,  //1［00011］
                      5,  //2［00101］
                      6,  //3［00110］
                      9,  //4［01001］
                      10, //5［01010］
                      12, //6［01100］
                      17, //7［10001］
                      18, //8［10010］
                      20};//9［10100］
            int START_CODE = 5;//開始コード
            int STOP_CODE = 3;//終了コード

            // x starts at pX; in image mode pX is 0, so the final x is also the code width used
            // for cropping.
            float x = pX;
            int val = 4;
            //開始コードの描画
            for (int i = 0; i < 3; i++)
            {
                // fat picks the black width (index 0 or 1) and wide the white width (index 2 or 3)
                // from the same bit, so a set bit widens whichever of bar or space sits at that
                // position.
                int fat = 0; int wide = 2;
                if ((START_CODE & (val >> i)) != 0) { fat = 1; wide = 3; }

                if (i % 2 == 0)
                {
                    pG.FillRectangle(Brushes.Black, new RectangleF(x, pY, LineWidth[fat], pHeight));
                    x += LineWidth[fat];
                }
                else
                {
                    x += LineWidth[wide];
                }
            }
            // Narrow white gap before the first digit, with the Shiro adjustment.
            x += narrow_all;

            for (int j = 0; j < otext.Length; j++)
            {
                //文字を一文字ごとの印刷開始位置に印刷する
                if (pTw && !pKintou)
                {
                    // Per-character text starts at the digit's first bar and is drawn before its
                    // bars, 0.01 cm below the bar bottom.
                    pG.DrawString(otext.Substring(j, 1),
                                    pFont, Brushes.Black,
                                    x,
                                    pY + pHeight + cm.CmTo(pG, 0.01f));
                }


                string target = otext.Substring(j, 1);

                int pos = BARCODE_ID.IndexOf(target);
                if (pos == -1)
                {
                    //変形を元に戻す
                    pG.Transform = mtx;

                    // The transform is reset first so the caller's Graphics is not left rotated
                    // and scaled after the exception.
                    throw (new errNEC2of5BadChar());
                }

                // Mask 16 reads the pattern from bit 4 down, left to right.
                val = 16;
                for (int i = 0; i < 5; i++)
                {
                    int fat = 0; int wide = 2;
                    if ((NEC2of5_CODE_TABLE[pos] & (val >> i)) != 0) { fat = 1; wide = 3; }

                    if (i % 2 == 0)
                    {
                        pG.FillRectangle(Brushes.Black, new RectangleF(x, pY, LineWidth[fat], pHeight));
                        x += LineWidth[fat];
                    }
                    else
                    {
                        x += LineWidth[wide];
                    }
                }
                // Narrow white gap after each digit.
                x += narrow_all;


            }
            //終了コードの描画
            val = 4;
            for (int i = 0; i < 3; i++)
            {
                int fat = 0; int wide = 2;
                if ((STOP_CODE & (val >> i)) != 0) { fat = 1; wide = 3; }

                if (i % 2 == 0)
                {
                    pG.FillRectangle(Brushes.Black, new RectangleF(x, pY, LineWidth[fat], pHeight));
                    x += LineWidth[fat];
                }
                else
                {
                    x += LineWidth[wide];
                }
            }

            //バーコードの下部に「0 ～ 9」を表示する
            //文字は、バーコードの長さに応じて均等に配置される。
            if (pTw && pKintou)
            {
                // The drawn width x - pX replaces pWidth in the even-spacing formula used by Draw.
                float stepw = (x - pX - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / Math.Max(otext.Length - 1, 1);
                for (int the = 0; the < otext.Length; the++)
                {
                    pG.DrawString(otext.Substring(the, 1),
                        pFont,
                        Brushes.Black,
                        pX + the * stepw + cm.CmTo(pG, 0.05f),
                        pY + pHeight + cm.CmTo(pG, 0.01f));
                }
            }

            // Only the Seihin flag is checked here, so this path can draw SAMPLE but never OLD
            // LICENSE.
            if (!cm.Seihin)
            {
                pG.DrawString("SAMPLE", new Font("Times New Roman", 12, FontStyle.Bold), Brushes.Red,
                pX, pY + pHeight - cm.PointTo(pG, 14));
            }

            // The caller's matrix comes back before the image is saved and before returning.
            pG.Transform = mtx;

            if (pImgFilePath != null)
            {
                // ビットマップのサイズ調整
                System.Drawing.Rectangle r = new Rectangle(0, 0, (int)x, bmp.Height);
                // The crop keeps columns from 0 to x, truncated to whole pixels, at full canvas
                // height; only the cropped copy is saved, and all three objects are disposed.
                System.Drawing.Bitmap nb = bmp.Clone(r, bmp.PixelFormat);
                nb.Save(pImgFilePath, _imgFormat);
                pG.Dispose();
                bmp.Dispose();
                nb.Dispose();
                pG = saveG;
            }
        }

        /// <summary>
        /// 指定した幅に収まるように、Pixel単位で最も細いバーの線幅を決めて描きます。
        /// </summary>
        /// <param name="code">数値のみの文字列</param>
        /// <param name="x">x座標</param>
        /// <param name="y">y座標</param>
        /// <param name="width">バーコードの幅</param>
        /// <param name="height">バーの高さ</param>
        public void DrawDirect(String code, float x, float y, float width, float height)
        {
            // Null lets the constructor path, if any, decide image mode.
            DrawDirect(code, x, y, width, height, null);
        }
        /// <summary>
        /// 指定した幅に収まるように、Pixel単位で最も細いバーの線幅を決めて描きます。
        /// </summary>
        /// <param name="code">数値のみの文字列</param>
        /// <param name="x">x座標</param>
        /// <param name="y">y座標</param>
        /// <param name="width">バーコードの幅</param>
        /// <param name="height">バーの高さ</param>
        /// <param name="imgFilePath">画像ファイルのパス。nullの場合はImgFilePathに指定したパスが使われます</param>
        public void DrawDirect(String code, float x, float y, float width, float height, string imgFilePath)
        {
            Common saveCmClass = null;
            // Used only on the Graphics path; in image mode the page unit is not touched.
            GraphicsUnit saveUnit = GraphicsUnit.Pixel;

            pImgFilePath = _imgFilePath;
            if (imgFilePath != null)
            {
                pImgFilePath = imgFilePath;
            }
            if (pImgFilePath != null)
            {
                // cm is cloned before the dpi default is applied so the default lasts for this
                // call only.
                saveCmClass = cm.Clone();
                if (cm.dpi == 0)
                {
                    cm.dpi = 600;
                }
                pX = 0;
                pY = 0;
                // In image mode the size stays in its given unit and is passed to
                // GetCanvasAndGraphics together with _unit.
                pHeight = height;
                pWidth = width;
            }
            else
            {
                // 単位をPixelに切り替えて描く
                saveUnit = pG.PageUnit;
                // Position and size are converted to pixels while the caller's page unit is still
                // in force, and only then is PageUnit switched, so the fitted widths later are
                // whole page pixels.
                pX = cm.ToPixel(pG, x);
                pY = cm.ToPixel(pG, y);
                pHeight = cm.ToPixel(pG, height);
                pWidth = cm.ToPixel(pG, width);
                pG.PageUnit = GraphicsUnit.Pixel;
            }
            pCode = code;
            // Reset to 1 so the measuring pass in pDrawDirect takes the odd case, with wide
            // elements 3 times narrow.
            pMinLineWidth = 1;
            // An empty code draws nothing; the cm clone or the page unit is restored before
            // returning, as on the normal path.
            if (pCode == "")
            {
                if (pImgFilePath != null)
                {
                    cm = saveCmClass;
                }
                else
                {
                    pG.PageUnit = saveUnit;
                }
                return;
            }

            // On a Graphics the page unit stays Pixel until the restore after this call returns.
            pDrawDirect();

            if (pImgFilePath != null)
            {
                cm = saveCmClass;
                return;
            }
            pG.PageUnit = saveUnit;
        }

        /// <summary>
        /// Two passes over the same loops: pass 0 draws nothing and measures the code with narrow 1
        /// and wide 3 while counting bars and spaces, then sets pMinLineWidth to the largest whole
        /// number that fits pWidth; pass 1 draws with that width.
        /// </summary>
        private void pDrawDirect()
        {

            if (cm.flgDateOut)
            {
                throw (new Exception("試用期間が終了しています。"));
            }
            if (cm.flgStopLicense)
            {
                throw (new Exception("ライセンス違反：停止されたライセンスを使用しないでください。"));
            }

            //文字列と印刷位置を取得する処理
            string otext;			//最終的に印刷する文字列
            // The returned string is encoded and printed; pFont and pHeight can be changed through
            // ref.
            otext = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);

            System.Drawing.Bitmap bmp = null;
            System.Drawing.Graphics saveG = null;
            if (pImgFilePath != null)
            {
                // 現在のGraphicsを退避
                saveG = pG;
                // 印刷可能な領域を取得します。
                pG = cm.GetCanvasAndGraphics(
                    ref pWidth, ref pHeight, _unit, cm.dpi,
                    pTw, pFont, _imgFormat, ref bmp);
            }

            //変形用の行列を取得
            System.Drawing.Drawing2D.Matrix mtx = pG.Transform;
            System.Drawing.Drawing2D.Matrix rotate;
            // The rotation origin is scaled by DrawScale; mtx keeps the caller's matrix for
            // restoring.
            rotate = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);

            pG.Transform = rotate;
            rotate.Dispose();

            pG.ScaleTransform(_scale, _scale);

            // These starting values are overwritten on both passes, so only LineWidth's four slots
            // come from here.
            float fat_width = pMinLineWidth + KuroBarChousei;					//細い黒バーの幅
            float fat_long = pMinLineWidth * 2.5f + KuroBarChousei;	//太い黒バーの幅
            float narrow_all = pMinLineWidth + ShiroBarChousei;					//細い白バーの幅
            float narrow_bar = pMinLineWidth * 2.5f + ShiroBarChousei;	//太い白バーの幅

            if ((pMinLineWidth % 2) != 0)
            {
                fat_long = pMinLineWidth * 3.0f + KuroBarChousei;
                narrow_bar = pMinLineWidth * 3.0f + ShiroBarChousei;
            }

            float[] LineWidth = new float[] { fat_width, fat_long, narrow_all, narrow_bar };
            string BARCODE_ID = "0123456789";
            int[] NEC2of5_CODE_TABLE =
            new int[]{24, //0［11000］ 
                      3,  //1［00011］
                      5,  //2［00101］
                      6,  //3［00110］
                      9,  //4［01001］
                      10, //5［01010］
                      12, //6［01100］
                      17, //7［10001］
                      18, //8［10010］
                      20};//9［10100］
            int START_CODE = 5;//開始コード
            int STOP_CODE = 3;//終了コード

            //1回目は線幅1で全体の幅を測り、2回目に実際の線幅で描く
            for (int pass = 0; pass < 2; pass++)
            {
                if (pass == 0)
                {
                    // pMinLineWidth is 1 here (set by DrawDirect), so the odd branch applies and
                    // wide is 3; adjustments are left out because the fit subtracts them from
                    // pWidth separately.
                    fat_width = 1;
                    narrow_all = 1;
                    fat_long = 2.5f;
                    narrow_bar = 2.5f;
                    if ((pMinLineWidth % 2) != 0)
                    {
                        fat_long = 3.0f;
                        narrow_bar = 3.0f;
                    }
                }
                else
                {
                    // Real widths: the fitted narrow width plus Kuro/Shiro, with wide at 2.5x for
                    // even and 3x for odd narrow widths.
                    fat_width = pMinLineWidth + KuroBarChousei;
                    fat_long = pMinLineWidth * 2.5f + KuroBarChousei;
                    narrow_all = pMinLineWidth + ShiroBarChousei;
                    narrow_bar = pMinLineWidth * 2.5f + ShiroBarChousei;
                    if ((pMinLineWidth % 2) != 0)
                    {
                        fat_long = pMinLineWidth * 3.0f + KuroBarChousei;
                        narrow_bar = pMinLineWidth * 3.0f + ShiroBarChousei;
                    }
                }
                LineWidth[0] = fat_width;
                LineWidth[1] = fat_long;
                LineWidth[2] = narrow_all;
                LineWidth[3] = narrow_bar;

                float bx = 0;
                // Bars and pattern spaces are counted so the fit can remove their per-element
                // adjustments from pWidth; the gap after each digit adds to bx but not to
                // shiroCount.
                int kuroCount = 0;
                int shiroCount = 0;

                int val = 4;
                //開始コードの描画
                for (int i = 0; i < 3; i++)
                {
                    int fat = 0; int wide = 2;
                    if ((START_CODE & (val >> i)) != 0) { fat = 1; wide = 3; }

                    if (i % 2 == 0)
                    {
                        // Pass 0 only measures; bars are filled on pass 1 at pX + bx.
                        if (pass > 0)
                        {
                            pG.FillRectangle(Brushes.Black, new RectangleF(pX + bx, pY, LineWidth[fat], pHeight));
                        }
                        bx += LineWidth[fat];
                        kuroCount++;
                    }
                    else
                    {
                        bx += LineWidth[wide];
                        shiroCount++;
                    }
                }
                bx += narrow_all;

                for (int j = 0; j < otext.Length; j++)
                {
                    // Per-character text is drawn on pass 1 only, at the digit's first bar.
                    if (pass > 0 && pTw && !pKintou)
                    {
                        pG.DrawString(otext.Substring(j, 1),
                                        pFont, Brushes.Black,
                                        pX + bx,
                                        pY + pHeight + cm.CmTo(pG, 0.01f));
                    }

                    string target = otext.Substring(j, 1);

                    int pos = BARCODE_ID.IndexOf(target);
                    // A non-digit throws during pass 0, before any bar or text is drawn.
                    if (pos == -1)
                    {
                        //変形を元に戻す
                        pG.Transform = mtx;

                        throw (new errNEC2of5BadChar());
                    }

                    val = 16;
                    for (int i = 0; i < 5; i++)
                    {
                        int fat = 0; int wide = 2;
                        if ((NEC2of5_CODE_TABLE[pos] & (val >> i)) != 0) { fat = 1; wide = 3; }

                        if (i % 2 == 0)
                        {
                            if (pass > 0)
                            {
                                pG.FillRectangle(Brushes.Black, new RectangleF(pX + bx, pY, LineWidth[fat], pHeight));
                            }
                            bx += LineWidth[fat];
                            kuroCount++;
                        }
                        else
                        {
                            bx += LineWidth[wide];
                            shiroCount++;
                        }
                    }
                    bx += narrow_all;
                }

                //終了コードの描画
                val = 4;
                for (int i = 0; i < 3; i++)
                {
                    int fat = 0; int wide = 2;
                    if ((STOP_CODE & (val >> i)) != 0) { fat = 1; wide = 3; }

                    if (i % 2 == 0)
                    {
                        if (pass > 0)
                        {
                            pG.FillRectangle(Brushes.Black, new RectangleF(pX + bx, pY, LineWidth[fat], pHeight));
                        }
                        bx += LineWidth[fat];
                        kuroCount++;
                    }
                    else
                    {
                        bx += LineWidth[wide];
                        shiroCount++;
                    }
                }

                //文字を均等に印刷する
                if (pass > 0 && pTw && pKintou)
                {
                    // bx, the full drawn width, replaces pWidth in the even-spacing formula.
                    float stepw = (bx - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / Math.Max(otext.Length - 1, 1);
                    for (int the = 0; the < otext.Length; the++)
                    {
                        pG.DrawString(otext.Substring(the, 1),
                            pFont,
                            Brushes.Black,
                            pX + the * stepw + cm.CmTo(pG, 0.05f),
                            pY + pHeight + cm.CmTo(pG, 0.01f));
                    }
                }

                // Worked: four digits measure 8 + 4*10 + 7 = 55 units; with pWidth 300 and no
                // adjustments the narrow width is (int)(300 / 55) = 5, so pass 1 draws 275 pixels
                // with wide elements of 15.
                if (pass == 0)
                {
                    //指定幅に収まる線幅を求める
                    pMinLineWidth = (int)((pWidth - kuroCount * KuroBarChousei - shiroCount * ShiroBarChousei) / bx);
                    // A width too small even for 1-pixel elements still draws at 1, so the code
                    // can then be wider than pWidth.
                    if (pMinLineWidth == 0)
                    {
                        pMinLineWidth = 1;
                    }
                    if (pImgFilePath != null)
                    {
                        // 画像を実際の幅で作り直す
                        pG.Dispose();
                        bmp.Dispose();
                        pWidth = bx * pMinLineWidth;
                        pG = cm.GetCanvasAndGraphics(
                            pWidth, pHeight, GraphicsUnit.Pixel, cm.dpi,
                            pTw, pFont, _imgFormat, ref bmp);
                    }
                }
            }

            // OLD LICENSE takes precedence over SAMPLE; either is drawn in red with its top 14
            // points above the bar bottom.
            if (cm.oldLicense)
            {
                pG.DrawString("OLD LICENSE", new Font("Times New Roman", 12, FontStyle.Bold), Brushes.Red,
                pX, pY + pHeight - cm.PointTo(pG, 14));
            }
            else if (!cm.Seihin)
            {
                pG.DrawString("SAMPLE", new Font("Times New Roman", 12, FontStyle.Bold), Brushes.Red,
                pX, pY + pHeight - cm.PointTo(pG, 14));
            }

            // Restored before saving so the caller's Graphics regains its original matrix.
            pG.Transform = mtx;

            if (pImgFilePath != null)
            {
                // Saved at the rebuilt canvas size; the canvas Graphics and bitmap are then
                // disposed and the caller's Graphics put back.
                bmp.Save(pImgFilePath, _imgFormat);
                pG.Dispose();
                bmp.Dispose();
                pG = saveG;
            }
        }


        /// <summary>
        /// バーコードをSVGファイルに出力します。
        /// 作成したSVGはXMLなので、System.Xml名前空間内のクラスを使って属性を編集することができます。
        /// </summary>
        /// <param name="code">数値のみの文字列</param>
        /// <param name="x">x座標（印刷する場所は左上端を基準にどこに印刷するか。単位Cm）</param>
        /// <param name="y">y座標（印刷する場所は左上端を基準にどこに印刷するか。単位Cm）</param>
        /// <param name="height">バーの高さを指定。</param>
        /// <param name="filePath">作成するSVGファイルの絶対パス</param>
        public void WriteSVG(String code, float x, float y, float width, float height, string filePath)
        {

            // Values are converted to centimetres with pG's unit and multiplied by 10, so pX, pY,
            // pWidth and pHeight hold millimetres for the SVG writer.
            pX = cm.ToCm(pG, x) * 10;
            pY = cm.ToCm(pG, y) * 10;
            pCode = code;
            pWidth = cm.ToCm(pG, width) * 10;
            pHeight = cm.ToCm(pG, height) * 10;
            // Starting value only; pWriteSVG replaces it with 1 for measuring and then with the
            // fitted width.
            pMinLineWidth = 2;
            pFilePath = filePath;
            // An empty code returns before any file is created.
            if (pCode == "") return;

            pWriteSVG();
        }


        /// <summary>
        /// Writes an SVG with the same two-pass fit as DrawDirect in SVG pixels at 96 per inch,
        /// emitting each bar as a run of 1px vertical line elements and the text as text elements
        /// below the bars.
        /// </summary>
        private void pWriteSVG()
        {
            //拡張子をつける
            if (pFilePath.Substring(pFilePath.Length - 5).ToLower() == ".svgz" ||
            pFilePath.Substring(pFilePath.Length - 4).ToLower() == ".svg")
            {

            }
            else
            {
                pFilePath += ".svg";
            }

            System.Xml.XmlTextWriter xt;
            // The file is opened here with UTF-8 encoding; it is closed both on a bad character
            // and at the end of writing.
            xt = new XmlTextWriter(pFilePath, System.Text.Encoding.UTF8);

            //文字列と印刷位置を取得する処理
            string otext;			//最終的に印刷する文字列
            // The raw code is used without GetParaBarcodeOffice, so pFont and pHeight stay as they
            // were.
            otext = pCode;

            float fat_long = pMinLineWidth * 2.5f;	//太いバーの幅
            if ((pMinLineWidth % 2) != 0)
            {
                fat_long = pMinLineWidth * 3.0f;	//太いバーの幅
            }


            // Two widths only: the SVG output applies no Kuro/Shiro adjustments.
            float[] LineWidth = new float[] { pMinLineWidth, fat_long };//描画パーツの線の太さ配列（細、太）

            string BARCODE_ID = "0123456789";
            int[] NEC2of5_CODE_TABLE =
            new int[]{24, //0［11000］ 
                      3,  //1［00011］
                      5,  //2［00101］
                      6,  //3［00110］
                      9,  //4［01001］
                      10, //5［01010］
                      12, //6［01100］
                      17, //7［10001］
                      18, //8［10010］
                      20};//9［10100］
            int START_CODE = 5;//開始コード
            int STOP_CODE = 3;//終了コード

            xt.Formatting = Formatting.Indented;
            xt.WriteStartDocument();
            xt.WriteStartElement("svg");
            xt.WriteAttributeString("xmlns", "http://www.w3.org/2000/svg");
            xt.WriteAttributeString("xmlns:xlink", "http://www.w3.org/1999/xlink");

            // Running x in pixels, restarted each pass. The textY below puts text in mm at pY +
            // pHeight + 0.04 + the font size in mm (Size / 72 * 25.4) less Size * 0.064, e.g. 9
            // points gives pY + pHeight + 2.639 mm.
            float x = pX;//barcodeを描画する位置
            //barコードの下部に文字を配置する位置(mm)
            float textY = pY + pHeight + 0.04f + pFont.Size / 72.0f * 25.4f - pFont.Size * 0.032f * 2.0f;

            //1回目は線幅1で全体の幅を測り、2回目に実際の線幅で出力する
            for (int i = 0; i < 2; i++)
            {
                if (i == 0)
                {
                    // Pass 0 measures with narrow 1 and wide 3; nothing is written on it because
                    // every write below requires i > 0.
                    pMinLineWidth = 1;
                }
                fat_long = pMinLineWidth * 2.5f;
                if ((pMinLineWidth % 2) != 0)
                {
                    fat_long = pMinLineWidth * 3.0f;
                }
                LineWidth[0] = pMinLineWidth;
                LineWidth[1] = fat_long;

                // Pass 0 leaves x equal to the code width in narrow units.
                x = 0;
                int val = 4;
                //開始コードの描画
                for (int k = 0; k < 3; k++)
                {
                    int fat = 0;
                    if ((START_CODE & (val >> k)) != 0) { fat = 1; }

                    //黒の時
                    if (i > 0 && (k % 2) == 0)
                    {
                        // Each bar is written as one vertical line per pixel column,
                        // LineWidth[fat] lines in all, each stroked 1 px wide.
                        for (int l = 0; l < LineWidth[fat]; l++)
                        {
                            xt.WriteStartElement("line");
                            // pX in mm becomes pixels by / 25.4 * 96, then x and the column offset
                            // l are added, so a 5 px bar is five adjacent lines one pixel apart; y
                            // values stay in mm.
                            xt.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString(pX / 25.4 * 96 + x + l) + "px");
                            xt.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
                            xt.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString(pX / 25.4 * 96 + x + l) + "px");
                            xt.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight) + "mm");
                            xt.WriteAttributeString(PmSvgAttr.Color.Name, "black");//黒
                            xt.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
                            xt.WriteEndElement();
                        }
                    }
                    x += LineWidth[fat];
                }
                // Narrow gap between start code and the first digit.
                x += LineWidth[0];

                for (int j = 0; j < otext.Length; j++)
                {
                    //一文字ごとの印刷開始位置に文字を出力する
                    if (i > 0 && pTw && !pKintou)
                    {
                        xt.WriteStartElement("text");

                        // Per-character text at textY in mm and the digit's first bar position in
                        // px.
                        xt.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(textY) + "mm");
                        xt.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX / 25.4 * 96 + x) + "px");
                        // GetName(1033) returns the family name for the English (United States)
                        // culture.
                        xt.WriteAttributeString(PmSvgAttr.FontName.Name, pFont.FontFamily.GetName(1033));
                        xt.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(pFont.Size) + "pt");

                        // Bold text gets Color and Bold attributes and other text gets PaintColor;
                        // italic, strike-out and underline each add an attribute, with strike-out
                        // and underline combined into one value when both are set.
                        if (pFont.Bold)
                        {
                            xt.WriteAttributeString(PmSvgAttr.Color.Name, "black");
                            xt.WriteAttributeString(PmSvgAttr.Bold.Name, "70");		//文字の太さ
                        }
                        else
                        {
                            xt.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");//文字の描き色
                        }

                        if (pFont.Italic)
                        {
                            xt.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
                        }

                        if (pFont.Strikeout)
                        {
                            if (pFont.Underline)
                            {
                                xt.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");	//取り消し線、下線付き
                            }
                            else
                            {
                                xt.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");			//取り消し線
                            }
                        }
                        else if (pFont.Underline)
                        {
                            xt.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");		//下線
                        }

                        xt.WriteString(otext.Substring(j, 1));
                        xt.WriteEndElement();
                    }

                    int pos = BARCODE_ID.IndexOf(otext.Substring(j, 1));
                    // The writer is closed before throwing; on pass 0 only the document start and
                    // the svg start tag have been written at that point.
                    if (pos == -1)
                    {
                        xt.Close();
                        throw (new errNEC2of5BadChar());
                    }

                    // Mask 16 reads the digit pattern from bit 4 down.
                    val = 16;

                    for (int k = 0; k < 5; k++)
                    {

                        int fat = 0;
                        if ((NEC2of5_CODE_TABLE[pos] & (val >> k)) != 0) { fat = 1; }

                        //黒の時
                        if (i > 0 && (k % 2) == 0)
                        {
                            // Same per-pixel run of 1px lines as the start code, here for a digit
                            // bar.
                            for (int l = 0; l < LineWidth[fat]; l++)
                            {
                                xt.WriteStartElement("line");
                                xt.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString(pX / 25.4 * 96 + x + l) + "px");
                                xt.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
                                xt.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString(pX / 25.4 * 96 + x + l) + "px");
                                xt.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight) + "mm");
                                xt.WriteAttributeString(PmSvgAttr.Color.Name, "black");	//黒
                                xt.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
                                xt.WriteEndElement();
                            }
                        }
                        x += LineWidth[fat];
                    }
                    // Narrow gap after each digit.
                    x += LineWidth[0];
                }

                val = 4;
                //終了コードの描画
                for (int j = 0; j < 3; j++)
                {
                    int fat = 0;
                    if ((STOP_CODE & (val >> j)) != 0) { fat = 1; }

                    //黒の時
                    if (i > 0 && (j % 2) == 0)
                    {
                        // Same per-pixel line run for the stop code's bars.
                        for (int l = 0; l < LineWidth[fat]; l++)
                        {
                            xt.WriteStartElement("line");
                            xt.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString(pX / 25.4 * 96 + x + l) + "px");
                            xt.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
                            xt.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString(pX / 25.4 * 96 + x + l) + "px");
                            xt.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight) + "mm");
                            xt.WriteAttributeString(PmSvgAttr.Color.Name, "black");//黒
                            xt.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
                            xt.WriteEndElement();
                        }
                    }
                    x += LineWidth[fat];
                }

                //文字を均等に配置する
                if (i > 0 && pTw && pKintou)
                {
                    // Width less one font size in pixels (points / 72 * 96) and 3.78 px, spread
                    // over n - 1 steps; 3.78 and 1.89 px equal 1 mm and 0.5 mm at 96 per inch,
                    // matching the 0.1 cm and 0.05 cm offsets in the drawing methods.
                    float stepw = (float)((x - pFont.SizeInPoints / 72f * 96f - 3.78f) / Math.Max(otext.Length - 1, 1));//Pixel換算

                    for (int j = 0; j < otext.Length; j++)
                    {
                        xt.WriteStartElement("text");

                        xt.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(textY) + "mm");
                        // Each character starts 1.89 px in from pX plus its step.
                        xt.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX / 25.4 * 96 + j * stepw + 1.89f) + "px");
                        xt.WriteAttributeString(PmSvgAttr.FontName.Name, pFont.FontFamily.GetName(1033));
                        xt.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(pFont.Size) + "pt");

                        if (pFont.Bold)
                        {
                            xt.WriteAttributeString(PmSvgAttr.Color.Name, "black");
                            xt.WriteAttributeString(PmSvgAttr.Bold.Name, "70");		//文字の太さ
                        }
                        else
                        {
                            xt.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");//文字の描き色
                        }

                        if (pFont.Italic)
                        {
                            xt.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
                        }

                        if (pFont.Strikeout)
                        {
                            if (pFont.Underline)
                            {
                                xt.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");	//取り消し線、下線付き
                            }
                            else
                            {
                                xt.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");			//取り消し線
                            }
                        }
                        else if (pFont.Underline)
                        {
                            xt.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");		//下線
                        }

                        xt.WriteString(otext.Substring(j, 1));
                        xt.WriteEndElement();
                    }
                }
                if (i == 0)
                {
                    //指定幅に収まる線幅を求める
                    pMinLineWidth = (int)((pWidth / 25.4 * 96) / x);

                    // Too narrow a width still writes at 1 px, so the SVG can exceed pWidth.
                    if (pMinLineWidth == 0)
                    {
                        pMinLineWidth = 1;
                    }
                }

            }

            // This writer checks only Seihin, not the date or stop flags, and writes a red 9-point
            // SAMPLE text when it is clear.
            if (!cm.Seihin)
            {
                System.Drawing.Font sampleFont = new Font("Times New Roman", 9);

                // 文字属性書き込み
                xt.WriteStartElement("text");

                xt.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(pY + 5) + "px");
                xt.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX) + "px");

                xt.WriteAttributeString(PmSvgAttr.FontName.Name, sampleFont.FontFamily.GetName(1033));

                xt.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(sampleFont.Size) + "pt");
                xt.WriteAttributeString(PmSvgAttr.PaintColor.Name, "RED");		//文字の描き色

                xt.WriteString("SAMPLE");

                xt.WriteEndElement();

            }

            // Closes the svg element and the document, then flushes and closes the file.
            xt.WriteEndElement();
            xt.WriteEndDocument();
            xt.Flush();
            xt.Close();
        }
    }
}
