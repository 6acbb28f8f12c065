/*
 * Writes an interleaved two-of-five barcode as SVG line and text elements through a PmSvgOutput.
 * Digits are encoded in pairs: the first digit of each pair sets the widths of five bars, and the
 * second sets the widths of the five spaces between them. The Draw overloads with bodies store the
 * code, position and size in fields, reject null, empty or non-positive input, and then call
 * pDraw, which reads everything from those fields. pDraw walks the same layout twice. The first
 * pass measures the total width at a module of 1 and derives a whole-number module that fits
 * pWidth; the second pass emits the elements. Horizontal positions are written in pixels at 96 per
 * inch and vertical ones in millimetres, with optional digit labels placed either per pair or
 * spread evenly.
 */
using System;
using System.Drawing;

namespace Pelrira.Reports
{
  /// <summary>
  /// ITFのバーコードSVGを生成するクラスです。
  /// </summary>
  internal class ITFSvg : Pelrira.BarCode.IBarCode
  {
      /// <summary>
      /// Set only by the Graphics constructor. DrawDelicate returns early while it is null, and the
      /// SVG drawing path never reads it.
      /// </summary>
      private Graphics pG = null;
      /// <summary>
      /// Origin in millimetres: pDraw converts pX to pixels (divide by 25.4, multiply by 96) and
      /// writes pY with an mm suffix.
      /// </summary>
      private float pX = 0;
      private float pY = 0;
      private string pCode = "";
      private bool pTw = true;
      /// <summary>
      /// Target size in millimetres. pWidth is used only to fit the module width, and pHeight sets
      /// the bar length and the text baseline.
      /// </summary>
      private float pHeight = 0;
      private float pWidth = 0;
      private float pScale = 1;
      private float pAngle = 0;
      /// <summary>
      /// Narrow element width in pixels. pDraw overwrites it on every call, first with 1 for
      /// measuring and then with the fitted value, which stays in the field afterwards.
      /// </summary>
      private float pMinLineWidth = 2;
      /// <summary>
      /// When true together with TextWrite, the digits are spaced evenly across the whole symbol
      /// instead of being placed pair by pair.
      /// </summary>
      private bool pKintou = false;
      private bool pDispStartStopCode = false;
      private Pelrira.BarCode.Common cm = new Pelrira.BarCode.Common();
      private Font pFont = new Font("Arial", 9f);
      /// <summary>
      /// Added once to both the narrow and the wide bar width, in pixels, so every bar changes by
      /// the same amount whatever the module. pShiroBarChousei does the same for spaces.
      /// </summary>
      private float pKuroBarChousei = 0;
      private float pShiroBarChousei = 0;
      /// <summary>
      /// Receives every element that pDraw writes. It is set only by the PmSvgOutput constructor,
      /// so the Graphics constructor leaves it null.
      /// </summary>
      private PmSvgOutput pOutput = null;

      /// <summary>
      /// 分かりやすく印刷する処理を使用したITFコードを作成するコンストラクタです。
      /// </summary>
      /// <param name="g">バーコードを描画するGraphicsオブジェクト</param>
      public ITFSvg(Graphics g)
      {
          pG = g;
      }


      /// <summary>
      /// 擬似バーコード(SVG形式)を作成するコンストラクタです。
      /// </summary>
      /// <param name="output">出力ファイルオブジェクト</param>
      public ITFSvg(PmSvgOutput output)
      {
          pOutput = output;
      }

      /// <summary>
      /// バーコード表示「真」「偽」を取得または設定します。 
      /// </summary>
      public bool TextWrite
      {
          get { return pTw; }
          set { pTw = value; }
      }

      /// <summary>
      /// バーコード表示ありの時に、文字を均等に配置するかどうかを取得または設定します。
      /// </summary>
      public bool TextKintou
      {
          get { return pKintou; }
          set { pKintou = value; }
      }

