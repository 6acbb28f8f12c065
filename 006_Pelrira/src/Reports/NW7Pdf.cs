/*
 * Draws an NW-7 (Codabar) barcode onto a PDF Contents object. Draw stores the arguments, drops
 * empty input or a non-positive box, and calls pDraw. pDraw rotates and scales contents_,
 * upper-cases the text and frames it with a start/stop letter when needed. It then sizes and
 * paints a bitmap of seven-element character patterns and hands it with the target box to
 * contents_. Text is written under the bars or evenly spaced, and DispStartStopCode decides
 * whether the framing letters appear in it.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing;
using Pelrira.Reports.Pdf;
using Pelrira.BarCode;

namespace Pelrira.Reports
{
	/// <summary>
	/// NW-7(CODABAR)バーコード作成（PDF用）
	/// </summary>
	internal class NW7Pdf : IBarCode
	{
		private Contents contents_;

		public NW7Pdf(Contents c)
		{
			contents_ = c;
		}

		private Common cm = new Common();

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
		private Font pFont = new System.Drawing.Font("Arial", 9);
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

			if (pCode == null)
				return;

			if (pCode == "")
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
			// The pivot is (pX, pY + pHeight) times pScale, and it is set before the characters
			// are validated.
			contents_.Rotate(pAngle, pX * pScale, pY * pScale + pHeight * pScale);
			contents_.ScaleTransform(pScale, pScale);	//単位


			//============================
			//バーコード作成
			//============================

			//線の太さ
			float lw1 = (float)2;	//＝2mm
			float lw2 = (float)5;	//＝5mm
			//バー高
			float heightBar = (float)2;	//＝2mm

			float[] lw = new float[]{lw1, lw2, lw1, lw2};

			string code;
			// Upper-casing lets a–d act as start/stop letters. The text is kept as given only when
			// its first and last letters are the same one of A–D; otherwise C is added at both
			// ends, so "123" becomes "C123C" and "A123B" becomes "CA123BC".
			string pCodeUpper = pCode.ToUpper();
			//スタート文字、ストップ文字の入力チェック
			string firstC = pCodeUpper.Substring(0, 1);
			string lastC = pCodeUpper.Substring(pCodeUpper.Length - 1, 1);
			if (firstC == lastC)
			{
				if (firstC == "A" || firstC == "B" || firstC =="C" || firstC == "D")
				{
					code = pCodeUpper;
				}
				else
				{
					code = "C" + pCodeUpper + "C";
				}
			}
			else
			{
				code = "C" + pCodeUpper + "C";
			}

			//データ計算表
			string pattern = "ABCD.+:/$-0123456789";
			// Each character is seven elements read from bit 0x40 down, a set bit meaning thick (5
			// pixels) and a clear one thin (2). Every entry has two or three bits set, so a
			// character is 20 or 23 pixels wide.
			int[] redata = new int[]{
										  0x1A,	//A
										  0x29,	//B
										  0x0B,	//C
										  0x0E,	//D
										  0x54,	//.
										  0x15,	//+
										  0x45,	//:
										  0x51,	///
										  0x18,	//$
										  0x0C,	//-
										  0x03,	//0
										  0x06,	//1
										  0x09,	//2
										  0x60,	//3
										  0x12,	//4
										  0x42,	//5
										  0x21,	//6
										  0x24,	//7
										  0x30,	//8
										  0x48	//9
										  };

			//作成
			float width = 0;
			// Each character adds its pattern plus a 4-pixel gap, also after the last one; "1"
			// becomes "C1C", giving 27 + 24 + 27 = 78.
			for (int i = 0; i < code.Length; i++)
			{
				string targetData = code.Substring(i, 1);
				int targetPosition = pattern.IndexOf(targetData);
				if (targetPosition == -1)
				{
					// The offending character is passed to the exception; the throw happens while
					// sizing, before any bitmap or text is made.
					throw new errNW7BadChar(targetData);
				}

				int data = 0x40;
				for (int j = 0; j < 7; j++)
				{
					//線の太さを取得
					int increase = 0;
					if ((redata[targetPosition] & data >> j) != 0)
					{
						increase = 1;
					}

					width = width + lw[increase];
				}

				width = width + lw1 * 2;
			}

			Brush b1 = Brushes.Black;
			Brush b2 = Brushes.White;
			Image imgBar = new Bitmap((int)width, (int)heightBar);
			Graphics gr = Graphics.FromImage(imgBar);
			gr.PageUnit = GraphicsUnit.Pixel;
			gr.FillRectangle(b2, 0, 0, imgBar.Width, imgBar.Height);

			// With start/stop letters hidden, text covers only indexes 1 to Length − 2 and
			// positionText has two fewer slots, so the slot counter lags index i by one.
			float[] positionText;
			int iS = 0;
			int iE = code.Length;
			positionText = new float[code.Length];
			if (!pDispStartStopCode)
			{
				iS = 1;
				iE = code.Length - 1;
				positionText = new float[code.Length - 2];
			}

			width = 0;
			int counter = 0;
			for (int i = 0; i < code.Length; i++)
			{
				if (pTw && !pKintou)
				{
					if (i >= iS && i < iE)
					{
						positionText[counter++] = width;
					}
				}

				string targetData = code.Substring(i, 1);
				int targetPosition = pattern.IndexOf(targetData);
				int data = 0x40;
				for (int j = 0; j < 7; j++)
				{
					//線の太さを取得
					int increase = 0;
					if ((redata[targetPosition] & data >> j) != 0)
					{
						increase = 1;
					}

					// Indexes 0, 2, 4 and 6 are bars and the rest spaces, so every character is
					// four bars and three spaces.
					if (j % 2 == 0)
					{
						gr.FillRectangle(b1, width, 0, lw[increase], heightBar);
					}

					width += lw[increase];
				}

				//白跡
				width += lw1 * 2;
			}

			contents_.DrawImage_Barcode(imgBar, pX, pY, pWidth, pHeight);

			//============================
			//テキスト出力
			//============================
			if (pTw)
			{
				if (!pKintou)
				{
					for (int i = iS; i < iE; i++)
					{
						if (pDispStartStopCode)
						{
							contents_.DrawString(code.Substring(i, 1), pFont, b1
								, pX + positionText[i] * pWidth / width
								, pY + pHeight + 1);
						}
						else
						{
							// Hidden start/stop letters shift the slots by one, so character i
							// reads slot i − 1; its x is scaled by pWidth over the final total
							// width.
							contents_.DrawString(code.Substring(i, 1), pFont, b1
								, pX + positionText[i - 1] * pWidth / width
								, pY + pHeight + 1);
						}
					}
				}
				else
				{
					if (pDispStartStopCode)
					{
						// With the letters shown, all characters share the width, divided by
						// Length − 1 gaps.
						float codewidth = (pWidth - cm.PointTo(gr, pFont.SizeInPoints) - cm.CmTo(gr, (float)0.1)) / (code.Length - 1);
						for (int i = iS; i < iE; i++)
						{
							contents_.DrawString(code.Substring(i, 1), pFont, b1
								, pX + i * codewidth + cm.CmTo(gr, (float)0.05)
								, pY + pHeight + 1);
						}
					}
					else
					{
						// Hidden letters leave Length − 2 visible characters, hence Length − 3
						// gaps with a minimum of 1. (i − 1) puts the first visible character at
						// slot 0, so "C123C" gives 3 digits over 2 gaps.
						float codewidth = (pWidth - cm.PointTo(gr, pFont.SizeInPoints) - cm.CmTo(gr, (float)0.1)) / Math.Max(code.Length - 2 - 1, 1);
						for (int i = iS; i < iE; i++)
						{
							contents_.DrawString(code.Substring(i, 1), pFont, b1
								, pX + (i - 1) * codewidth + cm.CmTo(gr, (float)0.05)
								, pY + pHeight + 1);
						}
					}
				}
			}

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
