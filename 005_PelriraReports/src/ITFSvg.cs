using System;
using System.Drawing;
using System.Windows.Forms;

namespace Pelrira.Reports
{
	/// <summary>
	/// Emits an Interleaved 2 of 5 symbol as SVG line and text elements through a PmSvgOutput,
	/// laying out the bars and spaces in screen pixels and placing the human-readable digits below
	/// them.
	/// </summary>
	class ITFSvg : Pelrira.BarCode.IBarCode
	{
		#region メンバ変数

		/// <summary>
		/// Set only by the Graphics constructor; DrawDelicate returns without drawing while it is
		/// null.
		/// </summary>
		private Graphics pG;
		private float pX;
		private float pY;
		private bool pKintou;
		/// <summary>
		/// Starts at 2, is reset to 1 for the measuring pass of pDraw and then replaced by the
		/// width computed from pWidth, so after a Draw call it holds the last computed bar width
		/// rather than a value set by the caller.
		/// </summary>
		private float pMinLineWidth = 2;
		private float pHeight;
		private float pWidth;
		/// <summary>
		/// Holds the digits passed to the most recent Draw or DrawDelicate call; it is assigned
		/// before validation, so a rejected call still replaces it.
		/// </summary>
		private string pCode = "";
		private bool pTw = true;
		private float pAngle;
		private float pScale = 1;
		private bool pDispStartStopCode;
        /// <summary>
        /// Pixel amount added to both black widths in pDraw (x1, x2); the white widths use
        /// pShiroBarChousei instead.
        /// </summary>
        private int pKuroBarChousei;
        private int pShiroBarChousei;
		private Pelrira.BarCode.Common cm = new Pelrira.BarCode.Common();
		/// <summary>
		/// Gives the size, family name, bold, italic, underline and strikeout attributes of every
		/// emitted text element, and its point size also sets textY.
		/// </summary>
		private Font pFont = new Font("Arial", 9);
        

        #endregion			// メンバ変数

        /// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="g">インスタンス</param>
		public ITFSvg(Graphics g)
		{
			this.pG = g;
		}

        private PmSvgOutput pOutput;

        /// <summary>
        /// Every Draw overload writes to pOutput, which only this constructor sets.
        /// </summary>
        public ITFSvg(PmSvgOutput output)
        {
            pOutput = output;
        }

		/// <summary>
		/// テキストを表示する
		/// </summary>
		public bool TextWrite
		{
			get { return this.pTw; }
			set { this.pTw = value; }
		}

		/// <summary>
		/// テキスト間を均等に表示する
		/// </summary>
		public bool TextKintou
		{
			get { return this.pKintou; }
			set { this.pKintou = value; }
		}

		/// <summary>
		/// テキストのフォント情報
		/// </summary>
		public Font TextFont
		{
			get { return this.pFont; }
			set { this.pFont = value; }
		}

		/// <summary>
		/// バーコードを回転させる
		/// </summary>
		public float RotateAngle
		{
			get { return this.pAngle; }
			set { this.pAngle = value; }
		}

		/// <summary>
		/// バーコードの出力を拡大・縮小する
		/// </summary>
		public float DrawScale
		{
			get { return this.pScale; }
			set { this.pScale = value; }
		}

		/// <summary>
		/// バーコードの開始・終了文字を表示するか
		/// </summary>
		/// <remarks>
		/// フォントによってはスペースで表示される場合がある。
		/// </remarks>
		public bool DispStartStopCode
		{
			get { return this.pDispStartStopCode; }
			set { this.pDispStartStopCode = value; }
		}

        /// <summary>
        /// バーの黒寄せ・白寄せを設定出来る。
        /// マイナス値は黒寄せ、プラス値は白寄せ。
        /// </summary>
        public int KuroBarChousei
        {
            get { return this.pKuroBarChousei; }
            set { pKuroBarChousei = value; }
        }

        /// <summary>
        /// バーの黒寄せ・白寄せを設定出来る。
        /// マイナス値は黒寄せ、プラス値は白寄せ。
        /// </summary>
        public int ShiroBarChousei
        {
            get { return this.pShiroBarChousei; }
            set { pShiroBarChousei = value; }
        }



		#region 描画制御

