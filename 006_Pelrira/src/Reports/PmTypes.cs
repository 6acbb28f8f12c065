namespace Pelrira.Reports
{
    /// <summary>Barcode kinds of the report objects (PmDefBarcodeCreator builds one writer per kind).</summary>
    internal enum PmBarcodeType
    {
        JAN13,
        JAN8,
        UPC_A,
        UPC_E,
        ITF,
        Matrix2of5,
        NEC2of5,
        NW7,
        Code39,
        Code93,
        Code128,
        UCCEAN128,
        GS1_128,
        Convi,
        Databar14Omni,
        Databar14Stacked,
        Databar14StackedOmni,
        DatabarLimited,
        DatabarExpanded,
        DatabarExpandedStacked,
    }

    // Types that the interfaces of the runtime only name; no file uses their members.

    /// <summary>An object with a box.</summary>
    internal interface IRect { }
    /// <summary>Shape of a corner of a square.</summary>
    internal enum PmCornerType { }
    /// <summary>Placement of an image in its box.</summary>
    internal class PmImgAlignType { }
    /// <summary>Mirroring of an image.</summary>
    internal class PmImgRevType { }
    /// <summary>Page settings of a report definition.</summary>
    internal class PmDefSetting { }
    /// <summary>One page of print data.</summary>
    internal interface IPrintPage { }
    /// <summary>The objects of a report definition.</summary>
    internal class ZObjects { }
    /// <summary>Preview administration.</summary>
    internal class Admin { }
    /// <summary>Font attribute of an object.</summary>
    internal class ZFontAttr { }
    /// <summary>Line attribute of an object.</summary>
    internal class ZLineAttr { }
    /// <summary>The version window of the preview.</summary>
    public interface IVersionWindow { }
    /// <summary>Text object of IObjects.</summary>
    public class ZText { }
    /// <summary>Square object of IObjects.</summary>
    public class ZSquare { }
    /// <summary>Circle object of IObjects.</summary>
    public class ZCircle { }
    /// <summary>Line object of IObjects.</summary>
    public class ZLine { }
    /// <summary>Image object of IObjects.</summary>
    public class ZImage { }
    /// <summary>Art text object of IObjects.</summary>
    public class ZArtText { }
    /// <summary>Barcode object of IObjects.</summary>
    public class ZBarcode { }
}
