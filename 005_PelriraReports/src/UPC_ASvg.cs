/*
 * Writes a UPC-A barcode as SVG line and text elements through a PmSvgOutput. A Draw call first
 * stores the origin, code and size in fields. It then calls pDraw, which validates the digits and
 * checks or appends the check digit. pDraw walks the whole symbol twice: the first pass, at a line
 * width of 1, only measures the symbol's width in pixels, and the second derives a whole-pixel
 * line width from the requested width and writes the bars and digits. X values are emitted in
 * pixels at 96 per inch from a millimetre origin, Y values in millimetres.
 */
using System;
using System.Drawing;
using Pelrira.BarCode;

namespace Pelrira.Reports
{
    /// <summary>
    /// UPC-AをSVG出力する為のクラス
    /// </summary>
    class UPC_ASvg : Pelrira.BarCode.IBarCode
    {

        //イメージ出力
        private Graphics pG;
        
        //Svg出力
        private PmSvgOutput pOutput;

        //共通部品
        private Pelrira.BarCode.Common cm = new Pelrira.BarCode.Common();

        //===============================
        //プロパティ
        //===============================
        //描画座標
        private float pX;    //X座標
        /// <summary>
        /// pX and pY are millimetres: pX is turned into pixels (pX / 25.4 * 96) for every X
        /// attribute, while pY is written as is with an mm suffix.
        /// </summary>
        private float pY;    //Y座標

        //バーデータ
        private string pCode = ""; //バーコードデータ

        //均等配置フラグ
        private bool pKintou;
        /// <summary>
        /// 文字列を均等配置するかどうかを取得/設定します
        /// </summary>
        public bool TextKintou
        {
            // When true, pDraw skips the digit text placed beside each group of bars and instead
            // spreads all twelve digits evenly under the symbol; the guard bars then get no extra
            // length either.
            get
            {
                return pKintou;
            }
            set
            {
                pKintou = value;
            }
        }


        //文字列出力フラグ
        private bool pTw = true;
        /// <summary>
        /// 文字列の出力フラグを取得/設定します
        /// </summary>
        public bool TextWrite
        {
            // When false, pDraw writes no text elements at all, whichever layout TextKintou
            // selects.
            get
            {
                return pTw;
            }
            set
            {
                pTw = value;
            }
        }

        //縮尺
        private float pScale = 1;

        /// <summary>
        ///バーコード描画スケールを取得/設定します。
        ///初期値は、1.0です。
        ///1以上の値は拡張を意味し、1.0以下の値は縮小を意味します。
        /// </summary>
        public float DrawScale
        {
            get
            {
                return pScale;
            }
            set
            {
                pScale = value;
            }
        }


        //フォント
        private Font pFont = new Font("Arial", 9);

        /// <summary>
        /// 文字列フォントを取得/設定します。
        /// 初期値は、Arial 9ポイント です。
        /// </summary>
        public Font TextFont
        {
            // pDraw treats Size as points, both when it works out the text baseline in millimetres
            // and when it writes the size with a pt suffix.
            get
            {
                return pFont;
            }
            set
            {
                pFont = value;
            }
        }

        //回転角度
        private float pAngle;
        /// <summary>
        /// バーコードの回転角度を取得/設定します
        /// </summary>
        public float RotateAngle
        {
            get
            {
                return pAngle;
            }
            set
            {
                pAngle = value;
            }
        }


        //幅サイズ
        private float pWidth;

        //高さサイズ
        private float pHeight;


        //UPC-A固有プロパティ。
        private bool pDispStartStopCode;
        /// <summary>
        /// スタート/ストップコードの出力有無を取得/設定します。
        /// </summary>
        public bool DispStartStopCode
        {
            get
            {
                return pDispStartStopCode;
            }
            set
            {
                pDispStartStopCode = value;
            }
        }


        //黒Bar調整値
        private float pKuroBarChousei;

