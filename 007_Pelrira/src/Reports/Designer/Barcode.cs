/*
 * Reads and writes one barcode element of a report layout. FromXml builds a Barcode from the
 * attributes of the reader's current element, and ConvertToXml writes those attributes back
 * through the Designer writer. Both methods split on Kind in the same way: linear codes carry
 * start/stop, subscript and Code128 code-set attributes, the postal code carries Point, and
 * QRCode, DataMatrix and Pdf417 carry an encoding plus their own size or error settings. Many
 * attributes are written only when they are non-zero or true, and the reader turns a missing
 * attribute into zero or false. All state lives in fields inherited from BarcodeBase.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Xml;
using System.Security.Cryptography;


using Pelrira.Text;
using Pelrira.BarCode;
using Pelrira.BarCode.Dx;
using Pelrira.BarCode.Qr;
using PgDesigner;
using Pelrira.Reports.Writer;

using static Pelrira.Reports.Design_Forms.mmClass;
using static Pelrira.Reports.PelriraReports.modCommon;

namespace Pelrira.Reports.Designer
{
    /// <summary>
    /// バーコードを定義し、操作する為のメソッドおよびプロパティを提供します。
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(PropertyDisplayConverter))]
    internal class Barcode : BarcodeBase, IObject
    {

        /// <summary>
        /// Hands the Graphics on to BarcodeBase, so every field starts at the initializer defaults
        /// declared there.
        /// </summary>
        public Barcode(Graphics g)
            : base(g)
        {
        }

        #region ＯＢＪＥＣＴ共通
        /// <summary>
        /// クローンオブジェクトを作成します。
        /// </summary>
        internal Barcode Clone()
        {
            // MemberwiseClone makes a shallow copy: value fields are copied, but the clone and the
            // original share the same Font and string objects, so disposing the font of one also
            // affects the other.
            return (Barcode)MemberwiseClone();
        }

        /// <summary>
        /// Xml属性値からオブジェクトを作成します。
        /// </summary>
        public static Barcode FromXml(XmlTextReader reader, Hashtable hashFont)
        {
            // strVal is reused for each optional attribute below, and each one is applied only
            // when it is present and non-empty; otherwise the BarcodeBase default stays.
            string strVal;
            Barcode newObj = new Barcode(PelriraC.g);
            newObj.Name = reader.GetAttribute(PmXmlAttr.ObjectName.Name);
            newObj.Ｘ = (float)System.Convert.ToDouble(reader.GetAttribute(PmXmlAttr.X.Name));
            newObj.Ｙ = (float)System.Convert.ToDouble(reader.GetAttribute(PmXmlAttr.Y.Name));
            newObj.幅 = (float)System.Convert.ToDouble(reader.GetAttribute(PmXmlAttr.Width.Name));
            newObj.高さ = (float)System.Convert.ToDouble(reader.GetAttribute(PmXmlAttr.Height.Name));
            newObj.Angle = (float)System.Convert.ToDouble(reader.GetAttribute(PmXmlAttr.Angle.Name));
            // A missing attribute gives 0, which matches ConvertToXml leaving these adjustments
            // out when they are zero; Convert.ToInt16 throws OverflowException outside -32768 to
            // 32767.
            newObj.KuroBarChousei = System.Convert.ToInt16(reader.GetAttribute(PmXmlAttr.KuroBarChousei.Name));
            newObj.ShiroBarChousei = System.Convert.ToInt16(reader.GetAttribute(PmXmlAttr.ShiroBarChousei.Name));

            // An unknown or missing Kind string leaves the constructor default, Code128. "ZIP" is
            // an accepted alias for 郵便カスタマバーコード.
            switch (reader.GetAttribute(PmXmlAttr.Kind.Name) ?? "")
            {
                case "Code128":
                    // The field is assigned instead of the 種類 property, whose setter would replace
                    // Code, font and Kintou with sample values.
                    newObj.Kind = PelriraBarKind.Code128;
                    break;
                case "Code39":
                    newObj.Kind = PelriraBarKind.Code39;
                    break;
                case "Code93":
                    newObj.Kind = PelriraBarKind.Code93;
                    break;
                case "ITF":
                    newObj.Kind = PelriraBarKind.ITF;
                    break;
                case "JAN13":
                    newObj.Kind = PelriraBarKind.JAN13;
                    break;
                case "JAN8":
                    newObj.Kind = PelriraBarKind.JAN8;
                    break;
                case "UPC_A":
                    newObj.Kind = PelriraBarKind.UPC_A;
                    break;
                case "UPC_E":
                    newObj.Kind = PelriraBarKind.UPC_E;
                    break;
                case "Matrix2of5":
                    newObj.Kind = PelriraBarKind.Matrix2of5;
                    break;
                case "NEC2of5":
                    newObj.Kind = PelriraBarKind.NEC2of5;
                    break;
                case "NW7":
                    newObj.Kind = PelriraBarKind.NW7;
                    break;
                case "UCCEAN128":
                    newObj.Kind = PelriraBarKind.UCCEAN128;
                    break;
                case "GS1_128":
                    newObj.Kind = PelriraBarKind.GS1_128;
                    break;
                case "ZIP":
                case "郵便カスタマバーコード":
                    newObj.Kind = PelriraBarKind.郵便カスタマバーコード;
                    break;
                case "コンビニバーコード":
                    newObj.Kind = PelriraBarKind.コンビニバーコード;
                    break;
                case "QRCode":
                    newObj.Kind = PelriraBarKind.QRCode;
                    break;
                case "DataMatrix":
                    newObj.Kind = PelriraBarKind.DataMatrix;
                    break;
                case "Pdf417":
                    newObj.Kind = PelriraBarKind.Pdf417;
                    break;
                case "DATABAR_標準型":
                    newObj.Kind = PelriraBarKind.DATABAR_標準型;
                    break;
                case "DATABAR_二層型":
                    newObj.Kind = PelriraBarKind.DATABAR_二層型;
                    break;
                case "DATABAR_標準二層型":
                    newObj.Kind = PelriraBarKind.DATABAR_標準二層型;
                    break;
                case "DATABAR_限定型":
                    newObj.Kind = PelriraBarKind.DATABAR_限定型;
                    break;
                case "DATABAR_拡張型":
                    newObj.Kind = PelriraBarKind.DATABAR_拡張型;
                    break;
                case "DATABAR_拡張多層型":
                    newObj.Kind = PelriraBarKind.DATABAR_拡張多層型;
                    break;
                default:
                    break;
            }

            // Linear symbologies: every kind except the postal code, QRCode, DataMatrix and
            // Pdf417, which is the same grouping ConvertToXml uses when writing.
            if (newObj.Kind != PelriraBarKind.郵便カスタマバーコード && newObj.Kind != PelriraBarKind.QRCode && newObj.Kind != PelriraBarKind.DataMatrix && newObj.Kind != PelriraBarKind.Pdf417)
            {
                strVal = reader.GetAttribute(PmXmlAttr.Soeji.Name);
                if (strVal != null && !strVal.Equals(""))
                {
                    newObj.Soeji = System.Convert.ToBoolean(strVal);
                }
                if (newObj.Soeji)
                {
                    newObj.FontAttrName = reader.GetAttribute(PmXmlAttr.FontAttr.Name);
                    // The font is looked up by name in the caller's hashFont table. An unknown
                    // name gives a null font, and Hashtable throws ArgumentNullException when the
                    // FontAttr attribute is missing and the key is null.
                    newObj.font = (Font)hashFont[newObj.FontAttrName];
                    strVal = reader.GetAttribute(PmXmlAttr.Kintou.Name);
                    if (strVal != null && !strVal.Equals(""))
                    {
                        newObj.Kintou = System.Convert.ToBoolean(strVal);
                    }
                    else
                    {
                        // Without a Kintou attribute, the same rule as the 種類 setter applies:
                        // false for Code128, JAN8, UPC_A and UPC_E, true otherwise. For example, a
                        // Code39 element with subscript text but no Kintou loads with Kintou =
                        // true.
                        if (newObj.Kind is PelriraBarKind.Code128 or PelriraBarKind.JAN8 or PelriraBarKind.UPC_A or PelriraBarKind.UPC_E)
                        {
                            newObj.Kintou = false;
                        }
                        else
                        {
                            newObj.Kintou = true;
                        }
                    }
                }
                strVal = reader.GetAttribute(PmXmlAttr.StartStop.Name);
                if (strVal != null && !strVal.Equals(""))
                {
                    newObj.StartStop = System.Convert.ToBoolean(strVal);
                }

                strVal = reader.GetAttribute(PmXmlAttr.CodeSetABC.Name);
                if (strVal != null && !strVal.Equals(""))
                {
                    // The code set is stored as its integer value, the form ConvertToXml writes,
                    // and any integer is cast as it is.
                    newObj.CodeSetABC = (CodeSet128)System.Convert.ToInt32(strVal);
                }
            }
            else
            {
                if (newObj.Kind == PelriraBarKind.郵便カスタマバーコード)
                {
                    strVal = reader.GetAttribute(PmXmlAttr.Point.Name);
                    if (strVal != null && !strVal.Equals(""))
                    {
                        // Point is read only for the postal code, which is the only kind that
                        // ConvertToXml writes it for.
                        newObj.Point = (float)System.Convert.ToDouble(strVal);
                    }
                }
                else
                {
                    if (newObj.Kind is PelriraBarKind.QRCode or PelriraBarKind.DataMatrix or PelriraBarKind.Pdf417)
                    {
                        strVal = reader.GetAttribute(PmXmlAttr.StringEncoding.Name);
                        if (strVal != null && !strVal.Equals(""))
                        {
                            // Encoding names are matched on lower-cased substrings, in this order.
                            // This accepts spellings like "Shift_JIS" or "utf-8" as well as the
                            // enum names ConvertToXml writes: "UTF16", for example, contains "utf"
                            // and "16". A string that matches none of them leaves stringEncoding
                            // as it was.
                            if (strVal.ToLower().IndexOf("shift") >= 0 && strVal.ToLower().IndexOf("jis") >= 0)
                            {
                                newObj.stringEncoding = Pelrira.Text.StringEncoding.SHIFT_JIS;
                            }
                            else if (strVal.ToLower().IndexOf("utf") >= 0 && strVal.ToLower().IndexOf("8") >= 0)
                            {
                                newObj.stringEncoding = Pelrira.Text.StringEncoding.UTF8;
                            }
                            else if (strVal.ToLower().IndexOf("utf") >= 0 && strVal.ToLower().IndexOf("16") >= 0)
                            {
                                newObj.stringEncoding = Pelrira.Text.StringEncoding.UTF16;
                            }
                            else if (strVal.ToLower().IndexOf("euc") >= 0 && strVal.ToLower().IndexOf("jp") >= 0)
                            {
                                newObj.stringEncoding = Pelrira.Text.StringEncoding.EUC_JP;
                            }
                            else if (strVal.ToLower().IndexOf("iso") >= 0 && strVal.ToLower().IndexOf("2022") >= 0)
                            {
                                newObj.stringEncoding = Pelrira.Text.StringEncoding.ISO_2022_JP;
                            }
                            else if (strVal.ToLower().IndexOf("ascii") >= 0)
                            {
                                newObj.stringEncoding = Pelrira.Text.StringEncoding.US_ASCII;
                            }
                        }
                    }
                    if (newObj.Kind == PelriraBarKind.QRCode)
                    {
                        strVal = reader.GetAttribute(PmXmlAttr.QrVersion.Name);
                        if (strVal != null && !strVal.Equals(""))
                        {
                            // Assigned to the field directly, so the 0–40 check in the QRCodeバージョン
                            // setter does not apply here.
                            newObj.QrVersion = System.Convert.ToInt32(strVal);
                        }

                        strVal = reader.GetAttribute(PmXmlAttr.QrErrCorrect.Name);
                        if (strVal != null && !strVal.Equals(""))
                        {
                            // Only the exact upper-case letters L, M, H and Q, which
                            // QrErrLevel.ToString() produces, are recognised; any other value
                            // keeps the default M.
                            switch (strVal)
                            {
                                case "L":
                                    newObj.QrErrLevel = PelriraQrErr.L;
                                    break;
                                case "M":
                                    newObj.QrErrLevel = PelriraQrErr.M;
                                    break;
                                case "H":
                                    newObj.QrErrLevel = PelriraQrErr.H;
                                    break;
                                case "Q":
                                    newObj.QrErrLevel = PelriraQrErr.Q;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    else if (newObj.Kind == PelriraBarKind.Pdf417)
                    {
                        strVal = reader.GetAttribute(PmXmlAttr.PDF417_SizeKind.Name);
                        if (strVal != null && !strVal.Equals(""))
                        {
                            // The size kind is stored as its integer value. The PDF417 values that
                            // follow go straight to the fields, bypassing the setter range checks
                            // (rows 3–90, columns 1–30, error level 0–8).
                            newObj.Pdf417SizeKind = (Pdf417.SIZE_KIND)System.Convert.ToInt32(strVal);
                        }
                        strVal = reader.GetAttribute(PmXmlAttr.PDF417_CodeRows.Name);
                        if (strVal != null && !strVal.Equals(""))
                        {
                            newObj.CodeRows = System.Convert.ToInt32(strVal);
                        }
                        strVal = reader.GetAttribute(PmXmlAttr.PDF417_CodeColumns.Name);
                        if (strVal != null && !strVal.Equals(""))
                        {
                            newObj.CodeColumns = System.Convert.ToInt32(strVal);
                        }
                        strVal = reader.GetAttribute(PmXmlAttr.PDF417_ErrorLevel.Name);
                        if (strVal != null && !strVal.Equals(""))
                        {
                            newObj.ErrorLevel = System.Convert.ToInt32(strVal);
                        }
                        strVal = reader.GetAttribute(PmXmlAttr.PDF417_UseAutoErrorLevel.Name);
                        if (strVal != null && !strVal.Equals(""))
                        {
                            newObj.UseAutoErrorLevel = System.Convert.ToBoolean(strVal);
                        }
                        strVal = reader.GetAttribute(PmXmlAttr.PDF417_AspectRatio.Name);
                        if (strVal != null && !strVal.Equals(""))
                        {
                            newObj.AspectRatio = System.Convert.ToSingle(strVal);
                        }
                    }
                    else if (newObj.Kind == PelriraBarKind.DataMatrix)
                    {
                        strVal = reader.GetAttribute(PmXmlAttr.DataMatrix_CodeSize.Name);
                        if (strVal != null && !strVal.Equals(""))
                        {
                            // Read back from the integer value that ConvertToXml writes for
                            // DxCodeSzie.
                            newObj.DxCodeSzie = (DxCodeSize)System.Convert.ToInt32(strVal);
                        }
                    }
                }
            }

            // Read for every kind; a missing attribute leaves Code null instead of the sample
            // default.
            newObj.Code = reader.GetAttribute(PmXmlAttr.Code.Name);

            // False or absent maps to 全体幅に縮小描画 and true maps to 全体幅以内ﾄﾞｯﾄ直接描画. An element without
            // WriteDirect therefore loads as shrink-to-width, even though the BarcodeBase field
            // default is direct drawing.
            strVal = reader.GetAttribute(PmXmlAttr.WriteDirect.Name);
            if (strVal != null && !strVal.Equals(""))
            {
                if (System.Convert.ToBoolean(strVal) == false)
                {
                    newObj.WriteKind = WriteBarKind.全体幅に縮小描画;
                }
                else
                {
                    newObj.WriteKind = WriteBarKind.全体幅以内ﾄﾞｯﾄ直接描画;
                }
            }
            else
            {
                newObj.WriteKind = WriteBarKind.全体幅に縮小描画;
            }

            strVal = reader.GetAttribute(PmXmlAttr.IntervalX.Name);
            if (strVal != null && !strVal.Equals(""))
            {
                newObj.列間 = (float)System.Convert.ToDouble(strVal);
            }

            strVal = reader.GetAttribute(PmXmlAttr.IntervalY.Name);
            if (strVal != null && !strVal.Equals(""))
            {
                newObj.行間 = (float)System.Convert.ToDouble(strVal);
            }

            // Convert.ToBoolean returns false when the attribute is missing but throws
            // FormatException on an empty string, because this read has no guard like the ones
            // around it.
            newObj.RepeatXYBoth = System.Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.RepeatXYBoth.Name));
            strVal = reader.GetAttribute(PmXmlAttr.Repeat.Name);
            if (strVal != null && !strVal.Equals(""))
            {
                // The repeat counts are changed only when their attribute is present, and
                // ConvertToXml omits them when they are zero.
                newObj.repeat_ = System.Convert.ToInt32(strVal);
            }

            strVal = reader.GetAttribute(PmXmlAttr.RepeatX.Name);
            if (strVal != null && !strVal.Equals(""))
            {
                newObj.repeatX_ = System.Convert.ToInt32(strVal);
            }

            return newObj;
        }

        /// <summary>
        /// XmlにObjectを書き込みます。
        /// </summary>
        public string ConvertToXml(Designer output)
        {
            // Attributes are written in a fixed order: geometry, kind-specific settings, Kind,
            // Code, drawing mode, then the optional adjustments. FromXml looks each one up by
            // name, so the order is not needed for reading.
            output.WriteStartElement(PmXmlNode.Barcode);
            output.WriteTextAttribute(PmXmlAttr.ObjectName, Name);
            output.WriteAttribute(PmXmlAttr.X, Ｘ);
            output.WriteAttribute(PmXmlAttr.Y, Ｙ);
            output.WriteAttribute(PmXmlAttr.Width, 幅);
            output.WriteAttribute(PmXmlAttr.Height, 高さ);

            if (Angle != 0)
            {
                output.WriteAttribute(PmXmlAttr.Angle, Angle);
            }
            // StartStop and Soeji are always written for linear codes, but Kintou and FontAttr
            // only when Soeji is true, which mirrors FromXml reading them only in that case.
            if (Kind != PelriraBarKind.郵便カスタマバーコード && Kind != PelriraBarKind.QRCode && Kind != PelriraBarKind.DataMatrix && Kind != PelriraBarKind.Pdf417)
            {
                output.WriteAttribute(PmXmlAttr.StartStop, StartStop);
                output.WriteAttribute(PmXmlAttr.Soeji, Soeji);
                if (Soeji)
                {
                    output.WriteAttribute(PmXmlAttr.Kintou, Kintou);
                    output.WriteAttribute(PmXmlAttr.FontAttr, FontAttrName);
                }

                // Written as an integer string, the form FromXml casts back to CodeSet128.
                output.WriteAttribute(PmXmlAttr.CodeSetABC, System.Convert.ToInt32(CodeSetABC).ToString());
            }
            else if (Kind == PelriraBarKind.郵便カスタマバーコード)
            {
                output.WriteAttribute(PmXmlAttr.Point, Point);
            }
            else if (Kind == PelriraBarKind.QRCode)
            {
                // The encoding is written as its enum name, for example "UTF8", which FromXml's
                // substring matching turns back into the same value.
                output.WriteAttribute(PmXmlAttr.StringEncoding, stringEncoding.ToString());
                output.WriteAttribute(PmXmlAttr.QrVersion, QrVersion);
                output.WriteAttribute(PmXmlAttr.QrErrCorrect, QrErrLevel.ToString());
            }
            else if (Kind == PelriraBarKind.Pdf417)
            {
                output.WriteAttribute(PmXmlAttr.StringEncoding, stringEncoding.ToString());
                output.WriteAttribute(PmXmlAttr.PDF417_SizeKind, System.Convert.ToInt32(Pdf417SizeKind).ToString());
                output.WriteAttribute(PmXmlAttr.PDF417_CodeRows, CodeRows.ToString());
                output.WriteAttribute(PmXmlAttr.PDF417_CodeColumns, CodeColumns.ToString());
                output.WriteAttribute(PmXmlAttr.PDF417_ErrorLevel, ErrorLevel.ToString());
                output.WriteAttribute(PmXmlAttr.PDF417_UseAutoErrorLevel, UseAutoErrorLevel.ToString());
                output.WriteAttribute(PmXmlAttr.PDF417_AspectRatio, AspectRatio.ToString());
            }
            else if (Kind == PelriraBarKind.DataMatrix)
            {
                output.WriteAttribute(PmXmlAttr.StringEncoding, stringEncoding.ToString());
                output.WriteAttribute(PmXmlAttr.DataMatrix_CodeSize, Convert.ToInt32(DxCodeSzie).ToString());
            }

            // Written by enum name, which is the form FromXml's switch expects; for the postal
            // code that is the Japanese name, not the "ZIP" alias.
            output.WriteAttribute(PmXmlAttr.Kind, Kind.ToString());

            output.WriteTextAttribute(PmXmlAttr.Code, Code);

            // WriteDirect is always written, so FromXml's shrink-to-width fallback only affects
            // elements that lack it.
            if (WriteKind == WriteBarKind.全体幅に縮小描画)
            {
                output.WriteAttribute(PmXmlAttr.WriteDirect, false);
            }
            else
            {
                output.WriteAttribute(PmXmlAttr.WriteDirect, true);
            }

            if (KuroBarChousei != 0)
            {
                // The condition tests the field, while the value comes from the 黒バー調整 property,
                // which returns that same field.
                output.WriteAttribute(PmXmlAttr.KuroBarChousei, 黒バー調整);
            }
            if (ShiroBarChousei != 0)
            {
                output.WriteAttribute(PmXmlAttr.ShiroBarChousei, 白バー調整);
            }
            if (IntervalX != 0)
            {
                output.WriteAttribute(PmXmlAttr.IntervalX, 列間);
            }
            if (IntervalY != 0)
            {
                output.WriteAttribute(PmXmlAttr.IntervalY, 行間);
            }
            // Written only when true, because FromXml reads a missing attribute as false.
            if (RepeatXYBoth)
            {
                output.WriteAttribute(PmXmlAttr.RepeatXYBoth, RepeatXYBoth);
            }
            if (repeat_ != 0)
            {
                output.WriteAttribute(PmXmlAttr.Repeat, repeat_);
            }
            if (repeatX_ != 0)
            {
                output.WriteAttribute(PmXmlAttr.RepeatX, repeatX_);
            }

            // Closes the Barcode element opened at the start; the method always returns null and
            // sends its output only to the writer.
            output.WriteEndElement(null);
            return null;
        }
        #endregion
    }


}
