/*
 * Builds the exceptions thrown for characters that Code128 and GS1-128 cannot encode. Each message
 * quotes the offending text and its character codes in hexadecimal. It is in Japanese when
 * PelriraC.Lang casts to 0 and in English otherwise.
 */
using System;
using System.Drawing.Printing;

namespace Pelrira.BarCode {
#region errテキスト
	/// <summary>
	/// エラー情報：使用できないキャラクター（Code128）
	/// </summary>
	class errCode128BadChar : System.ApplicationException {
#region エラーメッセージ
		/// <summary>
		/// The message is part 1, then s, part 2, Hex(s) and part 3; for s = "é" the English text
		/// ends "= 'é' ASCII-CODE(0xE9) was used."
		/// </summary>
		private const string msgJp1 = "Pelrira.BarCode.Code128 :\n使用できない文字 = '";
		private const string msgJp2 = "' ASCIIコード(0x";
		private const string msgJp3 = ") が使用されました。";
		private const string msgEn1 = "Pelrira.BarCode.Code128 :\nInvalid character = '";
		private const string msgEn2 = "' ASCII-CODE(0x";
		private const string msgEn3 = ") was used.";
#endregion
		//--------------------------------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="s">プリントパラメータ</param>
		internal errCode128BadChar(Exception innerException, string s) : base(
			((int)Pelrira.PelriraC.Lang == 0) ? msgJp1 + s + msgJp2 + Hex(s) + msgJp3 : msgEn1 + s + msgEn2 + Hex(s) + msgEn3, innerException) {
		}

		/// <summary>The character codes of s in hexadecimal, e.g. "7F".</summary>
		internal static string Hex(string s) {
			string h = "";
			// X2 is a minimum width, so codes above 0xFF give four digits with no separator: "AB"
			// gives "4142" and an empty s gives "".
			foreach (char c in s) { h += ((int)c).ToString("X2"); }
			return h;
		}
	}

	//-----------------------------------------------------------------------
	/// <summary>
	/// エラー情報：使用できないキャラクター（GS1-128）
	/// </summary>
	class errGS1_128BadChar : System.ApplicationException {
		/// <summary>
		/// These have the same layout as the Code128 messages and differ only in the prefix; the
		/// hex part reuses errCode128BadChar.Hex.
		/// </summary>
		private const string msgJp1 = "Pelrira.BarCode.GS1-128 :\n使用できない文字 = '";
		private const string msgJp2 = "' ASCIIコード(0x";
		private const string msgJp3 = ") が使用されました。";
		private const string msgEn1 = "Pelrira.BarCode.GS1-128 :\nInvalid character = '";
		private const string msgEn2 = "' ASCII-CODE(0x";
		private const string msgEn3 = ") was used.";
		//--------------------------------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="s">プリントパラメータ</param>
		internal errGS1_128BadChar(Exception innerException, string s) : base(
			((int)Pelrira.PelriraC.Lang == 0) ? msgJp1 + s + msgJp2 + errCode128BadChar.Hex(s) + msgJp3 : msgEn1 + s + msgEn2 + errCode128BadChar.Hex(s) + msgEn3, innerException) {
		}
	}
#endregion
}
