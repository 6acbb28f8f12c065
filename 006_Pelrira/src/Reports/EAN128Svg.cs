using Pelrira.BarCode;

namespace Pelrira.Reports
{
    /// <summary>
    /// UCC/EAN-128 and GS1-128 as SVG (the factory maps the convenience-store kind here too); the
    /// code as for Pelrira.BarCode.EAN128.
    /// </summary>
    class EAN128Svg : Code128Svg
    {
        public EAN128Svg(PmSvgOutput output) : base(output)
        {
        }

        internal override Code128Encoder Encode(string code)
        {
            return Code128Encoder.Encode(code, true);
        }

        /// <summary>The convenience-store payment layout (see Pelrira.BarCode.EAN128.DrawConvenience); x, y, height in mm.</summary>
        public void DrawConvenience(string code, float x, float y, float height)
        {
            RunConvenience(code, x, y, height);
        }
    }
}
