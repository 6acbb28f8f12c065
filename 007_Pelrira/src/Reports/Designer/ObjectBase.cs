/*
 * Holds the property-grid bases that designer shapes inherit: ObjectBase keeps name, position,
 * size, rotation and repeat settings, RectBase adds the border line, ZukeiBase adds the fill, and
 * NotZukeiBase adds a background to FieldRectBase. Every position, size, interval and line width
 * is stored in device pixels in an internal field, while its public Japanese-named property reads
 * and writes millimetres by dividing or multiplying by pix. Each constructor passes the Graphics
 * down to ObjectBase, so pix is set before any property can convert a value. LocalizedCategory and
 * PropertyDisplayName, read through PropertyDisplayConverter, give each property its shown
 * category and name.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;

namespace Pelrira.Reports.Designer
{
    /// <summary>
    /// 図形オブジェクトの基本 (名前、左上座標、サイズ、回転、繰返し)
    /// </summary>
    /// <remarks>
    /// Positions and sizes are kept in device pixels, as LineBase does; each property shows
    /// millimetres rounded to 0.1 by dividing by pix.
    /// </remarks>
    [Serializable]
    [TypeConverter(typeof(PropertyDisplayConverter))]
    class ObjectBase
    {
        private string _Name;
        /// <summary>
        /// Pixel values that the shapes draw and save with directly; only the properties below
        /// convert them to millimetres.
        /// </summary>
        internal float X;
        internal float Y;
        internal float Width;
        internal float Height;
        internal float Angle;
        internal float IntervalY;
        internal float IntervalX;
        internal bool RepeatXYBoth;
        internal int repeat_;
        internal int repeatX_;
        /// <summary>
        /// Device dots per millimetre, used by every millimetre property; at 96 dpi it is about
        /// 3.78.
        /// </summary>
        internal float pix;

        /// <summary>
        /// The Graphics is read only for its resolution; it is not kept.
        /// </summary>
        public ObjectBase(Graphics g)
        {
            // One millimetre in inches, so multiplying by dots per inch gives dots per millimetre;
            // the vertical resolution serves both the X and the Y axes.
            float inch = 1.0f / 25.4f;
            pix = inch * g.DpiY;
        }

        [LocalizedCategory("0.オブジェクト名")]
        [PropertyDisplayName("Name")]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        [LocalizedCategory("1.左上座標")]
        [PropertyDisplayName("X")]
        public float Ｘ
        {
            // Example at 96 dpi: setting Ｘ to 10 stores X as about 37.8, and reading it gives 37.8
            // / 3.78 = 10.0. A stored value that is not a multiple of 0.1 mm reads back rounded,
            // so writing the shown value back can move the shape slightly.
            get { return PelriraC.NearVal(X / pix, 0.1f); }
            set { X = value * pix; }
        }

        [LocalizedCategory("1.左上座標")]
        [PropertyDisplayName("Y")]
        public float Ｙ
        {
            get { return PelriraC.NearVal(Y / pix, 0.1f); }
            set { Y = value * pix; }
        }

        [LocalizedCategory("2.サイズ")]
        [PropertyDisplayName("Width")]
        public float 幅
        {
            get { return PelriraC.NearVal(Width / pix, 0.1f); }
            set { Width = value * pix; }
        }

        [LocalizedCategory("2.サイズ")]
        [PropertyDisplayName("Height")]
        public float 高さ
        {
            get { return PelriraC.NearVal(Height / pix, 0.1f); }
            set { Height = value * pix; }
        }

        [LocalizedCategory("3.回転")]
        [DefaultValue(0.0f)]
        [PropertyDisplayName("Angle")]
        public float 回転角度
        {
            // The angle is stored as given, with no pixel conversion.
            get { return Angle; }
            set { Angle = value; }
        }

        [LocalizedCategory("繰返し")]
        [Description("縦方向に繰り返す間隔")]
        [DefaultValue(0.0f)]
        [PropertyDisplayName("IntervalY")]
        public float 行間
        {
            // The repeat intervals convert like positions: 5 mm at 96 dpi is stored as about 18.9
            // pixels.
            get { return PelriraC.NearVal(IntervalY / pix, 0.1f); }
            set { IntervalY = value * pix; }
        }

        [LocalizedCategory("繰返し")]
        [Description("横方向に繰り返す間隔")]
        [DefaultValue(0.0f)]
        [PropertyDisplayName("IntervalX")]
        public float 列間
        {
            get { return PelriraC.NearVal(IntervalX / pix, 0.1f); }
            set { IntervalX = value * pix; }
        }

        [LocalizedCategory("繰返し")]
        [DefaultValue(PelriraBool2.しない)]
        [PropertyDisplayName("RepeatXYBoth")]
        public PelriraBool2 両方向繰り返し
        {
            // The bool is shown as a PelriraBool2 choice in the grid and mapped back through
            // PelriraC on set.
            get { return PelriraC.ToPelriraBool2(RepeatXYBoth); }
            set { RepeatXYBoth = PelriraC.PelriraBoolTo2(value); }
        }

        [LocalizedCategory("繰返し")]
        [DefaultValue(0)]
        [PropertyDisplayName("RepeatCount")]
        public int 繰返し回数
        {
            // Repeat counts are plain numbers, not scaled by pix.
            get { return repeat_; }
            set { repeat_ = value; }
        }

        [LocalizedCategory("繰返し")]
        [DefaultValue(0)]
        [PropertyDisplayName("RepeatCountX")]
        public int 繰返し回数_列
        {
            get { return repeatX_; }
            set { repeatX_ = value; }
        }
    }

    /// <summary>
    /// 枠線を持つ矩形の基本 (線属性名、線色、線種、点線間隔、線幅)
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(PropertyDisplayConverter))]
    class RectBase : ObjectBase
    {
        /// <summary>
        /// The line width is in pixels like the other sizes; its property shows and takes
        /// millimetres.
        /// </summary>
        internal float LineWidth;
        internal Color LineColor = Color.Black;
        internal DashStyle Ds;
        internal string DashPitch;	//CSVが格納、ただし先はfloat配列
        internal string LineAttrName;

        public RectBase(Graphics g) : base(g)
        {
        }

        [LocalizedCategory("4.線")]
        [DefaultValue(0.3f)]
        [PropertyDisplayName("LineWidth")]
        public float 線幅
        {
            get { return PelriraC.NearVal(LineWidth / pix, 0.1f); }
            set { LineWidth = value * pix; }
        }

        [LocalizedCategory("4.線")]
        [DefaultValue(typeof(Color), "Black")]
        [PropertyDisplayName("LineColor")]
        public Color 線色
        {
            get { return LineColor; }
            set { LineColor = value; }
        }

        [LocalizedCategory("4.線")]
        [DefaultValue(PelriraDashStyle.実線)]
        [PropertyDisplayName("DashStyle")]
        public PelriraDashStyle 線種
        {
            get { return PelriraC.ToPelriraDs(Ds); }
            set
            {
                // Choosing a line style also fills in a dash pitch of "10,5" when none is set, so
                // a dashed style always has a pitch to split into widths.
                Ds = PelriraC.PelriraDsTo(value);
                if (点線間隔 == null || 点線間隔 == "")
                {
                    点線間隔 = "10,5";
                }
            }
        }

        [LocalizedCategory("4.線")]
        [PropertyDisplayName("DashPitch")]
        public string 点線間隔
        {
            get { return DashPitch; }
            // Trimming keeps leading and trailing spaces out of the stored CSV that is later split
            // into numbers.
            set { DashPitch = value.Trim(); }
        }
    }

    /// <summary>
    /// 図形 (四角、円) の基本: 塗り潰しの種類、塗り色、網掛け
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(PropertyDisplayConverter))]
    class ZukeiBase : RectBase
    {
        internal PelriraPaint PaintType;
        /// <summary>
        /// A new shape starts with a transparent fill colour, which matches the property's
        /// DefaultValue.
        /// </summary>
        internal Color PaintColor = Color.Transparent;
        internal string HatchAttrName;
        /// <summary>
        /// 網掛けの濃度 (パーセント)
        /// </summary>
        internal int HatchDensity;

        public ZukeiBase(Graphics g) : base(g)
        {
        }

        [LocalizedCategory("5.塗り潰し")]
        [DefaultValue(PelriraPaint.透明)]
        [PropertyDisplayName("PaintType")]
        public PelriraPaint 塗り潰し
        {
            get { return PaintType; }
            set { PaintType = value; }
        }

        [LocalizedCategory("5.塗り潰し")]
        [DefaultValue(typeof(Color), "Transparent")]
        [PropertyDisplayName("PaintColor")]
        public Color 塗り色
        {
            get { return PaintColor; }
            set { PaintColor = value; }
        }

        [LocalizedCategory("5.塗り潰し")]
        [DefaultValue(0)]
        [PropertyDisplayName("HatchDensity")]
        public int 網掛け濃度
        {
            get { return HatchDensity; }
            set { HatchDensity = value; }
        }
    }

    /// <summary>
    /// 図形以外 (文字、装飾文字) の基本: 背景色と背景の塗り潰し
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(PropertyDisplayConverter))]
    class NotZukeiBase : FieldRectBase
    {
        internal Color BackColor = Color.Transparent;
        internal bool IsBackPaint;

        public NotZukeiBase(Graphics g) : base(g)
        {
        }

        [LocalizedCategory("5.背景")]
        [DefaultValue(PelriraBool2.しない)]
        [PropertyDisplayName("PaintBackground")]
        public PelriraBool2 背景の塗り潰し
        {
            // The stored bool is shown as a PelriraBool2 choice, the same way as the two-way
            // repeat setting.
            get { return PelriraC.ToPelriraBool2(IsBackPaint); }
            set { IsBackPaint = PelriraC.PelriraBoolTo2(value); }
        }

        [LocalizedCategory("5.背景")]
        [DefaultValue(typeof(Color), "White")]
        [PropertyDisplayName("BackColor")]
        public Color 背景色
        {
            get { return BackColor; }
            set { BackColor = value; }
        }
    }
}
