/*
 * Defines the exceptions that the barcode code raises for rejected input, a fixed table of
 * attribute-name keys, and Common, which holds output settings and unit and canvas helpers. Each
 * exception builds its message in its constructor. When PelriraC.Lang is 0 the message is
 * Japanese, and any other value gives English. PmSvgAttr instances exist only as its static
 * fields, and each one carries an attribute-name string. Common has two families of conversion:
 * one takes a GraphicsUnit and the dpi field, falling back to 96 when dpi is not positive, and the
 * other reads PageUnit and DpiY from a Graphics. GetCanvasAndGraphics converts the requested
 * lengths to pixels, builds a white bitmap of that size and returns a Graphics that draws in
 * pixels.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Management;

namespace Pelrira.BarCode
{
	/// <summary>
	/// The text is chosen once, when the exception is created: PelriraC.Lang equal to 0 gives
	/// Japanese, and any other value gives English. s is placed between the quote marks in the
	/// message. The list of allowed characters appears in the text only and is not checked here.
	/// </summary>
	internal class errCode39BadChar	:	System.ApplicationException {
		private const string msgJp1		=	"Pelrira.Reports.Code39 :\n使用できない文字 = '";
		private const string msgJp2		=	"' が使用されました。\n使用できる文字は\"" +
											"1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ-. *$/+%" +
											"\"です。";
		private const string msgEn1		=	"Pelrira.Reports.Code39 :\nInvalid character = '";
		private const string msgEn2		=	"' was used.\nAvailable characters = \"" +
											"1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ-. *$/+%" +
											"\"";
		internal errCode39BadChar (string s) :
			base(PelriraC.Lang==0 ? msgJp1 + s + msgJp2 : msgEn1 + s + msgEn2){}

		/// <summary>
		/// Same message as the one-argument constructor, but the caught cause is passed to the base
		/// class, so it stays reachable through InnerException.
		/// </summary>
		internal errCode39BadChar (Exception innerException,string s) : 
			base(PelriraC.Lang==0 ? msgJp1 + s + msgJp2 : msgEn1 + s + msgEn2, innerException) {}
	}
}

namespace Pelrira.BarCode
{
	/// <summary>
	/// Message for a character that NW7 input cannot hold. The caller passes the offending
	/// character as s, and it is placed inside the quote marks. The list of allowed characters is
	/// text only and is not checked here. The language is fixed when the exception is created:
	/// PelriraC.Lang equal to 0 gives Japanese, and any other value gives English.
	/// </summary>
	internal class errNW7BadChar	:	System.ApplicationException {
		private const string msgJp1		=	"Pelrira.Reports.NW7 :\n使用できない文字 = '";
		private const string msgJp2		=	"' が使用されました。\n使用できる文字は\"" +
											"ABCD.+:/$-0123456789" +
											"\"です。";
		private const string msgEn1		=	"Pelrira.Reports.NW7 :\nInvalid character = '";
		private const string msgEn2		=	"' was used.\nAvailable characters = \"" +
											"ABCD.+:/$-0123456789" +
											"\"";
		internal errNW7BadChar (string s) : 
			base(PelriraC.Lang==0 ? msgJp1 + s + msgJp2 : msgEn1 + s + msgEn2 ) {}

		internal errNW7BadChar (Exception innerException,string s) : 
			base(PelriraC.Lang==0 ? msgJp1 + s + msgJp2 : msgEn1 + s + msgEn2, innerException) {}
	}
}

namespace Pelrira.BarCode
{
	/// <summary>
	/// Message for non-digit ITF input. It takes no argument because the text does not name the
	/// offending character, only that digits alone are allowed.
	/// </summary>
	internal class errITFBadChar	:	System.ApplicationException {
		private const string msgJp		=	"Pelrira.Reports.ITF :\n" +
											"数字以外の文字が使用されました。\n" + 
											"使用できる文字は数字のみです。";
		private const string msgEn		=	"Pelrira.Reports.ITF :\nNon-numeric characters were used.\n" + 
											"Characters can use numbers only.";
		internal errITFBadChar () : 
						base(PelriraC.Lang==0 ? msgJp : msgEn ) {}
		internal errITFBadChar (Exception innerException) : 
						base(PelriraC.Lang==0 ? msgJp : msgEn, innerException ) {}
	}
}

namespace Pelrira.BarCode
{
	/// <summary>
	/// Non-digit message for Matrix 2 of 5, built the same way as errITFBadChar. Only the symbology
	/// prefix differs.
	/// </summary>
	internal class errMatrix2of5BadChar	:	System.ApplicationException {
		private const string msgJp	=	"Pelrira.Reports.Matrix2of5 :\n" +
										"数字以外の文字が使用されました。\n" + 
										"使用できる文字は数字のみです。";
		private const string msgEn	=	"Pelrira.Reports.Matrix2of5 :\nNon-numeric characters were used.\n" + 
										"Characters can use numbers only.";
		internal errMatrix2of5BadChar () : 
					base(PelriraC.Lang==0 ? msgJp : msgEn ) {}

		internal errMatrix2of5BadChar (Exception innerException) : 
					base(PelriraC.Lang==0 ? msgJp : msgEn, innerException ) {}
	}
}

namespace Pelrira.BarCode
{
	/// <summary>
	/// Message for ITF input with an odd number of digits. The text states that ITF can represent
	/// only an even count.
	/// </summary>
	internal class errITFOddLen	:	System.ApplicationException {
		private const string msgJp		=	"Pelrira.Reports.ITF :\n" +
											"コードの桁数が奇数です。\n" + 
											"ITFでは偶数の桁数しか表現できません。";
		private const string msgEn		=	"Pelrira.Reports.ITF :\n" +
											"It is an odd number of digits of the code.\n" + 
											"The ITF can only represent an even number of digits.";
		internal errITFOddLen () : 
							base(PelriraC.Lang==0 ? msgJp : msgEn ) {}

		internal errITFOddLen (Exception innerException) : 
							base(PelriraC.Lang==0 ? msgJp : msgEn, innerException ) {}
	}
}

namespace Pelrira.BarCode
{
	/// <summary>
	/// Non-digit message for JAN13 input, using the same sentences as the ITF and Matrix 2 of 5
	/// messages under a JAN13 prefix.
	/// </summary>
	internal class errJAN13BadChar	:	System.ApplicationException {
		private const string msgJp		=	"Pelrira.Reports.JAN13 :\n" +
											"数字以外の文字が使用されました。\n" + 
											"使用できる文字は数字のみです。";
		private const string msgEn		=	"Pelrira.Reports.JAN13 :\nNon-numeric characters were used.\n" + 
											"Characters can use numbers only.";
		internal errJAN13BadChar () : 
				base(PelriraC.Lang==0 ? msgJp : msgEn ) {}
		internal errJAN13BadChar (Exception innerException) : 
				base(PelriraC.Lang==0 ? msgJp : msgEn) {}
	}
}

namespace Pelrira.BarCode
{                                                                                                                                                                                                  
	/// <summary>
	/// Length message for JAN13. The text asks for 13 or 12 digits and says that a check character
	/// is added automatically when 12 are given.
	/// </summary>
	internal class errJAN13BadLen	:	System.ApplicationException {
		private const string msgJp		=	"Pelrira.Reports.JAN13 :\n" +
											"コードの桁数は、13桁か、12桁を指定してください。\n"+
											"12桁の場合チェックキャラクタを自動付与します。";
		private const string msgEn		=	"Pelrira.Reports.JAN13 :\nDigit code, " +
											"or 13 digits, 12 digits please specify.\n" +
											"If the automatic addition of 12-digit check character.";
		internal errJAN13BadLen () : 
				base(PelriraC.Lang==0 ? msgJp : msgEn ) {}

		internal errJAN13BadLen (Exception innerException) :
				base(PelriraC.Lang==0 ? msgJp : msgEn, innerException) {}
	}
}

namespace Pelrira.BarCode
{                                                                                                                                                                                                  
	/// <summary>
	/// Message for a JAN13 code whose final digit does not match the check digit. It carries no
	/// detail about the expected value.
	/// </summary>
	internal class errJAN13CheckDigit	:	System.ApplicationException {
		private const string msgJp		=	"Pelrira.Reports.JAN13 :\nコード末尾のチェックデジットが誤っています。";
		private const string msgEn		=	"Pelrira.Reports.JAN13 :\nCheck digit at the end of the code is incorrect.";
		internal errJAN13CheckDigit () : 
				base(PelriraC.Lang==0 ? msgJp : msgEn ) {}
		internal errJAN13CheckDigit (Exception innerException) :
				base(PelriraC.Lang==0 ? msgJp : msgEn, innerException) {}
	}
}

namespace Pelrira.BarCode
{
	/// <summary>
	/// Non-digit message for JAN8 input, with the same wording as the JAN13 message.
	/// </summary>
	internal class errJAN8BadChar	:	System.ApplicationException {
		private const string msgJp		=	"Pelrira.Reports.JAN8 :" + 
											"\n数字以外の文字が使用されました。\n" + 
											"使用できる文字は数字のみです。";
		private const string msgEn		=	"Pelrira.Reports.JAN8 :\n" +
											"Non-numeric characters were used.\n" + 
											"Characters can use numbers only.";
		internal errJAN8BadChar () : 
				base(PelriraC.Lang==0 ? msgJp : msgEn ) {}
		internal errJAN8BadChar (Exception innerException) : 
				base(PelriraC.Lang==0 ? msgJp : msgEn) {}
	}
}

namespace Pelrira.BarCode
{
	/// <summary>
	/// Length message for JAN8. The text asks for 8 or 7 digits and says that a check character is
	/// added automatically when 7 are given.
	/// </summary>
	internal class errJAN8BadLen	:	System.ApplicationException {
		private const string msgJp		=	"Pelrira.Reports.JAN8 :\n" +
											"コードの桁数は、8桁か、7桁を指定してください。\n" +
											"7桁の場合チェックキャラクタを自動付与します。";
		private const string msgEn		=	"Pelrira.Reports.JAN8 :\nDigit code, or 8 digits, 7 digits please specify.\n" +
											"If the automatic addition of 7-digit check character.";
		internal errJAN8BadLen () : 
				base(PelriraC.Lang==0 ? msgJp : msgEn ) {}
		internal errJAN8BadLen (Exception innerException) :
				base(PelriraC.Lang==0 ? msgJp : msgEn, innerException) {}
	}
}

namespace Pelrira.BarCode
{
	/// <summary>
	/// Message for a JAN8 code whose last digit is not the expected check digit.
	/// </summary>
	internal class errJAN8CheckDigit	:	System.ApplicationException {
		private const string msgJp		=	"Pelrira.Reports.JAN8 :\nコード末尾のチェックデジットが誤っています。";
		private const string msgEn		=	"Pelrira.Reports.JAN8 :\nCheck digit at the end of the code is incorrect.";
		internal errJAN8CheckDigit () : 
				base(PelriraC.Lang==0 ? msgJp : msgEn ) {}
		internal errJAN8CheckDigit (Exception innerException) :
				base(PelriraC.Lang==0 ? msgJp : msgEn, innerException) {}
	}
}

namespace Pelrira.BarCode
{
	/// <summary>
	/// Bad-character message for the postal customer barcode. The Japanese text names that barcode,
	/// while the English text uses the prefix ZIP. The offending character s is placed between the
	/// quote marks, as in the Code39 and NW7 messages.
	/// </summary>
	internal class errYubinBadChar	:	System.ApplicationException {
		private const string msgJp1		=	"Pelrira.Reports.郵便カスタマバーコード :\n使用できない文字 = '";
		private const string msgJp2		=	"' が使用されました。\n使用できる文字は\"" +
											"0123456789-ABCDEFGHIJKLMNOPQRSTUVWXYZ" +
											"\"です。";
		private const string msgEn1		=	"Pelrira.Reports.ZIP :\nInvalid character = '";
		private const string msgEn2		=	"' was used.\nAvailable characters = \"" +
											"0123456789-ABCDEFGHIJKLMNOPQRSTUVWXYZ" +
											"\"";
		internal errYubinBadChar (string s) :
			base(PelriraC.Lang==0 ? msgJp1 + s + msgJp2 : msgEn1 + s + msgEn2) {}

		internal errYubinBadChar (Exception innerException,string s) :
			base(PelriraC.Lang==0 ? msgJp1 + s + msgJp2 : msgEn1 + s + msgEn2, innerException) {}
	}
}
namespace Pelrira.BarCode
{
	/// <summary>
	/// Non-digit message for check-digit input. Both language texts carry the JAN8 prefix, so a
	/// reader sees the same text as errJAN8BadChar.
	/// </summary>
	internal class errCheckDigitBadChar	:	System.ApplicationException {
		private const string msgJp		=	"Pelrira.Reports.JAN8 :\n" +
											"数字以外の文字が使用されました。\n" + 
											"使用できる文字は数字のみです。";
		private const string msgEn		=	"Pelrira.Reports.JAN8 :\nNon-numeric characters were used.\n" + 
											"Characters can use numbers only.";
		internal errCheckDigitBadChar () : 
				base(PelriraC.Lang==0 ? msgJp : msgEn ) {}
		internal errCheckDigitBadChar (Exception innerException) : 
				base(PelriraC.Lang==0 ? msgJp : msgEn ) {}
	}
}
namespace Pelrira.BarCode{
	/// <summary>
	/// Message for data longer than the chosen QR version can hold. It names no length or version.
	/// </summary>
	internal class errQRCodeOverLength	:	System.ApplicationException {
		private const string msgJp		=	"Pelrira.Reports.QR :\n" +
											"このバージョンのQRコードに格納できる文字数をオーバーしました。";
		private const string msgEn		=	"Pelrira.Reports.QR :\n" +
											"This version of the QR code can contain up over a number of characters.";
		internal errQRCodeOverLength () : 
				base(PelriraC.Lang==0 ? msgJp : msgEn ) {}
		internal errQRCodeOverLength (Exception innerException) : 
				base(PelriraC.Lang==0 ? msgJp : msgEn ) {}
	}
}
namespace Pelrira.BarCode
{
	/// <summary>
	/// A fixed set of typed keys. Code refers to an attribute by field, such as PmSvgAttr.Width,
	/// and reads the string through Name. Some fields share a string: SizeW and Width are both
	/// "width", SizeH and Height are both "height", BackColor and PaintColor are both "fill", and
	/// Underline and Strikeout are both "text-decoration". The instances are still distinct
	/// objects, so a reference comparison tells them apart, while a comparison of Name treats them
	/// as the same.
	/// </summary>
	internal class PmSvgAttr{
		private string name_;
		internal string Name{
			get {
				return name_;}
		}
		/// <summary>
		/// The constructor is private, so no instances exist beyond the static fields below, and
		/// Name cannot change after creation.
		/// </summary>
		private PmSvgAttr(string name){
			name_ = name;
		}
//共通
		internal static readonly PmSvgAttr ObjectName = new PmSvgAttr("id");
		/// <summary>
		/// Same string as Width below. Code that keys on Name cannot tell the two apart.
		/// </summary>
		internal static readonly PmSvgAttr SizeW = new PmSvgAttr("width");
		internal static readonly PmSvgAttr SizeH = new PmSvgAttr("height");

//線分図形
		internal static readonly PmSvgAttr StartX		= new PmSvgAttr("x1");
		internal static readonly PmSvgAttr StartY		= new PmSvgAttr("y1");
		internal static readonly PmSvgAttr EndX			= new PmSvgAttr("x2");
		internal static readonly PmSvgAttr EndY			= new PmSvgAttr("y2");
		internal static readonly PmSvgAttr Color		= new PmSvgAttr("stroke");
		internal static readonly PmSvgAttr Style		= new PmSvgAttr("stroke-dasharray");

//矩形図形
		internal static readonly PmSvgAttr X			= new PmSvgAttr("x");
		internal static readonly PmSvgAttr CX			= new PmSvgAttr("cx");
		internal static readonly PmSvgAttr Y			= new PmSvgAttr("y");
		internal static readonly PmSvgAttr CY			= new PmSvgAttr("cy");
		internal static readonly PmSvgAttr Width		= new PmSvgAttr("width");
		internal static readonly PmSvgAttr LineWidth	= new PmSvgAttr("stroke-width");
		internal static readonly PmSvgAttr Height		= new PmSvgAttr("height");
		internal static readonly PmSvgAttr Angle		= new PmSvgAttr("transform");
		/// <summary>
		/// Same string as PaintColor, "fill".
		/// </summary>
		internal static readonly PmSvgAttr BackColor	= new PmSvgAttr("fill");

//バーコード
		internal static readonly PmSvgAttr PaintColor    = new PmSvgAttr("fill");
		/// <summary>
		/// From here on, most names are not standard SVG attribute names, such as Density, Elastic
		/// and the Kintou keys. They are this code's own keys, written in the same form as the SVG
		/// ones.
		/// </summary>
		internal static readonly PmSvgAttr Density		= new PmSvgAttr("Density");
		internal static readonly PmSvgAttr Text			= new PmSvgAttr("text");
		internal static readonly PmSvgAttr Elastic		= new PmSvgAttr("Elastic");
		internal static readonly PmSvgAttr IsKintou		= new PmSvgAttr("IsKintou");
        internal static readonly PmSvgAttr IsKintou_Hankaku = new PmSvgAttr("IsKintou_Hankaku");
        internal static readonly PmSvgAttr IsKintou_Hankaku_Kana = new PmSvgAttr("IsKintou_Hankaku_Kana");
        internal static readonly PmSvgAttr Char_OutOfKintou = new PmSvgAttr("Char_OutOfKintou");
		internal static readonly PmSvgAttr IsKintouFrontBack = new PmSvgAttr("IsKintouFrontBack");
		internal static readonly PmSvgAttr NumOfSpaceFrontBack = new PmSvgAttr("NumOfSpaceFrontBack");
		internal static readonly PmSvgAttr OutLineWidth	= new PmSvgAttr("OutLineWidth");
		internal static readonly PmSvgAttr OutLineColor	= new PmSvgAttr("OutLineColor");
		internal static readonly PmSvgAttr Align		= new PmSvgAttr("text-anchor");	//Start、Middle、End	
		internal static readonly PmSvgAttr Reverse		= new PmSvgAttr("Reverse");

//角丸
		internal static readonly PmSvgAttr R			= new PmSvgAttr("R");
		internal static readonly PmSvgAttr RX			= new PmSvgAttr("rx");
		internal static readonly PmSvgAttr RY			= new PmSvgAttr("ry");
		internal static readonly PmSvgAttr TL			= new PmSvgAttr("TL");
		internal static readonly PmSvgAttr TR			= new PmSvgAttr("TR");
		internal static readonly PmSvgAttr BL			= new PmSvgAttr("BL");
		internal static readonly PmSvgAttr BR			= new PmSvgAttr("BR");

//DataMatrix
		internal static readonly PmSvgAttr Thick		= new PmSvgAttr("Thick");	

//MaxiCode
		internal static readonly PmSvgAttr Kind			= new PmSvgAttr("Kind");	
		internal static readonly PmSvgAttr Code			= new PmSvgAttr("Code");	
		internal static readonly PmSvgAttr Soeji		= new PmSvgAttr("Soeji");	

//PDF417
		internal static readonly PmSvgAttr Kintou		= new PmSvgAttr("Kintou");
		internal static readonly PmSvgAttr StartStop	= new PmSvgAttr("StartStop");
		internal static readonly PmSvgAttr KuroBar		= new PmSvgAttr("KuroBarChousei");
		internal static readonly PmSvgAttr ShiroBar		= new PmSvgAttr("ShiroBarChousei");
		internal static readonly PmSvgAttr Point		= new PmSvgAttr("Point");

//QR
		internal static readonly PmSvgAttr QrVersion	= new PmSvgAttr("QrVersion");		//0はオート、1-40を指定
		internal static readonly PmSvgAttr QrErrCorrect	= new PmSvgAttr("QrErrCorrect");	//誤り訂正、7、15、25、30、L[7]M[15]Q[25]H[30]
		internal static readonly PmSvgAttr ImageSizeType= new PmSvgAttr("ImageSizeType");	//サイズ指定、Clip、Thick、Elastic

//バーコード以外の図形属性
		internal static readonly PmSvgAttr Agree		= new PmSvgAttr("Agree");
		internal static readonly PmSvgAttr IntervalX	= new PmSvgAttr("IntervalX");
		internal static readonly PmSvgAttr IntervalY	= new PmSvgAttr("IntervalY");

//テキスト属性
		internal static readonly PmSvgAttr Italic		= new PmSvgAttr("font-style");
		internal static readonly PmSvgAttr Bold			= new PmSvgAttr("font-weight");
		internal static readonly PmSvgAttr Underline	= new PmSvgAttr("text-decoration");
		internal static readonly PmSvgAttr FontName		= new PmSvgAttr("font-family");
		internal static readonly PmSvgAttr FontSize		= new PmSvgAttr("font-size");
		/// <summary>
		/// Same string as Underline. Code that keys on Name sees the two as one attribute.
		/// </summary>
		internal static readonly PmSvgAttr Strikeout	= new PmSvgAttr("text-decoration");
		
		internal static readonly PmSvgAttr Unit			= new PmSvgAttr("Unit");	//nc
		internal static readonly PmSvgAttr Index		= new PmSvgAttr("Index");	//nc
		internal static readonly PmSvgAttr AttrName		= new PmSvgAttr("AttrName");
		internal static readonly PmSvgAttr Pos			= new PmSvgAttr("Pos");		//nc
		internal static readonly PmSvgAttr Pattern		= new PmSvgAttr("Pattern");	
		internal static readonly PmSvgAttr FontAttr		= new PmSvgAttr("FontAttr");//nc
		internal static readonly PmSvgAttr LineAttr		= new PmSvgAttr("LineAttr");//nc
		internal static readonly PmSvgAttr HatchAttr	= new PmSvgAttr("HatchAttr");//nc
		
		internal static readonly PmSvgAttr Drawing		= new PmSvgAttr("Drawing");
		internal static readonly PmSvgAttr Repeat		= new PmSvgAttr("Repeat");

//図形シェーディング属性
		internal static readonly PmSvgAttr ShearX			= new PmSvgAttr("ShearX");
		internal static readonly PmSvgAttr ShearY			= new PmSvgAttr("ShearY");
		internal static readonly PmSvgAttr ShearStretch		= new PmSvgAttr("ShearStretch");

		internal static readonly PmSvgAttr RevText			= new PmSvgAttr("RevText");
		internal static readonly PmSvgAttr WriteVertically	= new PmSvgAttr("WriteVertically");

		internal static readonly PmSvgAttr FontBold			= new PmSvgAttr("FontBold");

        internal static readonly PmSvgAttr DelimiterProcess = new PmSvgAttr("DelimiterProcess");
        internal static readonly PmSvgAttr DelimiterString = new PmSvgAttr("DelimiterString");
        internal static readonly PmSvgAttr DelimiterPileRatef = new PmSvgAttr("DelimiterPileRatef");
        internal static readonly PmSvgAttr DelimiterPileRater = new PmSvgAttr("DelimiterPileRater");
        internal static readonly PmSvgAttr PileRate = new PmSvgAttr("PileRate");
        internal static readonly PmSvgAttr PileOrderLeftFront = new PmSvgAttr("PileOrderLeftFront");

//ShadowBox属性
        internal static readonly PmSvgAttr ProjectionX = new PmSvgAttr("ProjectionX");
        internal static readonly PmSvgAttr ProjectionY = new PmSvgAttr("ProjectionY");
        internal static readonly PmSvgAttr ShadowX = new PmSvgAttr("ShadowX");
        internal static readonly PmSvgAttr ShadowY = new PmSvgAttr("ShadowY");
        internal static readonly PmSvgAttr ShadowColor = new PmSvgAttr("ShadowColor");
        internal static readonly PmSvgAttr ShadowLineColor = new PmSvgAttr("ShadowLineColor");
        internal static readonly PmSvgAttr ShadowLineWidth = new PmSvgAttr("ShadowLineWidth");
        internal static readonly PmSvgAttr ShadowStretch = new PmSvgAttr("ShadowStretch");

        internal static readonly PmSvgAttr CharAngle = new PmSvgAttr("CharAngle");

    }
}
namespace Pelrira.BarCode
{
	/// <summary>
	/// Settings and helpers shared by the drawing code. The dpi-based conversions (CmTo with a
	/// unit, ToPixel with a unit, and GetCanvasAndGraphics) use the dpi field, or 96 when it is not
	/// positive. The Graphics-based ones read the current PageUnit and DpiY of the Graphics they
	/// are given.
	/// </summary>
	internal class Common {
		internal bool Seihin = true;     // Pelrira.Reports.dllの正規出力ならばtrue

		/// <summary>
		/// Licence state read by every encoder before it draws: an expired trial or a stopped
		/// licence makes the encoder throw.
		/// </summary>
		internal bool flgDateOut;
		internal bool flgStopLicense;

		/// <summary>
		/// Resolution of image-file output in dots per inch; 0 until set (the encoders then take
		/// 600 for a file).
		/// </summary>
		internal float dpi;

		/// <summary>
		/// Room left right of the symbol on an image canvas, in the unit of the canvas request
		/// (the encoders set it for a check digit printed outside the bars).
		/// </summary>
		internal float RightMargin;

		/// <summary>
		/// A copy of these settings, so that an encoder can change dpi for one file and put the
		/// old settings back afterwards.
		/// </summary>
		internal Common Clone(){
			// A shallow copy. Every field here is a bool or a float, so changing dpi or
			// RightMargin on the copy leaves the original untouched.
			return (Common)MemberwiseClone();
		}

		/// <summary>
		/// True when s is not empty and holds only the digits 0-9.
		/// </summary>
		internal bool IsNumeric(string s){
			// Null is handled like empty and returns false, so callers need no separate null
			// check.
			if (string.IsNullOrEmpty(s)) return false;
			foreach (char c in s){
				// A plain range check on the character code. Full-width digits and other Unicode
				// digits that char.IsDigit accepts are rejected here.
				if (c < '0' || c > '9') return false;
			}
			return true;
		}

		/// <summary>
		/// Turns a row of modules ("1" dark, "0" light) into the widths of its runs, one digit
		/// each, starting with a dark run: "1110010" gives "3211". A row that starts light begins
		/// with "0".
		/// </summary>
		internal string bin2pat(string binary){
			System.Text.StringBuilder pattern = new System.Text.StringBuilder();
			// Starting the latch at '1' makes the first count always a dark run. For "0110", the
			// first '0' differs from the latch, so 0 is written; then the counts 1, 2 and 1
			// follow, giving "0121".
			char latch = '1';
			int run = 0;
			foreach (char c in binary){
				if (c == latch){
					run++;
				}else{
					// Append(int) writes the count in decimal, so a run of 12 adds the two
					// characters "12" rather than one digit. Any character other than the latch,
					// not only '0' or '1', ends the current run.
					pattern.Append(run);
					latch = latch == '1' ? '0' : '1';
					run = 1;
				}
			}
			// The last run is written after the loop. An empty input therefore gives "0".
			pattern.Append(run);
			return pattern.ToString();
		}

		/// <summary>
		/// The code an encoder draws, with its readable-text font and its height. Codes carry no
		/// parameters of their own here, so the code is given back as it is (null as ""); a
		/// missing font becomes the encoders' default Arial 9.
		/// </summary>
		internal string GetParaBarcodeOffice(string code, ref Font font, ref float height){
			// height is passed by reference but left unchanged. A new Font is made only when none
			// was given, and the caller's variable receives it.
			if (font == null) font = new Font("Arial", 9);
			return code ?? "";
		}

		/// <summary>
		/// Converts centimetres into unit, at dpi for pixels (96 while dpi is 0).
		/// </summary>
		internal float CmTo(GraphicsUnit unit, float cm){
			// Converts to inches, then multiplies by the units per inch. For example, 2.54 cm
			// gives 72 in Point, 25.4 in Millimeter, and 600 in Pixel at dpi 600.
			return cm / 2.54f * UnitsPerInch(unit, Dpi);
		}

		/// <summary>
		/// Converts a length in unit into pixels at dpi (96 while dpi is 0).
		/// </summary>
		internal float ToPixel(GraphicsUnit unit, float value){
			return ToPixel(unit, value, Dpi);
		}

		/// <summary>
		/// Canvas of image-file output: a white bitmap at the given dpi, holding the symbol box
		/// (width x height, with x and RightMargin of room left and right of it) and, when the
		/// text is written, one line of the font below it. The lengths are given in unit and come
		/// back in pixels, the unit the returned Graphics draws in.
		/// </summary>
		internal Graphics GetCanvasAndGraphics(ref float x, ref float width, ref float height, GraphicsUnit unit, float dpi,
			bool textWrite, Font font, ImageFormat format, ref Bitmap bmp){
			// dpi here is the argument, not the field. A zero or negative value falls back to 96,
			// the same rule as Dpi.
			float d = dpi > 0 ? dpi : 96f;
			// x, width and height are written back in pixels, so the caller leaves with pixel
			// values. For example, a width of 2 in Inch at 300 dpi becomes 600.
			x = ToPixel(unit, x, d);
			width = ToPixel(unit, width, d);
			height = ToPixel(unit, height, d);
			// RightMargin is converted only for the canvas size. The field itself keeps its value
			// in the caller's unit.
			float right = ToPixel(unit, RightMargin, d);
			// Room for one text line below the symbol: the font's line spacing at d, plus a fifth
			// more. It is 0 when no text is written or no font is given.
			float text = (textWrite && font != null) ? font.GetHeight(d) * 1.2f : 0;
			// A canvas asked for wider than any symbol (to be cut to the drawn width) is held to
			// 32767 pixels, the widest bitmap libgdiplus draws on.
			int w = (int)Math.Min(32767, Math.Max(1, Math.Ceiling(x + width + right)));
			// The height rounds up and is at least 1, like the width, because a Bitmap cannot have
			// a zero size. Unlike the width, the height has no upper limit here.
			bmp = new Bitmap(w, Math.Max(1, (int)Math.Ceiling(height + text)), PixelFormat.Format24bppRgb);
			// Writes d into the bitmap so that the saved image records the resolution that the
			// pixel sizes were computed for.
			bmp.SetResolution(d, d);
			Graphics g = Graphics.FromImage(bmp);
			// Fills the whole canvas white before anything is drawn, so light modules and margins
			// do not keep the bitmap's initial pixel values.
			g.Clear(Color.White);
			// Pixel page units make the converted x, width and height usable as drawing
			// coordinates directly. With them, ToPixel(Graphics, v) returns v unchanged.
			g.PageUnit = GraphicsUnit.Pixel;
			return g;
		}

		/// <summary>
		/// Overload with no room to the left of the symbol. The local x of 0 is converted and then
		/// dropped.
		/// </summary>
		internal Graphics GetCanvasAndGraphics(ref float width, ref float height, GraphicsUnit unit, float dpi,
			bool textWrite, Font font, ImageFormat format, ref Bitmap bmp){
			float x = 0;
			return GetCanvasAndGraphics(ref x, ref width, ref height, unit, dpi, textWrite, font, format, ref bmp);
		}

		/// <summary>
		/// As above for a canvas whose width is fixed by the caller (e.g. a wide one that is cut
		/// to the drawn width before saving).
		/// </summary>
		internal Graphics GetCanvasAndGraphics(float width, ref float height, GraphicsUnit unit, float dpi,
			bool textWrite, Font font, ImageFormat format, ref Bitmap bmp){
			// width is taken by value, so the pixel value computed inside stays local, while
			// height is still written back in pixels.
			return GetCanvasAndGraphics(ref width, ref height, unit, dpi, textWrite, font, format, ref bmp);
		}

		/// <summary>
		/// Both sizes are taken by value. The caller gets back only the Graphics and the bitmap in
		/// bmp, with no converted lengths.
		/// </summary>
		internal Graphics GetCanvasAndGraphics(float width, float height, GraphicsUnit unit, float dpi,
			bool textWrite, Font font, ImageFormat format, ref Bitmap bmp){
			return GetCanvasAndGraphics(ref width, ref height, unit, dpi, textWrite, font, format, ref bmp);
		}

		/// <summary>
		/// Resolution used by the unit-based conversions: the dpi field once it is positive,
		/// otherwise 96.
		/// </summary>
		private float Dpi {
			get { return dpi > 0 ? dpi : 96f; }
		}

		/// <summary>
		/// The number of units per inch. Display is 1/100 inch and Document is 1/300 inch, as in
		/// GDI+. Pixel, World and any other unit take dpi, so a pixel length converts to itself.
		/// </summary>
		private static float UnitsPerInch(GraphicsUnit unit, float dpi){
			switch (unit){
				case GraphicsUnit.Display: return 100f;
				case GraphicsUnit.Document: return 300f;
				case GraphicsUnit.Inch: return 1f;
				case GraphicsUnit.Millimeter: return 25.4f;
				case GraphicsUnit.Point: return 72f;
				default: return dpi;	// Pixel, World
			}
		}

		private static float ToPixel(GraphicsUnit unit, float value, float dpi){
			// Turns a value into inches and then into pixels. For example, 72 points at 600 dpi
			// gives 600, and in Pixel, value / dpi * dpi returns the value itself.
			return value / UnitsPerInch(unit, dpi) * dpi;
		}

		/// <summary>
		/// The pivot is (x, y + pHeight), the bottom-left corner of a box whose top edge is at y.
		/// RotateAt takes degrees, and in GDI+'s y-down space a positive angle turns clockwise. The
		/// returned Matrix is disposable and belongs to the caller.
		/// </summary>
		internal Matrix Rotate(float angle,float x,float y, float pHeight){
			Matrix matrix1 = new Matrix();
			PointF ptF = new PointF(x ,y + pHeight);
			matrix1.RotateAt(angle, ptF);
			return matrix1;
		}

		/// <summary>
		/// For example, 2.54 cm gives 100 in Display and 300 in Document. Pixel uses the vertical
		/// resolution DpiY. World and any unit not listed give 0, so a caller drawing in World
		/// units gets zero-length sizes.
		/// </summary>
		internal virtual float CmTo ( Graphics g, float cm ){							//cmを録画者のunitに応じた値に変換
			float inches = cm / 2.54f;											//cmをinchに変換
			if (g.PageUnit == GraphicsUnit.Display)								//1/100inch
				return inches * 100;
			else if (g.PageUnit == GraphicsUnit.Document)						//1/300inch
				return inches * 300;
			else if (g.PageUnit == GraphicsUnit.Inch)							//1inch
				return inches;
			else if (g.PageUnit == GraphicsUnit.Millimeter)						//1mm
				return cm * 10;
			else if (g.PageUnit == GraphicsUnit.Point)							//1/72inch
				return inches * 72;
			else if (g.PageUnit == GraphicsUnit.Pixel)							//すべてのオブジェクト上で1デバイスピクセル
				return inches * g.DpiY;

			return 0;
		}

		/// <summary>
		/// A fixed 72 points per inch: 2.54 cm gives 72.
		/// </summary>
		internal virtual float CmToPoint(float cm) {
			float inches = cm / 2.54f;
			return inches * 72;
		}

		/// <summary>
		/// 28.346457 is 72 / 2.54, the number of points in a centimetre, so this reverses
		/// CmToPoint: 72 gives 2.54.
		/// </summary>
		internal virtual float PointToCm(float Hatena){
			return Hatena / 28.346457f;
		}

		/// <summary>
		/// The inverse of CmTo(Graphics): each branch divides by units per centimetre, so 100 in
		/// Display gives 2.54. Like CmTo, it returns 0 for World or any unit not listed.
		/// </summary>
		internal virtual float ToCm ( Graphics g, float Hatena ){		//録画者のunitに応じた値をcmに変換
			if ( g.PageUnit == GraphicsUnit.Display ){
				return Hatena / (100.0f/2.54f);
			}else if ( g.PageUnit == GraphicsUnit.Document ){
				return Hatena / (300.0f/2.54f);
			}else if ( g.PageUnit == GraphicsUnit.Inch ){
				return Hatena / (1.0f/2.54f);
			}else if ( g.PageUnit == GraphicsUnit.Millimeter ){
				return Hatena / 10.0f;
			}else if ( g.PageUnit == GraphicsUnit.Point ){
				return Hatena / (72.0f/2.54f);
			}else if ( g.PageUnit == GraphicsUnit.Pixel ){
				return Hatena/(g.DpiY/2.54f);
			}

			return 0;
		}

		/// <summary>
		/// Converts points to the page unit through inches. For example, 36 points is half an inch:
		/// 150 in Document, 50 in Display, and DpiY / 2 in Pixel. Other units give 0.
		/// </summary>
		internal float PointTo (Graphics g,float point) {
			float inches = point / 72.0f;
			if (g.PageUnit == GraphicsUnit.Display) {
				return inches * 100.0f;
			} else if (g.PageUnit == GraphicsUnit.Document) {
				return inches * 300.0f;
			} else if (g.PageUnit == GraphicsUnit.Inch) {
				return inches;
			} else if ( g.PageUnit == GraphicsUnit.Millimeter ){
				return inches * 25.4f;
			} else if ( g.PageUnit == GraphicsUnit.Point ){
				return point;
			} else if ( g.PageUnit == GraphicsUnit.Pixel ){
				return inches * g.DpiY;
			}
			return 0;
		}

		/// <summary>
		/// Only DpiY is used, so on a device whose horizontal resolution differs, horizontal
		/// lengths are also scaled by the vertical resolution. In Pixel the value is returned as it
		/// is, and an unlisted unit gives 0.
		/// </summary>
		internal float ToPixel ( Graphics g, float Hatena ) {		//録画者のunitに応じた値をピクセルに変換
			if ( g.PageUnit == GraphicsUnit.Display ){
				return Hatena * ( g.DpiY / 100.0f);
			} else if ( g.PageUnit == GraphicsUnit.Document ){
				return Hatena * ( g.DpiY / 300.0f);
			} else if ( g.PageUnit == GraphicsUnit.Inch ){
				return Hatena * g.DpiY;
			} else if ( g.PageUnit == GraphicsUnit.Millimeter ){
				return Hatena * ( g.DpiY / 25.4f);
			} else if ( g.PageUnit == GraphicsUnit.Point ){
				return Hatena * ( g.DpiY / 72.0f);
			} else if ( g.PageUnit == GraphicsUnit.Pixel ){
				return Hatena;
			}
			return 0;
		}

		/// <summary>
		/// Ignores PageUnit and always scales by DpiY. For example, 25.4 mm at 600 dpi gives 600.
		/// </summary>
		internal float mm2Pixel (Graphics g,float mm) {
			float inches = mm / 25.4f;
			return inches * g.DpiY;
		}

		/// <summary>
		/// Divides the argument by pixels per millimetre at g.DpiY. For example, 600 at 600 dpi
		/// gives 25.4. PageUnit is not consulted.
		/// </summary>
		internal float Pixel2mm (Graphics g,float dpi) {
			return dpi / (g.DpiY / 25.4f);
		}

		/// <summary>
		/// Ignores PageUnit: 72 points gives DpiY pixels, whatever unit the Graphics draws in.
		/// </summary>
		private float Point2Pixel(Graphics g, float point) {
			float inches = point / 72.0f;
			return inches * g.DpiY;
		}
	}
}
