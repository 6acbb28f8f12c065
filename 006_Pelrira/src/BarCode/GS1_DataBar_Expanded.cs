using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using System.Text.RegularExpressions;

namespace Pelrira.BarCode
{
    /// <summary>
    /// GS1 DataBar Expanded and Expanded Stacked (ISO/IEC 24724) on a Graphics or into an image
    /// file; it draws as GS1_DataBar_Limited does. The code is a GS1 element string, each
    /// application identifier in brackets, "(01)98898765432106(3202)012345(15)991231", or marked
    /// as in EAN128, "{FNC1}0198898765432106{AI}3202012345{AI}15991231", or plain as the designer
    /// writes it, "0198898765432106320201234515991231". SymbolType picks one row
    /// or rows of four segments.
    /// </summary>
    internal class GS1_DataBar_Expanded : GS1_DataBar_Limited
    {
        /// <summary>Segments (a character and half a finder) in each row of the stacked form.</summary>
        private const int SegmentsPerRow = 4;
        private const int FNC1 = -1;

        // Character groups of ISO/IEC 24724 for DataBar Expanded (17 modules, 0 to 4191).
        private static readonly int[] groupStart = { 0, 348, 1388, 2948, 3988 };
        private static readonly int[] evenCount = { 4, 20, 52, 104, 204 };
        private static readonly int[] oddModules = { 12, 10, 8, 6, 4 };
        private static readonly int[] evenModules = { 5, 7, 9, 11, 13 };
        private static readonly int[] oddWidest = { 7, 5, 4, 3, 1 };
        private static readonly int[] evenWidest = { 2, 4, 5, 6, 8 };

        /// <summary>Finder patterns A to F: the first four element widths (a fifth of 1 follows).</summary>
        private static readonly int[][] finders = {
            new int[] { 1, 8, 4, 1 }, new int[] { 3, 6, 4, 1 }, new int[] { 3, 4, 6, 1 },
            new int[] { 3, 2, 8, 1 }, new int[] { 2, 6, 5, 1 }, new int[] { 2, 2, 9, 1 } };

        /// <summary>Finder sequence of a symbol of 2 to 11 character pairs (0 = A ... 5 = F).</summary>
        private static readonly string[] sequences = {
            "00", "011", "0213", "04132", "041335", "0413455", "00112233", "001122344", "0011223455", "00112334455" };

        /// <summary>Application identifiers whose data has a set length (by their first two digits): no FNC1 follows them.</summary>
        private static readonly string[] predefinedLength = {
            "00", "01", "02", "03", "04", "11", "12", "13", "14", "15", "16", "17", "18", "19", "20",
            "31", "32", "33", "34", "35", "36", "41" };
        /// <summary>GS1's predefined element length (AI and data) of each of predefinedLength.</summary>
        private static readonly int[] predefinedTotal = { 20, 16, 16, 16, 18, 8, 8, 8, 8, 8, 8, 8, 8, 8, 4, 10, 10, 10, 10, 10, 10, 16 };

        private const string isoPunctuation = "!\"%&'()*+,-./:;<=>?_ ";

        public DatabarType SymbolType;

        public GS1_DataBar_Expanded(Graphics g) : base(g)
        {
            SymbolType = DatabarType.UNSTACKED;
        }

        public GS1_DataBar_Expanded(string imgFilePath, ImageFormat imgFormat) : base(imgFilePath, imgFormat)
        {
            SymbolType = DatabarType.UNSTACKED;
        }

        internal override DataBarSymbol Encode(string code)
        {
            return EncodeExpanded(code, SymbolType == DatabarType.STACKED);
        }

