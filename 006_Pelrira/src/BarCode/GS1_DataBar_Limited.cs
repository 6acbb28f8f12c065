using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using System.Text.RegularExpressions;

namespace Pelrira.BarCode
{
    /// <summary>
    /// The modules of one GS1 DataBar symbol, row by row, shared by the screen and PDF writers of
    /// DataBar Limited and Expanded. A row is a pattern of modules, "1" dark and "0" light, from the
    /// left edge; its height is in modules, or -1 for a bar row, which takes an even share of the
    /// height that the one-module separator rows leave.
    /// </summary>
    internal class DataBarSymbol
    {
        internal readonly List<string> Rows = new List<string>();
        internal readonly List<int> Heights = new List<int>();
        /// <summary>Width in modules, the light modules after the last bar included.</summary>
        internal int Modules;
        /// <summary>Human-readable text, e.g. "(01)15012345678907".</summary>
        internal string Text = "";
        /// <summary>Value of the check character.</summary>
        internal int Check;

        /// <summary>
        /// Adds a row of elements that alternate light and dark, the first of the colour given.
        /// </summary>
        internal static string ElementsToModules(IList<int> elements, bool firstDark)
        {
            StringBuilder s = new StringBuilder();
            bool dark = firstDark;
            foreach (int w in elements)
            {
                s.Append(dark ? '1' : '0', w);
                dark = !dark;
            }
            return s.ToString();
        }

        internal void AddRow(string modules, int height)
        {
            Rows.Add(modules);
            Heights.Add(height);
            Modules = Math.Max(Modules, modules.Length);
        }

        /// <summary>Height of each row for a module width and a total height.</summary>
        internal float[] RowHeights(float module, float height)
        {
            int bars = 0;
            float fixedHeight = 0f;
            foreach (int h in Heights)
            {
                if (h < 0) bars++;
                else fixedHeight += h * module;
            }
            float share = bars > 0 ? Math.Max(module, (height - fixedHeight) / bars) : 0f;
            float[] result = new float[Heights.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = Heights[i] < 0 ? share : Heights[i] * module;
            }
            return result;
        }

        /// <summary>
        /// Lays the rows out from (x, y) and calls fill for every run of dark modules. Gives the
        /// bottom of the last row.
        /// </summary>
        internal float Layout(float x, float y, float module, float height, Action<RectangleF> fill)
        {
            float[] heights = RowHeights(module, height);
            for (int r = 0; r < Rows.Count; r++)
            {
                string row = Rows[r];
                for (int i = 0; i < row.Length; i++)
                {
                    if (row[i] != '1') continue;
                    int start = i;
                    while (i + 1 < row.Length && row[i + 1] == '1') i++;
                    fill(new RectangleF(x + start * module, y, (i - start + 1) * module, heights[r]));
                }
                y += heights[r];
            }
            return y;
        }

        /// <summary>
        /// Element widths of a DataBar character from its value: the group whose range holds the
        /// value gives the modules and widest element of the odd and even elements; the value is
        /// split into an odd and an even part (quotient and remainder of the even combination
        /// count), and each part gives its widths through the width routine of GS1_DataBar_14.
        /// Odd elements take the even places of the result, even elements the odd places.
        /// </summary>
        internal static int[] CharacterWidths(int value, int elements, int[] groupStart, int[] evenCount,
            int[] oddModules, int[] evenModules, int[] oddWidest, int[] evenWidest, int oddNoNarrow)
        {
            int g = groupStart.Length - 1;
            while (value < groupStart[g]) g--;
            int half = elements / 2;
            int[] odd = new int[half];
            int[] even = new int[half];
            GS1_DataBar_14.getWidths((value - groupStart[g]) / evenCount[g], oddModules[g], half, oddWidest[g], oddNoNarrow, odd);
            GS1_DataBar_14.getWidths((value - groupStart[g]) % evenCount[g], evenModules[g], half, evenWidest[g], 1 - oddNoNarrow, even);
            int[] widths = new int[elements];
            for (int i = 0; i < half; i++)
            {
                widths[2 * i] = odd[i];
                widths[2 * i + 1] = even[i];
            }
            return widths;
        }
    }

    /// <summary>
    /// GS1 DataBar Limited (ISO/IEC 24724) on a Graphics or into an image file. The code is the
    /// GTIN without its check digit, up to 13 digits (zeros are put in front), whose first digit
    /// is 0 or 1; the check digit is worked out and shown in the text "(01)" + 14 digits. Draw fits
    /// the symbol into the box, DrawDelicate takes the module width, DrawDirect whole device pixels
    /// per module.
    /// </summary>
    internal class GS1_DataBar_Limited : ModuleBarcodeBase<DataBarSymbol>
    {
        // Character groups of ISO/IEC 24724 for DataBar Limited: first value, combinations of
        // the even elements, modules and widest element of the odd and of the even elements.
        private static readonly int[] groupStart = { 0, 183064, 820064, 1000776, 1491021, 1979845, 1996939 };
        private static readonly int[] evenCount = { 28, 728, 6454, 203, 2408, 1, 16632 };
        private static readonly int[] oddModules = { 17, 13, 9, 15, 11, 19, 7 };
        private static readonly int[] evenModules = { 9, 13, 17, 11, 15, 7, 19 };
        private static readonly int[] oddWidest = { 6, 5, 3, 5, 4, 8, 1 };
        private static readonly int[] evenWidest = { 3, 4, 6, 4, 5, 1, 8 };