      /// <summary>
      /// バーコード表示ありの時に、表示するフォントを取得または設定します。
      /// </summary>
      public Font TextFont
      {
          get { return pFont; }
          set { pFont = value; }
      }

      /// <summary>
      /// 角度を取得または設定します。
      /// </summary>
      public float RotateAngle
      {
          get { return pAngle; }
          set { pAngle = value; }
      }

      /// <summary>
      /// 描画時の拡大率を取得または設定します。
      /// </summary>
      public float DrawScale
      {
          get { return pScale; }
          set { pScale = value; }
      }

      /// <summary>
      /// 開始/終了符号を出力するかどうかを設定します。
      /// </summary>
      public bool DispStartStopCode
      {
          get { return pDispStartStopCode; }
          set { pDispStartStopCode = value; }
      }

      /// <summary>
      /// 黒ライン微調整値を取得または設定します。(ｚ)
      /// </summary>
      public float KuroBarChousei
      {
          get { return pKuroBarChousei; }
          set { pKuroBarChousei = value; }
      }

      /// <summary>
      /// 白ライン微調整値を取得または設定します。(ｚ)
      /// </summary>
      public float ShiroBarChousei
      {
          get { return pShiroBarChousei; }
          set { pShiroBarChousei = value; }

      }
      /// <summary>
      /// バーコードSVGを生成します。
      /// </summary>
      public void Draw(string code)
      {
          // Fixed placement: the origin and size come from cm.CmTo with constant arguments, except
          // the width argument, which is the code's character count (0 for null).
          pX = cm.CmTo(GraphicsUnit.Millimeter, 5);
          pY = cm.CmTo(GraphicsUnit.Millimeter, 5);
          pCode = code;
          pWidth = cm.CmTo(GraphicsUnit.Millimeter, pCode == null ? 0 : pCode.Length);
          pHeight = cm.CmTo(GraphicsUnit.Millimeter, 1.5f);

          // The checks run after the fields are assigned, so a rejected call still leaves its
          // values stored. Only a call that passes every check writes anything.
          if (pCode == null)
          {
              return;
          }
          else if (pCode == "")
          {
              return;
          }
          else if (pHeight <= 0)
          {
              return;
          }
          else if (pWidth <= 0)
          {
              return;
          }
          // All drawing parameters reach pDraw through fields, so every one of them must be set
          // before this call.
          pDraw(pOutput);
      }


      /// <summary>
      /// バーコードSVGを生成します。
      /// </summary>
      public void Draw(string code, float x, float y, float width, float height)
      {
          // The caller supplies the box in millimetres: pDraw converts x and width to pixels at 96
          // per inch and writes y and height as mm values.
          pX = x;
          pY = y;
          pCode = code;
          pWidth = width;
          pHeight = height;

          if (pCode == null)
          {
              return;
          }
          else if (pCode == "")
          {
              return;
          }
          else if (pHeight <= 0)
          {
              return;
          }
          else if (pWidth <= 0)
          {
              return;
          }
          pDraw(pOutput);
      }

      /// <summary>
      /// この出力形式では何も行いません。
      /// </summary>
      public void DrawDirect(string code, float x, float y, float width, float height)
      {
      }

      /// <summary>
      /// バーコードをより分かりやすくした形状の、バーコードSVGを生成します。
      /// </summary>
      public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
      {
          // Fields are assigned before the checks, as in Draw. The Graphics object is checked
          // first, and only the Graphics constructor sets it.
          pX = x;
          pY = y;
          pCode = code;
          pMinLineWidth = minLineWidth;
          pHeight = height;

          if (pG == null)
          {
              return;
          }
          else if (pCode == null)
          {
              return;
          }
          else if (pCode == "")
          {
              return;
          }
          else if (pHeight <= 0)
          {
              return;
          }
          else if (pMinLineWidth <= 0)
          {
              return;
          }
          pDrawDelicate();
      }

      private void pDrawDelicate()
      {

      }

