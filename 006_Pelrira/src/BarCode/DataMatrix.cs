/*
 * Turns a string or byte array into a Data Matrix grid and draws it onto a Graphics, into an image
 * file, or as SVG rectangles. Each public Draw, DrawDelicate, DrawDirect and WriteSVG overload
 * copies its arguments into the p-prefixed buffer fields and then calls a private worker, so
 * workers and encoder read shared instance state, not parameters. The byte overloads set pData and
 * pass a null code, which tells the workers to encode pData instead. Encoding runs CalDataMatrix →
 * EncodeRawData → DxEncode.EncodeDataMatrixRaw and yields a bool grid indexed [x][y]. With an
 * image path in effect, a worker swaps pG for a canvas from cm.GetCanvasAndGraphics, draws from
 * the origin, saves, and puts the previous pG back.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Pelrira.BarCode
{
	
	internal class DataMatrix
	{
		
		/// <summary>
		/// Target surface; while an image file is written, it is replaced by the canvas graphics
		/// and reassigned from saveG afterwards.
		/// </summary>
		private Graphics pG = null;
		
		/// <summary>
		/// Applied through ScaleTransform after rotation, and also multiplies the rotation origin
		/// and height passed to cm.Rotate.
		/// </summary>
		private float pScale = 1;
		
		// ============================================================
		// 各種パラメーター設定
		// ============================================================
		
		private string _imgFilePath = null;
		
		private ImageFormat _imgFormat = ImageFormat.Png;
		
		private GraphicsUnit _unit = GraphicsUnit.Pixel;
		
		/// <summary>
		/// Either a numeric code page written as text, for example "932", or an encoding name such
		/// as "utf-8"; EncodeRawData tries the numeric form first.
		/// </summary>
		private string stringEncoding;
		
		private DxCodeSize codeSize;
		
		private DxScheme encodeScheme;
		
		/// <summary>
		/// Added to both width and height of every filled module rectangle, so a positive value
		/// makes neighbouring modules overlap and a negative value leaves gaps.
		/// </summary>
		private float pKuroBarChousei;
		
		private bool pJustWidth;
		
		/// <summary>
		/// Rotation angle; Draw and DrawDirect skip it on the canvas when writing a file, and
		/// DrawDirect passes it to Util.SaveRotateImage instead.
		/// </summary>
		private float pAngle = 0;
		
		// ============================================================
		// 描画パラメーター各種バッファ
		// ============================================================
		
		private string pCode = "";
		
		/// <summary>
		/// Encoded whenever pCode is null; it is not cleared after drawing.
		/// </summary>
		private byte[] pData = null;
		
		private string pImgFilePath = null;
		
		private float pX;
		
		private float pY;
		
		private float pHeight;
		
		private float pWidth;
		
		/// <summary>
		/// Module pitch: an input for DrawDelicate and WriteSVG, computed from the target size in
		/// DrawDirect.
		/// </summary>
		private float pMinLinePitch = 2;
		
		private string pFilePath = "";
		
		private Common cm = new Common();
		
		public DataMatrix(Graphics g)
		{
			pG = g;
			cm = new Common();
			_imgFilePath = null;
			_imgFormat = ImageFormat.Png;
			_unit = GraphicsUnit.Pixel;
			
			codeSize = DxCodeSize.DxSzAuto;
			stringEncoding = "utf-8";
			encodeScheme = DxScheme.DxSchemeAscii;
		}
		
		
		/// <summary>
		/// pG is not set here; dpi starts at 600 for file output.
		/// </summary>
		public DataMatrix(string imgFilePath, ImageFormat imgFormat)
		{
			cm = new Common();
			cm.dpi = 600;
			_imgFilePath = imgFilePath;
			_imgFormat = imgFormat;
			_unit = GraphicsUnit.Pixel;
			
			codeSize = DxCodeSize.DxSzAuto;
			stringEncoding = "utf-8";
			encodeScheme = DxScheme.DxSchemeAscii;
		}
		
		public float KuroBarChousei
		{
			
			get { return pKuroBarChousei; }
			
			set { pKuroBarChousei = value; }
		}

    /// <summary>
    /// Same backing field as KuroBarChousei, so setting either changes both.
    /// </summary>
    public float BlackBarAdjusterByDot
		{
      get { return this.pKuroBarChousei; }
			set { this.pKuroBarChousei = value; }
		}

    public string StringEncoding
		{
			
			get { return stringEncoding; }
			
			set { stringEncoding = value; }
		}
		
		public DxScheme EncodeScheme
		{
			
			get { return encodeScheme; }
			
			set { encodeScheme = value; }
		}
		
		public DxCodeSize CodeSize
		{
			
			get { return codeSize; }
			
			set { codeSize = value; }
		}
		
		public float RotateAngle
		{
			
			get { return pAngle; }
			
			set { pAngle = value; }
		}
		
		/// <summary>
		/// When true, DrawDirect keeps the fractional pitch from size / module count instead of
		/// truncating it first.
		/// </summary>
		public bool JustWidthInDrawDirect
		{
			
			get { return pJustWidth; }
			
			set { pJustWidth = value; }
		}
		
		internal float DrawScale
		{
			
			get { return pScale; }
			
			set { pScale = value; }
		}
		
		//グラフィックスユニット（イメージファイルの測定単位）を設定します。出力単位が png, jpg,bmpの場合に影響します。
		public GraphicsUnit ImgDrawUnit
		{
			
			get { return _unit; }
			
			set { _unit = value; }
		}
		
		//イメージファイルのdpiを設定します
		public float ImgDpi
		{
			
			get { return cm.dpi; }
			
			set { cm.dpi = value; }
		}
		
		/// <summary>
		/// A fresh options object per call, so only what EncodeRawData writes into it differs from
		/// the DxImageEncoderOptions defaults.
		/// </summary>
		private bool[][] CalDataMatrix(string val)
		{
			DxImageEncoderOptions opt = new DxImageEncoderOptions();
			bool[][] bm = EncodeRawData(val, opt);
			return bm;
		}
		
		private bool[][] CalDataMatrix(byte[] bVal)
		{
			DxImageEncoderOptions opt = new DxImageEncoderOptions();
			bool[][] bm = EncodeRawData(bVal, opt);
			return bm;
		}
		
		/// <summary>
		/// Resolves stringEncoding, copies codeSize and encodeScheme into options and encoder,
		/// converts the text to bytes via GetRawDataAndSetEncoding (which may change encode.Scheme)
		/// and returns the encoder's RawData grid.
		/// </summary>
		private bool[][] EncodeRawData(string val, DxImageEncoderOptions options)
		{
			var encode = new DxEncode
			{
				ModuleSize = 1,
				MarginSize = 0,
				SizeIdxRequest = codeSize,
				Scheme = encodeScheme
			};
			int x;
			if (int.TryParse(stringEncoding, out x))
			{
				options.Encoding = System.Text.Encoding.GetEncoding(x);
			}
			else
			{
				options.Encoding = System.Text.Encoding.GetEncoding(stringEncoding);
			}
			options.SizeIdx = codeSize;
			encode.SizeIdxRequest = codeSize;
			options.Scheme = encodeScheme;
			byte[] data = GetRawDataAndSetEncoding(val, options, encode);
			encode.EncodeDataMatrixRaw(data);
			return encode.RawData;
		}
		
		private bool[][] EncodeRawData(byte[] bVal, DxImageEncoderOptions options)
		{
            // The scheme comes from options.Scheme, which CalDataMatrix(byte[]) leaves at the
            // ASCII default, so EncodeScheme and StringEncoding do not affect byte input.
            DxEncode encode = new DxEncode() { ModuleSize = 1, MarginSize = 0, SizeIdxRequest = codeSize, Scheme = options.Scheme };
			options.SizeIdx = codeSize;
			encode.SizeIdxRequest = codeSize;
			encode.EncodeDataMatrixRaw(bVal);
			return encode.RawData;
		}
		
		/// <summary>
		/// Only a code that begins with "{FNC1}" takes the GS1 branch; elsewhere "{FNC1}" stays
		/// literal text. In the other branch, an AsciiGS1 scheme prepends byte 232 and hands the
		/// encoder plain ASCII.
		/// </summary>
		private static byte[] GetRawDataAndSetEncoding(string code, DxImageEncoderOptions options, DxEncode encode)
		{
			byte[] rawData;
			if (code.IndexOf("{FNC1}") != 0)
			{
				rawData = options.Encoding.GetBytes(code);
				encode.Scheme = options.Scheme;
				if (options.Scheme == DxScheme.DxSchemeAsciiGS1)
				{
					var list = new System.Collections.Generic.List<byte>(new byte[]
					{
						232
					});
					list.AddRange(rawData);
					rawData = list.ToArray();
					encode.Scheme = DxScheme.DxSchemeAscii;
				}
			}
			else
			{
				// Each "{FNC1}" becomes a tab and then byte 232, using us-ascii regardless of
				// stringEncoding: "{FNC1}AB" yields [232, 65, 66]. A tab already in the input also
				// becomes 232.
				options.Scheme = DxScheme.DxSchemeAsciiGS1;
				encode.Scheme = options.Scheme;
				code = code.Replace("{FNC1}", "\t");
				byte[] bytes = System.Text.Encoding.GetEncoding("us-ascii").GetBytes(code);
				encode.flgGS1 = true;
				for (int i = 0; i < bytes.Length; i++)
				{
					if (bytes[i] == System.Text.Encoding.GetEncoding("us-ascii").GetBytes("\t")[0])
					{
						bytes[i] = 232;
					}
				}
				encode.Scheme = DxScheme.DxSchemeAscii;
				return bytes;
			}
			return rawData;
		}

    public void Draw(string code, float x, float y, float width, float height)
		{
      Draw(code, x, y, width, height, null);
		}

    /// <summary>
    /// An imgFilePath argument overrides the constructor path. For file output the origin is forced
    /// to 0,0, a dpi of 0 becomes 600, and cm is reassigned from the Clone taken beforehand, so
    /// these changes do not outlast the call.
    /// </summary>
    public void Draw(string code, float x, float y, float width, float height, string imgFilePath)
		{
			Common cmOld = null;
			pX = x;
			pY = y;
			pCode = code;
			pWidth = width;
			pHeight = height;
			pImgFilePath = _imgFilePath;
			if (imgFilePath != null)
			{
				pImgFilePath = imgFilePath;
			}
			if (pImgFilePath != null)
			{
				cmOld = cm.Clone();
				if (cm.dpi == 0)
				{
					cm.dpi = 600;
				}
				pX = 0;
				pY = 0;
			}
			pDraw();
			if (pImgFilePath != null)
			{
				cm = cmOld;
			}
		}

    public void Draw(byte[] data, float x, float y, float width, float height)
		{
      Draw(data, x, y, width, height, null);
		}

    public void Draw(byte[] data, float x, float y, float width, float height, string imgFilePath)
		{
			pData = data;
      Draw((string)null, x, y, width, height, imgFilePath);
		}

    private void pDraw()
	{
		if (cm.flgDateOut)
		{
			throw new System.Exception("試用期間が終了しています。");
		}
		if (cm.flgStopLicense)
		{
			throw new System.Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
		}
		float magniX = 1;
		Bitmap bf = null;
		Graphics saveG = null;
		if (pImgFilePath != null)
		{
			saveG = pG;
			pG = cm.GetCanvasAndGraphics(ref pWidth, ref pHeight, _unit, cm.dpi, false, null, _imgFormat, ref bf);
		}
		if ((pG.PageUnit == GraphicsUnit.Millimeter) || (pG.PageUnit == GraphicsUnit.Inch))
		{
			magniX = 10;
		}
		// An empty string draws nothing and disposes the canvas if one was created; a null code
		// (byte overloads) continues to encode pData.
		if (pCode == "")
		{
			if (pImgFilePath != null)
			{
				pG.Dispose();
				bf.Dispose();
				pG = saveG;
			}
			return;
		}
		bool[][] bm;
		if (pCode != null)
		{
			bm = CalDataMatrix(pCode);
		}
		else
		{
			bm = CalDataMatrix(pData);
		}
		// A null grid is reported as "Length over!".
		if (bm == null)
		{
			throw new System.Exception("Length over!");
		}
		// Pixel size per module is the truncated width / module count plus one: width 100 with 22
		// modules gives 4 + 1 = 5, so the bitmap is 110×110 and is then stretched into
		// width×height.
		magniX = (int)(pWidth / bm.Length) + 1;
		var saveMatrix0 = pG.Transform;
		// Rotation and scaling apply only to the caller's Graphics, not to a file canvas.
		if ((pAngle != 0) && (pImgFilePath == null))
		{
			Matrix matrix = cm.Rotate(pAngle, pX * pScale, pY * pScale, pHeight * pScale);
			pG.Transform = matrix;
			matrix.Dispose();
			pG.ScaleTransform(pScale, pScale);
		}
		// PageUnit is set to Pixel only while the bitmap is created from pG, then restored.
		var saveUnitCode = pG.PageUnit;
		pG.PageUnit = GraphicsUnit.Pixel;
		var bmp = new Bitmap(bm.Length * (int)magniX, bm.Length * (int)magniX, pG);
		var g = Graphics.FromImage(bmp);
		g.PageUnit = GraphicsUnit.Pixel;
		pG.PageUnit = saveUnitCode;
		// Walks rows while j is within both the outer and the inner array lengths.
		for (int j = 0; ((j < bm.Length) && (j < bm[j].Length)); j++)
		{
			for (int i = 0; i < bm.Length; i++)
			{
				if (bm[i][j])
				{
					g.FillRectangle(Brushes.Black, i * magniX, j * magniX, magniX + KuroBarChousei, magniX + KuroBarChousei);
				}
			}
		}
		// Nearest-neighbour scaling keeps module edges hard when the small bitmap is stretched.
		pG.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
		pG.DrawImage(bmp, pX, pY, pWidth, pHeight);
			g.Dispose();
			bmp.Dispose();
			g = null;
			bmp = null;
			Util.DrawRedText(pG, pX, pY - cm.CmTo(pG, 0.3f));
			// The transform is restored after the red text, so the caller's Graphics ends with its
			// original transform.
			pG.Transform = saveMatrix0;
			if (pImgFilePath != null)
		{
			bf.Save(pImgFilePath, _imgFormat);
			pG.Dispose();
			bf.Dispose();
			pG = saveG;
		}
	}

    public void DrawDelicate(string code, float x, float y, float minLinePitch)
		{
      DrawDelicate(code, x, y, minLinePitch, null);
		}

    /// <summary>
    /// Unlike Draw, the size comes from a fixed pitch: width and height are the module count times
    /// minLinePitch.
    /// </summary>
    public void DrawDelicate(string code, float x, float y, float minLinePitch, string imgFilePath)
		{
			Common cmOld = null;
			pX = x;
			pY = y;
			pCode = code;
			pMinLinePitch = minLinePitch;
			pImgFilePath = _imgFilePath;
			if (imgFilePath != null)
			{
				pImgFilePath = imgFilePath;
			}
			if (pImgFilePath != null)
			{
				cmOld = cm.Clone();
				if (cm.dpi == 0)
				{
					cm.dpi = 600;
				}
				pX = 0;
				pY = 0;
			}
			pDrawDelicate();
			if (pImgFilePath != null)
			{
				cm = cmOld;
			}
		}

    public void DrawDelicate(byte[] data, float x, float y, float minLinePitch)
		{
      DrawDelicate(data, x, y, minLinePitch, null);
		}

    public void DrawDelicate(byte[] data, float x, float y, float minLinePitch, string imgFilePath)
		{
			pData = data;
      DrawDelicate((string)null, x, y, minLinePitch, imgFilePath);
		}

    private void pDrawDelicate()
	{
		if (cm.flgDateOut)
		{
			throw new System.Exception("試用期間が終了しています。");
		}
		if (cm.flgStopLicense)
		{
			throw new System.Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
		}
		if (pCode == "")
		{
			return;
		}
		bool[][] bm;
		if (pCode != null)
		{
			bm = CalDataMatrix(pCode);
		}
		else
		{
			bm = CalDataMatrix(pData);
		}
		if (bm == null)
		{
			throw new System.Exception("Length over!");
		}
		// For example, 24 columns at pitch 2.5 give a width of (int)60.0 = 60.
		pWidth = (int)(bm.Length * pMinLinePitch);
		pHeight = (int)(bm[0].Length * pMinLinePitch);

		Bitmap bf = null;
		Graphics saveG = null;
		if (pImgFilePath != null)
		{
			saveG = pG;
			pG = cm.GetCanvasAndGraphics(pWidth, pHeight, GraphicsUnit.Pixel, cm.dpi, false, null, _imgFormat, ref bf);
		}
		var saveOldMatrix = pG.Transform;
		// Here rotation is applied even when drawing to a file canvas.
		Matrix matrix = cm.Rotate(pAngle, pX * pScale, pY * pScale, pHeight * pScale);
		pG.Transform = matrix;
		matrix.Dispose();
		pG.ScaleTransform(pScale, pScale);
		float picScaleX = 1;
		// The per-module step is the floored pitch: 2.5 gives 2.
		int stp = (int)(System.Math.Floor(pMinLinePitch * picScaleX));
		for (int j = 0; j < bm[0].Length; j++)
		{
			for (int i = 0; i < bm.Length; i++)
			{
				if (bm[i][j])
				{
					pG.FillRectangle(Brushes.Black, i * stp + (int)(System.Math.Floor(pX * picScaleX)), j * stp + (int)(System.Math.Floor(pY * picScaleX)), stp + KuroBarChousei, stp + KuroBarChousei);
				}
			}
		}
		Util.DrawRedText(pG, pX, pY - cm.CmTo(pG, 0.3f));
		pG.Transform = saveOldMatrix;
		if (pImgFilePath != null)
		{
			// The saved image is cropped to the truncated columns × pitch and the full canvas
			// height.
			var r = new Rectangle(0, 0, (int)(bm.Length * pMinLinePitch), bf.Height);
			Bitmap newImage = bf.Clone(r, bf.PixelFormat);
			newImage.Save(pImgFilePath, _imgFormat);
			pG.Dispose();
			bf.Dispose();
			newImage.Dispose();
			pG = saveG;
		}
	}

    public void DrawDirect(string code, float x, float y, float width, float height)
	{
		DrawDirect(code, x, y, width, height, null);
	}

    /// <summary>
    /// On a Graphics, position and size go through cm.ToPixel and PageUnit is switched to Pixel for
    /// drawing, then set back to the caller's unit.
    /// </summary>
    public void DrawDirect(string code, float x, float y, float width, float height, string imgFilePath)
	{
		Common cmOld = null;
		GraphicsUnit unit = GraphicsUnit.Pixel;
		pImgFilePath = _imgFilePath;
		if (imgFilePath != null)
		{
			pImgFilePath = imgFilePath;
		}
		if (pImgFilePath != null)
		{
			cmOld = cm.Clone();
			if (cm.dpi == 0)
			{
				cm.dpi = 600;
			}
			pX = 0;
			pY = 0;
			pHeight = height;
			pWidth = width;
		}
		else
		{
			unit = pG.PageUnit;
			pX = cm.ToPixel(pG, x);
			pY = cm.ToPixel(pG, y);
			pHeight = cm.ToPixel(pG, height);
			pWidth = cm.ToPixel(pG, width);
			pG.PageUnit = GraphicsUnit.Pixel;
		}
		pCode = code;
		// This early return restores the caller's unit before leaving when an empty string is
		// passed.
		if (pCode == "")
		{
			if (pImgFilePath == null)
			{
				pG.PageUnit = unit;
			}
			return;
		}
		pDrawDirect();
		if (pImgFilePath != null)
		{
			cm = cmOld;
		}
		else
		{
			pG.PageUnit = unit;
		}
	}

    public void DrawDirect(byte[] data, float x, float y, float width, float height)
	{
        DrawDirect(data, x, y, width, height, null);
	}

    public void DrawDirect(byte[] data, float x, float y, float width, float height, string imgFilePath)
	{
		pData = data;
        DrawDirect((string)null, x, y, width, height, imgFilePath);
	}

    /// <summary>
    /// Unlike the other workers, this one draws each module straight onto pG with an integer step
    /// derived from the target size.
    /// </summary>
    private void pDrawDirect()
	{
		if (cm.flgDateOut)
		{
			throw new System.Exception("試用期間が終了しています。");
		}
		if (cm.flgStopLicense)
		{
			throw new System.Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
		}
		Bitmap bf = null;
		Graphics saveG = null;
		if (pImgFilePath != null)
		{
			saveG = pG;
			pG = cm.GetCanvasAndGraphics(ref pWidth, ref pHeight, _unit, cm.dpi, false, null, _imgFormat, ref bf);
		}
		if (pCode == "")
		{
			return;
		}
		bool[][] bm;
		if (pCode != null)
		{
			bm = CalDataMatrix(pCode);
		}
		else
		{
			bm = CalDataMatrix(pData);
		}
		if (bm == null)
		{
			throw new System.Exception("Length over!");
		}
		// Pitch is the smaller of the truncated height / n and width / n: 100×90 with 22 modules
		// gives min(4, 4) = 4. With JustWidth it becomes min(4.09, 4.54) = 4.09, which still
		// floors to a step of 4 but changes the crop edges.
		float mpy = (int)(pHeight / bm.Length);
		float mpx = (int)(pWidth / bm.Length);
		if (pJustWidth)
		{
			mpy = pHeight / bm.Length;
			mpx = pWidth / bm.Length;
		}
		pMinLinePitch = (mpy < mpx ? mpy : mpx);
		var saveOldMatrix = pG.Transform;
		if ((pAngle != 0) && (pImgFilePath == null))
		{
				Matrix matrix = cm.Rotate(pAngle, pX * pScale, pY * pScale, pHeight * pScale);
				pG.Transform = matrix;
				matrix.Dispose();
		        pG.ScaleTransform(pScale, pScale);
		}
		float picScaleX = 1;
		int stp = (int)System.Math.Floor(pMinLinePitch * picScaleX);
		int dx = 0;
		int dy = 0;
		for (int j = 0; ((j < bm.Length) && (j < bm[j].Length)); j++)
		{
			for (int i = 0; i < bm.Length; i++)
			{
				if (bm[i][j])
				{
					pG.FillRectangle(Brushes.Black, i * stp + (int)System.Math.Floor(pX * picScaleX), j * stp + (int)System.Math.Floor(pY * picScaleX), stp + KuroBarChousei, stp + KuroBarChousei);
				}
				// After both loops, dx and dy hold the ceiling of the far edge of the last row and
				// column: 22 modules at pitch 4 from 0 give 21×4 + 0 + 4 = 88, and this is used as
				// the crop size.
				dx = (int)(System.Math.Ceiling(i * pMinLinePitch + pX + pMinLinePitch));
				dy = (int)(System.Math.Ceiling(j * pMinLinePitch + pY + pMinLinePitch));
			}
		}
		Util.DrawRedText(pG, pX, pY - cm.CmTo(pG, 0.3f));
		pG.Transform = saveOldMatrix;
		if (pImgFilePath != null)
		{
			var r = new Rectangle(0, 0, dx, dy);
			Bitmap newImage = bf.Clone(r, bf.PixelFormat);
			// The cropped image is saved through Util.SaveRotateImage with pAngle.
			Util.SaveRotateImage(pAngle, newImage, pImgFilePath, _imgFormat);
				pG.Dispose();
		        bf.Dispose();
		        newImage.Dispose();
		        pG = saveG;
		}
	}

    /// <summary>
    /// Returns silently on an empty code, a pitch ≤ 0, or an empty path; because only a string
    /// overload exists, a null code encodes whatever pData holds.
    /// </summary>
    public void WriteSVG(string code, float x, float y, float minLinePitch, string filePath)
	{
		pX = x;
		pY = y;
		pCode = code;
		pMinLinePitch = minLinePitch;
		pFilePath = filePath;
		if (pCode == "")
		{
			return;
		}
		if (pMinLinePitch <= 0)
		{
			return;
		}
		if (pFilePath == "")
		{
			return;
		}
		pWriteSVG();
	}

    private void pWriteSVG()
	{
		// The check is case-insensitive: "out" becomes "out.svg", while "A.SVGZ" is kept. Either
		// way, plain indented XML is written.
		if (!pFilePath.ToLower().EndsWith(".svgz") && !pFilePath.ToLower().EndsWith(".svg"))
		{
			pFilePath += ".svg";
		}
		bool[][] bm;
		if (pCode != null)
		{
			bm = CalDataMatrix(pCode);
		}
		else
		{
			bm = CalDataMatrix(pData);
		}
		if (bm == null)
		{
			throw new System.Exception("Length over!");
		}
		var doc = new System.Xml.XmlTextWriter(pFilePath, System.Text.Encoding.UTF8);
		doc.Formatting = System.Xml.Formatting.Indented;
		doc.WriteStartDocument();
		doc.WriteStartElement("svg");
		doc.WriteAttributeString("xmlns", "http://www.w3.org/2000/svg");
		doc.WriteAttributeString("xmlns:xlink", "http://www.w3.org/1999/xlink");
		for (int j = 0; ((j < bm.Length) && (j < bm[j].Length)); j++)
		{
			for (int i = 0; i < bm.Length; i++)
			{
				if (bm[i][j])
				{
					doc.WriteStartElement("rect");
					// Each dark module becomes a pitch-sized rect at i × pitch + pX. Invariant
					// culture keeps a period as the decimal separator in every locale.
					doc.WriteAttributeString("x", System.Convert.ToString(i * pMinLinePitch + pX, System.Globalization.CultureInfo.InvariantCulture));
					doc.WriteAttributeString("y", System.Convert.ToString(j * pMinLinePitch + pY, System.Globalization.CultureInfo.InvariantCulture));
					doc.WriteAttributeString("width", System.Convert.ToString(pMinLinePitch, System.Globalization.CultureInfo.InvariantCulture));
					doc.WriteAttributeString("height", System.Convert.ToString(pMinLinePitch, System.Globalization.CultureInfo.InvariantCulture));
					doc.WriteAttributeString("style", "fill:black");
					doc.WriteEndElement();
				}
			}
		}
		// When cm.Seihin is false, red "SAMPLE" text is added at pX, pY + 5 px.
		if (cm.Seihin == false)
		{
			doc.WriteStartElement("text");
			doc.WriteAttributeString(PmSvgAttr.Y.Name, System.Convert.ToString(pY + 5) + "px");
			doc.WriteAttributeString(PmSvgAttr.X.Name, System.Convert.ToString(pX) + "px");
			doc.WriteAttributeString(PmSvgAttr.FontName.Name, "Times New Roman");
			doc.WriteAttributeString(PmSvgAttr.FontSize.Name, "9pt");
			doc.WriteAttributeString(PmSvgAttr.PaintColor.Name, "RED");
			doc.WriteString("SAMPLE");
			doc.WriteEndElement();
		}
		doc.WriteEndElement();
		doc.WriteEndDocument();
		doc.Flush();
		doc.Close();
	}
}
}
