/*
 * Defines the designer's circle shape and moves it to and from the report XML. FromXml reads
 * position, size, angle, line attribute, paint and repeat settings from the reader's current
 * element. It resolves the line attribute name through the pen table and a hatch name through the
 * hatch table. ConvertToXml writes the same values back through the Designer and leaves out
 * optional ones at their defaults, so FromXml restores them on reload.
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
	/// 円
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(PropertyDisplayConverter))]
	internal class Circle : ZukeiBase,IObject
	{
		public Circle(Graphics g):base(g)
		{
		}
		/// <summary>
		/// MemberwiseClone copies field by field, so reference-typed fields are shared between the
		/// copy and the source.
		/// </summary>
		internal Circle Clone()
		{
			return (Circle)this.MemberwiseClone();
		}
/*
       <REC Name="TestSquare1" X="400" Y="10" Width="20" Height="170" Angle="15"
             LineAttr="Line5" PaintColor="Blue" />
        <ELPS X="346" Y="9" Width="15" Height="21" Angle="29.99" LineAttr="Line3" 
				PaintColor="Blue"  />
*/
		/// <summary>
		/// コンストラクタ(復元用)
		/// </summary>
		/// <param name="reader">要素文字列</param>
		/// <param name="hashPen"></param>
		/// <param name="hashHatch"></param>
		/// <returns></returns>
		public static Circle FromXml(XmlTextReader reader, Hashtable hashPen, Hashtable hashHatch)
		{
			Circle obj = new Circle(PelriraC.g);

			/*名前*/obj.Name = reader.GetAttribute(PmXmlAttr.ObjectName.Name);

			/*Ｘ*/ obj.Ｘ = (float) Convert.ToDouble(reader.GetAttribute(PmXmlAttr.X.Name));
			/*Ｙ*/ obj.Ｙ = (float) Convert.ToDouble(reader.GetAttribute(PmXmlAttr.Y.Name));
			/*幅*/ obj.幅 = (float) Convert.ToDouble(reader.GetAttribute(PmXmlAttr.Width.Name));
			/*高さ*/ obj.高さ = (float) Convert.ToDouble(reader.GetAttribute(PmXmlAttr.Height.Name));

			/*角度*/ obj.Angle = (float) Convert.ToDouble(reader.GetAttribute(PmXmlAttr.Angle.Name));
			/*線属性*/ obj.LineAttrName = reader.GetAttribute(PmXmlAttr.LineAttr.Name);

			// The name must be a key of hashPen. The stored Pen's color, width and dash style are
			// copied into the shape, and only the name is kept for writing back.
			if (obj.LineAttrName != null && obj.LineAttrName != "")
			{
				Pen p = (Pen)hashPen[obj.LineAttrName];
				obj.LineColor = p.Color;
				obj.線幅 = p.Width;
				obj.Ds = p.DashStyle;
				// DashPitch is cleared first so it stays empty if reading the pen's dash pattern
				// throws.
				obj.DashPitch = "";
				try
				{
					obj.DashPitch = PelriraC.float_arr2csv_str(p.DashPattern);
				}
				catch {}
			}

			string col_attr = reader.GetAttribute(PmXmlAttr.PaintColor.Name);		//塗り色
			obj.HatchAttrName = reader.GetAttribute(PmXmlAttr.HatchAttr.Name);	//ハッチ属性
			// A paint color wins over a hatch name: if both attributes are present the shape is
			// filled, though HatchAttrName still holds the name. With neither, the shape is
			// transparent.
			if (col_attr != null && col_attr != "")
			{
				obj.PaintType = PelriraPaint.塗り潰し;
				obj.PaintColor = PelriraC.ToColor(col_attr,Color.Transparent);
			}
			else if (obj.HatchAttrName != null && obj.HatchAttrName != "")
			{
				obj.PaintType = PelriraPaint.網掛け;
				// The hatch name must be a key of hashHatch whose value is an int.
				obj.HatchDensity = (int)hashHatch[obj.HatchAttrName];
			}
			else
				obj.PaintType = PelriraPaint.透明;

			// Intervals and repeat counts are optional; a missing or empty attribute leaves the
			// field unchanged.
			string sIntvX = reader.GetAttribute(PmXmlAttr.IntervalX.Name);		//列間
			if (sIntvX != null && !sIntvX.Equals(""))
				obj.列間 = (float)Convert.ToDouble(sIntvX);

			string sIntvY = reader.GetAttribute(PmXmlAttr.IntervalY.Name);		//行間
			if (sIntvY != null && !sIntvY.Equals(""))
				obj.行間 = (float)Convert.ToDouble(sIntvY);
			// Convert.ToBoolean returns false for null, so a missing attribute reads as false.
			obj.RepeatXYBoth = Convert.ToBoolean(reader.GetAttribute(PmXmlAttr.RepeatXYBoth.Name));
		
			string sRpt = reader.GetAttribute(PmXmlAttr.Repeat.Name);			//Ｙ方向のレピート
			if (sRpt != null && !sRpt.Equals(""))
				obj.repeat_  = Convert.ToInt32(sRpt);
		
			string sRptX = reader.GetAttribute(PmXmlAttr.RepeatX.Name);			//Ｘ方向のレピート
			if (sRptX != null && !sRptX.Equals(""))
				obj.repeatX_  = Convert.ToInt32(sRptX);
			return(obj);
		}
		/// <summary>
		/// XML出力用文字列をファイルに出力
		/// </summary>
		/// <returns>ファイル出力の場合はnull、ファイル出力以外はxml文字列</returns>
		public string ConvertToXml(Designer output)
		{
			output.WriteStartElement(PmXmlNode.Circle);
			output.WriteTextAttribute(PmXmlAttr.ObjectName, this.Name);
			output.WriteAttribute(PmXmlAttr.X, this.Ｘ);
			output.WriteAttribute(PmXmlAttr.Y, this.Ｙ);
			output.WriteAttribute(PmXmlAttr.Width, this.幅);
			output.WriteAttribute(PmXmlAttr.Height, this.高さ);
			// Angle is written only when nonzero; FromXml reads a missing Angle as 0, so the round
			// trip keeps it.
			if (this.Angle != 0)
				output.WriteAttribute(PmXmlAttr.Angle, this.Angle);
			output.WriteAttribute(PmXmlAttr.LineAttr, this.LineAttrName);

			// The color is written by name, e.g. PaintColor="Blue". Transparent paint writes
			// neither PaintColor nor HatchAttr, and FromXml reads that back as transparent.
			if (this.PaintType == PelriraPaint.塗り潰し)
				output.WriteAttribute(PmXmlAttr.PaintColor, this.PaintColor.Name);
			else if (this.PaintType == PelriraPaint.網掛け)
				output.WriteAttribute(PmXmlAttr.HatchAttr, this.HatchAttrName);

			// Optional settings are written only when set, matching FromXml, which leaves them
			// unchanged when absent.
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

			output.WriteEndElement(null);

			// On this path the element goes straight to output and null is returned.
			return(null);
		}
	}
}
