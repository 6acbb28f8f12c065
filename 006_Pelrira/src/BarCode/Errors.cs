/*
 * Each class here is an ApplicationException with a parameterless-style constructor and one that
 * also wraps an inner exception; both build the finished message and hand it to the base. Only
 * errCode93BadChar takes the offending character, which it splices between two fixed halves; every
 * other class carries one fixed text per language. CheckDigit.GetModulus47 throws errCode93BadChar
 * with the single character it could not find among its values.
 */
using System;

// The errors of the encoders that 005's Pelrira.Reports.cs does not hold, in the same style:
// the text is chosen when the exception is created, Japanese for PelriraC.Lang 0, else English.
namespace Pelrira.BarCode
{
	/// <summary>
	/// Same message pattern as errCode39BadChar, with the Code93 character list.
	/// </summary>
	internal class errCode93BadChar	:	System.ApplicationException {
		/// <summary>
		/// msgJp1 ends with an opening quote and msgJp2 starts with the closing one, so the
		/// rejected character is shown quoted. For example, 'a' appears as = 'a' followed by the
		/// rest of the text.
		/// </summary>
		private const string msgJp1		=	"Pelrira.Reports.Code93 :\n使用できない文字 = '";
		private const string msgJp2		=	"' が使用されました。\n使用できる文字は\"" +
											"0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%" +
											"\"です。";
		private const string msgEn1		=	"Pelrira.Reports.Code93 :\nInvalid character = '";
		private const string msgEn2		=	"' was used.\nAvailable characters = \"" +
											"0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%" +
											"\"";
		/// <summary>
		/// s is inserted as given; GetModulus47 passes data[i].ToString(), a one-character string.
		/// A null s concatenates as empty, leaving an empty pair of quotes.
		/// </summary>
		internal errCode93BadChar (string s) :
			base(PelriraC.Lang==0 ? msgJp1 + s + msgJp2 : msgEn1 + s + msgEn2){}
		/// <summary>
		/// The message is built exactly as in the other constructor; the inner exception is only
		/// passed on to the base.
		/// </summary>
		internal errCode93BadChar (Exception innerException,string s) :
			base(PelriraC.Lang==0 ? msgJp1 + s + msgJp2 : msgEn1 + s + msgEn2, innerException) {}
	}

	internal class errNEC2of5BadChar	:	System.ApplicationException {
		private const string msgJp	=	"Pelrira.Reports.NEC2of5 :\n" +
										"数字以外の文字が使用されました。\n" +
										"使用できる文字は数字のみです。";
		private const string msgEn	=	"Pelrira.Reports.NEC2of5 :\nNon-numeric characters were used.\n" +
										"Characters can use numbers only.";
		/// <summary>
		/// The constructor takes no character, so this message cannot say which character was
		/// rejected. Any PelriraC.Lang other than 0 selects English.
		/// </summary>
		internal errNEC2of5BadChar () :
					base(PelriraC.Lang==0 ? msgJp : msgEn ) {}
		internal errNEC2of5BadChar (Exception innerException) :
					base(PelriraC.Lang==0 ? msgJp : msgEn, innerException ) {}
	}

	internal class errUPC_ABadChar	:	System.ApplicationException {
		/// <summary>
		/// The text matches errNEC2of5BadChar and errUPC_EBadChar except for its first line, which
		/// alone names the symbology.
		/// </summary>
		private const string msgJp		=	"Pelrira.Reports.UPC-A :\n" +
											"数字以外の文字が使用されました。\n" +
											"使用できる文字は数字のみです。";
		private const string msgEn		=	"Pelrira.Reports.UPC-A :\nNon-numeric characters were used.\n" +
											"Characters can use numbers only.";
		internal errUPC_ABadChar () :
				base(PelriraC.Lang==0 ? msgJp : msgEn ) {}
		internal errUPC_ABadChar (Exception innerException) :
				base(PelriraC.Lang==0 ? msgJp : msgEn, innerException) {}
	}

	/// <summary>
	/// 11 or 12 digits are accepted; 11 digits get a check character appended.
	/// </summary>
	internal class errUPC_ABadLen	:	System.ApplicationException {
		private const string msgJp		=	"Pelrira.Reports.UPC-A :\n" +
											"コードの桁数は、12桁か、11桁を指定してください。\n" +
											"11桁の場合チェックキャラクタを自動付与します。";
		private const string msgEn		=	"Pelrira.Reports.UPC-A :\nDigit code, or 12 digits, 11 digits please specify.\n" +
											"If the automatic addition of 11-digit check character.";
		/// <summary>
		/// The message only states the accepted lengths; it does not carry the length that was
		/// given.
		/// </summary>
		internal errUPC_ABadLen () :
				base(PelriraC.Lang==0 ? msgJp : msgEn ) {}
		internal errUPC_ABadLen (Exception innerException) :
				base(PelriraC.Lang==0 ? msgJp : msgEn, innerException) {}
	}

