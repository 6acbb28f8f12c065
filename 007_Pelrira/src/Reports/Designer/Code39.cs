/*
 * Renders a barcode for a string onto the Graphics given at construction, with the string
 * upper-cased and framed by '*' characters. Draw, DrawDelicate and DrawDirect store the position,
 * size and code in fields and then call pDraw, pDrawDelicate or pDrawDirect. Each routine finds
 * every character's index in vc, reads the dval entry at that index as nine bits, and draws a wide
 * element for a set bit and a narrow one otherwise. pDraw paints into an off-screen bitmap and
 * stretches it to the target box. pDrawDelicate draws directly from a given narrow width, and
 * pDrawDirect measures first and then draws at a whole-number multiple. Each routine saves
 * pG.Transform and puts it back on normal return and before throwing errCode39BadChar, and it
 * draws a red "SAMPLE" when cm.Seihin is false.
 */
using System;
using System.Drawing.Drawing2D;

namespace Pelrira.Reports.Designer
{
	/// <summary>
	/// 概要：一维条码类
	/// </summary>
	internal class Code39:IBarcodeDraw
	{
		/// <summary>
		/// The public draw methods write these geometry fields before the private routine reads
		/// them, so they keep the values from the last call.
		/// </summary>
		private float      pX;                             //描画基点Ｘ座標
		private float      pY;                             //描画基点Ｙ座標
		private float      pWidth;		                   //描画幅
		private float      pHeight;                        //描画高さ
		/// <summary>
		/// Passed to cm.Rotate together with the scaled position and height to build the drawing
		/// transform.
		/// </summary>
		private float      pAngle;                         //バーコードの回転する位置
		private System.Drawing.Graphics        pG = null;                 //画面グラフアスオブジェクト(描画先)
		/// <summary>
		/// Only pDrawDelicate and pDrawDirect read this as the narrow element width. Both add the
		/// bar adjustment to it in place, and pDrawDirect replaces it with a computed multiple, so
		/// DrawDelicate and DrawDirect each set it again before use.
		/// </summary>
		private float      pMinLineWidth = (float)2 ;      //最少の線幅(if 0.5mm then 次の行のようにセットする：Minlinewidth = ir(0.05 / 2.54))
		private string pCode = "";                         //バーコードの数字
		private bool       pTw = true;                     //文字の印字
		private bool       pKintou = false;                //等間隔印字
		/// <summary>
		/// Multiplied into the position and height given to cm.Rotate, and also prepended to the
		/// transform with ScaleTransform.
		/// </summary>
		private float      pScale = (float)1;              //描画倍率　1:100%　0.5:50% ...
		private Common     cm = new Common();              //共通サブルーチン
		private System.Drawing.Font       pFont = new System.Drawing.Font("Arial" ,(float)9); //バーコードの下に表示される英数字の名前&サイズを指定
		private bool       pDispStartStopCode = false;     //スタート・ストップコードの表示するかどうか
		/// <summary>
		/// The two adjustments are only used as a sum: (Shiro + Kuro) / DpiX * 2.54 is added to the
		/// narrow width. For example, a sum of 2 at 96 dpi adds about 0.053.
		/// </summary>
		private int        pKuroBarChousei = (int)0;       //  ↑のプロパティ
		private int        pShiroBarChousei = (int)0;      //  ↑の白いほうのバーの間隙を追加（白の余白で！）0～2を予定
		
		//コンストラクタ
		public Code39(System.Drawing.Graphics g){
			// Every routine draws on this Graphics and changes its Transform, and in some paths
			// its PageUnit, restoring them afterwards.
			pG = g;
		}

		// Textを印字するかどうか　圧着ハガキ作成時はfalse
		public bool TextWrite{
			get{
				// When false, no routine draws the characters below the bars. The bars are drawn
				// the same either way.
				return pTw;
			}
			set{
				pTw = value;
			}
		}
		// Text(バーコードの下の印字)を等間隔に印字するかどうか
		public bool TextKintou{
			get{
				// When true, labels are spread evenly over the barcode width instead of being
				// placed at each character's bar position.
				return pKintou;
			}
			set{
				pKintou = value;
			}
		}

		///<summary>バーコード等の下のフォント名＆サイズのセット</summary>
		public System.Drawing.Font TextFont{
			get{
				// Used for all labels. Its SizeInPoints, passed through cm.PointTo, is also taken
				// off the width available for evenly spaced labels.
				return pFont;
			}
			set{
				pFont = value;
			}
		}

		///<summary>回転</summary>
		public float RotateAngle{
			get{
				return pAngle;
			}
			set{
				pAngle = value;
			}
		}

		///<summary>バーコードを描く拡大表示倍率</summary>
		public float DrawScale{
			get{
				return pScale;
			}
			set{
				pScale = value;
			}
		}

		///<summary>スタートストップコードを印字するかどうか</summary>
		public bool DispStartStopCode{
			get{
				// When false, the two framing '*' characters are encoded and drawn as bars but get
				// no label.
				return pDispStartStopCode;
			}
			set{
				pDispStartStopCode = value;
			}
		}

