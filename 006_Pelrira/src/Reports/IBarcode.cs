/*
 * Declares the settings a report bar code object carries beyond IRect and IObject. These are the
 * PmBarcodeType kind, the code text, the flags Soeji, Kintou, DispStartStop and IsWriteDirect, the
 * black and white bar adjustments, the point size, and per-format options for QR, PDF417 and
 * DataMatrix. Every format's group sits in one interface, so each object exposes all of them
 * whatever its Kind.
 */
namespace Pelrira.Reports
{
    /// <summary>
    ///		バーコード情報の共通化
    /// </summary>
    internal interface IBarcode : IRect, IObject
    {
        PmBarcodeType Kind
        {
			get;                
			set;
        }
        string Code
        {
			get;                
			set;
        }
        bool Soeji
        {
			get;                
			set;
        }
        bool Kintou
        {
			get;                
			set;
        }
        bool DispStartStop
        {
			get;                
			set;
        }
        /// <summary>
        /// KuroBar and ShiroBar are int here, while the BarCode renderers take float adjustments.
        /// </summary>
        int KuroBar
        {
			get;                
			set;
        }
        int ShiroBar
        {
			get;                
			set;
        }
        bool IsWriteDirect
        {
			get;                
			set;
        }
        float Point
        {
			get;                
			set;
        }
        int QrVersion
        {
			get;                
			set;
        }
        string QrErrCorrect
        {
			get;                
			set;
        }
        string StringEncoding
        {
			get;                
			set;
        }
        int PDF417_SizeKind
        {
			get;                
			set;
        }
        int PDF417_CodeRows
        {
			get;                
			set;
        }
        int PDF417_CodeColumns
        {
			get;                
			set;
        }
        int PDF417_ErrorLevel
        {
			get;                
			set;
        }
        bool PDF417_UseAutoErrorLevel
        {
			get;                
			set;
        }
        float PDF417_AspectRatio
        {
			get;                
			set;
        }
        int DataMatrix_CodeSize
        {
			get;                
			set;
        }
    }
}
