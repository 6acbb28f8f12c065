/*
 * Encodes a six-digit UPC-E number as SVG through a PmSvgOutput, writing one 1px line element per
 * pixel column of each bar, with optional digit labels. pDraw first normalises the input to six
 * digits, prefixes number system 0 and appends a computed check digit, checking it against one
 * supplied in an 8-digit input. It then lays out a 3-module start guard, six 7-module digits whose
 * odd or even parity set is chosen from the check digit, and a 6-module end guard. A measuring
 * pass at unit width 1 fixes an integer line width that fits the requested width, and a second
 * pass writes the elements.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
namespace Pelrira.Reports
{
    /// <summary>
    /// Each constructor sets one target: pOutput for Draw, or pG for the DrawDelicate check.
    /// </summary>
    class UPC_ESvg : Pelrira.BarCode.IBarCode
    {
        System.Drawing.Graphics pG;
        float pX;
        float pY;
        bool pTw = true;
        bool pKintou;
        float pHeight;
        float pWidth;
        float pAngle;
        float pScale = 1.0f;
        bool pDispStartStopCode;
        /// <summary>
        /// Narrow module width in pixels. pDraw replaces it with 1 while measuring and with the
        /// fitted width afterwards, which it keeps.
        /// </summary>
        float pMinLineWidth = 2.0f;
        int pKuroBarChousei;
        int pShiroBarChousei;
        string pCode = "";
        PmSvgOutput pOutput = null;
        BarCode.Common cm = new BarCode.Common();
        System.Drawing.Font pFont = new System.Drawing.Font("Arial",9.0f);
        public UPC_ESvg(System.Drawing.Graphics g)
        {
            pG = g;
        }
        public UPC_ESvg(PmSvgOutput output)
        {
            pOutput = output;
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
        public System.Drawing.Font TextFont
        {
            get { return pFont; }
            set { pFont = value; }
        }
        public float RotateAngle
        {
            get { return pAngle; }
            set { pAngle = value; }
        }
        public float DrawScale
        {
            get { return pScale; }
            set { pScale = value; }
        }
        public bool DispStartStopCode
        {
            get { return pDispStartStopCode; }
            set { pDispStartStopCode = value; }
        }
        /// <summary>
        /// Pixels added to each black module width in both passes, so it changes the measured width
        /// and the fitted scale as well.
        /// </summary>
        public int KuroBarChousei
        {
            get { return pKuroBarChousei; }
            set { pKuroBarChousei = value; }
        }
        /// <summary>
        /// Same as KuroBarChousei, for the white modules and guard gaps.
        /// </summary>
        public int ShiroBarChousei
        {
            get { return pShiroBarChousei; }
            set { pShiroBarChousei = value; }
        }
        public void Draw(string code)
        {
            pX = cm.CmTo(GraphicsUnit.Millimeter,5);
            pY = cm.CmTo(GraphicsUnit.Millimeter,5);
            pCode = code;
            // Default width comes from cm.CmTo with the code length, guarded for null because the
            // null check follows.
            pWidth = cm.CmTo(GraphicsUnit.Millimeter, pCode == null ? 0 : pCode.Length);
            pHeight = cm.CmTo(GraphicsUnit.Millimeter,1.5f);
            // A missing code or an invalid size returns silently; bad digits, lengths and check
            // digits are caught only in pDraw, which throws.
            if (pCode == null) { return; }
            if (pCode == "") { return; }
            if (pHeight <= 0) { return;}
            if (pWidth <= 0) { return;}
            pDraw(pOutput); 
        }
        /// <summary>
        /// Coordinates and size are in millimetres; pDraw converts x and width to pixels at 96 per
        /// 25.4 mm and writes the y values as mm.
        /// </summary>
        public void Draw(string code, float x, float y, float width, float height)
        {
            pX = x;
            pY = y;
            pCode = code;
            pWidth = width;
            pHeight = height;
            if (pCode == null) { return; }
            if (pCode == "") { return; }
            if (pHeight <= 0) { return; }
            if (pWidth <= 0) { return; }
            pDraw(pOutput); 
        }
        public void DrawDirect(string code, float x, float y, float width, float height)
        {

        }
        /// <summary>
        /// Takes the line width as given instead of fitting it, and returns at once unless the
        /// instance was built with a Graphics.
        /// </summary>
        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
        {
            pX = x;
            pY = y;
            pCode = code;
            pMinLineWidth = minLineWidth;
            pHeight = height;
            if (pG == null) { return; }
            if (pCode == null) { return; }
            if (pCode == "") { return; }
            if (pHeight <= 0) { return; }
            if (pMinLineWidth <= 0) { return; }
            pDrawDelicate();
        }
        void pDrawDelicate()
        {

        }
        /// <summary>
        /// Validation and the check-digit work run before either pass, so an exception leaves
        /// nothing written.
        /// </summary>
        void pDraw(PmSvgOutput output)
        {
            string s = pCode;
            string b = "";
            // Non-numeric input, as judged by cm.IsNumeric, throws errUPC_EBadChar before the
            // length is checked.
            if (!cm.IsNumeric(s))
            {
                throw new Pelrira.BarCode.errUPC_EBadChar();
            }
            //*****************************チェックデジット**************************
            string chk = "";
            // Accepts 6, 7 or 8 digits; anything else throws errUPC_EBadLen.
            if ((s.Length != 6) && (s.Length != 7) && (s.Length != 8))
            {
                throw new Pelrira.BarCode.errUPC_EBadLen();
            }
            // Seven digits: the first is dropped, e.g. 0123456 becomes 123456.
            if (s.Length == 7)
            {
                s = s.Substring(1, 6);
            }
            // Eight digits: the last is kept as the supplied check digit and the middle six are
            // encoded, e.g. 01234565 gives check 5 and s = 123456. The leading digit is dropped
            // here too, so the number system written is always 0.
            if (s.Length == 8)
            {
                chk = s.Substring(7, 1);
                s = s.Substring(1, 6);
            }
            b = "0" + s;
            //チェックデジット
            BarCode.CheckDigit ch = new BarCode.CheckDigit();
            string cdigit;
            // The check digit is computed over the 7 characters of b, number system 0 plus the six
            // digits; an empty result throws errUPC_E_BadCodeForCheckDigit.
            cdigit = ch.Modulus10W3_UPC_E(b.Substring(0, 7));
            if (cdigit == "")
            {
                throw new Pelrira.BarCode.errUPC_E_BadCodeForCheckDigit();
            }
            // Only an 8-digit input sets chk, so only then can a mismatch throw
            // errUPC_ECheckDigit.
            if ((chk != "") && (chk != cdigit))
            {
                throw new Pelrira.BarCode.errUPC_ECheckDigit();
            }
            // b now has 8 characters: number system at index 0, digits at 1–6, check digit at 7,
            // which the labels read.
            b = "0" + s + cdigit;
            //バーを出力
            float wb;
            float wbb;
            float ws;
            float wss;
            wb = pMinLineWidth + KuroBarChousei;
            wbb = pMinLineWidth * 2.5f + KuroBarChousei;
            ws = pMinLineWidth + ShiroBarChousei;
            wss = pMinLineWidth * 2.5f + ShiroBarChousei;
            if (pMinLineWidth % 2 != 0)
            {
                wbb = pMinLineWidth * 3 + KuroBarChousei;
                wss = pMinLineWidth * 3 + ShiroBarChousei;
            }
            float[] pw = { wb, wbb, ws, wss };
            //バー出力
            float posX = pX;
            int cd = int.Parse(cdigit);
            // Indexed by the check digit. For digit i, bit 32 >> i picks the even set (row 1 of
            // p1) when set and the odd set (row 0) when clear.
            int[] p0_parity = { 7, 11, 13, 14, 19, 25, 28, 21, 22, 26 };
            // Seven-bit module pattern per digit for each parity row, tested from 64 down to 1: a
            // set bit is a bar module, a clear bit a gap module.
            int[,] p1 = { { 39, 51, 27, 33, 29, 57, 5, 17, 9, 23 }, //奇数側
				          { 13, 25, 19, 61, 35, 49, 47, 59, 55, 11 } }; //偶数側

            //テキスト表示位置
            float txtY;
            // When labels are not evenly spaced, the guard bars run 1.5 mm below the digit bars;
            // with even spacing they end level with them.
            if (pKintou)
            {
                txtY = 0;
            }
            else
            {
                txtY = 1.5f;
            }
            //テキスト表示Y位置。
            float txtBaseY;
            // Label baseline in mm: 0.04 mm plus the font size in mm below the bars, less 0.064 mm
            // per point; this is 2.639 mm for 9 pt.
            txtBaseY = pY + pHeight + 0.04f + (pFont.Size / 72 * 25.4f) - (pFont.Size * 0.032f * 2);
			for (int pass = 0; pass < 2; pass++) {
				if (pass == 0) {
					// The measuring pass uses a unit width of 1.
					pMinLineWidth = 1;
				}
				//線の幅を再計算。
				wb = pMinLineWidth + KuroBarChousei;
				wbb = pMinLineWidth * 2.5f + KuroBarChousei;
				ws = pMinLineWidth + ShiroBarChousei;
				wss = pMinLineWidth * 2.5f + ShiroBarChousei;
				if (pMinLineWidth % 2 != 0) {
					wbb = pMinLineWidth * 3 + KuroBarChousei;
					wss = pMinLineWidth * 3 + ShiroBarChousei;
				}
				pw[0] = wb;
				pw[1] = wbb;
				pw[2] = ws;
				pw[3] = wss;
				//バー出力
				posX = 0;
				//先頭の数字（ナンバーシステム）
				if ((pass > 0) && (pTw) && (!pKintou)) {
					output.WriteStartElement(PmSvgNode.Text);
					output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Y, Convert.ToString(txtBaseY) + "mm");
					output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.X, Convert.ToString(pX / 25.4 * 96 + posX - (7.56f * 1.5f)) + "px");
					output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
					output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.FontSize, Convert.ToString(pFont.Size) + "pt");
					if (pFont.Bold) {
						output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Color, "black");
						output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Bold, "70");
					} else {
						output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.PaintColor, "black");
					}
					if (pFont.Italic) {
						output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Italic, "italic");
					}
					if (pFont.Strikeout) {
						if (pFont.Underline) {
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Strikeout, "line-through underLine");
						} else {
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Strikeout, "line-through");
						}
					} else if (pFont.Underline) {
						output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Underline, "underLine");
					}
					output.Write(">");
					output.Write(b.Substring(0, 1));
					output.WriteEndElement(PmSvgNode.Text);
				}
				//先頭ガード部
				for (int i = 0; i < 3; i++) {
					int black, white;
					black = 0;
					white = 2;
					if ((pass > 0) && (i % 2 == 0)) {
						for (int j = 0; j < pw[black]; j++) {
							output.WriteStartElement(PmSvgNode.Line);
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.StartX, Convert.ToString(pX / 25.4 * 96 + posX + j) + "px");
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.EndX, Convert.ToString(pX / 25.4 * 96 + posX + j) + "px");
							// Guard bars end txtY mm lower than the digit bars.
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.EndY, Convert.ToString(pY + pHeight + txtY) + "mm");
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Color, "black");
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.LineWidth, "1px");
							output.WriteEndElement(null);
						}
					}
					if (i % 2 == 0) {
						posX += pw[black];
					} else {
						posX += pw[white];
					}
				} //先頭ガード部

				//********************** 奇数、偶数パリティの判別情報の出力 **************
				int chkVal;
				// Mask for the first digit's parity bit, shifted right by i for digit i, so the
				// sixth digit tests 1.
				chkVal = 32;//2^5
				for (int i = 0; i < s.Length; i++) {
					//テキスト出力.
					if ((pass > 0) && (pTw) && (!pKintou)) {
						//テキスト開始
						output.WriteStartElement(PmSvgNode.Text);
						output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Y, Convert.ToString(txtBaseY) + "mm");
						output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.X, Convert.ToString(pX / 25.4 * 96 + posX) + "px");
						output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
						output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.FontSize, Convert.ToString(pFont.Size) + "pt");
						if (pFont.Bold) {
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Color, "black");
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Bold, "70");
						} else {
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.PaintColor, "black");
						}
						if (pFont.Italic) {
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Italic, "italic");
						}
						if (pFont.Strikeout) {
							if (pFont.Underline) {
								output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Strikeout, "line-through underLine");
							} else {
								output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Strikeout, "line-through");
							}
						} else if (pFont.Underline) {
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Underline, "underLine");
						}
						output.Write(">");
						output.Write(s.Substring(i, 1));
						output.WriteEndElement(PmSvgNode.Text);
					}
					//****************************部分の作成
					int j0, j;
					j0 = 0;
					if ((p0_parity[cd] & (chkVal >> i)) != 0) {
						//偶数側
						j0 = 1;
					}
					// j is the digit's value and selects the column of p1.
					j = int.Parse(s.Substring(i, 1));

					//********************** バーの作成 **************************************
					int xor = 64;//2^6
					// Seven modules per digit, each one narrow unit wide: a set bit draws pw[0]
					// lines and advances by pw[0], a clear bit only advances by pw[2].
					for (int k = 0; k < 7; k++) {
						if ((pass > 0) && ((p1[j0, j] & (xor >> k)) != 0)) {
							for (int l = 0; l < pw[0]; l++) {
								output.WriteStartElement(PmSvgNode.Line);
								output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.StartX, Convert.ToString(pX / 25.4 * 96 + posX + l) + "px");
								output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
								output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.EndX, Convert.ToString(pX / 25.4 * 96 + posX + l) + "px");
								output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.EndY, Convert.ToString(pY + pHeight) + "mm");
								output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Color, "black");
								output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.LineWidth, "1px");
								output.WriteEndElement(null);
							}
						}
						// The advance happens in both passes, so pass 0 measures 7 units per digit
						// at width 1.
						if ((p1[j0, j] & (xor >> k)) != 0) {
							posX += pw[0];
						} else {
							posX += pw[2];
						}
					}
				} //*************************パリティ判別部分の終り

				//ガード部
				for (int i = 0; i < 6; i++) {
					int black, white;
					white = 2;
					black = 0;
					if ((pass > 0) && ((i % 2) != 0)) {
						for (int j = 0; j < pw[black]; j++) {
							output.WriteStartElement(PmSvgNode.Line);
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.StartX, Convert.ToString(pX / 25.4 * 96 + posX + j) + "px");
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.EndX, Convert.ToString(pX / 25.4 * 96 + posX + j) + "px");
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.EndY, Convert.ToString(pY + pHeight + txtY) + "mm");
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Color, "black");
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.LineWidth, "1px");
							output.WriteEndElement(null);
						}
					}
					if ((i % 2) == 0) {
						posX += pw[black];
					} else {
						posX += pw[white];
					}
				}

				//末尾の数字（チェックデジット）
				if ((pass > 0) && (pTw) && (!pKintou)) {
					output.WriteStartElement(PmSvgNode.Text);
					output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Y, Convert.ToString(txtBaseY) + "mm");
					// Check digit b[7] goes right of the end guard, 5.67 px (7.56 × 0.75) past it.
					output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.X, Convert.ToString(pX / 25.4 * 96 + posX + (7.56f * 0.75f)) + "px");
					output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
					output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.FontSize, Convert.ToString(pFont.Size) + "pt");
					if (pFont.Bold) {
						output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Color, "black");
						output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Bold, "70");
					} else {
						output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.PaintColor, "black");
					}
					if (pFont.Italic) {
						output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Italic, "italic");
					}
					if (pFont.Strikeout) {
						if (pFont.Underline) {
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Strikeout, "line-through underLine");
						} else {
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Strikeout, "line-through");
						}
					} else if (pFont.Underline) {
						output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Underline, "underLine");
					}
					output.Write(">");
					output.Write(b.Substring(7, 1));
					output.WriteEndElement(PmSvgNode.Text);
				}
				//均等割りのテキスト出力
				if ((pass > 0) && (pTw) && pKintou) {
					float dist;
					// s always has 6 characters here, so the divisor is 5. Example: posX 102 and 9
					// pt (12 px) give (102 − 12 − 3.78) / 5 = 17.24 px between labels.
					dist = (posX - (pFont.SizeInPoints / 72 * 96) - (7.56f * 0.5f)) / (s.Length - 1);
					for (int m = 0; m < s.Length; m++) {
						output.WriteStartElement(PmSvgNode.Text);
						output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Y, Convert.ToString(txtBaseY) + "mm");
						output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.X, Convert.ToString(pX / 25.4 * 96 + (m * dist) + (7.56f * 0.25f)) + "px");
						output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
						output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.FontSize, Convert.ToString(pFont.Size) + "pt");
						if (pFont.Bold) {
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Color, "black");
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Bold, "70");
						} else {
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.PaintColor, "black");
						}
						if (pFont.Italic) {
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Italic, "italic");
						}
						if (pFont.Strikeout) {
							if (pFont.Underline) {
								output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Strikeout, "line-through underLine");
							} else {
								output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Strikeout, "line-through");
							}
						} else if (pFont.Underline) {
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Underline, "underLine");
						}
						output.Write(">");
						output.Write(s.Substring(m, 1));
						output.WriteEndElement(PmSvgNode.Text);
					}
				}

				//計算終了時点でのwidthの値をもとに、線の幅を決める。
				if (pass == 0) {
					// At unit width 1 and zero adjustments, the measured posX is 3 + 6 × 7 + 6 =
					// 51. A 30 mm target is 113.39 px, and 113.39 / 51 = 2.22 truncates to 2, so
					// pass 1 draws 2 px modules for a 102 px symbol. A result of 0 is raised to 1.
					pMinLineWidth = (int)(((pWidth / 25.4 * 96) / posX));
					if (pMinLineWidth == 0) {
						pMinLineWidth = 1;
					}
				}
			}
        }
        //******************************************************************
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
