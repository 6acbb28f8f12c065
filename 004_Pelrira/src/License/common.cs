/*
 * Encodes a date as letter codes and back, and mixes two characters of another string into that
 * code. The HDD3 pair wraps encodeDT and decodeDT with a fixed key of 95.
 */
#region using

using System;
using System.Data.SqlClient;
using System.Management;
using System.Web;
using System.Web.Services;

using Pelrira.Util;
using Milazo.Lambda;
#endregion

namespace Pelrira.License {
    class common {
		
		/// <summary>
		/// 日付の暗号化
		/// </summary>
		/// <param name="date">暗号化する日付</param>
		/// <param name="k"></param>
		/// <returns></returns>
		public static string encodeDT(DateTime date, long k) {
			string dt = (Int64.Parse(date.ToString("yyMMdd")) * k).ToString();
			dt = dt.Replace("0", "ZC");
			dt = dt.Replace("1", "KS");
			dt = dt.Replace("2", "D");
			dt = dt.Replace("3", "H");
			dt = dt.Replace("4", "MB");
			dt = dt.Replace("5", "XQ");
			dt = dt.Replace("6", "G");
			dt = dt.Replace("7", "P");
			dt = dt.Replace("8", "A");
			dt = dt.Replace("9", "W");
			return dt;
		}


		/// <summary>
		/// 暗号化された日付の復号化
		/// </summary>
		/// <param name="dt2">復号する日付</param>
		/// <param name="k"></param>
		/// <returns></returns>
		public static DateTime decodeDT(string dt2, long k) {
			string dt = dt2;
			dt = dt.Replace("ZC", "0");
			dt = dt.Replace("KS", "1");
			dt = dt.Replace("D", "2");
			dt = dt.Replace("H", "3");
			dt = dt.Replace("MB", "4");
			dt = dt.Replace("XQ", "5");
			dt = dt.Replace("G", "6");
			dt = dt.Replace("P", "7");
			dt = dt.Replace("A", "8");
			dt = dt.Replace("W", "9");
			// Integer division by the same key returns the six-digit yyMMdd value; if any text is
			// left after the letter codes are swapped back, Int64.Parse throws.
			long dt_k = Int64.Parse(dt) / k;
			string dt_s = dt_k.ToString();
			DateTime dt_date = Convert.ToDateTime("20" + dt_s.Substring(0, 2) + "/" + dt_s.Substring(2, 2) + "/" + dt_s.Substring(4, 2));

			return dt_date;
		}

		public static string encodeHDD3(DateTime date, string hdd) {
			string dt = encodeDT(date, 95);

			// Output is encoded char 3, hdd char 2, encoded chars 0-2, hdd char 0, then encoded
			// chars from 4; e.g. code ABCDEF with hdd xyz gives DzABCxEF.
			string encode_hdd = dt.Substring(3, 1) + hdd.Substring(2, 1) + dt.Substring(0, 3) + hdd.Substring(0, 1) + dt.Substring(4);
			return encode_hdd;
		}

		public static bool decodeHDD3(string hdd, string hdd3) {
			string hdd_dt1 = hdd3.Substring(1, 1);
			string hdd_dt2 = hdd3.Substring(5, 1);

			if (hdd.Substring(2, 1) != hdd_dt1)
				return false;
			if (hdd.Substring(0, 1) != hdd_dt2)
				return false;

			string dt1 = hdd3.Substring(2, 3);
			string dt2 = hdd3.Substring(0, 1);
			string dt3 = hdd3.Substring(6);
			// Reassembles the encoded date in its original order, e.g. DzABCxEF back to ABCDEF.
			string dt = dt1 + dt2 + dt3;

			// Only a decode failure returns false here; an hdd3 under six characters or an hdd
			// under three throws from Substring instead.
			try {
				DateTime dt_date = decodeDT(dt, 95);
			}
			catch {
				return false;
			}
			return true;
		}

	}

}
