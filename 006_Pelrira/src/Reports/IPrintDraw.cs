using System.Drawing;

namespace Pelrira.Reports
{
    /// <summary>
    /// Drawing target of the report objects (screen, printer, PDF page). Positions and sizes are
    /// in mm, angles in degrees. The previewer implements it.
    /// </summary>
    internal interface IPrintDraw
    {
        /// <summary>Z order of what is drawn next (1 = first repeat copy).</summary>
        int z_index
        {
            get;
            set;
        }

        /// <summary>
        /// Draws art text in the box (x, y, width, height) turned by angle: outline, back colour,
        /// reversed / vertical text, font, colour and per-character angle, delimiter pile
        /// (characters after delimiterString piled at the two rates), shear, pile (1 = one frame,
        /// 2 = two rows), projection, shadow; indexX / indexY place the copy in the repeat grid
        /// intervalX / intervalY mm apart (rows only unless repeatXYBoth).
        /// </summary>
        void DrawArtText(float x, float y, string text, float width, float height,
            float angle, float outLineWidth, Color outLineColor, Color backColor, bool revText, bool writeVertically,
            string fontName, bool fontBold, Color color, int charAngle, bool delimiterProcess, string delimiterString,
            int delimiterPileRatef, int delimiterPileRater, float shearX, float shearY, bool shearStretch,
            int pileRate, bool pileOrderLeftFront,
            bool projectionX, bool projectionY,
            float shadowX, float shadowY, Color shadowColor, Color shadowLineColor, float shadowLineWidth, bool shadowStretch,
            int indexX, int indexY, float intervalX, float intervalY, bool repeatXYBoth);
    }
}
