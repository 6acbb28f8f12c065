namespace Pelrira.Reports
{
    /// <summary>
    ///		帳票定義要素を走査するインタフェース
    /// </summary>
    internal interface IPmVisitor
    {
        /// <summary>
        /// 定義を要素を対象としたメソッド
        /// </summary>
        void Accept(PmDefObject obj);
        /// <summary>
        /// 定義を要素を対象としたメソッド : 値付き
        /// </summary>
        void Accept(PmDefObject obj, PmDynamicValue value);
    }
}
