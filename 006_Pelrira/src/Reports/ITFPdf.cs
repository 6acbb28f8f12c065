/*
 * Turns a string of digits into an interleaved two-of-five bar pattern on a PDF content stream,
 * and can print the digits below it. Callers set the option properties, then call the
 * five-argument Draw, which stores position, size and code in fields and then calls pDraw. pDraw
 * goes over the same digit pairs twice: the first pass only adds up bar widths to size an
 * off-screen bitmap, and the second paints the black bars and records where each label goes. The
 * bitmap is then stretched into the requested rectangle. Both passes must encode pairs the same
 * way, or the bitmap width and the painted bars will not agree.
 */
using System;
using System.Drawing;
using Pelrira.BarCode;

namespace Pelrira.Reports
{
	/// <summary>
	/// Position, size and code are kept in fields between Draw and pDraw rather than passed as
	/// arguments.
	/// </summary>
	internal class ITFPdf:IBarCode
	{
		/// <summary>
		/// Content stream given at construction; every rotate, scale, text and image call goes to
		/// it.
		/// </summary>
		private Pdf.Contents contents_;
		public ITFPdf(Pdf.Contents c)
		{
			contents_=c;
		}

		//---------------------------------------------------------------
		// 文字列を書くか
		//---------------------------------------------------------------
		private bool pTw=true;
		public bool TextWrite
		{
			get {return pTw;}
			set {pTw=value;}
		}
		//---------------------------------------------------------------
		// キレイに文字列を書くか
		//---------------------------------------------------------------
		private bool pKintou=false;
		public bool TextKintou
		{
			get {return pKintou;}
			set {pKintou=value;}
		}
		//---------------------------------------------------------------
		// フォント
		//---------------------------------------------------------------
		private Font pFont =new Font("Arial",9);
		public Font TextFont
		{
			get {return pFont;}
			set {pFont=value;}
		}
		//---------------------------------------------------------------
		// 回転角度
		//---------------------------------------------------------------
		private float pAngle=0;
		public float RotateAngle
		{
			get {return pAngle;}
			set {pAngle=value;}
		}
		//---------------------------------------------------------------
		// 拡大縮小
		//---------------------------------------------------------------
		private float pScale=1;
		public float DrawScale
		{
			get {return pScale;}
			set {pScale=value;}
		}
		//---------------------------------------------------------------
		// スターコードとストップコードを表示する
		//---------------------------------------------------------------
		private bool pDispStartStopCode=false;
		public bool DispStartStopCode
		{
			get {return pDispStartStopCode;}
			set {
				pDispStartStopCode=value;
			}
		}
		//---------------------------------------------------------------
		// 黒バー調整値
		//---------------------------------------------------------------
		private float pKuroBarChousei=0F;
		public float KuroBarChousei
		{
			get {return pKuroBarChousei;}
			set {pKuroBarChousei=value;}
		}
		//---------------------------------------------------------------
		// 白バー調整値
		//---------------------------------------------------------------
		private float pShiroBarChousei=0F;
		public float ShiroBarChousei
		{
			get {return pShiroBarChousei;}
			set {pShiroBarChousei=value;}
		}
		//---------------------------------------------------------------
		public void Draw(string code)
		{

		}
		//---------------------------------------------------------------
		private Common cm=new Common();

		//---------------------------------------------------------------
		private string pCode="";
		private float pX;
		private float pY;
		private float pHeight;
		private float pWidth;

