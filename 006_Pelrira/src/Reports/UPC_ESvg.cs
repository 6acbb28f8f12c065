/*
 * Turns a numeric code of 6, 7 or 8 characters into an SVG bar code: a three-module start guard,
 * six digits of seven modules each, and a six-module end guard. Each bar is written as 1-pixel
 * vertical line elements, and text elements can show the digits. The Draw overloads store
 * placement in fields, return without output on null, empty or non-positive input, and pass the
 * PmSvgOutput from the constructor on to pDraw. pDraw validates the code and computes a check
 * digit, which picks one of two rows of module patterns for each data digit. It then lays
 * everything out twice, measuring at unit width first and drawing at a fitted narrow width second.
 */
using System;
using System.Drawing;
using System.Management;
using System.Drawing.Printing;
using Pelrira.BarCode;

namespace Pelrira.Reports
{
    /// <summary>
    ///UPC-E SVG形式でアプリケーション外にバーコードを出力
    /// </summary>
    /// <remarks>1次元の場合は、 System.Windows.Forms.dllの参照設定のみ。</remarks>
    class UPC_ESvg : IBarCode
    {
        /// <summary>
        /// Only the Graphics constructor sets this. DrawDelicate returns while it is null, and
        /// pDraw does not read it.
        /// </summary>
        Graphics pG;     //Graphics
        float pX;        //左端位置
        float pY;        //上端位置
        bool pKintou;    //文字等倍表示ＯＮ・ＯＦＦ
        float pHeight;  //バー高さ
        float pWidth;  //バー幅
        float pAngle;    //回転角度指定
        bool pDispStartStopCode;//開始文字Ｉ－ｏｆ－５印刷ＯＮ・ＯＦＦ
        float pKuroBarChousei;//黒バー太さ調整
        float pShiroBarChousei;//白バー太さ調整

        /// <summary>
        /// Receives every line and text element pDraw writes. Only the PmSvgOutput constructor sets
        /// it.
        /// </summary>
        PmSvgOutput pOutput;

        /// <summary>
        /// Narrow module width in pixels. pDraw resets it to 1 for measuring and leaves the fitted
        /// width in it afterwards.
        /// </summary>
        float pMinLineWidth = 2; //極細幅
        string pCode = "";   //バーコードデータ
        bool pTw = true;     //文字出力ＯＮ・ＯＦＦ
        float pScale = 1;    //バーコードサイズ倍率
        Common cm = new Common();
        Font pFont = new Font("Arial", 9f);   //表示フォント
        // =========================================================
        // コンストラクタとプロパティ、初期化メソッド
        // =========================================================
        /// <summary>
        ///Graphicsオブジェクトを使用してUPC-Eコンストラクタを初期化
        /// </summary>
        /// <param name="g">出力先のGraphicsオブジェクト</param>
        public UPC_ESvg(Graphics g)
        {
            this.pG = g;
        }
        /// <summary>
        /// The Draw overloads write through pOutput, which only this constructor sets.
        /// </summary>
        public UPC_ESvg(PmSvgOutput output)
        {
            this.pOutput = output;
        }
        /// <summary>
        ///文字出力ＯＮ・ＯＦＦ
        /// </summary>
        /// <remarks>
        /// <para>トゥルーにすると決められた文字を出力</para>
        /// </remarks>
        public bool TextWrite
        {
            set { this.pTw = value; }
            get { return this.pTw; }
        }
        /// <summary>
        ///文字等倍表示ＯＮ・ＯＦＦ
        /// </summary>
        public bool TextKintou
        {
            set { this.pKintou = value; }
            get { return this.pKintou; }
        }
        /// <summary>
        ///表示フォント
        /// </summary>
        public Font TextFont
        {
            set { this.pFont = value; }
            get { return this.pFont; }
        }
        /// <summary>
        ///回転角度指定
        /// </summary>
        public float RotateAngle
        {
            set { this.pAngle = value; }
            get { return this.pAngle; }
        }
        /// <summary>
        ///バーコードサイズ倍率
        /// </summary>
        public float DrawScale
        {
            set { this.pScale = value; }
            get { return this.pScale; }
        }
        /// <summary>
        ///開始文字[I-of-5印刷・終了文字[-of-5印刷ＯＮ・ＯＦＦ]]
        /// </summary>
        public bool DispStartStopCode
        {
            get { return this.pDispStartStopCode; }
            set { this.pDispStartStopCode = value; }
        }
        /// <summary>
        ///黒バー太さ調整
        /// </summary>
        public float KuroBarChousei
        {
            get { return this.pKuroBarChousei; }
            set { this.pKuroBarChousei = value; }
        }
        /// <summary>
        ///白バー太さ調整
        /// </summary>
        public float ShiroBarChousei
        {
            get { return this.pShiroBarChousei; }
            set { this.pShiroBarChousei = value; }
        }




