/*
 * Defines a straight line shape whose start point is held in Ｘ/Ｙ and end point in 終点Ｘ/終点Ｙ, and
 * moves it to and from XML. FromXml reads the points, line attribute, thickness, intervals and
 * repeats, taking pen color, width and dash style from hashPen by name. ConvertToXml writes the
 * same attributes and leaves out thickness and repeat settings that are unset.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Xml;

namespace Pelrira.Reports.Designer
{
	/// <summary>
	/// 線
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(PropertyDisplayConverter))]
	internal class Line : LineBase,IObject
	{
		public Line(Graphics g):base(g)
		{
		}

		internal Line Clone()
		{
			// Shallow copy; reference-typed fields are shared with the source.
			return (Line)this.MemberwiseClone();
		}

		/// <summary>
		/// コンストラクタ(復元用)
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="hashPen">ペン属性</param>
		public static Line FromXml(XmlTextReader reader, Hashtable hashPen)
		{
			// Every shape is built on the shared PelriraC.g, not on a Graphics owned by the
			// caller.
			Line obj = new Line(PelriraC.g);

			obj.Name = reader.GetAttribute(PmXmlAttr.ObjectName.Name);

			/*終点Ｘ*/ obj.終点Ｘ = (float) Convert.ToDouble(reader.GetAttribute(PmXmlAttr.EndX.Name));
			/*終点Ｙ*/ obj.終点Ｙ = (float) Convert.ToDouble(reader.GetAttribute(PmXmlAttr.EndY.Name));
			/*始点Ｘ*/ obj.Ｘ	  = (float) Convert.ToDouble(reader.GetAttribute(PmXmlAttr.StartX.Name));
			/*始点Ｙ*/ obj.Ｙ	  = (float) Convert.ToDouble(reader.GetAttribute(PmXmlAttr.StartY.Name));
			/*線属性*/ obj.LineAttrName = reader.GetAttribute(PmXmlAttr.LineAttr.Name);
			// The name must be a key of hashPen. DashPitch is cleared first so it stays empty if
			// reading the dash pattern throws.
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

			/*線厚み*/ obj.厚み = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.Thick.Name));
			// One string is reused for each optional attribute, and a missing or empty value
			// leaves its field unchanged. The Thick attribute read just above gives 0 when
			// missing.
			string sVal;
			sVal = reader.GetAttribute(PmXmlAttr.IntervalX.Name);			//列間
			if (sVal != null && !sVal.Equals(""))
				obj.列間 = (float)Convert.ToDouble(sVal);
			
			sVal = reader.GetAttribute(PmXmlAttr.IntervalY.Name);			//行間
			if (sVal != null && !sVal.Equals(""))
				obj.行間 = (float)Convert.ToDouble(sVal);

			/*X,Y同時に繰り返し*/ obj.RepeatXYBoth = Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.RepeatXYBoth.Name));

			sVal = reader.GetAttribute(PmXmlAttr.Repeat.Name);			//Ｙ方向のレピート
			if (sVal != null && !sVal.Equals(""))
				obj.repeat_  = Convert.ToInt32(sVal);
			
			sVal = reader.GetAttribute(PmXmlAttr.RepeatX.Name);			//Ｘ方向のレピート
			if (sVal != null && !sVal.Equals(""))
				obj.repeatX_  = Convert.ToInt32(sVal);

			return(obj);
		}
		/// <summary>
		/// XML出力用文字列をファイルに出力
		/// </summary>
		/// <returns>ファイル出力の場合はnull、ファイル出力以外はxml文字列</returns>
		public string ConvertToXml(Designer output)
		{
			output.WriteStartElement(PmXmlNode.Line);
			output.WriteTextAttribute(PmXmlAttr.ObjectName, this.Name);

			output.WriteAttribute(PmXmlAttr.StartX, this.Ｘ);
			output.WriteAttribute(PmXmlAttr.StartY, this.Ｙ);
			output.WriteAttribute(PmXmlAttr.EndX, this.終点Ｘ);
			output.WriteAttribute(PmXmlAttr.EndY, this.終点Ｙ);
			// Thickness is written only when Thick is nonzero; an absent attribute reads back as
			// 0.
			if (this.Thick != 0)
				output.WriteAttribute(PmXmlAttr.Thick, this.厚み);
			output.WriteAttribute(PmXmlAttr.LineAttr, this.LineAttrName);
			if (this.IntervalX != 0)
				output.WriteAttribute(PmXmlAttr.IntervalX, this.列間);//列間
			if (this.IntervalY != 0)
				output.WriteAttribute(PmXmlAttr.IntervalY, this.行間);//行間
			// RepeatXYBoth is written only when true; FromXml reads its absence as false.
			if (this.RepeatXYBoth == true)
				output.WriteAttribute(PmXmlAttr.RepeatXYBoth, this.RepeatXYBoth);//X,Y同時に繰り返し
			if (this.repeat_ != 0)
				output.WriteAttribute(PmXmlAttr.Repeat, this.repeat_);//Ｙ方向のレピート設定
			if (this.repeatX_ != 0)
				output.WriteAttribute(PmXmlAttr.RepeatX, this.repeatX_);//Ｘ方向のレピート設定

			output.WriteEndElement(null);

			// On this path the element goes straight to output and null is returned.
			return(null);
		}
	}
}
