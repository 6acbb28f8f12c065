/*
 * Turns a numeric string of up to 13 digits into a GS1 DataBar 14 symbol and places it on a PDF
 * page through the Contents object given to the constructor. SymbolType chooses the form:
 * omnidirectional, stacked or stacked omnidirectional. Draw and DrawDirect store the position,
 * size and code in fields and return early on null, empty or non-positive input. Otherwise they
 * call pDraw or pDrawDirect. Those call encode, which fills the shared grid, pattern, row_height
 * and hrt fields, then paint the rows into a System.Drawing bitmap and hand it to the page. If
 * TextWrite is set, they also write "(01)" and the 14-digit text under the bars. encode and
 * getWidths pass results through instance fields, so each call overwrites what the previous one
 * left.
 */
using System;
using System.Drawing;

namespace Pelrira.Reports
{
    /// <summary>
    /// GS1 DataBar 14 を PDF に描画するクラス
    /// </summary>
    class GS1_DataBar_14_Pdf : Pelrira.BarCode.IBarCode
    {
        /// <summary>
        /// Page content that receives the rotation, scale, bitmap and text; only the constructor
        /// sets it.
        /// </summary>
        private Pelrira.Reports.Pdf.Contents contents_;

        /// <summary>
        /// バーコード表示位置
        /// </summary>
        private float pX;

        /// <summary>
        /// バーコード表示位置
        /// </summary>
        private float pY;

        /// <summary>
        /// 最小線幅 標準 0.189mm
        /// </summary>
        private float pMinLineWidth = 2; // 2ポイント

        /// <summary>
        /// 描画内容
        /// </summary>
        private string pCode = "";

        /// <summary>
        /// 均等描画を使用するかどうかのフラグ
        /// </summary>
        private bool pKintou;

        /// <summary>
        /// バーコードの横幅
        /// </summary>
        private float pWidth;

        /// <summary>
        /// バーコードの縦幅
        /// </summary>
        private float pHeight;

        /// <summary>
        /// バーコードを回転する場合の角度
        /// </summary>
        private float pAngle;

        /// <summary>
        /// 読み取り文字を表示するかどうかのフラグ
        /// </summary>
        private bool pTw = true;

        /// <summary>
        /// Utility
        /// </summary>
        BarCode.Common cm = new BarCode.Common();

        /// <summary>
        /// 描画倍率
        /// </summary>
        private float pScale = 1;

        /// <summary>
        /// スタート・ストップコードを表示、非表示を判定するプロパティ
        /// </summary>
        private bool pDispStartStopCode;

        /// <summary>
        /// 黒バー補正
        /// </summary>
        private float pKuroBarChousei;

        /// <summary>
        /// 白バー補正
        /// </summary>
        private float pShiroBarChousei;

        /// <summary>
        /// 実際はここに Font を定義しなくても文字位置にて内部でＦＯＮＴを作成して描画するが、業務ロジックでフォントを変更を可能にする
        /// </summary>
        private Font pFont = new Font("Arial", 9);

        /// <summary>
        /// シンボルの種類
        /// </summary>
        public Pelrira.BarCode.GS1_DataBar_14.DatabarType SymbolType;

        /// <summary>
        /// GS1 DataBar Limited用
        /// </summary>
        private bool linkageFlag;

        /// <summary>
        /// 各行のバー幅パターン
        /// </summary>
        private string[] pattern;

        /// <summary>
        /// 各行の高さ
        /// </summary>
        private int[] row_height;

        /// <summary>
        /// 読み取り文字（チェックデジット付き）
        /// </summary>
        private string hrt;


        //
        // The data character encodation tables are from
        // ISO/IEC 24724:2011(E), figure 7.2.2-1, Tables 5,6,7,8
        //

        private int[] g_sum_table = { 0, 161, 961, 2015, 2715, 0, 336, 1036, 1516 };
        /// <summary>
        /// g_sum_table and t_table are indexed by a group number from 0 to 8. Group k starts at the
        /// data value g_sum_table[k]. t_table[k] is the divisor that splits the offset inside the
        /// group into an odd part and an even part. Groups 0–4 serve data_chars[0] and [2], and
        /// groups 5–8 serve data_chars[1] and [3].
        /// </summary>
        private int[] t_table = { 1, 10, 34, 70, 126, 4, 20, 48, 81 };
        /// <summary>
        /// Output buffer of getWidths: each call overwrites indexes 0 to 3, so callers copy them
        /// out before the next call.
        /// </summary>
        private int[] widths = new int[8];
        /// <summary>
        /// Total modules of the odd and even element sets per group. For groups 0–4 each pair sums
        /// to 16 (12+4 … 4+12), and for groups 5–8 to 15 (5+10 … 11+4).
        /// </summary>
        private int[] modules_odd = { 12, 10, 8, 6, 4, 5, 7, 9, 11 };
        private int[] modules_even = { 4, 6, 8, 10, 12, 10, 8, 6, 4 };
        /// <summary>
        /// Largest width a single element may take in each group, passed to getWidths as maxWidth.
        /// </summary>
        private int[] widest_odd = { 8, 6, 4, 3, 1, 2, 4, 6, 8 };
        private int[] widest_even = { 1, 3, 5, 6, 8, 7, 5, 3, 1 };

        //
        // The finder pattern encodation table is from
        // ISO/IEC 24724:2011(E), figure 7.2.3.1-2
        //
        private int[] checksum_weight =  
            {
                1, 3, 9, 27, 2, 6, 18, 54, 4, 12, 36, 29, 8, 24, 72, 58, 16,
                48, 65, 37, 32, 17, 51, 74, 64, 34, 23, 69, 49, 68, 46, 59
            };
        /// <summary>
        /// Nine finder patterns of five widths each, stored as 45 consecutive values. Row r
        /// occupies indexes 5*r to 5*r+4, and each row sums to 15 modules.
        /// </summary>
        private int[] finder_pattern = 
            {
                3, 8, 2, 1, 1, 3, 5, 5, 1, 1, 3, 3, 7, 1, 1, 3, 1, 9, 1, 1, 2, 7,
                4, 1, 1, 2, 5, 6, 1, 1, 2, 3, 8, 1, 1, 1, 5, 7, 1, 1, 1, 3, 9, 1, 1
            };

        //
        // output variables
        //
        private bool[,] grid = new bool[5, 100];
        /// <summary>
        /// grid holds up to five symbol rows of 100 module columns, with true meaning a bar.
        /// seperator is one extra row, filled only when linkageFlag is set and emitted as pattern
        /// row 0. encode replaces grid and clears seperator each time.
        /// </summary>
        private bool[] seperator = new bool[100];
        /// <summary>
        /// Set by encode when it rejects input; pDraw and pDrawDirect throw it as the exception
        /// message.
        /// </summary>
        private string error_msg = "";