        /// <summary>
        /// DataBar Expanded: the element string becomes a bit string (linkage flag 0, encodation
        /// method, variable-length field, data, padding) cut into 12-bit data characters (3 to
        /// 21). A check character (211 × (characters − 4) + the weighted width sum modulo 211)
        /// comes first; the characters stand in pairs around the finder patterns of the sequence
        /// for the pair count, the right one of each pair mirrored.
        /// </summary>
        internal static DataBarSymbol EncodeExpanded(string code, bool stacked)
        {
            List<string[]> elements = ParseElements(code);
            StringBuilder text = new StringBuilder();
            StringBuilder bits = new StringBuilder("0");
            List<int> data = new List<int>();
            int first = 0;
            if (elements[0][0] == "01")
            {
                string gtin = elements[0][1];
                if (gtin.Length != 14 || !new Common().IsNumeric(gtin))
                {
                    throw new Exception("(01) must be followed by 14 digits");
                }
                if (new CheckDigit().Modulus10W3(gtin.Substring(0, 13)) != gtin.Substring(13))
                {
                    throw new Exception("Invalid check digit in (01)");
                }
                first = EncodeGtinMethod(elements, bits, data);
            }
            else
            {
                // Method "00": every element goes into the general-purpose field.
                bits.Append("00XX");
            }
            for (int e = 0; e < elements.Count; e++)
            {
                text.Append("(" + elements[e][0] + ")" + elements[e][1]);
                if (e < first)
                {
                    continue;
                }
                foreach (char c in elements[e][0] + elements[e][1])
                {
                    data.Add(c);
                }
                if (e < elements.Count - 1 && Array.IndexOf(predefinedLength, elements[e][0].Substring(0, 2)) < 0)
                {
                    data.Add(FNC1);
                }
            }
            bool numeric = EncodeGeneralPurpose(data, bits);

            int dataChars = Math.Max(3, (bits.Length + 11) / 12);
            if (dataChars > 21)
            {
                throw new Exception("Input too long");
            }
            // Variable-length field: odd count of symbol characters, more than 14 of them.
            int vls = bits.ToString().IndexOf('X');
            if (vls > 0)
            {
                bits[vls] = (dataChars + 1) % 2 == 1 ? '1' : '0';
                bits[vls + 1] = dataChars + 1 > 14 ? '1' : '0';
            }
            // Padding: a latch out of numeric mode, then 00100 over and over.
            StringBuilder pad = new StringBuilder(numeric ? "0000" : "");
            while (pad.Length < dataChars * 12 - bits.Length)
            {
                pad.Append("00100");
            }
            bits.Append(pad.ToString(0, dataChars * 12 - bits.Length));

            // Symbol characters: the check character, then the data characters.
            int[][] widths = new int[dataChars + 1][];
            for (int i = 1; i <= dataChars; i++)
            {
                widths[i] = CharacterWidths(Convert.ToInt32(bits.ToString((i - 1) * 12, 12), 2));
            }
            int pairs = (dataChars + 2) / 2;
            string sequence = sequences[pairs - 2];
            int sum = 0;
            for (int i = 1; i <= dataChars; i++)
            {
                int pair = i / 2;
                int row = 4 * (sequence[pair] - '0') + (pair % 2 == 0 ? 0 : 2) + (i % 2 == 0 ? 0 : 1) - 1;
                int weight = 1;
                for (int k = 0; k < 8 * row; k++)
                {
                    weight = weight * 3 % 211;
                }
                for (int j = 0; j < 8; j++)
                {
                    sum += widths[i][j] * weight;
                    weight = weight * 3 % 211;
                }
            }
            DataBarSymbol symbol = new DataBarSymbol();
            symbol.Check = 211 * (dataChars + 1 - 4) + sum % 211;
            widths[0] = CharacterWidths(symbol.Check);
            symbol.Text = text.ToString();

            // Each pair as modules: left character, finder, right character mirrored. The
            // colours alternate from a light first element of pair 0; each pair has an odd
            // number of elements, so the odd pairs start dark. The mask marks the 13 finder modules
            // that the separator rows of the stacked form treat apart.
            string[] blocks = new string[pairs];
            string[] masks = new string[pairs];
            for (int p = 0; p < pairs; p++)
            {
                List<int> el = new List<int>(widths[2 * p]);
                int[] f = finders[sequence[p] - '0'];
                int[] finder = p % 2 == 0 ? new int[] { f[0], f[1], f[2], f[3], 1 } : new int[] { 1, f[3], f[2], f[1], f[0] };
                el.AddRange(finder);
                if (2 * p + 1 <= dataChars)
                {
                    int[] right = (int[])widths[2 * p + 1].Clone();
                    Array.Reverse(right);
                    el.AddRange(right);
                }
                blocks[p] = DataBarSymbol.ElementsToModules(el, p % 2 == 1);
                masks[p] = new string('0', 17) + (p % 2 == 0 ? new string('1', 13) + "00" : "00" + new string('1', 13)) + new string('0', blocks[p].Length - 32);
            }
            int cols = stacked ? SegmentsPerRow / 2 : pairs;
            int rows = (pairs + cols - 1) / cols;
            string previous = null;
            bool previousReversed = false;
            for (int r = 0; r < rows; r++)
            {
                int count = Math.Min(cols, pairs - r * cols);
                // Rows are read left to right, but with an even number of pairs in a row every
                // second row is read right to left; the last row, when it is such a row and holds
                // an odd number of pairs, stays left to right and moves one module right.
                bool special = r == rows - 1 && count != cols && r % 2 == 1 && cols % 2 == 0 && count % 2 == 1;
                bool reversed = cols % 2 == 0 && r % 2 == 1 && !special;
                string modules = "";
                string mask = "";
                for (int p = r * cols; p < r * cols + count; p++)
                {
                    modules += blocks[p];
                    mask += masks[p];
                }
                if (reversed)
                {
                    modules = Reverse(modules);
                    mask = Reverse(mask);
                }
                // Guards: the left one is (first colour, other colour), the right one its mirror.
                char s0 = modules[0], sN = modules[modules.Length - 1];
                string lead = special ? "0" : "";
                modules = lead + s0 + Other(s0) + modules + Other(sN) + sN;
                mask = lead + "00" + mask + "00";
                if (r > 0)
                {
                    symbol.AddRow(Separator(previous.Substring(0, previous.Length / 2), previous.Substring(previous.Length / 2), previousReversed), 1);
                    StringBuilder middle = new StringBuilder(new string('0', 4 + 49 * cols));
                    for (int j = 5; j < middle.Length - 4; j += 2)
                    {
                        middle[j] = '1';
                    }
                    symbol.AddRow(middle.ToString(), 1);
                    symbol.AddRow(Separator(modules, mask, reversed), 1);
                }
                symbol.AddRow(modules, -1);
                previous = modules + mask;
                previousReversed = reversed;
            }
            return symbol;
        }

