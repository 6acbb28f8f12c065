namespace Pelrira.Reports
{
    /// <summary>
    ///		帳票オブジェクトの抽象化
    /// </summary>
    internal interface IObject
    {
        /// <summary>
        /// X座標(ミリ)
        /// </summary>
        float X {
			get;                
			set;
        }
        /// <summary>
        /// Y座標(ミリ)
        /// </summary>
        float Y {
			get;                
			set;
        }
        /// <summary>
        /// X方向: 1回目のオブジェクトとの間隔(ミリ)
        /// </summary>
        float IntervalX {
			get;                
			set;
        }
        /// <summary>
        /// Y方向: 1回目のオブジェクトとの間隔(ミリ)
        /// </summary>
        float IntervalY {
			get;                
			set;
        }
        /// <summary>
        /// XY方向: 一斉に間隔(XY方向、ミリ)
        /// </summary>
        bool RepeatXYBoth {
			get;                
			set;
        }
        /// <summary>
        /// 間隔繰り返し回数
        /// </summary>
        int Repeat {
			get;                
			set;
        }
        /// <summary>
        ///		フォント情報
        /// </summary>
        ZFontAttr z_FontAttr {
			get;                
			set;
        }
        /// <summary>
        ///		線情報
        /// </summary>
        ZLineAttr z_LineAttr {
			get;                
			set;
		}
	}
}
