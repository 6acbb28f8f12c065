/*
 * Draws an NEC 2 of 5 barcode for a string of digits onto a PDF Contents object. Draw stores its
 * arguments and screens out empty input or a non-positive box. pDraw then rotates and scales
 * contents_, sums element widths to size a bitmap, and repaints the same patterns as black bars.
 * It hands the bitmap and target box to contents_ and writes the digits beneath. Its start and end
 * patterns are three elements long, differ from each other and are read with mask 4, while digits
 * use five elements and mask 16.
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
	/// NEC2of5バーコード作成（PDF用）
	/// </summary>
	internal class NEC2of5Pdf : IBarCode
	{
		private Contents contents_;

		public NEC2of5Pdf(Contents c)
		{
			contents_ = c;
		}

		private Common cm = new Common();

		private float pMinLineWidth = 2;
		private string pCode = "";
		private float pX;
		private float pY;
		private float pWidth;
		private float pHeight;
		private bool pKintou;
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

		public void DrawDirect(string code, float x, float y, float width, float height)
		{
		}

		public void Draw(string code)
		{
		}

		/// <summary>
		/// Fields are replaced before validation, so even a rejected call leaves the new arguments
		/// stored; rejection is silent.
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

		private void pDraw()
		{
			// The pivot is (pX, pY + pHeight) scaled by pScale, and it is applied before the
			// characters are validated.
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
			// Five elements per digit are read from bit 16 down. All ten entries have two bits
			// set, so every digit is 16 pixels wide plus a 2-pixel gap.
			int[] redataData = new int[]{
											  24,	//0
											  3,	//1
											  5,	//2
											  6,	//3
											  9,	//4
											  10,	//5
											  12,	//6
											  17,	//7
											  18,	//8
											  20	//9
											  };

			//スタートストップパターン
			int redataStartAndStop = 5;

			// Start value 5, read over three elements from mask 4, gives thick, thin, thick; the
			// end uses 3, giving thin, thick, thick. Both are 12 pixels, but the start is followed
			// by a 2-pixel gap and the end is not.
			int redataQuietZone = 3;

			int data = 4;
			float width = 0;
			for (int i = 0; i < 3; i++)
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
					// Anything outside 0–9 throws while sizing, so no bitmap is made and nothing
					// is drawn.
					throw new errNEC2of5BadChar();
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
			data = 4;

			// Total width is 14 + 18 × digits + 12; for "12" that is 62.
			for (int i = 0; i < 3; i++)
			{
				//線の太さを取得
				int increase = 0;
				if ((redataQuietZone & data >> i) != 0)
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

			width = 0;
			// data must be set back to 4 here and again before the end pattern, because each digit
			// loop leaves it at 16, which would read the wrong bits of the three-bit patterns.
			data = 4;

			//スタートストップ用描画
			for (int j = 0; j < 3; j++)
			{
				//線の太さを取得
				int increase = 0;
				if ((redataStartAndStop & data >> j) != 0)
				{
					increase = 1;
				}

				// Indexes 0 and 2 are bars and 1 a space, so the start paints a thick bar, a thin
				// space and a thick bar.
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
			data = 4;
			// The end pattern paints a thin bar, a thick space and a thick bar.
			for (int j = 0; j < 3; j++)
			{
				//線の太さを取得
				int increase = 0;
				if ((redataQuietZone & data >> j) != 0)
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
						// Each digit's recorded bitmap x is scaled by pWidth over the total: in
						// "12" the second digit starts at 14 + 18 = 32, so it lands at pX + 32 ×
						// pWidth / 62.
						contents_.DrawString(code.Substring(i, 1), pFont, b1
							, pX + positionText[i] * pWidth / width
							, pY + pHeight + 1);
					}
				}
				else
				{
					// Even spacing shares pWidth, less the font-size and 0.1 terms from cm, among
					// the gaps between digits. At least one gap is kept, so a single digit does
					// not divide by zero.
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