		///<summary>黒いバーの幅調整</summary>
		public int KuroBarChousei{
			get{
				return pKuroBarChousei;
			}
			set{
				pKuroBarChousei = value;
			}
		}

		///<summary>白いバーの幅調整</summary>
		public int ShiroBarChousei{
			get{
				return pShiroBarChousei;
			}
			set{
				pShiroBarChousei = value;
			}
		}

		//インターフェイス
		///<summary>Code39型バーコード描画</summary>
		public void Draw(string code){
			// Position and height are fixed values passed through cm.CmTo, and the width is the
			// code's character count passed through it, so "ABC" gives CmTo(pG, 3). These are
			// computed before the checks below.
			pX = cm.CmTo(pG,(float)5);
			pY = cm.CmTo(pG,(float)5);
			pCode = code;
			pWidth = cm.CmTo(pG ,pCode == null ? 0 : pCode.Length);
			pHeight = cm.CmTo(pG ,(float)1.5);
			// A null Graphics, a null or empty code, or a non-positive height or width returns
			// without drawing or throwing.
			if(pG == null) return;
			if(pCode == null) return;
			if(pCode == "") return;
			if(pHeight <= 0) return;
			if(pWidth <= 0) return;
			pDraw();
		}

		//インターフェイス
		///<summary>Code39型バーコード描画</summary>
		public void Draw(string code ,float x ,float y ,float width ,float height){
			// Here the caller gives position and size in pG's current units; rotation and scale
			// still come from the properties.
			pX = x;
			pY = y;
			pCode = code;
			pWidth = width;
			pHeight = height;
			if(pG == null) return;
			if(pCode == null) return;
			if(pCode == "") return;
			if(pHeight <= 0) return;
			if(pWidth <= 0) return;
			pDraw();
		}
    
		//インターフェイス
		///<summary>Code39型バーコード描画（細かい調整ﾊﾞｰｼﾞｮﾝ）</summary>
		public void DrawDelicate(string code,float x ,float y ,float minLineWidth ,float height){
			// The caller gives the narrow element width instead of an overall width, so the total
			// width follows from the code length. A non-positive width is rejected like the other
			// checks.
			pX = x;
			pY = y;
			pCode = code;
			pMinLineWidth = minLineWidth;
			pHeight = height;
			if(pG == null) return;
			if(pCode == null) return;
			if(pCode == "") return;
			if(pHeight <= 0) return;
			if(pMinLineWidth <= 0) return;
			pDrawDelicate();
		}

