/*
 * Maps a PmBarcodeType to the IBarCode renderer for one of three targets: a GDI+ Graphics, PDF
 * page contents or an SVG output, which is handed to the renderer's constructor. The three methods
 * keep no state and do not depend on each other, and each returns null for any kind it has no
 * branch for. UCCEAN128, GS1_128 and Convi share the EAN128 renderer of each target. The DataBar
 * kinds share one class per family, whose SymbolType selects the layout. The SVG method handles no
 * DataBar kind, so those give null there.
 */
using System.Drawing;


using Pelrira.BarCode;

namespace Pelrira.Reports
{
    ///<summary>各バーコードインスタンス生成クラス</summary>
    internal class PmDefBarcodeCreator
    {

        /// <summary>
        /// Builds the screen renderer for a Graphics. The first twelve checks are separate ifs
        /// rather than an else-if chain, so every test runs, but the kinds are distinct and at most
        /// one of them assigns. Any kind without a branch returns null.
        /// </summary>
        internal static IBarCode CreateBarcode(PmBarcodeType kind, Graphics g)
        {
            IBarCode ret = null;
            if(kind == PmBarcodeType.JAN13)
            {
                ret = new JAN13(g);
            }
            if (kind == PmBarcodeType.JAN8)
            {
                ret = new JAN8(g);
            }
            if (kind == PmBarcodeType.UPC_A)
            {
                ret = new UPC_A(g);
            }            
            if (kind == PmBarcodeType.UPC_E)
            {
                ret = new UPC_E(g);
            }            
            if (kind == PmBarcodeType.ITF)
            {
                ret = new ITF(g);
            }            
            if (kind == PmBarcodeType.Matrix2of5)
            {
                ret = new Matrix2of5(g);
            }            
            if (kind == PmBarcodeType.NEC2of5)
            {
                ret = new NEC2of5(g);
            }            
            if (kind == PmBarcodeType.NW7)
            {
                ret = new NW7(g);
            }            
            if (kind == PmBarcodeType.Code39)
            {
                ret = new Code39(g);
            }            
            if (kind == PmBarcodeType.Code93)
            {
                ret = new Code93(g);
            }            
            if (kind == PmBarcodeType.Code128)
            {
                ret = new Code128(g);
            }            
            if (kind == PmBarcodeType.UCCEAN128)
            {
                ret = new EAN128(g);
            }
			// The else-if chain starts here. For a kind already matched above, every test in this
			// chain is false, so ret keeps the earlier renderer.
			if (kind == PmBarcodeType.GS1_128)
            {
                ret = new EAN128(g);
            }
			else if (kind == PmBarcodeType.Convi)
			{
				// Convi gets the same EAN128 renderer as UCCEAN128 and GS1_128.
				ret = new EAN128(g);
			}
			else if (kind == PmBarcodeType.Databar14Omni
				|| kind == PmBarcodeType.Databar14Stacked
				|| kind == PmBarcodeType.Databar14StackedOmni)
			{
				// The three DataBar-14 kinds share one renderer; only SymbolType differs between
				// them.
				Pelrira.BarCode.GS1_DataBar_14 databar = new Pelrira.BarCode.GS1_DataBar_14(g);
				// The outer test guarantees kind is one of the three, so exactly one of these
				// branches sets SymbolType.
				if (kind == PmBarcodeType.Databar14Omni)
				{
					databar.SymbolType = GS1_DataBar_14.DatabarType.OMNIDIRECTIONAL;
				}
				else if (kind == PmBarcodeType.Databar14Stacked)
				{
					databar.SymbolType = GS1_DataBar_14.DatabarType.STACKED;
				}
				else if (kind == PmBarcodeType.Databar14StackedOmni)
				{
					databar.SymbolType = GS1_DataBar_14.DatabarType.STACKED_OMNIDIRECTIONAL;
				}
				ret = databar;

			}
			else if (kind == PmBarcodeType.DatabarLimited)
			{
				// DatabarLimited has a single layout, so no SymbolType is set.
				ret = new GS1_DataBar_Limited(g);
			}
			else if(kind == PmBarcodeType.DatabarExpanded
				|| kind == PmBarcodeType.DatabarExpandedStacked)
			{
				// Expanded and ExpandedStacked share GS1_DataBar_Expanded, and SymbolType chooses
				// UNSTACKED or STACKED.
				GS1_DataBar_Expanded databar = new GS1_DataBar_Expanded(g);
				if(kind == PmBarcodeType.DatabarExpanded)
				{
					databar.SymbolType = GS1_DataBar_Expanded.DatabarType.UNSTACKED;
				}
				else if (kind == PmBarcodeType.DatabarExpandedStacked)
				{
					databar.SymbolType = GS1_DataBar_Expanded.DatabarType.STACKED;
				}
				ret = databar;
			}

            // Null for any kind without a branch above.
            return ret;
        }

