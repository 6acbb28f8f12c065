/*
 * Draws a numeric string as a bar pattern on a caller-supplied Graphics, with optional digits
 * printed underneath. Each pair of digits becomes ten bar and gap elements: the five low bits of
 * their Tou entries alternate, with the first digit's bits on the bars. A four-element start block
 * and a three-element end block frame the pairs. Callers set the option properties, then call a
 * public Draw method; it stores position, size and code in the shared fields and hands off to one
 * private renderer. pDraw paints into a stretched bitmap, pDrawDelicate draws directly at a given
 * narrow width, and pDrawDirect measures first and then fits.
 */
using Microsoft.VisualBasic;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace Pelrira.Reports.Designer
{
	/// <summary>
	/// Each draw call overwrites the position, size and code fields before rendering, so the
	/// renderers read only what that call just stored.
	/// </summary>
	class ITF : IBarcodeDraw
	{
		private float pHeight;
		private float pWidth;
		private float pAngle;
		private Graphics pG = null;
		/// <summary>
		/// Narrow element width for pDrawDelicate and pDrawDirect. Those paths add the Kuro/Shiro
		/// adjustment to it in place, and DrawDelicate and DrawDirect reset it on each call.
		/// </summary>
		private float pMinLineWidth = 2f;
		private string pCode = "";
		private float pX = 0f;
		private float pY = 0f;
		private bool pTw = true;
		private bool pKintou = false;
		private float pScale = 1f;
		/// <summary>
		/// Supplies the unit conversions, the rotation matrix and the Seihin flag used by every
		/// renderer.
		/// </summary>
		private Common cm = new Common();

		private Font pFont = new Font("Arial", 9F);

        /// <summary>
        /// バーコード線を黒く太くするために加える値
        /// </summary>
		private int pKuroBarChousei = 0;
        /// <summary>
        /// バーコード線を黒く太くするために引く値
        /// </summary>
		private int pShiroBarChousei = 0;
		/// <summary>
		/// A null Graphics makes Draw(code, x, y, width, height) and DrawDelicate return without
		/// drawing.
		/// </summary>
		public ITF(Graphics g)
		{
			pG = g;
		}

		public bool TextWrite
		{
			get
			{
				return pTw;
			}
			set
			{
				pTw = value;
			}
		}
		/// <summary>
		/// テキスト表示方式
		/// True:均等
		/// </summary>
		public bool TextKintou
		{
			get
			{
				return pKintou;
			}
			set
			{
				pKintou = value;
			}
		}
		public Font TextFont
		{
			get
			{
				return pFont;
			}
			set
			{
				pFont = value;
			}
		}
		/// <summary>
		/// Passed to cm.Rotate together with the scaled origin and height.
		/// </summary>
		public float RotateAngle
		{
			get { return pAngle; }
			set { pAngle = value; }
		}
		/// <summary>
		/// Applied through ScaleTransform after the rotation, so every coordinate and width drawn
		/// is multiplied by it.
		/// </summary>
		public float DrawScale
		{
			get { return pScale; }
			set { pScale = value; }
		}
		/// <summary>
		/// Read only by pDrawDelicate and pDrawDirect, where it is summed with ShiroBarChousei;
		/// pDraw ignores both.
		/// </summary>
		public int KuroBarChousei
		{
			get { return pKuroBarChousei; }
			set { pKuroBarChousei = value; }
		}

		public int ShiroBarChousei
		{
			get { return pShiroBarChousei; }
			set { pShiroBarChousei = value; }
		}

		/// <summary>
		/// Fixed placement: origin and height come from cm.CmTo of 5 and 1.5, and width from
		/// cm.CmTo of the character count. A 6-digit code therefore gets CmTo(6), and the padding
		/// zero added later for odd lengths is not counted.
		/// </summary>
		public void Draw(string code)
		{
			pX = cm.CmTo(pG, 5f);
			pY = cm.CmTo(pG, 5f);

			pCode = code;
			pWidth = cm.CmTo(pG, pCode == null ? 0 : pCode.Length);
			pHeight = cm.CmTo(pG, 1.5f);

			// These cases return without touching the Graphics; a non-numeric code is only caught
			// later, in the renderer.
			if (pG == null)
				return;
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

		public void Draw(string code, float x, float y, float width, float height)
		{
			pX = x;
			pY = y;
			pCode = code;
			pWidth = width;
			pHeight = height;



			if (pG == null)
				return;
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

		/// <summary>
		/// Takes the narrow element width instead of a total width, so the bars grow to whatever
		/// length the digits need and pWidth is left as it was.
		/// </summary>
		public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
		{
			pX = x;
			pY = y;
			pCode = code;
			pMinLineWidth = minLineWidth;
			pHeight = height;

			if (pG == null)
				return;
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

		private void pDraw()
		{
			// Saved so every exit, including the errITFBadChar throw, can put the caller's
			// transform back.
			Matrix m = pG.Transform;
			Matrix m2 = cm.Rotate(pAngle, pX * pScale, pY * pScale, pHeight * pScale);
			pG.Transform = m2;
			// The scale applies on top of the rotation matrix, which is why Rotate receives the
			// origin and height already multiplied by pScale.
			pG.ScaleTransform(pScale, pScale);


			string code = pCode;
			long lg;
			try
			{
				// Used only as a check: anything long.Parse rejects, including values past long's
				// range such as any 20-digit code, ends in errITFBadChar.
				lg = long.Parse(pCode);
			}
			catch (Exception ex)
			{
				pG.Transform = m;
				var argerrITFBadChar = new errITFBadChar();
				throw argerrITFBadChar;
			}

			// Digits are consumed in pairs, so "123" becomes "0123".
			if (code.Length % 2 != 0)
			{
				code = "0" + code;
			}

			string ben = "0123456789";
			// Each entry's five low bits, read from high to low, choose narrow (0) or wide (1) for
			// one digit's elements.
			int[] Tou = new[] { 6, 17, 9, 24, 5, 20, 12, 3, 18, 10 };

			// Bitmap height in pixels; it is also the divisor that maps bitmap rows onto pHeight
			// when placing text.
			float pageW = 500f;
			float startM = 10f;
			float stopM = 25f;
			// Index 0 is the narrow width 10 and index 1 the wide width 25, whatever the
			// start/stop names suggest.
			float[] baseM = new[] { startM, stopM };

			float pagePosX = 0f;
			// The first pass only measures; the start block of four narrow elements adds 40.
			for (int cnt = 0; cnt <= 3; cnt++)
			{
				int baseM2 = 0;
				pagePosX += baseM[baseM2];

			}

			// A pair whose two Tou entries have k set bits in total adds (10 − k) × 10 + k × 25
			// pixels.
			for (int cnt = 0; cnt <= code.Length - 1; cnt += 2)
			{
				string codeC = code.Substring(cnt, 1);
				string codeS = code.Substring(cnt + 1, 1);

				int codeC2 = ben.IndexOf(codeC);
				int codeS2 = ben.IndexOf(codeS);
				int toutou = 0b10000;
				int toujyou = 0;

				for (int cnt2 = 0; cnt2 <= 4; cnt2++)
				{
					int asu = 0;
					if ((Tou[codeC2] & (toutou >> cnt2)) != 0)
						asu = 1;

					toujyou <<= 1;
					toujyou += asu;

					asu = 0;
					if ((Tou[codeS2] & (toutou >> cnt2)) != 0)
						asu = 1;

					toujyou <<= 1;
					toujyou += asu;
				}

				toujyou &= 0b1111111111;
				// toujyou now holds ten element choices, read from bit 9 down; even positions are
				// bars and odd positions are gaps.
				toutou = 0b1000000000;

				for (int cnt2 = 0; cnt2 <= 9; cnt2++)
				{
					int asu = 0;
					if ((toujyou & (toutou >> cnt2)) != 0)
						asu = 1;

					pagePosX += baseM[asu];
				}

			}

			// The end block is wide, narrow, narrow and adds 45, so one pair with k = 4 gives 40 +
			// 160 + 45 = 245 pixels in total.
			for (int cnt = 0; cnt <= 2; cnt++)
			{
				int baseM2 = 0;
				if (cnt == 0)
					baseM2 = 1;

				pagePosX += baseM[baseM2];

			}

			var gu = pG.PageUnit;
			pG.PageUnit = GraphicsUnit.Pixel;

			// One bitmap column per measured pixel; pG's unit is switched to Pixel only around
			// this creation.
			var img = new Bitmap(Convert.ToInt32(pagePosX), Convert.ToInt32(pageW), pG);
			var ig = Graphics.FromImage(img);
			ig.PageUnit = GraphicsUnit.Pixel;

			pG.PageUnit = gu;

			pagePosX = 0;
			// The second pass repeats the same walk but paints: bars are runs of 1-pixel vertical
			// lines, and gaps only advance pagePosX.
			for (int cnt = 0; cnt <= 3; cnt++)
			{
				int baseM2 = 0;

				if (cnt % 2 == 0)
				{
					for (int cnt2 = 0; cnt2 <= baseM[baseM2] - 1; cnt2++)
					{
						ig.DrawLine(new Pen(Brushes.Black, 1), pagePosX + cnt2, 0, pagePosX + cnt2, pageW);
					}
				}
				pagePosX += baseM[baseM2];

			}

			float[] txtPosX = new float[code.Length];
			int cnt3 = 0;
			float txtBPosX = 0f;

			for (int cnt = 0; cnt <= code.Length - 1; cnt += 2)
			{
				// Per pair this records the previous pair's midpoint and the current pair's start,
				// and the final midpoint is added after the loop, so a code of length L fills
				// exactly L slots.
				if (pTw == true & pKintou == false)
				{
					if (cnt > 0)
					{
						txtPosX[cnt3++] = txtBPosX + (pagePosX - txtBPosX) / 2f;
					}
					txtPosX[cnt3++] = pagePosX;
					txtBPosX = pagePosX;
				}

				string codeC = code.Substring(cnt, 1);
				string codeS = code.Substring(cnt + 1, 1);

				int codeC2 = ben.IndexOf(codeC);
				int codeS2 = ben.IndexOf(codeS);
				int toutou = 0b10000;
				int toujyou = 0;

				for (int cnt2 = 0; cnt2 <= 4; cnt2++)
				{
					int asu = 0;
					if ((Tou[codeC2] & (toutou >> cnt2)) != 0)
						asu = 1;

					toujyou <<= 1;
					toujyou += asu;

					asu = 0;
					if ((Tou[codeS2] & (toutou >> cnt2)) != 0)
						asu = 1;

					toujyou <<= 1;
					toujyou += asu;
				}

				toujyou &= 0b1111111111;
				toutou = 0b1000000000;

				for (int cnt2 = 0; cnt2 <= 9; cnt2++)
				{
					int asu = 0;
					if ((toujyou & (toutou >> cnt2)) != 0)
						asu = 1;

					if (cnt2 % 2 == 0)
					{
						for (int cnt4 = 0; cnt4 <= baseM[asu] - 1; cnt4++)
						{
							ig.DrawLine(new Pen(Brushes.Black, 1), pagePosX + cnt4, 0, pagePosX + cnt4, pageW);
						}
					}
					pagePosX += baseM[asu];

				}

			}

			if (pTw == true & pKintou == false)
			{
				txtPosX[cnt3++] = txtBPosX + (pagePosX - txtBPosX) / 2f;
			}

			for (int cnt = 0; cnt <= 2; cnt++)
			{
				int baseM2 = 0;

				if (cnt == 0)
					baseM2 = 1;

				if (cnt % 2 == 0)
				{
					for (int cnt2 = 0; cnt2 <= baseM[baseM2] - 1; cnt2++)
					{
						ig.DrawLine(new Pen(Brushes.Black, 1), pagePosX + cnt2, 0, pagePosX + cnt2, pageW);
					}
				}
				pagePosX += baseM[baseM2];

			}

			// Stretching into pWidth × pHeight keeps narrow and wide at their 10:25 ratio whatever
			// the box size.
			pG.DrawImage(img, pX, pY, pWidth, pHeight);
			ig.Dispose();
			img.Dispose();

			if (pTw)
			{
				if (!pKintou)
				{
					for (int cnt = 0; cnt <= code.Length - 1; cnt++)
					{
						// Bitmap x is mapped by pWidth / pagePosX; y works out to pY + pHeight
						// plus a scaled CmTo(.01), just below the bars.
						pG.DrawString(code.Substring(cnt, 1), pFont, Brushes.Black, pX + txtPosX[cnt] * pWidth / pagePosX, pY + (pageW + cm.CmTo(pG, .01F)) * pHeight / pageW);
					}
				}
				else
				{
					// The box width, minus the font size and a CmTo(0.1) margin, is split into L −
					// 1 steps; padding makes L at least 2.
					float txtwP = (pWidth - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1F)) / (code.Length - 1);
					for (int cnt = 0; cnt <= code.Length - 1; cnt++)
					{
						pG.DrawString(code.Substring(cnt, 1), pFont, Brushes.Black, pX + cnt * txtwP + cm.CmTo(pG, 0.05F), pY + (pageW + cm.CmTo(pG, .01F)) * pHeight / pageW);
					}
				}
			}

			// When cm.Seihin is false, a red SAMPLE label is drawn near the lower-left corner.
			if (!cm.Seihin)
			{
				pG.DrawString("SAMPLE", new Font("Times New Roman", 12, FontStyle.Bold), Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14F));
			}

			pG.Transform = m;


		}

		private void pDrawDelicate()
		{
			Matrix m = pG.Transform;
			Matrix m2 = cm.Rotate(pAngle, pX * pScale, pY * pScale, pHeight * pScale);
			pG.Transform = m2;
			pG.ScaleTransform(pScale, pScale);


			string code = pCode;
			long lg;
			try
			{
				lg = long.Parse(pCode);
			}
			catch (Exception ex)
			{
				pG.Transform = m;
				var argerrITFBadChar = new errITFBadChar();
				throw argerrITFBadChar;
			}

			if (code.Length % 2 != 0)
			{
				code = "0" + code;
			}

			// The adjustment sum is divided by DpiX and multiplied by 2.54; for example, width 2
			// with a sum of 1 at 96 dpi becomes about 2.026.
			pMinLineWidth += (ShiroBarChousei + KuroBarChousei) / pG.DpiX * 2.54f;
			float MLWn = pMinLineWidth;
			float MLWs = pMinLineWidth * 2.5f;
			// Wide is 2.5 × narrow only for an even whole number, otherwise 3 ×: 2 gives 5, 3
			// gives 9, and 2.026 gives about 6.08.
			if (pMinLineWidth % 2 != 0)
				MLWs = pMinLineWidth * 3f;

			float[] baseM = new[] { MLWn, MLWs };
			float height = pHeight;
			// Unlike pDraw, positions are absolute in pG's units starting at pX.
			float pagePosX = pX;
			float pagePosY = pY;

			string ben = "0123456789";
			int[] Tou = new[] { 6, 17, 9, 24, 5, 20, 12, 3, 18, 10 };

			for (int cnt = 0; cnt <= 3; cnt++)
			{
				int baseM2 = 0;

				if (cnt % 2 == 0)
				{
					// A width w ≥ 1 is drawn as floor(w) one-unit lines but advances by w, so 2.5
					// draws two lines and moves 2.5.
					for (int cnt2 = 0; cnt2 <= baseM[baseM2] - 1; cnt2++)
					{
						pG.DrawLine(new Pen(Brushes.Black, 1), pagePosX + cnt2, pagePosY, pagePosX + cnt2, pagePosY + height);
					}
				}
				pagePosX += baseM[baseM2];

			}

			float txtBPosX = 0f;

			for (int cnt = 0; cnt <= code.Length - 1; cnt += 2)
			{
				if (pTw == true & pKintou == false)
				{
					if (cnt > 0)
					{
						// Text is drawn during the walk: the previous pair's second digit is
						// centred on that pair, then this pair's first digit goes at its left
						// edge.
						pG.DrawString(code.Substring(cnt - 1, 1), pFont, Brushes.Black, txtBPosX + (pagePosX - txtBPosX) / 2f, pY + height + cm.CmTo(pG, .01F));
					}
					pG.DrawString(code.Substring(cnt, 1), pFont, Brushes.Black, pagePosX, pY + height + cm.CmTo(pG, .01F));
					txtBPosX = pagePosX;
				}

				string codeC = code.Substring(cnt, 1);
				string codeS = code.Substring(cnt + 1, 1);

				int codeC2 = ben.IndexOf(codeC);
				int codeS2 = ben.IndexOf(codeS);
				int toutou = 0b10000;
				int toujyou = 0;

				for (int cnt2 = 0; cnt2 <= 4; cnt2++)
				{
					int asu = 0;
					if ((Tou[codeC2] & (toutou >> cnt2)) != 0)
						asu = 1;

					toujyou <<= 1;
					toujyou += asu;

					asu = 0;
					if ((Tou[codeS2] & (toutou >> cnt2)) != 0)
						asu = 1;

					toujyou <<= 1;
					toujyou += asu;
				}

				toujyou &= 0b1111111111;
				toutou = 0b1000000000;

				for (int cnt2 = 0; cnt2 <= 9; cnt2++)
				{
					int asu = 0;
					if ((toujyou & (toutou >> cnt2)) != 0)
						asu = 1;

					if (cnt2 % 2 == 0)
					{
						for (int cnt4 = 0; cnt4 <= baseM[asu] - 1; cnt4++)
						{
							pG.DrawLine(new Pen(Brushes.Black, 1), pagePosX + cnt4, pagePosY, pagePosX + cnt4, pagePosY + height);
						}
					}
					pagePosX += baseM[asu];

				}

			}

			if (pTw == true & pKintou == false)
			{
				// Places the final pair's second digit, centred on that pair.
				pG.DrawString(code.Substring(code.Length - 1, 1), pFont, Brushes.Black, txtBPosX + (pagePosX - txtBPosX) / 2f, pY + height + cm.CmTo(pG, .01F));
			}

			for (int cnt = 0; cnt <= 2; cnt++)
			{
				int baseM2 = 0;

				if (cnt == 0)
					baseM2 = 1;

				if (cnt % 2 == 0)
				{
					for (int cnt2 = 0; cnt2 <= baseM[baseM2] - 1; cnt2++)
					{
						pG.DrawLine(new Pen(Brushes.Black, 1), pagePosX + cnt2, pagePosY, pagePosX + cnt2, pagePosY + height);
					}
				}
				pagePosX += baseM[baseM2];

			}

			if (pTw == true & pKintou == true)
			{
				// Spacing comes from the width actually drawn, pagePosX − pX, not from pWidth.
				float txtwP = (pagePosX - pX - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1F)) / (code.Length - 1);
				for (int cnt = 0; cnt <= code.Length - 1; cnt++)
				{
					pG.DrawString(code.Substring(cnt, 1), pFont, Brushes.Black, pX + cnt * txtwP + cm.CmTo(pG, 0.05F), pY + height + cm.CmTo(pG, .01F));
				}
			}

			if (!cm.Seihin)
			{
				pG.DrawString("SAMPLE", new Font("Times New Roman", 12, FontStyle.Bold), Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14F));
			}

			pG.Transform = m;
		}

		/// <summary>
		/// The narrow width starts at 1 and is fitted to width in pDrawDirect; the finally block
		/// restores PageUnit on the early returns and on errITFBadChar too.
		/// </summary>
		public void DrawDirect(string code, float x, float y, float width, float height)
		{
			// This switches the caller's Graphics to pixel units and switches it back at the end.
			// Widths from here on are in pixels.
			GraphicsUnit oldUnit = pG.PageUnit;
			pG.PageUnit = System.Drawing.GraphicsUnit.Pixel;
			try
			{
			pX = x;
			pY = y;
			pCode = code;
			pHeight = height;
			pWidth = width;
			pMinLineWidth = 1f;

			if (pCode == null)
				return;
			if (pCode == "")
				return;

			pDrawDirect();
			}
			finally
			{
				pG.PageUnit = oldUnit;
			}
		}
		/// <summary>
		/// Runs the layout twice: pass 0 draws nothing and measures the width at narrow 1, and pass
		/// 1 draws with a narrow width derived from that measurement.
		/// </summary>
		private void pDrawDirect()
		{
			Matrix m = pG.Transform;
			Matrix m2 = cm.Rotate(pAngle, pX * pScale, pY * pScale, pHeight * pScale);
			pG.Transform = m2;
			pG.ScaleTransform(pScale, pScale);


			string code = pCode;
			long lg;
			try
			{
				lg = long.Parse(pCode);
			}
			catch (Exception ex)
			{
				pG.Transform = m;
				var argerrITFBadChar = new errITFBadChar();
				throw argerrITFBadChar;
			}

			if (code.Length % 2 != 0)
			{
				code = "0" + code;
			}

			pMinLineWidth += (ShiroBarChousei + KuroBarChousei) / pG.DpiX * 2.54f;
			float MLWn = pMinLineWidth;
			float MLWs = pMinLineWidth * 2.5f;
			if (pMinLineWidth % 2 != 0)
				MLWs = pMinLineWidth * 3f;

			float[] baseM = new[] { MLWn, MLWs };
			float pagePosX = pX;

			string ben = "0123456789";
			int[] Tou = new[] { 6, 17, 9, 24, 5, 20, 12, 3, 18, 10 };

			for (int cnt3 = 0; cnt3 <= 1; cnt3++)
			{
				if (cnt3 == 0)
				{
					pMinLineWidth = 1f;
					pMinLineWidth += (ShiroBarChousei + KuroBarChousei) / pG.DpiX * 2.54f;
				}
				MLWn = pMinLineWidth;
				MLWs = pMinLineWidth * 2.5f;
				if (pMinLineWidth % 2 != 0)
					MLWs = pMinLineWidth * 3f;

				baseM[0] = MLWn;
				baseM[1] = MLWs;

				// pagePosX is relative in both passes; every draw call adds pX itself.
				pagePosX = 0;
				for (int cnt = 0; cnt <= 3; cnt++)
				{
					int baseM2 = 0;

					if (cnt3 > 0 & cnt % 2 == 0)
					{
						for (int cnt2 = 0; cnt2 <= baseM[baseM2] - 1; cnt2++)
						{
							pG.DrawLine(new Pen(Brushes.Black, 1), pX + pagePosX + cnt2, pY, pX + pagePosX + cnt2, pY + pHeight);
						}
					}
					pagePosX += baseM[baseM2];
				}

				float txtBPosX = 0f;

				for (int cnt = 0; cnt <= code.Length - 1; cnt += 2)
				{
					if (cnt3 > 0 && pTw == true & pKintou == false)
					{
						if (cnt > 0)
						{
							pG.DrawString(code.Substring(cnt - 1, 1), pFont, Brushes.Black, pX + txtBPosX + (pagePosX - txtBPosX) / 2f, pY + pHeight + cm.CmTo(pG, .01F));
						}
						pG.DrawString(code.Substring(cnt, 1), pFont, Brushes.Black, pX + pagePosX, pY + pHeight + cm.CmTo(pG, .01F));
						txtBPosX = pagePosX;
					}

					string codeC = code.Substring(cnt, 1);
					string codeS = code.Substring(cnt + 1, 1);

					int codeC2 = ben.IndexOf(codeC);
					int codeS2 = ben.IndexOf(codeS);
					int toutou = 0b10000;
					int toujyou = 0;

					for (int cnt2 = 0; cnt2 <= 4; cnt2++)
					{
						int asu = 0;
						if ((Tou[codeC2] & (toutou >> cnt2)) != 0)
							asu = 1;

						toujyou <<= 1;
						toujyou += asu;

						asu = 0;
						if ((Tou[codeS2] & (toutou >> cnt2)) != 0)
							asu = 1;

						toujyou <<= 1;
						toujyou += asu;
					}

					toujyou &= 0b1111111111;
					toutou = 0b1000000000;

					for (int cnt2 = 0; cnt2 <= 9; cnt2++)
					{
						int asu = 0;
						if ((toujyou & (toutou >> cnt2)) != 0)
							asu = 1;

						if (cnt3 > 0 & cnt2 % 2 == 0)
						{
							for (int cnt4 = 0; cnt4 <= baseM[asu] - 1; cnt4++)
							{
								pG.DrawLine(new Pen(Brushes.Black, 1), pX + pagePosX + cnt4, pY, pX + pagePosX + cnt4, pY + pHeight);
							}
						}
						pagePosX += baseM[asu];

					}

				}

				if (cnt3 > 0 && pTw == true & pKintou == false)
				{
					pG.DrawString(code.Substring(code.Length - 1, 1), pFont, Brushes.Black, pX + txtBPosX + (pagePosX - txtBPosX) / 2f, pY + pHeight + cm.CmTo(pG, .01F));
				}

				for (int cnt = 0; cnt <= 2; cnt++)
				{
					int baseM2 = 0;

					if (cnt == 0)
						baseM2 = 1;

					if (cnt3 > 0 & cnt % 2 == 0)
					{
						for (int cnt2 = 0; cnt2 <= baseM[baseM2] - 1; cnt2++)
						{
							pG.DrawLine(new Pen(Brushes.Black, 1), pX + pagePosX + cnt2, pY, pX + pagePosX + cnt2, pY + pHeight);
						}
					}
					pagePosX += baseM[baseM2];

				}

				if (cnt3 > 0 && pTw == true & pKintou == true)
				{
					// pagePosX is already relative here, so unlike pDrawDelicate nothing is
					// subtracted.
					float txtwP = (pagePosX - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1F)) / (code.Length - 1);
					for (int cnt = 0; cnt <= code.Length - 1; cnt++)
					{
						pG.DrawString(code.Substring(cnt, 1), pFont, Brushes.Black, pX + cnt * txtwP + cm.CmTo(pG, 0.05F), pY + pHeight + cm.CmTo(pG, .01F));
					}
				}
				if (cnt3 == 0)
				{
					// With no adjustments, a measured 100 and a pWidth of 350 truncate to 3, and
					// narrow 3 with wide 9 draws exactly 300. A quotient of 0 is raised to 1, so
					// the bars can then run past pWidth.
					pMinLineWidth = (int)(pWidth / pagePosX);
					if (pMinLineWidth == 0)
						pMinLineWidth = 1f;
					pMinLineWidth += (ShiroBarChousei + KuroBarChousei) / pG.DpiX * 2.54f;
				}
			}

			if (!cm.Seihin)
			{
				pG.DrawString("SAMPLE", new Font("Times New Roman", 12, FontStyle.Bold), Brushes.Red, pX, pY + pHeight - cm.PointTo(pG, 14F));
			}

			pG.Transform = m;
		}


	}
}
