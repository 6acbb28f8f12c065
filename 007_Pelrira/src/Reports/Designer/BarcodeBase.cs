/*
 * Holds the settings of a report barcode and shows them in a property grid. Internal fields keep
 * the values that Barcode's XML reading and writing use, and each public property wraps one field
 * with a category, display name and default value. Most setters pass values straight through. The
 * QR version and the PDF417 row, column and error-level setters silently drop values outside 0–40,
 * 3–90, 1–30 and 0–8. The subscript, justification and start/stop flags are shown as PelriraBool2
 * but stored as bool. Setting 種類 has side effects: it resets Kintou and the sample Code, and also
 * the font or string encoding, so the kind has to be chosen before those are edited.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security.Cryptography;


using Pelrira.Text;
using Pelrira.BarCode;
using Pelrira.BarCode.Dx;
using Pelrira.BarCode.Qr;

namespace Pelrira.Reports.Designer
{
    /// <summary>
    /// バーコード 基本
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(PropertyDisplayConverter))]
    internal class BarcodeBase : ObjectBase
    {
        /// <summary>
        /// Matches the value FromXml keeps when the Kind attribute is missing or unknown; writing
        /// this field directly skips the resets done by the 種類 setter.
        /// </summary>
        internal PelriraBarKind Kind = PelriraBarKind.Code128;
        /// <summary>
        /// FromXml overrides this only when a Soeji attribute is present, and never for the postal
        /// code or the 2D kinds.
        /// </summary>
        internal bool Soeji = true;
        /// <summary>
        /// Starts null and is filled by the 種類 setter for kinds with subscript text, or by FromXml
        /// from its font table.
        /// </summary>
        internal Font font;
        internal bool Kintou = true;
        internal bool StartStop = false;
        /// <summary>
        /// Direct drawing is the default for new objects, but FromXml picks shrink-to-width when
        /// the WriteDirect attribute is missing.
        /// </summary>
        internal WriteBarKind WriteKind = WriteBarKind.全体幅以内ﾄﾞｯﾄ直接描画;
        internal int KuroBarChousei = 0;
        internal int ShiroBarChousei = 0;
        internal float MinWidth = 8.0f;
        internal string Code = "1234567890ABCDEFG?";
        internal string FontAttrName;
        internal System.Drawing.GraphicsUnit GUnit = System.Drawing.GraphicsUnit.Pixel;
        /// <summary>
        /// Has no initializer, so it holds the enum's default value until the 種類 setter chooses
        /// UTF8 for QRCode, Pdf417 or DataMatrix, or until FromXml reads an encoding.
        /// </summary>
        internal Pelrira.Text.StringEncoding stringEncoding;
        internal PelriraQrErr QrErrLevel = PelriraQrErr.M;
        /// <summary>
        /// Lies inside the 0–40 range accepted by the QRCodeバージョン setter.
        /// </summary>
        internal int QrVersion = 10;
        internal DxCodeSize DxCodeSzie = DxCodeSize.DxSzAuto;
        internal CodeSet128 CodeSetABC = CodeSet128.AUTO;
        internal float Point = 8.5f;

        /// <summary>
        /// Has no initializer; Barcode writes it to XML as its integer value.
        /// </summary>
        internal Pdf417.SIZE_KIND Pdf417SizeKind;
        /// <summary>
        /// These defaults lie inside the ranges that the PDF417 setters accept.
        /// </summary>
        internal int CodeRows = 5;
        internal int CodeColumns = 5;
        internal int ErrorLevel = 2;
        internal bool UseAutoErrorLevel = true;
        internal float AspectRatio = 0.5f;


        public BarcodeBase(Graphics g)
            : base(g)
        {
        }

        #region プロパティ
        /// <summary>
        /// バーコード種類
        /// </summary>
        [LocalizedCategory("4.バーコード")]
        [DefaultValue(PelriraBarKind.Code128)]
        [PropertyDisplayName("Kind")]
        public PelriraBarKind 種類
        {
            // The getter returns the field unchanged; all the work is in the setter.
            get
            {
                return Kind;
            }
            set
            {
                Kind = value;


                // Sets the same Kintou rule that FromXml uses when an element has no Kintou
                // attribute.
                if (Kind is PelriraBarKind.Code128 or PelriraBarKind.JAN8 or PelriraBarKind.UPC_A or PelriraBarKind.UPC_E)
                {
                    Kintou = false;
                }
                else
                {
                    Kintou = true;
                }
                // Each branch replaces Code with a sample value for that symbology, so any code
                // the user typed before is lost. Kinds drawn with subscript text also get a new
                // font, 8pt for コンビニバーコード and 9pt otherwise.
                if (Kind == PelriraBarKind.コンビニバーコード)
                {
                    // コンビニバーコード試験データ[共通事項5-2]
                    Code = "{FNC1}91912345000000000000004520875004013100295006";
                    font = new Font("ＭＳ 明朝", 8.0f);
                }
                else if (Kind == PelriraBarKind.JAN8)
                {
                    // The JAN8, UPC_A and UPC_E samples are 7, 11 and 6 digits long.
                    Code = "1234567";
                    font = new Font("ＭＳ 明朝", 9.0f);
                }
                else if (Kind == PelriraBarKind.UPC_A)
                {
                    Code = "12345678901";
                    font = new Font("ＭＳ 明朝", 9.0f);
                }
                else if (Kind == PelriraBarKind.UPC_E)
                {
                    Code = "123456";
                    font = new Font("ＭＳ 明朝", 9.0f);
                }
                else if (Kind == PelriraBarKind.UCCEAN128)
                {
                    // UCCEAN128 and GS1_128 get the same sample string, including its {FNC1} and
                    // {AI} markers.
                    Code = "{FNC1}0114938365260100{AI}17120930{FNC1}102D";
                    font = new Font("ＭＳ 明朝", 9.0f);
                }
                else if (Kind == PelriraBarKind.GS1_128)
                {
                    Code = "{FNC1}0114938365260100{AI}17120930{FNC1}102D";
                    font = new Font("ＭＳ 明朝", 9.0f);
                }
                else if (Kind == PelriraBarKind.QRCode)
                {
                    // The 2D kinds set the encoding to UTF8 and leave the font as it was.
                    Code = "あいうえお";
                    stringEncoding = StringEncoding.UTF8;
                }
                else if (Kind == PelriraBarKind.Pdf417)
                {
                    Code = "あいうえお";
                    stringEncoding = StringEncoding.UTF8;
                }
                else if (Kind == PelriraBarKind.DataMatrix)
                {
                    Code = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
                    stringEncoding = StringEncoding.UTF8;
                }
                else if (Kind == PelriraBarKind.DATABAR_標準型)
                {
                    // RSS-14は有効桁数が13桁 mod10の検査文字有りは14桁
                    Code = "1491234567890";
                    font = new Font("ＭＳ 明朝", 9.0f);
                }
                else if (Kind == PelriraBarKind.DATABAR_二層型)
                {
                    // RSS-14は有効桁数が13桁 mod10の検査文字有りは14桁
                    Code = "1491234567890";
                    font = new Font("ＭＳ 明朝", 9.0f);
                }
                else if (Kind == PelriraBarKind.DATABAR_標準二層型)
                {
                    // RSS-14は有効桁数が13桁 mod10の検査文字有りは14桁
                    Code = "1491234567890";
                    font = new Font("ＭＳ 明朝", 9.0f);
                }
                else if (Kind == PelriraBarKind.DATABAR_限定型)
                {
                    Code = "1234567890123";
                    font = new Font("ＭＳ 明朝", 9.0f);
                }
                else if (Kind == PelriraBarKind.DATABAR_拡張型)
                {
                    Code = "0190012345678908310301223311991231";
                    font = new Font("ＭＳ 明朝", 9.0f);
                }
                else if (Kind == PelriraBarKind.DATABAR_拡張多層型)
                {
                    Code = "0100012345678905{AI}10ABC123";
                    font = new Font("ＭＳ 明朝", 9.0f);
                }
                else
                {
                    // Every remaining kind, such as Code128, Code39, ITF, NW7 and the postal code,
                    // gets the twelve-digit sample "123456789012" and a 9pt font.
                    Code = "123456789012";
                    font = new Font("ＭＳ 明朝", 9.0f);
                }
            }
        }

        /// <summary>
        /// バーコード文字列
        /// </summary>
        [LocalizedCategory("4.バーコード")]
        [DefaultValue("1234567890ABCDEFG?")]
        [PropertyDisplayName("Code")]
        public string コード
        {
            get
            {
                return Code;
            }
            set
            {
                // Stores any string, including null or empty, without checking it against Kind.
                Code = value;
            }
        }

        /// <summary>
        /// 添え字表示
        /// </summary>
        [LocalizedCategory("4.バーコード")]
        [DefaultValue(PelriraBool2.する)]
        [PropertyDisplayName("Text")]
        public PelriraBool2 添え字表示
        {
            get
            {
                // Shown to the property grid as PelriraBool2 through the PelriraC conversions,
                // while Barcode's XML code uses the bool field.
                return Pelrira.Text.PelriraC.ToPelriraBool2(Soeji);
            }
            set
            {
                Soeji = Pelrira.Text.PelriraC.PelriraBoolTo2(value);
            }
        }

        /// <summary>
        /// 添え字フォント
        /// </summary>
        [LocalizedCategory("4.バーコード")]
        [DefaultValue(typeof(Font), "ＭＳ ゴシック, 9pt")]
        [PropertyDisplayName("Font")]
        public Font 添え字フォント
        {
            get
            {
                return font;
            }
            set
            {
                // Stores the reference itself; Barcode.Clone shares this same Font object between
                // copies.
                font = value;
            }
        }

        /// <summary>
        /// 添え字均等割付
        /// </summary>
        [LocalizedCategory("4.バーコード")]
        [DefaultValue(PelriraBool2.する)]
        [PropertyDisplayName("TextJustification")]
        public PelriraBool2 添え字均等割付
        {
            get
            {
                return Pelrira.Text.PelriraC.ToPelriraBool2(Kintou);
            }
            set
            {
                // A later change to 種類 overwrites whatever is set here.
                Kintou = Pelrira.Text.PelriraC.PelriraBoolTo2(value);
            }
        }

        /// <summary>
        /// スタート_ストップコード自動付加
        /// </summary>
        [LocalizedCategory("4.バーコード")]
        [DefaultValue(PelriraBool2.しない)]
        [PropertyDisplayName("Disp StartStopCode")]
        public PelriraBool2 スタート_ストップコード自動付加
        {
            get
            {
                return Pelrira.Text.PelriraC.ToPelriraBool2(StartStop);
            }
            set
            {
                StartStop = Pelrira.Text.PelriraC.PelriraBoolTo2(value);
            }
        }

        /// <summary>
        /// バーコード描画方法
        /// </summary>
        [LocalizedCategory("4.バーコード")]
        [DefaultValue(WriteBarKind.全体幅以内ﾄﾞｯﾄ直接描画)]
        [PropertyDisplayName("WriteKind")]
        public WriteBarKind バーコード描画方法
        {
            get
            {
                return WriteKind;
            }
            set
            {
                // Barcode saves this only as the WriteDirect flag: true for any value other than
                // 全体幅に縮小描画.
                WriteKind = value;
            }
        }

        /// <summary>
        /// 黒バー調整
        /// </summary>
        [LocalizedCategory("4.バーコード")]
        [DefaultValue(0)]
        [PropertyDisplayName("BlackBar Adjustment")]
        public int 黒バー調整
        {
            get
            {
                return KuroBarChousei;
            }
            set
            {
                // Barcode writes this to XML only when it is non-zero.
                KuroBarChousei = value;
            }
        }

        /// <summary>
        /// 白バー調整
        /// </summary>
        [LocalizedCategory("4.バーコード")]
        [DefaultValue(0)]
        [PropertyDisplayName("WhiteBar Adjustment")]
        public int 白バー調整
        {
            get
            {
                return ShiroBarChousei;
            }
            set
            {
                ShiroBarChousei = value;
            }
        }

        /// <summary>
        /// StringEncoding 
        /// </summary>
        [LocalizedCategory("4.バーコード")]
        [DefaultValue(StringEncoding.UTF8)]
        [PropertyDisplayName("StringEncoding")]
        public StringEncoding 文字列エンコーディング
        {
            get
            {
                return stringEncoding;
            }
            set
            {
                // Barcode saves this only for QRCode, Pdf417 and DataMatrix.
                stringEncoding = value;
            }
        }

        /// <summary>
        /// CodeSetABC（CodeSetAABモード）を示します。
        /// </summary>
        [LocalizedCategory("5.CODE128用")]
        [DefaultValue(CodeSet128.AUTO)]
        [PropertyDisplayName("CodeSetABC")]
        public CodeSet128 コードセットABC
        {
            get
            {
                return CodeSetABC;
            }
            set
            {
                CodeSetABC = value;
            }
        }

        /// <summary>
        /// 棒の間隔のポイント数
        /// </summary>
        [LocalizedCategory("6.郵便カスタマバーコード")]
        [DefaultValue(8.5f)]
        [PropertyDisplayName("Point")]
        public float 郵便カスタマポイント
        {
            get
            {
                return Point;
            }
            set
            {
                Point = value;
            }
        }

        /// <summary>
        /// QRCodeのバージョンを示します。
        /// </summary>
        [LocalizedCategory("7.QRコード用")]
        [DefaultValue(10)]
        [PropertyDisplayName("QrVersion")]
        public int QRCodeバージョン
        {
            get
            {
                return QrVersion;
            }
            set
            {
                // Out-of-range values are ignored and the previous version kept; on a new object,
                // for example, setting 41 leaves 10 in place.
                if (value < 0 || 40 < value)
                    return;

                QrVersion = value;
            }
        }

        /// <summary>
        /// QRCodeのエラー訂正レベルを示します。
        /// </summary>
        [LocalizedCategory("7.QRコード用")]
        [DefaultValue(PelriraQrErr.M)]
        [PropertyDisplayName("QrErrLevel")]
        public PelriraQrErr QRCodeエラー訂正レベル
        {
            get
            {
                return QrErrLevel;
            }
            set
            {
                QrErrLevel = value;
            }
        }

        /// <summary>
        /// DataMatrix コードサイズ
        /// </summary>
        [LocalizedCategory("8.DataMatrix用")]
        [DefaultValue(DxCodeSize.DxSzAuto)]
        [PropertyDisplayName("DataMatrixCodeSize")]
        public DxCodeSize DataMatixコードサイズ
        {
            get
            {
                return DxCodeSzie;
            }
            set
            {
                DxCodeSzie = value;
            }
        }

        /// <summary>
        /// Size kind for PDF417; it is stored without a check and written to XML as its integer
        /// value.
        /// </summary>
        [LocalizedCategory("9.PDF417用")]
        [DefaultValue(Pdf417.SIZE_KIND.AUTO)]
        [PropertyDisplayName("PDF417_SizeKind")]
        public Pdf417.SIZE_KIND PDF417サイズ種別
        {
            get
            {
                return Pdf417SizeKind;
            }
            set
            {
                Pdf417SizeKind = value;
            }
        }

        /// <summary>
        /// コード行数
        /// </summary>
        /// <remarks>
        /// PDF417バーコードのコード行数 3～90 まで
        /// </remarks>
        [LocalizedCategory("9.PDF417用")]
        [DefaultValue(5)]
        [PropertyDisplayName("CodeRows")]
        public int コード行数
        {
            get
            {
                return CodeRows;
            }
            set
            {
                // A value outside 3–90 is dropped silently, so setting 2 leaves the previous row
                // count of 5 on a new object.
                if (value < 3 || value > 90)
                    return;

                CodeRows = value;
            }
        }

        /// <summary>
        /// コード列数
        /// </summary>
        /// <remarks>
        /// PDF417バーコードのコード列数 1～30 まで
        /// </remarks>
        [LocalizedCategory("9.PDF417用")]
        [DefaultValue(5)]
        [PropertyDisplayName("CodeColumns")]
        public int コード列数
        {
            get
            {
                return CodeColumns;
            }
            set
            {
                // A value outside 1–30 is dropped silently, and the previous column count stays.
                if (value < 1 || value > 30)
                    return;

                CodeColumns = value;
            }
        }

        /// <summary>
        /// エラーレベル
        /// </summary>
        /// <remarks>
        /// PDF417バーコードのエラーレベルは
        /// 0～8から選択
        /// </remarks>
        [LocalizedCategory("9.PDF417用")]
        [DefaultValue(2)]
        [PropertyDisplayName("ErrorLevel")]
        public int エラーレベル
        {
            get
            {
                return ErrorLevel;
            }
            set
            {
                // A value outside 0–8 is dropped silently; for example, 9 leaves the default of 2.
                if (value < 0 || value > 8)
                    return;

                ErrorLevel = value;
            }
        }

        /// <summary>
        /// エラーレベル自動決定
        /// </summary>
        /// <remarks>
        /// true のとき 自動でエラーレベルの計算を行う。
        /// </remarks>
        [LocalizedCategory("9.PDF417用")]
        [DefaultValue(true)]
        [PropertyDisplayName("UseAutoErrorLevel")]
        public bool エラーレベル自動決定
        {
            get
            {
                return UseAutoErrorLevel;
            }
            set
            {
                // Barcode saves this only for Pdf417, as the PDF417_UseAutoErrorLevel attribute.
                UseAutoErrorLevel = value;
            }
        }


        /// <summary>
        /// 縦横アクセプト比
        /// </summary>
        [LocalizedCategory("9.PDF417用")]
        [DefaultValue(0.5f)]
        [PropertyDisplayName("AspectRatio")]
        public float 縦横アクセプト比
        {
            get
            {
                return AspectRatio;
            }
            set
            {
                // Stored without any range check; Barcode writes it with float ToString and reads
                // it back with Convert.ToSingle.
                AspectRatio = value;
            }
        }

        #endregion
    }
}