        /// <summary>
        ///１次元バーコードを描画
        /// </summary>
        /// <param name="code">バーコードデータ</param>
        public void Draw(string code)
        {
            // Default placement from CmTo with GraphicsUnit.Millimeter. The width depends on the
            // code length, which is read under a null guard because Length comes before the null
            // check.
            pX = cm.CmTo(GraphicsUnit.Millimeter, 5);
            pY = cm.CmTo(GraphicsUnit.Millimeter, 5);
            this.pCode = code;
            this.pWidth = cm.CmTo(GraphicsUnit.Millimeter, this.pCode == null ? 0 : this.pCode.Length);
            this.pHeight = cm.CmTo(GraphicsUnit.Millimeter, 1.5f);
            // Rejected input returns silently. Bad digits, bad lengths and check digit mismatches
            // throw only inside pDraw.
            if (this.pCode == null) return;
            if (this.pCode == "") return;
            if (this.pHeight <= 0) return;
            if (this.pWidth <= 0) return;
            pDraw(this.pOutput);
        }





        /// <summary>
        ///１次元バーコードを描画
        /// </summary>
        public void Draw(string code, float x, float y, float width, float height)
        {
            // These arguments are taken as millimetres: pDraw converts pX and pWidth to pixels
            // with /25.4*96 and writes pY and pHeight with an mm suffix.
            pX = x;
            pY = y;
            this.pCode = code;
            this.pWidth = width;
            this.pHeight = height;
            if (this.pCode == null) return;
            if (this.pCode == "") return;
            if (this.pHeight <= 0) return;
            if (this.pWidth <= 0) return;
            pDraw(this.pOutput);
        }
        /// <summary>
        ///１次元位細バーコードを描画
        /// </summary>
        public void DrawDirect(string code, float x, float y, float width, float height)
        {
        }

        /// <summary>
        ///２次元位細バーコードを描画
        /// </summary>
        public void DrawDelicate(string code, float x, float y,
            float minLineWidth, float height)
        {
            // Fields are assigned before validation, so a rejected call still changes placement,
            // code and pMinLineWidth.
            pX = x;
            pY = y;
            this.pCode = code;
            this.pMinLineWidth = minLineWidth;
            this.pHeight = height;
            // pG is only set by the Graphics constructor, so an instance built with a PmSvgOutput
            // returns here.
            if (this.pG == null) return;
            if (this.pCode == null) return;
            if (this.pCode == "") return;
            if (this.pHeight <= 0) return;
            if (this.pMinLineWidth <= 0) return;
            pDrawDelicate();
        }
        /// <summary>
        ///UPC-E 印刷
        /// </summary>
        private void pDrawDelicate()
        {
        }