		///<summary>描画処理</summary>
		private void pDraw(){
			// Saved so it can be restored at the end and before the bad-character exception.
			System.Drawing.Drawing2D.Matrix orgMatrix = pG.Transform;                      //現在のグラフィックの座標系を一時退避

			//指定された位置と角度と倍率でバーコードを印刷　(MSDNサプルから)
			System.Drawing.Drawing2D.Matrix mat = cm.Rotate(pAngle ,pX * pScale ,pY * pScale ,pHeight * pScale); //描画オフセット
			// The matrix from cm.Rotate replaces the current transform. ScaleTransform then
			// prepends the scale by default, so coordinates are scaled before that matrix applies.
			pG.Transform = mat;                                           //指定された変換をセットする
			pG.ScaleTransform(pScale ,pScale);                            //拡大率をセットする
			// ToUpper lets lowercase letters through the lookup. Because empty codes are rejected
			// earlier, text always has at least three characters.
			string text = "*" + pCode.ToUpper() + "*";                    //バーコードデータ
			float        TotalBarWidth;                    //バーコードの総計（白黒）
			float        NarrowBarWidth;                   //細い黒線の幅(デフォルトは0.01インチ＝0.254mm)
			float        WideBarWidth;                     //太い黒線の幅(デフォルトは0.025インチ＝0.635mm)
			float[] code;                                  //0以上でセット
			code = new float[2];                           //配列の箱はあらかじめ２つを定義

			// These are bitmap units: 500 pixels high, narrow 10 and wide 25. DrawImage stretches
			// the result to pWidth by pHeight, so they fix only the ratios and the resolution.
			const float MyMaxHeight = (float)500;          //縦の解像度
			const float MyNarrowBarWidth = (float)10;      //細い黒線の幅(デフォルトは0.01インチ＝0.254mm)
			const float MyWideBarWidth = (float)25;        //太い黒線の幅(デフォルトは0.025インチ＝0.635mm)
			
			//変数の設定
			NarrowBarWidth = MyNarrowBarWidth;
			WideBarWidth = MyWideBarWidth;

			//変数の設定
			code[0] = NarrowBarWidth;
			// Indexed by the decoded bit: 0 picks the narrow width and 1 the wide.
			code[1] = WideBarWidth;
			string vc;                                     //半角９列
			// A character's index in vc is also its index in dval, so the two must stay aligned.
			// '*' is in vc, so the framing characters are encoded, and a '*' inside the code is
			// accepted too.
			vc = "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ-. *$/+%";  //前の"0"は値を容易に修正変更するためで、テキストの印刷位置の調整には使用できない
			
			//紙面+文字に使われるバイトの９つ割
			int[] dval;                                    //要素の配列を宣言
			//要素の配列(大文字だけ)
			dval = new int[]{289,97,352,49,304,112,37,292,100,52,265,73,328,25,280,88,13,268,76,28,259,67,322,19,274,82,7,262,70,22,385,193,448,145,400,208,133,388,196,148,168,162,138,42};

			//形式チェック
			TotalBarWidth = (float)0;
			int i;

			// This first pass checks and measures every character before anything is drawn, so an
			// invalid one throws before the bitmap exists. Each character adds its nine element
			// widths plus a 20-unit gap. If k bits are set, that is (9-k)*10 + 25k + 20, so k = 3
			// gives 155.
			for(i = 0;i < text.Length;i++){
				//抽出
				string ch = text.Substring(i ,1);
				int chpos = vc.IndexOf(ch);
                
				//文字ﾁｪｯｸ(不正な文字間はｴﾗｰ)
				if(chpos == -1){
					//バーコードエラー
					pG.Transform = orgMatrix;                         //元の姿勢に戻す
					//ユーザー側で解析できるように、オリジナルではなくｶｽﾀﾑｽﾛｰを発生させる(Javaだとこんな指定が可能です)
					throw	new errCode39BadChar(ch);                 //ここで終了（フローも変わります）
				}else{
					//形式が正しいので、処理続行
					//処理させる
					int bval = 256;                                   //bvalを2桁目に移行しない(仕組み上こうなる、最もシンプルな処理)
        
					int j;       //見やすくするため変数宣言
					int bit;     //見やすくするため変数宣言

					for(j = 0;j < 9;j++){
						bit = 0;                                      //太い黒線か細い黒線の判定
						// bval >> j tests 256 at j = 0 down to 1 at j = 8, so the nine bits are
						// read from the highest and laid out left to right.
						if(((int)dval[chpos]&(bval >> j)) != 0){
							//1の時
							bit = 1;                                  //太い黒線
						}
        
						//バーコードを描く処理はi（外側ループ)で行う
						TotalBarWidth = TotalBarWidth + code[bit];		                //バーコードの合計幅
					}
					//バーコードオフセット
					TotalBarWidth = TotalBarWidth + NarrowBarWidth * 2;
				}
			}

			//文字列描画の開始位置を設定
			System.Drawing.GraphicsUnit    moven;
			// The Bitmap(int, int, Graphics) constructor takes its resolution from pG. PageUnit is
			// switched to Pixel only around creation and then put back, so the caller's unit is
			// unchanged. The width is truncated to whole pixels.
			moven = pG.PageUnit;                                //元の単位を待避
			pG.PageUnit = System.Drawing.GraphicsUnit.Pixel;                   //単位をピクセルに設定
			System.Drawing.Image bitmapBar = new System.Drawing.Bitmap((int)TotalBarWidth ,(int)(int)MyMaxHeight, pG);	//バッファ用ビットマップを作成
			System.Drawing.Graphics gBar = System.Drawing.Graphics.FromImage(bitmapBar);	 //ビットマップの画面オブジェクトを作成
			gBar.PageUnit = System.Drawing.GraphicsUnit.Pixel;				           //ビットマップの単位をピクセルに設定
			pG.PageUnit = moven;                                               //戻した単位を戻す

			//フラグ・オフすることでバーコードスタートストップコードを表示しないように出来る
			int indexStart = 0;                                                //バーコードスタートストップコードを表示しないのならstetoutt
			int indexEnd = text.Length;	                                       //バーコードスタートストップコードを表示しないのならstetoutt

			float[] htmlText;                                                 //文字列描画の開始位置を設定array作成					


			// Hiding start/stop narrows the label range to the data characters and sizes htmlText
			// to exactly that many entries.
			if(!(pDispStartStopCode)){
				//charScriptに表示しないことを通知
				//描画する個所を少なくする
				indexStart = 1;
				indexEnd = (text.Length - 1);
				//文字列描画の開始位置を設定array作成
				htmlText = new float[(text.Length - 2)];
			}else{
				//文字列描画の開始位置を設定array作成
				htmlText = new float[text.Length];
			}

			// The second pass repeats the first pass's sums, so at the end TotalBarWidth again
			// equals the bitmap width; the label scaling below relies on this.
			TotalBarWidth = 0;
			int allHtmlTextPos = 0;

			//バーコードを表示
			for(i = 0;i < text.Length;i++){
				//文字列描画の位置情報(配列にしときます)
				if((pTw && (pKintou == false))){
					//charNot表示となっている文字の為のwarning除去(htmlText(allHtmlTextPos さえ初期化してしまえばよろしいです)
					if( i >= indexStart && (i < indexEnd) ){
						//html位置(i)を文字列位置(realText)へ変換
						//実際はバーコード均等割りを行いませんので、計算はいらないです
						htmlText[allHtmlTextPos++] = TotalBarWidth;                  //文字列位置(realText)に格納
					}
				}
        
				//検索と抽出(パス)
				string ch = text.Substring(i ,1);	          //要素
				int chpos = vc.IndexOf(ch);	                  //集合
				//処理させる
				int bval = 256;	                              //bvalを2桁目に移行しない(仕組み上こうなる、最もシンプルな処理)

				int j;            //見やすくするため変数宣言
				int bit;          //見やすくするため変数宣言
				for(j = 0;j < 9;j++){
					//太い黒線か細い黒線の判定
					bit = 0;
					if(((int)dval[chpos]&(bval >> j)) != 0){
						//１の時
						bit = 1;                                    //太い黒線
					}
					//バーコードを描く処理(for文の使用で1回につき複数の太い線を引く)
					//線幅　最少２以上の偶数
					//判定
					if((j % 2) == 0){
						//白い(偶数番目
						int k2;
						// Only even elements (j = 0, 2, 4, 6, 8) are painted, as one-pixel lines,
						// one per width unit, so a wide element is 25 lines. Odd elements only
						// move x forward, giving five bars and four spaces per character.
						for(k2 = 0;k2 < code[bit];k2++){
							//黒線（内部的なもの・XORで処理しているのでビットマップの段階では黒線になる
							gBar.DrawLine(new System.Drawing.Pen(System.Drawing.Brushes.Black ,(int)1) ,(float)(TotalBarWidth + k2) ,(float)0 ,(float)(TotalBarWidth + k2) ,(float)MyMaxHeight);
						}

					}
					//ビットマップの用でバーコード内部処理

					//バーコードの合計幅加算
					TotalBarWidth = TotalBarWidth + code[bit];
				}
				//バーコードオフセット
				TotalBarWidth = TotalBarWidth + MyNarrowBarWidth * 2;
			}
			//0以上であることが必要・・・・・・(Wideはビットマップの横幅(おそらく上記の設定になる）

			//印刷倍率
			//ビットマップをバーコードのサイズへ引き伸ばして貼り付ける。ということ
			pG.DrawImage(bitmapBar ,pX ,pY ,pWidth ,pHeight);       //ビットマップに描かれたものを呼び出して、描いたり貼り付けたりする
			// The DrawImage above has already stretched the bitmap into pWidth by pHeight, mapping
			// its 500-pixel height to pHeight. The bitmap and its Graphics are released right
			// after.
			gBar.Dispose();
			bitmapBar.Dispose();

			//英数字を表示するか
			if(pTw){
				//等間隔印字か？
				if((pKintou == false)){
					// htmlText * pWidth / TotalBarWidth converts bitmap units to the target. For
					// example, an edge at 155 in a 465-wide bitmap with pWidth 93 lands at pX +
					// 31. The y value works out to pY + pHeight plus CmTo(0.01) * pHeight / 500,
					// just under the bars.
					for(i = indexStart;i < indexEnd;i++){
						//等間隔指定がない場合は↓
						//文字列を指定 
						if(pDispStartStopCode){
							//スタートストップコード表示
							//半角文字列
							pG.DrawString(text.Substring(i ,1),pFont,System.Drawing.Brushes.Black ,pX + htmlText[i] * pWidth / TotalBarWidth ,pY + (MyMaxHeight + cm.CmTo(pG ,(float)0.01))* pHeight / MyMaxHeight);
						}else{
							//開始が1になるので、配列htmlTextを調整しないといけない
							//半角文字列
							pG.DrawString(text.Substring(i ,1) ,pFont ,System.Drawing.Brushes.Black ,pX + htmlText[i - 1] * pWidth / TotalBarWidth ,pY + (MyMaxHeight + cm.CmTo(pG ,(float)0.01))* pHeight / MyMaxHeight);
						}
					}

				}else{
					// The free width is pWidth minus the font size and CmTo(0.1), split over
					// Length-1 gaps. Each character sits at pX + i*offset + CmTo(0.05).
					if(pDispStartStopCode){
						float MyOffset = (float)((float)pWidth - cm.PointTo(pG ,pFont.SizeInPoints) - cm.CmTo(pG ,(float)0.1)) / (float)(text.Length - 1);
						for(i = indexStart;i < indexEnd;i++){
							pG.DrawString(text.Substring(i ,1) ,pFont ,System.Drawing.Brushes.Black ,pX + (float)(i * MyOffset) + cm.CmTo(pG ,(float)0.05) ,pY + (float)(MyMaxHeight + cm.CmTo(pG ,(float)0.01))* pHeight / MyMaxHeight);		//半角文字列
						}
					}else{
						// Only data characters are labelled, so the gaps are Length-3, and i-1
						// puts the first data character at offset zero.
						float MyOffset = (float)(pWidth - cm.PointTo(pG ,pFont.SizeInPoints) - cm.CmTo(pG ,(float)0.1)) / (float)(text.Length - 2 - 1);
						for(i = indexStart;i < indexEnd;i++){
							pG.DrawString(text.Substring(i ,1) ,pFont ,System.Drawing.Brushes.Black ,pX + (float)((i - 1) * MyOffset) + cm.CmTo(pG ,(float)0.05) ,pY + (MyMaxHeight + cm.CmTo(pG ,(float)0.01))* pHeight / MyMaxHeight);		//半角文字列
						}
					}
				}
			}
			
			//ダミーは印字しない
			if(!cm.Seihin){
				//文字列を指定
				//印刷前に倍率を１ / pScaleで割ってサイズを固定する必要がある
				pG.DrawString("SAMPLE" ,new System.Drawing.Font("Times New Roman" ,(float)12 ,System.Drawing.FontStyle.Bold) ,System.Drawing.Brushes.Red ,pX ,pY + pHeight - cm.PointTo(pG ,(float)14));		//半角文字列
			}

			//元の姿勢に戻す
			pG.Transform = orgMatrix;
        
		}

