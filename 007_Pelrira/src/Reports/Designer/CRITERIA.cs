namespace Pelrira.Reports.Designer
{
    using System.ComponentModel;

    /// <summary>
    /// Values follow declaration order, so add new kinds only at the end to keep existing values.
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum PelriraBarKind
    {
        /// <summary>
        /// ＪＡＮ１３（標準タイプ）
        /// </summary>
        JAN13,

        /// <summary>
        /// ＪＡＮ８
        /// </summary>
        JAN8,

        /// <summary>
        /// ＵＰＣＡ
        /// </summary>
        UPC_A,

        /// <summary>
        /// ＵＰＣＥ
        /// </summary>
        UPC_E,

        /// <summary>
        /// ＩＴＦ
        /// </summary>
        ITF,

        /// <summary>
        /// マトリックス２ｏｆ５
        /// </summary>
        Matrix2of5,

        /// <summary>
        /// ＮＥＣ２ｏｆ５
        /// </summary>
        NEC2of5,

        /// <summary>
        /// ＮＷ－７
        /// </summary>
        NW7,

        /// <summary>
        /// Ｃｏｄｅ３９
        /// </summary>
        Code39,

        /// <summary>
        /// Ｃｏｄｅ９３
        /// </summary>
        Code93,

        /// <summary>
        /// Ｃｏｄｅ１２８
        /// </summary>
        Code128,

        /// <summary>
        /// UCCEAN128
        /// </summary>
        UCCEAN128,

        /// <summary>
        /// GS1_128
        /// </summary>
        GS1_128,
        /// <summary>
        /// 郵便カスタマバーコード
        /// </summary>
        郵便カスタマバーコード,

        /// <summary>
        /// 二次元 ＱＲコード
        /// </summary>
        QRCode,

        /// <summary>
        /// DataMatrix
        /// </summary>
        DataMatrix,

        /// <summary>
        /// Pdf417
        /// </summary>
        Pdf417,

        /// <summary>
        /// コンビニエンスストア バーコード
        /// </summary>
        コンビニバーコード,

        /// <summary>
        /// GS1 DATABAR 標準型
        /// </summary>
        DATABAR_標準型,

        /// <summary>
        /// GS1 DATABAR 二層型
        /// </summary>
        DATABAR_二層型,

        /// <summary>
        /// GS1 DATABAR 標準二層型
        /// </summary>
        DATABAR_標準二層型,

        /// <summary>
        /// GS1 DATABAR 限定型
        /// </summary>
        DATABAR_限定型,

        /// <summary>
        /// GS1 DATABAR 拡張型
        /// </summary>
        DATABAR_拡張型,

        /// <summary>
        /// GS1 DATABAR 拡張多層型
        /// </summary>
        DATABAR_拡張多層型

    }

    /// <summary>
    /// チェックデジットの計算タイプ
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum PelriraCheckKind
    {
        /// <summary>
        /// モジュラス１０
        /// </summary>
        モジュラス10,
        /// <summary>
        /// モジュラス１１
        /// </summary>
        モジュラス11,
        /// <summary>
        /// モジュラス４３
        /// </summary>
        モジュラス43,
        /// <summary>
        /// モジュラス１０（ＭＳＩ）
        /// </summary>
        モジュラス10_MSI,

    }

    /// <summary>
    /// 固定文字列の連結方法
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum PelriraFixStrAddPos
    {

        /// <summary>
        /// 標準
        /// </summary>
        [EnumDisplayName("Normal")]
        標準,
        /// <summary>
        /// 前置
        /// </summary>
        [EnumDisplayName("InsertFront")]
        前方付加,
        /// <summary>
        /// 後置
        /// </summary>
        [EnumDisplayName("AddBehind")]
        後方付加,
    }

    /// <summary>
    /// バーコードの生成方法
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum WriteBarKind
    {

        /// <summary>
        /// 標準ポイントで描画後、幅を合わせる 指定したコードがすべて描画されます
        /// </summary>
        [EnumDisplayName("Stretch")]
        全体幅に縮小描画,

        /// <summary>
        /// Draws with whole device dots within the overall width instead of stretching.
        /// </summary>
        [EnumDisplayName("Direct")]
        全体幅以内ﾄﾞｯﾄ直接描画,


    }

    /// <summary>
    /// The first member is value 0 and means True, so casting the value to bool or int does not
    /// give the logical meaning.
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum PelriraBool
    {
        [EnumDisplayName("True")]
        あり,
        [EnumDisplayName("False")]
        なし,
    }
    /// <summary>
    /// The same ordering as PelriraBool: value 0 means True.
    /// </summary>
    [TypeConverter(typeof(EnumDisplayNameConverter))]
    public enum PelriraBool2
    {
        [EnumDisplayName("True")]
        する,
        [EnumDisplayName("False")]
        しない,
    }

}
