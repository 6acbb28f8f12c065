using Pelrira.BarCode;

namespace Pelrira.Reports
{
    /// <summary>
    /// GS1 DataBar Expanded and Expanded Stacked into a PDF page (see GS1_DataBar_Expanded for the
    /// code); it draws as GS1_DataBar_Limited_Pdf does. SymbolType picks the form.
    /// </summary>
    internal class GS1_DataBar_Expanded_Pdf : GS1_DataBar_Limited_Pdf
    {
        public GS1_DataBar_Expanded.DatabarType SymbolType;

        public GS1_DataBar_Expanded_Pdf(Pdf.Contents c) : base(c)
        {
            SymbolType = GS1_DataBar_Expanded.DatabarType.UNSTACKED;
        }

        internal override DataBarSymbol Encode(string code)
        {
            return GS1_DataBar_Expanded.EncodeExpanded(code, SymbolType == GS1_DataBar_Expanded.DatabarType.STACKED);
        }
    }
}