        /// <summary>
        /// Encodation of an element string that starts with (01) and a valid GTIN. With the
        /// indicator digit 9 (variable measure) and only the elements below, the shorter methods
        /// carry the GTIN in 40 bits (the 9 and the check digit left out): "0100" (3103) weight
        /// up to 32767 in 15 bits; "0101" (3202) up to 9999 or (3203) up to 22767, + 10000, in 15
        /// bits; "0111" + 3 bits (310x/320x) weight up to 99999, x × 100000 + weight in 20 bits,
        /// and a date (11), (13), (15) or (17) as YY × 384 + (MM − 1) × 32 + DD in 16 bits (38400
        /// without one); "01100" (392x) and "01101" (393x, with the ISO 4217 currency in 10 bits)
        /// x in 2 bits, the price (and any further elements) in the general-purpose field.
        /// Otherwise method "1": the first
        /// digit in 4 bits, the next 12 in 40. Gives how many elements went in here; data gets
        /// the general-purpose characters that follow from them.
        /// </summary>
        private static int EncodeGtinMethod(List<string[]> elements, StringBuilder bits, List<int> data)
        {
            string gtin = elements[0][1];
            string ai = elements.Count > 1 ? elements[1][0] : "";
            string value = elements.Count > 1 ? elements[1][1] : "";
            int weight = value.Length == 6 && new Common().IsNumeric(value) ? int.Parse(value) : -1;
            int date = -1;
            int dateIndex = elements.Count == 3 ? Array.IndexOf(new string[] { "11", "13", "15", "17" }, elements[2][0]) : -1;
            if (dateIndex >= 0 && elements[2][1].Length == 6 && new Common().IsNumeric(elements[2][1]))
            {
                int month = int.Parse(elements[2][1].Substring(2, 2));
                int day = int.Parse(elements[2][1].Substring(4, 2));
                if (month >= 1 && month <= 12 && day <= 31)
                {
                    date = int.Parse(elements[2][1].Substring(0, 2)) * 384 + (month - 1) * 32 + day;
                }
            }
            string method = "1XX";
            if (gtin[0] == '9' && elements.Count == 2 && ai == "3103" && weight >= 0 && weight <= 32767)
            {
                method = "0100";
            }
            else if (gtin[0] == '9' && elements.Count == 2 && weight >= 0 && ((ai == "3202" && weight <= 9999) || (ai == "3203" && weight <= 22767)))
            {
                method = "0101";
            }
            else if (gtin[0] == '9' && (elements.Count == 2 || date >= 0) && Regex.IsMatch(ai, "^3[12]0[0-9]$") && weight >= 0 && weight <= 99999)
            {
                method = "0111";
            }
            else if (gtin[0] == '9' && Regex.IsMatch(ai, "^39[23][0-3]$") && new Common().IsNumeric(value) && value.Length >= (ai[2] == '3' ? 4 : 1))
            {
                method = ai[2] == '2' ? "01100XX" : "01101XX";
            }
            bits.Append(method);
            if (method == "1XX")
            {
                AppendBits(bits, gtin[0] - '0', 4);
            }
            else if (method == "0111")
            {
                AppendBits(bits, Math.Max(0, dateIndex) * 2 + (ai[1] == '2' ? 1 : 0), 3);
            }
            for (int i = 1; i < 13; i += 3)
            {
                AppendBits(bits, int.Parse(gtin.Substring(i, 3)), 10);
            }
            switch (method)
            {
                case "1XX":
                    return 1;
                case "0100":
                case "0101":
                    AppendBits(bits, weight + (ai == "3203" ? 10000 : 0), 15);
                    return 2;
                case "0111":
                    AppendBits(bits, (ai[3] - '0') * 100000 + weight, 20);
                    AppendBits(bits, date >= 0 ? date : 38400, 16);
                    return elements.Count;
                default:
                    AppendBits(bits, ai[3] - '0', 2);
                    if (ai[2] == '3')
                    {
                        AppendBits(bits, int.Parse(value.Substring(0, 3)), 10);
                        value = value.Substring(3);
                    }
                    foreach (char c in value)
                    {
                        data.Add(c);
                    }
                    if (elements.Count > 2)
                    {
                        data.Add(FNC1);
                    }
                    return 2;
            }
        }

