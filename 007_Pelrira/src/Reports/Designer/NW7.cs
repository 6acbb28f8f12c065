/*
 * Draws NW-7 barcodes, with optional text under the bars, onto the Graphics passed to the
 * constructor. Each public draw method stores its arguments in shared fields, returns silently on
 * bad input and hands off to a private renderer. Draw renders the bars into a bitmap in fixed
 * units and stretches it into the target box. DrawDelicate draws straight onto the Graphics from a
 * given narrow width. DrawDirect measures the code once and then draws with the largest whole
 * narrow width that fits. Every renderer adds C start/stop characters when the data lacks its own,
 * reads each character's seven-element pattern from the same table, and saves the Graphics
 * transform so it can be put back on normal return and before throwing errNW7BadChar.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace Pelrira.Reports.Designer
{
	#region NW7 バーコードクラス ---------------

	/// <summary>
	/// Calls on one instance share and overwrite pX, pY, pCode and the size fields, and property
	/// values set earlier carry into every later call.
	/// </summary>
	internal class NW7 : IBarcodeDraw
	{
		// Graphicsオブジェクト
		private float pHeight;
		/// <summary>
		/// In Draw this comes from cm.CmTo of the character count, and in the other overloads from
		/// the caller. pDraw and pDrawDirect fit the barcode into it; pDrawDelicate never reads it.
		/// </summary>
		private float pWidth;
		private float pAngle;
		/// <summary>
		/// Draw and DrawDelicate return without drawing when this is null.
		/// </summary>
		private Graphics pG = null;
		// 最小の線の幅
		private float pMinLineWidth = 2;
		// バーコード文字列
		private string pCode = "";
		// X座標
		private float pX	= 0;
		// Y座標
		private float pY	= 0;
		// 描画時にテキストを書くか書かないか
		private bool pTw	= true;
		// テキストを均等割りするかしないか
		private bool pKintou = false;
		// 拡大・縮小
		private float pScale = 1;

		// 画面占位クラス
		Common cm = new Common();
		// テキストに使用するフォント
		private System.Drawing.Font pFont = new System.Drawing.Font("Arial",9);
		// スタートコードとストップコードを表示するか
		private bool  pDispStartStopCode = false;
		// 黒棒の調整
		private int pKuroBarChousei = 0;
		// 白棒の調整
		private int pShiroBarChousei = 0;
		/// <summary>
		/// 唯一のコンストラクタです。
		/// </summary>
		/// <param name="g"></param>
		//コンストラクタ
		public NW7(Graphics g)
		{
			// The caller keeps ownership; nothing in the class disposes this Graphics.
			pG = g;
		}

		/// <summary>
		/// テキストを書きますか？
		/// 	DrawDelicateメソッドを使用する場合はsetする
		/// </summary>
		public bool TextWrite
		{
			set{pTw = value;}
			get{return pTw;}
		}

		/// <summary>
		/// テキストを均等割りしますか？
		/// 	DrawDelicateメソッドを使用する場合はsetする
		/// </summary>
		public bool TextKintou
		{
			set{pKintou = value;}
			get{return pKintou;}
		}

		/// <summary>
		/// テキストに使用するフォント（デフォルトは Arial 9）
		/// </summary>
		public System.Drawing.Font TextFont
		{
			set{pFont = value;}
			get{return pFont;}
		}

		/// <summary>
		/// ローテトする場合のラジアンです。（デフォルトは 0）
		/// 	テキストは回転しません
		/// </summary>
		public float RotateAngle
		{
			set{pAngle = value;}
			get{return pAngle;}
		}


		/// <summary>
		/// スキャン性を保つ程度に画像を拡大縮小します。
		/// 例えば、2段書きするときに枠間に線が入ってしまう
		/// これを防ぐために使用します。（デフォルトは 1）
		/// </summary>
		public float DrawScale
		{
			// Used twice per render: it multiplies the pX, pY and pHeight handed to cm.Rotate, and
			// is then applied with ScaleTransform on top of that transform.
			set{pScale = value;}
			get{return pScale;}
		}

		/// <summary>
		/// スタートコードとストップコードを表示するか
		/// </summary>
		public bool DispStartStopCode
		{
			// This only decides which characters get text; the start and stop bars are drawn
			// either way.
			set{pDispStartStopCode = value;}
			get{return pDispStartStopCode;}
		}

		/// <summary>
		/// 黒棒を太くする。細くする
		/// </summary>
		public int KuroBarChousei
		{
			// Read only by pDrawDelicate and pDrawDirect, where it is summed with ShiroBarChousei,
			// divided by DpiX and multiplied by 2.54 before being added to the narrow width; Draw
			// ignores both adjustments.
			set{pKuroBarChousei = value;}
			get{return pKuroBarChousei;}
		}

		/// <summary>
		/// 白棒を太くする。細くする
		/// 黒棒も細くなる
		/// </summary>
		public int ShiroBarChousei
		{
			set{pShiroBarChousei = value;}
			get{return pShiroBarChousei;}
		}
		/// <summary>
		/// 指定された文字列をもとにバーコードを描きます。
		/// </summary>
		/// <param name="code">バーコードを作成するデータ</param>
		//NW7バーコードのDrawメソッド
		public void Draw(string code)
		{
			// バーコードのX座標を指定
			pX = cm.CmTo(pG,5);
			// バーコードのY座標を指定
			pY = cm.CmTo(pG,5);

			pCode = code;
			// The width is the character count passed to cm.CmTo, so a 6-character code is given
			// cm.CmTo(pG, 6).
			pWidth = cm.CmTo(pG,pCode == null ? 0 : pCode.Length);
			pHeight = cm.CmTo(pG,1.5f);

			// Each failed check returns without drawing or throwing.
			if(pG == null)return;
			if(pCode == null)return;
			if(pCode == "")return;
			if(pHeight <= 0) return;
			if(pWidth <= 0) return;

			pDraw();
		}

		/// <summary>
		/// 指定されたイメージをもとにバーコードを描きます。
		/// </summary>
		/// <param name="code">バーコードを作成するデータ</param>
		/// <param name="x">指定した座標のx</param>
		/// <param name="y">指定した座標のy</param>
		/// <param name="width">バーコードの幅</param>
		/// <param name="height">バーコードの高さ</param>
		public void Draw(string code ,float x , float y , float width , float height)
		{
			// バーコードのX座標を指定
			pX = x;
			// バーコードのY座標を指定
			pY = y;

			pCode = code;
			pWidth = width;
			pHeight = height;

			if(pG == null)return;
			if(pCode == null)return;
			if(pCode == "")return;
			if(pHeight <= 0) return;
			if(pWidth <= 0) return;

			pDraw();
		}

		/// <summary>
		/// 指定されたイメージをもとにバーコードをを描きます。
		/// 細い線の幅の厚さに指定できます。
		/// </summary>
		/// <param name="code">バーコードを作成するデータ</param>
		/// <param name="x">指定した座標のx</param>
		/// <param name="y">指定した座標のy</param>
		/// <param name="minLineWidth">細い線の幅</param>
		/// <param name="height">バーコードの高さ</param>
		public void DrawDelicate(string code, float x , float y , float minLineWidth, float height)
		{
			// バーコードのX座標を指定
			pX = x;
			// バーコードのY座標を指定
			pY = y;

			pCode = code;
			// pDrawDelicate adds the bar adjustment to this field itself, so its value changes
			// during the call and is reset from the argument on the next call.
			pMinLineWidth = minLineWidth;
			pHeight = height;

			if(pG == null)return;
			if(pCode == null)return;
			if(pCode == "")return;
			if(pHeight <= 0) return;
			if(pMinLineWidth <= 0) return;

			pDrawDelicate();

		}

		//バーコードを描く
		private void pDraw()
		{
			// 変形していないMatrix形式の情報を取得し、保存
			Matrix m = pG.Transform;
			Matrix m2;
			// 変形していないMatrix形式の情報に回転の情報をセットしてGraphicsを回転させる
			m2 = cm.Rotate(pAngle,pX * pScale,pY * pScale,pHeight * pScale);
			// Assignment replaces the transform rather than multiplying into it; m keeps the
			// original for restoring.
			pG.Transform = m2;
			// 拡大・縮小
			pG.ScaleTransform(pScale,pScale);

			//スタートコード・ストップコードがあるならばそのまま入力、なければ
			//Cから始まりCで終わらせる
			string nwCode;	
			string startStoc;
			// Only the first and last characters decide the start/stop. 'a123a' becomes 'A123A'
			// and is kept. '123' becomes 'C123C', and 'A123B', whose ends differ, becomes
			// 'CA123BC'.
			string setCode = pCode.ToUpper();
			string setCode1 = setCode.Substring(0,1);
			string setCode2 = setCode.Substring(setCode.Length-1,1);
			if ( setCode1 == setCode2 && 
				(setCode1 == "A" || setCode1 == "B" ||
				 setCode1 == "C" || setCode1 == "D" ) )
			{
				nwCode = setCode;
				startStoc = setCode1;
			}
			else
			{
				nwCode = "C" + setCode + "C";
				startStoc = "C";
			}

			string s = "ABCD.+:/$-0123456789";
			// Entry n holds the pattern of character n in s as seven bits read from 0x40
			// downwards; a set bit marks a wide element, and the elements alternate bar, space,
			// bar, starting with a bar.
			int [] code3of9wide = new int[] { 26,41,11,14,84,21,69,81,24,12,
												3,6,9,96,18,66,33,36,48,72 };// NW7のWideパターン
			// These are bitmap units. Every bar is 200 high, narrow elements are 10 wide and wide
			// ones 25, and 20 units of space follow each character.
			float h = 200;			// バーコードの高さ（200をHeightでスケーリング）
			float px = 10;			// バーコード1文字のWidth
			float ph = 25;			// バーコード1文字のHeight
			float [] b						= {px,ph};
			float xoffset					= 0.0f;	//バーコードのオフセット

			//バーコードが使用する領域を計算する
			xoffset		= 0;
			// This pass only measures. It sums the seven element widths plus the 20-unit gap per
			// character, so a character with two wide elements takes 5×10 + 2×25 + 20 = 120 units.
			// A character outside s throws here, before anything is drawn.
			for( int i = 0; i < nwCode.Length; i++)
			{
				string  t	= nwCode.Substring(i,1);
				if( s.IndexOf(t) == -1 )
				{
					pG.Transform = m;
					throw new errNW7BadChar(t);
				}
				int	cpos		= s.IndexOf(t);
				int	cw		= 0x40;		// Wideのとき
				for ( int k = 0; k < 7; k++ )
				{
					int iff = 0;
					if ( ( code3of9wide[cpos] & ( cw>>k ) ) != 0 )	// 要素は7コ
					{
						iff = 1;
					}
					xoffset			= xoffset + b[iff];
				}
				xoffset			= xoffset + px * 2;
			}

			//表示文字の位置を出すため、画像を作る
			System.Drawing.Image img
				= new System.Drawing.Bitmap((int)xoffset, (int)h, pG);

			// ピクセル単位に変更（Imageを作るときはピクセル単位でさせていする）
			GraphicsUnit	beforeunit;
			// pG's page unit is switched to Pixel only around creating the bitmap's Graphics and
			// is restored right after.
			beforeunit		= pG.PageUnit;
			pG.PageUnit		= GraphicsUnit.Pixel;

			Graphics g = Graphics.FromImage(img);
			g.PageUnit = System.Drawing.GraphicsUnit.Pixel;
			// 元のページ通りの単位に直す
			pG.PageUnit		= beforeunit;

			int CodeStart;		// 記号にアルファベットを選んだきに実際に描く文字列
			int CodeEnd;		// 記号にアルファベットを選んだきに実際に描く文字列
			CodeStart = 0;
			CodeEnd = nwCode.Length;
			float[] txtOffsetX = new float[nwCode.Length];// テキスト各文字位置指定用
			// With start/stop text hidden, the first and last characters get no text, and
			// txtOffsetX holds one slot per remaining character, so it is later indexed with i-1.
			// For example, 'C123C' labels indexes 1 to 3 using three slots.
			if(!pDispStartStopCode)
			{
				CodeStart = 1;
				CodeEnd = nwCode.Length - 1;
				txtOffsetX = new float[nwCode.Length - 2]; // テキスト各文字位置指定用
			}

			xoffset = 0;
			int mi = 0; // テキスト各文字位置指定用
			for( int i = 0; i < nwCode.Length; i++)
			{		
				// テキストの位置を保存
				if(pTw == true && pKintou == false && i>=CodeStart && i<CodeEnd)
				{
					txtOffsetX[mi] = xoffset;
					mi++;
				}
				string  t	= nwCode.Substring(i,1);
				int	cpos		= s.IndexOf(t);
				int	cw		= 0x40;		// Wideのとき
			
				for ( int k = 0; k < 7; k++ )
				{
					int iff = 0;
					if ( ( code3of9wide[cpos] & ( cw>>k ) ) != 0 )	// 要素は7コ
					{
						iff = 1;
					}
					// Even k are bars; odd k are spaces and only advance xoffset.
					if(  k % 2 == 0)									// 黒バーのとき
					{
						// Each bar is filled with one-pixel vertical lines, one per whole unit of
						// its width: 10 for narrow, 25 for wide.
						for( int z = 0;z<b[iff];z++)	//x=0,y=0からh描く（1文字）
						{						
							// 白黒図を作成
							g.DrawLine(new System.Drawing.Pen(
								System.Drawing.Brushes.Black,1F),xoffset + z,0,xoffset + z,h);
						}
					}
					xoffset			= xoffset + b[iff];
				}
				xoffset			= xoffset + px * 2;
			}



			// 白黒画像を貼り付ける
			// pXはオブジェクトの左上の座標である。
			pG.DrawImage(img, pX ,pY ,pWidth ,pHeight);	
			// The bitmap has already been stretched into pWidth by pHeight at pX, pY, so it and
			// its Graphics are no longer needed.
			g.Dispose();
			img.Dispose();

			// テキストを描く
			if (pTw == true)
			{
				// Offsets map from bitmap units to the box as pX + offset × pWidth / xoffset,
				// where xoffset now holds the full bitmap width. For example, offset 120 of 600 in
				// a 300-wide box lands at pX + 60. The y places text just below the scaled bar
				// height.
				if (pKintou == false)
				{
					// それぞれの文字の位置を使って、バーコードの下にテキストを描く
					for(int i=CodeStart;i<CodeEnd;i++)
					{
						if(pDispStartStopCode)
						{
							pG.DrawString(nwCode.Substring(i,1),pFont, System.Drawing.Brushes.Black
								,pX+txtOffsetX[i]*pWidth/xoffset 
								,pY+(h+cm.CmTo(pG,0.01f))*pHeight/h);
						}
						else
						{
							pG.DrawString(nwCode.Substring(i,1),pFont, System.Drawing.Brushes.Black
								,pX+txtOffsetX[i-1]*pWidth/xoffset 
								,pY+(h+cm.CmTo(pG,0.01f))*pHeight/h);
						}
					}
				}
				else
				{
					//文字を均等に配置する場合
					float ofx;
					// Even spacing divides the width left after removing the font size and 0.1 cm
					// by the n−1 gaps, and puts character i at pX + i × ofx + 0.05 cm.
					if(pDispStartStopCode)
					{
						// テキストの大きさ分から数センチ引いて、文字数で割って求める。
						ofx = (pWidth - cm.PointTo(pG,pFont.SizeInPoints)- cm.CmTo(pG,0.1f))/(nwCode.Length-1);
						for(int i = CodeStart; i < CodeEnd; i++)
						{
							// テキストの大きさ分が引かれているので、cm.CmTo（pG,0.05f)で調整している。
							pG.DrawString(nwCode.Substring(i,1),pFont, System.Drawing.Brushes.Black,pX + i*ofx+cm.CmTo(pG,0.05f)
								,pY + (h + cm.CmTo(pG,0.01f))*pHeight/h);
						}
					}
					else
					{
						// Without start/stop text there are n−2 characters and n−3 gaps; using i−1
						// puts the first visible character at the left edge.
						ofx = (pWidth - cm.PointTo(pG,pFont.SizeInPoints)- cm.CmTo(pG,0.1f))/((nwCode.Length-2) - 1);
						for(int i = CodeStart; i < CodeEnd; i++)
						{
							pG.DrawString(nwCode.Substring(i,1),pFont, System.Drawing.Brushes.Black,pX + (i-1)*ofx+cm.CmTo(pG,0.05f)
								,pY + (h + cm.CmTo(pG,0.01f))*pHeight/h);
						}
					}
				}
			}

			// サンプル品の場合
			if (cm.Seihin == false)
			{
				// The stamp is drawn whenever cm.Seihin is false, near the bottom-left of the box,
				// before the transform is restored, so it rotates with the barcode.
				pG.DrawString(
					"SAMPLE"
					,new Font("Times New Roman", 12, FontStyle.Bold)
					,System.Drawing.Brushes.Red,pX,pY+pHeight-cm.PointTo(pG,14));
			}
			// 変形していないMatrix形式の情報を返す
			pG.Transform = m;
		}

		//バーコードを描く
		private void pDrawDelicate()
		{
			// 変形していないMatrix形式の情報を取得し、保存
			Matrix m = pG.Transform;
			Matrix m2;
			// 変形していないMatrix形式の情報に回転の情報をセットしてGraphicsを回転させる
			m2 = cm.Rotate(pAngle,pX * pScale,pY * pScale,pHeight * pScale);
			pG.Transform = m2;
			// 拡大・縮小
			pG.ScaleTransform(pScale,pScale);

			//スタートコード・ストップコードがあるならばそのまま入力、なければ
			//Cから始まりCで終わらせる
			string nwCode;	
			string startStoc;
			string setCode = pCode.ToUpper();
			string setCode1 = setCode.Substring(0,1);
			string setCode2 = setCode.Substring(setCode.Length-1,1);
			if ( setCode1 == setCode2 && 
				(setCode1 == "A" || setCode1 == "B" ||
				 setCode1 == "C" || setCode1 == "D" ) )
			{
				nwCode = setCode;
				startStoc = setCode1;
			}
			else
			{
				nwCode = "C" + setCode + "C";
				startStoc = "C";
			}

			// 黒棒調整
			pMinLineWidth = pMinLineWidth + ( ShiroBarChousei + KuroBarChousei)/pG.DpiX * 2.54f;

			// pMinLineWidth already includes the adjustment added just above; for example, a sum
			// of 4 at 96 dpi adds about 0.106.
			float plen = pMinLineWidth;		// 印字したときの線（棒）の幅

			string s = "ABCD.+:/$-0123456789";
			int [] code3of9wide = new int[] { 26,41,11,14,84,21,69,81,24,12,
												3,6,9,96,18,66,33,36,48,72 };// NW7のWideパターン
			float px = plen;			// バーコード1文字のWidth
			float ph = pMinLineWidth * 2.5f;			// バーコード1文字のHeight
			// Wide elements are 2.5 times narrow when the narrow width is an even whole number and
			// 3 times otherwise, because float % also leaves a remainder for fractions: 2 gives 5,
			// 3 gives 9 and 2.5 gives 7.5.
			if(pMinLineWidth % 2 != 0)
			{
				ph = pMinLineWidth * 3f;			// バーコード1文字のHeight
			}
			float [] b						= {px,ph};
			float xoffset					= 0.0f;	//バーコードのオフセット

			
			// テキストを描く
			int CodeStart;		// 記号にアルファベットを選んだきに実際に描く文字列
			int CodeEnd;		// 記号にアルファベットを選んだきに実際に描く文字列
			CodeStart = 0;
			CodeEnd = nwCode.Length;
			if(!pDispStartStopCode)
			{
				CodeStart = 1;
				CodeEnd = nwCode.Length - 1;
			}

			// Bars go straight onto pG from pX, so xoffset is an absolute x coordinate here, not a
			// bitmap offset.
			xoffset	= pX;			
			for( int i = 0; i < nwCode.Length; i++)
			{	
					// Unspaced text is drawn at the character's left edge before its bars, so when
					// a later character is invalid, the characters before it are already on pG.
					if(pTw == true && pKintou == false && i>=CodeStart && i<CodeEnd)
					{
						// 文字を均等配置せずに描く場合
						pG.DrawString(nwCode.Substring(i,1),pFont, System.Drawing.Brushes.Black
							,xoffset
							,pY + pHeight + cm.CmTo(pG,0.01f));
					}

				string  t	= nwCode.Substring(i,1);
				int	cpos		= s.IndexOf(t);
				int	cw		= 0x40;		// Wideのとき

				// The check comes after cpos is taken but before cpos indexes the pattern table.
				if( s.IndexOf(t) == -1 )
				{
					pG.Transform = m;
					throw new errNW7BadChar(t);
				}

				for ( int k = 0; k < 7; k++ )
				{
					int iff = 0;
					if ( ( code3of9wide[cpos] & ( cw>>k ) ) != 0 )	// 要素は7コ
					{
						iff = 1;
					}
					if(  k % 2 == 0)									// 黒バーのとき
					{
						// One line is drawn for each whole z below the width, so a 2.5-wide bar
						// gets three lines, at z = 0, 1 and 2.
						for( int z = 0;z<b[iff];z++)	//x=0,y=0からh描く（1文字）
						{						
							// 白黒図を作成
							pG.DrawLine(new System.Drawing.Pen(
								System.Drawing.Brushes.Black,1F),xoffset + z,pY,xoffset + z,pY+pHeight);
						}
					}
					xoffset			= xoffset + b[iff];
				}
				// The inter-character space is twice the narrow width.
				xoffset			= xoffset + plen * 2;
			}

			if (pTw == true && pKintou ==true)
			{
				//文字を均等に配置する場合
				float ofx;
				// The spaced-text width here is xoffset − pX: the drawn span, including the
				// trailing gap.
				if(pDispStartStopCode)
				{
					// テキストの大きさ分から数センチ引いて、文字数で割って求める。
					ofx = (xoffset- pX - cm.PointTo(pG,pFont.SizeInPoints)- cm.CmTo(pG,0.1f))/(nwCode.Length-1);
					for(int i = 0; i < nwCode.Length; i++)
					{
						// テキストの大きさ分が引かれているので、cm.CmTo(pG,0.05f)で調整している。
						pG.DrawString(nwCode.Substring(i,1),pFont, System.Drawing.Brushes.Black, pX + i*ofx +cm.CmTo(pG,0.05f)
							,pY + pHeight + cm.CmTo(pG,0.01f));
					}
				}
				else
				{
					ofx = (xoffset - pX - cm.PointTo(pG,pFont.SizeInPoints)- cm.CmTo(pG,0.1f))/((nwCode.Length-2) - 1);
					for(int i = CodeStart; i < CodeEnd; i++)
					{
						pG.DrawString(nwCode.Substring(i,1),pFont, System.Drawing.Brushes.Black, pX + (i-1)*ofx + cm.CmTo(pG,0.05f)
							,pY + pHeight + cm.CmTo(pG,0.01f));
					}
				}
			}

			// サンプル品の場合
			if (cm.Seihin == false)
			{
				pG.DrawString(
					"SAMPLE"
					,new Font("Times New Roman", 12, FontStyle.Bold)
					,System.Drawing.Brushes.Red,pX,pY+pHeight-cm.PointTo(pG,14));
			}

			// 変形していないMatrix形式の情報を返す
			pG.Transform = m;
		}

		/// <summary>
		/// 指定された文字列をもとにバーコードを描きます。
		/// </summary>
		/// <param name="code">バーコードを作成するデータ</param>
		/// <param name="x">指定した座標のx</param>
		/// <param name="y">指定した座標のy</param>
		/// <param name="width">バーコードの幅</param>
		/// <param name="height">バーコードの高さ</param>
		public void DrawDirect(string code ,float x , float y , float width , float height)
		{
			// ピクセル単位に変更（Imageを作るときはピクセル単位でさせていする）
			GraphicsUnit oldUnit = pG.PageUnit;
			// The unit stays Pixel for the whole call and is restored in finally, so a throw from
			// pDrawDirect also restores it.
			pG.PageUnit = GraphicsUnit.Pixel;
			try{

			// バーコードのX座標を指定
			pX = x;
			// バーコードのY座標を指定
			pY = y;

			pCode = code;
			pHeight = height;
			pWidth = width;
			// This is the starting narrow width; pDrawDirect replaces it after measuring.
			pMinLineWidth = 1;

			// Only null and empty codes are rejected here; width and height are not checked.
			if(pCode == null)return;
			if(pCode == "")return;

			pDrawDirect();
			}finally{
				pG.PageUnit = oldUnit;
			}
		}

		#region バーコード描画（座標，距離指定無し）
		//バーコードを描く
		private void pDrawDirect()
		{
			// 変形していないMatrix形式の情報を取得し、保存
			Matrix m = pG.Transform;
			Matrix m2;
			// 変形していないMatrix形式の情報に回転の情報をセットしてGraphicsを回転させる
			m2 = cm.Rotate(pAngle,pX * pScale,pY * pScale,pHeight * pScale);
			pG.Transform = m2;
			// 拡大・縮小
			pG.ScaleTransform(pScale,pScale);

			//スタートコード・ストップコードがあるならばそのまま入力、なければ
			//Cから始まりCで終わらせる
			string nwCode;	
			string startStoc;
			string setCode		= pCode.ToUpper();
			string setCode1		= setCode.Substring(0,1);
			string setCode2		= setCode.Substring(setCode.Length-1,1);
			// Unlike the other renderers, both ends only need to be among A–D and may differ, so
			// 'A123B' is kept. A code with just one end among A–D throws errNW7BadChar with the
			// whole string, and a code with neither end among them is wrapped in C.
			if ( (setCode1 == "A"	 || setCode1 == "B" ||
				  setCode1 == "C"	 || setCode1 == "D" ) &&
				 (setCode2 == "A"	 || setCode2 == "B" ||
				  setCode2 == "C"	 || setCode2 == "D" ) )
			{
				nwCode		= setCode;
				startStoc	= setCode1;
			}
			else if ( setCode1 == "A"	 || setCode1 == "B" ||
				 setCode1 == "C"	 || setCode1 == "D" || 
				 setCode2 == "A"	 || setCode2 == "B" ||
				 setCode2 == "C"	 || setCode2 == "D" )
			{
				pG.Transform = m;
				throw new errNW7BadChar(setCode);
			}
			else
			{
				nwCode = "C" + setCode + "C";
				startStoc = "C";
			}

			

			// 黒棒調整
			pMinLineWidth = pMinLineWidth + ( ShiroBarChousei + KuroBarChousei)/pG.DpiX * 2.54f;

			float plen = pMinLineWidth;		// 印字したときの線（棒）の幅

			
			string s = "ABCD.+:/$-0123456789";
			int [] code3of9wide = new int[] { 26,41,11,14,84,21,69,81,24,12,
												3,6,9,96,18,66,33,36,48,72 };// NW7のWideパターン
			float px				= plen;			// バーコード1文字のWidth
			float ph				= pMinLineWidth * 2.5f;			// バーコード1文字のHeight
			if(pMinLineWidth % 2 != 0)
			{
				ph = pMinLineWidth * 3f;			// バーコード1文字のHeight
			}
			float [] b						= {px,ph};
			float xoffset					= 0.0f;	//バーコードのオフセット

			int CodeStart;		// 記号にアルファベットを選んだときに実際に描く文字列
			int CodeEnd;		// 記号にアルファベットを選んだときに実際に描く文字列
			CodeStart		= 0;
			CodeEnd			= nwCode.Length;
			if(!pDispStartStopCode)
			{
				CodeStart	= 1;
				CodeEnd		= nwCode.Length - 1;
			}

			//バーコードを２回ループさせるため
			for(int pass = 0; pass < 2; pass++)
			{
				// Pass 0 measures at narrow width 1 plus the adjustment, overwriting the values
				// set before the loop. Pass 1 draws with the width chosen at the end of pass 0.
				if(pass==0)
				{
					pMinLineWidth	= 1;
					pMinLineWidth	= pMinLineWidth + (ShiroBarChousei + KuroBarChousei)/pG.DpiX * 2.54f;
				}

				plen	= pMinLineWidth;			// 印字したときの線（棒）の幅

				px		= plen;						// バーコード1文字のWidth
				ph		= pMinLineWidth * 2.5f;		// バーコード1文字のHeight
				if(pMinLineWidth % 2 != 0)
				{
					ph	= pMinLineWidth * 3f;		// バーコード1文字のHeight
				}
				b [0]	= px;
				b [1]	= ph;

				xoffset = 0.0f;

				// テキストを描く
				for( int i = 0; i < nwCode.Length; i++)
				{	
					// 1回目のループはテキストの幅を出すため、2回目のループ開始時にテキストを描く
					if(pass==1)
					{
						// xoffset starts at 0 in this renderer, so pX is added to it for drawing.
						if(pTw== true && pKintou == false && i>=CodeStart && i<CodeEnd)
						{
							// 文字を均等配置せずに描く場合
							pG.DrawString(nwCode.Substring(i,1),pFont, System.Drawing.Brushes.Black
								,pX+xoffset
								,pY + pHeight + cm.CmTo(pG,0.01f));
						}
					}

					string  t	= nwCode.Substring(i,1);
					int	cpos		= s.IndexOf(t);
					int	cw			= 0x40;		// Wideのとき

					// Pass 0 draws nothing, so an invalid character throws before any bar or text
					// reaches pG.
					if( s.IndexOf(t) == -1 )
					{
						pG.Transform = m;
						throw new errNW7BadChar(t);
					}

					for ( int k = 0; k < 7; k++ )
					{
						int iff = 0;
						if ( ( code3of9wide[cpos] & ( cw>>k ) ) != 0 )	// 要素は7コ
						{
							iff = 1;
						}
						// 2回目ループ開始時に図を描く
						if(pass==1 && k % 2 == 0)							// 黒バーのとき
						{
							for( int z = 0;z<b[iff];z++)	//x=0,y=0からh描く（1文字）
							{						
								// 白黒図を作成
								pG.DrawLine(new System.Drawing.Pen(
									System.Drawing.Brushes.Black,1F),pX+xoffset + z,pY,pX+xoffset + z,pY+pHeight);
							}
						}
						xoffset = xoffset + b[iff];
					}
					xoffset = xoffset + plen * 2;
				}

				// xoffset here is the drawn width itself, so unlike pDrawDelicate no pX is
				// subtracted.
				if(pass==1 && pTw == true && pKintou == true)
				{
					//文字を均等に配置する場合
					float ofx;
					if(pDispStartStopCode)
					{
						// テキストの大きさ分から数センチ引いて、文字数で割って求める。
						ofx = (xoffset- cm.PointTo(pG,pFont.SizeInPoints)- cm.CmTo(pG,0.1f))/(nwCode.Length-1);
						for(int i = 0; i < nwCode.Length; i++)
						{
							// テキストの大きさ分が引かれているので、cm.CmTo(pG,0.05f)で調整している。
							pG.DrawString(nwCode.Substring(i,1),pFont, System.Drawing.Brushes.Black, pX + i*ofx +cm.CmTo(pG,0.05f)
								,pY + pHeight + cm.CmTo(pG,0.01f));
						}
					}
					else
					{
						ofx = (xoffset - cm.PointTo(pG,pFont.SizeInPoints)- cm.CmTo(pG,0.1f))/((nwCode.Length-2) - 1);
						for(int i = CodeStart; i < CodeEnd; i++)
						{
							pG.DrawString(nwCode.Substring(i,1),pFont, System.Drawing.Brushes.Black, pX + (i-1)*ofx + cm.CmTo(pG,0.05f)
								,pY + pHeight + cm.CmTo(pG,0.01f));
						}
					}
				}

				// 1回目のループ終了時
				if(pass==0)
				{
					// バーの最小の値を出す
					pMinLineWidth = (int)(pWidth / xoffset);
					// The narrow width becomes the whole number of times the pass-0 width fits
					// into pWidth, with a minimum of 1. For example, pWidth 300 over a measured
					// 120 gives (int)2.5 = 2, so pass 1 draws narrow 2 and wide 5, plus any
					// adjustment.
					if(pMinLineWidth == 0)
					{
						pMinLineWidth = 1;
					}

					// 黒棒調整
					pMinLineWidth = pMinLineWidth + ( ShiroBarChousei + KuroBarChousei )/pG.DpiX * 2.54f;
				}
			}

			// サンプル品の場合
			if (cm.Seihin == false)
			{
				// Drawn whenever cm.Seihin is false, after both passes and before the saved
				// transform is restored.
				pG.DrawString(
					"SAMPLE"
					,new Font("Times New Roman", 12, FontStyle.Bold)
					,System.Drawing.Brushes.Red,pX,pY+pHeight-cm.PointTo(pG,14));
			}

			// 変形していないMatrix形式の情報を返す
			pG.Transform = m;
		}
		#endregion
	}
	#endregion
}
