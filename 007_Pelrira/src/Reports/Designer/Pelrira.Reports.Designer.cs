using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Management;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Pelrira;
using Pelrira.Reports;
using Pelrira.License;
namespace Pelrira.Reports.Designer{
#region "errCode39BadChar class"
public class errCode39BadChar:ApplicationException{
    private const string msgJp1="Pelrira.Reports.Code39 :\n使用できない文字 = '";
    private const string msgJp2="' が使用されました。\n使用できる文字は\"1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ-. *$/+%\"です。";
    private const string msgEn1="Pelrira.Reports.Code39 :\nInvalid character = '";
    private const string msgEn2="' was used.\nAvailable characters = \"1234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ-. *$/+%\"";
    public errCode39BadChar(string s):base((PelriraC.Lang==PelriraC.enmLang.Ja)? msgJp1 + s + msgJp2 : msgEn1 + s + msgEn2){}
    public errCode39BadChar(Exception innerException,string s):base((PelriraC.Lang==PelriraC.enmLang.Ja)? msgJp1 + s + msgJp2 : msgEn1 + s + msgEn2,innerException){}
}
#endregion

#region "errNW7BadChar class"
public class errNW7BadChar:ApplicationException{
    private const string msgJp1="Pelrira.Reports.NW7 :\n使用できない文字 = '";
    private const string msgJp2="' が使用されました。\n使用できる文字は\"ABCD.+:/$-0123456789\"です。";
    private const string msgEn1="Pelrira.Reports.NW7 :\nInvalid character = '";
    private const string msgEn2="' was used.\nAvailable characters = \"ABCD.+:/$-0123456789\"";
    public errNW7BadChar(string s):base((PelriraC.Lang==PelriraC.enmLang.Ja)? msgJp1 + s + msgJp2 : msgEn1 + s + msgEn2){}
    public errNW7BadChar(Exception innerException,string s):base((PelriraC.Lang==PelriraC.enmLang.Ja)? msgJp1 + s + msgJp2 : msgEn1 + s + msgEn2,innerException){}
}
#endregion
#region "errITFBadChar class"
public class errITFBadChar:ApplicationException{
    private const string msgJp1="Pelrira.Reports.ITF :\n数字以外の文字が使用されました。\n使用できる文字は数字のみです。";
    private const string msgEn1="Pelrira.Reports.ITF :\nNon-numeric characters were used.\nCharacters can use numbers only.";
    public errITFBadChar():base((PelriraC.Lang==PelriraC.enmLang.Ja)? msgJp1 : msgEn1){
    }
    public errITFBadChar(Exception innerException):base((PelriraC.Lang==PelriraC.enmLang.Ja)? msgJp1 : msgEn1,innerException){}
}
#endregion
#region "errMatrix2of5BadChar class"
public class errMatrix2of5BadChar:ApplicationException{
    private const string msgJp1="Pelrira.Reports.Matrix2of5 :\n数字以外の文字が使用されました。\n使用できる文字は数字のみです。";
    private const string msgEn1="Pelrira.Reports.Matrix2of5 :\nNon-numeric characters were used.\nCharacters can use numbers only.";
    public errMatrix2of5BadChar():base((PelriraC.Lang==PelriraC.enmLang.Ja)? msgJp1 : msgEn1){
    }
    public errMatrix2of5BadChar(Exception innerException):base((PelriraC.Lang==PelriraC.enmLang.Ja)? msgJp1 : msgEn1,innerException){}
}
#endregion
#region "errITFOddLen class"
public class errITFOddLen:ApplicationException{
    private const string msgJp1="Pelrira.Reports.ITF :\nコードの桁数が奇数です。\nITFでは偶数の桁数しか表現できません。";
    private const string msgEn1="Pelrira.Reports.ITF :\nIt is an odd number of digits of the code.\nThe ITF can only represent an even number of digits.";
    public errITFOddLen():base((PelriraC.Lang==PelriraC.enmLang.Ja)? msgJp1 : msgEn1){
    }
    public errITFOddLen(Exception innerException):base((PelriraC.Lang==PelriraC.enmLang.Ja)? msgJp1 : msgEn1,innerException){}
}
#endregion

#region "errJAN13BadChar class"
public class errJAN13BadChar:ApplicationException{
    private const string msgJp1="Pelrira.Reports.JAN13 :\n数字以外の文字が使用されました。\n使用できる文字は数字のみです。";
    private const string msgEn1="Pelrira.Reports.JAN13 :\nNon-numeric characters were used.\nCharacters can use numbers only.";
    public errJAN13BadChar():base((PelriraC.Lang==PelriraC.enmLang.Ja)? msgJp1 : msgEn1){
    }
    public errJAN13BadChar(Exception innerException):base((PelriraC.Lang==PelriraC.enmLang.Ja)? msgJp1 : msgEn1,innerException){}
}
#endregion

#region "errJAN13BadLen class"
public class errJAN13BadLen:ApplicationException{
    private const string msgJp1="Pelrira.Reports.JAN13 :\nコードの桁数は、13桁か、12桁を指定してください。\n12桁の場合チェックキャラクタを自動付与します。";
    private const string msgEn1="Pelrira.Reports.JAN13 :\nDigit code, or 13 digits, 12 digits please specify.\nIf the automatic addition of 12-digit check character.";
    public errJAN13BadLen():base((PelriraC.Lang==PelriraC.enmLang.Ja)? msgJp1 : msgEn1){
    }
    public errJAN13BadLen(Exception innerException):base((PelriraC.Lang==PelriraC.enmLang.Ja)? msgJp1 : msgEn1,innerException){}
}
#endregion

#region "errJAN13CheckDigit class"
public class errJAN13CheckDigit:ApplicationException{
    private const string msgJp1="Pelrira.Reports.JAN13 :\nコード末尾のチェックデジットが誤っています。";
    private const string msgEn1="Pelrira.Reports.JAN13 :\nCheck digit at the end of the code is incorrect.";
    public errJAN13CheckDigit():base((PelriraC.Lang==PelriraC.enmLang.Ja)? msgJp1 : msgEn1){
    }
    public errJAN13CheckDigit(Exception innerException):base((PelriraC.Lang==PelriraC.enmLang.Ja)? msgJp1 : msgEn1,innerException){}
}
#endregion

#region "errJAN8BadChar class"
public class errJAN8BadChar:ApplicationException{
    private const string msgJp1="Pelrira.Reports.JAN8 :\n数字以外の文字が使用されました。\n使用できる文字は数字のみです。";
    private const string msgEn1="Pelrira.Reports.JAN8 :\nNon-numeric characters were used.\nCharacters can use numbers only.";
    public errJAN8BadChar():base((PelriraC.Lang==PelriraC.enmLang.Ja)? msgJp1 : msgEn1){
    }
    public errJAN8BadChar(Exception innerException):base((PelriraC.Lang==PelriraC.enmLang.Ja)? msgJp1 : msgEn1,innerException){}
}
#endregion

#region "errJAN8BadLen class"
public class errJAN8BadLen:ApplicationException{
    private const string msgJp1="Pelrira.Reports.JAN8 :\nコードの桁数は、8桁か、7桁を指定してください。\n7桁の場合チェックキャラクタを自動付与します。";
    private const string msgEn1="Pelrira.Reports.JAN8 :\nDigit code, or 8 digits, 7 digits please specify.\nIf the automatic addition of 7-digit check character.";
    public errJAN8BadLen():base((PelriraC.Lang==PelriraC.enmLang.Ja)? msgJp1 : msgEn1){
    }
    public errJAN8BadLen(Exception innerException):base((PelriraC.Lang==PelriraC.enmLang.Ja)? msgJp1 : msgEn1,innerException){}
}
#endregion

#region "errJAN8CheckDigit class"
public class errJAN8CheckDigit:ApplicationException{
    private const string msgJp1="Pelrira.Reports.JAN8 :\nコード末尾のチェックデジットが誤っています。";
    private const string msgEn1="Pelrira.Reports.JAN8 :\nCheck digit at the end of the code is incorrect.";
    public errJAN8CheckDigit():base((PelriraC.Lang==PelriraC.enmLang.Ja)? msgJp1 : msgEn1){
    }
    public errJAN8CheckDigit(Exception innerException):base((PelriraC.Lang==PelriraC.enmLang.Ja)? msgJp1 : msgEn1,innerException){}
}
#endregion

#region "errYubinBadChar class"
public class errYubinBadChar:ApplicationException{
    private const string msgJp1="Pelrira.Reports.郵便カスタマバーコード :\n使用できない文字 = '";
    private const string msgJp2="' が使用されました。\n使用できる文字は\"0123456789-ABCDEFGHIJKLMNOPQRSTUVWXYZ\"です。";
    private const string msgEn1="Pelrira.Reports.ZIP :\nInvalid character = '";
    private const string msgEn2="' was used.\nAvailable characters = \"0123456789-ABCDEFGHIJKLMNOPQRSTUVWXYZ\"";
    public errYubinBadChar(string s):base((PelriraC.Lang==PelriraC.enmLang.Ja)? msgJp1 + s + msgJp2 : msgEn1 + s + msgEn2){}
    public errYubinBadChar(Exception innerException,string s):base((PelriraC.Lang==PelriraC.enmLang.Ja)? msgJp1 + s + msgJp2 : msgEn1 + s + msgEn2,innerException){}
}
#endregion

#region "errCheckDigitBadChar class"
public class errCheckDigitBadChar:ApplicationException{
    private const string msgJp1="Pelrira.Reports.JAN8 :\n数字以外の文字が使用されました。\n使用できる文字は数字のみです。";
    private const string msgEn1="Pelrira.Reports.JAN8 :\nNon-numeric characters were used.\nCharacters can use numbers only.";
    public errCheckDigitBadChar():base((PelriraC.Lang==PelriraC.enmLang.Ja)? msgJp1 : msgEn1){
    }
    public errCheckDigitBadChar(Exception innerException):base((PelriraC.Lang==PelriraC.enmLang.Ja)? msgJp1 : msgEn1,innerException){}
}
#endregion

#region "errQRCodeOverLength class"
public class errQRCodeOverLength:ApplicationException{
    private const string msgJp1="Pelrira.Reports.QR :\nこのバージョンのQRコードに格納できる文字数をオーバーしました。";
    private const string msgEn1="Pelrira.Reports.QR :\nThis version of the QR code can contain up over a number of characters.";
    public errQRCodeOverLength():base((PelriraC.Lang==PelriraC.enmLang.Ja)? msgJp1 : msgEn1){
    }
    public errQRCodeOverLength(Exception innerException):base((PelriraC.Lang==PelriraC.enmLang.Ja)? msgJp1 : msgEn1,innerException){}
}
#endregion

#region "Common class"

internal class Common
{
    internal bool Seihin = true;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    internal Common()
    {
    }

