/*
 * Draws a UPC-E style barcode from a 6-, 7- or 8-digit numeric code in one of three ways: onto a
 * caller's Graphics, into a bitmap image file, or as an SVG file. Each public Draw, DrawDelicate,
 * DrawDirect and WriteSVG call stores its arguments in shared fields and then runs a private
 * worker. The worker validates the code, computes the check digit, and lays out guard bars and six
 * data digits from two bit tables, kyo and num, optionally printing the digits. For image output
 * the worker swaps pG for a bitmap canvas from Common, draws, saves through Util.SaveRotateImage
 * and swaps the earlier Graphics back, while the public method reassigns cm from a clone. Because
 * layout state lives in instance fields, calls on one instance are not independent of each other.
 */
using System.IO;
using System.Xml;
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Drawing.Imaging;


// UPCのClass
namespace Pelrira.BarCode
{
    /// <summary>
    /// Implements IBarCode. The instance keeps the target Graphics, the style settings and the
    /// per-call layout values in fields, so every drawing method both reads and overwrites them.
    /// </summary>
    internal class UPC_E : IBarCode
    {
    // ********* 共通の定義 ************

    // ************************ コンストラクタ **************************
    public UPC_E(System.Drawing.Graphics g)
    {
        // キャンバスとグラフィックの設定
        pG = g;
        // Graphics mode: pG is the caller's surface and _imgFilePath is null, so a drawing call
        // writes an image only when it is given its own file path.
        cm = new Common();
        _imgFilePath = null;
        _imgFormat = System.Drawing.Imaging.ImageFormat.Png;
        _unit = System.Drawing.GraphicsUnit.Pixel;
    }

    //画像出力専用コンストラクタ
    public UPC_E(string imgFilePath, System.Drawing.Imaging.ImageFormat imgFormat)
    {
        // Image-only mode: no Graphics is supplied, so pG stays null and every drawing call writes
        // to imgFilePath unless the call passes another path. dpi starts at 600 here and can be
        // changed through ImgDpi.
        cm = new Common();
        cm.dpi = 600f;
        _imgFilePath = imgFilePath;
        _imgFormat = imgFormat;
        _unit = System.Drawing.GraphicsUnit.Pixel;
    }
    // ************************ プロパティ **************************
    // 人間が読めるキャラクタを書くかどうか
    public bool TextWrite
    {
        get
        {
            return pTw;
        }
        set
        {
            pTw = value;
        }
    }

    // 内接にするかどうか
    public bool TextKintou
    {
        // When true, the eight digits are spread evenly under the bar width and the guard bars
        // keep the data-bar height. When false, the first and last digits sit outside the bars and
        // the guard bars extend below the data bars.
        get
        {
            return pKintou;
        }
        set
        {
            pKintou = value;
        }
    }

    // 人間が読めるキャラクタのフォントを指定する。デフォルトArial ポイント9
    public System.Drawing.Font TextFont
    {
        // GetParaBarcodeOffice receives pFont by ref during each Graphics draw call, so the font
        // used can differ from the one set here. Its SizeInPoints feeds every digit-spacing
        // formula.
        get
        {
            return pFont;
        }
        set
        {
            pFont = value;
        }
    }

    // バーコードの自体の回転角度
    public float RotateAngle
    {
        // The angle is applied as a Graphics transform only when drawing to the caller's Graphics.
        // For image output it is passed to Util.SaveRotateImage instead.
        get
        {
            return pAngle;
        }
        set
        {
            pAngle = value;
        }
    }

    // DrawDirectで、バー幅を整数に丸めずに指定幅に合わせるかどうか
    public bool JustWidthInDrawDirect
    {
        // Read only by pDrawDirect. When true, the fitted module width keeps its fraction and
        // skips the rule that makes wide entries three times an odd module width.
        get
        {
            return pJustWidth;
        }
        set
        {
            pJustWidth = value;
        }
    }

    internal float DrawScale
    {
        // _scale multiplies the rotation origin and is applied with ScaleTransform only inside the
        // rotated Graphics branch of each worker. When RotateAngle is 0, or for image output, it
        // has no effect.
        get
        {
            return _scale;
        }
        set
        {
            _scale = value;
        }
    }
    // 黒バーを調整する【ドットプリンタで潰れる場合に有効】
    public float KuroBarChousei
    {
        // KuroBarChousei and BlackBarAdjusterByDot read and write the same field, pKuroBarChousei.
        // DrawDelicate and DrawDirect add it to the width of every black module, so a three-module
        // bar grows by three times the value. Draw and WriteSVG do not read it.
        get
        {
            return pKuroBarChousei;
        }
        set
        {
            pKuroBarChousei = value;
        }
    }

    // 黒バーを太くする(正の値)／細くする(負の値)【ドットプリンタで潰れる場合に有効】
    public float BlackBarAdjusterByDot
    {
        get
        {
            return pKuroBarChousei;
        }
        set
        {
            pKuroBarChousei = value;
        }
    }

    // 白バー幅を調整する
    public float ShiroBarChousei
    {
        // ShiroBarChousei and WhiteBarAdjusterByDot share pShiroBarChousei. It is added to each
        // white module width (minWidthBase[2]) in DrawDelicate and DrawDirect, and to the white
        // count when DrawDirect fits the width.
        get
        {
            return pShiroBarChousei;
        }
        set
        {
            pShiroBarChousei = value;
        }
    }

    // 白バー幅を太くする(正の値)／細くする(負の値)
    public float WhiteBarAdjusterByDot
    {
        get
        {
            return pShiroBarChousei;
        }
        set
        {
            pShiroBarChousei = value;
        }
    }

    //画像出力時の出力範囲の単位
    public System.Drawing.GraphicsUnit ImgDrawUnit
    {
        // The unit in which image-canvas sizes are given. Draw converts TEXTMARGIN_X into it,
        // DrawDelicate converts the height from it to pixels, and DrawDirect passes it to
        // GetCanvasAndGraphics.
        get
        {
            return _unit;
        }
        set
        {
            _unit = value;
        }
    }

    //画像出力時のDPI
    public float ImgDpi
    {
        // Reads and writes cm.dpi directly. The image paths clone cm before applying the 600
        // default and reassign the clone afterwards. As a result, a value set here survives a draw
        // call, and a 0 stays 0 on the instance.
        get
        {
            return cm.dpi;
        }
        set
        {
            cm.dpi = value;
        }
    }

    // ************** 統一宣言で出力 *****************
    public void Draw(string code, float x, float y, float width, float height)
    {
        // Passing null keeps the constructor's _imgFilePath as the target, so an image-only
        // instance still writes its file through this overload.
        Draw(code, x, y, width, height, null);
    }

    // 画像ファイル出力オーバーロード
    public void Draw(string code, float x, float y, float width, float height, string imgFilePath)
    {
        // cm_right receives a copy of cm taken before any image-mode change. On the Graphics path
        // it stays null, and the finally block leaves cm untouched.
        Common cm_right = null;

        // pDraw takes no parameters and reads everything from these fields, so they must be set
        // before it runs.
        pX = x;
        pY = y;
        pCode = code;
        pWidth = width;
        pHeight = height;

        //画像ファイルの決定
        pImgFilePath = _imgFilePath;
        // A per-call path overrides the constructor path for this call only, because pImgFilePath
        // is recomputed from _imgFilePath on every call.
        if(imgFilePath != null)
        {
            pImgFilePath = imgFilePath;
        }

        //画像出力用
        if(pImgFilePath != null)
        {
            // Cloning first means the dpi default and anything the canvas setup writes into cm,
            // RightMargin among them, are discarded once drawing ends.
            cm_right = cm.Clone();
            if(cm.dpi == 0f)
            {
                cm.dpi = 600f;
            }
            // The bitmap canvas has its own origin, so the caller's x and y are dropped and the
            // barcode starts at the canvas corner.
            pX = 0;
            pY = 0;
        }

        // ** キャンバス作製と描画 **
        try
        {
            // The finally block puts the cloned Common back even when pDraw throws a validation or
            // license exception.
            pDraw();
        }
        finally
        {
            if(pImgFilePath != null)
            {
                cm = cm_right;
            }
        }

    }

