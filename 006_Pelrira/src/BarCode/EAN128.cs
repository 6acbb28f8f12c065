using System.Drawing;
using System.Drawing.Imaging;

namespace Pelrira.BarCode
{
    /// <summary>
    /// UCC/EAN-128 and GS1-128 on a Graphics: Code 128 that begins with FNC1, with "{FNC1}" and
    /// "{AI}" in the code (see Code128Encoder) and the application identifiers in brackets in the
    /// text, e.g. "{FNC1}0114938365260100{AI}17120930{FNC1}102D" reads "(01)14938365260100(17)120930(10)2D".
    /// </summary>
    internal class EAN128 : Code128
    {
        public EAN128(Graphics g) : base(g)
        {
        }

        public EAN128(string imgFilePath, ImageFormat imgFormat) : base(imgFilePath, imgFormat)
        {
        }

        internal override Code128Encoder Encode(string code)
        {
            return Code128Encoder.Encode(code, true);
        }

        /// <summary>
        /// The convenience-store payment layout of a "{FNC1}91" + 42-digit code: a fixed module
        /// (2 dots at 300 dpi) and the two text lines "(91)nnnnnn-n..." under the bars.
        /// </summary>
        public void DrawConvenience(string code, float x, float y, float height)
        {
            RunConvenience(code, x, y, height);
        }
    }
}
