/*
 * Loads a report definition from a file, a Stream, or a Stream with a file name, or through
 * LoadReplace from a file, each returning a bool. The parsed definition and its ZObjects are then
 * read-only.
 */
using System.IO;

namespace Pelrira.Reports
{
	/// <summary>
	///		帳票定義情報のＸＭＬ読込み処理
	/// </summary>
    internal interface IPrintDefineInput
    {
        IPrintDefine Define
        {
            get;
        }
        ZObjects ZObjs
        {
            get;
        }

        bool Load(string filename);
        bool Load(Stream stream);
        bool Load(Stream stream, string filename);
        bool LoadReplace(string filename);
    }
}
