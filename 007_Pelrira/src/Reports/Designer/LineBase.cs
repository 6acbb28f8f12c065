/*
 * Holds a line object for the report designer's property grid, storing coordinates, widths and
 * repeat intervals in device pixels. The constructor derives pix, pixels per millimetre, from the
 * Graphics vertical DPI; every length property multiplies by pix on set and divides by it on get,
 * rounding through PelriraC.NearVal. Coordinate setters reject any change that would leave the
 * start and end points less than one millimetre apart on both axes. Dash style and pitch behave
 * like the border settings of the field classes, with a "10,5" pitch filled in when a style is
 * picked with no pitch set.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;

namespace Pelrira.Reports.Designer
{
    /// <summary>
    /// 線オブジェクトクラス
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(PropertyDisplayConverter))]
    class LineBase
    {
        private string _Name;
        internal float StartX;		//始点X
        internal float StartY;		//始点Y
        internal float EndX;
        internal float EndY;
        internal float LineWidth;		//線幅
        internal System.Drawing.Color LineColor;	//線色
        internal System.Drawing.Drawing2D.DashStyle Ds;	//線種
        internal string DashPitch;	//CSVが格納、ただし先はfloat配列
        internal float Thick;
        internal float IntervalY;
        internal float IntervalX;
        internal bool RepeatXYBoth;
        internal int repeat_;
        internal int repeatX_;
        /// <summary>
        /// Pixels per millimetre; for example at 96 DPI it is 96 / 25.4, about 3.78.
        /// </summary>
        private float pix;
        internal string LineAttrName;

        public LineBase(Graphics g)
        {
            // 25.4 millimetres make one inch, so multiplying the inverse by DpiY gives pixels per
            // millimetre.
            float inch = 1.0f/25.4f;
            pix = inch * g.DpiY;
        }

        /// <summary>
        /// Returns false only when the line spans less than one pix on both X and Y; a longer span
        /// on either axis counts as long.
        /// </summary>
        private bool IsLong()
        {
            if(Math.Abs(EndX - StartX) < pix && Math.Abs(EndY - StartY) < pix)
            {
                return false;
            }
            return true;
        }

        #region プロパティ「Name」

        [LocalizedCategory("0.オブジェクト名")]
        [PropertyDisplayName("Name")]
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }
        #endregion

        #region プロパティ「X」

        [LocalizedCategory("1.始点座標")]
        [PropertyDisplayName("X")]
        public float Ｘ
        {
            get
            {
                return PelriraC.NearVal(StartX/pix,0.1f);
            }
            set
            {
                // The old value is kept so it can be restored. For example, with start (10,10) and
                // end (20,10) in millimetres, setting X to 19.5 leaves dx 0.5 and dy 0, both under
                // 1, so StartX reverts to 10.
                float tmp = StartX;
                StartX = value * pix;
                if(!IsLong()) //線長が0ならば元に戻す
                {
                    StartX = tmp;
                }
            }
        }
        #endregion

        #region プロパティ「Y」
        [LocalizedCategory("1.始点座標")]
        [PropertyDisplayName( "Y" )]
        public float Ｙ
        {
            get
            {
                return PelriraC.NearVal(StartY/pix,0.1f);
            }
            set
            {
                float tmp = StartY;
                StartY = value * pix;
                if(!IsLong()) //線長が0ならば元に戻す
                {
                    StartY = tmp;
                }
            }
        }
        #endregion

        #region プロパティ「終点X」
        [LocalizedCategory( "2.終点座標" )]
        [PropertyDisplayName( "EndX" )]
        public float 終点Ｘ
        {
            get
            {
                return PelriraC.NearVal(EndX/pix,0.1f);
            }
            set
            {
                float tmp = EndX;
                // The end-point setters use the same revert rule, comparing against the current
                // start point.
                EndX = value * pix;
                if(!IsLong()) //線長が0ならば元に戻す
                {
                    EndX = tmp;
                }
            }
        }
        #endregion

        #region プロパティ「終点Y」
        [LocalizedCategory("2.終点座標")]
        [PropertyDisplayName("EndY")]
        public float 終点Ｙ
        {
            get
            {
                return PelriraC.NearVal(EndY/pix,0.1f);
            }
            set
            {
                float tmp = EndY;
                EndY = value * pix;
                if(!IsLong()) //線長が0ならば元に戻す
                {
                    EndY = tmp;
                }
            }
        }
        #endregion

        #region プロパティ「LineWidth」
        [LocalizedCategory("3.線")]
        [DefaultValue(0.3f)]
        [PropertyDisplayName("LineWidth")]
        public float 線幅
        {
            get
            {
                return PelriraC.NearVal(LineWidth/pix,0.1f);
            }
            set
            {
                // Stored in pixels; for example 0.3 at 96 DPI stores about 1.13, and the getter
                // converts it back to about 0.3.
                LineWidth = value * pix;
            }
        }
        #endregion

        #region プロパティ「LineColor」
        [LocalizedCategory("3.線")]
        [DefaultValue(typeof(Color), "Black")]
        [PropertyDisplayName("LineColor")]
        public Color 線色
        {
            get
            {
                return LineColor;
            }
            set
            {
                LineColor = value;
            }
        }
        #endregion

        #region プロパティ「DashStyle」
        [LocalizedCategory("3.線")]
        [DefaultValue(PelriraDashStyle.実線)]
        [PropertyDisplayName("DashStyle")]
        public PelriraDashStyle 線種
        {
            get
            {
                return PelriraC.ToPelriraDs(Ds);
            }
            set
            {
                Ds = PelriraC.PelriraDsTo(value);
                // A freshly chosen dash style gets a "10,5" pitch if none is set; an existing
                // pitch is left alone.
                if(点線間隔 == null || 点線間隔 == "")
                {
                    点線間隔 = "10,5";
                }
            }
        }
        #endregion


        #region プロパティ「DashStyle」
        [LocalizedCategory("3.線")]
        [PropertyDisplayName("DashPitch")]
        public string 点線間隔
        {
            get
            {
                return DashPitch;
            }
            set
            {
                //点線間隔はここでは数値に変換しない
                DashPitch = value.Trim();
            }
        }
        #endregion

        #region プロパティ「Thick」
        [LocalizedCategory("4.円弧")]
        [DefaultValue(0.0f)]
        [PropertyDisplayName("Thick")]
        public float 厚み
        {
            get
            {
                return PelriraC.NearVal(Thick/pix,0.1f);
            }
            set
            {
                // Thickness is kept in pixels like the coordinates and converted back for display
                // by the getter.
                Thick = value * pix;
            }
        }
        #endregion

        #region プロパティ「IntervalY」
        [LocalizedCategory("繰返し")]
        [Description("縦方向に繰り返す間隔")]
        [DefaultValue(0.0f)]
        [PropertyDisplayName("IntervalY")]
        public float 行間
        {
            get
            {
                return PelriraC.NearVal(IntervalY/pix,0.1f);
            }
            set
            {
                // Both repeat intervals are kept in pixels; a value of 0 means no spacing in that
                // direction.
                IntervalY = value * pix;
            }
        }
        #endregion

        #region プロパティ「IntervalX」
        [LocalizedCategory("繰返し")]
        [Description("横方向に繰り返す間隔")]
        [DefaultValue(0.0f)]
        [PropertyDisplayName("IntervalX")]
        public float 列間
        {
            get
            {
                return PelriraC.NearVal(IntervalX/pix,0.1f);
            }
            set
            {
                IntervalX = value * pix;
            }
        }
        #endregion

        #region プロパティ「RepeatXYBoth」
        [LocalizedCategory("繰返し")]
        [Description("縦,横両方に繰り返す間隔(カンマ区切り)")]
        [DefaultValue(PelriraBool2.しない)]
        [PropertyDisplayName("RepeatXYBoth")]
        public PelriraBool2 両方向繰り返し
        {
            get
            {
                return PelriraC.ToPelriraBool2(RepeatXYBoth);
            }
            set
            {
                RepeatXYBoth = PelriraC.PelriraBoolTo2(value);
            }
        }
        #endregion

        #region プロパティ「repeat_」
        [LocalizedCategory("繰返し")]
        [Description("定義体プレビューのときのみに使用")]
        [DefaultValue(0)]
        [PropertyDisplayName("RepeatCount")]
        public int 繰返し回数
        {
            get
            {
                return repeat_;
            }
            set
            {
                repeat_ = value;
            }
        }
        #endregion

        #region プロパティ「repeatX_」
        [LocalizedCategory("繰返し")]
        [Description("両方向指定時に有効 定義体プレビューのときのみに使用")]
        [DefaultValue(0)]
        [PropertyDisplayName("RepeatCountX")]
        public int 繰返し回数_列
        {
            get
            {
                return repeatX_;
            }
            set
            {
                repeatX_ = value;
            }
        }
        #endregion
    }
}
