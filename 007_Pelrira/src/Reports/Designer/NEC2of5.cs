/*
 * Draws a numeric-only barcode onto a caller's Graphics, with optional digit text underneath, in
 * three ways. Draw renders a fixed-size 500-pixel-high bitmap and stretches it into a given box.
 * DrawDelicate draws lines straight onto the target from a given narrow-bar width. DrawDirect
 * measures the code once at one dot per narrow element, then redraws it with an integer multiple
 * that fits the requested width. All three read each digit as a 5-bit wide/narrow pattern framed
 * by fixed 3-element start and stop patterns. Each path swaps in a rotation and scale transform
 * and puts the caller's transform back before returning or throwing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Pelrira.Reports.Designer
{
    /// <summary>
    /// Holds one Graphics target plus drawing settings; every Draw call overwrites the position,
    /// code and size fields, so values left from a previous call are not reused.
    /// </summary>
    class NEC2of5 : IBarcodeDraw
    {
        #region メンバ変数
        private float pX;
        private float pY;
        private float pWidth;
        private float pHeight;
        private float pAngle;
        /// <summary>
        /// Target surface; its Transform, and in DrawDirect its PageUnit, are changed during a draw
        /// and set back afterwards.
        /// </summary>
        private Graphics pG = null;
        /// <summary>
        /// Narrow element width for DrawDelicate and DrawDirect; both overwrite it on each call and
        /// then add the bar adjustment to it in place, so after a call it no longer holds the value
        /// passed in.
        /// </summary>
        private float pMinLineWidth = 2f;
        private string pCode = "";
        private bool pTw = true;
        private bool pKintou = false;
        private float pScale = 1f;
        /// <summary>
        /// Helper used for cm and point unit conversion, the rotation matrix, and the Seihin flag
        /// that decides whether the red SAMPLE mark is drawn.
        /// </summary>
        private Common cm = new Common();
        private System.Drawing.Font pFont = new System.Drawing.Font("Arial", 9f);
        private int pKuroBarChousei = 0;
        private int pShiroBarChousei = 0;
        #endregion

        /// <summary>
        /// g may be null; Draw and DrawDelicate then return without drawing.
        /// </summary>
        public NEC2of5(Graphics g)
        {
            this.pG = g;
        }

        #region プロパティ
        #region "プロパティ"
        /// <summary>
        /// 文字列の描画。デフォルトはTrue
        /// </summary>
        public bool TextWrite
        {
            get
            {
                return pTw;
            }
            set
            {
                pTw = value;
            }
        }
        /// <summary>
        /// 文字列を均等割付。デフォルトはFalse
        /// </summary>
        public bool TextKintou
        {
            get
            {
                return pKintou;
            }
            set
            {
                pKintou = value;
            }
        }
        /// <summary>
        /// フォント情報
        /// </summary>
        public System.Drawing.Font TextFont
        {
            get
            {
                return pFont;
            }
            set
            {
                pFont = value;
            }
        }
        /// <summary>
        /// 回転角度
        /// </summary>
        /// <returns>角度</returns>
        public float RotateAngle
        {
            get
            {
                return this.pAngle;
            }
            set
            {
                this.pAngle = value;
            }
        }
        /// <summary>
        /// 描画時のスケール比率
        /// </summary>
        /// <returns></returns>
        public float DrawScale
        {
            get
            {
                return this.pScale;
            }
            set
            {
                this.pScale = value;
            }
        }
        /// <summary>
        /// 黒バー調整量
        /// </summary>
        /// <value></value>
        /// <returns>0.01mm単位の黒バーの太らせる量。(0,0)が標準</returns>
        public int KuroBarChousei
        {
            // Only the sum of this value and ShiroBarChousei is used; it is added to the narrow
            // width in DrawDelicate and DrawDirect, and Draw ignores both.
            get
            {
                return this.pKuroBarChousei;
            }
            set
            {
                this.pKuroBarChousei = value;
            }
        }
        /// <summary>
        /// 白バー調整量
        /// </summary>
        /// <value></value>
        /// <returns>0.01mm単位の白バーの太らせる量。(0,0)が標準</returns>
        public int ShiroBarChousei
        {
            get
            {
                return this.pShiroBarChousei;
            }
            set
            {
                this.pShiroBarChousei = value;
            }
        }
        #endregion

        #endregion

        #region Drawメソッド
        /// <summary>
        /// NEC2of5を描く
        /// </summary>
        /// <param name="code">コード</param>
        public void Draw(string code)
        {
            // With no box given, the barcode is placed 5 cm from the origin, 1.5 cm high and one
            // cm wide per character, each converted to the target's units by cm.CmTo.
            pX = cm.CmTo(pG, 5f);
            pY = cm.CmTo(pG, 5f);
            pCode = code;
            // Width is computed before the null check below, so the ternary keeps a null code from
            // throwing here.
            pWidth = cm.CmTo(pG, pCode == null ? 0 : pCode.Length);
            pHeight = cm.CmTo(pG, 1.5f);

            // Any of these failing returns silently without touching the transform, so nothing
            // needs restoring.
            if (pG == null) return;
            if (pCode == null) return;
            if (pCode == "") return;
            if (pHeight <= 0) return;
            if (pWidth <= 0) return;

            pDraw();
        }

        /// <summary>
        /// NEC2of5を描く
        /// </summary>
        /// <param name="code">コード</param>
        /// <param name="x">X座標</param>
        /// <param name="y">Y座標</param>
        /// <param name="width">幅</param>
        /// <param name="height">高さ</param>
        public void Draw(string code, float x, float y, float width, float height)
        {
            pX = x;
            pY = y;
            pCode = code;
            pWidth = width;
            pHeight = height;

            if (pG == null) return;
            if (pCode == null) return;
            if (pCode == "") return;
            if (pHeight <= 0) return;
            if (pWidth <= 0) return;

            pDraw();
        }

        /// <summary>
        /// バーコードを描く
        /// </summary>
        private void pDraw()
        {

            //移動や回転の影響をうけないエリアに出力する
            Matrix oldMatrix = pG.Transform;
            // The rotation matrix replaces the current transform, and ScaleTransform then prepends
            // the scale, so every later coordinate is multiplied by pScale before rotation; this
            // is why the pivot values handed to cm.Rotate are multiplied by pScale too.
            Matrix neoMatrix = cm.Rotate(pAngle, pX * pScale, pY * pScale, pHeight * pScale );
            pG.Transform = neoMatrix;

            pG.ScaleTransform( pScale, pScale );

            //仮の出力ビットマップエリアを作る
            string tmpCode = pCode;
            // The bitmap is always 500 pixels high and is later stretched to pHeight, so this
            // value only matters for the text offset below the bars.
            float size = 500;                   //変だけれど、固定値で作る
            float min = 10;                     //最小バー幅
            float max = 25;                     //最大バー幅
            float yoko;
            // w[0] is the narrow width and w[1] the wide width; a pattern bit picks the index.
            float[] w = { min, max };
            string chars = "0123456789";
            int[] code = new int[] { 0x18, 0x03, 0x05, 0x06, 0x09, 0x0A, 0x0C, 0x11, 0x12, 0x14 };
            int i;
            // Start and stop patterns are read most significant bit first through the 4 >> i
            // masks, e.g. startCode 5 gives masks 4 set, 2 clear, 1 set: wide, narrow, wide.
            int startCode = 5;
            int stopCode = 3;
            int check;
            int a;
            string onestr;
            int one;

            //横幅の計算
            yoko = 0;
            //始め部分
            for (i = 0; i < 3; i++)
            {
                // This first loop set only sums widths so the bitmap can be sized; the start
                // pattern gives 25 + 10 + 25 = 60.
                a = 0;
                if ((startCode & (4 >> i)) != 0) { a = 1; };
                yoko = yoko + w[a];
            }
            // A narrow gap after the start pattern, bringing the running total to 70.
            yoko = yoko + min;
            //コード部分
            for (i = 0; i < tmpCode.Length; i++)
            {
                onestr = tmpCode.Substring(i, 1);
                // Any character not in the digit list, including letters and spaces, gives -1.
                one = chars.IndexOf(onestr);
                if (one == -1)
                {
                    // Restored before throwing; no bitmap exists yet and PageUnit has not been
                    // changed, so the transform is the only state to undo.
                    pG.Transform = oldMatrix;           //元に戻して
                    throw new errNEC2of5BadChar();          //エラーを発生させる
                }
                for (int j = 0; j < 5; j++)
                {
                    a = 0;
                    // Each table entry is read as five bits, most significant first via 0x10 >> j;
                    // a set bit selects the wide width of 25, a clear bit the narrow width of 10.
                    if ((code[one] & (0x10 >> j)) != 0) { a = 1; }
                    yoko = yoko + w[a];
                }
                // Each digit is followed by one narrow gap, including the last, which then sits
                // before the stop pattern.
                yoko = yoko + min;
            }
            //終わり部分
            for (i = 0; i < 3; i++)
            {
                a = 0;
                // The stop pattern 3 reads narrow, wide, wide: 10 + 25 + 25 = 60, with no trailing
                // gap, so yoko = 70 + digit widths + 60.
                if ((stopCode & (4 >> i)) != 0) { a = 1; };
                yoko = yoko + w[a];
            }
            //描く
            System.Drawing.GraphicsUnit oldGraphicsUnit = pG.PageUnit;
            // PageUnit is switched to Pixel only around creating the bitmap and is restored at
            // 261, before any drawing on pG.
            pG.PageUnit = GraphicsUnit.Pixel;
            // yoko is a sum of 10s and 25s, so the conversion to int is exact and bitmap columns
            // match the drawing positions one to one.
            System.Drawing.Image bit = new Bitmap(Convert.ToInt32(yoko), Convert.ToInt32(size), pG);
            Graphics bitg = Graphics.FromImage(bit);
            bitg.PageUnit = GraphicsUnit.Pixel;
            pG.PageUnit = oldGraphicsUnit;

            //バーを描く
            yoko = 0;
            //始め部分
            for (i = 0; i < 3; i++)
            {
                a = 0;
                if ((startCode & (4 >> i)) != 0) { a = 1; };
                // Only even-index elements are filled black; odd ones are left blank as spaces,
                // and each black element is filled by one-pixel vertical lines, one per column.
                if (i % 2 == 0)
                {
                    for (check = 0; check < w[a]; check++)
                    {
                        bitg.DrawLine(new Pen(Brushes.Black, 1), yoko + check, 0, yoko + check, size);
                    }
                }
                yoko = yoko + w[a];
            }
            yoko = yoko + min;
            //コード部分
            float[] tw = new float[tmpCode.Length];
            // tw records each digit's left edge in bitmap pixels, and only when text is written
            // without even spacing; it is scaled by pWidth / yoko when the text is placed.
            for (i = 0; i < tmpCode.Length; i++)
            {
                //文字を書く位置を記録しておく
                if (pTw && pKintou == false) { tw[i] = yoko; }
                //バー描き
                onestr = tmpCode.Substring(i, 1);
                // No -1 check is needed here because the width loop above has already thrown on
                // any non-digit.
                one = chars.IndexOf(onestr);
                for (int j = 0; j < 5; j++)
                {
                    a = 0;
                    if ((code[one] & (0x10 >> j)) != 0) { a = 1; }
                    if (j % 2 == 0)
                    {
                        for (check = 0; check < w[a]; check++)
                        {
                            bitg.DrawLine(new Pen(Brushes.Black, 1), yoko + check, 0, yoko + check, size);
                        }
                    }
                    yoko = yoko + w[a];
                }
                yoko = yoko + min;
            }

            //終わり部分
            for (i = 0; i < 3; i++)
            {
                a = 0;
                if ((stopCode & (4 >> i)) != 0) { a = 1; };
                if (i % 2 == 0)
                {
                    for (check = 0; check < w[a]; check++)
                    {
                        bitg.DrawLine(new Pen(Brushes.Black, 1), yoko + check, 0, yoko + check, size);
                    }
                }
                yoko = yoko + w[a];
            }

            //出力ビットマップを描画先に移す。幅を調整して描く
            pG.DrawImage(bit, pX, pY, pWidth, pHeight);
            // Both are disposed only after DrawImage has stretched the bitmap into pWidth by
            // pHeight.
            bitg.Dispose();
            bit.Dispose();

            //文字列描く
            if (pTw)
            {
                if (pKintou == false)
                {
                    for (i = 0; i < tmpCode.Length; i++)
                    {
                        // Example: yoko 1000, pWidth 100, tw[i] 70 gives x = pX + 7; y works out
                        // to pY + pHeight + CmTo(0.01) * pHeight / 500, just under the bars.
                        pG.DrawString(tmpCode.Substring(i, 1), pFont, Brushes.Black, pX + tw[i] * pWidth / yoko, pY + (size + cm.CmTo(pG, 0.01f)) * pHeight / size);    //下に文字を出す
                    }
                }
                else
                {
                    //均等割付で文字を出す
                    float inter = (pWidth - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (tmpCode.Length - 1);
                    // inter spreads characters so the first starts 0.05 cm in and the last at pX +
                    // pWidth - font size - 0.05 cm, since (n - 1) * inter removes the font size
                    // and 0.1 cm from pWidth.
                    for (i = 0; i < tmpCode.Length; i++)
                    {
                        pG.DrawString(tmpCode.Substring(i, 1), pFont, Brushes.Black, pX + i * inter + cm.CmTo(pG, 0.05f), pY + (size + cm.CmTo(pG, 0.01f)) * pHeight / size);   //下に文字を出す
                    }
                }
            }
            //サンプル画の印を出す
            if (cm.Seihin == false)
            {
                // The unlicensed mark is drawn in red inside the barcode's lower-left corner, 14
                // points above its bottom edge.
                pG.DrawString("SAMPLE", new System.Drawing.Font("Times New Roman", 12, FontStyle.Bold), Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14));
            }

            // Puts back the transform saved on entry, dropping both the rotation and the scale.
            pG.Transform = oldMatrix;
        }
        #endregion

        #region DrawDelicateメソッド
        /// <summary>
        /// NEC2of5を描く。繊細な描画。
        /// </summary>
        /// <param name="code">コード</param>
        /// <param name="x">X座標</param>
        /// <param name="y">Y座標</param>
        /// <param name="minLineWidth">最小線幅</param>
        /// <param name="height">高さ</param>
        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
        {
            // Unlike Draw, the total width is not given; it follows from the narrow width and the
            // code length.
            pX = x;
            pY = y;
            pCode = code;
            pMinLineWidth = minLineWidth;
            pHeight = height;

            if (pG == null) return;
            if (pCode == null) return;
            if (pCode == "") return;
            if (pHeight <= 0) return;
            // These guards run before the transform is changed, so an early return leaves pG
            // untouched.
            if (pMinLineWidth <= 0) return;

            pDrawDelicate();
        }

        private void pDrawDelicate()
        {

            //移動や回転の影響をうけないエリアに出力する
            Matrix oldMatrix = pG.Transform;
            Matrix neoMatrix = cm.Rotate(pAngle, pX * pScale, pY * pScale, pHeight * pScale);
            pG.Transform = neoMatrix;

            pG.ScaleTransform( pScale, pScale );

            string tmpCode = pCode;
            // Example: DpiX 100 and an adjustment sum of 10 gives 10 / 100 * 2.54 = 0.254 added to
            // the narrow width.
            pMinLineWidth += ( ( (float)ShiroBarChousei + (float)KuroBarChousei ) / (float)pG.DpiX) * 2.54F;     //解像度による調整
            float w0 = pMinLineWidth;
            float w1 = pMinLineWidth * 2.5F;

            // Wide is 2.5 times narrow only when the narrow width is an even whole number, e.g. 2
            // gives 5; 1 gives 3, and any fractional width such as 2.254 has a nonzero remainder,
            // so it gives 3 times, 6.762.
            if (( pMinLineWidth % 2 ) != 0)
            {
                w1 = pMinLineWidth * 3;
            }

            float[] w = { w0, w1 };
            string chars = "0123456789";
            int[] barPtn = new int[] { 0x18, 0x03, 0x05, 0x06, 0x09, 0x0A, 0x0C, 0x11, 0x12, 0x14 };
            int i;
            int startCode = 5;
            int stopCode = 3;
            int check;
            int a;
            string onestr;
            int one;

            float x2 = pX;

            //バーを描く
            //始め部分
            for (i = 0; i < 3; i++)
            {
                a = 0;
                if ((startCode & (4 >> i)) != 0) { a = 1; };
                if (i % 2 == 0)
                {
                    // Lines go at integer offsets while check < width, so a width of 2.5 draws
                    // three lines (0, 1, 2) while x2 still advances by exactly 2.5.
                    for (check = 0; check < w[a]; check++)
                    {
                        pG.DrawLine(new Pen(Brushes.Black, 1), x2 + check, pY, x2 + check, pY + pHeight);
                    }
                }
                x2 = x2 + w[a];
            }
            x2 = x2 + w0;
            //コード部分
            for (i = 0; i < tmpCode.Length; i++)
            {
                //文字を書く
                if (pTw && pKintou == false) { pG.DrawString(tmpCode.Substring(i, 1), pFont, Brushes.Black, x2, pY + pHeight + cm.CmTo(pG, 0.01f)); }

                //コード描き
                onestr = tmpCode.Substring(i, 1);
                // Without a separate measuring pass, a bad character is found mid-draw, after
                // earlier bars and text are already on pG; only the transform is restored before
                // the exception.
                one = chars.IndexOf(onestr);
                if (one == -1)
                {
                    pG.Transform = oldMatrix;       //行券をもとに戻して
                    throw new errNEC2of5BadChar();          //エラーを発生させる
                }
                for (int j = 0; j < 5; j++)
                {
                    a = 0;
                    if ((barPtn[one] & (0x10 >> j)) != 0) { a = 1; }
                    if (j % 2 == 0)
                    {
                        for (check = 0; check < w[a]; check++)
                        {
                            pG.DrawLine(new Pen(Brushes.Black, 1), x2 + check, pY, x2 + check, pY + pHeight);
                        }
                    }
                    x2 = x2 + w[a];
                }
                x2 = x2 + w0;
            }

            //終わり部分
            for (i = 0; i < 3; i++)
            {
                a = 0;
                if ((stopCode & (4 >> i)) != 0) { a = 1; };
                if (i % 2 == 0)
                {
                    for (check = 0; check < w[a]; check++)
                    {
                        pG.DrawLine(new Pen(Brushes.Black, 1), x2 + check, pY, x2 + check, pY + pHeight);
                    }
                }
                x2 = x2 + w[a];
            }

            //文字列描く　均等割付のときのみ、最後に描く。
            if (pTw && pKintou == true)
            {
                //均等割付で文字を出す
                float inter = (x2 - pX - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (tmpCode.Length - 1);
                // Spacing uses x2 - pX, the width actually drawn, in place of a requested width.
                for (i = 0; i < tmpCode.Length; i++)
                {
                    pG.DrawString(tmpCode.Substring(i, 1), pFont, Brushes.Black, pX + i * inter + cm.CmTo(pG, 0.05f), pY + pHeight + cm.CmTo(pG, 0.01f));   //下に文字を出す
                }
            }

            //サンプル画の印を出す
            if (cm.Seihin == false)
            {
                // Same red SAMPLE mark as in Draw, shown when cm.Seihin is false.
                pG.DrawString("SAMPLE", new System.Drawing.Font("Times New Roman", 12, FontStyle.Bold), Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14));
            }

            pG.Transform = oldMatrix;
        }
        #endregion

        #region DrawDirectメソッド
        /// <summary>
        /// バーコードを描く NEC2of5
        /// </summary>
        /// <param name="code">コード</param>
        /// <param name="x">X座標</param>
        /// <param name="y">Y座標</param>
        /// <param name="width">広さ</param>
        /// <param name="height">高さ</param>
        /// <remarks>例えば、最小線幅 0.1mmということは解像度 1インチあたり 300dotくらいがベスト</remarks>
        public void DrawDirect(string code, float x, float y, float width, float height)
        {
            // Pixel mode is set on the caller's Graphics and restored at the end of this method.
            GraphicsUnit oldUnit = pG.PageUnit;
            // Pixel units stay in force through pDrawDirect, so widths and positions there are in
            // dots, and the finally block restores the caller's unit even when an exception is
            // thrown.
            pG.PageUnit = GraphicsUnit.Pixel;       //やっぱりバーコードを描くときはピクセルで
            try
            {

            pX = x;
            pY = y;
            pCode = code;
            pHeight = height;
            pWidth = width;
            // This starting value is only a base; pDrawDirect recomputes the narrow width from
            // pWidth before drawing anything.
            pMinLineWidth = 1F;                     //一旦仮に1dotで描く。どちらにしても後でリサイズされるので大丈夫


            // These returns still pass through the finally block, so PageUnit is restored.
            if (pCode == null) return;
            if (pCode == "") return;

            pDrawDirect();
            }
            finally
            {
                pG.PageUnit = oldUnit;
            }
        }

        private void pDrawDirect()
        {
            //移動や回転の影響をうけないエリアに出力する
            Matrix oldMatrix = pG.Transform;
            Matrix neoMatrix = cm.Rotate(pAngle, pX * pScale, pY * pScale, pHeight * pScale);
            pG.Transform = neoMatrix;

            pG.ScaleTransform( pScale, pScale );

            //仮の出力ビットマップエリアを作る
            string tmpCode =  pCode;
            // The w values set up here are overwritten at the start of each pass below.
            pMinLineWidth += ( ( (float)ShiroBarChousei + (float)KuroBarChousei ) / (float)pG.DpiX ) * 2.54F;     //解像度による調整
            float w0 = pMinLineWidth;
            float w1 = pMinLineWidth * 2.5F;        //最大軸幅

            //最大軸幅が奇数の時、3倍にする
            if ((pMinLineWidth % 2) != 0)
            {
                w1 = pMinLineWidth * 3;
            }

            float[] w = { w0, w1 };
            string chars = "0123456789";
            int[] barPtn = new int[] { 0x18, 0x03, 0x05, 0x06, 0x09, 0x0A, 0x0C, 0x11, 0x12, 0x14 };
            int i;
            int startCode = 5;
            int stopCode = 3;
            int check;
            int a;
            string onestr;
            int one;

            //二回描く 1回目は横幅の計算のための描画。
            for (int pass = 0; pass < 2; pass++)
            {
                if (pass == 0)
                {
                    pMinLineWidth = 1F;                     //一旦仮に1dotで描く。どちらにしても後でリサイズされるので大丈夫
                    pMinLineWidth += ( ( (float)ShiroBarChousei + (float)KuroBarChousei ) / (float)pG.DpiX) * 2.54F;     //解像度による調整
                }
                w0 = pMinLineWidth;
                w1 = pMinLineWidth * 2.5F;           //最大軸幅

                //最大軸幅が奇数の時、3倍にする
                if ((pMinLineWidth % 2) != 0)
                {
                    w1 = pMinLineWidth * 3;
                }
                w[0] = w0;
                w[1] = w1;

                float yoko = 0;

                //バーを描く
                //始め部分
                for (i = 0; i < 3; i++)
                {
                    a = 0;
                    if ((startCode & (4 >> i)) != 0) { a = 1; };
                    // Pass 0 only advances yoko to measure the total width; bars and text are
                    // drawn in pass 1 alone.
                    if (pass > 0 && i % 2 == 0)
                    {
                        for (check = 0; check < w[a]; check++)
                        {
                            pG.DrawLine(new Pen(Brushes.Black, 1), pX + yoko + check, pY, pX + yoko + check, pY + pHeight);
                        }
                    }
                    yoko = yoko + w[a];
                }
                yoko = yoko + w0;
                //コード部分
                for (i = 0; i < tmpCode.Length; i++)
                {
                    //文字を書く
                    if (pass > 0 && pTw && pKintou == false) { pG.DrawString(tmpCode.Substring(i, 1), pFont, Brushes.Black, pX + yoko, pY + pHeight + cm.CmTo(pG, 0.01f)); }

                    //コード描き
                    onestr = tmpCode.Substring(i, 1);
                    // A bad character is found during pass 0, before anything has been drawn.
                    one = chars.IndexOf(onestr);
                    if (one == -1)
                    {
                        pG.Transform = oldMatrix;           //元に戻して
                        throw new errNEC2of5BadChar();          //エラーを発生させる
                    }
                    for (int j = 0; j < 5; j++)
                    {
                        a = 0;
                        if ((barPtn[one] & (0x10 >> j)) != 0) { a = 1; }
                        if (pass > 0 && j % 2 == 0)
                        {
                            for (check = 0; check < w[a]; check++)
                            {
                                pG.DrawLine(new Pen(Brushes.Black, 1), pX + yoko + check, pY, pX + yoko + check, pY + pHeight);
                            }
                        }
                        yoko = yoko + w[a];
                    }
                    yoko = yoko + w0;
                }

                //終わり部分
                for (i = 0; i < 3; i++)
                {
                    a = 0;
                    if ((stopCode & (4 >> i)) != 0) { a = 1; };
                    if (pass > 0 && i % 2 == 0)
                    {
                        for (check = 0; check < w[a]; check++)
                        {
                            pG.DrawLine(new Pen(Brushes.Black, 1), pX + yoko + check, pY, pX + yoko + check, pY + pHeight);
                        }
                    }
                    yoko = yoko + w[a];
                }

                //文字列描く　均等割付のときのみ、最後に描く。
                if (pass > 0 && pTw && pKintou == true)
                {
                    //均等割付で文字を出す
                    float inter = (yoko - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (tmpCode.Length - 1);
                    for (i = 0; i < tmpCode.Length; i++)
                    {
                        pG.DrawString(tmpCode.Substring(i, 1), pFont, Brushes.Black, pX + i * inter + cm.CmTo(pG, 0.05f), pY + pHeight + cm.CmTo(pG, 0.01f));   //下に文字を出す
                    }
                }

                //次周を調整
                if (pass == 0)
                {
                    // The scale is truncated to a whole number of dots: pWidth 600 and yoko 200
                    // give 3, while 150 and 200 give 0, which is raised to 1 below.
                    pMinLineWidth = (int)(pWidth / yoko);
                    //最小線幅が0になったら1にする
                    if (pMinLineWidth == 0)
                    {
                        pMinLineWidth = 1F;                     //一旦仮に1dotで描く。どちらにしても後でリサイズされるので大丈夫
                    }
                    // The adjustment is added again because the line above replaced the field
                    // outright.
                    pMinLineWidth += ( ( (float)ShiroBarChousei + (float)KuroBarChousei ) / (float)pG.DpiX) * 2.54F;     //解像度による調整
                }
            }
            //サンプル画の印を出す
            if (cm.Seihin == false)
            {
                // Drawn once after both passes, still under the rotation and scale transform.
                pG.DrawString("SAMPLE", new System.Drawing.Font("Times New Roman", 12, FontStyle.Bold), Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14));
            }

            // Restores the transform; DrawDirect's finally block then restores PageUnit.
            pG.Transform = oldMatrix;

        }
        #endregion

    }
}