		///<summary>描画処理（細かいﾊﾞｰｼﾞｮﾝ）</summary>
		private void pDrawDelicate(){
			// Same save and transform setup as pDraw, but the bars are drawn straight onto pG with
			// no bitmap.
			System.Drawing.Drawing2D.Matrix orgMatrix = pG.Transform;           //現在のグラフィックの座標系を一時退避

			//指定された位置と角度と倍率でバーコードを印刷　(MSDNサプルから)
			System.Drawing.Drawing2D.Matrix mat = cm.Rotate(pAngle ,pX * pScale ,pY * pScale ,pHeight * pScale); //描画オフセット
			pG.Transform = mat;                                           //指定された変換をセットする
			pG.ScaleTransform(pScale ,pScale);                            //拡大率をセットする
			string text = "*" + pCode.ToUpper() + "*";                    //バーコードデータ

			//目視とﾚｼﾞをあわせるための変数
			pMinLineWidth = pMinLineWidth + (((float)ShiroBarChousei + (float)KuroBarChousei) / (float)pG.DpiX) * (float)2.54; //黒白バーのどちらかを狭める(DPIによって違いがでるのを回避する)

			// The adjustment just above changes pMinLineWidth itself, so the narrow and wide
			// widths below include it.
			float        NarrowBarWidth;                   //細い黒線の幅(デフォルトは0.01インチ＝0.254mm)
			float        WideBarWidth;                     //太い黒線の幅(デフォルトは0.025インチ＝0.635mm)

			//変数の設定
			NarrowBarWidth = pMinLineWidth;
			// The wide element is 2.5 times the narrow one when the width is an even number,
			// otherwise 3 times. So 2 gives 5, 3 gives 9, and an adjusted 2.026 gives about 6.08.
			WideBarWidth = pMinLineWidth * (float)2.5;
			if(pMinLineWidth % 2 != 0){
				WideBarWidth = pMinLineWidth * 3;
			}

			//Array作成(0以上でセット)
			float[] code;                                  //0以上でセット
			code = new float[2];                           //配列の箱はあらかじめ２つを定義
			code[0] = NarrowBarWidth;                      //細い黒線
			code[1] = WideBarWidth;                        //太い黒線

			string vc;                                     //半角９列

			vc = "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ-. *$/+%";          //前の"0"は値を容易に修正変更するためで、テキストの印刷位置の調整には使用できない
			int[] dval;                                                   //紙面+文字に使われるバイトの９つ割

			//要素の配列(大文字だけ)
			dval = new int[]{289,97,352,49,304,112,37,292,100,52,265,73,328,25,280,88,13,268,76,28,259,67,322,19,274,82,7,262,70,22,385,193,448,145,400,208,133,388,196,148,168,162,138,42};

			//文字列描画の開始位置を設定
			int indexStart = 0;                                //バーコードスタートストップコードを表示しないのならstetoutt
			// These bounds only decide which characters get labels; every character of text is
			// still encoded as bars.
			int indexEnd = text.Length;	                       //バーコードスタートストップコードを表示しないのならstetoutt

			if(!(pDispStartStopCode)){
				//charScriptに表示しないことを通知
				//描画する個所を少なくする
				indexStart = 1;
				indexEnd = (text.Length - 1);
			}
			
			//初期値の設定
			float TotalBarWidth = pX;
			// TotalBarWidth begins at pX, so it is an absolute x on pG rather than a width. The
			// even-spacing code below subtracts pX to get the width.
			int i;
			int j;

			//バーコードを表示
			for(i = 0;i < text.Length;i++){
				//文字列描画の位置(直接印字が一番早い・うれしい:)
				if((pTw && (pKintou == false))){
					//charNot表示となっている文字の為のwarning除去(html位置(i)を文字列位置(realText)へ変換
					if(i >= indexStart && (i < indexEnd)){
						//実際はバーコード均等割りを行いませんので、計算はいらないです
						pG.DrawString(text.Substring(i ,1) ,pFont ,System.Drawing.Brushes.Black ,TotalBarWidth ,pY + pHeight + cm.CmTo(pG ,(float)0.01));                  //文字列位置(realText)に格納
					}
				}
        
				//検索と抽出(パス)
				string ch = text.Substring(i ,1);
				// A label is drawn at the current x before its character is checked. If a
				// character is invalid, the earlier characters' bars and labels are already on pG
				// when the exception is thrown.
				int chpos;                                             //桁位置
				chpos = vc.IndexOf(ch);                                //要素

				//文字ﾁｪｯｸ(不正な文字間はｴﾗｰ)
				if(chpos == -1){
					//バーコードエラー
					pG.Transform = orgMatrix;                         //元の姿勢に戻す
					//ユーザー側で解析できるように、オリジナルではなくｶｽﾀﾑｽﾛｰを発生させる(Javaだとこんな指定が可能です)
					throw	new errCode39BadChar(ch);                //ここで終了（フローも変わります）
				}else{
					//形式が正しいので、処理続行
					//処理させる
					int bval = 256;                                   //bvalを2桁目に移行しない(仕組み上こうなる、最もシンプルな処理)

					int bit;//見やすくするため変数宣言

					for(j = 0;j < 9;j++){
						bit = 0;                                      //太い黒線か細い黒線の判定
						if(((int)dval[chpos]&(bval >> j)) != 0){
							//1の時
							bit = 1;                                  //太い黒線
						}
        
						//バーコードを描く処理(forの使用で1回につき複数の太い線を引く)
						//判定
						if((j % 2) == 0){
							//白い(偶数番目
							int k;
							// One line is drawn per width unit while k < width, so a fractional
							// 2.026 draws three lines (k = 0, 1, 2) while x still moves by exactly
							// 2.026.
							for(k = 0;k < code[bit];k++){
								//各太い線の使用例
								pG.DrawLine(new System.Drawing.Pen(System.Drawing.Brushes.Black ,(int)1) ,(float)(TotalBarWidth + k) ,pY ,(float)(TotalBarWidth + k) ,(float)(pY + pHeight));
							}
						}
    
						//バーコードの合計幅加算
						TotalBarWidth = TotalBarWidth + code[bit];
					}
					//バーコードオフセット
					TotalBarWidth = TotalBarWidth + pMinLineWidth * 2;
				}
			}

			//英数字を表示するか
			if(pTw && pKintou){
				//以下indexStart以下のindexEndについて
				//等間隔印字表示か？
				if(pDispStartStopCode){
					// The width used here is the drawn extent TotalBarWidth - pX, which includes
					// the gap after the last character.
					float MyOffset = (float)((float)TotalBarWidth - (float)pX - cm.PointTo(pG ,pFont.SizeInPoints) - cm.CmTo(pG ,(float)0.1)) / (float)(text.Length - 1);
					//このタイプだと文字列は100%越える可能性がある・・・・・・
					for(i = 0;i < text.Length;i++){
						pG.DrawString(text.Substring(i ,1) ,pFont ,System.Drawing.Brushes.Black ,pX + (float)(i * MyOffset) + cm.CmTo(pG ,(float)0.05) ,pY + pHeight + cm.CmTo(pG ,(float)0.01));		//半角文字列
					}
				}else{
					float MyOffset = (float)(TotalBarWidth - pX - cm.PointTo(pG ,pFont.SizeInPoints) - cm.CmTo(pG ,(float)0.1)) / (float)(text.Length - 2 - 1);
					//このタイプだと文字列は100%越える可能性がある・・・・・・
					for(i = 1;i < text.Length - 1;i++){
						// Without start/stop, index 1 is the first data character and is placed at
						// offset zero.
						pG.DrawString(text.Substring(i ,1) ,pFont ,System.Drawing.Brushes.Black ,pX + (float)((i - 1) * MyOffset) + cm.CmTo(pG ,(float)0.05) ,pY + pHeight + cm.CmTo(pG ,(float)0.01));		//半角文字列
					}
				}
			}
			
			//ダミーは印字しない
			if(!cm.Seihin){
				//文字列を指定
				pG.DrawString("SAMPLE" ,new System.Drawing.Font("Times New Roman" ,(float)12 ,System.Drawing.FontStyle.Bold) ,System.Drawing.Brushes.Red ,pX ,pY + pHeight - cm.PointTo(pG ,(float)14));		//半角文字列
			}

			//元の姿勢に戻す
			pG.Transform = orgMatrix;

		}


