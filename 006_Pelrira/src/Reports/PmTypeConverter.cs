using System;
using System.Drawing;
using System.Globalization;

namespace Pelrira.Reports
{
    /// <summary>Reads attribute values of the report files.</summary>
    internal static class PmTypeConverter
    {
        /// <summary>
        /// Reads a colour as Color.Name writes it: a known colour name ("Red") or ARGB in hex
        /// ("ff102030"); "#RRGGBB" is read too. A missing or unreadable value gives defaultColor.
        /// </summary>
        internal static Color ToColor(string value, Color defaultColor)
        {
            if (string.IsNullOrEmpty(value)) return defaultColor;
            string hex = value.StartsWith("#") ? value.Substring(1) : value;
            int argb;
            if ((hex.Length == 8 || hex.Length == 6)
                && int.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out argb))
            {
                return hex.Length == 6 ? Color.FromArgb(255, Color.FromArgb(argb)) : Color.FromArgb(argb);
            }
            Color c = Color.FromName(value);
            return c.IsKnownColor ? c : defaultColor;
        }
    }
}