    /// <summary>
    /// Matrixクラスによる回転処理
    /// </summary>
    /// <param name="angle">回転角度</param>
    /// <param name="x">オフセットX</param>
    /// <param name="y">オフセットY</param>
    /// <param name="pHeight">指定したサイズ</param>
    internal Matrix Rotate(
        float angle,
        float x,
        float y,
        float pHeight
    )
    {
        Matrix m = new Matrix();
        PointF pt = new PointF(x, y + pHeight);
        m.RotateAt(angle, pt);
        return m;
    }

    /// <summary>
    /// cmをピクセルに変換する
    /// </summary>
    /// <param name="g">グラフィックオブジェクト</param>
    /// <param name="cm">cm値</param>
    /// <returns>ピクセルサイズ</returns>
    /// <remarks>
    /// g.PageUnitの種類によって変更する
    /// 参考 : http://support.microsoft.com/kb/942647/ja
    ///        inch = cm / 2.54
    ///        point = cm / 0.0352
    ///        mm = cm * 10
    /// </remarks>
    internal float CmTo(
        Graphics g,
        float cm
    )
    {
        float inch = cm / 2.54F;
        if (g.PageUnit == GraphicsUnit.Display)
        {
            // 1インチ = 100ピクセル
            return inch * 100.0F / 1.0F;
        }
        else if (g.PageUnit == GraphicsUnit.Document)
        {
            // 1インチ = 300 ドキュメント単位
            return inch * 300.0F / 1.0F;
        }
        else if (g.PageUnit == GraphicsUnit.Inch)
        {
            return 1.0F * inch / 1.0F;
        }
        else if (g.PageUnit == GraphicsUnit.Millimeter)
        {
            return cm * 10.0F / 1.0F;
        }
        else if (g.PageUnit == GraphicsUnit.Point)
        {
            // 1インチ = 72 ポイント
            return inch * 72.0F / 1.0F;
        }
        else if (g.PageUnit == GraphicsUnit.Pixel)
        {
            // 深く考えずに上記長さ単位inchをピクセルに変換する場合はdpiを使用する
            // もし厳密に行う場合はプリンタのDPIは
            // 「RawPrinterHelper.GetDeviceCaps(e.Graphics.Hdc,88)」
            // で取得する
            return inch * g.DpiY / 1.0F;
        }
        else
        {
            return 0.0F;
        }
    }

