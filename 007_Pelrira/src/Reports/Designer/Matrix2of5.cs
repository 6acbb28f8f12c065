using System;
using System.Drawing;

namespace Pelrira.Reports.Designer
{
    /// <summary>
    /// Draws Matrix 2 of 5 codes on the Graphics passed to the constructor. Each digit is five
    /// elements, bar and space in turn, each narrow or wide. Every public Draw method returns the
    /// caller's transform when it ends, and also before it throws errMatrix2of5BadChar.
    /// </summary>
    class Matrix2of5 : IBarcodeDraw
	{
		private float pX;
		private float pY;
		private float pWidth;
		private float pHeight;
		private float pAngle;
		private Graphics pG=null;
		private float pMinLineWidth=2;
		private string pCode="";
		private bool pTw=true;
		private bool pKintou=false;
		private float pScale=1;
		private Common cm=new Common();
		private Font pFont=new Font("Arial",9);
		private int pKuroBarChousei=0;
		private int pShiroBarChousei=0;

		public Matrix2of5(Graphics g)
		{
			pG=g;
		}

		#region Propertys
        /// <summary>
        /// Acquires or configures the flag to print figures on bar code.
        /// </summary>
		public bool TextWrite
		{
			get	{return pTw;}
			set {pTw=value;}
		}

        /// <summary>
        /// Acquires or configures the flag to space the figures printed on the bar code evenly.
        /// </summary>
		public bool TextKintou
		{
			get	{return pKintou;}
			set {pKintou=value;}
		}

		public Font TextFont
		{
			get	{return pFont;}
			set {pFont=value;}
		}

		public float RotateAngle
		{
			get	{return pAngle;}
			set {pAngle=value;}
		}

        /// <summary>
        /// Acquires or configures the scale rate (reduction proportion and expanding ratio) of the bar code.
        /// </summary>
		public float DrawScale
		{
			get	{return pScale;}
			set {pScale = value;}
		}

        /// <summary>
        /// Acquires or configures the value addition of the black bar ratio.
		/// It is used to adjust width of the bar.
        /// </summary>
		public int KuroBarChousei
		{
            get { return pKuroBarChousei; }
            set { pKuroBarChousei = value; }
		}

        /// <summary>
        /// Acquires or configures the value addition of the white bar ratio.
		/// Adjusts width of the bar.
        /// </summary>
		public int ShiroBarChousei
		{
            get { return pShiroBarChousei; }
            set { pShiroBarChousei = value; }
		}

		#endregion 

		#region Draw Method

		public void Draw(string code)
		{
			// Supply given string for bar code
			// Arrange barcode size
			// Width- for 1 character 1 cm 
			// Height- for all character 1.5 cm. 

		pX=cm.CmTo(pG ,5);
		pY=cm.CmTo(pG ,5);
		pCode = code;
		pWidth = cm.CmTo(pG ,pCode==null ? 0 : pCode.Length);
		pHeight = cm.CmTo(pG ,1.5F);

		if (pG==null) return;
		if (pCode==null) return;
		if (pCode=="") return;
		if (pHeight<=0) return;
		if (pWidth<=0) return;
		
		pDraw();
		}

		public void Draw(string code,float x,float y,float width,float height)
		{
			// Arrange barcode size to any

		pX=x;
		pY=y;
		pCode = code;
		pWidth = width;
		pHeight = height;

			if (pG==null) return;
			if (pCode==null) return;
			if (pCode=="") return;
			if (pHeight<=0) return;
			if (pWidth<=0) return;
		
			pDraw();
		}

