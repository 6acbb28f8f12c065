/*
 * Draws a UPC-E barcode with its check digit onto a PDF Contents object. Draw drops empty input or
 * a non-positive box and calls pDraw. pDraw rotates and scales contents_, reduces the numeric
 * input to six digits, and computes the check digit through CheckDigit, comparing it with one when
 * the input supplies it. That digit then chooses, per position, the row of the digit table used to
 * encode each digit. The bars are painted module by module into a bitmap and passed with the
 * target box to contents_. The eight text digits (a leading 0, the six digits and the check digit)
 * are placed around them.
 */
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing;

using Pelrira.Reports.Pdf;
using Pelrira.BarCode;

namespace Pelrira.Reports
{
	/// <summary>
	/// UPC-Eバーコード作成（PDF用）
	/// </summary>
	internal class UPC_EPdf : IBarCode
	{
		private Contents contents_;

		public UPC_EPdf(Contents c)
		{
			contents_ = c;
		}

		private Common cm = new Common();

		private const float TEXTMARGIN_X = 0.3f;

		private float pMinLineWidth = 2;
		private float pX;
		private float pY;
		private bool pKintou;
		private string pCode = "";
		private float pHeight;
		private float pWidth;
		private bool pTw = true;
		private float pScale = (float)1;
		private float pAngle;
		private Font pFont = new Font("Arial", 9);
		private bool pDispStartStopCode;

		private float pKuroBarChousei;
		private float pShiroBarChousei;

		/// <summary>
		/// テキストを記入するか
		/// </summary>
		public bool TextWrite
		{
			get {return pTw;}
			set {pTw = value;}
		}

		/// <summary>
		/// テキスト間にスペースありか
		/// </summary>
		public bool TextKintou
		{
			get {return pKintou;}
			set {pKintou = value;}
		}

		/// <summary>
		/// テキストのフォント
		/// </summary>
		public Font TextFont
		{
			get {return pFont;}
			set {pFont = value;}
		}

		/// <summary>
		/// バーコードイメージの回転角度
		/// </summary>
		public float RotateAngle
		{
			get {return pAngle;}
			set {pAngle = value;}
		}

		/// <summary>
		/// 描画する場合に、バーコードイメージを描画する大きさを調整を行うことも可能です。そのときの比率です。
		/// </summary>
		public float DrawScale
		{
			get {return pScale;}
			set {pScale = value;}
		}

		/// <summary>
		/// 最初と最後に出力するアスタリスクを表示するか
		/// </summary>
		public bool DispStartStopCode
		{
			get {return pDispStartStopCode;}
			set {pDispStartStopCode = value;}
		}

		/// <summary>
		/// 黒い線の調整(0.1mm単位で調整可能)
		/// </summary>
		public float KuroBarChousei
		{
			get {return pKuroBarChousei;}
			set {pKuroBarChousei = value;}
		}

		/// <summary>
		/// 白い線の調整(0.1mm単位で調整可能)
		/// </summary>
		public float ShiroBarChousei
		{
			get {return pShiroBarChousei;}
			set {pShiroBarChousei = value;}
		}

		public void Draw(string code)
		{
		}

		public void Draw(string code, float x, float y, float width, float height)
		{
			pX = x;
			pY = y;
			pCode = code;
			pWidth = width;
			pHeight = height;

			if (pCode == "")
				return;

			if (pCode == null)
				return;

			if (pHeight <= 0)
				return;

			if (pWidth <= 0)
				return;

			pDraw();
		}

		public void DrawDirect(string code, float x, float y, float width, float height)
		{
		}

		public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
		{
			pX = x;
			pY = y;
			pCode = code;
			pMinLineWidth = minLineWidth;
			pHeight = height;

			if (pCode == null)
				return;

			if (pCode == "")
				return;

			if (pHeight <= 0)
				return;

			if (pMinLineWidth <= 0)
				return;

			pDrawDelicate();
		}