    internal float ToCm(
        Graphics g,
        float Hatena
    )
    {
        if (g.PageUnit == GraphicsUnit.Display)
        {
            // 1cm = 100 / 2.54 単位
            return Hatena / 39.37008F;
        }
        else if (g.PageUnit == GraphicsUnit.Document)
        {
            // 1cm = 300 / 2.54 単位
            return Hatena / 118.11024F;
        }
        else if (g.PageUnit == GraphicsUnit.Inch)
        {
            // 1inch = 2.54cm
            return Hatena / 0.39370078F;
        }
        else if (g.PageUnit == GraphicsUnit.Millimeter)
        {
            return Hatena / 10.0F;
        }
        else if (g.PageUnit == GraphicsUnit.Point)
        {
            // 1cm = 72 / 2.54 ポイント
            return Hatena / 28.346457F;
        }
        else if (g.PageUnit == GraphicsUnit.Pixel)
        {
            return Hatena / (g.DpiY / 2.54F);
        }
        else
        {
            return 0.0F;
        }
    }
    internal float PointTo(Graphics g, float point)
    {
        float inch = point / 72.0F;
        if (g.PageUnit == GraphicsUnit.Display)
        {
            // 1インチ = 100ピクセル
            return inch * 100.0F / 1.0F;
        }
        else if (g.PageUnit == GraphicsUnit.Document)
        {
            // 1インチ = 300 ドキュメント単位
            return inch * 300.0F / 1.0F;
        }
        else if (g.PageUnit == GraphicsUnit.Inch)
        {
            return 1.0F * inch / 1.0F;
        }
        else if (g.PageUnit == GraphicsUnit.Millimeter)
        {
            return inch * 25.4F / 1.0F;
        }
        else if (g.PageUnit == GraphicsUnit.Point)
        {
            return point;
        }
        else if (g.PageUnit == GraphicsUnit.Pixel)
        {
            return inch * g.DpiY / 1.0F;
        }
        else
        {
            return 0.0F;
        }
    }
    internal float ToPixel(
        Graphics g,
        float Hatena
    )
    {
        if (g.PageUnit == GraphicsUnit.Display)
        {
            // PageUnit が Display に設定されている場合、1 デバイス単位 = 1/100 インチになります。
            return Hatena * (g.DpiY / 100.0F);
        }
        else if (g.PageUnit == GraphicsUnit.Document)
        {
            // PageUnit が Document に設定されている場合、1 デバイス単位 = 1/300 インチになります。
            return Hatena * (g.DpiY / 300.0F);
        }
        else if (g.PageUnit == GraphicsUnit.Inch)
        {
            return Hatena * g.DpiY;
        }
        else if (g.PageUnit == GraphicsUnit.Millimeter)
        {
            return Hatena * (g.DpiY / 25.4F);
        }
        else if (g.PageUnit == GraphicsUnit.Point)
        {
            return Hatena * (g.DpiY / 72.0F);
        }
        else if (g.PageUnit == GraphicsUnit.Pixel)
        {
            return Hatena;
        }
        else
        {
            return 0.0F;
        }
    }

