/*
 * Declares the drawing contract for bar code renderers: text output and font settings, rotation,
 * black and white bar width adjustments, and the unit and dpi used for image output. Draw,
 * DrawDelicate and DrawDirect each come as a pair: one overload draws at x, y and the other also
 * takes an image file path. DrawDelicate takes a minLineWidth where the other two take a total
 * width.
 */
using System.Drawing;

namespace Pelrira.BarCode
{
    /// <summary>
    ///		バーコード描画の共通化
    /// </summary>
    internal interface IBarCode
    {
        bool TextWrite
        {
            get;
            set;
        }
        bool TextKintou
        {
            get;
            set;
        }
        Font TextFont
        {
            get;
            set;
        }
        float RotateAngle
        {
            get;
            set;
        }
        float KuroBarChousei
        {
            get;
            set;
        }
        float ShiroBarChousei
        {
            get;
            set;
        }
        GraphicsUnit ImgDrawUnit
        {
            get;
            set;
        }
        float ImgDpi
        {
            get;
            set;
        }

        void Draw(string code, float x, float y, float width, float height);
        void Draw(string code, float x, float y, float width, float height, string imageFilePath);
        void DrawDelicate(string code, float x, float y, float minLineWidth, float height);
        void DrawDelicate(string code, float x, float y, float minLineWidth, float height, string imageFilePath);
        void DrawDirect(string code, float x, float y, float width, float height);
        void DrawDirect(string code, float x, float y, float width, float height, string imageFilePath);
    }
}
