using System.Drawing;

namespace Pelrira.Reports
{
    /// <summary>
    ///		プレビュー画面の管理するインタフェース
    /// </summary>
    public interface IPreviewWindow
    {
        /// <summary>
        /// プレビュー画面のタイトル文字列
        /// </summary>
        string z_TitleText
        {
            get;
            set;
        }
        /// <summary>
        /// プレビュー画面のアイコン
        /// </summary>
        Icon z_Icon
        {
            get;
            set;
        }
        /// <summary>
        /// 位置」プレビュー画面（のTop）
        /// </summary>
        int z_Top
        {
			get;                
			set;
        }
        /// <summary>
        /// 位置」プレビュー画面（のLeft）
        /// </summary>
        int z_Left
        {
			get;                
			set;
        }
        /// <summary>
        /// サイズ」プレビュー画面（の幅）
        /// </summary>
        int z_Width
        {
			get;                
			set;
        }
        /// <summary>
        /// サイズ」プレビュー画面（の高さ）
        /// </summary>
        int z_Height
        {
			get;                
			set;
        }
        /// <summary>
        /// プレビュー画面の最大化
        /// </summary>
        bool z_Maximum
        {
			get;                
			set;
        }
        /// <summary>
        ///	PDFでの保存先（ツールボタン押下の時）
        /// </summary>
        string z_SavePdfPath
        {
			get;                
			set;
        }
        /// <summary>
        ///	対象とするデバイスの名称
        /// </summary>
        string z_DeviceName /* 使用禁止 */
        {
			get;                
			set;
        }
        /// <summary>
        /// XMLでの保存先（ツールボタン押下の時）
        /// </summary>
        string z_SaveXmlPath
        {
			get;                
			set;
        }

        /// <summary>
        /// ツールバーの初期表示状態ー開く
        /// </summary>
        bool z_VisibleOpenButton
        {
			get;                
			set;
        }
        /// <summary>
        /// ツールバーの初期表示状態ー保存
        /// </summary>
        bool z_VisibleSaveButton
        {
			get;                
			set;
        }
        /// <summary>
        /// ツールバーの初期表示状態ー印刷
        /// </summary>
        bool z_VisiblePrintButton
        {
			get;                
			set;
        }
        /// <summary>
        /// メニューバー表示フラグ
        /// </summary>
        bool z_VisibleMenu
        {
			get;                
			set;
        }

        /// <summary>
        /// バージョン画面インスタンス
        /// </summary>
        IVersionWindow z_VersionWindow
        {
			get;                
			set;
        }
        /// <summary>
        /// Initial zoom of the preview.
        /// </summary>
        double z_Zoom
        {
			get;                
			set;
        }
        bool z_SmallToolbarIcon
        {
			get;                
			set;
        }
        bool z_DispToolbarText
        {
			get;                
			set;
        }
    }
}
