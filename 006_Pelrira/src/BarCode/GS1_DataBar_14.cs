/*
 * Turns a numeric string of up to 13 digits into the bar and space runs of a GS1 DataBar symbol in
 * one of three layouts, and draws it onto a Graphics or into an image file with the digits printed
 * underneath. Each public drawing entry point stores its arguments in the p-prefixed fields and
 * calls a private worker, which calls encode; encode fills the pattern, row_height and hrt fields,
 * and the worker then walks them row by row, filling each even-indexed run in black. Draw renders
 * into a metafile and stretches it to the requested box, DrawDelicate uses a module width given by
 * the caller, and DrawDirect works the module width out from the requested width. When an image
 * path is set, the worker swaps pG for a canvas from cm.GetCanvasAndGraphics, passes the bitmap to
 * Util.SaveRotateImage and swaps pG back, and the entry point then restores a clone of cm taken
 * before the call. WriteSVG follows a separate route with its own nine-element character table and
 * never calls encode.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace Pelrira.BarCode
{
    /// <summary>
    /// All per-symbol state (coordinates, pattern, row_height, hrt, grid) lives in instance fields
    /// that every drawing call overwrites, so a call on one instance has to finish before the next
    /// one starts.
    /// </summary>
    internal class GS1_DataBar_14 : IBarCode
    {
        /// <summary>
        /// Drawing target. In image-file mode the workers replace it with the canvas Graphics for
        /// the length of the call and put the saved one back at the end.
        /// </summary>
        private Graphics pG;
        /// <summary>
        /// pX, pY, pWidth and pHeight describe the symbol box of the current call. Every image-file
        /// path sets pX and pY to 0, because the canvas holds only this symbol.
        /// </summary>
        private float pX;
        private float pY;
        private float pWidth;
        private float pHeight;
        /// <summary>
        /// A nonzero angle is applied as a transform on pG only when drawing directly. In
        /// image-file mode it is passed to Util.SaveRotateImage instead.
        /// </summary>
        private float pAngle;
        private Common cm;
        private string pFilePath;
        private float pKuroBarChousei;
        private float pShiroBarChousei;
        /// <summary>
        /// Default output path set by the file constructor. A non-null imgFilePath argument
        /// replaces it for one call only.
        /// </summary>
        private string _imgFilePath;
        private GraphicsUnit _unit;
        /// <summary>
        /// Path in effect for the current call; any non-null value switches the workers into
        /// image-file mode.
        /// </summary>
        private string pImgFilePath;
        private bool pJustWidth;
        public DatabarType SymbolType;
        /// <summary>
        /// When true, encode adds 10^13 to the value and reserves pattern row 0 for a separator row
        /// built in seperator.
        /// </summary>
        private bool linkageFlag;
        /// <summary>
        /// One string per symbol row, produced by encode through cm.bin2pat. The draw loops read
        /// each character as a run width in modules, and they paint the runs at even positions
        /// black. Each character goes through int.Parse on its own, so every run has to be a single
        /// digit.
        /// </summary>
        private string[] pattern;
        /// <summary>
        /// Row heights in module units, one per pattern row. A value of -1 marks a row whose height
        /// the drawing code takes from the requested height.
        /// </summary>
        private int[] row_height;
        /// <summary>
        /// The 13 input digits, zero-padded, followed by the computed check digit (14 characters).
        /// The raster text puts "(01)" in front of it.
        /// </summary>
        private string hrt;
        private Font pFont = new Font("Arial", 9f);
        /// <summary>
        /// Width of one module in drawing units. Draw fixes it at 2 because the metafile is
        /// stretched afterwards, DrawDelicate takes it from the caller, and pDrawDirect computes
        /// it. pWriteSVG reuses it as the narrow bar width.
        /// </summary>
        private float pMinLineWidth = 2f;
        private string pCode = "";
        private bool pTw = true;
        private bool pKintou = true;
        private float _scale = 1f;
        private bool pDispStartStopCode = true;
        private ImageFormat _imgFormat = ImageFormat.Png;
        /// <summary>
        /// Indexed by data group, groups 0–4 for the outer characters 0 and 2 and 5–8 for the inner
        /// characters 1 and 3. Each entry is the lowest character value of its group, matching the
        /// range tests in encode, such as 961 for group 2.
        /// </summary>
        private int[] g_sum_table = new int[] { 0, 161, 961, 2015, 2715, 0, 336, 1036, 1516 };
        /// <summary>
        /// Divisor that splits a character's offset within its group into an odd-element value and
        /// an even-element value (quotient and remainder, in an order that depends on the
        /// character's position).
        /// </summary>
        private int[] t_table = new int[] { 1, 10, 34, 70, 126, 4, 20, 48, 81 };
        private int[] widths = new int[8];
        /// <summary>
        /// Module totals that getWidths shares out across the four odd elements and the four even
        /// elements. Odd plus even comes to 16 in groups 0–4 and to 15 in groups 5–8, which is the
        /// module width of the outer and inner characters.
        /// </summary>
        private int[] modules_odd = new int[] { 12, 10, 8, 6, 4, 5, 7, 9, 11 };
        private int[] modules_even = new int[] { 4, 6, 8, 10, 12, 10, 8, 6, 4 };
        /// <summary>
        /// Widest element allowed for each group, passed to getWidths as maxWidth.
        /// </summary>
        private int[] widest_odd = new int[] { 8, 6, 4, 3, 1, 2, 4, 6, 8 };
        private int[] widest_even = new int[] { 1, 3, 5, 6, 8, 7, 5, 3, 1 };
        /// <summary>
        /// Weighted by position in the checksum: 32 weights, one for each of the 8 elements of the
        /// 4 data characters. encode reduces the total mod 79.
        /// </summary>
        private int[] checksum_weight = new int[] { 1, 3, 9, 27, 2, 6, 18, 54, 4, 12, 36, 29, 8, 24, 72, 58, 16, 48, 65, 37, 32, 17, 51, 74, 64, 34, 23, 69, 49, 68, 46, 59 };
        /// <summary>
        /// Nine finder shapes of five element widths each, one after another. encode selects shape
        /// k by reading the entries from 5*k, where k is cLeft or cRight in the range 0–8; every
        /// shape adds up to 15 modules.
        /// </summary>
        private int[] finder_pattern = new int[] { 3, 8, 2, 1, 1, 3, 5, 5, 1, 1, 3, 3, 7, 1, 1, 3, 1, 9, 1, 1, 2, 7, 4, 1, 1, 2, 5, 6, 1, 1, 2, 3, 8, 1, 1, 1, 5, 7, 1, 1, 1, 3, 9, 1, 1 };
        /// <summary>
        /// Module matrix written by encode, with true meaning dark. Five rows cover the largest
        /// layout and 100 columns cover the 96-module row. encode reallocates it on every call.
        /// </summary>
        private bool[,] grid = new bool[5, 100];
        /// <summary>
        /// Separator row for the linked layout. encode clears it on every call and fills it only
        /// when linkageFlag is set.
        /// </summary>
        private bool[] seperator = new bool[100];
        /// <summary>
        /// Set by encode just before it returns false. The workers throw it as the exception
        /// message.
        /// </summary>
        private string error_msg = "";

        /// <summary>
        /// Direct-drawing constructor. Everything is drawn onto g in pixel units unless an image
        /// path is passed to a drawing call.
        /// </summary>
        public GS1_DataBar_14(Graphics g)
        {
            pG = g;
            cm = new Common();
            _imgFilePath = null;
            _imgFormat = ImageFormat.Png;
            _unit = GraphicsUnit.Pixel;
            linkageFlag = false;
            SymbolType = DatabarType.OMNIDIRECTIONAL;
        }

        /// <summary>
        /// Image-file constructor. With no Graphics stored, every drawing call works on a canvas
        /// created for it, and dpi starts at 600.
        /// </summary>
        public GS1_DataBar_14(string imgFilePath, ImageFormat imgFormat)
        {
            cm = new Common();
            cm.dpi = 600f;
            _imgFilePath = imgFilePath;
            _imgFormat = imgFormat;
            _unit = GraphicsUnit.Pixel;
            linkageFlag = false;
            SymbolType = DatabarType.OMNIDIRECTIONAL;
        }

        public bool TextWrite
        {
            get { return pTw; }
            set { pTw = value; }
        }

        public bool TextKintou
        {
            get { return pKintou; }
            set { pKintou = value; }
        }

        public Font TextFont
        {
            get { return pFont; }
            set { pFont = value; }
        }

        public float RotateAngle
        {
            get { return pAngle; }
            set { pAngle = value; }
        }

        public bool JustWidthInDrawDirect
        {
            get { return pJustWidth; }
            set { pJustWidth = value; }
        }

        /// <summary>
        /// Scale applied by ScaleTransform after the rotation transform. It also scales the point
        /// handed to cm.Rotate. It has an effect only when pAngle is nonzero and nothing is being
        /// written to a file.
        /// </summary>
        internal float DrawScale
        {
            get { return _scale; }
            set { _scale = value; }
        }

        public bool DispStartStopCode
        {
            get { return pDispStartStopCode; }
            set { pDispStartStopCode = value; }
        }

        public float KuroBarChousei
        {
            get { return pKuroBarChousei; }
            set { pKuroBarChousei = value; }
        }

        /// <summary>
        /// Second name for the same backing field as KuroBarChousei; a value set through either
        /// property reads back through both.
        /// </summary>
        public float BlackBarAdjusterByDot
        {
            get { return pKuroBarChousei; }
            set { pKuroBarChousei = value; }
        }

        public float ShiroBarChousei
        {
            get { return pShiroBarChousei; }
            set { pShiroBarChousei = value; }
        }

        /// <summary>
        /// Second name for the same backing field as ShiroBarChousei.
        /// </summary>
        public float WhiteBarAdjusterByDot
        {
            get { return pShiroBarChousei; }
            set { pShiroBarChousei = value; }
        }

        public GraphicsUnit ImgDrawUnit
        {
            get { return _unit; }
            set { _unit = value; }
        }

        /// <summary>
        /// Passes through to cm.dpi. Calls that write image files work on a clone of cm and put it
        /// back afterwards, so the 600 fallback those calls apply is not kept.
        /// </summary>
        public float ImgDpi
        {
            get { return cm.dpi; }
            set { cm.dpi = value; }
        }

        public void Draw(string code, float x, float y, float width, float height)
        {
            Draw(code, x, y, width, height, null);
        }

        /// <summary>
        /// Fits the symbol into the width × height box at (x, y). The bars are drawn at a fixed
        /// module width into a metafile that is then stretched to the box, so the number of modules
        /// never changes the outer size.
        /// </summary>
        public void Draw(string code, float x, float y, float width, float height, string imgFilePath)
        {
            Common savedCommon = null;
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
            // The clone is taken before the dpi fallback so that the restore at the end of the
            // call throws away the fallback and anything else changed in cm while drawing.
            if (pImgFilePath != null)
            {
                savedCommon = cm.Clone();
                if (cm.dpi == 0f)
                {
                    cm.dpi = 600f;
                }
                pX = 0f;
                pY = 0f;
            }
            pDraw();
            if (pImgFilePath != null)
            {
                cm = savedCommon;
            }
        }

        /// <summary>
        /// Two passes over pattern: the first only measures the total width and height at
        /// pMinLineWidth 2, and the second paints into a metafile of that size. DrawImage then maps
        /// the metafile onto pWidth × pHeight. For example, a 96-module omnidirectional row is
        /// measured as 192 units wide and then stretched to whatever pWidth is.
        /// </summary>
        private void pDraw()
        {
            // Both flags are checked before anything is encoded or drawn; either one stops the
            // call with an exception.
            if (cm.flgDateOut)
            {
                throw new Exception("試用期間が終了しています。");
            }
            if (cm.flgStopLicense)
            {
                throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
            }
            // GetParaBarcodeOffice can change pFont and pHeight through ref. The string it returns
            // is what gets encoded, after ToUpper.
            string code = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight).ToUpper();
            Bitmap bitmap = null;
            Graphics savedGraphics = null;
            if (pImgFilePath != null)
            {
                savedGraphics = pG;
                // Width and height go by ref, so the canvas call can resize the box that later
                // steps use.
                pG = cm.GetCanvasAndGraphics(ref pWidth, ref pHeight, _unit, cm.dpi, pTw, pFont, _imgFormat, ref bitmap);
            }
            Matrix savedTransform = pG.Transform;
            // Rotation is applied to the live Graphics only. In image-file mode the angle is
            // instead applied when the bitmap is saved.
            if (pAngle != 0f && pImgFilePath == null)
            {
                Matrix rotation = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
                pG.Transform = rotation;
                rotation.Dispose();
                pG.ScaleTransform(_scale, _scale);
            }
            int heightPx = (int)cm.ToPixel(pG, pHeight);
            pMinLineWidth = 2f;
            if (!encode(code))
            {
                throw new Exception(error_msg);
            }
            float posX = 0f;
            float posY = 0f;
            float[] rowHeights = new float[row_height.Length];
            for (int row = 0; row < pattern.Length; row++)
            {
                posX = 0f;
                if (SymbolType == DatabarType.OMNIDIRECTIONAL)
                {
                    // An omnidirectional symbol has one bar row that takes the whole requested
                    // height, so row_height is not read here.
                    rowHeights[0] = heightPx;
                }
                else if (SymbolType == DatabarType.STACKED)
                {
                    rowHeights[row] = pMinLineWidth * row_height[row];
                }
                else if (SymbolType == DatabarType.STACKED_OMNIDIRECTIONAL)
                {
                    // The outer rows carry -1 in row_height, so the product is negative and they
                    // share what remains after the three 1-module middle rows. For example,
                    // heightPx 100 at width 2 gives (100 - 6) / 2 = 47 for each.
                    rowHeights[row] = pMinLineWidth * row_height[row];
                    if (rowHeights[row] < 0f)
                    {
                        rowHeights[row] = (heightPx - pMinLineWidth * 3f) / 2f;
                    }
                }
                for (int col = 0; col < pattern[row].Length; col++)
                {
                    // A pattern character is one run width. Adding them up, multiplied by the
                    // module width, gives the row's length in this measuring pass.
                    int moduleWidth = int.Parse(pattern[row].Substring(col, 1));
                    posX += moduleWidth * pMinLineWidth;
                }
                posY += rowHeights[row];
            }
            // The page unit is switched to pixels only while the metafile is created on pG's
            // device context, so that its pixel bounds mean device pixels; it is restored straight
            // afterwards.
            GraphicsUnit savedUnit = pG.PageUnit;
            pG.PageUnit = GraphicsUnit.Pixel;
            IntPtr hdc = pG.GetHdc();
            // The metafile bounds are the measured pattern size, which lets the later DrawImage
            // map exactly the painted area onto the target box.
            Image metafile = new Metafile(new MemoryStream(), hdc, new RectangleF(0f, 0f, posX, posY), MetafileFrameUnit.Pixel);
            pG.ReleaseHdc(hdc);
            Graphics metaGraphics = Graphics.FromImage(metafile);
            metaGraphics.PageUnit = GraphicsUnit.Pixel;
            pG.PageUnit = savedUnit;
            float patternWidth = posX;
            float patternHeight = posY;
            posX = 0f;
            posY = 0f;
            for (int row = 0; row < pattern.Length; row++)
            {
                posX = 0f;
                if (SymbolType == DatabarType.OMNIDIRECTIONAL)
                {
                    rowHeights[0] = heightPx;
                }
                else if (SymbolType == DatabarType.STACKED)
                {
                    // The stacked row heights 5, 1 and 7 add up to 13, so dividing the measured
                    // height by 13 gives one height unit. At module width 2 the measured height is
                    // 26, which makes the unit 2.
                    float unitHeight = patternHeight / 13f;
                    rowHeights[row] = row_height[row] * unitHeight;
                }
                else if (SymbolType == DatabarType.STACKED_OMNIDIRECTIONAL)
                {
                    // Target width in pixels divided by the module count gives the pixel size of
                    // one module after stretching. The middle rows take that height, and the outer
                    // rows split the rest of heightPx between them.
                    float unitHeight = cm.ToPixel(pG, pWidth) / (patternWidth / pMinLineWidth);
                    rowHeights[row] = row_height[row] * unitHeight;
                    if (rowHeights[row] < 0f)
                    {
                        rowHeights[row] = (heightPx - unitHeight * 3f) / 2f;
                    }
                }
                for (int col = 0; col < pattern[row].Length; col++)
                {
                    int moduleWidth = int.Parse(pattern[row].Substring(col, 1));
                    // Runs alternate dark and light starting with dark, so only even indices are
                    // painted.
                    if (col % 2 == 0)
                    {
                        metaGraphics.FillRectangle(Brushes.Black, new RectangleF(posX, posY, moduleWidth * pMinLineWidth, rowHeights[row]));
                    }
                    posX += moduleWidth * pMinLineWidth;
                }
                posY += rowHeights[row];
            }
            metaGraphics.Dispose();
            // This stretch sets the final size: the metafile is scaled independently in x and y to
            // pWidth × pHeight.
            pG.DrawImage(metafile, pX, pY, pWidth, pHeight);
            metafile.Dispose();
            int roundedHeight = Convert.ToInt32(pHeight);
            if (pTw)
            {
                // The 18 characters are spread evenly across the box. The space left is pWidth
                // minus one font size and 0.1 cm, divided into 17 gaps, and the first character
                // sits 0.05 cm in.
                string text = "(01)" + hrt;
                float pitch = (pWidth - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (text.Length - 1);
                for (int c = 0; c < text.Length; c++)
                {
                    // The baseline sits just under the box. The 0.01 cm gap is added to the
                    // rounded height and then scaled back by pHeight / roundedHeight.
                    pG.DrawString(text.Substring(c, 1), pFont, Brushes.Black, pX + c * pitch + cm.CmTo(pG, 0.05f), pY + (roundedHeight + cm.CmTo(pG, 0.01f)) * pHeight / roundedHeight);
                }
            }
            Util.DrawRedText(pG, pX, pY + pHeight - cm.PointTo(pG, 6f));
            // The transform is restored before the save, so any rotation is undone before the
            // Graphics is handed back or disposed.
            pG.Transform = savedTransform;
            if (pImgFilePath != null)
            {
                // The canvas Graphics and bitmap are disposed here and pG goes back to the
                // Graphics saved at the start.
                Util.SaveRotateImage(pAngle, bitmap, pImgFilePath, _imgFormat);
                pG.Dispose();
                bitmap.Dispose();
                pG = savedGraphics;
            }
        }

        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
        {
            DrawDelicate(code, x, y, minLineWidth, height, null);
        }

        /// <summary>
        /// Uses minLineWidth as the exact width of one module, so the symbol's width follows from
        /// the module count rather than from a requested width.
        /// </summary>
        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height, string imgFilePath)
        {
            Common savedCommon = null;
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
                savedCommon = cm.Clone();
                if (cm.dpi == 0f)
                {
                    cm.dpi = 600f;
                }
                pX = 0f;
                pY = 0f;
            }
            pDrawDelicate();
            if (pImgFilePath != null)
            {
                cm = savedCommon;
            }
        }

        /// <summary>
        /// Draws each row straight onto pG at pX, pY with no metafile. The height of a stacked
        /// symbol is set by the module width, not by pHeight.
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
            string code = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight).ToUpper();
            Bitmap bitmap = null;
            Graphics savedGraphics = null;
            if (pImgFilePath != null)
            {
                savedGraphics = pG;
                // The canvas is asked for in pixels with a very wide width (262144), so any symbol
                // fits. The bitmap is cropped to the drawn area before it is saved.
                pHeight = cm.ToPixel(_unit, pHeight);
                pG = cm.GetCanvasAndGraphics(262144f, ref pHeight, GraphicsUnit.Pixel, cm.dpi, pTw, pFont, _imgFormat, ref bitmap);
            }
            Matrix savedTransform = pG.Transform;
            if (pAngle != 0f && pImgFilePath == null)
            {
                Matrix rotation = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
                pG.Transform = rotation;
                rotation.Dispose();
                pG.ScaleTransform(_scale, _scale);
            }
            if (!encode(code))
            {
                throw new Exception(error_msg);
            }
            float posX = pX;
            float posY = pY;
            float[] rowHeights = new float[row_height.Length];
            for (int row = 0; row < pattern.Length; row++)
            {
                posX = pX;
                if (SymbolType == DatabarType.OMNIDIRECTIONAL)
                {
                    // For the omnidirectional layout pHeight is the bar height itself.
                    rowHeights[0] = pHeight;
                }
                else if (SymbolType == DatabarType.STACKED)
                {
                    // Stacked rows are 5, 1 and 7 modules tall, so the symbol is 13 × minLineWidth
                    // tall whatever pHeight is.
                    rowHeights[row] = pMinLineWidth * row_height[row];
                }
                else if (SymbolType == DatabarType.STACKED_OMNIDIRECTIONAL)
                {
                    rowHeights[row] = pMinLineWidth * row_height[row];
                    if (rowHeights[row] < 0f)
                    {
                        // The outer rows share pHeight less the three 1-module middle rows. For
                        // example, pHeight 40 at width 2 gives 17 each.
                        rowHeights[row] = (pHeight - pMinLineWidth * 3f) / 2f;
                    }
                }
                for (int col = 0; col < pattern[row].Length; col++)
                {
                    int moduleWidth = int.Parse(pattern[row].Substring(col, 1));
                    if (col % 2 == 0)
                    {
                        pG.FillRectangle(Brushes.Black, new RectangleF(posX, posY, moduleWidth * pMinLineWidth, rowHeights[row]));
                    }
                    posX += moduleWidth * pMinLineWidth;
                }
                posY += rowHeights[row];
            }
            if (pTw)
            {
                string text = "(01)" + hrt;
                // The pitch uses the drawn width (posX - pX) rather than a requested width, so the
                // text lines up with the bars actually painted.
                float pitch = (posX - pX - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (text.Length - 1);
                for (int c = 0; c < text.Length; c++)
                {
                    // The text starts 0.01 cm under the last bar row, at posY.
                    pG.DrawString(text.Substring(c, 1), pFont, Brushes.Black, pX + c * pitch + cm.CmTo(pG, 0.05f), posY + cm.CmTo(pG, 0.01f));
                }
            }
            Util.DrawRedText(pG, pX, pY + pHeight - cm.PointTo(pG, 6f));
            pG.Transform = savedTransform;
            if (pImgFilePath != null)
            {
                // Crop height is the bar height plus the text line when text is on, capped at the
                // canvas height. The crop starts at the origin because pX and pY are 0 in this
                // mode.
                float imageHeight = posY;
                if (pTw)
                {
                    imageHeight += cm.CmTo(pG, 0.01f) + cm.PointTo(pG, pFont.SizeInPoints);
                }
                if (imageHeight > bitmap.Height)
                {
                    imageHeight = bitmap.Height;
                }
                Rectangle cropRect = new Rectangle(0, 0, (int)posX, (int)imageHeight);
                Bitmap cropped = bitmap.Clone(cropRect, bitmap.PixelFormat);
                Util.SaveRotateImage(pAngle, cropped, pImgFilePath, _imgFormat);
                pG.Dispose();
                bitmap.Dispose();
                cropped.Dispose();
                pG = savedGraphics;
            }
        }

        public void DrawDirect(string code, float x, float y, float width, float height)
        {
            DrawDirect(code, x, y, width, height, null);
        }

        /// <summary>
        /// Works out the module width that makes the bars fill exactly the requested width. Outside
        /// image-file mode, coordinates are converted to pixels and the page unit is switched to
        /// pixels for the call, then switched back.
        /// </summary>
        public void DrawDirect(string code, float x, float y, float width, float height, string imgFilePath)
        {
            Common savedCommon = null;
            GraphicsUnit savedUnit = GraphicsUnit.Pixel;
            pImgFilePath = _imgFilePath;
            if (imgFilePath != null)
            {
                pImgFilePath = imgFilePath;
            }
            if (pImgFilePath != null)
            {
                savedCommon = cm.Clone();
                if (cm.dpi == 0f)
                {
                    cm.dpi = 600f;
                }
                pX = 0f;
                pY = 0f;
                pHeight = height;
                pWidth = width;
            }
            else
            {
                savedUnit = pG.PageUnit;
                // Converted through cm.ToPixel while pG still has its original page unit, and only
                // then is the unit set to pixels.
                pX = cm.ToPixel(pG, x);
                pY = cm.ToPixel(pG, y);
                pHeight = cm.ToPixel(pG, height);
                pWidth = cm.ToPixel(pG, width);
                pG.PageUnit = GraphicsUnit.Pixel;
            }
            pCode = code;
            pMinLineWidth = 1f;
            // An empty code draws nothing, but cm or the page unit still has to be restored before
            // returning, just as in the normal path.
            if (pCode == "")
            {
                if (pImgFilePath != null)
                {
                    cm = savedCommon;
                }
                else
                {
                    pG.PageUnit = savedUnit;
                }
                return;
            }
            pDrawDirect();
            if (pImgFilePath != null)
            {
                cm = savedCommon;
                return;
            }
            pG.PageUnit = savedUnit;
        }

        /// <summary>
        /// A first pass at module width 1 counts the modules in the widest row. pWidth divided by
        /// that count becomes the module width, and a second pass paints. For example, a 96-module
        /// omnidirectional row with pWidth 288 gives 3 units per module.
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
            string code = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight).ToUpper();
            Bitmap bitmap = null;
            Graphics savedGraphics = null;
            if (pImgFilePath != null)
            {
                savedGraphics = pG;
                pG = cm.GetCanvasAndGraphics(ref pWidth, ref pHeight, _unit, cm.dpi, pTw, pFont, _imgFormat, ref bitmap);
            }
            Matrix savedTransform = pG.Transform;
            if (pAngle != 0f && pImgFilePath == null)
            {
                Matrix rotation = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
                pG.Transform = rotation;
                rotation.Dispose();
                pG.ScaleTransform(_scale, _scale);
            }
            if (!encode(code))
            {
                throw new Exception(error_msg);
            }
            float posX = pX;
            float posY = pY;
            // Forced to 1 so that posX - pX in the first pass is a plain module count.
            pMinLineWidth = 1f;
            float[] rowHeights = new float[row_height.Length];
            for (int row = 0; row < pattern.Length; row++)
            {
                posX = pX;
                if (SymbolType == DatabarType.OMNIDIRECTIONAL)
                {
                    rowHeights[0] = pHeight;
                }
                else if (SymbolType == DatabarType.STACKED)
                {
                    rowHeights[row] = pMinLineWidth * row_height[row];
                }
                else if (SymbolType == DatabarType.STACKED_OMNIDIRECTIONAL)
                {
                    rowHeights[row] = pMinLineWidth * row_height[row];
                    if (rowHeights[row] < 0f)
                    {
                        rowHeights[row] = (pHeight - pMinLineWidth * 3f) / 2f;
                    }
                }
                for (int col = 0; col < pattern[row].Length; col++)
                {
                    int moduleWidth = int.Parse(pattern[row].Substring(col, 1));
                    posX += moduleWidth * pMinLineWidth;
                }
                posY += rowHeights[row];
            }
            // Dividing by the module count makes the second pass end exactly at pX + pWidth.
            float lineWidth = pWidth / (posX - pX);
            pMinLineWidth = lineWidth;
            if (pImgFilePath != null)
            {
                // The first canvas was sized before the module width was known. It is thrown away
                // and a new one is made from the final size.
                pG.Dispose();
                bitmap.Dispose();
                // pX is 0 here, so posX is the module count and this equals the requested width.
                // For stacked symbols the height becomes (5 + 1 + 7) module widths, because the
                // first-pass rowHeights were row_height × 1.
                pWidth = posX * pMinLineWidth;
                if (SymbolType == DatabarType.STACKED)
                {
                    pHeight = rowHeights[0] * pMinLineWidth + rowHeights[1] * pMinLineWidth + rowHeights[2] * pMinLineWidth;
                }
                // This overload takes width and height by value, so the final size computed above
                // is used unchanged.
                pG = cm.GetCanvasAndGraphics(pWidth, pHeight, GraphicsUnit.Pixel, cm.dpi, pTw, pFont, _imgFormat, ref bitmap);
            }
            posX = pX;
            posY = pY;
            for (int row = 0; row < pattern.Length; row++)
            {
                posX = pX;
                if (SymbolType == DatabarType.OMNIDIRECTIONAL)
                {
                    rowHeights[0] = pHeight;
                }
                else if (SymbolType == DatabarType.STACKED)
                {
                    rowHeights[row] = pMinLineWidth * row_height[row];
                }
                else if (SymbolType == DatabarType.STACKED_OMNIDIRECTIONAL)
                {
                    rowHeights[row] = pMinLineWidth * row_height[row];
                    if (rowHeights[row] < 0f)
                    {
                        rowHeights[row] = (pHeight - pMinLineWidth * 3f) / 2f;
                    }
                }
                for (int col = 0; col < pattern[row].Length; col++)
                {
                    int moduleWidth = int.Parse(pattern[row].Substring(col, 1));
                    if (col % 2 == 0)
                    {
                        pG.FillRectangle(Brushes.Black, new RectangleF(posX, posY, moduleWidth * pMinLineWidth, rowHeights[row]));
                    }
                    posX += moduleWidth * pMinLineWidth;
                }
                posY += rowHeights[row];
            }
            if (pTw)
            {
                string text = "(01)" + hrt;
                // Spaces the text across the drawn width in the same way as the other workers.
                float pitch = (posX - pX - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (text.Length - 1);
                for (int c = 0; c < text.Length; c++)
                {
                    pG.DrawString(text.Substring(c, 1), pFont, Brushes.Black, pX + c * pitch + cm.CmTo(pG, 0.05f), posY + cm.CmTo(pG, 0.01f));
                }
            }
            Util.DrawRedText(pG, pX, pY + pHeight - cm.PointTo(pG, 6f));
            pG.Transform = savedTransform;
            if (pImgFilePath != null)
            {
                Util.SaveRotateImage(pAngle, bitmap, pImgFilePath, _imgFormat);
                pG.Dispose();
                bitmap.Dispose();
                pG = savedGraphics;
            }
        }

        /// <summary>
        /// Stores the box in millimetres (cm.ToCm × 10); the rest of the SVG code treats pX, pY,
        /// pWidth and pHeight as millimetres. An empty code writes no file.
        /// </summary>
        public void WriteSVG(string code, float x, float y, float width, float height, string filePath)
        {
            pX = cm.ToCm(pG, x) * 10f;
            pY = cm.ToCm(pG, y) * 10f;
            pCode = code;
            pWidth = cm.ToCm(pG, width) * 10f;
            pHeight = cm.ToCm(pG, height) * 10f;
            pMinLineWidth = 2f;
            pFilePath = filePath;
            if (pCode == "")
            {
                return;
            }
            pWriteSVG();
        }

        /// <summary>
        /// Writes an SVG whose bars are stacks of 1 px lines, using a character table of its own
        /// rather than encode. Pass 0 measures the symbol at narrow width 1, and pass 1 writes at
        /// the largest whole narrow width that fits pWidth.
        /// </summary>
        private void pWriteSVG()
        {
            float fontSize = pFont.Size;
            bool bold = pFont.Bold;
            bool italic = pFont.Italic;
            string fontName = pFont.FontFamily.GetName(1033);
            // The extension is added unless the path already ends in .svg or .svgz. The Substring
            // call needs a path of at least five characters.
            if (!(pFilePath.Substring(pFilePath.Length - 5).ToLower() == ".svgz") && pFilePath.Substring(pFilePath.Length - 4).ToLower() != ".svg")
            {
                pFilePath += ".svg";
            }
            // Every character is wrapped in '*'. The wrappers are always encoded as bars, and
            // pDispStartStopCode only decides whether they are printed as text.
            string text = "*" + pCode.ToUpper() + "*";
            float narrow = pMinLineWidth;
            float wide = pMinLineWidth * 2.5f;
            // Wide elements are 3 × narrow for odd narrow widths and 2.5 × narrow for even ones,
            // so they are always whole pixels: narrow 1 gives 3, and narrow 2 gives 5.
            if (pMinLineWidth % 2f != 0f)
            {
                wide = pMinLineWidth * 3f;
            }
            float[] barWidths = new float[] { narrow, wide };
            // Each character's index here selects its entry in charPatterns. A character that is
            // not in this string raises errCode39BadChar in the loop below.
            string charset = "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ-. *$/+%";
            int[] charPatterns = new int[] { 289, 97, 352, 49, 304, 112, 37, 292, 100, 52, 265, 73, 328, 25, 280, 88, 13, 268, 76, 28, 259, 67, 322, 19, 274, 82, 7, 262, 70, 22, 385, 193, 448, 145, 400, 208, 133, 388, 196, 148, 168, 162, 138, 42 };
            int firstChar = 0;
            int endChar = text.Length;
            // Hiding the wrappers only narrows the range of printed characters; their bars are
            // still written.
            if (!pDispStartStopCode)
            {
                firstChar = 1;
                endChar = text.Length - 1;
            }
            XmlTextWriter writer = new XmlTextWriter(pFilePath, Encoding.UTF8);
            writer.Formatting = Formatting.Indented;
            writer.WriteStartDocument();
            writer.WriteStartElement("svg");
            writer.WriteAttributeString("xmlns", "http://www.w3.org/2000/svg");
            writer.WriteAttributeString("xmlns:xlink", "http://www.w3.org/1999/xlink");
            // Baseline in millimetres: under the bars by 0.04 mm plus the font size converted from
            // points to millimetres, less a font-dependent adjustment.
            float textY = pY + pHeight + 0.04f + fontSize / 72f * 25.4f - fontSize * 0.032f * 2f;
            for (int pass = 0; pass < 2; pass++)
            {
                if (pass == 0)
                {
                    // Pass 0 measures at narrow width 1; writing only happens when pass > 0.
                    pMinLineWidth = 1f;
                }
                narrow = pMinLineWidth;
                wide = pMinLineWidth * 2.5f;
                if (pMinLineWidth % 2f != 0f)
                {
                    wide = pMinLineWidth * 3f;
                }
                barWidths[0] = narrow;
                barWidths[1] = wide;
                float offset = 0f;
                for (int c = 0; c < text.Length; c++)
                {
                    // Without even spacing (pKintou false), each printed character is placed where
                    // its own bars begin.
                    if (pass > 0 && pTw && !pKintou && c >= firstChar && c < endChar)
                    {
                        writer.WriteStartElement("text");
                        writer.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(textY) + "mm");
                        // pX is converted from millimetres to 96-dpi pixels, and the offset
                        // measured in pixels is added on.
                        writer.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX / 25.4 * 96d + offset) + "px");
                        writer.WriteAttributeString(PmSvgAttr.FontName.Name, fontName);
                        writer.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(fontSize) + "pt");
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
                        writer.WriteString(text.Substring(c, 1));
                        writer.WriteEndElement();
                    }
                    string ch = text.Substring(c, 1);
                    int index = charset.IndexOf(ch);
                    if (index == -1)
                    {
                        throw new errCode39BadChar(ch);
                    }
                    // Nine elements are read from the high bit down. A set bit chooses the wide
                    // width, and even element indices are bars while odd ones are spaces.
                    int mask = 256;
                    for (int bit = 0; bit < 9; bit++)
                    {
                        int widthIndex = 0;
                        if ((charPatterns[index] & (mask >> bit)) != 0)
                        {
                            widthIndex = 1;
                        }
                        if (pass > 0 && bit % 2 == 0)
                        {
                            // Each bar is written as whole 1 px lines, one for every pixel of its
                            // width.
                            for (int line = 0; line < barWidths[widthIndex]; line++)
                            {
                                writer.WriteStartElement("line");
                                writer.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString(pX / 25.4 * 96d + offset + line) + "px");
                                writer.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
                                writer.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString(pX / 25.4 * 96d + offset + line) + "px");
                                writer.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight) + "mm");
                                writer.WriteAttributeString(PmSvgAttr.Color.Name, "black");
                                writer.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
                                writer.WriteEndElement();
                            }
                        }
                        offset += barWidths[widthIndex];
                    }
                    // Each character is followed by a narrow gap in addition to its nine elements.
                    offset += narrow;
                }
                if (pass > 0 && pTw && pKintou)
                {
                    float pitch;
                    if (pDispStartStopCode)
                    {
                        // Even spacing across the measured width, less one font size in pixels and
                        // 3.78 px (1 mm at 96 dpi), with the first character 1.89 px (half of
                        // that) in, just as the raster text keeps 0.1 cm and 0.05 cm. Without the
                        // wrappers, two fewer characters share the span.
                        pitch = (float)((offset - fontSize / 72f * 96f - 3.78f) / (text.Length - 1));
                    }
                    else
                    {
                        pitch = (float)((offset - fontSize / 72f * 96f - 3.78f) / (text.Length - 2 - 1));
                    }
                    for (int c = firstChar; c < endChar; c++)
                    {
                        writer.WriteStartElement("text");
                        writer.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(textY) + "mm");
                        writer.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX / 25.4 * 96d + (c - firstChar) * pitch + 1.89f) + "px");
                        writer.WriteAttributeString(PmSvgAttr.FontName.Name, fontName);
                        writer.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(fontSize) + "pt");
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
                        writer.WriteString(text.Substring(c, 1));
                        writer.WriteEndElement();
                    }
                }
                if (pass == 0)
                {
                    // Target width in pixels divided by the width measured at narrow 1, truncated.
                    // For example, 50 mm is about 189 px; if the measured width is 100, the result
                    // is 1. Zero is raised to 1, so a box that is too narrow gives a symbol wider
                    // than asked.
                    pMinLineWidth = (int)(pWidth / 25.4 * 96d / offset);
                    if (pMinLineWidth == 0f)
                    {
                        pMinLineWidth = 1f;
                    }
                }
            }
            // When cm.Seihin is false, a red "SAMPLE" text element is added to the file.
            if (!cm.Seihin)
            {
                writer.WriteStartElement("text");
                writer.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(pY + 5f) + "px");
                writer.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX) + "px");
                writer.WriteAttributeString(PmSvgAttr.FontName.Name, "Times New Roman");
                writer.WriteAttributeString(PmSvgAttr.FontSize.Name, "9pt");
                writer.WriteAttributeString(PmSvgAttr.PaintColor.Name, "RED");
                writer.WriteString("SAMPLE");
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
            writer.Close();
        }

        private void setLinkageFlag()
        {
            linkageFlag = true;
        }

        private void unsetLinkageFlag()
        {
            linkageFlag = false;
        }

        /// <summary>
        /// Turns a digit string into grid modules for the chosen SymbolType, then into pattern
        /// strings and row heights. It returns false with error_msg set when the input is over 13
        /// characters or not all digits (an empty string fails the digit test too). The steps are:
        /// split the value into four data characters, turn each into eight element widths through
        /// getWidths, work out a checksum that selects the two finder shapes, lay out 46 elements,
        /// and write the modules row by row.
        /// </summary>
        private bool encode(string content)
        {
            BigInteger accum, right;
            int[] dataCharacter = new int[4];
            int[] dataGroup = new int[4];
            int[] vOdd = new int[4];
            int[] vEven = new int[4];
            int i;
            int[,] dataWidths = new int[8, 4];
            uint checksum;
            int cLeft, cRight;
            int[] totalWidths = new int[46];
            int writer;
            char latch;
            int j, checkSum, checkDigit;
            string binary;
            int compositeOffset = 0;
            if (content.Length > 13)
            {
                error_msg = "Input too long";
                return false;
            }
            if (!Regex.IsMatch(content, "^[0-9]+$"))
            {
                error_msg = "Invalid characters in input";
                return false;
            }
            grid = new bool[5, 100];
            // At most 13 digits means the value is at most 9999999999999, or 19999999999999 with
            // linkage, so the character values below fit comfortably in int.
            accum = BigInteger.Parse(content);
            if (linkageFlag)
            {
                accum += BigInteger.Parse("10000000000000");
                compositeOffset = 1;
            }
            // 4537077 equals 1597 × 2841, so right / 1597 is at most 2840 and characters 1 and 3
            // stay in 0–1596. With linkage, 19999999999999 gives left 4408124 and character 0 =
            // 2760, still inside the 0–2840 range tested below.
            BigInteger left = accum / BigInteger.Parse("4537077");
            right = accum % BigInteger.Parse("4537077");
            accum = left / BigInteger.Parse("1597");
            dataCharacter[0] = (int)accum;
            accum = left % BigInteger.Parse("1597");
            dataCharacter[1] = (int)accum;
            accum = right / BigInteger.Parse("1597");
            dataCharacter[2] = (int)accum;
            accum = right % BigInteger.Parse("1597");
            dataCharacter[3] = (int)accum;
            // The ranges for characters 0 and 2 meet end to end across 0–2840, and those for
            // characters 1 and 3 across 0–1596, so exactly one group is chosen for each; its lower
            // bound is the matching g_sum_table entry.
            if (dataCharacter[0] >= 0 && dataCharacter[0] <= 160)
            {
                dataGroup[0] = 0;
            }
            if (dataCharacter[0] >= 161 && dataCharacter[0] <= 960)
            {
                dataGroup[0] = 1;
            }
            if (dataCharacter[0] >= 961 && dataCharacter[0] <= 2014)
            {
                dataGroup[0] = 2;
            }
            if (dataCharacter[0] >= 2015 && dataCharacter[0] <= 2714)
            {
                dataGroup[0] = 3;
            }
            if (dataCharacter[0] >= 2715 && dataCharacter[0] <= 2840)
            {
                dataGroup[0] = 4;
            }
            if (dataCharacter[1] >= 0 && dataCharacter[1] <= 335)
            {
                dataGroup[1] = 5;
            }
            if (dataCharacter[1] >= 336 && dataCharacter[1] <= 1035)
            {
                dataGroup[1] = 6;
            }
            if (dataCharacter[1] >= 1036 && dataCharacter[1] <= 1515)
            {
                dataGroup[1] = 7;
            }
            if (dataCharacter[1] >= 1516 && dataCharacter[1] <= 1596)
            {
                dataGroup[1] = 8;
            }
            if (dataCharacter[3] >= 0 && dataCharacter[3] <= 335)
            {
                dataGroup[3] = 5;
            }
            if (dataCharacter[3] >= 336 && dataCharacter[3] <= 1035)
            {
                dataGroup[3] = 6;
            }
            if (dataCharacter[3] >= 1036 && dataCharacter[3] <= 1515)
            {
                dataGroup[3] = 7;
            }
            if (dataCharacter[3] >= 1516 && dataCharacter[3] <= 1596)
            {
                dataGroup[3] = 8;
            }
            if (dataCharacter[2] >= 0 && dataCharacter[2] <= 160)
            {
                dataGroup[2] = 0;
            }
            if (dataCharacter[2] >= 161 && dataCharacter[2] <= 960)
            {
                dataGroup[2] = 1;
            }
            if (dataCharacter[2] >= 961 && dataCharacter[2] <= 2014)
            {
                dataGroup[2] = 2;
            }
            if (dataCharacter[2] >= 2015 && dataCharacter[2] <= 2714)
            {
                dataGroup[2] = 3;
            }
            if (dataCharacter[2] >= 2715 && dataCharacter[2] <= 2840)
            {
                dataGroup[2] = 4;
            }
            // Outer characters split as quotient = odd value and remainder = even value; inner
            // characters take the other order. For example, outer 1000 is in group 2: 1000 - 961 =
            // 39, and 39 / 34 gives vOdd 1 and vEven 5. Inner 400 is in group 6: 400 - 336 = 64,
            // and 64 against 20 gives vOdd 4 and vEven 3.
            vOdd[0] = (dataCharacter[0] - g_sum_table[dataGroup[0]]) / t_table[dataGroup[0]];
            vEven[0] = (dataCharacter[0] - g_sum_table[dataGroup[0]]) % t_table[dataGroup[0]];
            vOdd[1] = (dataCharacter[1] - g_sum_table[dataGroup[1]]) % t_table[dataGroup[1]];
            vEven[1] = (dataCharacter[1] - g_sum_table[dataGroup[1]]) / t_table[dataGroup[1]];
            vOdd[3] = (dataCharacter[3] - g_sum_table[dataGroup[3]]) % t_table[dataGroup[3]];
            vEven[3] = (dataCharacter[3] - g_sum_table[dataGroup[3]]) / t_table[dataGroup[3]];
            vOdd[2] = (dataCharacter[2] - g_sum_table[dataGroup[2]]) / t_table[dataGroup[2]];
            vEven[2] = (dataCharacter[2] - g_sum_table[dataGroup[2]]) % t_table[dataGroup[2]];
            for (i = 0; i < 4; i++)
            {
                if (i == 0 || i == 2)
                {
                    // getWidths writes into the shared widths field, so each result has to be
                    // copied out before the next call. Odd elements go to even indices and even
                    // elements to odd indices, which interleaves them into eight widths.
                    getWidths(vOdd[i], modules_odd[dataGroup[i]], 4, widest_odd[dataGroup[i]], 1, widths);
                    dataWidths[0, i] = widths[0];
                    dataWidths[2, i] = widths[1];
                    dataWidths[4, i] = widths[2];
                    dataWidths[6, i] = widths[3];
                    getWidths(vEven[i], modules_even[dataGroup[i]], 4, widest_even[dataGroup[i]], 0, widths);
                    dataWidths[1, i] = widths[0];
                    dataWidths[3, i] = widths[1];
                    dataWidths[5, i] = widths[2];
                    dataWidths[7, i] = widths[3];
                }
                else
                {
                    getWidths(vOdd[i], modules_odd[dataGroup[i]], 4, widest_odd[dataGroup[i]], 0, widths);
                    dataWidths[0, i] = widths[0];
                    dataWidths[2, i] = widths[1];
                    dataWidths[4, i] = widths[2];
                    dataWidths[6, i] = widths[3];
                    getWidths(vEven[i], modules_even[dataGroup[i]], 4, widest_even[dataGroup[i]], 1, widths);
                    dataWidths[1, i] = widths[0];
                    dataWidths[3, i] = widths[1];
                    dataWidths[5, i] = widths[2];
                    dataWidths[7, i] = widths[3];
                }
            }
            // Each of the 32 element widths is multiplied by its own weight. Character c uses
            // weights 8c to 8c + 7.
            checksum = 0u;
            for (i = 0; i < 8; i++)
            {
                checksum += (uint)(checksum_weight[i] * dataWidths[i, 0]);
                checksum += (uint)(checksum_weight[i + 8] * dataWidths[i, 1]);
                checksum += (uint)(checksum_weight[i + 16] * dataWidths[i, 2]);
                checksum += (uint)(checksum_weight[i + 24] * dataWidths[i, 3]);
            }
            // After mod 79 the result is 0–78. The two increments skip the values 8 and 72, which
            // stretches the range to 0–80 so that it splits into two digits in base 9. For
            // example, 50 becomes 51, giving cLeft 5 and cRight 6.
            checksum %= 79u;
            if (checksum >= 8u)
            {
                checksum++;
            }
            if (checksum >= 72u)
            {
                checksum++;
            }
            cLeft = (int)checksum / 9;
            cRight = (int)checksum % 9;
            // Layout of the 46 elements: 0–1 left guard, 2–9 character 0, 10–14 left finder, 15–22
            // character 1 reversed, 23–30 character 3, 31–35 right finder reversed, 36–43
            // character 2 reversed, 44–45 right guard. Added up this is 4 + 62 + 30 = 96 modules.
            totalWidths[0] = 1;
            totalWidths[1] = 1;
            totalWidths[44] = 1;
            totalWidths[45] = 1;
            for (i = 0; i < 8; i++)
            {
                totalWidths[i + 2] = dataWidths[i, 0];
                totalWidths[i + 15] = dataWidths[7 - i, 1];
                totalWidths[i + 23] = dataWidths[i, 3];
                totalWidths[i + 36] = dataWidths[7 - i, 2];
            }
            for (i = 0; i < 5; i++)
            {
                // The right finder reads the same five widths backwards, from offset 4 down to 0.
                totalWidths[i + 10] = finder_pattern[i + 5 * cLeft];
                totalWidths[i + 31] = finder_pattern[4 - i + 5 * cRight];
            }
            int row = 0;
            int symbolWidth = 0;
            for (i = 0; i < 100; i++)
            {
                seperator[i] = false;
            }
            if (SymbolType == DatabarType.OMNIDIRECTIONAL)
            {
                writer = 0;
                latch = '0';
                // Element 0 is light, and each element flips the latch, so odd elements are dark.
                // Only dark modules are set, because grid was freshly cleared.
                for (i = 0; i < 46; i++)
                {
                    for (j = 0; j < totalWidths[i]; j++)
                    {
                        if (latch == '1')
                        {
                            setGridModule(row, writer);
                        }
                        writer++;
                    }
                    if (latch == '1')
                    {
                        latch = '0';
                    }
                    else
                    {
                        latch = '1';
                    }
                }
                // After one full row writer is 96, which becomes the row width for the pattern
                // strings.
                if (symbolWidth < writer)
                {
                    symbolWidth = writer;
                }
                if (linkageFlag)
                {
                    // The separator is the inverse of the bar row away from the ends. Inside the
                    // two finder areas, light runs under it alternate dark and light so that there
                    // is no long dark stretch.
                    for (i = 4; i < 92; i++)
                    {
                        seperator[i] = !grid[0, i];
                    }
                    latch = '1';
                    for (i = 16; i < 32; i++)
                    {
                        if (!grid[0, i])
                        {
                            if (latch == '1')
                            {
                                seperator[i] = true;
                                latch = '0';
                            }
                            else
                            {
                                seperator[i] = false;
                                latch = '1';
                            }
                        }
                        else
                        {
                            seperator[i] = false;
                            latch = '1';
                        }
                    }
                    latch = '1';
                    for (i = 63; i < 78; i++)
                    {
                        if (!grid[0, i])
                        {
                            if (latch == '1')
                            {
                                seperator[i] = true;
                                latch = '0';
                            }
                            else
                            {
                                seperator[i] = false;
                                latch = '1';
                            }
                        }
                        else
                        {
                            seperator[i] = false;
                            latch = '1';
                        }
                    }
                }
                row++;
            }
            // Check digit over the 13 padded digits, weighted 3 at even indices and 1 at odd ones.
            // For example, "0000000000001" has its 1 at index 12, so the sum is 3 and the check
            // digit is 10 - 3 = 7.
            checkSum = 0;
            hrt = "";
            for (i = content.Length; i < 13; i++)
            {
                hrt += "0";
            }
            hrt += content;
            for (i = 0; i < 13; i++)
            {
                checkSum += hrt[i] - '0';
                if ((i & 1) == 0)
                {
                    checkSum += 2 * (hrt[i] - '0');
                }
            }
            checkDigit = 10 - checkSum % 10;
            if (checkDigit == 10)
            {
                checkDigit = 0;
            }
            hrt += ((char)(checkDigit + '0')).ToString();
            if (SymbolType == DatabarType.STACKED)
            {
                writer = 0;
                latch = '0';
                // The stacked layout puts the left half (elements 0–22, 48 modules) on row 0
                // starting at column 0. The dark and light modules at 48 and 49 bring the row to
                // 50.
                for (i = 0; i < 23; i++)
                {
                    for (j = 0; j < totalWidths[i]; j++)
                    {
                        if (latch == '1')
                        {
                            setGridModule(row, writer);
                        }
                        else
                        {
                            unsetGridModule(row, writer);
                        }
                        writer++;
                    }
                    if (latch == '1')
                    {
                        latch = '0';
                    }
                    else
                    {
                        latch = '1';
                    }
                }
                setGridModule(row, writer);
                unsetGridModule(row, writer + 1);
                // Row 1 is left for the separator. Row 2 opens with a dark and a light module and
                // then takes elements 23–45 from column 2, starting dark, so both rows are 50
                // modules wide.
                row += 2;
                setGridModule(row, 0);
                unsetGridModule(row, 1);
                writer = 0;
                latch = '1';
                for (i = 23; i < 46; i++)
                {
                    for (j = 0; j < totalWidths[i]; j++)
                    {
                        if (latch == '1')
                        {
                            setGridModule(row, writer + 2);
                        }
                        else
                        {
                            unsetGridModule(row, writer + 2);
                        }
                        writer++;
                    }
                    if (latch == '1')
                    {
                        latch = '0';
                    }
                    else
                    {
                        latch = '1';
                    }
                }
                // Separator modules from column 4 to 45 are dark where both neighbouring rows are
                // light. Where the rows differ, they are dark only if the separator module to the
                // left is light, so those stretches alternate.
                for (i = 4; i < 46; i++)
                {
                    if (gridModuleIsSet(row - 2, i) == gridModuleIsSet(row, i))
                    {
                        if (!gridModuleIsSet(row - 2, i))
                        {
                            setGridModule(row - 1, i);
                        }
                    }
                    else if (!gridModuleIsSet(row - 1, i - 1))
                    {
                        setGridModule(row - 1, i);
                    }
                }
                if (linkageFlag)
                {
                    for (i = 4; i < 46; i++)
                    {
                        seperator[i] = !grid[0, i];
                    }
                    latch = '1';
                    for (i = 16; i < 32; i++)
                    {
                        if (!grid[0, i])
                        {
                            if (latch == '1')
                            {
                                seperator[i] = true;
                                latch = '0';
                            }
                            else
                            {
                                seperator[i] = false;
                                latch = '1';
                            }
                        }
                        else
                        {
                            seperator[i] = false;
                            latch = '1';
                        }
                    }
                }
                row++;
                // The stacked rows are 50 modules wide, so the row width is raised to 50 whatever
                // the omnidirectional pass left it at.
                if (symbolWidth < 50)
                {
                    symbolWidth = 50;
                }
            }
            // Five rows: 0 top half, 1 separator, 2 alternating middle row, 3 separator, 4 bottom
            // half. The halves are laid out as in the stacked case.
            if (SymbolType == DatabarType.STACKED_OMNIDIRECTIONAL)
            {
                writer = 0;
                latch = '0';
                for (i = 0; i < 23; i++)
                {
                    for (j = 0; j < totalWidths[i]; j++)
                    {
                        if (latch == '1')
                        {
                            setGridModule(row, writer);
                        }
                        else
                        {
                            unsetGridModule(row, writer);
                        }
                        writer++;
                    }
                    latch = latch == '1' ? '0' : '1';
                }
                setGridModule(row, writer);
                unsetGridModule(row, writer + 1);
                row += 4;
                setGridModule(row, 0);
                unsetGridModule(row, 1);
                writer = 0;
                latch = '1';
                for (i = 23; i < 46; i++)
                {
                    for (j = 0; j < totalWidths[i]; j++)
                    {
                        if (latch == '1')
                        {
                            setGridModule(row, writer + 2);
                        }
                        else
                        {
                            unsetGridModule(row, writer + 2);
                        }
                        writer++;
                    }
                    if (latch == '1')
                    {
                        latch = '0';
                    }
                    else
                    {
                        latch = '1';
                    }
                }
                // Middle row: dark at every odd column from 5 to 45, and light elsewhere.
                for (i = 5; i < 46; i += 2)
                {
                    setGridModule(row - 2, i);
                }
                // Top separator: the inverse of row 0 from column 4, with light runs in columns
                // 17–32 alternating as in the linkage separator.
                for (i = 4; i < 46; i++)
                {
                    if (!gridModuleIsSet(row - 4, i))
                    {
                        setGridModule(row - 3, i);
                    }
                }
                latch = '1';
                for (i = 17; i < 33; i++)
                {
                    if (!gridModuleIsSet(row - 4, i))
                    {
                        if (latch == '1')
                        {
                            setGridModule(row - 3, i);
                            latch = '0';
                        }
                        else
                        {
                            unsetGridModule(row - 3, i);
                            latch = '1';
                        }
                    }
                    else
                    {
                        unsetGridModule(row - 3, i);
                        latch = '1';
                    }
                }
                // Bottom separator: the inverse of row 4 from column 4, with alternation in
                // columns 16–31.
                for (i = 4; i < 46; i++)
                {
                    if (!gridModuleIsSet(row, i))
                    {
                        setGridModule(row - 1, i);
                    }
                }
                latch = '1';
                for (i = 16; i < 32; i++)
                {
                    if (!gridModuleIsSet(row, i))
                    {
                        if (latch == '1')
                        {
                            setGridModule(row - 1, i);
                            latch = '0';
                        }
                        else
                        {
                            unsetGridModule(row - 1, i);
                            latch = '1';
                        }
                    }
                    else
                    {
                        unsetGridModule(row - 1, i);
                        latch = '1';
                    }
                }
                if (symbolWidth < 50)
                {
                    symbolWidth = 50;
                }
                if (linkageFlag)
                {
                    for (i = 4; i < 46; i++)
                    {
                        seperator[i] = !grid[0, i];
                    }
                    latch = '1';
                    for (i = 16; i < 32; i++)
                    {
                        if (!grid[0, i])
                        {
                            if (latch == '1')
                            {
                                seperator[i] = true;
                                latch = '0';
                            }
                            else
                            {
                                seperator[i] = false;
                                latch = '1';
                            }
                        }
                        else
                        {
                            seperator[i] = false;
                            latch = '1';
                        }
                    }
                }
                row++;
            }
            // row is now 1, 3 or 5 depending on the layout. With linkage, one more row is put at
            // index 0 and every grid row moves down one place.
            pattern = new string[row + compositeOffset];
            row_height = new int[row + compositeOffset];
            if (linkageFlag)
            {
                binary = "";
                for (j = 0; j < symbolWidth; j++)
                {
                    if (seperator[j])
                    {
                        binary += "1";
                    }
                    else
                    {
                        binary += "0";
                    }
                }
                pattern[0] = cm.bin2pat(binary);
                row_height[0] = 1;
            }
            for (i = 0; i < row; i++)
            {
                binary = "";
                for (j = 0; j < symbolWidth; j++)
                {
                    if (grid[i, j])
                    {
                        binary += "1";
                    }
                    else
                    {
                        binary += "0";
                    }
                }
                pattern[i + compositeOffset] = cm.bin2pat(binary);
            }
            if (SymbolType == DatabarType.OMNIDIRECTIONAL)
            {
                // -1 makes the draw code use the requested height for the single bar row.
                row_height[compositeOffset] = -1;
            }
            if (SymbolType == DatabarType.STACKED)
            {
                // The fixed unit heights add up to 13, the divisor pDraw uses for stacked symbols.
                row_height[compositeOffset] = 5;
                row_height[1 + compositeOffset] = 1;
                row_height[2 + compositeOffset] = 7;
            }
            if (SymbolType == DatabarType.STACKED_OMNIDIRECTIONAL)
            {
                // The two bar rows get -1, so they share the height left after the three 1-unit
                // middle rows.
                row_height[compositeOffset] = -1;
                row_height[1 + compositeOffset] = 1;
                row_height[2 + compositeOffset] = 1;
                row_height[3 + compositeOffset] = 1;
                row_height[4 + compositeOffset] = -1;
            }
            return true;
        }

        /// <summary>
        /// n choose r. The code multiplies the larger factors down from n and divides by 1, 2, … as
        /// it goes, which keeps the intermediate values small and every division exact. For
        /// example, C(5, 2): 5 / 1 = 5, then 5 × 4 / 2 = 10.
        /// </summary>
        internal static int getCombinations(int n, int r)
        {
            int i, j, maxDenom, minDenom;
            // Whichever of r and n - r is smaller becomes the set of divisors, so the multiplying
            // loop runs for fewer terms.
            if (n - r > r)
            {
                minDenom = r;
                maxDenom = n - r;
            }
            else
            {
                minDenom = n - r;
                maxDenom = r;
            }
            int val = 1;
            j = 1;
            for (i = n; i > maxDenom; i--)
            {
                val *= i;
                if (j <= minDenom)
                {
                    val /= j;
                    j++;
                }
            }
            // Divisors not used while multiplying are applied here; every step still divides
            // exactly.
            for (; j <= minDenom; j++)
            {
                val /= j;
            }
            return val;
        }

        /// <summary>
        /// Finds the val-th way (counting from 0) to split n modules across `elements` widths, each
        /// at least 1 and at most maxWidth, and writes it into widths. It goes through each element
        /// except the last, trying widths 1, 2, … and subtracting from val the number of
        /// completions each width allows, until val goes negative. That width is kept and the
        /// unused count is added back. The last element gets the modules left over.
        /// </summary>
        internal static void getWidths(int val, int n, int elements, int maxWidth, int noNarrow, int[] widths)
        {
            int bar, elmWidth, mxwElement, subVal, lessVal;
            int narrowMask = 0;
            for (bar = 0; bar < elements - 1; bar++)
            {
                elmWidth = 1;
                // A bit stays set in narrowMask for each element that ended at width 1. When
                // noNarrow is 0 and no earlier element is narrow, completions with no width-1
                // element at all are taken out of the count.
                narrowMask |= 1 << bar;
                while (true)
                {
                    // Number of ways to share the remaining n - elmWidth modules among the
                    // remaining elements, each at least 1.
                    subVal = getCombinations(n - elmWidth - 1, elements - bar - 2);
                    if (noNarrow == 0 && narrowMask == 0 && n - elmWidth - (elements - bar - 1) >= elements - bar - 1)
                    {
                        subVal -= getCombinations(n - elmWidth - (elements - bar), elements - bar - 2);
                    }
                    if (elements - bar - 1 > 1)
                    {
                        lessVal = 0;
                        // Takes out the completions in which one of the remaining elements would
                        // be wider than maxWidth, times the number of elements that could be the
                        // oversized one.
                        for (mxwElement = n - elmWidth - (elements - bar - 2); mxwElement > maxWidth; mxwElement--)
                        {
                            lessVal += getCombinations(n - elmWidth - mxwElement - 1, elements - bar - 3);
                        }
                        subVal -= lessVal * (elements - 1 - bar);
                    }
                    else if (n - elmWidth > maxWidth)
                    {
                        subVal--;
                    }
                    val -= subVal;
                    if (val < 0)
                    {
                        break;
                    }
                    elmWidth++;
                    narrowMask &= ~(1 << bar);
                }
                val += subVal;
                n -= elmWidth;
                widths[bar] = elmWidth;
            }
            widths[bar] = n;
        }

        /// <summary>
        /// grid is 5 × 100, so any row or column outside that throws IndexOutOfRangeException.
        /// </summary>
        private void setGridModule(int row, int column)
        {
            grid[row, column] = true;
        }

        private void unsetGridModule(int row, int column)
        {
            grid[row, column] = false;
        }

        private bool gridModuleIsSet(int row, int column)
        {
            return grid[row, column];
        }

        /// <summary>
        /// Chooses the row layout in encode and the row-height rule in every worker: one
        /// full-height row, three stacked rows, or five rows with separators.
        /// </summary>
        public enum DatabarType : int
        {
            OMNIDIRECTIONAL = 0,
            STACKED = 1,
            STACKED_OMNIDIRECTIONAL = 2,
        }
    }
}
