using Pelrira.BarCode;

namespace Pelrira.Reports
{
    /// <summary>
    /// UCC/EAN-128 and GS1-128 into PDF contents (GS1_128 derives from it, and the factory maps
    /// the convenience-store kind here too); the code as for Pelrira.BarCode.EAN128.
    /// </summary>
    internal class EAN128Pdf : Code128Pdf
    {
        public EAN128Pdf(Pdf.Contents c) : base(c)
        {
        }

        internal override Code128Encoder Encode(string code)
        {
            return Code128Encoder.Encode(code, true);
        }

        /// <summary>The convenience-store payment layout (see Pelrira.BarCode.EAN128.DrawConvenience).</summary>
        public void DrawConvenience(string code, float x, float y, float height)
        {
            RunConvenience(code, x, y, height);
        }
    }
}
