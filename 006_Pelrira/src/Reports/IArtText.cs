/*
 * Declares the settings of a decorated text object on top of IRect and IObject's position, repeat,
 * font and line attributes. These cover the text, font name and weight, fill and background
 * colours, outline, reversed and vertical writing, per-character angle, delimiter handling, shear,
 * piling, projection, and a shadow with its own colours, outline width and stretch flag. Every
 * member is a read-write property, so the interface carries settings but no drawing behaviour.
 */
using System.Drawing;

namespace Pelrira.Reports
{
	/// <summary>
	///		アート文字情報の共通化
	/// </summary>
    internal interface IArtText : IRect, IObject
    {
        Color BackColor
        {
			get;                
			set;
        }
        string Text
        {
			get;                
			set;
        }
        float OutLineWidth
        {
			get;                
			set;
        }
        Color OutLineColor
        {
			get;                
			set;
        }
        bool RevText
        {
			get;                
			set;
        }
        bool WriteVertically
        {
			get;                
			set;
        }
        string FontName
        {
			get;                
			set;
        }
        bool FontBold
        {
			get;                
			set;
        }
        System.Drawing.Color Color {
			get;                
			set;
        }

        int CharAngle
        {
			get;               
			set;
        }
        bool DelimiterProcess
        {
			get;                
			set;
        }
        string DelimiterString
        {
			get;                
			set;
        }
        /// <summary>
        /// DelimiterPileRatef and DelimiterPileRater are int rates of their own, separate from
        /// PileRate below.
        /// </summary>
        int DelimiterPileRatef
        {
			get;                
			set;
        }
        int DelimiterPileRater
        {
			get;                
			set;
        }
        float ShearX
        {
			get;
			set;
        }
        float ShearY
        {
			get;
			set;
        }

        /// <summary>
        /// 文書の大きさに合わせて文字サイズを変更する
        /// </summary>
        bool ShearStretch
        {
			get;
			set;
        }
        int PileRate
        {
			get;
			set;
        }
        bool PileOrderLeftFront
        {
			get;
			set;
        }
        bool ProjectionX
        {
			get;
			set;
        }
        bool ProjectionY
        {
			get;
			set;
        }
        /// <summary>
        /// ShadowX and ShadowY are float values that sit beside the shadow fill colour, outline
        /// colour and outline width.
        /// </summary>
        float ShadowX
        {
			get;
			set;
        }
        float ShadowY
        {
			get;
			set;
        }
        Color ShadowColor
        {
			get;
			set;
        }
        Color ShadowLineColor
        {
			get;
			set;
        }
        float ShadowLineWidth
        {
			get;
			set;
        }

        /*
         *	文書の大きさに合わせて文字サイズを変更する
         *	stretch boolean
         */
        bool ShadowStretch
        {
			get;
			set;
        }
    }
}