    /// <summary>
    /// Lays out at a fixed 4 units per module inside a pixel-based metafile, then stretches the
    /// metafile to pWidth by pHeight at pX, pY. Text positions are scaled from metafile units by
    /// pWidth / pos.
    /// </summary>
    private void pDraw()
    {
        //ライセンスCheck
        if(cm.flgDateOut)
        {
            // Both license flags are checked before the code is parsed, so a flagged state throws
            // a plain Exception even for valid input.
            throw new Exception("試用期間が終了しています。");
        }
        if(cm.flgStopLicense)
        {
                throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
        }

        // The code text comes from cm.GetParaBarcodeOffice, which can also change pFont and
        // pHeight through ref before any size is measured.
        string wCode = "";

        //親情報取得
        string sCode=cm.GetParaBarcodeOffice(pCode,ref pFont,ref pHeight);

        Bitmap wBMP=null;
        Graphics _orgGraph = null;

        // Text that cm.IsNumeric rejects throws errUPC_EBadChar before its length is looked at.
        if(!cm.IsNumeric(sCode))
        {
            throw new errUPC_EBadChar();
        }

        // 先頭にゼロついきゃラクタをつける処理
        string wCheckDigitFromCode;
        // Six digits are used as given. Seven digits drop the first character. Eight digits drop
        // the first character and take the last as a supplied check digit, so "01234565" gives
        // sCode "123456" and a supplied check of "5". Any other length throws errUPC_EBadLen.
        if((sCode.Length) == 6)
        {
            wCheckDigitFromCode="";
        }
        else if((sCode.Length) == 7)
        {
            sCode=sCode.Substring(1,6);
            wCheckDigitFromCode="";
        }
        else if((sCode.Length) == 8)
        {
            wCheckDigitFromCode=sCode.Substring(7,1);
            sCode=sCode.Substring(1,6);
        }
        else
        {
            throw new errUPC_EBadLen();
        }

        // The leading digit is always written as 0, whatever the first character of a 7- or
        // 8-digit input was, and these seven characters are what the check digit is computed from.
        wCode="0"+sCode;

        // チェックデジットを計算する
        CheckDigit cd= new CheckDigit();
        // An empty result from Modulus10W3_UPC_E throws errUPC_E_BadCodeForCheckDigit. A supplied
        // digit that differs throws errUPC_ECheckDigit, so the digit that is drawn is always the
        // computed one.
        string wCheckDigit = cd.Modulus10W3_UPC_E(wCode.Substring(0,7));

        if(wCheckDigit.Equals(""))
        {
            throw new errUPC_E_BadCodeForCheckDigit();
        }

        if(!wCheckDigitFromCode.Equals("") && !(wCheckDigitFromCode.Equals(wCheckDigit)))
        {
            throw new errUPC_ECheckDigit();
        }

        // wCode is now eight characters: "0", six digits and the check digit. Characters 0 and 7
        // print outside the bars and 1 to 6 under them.
        wCode="0"+sCode+wCheckDigit;

        //画像出力の場合はbitmapキャンバスを作製、描画後にGraphicsを入れ替え
        if(pImgFilePath != null)
        {
            // _orgGraph keeps the Graphics in use before the swap (null for an image-only
            // instance) so it can be restored after saving. Without kintou, TEXTMARGIN_X is
            // converted to _unit, shifts the bars right and is also stored in cm.RightMargin
            // before the canvas is created.
            _orgGraph=pG;
            if(!pKintou)
            {
                float marginX = cm.CmTo(_unit, TEXTMARGIN_X);
                pX = pX + marginX;
                cm.RightMargin = marginX;

            }
            // GetCanvasAndGraphics takes pX, pWidth and pHeight by ref and hands back the bitmap
            // through wBMP. The Graphics it returns replaces pG until the file is saved.
            pG = cm.GetCanvasAndGraphics(ref pX, ref pWidth, ref pHeight, _unit, cm.dpi, pTw, pFont, _imgFormat, ref wBMP);
        }

        // ********* バーコードを書く ***********

        //回転の処理
        System.Drawing.Drawing2D.Matrix beforTranslate =pG.Transform;
        // Rotation is applied only for Graphics output. The matrix from cm.Rotate is built around
        // pX, pY and pHeight times _scale, assigned to pG.Transform and then disposed, and the
        // transform saved in beforTranslate is put back near the end.
        if(pAngle!=0 && pImgFilePath == null)
        {
            System.Drawing.Drawing2D.Matrix TranslateMatrix;
            TranslateMatrix=cm.Rotate(pAngle,pX * _scale,pY * _scale,pHeight * _scale);
            pG.Transform=TranslateMatrix;
            TranslateMatrix.Dispose();
            pG.ScaleTransform( _scale, _scale);
        }

        // 拡大率を考慮してサイズを計算する
        float temp_Height = cm.ToCm(pG, pHeight);
        // pHeight is converted to centimetres in the current page unit and back with the page unit
        // briefly set to Pixel. This gives pHeight1, the bar height inside the pixel-based
        // metafile, and the page unit is restored at once.
        System.Drawing.GraphicsUnit orgUnit_temp = pG.PageUnit;
        pG.PageUnit = System.Drawing.GraphicsUnit.Pixel;
        float pHeight1 = cm.CmTo(pG, temp_Height);
        pG.PageUnit = orgUnit_temp;

        //数値表現
        int wCheckDigit2=int.Parse(wCheckDigit);
        // kyo is indexed by the numeric check digit, and bit 5 - i of that entry chooses row 1 or
        // row 0 of num for data digit i. The same two tables are repeated in pDrawDelicate,
        // pDrawDirect and pWriteSVG, so any edit must be made in all four.
        int[] kyo =
            {
                (1 << 2) | (1 << 1) | (1 << 0),
                (1 << 3) | (1 << 1) | (1 << 0),
                (1 << 3) | (1 << 2) | (1 << 0),
                (1 << 3) | (1 << 2) | (1 << 1),
                (1 << 4) | (1 << 1) | (1 << 0),
                (1 << 4) | (1 << 3) | (1 << 0),
                (1 << 4) | (1 << 3) | (1 << 2),
                (1 << 4) | (1 << 2) | (1 << 0),
                (1 << 4) | (1 << 2) | (1 << 1),
                (1 << 4) | (1 << 3) | (1 << 1)
            };

        // num[row, digit] holds seven modules in bits 6 down to 0, read left to right through
        // tmp_bitFlg >> i2. A set bit is a black module and a clear bit a white one.
        int[,] num =
            {
                {
                    (1 << 5) | (1 << 2) | (1 << 1) | (1 << 0),
                    (1 << 5) | (1 << 4) | (1 << 1) | (1 << 0),
                    (1 << 4) | (1 << 3) | (1 << 1) | (1 << 0),
                    (1 << 5) | (1 << 0),
                    (1 << 4) | (1 << 3) | (1 << 2) | (1 << 0),
                    (1 << 5) | (1 << 4) | (1 << 3) | (1 << 0),
                    (1 << 2) | (1 << 0),
                    (1 << 4) | (1 << 0),
                    (1 << 3) | (1 << 0),
                    (1 << 4) | (1 << 2) | (1 << 1) | (1 << 0)
                },
                {
                    (1 << 3) | (1 << 2) | (1 << 0),
                    (1 << 4) | (1 << 3) | (1 << 0),
                    (1 << 4) | (1 << 1) | (1 << 0),
                    (1 << 5) | (1 << 4) | (1 << 3) | (1 << 2) | (1 << 0),
                    (1 << 5) | (1 << 1) | (1 << 0),
                    (1 << 5) | (1 << 4) | (1 << 0),
                    (1 << 5) | (1 << 3) | (1 << 2) | (1 << 1) | (1 << 0),
                    (1 << 5) | (1 << 4) | (1 << 3) | (1 << 1) | (1 << 0),
                    (1 << 5) | (1 << 4) | (1 << 2) | (1 << 1) | (1 << 0),
                    (1 << 3) | (1 << 1) | (1 << 0)
                }
            };
        // Draw uses 4 units per module in the metafile. The metafile is stretched to the requested
        // width later, so this value sets drawing resolution rather than final size.
        float whiteWidthKijun = 4;  // 4dotを基準
        float blackWidthKijun = 10; // 10dotを基準
        float[] minWidthBase = { whiteWidthKijun, blackWidthKijun };

        float pos = 0;

        // 文字配置情報
        float[] a_x_no = new float[4];

        //人間が読める数列のテキスト配置用配列
        float[] a_x_str = new float[wCode.Length+1];
        int a_x_str_count = 0;

        // This pass only measures: 3 start-guard modules, 7 per data digit and 6 end-guard
        // modules, all at 4 units. With six digits pos = 12 + 168 + 24 = 204, which becomes the
        // metafile width.
        for(int i = 0; i<3; i++)
        {
            pos = pos + minWidthBase[0];
        }

        for(int i = 0; i < sCode.Length; i++)
        {
            for(int q = 0; q < 7; q++)
            {
                pos = pos + minWidthBase[0];
            }
        }

        for(int i = 0; i < 6; i++)
        {
            pos = pos + minWidthBase[0];
        }

        // メタファイルに描画する
        System.Drawing.GraphicsUnit orgUnit = pG.PageUnit;
        pG.PageUnit = System.Drawing.GraphicsUnit.Pixel;
        float edgeStrHeightPlus;
        // Without kintou, the guard bars reach 0.2 cm (in pixels) below the data bars, and the
        // metafile frame is made that much taller to hold them.
        if(!pKintou)
        {
            edgeStrHeightPlus = cm.CmTo(pG, 0.2f);
        }
        else
        {
            edgeStrHeightPlus = 0;
        }
        // The metafile is recorded against pG's device context into a MemoryStream, with a pixel
        // frame of pos by pHeight1 plus the guard extension. The HDC is released before any
        // drawing happens through the metafile's own Graphics g.
        IntPtr HDC = pG.GetHdc();
        System.Drawing.Imaging.Metafile metaFile = new Metafile(new MemoryStream(), HDC,
            new RectangleF(0f,0f,pos,pHeight1 + edgeStrHeightPlus), System.Drawing.Imaging.MetafileFrameUnit.Pixel);
        pG.ReleaseHdc(HDC);
        Graphics g = Graphics.FromImage(metaFile);
        g.PageUnit = System.Drawing.GraphicsUnit.Pixel;
        pG.PageUnit=orgUnit;
        // pos restarts at 0 so the drawing pass covers the same 204 units it just measured.
        pos = 0;

        a_x_str_count=0;

        // a_x_no holds metafile x positions: [0] for the left digit, [1] for the start of the data
        // digits, [2] for their end and [3] for the right edge. Each is scaled by pWidth / pos
        // when text is placed.
        a_x_no[0] = pos - cm.CmTo(g, TEXTMARGIN_X);

        if(pTw && !pKintou)
        {
            a_x_str[a_x_str_count] = pos - cm.CmTo(g, TEXTMARGIN_X);
            a_x_str_count++;
        }

        // Start guard: modules 0 and 2 are black and module 1 is white, each 4 units wide, so the
        // data digits begin at 12.
        for(int i = 0; i < 3; i++)
        {
            int ji = 0;
            if((i&1) == 0)
            {
                g.FillRectangle(Brushes.Black, new System.Drawing.RectangleF(pos, 0, minWidthBase[0], (pHeight1 + edgeStrHeightPlus)));
            }
            pos = pos + minWidthBase[ji];
        }

        a_x_no[1] = pos;

        int bit_flag;
        // bit_flag >> i walks bits 5 down to 0 of kyo[check digit], one bit per data digit.
        bit_flag = 1 << 5;

        for(int i = 0; i < sCode.Length; i++)
        {
            if(pTw && !pKintou)
            {
                a_x_str[a_x_str_count] = pos;
                a_x_str_count++;
            }

            int _parity = 0;
            if((kyo[wCheckDigit2] & (bit_flag >> i)) != 0)
            {
                _parity = 1;
            }

            int tmp = int.Parse(sCode.Substring(i, 1));
            int tmp_bitFlg = 1 << (6-0);
            int ji2 = 0;
            // Adjacent set bits merge into one rectangle: ji2 counts the run, and a clear bit
            // draws 4 * ji2 and jumps past the run plus that white module. For a hypothetical
            // 0110001, pos goes to 4, a bar 8 wide is drawn at 4, pos moves to 16, then to 24, and
            // the trailing run is drawn at 24.
            for(int i2 = 0; i2 < 7; i2++)
            {
                if(((num[_parity,tmp] & (tmp_bitFlg >> i2)) != 0))
                {
                    ji2++;
                }
                else if (ji2 != 0)
                {
                    g.FillRectangle(Brushes.Black, new System.Drawing.RectangleF(pos, 0, (minWidthBase[0] * ji2), (pHeight1)));
                    pos = pos + ((minWidthBase[0] * ji2) + minWidthBase[0]);
                    ji2 = 0;
                }
                else
                {
                    pos = pos + minWidthBase[0];
                }
            }

            // A run that reaches the last module has no clear bit after it, so it is drawn here.
            // Every digit therefore advances pos by exactly 28.
            if(ji2 != 0)
            {
                g.FillRectangle(Brushes.Black, new System.Drawing.RectangleF(pos, 0, (minWidthBase[0] * ji2), (pHeight1)));
                pos = pos + (minWidthBase[0] * ji2);
            }
        }

        a_x_no[2] = pos;

        // End guard of six modules: positions 1, 3 and 5 are black with the extended guard height,
        // and the even positions are white.
        for(int i = 0; i < 6; i++)
        {
            int ji = 0;

            if((i&1) != 0)
            {
                g.FillRectangle(Brushes.Black, new System.Drawing.RectangleF(pos, 0, minWidthBase[0], pHeight1 + edgeStrHeightPlus));
            }
            pos = pos + minWidthBase[ji];
        }

        if(pTw && !pKintou)
        {
            a_x_str[a_x_str_count] = pos + cm.CmTo(g, 0.0375f);
            a_x_str_count++;
        }

        a_x_no[3] = pos;
        g.Dispose();

        // The metafile is stretched to pWidth by pHeight at pX, pY under pG's current transform.
        // From here on, a metafile x of v lands at pX + v * (pWidth / pos).
        pG.DrawImage(metaFile,pX,pY,pWidth,pHeight);
        metaFile.Dispose();
        g = null;
        metaFile = null;

        // 文字のプロットを行う。
        pHeight1 = Convert.ToInt32(pHeight);

        // pHeight1 now holds pHeight rounded by Convert.ToInt32 (half to even), so the factor
        // pHeight / pHeight1 in the y positions stays close to 1.
        if(pTw)
        {
            if(!pKintou)
            {
                // Middle-digit spacing is the scaled data width minus one font size and 0.1 cm,
                // divided by 4.9. The first digit sits TEXTMARGIN_X left of the bars and the check
                // digit 0.0375 cm right of them, about 0.16 cm above the bottom of the drawn
                // height.
                float split_interval =(((( a_x_no[2] - a_x_no[1] ) * (pWidth / pos)) - cm.PointTo(pG,pFont.SizeInPoints) - cm.CmTo(pG,0.1f)) / 4.9f );
                pG.DrawString(wCode.Substring(0,1),pFont,Brushes.Black,pX - cm.CmTo(pG, TEXTMARGIN_X), pY + (pHeight1-cm.CmTo(pG,0.16f)) * pHeight / pHeight1 );
                for(int i = 0; i < 6; i++)
                {
                    pG.DrawString(wCode.Substring(i + 1, 1), pFont, Brushes.Black, pX + a_x_no[1] * (pWidth / pos) + (i * split_interval) , pY+(pHeight1 - cm.CmTo(pG,0.16f)) * pHeight/ pHeight1);
                }
                pG.DrawString(wCode.Substring(7,1),pFont,Brushes.Black,  pX + a_x_no[3] * (pWidth / pos) + cm.CmTo(pG, 0.0375f)  , pY+(pHeight1-cm.CmTo(pG,0.16f)) * pHeight/ pHeight1  );
            }
            else
            {
                // Evenly spaced mode: all eight digits share pWidth minus one font size and 0.1
                // cm, across seven gaps. They start 0.05 cm inside pX, just below the drawn
                // height.
                float split_interval =((pWidth - cm.PointTo(pG,pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / (wCode.Length-1));
                for(int i = 0; i < wCode.Length; i++)
                {
                    pG.DrawString(wCode.Substring(i, 1), pFont, Brushes.Black, pX + (i * split_interval +cm.CmTo(pG,0.05f)),pY+ (pHeight1+cm.CmTo(pG,0.01f))*pHeight/ pHeight1);
                }
            }
        }

        //赤文字表現
        Util.DrawRedText(pG,pX,pY + pHeight - cm.PointTo(pG, 14));

        //バーコードを回転させる処理（復帰）
        pG.Transform =beforTranslate;

        //画像保存
        if(pImgFilePath != null)
        {
            // 出力
            Util.SaveRotateImage(pAngle,wBMP,pImgFilePath, _imgFormat);
            // The bitmap Graphics and the bitmap are disposed only after SaveRotateImage has
            // written the file, and pG goes back to the Graphics saved in _orgGraph.
            pG.Dispose();
            wBMP.Dispose();
            pG = _orgGraph;
        }

    }

    // ************** 統一宣言で出力 ＆ 精密描画 *****************
    public void DrawDelicate(string code, float x, float y,float minLineWidth, float height)
    {
        // minLineWidth is the width of one module in pG's page units. The barcode's total width
        // follows from it rather than being given.
        DrawDelicate(code, x, y, minLineWidth, height, null);
    }

    //画像出力オーバーロード
    public void DrawDelicate(string code, float x, float y, float minLineWidth, float height,string imgFilePath)
    {
        Common cm_right = null;
        pX = x;
        pY = y;
        pCode = code;
        pMinLineWidth = minLineWidth;
        pHeight = height;

        //画像ファイルの決定
        pImgFilePath = _imgFilePath;
        if(imgFilePath != null)
        {
            pImgFilePath = imgFilePath;
        }

        //画像バーコード用(_imgFilePathが設定されていない場合は__imgFilePathがnull)調整
        if(pImgFilePath != null)
        {
            // State handling matches Draw: cm is cloned before the 600 dpi default and reassigned
            // after pDrawDelicate returns.
            cm_right = cm.Clone();
            if(cm.dpi == 0f)
            {
                cm.dpi = 600f;
            }
            pX = 0;
            pY = 0;
        }

        // ** キャンバス作製と描画 **
        pDrawDelicate();

        if(pImgFilePath != null)
        {
            cm = cm_right;
        }

    }


    /// <summary>
    /// Draws bars straight onto pG at pMinLineWidth per module plus the black or white adjuster,
    /// advancing pX bar by bar, so pX holds the right edge afterwards. For image output it draws on
    /// a bitmap that is cropped to the used width before saving.
    /// </summary>
    private void pDrawDelicate()
    {
        //ライセンスCheck
        if(cm.flgDateOut)
        {
            throw new Exception("試用期間が終了しています。");
        }
        if(cm.flgStopLicense)
        {
                throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
        }

        string wCode = "";

        //親情報取得
        string sCode=cm.GetParaBarcodeOffice(pCode,ref pFont,ref pHeight);

        //画像出力時の調整
        float imgXex = 0;

        Bitmap wBMP=null;
        Graphics _orgGraph = null;

        // Validation, length handling and check-digit steps match pDraw exactly.
        if(!cm.IsNumeric(sCode))
        {
            throw new errUPC_EBadChar();
        }

        // 先頭にゼロをつける
        string wCheckDigitFromCode;
        if((sCode.Length) == 6)
        {
            wCheckDigitFromCode = "";
        }
        else if((sCode.Length) == 7)
        {
            sCode = sCode.Substring(1,6);
            wCheckDigitFromCode = "";
        }
        else if((sCode.Length) == 8)
        {
            wCheckDigitFromCode = sCode.Substring(7,1);
            sCode = sCode.Substring(1,6);
        }
        else
        {
            throw new errUPC_EBadLen();
        }

        // 先頭にゼロついきゃラクタをつける処理
        wCode = "0" + sCode;

        //チェックデジットの作成
        CheckDigit cd = new CheckDigit();
        string wCheckDigit = cd.Modulus10W3_UPC_E(wCode.Substring(0,7));

        if(wCheckDigit.Equals(""))
        {
            throw new errUPC_E_BadCodeForCheckDigit();
        }

        if(!wCheckDigitFromCode.Equals("") && !(wCheckDigitFromCode.Equals(wCheckDigit)))
        {
            throw new errUPC_ECheckDigit();
        }

        wCode = "0" + sCode + wCheckDigit;

        //画像バーコードの指示ならbitmapキャンバス作製
        if(pImgFilePath != null)
        {
            _orgGraph=pG;
            // The image height is converted from _unit to pixels. The canvas is not sized from
            // pWidth, which this path never sets, and the bitmap is cropped to the drawn width
            // before saving.
            pHeight = cm.ToPixel(_unit, pHeight);
            pG = cm.GetCanvasAndGraphics(262144f, ref pHeight,GraphicsUnit.Pixel,cm.dpi,pTw,pFont,_imgFormat,ref wBMP);
        }

        if(pImgFilePath != null && !pKintou)
        {
            // imgXex shifts every bar right by TEXTMARGIN_X on the image canvas. The first digit,
            // drawn TEXTMARGIN_X left of the bars, then starts at x 0 inside the bitmap.
            imgXex = cm.CmTo(pG, TEXTMARGIN_X);
        }

        //回転を調整する
        System.Drawing.Drawing2D.Matrix beforTranslate =pG.Transform;
        // Rotation and restore work as in pDraw, and only for Graphics output.
        if(pAngle != 0 && pImgFilePath == null)
        {
            System.Drawing.Drawing2D.Matrix TranslateMatrix;
            TranslateMatrix=cm.Rotate(pAngle,pX * _scale,pY * _scale,pHeight * _scale);
            pG.Transform=TranslateMatrix;
            TranslateMatrix.Dispose();
            pG.ScaleTransform( _scale, _scale);
        }

            // ********* バーコードを書く ***********
        //数値表現
        int wCheckDigit2 = int.Parse(wCheckDigit);

        int[] kyo =
            {
                (1 << 2) | (1 << 1) | (1 << 0),
                (1 << 3) | (1 << 1) | (1 << 0),
                (1 << 3) | (1 << 2) | (1 << 0),
                (1 << 3) | (1 << 2) | (1 << 1),
                (1 << 4) | (1 << 1) | (1 << 0),
                (1 << 4) | (1 << 3) | (1 << 0),
                (1 << 4) | (1 << 3) | (1 << 2),
                (1 << 4) | (1 << 2) | (1 << 0),
                (1 << 4) | (1 << 2) | (1 << 1),
                (1 << 4) | (1 << 3) | (1 << 1)
            };

        int[,] num =
            {
                {
                    (1 << 5) | (1 << 2) | (1 << 1) | (1 << 0),
                    (1 << 5) | (1 << 4) | (1 << 1) | (1 << 0),
                    (1 << 4) | (1 << 3) | (1 << 1) | (1 << 0),
                    (1 << 5) | (1 << 0),
                    (1 << 4) | (1 << 3) | (1 << 2) | (1 << 0),
                    (1 << 5) | (1 << 4) | (1 << 3) | (1 << 0),
                    (1 << 2) | (1 << 0),
                    (1 << 4) | (1 << 0),
                    (1 << 3) | (1 << 0),
                    (1 << 4) | (1 << 2) | (1 << 1) | (1 << 0)
                },
                {
                  (1 << 3) | (1 << 2) | (1 << 0),
                  (1 << 4) | (1 << 3) | (1 << 0),
                  (1 << 4) | (1 << 1) | (1 << 0),
                  (1 << 5) | (1 << 4) | (1 << 3) | (1 << 2) | (1 << 0),
                  (1 << 5) | (1 << 1) | (1 << 0),
                  (1 << 5) | (1 << 4) | (1 << 0),
                  (1 << 5) | (1 << 3) | (1 << 2) | (1 << 1) | (1 << 0),
                  (1 << 5) | (1 << 4) | (1 << 3) | (1 << 1) | (1 << 0),
                  (1 << 5) | (1 << 4) | (1 << 2) | (1 << 1) | (1 << 0),
                  (1 << 3) | (1 << 1) | (1 << 0)
                }
            };

        // 基準単位となるミニマムサイズ
        float kijun_0_min_width_white = pMinLineWidth + KuroBarChousei;
        // Indexes 0 and 1 add the black adjuster, and indexes 2 and 3 the white one. With
        // pMinLineWidth 2, KuroBarChousei 0.5 and ShiroBarChousei -0.5, a black module is 2.5 and
        // a white module 1.5, so a three-module bar is 7.5 wide.
        float kijun_0_min_width_black = pMinLineWidth * 2.5f + KuroBarChousei;
        float kijun_1_min_width_white = pMinLineWidth + ShiroBarChousei;
        float kijun_1_min_width_black = pMinLineWidth * 2.5f + ShiroBarChousei;

        // 4の倍数を想定しているが、あまりが出た場合には
        if((pMinLineWidth % 2) != 0)
        {
            // A module width with a remainder modulo 2, such as 3 or 2.5, switches the wide
            // entries to three times the module width.
            kijun_0_min_width_black = (pMinLineWidth * 3) + KuroBarChousei;
            kijun_1_min_width_black = (pMinLineWidth * 3) + ShiroBarChousei;
        }
        float[] minWidthBase = {kijun_0_min_width_white,kijun_0_min_width_black,kijun_1_min_width_white,kijun_1_min_width_black};

        // orgPosX keeps the left edge for the evenly spaced text, the red text and the kintou
        // spacing, because pX is advanced bar by bar.
        float orgPosX = pX;

        //画像出力ならば、ユーザの拡大率は絶対に1.0
        float drawScale = 1;

        //内接文字・オブジェクトサイズ調整
        float kintouStrHeightPlus;
        if(!pKintou)
        {
            // When digits print outside the bars, guard bars are lengthened by 0.22 cm in pG
            // units, while data bars keep pHeight.
            kintouStrHeightPlus = cm.CmTo(pG, 0.22f);
        }
        else
        {
            kintouStrHeightPlus = 0;
        }

        //テキストはバーコードの左端から入れる
        if(pTw && !pKintou)
        {
            // The first digit is drawn TEXTMARGIN_X left of the bars and 0.01 cm below their
            // bottom, before any bar moves pX.
            pG.DrawString(wCode.Substring(0,1),pFont,Brushes.Black,pX*drawScale + imgXex - cm.CmTo(pG, TEXTMARGIN_X), (pY + pHeight + cm.CmTo(pG,0.01f)));
        }

        // Start guard: the black modules use minWidthBase[0] and the white one minWidthBase[2], so
        // the adjusters also change guard widths.
        for(int i = 0; i < 3; i++)
        {
            int ji=0;
            int ji3=2;
            if((i&1)==0)
            {
                pG.FillRectangle(Brushes.Black, new System.Drawing.RectangleF(pX + imgXex, pY, minWidthBase[ji], pHeight + kintouStrHeightPlus));
            }

            if((i&1)==0)
            {
                pX=pX+minWidthBase[ji];
            }
            else
            {
                pX=pX+minWidthBase[ji3];
            }

        }

        // gWidthRight marks where the six middle digits start: the end of the start guard plus
        // cm.ToCm(pG, 20).
        float gWidthRight = pX * drawScale + cm.ToCm(pG, 20);

        int bit_flag;
        bit_flag=1 << 5;

        // The module walk matches pDraw, but black runs are minWidthBase[0] * ji2 wide and each
        // white module is minWidthBase[2]. A digit's width therefore depends on how many black and
        // white modules it has when the two adjusters differ.
        for(int i = 0; i < sCode.Length; i++)
        {
            int _parity=0;

            if((kyo[wCheckDigit2] & (bit_flag >> i)) != 0)
            {
                _parity=1;
            }

            int tmp = int.Parse(sCode.Substring(i,1));
            int tmp_bitFlg = 1 << (6-0);
            int ji2=0;

            for(int _i = 0; _i < 7; _i++)
            {
                if(((num[_parity,tmp] & (tmp_bitFlg >> _i))!= 0))
                {
                    ji2++;
                }
                else if(ji2 != 0)
                {
                    pG.FillRectangle(Brushes.Black, new System.Drawing.RectangleF(pX + imgXex, pY, (minWidthBase[0] * ji2), pHeight));
                    pX=pX + (minWidthBase[0] * ji2) + minWidthBase[2];
                    ji2=0;
                }
                else
                {
                    pX=pX+minWidthBase[2];
                }
            }

            if(ji2 != 0)
            {
                pG.FillRectangle(Brushes.Black, new System.Drawing.RectangleF(pX + imgXex, pY, (minWidthBase[0] * ji2), pHeight));
                pX=pX+(minWidthBase[0] * ji2);
            }
        }


        float gWidthLeft = pX * drawScale;
        if(pTw && !pKintou)
        {
                // The six middle digits are spread from gWidthRight across the data width less one
                // font size and 0.1 cm, divided by 4.9. They are drawn before the end guard moves
                // pX.
                float split_interval =((gWidthLeft - gWidthRight - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG, 0.1f)) / 4.9f );

                for(int i = 0; i < 6; i++)
                {
                    pG.DrawString(wCode.Substring(i + 1,1), pFont, Brushes.Black, gWidthRight + imgXex + i * split_interval, (pY+pHeight+cm.CmTo(pG,0.01f)));
                }
        }
        // End guard: odd positions are black modules of minWidthBase[0] at the extended height,
        // and even positions are white modules of minWidthBase[2].
        for(int i = 0; i < 6; i++)
        {
            int ji = 0;
            int ji3=2;
            if((i&1) != 0)
            {
                pG.FillRectangle(Brushes.Black, new System.Drawing.RectangleF(pX + imgXex, pY, minWidthBase[ji], pHeight + kintouStrHeightPlus));
            }

            if((i&1) != 0)
            {
                pX=pX+minWidthBase[ji];
            }
            else
            {
                pX=pX+minWidthBase[ji3];
            }
        }


        //内接表示関連
        if(pTw &&　!pKintou)
        {
            // The check digit goes 0.0375 cm right of the end guard, whose right edge pX now
            // holds.
            pG.DrawString(wCode.Substring(7,1),pFont,Brushes.Black, pX * drawScale + imgXex + cm.CmTo(pG, 0.0375f), (pY+pHeight+cm.CmTo(pG,0.01f)));
        }

        //内接時の文字
        if(pTw && pKintou)
        {
            // Evenly spaced text uses the drawn width pX - orgPosX, and eight digits give seven
            // gaps.
            float split_interval =((pX - orgPosX - cm.PointTo(pG,pFont.SizeInPoints) - cm.CmTo(pG,0.1f)) / (wCode.Length-1));
            for(int i = 0; i < wCode.Length; i++)
            {
                pG.DrawString(wCode.Substring(i, 1), pFont, Brushes.Black, orgPosX + i * split_interval + cm.CmTo(pG,0.05f), (pY + pHeight + cm.CmTo(pG,0.01f))  );
            }
        }

        //赤文字
        Util.DrawRedText(pG,orgPosX,pY + pHeight - cm.PointTo(pG, 14));

        //回転復旧
        pG.Transform=beforTranslate;

        // 画像出力
        if(pImgFilePath != null)
        {
            // The crop keeps the barcode width plus imgXex on each side at full bitmap height. The
            // crop, not wBMP, is what SaveRotateImage writes, and the canvas Graphics and both
            // bitmaps are disposed afterwards.
            Rectangle backRect = new Rectangle(0,0,(int)(pX + imgXex *2),wBMP.Height);
            Bitmap wBMP2 = wBMP.Clone(backRect,wBMP.PixelFormat);
            Util.SaveRotateImage(pAngle,wBMP2,pImgFilePath,_imgFormat);
            pG.Dispose();
            wBMP.Dispose();
            wBMP2.Dispose();
            pG = _orgGraph;
        }

    }

    // ************** 統一宣言で出力 ＆ アスペクト比 *****************
    public void DrawDirect(string code, float x, float y,float width, float height)
    {
            // Fits the barcode into width by computing the module width itself. width and height
            // are in pG's page units, or in ImgDrawUnit for image output.
            DrawDirect(code, x, y, width, height, null);
    }

    //画像出力オーバーロード
    public void DrawDirect(string code, float x, float y,float width, float height,string imgFilePath)
    {
            Common cm_right = null;

            // orgUnit only matters on the Graphics path, where pG's page unit is switched to Pixel
            // for the whole call and restored in finally.
            System.Drawing.GraphicsUnit orgUnit = GraphicsUnit.Pixel;    //GraphicsUnit型の変数を宣言

            //画像ファイルの決定
            pImgFilePath = _imgFilePath;
            if(imgFilePath != null)
            {
                pImgFilePath = imgFilePath;
            }

            //画像バーコード用(_imgFilePathが設定されていない場合は__imgFilePathがnull)調整
            if(pImgFilePath != null)
            {
                cm_right = cm.Clone();
                if(cm.dpi == 0f)
                {
                    cm.dpi = 600f;
                }
                pX = 0;
                pY = 0;
                pHeight = height;
                pWidth = width;
            }
            else
            {
                orgUnit = pG.PageUnit;

                //DrawDirectに限り、すべてピクセル単位で計算する
                pX=cm.ToPixel(pG, x);
                pY=cm.ToPixel(pG, y);
                pHeight=cm.ToPixel(pG, height);
                pWidth=cm.ToPixel(pG, width);
                pG.PageUnit = System.Drawing.GraphicsUnit.Pixel;
            }

            pCode = code;
            // pMinLineWidth is reset to 1 on each call because pDrawDirect overwrites it with the
            // fitted width.
            pMinLineWidth = 1;
            // An empty code skips the license checks and draws nothing; the state changed above is
            // still put back.
            // ** キャンバス作製と描画 **
            try
            {
                if(pCode != "")
                    pDrawDirect();
            }
            finally
            {
                //画像ファイルの場合は元に帰す
                if(pImgFilePath != null)
                {
                    cm = cm_right;
                }
                else
                {
                    pG.PageUnit =orgUnit;
                }
            }

    }

    /// <summary>
    /// Runs the layout twice. Pass 0 measures with one unit per module and counts black and white
    /// modules, after which the module width is fitted to pWidth. Pass 1 draws with that width. For
    /// image output the canvas is recreated between the passes at the fitted size.
    /// </summary>
    private void pDrawDirect()
    {
        //ライセンスCheck
        if(cm.flgDateOut)
        {
            throw new Exception("試用期間が終了しています。");
        }
        if(cm.flgStopLicense)
        {
                throw new Exception("ライセンス違反：停止されたライセンスを使用しないでください。");
        }

        string wCode = "";

        //親情報取得
        string sCode=cm.GetParaBarcodeOffice(pCode,ref pFont,ref pHeight);

        //画像出力時の調整
        float imgXex = 0;

        Bitmap wBMP=null;
        Graphics _orgGraph = null;

        // Validation, length handling and check-digit steps match pDraw exactly.
        if(!cm.IsNumeric(sCode))
        {
            throw new errUPC_EBadChar();
        }

        // 先頭にゼロをつける
        string wCheckDigitFromCode;
        if((sCode.Length) == 6)
        {
            wCheckDigitFromCode="";
        }
        else if((sCode.Length) == 7)
        {
            sCode=sCode.Substring(1,6);
            wCheckDigitFromCode="";
        }
        else if((sCode.Length) == 8)
        {
            wCheckDigitFromCode=sCode.Substring(7,1);
            sCode=sCode.Substring(1,6);
        }
        else
        {
            throw new errUPC_EBadLen();
        }

        // ゼロキャラクターをつける処理
        wCode="0"+sCode;

        //デジット計算
        CheckDigit cd = new CheckDigit();
        string wCheckDigit = cd.Modulus10W3_UPC_E(wCode.Substring(0,7));

        if(wCheckDigit.Equals(""))
        {
            throw new errUPC_E_BadCodeForCheckDigit();
        }

        if(!wCheckDigitFromCode.Equals("") && !(wCheckDigitFromCode.Equals(wCheckDigit)))
        {
            throw new errUPC_ECheckDigit();
        }

        wCode="0"+sCode+wCheckDigit;

        //画像バーコードの指示ならbitmapキャンバス作製
        if(pImgFilePath != null)
        {
            _orgGraph=pG;
            // This first canvas is sized from pWidth and pHeight in _unit. It is disposed and
            // replaced after pass 0, once the fitted width is known.
            pG = cm.GetCanvasAndGraphics(ref pWidth, ref pHeight, _unit, cm.dpi, pTw, pFont, _imgFormat, ref wBMP);
        }

        if(pImgFilePath != null && !pKintou)
        {
            imgXex = cm.CmTo(pG, TEXTMARGIN_X);
        }

        //回転の処理
        System.Drawing.Drawing2D.Matrix beforTranslate =pG.Transform;
        // Rotation and restore work as in pDraw, and only for Graphics output.
        if(pAngle!=0 && pImgFilePath == null)
        {
            System.Drawing.Drawing2D.Matrix TranslateMatrix;
            TranslateMatrix=cm.Rotate(pAngle,pX * _scale,pY * _scale,pHeight * _scale);
            pG.Transform=TranslateMatrix;
            TranslateMatrix.Dispose();
            pG.ScaleTransform( _scale, _scale);
        }

        // ********* バーコードを書く ***********
        //数値表現
        int wCheckDigit2 = int.Parse(wCheckDigit);

        int[] kyo =
            {
                (1 << 2) | (1 << 1) | (1 << 0),
                (1 << 3) | (1 << 1) | (1 << 0),
                (1 << 3) | (1 << 2) | (1 << 0),
                (1 << 3) | (1 << 2) | (1 << 1),
                (1 << 4) | (1 << 1) | (1 << 0),
                (1 << 4) | (1 << 3) | (1 << 0),
                (1 << 4) | (1 << 3) | (1 << 2),
                (1 << 4) | (1 << 2) | (1 << 0),
                (1 << 4) | (1 << 2) | (1 << 1),
                (1 << 4) | (1 << 3) | (1 << 1)
            };

        int[,] num =
            {
                {
                    (1 << 5) | (1 << 2) | (1 << 1) | (1 << 0),
                    (1 << 5) | (1 << 4) | (1 << 1) | (1 << 0),
                    (1 << 4) | (1 << 3) | (1 << 1) | (1 << 0),
                    (1 << 5) | (1 << 0),
                    (1 << 4) | (1 << 3) | (1 << 2) | (1 << 0),
                    (1 << 5) | (1 << 4) | (1 << 3) | (1 << 0),
                    (1 << 2) | (1 << 0),
                    (1 << 4) | (1 << 0),
                    (1 << 3) | (1 << 0),
                    (1 << 4) | (1 << 2) | (1 << 1) | (1 << 0)
                },
                {
                    (1 << 3) | (1 << 2) | (1 << 0),
                    (1 << 4) | (1 << 3) | (1 << 0),
                    (1 << 4) | (1 << 1) | (1 << 0),
                    (1 << 5) | (1 << 4) | (1 << 3) | (1 << 2) | (1 << 0),
                    (1 << 5) | (1 << 1) | (1 << 0),
                    (1 << 5) | (1 << 4) | (1 << 0),
                    (1 << 5) | (1 << 3) | (1 << 2) | (1 << 1) | (1 << 0),
                    (1 << 5) | (1 << 4) | (1 << 3) | (1 << 1) | (1 << 0),
                    (1 << 5) | (1 << 4) | (1 << 2) | (1 << 1) | (1 << 0),
                    (1 << 3) | (1 << 1) | (1 << 0)
                }
            };

        // 基準単位となるミニマルサイズ
        float kijun_0_min_width_white = pMinLineWidth + KuroBarChousei;
        float kijun_0_min_width_black = pMinLineWidth * 2.5f + KuroBarChousei;
        float kijun_1_min_width_white = pMinLineWidth + ShiroBarChousei;
        float kijun_1_min_width_black = pMinLineWidth * 2.5f + ShiroBarChousei;

        // 4の倍数でない場合はあまりが出る
        if(!pJustWidth && (pMinLineWidth % 2) != 0)
        {
            kijun_0_min_width_black = (pMinLineWidth * 3) + KuroBarChousei;
            kijun_1_min_width_black = (pMinLineWidth * 3) + ShiroBarChousei;
        }
        float[] minWidthBase = {kijun_0_min_width_white, kijun_0_min_width_black,kijun_1_min_width_white,kijun_1_min_width_black};

        // orgPosX holds the caller's x (already in pixels on the Graphics path, 0 for images). pX
        // restarts at 0 each pass and is used as an offset from it.
        float orgPosX = pX;

        //画像出力ならば、ユーザの拡大率は絶対に1.0
        float drawScale = 1;

        //内接文字・オブジェクトサイズ調整
        float kintouStrHeightPlus;
        if(!pKintou)
        {
            kintouStrHeightPlus = cm.CmTo(pG, 0.22f);
        }
        else
        {
            kintouStrHeightPlus = 0;
        }

        // バーの本数
        int _blackCount = 0;
        int _whiteCount = 0;

        // 中央の文字の開始位置
        float gWidthRight = 0;

        // 1回目で走査線の太さを計算し、2回目で描画する
        for(int pNow = 0; pNow < 2; pNow++)
        {
            // Pass 0 gives every module width 1, so pX ends at the module count: 3 + 6 * 7 + 6 =
            // 51.
            if(pNow == 0)
            {
                kijun_0_min_width_white = 1;
                kijun_1_min_width_white = 1;
                kijun_0_min_width_black = 2.5f;
                kijun_1_min_width_black = 2.5f;

                // 4の倍数でない場合はあまりが出る
                if(!pJustWidth && (pMinLineWidth % 2) != 0)
                {
                    kijun_0_min_width_black = 3;
                    kijun_1_min_width_black = 3;
                }
            }
            else
            {
                kijun_0_min_width_white = pMinLineWidth + KuroBarChousei;
                kijun_0_min_width_black = pMinLineWidth * 2.5f + KuroBarChousei;
                kijun_1_min_width_white = pMinLineWidth + ShiroBarChousei;
                kijun_1_min_width_black = pMinLineWidth * 2.5f + ShiroBarChousei;

                // 4の倍数を想定しているが、あまりが出た場合には
                if(!pJustWidth && (pMinLineWidth % 2) != 0)
                {
                    kijun_0_min_width_black = (pMinLineWidth * 3) + KuroBarChousei;
                    kijun_1_min_width_black = (pMinLineWidth * 3) + ShiroBarChousei;
                }
            }

            minWidthBase[0] = kijun_0_min_width_white;
            minWidthBase[1] = kijun_0_min_width_black;
            minWidthBase[2] = kijun_1_min_width_white;
            minWidthBase[3] = kijun_1_min_width_black;
            // Drawing positions are pX + orgPosX + imgXex, so pX must start from 0 in both passes.
            pX=0;

            //カウンター
            _blackCount=0;
            _whiteCount=0;

            // Only pass 1 draws. Pass 0 runs the same branches just to advance pX and the
            // counters.
            if(pNow>0)
            {
                //テキストはバーコードの左端から入れる
                if(pTw && !pKintou)
                {
                    pG.DrawString(wCode.Substring(0,1),pFont,Brushes.Black,(pX + orgPosX) * drawScale + imgXex - cm.CmTo(pG, TEXTMARGIN_X),(pY+pHeight+cm.CmTo(pG,0.01f)));
                }
            }

            for(int i = 0; i < 3; i++)
            {
                int ji=0;
                int ji3=2;

                if((i&1)==0)
                {
                    if(pNow > 0)
                    {
                        pG.FillRectangle(Brushes.Black, new System.Drawing.RectangleF(pX + orgPosX + imgXex, pY, minWidthBase[ji], pHeight + kintouStrHeightPlus));
                    }
                        _blackCount ++;
                }
                else
                {
                    _whiteCount ++;
                }

                if((i&1)==0)
                {
                    pX=pX+minWidthBase[ji];
                }
                else
                {
                    pX=pX+minWidthBase[ji3];
                }
            }

            // gWidthRight is relative to orgPosX here; orgPosX is added back when the middle
            // digits are placed.
            gWidthRight = pX + cm.ToCm(pG, 20);

            int tmp,bit_flag2;
            bit_flag2=1 << 5;

            for(int i = 0; i < sCode.Length; i++)
            {
                int _parity=0;

                if((kyo[wCheckDigit2] & (bit_flag2 >> i)) != 0)
                {
                    _parity=1;
                }

                tmp = int.Parse(sCode.Substring(i,1));
                int tmp_bitFlg = 1 << (6-0);
                int ji2=0;

                for(int _i = 0; _i < 7; _i++)
                {
                    if(((num[_parity,tmp] & (tmp_bitFlg >> _i))!= 0))
                    {
                        ji2++;
                    }
                    else if(ji2 != 0)
                    {
                        if(pNow>0)
                        {
                            pG.FillRectangle(Brushes.Black, new System.Drawing.RectangleF(pX + orgPosX + imgXex, pY, (minWidthBase[0] * ji2), pHeight));
                        }

                        // _blackCount and _whiteCount count modules, not bars, so a three-module
                        // black run adds 3. That keeps them consistent with the per-module
                        // adjusters subtracted during fitting.
                        _blackCount=_blackCount+ji2;
                        _whiteCount++;

                        pX=pX+(minWidthBase[0] * ji2) + minWidthBase[2];
                        ji2=0;
                    }
                    else
                    {
                        _whiteCount++;
                        pX=pX+minWidthBase[2];
                    }
                }

                if(ji2 != 0)
                {
                    if(pNow>0)
                    {
                        pG.FillRectangle(Brushes.Black, new System.Drawing.RectangleF(pX+orgPosX+imgXex, pY, (minWidthBase[0] * ji2), pHeight));
                    }
                    pX=pX+(minWidthBase[0] * ji2);
                    _blackCount=_blackCount + ji2;
                }
            }

            float gWidthLeft = pX;
            if(pNow>0 && pTw && !pKintou)
            {
                gWidthRight = gWidthRight * drawScale;
                gWidthLeft = gWidthLeft * drawScale;
                // Middle-digit spacing is the distance from gWidthRight to the end of the data
                // digits, less one font size and 0.1 cm, over 4.9. orgPosX is added because both
                // ends are relative.
                float split_interval =((gWidthLeft - gWidthRight - cm.PointTo(pG, pFont.SizeInPoints)-cm.CmTo( pG, 0.1f)) / 4.9f );

                for(int i = 0; i < 6; i++)
                {
                    pG.DrawString(wCode.Substring(i + 1,1), pFont, Brushes.Black, orgPosX * drawScale + gWidthRight + imgXex + i * split_interval, (pY+pHeight+cm.CmTo(pG,0.01f)));
                }
            }
            for(int i = 0; i < 6; i++)
            {
                int ji = 0;
                int ji3=2;
                if((i&1) != 0)
                {
                    if(pNow > 0)
                    {
                        pG.FillRectangle(Brushes.Black, new System.Drawing.RectangleF(pX + orgPosX + imgXex, pY, minWidthBase[ji], pHeight + kintouStrHeightPlus));
                    }
                        _blackCount++;
                }
                else
                {
                    _whiteCount++;
                }

                if((i&1) != 0)
                {
                        pX=pX+minWidthBase[ji];
                 }
                 else
                 {
                        pX=pX+minWidthBase[ji3];
                 }
            }


            //内接文字
            if(pNow>0)
            {
                if(pTw && !pKintou)
                {
                    // The check digit goes 0.0375 cm right of the end guard, at pX + orgPosX +
                    // imgXex.
                    pG.DrawString(wCode.Substring(7,1),pFont,Brushes.Black ,pX + orgPosX + imgXex + cm.CmTo(pG, 0.0375f), (pY+pHeight+cm.CmTo(pG,0.01f)));
                }

                if(pTw && pKintou)
                {
                    // pX is the relative drawn width here, so seven gaps share it minus one font
                    // size and 0.1 cm.
                    float split_interval =((pX - cm.PointTo(pG, pFont.SizeInPoints) - cm.CmTo(pG,0.1f)) / (wCode.Length-1));
                    for(int i = 0; i < wCode.Length; i++)
                    {
                        pG.DrawString(wCode.Substring(i, 1), pFont, Brushes.Black, orgPosX + i * split_interval + cm.CmTo(pG,0.05f), (pY + pHeight + cm.CmTo(pG,0.01f))  );
                    }
                }
            }
            else
            {
                //調整
                if(!pJustWidth)
                {
                    // The fitted module width is pWidth minus the adjusters for every counted
                    // module, divided by the 51 modules. For pWidth 200 pixels and zero adjusters
                    // this is 200 / 51 = 3.92, truncated to 3 unless JustWidthInDrawDirect keeps
                    // 3.92. A result of 0 becomes 1.
                    pMinLineWidth=(int)((pWidth - (_blackCount * KuroBarChousei) - (_whiteCount *ShiroBarChousei)) / pX);
                }
                else
                {
                    pMinLineWidth=(pWidth - (_blackCount * KuroBarChousei) - (_whiteCount *ShiroBarChousei)) / pX;
                }
                if(pMinLineWidth==0)
                {
                    pMinLineWidth=1;
                }

                //画像出力ならば、キャンバスサイズの再作製が必要
                if(pImgFilePath != null)
                {
                    // The first canvas is disposed before its replacement is made. The new width
                    // is the module count times the fitted width, for example 51 * 3 = 153 pixels,
                    // with imgXex added on each side.
                    pG.Dispose();
                    wBMP.Dispose();
                    pWidth = pX * pMinLineWidth;
                    pG = cm.GetCanvasAndGraphics(pWidth + imgXex * 2, pHeight, GraphicsUnit.Pixel ,cm.dpi, pTw, pFont, _imgFormat, ref wBMP);
                }
            }
        }

        //赤文字
        Util.DrawRedText(pG,orgPosX,pY + pHeight - cm.PointTo(pG, 14));
        // The saved transform is restored on the current pG, which in image mode is the recreated
        // canvas.
        pG.Transform =beforTranslate;

        //画像出力
        if(pImgFilePath != null)
        {
            // 出力
            Util.SaveRotateImage(pAngle,wBMP,pImgFilePath, _imgFormat);
            // Disposal happens after saving, and pG goes back to the Graphics held in _orgGraph.
            pG.Dispose();
            wBMP.Dispose();
            pG = _orgGraph;
        }

    }
    // ************** 統一宣言で出力 ＆ 精密描画 ＆ SVG *****************
    public void WriteSVG(string code, float x, float y, float width, float height,string filePath)
    {
        //0.1mmを単位とした数値配列にする
        pX=cm.ToCm(pG, x)*10;
        pY=cm.ToCm(pG, y)*10;
        pCode = code;
        pWidth=cm.ToCm(pG, width)*10;
        pHeight=cm.ToCm(pG, height)*10;
        // pMinLineWidth 2 is only the starting value for the odd-width test in pass 0, which
        // replaces it with a fitted width.
        pMinLineWidth = 2;
        pFilePath = filePath;

        // An empty code returns before any file is created.
        if(pCode == "")
        {
            return;
        }

        pWriteSVG();
    }

    /// <summary>
    /// Writes an SVG document in two passes. Pass 0 only sums module widths into orgPosX, after
    /// which pMinLineWidth is fitted to pWidth. Pass 1 writes text and line elements. The code is
    /// taken straight from pCode, and pFont supplies the text attributes.
    /// </summary>
    private void pWriteSVG()
    {

        // SVGの字列処理に必要なFont情報を取得する
        float fontSize = pFont.Size;
        bool bfontBold=pFont.Bold;
        bool fontItalic = pFont.Italic;
        // The family name is requested for language identifier 1033 (English, United States).
        string fontName = pFont.FontFamily.GetName(1033);

        // ファイル名のexetension処理
        if(pFilePath.Substring(pFilePath.Length-5).ToLower()==".svgz" || pFilePath.Substring(pFilePath.Length-4).ToLower()==".svg" )
        {
        }
        else
        {
            // A path that does not end in .svg or .svgz, in any letter case, gets ".svg" appended.
            // The path needs at least five characters, or the first Substring throws
            // ArgumentOutOfRangeException.
            pFilePath=pFilePath + ".svg";
        }

        string wCode = pCode;
        string wFinalCode;
        // Checks match pDraw. Here wCode ends as the six digits and wFinalCode as the
        // eight-character printed text.
        if(!cm.IsNumeric(wCode))
        {
            throw new errUPC_EBadChar();
        }

        string wCheckDigitFromCode;
        if((wCode.Length) == 6)
        {
            wCheckDigitFromCode="";
        }
        else if((wCode.Length) == 7)
        {
            wCode=wCode.Substring(1,6);
            wCheckDigitFromCode="";
        }
        else if((wCode.Length) == 8)
        {
            wCheckDigitFromCode=wCode.Substring(7,1);
            wCode=wCode.Substring(1,6);
        }
        else
        {
            throw new errUPC_EBadLen();
        }

        wFinalCode="0"+wCode;

        // チェックデジットを計算する
        CheckDigit cd= new CheckDigit();
        string wCheckDigit = cd.Modulus10W3_UPC_E(wFinalCode.Substring(0,7));

        if(wCheckDigit.Equals(""))
        {
            throw new errUPC_E_BadCodeForCheckDigit();
        }

        if(!wCheckDigitFromCode.Equals("") && !(wCheckDigitFromCode.Equals(wCheckDigit)))
        {
            throw new errUPC_ECheckDigit();
        }

        wFinalCode="0"+wCode+wCheckDigit;

        // ファイル出力
        XmlTextWriter writer = new XmlTextWriter(pFilePath, System.Text.Encoding.UTF8);
        // XmlTextWriter creates or overwrites pFilePath as UTF-8 with indentation. Validation
        // failures above throw before the file is opened.
        writer.Formatting = Formatting.Indented;

        writer.WriteStartDocument();
        writer.WriteStartElement("svg");
        writer.WriteAttributeString("xmlns", "http://www.w3.org/2000/svg");
        writer.WriteAttributeString("xmlns:xlink", "http://www.w3.org/1999/xlink");

        // 基準単位となるミニマムサイズ
        float kijun_0_min_width_white = pMinLineWidth;
        float kijun_0_min_width_black = pMinLineWidth * 2.5f;
        float[] minWidthBase = {kijun_0_min_width_white,kijun_0_min_width_black};

        // 4の倍数でない場合はあまりが出る
        if((pMinLineWidth % 2) != 0)
        {
            kijun_0_min_width_black = (pMinLineWidth * 3);
        }

        float orgPosX = pX;

        // パリティ
        int parity = int.Parse(wCheckDigit);

        int[] kyo =
            {
                (1 << 2) | (1 << 1) | (1 << 0),
                (1 << 3) | (1 << 1) | (1 << 0),
                (1 << 3) | (1 << 2) | (1 << 0),
                (1 << 3) | (1 << 2) | (1 << 1),
                (1 << 4) | (1 << 1) | (1 << 0),
                (1 << 4) | (1 << 3) | (1 << 0),
                (1 << 4) | (1 << 3) | (1 << 2),
                (1 << 4) | (1 << 2) | (1 << 0),
                (1 << 4) | (1 << 2) | (1 << 1),
                (1 << 4) | (1 << 3) | (1 << 1)
            };

        int[,] num =
            {
                {
                    (1 << 5) | (1 << 2) | (1 << 1) | (1 << 0),
                    (1 << 5) | (1 << 4) | (1 << 1) | (1 << 0),
                    (1 << 4) | (1 << 3) | (1 << 1) | (1 << 0),
                    (1 << 5) | (1 << 0),
                    (1 << 4) | (1 << 3) | (1 << 2) | (1 << 0),
                    (1 << 5) | (1 << 4) | (1 << 3) | (1 << 0),
                    (1 << 2) | (1 << 0),
                    (1 << 4) | (1 << 0),
                    (1 << 3) | (1 << 0),
                    (1 << 4) | (1 << 2) | (1 << 1) | (1 << 0)
                },
                {
                    (1 << 3) | (1 << 2) | (1 << 0),
                    (1 << 4) | (1 << 3) | (1 << 0),
                    (1 << 4) | (1 << 1) | (1 << 0),
                    (1 << 5) | (1 << 4) | (1 << 3) | (1 << 2) | (1 << 0),
                    (1 << 5) | (1 << 1) | (1 << 0),
                    (1 << 5) | (1 << 4) | (1 << 0),
                    (1 << 5) | (1 << 3) | (1 << 2) | (1 << 1) | (1 << 0),
                    (1 << 5) | (1 << 4) | (1 << 3) | (1 << 1) | (1 << 0),
                    (1 << 5) | (1 << 4) | (1 << 2) | (1 << 1) | (1 << 0),
                    (1 << 3) | (1 << 1) | (1 << 0)
                }
            };

        //テキストとobj配置による調整サイズを計算
        float kintouStrHeightPlus;
        if(!pKintou)
        {
            // Guard lines are extended by 1.5 in the millimetre y attributes when digits print
            // outside the bars.
            kintouStrHeightPlus = 1.5f;
        }
        else
        {
            kintouStrHeightPlus = 0;
        }

        //文字のY位置
        float edgeTextFixX = pY + pHeight + 0.04f + fontSize / 72 * 25.4f - fontSize*0.032f*2;

        // バーを書く
        for(int pNow = 0; pNow < 2; pNow++)
        {
            if(pNow == 0)
            {
                // Pass 0 measures at one unit per module; only index 0 is read for advancing
                // orgPosX.
                kijun_0_min_width_white = 1;
                kijun_0_min_width_black = 2.5f;

                // 4の倍数でない場合はあまりが出る
                if((pMinLineWidth % 2) != 0)
                {
                    kijun_0_min_width_black = 3;
                }
            }
            else
            {
                kijun_0_min_width_white = pMinLineWidth;
                kijun_0_min_width_black = pMinLineWidth * 2.5f;

                // 4の倍数を想定しているが、あまりが出た場合には
                if((pMinLineWidth % 2) != 0)
                {
                    kijun_0_min_width_black = (pMinLineWidth * 3);
                }
            }
            minWidthBase[0] = kijun_0_min_width_white;
            minWidthBase[1] = kijun_0_min_width_black;
            // In this method orgPosX is the running x offset and restarts at 0 each pass. The
            // caller's x lives in pX and enters every coordinate as pX / 25.4 * 96.
            orgPosX=0;

            if(pNow>0 && pTw && !pKintou)
            {
                writer.WriteStartElement("text");
                writer.WriteAttributeString(PmSvgAttr.Y.Name,System.Convert.ToString(edgeTextFixX)+"mm");
                // The first digit is placed 11.34 px left of the bars at the shared text y, with
                // the font attributes repeated on every text element.
                writer.WriteAttributeString(PmSvgAttr.X.Name,System.Convert.ToString(((pX/25.4)*96)+orgPosX-11.34000015258789)+"px");
                writer.WriteAttributeString(PmSvgAttr.FontName.Name,fontName);
                writer.WriteAttributeString(PmSvgAttr.FontSize.Name,System.Convert.ToString(fontSize)+"pt");

                if(bfontBold)
                {
                    writer.WriteAttributeString(PmSvgAttr.Color.Name,"black");
                    writer.WriteAttributeString(PmSvgAttr.Bold.Name,"70");
                }
                else
                {
                    writer.WriteAttributeString(PmSvgAttr.PaintColor.Name,"black");
                }
                if(fontItalic)
                {
                    writer.WriteAttributeString(PmSvgAttr.Italic.Name,"italic");
                }
                if(pFont.Strikeout)
                {
                    if(pFont.Underline)
                    {
                        writer.WriteAttributeString(PmSvgAttr.Strikeout.Name,"line-through underLine");
                    }
                    else
                    {
                        writer.WriteAttributeString(PmSvgAttr.Strikeout.Name,"line-through");
                    }
                }
                else
                {
                    if(pFont.Underline)
                    {
                        writer.WriteAttributeString(PmSvgAttr.Underline.Name,"underLine");
                    }
                }

                writer.WriteString(wFinalCode.Substring(0,1));
                writer.WriteEndElement();
            }

            for(int i = 0; i < 3; i++)
            {
                int ji=0;
                if(pNow >0 && (i&1)==0)
                {
                    // Each black module becomes separate 1 px vertical lines, one for each whole
                    // step i2 below minWidthBase[0]. A width of 2 gives two lines, and 2.5 gives
                    // three because the loop runs while i2 < 2.5.
                    for(int i2=0;i2<minWidthBase[ji];i2++)
                    {
                        writer.WriteStartElement("line");
                        writer.WriteAttributeString(PmSvgAttr.StartX.Name,System.Convert.ToString(((pX/25.4)*96)+orgPosX+i2)+"px");
                        writer.WriteAttributeString(PmSvgAttr.StartY.Name,System.Convert.ToString(pY)+"mm");
                        writer.WriteAttributeString(PmSvgAttr.EndX.Name,System.Convert.ToString(((pX/25.4)*96)+orgPosX+i2)+"px");
                        writer.WriteAttributeString(PmSvgAttr.EndY.Name,System.Convert.ToString(pY +pHeight+kintouStrHeightPlus)+"mm");
                        writer.WriteAttributeString(PmSvgAttr.Color.Name,"black");
                        writer.WriteAttributeString(PmSvgAttr.LineWidth.Name,"1px");
                        writer.WriteEndElement();
                    }
                }
                // orgPosX advances for every guard module in both passes, black or white.
                orgPosX=orgPosX+minWidthBase[ji];
            }

            int bit_flag2;
            bit_flag2=1 << 5;
            // In pass 1 each data digit's text is written at the x where its seven modules begin.
            for(int i = 0; i < wCode.Length; i++)
            {
                // テキストの配置処理
                if(pNow>0 && pTw && !pKintou)
                {
                    writer.WriteStartElement("text");
                    writer.WriteAttributeString(PmSvgAttr.Y.Name,System.Convert.ToString(edgeTextFixX)+"mm");
                    writer.WriteAttributeString(PmSvgAttr.X.Name,System.Convert.ToString(((pX/25.4)*96)+orgPosX)+"px");
                    writer.WriteAttributeString(PmSvgAttr.FontName.Name,fontName);
                    writer.WriteAttributeString(PmSvgAttr.FontSize.Name,System.Convert.ToString(fontSize)+"pt");

                    if(bfontBold)
                    {
                        writer.WriteAttributeString(PmSvgAttr.Color.Name,"black");
                        writer.WriteAttributeString(PmSvgAttr.Bold.Name,"70");
                    }
                    else
                    {
                        writer.WriteAttributeString(PmSvgAttr.PaintColor.Name,"black");
                    }
                    if(fontItalic)
                    {
                        writer.WriteAttributeString(PmSvgAttr.Italic.Name,"italic");
                    }
                    if(pFont.Strikeout)
                    {
                        if(pFont.Underline)
                        {
                            writer.WriteAttributeString(PmSvgAttr.Strikeout.Name,"line-through underLine");
                        }
                        else
                        {
                            writer.WriteAttributeString(PmSvgAttr.Strikeout.Name,"line-through");
                        }
                    }
                    else
                    {
                        if(pFont.Underline)
                        {
                            writer.WriteAttributeString(PmSvgAttr.Underline.Name,"underLine");
                        }
                    }
                    writer.WriteString(wCode.Substring(i,1));
                    writer.WriteEndElement();
                }

                int _parity=0;

                // parity is the numeric check digit, and it selects the kyo entry as in the
                // Graphics paths.
                if((kyo[parity] & (bit_flag2 >> i)) != 0)
                {
                    _parity=1;
                }

                int tmp = int.Parse(wCode.Substring(i,1));
                int tmp_bitFlg = 1 << (6-0);

                for(int _i = 0; _i < 7; _i++)
                {
                    // Set bits are not merged into runs here. Each set bit writes its own lines,
                    // and every module advances orgPosX by minWidthBase[0].
                    if(pNow > 0 && ((num[_parity,tmp] & (tmp_bitFlg >> _i))!= 0))
                    {
                        for(int i2=0;i2<minWidthBase[0];i2++)
                        {
                            writer.WriteStartElement("line");
                            writer.WriteAttributeString(PmSvgAttr.StartX.Name,System.Convert.ToString(((pX/25.4)*96)+orgPosX+i2)+"px");
                            writer.WriteAttributeString(PmSvgAttr.StartY.Name,System.Convert.ToString(pY)+"mm");
                            writer.WriteAttributeString(PmSvgAttr.EndX.Name,System.Convert.ToString(((pX/25.4)*96)+orgPosX+i2)+"px");
                            writer.WriteAttributeString(PmSvgAttr.EndY.Name,System.Convert.ToString(pY +pHeight)+"mm");
                            writer.WriteAttributeString(PmSvgAttr.Color.Name,"black");
                            writer.WriteAttributeString(PmSvgAttr.LineWidth.Name,"1px");
                            writer.WriteEndElement();
                        }
                    }
                    orgPosX=orgPosX+minWidthBase[0];
                }
            }

            for(int i = 0; i < 6; i++)
            {
                int ji=0;
                if(pNow >0 && (i & 1)!=0)
                {
                    for(int i2=0;i2<minWidthBase[ji];i2++)
                    {
                        writer.WriteStartElement("line");
                        writer.WriteAttributeString(PmSvgAttr.StartX.Name,System.Convert.ToString(((pX/25.4)*96)+orgPosX+i2)+"px");
                        writer.WriteAttributeString(PmSvgAttr.StartY.Name,System.Convert.ToString(pY)+"mm");
                        writer.WriteAttributeString(PmSvgAttr.EndX.Name,System.Convert.ToString(((pX/25.4)*96)+orgPosX+i2)+"px");
                        writer.WriteAttributeString(PmSvgAttr.EndY.Name,System.Convert.ToString(pY +pHeight+kintouStrHeightPlus)+"mm");
                        writer.WriteAttributeString(PmSvgAttr.Color.Name,"black");
                        writer.WriteAttributeString(PmSvgAttr.LineWidth.Name,"1px");
                        writer.WriteEndElement();
                    }
                }

                orgPosX=orgPosX+minWidthBase[ji];
            }


        //最後の文字の配置処理
            if(pNow>0 && pTw && !pKintou)
            {
                writer.WriteStartElement("text");
                writer.WriteAttributeString(PmSvgAttr.Y.Name,System.Convert.ToString(edgeTextFixX)+"mm");
                // The check digit is placed 5.67 px right of the end guard.
                writer.WriteAttributeString(PmSvgAttr.X.Name,System.Convert.ToString(((pX/25.4)*96)+orgPosX+5.670000076293945)+"px");
                writer.WriteAttributeString(PmSvgAttr.FontName.Name,fontName);
                writer.WriteAttributeString(PmSvgAttr.FontSize.Name,System.Convert.ToString(fontSize)+"pt");

                if(bfontBold)
                {
                    writer.WriteAttributeString(PmSvgAttr.Color.Name,"black");
                    writer.WriteAttributeString(PmSvgAttr.Bold.Name,"70");
                }
                else
                {
                    writer.WriteAttributeString(PmSvgAttr.PaintColor.Name,"black");
                }
                if(fontItalic)
                {
                    writer.WriteAttributeString(PmSvgAttr.Italic.Name,"italic");
                }
                if(pFont.Strikeout)
                {
                    if(pFont.Underline)
                    {
                        writer.WriteAttributeString(PmSvgAttr.Strikeout.Name,"line-through underLine");
                    }
                    else
                    {
                        writer.WriteAttributeString(PmSvgAttr.Strikeout.Name,"line-through");
                    }
                }
                else
                {
                    if(pFont.Underline)
                    {
                        writer.WriteAttributeString(PmSvgAttr.Underline.Name,"underLine");
                    }
                }
                writer.WriteString(wFinalCode.Substring(7,1));
                writer.WriteEndElement();
            }

            if(pNow>0 && pTw && pKintou)
            {
                // 上記と同様だが、空きスペースを埋める処理として、文字列の占有する長さを計算する。
                float split_interval =(float)((orgPosX - (fontSize / 72 * 96) - 3.78f) / (wFinalCode.Length-1));
                for(int i = 0; i < wFinalCode.Length; i++)
                {
                    writer.WriteStartElement("text");
                    writer.WriteAttributeString(PmSvgAttr.Y.Name,System.Convert.ToString(edgeTextFixX)+"mm");
                    writer.WriteAttributeString(PmSvgAttr.X.Name,System.Convert.ToString(((pX/25.4)*96)+i*split_interval+1.8899999856948853)+"px");
                    writer.WriteAttributeString(PmSvgAttr.FontName.Name,fontName);
                    writer.WriteAttributeString(PmSvgAttr.FontSize.Name,System.Convert.ToString(fontSize)+"pt");

                    if(bfontBold)
                    {
                        writer.WriteAttributeString(PmSvgAttr.Color.Name,"black");
                        writer.WriteAttributeString(PmSvgAttr.Bold.Name,"70");
                    }
                    else
                    {
                        writer.WriteAttributeString(PmSvgAttr.PaintColor.Name,"black");
                    }
                    if(fontItalic)
                    {
                        writer.WriteAttributeString(PmSvgAttr.Italic.Name,"italic");
                    }
                    if(pFont.Strikeout)
                    {
                        if(pFont.Underline)
                        {
                            writer.WriteAttributeString(PmSvgAttr.Strikeout.Name,"line-through underLine");
                        }
                        else
                        {
                            writer.WriteAttributeString(PmSvgAttr.Strikeout.Name,"line-through");
                        }
                    }
                    else
                    {
                        if(pFont.Underline)
                        {
                            writer.WriteAttributeString(PmSvgAttr.Underline.Name,"underLine");
                        }
                    }
                    writer.WriteString(wFinalCode.Substring(i,1));
                    writer.WriteEndElement();
                }
            }

            if(pNow == 0)
            {
                // The fitted width is pWidth / 25.4 * 96 divided by the pass-0 total of 51,
                // truncated. For example, pWidth 300 gives 1133.9 / 51, about 22.2, so 22, and a
                // result of 0 becomes 1.
                pMinLineWidth = (int)(((pWidth/25.4) * 96) / orgPosX);
                if(pMinLineWidth==0)
                {
                    pMinLineWidth=1;
                }
            }
        }

        // When cm.Seihin is false, a red "SAMPLE" text element is appended inside the svg element
        // after the barcode.
        if (!cm.Seihin)
        {
        // サンプル出力
        writer.WriteStartElement("text");
        writer.WriteAttributeString(PmSvgAttr.Y.Name,System.Convert.ToString(pY + 5f)+"px");
        writer.WriteAttributeString(PmSvgAttr.X.Name,System.Convert.ToString(pX)+"px");
        writer.WriteAttributeString(PmSvgAttr.FontName.Name,"Times New Roman");
        writer.WriteAttributeString(PmSvgAttr.FontSize.Name,"9pt");
        writer.WriteAttributeString(PmSvgAttr.PaintColor.Name,"RED");
        writer.WriteString("SAMPLE");
        writer.WriteEndElement();
        }

        // Closing the svg element and the document, then Flush and Close, completes the file on
        // disk.
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
        writer.Close();
    }
    /// <summary>
    /// Left text margin in centimetres. Every use passes it through CmTo first.
    /// </summary>
    private const float TEXTMARGIN_X = 0.3F;

    /// <summary>
    /// Default text font. GetParaBarcodeOffice may replace it during a Graphics draw call.
    /// </summary>
    private System.Drawing.Font pFont = new System.Drawing.Font("Arial", 9);
    private bool pKintou;
    /// <summary>
    /// Module width: DrawDelicate sets it, DrawDirect resets it to 1 and overwrites it with the
    /// fitted value, and WriteSVG fits it again, so after a call it holds that call's result.
    /// </summary>
    private float pMinLineWidth = 2;
    /// <summary>
    /// Per-call layout values. GetParaBarcodeOffice and the canvas helpers can rewrite them through
    /// ref, and DrawDirect stores them in pixels.
    /// </summary>
    private float pHeight = 0;
    private float pWidth = 0;
    private float pAngle = 0;
    private string pFilePath = null;
    private float pKuroBarChousei = 0;
    private float pShiroBarChousei = 0;

    private string pCode = "";
    private bool pTw = true;
    private float _scale = 1;
    /// <summary>
    /// After every image-mode call this is replaced by the clone taken at the start of that call.
    /// </summary>
    private Common cm = new Common();

    /// <summary>
    /// During image output this is the bitmap canvas's Graphics. It is set back to the saved
    /// Graphics once the worker saves the image.
    /// </summary>
    private System.Drawing.Graphics pG;
    private float pX;
    private float pY;

    //画像出力に関わるメンバ変数
    private string _imgFilePath = null;         //ファイル名
    /// <summary>
    /// Resolved per call from _imgFilePath or the call's argument. A non-null value selects image
    /// output in every worker.
    /// </summary>
    private string pImgFilePath;                //ファイル名
    private System.Drawing.Imaging.ImageFormat _imgFormat = System.Drawing.Imaging.ImageFormat.Png;    //出力フォーマット
    private System.Drawing.GraphicsUnit _unit = GraphicsUnit.Pixel;     //出力単位(ピクセル・ドット・イン)

    /// <summary>
    /// Read only in pDrawDirect, through the JustWidthInDrawDirect property.
    /// </summary>
    private bool pJustWidth;
    }
}
