/*
 * Holds the definition of one art-text element of a report layout and hands its settings to
 * IPrintDraw.DrawArtText. The element keeps its rectangle and repeat settings from PmDefRect, and
 * adds font, outline, shear, projection, shadow, pile and delimiter settings. The constructor is
 * private, so instances come from FromXml, which fills the fields from the attributes of the
 * current XML element. DrawDefinition draws the setup view, repeated over Repeat rows and
 * optionally RepeatX columns. The two DrawInstance overloads draw either one copy of Text or one
 * copy per cell of a PmDynamicValue, using that cell's text. ConvertToXml and
 * ConvertToXml_DynamicAttr write the settings back as an ArtText element and leave out most
 * attributes that hold their default.
 */
using System;
using System.Drawing;
using System.Xml;

using Pelrira.BarCode;

namespace Pelrira.Reports
{
    ///<summary>アート文字情報定義クラス</summary>
    internal class PmDefArtText : PmDefRect, IDrawObject
    {
        /// <summary>
        /// The Text setter turns an empty string into null, so this is either null or non-empty
        /// text.
        /// </summary>
        private string text_; //アート文字名
        private Color backColor_;           //背景色 

        /// <summary>
        /// FromXml reads this as 0 when the attribute is absent. ConvertToXml writes it, together
        /// with the outline color, only when it is above 0.
        /// </summary>
        private float outLineWidth_;
        private Color outLineColor_;

        internal bool RevText;                //文字列の反転 

        internal bool WriteVertically;      //縦書きフラグ

        internal string FontName;           //フォント名
        internal bool FontBold;             //フォント種別
        internal Color Color;               //文字色
        internal int CharAngle;             //文字回転角度

        /// <summary>
        /// The four delimiter settings are only passed through to DrawArtText. ConvertToXml writes
        /// DelimiterPileRatef and DelimiterPileRater only when they are above 0, so a value of 0 or
        /// less reads back as 0.
        /// </summary>
        internal bool DelimiterProcess;
        internal string DelimiterString;
        internal int DelimiterPileRatef;
        internal int DelimiterPileRater;

        internal float ShearX;              //文字回転Ｘ角度
        internal float ShearY;              //文字回転Ｙ角度
        internal bool ShearStretch;         //伸縮フラグ

        internal int PileRate;               //□構え（ 1 = 口構え / 2 = 二段構え ）
        internal bool PileOrderLeftFront;    //文字の先頭が左側の時は"TRUE"

        internal bool ProjectionX;           //X軸投影
        internal bool ProjectionY;           //Y軸投影

        internal float ShadowX;              //影 値:Ｘ autoは－１とする
        internal float ShadowY;              //影 値:Ｙ autoは－１とする
        internal Color ShadowColor;          //影部色
        internal Color ShadowLineColor;      //影囲み線 色
        internal float ShadowLineWidth;      //影囲み線 幅
        internal bool ShadowStretch;         //影伸縮フラグ


        ///<summary>アート文字名</summary>
        internal string Text
        {
            get { return text_; }
            set
            {
                // Null and an empty string both end as null, so a missing Text attribute and an
                // empty one leave the same state.
                if (value == null) { text_ = null; return; }
                if (value.Equals("")) { text_ = null; return; }
                text_ = value;
            }
        }

        ///<summary>背景色</summary>
        internal Color BackColor
        {
            get { return backColor_; }
            set { backColor_ = value; }
        }

        ///<summary>アウトラインの幅（現在のところ線の本数）</summary>
        internal float OutLineWidth
        {
            get { return outLineWidth_; }
            set { outLineWidth_ = value; }
        }

        ///<summary>アウトラインの線色</summary>
        internal Color OutLineColor
        {
            get { return outLineColor_; }
            set { outLineColor_ = value; }
        }



