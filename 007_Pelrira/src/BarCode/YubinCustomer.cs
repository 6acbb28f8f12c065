/*
 * Renders a postal customer barcode as black rectangles, drawn onto a caller's Graphics, saved as
 * a cropped image file, or written as SVG line elements. Draw stores its arguments in fields and
 * calls pDraw. pDraw maps each input character through fixed tables to a string of bar-type
 * digits, pads the code to 20 positions, and adds a modulus-19 check character between a start
 * pair and a stop pair. Each digit is then handed to WriteBar. WriteSVG and pWriteSVG repeat the
 * same encoding against an XmlTextWriter, emitting each bar through WriteBarSvg. All per-call
 * state lives in fields, so one instance cannot serve two drawing calls at the same time.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using System.Drawing.Drawing2D;
using System.Xml;



namespace Pelrira.BarCode
{
    class YubinCustomer
    {

        /// <summary>
        /// The target Graphics; pDraw and pWriteSVG temporarily swap in their own canvas and put
        /// this one back when they finish.
        /// </summary>
        Graphics pG;
        string pCode = "";
        float pX;
        float pY;
        /// <summary>
        /// Every bar dimension is a multiple of pPoint / 10, so 10 gives the base size and the
        /// default 8.5 gives 85 percent of it.
        /// </summary>
        float pPoint = 8.5f;
        float pAngle;
        string pFilePath;
        /// <summary>
        /// Set by pWriteSVG so that WriteBarSvg can append elements to the open document.
        /// </summary>
        XmlTextWriter pSvg;
        int pKuroBarChousei;

        string _imgFilePath = null;
        ImageFormat _imgFormat = ImageFormat.Png;
        /// <summary>
        /// Applied both to the rotation origin and through ScaleTransform, so it scales everything
        /// that is drawn.
        /// </summary>
        float _scale = 1;
        GraphicsUnit _unit = GraphicsUnit.Millimeter;

        Common cm = new Common();


        /// <summary>
        /// Draws straight onto g; there is no image path, so output goes to g unless a Draw call
        /// supplies one.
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
        /// No Graphics is stored and the resolution starts at 600; every Draw writes to imgFilePath
        /// unless the call passes another path.
        /// </summary>
        public YubinCustomer(string imgFilePath, ImageFormat imgFormat)
        {
            cm = new Common();
            cm.dpi = 600;
            _imgFilePath = imgFilePath;
            _imgFormat = imgFormat;
            _unit = GraphicsUnit.Millimeter;
        }


        #region　プロパティ

        public int KuroBarChousei
        {
            get { return pKuroBarChousei; }
            set { pKuroBarChousei = value; }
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

        public float ImgDpi
        {
            get { return cm.dpi; }
            set { cm.dpi = value; }
        }

        #endregion


        /// <summary>
        /// Uses whatever image path the constructor set, which is none for the Graphics
        /// constructor.
        /// </summary>
        public void Draw(string code, float x, float y, float point)
        {
            Draw(code, x, y, point, null);
        }
        /// <summary>
        /// バーコードを描画する
        /// </summary>
        /// <param name="code">描画するコード</param>
        /// <param name="x">描画x座標</param>
        /// <param name="y">描画y座標</param>
        /// <param name="point">標準ポイント数</param>
        public void Draw(string code, float x, float y, float point, string imgFilePath)
        {
            // im holds a copy of cm taken before the image branch may change dpi, so the finally
            // block can restore the original settings.
            Common im = null;

            pX = x;
            pY = y;
            pCode = code;
            pPoint = point;

            // An empty code or a non-positive point size returns without drawing and without
            // throwing.
            if (pCode == "") return;
            if (pPoint <= 0) return;

            pImgFilePath = _imgFilePath;
            if (imgFilePath != null) pImgFilePath = imgFilePath;
            // For image output the barcode is laid out at the canvas origin, because the canvas is
            // sized to the barcode alone.
            if (pImgFilePath != null)
            {
                im = cm.Clone();
                // A zero resolution falls back to 600 only for this call; the clone restored in
                // finally discards the change.
                if (cm.dpi == 0) cm.dpi = 600;
                pX = 0;
                pY = 0;
            }

            try
            {
                pDraw();
            }
            finally
            {
                // This restore also runs when pDraw throws for a bad character or a license flag.
                if (pImgFilePath != null)
                {
                    cm = im;
                }
            }

        }

        string pImgFilePath = null;
        private void pDraw()
        {

            // Both flags are checked before any Graphics state changes, so throwing here leaves
            // the target untouched.
            if (cm.flgDateOut)
            {
                throw new Exception("試用期間が終了しています。");
            }

            if (cm.flgStopLicense)
            {
                throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
            }

            _unit = GraphicsUnit.Millimeter;
            Bitmap canvas = null;
            Graphics gph = null;

            // Canvas size: h is the full bar height plus the origin plus 1, and w is 260 pitch
            // widths plus the origin. At point 10, h = 3.6 + pY + 1.
            float h = 3.6f * pPoint / 10 + pY + 1;
            float w = 0.6f * pPoint / 10 * 260 + pX;

            // gph keeps the caller's Graphics while pG points to the new canvas; both the normal
            // end and the bad-character path dispose the canvas and put gph back.
            if (pImgFilePath != null)
            {
                gph = pG;
                pG = cm.GetCanvasAndGraphics(ref w, ref h, _unit, cm.dpi * 10, false, null, _imgFormat, ref canvas);
            }

            //原点待避
            System.Drawing.Drawing2D.Matrix OldMatrix = pG.Transform;

            //回転
            float GetAngle = 3.6f * pPoint / 10;
            // The rotation is built around the scaled origin. Assigning a matrix to
            // Graphics.Transform copies it, so the matrix can be disposed at once. ScaleTransform
            // is then applied on top, so the coordinates below stay unscaled.
            System.Drawing.Drawing2D.Matrix RotatedMatrix = cm.Rotate(pAngle, pX * _scale, pY * _scale, ((GetAngle) * _scale));
            pG.Transform = RotatedMatrix;
            RotatedMatrix.Dispose();
            pG.ScaleTransform(_scale, _scale);

            // Saved together with OldMatrix so both can be restored at the end and on the
            // bad-character path.
            GraphicsUnit Unit = pG.PageUnit;

            // Each digit in these pattern strings names one bar type drawn by WriteBar: 1 full, 2
            // upper, 3 lower, 4 short middle. Each group of three digits is one code position.
            string[] bar = { "144", "114", "132", "312", "123", "141", "321", "213", "231", "411" };
            // barC[3] is the padding filler, and barC[0] to barC[2] are the prefixes placed before
            // letters.
            string[] barC = { "324", "342", "234", "432", "243", "423", "441", "111" };
            string haitenTouhyouKaishi = "13";
            string haitenTouhyouShuryou = "31";
            string cd = "414";
            string keta = "0123456789-ABCDEFGHIJKLMNOPQRSTUVWXYZ";

            // Indexed by the character's position in keta. The digits 0–9 and '-' (index 10) map
            // to one three-bar pattern. A–J map to barC[0] plus a digit, K–T to barC[1] plus a
            // digit, and U–Z to barC[2] plus digits 0–5, so each letter fills two positions.
            string[] kaitenTable = 
                {
                    bar[0],bar[1],bar[2],bar[3],bar[4],bar[5],bar[6],bar[7],bar[8],bar[9],cd,
                    barC[0]+bar[0],barC[0]+bar[1],barC[0]+bar[2],barC[0]+bar[3],barC[0]+bar[4],barC[0]+bar[5],barC[0]+bar[6],barC[0]+bar[7],barC[0]+bar[8],barC[0]+bar[9],
                    barC[1]+bar[0],barC[1]+bar[1],barC[1]+bar[2],barC[1]+bar[3],barC[1]+bar[4],barC[1]+bar[5],barC[1]+bar[6],barC[1]+bar[7],barC[1]+bar[8],barC[1]+bar[9],
                    barC[2]+bar[0],barC[2]+bar[1],barC[2]+bar[2],barC[2]+bar[3],barC[2]+bar[4],barC[2]+bar[5]
                };

            // Check-character patterns, indexed by the value 0–18 computed below: 0–9 are the
            // digits, 10 the hyphen pattern, and 11–18 are barC[0] to barC[7].
            string[] karaTable = 
                {
                    bar[0],bar[1],bar[2],bar[3],bar[4],bar[5],bar[6],bar[7],bar[8],bar[9],cd,
                    barC[0],barC[1],barC[2],barC[3],barC[4],barC[5],barC[6],barC[7]
                };


            // Upper-casing lets lowercase letters match keta.
            string s = pCode.ToUpper();
            // pitch is one bar width; every bar advances xPos by two pitches, one for the bar and
            // one for an equal gap.
            float pitch = cm.CmTo(pG, (((0.6f * pPoint / 10) / 10)));
            float xPos = pX;
            string sum = "";
            
            for (int i = 0; i < haitenTouhyouKaishi.Length; i++)
            {
                WriteBar(haitenTouhyouKaishi.Substring(i, 1), xPos);
                xPos += pitch * 2;
            }

            // Counts how many of the fixed 20 data positions are filled.
            int Tcnt = 0;


            for (int i = 0; i < s.Length; i++)
            {
                string sKeta;
                int cNum;

                sKeta = s.Substring(i, 1);
                cNum = keta.IndexOf(sKeta);
                // A character outside keta aborts the draw. The transform and unit are restored
                // and any image canvas is released before errYubinBadChar is thrown, but bars
                // already painted stay on a caller's Graphics.
                if (cNum == -1)
                {
                    pG.Transform = OldMatrix;
                    pG.PageUnit = Unit;
                    if (pImgFilePath != null)
                    {
                        pG.Dispose();
                        canvas.Dispose();
                        pG = gph;
                    }
                    throw new errYubinBadChar(sKeta);
                }

                // The lone barC[0] written in this branch is also appended to sum, so the check
                // character counts it with value 11.
                if (Tcnt == 19 && kaitenTable[cNum].Length > 3)
                {
                    //郵便番号が終わり19桁に。。ここで3桁で終わりなら補完できるが、4桁なら補完できない。よって待避エンドバーで終わる。
                    for (int j = 0; j < barC[0].Length; j++)
                    {
                        WriteBar(barC[0].Substring(j, 1), xPos);
                        xPos += pitch * 2;
                        sum = sum = sum + barC[0].Substring(j, 1);
                    }

                    Tcnt++;
                    break;
                }
                else
                {

                    for (int j = 0; j < kaitenTable[cNum].Length; j++)
                    {
                        WriteBar(kaitenTable[cNum].Substring(j, 1), xPos);
                        xPos += pitch * 2;
                        sum = sum = sum + kaitenTable[cNum].Substring(j, 1);
                    }

                    // A three-bar pattern fills one position and a six-bar letter fills two. Once
                    // 20 positions are filled, any remaining characters are dropped without error.
                    if (kaitenTable[cNum].Length <= 3)
                        Tcnt++;
                    else
                        Tcnt += 2;
                    if (Tcnt >= 20) break;
                }

            }

            // Short codes are padded with barC[3] up to exactly 20 positions, so sum always holds
            // 60 digits after this block.
            if (Tcnt < 20)
            {
                for (int i = Tcnt; i < 20; i++)
                {
                    for (int j = 0; j < barC[3].Length; j++)
                    {
                        WriteBar(barC[3].Substring(j, 1), xPos);
                        xPos += pitch * 2;
                    }
                    sum += barC[3];
                    Tcnt++;
                }
            }


            // Each three-digit group of sum is valued 0–9 for bar[j], 10 for cd and 11–18 for
            // barC[j-11]; ChkNum is the total of these values.
            int ChkNum = 0;

            for (int i = 0; i < Tcnt * 3; i += 3)
            {
                int j;
                for (j = 0; j < 10; j++)
                {
                    if (sum.Substring(i, 3) == bar[j])
                    {
                        ChkNum += j;
                        break;
                    }
                }

                //12ではなく11から振るのは0と10が同じ値になるため

                if (j >= 10)
                {
                    if (sum.Substring(i, 3) == cd)
                        ChkNum += 10;
                    else
                    {
                        for (j = 11; j < 19; j++)
                        {
                            if (sum.Substring(i, 3) == barC[j - 11])
                            {
                                ChkNum += j;
                                break;
                            }
                        }
                    }
                }
            }

            // Example for code "1": "114" is worth 1 and the 19 pads of barC[3] are worth 14 each,
            // so ChkNum = 1 + 266 = 267. Then 267 % 19 = 1, res = 18, and karaTable[18] = "111"
            // becomes the check character. A remainder of 0 would give 19, so res is reset to 0 to
            // stay within 0–18.
            int res = 19 - (ChkNum % 19);
            if (res == 19) res = 0;


            for (int i = 0; i < karaTable[res].Length; i++)
            {
                WriteBar(karaTable[res].Substring(i, 1), xPos);
                xPos += pitch * 2;
            }

            for (int i = 0; i < haitenTouhyouShuryou.Length; i++)
            {
                WriteBar(haitenTouhyouShuryou.Substring(i, 1), xPos);
                xPos += pitch * 2;
            }


            // The red stamp is drawn in the rotated, scaled space at the barcode origin.
            if (cm.oldLicense)
            {
                pG.DrawString("OLD LICENSE", new Font("Times New Roman", 12, FontStyle.Bold), Brushes.Red, pX, pY);
            }
            else if (!cm.Seihin)
            {
                //サンプル帳表示
                pG.DrawString("SAMPLE", new Font("Times New Roman", 12, FontStyle.Bold), Brushes.Red, pX, pY);
            }

            pG.Transform = OldMatrix;
            pG.PageUnit = Unit;

            // The canvas is cropped from its origin to the truncated final xPos and to h as left
            // by GetCanvasAndGraphics, so the saved file holds only the barcode.
            if (pImgFilePath != null)
            {
                Rectangle cloneRect = new Rectangle(0, 0, (int)(xPos), (int)(h));
                Bitmap cloneBitmap = canvas.Clone(cloneRect, canvas.PixelFormat);

                cloneBitmap.Save(pImgFilePath, _imgFormat);
                pG.Dispose();
                canvas.Dispose();
                cloneBitmap.Dispose();
                pG = gph;
            }

        }

        /// <summary>
        /// Positions pass through ToCm * 10 before SVG writing. Unlike Draw, this method has no
        /// point-size check.
        /// </summary>
        public void WriteSVG(string code, float x, float y, float point, string filePath)
        {

            pX = cm.ToCm(pG, x) * 10;
            pY = cm.ToCm(pG, y) * 10;

            pCode = code;
            pPoint = point;
            pFilePath = filePath;

            if (pCode == "") return;

            pWriteSVG();
        }

        private void pWriteSVG()
        {
            // Appends ".svg" unless the path already ends in .svg or .svgz, ignoring case. A path
            // shorter than five characters makes Substring throw.
            if
                (
                pFilePath.Substring(pFilePath.Length - 5).ToLower() != ".svgz"
                &&
                pFilePath.Substring(pFilePath.Length - 4).ToLower() != ".svg"
                )
            {
                pFilePath = pFilePath + ".svg";
            }

            XmlTextWriter sv = new XmlTextWriter(pFilePath, System.Text.Encoding.UTF8);
            pSvg = sv;

            sv.Formatting = Formatting.Indented;
            sv.WriteStartDocument();
            sv.WriteStartElement("svg");
            sv.WriteAttributeString("xmlns", "http://www.w3.org/2000/svg");
            sv.WriteAttributeString("xmlns:xlink", "http://www.w3.org/1999/xlink");


            // The bitmap only supplies a millimetre Graphics for the CmTo conversions in
            // WriteBarSvg; nothing is drawn on it.
            Bitmap bt = new Bitmap(2000, 300);

            Graphics oldG = pG;
            pG = Graphics.FromImage(bt);
            pG.PageUnit = GraphicsUnit.Millimeter;


            string[] bar = { "144", "114", "132", "312", "123", "141", "321", "213", "231", "411" };
            string[] barC = { "324", "342", "234", "432", "243", "423", "441", "111" };
            string haitenTouhyouKaishi = "13";
            string haitenTouhyouShuryou = "31";
            string cd = "414";
            string keta = "0123456789-ABCDEFGHIJKLMNOPQRSTUVWXYZ";

            string[] kaitenTable = 
                {
                    bar[0],bar[1],bar[2],bar[3],bar[4],bar[5],bar[6],bar[7],bar[8],bar[9],cd,
                    barC[0]+bar[0],barC[0]+bar[1],barC[0]+bar[2],barC[0]+bar[3],barC[0]+bar[4],barC[0]+bar[5],barC[0]+bar[6],barC[0]+bar[7],barC[0]+bar[8],barC[0]+bar[9],
                    barC[1]+bar[0],barC[1]+bar[1],barC[1]+bar[2],barC[1]+bar[3],barC[1]+bar[4],barC[1]+bar[5],barC[1]+bar[6],barC[1]+bar[7],barC[1]+bar[8],barC[1]+bar[9],
                    barC[2]+bar[0],barC[2]+bar[1],barC[2]+bar[2],barC[2]+bar[3],barC[2]+bar[4],barC[2]+bar[5]
                };

            string[] karaTable = 
                {
                    bar[0],bar[1],bar[2],bar[3],bar[4],bar[5],bar[6],bar[7],bar[8],bar[9],cd,
                    barC[0],barC[1],barC[2],barC[3],barC[4],barC[5],barC[6],barC[7]
                };


            string s = pCode.ToUpper();
            float pitch = cm.CmTo(pG, (((0.6f * pPoint / 10) / 10)));
            float xPos = pX;
            string sum = "";

            for (int i = 0; i < haitenTouhyouKaishi.Length; i++)
            {
                WriteBarSvg(haitenTouhyouKaishi.Substring(i, 1), xPos);
                xPos += pitch * 2;
            }

            int Tcnt = 0;


            for (int i = 0; i < s.Length; i++)
            {
                string sKeta;
                int cNum;

                sKeta = s.Substring(i, 1);
                cNum = keta.IndexOf(sKeta);
                // On a bad character, the measurement Graphics and bitmap are released, pG is
                // restored and the partial SVG file is closed before throwing.
                if (cNum == -1)
                {
                    pG.Dispose();
                    bt.Dispose();
                    pG = oldG;
                    sv.Close();
                    throw new errYubinBadChar(sKeta);
                }

                if (Tcnt == 19 && kaitenTable[cNum].Length > 3)
                {
                    for (int j = 0; j < barC[0].Length; j++)
                    {
                        WriteBarSvg(barC[0].Substring(j, 1), xPos);
                        xPos += pitch * 2;
                        sum = sum + barC[0].Substring(j, 1);
                    }
                    Tcnt++;
                    break;
                }

                for (int j = 0; j < kaitenTable[cNum].Length; j++)
                {
                    WriteBarSvg(kaitenTable[cNum].Substring(j, 1), xPos);
                    xPos += pitch * 2;
                    sum = sum = sum + kaitenTable[cNum].Substring(j, 1);
                }

                if (kaitenTable[cNum].Length <= 3)
                    Tcnt++;
                else
                    Tcnt += 2;
                if (Tcnt >= 20) break;

            }

            if (Tcnt < 20)
            {
                for (int i = Tcnt; i < 20; i++)
                {
                    for (int j = 0; j < barC[3].Length; j++)
                    {
                        WriteBarSvg(barC[3].Substring(j, 1), xPos);
                        xPos += pitch * 2;
                    }
                    sum += barC[3];
                    Tcnt++;
                }
            }


            int ChkNum = 0;

            for (int i = 0; i < Tcnt * 3; i += 3)
            {
                int j;
                for (j = 0; j < 10; j++)
                {
                    if (sum.Substring(i, 3) == bar[j])
                    {
                        ChkNum += j;
                        break;
                    }
                }

                //12ではなく11から振るのは0と10が同じ値になるため

                if (j >= 10)
                {
                    if (sum.Substring(i, 3) == cd)
                        ChkNum += 10;
                    else
                    {
                        for (j = 11; j < 19; j++)
                        {
                            if (sum.Substring(i, 3) == barC[j - 11])
                            {
                                ChkNum += j;
                                break;
                            }
                        }
                    }
                }
            }

            int res = 19 - (ChkNum % 19);
            if (res == 19) res = 0;


            for (int i = 0; i < karaTable[res].Length; i++)
            {
                WriteBarSvg(karaTable[res].Substring(i, 1), xPos);
                xPos += pitch * 2;
            }

            for (int i = 0; i < haitenTouhyouShuryou.Length; i++)
            {
                WriteBarSvg(haitenTouhyouShuryou.Substring(i, 1), xPos);
                xPos += pitch * 2;
            }

            // Only the Seihin flag is checked here; the text sits 5 units above pY.
            if (!cm.Seihin)
            {
                //サンプル帳表示
                Font ft1 = new Font("Times New Roman", (float)9);
                sv.WriteStartElement("text");
                sv.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(pY - 5) + "px");
                sv.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX) + "px");
                sv.WriteAttributeString(PmSvgAttr.FontName.Name, ft1.FontFamily.GetName(1033));
                sv.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(ft1.Size) + "pt");
                sv.WriteAttributeString(PmSvgAttr.PaintColor.Name, "RED");
                sv.WriteString("SAMPLE");
                sv.WriteEndElement();
            }

            // Closes the root svg element and the document. pG is restored afterwards, so later
            // Draw calls use the caller's Graphics.
            sv.WriteEndElement();
            sv.WriteEndDocument();
            sv.Flush();
            sv.Close();

            pG.Dispose();
            bt.Dispose();
            pG = oldG;

        }

        private void WriteBar(string val, float xPos)
        {

            // Sizes derive from pPoint. At point 10 the CmTo inputs are 0.36 cm full height, 0.12
            // cm short bar and 0.06 cm bar width. bar2 is the average of full and short height,
            // 0.24 cm, which is two thirds of full.
            float bars = cm.CmTo(pG, (((3.6f * pPoint / 10) / 10)));

            float bar = cm.CmTo(pG, (((1.2f * pPoint / 10) / 10)));
            float bar2 = (float)((bars / 2) + (bar / 2));
            float barc = cm.CmTo(pG, (((0.6f * pPoint / 10) / 10)));

            float top = 0;
            float hgt = 0;

            // "1" spans the full height from pY and "2" the top two thirds. "3" and "4" both start
            // one third down: "3" reaches the bottom, while "4" stops at two thirds. Any other
            // value leaves hgt at 0.
            switch (val)
            {
                case "1":
                    top = pY;
                    hgt = bars;
                    break;
                case "2":
                    top = pY;
                    hgt = bar2;
                    break;
                case "3":
                    top = pY + ((bars - bar2));
                    hgt = bar2;
                    break;
                case "4":
                    top = pY + ((bars - bar2));
                    hgt = bar;
                    break;
            }


            // bib is about 0.001 cm, and KuroBarChousei multiplies it. A value of 10 widens every
            // bar by about 0.01 cm; 0 gives the plain width.
            float bib = cm.CmTo(pG, 0.0009999999f);

            pG.FillRectangle(
                    Brushes.Black,
                    new RectangleF(xPos, top, barc + (bib * pKuroBarChousei), hgt)
                );


        }

        private void WriteBarSvg(string val, float xPos)
        {
            float bars = cm.CmTo(pG, (((3.6f * pPoint / 10) / 10)));

            float bar = cm.CmTo(pG, (((1.2f * pPoint / 10) / 10)));
            float bar2 = (float)((bars / 2) + (bar / 2));
            float barc = cm.CmTo(pG, (((0.6f * pPoint / 10) / 10)));

            float top = 0;
            float hgt = 0;

            switch (val)
            {
                case "1":
                    top = pY;
                    hgt = bars;
                    break;
                case "2":
                    top = pY;
                    hgt = bar2;
                    break;
                case "3":
                    top = pY + ((bars - bar2));
                    hgt = bar2;
                    break;
                case "4":
                    top = pY + ((bars - bar2));
                    hgt = bar;
                    break;
            }


            float bib = cm.CmTo(pG, 0.0009999999f);

            // Each bar is filled with vertical lines one bib wide, placed bib apart, so at point
            // 10 a 0.06 cm bar takes about 60 line elements.
            for (float x = 0; x < barc; x += bib)
            {
                pSvg.WriteStartElement("line");
                pSvg.WriteAttributeString(PmSvgAttr.StartX.Name, (xPos + x).ToString() + "mm");
                pSvg.WriteAttributeString(PmSvgAttr.StartY.Name, (top).ToString() + "mm");
                pSvg.WriteAttributeString(PmSvgAttr.EndX.Name, (xPos + x).ToString() + "mm");
                pSvg.WriteAttributeString(PmSvgAttr.EndY.Name, (top + hgt).ToString() + "mm");
                pSvg.WriteAttributeString(PmSvgAttr.Color.Name, "black");
                pSvg.WriteAttributeString(PmSvgAttr.LineWidth.Name, bib.ToString() + "mm");
                pSvg.WriteEndElement();
            }

        }
    }


}
