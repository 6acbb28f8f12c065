/*
 * Holds one PmCornerType per corner, each readable and writable on its own, so the four corners
 * can differ.
 */
namespace Pelrira.Reports
{
	/// <summary>
	/// 角の形状情報の共通化
	/// </summary>
    internal interface ICornerType	{
        PmCornerType TopLeft
        {
			get;                
			set;
        }
        PmCornerType TopRight
        {
			get;                
			set;
        }
        PmCornerType BottomLeft
        {
			get;                
			set;
        }
        PmCornerType BottomRight
        {
			get;                
			set;
        }
	}
}
