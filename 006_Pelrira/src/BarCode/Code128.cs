using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;

namespace Pelrira.BarCode
{
    /// <summary>
    /// Code 128 symbol sequence of one text, shared by the screen, PDF and SVG writers of Code128
    /// and UCC/EAN-128 (GS1-128). Code sets B (ASCII 32-126) and C (digit pairs), start B or C,
    /// mod-103 check, stop; for GS1-128 also FNC1 and the human-readable AI labels.
    /// </summary>
    internal class Code128Encoder
    {
        internal const int CodeC = 99, CodeB = 100, FNC1 = 102, StartB = 104, StartC = 105, Stop = 106;
        private const int MarkFNC1 = -1, MarkAI = -2;

        /// <summary>Bar/space widths in modules of the values 0 to 106 (106 = stop, 7 elements).</summary>
        internal static readonly string[] Patterns = {
            "212222", "222122", "222221", "121223", "121322", "131222", "122213", "122312", "132212", "221213",
            "221312", "231212", "112232", "122132", "122231", "113222", "123122", "123221", "223211", "221132",
            "221231", "213212", "223112", "312131", "311222", "321122", "321221", "312212", "322112", "322211",
            "212123", "212321", "232121", "111323", "131123", "131321", "112313", "132113", "132311", "211313",
            "231113", "231311", "112133", "112331", "132131", "113123", "113321", "133121", "313121", "211331",
            "231131", "213113", "213311", "213131", "311123", "311321", "331121", "312113", "312311", "332111",
            "314111", "221411", "431111", "111224", "111422", "121124", "121421", "141122", "141221", "112214",
            "112412", "122114", "122411", "142112", "142211", "241211", "221114", "413111", "241112", "134111",
            "111242", "121142", "121241", "114212", "124112", "124211", "411212", "421112", "421211", "212141",
            "214121", "412121", "111143", "111341", "131141", "114113", "114311", "411113", "411311", "113141",
            "114131", "311141", "411131", "211412", "211214", "211232", "2331112" };

        /// <summary>Start, data symbols, check and stop.</summary>
        internal readonly List<int> Values = new List<int>();
        /// <summary>Human-readable pieces and where each stands, in symbols from the start (k + 0.5 = middle of symbol k).</summary>
        internal readonly List<string> Labels = new List<string>();
        internal readonly List<float> LabelPos = new List<float>();
        /// <summary>The whole human-readable text, e.g. "(01)04912345123459(10)ABC".</summary>
        internal string Text = "";
        internal int CheckValue;

        /// <summary>
        /// Encodes data. With gs1, "{FNC1}" is the FNC1 character and "{AI}" marks the start of an
        /// application identifier that needs no FNC1 before it (a fixed-length one); the symbol
        /// always begins with FNC1. Characters outside ASCII 32-126 throw errCode128BadChar, or
        /// errGS1_128BadChar for gs1.
        /// </summary>
        internal static Code128Encoder Encode(string data, bool gs1)
        {
            List<int> t = new List<int>();
            for (int i = 0; i < data.Length; i++)
            {
                if (gs1 && string.CompareOrdinal(data, i, "{FNC1}", 0, 6) == 0) { t.Add(MarkFNC1); i += 5; }
                else if (gs1 && string.CompareOrdinal(data, i, "{AI}", 0, 4) == 0) { t.Add(MarkAI); i += 3; }
                else
                {
                    char c = data[i];
                    if (c < 32 || c > 126)
                    {
                        if (gs1) throw new errGS1_128BadChar(null, c.ToString());
                        throw new errCode128BadChar(null, c.ToString());
                    }
                    t.Add(c);
                }
            }
            if (gs1)
            {
                // GS1-128 always starts with FNC1; a leading {AI} stands for it.
                if (t.Count > 0 && t[0] == MarkAI) t[0] = MarkFNC1;
                if (t.Count == 0 || t[0] != MarkFNC1) t.Insert(0, MarkFNC1);
            }

            Code128Encoder e = new Code128Encoder();
            StringBuilder text = new StringBuilder();
            int first = 0;
            while (first < t.Count && t[first] < 0) first++;
            int lead = DigitRun(t, first);
            bool setC = lead >= 4 || (lead >= 2 && lead % 2 == 0 && first + lead == t.Count);
            e.Values.Add(setC ? StartC : StartB);

            int aiLeft = 0;          // AI digits still to go into the current "(AI)" label
            bool aiNext = false;     // the next digit starts an AI
            string ai = "";
            float aiPos = 0;
            for (int i = 0; i < t.Count; i++)
            {
                if (t[i] < 0)
                {
                    if (t[i] == MarkFNC1) e.Values.Add(FNC1);
                    aiNext = true;
                    continue;
                }
                int run = DigitRun(t, i);
                if (!setC && (run >= 4 && run % 2 == 0))
                {
                    e.Values.Add(CodeC);
                    setC = true;
                }
                else if (setC && run < 2)
                {
                    e.Values.Add(CodeB);
                    setC = false;
                }
                int k = e.Values.Count;
                int n = setC ? 2 : 1;
                e.Values.Add(setC ? (t[i] - '0') * 10 + (t[i + 1] - '0') : t[i] - 32);
                for (int j = 0; j < n; j++)
                {
                    char c = (char)t[i + j];
                    float pos = k + j * 0.5f;
                    if (aiNext && run - j >= 2)
                    {
                        aiLeft = AiLength(t, i + j);
                        ai = "";
                        aiPos = pos;
                    }
                    aiNext = false;
                    if (aiLeft > 0)
                    {
                        ai += c;
                        if (--aiLeft == 0)
                        {
                            e.Labels.Add("(" + ai + ")");
                            e.LabelPos.Add(aiPos);
                            text.Append("(" + ai + ")");
                        }
                        continue;
                    }
                    e.Labels.Add(c.ToString());
                    e.LabelPos.Add(pos);
                    text.Append(c);
                }
                i += n - 1;
            }
            long sum = e.Values[0];
            for (int i = 1; i < e.Values.Count; i++) sum += (long)i * e.Values[i];
            e.CheckValue = (int)(sum % 103);
            e.Values.Add(e.CheckValue);
            e.Values.Add(Stop);
            e.Text = text.ToString();
            return e;
        }