        /// <summary>
        /// The separator row next to a row of a stacked symbol: light over the first and last four
        /// modules, the opposite of the row between; over the finder modules, the light modules of
        /// the row are matched with dark and light in turn (from the reading side), the dark ones
        /// with light.
        /// </summary>
        private static string Separator(string row, string mask, bool reversed)
        {
            StringBuilder s = new StringBuilder(row.Length);
            int start = row[0] == '0' && row[1] == '0' ? 5 : 4;
            for (int j = 0; j < row.Length; j++)
            {
                s.Append(j >= start && j < row.Length - 4 && row[j] == '0' ? '1' : '0');
            }
            bool light = false;
            for (int n = 0; n < row.Length; n++)
            {
                int j = reversed ? row.Length - 1 - n : n;
                if (mask[j] != '1')
                {
                    light = false;
                    continue;
                }
                if (row[j] == '1')
                {
                    s[j] = '0';
                    light = false;
                }
                else
                {
                    s[j] = light ? '0' : '1';
                    light = !light;
                }
            }
            return s.ToString();
        }

        private static char Other(char c)
        {
            return c == '1' ? '0' : '1';
        }

        private static string Reverse(string s)
        {
            char[] a = s.ToCharArray();
            Array.Reverse(a);
            return new string(a);
        }

        /// <summary>The 8 element widths of an Expanded character (0 to 4191).</summary>
        internal static new int[] CharacterWidths(int value)
        {
            return DataBarSymbol.CharacterWidths(value, 8, groupStart, evenCount, oddModules, evenModules, oddWidest, evenWidest, 0);
        }

