/*
 * Gives each attribute and element name of the report XML one shared object, so the code that
 * writes a file and the code that reads it use the same string. PmXmlAttr and PmXmlNode work
 * alike: each wraps a readonly name set by its constructor and returns it through Name, and each
 * keeps a fixed set of names as static readonly instances. Code that needs more names builds its
 * own instances. DesignForm does this for its Define, FontAttr, LineAttr and HatchAttr elements
 * and their attributes, and those instances are told apart from these only by their string.
 */
namespace Pelrira.Reports
{
    /// <summary>
    /// Names of the attributes of the layout (.prepd) and print (.prepe) XML files. The runtime
    /// (PmDefArtText, PmDataOutput) and the designer write and read the same names, so a file
    /// written by one is read by the other. Each attribute is named after its field; the object
    /// name is written as "Name".
    /// </summary>
    internal class PmXmlAttr
    {
        /// <summary>
        /// Set once by the constructor and never changed, so an instance names the same attribute
        /// for its whole life. A null passed to the constructor is kept, and Name then returns
        /// null.
        /// </summary>
        private readonly string name_;

        /// <summary>The attribute name as it stands in the file.</summary>
        internal string Name
        {
            get { return name_; }
        }

        /// <summary>Internal, so that the designer and the previewer can name their own attributes.</summary>
        internal PmXmlAttr(string name)
        {
            // Stored as given, with no check. Two instances built from the same string are still
            // different objects, so callers compare Name and not the instances, as DesignForm.Open
            // does for each element it reads.
            name_ = name;
        }

        // common
        internal static readonly PmXmlAttr ObjectName = new PmXmlAttr("Name");
        /// <summary>
        /// X, Y, Width and Height give a shape's box in the same units the designer draws in.
        /// DesignForm's hit test and selection frame use that box, and its rotation turns the shape
        /// about X and Y.
        /// </summary>
        internal static readonly PmXmlAttr X = new PmXmlAttr("X");
        internal static readonly PmXmlAttr Y = new PmXmlAttr("Y");
        /// <summary>
        /// Besides a shape's width, DesignForm uses this name for a pen's width in a LineAttr
        /// definition element. The value is in millimetres, and a missing value is read as 0.
        /// </summary>
        internal static readonly PmXmlAttr Width = new PmXmlAttr("Width");
        internal static readonly PmXmlAttr Height = new PmXmlAttr("Height");
        internal static readonly PmXmlAttr Angle = new PmXmlAttr("Angle");
        internal static readonly PmXmlAttr Index = new PmXmlAttr("Index");
        internal static readonly PmXmlAttr IntervalX = new PmXmlAttr("IntervalX");
        internal static readonly PmXmlAttr IntervalY = new PmXmlAttr("IntervalY");
        internal static readonly PmXmlAttr RepeatXYBoth = new PmXmlAttr("RepeatXYBoth");
        internal static readonly PmXmlAttr Repeat = new PmXmlAttr("Repeat");
        internal static readonly PmXmlAttr RepeatX = new PmXmlAttr("RepeatX");
        internal static readonly PmXmlAttr Text = new PmXmlAttr("Text");
        /// <summary>
        /// DesignForm reads this in both FontAttr and LineAttr definition elements and falls back
        /// to Color.Black when the value is missing or cannot be read. It writes the value with
        /// Color.Name, which gives a known colour's name or eight hex digits of ARGB.
        /// </summary>
        internal static readonly PmXmlAttr Color = new PmXmlAttr("Color");
        internal static readonly PmXmlAttr BackColor = new PmXmlAttr("BackColor");
        internal static readonly PmXmlAttr PaintColor = new PmXmlAttr("PaintColor");
        /// <summary>
        /// DesignForm keys its font, pen and hatch tables by the AttrName of the definition
        /// elements, and the shapes' FontAttrName, LineAttrName and HatchAttrName hold those keys.
        /// A shape therefore carries only a name, and the values live once in the Define block.
        /// </summary>
        internal static readonly PmXmlAttr FontAttr = new PmXmlAttr("FontAttr");
        internal static readonly PmXmlAttr LineAttr = new PmXmlAttr("LineAttr");
        internal static readonly PmXmlAttr HatchAttr = new PmXmlAttr("HatchAttr");
        internal static readonly PmXmlAttr Align = new PmXmlAttr("Align");
        internal static readonly PmXmlAttr VAlign = new PmXmlAttr("VAlign");
        internal static readonly PmXmlAttr Reverse = new PmXmlAttr("Reverse");

