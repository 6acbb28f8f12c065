using System.Collections;

namespace Pelrira.Reports
{
    /// <summary>Kinds of the report definition objects.</summary>
    internal enum PmDefType
    {
        DynamicArtText,
    }

    /// <summary>
    /// Definition tables of a report (font, line and hatch attributes), handed to each object's
    /// FromXml.
    /// </summary>
    internal class PmDefine
    {
    }

    /// <summary>
    /// Base of the report definition objects: name, position (mm), the repeat grid (Repeat rows,
    /// RepeatX columns when RepeatXYBoth, IntervalX / IntervalY mm apart) and the object kind.
    /// </summary>
    internal abstract class PmDefObject : IGetType
    {
        private readonly PmDefType defType_;

        internal string Name;
        internal float X;
        internal float Y;
        internal float IntervalX;
        internal float IntervalY;
        internal bool RepeatXYBoth;
        internal int Repeat;
        internal int RepeatX;

        /// <summary>
        /// Art text objects whose attributes are given per index at run time: the name and the
        /// object at the same index (ConvertToXml_DynamicAttr writes entry index). Filled by the
        /// program that sets those attributes.
        /// </summary>
        internal static readonly ArrayList arr_zobj_name_ArtText = new ArrayList();
        internal static readonly ArrayList arr_zobj_ArtText = new ArrayList();

        protected PmDefObject(PmDefType defType)
        {
            defType_ = defType;
        }

        public PmDefType defType
        {
            get { return defType_; }
        }
    }

    /// <summary>A definition object with a box: width, height (mm) and angle (degrees).</summary>
    internal abstract class PmDefRect : PmDefObject
    {
        internal float Width;
        internal float Height;
        internal float Angle;

        protected PmDefRect(PmDefType defType) : base(defType)
        {
        }
    }

    /// <summary>
    /// Values that a dynamic object draws, one per repeat cell: a single column of Count values,
    /// or (Count 0) a grid of CountX columns by CountY rows. A cell without a value is not drawn.
    /// </summary>
    internal class PmDynamicValue
    {
        private readonly string[,] values_;

        /// <summary>A single column: values[i] is row i.</summary>
        internal PmDynamicValue(string[] values)
        {
            values_ = new string[values.Length, 1];
            for (int i = 0; i < values.Length; i++) values_[i, 0] = values[i];
            Count = values.Length;
        }

        /// <summary>A grid: values[row, column].</summary>
        internal PmDynamicValue(string[,] values)
        {
            values_ = values;
            CountY = values.GetLength(0);
            CountX = values.GetLength(1);
        }

        internal int Count { get; private set; }
        internal int CountX { get; private set; }
        internal int CountY { get; private set; }

        internal bool IsDrawing(int indexY)
        {
            return GetValue(indexY) != null;
        }

        internal bool IsDrawing(int indexX, int indexY)
        {
            return GetValue(indexX, indexY) != null;
        }

        internal string GetValue(int indexY)
        {
            return GetValue(0, indexY);
        }

        internal string GetValue(int indexX, int indexY)
        {
            if (indexY < 0 || indexY >= values_.GetLength(0) || indexX < 0 || indexX >= values_.GetLength(1)) return null;
            return values_[indexY, indexX];
        }
    }
}