        private static int DigitRun(List<int> t, int i)
        {
            int n = 0;
            while (i + n < t.Count && t[i + n] >= '0' && t[i + n] <= '9') n++;
            return n;
        }

        /// <summary>
        /// Digits of the application identifier that starts at t[i], for the "(AI)" label:
        /// 23n-25n, 40n-42n, 71n three digits; 31nn-36nn, 39nn, 43nn, 70nn, 72nn-79nn, 8nnn four; others two.
        /// </summary>
        private static int AiLength(List<int> t, int i)
        {
            int two = (t[i] - '0') * 10 + (t[i + 1] - '0');
            int len = 2;
            if ((two >= 23 && two <= 25) || (two >= 40 && two <= 42) || two == 71) len = 3;
            else if ((two >= 31 && two <= 36) || two == 39 || two == 43 || two == 70 || (two >= 72 && two <= 89)) len = 4;
            return Math.Min(len, DigitRun(t, i));
        }

        /// <summary>Bar and space widths in modules, bar first, from the start to the stop.</summary>
        internal int[] Elements()
        {
            List<int> el = new List<int>();
            foreach (int v in Values)
            {
                foreach (char c in Patterns[v]) el.Add(c - '0');
            }
            return el.ToArray();
        }

        /// <summary>Width in modules: 11 a symbol and 13 for the stop.</summary>
        internal int Modules
        {
            get { return Values.Count * 11 + 2; }
        }

        /// <summary>
        /// Lays the elements out from x with bars of bar and spaces of space per module, calls
        /// drawBar(left, width) for each bar and returns the left edge of every symbol and the right end.
        /// </summary>
        internal float[] Layout(float x, float bar, float space, Action<float, float> drawBar)
        {
            int[] el = Elements();
            float[] symX = new float[Values.Count + 1];
            for (int i = 0; i < el.Length; i++)
            {
                if (i % 6 == 0 && i / 6 < Values.Count) symX[i / 6] = x;
                float w = el[i] * (i % 2 == 0 ? bar : space);
                if (i % 2 == 0 && drawBar != null) drawBar(x, w);
                x += w;
            }
            symX[Values.Count] = x;
            return symX;
        }

        /// <summary>x of a label position from the symbol edges that Layout returned.</summary>
        internal static float LabelX(float[] symX, float pos)
        {
            int k = (int)pos;
            return symX[k] + (pos - k) * (symX[k + 1] - symX[k]);
        }

        /// <summary>
        /// The two text lines of the convenience-store (payment agency) layout of a
        /// "{FNC1}91..." code: "(91)nnnnnn-" + 22 digits, then 6-1-6-1 digits.
        /// </summary>
        internal static string[] ConvenienceText(string code)
        {
            try
            {
                return new string[] {
                    "(" + code.Substring(6, 2) + ")" + code.Substring(8, 6) + "-" + code.Substring(14, 22),
                    code.Substring(36, 6) + "-" + code.Substring(42, 1) + "-" + code.Substring(43, 6) + "-" + code.Substring(49, 1) };
            }
            catch (Exception e)
            {
                throw new Exception("代理収納用UCC/EAN128 のコードが誤っています。\n" + e.Message);
            }
        }
    }

