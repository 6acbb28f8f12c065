/*
 * Draws Code 39 barcodes with System.Drawing. The output goes either onto a caller-supplied
 * Graphics or onto a temporary canvas that is saved as an image file, and WriteSVG writes the same
 * bar layout as an SVG file. Each public Draw, DrawDelicate, DrawDirect or WriteSVG call copies
 * its arguments into shared instance fields and then runs a private worker that reads those
 * fields, so one instance must not serve two draws at the same time. Every worker wraps the text
 * in asterisks and looks up a 9-bit pattern for each character; bars and spaces alternate, and a
 * set bit makes an element wide. Properties set before a call, such as font, text layout, asterisk
 * text, rotation and bar adjustments, apply to every later call.
 */
using System;
using System.Text;
using System.Drawing;
using System.Xml;
using System.Text;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace Pelrira.BarCode {
    /// <summary>
    /// Code39クラスはバーコードのCode39を描画します。
    /// </summary>
    /// <remarks>有償の体験版をダウンロードして、試用期間は製品版と同じ機能をご利用いただけます。
    /// (購入検討に便利な製品ガイドのサンプルと思ってください)<br/>
    /// </remarks>
    /// <example>
    /// 次のソースコードをペーストし、F5キーを押してください。 
    /// <code>
    /// using System;
    /// 
    /// class Sample
    /// {
    ///     public static void Main()
    ///     {
    ///         String fileName = "code39";
    /// 
    ///         Graphics g = PmGraphics.bitmapData(200, 200, ImageFormat.Bmp);
    /// 
    ///         Code39 Code39 = new Code39(g);
    ///         Code39.Draw("12345", 30, 30, 40, 10);
    ///         Code39.DrawDelicate("12345", 130, 70, 1, 10);
    /// 
    ///         g.Transform = Code39.Rotate(90, 10, 70, 10);
    ///         Code39.Draw("12345", 10, 70, 40, 10);
    /// 
    ///         PmGraphics.outputPNG(fileName);
    /// 
    ///         g.Dispose();
    /// 
    ///         Process.Start(PmGraphics.TempFullName);
    ///     }
    /// }
    /// </code>
    /// </example>

    internal class Code39 : IBarCode {
        /// <summary>
        /// Target surface for drawing. File-mode workers swap it for a temporary canvas and put the
        /// saved value back afterwards; with the file-path constructor it is never assigned and
        /// stays null.
        /// </summary>
        private Graphics pG = null;
        /// <summary>
        /// pX, pY, pWidth and pHeight hold the box of the current call. Every Draw* call overwrites
        /// them, and file mode forces pX and pY to 0 because the barcode then has a canvas of its
        /// own.
        /// </summary>
        private float pX = 0;
        private float pY = 0;
        private float pWidth = 0;
        private float pHeight = 0;
        /// <summary>
        /// Rotation in degrees. In direct mode it becomes a transform on pG; in file mode it is
        /// passed to Util.SaveRotateImage instead.
        /// </summary>
        private float pAngle = 0;

        private Common cm;
        /// <summary>
        /// SVG output path set by WriteSVG; pWriteSVG may append ".svg" to it.
        /// </summary>
        private string pFilePath;

        /// <summary>
        /// Dot adjustments added to black and white element widths. Each field is exposed through
        /// two properties, KuroBarChousei/BlackBarAdjusterByDot and
        /// ShiroBarChousei/WhiteBarAdjusterByDot.
        /// </summary>
        private float pKuroBarChousei = 0;
        private float pShiroBarChousei = 0;
        /// <summary>
        /// Path given to the file-path constructor. Each Draw* call falls back to it when no path
        /// is passed to the call itself.
        /// </summary>
        private string _imgFilePath = null;
        /// <summary>
        /// Unit handed to cm.GetCanvasAndGraphics when Draw or DrawDirect builds a canvas;
        /// DrawDelicate uses it to convert the height.
        /// </summary>
        private GraphicsUnit _unit;
        /// <summary>
        /// Effective path of the current call. When it is non-null, the workers run in file mode
        /// instead of drawing on pG.
        /// </summary>
        private string pImgFilePath = null;
        /// <summary>
        /// Read only by pDrawDirect. When true, the odd-width rule that makes wide elements three
        /// times the narrow width is skipped, so they stay at 2.5 times.
        /// </summary>
        private bool pJustWidth = false;

        /// <summary>
        /// The workers pass this field by ref to cm.GetParaBarcodeOffice, so that call can replace
        /// the font during a draw.
        /// </summary>
        private Font pFont = new Font("Arial", 9);
        /// <summary>
        /// Narrow element width. DrawDirect and WriteSVG overwrite it while they work out a fitting
        /// width, so its value after a call depends on the last call made.
        /// </summary>
        private float pMinLineWidth = 2;

        private string pCode = "";
        /// <summary>
        /// pTw switches the text under the bars on or off. pKintou chooses between text spread
        /// evenly over the width (true) and text placed under each character's own bars (false).
        /// </summary>
        private bool pTw = true;
        private bool pKintou = true;
        /// <summary>
        /// Used only together with a non-zero pAngle in direct mode: it scales the rotation origin
        /// and is applied through ScaleTransform.
        /// </summary>
        private float _scale = 1;
        /// <summary>
        /// Controls only whether the asterisks are printed as text; the bars of the start and stop
        /// characters are always drawn.
        /// </summary>
        private Boolean pDispStartStopCode = true;
        private ImageFormat _imgFormat = ImageFormat.Png;

        /// <overloads>コンストラクタ内で描画オブジェクトを設定します。</overloads>
        /// <summary>
        /// 出力場所に直接描画します。
        /// </summary>
        /// <param name="g">直接描画する出力場所を指定します。</param>
        public Code39(Graphics g) {
            // Direct mode: _imgFilePath is null, so every draw renders onto g unless the call
            // itself passes a path.
            pG = g;
            cm = new Common();
            _imgFilePath = null;
            _imgFormat = ImageFormat.Png;
            _unit = GraphicsUnit.Pixel;
        }

        /// <summary>
        /// 該当メソッドの引数なし描画時に、イメージファイルを作成します。
        /// </summary>
        /// <param name="imgFilePath">描画時に出力するファイルを絶対パスで指定します。</param>
        /// <param name="imgFormat">System.Drawing.Imaging.ImageFormatクラスの表示形式を指定します。</param>
        public Code39(string imgFilePath, ImageFormat imgFormat) {
            // File mode: pG is left unset, so draws here depend on a path being present; the dpi
            // starts at 96.
            cm = new Common();
            cm.dpi = 96;

            _imgFilePath = imgFilePath;
            _imgFormat = imgFormat;
            _unit = GraphicsUnit.Pixel;
        }

        /// <summary>テキストの表示有無を指定します</summary>
        /// <value>bool型の値を指示して下さい。</value>
        /// <remarks>
        /// Trueを指定すると、バーコードのテキストを表示します。<br />
        /// Falseを指定すると、バーコードのテキストを表示しません。<br />
        /// Trueが省略値です。
        /// </remarks>
        public bool TextWrite {
            // Read by all the workers; when it is false, no text is drawn whatever TextKintou
            // says.
            get {
                return pTw;
            }
            set {
                pTw = value;
            }
        }

        /// <summary>テキストをバーコードの文字数と同じ数に均等に配分するかどうかを指定します</summary>
        /// <value>bool型の値を指示して下さい。</value>
        /// <remarks>
        /// Trueを指定すると、バーコードのテキストをバーコードの幅に均等に配分して表示します。<br />
        /// Falseを指定すると、バーコードのテキストをバーコードの下に表示します。<br />
        /// Trueが省略値です。<br />
        /// TextWriteがFalseの場合、本プロパティの値に関係なく、テキストが表示されません。Falseが固定となります。
        /// </remarks>
        /// <example>
        /// 次のコードを貼り付けて、F5キーを押してください。<br/>
        /// 以下の<a href="bar_sample.png">画像</a>ようなバーコードが書き出されます。<br />
        /// もし、PNG形式の情報を提供する拡張可能フォーマットについては<a href="https://libgd.github.io/manuals/2.3.0/files/png-c.html">こちら</a>参照
        /// <code>
        /// using System;
        /// using System.Drawing;
        /// using System.Drawing.Imaging;
        ///
        /// class Sample
        /// {
        ///     public static void Main()
        ///     {
        ///         String fileName = "/tmp/Code39";
        ///
        ///         Graphics g = PmGraphics.bitmapData(200, 200, ImageFormat.Png);
        ///
        ///         Code39 Code39 = new Code39(g);
        ///
        ///         Code39.TextKintou = false;
        ///         Code39.Draw("12345A", 30, 30, 40, 10);
        ///
        ///         PmGraphics.outputPNG(fileName);
        ///
        ///         Console.WriteLine("書き出し: {0}", PmGraphics.TempFullName);
        /// 
        ///         g.Dispose();
        ///
        ///         Process.Start(PmGraphics.TempFullName);
        ///     }
        /// }
        /// </code>
        /// </example>
        public bool TextKintou {
            // Read only when TextWrite is true. False makes the workers record each printed
            // character's left edge and draw the character there.
            get {
                return pKintou;
            }
            set {
                pKintou = value;
            }
        }

        /// <summary>描画に使用するフォントを指定します。</summary>
        /// <value><c>System.Drawing.Font</c>　クラスの値で指示して下さい。</value>
        /// <remarks>
        /// 描画に使用するフォントを指定したい場合は、<c>System.Drawing.Font</c> クラスのインスタンスを用意し、指定して下さい。<br />
        /// 指定しない場合の既定値は<c>フォント名：Arial</c>、<c>フォントスタイル：標準</c>、<c>ポイント：9</c>となります。<br />
        /// バーコードの幅と高さに合わせて描画していますので、
        /// バーコード描画前にフォント設定をしてください。
        /// </remarks>
        /// <example><code>
        /// 次のコードを貼り付けて、F5キーを押してください。<br />
        /// フォントの完成を作成します。<br />
        /// 指定しない場合と同じですが、指定の方法の参考です。<br />
        /// コードで指定しているフォントはWindowsパソコンでは、通常インストールされていないフォントですが、Linuxではインストールされています。
        ///
        /// <code>
        /// using System;
        /// using System.Drawing;
        /// using System.Drawing.Imaging;
        /// 
        /// class Sample
        /// {
        ///     public static void Main()
        ///     {
        ///         String fileName = "/tmp/Code39";
        /// 
        ///         Graphics g = PmGraphics.bitmapData(200, 200, ImageFormat.Png);
        /// 
        ///         Code39 Code39 = new Code39(g);
        /// 
        ///         Color cl = Color.FromArgb(0, 0, 0);
        ///         Brush cbrush = new SolidBrush(cl);
        ///
        ///         var fontFamily = new FontFamily("Noto Sans Mono CJK TC");
        ///         var fontStyle = new FontStyle();
        ///         var font = new Font(fontFamily, 12, fontStyle, GraphicsUnit.Pixel);
        ///
        ///         Code39.TextKintou = false;
        ///         Code39.TextFont = font;
        ///         Code39.Draw("12345A", 30, 30, 40, 10);
        /// 
        ///         PmGraphics.outputPNG(fileName);
        ///
        ///         Console.WriteLine("書き出し: {0}", PmGraphics.TempFullName);
        /// 
        ///         g.Dispose();
        /// 
        ///         Process.Start(PmGraphics.TempFullName);        
        ///     }
        /// }
        /// </code>
        /// </code>
        /// </example>
        public Font TextFont {
            // Set this before drawing, because the spread-text gap is computed from the font's
            // size in points.
            get {
                return pFont;
            }
            set {
                pFont = value;
            }
        }

        /// <summary>バーコードを時計回りに回転させます。</summary>
        /// <value>回転角度を度で指示します。</value>
        /// <remarks>
        /// 時計回りに回転させます。左上を中心に回転します。
        /// </remarks>
        /// <example>
        /// 次のコードを貼り付けて、F5キーを押してください。
        /// <code>
        /// using System;
        /// using System.Drawing;
        /// using System.Drawing.Imaging;
        ///
        /// class Sample
        /// {
        ///     public static void Main()
        ///     {
        ///         String fileNameIn = "/tmp/Code39-1";
        ///         String fileNameOut = "/tmp/Code39-2";
        ///
        ///         Graphics g = PmGraphics.bitmapData(200, 200, ImageFormat.Png);
        /// 
        ///         Code39 Code39 = new Code39(g);
        ///
        ///         Color cl = Color.FromArgb(0, 0, 0);
        ///         Brush cbrush = new SolidBrush(cl);
        ///
        ///         var fontFamily = new FontFamily("Noto Sans Mono CJK TC");
        ///         var fontStyle = new FontStyle();
        ///         var font = new Font(fontFamily, 12, fontStyle, GraphicsUnit.Pixel);
        ///
        ///         Code39.TextKintou = false;
        ///         Code39.TextFont = font;
        ///         Code39.Draw("12345A", 30, 30, 40, 10);
        ///
        ///         font.Dispose();
        /// 
        ///         PmGraphics.outputPNG(fileNameIn);
        ///
        ///         g.Dispose();
        ///
        ///         g = Graphics.FromImage(Image.FromFile(PmGraphics.TempFullName));;
        ///
        ///         Brush bbrush = new SolidBrush(Color.White);
        ///         g.FillRectangle(bbrush, new RectangleF(0, 0, 200, 200));
        ///
        ///         Code39 = new Code39(g);
        ///
        ///         Code39.TextKintou = false;
        ///         Code39.TextFont = font;
        ///         Code39.RotateAngle = 45;
        ///         Code39.Draw("12345B", 40, 90, 120, 10);
        /// 
        ///         PmGraphics.outputPNG(fileNameOut);
        ///
        ///         Console.WriteLine("書き出し: {0}", PmGraphics.TempFullName);
        ///
        ///         g.Dispose();
        ///
        ///         Process.Start(PmGraphics.TempFullName);
        ///     }
        /// }
        /// </code>
        /// </example>
        public float RotateAngle {
            // Applied at the start of each draw, so changing it has no effect on barcodes already
            // drawn.
            get {
                return pAngle;
            }
            set {
                pAngle = value;
            }
        }

        /// <summary>
        /// Only takes effect when RotateAngle is non-zero and the draw targets pG directly.
        /// </summary>
        internal float DrawScale {
            get {
                return _scale;
            }
            set {
                _scale = value;
            }
        }

        /// <summary>
        /// バーコードの前後にあるアスタリスクの表示の有無を指定します。
        /// </summary>
        /// <value>bool型の値を指示して下さい。</value>
        /// <remarks>
        /// <para>
        /// Trueを指定すると、バーコードの前後にアスタリスクを表示します。
        /// </para>
        /// <para>
        /// Falseを指定すると、バーコードの前後にアスタリスクを表示しません。
        /// </para>
        /// <para>Trueが省略値です。</para>
        /// </remarks>
        /// <example>
        /// 次のコードを貼り付けて、F5キーを押してください。
        /// <code>
        /// using System;
        /// using System.Drawing;
        /// using System.Drawing.Imaging;
        ///
        /// class Sample
        /// {
        ///     public static void Main()
        ///     {
        ///         String fileName = ".dispasterisk";
        ///
        ///         Graphics g = PmGraphics.bitmapData(200, 200, ImageFormat.Bmp);
        ///         
        ///         Code39 Code39 = new Code39(g);
        ///
        ///         Code39.DispStartStopCode = false;
        ///         Code39.Draw("12345", 30, 30, 40, 10);
        ///
        ///         PmGraphics.outputPNG(fileName);
        ///
        ///         g.Dispose();
        ///
        ///         Process.Start(PmGraphics.TempFullName);
        ///     }
        /// }
        /// </code>
        /// </example>
        public Boolean DispStartStopCode {
            // False removes only the asterisk text; the encoded start and stop bars stay, so the
            // barcode remains readable.
            get {
                return pDispStartStopCode;
            }
            set {
                pDispStartStopCode = value;
            }
        }

        /// <summary>指定した幅でバーコードを描画します。</summary>
        /// <value>重なった <c>bool型</c> を指示して下さい。</value>
        /// <remarks>
        /// Falseを指定すると、バーコードの高さを自動調整し、指定した幅でバーコードを描画しません。<br />
        /// Trueを指定すると、バーコードの高さを自動調整する際、バーコードの幅を線幅単位で縮めて、指定した幅で描画します。<br />
        /// 一律太さの調整が不可となります。<br />
        /// Falseが省略値です。
        /// </remarks>
        public bool JustWidthInDrawDirect {
            // Only pDrawDirect reads this value; Draw, DrawDelicate and WriteSVG ignore it.
            get {
                return pJustWidth;
            }
            set {
                pJustWidth = value;
            }
        }

        /// <summary>
        /// バーの幅に調整（プラス・マイナス可）する調整値を指し示します。
        /// </summary>
        /// <value>ドット数で数値をしさしてください。</value>
        /// <remarks>
        /// バーの幅に調整（プラス・マイナス可・単位はドット）する調整値です。<br />
        /// たとえば、黒バーの幅を1ドット広くしたい場合、1を指定してください。
        /// </remarks>
        public float KuroBarChousei {
            // Same field as BlackBarAdjusterByDot. It is added to black bar widths in DrawDelicate
            // and DrawDirect; Draw's fixed-unit metafile ignores it.
            get {
                return pKuroBarChousei;
            }
            set {
                pKuroBarChousei = value;
            }
        }

        /// <summary>
        /// 黒のバーの幅に調整（マイナス可）するドット数を指し示します。
        /// </summary>
        /// <value>ドット数で数値をしさしてください。</value>
        /// <remarks>
        /// バーの幅に調整（プラスも可（推奨しません））する調整値です。<br />
        /// たとえば、黒のバーの幅を1ドット細くしたい場合、-1を指定してください。
        /// </remarks>
        /// <example><code>
        /// using System;
        /// using System.Drawing;
        /// using System.Drawing.Imaging;
        ///
        /// class Sample
        /// {
        ///     public static void Main()
        ///     {
        ///         String fileName = "/tmp/Code39-";
        ///
        ///         Graphics g = PmGraphics.bitmapData(200, 200, ImageFormat.Png);
        ///
        ///         Code39 Code39 = new Code39(g);
        ///
        ///         Code39.DispStartStopCode = false;
        ///         Code39.Draw("12345", 100, 30, 40, 10);
        ///
        ///         Code39.Draw("12345", 100, 50, 40, 10);
        ///
        ///         Code39.KuroBarChousei = 1;  // 「1」ドットだけ黒のバーを広くします。
        ///         Code39.Draw("12345", 100, 70, 40, 10);
        ///
        ///         PmGraphics.outputPNG(fileName);
        ///
        ///         g.Dispose();
        ///
        ///         Process.Start(PmGraphics.TempFullName);
        ///     }
        /// }
        /// </code>
        /// </example>
        public float BlackBarAdjusterByDot {
            // Alias of KuroBarChousei; both read and write pKuroBarChousei.
            get {
                return pKuroBarChousei;
            }
            set {
                pKuroBarChousei = value;
            }
        }

        /// <summary>
        /// シロのバーの幅に調整（プラスも可）するドット数を指し示します。
        /// </summary>
        /// <value>ドット数で数値をしさしてください。</value>
        /// <remarks>
        /// バーの幅に調整（マイナスも可（推奨しません））する調整値です。<br />
        /// たとえば、白のバーの幅を1ドット広くしたい場合、1を指定してください。
        /// </remarks>
        /// <example><code>
        ///
        /// using System;
        /// using System.Drawing;
        /// using System.Drawing.Imaging;
        ///
        /// class Sample
        /// {
        ///     public static void Main()
        ///     {
        ///         String fileName = "/tmp/Code39-shiro";
        ///
        ///         Graphics g = PmGraphics.bitmapData(200, 200, ImageFormat.Png);
        ///
        ///         Code39 Code39 = new Code39(g);
        ///
        ///         Code39.DispStartStopCode = false;
        ///         Code39.Draw("12345", 100, 30, 40, 10);
        ///
        ///         Code39.Draw("12345", 100, 50, 40, 10);
        ///
        ///         Code39.ShiroBarChousei = 1;  // 「1」ドットだけ白のバーを広くします。
        ///         Code39.Draw("12345", 100, 70, 40, 10);
        ///
        ///         PmGraphics.outputPNG(fileName);
        ///
        ///         g.Dispose();
        ///
        ///         Process.Start(PmGraphics.TempFullName);
        ///     }
        /// }
        /// </code>
        /// </example>
        public float ShiroBarChousei {
            // Same field as WhiteBarAdjusterByDot. It is added to space widths and to the gap
            // between characters in DrawDelicate and DrawDirect.
            get {
                return pShiroBarChousei;
            }
            set {
                pShiroBarChousei = value;
            }
        }

        /// <summary>
        /// 白のバーの幅に調整（プラスも可（推奨しません））するドット数を指し示します。
        /// </summary>
        /// <value>ドット数で数値をしさしてください。</value>
        /// <remarks>
        /// バーの幅に調整（マイナスも可（推奨しません））する調整値です。<br />
        /// たとえば、白のバーの幅を1ドット広くしたい場合、1を指定してください。
        /// </remarks>
        /// <example><code>
        ///
        /// using System;
        /// using System.Drawing;
        /// using System.Drawing.Imaging;
        ///
        /// class Sample
        /// {
        ///     public static void Main()
        ///     {
        ///         String fileName = "/tmp/Code39-shiro";
        ///
        ///         Graphics g = PmGraphics.bitmapData(200, 200, ImageFormat.Png);
        ///
        ///         Code39 Code39 = new Code39(g);
        ///
        ///         Code39.DispStartStopCode = false;
        ///         Code39.Draw("12345", 100, 30, 40, 10);
        ///
        ///         Code39.Draw("12345", 100, 50, 40, 10);
        ///
        ///         Code39.WhiteBarAdjusterByDot = -1;  // 「1」ドットだけ白のバーを狭くします。
        ///         Code39.Draw("12345", 100, 70, 40, 10);
        ///
        ///         PmGraphics.outputPNG(fileName);
        ///
        ///         g.Dispose();
        ///
        ///         Process.Start(PmGraphics.TempFullName);
        ///     }
        /// }
        /// </code>
        /// </example>
        public float WhiteBarAdjusterByDot {
            // Alias of ShiroBarChousei; both read and write pShiroBarChousei.
            get {
                return pShiroBarChousei;
            }
            set {
                pShiroBarChousei = value;
            }
        }


        /// <summary>コンストラクタで出力場所を指定していませんが、<br/>drawメソッドを引数無しで使用した際に書き出す画像を作成する画像描画単位を指し示します。</summary>
        /// <value>重なった <c>GraphicsUnit</c> を指示して下さい。</value>
        /// <remarks>
        /// コンストラクタで出力場所を指定していませんが、<br/>
        /// drawメソッドを引数無しで使用した際に書き出す画像を作成する画像描画単位を指し示します。<br />
        /// 指定しないと、<c>GraphicsUnit.Pixel</c> となります。
        /// </remarks>
        public GraphicsUnit ImgDrawUnit {
            // Also used by DrawDelicate in file mode to convert the height before the canvas is
            // built.
            get {
                return _unit;
            }
            set {
                _unit = value;
            }
        }

        /// <summary>
        /// drawメソッドを引数無しで使用した際に書き出す画像を作成する画像の解像度（dpi）を指し示します。
        /// </summary>
        /// <value>数値で指示してください。</value>
        /// <remarks>
        /// drawメソッドを引数無しで使用した際に書き出す画像を作成する画像の解像度（dpi）を指し示します。<br />
        /// 指定しないと、96 dpiとなります。
        /// </remarks>
        public float ImgDpi {
            // Reads and writes the dpi held on cm. A file-mode draw sets dpi to 96 when it is 0
            // and reassigns cm after drawing.
            get {
                return cm.dpi;
            }
            set {
                cm.dpi = value;
            }
        }

        /// <summary>
        /// Codeを描画します。
        /// </summary>
        /// <param name="code">描画するバーコード番号を指定します。</param>
        /// <param name="x">描画する左上の位置をX位置（ポイント）で指定します。</param>
        /// <param name="y">描画する左上の位置をY位置（ポイント）で指定します。</param>
        /// <param name="width">描画する幅をポイントで指定します。冗長化無しで描画する幅です。</param>
        /// <param name="height">描画する高さをポイントで指定します。冗長化無しで描画する幅です。</param>
        public void Draw(string code, float x, float y, float width, float height) {
            // Passing a null path lets the constructor's path decide between direct mode and file
            // mode.
            Draw(code, x, y, width, height, null);
        }

        /// <summary>
        /// Codeを描画します。
        /// </summary>
        /// <param name="code">描画するバーコード番号を指定します。</param>
        /// <param name="x">描画する左上の位置をX位置（ポイント）で指定します。</param>
        /// <param name="y">描画する左上の位置をY位置（ポイント）で指定します。</param>
        /// <param name="width">描画する幅をポイントで指定します。冗長化無しで描画する幅です。</param>
        /// <param name="height">描画する高さをポイントで指定します。冗長化無しで描画する幅です。</param>
        /// <param name="imgFilePath">指定した絶対パスにPNG形式でファイルを作成します（画像ファイルをフルパスで指定します）。</param>

        public void Draw(string code, float x, float y, float width, float height, string imgFilePath) {
            Common drawSave = null;

            // The arguments are stored in fields because pDraw takes no parameters and reads them
            // from there.
            pX = x;
            pY = y;
            pCode = code;
            pWidth = width;
            pHeight = height;
            pImgFilePath = this._imgFilePath;
            // A per-call path overrides the one given to the constructor.
            if (imgFilePath != null) {
                pImgFilePath = imgFilePath;
            }

            if (pImgFilePath != null) {
                // The clone is taken before the dpi default is applied, and cm is reassigned to it
                // in the finally block.
                drawSave = cm.Clone();
                if (cm.dpi == 0) {
                    cm.dpi = 96;
                }

                // In file mode the barcode is drawn at the canvas origin; the caller's x and y are
                // not used.
                pX = 0;
                pY = 0;
            }

            try {
                pDraw();
            } finally {
                // The clone is restored only when one was taken. It is also restored when pDraw
                // throws.
                if (pImgFilePath != null) {
                    cm = drawSave;
                }
            }
        }

        /// <summary>
        /// Measures the barcode in fixed units (narrow 4, wide 10), records the bars into a
        /// metafile whose frame is that many pixels wide, and then stretches the metafile into pX,
        /// pY, pWidth, pHeight. Because of this the bar ratios stay the same for any requested
        /// width, and the bar adjustment properties are not applied.
        /// </summary>
        private void pDraw() {
            // Both flags are checked before anything is drawn or any canvas is created.
            if (cm.flgDateOut)
                throw new Exception("試用期間が終了しています。");

            if (cm.flgStopLicense)
                throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");

            // The code passes through cm.GetParaBarcodeOffice, which can also change pFont and
            // pHeight by ref, and is then upper-cased, so lower-case letters map onto valid
            // characters. The asterisks are added even when DispStartStopCode is false.
            string printCode = "*" + cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight).ToUpper() + "*";

            Bitmap bt = null;
            Graphics gStart = null;
            // The caller's Graphics is kept in gStart and restored after saving. pWidth and
            // pHeight are passed by ref, so the canvas call can change them.
            if (pImgFilePath != null) {
                gStart = pG;
                pG = cm.GetCanvasAndGraphics(ref pWidth, ref pHeight, _unit, cm.dpi, pTw, pFont, _imgFormat, ref bt);
            }
            // Saved so the transform can be put back at the end and on the bad-character exit.
            Matrix orgMatrix = pG.Transform;

            // Rotation is applied to pG only in direct mode; in file mode the finished bitmap is
            // rotated by Util.SaveRotateImage.
            if (pAngle != 0 && (pImgFilePath == null)) {
                Matrix mr = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
                pG.Transform = mr;
                mr.Dispose();
                pG.ScaleTransform(_scale, _scale);
            }

            int xHeight;

            // Pixel height of the metafile frame; the bars fill it fully.
            xHeight = (int)cm.ToPixel(pG, pHeight);

            // Fixed unit widths with a 2.5 ratio. The final size comes only from stretching, so
            // their absolute values only set the metafile's resolution.
            float narrow = 4;
            float wide = 10;
            float[] aryWidth = { narrow, wide };
            // Position in this string selects the pattern in code39Code. Any character not in it,
            // including lower-case letters that survive ToUpper, raises errCode39BadChar.
            string strChar = "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ-. *$/+%";
            // One 9-bit pattern per character of strChar, at the same index. The loops read it
            // from bit 8 down to bit 0, and a set bit selects the wide width.
            int[] code39Code = {
                289,
                97,
                352,
                49,
                304,
                112,
                37,
                292,
                100,
                52,
                265,
                73,
                328,
                25,
                280,
                88,
                13,
                268,
                76,
                28,
                259,
                67,
                322,
                19,
                274,
                82,
                7,
                262,
                70,
                22,
                385,
                193,
                448,
                145,
                400,
                208,
                133,
                388,
                196,
                148,
                168,
                162,
                138,
                42
            };

            // Total width in units, used as the metafile frame width and as the divisor that maps
            // units onto pWidth.
            float lnWidth = 0;

            // Measuring pass. For example, a character whose pattern has three set bits adds 3*10
            // + 6*4 = 54 units, plus the 4-unit gap, for 58 units.
            for (int i = 0; i < printCode.Length; i++) {
                string strPrintChar = printCode.Substring(i, 1);
                int index = strChar.IndexOf(strPrintChar);
                // The bad character is found during measuring, before any bar is drawn. The
                // transform and the temporary canvas are undone so pG is back to its saved state
                // before the throw.
                if (index == -1) {
                    if (pAngle != 0 && (pImgFilePath == null)) {
                        pG.Transform = orgMatrix;
                    }
                    if (pImgFilePath != null) {
                        pG.Dispose();
                        bt.Dispose();
                        pG = gStart;
                    }
                    throw new errCode39BadChar(strPrintChar);
                }
                // Shifting 0x100 right by j tests bit 8 for element 0 and bit 0 for element 8.
                int reader = 0x100;
                for (int j = 0; j < 9; j++) {
                    int index2 = 0;
                    if ((code39Code[index] & (reader >> j)) != 0) {
                        index2 = 1;
                    }
                    lnWidth += aryWidth[index2];
                }
                // A narrow gap follows every character, including the last, so the total includes
                // one trailing gap.
                lnWidth += narrow;
            }

            // idxStart and idxEnd bound the characters that get text. When the asterisks are
            // hidden they skip the first and last, and aryCharWidth shrinks by two to match.
            int idxStart = 0;
            int idxEnd = printCode.Length;
            float[] aryCharWidth = new float[printCode.Length];

            if (pDispStartStopCode == false) {
                idxStart = 1;
                idxEnd = printCode.Length - 1;
                aryCharWidth = new float[printCode.Length - 2];
            }

            // The page unit is switched to Pixel only while the device context is taken, so the
            // metafile frame is interpreted in pixels; the caller's unit is restored right after.
            GraphicsUnit gUnit;
            gUnit = pG.PageUnit;
            pG.PageUnit = GraphicsUnit.Pixel;
            IntPtr DC;
            DC = pG.GetHdc();
            // The frame is lnWidth by xHeight pixels, recorded into an in-memory stream.
            Metafile metafile = new Metafile(new System.IO.MemoryStream(), DC, new RectangleF(0, 0, lnWidth, xHeight), MetafileFrameUnit.Pixel);
            pG.ReleaseHdc(DC);
            Graphics graphics = Graphics.FromImage(metafile);
            graphics.PageUnit = GraphicsUnit.Pixel;

            pG.PageUnit = gUnit;

            // Drawing pass; the characters were already validated by the measuring pass above.
            float xPosi = 0;
            int count = 0;
            for (int i = 0; i < printCode.Length; i++) {
                // count advances only for printed characters, so aryCharWidth[0] holds the left
                // edge of the first printed character.
                if (pTw == true && pKintou == false && (i >= idxStart && i < idxEnd)) {
                    aryCharWidth[count++] = xPosi;
                }
                string strPrintChar = printCode.Substring(i, 1);
                int index = strChar.IndexOf(strPrintChar);
                int reader = 0x100;
                for (int j = 0; j < 9; j++) {
                    int index2 = 0;
                    if ((code39Code[index] & (reader >> j)) != 0) {
                        index2 = 1;
                    }
                    // Even elements are black bars; odd elements are spaces that only move xPosi.
                    if (j % 2 == 0) {
                        graphics.FillRectangle(Brushes.Black, new RectangleF(xPosi, 0, aryWidth[index2], xHeight));
                    }
                    xPosi += aryWidth[index2];
                }
                xPosi += narrow;
            }
            // The recording Graphics is disposed before the metafile is drawn onto pG.
            graphics.Dispose();

            // Stretching maps lnWidth units onto pWidth. For example, 580 units into a width of 40
            // makes each unit 40/580 of the target unit.
            pG.DrawImage(metafile, pX, pY, pWidth, pHeight);
            metafile.Dispose();

            graphics = null;
            metafile = null;

            // xHeight is reset to pHeight rounded, so the text y becomes pY + (xHeight + 0.01 cm)
            // * pHeight / xHeight. For a whole-number height such as 10 the factor is 1, and the
            // text sits 0.01 cm below the bars.
            xHeight = Convert.ToInt32(pHeight);
            if (pTw == true) {
                if (pKintou == false) {
                    for (int i = idxStart; i < idxEnd; i++) {

                        // With asterisks shown, aryCharWidth is indexed by i. With them hidden the
                        // first stored entry belongs to i = 1, so i - 1 is used; each edge is
                        // scaled by pWidth / lnWidth.
                        if (pDispStartStopCode == true) {
                            pG.DrawString(printCode.Substring(i, 1), pFont, Brushes.Black, (pX + aryCharWidth[i] * pWidth / lnWidth), (pY + (xHeight + cm.CmTo(pG, 0.01f)) * pHeight / xHeight));
                        } else {
                            pG.DrawString(printCode.Substring(i, 1), pFont, Brushes.Black, (pX + aryCharWidth[i - 1] * pWidth / lnWidth), (pY + (xHeight + cm.CmTo(pG, 0.01f)) * pHeight / xHeight));
                        }
                    }
                } else {
                    // diN counts the hidden characters: 0 when the asterisks are shown, 2 when
                    // they are hidden.
                    int diN = 0;
                    if (pDispStartStopCode == false) {
                        diN = 2;
                    }
                    // The width left after one character's worth of font size and a 0.1 cm margin
                    // is divided into gaps between the printed characters. For example, 7
                    // characters with the asterisks shown give 6 gaps. With only one printed
                    // character one gap is taken.
                    float dSpaceChar = (pWidth - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / Math.Max(printCode.Length - diN - 1, 1);

                    for (int i = idxStart; i < idxEnd; i++) {
                        // Character i is placed at (i - diN/2) gaps from pX, plus 0.05 cm, so the
                        // first printed character always starts 0.05 cm right of pX.
                        pG.DrawString(printCode.Substring(i, 1), pFont, Brushes.Black, (pX + (i - (diN / 2)) * dSpaceChar + cm.CmTo(pG, 0.05f)), (pY + (xHeight + cm.CmTo(pG, 0.01f)) * pHeight / xHeight));
                    }
                }
            }
            // Called after the bars and text, at pX and 14 points above the bottom of the bars.
            Util.DrawRedText(pG, pX, pY + pHeight - cm.PointTo(pG, 14f));

            // Restores the transform saved at the start, undoing any rotation and scale.
            pG.Transform = orgMatrix;

            // The rotated bitmap is saved first; then the temporary canvas and bitmap are disposed
            // and the caller's Graphics is put back.
            if (pImgFilePath != null) {
                Util.SaveRotateImage(pAngle, bt, pImgFilePath, _imgFormat);
                pG.Dispose();
                bt.Dispose();
                pG = gStart;
            }
        }

        /// <summary>
        /// 冗長化で、Codeを実幅指定で描画します。
        /// </summary>
        /// <param name="code">描画するバーコード番号を指定します。</param>
        /// <param name="x">描画する左上の位置をX位置（ポイント）で指定します。</param>
        /// <param name="y">描画する左上の位置をY位置（ポイント）で指定します。</param>
        /// <param name="minLineWidth">線の幅を指定します。冗長では、1を指定すると自動的に3倍で描画する幅です。</param>
        /// <param name="height">描画する高さをポイントで指定します。</param>
        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height) {
            // A null path lets the constructor's path decide between direct mode and file mode.
            DrawDelicate(code, x, y, minLineWidth, height, null);
        }


        /// <summary>
        /// 冗長化で、Codeを実幅指定で描画します。
        /// </summary>
        /// <param name="code">描画するバーコード番号を指定します。</param>
        /// <param name="x">描画する左上の位置をX位置（ポイント）で指定します。</param>
        /// <param name="y">描画する左上の位置をY位置（ポイント）で指定します。</param>
        /// <param name="minLineWidth">線の幅を指定します。冗長では、1を指定すると自動的に3倍で描画する幅です。</param>
        /// <param name="height">描画する高さをポイントで指定します。</param>
        /// <param name="imgFilePath">指定した絶対パスにPNG形式でファイルを作成します（画像ファイルをフルパスで指定します）。</param>
        /// <example>
        ///  バーコードの描画　前後のアスタリスクを表示しない方法を説明します。<br />
        /// 仕様　<a href="https://www.barcodeus.com/ref-code-39-spec.htm">こちら</a>参照
        ///
        ///
        /// 次のコードを貼り付けて、F5キーを押してください。<br />
        ///  PNG形式で書き出されている<a href="bar_sample.png">画像</a>をdouble clickしてみてください。<br />
        /// もし、PNG形式の情報を提供する拡張可能フォーマットについては<a href="https://libgd.github.io/manuals/2.3.0/files/png-c.html">こちら</a>参照
        /// <code>
        /// using System;
        /// using System.Drawing;
        /// using System.Drawing.Imaging;
        ///
        /// class Sample
        /// {
        ///     public static void Main()
        ///     {
        ///         String fileName = "/tmp/Code39";
        /// 
        ///         Graphics g = PmGraphics.bitmapData(150, 150, ImageFormat.Png);
        ///        
        ///         Code39 Code39 = new Code39(g);
        ///
        ///         Code39.DispStartStopCode = false;
        ///         Code39.DrawDelicate("12345A", 30, 30, 1, 10);
        /// 
        ///         PmGraphics.outputPNG(fileName);
        ///
        ///         g.Dispose();
        ///
        ///         Process.Start(PmGraphics.TempFullName);
        ///     }
        /// }
        /// </code>
        /// </example>
        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height, string imgFilePath) {
            Common drawSave = null;

            pX = x;
            pY = y;
            pCode = code;
            // Only the line width is given; the total barcode width follows from the code's
            // content.
            pMinLineWidth = minLineWidth;
            pHeight = height;
            pImgFilePath = this._imgFilePath;
            if (imgFilePath != null) {
                pImgFilePath = imgFilePath;
            }

            // File mode, as in Draw: cm is cloned, dpi defaults to 96 and the origin is reset to
            // 0.
            if (pImgFilePath != null) {
                drawSave = cm.Clone();
                if (cm.dpi == 0) {
                    cm.dpi = 96;
                }

                pX = 0;
                pY = 0;
            }

            // Unlike Draw and DrawDirect, the cm reassignment below runs only when pDrawDelicate
            // returns normally.
            pDrawDelicate();

            if (pImgFilePath != null) {
                cm = drawSave;
            }
        }

        /// <summary>
        /// Draws the bars straight onto pG at the caller's line width, advancing xPosi by real
        /// widths that include the black and white adjustments. The total width is therefore known
        /// only after the loop, and in file mode the canvas is cropped to it.
        /// </summary>
        private void pDrawDelicate() {
            if (cm.flgDateOut)
                throw new Exception("試用期間が終了しています。");

            if (cm.flgStopLicense)
                throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");

            string printCode = "*" + cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight).ToUpper() + "*";

            Bitmap bt = null;
            Graphics gStart = null;
            if (pImgFilePath != null) {
                // The height is converted from _unit to pixels before the canvas is built, because
                // this canvas is requested in pixels.
                pHeight = cm.ToPixel(_unit, pHeight);
                gStart = pG;
                // A fixed width of 262144 is requested because the barcode width is not known yet;
                // the bitmap is cropped to xPosi before saving.
                pG = cm.GetCanvasAndGraphics(262144, ref pHeight, GraphicsUnit.Pixel, cm.dpi, pTw, pFont, _imgFormat, ref bt);
            }

            // Kept so the transform can be restored at the end and before a bad-character throw.
            Matrix orgMatrix = pG.Transform;
            if (pAngle != 0 && (pImgFilePath == null)) {
                Matrix mr = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
                pG.Transform = mr;
                mr.Dispose();
                pG.ScaleTransform(_scale, _scale);
            }

            // WN and WW are the black narrow and wide widths, NN and NW the white ones; wide is
            // 2.5 times the line width plus the adjustment. With a line width of 2 and no
            // adjustments: WN 2, WW 5, NN 2, NW 5.
            float WN = pMinLineWidth + KuroBarChousei;
            float WW = pMinLineWidth * 2.5f + KuroBarChousei;
            float NN = pMinLineWidth + ShiroBarChousei;
            float NW = pMinLineWidth * 2.5f + ShiroBarChousei;

            // Any line width that is not a multiple of 2, including fractions, uses 3 times for
            // wide. A line width of 1 thus gives wide 3 instead of 2.5, and 1.5 gives 4.5.
            if ((pMinLineWidth % 2) != 0) {
                WW = pMinLineWidth * 3 + KuroBarChousei;
                NW = pMinLineWidth * 3 + ShiroBarChousei;
            }

            // Indices 0 and 1 are the black narrow and wide widths; 2 and 3 are the white ones.
            float[] aryWidth = { WN, WW, NN, NW };

            string strChar = "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ-. *$/+%";
            int[] code39Code = {
                289,
                97,
                352,
                49,
                304,
                112,
                37,
                292,
                100,
                52,
                265,
                73,
                328,
                25,
                280,
                88,
                13,
                268,
                76,
                28,
                259,
                67,
                322,
                19,
                274,
                82,
                7,
                262,
                70,
                22,
                385,
                193,
                448,
                145,
                400,
                208,
                133,
                388,
                196,
                148,
                168,
                162,
                138,
                42
            };

            int idxStart = 0;
            int idxEnd = printCode.Length;

            if (pDispStartStopCode == false) {
                idxStart = 1;
                idxEnd = printCode.Length - 1;
            }

            // xPosi is an absolute position starting at pX. offsetY is 1, so the text x equals
            // xPosi.
            float xPosi = pX;
            float offsetY = 1;

            for (int i = 0; i < printCode.Length; i++) {
                if (pTw == true && pKintou == false && (i >= idxStart && i < idxEnd)) {
                    // Non-spread text is drawn at the left edge of the character's first bar, 0.01
                    // cm below the bars.
                    pG.DrawString(printCode.Substring(i, 1), pFont, Brushes.Black, xPosi * offsetY, pY + pHeight + cm.CmTo(pG, 0.01f));
                }

                string strPrintChar = printCode.Substring(i, 1);
                int index = strChar.IndexOf(strPrintChar);

                // This check runs in the drawing pass, so bars and text of earlier characters are
                // already on pG when the exception is thrown. The transform is reset here whether
                // or not it was changed.
                if (index == -1) {
                    pG.Transform = orgMatrix;
                    if (pImgFilePath != null) {
                        pG.Dispose();
                        bt.Dispose();
                        pG = gStart;
                    }
                    throw new errCode39BadChar(strPrintChar);
                }
                int reader = 0x100;
                for (int j = 0; j < 9; j++) {
                    int index2 = 0;
                    int index3 = 2;
                    // A set bit picks the wide width: index 1 for a bar, index 3 for a space.
                    if ((code39Code[index] & (reader >> j)) != 0) {
                        index2 = 1;
                        index3 = 3;
                    }

                    // Even elements are filled black bars; odd elements only advance by the white
                    // width.
                    if (j % 2 == 0) {
                        pG.FillRectangle(Brushes.Black, new RectangleF(xPosi, pY, aryWidth[index2], pHeight));
                        xPosi += aryWidth[index2];
                    } else {
                        xPosi += aryWidth[index3];
                    }
                }

                // The gap between characters uses NN, so the white adjustment also widens or
                // narrows these gaps.
                xPosi += NN;
            }

            // Spread text can only be laid out here, because the drawn width xPosi - pX is known
            // only after the bars.
            if (pTw == true && pKintou == true) {
                int diN = 0;
                if (pDispStartStopCode == false) {
                    diN = 2;
                }
                // The gap is the drawn width minus one character's font size and 0.1 cm, divided
                // by the printed characters minus one. For example, 7 printed characters give 6
                // gaps; Math.Max keeps the divisor at least 1.
                float dSpaceChar = (xPosi - pX - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / Math.Max(printCode.Length - diN - 1, 1);
                // The bounds diN/2 and Length - diN/2 match idxStart and idxEnd, so hidden
                // asterisks get no text.
                for (int i = diN / 2; i < printCode.Length - diN / 2; i++) {
                    pG.DrawString(printCode.Substring(i, 1), pFont, Brushes.Black, (pX + (i - diN / 2) * dSpaceChar + cm.CmTo(pG, 0.05f)), (pY + pHeight + cm.CmTo(pG, 0.01f)));
                }
            }
            // Called at pX and 14 points above the bottom of the bars, after the text.
            Util.DrawRedText(pG, pX, pY + pHeight - cm.PointTo(pG, 14f));

            pG.Transform = orgMatrix;

            if (pImgFilePath != null) {
                // pX is 0 in file mode, so (int)xPosi is the drawn width. The crop keeps the full
                // canvas height and truncates any fractional width.
                System.Drawing.Rectangle cloneRect = new System.Drawing.Rectangle(0, 0, (int)xPosi, bt.Height);
                System.Drawing.Bitmap canvas = bt.Clone(cloneRect, bt.PixelFormat);

                // The cropped clone is what gets saved; both bitmaps are disposed afterwards.
                Util.SaveRotateImage(pAngle, canvas, pImgFilePath, _imgFormat);
                pG.Dispose();
                bt.Dispose();
                canvas.Dispose();
                pG = gStart;
            }
        }

        /// <overloads>バーコードの描画単位に依存しない自動調整にてCodeを描画します。</overloads>
        /// <summary>
        /// バーコードの描画単位に依存しない自動調整にてCodeを描画します。
        /// </summary>
        /// <param name="code">描画するバーコード番号を指定します。</param>
        /// <param name="x">描画する左上の位置をX位置（ポイント）で指定します。</param>
        /// <param name="y">描画する左上の位置をY位置（ポイント）で指定します。</param>
        /// <param name="width">冗長指定で描画する幅をポイントで指定します。</param>
        /// <param name="height">描画する高さをポイントで指定します。冗長化無しで描画する幅です。</param>
        public void DrawDirect(string code, float x, float y, float width, float height) {
            // A null path lets the constructor's path decide between direct mode and file mode.
            DrawDirect(code, x, y, width, height, null);
        }

        /// <summary>
        /// バーコードの描画単位に依存しない自動調整にてCodeを描画します。
        /// </summary>
        /// <param name="code">描画するバーコード番号を指定します。</param>
        /// <param name="x">描画する左上の位置をX位置（ポイント）で指定します。</param>
        /// <param name="y">描画する左上の位置をY位置（ポイント）で指定します。</param>
        /// <param name="width">冗長指定で描画する幅をポイントで指定します。</param>
        /// <param name="height">描画する高さをポイントで指定します。冗長化無しで描画する幅です。</param>
        /// <param name="imgFilePath">指定した絶対パスにPNG形式でファイルを作成します（画像ファイルをフルパスで指定します）。</param>
        /// <example>
        ///  仕様　<a href="https://www.barcodeus.com/ref-code-39-spec.htm">こちら</a>参照
        /// <code>
        /// using System;
        /// using System.Drawing;
        /// using System.Drawing.Imaging;
        ///
        /// class Sample
        /// {
        ///     public static void Main()
        ///     {
        ///         ///<para>
        ///         ///</para>        
        ///         String fileName = "/tmp/Code39-";
        ///
        ///         Graphics g = PmGraphics.bitmapData(300, 200, ImageFormat.Png);
        ///
        ///         Code39 Code39 = new Code39(g);
        ///
        ///         Code39.DispStartStopCode = false;
        ///
        ///         Code39.DrawDirect("12345", 30, 30, 110, 10);
        ///  
        ///         Code39.JustWidthInDrawDirect = true;
        ///         Code39.DrawDirect("12345", 30, 70, 110, 10);
        /// 
        ///         PmGraphics.outputPNG(fileName);
        ///
        ///         g.Dispose();
        ///
        ///         Process.Start(PmGraphics.TempFullName);
        ///     }
        /// }
        /// </code>
        /// </example>
        public void DrawDirect(string code, float x, float y, float width, float height, string imgFilePath) {
            Common drawSave = null;
            // Holds the caller's page unit in direct mode, so the finally block can restore it
            // after drawing in pixels.
            GraphicsUnit _savePageUint = GraphicsUnit.Pixel;

            pImgFilePath = this._imgFilePath;
            if (imgFilePath != null) {
                pImgFilePath = imgFilePath;
            }

            // In file mode the width and height are kept as given; the canvas call in pDrawDirect
            // interprets them with _unit.
            if (pImgFilePath != null) {
                drawSave = cm.Clone();
                if (cm.dpi == 0) {
                    cm.dpi = 96;
                }

                pX = 0;
                pY = 0;
                pHeight = height;
                pWidth = width;
            } else {
                // In direct mode every coordinate is converted to pixels with cm.ToPixel and pG
                // switches to Pixel, so the line width computed later is a whole number of device
                // pixels.
                _savePageUint = pG.PageUnit;
                pX = cm.ToPixel(pG, x);
                pY = cm.ToPixel(pG, y);
                pHeight = cm.ToPixel(pG, height);
                pWidth = cm.ToPixel(pG, width);
                pG.PageUnit = GraphicsUnit.Pixel;
            }

            pCode = code;
            // Starting value of 1: the first pass in pDrawDirect measures with unit widths and
            // then replaces it.
            pMinLineWidth = 1;

            try {
                // An empty code draws nothing, but the finally block still restores the page unit
                // or cm.
                if (pCode != "")
                    pDrawDirect();
            } finally {
                if (pImgFilePath != null) {
                    cm = drawSave;
                } else {
                    pG.PageUnit = _savePageUint;
                }
            }
        }

        /// <summary>
        /// Runs the layout twice. Pass 0 measures the code with unit widths and nothing is drawn;
        /// the whole-number line width that fits pWidth is then computed, and pass 1 draws bars and
        /// text with it. In file mode the canvas is rebuilt between the passes at the resulting
        /// width.
        /// </summary>
        private void pDrawDirect() {
            if (cm.flgDateOut)
                throw new Exception("試用期間が終了しています。");

            if (cm.flgStopLicense)
                throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");

            string printCode = "*" + cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight).ToUpper() + "*";

            Bitmap bt = null;
            Graphics gStart = null;
            if (pImgFilePath != null) {
                gStart = pG;
                pG = cm.GetCanvasAndGraphics(ref pWidth, ref pHeight, _unit, cm.dpi, pTw, pFont, _imgFormat, ref bt);
            }

            Matrix orgMatrix = pG.Transform;
            if (pAngle != 0 && (pImgFilePath == null)) {
                Matrix mr = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
                pG.Transform = mr;
                mr.Dispose();
                pG.ScaleTransform(_scale, _scale);
            }

            // These first values are overwritten inside the pass loop before any use.
            float WN = pMinLineWidth + KuroBarChousei;
            float WW = pMinLineWidth * 2.5f + KuroBarChousei;
            float NN = pMinLineWidth + ShiroBarChousei;
            float NW = pMinLineWidth * 2.5f + ShiroBarChousei;

            if (pJustWidth == false && (pMinLineWidth % 2) != 0) {
                WW = pMinLineWidth * 3 + KuroBarChousei;
                NW = pMinLineWidth * 3 + ShiroBarChousei;
            }

            float[] aryWidth = { WN, WW, NN, NW };

            string strChar = "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ-. *$/+%";
            int[] code39Code = {
                289,
                97,
                352,
                49,
                304,
                112,
                37,
                292,
                100,
                52,
                265,
                73,
                328,
                25,
                280,
                88,
                13,
                268,
                76,
                28,
                259,
                67,
                322,
                19,
                274,
                82,
                7,
                262,
                70,
                22,
                385,
                193,
                448,
                145,
                400,
                208,
                133,
                388,
                196,
                148,
                168,
                162,
                138,
                42
            };

            int idxStart = 0;
            int idxEnd = printCode.Length;

            if (pDispStartStopCode == false) {
                idxStart = 1;
                idxEnd = printCode.Length - 1;
            }
            float xPosi = 0;

            // j = 0 is the measuring pass and j = 1 the drawing pass; drawing calls are guarded by
            // j > 0.
            for (int j = 0; j < 2; j++) {
                if (j == 0) {
                    // Unit widths for measuring. pMinLineWidth is 1 on entry, so wide is 3 here
                    // unless JustWidthInDrawDirect is true, in which case it stays 2.5.
                    WN = 1;
                    NN = 1;
                    WW = 2.5f;
                    NW = 2.5f;
                    if (pJustWidth == false && (pMinLineWidth % 2) != 0) {
                        WW = 3;
                        NW = 3;
                    }
                } else {
                    // Real widths for drawing, rebuilt from the line width computed at the end of
                    // pass 0.
                    WN = pMinLineWidth + KuroBarChousei;
                    WW = pMinLineWidth * 2.5f + KuroBarChousei;
                    NN = pMinLineWidth + ShiroBarChousei;
                    NW = pMinLineWidth * 2.5f + ShiroBarChousei;
                    if (pJustWidth == false && (pMinLineWidth % 2) != 0) {
                        WW = pMinLineWidth * 3 + KuroBarChousei;
                        NW = pMinLineWidth * 3 + ShiroBarChousei;
                    }
                }

                aryWidth[0] = WN;
                aryWidth[1] = WW;
                aryWidth[2] = NN;
                aryWidth[3] = NW;

                // wCount counts bars and nCount counts spaces inside characters; the gaps between
                // characters are not counted.
                xPosi = 0;
                int wCount = 0;
                int nCount = 0;

                for (int i = 0; i < printCode.Length; i++) {
                    // Non-spread text is drawn only in pass 1, at the current left edge of the
                    // character.
                    if (j > 0 && pTw == true && pKintou == false && (i >= idxStart && i < idxEnd)) {
                        pG.DrawString(printCode.Substring(i, 1), pFont, Brushes.Black, (pX + xPosi), pY + pHeight + cm.CmTo(pG, 0.01f));
                    }
                    string strPrintChar = printCode.Substring(i, 1);
                    int index = strChar.IndexOf(strPrintChar);
                    // A bad character is found in pass 0, before anything is drawn, so only the
                    // transform and the temporary canvas need undoing.
                    if (index == -1) {
                        pG.Transform = orgMatrix;
                        if (pImgFilePath != null) {
                            pG.Dispose();
                            bt.Dispose();
                            pG = gStart;
                        }
                        throw new errCode39BadChar(strPrintChar);
                    }
                    int reader = 0x100;
                    for (int k = 0; k < 9; k++) {
                        int index2 = 0;
                        int index3 = 2;
                        if ((code39Code[index] & (reader >> k)) != 0) {
                            index2 = 1;
                            index3 = 3;
                        }

                        // Even elements are bars and count toward wCount; odd elements are spaces
                        // and count toward nCount.
                        if (k % 2 == 0) {
                            if (j > 0) {
                                pG.FillRectangle(Brushes.Black, (pX + xPosi), pY, aryWidth[index2], pHeight);
                            }
                            xPosi += aryWidth[index2];

                            wCount++;
                        } else {
                            xPosi += aryWidth[index3];
                            nCount++;
                        }
                    }
                    xPosi += NN;
                }


                // Spread text uses the pass-1 width. xPosi started at 0 here, so no pX is
                // subtracted, unlike in pDrawDelicate.
                if (j > 0 && pTw == true && pKintou == true) {
                    int diN = 0;
                    if (pDispStartStopCode == false) {
                        diN = 2;
                    }
                    float dSpaceChar = (xPosi - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / Math.Max(printCode.Length - diN - 1, 1);
                    for (int i = diN / 2; i < printCode.Length - diN / 2; i++) {
                        pG.DrawString(printCode.Substring(i, 1), pFont, Brushes.Black, (pX + (i - diN / 2) * dSpaceChar + cm.CmTo(pG, 0.05f)), (pY + pHeight + cm.CmTo(pG, 0.01f)));
                    }
                }

                // The line width is the width left after the adjustments, divided by the unit
                // width and truncated. For example, a pWidth of 300 over a unit width of 120 gives
                // 2.5, which becomes 2.
                if (j == 0) {
                    if (pJustWidth == false) {
                        pMinLineWidth = (int)((pWidth - wCount * KuroBarChousei - nCount * ShiroBarChousei) / xPosi);
                    } else {
                        pMinLineWidth = (int)((pWidth - wCount * KuroBarChousei - nCount * ShiroBarChousei) / xPosi);
                    }

                    // When the requested width is smaller than the unit width the result truncates
                    // to 0; it is raised to 1, so the barcode is then wider than requested.
                    if (pMinLineWidth == 0) {
                        pMinLineWidth = 1;
                    }
                    // In file mode the pass-0 canvas is discarded and a new one is made at the
                    // unit width times the line width.
                    if (pImgFilePath != null) {
                        pG.Dispose();
                        bt.Dispose();

                        pWidth = xPosi * pMinLineWidth;
                        pG = cm.GetCanvasAndGraphics(pWidth, pHeight, GraphicsUnit.Pixel, cm.dpi, pTw, pFont, _imgFormat, ref bt);
                    }
                }
            }
            // Called once, after pass 1, at pX and 14 points above the bottom of the bars.
            Util.DrawRedText(pG, pX, pY + pHeight - cm.PointTo(pG, 14f));

            pG.Transform = orgMatrix;

            // Saves the pass-1 canvas rotated by pAngle, then disposes it and restores the
            // caller's Graphics.
            if (pImgFilePath != null) {
                Util.SaveRotateImage(pAngle, bt, pImgFilePath, _imgFormat);
                pG.Dispose();
                bt.Dispose();
                pG = gStart;
            }
        }

        /// <summary>
        /// SVG形式でファイルに書き出します。
        /// </summary>
        /// <param name="code">描画するバーコードコードを指定します。</param>
        /// <param name="x">描画バーコードの左上のX位置㎜を指定します。</param>
        /// <param name="y">描画バーコードの左上のY位置㎜を指定します。</param>
        /// <param name="width">描画バーコードの幅を㎜を指定します。</param>
        /// <param name="height">描画バーコードの高さを㎜を指定します。</param>
        /// <param name="filePath">書き出すファイルを絶対パスで指定します。拡張子｢.svg｣が省略されていると自動追加されます。</param>
        public void WriteSVG(string code, float x, float y, float width, float height, string filePath) {
            // Position and size are converted to millimetres (centimetres times 10) using pG,
            // before the empty-code check.
            pX = cm.ToCm(pG, x) * 10;
            pY = cm.ToCm(pG, y) * 10;
            pCode = code;
            pWidth = cm.ToCm(pG, width) * 10;
            pHeight = cm.ToCm(pG, height) * 10;
            // pWriteSVG replaces this with 1 for measuring and then with the fitted width.
            pMinLineWidth = 2;
            pFilePath = filePath;

            // An empty code writes no file at all.
            if (pCode == "")
                return;

            pWriteSVG();
        }

        /// <summary>
        /// Writes an SVG whose bars are 1 px vertical lines, one per whole pixel of bar width. The
        /// bar y values are in millimetres, while x is the millimetre position converted to pixels
        /// at 96 per inch plus the pixel offset. As in pDrawDirect, pass 0 measures with unit
        /// widths and pass 1 writes the elements.
        /// </summary>
        private void pWriteSVG() {
            float fontSize;
            Boolean isBold = false;
            Boolean isItalic = false;
            Boolean isUnderline = false;
            Boolean isStrikeout = false;
            string DefFontName = "";
            fontSize = pFont.Size;
            isBold = pFont.Bold;
            isItalic = pFont.Italic;
            isUnderline = pFont.Underline;
            isStrikeout = pFont.Strikeout;
            // The family name is requested for language identifier 1033 (English, United States).
            DefFontName = pFont.FontFamily.GetName(1033);


            // Paths already ending in ".svg" or ".svgz" in any case are kept as they are; any
            // other path gets ".svg" appended.
            if (pFilePath.Substring(pFilePath.Length - 5).ToLower() != ".svgz" && pFilePath.Substring(pFilePath.Length - 4).ToLower() != ".svg") {
                pFilePath = pFilePath + ".svg";
            }

            // Unlike the bitmap workers, the code is used without passing through
            // cm.GetParaBarcodeOffice, and only upper-cased.
            string printCode = "*" + pCode.ToUpper() + "*";

            // Initial widths from pMinLineWidth 2; the pass loop overwrites them.
            float narrow = pMinLineWidth;
            float wide = pMinLineWidth * 2.5f;

            if ((pMinLineWidth % 2) != 0) {
                wide = pMinLineWidth * 3;
            }
            float[] arrWidth = { narrow, wide };

            string strChar = "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ-. *$/+%";
            int[] code39Code = {
                289,
                97,
                352,
                49,
                304,
                112,
                37,
                292,
                100,
                52,
                265,
                73,
                328,
                25,
                280,
                88,
                13,
                268,
                76,
                28,
                259,
                67,
                322,
                19,
                274,
                82,
                7,
                262,
                70,
                22,
                385,
                193,
                448,
                145,
                400,
                208,
                133,
                388,
                196,
                148,
                168,
                162,
                138,
                42
            };

            int idxStart = 0;
            int idxEnd = printCode.Length;

            if (pDispStartStopCode == false) {
                idxStart = 1;
                idxEnd = printCode.Length - 1;
            }

            XmlTextWriter writer;
            // The file is created or overwritten as UTF-8 before any character is checked, so a
            // bad character leaves a partly written file behind.
            writer = new XmlTextWriter(pFilePath, Encoding.UTF8);

            writer.Formatting = Formatting.Indented;
            writer.WriteStartDocument();
            writer.WriteStartElement("svg");
            writer.WriteAttributeString("xmlns", "http://www.w3.org/2000/svg");
            writer.WriteAttributeString("xmlns:xlink", "http://www.w3.org/1999/xlink");

            float pY1;
            // Text baseline in millimetres: below the bars by 0.04, plus the font size converted
            // from points (size / 72 * 25.4), minus size * 0.064. For size 9 that is 0.04 + 3.175
            // - 0.576 = 2.639 mm below the bars.
            pY1 = pY + pHeight + 0.04f + ((float)fontSize) / 72 * 25.4f - ((float)fontSize) * 0.032f * 2f;

            // Pass 0 measures with narrow width 1 and writes nothing; pass 1 writes the elements
            // with the fitted width.
            for (int j = 0; j < 2; j++) {
                if (j == 0) {
                    // Only pass 0 sets 1; pass 1 keeps the width computed at the end of pass 0.
                    pMinLineWidth = 1;
                }
                narrow = pMinLineWidth;
                wide = pMinLineWidth * 2.5f;

                // As in the bitmap workers, a width that is not a multiple of 2 makes wide 3 times
                // narrow.
                if ((pMinLineWidth % 2) != 0) {
                    wide = pMinLineWidth * 3;
                }
                arrWidth[0] = narrow;
                arrWidth[1] = wide;

                float xPosi = 0;

                for (int i = 0; i < printCode.Length; i++) {
                    // Non-spread text sits at the left edge of the character. For example, pX 10
                    // mm becomes 10 / 25.4 * 96 = 37.8 px, to which xPosi is added.
                    if (j > 0 && pTw == true && pKintou == false && (i >= idxStart && i < idxEnd)) {
                        writer.WriteStartElement("text");
                        writer.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(pY1) + "mm");
                        writer.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString((pX / 25.4) * 96 + xPosi) + "px");
                        writer.WriteAttributeString(PmSvgAttr.FontName.Name, DefFontName);
                        writer.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(fontSize) + "pt");
                        // Bold text gets the attributes named by PmSvgAttr.Color and
                        // PmSvgAttr.Bold; other text gets PmSvgAttr.PaintColor only.
                        if (isBold == true) {
                            writer.WriteAttributeString(PmSvgAttr.Color.Name, "black");
                            writer.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
                        } else {
                            writer.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
                        }
                        if (isItalic == true) {
                            writer.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
                        }
                        // Strikeout and underline are combined into one PmSvgAttr.Strikeout value
                        // when both are set; underline alone uses PmSvgAttr.Underline.
                        if (pFont.Strikeout == true) {
                            if (pFont.Underline == true) {
                                writer.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
                            } else {
                                writer.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
                            }
                        } else if (pFont.Underline == true) {
                            writer.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
                        }
                        writer.WriteString(printCode.Substring(i, 1));
                        writer.WriteEndElement();
                    }
                    string strPrintChar = printCode.Substring(i, 1);
                    int index = strChar.IndexOf(strPrintChar);
                    // This throw happens after the writer has opened the file, and the writer is
                    // not closed on this path.
                    if (index == -1) {
                        throw new errCode39BadChar(strPrintChar);
                    }
                    int reader = 0x100;
                    for (int k = 0; k < 9; k++) {
                        int index2 = 0;
                        if ((code39Code[index] & (reader >> k)) != 0) {
                            index2 = 1;
                        }
                        if (j > 0 && k % 2 == 0) {
                            // One line is written per whole pixel: h runs while h < width, so a
                            // width of 2.5 gives lines at offsets 0, 1 and 2.
                            for (int h = 0; h < arrWidth[index2]; h++) {
                                writer.WriteStartElement("line");
                                writer.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString((pX / 25.4) * 96 + xPosi + h) + "px");
                                writer.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString((pY)) + "mm");
                                writer.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString((pX / 25.4) * 96 + xPosi + h) + "px");
                                writer.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString((pY + pHeight)) + "mm");

                                writer.WriteAttributeString(PmSvgAttr.Color.Name, "black");
                                writer.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");

                                writer.WriteEndElement();
                            }
                        }
                        xPosi = xPosi + arrWidth[index2];
                    }
                    // The gap between characters is one narrow width.
                    xPosi = xPosi + narrow;
                }

                // Spread text divides the pixel width, less the font size in pixels and a fixed
                // offset, by the printed characters minus one; Math.Max keeps the divisor at least
                // 1 when the asterisks are hidden.
                if (j > 0 && pTw == true && pKintou == true) {
                    float dSpaceChar;
                    if (pDispStartStopCode == true) {
                        dSpaceChar = (float)((xPosi - fontSize / 72 * 96 - 3.78f) / (printCode.Length - 1));
                    } else {
                        dSpaceChar = (float)((xPosi - fontSize / 72 * 96 - 3.78f) / Math.Max(printCode.Length - 2 - 1, 1));
                    }
                    for (int i = idxStart; i < idxEnd; i++) {
                        writer.WriteStartElement("text");
                        writer.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(pY1) + "mm");
                        // Text x is counted from idxStart, so the first printed character starts
                        // at the fixed offset past pX.
                        writer.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX / 25.4 * 96 + (i - idxStart) * dSpaceChar + 1.89f) + "px");
                        writer.WriteAttributeString(PmSvgAttr.FontName.Name, DefFontName);
                        writer.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(fontSize) + "pt");
                        if (isBold == true) {
                            writer.WriteAttributeString(PmSvgAttr.Color.Name, "black");
                            writer.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
                        } else {
                            writer.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
                        }
                        if (isItalic == true) {
                            writer.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
                        }
                        if (pFont.Strikeout == true) {
                            if (pFont.Underline == true) {
                                writer.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
                            } else {
                                writer.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
                            }
                        } else if (pFont.Underline == true) {
                            writer.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
                        }
                        writer.WriteString(printCode.Substring(i, 1));
                        writer.WriteEndElement();
                    }
                }

                if (j == 0) {
                    // The requested width is converted from millimetres to pixels and divided by
                    // the unit width, then truncated; a result of 0 becomes 1.
                    pMinLineWidth = (int)((pWidth / 25.4 * 96) / xPosi);
                    if (pMinLineWidth == 0) {
                        pMinLineWidth = 1;
                    }
                }
            }
            // When cm.Seihin is false, a red "SAMPLE" text element is written near the top-left
            // before the svg element is closed.
            if (cm.Seihin == false) {
                writer.WriteStartElement("text");
                writer.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(pY + 5) + "px");
                writer.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX) + "px");
                writer.WriteAttributeString(PmSvgAttr.FontName.Name, "Times New Roman");
                writer.WriteAttributeString(PmSvgAttr.FontSize.Name, "9pt");
                writer.WriteAttributeString(PmSvgAttr.PaintColor.Name, "RED");
                writer.WriteString("SAMPLE");
                writer.WriteEndElement();
            }
            // Closes the svg element and the document, then flushes and closes the file.
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
            writer.Close();

        }
    }


}
