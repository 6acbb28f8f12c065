/*
 * Draws a 13-digit JAN barcode onto a Graphics supplied by the caller, with optional digits below
 * it. Each public entry point stores the code, position and size in the shared fields and then
 * calls one private renderer. pDraw paints 95 modules into a temporary bitmap and stretches it to
 * the target rectangle. pDrawDelicate draws each module directly at a given line width, and
 * pDrawDirect measures in one pass and draws in a second. Properties are read during rendering, so
 * set them before a Draw call; each renderer replaces pG.Transform for rotation and scale and
 * restores it when finishing or throwing its errJAN13 exceptions.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Pelrira.Reports.Designer
{
    /// <summary>
    /// JAN13描画クラス
    /// </summary>
    class JAN13 : IBarcodeDraw
    {
        #region メンバ変数宣言

        // 描画先Graphicsオブジェクト
        Graphics pG = null;

        // 最小線幅(mm)
        float pMinLineWidth = 2;

        // 高さ(mm)
        float pHeight = 0;

        // バーコード文字列
        string pCode = "";

        // X位置(mm)
        float pX = 0;

        // Y位置(mm)
        float pY = 0;

        // 幅(mm)
        float pWidth;

        // 回転角度(0〜360)
        float pAngle = 0;

        // テキスト印字
        bool pTw = true;

        // テキスト均等
        bool pKintou = false;

        // フォント
        Font pFont = new Font("Arial", 9);

        // 描画倍率
        float pScale = 1;

        /// <summary>
        /// Helper used for every length conversion (CmTo, ToCm, PointTo), for the matrix that
        /// rotates the barcode (Rotate) and for the Seihin flag that turns off the red SAMPLE text
        /// when true.
        /// </summary>
        Common cm = new Common();

        // 黒バー調整
        int pKuroBarChousei = 0;

        // 白バー調整
        int pShiroBarChousei = 0;

        #endregion

        #region 外部プロパティ設定

        /// <summary>
        /// 描画倍率を設定する。
        /// </summary>
        /// <remarks>2.0=描画サイズを2倍に設定する。</remarks>
        public float DrawScale
        {
            get { return pScale; }
            // Each renderer multiplies the origin and height handed to cm.Rotate by this value and
            // then scales pG by it, so 2.0 doubles both where and how large the barcode is drawn.
            set { pScale = value; }
        }

        /// <summary>
        /// テキストに印字するするしないを設定する。
        /// </summary>
        public bool TextWrite
        {
            //バーコードテキスト印字を取得
            get { return pTw; }
            // When false, no renderer draws any digit; the longer guard bars in pDraw and
            // pDrawDelicate still depend only on TextKintou.
            set { pTw = value; }
        }

        /// <summary>
        /// テキストを均等割付するしないを設定する。
        /// </summary>
        public bool TextKintou
        {
            //バーコードテキスト均等割付を取得
            get { return pKintou; }
            // When true, the 13 digits are spread evenly over the barcode width instead of under
            // their modules, and preHeight becomes 0 so guard bars get no extra length.
            set { pKintou = value; }
        }

        /// <summary>
        /// テキストのFontを設定する。
        /// </summary>
        public Font TextFont
        {
            //バーコードテキストフォントを取得
            get { return pFont; }
            // Besides drawing the digits, its SizeInPoints is taken off the available width when
            // TextKintou spreads them.
            set { pFont = value; }
        }

        /// <summary>
        /// 回転角度を設定する。0°から360°の範囲で指定する。
        /// </summary>
        public float RotateAngle
        {
            get { return pAngle; }
            // No range check is made here; the value goes unchanged to cm.Rotate in each renderer.
            set { pAngle = value; }
        }

        /// <summary>
        /// 黒バーを調整する。0がデフォルト
        /// </summary>
        public int KuroBarChousei
        {
            get { return pKuroBarChousei; }
            // Only pDrawDelicate and pDrawDirect read these two values, and only as their sum,
            // which is divided by DpiX, multiplied by 2.54 and added to the module width.
            set { pKuroBarChousei = value; }
        }

        /// <summary>
        /// 白バーを調整する。0がデフォルト
        /// </summary>
        public int ShiroBarChousei
        {
            get { return pShiroBarChousei; }
            set { pShiroBarChousei = value; }
        }

        #endregion

        #region 描画

        /// <summary>
        /// Graphicsオブジェクトを指定して描画情報を初期設定する。
        /// </summary>
        /// <param name="g">Graphicsオブジェクト</param>
        public JAN13(Graphics g)
        {
            // Every drawing call goes to this Graphics; its PageUnit and Transform may be changed
            // during rendering and are set back afterwards.
            pG = g;
        }

        /// <summary>
        /// （拡張予定）
        /// 座標、幅、高さを指定してJAN13で作成したバーコードを描画する。
        /// </summary>
        public void Draw(string code)
        {
            //座標左上の指定値
            pX = cm.CmTo(pG, 5);
            // X and Y both come from cm.CmTo(pG, 5), so in this overload the top-left corner does
            // not depend on any argument.
            pY = cm.CmTo(pG, 5);

            //バーコードモジュールの横幅
            pCode = code;
            // Width grows with the code length: a 12-digit code gives cm.CmTo(pG, 12) and a
            // 13-digit one cm.CmTo(pG, 13); a null code gives 0 here and is stopped by the null
            // check below.
            pWidth = cm.CmTo(pG, pCode == null ? 0 : pCode.Length);

            //高さ
            pHeight = cm.CmTo(pG, 1.5f);

            //Graphicsオブジェクトなしの場合は描画失敗
            if (pG == null) return;

            //バーコードモジュールなしの場合は描画失敗
            if (pCode == null) return;
            // Missing Graphics, an empty code or a non-positive size end the call silently; bad
            // characters, a wrong length or a wrong check digit surface later as exceptions from
            // pDraw.
            if (pCode == "") return;

            //高さがゼロイカの場合は描画失敗
            if (pHeight <= 0) return;

            //横幅がゼロイカの場合は描画失敗
            if (pWidth <= 0) return;

            //描画
            pDraw();
        }

        /// <summary>
        /// 座標、幅、高さを指定してJAN13で作成したバーコードを描画する。
        /// EAN8で利用する。
        /// </summary>
        public void Draw(string code, float x, float y, float width, float height)
        {
            // Position and size are kept as given and later become the destination rectangle of
            // DrawImage in pDraw, so the bitmap is stretched to exactly this width and to this
            // height plus the guard extension.
            pX = x;
            pY = y;
            pCode = code;
            pWidth = width;
            pHeight = height;

            //Graphicsオブジェクトなしの場合は描画失敗
            if (pG == null) return;

            //バーコードモジュールなしの場合は描画失敗
            if (pCode == null) return;
            // Same silent guards as the other overload; here width and height come straight from
            // the caller in pG's current units.
            if (pCode == "") return;

            //高さがゼロイカの場合は描画失敗
            if (pHeight <= 0) return;

            //横幅がゼロイカの場合は描画失敗
            if (pWidth <= 0) return;

            //描画
            pDraw();
        }

        /// <summary>
        /// （拡張予定）
        /// 座標、バーコードの線幅、高さを指定してJAN13で作成したバーコードを描画する。
        /// 特に印刷感度が悪ければ大きく見えてしまうような細かいバーコードに、最小線幅、高さを
        /// 指定する。
        /// EAN8で利用する。
        /// </summary>
        /// <param name="code">出力するバーコード文字列</param>
        /// <param name="x">描画座標（左上）X座標値。mm単位。</param>
        /// <param name="y">描画座標（左上）Y座標値。mm単位。</param>
        /// <param name="minLineWidth">最小の線幅。mm単位。</param>
        /// <param name="height">バーコードの縦幅。mm単位。</param>
        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
        {
            pX = x;
            pY = y;
            pCode = code;

            // This becomes the module width in pDrawDelicate once the bar adjustment is added;
            // pWidth is not touched, since the total width follows from 95 modules of this width.
            pMinLineWidth = minLineWidth;

            pHeight = height;

            //Graphicsオブジェクトなしの場合は描画失敗
            if (pG == null) return;

            //バーコードモジュールなしの場合は描画失敗
            if (pCode == null) return;
            // The last guard checks the module width instead of a total width.
            if (pCode == "") return;

            //高さがゼロイカの場合は描画失敗
            if (pHeight <= 0) return;

            //横幅がゼロイカの場合は描画失敗
            if (pMinLineWidth <= 0) return;

            //描画
            pDrawDelicate();
        }

        /// <summary>
        /// 実描画メインブロック
        /// </summary>
        private void pDraw()
        {
            //オールドのTransform取得
            Matrix oldMatrix = pG.Transform;

            //新しいTransformを作って、Transform取得してセットする
            Matrix trans = cm.Rotate(pAngle, pX * pScale, pY * pScale, pHeight * pScale);
            // The cm.Rotate matrix replaces the caller's transform outright; oldMatrix is put back
            // at the end and before each exception below, so later drawing on pG is not rotated or
            // scaled.
            pG.Transform = trans;

            //描画倍率対応
            pG.ScaleTransform(pScale, pScale);
            long l;
            // The parsed number serves only as a check: any code long.Parse rejects is turned into
            // errJAN13BadChar after the old transform is restored.
            try
            {
                l = long.Parse(pCode);
            }
            catch
            {
                pG.Transform = oldMatrix;
                throw new errJAN13BadChar();
            }
            //バーコードが12桁だった場合はチェックデジットを求め、JANコードを作成する
            CheckDigit ck = new CheckDigit();

            string strJANcode;
            // A 13-digit code must end with what Modulus10W3 returns for its first 12 digits, else
            // errJAN13CheckDigit is thrown; a 12-digit code gets that result appended; any other
            // length throws errJAN13BadLen.
            if (pCode.Length == 13)
            {
                if (pCode.Substring(12, 1) != ck.Modulus10W3(pCode.Substring(0, 12)))
                {
                    pG.Transform = oldMatrix;
                    throw new errJAN13CheckDigit();
                }
                strJANcode = pCode;
            }
            else if (pCode.Length == 12)
            {
                strJANcode = pCode + ck.Modulus10W3(pCode.Substring(0, 12));
            }
            else
            {
                pG.Transform = oldMatrix;
                throw new errJAN13BadLen();
            }

            //分割
            int left = int.Parse(strJANcode.Substring(0, 1));
            // The first digit has no bars of its own; it only selects, through firstCharLocation,
            // which row of left_A_B_Charset each of the next six digits uses. leftSide holds
            // digits 2 to 7 and rightSide digits 8 to 13.
            string leftSide = strJANcode.Substring(1, 6);
            string rightSide = strJANcode.Substring(7, 6);


            // Each charset entry is a 7-bit pattern read from bit 6 down to bit 0, one bit per
            // module, where a set bit means a black module. firstCharLocation is indexed by the
            // first digit.
            int[] firstCharLocation = { 0, 11, 13, 14, 19, 25, 28, 21, 22, 26 };
            int[,] left_A_B_Charset = { { 13, 25, 19, 61, 35, 49, 47, 59, 55, 11 }, { 39, 51, 27, 33, 29, 57, 5, 17, 9, 23 } };
            int[] right_C_Charset = { 114, 102, 108, 66, 92, 78, 80, 68, 72, 116 };

            //ここのheightをピクセルだと換算し直す
            float dotHeight = cm.ToCm(pG, pHeight);
            // The bitmap is drawn in pixels, so the height goes through cm.ToCm under the caller's
            // PageUnit and back through cm.CmTo with PageUnit set to Pixel, after which the unit
            // is restored.
            System.Drawing.GraphicsUnit preUnit = pG.PageUnit;
            pG.PageUnit = GraphicsUnit.Pixel;
            float height = cm.CmTo(pG, dotHeight);
            pG.PageUnit = preUnit;

            //それぞれの幅 ここを自動調整する
            //また、黒バーと白バーも自動調整する
            float[] unitWidth = new float[] { 10, 25 };


            //コード全体の幅とイメージ内での始め位置
            float wholeWidth = 0;


            //開始、中央、それぞれのエンド文字
            for (int i = 0; i < 3; i++)
            {
                // wholeWidth counts the bitmap's pixel columns: 3 start, 42 left, 5 centre, 42
                // right and 3 end modules at 10 pixels each, giving 95 × 10 = 950.
                wholeWidth += unitWidth[0];
            }

            // 32 is bit 5; shifting it right by j tests bits 5 down to 0 of
            // firstCharLocation[left] for left digits j = 0 to 5.
            int charPattern = 32;
            ////左側
            for (int j = 0; j < leftSide.Length; j++)
            {
                for (int i = 0; i < 7; i++)
                {
                    wholeWidth += unitWidth[0];
                }
            }


            for (int i = 0; i < 5; i++)
            {
                wholeWidth += unitWidth[0];
            }

            //右側
            for (int j = 0; j < rightSide.Length; j++)
            {
                for (int i = 0; i < 7; i++)
                {
                    wholeWidth += unitWidth[0];
                }
            }


            for (int i = 0; i < 3; i++)
            {
                wholeWidth += unitWidth[0];
            }



            System.Drawing.GraphicsUnit units = pG.PageUnit;
            // PageUnit stays Pixel while preHeight and the bitmap are sized, so the 0.2 cm guard
            // extension is in pixels here; the caller's unit is put back before anything is drawn
            // on pG.
            pG.PageUnit = GraphicsUnit.Pixel;
            //バーコード描画用のイメージを作成
            float preHeight;
            if (pKintou == false)
            {
                preHeight = cm.CmTo(pG, 0.2f);
            }
            else
            {
                preHeight = 0;
            }

            // The bitmap takes pG's resolution and is 950 pixels wide by height + preHeight,
            // truncated to whole pixels.
            Image image = new Bitmap((int)wholeWidth, (int)(height + preHeight), pG);
            Graphics g = Graphics.FromImage(image);
            g.PageUnit = System.Drawing.GraphicsUnit.Pixel;
            pG.PageUnit = units;

            //文字座標一応生成しておく
            float drawingWidth = 0;
            // strLocation[k] records the bitmap X where digit k of strJANcode starts; it is filled
            // only when digits go under their modules, and slot 0 gets an offset left of the start
            // guard.
            float[] strLocation = new float[strJANcode.Length + 1];
            int strIndex = 0;
            if (pTw == true && pKintou == false)
            {
                strLocation[strIndex++] = drawingWidth - (float)cm.CmTo(g, 1);//左端の数字分
            }

            //描画
            //開始、中央、それぞれのエンド文字
            //ー黒(ー白ーー黒ーー白ーー黒ー)ー白ー
            //ー白ーー黒ーー白ー(ー黒ーー白ーー黒ーー白ー)ー黒ー (ー)はエンド文字
            for (int i = 0; i < 3; i++)
            {
                // Start guard: three modules, black at i = 0 and 2, drawn down to height +
                // preHeight so they reach below the data bars. Each black module is filled with
                // one 1-pixel line per column, so 10 lines for a 10-pixel module.
                int p = 0;
                if (i == 0 || i == 2)
                {
                    for (int j = 0; j < unitWidth[p]; j++)
                    {
                        g.DrawLine(new Pen(Brushes.Black), drawingWidth + j, 0, drawingWidth + j, height + preHeight);
                    }
                }
                drawingWidth += unitWidth[p];
            }



            //左側
            for (int j = 0; j < leftSide.Length; j++)
            {
                // strIndex continues from 1, so left digits fill strLocation[1..6] and right
                // digits [7..12], matching their positions in strJANcode.
                if (pTw == true && pKintou == false)
                {
                    strLocation[strIndex++] = drawingWidth;//文字のローケーション
                }
                int abFlag = 0;
                // Row 1 of left_A_B_Charset is used when bit (5 − j) of firstCharLocation[left] is
                // set, otherwise row 0; the entry for a leading 0 is 0, so then all six left
                // digits use row 0.
                if ((firstCharLocation[left] & (charPattern >> j)) != 0) abFlag = 1;

                int intChar = int.Parse(leftSide.Substring(j, 1));
                int bitPattern = 64;
                // bitPattern >> i walks from bit 6 to bit 0, so the high bit is the leftmost
                // module; drawingWidth advances one module whether that module is black or white.
                for (int i = 0; i < 7; i++)
                {
                    if ((left_A_B_Charset[abFlag, intChar] & (bitPattern >> i)) != 0)
                    {
                        for (int k = 0; k < unitWidth[0]; k++)
                        {
                            // Data bars stop at height, not height + preHeight, which leaves the
                            // space under them for the digits.
                            g.DrawLine(new Pen(Brushes.Black), drawingWidth + k, 0, drawingWidth + k, height);
                        }
                    }

                    drawingWidth += unitWidth[0];
                }
            }

            //中央文字
            for (int i = 0; i < 5; i++)
            {
                // Centre guard: five modules with black at i = 1 and 3, extended downward like the
                // outer guards.
                int p = 0;
                if (i == 1 || i == 3)
                {
                    for (int j = 0; j < unitWidth[p]; j++)
                    {
                        g.DrawLine(new Pen(Brushes.Black), drawingWidth + j, 0, drawingWidth + j, height + preHeight);
                    }
                }
                drawingWidth += unitWidth[p];
            }

            //右側
            for (int j = 0; j < rightSide.Length; j++)
            {
                if (pTw == true && pKintou == false)
                {
                    strLocation[strIndex++] = drawingWidth;//文字のローケーション
                }

                int intChar = int.Parse(rightSide.Substring(j, 1));
                int bitPattern = 64;
                for (int i = 0; i < 7; i++)
                {
                    // Right-side digits all use right_C_Charset, so no row choice is made here.
                    if ((right_C_Charset[intChar] & (bitPattern >> i)) != 0)
                    {
                        for (int k = 0; k < unitWidth[0]; k++)
                        {
                            g.DrawLine(new Pen(Brushes.Black), drawingWidth + k, 0, drawingWidth + k, height);
                        }
                    }
                    drawingWidth += unitWidth[0];
                }
            }

            //終了文字
            for (int i = 0; i < 3; i++)
            {
                // End guard matches the start guard; after it drawingWidth equals wholeWidth, 950.
                int p = 0;
                if (i == 0 || i == 2)
                {
                    for (int j = 0; j < unitWidth[p]; j++)
                    {
                        g.DrawLine(new Pen(Brushes.Black), drawingWidth + j, 0, drawingWidth + j, height + preHeight);
                    }
                }
                drawingWidth += unitWidth[p];
            }

            if (pKintou == false)
            {
                // Recomputed because PageUnit is back to the caller's unit: the same 0.2 cm now
                // has to be in pG's units for the destination height passed to DrawImage.
                preHeight = cm.CmTo(pG, 0.2f);
            }
            else
            {
                preHeight = 0;
            }

            //本体に書き込む
            pG.DrawImage(image, pX, pY, pWidth, pHeight + preHeight);
            // DrawImage has already stretched the bitmap's 950 columns onto pWidth and its rows
            // onto pHeight + preHeight, so the temporary Graphics and bitmap are no longer needed.
            g.Dispose();
            image.Dispose();

            //テキスト印刷
            if (pTw == true)
            {
                if (pKintou == false)
                {
                    // The leading digit sits left of the start guard at pX − 0.3 cm. Multiplying
                    // by pHeight / height maps the bitmap height plus 0.03 cm back to page units,
                    // which puts the text just below the data bars.
                    pG.DrawString(strJANcode.Substring(0, 1), pFont, Brushes.Black, pX - (float)cm.CmTo(pG, 0.3f), pY + (height + cm.CmTo(pG, 0.03f)) * pHeight / height);
                    for (int i = 1; i < strJANcode.Length; i++)
                    {
                        // Each digit's recorded bitmap X is scaled by pWidth / drawingWidth; with
                        // pWidth 100, the first left digit, recorded at 30 after the 3-module
                        // start guard, lands at pX + 30 × 100 / 950 ≈ pX + 3.16.
                        pG.DrawString(strJANcode.Substring(i, 1), pFont, Brushes.Black, pX + strLocation[i] * pWidth / drawingWidth, pY + (height + cm.CmTo(pG, 0.03f)) * pHeight / height);
                    }
                }
                else
                {
                    // Even spacing: the font size converted by cm.PointTo and 0.1 cm are taken off
                    // the width, and the rest is split into 12 gaps for 13 digits; a remaining
                    // width of 60 gives partWidth 5, so digit i starts at pX + 5i plus 0.05 cm.
                    float partWidth = (pWidth - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (strJANcode.Length - 1);
                    for (int i = 0; i < strJANcode.Length; i++)
                    {
                        pG.DrawString(strJANcode.Substring(i, 1), pFont, Brushes.Black, pX + i * partWidth + cm.CmTo(pG, 0.05f), pY + (height + cm.CmTo(pG, 0.01f)) * pHeight / height);

                    }
                }
            }

            //サンプル印刷
            if (!cm.Seihin)
            {
                // Unless cm.Seihin is true, a red bold SAMPLE is written over the bars, its top 14
                // points above the lower edge pY + pHeight.
                pG.DrawString("SAMPLE", new Font("Times New Roman", 12, FontStyle.Bold), Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14));
            }

            //Transform戻し
            pG.Transform = oldMatrix;

        }

        /// <summary>
        /// 実描画メインブロック（細小）
        /// </summary>
        private void pDrawDelicate()
        {
            //オールドのTransform取得
            Matrix oldMatrix = pG.Transform;

            //新しいTransformを作って、Transform取得してセットする
            Matrix trans = cm.Rotate(pAngle, pX * pScale, pY * pScale, pHeight * pScale);
            // Transform handling and code checks match pDraw; the difference is that each module
            // is drawn straight onto pG in its current units at a fixed width, with no bitmap.
            pG.Transform = trans;

            //描画倍率対応
            pG.ScaleTransform(pScale, pScale);
            //数値に変換できない場合は文字セットが間違っているので描画失敗
            long l;
            try
            {
                l = long.Parse(pCode);
            }
            catch
            {
                pG.Transform = oldMatrix;
                throw new errJAN13BadChar();
            }
            //バーコードが12桁だった場合はチェックデジットを求め、JANコードを作成する
            CheckDigit ck = new CheckDigit();

            string strJANcode;
            if (pCode.Length == 13)
            {
                if (pCode.Substring(12, 1) != ck.Modulus10W3(pCode.Substring(0, 12)))
                {
                    pG.Transform = oldMatrix;
                    throw new errJAN13CheckDigit();
                }
                strJANcode = pCode;
            }
            else if (pCode.Length == 12)
            {
                strJANcode = pCode + ck.Modulus10W3(pCode.Substring(0, 12));
            }
            else
            {
                pG.Transform = oldMatrix;
                throw new errJAN13BadLen();
            }

            //分割
            int left = int.Parse(strJANcode.Substring(0, 1));
            string leftSide = strJANcode.Substring(1, 6);
            string rightSide = strJANcode.Substring(7, 6);

            // The adjustment is (Shiro + Kuro) / DpiX × 2.54, added to the module width; Shiro +
            // Kuro = 3 at 300 dpi adds 0.0254. The field keeps the increased value after the call.
            pMinLineWidth += (float)(((float)ShiroBarChousei + (float)KuroBarChousei) / (float)pG.DpiX) * 2.54f;

            //バーの幅調整
            float x = pMinLineWidth;
            float y = pMinLineWidth * 2.5f;
            if (pMinLineWidth % 2 != 0)
            {
                y = pMinLineWidth * 3;
            }
            float[] unitWidth = new float[] { x, y };

            //それぞれの幅 ここを自動調整する
            //また、黒バーと白バーも自動調整する
            float preX = pX;

            int[] firstCharLocation = { 0, 11, 13, 14, 19, 25, 28, 21, 22, 26 };
            int[,] left_A_B_Charset = { { 13, 25, 19, 61, 35, 49, 47, 59, 55, 11 }, { 39, 51, 27, 33, 29, 57, 5, 17, 9, 23 } };
            int[] right_C_Charset = { 114, 102, 108, 66, 92, 78, 80, 68, 72, 116 };
            float preHeight;
            if (pKintou == false)
            {
                // Outer and centre guards reach 0.15 cm below the data bars unless TextKintou is
                // set.
                preHeight = cm.CmTo(pG, 0.15f);
            }
            else
            {
                preHeight = 0;
            }

            //text印刷
            if (pTw == true && pKintou == false)
            {
                // The leading digit is printed before any bar, 0.3 cm left of the start; each
                // other digit is printed at its module's left edge as the walk reaches it.
                pG.DrawString(strJANcode.Substring(0, 1), pFont, Brushes.Black, preX - cm.CmTo(pG, 0.3f), pY + pHeight + cm.CmTo(pG, 0.01f));
            }
            for (int i = 0; i < 3; i++)
            {
                int p = 0;
                if (i == 0 || i == 2)
                {
                    // A black module of width w is drawn as one line per unit step at offsets 0,
                    // 1, 2…, so the loop runs ceil(w) times; a width of 2.0254 draws lines at
                    // offsets 0, 1 and 2.
                    for (int j = 0; j < unitWidth[p]; j++)
                    {
                        pG.DrawLine(new Pen(Brushes.Black), preX + j, pY, preX + j, pY + pHeight + preHeight);
                    }
                }
                // preX advances by the exact module width, so after all 95 modules it equals pX +
                // 95 × pMinLineWidth.
                preX += unitWidth[p];
            }

            //左側
            int charPattern = 32;
            for (int j = 0; j < leftSide.Length; j++)
            {
                //text印刷
                if (pTw == true && pKintou == false)
                {
                    pG.DrawString(leftSide.Substring(j, 1), pFont, Brushes.Black, preX, pY + pHeight + cm.CmTo(pG, 0.01f));
                }
                int abFlag = 0;
                if ((firstCharLocation[left] & (charPattern >> j)) != 0) abFlag = 1;
                int intChar = int.Parse(leftSide.Substring(j, 1));
                int bitPattern = 64;
                for (int i = 0; i < 7; i++)
                {
                    if ((left_A_B_Charset[abFlag, intChar] & (bitPattern >> i)) != 0)
                    {
                        for (int k = 0; k < unitWidth[0]; k++)
                        {
                            pG.DrawLine(new Pen(Brushes.Black), preX + k, pY, preX + k, pY + pHeight);
                        }
                    }
                    preX += unitWidth[0];
                }
            }

            //中央文字
            for (int i = 0; i < 5; i++)
            {
                int p = 0;
                if (i == 1 || i == 3)
                {
                    for (int j = 0; j < unitWidth[p]; j++)
                    {
                        pG.DrawLine(new Pen(Brushes.Black), preX + j, pY, preX + j, pY + pHeight + preHeight);
                    }
                }
                preX += unitWidth[p];
            }

            //右側
            for (int j = 0; j < rightSide.Length; j++)
            {
                //text印刷
                if (pTw == true && pKintou == false)
                {
                    pG.DrawString(rightSide.Substring(j, 1), pFont, Brushes.Black, preX, pY + pHeight + cm.CmTo(pG, 0.01f));
                }

                int intChar = int.Parse(rightSide.Substring(j, 1));
                int bitPattern = 64;
                for (int i = 0; i < 7; i++)
                {
                    if ((right_C_Charset[intChar] & (bitPattern >> i)) != 0)
                    {
                        for (int k = 0; k < unitWidth[0]; k++)
                        {
                            pG.DrawLine(new Pen(Brushes.Black), preX + k, pY, preX + k, pY + pHeight);
                        }
                    }
                    preX += unitWidth[0];
                }
            }

            //終了文字
            for (int i = 0; i < 3; i++)
            {
                int p = 0;
                if (i == 0 || i == 2)
                {
                    for (int j = 0; j < unitWidth[p]; j++)
                    {
                        pG.DrawLine(new Pen(Brushes.Black), preX + j, pY, preX + j, pY + pHeight + preHeight);
                    }
                }
                preX += unitWidth[p];
            }

            //均等割付描画
            if (pTw == true && pKintou == true)
            {
                // preX − pX is the drawn width of all 95 modules; the spacing follows the pDraw
                // formula with this width in place of pWidth.
                float partWidth = (preX - pX - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (strJANcode.Length - 1);
                for (int i = 0; i < strJANcode.Length; i++)
                {
                    pG.DrawString(strJANcode.Substring(i, 1), pFont, Brushes.Black, pX + i * partWidth + cm.CmTo(pG, 0.05f), pY + pHeight + cm.CmTo(pG, 0.01f));
                }
            }

            //サンプル印刷
            if (!cm.Seihin)
            {
                pG.DrawString("SAMPLE", new Font("Times New Roman", 12, FontStyle.Bold), Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14));
            }

            //Transform戻し
            pG.Transform = oldMatrix;

        }

        /// <summary>
        /// バーコードを描画する。
        /// 描画前のGraphicsの単位指定と解像度を踏まえて、直接座標指定で描画する。
        /// 単位がピクセルの場合はDPIに見合ったバーコードが描画される。
        /// ウォーターマーク機能に用いる予定。
        /// </summary>
        /// <param name="code">バーコード文字列</param>
        /// <param name="x">描画座標（左上）X座標値</param>
        /// <param name="y">描画座標（左上）Y座標値</param>
        /// <param name="width">描画幅</param>
        /// <param name="height">描画高さ</param>
        public void DrawDirect(string code, float x, float y, float width, float height)
        {
            // The caller's Graphics is switched to pixel units while drawing and restored
            // afterwards. Coordinates and sizes passed in are read as pixels.
            System.Drawing.GraphicsUnit preUnit = pG.PageUnit;
            pG.PageUnit = GraphicsUnit.Pixel;
            pX = x;
            pY = y;
            pCode = code;
            pHeight = height;
            pWidth = width;
            // pDrawDirect resets the module width in its first pass, so this value only holds
            // until then.
            pMinLineWidth = 1;

            // A null or empty code returns with the unit restored; unlike the other entry points,
            // width and height are not checked here.
            if (pCode == null) { pG.PageUnit = preUnit; return; }
            if (pCode == "") { pG.PageUnit = preUnit; return; }

            //描画
            try
            {
                // The finally block restores PageUnit even when pDrawDirect throws one of its
                // errJAN13 exceptions, which still reach the caller.
                pDrawDirect();
            }
            finally
            {
                pG.PageUnit = preUnit;
            }
        }

        /// <summary>
        /// 実描画メインブロック
        /// </summary>
        private void pDrawDirect()
        {
            //オールドのTransform取得
            Matrix oldMatrix = pG.Transform;

            //新しいTransformを作って、Transform取得してセットする
            Matrix trans = cm.Rotate(pAngle, pX * pScale, pY * pScale, pHeight * pScale);
            // pX, pY, pWidth and pHeight are pixels because DrawDirect switched PageUnit before
            // this call, so the cm offsets below are also converted while PageUnit is Pixel.
            pG.Transform = trans;

            //描画倍率対応
            pG.ScaleTransform(pScale, pScale);
            long l;
            try
            {
                l = long.Parse(pCode);
            }
            catch
            {
                pG.Transform = oldMatrix;
                throw new errJAN13BadChar();
            }
            //バーコードが12桁だった場合はチェックデジットを求め、JANコードを作成する
            CheckDigit ck = new CheckDigit();

            string strJANcode;
            if (pCode.Length == 13)
            {
                if (pCode.Substring(12, 1) != ck.Modulus10W3(pCode.Substring(0, 12)))
                {
                    pG.Transform = oldMatrix;
                    throw new errJAN13CheckDigit();
                }
                strJANcode = pCode;
            }
            else if (pCode.Length == 12)
            {
                strJANcode = pCode + ck.Modulus10W3(pCode.Substring(0, 12));
            }
            else
            {
                pG.Transform = oldMatrix;
                throw new errJAN13BadLen();
            }

            //分割
            int left = int.Parse(strJANcode.Substring(0, 1));
            string leftSide = strJANcode.Substring(1, 6);
            string rightSide = strJANcode.Substring(7, 6);

            //画質に合わせたバーの幅
            //算出した後にピクセル数をカウントして合わせる。

            pMinLineWidth += (float)(((float)ShiroBarChousei + (float)KuroBarChousei) / (float)pG.DpiX) * 2.54f;

            //バーの幅調整
            float x = pMinLineWidth;
            float y = pMinLineWidth * 2.5f;
            if (pMinLineWidth % 2 != 0)
            {
                y = pMinLineWidth * 3;
            }
            float[] unitWidth = new float[] { x, y };


            int[] firstCharLocation = { 0, 11, 13, 14, 19, 25, 28, 21, 22, 26 };
            int[,] left_A_B_Charset = { { 13, 25, 19, 61, 35, 49, 47, 59, 55, 11 }, { 39, 51, 27, 33, 29, 57, 5, 17, 9, 23 } };
            int[] right_C_Charset = { 114, 102, 108, 66, 92, 78, 80, 68, 72, 116 };

            float preHeight;
            if (pKintou == false)
            {
                preHeight = cm.CmTo(pG, 0.15f);
            }
            else
            {
                preHeight = 0;
            }

            // Two passes over the same 95-module walk: with z = 0 nothing is drawn and preX only
            // measures the width at a module width of 1 plus the adjustment; with z = 1 every
            // drawing call runs at the width chosen at the end of pass 0.
            for (int z = 0; z < 2; z++)
            {
                //まず、線の太さを決め、全体の横幅を確定させる。
                //1桁を95にした際に、横幅がwidthを超えないか確認する。
                if (z == 0)
                {
                    //最小値は1
                    pMinLineWidth = 1;
                    //黒と白を調整する
                    pMinLineWidth += (float)(((float)ShiroBarChousei + (float)KuroBarChousei) / (float)pG.DpiX) * 2.54f;
                }
                //調整しないとゴミがでる

                x = pMinLineWidth;
                y = pMinLineWidth * 2.5f;
                if (pMinLineWidth % 2 != 0)
                {
                    y = pMinLineWidth * 3;
                }
                unitWidth[0] = x;
                unitWidth[1] = y;

                // preX is an offset from pX here, not an absolute X, and restarts at 0 in each
                // pass.
                float preX = 0;

                //text印刷
                if (z >= 1 && pTw == true && pKintou == false)
                {
                    pG.DrawString(strJANcode.Substring(0, 1), pFont, Brushes.Black, pX + preX - cm.CmTo(pG, 0.3f), pY + pHeight + cm.CmTo(pG, 0.01f));
                }
                for (int i = 0; i < 3; i++)
                {
                    int p = 0;
                    // Every drawing call in the walk is gated on z >= 1, so pass 0 only moves preX
                    // forward.
                    if (z >= 1 && (i == 0 || i == 2))
                    {
                        for (int j = 0; j < unitWidth[p]; j++)
                        {
                            pG.DrawLine(new Pen(Brushes.Black), pX + preX + j, pY, pX + preX + j, pY + pHeight + preHeight);
                        }
                    }
                    preX += unitWidth[p];
                }

                //左側
                int charPattern = 32;
                for (int j = 0; j < leftSide.Length; j++)
                {
                    //text印刷
                    if (z >= 1 && pTw == true && pKintou == false)
                    {
                        pG.DrawString(leftSide.Substring(j, 1), pFont, Brushes.Black, pX + preX, pY + pHeight + cm.CmTo(pG, 0.01f));
                    }
                    int abFlag = 0;
                    if ((firstCharLocation[left] & (charPattern >> j)) != 0) abFlag = 1;
                    int intChar = int.Parse(leftSide.Substring(j, 1));
                    int bitPattern = 64;
                    for (int i = 0; i < 7; i++)
                    {
                        if (z >= 1 && (left_A_B_Charset[abFlag, intChar] & (bitPattern >> i)) != 0)
                        {
                            for (int k = 0; k < unitWidth[0]; k++)
                            {
                                pG.DrawLine(new Pen(Brushes.Black), pX + preX + k, pY, pX + preX + k, pY + pHeight);
                            }
                        }
                        preX += unitWidth[0];
                    }
                }

                //中央文字
                for (int i = 0; i < 5; i++)
                {
                    int p = 0;
                    if (z >= 1 && (i == 1 || i == 3))
                    {
                        for (int j = 0; j < unitWidth[p]; j++)
                        {
                            pG.DrawLine(new Pen(Brushes.Black), pX + preX + j, pY, pX + preX + j, pY + pHeight + preHeight);
                        }
                    }
                    preX += unitWidth[p];
                }

                //右側
                for (int j = 0; j < rightSide.Length; j++)
                {
                    //text印刷
                    if (z >= 1 && pTw == true && pKintou == false)
                    {
                        pG.DrawString(rightSide.Substring(j, 1), pFont, Brushes.Black, pX + preX, pY + pHeight + cm.CmTo(pG, 0.01f));
                    }

                    int intChar = int.Parse(rightSide.Substring(j, 1));
                    int bitPattern = 64;
                    for (int i = 0; i < 7; i++)
                    {
                        if (z >= 1 && (right_C_Charset[intChar] & (bitPattern >> i)) != 0)
                        {
                            for (int k = 0; k < unitWidth[0]; k++)
                            {
                                pG.DrawLine(new Pen(Brushes.Black), pX + preX + k, pY, pX + preX + k, pY + pHeight);
                            }
                        }
                        preX += unitWidth[0];
                    }
                }

                //終了文字
                for (int i = 0; i < 3; i++)
                {
                    int p = 0;
                    if (z >= 1 && (i == 0 || i == 2))
                    {
                        for (int j = 0; j < unitWidth[p]; j++)
                        {
                            pG.DrawLine(new Pen(Brushes.Black), pX + preX + j, pY, pX + preX + j, pY + pHeight + preHeight);
                        }
                    }
                    preX += unitWidth[p];
                }

                //均等割付描画
                if (z >= 1 && pTw == true && pKintou == true)
                {
                    // preX already is the width of the barcode, because it counts from 0.
                    float partWidth = (preX - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (strJANcode.Length - 1);
                    for (int i = 0; i < strJANcode.Length; i++)
                    {
                        pG.DrawString(strJANcode.Substring(i, 1), pFont, Brushes.Black, pX + i * partWidth + cm.CmTo(pG, 0.05f), pY + pHeight + cm.CmTo(pG, 0.01f));

                    }
                }

                if (z == 0)
                {
                    //次に1桁を95基準とする。
                    pMinLineWidth = (int)(pWidth / preX);
                    // The module width becomes the whole number of times the pass-0 width fits in
                    // pWidth; with no adjustment and pWidth 400, preX is 95, 400 / 95 = 4.21
                    // truncates to 4, and pass 1 draws 380 pixels. If pWidth is under the pass-0
                    // width the result is 0 and is raised to 1, so the barcode is then wider than
                    // pWidth.
                    if (pMinLineWidth == 0)
                    {
                        pMinLineWidth = 1;
                    }
                    //黒と白を調整する
                    pMinLineWidth += (float)(((float)ShiroBarChousei + (float)KuroBarChousei) / (float)pG.DpiX) * 2.54f;

                }
            }

            //サンプル印刷
            if (!cm.Seihin)
            {
                // As in the other renderers, the red SAMPLE text appears unless cm.Seihin is true.
                pG.DrawString("SAMPLE", new Font("Times New Roman", 12, FontStyle.Bold), Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14));
            }

            //Transform戻し
            pG.Transform = oldMatrix;

        }

    }

    #endregion
}