		private void pDraw()
		{
			// Kept so the caller's transform is restored both at the end and before the
			// bad-character throw.
			System.Drawing.Drawing2D.Matrix sv=pG.Transform;
			System.Drawing.Drawing2D.Matrix hozon;
					
					// Mark the bar code by rotating angle
			hozon=cm.Rotate(pAngle ,pX*pScale,pY*pScale,pHeight*pScale);			
			pG.Transform = hozon ;

					// Scale rate of bar code
			pG.ScaleTransform (pScale,pScale);

			string s=pCode;
			
				// These are bitmap pixels, not page units; the bitmap is stretched into pWidth by
				// pHeight when drawn.
				float one=500;					// height of the bar code image
				float margin=10;				// width of a narrow element
				float kial=25;					// width of a wide element
				
				float[] w= new float [2] {margin,kial};

			string ks="0123456789";

				// Bit 16>>b set means element b is wide. Every entry has exactly two wide bits, so
				// each digit costs 3*10+2*25=80 plus a 10 gap.
				int[] Ks={6,17,9,24,5,20,12,3,18,10};
												// bar patterns of the digits 0-9

				int start=16;					// start pattern
				int stop=16;					// stop pattern

				float W=0; 						// bar code width
				int a;

				#region Scan Width calculation

				for(a=0;a<5;a++)
				{
					int v=0;
					if ((start & 16>>a )!=0)						
					{
						v=1;
					}
					W+=w[v];
				}

				W+=margin;						// gap after the start pattern

				int i;
				for(i=0;i<s.Length ;i++)			// let all character into its width
				{
					string S=s.Substring (i, 1);
					int k=ks.IndexOf(S);		// index number get from character string ks
	
					// Rejecting before anything is drawn means a bad character never leaves a
					// partial code.
					if (k==-1)					// error when figure is not 0-9
					{
						pG.Transform=sv;
						throw new errMatrix2of5BadChar();
					}
	
					a=16;
					for(int b=0;b<5;b++)
					{
						int j=0;
						if ((Ks[k] & 16>>b )!=0) j=1;
						W+=w[j];
					}

					W+=margin;
				}
				
					a=16;
				for(int b=0;b<5;b++)
				{
					int v=0;
					if ((stop & 16>>b )!=0) v=1;
					W+=w[v];
				}

				#endregion

				// The bitmap is created against pG, so the unit is switched to pixels only for
				// that call and then put back.
				GraphicsUnit heikouu=pG.PageUnit;					// save pg unit. Return this unit after each draw with image calculating.
				pG.PageUnit = System.Drawing.GraphicsUnit.Pixel ;

				Image i2=new Bitmap ((int)W,(int)one,pG);
				Graphics g2=Graphics.FromImage(i2);
					g2.PageUnit = System.Drawing.GraphicsUnit.Pixel ;		// Scan in pixel units

				pG.PageUnit=heikouu;

				W=0;
				for(a=0;a<5;a++)
				{
					int v=0;

					if ((start & 16>>a )!=0) v=1;
					{
						// Even-numbered elements are bars and odd ones are spaces. A space only
						// advances W.
						if (a%2==0)			 //decide black bar by every two bar			
						{
							// Each element is built from 1-pixel lines, one per pixel of its
							// width.
							for(int h=0;h<w[v];h++)
								g2.DrawLine (new Pen(Brushes.Black,1),W+h,0,W+h,one);
						}
					}

					W+=w[v];
				}

				W+=margin;						// gap after the start pattern

				float[] KIdo=new float[s.Length];

				for(i=0;i<s.Length ;i++)		// let all character into its width
				{
					// Stores the bitmap x of each digit. It is mapped to the page below as
					// KIdo*pWidth/W.
					if (pTw && !pKintou) KIdo[i]=W;
								// Counting for visual position.

					string S= s.Substring (i, 1);
					int k = ks.IndexOf(S);			// index number get from character string ks
				
					a=16;
					for(int b=0;b<5;b++)
					{
						int j=0;
						if ((Ks[k] & 16>>b )!=0) j=1;
						if (b%2==0)			 //decide black bar by every two bar	
						{
							for(int h=0;h<w[j];h++)
								g2.DrawLine (new Pen(Brushes.Black,1) ,W+h,0,W+h,one );
						}
						W+=w[j];
					}
					W+=margin;
				}
				
					a=16;
				for(int b=0;b<5;b++)
				{
					int v=0;
					if ((stop & 16>>b )!=0) v=1;
					if (b%2==0)			 //decide black bar by every two bar	
					{
						for(int h=0;h<w[v];h++)
							g2.DrawLine (new Pen(Brushes.Black,1),W+h,0,W+h,one);
					}
					W+=w[v];
				}

					// The text sits just under the bars: one bitmap height scaled to pHeight, plus
					// 0.01 cm.
					float YV=cm.CmTo(pG,0.01F);

				pG.DrawImage(i2, pX,pY,pWidth,pHeight );
				g2.Dispose();
				i2.Dispose();

				if (pTw)
				{
					if (!pKintou)
					{
								// not expand between numbers
						for(i=0;i<s.Length ;i++)
							pG.DrawString(s.Substring(i,1),pFont,Brushes.Black ,pX+(KIdo[i]*pWidth /W),pY+((one+YV)*pHeight /one)   );
					}
					else
					{
								// expand between numbers
						float Len = (pWidth-cm.PointTo(pG,pFont.SizeInPoints)-cm.CmTo(pG,0.1F))/(s.Length -1);
						for(i=0;i<s.Length ;i++)
							pG.DrawString(s.Substring(i,1),pFont,Brushes.Black ,pX+i*Len+cm.CmTo(pG,0.05F),pY+((one+YV)*pHeight /one)   );
					}
				}

				// Unlicensed output is marked in red over the lower part of the code.
				if (cm.Seihin==false)
					pG.DrawString("SAMPLE",new Font("Times New Roman",12,FontStyle.Bold),Brushes.Red ,pX,pY+pHeight-cm.PointTo (pG,14));

				pG.Transform = sv ;
		}

