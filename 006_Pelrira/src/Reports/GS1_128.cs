/*
 * GS1_128 adds no behaviour and only passes the PDF contents to EAN128Pdf.
 */
using Pelrira.Reports.Pdf;

namespace Pelrira.Reports
{
    class GS1_128 : EAN128Pdf
    {
        public GS1_128(Contents c) : base (c)
        {
        }
    }
}