        /// <summary>
        /// The contents object is kept for the life of the instance and written to by every draw.
        /// </summary>
        public GS1_DataBar_14_Pdf(Pelrira.Reports.Pdf.Contents c)
        {
            contents_ = c;
            // With linkage off, encode neither offsets the value nor prepends a separator row.
            linkageFlag = false;
            // Omnidirectional is the default form until the caller assigns SymbolType.
            SymbolType = Pelrira.BarCode.GS1_DataBar_14.DatabarType.OMNIDIRECTIONAL;
        }

        /// <summary>
        /// 読み取り文字を表示するかどうかのフラグプロパティ
        /// </summary>
        public bool TextWrite
        {
            get { return pTw; }
            set { pTw = value; }
        }

        /// <summary>
        /// 均等描画を使用するかどうかのフラグプロパティ
        /// </summary>
        public bool TextKintou
        {
            get { return pKintou; }
            set { pKintou = value; }
        }

        /// <summary>
        /// 表示しされる文字プロパティ
        /// </summary>
        public Font TextFont
        {
            get { return pFont; }
            set { pFont = value; }
        }

        /// <summary>
        /// バーコードを回転する角度を返すプロパティ
        /// </summary>
        public float RotateAngle
        {
            get { return pAngle; }
            set { pAngle = value; }
        }

        /// <summary>
        /// 描画倍率を取得および設定するプロパティ
        /// </summary>
        internal float DrawScale
        {
            // pDraw and pDrawDirect multiply the rotation origin by this value and pass it to
            // ScaleTransform; the default of 1 leaves page coordinates unchanged.
            get { return pScale; }
            set { pScale = value; }
        }

        /// <summary>
        /// スタート・ストップコードを表示、非表示を判定するプロパティ
        /// </summary>
        public bool DispStartStopCode
        {
            get { return pDispStartStopCode; }
            set { pDispStartStopCode = value; }
        }

        /// <summary>
        /// 黒バー補正を行うプロパティ 単位はポイント、通常の描画が太くなる場合はプラスの値
        /// </summary>
        public float KuroBarChousei
        {
            get { return pKuroBarChousei; }
            set { pKuroBarChousei = value; }
        }

        /// <summary>
        /// 白バー補正を行うプロパティ 単位はポイント、通常の描画が細くなる場合はプラスの値
        /// </summary>
        public float ShiroBarChousei
        {
            get { return pShiroBarChousei; }
            set { pShiroBarChousei = value; }
        }

        #region GS1 DataBar Limited用

        /// <summary>
        /// GS1 DataBar Limited用
        /// </summary>
        private void setLinkageFlag()
        {
            // When set, encode adds 10000000000000 to the numeric value, builds the seperator row,
            // and shifts every pattern and row_height index by one to put that row first.
            linkageFlag = true;
        }

        /// <summary>
        /// GS1 DataBar Limited用
        /// </summary>
        private void unsetLinkageFlag()
        {
            linkageFlag = false;

        }

        #endregion

