/*
 * Draws a bar code made of four bar shapes from a string of digits, hyphens and letters, onto a
 * caller's Graphics, into an image file, or into an SVG file. Draw stores position, code and point
 * size in fields and calls pDraw, which lays out a start pattern, exactly 20 data slots, a check
 * symbol and a stop pattern through WriteBar. WriteSVG sets the same fields and calls pWriteSVG,
 * which repeats that layout, with WriteBarSvg writing SVG lines through pSvg. The bar writers read
 * pG, pY and pPoint from the fields, so those are set before any bar is written. Image and SVG
 * output swap pG for a bitmap's Graphics during the call and restore it afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
using System.Xml;

namespace Pelrira.BarCode
{
    internal class YubinCustomer
    {
        /// <summary>
        /// Null when the image-file constructor is used. pDraw (for image output) and pWriteSVG
        /// swap in a bitmap's Graphics and restore the previous value both on their normal exit and
        /// on their bad-character exit.
        /// </summary>
        private Graphics pG = null;         //System.Drawing.Graphics
        private float pX = 0;               // x 座標 （単位：ｍｍ）
        private float pY = 0;               // y 座標 （単位：ｍｍ）
        /// <summary>
        /// Every bar size scales with this value. Draw overwrites it on each call and returns
        /// without drawing when it is zero or negative.
        /// </summary>
        private float pPoint = 8.5F;        // 文字ポイント（７．１　８．５　９．５　１０）

        private float pAngle = 0;           // 回転角度
        private string pCode = "";          // コード値
        private Common cm = new Common();

        private string pFilePath = null;    // 新規ファイル名（絶対パス）
        /// <summary>
        /// pWriteSVG sets this to the writer it opens, and WriteBarSvg writes its line elements
        /// into whatever this holds.
        /// </summary>
        private XmlTextWriter pSvg = null;    // ＸＭＬ形式で書き出す

        /// <summary>
        /// Every bitmap bar gets pKuroBarChousei × 0.001 cm (through CmTo) added to its width; for
        /// example 0.5 widens each bar by 0.0005 cm. WriteBarSvg does not read it.
        /// </summary>
        private float pKuroBarChousei = 0;  // 黒バーの太さ調整

        /// <summary>
        /// pDraw uses this only together with a nonzero rotation on the caller's Graphics.
        /// </summary>
        private float _scale = 1;   //コードの拡大率


        /// <summary>
        /// This is the default output path from the image constructor. pImgFilePath is the path in
        /// effect for the current Draw call, which a non-null per-call path overrides, and pDraw
        /// produces an image only when it is non-null.
        /// </summary>
        private string _imgFilePath = null;
        private string pImgFilePath = null;
        System.Drawing.Imaging.ImageFormat _imgFormat = System.Drawing.Imaging.ImageFormat.Png;
        GraphicsUnit _unit;

        /// <summary>
        /// Draws straight onto g. No default image path is set here and cm.dpi is left unchanged.
        /// </summary>
        public YubinCustomer(Graphics g)
        {
            pG = g;
            cm = new Common();
            _imgFilePath = null;
            _imgFormat = ImageFormat.Png;
            _unit = GraphicsUnit.Millimeter;
        }

        /// <summary>
        /// 画像ファイル出力用のコンストラクタ
        /// </summary>
        /// <param name="imgFilePath">画像ファイルのパス</param>
        /// <param name="imgFormat">画像のフォーマット（形式）</param>
        public YubinCustomer(string imgFilePath, ImageFormat imgFormat)
        {
            cm = new Common();
            // pG stays null in this constructor, so drawing relies on imgFilePath (or a per-call
            // path) being non-null to get a canvas.
            cm.dpi = 600;
            _imgFilePath = imgFilePath;
            _imgFormat = imgFormat;
            _unit = GraphicsUnit.Millimeter;
        }

        /// <summary>
        /// バーコード本体の線を太くする（普通は0ですが、時々-0.5~0.5辺りの値を使います）
        /// </summary>
        public float KuroBarChousei { set { pKuroBarChousei = value; } get { return pKuroBarChousei; } }
        /// <summary>
        /// A second name for pKuroBarChousei; setting either property changes both.
        /// </summary>
        public float BlackBarAdjusterByDot { set { pKuroBarChousei = value; } get { return pKuroBarChousei; } }

        /// <summary>
        /// バーコードを回転させます
        /// </summary>
        public float RotateAngle { set { pAngle = value; } get { return pAngle; } }

        /// <summary>
        /// コードを拡大する係数（1のときは拡大しない）
        /// </summary>
        internal float DrawScale { get { return _scale; } set { _scale = value; } }
        /// <summary>
        /// Reads and writes cm.dpi directly. On the image path, Draw substitutes 600 for a value of
        /// 0.
        /// </summary>
        public float ImgDpi { set { cm.dpi = value; } get { return cm.dpi; } }

        /// <summary>
        /// Still writes an image file when the constructor supplied a default path.
        /// </summary>
        public void Draw(string code,float x,float y,float point)
        {
            Draw(code, x, y, point, null);
        }

        public void Draw(string code, float x, float y, float point, string imgFilePath)
        {
            Common cm_clone = null;
            this.pX = x;
            this.pY = y;
            this.pCode = code;
            this.pPoint = point;

            // An empty code or a non-positive point returns before anything is drawn, though the
            // position, code and point fields have already been overwritten.
            if (pCode == "") { return; }
            if (pPoint <= 0) { return; }

            this.pImgFilePath = _imgFilePath;
            if (imgFilePath != null) { this.pImgFilePath = imgFilePath; }

            // For image output, cm.Clone() is taken before dpi falls back to 600 and is assigned
            // back to cm after drawing. The origin is reset to 0,0 because the symbol gets its own
            // canvas.
            if (this.pImgFilePath!=null)
            {
                cm_clone = cm.Clone();
                if (cm.dpi == 0) { cm.dpi = 600; }
                this.pX = 0;
                this.pY = 0;
            }
            pDraw();
            if (this.pImgFilePath != null)
            {
                cm = cm_clone;
            }

        }

		private void pDraw()
		{
            // Refuses to draw when cm flags an expired trial or a stopped license; nothing has
            // been drawn at that point.
            if (cm.flgDateOut)
            {
                throw new Exception("試用期間が終了しています。");
            }
            if (cm.flgStopLicense)
            {
                throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
            }

            float NipponPointHosei2 = 0.6f;

            //描画領域の高さを算出する
            float PosY_Moji = 3.6f * pPoint / 10f + pY + 1.0f;

            //バーコードの最大横幅を算出する
            float PosX_MaxMojiEnd;
            // Canvas width estimate: 260 bar widths of 0.6 × point / 10 mm plus pX, which is 156
            // at point 10 with pX 0. A full symbol has 67 bars (2 start, 60 data, 3 check, 2 stop)
            // at a pitch of two bar widths, 134 widths in all.
            PosX_MaxMojiEnd = 0.6f * pPoint / 10f * 260f + this.pX;

            //バーコードの高さを算出する
            float barcodeHeight;
            // This equals the full bar height, 3.6 at point 10. PosY_Moji above adds pY and 1
            // more, giving 4.6 at point 10 with pY 0.
            barcodeHeight = 3.6f * pPoint / 10f;

            this._unit = GraphicsUnit.Millimeter;
            Bitmap bm = null;
            Graphics pgOld = null;
            // The caller's pG is parked in pgOld while GetCanvasAndGraphics supplies a bitmap and
            // Graphics. It receives the width and height estimates by ref, along with cm.dpi × 10.
            if (pImgFilePath != null)
            {
                pgOld = pG;
                pG = cm.GetCanvasAndGraphics(ref PosX_MaxMojiEnd, ref PosY_Moji, _unit, cm.dpi * 10, false, null, _imgFormat, ref bm);
            }

            // Saved so the transform can be put back after drawing and also before the
            // bad-character exception.
            Matrix orgTransMatrix = pG.Transform;
            // Rotation about pX, pY and the DrawScale factor apply only on the caller's Graphics
            // with a nonzero angle; image output is drawn unrotated.
            if (this.pAngle != 0 && pImgFilePath == null)
            {
                Matrix transMatrix = cm.Rotate(this.pAngle, this.pX * _scale, this.pY * _scale, barcodeHeight * _scale);
                pG.Transform = transMatrix;
                transMatrix.Dispose();
                pG.ScaleTransform(_scale, _scale);
            }

            GraphicsUnit orgPageUnit = this.pG.PageUnit;

            // Each entry is three bar kinds from 1 to 4, as WriteBar reads them. A digit's check
            // value is its index, and stCC[k] counts as 11 + k in the sum below.
            string[] stNUM = new string[10] { "144", "114", "132", "312", "123", "141", "321", "213", "231", "411" };  //0 - 9
            string[] stCC = new string[8] { "324", "342", "234", "432", "243", "423", "441", "111" };                  //CC1 - CC8

            string[] stSTARTB = new string[2] { "13", "31" };
            string stEAN = "414";    //ハイフン
            // Position in this list indexes stBNCODE: digits at 0-9, hyphen at 10, A-J at 11-20 as
            // stCC[0] plus a digit, K-T at 21-30 with stCC[1], and U-Z at 31-36 with stCC[2]. For
            // example K sits at 21 and encodes as 342 followed by 144.
            string stCODELIST = "0123456789-ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            string[] stBNCODE = new string[]{
                stNUM[0], stNUM[1], stNUM[2], stNUM[3], stNUM[4], stNUM[5], stNUM[6], stNUM[7], stNUM[8], stNUM[9], stEAN,
                stCC[0] + stNUM[0], stCC[0] + stNUM[1], stCC[0] + stNUM[2], stCC[0] + stNUM[3], stCC[0] + stNUM[4], stCC[0] + stNUM[5], stCC[0] + stNUM[6], stCC[0] + stNUM[7], stCC[0] + stNUM[8], stCC[0] + stNUM[9],
                stCC[1] + stNUM[0], stCC[1] + stNUM[1], stCC[1] + stNUM[2], stCC[1] + stNUM[3], stCC[1] + stNUM[4], stCC[1] + stNUM[5], stCC[1] + stNUM[6], stCC[1] + stNUM[7], stCC[1] + stNUM[8], stCC[1] + stNUM[9],
                stCC[2] + stNUM[0], stCC[2] + stNUM[1], stCC[2] + stNUM[2], stCC[2] + stNUM[3], stCC[2] + stNUM[4], stCC[2] + stNUM[5]};
            // Indexed by check value: 0-9 are the digits, 10 the hyphen, and 11-18 are stCC[0] to
            // stCC[7], so every result of the modulo 19 step has an entry.
            string[] stCDCODE = new string[]{
                stNUM[0], stNUM[1], stNUM[2], stNUM[3], stNUM[4], stNUM[5], stNUM[6], stNUM[7], stNUM[8], stNUM[9], stEAN,
                stCC[0], stCC[1], stCC[2], stCC[3], stCC[4], stCC[5], stCC[6], stCC[7]};

            // Upper-casing lets lowercase letters find the same entries.
            string stCODE128 = this.pCode.ToUpper();
            // Bar width as passed to CmTo in cm, 0.06 at point 10. WriteBar draws the same width,
            // so each step of 2 × X_BAR leaves a gap as wide as a bar.
            float X_BAR = cm.CmTo(pG, NipponPointHosei2 * pPoint / 10f / 10f);
            float PosX = this.pX;

            // Collects only the data bars, not start or stop, three characters per slot, for the
            // check sum.
            string buffStr = "";
    
            //スタート符の開始符書き込み
            for (int ii = 0; ii < stSTARTB[0].Length; ii++)
            {
                WriteBar(stSTARTB[0].Substring(ii, 1), PosX);
                PosX = PosX + X_BAR * 2;
            }

            // Counts slots of three bars: a digit or hyphen fills one and a letter fills two.
            // Every completed symbol ends with exactly 20.
            int iValCount = 0;
            for (int ii = 0; ii < stCODE128.Length; ii++)
            {
                string chkStr = stCODE128.Substring(ii, 1);

                int iPos = stCODELIST.IndexOf(chkStr);
                // An unknown character restores the transform and page unit, releases the image
                // canvas and restores pG before throwing. Bars already drawn on a caller's
                // Graphics remain.
                if (iPos == -1)
                {
                    if (this.pAngle != 0 && pImgFilePath == null)
                    {
                        this.pG.Transform = orgTransMatrix;
                    }
                    this.pG.PageUnit = orgPageUnit;
                    if (pImgFilePath != null) { pG.Dispose(); bm.Dispose(); this.pG = pgOld; }
                    throw new errYubinBadChar(chkStr);
                }
    
                //郵便用の「ハイフン」用処理
                if (iValCount==19 && stBNCODE[iPos].Length > 3)
                {                    
                    for (int jj = 0; jj < 3; jj++)
                    {
                        WriteBar(stBNCODE[iPos].Substring(jj, 1), PosX);
                        PosX = PosX + X_BAR * 2;
                        buffStr += stBNCODE[iPos].Substring(jj, 1);
                    }
                    iValCount++;
                    break;
                }

                for (int jj = 0; jj < stBNCODE[iPos].Length; jj++)
                {
                    WriteBar(stBNCODE[iPos].Substring(jj, 1), PosX);
                    PosX = PosX + X_BAR * 2;
                    buffStr += stBNCODE[iPos].Substring(jj, 1);
                }
                if (stBNCODE[iPos].Length <= 3) { iValCount += 1; }
                else { iValCount += 2; }
                // Characters past the 20th slot are ignored.
                if (iValCount >= 20) { break; }
            }
    
            // Each missing slot is filled with stCC[3], 432; for example a seven-digit code gets
            // 13 fillers.
            if (iValCount < 20)
            {
                for (int ii = iValCount; ii < 20; ii++)
                {
                    for (int jj=0; jj<stCC[3].Length; jj++)
                    {
                        WriteBar(stCC[3].Substring(jj,1), PosX);
                        PosX = PosX + X_BAR * 2;
                    }
                    buffStr += stCC[3];
                    iValCount += 1;
                }
            }
    
             // チェックデジット計算
            int CheckDigit1 = 0;
            // Sums the check values of the 20 three-bar groups. Worked: code 1 gives 1 + 19 × 14 =
            // 267, and 267 mod 19 = 1, so CheckDigit2 = 18 and stCDCODE[18], 111, is drawn.
            for (int ii = 0; ii < iValCount * 3; ii += 3)
            {
                int jj = 0;
                for (jj = 0; jj < 10; jj++)
                {
                    if (buffStr.Substring(ii, 3) == stNUM[jj])
                    {
                        CheckDigit1 += jj;
                        break;
                    }
                }
    
                if (jj >= 10)
                {
                    if (buffStr.Substring(ii, 3) == stEAN)
                    {
                        CheckDigit1 += 10;
                    }
                    else
                    {
                        for (jj = 11; jj < 19; jj++)
                        {
                            if (buffStr.Substring(ii, 3) == stCC[jj - 11]) 
                            {
                                CheckDigit1 += jj;
                                break;
                            }
                        }
                    }
                }
            }

            // A sum divisible by 19 yields 19 here, which is folded to 0 so the index stays within
            // 0-18.
            int CheckDigit2 = 19 - (CheckDigit1 % 19);
            if (CheckDigit2 == 19) { CheckDigit2 = 0; }
    
            //チェックデジット符を書き込ます
            for (int ii=0; ii<stCDCODE[CheckDigit2].Length; ii++)
            {
                WriteBar(stCDCODE[CheckDigit2].Substring(ii,1), PosX);
                PosX = PosX + X_BAR * 2;
            }
    
            //終了符を書き込みます
            for (int ii = 0; ii < stSTARTB[1].Length; ii++)
            {
                WriteBar(stSTARTB[1].Substring(ii, 1), PosX);
                PosX = PosX + X_BAR * 2;
            }

            // Called before the transform is restored, so it is drawn with the same rotation and
            // scale.
            Util.DrawRedText(pG,pX, pY);
      
            //回転角度を０に戻し、単位を元に戻します
            this.pG.Transform = orgTransMatrix;
            this.pG.PageUnit = orgPageUnit;

            //出力ファイル名が指定されている場合は画像を保存する
            if (pImgFilePath != null)
            {
                // Crops the canvas from the origin to the final PosX and the height estimate, both
                // truncated to int, and saves it in _imgFormat. It then releases the canvas and
                // puts the caller's pG back.
                System.Drawing.Rectangle cloneRect = new System.Drawing.Rectangle(0, 0, (int)PosX, (int)PosY_Moji);
                System.Drawing.Bitmap cloneBitmap = bm.Clone(cloneRect, bm.PixelFormat);
                cloneBitmap.Save(pImgFilePath, _imgFormat);
                pG.Dispose();
                bm.Dispose();
                cloneBitmap.Dispose();
                this.pG = pgOld; 
            }
		}

        public void WriteSVG(string code, float x, float y, float point, string filePath)
        {
            //mm数 → cm数 → Point数
            this.pX = cm.ToCm(this.pG,x) * 10;
            this.pY = cm.ToCm(this.pG,y) * 10;
            this.pCode = code;
            this.pPoint = point;
            this.pFilePath = filePath;

            // Only an empty code returns early, before any file is created.
            if (this.pCode == "") { return; }

            pWriteSVG();
        }

        private void pWriteSVG()
        {
            // Adds .svg unless the path already ends in .svg or .svgz, ignoring case; for example
            // out becomes out.svg while OUT.SVGZ is kept.
            if (!pFilePath.ToLower().EndsWith(".svgz") && !pFilePath.ToLower().EndsWith(".svg"))
            {
                pFilePath = pFilePath + ".svg";
            }
            XmlTextWriter svg = new XmlTextWriter(pFilePath, System.Text.Encoding.UTF8);
            this.pSvg = svg;
            svg.Formatting = System.Xml.Formatting.Indented; //インデント時ON
            svg.WriteStartDocument(); //ファイル開始
            svg.WriteStartElement("svg");
            svg.WriteAttributeString("xmlns", "http://www.w3.org/2000/svg");
            svg.WriteAttributeString("xmlns:xlink", "http://www.w3.org/1999/xlink");

            // Nothing is drawn on this bitmap. Its Graphics, in Millimeter page unit, only gives
            // CmTo a unit to convert to, matching the mm suffix on the line attributes.
            Bitmap bm = new Bitmap(2000, 300);    //単位換算用の描画先
            Graphics pgOld = this.pG;
            this.pG = Graphics.FromImage(bm);
            this.pG.PageUnit = GraphicsUnit.Millimeter;

            string[] stNUM = new string[10] { "144", "114", "132", "312", "123", "141", "321", "213", "231", "411" };  //0 - 9
            string[] stCC = new string[8] { "324", "342", "234", "432", "243", "423", "441", "111" };                  //CC1 - CC8

            string[] stSTARTB = new string[2] { "13", "31" };
            string stEAN = "414";    //ハイフン
            string stCODELIST = "0123456789-ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            string[] stBNCODE = new string[]{
                stNUM[0], stNUM[1], stNUM[2], stNUM[3], stNUM[4], stNUM[5], stNUM[6], stNUM[7], stNUM[8], stNUM[9], stEAN,
                stCC[0] + stNUM[0], stCC[0] + stNUM[1], stCC[0] + stNUM[2], stCC[0] + stNUM[3], stCC[0] + stNUM[4], stCC[0] + stNUM[5], stCC[0] + stNUM[6], stCC[0] + stNUM[7], stCC[0] + stNUM[8], stCC[0] + stNUM[9],
                stCC[1] + stNUM[0], stCC[1] + stNUM[1], stCC[1] + stNUM[2], stCC[1] + stNUM[3], stCC[1] + stNUM[4], stCC[1] + stNUM[5], stCC[1] + stNUM[6], stCC[1] + stNUM[7], stCC[1] + stNUM[8], stCC[1] + stNUM[9],
                stCC[2] + stNUM[0], stCC[2] + stNUM[1], stCC[2] + stNUM[2], stCC[2] + stNUM[3], stCC[2] + stNUM[4], stCC[2] + stNUM[5]};
            string[] stCDCODE = new string[]{
                stNUM[0], stNUM[1], stNUM[2], stNUM[3], stNUM[4], stNUM[5], stNUM[6], stNUM[7], stNUM[8], stNUM[9], stEAN,
                stCC[0], stCC[1], stCC[2], stCC[3], stCC[4], stCC[5], stCC[6], stCC[7]};

            string stCODE128 = this.pCode.ToUpper();
            // The literal 0.6 matches NipponPointHosei2 in pDraw, so both outputs space their bars
            // alike.
            float X_BAR = cm.CmTo(pG, 0.6f * pPoint / 10f / 10f);
            float PosX = this.pX;

            string buffStr = "";
    
            //スタート符の開始符書き込み
            for (int ii = 0; ii < stSTARTB[0].Length; ii++)
            {
                WriteBarSvg(stSTARTB[0].Substring(ii, 1), PosX);

                PosX = PosX + X_BAR * 2;
            }
    
            int iValCount = 0;
            // As in the bitmap path, a letter in the last slot writes only its control symbol, so
            // the code stays at 20 slots.
            for (int ii = 0; ii < stCODE128.Length; ii++)
            {
                string chkStr = stCODE128.Substring(ii, 1);
                int iPos = stCODELIST.IndexOf(chkStr);
                // A bad character closes the writer and deletes the partly written file before
                // restoring pG and throwing.
                if (iPos == -1) { this.pG.Dispose(); bm.Dispose(); this.pG = pgOld; svg.Close(); System.IO.File.Delete(pFilePath); throw new errYubinBadChar(chkStr); }

                if (iValCount == 19 && stBNCODE[iPos].Length > 3)
                {
                    for (int jj = 0; jj < 3; jj++)
                    {
                        WriteBarSvg(stBNCODE[iPos].Substring(jj, 1), PosX);

                        PosX = PosX + X_BAR * 2;
                        buffStr = buffStr + stBNCODE[iPos].Substring(jj, 1);
                    }
                    iValCount++;
                    break;
                }

                for (int jj = 0; jj < stBNCODE[iPos].Length; jj++)
                {
                    WriteBarSvg(stBNCODE[iPos].Substring(jj, 1), PosX);

                    PosX = PosX + X_BAR * 2;
                    buffStr = buffStr + stBNCODE[iPos].Substring(jj, 1);
                }
                if (stBNCODE[iPos].Length <= 3) { iValCount += 1; }
                else { iValCount += 2; }
                if (iValCount >= 20) { break; }
            }
    
            if (iValCount < 20)
            {
                for (int ii = iValCount; ii < 20; ii++)
                {
                    for (int jj = 0; jj < stCC[3].Length; jj++)
                    {
                        WriteBarSvg(stCC[3].Substring(jj,1), PosX);

                        PosX = PosX + X_BAR * 2;
                    }
                    buffStr = buffStr + stCC[3];
                    iValCount += 1;
                }
            }
    
             // チェックデジット計算
            int CheckDigit1 = 0;
            for (int ii = 0; ii < iValCount * 3; ii += 3)
            {
                int jj;
                for (jj = 0; jj < 10; jj++)
                {
                    if (buffStr.Substring(ii, 3) == stNUM[jj])
                    {
                        CheckDigit1 = CheckDigit1 + jj;
                        break;
                    }
                }
    
                if (jj >= 10)
                {
                    if (buffStr.Substring(ii, 3) == stEAN)
                    {
                        CheckDigit1 = CheckDigit1 + 10;
                    }
                    else
                    {
                        for (jj = 11; jj < 19; jj++)
                        {
                            if (buffStr.Substring(ii, 3) == stCC[jj - 11])
                            {
                                CheckDigit1 = CheckDigit1 + jj;
                                break;
                            }
                        }
                    }
                }
            }
    
            int CheckDigit2 = 19 - (CheckDigit1 % 19);
            if (CheckDigit2 == 19) { CheckDigit2 = 0; }
    
            //チェックデジット符を書き込ます
            for (int ii = 0; ii < stCDCODE[CheckDigit2].Length; ii++)
            {
                WriteBarSvg(stCDCODE[CheckDigit2].Substring(ii, 1), PosX);

                PosX = PosX + X_BAR * 2;
            }
    
            //終了符を書き込みます
            for (int ii = 0; ii < stSTARTB[1].Length; ii++)
            {
                WriteBarSvg(stSTARTB[1].Substring(ii, 1), PosX);

                PosX = PosX + X_BAR * 2;
            }
            // When cm.Seihin is false, a red SAMPLE text is written at pX, pY - 5 in px units.
            if (cm.Seihin==false)
            {
                svg.WriteStartElement("text");
                svg.WriteAttributeString(PmSvgAttr.Y.Name, System.Convert.ToString(pY-5)+"px");
                svg.WriteAttributeString(PmSvgAttr.X.Name, System.Convert.ToString(pX)+"px");
                svg.WriteAttributeString(PmSvgAttr.FontName.Name,"Times New Roman");
                svg.WriteAttributeString(PmSvgAttr.FontSize.Name,"9pt");
                svg.WriteAttributeString(PmSvgAttr.PaintColor.Name, "RED");
                svg.WriteString("SAMPLE");
                svg.WriteEndElement();
            }
            // Closes the svg root. The writer, the bitmap and its Graphics are then released and
            // the caller's pG restored.
            svg.WriteEndElement();

            svg.WriteEndDocument();
            svg.Flush();
            svg.Close();
            this.pG.Dispose();
            bm.Dispose();
            this.pG = pgOld;
        }

        /// <summary>
        /// バーを１本描画します
        /// </summary>
        /// <param name="val">バーの種類（1～4）</param>
        /// <param name="xPos">描画するX位置</param>
        private void WriteBar(string val, float xPos)
        {
            // Heights as passed to CmTo at point 10: full 0.36, short 0.12, and Y_BAR2, their
            // mean, 0.24. Kind 1 spans the full height; kind 2 hangs 0.24 down from pY; kind 3
            // starts 0.12 below pY and reaches the bottom; kind 4 covers only the middle band from
            // 0.12 to 0.24.
            float Y_BAR3 = cm.CmTo(pG, 3.6f * pPoint / 10f / 10f);
            float Y_BAR1 = cm.CmTo(pG, 1.2f * pPoint / 10f / 10f);
            float Y_BAR2 = Y_BAR3 / 2 + Y_BAR1 / 2;
    
            float X_BAR = cm.CmTo(pG, 0.6f * pPoint / 10f / 10f);

            //細バー/中バー/太バーの値配置
            float PosYTemp = 0;
            float BarHeight = 0;
    
            switch (val)
            {
                case "1":
                    PosYTemp = this.pY;
                    BarHeight = Y_BAR3;
                    break;
                case "2":
                    PosYTemp = this.pY;
                    BarHeight = Y_BAR2;
                    break;
                case "3":
                    PosYTemp = this.pY + (Y_BAR3 - Y_BAR2);
                    BarHeight = Y_BAR2;
                    break;
                case "4":
                    PosYTemp = this.pY + (Y_BAR3 - Y_BAR2);
                    BarHeight = Y_BAR1;
                    break;
            }

            // The drawn width is X_BAR plus pKuroBarChousei × 0.001 cm converted by CmTo, so a
            // value of -0.5 narrows each bar by about 0.0005 cm.
            float SyukusyouRatio = 1.0f;//縮小率
            float ExtraKuro = cm.CmTo(pG, 0.0009999999f);//余分に黒くする幅（cm）

            //描画 
            pG.FillRectangle(System.Drawing.Brushes.Black, new System.Drawing.RectangleF(xPos, PosYTemp, X_BAR * SyukusyouRatio + ExtraKuro * pKuroBarChousei, BarHeight));
        }

        /// <summary>
        /// Uses the same heights as WriteBar, but fills the bar with vertical lines ExtraKuro wide,
        /// placed ExtraKuro apart from xPos while the offset stays below X_BAR. For example, an
        /// X_BAR of 0.6 and an ExtraKuro of 0.01 give about 60 lines.
        /// </summary>
        private void WriteBarSvg(string val, float xPos)
        {
            float Y_BAR3 = cm.CmTo(pG, 3.6f * pPoint / 10f / 10f);
            float Y_BAR1 = cm.CmTo(pG, 1.2f * pPoint / 10f / 10f);
            float Y_BAR2 = Y_BAR3 / 2 + Y_BAR1 / 2;
    
            float X_BAR = cm.CmTo(pG, 0.6f * pPoint / 10f / 10f);

    
            //細バー/中バー/太バーの値配置
            float PosYTemp = 0;
            float BarHeight = 0;
    
            switch (val)
            {
                case "1":
                    PosYTemp = this.pY;
                    BarHeight = Y_BAR3;
                    break;
                case "2":
                    PosYTemp = this.pY;
                    BarHeight = Y_BAR2;
                    break;
                case "3":
                    PosYTemp = this.pY + (Y_BAR3 - Y_BAR2);
                    BarHeight = Y_BAR2;
                    break;
                case "4":
                    PosYTemp = this.pY + (Y_BAR3 - Y_BAR2);
                    BarHeight = Y_BAR1;
                    break;
            }
    
            float ExtraKuro = cm.CmTo(pG, 0.0009999999f);//線１本の幅
            float barcount = 0;
            while (barcount < X_BAR)
            {
                pSvg.WriteStartElement("line");
                pSvg.WriteAttributeString(PmSvgAttr.StartX.Name, (xPos + barcount).ToString() + "mm");
                pSvg.WriteAttributeString(PmSvgAttr.StartY.Name, PosYTemp.ToString() + "mm");
                pSvg.WriteAttributeString(PmSvgAttr.EndX.Name, (xPos + barcount).ToString() + "mm");
                pSvg.WriteAttributeString(PmSvgAttr.EndY.Name, (PosYTemp + BarHeight).ToString() + "mm");
                pSvg.WriteAttributeString(PmSvgAttr.Color.Name, "black");
                pSvg.WriteAttributeString(PmSvgAttr.LineWidth.Name, (ExtraKuro).ToString() + "mm");
    
                pSvg.WriteEndElement();
                barcount += ExtraKuro;
            }
        }
    }



    /// <summary>
    /// CODE128のコードセット
    /// </summary>
    public enum CodeSet128
    {
        AUTO = 0,
        CODE_A,
        CODE_B,
        CODE_C
    }
}
