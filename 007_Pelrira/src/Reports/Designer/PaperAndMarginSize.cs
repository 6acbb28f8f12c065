/*
 * Declares IObject, which turns an object into XML for a given Designer. Also declares the enums
 * the report designer offers for paper size, alignment, line style, image placement, flipping,
 * sizing, fill, QR error level and text direction. Most members have Japanese names, carry an
 * EnumDisplayName string, and belong to types tagged with EnumDisplayNameConverter. The file ends
 * with a parameterless delegate and the StringEncoding list in Pelrira.Text.
 */
using System.Drawing.Printing;
using System.ComponentModel;

namespace Pelrira.Reports.Designer
{
    /// <summary>
    /// Internal by default; each implementer returns its own XML form for the Designer passed in.
    /// </summary>
    interface IObject
    {
        string ConvertToXml(Designer output);
    }

    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum PelriraPaperSize
    {
        /// <summary>
        /// Each paper size is a vertical and horizontal pair in that order, from postcard up to A3,
        /// with 任意 (display name CUSTOM) last.
        /// </summary>
        [EnumDisplayName("LETTER_LIGHT")]
        はがき＿縦,
        [EnumDisplayName("LETTER_SIDE")]
        はがき＿横,
        [EnumDisplayName("A5_LIGHT")]
        Ａ５＿縦,
        [EnumDisplayName("A5_SIDE")]
        Ａ５＿横,
        [EnumDisplayName("B5_LIGHT")]
        Ｂ５＿縦,
        [EnumDisplayName("B5_SIDE")]
        Ｂ５＿横,
        [EnumDisplayName("A4_LIGHT")]
        Ａ４＿縦,
        [EnumDisplayName("A4_SIDE")]
        Ａ４＿横,
        [EnumDisplayName("B4_LIGHT")]
        Ｂ４＿縦,
        [EnumDisplayName("B4_SIDE")]
        Ｂ４＿横,
        [EnumDisplayName("A3_LIGHT")]
        Ａ３＿縦,
        [EnumDisplayName("A3_SIDE")]
        Ａ３＿横,
        [EnumDisplayName("CUSTOM")]
        任意

    }

    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum PelriraAlign
    {
        [EnumDisplayName("Left")]
        左,
        [EnumDisplayName("Center")]
        中央,
        [EnumDisplayName("Right")]
        右
    }

    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum PelriraVAlign
    {
        [EnumDisplayName("Top")]
        上,
        [EnumDisplayName("Middle")]
        真ん中,
        [EnumDisplayName("Bottom")]
        下
    }

    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum PelriraDashStyle
    {
        [EnumDisplayName("Solid")]
        実線,
        [EnumDisplayName("Dot")]
        点線,
        [EnumDisplayName("Dash")]
        破線,
        [EnumDisplayName("DashDot")]
        一点破線,
        [EnumDisplayName("DashDotDot")]
        二点破線,
        /// <summary>
        /// By its member name, this style takes its dash pattern as comma-separated intervals.
        /// </summary>
        [EnumDisplayName("Custom")]
        点線間隔カンマ区切指定
    }

    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum PelriraImagePos
    {
        [EnumDisplayName("LeftTop")]
        左上,
        [EnumDisplayName("RightTop")]
        右上,
        [EnumDisplayName("Center")]
        中央,
        [EnumDisplayName("LeftBottom")]
        左下,
        [EnumDisplayName("RightBottom")]
        右下
    }

    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum PelriraImageRev
    {
        [EnumDisplayName("Normal")]
        反転しない,
        [EnumDisplayName("LeftRightReverse")]
        左右反転,
        [EnumDisplayName("TopBottomReverse")]
        上下反転,
        [EnumDisplayName("TopBottomLeftRightReverse")]
        上下左右反転
    }

    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum PelriraImageSizeMode
    {
        [EnumDisplayName("Zoom")]
        等比,
        [EnumDisplayName("Stretch")]
        枠に合わせる,
        [EnumDisplayName("Clip")]
        画像のサイズ
    }

    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum PelriraPaint
    {
        [EnumDisplayName("Transparent")]
        透明,
        [EnumDisplayName("Paint")]
        塗り潰し,
        [EnumDisplayName("Hatch")]
        網掛け
    }

    /// <summary>
    /// Has no TypeConverter, so the designer shows the plain letters L, M, Q and H, which are the
    /// four QR error correction levels in ascending order.
    /// </summary>
    public enum PelriraQrErr
    {
        L,
        M,
        Q,
        H
    }

    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum PelriraStrDirection
    {
        [EnumDisplayName("HorizontalWriting")]
        横書き,
        [EnumDisplayName("ColumnarWriting")]
        縦書き
    }

    /// <summary>
    /// A void, parameterless delegate for events that carry no data.
    /// </summary>
    public delegate void VoidEventHandler();
}

namespace Pelrira.Text
{
    /// <summary>
    /// Member order fixes the underlying values 0–5, so reordering members would change any stored
    /// numeric value.
    /// </summary>
    public enum StringEncoding
    {
        UTF8,
        SHIFT_JIS,
        EUC_JP,
        ISO_2022_JP,
        UTF16,
        US_ASCII
    }
}