        // line
        internal static readonly PmXmlAttr StartX = new PmXmlAttr("StartX");
        /// <summary>
        /// A line is stored as two end points, not a box. DesignForm builds its hit box from them
        /// with Min and Max and then widens it by 3 on each side, so a horizontal line with zero
        /// height can still be clicked.
        /// </summary>
        internal static readonly PmXmlAttr StartY = new PmXmlAttr("StartY");
        internal static readonly PmXmlAttr EndX = new PmXmlAttr("EndX");
        internal static readonly PmXmlAttr EndY = new PmXmlAttr("EndY");
        internal static readonly PmXmlAttr Thick = new PmXmlAttr("Thick");

        // rounded corners
        internal static readonly PmXmlAttr R = new PmXmlAttr("R");
        /// <summary>
        /// Corner attributes of a square. On the designer's canvas, a Square's R is applied through
        /// RoundRect, which limits the arc diameter 2·R to the shorter side: R = 10 on a 15 by 40
        /// box gives a 15-wide arc.
        /// </summary>
        internal static readonly PmXmlAttr TL = new PmXmlAttr("TL");
        internal static readonly PmXmlAttr TR = new PmXmlAttr("TR");
        internal static readonly PmXmlAttr BL = new PmXmlAttr("BL");
        internal static readonly PmXmlAttr BR = new PmXmlAttr("BR");

        // image
        internal static readonly PmXmlAttr ImageSizeType = new PmXmlAttr("ImageSizeType");

        // text field
        internal static readonly PmXmlAttr Elastic = new PmXmlAttr("Elastic");
        internal static readonly PmXmlAttr IsKintou = new PmXmlAttr("IsKintou");
        internal static readonly PmXmlAttr IsKintou_Hankaku = new PmXmlAttr("IsKintou_Hankaku");
        internal static readonly PmXmlAttr IsKintou_Hankaku_Kana = new PmXmlAttr("IsKintou_Hankaku_Kana");
        internal static readonly PmXmlAttr Char_OutOfKintou = new PmXmlAttr("Char_OutOfKintou");
        internal static readonly PmXmlAttr IsKintouFrontBack = new PmXmlAttr("IsKintouFrontBack");
        internal static readonly PmXmlAttr NumOfSpaceFrontBack = new PmXmlAttr("NumOfSpaceFrontBack");
        internal static readonly PmXmlAttr IsVertical = new PmXmlAttr("IsVertical");
        internal static readonly PmXmlAttr FixingFontHeight = new PmXmlAttr("FixingFontHeight");
        internal static readonly PmXmlAttr StretchingExceedsSpecifiedBytes = new PmXmlAttr("StretchingExceedsSpecifiedBytes");
        internal static readonly PmXmlAttr StretchingExceedsSpecifiedNumber = new PmXmlAttr("StretchingExceedsSpecifiedNumber");
        internal static readonly PmXmlAttr PdfAutoCrInsertText = new PmXmlAttr("PdfAutoCrInsertText");
        internal static readonly PmXmlAttr PdfCutTextByHeight = new PmXmlAttr("PdfCutTextByHeight");

        // barcode
        internal static readonly PmXmlAttr Kind = new PmXmlAttr("Kind");
        internal static readonly PmXmlAttr Code = new PmXmlAttr("Code");
        /// <summary>
        /// In the designer these are Barcode settings that DrawBarcode copies straight onto the
        /// drawer: Soeji to TextWrite and Kintou to TextKintou. The next three settings go to the
        /// drawer properties that have the same names.
        /// </summary>
        internal static readonly PmXmlAttr Soeji = new PmXmlAttr("Soeji");
        internal static readonly PmXmlAttr Kintou = new PmXmlAttr("Kintou");
        internal static readonly PmXmlAttr StartStop = new PmXmlAttr("StartStop");
        internal static readonly PmXmlAttr CodeSetABC = new PmXmlAttr("CodeSetABC");
        internal static readonly PmXmlAttr KuroBarChousei = new PmXmlAttr("KuroBarChousei");
        internal static readonly PmXmlAttr ShiroBarChousei = new PmXmlAttr("ShiroBarChousei");
        internal static readonly PmXmlAttr WriteDirect = new PmXmlAttr("WriteDirect");
        /// <summary>
        /// DesignForm passes a Barcode's Point only to the customer-code drawer, as its last
        /// argument after the code and position.
        /// </summary>
        internal static readonly PmXmlAttr Point = new PmXmlAttr("Point");
        internal static readonly PmXmlAttr QrVersion = new PmXmlAttr("QrVersion");
        internal static readonly PmXmlAttr QrErrCorrect = new PmXmlAttr("QrErrCorrect");
        /// <summary>
        /// DesignForm turns its Barcode's encoding value into one of six encoding names by its
        /// integer value, so the order of that enum must match the order of the name array in
        /// DrawBarcode.
        /// </summary>
        internal static readonly PmXmlAttr StringEncoding = new PmXmlAttr("StringEncoding");
        internal static readonly PmXmlAttr DataMatrix_CodeSize = new PmXmlAttr("DataMatrix_CodeSize");
        /// <summary>
        /// The size kinds in Pdf417.SIZE_KIND have only AUTO, which is 0.
        /// </summary>
        internal static readonly PmXmlAttr PDF417_SizeKind = new PmXmlAttr("PDF417_SizeKind");
        internal static readonly PmXmlAttr PDF417_CodeRows = new PmXmlAttr("PDF417_CodeRows");
        internal static readonly PmXmlAttr PDF417_CodeColumns = new PmXmlAttr("PDF417_CodeColumns");
        internal static readonly PmXmlAttr PDF417_ErrorLevel = new PmXmlAttr("PDF417_ErrorLevel");
        internal static readonly PmXmlAttr PDF417_UseAutoErrorLevel = new PmXmlAttr("PDF417_UseAutoErrorLevel");
        internal static readonly PmXmlAttr PDF417_AspectRatio = new PmXmlAttr("PDF417_AspectRatio");

