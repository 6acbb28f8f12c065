using System.Windows.Forms;

namespace Pelrira.Util
{
    /// <summary>
    /// The licence dialog as the programs that use it see it: show it, read the licence state and
    /// run the server-side steps (register, stop, migrate, server stop check).
    /// </summary>
    public interface I_licenseForm
    {
        clsLicenseHandler licenseInfo { get; set; }
        bool oldLicense { get; set; }
        string ProductId { get; set; }
        bool HasLicense { get; }
        string xリース終了年月日 { get; }
        string xバージョン { get; }

        DialogResult ShowLicenseDialog();
        DialogResult ShowLicenseDialog(IWin32Window owner);
        bool x判定();
        int x登録処理(string ライセンス番号);
        int x停止処理(string ライセンス番号);
        int x移行処理(string ライセンス番号);
        int xサーバ停止チェック(string ライセンス番号);
        int LicenseStatus();
        int LicenseServer();
        string GetLicenseDate();
        string GetLicenseDateFromServer();
        void StopLicense();
        void JumpCreditKaiC();
    }
}
