/*
 * Draws Matrix 2 of 5 barcodes for digit strings in one of three ways: onto the caller's Graphics,
 * into an image file built on a private canvas, or as an SVG file. Each digit maps to a 5-bit
 * pattern of three bars and two spaces, and a set bit marks a wide element; a start pattern and a
 * stop pattern bracket the digits, and a narrow space separates each group. The public entry
 * points copy their arguments into shared fields and then call a private worker that reads those
 * fields, so the fields must be set before the worker runs. For image output, the worker swaps pG
 * for a canvas from Common, draws, saves through Util.SaveRotateImage and puts the caller's
 * Graphics back; the entry point clones cm first and restores it afterwards. Draw stretches a
 * metafile to the given box, DrawDelicate uses an absolute narrow-line width, and DrawDirect and
 * WriteSVG measure in a first pass to choose a line width that fits the box.
 */
using System;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;

namespace Pelrira.BarCode
{
    //メソッドはIBarCodeに定義されているMatrix
    class Matrix2of5 : IBarCode
    {

        /// <summary>
        /// Target surface. During image output it is replaced by the canvas Graphics and restored
        /// from a local copy when the worker ends. It stays null under the image constructor until
        /// a worker creates a canvas.
        /// </summary>
        private System.Drawing.Graphics pG;
        /// <summary>
        /// Font for the human-readable digits. It is passed by ref to GetParaBarcodeOffice, so a
        /// draw call may replace it.
        /// </summary>
        private System.Drawing.Font pFont = new System.Drawing.Font("Arial",9);
        /// <summary>
        /// Per-call geometry, shared between each entry point and its worker. pAngle is not reset
        /// by the draw calls; it persists from RotateAngle.
        /// </summary>
        private float pX, pY, pWidth, pHeight, pAngle;
        /// <summary>
        /// Width of a narrow element. DrawDelicate takes it from its argument, DrawDirect resets it
        /// to 1 and then computes it, and WriteSVG starts it at 2 before overwriting it.
        /// </summary>
        private float pMinLineWidth = 2;
        private string pCode = "";
        private string pFilePath;
        /// <summary>
        /// Amounts added to every black and every white element in DrawDelicate and DrawDirect
        /// only. Example: a line width of 2 with a black adjustment of 0.5 gives a narrow bar of
        /// 2.5 and a wide bar of 5.5.
        /// </summary>
        private float pKuroBarChousei, pShiroBarChousei;
        /// <summary>
        /// When true, the digits are printed under the bars.
        /// </summary>
        private bool pTw = true;
        /// <summary>
        /// When true, the digits are spread evenly over the barcode width; when false, each digit
        /// sits at the start of its own bar group.
        /// </summary>
        private bool pKintou = true;
        /// <summary>
        /// Applied only when rotating on the caller's Graphics, both as a ScaleTransform and as a
        /// multiplier on the rotation pivot.
        /// </summary>
        private float _scale = 1f;
        /// <summary>
        /// Holds dpi, the license flags and the unit helpers. After image output it is replaced by
        /// the clone taken before the call.
        /// </summary>
        private Common cm = new Common();
        /// <summary>
        /// Default output path from the image constructor; it is null under the Graphics
        /// constructor.
        /// </summary>
        private string _imgFilePath;
        private System.Drawing.Imaging.ImageFormat _imgFormat = System.Drawing.Imaging.ImageFormat.Png;
        /// <summary>
        /// Path used by the current call. A non-null value selects image output in the workers.
        /// </summary>
        private string pImgFilePath;
        /// <summary>
        /// Unit of the width and height given for image output. It is passed to canvas creation in
        /// Draw and DrawDirect, and to ToPixel in DrawDelicate.
        /// </summary>
        private System.Drawing.GraphicsUnit _unit;

        /// <summary>
        /// Draws onto an existing Graphics. Image output still happens when a per-call path is
        /// given.
        /// </summary>
        public Matrix2of5(System.Drawing.Graphics g)
        {
            //Graphicsの場合
            pG = g; cm = new Common(); _imgFilePath = null; _imgFormat = System.Drawing.Imaging.ImageFormat.Png;
            _unit = System.Drawing.GraphicsUnit.Pixel;
        }
        /// <summary>
        /// Image-only construction at 600 dpi. pG is left null, so a draw call needs a non-null
        /// path from here or from the call.
        /// </summary>
        public Matrix2of5(string imgFilePath,System.Drawing.Imaging.ImageFormat imgFormat)
        {
            //画像の場合
            cm = new Common();cm.dpi = 600;
            _imgFilePath = imgFilePath;
            _imgFormat = imgFormat;
            _unit = System.Drawing.GraphicsUnit.Pixel;
        }

        //外部返し
        public bool TextWrite { get { return pTw; } set { pTw = value; } }
        public bool TextKintou { get { return pKintou; } set { pKintou = value; } }
        public System.Drawing.Font TextFont {get { return pFont; } set { pFont = value; } }
        public float RotateAngle { get { return pAngle; } set { pAngle = value; } }
        private bool pJustWidth;
        public bool JustWidthInDrawDirect { get { return pJustWidth; }set { pJustWidth = value; } }
        //draw用情報
        internal float DrawScale { get { return _scale; } set { _scale = value; } }
        //隙間調整
        public float KuroBarChousei { get { return pKuroBarChousei; } set { pKuroBarChousei = value; } }
        /// <summary>
        /// BlackBarAdjusterByDot and WhiteBarAdjusterByDot read and write the same fields as
        /// KuroBarChousei and ShiroBarChousei.
        /// </summary>
        public float BlackBarAdjusterByDot { get { return pKuroBarChousei; } set { pKuroBarChousei = value; } }
        public float ShiroBarChousei { get { return pShiroBarChousei; } set { pShiroBarChousei = value; } }
        public float WhiteBarAdjusterByDot { get { return pShiroBarChousei; } set { pShiroBarChousei = value; } }
        //Unit変更
        public System.Drawing.GraphicsUnit ImgDrawUnit { get { return _unit; } set { _unit = value; } }
        //dpi情報
        public float ImgDpi { get { return cm.dpi; } set { cm.dpi = value; } }