        /// <summary>
        /// Private, so instances are built only by FromXml. The base is given the element type, and
        /// the background starts Transparent, the same default FromXml and ConvertToXml use for
        /// BackColor.
        /// </summary>
        private PmDefArtText() : base(PmDefType.DynamicArtText)
        {
            text_ = null;
            backColor_ = Color.Transparent;
        }
        #region XMLから取り込み
        ///<summary>XMLタグを解析してインスタンスを生成</summary>
        ///<param name="reader">タグ取り出し用Readerオブジェクト</param>
        ///<param name="define">PmDefine</param>
        ///<returns>解析結果により作成されたインスタンス</returns>
        internal static PmDefArtText FromXml(XmlTextReader reader, PmDefine define)
        {
            PmDefArtText artText = new PmDefArtText();

            //各属性を代入
            artText.Name = reader.GetAttribute(PmXmlAttr.ObjectName.Name);
            artText.X = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.X.Name));
            artText.Y = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.Y.Name));
            artText.Width = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.Width.Name));
            artText.Height = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.Height.Name));
            artText.Angle = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.Angle.Name));
            // Each color passes its own default to PmTypeConverter.ToColor: Transparent here,
            // Black for Color, White for OutLineColor, and Gray and DeepSkyBlue for the two shadow
            // colors.
            artText.BackColor = PmTypeConverter.ToColor(
                reader.GetAttribute(PmXmlAttr.BackColor.Name), Color.Transparent);

            //XMLファイルから取り出した属性値をメンバー変数に格納
            artText.RevText = Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.RevText.Name));
            artText.WriteVertically = Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.WriteVertically.Name));

            artText.FontName = reader.GetAttribute(PmXmlAttr.FontName.Name);
            artText.FontBold = Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.FontBold.Name));
            artText.Color = PmTypeConverter.ToColor(
                reader.GetAttribute(PmXmlAttr.Color.Name), Color.Black);
            artText.CharAngle = Convert.ToInt32(reader.GetAttribute(PmXmlAttr.CharAngle.Name));
            // ConvertToXml writes OutLineColor only with a positive OutLineWidth. For an outline
            // of width 0 this read therefore gets no attribute and passes White as the default.
            artText.OutLineColor = PmTypeConverter.ToColor(
                reader.GetAttribute(PmXmlAttr.OutLineColor.Name), Color.White);
            artText.OutLineWidth = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.OutLineWidth.Name));
            artText.PileRate = Convert.ToInt32(reader.GetAttribute(PmXmlAttr.PileRate.Name));
            artText.PileOrderLeftFront =
                Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.PileOrderLeftFront.Name));

            artText.DelimiterProcess = Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.DelimiterProcess.Name));
            artText.DelimiterString = reader.GetAttribute(PmXmlAttr.DelimiterString.Name);
            artText.DelimiterPileRatef = Convert.ToInt32(reader.GetAttribute(PmXmlAttr.DelimiterPileRatef.Name));
            artText.DelimiterPileRater = Convert.ToInt32(reader.GetAttribute(PmXmlAttr.DelimiterPileRater.Name));

            artText.ProjectionX = Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.ProjectionX.Name));
            artText.ProjectionY = Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.ProjectionY.Name));

            artText.ShearX = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.ShearX.Name));
            artText.ShearY = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.ShearY.Name));
            artText.ShearStretch = Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.ShearStretch.Name));

            artText.ShadowX = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.ShadowX.Name));
            artText.ShadowY = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.ShadowY.Name));
            // The shadow colors and line width are written only when ShadowX or ShadowY is
            // non-zero. An element without a shadow reads them with the defaults given here, and
            // ShadowLineWidth reads as 0.
            artText.ShadowColor = PmTypeConverter.ToColor(
                reader.GetAttribute(PmXmlAttr.ShadowColor.Name), Color.Gray);
            artText.ShadowLineColor = PmTypeConverter.ToColor(
                reader.GetAttribute(PmXmlAttr.ShadowLineColor.Name), Color.DeepSkyBlue);
            artText.ShadowLineWidth = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.ShadowLineWidth.Name));
            artText.ShadowStretch = Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.ShadowStretch.Name));

            // Goes through the Text setter, so an empty attribute becomes null.
            artText.Text = reader.GetAttribute(PmXmlAttr.Text.Name);

            // IntervalX, IntervalY, Repeat and RepeatX are guarded against both null and an empty
            // string, because Convert would throw on an empty string. When one is absent, the
            // inherited member keeps the value it had after construction.
            string strIntervalX = reader.GetAttribute(PmXmlAttr.IntervalX.Name);
            if (strIntervalX != null && !strIntervalX.Equals(""))
            {
                artText.IntervalX = (float)Convert.ToDouble(strIntervalX);
            }

            string strIntervalY = reader.GetAttribute(PmXmlAttr.IntervalY.Name);
            if (strIntervalY != null && !strIntervalY.Equals(""))
            {
                artText.IntervalY = (float)Convert.ToDouble(strIntervalY);
            }

            // Decides whether DrawDefinition and DrawInstance draw one copy per row or a grid with
            // several columns per row.
            artText.RepeatXYBoth = Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.RepeatXYBoth.Name));
            string strRepeat = reader.GetAttribute(PmXmlAttr.Repeat.Name);
            if (strRepeat != null && !strRepeat.Equals(""))
            {
                artText.Repeat = Convert.ToInt32(strRepeat);
            }

            string strRepeatX = reader.GetAttribute(PmXmlAttr.RepeatX.Name);
            if (strRepeatX != null && !strRepeatX.Equals(""))
            {
                artText.RepeatX = Convert.ToInt32(strRepeatX);
            }

            return artText;
        }
        #endregion

        #region Setup描画
        /// <summary>
        /// Draws the element in the setup view. With Repeat equal to 0, one copy is drawn with
        /// repeat indices and intervals of 0. Otherwise Repeat rows are drawn, each holding one
        /// copy, or RepeatX copies when RepeatXYBoth is set. DrawArtText gets the row in indexY,
        /// the column in indexX, and IntervalX and IntervalY, and draw.z_index is set to the row
        /// number plus one before each call.
        /// </summary>
        public void DrawDefinition(IPrintDraw draw)
        {
            if (Repeat == 0)
            {
                draw.DrawArtText(X, Y, Text, Width, Height,
                            (float)Angle, OutLineWidth, OutLineColor, BackColor, RevText, WriteVertically,
                            FontName, FontBold, Color, CharAngle, DelimiterProcess, DelimiterString,
                            DelimiterPileRatef, DelimiterPileRater, ShearX, ShearY, ShearStretch,
                            PileRate, PileOrderLeftFront,
                            ProjectionX, ProjectionY,
                            ShadowX, ShadowY, ShadowColor, ShadowLineColor, ShadowLineWidth, ShadowStretch,
                            0, 0, 0, 0, false);
            }
            else
            {
                int repeatIndex = 1;
                // If RepeatXYBoth is set while RepeatX is 0 or less, the inner loop never runs and
                // nothing is drawn.
                if (RepeatXYBoth)
                {
                    repeatIndex = RepeatX;
                }

                // Example: Repeat = 3 with RepeatXYBoth and RepeatX = 2 gives six calls at
                // (indexX, indexY) = (0,0), (1,0), (0,1), (1,1), (0,2), (1,2), with z_index 1, 1,
                // 2, 2, 3, 3. Without RepeatXYBoth, the same Repeat gives three calls at (0,0),
                // (0,1), (0,2).
                for (int i = 0; i < Repeat; i++)
                {
                    // indexX starts as i, but the inner loop sets it to j before each draw. In
                    // this method the column index is therefore 0 whenever RepeatXYBoth is off.
                    int indexX = i;
                    int indexY = i;
                    for (int j = 0; j < repeatIndex; j++)
                    {
                        indexX = j;                  

                        //描画するオブジェクトをZオーダリングする。
                        draw.z_index = i + 1;

                        // Every copy uses the same X and Y and the same stored Text. Only the
                        // indices and intervals differ between calls.
                        draw.DrawArtText(X, Y, Text, Width, Height,
                            (float)Angle, OutLineWidth, OutLineColor, BackColor, RevText, WriteVertically,
                            FontName, FontBold, Color, CharAngle, DelimiterProcess, DelimiterString,
                            DelimiterPileRatef, DelimiterPileRater, ShearX, ShearY, ShearStretch,
                            PileRate, PileOrderLeftFront,
                            ProjectionX, ProjectionY,
                            ShadowX, ShadowY, ShadowColor, ShadowLineColor, ShadowLineWidth, ShadowStretch,
                            indexX, indexY, IntervalX, IntervalY, RepeatXYBoth);
                    }
                }
            }
        }
        #endregion

        #region 描画
        ///<summary>IDrawerを使って描画する</summary>
        ///<param name="draw">描画を行う IPrintDrawerインスタンス</param>
        public void DrawInstance(IPrintDraw draw)
        {

            // Draws one copy of the stored Text with indices and intervals of 0 and RepeatXYBoth
            // false, whatever the repeat settings hold. draw.z_index is not set.
            draw.DrawArtText(X, Y, Text, Width, Height,
                    (float)Angle, OutLineWidth, OutLineColor, BackColor, RevText, WriteVertically,
                    FontName, FontBold, Color, CharAngle, DelimiterProcess, DelimiterString,
                    DelimiterPileRatef, DelimiterPileRater, ShearX, ShearY, ShearStretch,
                    PileRate, PileOrderLeftFront,
                    ProjectionX, ProjectionY,
                    ShadowX, ShadowY, ShadowColor, ShadowLineColor, ShadowLineWidth, ShadowStretch,
                    0, 0, 0, 0, false);
        }

        /// <summary>
        /// 表示回数を値で描画します。
        /// </summary>
        /// <param name="draw"></param>
        /// <param name="v"></param>
        public void DrawInstance(IPrintDraw draw, PmDynamicValue v)
        {
            //XとYのどちらに間隔があるのかを想定し、間隔が入っている方側の個数を回数として描画する
            //間隔がない時はどちらでもいい
            long[] vr = new long[2];
            // The grid comes from v, not from Repeat and RepeatX. A positive v.Count means one
            // column of Count rows; otherwise the grid is CountX columns by CountY rows. vr[0]
            // holds the column count and vr[1] the row count.
            if (v.Count > 0)
            {
                vr[0] = 1;
                vr[1] = v.Count;
            }
            else
            {
                vr[0] = v.CountX;
                vr[1] = v.CountY;
            }

            // Without RepeatXYBoth, one copy per row is drawn even when vr[0] is larger. With
            // RepeatXYBoth and v.Count > 0, vr[0] is 1, so the result is still one column.
            int repeatIndex = 1;
            if (RepeatXYBoth)
            {
                repeatIndex = (int)vr[0];
            }

            // Example: Count = 0, CountX = 3, CountY = 2 with RepeatXYBoth visits six cells, from
            // (0,0) to (2,1). Each cell for which IsDrawing returns true is drawn with the text
            // GetValue gives for that cell.
            for (var i = 0; i < vr[1]; i++)
            {
                // Unlike DrawDefinition, indexX stays equal to i when RepeatXYBoth is off, so
                // DrawArtText then receives the row number in both indices.
                var indexX = i;
                var indexY = i;
                for (var j = 0; j < repeatIndex; j++)
                {
                    if (!RepeatXYBoth)
                    {
                        // A skipped cell draws nothing but does not shift the cells after it,
                        // because the indices come from the loop counters.
                        if (!v.IsDrawing(indexY))
                        {
                            continue;
                        }
                    }
                    else
                    {
                        indexX = j;
                        if (!v.IsDrawing(indexX, indexY))
                        {
                            continue;
                        }
                    }

                    // The text drawn is the per-cell value from v; the Text field is not used in
                    // this overload. draw.z_index is not set here.
                    draw.DrawArtText(X, Y, !RepeatXYBoth ? v.GetValue(indexY) : v.GetValue(indexX, indexY), Width, Height,
                        (float)Angle, OutLineWidth, OutLineColor, BackColor, RevText, WriteVertically,
                        FontName, FontBold, Color, CharAngle, DelimiterProcess, DelimiterString,
                        DelimiterPileRatef, DelimiterPileRater, ShearX, ShearY, ShearStretch,
                        PileRate, PileOrderLeftFront,
                        ProjectionX, ProjectionY,
                        ShadowX, ShadowY, ShadowColor, ShadowLineColor, ShadowLineWidth, ShadowStretch,
                        indexX, indexY, IntervalX, IntervalY, RepeatXYBoth);
                }
            }
        }
        #endregion

        #region printOut.xmlへの書き出し

        ///<summary>テキストを描くためのXMLタグを作成する</summary>
        ///<param name="output">出力先。</param>
        public string ConvertToXml(PmDataOutput output)
        {
            // Booleans are written only when true and most numbers only when non-zero, which
            // matches FromXml reading an absent attribute as false or 0. X, Y, Width, Height,
            // Angle, FontName, Color and Text are always written.
            output.WriteStartElement(PmXmlNode.ArtText);

            if (Name != null) output.WriteAttribute(PmXmlAttr.ObjectName, Name);
            output.WriteAttribute(PmXmlAttr.X, X);
            output.WriteAttribute(PmXmlAttr.Y, Y);
            output.WriteAttribute(PmXmlAttr.Width, Width);
            output.WriteAttribute(PmXmlAttr.Height, Height);

            output.WriteAttribute(PmXmlAttr.Angle, Angle);
            // Transparent is FromXml's default for BackColor, so it is left out. Other colors are
            // written by their Color.Name.
            if (!BackColor.Equals(Color.Transparent))
                output.WriteAttribute(PmXmlAttr.BackColor, BackColor.Name);

            if (RevText) output.WriteAttribute(PmXmlAttr.RevText, RevText);
            if (WriteVertically) output.WriteAttribute(PmXmlAttr.WriteVertically, WriteVertically);
            output.WriteAttribute(PmXmlAttr.FontName, FontName);
            if (FontBold) output.WriteAttribute(PmXmlAttr.FontBold, FontBold);
            output.WriteAttribute(PmXmlAttr.Color, Color.Name);
            if (CharAngle != 0) output.WriteAttribute(PmXmlAttr.CharAngle, CharAngle);

            // An outline of width 0 loses its color here and reads back with the White default.
            if (OutLineWidth > 0)
            {
                output.WriteAttribute(PmXmlAttr.OutLineWidth, OutLineWidth);
                output.WriteAttribute(PmXmlAttr.OutLineColor, OutLineColor.Name);

            }

            if (PileRate != 0) output.WriteAttribute(PmXmlAttr.PileRate, PileRate);
            if (PileOrderLeftFront)
                output.WriteAttribute(PmXmlAttr.PileOrderLeftFront, PileOrderLeftFront);
            if (DelimiterProcess) output.WriteAttribute(PmXmlAttr.DelimiterProcess, DelimiterProcess);
            // Only an exact empty string is skipped; any other value, including null, reaches
            // WriteAttribute.
            if (DelimiterString != "") output.WriteAttribute(PmXmlAttr.DelimiterString, DelimiterString);
            if (DelimiterPileRatef > 0) output.WriteAttribute(PmXmlAttr.DelimiterPileRatef, DelimiterPileRatef);
            if (DelimiterPileRater > 0) output.WriteAttribute(PmXmlAttr.DelimiterPileRater, DelimiterPileRater);

            if (ProjectionX) output.WriteAttribute(PmXmlAttr.ProjectionX, ProjectionX);
            if (ProjectionY) output.WriteAttribute(PmXmlAttr.ProjectionY, ProjectionY);

            if (ShearX != 0) output.WriteAttribute(PmXmlAttr.ShearX, ShearX);
            if (ShearY != 0) output.WriteAttribute(PmXmlAttr.ShearY, ShearY);
            if (ShearStretch) output.WriteAttribute(PmXmlAttr.ShearStretch, ShearStretch);

            if (ShadowX != 0) output.WriteAttribute(PmXmlAttr.ShadowX, ShadowX);
            if (ShadowY != 0) output.WriteAttribute(PmXmlAttr.ShadowY, ShadowY);
            // A shadow with either offset non-zero writes its colors and line width.
            if (ShadowX != 0 || ShadowY != 0)
            {
                output.WriteAttribute(PmXmlAttr.ShadowColor, ShadowColor.Name);
                output.WriteAttribute(PmXmlAttr.ShadowLineColor, ShadowLineColor.Name);
                output.WriteAttribute(PmXmlAttr.ShadowLineWidth, ShadowLineWidth);
                if (ShadowStretch) output.WriteAttribute(PmXmlAttr.ShadowStretch, ShadowStretch);
            }


            // Written even when Text is null; FromXml turns an empty value back into null through
            // the setter.
            output.WriteAttribute(PmXmlAttr.Text, Text);

            // Intervals are written only when non-zero, and FromXml leaves the member untouched
            // when the attribute is absent.
            if(IntervalX != 0)
            {
                output.WriteAttribute(PmXmlAttr.IntervalX, IntervalX);
            }

            if (IntervalY != 0)
            {
                output.WriteAttribute(PmXmlAttr.IntervalY, IntervalY);
            }

            if (RepeatXYBoth)
            {
                output.WriteAttribute(PmXmlAttr.RepeatXYBoth, RepeatXYBoth);
            }

            output.WriteEndElement(null);

            // The XML goes to output; the return value is always null.
            return null;
        }
        #endregion

        #region printOut.xmlへの書き出し(Dynamic属性を考慮)

        ///<summary>テキストを描くためのXMLタグを作成する</summary>
        ///<param name="output">出力先</param>
        public string ConvertToXml_DynamicAttr(PmDataOutput output, int index)
        {
            // Writes an ArtText element for the object stored at position index in
            // arr_zobj_ArtText, not for this instance. The entry at the same position in
            // arr_zobj_name_ArtText is recorded as the Index attribute.
            output.WriteStartElement(PmXmlNode.ArtText);

            //「インデックス」を属性として記録
            string index2 = (string)arr_zobj_name_ArtText[index];
            // The entry is cast to string, so a non-string entry throws InvalidCastException.
            output.WriteAttribute(PmXmlAttr.Index, index2);

            // All remaining attributes are read from artTextD. If this entry is not a
            // PmDefArtText, the cast throws InvalidCastException.
            PmDefArtText artTextD = (PmDefArtText)arr_zobj_ArtText[index];

            // The same omit-when-default rules as ConvertToXml apply, but no Text attribute is
            // written in this method.
            if (artTextD.Name != null) output.WriteAttribute(PmXmlAttr.ObjectName, artTextD.Name);
            output.WriteAttribute(PmXmlAttr.X, artTextD.X);
            output.WriteAttribute(PmXmlAttr.Y, artTextD.Y);
            output.WriteAttribute(PmXmlAttr.Width, artTextD.Width);
            output.WriteAttribute(PmXmlAttr.Height, artTextD.Height);

            output.WriteAttribute(PmXmlAttr.Angle, artTextD.Angle);
            if (!artTextD.BackColor.Equals(Color.Transparent))
                output.WriteAttribute(PmXmlAttr.BackColor, artTextD.BackColor.Name);

            if (artTextD.RevText) output.WriteAttribute(PmXmlAttr.RevText, artTextD.RevText);
            if (artTextD.WriteVertically) output.WriteAttribute(PmXmlAttr.WriteVertically, artTextD.WriteVertically);
            output.WriteAttribute(PmXmlAttr.FontName, artTextD.FontName);
            if (artTextD.FontBold) output.WriteAttribute(PmXmlAttr.FontBold, artTextD.FontBold);
            output.WriteAttribute(PmXmlAttr.Color, artTextD.Color.Name);
            if (artTextD.CharAngle != 0)
                output.WriteAttribute(PmXmlAttr.CharAngle, artTextD.CharAngle);

            if (artTextD.OutLineWidth > 0)
            {
                output.WriteAttribute(PmXmlAttr.OutLineWidth, artTextD.OutLineWidth);
                output.WriteAttribute(PmXmlAttr.OutLineColor, artTextD.OutLineColor.Name);

            }

            if (artTextD.PileRate != 0) output.WriteAttribute(PmXmlAttr.PileRate, artTextD.PileRate);
            if (artTextD.PileOrderLeftFront)
                output.WriteAttribute(PmXmlAttr.PileOrderLeftFront, artTextD.PileOrderLeftFront);
            if (artTextD.DelimiterProcess) output.WriteAttribute(PmXmlAttr.DelimiterProcess, artTextD.DelimiterProcess);
            if (artTextD.DelimiterString != "") output.WriteAttribute(PmXmlAttr.DelimiterString, artTextD.DelimiterString);
            if (artTextD.DelimiterPileRatef > 0) output.WriteAttribute(PmXmlAttr.DelimiterPileRatef, artTextD.DelimiterPileRatef);
            if (artTextD.DelimiterPileRater > 0) output.WriteAttribute(PmXmlAttr.DelimiterPileRater, artTextD.DelimiterPileRater);

            if (artTextD.ProjectionX) output.WriteAttribute(PmXmlAttr.ProjectionX, artTextD.ProjectionX);
            if (artTextD.ProjectionY) output.WriteAttribute(PmXmlAttr.ProjectionY, artTextD.ProjectionY);

            if (artTextD.ShearX != 0) output.WriteAttribute(PmXmlAttr.ShearX, artTextD.ShearX);
            if (artTextD.ShearY != 0) output.WriteAttribute(PmXmlAttr.ShearY, artTextD.ShearY);
            if (artTextD.ShearStretch) output.WriteAttribute(PmXmlAttr.ShearStretch, artTextD.ShearStretch);

            if (artTextD.ShadowX != 0) output.WriteAttribute(PmXmlAttr.ShadowX, artTextD.ShadowX);
            if (artTextD.ShadowY != 0) output.WriteAttribute(PmXmlAttr.ShadowY, artTextD.ShadowY);
            if (artTextD.ShadowX != 0 || artTextD.ShadowY != 0)
            {
                output.WriteAttribute(PmXmlAttr.ShadowColor, artTextD.ShadowColor.Name);
                output.WriteAttribute(PmXmlAttr.ShadowLineColor, artTextD.ShadowLineColor.Name);
                output.WriteAttribute(PmXmlAttr.ShadowLineWidth, artTextD.ShadowLineWidth);
                if (artTextD.ShadowStretch) output.WriteAttribute(PmXmlAttr.ShadowStretch, artTextD.ShadowStretch);
            }


            if (artTextD.IntervalX != 0)
            {
                output.WriteAttribute(PmXmlAttr.IntervalX, artTextD.IntervalX);
            }

            if (artTextD.IntervalY != 0)
            {
                output.WriteAttribute(PmXmlAttr.IntervalY, artTextD.IntervalY);
            }

            if (artTextD.RepeatXYBoth)
            {
                output.WriteAttribute(PmXmlAttr.RepeatXYBoth, artTextD.RepeatXYBoth);
            }

            // Closes the element opened above; the caller gets null back, as with ConvertToXml.
            output.WriteEndElement(null);

            return null;
        }
        #endregion


        ///<summary>SVG文字列に変換する(仮)</summary>
        ///<param name="output">出力先</param>
        ///<returns>常にnull</returns>
        public string ConvertToSvg(PmSvgOutput output, PmDynamicValue obj)
        {
            // Writes nothing to output, ignores obj and returns null.
            return null;
        }
    }
}