        /// <summary>
        /// この関数はencode14と呼ばれてソースではありました。　resetGridConfiguration と rss14_generator が呼ばれる部分
        /// </summary>
        private bool encode(string content)
        {
            // Returns false with error_msg set when content is rejected. On success it leaves
            // pattern (one entry per output row), row_height and hrt ready for the drawing
            // methods.
            System.Numerics.BigInteger V, remain;
            int[] data_chars = new int[4];
            int[] group = new int[4], v_odd = new int[4], v_even = new int[4];
            int[,] data_character = new int[8, 4];
            uint checksum_value;
            int chk_car = 0, chk_rem = 0;
            int[] segment = new int[46];

            int segmentIndex = 0;
            var foundOne = '0';
            int i, k;
            int gridMaxCol, gridMaxRow;
            int vv00, vv01;

            // 1 when a separator row is placed before the symbol rows, so pattern and row_height
            // indexes shift by one.
            int databar_limited_offset = 0;

            // At most 13 digits are accepted; the check digit computed later makes 14.
            if (content.Length > 13)
            {
                error_msg = "Input too long";
                return false;
            }

            // The + quantifier rejects the empty string, and \z, unlike $, also rejects a trailing
            // newline.
            if (!System.Text.RegularExpressions.Regex.IsMatch(content, @"^[0-9]+\z"))
            {
                error_msg = "Invalid characters in input";
                return false;
            }

            //部分消去 resetGridConfiguration
            grid = new bool[5, 100];

            // BigInteger keeps the arithmetic exact whether or not the linkage offset is added.
            V = System.Numerics.BigInteger.Parse(content);
            if (linkageFlag)
            {
                V = V + System.Numerics.BigInteger.Parse("10000000000000");
                databar_limited_offset = 1; // for GS1 DataBar Limited, the first pattern row is a separator
            }

            // Splits the value into four data characters by two divisions. data_chars[0] and [1]
            // are the quotient and remainder by 1597 of V / 4537077. [2] and [3] are the same for
            // V % 4537077. Example: V = 4537078 gives 0, 1, 0, 1.
            System.Numerics.BigInteger V2 = V / System.Numerics.BigInteger.Parse("4537077");
            remain = V % 4537077;
            V = V2 / System.Numerics.BigInteger.Parse("1597");
            data_chars[0] = ((int)V);
            V = V2 % 1597;
            data_chars[1] = ((int)V);
            V = remain / 1597;
            data_chars[2] = ((int)V);
            V = remain % 1597;
            data_chars[3] = ((int)V);

            // Collects a text trace of the data characters and check values; nothing in this
            // method reads it back.
            string dbg_text = "";

            dbg_text += "Data characters: ";
            for (k = 0; k < 4; k++)
            {
                dbg_text = dbg_text + data_chars[k].ToString() + " ";
            }
            dbg_text += "\n";

            // Calculate the Odd subset v-value and group value.
            if (data_chars[0] >= 0 && data_chars[0] <= 160)
            {
                // The ranges for data_chars[0] and [2] follow g_sum_table indexes 0–4. Each group
                // starts at its table value and ends one below the next, so 200 falls into group 1
                // (161–960).
                group[0] = 0;
            }
            if (data_chars[0] >= 161 && data_chars[0] <= 960)
            {
                group[0] = 1;
            }
            if (data_chars[0] >= 961 && data_chars[0] <= 2014)
            {
                group[0] = 2;
            }
            if (data_chars[0] >= 2015 && data_chars[0] <= 2714)
            {
                group[0] = 3;
            }
            if (data_chars[0] >= 2715 && data_chars[0] <= 2840)
            {
                group[0] = 4;
            }
            // data_chars[1] and [3] use groups 5–8, whose ranges restart at 0 and follow
            // g_sum_table[5..8] the same way.
            if (data_chars[1] >= 0 && data_chars[1] <= 335)
            {
                group[1] = 5;
            }
            if (data_chars[1] >= 336 && data_chars[1] <= 1035)
            {
                group[1] = 6;
            }
            if (data_chars[1] >= 1036 && data_chars[1] <= 1515)
            {
                group[1] = 7;
            }
            if (data_chars[1] >= 1516 && data_chars[1] <= 1596)
            {
                group[1] = 8;
            }
            if (data_chars[3] >= 0 && data_chars[3] <= 335)
            {
                group[3] = 5;
            }
            if (data_chars[3] >= 336 && data_chars[3] <= 1035)
            {
                group[3] = 6;
            }
            if (data_chars[3] >= 1036 && data_chars[3] <= 1515)
            {
                group[3] = 7;
            }
            if (data_chars[3] >= 1516 && data_chars[3] <= 1596)
            {
                group[3] = 8;
            }

            // Calculate the Even subset v-value and group value.
            if (data_chars[2] >= 0 && data_chars[2] <= 160)
            {
                // data_chars[2] is grouped with the same ranges as data_chars[0].
                group[2] = 0;
            }
            if (data_chars[2] >= 161 && data_chars[2] <= 960)
            {
                group[2] = 1;
            }
            if (data_chars[2] >= 961 && data_chars[2] <= 2014)
            {
                group[2] = 2;
            }
            if (data_chars[2] >= 2015 && data_chars[2] <= 2714)
            {
                group[2] = 3;
            }
            if (data_chars[2] >= 2715 && data_chars[2] <= 2840)
            {
                group[2] = 4;
            }
            // For characters 0 and 2, the offset into the group divided by t_table gives the odd
            // value and the remainder gives the even value. Example: 200 in group 1 gives offset
            // 39; 39 / 10 = 3 (odd) and 39 % 10 = 9 (even).
            v_odd[0] = (data_chars[0] - g_sum_table[group[0]]) / t_table[group[0]];
            v_even[0] = (data_chars[0] - g_sum_table[group[0]]) % t_table[group[0]];
            // For characters 1 and 3 the roles are swapped: the remainder is the odd value and the
            // quotient is the even value.
            v_odd[1] = (data_chars[1] - g_sum_table[group[1]]) % t_table[group[1]];
            v_even[1] = (data_chars[1] - g_sum_table[group[1]]) / t_table[group[1]];
            v_odd[3] = (data_chars[3] - g_sum_table[group[3]]) % t_table[group[3]];
            v_even[3] = (data_chars[3] - g_sum_table[group[3]]) / t_table[group[3]];
            v_odd[2] = (data_chars[2] - g_sum_table[group[2]]) / t_table[group[2]];
            v_even[2] = (data_chars[2] - g_sum_table[group[2]]) % t_table[group[2]];


            // Now calculate the element widths.
            for (k = 0; k < 4; k++)
            {
                // The last argument of getWidths is noNarrow. Characters 0 and 2 allow the odd set
                // without a narrow element but require one in the even set, and characters 1 and 3
                // do the reverse.
                if (k == 0 || k == 2)
                {
                    // Odd widths go to the even rows of data_character and even widths to the odd
                    // rows, interleaving the two sets into eight alternating element widths per
                    // character.
                    getWidths(v_odd[k], modules_odd[1 * group[k]], 4, widest_odd[1 * group[k]], 1);
                    data_character[0, k] = widths[0];
                    data_character[2, k] = widths[1];
                    data_character[4, k] = widths[2];
                    data_character[6, k] = widths[3];
                    getWidths(v_even[k], modules_even[1 * group[k]], 4, widest_even[1 * group[k]], 0);
                    data_character[1, k] = widths[0];
                    data_character[3, k] = widths[1];
                    data_character[5, k] = widths[2];
                    data_character[7, k] = widths[3];
                }
                else
                {
                    getWidths(v_odd[k], modules_odd[1 * group[k]], 4, widest_odd[1 * group[k]], 0);
                    data_character[0, k] = widths[0];
                    data_character[2, k] = widths[1];
                    data_character[4, k] = widths[2];
                    data_character[6, k] = widths[3];
                    getWidths(v_even[k], modules_even[1 * group[k]], 4, widest_even[1 * group[k]], 1);
                    data_character[1, k] = widths[0];
                    data_character[3, k] = widths[1];
                    data_character[5, k] = widths[2];
                    data_character[7, k] = widths[3];
                }
            }


            // Calculate the checksum
            checksum_value = 0;
            // The weighted sum uses checksum_weight indexes 0–7 for character 0, 8–15 for
            // character 1, 16–23 for character 2 and 24–31 for character 3, one weight per
            // element.
            for (i = 0; i < 8; i++)
            {
                checksum_value += (uint)(checksum_weight[i] * data_character[i, 0]);
                checksum_value += (uint)(checksum_weight[i + 8] * data_character[i, 1]);
                checksum_value += (uint)(checksum_weight[i + 16] * data_character[i, 2]);
                checksum_value += (uint)(checksum_weight[i + 24] * data_character[i, 3]);
            }
            // The mod-79 result is shifted past the values 8 and 72, so the final range is 0–80
            // with those two left out. Example: 70 becomes 71 and stays, while 71 becomes 72 and
            // then 73.
            checksum_value = checksum_value % 79;
            if (checksum_value >= 8)
            {
                checksum_value++;
            }
            if (checksum_value >= 72)
            {
                checksum_value++;
            }
            // Quotient and remainder by 9 each pick one of the nine finder rows. For example, 71
            // gives row 7 on the left and row 8 on the right.
            chk_car = (int)(checksum_value / 9);
            chk_rem = (int)(checksum_value % 9);
            dbg_text += "Checksum: " + checksum_value.ToString() + "\n";



            // Guard elements of width 1, two at each end; with the data and finder widths the row
            // totals 96 modules.
            segment[0] = 1;
            segment[1] = 1;
            segment[44] = 1;
            segment[45] = 1;


            // Put all the widths of a character together in the 46 data character symbol row.
            for (i = 0; i < 8; i++)
            {
                // Layout of the 46 elements: guards, character 0, left finder (10–14), character 1
                // reversed, character 3, right finder (31–35), character 2 reversed, guards.
                segment[i + 2] = data_character[i, 0];
                segment[i + 15] = data_character[7 - i, 1];
                segment[i + 23] = data_character[i, 3];
                segment[i + 36] = data_character[7 - i, 2];
            }
            for (i = 0; i < 5; i++)
            {
                // The left finder is copied in order and the right finder is copied reversed.
                segment[i + 10] = finder_pattern[i + (5 * chk_car)];
                segment[i + 31] = finder_pattern[(4 - i) + (5 * chk_rem)];
            }

            // Initialize the grid and separator.
            gridMaxRow = 0;
            gridMaxCol = 0;
            // Only the linkage code below writes seperator, so it is cleared first to keep values
            // from a previous encode out of this one.
            for (i = 0; i < 100; i++)
            {
                seperator[i] = false;
            }

            if (SymbolType == Pelrira.BarCode.GS1_DataBar_14.DatabarType.OMNIDIRECTIONAL)
            {
                // Expands element widths into modules on row 0. foundOne flips after every element
                // and starts at '0', so segment[0] is a space and only bar modules are set on the
                // freshly created grid.
                segmentIndex = 0;
                foundOne = '0';
                for (i = 0; i < 46; i++)
                {
                    for (k = 0; k < segment[i]; k++)
                    {
                        if (foundOne == '1')
                        {
                            setGridModule(gridMaxRow, segmentIndex);
                        }
                        segmentIndex++;
                    }
                    if (foundOne == '1')
                    {
                        foundOne = '0';
                    }
                    else
                    {
                        foundOne = '1';
                    }
                }
                // For this form gridMaxCol becomes the full module count of the row (96).
                if (gridMaxCol < segmentIndex)
                {
                    gridMaxCol = segmentIndex;
                }

                if (linkageFlag)
                {
                    // The separator is the inverse of row 0 across columns 4–91.
                    for (i = 4; i < 92; i++)
                    {
                        seperator[i] = !grid[0, i];
                    }
                    foundOne = '1';
                    // Within columns 16–31, and again within 63–77, runs of row-0 spaces are
                    // rewritten to alternate. The first space after a bar becomes set, the next
                    // cleared and so on, and every bar column resets this so the next space is
                    // set.
                    for (i = 16; i < 32; i++)
                    {
                        if (!grid[0, i])
                        {
                            if (foundOne == '1')
                            {
                                seperator[i] = true;
                                foundOne = '0';
                            }
                            else
                            {
                                seperator[i] = false;
                                foundOne = '1';
                            }
                        }
                        else
                        {
                            seperator[i] = false;
                            foundOne = '1';
                        }
                    }
                    foundOne = '1';
                    for (i = 63; i < 78; i++)
                    {
                        if (!grid[0, i])
                        {
                            if (foundOne == '1')
                            {
                                seperator[i] = true;
                                foundOne = '0';
                            }
                            else
                            {
                                seperator[i] = false;
                                foundOne = '1';
                            }
                        }
                        else
                        {
                            seperator[i] = false;
                            foundOne = '1';
                        }
                    }
                }
                // gridMaxRow now counts the single symbol row.
                gridMaxRow++;

                vv00 = 0;
                vv01 = 0;

                dbg_text += "(01)";

                // Pads content to 13 digits with leading zeros and appends a mod-10 check digit.
                // Even indexes are weighted 3 (added once, then twice more) and odd indexes are
                // weighted 1.
                hrt = "000000000000" + content;
                hrt = hrt.Substring(hrt.Length - 13, 13);
                for (i = 0; i < 13; i++)
                {
                    vv00 += hrt[i] - 48;
                    if (((i & 1) == 0))
                    {
                        vv00 += 2 * (hrt[i] - 48);
                    }

                }
                // Example: content "1" pads to "0000000000001"; only index 12 is non-zero,
                // weighted 3, so the sum is 3 and the check digit is 10 - 3 = 7, giving
                // "00000000000017".
                vv01 = 10 - (vv00 % 10);
                if (vv01 == 10)
                {
                    vv01 = 0;
                }
                hrt = hrt + ((char)(vv01 + 48)).ToString();
                dbg_text += hrt;


            }

            // Recomputes hrt outside the type branches so that the stacked forms also get the
            // 14-digit text.
            vv00 = 0;
            vv01 = 0;

            hrt = "000000000000" + content;
            hrt = hrt.Substring(hrt.Length - 13, 13);

            for (i = 0; i < 13; i++)
            {
                vv00 += hrt[i] - 48;
                if (((i & 1) == 0))
                {
                    vv00 += 2 * (hrt[i] - 48);
                }

            }
            vv01 = 10 - (vv00 % 10);
            if (vv01 == 10)
            {
                vv01 = 0;
            }
            hrt = hrt + ((char)(vv01 + 48)).ToString();


            // Create the STACKED symbol
            if (SymbolType == Pelrira.BarCode.GS1_DataBar_14.DatabarType.STACKED)
            {
                // Top row of the stacked form: elements 0–22 (left guards, character 0, left
                // finder and character 1) laid out on row 0 from column 0, starting with a space.
                // Both bars and spaces are written explicitly.
                segmentIndex = 0;
                foundOne = '0';
                for (i = 0; i < 23; i++)
                {
                    for (k = 0; k < segment[i]; k++)
                    {
                        if (foundOne == '1')
                        {
                            setGridModule(gridMaxRow, segmentIndex);
                        }
                        else
                        {
                            unsetGridModule(gridMaxRow, segmentIndex);
                        }
                        segmentIndex++;
                    }
                    if (foundOne == '1')
                    {
                        foundOne = '0';
                    }
                    else
                    {
                        foundOne = '1';
                    }
                }
                // Closes the top row with a bar at column 48 and a space at column 49.
                setGridModule(gridMaxRow, segmentIndex);
                unsetGridModule(gridMaxRow, segmentIndex + 1);

                // The bottom row is two rows down; the row between becomes the separator.
                gridMaxRow = gridMaxRow + 2;

                // The bottom row begins with a bar at column 0 and a space at column 1. Elements
                // 23–45 follow from column 2 starting with a bar, so this row also ends at column
                // 50.
                setGridModule(gridMaxRow, 0);
                unsetGridModule(gridMaxRow, 1);

                segmentIndex = 0;
                foundOne = '1';
                for (i = 23; i < 46; i++)
                {
                    for (k = 0; k < segment[i]; k++)
                    {
                        if (foundOne == '1')
                        {
                            setGridModule(gridMaxRow, segmentIndex + 2);
                        }
                        else
                        {
                            unsetGridModule(gridMaxRow, segmentIndex + 2);
                        }
                        segmentIndex++;
                    }


                    if (foundOne == '1')
                    {
                        foundOne = '0';
                    }
                    else
                    {
                        foundOne = '1';
                    }
                }
                // Builds the separator row from columns 4–45. Where top and bottom agree, the
                // module is set only if both are spaces. Where they differ, it is set only if the
                // module to its left is not set, so disagreement runs alternate.
                for (i = 4; i < 46; i++)
                {
                    if (gridModuleIsSet(gridMaxRow - 2, i) == gridModuleIsSet(gridMaxRow, i))
                    {
                        if (!gridModuleIsSet(gridMaxRow - 2, i))
                        {
                            setGridModule(gridMaxRow - 1, i);
                        }
                    }
                    else
                    {
                        if (!gridModuleIsSet(gridMaxRow - 1, i - 1))
                        {
                            setGridModule(gridMaxRow - 1, i);
                        }
                    }
                }

                //Separator for GS1 Databar Limited Stacked:
                if (linkageFlag)
                {
                    // In this branch the linkage separator inverts row 0 across only columns 4–45,
                    // with the same alternation over 16–31.
                    for (i = 4; i < 46; i++)
                    {
                        seperator[i] = !grid[0, i];
                    }
                    foundOne = '1';
                    for (i = 16; i < 32; i++)
                    {
                        if (!grid[0, i])
                        {
                            if (foundOne == '1')
                            {
                                seperator[i] = true;
                                foundOne = '0';
                            }
                            else
                            {
                                seperator[i] = false;
                                foundOne = '1';
                            }
                        }
                        else
                        {
                            seperator[i] = false;
                            foundOne = '1';
                        }
                    }
                }
                // The stacked form ends with three rows (top, separator, bottom) and a width of at
                // least 50 columns.
                gridMaxRow++;
                if (gridMaxCol < 50)
                {
                    gridMaxCol = 50;
                }
            }

            // Create two rows for STACKED_OMNIDIRECTIONAL
            if (SymbolType == Pelrira.BarCode.GS1_DataBar_14.DatabarType.STACKED_OMNIDIRECTIONAL)
            {
                // Same top row as the stacked form, but with three separator rows: the bottom row
                // is placed four rows below.
                segmentIndex = 0;
                foundOne = '0';
                for (i = 0; i < 23; i++)
                {
                    for (k = 0; k < segment[i]; k++)
                    {
                        if (foundOne == '1')
                        {
                            setGridModule(gridMaxRow, segmentIndex);
                        }
                        else
                        {
                            unsetGridModule(gridMaxRow, segmentIndex);
                        }
                        segmentIndex++;
                    }

                    foundOne = (foundOne == '1') ? '0' : '1';
                }

                setGridModule(gridMaxRow, segmentIndex);
                unsetGridModule(gridMaxRow, segmentIndex + 1);

                // Rows 1–3 sit between the top row 0 and the bottom row 4.
                gridMaxRow = gridMaxRow + 4;

                setGridModule(gridMaxRow, 0);
                unsetGridModule(gridMaxRow, 1);

                segmentIndex = 0;
                foundOne = '1';
                for (i = 23; i < 46; i++)
                {
                    for (k = 0; k < segment[i]; k++)
                    {
                        if (foundOne == '1')
                        {
                            setGridModule(gridMaxRow, segmentIndex + 2);
                        }
                        else
                        {
                            unsetGridModule(gridMaxRow, segmentIndex + 2);
                        }
                        segmentIndex++;
                    }


                    if (foundOne == '1')
                    {
                        foundOne = '0';
                    }
                    else
                    {
                        foundOne = '1';
                    }
                }
                // The middle separator row sets every odd column from 5 to 45, giving a one-module
                // checker pattern.
                for (i = 5; i < 46; i = i + 2)
                {
                    setGridModule(gridMaxRow - 2, i);
                }
                // The row under the top row starts as the inverse of the top row across columns
                // 4–45.
                for (i = 4; i < 46; i++)
                {
                    if (!(gridModuleIsSet(gridMaxRow - 4, i)))
                    {
                        setGridModule(gridMaxRow - 3, i);
                    }
                }
                // Within columns 17–32, runs of top-row spaces are made to alternate set and
                // cleared, and each top-row bar column is cleared and restarts the alternation.
                foundOne = '1';
                for (i = 17; i < 33; i++)
                {
                    if (!(gridModuleIsSet(gridMaxRow - 4, i)))
                    {
                        if (foundOne == '1')
                        {
                            setGridModule(gridMaxRow - 3, i);
                            foundOne = '0';
                        }
                        else // foundOne == '0'
                        {
                            unsetGridModule(gridMaxRow - 3, i);
                            foundOne = '1';
                        }
                    }
                    else
                    {
                        unsetGridModule(gridMaxRow - 3, i);
                        foundOne = '1';
                    }
                }
                // The row above the bottom row is the inverse of the bottom row across columns
                // 4–45.
                for (i = 4; i < 46; i++)
                {
                    if (!(gridModuleIsSet(gridMaxRow, i)))
                    {
                        setGridModule(gridMaxRow - 1, i);
                    }
                }
                // The same alternation as above, applied to columns 16–31 against the bottom row.
                foundOne = '1';
                for (i = 16; i < 32; i++)
                {
                    if (!(gridModuleIsSet(gridMaxRow, i)))
                    {
                        if (foundOne == '1')
                        {
                            setGridModule(gridMaxRow - 1, i);
                            foundOne = '0';
                        }
                        else // foundOne == '0'
                        {
                            unsetGridModule(gridMaxRow - 1, i);
                            foundOne = '1';
                        }
                    }
                    else
                    {
                        unsetGridModule(gridMaxRow - 1, i);
                        foundOne = '1';
                    }
                }

                if (gridMaxCol < 50)
                {
                    gridMaxCol = 50;
                }

                //Separator for GS1 Databar Limited Stacked:
                if (linkageFlag)
                {
                    for (i = 4; i < 46; i++)
                    {
                        seperator[i] = !grid[0, i];
                    }
                    foundOne = '1';
                    for (i = 16; i < 32; i++)
                    {
                        if (!grid[0, i])
                        {
                            if (foundOne == '1')
                            {
                                seperator[i] = true;
                                foundOne = '0';
                            }
                            else
                            {
                                seperator[i] = false;
                                foundOne = '1';
                            }
                        }
                        else
                        {
                            seperator[i] = false;
                            foundOne = '1';
                        }
                    }
                }

                // gridMaxRow becomes 5: two symbol rows and three separator rows.
                gridMaxRow++;

            }

            // One pattern and one height per grid row, plus the leading separator row when linkage
            // is on.
            pattern = new string[gridMaxRow + databar_limited_offset];
            row_height = new int[gridMaxRow + databar_limited_offset];


            // The separator row is turned into a 0/1 string of gridMaxCol modules, passed through
            // cm.bin2pat and given a height of one unit.
            if (linkageFlag) //needed for GS1 DataBar Linkage by the Stacked Omnidirectional
            {
                string pString;
                pString = "";
                for (k = 0; k < gridMaxCol; k++)
                {
                    if (seperator[k])
                    {
                        pString = pString + "1";
                    }
                    else
                    {
                        pString = pString + "0";
                    }
                }
                pattern[0] = cm.bin2pat(pString);
                row_height[0] = 1;
            }

            // Each grid row becomes a string of '1' for bar and '0' for space before cm.bin2pat.
            // The drawing code then reads every character of the result as a one-digit width.
            for (i = 0; i < gridMaxRow; i++)
            {
                string pString;
                pString = "";
                for (k = 0; k < gridMaxCol; k++)
                {
                    if (grid[i, k])
                    {
                        pString = pString + "1";
                    }
                    else
                    {
                        pString = pString + "0";
                    }
                }
                pattern[i + databar_limited_offset] = cm.bin2pat(pString);
            }

            // A height of -1 marks a row whose height the drawing code derives from the requested
            // height instead of a fixed number of units.
            if (SymbolType == Pelrira.BarCode.GS1_DataBar_14.DatabarType.OMNIDIRECTIONAL)
            {
                row_height[databar_limited_offset] = -1;
            }


            // The stacked rows take 5, 1 and 7 units, 13 in total; pDraw divides by this total.
            if (SymbolType == Pelrira.BarCode.GS1_DataBar_14.DatabarType.STACKED)
            {
                row_height[databar_limited_offset] = 5;
                row_height[1 + databar_limited_offset] = 1;
                row_height[2 + databar_limited_offset] = 7;
            }

            // The two symbol rows share the remaining height and each of the three separator rows
            // takes one unit.
            if (SymbolType == Pelrira.BarCode.GS1_DataBar_14.DatabarType.STACKED_OMNIDIRECTIONAL)
            {
                row_height[databar_limited_offset] = -1;
                row_height[1 + databar_limited_offset] = 1;
                row_height[2 + databar_limited_offset] = 1;
                row_height[3 + databar_limited_offset] = 1;
                row_height[4 + databar_limited_offset] = -1;
            }

            if (linkageFlag)
            {
                gridMaxRow++;
            }
            
            return true;
        }