        /// <summary>
        /// Splits the code into (AI, data) pairs: "(AI)data..." or AIs whose length follows their
        /// first digits (as in EAN128), the data of one in predefinedLength of its set length and of
        /// any other up to EAN128's "{FNC1}"/"{AI}" mark, the FNC1 character (GS) or the end.
        /// </summary>
        private static List<string[]> ParseElements(string code)
        {
            List<string[]> elements = new List<string[]>();
            if (code.StartsWith("("))
            {
                int i = 0;
                while (i < code.Length)
                {
                    int close = code.IndexOf(')', i);
                    int next = close < 0 ? -1 : code.IndexOf('(', close);
                    if (code[i] != '(' || close < 0)
                    {
                        throw new Exception("Invalid data: an application identifier in brackets is expected");
                    }
                    if (next < 0)
                    {
                        next = code.Length;
                    }
                    elements.Add(new string[] { code.Substring(i + 1, close - i - 1), code.Substring(close + 1, next - close - 1) });
                    i = next;
                }
            }
            else
            {
                string[] parts = code.Replace("{FNC1}", "{AI}").Replace("\u001d", "{AI}").Split(new string[] { "{AI}" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string whole in parts)
                {
                    for (string part = whole; part.Length > 0; )
                    {
                        int len = 2;
                        int two = part.Length >= 2 && new Common().IsNumeric(part.Substring(0, 2)) ? int.Parse(part.Substring(0, 2)) : -1;
                        if ((two >= 23 && two <= 25) || (two >= 40 && two <= 42) || two == 71) len = 3;
                        else if ((two >= 31 && two <= 36) || two == 39 || two == 43 || two == 70 || (two >= 72 && two <= 89)) len = 4;
                        int set = two < 0 ? -1 : Array.IndexOf(predefinedLength, part.Substring(0, 2));
                        int total = set < 0 ? part.Length : Math.Min(predefinedTotal[set], part.Length);
                        elements.Add(new string[] { part.Substring(0, Math.Min(len, total)), part.Substring(Math.Min(len, total), total - Math.Min(len, total)) });
                        part = part.Substring(total);
                    }
                }
            }
            foreach (string[] e in elements)
            {
                if (e[0].Length < 2 || e[0].Length > 4 || !new Common().IsNumeric(e[0]) || e[1].Length == 0)
                {
                    throw new Exception("Invalid application identifier: (" + e[0] + ")" + e[1]);
                }
            }
            if (elements.Count == 0)
            {
                throw new Exception("Invalid data: an application identifier in brackets is expected");
            }
            return elements;
        }

        /// <summary>
        /// General-purpose field: numeric mode (two digits or FNC1 in 7 bits, 11 × a + b + 8),
        /// alphanumeric (digits 5 bits, A-Z and * , - . / 6 bits) and ISO/IEC 646 (digits 5, letters
        /// 7, punctuation 8 bits). Latches: numeric to alphanumeric 0000, alphanumeric/646 to
        /// numeric 000, alphanumeric to 646 and back 00100; back to numeric for 6 numeric
        /// characters, or 4 that end the data. FNC1 is written in numeric mode only (a latch to
        /// numeric first), so that readers that keep the mode after an FNC1 read it too. Gives
        /// whether it ends in numeric mode.
        /// </summary>
        private static bool EncodeGeneralPurpose(List<int> data, StringBuilder bits)
        {
            const int NUMERIC = 0, ALPHA = 1, ISO = 2;
            int mode = NUMERIC;
            int i = 0;
            while (i < data.Count)
            {
                int c = data[i];
                if (c != FNC1 && !(c >= '0' && c <= '9') && !(c >= 'A' && c <= 'Z') && !(c >= 'a' && c <= 'z') && isoPunctuation.IndexOf((char)c) < 0)
                {
                    throw new Exception("Invalid characters in input: '" + (char)c + "'");
                }
                if (mode == NUMERIC)
                {
                    if (i + 1 < data.Count && IsNumericItem(c) && IsNumericItem(data[i + 1]))
                    {
                        AppendBits(bits, 11 * NumericValue(c) + NumericValue(data[i + 1]) + 8, 7);
                        i += 2;
                        continue;
                    }
                    // A last single digit goes in 4 bits (digit + 1) when the symbol then ends
                    // within 4 to 6 bits, where a reader takes it so; else it pairs with FNC1.
                    int left = Math.Max(36, (bits.Length + 4 + 11) / 12 * 12) - bits.Length;
                    if (i + 1 == data.Count && c >= '0' && c <= '9')
                    {
                        if (left >= 4 && left <= 6)
                        {
                            AppendBits(bits, c - '0' + 1, 4);
                        }
                        else
                        {
                            AppendBits(bits, 11 * (c - '0') + 10 + 8, 7);
                        }
                        break;
                    }
                    bits.Append("0000");
                    mode = ALPHA;
                }
                int run = 0;
                while (i + run < data.Count && IsNumericItem(data[i + run]))
                {
                    run++;
                }
                if (c == FNC1 || run >= 6 || (run >= 4 && i + run == data.Count))
                {
                    bits.Append("000");
                    mode = NUMERIC;
                    continue;
                }
                bool alphaChar = (c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || "*,-./".IndexOf((char)c) >= 0;
                if (mode == ALPHA && !alphaChar)
                {
                    bits.Append("00100");
                    mode = ISO;
                }
                if (c >= '0' && c <= '9')
                {
                    AppendBits(bits, c - '0' + 5, 5);
                }
                else if (mode == ALPHA)
                {
                    AppendBits(bits, c >= 'A' && c <= 'Z' ? c - 33 : 58 + "*,-./".IndexOf((char)c), 6);
                }
                else if (c >= 'A' && c <= 'Z')
                {
                    AppendBits(bits, c - 1, 7);
                }
                else if (c >= 'a' && c <= 'z')
                {
                    AppendBits(bits, c - 7, 7);
                }
                else
                {
                    AppendBits(bits, 232 + isoPunctuation.IndexOf((char)c), 8);
                }
                i++;
            }
            return mode == NUMERIC;
        }

        private static bool IsNumericItem(int c)
        {
            return c == FNC1 || (c >= '0' && c <= '9');
        }

        private static int NumericValue(int c)
        {
            return c == FNC1 ? 10 : c - '0';
        }

        private static void AppendBits(StringBuilder bits, int value, int count)
        {
            bits.Append(Convert.ToString(value, 2).PadLeft(count, '0'));
        }

        /// <summary>One row, or rows of four segments with separator rows between.</summary>
        public enum DatabarType : int
        {
            UNSTACKED = 0,
            STACKED = 1,
        }
    }
}
