/*
 * Extends IObject alone, not IRect. The start point comes from IObject's X and Y, and EndX, EndY
 * and Thick complete the line.
 */
namespace Pelrira.Reports
{
    /// <summary>
    ///		線情報の共通化
    /// </summary>
	internal interface ILine : IObject
    {
        float EndX
        {
			get;                
			set;
        }
        float EndY
        {
			get;                
			set;
        }
        /// <summary>
        /// 線の太さ
        /// </summary>
        float Thick
        {
			get;                
			set;
        }
    }
}
