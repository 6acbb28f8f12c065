/*
 * Draws barcodes from digit strings, with digits encoded in pairs: the first digit of each pair
 * goes into the bars and the second into the spaces. The output goes onto a caller's Graphics,
 * into an image file, or into an SVG file. Each public draw method stores its arguments in
 * instance fields, and its private worker then reads those fields, so calls on one instance must
 * not overlap. Every worker pads odd-length input with a leading zero and looks up each digit's
 * five elements in the same pattern table. It then lays out a start pattern, the pair elements and
 * a stop pattern from narrow and wide widths. Draw and DrawDirect measure first in module units
 * and then choose an integer module to fit the requested width; DrawDelicate takes the module from
 * the caller. For image output, pG is swapped for a canvas from Common and a clone of cm is taken,
 * and both are put back afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Pelrira.BarCode{
	/// <summary>
	/// Keeps one Common object cm, whose dpi, license flags and unit conversions every worker
	/// reads; image-output calls restore cm from a clone taken at the start of the call.
	/// </summary>
	internal class ITF:IBarCode {

		/// <summary>
		/// Drawing target. Image output replaces it with a canvas Graphics for the call and then
		/// puts the caller's Graphics back. The image-path constructor leaves it unset.
		/// </summary>
		private	Graphics pG;
		private	float pX;
		private float pY;
		private	float pHeight;
		private float pWidth;
		private float pAngle;
		private string pFilePath;
		/// <summary>
		/// Added to every bar width (KuroBarChousei) and every space width (ShiroBarChousei) by the
		/// bitmap methods; the fit calculations subtract count times these from the available
		/// width. WriteSVG does not use them.
		/// </summary>
		private int pKuroBarChousei;
		private int pShiroBarChousei;

		/// <summary>
		/// Module width, meaning the narrow element width. Every draw path overwrites it before
		/// use: with a computed value, or with the caller's value in DrawDelicate.
		/// </summary>
		private float pMinLineWidth = 2;

		private string pCode = "";
		/// <summary>
		/// When true, the digits are written under the bars.
		/// </summary>
		private bool pTw = true;
		/// <summary>
		/// When true, digits are spaced evenly across the width; when false, each pair's first
		/// digit sits at the pair's start and its second digit halfway through the pair.
		/// </summary>
		private bool pKintou = true;

		private string _imgFilePath;
		private System.Drawing.Imaging.ImageFormat _imgFormat;
		/// <summary>
		/// Unit of the width and height passed to GetCanvasAndGraphics for image output;
		/// DrawDelicate converts its height from this unit into pixels.
		/// </summary>
		private GraphicsUnit _unit;//Print_GraphicsUnit追加
		private string pImgFilePath;
		/// <summary>
		/// Multiplies the rotation origin given to cm.Rotate and is then applied through
		/// ScaleTransform.
		/// </summary>
		private float _scale = 1;

		private Common cm = new Common();
		/// <summary>
		/// Passed by ref to GetParaBarcodeOffice, so that call may replace it.
		/// </summary>
		private Font pFont = new Font("ＭＳ ゴシック", 9);

		/// <summary>
		/// With this constructor, image output happens only when a draw call passes a file path.
		/// </summary>
		public ITF(Graphics g){
		//グラフィックを受け取る場合
			pG = g;
			cm = new Common();
			_imgFilePath = null;
			_imgFormat = System.Drawing.Imaging.ImageFormat.Png;
			_unit = GraphicsUnit.Pixel;
		}
		/// <summary>
		/// Every draw call writes a file, at 600 dpi unless ImgDpi changes it. pG is not assigned
		/// here.
		/// </summary>
		public ITF(string imgFilePath, System.Drawing.Imaging.ImageFormat imgFormat){
			//画像ファイルパスを受け取る場合
			cm = new Common();
			cm.dpi = 600;
			_imgFilePath = imgFilePath;
			_imgFormat = imgFormat;
			_unit = GraphicsUnit.Pixel;
		}
		/// <summary>
		/// Read by every worker to decide whether digits are drawn.
		/// </summary>
		public bool TextWrite {
			get{
				return pTw;
			}
			set{
				pTw = value;
			}
		}
		/// <summary>
		/// Chooses even spacing (true) or pair-aligned placement (false) for the digits.
		/// </summary>
		public bool TextKintou {
			get{
				return pKintou;
			}
			set{
				pKintou = value;
			}
		}
		public Font TextFont {
			get{
				return pFont;
			}
			set{
				pFont = value;
			}
		}
		/// <summary>
		/// Angle passed to cm.Rotate together with the scaled origin and height.
		/// </summary>
		public float RotateAngle{
			get{
				return pAngle;
			}
			set{
				pAngle = value;
			}
		}

		/// <summary>
		/// Scale factor for drawing; it applies to the rotation origin and to all sizes drawn
		/// afterwards.
		/// </summary>
		internal float DrawScale
		{
			get { return _scale; }
			set { _scale = value; }
		}
		/// <summary>
		/// Extra width for each bar, in the page unit the bars are painted in.
		/// </summary>
		public int KuroBarChousei {
			get{
				return pKuroBarChousei;
			}
			set{
				pKuroBarChousei = value;
			}
		}
		public int ShiroBarChousei {
			get {
				return pShiroBarChousei;
			}
			set {
				pShiroBarChousei = value;
			}
		}
		/// <summary>
		/// Unit for image width and height; see _unit.
		/// </summary>
		public GraphicsUnit ImgDrawUnit{//Print_ImgDrawUnit追加
			get{
				return _unit;
			}
			set{
				_unit = value;
			}
		}

		/// <summary>
		/// Stored in cm, so it follows cm when an image call restores the backup clone.
		/// </summary>
		public float ImgDpi{
			get {
				return cm.dpi;
			}
			set{
				cm.dpi = value;
			}
		}

		/// <summary>
		/// A null path falls back to the path given to the constructor, if any.
		/// </summary>
		public void Draw(string code, float x, float y, float width, float height){
			Draw(code,  x,  y,  width,  height, null);
		}
	
		/// <summary>
		/// Fits the barcode into width by height at (x, y). A non-null imgFilePath overrides the
		/// constructor's path for this call only. With any path set, the barcode goes to a file at
		/// the origin instead of onto pG.
		/// </summary>
		public void Draw(string code, float x, float y, float width, float height, string imgFilePath){
			Common cm_Bk = null;
			pX = x;
			pY = y;
			pCode = code;
			pWidth = width;
			pHeight = height;
		//イメージ出力
			pImgFilePath = _imgFilePath;
			if(imgFilePath != null){
				pImgFilePath = imgFilePath;
			}
			// The clone is taken before dpi is changed, so the restore afterwards also undoes the
			// 600 dpi default.
			if(pImgFilePath != null){
			//システム変数をバックアップ
				cm_Bk = cm.Clone();
			//dpiが0の場合は600dpiにする
				if(cm.dpi == 0){
					cm.dpi = 600;
				}
			//出力位置を原点に
				pX = 0;
				pY = 0;
			}
			// pDraw reads all of its inputs from the fields set above.
			pDraw();
			// Assigning the clone discards whatever pDraw changed in cm during the call.
			if(pImgFilePath != null){
			//システム変数を元にもどす
				cm = cm_Bk;
			}
		}
		/// <summary>
		/// Runs two passes over the same layout. Pass 0 sums element widths with a module of 1 and
		/// counts bars and spaces. Pass 1 paints into an off-screen bitmap with the computed
		/// module, and the bitmap is then stretched into pWidth by pHeight on pG. Text positions
		/// are traced again afterwards from the final widths and scaled by pWidth / w.
		/// </summary>
		private void pDraw(){
			// The license checks throw before anything is changed or drawn.
			if(cm.flgDateOut == true){
				throw new System.Exception("試用期間が終了しています。");
			}
			if(cm.flgStopLicense == true){
				throw new System.Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
			}

			Image	pImage = null;	//バーコードのイメージファイル
			float	w = 0;
			// Set to 1 so that pass 0 measures in module units; because 1 is odd, pass 0 also uses
			// 3 for wide elements.
			pMinLineWidth = 1;
			// An empty code returns before any formatting, canvas or transform change.
			if(pCode == ""){
				return;
			}

		//テキストの整形
			string ss = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);

		//描画XY,幅サイズを、指定したユニットからピクセル単位に変更
			Bitmap cvs = null;
			Graphics	pG_Bk = null;
			// For a file, pG becomes a canvas from GetCanvasAndGraphics, which may also change
			// pWidth and pHeight through ref; the caller's Graphics is kept in pG_Bk.
			if(pImgFilePath != null){
				pG_Bk = pG;
				pG = cm.GetCanvasAndGraphics(ref pWidth, ref pHeight, _unit, cm.dpi, pTw, pFont, _imgFormat, ref cvs);
			}

		//--------Matrix転換-------------------------------
			System.Drawing.Drawing2D.Matrix mx = pG.Transform;
			System.Drawing.Drawing2D.Matrix changedMatrix = cm.Rotate(pAngle, pX *_scale, pY * _scale, pHeight * _scale);
			pG.Transform = changedMatrix;
			changedMatrix.Dispose();
			// ScaleTransform prepends by default, so scaling takes effect inside the rotated
			// frame.
			pG.ScaleTransform(_scale, _scale);//拡大縮小

		//----------ITFバーコードの描画 ------------------------------
			float	x = 0;
			float	y = 0;
			// Target size in pixels; sizeX drives the module calculation and sizeY is the bitmap
			// height.
			float	sizeX = cm.ToPixel(pG, pWidth);
			float	sizeY = cm.ToPixel(pG, pHeight);
			Graphics ppG = null;

			// The formatted text ss is checked here, not pCode.
			if(cm.IsNumeric(ss) == false){
				pG.Transform = mx;
				throw new errITFBadChar();
			}

			// Digits are encoded in pairs, so an odd count gets a leading zero: "123" becomes
			// "0123".
			if((ss.Length % 2) !=0 ){
				ss = "0" + ss;
			}

			// h[0] is a narrow bar, h[1] a wide bar, h[2] a narrow space and h[3] a wide space;
			// the loops pick W from 0 or 1 and S from 2 or 3.
			float	w1 = pMinLineWidth + KuroBarChousei;
			float	w2 = pMinLineWidth*2.5f + KuroBarChousei;
			float	c1 = pMinLineWidth + ShiroBarChousei;
			float	c2 = pMinLineWidth*2.5f + ShiroBarChousei;
			// Wide elements are 2.5 modules when the module is a multiple of 2 and 3 modules
			// otherwise, so whole modules give whole widths: a module of 2 gives 5, and a module
			// of 3 gives 9 rather than 7.5.
			if((pMinLineWidth % 2) != 0){
				w2 = pMinLineWidth*3 + KuroBarChousei;
				c2 = pMinLineWidth*3 + ShiroBarChousei;
			}
			float[] h = new float[4]{w1,w2,c1,c2};

			string code = "0123456789";

			// Indexed by digit value. Bits 4 down to 0 of each entry give that digit's five
			// elements in order, and a set bit means wide.
			int[]	patt = new int []{0x06,0x11,0x09,0x18,0x05,//0-4
										0x14,0x0c,0x03,0x12,0x0a//5-9
									};

			// Pass 0 (m == 0) only measures; pass 1 paints with the module derived from pass 0.
			for(int m=0;m<=1;m++){
				if(m==0){
					w1 = 1;
					c1 = 1;
					w2 = 2.5f;
					c2 = 2.5f;
					// In pass 0 pMinLineWidth is still 1, so this branch always runs and wide
					// elements count 3.
					if((pMinLineWidth%2)!=0){
						w2 = 3;
						c2 = 3;
					}
				}else{
					w1 = pMinLineWidth + KuroBarChousei;
					c1 = pMinLineWidth + ShiroBarChousei;
					// w2 still holds pass 0's value, which is 3, so this test is false and the
					// else branch makes wide elements three modules plus the correction.
					if(w2 == 2.5f){
						w2 = pMinLineWidth*2.5f + KuroBarChousei;
						c2 = pMinLineWidth*2.5f + ShiroBarChousei;
					}else{
						w2 = pMinLineWidth*3 + KuroBarChousei;
						c2 = pMinLineWidth*3 + ShiroBarChousei;
					}
				}
				h[0] = w1;
				h[1] = w2;
				h[2] = c1;
				h[3] = c2;
				// w accumulates from 0 in each pass: in module units in pass 0 and in pixels in
				// pass 1.
				w = 0;

			//スタートダッシュ
				int cc = 0;
				// cc counts bars and cs counts spaces over the whole pattern, so that the per-bar
				// and per-space corrections can be subtracted from the width.
				int cs = 0;
				// Start pattern: four narrow elements, alternating bar and space and beginning
				// with a bar.
				for(int n=0; n<=3; n++){
					int W = 0;
					int S = 2;
					if((n % 2)==0){
						if(m>0){
							// ppG exists only after pass 0 has sized the bitmap, hence the m > 0
							// guard.
							ppG.FillRectangle(Brushes.Black, new RectangleF(x + w, y , h[W], sizeY));
						}
						w = w + h[W];
						cc++;
					}else{
						w = w+ h[S];
						cs++;
					}
				}

			//コード部
				for(int i=0;i<=ss.Length-1;i+=2){
					// Each step takes two digits: the first is carried by the bars and the second
					// by the spaces.
					string cs1 = ss.Substring(i,1);
					string cs2 = ss.Substring(i+1,1);
					// IndexOf turns each character into its digit value, which indexes patt.
					int c = code.IndexOf(cs1);
					int ck = code.IndexOf(cs2);
				//バーパターン算出
					int l = 0x0010;
					int d = 0x0001;
					for(int j=0;j<=4;j++){
						int w3 = 0;
						if((patt[c]&(l>>j))!=0){
							w3 = 1;
						}
						d = d<<1;
						d = d+w3;
						w3 = 0;
						if((patt[ck]&(l>>j))!=0){
							w3 = 1;
						}
						d = d<<1;
						d = d+w3;
					}
					// Keeps the ten element bits and drops the seed bit that has been shifted up
					// to bit 10.
					d = d & 0x3ff;
					l = 0x200;
				//パターンデータからバーをセット
					for(int j=0;j<=9;j++){
						int W = 0;
						int S = 2;

						if((d&(l>>j))!=0){
							W = 1;
							S = 3;
						}

						if((j%2)==0){
							if(m>0){
								ppG.FillRectangle(Brushes.Black, new RectangleF(x + w, y , h[W],sizeY));
							}
							w = w + h[W];
							cc++;
						}else{
							w = w + h[S];
							cs++;
						}
					}
				}
	
			//終了ダッシュ
				for(int n=0; n<=2; n++){
					// Stop pattern: a wide bar, a narrow space, then a narrow bar.
					int W = 0;
					int S = 2;
					if(n==0){
						W = 1;
						S = 3;
					}
					if((n % 2)==0){
						if(m>0){
							ppG.FillRectangle(Brushes.Black,new RectangleF(x + w, y, h[W],sizeY));
						}
						w = w + h[W];
						cc++;
					}else{
						w = w + h[S];
						cs++;
					}
				}

				// After pass 0, w is the pattern width in modules. The module is the whole part of
				// (sizeX minus corrections) / w plus 1, or 1 when that part is 0. Example: sizeX
				// 500, no corrections and w 110 give 4.54, then 4, then a module of 5 and a
				// 550-pixel bitmap that DrawImage shrinks into the target.
				if(m==0){
					pMinLineWidth = (int)((sizeX - (cc * KuroBarChousei + cs * ShiroBarChousei))/w);
					if(pMinLineWidth == 0){
						pMinLineWidth = 1;
					}else{
						pMinLineWidth = pMinLineWidth + 1;
					}
					// The bitmap is as wide as the painted pattern and sizeY high; built from pG,
					// it takes pG's resolution.
					pImage = new Bitmap((Int32)(w * pMinLineWidth + cc * KuroBarChousei + cs * ShiroBarChousei),(int)sizeY, pG);//Print_GraphicsUnit追加
					ppG = Graphics.FromImage(pImage);
					// Pixel units make the widths in h map directly to bitmap pixels.
					ppG.PageUnit = GraphicsUnit.Pixel;
				}
			}
		//イメージの描画
			pG.DrawImage(pImage,pX,pY,pWidth,pHeight);
			ppG.Dispose();
			pImage.Dispose();
			ppG=null;
			pImage = null;

		//座標算出
			w = 0;

		//スタートドット
			for(int w4=0; w4<=3; w4++){
				// The text trace reuses pass 1's h but adds only h[0] and h[1], for bars and
				// spaces alike.
				int c5 = 0;
				w = w + h[c5];
			}

			// Holds one x per digit. With 4 digits: s1[0] is the start of pair 1, s1[1] the middle
			// of pair 1, s1[2] the start of pair 2, and s1[3] the middle of pair 2, set after the
			// loop.
			float[] s1 = new float[ss.Length];
			int sc = 0;
			float sd = 0;
		//コード部
			for(int i=0;i<=ss.Length-1;i+=2){

				// Positions are recorded only for pair-aligned text; even spacing needs none.
				if(pTw == true && pKintou == false){
					if(i > 0){
						s1[sc++] = sd + (w-sd)/2;
					}
					s1[sc++] = w;
					sd = w;
				}

				int c5 = 0;

				string cs1 = ss.Substring(i,1);
				string cs2 = ss.Substring(i+1,1);

				int c6 = code.IndexOf(cs1);
				int ck = code.IndexOf(cs2);

			//バーパターン算出
				int l = 0x0010;
				int d = 0x0001;

				for(int j=0;j<=4;j++){
					int c7 = 0;
					if((patt[c6]&(l>>j))!=0){
						c7 = 1;
					}
					d = d<<1;
					d = d + c7;
					c7 = 0;

					if((patt[ck]&(l>>j))!=0){
						c7 = 1;
					}
					d = d<<1;
					d = d+c7;
				}
				d = d & 0x3ff;
				l = 0x200;

			//パターンデータからバーをセット
				for(int j=0;j<=9;j++){

					c5 = 0;
					if((d&(l>>j))!=0){
						c5 = 1;
					}
					w = w+h[c5];
				}
			}

			// The last digit is centred in the last pair, between its start sd and its end w.
			if(pTw == true && pKintou == false){
				s1[sc++] = sd + (w-sd)/2;
			}

			// Adds the stop widths so that w is the full traced width used for scaling.
			for(int c5=0; c5<=2; c5++){
				int W = 0;
				if(c5 == 0){
					W =1;
				}
				w = w + h[W];
			}
			// Text y is (hh + 0.01 cm) scaled by pHeight / hh, which places it just below the
			// bars.
			int hh = System.Convert.ToInt32(pHeight);
			if(pTw == true){
				if(pKintou == false){
					for(int c5 = 0; c5 < ss.Length;c5++){
						// s1 holds bitmap pixels, so each x is scaled by pWidth / w into the
						// target rectangle.
						pG.DrawString(ss.Substring(c5,1),
										pFont,
										Brushes.Black,
										pX + s1[c5] * pWidth / w,
										pY + (hh + cm.CmTo(pG, 0.01f)) * pHeight / hh);
					}
				}else{
					// Leaves 0.05 cm at each side plus one font size and divides the rest into
					// ss.Length - 1 gaps. ss has an even length here, so two or more digits give a
					// divisor of at least 1.
					float sc1 = (pWidth - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG,0.1f)) 
							 / (ss.Length - 1);
					for(int c5 = 0; c5 < ss.Length; c5++){
						pG.DrawString(ss.Substring(c5,1),
										pFont, Brushes.Black,
										pX + c5 * sc1 + cm.CmTo(pG,0.05f),
										pY + (hh + cm.CmTo(pG,0.01f)) * pHeight/hh);
					}
				}
			}

			//体験版の場合はSAMPLEを表記
			if(cm.oldLicense == true){
				// Red 12 pt bold marks at the lower left of the area; OLD LICENSE takes precedence
				// over SAMPLE.
				pG.DrawString("OLD LICENSE",new Font("Times New Roman",12,FontStyle.Bold),
					Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14));
			}else if(cm.Seihin == false){
				pG.DrawString("SAMPLE",new Font("Times New Roman",12,FontStyle.Bold),
					Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14));
			}
			// Restores the caller's transform before the canvas is saved and released.
			pG.Transform = mx;
			// Saves the canvas in _imgFormat, disposes it and its Graphics, and puts the caller's
			// Graphics back in pG.
			if(pImgFilePath != null){//イメージファイル出力
				cvs.Save(pImgFilePath, _imgFormat);
				pG.Dispose();
				cvs.Dispose();
				pG = pG_Bk;
			}
		}

	
		/// <summary>
		/// A null path falls back to the constructor's path, if any.
		/// </summary>
		public void DrawDelicate(string code, float x, float y, float minLineWidth, float height){
			DrawDelicate(code, x, y, minLineWidth, height, null);
		}

		/// <summary>
		/// Uses the caller's module width instead of fitting a width, so the barcode's length
		/// follows from the number of digits.
		/// </summary>
		public void DrawDelicate(string code, float x, float y, float minLineWidth, float height, string imgFilePath){
			Common cm_Bk = null;
			pX = x;
			pY = y;
			pCode = code;
			pMinLineWidth = minLineWidth;
			pHeight = height;
		//イメージ出力
			pImgFilePath = _imgFilePath;
			if(imgFilePath != null){
				pImgFilePath = imgFilePath;
			}
			// As in Draw: back up cm, default dpi to 600 and draw at the origin.
			if(pImgFilePath != null){
			//システム変数をバックアップ
				cm_Bk = cm.Clone();
			//dpiが0の場合は600dpiにする
				if(cm.dpi == 0){
					cm.dpi = 600;
				}
			//出力位置を原点に
				pX = 0;
				pY = 0;
			}
			pDrawDelicate();
			if(pImgFilePath != null){
			//システム変数を元にもどす
				cm = cm_Bk;
			}
		}

		/// <summary>
		/// Makes a single pass that paints directly on pG at a running x, w3, starting from pX, and
		/// draws text along the way. For files, a fixed-size wide canvas is drawn on and then
		/// cropped to the drawn width.
		/// </summary>
		private void pDrawDelicate(){
			if(cm.flgDateOut == true){
				throw new System.Exception("試用期間が終了しています。");
			}
			if(cm.flgStopLicense == true){
				throw new System.Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
			}

		//テキストの整形
			string ss = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);

			//ファイル出力の処理
			Bitmap cvs = null;
			Graphics	pG_Bk = null;
			if(pImgFilePath != null){
				pG_Bk = pG;
				// Height is converted from _unit to pixels because the canvas here is requested in
				// pixels.
				pHeight = cm.ToPixel(_unit, pHeight);
				pG = cm.GetCanvasAndGraphics(262144, ref pHeight, GraphicsUnit.Pixel, cm.dpi, pTw, pFont, _imgFormat, ref cvs);
			}
		//--------Matrix転換-------------------------------
			System.Drawing.Drawing2D.Matrix mx = pG.Transform;
			System.Drawing.Drawing2D.Matrix changedMatrix = cm.Rotate(pAngle, pX*_scale, pY*_scale, pHeight*_scale);
			pG.Transform = changedMatrix;
			changedMatrix.Dispose();
			pG.ScaleTransform(_scale, _scale);//拡大縮小
		//----------ITFバーコードの描画 ------------------------------
			if(cm.IsNumeric(pCode) == false){
				pG.Transform = mx;
				throw new errITFBadChar();
			}
			if((ss.Length % 2) != 0){
				ss = "0" + ss;
			}

			// Widths are used as given; with no fit pass, only the module's parity decides between
			// 2.5 and 3 for wide elements.
			float	w1 = pMinLineWidth + KuroBarChousei;
			float	w2 = pMinLineWidth * 2.5f + KuroBarChousei;
			float	c1 = pMinLineWidth + ShiroBarChousei;
			float	c2 = pMinLineWidth * 2.5f + ShiroBarChousei;
			if((pMinLineWidth % 2) != 0){
				w2 = pMinLineWidth * 3 + KuroBarChousei;
				c2 = pMinLineWidth * 3 + ShiroBarChousei;
			}

			float[] h = new float[4]{w1,w2,c1,c2};

			// Running x position; each element advances it by its width.
			float	w3 = pX;
			
			string code = "0123456789";
			int[]	patt = new int []{0x06,0x11,0x09,0x18,0x05,//0-4
										0x14,0x0c,0x03,0x12,0x0a//5-9
									};
		//スタートダッシュ
			for(int s = 0; s <= 3; s++){
				int W = 0;
				int S = 2;
				if((s % 2) == 0){
					pG.FillRectangle(Brushes.Black, new RectangleF(w3, pY, h[W], pHeight));
					w3 += h[W];
				}else{
					w3 += h[S];
				}
			}
			// Start of the previous pair, used to centre its second digit; stays 0 until the first
			// pair.
			float x = 0;
		//コード部
			for(int i = 0 ; i <= ss.Length - 1 ; i += 2){

				// Digit i - 1 is centred between the previous pair's start x and the current start
				// w3, and digit i is drawn at w3.
				if(pTw == true && pKintou == false){
					if(i > 0){
						pG.DrawString(ss.Substring(i - 1,1), pFont, Brushes.Black, x + (w3-x)/2, pY + pHeight + cm.CmTo(pG,0.01f));
					}
					pG.DrawString(ss.Substring(i,1), pFont, Brushes.Black, w3, pY + pHeight + cm.CmTo(pG,0.01f));
					x = w3;
				}

				string cs1 = ss.Substring(i,1);
				string cs2 = ss.Substring(i + 1,1);

				int c = code.IndexOf(cs1);
				int ck = code.IndexOf(cs2);
			//バーパターン算出
				int l = 0x0010;
				int d = 0x0001;

				for(int j = 0; j <= 4; j ++){
					int W3 = 0;
					if((patt[c]&(l>>j))!=0){
						W3 = 1;
					}
					d = d<<1;
					d = d+W3;
					W3 = 0;
					if((patt[ck]&(l>>j))!=0){
						W3 = 1;
					}
					d = d<<1;
					d = d+W3;
				}
				d = d & 0x3ff;
				l = 0x200;
			//パターンデータからバーをセット
				for(int j = 0; j <= 9; j ++){
					int W = 0;
					int S = 2;
				
					if((d&(l>>j))!=0){
						W = 1;
						S = 3;
					}

					if((j % 2)==0){
						pG.FillRectangle(Brushes.Black, new RectangleF(w3, pY, h[W], pHeight));
						w3 += h[W];
					}else{
						w3 += h[S];
					}
				}
			}

			// The last digit is centred in the last pair, before the stop pattern adds to w3.
			if(pTw == true && pKintou == false){
				pG.DrawString(ss.Substring(ss.Length - 1,1), pFont, Brushes.Black, x + (w3 - x)/2, pY + pHeight + cm.CmTo(pG,0.01f));
			}

		//終了ダッシュ
			for(int s = 0; s <= 2; s++){
				int W = 0;
				int S = 2;
				if(s == 0){
					W = 1;
					S = 3;
				}
				if((s % 2) == 0){
					pG.FillRectangle(Brushes.Black, new RectangleF(w3, pY, h[W], pHeight));
					w3 += h[W];
				}else{
					w3 += h[S];
				}
			}

			// Even spacing uses the drawn width w3 - pX, which includes the stop pattern.
			if(pTw == true && pKintou == true){
				float cc = (w3-pX-cm.PointTo(pG,pFont.SizeInPoints)-cm.CmTo(pG,0.1f)) / (ss.Length - 1);
				for(int c = 0; c < ss.Length; c++){
					pG.DrawString(ss.Substring(c,1), pFont, Brushes.Black, pX + c * cc + cm.CmTo(pG,0.05f), pY + pHeight + cm.CmTo(pG,0.01f));
				}
			}

			//体験版の場合はSAMPLEを表記
			if(cm.oldLicense == true){
				pG.DrawString("OLD LICENSE",new Font("Times New Roman",12,FontStyle.Bold),
					Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14));
			}else if(cm.Seihin == false){
				pG.DrawString("SAMPLE",new Font("Times New Roman",12,FontStyle.Bold),
					Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14));
			}
			pG.Transform = mx;
			if(pImgFilePath != null){//イメージファイル出力
				// Crops to a width of w3; pX is 0 for files, so w3 is the full drawn width, stop
				// pattern included.
				Rectangle rect = new Rectangle(0,0,(int)w3,cvs.Height);
				Bitmap b = cvs.Clone(rect,cvs.PixelFormat);
				b.Save(pImgFilePath, _imgFormat);
				pG.Dispose();
				cvs.Dispose();
				b.Dispose();
				pG = pG_Bk;
			}
		}

		/// <summary>
		/// A null path falls back to the constructor's path, if any.
		/// </summary>
		public void DrawDirect(string code, float x, float y, float width, float height){
			DrawDirect(code, x,  y,  width, height, null);
		}

		/// <summary>
		/// Paints straight onto pG without an intermediate bitmap. On screen, position and size are
		/// converted to pixels and PageUnit is switched to Pixel for the call, then restored. For
		/// files, the sizes are passed on unchanged in _unit.
		/// </summary>
		public void DrawDirect(string code, float x, float y, float width, float height, string imgFilePath){
			Common cm_Bk = null;
			GraphicsUnit gu = GraphicsUnit.Pixel;
		//イメージ出力
			pImgFilePath = _imgFilePath;
			if(imgFilePath != null){
				pImgFilePath = imgFilePath;
			}
			if(pImgFilePath != null){
			//システム変数をバックアップ
				cm_Bk = cm.Clone();
			//dpiが0の場合は600dpiにする
				if(cm.dpi == 0){
					cm.dpi = 600;
				}
			//出力位置を原点に＆サイズは指定された大きさに
				pX = 0;
				pY = 0;
				pHeight = height;
				pWidth = width;
			}else{
				// The saved unit is restored after drawing and on the empty-code return.
				gu = pG.PageUnit;	 		//PageUnitを保存し、指定されたユニットの座標値を取得
				pX = cm.ToPixel(pG, x);
				pY = cm.ToPixel(pG, y);
				pHeight = cm.ToPixel(pG, height);
				pWidth = cm.ToPixel(pG, width);
				pG.PageUnit = GraphicsUnit.Pixel;
			}
			pCode = code;
			// Module 1 for the measuring pass; because it is odd, pass 0 counts wide elements as
			// 3.
			pMinLineWidth = 1;
			// PageUnit was already switched above, so it is restored before this early return.
			if(pCode == ""){
				if(pImgFilePath == null){
					pG.PageUnit = gu;
				}
				return;
			}
			
			pDrawDirect();
			if(pImgFilePath != null){
				//システム変数を元にもどす
				cm = cm_Bk;
			}else {
				//PageUnitを元に戻す
				pG.PageUnit = gu;
			}
		}

		/// <summary>
		/// Runs two passes on pG: pass 0 only measures, because every paint is guarded by m &gt; 0,
		/// and pass 1 paints bars and text. For files, pass 0 runs on a canvas sized to the
		/// requested width, which is then replaced by one sized to the barcode.
		/// </summary>
		private void pDrawDirect(){
			if(cm.flgDateOut == true){
				throw new System.Exception("試用期間が終了しています。");
			}
			if(cm.flgStopLicense == true){
				throw new System.Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
			}
			//テキストの整形
			string ss = cm.GetParaBarcodeOffice(pCode, ref pFont, ref pHeight);

			//イメージファイル出力の場合
			Bitmap cvs = null;
			Graphics	pG_Bk = null;
			if(pImgFilePath != null){
				pG_Bk = pG;
				// GetCanvasAndGraphics may change pWidth and pHeight through ref before they are
				// used below.
				pG = cm.GetCanvasAndGraphics(ref pWidth, ref pHeight, _unit, cm.dpi, pTw, pFont, _imgFormat, ref cvs);
			}
		//--------Matrix転換-------------------------------
			System.Drawing.Drawing2D.Matrix mx = pG.Transform;
			System.Drawing.Drawing2D.Matrix changedMatrix = cm.Rotate(pAngle, pX*_scale, pY*_scale, pHeight*_scale);
			pG.Transform = changedMatrix;
			changedMatrix.Dispose();
			pG.ScaleTransform(_scale, _scale);//拡大縮小
		//----------ITFバーコードの描画 ------------------------------
			if(cm.IsNumeric(pCode) == false){
				pG.Transform = mx;
				throw new errITFBadChar();
			}
			if((ss.Length % 2) != 0){
				ss = "0" + ss;
			}

			float	w1 = pMinLineWidth + KuroBarChousei;
			float	w2 = pMinLineWidth * 2.5f + KuroBarChousei;
			float	c1 = pMinLineWidth + ShiroBarChousei;
			float	c2 = pMinLineWidth * 2.5f + ShiroBarChousei;
			if((pMinLineWidth % 2) != 0){
				w2 = pMinLineWidth * 3 + KuroBarChousei;
				c2 = pMinLineWidth * 3 + ShiroBarChousei;
			}

			float[] h = new float[4]{w1,w2,c1,c2};

			float x = pX;
			
			string code = "0123456789";
			int[]	patt = new int []{0x06,0x11,0x09,0x18,0x05,//0-4
										0x14,0x0c,0x03,0x12,0x0a//5-9
									};
			for(int m = 0; m <= 1; m ++){
				if(m==0){
					w1 = 1;
					c1 = 1;
					w2 = 2.5f;
					c2 = 2.5f;
					if((pMinLineWidth % 2) != 0){
						w2 = 3;
						c2 = 3;
					}
				}else{
					// Pass 1 recomputes the wide width from the new module's parity: a module of 2
					// gives 5 and a module of 3 gives 9.
					w1 = pMinLineWidth + KuroBarChousei;
					w2 = pMinLineWidth * 2.5f + KuroBarChousei;
					c1 = pMinLineWidth + ShiroBarChousei;
					c2 = pMinLineWidth * 2.5f + ShiroBarChousei;
					if((pMinLineWidth % 2) != 0){
						w2 = pMinLineWidth*3 + KuroBarChousei;
						c2 = pMinLineWidth*3 + ShiroBarChousei;
					}
				}
				h[0] = w1;	h[1] = w2;	h[2] = c1;	h[3] = c2;
				// x restarts at 0 for each pass, and elements are painted at pX + x.
				x = 0;
				int cc = 0;
				int cs = 0;
				float cx;
				//スタートダッシュ
				for(int t = 0; t <= 3; t ++){
					int W = 0;
					int c = 2;
					if((t%2) == 0){
						if(m > 0){
							pG.FillRectangle(System.Drawing.Brushes.Black,
											 new RectangleF(pX + x, pY, h[W], pHeight));
						}
						x = x + h[W];
						cc = cc + 1;
					}else{
						x = x + h[c];
						cs = cs + 1;
					}
				}

				//テキストを描く際に、１文字ずつ移動してゆくのをカウントするので初期化
				cx = 0;
				//コード部
				for(int i=0; i <= ss.Length - 1;i += 2){
					// Digit i - 1 is centred between the previous pair's start cx and the current
					// x, and digit i is drawn at x.
					if(m > 0 && pTw == true && pKintou == false){
						if(i > 0){
							pG.DrawString(ss.Substring(i - 1,1), pFont, System.Drawing.Brushes.Black,
										  pX + cx + (x-cx)/2, pY + pHeight + cm.CmTo(pG,0.01f));
						}
						pG.DrawString(ss.Substring(i,1), pFont, System.Drawing.Brushes.Black,
									  pX + x,pY + pHeight + cm.CmTo(pG,0.01f));
						cx = x;
					}

					int j;
					int k;
					string cs1 = ss.Substring(i,1);
					string cs2 = ss.Substring(i+1,1);
					int c = code.IndexOf(cs1);
					int ck = code.IndexOf(cs2);
					//バーパターン算出
					int l = 0x0010;
					int d = 0x0001;
				
					for(j = 0; j <= 4; j ++){
						int W = 0;
						if((patt[c]&(l>>j)) != 0){
							W = 1;
						}
						d = d << 1;
						d = d + W;
						W = 0;
						if((patt[ck]&(l>>j))!=0){
							W = 1;
						}
						d = d << 1;
						d = d + W;
					}
					d = d & 0x3ff;
					l = 0x200;

					//パターンデータからバーをセット
					for(k = 0 ; k <= 9 ; k ++){
						int W = 0;
						int S = 2;
						if((d & (l >>k)) != 0){
							W = 1;
							S = 3;
						}

						if((k % 2) == 0){
							if(m > 0){
								pG.FillRectangle(System.Drawing.Brushes.Black,
												 new RectangleF(pX + x, pY, h[W], pHeight));
							}
							x = x + h[W];
							cc = cc + 1;
						}else{
							x = x + h[S];
							cs = cs + 1;
						}
					}
				}

				// The last digit is centred in the last pair, before the stop pattern is added.
				if(m > 0 && pTw == true && pKintou == false){
					pG.DrawString(ss.Substring(ss.Length - 1, 1), pFont, Brushes.Black,
							pX + cx + (x - cx) / 2,
							pY + pHeight + cm.CmTo(pG, 0.01f)							
							);
				}
			
				//終了ダッシュ
				for(int k=0; k <= 2; k ++){
					int W = 0;
					int S = 2;
					if(k==0){
						W = 1;
						S = 3;
					}
					if((k % 2) == 0){
						if(m > 0){
							pG.FillRectangle(System.Drawing.Brushes.Black,
											 new RectangleF(pX + x, pY, h[W], pHeight));
						}
						x = x + h[W];
						cc = cc + 1;
					}else{
						x = x + h[S];
						cs = cs + 1;
					}
				}

				//テキストを描く
				if(m > 0 && pTw == true && pKintou == true){
					// Leaves 0.05 cm at each side plus one font size and spreads the digits over
					// the rest of the painted width x.
					float cc1 = (x - cm.PointTo(pG,pFont.SizeInPoints) - cm.CmTo(pG, 0.1f))
							/ (ss.Length - 1);
					for(int c = 0 ; c < ss.Length; c ++){
						pG.DrawString(ss.Substring(c,1),pFont,Brushes.Black,
							pX + c * cc1 + cm.CmTo(pG,0.05f),pY + pHeight + cm.CmTo(pG,0.01f));
					}
				}

				// The module is the whole part of (pWidth minus corrections) / x, with no rounding
				// up, so the barcode fits within pWidth unless the module is forced up to 1.
				// Example: pWidth 300, no corrections and x 110 give 2.72, so a module of 2 and a
				// barcode 220 pixels wide.
				if(m == 0){
					pMinLineWidth = (int)((pWidth - (cc * KuroBarChousei + cs * ShiroBarChousei))/x);
					if(pMinLineWidth == 0){
						pMinLineWidth = 1;
					}
					// The first canvas was only used for measuring. It is replaced by one x times
					// the module width plus the corrections wide.
					if(pImgFilePath != null){
						pG.Dispose();
						cvs.Dispose();
						pWidth = x * pMinLineWidth + cc * KuroBarChousei + cs * ShiroBarChousei;	//回数×１本の細さをイメージをセットするイメージに
						pG = cm.GetCanvasAndGraphics(pWidth, pHeight, GraphicsUnit.Pixel, cm.dpi,pTw, pFont, _imgFormat, ref cvs);
						// The rotation and scale were set on the disposed Graphics, so they are
						// applied again to the new canvas.
						changedMatrix = cm.Rotate(pAngle, pX*_scale, pY*_scale, pHeight*_scale);
						pG.Transform = changedMatrix;
						changedMatrix.Dispose();
						pG.ScaleTransform(_scale, _scale);//拡大縮小
					}
				}
			}
			//体験版はサンプルマークを表記
			if(cm.Seihin == false){
				pG.DrawString("SAMPLE",new Font("Times New Roman",12,FontStyle.Bold),
					Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14));
			}
			pG.Transform = mx;
			// Saves the second canvas, sized to the barcode, and puts the caller's Graphics back.
			if(pImgFilePath != null){//イメージファイル出力
				cvs.Save(pImgFilePath, _imgFormat);
				pG.Dispose();
				cvs.Dispose();
				pG = pG_Bk;
			}
		}

		/// <summary>
		/// Converts position and size from pG's unit to millimetres with cm.ToCm(pG, value) * 10;
		/// bar x positions are later converted to pixels at 96 per 25.4 mm.
		/// </summary>
		public void WriteSVG(string code, float x, float y, float width, float height, string filePath){
			pX = cm.ToCm(pG, x) * 10;
			pY = cm.ToCm(pG, y) * 10;
			pCode = code;
			pWidth = cm.ToCm(pG, width) * 10;
			pHeight = cm.ToCm(pG, height) * 10;
			// Overwritten by the measuring pass before any bar is written.
			pMinLineWidth = 2;
			pFilePath = filePath;
			// An empty code returns before any file is created.
			if(pCode == ""){
				return;
			}
			pWriteSVG();
		}
	
		private void pWriteSVG(){
			// Keeps a name ending in .svgz or .svg and appends .svg otherwise. The path must have
			// at least five characters, since Substring with a negative start throws.
			if((pFilePath.Substring(pFilePath.Length - 5).ToLower() != ".svgz")
			 &&(pFilePath.Substring(pFilePath.Length - 4).ToLower() != ".svg")){
				pFilePath = pFilePath + ".svg";
			}
			// Creates or overwrites the file at pFilePath and writes UTF-8 XML.
			System.Xml.XmlTextWriter xtw =
				new System.Xml.XmlTextWriter(pFilePath, System.Text.Encoding.UTF8);
			xtw.Formatting = System.Xml.Formatting.Indented;
			xtw.WriteStartDocument();
			xtw.WriteStartElement("svg");
			xtw.WriteAttributeString("xmlns","http://www.w3.org/2000/svg");
			xtw.WriteAttributeString("xmlns:xlink","http://www.w3.org/1999/xlink");

		//テキストの整形
			string ss = pCode;

		//--------ITFバーコードの描画 ------------------------------
			if(cm.IsNumeric(pCode) == false){
				// Closes the writer before throwing; the XML already written stays in the file.
				xtw.Close();
				throw new errITFBadChar();
			}
			if((ss.Length % 2) != 0){
				ss = "0" + ss;
			}
			float	w1;
			float	w2;
			w1 = pMinLineWidth;
			w2 = pMinLineWidth * 2.5f;
			if((pMinLineWidth % 2) != 0){
				w2 = pMinLineWidth * 3;
			}
			// Only two widths here, because bars and spaces share the same narrow and wide widths
			// in SVG and no corrections apply.
			float[] h = new float[2]{w1,w2};
			float x = pX;
			
			string code = "0123456789";
			int[]	patt = new int []{0x06,0x11,0x09,0x18,0x05,//0-4
										0x14,0x0c,0x03,0x12,0x0a//5-9
									};

			// Text y in millimetres, placed below the bars and offset by the font size converted
			// from points to millimetres.
			float tX = pY + pHeight + .04f + pFont.Size / 72 * 25.4f - pFont.Size * 0.032f * 2;
			for(int m = 0; m <= 1; m ++){
				if(m == 0){
					// The measuring pass uses a module of 1; pass 1 uses the module computed at
					// the end of pass 0.
					pMinLineWidth = 1;
				}
				w1 = pMinLineWidth;
				w2 = pMinLineWidth * 2.5f;
				// Even modules give 2.5 times, a whole number of pixels, and odd modules give 3
				// times. The line loops count whole pixels up to h[W], so a module of 2 draws a
				// wide bar as 5 lines.
				if((pMinLineWidth % 2) != 0){
					w2 = pMinLineWidth * 3;
				}
				h[0] = w1;
				h[1] = w2;
				x = 0;
				float	w;
				int jj;
				
			//スタートダッシュ
				for(int i = 0; i < 4; ++i){
					int W = 0;
					if((m > 0) && ((i % 2) == 0)){
						// Each bar is written as h[W] vertical lines one px apart, each with a
						// stroke of 1 px. x positions are in px (mm / 25.4 * 96) and y
						// positions in mm.
						for(jj = 0; jj < h[W]; ++jj){
							xtw.WriteStartElement("line");
							xtw.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString(pX / 25.4 * 96 + x + jj) + "px");
							xtw.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
							xtw.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString(pX / 25.4 * 96 + x + jj) + "px");
							xtw.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight) + "mm");
							xtw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							xtw.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
							xtw.WriteEndElement();
						}
					}
					//文字幅を加算
					x = x + h[W];
				}

			//テキストを描く際に、１文字ずつ移動してゆくのをカウントするので初期化
				w = 0;
				// w holds the previous pair's start so that its second digit can be centred.
				for(int i=0;i <= ss.Length-1;i+=2){
					if(m > 0 && pTw == true && pKintou == false){
						if(i > 0){
							xtw.WriteStartElement("text");
							xtw.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(tX) + "mm");
							xtw.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX / 25.4 * 96 + w + (x - w) / 2) + "px");
							// Takes the family name for language ID 1033.
							xtw.WriteAttributeString(PmSvgAttr.FontName.Name, pFont.FontFamily.GetName(1033));
							xtw.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(pFont.Size)+"pt");
							// Bold text gets the Color and Bold attributes; other text gets
							// PaintColor instead.
							if(pFont.Bold == true){
								xtw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
								xtw.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
							}else{
								xtw.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
							}
							if(pFont.Italic == true){
								xtw.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
							}
							if(pFont.Strikeout == true){
								if(pFont.Underline == true){
									xtw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
								}else{
									xtw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
								}
							}else if(pFont.Underline == true){
								xtw.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
							}
							xtw.WriteString(ss.Substring(i-1,1));
							xtw.WriteEndElement();
						}
						xtw.WriteStartElement("text");
						xtw.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(tX) + "mm");
						xtw.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX / 25.4 * 96 + x) + "px");
						xtw.WriteAttributeString(PmSvgAttr.FontName.Name, pFont.FontFamily.GetName(1033));
						xtw.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(pFont.Size)+"pt");
						if(pFont.Bold == true){
							xtw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							xtw.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
						}else{
							xtw.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
						}
						if(pFont.Italic == true){
							xtw.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
						}
						if(pFont.Strikeout == true){
							if(pFont.Underline == true){
								xtw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
							}else{
								xtw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
							}
						}else if(pFont.Underline == true){
							xtw.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
						}
						xtw.WriteString(ss.Substring(i,1));
						xtw.WriteEndElement();
						w = x;
					}

					// Pairs are encoded exactly as in the bitmap methods: bars from the first
					// digit, spaces from the second.
					string cs1 = ss.Substring(i,1);
					string cs2 = ss.Substring(i+1,1);

					int cc = code.IndexOf(cs1);
					int ck = code.IndexOf(cs2);

				//バーパターン算出
					int l = 0x0010;
					int d = 0x0001;

					for(int j=0;j <= 4; ++j){
						int c1 = 0;
						if((patt[cc]&(l>>j)) != 0){
							c1 = 1;
						}
						d = d << 1;
						d = d + c1;
						c1 = 0;

						if((patt[ck]&(l>>j)) !=0 ){
							c1 = 1;
						}
						d = d << 1;
						d = d + c1;
					}

					d = d & 0x3ff;
					l = 0x200;

				//パターンデータからバーをセット
					for(int j = 0; j < 10; ++j){
						int W = 0;
						if((d & (l >> j))!= 0){
							W = 1;
						}

						// Bars are even j; odd j are spaces, which only advance x.
						if(m > 0 && (j % 2) == 0){
							for(jj = 0; jj < h[W]; ++jj){
								xtw.WriteStartElement("line");
								xtw.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString(pX / 25.4 * 96 + x + jj) + "px");
								xtw.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
								xtw.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString(pX / 25.4 * 96 + x + jj) + "px");
								xtw.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight) + "mm");
								xtw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
								xtw.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
								xtw.WriteEndElement();
							}
						}
						x = x + h[W];
					}
				}

			//テキストを描く
				if(m > 0 && pTw == true && pKintou == false){
					xtw.WriteStartElement("text");
					xtw.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(tX) + "mm");
					xtw.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX / 25.4 * 96 + w + (x - w) / 2) + "px");
					xtw.WriteAttributeString(PmSvgAttr.FontName.Name, pFont.FontFamily.GetName(1033));
					xtw.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(pFont.Size)+"pt");
					if(pFont.Bold == true){
						xtw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
						xtw.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
					}else{
						xtw.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
					}
					if(pFont.Italic == true){
						xtw.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
					}
					if(pFont.Strikeout == true){
						if(pFont.Underline == true){
							xtw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
						}else{
							xtw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
						}
					}else if(pFont.Underline == true){
						xtw.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
					}
					xtw.WriteString(ss.Substring(ss.Length - 1,1));
					xtw.WriteEndElement();
				}

			//終了ダッシュ
				for(int i = 0;i < 3; ++i){
					// Stop pattern: wide bar, narrow space, narrow bar; only even i are drawn.
					int W = 0;
					if(i == 0){
						W = 1;
					}
					if(m > 0 && (i % 2) == 0){
						for(jj = 0; jj < h[W]; ++jj){
							xtw.WriteStartElement("line");
							xtw.WriteAttributeString(PmSvgAttr.StartX.Name, Convert.ToString(pX / 25.4 * 96 + x + jj) + "px");
							xtw.WriteAttributeString(PmSvgAttr.StartY.Name, Convert.ToString(pY) + "mm");
							xtw.WriteAttributeString(PmSvgAttr.EndX.Name, Convert.ToString(pX / 25.4 * 96 + x + jj) + "px");
							xtw.WriteAttributeString(PmSvgAttr.EndY.Name, Convert.ToString(pY + pHeight) + "mm");
							xtw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							xtw.WriteAttributeString(PmSvgAttr.LineWidth.Name, "1px");
							xtw.WriteEndElement();
						}
					}
					x = x + h[W];
				}

			//テキストを描く
				if(m > 0 && pTw == true && pKintou == true){
					// At 96 px per 25.4 mm, 3.78 px is about 1 mm and 1.89 px about 0.5 mm. The
					// font size is converted from points to pixels, and the rest of x is split
					// into ss.Length - 1 gaps.
					float  cw = (float)((x - pFont.SizeInPoints / 72 * 96 - 3.78f) / (ss.Length-1));
					for(int i = 0 ; i < ss.Length; ++i){
						xtw.WriteStartElement("text");
						xtw.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(tX) + "mm");
						xtw.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX / 25.4 * 96 + i * cw + 1.89f) + "px");
						xtw.WriteAttributeString(PmSvgAttr.FontName.Name, pFont.FontFamily.GetName(1033));
						xtw.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(pFont.Size)+"pt");
						if(pFont.Bold == true){
							xtw.WriteAttributeString(PmSvgAttr.Color.Name, "black");
							xtw.WriteAttributeString(PmSvgAttr.Bold.Name, "70");
						}else{
							xtw.WriteAttributeString(PmSvgAttr.PaintColor.Name, "black");
						}
						if(pFont.Italic == true){
							xtw.WriteAttributeString(PmSvgAttr.Italic.Name, "italic");
						}
						if(pFont.Strikeout == true){
							if(pFont.Underline == true){
								xtw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through underLine");
							}else{
								xtw.WriteAttributeString(PmSvgAttr.Strikeout.Name, "line-through");
							}
						}else if(pFont.Underline == true){
							xtw.WriteAttributeString(PmSvgAttr.Underline.Name, "underLine");
						}
						xtw.WriteString(ss.Substring(i,1));
						xtw.WriteEndElement();
					}
				}
				if(m == 0){
					// The module is the whole part of the width in pixels divided by x, with a
					// minimum of 1. Example: 50 mm is 188.98 px, and x 70 gives 2.7, so the module
					// is 2.
					pMinLineWidth = (int)((pWidth / 25.4 * 96) / x);
					if(pMinLineWidth == 0){
						pMinLineWidth = 1;
					}
				}
			}

			//体験版の場合はSAMPLEマークを表記
			if(cm.Seihin == false){
				// SAMPLE is written in red 9 pt Times New Roman at the top left.
				Font fo = new Font("Times New Roman",9);
				xtw.WriteStartElement("text");
				xtw.WriteAttributeString(PmSvgAttr.Y.Name, Convert.ToString(pY + 5) + "px");
				xtw.WriteAttributeString(PmSvgAttr.X.Name, Convert.ToString(pX) + "px");
				xtw.WriteAttributeString(PmSvgAttr.FontName.Name, fo.FontFamily.GetName(1033));
				xtw.WriteAttributeString(PmSvgAttr.FontSize.Name, Convert.ToString(fo.Size)+"pt");
				xtw.WriteAttributeString(PmSvgAttr.PaintColor.Name, "RED");
				xtw.WriteString("SAMPLE");
				xtw.WriteEndElement();
			}
			// Closes the svg element and the document, then flushes and closes the file.
			xtw.WriteEndElement();
			xtw.WriteEndDocument();
			xtw.Flush();
			xtw.Close();
		}
	}
}
