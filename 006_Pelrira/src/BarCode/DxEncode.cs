using System.Collections.Generic;
using System.Text;
using ZXing;
using ZXing.Common;
using ZXing.Datamatrix;
using ZXing.Datamatrix.Encoder;

namespace Pelrira.BarCode
{
    /// <summary>
    /// DataMatrix (ECC 200) encoder of DataMatrix.cs, on ZXing.Net: EncodeDataMatrixRaw turns the
    /// data bytes into the module matrix RawData[x][y] (true = dark), finder and timing patterns
    /// included, MarginSize light modules around it, each module ModuleSize entries wide.
    /// The ASCII scheme is encoded here (digit pairs, upper shift for bytes above 127, and with
    /// flgGS1 the byte 232 as the FNC1 codeword); the other schemes go through ZXing's
    /// high-level encoder. Size choice, error correction and placement are ZXing's.
    /// </summary>
    internal class DxEncode
    {
        internal int ModuleSize = 1;
        internal int MarginSize = 0;
        internal DxCodeSize SizeIdxRequest = DxCodeSize.DxSzAuto;
        internal DxScheme Scheme = DxScheme.DxSchemeAscii;
        /// <summary>The data holds FNC1 as byte 232 (GS1 DataMatrix).</summary>
        internal bool flgGS1;

        /// <summary>The encoded symbol, [x][y].</summary>
        internal bool[][] RawData;

        // Rows and columns of the fixed sizes, in the order of DxCodeSize.
        private static readonly int[,] sizes =
        {
            {10, 10}, {12, 12}, {14, 14}, {16, 16}, {18, 18}, {20, 20}, {22, 22}, {24, 24}, {26, 26},
            {32, 32}, {36, 36}, {40, 40}, {44, 44}, {48, 48}, {52, 52}, {64, 64}, {72, 72}, {80, 80},
            {88, 88}, {96, 96}, {104, 104}, {120, 120}, {132, 132}, {144, 144},
            {8, 18}, {8, 32}, {12, 26}, {12, 36}, {16, 36}, {16, 48},
        };

        internal void EncodeDataMatrixRaw(byte[] data)
        {
            SymbolShapeHint shape = SizeIdxRequest == DxCodeSize.DxSzRectAuto ? SymbolShapeHint.FORCE_RECTANGLE
                : SizeIdxRequest == DxCodeSize.DxSzAuto ? SymbolShapeHint.FORCE_SQUARE : SymbolShapeHint.FORCE_NONE;
            Dimension min = null, max = null;
            if (SizeIdxRequest >= 0)
            {
                int i = (int)SizeIdxRequest;
                min = max = new Dimension(sizes[i, 1], sizes[i, 0]);
            }

            bool[,] symbol;
            if (Scheme == DxScheme.DxSchemeAscii || Scheme == DxScheme.DxSchemeAsciiGS1 || flgGS1)
            {
                string codewords = AsciiCodewords(data, flgGS1 || Scheme == DxScheme.DxSchemeAsciiGS1);
                SymbolInfo info = SymbolInfo.lookup(codewords.Length, shape, min, max, true);
                symbol = Place(info, Pad(codewords, DataCapacity(info)));
            }
            else
            {
                var hints = new Dictionary<EncodeHintType, object>();
                hints[EncodeHintType.DATA_MATRIX_SHAPE] = shape;
                if (min != null)
                {
                    hints[EncodeHintType.MIN_SIZE] = min;
                    hints[EncodeHintType.MAX_SIZE] = max;
                }
                if (Scheme >= DxScheme.DxSchemeC40 && Scheme <= DxScheme.DxSchemeBase256)
                {
                    hints[EncodeHintType.DATA_MATRIX_DEFAULT_ENCODATION] = (int)Scheme;
                }
                // Each byte is one character of the message, as ZXing reads ISO-8859-1.
                string message = Encoding.GetEncoding("ISO-8859-1").GetString(data);
                BitMatrix m = new DataMatrixWriter().encode(message, BarcodeFormat.DATA_MATRIX, 0, 0, hints);
                symbol = new bool[m.Width, m.Height];
                for (int x = 0; x < m.Width; x++)
                    for (int y = 0; y < m.Height; y++)
                        symbol[x, y] = m[x, y];
            }

            int w = symbol.GetLength(0), h = symbol.GetLength(1);
            int module = ModuleSize < 1 ? 1 : ModuleSize;
            RawData = new bool[(w + 2 * MarginSize) * module][];
            for (int x = 0; x < RawData.Length; x++)
            {
                RawData[x] = new bool[(h + 2 * MarginSize) * module];
                for (int y = 0; y < RawData[x].Length; y++)
                {
                    int sx = x / module - MarginSize, sy = y / module - MarginSize;
                    RawData[x][y] = sx >= 0 && sy >= 0 && sx < w && sy < h && symbol[sx, sy];
                }
            }
        }

