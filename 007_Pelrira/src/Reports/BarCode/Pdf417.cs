namespace Pelrira.BarCode
{
    /// <summary>
    /// PDF417: only the size kind the designer's layout properties name.
    /// </summary>
    internal class Pdf417
    {
        /// <summary>
        /// How the rows and columns are chosen.
        /// </summary>
        public enum SIZE_KIND
        {
            AUTO = 0
        }
    }
}
