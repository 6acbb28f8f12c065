namespace Pelrira.Util
{
    /// <summary>
    /// Product information that a program hands to clsSystemInfo.xCreate: the system ID names the
    /// program's per-user data folder.
    /// </summary>
    internal abstract class clsProductInfoBase
    {
        internal abstract string xSystemID { get; }
    }
}
