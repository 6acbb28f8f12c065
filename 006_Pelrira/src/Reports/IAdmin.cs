/*
 * Exposes the preview state shared across pages: the current page number, the z_flgDy flag, the
 * objects of a page as an ArrayList, and one Hashtable per object kind (text, line, square,
 * circle, image, barcode, art text). The collections are untyped, so the interface fixes neither
 * key nor value types.
 */
using System.Collections;

namespace Pelrira.Reports
{
	/// <summary>
	///		プレビューの管理構成
	/// </summary>
    public interface IAdmin
    {
        bool z_flgDy
        {
            get;
            set;
        }
        ArrayList zobjs_in_page
        {
            get;
            set;
        }
        Hashtable hpm_Text
        {
            get;
            set;
        }
        Hashtable hpm_Line
        {
            get;
            set;
        }
        Hashtable hpm_Square
        {
            get;
            set;
        }
        Hashtable hpm_Circle
        {
            get;
            set;
        }
        Hashtable hpm_Image
        {
            get;
            set;
        }
        Hashtable hpm_Barcode
        {
            get;
            set;
        }
        Hashtable hpm_ArtText
        {
            get;
            set;
        }
        int cur_page
        {
            get;
            set;
        }
    }
}