        //バーコード出力   
        public void Draw(string code, float x, float y, float width, float height)
        {
            // A null path leaves the choice to the constructor's path.
            Draw(code, x, y, width, height, null);
        }
        public void Draw(string code, float x, float y, float width, float height, string imgFilePath)
        {
            Common wkCm = null;
            pX = x; pY = y; pCode = code; pWidth = width; pHeight = height;
            // A path passed to this call overrides the constructor's default for this call only.
            pImgFilePath = _imgFilePath; if (imgFilePath != null) { pImgFilePath = imgFilePath; }
            if (pImgFilePath != null)
            {   //イメージで直接出力する場合，単位のpointをpixelに変更して
                //描画クラスのdpiと一致させる
                wkCm = cm.Clone();
                // The clone is taken before this default is applied, so restoring it afterwards
                // also undoes the 600 dpi. The image origin is 0,0 because the box becomes the
                // whole image.
                if (cm.dpi == 0f) { cm.dpi = 600; }
                pX = 0f; pY = 0f;
            }
            pDraw();
            // Puts back the cm state from before the call, including dpi.
            if (pImgFilePath != null) { cm = wkCm; }
        }
        private void pDraw()
        {
            // Both license checks throw before any canvas is created or anything is drawn.
            if (cm.flgDateOut) { throw new System.Exception("試用期間が終了しています。"); }
            if (cm.flgStopLicense) { throw new System.Exception("ライセンス違反：停止されたライセンスを使用しないでください。"); }

            string code;
            // Returns the string that is actually encoded. It may also change pFont and pHeight
            // through ref, and every later step uses the adjusted values.
            code = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);

            //Graphicsを用意 Graphics情報を保存
            System.Drawing.Bitmap bmp = null;
            System.Drawing.Graphics wkg = null;
            if (pImgFilePath != null)
            {
                // Keeps the caller's Graphics in wkg and draws on a new canvas. Canvas creation
                // may rewrite pWidth and pHeight through ref, and bmp receives the bitmap that is
                // saved later.
                wkg = pG; pG = cm.GetCanvasAndGraphics(ref pWidth, ref pHeight, _unit, cm.dpi, pTw, pFont, _imgFormat, ref bmp);
            }
            // Transform returns a copy, so this matrix can restore the original state at the end
            // and on the bad-character path.
            System.Drawing.Drawing2D.Matrix mtx = pG.Transform;
            //回転右回り
            if (pAngle != 0 && pImgFilePath == null)
            {
                // Rotation is applied only on the caller's Graphics; images are rotated when
                // saved. ScaleTransform prepends, so points are scaled before they are rotated,
                // which is why the pivot passed to Rotate is already multiplied by _scale.
                System.Drawing.Drawing2D.Matrix mt = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
                pG.Transform = mt;
                mt.Dispose();
                pG.ScaleTransform(_scale, _scale);
            }
            //出力効率化
            int mLineWidth = 1;
            // Fixed narrow and wide units (4 and 10, a 2.5 ratio). The absolute size does not
            // matter because the metafile is stretched to pWidth afterwards.
            float mBarWidth = 4.0f, nBarWidth = 10.0f;
            float[] mBarWidths = { mBarWidth, nBarWidth };
            string CharSet = "0123456789";
            // Patterns for digits 0-9, read from bit 4 down to bit 0. Example: '3' is 24, binary
            // 11000, which gives a wide bar, a wide space, then a narrow bar, a narrow space and a
            // narrow bar.
            int[] CharCode = { 6, 17, 9, 24, 5, 20, 12, 3, 18, 10 };
            // Both are 16, binary 10000: a wide bar followed by four narrow elements.
            int StartCode = 16, StopCode = 16;
            float lLength = 0;
            int lCalcFilter = 16;
            // First pass: measure only. The start pattern adds 10+4+4+4+4 = 26.
            for (int i = 0; i <= 4; i++)
            {
                int w_nBarInx = 0;
                // >> binds tighter than &, so this tests bit (4 - i) of the pattern. Both bars and
                // spaces add to the length here.
                if ((StartCode & lCalcFilter >> i) != 0)
                { w_nBarInx = 1; }
                else
                { w_nBarInx = 0; }
                lLength += mBarWidths[w_nBarInx];
            }
            // A narrow gap follows the start pattern and every digit; none follows the stop
            // pattern.
            lLength += mBarWidth;
            // Each digit adds its five elements plus a gap. '1' is 17 (10001), so it adds
            // 10+4+4+4+10+4 = 36, and code "1" totals 26+4+36+26 = 92.
            for (int i = 0; i <= code.Length - 1; i++)
            {
                string lChar = code.Substring(i, 1);
                int lNumeric = CharSet.IndexOf(lChar);
                //ASCII Check
                if (lNumeric == -1)
                {
                    // A character outside 0-9 aborts before anything is drawn. The transform is
                    // restored, the image canvas is disposed, the caller's Graphics is put back,
                    // and errMatrix2of5BadChar is thrown.
                    if (pAngle != 0 && pImgFilePath == null)
                    {
                        pG.Transform = mtx;
                    }
                    if (pImgFilePath != null) { pG.Dispose(); bmp.Dispose(); pG = wkg; }
                    throw new errMatrix2of5BadChar();
                }
                lCalcFilter = 16;
                for (int j = 0; j <= 4; j++)
                {
                    int w_nBarInx = 0;
                    if ((CharCode[lNumeric] & lCalcFilter >> j) != 0)
                    { w_nBarInx = 1; }
                    else
                    { w_nBarInx = 0; }
                    lLength += mBarWidths[w_nBarInx];
                }
                lLength += mBarWidth;
            }
            lCalcFilter = 16;
            for (int i = 0; i <= 4; i++)
            {
                int w_nBarInx = 0;
                if ((StopCode & lCalcFilter >> i) != 0)
                { w_nBarInx = 1; }
                else
                { w_nBarInx = 0; }
                lLength += mBarWidths[w_nBarInx];
            }
            //Graphicsモード
            IntPtr MyhDc;
            // PageUnit is switched to Pixel only while the device context is taken and the
            // metafile is created; it is restored before drawing continues.
            System.Drawing.GraphicsUnit myPageUnit = pG.PageUnit;
            pG.PageUnit = System.Drawing.GraphicsUnit.Pixel;

            // The HDC of pG is the reference device for the metafile. It must be released before
            // pG is used again, because a GDI+ Graphics rejects drawing calls while its HDC is
            // held.
            MyhDc = pG.GetHdc();
            // The frame is lLength units wide and 1 pixel tall. Bars are recorded 1 unit tall
            // (mLineWidth) and stretched to pHeight later.
            System.Drawing.Imaging.Metafile MyMetafile = new System.Drawing.Imaging.Metafile(new MemoryStream(), MyhDc, new System.Drawing.RectangleF(0, 0, lLength, mLineWidth), System.Drawing.Imaging.MetafileFrameUnit.Pixel);
            pG.ReleaseHdc(MyhDc);
            System.Drawing.Graphics MyGraphics = System.Drawing.Graphics.FromImage(MyMetafile);