    /// <summary>
    /// Draws Code 128 on a Graphics (or into an image file): Draw fits the symbol into the box,
    /// DrawDelicate takes the module width, DrawDirect uses whole device pixels per module.
    /// </summary>
    internal class Code128 : ModuleBarcodeBase<Code128Encoder>
    {
        private const int CONVENIENCE = 3;
        private string[] conviText;

        public Code128(Graphics g) : base(g)
        {
        }

        public Code128(string imgFilePath, ImageFormat imgFormat) : base(imgFilePath, imgFormat)
        {
        }

        public float BlackBarAdjusterByDot
        {
            get { return pKuroBarChousei; }
            set { pKuroBarChousei = value; }
        }

        public float WhiteBarAdjusterByDot
        {
            get { return pShiroBarChousei; }
            set { pShiroBarChousei = value; }
        }

        /// <summary>The symbol sequence of a code; EAN128 encodes GS1-128 instead.</summary>
        internal virtual Code128Encoder Encode(string code)
        {
            return Code128Encoder.Encode(code, false);
        }

        /// <summary>
        /// The convenience-store layout (EAN128.DrawConvenience): a module of 2 dots at 300 dpi,
        /// drawn in device pixels, and the two fixed text lines under the bars.
        /// </summary>
        internal void RunConvenience(string code, float x, float y, float height)
        {
            pX = x;
            pY = y;
            pHeight = height;
            Run(code, CONVENIENCE, null);
        }

        /// <summary>The convenience text is cut out here, so a short code fails before any canvas is made.</summary>
        protected override Code128Encoder Prepare(string st, int mode)
        {
            Code128Encoder enc = Encode(st);
            conviText = mode == CONVENIENCE && pTw ? Code128Encoder.ConvenienceText(st) : null;
            return enc;
        }

        protected override float DelicateWidth(Code128Encoder enc)
        {
            return enc.Layout(0f, pMinLineWidth + pKuroBarChousei, pMinLineWidth + pShiroBarChousei, null)[enc.Values.Count];
        }

        protected override void DrawSymbol(Code128Encoder enc, int mode)
        {
            float bar, space;
            if (mode == FIT)
            {
                bar = space = pWidth / enc.Modules;
            }
            else
            {
                float module = pMinLineWidth;
                if (mode == DIRECT)
                {
                    module = (float)Math.Floor(pWidth / enc.Modules);
                    if (module < 1f) module = 1f;
                }
                else if (mode == CONVENIENCE)
                {
                    // Module widths in device pixels for the usual printer resolutions; others
                    // scale from 2 px at 300 dpi.
                    switch ((int)pG.DpiX)
                    {
                        case 300: module = 2f; break;
                        case 400:
                        case 480: module = 3f; break;
                        case 600: module = 4f; break;
                        default: module = pG.DpiX / 300f * 2f; break;
                    }
                }
                bar = module + pKuroBarChousei;
                space = module + pShiroBarChousei;
            }
            float[] symX = enc.Layout(pX, bar, space, (left, w) => pG.FillRectangle(Brushes.Black, new RectangleF(left, pY, w, pHeight)));
            float right = symX[enc.Values.Count];

            if (conviText != null)
            {
                float lineY = pY + pHeight + cm.CmTo(pG, 0.1f);
                pG.DrawString(conviText[0], pFont, Brushes.Black, pX, lineY);
                pG.DrawString(conviText[1], pFont, Brushes.Black, pX, lineY + cm.PointTo(pG, pFont.Size));
            }
            else if (pTw)
            {
                float textY = pY + pHeight + cm.CmTo(pG, 0.01f);
                if (!pKintou)
                {
                    for (int i = 0; i < enc.Labels.Count; i++)
                    {
                        pG.DrawString(enc.Labels[i], pFont, Brushes.Black, Code128Encoder.LabelX(symX, enc.LabelPos[i]), textY);
                    }
                }
                else
                {
                    // Even spacing: the width, less one font size and 0.1 cm, over the gaps.
                    string text = enc.Text;
                    float pitch = text.Length > 1 ? (right - pX - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (text.Length - 1) : 0f;
                    for (int c = 0; c < text.Length; c++)
                    {
                        pG.DrawString(text.Substring(c, 1), pFont, Brushes.Black, pX + c * pitch + cm.CmTo(pG, 0.05f), textY);
                    }
                }
            }
            Util.DrawRedText(pG, pX, pY + pHeight - cm.PointTo(pG, 14));
        }
    }
}
