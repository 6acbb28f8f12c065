/*
 * Draws numeric codes as Interleaved 2 of 5 (ITF) barcodes onto a caller's Graphics, into an image
 * file, or as an SVG file. Each public entry point stores its arguments in fields. For image
 * output it swaps pG for a canvas and cm for a clone that is put back afterwards, then calls a
 * private worker that reads those fields. The workers pad odd-length codes with a leading zero,
 * interleave each digit pair's five-bit patterns from itftbl into bars and spaces, and take
 * element widths from dottbl. Draw, DrawDirect and WriteSVG walk the symbol twice: a measuring
 * pass in module units derives pMinLineWidth from the requested width, and a second pass draws.
 * DrawDelicate takes the narrow width from the caller and draws in a single pass.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using System.Windows;
using System.Windows.Xps.Packaging;

namespace Pelrira.BarCode
{
    /// <summary>
    /// Per-call geometry (position, size, code, narrow width, output path) is kept in fields and
    /// overwritten by every Draw, DrawDelicate, DrawDirect or WriteSVG call. Settings made through
    /// the properties (font, text mode, adjusters, angle, unit, dpi) persist from one call to the
    /// next.
    /// </summary>
    class ITF : Pelrira.BarCode.IBarCode
    {
        /// <summary>
        /// Target surface for direct drawing. The file-output constructor never assigns it. During
        /// image output the workers replace it with the canvas Graphics and put the previous value
        /// back at the end.
        /// </summary>
        private Graphics pG;
        /// <summary>
        /// Each raster worker passes this by ref to GetParaBarcodeOffice, so that call can replace
        /// the instance before the digits are drawn.
        /// </summary>
        private Font pFont = new Font("Arial", 9);

        /// <summary>
        /// Width of one narrow element. DrawDelicate sets it from its argument. Draw, DrawDirect
        /// and WriteSVG reset it and then recompute it in their measuring pass, so between calls it
        /// holds whatever the last call left.
        /// </summary>
        private float pMinLineWidth = 2;
        /// <summary>
        /// Drawing origin. It is zeroed for image output because the canvas starts at its own
        /// origin. DrawDirect stores it in pixels and WriteSVG in millimetres.
        /// </summary>
        private float pX;
        private float pY;
        /// <summary>
        /// Passed by ref to GetParaBarcodeOffice and GetCanvasAndGraphics, so its value can change
        /// before any bar is drawn.
        /// </summary>
        private float pHeight;
        private float pWidth;
        /// <summary>
        /// Rotation in degrees. It becomes a Graphics transform only when drawing directly; for
        /// image output it is handed to Util.SaveRotateImage instead.
        /// </summary>
        private float pAngle;
        /// <summary>
        /// SVG output path. pWriteSVG appends ".svg" when the path ends in neither .svg nor .svgz.
        /// </summary>
        private string pFilePath;
        /// <summary>
        /// An empty code makes Draw, DrawDirect and WriteSVG return without drawing anything.
        /// </summary>
        private string pCode = "";
        /// <summary>
        /// When true, the digits are written under the bars.
        /// </summary>
        private bool pTw = true;
        /// <summary>
        /// With pTw set, true spreads the digits evenly across the barcode width. False places each
        /// digit next to the bars that encode it.
        /// </summary>
        private bool pKintou = true;
        /// <summary>
        /// Added to every bar, narrow or wide. The measuring passes subtract it once per counted
        /// bar (cnt_e1) from the target width.
        /// </summary>
        private float pKuroBarChousei;
        /// <summary>
        /// Added to every space, narrow or wide. The measuring passes subtract it once per counted
        /// space (cnt_e2) from the target width.
        /// </summary>
        private float pShiroBarChousei;

        /// <summary>
        /// Output path given to the file-output constructor. Each call copies it into pImgFilePath
        /// unless the call passes its own path.
        /// </summary>
        private string _imgFilePath;
        /// <summary>
        /// Effective output path for the current call. Null means draw directly on pG.
        /// </summary>
        private string pImgFilePath;
        /// <summary>
        /// Unit used when Draw and DrawDirect create the image canvas, and when DrawDelicate
        /// converts the height to pixels.
        /// </summary>
        private GraphicsUnit _unit;
        /// <summary>
        /// Applied only to rotated direct drawing: it multiplies the rotation centre and is then
        /// applied with ScaleTransform.
        /// </summary>
        private float _scale = 1;
        /// <summary>
        /// During image output this is swapped for a clone taken at the start, so changes made
        /// during that call, such as the 600 dpi default, last only for that call.
        /// </summary>
        private Common cm = new Common();
        /// <summary>
        /// Format passed to the canvas creation and to Util.SaveRotateImage.
        /// </summary>
        private System.Drawing.Imaging.ImageFormat _imgFormat = System.Drawing.Imaging.ImageFormat.Png;
        /// <summary>
        /// Read only by pDrawDirect. When true, the narrow width keeps its fraction and the wide
        /// ratio stays 2.5, so the bars fill the requested width exactly.
        /// </summary>
        private bool pJustWidth = false;

        /// <summary>
        /// ページのGraphicsインスタンスを取得します。(コメント記入用)
        /// </summary>
        /// <param name="g">Graphicsインスタンス</param>
        public ITF(Graphics g)
        {
            // Direct-drawing constructor. _imgFilePath stays null, so every call draws onto g
            // unless the call supplies its own imgFilePath.
            this.pG = g;
            this.cm = new Common();
            this._imgFilePath = null;
            this._imgFormat = System.Drawing.Imaging.ImageFormat.Png;
            this._unit = GraphicsUnit.Pixel;
        }
        /// <summary>
        /// 指定ファイルパスにファイルを出力するコンストラクタです。(ファイル出力のみ / コメント記入不可)
        /// </summary>
        /// <param name="imgFilePath">保存ファイルパス (png, jpg, bmp, gif, tiff, ico, wmf, emf, exif, svg)</param>
        /// <param name="imgFormat">画像フォーマット (png, jpg(jpeg), bmp, gif, tiff, ico, wmf, emf, exif, svg)</param>
        public ITF(string imgFilePath, System.Drawing.Imaging.ImageFormat imgFormat)
        {
            this.cm = new Common();
            // File-output constructor. pG is left unassigned, so every call must end in image
            // output; the canvas comes from GetCanvasAndGraphics at a default of 600 dpi.
            cm.dpi = 600;
            this._imgFilePath = imgFilePath;
            this._imgFormat = imgFormat;
            this._unit = GraphicsUnit.Pixel;
        }

        #region プロパティ
        /// <summary>
        /// (ITF) バーコードの下に情報を文字にしてその文字列を書くかどうか
        /// </summary>
        public bool TextWrite
        {
            get
            {
                // Backed by pTw, which defaults to true.
                return this.pTw;
            }
            set
            {
                this.pTw = value;
            }
        }
        /// <summary>
        /// (ITF) 漢字コードのとき指定された幅いっぱいに文字列を表示する
        /// </summary>
        public bool TextKintou
        {
            get
            {
                // Backed by pKintou, which defaults to true, so the digits are spread evenly
                // unless this is cleared.
                return this.pKintou;
            }
            set
            {
                this.pKintou = value;
            }
        }
        /// <summary>
        /// バーコードの下に表示する文字列に使用するフォント
        /// </summary>
        public Font TextFont
        {
            get
            {
                // The raster workers pass this font by ref to GetParaBarcodeOffice, so reading it
                // back after a draw may return a different instance than the one set.
                return this.pFont;
            }
            set
            {
                this.pFont = value;
            }
        }
        /// <summary>
        /// 図形の回転角度（度）
        /// </summary>
        public float RotateAngle
        {
            // Affects direct drawing through the Graphics transform; for image output the angle
            // goes to Util.SaveRotateImage when the file is saved.
            get { return this.pAngle; }
            set { this.pAngle = value; }
        }
        /// <summary>
        /// (ドット調整)で隙間を開けて印字後の再描画が必要な場合はTrueにします。
        /// </summary>
        public bool JustWidthInDrawDirect
        {
            // Consulted only by DrawDirect's worker; Draw and DrawDelicate ignore it.
            get { return this.pJustWidth; }
            set { this.pJustWidth = value; }
        }
        /// <summary>
        /// 直接描画の際の倍率
        /// </summary>
        internal float DrawScale
        {
            // Used only when RotateAngle is nonzero and drawing is direct. With a value of 1 the
            // rotation centre and ScaleTransform are unchanged.
            get { return this._scale; }
            set { this._scale = value; }
        }
        /// <summary>
        /// バーを太くする調整
        /// </summary>
        public float KuroBarChousei
        {
            // Shares pKuroBarChousei with BlackBarAdjusterByDot, so setting either changes both.
            get { return this.pKuroBarChousei; }
            set { this.pKuroBarChousei = value; }
        }
        /// <summary>
        /// (ドット調整)バーを太くするドット数の調整値（整数で指定してください）
        /// </summary>
        public float BlackBarAdjusterByDot
        {
            // Same storage as KuroBarChousei.
            get { return this.pKuroBarChousei; }
            set { this.pKuroBarChousei = value; }
        }
        /// <summary>
        /// バーを細くする調整
        /// </summary>
        public float ShiroBarChousei
        {
            // Shares pShiroBarChousei with WhiteBarAdjusterByDot, so setting either changes both.
            get { return this.pShiroBarChousei; }
            set { this.pShiroBarChousei = value; }
        }
        /// <summary>
        /// (ドット調整)白バーのドット数の調整値（整数で指定してください）
        /// </summary>
        public float WhiteBarAdjusterByDot
        {
            // Same storage as ShiroBarChousei.
            get { return this.pShiroBarChousei; }
            set { this.pShiroBarChousei = value; }
        }
        /// <summary>
        /// 「画像出力」の際の図形のサイズの単位 (既定: GraphicsUnit.Pixel)
        /// </summary>
        public GraphicsUnit ImgDrawUnit
        {
            // DrawDirect's second canvas, built after measuring, always uses pixels whatever this
            // is set to.
            get { return this._unit; }
            set { this._unit = value; }
        }
        /// <summary>
        /// 画像出力の解像度 (単位 : ドット / インチ,dpi) (原則:600)
        /// </summary>
        public float ImgDpi
        {
            // Reads and writes cm.dpi directly. During an image-output call a value of 0 is
            // treated as 600, and the original value comes back when cm is restored.
            get { return this.cm.dpi; }
            set { this.cm.dpi = value; }
        }
        #endregion

        #region DOT調整のない互換のためのみの処理
        /// <summary>
        /// バーを描画をします。(DOT調整 == 0)
        /// </summary>
        /// <param name="code">バーコードのコード(文字列)</param>
        /// <param name="x">描画する位置 X</param>
        /// <param name="y">描画する位置 Y</param>
        /// <param name="width">バーコードの横幅</param>
        /// <param name="height">バーコードの高さ</param>
        public void Draw(string code, float x, float y, float width, float height)
        {
            // A null path means output goes to the constructor's file if one was given, otherwise
            // onto pG.
            this.Draw(code, x, y, width, height, null);
        }
        /// <summary>
        /// バーを描画をします。(DOT調整 == 0)
        /// </summary>
        /// <param name="code">バーコードのコード(文字列)</param>
        /// <param name="x">描画する位置 X</param>
        /// <param name="y">描画する位置 Y</param>
        /// <param name="width">バーコードの横幅</param>
        /// <param name="height">バーコードの高さ</param>
        /// <param name="imgFilePath">出力ファイルを上書きして使用したい場合は出力ファイル名を指定してください。(通常 null)</param>
        public void Draw(string code, float x, float y, float width, float height, string imgFilePath)
        {
            // Holds the clone that replaces cm after image output.
            Common _cm = null;
            this.pX = x;
            this.pY = y;
            this.pCode = code;
            this.pWidth = width;
            this.pHeight = height;
            // Resolution order: an explicit imgFilePath argument wins over the constructor's path,
            // and null in both means direct drawing.
            this.pImgFilePath = this._imgFilePath;
            if (imgFilePath != null) { this.pImgFilePath = imgFilePath; }
            if (this.pImgFilePath != null)
            {
                // The clone is taken before dpi is defaulted, so putting it back also brings back
                // a dpi of 0 if that was the value beforehand.
                _cm = this.cm.Clone();
                if (cm.dpi == 0) { cm.dpi = 600; }
                // The canvas coordinates start at 0, so the caller's x and y are ignored for
                // files.
                this.pX = 0; this.pY = 0;
            }
            // pDraw reads every field assigned above, so they must all be set before this call.
            this.pDraw();
            if (this.pImgFilePath != null)
            {
                // Discards anything pDraw changed on cm during image output.
                this.cm = _cm;
            }
        }
        /// <summary>
        /// Fits the barcode to pWidth by measuring in module units, renders bars at whole-pixel
        /// widths into an off-screen bitmap, stretches that bitmap into the target rectangle, then
        /// places the digits. Because the bitmap is scaled, the bars fill pWidth even though the
        /// narrow width is an integer.
        /// </summary>
        private void pDraw()
        {
            // Throws before anything is drawn or any Graphics is swapped when cm reports an
            // expired trial or a stopped license.
            if (this.cm.flgDateOut)
            {
                throw new Exception("試用期間が終了しています。");
            }
            if (this.cm.flgStopLicense)
            {
                throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
            }

            //-----------------------------------------------
            //描画のための準備
            //-----------------------------------------------
            this.pMinLineWidth = 1;

            // Returns before GetParaBarcodeOffice or any canvas work for an empty code.
            if (pCode == "")
            {
                return;
            }

            //--- データを作成
            string x = cm.GetParaBarcodeOffice(this.pCode, ref this.pFont, ref this.pHeight);
            //--- OfficeのBitmapを作成
            Image img = null; Bitmap pRtnBitmap = null; Graphics gr = null;
            // For image output the caller's Graphics is kept in gr and all drawing goes to the
            // canvas. The ref arguments let canvas creation adjust pWidth and pHeight.
            if (this.pImgFilePath != null)
            {
                gr = this.pG;
                this.pG = cm.GetCanvasAndGraphics(ref this.pWidth, ref this.pHeight, this._unit, cm.dpi, this.pTw, this.pFont, _imgFormat, ref pRtnBitmap); //既定は Pixelで動かす
            }
            // Saved so the transform can be restored both at the end and on the bad-character
            // path.
            Matrix tmpRevertMatrix = this.pG.Transform;
            // Rotation is applied on the Graphics only when drawing directly. The rotate matrix is
            // assigned first and ScaleTransform then scales in the rotated coordinates.
            if (this.pAngle != 0 && this.pImgFilePath == null) 
            {
                Matrix myMatrix = this.cm.Rotate(this.pAngle, this.pX * this._scale, this.pY * this._scale, this.pHeight * this._scale);
                this.pG.Transform = myMatrix;
                myMatrix.Dispose();
                this.pG.ScaleTransform(_scale, _scale);
            }

            Graphics myGraphics = null;
            float x2 = 0;
            float y2 = 0;
            // PixelWidth is the target for fitting; PixelHeight is the height of the off-screen
            // bitmap and of every bar in it.
            float PixelWidth = this.cm.ToPixel(this.pG, this.pWidth);
            float PixelHeight = this.cm.ToPixel(this.pG, this.pHeight);

            // Undoes the rotation before throwing errITFBadChar, so the caller's Graphics is not
            // left rotated.
            if (! this.cm.IsNumeric(x)) {
                if (this.pAngle != 0 && this.pImgFilePath == null) 
                {
                    this.pG.Transform = tmpRevertMatrix;
                }
                throw new errITFBadChar();
            }
            // ITF encodes digits in pairs, so an odd-length code gets a leading zero, e.g. "123"
            // becomes "0123".
            if (x.Length % 2 != 0) {
                x = "0" + x;
            }
            float switch_on2;
            float switch_on3;
            float kurodot2;
            float shirodot;
            float[] dottbl;

            // dottbl holds narrow bar, wide bar, narrow space and wide space widths, indexed 0 to
            // 3. These first values are overwritten at the start of each pass.
            kurodot2 = this.pMinLineWidth + KuroBarChousei;
            switch_on2 = 2.5f * this.pMinLineWidth + KuroBarChousei;
            shirodot = this.pMinLineWidth + ShiroBarChousei;
            switch_on3 = 2.5f * this.pMinLineWidth + ShiroBarChousei;
            if (this.pMinLineWidth % 2 != 0) {
                switch_on2 = 3 * this.pMinLineWidth + KuroBarChousei;
                switch_on3 = 3 * this.pMinLineWidth + ShiroBarChousei;
            }
            dottbl = new float[4] { kurodot2, switch_on2, shirodot, switch_on3 };
            //--文字変換データ:ITF用
            string keta = "0123456789";
            // Five-bit patterns for digits 0 to 9, most significant bit first, where 1 means wide;
            // each has exactly two wide elements, e.g. 6 is 00110 for digit 0.
            int[] itftbl = new int[10] { 6, 17, 9, 24, 5, 20, 12, 3, 18, 10 };
            //--- 線数計算
            float rotX_2 = 0;
            //-----------------------------------------------
            //描画
            //-----------------------------------------------
            for (int c = 0; c < 2; c++)
            {
                if (c == 0)
                {
                    kurodot2 = 1;
                    shirodot = 1;
                    switch_on2 = 2.5f;
                    switch_on3 = 2.5f;
                    // pMinLineWidth is still 1 here, so the measuring wide width is always 3.
                    if (this.pMinLineWidth % 2 != 0) {
                        switch_on2 = 3;
                        switch_on3 = 3;
                    }
                }
                else
                {
                    kurodot2 = this.pMinLineWidth + KuroBarChousei;
                    shirodot = this.pMinLineWidth + ShiroBarChousei;
                    // After pass 0 switch_on2 is 3, so the 3x branch runs even when the fitted
                    // width is even; a fitted width of 12 gives a wide bar of 36.
                    if (switch_on2 == 2.5f) {
                        switch_on2 = 2.5f * this.pMinLineWidth + KuroBarChousei;
                        switch_on3 = 2.5f * this.pMinLineWidth + ShiroBarChousei;
                    } else {
                        switch_on2 = 3 * this.pMinLineWidth + KuroBarChousei;
                        switch_on3 = 3 * this.pMinLineWidth + ShiroBarChousei;
                    }
                }
                dottbl[0] = kurodot2;
                dottbl[1] = switch_on2;
                dottbl[2] = shirodot;
                dottbl[3] = switch_on3;
                rotX_2 = 0;
                int cnt_e1 = 0; int cnt_e2 = 0;
                // Start pattern: four narrow elements, bar, space, bar, space.
                for (int pbuf = 0; pbuf <= 3; pbuf++)
                {
                    int pm1 = 0;
                    int pm2 = 2;

                    if (pbuf % 2 == 0)
                    { 
                        if (c > 0)
                        {
                            //---Graphic:印字 -----
                            myGraphics.FillRectangle(Brushes.Black, new RectangleF(x2 + rotX_2, y2, dottbl[pm1], PixelHeight));
                        }
                        // Widths are accumulated in both passes, so in pass 0 rotX_2 ends as the
                        // total module length.
                        rotX_2 = rotX_2 + dottbl[pm1];
                        cnt_e1 += 1;
                    }
                    else
                    {
                        rotX_2 = rotX_2 + dottbl[pm2];
                        cnt_e2 += 1;
                    }
                }
                // Each iteration encodes two digits: the first digit sets the five bars and the
                // second sets the five spaces between them.
                for (int w = 0; w <= x.Length - 1; w += 2)
                {
                    string str1, str2;
                    str1 = x.Substring(w, 1); 
                    str2 = x.Substring(w + 1, 1);
                    int pbuf = keta.IndexOf(str1); 
                    int pm1 = keta.IndexOf(str2);
                    // bufP starts at 1 as a sentinel bit above the ten interleaved bits; it is
                    // masked off after the loop.
                    int data = 16; int bufP = 1;
                    for (int pm2 = 0; pm2 <= (5 - 1); pm2++)
                    {
                        int pm3 = 0;
                        // Takes the current bit of the first digit's pattern, then the same bit of
                        // the second digit's pattern, so the two patterns alternate in bufP.
                        if ((itftbl[pbuf] & (data >> pm2)) != 0)
                        {
                            pm3 = 1;
                        }
                        bufP <<= 1; bufP += pm3;
                        pm3 = 0;
                        if ((itftbl[pm1] & (data >> pm2)) != 0)
                        {
                            pm3 = 1;
                        }
                        bufP <<= 1; bufP += pm3;
                    }
                    // Drops the sentinel and keeps ten bits. For "12", 17 (10001) and 9 (01001)
                    // interleave to 1001000011: bars wide, narrow, narrow, narrow, wide and spaces
                    // narrow, wide, narrow, narrow, wide.
                    bufP &= 0x3FF; 
                    data = 512;
                    for (int pm2 = 0; pm2 <= (10 - 1); pm2++)
                    {
                        int pm3 = 0;
                        int pm4 = 2;
                        // Reading from bit 9 down, pm3 selects the narrow or wide bar (0 or 1) and
                        // pm4 the narrow or wide space (2 or 3).
                        if ((bufP & (data >> pm2)) != 0)
                        {
                            pm3 = 1; pm4 = 3;
                        }
                        if (pm2 % 2 == 0)
                        {
                            if (c > 0)
                            {
                                //--> 印刷
                                myGraphics.FillRectangle(Brushes.Black, new RectangleF(x2 + rotX_2, y2, dottbl[pm3], PixelHeight));

                            }
                            rotX_2 = rotX_2 + dottbl[pm3];
                            cnt_e1 += 1;
                        }
                        else
                        {
                            rotX_2 = rotX_2 + dottbl[pm4];
                            cnt_e2 += 1;
                        }
                    }
                }
                // Stop pattern: wide bar, narrow space, narrow bar.
                for (int pm2 = 0; pm2 <= (3 - 1); pm2++)
                {
                    int pm3 = 0;
                    int pm4 = 2;
                    if (pm2 == 0)
                    {
                        pm3 = 1; pm4 = 3;
                    }
                    if (pm2 % 2 == 0)
                    {
                        if (c > 0)
                        {
                            myGraphics.FillRectangle(Brushes.Black, new RectangleF(x2 + rotX_2, y2, dottbl[pm3], PixelHeight));
                        }
                        rotX_2 = rotX_2 + dottbl[pm3];
                        cnt_e1 += 1;
                    }
                    else
                    {
                        rotX_2 = rotX_2 + dottbl[pm4];
                        cnt_e2 += 1;
                    }
                }
                if (c == 0)
                {
                    // For "12": 4 + 18 + 5 = 27 modules, with 9 bars and 8 spaces. PixelWidth 300
                    // and no adjusters give (int)(300/27) = 11, plus 1 = 12, so the bitmap becomes
                    // 324 px wide and is scaled down to pWidth later.
                    this.pMinLineWidth = (int)((PixelWidth - KuroBarChousei * cnt_e1 - ShiroBarChousei * cnt_e2) / rotX_2);
                    if (this.pMinLineWidth == 0)
                    {
                        this.pMinLineWidth = 1;
                    }
                    else
                    {
                        this.pMinLineWidth += 1;
                    }
                    // The Bitmap takes pG's resolution. Its width is the pass-0 module total times
                    // the fitted narrow width; the adjusters are not included.
                    img = new Bitmap((int)(rotX_2 * this.pMinLineWidth), (int)PixelHeight, pG);
                    myGraphics = Graphics.FromImage(img);
                    // Pixel units let the rectangle widths in pass 1 land on whole bitmap pixels.
                    myGraphics.PageUnit = GraphicsUnit.Pixel;
                }
            }
            myGraphics.Dispose();
            // Stretches the rendered bars into the caller's rectangle, e.g. 324 px into 300.
            pG.DrawImage(img, this.pX, this.pY, this.pWidth, this.pHeight);
            img.Dispose();
            myGraphics = null;
            img = null;
            // **********テキスト印字
            rotX_2 = 0;
            for (int pm2 = 0; pm2 <= (4 - 1); pm2++)
            {
                int pm3 = 0;
                rotX_2 = rotX_2 + dottbl[pm3];
            }
            // One x offset per digit, used only when the digits follow the bars.
            float[] barY = new float[x.Length];
            int cnt_ey = 0;
            float between = 0;
            // Each pair records its start for its first digit and, from the second pair on, the
            // midpoint between the previous pair's start and this one for the previous pair's
            // second digit. For "1234" this gives start1, mid, start2; the final midpoint is added
            // after the loop.
            for (int i = 0; i <= x.Length - 1; i += 2)
            {
                if (pTw && this.pKintou == false)
                {
                    if (i > 0)
                    {
                        barY[cnt_ey++] = between + (rotX_2 - between) / 2;
                    }
                    barY[cnt_ey++] = rotX_2;
                    between = rotX_2;
                }
                string str1 = x.Substring(i, 1); string str2 = x.Substring(i + 1, 1);
                int pbuf = keta.IndexOf(str1); int pm1 = keta.IndexOf(str2);
                int data = 16; int bufP = 1;
                for (int pm2 = 0; pm2 <= (5 - 1); pm2++)
                {
                    int pm3 = 0;
                    if ((itftbl[pbuf] & (data >> (pm2))) != 0)
                    {
                        pm3 = 1;
                    }
                    bufP <<= 1; bufP += pm3;
                    pm3 = 0;
                    if ((itftbl[pm1] & (data >> pm2)) != 0)
                    {
                        pm3 = 1;
                    }
                    bufP <<= 1; bufP += pm3;
                }
                bufP &= 0x3FF; data = 512;
                // All ten elements of the pair are counted with the bar widths dottbl[0] or
                // dottbl[1].
                for (int pm2 = 0; pm2 <= (10 - 1); pm2++)
                {
                    int pm3 = 0;
                    if ((bufP & (data >> pm2)) != 0)
                    {
                        pm3 = 1;
                    }
                    rotX_2 = rotX_2 + dottbl[pm3];
                }

            }
            if (pTw && this.pKintou == false)
            {
                barY[cnt_ey++] = between + (rotX_2 - between) / 2;
            }
            // Adds the stop pattern (dottbl[1] then two dottbl[0]) so rotX_2 is the full length
            // used as the divisor below.
            for (int pbuf = 0; pbuf <= 3 - 1; pbuf++)
            {
                int pm1 = 0;
                if (pbuf == 0)
                {
                    pm1 = 1;
                }

                rotX_2 = rotX_2 + dottbl[pm1];
            }
            // hPoint is pHeight rounded to an integer. The ratio pHeight/hPoint then rescales the
            // text offset, e.g. pHeight 50.4 gives hPoint 50 and a factor of 1.008.
            int hPoint = System.Convert.ToInt32(pHeight);
            if (pTw)
            {
                if (pKintou == false)
                {
                    for (int pbuf = 0; pbuf <= x.Length - 1; pbuf++)
                    {
                        // barY[pbuf] * pWidth / rotX_2 maps a module-space offset onto the
                        // stretched width.
                        pG.DrawString(x.Substring(pbuf, 1), pFont, Brushes.Black, pX + barY[pbuf] * pWidth / rotX_2, pY + (hPoint + this.cm.CmTo(pG, 0.01f)) * pHeight / hPoint);
                    }
                }
                else
                {
                    // Spreads the digits over pWidth less one font size and 0.1 cm, divided into
                    // x.Length - 1 gaps, e.g. 9 gaps for 10 digits; the first digit starts 0.05 cm
                    // in.
                    float between2 = (this.pWidth - this.cm.PointTo(pG, pFont.SizeInPoints) - this.cm.CmTo(pG, 0.1f)) / (x.Length - 1);
                    for (int pbuf = 0; pbuf <= x.Length - 1; pbuf++)
                    {
                        pG.DrawString(x.Substring(pbuf, 1), pFont, Brushes.Black, this.pX + pbuf * between2 + this.cm.CmTo(pG, 0.05f), this.pY + (hPoint + this.cm.CmTo(pG, 0.01f)) * this.pHeight / hPoint);
                    }
                }
            }
            // Called before the transform is restored, so it is rotated together with the barcode.
            Util.DrawRedText(pG, this.pX, this.pY + this.pHeight - this.cm.PointTo(pG, 14f)); //--赤字
            // Restores the transform saved before rotation on both the direct and the image paths.
            this.pG.Transform = tmpRevertMatrix;
            //--- Officeの場合はGrahicsをCleanUpする
            if (this.pImgFilePath != null)
            {
                //--- Officeの場合はファイルを出力する
                Util.SaveRotateImage(pAngle, pRtnBitmap, pImgFilePath, this._imgFormat);
                this.pG.Dispose();
                pRtnBitmap.Dispose();
                // Hands back the caller's Graphics, which is null when the file-output constructor
                // was used.
                this.pG = gr;
            }
        }
        #endregion

        #region DOT調整のない互換のためのみの処理
        /// <summary>
        /// バーを描画をします。(DOT調整 == 0) (DrawDirect で高さ・横幅 を調整)
        /// </summary>
        /// <param name="code">バーコードのコード(文字列)</param>
        /// <param name="x">描画する位置 X</param>
        /// <param name="y">描画する位置 Y</param>
        /// <param name="minLineWidth">細い部分の幅(pixcel)</param>
        /// <param name="height">描画する長さ</param>
        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
        {
            // A null path means output goes to the constructor's file if one was given, otherwise
            // onto pG.
            this.DrawDelicate(code, x, y, minLineWidth, height, null);
        }
        /// <summary>
        /// バーを描画をします。(DOT調整 == 0) (DrawDirect で高さ・横幅 を調整)
        /// </summary>
        /// <param name="code">バーコードのコード(文字列)</param>
        /// <param name="x">描画する位置 X</param>
        /// <param name="y">描画する位置 Y</param>
        /// <param name="minLineWidth">細い部分の幅(pixcel)</param>
        /// <param name="height">描画する長さ</param>
        /// <param name="imgFilePath">出力ファイルを上書きして使用したい場合は出力ファイル名を指定してください。(通常 null)</param>
        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height, string imgFilePath)
        {
            Common _cm = null;
            this.pX = x;
            this.pY = y;
            this.pCode = code;
            // The caller's narrow width is used as is, so the barcode width follows from the code
            // length rather than from a requested width.
            this.pMinLineWidth = minLineWidth;
            this.pHeight = height;
            this.pImgFilePath = this._imgFilePath;
            if (imgFilePath != null) { this.pImgFilePath = imgFilePath; }
            if (this.pImgFilePath != null)
            {
                // Same clone-and-restore handling of cm as in Draw.
                _cm = this.cm.Clone();
                if (cm.dpi == 0) { cm.dpi = 600; }
                this.pX = 0; this.pY = 0;
            }
            this.pDrawDelicate();
            if (this.pImgFilePath != null)
            {
                this.cm = _cm;
            }
        }
        /// <summary>
        /// Draws bars straight onto pG with no intermediate bitmap. For "12" with width 2 and no
        /// adjusters: narrow 2, wide 5, start 8, pair 32, stop 9, total 49 units.
        /// </summary>
        private void pDrawDelicate()
        {
            if (this.cm.flgDateOut)
            {
                throw new Exception("試用期間が終了しています。");
            }
            if (this.cm.flgStopLicense)
            {
                throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
            }

            //-----------------------------------------------
            //描画のための準備
            //-----------------------------------------------
            //--- データを作成
            string x = this.cm.GetParaBarcodeOffice(this.pCode, ref this.pFont, ref this.pHeight);
            //--- OfficeのBitmapを作成
            Bitmap pRtnBitmap = null; Graphics gr = null;
            if (this.pImgFilePath != null)
            {
                gr = this.pG;
                // The height is converted from _unit to pixels first. The 262144-pixel-wide canvas
                // is then trimmed to the drawn width at the end.
                this.pHeight = cm.ToPixel(this._unit, this.pHeight);
                this.pG = cm.GetCanvasAndGraphics(262144, ref this.pHeight, GraphicsUnit.Pixel, cm.dpi, this.pTw, this.pFont, _imgFormat, ref pRtnBitmap);
            }
            Matrix tmpRevertMatrix = this.pG.Transform;
            if (this.pAngle != 0 && this.pImgFilePath == null)
            {
                Matrix myMatrix = this.cm.Rotate(this.pAngle, this.pX * this._scale, this.pY * this._scale, this.pHeight * this._scale);
                this.pG.Transform = myMatrix;
                myMatrix.Dispose();
                this.pG.ScaleTransform(_scale, _scale);
            }

            // Undoes the rotation before throwing, as in pDraw.
            if (this.cm.IsNumeric(this.pCode) == false)
            {
                if (this.pAngle != 0 && this.pImgFilePath == null) 
                {
                    this.pG.Transform = tmpRevertMatrix;
                }
                throw new errITFBadChar();
            }
            if (x.Length % 2 != 0)
            {
                x = "0" + x;
            }
            float switch_on1;
            float switch_on2;
            float switch_off;
            float switch_on3;
            float[] dottbl;

            // Example with width 2, KuroBarChousei 1 and ShiroBarChousei 0: dottbl is {3, 6, 2,
            // 5}. An odd width such as 3 gives wide elements of 9 plus the adjuster.
            switch_on1 = 1 * this.pMinLineWidth + KuroBarChousei;
            switch_on2 = 2.5f * this.pMinLineWidth + KuroBarChousei;
            switch_off = 1 * this.pMinLineWidth + ShiroBarChousei;
            switch_on3 = 2.5f * this.pMinLineWidth + ShiroBarChousei;
            if (this.pMinLineWidth % 2 != 0)
            {
                switch_on2 = 3 * this.pMinLineWidth + KuroBarChousei;
                switch_on3 = 3 * this.pMinLineWidth + ShiroBarChousei;
            }
            dottbl = new float[4] { switch_on1, switch_on2, switch_off, switch_on3 };

            // Unlike Draw, positions here are absolute and start at pX.
            float rotX_2 = this.pX;
            string keta = "0123456789";
            int[] itftbl = new int[10] { 6, 17, 9, 24, 5, 20, 12, 3, 18, 10 };
            // Multiplies the per-digit text x positions; at 1 it leaves them unchanged.
            float miri_x = 1;

            // Start pattern: bars at even indices, spaces at odd, all narrow.
            for (int c = 0; c <= 4 - 1; c++)
            {
                int pbuf = 0;
                int pm1 = 2;
                if (c % 2 == 0)
                {
                    pG.FillRectangle(Brushes.Black, new RectangleF(rotX_2, this.pY, dottbl[pbuf], this.pHeight));
                    rotX_2 = rotX_2 + dottbl[pbuf];
                }
                else
                {
                    rotX_2 = rotX_2 + dottbl[pm1];
                }
            }
            float w2 = 0;
            for (int i = 0; i <= x.Length - 1; i += 2)
            {
                // Digits are drawn as the bars advance: the first digit at the pair's start, and
                // the previous pair's second digit at the midpoint between the two pair starts.
                if (pTw && this.pKintou == false)
                {
                    if (i > 0)
                    {
                        pG.DrawString(x.Substring(i - 1, 1), pFont, Brushes.Black, (w2 + (rotX_2 - w2) / 2) * miri_x, pY + this.pHeight + this.cm.CmTo(pG, 0.01f));
                    }
                    pG.DrawString(x.Substring(i, 1), pFont, Brushes.Black, rotX_2 * miri_x, pY + this.pHeight + this.cm.CmTo(pG, 0.01f));
                    w2 = rotX_2;
                }
                string str1 = x.Substring(i, 1); string str2 = x.Substring(i + 1, 1);
                int pbuf = keta.IndexOf(str1); int pm1 = keta.IndexOf(str2);
                int data = 16; int bufP = 1;
                for (int pm2 = 0; pm2 <= (5 - 1); pm2++)
                {
                    int pm3 = 0;
                    if ((itftbl[pbuf] & (data >> pm2)) != 0)
                    {
                        pm3 = 1;
                    }
                    bufP <<= 1; bufP += pm3;
                    pm3 = 0;
                    if ((itftbl[pm1] & (data >> pm2)) != 0)
                    {
                        pm3 = 1;
                    }
                    bufP <<= 1; bufP += pm3;
                }
                bufP &= 0x3FF; data = 512;
                for (int pm2 = 0; pm2 <= (10 - 1); pm2++)
                {
                    int pm3 = 0;
                    int pm4 = 2;
                    if ((bufP & (data >> pm2)) != 0)
                    {
                        pm3 = 1; pm4 = 3;
                    }
                    if (pm2 % 2 == 0)
                    {
                        pG.FillRectangle(Brushes.Black, new RectangleF(rotX_2, this.pY, dottbl[pm3], this.pHeight));
                        rotX_2 = rotX_2 + dottbl[pm3];
                    }
                    else
                    {
                        rotX_2 = rotX_2 + dottbl[pm4];
                    }
                }
            }
            // The last digit has no following pair, so it is placed midway between the last pair's
            // start and the end of the data bars.
            if (pTw && this.pKintou == false)
            {
                pG.DrawString(x.Substring(x.Length - 1, 1), pFont, Brushes.Black, (w2 + (rotX_2 - w2) / 2) * miri_x, pY + this.pHeight + this.cm.CmTo(pG, 0.01f));
            }
            // Stop pattern: wide bar, narrow space, narrow bar.
            for (int pbuf = 0; pbuf <= 3 - 1; pbuf++)
            {
                int pm1 = 0;
                int pm2 = 2;
                if (pbuf == 0)
                {
                    pm1 = 1; pm2 = 3;
                }
                if (pbuf % 2 == 0)
                {
                    pG.FillRectangle(Brushes.Black, new RectangleF(rotX_2, this.pY, dottbl[pm1], this.pHeight));
                    rotX_2 = rotX_2 + dottbl[pm1];
                }
                else
                {
                    rotX_2 = rotX_2 + dottbl[pm2];
                }
            }
            // Even spacing waits until the stop pattern is drawn, because it needs the full drawn
            // width rotX_2 - pX.
            if (pTw && this.pKintou)
            {
                float between = ((rotX_2 - this.pX) - this.cm.PointTo(pG, pFont.SizeInPoints) - this.cm.CmTo(pG, 0.1f)) / (x.Length - 1);
                for (int pbuf = 0; pbuf <= x.Length - 1; pbuf++)
                {
                    pG.DrawString(x.Substring(pbuf, 1), pFont, Brushes.Black, this.pX + pbuf * between + this.cm.CmTo(pG, 0.05f), this.pY + this.pHeight + this.cm.CmTo(pG, 0.01f));
                }
            }
            Util.DrawRedText(pG, this.pX, this.pY + this.pHeight - this.cm.PointTo(pG, 14f)); //--赤字
            this.pG.Transform = tmpRevertMatrix;
            //--- Officeの場合はGrahicsをCleanUpする
            if (this.pImgFilePath != null)
            {
                // Keeps only the drawn part of the wide canvas, e.g. 49 px for "12" at width 2,
                // since pX is 0 in image output.
                Rectangle storageTrimgRectangle = new Rectangle(0, 0, (int)rotX_2, pRtnBitmap.Height);
                var trimImage = pRtnBitmap.Clone(storageTrimgRectangle, pRtnBitmap.PixelFormat);
                //--- Officeの場合はファイルを出力する
                Util.SaveRotateImage(this.pAngle, trimImage, this.pImgFilePath, this._imgFormat);
                this.pG.Dispose();
                pRtnBitmap.Dispose();
                trimImage.Dispose();
                this.pG = gr;
            }
        }
        #endregion

        #region DOT 調整あり
        /// <summary>
        /// バーを描画をします。(DOT調整 あり)
        /// </summary>
        /// <param name="code">バーコードのコード(文字列)</param>
        /// <param name="x">描画する位置 X</param>
        /// <param name="y">描画する位置 Y</param>
        /// <param name="width">バーコードの横幅</param>
        /// <param name="height">バーコードの高さ</param>
        public void DrawDirect(string code, float x, float y, float width, float height)
        {
            // A null path means output goes to the constructor's file if one was given, otherwise
            // onto pG.
            this.DrawDirect(code, x, y, width, height, null);
        }
        /// <summary>
        /// バーを描画をします。(DOT調整 あり)
        /// </summary>
        /// <param name="code">バーコードのコード(文字列)</param>
        /// <param name="x">描画する位置 X</param>
        /// <param name="y">描画する位置 Y</param>
        /// <param name="width">バーコードの横幅</param>
        /// <param name="height">バーコードの高さ</param>
        /// <param name="imgFilePath">出力ファイルを上書きして使用したい場合は出力ファイル名を指定してください。(通常 null)</param>
        public void DrawDirect(string code, float x, float y, float width, float height, string imgFilePath)
        {
            Common _cm = null;
            // Remembers the caller's PageUnit so it can be restored after drawing in pixels.
            GraphicsUnit defaultPageUnit = GraphicsUnit.Pixel;

            this.pImgFilePath = this._imgFilePath;
            if (imgFilePath != null) { this.pImgFilePath = imgFilePath; }
            if (this.pImgFilePath != null)
            {
                _cm = this.cm.Clone();
                if (cm.dpi == 0) { cm.dpi = 600; }
                // For image output the arguments stay in _unit, and the canvas call converts them.
                this.pX = 0; this.pY = 0;
                this.pHeight = height; this.pWidth = width;
            }
            else
            {
                defaultPageUnit = this.pG.PageUnit;
                // For direct drawing all geometry is converted to pixels and PageUnit is switched
                // to Pixel, so bar widths can be whole device pixels.
                this.pX = this.cm.ToPixel(this.pG, x); this.pY = this.cm.ToPixel(this.pG, y); this.pHeight = this.cm.ToPixel(this.pG, height); this.pWidth = this.cm.ToPixel(this.pG, width);
                this.pG.PageUnit = GraphicsUnit.Pixel;
            }
            this.pCode = code;
            //-----------------------------------------------
            //描画のための準備
            //-----------------------------------------------
            this.pMinLineWidth = 1;

            // Returns early for an empty code, after putting back cm or the PageUnit.
            if (pCode == "")
            {
                if (this.pImgFilePath != null)
                {
                    this.cm = _cm;
                }
                else
                {
                    this.pG.PageUnit = defaultPageUnit;
                }
                return;
            }
            // On return the same undo as for the empty code runs: cm is restored for image output,
            // and the PageUnit is restored otherwise.
            this.pDrawDirect();
            //----「画像出力」の出力先の後始末
            if (this.pImgFilePath != null)
            {
                this.cm = _cm;
            }
            //-----通常は元の単位に戻す
            else
            {
                this.pG.PageUnit = defaultPageUnit;
            }
        }
        /// <summary>
        /// バーを描画をします。
        /// </summary>
        private void pDrawDirect()
        {
            // Fits pWidth in two passes drawing straight onto pG, and for image output rebuilds
            // the canvas to the fitted width between the passes. First, it throws before drawing
            // when cm reports an expired trial or a stopped license.
            if (this.cm.flgDateOut)
            {
                throw new Exception("試用期間が終了しています。");
            }
            if (this.cm.flgStopLicense)
            {
                throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
            }

            //--- データを作成
            string x = this.cm.GetParaBarcodeOffice(this.pCode, ref this.pFont, ref this.pHeight);

            //--- OfficeのBitmapを作成
            Bitmap pRtnBitmap = null; Graphics gr = null;
            if (this.pImgFilePath != null)
            {
                gr = this.pG;
                // The first canvas is sized from the requested width. It is disposed and replaced
                // after measuring.
                this.pG = cm.GetCanvasAndGraphics(ref this.pWidth, ref this.pHeight, this._unit, cm.dpi, this.pTw, this.pFont, _imgFormat, ref pRtnBitmap); //既定は Pixelで動かす
            }
            Matrix tmpRevertMatrix = this.pG.Transform;
            if (this.pAngle != 0 && this.pImgFilePath == null) 
            {
                Matrix myMatrix = this.cm.Rotate(this.pAngle, this.pX * this._scale, this.pY * this._scale, this.pHeight * this._scale);
                this.pG.Transform = myMatrix;
                myMatrix.Dispose();
                this.pG.ScaleTransform(_scale, _scale);
            }

            // Undoes the rotation before throwing errITFBadChar.
            if (this.cm.IsNumeric(this.pCode) == false)
            {
                if (this.pAngle != 0 && this.pImgFilePath == null) 
                {
                    this.pG.Transform = tmpRevertMatrix;
                }
                throw new errITFBadChar();
            }
            if (x.Length % 2 != 0)
            {
                x = "0" + x;
            }
            float switch_on2;
            float switch_on3;
            float kurodot2;
            float shirodot;
            float[] dottbl;

            kurodot2 = this.pMinLineWidth + KuroBarChousei;
            switch_on2 = 2.5f * this.pMinLineWidth + KuroBarChousei;
            shirodot = this.pMinLineWidth + ShiroBarChousei;
            switch_on3 = 2.5f * this.pMinLineWidth + ShiroBarChousei;
            // With pJustWidth the wide ratio stays 2.5 whatever the width, so the widths remain
            // proportional to the measured totals.
            if (this.pJustWidth == false && this.pMinLineWidth % 2 != 0)
            {
                switch_on2 = 3 * this.pMinLineWidth + KuroBarChousei;
                switch_on3 = 3 * this.pMinLineWidth + ShiroBarChousei;
            }
            dottbl = new float[4] { kurodot2, switch_on2, shirodot, switch_on3 };

            // Positions are offsets from pX; rotX_2 is reset to 0 at the start of each pass.
            float rotX_2 = this.pX;
            string keta = "0123456789";
            int[] itftbl = new int[10] { 6, 17, 9, 24, 5, 20, 12, 3, 18, 10 };

            // Pass 0 measures with narrow 1 and wide 3 (2.5 with pJustWidth) and counts bars and
            // spaces. Pass 1 draws bars and text.
            for (int c = 0; c <= 2 - 1; c++)
            {
                if (c == 0)
                {
                    kurodot2 = 1;
                    shirodot = 1;
                    switch_on2 = 2.5f;
                    switch_on3 = 2.5f;
                    if (this.pJustWidth == false && this.pMinLineWidth % 2 != 0)
                    {
                        switch_on2 = 3;
                        switch_on3 = 3;
                    }
                }
                else
                {
                    // Unlike pDraw, pass 1 chooses the wide ratio from the parity of the fitted
                    // width, so an even width uses 2.5.
                    kurodot2 = this.pMinLineWidth + KuroBarChousei;
                    switch_on2 = 2.5f * this.pMinLineWidth + KuroBarChousei;
                    shirodot = this.pMinLineWidth + ShiroBarChousei;
                    switch_on3 = 2.5f * this.pMinLineWidth + ShiroBarChousei;
                    if (this.pJustWidth == false && this.pMinLineWidth % 2 != 0)
                    {
                        switch_on2 = 3 * this.pMinLineWidth + KuroBarChousei;
                        switch_on3 = 3 * this.pMinLineWidth + ShiroBarChousei;
                    }
                }
                dottbl[0] = kurodot2;
                dottbl[1] = switch_on2;
                dottbl[2] = shirodot;
                dottbl[3] = switch_on3;
                rotX_2 = 0;
                int cnt_e1 = 0, cnt_e2 = 0;
                for (int pbuf = 0; pbuf <= 3; pbuf++)
                {
                    int pm1 = 0; int pm2 = 2;
                    if (pbuf % 2 == 0)
                    {
                        if (c > 0)
                        {
                            pG.FillRectangle(Brushes.Black, new RectangleF(this.pX + rotX_2, this.pY, dottbl[pm1], this.pHeight));
                        }
                        rotX_2 = rotX_2 + dottbl[pm1];
                        cnt_e1 += 1;
                    }
                    else
                    {
                        rotX_2 = rotX_2 + dottbl[pm2];
                        cnt_e2 += 1;
                    }
                }
                float w2 = 0;
                for (int i = 0; i <= x.Length - 1; i += 2)
                {
                    // Per-digit text is drawn only in pass 1, using the same first-digit and
                    // midpoint placement as pDrawDelicate.
                    if (c > 0 && pTw && this.pKintou == false)
                    {
                        if (i > 0)
                        {
                            pG.DrawString(x.Substring(i - 1, 1), pFont, Brushes.Black, this.pX + w2 + (rotX_2 - w2) / 2, this.pY + this.pHeight + this.cm.CmTo(pG, 0.01f));
                        }
                        pG.DrawString(x.Substring(i, 1), pFont, Brushes.Black, this.pX + rotX_2, this.pY + this.pHeight + this.cm.CmTo(pG, 0.01f));
                        w2 = rotX_2;
                    }
                    string str1 = x.Substring(i, 1); string str2 = x.Substring(i + 1, 1);
                    int pbuf = keta.IndexOf(str1); int pm1 = keta.IndexOf(str2);
                    int data = 16; int bufP = 1;
                    for (int pm2 = 0; pm2 <= (5 - 1); pm2++)
                    {
                        int pm3 = 0;
                        if ((itftbl[pbuf] & (data >> (pm2))) != 0)
                        {
                            pm3 = 1;
                        }
                        bufP <<= 1; bufP += pm3;
                        pm3 = 0;
                        if ((itftbl[pm1] & (data >> pm2)) != 0)
                        {
                            pm3 = 1;
                        }
                        bufP <<= 1; bufP += pm3;
                    }
                    bufP &= 0x3FF; data = 512;
                    for (int pm2 = 0; pm2 <= (10 - 1); pm2++)
                    {
                        int pm3 = 0;
                        int pm4 = 2;
                        if ((bufP & (data >> pm2)) != 0)
                        {
                            pm3 = 1; pm4 = 3;
                        }
                        if (pm2 % 2 == 0)
                        {
                            if (c > 0)
                            {
                                pG.FillRectangle(Brushes.Black, new RectangleF(this.pX + rotX_2, this.pY, dottbl[pm3], this.pHeight));
                            }
                            rotX_2 = rotX_2 + dottbl[pm3];
                            cnt_e1 += 1;
                        }
                        else
                        {
                            rotX_2 = rotX_2 + dottbl[pm4];
                            cnt_e2 += 1;
                        }
                    }
                }
                if (c > 0 && pTw && this.pKintou == false)
                {
                    pG.DrawString(x.Substring(x.Length - 1, 1), pFont, Brushes.Black, this.pX + w2 + (rotX_2 - w2) / 2, this.pY + this.pHeight + this.cm.CmTo(pG, 0.01f));
                }
                for (int pbuf = 0; pbuf <= 3 - 1; pbuf++)
                {
                    int pm1 = 0;
                    int pm2 = 2;
                    if (pbuf == 0)
                    {
                        pm1 = 1; pm2 = 3;
                    }
                    if (pbuf % 2 == 0)
                    {
                        if (c > 0)
                        {
                            pG.FillRectangle(Brushes.Black, new RectangleF(this.pX + rotX_2, this.pY, dottbl[pm1], this.pHeight));
                        }
                        rotX_2 = rotX_2 + dottbl[pm1];
                        cnt_e1 += 1;
                    }
                    else
                    {
                        rotX_2 = rotX_2 + dottbl[pm2];
                        cnt_e2 += 1;
                    }
                }
                // Even spacing runs after the stop pattern, when rotX_2 is the full drawn width.
                if (c > 0 && pTw && this.pKintou)
                {
                    float between = (rotX_2 - this.cm.PointTo(pG, pFont.SizeInPoints) - this.cm.CmTo(pG, 0.1f)) / (x.Length - 1);
                    for (int pbuf = 0; pbuf <= x.Length - 1; pbuf++)
                    {
                        pG.DrawString(x.Substring(pbuf, 1), pFont, Brushes.Black, this.pX + pbuf * between + this.cm.CmTo(pG, 0.05f), this.pY + this.pHeight + this.cm.CmTo(pG, 0.01f));
                    }
                }
                if (c == 0) //-------------------------------
                {
                    if (this.pJustWidth == false)
                    {
                        // For "12" with pWidth 300 and no adjusters: pass 0 totals 27,
                        // (int)(300/27) = 11, odd so wide 33, drawn width 297. With pJustWidth the
                        // total is 24.5, so the width is about 12.245, wide about 30.61, drawn
                        // width exactly 300.
                        this.pMinLineWidth = (int)((this.pWidth - cnt_e1 * this.KuroBarChousei - cnt_e2 * this.ShiroBarChousei) / rotX_2);
                    }
                    else
                    {
                        this.pMinLineWidth = (this.pWidth - cnt_e1 * this.KuroBarChousei - cnt_e2 * this.ShiroBarChousei) / rotX_2;
                    }
                    // A target narrower than the measured module total would give 0, which is
                    // raised to 1.
                    if (this.pMinLineWidth == 0) { this.pMinLineWidth = 1; }
                    //バーコードを丁度指定長さにするためのdot増減 
                    //-------------------------------
                    // Officeのみこの部分を通す...V6.0.00
                    //-------------------------------
                    if (this.pImgFilePath != null)
                    {
                        pG.Dispose();
                        pRtnBitmap.Dispose();
                        // rotX_2 here is the pass-0 module total. The new canvas is exactly as
                        // wide as the fitted bars plus adjusters, e.g. 297 px in the example
                        // above.
                        this.pWidth = rotX_2 * this.pMinLineWidth + cnt_e1 * this.KuroBarChousei + cnt_e2 * this.ShiroBarChousei;
                        pG = cm.GetCanvasAndGraphics(this.pWidth, this.pHeight, GraphicsUnit.Pixel, cm.dpi, this.pTw, this.pFont, _imgFormat, ref pRtnBitmap);
                    }
                }
            }
            // Drawn after both passes, on whichever Graphics is current at that point.
            Util.DrawRedText(pG, this.pX, this.pY + this.pHeight - this.cm.PointTo(pG, 14f)); //--赤字
            // Restores the transform saved before rotation.
            this.pG.Transform = tmpRevertMatrix;
            //--- Officeの場合はGrahicsをCleanUpする
            if (this.pImgFilePath != null)
            {
                //--- Officeの場合はファイルを出力する
                Util.SaveRotateImage(pAngle, pRtnBitmap, this.pImgFilePath, this._imgFormat);
                this.pG.Dispose();
                pRtnBitmap.Dispose();
                // Hands back the caller's Graphics.
                this.pG = gr;
            }
        }
        #endregion

        #region SVGファイル出力用
        /// <summary>
        /// バーを描画をします。(DOT調整 あり)
        /// </summary>
        /// <param name="code">バーコードのコード(文字列)</param>
        /// <param name="x">描画する位置 X</param>
        /// <param name="y">描画する位置 Y</param>
        /// <param name="width">バーコードの横幅</param>
        /// <param name="height">バーコードの高さ</param>
        /// <param name="filePath">作成するファイルパス</param>
        public void WriteSVG(string code, float x, float y, float width, float height, string filePath)
        {
            // ToCm times 10 gives millimetres. Bars are later written in pixels at 96 per inch,
            // while y coordinates stay in millimetres.
            this.pX = (this.cm.ToCm(pG, x) * 10);
            this.pY = (this.cm.ToCm(pG, y) * 10);
            this.pCode = code;
            this.pWidth = (this.cm.ToCm(pG, width) * 10);
            this.pHeight = this.cm.ToCm(pG, height) * 10;
            //----x点初期化
            this.pMinLineWidth = 2;

            this.pFilePath = filePath;
            // An empty code returns before any file is created.
            if (this.pCode == "")
            {
                return;
            }
            pWriteSVG();
        }
        /// <summary>
        /// Writes the barcode as SVG using the same two-pass fitting. Each bar is emitted as
        /// vertical 1px line elements, one per whole pixel of its width. The adjusters are not used
        /// here.
        /// </summary>
        private void pWriteSVG()
        {
            float size = this.pFont.Size;
            bool bold = this.pFont.Bold;
            bool italic = this.pFont.Italic;
            // Asks for the family name in language 0x409 (US English), so the name written to the
            // SVG does not depend on the system language.
            string fontName = this.pFont.FontFamily.GetName(0x409);

            // Compares the ending case-insensitively, so "CODE.SVG" is left as it is.
            if (this.pFilePath.Substring(this.pFilePath.Length - 5).ToLower() != ".svgz" && this.pFilePath.Substring(this.pFilePath.Length - 4).ToLower() != ".svg")
            {
                this.pFilePath = this.pFilePath + ".svg";
            }

            // Creates the file immediately, so an error after this point leaves a partly written
            // file.
            XmlTextWriter writer = new XmlTextWriter(this.pFilePath, Encoding.UTF8);
            writer.Formatting = Formatting.Indented;
            writer.WriteStartDocument();
            writer.WriteStartElement("svg");
            writer.WriteAttributeString("xmlns", "http://www.w3.org/2000/svg");
            writer.WriteAttributeString("xmlns:xlink", "http://www.w3.org/1999/xlink");
            string data = this.pCode;

            if (this.cm.IsNumeric(this.pCode) == false)
            {
                // Closes the writer before throwing, so the file handle is released; the file
                // keeps the start of the svg element.
                writer.Close();
                throw new errITFBadChar();
            }
            if (data.Length % 2 != 0)
            {
                data = "0" + data;
            }
            float switch_on1;
            float switch_on2;
            // Only two widths, narrow and wide, are used for both bars and spaces. An odd width
            // gives a wide of 3x, e.g. 5 gives 15.
            switch_on1 = 1 * this.pMinLineWidth;
            switch_on2 = 2.5f * this.pMinLineWidth;
            if (this.pMinLineWidth % 2 != 0)
            {
                switch_on2 = switch_on2 + 0.5f * this.pMinLineWidth;
            }
            float[] dottbl = new float[2] { switch_on1, switch_on2 };//各場合の点描画用テーブル

            float rotX_2 = this.pX;
            string keta = "0123456789";
            int[] itftbl = new int[10] { 6, 17, 9, 24, 5, 20, 12, 3, 18, 10 };
            // Text baseline in millimetres: the font size is converted from points (size/72*25.4)
            // and reduced by size*0.064. A 9pt font gives 3.175 - 0.576 + 0.04, about 2.64 mm
            // below the bars.
            float yPoint = this.pY + this.pHeight + 0.04f + size / 72 * 25.4f - size * 0.032f * 2;

            // Pass 0 measures with narrow 1 and wide 3. Pass 1 writes line and text elements with
            // the fitted widths.
            for (int c = 0; c <= 2 - 1; c++)
            {
                if (c == 0)
                {
                    this.pMinLineWidth = 1;
                }
                switch_on1 = 1 * this.pMinLineWidth;
                switch_on2 = 2.5f * this.pMinLineWidth;
                if (this.pMinLineWidth % 2 != 0)
                {
                    switch_on2 = switch_on2 + 0.5f * this.pMinLineWidth;
                }
                dottbl[0] = switch_on1;
                dottbl[1] = switch_on2;
                rotX_2 = 0;
                // Start pattern of four narrow elements; lines are written only for the bars, at
                // even indices.
                for (int pbuf = 0; pbuf <= 3; pbuf++)
                {
                    int pm1 = 0;
                    if (c > 0 && pbuf % 2 == 0)
                    {
                        // One 1px line per whole pixel: a width of 3 writes lines at offsets 0, 1
                        // and 2, and a width of 2.5 also writes three.
                        for (int addX = 0; addX < dottbl[pm1]; addX++)
                        {
                            writer.WriteStartElement("line");
                            // pX is converted from millimetres to pixels at 96 per inch, e.g. 10
                            // mm becomes about 37.8 px.
                            writer.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString(this.pX / 25.4 * 96 + rotX_2 + addX) + "px");
                            writer.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(this.pY) + "mm");
                            writer.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString(this.pX / 25.4 * 96 + rotX_2 + addX) + "px");
                            writer.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(this.pY + this.pHeight) + "mm");
                            writer.WriteAttributeString(PmSvgAttr.Color.Name, "black");//--w:線色(文字列)
                            writer.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
                            writer.WriteEndElement();
                        }
                    }
                    rotX_2 = rotX_2 + dottbl[pm1];
                }
                float w2 = 0;
                for (int i = 0; i <= data.Length - 1; i += 2)
                {
                    // Per-digit text uses the same placement as the raster methods: the first
                    // digit at the pair's start and the previous pair's second digit at the
                    // midpoint.
                    if (c > 0 && pTw && this.pKintou == false)
                    {
                        if (i > 0)
                        {
                            writer.WriteStartElement("text");
                            writer.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(yPoint) + "mm");
                            writer.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(this.pX / 25.4 * 96 + (w2 + (rotX_2 - w2) / 2)) + "px");
                            writer.WriteAttributeString(PmSvgAttr.FontName.Name, fontName);
                            writer.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(size) + "pt");
                            // Bold text gets a black colour attribute plus a weight of 70; other
                            // text gets a black paint attribute instead.
                            if (bold)
                            {
                                writer.WriteAttributeString(PmSvgAttr.Color.Name, "black");
                                writer.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
                            }
                            else
                            {
                                writer.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
                            }
                            if (italic)
                            {
                                writer.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
                            }
                            // Strikeout takes precedence: with both styles set, one attribute
                            // carries "line-through underLine"; underline alone uses its own
                            // attribute.
                            if (this.pFont.Strikeout == true)
                            {
                                if (this.pFont.Underline == true)
                                {
                                    writer.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
                                }
                                else
                                {
                                    writer.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
                                }
                            }
                            else if (this.pFont.Underline == true)
                            {
                                writer.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
                            }
                            writer.WriteString(data.Substring(i - 1, 1));
                            writer.WriteEndElement();
                        }
                        writer.WriteStartElement("text");
                        writer.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(yPoint) + "mm");
                        writer.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(this.pX / 25.4 * 96 + rotX_2) + "px");
                        writer.WriteAttributeString(PmSvgAttr.FontName.Name, fontName);
                        writer.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(size) + "pt");
                        if (bold)
                        {
                            writer.WriteAttributeString(PmSvgAttr.Color.Name, "black");
                            writer.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
                        }
                        else
                        {
                            writer.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
                        }
                        if (italic)
                        {
                            writer.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
                        }
                        if (this.pFont.Strikeout == true)
                        {
                            if (this.pFont.Underline == true)
                            {
                                writer.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
                            }
                            else
                            {
                                writer.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
                            }
                        }
                        else if (this.pFont.Underline == true)
                        {
                            writer.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
                        }
                        writer.WriteString(data.Substring(i, 1));
                        writer.WriteEndElement();
                        w2 = rotX_2;
                    }
                    // Same pair interleaving as the raster methods: the sentinel bit, five bits
                    // from each digit, then a 10-bit mask.
                    string str1 = data.Substring(i, 1); string str2 = data.Substring(i + 1, 1);
                    int pbuf = keta.IndexOf(str1); int pm1 = keta.IndexOf(str2);
                    int bufD = 16; int bufP = 1;
                    for (int pm2 = 0; pm2 <= (5 - 1); pm2++)
                    {
                        int bufG = 0;
                        if ((itftbl[pbuf] & (bufD >> pm2)) != 0)
                        {
                            bufG = 1;
                        }
                        bufP <<= 1; bufP += bufG;
                        bufG = 0;
                        if ((itftbl[pm1] & (bufD >> pm2)) != 0)
                        {
                            bufG = 1;
                        }
                        bufP <<= 1; bufP += bufG;
                    }
                    bufP &= 0x3FF; bufD = 512;
                    for (int pm2 = 0; pm2 <= (10 - 1); pm2++)
                    {
                        int pm3 = 0;
                        if ((bufP & (bufD >> pm2)) != 0)
                        {
                            pm3 = 1;
                        }
                        // Only even positions (bars) produce lines; spaces just advance rotX_2.
                        if (c > 0 && pm2 % 2 == 0)
                        {
                            for (int addX = 0; addX < dottbl[pm3]; addX++)
                            {
                                writer.WriteStartElement("line");
                                writer.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString(pX / 25.4 * 96 + rotX_2 + addX) + "px");
                                writer.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
                                writer.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString(pX / 25.4 * 96 + rotX_2 + addX) + "px");
                                writer.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight) + "mm");
                                writer.WriteAttributeString(PmSvgAttr.Color.Name, "black");
                                writer.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
                                writer.WriteEndElement();
                            }
                        }
                        rotX_2 = rotX_2 + dottbl[pm3];
                    }
                }
                // Writes the last digit midway between the final pair's start and the end of the
                // data bars.
                if (c > 0 && pTw && this.pKintou == false)
                {
                    writer.WriteStartElement("text");
                    writer.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(yPoint) + "mm");
                    writer.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(this.pX / 25.4 * 96 + (w2 + (rotX_2 - w2) / 2)) + "px");
                    writer.WriteAttributeString(PmSvgAttr.FontName.Name, fontName);
                    writer.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(size) + "pt");
                    if (bold)
                    {
                        writer.WriteAttributeString(PmSvgAttr.Color.Name, "black");
                        writer.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
                    }
                    else
                    {
                        writer.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
                    }
                    if (italic)
                    {
                        writer.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
                    }
                    if (this.pFont.Strikeout == true)
                    {
                        if (this.pFont.Underline == true)
                        {
                            writer.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
                        }
                        else
                        {
                            writer.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
                        }
                    }
                    else if (this.pFont.Underline == true)
                    {
                        writer.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
                    }
                    writer.WriteString(data.Substring(data.Length - 1, 1));
                    writer.WriteEndElement();
                }
                // Stop pattern: wide bar, narrow space, narrow bar.
                for (int pbuf = 0; pbuf <= 3 - 1; pbuf++)
                {
                    int pm1 = 0;
                    if (pbuf == 0)
                    {
                        pm1 = 1;
                    }
                    if (c > 0 && pbuf % 2 == 0)
                    {
                        for (int addX = 0; addX < dottbl[pm1]; addX++)
                        {
                            writer.WriteStartElement("line");
                            writer.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString(this.pX / 25.4 * 96 + rotX_2 + addX) + "px");
                            writer.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(this.pY) + "mm");
                            writer.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString(this.pX / 25.4 * 96 + rotX_2 + addX) + "px");
                            writer.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(this.pY + this.pHeight) + "mm");
                            writer.WriteAttributeString(PmSvgAttr.Color.Name, "black");
                            writer.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
                            writer.WriteEndElement();
                        }
                    }
                    rotX_2 = rotX_2 + dottbl[pm1];
                }
                if (c > 0 && this.pTw && this.pKintou)
                {
                    // 3.78 px is 1 mm and 1.89 px is 0.5 mm at 96 px per inch, matching the 0.1 cm
                    // and 0.05 cm used by the raster methods. size/72*96 converts the font size
                    // from points to pixels.
                    float between = ((rotX_2 - (float)(size / 72 * 96) - 3.78f) / (data.Length - 1));
                    for (int pbuf = 0; pbuf <= data.Length - 1; pbuf++)
                    {
                        writer.WriteStartElement("text");
                        writer.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(yPoint) + "mm");
                        writer.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(this.pX / 25.4 * 96 + pbuf * between + 1.89f) + "px");
                        writer.WriteAttributeString(PmSvgAttr.FontName.Name, fontName);
                        writer.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(size) + "pt");
                        if (bold)
                        {
                            writer.WriteAttributeString(PmSvgAttr.Color.Name, "black");
                            writer.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
                        }
                        else
                        {
                            writer.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
                        }
                        if (italic)
                        {
                            writer.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
                        }
                        if (this.pFont.Strikeout == true)
                        {
                            if (this.pFont.Underline == true)
                            {
                                writer.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
                            }
                            else
                            {
                                writer.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
                            }
                        }
                        else if (this.pFont.Underline == true)
                        {
                            writer.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
                        }
                        writer.WriteString(data.Substring(pbuf, 1));
                        writer.WriteEndElement();
                    }
                }
                if (c == 0)
                {
                    // pWidth is converted from millimetres to pixels and divided by the module
                    // total. For example, 40 mm is about 151.18 px, divided by 27 gives 5 after
                    // truncation, so wide bars are 15.
                    this.pMinLineWidth = (int)(this.pWidth / 25.4 * 96 / rotX_2);
                    if (this.pMinLineWidth == 0)
                    {
                        this.pMinLineWidth = 1;
                    }
                }

            }
            // When cm.Seihin is false, a red "SAMPLE" text element is added before the document is
            // closed.
            if (this.cm.Seihin == false)
            {
                //----サンプル画像印刷
                writer.WriteStartElement("text");
                writer.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(this.pY + 5) + "px");
                writer.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(this.pX) + "px");
                writer.WriteAttributeString(PmSvgAttr.FontName.Name, "Times New Roman");
                writer.WriteAttributeString(PmSvgAttr.FontSize.Name, "9pt");
                writer.WriteAttributeString(PmSvgAttr.PaintColor.Name, "RED");
                writer.WriteString("SAMPLE");
                writer.WriteEndElement();
            }
            // Closes the svg root and the document; Flush then Close writes the remaining output
            // to the file.
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
            writer.Close();
        }
        #endregion
    }
}