		/// <summary>
		/// Draws at a given narrow element width instead of stretching a bitmap. The total width
		/// follows from the code length.
		/// </summary>
		public void DrawDelicate(string code,float x,float y,float minLineWidth,float height)
		{
			// Produce more sophisticated image when scanning with bar code scanner- fix width
			// Supply linear width. Wide elements are 2.5 times the linear width, or 3 times when it is odd.

		pX=x;
		pY=y;
		pCode = code;
		pMinLineWidth = minLineWidth;
		pHeight = height;

			if (pG==null) return;
			if (pCode==null) return;
			if (pCode=="") return;
			if (pHeight<=0) return;
			if (pMinLineWidth<=0) return;
		
			pDrawDelicate();
		}

		private void pDrawDelicate()
		{
			System.Drawing.Drawing2D.Matrix sv=pG.Transform;
			System.Drawing.Drawing2D.Matrix hozon;
			
					// Marking bar code by rotating angle
			hozon=cm.Rotate(pAngle ,pX*pScale,pY*pScale,pHeight*pScale);			
			pG.Transform = hozon ;

					// Scale rate of bar code
			pG.ScaleTransform (pScale,pScale);

			string s=pCode;
			
			// Adds the black and white bar adjustments, converted with DpiX, to the narrow width.
			pMinLineWidth+=(float)((float)ShiroBarChousei+(float)KuroBarChousei)/(float)pG.DpiX*2.54F;
				float one=pMinLineWidth;		// width of a narrow element
				float two=pMinLineWidth*2.5F;	// width of a wide element
				// A width of 2 gives a wide element of 5. Any width not evenly divisible by 2, a
				// fractional one included, uses 3 times instead, so 3 gives 9.
				if (!((pMinLineWidth % 2) == 0)) two=pMinLineWidth*3F;

				float[] w= new float [2] {one,two};


			string ks="0123456789";

				int[] Ks={6,17,9,24,5,20,12,3,18,10};
												// bar patterns of the digits 0-9

				int start=16;					// start pattern
				int stop=16;					// stop pattern
				float E=pX;						// initial coordinate get from left corner
				int a;

					a=16;
				for(int b=0;b<5;b++)
				{
					int v=0;
					if ((start & 16>>b )!=0) v=1;
					if (b%2==0)			// decide barcode by every two bar
					{
						// The loop draws ceil(w) lines of 1 unit, so a width of 2.5 draws 3.
						for(int h=0;h<w[v];h++)
							pG.DrawLine (new Pen(Brushes.Black,1),E+h,pY,E+h,pY+pHeight);
			
					}
					E+=w[v];
				}

				E+=one;							// gap after the start pattern


				for(int i=0;i<s.Length ;i++)	// let all character into its width
				{
					// Digits are written while E still marks the start of the digit's first bar.
					if (pTw && !pKintou)
						pG.DrawString(s.Substring (i, 1),pFont,Brushes.Black ,E,pY+pHeight+cm.CmTo(pG,0.01F ));

					string S= s.Substring (i, 1);			// separate from s to character string S and turn into text
					int k=ks.IndexOf(S);		// index number get from character string ks
	
					if (k==-1)					// error when figure is not 0-9
					{
						pG.Transform=sv;
						throw new errMatrix2of5BadChar();
					}
	
					a=16;
					for(int b=0;b<5;b++)
					{
						int v=0;
						if ((Ks[k] & 16>>b )!=0) v=1;
						if (b%2==0)		// decide barcode by every two bar
						{
							for(int h=0;h<w[v];h++)
								pG.DrawLine (new Pen(Brushes.Black,1),E+h,pY,E+h,pY+pHeight);
						}
						E+=w[v];
					}

					E+=one;
				}
				
				a=16;
				for(int b=0;b<5;b++)
				{
					int v=0;
					if ((stop & 16>>b )!=0) v=1;
					if (b%2==0)					// decide barcode by every two bar
					{
						for(int h=0;h<w[v];h++)
							pG.DrawLine (new Pen(Brushes.Black,1),E+h,pY,E+h,pY+pHeight);
					}
					E+=w[v];
				}
				
				if (pTw && pKintou)
				{
					// E-pX is the drawn width of the whole code.
					float Len = (E-pX-cm.PointTo(pG,pFont.SizeInPoints)-cm.CmTo(pG,0.1F))/(s.Length -1);
					for(int i=0;i<s.Length ;i++)
						pG.DrawString(s.Substring(i,1),pFont,Brushes.Black ,pX+i*Len+cm.CmTo(pG,0.05F),pY+pHeight+cm.CmTo(pG,0.01F) );
				}

				if (cm.Seihin==false)
					pG.DrawString("SAMPLE",new Font("Times New Roman",12,FontStyle.Bold),Brushes.Red ,pX,pY+pHeight-cm.PointTo (pG,14));

				pG.Transform = sv ;
		}

