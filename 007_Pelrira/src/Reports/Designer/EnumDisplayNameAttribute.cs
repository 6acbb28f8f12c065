using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Pelrira.Reports.Designer {
	/// <summary>
	/// The English name of an enum member, shown instead of the member's own (Japanese) name when
	/// PelriraC.Lang is not Japanese.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	class EnumDisplayNameAttribute : Attribute {
		private string myDisplayName;
		public EnumDisplayNameAttribute(string name) {
			this.myDisplayName = name;
		}
		public string DisplayName {
			get { return this.myDisplayName; }
		}
	}

	/// <summary>
	/// Shows and parses enum values by their EnumDisplayName in English mode, as
	/// PropertyDisplayConverter does for property names. A member without the attribute keeps its
	/// own name.
	/// </summary>
	public class EnumDisplayNameConverter : EnumConverter {
		public EnumDisplayNameConverter(Type type)
			: base(type) { }

		private string DisplayNameOf(object value) {
			string name = Enum.GetName(EnumType, value);
			if (name == null || PelriraC.Lang == PelriraC.enmLang.Ja) return name;
			FieldInfo fi = EnumType.GetField(name);
			EnumDisplayNameAttribute a = (EnumDisplayNameAttribute)Attribute.GetCustomAttribute(fi, typeof(EnumDisplayNameAttribute));
			return a != null ? a.DisplayName : name;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
			if (destinationType == typeof(string) && value != null && value.GetType() == EnumType) {
				string s = DisplayNameOf(value);
				if (s != null) return s;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
			string s = value as string;
			if (s != null) {
				foreach (object v in Enum.GetValues(EnumType)) {
					if (DisplayNameOf(v) == s) return v;
				}
			}
			return base.ConvertFrom(context, culture, value);
		}
	}
}