            MyGraphics.PageUnit = System.Drawing.GraphicsUnit.Pixel;
            pG.PageUnit = myPageUnit;
            // Reused as the drawing cursor. lCalcFilter still holds 16 from the stop-pattern
            // measure, so the start loop below reads correct bits.
            lLength = 0;
            //バーコード描く
            for (int i = 0; i <= 4; i++)
            {
                int w_nBarInx = 0;
                if ((StartCode & lCalcFilter >> i) != 0)
                { w_nBarInx = 1; }
                else
                { w_nBarInx = 0; }
                // Only the even positions (the bars) are filled; the odd positions (spaces) just
                // advance the cursor.
                if ((i % 2) == 0)
                {
                    MyGraphics.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(lLength, 0, mBarWidths[w_nBarInx], mLineWidth));
                }
                lLength += mBarWidths[w_nBarInx];
            }
            lLength += mBarWidth;

            // Holds the starting x of each digit in metafile units. It is filled only when digits
            // are drawn one per group.
            float[] lLengthArray = new float[code.Length];
            for (int i = 0; i <= code.Length - 1; i++)
            {
                if (pTw & !pKintou)
                {
                    lLengthArray[i] = lLength;
                }
                string lChar = code.Substring(i, 1);
                int lNumeric = CharSet.IndexOf(lChar);
                lCalcFilter = 16;
                for (int j = 0; j <= 4; j++)
                {
                    int w_nBarInx = 0;
                    if ((CharCode[lNumeric] & lCalcFilter >> j) != 0)
                    { w_nBarInx = 1; }
                    else
                    { w_nBarInx = 0; }
                    if ((j) % 2 == 0)
                    {
                        MyGraphics.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(lLength, 0, mBarWidths[w_nBarInx], mLineWidth));
                    }
                    lLength += mBarWidths[w_nBarInx];
                }
                lLength += mBarWidth;
            }
            lCalcFilter = 16;
            for (int i = 0; i <= 4; i++)
            {
                int w_nBarInx = 0;
                if ((StopCode & lCalcFilter >> i) != 0)
                { w_nBarInx = 1; }
                else
                { w_nBarInx = 0; }
                if ((i) % 2 == 0)
                {
                    MyGraphics.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(lLength, 0, mBarWidths[w_nBarInx], mLineWidth));
                }
                lLength += mBarWidths[w_nBarInx];
            }
            // The recording Graphics is disposed before the metafile is drawn, which completes the
            // recording.
            MyGraphics.Dispose();

            // Stretches the recording to fill the box. Example: 92 units drawn into a width of 100
            // make each unit about 1.087 wide.
            pG.DrawImage(MyMetafile, pX, pY, pWidth, pHeight);
            MyMetafile.Dispose();
            MyGraphics = null;
            MyMetafile = null;
            //フォント描画
            int lPh = System.Convert.ToInt32(pHeight);
            if (pTw)
            {
                if (!pKintou)
                {
                    for (int i = 0; i <= code.Length - 1; i++)
                    {
                        // lLength again holds the full width here, so pWidth / lLength maps each
                        // digit's metafile start to the box.
                        pG.DrawString(code.Substring(i, 1), pFont, System.Drawing.Brushes.Black, pX + lLengthArray[i] * pWidth / lLength, pY + (lPh + cm.CmTo(pG, 0.01f)) * pHeight / lPh);
                    }
                }
                else
                {
                    // The usable width is the box minus the font size (converted from points)
                    // minus 0.1 cm. It is split into code.Length - 1 steps, and the first digit
                    // starts 0.05 cm in.
                    float wdth = pWidth - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f);
                    float avg = wdth / (code.Length - 1);
                    for (int i = 0; i <= code.Length - 1; i++)
                    {
                        pG.DrawString(code.Substring(i, 1), pFont, System.Drawing.Brushes.Black, pX + i * avg + cm.CmTo(pG, 0.05f), pY + (lPh + cm.CmTo(pG, 0.01f)) * pHeight / lPh);
                    }
                }
            }
            //試用版don't use
            Util.DrawRedText(pG, pX, pY + pHeight - cm.PointTo(pG, 14));
            // Restored after all drawing, including the red text, so the rotation covered every
            // element.
            pG.Transform = mtx;
            if (pImgFilePath != null)
            {   //保存
                // SaveRotateImage receives the angle because image output skipped the Graphics
                // rotation. The canvas and bitmap are then disposed and the caller's Graphics is
                // restored.
                Util.SaveRotateImage(pAngle, bmp, pImgFilePath, _imgFormat); pG.Dispose(); bmp.Dispose(); pG = wkg;
            }
        }

        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
        {
            // A null path leaves the choice to the constructor's path.
            DrawDelicate(code, x, y, minLineWidth, height,null);
        }
        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height, string imgFilePath)
        {
            Common wkCm = null;
            // No width is taken: the barcode width follows from the line width and the code
            // length.
            pX = x; pY = y; pCode = code; pMinLineWidth = minLineWidth; pHeight = height;
            pImgFilePath = _imgFilePath; if (imgFilePath != null) { pImgFilePath = imgFilePath; }
            if (pImgFilePath != null)
            {   //イメージで直接出力する場合，単位のpointをpixelに変更して
                //描画クラスのdpiと一致させる
                wkCm = cm.Clone();
                // Same handling as in Draw: the clone predates the dpi default and the image
                // origin is 0,0.
                if (cm.dpi == 0f) { cm.dpi = 600; }
                pX = 0f; pY = 0f;
            }
            pDrawDelicate();
            if (pImgFilePath != null) { cm = wkCm; }
        }
        private void pDrawDelicate()
        {
            if (cm.flgDateOut) { throw new System.Exception("試用期間が終了しています。"); }
            if (cm.flgStopLicense) { throw new System.Exception("ライセンス違反：停止されたライセンスを使用しないでください。"); }
            string code;
            code = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);
            //Graphicsを用意 Graphics情報を保存
            System.Drawing.Bitmap bmp = null;
            System.Drawing.Graphics wkg = null;
            if (pImgFilePath != null)
            {
                wkg = pG;
                // Height is converted from _unit to pixels because the canvas below is requested
                // in Pixel units.
                pHeight = cm.ToPixel(_unit, pHeight);
                // The canvas width is a fixed value because the final width is not known until the
                // bars are laid out. The saved image is cropped to the drawn width later.
                pG = cm.GetCanvasAndGraphics(262144f, ref pHeight, System.Drawing.GraphicsUnit.Pixel, cm.dpi, pTw, pFont, _imgFormat, ref bmp);
            }
            System.Drawing.Drawing2D.Matrix mtx = pG.Transform;
            //回転右回り
            if (pAngle != 0 && pImgFilePath == null)
            {
                System.Drawing.Drawing2D.Matrix mt = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
                pG.Transform = mt;
                mt.Dispose();
                pG.ScaleTransform(_scale, _scale);
            }
            // Narrow black is the line width plus the black adjustment; wide black is 2.5 times
            // the line width plus the adjustment. The white widths use the white adjustment.
            float mBarWidth = pMinLineWidth + KuroBarChousei;
            float mBarWidth2 = pMinLineWidth * 2.5f + KuroBarChousei;
            float nBarWidth = pMinLineWidth + ShiroBarChousei;
            float nBarWidth2 = pMinLineWidth * 2.5f + ShiroBarChousei;
            // Widths that are odd or fractional switch the wide ratio to 3. Example: 2 gives a
            // wide of 5, 3 gives 9 instead of 7.5, and 1.5 gives 4.5.
            if (pMinLineWidth % 2 != 0) { mBarWidth2 = pMinLineWidth * 3f + KuroBarChousei; nBarWidth2 = pMinLineWidth * 3f + ShiroBarChousei; }
            // Indexes 0 and 1 are narrow and wide black; indexes 2 and 3 are narrow and wide
            // white.
            float[] mBarWidths = { mBarWidth, mBarWidth2, nBarWidth, nBarWidth2 };
            string CharSet = "0123456789";
            int[] CharCode = { 6, 17, 9, 24, 5, 20, 12, 3, 18, 10 };
            int StartCode = 16, StopCode = 16;
            // lPoint is an absolute x cursor starting at pX. lLength stays 1, so the text x below
            // equals lPoint.
            float lPoint = pX;
            float lLength = 1;

            int lCalcFilter = 16;
            for (int i = 0; i <= 4; i++)
            {
                int w_nBarInx = 0;
                // Selects the white width (index 2 or 3) for the same bit that selects the black
                // width.
                int w_nnBarInx = 2;
                if ((StartCode & lCalcFilter >> i) != 0)
                {
                    w_nBarInx = 1;
                    w_nnBarInx = 3;
                }
                else
                {
                    w_nBarInx = 0;
                    w_nnBarInx = 2;
                }
                // Bars are filled at full height pHeight in the target units; spaces only advance
                // the cursor.
                if ((i) % 2 == 0)
                {
                    pG.FillRectangle(System.Drawing.Brushes.Black , new System.Drawing.RectangleF(lPoint, pY, mBarWidths[w_nBarInx], pHeight));
                    lPoint += mBarWidths[w_nBarInx];
                }
                else
                {
                    lPoint += mBarWidths[w_nnBarInx];
                }
            }
            // Every inter-group gap is a narrow white element, including its adjustment.
            lPoint += nBarWidth;

            for (int i = 0; i <= code.Length - 1; i++)
            {
                if (pTw & !pKintou)
                {
                    // The digit is drawn at the cursor before its bars, 0.01 cm below the bars.
                    pG.DrawString(code.Substring(i, 1), pFont, System.Drawing.Brushes.Black, lPoint * lLength, pY + pHeight + cm.CmTo(pG, 0.01f));
                }
                string lChar = code.Substring(i, 1);
                int lNumeric = CharSet.IndexOf(lChar);
                //ASCII Check
                if (lNumeric == -1)
                {
                    // Same cleanup as in Draw before errMatrix2of5BadChar is thrown.
                    if (pAngle != 0 && pImgFilePath == null)
                    {
                        pG.Transform = mtx;
                    }
                    if (pImgFilePath != null) { pG.Dispose(); bmp.Dispose(); pG = wkg; }
                    throw new errMatrix2of5BadChar();
                }
                lCalcFilter = 16;
                for (int j = 0; j <= 4; j++)
                {
                    int w_nBarInx = 0;
                    int w_nnBarInx = 2;
                    if ((CharCode[lNumeric] & lCalcFilter >> j) != 0)
                    {
                        w_nBarInx = 1;
                        w_nnBarInx = 3;
                    }
                    else
                    {
                        w_nBarInx = 0;
                        w_nnBarInx = 2;
                    }
                    if ((j) % 2 == 0)
                    {
                        pG.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(lPoint, pY, mBarWidths[w_nBarInx], pHeight));
                        lPoint += mBarWidths[w_nBarInx];
                    }
                    else
                    {
                        lPoint += mBarWidths[w_nnBarInx];
                    }
                }
                lPoint += nBarWidth;
            }
            lCalcFilter = 16;
            for (int i = 0; i <= 4; i++)
            {
                int w_nBarInx = 0;
                int w_nnBarInx = 2;
                if ((StopCode & lCalcFilter >> i) != 0)
                {
                    w_nBarInx = 1;
                    w_nnBarInx = 3;
                }
                else
                {
                    w_nBarInx = 0;
                    w_nnBarInx = 2;
                }
                if ((i) % 2 == 0)
                {
                    pG.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(lPoint, pY, mBarWidths[w_nBarInx], pHeight));
                    lPoint += mBarWidths[w_nBarInx];
                }
                else
                {
                    lPoint += mBarWidths[w_nnBarInx];
                }
            }

            if (pTw && pKintou)
            {
                // lPoint - pX is the drawn barcode width, minus the font size and 0.1 cm, split
                // evenly between the digits.
                float wdth = lPoint - pX - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f);
                float avg = wdth / (code.Length - 1);
                for (int i = 0; i <= code.Length - 1; i++)
                {
                    pG.DrawString(code.Substring(i, 1), pFont, System.Drawing.Brushes.Black, pX + i * avg + cm.CmTo(pG, 0.05f), pY + pHeight + cm.CmTo(pG, 0.01f));
                }
            }
            //試用版don't use
            Util.DrawRedText(pG, pX, pY + pHeight - cm.PointTo(pG, 14));
            pG.Transform = mtx;

            if (pImgFilePath != null)
            {   //保存
                // Keeps columns 0 to (int)lPoint; the fraction is dropped, so 120.5 keeps 120
                // columns. pX is 0 on this path, so lPoint is the full width.
                System.Drawing.Rectangle cloneRect = new System.Drawing.Rectangle(0, 0, (int)lPoint, bmp.Height);
                System.Drawing.Bitmap cloneClip = bmp.Clone(cloneRect, bmp.PixelFormat);
                // The cropped copy is saved with rotation, and the copy, the canvas and the bitmap
                // are all disposed.
                Util.SaveRotateImage(pAngle, cloneClip, pImgFilePath, _imgFormat); pG.Dispose(); bmp.Dispose(); cloneClip.Dispose(); pG = wkg;
            }
        }



        public void DrawDirect(string code, float x, float y, float width, float height)
        {
            // A null path leaves the choice to the constructor's path.
            DrawDirect(code, x, y, width, height, null); 
        }
        public void DrawDirect(string code, float x, float y, float width, float height, string imgFilePath)
        {
            Common wkCm = null;
            // Holds the caller's PageUnit so it can be restored on every exit path.
            System.Drawing.GraphicsUnit wkUnit = System.Drawing.GraphicsUnit.Pixel;
            pImgFilePath = _imgFilePath;if (imgFilePath != null) { pImgFilePath = imgFilePath; }
            if (pImgFilePath != null)
            {   //イメージで直接出力する場合，単位のpointをpixelに変更して
                //描画クラスのdpiと一致させる
                wkCm = cm.Clone();
                if (cm.dpi == 0f) { cm.dpi = 600; }
                // For images, the box stays in the caller's units; canvas creation takes _unit for
                // the conversion.
                pX = 0f; pY = 0f; pHeight = height; pWidth = width;
            }else
            {   //通常の描画の場合，セルの左上へ描画するように移動
                wkUnit = pG.PageUnit;
                // The box is converted to pixels and PageUnit is set to Pixel, so the line width
                // computed in pDrawDirect is in pixels.
                pX = cm.ToPixel(pG ,x);pY= cm.ToPixel(pG,y);pHeight = cm.ToPixel(pG,height);pWidth =cm.ToPixel(pG,width);
                pG.PageUnit = System.Drawing.GraphicsUnit.Pixel;
            }
            // Line width 1 matters: the first pass tests its parity to choose a wide ratio of 3.
            pCode = code; pMinLineWidth = 1;
            // An empty code restores the state and draws nothing.
            if (pCode == "")
            {
                if (pImgFilePath != null) { cm = wkCm; } else { pG.PageUnit = wkUnit; }
                return;
            }
            try
            {
                pDrawDirect();
            }
            catch (errMatrix2of5BadChar)
            {
                // On a bad character the PageUnit is restored before the exception is rethrown.
                if (pImgFilePath == null) { pG.PageUnit = wkUnit; }
                throw;
            }
            if (pImgFilePath != null)
            {
                cm = wkCm;
            }else
            {
                pG.PageUnit = wkUnit; 
            }
        }
        private void pDrawDirect()
        {
            if (cm.flgDateOut) { throw new System.Exception("試用期間が終了しています。"); }
            if (cm.flgStopLicense) { throw new System.Exception("ライセンス違反：停止されたライセンスを使用しないでください。"); }
            string code;
            code = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);
            //Graphicsを用意 Graphics情報を保存
            System.Drawing.Bitmap bmp = null;
            System.Drawing.Graphics wkg = null;
            if (pImgFilePath != null)
            {
                wkg = pG;
                // Canvas creation may rewrite pWidth and pHeight through ref. In the first pass
                // this canvas is only measured against.
                pG = cm.GetCanvasAndGraphics(ref pWidth, ref pHeight,_unit , cm.dpi,pTw,pFont, _imgFormat, ref bmp);
            }
            System.Drawing.Drawing2D.Matrix mtx = pG.Transform;
            //回転右回り中心
            if (pAngle != 0 && pImgFilePath == null)
            {
                // Same rotation setup as in Draw, only on the caller's Graphics.
                System.Drawing.Drawing2D.Matrix mt = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
                pG.Transform = mt;
                mt.Dispose();
                pG.ScaleTransform(_scale, _scale);
            }
            float mBarWidth = pMinLineWidth + KuroBarChousei;
            float mBarWidth2 = pMinLineWidth * 2.5f + KuroBarChousei;
            float nBarWidth = pMinLineWidth + ShiroBarChousei;
            float nBarWidth2 = pMinLineWidth * 2.5f + ShiroBarChousei;
            // pJustWidth keeps the 2.5 ratio for every width; otherwise odd or fractional widths
            // use 3.
            if (!pJustWidth && pMinLineWidth % 2 != 0) { mBarWidth2 = pMinLineWidth * 3f + KuroBarChousei; nBarWidth2 = pMinLineWidth * 3f + ShiroBarChousei; }
            float[] mBarWidths = { mBarWidth, mBarWidth2, nBarWidth, nBarWidth2 };

            string CharSet = "0123456789";
            int[] CharCode = { 6, 17, 9, 24, 5, 20, 12, 3, 18, 10 };
            int StartCode = 16, StopCode = 16;
            float lLength = 0; //Length

            // Pass 0 measures in units of one line width and counts elements; pass 1 draws with
            // the fitted width.
            for(int i = 0; i <= 1; i++)
            {
                if (i == 0)
                {
                    // pMinLineWidth is 1 here, so the wide element is 3 units unless pJustWidth
                    // keeps it at 2.5.
                    mBarWidth = 1; nBarWidth = 1;
                    mBarWidth2 = 2.5f; nBarWidth2 = 2.5f;
                    if (!pJustWidth && pMinLineWidth % 2 != 0) { mBarWidth2 = 3f; nBarWidth2 = 3f; }
                }else
                {
                    // Recomputed from the fitted pMinLineWidth, so the wide ratio follows the new
                    // parity. For example, a fitted width of 2 gives a wide of 5, not 6.
                    mBarWidth = pMinLineWidth + KuroBarChousei;
                    mBarWidth2 = pMinLineWidth * 2.5f + KuroBarChousei;
                    nBarWidth = pMinLineWidth + ShiroBarChousei;
                    nBarWidth2 = pMinLineWidth * 2.5f + ShiroBarChousei;
                    if (!pJustWidth && pMinLineWidth % 2 != 0) { mBarWidth2 = pMinLineWidth * 3f + KuroBarChousei; nBarWidth2 = pMinLineWidth * 3f + ShiroBarChousei; }
                }
                mBarWidths[0] = mBarWidth;
                mBarWidths[1] = mBarWidth2;
                mBarWidths[2] = nBarWidth;
                mBarWidths[3] = nBarWidth2;
                lLength = 0;
                // Count the black and white elements so their adjustments can be taken out of the
                // box width. The inter-group gaps are not counted.
                int lBlackCol = 0, lWhiteCol = 0;
                int lCalcFilter = 16;
                for (int j = 0; j <= 4; j++)
                {
                    int w_nBarInx = 0;
                    int w_nnBarInx = 2;
                    if ((StartCode & lCalcFilter >> j) != 0)
                    {
                        w_nBarInx = 1;
                        w_nnBarInx = 3;
                    }
                    else
                    {
                        w_nBarInx = 0;
                        w_nnBarInx = 2;
                    }

                    if ((j) % 2 == 0)
                    {
                        // Pass 0 only measures; fills happen in pass 1.
                        if (i > 0)
                        {
                            pG.FillRectangle(System.Drawing.Brushes.Black, pX + lLength, pY , mBarWidths[w_nBarInx], pHeight);
                        }
                        lLength += mBarWidths[w_nBarInx];
                        lBlackCol += 1;
                    }
                    else
                    {
                        lLength += mBarWidths[w_nnBarInx];
                        lWhiteCol += 1;
                    }
                }
                lLength += nBarWidth;

                for (int j = 0; j <= code.Length - 1; j++)
                {
                    // Per-digit text is drawn in pass 1 at the cursor, before the digit's bars.
                    if (i > 0 && pTw && !pKintou)
                    {
                        pG.DrawString(code.Substring(j,1), pFont, System.Drawing.Brushes.Black, pX + lLength, pY + pHeight + cm.CmTo(pG, 0.01f));
                    }
                    string lChar = code.Substring(j, 1);
                    int lNumeric = CharSet.IndexOf(lChar);
                    //ASCII Check
                    if (lNumeric == -1)
                    {
                        // Bad characters are caught in pass 0, before anything is drawn, and
                        // cleaned up as in Draw.
                        if (pAngle != 0 && pImgFilePath == null) { pG.Transform = mtx; }
                        if (pImgFilePath != null) { pG.Dispose(); bmp.Dispose(); pG = wkg; }
                        throw new errMatrix2of5BadChar();
                    }
                    lCalcFilter = 16;
                    for (int k = 0; k <= 4; k++)
                    {
                        int w_nBarInx = 0;
                        int w_nnBarInx = 2;
                        if ((CharCode[lNumeric] & lCalcFilter >> k) != 0)
                        {
                            w_nBarInx = 1;
                            w_nnBarInx = 3;
                        }
                        else
                        {
                            w_nBarInx = 0;
                            w_nnBarInx = 2;
                        }
                        if ((k) % 2 == 0)
                        {
                            if (i > 0) { pG.FillRectangle(System.Drawing.Brushes.Black, pX + lLength, pY, mBarWidths[w_nBarInx], pHeight); }
                            lLength += mBarWidths[w_nBarInx];
                            lBlackCol += 1;
                        }
                        else
                        {
                            lLength += mBarWidths[w_nnBarInx];
                            lWhiteCol += 1;
                        }
                    }
                    // The narrow white gap after each digit.
                    lLength += nBarWidth;
                }
                lCalcFilter = 16;
                for (int j = 0; j <= 4; j++)
                {
                    int w_nBarInx = 0;
                    int w_nnBarInx = 2;
                    if ((StopCode & lCalcFilter >> j) != 0)
                    {
                        w_nBarInx = 1;
                        w_nnBarInx = 3;
                    }
                    else
                    {
                        w_nBarInx = 0;
                        w_nnBarInx = 2;
                    }
                    if ((j) % 2 == 0)
                    {
                        if (i > 0) { pG.FillRectangle(System.Drawing.Brushes.Black, pX + lLength, pY, mBarWidths[w_nBarInx], pHeight); }
                        lLength += mBarWidths[w_nBarInx];
                        lBlackCol += 1;

                    }
                    else
                    {
                        lLength += mBarWidths[w_nnBarInx];
                        lWhiteCol += 1;
                    }
                }
                if (i > 0 && pTw && pKintou)
                {
                    // lLength is relative to pX here, so it is the barcode width itself.
                    float wdth = lLength - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f);
                    float avg = wdth / (code.Length - 1);
                    for (int j = 0; j <= code.Length - 1; j++)
                    {
                        pG.DrawString(code.Substring(j, 1), pFont, System.Drawing.Brushes.Black, pX + j * avg + cm.CmTo(pG, 0.05f), pY + pHeight + cm.CmTo(pG, 0.01f));
                    }
                }
                
                // Worked example for "12" without adjusters: start 7 + gap 1, '1' 9 + 1, '2' 9 +
                // 1, stop 7 gives 35 units, with 12 bars and 8 spaces. A 100-pixel box gives a
                // line width of (int)(100 / 35) = 2.
                if (i == 0)
                {
                    //幅決め
                    if (!pJustWidth)
                    {
                        // Truncated to a whole number so every bar is a whole number of pixels;
                        // pJustWidth keeps the fraction so the barcode fills the box.
                        pMinLineWidth = (int)((pWidth - lBlackCol * KuroBarChousei - lWhiteCol * ShiroBarChousei) / lLength);
                    }
                    else
                    {
                        pMinLineWidth = (pWidth - lBlackCol * KuroBarChousei - lWhiteCol * ShiroBarChousei) / lLength;
                    }
                    // A box narrower than the code still gets line width 1, so the barcode then
                    // extends past the box.
                    if (pMinLineWidth == 0) { pMinLineWidth = 1; }
                    // The canvas is recreated at the measured units times the line width, so 35
                    // units at width 2 give 70 pixels.
                    if (pImgFilePath != null)
                    {
                        pG.Dispose(); bmp.Dispose();
                        pWidth = lLength* pMinLineWidth;
                        pG = cm.GetCanvasAndGraphics( pWidth, pHeight , System.Drawing.GraphicsUnit.Pixel , cm.dpi, pTw, pFont, _imgFormat, ref bmp);
                    }
                }
            }//バーコードをここまで作成後i=0はnBarを決める処理

            //试用版don't use
            Util.DrawRedText(pG, pX, pY + pHeight - cm.PointTo(pG, 14));
            //戻し
            pG.Transform = mtx;
            if (pImgFilePath != null)
            {
                // Rotation is applied on save, and the caller's Graphics is restored afterwards.
                Util.SaveRotateImage(pAngle,bmp, pImgFilePath, _imgFormat);
                pG.Dispose();bmp.Dispose(); pG = wkg;
            }
        }
        public void WriteSVG(string code, float x, float y, float width, float height, string filePath)
        {
            // Position and size are converted to millimetres (cm × 10) through pG.
            pX = cm.ToCm(pG, x) * 10f;pY =cm.ToCm (pG,y) *10f;pCode = code;pWidth = cm.ToCm(pG, width) * 10f;pHeight = cm.ToCm(pG, height) * 10f;pMinLineWidth = 2;pFilePath = filePath;

            // An empty code returns before any file is created.
            if (pCode == "") { return; }
            pWriteSVG();
        }
        private void pWriteSVG()
        {
            float lFontSize = pFont.Size;
            bool lFontBold = pFont.Bold; bool lFontItalic = pFont.Italic; bool lFontUnderline = pFont.Underline; bool lFontStrikeout = pFont.Strikeout;
            // The family name for language identifier 1033.
            string lFontName = pFont.FontFamily.GetName(1033);
            // Appends ".svg" unless the path already ends in .svg or .svgz, compared
            // case-insensitively.
            if (pFilePath.Substring(pFilePath.Length - 5).ToLower() != ".svgz" && pFilePath.Substring(pFilePath.Length - 4).ToLower() != ".svg") { pFilePath += ".svg"; }

            System.Xml.XmlTextWriter w = new System.Xml.XmlTextWriter(pFilePath,System.Text.Encoding.UTF8);
            w.Formatting = System.Xml.Formatting.Indented;
            w.WriteStartDocument();
            w.WriteStartElement("svg");
            w.WriteAttributeString("xmlns","http://www.w3.org/2000/svg");
            w.WriteAttributeString("xmlns:xlink","http://www.w3.org/1999/xlink");

            // The code is used as given, without the GetParaBarcodeOffice processing the Graphics
            // paths apply.
            string code = pCode;
            float mBarWidth = pMinLineWidth;
            float mBarWidth2 = pMinLineWidth * 2.5f;
            if (pMinLineWidth % 2 != 0) { mBarWidth2 = pMinLineWidth * 3f;}
            // Only two widths: spaces use the same widths as bars, and no adjusters apply.
            float[] mBarWidths = { mBarWidth, mBarWidth2};
            string CharSet = "0123456789";
            int[] CharCode = { 6, 17, 9, 24, 5, 20, 12, 3, 18, 10 };
            int StartCode = 16, StopCode = 16;
            float lPoint = pX;
            // Text baseline in mm: below the bars by 0.04 plus the font height in mm, less a
            // size-proportional amount. For 9 pt that is 3.175 - 0.576, so the baseline is about
            // 2.64 mm below the bars.
            float MyFontY = pY + pHeight + 0.04f + lFontSize / 72 * 25.4f - lFontSize * 0.032F * 2;
            // Pass 0 fits the line width to the box; pass 1 writes the elements.
            for (int i = 0; i <= 1; i++)
            {
                if (i == 0)
                {
                    pMinLineWidth = 1;
                }
                mBarWidth = pMinLineWidth;
                mBarWidth2 = pMinLineWidth * 2.5f;
                if (pMinLineWidth % 2 != 0) { mBarWidth2 = pMinLineWidth * 3f;}
                mBarWidths[0] = mBarWidth;
                mBarWidths[1] = mBarWidth2;
                // A relative x in pixels from 0. The left edge pX is added on output, converted
                // from mm at 96 pixels per inch.
                lPoint = 0;
                int lCalcFilter = 16;
                for (int j = 0; j <= 4; j++)
                {
                    int w_nBarInx = 0;
                    if ((StartCode & lCalcFilter >> j) != 0)
                    {
                        w_nBarInx = 1;
                    }
                    else
                    {
                        w_nBarInx = 0;
                    }
                    if ((j) % 2 == 0)
                    {
                        if (i > 0)
                        {
                            // Each bar is written as a set of vertical lines one step apart, each
                            // 1 px wide. The loop runs while k is below the bar width,
                            // so fractional widths are rounded up.
                            for (int k = 0; k < mBarWidths[w_nBarInx]; k++)
                            {
                                w.WriteStartElement("line");
                                w.WriteAttributeString(PmSvgAttr.StartX.Name,System.Convert.ToString(pX/25.4*96+lPoint+k)+"px");
                                // x is written in px and y in mm, so each line spans the bar
                                // height from pY to pY + pHeight.
                                w.WriteAttributeString(PmSvgAttr.StartY.Name,System.Convert.ToString(pY)+"mm");
                                w.WriteAttributeString(PmSvgAttr.EndX.Name,System.Convert.ToString(pX/25.4*96 + lPoint + k)+"px");
                                w.WriteAttributeString(PmSvgAttr.EndY.Name,System.Convert.ToString(pY+pHeight)+"mm");
                                w.WriteAttributeString(PmSvgAttr.Color.Name,"black");
                                w.WriteAttributeString(PmSvgAttr.LineWidth.Name,"1px");
                                w.WriteEndElement();
                            }
                        }
                    }
                    lPoint += mBarWidths[w_nBarInx];
                }
                // Narrow gap after the start pattern.
                lPoint += mBarWidth;

                for (int j = 0; j <= code.Length - 1; j++)
                {
                    // Per-digit text in pass 1, placed at the current group's x.
                    if (i > 0 && pTw & !pKintou)
                    {
                        w.WriteStartElement("text");
                        w.WriteAttributeString(PmSvgAttr.Y.Name,System.Convert.ToString(MyFontY) + "mm");
                        w.WriteAttributeString(PmSvgAttr.X.Name, System.Convert.ToString((pX / 25.4 * 96) + lPoint) + "px");
                        w.WriteAttributeString(PmSvgAttr.FontName.Name,lFontName);
                        w.WriteAttributeString(PmSvgAttr.FontSize.Name,System.Convert.ToString(lFontSize)+"pt");
                        // Bold writes a colour attribute with weight 70; regular text writes a
                        // paint colour instead.
                        if (lFontBold)
                        {
                            w.WriteAttributeString(PmSvgAttr.Color.Name,"black");
                            w.WriteAttributeString(PmSvgAttr.Bold.Name,"70");
                        }
                        else
                        {
                            w.WriteAttributeString(PmSvgAttr.PaintColor.Name,"black");
                        }
                        if (lFontItalic)
                        {
                            w.WriteAttributeString(PmSvgAttr.Italic.Name,"italic");
                        }
                        // Strikeout and underline together share one attribute value; underline
                        // alone uses its own attribute.
                        if (pFont.Strikeout)
                        {
                            if (pFont.Underline)
                            {
                                w.WriteAttributeString(PmSvgAttr.Strikeout.Name,"line-through underLine");
                            }else
                            {
                                w.WriteAttributeString(PmSvgAttr.Strikeout.Name,"line-through");
                            }
                        }
                        else if (pFont.Underline)
                        {
                            w.WriteAttributeString(PmSvgAttr.Underline.Name,"underLine");
                        }
                        w.WriteString(code.Substring(j, 1));
                        w.WriteEndElement();
                    }
                    
                    string lChar = code.Substring(j, 1);
                    int lNumeric = CharSet.IndexOf(lChar);
                    //ASCII Check
                    if (lNumeric == -1)
                    {
                        // Bad characters are found in pass 0, before any line is written. The
                        // writer is closed and the file deleted before the exception is thrown.
                        w.Close(); File.Delete(pFilePath);
                        throw new errMatrix2of5BadChar();
                    }
                    lCalcFilter = 16;
                    for (int k = 0; k <= 4; k++)
                    {
                        int w_nBarInx = 0;
                        if ((CharCode[lNumeric] & lCalcFilter >> k) != 0)
                        {
                            w_nBarInx = 1;
                        }
                        else
                        {
                            w_nBarInx = 0;
                        }
                        if ((k) % 2 == 0)
                        {
                            if (i > 0)
                            {
                                for (int l = 0; l < mBarWidths[w_nBarInx]; l++)
                                {
                                    w.WriteStartElement("line");
                                    w.WriteAttributeString(PmSvgAttr.StartX.Name, System.Convert.ToString(pX / 25.4 * 96 + lPoint + l) + "px");
                                    w.WriteAttributeString(PmSvgAttr.StartY.Name, System.Convert.ToString(pY) + "mm");
                                    w.WriteAttributeString(PmSvgAttr.EndX.Name, System.Convert.ToString(pX / 25.4 * 96 + lPoint + l) + "px");
                                    w.WriteAttributeString(PmSvgAttr.EndY.Name, System.Convert.ToString(pY + pHeight) + "mm");
                                    w.WriteAttributeString(PmSvgAttr.Color.Name, "black");
                                    w.WriteAttributeString(PmSvgAttr.LineWidth.Name,"1px");
                                    w.WriteEndElement();
                                }
                            }
                        }
                        lPoint += mBarWidths[w_nBarInx];
                    }
                    // Narrow gap after each digit.
                    lPoint += mBarWidth;
                }
                lCalcFilter = 16;
                for (int j = 0; j <= 4; j++)
                {
                    int w_nBarInx = 0;
                    if ((StopCode & lCalcFilter >> j) != 0)
                    {
                        w_nBarInx = 1;
                    }
                    else
                    {
                        w_nBarInx = 0;
                    }
                    if ((j) % 2 == 0)
                    {
                        if (i > 0)
                        {
                            for (int k = 0; k < mBarWidths[w_nBarInx]; k++)
                            {
                                w.WriteStartElement("line");
                                w.WriteAttributeString(PmSvgAttr.StartX.Name,System.Convert.ToString(pX / 25.4 * 96 + lPoint + k)+"px");
                                w.WriteAttributeString(PmSvgAttr.StartY.Name, System.Convert.ToString(pY) + "mm");
                                w.WriteAttributeString(PmSvgAttr.EndX.Name, System.Convert.ToString(pX / 25.4 * 96 + lPoint + k) + "px");
                                w.WriteAttributeString(PmSvgAttr.EndY.Name, System.Convert.ToString(pY + pHeight) + "mm");
                                w.WriteAttributeString(PmSvgAttr.Color.Name, "black");
                                w.WriteAttributeString(PmSvgAttr.LineWidth.Name,"1px");
                                w.WriteEndElement();
                            }
                        }
                    }
                    lPoint += mBarWidths[w_nBarInx];
                }

                if (i > 0 && pTw && pKintou)
                {
                    // Spacing: total width in px minus the font size at 96 dpi minus 3.78, divided
                    // by code.Length - 1. The first digit starts 1.89 px in.
                    float dZ = (float)((lPoint - lFontSize / 72f * 96f - 3.78f) / (code.Length - 1));
                    for (int j = 0; j <= code.Length - 1; j++)
                    {
                        w.WriteStartElement("text");
                        w.WriteAttributeString(PmSvgAttr.Y.Name,System.Convert.ToString(MyFontY) + "mm");
                        w.WriteAttributeString(PmSvgAttr.X.Name, System.Convert.ToString(pX / 25.4 * 96d + j * dZ + 1.89f) + "px");
                        w.WriteAttributeString(PmSvgAttr.FontName.Name,lFontName);
                        w.WriteAttributeString(PmSvgAttr.FontSize.Name, System.Convert.ToString(lFontSize) + "pt");
                        if (lFontBold)
                        {
                            w.WriteAttributeString(PmSvgAttr.Color.Name,"black");
                            w.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
                        }
                        else
                        {
                            w.WriteAttributeString(PmSvgAttr.PaintColor.Name,"black");
                        }
                        if (lFontItalic)
                        {
                            w.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
                        }
                        if (pFont.Strikeout)
                        {
                            if (pFont.Underline)
                            {
                                w.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
                            }else
                            {
                                w.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
                            }
                        }
                        else if (pFont.Underline)
                        {
                            w.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
                        }
                        w.WriteString(code.Substring(j,1));
                        w.WriteEndElement();
                    }
                }
                
                if (i == 0)
                {
                    // The box width is converted from mm to 96-dpi pixels and divided by the
                    // measured units. Example: 30 mm is about 113.4 px; with 35 units, (int)3.24
                    // gives 3, and the odd width then makes the wide element 9.
                    pMinLineWidth = (int)(pWidth / 25.4 * 96d / lPoint);
                    // Guards against a zero width from a box narrower than the code.
                    if (pMinLineWidth == 0f) { pMinLineWidth = 1; }
                }
            }
            //テストプリント以外不使用
            if (!cm.Seihin)
        {
            // Written only when cm.Seihin is false, as red 9 pt text at pX, pY + 5 in px.
            w.WriteStartElement("text");
            w.WriteAttributeString(PmSvgAttr.Y.Name,System.Convert.ToString(pY + 5) + "px");
            w.WriteAttributeString(PmSvgAttr.X.Name,System.Convert.ToString(pX) + "px");
            w.WriteAttributeString(PmSvgAttr.FontName.Name, "Times New Roman");
            w.WriteAttributeString(PmSvgAttr.FontSize.Name, "9pt");
            w.WriteAttributeString(PmSvgAttr.PaintColor.Name, "RED");
            w.WriteString("SAMPLE");
            w.WriteEndElement();
        }
            // Closes the svg root and the document, then flushes and closes the file.
            w.WriteEndElement();
            w.WriteEndDocument();
            w.Flush();w.Close();
        }
    }
}