        /// <summary>
        /// Returns C(n, r), the number of ways to choose r of n. It multiplies n, n-1, … down to
        /// the larger of r and n-r plus 1, and divides by 1, 2, … delta along the way. Example:
        /// C(5,2) computes 5/1 = 5, then 5*4/2 = 10.
        /// </summary>
        private int getCombinations(int n, int r)
        {
            int val, j, i, c, delta;

            if ((n - r) > r)
            {
                delta = r;
                c = n - r;
            }
            else
            {
                delta = n - r;
                c = r;
            }
            val = 1;
            j = 1;

            // Dividing after each multiplication keeps the intermediate values small, and the
            // division stays exact because each product of j consecutive integers is divisible by
            // j!.
            for (i = n; i > c; i--)
            {
                val = val * i;
                if (j <= delta)
                {
                    val = val / j;
                    j++;
                }
            }

            // Divisors not used in the loop are applied here.
            while (j <= delta)
            {
                val = val / j;
                j++;
            }
            return val;
        }

        /// <summary>
        /// Converts val into widths for a number of elements that together take n modules, each no
        /// wider than maxWidth. With noNarrow 0, sets in which no element is width 1 are excluded.
        /// Results go to widths[0..elements-1].
        /// </summary>
        private void getWidths(int val, int n, int elements, int maxWidth, int noNarrow)
        {
            int a, b, i, j, lessVal;
            int narrowMask = 0;

            // Decides one element width per pass, trying widths b = 1, 2, … in order.
            for (a = 0; a < elements - 1; ++a)
            {
                b = 1;
                narrowMask |= (1 << a);
                while (true)
                {
                    // lessVal starts as the number of ways to fill the remaining elements if the
                    // current element takes width b.
                    lessVal = getCombinations(n - b - 1, elements - a - 2);
                    // When a narrow element is required and none has been placed yet, combinations
                    // that would leave no width-1 element are subtracted.
                    if (noNarrow == 0 && (narrowMask == 0) && n - b - (elements - a - 1) >= (elements - a - 1))
                    {
                        lessVal -= getCombinations(n - b - (elements - a), elements - a - 2);
                    }
                    // Combinations in which a remaining element would exceed maxWidth are removed.
                    // With one element left, that happens only when the remainder n - b itself
                    // exceeds maxWidth.
                    if ((elements - a - 1) > 1)
                    {
                        int lessVal2 = 0;
                        for (i = n - b - (elements - a - 2); i > maxWidth; i--)
                        {
                            lessVal2 += getCombinations(n - b - i - 1, elements - a - 3);
                        }
                        lessVal -= lessVal2 * (elements - 1 - a);
                    }
                    else if (n - b > maxWidth)
                    {
                        lessVal--;
                    }
                    // val is reduced by each width's count until it goes negative; the width that
                    // crossed zero is chosen and its count is added back.
                    val -= lessVal;
                    if (val < 0)
                        break;
                    b++;
                    // Once b passes 1 this element is no longer narrow, so its bit is cleared from
                    // narrowMask.
                    narrowMask &= ~(1 << a);
                }
                val += lessVal;
                n -= b;
                widths[a] = b;
            }
            // The last element takes whatever modules remain, so the widths always sum to the
            // original n.
            widths[a] = n;
        }

