/*
 * Adds image attributes to IRect and IObject: the image data held as a string, its PmImgAlignType
 * alignment and its PmImgRevType reversal.
 */
namespace Pelrira.Reports
{
    /// <summary>
    ///		画像情報の共通化
    /// </summary>
    internal interface IImage : IRect, IObject
    {
        string ImageData
        {
			get;                
			set;
        }
        PmImgAlignType ImageAlign
        {
			get;                
			set;
        }
        PmImgRevType ImageRev
        {
            get;
            set;
        }
    }
}
