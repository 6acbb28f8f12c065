/*
 * Lets a report object draw itself through IPrintDraw, either as its definition or as an instance
 * (optionally with a PmDynamicValue). It also serialises the object to XML, to the XML of one
 * indexed dynamic attribute, or to SVG.
 */
namespace Pelrira.Reports
{
	/// <summary>
	///		帳票オブジェクト（線、テキスト等）の描画
	/// </summary>
    internal interface IDrawObject
    {
        void DrawDefinition(IPrintDraw draw);
        void DrawInstance(IPrintDraw draw);
        void DrawInstance(IPrintDraw draw, PmDynamicValue v);
        string ConvertToXml(PmDataOutput output);
        string ConvertToXml_DynamicAttr(PmDataOutput output, int index);
        string ConvertToSvg(PmSvgOutput output, PmDynamicValue obj);
    }
}
