/*
 * Groups constant strings: database type names passed to clsClient.xGetData, .NET numeric format
 * patterns, and era codes.
 */
namespace Pelrira.Util
{
    class clsConstants
    {
        /// <summary>
        /// DBのタイプを取得する
        /// </summary>
        internal static clsDBType xDBType
        {
            // Returns a new instance on every access, so callers read fields such as xDBType.Sys
            // from a fresh object each time.
            get { return new clsDBType(); }
        }
        internal static clsNumericEditChar xNumericEditChar
        {
            get
            {
                return new clsNumericEditChar();
            }
        }
    }

    class clsDBType
    {
        internal string Sys = "Sys";
        internal string App = "App";
        internal string Temp = "Temp";
        internal string Com = "Com";
        internal string Trn = "Trn";
    }

    class clsNumericEditChar
    {
        internal string N1 = "0";
        internal string N2 = "00";
        internal string N3 = "000";
        internal string N4 = "0000";
        internal string N5 = "00000";
        internal string N6 = "000000";
        /// <summary>
        /// Custom numeric format patterns: 1234.5 formatted with K2 gives 1,234.50 under a culture
        /// using comma grouping, and 7 formatted with N3 gives 007.
        /// </summary>
        internal string K0 = "#,##0";
        internal string K2 = "#,##0.00";
        internal string K3 = "#,##0.000";
    }

    class cls和暦
    {
        /// <summary>
        /// Each era maps to a one-character code string, from 1 to 4.
        /// </summary>
        internal static string 明治 = "1";
        internal static string 大正 = "2";
        internal static string 昭和 = "3";
        internal static string 平成 = "4";
    }
}