        /// <summary>
        /// PDF version of CreateBarcode: one else-if chain with the same mapping from kind to
        /// renderer family. Each renderer draws into the given Pdf.Contents.
        /// </summary>
        internal static IBarCode CreateBarcodePdf(PmBarcodeType kind, Pdf.Contents c)
        {
            IBarCode ret = null;
            if (kind == PmBarcodeType.JAN13)
            {
                ret = new JAN13Pdf(c);
            }
            else if (kind == PmBarcodeType.JAN8)
            {
                ret = new JAN8Pdf(c);
            }
            else if (kind == PmBarcodeType.UPC_A)
            {
                ret = new UPC_APdf(c);
            }
            else if (kind == PmBarcodeType.UPC_E)
            {
                ret = new UPC_EPdf(c);
            }
            else if (kind == PmBarcodeType.ITF)
            {
                ret = new ITFPdf(c);
            }
            else if (kind == PmBarcodeType.Matrix2of5)
            {
                ret = new Matrix2of5Pdf(c);
            }
            else if (kind == PmBarcodeType.NEC2of5)
            {
                ret = new NEC2of5Pdf(c);
            }
            else if (kind == PmBarcodeType.NW7)
            {
                ret = new NW7Pdf(c);
            }
            else if (kind == PmBarcodeType.Code39)
            {
                ret = new Code39Pdf(c);
            }
            else if (kind == PmBarcodeType.Code93)
            {
                ret = new Code93Pdf(c);
            }
            else if (kind == PmBarcodeType.Code128)
            {
                ret = new Code128Pdf(c);
            }
            else if (kind == PmBarcodeType.UCCEAN128)
            {
                ret = new EAN128Pdf(c);
            }
            else if (kind == PmBarcodeType.GS1_128)
            {
                ret = new EAN128Pdf(c);
            }
            else if (kind == PmBarcodeType.Convi)
            {
                ret = new EAN128Pdf(c);
            }
            else if (kind == PmBarcodeType.Databar14Omni 
                || kind == PmBarcodeType.Databar14Stacked 
                || kind == PmBarcodeType.Databar14StackedOmni)
            {
                // The PDF DataBar-14 renderer takes its SymbolType from the GS1_DataBar_14 enum,
                // the same values the Graphics version uses.
                GS1_DataBar_14_Pdf databar = new GS1_DataBar_14_Pdf(c);
                if (kind == PmBarcodeType.Databar14Omni)
                {
                    databar.SymbolType = GS1_DataBar_14.DatabarType.OMNIDIRECTIONAL;
                }
                else if(kind == PmBarcodeType.Databar14Stacked)
                {
                    databar.SymbolType = GS1_DataBar_14.DatabarType.STACKED;
                }
                else if (kind == PmBarcodeType.Databar14StackedOmni)
                {
                    databar.SymbolType = GS1_DataBar_14.DatabarType.STACKED_OMNIDIRECTIONAL;
                }
                ret = databar;

            }
            else if (kind == PmBarcodeType.DatabarLimited)
            {
                // DatabarLimited has a single layout here as well, so no SymbolType is set.
                ret = new GS1_DataBar_Limited_Pdf(c);
            }
            else if (kind == PmBarcodeType.DatabarExpanded
                || kind == PmBarcodeType.DatabarExpandedStacked)
            {
                GS1_DataBar_Expanded_Pdf databar = new GS1_DataBar_Expanded_Pdf(c);
                // The outer test leaves only DatabarExpandedStacked for the else branch, so it
                // gets STACKED.
                if (kind == PmBarcodeType.DatabarExpanded)
                {
                    databar.SymbolType = GS1_DataBar_Expanded.DatabarType.UNSTACKED;
                }
                else
                {
                    databar.SymbolType = GS1_DataBar_Expanded.DatabarType.STACKED;
                }
                ret = databar;
            }

            // Null when kind matched no branch.
            return ret;
        }

        /// <summary>
        /// SVG version, limited to JAN13, JAN8, UPC_A, UPC_E, ITF, Matrix2of5, NEC2of5, NW7,
        /// Code39, Code93, Code128 and the three EAN128 kinds. Every DataBar kind returns null
        /// here.
        /// </summary>
        internal static IBarCode CreateBarcodeSvg(PmBarcodeType kind, PmSvgOutput c)
        {
            IBarCode ret = null;
            if (kind == PmBarcodeType.JAN13)
            {
                ret = new JAN13Svg(c);
            }
            else if (kind == PmBarcodeType.JAN8)
            {
                ret = new JAN8Svg(c);
            }
            else if (kind == PmBarcodeType.UPC_A)
            {
                ret = new UPC_ASvg(c);
            }
            else if (kind == PmBarcodeType.UPC_E)
            {
                ret = new UPC_ESvg(c);
            }
            else if (kind == PmBarcodeType.ITF)
            {
                ret = new ITFSvg(c);
            }
            else if (kind == PmBarcodeType.Matrix2of5)
            {
                ret = new Matrix2of5Svg(c);
            }
            else if (kind == PmBarcodeType.NEC2of5)
            {
                ret = new NEC2of5Svg(c);
            }
            else if (kind == PmBarcodeType.NW7)
            {
                ret = new NW7Svg(c);
            }
            else if (kind == PmBarcodeType.Code39)
            {
                ret = new Code39Svg(c);
            }
            else if (kind == PmBarcodeType.Code93)
            {
                ret = new Code93Svg(c);
            }
            else if (kind == PmBarcodeType.Code128)
            {
                ret = new Code128Svg(c);
            }
            else if (kind == PmBarcodeType.UCCEAN128)
            {
                // UCCEAN128, GS1_128 and Convi all map to EAN128Svg.
                ret = new EAN128Svg(c);
            }
            else if (kind == PmBarcodeType.GS1_128)
            {
                ret = new EAN128Svg(c);
            }
            else if (kind == PmBarcodeType.Convi)
            {
                ret = new EAN128Svg(c);
            }

            // Null for every kind not listed above.
            return ret;
        }
    }
}