        /// <summary>
        /// 黒バーの補正値を取得/設定します。
        /// 初期値は0です。
        /// </summary>
        public float KuroBarChousei
        {
            // Added to every black module width in both passes of pDraw, so it also enters the
            // measured width from which the line width is derived; with 0.5 here and a line width
            // of 2, a black module advances 2.5 px but is filled by three 1 px lines (offsets 0, 1
            // and 2).
            get
            {
                return pKuroBarChousei;
            }
            set
            {
                pKuroBarChousei = value;
            }
        }


        //白Bar調整値
        private float pShiroBarChousei;

        /// <summary>
        /// 白バーの補正値を取得/設定します。
        /// 初期値は0です。
        /// </summary>
        public float ShiroBarChousei
        {
            // Added to every white module width; white modules are never drawn, so this value only
            // moves the position of the bars that follow.
            get
            {
                return pShiroBarChousei;
            }
            set
            {
                pShiroBarChousei = value;
            }
        }

        /// <summary>
        /// バーコードの1ドットあたりの最小線幅
        /// </summary>
        private float pMinLineWidth = 1;

        /// <summary>
        /// 画像の解像度を取得/設定します
        /// </summary>
        public float ImgDpi { get; set; }

        /// <summary>
        /// 使用する画像の単位を取得/設定します
        /// </summary>
        public GraphicsUnit ImgDrawUnit { get; set; }




        //*********************************
        //コンストラクタ
        //*********************************
        /// <summary>
        /// UPC_A クラスのインスタンスを初期化し、 描画先となる Graphics オブジェクトの指定を行います
        /// </summary>
        /// <param name="g"></param>
        public UPC_ASvg(System.Drawing.Graphics g)
        {
            // The Graphics is only kept in pG; the drawing code in this class writes through
            // pOutput.
            pG = g;
        }

        public UPC_ASvg(PmSvgOutput output)
        {
            // Every Draw overload that produces output passes this object on to pDraw.
            pOutput = output;
        }

        #region "Draw"
        //*********************************
        //バーコード　デフォルト値で描画
        //*********************************
        /// <summary>
        /// バーコードをデフォルトの位置とサイズで描画します。
        /// </summary>
        /// <param name="code"></param>
        public void Draw(string code)
        {
            // The origin comes from cm.CmTo applied to 5 in millimetre units, the width from the
            // code's character count and the height from 1.5; all four fields are set before the
            // checks below run.
            pX = cm.CmTo(GraphicsUnit.Millimeter, 5);
            pY = cm.CmTo(GraphicsUnit.Millimeter, 5);
            pCode = code;
            pWidth = cm.CmTo(GraphicsUnit.Millimeter, pCode.Length);
            pHeight = cm.CmTo(GraphicsUnit.Millimeter, 1.5f);

            // An empty code or a non-positive height or width returns here, and nothing is
            // written.
            if (pCode == null) { return; }
            if (pCode == "") { return; }
            if (pHeight <= 0) { return; }
            if (pWidth <= 0) { return; }

            //実際の描画メソッドを呼び出します。
            pDraw(pOutput);
        }


        /// <summary>
        /// バーコードをを描画します
        /// </summary>
        /// <param name="code"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void Draw(string code, float x, float y, float width, float height)
        {
            // x, y and height are used as millimetres; width is also taken as millimetres, and the
            // first pass of pDraw converts it to pixels at 96 per inch.
            pX = x;
            pY = y;
            pCode = code;
            pWidth = width;
            pHeight = height;

            // The null check comes before any member of pCode is read, so a null code simply
            // returns; an empty code or a non-positive size also returns without output.
            if (pCode == null) { return; }
            if (pCode == "") { return; }
            if (pHeight <= 0) { return; }
            if (pWidth <= 0) { return; }

            //実際の描画メソッドを呼び出します
            pDraw(pOutput);
        }

        /// <summary>
        /// 画像への描画は行いません。
        /// </summary>
        /// <param name="code"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="imageFilePath"></param>
        public void Draw(string code, float x, float y, float width, float height, string imageFilePath)
        {

        }

        /// <summary>
        /// 高速描画は行いません。
        /// </summary>
        /// <param name="code"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void DrawDirect(string code, float x, float y, float width, float height)
        {

        }

        /// <summary>
        /// 画像への高速描画は行いません。
        /// </summary>
        /// <param name="code"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="imageFilePath"></param>
        public void DrawDirect(string code, float x, float y, float width, float height, string imageFilePath)
        {

        }



