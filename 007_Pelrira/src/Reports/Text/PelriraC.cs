using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using Pelrira.Reports;
using Pelrira.Reports.Designer;

namespace Pelrira.Text
{
    /// <summary>
    /// The designer's helpers. It derives from the runtime's Pelrira.PelriraC, so Lang and enmLang
    /// are the runtime's own: the language the designer sets is the one the runtime's messages use.
    /// </summary>
    public class PelriraC : Pelrira.PelriraC
    {
        /// <summary>
        /// The screen's Graphics every shape is built on (for its dots per millimetre).
        /// DesignForm sets it before any shape is read.
        /// </summary>
        public static Graphics g;

        /// <summary>
        /// The language values the designer's own lines name.
        /// </summary>
        public static class Language
        {
            public const enmLang English = enmLang.En;
        }

        /// <summary>
        /// Rounds val to the nearest multiple of step (e.g. 12.345 with 0.1 gives 12.3).
        /// </summary>
        public static float NearVal(float val, float step)
        {
            return (float)(Math.Round(val / (double)step, MidpointRounding.AwayFromZero) * step);
        }

        internal static PelriraBool2 ToPelriraBool2(bool b)
        {
            return b ? PelriraBool2.する : PelriraBool2.しない;
        }

        internal static bool PelriraBoolTo2(PelriraBool2 b)
        {
            return b == PelriraBool2.する;
        }

        internal static PelriraBool ToPelriraBool(bool b)
        {
            return b ? PelriraBool.あり : PelriraBool.なし;
        }

        internal static bool PelriraBoolTo(PelriraBool b)
        {
            return b == PelriraBool.あり;
        }

        internal static PelriraDashStyle ToPelriraDs(DashStyle ds)
        {
            switch (ds)
            {
                case DashStyle.Dot: return PelriraDashStyle.点線;
                case DashStyle.Dash: return PelriraDashStyle.破線;
                case DashStyle.DashDot: return PelriraDashStyle.一点破線;
                case DashStyle.DashDotDot: return PelriraDashStyle.二点破線;
                case DashStyle.Custom: return PelriraDashStyle.点線間隔カンマ区切指定;
                default: return PelriraDashStyle.実線;
            }
        }

        internal static DashStyle PelriraDsTo(PelriraDashStyle ds)
        {
            switch (ds)
            {
                case PelriraDashStyle.点線: return DashStyle.Dot;
                case PelriraDashStyle.破線: return DashStyle.Dash;
                case PelriraDashStyle.一点破線: return DashStyle.DashDot;
                case PelriraDashStyle.二点破線: return DashStyle.DashDotDot;
                case PelriraDashStyle.点線間隔カンマ区切指定: return DashStyle.Custom;
                default: return DashStyle.Solid;
            }
        }

        /// <summary>
        /// A colour name or ARGB hex text (as Color.Name gives it) to a Color; def when empty or
        /// unreadable.
        /// </summary>
        public static Color ToColor(string s, Color def)
        {
            return PmTypeConverter.ToColor(s, def);
        }

        /// <summary>
        /// A dash pattern as comma-separated text ("10,5").
        /// </summary>
        public static string float_arr2csv_str(float[] arr)
        {
            string[] s = new string[arr.Length];
            for (int i = 0; i < arr.Length; i++)
            {
                s[i] = arr[i].ToString(CultureInfo.InvariantCulture);
            }
            return string.Join(",", s);
        }

        /// <summary>
        /// Base64 image data to an Image.
        /// </summary>
        public static Image b642img(string b64)
        {
            MemoryStream ms = new MemoryStream(Convert.FromBase64String(b64));
            return new Bitmap(ms);
        }

        internal static string PelriraAlignToString(PelriraAlign a)
        {
            switch (a)
            {
                case PelriraAlign.中央: return "Center";
                case PelriraAlign.右: return "Right";
                default: return "Left";
            }
        }

        internal static PelriraAlign StringToPelriraAlign(string s)
        {
            switch (s)
            {
                case "Center": return PelriraAlign.中央;
                case "Right": return PelriraAlign.右;
                default: return PelriraAlign.左;
            }
        }

        internal static string PelriraVAlignToString(PelriraVAlign a)
        {
            switch (a)
            {
                case PelriraVAlign.真ん中: return "Middle";
                case PelriraVAlign.下: return "Bottom";
                default: return "Top";
            }
        }

        internal static PelriraVAlign StringToPelriraVAlign(string s)
        {
            switch (s)
            {
                case "Middle": return PelriraVAlign.真ん中;
                case "Bottom": return PelriraVAlign.下;
                default: return PelriraVAlign.上;
            }
        }
    }
}

namespace Pelrira.Reports.Designer
{
    /// <summary>
    /// The designer's lines name PelriraC unqualified, which inside this namespace would find the
    /// runtime's Pelrira.PelriraC first; this points them at the designer's Pelrira.Text.PelriraC.
    /// </summary>
    public class PelriraC : Pelrira.Text.PelriraC
    {
    }
}