      /// <summary>
      /// Checks that the code parses as a number, pads it to an even length, then makes two layout
      /// passes over the start pattern, the digit pairs and the stop pattern. Throws errITFBadChar
      /// when the code is not numeric.
      /// </summary>
      private void pDraw(PmSvgOutput output)
      {

          string targetCode = pCode;

          int i;

          try
          {
              // The parsed value is discarded, so the parse serves only as a numeric check.
              // Strings whose value overflows long also fail here and raise errITFBadChar.
              long.Parse(pCode);
          }
          catch
          {
              throw new Pelrira.BarCode.errITFBadChar();
          }

          // Pairs need an even count, so one leading zero is added: "123" becomes "0123". The
          // padded string is also what the text labels show.
          if ((targetCode.Length % 2) != 0)
          {
              targetCode = "0" + targetCode;
          }

          // Slots: 0 is narrow black, 1 wide black, 2 narrow white and 3 wide white. Bars index it
          // with n (0 or 1) and spaces with w (2 or 3).
          float[] lineWidthArray = new float[4];     // 黒／白／黒／白
          float x1 = pMinLineWidth + pKuroBarChousei;                  // ｎ
          float y1 = pMinLineWidth * 2.5f + pKuroBarChousei;          // ｗ
          float x2 = pMinLineWidth + pShiroBarChousei;                  // ｎ
          float y2 = pMinLineWidth * 2.5f + pShiroBarChousei;          // ｗ
          if ((pMinLineWidth % 2) != 0)
          {
              y1 = pMinLineWidth * 3 + pKuroBarChousei;               // ｗ
              y2 = pMinLineWidth * 3 + pShiroBarChousei;               // ｗ 
          }
          lineWidthArray[0] = x1;
          lineWidthArray[1] = y1;
          lineWidthArray[2] = x2;
          lineWidthArray[3] = y2;

          float x = pX;
          string UnitVal = "0123456789";
          // One entry per digit, indexed by the digit's value. Only the low five bits are read,
          // from the top bit down, and a set bit makes that element wide.
          int[] valueArray = new int[10] { 6, 17, 9, 24, 5, 20, 12, 3, 18, 10 };

          // Text baseline in mm below the bars: the font size is converted from points to mm
          // (divide by 72, multiply by 25.4), and a size-scaled offset is subtracted. For 9 pt
          // this gives pY + pHeight + 0.04 + 3.175 - 0.576, about 2.64 mm below the bar bottom.
          float strY = pY + pHeight + 0.04f + (pFont.Size / 72 * 25.4f) - (pFont.Size) * 0.032f * 2f;

          // Pass 0 only advances x, because every write requires iiTime > 0. Both passes must walk
          // the same elements, or the module fitted from the measurement would not match what is
          // drawn.
          for (int iiTime = 0; iiTime < 2; iiTime++)
          {
              // Measuring at module 1 makes x the symbol width in modules, plus any adjustments,
              // so the fitted module at the end of the pass is a simple quotient.
              if (iiTime == 0)
              {
                  //幅計測
                  pMinLineWidth = 1;  //先頭のみ
              }
              // Recomputed in each pass because pMinLineWidth changes between the passes.
              x1 = pMinLineWidth + pKuroBarChousei;                  // ｎ
              y1 = pMinLineWidth * 2.5f + pKuroBarChousei;          // ｗ
              x2 = pMinLineWidth + pShiroBarChousei;                  // ｎ
              y2 = pMinLineWidth * 2.5f + pShiroBarChousei;          // ｗ
              // Wide is 2.5 times narrow when the module is a multiple of 2 and 3 times narrow
              // otherwise, so whole-number modules keep whole-number widths: 1 gives 3, 2 gives 5,
              // 3 gives 9 and 4 gives 10.
              if ((pMinLineWidth % 2) != 0)
              {
                  y1 = pMinLineWidth * 3 + pKuroBarChousei;               // ｗ
                  y2 = pMinLineWidth * 3 + pShiroBarChousei;          // ｗ 
              }
              lineWidthArray[0] = x1;
              lineWidthArray[1] = y1;
              lineWidthArray[2] = x2;
              lineWidthArray[3] = y2;
              // x is the running offset in pixels from the symbol's left edge. pX is added
              // separately at each write, after its conversion from mm.
              x = 0;
              for (i = 0; i < 4; i++)
              {
                  // Start pattern: four narrow elements (bar, space, bar, space), since n and w
                  // never leave the narrow slots.
                  int n = 0;
                  int w = 2;
                  if ((iiTime > 0) && ((i % 2) == 0))
                  {
                      // A bar is filled with one vertical line per pixel step, each stroked
                      // 1 px wide. The line count is the width rounded up, so a width
                      // of 2.5 draws lines at x, x+1 and x+2. Digit bars and stop bars are filled
                      // the same way.
                      for (int j = 0; j < lineWidthArray[n]; j += 1)
                      {
                          // X is pX converted from mm to px (pX / 25.4 * 96, so 5 mm is about 18.9
                          // px) plus the running offset, while Y is written directly in mm.
                          output.WriteStartElement(PmSvgNode.Line);
                          output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.StartX, Convert.ToString((pX / 25.4 * 96) + x + j) + "px");
                          output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                          output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.EndX, Convert.ToString((pX / 25.4 * 96) + x + j) + "px");
                          output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.EndY, Convert.ToString(pY + pHeight) + "mm");
                          output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Color, "black");
                          output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.LineWidth, "1px");
                          output.WriteEndElement(null);
                      }
                  }
                  if ((i % 2) == 0)
                  {
                      // Even positions are bars and odd positions are spaces, so the advance picks
                      // the black or the white width.
                      x += lineWidthArray[n];
                  }
                  else
                  {
                      x += lineWidthArray[w];
                  }
              }

              float tmpX = 0;
              // Steps two digits at a time. The even length produced by the padding keeps i + 1 in
              // range.
              for (i = 0; i < targetCode.Length; i += 2)
              {
                  // Per-pair labels: the pair's first digit goes at the pair's left edge. Its
                  // second digit is written one iteration later, at the midpoint between that edge
                  // (tmpX) and the start of the next pair.
                  if ((iiTime > 0) && pTw && !pKintou)
                  {
                      // On the first iteration there is no earlier pair, so the deferred digit is
                      // skipped. The last pair's second digit is written after the loop.
                      if (i > 0)
                      {
                          output.WriteStartElement(PmSvgNode.Text);
                          output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Y, Convert.ToString(strY) + "mm");
                          output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.X, Convert.ToString((pX / 25.4 * 96) + tmpX + ((x - tmpX) / 2)) + "px");
                          // GetName(1033) asks for the family name in English (United States), so
                          // the written name does not depend on the system language.
                          output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
                          output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.FontSize, Convert.ToString(pFont.Size) + "pt");
                          // Bold text gets Color plus a Bold value of 70, while other text gets
                          // PaintColor, so only one of the two colour attributes is written.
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
                          // Strikeout and underline are combined into one Strikeout value.
                          // Underline is written on its own only when there is no strikeout.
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
                          else
                          {
                              if (pFont.Underline)
                              {
                                  output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Underline, "underLine");
                              }
                          }
                          // Text elements receive '>' from this call before their content, unlike
                          // line elements, which go straight to WriteEndElement(null).
                          output.Write(">");
                          output.Write(targetCode.Substring(i - 1, 1));
                          output.WriteEndElement(PmSvgNode.Text);
                      }

                      output.WriteStartElement(PmSvgNode.Text);
                      output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Y, Convert.ToString(strY) + "mm");
                      output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.X, Convert.ToString((pX / 25.4 * 96) + x) + "px");
                      output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
                      output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.FontSize, Convert.ToString(pFont.Size) + "pt");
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
                      else
                      {
                          if (pFont.Underline)
                          {
                              output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Underline, "underLine");
                          }
                      }
                      output.Write(">");
                      output.Write(targetCode.Substring(i, 1));
                      output.WriteEndElement(PmSvgNode.Text);
                      // Remembers this pair's left edge, so the next iteration, or the code after
                      // the loop, can centre the pair's second digit.
                      tmpX = x;
                  }

                  // The pair's two digits: the first drives the five bars and the second the five
                  // spaces.
                  string x1Str = targetCode.Substring(i, 1);
                  string y1Str = targetCode.Substring(i + 1, 1);
                  // IndexOf turns each character into its digit value, which serves as the
                  // valueArray index.
                  int val1 = UnitVal.IndexOf(x1Str);
                  int val2 = UnitVal.IndexOf(y1Str);
                  // tmp >> j walks the masks 16, 8, 4, 2 and 1, reading each five-bit entry from
                  // its top bit.
                  int tmp = 16;

                  // Each step appends one bit from the first digit and then one from the second,
                  // interleaving them into ten bits. For "12", 17 is 10001 and 9 is 01001, which
                  // interleave to 1001000011. The starting 1 ends up above those ten bits.
                  int val = 1;
                  for (int j = 0; j < 5; j++)
                  {
                      int s = 0;
                      if ((valueArray[val1] & (tmp >> j)) != 0)
                      {
                          s = 1;
                      }
                      val <<= 1;
                      val += s;

                      s = 0;
                      if ((valueArray[val2] & (tmp >> j)) != 0)
                      {
                          s = 1;
                      }
                      val <<= 1;
                      val += s;
                  }

                  // Drops the leading 1 and keeps the ten interleaved bits: 1001000011 is 579 in
                  // the example.
                  val &= 1023;
                  // Reads the ten bits from mask 512 down, so even j take the first digit's bits
                  // as bars and odd j take the second digit's bits as spaces.
                  tmp = 512;
                  for (int j = 0; j < 10; j++)
                  {
                      int n = 0;
                      int w = 2;

                      // A set bit switches both candidate slots to wide. Whether j is a bar or a
                      // space decides which slot is used.
                      if ((val & (tmp >> j)) != 0)
                      {
                          n = 1;
                          w = 3;
                      }

                      // Only bars produce lines. Spaces just advance x and leave the background
                      // showing.
                      if ((iiTime > 0) && ((j % 2) == 0))
                      {
                          for (int k = 0; k < lineWidthArray[n]; k += 1)
                          {
                              output.WriteStartElement(PmSvgNode.Line);
                              output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.StartX, Convert.ToString((pX / 25.4 * 96) + x + k) + "px");
                              output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                              output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.EndX, Convert.ToString((pX / 25.4 * 96) + x + k) + "px");
                              output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.EndY, Convert.ToString(pY + pHeight) + "mm");
                              output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Color, "black");
                              output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.LineWidth, "1px");
                              output.WriteEndElement(null);
                          }
                      }

                      if ((j % 2) == 0)
                      {
                          x += lineWidthArray[n];
                      }
                      else
                      {
                          x += lineWidthArray[w];
                      }
                  }
              }
              // The last pair's second digit is centred on that pair here, because the loop writes
              // each second digit only on the following iteration.
              if ((iiTime > 0) && pTw && !pKintou)
              {
                  output.WriteStartElement(PmSvgNode.Text);
                  output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Y, Convert.ToString(strY) + "mm");
                  output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.X, Convert.ToString((pX / 25.4 * 96) + tmpX + ((x - tmpX) / 2)) + "px");
                  output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
                  output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.FontSize, Convert.ToString(pFont.Size) + "pt");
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
                  else
                  {
                      if (pFont.Underline)
                      {
                          output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Underline, "underLine");
                      }
                  }
                  output.Write(">");
                  output.Write(targetCode.Substring(targetCode.Length - 1, 1));
                  output.WriteEndElement(PmSvgNode.Text);
              }

              //終了コード【001】
              for (int j = 0; j < 3; j++)
              {
                  // 1Bar
                  int n = 0;
                  int w = 2;
                  // Stop pattern: j = 0 is a wide bar, j = 1 a narrow space and j = 2 a narrow
                  // bar.
                  if (j == 0)
                  {
                      n = 1;
                      w = 3;
                  }
                  if ((iiTime > 0) && ((j % 2) == 0))
                  {
                      for (int k = 0; k < lineWidthArray[n]; k += 1)
                      {
                          output.WriteStartElement(PmSvgNode.Line);
                          output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.StartX, Convert.ToString((pX / 25.4 * 96) + x + k) + "px");
                          output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.StartY, Convert.ToString(pY) + "mm");
                          output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.EndX, Convert.ToString((pX / 25.4 * 96) + x + k) + "px");
                          output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.EndY, Convert.ToString(pY + pHeight) + "mm");
                          output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Color, "black");
                          output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.LineWidth, "1px");
                          output.WriteEndElement(null);
                      }
                  }
                  if ((j % 2) == 0)
                  {
                      x += lineWidthArray[n];
                  }
                  else
                  {
                      x += lineWidthArray[w];
                  }
              }

              // Even spacing runs after the stop pattern, so x already holds the full symbol
              // width.
              if ((iiTime > 0) && pTw && pKintou)
              {
                  // Divides the span into length - 1 equal steps, leaving the font size in px
                  // (points / 72 * 96) plus 3.78 px free at the right. For "1234" at module 2, x
                  // is 81 and 9 pt is 12 px, so the step is (81 - 12 - 3.78) / 3, about 21.74.
                  // Padding guarantees at least two digits, so the divisor is never zero.
                  float xPoint = (float)((x - (pFont.SizeInPoints / 72 * 96f) - 3.78F) / (targetCode.Length - 1));
                  for (int jiCnt = 0; jiCnt < targetCode.Length; jiCnt++)
                  {
                      output.WriteStartElement(PmSvgNode.Text);
                      output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Y, Convert.ToString(strY) + "mm");
                      // Digit k starts at pX in px plus k steps plus 1.89 px, so the last digit
                      // lands at x minus the font size in px minus 1.89 px.
                      output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.X, Convert.ToString((pX / 25.4 * 96) + (jiCnt * xPoint) + 1.89f) + "px");
                      output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.FontName, pFont.FontFamily.GetName(1033));
                      output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.FontSize, Convert.ToString(pFont.Size) + "pt");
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
                      else
                      {
                          if (pFont.Underline)
                          {
                              output.WriteAttribute(Pelrira.BarCode.PmSvgAttr.Underline, "underLine");
                          }
                      }
                      output.Write(">");
                      output.Write(targetCode.Substring(jiCnt, 1));
                      output.WriteEndElement(PmSvgNode.Text);
                  }
              }

              // After measuring, fits the module: pWidth in px divided by the width measured at
              // module 1, truncated. For "1234" with no adjustments, x is 45 (start 4, two pairs
              // of 18, stop 5), so a 30 mm width gives 113.4 / 45 = 2.52, truncated to 2.
              if (iiTime == 0)
              {
                  pMinLineWidth = (int)(pWidth / 25.4 * 96 / x);
                  // A width smaller than the measured module-1 width truncates to 0. The floor of
                  // 1 keeps the bars drawable, and the symbol can then be wider than pWidth.
                  if (pMinLineWidth == 0)
                  {
                      pMinLineWidth = 1;
                  }
              }
          }

      }

        public float ImgDpi { get; set; }
      public GraphicsUnit ImgDrawUnit { get; set; }

      public void Draw(string code, float x, float y, float width, float height, string imageFilePath)
      {
      }

      public void DrawDelicate(string code, float x, float y, float minLineWidth, float height, string imageFilePath)
      {
      }

      public void DrawDirect(string code, float x, float y, float width, float height, string imageFilePath)
      {
      }
  }
}