    /// <summary>
    /// mmをピクセルに変換する
    /// </summary>
    /// <param name="g">グラフィックオブジェクト</param>
    /// <param name="mm">mm値</param>
    /// <returns>ピクセルサイズ</returns>
    internal float mm2Pixel(
        Graphics g,
        float mm
    )
    {
        float inch = mm / 25.4F;
        return inch * g.DpiY / 1.0F;
    }

    /// <summary>
    /// ピクセルをmmに変換する
    /// </summary>
    /// <param name="g">グラフィックオブジェクト</param>
    /// <param name="dpi">ピクセル値</param>
    /// <returns>mm値</returns>
    internal float Pixel2mm(
        Graphics g,
        float dpi
    )
    {
        return dpi / (g.DpiY / 25.4F);
    }

    private float Point2Pixel(Graphics g, float point)
    {
        float inch = point / 72.0F;
        return inch * g.DpiY / 1.0F;
    }

}
#endregion
#region "CheckDigit class"
internal class CheckDigit
{
    // チェックデジットの算出
    // モジュラス10 ウェイト3：末尾から奇数桁目を３倍し、次に偶数桁を足し、10-(結果の１桁目)、結果が10の倍数となっていたら0
    public CheckDigit()
    {
    }

    // モジュラス10 ウェイト3
    public string Modulus10W3(string data)
    {
        int x_Odd = 0;   // 奇数桁足し
        int x_Even = 0;  // 偶数桁足し
        bool Lay = true;
        int x = data.Length;
        while (x > 0)
        {
            try
            {
                if (Lay)
                {
                    x_Odd += int.Parse(data.Substring(x - 1, 1));
                    Lay = false;
                }
                else
                {
                    x_Even += int.Parse(data.Substring(x - 1, 1));
                    Lay = true;
                }
            }
            catch
            {
                throw new errCheckDigitBadChar();
            }

            x = x - 1;
        }

        string work_b = (x_Odd * 3 + x_Even).ToString();
        int work_a = int.Parse(work_b.Substring(work_b.Length - 1, 1));
        if (work_a == 0)
        {
            work_a = 0;
        }
        else
        {
            work_a = 10 - work_a;
        }
        return work_a.ToString();
    }

