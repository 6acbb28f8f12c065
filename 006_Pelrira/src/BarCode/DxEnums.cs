/*
 * Declares the enumerations used by the Dx types: channel status, symbol sizes, directions, edges,
 * flips, formats, mask bits, pixel packing orders, range results, encoding schemes, symbol
 * attributes and unlatch modes. DxDirection, DxEdge and DxMaskBit use single-bit values, and
 * DxDirection also names some of their combinations. DxScheme is the only public one, so it is the
 * only value set callers outside the assembly can pass.
 */
namespace Pelrira.BarCode
{
    internal enum DxChannelStatus
    {
        DxChannelValid = 0,
        DxChannelUnsupportedChar = 1,
        DxChannelCannotUnlatch = 2
    }

    /// <summary>
    /// The three negative values are automatic choices. 0 to 23 are the square sizes from 10x10 to
    /// 144x144 in rising order, and 24 to 29 are the rectangular ones.
    /// </summary>
    internal enum DxCodeSize
    {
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

    /// <summary>
    /// Up, Left, Down and Right are bits 1, 2, 4 and 8, and the rest are their unions: Horizontal
    /// 10 = Left | Right, Vertical 5 = Up | Down, RightUp 9 = Right | Up, LeftDown 6 = Left | Down.
    /// </summary>
    internal enum DxDirection
    {
        DxDirNone = 0,
        DxDirUp = 1,
        DxDirLeft = 2,
        DxDirDown = 4,
        DxDirRight = 8,
        DxDirHorizontal = 10,
        DxDirVertical = 5,
        DxDirRightUp = 9,
        DxDirLeftDown = 6
    }

    /// <summary>
    /// These are bit flags too, but Left is 4 here and 2 in DxDirection, so casting one enum to the
    /// other changes the meaning.
    /// </summary>
    internal enum DxEdge
    {
        DxEdgeTop = 1,
        DxEdgeBottom = 2,
        DxEdgeLeft = 4,
        DxEdgeRight = 8
    }

    internal enum DxFlip
    {
        DxFlipNone = 0,
        DxFlipX = 1,
        DxFlipY = 2
    }

    internal enum DxFormat
    {
        Matrix = 0,
        Mosaic = 1
    }

    /// <summary>
    /// Bit 1 is the most significant, so DxMaskBitN equals 1 &lt;&lt; (8 - N); for example
    /// DxMaskBit3 = 1 &lt;&lt; 5 = 32.
    /// </summary>
    internal enum DxMaskBit
    {
        DxMaskBit8 = 1,
        DxMaskBit7 = 2,
        DxMaskBit6 = 4,
        DxMaskBit5 = 8,
        DxMaskBit4 = 16,
        DxMaskBit3 = 32,
        DxMaskBit2 = 64,
        DxMaskBit1 = 128
    }

    /// <summary>
    /// The hundreds give the bit depth (200 for 1 bpp, 300 for 8, the 400s for 16, the 500s for 24,
    /// the 600s for 32) and the units pick the channel order. 100 is the custom case.
    /// </summary>
    internal enum DxPackOrder
    {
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

    internal enum DxRange
    {
        DxRangeGood = 0,
        DxRangeBad = 1,
        DxRangeEnd = 2
    }

    public enum DxScheme
    {
        DxSchemeAutoFast = -2,
        DxSchemeAutoBest = -1,
        DxSchemeAscii = 0,
        DxSchemeC40 = 1,
        DxSchemeText = 2,
        DxSchemeX12 = 3,
        DxSchemeEdifact = 4,
        DxSchemeBase256 = 5,
        DxSchemeAsciiGS1 = 6
    }

    internal enum DxSymAttribute
    {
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
        DxSymAttribSymbolMaxCorrectable = 13
    }

    internal enum DxUnlatch
    {
        Explicit = 0,
        Implicit = 1
    }
}
