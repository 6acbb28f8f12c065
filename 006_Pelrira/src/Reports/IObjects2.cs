/*
 * Internal extension of IObjects that adds the Admin and PmDefine in use. It also adds
 * SetObject_FromXML, which sets an object's attributes from XML given its kind, name, page, index,
 * hash key and PmDefObject.
 */
namespace Pelrira.Reports
{
	/// <summary>
	///		オブジェクトのインスタンス化概略
	/// </summary>
	internal interface IObjects2 : IObjects
	{
        Admin admin
        {
			get;                
			set;
        }
        PmDefine z_Define
        {
			get;                
			set;
        }

        /// <summary>
		///		XMLから各オブジェクトの属性を設定
		/// </summary>
		bool SetObject_FromXML(string objKind, string objName, int pageNo, int index, string hashIndex, PmDefObject obj);
	}
}
