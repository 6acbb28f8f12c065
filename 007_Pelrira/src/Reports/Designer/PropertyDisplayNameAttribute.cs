/*
 * Localizes the property grid for designer objects. PropertyDisplayConverter, attached to a class
 * through TypeConverter, replaces each of its properties with a wrapper descriptor that passes
 * every member through to the original except DisplayName. When PelriraC.Lang is not 0,
 * DisplayName takes its text from PropertyDisplayNameAttribute and LocalizedCategoryAttribute
 * translates the category through a fixed table. When Lang is 0, the property's own name and
 * category text are shown.
 */
using System;
using System.ComponentModel;

namespace Pelrira.Reports.Designer {
	[AttributeUsage(AttributeTargets.Property)]
	class PropertyDisplayNameAttribute : Attribute {
		private string myPropertyDisplayName;
		public PropertyDisplayNameAttribute(string name) {
			this.myPropertyDisplayName = name;
		}
		public string PropertyDisplayName {
			get { return this.myPropertyDisplayName; }
			set { this.myPropertyDisplayName = value; }
		}
	}
	public class PropertyDisplayConverter : TypeConverter {
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, Object instance, Attribute[] filters) {
			PropertyDescriptorCollection pdc = new PropertyDescriptorCollection(null);
			// Passing true leaves out custom type descriptor information, and the filters from the
			// grid are passed through unchanged.
			foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(instance, filters, true)) {
				pdc.Add(new PropertyDisplayPropertyDescriptor(p));
			}
			return pdc;
		}
		public override Boolean GetPropertiesSupported(ITypeDescriptorContext context) {
			return true;
		}
	}

	public class PropertyDisplayPropertyDescriptor : PropertyDescriptor {
		PropertyDescriptor oneProperty;
		private string _toName = "";
		public PropertyDisplayPropertyDescriptor(PropertyDescriptor desc)
			: base(desc) {
			this.oneProperty = desc;
		}
		public void setDisplayName(string toName) {
			this._toName = toName;
		}
		public override Boolean CanResetValue(Object component) {
			return oneProperty.CanResetValue(component);
		}
		public override Type ComponentType {
			get { return oneProperty.ComponentType; }
		}
		public override Object GetValue(Object component) {
			return oneProperty.GetValue(component);
		}
		public override string Description {
			get { return oneProperty.Description; }
		}
		public override string Category {
			get { return oneProperty.Category; }
		}
		public override Boolean IsReadOnly {
			get { return oneProperty.IsReadOnly; }
		}
		public override void ResetValue(Object component) {
			oneProperty.ResetValue(component);
		}
		public override Boolean ShouldSerializeValue(Object component) {
			return oneProperty.ShouldSerializeValue(component);
		}
		public override void SetValue(Object component, Object value) {
			oneProperty.SetValue(component, value);
		}
		public override Type PropertyType {
			get { return oneProperty.PropertyType; }
		}
		public override string DisplayName {
			// Falls back to the underlying DisplayName when Lang is 0 or the property has no
			// PropertyDisplayNameAttribute; for 文字列 with Lang 1 this returns "Text".
			get {
				if (PelriraC.Lang != 0) {
					PropertyDisplayNameAttribute ha = (PropertyDisplayNameAttribute)this.oneProperty.Attributes[typeof(PropertyDisplayNameAttribute)];
					if (ha != null) return ha.PropertyDisplayName;
				}
				return oneProperty.DisplayName;
			}
		}
	}
	[AttributeUsage(AttributeTargets.All)]
	sealed internal class LocalizedCategoryAttribute : CategoryAttribute {
		public LocalizedCategoryAttribute(string cat)
			: base(cat) { }
		/// <summary>
		/// Looks the category up in row 0 of the table and returns the entry in the same column of
		/// row 1, so "B.影" becomes "B.Shadow". A category missing from the table, or any category
		/// when Lang is 0, is returned unchanged, so both rows must keep the same length and
		/// matching order.
		/// </summary>
		protected override string GetLocalizedString(string value) {
			if (PelriraC.Lang == 0) return value;
			string[,] s = new string[2, 29] {
				{"フォームのプロパティ", "背景画像", "0.オブジェクト名", "1.左上座標", "2.サイズ", "3.回転", "4.線", "4.文字", "5.塗り潰し", "6.伸縮文字",
					"7.均等割り付け", "8.PDF出力時", "1.始点座標", "2.終点座標", "3.線", "4.円弧", "6.角丸み", "5.背景", "6.画像", "4.バーコード", "5.バーコード-郵便カスタマ", "6.バーコード-QR", 
					"6.文字アウトライン", "7.文字重ね", "8.桁区切り重ね", "9.反転", "A.斜体", "B.影", "繰返し" },
				{"1.Form Property", "2.BackGround Image", "0.Object Name", "1.Top Left Position", "2.Size", "3.Rotation", "4.Line", "4.Text", "5.Paint", "6.Elastic Text", 
					"7.Equal spacing", "8.Output PDF", "1.Start Position", "2.End Position", "3.Line", "4.Arc", "6.Corner Roundness", "5.Background", "6.Image", "4.Barcode", "5.Barcode - Zip", "6.Barcode - QR",
					 "6.Text OutLine", "7.Pile", "8.Delimiter", "9.Projection", "A.Shear", "B.Shadow", "Repeat" },
			 };
			for (int i = 0; i < s.GetLength(1); i++) {
				if (value == s[0, i]) return s[1, i];
			}
			return value;
		}
	}
}
