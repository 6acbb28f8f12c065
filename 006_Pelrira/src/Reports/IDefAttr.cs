/*
 * Pairs a read-only attribute name with WriteAttr, which writes the attribute to a PmDataOutput.
 */
namespace Pelrira.Reports
{
	/// <summary>
	///		帳票定義属性の親玉
	/// </summary>
    internal interface IDefAttr
    {
        string AttrName
        {
            get;
        }
        void WriteAttr(PmDataOutput pdo);
	}
}
