/*
 * Loads report data from a file name or a Stream and reports success as a bool. The resulting
 * definition and pages are then exposed read-only.
 */
using System.IO;

namespace Pelrira.Reports
{
	/// <summary>
	///		帳票データのＸＭＬ読込み処理
	/// </summary>
    internal interface IPrintDataInput
    {
        IPrintDefine Define
        {
            get;
        }
        IPrintPage[] Pages
        {
            get;
        }
        bool Load(string filename);
        bool Load(Stream stream);
    }
}