		///<summary>
		///Janの描画ラベル印刷用
		///</summary>
		public void DrawDirect(string code, float x ,float y ,float width ,float height ){
			//ピクセルで描くためにpageUnitをﾋﾟｸｾﾙにします
			System.Drawing.GraphicsUnit oldUnit = pG.PageUnit;
			// Pixel units make a narrow width of 1 mean one pixel. The finally block restores the
			// caller's unit on every exit, including the early returns and errCode39BadChar.
			pG.PageUnit = System.Drawing.GraphicsUnit.Pixel;
			// The caller's unit is restored when this call returns.
			try{
			pX = x;
			pY = y;
			pCode = code;
			pHeight = height;
			pWidth = width;

			// Only a null or empty code is rejected at this entry point; position, size and pG are
			// used as given.
			pMinLineWidth = 1;
			if(pCode == null) return;
			if(pCode == "") return;
			pDrawDirect();
			}finally{
				pG.PageUnit = oldUnit;
			}
		}

		///<summary>
		///ラベル描画ラベル印刷用
		///</summary>
		private void pDrawDirect(){
			// Same save and transform setup; all coordinates below are pixels because DrawDirect
			// set PageUnit.
			System.Drawing.Drawing2D.Matrix orgMatrix = pG.Transform;           //現在のグラフィックの座標系を一時退避

			//指定された位置と角度と倍率でバーコードを印刷　(MSDNサプルから)
			System.Drawing.Drawing2D.Matrix mat = cm.Rotate(pAngle ,pX * pScale ,pY * pScale ,pHeight * pScale); //描画オフセット
			pG.Transform = mat;                                           //指定された変換をセットする
			pG.ScaleTransform(pScale ,pScale);                            //拡大率をセットする
			string text = "*" + pCode.ToUpper() + "*";                    //バーコードデータ


			//目視とﾚｼﾞをあわせるための変数
			pMinLineWidth = pMinLineWidth + (((float)ShiroBarChousei + (float)KuroBarChousei) / (float)pG.DpiX) * (float)2.54; //黒白バーのどちらかを狭める(DPIによって違いがでるのを回避する)

			float        NarrowBarWidth;                   //細い黒線の幅(デフォルトは0.01インチ＝0.254mm)
			float        WideBarWidth;                     //太い黒線の幅(デフォルトは0.025インチ＝0.635mm)

			//変数の設定
			NarrowBarWidth = pMinLineWidth;
			WideBarWidth = pMinLineWidth * (float)2.5;
			if(pMinLineWidth % 2 != 0){
				WideBarWidth = pMinLineWidth * 3;
			}

			//Array作成(0以上でセット)
			float[] code;                                  //0以上でセット
			code = new float[2];                           //配列の箱はあらかじめ２つを定義
			code[0] = NarrowBarWidth;                      //細い黒線
			code[1] = WideBarWidth;                        //太い黒線

			string vc;                                     //半角９列

			vc = "1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ-. *$/+%";          //前の"0"は値を容易に修正変更するためで、テキストの印刷位置の調整には使用できない
			int[] dval;                                                   //紙面+文字に使われるバイトの９つ割

			//要素の配列(大文字だけ)
			dval = new int[]{289,97,352,49,304,112,37,292,100,52,265,73,328,25,280,88,13,268,76,28,259,67,322,19,274,82,7,262,70,22,385,193,448,145,400,208,133,388,196,148,168,162,138,42};

			//文字列描画の開始位置を設定
			int indexStart = 0;                                //バーコードスタートストップコードを表示しないのならstetoutt
			int indexEnd = text.Length;	                       //バーコードスタートストップコードを表示しないのならstetoutt

			if(!(pDispStartStopCode)){
				//charScriptに表示しないことを通知
				//描画する個所を少なくする
				indexStart = 1;
				indexEnd = (text.Length - 1);
			}

			//文字大きさの調整のﾙｰﾌﾟ(1回目は文字を見えないように表示して文字列の最大値を見る)
			int z;
			int i;
			// Pass z = 0 only measures and checks, because every DrawString and DrawLine is
			// guarded by z > 0, so a bad character throws before anything is drawn. After it a
			// whole-number narrow width is chosen, and pass z = 1 draws with it.
			for(z = 0;z < 2;z++){
				//初期値の設定
				if(z == 0){
					//zは出力フラグ兼カウント
					//文字を印字しないかどうか
					pMinLineWidth = 1;

					pMinLineWidth = pMinLineWidth + (((float)ShiroBarChousei + (float)KuroBarChousei) / (float)pG.DpiX) *(float)2.54; //黒白バーのどちらかを狭める(DPIによって違いがでるのを回避する)
				}

				// The widths are recomputed on each pass from the current pMinLineWidth, so pass 1
				// uses the chosen multiple.
				NarrowBarWidth = pMinLineWidth;
				WideBarWidth = pMinLineWidth * (float)2.5;
				if(pMinLineWidth % 2 != 0){
					WideBarWidth = pMinLineWidth * 3;
				}

				code[0] = NarrowBarWidth;
				code[1] = WideBarWidth;

				// Unlike pDrawDelicate, this restarts at 0 on each pass and drawing adds pX, so at
				// the end of a pass it is a pure width.
				float TotalBarWidth;
				//初期値の設定
				TotalBarWidth = 0;
				//バーコードを表示
				for(i = 0;i < text.Length;i++){
					//文字列描画の位置(直接印字が一番早い・うれしい:)
					if(z > 0 && (pTw && (pKintou == false))){
						//charNot表示となっている文字の為のwarning除去(htmlText(i + 1(素直にiでよい)さえ初期化してしまえばよろしいです)
						if(i >= indexStart && (i < indexEnd)){
							//html位置(i)を文字列位置(realText)へ変換
							//実際はバーコード均等割りを行わないので、計算はいらないです
							pG.DrawString(text.Substring(i ,1) ,pFont ,System.Drawing.Brushes.Black ,pX + TotalBarWidth ,pY + pHeight + cm.CmTo(pG ,(float)0.01));                  //文字列位置(realText)に格納
						}
					}

					//検索と抽出(パス)
					string ch = text.Substring(i ,1);
					// The check runs on both passes, but it can only throw during pass 0, since
					// the text does not change.
					int chpos;                                          //桁位置
					chpos = vc.IndexOf(ch);                             //要素

					//文字ﾁｪｯｸ(不正な文字間はｴﾗｰ)
					if(chpos == -1){
						//バーコードエラー
						pG.Transform = orgMatrix;                             //元の姿勢に戻す
						//ユーザー側で解析できるように、オリジナルではなくｶｽﾀﾑｽﾛｰを発生させる(Javaだとこんな指定が可能です)
      					throw	new errCode39BadChar(ch);                 //ここで終了（フローも変わります）
					}else{
						//形式が正しいので、処理続行
						//処理させる
						int bval = 256;                                   //bvalを2桁目に移行しない(仕組み上こうなる、最もシンプルな処理)

						int bit;//見やすくするため変数宣言

						int j;
						for(j = 0;j < 9;j++){
							bit = 0;                                      //太い黒線か細い黒線の判定
							if(((int)dval[chpos]&(bval >> j)) != 0){
								//1の時
								bit = 1;                                  //太い黒線
							}
        
							//バーコードを描く処理(forの使用で1回につき複数の太い線を引く)
							//判定
							if(z > 0 && (j % 2) == 0){
								//白い(偶数番目
								int k;
								// Same drawing scheme as pDrawDelicate: one-pixel lines for even
								// elements only, offset by pX.
								for(k = 0;k < code[bit];k++){
									//各太い線の使用例
									pG.DrawLine(new System.Drawing.Pen(System.Drawing.Brushes.Black ,(int)1) ,(float)(pX + TotalBarWidth + k) ,(float)(pY) ,(float)(pX + TotalBarWidth + k) ,(float)(pY + pHeight));
								}
							}
    
							//バーコードの合計幅加算
							TotalBarWidth = TotalBarWidth + code[bit];
						}
						//バーコードオフセット
						TotalBarWidth = TotalBarWidth + pMinLineWidth * 2;
					}
				}

				//英数字を表示するか(等間隔表示はかならず指定すること）
				//以下indexStart以下のindexEndについて
				if(z > 0 && pTw && pKintou){
					//等間隔印字表示か？
					if(pDispStartStopCode){
						//文字位置のオフセット算出//このタイプだと文字列は100%越える可能性がある・・・・・・
						float MyOffset = (float)(TotalBarWidth - cm.PointTo(pG ,pFont.SizeInPoints) - cm.CmTo(pG ,(float)0.1)) / (float)(text.Length - 1);
						// Even spacing here uses TotalBarWidth directly because it is already
						// relative to pX.
						for(i = 0;i < text.Length;i++){
							pG.DrawString(text.Substring(i ,1) ,pFont ,System.Drawing.Brushes.Black ,pX + (float)(i * MyOffset) + cm.CmTo(pG ,(float)0.05) ,pY + pHeight + cm.CmTo(pG ,(float)0.01));		//半角文字列
						}
					}else{
						float MyOffset = (float)(TotalBarWidth - cm.PointTo(pG ,pFont.SizeInPoints) - cm.CmTo(pG ,(float)0.1)) / (float)(text.Length - 2 - 1);
						//このタイプだと文字列は100%越える可能性がある・・・・・・
						for(i = 1;i < text.Length - 1;i++){
							pG.DrawString(text.Substring(i ,1) ,pFont ,System.Drawing.Brushes.Black ,pX + (float)((i - 1) * MyOffset) + cm.CmTo(pG ,(float)0.05) ,pY + pHeight + cm.CmTo(pG ,(float)0.01));		//半角文字列
						}
					}
				}

				// Example: with no adjustment, pass 0 uses narrow 1 and wide 3. Four characters
				// with three set bits each measure 4 * 17 = 68. With pWidth 180, (int)(180/68)
				// gives 2, so the width is even and wide becomes 5; each character is then 31 and
				// the bars draw 124 wide.
				if(z == 0){
					//1回目はサイズ比較処理を行う
					pMinLineWidth = (int)(pWidth / TotalBarWidth);
					// Truncation gives 0 when pWidth is smaller than the measured width; 1 keeps
					// the bars at their narrowest.
					if(pMinLineWidth == 0){
						pMinLineWidth = 1;
					}

					// The adjustment is added after truncation, so the width used in pass 1 can be
					// fractional and then takes the 3× wide rule.
					pMinLineWidth = pMinLineWidth + (((float)ShiroBarChousei + (float)KuroBarChousei) / (float)pG.DpiX) * (float)2.54; //黒白バーのどちらかを狭める(DPIによって違いがでるのを回避する)
				}
			}

			//ダミーは印字しない：だからので最後に出します
			if(!cm.Seihin){
				//文字列を指定
				pG.DrawString("SAMPLE" ,new System.Drawing.Font("Times New Roman" ,(float)12 ,System.Drawing.FontStyle.Bold) ,System.Drawing.Brushes.Red ,pX ,pY + pHeight - cm.PointTo(pG ,(float)14));                     //半角文字列
			}

			//元の姿勢に戻す
			pG.Transform = orgMatrix;
        
		}

	}

}
