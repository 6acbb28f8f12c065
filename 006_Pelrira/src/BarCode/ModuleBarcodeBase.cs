using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Pelrira.BarCode
{
    /// <summary>
    /// What the screen encoders Code128 and GS1_DataBar_Limited have in common: the settings of
    /// IBarCode, the Draw / DrawDelicate / DrawDirect calls, the licence checks, the image-file
    /// canvas and the rotation. A subclass encodes the code into its TSymbol and draws its bars
    /// and text.
    /// </summary>
    internal abstract class ModuleBarcodeBase<TSymbol> : IBarCode
    {
        /// <summary>Drawing modes; from DIRECT on (a subclass may add more) positions are in device pixels.</summary>
        protected const int FIT = 0, DELICATE = 1, DIRECT = 2;
        protected Graphics pG;
        protected float pX;
        protected float pY;
        protected float pWidth;
        protected float pHeight;
        private float pAngle;
        protected Common cm;
        protected float pKuroBarChousei;
        protected float pShiroBarChousei;
        private string _imgFilePath;
        private GraphicsUnit _unit;
        private string pImgFilePath;
        protected Font pFont = new Font("Arial", 9f);
        protected float pMinLineWidth = 2f;
        private string pCode = "";
        protected bool pTw = true;
        protected bool pKintou;
        private float _scale = 1f;
        private ImageFormat _imgFormat = ImageFormat.Png;

        protected ModuleBarcodeBase(Graphics g)
        {
            pG = g;
            cm = new Common();
            _imgFilePath = null;
            _unit = GraphicsUnit.Pixel;
        }

        protected ModuleBarcodeBase(string imgFilePath, ImageFormat imgFormat)
        {
            cm = new Common();
            cm.dpi = 600f;
            _imgFilePath = imgFilePath;
            _imgFormat = imgFormat;
            _unit = GraphicsUnit.Pixel;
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

        internal float DrawScale
        {
            get { return _scale; }
            set { _scale = value; }
        }

        public float KuroBarChousei
        {
            get { return pKuroBarChousei; }
            set { pKuroBarChousei = value; }
        }

        public float ShiroBarChousei
        {
            get { return pShiroBarChousei; }
            set { pShiroBarChousei = value; }
        }

        public GraphicsUnit ImgDrawUnit
        {
            get { return _unit; }
            set { _unit = value; }
        }

        public float ImgDpi
        {
            get { return cm.dpi; }
            set { cm.dpi = value; }
        }

        /// <summary>The symbol of the code (after the office parameters are taken off), before any canvas is made.</summary>
        protected abstract TSymbol Prepare(string code, int mode);

        /// <summary>Width in pixels of the image canvas at DELICATE, from the module width.</summary>
        protected abstract float DelicateWidth(TSymbol symbol);

        /// <summary>Draws the bars, the text and the red text at pX, pY on pG.</summary>
        protected abstract void DrawSymbol(TSymbol symbol, int mode);

        public void Draw(string code, float x, float y, float width, float height)
        {
            Draw(code, x, y, width, height, null);
        }

        public void Draw(string code, float x, float y, float width, float height, string imgFilePath)
        {
            pX = x;
            pY = y;
            pWidth = width;
            pHeight = height;
            Run(code, FIT, imgFilePath);
        }

        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
        {
            DrawDelicate(code, x, y, minLineWidth, height, null);
        }

        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height, string imgFilePath)
        {
            pX = x;
            pY = y;
            pMinLineWidth = minLineWidth;
            pHeight = height;
            Run(code, DELICATE, imgFilePath);
        }

        public void DrawDirect(string code, float x, float y, float width, float height)
        {
            DrawDirect(code, x, y, width, height, null);
        }

        /// <summary>
        /// Positions and sizes are converted to pixels and the page unit is Pixel while drawing;
        /// the caller's unit is restored. An empty code draws nothing.
        /// </summary>
        public void DrawDirect(string code, float x, float y, float width, float height, string imgFilePath)
        {
            pX = x;
            pY = y;
            pWidth = width;
            pHeight = height;
            Run(code, DIRECT, imgFilePath);
        }

        protected void Run(string code, int mode, string imgFilePath)
        {
            pCode = code;
            if (string.IsNullOrEmpty(pCode))
            {
                return;
            }
            pImgFilePath = imgFilePath ?? _imgFilePath;
            Common savedCommon = null;
            GraphicsUnit savedUnit = GraphicsUnit.Pixel;
            if (pImgFilePath != null)
            {
                // Image output works on a clone of cm, so the 600 dpi default lasts only for this
                // call; the canvas holds only the barcode, so the origin is 0,0.
                savedCommon = cm.Clone();
                if (cm.dpi == 0f)
                {
                    cm.dpi = 600f;
                }
                pX = 0f;
                pY = 0f;
            }
            else if (mode >= DIRECT)
            {
                savedUnit = pG.PageUnit;
                pX = cm.ToPixel(pG, pX);
                pY = cm.ToPixel(pG, pY);
                pHeight = cm.ToPixel(pG, pHeight);
                pWidth = cm.ToPixel(pG, pWidth);
                pG.PageUnit = GraphicsUnit.Pixel;
            }
            try
            {
                pDraw(mode);
            }
            finally
            {
                if (pImgFilePath != null)
                {
                    cm = savedCommon;
                }
                else if (mode >= DIRECT)
                {
                    pG.PageUnit = savedUnit;
                }
            }
        }

        private void pDraw(int mode)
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
            TSymbol symbol = Prepare(st, mode);

            Bitmap bitmap = null;
            Graphics savedGraphics = null;
            if (pImgFilePath != null)
            {
                savedGraphics = pG;
                if (mode == DELICATE)
                {
                    // The width follows from the module width, so the canvas is made to fit it.
                    pHeight = cm.ToPixel(_unit, pHeight);
                    pG = cm.GetCanvasAndGraphics(DelicateWidth(symbol), ref pHeight, GraphicsUnit.Pixel, cm.dpi, pTw, pFont, _imgFormat, ref bitmap);
                }
                else
                {
                    pG = cm.GetCanvasAndGraphics(ref pWidth, ref pHeight, _unit, cm.dpi, pTw, pFont, _imgFormat, ref bitmap);
                }
            }
            Matrix savedTransform = pG.Transform;
            // Rotation is applied to the surface only when drawing directly; image output is
            // rotated when it is saved.
            if (pAngle != 0f && pImgFilePath == null)
            {
                Matrix rotation = cm.Rotate(pAngle, pX * _scale, pY * _scale, pHeight * _scale);
                pG.Transform = rotation;
                rotation.Dispose();
                pG.ScaleTransform(_scale, _scale);
            }

            DrawSymbol(symbol, mode);
            pG.Transform = savedTransform;
            if (pImgFilePath != null)
            {
                Util.SaveRotateImage(pAngle, bitmap, pImgFilePath, _imgFormat);
                pG.Dispose();
                bitmap.Dispose();
                pG = savedGraphics;
            }
        }
    }
}