	internal class errUPC_ACheckDigit	:	System.ApplicationException {
		private const string msgJp		=	"Pelrira.Reports.UPC-A :\nコード末尾のチェックデジットが誤っています。";
		private const string msgEn		=	"Pelrira.Reports.UPC-A :\nCheck digit at the end of the code is incorrect.";
		internal errUPC_ACheckDigit () :
				base(PelriraC.Lang==0 ? msgJp : msgEn ) {}
		internal errUPC_ACheckDigit (Exception innerException) :
				base(PelriraC.Lang==0 ? msgJp : msgEn, innerException) {}
	}

	internal class errUPC_EBadChar	:	System.ApplicationException {
		private const string msgJp		=	"Pelrira.Reports.UPC-E :\n" +
											"数字以外の文字が使用されました。\n" +
											"使用できる文字は数字のみです。";
		private const string msgEn		=	"Pelrira.Reports.UPC-E :\nNon-numeric characters were used.\n" +
											"Characters can use numbers only.";
		internal errUPC_EBadChar () :
				base(PelriraC.Lang==0 ? msgJp : msgEn ) {}
		internal errUPC_EBadChar (Exception innerException) :
				base(PelriraC.Lang==0 ? msgJp : msgEn, innerException) {}
	}

	/// <summary>
	/// 6 digits (the body), 7 (number system and body) or 8 (with the check digit) are accepted.
	/// </summary>
	internal class errUPC_EBadLen	:	System.ApplicationException {
		/// <summary>
		/// CheckDigit.Modulus10W3_UPC_E itself accepts only the 7-digit form (number system plus
		/// body) and returns an empty string for any other length.
		/// </summary>
		private const string msgJp		=	"Pelrira.Reports.UPC-E :\n" +
											"コードの桁数は、6桁、7桁か、8桁を指定してください。\n" +
											"8桁の場合、末尾をチェックデジットとして検査します。";
		private const string msgEn		=	"Pelrira.Reports.UPC-E :\nPlease specify 6, 7 or 8 digits.\n" +
											"With 8 digits the last one is checked as the check digit.";
		internal errUPC_EBadLen () :
				base(PelriraC.Lang==0 ? msgJp : msgEn ) {}
		internal errUPC_EBadLen (Exception innerException) :
				base(PelriraC.Lang==0 ? msgJp : msgEn, innerException) {}
	}

	internal class errUPC_ECheckDigit	:	System.ApplicationException {
		private const string msgJp		=	"Pelrira.Reports.UPC-E :\nコード末尾のチェックデジットが誤っています。";
		private const string msgEn		=	"Pelrira.Reports.UPC-E :\nCheck digit at the end of the code is incorrect.";
		internal errUPC_ECheckDigit () :
				base(PelriraC.Lang==0 ? msgJp : msgEn ) {}
		internal errUPC_ECheckDigit (Exception innerException) :
				base(PelriraC.Lang==0 ? msgJp : msgEn, innerException) {}
	}

	/// <summary>
	/// The six digits follow no zero-suppression rule of UPC-E, so no UPC-A code and no check
	/// digit belong to them.
	/// </summary>
	internal class errUPC_E_BadCodeForCheckDigit	:	System.ApplicationException {
		/// <summary>
		/// CheckDigit.Modulus10W3_UPC_E returns an empty string in the cases this text describes.
		/// For example, "0120453" ends its body in 3 and has 0 as the third body digit, which is at
		/// most 2, so it cannot be expanded. A number system other than 0 or 1 also returns an
		/// empty string.
		/// </summary>
		private const string msgJp		=	"Pelrira.Reports.UPC-E :\nこのコードはUPC-Aに展開できないため、チェックデジットを計算できません。";
		private const string msgEn		=	"Pelrira.Reports.UPC-E :\nThe code cannot be expanded to UPC-A, so no check digit can be calculated.";
		internal errUPC_E_BadCodeForCheckDigit () :
				base(PelriraC.Lang==0 ? msgJp : msgEn ) {}
		internal errUPC_E_BadCodeForCheckDigit (Exception innerException) :
				base(PelriraC.Lang==0 ? msgJp : msgEn, innerException) {}
	}
}
