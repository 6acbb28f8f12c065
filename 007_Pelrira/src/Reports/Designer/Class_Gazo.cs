/*
 * Defines image shapes for the report designer. GazoBase holds the image settings (size mode,
 * position, flip, the image itself and an optional background fill) behind property-grid
 * properties, and starts with a line width of 0.3. Gazo reads and writes them as one XML element.
 * Attributes carry geometry, the line attribute and image options as short codes, and the
 * element's text carries the image. FromXml falls back to 等比, 左上 and 反転しない for absent or unknown
 * codes, and ConvertToXml leaves out exactly those defaults.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Xml;
using System.Drawing.Imaging;

namespace Pelrira.Reports.Designer
{
	/// <summary>
	/// 画像(基底クラス)
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(PropertyDisplayConverter))]
	internal class GazoBase : RectBase
	{
#region イメージのプロパティ
		/// <summary>
		/// 画像サイズ
		/// </summary>
		internal PelriraImageSizeMode ImageSizeMode;

		/// <summary>
		/// 画像位置
		/// </summary>
		internal PelriraImagePos ImagePos;

		/// <summary>
		/// 画像反転の種類
		/// </summary>
		internal PelriraImageRev ImageRev;

		/// <summary>
		/// イメージデータ
		/// </summary>
		internal Image ImageData;
		/// <summary>
		/// 背景の塗り潰し
		/// </summary>
		internal bool IsBackPaint;

		/// <summary>
		/// 背景色
		/// </summary>
		internal Color BackColor;
#endregion
		public GazoBase(Graphics g):base(g)
		{
			// Default line width for a new image; FromXml replaces it when a line attribute
			// resolves to a pen.
			this.線幅 = 0.3F;
		}
///////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// 画像サイズ
		/// </summary>
		[LocalizedCategory("6.画像")]
		[DefaultValue(PelriraImageSizeMode.等比)]
		[PropertyDisplayName("ImageSizeMode")]
		public PelriraImageSizeMode 画像サイズ
		{
			get{ return ImageSizeMode; }
			set	{ ImageSizeMode = value; }
		}
		/// <summary>
		/// 画像位置
		/// </summary>
		[LocalizedCategory("6.画像")]
		[DefaultValue(PelriraImagePos.左上)]
		[PropertyDisplayName("ImagePosition")]
		public PelriraImagePos 画像位置
		{
			get
			{ return ImagePos; }
			set
			{ ImagePos = value; }
		}

		/// <summary>
		/// 画像ファイル
		/// </summary>
		[LocalizedCategory("6.画像")]
		[DefaultValue(null)]
		[PropertyDisplayName("ImageData")]
		public Image 画像ファイル
		{
			get
			{ return ImageData; }
			set
			{ ImageData = value; }
		}
		
		/// <summary>
		/// 画像反転
		/// </summary>
		[LocalizedCategory("6.画像")]
		[DefaultValue(PelriraImageRev.反転しない)]
		[PropertyDisplayName("ImageReverse")]
		public PelriraImageRev 画像反転
		{
			get{ return ImageRev; }
			set	{ ImageRev = value; }
		}

///////////////////////////////////////////////////////////////////////////
		/// <summary>
		/// 背景の塗り潰し
		/// </summary>
		[LocalizedCategory("5.背景")]
		[DefaultValue(PelriraBool2.しない)]
		[PropertyDisplayName("PaintBackground")]
		public PelriraBool2 背景の塗り潰し
		{
			// The grid shows the flag as PelriraBool2 while IsBackPaint stores a bool; the
			// PelriraC helpers convert in both directions.
			get{ return PelriraC.ToPelriraBool2(IsBackPaint); }
			set{ IsBackPaint = PelriraC.PelriraBoolTo2(value); }
		}

		/// <summary>
		/// 背景色
		/// </summary>
		[LocalizedCategory("5.背景")]
		[DefaultValue(typeof(Color),"White")]			//白に設定しているが表示上の話なので.
		[PropertyDisplayName("BackColor")]
		public Color 背景色
		{
			get{ return BackColor; }
			set{ BackColor = value; }
		}
	}
	/// <summary>
	/// 画像
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(PropertyDisplayConverter))]
	internal class Gazo : GazoBase,IObject
	{
		public Gazo(Graphics g):base(g)
		{
		}

		/// <summary>
		/// Shallow copy: ImageData is a reference, so the copy and the source share one Image
		/// object.
		/// </summary>
		internal Gazo Clone()
		{
			return (Gazo)this.MemberwiseClone();
		}
		/// <summary>
		/// コンストラクタ(復元用)
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="hashPen"></param>
		/// <returns></returns>
		public static Gazo FromXml(XmlTextReader reader, Hashtable hashPen)
		{
			Gazo obj = new Gazo(PelriraC.g);

			obj.Name = reader.GetAttribute(PmXmlAttr.ObjectName.Name);

            /*始点Ｘ*/ obj.Ｘ = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.X.Name));
			/*始点Ｙ*/ obj.Ｙ = (float) Convert.ToDouble(reader.GetAttribute(PmXmlAttr.Y.Name));
			/*幅*/ obj.幅 = (float) Convert.ToDouble(reader.GetAttribute(PmXmlAttr.Width.Name));
			/*高さ*/ obj.高さ = (float) Convert.ToDouble(reader.GetAttribute(PmXmlAttr.Height.Name));
			/*角度*/ obj.Angle = (float) Convert.ToDouble(reader.GetAttribute(PmXmlAttr.Angle.Name));

			/*線属性*/ obj.LineAttrName = reader.GetAttribute(PmXmlAttr.LineAttr.Name);
			/*背景色*/ obj.BackColor = PelriraC.ToColor(reader.GetAttribute(PmXmlAttr.BackColor.Name), Color.Transparent);
			// The line attribute name must be a key of hashPen. The pen's color, width and dash
			// style are copied, and DashPitch stays empty if reading the dash pattern throws.
			if (obj.LineAttrName != null && obj.LineAttrName != "")
			{
				Pen p = (Pen)hashPen[obj.LineAttrName];
				obj.LineColor = p.Color;
				obj.線幅 = p.Width;
				obj.Ds = p.DashStyle;
				obj.DashPitch = "";
				try
				{
					obj.DashPitch = PelriraC.float_arr2csv_str(p.DashPattern);
				}
				catch {}
			}

			/*
			<IMG Name="Title1_Image" 
				ImageSizeType="Stretch","Clip","Zoom"
				Align="LT","RT","LB","RB","Center",
				Reverse="LR","TB","TBLR","NoRev" />
			 */
			obj.ImageSizeMode = PelriraImageSizeMode.等比;
			string sTmp;
			sTmp = reader.GetAttribute(PmXmlAttr.ImageSizeType.Name);
			// Only "Stretch" and "Clip" change the size mode. "Zoom", any other value or a missing
			// attribute keeps 等比, because a null switch value matches no case.
			switch (sTmp)
			{
				case "Stretch":
					obj.ImageSizeMode = PelriraImageSizeMode.枠に合わせる;
					break;
				case "Clip":
					obj.ImageSizeMode = PelriraImageSizeMode.画像のサイズ;
					break;
			}

			obj.ImagePos = PelriraImagePos.左上;
			sTmp = reader.GetAttribute(PmXmlAttr.Align.Name);
			// Both short and long codes are accepted, e.g. "RB" and "RightButtom" both give 右下.
			// Any other value, or none, keeps 左上.
			switch (sTmp)
			{
				case "LT":
				case "LeftTop":
					obj.ImagePos =PelriraImagePos.左上;
					break;
				case "RT":
				case "RightTop":
					obj.ImagePos =PelriraImagePos.右上;
					break;
				case "LB":
				case "LeftButtom":
					obj.ImagePos =PelriraImagePos.左下;
					break;
				case "RB":
				case "RightButtom":
					obj.ImagePos =PelriraImagePos.右下;
					break;
				case "Center":
					obj.ImagePos =PelriraImagePos.中央;
					break;
			}
			
			obj.ImageRev = PelriraImageRev.反転しない;
			sTmp = reader.GetAttribute(PmXmlAttr.Reverse.Name);
			// Flip codes work the same way: "NoRev", an unknown value or a missing attribute keeps
			// 反転しない.
			switch (sTmp)
			{
				case "LR":
				case "LeftRight":
					obj.ImageRev =PelriraImageRev.左右反転;
					break;
				case "TB":
				case "TopButtom":
					obj.ImageRev =PelriraImageRev.上下反転;
					break;
				case "TBLR":
				case "TopButtomLeftRight":
					obj.ImageRev =PelriraImageRev.上下左右反転;
					break;
			}

			// Background painting is on exactly when a BackColor other than the Transparent
			// fallback was read, e.g. BackColor="White" turns it on. ConvertToXml writes BackColor
			// only while this flag is set.
			if (obj.BackColor != Color.Transparent)
				obj.IsBackPaint = true;

			// Intervals and repeat counts are optional and stay unchanged when missing or empty.
			string sIntvX;
			sIntvX = reader.GetAttribute(PmXmlAttr.IntervalX.Name);		//列間
			if (sIntvX != null && !sIntvX.Equals(""))
				obj.列間 = (float)Convert.ToDouble(sIntvX);

			string sIntvY;
			sIntvY = reader.GetAttribute(PmXmlAttr.IntervalY.Name);		//行間
			if (sIntvY != null && !sIntvY.Equals(""))
				obj.行間 = (float)Convert.ToDouble(sIntvY);
			// Convert.ToBoolean gives false for a missing attribute.
			obj.RepeatXYBoth = Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.RepeatXYBoth.Name));
		
			string sRpt = reader.GetAttribute(PmXmlAttr.Repeat.Name);			//Ｙ方向のレピート
			if (sRpt != null && !sRpt.Equals(""))
				obj.repeat_  = Convert.ToInt32(sRpt);
		
			string sRptX = reader.GetAttribute(PmXmlAttr.RepeatX.Name);			//Ｘ方向のレピート
			if (sRptX != null && !sRptX.Equals(""))
				obj.repeatX_  = Convert.ToInt32(sRptX);

			// ReadString moves the reader off the start tag onto the element's text, so it has to
			// come after every GetAttribute call for this element.
			string s = reader.ReadString();
			if (s  != null & s != "")
			{
				// Line breaks are stripped so that text wrapped over several lines becomes one
				// string before it is tested as a file path.
				s = s.Replace("\r\n","");
				s = s.Replace("\n","");
				// An existing file path loads the image from disk. Otherwise the text goes to
				// PelriraC.b642img, and if that throws, ImageData stays null.
				if (System.IO.File.Exists(s))
					obj.ImageData = new Bitmap(s);
				else
				{
					try
					{
						obj.ImageData = PelriraC.b642img(s);
					}
					catch {}
				}
			}
			return(obj);
		}
		/// <summary>
		/// XML出力用文字列をファイルに出力
		/// </summary>
		/// <returns>ファイル出力の場合はnull、ファイル出力以外はxml文字列</returns>
		public string ConvertToXml(Designer output)
		{
			output.WriteStartElement(PmXmlNode.Image);
			output.WriteTextAttribute(PmXmlAttr.ObjectName, this.Name);

			output.WriteAttribute(PmXmlAttr.X, this.Ｘ);
			output.WriteAttribute(PmXmlAttr.Y, this.Ｙ);
			output.WriteAttribute(PmXmlAttr.Width, this.幅);
			output.WriteAttribute(PmXmlAttr.Height, this.高さ);
			if (this.Angle != 0)
				output.WriteAttribute(PmXmlAttr.Angle, this.Angle);
			output.WriteAttribute(PmXmlAttr.LineAttr, this.LineAttrName);

			string sTmp;
			// Enum values map to the short codes that FromXml accepts; the long forms are never
			// written.
			if (ImageSizeMode == PelriraImageSizeMode.画像のサイズ)
				sTmp = "Clip";
			else if (ImageSizeMode == PelriraImageSizeMode.枠に合わせる)
				sTmp = "Stretch";
			else
				sTmp = "Zoom";

			// Zoom is omitted because FromXml keeps 等比 when ImageSizeType is absent. Align LT and
			// Reverse NoRev below are left out for the same reason.
			if (sTmp != "Zoom")
				output.WriteAttribute(PmXmlAttr.ImageSizeType, sTmp);

			if (ImagePos == PelriraImagePos.左上)
				sTmp = "LT";
			else if (ImagePos == PelriraImagePos.右上)
				sTmp = "RT";
			else if (ImagePos == PelriraImagePos.左下)
				sTmp = "LB";
			else if (ImagePos == PelriraImagePos.右下)
				sTmp = "RB";
			else
				sTmp = "Center";
			if (sTmp != "LT")
				output.WriteAttribute(PmXmlAttr.Align, sTmp);

			if (ImageRev == PelriraImageRev.左右反転)
				sTmp = "LR";
			else if (ImageRev == PelriraImageRev.上下反転)
				sTmp = "TB";
			else if (ImageRev == PelriraImageRev.上下左右反転)
				sTmp = "TBLR";
			else
				sTmp = "NoRev";
			if (sTmp != "NoRev")
				output.WriteAttribute(PmXmlAttr.Reverse, sTmp);

			// BackColor is written by name only when painting is on, so a shape with painting off
			// reloads with the Transparent fallback and the flag off.
			if(IsBackPaint == true)
			{
				output.WriteAttribute(PmXmlAttr.BackColor, this.BackColor.Name);
			}
			if (this.IntervalX != 0)
				output.WriteAttribute(PmXmlAttr.IntervalX, this.列間);		//列間
			if (this.IntervalY != 0)
				output.WriteAttribute(PmXmlAttr.IntervalY, this.行間);		//行間
			if (this.RepeatXYBoth == true)
				output.WriteAttribute(PmXmlAttr.RepeatXYBoth, this.RepeatXYBoth);	//X,Y同時に繰り返し
			if (this.repeat_ != 0)
				output.WriteAttribute(PmXmlAttr.Repeat, this.repeat_);		//Ｙ方向のレピート設定
			if (this.repeatX_ != 0)
				output.WriteAttribute(PmXmlAttr.RepeatX, this.repeatX_);	//Ｘ方向のレピート設定

			PmXmlNode pmNode = null;
			// With image data, the start tag is closed by hand with ">\r\n" and the image follows
			// as element content in Bmp format, so the element is then ended with the Image node.
			// Without image data, WriteEndElement receives null.
			if (ImageData != null)
			{
				output.Write(">\r\n");
				output.WriteImageData(ImageData,ImageFormat.Bmp);
				pmNode = PmXmlNode.Image;
			}
			output.WriteEndElement(pmNode);
			return(null);
		}
	}
}
