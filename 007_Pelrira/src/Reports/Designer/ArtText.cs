/*
 * Defines a decorated text object for the report designer. ArtTextBase holds its styling in
 * internal fields, sets defaults that depend on the language, and exposes the fields as
 * Japanese-named properties that the property grid shows under numbered categories. ArtText adds
 * shallow copying and a round trip through XML. ConvertToXml writes most attributes only when they
 * are non-zero or true, and FromXml reads them back with a missing numeric or boolean attribute
 * parsing to 0 or false, so what is left out and what is read back line up. Outline width and
 * shadow values are stored multiplied by pix but are written and read in property units through
 * their properties.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml;

namespace Pelrira.Reports.Designer {
	//装飾文字
	[Serializable()]
	[TypeConverter(typeof(PropertyDisplayConverter))]
	class ArtTextBase : NotZukeiBase {
		/// <summary>
		/// Shear amounts for the slanted text; the constructor starts at -0.35 horizontally and 0
		/// vertically, and a zero value is left out of the XML.
		/// </summary>
		internal float _ShearX;
		internal float _ShearY;
		internal bool _ShearStretch;
		internal string _Text;
		internal bool _RevText;
		internal bool _WriteVertically;
		internal string _FontName;
		internal bool _FontBold;
		internal Color _Color;
		internal Color _OutLineColor;
		/// <summary>
		/// _OutLineWidth, _ShadowX, _ShadowY and _ShadowLineWidth are scaled: their property
		/// setters store value times pix and the getters divide by pix, while the constructor
		/// defaults below are raw stored values.
		/// </summary>
		internal float _OutLineWidth;
		internal bool _DelimiterProcess;
		internal string _DelimiterString;
		/// <summary>
		/// The two delimiter pile rates; only positive values are written to XML, so a zero or
		/// negative rate reads back as 0.
		/// </summary>
		internal int _DelimiterPileRatef;
		internal int _DelimiterPileRater;
		internal int _PileRate;
		internal bool _PileOrderLeftFront;
		internal bool _ProjectionX;
		internal bool _ProjectionY;
		internal float _ShadowX;
		internal float _ShadowY;
		internal Color _ShadowColor;
		internal Color _ShadowLineColor;
		internal float _ShadowLineWidth;
		internal bool _ShadowStretch;
		internal int _CharAngle;

		/// <summary>
		/// Sets what a new object shows in the designer; FromXml assigns every one of these fields
		/// again, so a loaded object keeps none of these defaults.
		/// </summary>
		public ArtTextBase(Graphics g)
			: base(g) {
			this._ShearX = -0.35F;
			this._ShearY = 0F;
			this._ShearStretch = true;
			this._RevText = false;
			this._WriteVertically = false;
			// Lang 0 selects the Japanese font name and sample text; any other value selects the
			// English ones.
			if(PelriraC.Lang == 0) {
				this._FontName = "ＭＳ ゴシック";
				this._Text = "装飾文字";
			} else {
				this._FontName = "Tahoma";
				this._Text = "Decoration String";
			}
			this._FontBold = true;
			this._Color = Color.Blue;
			this._OutLineColor = Color.White;
			this._OutLineWidth = 1.0F;
			this._DelimiterProcess = true;
			this._DelimiterString = ",.";
			this._DelimiterPileRatef = 0;
			this._DelimiterPileRater = 40;
			this._PileRate = 40;
			this._PileOrderLeftFront = false;
			this._ProjectionX = false;
			this._ProjectionY = false;
			this._ShadowX = 5.7F;
			this._ShadowY = 5.7F;
			this._ShadowColor = Color.Silver;
			this._ShadowLineColor = Color.DeepSkyBlue;
			this._ShadowLineWidth = 1.0F;
			this._ShadowStretch = false;
			this._CharAngle = 0;
		}
		/// <summary>
		/// These properties are what the property grid edits; PropertyDisplayName gives the label
		/// used when Lang is not 0, and LocalizedCategory groups them under a category that
		/// LocalizedCategoryAttribute translates through its table.
		/// </summary>
		[PropertyDisplayName("Text")]
		[LocalizedCategory("4.文字")]
		public string	文字列			{ get { return this._Text; } set { this._Text = value; } }
		/// <summary>
		/// Boolean fields are exposed as PelriraBool2 through the PelriraC conversion pair, so the
		/// grid edits that type while the field stays a bool.
		/// </summary>
		[PropertyDisplayName("RevText")]
		[LocalizedCategory("4.文字")]
		public PelriraBool2 文字列逆転		{ get { return PelriraC.ToPelriraBool2(this._RevText); } set { this._RevText = PelriraC.PelriraBoolTo2(value); } }
		[PropertyDisplayName("WriteVertically")]
		[LocalizedCategory("4.文字")]
		public PelriraBool2 文字列縦書き	{ get { return PelriraC.ToPelriraBool2(this._WriteVertically); } set { this._WriteVertically = PelriraC.PelriraBoolTo2(value); } }
		[PropertyDisplayName("FontName")]
		[LocalizedCategory("4.文字")]
		[TypeConverter(typeof(FontNameConverter))]
		public string 文字フォント名	{ get { return this._FontName; } set { this._FontName = value; } }
		[PropertyDisplayName("FontBold")]
		[LocalizedCategory("4.文字")]
		public PelriraBool2 文字太字		{ get { return PelriraC.ToPelriraBool2(this._FontBold); } set { this._FontBold = PelriraC.PelriraBoolTo2(value); } }
		[PropertyDisplayName("FontColor")]
		[LocalizedCategory("4.文字")]
		[DefaultValue(typeof(Color), "Black")]
		public Color 文字色				{ get { return this._Color; } set { this._Color = value; } }
		[PropertyDisplayName("CharAngle")]
		[LocalizedCategory("4.文字")]
		public int 文字回転角度			{ get { return this._CharAngle; } set { this._CharAngle = value; } }

		[PropertyDisplayName("OutLineColor")]
		[LocalizedCategory("6.文字アウトライン")]
		public Color アウトライン色		{ get { return this._OutLineColor; } set { this._OutLineColor = value; } }
		/// <summary>
		/// The setter stores value times pix, and the getter divides by pix and passes the result
		/// with 0.1 to NearVal; with pix 2, entering 1.5 stores 3.0 and reading calls NearVal(1.5,
		/// 0.1).
		/// </summary>
		[PropertyDisplayName("OutLineWidth")]
		[LocalizedCategory("6.文字アウトライン")]
		public float アウトライン幅		{ get { return PelriraC.NearVal(this._OutLineWidth / pix, 0.1F); } set { this._OutLineWidth = value * pix; } }

		/// <summary>
		/// Pile rates are plain ints with no range check; 0 is left out of the XML and reads back
		/// as 0.
		/// </summary>
		[PropertyDisplayName("PileRate")]
		[LocalizedCategory("7.文字重ね")]
		public int 重ね率				{ get { return this._PileRate; } set { this._PileRate = value; } }
		[PropertyDisplayName("PileOrderLeftFront")]
		[LocalizedCategory("7.文字重ね")]
		public PelriraBool2 重ね左前		{ get { return PelriraC.ToPelriraBool2(this._PileOrderLeftFront); } set { this._PileOrderLeftFront = PelriraC.PelriraBoolTo2(value); } }

		[PropertyDisplayName("DelimiterProcess")]
		[LocalizedCategory("8.桁区切り重ね")]
		public PelriraBool2 桁区切り重ね処理 { get { return PelriraC.ToPelriraBool2(this._DelimiterProcess); } set { this._DelimiterProcess = PelriraC.PelriraBoolTo2(value); } }
		[PropertyDisplayName("DelimiterString")]
		[LocalizedCategory("8.桁区切り重ね")]
		public string 桁区切り対象文字	{ get { return this._DelimiterString; } set { this._DelimiterString = value; } }
		[PropertyDisplayName("DelimiterPileRatef")]
		[LocalizedCategory("8.桁区切り重ね")]
		public int 桁区切り重ね率＿前	{ get { return this._DelimiterPileRatef; } set { this._DelimiterPileRatef = value; } }
		[PropertyDisplayName("DelimiterPileRater")]
		[LocalizedCategory("8.桁区切り重ね")]
		public int 桁区切り重ね率＿後	{ get { return this._DelimiterPileRater; } set { this._DelimiterPileRater = value; } }

		[PropertyDisplayName("ProjectionX")]
		[LocalizedCategory("9.反転")]
		public PelriraBool2 上下反転		{ get { return PelriraC.ToPelriraBool2(this._ProjectionX); } set { this._ProjectionX = PelriraC.PelriraBoolTo2(value); } }
		[PropertyDisplayName("ProjectionY")]
		[LocalizedCategory("9.反転")]
		public PelriraBool2 左右反転		{ get { return PelriraC.ToPelriraBool2(this._ProjectionY); } set { this._ProjectionY = PelriraC.PelriraBoolTo2(value); } }

		/// <summary>
		/// Shear values are stored as entered, with no pix scaling, unlike the shadow offsets.
		/// </summary>
		[PropertyDisplayName("ShearX")]
		[LocalizedCategory("A.斜体")]
		public float 斜体＿横			{ get { return this._ShearX; } set { this._ShearX = value; } }
		[PropertyDisplayName("ShearY")]
		[LocalizedCategory("A.斜体")]
		public float 斜体＿縦			{ get { return this._ShearY; } set { this._ShearY = value; } }
		[PropertyDisplayName("ShearStretch")]
		[LocalizedCategory("A.斜体")]
		public PelriraBool2 斜体による伸縮	{ get { return PelriraC.ToPelriraBool2(this._ShearStretch); } set { this._ShearStretch = PelriraC.PelriraBoolTo2(value); } }

		/// <summary>
		/// Uses the same pix scaling as the outline width; a non-zero stored offset on either axis
		/// also makes ConvertToXml write the shadow colours, line width and stretch.
		/// </summary>
		[PropertyDisplayName("ShadowX")]
		[LocalizedCategory("B.影")]
		public float 影Ｘ位置			{ get { return PelriraC.NearVal(this._ShadowX / pix, 0.1F); } set { this._ShadowX = value * pix; } }
		[PropertyDisplayName("ShadowY")]
		[LocalizedCategory("B.影")]
		public float 影Ｙ位置			{ get { return PelriraC.NearVal(this._ShadowY / pix, 0.1F); } set { this._ShadowY = value * pix; } }
		[PropertyDisplayName("ShadowColor")]
		[LocalizedCategory("B.影")]
		public Color 影文字色			{ get { return this._ShadowColor; } set { this._ShadowColor = value; } }
		[PropertyDisplayName("ShadowLineColor")]
		[LocalizedCategory("B.影")]
		public Color 影枠線色			{ get { return this._ShadowLineColor; } set { this._ShadowLineColor = value; } }
		[PropertyDisplayName("ShadowLineWidth")]
		[LocalizedCategory("B.影")]
		public float 影枠線幅			{ get { return PelriraC.NearVal(this._ShadowLineWidth / pix, 0.1F); } set { this._ShadowLineWidth = value * pix; } }
		[PropertyDisplayName("ShadowStretch")]
		[LocalizedCategory("B.影")]
		public PelriraBool2 影付による伸縮	{ get { return PelriraC.ToPelriraBool2(this._ShadowStretch); } set { this._ShadowStretch = PelriraC.PelriraBoolTo2(value); } }
	}

	/// <summary>
	/// Adds cloning and XML input and output to ArtTextBase and implements IObject.
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(PropertyDisplayConverter))]
	class ArtText : ArtTextBase, IObject {
		public ArtText(Graphics g) : base(g) { }
		/// <summary>
		/// MemberwiseClone makes a shallow copy; the fields declared in ArtTextBase are values or
		/// strings, so none of them are shared mutable objects between the copy and the source.
		/// </summary>
		internal ArtText Clone() { return (ArtText)this.MemberwiseClone(); }
		public static ArtText FromXml(XmlTextReader reader) {
			// The Graphics comes from PelriraC.g, as this method takes none.
			ArtText d = new ArtText(PelriraC.g);
			// Widths and shadow offsets are assigned through the display properties so that the
			// property units written to the XML are multiplied back by pix; setting the fields
			// directly would skip that scaling.
			d.アウトライン幅 = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.OutLineWidth.Name));
			// OutLineColor is written only together with a positive width, so White is the
			// fallback when both are absent.
			d._OutLineColor = PelriraC.ToColor(reader.GetAttribute(PmXmlAttr.OutLineColor.Name), Color.White);
			d.影Ｘ位置 = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.ShadowX.Name));
			d.影Ｙ位置 = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.ShadowY.Name));
			d.影枠線幅 = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.ShadowLineWidth.Name));
			d.Name = reader.GetAttribute(PmXmlAttr.ObjectName.Name);
			d.Ｘ = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.X.Name));
			d.Ｙ = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.Y.Name));
			d.幅 = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.Width.Name));
			d.高さ = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.Height.Name));
			d.Angle = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.Angle.Name));
			// Transparent is the fallback for a missing BackColor, and IsBackPaint is turned on
			// only for another colour; ConvertToXml writes BackColor only when IsBackPaint is set,
			// so the flag follows from whether the colour is present.
			d.BackColor = PelriraC.ToColor(reader.GetAttribute(PmXmlAttr.BackColor.Name), Color.Transparent);
			if (d.BackColor != Color.Transparent) {
				d.IsBackPaint = true;
			}
			d._RevText = Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.RevText.Name));
			d._WriteVertically = Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.WriteVertically.Name));
			d._FontName = reader.GetAttribute(PmXmlAttr.FontName.Name);
			d._FontBold = Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.FontBold.Name));
			// Color is always written by ConvertToXml, so the Black fallback applies only to
			// elements written without it.
			d._Color = PelriraC.ToColor(reader.GetAttribute(PmXmlAttr.Color.Name), Color.Black);
			d._CharAngle = Convert.ToInt32(reader.GetAttribute(PmXmlAttr.CharAngle.Name));
			d._PileRate = Convert.ToInt32(reader.GetAttribute(PmXmlAttr.PileRate.Name));
			d._PileOrderLeftFront = Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.PileOrderLeftFront.Name));
			d._DelimiterProcess = Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.DelimiterProcess.Name));
			d._DelimiterString = reader.GetAttribute(PmXmlAttr.DelimiterString.Name);
			d._DelimiterPileRatef = Convert.ToInt32(reader.GetAttribute(PmXmlAttr.DelimiterPileRatef.Name));
			d._DelimiterPileRater = Convert.ToInt32(reader.GetAttribute(PmXmlAttr.DelimiterPileRater.Name));
			d._ProjectionX = Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.ProjectionX.Name));
			d._ProjectionY = Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.ProjectionY.Name));
			d._ShearX = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.ShearX.Name));
			d._ShearY = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.ShearY.Name));
			d._ShearStretch = Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.ShearStretch.Name));
			// The shadow colours are saved only when either offset is non-zero, so these fallbacks
			// (Gray and DeepSkyBlue) apply otherwise. Gray differs from the Silver default set in
			// the constructor.
			d._ShadowColor = PelriraC.ToColor(reader.GetAttribute(PmXmlAttr.ShadowColor.Name), Color.Gray);
			d._ShadowLineColor = PelriraC.ToColor(reader.GetAttribute(PmXmlAttr.ShadowLineColor.Name), Color.DeepSkyBlue);
			d._ShadowStretch = Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.ShadowStretch.Name));
			d._Text = reader.GetAttribute(PmXmlAttr.Text.Name);
			// IntervalX, IntervalY, Repeat and RepeatX are assigned only when present and
			// non-empty; otherwise the new object keeps whatever value it already holds.
			string s = reader.GetAttribute(PmXmlAttr.IntervalX.Name);
			if (s != null && !s.Equals("")) d.列間 = (float)Convert.ToDouble(s);
			s = reader.GetAttribute(PmXmlAttr.IntervalY.Name);
			if (s != null && !s.Equals("")) d.行間 = (float)Convert.ToDouble(s);
			// RepeatXYBoth is read unconditionally; a missing attribute means false.
			d.RepeatXYBoth = Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.RepeatXYBoth.Name));
			s = reader.GetAttribute(PmXmlAttr.Repeat.Name);
			if (s != null && !s.Equals("")) d.repeat_ = Convert.ToInt32(s);
			s = reader.GetAttribute(PmXmlAttr.RepeatX.Name);
			if (s != null && !s.Equals("")) d.repeatX_ = Convert.ToInt32(s);
			return d;
		}
		/// <summary>
		/// Writes one ArtText element through the Designer writer. ObjectName, position, size,
		/// FontName, Color and Text are written every time; most other attributes are written only
		/// when they are non-zero, non-empty or true.
		/// </summary>
		public string ConvertToXml(Designer output) {
			output.WriteStartElement(PmXmlNode.ArtText);
			output.WriteTextAttribute(PmXmlAttr.ObjectName, this.Name);
			output.WriteAttribute(PmXmlAttr.X, this.Ｘ);
			output.WriteAttribute(PmXmlAttr.Y, this.Ｙ);
			output.WriteAttribute(PmXmlAttr.Width, this.幅);
			output.WriteAttribute(PmXmlAttr.Height, this.高さ);
			if (this.Angle != 0) output.WriteAttribute(PmXmlAttr.Angle, this.Angle);
			if (this.IsBackPaint == true) output.WriteAttribute(PmXmlAttr.BackColor, this.BackColor.Name);
			if (this._RevText == true) output.WriteAttribute(PmXmlAttr.RevText, this._RevText);
			if (this._WriteVertically == true) output.WriteAttribute(PmXmlAttr.WriteVertically, this._WriteVertically);
			// Colours are written by Color.Name, and FontName is written even when unchanged from
			// the default.
			output.WriteAttribute(PmXmlAttr.FontName, this._FontName);
			if (this._FontBold == true) output.WriteAttribute(PmXmlAttr.FontBold, this._FontBold);
			output.WriteAttribute(PmXmlAttr.Color, this._Color.Name);
			if (this._CharAngle != 0) output.WriteAttribute(PmXmlAttr.CharAngle, this._CharAngle);
			if (this._PileRate != 0) output.WriteAttribute(PmXmlAttr.PileRate, this._PileRate);
			if (this._PileOrderLeftFront == true) output.WriteAttribute(PmXmlAttr.PileOrderLeftFront, this._PileOrderLeftFront);
			if (this._DelimiterProcess == true) output.WriteAttribute(PmXmlAttr.DelimiterProcess, this._DelimiterProcess);
			// An empty delimiter string is not written.
			if (this._DelimiterString != "") output.WriteTextAttribute(PmXmlAttr.DelimiterString, this._DelimiterString);
			if (this._DelimiterPileRatef > 0) output.WriteAttribute(PmXmlAttr.DelimiterPileRatef, this._DelimiterPileRatef);
			if (this._DelimiterPileRater > 0) output.WriteAttribute(PmXmlAttr.DelimiterPileRater, this._DelimiterPileRater);
			if (this._ProjectionX == true) output.WriteAttribute(PmXmlAttr.ProjectionX, this._ProjectionX);
			if (this._ProjectionY == true) output.WriteAttribute(PmXmlAttr.ProjectionY, this._ProjectionY);
			if (this._ShearX != 0) output.WriteAttribute(PmXmlAttr.ShearX, this._ShearX);
			if (this._ShearY != 0) output.WriteAttribute(PmXmlAttr.ShearY, this._ShearY);
			if (this._ShearStretch == true) output.WriteAttribute(PmXmlAttr.ShearStretch, this._ShearStretch);
			output.WriteTextAttribute(PmXmlAttr.Text, this._Text);
			// The width is written in property units through アウトライン幅, not as the pix-scaled field;
			// the outline colour is kept only alongside a positive width.
			if (this._OutLineWidth > 0) {
				output.WriteAttribute(PmXmlAttr.OutLineWidth, this.アウトライン幅);
				output.WriteAttribute(PmXmlAttr.OutLineColor, this._OutLineColor.Name);
			}
			// The tests check the stored fields, but the values written are the pix-divided
			// properties.
			if (this._ShadowX != 0) output.WriteAttribute(PmXmlAttr.ShadowX, this.影Ｘ位置);
			if (this._ShadowY != 0) output.WriteAttribute(PmXmlAttr.ShadowY, this.影Ｙ位置);
			// A shadow with at least one non-zero offset keeps its position, colours, line
			// width and stretch.
			if (this._ShadowX != 0 || this._ShadowY != 0) {
				output.WriteAttribute(PmXmlAttr.ShadowColor, this._ShadowColor.Name);
				output.WriteAttribute(PmXmlAttr.ShadowLineColor, this._ShadowLineColor.Name);
				output.WriteAttribute(PmXmlAttr.ShadowLineWidth, this.影枠線幅);
				if (this._ShadowStretch == true) output.WriteAttribute(PmXmlAttr.ShadowStretch, this._ShadowStretch);
			}
			// The tests read IntervalX and IntervalY, but the values written are 列間 and 行間, which
			// FromXml assigns back to 列間 and 行間.
			if (this.IntervalX != 0f) output.WriteAttribute(PmXmlAttr.IntervalX, this.列間);
			if (this.IntervalY != 0f) output.WriteAttribute(PmXmlAttr.IntervalY, this.行間);
			if (this.RepeatXYBoth == true) output.WriteAttribute(PmXmlAttr.RepeatXYBoth, this.RepeatXYBoth);
			if (this.repeat_ != 0) output.WriteAttribute(PmXmlAttr.Repeat, this.repeat_);
			if (this.repeatX_ != 0) output.WriteAttribute(PmXmlAttr.RepeatX, this.repeatX_);

			output.WriteEndElement();
			// The result is always null; the caller gets the XML only through output.
			return null;
		}
	}
}