		/// <summary>
		/// Chooses a whole narrow width so the code fits inside width. Coordinates below are in
		/// pixels.
		/// </summary>
		public void DrawDirect(string code,float x,float y,float width,float height)
		{

			// Produce more sophisticated image when scanning with bar code scanner- fix width
			// The linear width is chosen so that the bar code fits the given width.

		GraphicsUnit oldUnit=pG.PageUnit;
		pG.PageUnit = System.Drawing.GraphicsUnit.Pixel ;
		try {
		pX=x;
		pY=y;
		pCode = code;
		pHeight = height;
		pWidth = width;
		pMinLineWidth=1;

		if (pCode==null) return;
		if (pCode=="") return;

		pDrawDirect();
		} finally {
			pG.PageUnit=oldUnit;
		}
		}

		private void pDrawDirect()
		{
			System.Drawing.Drawing2D.Matrix sv=pG.Transform;
			System.Drawing.Drawing2D.Matrix hozon;
			
					// Marking bar code by rotating angle
			hozon=cm.Rotate(pAngle ,pX*pScale,pY*pScale,pHeight*pScale);			
			pG.Transform = hozon ;

					// Scale rate of bar code
			pG.ScaleTransform (pScale,pScale);

			string s=pCode;
			
			pMinLineWidth+=(float)((float)ShiroBarChousei+(float)KuroBarChousei)/(float)pG.DpiX*2.54F;
				float one=pMinLineWidth;		// width of a narrow element
				float two=pMinLineWidth*2.5F;	// width of a wide element
				if (!((pMinLineWidth % 2) == 0)) two=pMinLineWidth*3F;

			float[] w= new float [2] {one,two};

			string ks="0123456789";

					int[] Ks={6,17,9,24,5,20,12,3,18,10};
												// bar patterns of the digits 0-9

					int start=16;				// start pattern
					int stop=16;				// end pattern
					
					// Pass a=0 only measures, at narrow width 1. Pass a=1 draws, using the width
					// chosen at the end of pass 0.
					int a;
					for(a=0;a<2;a++)
					{
						if (a==0) one=1;
						else one=pMinLineWidth;

						one=pMinLineWidth;		// width of a narrow element
						two=pMinLineWidth*2.5F;	// width of a wide element
						if (!((pMinLineWidth % 2) == 0)) two=pMinLineWidth*3F;
						w[0]=one;				// width of component ratio
						w[1]=two;				// width of component ratio
						
						// E is relative here and pX is added when drawing, so E ends as the total
						// width.
						float E=0;							// initial coordinate get from left corner
						for(int b=0;b<5;b++)
						{
							int v=0;
							if ((start & 16>>b )!=0) v=1;
							if (a>0)
							{
								if (b%2==0)		// decide barcode by every two bar
								{
									for(int h=0;h<w[v];h++)
										pG.DrawLine (new Pen(Brushes.Black,1),pX+E+h,pY,pX+E+h,pY+pHeight);
			
								}
							}
							E+=w[v];
						}

						E+=one;							// calculate width of numeric separation (master)

						for(int i=0;i<s.Length ;i++)	// let all character into its width
						{
							if (a>0 && pTw && !pKintou)
								pG.DrawString(s.Substring (i, 1),pFont,Brushes.Black ,pX+E,pY+pHeight+cm.CmTo(pG,0.01F ));

					string S= s.Substring (i, 1);			// separate character from s and turn into character string S
					int k=ks.IndexOf(S);		// index number get from character string ks
	
					if (k==-1)					// error when figure is not 0-9
					{
						pG.Transform=sv;
						throw new errMatrix2of5BadChar();
					}
	
					for(int b=0;b<5;b++)
					{
						int v=0;
						if ((Ks[k] & 16>>b )!=0) v=1;
						if (a>0)
						{
							if (b%2==0)					// decide barcode by every two bar
							{
								for(int h=0;h<w[v];h++)
									pG.DrawLine (new Pen(Brushes.Black,1),pX+E+h,pY,pX+E+h,pY+pHeight);
							}
						}
						E+=w[v];
					}

					E+=one;
				}
				
				for(int b=0;b<5;b++)
				{
					int v=0;
					if ((stop & 16>>b )!=0) v=1;
					if (a>0)
					{
						if (b%2==0)				// decide barcode by every two bar
						{
							for(int h=0;h<w[v];h++)
								pG.DrawLine (new Pen(Brushes.Black,1),pX+E+h,pY,pX+E+h,pY+pHeight);
						}
					}
					E+=w[v];
				}
				
				if (a>0)
				if (pTw && pKintou)
				{
					float Len = (E-cm.PointTo(pG,pFont.SizeInPoints)-cm.CmTo(pG,0.1F))/(s.Length -1);
					for(int i=0;i<s.Length ;i++)
						pG.DrawString(s.Substring(i,1),pFont,Brushes.Black ,pX+i*Len+cm.CmTo(pG,0.05F),pY+pHeight+cm.CmTo(pG,0.01F) );
				}

				if (a==0)
				{
					// Example with no adjustment: at width 1 the wide element is 3, so each digit
					// is 3+6+1=10 and E=15+10*n. "12" is 35, and a width of 350 gives 10.
					// Truncating keeps the code from exceeding pWidth.
					pMinLineWidth=(int)(pWidth/E);		// int for avoiding partial drawing when width is not proportional by resizing after supplication to designer
					// At least 1, so a box narrower than the code still draws it, wider than
					// asked.
					if (pMinLineWidth==0) pMinLineWidth=1;
					// The bar adjustment is added again because this value replaces the adjusted
					// one.
					pMinLineWidth+=(float)((float)ShiroBarChousei+(float)KuroBarChousei)/(float)pG.DpiX*2.54F;
				}
			}

			if (cm.Seihin==false)
				pG.DrawString("SAMPLE",new Font("Times New Roman",12,FontStyle.Bold),Brushes.Red ,pX,pY+pHeight-cm.PointTo (pG,14));

				pG.Transform = sv ;
		}
		#endregion
    }
}
