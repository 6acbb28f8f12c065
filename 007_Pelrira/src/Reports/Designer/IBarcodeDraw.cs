using System.Drawing;

namespace Pelrira.Reports.Designer
{
    /// <summary>
    /// バーコード描画の共通化 (the members the designer's drawers share)
    /// </summary>
    interface IBarcodeDraw
    {
        bool TextWrite { get; set; }
        bool TextKintou { get; set; }
        Font TextFont { get; set; }
        float RotateAngle { get; set; }
        float DrawScale { get; set; }
        int KuroBarChousei { get; set; }
        int ShiroBarChousei { get; set; }

        void Draw(string code);
        /// <summary>
        /// Fits the code into the given width.
        /// </summary>
        void Draw(string code, float x, float y, float width, float height);
        /// <summary>
        /// Takes a minimum line width instead of a total width.
        /// </summary>
        void DrawDelicate(string code, float x, float y, float minLineWidth, float height);
        /// <summary>
        /// Draws with whole device dots within the given width.
        /// </summary>
        void DrawDirect(string code, float x, float y, float width, float height);
    }
}