        /// <summary>
        /// The grid accessors index grid directly; columns must stay below 100 and rows below 5.
        /// </summary>
        private void setGridModule(int row, int column)
        {
            grid[row, column] = true;
        }

        private void unsetGridModule(int row, int column)
        {
            grid[row, column] = false;
        }

        private bool gridModuleIsSet(int row, int column)
        {
            return grid[row, column];
        }

        /// <summary>
        /// SkipTags 描画に使用
        /// </summary>
        /// <param name="code">描画内容</param>
        public void Draw(string code)
        {
        }

        /// <summary>
        /// Local Stantard
        /// </summary>
        /// <param name="code">描画内容</param>
        /// <param name="x">位置</param>
        /// <param name="y">位置</param>
        /// <param name="width">コード全体の横幅</param>
        /// <param name="height">コード全体の縦幅</param>
        public void Draw(string code, float x, float y, float width, float height)
        {
            // The fields are assigned before validation, so an early return still leaves them
            // holding the new values.
            pX = x;
            pY = y;
            pCode = code;
            pWidth = width;
            pHeight = height;

            // A null or empty code, or a non-positive height or width, draws nothing and raises no
            // error.
            if (pCode == null)
                return;

            if (pCode == "")
                return;

            if (pHeight <= 0)
                return;

            if (pWidth <= 0)
                return;

            // Only this point reaches encode, so input errors surface as exceptions from pDraw.
            pDraw();
        }


