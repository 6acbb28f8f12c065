/*
 * Renders a JAN-8 barcode onto the GDI+ Graphics given to the constructor, with optional digits
 * underneath, plus rotation, scale and bar-width adjustments that are set through properties
 * before drawing. Each public Draw method stores its arguments in the shared p-fields and returns
 * without drawing on missing input; otherwise it passes control to a private renderer. pDraw
 * builds the symbol in a fixed 670-pixel-wide bitmap and stretches it into the given box.
 * pDrawDelicate draws module by module at a module width chosen by the caller. pDrawDirect first
 * measures with one-pixel modules, then redraws at a whole-number module width fitted to the
 * requested width.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
namespace Pelrira.Reports.Designer
{
	/// <summary>
	/// バーコード　JAN版短縮タイプ7bit
	/// </summary>
	class JAN8:IBarcodeDraw
	{
		#region Private変数
		/// <summary>
		/// Shared drawing state: each public Draw method overwrites position, size and code here
		/// before the private renderer reads them, so one instance draws one barcode at a time.
		/// </summary>
		float pHeight;
		float pWidth;
		float pAngle;
		Graphics pG=null;
		/// <summary>
		/// Module (narrowest bar) width used by pDrawDelicate and pDrawDirect; DrawDelicate and
		/// DrawDirect overwrite it, and the renderers add the bar adjustments to it in place.
		/// </summary>
		float pMinLineWidth=2;
		string pCode="";
		float pX=0;
		float pY=0;
		/// <summary>
		/// pTw turns the digits on; pKintou switches them from one digit per data character to an
		/// even spread across the symbol, and also stops the guard bars from extending below the
		/// data bars.
		/// </summary>
		bool pTw=true;
        bool pKintou = false;
        float pScale = 1;
		Common cm=new Common();
        Font pFont = new Font("Arial",9);

        /// <summary>
        /// Integer adjustments that pDrawDelicate and pDrawDirect add to the module width after
        /// multiplying by 2.54 and dividing by the horizontal DPI; pDraw does not read them.
        /// </summary>
        int pKuroBarChousei = 0;
        int pShiroBarChousei = 0;

		#endregion
		#region プロパティ
		/// <summary>
		/// テキスト出力するフラグ
		/// </summary>
		public bool TextWrite{
			set{pTw=value;}
			get{return pTw;}
		}

        /// <summary>
        /// テキスト等間隔出力するフラグ
        /// </summary>
        public bool TextKintou
        {
            set { pKintou = value; }
            get { return pKintou; }
        }


        public Font TextFont
        {
            set { pFont = value; }
            get { return pFont; }
        }

        /// <summary>
		/// 回転角度
		/// </summary>
		public float RotateAngle{
			set{pAngle=value;}
			get{return pAngle;}
        }

        /// <summary>
        /// 描画倍率
        /// </summary>
        public float DrawScale
        {
            set { pScale = value; }
            get { return pScale; }
        }

        /// <summary>
		/// 黒バー調整
		/// </summary>
		public int KuroBarChousei{
			set{pKuroBarChousei=value;}
			get{return pKuroBarChousei;}
		}

        /// <summary>
        /// 白バー調整
        /// </summary>
        public int ShiroBarChousei
        {
            set { pShiroBarChousei = value; }
            get { return pShiroBarChousei; }
        }
		#endregion
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="g">出力先のGraphicsオブジェクト</param>
		public JAN8( Graphics g )
		{
			pG=g;

		}
		#region Public 出力メソッド
		/// <summary>
		/// バーコード（5mm,50mm,1.5cm）
		/// </summary>
		/// <param name="code">7ケタか8ケタの数字。８ケタの場合10のあまりが間違っていたらエラー</param>
		public void Draw(string code)
		{
            // Fixed layout: 5 cm from the origin, one centimetre of width per character (7 or 8
            // cm), and 1.5 cm high, converted to the Graphics unit by cm.CmTo.
            pX=cm.CmTo(pG,5);
            pY=cm.CmTo(pG,5);
			pCode=code;
			pWidth=cm.CmTo(pG,pCode==null ? 0 : pCode.Length);
			pHeight=cm.CmTo(pG,1.5f);
			// Empty or non-positive inputs return without drawing or throwing; the character,
			// length and check-digit checks happen later in pDraw.
			if(pG==null)return;
			if(pCode==null)return;
			if(pCode=="")return;
			if(pHeight<=0)return;
			if(pWidth<=0)return;
            pDraw();
		}
		/// <summary>
		/// バーコード
		/// </summary>
		/// <param name="code">7ケタか8ケタの数字。８ケタの場合10のあまりが間違っていたらエラー</param>
		public void Draw(string code,float x,float y,float width,float height)
		{
			pX=x;
            pY = y;
			pCode=code;
			pWidth=width;
			pHeight=height;
			if(pG==null)return;
			if(pCode==null)return;
			if(pCode=="")return;
			if(pHeight<=0)return;
			if(pWidth<=0)return;
			pDraw();
		}

		/// <summary>
		/// 緻密に制御してバーコード出力
		/// </summary>
		/// <param name="code">7ケタか8ケタの数字。８ケタの場合10のあまりが間違っていたらエラー</param>
		/// <param name="x">始点x</param>
		/// <param name="y">始点y</param>
		/// <param name="minLineWidth">最小線幅(0.125mm=0.35437230005 = 2; 0.143mm=0.40598067295 = 3; 0.222mm=0.6302005544349999=4; 0.375mm=1.0639531875=6;0.625mm=1.7732553125=10)</param>
		/// <param name="height">高さ</param>
		public void DrawDelicate(string code,float x,float y,float minLineWidth,float height)
		{
			pX=x;
			pY=y;
			pCode=code;
			// minLineWidth is the width of one module in the current page unit; the whole symbol
			// spans 67 modules, so a value of 2 gives 134 units.
			pMinLineWidth=minLineWidth;
			pHeight=height;
			if(pG==null)return;
			if(pCode==null)return;
			if(pCode=="")return;
			if(pHeight<=0)return;
			if(pMinLineWidth<=0)return;
			pDrawDelicate();
		}
		#endregion
		/// <summary>
		/// 基本のバーコード描画
		/// </summary>
		private void pDraw()
		{
			// The rotation is built from the scaled position and height, then ScaleTransform
			// multiplies the scale onto it, so later coordinates are unscaled; oldM is put back on
			// each validation error and at the end.
			Matrix oldM=pG.Transform;
            Matrix m = cm.Rotate(pAngle, pX * pScale, pY * pScale, pHeight * pScale );
            pG.Transform = m;

            pG.ScaleTransform(pScale, pScale);

            long tlong;

			try{
				// Parsing as long rejects letters and other non-numeric text with errJAN8BadChar.
				tlong=long.Parse(pCode);
			}catch{
				pG.Transform=oldM;
				throw new errJAN8BadChar();
			}
			CheckDigit cd=new CheckDigit();
            string tCode;
			// An 8-digit code must already end in the Modulus10W3 check digit of its first seven;
			// a 7-digit code gets that digit appended, so tCode is always 8 digits long.
			if(pCode.Length==8)
			{
				if(pCode.Substring(7,1)!=cd.Modulus10W3(pCode.Substring(0,7)))
				{
					pG.Transform=oldM;
					throw new errJAN8CheckDigit();
				}
                tCode=pCode;
			}
			else if(pCode.Length==7)
			{
				tCode=pCode+cd.Modulus10W3(pCode.Substring(0,7));
			}
			else
			{
				pG.Transform=oldM;
				throw new errJAN8BadLen();
			}
			// The first four digits use the left-hand patterns; the last four, including the check
			// digit, use the right-hand ones.
			string A=tCode.Substring(0,4);
			string B=tCode.Substring(4,4);

			//読み取り符号
			int[] L_Code=new int[]{13,25,19,61,35,49,47,59,55,11};
			int[] R_Code=new int[]{114,102,108,66,92,78,80,68,72,116};

			//解像0.125mm=0.35437230005 = 2; 0.143mm=0.40598067295 = 3; 0.222mm=0.6302005544349999=4; 0.375mm=1.0639531875=6;0.625mm=1.7732553125=10
			float h=cm.ToCm(pG,pHeight);
            GraphicsUnit oldUnit = pG.PageUnit;

            pG.PageUnit = GraphicsUnit.Pixel;
            float tHeight = cm.CmTo(pG, h);
			pG.PageUnit=oldUnit;

			//縦線なら10、横線なら25
			float[] para=new float[2]{10,25};

			float tWidth=0;
			float tSumu=0;

			//スタートガード部送り
			for(int i=0;i<3;i++)
			{
				tSumu+=para[0];
			}

			for(int j=0;j<A.Length;j++)
			{
				for(int k=0;k<7;k++)
				{
					tSumu+=para[0];
				}
			}

			for(int i=0;i<5;i++)
			{
				tSumu+=para[0];
			}

			for(int j=0;j<B.Length;j++)
			{
				for(int k=0;k<7;k++)
				{
					tSumu+=para[0];
				}
			}
			for(int i=0;i<3;i++)
			{
				tSumu+=para[0];
			}

            oldUnit = pG.PageUnit;

            pG.PageUnit = GraphicsUnit.Pixel;
            float tX;
            if (!pKintou)
            {
                // This is measured while PageUnit is Pixel, so the 0.2 cm extension below the data
                // bars is in bitmap pixels; it is zero when the digits are spread evenly.
                tX = cm.CmTo(pG, 0.2f);
            }
            else
            {
                tX = 0;
            }
            // The bitmap takes pG's resolution; tSumu is then reset so the second pass reuses it
            // as the drawing cursor.
            Image tImg = new Bitmap((int)tSumu, (int)(tHeight + tX), pG);
			Graphics tG=Graphics.FromImage(tImg);
			tG.PageUnit=GraphicsUnit.Pixel;
			pG.PageUnit=oldUnit;

            tSumu = 0;

            // Holds each digit's left edge in bitmap pixels for the text pass.
            float[] tTemp = new float[tCode.Length + 1];

            int l=0;


            //スタートガード
            for (int i = 0; i < 3; i++)
            {

                int tBlack=0;

				// Even-indexed modules of the start and end guards are black, giving
				// bar-space-bar; these guard bars run tX further down than the data bars.
				if(i%2==0)
				{
					// Each module is filled with adjacent one-pixel lines, one for every whole
					// pixel of its width.
					for(int ii=0;ii<para[tBlack];ii++)
					{
						tG.DrawLine(new Pen(Brushes.Black,1),tSumu+ii,0,tSumu+ii,tHeight+tX);
					}
				}
				tSumu+=para[tBlack];
			}
            //データ部
			for(int j=0;j<A.Length;j++)
			{
                if (pTw && !pKintou)
                {
                    tTemp[l++] = tSumu;
                    
                }
                int tNum = int.Parse(A.Substring(j,1));
                int t7Bit = 64;

				for(int i=0;i<7;i++)
				{
					// Shift binds tighter than &, so this tests the pattern against 64, 32, down
					// to 1, i.e. bit 6-i.
					if((L_Code[tNum]&t7Bit>>i)!=0)
					{
						for(int ii=0;ii<para[0];ii++)
						{
							tG.DrawLine(new Pen(Brushes.Black,1),tSumu+ii,0,tSumu+ii,tHeight);
						}
					}
					tSumu+=para[0];
				}
			}
            //センターガード
			for(int i=0;i<5;i++)
			{
                int tBlack = 0;
				// Odd-indexed centre modules are black, giving space-bar-space-bar-space.
				if(i%2!=0)
				{
					for(int ii=0;ii<para[tBlack];ii++)
					{
						tG.DrawLine(new Pen(Brushes.Black,1),tSumu+ii,0,tSumu+ii,tHeight+tX);
					}
				}
				tSumu+=para[tBlack];
			}
            //データ部
			for(int j=0;j<B.Length;j++)
			{
                if (pTw && !pKintou)
                {
                    tTemp[l++] = tSumu;

                }

                int tNum = int.Parse(B.Substring(j,1));
                int t7Bit = 64;

				for(int i=0;i<7;i++)
				{
					if((R_Code[tNum]&t7Bit>>i)!=0)
					{
						for(int ii=0;ii<para[0];ii++)
						{
							tG.DrawLine(new Pen(Brushes.Black,1),tSumu+ii,0,tSumu+ii,tHeight);
						}
					}
					tSumu+=para[0];
				}
			}

            //エンドガード
			for(int i=0;i<3;i++)
			{
                int tBlack = 0;

				if(i%2==0)
				{

					for(int ii=0;ii<para[tBlack];ii++)
					{
						tG.DrawLine(new Pen(Brushes.Black,1),tSumu+ii,0,tSumu+ii,tHeight+tX);
					}
				}
				tSumu+=para[tBlack];
			}
            if (!pKintou)
            {
                // Recomputed in pG's own unit now that PageUnit is restored, so the stretched
                // image keeps its extension below the bars in the destination.
                tX = cm.CmTo(pG, 0.2f);
            }
            else
            {
                tX = 0;
            }

            // The 670-pixel-wide bitmap is stretched to pWidth by pHeight plus the extension.
            pG.DrawImage(tImg, pX, pY, pWidth, pHeight + tX);
            
            //画像出力後にテキスト出力
			if(pTw)
			{
                if (!pKintou)
                {
                    for (int x = 0; x < tCode.Length; x++)
                    {
                        // tTemp positions are scaled from bitmap pixels to the destination by
                        // pWidth / tSumu; the first left digit, at pixel 30 of 670 in a 7 cm box,
                        // lands about 0.31 cm in. The vertical position is scaled the same way
                        // from tHeight to pHeight.
                        pG.DrawString(tCode.Substring(x, 1), pFont, Brushes.Black,
                                       pX + tTemp[x] * pWidth / tSumu, pY + (tHeight + cm.CmTo(pG, 0.01f)) * pHeight / tHeight);
                    }
                }
                else
                {
                    // Spreads the eight digits evenly: the width minus one character (font size
                    // through PointTo) and 0.1 cm is split into seven gaps, starting 0.05 cm in.
                    float tIdou = (pWidth - cm.PointTo(pG,pFont.SizeInPoints)-cm.CmTo(pG,0.1f))/(tCode.Length-1);
                    for (int x = 0; x < tCode.Length; x++)
                    {
                        pG.DrawString(tCode.Substring(x, 1), pFont, Brushes.Black,
                                       pX +x*tIdou+cm.CmTo(pG,0.05f), pY + (tHeight + cm.CmTo(pG, 0.01f)) * pHeight / tHeight);
                    }
                
                }

			}

            //見本チェック
            if (!cm.Seihin)
            {
                pG.DrawString("SAMPLE", new Font("Times New Roman", 12, FontStyle.Bold), Brushes.Red,
                                pX, pY + pHeight - cm.PointTo(pG, 14));
            }

            // Restores the caller's transform and releases the temporary bitmap and its Graphics.
            pG.Transform = oldM;
			tG.Dispose();
			tImg.Dispose();
		}
		/// <summary>
		/// 緻密にバーコード描画
		/// </summary>
		private void pDrawDelicate()
		{
			Matrix oldM=pG.Transform;
            Matrix m = cm.Rotate(pAngle, pX * pScale, pY * pScale, pHeight * pScale);
            pG.Transform = m;

            pG.ScaleTransform(pScale, pScale);

            long tlong;

			try{
				tlong=long.Parse(pCode);
			}catch{
				pG.Transform=oldM;
				throw new errJAN8BadChar();
			}
			CheckDigit cd=new CheckDigit();
			string tCode;
			if(pCode.Length==8)
			{
				if(pCode.Substring(7,1)!=cd.Modulus10W3(pCode.Substring(0,7)))
				{
					pG.Transform=oldM;
					throw new errJAN8CheckDigit();
				}
				tCode=pCode;
			}
			else if(pCode.Length==7)
			{
				tCode=pCode+cd.Modulus10W3(pCode.Substring(0,7));
			}
			else
			{
				pG.Transform=oldM;
				throw new errJAN8BadLen();
			}
			string A=tCode.Substring(0,4);
			string B=tCode.Substring(4,4);

            // Adds the bar adjustments to the module width before the guard and data loops read
            // it.
            pMinLineWidth += ((float)ShiroBarChousei + (float)KuroBarChousei) / (float)pG.DpiX * 2.54f;
			//動ける横線2.5 最低線幅が奇数なら再該当奇数になるように3
			float xx=pMinLineWidth;
			float yy=pMinLineWidth*2.5f;
			if(pMinLineWidth%2!=0)
				yy=pMinLineWidth*3;
			float[] para=new float[2]{xx,yy};

			// x is the running left edge shared by guards and data; every module advances it by
			// one module width, including white ones.
			float x=pX;

			//読み取り符号
			int[] L_Code=new int[]{13,25,19,61,35,49,47,59,55,11};
			int[] R_Code=new int[]{114,102,108,66,92,78,80,68,72,116};

			//テキスト出力の長さ
			float tY;
			//等間隔じゃなければ出る
            if (!pKintou)
            {
                tY = cm.CmTo(pG, 0.15f);
            }
            else
            {
                tY=0;
            }


			//スタートガード
			for(int i=0;i<3;i++)
			{
                int tBlack = 0;
				if(i%2==0)
				{
					for(int j=0;j<para[tBlack];j++)
					{
						pG.DrawLine(new Pen(Brushes.Black,1),x+j,pY,x+j,pY+pHeight+tY);
					}
				}
				x+=para[tBlack];
			}
			for(int i=0;i<A.Length;i++)
			{
                if (pTw && !pKintou)
                {
                    // Each digit is drawn at the left edge of its own seven modules, 0.01 cm below
                    // the bars.
                    pG.DrawString(A.Substring(i, 1), pFont, Brushes.Black, x, pY + pHeight + cm.CmTo(pG, 0.01f));

                }

                int tNum = int.Parse(A.Substring(i,1));
                int t7Bit = 64;

				for(int j=0;j<7;j++)
				{
					if((L_Code[tNum]&t7Bit>>j)!=0)
					{
						for(int ii=0;ii<para[0];ii++)
						{
							pG.DrawLine(new Pen(Brushes.Black,1),x+ii,pY,x+ii,pY+pHeight);
						}
					}
					x+=para[0];
				}
			}

			for(int i=0;i<5;i++)
			{
                int tBlack = 0;
				if(i%2!=0)
				{
					for(int j=0;j<para[tBlack];j++)
					{
						pG.DrawLine(new Pen(Brushes.Black,1),x+j,pY,x+j,pY+pHeight+tY);
					}
				}
				x+=para[tBlack];
			}

			for(int i=0;i<B.Length;i++)
			{

                if (pTw && !pKintou)
                {
                    pG.DrawString(B.Substring(i, 1), pFont, Brushes.Black, x, pY + pHeight + cm.CmTo(pG, 0.01f));

                }

                int tNum = int.Parse(B.Substring(i,1));
				int t7Bit=64;

				for(int j=0;j<7;j++)
				{
					if((R_Code[tNum]&t7Bit>>j)!=0)
					{
						for(int ii=0;ii<para[0];ii++)
						{
							pG.DrawLine(new Pen(Brushes.Black,1),x+ii,pY,x+ii,pY+pHeight);
						}
					}
					x+=para[0];
				}
			}

            //エンドガード
			for(int i=0;i<3;i++)
			{
                int tBlack = 0;
				if(i%2==0)
				{
					for(int j=0;j<para[tBlack];j++)
					{
						pG.DrawLine(new Pen(Brushes.Black,1),x+j,pY,x+j,pY+pHeight+tY);
					}
				}
				x+=para[tBlack];
			}

            //等間隔
            if (pTw && pKintou)
            {
                // Uses the same even spread as pDraw, taking the drawn width x - pX as the symbol
                // width.
                float tIdou = (x - pX - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (tCode.Length - 1);
                for (int i = 0; i < tCode.Length; i++)
                {
                    pG.DrawString(tCode.Substring(i, 1), pFont, Brushes.Black,
                                   pX + i * tIdou + cm.CmTo(pG, 0.05f), pY + pHeight + cm.CmTo(pG, 0.01f));
                }
            
            }

            //見本チェック
            if (!cm.Seihin)
            {
                pG.DrawString("SAMPLE", new Font("Times New Roman", 12, FontStyle.Bold), Brushes.Red,
                                pX, pY + pHeight - cm.PointTo(pG, 14));
            }


            pG.Transform = oldM;
		}

		/// <summary>
		/// Coordinates and sizes are in pixels; width only selects the module width in pDrawDirect,
		/// and height is the length of the data bars.
		/// </summary>
		public void DrawDirect(string code,float x,float y,float width,float height)
		{
			// PageUnit is set to Pixel on the caller's Graphics and restored afterward.
			GraphicsUnit oldUnit=pG.PageUnit;
			pG.PageUnit=GraphicsUnit.Pixel;
			try{
			pX=x;
			pY=y;
			pCode=code;
			pHeight=height;
			pWidth=width;
			pMinLineWidth=1;//0.35437230005<バー調整ゼロ
			
			if(pCode==null)return;
			if(pCode=="")return;
			pDrawDirect();
			}finally{
				pG.PageUnit=oldUnit;
			}
		}
		/// <summary>
		/// 緻密にバーコード描画
		/// </summary>
		private void pDrawDirect()
		{

			#region 座標系を変更
			Matrix oldM=pG.Transform;
            Matrix m = cm.Rotate(pAngle, pX * pScale, pY * pScale, pHeight * pScale);
            pG.Transform = m;

            pG.ScaleTransform(pScale, pScale);
            #endregion

            long tlong;

			try{
				tlong=long.Parse(pCode);
			}catch{
				pG.Transform=oldM;
				throw new errJAN8BadChar();
			}
			CheckDigit cd=new CheckDigit();
			string tCode;
			if(pCode.Length==8)
			{
				if(pCode.Substring(7,1)!=cd.Modulus10W3(pCode.Substring(0,7)))
				{
					pG.Transform=oldM;
					throw new errJAN8CheckDigit();
				}
				tCode=pCode;
			}
			else if(pCode.Length==7)
			{
				tCode=pCode+cd.Modulus10W3(pCode.Substring(0,7));
			}
			else
			{
				pG.Transform=oldM;
				throw new errJAN8BadLen();
			}
			string A=tCode.Substring(0,4);
			string B=tCode.Substring(4,4);

            pMinLineWidth += ((float)ShiroBarChousei + (float)KuroBarChousei) / (float)pG.DpiX * 2.54f;
			//動ける横線2.5 最低線幅が奇数なら再該当奇数になるように3
			float xx=pMinLineWidth;
			float yy=pMinLineWidth*2.5f;
			if(pMinLineWidth%2!=0)
				yy=pMinLineWidth*3;
			float[] para=new float[2]{xx,yy};

			//読み取り符号
			int[] L_Code=new int[]{13,25,19,61,35,49,47,59,55,11};
			int[] R_Code=new int[]{114,102,108,66,92,78,80,68,72,116};

			//テキスト出力の長さ
			float tY;
			//等間隔じゃなければ出る
            if (!pKintou)
            {
                tY = cm.CmTo(pG, 0.15f);
            }
            else
            {
                tY = 0;
            }

			//1回目で幅を計測し、2回目で描画する
			for(int s=0;s<2;s++)
			{
				if(s==0)
				{
					pMinLineWidth=1;
					pMinLineWidth+=((float)ShiroBarChousei+(float)KuroBarChousei)/(float)pG.DpiX*2.54f;
				}
				xx=pMinLineWidth;
				yy=pMinLineWidth*2.5f;
				if(pMinLineWidth%2!=0)
					yy=pMinLineWidth*3;

				para[0]=xx;
				para[1]=yy;

				// x is relative here and pX is added at each draw, so both passes measure from
				// zero.
				float x=0;
				//スタートガード
				for(int i=0;i<3;i++)
				{
                    int tBlack = 0;

					if(s>0)
					if(i%2==0)
					{
						for(int j=0;j<para[tBlack];j++)
						{
							pG.DrawLine(new Pen(Brushes.Black,1),pX+x+j,pY,pX+x+j,pY+pHeight+tY);
						}
					}
					x+=para[tBlack];
				}
				//データ部
				for(int i=0;i<A.Length;i++)
				{
					if(s>0)
					if(pTw&&!pKintou)
					{
						pG.DrawString(A.Substring(i,1),pFont,Brushes.Black,pX+x,pY+pHeight+cm.CmTo(pG,0.01f));

					}
					int tNum=int.Parse(A.Substring(i,1));
					int t7Bit=64;

					for(int j=0;j<7;j++)
					{
						if(s>0)
						if((L_Code[tNum]&t7Bit>>j)!=0)
						{
							for(int ii=0;ii<para[0];ii++)
							{
								pG.DrawLine(new Pen(Brushes.Black,1),pX+x+ii,pY,pX+x+ii,pY+pHeight);
							}
						}
						x+=para[0];
					}
				}
				//センターガード
				for(int i=0;i<5;i++)
				{
                    int tBlack = 0;

					if(s>0)
					if(i%2!=0)
					{
						for(int j=0;j<para[tBlack];j++)
						{
							pG.DrawLine(new Pen(Brushes.Black,1),pX+x+j,pY,pX+x+j,pY+pHeight+tY);
						}
					}
					x+=para[tBlack];
				}
				//データ部
				for(int i=0;i<B.Length;i++)
				{

					if(s>0)
					if(pTw&&!pKintou)
					{
						pG.DrawString(B.Substring(i,1),pFont,Brushes.Black,pX+x,pY+pHeight+cm.CmTo(pG,0.01f));

					}

					int tNum=int.Parse(B.Substring(i,1));
					int t7Bit=64;

					for(int j=0;j<7;j++)
					{
						if(s>0)
						if((R_Code[tNum]&t7Bit>>j)!=0)
						{
							for(int ii=0;ii<para[0];ii++)
							{
								pG.DrawLine(new Pen(Brushes.Black,1),pX+x+ii,pY,pX+x+ii,pY+pHeight);
							}
						}
						x+=para[0];
					}
				}
				//エンドガード
				for(int i=0;i<3;i++)
				{
                    int tBlack = 0;

					if(s>0)
					if(i%2==0)
					{
						for(int j=0;j<para[tBlack];j++)
						{
							pG.DrawLine(new Pen(Brushes.Black,1),pX+x+j,pY,pX+x+j,pY+pHeight+tY);
						}
					}
					x+=para[tBlack];
				}
				//等間隔なら
				if(s>0)
				if(pTw&&pKintou)
				{
					// Uses x directly as the symbol width, since x starts at zero in this method.
					float tIdou=(x-cm.PointTo(pG,pFont.SizeInPoints)-cm.CmTo(pG,0.1f))/(tCode.Length-1);
					for(int i=0;i<tCode.Length;i++)
					{
						pG.DrawString(tCode.Substring(i,1),pFont,Brushes.Black,
							pX+i*tIdou+cm.CmTo(pG,0.05f),pY+pHeight+cm.CmTo(pG,0.01f));
					}
				
				}
				//最低線幅の計算
				if(s==0)
				{
					pMinLineWidth=(int)(pWidth/x);
					if(pMinLineWidth==0)pMinLineWidth=1;
					pMinLineWidth+=((float)ShiroBarChousei+(float)KuroBarChousei)/(float)pG.DpiX*2.54f;
				}
			}

            //見本チェック
            if (!cm.Seihin)
            {
                pG.DrawString("SAMPLE", new Font("Times New Roman", 12, FontStyle.Bold), Brushes.Red,
                                pX, pY + pHeight - cm.PointTo(pG, 14));
            }


            #region 座標を元にもどす
            pG.Transform=oldM;
			#endregion
		}
	}
}