		private void pDraw()
		{
			float codewidth;

			//============================
			//座標,回転
			//============================
			contents_.Rotate(pAngle, pX * pScale, pY * pScale + pHeight * pScale);
			contents_.ScaleTransform(pScale, pScale);

			//============================
			//バーコード作成
			//============================

			string code = pCode;
			string chkSum;
			string fCode;
			float[] a = new float[4];

			if (!cm.IsNumeric(code))
				throw new errUPC_EBadChar();

			string iCheck = "";
			// Six digits are used as given. Seven drop the first character. Eight drop the first
			// character and take the last as a supplied check digit, so "01234565" gives code
			// "123456" and check "5". Any other length throws.
			if (code.Length != 6)
			{
				if (code.Length == 7)
				{
					code = code.Substring(1, 6);
				}
				else if (code.Length == 8)
				{
					iCheck = code.Substring(7, 1);
					code = code.Substring(1, 6);
				}
				else
				{
					throw new errUPC_EBadLen();
				}
			}
			// The leading digit is always 0 here, whatever the first input character was.
			chkSum = "0" + code;

			Pelrira.BarCode.CheckDigit cd = new CheckDigit();
			string cdUPC = cd.Modulus10W3_UPC_E(chkSum.Substring(0, 7));

			if (cdUPC == "")
				throw new errUPC_E_BadCodeForCheckDigit();

			// A supplied check digit must equal the computed one; with six or seven input digits
			// nothing is compared.
			if (iCheck != "" && iCheck != cdUPC)
				throw new errUPC_ECheckDigit();

			chkSum = "0" + code + cdUPC;
			int cdl = int.Parse(cdUPC);

			// Bit i of cfData[check digit], read from 32 down, selects row 0 or 1 of cdData for
			// the i-th digit. With check digit 0, cfData[0] = 7 puts the first three digits on row
			// 0 and the last three on row 1.
			int[] cfData = new int[]{7, 11, 13, 14, 19, 25, 28, 21, 22, 26};
			int[,] cdData = new int[,]{{39, 51, 27, 33, 29, 57, 5, 17, 9, 23}, {13, 25, 19, 61, 35, 49, 47, 59, 55, 11}};

			//バー高
			float heightBar = pHeight + 1;

			//線の太さ
			float lw1 = (float)2;	//＝2mm
			// Every module drawn uses lw[0], 2 pixels, so the width is (3 start + 6 × 7 digit + 6
			// end) × 2 = 102 pixels.
			float lw2 = (float)5;	//＝5mm

			//線の太さ(配列)
			float[] lw = new float[]{lw1, lw2};

			//必要幅計算

			float widthBar = 0;

			//先頭アスタリスクテキスト分
			for (int i = 0; i < 3; i++)
			{
				widthBar += lw[0];
			}

			//データ行
			for (int i = 0; i < code.Length; i++)
			{
				for (int j = 0; j < 7; j++)
				{
					widthBar += lw[0];
				}
			}

			//末尾アスタリスクテキスト分
			for (int i = 0; i < 6; i++)
			{
				widthBar += lw[0];
			}

			//先頭・末尾余白テキスト分
			float widthBlank;
			// In the under-the-bars text mode the bitmap gets extra height from the cm.CmToPoint
			// value for 0.19, which only the guard bars fill; even spacing adds none.
			if (!pKintou)
			{
				widthBlank = cm.CmToPoint((float)1.9 / 10);
			}
			else
			{
				widthBlank = 0;
			}

			//描画イメージ作成
			Brush b1 = Brushes.Black;
			Brush b2 = Brushes.White;
			Image imgBar = new Bitmap((int)widthBar, (int)(heightBar + widthBlank));
			Graphics gr = Graphics.FromImage(imgBar);
			gr.PageUnit = GraphicsUnit.Pixel;
			gr.FillRectangle(b2, 0, 0, imgBar.Width, imgBar.Height);

			widthBar = 0;

			//テキスト用座標
			float[] posText = new float[chkSum.Length];

			int textCnt = 0;

			//先頭アスタリスク描画
			a[0] = widthBar - cm.CmTo(gr, (float)0.3);

			if (pTw && !pKintou)
			{
				posText[textCnt++] = widthBar - cm.CmTo(gr, (float)1);
			}

			for (int j = 0; j < 3; j++)
			{
				int wCount = 0;
				if (j % 2 == 0)
				{
					gr.FillRectangle(b1, widthBar, 0, lw[wCount], heightBar + widthBlank);
				}

				widthBar += lw[wCount];
			}

			a[1] = widthBar;

			//データ行のバー描画
			int chkDig = cfData[cdl];
			int data = 32;

			for (int i = 0; i < code.Length; i++)
			{
				if (i > 0 && pTw && !pKintou)
				{
					posText[textCnt++] = widthBar;
				}

				int cfValue = 0;
				if ((chkDig & data >> i) != 0)
				{
					cfValue = 1;
				}

				int dataValue = int.Parse(code.Substring(i, 1));

				int data2 = 64;

				int skipCount = 0;
				// Set bits of the 7-bit pattern, read from 64 down, are bars. A run of set bits is
				// counted and painted as one rectangle when a clear bit or the end is reached, and
				// each clear bit advances one module. For 39 (row 0, digit 0) this gives a space,
				// a 1-module bar, two spaces, then a 3-module bar drawn after the loop, 14 pixels
				// in all.
				for (int j = 0; j < 7; j++)
				{
					if ((cdData[cfValue, dataValue] & data2 >> j) != 0)
					{
						skipCount = skipCount + 1;
					}
					else
					{
						//線を引く
						if (skipCount != 0)
						{
							gr.FillRectangle(b1, widthBar, 0, lw[0] * skipCount, heightBar);
							widthBar = widthBar + lw[0] * skipCount + lw[0];
							skipCount = 0;
						}
						else
						{
							widthBar += lw[0];
						}
					}
				}

				if (skipCount != 0)
				{
					gr.FillRectangle(b1, widthBar, 0, lw[0] * skipCount, heightBar);
					widthBar += lw[0] * skipCount;
				}
			}

			a[2] = widthBar;

			//末尾のアスタリスク
			for (int i = 0; i < 6; i++)
			{
				// End guard: six modules with bars at the odd indexes 1, 3 and 5, drawn to the
				// full bitmap height.
				int wCount = 0;
				if (i % 2 != 0)
				{
					gr.FillRectangle(b1, widthBar, 0, lw[wCount], heightBar + widthBlank);
				}

				widthBar += lw[wCount];
			}

			if (pTw && !pKintou)
			{
				posText[textCnt++] = widthBar + cm.CmTo(gr, 1) / 8;
			}

			a[3] = widthBar;

			//0.19cmのオフセット部分
			if (!pKintou)
			{
				// Under-the-bars text uses DrawImage_QR with the box height extended by the same
				// blank; even spacing uses DrawImage_Barcode with the plain box.
				widthBlank = cm.CmToPoint((float)1.9 / 10);
				contents_.DrawImage_QR(imgBar, pX, pY, pWidth, pHeight + widthBlank);
			}
			else
			{
				contents_.DrawImage_Barcode(imgBar, pX, pY, pWidth, pHeight);
			}

			//============================
			//テキスト出力
			//============================
			if (pTw)
			{
				if (!pKintou)
				{
					// With the fixed 102-pixel layout, a[1] = 6, a[2] = 90 and a[3] = 102. The six
					// middle digits share the page width of the 84-pixel digit area, less the
					// font-size and 0.1 terms, in steps of one 4.9th.
					codewidth = ((a[2] - a[1]) * (pWidth / widthBar)
						- cm.PointTo(gr, pFont.SizeInPoints) - cm.CmTo(gr, (float)0.1)) / 4.9f;


					//左端コード
					contents_.DrawString(chkSum.Substring(0, 1), pFont, b1, pX - cm.CmTo(gr,(float)0.3), pY + pHeight + 1);

					//中心コード
					for (int i = 0; i < 6; i++)
					{
						// Middle digits start at the scaled end of the start guard, pX + 6 ×
						// pWidth / 102. The leading 0 is drawn at pX less the 0.3 term, and the
						// check digit starts at pX + 102 × pWidth / 102, the right edge of the
						// box.
						contents_.DrawString(chkSum.Substring(i + 1, 1), pFont, b1, pX + a[1] * (pWidth / widthBar) + i * codewidth
							, pY + pHeight + 1);
					}

					//右端コード
					contents_.DrawString(chkSum.Substring(7, 1), pFont, b1, pX + a[3] * (pWidth / widthBar), pY + pHeight + 1);
				}
				else
				{
					//スペースキーン
					codewidth = (pWidth - cm.PointTo(gr, pFont.SizeInPoints) - cm.CmTo(gr, (float)0.1)) / (chkSum.Length - 1);
					// Even spacing spreads all eight characters over pWidth, less the font-size
					// and 0.1 terms, in seven gaps.
					for (int i = 0; i < chkSum.Length; i++)
					{
						contents_.DrawString(chkSum.Substring(i, 1), pFont, b1, pX + i * codewidth + cm.CmTo(gr, (float)0.05), pY + pHeight + 1);
					}
				}
			}

			//============================
			//後始末
			//============================
			gr.Dispose();

		}

		private void pDrawDelicate()
		{
		}

		public float ImgDpi { get ; set ; }

		public GraphicsUnit ImgDrawUnit { get ; set ; }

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
