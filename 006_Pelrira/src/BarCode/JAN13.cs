/*
 * Renders a 13-digit barcode with optional human-readable digits, either onto a caller's Graphics
 * or into an image file, and can also write it as an SVG document. Each public entry point stores
 * its arguments in the p-prefixed fields and then calls a private worker. The worker checks that
 * the string is numeric and validates or appends the check digit from CheckDigit.Modulus10W3. It
 * then walks the same tables in order: start guard, six left digits, centre guard, six right
 * digits, end guard. Draw records a metafile in fixed units and stretches it to the requested
 * width; DrawDelicate takes a module width from the caller; DrawDirect measures in modules first
 * and derives the module width that fits. In image mode the workers swap pG for a bitmap canvas,
 * save it through Util.SaveRotateImage, and restore the caller's Graphics and the cloned cm
 * afterwards.
 */
using System;
using System.Drawing;
using System.Xml;
using System.IO;
using System.Text;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Pelrira.BarCode
{
    /// <summary>
    /// Each public call writes the p-prefixed fields and the private worker reads and overwrites
    /// them, so two calls running at once on one instance would overwrite each other's state.
    /// </summary>
    internal class JAN13 : IBarCode
    {
        /// <summary>
        /// Target surface for drawing. In image mode each worker replaces it with the bitmap canvas
        /// for the length of the call and puts the caller's Graphics back at the end.
        /// </summary>
        private System.Drawing.Graphics pG;
        /// <summary>
        /// Barcode origin. It is forced to 0 in image mode, and DrawDirect converts it to pixels
        /// before the worker runs.
        /// </summary>
        private float pX;
        private float pY;
        /// <summary>
        /// When set, all 13 digits are spaced evenly under the bars and guard bars are not
        /// lengthened. When clear, the leading digit sits left of the bars, the other twelve are
        /// grouped per half, and guard bars are drawn taller.
        /// </summary>
        private  bool pKintou;
        /// <summary>
        /// Bar height and total width. The workers overwrite them through pixel conversion, canvas
        /// sizing and the ref parameter of GetParaBarcodeOffice, so they only hold the last call's
        /// values.
        /// </summary>
        private float pHeight;
        private float pWidth;
        /// <summary>
        /// In direct mode the angle goes to cm.Rotate as a transform; in image mode it is handed to
        /// Util.SaveRotateImage when the bitmap is saved.
        /// </summary>
        private float pAngle;
        /// <summary>
        /// Output path for the SVG writer; ".svg" is appended when the path ends in neither ".svg"
        /// nor ".svgz".
        /// </summary>
        private string pFilePath;
        /// <summary>
        /// Added to the width of every black module in DrawDelicate and DrawDirect. A run of n
        /// black modules grows by n times this value.
        /// </summary>
        private float pKuroBarChousei;
        /// <summary>
        /// Added to the width of every white module in DrawDelicate and DrawDirect, in the same way
        /// as the black adjustment.
        /// </summary>
        private float pShiroBarChousei;
        /// <summary>
        /// Path given to the second constructor. A non-null path passed to a single draw call
        /// overrides it for that call only.
        /// </summary>
        private string _imgFilePath;
        /// <summary>
        /// Path in effect for the current call. Any non-null value switches the worker into image
        /// mode.
        /// </summary>
        private string pImgFilePath;
        /// <summary>
        /// Unit in which width and height are read when an image canvas is built.
        /// </summary>
        private GraphicsUnit _unit;
        /// <summary>
        /// Gap, in cm, left of the bars for the leading digit. In image mode the bars are shifted
        /// right by this amount so that digit stays on the canvas.
        /// </summary>
        const float TEXTMARGIN_X = 0.3f;//cm
        private System.Drawing.Font pFont = new System.Drawing.Font("Arial", 9);
        /// <summary>
        /// Width of one module. DrawDelicate takes it from the caller; DrawDirect and the SVG
        /// writer derive it from the requested width.
        /// </summary>
        private float pMinLineWidth = 2;
        private string pCode = "";
        /// <summary>
        /// When false no digits are written at all, in any drawing mode.
        /// </summary>
        private bool pTw = true;
        /// <summary>
        /// Passed to ScaleTransform. In DrawDelicate and DrawDirect it is applied only inside the
        /// rotation branch.
        /// </summary>
        private float _scale = 1;
        /// <summary>
        /// Draw, DrawDelicate and DrawDirect clone it before an image-mode call and reassign the
        /// clone afterwards, so the dpi default set for that call does not persist.
        /// </summary>
        private Common cm = new Common();
        /// <summary>
        /// When set, DrawDirect keeps the fractional module width and skips the 3x rule for odd
        /// widths, so the bars fill the requested width exactly.
        /// </summary>
        private bool pJustWidth;
        private bool _imageWidthIncludeLeftChar = true;
        private ImageFormat _imgFormat = ImageFormat.Png;

        /// <summary>
        /// Direct-drawing instance: output goes to g in pixel units unless a draw call supplies an
        /// image path.
        /// </summary>
        public JAN13(System.Drawing.Graphics g)
        {
            pG = g;

            cm = new Common();
            _imgFilePath = null;
            _imgFormat = ImageFormat.Png;
            _unit = GraphicsUnit.Pixel;
        }
        /// <summary>
        /// Image-file instance: no Graphics is stored and dpi starts at 600. Every draw call
        /// renders to a bitmap saved at imgFilePath in imgFormat, unless that call passes its own
        /// path.
        /// </summary>
        public JAN13(string imgFilePath, ImageFormat imgFormat)
        {
            cm = new Common();
            cm.dpi = 600;

            _imgFilePath = imgFilePath;
            _imgFormat = imgFormat;

            _unit = GraphicsUnit.Pixel;

        }

        public bool TextWrite
        {
            get { return pTw; }
            set { pTw = value; }
        }
        public  bool TextKintou
        {
            get { return pKintou; }
            set { pKintou = value; }
        }
        public System.Drawing.Font TextFont
        {
            get { return pFont; }
            set { pFont = value; }
        }
        public  float RotateAngle
        {
            get { return pAngle; }
            set { pAngle = value; }
        }
        public bool JustWidthInDrawDirect
        {
            get { return pJustWidth; }
            set { pJustWidth = value; }
        }
        internal  float DrawScale
        {
            get { return _scale; }
            set { _scale = value; }
        }
        public float KuroBarChousei
        {
            get { return pKuroBarChousei; }
            set { pKuroBarChousei = value; }
        }
        /// <summary>
        /// Second name for the black-bar adjustment; writing either this or KuroBarChousei changes
        /// both.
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
        /// Second name for the white-bar adjustment; it shares its field with ShiroBarChousei.
        /// </summary>
        public float WhiteBarAdjusterByDot
        {
            get { return pShiroBarChousei; }
            set { pShiroBarChousei = value; }
        }
        /// <summary>
        /// Unit of the width and height in image mode; the canvas is built from them in this unit
        /// at cm.dpi.
        /// </summary>
        public GraphicsUnit ImgDrawUnit
        {
            get { return _unit; }
            set { _unit = value; }
        }
        /// <summary>
        /// Forwards to cm.dpi. A value of zero is replaced by 600 at the start of each image-mode
        /// call.
        /// </summary>
        public float ImgDpi
        {
            get { return cm.dpi; }
            set { cm.dpi = value; }
        }
        public bool ImageWidthIncludeLeftChar
        {
            get { return _imageWidthIncludeLeftChar; }
            set { _imageWidthIncludeLeftChar = value; }
        }

        /// <summary>
        /// Uses the instance-level image path, if any; with none, it draws onto pG.
        /// </summary>
        public void Draw(string code, float x, float y, float width, float height)
        {
            Draw(code, x, y, width, height, null);

        }
        /// <summary>
        /// Stores the arguments, decides between direct and image mode, and runs pDraw. The final
        /// width comes from stretching the recorded metafile, not from a module width.
        /// </summary>
        public void Draw(string code, float x, float y, float width, float height, string imgFilePath)
        {
            Common cbk = null;

            pX = x;
            pY = y;
            pCode = code;
            pWidth = width;
            pHeight = height;

            // A path passed to this call wins over the one given to the constructor.
            pImgFilePath = _imgFilePath;
            if (imgFilePath != null) { pImgFilePath = imgFilePath; }

            if (pImgFilePath != null)
            {
                // The clone is reassigned after pDraw returns, so the 600 dpi default and anything
                // pDraw changes in cm last for this call only.
                cbk = cm.Clone();
                if (cm.dpi == 0) { cm.dpi = 600; }
                // On a fresh bitmap the barcode starts at the top-left corner, so the caller's x
                // and y are ignored.
                pX = 0;
                pY = 0;
            }

            pDraw();

            if (pImgFilePath != null)
            {
                cm = cbk;
            }
        }
        /// <summary>
        /// Records the bars into a metafile whose unit is 4 per module and then stretches it to
        /// pWidth x pHeight. Bar widths therefore follow only from the requested width, and the
        /// black and white adjustments play no part here.
        /// </summary>
        private void pDraw()
        {

            // Both flags are checked before any drawing, so nothing reaches the surface when
            // either is set.
            if (cm.flgDateOut)
            {
                throw new Exception("試用期間が終了しています。");
            }
            if (cm.flgStopLicense)
            {
                throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
            }

            // st is the digit string actually encoded. Through its ref parameters,
            // GetParaBarcodeOffice can also replace pFont and pHeight.
            string st = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);

            Bitmap bmp = null;
            Graphics g = null;

            //==================== check
            //==================================
            if (!cm.IsNumeric(st))
            {
                throw new errJAN13BadChar();
            }
            // A 13-digit string must end in the digit Modulus10W3 computes from its first 12, or
            // errJAN13CheckDigit is thrown. A 12-digit string gets that digit appended, and any
            // other length throws errJAN13BadLen.
            CheckDigit cd = new CheckDigit();
            if (st.Length == 13)
            {
                if (st.Substring(12, 1) != cd.Modulus10W3(st.Substring(0, 12)))
                {
                    throw new errJAN13CheckDigit();
                }
            }
            else if (st.Length == 12)
            {
                // On a 12-character string, Substring(0, 12) is the whole string, so the computed
                // digit becomes position 13.
                st = st + cd.Modulus10W3(st.Substring(0, 12));
            }
            else
            {
                throw new errJAN13BadLen();
            }
            //==================================

            if (pImgFilePath != null)
            {
                // Moves the bars right by the text margin so the leading digit, drawn left of pX,
                // still lands inside the canvas.
                if (!pKintou)
                {
                    float cmTextMargin = cm.CmTo(_unit, TEXTMARGIN_X);
                    pX = pX + cmTextMargin;
                }
                // g keeps the caller's Graphics so it can be restored after the bitmap is saved.
                g = pG;
                // GetCanvasAndGraphics can rewrite pX, pWidth and pHeight through ref and returns
                // the bitmap in bmp. From here on, pG draws on that bitmap.
                pG = cm.GetCanvasAndGraphics(ref pX, ref pWidth, ref pHeight, _unit, cm.dpi, pTw, pFont, _imgFormat, ref bmp);

            }

            // m1 is put back at the end so the caller's transform is unchanged after the call.
            Matrix m1 = pG.Transform;

            // Rotation is applied as a transform only when drawing directly; image mode rotates
            // the saved image instead.
            if (pImgFilePath == null)
            {
                Matrix m2 = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
                pG.Transform = m2;
                m2.Dispose();
            }

            pG.ScaleTransform(_scale, _scale);

            //getBarline_and_Field

            // dot

            float hcm = cm.ToCm(pG, pHeight);

            // pHeight is converted to cm in the current unit and back with PageUnit temporarily
            // set to Pixel, so h is the metafile's pixel height. The original unit is restored
            // immediately afterwards.
            GraphicsUnit gu = pG.PageUnit;
            pG.PageUnit = GraphicsUnit.Pixel;
            float h = cm.CmTo(pG, hcm);//pix
            pG.PageUnit = gu;

            // The first digit is not drawn as bars. It only selects, through lp, which lcd row
            // encodes each left digit.
            int nIMG = int.Parse(st.Substring(0, 1));
            string strL = st.Substring(1, 6);
            string strR = st.Substring(7, 6);


            // For left digit i (0 to 5), a set bit (5 - i) of lp[nIMG] selects row 1 of lcd and a
            // clear bit selects row 0.
            int[] lp = {  0, 11, 13, 14, 19, 25, 28, 21, 22, 26};
            // Each entry's low 7 bits, read from 0x40 downwards, give one digit's modules in
            // order: a set bit is black and a clear bit is white.
            int[,] lcd = { { 0x0D, 0x19, 0x13, 0x3D, 0x23, 0x31, 0x2F, 0x3B, 0x37, 0x0B }, { 0x27, 0x33, 0x1B, 0x21, 0x1D, 0x39, 0x05, 0x11, 0x09, 0x17 } };
            // Right-hand digits always use this single table, read the same way as lcd.
            int[] rcd = { 0x72, 0x66, 0x6C, 0x42, 0x5C, 0x4E, 0x50, 0x44, 0x48, 0x74 };

            // Each module is ww[0] = 4 metafile units wide.
            float ff = 4;
            float f = 10;
            float[] ww = { ff, f };//棒太さ

            // bunshi is the total metafile width: 3 + 6*7 + 5 + 6*7 + 3 = 95 modules at 4 units
            // each gives 380. Later it converts metafile x positions to output units through
            // pWidth / bunshi.
            float bunshi = 0;

            //始端
            for (int i = 0; i < 3; i++)
            { bunshi = bunshi + ww[0]; }
            //左データ
            int rep = 32;
            for (int i = 0; i < strL.Length; i++)
            {

                for (int j = 0; j < 7; j++)
                {
                    bunshi = bunshi + ww[0];
                }
            }
            //中端
            for (int i = 0; i < 5; i++)
            {

                bunshi = bunshi + ww[0];
            }
            //右データ
            for (int i = 0; i < strR.Length; i++)
            {

                for (int j = 0; j < 7; j++)
                {
                    bunshi = bunshi + ww[0];
                }
            }
            //終端
            for (int i = 0; i < 3; i++)
            { bunshi = bunshi + ww[0]; }


            GraphicsUnit unitBK = pG.PageUnit;
            pG.PageUnit = GraphicsUnit.Pixel;

            // Extra length of the guard bars below the data bars, 0.2 cm in pixels, used only when
            // pKintou is clear. The metafile is made that much taller to hold it.
            float kisuu = 0;
            if (!pKintou)
            {
                kisuu = cm.CmTo(pG, 0.2f);
            }

            // The metafile is created against pG's device context, and that handle must be
            // released before pG is used again.
            IntPtr IDC = pG.GetHdc(); //メタファイルにバーコードを書く
            // The frame is bunshi x (h + kisuu) in pixel units, so a module is 4 units wide
            // whatever size the result is drawn at.
            Image img = new Metafile(
                new MemoryStream(), IDC,
                new RectangleF(0, 0, bunshi, h + kisuu),
                MetafileFrameUnit.Pixel);
            pG.ReleaseHdc(IDC);

            Graphics g2 = Graphics.FromImage(img);
            g2.PageUnit = GraphicsUnit.Pixel;
            pG.PageUnit = unitBK;

            //textX
            float[] txX = new float[(st.Length) + 1];

            float bunshi2 = 0;

            // Holds the x positions where the left data, centre guard, right data and end guard
            // begin (indices 0 to 3); the digit text is placed from them.
            float[] bunshi_o = new float[4];

            int indTXx = 0;

            if (pTw && !pKintou)
            {
                txX[indTXx] = bunshi2 - cm.CmTo(g2, TEXTMARGIN_X);
                indTXx = indTXx + 1;
            }

            //始端
            for (int i = 0; i < 3; i++)
            {
                // The start guard is black-white-black: modules with even i are filled, and guard
                // bars are h + kisuu tall.
                int ii = 0;
                if (i % 2 == 0)
                {

                    g2.FillRectangle(Brushes.Black, new RectangleF(bunshi2, 0, ww[ii], h + kisuu));

                }
                bunshi2 = bunshi2 + ww[ii];

            }

            bunshi_o[0] = bunshi2;
            //左・データ
            for (int i = 0; i < strL.Length; i++)
            {

                if (pTw && !pKintou)
                {
                    txX[indTXx] = bunshi2;
                    indTXx = indTXx + 1;
                }

                int t1 = 0;
                // Shift binds tighter than &, so this tests lp[nIMG] & (32 >> i). With i = 0 it
                // tests bit 32 and with i = 5 bit 1, so a mask of 100001 gives row 1 to the first
                // and last left digits.
                if ((lp[nIMG] & rep >> (i)) > 0)
                {
                    t1 = 1;
                }

                // The digit value indexes the column of the chosen table row.
                int tt = int.Parse(strL.Substring(i, 1));

                int repT = 0x40;
                int xcnt = 0;
                // Consecutive set bits are merged into one rectangle. For the pattern 0110001: the
                // first clear bit advances 1 module, and the two set bits become a run filled 2
                // modules wide when the next clear bit arrives (advance 3). Two more clear bits
                // advance 1 each, and the final set bit is flushed after the loop, making 7
                // modules in all.
                for (int j = 0; j < 7; j++)
                {
                    if ((lcd[t1, tt] & repT >> (j)) > 0)
                    {
                        xcnt = xcnt + 1;
                    }
                    else
                    {
                        if (xcnt > 0)
                        {

                            // The advance covers the run plus the clear module that ended it.
                            g2.FillRectangle(Brushes.Black, new RectangleF(bunshi2, 0, ww[0] * xcnt, h));
                            bunshi2 = bunshi2 + ww[0] * xcnt + ww[0];
                            xcnt = 0;

                        }
                        else
                        {
                            bunshi2 = bunshi2 + ww[0]; ;
                        }

                    }
                }
                // Flushes a run that reaches the digit's last module. No space is added because
                // that last module was black.
                if (xcnt > 0)
                {

                    g2.FillRectangle(Brushes.Black, new RectangleF(bunshi2, 0, ww[0] * xcnt, h));
                    bunshi2 = bunshi2 + ww[0] * xcnt;
                    xcnt = 0;
                }
            }
            // End of the left data, which is the start of the centre guard.
            bunshi_o[1] = bunshi2;


            //中端
            for (int i = 0; i < 5; i++)
            {
                int ii = 0;
                // The centre guard is white-black-white-black-white: only odd i are filled, again
                // at guard height h + kisuu.
                if (i % 2 != 0)
                {

                    g2.FillRectangle(Brushes.Black, new RectangleF(bunshi2, 0, ww[ii], h + kisuu));
                }
                bunshi2 = bunshi2 + ww[ii];


            }
            bunshi_o[2] = bunshi2;

            //右・データ
            for (int i = 0; i < strR.Length; i++)
            {

                if (pTw && !pKintou)
                {
                    txX[indTXx] = bunshi2;
                    indTXx = indTXx + 1;
                }

                int tt = int.Parse(strR.Substring(i, 1));

                int repT = 0x40;
                int xcnt = 0;
                for (int j = 0; j < 7; j++)
                {
                    if ((rcd[tt] & repT >> (j)) > 0)
                    {
                        xcnt = xcnt + 1;
                    }
                    else
                    {
                        if (xcnt > 0)
                        {

                            g2.FillRectangle(Brushes.Black, new RectangleF(bunshi2, 0, ww[0] * xcnt, h));
                            bunshi2 = bunshi2 + ww[0] * xcnt + ww[0];
                            xcnt = 0;

                        }
                        else
                        {
                            bunshi2 = bunshi2 + ww[0]; ;
                        }

                    }
                }
                if (xcnt > 0)
                {

                    g2.FillRectangle(Brushes.Black, new RectangleF(bunshi2, 0, ww[0] * xcnt, h));
                    bunshi2 = bunshi2 + ww[0] * xcnt;
                    xcnt = 0;
                }
            }
            bunshi_o[3] = bunshi2;

            //終端
            for (int i = 0; i < 3; i++)
            {
                int ii = 0;
                // The end guard repeats the start guard's black-white-black pattern.
                if (i % 2 == 0)
                {

                    g2.FillRectangle(Brushes.Black, new RectangleF(bunshi2, 0, ww[ii], h + kisuu));
                }
                bunshi2 = bunshi2 + ww[ii];


            }


            // Disposing g2 ends the recording, so the metafile is complete before it is drawn.
            g2.Dispose();


            // Stretches the whole 380-unit frame, guard extension included, into pWidth x pHeight
            // at pX, pY.
            pG.DrawImage(img, pX, pY, pWidth, pHeight);
            img.Dispose();


            g2 = null;
            img = null;


            // h becomes pHeight rounded to an integer. The text y, (h - 0.16 cm) * (pHeight / h),
            // therefore works out to pHeight minus about 0.16 cm.
            h = Convert.ToInt32(pHeight);
            if (pTw)
            {
                if (!pKintou)
                {
                    // Moves the left text start and the right text end one module (4 units)
                    // inward.
                    bunshi_o[0] = bunshi_o[0] + 4;
                    bunshi_o[3] = bunshi_o[3] - 4;
                    //先頭数字
                    pG.DrawString(st.Substring(0, 1), pFont, Brushes.Black, pX - cm.CmTo(pG, TEXTMARGIN_X), pY + (h - cm.CmTo(pG, 0.16f)) * (pHeight / h));

                    //左6桁
                    float hh = ((bunshi_o[1] - bunshi_o[0]) * (pWidth / bunshi) - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / 4.9f;
                    // hh is the step between the six left digits. The left span is converted with
                    // pWidth / bunshi, then one font size and 0.1 cm are subtracted and the result
                    // is divided by 4.9. With pWidth = 380 the span is (12 + 168) - (12 + 4) = 164
                    // units.
                    for (int i = 0; i < 6; i++)
                    {
                        pG.DrawString(st.Substring(i + 1, 1), pFont, Brushes.Black, pX + bunshi_o[0] * (pWidth / bunshi) + i * hh + cm.CmTo(pG, 0.1f), pY + (h - cm.CmTo(pG, 0.16f)) * (pHeight / h));
                    }
                    // Same step for the right six digits, measured from the centre guard's end to
                    // the end guard's start less one module.
                    hh = ((bunshi_o[3] - bunshi_o[2]) * (pWidth / bunshi) - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / 4.9f;
                    //右6桁
                    for (int i = 0; i < 6; i++)
                    {
                        pG.DrawString(st.Substring(i + 7, 1), pFont, Brushes.Black, pX + bunshi_o[2] * (pWidth / bunshi) + i * hh + cm.CmTo(pG, 0.1f), pY + (h - cm.CmTo(pG, 0.16f)) * (pHeight / h));
                    }
                }
                else
                {
                    // All 13 digits share pWidth: the step is (pWidth - one font size - 0.1 cm) /
                    // 12, starting 0.05 cm in from pX.
                    float hh = ((pWidth) - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (st.Length - 1);


                    for (int i = 0; i < st.Length; i++)
                    {

                        pG.DrawString(st.Substring(i, 1), pFont, Brushes.Black, pX + i * hh + cm.CmTo(pG, 0.05f), pY + (h + cm.CmTo(pG, 0.01f)) * (pHeight / h));
                    }
                }
            }

            // Util.DrawRedText is called on every run of this method, at pX and 14 points above
            // the bottom of the bars.
            Util.DrawRedText(pG, pX, pY + pHeight - cm.PointTo(pG, 14));




            // Transform restoration comes before the save so the shared Graphics is left as the
            // caller set it.
            pG.Transform = m1;
            if (pImgFilePath != null)
            {
                // Rotation by pAngle happens only when the bitmap is saved. The canvas is then
                // released and the caller's Graphics returned to pG.
                Util.SaveRotateImage(pAngle, bmp, pImgFilePath, _imgFormat);
                pG.Dispose();
                bmp.Dispose();
                pG = g;
            }
        }
        //微細バー対応

        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
        {
            DrawDelicate(code, x, y, minLineWidth, height, null);

        }
        /// <summary>
        /// Same flow as Draw, except the caller gives the width of one module instead of a total
        /// width; the total follows from the digits and the adjustments.
        /// </summary>
        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height, string imgFilePath)
        {
            Common cbk = null;

            pX = x;
            pY = y;
            pCode = code;
            pMinLineWidth = minLineWidth;
            pHeight = height;

            pImgFilePath = _imgFilePath;
            if (imgFilePath != null) { pImgFilePath = imgFilePath; }

            if (pImgFilePath != null)
            {
                cbk = cm.Clone();
                if (cm.dpi == 0) { cm.dpi = 600; }
                pX = 0;
                pY = 0;
            }

            pDrawDelicate();

            if (pImgFilePath != null)
            {
                cm = cbk;
            }
        }
        /// <summary>
        /// Draws bars straight onto pG with no metafile. A black module is ww[0] wide and a white
        /// one ww[2], so each digit is (set bits)*ww[0] + (clear bits)*ww[2] wide.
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

            string st = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);

            // Horizontal shift added to every bar and the leading digit in image mode, so the
            // digit left of the bars stays on the canvas; it is zero otherwise.
            float adjustX = 0;

            System.Drawing.Bitmap bmp2 = null;
            System.Drawing.Graphics g = null;

            //==================== check
            //==================================
            if (!cm.IsNumeric(st))
            {
                throw new errJAN13BadChar();
            }
            CheckDigit cd = new CheckDigit();
            if (st.Length == 13)
            {
                if (st.Substring(12, 1) != cd.Modulus10W3(st.Substring(0, 12)))
                {
                    throw new errJAN13CheckDigit();
                }
            }
            else if (st.Length == 12)
            {
                st = st + cd.Modulus10W3(st.Substring(0, 12));
            }
            else
            {
                throw new errJAN13BadLen();
            }
            //==================================
            if (pImgFilePath != null)
            {
                if (!pKintou)
                {
                    // The margin is converted to pixels because the canvas below is built in
                    // pixels.
                    adjustX = cm.CmTo(GraphicsUnit.Pixel, TEXTMARGIN_X);
                }
                g = pG;
                // The height is turned into pixels from _unit. The canvas is 262144 pixels wide so
                // any module width fits, and it is cropped to the used width before saving.
                pHeight = cm.ToPixel(_unit, pHeight);
                pG = cm.GetCanvasAndGraphics(262144, ref pHeight, GraphicsUnit.Pixel, cm.dpi, pTw, pFont, _imgFormat, ref bmp2);


            }



            Matrix m1 = pG.Transform;
            // Without a rotation no transform is set, so _scale only takes effect when pAngle is
            // non-zero.
            if (pAngle != 0 && pImgFilePath == null)
            {
                Matrix m2 = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
                pG.Transform = m2;
                m2.Dispose();
                pG.ScaleTransform(_scale, _scale);
            }



            int nIMG = int.Parse(st.Substring(0, 1));
            string strL = st.Substring(1, 6);
            string strR = st.Substring(7, 6);


            // With a minimum width of 2, Kuro 0.5 and Shiro -0.5, a black module is 2.5 and a
            // white one 1.5, so a three-module black run is 7.5 wide.
            float ww1 = (pMinLineWidth) + pKuroBarChousei; //棒太さ
            float ww2 = (pMinLineWidth ) * 2.5f + pKuroBarChousei;
            float ww3 = (pMinLineWidth ) + pShiroBarChousei;
            float ww4 = (pMinLineWidth ) * 2.5f + pShiroBarChousei;
            // An odd minimum width uses 3x for the wide values and an even one 2.5x: a width of 2
            // gives 5, a width of 3 gives 9.
            if (pMinLineWidth % 2 != 0)
            {
                ww2 = (pMinLineWidth ) * 3 + pKuroBarChousei;
                ww4 = (pMinLineWidth ) * 3 + pShiroBarChousei;
            }
            float[] ww = { ww1, ww2, ww3, ww4 };


            // Running x position starting at pX. It also gives the right edge used to crop the
            // image.
            float px = pX;
            int[] lp = { 0, 11, 13, 14, 19, 25, 28, 21, 22, 26};
            int[,] lcd = { { 0x0D, 0x19, 0x13, 0x3D, 0x23, 0x31, 0x2F, 0x3B, 0x37, 0x0B },
                                { 0x27, 0x33, 0x1B, 0x21, 0x1D, 0x39, 0x05, 0x11, 0x09, 0x17 } };
            int[] rcd = { 0x72, 0x66, 0x6C, 0x42, 0x5C, 0x4E, 0x50, 0x44, 0x48, 0x74 };

            int t1;
            int tt;

            float dpol = 1;


            // Guard bars extend 0.22 cm below the data bars unless pKintou is set.
            float H2cmKisuu;
            if (!pKintou)
            {
                H2cmKisuu = cm.CmTo(pG, 0.22f);
            }
            else
            {
                H2cmKisuu = 0;
            }


            //バーコード数字
            if (pTw && !pKintou)
            {
                // The leading digit sits one text margin left of the bars, 0.01 cm below their
                // bottom.
                pG.DrawString(nIMG.ToString(), pFont, Brushes.Black, px * dpol - cm.CmTo(pG, TEXTMARGIN_X) + adjustX, pY + pHeight + cm.CmTo(pG, 0.01f));
            }


            //始端
            for (int i = 0; i < 3; i++)
            {
                int ii = 0;
                if (i % 2 == 0)
                {
                    pG.FillRectangle(Brushes.Black, new RectangleF(px + adjustX, pY, ww[ii], pHeight + H2cmKisuu));
                }
                // Black guard modules advance by ww[0] and white ones by ww[2].
                if (i % 2 == 0)
                { px = px + ww[ii]; }
                else { px = px + ww[2]; }


            }

            // x where the left data begins, used to space the left digits.
            float beffor = px * dpol;

            //左・データ
            int rep = 32;
            for (int i = 0; i < strL.Length; i++)
            {


                t1 = 0;
                if ((lp[nIMG] & rep >> (i)) > 0)
                {
                    t1 = 1;
                }

                tt = int.Parse(strL.Substring(i, 1));

                int repT = 0x40;
                int xcnt = 0;
                for (int j = 0; j < 7; j++)
                {
                    if ((lcd[t1, tt] & repT >> (j)) > 0)
                    {
                        xcnt = xcnt + 1;
                    }
                    else
                    {
                        if (xcnt > 0)
                        {

                            pG.FillRectangle(Brushes.Black, new RectangleF(px + adjustX, pY, ww[0] * xcnt, pHeight));


                            // The clear bit that ended the run is one white module, so ww[2] is
                            // added after the run width.
                            px = px + ww[0] * xcnt + ww[2];
                            xcnt = 0;

                        }
                        else
                        {
                            px = px + ww[2]; ;
                        }

                    }
                }
                if (xcnt > 0)
                {

                    pG.FillRectangle(Brushes.Black, new RectangleF(px + adjustX, pY, ww[0] * xcnt, pHeight));

                    px = px + ww[0] * xcnt;
                    xcnt = 0;
                }


            }


            float px2 = px * dpol;

            if (pTw && !pKintou)
            {
                // Step between the six left digits: the data span less one font size, divided into
                // 5 gaps.
                float hh = (px2 - beffor - cm.PointTo(pG, pFont.SizeInPoints)) / 5;
                for (int i = 1; i < 7; i++)
                {
                    pG.DrawString(st.Substring(i, 1), pFont, Brushes.Black, beffor + adjustX + (i - 1) * hh + cm.CmTo(pG, 0.1f), pY + pHeight + cm.CmTo(pG, 0.01f));
                }
            }

            //中端
            for (int i = 0; i < 5; i++)
            {
                int ii = 0;
                if (i % 2 != 0)
                {

                    pG.FillRectangle(Brushes.Black, new RectangleF(px + adjustX, pY, ww[ii], pHeight + H2cmKisuu));
                }
                // In the centre guard the odd modules are black and advance ww[0]; the even ones
                // advance the white width.
                if (i % 2 != 0)
                { px = px + ww[ii]; }
                else { px = px + ww[2]; }


            }

            // Start of the right data, the base for the right-hand digits.
            beffor = px * dpol;

            //右・データ
            for (int i = 0; i < strR.Length; i++)
            {

                tt = int.Parse(strR.Substring(i, 1));

                int repT = 0x40;
                int xcnt = 0;
                for (int j = 0; j < 7; j++)
                {
                    if ((rcd[tt] & repT >> (j)) > 0)
                    {
                        xcnt = xcnt + 1;
                    }
                    else
                    {
                        if (xcnt > 0)
                        {

                            pG.FillRectangle(Brushes.Black, new RectangleF(px + adjustX, pY, ww[0] * xcnt, pHeight));

                            px = px + ww[0] * xcnt + ww[2];
                            xcnt = 0;

                        }
                        else
                        {
                            px = px + ww[2]; ;
                        }

                    }
                }
                if (xcnt > 0)
                {

                    pG.FillRectangle(Brushes.Black, new RectangleF(px + adjustX, pY, ww[0] * xcnt, pHeight));
                    px = px + ww[0] * xcnt;
                    xcnt = 0;
                }


            }
            px2 = px * dpol;


            if (pTw && !pKintou)
            {
                float hh = (px2 - beffor - cm.PointTo(pG, pFont.SizeInPoints)) / 5;
                for (int i = 7; i < 13; i++)
                {
                    // Right digits are offset from the start of the right data, in steps of hh.
                    pG.DrawString(st.Substring(i, 1), pFont, Brushes.Black, beffor + adjustX + (i - 7) * hh + cm.CmTo(pG, 0.1f), pY + pHeight + cm.CmTo(pG, 0.01f));
                }
            }


            //終端
            for (int i = 0; i < 3; i++)
            {
                int ii = 0;
                if (i % 2 == 0)
                {
                    pG.FillRectangle(Brushes.Black, new RectangleF(px + adjustX, pY, ww[ii], pHeight + H2cmKisuu));

                }

                if (i % 2 == 0)
                { px = px + ww[ii]; }
                else { px = px + ww[2]; }

            }

            // With pKintou set, the 13 digits are spread over the drawn width px - pX, less one
            // font size and 0.1 cm, across 12 gaps.
            if (pTw && pKintou)
            {
                float hh = (px - pX - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (st.Length - 1);


                for (int i = 0; i < st.Length; i++)
                {

                    pG.DrawString(st.Substring(i, 1), pFont, Brushes.Black, pX + i * hh + cm.CmTo(pG, 0.05f), pY + pHeight + cm.CmTo(pG, 0.01f));
                }
            }

            Util.DrawRedText(pG, pX, pY + pHeight - cm.PointTo(pG, 14));


            pG.Transform = m1;
            if (pImgFilePath != null)
            {

                // Crops the oversized canvas to the used width, px + adjustX, at full height
                // before it is saved.
                Rectangle cr = new Rectangle(0, 0, (int)(px + adjustX), bmp2.Height);
                Bitmap bmp3 = bmp2.Clone(cr, bmp2.PixelFormat);
                Util.SaveRotateImage(pAngle, bmp3, pImgFilePath, _imgFormat);

                // The canvas, the full bitmap and the crop are all released; pG again points at
                // the caller's Graphics.
                pG.Dispose();
                bmp2.Dispose();
                bmp3.Dispose();
                pG = g;
            }





        }
        /// <summary>
        /// Uses the instance-level image path, if any.
        /// </summary>
        public void DrawDirect(string code, float x, float y, float width, float height)
        {
            DrawDirect(code, x, y, width, height, null);
        }
        /// <summary>
        /// Fits the barcode into the given width. In direct mode the coordinates are converted to
        /// pixels first, and the worker derives the module width.
        /// </summary>
        public void DrawDirect(string code, float x, float y, float width, float height, string imgFilePath)
        {
            Common cbk = null;

            // The caller's page unit is only recorded in direct mode; image mode never changes it.
            GraphicsUnit unitbk = GraphicsUnit.Pixel;
            pImgFilePath = _imgFilePath;
            if (imgFilePath != null) { pImgFilePath = imgFilePath; }

            if (pImgFilePath != null)
            {
                cbk = cm.Clone();
                if (cm.dpi == 0) { cm.dpi = 600; }
                pX = 0;
                pY = 0;
                pHeight = height;
                pWidth = width;
                

            }
            else
            {
                // Positions and sizes are converted to pixels using pG's current unit. PageUnit is
                // then set to Pixel for drawing and restored after the worker returns.
                unitbk = pG.PageUnit;
                pX = cm.ToPixel(pG, x);
                pY = cm.ToPixel(pG, y);
                pHeight = cm.ToPixel(pG, height);
                pWidth = cm.ToPixel(pG, width);
                pG.PageUnit = GraphicsUnit.Pixel;


            }

            pCode = code;
            // Starting value only; the worker replaces it with the fitted width after its
            // measuring pass.
            pMinLineWidth = 1;


            // An empty code draws nothing. In direct mode the page unit is restored before
            // returning.
            if (pCode == "")
            {
                if (pImgFilePath == null) { pG.PageUnit = unitbk; }
                return;
            }

            pDrawDirect();

            if (pImgFilePath != null)
            {
                cm = cbk;

            }
            else
            {
                pG.PageUnit = unitbk;
            }

        }
        /// <summary>
        /// Runs two passes over the same encoding. Pass 0 draws nothing and counts modules at unit
        /// width; pass 1 draws with the module width fitted to pWidth. In image mode the canvas is
        /// rebuilt between the passes to the final width.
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

            string st = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);

            // In image mode with pKintou clear, everything is shifted right by the text margin in
            // pixels.
            float adjust = 0;
            if (pImgFilePath != null && !pKintou)
            {
                adjust = cm.CmTo(GraphicsUnit.Pixel, TEXTMARGIN_X);
            }

            System.Drawing.Bitmap bmp = null;
            System.Drawing.Graphics g = null;

            //==================== check
            //==================================
            if (!cm.IsNumeric(st))
            {
                throw new errJAN13BadChar();
            }
            CheckDigit cd = new CheckDigit();
            if (st.Length == 13)
            {
                if (st.Substring(12, 1) != cd.Modulus10W3(st.Substring(0, 12)))
                {
                    throw new errJAN13CheckDigit();
                }
            }
            else if (st.Length == 12)
            {
                st = st + cd.Modulus10W3(st.Substring(0, 12));
            }
            else
            {
                throw new errJAN13BadLen();
            }
            //==================================
            if (pImgFilePath != null)
            {
                g = pG;
                // The first canvas is sized from the requested width and height in _unit.
                // GetCanvasAndGraphics can rewrite both through ref.
                pG = cm.GetCanvasAndGraphics(ref pWidth, ref pHeight, _unit, cm.dpi, pTw, pFont, _imgFormat, ref bmp);

            }




            Matrix m1 = pG.Transform;
            // Without a rotation no transform is set, so _scale only applies when pAngle is
            // non-zero.
            if (pAngle != 0 && pImgFilePath == null)
            {
                Matrix m2 = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
                pG.Transform = m2;
                m2.Dispose();
                pG.ScaleTransform(_scale, _scale);
            }



            int nIMG = int.Parse(st.Substring(0, 1));
            string strL = st.Substring(1, 6);
            string strR = st.Substring(7, 6);


            // Same widths as DrawDelicate, except that pJustWidth skips the 3x rule for odd
            // minimum widths.
            float ww1 = (pMinLineWidth) + KuroBarChousei; //棒太さ
            float ww2 = (pMinLineWidth ) * 2.5f + KuroBarChousei;
            float ww3 = (pMinLineWidth ) + ShiroBarChousei;
            float ww4 = (pMinLineWidth ) * 2.5f + ShiroBarChousei;
            if (!pJustWidth)
            {
                if (pMinLineWidth % 2 != 0)
                {
                    ww2 = (pMinLineWidth ) * 3 + KuroBarChousei;
                    ww4 = (pMinLineWidth ) * 3 + ShiroBarChousei;
                }
            }
            
            float[] ww = { ww1, ww2, ww3, ww4 };

            int[] lp = { 0, 11, 13, 14, 19, 25, 28, 21, 22, 26};
            int[,] lcd = { { 0x0D, 0x19, 0x13, 0x3D, 0x23, 0x31, 0x2F, 0x3B, 0x37, 0x0B },
                                { 0x27, 0x33, 0x1B, 0x21, 0x1D, 0x39, 0x05, 0x11, 0x09, 0x17 } };
            int[] rcd = { 0x72, 0x66, 0x6C, 0x42, 0x5C, 0x4E, 0x50, 0x44, 0x48, 0x74 };

            float H2cmKisuu;

            if (!pKintou)
            {
                H2cmKisuu = cm.CmTo(pG, 0.22f);
            }
            else
            {
                H2cmKisuu = 0;
            }

            float dpol = 1;

            //============================
            //count of dots


            for (int r = 0; r < 2; r++)
            {

                // Pass 0 uses unit widths without adjustments. px ends at 95, cnt counts black
                // modules and cntG white ones, so cnt + cntG = 95.
                if (r == 0)
                {

                    ww1 = (1);
                    ww3 = (1);
                    ww2 = 2.5f;
                    ww4 = 2.5f;
                    if (!pJustWidth)
                    {
                        if (pMinLineWidth % 2 != 0)
                        {
                            ww2 = (3);
                            ww4 = (3);
                        }
                    }

                }
                else
                {
                    // Pass 1 rebuilds the widths from the fitted pMinLineWidth plus the black and
                    // white adjustments.
                    ww1 = (pMinLineWidth ) + KuroBarChousei;
                    ww2 = (pMinLineWidth ) * 2.5f + KuroBarChousei;
                    ww3 = (pMinLineWidth ) + ShiroBarChousei;
                    ww4 = (pMinLineWidth ) * 2.5f + ShiroBarChousei;
                    if (!pJustWidth)
                    {
                        if (pMinLineWidth % 2 != 0)
                        {
                            ww2 = (pMinLineWidth ) * 3 + KuroBarChousei;
                            ww4 = (pMinLineWidth ) * 3 + ShiroBarChousei;
                        }
                    }


                }


                ww[0] = ww1;
                ww[1] = ww2;
                ww[2] = ww3;
                ww[3] = ww4;


                // px and the counters restart on each pass. px is relative to the barcode, and
                // drawing adds pX and adjust.
                float px = 0;
                int cnt = 0;
                int cntG = 0;

                int t1;
                int tt;

                // The leading digit is drawn only on the drawing pass, one margin left of the
                // bars.
                if (r > 0 && pTw && !pKintou)
                {
                    pG.DrawString(nIMG.ToString(), pFont, Brushes.Black, pX + px * dpol + adjust - cm.CmTo(pG, TEXTMARGIN_X), pY + pHeight + cm.CmTo(pG, 0.01f));
                }

                //始端
                for (int i = 0; i < 3; i++)
                {

                    int ii = 0;
                    int ii2 = 2;
                    if (i % 2 == 0)
                    {
                        if (r > 0)
                        {
                            // Only pass 1 fills; pass 0 just advances and counts.
                            pG.FillRectangle(Brushes.Black, new RectangleF(pX + px + adjust, pY, ww[ii], pHeight + H2cmKisuu));
                        }
                        px = px + ww[ii]; cnt = cnt + 1;

                    }
                    else
                    {
                        px = px + ww[ii2]; cntG = cntG + 1;

                    }

                }

                float beffor = px * dpol;
                //左・データ

                int rep = 32;
                for (int i = 0; i < strL.Length; i++)
                {
                    
                    t1 = 0;
                    if ((lp[nIMG] & rep >> (i)) > 0)
                    {
                        t1 = 1;
                    }

                    tt = int.Parse(strL.Substring(i, 1));

                    int repT = 0x40;
                    int xcnt = 0;
                    for (int j = 0; j < 7; j++)
                    {
                        if ((lcd[t1, tt] & repT >> (j)) > 0)
                        {
                            xcnt = xcnt + 1;
                        }
                        else
                        {
                            if (xcnt > 0)
                            {
                                if (r > 0)
                                {
                                    pG.FillRectangle(Brushes.Black, new RectangleF(pX + px + adjust, pY, ww[0] * xcnt, pHeight));
                                }

                                px = px + ww[0] * xcnt + ww[2]; ;

                                // The run adds xcnt black modules, and the clear bit that ended it
                                // adds one white module.
                                cnt = cnt + xcnt;
                                xcnt = 0;
                                cntG = cntG + 1;


                            }
                            else
                            {
                                px = px + ww[2]; cntG = cntG + 1;
                            }



                        }
                    }
                    if (xcnt > 0)
                    {
                        if (r > 0)
                        {
                            pG.FillRectangle(Brushes.Black, new RectangleF(pX + px + adjust, pY, ww[0] * xcnt, pHeight));

                        }
                        px = px + ww[0] * xcnt;
                        cnt = cnt + xcnt;
                        xcnt = 0;
                    }


                }

                // x where the left data ends; together with beffor it sets the spacing of the left
                // digits.
                float nawating = px * dpol;

                if (r > 0 && pTw && !pKintou)
                {
                    beffor = beffor * dpol;
                    nawating = nawating * dpol;
                    // Six left digits over the data span less one font size, with 5 gaps.
                    float hh = (nawating - beffor - cm.PointTo(pG, pFont.SizeInPoints)) / 5;
                    for (int i = 1; i < 7; i++)
                    {
                        pG.DrawString(st.Substring(i, 1), pFont, Brushes.Black, pX * dpol + adjust + beffor + (i - 1) * hh + cm.CmTo(pG, 0.1f), pY + pHeight + cm.CmTo(pG, 0.01f));

                    }
                }

                //中端
                for (int i = 0; i < 5; i++)
                {
                    int ii = 0;
                    int ii2 = 2;
                    if (i % 2 != 0)
                    {
                        if (r > 0)
                        {
                            pG.FillRectangle(Brushes.Black, new RectangleF(pX + px + adjust, pY, ww[ii], pHeight + H2cmKisuu));
                        }
                        px = px + ww[ii]; cnt = cnt + 1;

                    }
                    else
                    {
                        px = px + ww[ii2]; cntG = cntG + 1;

                    }

                }
                beffor = px * dpol;

                //右・データ
                for (int i = 0; i < strR.Length; i++)
                {
                    tt = int.Parse(strR.Substring(i, 1));

                    int repT = 0x40;
                    int xcnt = 0;
                    for (int j = 0; j < 7; j++)
                    {
                        if ((rcd[tt] & repT >> (j)) > 0)
                        {

                            xcnt = xcnt + 1;
                        }
                        else
                        {

                            if (xcnt > 0)
                            {
                                if (r > 0)
                                {
                                    pG.FillRectangle(Brushes.Black, new RectangleF(pX + px + adjust, pY, ww[0] * xcnt, pHeight));
                                }

                                px = px + ww[0] * xcnt + ww[2];
                                cnt = cnt + xcnt;
                                xcnt = 0;
                                cntG = cntG + 1;
                            }
                            else
                            {
                                px = px + ww[2]; cntG = cntG + 1;
                            }

                        }
                    }
                    if (xcnt > 0)
                    {
                        if (r > 0)
                        {
                            pG.FillRectangle(Brushes.Black, new RectangleF(pX + px + adjust, pY, ww[0] * xcnt, pHeight));
                        }
                        px = px + ww[0] * xcnt;
                        cnt = cnt + xcnt;
                        xcnt = 0;
                    }


                }
                nawating = px * dpol;

                if (r > 0 && pTw && !pKintou)
                {

                    beffor = beffor * dpol;
                    nawating = nawating * dpol;
                    // The right-hand step also subtracts 0.1 cm, unlike the left-hand one.
                    float hh = (nawating - beffor - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / 5;
                    for (int i = 7; i < 13; i++)
                    {
                        pG.DrawString(st.Substring(i, 1), pFont, Brushes.Black, pX * dpol + adjust + beffor + (i - 7) * hh + cm.CmTo(pG, 0.1f), pY + pHeight + cm.CmTo(pG, 0.01f));

                    }
                }



                //終端
                for (int i = 0; i < 3; i++)
                {
                    int ii = 0;
                    int ii2 = 2;
                    if (i % 2 == 0)
                    {
                        if (r > 0)
                        {
                            pG.FillRectangle(Brushes.Black, new RectangleF(pX + px + adjust, pY, ww[ii], pHeight + H2cmKisuu));
                        }
                        px = px + ww[ii]; cnt = cnt + 1;

                    }
                    else
                    {
                        px = px + ww[ii2]; cntG = cntG + 1;

                    }

                }

                if (r > 0)
                {

                    if (pTw && pKintou)
                    {
                        // With pKintou set, the 13 digits share the drawn width px less one font
                        // size and 0.1 cm, across 12 gaps.
                        float hh = (px * dpol - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (st.Length - 1);
                        for (int i = 0; i < st.Length; i++)
                        {
                            pG.DrawString(st.Substring(i, 1), pFont, Brushes.Black, pX + i * hh + cm.CmTo(pG, 0.05f), pY + pHeight + cm.CmTo(pG, 0.01f));
                        }
                    }

                }
                else if (r == 0)
                {
                    if (!pJustWidth)
                    {
                        // Module width fitted to the request: (pWidth - cnt*Kuro - cntG*Shiro) /
                        // 95. With pWidth 400 and no adjustments, 400 / 95 = 4.21 truncates to 4,
                        // giving 380 pixels; with pJustWidth, 4.21 is kept and the bars fill 400.
                        pMinLineWidth = (int)((pWidth - (cnt) * KuroBarChousei - ((cntG)) * ShiroBarChousei) / px);
                    }
                    else
                    {
                        pMinLineWidth = (pWidth - (cnt) * KuroBarChousei - ((cntG)) * ShiroBarChousei) / px;

                    }

                    // Truncation to 0, as with a width under 95 and no adjustments, is raised to
                    // 1, so the barcode can come out wider than requested.
                    if (pMinLineWidth == 0) { pMinLineWidth = 1; }

                    if (pImgFilePath != null)
                    {
                        // The first canvas was sized from the requested width. It is replaced by
                        // one sized to the width pass 1 will draw, plus the text shift.
                        pG.Dispose();
                        bmp.Dispose();
                        // The final width from the pass-0 counts: with module width 4 and no
                        // adjustments this is 95 * 4 = 380.
                        pWidth = px * pMinLineWidth + cnt * KuroBarChousei + cntG * ShiroBarChousei;
                        pG = cm.GetCanvasAndGraphics(pWidth + adjust, pHeight, GraphicsUnit.Pixel, cm.dpi, pTw, pFont, _imgFormat, ref bmp);

                    }
                }

            }
            // Called once, after the drawing pass, in both modes.
            Util.DrawRedText(pG, pX, pY + pHeight - cm.PointTo(pG, 14));
            pG.Transform = m1;
            if (pImgFilePath != null)
            {

                // Rotation by pAngle is applied only when saving. The caller's Graphics then
                // returns to pG.
                Util.SaveRotateImage(pAngle, bmp, pImgFilePath, _imgFormat);
                pG.Dispose();
                bmp.Dispose();
                pG = g;
            }
        }

        /// <summary>
        /// Converts position and size from pG's unit to millimetres (cm * 10). The SVG writes y
        /// values in mm and x values in px at 96 per inch.
        /// </summary>
        public void WriteSVG(string code, float x, float y, float width, float height, string filePath)
        {
            pX = cm.ToCm(pG, x) * 10;
            pY = cm.ToCm(pG, y) * 10;
            pCode = code;
            pWidth = cm.ToCm(pG, width) * 10;
            pHeight = cm.ToCm(pG, height) * 10;
            pMinLineWidth = 2;

            pFilePath = filePath;

            // An empty code returns before any file is created.
            if (pCode == "")
            {
                return;
            }

            pWriteSVG();

        }
        /// <summary>
        /// Writes every black module as 1-pixel-wide vertical SVG lines, one per whole pixel of
        /// module width. A first pass measures the width in modules to choose that module width.
        /// </summary>
        private void pWriteSVG()
        {
            float fontSize = pFont.Size;
            bool fontBold = pFont.Bold;
            bool fontItalic = pFont.Italic;
            bool fontUnderline = pFont.Underline;
            bool fontStrikeout = pFont.Strikeout;
            // The family name is taken for language id 1033 (English, US).
            string strFontName = pFont.FontFamily.GetName(1033/*英(米)*/);



            // Any path not ending in ".svg" or ".svgz", compared without case, gets ".svg"
            // appended.
            if (pFilePath.Substring(pFilePath.Length - 5).ToLower() != ".svgz" && pFilePath.Substring(pFilePath.Length - 4).ToLower() != ".svg")
            {
                pFilePath += ".svg";
            }
            // Creates or overwrites the file, written as UTF-8 with indentation.
            XmlTextWriter xw = new XmlTextWriter(pFilePath, Encoding.UTF8);

            //書式の指定
            xw.Formatting = Formatting.Indented;

            //タグ
            xw.WriteStartDocument();
            // The root svg element carries the SVG and xlink namespace declarations; all later
            // elements are its children.
            xw.WriteStartElement("svg");
            xw.WriteAttributeString("xmlns", @"http://www.w3.org/2000/svg");
            xw.WriteAttributeString("xmlns:xlink", @"http://www.w3.org/1999/xlink");


            //CheckDigit
            if (!cm.IsNumeric(pCode))
            {
                throw new errJAN13BadChar();
            }
            // Unlike the bitmap paths, pCode is checked exactly as given, without
            // GetParaBarcodeOffice. The length and check-digit rules are otherwise the same.
            CheckDigit cd = new CheckDigit();
            string bcdData;
            if (pCode.Length == 13)
            {
                if (pCode.Substring(12, 1) != cd.Modulus10W3(pCode.Substring(0, 12)))
                {
                    throw new errJAN13CheckDigit();
                }
                else
                {
                    bcdData = pCode;
                }
            }
            else if (pCode.Length == 12)
            {
                bcdData = pCode + cd.Modulus10W3(pCode.Substring(0, 12));
            }
            else
            {
                throw new errJAN13BadLen();
            }


            //getBarline_and_Field

            int nIMG = int.Parse(bcdData.Substring(0, 1));
            string strL = bcdData.Substring(1, 6);
            string strR = bcdData.Substring(7, 6);

            // Only ww[0] sets line positions here. The wide value is 2.5x the minimum, or 3x for
            // an odd minimum.
            float ww1 = pMinLineWidth;
            float ww2 = (pMinLineWidth ) * 2.5f;
            if (pMinLineWidth % 2 != 0)
            {
                ww2 = (pMinLineWidth ) * 3;
            }
            float[] ww = { ww1, ww2 };

            float px = pX;
            int[] lp = { 0, 11, 13, 14, 19, 25, 28, 21, 22, 26};
            int[,] lcd = { { 0x0D, 0x19, 0x13, 0x3D, 0x23, 0x31, 0x2F, 0x3B, 0x37, 0x0B },
                                { 0x27, 0x33, 0x1B, 0x21, 0x1D, 0x39, 0x05, 0x11, 0x09, 0x17 } };
            int[] rcd = { 0x72, 0x66, 0x6C, 0x42, 0x5C, 0x4E, 0x50, 0x44, 0x48, 0x74 };

            int t1;
            int tt;

            // Guard lines end 1.5 mm lower than data lines unless pKintou is set.
            float H2cmKisuu;
            if (pKintou == false)
            {
                H2cmKisuu = 1.5f;
            }
            else
            {
                H2cmKisuu = 0;
            }

            // Text baseline below the bars. For a 9 pt font: 0.04 + 9/72*25.4 - 9*0.064 = 0.04 +
            // 3.175 - 0.576 = 2.639 mm under pY + pHeight.
            float text2Y = pY + pHeight + 0.04f + fontSize / 72f * 25.4f - fontSize * 0.032f * 2;//お尻がフォント毎に違うのー

            for (int r = 0; r < 2; r++)
            {
                // Pass 0 measures at module width 1. Pass 1 keeps the width computed at the end of
                // pass 0.
                if (r == 0)
                {
                    pMinLineWidth = 1;
                }


                ww1 = pMinLineWidth;
                ww2 = (pMinLineWidth ) * 2.5f;
                if (pMinLineWidth % 2 != 0)
                {
                    ww2 = (pMinLineWidth ) * 3;
                }
                ww[0] = ww1;
                ww[1] = ww2;
                // px counts pixels from the barcode's left edge. Every x written is pX converted
                // from mm to px at 96 per inch, plus px.
                px = 0;


                //バーコード数字
                if (r > 0 && pTw && !pKintou)
                {

                    xw.WriteStartElement("text");
                    xw.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(text2Y) + "mm");
                    // The leading digit is placed 11.34 px left of the bars.
                    xw.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString((pX / 25.4) * 96d + px - 11.34f) + "px");


                    xw.WriteAttributeString(PmSvgAttr.FontName.Name, strFontName);
                    xw.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(fontSize) + "pt");
                    // Non-bold text gets one colour attribute; bold text gets the other colour
                    // attribute plus a weight of 70. Italic, strikeout and underline add their
                    // attributes, with strikeout and underline combined into one value when both
                    // are set.
                    if (fontBold == false)
                    {
                        xw.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
                    }
                    else
                    {
                        xw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
                        xw.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
                    }
                    if (fontItalic == true)
                    {
                        xw.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
                    }
                    if (pFont.Strikeout == true)
                    {
                        if (pFont.Underline == true)
                        {
                            xw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
                        }
                        else
                        {
                            xw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
                        }
                    }
                    else if (pFont.Underline == true)
                    {
                        xw.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
                    }
                    xw.WriteString(nIMG.ToString());
                    xw.WriteEndElement();
                }

                //始端
                for (int i = 0; i < 3; i++)
                {
                    int ii = 0;
                    if (r > 0 && i % 2 == 0)
                    {

                        // One line per whole pixel of module width: with ww[0] = 2, a = 0 and 1
                        // give lines at px and px + 1.
                        for (int a = 0; a < ww[ii]; a++)
                        {
                            xw.WriteStartElement("line");
                            xw.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString((pX / 25.4) * 96d + px + a) + "px");
                            xw.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
                            xw.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString((pX / 25.4) * 96d + px + a) + "px");
                            xw.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight + H2cmKisuu) + "mm");
                            xw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
                            xw.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
                            xw.WriteEndElement();
                        }
                    }
                    px = px + ww[ii];
                }

                //左・データ
                int rep = 32;
                for (int i = 0; i < strL.Length; i++)
                {
                    // Each left digit's text starts at the x where that digit's modules begin.
                    if (r > 0 && pTw && !pKintou)
                    {
                        xw.WriteStartElement("text");
                        xw.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(text2Y) + "mm");
                        xw.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString((pX / 25.4) * 96d + px) + "px");
                        xw.WriteAttributeString(PmSvgAttr.FontName.Name, strFontName);
                        xw.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(fontSize) + "pt");
                        if (fontBold == false)
                        {
                            xw.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
                        }
                        else
                        {
                            xw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
                            xw.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
                        }
                        if (fontItalic == true)
                        {
                            xw.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
                        }
                        if (pFont.Strikeout == true)
                        {
                            if (pFont.Underline == true)
                            {
                                xw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
                            }
                            else
                            {
                                xw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
                            }
                        }
                        else if (pFont.Underline == true)
                        {
                            xw.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
                        }
                        xw.WriteString(bcdData.Substring(i + 1, 1));
                        xw.WriteEndElement();
                    }

                    t1 = 0;
                    // Same precedence as in the bitmap paths: this is lp[nIMG] & (32 >> i).
                    if ((lp[nIMG] & rep >> (i)) > 0)
                    {
                        t1 = 1;
                    }

                    tt = int.Parse(strL.Substring(i, 1));

                    int repT = 0x40;
                    for (int j = 0; j < 7; j++)
                    {
                        // Every module advances ww[0] whatever its colour. Set bits only add
                        // lines, and only on pass 1.
                        if (r > 0 && (lcd[t1, tt] & repT >> (j)) > 0)
                        {


                            for (int a = 0; a < ww[0]; a++)
                            {
                                xw.WriteStartElement("line");
                                xw.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString((pX / 25.4) * 96d + px + a) + "px");
                                xw.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
                                xw.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString((pX / 25.4) * 96d + px + a) + "px");
                                xw.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight) + "mm");
                                xw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
                                xw.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
                                xw.WriteEndElement();
                            }

                        }
                        px = px + ww[0];
                    }
                }

                //中端
                for (int i = 0; i < 5; i++)
                {
                    int ii = 0;
                    if (r > 0 && i % 2 != 0)
                    {
                        for (int a = 0; a < ww[ii]; a++)
                        {
                            xw.WriteStartElement("line");
                            xw.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString((pX / 25.4) * 96d + px + a) + "px");
                            xw.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
                            xw.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString((pX / 25.4) * 96d + px + a) + "px");
                            xw.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight + H2cmKisuu) + "mm");
                            xw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
                            xw.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
                            xw.WriteEndElement();
                        }

                    }
                    // Each centre-guard module advances ww[0]; lines are written only for the odd
                    // modules.
                    px = px + ww[ii];
                }

                //右・データ
                for (int i = 0; i < strR.Length; i++)
                {
                    if (r > 0 && pTw && !pKintou)
                    {
                        xw.WriteStartElement("text");
                        xw.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(text2Y) + "mm");
                        xw.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString((pX / 25.4) * 96d + px) + "px");
                        xw.WriteAttributeString(PmSvgAttr.FontName.Name, strFontName);
                        xw.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(fontSize) + "pt");
                        if (fontBold == false)
                        {
                            xw.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
                        }
                        else
                        {
                            xw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
                            xw.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
                        }
                        if (fontItalic == true)
                        {
                            xw.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
                        }
                        if (pFont.Strikeout == true)
                        {
                            if (pFont.Underline == true)
                            {
                                xw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
                            }
                            else
                            {
                                xw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
                            }
                        }
                        else if (pFont.Underline == true)
                        {
                            xw.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
                        }
                        // Right-hand digits are taken from positions 7 to 12 of bcdData.
                        xw.WriteString(bcdData.Substring(i + 7, 1));
                        xw.WriteEndElement();
                    }

                    tt = int.Parse(strR.Substring(i, 1));

                    int repT = 0x40;
                    for (int j = 0; j < 7; j++)
                    {
                        if (r > 0 && (rcd[tt] & repT >> (j)) > 0)
                        {


                            for (int a = 0; a < ww[0]; a++)
                            {
                                xw.WriteStartElement("line");
                                xw.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString((pX / 25.4) * 96d + px + a) + "px");
                                xw.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
                                xw.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString((pX / 25.4) * 96d + px + a) + "px");
                                xw.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight) + "mm");
                                xw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
                                xw.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
                                xw.WriteEndElement();
                            }

                        }
                        px = px + ww[0];
                    }
                }

                //終端
                for (int i = 0; i < 3; i++)
                {
                    int ii = 0;
                    if (r > 0 && i % 2 == 0)
                    {

                        for (int a = 0; a < ww[ii]; a++)
                        {
                            xw.WriteStartElement("line");
                            xw.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString((pX / 25.4) * 96d + px + a) + "px");
                            xw.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
                            xw.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString((pX / 25.4) * 96d + px + a) + "px");
                            xw.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight + H2cmKisuu) + "mm");
                            xw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
                            xw.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
                            xw.WriteEndElement();
                        }
                    }
                    px = px + ww[ii];
                }


                //last text
                if (r > 0 && pTw && pKintou)
                {
                    // With pKintou set, the 13 digits share the width px, less the font size in px
                    // (fontSize/72*96) and 3.78 px, across 12 gaps.
                    float hh = (float)((px - fontSize / 72f * 96f - 3.78f) / (bcdData.Length - 1));

                    for (int i = 0; i < bcdData.Length; i++)
                    {
                        xw.WriteStartElement("text");
                        xw.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(text2Y) + "mm");
                        xw.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString((pX / 25.4) * 96d + i * hh + 1.89f) + "px");
                        xw.WriteAttributeString(PmSvgAttr.FontName.Name, strFontName);
                        xw.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(fontSize) + "pt");
                        if (fontBold == false)
                        {
                            xw.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
                        }
                        else
                        {
                            xw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
                            xw.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
                        }
                        if (fontItalic == true)
                        {
                            xw.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
                        }
                        if (pFont.Strikeout == true)
                        {
                            if (pFont.Underline == true)
                            {
                                xw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
                            }
                            else
                            {
                                xw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
                            }
                        }
                        else if (pFont.Underline == true)
                        {
                            xw.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
                        }

                        xw.WriteString(bcdData.Substring(i, 1));

                        xw.WriteEndElement();
                    }
                }

                if (r ==0)
                {
                    // Module width is the requested width in px at 96 per inch over the measured
                    // 95 modules, truncated. For example, 60 mm gives 226.8 px, and 226.8 / 95 =
                    // 2.39 truncates to 2.
                    pMinLineWidth = (int)((pWidth / 25.4) * 96d / (px));
                    // A result truncated to 0 is raised to 1, so very narrow requests produce a
                    // wider barcode.
                    if (pMinLineWidth == 0) { pMinLineWidth = 1; }

                }
            }
            // When cm.Seihin is false, a red "SAMPLE" text element is added near the origin.
            if (cm.Seihin == false)
            {

                    xw.WriteStartElement("text");
                    xw.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(pY + 5)+ "px");
                    xw.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX) + "px");
                    xw.WriteAttributeString(PmSvgAttr.FontName.Name, "Times New Roman");
                    xw.WriteAttributeString(PmSvgAttr.FontSize.Name, "9pt");
                    xw.WriteAttributeString(PmSvgAttr.PaintColor.Name, "RED");

                    xw.WriteString("SAMPLE");

                    xw.WriteEndElement();
                

            }


            // Closes the svg element and the document, then flushes and closes the file.
            xw.WriteEndElement();
            xw.WriteEndDocument();

            //ファイルを閉じる
            xw.Flush();
            xw.Close();

        }




    }

}
