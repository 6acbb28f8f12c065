/*
 * Offers the installed font family names as a drop-down list for a string property while still
 * allowing any typed name.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;

namespace Pelrira.Reports.Designer {
	class FontNameConverter : StringConverter {
		private static string[] fontName;
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
			//このオブジェクトは一覧を使用して、値を設定できますか？
			return true;
		}
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
			//標準的な値のセットのコレクションを取得します
			return new TypeConverter.StandardValuesCollection(fontName);
		}
		public override Boolean GetStandardValuesExclusive(ITypeDescriptorContext context) {
			//標準的な値のセットへのユーザー設定の値は認められますか?
			return false;
		}
		/// <summary>
		/// Each new converter refills the shared static array from InstalledFontCollection, so
		/// every instance lists the fonts found at the latest construction.
		/// </summary>
		public FontNameConverter() {
			InstalledFontCollection ifc = new InstalledFontCollection();
			fontName = new string[ifc.Families.Length];
			int n = 0;
			foreach (FontFamily ff in ifc.Families) {
				fontName[n++] = ff.Name;
			}
		}
	}
}