        /// <summary>
        /// 細線化バーコードを描画します
        /// </summary>
        /// <param name="code"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="minLineWidth"></param>
        /// <param name="height"></param>
        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
        {
            // The line width stored here does not carry over to pDraw, because the first pass of
            // pDraw overwrites pMinLineWidth.
            pX = x;
            pY = y;
            pCode = code;
            pMinLineWidth = minLineWidth;
            pHeight = height;

            if (pCode == null) { return; }
            if (pCode == "") { return; }
            if (pHeight <= 0) { return; }
            if (pMinLineWidth <= 0) { return; }

            pDrawDelicate();
        }


        /// <summary>
        /// 画像への細線化描画は行いません。
        /// </summary>
        /// <param name="code"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="minLineWidth"></param>
        /// <param name="height"></param>
        /// <param name="imageFilePath"></param>
        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height, string imageFilePath)
        {

        }



        /// <summary>
        /// 細線化描画ルーチン。処理はありません。
        /// </summary>
        private void pDrawDelicate()
        {
        }
        #endregion


        //*************************
        //UPC-A描画ルーチン
        //*************************
        private void pDraw(PmSvgOutput output)
        {
            //---------------------------
            //コード作成
            //---------------------------
            try
            {
                // The parse is done only to reject input: any string long.Parse cannot read, such
                // as one with letters or a value beyond the long range, is reported before the
                // length checks run.
                long.Parse(pCode);

            }
            catch
            {
                // The parse exception itself is dropped; only errUPC_ABadChar reaches the caller.
                throw new Pelrira.BarCode.errUPC_ABadChar();
            }


            //変数宣言
            Pelrira.BarCode.CheckDigit checkDigit = new Pelrira.BarCode.CheckDigit();
            // fullCode always ends up as 12 digits, the last one being the check digit; it
            // supplies the printed text and both six-digit halves.
            string fullCode;


            //引数長さチェック
            if (pCode.Length == 12)
            {
                //チェック
                if (pCode.Substring(11, 1) != checkDigit.Modulus10W3(pCode.Substring(0, 11))) {
                    // A 12-digit code must already carry the right check digit: its last character
                    // is compared with Modulus10W3 of the first eleven, and a mismatch raises
                    // errUPC_ACheckDigit.
                    throw new Pelrira.BarCode.errUPC_ACheckDigit();
                }
                fullCode = pCode;

            } else if (pCode.Length == 11) {
                //CD取得
                fullCode = pCode + checkDigit.Modulus10W3(pCode.Substring(0, 11));
            } else {
                // Any length other than 11 or 12 raises errUPC_ABadLen, so for example a 13-digit
                // string never reaches the bars.
                throw new Pelrira.BarCode.errUPC_ABadLen();
            }

            //左右のデータ
            string leftCode = fullCode.Substring(0, 6);
            // The first six digits are encoded with the left table and the last six, ending with
            // the check digit, with the right table.
            string rightCode = fullCode.Substring(6, 6);

            //               0     1    2    3    4    5    6    7     8    9
            int[] left = {  13,   25,  19,  61,  35,  49,  47,  59,  55,  11 };
            // Each table is indexed by the digit value and read as a 7-bit module pattern from bit
            // 64 down to bit 1, a set bit meaning a black module; a hypothetical entry of 96 would
            // give two black modules followed by five white ones.
            int[] right = { 114, 102, 108,  66,  92,  78,  80,  68,  72, 116 };


            //バーオブジェクト定義
            float[] obj =
            {
                     pMinLineWidth + KuroBarChousei,
                     pMinLineWidth * (float)2.5 + KuroBarChousei,
                     pMinLineWidth + ShiroBarChousei,
                     pMinLineWidth * (float)2.5 + ShiroBarChousei
                 };


            //'線幅設定-奇数時は３倍率に
            if (this.pMinLineWidth % 2 != 0) {
                //オブジェクトの幅設定（入力された線幅により黒線白線幅を調整）
                obj[1] = this.pMinLineWidth * 3f + this.KuroBarChousei;
                // The modulo test is on a float, so a width such as 1.5 also takes this branch
                // (1.5 % 2 is 1.5), as does any odd whole number.
                obj[3] = this.pMinLineWidth * 3f + this.ShiroBarChousei;
            }


            //X座標　初期化
            float po_x = pX;

            //ガードバーの延長量
            float po_guard = this.pKintou == false ? 1.5f : 0f;



            //全描画を二重で行う
            for (int cnt = 0; cnt < 2; cnt++) {

                // This discards whatever line width the instance held, so the measuring pass
                // always runs at width 1 plus the black and white adjustments.
                if (cnt == 0)
                {
                    //1回目は線幅1で全体の幅を求める
                    pMinLineWidth = 1;
                }



                //バーオブジェクト定義
                //初期値で用いる定義体
                obj[0] = pMinLineWidth + KuroBarChousei;
                // The widths are rebuilt on each pass because pMinLineWidth changes between
                // passes; with a derived width of 3 and no adjustments, black and white modules
                // are 3 px each.
                obj[1] = pMinLineWidth * (float)2.5 + KuroBarChousei;
                obj[2] = pMinLineWidth + ShiroBarChousei;
                obj[3] = pMinLineWidth * (float)2.5 + ShiroBarChousei;


                //'線幅設定-奇数時は３倍率に
                if (this.pMinLineWidth % 2 != 0)
                {
                    //オブジェクトの幅設定（入力された線幅により黒線白線幅を調整）
                    obj[1] = this.pMinLineWidth * 3f + this.KuroBarChousei;
                    obj[3] = this.pMinLineWidth * 3f + this.ShiroBarChousei;
                }


                //X座標　初期化
                po_x = 0;


                //開始コードの描画
                if (cnt == 1 && this.pTw == true && this.pKintou == false) {

                    // po_x is still 0 here, so the leading digit is placed 11.34 px to the left of
                    // the barcode origin, ahead of the start guard.
                    output.WriteStartElement(PmSvgNode.Text);
                    // The baseline is 0.04 mm below the bars, plus the font size converted from
                    // points to millimetres, minus 0.064 mm per point; for 9 pt that is 0.04 +
                    // 3.175 - 0.576, about 2.64 mm below pY + pHeight. Every text element in this
                    // method uses the same formula.
                    output.WriteAttribute(PmSvgAttr.Y, Convert.ToString(pY + pHeight + .04f + pFont.Size / 72 * 25.4f - pFont.Size * (float)0.032 * 2) + "mm");
                    output.WriteAttribute(PmSvgAttr.X, Convert.ToString((pX / 25.4 * 96 + po_x) - 11.34000015258789) + "px");
                    // Language id 1033 asks for the family name in English (United States).
                    output.WriteAttribute(PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
                    output.WriteAttribute(PmSvgAttr.FontSize, Convert.ToString(pFont.Size) + "pt");

                    // Bold fonts get a Color attribute and a Bold attribute of 70; other fonts get
                    // only PaintColor; both are black.
                    if (this.pFont.Bold == true) {
                        output.WriteAttribute(PmSvgAttr.Color, "black");
                        output.WriteAttribute(PmSvgAttr.Bold, "70");
                    } else {
                        output.WriteAttribute(PmSvgAttr.PaintColor, "black");
                    }

                    //斜体
                    if (this.pFont.Italic == true) {
                        output.WriteAttribute(PmSvgAttr.Italic, "italic");
                    }

                    //取り消し線
                    if (this.pFont.Strikeout == true) {
                        // Strikeout together with underline goes into one Strikeout attribute
                        // holding both keywords; underline alone uses the Underline attribute
                        // instead.
                        if (this.pFont.Underline == true) {
                            output.WriteAttribute(PmSvgAttr.Strikeout, "line-through underLine");
                        } else {
                            output.WriteAttribute(PmSvgAttr.Strikeout, "line-through");
                        }

                    } else {   //下線
                        if (this.pFont.Underline == true) {
                            output.WriteAttribute(PmSvgAttr.Underline, "underLine");
                        }
                    }
                    //>を出力
                    output.Write(">");
                    //文字列出力
                    output.Write(fullCode.Substring(0, 1));
                    //閉じるタグ
                    output.WriteEndElement(PmSvgNode.Text);

                }



                //-------------------
                //スタートコード開始
                //-------------------

                for (int i = 0; i < 3; i++) {

                    // co and su select the black (obj[0]) and white (obj[2]) widths; the start
                    // guard alternates black, white, black for i = 0, 1, 2.
                    int co = 0;
                    int su = 2;

                    if (cnt == 1 && i % 2 == 0) {
                        // Each black guard module is filled with 1 px lines at every whole-pixel
                        // offset below obj[0]; these lines run po_guard millimetres further down
                        // than the data bars.
                        for (int j = 0; j < obj[co]; j++) {
                            output.WriteStartElement(PmSvgNode.Line);
                            output.WriteAttribute(PmSvgAttr.StartX, Convert.ToString(pX / 25.4 * 96 + po_x + j) + "px");
                            output.WriteAttribute(PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                            output.WriteAttribute(PmSvgAttr.EndX, Convert.ToString(pX / 25.4 * 96 + po_x + j) + "px");
                            output.WriteAttribute(PmSvgAttr.EndY, Convert.ToString(pY + pHeight + po_guard) + "mm");
                            output.WriteAttribute(PmSvgAttr.Color, "black");
                            output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                            output.WriteEndElement(null);
                        }
                    }
                    if (i % 2 == 0)
                    {
                        po_x = po_x + obj[co];
                    }
                    else
                    {
                        // Both passes advance po_x by the same rules, so the total from pass 0 is
                        // the width of this same layout at line width 1.
                        po_x = po_x + obj[su];
                    }
                }


                //左バーコードを印字
                for (int i = 0; i < leftCode.Length; i++) {

                    //文字出力
                    if (i > 0 && cnt == 1 && this.pTw == true && this.pKintou == false) {
                        // i starts at 1 because the first left digit was already printed before
                        // the start guard; each remaining left digit is placed at the left edge of
                        // its seven modules, ahead of its bars.
                        output.WriteStartElement(PmSvgNode.Text);
                        output.WriteAttribute(PmSvgAttr.Y, Convert.ToString(pY + pHeight + .04f + pFont.Size / 72 * 25.4f - pFont.Size * (float)0.032 * 2) + "mm");
                        output.WriteAttribute(PmSvgAttr.X, Convert.ToString(pX / 25.4 * 96 + po_x) + "px");
                        output.WriteAttribute(PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
                        output.WriteAttribute(PmSvgAttr.FontSize, Convert.ToString(pFont.Size) + "pt");

                        //太字
                        if (this.pFont.Bold == true) {
                            output.WriteAttribute(PmSvgAttr.Color, "black");
                            output.WriteAttribute(PmSvgAttr.Bold, "70");
                        } else {
                            output.WriteAttribute(PmSvgAttr.PaintColor, "black");
                        }

                        //斜体
                        if (this.pFont.Italic == true) {
                            output.WriteAttribute(PmSvgAttr.Italic, "italic");
                        }

                        //取り消し線
                        if (this.pFont.Strikeout == true) {
                            if (this.pFont.Underline == true) {
                                output.WriteAttribute(PmSvgAttr.Strikeout, "line-through underLine");
                            } else {
                                output.WriteAttribute(PmSvgAttr.Strikeout, "line-through");
                            }

                        } else {   //下線
                            if (this.pFont.Underline == true) {
                                output.WriteAttribute(PmSvgAttr.Underline, "underLine");
                            }
                        }
                        //>を出力
                        output.Write(">");
                        //文字列出力
                        output.Write(leftCode.Substring(i, 1));
                        //閉じるタグ
                        output.WriteEndElement(PmSvgNode.Text);

                    }



                    //バー出力
                    int nnn = int.Parse(leftCode.Substring(i, 1));
                    // Each digit takes seven modules, tested from bit 64 down to bit 1 of its
                    // table entry.
                    for (int j = 0; j < 7; j++) {

                        // Lines are written only in pass 1, but po_x still advances in pass 0
                        // through the branch below.
                        if (cnt == 1 && (left[nnn] & (64 >> j)) != 0) {

                            // A black module is filled with obj[0] vertical lines one pixel apart,
                            // each stroked 1 px wide.
                            for (int k = 0; k < obj[0]; k++) {
                                output.WriteStartElement(PmSvgNode.Line);
                                output.WriteAttribute(PmSvgAttr.StartX, Convert.ToString(pX / 25.4 * 96 + po_x + k) + "px");
                                output.WriteAttribute(PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                                output.WriteAttribute(PmSvgAttr.EndX, Convert.ToString(pX / 25.4 * 96 + po_x + k) + "px");
                                output.WriteAttribute(PmSvgAttr.EndY, Convert.ToString(pY + pHeight) + "mm");
                                output.WriteAttribute(PmSvgAttr.Color, "black");
                                output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                                output.WriteEndElement(null);
                            }
                        }
                        // The position advances by obj[0] on a black module and by obj[2] on a
                        // white one, so the adjustments follow the colour.
                        if ((left[nnn] & (64 >> j)) != 0) {
                            po_x += obj[0];
                        } else {
                            po_x += obj[2];
                        }
                    }
                }

                //--------------------
                //中間コード開始
                //--------------------
                for (int i = 0; i < 5; i++) {

                    // The centre guard runs white, black, white, black, white for i = 0 to 4, so
                    // here the black modules are the odd indices, unlike in the start and stop
                    // guards.
                    int co = 0;
                    int su = 2;

                    if (cnt == 1 && i % 2 != 0) {
                        // These black modules are lengthened by po_guard, the same as the start
                        // and stop guard bars.
                        for (int j = 0; j < obj[co]; j++) {
                            output.WriteStartElement(PmSvgNode.Line);
                            output.WriteAttribute(PmSvgAttr.StartX, Convert.ToString(pX / 25.4 * 96 + po_x + j) + "px");
                            output.WriteAttribute(PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                            output.WriteAttribute(PmSvgAttr.EndX, Convert.ToString(pX / 25.4 * 96 + po_x + j) + "px");
                            output.WriteAttribute(PmSvgAttr.EndY, Convert.ToString(pY + pHeight + po_guard) + "mm");
                            output.WriteAttribute(PmSvgAttr.Color, "black");
                            output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                            output.WriteEndElement(null);
                        }
                    }
                    if (i % 2 != 0) {
                        po_x = po_x + obj[co];
                    } else {
                        po_x = po_x + obj[su];
                    }
                }


                //右バーコードを印字
                for (int i = 0; i < rightCode.Length; i++) {

                    // The test i < rightCode.Length - 1 skips the last right digit, the check
                    // digit, which is printed after the stop guard instead.
                    if (i < rightCode.Length - 1 && cnt == 1 && this.pTw == true && this.pKintou == false) {
                        //文字出力
                        output.WriteStartElement(PmSvgNode.Text);
                        output.WriteAttribute(PmSvgAttr.Y, Convert.ToString(pY + pHeight + .04f + pFont.Size / 72 * 25.4f - pFont.Size * (float)0.032 * 2) + "mm");
                        output.WriteAttribute(PmSvgAttr.X, Convert.ToString(pX / 25.4 * 96 + po_x) + "px");
                        output.WriteAttribute(PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
                        output.WriteAttribute(PmSvgAttr.FontSize, Convert.ToString(pFont.Size) + "pt");

                        //太字
                        if (this.pFont.Bold == true) {
                            output.WriteAttribute(PmSvgAttr.Color, "black");
                            output.WriteAttribute(PmSvgAttr.Bold, "70");
                        } else {
                            output.WriteAttribute(PmSvgAttr.PaintColor, "black");
                        }

                        //斜体
                        if (this.pFont.Italic == true) {
                            output.WriteAttribute(PmSvgAttr.Italic, "italic");
                        }

                        //取り消し線
                        if (this.pFont.Strikeout == true) {
                            if (this.pFont.Underline == true) {
                                output.WriteAttribute(PmSvgAttr.Strikeout, "line-through underLine");
                            } else {
                                output.WriteAttribute(PmSvgAttr.Strikeout, "line-through");
                            }

                        } else {   //下線
                            if (this.pFont.Underline == true) {
                                output.WriteAttribute(PmSvgAttr.Underline, "underLine");
                            }
                        }
                        //>を出力
                        output.Write(">");
                        //文字列出力
                        output.Write(rightCode.Substring(i, 1));
                        //閉じるタグ
                        output.WriteEndElement(PmSvgNode.Text);
                    }






                    //バー出力
                    int nnn = int.Parse(rightCode.Substring(i, 1));
                    for (int j = 0; j < 7; j++) {

                        // Right-half modules use the right table but the same widths and the same
                        // bar height as the left half, with no guard extension.
                        if (cnt == 1 && (right[nnn] & (64 >> j)) != 0) {

                            for (int k = 0; k < obj[0]; k++) {
                                output.WriteStartElement(PmSvgNode.Line);
                                output.WriteAttribute(PmSvgAttr.StartX, Convert.ToString(pX / 25.4 * 96 + po_x + k) + "px");
                                output.WriteAttribute(PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                                output.WriteAttribute(PmSvgAttr.EndX, Convert.ToString(pX / 25.4 * 96 + po_x + k) + "px");
                                output.WriteAttribute(PmSvgAttr.EndY, Convert.ToString(pY + pHeight) + "mm");
                                output.WriteAttribute(PmSvgAttr.Color, "black");
                                output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                                output.WriteEndElement(null);
                            }
                        }
                        if ((right[nnn] & (64 >> j)) != 0) {
                            po_x += obj[0];
                        } else {
                            po_x += obj[2];
                        }
                    }
                }


                //--------------------------------
                //ストップコードの開始
                //--------------------------------
                for (int i = 0; i < 3; i++) {

                    // The stop guard repeats the start guard, black, white, black, and leaves po_x
                    // at the full symbol width.
                    int co = 0;
                    int su = 2;

                    if (cnt == 1 && i % 2 == 0) {
                        for (int j = 0; j < obj[co]; j++) {
                            output.WriteStartElement(PmSvgNode.Line);
                            output.WriteAttribute(PmSvgAttr.StartX, Convert.ToString(pX / 25.4 * 96 + po_x + j) + "px");
                            output.WriteAttribute(PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                            output.WriteAttribute(PmSvgAttr.EndX, Convert.ToString(pX / 25.4 * 96 + po_x + j) + "px");
                            output.WriteAttribute(PmSvgAttr.EndY, Convert.ToString(pY + pHeight + po_guard) + "mm");
                            output.WriteAttribute(PmSvgAttr.Color, "black");
                            output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                            output.WriteEndElement(null);
                        }
                    }
                    if (i % 2 == 0) {
                        po_x = po_x + obj[co];
                    } else {
                        po_x = po_x + obj[su];
                    }
                }



                //終了コードの描画
                if (cnt == 1 && this.pTw == true && this.pKintou == false)
                {
                    //--------------------------
                    //文字列出力ここから
                    //--------------------------
                    output.WriteStartElement(PmSvgNode.Text);
                    output.WriteAttribute(PmSvgAttr.Y, Convert.ToString(pY + pHeight + .04f + pFont.Size / 72 * 25.4f - pFont.Size * (float)0.032 * 2) + "mm");
                    // po_x now holds the full symbol width, so the check digit lands 5.67 px to
                    // the right of the last bar.
                    output.WriteAttribute(PmSvgAttr.X, Convert.ToString(pX / 25.4 * 96 + po_x + 5.670000076293945) + "px");
                    output.WriteAttribute(PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
                    output.WriteAttribute(PmSvgAttr.FontSize, Convert.ToString(pFont.Size) + "pt");

                    //太字
                    if (this.pFont.Bold == true) {
                        output.WriteAttribute(PmSvgAttr.Color, "black");
                        output.WriteAttribute(PmSvgAttr.Bold, "70");
                    } else {
                        output.WriteAttribute(PmSvgAttr.PaintColor, "black");
                    }

                    //斜体
                    if (this.pFont.Italic == true) {
                        output.WriteAttribute(PmSvgAttr.Italic, "italic");
                    }

                    //取り消し線
                    if (this.pFont.Strikeout == true) {
                        if (this.pFont.Underline == true) {
                            output.WriteAttribute(PmSvgAttr.Strikeout, "line-through underLine");
                        } else {
                            output.WriteAttribute(PmSvgAttr.Strikeout, "line-through");
                        }

                    } else {   //下線
                        if (this.pFont.Underline == true) {
                            output.WriteAttribute(PmSvgAttr.Underline, "underLine");
                        }
                    }
                    //>を出力
                    output.Write(">");
                    //文字列出力
                    output.Write(fullCode.Substring(fullCode.Length - 1, 1));
                    //閉じるタグ
                    output.WriteEndElement(PmSvgNode.Text);
                }



                //-------------------------------
                //均等配置処理
                //-------------------------------

                if (cnt == 1 && this.pTw == true && this.pKintou == true) {

                    //文字列全体で等間隔の文字列を置く
                    float po_barinterval = (float)((po_x - pFont.SizeInPoints / 72 * 96 - 3.78f) / (fullCode.Length - 1));

                    //文字列出力
                    for (int i = 0; i < fullCode.Length; i++) {

                        // The interval is the symbol width po_x, minus the font size in pixels
                        // (points / 72 * 96) and 3.78 px, divided by 11 gaps for the 12 digits; at
                        // line width 1 with no adjustments and a 9 pt font this is (95 - 12 -
                        // 3.78) / 11, about 7.2 px.
                        output.WriteStartElement(PmSvgNode.Text);
                        output.WriteAttribute(PmSvgAttr.Y, Convert.ToString(pY + pHeight + .04f + pFont.Size / 72 * 25.4f - pFont.Size * (float)0.032 * 2) + "mm");
                        // Digit i is placed at the origin in pixels plus i intervals plus 1.89 px,
                        // so the first digit starts just right of the origin.
                        output.WriteAttribute(PmSvgAttr.X, Convert.ToString(pX / 25.4 * 96 + i * po_barinterval + 1.8899999856948853) + "px");
                        output.WriteAttribute(PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
                        output.WriteAttribute(PmSvgAttr.FontSize, Convert.ToString(pFont.Size) + "pt");

                        //太字
                        if (this.pFont.Bold == true) {
                            output.WriteAttribute(PmSvgAttr.Color, "black");
                            output.WriteAttribute(PmSvgAttr.Bold, "70");
                        } else {
                            output.WriteAttribute(PmSvgAttr.PaintColor, "black");
                        }

                        //斜体
                        if (this.pFont.Italic == true) {
                            output.WriteAttribute(PmSvgAttr.Italic, "italic");
                        }

                        //取り消し線
                        if (this.pFont.Strikeout == true) {
                            if (this.pFont.Underline == true) {
                                output.WriteAttribute(PmSvgAttr.Strikeout, "line-through underLine");
                            } else {
                                output.WriteAttribute(PmSvgAttr.Strikeout, "line-through");
                            }

                        } else {   //下線
                            if (this.pFont.Underline == true) {
                                output.WriteAttribute(PmSvgAttr.Underline, "underLine");
                            }
                        }
                        //>を出力
                        output.Write(">");
                        //文字列出力
                        output.Write(fullCode.Substring(i, 1));
                        //閉じるタグ
                        output.WriteEndElement(PmSvgNode.Text);
                    }
                }

                // The new width is the requested width in pixels divided by the measured width,
                // truncated to a whole number; with pWidth 38 mm (about 143.6 px) and a measured
                // 95 px, 143.6 / 95 is 1.51, so modules are 1 px and the symbol drawn is about 95
                // px wide, narrower than requested.
                if (cnt == 0)
                {
                    //画像のバーコードから新たな線幅を決める
                    pMinLineWidth = (int)(((pWidth / 25.4 * 96) / po_x));

                    // A requested width smaller than the measured one truncates to 0; raising it
                    // to 1 lets the second pass still draw, and the symbol then comes out wider
                    // than pWidth.
                    if (pMinLineWidth == 0) { pMinLineWidth = 1; }
                }
            }
        }


    }
}
