/*
 * Draws a Code 93 barcode into PDF content. Draw checks its arguments into fields, and pDraw
 * upper-cases the code and sizes a bitmap in 2-pixel units. It paints a start pattern, one pattern
 * per character looked up through asc and ptn, two check characters from CheckDigit.GetModulus47
 * and a stop pattern. The bitmap is then stretched into the target rectangle through contents_.
 * When text is on, only the data characters are written below, at their measured bar positions or
 * evenly spaced.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Pelrira.BarCode;

namespace Pelrira.Reports
{
	/// <summary>
	/// Code93Pdf の概要の説明です。
	/// </summary>
	internal class Code93Pdf:IBarCode
	{
		/// <summary>
		/// Every output goes through this object. pDraw rotates and scales it before drawing.
		/// </summary>
		private Pdf.Contents contents_;  // PDF用

		Common cm = new Common();	// 共通関数

		private float pX=0;					// バーコードを印字するX座標
		private float pY=0;					// バーコードを印字するY座標
		private bool pKintou=false;				// 等間隔に印字するか
		private float pMinLineWidth=2;			// 細い線の太さ
		private float pWidth=0;					// バーコードを印字するウィドス
		private float pHeight=0;				// バーコードを印字する高さ
		private String pCode="";				// バーコード
		private bool pTw=true;					// テキストを書くかどうか
		private float pScale=1;				// スケール
		private float pAngle=0;					// 文字の回転角度
		private Font pFont = new Font("Arial",9);// 文字を印字に使うフォント
		private bool pDispStartStopCode=false;	// スタート・ストップコードを表示するか
		private float pKuroBarChousei=0;		// バーの太さの調整
		private float pShiroBarChousei=0;		// スペースの太さの調整
		public Code93Pdf(Pdf.Contents c)
		{
			contents_ = c;
		}
		public bool TextWrite
		{
			get{return pTw;}
			set{pTw=value;}
		}
		public bool TextKintou
		{
			get{return pKintou;}
			set{pKintou=value;}
		}
		public Font TextFont
		{
			get{return pFont;}
			set{pFont=value;}
		}
		public float RotateAngle
		{
			get{return pAngle;}
			set{pAngle=value;}
		}
		public float DrawScale
		{
			get{return pScale;}
			set{pScale=value;}
		}
		public bool DispStartStopCode
		{
			get{return pDispStartStopCode;}
			set{pDispStartStopCode=value;}
		}
		public float KuroBarChousei
		{
			get{return pKuroBarChousei;}
			set{pKuroBarChousei=value;}
		}
		public float ShiroBarChousei
		{
			get{return pShiroBarChousei;}
			set{pShiroBarChousei=value;}
		}
		public void Draw(String code)
		{
		}
		/// <summary>
		/// The fields are set before validation. A null or empty code, or a height or width of zero
		/// or less, returns without drawing.
		/// </summary>
		public void Draw(String code,float x,float y,float width,float height)
		{
			pX=x;
			pY=y;
			pCode=code;
			pWidth=width;
			pHeight=height;
			if(pCode==null)	    {return;}
			if(pCode=="")	    {return;}
			if(pHeight<=0)	{return;}
			if(pWidth<=0)	{return;}
			pDraw();
		}
		/// <summary>
		/// Same checks as Draw, except minLineWidth is tested instead of width.
		/// </summary>
		public void DrawDelicate(String code,float x,float y,float minLineWidth,float height)
		{
			pX=x;
			pY=y;
			pCode=code;
			pMinLineWidth=minLineWidth;
			pHeight=height;
			if(pCode==null)		{return;}
			if(pCode=="")		{return;}
			if(pHeight<=0)		{return;}
			if(pMinLineWidth<=0){return;}
			pDrawDelicate();
		}
		public void DrawDirect(String code,float x,float y,float width,float height)
		{
		}

		/// <summary>
		/// asc and ptn are parallel 47-entry arrays: a character's index in asc selects its pattern
		/// in ptn. Each pattern holds six element widths in units, alternating bar then space. The
		/// sizing pass assumes 9 units per character.
		/// </summary>
		string asc = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%<>?!";
		string[] ptn = {"131112",
						"111213",
						"111312",
						"111411",
						"121113",
						"121212",
						"121311",
						"111114",
						"131211",
						"141111",
						"211113",
						"211212",
						"211311",
						"221112",
						"221211",
						"231111",
						"112113",
						"112212",
						"112311",
						"122112",
						"132111",
						"111123",
						"111222",
						"111321",
						"121122",
						"131121",
						"212112",
						"212211",
						"211122",
						"211221",
						"221121",
						"222111",
						"112122",
						"112221",
						"122121",
						"123111",
						"121131",
						"311112",
						"311211",
						"321111",
						"112131",
						"113121",
						"211131",
						"121221",
						"312111",
						"311121",
						"122211"};
		/// <summary>
		/// The start digits sum to 9 units and the stop digits to 10, matching the widths reserved
		/// for them in pDraw.
		/// </summary>
		string ptnStart="111141";
		string ptnStop="1111411";

		private void pDraw()
		{
			contents_.Rotate(pAngle,pX*pScale,pY*pScale + pHeight*pScale);
			contents_.ScaleTransform(pScale,pScale);
			// Unlike Code39Pdf, no start/stop characters are added to the string, so the text
			// loops index aCode directly.
			String aCode = pCode.ToUpper();						// 全部大文字に変換する
			float aBarHight = 2;		// バーの高さ
			float aWidth = 2;			// ユニット幅
			float[] aWidthArr = {aWidth};
			float aAllWidth=0;// 文字幅の合計

			// Total units are start 9, 9 per character, 9 for each check character and 10 for
			// stop. For "AB" that is 55 units, or 110 pixels.
			aAllWidth += aWidthArr[0]*9;	// スタート文字の幅

			for(int i=0; i<aCode.Length; i++)// ワイドの計算
			{
				String a_Char = aCode.Substring(i,1);		// 対象の文字を書く
				int aPtn=asc.IndexOf(a_Char);	// バーコード文字の配列中の位置
				// An unknown character throws before the bitmap is created.
				if (aPtn == -1)
				{
					throw(new errCode93BadChar(a_Char));
				}
				aAllWidth += aWidthArr[0]*9;
			}

			aAllWidth += aWidthArr[0]*9;	// チェックデジット１の幅
			aAllWidth += aWidthArr[0]*9;	// チェックデジット２の幅
			aAllWidth += aWidthArr[0]*10;	// ストップ文字の幅

			Brush blackBrush = Brushes.Black;
			Brush whiteBrush = Brushes.White;
			Image g_img = new Bitmap((int)aAllWidth,(int)aBarHight);
			Graphics g = Graphics.FromImage(g_img);
			g.PageUnit=GraphicsUnit.Pixel;
			g.FillRectangle(whiteBrush,0,0,g_img.Width,g_img.Height);

			// s and e cover every data character, so start, stop and the check characters never
			// receive text.
			int s=0,e=aCode.Length;
			float[] aPos = new float[aCode.Length];

			aAllWidth = 0;

			// スタートコードをDrawする
			for(int i=0;i<6;i++)
			{
				// Each digit is a width in units, and even positions are bars.
				int bb = Int32.Parse(ptnStart.Substring(i,1));

				if(i%2 == 0)	// 文字のバーを印字
				{
					g.FillRectangle(blackBrush,aAllWidth,0,aWidth*bb,aBarHight);
				}
				aAllWidth = aAllWidth + aWidth*bb;
			}


			int aMojiCnt = 0;
			for(int i=0; i<aCode.Length; i++)
			{
				if(pTw)
				{
					if(!pKintou)
					{
						if(i>=s && i<e)
						{
							// Positions start after the start pattern, so the first entry is 18 (9
							// units × 2).
							aPos[aMojiCnt++]=aAllWidth;
						}
					}
				}

				String a_Char = aCode.Substring(i,1);		// 対象の文字を書く
				int aPtn=asc.IndexOf(a_Char);	// バーコード文字の配列中の位置

				for(int j=0;j<6;j++)	// 文字のバーを印字
				{
					int bb = Int32.Parse(ptn[aPtn].Substring(j,1));

					if(j%2 == 0)	// 文字のバーを印字
					{
						g.FillRectangle(blackBrush,aAllWidth,0,aWidth*bb,aBarHight);
					}
					aAllWidth = aAllWidth + aWidth*bb;
				}
			}

			// チェックデジット１印字	
			CheckDigit ck = new CheckDigit();

			// The first check character uses weight limit 20 over the data; its result must be a
			// character in asc or it is rejected like bad input.
			String tmpChar1 = ck.GetModulus47(aCode, 20).ToString();	// チェックデジットはString型で得る
			// A check result that is not in asc is rejected the same way as bad input.
			int aPtn1 = asc.IndexOf(tmpChar1);	// バーコード文字の配列中の位置
			if (aPtn1 == -1)
			{
				throw(new errCode93BadChar(tmpChar1));
			}

			// The check character is drawn like a data character but gets no aPos entry, so it has
			// no text.
			for(int j=0;j<6;j++)	// 文字のバーを印字
			{
				int bb = Int32.Parse(ptn[aPtn1].Substring(j,1));

				if(j%2 == 0)	// 文字のバーを印字
				{
					g.FillRectangle(blackBrush,aAllWidth,0,aWidth*bb,aBarHight);
				}
				aAllWidth = aAllWidth + aWidth*bb;
			}

			// チェックデジット２印字	
			CheckDigit ck2 = new CheckDigit();
			// The second check character covers the data plus the first check character with
			// weight limit 15, so it depends on tmpChar1 and must come after it.
			String tmpChar2 = ck2.GetModulus47(aCode+tmpChar1, 15).ToString();	// チェックデジットはString型で得る
			int aPtn2 = asc.IndexOf(tmpChar2);	// バーコード文字の配列中の位置
			if (aPtn2 == -1)
			{
				throw(new errCode93BadChar(tmpChar2));
			}

			for(int j=0;j<6;j++)	// 文字のバーを印字
			{
				int bb = Int32.Parse(ptn[aPtn2].Substring(j,1));

				if(j%2 == 0)	// 文字のバーを印字
				{
					g.FillRectangle(blackBrush,aAllWidth,0,aWidth*bb,aBarHight);
				}
				aAllWidth = aAllWidth + aWidth*bb;
			}


			// ストップコードをDrawする
			for(int i=0;i<7;i++)
			{
				// The stop pattern has seven elements. Index 6 is even, so it ends with a bar.
				int bb = Int32.Parse(ptnStop.Substring(i,1));

				if(i%2 == 0)	// 文字のバーを印字
				{
					g.FillRectangle(blackBrush,aAllWidth,0,aWidth*bb,aBarHight);
				}
				aAllWidth = aAllWidth + aWidth*bb;
			}

			// The 2-pixel-tall bitmap is stretched to pWidth by pHeight.
			contents_.DrawImage_Barcode(g_img,pX,pY,pWidth,pHeight);
			if(pTw)
			{
				if(!pKintou)
				{
					for(int i=s;i<e;i++)
					{
						// Bitmap x maps to page x by pWidth/aAllWidth, using the full width that
						// includes the start, check and stop patterns.
						contents_.DrawString(aCode.Substring(i,1),pFont,blackBrush,pX+aPos[i]*pWidth/aAllWidth,pY+pHeight+1);
					}
				}
				else
				{
					// The width, less the font size and 0.1 cm, is shared over aCode.Length-1
					// gaps. For example, five characters give four gaps after a 0.05 cm margin.
					float aMojiWidth = (pWidth - cm.PointTo(g,pFont.SizeInPoints)- cm.CmTo(g,0.1f)) / (aCode.Length-1);
					for(int i=s;i<e;i++)
					{
						contents_.DrawString(aCode.Substring(i,1),pFont,blackBrush,pX+(i)*aMojiWidth+cm.CmTo(g,0.05f),pY+pHeight+1);
					}
				}
			}
			var se = cm.Seihin;
			// Disposal follows the text output because the cm conversions use g.
			g.Dispose();
			g_img.Dispose();
		}
		private void pDrawDelicate()
		{
		}
		

        /// <summary>dpi　ブランクにすると、言語で異なる値が設定される　予め片方に値を入れておくこと</summary>
        public float ImgDpi { set; get; }

        /// <summary>prImgDrawUnitUnit　ブランクにすると、言語で異なる値が設定される　予め片方に値を入れておくこと</summary>
        public GraphicsUnit ImgDrawUnit{ set; get; }
	public void Draw(string code, float x, float y, float width, float height, string imageFilePath)
		{
		}

            public void DrawDelicate(String code, float x, float y, float minLineWidth, float height, string imageFilePath)
		{
		}

              public void DrawDirect(string code, float x, float y, float width, float height, string imageFilePath)
		{
		}
		
	}
}
