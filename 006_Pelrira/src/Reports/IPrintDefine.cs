/*
 * Holds a report definition's setting, attributes and objects as read-write properties. Traverse
 * walks its elements with an IPmVisitor, whose Accept methods take PmDefObject items.
 */
namespace Pelrira.Reports
{
    /// <summary>
    ///		帳票定義情報の走査
    /// </summary>
	internal interface IPrintDefine
	{
        PmDefSetting Setting
        {
            get;
            set;
        }
        IDefAttr[] Attrs
        {
            get;
            set;
        }
        PmDefObject[] Objects
        {
            get;
            set;
        }

		/// <summary>
		/// 定義要素を走査する
		/// </summary>
		void Traverse(IPmVisitor visitor);
	}
}