        /// <summary>
        /// The 89 check characters, in the order of their values: 14 element widths each (18
        /// modules), from the light element next to the left character.
        /// </summary>
        private static readonly string[] checkCharacters = {
            "11111111113311", "11111111123211", "11111111133111", "11111112113211", "11111112123111", "11111113113111",
            "11111211113211", "11111211123111", "11111212113111", "11111311113111", "11121111113211", "11121111123111",
            "11121112113111", "11121211113111", "11131111113111", "12111111113211", "12111111123111", "12111112113111",
            "12111211113111", "12121111113111", "13111111113111", "11111111212311", "11111111222211", "11111111232111",
            "11111112212211", "11111112222111", "11111113212111", "11111211212211", "11111211222111", "11111212212111",
            "11111311212111", "11121111212211", "11121111222111", "11121112212111", "11121211212111", "11131111212111",
            "12111111212211", "12111111222111", "12111112212111", "12111211212111", "12121111212111", "13111111212111",
            "11111111311311", "11111111321211", "11111112311211", "11121111311211", "12111111311211", "11111121112311",
            "11111121122211", "11111121132111", "11111122112211", "11121121112211", "11121121122111", "11121122112111",
            "11121221112111", "11131121112111", "12111121112211", "12111121122111", "12121121112111", "11112111112311",
            "11112111122211", "11112111132111", "11112112112211", "11112112122111", "11112211112211", "12112111112211",
            "12112111122111", "12112112112111", "12112211112111", "12122111112111", "13112111112111", "11211111112311",
            "11211111122211", "11211111132111", "11211112112211", "11211112122111", "11211113112111", "11211211112211",
            "11211211122111", "11221111112211", "21111111122211", "21111111132111", "21111112112211", "21111112122111",
            "21111113112111", "21111211122111", "21111212112111", "21121111122111", "21111111221211" };

        /// <summary>The text is evenly spaced unless TextKintou is set false.</summary>
        public GS1_DataBar_Limited(Graphics g) : base(g)
        {
            pKintou = true;
        }

        public GS1_DataBar_Limited(string imgFilePath, ImageFormat imgFormat) : base(imgFilePath, imgFormat)
        {
            pKintou = true;
        }

        /// <summary>The modules of a code; GS1_DataBar_Expanded encodes its own kind.</summary>
        internal virtual DataBarSymbol Encode(string code)
        {
            return EncodeLimited(code);
        }

        /// <summary>
        /// DataBar Limited: the 13 digits are split in base 2013571 into a left and a right
        /// character of 14 elements (26 modules); the check character (one of 89, 18 modules)
        /// is the sum of the element widths weighted 3^0 .. 3^27 modulo 89, left character first.
        /// Row: left guard (light 1, dark 1), left, check, right, right guard (light 1, dark 1)
        /// and 5 light modules, 79 in all.
        /// </summary>
        internal static DataBarSymbol EncodeLimited(string code)
        {
            if (code.Length > 13)
            {
                throw new Exception("Input too long");
            }
            if (!Regex.IsMatch(code, "^[0-9]+$"))
            {
                throw new Exception("Invalid characters in input");
            }
            string gtin = code.PadLeft(13, '0');
            if (gtin[0] > '1')
            {
                throw new Exception("Input out of range (the first of 13 digits must be 0 or 1)");
            }
            long value = long.Parse(gtin);
            int[] left = CharacterWidths((int)(value / 2013571));
            int[] right = CharacterWidths((int)(value % 2013571));
            int sum = 0;
            int weight = 1;
            foreach (int[] character in new int[][] { left, right })
            {
                foreach (int w in character)
                {
                    sum += w * weight;
                    weight = weight * 3 % 89;
                }
            }
            DataBarSymbol symbol = new DataBarSymbol();
            symbol.Check = sum % 89;
            List<int> elements = new List<int> { 1, 1 };
            elements.AddRange(left);
            foreach (char c in checkCharacters[symbol.Check])
            {
                elements.Add(c - '0');
            }
            elements.AddRange(right);
            elements.Add(1);
            elements.Add(1);
            symbol.AddRow(DataBarSymbol.ElementsToModules(elements, false), -1);
            symbol.Modules += 5;
            symbol.Text = "(01)" + gtin + new CheckDigit().Modulus10W3(gtin);
            return symbol;
        }

        /// <summary>The 14 element widths of a Limited data character (0 to 2013570).</summary>
        internal static int[] CharacterWidths(int value)
        {
            return DataBarSymbol.CharacterWidths(value, 14, groupStart, evenCount, oddModules, evenModules, oddWidest, evenWidest, 1);
        }

        protected override DataBarSymbol Prepare(string st, int mode)
        {
            return Encode(st);
        }

        protected override float DelicateWidth(DataBarSymbol symbol)
        {
            return symbol.Modules * pMinLineWidth;
        }

        protected override void DrawSymbol(DataBarSymbol symbol, int mode)
        {
            float module = pMinLineWidth;
            if (mode == FIT)
            {
                module = pWidth / symbol.Modules;
            }
            else if (mode == DIRECT)
            {
                module = Math.Max(1f, (float)Math.Floor(pWidth / symbol.Modules));
            }
            float bottom = symbol.Layout(pX, pY, module, pHeight, r => pG.FillRectangle(Brushes.Black, r));

            if (pTw)
            {
                float textY = bottom + cm.CmTo(pG, 0.01f);
                string text = symbol.Text;
                if (pKintou)
                {
                    // Even spacing: the width, less one font size and 0.1 cm, over the gaps.
                    float pitch = (symbol.Modules * module - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (text.Length - 1);
                    for (int c = 0; c < text.Length; c++)
                    {
                        pG.DrawString(text.Substring(c, 1), pFont, Brushes.Black, pX + c * pitch + cm.CmTo(pG, 0.05f), textY);
                    }
                }
                else
                {
                    pG.DrawString(text, pFont, Brushes.Black, pX, textY);
                }
            }
            Util.DrawRedText(pG, pX, pY + pHeight - cm.PointTo(pG, 6f));
        }
    }
}
