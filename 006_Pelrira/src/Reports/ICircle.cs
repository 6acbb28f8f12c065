using System.Drawing;

namespace Pelrira.Reports
{
	/// <summary>
	///		円情報の共通化
	/// </summary>
    internal interface ICircle : IRect, IObject
    {
        /// <summary>
        /// 中の塗りつぶし色
        /// </summary>
        Color PaintColor
        {
			get;                
			set;
        }
        /// <summary>
        /// ハッチ密度
        /// </summary>
        int HatchDensity
        {
			get;                
			set;
        }
    }
}