		/// <summary>
		/// シンボルを描く
		/// </summary>
		/// <param name="code">描画値</param>
		public void Draw(string code)
		{
			// Uses a fixed position and height and a width that grows with the code length, all
			// converted by cm.CmTo; an empty or null code gives width 0 and is rejected below.
			this.pX = cm.CmTo(GraphicsUnit.Millimeter, 5);
			this.pY = cm.CmTo(GraphicsUnit.Millimeter, 5);
			this.pCode = code;
			this.pWidth = cm.CmTo(GraphicsUnit.Millimeter, this.pCode == null ? 0 : this.pCode.Length);
			this.pHeight = cm.CmTo(GraphicsUnit.Millimeter, 1.5F);

			// 引数チェック
			if (this.pCode == null)
			{
				return ;
			}
			if (this.pCode == "")
			{
				return;
			}
			if (this.pHeight <= 0)
			{
				return;
			}
			if (this.pWidth <= 0)
			{
				return;
			}

			// Reached only with a non-empty code and positive height and width; pDraw may still
			// throw errITFBadChar.
			this.pDraw(pOutput);
		}

		/// <summary>
		/// シンボルを描く
		/// </summary>
		/// <param name="code">描画値</param>
		/// <param name="x">描画位置 x座標</param>
		/// <param name="y">描画位置 y座標</param>
		/// <param name="width">バーコード幅</param>
		/// <param name="height">バーコード高さ</param>
		public void Draw(string code, float x, float y, float width, float height)
		{
			// Coordinates and size are in millimetres; pDraw converts them to pixels at 96 per
			// inch.
			this.pX = x;
			this.pY = y;
			this.pCode = code;
			this.pWidth = width;
			this.pHeight = height;

			// 引数チェック
			if (this.pCode == null)
			{
				return ;
			}
			if (this.pCode == "")
			{
				return;
			}
			if (this.pHeight <= 0)
			{
				return;
			}
			if (this.pWidth <= 0)
			{
				return;
			}

			// Unlike DrawDelicate, this path does not require a Graphics instance.
			this.pDraw(pOutput);
		}
		/// <summary>
		/// シンボルを直接描く
		/// </summary>
		/// <param name="code">描画値</param>
		/// <param name="x">描画位置 x座標</param>
		/// <param name="y">描画位置 y座標</param>
		/// <param name="width">バーコード幅</param>
		/// <param name="height">バーコード高さ</param>
		public void DrawDirect(string code, float x, float y, float width, float height)
		{
			
		}
		
		/// <param name="code">描画値</param>
		/// <param name="x">描画位置 x座標</param>
		/// <param name="y">描画位置 y座標</param>
		/// <param name="minLineWidth">最小バー幅</param>
		/// <param name="height">バーコード高さ</param>
		public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
		{
			// The fields are assigned before the checks, so an early return still leaves them
			// changed; the Graphics check means only an instance built with the Graphics
			// constructor gets past validation.
			this.pX = x;
			this.pY = y;
			this.pCode = code;
			this.pMinLineWidth = minLineWidth;
			this.pHeight = height;

			// 引数チェック
			if (this.pG == null)
			{
				return ;
			}
			if (this.pCode == null)
			{
				return ;
			}
			if (this.pCode == "")
			{
				return ;
			}
			if (this.pHeight <= 0)
			{
				return ;
			}
			if (this.pMinLineWidth <= 0)
			{
				return ;
			}

			this.pDrawDelicate();
		}

		private void pDrawDelicate()
		{
			
		}

