/*
 * Public contract for a set of report objects. SetObject selects an object by name, optionally
 * with an index, and reports success as a bool. One read-write property per object type (text,
 * square, circle, line, image, art text, barcode) holds the instances, and Clone returns an
 * untyped object that callers cast back.
 */
namespace Pelrira.Reports
{
	/// <summary>
	///		オブジェクトのインスタンス化
	/// </summary>
    public interface IObjects
	{
		bool SetObject(string objName);
		bool SetObject(string objName, int index);
        ZText z_Text
        {
			get;                
			set;
        }
        ZSquare z_Square
        {
			get;                
			set;
        }
        ZCircle z_Circle
        {
			get;                
			set;
        }
        ZLine z_Line
        {
			get;                
			set;
        }
        ZImage z_Image
        {
			get;                
			set;
        }
        ZArtText z_ArtText
        {
			get;                
			set;
        }
        ZBarcode z_Barcode
        {
			get;                
			set;
        }

        object Clone();
    }
}