    // モジュラス103 (Code128) のチェックキャラクタの値をIntegerで返却する
    public int Modulus103W1(string data)
    {
        const string text_term = " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~";
        string[] p_code128 = new string[100] {"00", "01", "02", "03", "04", "05", "06", "07", "08", "09", "10", "11", "12", "13", "14", "15", "16", "17",
                                              "18", "19", "20", "21", "22", "23", "24", "25", "26", "27", "28", "29", "30", "31", "32", "33", "34",
                                              "35", "36", "37", "38", "39", "40", "41", "42", "43", "44", "45", "46", "47", "48", "49", "50", "51",
                                              "52", "53", "54", "55", "56", "57", "58", "59", "60", "61", "62", "63", "64", "65", "66", "67", "68",
                                              "69", "70", "71", "72", "73", "74", "75", "76", "77", "78", "79", "80", "81", "82", "83", "84", "85",
                                              "86", "87", "88", "89", "90", "91", "92", "93", "94", "95", "96", "97", "98", "99"};
        int x_Mode; // START CODEB=104,START CODEC=105
        long ti_Check;
        string p_Zero = "0123456789";

        ti_Check = 0;
        int x = 0;
        for (x = 0; x < data.Length - 1; x++)
        {
            if (p_Zero.IndexOf(data.Substring(x, 1)) == -1)
            {
                break;
            }
        }
        if (x < 3)
        {
            // 通常はこっちを通る
            x_Mode = 0; // START CODEB=104
            ti_Check += 104;
        }
        else
        {
            x_Mode = 1; // START CODEC=105
            ti_Check += 105;
        }

        int x_Num = 0;
        int x2 = 0;
        for (x2 = 0; x2 < data.Length; x2++)
        {
            if (x_Mode == 0)
            {
                // Now CODEB
                try
                {
                    int temporaryDegit = int.Parse(data.Substring(x2, 4));
                    if (data.Substring(x2, 1) != "+" && data.Substring(x2, 1) != "-" && data.Substring(x2, 1) != " " && temporaryDegit >= 0)
                    {
                        // CODEB -> CODEC
                        x_Mode = 1;
                        ti_Check += 99 * (x_Num += 1);
                    }
                }
                catch
                {
                }
            }
            else
            {
                // Now CODEC
                try
                {
                    string work_a = data.Substring(x2, 2);
                    int x3 = 0;
                    for (x3 = 0; x3 <= 99; x3++)
                    {
                        if (work_a == p_code128[x3]) break;
                    }
                    if (x3 >= 100)
                    {
                        // CODEC -> CODEB
                        x_Mode = 0;
                        ti_Check += 100 * (x_Num += 1);
                    }
                }
                catch
                {
                    // CODEC -> CODEB
                    x_Mode = 0;
                    ti_Check += 100 * (x_Num += 1);
                }
            }

            if (x_Mode == 0)
            {
                string work_a = data.Substring(x2, 1);
                int y_num = text_term.IndexOf(work_a);
                ti_Check += y_num * (x_Num += 1);
            }
            else
            {
                string work_a = data.Substring(x2, 2);
                int x3 = 0;
                for (x3 = 0; x3 <= 99; x3++)
                {
                    if (work_a == p_code128[x3]) break;
                }
                x2 = x2 + 1;
                ti_Check += x3 * (x_Num += 1);
            }
        }

        return (int)(ti_Check % 103);

    }

