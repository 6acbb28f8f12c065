/*
 * Draws a Matrix 2 of 5 barcode for a string of digits onto a PDF Contents object. Draw copies the
 * position, size and code into fields, drops empty input or a non-positive box, and calls pDraw.
 * pDraw reads every setting from those fields, so properties such as RotateAngle, DrawScale and
 * TextKintou must be set before Draw. It rotates and scales contents_, then walks the same bit
 * patterns twice: once to total the width, once to paint bars into a bitmap of that width. Finally
 * it passes the bitmap with the target box to contents_ and writes the digits below it.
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
	/// Matrix2of5バーコード作成（PDF用）
	/// </summary>
	internal class Matrix2of5Pdf : IBarCode
	{
		private Contents contents_;

		public Matrix2of5Pdf(Contents c)
		{
			contents_ = c;
		}

		private Common cm = new Common();

		private float pMinLineWidth = 2;
		private float pX;
		private float pY;
		private bool pKintou;
		private string pCode = "";
		private float pWidth;
		private float pHeight;
		private bool pTw = true;
		private float pScale = (float)1;
		private float pAngle;
		private Font pFont =  new System.Drawing.Font("Arial", 9);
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

		/// <summary>
		/// The fields are overwritten before the checks, so a rejected call still replaces pX, pY,
		/// pCode, pWidth and pHeight; null or empty code and a non-positive width or height return
		/// without drawing.
		/// </summary>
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


		private void pDraw()
		{
			// The pivot is (pX, pY + pHeight) times pScale: pX = 10, pY = 20, pHeight = 15, pScale
			// = 2 gives (20, 70). Both transforms are set on contents_ before the code is checked,
			// so they remain even if a bad character throws.
			contents_.Rotate(pAngle, pX * pScale, pY * pScale + pHeight * pScale);
			contents_.ScaleTransform(pScale, pScale);	//単位

			//============================
			//バーコード作成
			//============================

			string code = pCode;

			//バー高
			float heightBar = (float)2;	//＝2mm

			//線の太さ
			float lw1 = (float)2;	//＝2mm
			float lw2 = (float)5;	//＝5mm


			//細い線は1
			//太い線は2
			float[] lw = new float[]{lw1, lw2, lw1, lw2};

			//データ計算表
			string patternData = "0123456789";
			// Each digit is five elements read from bit 16 down, a set bit meaning thick. Every
			// entry has exactly two bits set, so each digit is 3 × 2 + 2 × 5 = 16 pixels plus a
			// 2-pixel gap.
			int[] redataData = new int[]{
											  6,		//0
											  17,	//1
											  9,	//2
											  24,	//3
											  5,	//4
											  20,	//5
											  12,	//6
											  3,	//7
											  18,	//8
											  10	//9
											  };

			//スタートストップパターン
			int redataStartAndStop = 16;

			// This pass only sums widths so the bitmap can be sized first. Because >> binds
			// tighter than &, each test is pattern & (16 >> i). Start pattern 16 gives 5 + 4 × 2 =
			// 13 pixels, then a 2-pixel gap.
			int data = 16;
			float width = 0;
			for (int i = 0; i < 5; i++)
			{
				//線の太さを取得
				int increase = 0;
				if ((redataStartAndStop & data >> i) != 0)
				{
					increase = 1;
				}

				width = width + lw[increase];
			}
			width = width + lw1;

			//データ行幅計算
			for (int i = 0; i < code.Length; i++)
			{
				string targetData = code.Substring(i, 1);
				int targetPosition = patternData.IndexOf(targetData);
				if (targetPosition == -1)
				{
					// Any character other than 0–9 throws here, before a bitmap is created or
					// anything is drawn.
					throw new errMatrix2of5BadChar();
				}

				data = 16;

				for (int j = 0; j < 5; j++)
				{
					//線の太さを取得
					int increase = 0;
					if ((redataData[targetPosition] & data >> j) != 0)
					{
						increase = 1;
					}

					width = width + lw[increase];
				}

				//最後は白線
				width = width + lw1;
			}

			//最後の線
			data = 16;

			// The stop pattern repeats the start one without a gap, so the total is 15 + 18 ×
			// digits + 13; "12" gives 64.
			for (int i = 0; i < 5; i++)
			{
				//線の太さを取得
				int increase = 0;
				if ((redataStartAndStop & data >> i) != 0)
				{
					increase = 1;
				}

				width = width + lw[increase];
			}

			//描画イメージ作成
			Brush b1 = Brushes.Black;
			Brush b2 = Brushes.White;
			Image imgBar = new Bitmap((int)width, (int)heightBar);
			Graphics gr = Graphics.FromImage(imgBar);
			gr.PageUnit = GraphicsUnit.Pixel;
			gr.FillRectangle(b2, 0, 0, imgBar.Width, imgBar.Height);

			// The painting pass restarts at x = 0; the start loop below relies on data still
			// holding 16 from the sizing pass.
			width = 0;

			//スタートストップ用描画
			for (int j = 0; j < 5; j++)
			{
				//線の太さを取得
				int increase = 0;
				if ((redataStartAndStop & data >> j) != 0)
				{
					increase = 1;
				}

				if (j % 2 == 0)
				{
					gr.FillRectangle(b1, width, 0, lw[increase], heightBar);
				}

				width += lw[increase];
			}

			//白線
			width += lw1;


			//データ用描画
			float[] positionText = new float[code.Length];	//テキスト出力位置記録用
			for (int i = 0; i < code.Length; i++)
			{
				if (pTw && !pKintou)
				{
					// Left edge of each digit in bitmap pixels, recorded only for text placed
					// under its bars, the only mode that reads it.
					positionText[i] = width;
				}

				string targetData = code.Substring(i, 1);
				int targetPosition = patternData.IndexOf(targetData);
				data = 16;

				for (int j = 0; j < 5; j++)
				{
					//線の太さを取得
					int increase = 0;
					if ((redataData[targetPosition] & data >> j) != 0)
					{
						increase = 1;
					}

					if (j % 2 == 0)
					{
						gr.FillRectangle(b1, width, 0, lw[increase], heightBar);
					}

					width += lw[increase];
				}

				//白線
				width += lw1;
			}

			//スタートストップ用描画
			for (int j = 0; j < 5; j++)
			{
				//線の太さを取得
				int increase = 0;
				if ((redataStartAndStop & data >> j) != 0)
				{
					increase = 1;
				}

				if (j % 2 == 0)
				{
					gr.FillRectangle(b1, width, 0, lw[increase], heightBar);
				}

				width += lw[increase];
			}

			contents_.DrawImage_Barcode(imgBar, pX, pY, pWidth, pHeight);


			//============================
			//テキスト出力
			//============================
			if (pTw)
			{
				if (!pKintou)
				{
					for (int i = 0; i < code.Length; i++)
					{
						// Bitmap x is scaled by pWidth over the final total width: for "12" the
						// second digit starts at 15 + 18 = 33, so it is drawn at pX + 33 × pWidth
						// / 64, one unit below the box.
						contents_.DrawString(code.Substring(i, 1), pFont, b1
							, pX + positionText[i] * pWidth / width
							, pY + pHeight + 1);
					}
				}
				else
				{
					// Even spacing divides pWidth, less a font-size term and a 0.1 term from cm,
					// by the number of gaps between digits. Math.Max keeps a one-digit code from
					// dividing by zero, and each digit is shifted right by a 0.05 term.
					float codewidth = (pWidth - cm.PointTo(gr, pFont.SizeInPoints) - cm.CmTo(gr, (float)0.1)) / Math.Max(code.Length - 1, 1);
					for (int i = 0; i < code.Length; i++)
					{
						contents_.DrawString(code.Substring(i, 1), pFont, b1
							, pX + i * codewidth + cm.CmTo(gr, (float)0.05)
							, pY + pHeight + 1);
					}
				}
			}

			gr.Dispose();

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


		private void pDrawDelicate()
		{
		}


        public float ImgDpi { get; set; }

        public GraphicsUnit ImgDrawUnit { get; set; }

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