        /// <summary>
        /// Local Stantard
        /// </summary>
        /// <param name="code">描画内容</param>
        /// <param name="x">位置</param>
        /// <param name="y">位置</param>
        /// <param name="width">コード全体の横幅</param>
        /// <param name="height">コード全体の縦幅</param>
        public void DrawDirect(string code, float x, float y, float width, float height)
        {
            pX = x;
            pY = y;
            pCode = code;
            pWidth = width;
            pHeight = height;

            if (pCode == null)
                return;

            if (pCode == "")
                return;

            if (pHeight <= 0)
                return;

            if (pWidth <= 0)
                return;

            pDrawDirect();
        }

        /// <summary>
        /// Delicate
        /// </summary>
        /// <param name="code">描画内容</param>
        /// <param name="x">位置</param>
        /// <param name="y">位置</param>
        /// <param name="minLineWidth">狭い幅の線の幅の太さ</param>
        /// <param name="height">バーの高さ</param>
        public void DrawDelicate(string code, float x, float y, float minLineWidth, float height)
        {
            // This entry point checks minLineWidth instead of width and leaves pWidth unchanged.
            pX = x;
            pY = y;
            pCode = code;
            pMinLineWidth = minLineWidth;
            pHeight = height;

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

        /// <summary>
        /// Local Stantard
        /// </summary>
        private void pDraw()
        {
            // The rotation pivots on the bottom-left corner of the requested box, scaled by
            // pScale, and the scale transform then applies to all later drawing.
            contents_.Rotate(pAngle, pX * pScale, (pY * pScale) + (pHeight * pScale));
            contents_.ScaleTransform(pScale, pScale);

            // Upper-casing has no effect on the digits that encode accepts.
            string s = pCode.ToUpper();

            int h = (int)pHeight;
            // The module width is fixed at 2 here whatever DrawDelicate stored, and both passes
            // below use it.
            pMinLineWidth = 2;

            // Rejected input throws with error_msg before any bitmap is created; the rotation and
            // scale above have already been sent to contents_.
            if (!encode(s))
            {
                throw new Exception(error_msg);
            }

            float p_Width_ = 0;
            float p_Height_ = 0;
            // One height per pattern row, recomputed in each pass.
            float[] rowh = new float[row_height.Length];

            float[] multi_y = new float[2];

            // The first pass only measures. The bitmap width is the module sum of a row times
            // pMinLineWidth (p_Width_ restarts for every row, so the last row decides), and the
            // height is the sum of row heights.
            for (int jj = 0; jj < pattern.Length; jj++)
            {
                p_Width_ = 0;

                if (SymbolType == Pelrira.BarCode.GS1_DataBar_14.DatabarType.OMNIDIRECTIONAL)
                {
                    rowh[0] = h;
                }

                if (SymbolType == Pelrira.BarCode.GS1_DataBar_14.DatabarType.STACKED)
                {
                    rowh[jj] = pMinLineWidth * row_height[jj];
                }
                
                if (SymbolType == Pelrira.BarCode.GS1_DataBar_14.DatabarType.STACKED_OMNIDIRECTIONAL)
                {
                    rowh[jj] = pMinLineWidth * row_height[jj];

                    // Example for the stacked omnidirectional form: h = 50 gives (50 - 6) / 2 = 22
                    // per symbol row, and with three rows of 2 the total is 50.
                    if (rowh[jj] < 0) // row_height が -1 の時だけ
                    {
                        rowh[jj] = (h - pMinLineWidth * 3 ) / 2;
                        multi_y[1] = rowh[jj];
                    }
                    else
                    {
                        multi_y[0] = rowh[jj];
                    }
                }

                // Each character is parsed as a single-digit width, so a run wider than 9 modules
                // would not fit this format.
                for (int ii = 0; ii < pattern[jj].Length; ii++)
                {
                    int wid = int.Parse(pattern[jj].Substring(ii, 1));
                    p_Width_ += wid * pMinLineWidth;
                }
                p_Height_ += rowh[jj];



            }


            System.Drawing.Brush b = System.Drawing.Brushes.Black;
            System.Drawing.Brush wb = System.Drawing.Brushes.White;
            // Float sizes are truncated to whole pixels for the bitmap.
            System.Drawing.Image img = new System.Drawing.Bitmap((int)p_Width_, (int)p_Height_);
            System.Drawing.Graphics gp = System.Drawing.Graphics.FromImage(img);

            gp.PageUnit = System.Drawing.GraphicsUnit.Pixel;
            // The bitmap is filled white first so that only bars need painting.
            gp.FillRectangle(wb, 0, 0, img.Width, img.Height);

            float pwidth = 0;
            float pheight = 0;

            pwidth = p_Width_;
            pheight = p_Height_;

            p_Width_ = 0;
            p_Height_ = 0;

            // The second pass paints each row at a running x and y offset, using the heights
            // worked out again below.
            for (int jj = 0; jj < pattern.Length; jj++)
            {
                p_Width_ = 0;
                if (SymbolType == Pelrira.BarCode.GS1_DataBar_14.DatabarType.OMNIDIRECTIONAL)
                {
                    rowh[0] = h;
                }


                if (SymbolType == Pelrira.BarCode.GS1_DataBar_14.DatabarType.STACKED)
                {
                    // The stacked height is split into 13 units (5 + 1 + 7). Example: a measured
                    // height of 26 gives 2 per unit, so the rows are 10, 2 and 14.
                    float _h = (float)pheight / 13f;
                    rowh[jj] = row_height[jj] * _h;
                }

                if (SymbolType == Pelrira.BarCode.GS1_DataBar_14.DatabarType.STACKED_OMNIDIRECTIONAL)
                {
                    // The unit height is the requested width converted by cm.ToPixel, divided by
                    // the module count of the measured row (pwidth / pMinLineWidth). The -1 rows
                    // share what is left of h after three units.
                    float _h = cm.ToPixel(gp, pWidth) / (pwidth / pMinLineWidth);
                    rowh[jj] = row_height[jj] * _h;

                    if (rowh[jj] < 0) // row_height が -1 の時だけ
                    {
                        rowh[jj] = (h - _h * 3) / 2;
                    }
                }


                for (int ii = 0; ii < pattern[jj].Length; ii++)
                {
                    int wid = int.Parse(pattern[jj].Substring(ii, 1));
                    // Even positions are painted black and odd positions only advance x, so every
                    // row is treated as starting with a bar.
                    if (ii % 2 == 0)
                    {
                        gp.FillRectangle(b, p_Width_, p_Height_, (wid * pMinLineWidth), rowh[jj]);
                        p_Width_ += wid * pMinLineWidth;
                    }
                    else
                    {
                        p_Width_ += wid * pMinLineWidth;
                    }
                }
                p_Height_ += rowh[jj];
            }

            // The bitmap is fitted into the requested rectangle, so its pixel size sets only the
            // resolution, not the size on the page.
            contents_.DrawImage_QR(img, pX, pY, pWidth, pHeight);

            if (pTw == true)
            {
                // The text is "(01)" followed by the 14 digits of hrt, 18 characters in all, drawn
                // one at a time.
                string m = "(01)" + hrt;
                // The spacing spreads the 18 characters over the requested width, less the font
                // size converted by cm.PointTo and 0.1 converted by cm.CmTo, in 17 equal steps.
                float moziV = (pWidth - cm.PointTo(gp, pFont.SizeInPoints) - cm.CmTo(gp, 0.1f)) / (m.Length - 1);

                for (int i = 0; i < m.Length; i++)
                {
                    contents_.DrawString(m.Substring(i, 1), pFont, b, pX + (i * moziV) + cm.CmTo(gp, 0.05f), pY + pHeight + 1);
                }


            }

            // The Graphics object is disposed before the bitmap it was created from.
            gp.Dispose();
            img.Dispose();

        }

        private void pDrawDirect()
        {
            contents_.Rotate(pAngle, pX * pScale, (pY * pScale) + (pHeight * pScale));
            contents_.ScaleTransform(pScale, pScale);

            string s = pCode.ToUpper();

            if (!encode(s))
            {
                throw new Exception(error_msg);
            }

            float p_Width_ = 0;
            float p_Height_ = 0;
            // This local shadows the field, so in the first pass the widths and fixed heights are
            // counted in modules and units.
            int pMinLineWidth = 1;
            float[] rowh = new float[row_height.Length];

            for (int jj = 0; jj < pattern.Length; jj++)
            {
                p_Width_ = 0;

                if (SymbolType == Pelrira.BarCode.GS1_DataBar_14.DatabarType.OMNIDIRECTIONAL)
                {
                    rowh[0] = pHeight;
                }

                if (SymbolType == Pelrira.BarCode.GS1_DataBar_14.DatabarType.STACKED)
                {
                    rowh[jj] = pMinLineWidth * row_height[jj];
                }

                if (SymbolType == Pelrira.BarCode.GS1_DataBar_14.DatabarType.STACKED_OMNIDIRECTIONAL)
                {
                    rowh[jj] = pMinLineWidth * row_height[jj];
                    if (rowh[jj] < 0) // row_height が -1 の時だけ
                    {
                        rowh[jj] = (pHeight - pMinLineWidth * 3) / 2;
                    }
                }

                for (int ii = 0; ii < pattern[jj].Length; ii++)
                {
                    int wid = int.Parse(pattern[jj].Substring(ii, 1));
                    p_Width_ += wid * pMinLineWidth;
                }
                p_Height_ += rowh[jj];



            }

            System.Drawing.Brush b = System.Drawing.Brushes.Black;
            System.Drawing.Brush wb = System.Drawing.Brushes.White;

            // _Division is the whole number of pixels per module that fits the requested width.
            // Example: pWidth 200 with a 96-module row gives 2. A width below the module count
            // gives 0, and the Bitmap constructor then throws.
            int _Division = (int)(pWidth / p_Width_);

            System.Drawing.Image img;

            // Only the stacked form takes its height from the fixed units (13 times _Division);
            // the other forms use the requested height directly.
            if (SymbolType == Pelrira.BarCode.GS1_DataBar_14.DatabarType.STACKED)
            {
                img = new System.Drawing.Bitmap((int)p_Width_ * _Division, (int)p_Height_ * _Division);
            }
            else
            {
                img = new System.Drawing.Bitmap((int)p_Width_ * _Division, (int)pHeight);
            }
                        
            System.Drawing.Graphics gp = System.Drawing.Graphics.FromImage(img);

            gp.PageUnit = System.Drawing.GraphicsUnit.Pixel;
            gp.FillRectangle(wb, 0, 0, img.Width, img.Height);


            p_Width_ = 0;
            p_Height_ = 0;

            for (int jj = 0; jj < pattern.Length; jj++)
            {
                p_Width_ = 0;

                if (SymbolType == Pelrira.BarCode.GS1_DataBar_14.DatabarType.OMNIDIRECTIONAL)
                {
                    rowh[0] = pHeight;
                }

                if (SymbolType == Pelrira.BarCode.GS1_DataBar_14.DatabarType.STACKED)
                {
                    // Fixed-height rows are scaled by the same pixels-per-module value used for
                    // the widths.
                    rowh[jj] = _Division * row_height[jj];
                }

                if (SymbolType == Pelrira.BarCode.GS1_DataBar_14.DatabarType.STACKED_OMNIDIRECTIONAL)
                {
                    rowh[jj] = _Division * row_height[jj];
                    if (rowh[jj] < 0) // row_height が -1 の時だけ
                    {
                        // The -1 rows share the requested height left after three separator rows
                        // of _Division pixels each.
                        rowh[jj] = (pHeight - _Division * 3) / 2;
                    }
                }


                for (int ii = 0; ii < pattern[jj].Length; ii++)
                {
                    int wid = int.Parse(pattern[jj].Substring(ii, 1));
                    if (ii % 2 == 0)
                    {
                        gp.FillRectangle(b, p_Width_, p_Height_, (wid * _Division), rowh[jj]);
                        p_Width_ += wid * _Division;
                    }
                    else
                    {
                        p_Width_ += wid * _Division;
                    }
                }
                p_Height_ += rowh[jj];
            }

            float _pHeight = p_Height_;
            // Unlike pDraw, the image is placed at its painted pixel size, which can be narrower
            // than the requested width, and the text is laid out against that size.
            contents_.DrawImage_QR(img, pX, pY, p_Width_, p_Height_);

            if (pTw == true)
            {
                string m = "(01)" + hrt;
                // The spacing is computed as in pDraw but from the painted width, and the text
                // baseline sits one unit below the painted height.
                float moziV = (p_Width_ - cm.PointTo(gp, pFont.SizeInPoints) - cm.CmTo(gp, 0.1f)) / (m.Length - 1);

                for (int i = 0; i < m.Length; i++)
                {
                    contents_.DrawString(m.Substring(i, 1), pFont, b, pX + (i * moziV) + cm.CmTo(gp, 0.05f), pY + _pHeight + 1);
                }


            }

            gp.Dispose();
            img.Dispose();
        }

        /// <summary>
        /// Delicate
        /// </summary>
        private void pDrawDelicate()
        {
        }

        public float ImgDpi
        {
            get;
            set;
        }	// 展開するイメージのDPI

        public System.Drawing.GraphicsUnit ImgDrawUnit
        {
            get;
            set;
        }	//展開するイメージの単位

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
