/*
 * Draws a Code 39 barcode into PDF content. Draw checks its arguments and stores them in fields,
 * and pDraw reads those fields. pDraw wraps the upper-cased code in '*' characters. A first pass
 * sizes a bitmap from the bar widths, and a second pass paints the bars onto it. The bitmap is
 * then stretched into the target rectangle through contents_. When text is on, the characters are
 * written below the bars, either under their own bars or spread evenly across the width.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Pelrira.BarCode;

namespace Pelrira.Reports
{
	/// <summary>
	/// Code39Pdf の概要の説明です。
	/// </summary>
	internal class Code39Pdf:IBarCode
	{
		/// <summary>
		/// Every output goes through this object. pDraw first applies rotation and scaling to it,
		/// then draws the image and text.
		/// </summary>
		private Pdf.Contents contents_;  // PDF用

		private Common cm = new Common();	// 共通関数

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
		public Code39Pdf(Pdf.Contents c)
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
		/// The fields are assigned before the checks, so a rejected call still overwrites the
		/// stored code and position. A null or empty code, or a height or width of zero or less,
		/// returns without drawing.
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

		private void pDraw()
		{
			// The rotation pivot is the bottom-left corner of the barcode in scaled coordinates.
			// For example, x=10, y=20, height=15 and scale 2 give a pivot of (20, 70).
			contents_.Rotate(pAngle,pX*pScale,pY*pScale + pHeight*pScale);
			contents_.ScaleTransform(pScale,pScale);
			// The '*' characters mark start and stop. ToUpper lets lowercase letters match SutrSt.
			// Because '*' is itself in SutrSt, a '*' inside the input is accepted.
			String aCode = "*"+pCode.ToUpper()+"*";
			float aBarHight = 2;		// バーの高さ
			float aNarrowWidth = 2;		// 狭い幅
			float aWideWidth = 5;		// 太い幅
			// The element's bit picks the index: 0 gives narrow (2), 1 gives wide (5).
			float[] aWidthArr = {aNarrowWidth,aWideWidth,aNarrowWidth,aWideWidth};
			String SutrSt=  "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ-. *$/+%";
			int[]  Bin39={289, 97,352, 49,304,112, 37,292,100, 52,
						  265, 73,328, 25,280, 88, 13,268, 76, 28,
						  259, 67,322, 19,274, 82,  7,262, 70, 22,
					   	  385,193,448,145,400,208,133,388,196,148,
						  168,162,138, 42
						 };
			float aAllWidth=0;		// 文字幅の合計
			// This first pass only measures. Each character adds 9 elements plus one narrow gap.
			// An unknown character throws errCode39BadChar before any bitmap exists.
			for(int i=0; i<aCode.Length; i++)// ワイドの計算
			{
				String a_Char = aCode.Substring(i,1);		// 対象の文字を書く
				int aPtn=SutrSt.IndexOf(a_Char);	// バーコード文字の配列中の位置
				if (aPtn == -1)
				{
					throw(new errCode39BadChar(a_Char));
				}

				int a_Target=256;
				for(int j=0;j<9;j++)	// 文字のバーを印字
				{
					int bb=0;
					// The shift binds tighter than '&', so j=0..8 tests bits 256, 128, down to 1.
					// Element 0 is therefore the most significant of the nine bits.
					if((Bin39[aPtn] & a_Target>>j)!=0)
					{
						bb = 1;
					}
					aAllWidth = aAllWidth + aWidthArr[bb];
				}
				aAllWidth = aAllWidth + aNarrowWidth;
			}
			Brush blackBrush = Brushes.Black;
			Brush whiteBrush = Brushes.White;
			// The bitmap is only 2 pixels tall. DrawImage_Barcode stretches it to pWidth by
			// pHeight, so only the horizontal proportions matter.
			Image g_img = new Bitmap((int)aAllWidth,(int)aBarHight);
			Graphics g = Graphics.FromImage(g_img);
			g.PageUnit=GraphicsUnit.Pixel;
			g.FillRectangle(whiteBrush,0,0,g_img.Width,g_img.Height);
			// s to e is the range of characters that get text. When start/stop is hidden, the two
			// '*' are skipped and aPos shrinks by two.
			int s=0,e=aCode.Length;
			float[] aPos = new float[aCode.Length];
			if(!pDispStartStopCode)
			{
				s=1;
				e=aCode.Length-1;
				aPos = new float[aCode.Length-2];
			}
			int u=0;
			// The second pass repeats the same width walk, so aAllWidth ends equal to the first
			// pass's total. That total is later used to map bitmap positions onto pWidth.
			aAllWidth =0;
			for(int i=0; i<aCode.Length; i++)// ワイドの計算
			{
				if(pTw)
				{
					if(!pKintou)
					{
						if(i>=s && i<e)
						{
							// Records the left edge, in bitmap units, of each labelled character.
							// It is filled only when text is on and not evenly spaced.
							aPos[u++]=aAllWidth;
						}
					}
				}

				String a_Char = aCode.Substring(i,1);		// 対象の文字を書く
				int aPtn=SutrSt.IndexOf(a_Char);	// バーコード文字の配列中の位置

				int a_Target=256;
				for(int j=0;j<9;j++)	// 文字のバーを印字
				{
					int bb=0;
					if((Bin39[aPtn] & a_Target>>j)!=0)
					{
						bb = 1;
					}

					// Even-numbered elements are bars. Odd ones are spaces and stay white from the
					// earlier fill.
					if(j%2 == 0)	// 文字のバーを印字
					{
						g.FillRectangle(blackBrush,aAllWidth,0,aWidthArr[bb],aBarHight);
					}
					aAllWidth = aAllWidth + aWidthArr[bb];
				}
				aAllWidth = aAllWidth + aNarrowWidth;
			}
			contents_.DrawImage_Barcode(g_img,pX,pY,pWidth,pHeight);
			if(pTw)
			{
				if(!pKintou)
				{
					for(int i=s;i<e;i++)
					{
						// When start/stop is hidden, u began filling at i=1, so aPos is read at
						// i-1.
						if(pDispStartStopCode)
						{
							// Bitmap x maps to page x by pWidth/aAllWidth. For example, aPos 56,
							// total 280 and width 100 put the text 20 units right of pX, 1 unit
							// below the bars.
							contents_.DrawString(aCode.Substring(i,1),pFont,blackBrush,pX+aPos[i]*pWidth/aAllWidth,pY+pHeight+1);
						}
						else
						{
							// スタートストップコードを含まない場合は遅れる
							contents_.DrawString(aCode.Substring(i,1),pFont,blackBrush,pX+aPos[i-1]*pWidth/aAllWidth,pY+pHeight+1);
						}
					}
				}
				else
				{
					if(pDispStartStopCode)
					{
						// The usable width is pWidth minus the font size, converted from points,
						// minus 0.1 cm, shared over aCode.Length-1 gaps. A 0.05 cm margin offsets
						// the first character.
						float aMojiWidth = (pWidth - cm.PointTo(g,pFont.SizeInPoints)- cm.CmTo(g,0.1f)) / (aCode.Length-1);
						for(int i=s;i<e;i++)
						{
							contents_.DrawString(aCode.Substring(i,1),pFont,blackBrush,pX+(i)*aMojiWidth+cm.CmTo(g,0.05f),pY+pHeight+1);
						}
					}
					else
					{
						// スタートストップコードを含まない場合は遅れる
						float aMojiWidth = (pWidth - cm.PointTo(g,pFont.SizeInPoints)- cm.CmTo(g,0.1f)) / Math.Max(aCode.Length-2-1,1);
						// i starts at 1 here, so i-1 puts the first data character in slot 0.
						// Math.Max keeps the divisor at least 1: "AB" becomes "*AB*", giving
						// 4-3=1.
						for(int i=s;i<e;i++)
						{
							contents_.DrawString(aCode.Substring(i,1),pFont,blackBrush,pX+(i-1)*aMojiWidth+cm.CmTo(g,0.05f),pY+pHeight+1);
						}
					}
				}
			}
			// Disposal comes last because the cm conversions above still use g.
			g.Dispose();
			g_img.Dispose();
		}
		private void pDrawDelicate()
		{
		}
		
        /// <summary>dpi　ブランクにすると、言語で異なる値が設定される　予め片方に値を入れておくこと</summary>
        public float ImgDpi { set; get; }

        /// <summary>prImgDrawUnitUnit　ブランクにすると、言語で異なる値が設定される　予め片方に値を入れておくこと</summary>
        public GraphicsUnit ImgDrawUnit { set; get; }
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