        // art text
        internal static readonly PmXmlAttr OutLineWidth = new PmXmlAttr("OutLineWidth");
        /// <summary>
        /// The designer's canvas draws an ArtText from its font name, boldness, colour and text
        /// only. Outline, delimiter, shear, pile, projection and shadow values have no effect
        /// there.
        /// </summary>
        internal static readonly PmXmlAttr OutLineColor = new PmXmlAttr("OutLineColor");
        internal static readonly PmXmlAttr RevText = new PmXmlAttr("RevText");
        internal static readonly PmXmlAttr WriteVertically = new PmXmlAttr("WriteVertically");
        internal static readonly PmXmlAttr FontName = new PmXmlAttr("FontName");
        internal static readonly PmXmlAttr FontBold = new PmXmlAttr("FontBold");
        internal static readonly PmXmlAttr CharAngle = new PmXmlAttr("CharAngle");
        internal static readonly PmXmlAttr DelimiterProcess = new PmXmlAttr("DelimiterProcess");
        internal static readonly PmXmlAttr DelimiterString = new PmXmlAttr("DelimiterString");
        internal static readonly PmXmlAttr DelimiterPileRatef = new PmXmlAttr("DelimiterPileRatef");
        internal static readonly PmXmlAttr DelimiterPileRater = new PmXmlAttr("DelimiterPileRater");
        internal static readonly PmXmlAttr ShearX = new PmXmlAttr("ShearX");
        internal static readonly PmXmlAttr ShearY = new PmXmlAttr("ShearY");
        internal static readonly PmXmlAttr ShearStretch = new PmXmlAttr("ShearStretch");
        internal static readonly PmXmlAttr PileRate = new PmXmlAttr("PileRate");
        internal static readonly PmXmlAttr PileOrderLeftFront = new PmXmlAttr("PileOrderLeftFront");
        internal static readonly PmXmlAttr ProjectionX = new PmXmlAttr("ProjectionX");
        internal static readonly PmXmlAttr ProjectionY = new PmXmlAttr("ProjectionY");
        internal static readonly PmXmlAttr ShadowX = new PmXmlAttr("ShadowX");
        internal static readonly PmXmlAttr ShadowY = new PmXmlAttr("ShadowY");
        internal static readonly PmXmlAttr ShadowColor = new PmXmlAttr("ShadowColor");
        internal static readonly PmXmlAttr ShadowLineColor = new PmXmlAttr("ShadowLineColor");
        internal static readonly PmXmlAttr ShadowLineWidth = new PmXmlAttr("ShadowLineWidth");
        internal static readonly PmXmlAttr ShadowStretch = new PmXmlAttr("ShadowStretch");
    }

    /// <summary>
    /// Names of the elements of the layout and print XML files: one element per drawn object.
    /// </summary>
    internal class PmXmlNode
    {
        private readonly string name_;

        /// <summary>The element name as it stands in the file.</summary>
        internal string Name
        {
            get { return name_; }
        }

        /// <summary>Internal, so that the designer and the previewer can name their own elements.</summary>
        internal PmXmlNode(string name)
        {
            name_ = name;
        }

        internal static readonly PmXmlNode Text = new PmXmlNode("Text");
        internal static readonly PmXmlNode Line = new PmXmlNode("Line");
        /// <summary>
        /// Element names are not always the class names: squares are written as REC, circles as
        /// ELPS and images as IMG. DesignForm.Open picks the reader for an element by comparing its
        /// name with these strings, so changing one of them stops that shape from being read in
        /// existing files.
        /// </summary>
        internal static readonly PmXmlNode Square = new PmXmlNode("REC");
        internal static readonly PmXmlNode Circle = new PmXmlNode("ELPS");
        internal static readonly PmXmlNode Image = new PmXmlNode("IMG");
        internal static readonly PmXmlNode Barcode = new PmXmlNode("Barcode");
        internal static readonly PmXmlNode ArtText = new PmXmlNode("ArtText");
    }
}