		/// <summary>
		/// ITF用描画
		/// </summary>
		/// <param name="output">出力先</param>
		private void pDraw(PmSvgOutput output)
		{
			// work is the string actually encoded; pCode stays as given.
			string work = this.pCode;

			int i = 0;

			// 引数チェック
			try
			{
				// Used only as a validity check: text that is not an integer, including values
				// beyond the Int64 range, is reported as errITFBadChar.
				Int64.Parse(this.pCode);
			}
			catch
			{
				throw new Pelrira.BarCode.errITFBadChar();
			}

			// Digits are encoded in pairs, so an odd count gets a leading zero; "123" becomes
			// "0123" and the text also shows that zero.
			if (work.Length % 2 != 0) work = "0" + work;

			// バー幅（白色・黒色）
			float x1 = pMinLineWidth + this.KuroBarChousei;
			float x2 = pMinLineWidth * 2.5f + this.KuroBarChousei;

			float x3 = pMinLineWidth + this.ShiroBarChousei;
			float x4 = pMinLineWidth * 2.5f + this.ShiroBarChousei;

			// 値が奇数の時は、白/黒の差を調整
			if (pMinLineWidth % 2 != 0)
			{
				x2 = pMinLineWidth * 3 + this.KuroBarChousei;
				x4 = pMinLineWidth * 3 + this.ShiroBarChousei;
			}

			// Index 0 and 1 are the narrow and wide black widths, 2 and 3 the narrow and wide
			// white widths; each element is later picked with these four indexes.
			float[] X = {x1, x2, x3, x4};


			//描画センターX    // 最初に描画する1本目のバー位置（左下）
			float centerX = pX;

			// テキスト用変数
			string ITFNum = "0123456789";
			// Five-bit pattern per digit, indexed by the digit's position in ITFNum; bits are read
			// from 0x10 downward.
			int[] ITFCode = { 0x06, 0x11, 0x09, 0x18, 0x05, 0x14, 0x0c, 0x03, 0x12, 0x0a };

			// Font size converted from points to millimetres, minus a size-dependent amount; for a
			// 9 pt font the baseline is pY + pHeight + 0.04 + 3.175 - 0.576, about 2.64 mm below
			// the bars' bottom.
			float textY = pY + pHeight + 0.04f + (this.pFont.Size / 72 * 25.4F) - (this.pFont.Size * 0.032f * 2);
			
			// 1回目で全体幅を計測し、2回目で描画する
			for (int a = 0; a < 2; a ++)
			{
				// 計測時は最小バー幅を1とする
				if (a == 0)
				{
					// The first pass only sums widths in centerX without writing anything, so a
					// unit bar width lets the total be scaled to the requested width afterwards.
					pMinLineWidth = 1;
				}

				// バー幅（白色・黒色）
				x1 = pMinLineWidth + KuroBarChousei;
				// Recomputed each pass because pMinLineWidth changes between the passes.
				x2 = pMinLineWidth * 2.5f + KuroBarChousei;
				x3 = pMinLineWidth + ShiroBarChousei;
				x4 = pMinLineWidth * 2.5f + ShiroBarChousei;

				// 値が奇数の時は、白/黒の差を調整
				if (pMinLineWidth % 2 != 0)
				{
					// With an odd width the wide element becomes three times the narrow one
					// instead of 2.5 times; at width 1 that gives 1 and 3 pixels, at width 4 it
					// gives 4 and 10.
					x2 = pMinLineWidth * 3 + KuroBarChousei;
					x4 = pMinLineWidth * 3 + ShiroBarChousei;
				}

				X[0] = x1; X[1] = x2; X[2] = x3; X[3] = x4;

				// 描画位置の初期化
				centerX = 0;

				// スタートコード
				for (int i_ = 0; i_ < 4; i_++)
				{
					// Start pattern: four narrow elements alternating bar (even index) and space
					// (odd index).
					int width_ = 0;
					int width_2 = 2;
					if (a > 0 && i_ % 2 == 0)
					{
						// A bar is drawn as one 1px vertical line per pixel of its width, each
						// offset by l; since the bound is a float, a width of 2.5 yields three
						// lines.
						for (int l = 0; l < X[width_]; l++)
						{
							output.WriteStartElement(PmSvgNode.Line);
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.StartX, (pX / 25.4 * 96 + centerX + l).ToString() + "px");
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.StartY, pY.ToString() + "mm");
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.EndX, (pX / 25.4 * 96 + centerX + l).ToString() + "px");
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.EndY, (pY + pHeight).ToString() + "mm");
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Color, "black");
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.LineWidth, "1px");
							output.WriteEndElement(null);
						}
					}
					// centerX advances on both passes, so the measuring pass accumulates the same
					// total the drawing pass lays out.
					if (i_ % 2 == 0) centerX += X[width_];
					else centerX += X[width_2];
				}
		
				// 2文字ずつ描画
				float lastCenterPos = 0;
				// Each iteration encodes the digit pair at i and i+1, which is why work must have
				// even length.
				for (i = 0; i < work.Length; i = i + 2)
				{
					// 文字描画
					if (a > 0 && pTw == true && pKintou == false)
					{
						// The second digit of the previous pair is written here, centred between
						// that pair's start (lastCenterPos) and the current position, so each
						// pair's digits sit at its left edge and middle.
						if (i > 0)
						{
							output.WriteStartElement(PmSvgNode.Text);
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Y, textY.ToString() + "mm");
							// lastCenterPos and centerX are relative pixels, so pX is converted
							// from mm to px and added.
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.X, ((lastCenterPos + pX / 25.4 * 96) + ((centerX - lastCenterPos) / 2)).ToString() + "px");
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.FontSize, pFont.Size.ToString() + "pt");
							// Bold text gets Color and Bold attributes, other text gets
							// PaintColor; the same branching repeats for every text element below.
							if (pFont.Bold)
							{
								output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Color, "black");
								output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Bold, "70");
							}
							else
							{
								output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.PaintColor, "black");
							}
							if (pFont.Italic)
							{
								output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Italic, "italic");
							}
							if (pFont.Strikeout)
							{
								if (pFont.Underline)
								{
									output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Strikeout, "line-through underLine");
								}
								else
								{
									output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Strikeout, "line-through");
								}
							}
							else if (pFont.Underline)
							{
								output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Underline, "underLine");
							}
							output.Write(">");
							output.Write(work.Substring(i - 1, 1));
							output.WriteEndElement(PmSvgNode.Text);
						}
						// The first digit of the current pair is left-aligned at the pair's
						// starting x.
						output.WriteStartElement(PmSvgNode.Text);
						output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Y, textY.ToString() + "mm");
						output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.X, (pX / 25.4 * 96 + centerX).ToString() + "px");
						output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
						output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.FontSize, pFont.Size.ToString() + "pt");
						if (pFont.Bold)
						{
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Color, "black");
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Bold, "70");
						}
						else
						{
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.PaintColor, "black");
						}
						if (pFont.Italic)
						{
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Italic, "italic");
						}
						if (pFont.Strikeout)
						{
							if (pFont.Underline)
							{
								output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Strikeout, "line-through underLine");
							}
							else
							{
								output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Strikeout, "line-through");
							}
						}
						else if (pFont.Underline)
						{
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Underline, "underLine");
						}
						output.Write(">");
						output.Write(work.Substring(i, 1));
						output.WriteEndElement(PmSvgNode.Text);
						// Remembered so the next iteration, or the closing block after the loop,
						// can centre the pair's second digit.
						lastCenterPos = centerX;
					}
					 
					string code1 = work.Substring(i, 1);
					string code2 = work.Substring(i + 1, 1);

					// IndexOf maps each character to the row of ITFCode used below.
					int num1 = ITFNum.IndexOf(code1);
					int num2 = ITFNum.IndexOf(code2);

					// 2桁を交互に組み合わせた10ビットを作成
					int num1_ = 0x10;
					// Starting at 1 and shifting ten times leaves that marker at bit 10, which the
					// 0x3ff mask removes, keeping just the ten interleaved bits.
					int code = 0x01;
					// Each step appends one bit of the first digit and then one of the second, so
					// even bit positions come from the first digit and odd ones from the second.
					for (int k = 0; k < 5; k++)
					{
						// １桁目
						int code_ = 0;
						if ((ITFCode[num1] & (num1_ >> k)) != 0) {
				
							code_ = 1;
						}
						code <<= 1;
						code += code_;

						// ２桁目
						code_ = 0;
						if ((ITFCode[num2] & (num1_ >> k)) != 0)
						{
							code_ = 1;
						}

						code <<= 1;
						code += code_;
					}
					code &= 0x3ff;
				
					// バー・スペース描画
					num1_ = 0x200;
					// Bits are read from 0x200 down: even k are bars of the first digit, odd k are
					// spaces of the second; a set bit picks the wide width (index 1 or 3).
					for (int k = 0; k < 10; k++)
					{
						int width_ = 0;
						int width_2 = 2;
						if ((code & (num1_ >> k)) != 0)
						{
							width_ = 1;
							width_2 = 3;
						}

						if (a > 0 && k % 2 == 0)
						{
							for (int l = 0; l < X[width_]; l++)
							{
								output.WriteStartElement(PmSvgNode.Line);
								output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.StartX, (pX / 25.4 * 96 + centerX + l).ToString() + "px");
								output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.StartY, pY.ToString() + "mm");
								output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.EndX, (pX / 25.4 * 96 + centerX + l).ToString() + "px");
								output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.EndY, (pY + pHeight).ToString() + "mm");
								output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Color, "black");
								output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.LineWidth, "1px");
								output.WriteEndElement(null);
							}
						}

						// Even k advance by a black width, odd k by a white width, matching the
						// bar/space alternation.
						if (k % 2 == 0) centerX += X[width_];
						else centerX += X[width_2];

					}
				}

				// 最後の文字を描画
				if (a > 0 && pTw == true && pKintou == false)
				{
					// Writes the last digit, centred in the final pair, after the pair loop
					// because no later iteration would emit it.
					output.WriteStartElement(PmSvgNode.Text);
					output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Y, textY.ToString() + "mm");
					output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.X, ((lastCenterPos + pX / 25.4 * 96) + ((centerX - lastCenterPos) / 2)).ToString() + "px");
					output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
					output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.FontSize, pFont.Size.ToString() + "pt");
					if (pFont.Bold)
					{
						output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Color, "black");
						output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Bold, "70");
					}
					else
					{
						output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.PaintColor, "black");
					}
					if (pFont.Italic)
					{
						output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Italic, "italic");
					}
					if (pFont.Strikeout)
					{
						if (pFont.Underline)
						{
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Strikeout, "line-through underLine");
						}
						else
						{
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Strikeout, "line-through");
						}
					}
					else if (pFont.Underline)
					{
						output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Underline, "underLine");
					}
					output.Write(">");
					output.Write(work.Substring(work.Length - 1, 1));
					output.WriteEndElement(PmSvgNode.Text);
				}

				// ストップコード
				for (int k = 0; k < 3; k++)
				{
					// Stop pattern: wide bar, narrow space, narrow bar.
					int width_ = 0;
					int width_2 = 2;
					if (k == 0)
					{
						width_ = 1;
						width_2 = 3;
					}
					if (a > 0 && k % 2 == 0)
					{
						for (int l = 0; l < X[width_]; l++)
						{
							output.WriteStartElement(PmSvgNode.Line);
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.StartX, (pX / 25.4 * 96 + centerX + l).ToString() + "px");
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.StartY, pY.ToString() + "mm");
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.EndX, (pX / 25.4 * 96 + centerX + l).ToString() + "px");
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.EndY, (pY + pHeight).ToString() + "mm");
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Color, "black");
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.LineWidth, "1px");
							output.WriteEndElement(null);
						}
					}
					if (k % 2 == 0) centerX += X[width_];
					else centerX += X[width_2];
				}
				// Even-spacing mode skips per-pair placement and spreads all digits over the
				// measured width.
				if (a > 0 && pTw == true && pKintou == true) // テキスト均等表示
				{
					// Spacing divides the total width, less the font size in pixels and a fixed
					// 3.78px, by the gaps between digits; work always has at least two digits, so
					// the divisor is never zero.
					Single dtlX = (Single)((centerX - pFont.SizeInPoints / 72 * 96 - 3.78F) / (work.Length - 1));

					for (int k = 0; k < work.Length; k++)
					{
						// 文字描画
						output.WriteStartElement(PmSvgNode.Text);
						output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Y, textY.ToString() + "mm");
						// The fixed 1.89px offset is half the 3.78px removed above, so the margin
						// is split evenly on both sides.
						output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.X, (pX / 25.4 * 96 + (k * dtlX) + 1.89F)+"px");
						output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
						output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.FontSize, pFont.Size.ToString() + "pt");
						if (pFont.Bold)
						{
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Color, "black");
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Bold, "70");
						}
						else
						{
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.PaintColor, "black");
						}
						if (pFont.Italic)
						{
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Italic, "italic");
						}
						if (pFont.Strikeout)
						{
							if (pFont.Underline)
							{
								output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Strikeout, "line-through underLine");
							}
							else
							{
								output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Strikeout, "line-through");
							}
						}
						else if (pFont.Underline)
						{
							output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Underline, "underLine");
						}
						output.Write(">");
						output.Write(work.Substring(k, 1));
						output.WriteEndElement(PmSvgNode.Text);
					}
				}
				// Ratio of the requested width in pixels to the unit-width total, truncated; with
				// pWidth 50 mm (about 189px) and a measured total of 40px the bar width is 4, so
				// the drawn symbol can be narrower than requested.
				if (a == 0)
				{
					// 計測した全体幅からバー幅を求める
					int width_ = (int)((pWidth / 25.4 * 96d) / centerX);		// 描画幅を1にした場合の全体幅に対してバー幅を求める
					pMinLineWidth = width_;
					// A requested width smaller than the unit-width total truncates to 0, so the
					// minimum of 1 applies and the symbol comes out wider than requested.
					if (pMinLineWidth == 0)
					{
						pMinLineWidth = 1;
					}
				}
			}
		}
		#endregion			// 描画制御

		#region バーコードアドイン使用不可

		/// <summary>
		/// Required by IBarCode; no method here reads it.
		/// </summary>
		public float ImgDpi
		{
			get;
			set;
		}

		public System.Drawing.GraphicsUnit ImgDrawUnit
		{
			get;
			set;
		}

		public void Draw(string code, float x, float y, float width, float height, string imageFilePath)
		{

		}

		public void DrawDelicate(string code, float x, float y, float minLineWidth, float height, string imageFilePath)
		{
		
		}


		public void DrawDirect(string code, float x, float y, float width, float height, string imageFilePath)
		{
			
		}

		#endregion
	}
}
