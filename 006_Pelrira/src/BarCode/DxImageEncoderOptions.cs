/*
 * Holds the settings passed from DataMatrix into encoding: margin, module size, colours, scheme,
 * size request and text encoding. The constructor sets defaults of margin 10, module 5, black on
 * white, automatic size, ASCII scheme and UTF-8. Of these, DataMatrix overwrites only Encoding,
 * Scheme and SizeIdx, and GetRawDataAndSetEncoding can switch Scheme to GS1 when the text begins
 * with "{FNC1}".
 */
namespace Pelrira.BarCode
{
	
	internal class DxImageEncoderOptions
	{
		
		private int __MarginSize;
		
		private int __ModuleSize;
		
		private DxScheme __Scheme;
		
		private DxCodeSize __SizeIdx;
		
		private System.Drawing.Color __ForeColor;
		
		private System.Drawing.Color __BackColor;
		
		private System.Text.Encoding __Encoding;
		
		public DxImageEncoderOptions()
		{
			MarginSize = 10;
			ModuleSize = 5;
			BackColor = System.Drawing.Color.White;
			ForeColor = System.Drawing.Color.Black;
			SizeIdx = DxCodeSize.DxSzAuto;
			Scheme = DxScheme.DxSchemeAscii;
			Encoding = System.Text.Encoding.UTF8;
		}
		
		//マージン値を設定
		public int MarginSize
		{
			get { return __MarginSize; }
			set { __MarginSize = value; }
		}
		
		//モジュールサイズを設定
		public int ModuleSize
		{
			get { return __ModuleSize; }
			set { __ModuleSize = value; }
		}
		
		//モードを設定
		public DxScheme Scheme
		{
			get { return __Scheme; }
			set { __Scheme = value; }
		}
		
		//コードサイズを設定
		public DxCodeSize SizeIdx
		{
			get { return __SizeIdx; }
			set { __SizeIdx = value; }
		}
		
		//前景色を設定
		public System.Drawing.Color ForeColor
		{
			get { return __ForeColor; }
			set { __ForeColor = value; }
		}
		
		//背景色を設定
		public System.Drawing.Color BackColor
		{
			get { return __BackColor; }
			set { __BackColor = value; }
		}
		
		//文字列エンコードを支定
		public System.Text.Encoding Encoding
		{
			get { return __Encoding; }
			set { __Encoding = value; }
		}
	}
}