		/// <summary>
		/// Arguments are stored before they are checked, so a rejected call still overwrites the
		/// previous position and code. A null or empty code, or a width or height of zero or less,
		/// draws nothing and throws nothing.
		/// </summary>
		public void Draw(string code,float x,float y,float width,float height)
		{
			pX=x;
			pY=y;
			pCode=code;
			pWidth=width;
			pHeight=height;
			if (pCode==null)return;
			if (pCode=="")return;
			if (pHeight<=0)return;
			if (pWidth<=0)return;
			pDraw();
		}
		public void DrawDirect(string code,float x,float y,float width,float height)
		{

		}
		private float pMinLineWidth=2;
		/// <summary>
		/// Same guards as Draw, but on minLineWidth instead of width; pWidth keeps whatever an
		/// earlier call left in it.
		/// </summary>
		public void DrawDelicate(string code,float x,float y,float minLineWidth,float height)
		{
			pX=x;
			pY=y;
			pCode=code;
			pMinLineWidth=minLineWidth;
			pHeight=height;
			if (pCode==null)return;
			if (pCode=="")return;
			if (pHeight<=0)return;
			if (pMinLineWidth<=0)return;
			pDrawDelicate();
		}
		//---------------------------------------------------------------
		private void pDraw()
		{
			// Rotation pivots at the bottom-left corner (y plus height), multiplied by pScale to
			// match the ScaleTransform that follows.
			contents_.Rotate(pAngle,pX*pScale,pY*pScale+pHeight*pScale);
			contents_.ScaleTransform(pScale,pScale);

			// 全体の長さを調べる
			string code=pCode;

			long work_long=0;

			try
			{
				// Parsing only checks that the string converts to an Int64, and the value is
				// thrown away. A value outside the Int64 range, such as 20 digits, also fails
				// here.
				work_long = System.Convert.ToInt64( pCode );
			}
			catch
			{
				// Every parse failure, overflow included, is turned into errITFBadChar.
				throw new errITFBadChar();
			}

			// 桁数が奇数の時は先頭にゼロをつけて偶数にする
			if (code.Length %2!=0)
			{
				// Pairs need an even length, so "123" becomes "0123". From here on the loops read
				// code, not pCode.
				code="0"+pCode;
			}
		
			// A digit's position in this string is its index into ptn.
			string chars="0123456789";

			// データの定義
			int [] ptn=
						  {
							  6,     //  6  //000110
							  17,    //  17 //010001
							  9,     //  9  //001001
							  24,    //  24 //011000
							  5,     //  5  //000101       
							  20,    //  20 //010100
							  12,    //  12 //001100     
							  3,     //  3  //000011     
							  18,    //  18 //010010     
							  10     //  10 //001010     
						  };

			// 一本のバーの標準的な厚みを決める
			float pitch=2F;
			// 線の太さ
			float[] width={pitch,5F,pitch,5F};

			// バー幅を求める
			float code_width=0;
			int i;

			// The start pattern is four narrow elements, 4 × 2 = 8 units.
			for (i=0;i<4;i++)code_width+=width[0];

			for (int o=0;o<code.Length;o+=2)
			{
				string c1=code.Substring(o,1);
				string c2=code.Substring(o+1,1);
				int i1=chars.IndexOf(c1);
				int i2=chars.IndexOf(c2);

				int aa=0x10;
				// Seeded with 1 as a marker bit. After ten shifts it sits at bit 10, and the 0x3ff
				// mask drops it.
				int source=1;

				for (int j=0;j<5;j++)
				{
					int ii=0;
					// 数字の１　文字１文字の値を求める
					if ((ptn[i1]&aa>>j)!=0)ii=1;
					// Bits are taken from ptn's 0x10 bit downward, first digit then second. After
					// the loop, bit 9 holds the first digit's top bit and bit 0 holds the second
					// digit's lowest bit.
					source <<=1;
					source +=ii;
					// 数字の２　文字１文字の値を求める
					ii=0;
					if ((ptn[i2]&aa>>j)!=0)ii=1;
					source <<=1;
					source +=ii;
				}

				// 下位10ビットを取り出す
				source &= 0x3ff;

				// バーコードの列を求める
				aa=0x200;

				// Reads the ten bits from 0x200 downward. A 1 selects width[1] (5 units) and a 0
				// selects width[0] (2 units).
				for (i=0;i<10;i++)
				{
					// 追加するデータ
					int ii=0;
					// データを追加する
					if ((source& aa>>i)!=0)ii=1;
					// 在，去のバーコードデーターを更新
					code_width+=width[ii];
				}

			}

			// ストップコード
			for (i=0;i<3;i++)
			{
				int t=0;
				// The stop pattern is wide, narrow, narrow: 5 + 2 + 2 = 9 units.
				if (i==0)t=1;		  // 0は１
				code_width+=width[t]; // 幅を加算
			}

			Brush cBrush1 =Brushes.Black;
			Brush cBrush2 =Brushes.White;

			// Truncated to whole pixels, one bitmap pixel per width unit.
			float ww=(int)code_width;
			float hh=pHeight;
			System.Drawing.Bitmap bmp =new System.Drawing.Bitmap((int)ww,(int)hh);
			System.Drawing.Graphics drw =System.Drawing.Graphics.FromImage(bmp);
			// Pixel units make each width value map to one bitmap pixel.
			drw.PageUnit=System.Drawing.GraphicsUnit.Pixel;
			// 白い四角を描く
			drw.FillRectangle(cBrush2,0,0,bmp.Width,bmp.Height);

			// スタートコード

			code_width=0;

			// Even steps paint black; odd steps leave the white background as the gap.
			for (i=0;i<4;i++)
			{
				if (i % 2==0)
				{
					// 黒
					drw.FillRectangle(cBrush1,code_width,0,width[0],hh);
				}
				else
				{
					// 白
				}
				code_width+=width[0];
			}
			// 0000で初期化
			float[]	al= new float[code.Length];
			// alc indexes al and fills exactly code.Length slots, two per pair.
			int alc=0;
			float kakuno=0;

			for (int o=0;o<code.Length;o+=2)
			{
				// 先にｘ座標を求める

				if ((pTw==true)&&(pKintou==false))
				{
					if (o>0)
					{
						// Centre of the previous pair, used as the x position of that pair's
						// second digit.
						al[alc++]=kakuno+((code_width-kakuno)/2);
					}
	
					// Left edge of the current pair, used as the x position of its first digit.
					// For "0123", al becomes {8, centre of pair 0, left edge of pair 1, centre of
					// pair 1}.
					al[alc++]=code_width;
					kakuno=code_width;
				}

				string c1=code.Substring(o,1);
				string c2=code.Substring(o+1,1);
				int i1=chars.IndexOf(c1);
				int i2=chars.IndexOf(c2);

				int aa=0x10;
				int source=1;

				for (int j=0;j<5;j++)
				{
					// 数字の１
					int ii=0;
					// 文字１文字の値を求める
					if ((ptn[i1]&aa>>j)!=0)ii=1;
					source <<=1;
					source +=ii;
					// 数字の２
					ii=0;
					// 文字１文字の値を求める
					if ((ptn[i2]&aa>>j)!=0)ii=1;
					source <<=1;
					source +=ii;
				}

				// 下位10ビットを取り出す
				source &= 0x3ff;

				// バーコードの列を求める
				aa=0x200;

				for (i=0;i<10;i++)
				{
					// 追加するデータ
					int ii=0;
					// データを追加する
					if ((source& aa>>i)!=0)ii=1;
					// Even bit positions come from the first digit and become bars. Odd positions
					// come from the second digit and become spaces of the chosen width.
					if (i % 2==0)
					{
						// 黒
						drw.FillRectangle(cBrush1,code_width,0,width[ii],hh);
					}
					else
					{
						// 白
					}
					// 在，去のバーコードデーターを更新
					code_width+=width[ii];
				}
			}
			if ((pTw==true)&&(pKintou==false))
			{
				// Adds the centre of the last pair, which the loop never reaches.
				al[alc++]=kakuno+((code_width-kakuno)/2);
			}

			// ストップコード
			for (i=0;i<3;i++)
			{
				int t=0;
				// 0は１
				if (i==0)t=1;
				// 偶数は黒
	  			if (i % 2==0)
				{
					// 黒
					drw.FillRectangle(cBrush1,code_width,0,width[t],hh);
				}
				else
				{
					// 白
				}
				// 幅を加算
				code_width+=width[t];
			}

			if (pTw==true)
			{
				// 文字列を表示するとき
				if (pKintou==false)
				{
					for (int o=0;o<code.Length;o++)
					{
						string c=code.Substring(o,1);
						// al holds bitmap units. Scaling by pWidth/code_width maps them onto the
						// page, because code_width now includes the stop pattern and equals the
						// full bitmap width. Text sits 1 unit below the bottom of the bars.
						contents_.DrawString(c,pFont,cBrush1,pX+(al[o]*pWidth)/code_width ,pY+pHeight+1);
					}
				}
				else
				{
					// Even spacing: the width left after subtracting a font-size term and a 0.1
					// term is split into code.Length−1 gaps. code.Length is even and at least 2,
					// so the divisor is never zero.
					float c=(pWidth-(cm.PointTo(drw,pFont.SizeInPoints)+cm.CmTo(drw,0.1F)))/(code.Length-1);
					for (int o=0;o<code.Length;o++)
					{
						string c1=code.Substring(o,1);
						// 文字位置を指定
						contents_.DrawString(c1,pFont,cBrush1,pX+(o*c)+cm.CmTo(drw,0.05F),pY+pHeight+1);
					}
				}
			}

			// バーコードのイメージを表示する処理
			contents_.DrawImage_Barcode(bmp,pX,pY,pWidth,pHeight);
			drw.Dispose();

		}
		//*******************************************************************
		private void pDrawDelicate()
		{
		}
		
		//---------------------------------------------------------------
		// ファイル作成時の解像度
		//---------------------------------------------------------------
		public float ImgDpi {get;set;}
		//---------------------------------------------------------------
		// ファイル作成時の単位
		//---------------------------------------------------------------
		public GraphicsUnit ImgDrawUnit {get;set;}
		
        //---------------------------------------------------------
        public void Draw(string code, float x, float y, float width, float height, string imageFilePath)
        {
        }

        //---------------------------------------------------------
        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height, string imageFilePath)
        {
        }

        //---------------------------------------------------------
        public void DrawDirect(string code, float x, float y, float width, float height, string imageFilePath)
        {
        }
    }
}
