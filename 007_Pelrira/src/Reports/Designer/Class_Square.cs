/*
 * Defines the rectangle shape with optionally rounded corners. SquareBase adds a corner radius
 * held in scaled form and four flags that choose which corners are rounded, each exposed as a
 * property-grid property. Square reads these from an XML element together with geometry, line
 * attribute, paint and repeat settings, and writes them back. The radius is written even when
 * zero, while a corner appears in the XML only when it is square, marked "Angle".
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
	/// Base for rectangles: adds the corner radius and the per-corner rounding flags to ZukeiBase.
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(PropertyDisplayConverter))]
	internal class SquareBase : ZukeiBase
	{
		/// <summary>
		/// Radius in scaled units: 角丸みＲ multiplies by pix on set and divides by pix on get.
		/// </summary>
		internal float R;						//角丸み

		//内部:角丸みRの位置設定用
		internal bool[] RPos = new bool[]{true,true,true,true};	//左上,右上,右下,左下

		public SquareBase(Graphics g):base(g)
		{
		}
		/// <summary>
		/// 丸角Ｒ
		/// </summary>
		/// <remarks>
		/// [ 0.05]～
		/// </remarks>
		[LocalizedCategory("6.角丸み")]
		[DefaultValue(0F)]
		[PropertyDisplayName("R")]
		public float 角丸みＲ
		{
			// Reading divides R by pix and passes the result with 0.1F to PelriraC.NearVal. For
			// example, with pix = 4, setting 2.5 stores R = 10, and reading passes 10 / 4 = 2.5 to
			// NearVal.
			get{ return PelriraC.NearVal(R / pix,0.1F); }
			set{ 
				R = value * pix;
			}
		}
		/// <summary>
		/// 角丸みを表示
		/// </summary>
		[LocalizedCategory("6.角丸み")]
		[DefaultValue(PelriraBool.あり)]
		[PropertyDisplayName("R Position-TopLeft")]
		public PelriraBool 角丸左上
		{
			// Each corner property owns one fixed RPos slot, 0 to 3. FromXml and ConvertToXml use
			// the same index order for the TL, TR, BR and BL attributes.
			get{ return PelriraC.ToPelriraBool(this.RPos[0]); }
			set{ this.RPos[0] = PelriraC.PelriraBoolTo(value); }
		}

		/// <summary>
		/// 角丸みを表示
		/// </summary>
		[LocalizedCategory("6.角丸み")]
		[DefaultValue(PelriraBool.あり)]
		[PropertyDisplayName("R Position-TopRight")]
		public PelriraBool 角丸右上
		{
			get{ return PelriraC.ToPelriraBool(this.RPos[1]); }
			set{ this.RPos[1] = PelriraC.PelriraBoolTo(value); }
		}
		/// <summary>
		/// 角丸みを表示
		/// </summary>
		[LocalizedCategory("6.角丸み")]
		[DefaultValue(PelriraBool.あり)]
		[PropertyDisplayName("R Position-RightBottom")]
		public PelriraBool 角丸右下
		{
			get{ return PelriraC.ToPelriraBool(this.RPos[2]); }
			set{ this.RPos[2] = PelriraC.PelriraBoolTo(value); }
		}
		/// <summary>
		/// 角丸みを表示
		/// </summary>
		[LocalizedCategory("6.角丸み")]
		[DefaultValue(PelriraBool.あり)]
		[PropertyDisplayName("R Position-BottomLeft")]
		public PelriraBool 角丸左下
		{
			get{ return PelriraC.ToPelriraBool(this.RPos[3]); }
			set{ this.RPos[3] = PelriraC.PelriraBoolTo(value); }
		}
	}
	/// <summary>
	/// 四角
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(PropertyDisplayConverter))]
	internal class Square : SquareBase, IObject
	{
		public Square(Graphics g):base(g)
		{
		}
		internal Square Clone()
		{
			// The clone is shallow, except that RPos is copied, so each shape keeps its own
			// corner settings.
			Square obj = (Square)this.MemberwiseClone();
			obj.RPos = (bool[])this.RPos.Clone();
			return obj;
		}
/*
           <REC Name="TestSquare1" X="400" Y="10" Width="20" Height="170" Angle="15" 
				LineAttr="Line5" PaintColor="Blue" R="2" RT="Angle" 
				IntervalX="1" >
        
            <REC X="0" Y="0" Width="70" Height="17" Angle="45.00" LineAttr="Line2" 
				PaintColor="Blue" R="2" RT="Angle"
				 />
*/
		/// <summary>
		/// コンストラクタ(復元用)
		/// </summary>
		/// <param name="reader">要素文字列</param>
		/// <param name="hashPen"></param>
		/// <param name="hashHatch"></param>
		/// <returns></returns>
		public static Square FromXml(XmlTextReader reader, Hashtable hashPen, Hashtable hashHatch)
		{
			Square obj = new Square(PelriraC.g);

			obj.Name = reader.GetAttribute(PmXmlAttr.ObjectName.Name);

			/*Ｘ*/ obj.Ｘ = (float) Convert.ToDouble(reader.GetAttribute(PmXmlAttr.X.Name));
			/*Ｙ*/ obj.Ｙ = (float) Convert.ToDouble(reader.GetAttribute(PmXmlAttr.Y.Name));
            obj.幅 = (float)Convert.ToDouble(reader.GetAttribute(PmXmlAttr.Width.Name));
			/*高さ*/ obj.高さ = (float) Convert.ToDouble(reader.GetAttribute(PmXmlAttr.Height.Name));

			/*角度*/ obj.Angle = (float) Convert.ToDouble(reader.GetAttribute(PmXmlAttr.Angle.Name));
			/*線属性*/ obj.LineAttrName = reader.GetAttribute(PmXmlAttr.LineAttr.Name);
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

			string col_attr = reader.GetAttribute(PmXmlAttr.PaintColor.Name);		//塗り色
			obj.HatchAttrName = reader.GetAttribute(PmXmlAttr.HatchAttr.Name);	//ハッチ属性
			// A paint color takes priority over a hatch name, and the hatch name must be a key of
			// hashHatch holding an int. With neither attribute the shape is transparent.
			if (col_attr != null && col_attr != "")
			{
				obj.PaintType = PelriraPaint.塗り潰し;
				obj.PaintColor = PelriraC.ToColor(col_attr,Color.Transparent);
			}
			else if (obj.HatchAttrName != null && obj.HatchAttrName != "")
			{
				obj.PaintType = PelriraPaint.網掛け;
				obj.HatchDensity = (int)hashHatch[obj.HatchAttrName];
			}
			else
				obj.PaintType = PelriraPaint.透明;

			/*丸角Ｒ*/
			string sR = reader.GetAttribute(PmXmlAttr.R.Name);				//丸角Ｒ初期値取得
			if(sR == null || sR.Equals("")) sR = "0";
			obj.角丸みＲ = (float)Convert.ToDouble(sR);


			/*丸角左上*/
			string sTL = reader.GetAttribute(PmXmlAttr.TL.Name);
			// Corners start rounded. Only the exact value "Angle" makes a corner square, and any
			// other value leaves it rounded.
			if(sTL == "Angle") obj.RPos[0] = false;
			/*丸角右上*/ 
			string sTR = reader.GetAttribute(PmXmlAttr.TR.Name);
			if(sTR == "Angle") obj.RPos[1] = false;
			/*丸角右下*/ 
			string sBR = reader.GetAttribute(PmXmlAttr.BR.Name);
			if(sBR == "Angle") obj.RPos[2] = false;
			/*丸角左下*/ 
			string sBL = reader.GetAttribute(PmXmlAttr.BL.Name);
			if(sBL == "Angle") obj.RPos[3] = false;

			// Optional interval and repeat attributes leave their fields unchanged when missing or
			// empty.
			string sIntvX = reader.GetAttribute(PmXmlAttr.IntervalX.Name);		//列間
			if (sIntvX != null && !sIntvX.Equals(""))
				obj.列間 = (float)Convert.ToDouble(sIntvX);

			string sIntvY = reader.GetAttribute(PmXmlAttr.IntervalY.Name);		//行間
			if (sIntvY != null && !sIntvY.Equals(""))
				obj.行間 = (float)Convert.ToDouble(sIntvY);
			// A missing RepeatXYBoth reads as false.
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
			output.WriteStartElement(PmXmlNode.Square);
			output.WriteTextAttribute(PmXmlAttr.ObjectName, this.Name);

			output.WriteAttribute(PmXmlAttr.X, this.Ｘ);
			output.WriteAttribute(PmXmlAttr.Y, this.Ｙ);
			output.WriteAttribute(PmXmlAttr.Width, this.幅);
			output.WriteAttribute(PmXmlAttr.Height, this.高さ);
			if (this.Angle != 0)
				output.WriteAttribute(PmXmlAttr.Angle, this.Angle);
			output.WriteAttribute(PmXmlAttr.LineAttr, this.LineAttrName);

			if (this.PaintType == PelriraPaint.塗り潰し)
				output.WriteAttribute(PmXmlAttr.PaintColor, this.PaintColor.Name);
			else if (this.PaintType == PelriraPaint.網掛け)
				output.WriteAttribute(PmXmlAttr.HatchAttr, this.HatchAttrName);
			
			// R is written as the rounded, unscaled value from 角丸みＲ, even when it is 0, and
			// FromXml scales it back by pix.
			output.WriteAttribute(PmXmlAttr.R, this.角丸みＲ);
			PmXmlAttr[] pmXml = new PmXmlAttr[]{PmXmlAttr.TL,PmXmlAttr.TR,PmXmlAttr.BR,PmXmlAttr.BL};
			// Only square corners are written, as "Angle". Rounded corners are the default that
			// FromXml assumes when the attribute is absent.
			for (int i = 0;i < 4;i++)
			{
				if (RPos[i] == false)
				{
					output.WriteAttribute(pmXml[i],"Angle");
				}
			}
			// Optional settings are written only when set, matching what FromXml falls back to.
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

			// Unlike Circle, the element is ended with WriteEndElementln followed by
			// WriteEndElement with the Square node.
			output.WriteEndElementln();
			output.WriteEndElement(PmXmlNode.Square);
			return(null);
		}
	}
}