    // モジュラス103 (EAN128、{FNC1}を含むデータ) のチェックキャラクタの値をIntegerで返却する
    public int Modulus103W1_EAN128(string data)
    {
        const string text_term = " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~";
        string[] p_code128 = new string[100] {"00", "01", "02", "03", "04", "05", "06", "07", "08", "09", "10", "11", "12", "13", "14", "15", "16", "17",
                                         "18", "19", "20", "21", "22", "23", "24", "25", "26", "27", "28", "29", "30", "31", "32", "33", "34",
                                         "35", "36", "37", "38", "39", "40", "41", "42", "43", "44", "45", "46", "47", "48", "49", "50", "51",
                                         "52", "53", "54", "55", "56", "57", "58", "59", "60", "61", "62", "63", "64", "65", "66", "67", "68",
                                         "69", "70", "71", "72", "73", "74", "75", "76", "77", "78", "79", "80", "81", "82", "83", "84", "85",
                                         "86", "87", "88", "89", "90", "91", "92", "93", "94", "95", "96", "97", "98", "99"};
        int x_Mode; // START CODEB=104,START CODEC=105
        long ti_Check;
        string p_Zero = "0123456789";
        int x = 0;
        ti_Check = 0;

        // Start CODEB=104 or CODEC=105 の判定
        x = 0;
        while (x < data.Length - 1)
        {
            // FNC1も判定
            if (x + 6 <= data.Length)
            {
                if (data.Substring(x, 6) == "{FNC1}")
                {
                    x = x + "{FNC1}".Length - 1;
                    x += 1;
                    continue;
                }
            }

            if (p_Zero.IndexOf(data.Substring(x, 1)) == -1)
            {
                break;
            }

            x += 1;
        }

        if (x < 3)
        {
            x_Mode = 0;         // START CODEB=104
            ti_Check += 104;
        }
        else
        {
            x_Mode = 1;         // START CODEC=105
            ti_Check += 105;
        }

        int x_Num = 0;
        for (x = 0; x < data.Length; x++)
        {
            if (x_Mode == 0)
            {
                // Now CODEB
                try
                {
                    int x_a = int.Parse(data.Substring(x, 4));
                    if (data.Substring(x, 1) != "+" && data.Substring(x, 1) != "-" && data.Substring(x, 1) != " " && x_a >= 0)
                    {
                        // CODEB -> CODEC
                        x_Mode = 1;
                        ti_Check += 99 * (x_Num += 1);
                    }
                }
                catch
                {
                }
            }
            else
            {
                // Now CODEC
                try
                {
                    string work_a = data.Substring(x, 2);
                    if (work_a != "{F")
                    {
                        int y = 0;
                        for (y = 0; y <= 99; y++)
                        {
                            if (work_a == p_code128[y]) break;
                        }
                        if (y >= 100)
                        {
                            // CODEC -> CODEB
                            x_Mode = 0;
                            ti_Check += 100 * (x_Num += 1);
                        }
                    }
                }
                catch
                {
                    // CODEC -> CODEB
                    x_Mode = 0;
                    ti_Check += 100 * (x_Num += 1);
                }
            }

            if (data.Length >= x + 6 && data.Substring(x, 6) == "{FNC1}")
            {
                int y_num = 102;
                x += 5;
                ti_Check += y_num * (x_Num += 1);
            }
            else if (x_Mode == 0)
            {
                string work_a = data.Substring(x, 1);
                int y_num = text_term.IndexOf(work_a);
                ti_Check += y_num * (x_Num += 1);
            }
            else
            {
                string work_a = data.Substring(x, 2);
                int y_num = 0;
                for (y_num = 0; y_num <= 99; y_num++)
                {
                    if (work_a == p_code128[y_num]) break;
                }
                x = x + 1;
                ti_Check += y_num * (x_Num += 1);
            }
        }
        return (int)(ti_Check % 103);
    }
}

#endregion
}