        private void pDraw(PmSvgOutput output)
        {
            // tp ends as the six data digits and tpAddCode as any check digit the caller supplied.
            // tpFull ends as '0', the six digits and the computed check digit, eight characters in
            // all.
            string tp, tpAddCode, tpFull;
            tp = pCode;
            tpFull = "";
            // The numeric test runs before the length test, so a non-numeric code of any length
            // throws errUPC_EBadChar. Null and empty codes do not reach here because the Draw
            // overloads return first.
            if (!cm.IsNumeric(tp))
            {
                // 不正文字 もう一度入力してください
                throw new errUPC_EBadChar();
            }

            tpAddCode = "";
            // With 6 characters the data digits are used as given. With 7 or 8, the first
            // character is dropped and the next six are kept, and an eighth character is taken as
            // the caller's check digit. Example: "01234565" gives tp "123456" and tpAddCode "5".
            // Any other length throws errUPC_EBadLen.
            switch (tp.Length)
            {
                case 6:
                    break;

                case 7:
                    tp = tp.Substring(1, 6);
                    break;

                case 8:
                    tpAddCode = tp.Substring(7, 1);
                    tp = tp.Substring(1, 6);
                    break;

                default:
                    //桁数エラー もう一度入力してください。（桁数エラー）
                    throw new errUPC_EBadLen();
            }
            // The dropped first character is not used again. The check digit is computed over '0'
            // plus the six data digits, and the first digit printed is '0' as well.
            tpFull = "0" + tp;
            //チェックデジット計算
            CheckDigit cd = new CheckDigit();
            string chkStr = cd.Modulus10W3_UPC_E(tpFull.Substring(0, 7));
            // An empty result from Modulus10W3_UPC_E throws errUPC_E_BadCodeForCheckDigit before
            // any check against the supplied digit.
            if (chkStr == "")
            {
                throw new errUPC_E_BadCodeForCheckDigit();
            }
            //付加コードのチェックデジット
            if ((tpAddCode != "") && (tpAddCode != chkStr))
            {
                // チェックデジットが正しくありません。もう一度入力してください
                throw new errUPC_ECheckDigit();
            }

            // 正しいチェックデジットを付加する
            tpFull = "0" + tp + chkStr;

            //***以下描画処理
            //バーの太さの調整
            float kuroBarNormal = pMinLineWidth + KuroBarChousei;
            // Every module drawn below uses BarWidth[0] or BarWidth[2], the narrow widths, so the
            // 2.5x or 3x wide values do not affect this layout.
            float kuroBarRouge = pMinLineWidth * 2.5f + KuroBarChousei;

            float shiroBarNormal = pMinLineWidth + ShiroBarChousei;
            float shiroBarRouge = pMinLineWidth * 2.5f + ShiroBarChousei;
            if ((pMinLineWidth % 2) != 0)
            {
                kuroBarRouge = pMinLineWidth * 3 + KuroBarChousei;
                shiroBarRouge = pMinLineWidth * 3 + ShiroBarChousei;
            }
            float[] BarWidth = { kuroBarNormal, kuroBarRouge, shiroBarNormal, shiroBarRouge };

            float tpX = pX;

            int ii;
            // The check digit indexes PPPPPPP, so chkStr must parse to 0 to 9. PPPPPPP gives one
            // six-bit row selector per check digit. APPPPP holds, for each of its two rows, a
            // seven-bit module pattern per digit value.
            ii = Int32.Parse(chkStr);

            //1234567
            //PPPPPPP
            int[] PPPPPPP =
            {
                0b000111, //7
                0b001011, //11
                0b001101, //13
                0b001110, //14
                0b010011, //19
                0b011001, //25
                0b011100, //28
                0b010101, //21
                0b010110, //22 
                0b011010  //26
            };
            //000000
            //xxxxxx
            //					1,2,3,4,5,6
            int[,] APPPPP =
            {
            {
                0b100111, //penP  39
                0b110011, //penP  51
                0b011011, //penP  27
                0b100001, //penP  33
                0b011101, //penP  29
                0b111001, //penP  57
                0b000101, //penP   5
                0b010001, //penP  17
                0b001001, //penP   9
                0b010111 //penP  23
    },
            {
                0b001101, //penP  13
                0b011001, //penP  25
                0b010011, //penP  19
                0b111101, //penP  61
                0b100011, //penP  35
                0b110001, //penP  49
                0b101111, //penP  47
                0b111011, //penP  59
                0b110111, //penP  55
                0b001011 //penP  11
                }
            };


            // 下段テキスト位置
            float posTexty;
            // In per-digit text mode the guard bars run 1.5 mm further down than the data bars,
            // beside the text. With evenly spaced text all bars end at the same height.
            if (pKintou)
            { posTexty = 0; }
            else
            { posTexty = (float)(1.5); }

            // Text baseline in mm: pY + pHeight + 0.04 plus the font size in mm, less 0.064 mm per
            // point. A 9 pt font puts it about 2.639 mm below the bars.
            float barLen = pY + pHeight + 0.04f + (pFont.Size / 72f * 25.4f) - (pFont.Size * 0.032f * 2);

            // Pass 0 writes nothing and only sums widths at narrow width 1. Pass 1 writes lines
            // and text at the width fitted from that sum. All input checks run before this loop,
            // so neither pass throws on the code.
            for (int b = 0; b < 2; b++)
            { // 描画＋サイズなし判定のためのループ

                if (b == 0)
                {
                    pMinLineWidth = 1;
                }
                kuroBarNormal = pMinLineWidth + KuroBarChousei;
                kuroBarRouge = pMinLineWidth * 2.5f + KuroBarChousei;

                shiroBarNormal = pMinLineWidth + ShiroBarChousei;
                shiroBarRouge = pMinLineWidth * 2.5f + ShiroBarChousei;
                if ((pMinLineWidth % 2) != 0)
                {
                    kuroBarRouge = pMinLineWidth * 3 + KuroBarChousei;
                    shiroBarRouge = pMinLineWidth * 3 + ShiroBarChousei;
                }

                BarWidth[0] = kuroBarNormal;
                BarWidth[1] = kuroBarRouge;
                BarWidth[2] = shiroBarNormal;
                BarWidth[3] = shiroBarRouge;
                // Pixel offset from the left edge, restarted at 0 on each pass. pX is converted
                // and added when each element is written.
                tpX = 0f;

                if (b > 0)
                {
                    // The leading '0' of tpFull is placed 11.34 px left of the start guard,
                    // outside the bars.
                    if (pTw == true && pKintou == false)
                    {
                        output.WriteStartElement(PmSvgNode.Text);
                        output.WriteAttribute(PmSvgAttr.Y, Convert.ToString(barLen) + "mm");
                        output.WriteAttribute(PmSvgAttr.X, Convert.ToString(pX / 25.4 * 96 + tpX - 11.34f) + "px");
                        // 1033 requests the US English family name, so the name written does not
                        // depend on the system language.
                        output.WriteAttribute(PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
                        output.WriteAttribute(PmSvgAttr.FontSize, Convert.ToString(pFont.Size) + "pt");
                        //PGPからのコーディングを参照し、黒枠異常
                        if (pFont.Bold)
                        {
                            // Bold fonts get Color plus Bold "70"; other fonts get PaintColor.
                            output.WriteAttribute(PmSvgAttr.Color, "black");
                            output.WriteAttribute(PmSvgAttr.Bold, "70");
                        }
                        else
                        {
                            output.WriteAttribute(PmSvgAttr.PaintColor, "black");
                        }
                        if (pFont.Italic)
                        {
                            output.WriteAttribute(PmSvgAttr.Italic, "italic");
                        }
                        // Strikeout with underline is written as one combined Strikeout value.
                        // Underline alone uses the Underline attribute.
                        if (pFont.Strikeout)
                        {
                            if (pFont.Underline)
                            {
                                output.WriteAttribute(PmSvgAttr.Strikeout, "line-through underLine");
                            }
                            else
                            {
                                output.WriteAttribute(PmSvgAttr.Strikeout, "line-through");
                            }
                        }
                        else if (pFont.Underline)
                        {
                            output.WriteAttribute(PmSvgAttr.Underline, "underLine");
                        }

                        // A literal '>' closes the start tag before the digit is written as
                        // content, and the element is ended with its node type.
                        output.Write(">");
                        output.Write(tpFull.Substring(0, 1));
                        output.WriteEndElement(PmSvgNode.Text);
                    }
                }
                // Start guard of three narrow modules: bars at positions 0 and 2, a space at 1.
                for (int c = 0; c < 3; c++)
                {
                    int tmplist = 0;
                    int tmplink = 2;
                    if ((b > 0) && (c % 2 == 0))
                    {
                        // A bar of width w is drawn as one line per whole pixel, j = 0 up to
                        // ceil(w) - 1, each stroked 1 px wide.
                        for (int j = 0; j < BarWidth[tmplist]; j++)
                        {
                            output.WriteStartElement(PmSvgNode.Line);
                            output.WriteAttribute(PmSvgAttr.StartX, Convert.ToString(pX / 25.4 * 96 + tpX + j) + "px");
                            output.WriteAttribute(PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                            output.WriteAttribute(PmSvgAttr.EndX, Convert.ToString(pX / 25.4 * 96 + tpX + j) + "px");
                            output.WriteAttribute(PmSvgAttr.EndY, Convert.ToString(pY + pHeight + posTexty) + "mm");
                            output.WriteAttribute(PmSvgAttr.Color, "black");
                            output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                            output.WriteEndElement();
                        }
                    }
                    if (c % 2 == 0)
                    {
                        tpX += BarWidth[tmplist];
                    }
                    else
                    {
                        tpX += BarWidth[tmplink];
                    }

                }
                // 32 masks bit 5. Shifting it right by c reads PPPPPPP[ii] from bit 5 for the
                // first data digit down to bit 0 for the sixth.
                int i = 32;
                for (int c = 0; c < tp.Length; c++)
                {
                    // Each digit's text starts at the left edge of its seven modules.
                    if ((b > 0) && (pTw == true) && (pKintou == false))
                    {
                        output.WriteStartElement(PmSvgNode.Text);
                        output.WriteAttribute(PmSvgAttr.Y, Convert.ToString(barLen) + "mm");
                        output.WriteAttribute(PmSvgAttr.X, Convert.ToString(pX / 25.4 * 96 + tpX) + "px");
                        output.WriteAttribute(PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
                        output.WriteAttribute(PmSvgAttr.FontSize, Convert.ToString(pFont.Size) + "pt");
                        //PGPからのコーディングを参照し、黒枠異常
                        if (pFont.Bold)
                        {
                            output.WriteAttribute(PmSvgAttr.Color, "black");
                            output.WriteAttribute(PmSvgAttr.Bold, "70");
                        }
                        else
                        {
                            output.WriteAttribute(PmSvgAttr.PaintColor, "black");
                        }
                        if (pFont.Italic)
                        {
                            output.WriteAttribute(PmSvgAttr.Italic, "italic");
                        }
                        if (pFont.Strikeout)
                        {
                            if (pFont.Underline)
                            {
                                output.WriteAttribute(PmSvgAttr.Strikeout, "line-through underLine");
                            }
                            else
                            {
                                output.WriteAttribute(PmSvgAttr.Strikeout, "line-through");
                            }
                        }
                        else if (pFont.Underline)
                        {
                            output.WriteAttribute(PmSvgAttr.Underline, "underLine");
                        }
                        output.Write(">");
                        output.Write(tp.Substring(c, 1));
                        output.WriteEndElement(PmSvgNode.Text);
                    }

                    // The bit picks row 0 or 1 of APPPPP. PPPPPPP[0] is 0b000111, so a check digit of 0
                    // puts the first three data digits in row 0.
                    int tmpA = 0;
                    if ((PPPPPPP[ii] & i >> c) != 0)
                    {
                        tmpA = 1;
                    }

                    // The digit value picks the column within the chosen APPPPP row.
                    int tmpB = Int32.Parse(tp.Substring(c, 1));
                    // Seven modules per digit. b2 >> j tests bit 6 - j, from 64 down to 1. Set bits
                    // advance a narrow bar width and clear bits a narrow space width, whether or not a
                    // line is drawn.
                    int b2 = 64;
                    for (int j = 0; j < 7; j++)
                    {
                        // Lines are written only on pass 1, but the advance below runs on both
                        // passes, so pass 0 measures the same width that pass 1 draws.
                        if (b > 0)
                        {
                            if ((APPPPP[tmpA, tmpB] & b2 >> j) != 0)
                            {
                                // Each set module is one narrow bar. Neighbouring set modules give
                                // touching runs of 1 px lines that read as one wider bar.
                                for (int i2 = 0; i2 < BarWidth[0]; i2++)
                                {
                                    output.WriteStartElement(PmSvgNode.Line);
                                    output.WriteAttribute(PmSvgAttr.StartX, Convert.ToString(pX / 25.4 * 96 + tpX + i2) + "px");
                                    output.WriteAttribute(PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                                    output.WriteAttribute(PmSvgAttr.EndX, Convert.ToString(pX / 25.4 * 96 + tpX + i2) + "px");
                                    output.WriteAttribute(PmSvgAttr.EndY, Convert.ToString(pY + pHeight) + "mm");
                                    output.WriteAttribute(PmSvgAttr.Color, "black");
                                    output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                                    output.WriteEndElement();
                                }
                            }
                        }

                        if ((APPPPP[tmpA, tmpB] & b2 >> j) != 0)
                        {
                            tpX += BarWidth[0];
                        }
                        else
                        {
                            tpX += BarWidth[2];
                        }
                    }


                }
                // End guard of six narrow modules: bars at odd positions 1, 3 and 5, spaces at
                // even ones. These bars also run down by posTexty.
                for (int c = 0; c < 6; c++)
                {
                    int tmplist = 0;
                    int tmplink = 2;
                    if ((b > 0) && (c % 2 != 0))
                    {

                        for (int j = 0; j < BarWidth[tmplist]; j++)
                        {
                            output.WriteStartElement(PmSvgNode.Line);
                            output.WriteAttribute(PmSvgAttr.StartX, Convert.ToString(pX / 25.4 * 96 + tpX + j) + "px");
                            output.WriteAttribute(PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                            output.WriteAttribute(PmSvgAttr.EndX, Convert.ToString(pX / 25.4 * 96 + tpX + j) + "px");
                            output.WriteAttribute(PmSvgAttr.EndY, Convert.ToString(pY + pHeight + posTexty) + "mm");
                            output.WriteAttribute(PmSvgAttr.Color, "black");
                            output.WriteAttribute(PmSvgAttr.LineWidth, "1px");
                            output.WriteEndElement();
                        }
                    }
                    if (c % 2 == 0)
                    {
                        tpX += BarWidth[tmplist];
                    }
                    else
                    {
                        tpX += BarWidth[tmplink];
                    }

                }
                // The check digit, the last character of tpFull, is placed 5.67 px right of the
                // end guard.
                if ((b > 0) && (pTw == true) && (pKintou == false))
                {
                    output.WriteStartElement(PmSvgNode.Text);
                    output.WriteAttribute(PmSvgAttr.Y, Convert.ToString(barLen) + "mm");
                    output.WriteAttribute(PmSvgAttr.X, Convert.ToString(pX / 25.4 * 96 + tpX + 5.67f) + "px");
                    output.WriteAttribute(PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
                    output.WriteAttribute(PmSvgAttr.FontSize, Convert.ToString(pFont.Size) + "pt");
                    //PGPからのコーディングを参照し、黒枠異常
                    if (pFont.Bold)
                    {
                        output.WriteAttribute(PmSvgAttr.Color, "black");
                        output.WriteAttribute(PmSvgAttr.Bold, "70");
                    }
                    else
                    {
                        output.WriteAttribute(PmSvgAttr.PaintColor, "black");
                    }
                    if (pFont.Italic)
                    {
                        output.WriteAttribute(PmSvgAttr.Italic, "italic");
                    }
                    if (pFont.Strikeout)
                    {
                        if (pFont.Underline)
                        {
                            output.WriteAttribute(PmSvgAttr.Strikeout, "line-through underLine");
                        }
                        else
                        {
                            output.WriteAttribute(PmSvgAttr.Strikeout, "line-through");
                        }
                    }
                    else if (pFont.Underline)
                    {
                        output.WriteAttribute(PmSvgAttr.Underline, "underLine");
                    }
                    output.Write(">");
                    output.Write(tpFull.Substring(7, 1));
                    output.WriteEndElement(PmSvgNode.Text);
                }
                // Evenly spaced mode prints only the six data digits, not the leading '0' or the
                // check digit. tp is always six characters here, so the step divides by 5.
                // Example: a fitted narrow width of 3 gives tpX 153, and a 9 pt (12 px) font gives
                // (153 - 12 - 3.78) / 5 = 27.444 px.
                if ((b > 0) && (pTw == true) && (pKintou == true))
                {
                    float tmp = (float)((tpX - pFont.SizeInPoints / 72f * 96f - 3.78f) / (tp.Length - 1));
                    for (int c = 0; c < tp.Length; c++)
                    {
                        output.WriteStartElement(PmSvgNode.Text);
                        output.WriteAttribute(PmSvgAttr.Y, Convert.ToString(barLen) + "mm");
                        // Label c starts 1.89 px plus c steps from the left edge, so the first
                        // label sits just inside the start guard.
                        output.WriteAttribute(PmSvgAttr.X, Convert.ToString(pX / 25.4 * 96 + (c * tmp) + 1.89f) + "px");
                        output.WriteAttribute(PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
                        output.WriteAttribute(PmSvgAttr.FontSize, Convert.ToString(pFont.Size) + "pt");
                        //PGPからのコーディングを参照し、黒枠異常
                        if (pFont.Bold)
                        {
                            output.WriteAttribute(PmSvgAttr.Color, "black");
                            output.WriteAttribute(PmSvgAttr.Bold, "70");
                        }
                        else
                        {
                            output.WriteAttribute(PmSvgAttr.PaintColor, "black");
                        }
                        if (pFont.Italic)
                        {
                            output.WriteAttribute(PmSvgAttr.Italic, "italic");
                        }
                        if (pFont.Strikeout)
                        {
                            if (pFont.Underline)
                            {
                                output.WriteAttribute(PmSvgAttr.Strikeout, "line-through underLine");
                            }
                            else
                            {
                                output.WriteAttribute(PmSvgAttr.Strikeout, "line-through");
                            }
                        }
                        else if (pFont.Underline)
                        {
                            output.WriteAttribute(PmSvgAttr.Underline, "underLine");
                        }
                        output.Write(">");
                        output.Write(tp.Substring(c, 1));
                        output.WriteEndElement(PmSvgNode.Text);
                    }
                }
                if (b == 0)
                {
                    // The fit divides the requested width in px by the unit-width total. With both
                    // adjustments at 0 that total is 3 + 6 × 7 + 6 = 51 px. A 40 mm width is
                    // 151.18 px, and 151.18 / 51 = 2.96, which truncates to 2.
                    pMinLineWidth = (int)(pWidth / 25.4 * 96 / tpX);
                    // A requested width under the unit-width total gives 0, which is raised to 1,
                    // so the output is then wider than requested.
                    if (pMinLineWidth == 0) pMinLineWidth = 1; //ミニマムチェック
                }

            }


        }



        public float ImgDpi
        {
            get;
            set;
        }

        public GraphicsUnit ImgDrawUnit
        {
            get;
            set;
        }

        public void Draw(string code, float x, float y, float width, float height, string imageFilePath)
        {
        }

        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height, string imageFilePath)
        {
        }

        public void DrawDirect(string code, float x, float y, float width, float height, string imageFilePath)
        {
        }
    }

}