        // ASCII encodation (ISO/IEC 16022 5.2.3): digit pairs as 130 + value, bytes up to 127 as
        // value + 1, higher bytes after the upper shift 235, FNC1 as 232.
        private static string AsciiCodewords(byte[] data, bool gs1)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                byte b = data[i];
                if (gs1 && b == 232)
                {
                    sb.Append((char)232);
                }
                else if (IsDigit(b) && i + 1 < data.Length && IsDigit(data[i + 1]))
                {
                    sb.Append((char)(130 + (b - '0') * 10 + (data[i + 1] - '0')));
                    i++;
                }
                else if (b > 127)
                {
                    sb.Append((char)235).Append((char)(b - 128 + 1));
                }
                else
                {
                    sb.Append((char)(b + 1));
                }
            }
            return sb.ToString();
        }

        private static bool IsDigit(byte b)
        {
            return b >= '0' && b <= '9';
        }

        // Data codewords of the symbol: the data parts of its interleaved blocks (numbered from 1).
        private static int DataCapacity(SymbolInfo info)
        {
            int capacity = 0;
            for (int i = 1; i <= info.getInterleavedBlockCount(); i++)
            {
                capacity += info.getDataLengthForInterleavedBlock(i);
            }
            return capacity;
        }

        // Fills the data capacity: 129 first, then the 253-state randomised pads.
        private static string Pad(string codewords, int capacity)
        {
            StringBuilder sb = new StringBuilder(codewords);
            if (sb.Length < capacity) sb.Append((char)129);
            while (sb.Length < capacity)
            {
                int pos = sb.Length + 1;
                int pad = 129 + ((149 * pos) % 253) + 1;
                sb.Append((char)(pad <= 254 ? pad : pad - 254));
            }
            return sb.ToString();
        }

        // Error correction and module placement, then the finder (solid left and bottom) and
        // timing (alternating top and right) edges of each data region.
        private static bool[,] Place(SymbolInfo info, string codewords)
        {
            string full = ErrorCorrection.encodeECC200(codewords, info);
            int dataWidth = info.getSymbolDataWidth(), dataHeight = info.getSymbolDataHeight();
            DefaultPlacement placement = new DefaultPlacement(full, dataWidth, dataHeight);
            placement.place();

            bool[,] m = new bool[info.getSymbolWidth(), info.getSymbolHeight()];
            int my = 0;
            for (int y = 0; y < dataHeight; y++)
            {
                if (y % info.matrixHeight == 0)
                {
                    for (int x = 0; x < info.getSymbolWidth(); x++) m[x, my] = x % 2 == 0;
                    my++;
                }
                int mx = 0;
                for (int x = 0; x < dataWidth; x++)
                {
                    if (x % info.matrixWidth == 0) m[mx++, my] = true;
                    m[mx++, my] = placement.getBit(x, y);
                    if (x % info.matrixWidth == info.matrixWidth - 1) m[mx++, my] = y % 2 == 0;
                }
                my++;
                if (y % info.matrixHeight == info.matrixHeight - 1)
                {
                    for (int x = 0; x < info.getSymbolWidth(); x++) m[x, my] = true;
                    my++;
                }
            }
            return m;
        }
    }
}
