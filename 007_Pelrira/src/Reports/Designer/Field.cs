/*
 * Defines the designer objects for report text fields and their property-grid faces. FieldRectBase
 * holds border settings and FieldBase holds text, stretch, even-spacing and PDF options, each
 * shown through a Japanese-named property over an internal field. Several setters clear a
 * competing option so that conflicting settings cannot both be on. Field.FromXml builds a field
 * from one element's attributes and looks up its font, font colour and pen by name in tables the
 * caller fills beforehand. ConvertToXml writes the field back, leaving out attributes that are off
 * or zero, which FromXml then reads back as false or 0.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Drawing2D;

namespace Pelrira.Reports.Designer
{
    /// <summary>
    /// 枠付き矩形の切片
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(PropertyDisplayConverter))]
    class FieldRectBase : ObjectBase
    {
        /// <summary>
        /// Stored multiplied by the base class's pix factor; 枠線幅 divides by pix again for display.
        /// </summary>
        internal float    LineWidth;
        internal Color    LineColor;
        internal DashStyle Ds;
        internal string   DashPitch;	//CSVが格納、ただし先はfloat配列
        /// <summary>
        /// Key into the pen table passed to FromXml; ConvertToXml writes it back only when
        /// LineWidth is above zero.
        /// </summary>
        internal string LineAttrName;

        public FieldRectBase(Graphics g):base(g)
        {
        }

        #region プロパティ「枠線幅」

        [LocalizedCategory("5.背景")]
        [DefaultValue(0.0f)]
        [PropertyDisplayName("BorderLineWidth")]
        public float 枠線幅
        {
            get
            {
                // Converts the stored width back to display units by dividing by pix, then passes
                // it through PelriraC.NearVal with a 0.1 step.
                return PelriraC.NearVal(LineWidth/pix,0.1f);
            }
            set
            {
                // For example, with pix at 4 an entry of 0.5 stores 2; the getter divides by 4 and
                // returns 0.5 again.
                LineWidth = value * pix;
            }
        }
        #endregion

        #region プロパティ「枠線色」

        [LocalizedCategory("5.背景")]
        [DefaultValue(typeof(Color), "Black")]
        [PropertyDisplayName("BorderLineColor")]
        public Color 枠線色
        {
            get
            {
                return LineColor;
            }
            set
            {
                LineColor = value;
            }
        }
        #endregion

        #region プロパティ「枠線種」

        [LocalizedCategory("5.背景")]
        [DefaultValue(PelriraDashStyle.実線)]
        [PropertyDisplayName("BorderDashStyle")]
        public PelriraDashStyle 枠線種
        {
            get
            {
                return PelriraC.ToPelriraDs(Ds);
            }
            set
            {
                Ds = PelriraC.PelriraDsTo(value);
                // Gives a newly chosen dash style a pattern to use, so the pitch string is filled
                // whenever a style has been set through this property; a pitch that is already
                // present is kept.
                if (点線間隔 == null || 点線間隔 == "")
                {
                    点線間隔 = "10,5";
                }
            }
        }
        #endregion

        #region プロパティ「点線間隔」

        [LocalizedCategory("5.背景")]
        [PropertyDisplayName("DashPitch")]
        public string 点線間隔
        {
            get
            {
                return DashPitch;
            }
            set
            {
                // Surrounding spaces are trimmed; the text is kept as CSV and is not parsed into
                // numbers here.
                DashPitch = value.Trim();
            }
        }
        #endregion
    }

    /// <summary>
    /// 文字列で使う項目の切片
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(PropertyDisplayConverter))]
    class FieldBase : NotZukeiBase
    {
        /// <summary>
        /// Set in FromXml from the font table by FontAttrName, not from an element attribute.
        /// </summary>
        internal Font font;
        internal Color Color;
        internal PelriraAlign   Align;
        internal PelriraVAlign  VAlign;
        internal string Text;
        /// <summary>
        /// Both hashFont and hashFontColor are indexed by this name in FromXml.
        /// </summary>
        internal string FontAttrName;	//先のテンプレートのフォント名

        internal bool IsVertical;	//縦書き
        /// <summary>
        /// Only one of IsElastic and IsKintou can be turned on through the properties; turning
        /// either on clears the other.
        /// </summary>
        internal bool IsElastic;
        internal bool FixingFontHeight;
        internal bool IsKintou;
        internal bool IsKintou_Hankaku;
        internal bool IsKintou_Hankaku_Kana;
        internal string Char_OutOfKintou;
        internal bool IsKintouFrontBack;
        internal int NumOfSpaceFrontBack;
        internal Color OutLineColor;
        internal float OutLineWidth;
        /// <summary>
        /// Either this or StretchingExceedsSpecifiedBytes may be positive through the property
        /// setters; a positive value in one zeroes the other.
        /// </summary>
        internal int StretchingExceedsSpecifiedNumber;//指定桁超え伸縮
        internal int StretchingExceedsSpecifiedBytes;//指定バイト数超え伸縮
        #region PDF出力専用
        internal bool PdfAutoCrInsertText;
        internal bool PdfCutTextByHeight;
        #endregion


        /// <summary>
        /// The half-width even-spacing default depends on the UI language: on for English and off
        /// otherwise, which differs from the DefaultValue the property grid shows.
        /// </summary>
        public FieldBase(Graphics g):base(g)
        {
            if(PelriraC.Lang == PelriraC.Language.English)
            {
                IsKintou_Hankaku = true;
            }
            else
            {
                IsKintou_Hankaku = false;
            }
            IsVertical = false;
            // Half-width kana take part in even spacing unless the user turns this off.
            IsKintou_Hankaku_Kana = true;
            Char_OutOfKintou = "";
            IsKintouFrontBack = false;
            NumOfSpaceFrontBack = 0;

        }

        #region プロパティ「フォント」

        [LocalizedCategory("4.文字")]
        [DefaultValue(typeof(Font), "ＭＳ ゴシック, 9pt")]
        [PropertyDisplayName("Font")]
        public Font フォント
        {
            get
            {
                return font;
            }
            set
            {
                font = value;
            }
        }
        #endregion

        #region プロパティ「文字色」

        [LocalizedCategory("4.文字")]
        [DefaultValue(typeof(Color), "Black")]
        [PropertyDisplayName("FontColor")]
        public Color 文字色
        {
            get
            {
                return Color;
            }
            set
            {
                Color = value;
            }
        }
        #endregion

        #region プロパティ「文字横位置」

        [LocalizedCategory("4.文字")]
        [DefaultValue(PelriraAlign.左)]
        [PropertyDisplayName("Align")]
        public PelriraAlign 文字横位置
        {
            get
            {
                return Align;
            }
            set
            {
                Align = value;
            }
        }
        #endregion

        #region プロパティ「文字縦位置」

        [LocalizedCategory("4.文字")]
        [DefaultValue(PelriraVAlign.上)]
        [PropertyDisplayName("VAlign")]
        public PelriraVAlign 文字縦位置
        {
            get
            {
                return VAlign;
            }
            set
            {
                VAlign = value;
            }
        }
        #endregion

        #region プロパティ「文字列」

        [LocalizedCategory("4.文字")]
        [DefaultValue("文字列")]
        [PropertyDisplayName("Text")]
        public string 文字列
        {
            get
            {
                return this.Text;
            }
            set
            {
                this.Text = value;
            }
        }
        #endregion

        #region プロパティ「縦書き」

        [LocalizedCategory("4.文字")]
        [DefaultValue(PelriraBool2.しない)]
        [PropertyDisplayName("IsVertical")]
        public PelriraBool2 縦書き
        {
            get
            {
                return PelriraC.ToPelriraBool2(IsVertical);
            }
            set
            {
                IsVertical = PelriraC.PelriraBoolTo2(value);
            }
        }
        #endregion

        #region プロパティ「伸縮自在」

        [LocalizedCategory("6.伸縮文字")]
        [DefaultValue(PelriraBool2.しない)]
        [PropertyDisplayName("IsElastic")]
        public PelriraBool2 伸縮自在
        {
            get
            {
                return PelriraC.ToPelriraBool2(IsElastic);
            }
            set
            {
                IsElastic = PelriraC.PelriraBoolTo2(value);
                // Elastic text and even spacing are mutually exclusive, so enabling stretching
                // switches even spacing off.
                if(IsElastic)
                {
                    IsKintou = false;
                }
            }
        }
        #endregion

        #region プロパティ「フォント高さ固定」

        [LocalizedCategory("6.伸縮文字")]
        [DefaultValue(PelriraBool2.しない)]
        [PropertyDisplayName("FixingFontHeight")]
        public PelriraBool2 フォント高さ固定
        {
            get
            {
                return PelriraC.ToPelriraBool2(FixingFontHeight);
            }
            set
            {
                FixingFontHeight = PelriraC.PelriraBoolTo2(value);
            }
        }
        #endregion

        #region プロパティ「指定桁超え伸縮」

        [LocalizedCategory("6.伸縮文字")]
        [DefaultValue(0)]
        [PropertyDisplayName("StretchingExceedsSpecifiedNumber")]
        public int 指定桁超え伸縮
        {
            get
            {
                return StretchingExceedsSpecifiedNumber;
            }
            set
            {
                StretchingExceedsSpecifiedNumber = value;
                // For example, setting 8 while the byte limit is 16 resets the byte limit to 0;
                // setting 0 leaves the byte limit as it was.
                if(value > 0)
                {
                    StretchingExceedsSpecifiedBytes = 0;
                }
            }
        }
        #endregion

        #region プロパティ「指定バイト数超え伸縮」

        [LocalizedCategory("6.伸縮文字")]
        [DefaultValue(0)]
        [PropertyDisplayName("StretchingExceedsSpecifiedbytes")]
        public int 指定バイト数超え伸縮
        {
            get
            {
                return StretchingExceedsSpecifiedBytes;
            }
            set
            {
                StretchingExceedsSpecifiedBytes = value;
                // Mirror of the digit-count rule: a positive byte limit clears the digit limit,
                // while 0 leaves it unchanged.
                if(value > 0)
                {
                    StretchingExceedsSpecifiedNumber = 0;
                }
            }
        }
        #endregion

        #region プロパティ「アウトライン幅」

        [LocalizedCategory("6.伸縮文字")]
        [DefaultValue(0.0f)]
        [PropertyDisplayName("OutLineWidth")]
        public float アウトライン幅
        {
            get
            {
                return OutLineWidth;
            }
            set
            {
                OutLineWidth = value;
            }
        }
        #endregion

        #region プロパティ「アウトライン色」

        [LocalizedCategory("6.伸縮文字")]
        [DefaultValue(typeof(Color), "Black")]
        [PropertyDisplayName("OutLineColor")]
        public Color アウトライン色
        {
            get
            {
                return OutLineColor;
            }
            set
            {
                OutLineColor = value;
            }
        }

        #endregion

        #region プロパティ「均等割り付け」

        [LocalizedCategory("7.均等割り付け")]
        [DefaultValue(PelriraBool2.しない)]
        [PropertyDisplayName("IsEqualSpacing")]
        public PelriraBool2 均等割り付け
        {
            get
            {
                return PelriraC.ToPelriraBool2(IsKintou);
            }
            set
            {
                IsKintou = PelriraC.PelriraBoolTo2(value);
                // Enabling even spacing switches elastic stretching off, keeping the two modes
                // exclusive from either side.
                if(IsKintou)
                {
                    IsElastic = false;
                }
            }
        }
        #endregion

        #region プロパティ「半角を均等割り」

        [LocalizedCategory("7.均等割り付け")]
        [DefaultValue(PelriraBool2.しない)]
        [PropertyDisplayName("HalfWidthChar")]
        public PelriraBool2 半角を均等割り
        {
            get
            {
                return PelriraC.ToPelriraBool2(IsKintou_Hankaku);
            }
            set
            {
                IsKintou_Hankaku = PelriraC.PelriraBoolTo2(value);
            }
        }
        #endregion

        #region プロパティ「半角カナは均等割り」

        [LocalizedCategory("7.均等割り付け")]
        [DefaultValue(PelriraBool2.する)]
        [PropertyDisplayName("HalfWidthJPChar")]
        public PelriraBool2 半角カナは均等割り
        {
            get
            {
                return PelriraC.ToPelriraBool2(IsKintou_Hankaku_Kana);
            }
            set
            {
                IsKintou_Hankaku_Kana = PelriraC.PelriraBoolTo2(value);
            }
        }
        #endregion

        #region プロパティ「均等割り対象外文字」

        [LocalizedCategory("7.均等割り付け")]
        [DefaultValue("")]
        [PropertyDisplayName("OutOfEqualSpacingChar")]
        public string 均等割対象外文字
        {
            get
            {
                return Char_OutOfKintou;
            }
            set
            {
                Char_OutOfKintou = value;
            }
        }
        #endregion

        #region プロパティ「前後自動均等割り」

        [LocalizedCategory("7.均等割り付け")]
        [DefaultValue(PelriraBool2.しない)]
        [PropertyDisplayName("IsEqualSpacingFrontBack")]
        public PelriraBool2 前後自動均等割り
        {
            get
            {
                return PelriraC.ToPelriraBool2(IsKintouFrontBack);
            }
            set
            {
                IsKintouFrontBack = PelriraC.PelriraBoolTo2(value);
                if(IsKintouFrontBack)
                {
                    NumOfSpaceFrontBack = 0; //前後自動指定と前後スペース数は両立しない
                    //前後自動指定は前後スペース数を上書きする
                }
            }
        }
        #endregion

        #region プロパティ「前後スペース数」

        [LocalizedCategory("7.均等割り付け")]
        [DefaultValue(0)]
        [PropertyDisplayName("NumOfSpaceFrontBack")]
        public int 前後スペース数
        {
            get
            {
                return NumOfSpaceFrontBack;
            }
            set
            {
                NumOfSpaceFrontBack = value;
                // Negative counts are clamped to 0, for example -3 becomes 0, and the early return
                // leaves IsKintouFrontBack untouched.
                if(NumOfSpaceFrontBack < 0)
                {
                    NumOfSpaceFrontBack = 0;
                    return;
                }
                // A positive explicit space count replaces the automatic front/back option, the
                // reverse of the rule in 前後自動均等割り.
                if(NumOfSpaceFrontBack > 0)
                {
                    IsKintouFrontBack = false; //前後自動指定は前後スペース数を上書きする
                }
            }
        }
        #endregion

        #region プロパティ「PDF出力：自動折返し」:

        [LocalizedCategory("8.PDF出力時")]
        [DefaultValue(PelriraBool2.しない)]
        [PropertyDisplayName("PdfAutoCrInsertText")]
        public PelriraBool2 自動折返し
        {
            get
            {
                return PelriraC.ToPelriraBool2(PdfAutoCrInsertText);
            }
            set
            {
                PdfAutoCrInsertText = PelriraC.PelriraBoolTo2(value);
            }
        }
        #endregion

        #region プロパティ「PDF出力：縦はみ出しカット」:

        [LocalizedCategory("8.PDF出力時")]
        [DefaultValue(PelriraBool2.しない)]
        [PropertyDisplayName("PdfCutTextByHeight")]
        public PelriraBool2 縦はみ出しカット
        {
            get
            {
                return PelriraC.ToPelriraBool2(PdfCutTextByHeight);
            }
            set
            {
                PdfCutTextByHeight = PelriraC.PelriraBoolTo2(value);
            }
        }
        #endregion
    }


    /// <summary>
    /// 項目クラス
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(PropertyDisplayConverter))]
    class Field:FieldBase,IObject
    {
        public Field(Graphics g):base(g)
        {
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy, so the clone shares reference-typed members such
        /// as font with the original.
        /// </summary>
        internal Field Clone()
        {
            return (Field)this.MemberwiseClone();
        }

        /// <summary>
        /// XMLから項目を構築する
        /// </summary>
        /// <param name="reader">XMLリーダー</param>
        /// <param name="hashFont">定義済みのフォントのハッシュテーブル</param>
        /// <param name="hashPen">定義済みのペンのハッシュテーブル</param>
        /// <returns></returns>
        public static Field FromXml(XmlTextReader reader,Hashtable hashFont,Hashtable hashFontColor,Hashtable hashPen)
        {
            // Uses the shared Graphics held in PelriraC.g, so the object's pix scaling follows
            // that device.
            Field obj = new Field(PelriraC.g);

            obj.Name          = reader.GetAttribute(PmXmlAttr.ObjectName.Name);
            obj.Ｘ          = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.X.Name));
            obj.Ｙ          = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.Y.Name));
            obj.幅          = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.Width.Name));
            obj.高さ        = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.Height.Name));
            obj.Angle        = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.Angle.Name));
            obj.Align        = PelriraC.StringToPelriraAlign(reader.GetAttribute(PmXmlAttr.Align.Name));
            obj.VAlign       = PelriraC.StringToPelriraVAlign(reader.GetAttribute(PmXmlAttr.VAlign.Name));
            obj.FontAttrName = reader.GetAttribute(PmXmlAttr.FontAttr.Name);

            // A missing or unreadable colour falls back to Transparent, which leaves background
            // painting off; any other colour turns it on, matching ConvertToXml, which writes
            // BackColor only when IsBackPaint is set.
            obj.BackColor    = PelriraC.ToColor(reader.GetAttribute(PmXmlAttr.BackColor.Name),Color.Transparent);
            if(obj.BackColor != Color.Transparent)
            {
                obj.IsBackPaint = true;
            }
            obj.LineAttrName = reader.GetAttribute(PmXmlAttr.LineAttr.Name);
            // Border settings are copied from a predefined pen only when a line attribute name is
            // given; otherwise the border fields keep their defaults.
            if(obj.LineAttrName != null && obj.LineAttrName != "")	//線属性が記述されていた時
            {
                Pen p = (Pen)hashPen[obj.LineAttrName];
                obj.LineColor    = p.Color;
                // Set through the property, so the pen's width is multiplied by pix just like a
                // value entered in the grid.
                obj.枠線幅     = p.Width;
                obj.Ds           = p.DashStyle;
                // Cleared first, so that if the dash-pattern conversion below throws, the pitch
                // stays empty rather than keeping an earlier value.
                obj.DashPitch    = "";
                try
                {
                    obj.DashPitch = PelriraC.float_arr2csv_str(p.DashPattern);
                }
                catch
                {
                }
            }
            // Hashtable returns null for a missing key, which leaves font null; the Color unboxing
            // on the next line needs an entry under the same name.
            obj.font         = (Font)hashFont[obj.FontAttrName];
            obj.Color        = (Color)hashFontColor[obj.FontAttrName];
            // Missing boolean attributes become false, because ConvertToXml omits options that are
            // off and Convert.ToBoolean(null) returns false.
            obj.IsElastic        = Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.Elastic.Name));
            obj.FixingFontHeight = Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.FixingFontHeight.Name));
            obj.StretchingExceedsSpecifiedNumber = Convert.ToInt32(reader.GetAttribute(PmXmlAttr.StretchingExceedsSpecifiedNumber.Name));
            obj.StretchingExceedsSpecifiedBytes = Convert.ToInt32(reader.GetAttribute(PmXmlAttr.StretchingExceedsSpecifiedBytes.Name));
            obj.IsVertical       = Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.IsVertical.Name));
            // Fields are assigned directly, bypassing the setters that keep elastic/even spacing
            // and the two stretch limits exclusive, so the file's values are taken exactly as
            // written.
            obj.IsKintou         = Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.IsKintou.Name));
            obj.IsKintou_Hankaku = Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.IsKintou_Hankaku.Name));
            obj.IsKintou_Hankaku_Kana = Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.IsKintou_Hankaku_Kana.Name));
            obj.Char_OutOfKintou = reader.GetAttribute(PmXmlAttr.Char_OutOfKintou.Name);
            obj.IsKintouFrontBack = Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.IsKintouFrontBack.Name));
            obj.NumOfSpaceFrontBack = Convert.ToInt32(reader.GetAttribute(PmXmlAttr.NumOfSpaceFrontBack.Name));
            // The outline width goes through a property with no pix scaling, so it is stored as
            // read.
            obj.アウトライン幅  = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.OutLineWidth.Name));
            // An absent outline colour becomes Transparent, the same fallback used for the
            // background.
            obj.OutLineColor     = PelriraC.ToColor(reader.GetAttribute(PmXmlAttr.OutLineColor.Name),Color.Transparent);
            obj.PdfAutoCrInsertText = Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.PdfAutoCrInsertText.Name));
            obj.PdfCutTextByHeight  = Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.PdfCutTextByHeight.Name));

            obj.Text = reader.GetAttribute(PmXmlAttr.Text.Name);

            string val;
            val = reader.GetAttribute(PmXmlAttr.IntervalX.Name);
            // Interval and repeat values are applied only when the attribute is present and
            // non-empty; otherwise the defaults are kept instead of passing an empty string to
            // Convert.
            if (val != null && !val.Equals(""))
            {
                obj.列間 = (float)Convert.ToDouble(val);
            }
            val = reader.GetAttribute(PmXmlAttr.IntervalY.Name);
            if (val != null && !val.Equals(""))
            {
                obj.行間 = (float)Convert.ToDouble(val);
            }
            // Missing means false here, since ConvertToXml writes RepeatXYBoth only when it is
            // set.
            obj.RepeatXYBoth = Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.RepeatXYBoth.Name));
            val = reader.GetAttribute(PmXmlAttr.Repeat.Name);
            if (val != null && !val.Equals(""))
            {
                obj.repeat_ = Convert.ToInt32(val);
            }
            val = reader.GetAttribute(PmXmlAttr.RepeatX.Name);
            if (val != null && !val.Equals(""))
            {
                obj.repeatX_ = Convert.ToInt32(val);
            }
            return obj;
        }

        /// <summary>
        /// XML出力
        /// </summary>
        /// <param name="output">定義体出力</param>
        public string ConvertToXml(Designer output)
        {
            // Each element starts with position and size; options that are off or zero are skipped
            // so the element stays short, and FromXml restores them as false or 0.
            output.WriteStartElement(PmXmlNode.Text);
            output.WriteTextAttribute(PmXmlAttr.ObjectName, Name);
            output.WriteAttribute(PmXmlAttr.X     , Ｘ);
            output.WriteAttribute(PmXmlAttr.Y     , Ｙ);
            output.WriteAttribute(PmXmlAttr.Width , 幅);
            output.WriteAttribute(PmXmlAttr.Height, 高さ);
            // A zero angle is omitted, and reading the missing attribute back gives 0 again.
            if(Angle != 0.0f)
            {
                output.WriteAttribute(PmXmlAttr.Angle, Angle);	//回転
            }

            string text = Text;
            // & must be replaced first. Otherwise the & introduced by the later entities would be
            // escaped again to &amp;lt; and the like.
            text = text.Replace("&", "&amp;");
            text = text.Replace("<", "&lt;");
            text = text.Replace(">", "&gt;");
            text = text.Replace("\"", "&quot;");
            text = text.Replace("'", "&apos;");
            output.WriteAttribute(PmXmlAttr.Text  , text);

            // FixingFontHeight is written only together with IsElastic, so on reload it is kept
            // only for elastic fields.
            if(IsElastic)
            {
                output.WriteAttribute(PmXmlAttr.Elastic, IsElastic);
                output.WriteAttribute(PmXmlAttr.FixingFontHeight, FixingFontHeight);
            }
            if(StretchingExceedsSpecifiedNumber > 0)
            {
                output.WriteAttribute(PmXmlAttr.StretchingExceedsSpecifiedNumber, StretchingExceedsSpecifiedNumber);
            }
            if(StretchingExceedsSpecifiedBytes > 0)
            {
                output.WriteAttribute(PmXmlAttr.StretchingExceedsSpecifiedBytes, StretchingExceedsSpecifiedBytes);
            }
            if(IsVertical)
            {
                output.WriteAttribute(PmXmlAttr.IsVertical, IsVertical);
            }
            // The half-width, kana, excluded-character and front/back settings are written only
            // when even spacing is on; otherwise they reload as false, 0 or null.
            if(IsKintou)
            {
                output.WriteAttribute(PmXmlAttr.IsKintou, IsKintou);
                output.WriteAttribute(PmXmlAttr.IsKintou_Hankaku, IsKintou_Hankaku);
                output.WriteAttribute(PmXmlAttr.IsKintou_Hankaku_Kana, IsKintou_Hankaku_Kana);
                if(Char_OutOfKintou != null && Char_OutOfKintou != "")
                {
                    output.WriteTextAttribute(PmXmlAttr.Char_OutOfKintou, Char_OutOfKintou);
                }
                if(IsKintouFrontBack)
                {
                    output.WriteAttribute(PmXmlAttr.IsKintouFrontBack, IsKintouFrontBack);
                }
                if(NumOfSpaceFrontBack > 0)
                {
                    output.WriteAttribute(PmXmlAttr.NumOfSpaceFrontBack, NumOfSpaceFrontBack);
                }
            }
            // The outline colour is written only with a positive outline width; with width 0 it
            // reloads as Transparent.
            if(OutLineWidth > 0)
            {
                output.WriteAttribute(PmXmlAttr.OutLineWidth, アウトライン幅);
                // Color.Name gives a known colour's name or, otherwise, an ARGB hex string, and
                // PelriraC.ToColor receives that text on load.
                output.WriteAttribute(PmXmlAttr.OutLineColor, OutLineColor.Name);
            }

            if(PdfAutoCrInsertText)
            {
                output.WriteAttribute(PmXmlAttr.PdfAutoCrInsertText, PdfAutoCrInsertText);
            }
            if(PdfCutTextByHeight)
            {
                output.WriteAttribute(PmXmlAttr.PdfCutTextByHeight, PdfCutTextByHeight);
            }

            // The background is written only when painting is on, and a Transparent value on
            // reload turns painting back off.
            if(IsBackPaint)
            {
                output.WriteAttribute(PmXmlAttr.BackColor, BackColor.Name);

            }
            // Alignment and font attribute name are always written, since FromXml resolves the
            // font through FontAttrName on every load.
            output.WriteAttribute(PmXmlAttr.Align , PelriraC.PelriraAlignToString(Align));
            output.WriteAttribute(PmXmlAttr.VAlign, PelriraC.PelriraVAlignToString(VAlign));
            output.WriteAttribute(PmXmlAttr.FontAttr, FontAttrName);
            // The pen name is written only for a visible border, so a zero-width border reloads
            // with no line attribute and default border fields.
            if(LineWidth > 0)
            {
                output.WriteAttribute(PmXmlAttr.LineAttr, LineAttrName);
            }
            // Tested on the stored pixel values but written through 列間 and 行間, so the file holds
            // display units that FromXml scales back up through the same properties.
            if(IntervalX != 0.0f)
            {
                output.WriteAttribute(PmXmlAttr.IntervalX, 列間);
            }
            if(IntervalY != 0.0f)
            {
                output.WriteAttribute(PmXmlAttr.IntervalY, 行間);
            }
            if(RepeatXYBoth)
            {
                 output.WriteAttribute(PmXmlAttr.RepeatXYBoth, RepeatXYBoth);
            }
            if(repeat_ != 0)
            {
                 output.WriteAttribute(PmXmlAttr.Repeat, repeat_);
            }
            if(repeatX_ != 0)
            {
                 output.WriteAttribute(PmXmlAttr.RepeatX, repeatX_);
            }

            output.WriteEndElement(null);

            // All output goes through the Designer writer, so the string return is always null.
            return null;
        }
	}
}
