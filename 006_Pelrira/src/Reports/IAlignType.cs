namespace Pelrira.Reports
{
    /// <summary>
    ///		整列タイプを取得 インタフェース
    /// </summary>
    internal interface IAlignType
    {
        string Name
        {
            get;
        }
    }
}
