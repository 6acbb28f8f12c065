/*
 * Reports the object's PmDefType through one read-only property.
 */
namespace Pelrira.Reports
{
	/// <summary>
	///		帳票オブジェクトの種別
	/// </summary>
    internal interface IGetType
    {
        PmDefType defType
        {
            get;
        }
    }
}
