/*
 * Declares the option enums and the drawing contract for the barcode classes in this namespace.
 * CodeSet128 chooses between automatic and fixed code-set selection. The internal Dx enums name
 * schemes, symbol sizes, attribute indexes, pixel pack orders and bit flags. IBarCode holds the
 * properties that tune output: rotation, black and white bar adjustment, text font, and image unit
 * and resolution. It also declares three families of draw calls, each with an overload that writes
 * to an image file path.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing.Imaging;
using Pelrira.BarCode;


namespace Pelrira.BarCode
{
    /// <summary>
    /// コードを指定して描画を行う方法
    /// </summary>
    public enum CodeSet128
    {
        /// <summary>
        /// AUTO is 0, so a default-initialised CodeSet128 field means automatic selection; the
        /// fixed sets run 1 to 3.
        /// </summary>
        AUTO = 0,
        CODE_A = 1,
        CODE_B = 2,
        CODE_C = 3
    }

    /// <summary>
    /// スキーム
    /// </summary>
    public enum DxScheme
    {
        /// <summary>
        /// The two automatic schemes are negative, which keeps them apart from the concrete schemes
        /// 0 to 6.
        /// </summary>
        DxSchemeAutoFast = -2,
        DxSchemeAutoBest = -1,
        DxSchemeAscii = 0,
        DxSchemeC40 = 1,
        DxSchemeText = 2,
        DxSchemeX12 = 3,
        DxSchemeEdifact = 4,
        DxSchemeBase256 = 5,
        DxSchemeAsciiGS1 = 6,
    }

    internal enum DxUnlatch
    {
        Explicit = 0,
        Implicit = 1,
    }

    internal enum DxRange
    {
        DxRangeGood = 0,
        DxRangeBad = 1,
        DxRangeEnd = 2,
    }

    internal enum DxSymAttribute
    {
        /// <summary>
        /// Values run 0 to 13 without gaps, so they can serve directly as indexes into a
        /// per-attribute table.
        /// </summary>
        DxSymAttribSymbolRows = 0,
        DxSymAttribSymbolCols = 1,
        DxSymAttribDataRegionRows = 2,
        DxSymAttribDataRegionCols = 3,
        DxSymAttribHorizDataRegions = 4,
        DxSymAttribVertDataRegions = 5,
        DxSymAttribMappingMatrixRows = 6,
        DxSymAttribMappingMatrixCols = 7,
        DxSymAttribInterleavedBlocks = 8,
        DxSymAttribBlockErrorWords = 9,
        DxSymAttribBlockMaxCorrectable = 10,
        DxSymAttribSymbolDataWords = 11,
        DxSymAttribSymbolErrorWords = 12,
        DxSymAttribSymbolMaxCorrectable = 13,
    }


    internal enum DxCodeSize
    {
        /// <summary>
        /// The three negative members request an automatic size. Going by their names, 0 to 23 are
        /// the square sizes and 24 to 29 the non-square ones, each block contiguous.
        /// </summary>
        DxSzRectAuto = -3,
        DxSzAuto = -2,
        DxSzShapeAuto = -1,
        DxSz10x10 = 0,
        DxSz12x12 = 1,
        DxSz14x14 = 2,
        DxSz16x16 = 3,
        DxSz18x18 = 4,
        DxSz20x20 = 5,
        DxSz22x22 = 6,
        DxSz24x24 = 7,
        DxSz26x26 = 8,
        DxSz32x32 = 9,
        DxSz36x36 = 10,
        DxSz40x40 = 11,
        DxSz44x44 = 12,
        DxSz48x48 = 13,
        DxSz52x52 = 14,
        DxSz64x64 = 15,
        DxSz72x72 = 16,
        DxSz80x80 = 17,
        DxSz88x88 = 18,
        DxSz96x96 = 19,
        DxSz104x104 = 20,
        DxSz120x120 = 21,
        DxSz132x132 = 22,
        DxSz144x144 = 23,
        DxSz8x18 = 24,
        DxSz8x32 = 25,
        DxSz12x26 = 26,
        DxSz12x36 = 27,
        DxSz16x36 = 28,
        DxSz16x48 = 29
    }
    internal enum DxFormat
    {
        Matrix = 0,
        Mosaic = 1,
    }

    /// <summary>
    /// Rectangular only
    /// </summary>
    internal enum DxEdge
    {
        /// <summary>
        /// Each edge is a single bit, so edges can be OR-combined into one mask and tested with
        /// AND.
        /// </summary>
        DxEdgeTop = 0x01,
        DxEdgeBottom = 0x02,
        DxEdgeLeft = 0x04,
        DxEdgeRight = 0x08,
    }

    internal enum DxChannelStatus
    {
        DxChannelValid = 0,
        DxChannelUnsupportedChar = 1,
        DxChannelCannotUnlatch = 2
    }

    internal enum DxFlip
    {
        DxFlipNone = 0x00,
        DxFlipX = 0x01,
        DxFlipY = 0x02,
    }

    internal enum DxPackOrder
    {
        /// <summary>
        /// Values are grouped by hundreds according to the bit depth in each name: 100 custom, 200
        /// 1bpp, 300 8bpp, 400 16bpp, 500 24bpp and 600 32bpp.
        /// </summary>
        DxPackCustom = 100,
        DxPack1bppK = 200,
        DxPack8bppK = 300,
        DxPack16bppRGB = 400,
        DxPack16bppRGBX = 401,
        DxPack16bppXRGB = 402,
        DxPack16bppBGR = 403,
        DxPack16bppBGRX = 404,
        DxPack16bppXBGR = 405,
        DxPack16bppYCbCr = 406,
        DxPack24bppRGB = 500,
        DxPack24bppBGR = 501,
        DxPack24bppYCbCr = 502,
        DxPack32bppRGBX = 600,
        DxPack32bppXRGB = 601,
        DxPack32bppBGRX = 602,
        DxPack32bppXBGR = 603,
        DxPack32bppCMYK = 604
    }

    internal enum DxMaskBit
    {
        /// <summary>
        /// The bit order runs against the names: DxMaskBit8 is the lowest bit 0x01 and DxMaskBit1
        /// the highest bit 0x80.
        /// </summary>
        DxMaskBit8 = 0x01,
        DxMaskBit7 = 0x02,
        DxMaskBit6 = 0x04,
        DxMaskBit5 = 0x08,
        DxMaskBit4 = 0x10,
        DxMaskBit3 = 0x20,
        DxMaskBit2 = 0x40,
        DxMaskBit1 = 0x80,
    }

    /// <summary>
    /// Rectangular only
    /// </summary>
    internal enum DxDirection
    {
        DxDirNone = 0x00,
        DxDirUp = 0x01,
        DxDirLeft = 0x02,
        DxDirDown = 0x04,
        DxDirRight = 0x08,
        /// <summary>
        /// The combined members are unions of single-direction bits. For example, DxDirHorizontal
        /// is 0x02 | 0x08 = 0x0A, so (dir &amp; DxDirHorizontal) != 0 matches either left or right.
        /// </summary>
        DxDirHorizontal = (DxDirLeft | DxDirRight),
        DxDirVertical = (DxDirUp | DxDirDown),
        DxDirRightUp = (DxDirRight | DxDirUp),
        DxDirLeftDown = (DxDirLeft | DxDirDown),
    }

    /// <summary>
    /// With no access modifier the interface is internal, so only this assembly can see or
    /// implement it.
    /// </summary>
    interface IBarCode
    {
        bool TextWrite { get; set; }
        bool TextKintou { get; set; }

        System.Drawing.Font TextFont { get; set; }


        /// <summary>
        /// 回転角度
        /// </summary>
        float RotateAngle { get; set; }

        /// <summary>
        /// 黒バーの調整用。
        /// 0より大きい数値を指定すると、黒い部分が増え、黒細が太り、白バーの幅が減る。
        /// 0を指定すると通常の描画
        /// 0より小さい値は無視されます
        /// (0.4/1000）mm単位での数値
        /// </summary>
        int KuroBarChousei { get; set; }

        /// <summary>
        /// 白バーの調整用（可変バーコードのみ）。
        /// 0より大きい数値を指定すると、白い部分が増え、黒細が狭くなり、白バーの幅も増える。
        /// 黒細を含む全体の幅は増えない。
        /// 0を指定すると通常の描画
        /// 0より小さい値は無視されます
        /// (0.4/1000）mm単位での数値
        /// </summary>
        int ShiroBarChousei { get; set; }

        /// <summary>
        /// Unit and resolution used when the barcode is rendered into an image file rather than
        /// onto a caller's Graphics.
        /// </summary>
        System.Drawing.GraphicsUnit ImgDrawUnit { get; set; }
        float ImgDpi { get; set; }



        /// <summary>
        /// バーコードを描画する
        /// </summary>
        /// <param name="code">描画するコード</param>
        /// <param name="x">描画x座標</param>
        /// <param name="y">描画y座標</param>
        /// <param name="width">バーコード全体の幅</param>
        /// <param name="height">バーコードの高さ</param>
        void Draw(string code, float x, float y, float width, float height);

        void Draw(string code, float x, float y, float width, float height, string imageFilePath);
        /// <summary>
        /// Unlike Draw, this sizes the symbol from a minimum line width instead of an overall
        /// width.
        /// </summary>
        void DrawDelicate(string code, float x, float y, float minLineWidth, float height);
        void DrawDelicate(string code, float x, float y, float minLineWidth, float height, string imageFilePath);
        /// <summary>
        /// Keeps Draw's width parameter; as with the other pairs, the second overload adds an
        /// imageFilePath for file output.
        /// </summary>
        void DrawDirect(string code, float x, float y, float width, float height);
        void DrawDirect(string code, float x, float y, float width, float height, string imageFilePath);

    }
}
