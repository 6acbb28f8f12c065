/*
 * Keeps one product's license and trial state as string entries in MAUI Preferences, with every
 * key name starting with a product-specific prefix. Load reads every field back into a
 * LicenseData, and on first run, when Status is empty, it creates a trial record and saves it.
 * SaveAll and the Set* methods write fields back: ints as decimal text, bools as "1"/"0", and null
 * as an empty string, which reads back as null. Only the license number is AES-encrypted, and it
 * is hidden among 3 to 10 randomly named entries. A fixed pointer entry names the real one and
 * DynList records all of them, so ClearDynamicKeys has to run before CreateDynamicKeys.
 */
using System.Security.Cryptography;
using System.Text;
using Microsoft.Maui.Storage;

namespace Pelrira.License.Services;

/// <summary>
/// Pelrira Suite 共通のライセンス情報管理（Android実装）
/// データ保存先: MAUI Preferences（キー接頭辞 "Pelrira_{productCode}_"）
/// </summary>
public class LicenseFileManager
{
    // 静的キー: ライセンス番号を格納している動的GUIDキーを指す
    private const string StaticKeyGuid = "C9A7E3D1-4F82-4B17-9E5A-1D3C8F2B6A70";
    // AES暗号化したライセンス番号を保存するランダムGUIDキーの個数範囲
    private const int MinDynamicKeys = 3;
    /// <summary>
    /// This upper bound is inclusive, because CreateDynamicKeys passes MaxDynamicKeys + 1 to
    /// Random.Next, whose upper bound is exclusive.
    /// </summary>
    private const int MaxDynamicKeys = 10;

    private readonly string _productCode;
    /// <summary>
    /// Every stored key is _p followed by a field name. Instances with different product codes
    /// therefore never read or overwrite each other's entries.
    /// </summary>
    private readonly string _p;

    public LicenseFileManager(string productCode, bool usePreferences = false)
    {
        _productCode = productCode;
        _p = "Pelrira_" + productCode + "_";
    }

    // ══════════════════════════════════════════════════════
    // データ読み込み・書き込み（MAUI Preferences）
    // ライセンス番号以外は暗号化なしで格納される。
    // ══════════════════════════════════════════════════════

    public LicenseData Load()
    {
        // A missing entry and an empty one both come back as null from PGet, and either one is
        // taken as the first-run signal.
        string? status = PGet("Status");
        if (string.IsNullOrEmpty(status))
        {
            // The trial is saved at once, so the next Load finds a Status and reads the stored
            // values instead of restarting the trial.
            var trial = CreateNewTrial();
            SaveAll(trial);
            return trial;
        }

        // An empty Version falls back to "1.0". An int field that is empty or unparsable stays
        // null, and a bool field is true only when its stored text is exactly "1".
        return new LicenseData
        {
            ProductCode  = _productCode,
            Status       = status,
            LicenseNumber = ReadLicenseKey(),
            Email        = PGet("Email"),
            TrialStartDate = PGet("TrialStart"),
            TrialEndDate   = PGet("TrialEnd"),
            RegisterDate   = PGet("RegisterDate"),
            StopDate       = PGet("StopDate"),
            HddInfo        = PGet("HddInfo"),
            Version        = PGet("Version") ?? "1.0",
            CachedProductName        = PGet("CachedProductName"),
            CachedUnitPrice          = PGetInt("CachedUnitPrice"),
            CachedSupportPrice3Year  = PGetInt("CachedSupportPrice3Year"),
            CachedSupportPrice5Year  = PGetInt("CachedSupportPrice5Year"),
            CachedProductUrl         = PGet("CachedProductUrl"),
            CachedProductSubOptions  = PGet("CachedProductSubOptions"),
            CachedProductSubDefault  = PGet("CachedProductSubDefault"),
            SavedUserName        = PGet("SavedUserName"),
            SavedUserEmail       = PGet("SavedUserEmail"),
            SavedCorporateName   = PGet("SavedCorporateName"),
            SavedProductSub      = PGet("SavedProductSub"),
            SavedSupportIndex    = PGetInt("SavedSupportIndex"),
            SavedLicenseCount    = PGetInt("SavedLicenseCount"),
            SavedPaymentIndex    = PGetInt("SavedPaymentIndex"),
            SavedPaymentAddress  = PGet("SavedPaymentAddress"),
            SavedPaymentDate     = PGet("SavedPaymentDate"),
            SavedNeedEstimate    = PGetBool("SavedNeedEstimate"),
            SavedNeedDeliveryNote = PGetBool("SavedNeedDeliveryNote"),
            SavedNeedInvoice     = PGetBool("SavedNeedInvoice"),
            SavedNeedReceipt     = PGetBool("SavedNeedReceipt"),
            DiscountFlag         = PGetBool("DiscountFlag"),
            ContinuedUseFlag     = PGetBool("ContinuedUseFlag"),
            ValidUntilDate       = PGet("ValidUntilDate"),
        };
    }

    public void Save(LicenseData data) => SaveAll(data);

    /// <summary>
    /// Null strings are stored as "" and null ints also as "", so a Load after a Save restores them
    /// as null.
    /// </summary>
    private void SaveAll(LicenseData data)
    {
        PSet("Status",        data.Status);
        PSet("Email",         data.Email);
        PSet("TrialStart",    data.TrialStartDate);
        PSet("TrialEnd",      data.TrialEndDate);
        PSet("RegisterDate",  data.RegisterDate);
        PSet("StopDate",      data.StopDate);
        PSet("HddInfo",       data.HddInfo);
        PSet("Version",       data.Version);
        PSet("CachedProductName",        data.CachedProductName);
        PSetInt("CachedUnitPrice",       data.CachedUnitPrice);
        PSetInt("CachedSupportPrice3Year", data.CachedSupportPrice3Year);
        PSetInt("CachedSupportPrice5Year", data.CachedSupportPrice5Year);
        PSet("CachedProductUrl",         data.CachedProductUrl);
        PSet("CachedProductSubOptions",  data.CachedProductSubOptions);
        PSet("CachedProductSubDefault",  data.CachedProductSubDefault);
        PSet("SavedUserName",       data.SavedUserName);
        PSet("SavedUserEmail",      data.SavedUserEmail);
        PSet("SavedCorporateName",  data.SavedCorporateName);
        PSet("SavedProductSub",     data.SavedProductSub);
        PSetInt("SavedSupportIndex",  data.SavedSupportIndex);
        PSetInt("SavedLicenseCount",  data.SavedLicenseCount);
        PSetInt("SavedPaymentIndex",  data.SavedPaymentIndex);
        PSet("SavedPaymentAddress", data.SavedPaymentAddress);
        PSet("SavedPaymentDate",    data.SavedPaymentDate);
        PSetBool("SavedNeedEstimate",    data.SavedNeedEstimate);
        PSetBool("SavedNeedDeliveryNote", data.SavedNeedDeliveryNote);
        PSetBool("SavedNeedInvoice",     data.SavedNeedInvoice);
        PSetBool("SavedNeedReceipt",     data.SavedNeedReceipt);
        PSetBool("DiscountFlag",         data.DiscountFlag);
        PSetBool("ContinuedUseFlag",     data.ContinuedUseFlag);
        PSet("ValidUntilDate",           data.ValidUntilDate);
        // A null or empty license number leaves the existing hidden entries untouched. A non-empty
        // one replaces the whole set with fresh random names, even when the value has not changed.
        if (!string.IsNullOrEmpty(data.LicenseNumber))
            WriteLicenseKey(data.LicenseNumber);
    }

    /// <summary>
    /// The record is only built here, not stored; callers must pass it to Save. The end date
    /// "9999/99/99" makes GetTrialDaysRemaining return -1.
    /// </summary>
    public LicenseData CreateNewTrial()
    {
        return new LicenseData
        {
            ProductCode   = _productCode,
            Status        = "trial",
            TrialStartDate = DateTime.Now.ToString("yyyy/MM/dd"),
            TrialEndDate   = "9999/99/99",
            HddInfo        = HardwareInfo.GetMacAddress(),
            Version        = "1.0",
        };
    }

    /// <summary>
    /// Only these fields are written and the rest stay as they were. The license number goes in
    /// last, after the old hidden entries are cleared.
    /// </summary>
    public void SetLicensed(string licenseNumber, string email)
    {
        PSet("Status",       "licensed");
        PSet("Email",        email);
        PSet("TrialEnd",     "9999/99/99");
        PSet("RegisterDate", DateTime.Now.ToString("yyyy/MM/dd"));
        PSet("HddInfo",      HardwareInfo.GetMacAddress());
        WriteLicenseKey(licenseNumber);
    }

    public void SetPending(string email)
    {
        PSet("Status", "pending");
        PSet("Email",  email);
    }

    /// <summary>
    /// The hidden license entries are kept, so a stopped record can still be read with its license
    /// number.
    /// </summary>
    public void SetStopped()
    {
        PSet("Status",   "stopped");
        PSet("StopDate", DateTime.Now.ToString("yyyy/MM/dd"));
    }

    /// <summary>
    /// MigrationPending is not a LicenseData field, so Load, Save and Reset neither read nor clear
    /// it.
    /// </summary>
    public void SetMigrationPending() => PSetBool("MigrationPending", true);
    public void ClearMigrationPending() => PSetBool("MigrationPending", false);
    public bool IsMigrationPending => PGetBool("MigrationPending");

    /// <summary>
    /// 動的キーを削除し、新規トライアルデータを書き出す。
    /// </summary>
    public void Reset()
    {
        // The hidden entries are cleared first because the new trial has no license number, and
        // SaveAll would otherwise leave the old ones in place. LastCheck and MigrationPending
        // survive a reset.
        ClearDynamicKeys();
        var d = CreateNewTrial();
        SaveAll(d);
    }

    /// <summary>
    /// Only the saved form fields are written; status, license and cache entries are left alone.
    /// </summary>
    public void SaveFormData(string userName, string email, string corporateName,
        string productSub, int supportIndex, int licenseCount, int paymentIndex,
        string paymentAddress, string paymentDate,
        bool needEstimate, bool needDeliveryNote, bool needInvoice, bool needReceipt)
    {
        PSet("SavedUserName",       userName);
        PSet("SavedUserEmail",      email);
        PSet("SavedCorporateName",  corporateName);
        PSet("SavedProductSub",     productSub);
        PSetInt("SavedSupportIndex",  supportIndex);
        PSetInt("SavedLicenseCount",  licenseCount);
        PSetInt("SavedPaymentIndex",  paymentIndex);
        PSet("SavedPaymentAddress", paymentAddress);
        PSet("SavedPaymentDate",    paymentDate);
        PSetBool("SavedNeedEstimate",    needEstimate);
        PSetBool("SavedNeedDeliveryNote", needDeliveryNote);
        PSetBool("SavedNeedInvoice",     needInvoice);
        PSetBool("SavedNeedReceipt",     needReceipt);
    }

    /// <summary>
    /// Omitted string arguments are stored as "" and load as null. Omitted prices go through the
    /// non-nullable PSetInt overload, are stored as "0" and load as 0 rather than null.
    /// </summary>
    public void SaveProductCache(string productName, int unitPrice,
        int supportPrice3Year = 0, int supportPrice5Year = 0,
        string? productUrl = null,
        string? productSubOptions = null, string? productSubDefault = null)
    {
        PSet("CachedProductName",        productName);
        PSetInt("CachedUnitPrice",       unitPrice);
        PSetInt("CachedSupportPrice3Year", supportPrice3Year);
        PSetInt("CachedSupportPrice5Year", supportPrice5Year);
        PSet("CachedProductUrl",         productUrl);
        PSet("CachedProductSubOptions",  productSubOptions);
        PSet("CachedProductSubDefault",  productSubDefault);
    }

    public void SaveDiscountFlag(bool discountVisible) => PSetBool("DiscountFlag", discountVisible);

    /// <summary>
    /// The date is stored as yyyy/MM/dd, the same format the other date fields use.
    /// </summary>
    public void SetContinuedUse(DateTime validUntil)
    {
        PSetBool("ContinuedUseFlag", false);
        PSet("ValidUntilDate", validUntil.ToString("yyyy/MM/dd"));
    }

    /// <summary>
    /// Returns -1 when licensed, when there is no end date, or for the open-ended trial marker.
    /// Otherwise it returns whole days left, never below 0. For example, if it is 10:00 and the end
    /// date is three days away, the end parses as midnight, the gap is 2 days 14 hours, and the
    /// result is 2.
    /// </summary>
    public int GetTrialDaysRemaining()
    {
        if (PGet("Status") == "licensed") return -1;
        var endDate = PGet("TrialEnd");
        if (string.IsNullOrEmpty(endDate) || endDate == "9999/99/99") return -1;
        if (DateTime.TryParse(endDate, out var end))
            return Math.Max(0, (end - DateTime.Now).Days);
        // An end date that does not parse is treated as expired.
        return 0;
    }

    /// <summary>
    /// LastCheck is kept outside LicenseData. An empty or unparsable value gives null, because
    /// TryParse fails.
    /// </summary>
    public DateTime? GetLastCheckDate()
    {
        var str = PGet("LastCheck");
        return DateTime.TryParse(str, out var d) ? d : null;
    }

    public void SetLastCheckDate() => PSet("LastCheck", DateTime.Now.ToString("yyyy/MM/dd"));

    // ══════════════════════════════════════════════════════
    // ライセンス番号読み込み（静的キーから動的GUIDキーを特定→AES復号）
    // ══════════════════════════════════════════════════════

    public string? GetCurrentDynamicGuid()
    {
        // The pointer entry's value is the name of the entry holding the encrypted license number,
        // or null when no license has been written.
        var staticGuid = Preferences.Get(_p + StaticKeyGuid, "");
        return !string.IsNullOrEmpty(staticGuid) ? staticGuid : null;
    }

    /// <summary>
    /// Moves the license number to a new random set of entries and returns the new real name. It
    /// returns null and changes nothing when there is no license number to read.
    /// </summary>
    public string? RotateDynamicKeys()
    {
        var licenseKey = ReadLicenseKey();
        if (string.IsNullOrEmpty(licenseKey)) return null;

        // The license number must be read before clearing, because clearing removes the pointer
        // needed to find it.
        ClearDynamicKeys();
        return CreateDynamicKeys(licenseKey);
    }

    /// <summary>
    /// Two lookups are needed: the fixed pointer gives the entry name, and that entry holds the
    /// Base64 ciphertext. Any failure gives null, so Load then reports no license number.
    /// </summary>
    private string? ReadLicenseKey()
    {
        try
        {
            var staticGuid = Preferences.Get(_p + StaticKeyGuid, "");
            if (string.IsNullOrEmpty(staticGuid)) return null;

            var encrypted = Preferences.Get(_p + staticGuid, "");
            if (string.IsNullOrEmpty(encrypted)) return null;

            return AesDecrypt(encrypted);
        }
        catch { return null; }
    }

    // ══════════════════════════════════════════════════════
    // ライセンス番号書き込み（古いキーを削除してからランダムGUIDキー群へ書き込み）
    // ══════════════════════════════════════════════════════

    private void WriteLicenseKey(string licenseKey)
    {
        // Clearing must come first. CreateDynamicKeys overwrites DynList, so entries from the
        // previous set would otherwise be orphaned with no record of their names.
        ClearDynamicKeys();
        CreateDynamicKeys(licenseKey);
    }

    /// <summary>
    /// ランダムな個数（3〜10個）のGUIDをダミー値付きでPreferencesに作成し、
    /// ライセンス番号のAES暗号化データは
    /// それらの中からランダムに選んだ1個だけに埋め込む（静的キーはその位置を指す）。
    /// </summary>
    private string CreateDynamicKeys(string licenseKey)
    {
        var rng = Random.Shared;
        // keyCount is between 3 and 10, and realIndex is between 0 and keyCount - 1, so exactly
        // one entry gets the real value.
        var keyCount = rng.Next(MinDynamicKeys, MaxDynamicKeys + 1);
        var realIndex = rng.Next(keyCount);

        var allGuids = new string[keyCount];
        var realGuid = "";
        for (int i = 0; i < keyCount; i++)
        {
            // Names are uppercase hyphenated GUIDs, the same format as the fixed pointer name.
            allGuids[i] = Guid.NewGuid().ToString("D").ToUpperInvariant();
            if (i == realIndex)
            {
                realGuid = allGuids[i];
                Preferences.Set(_p + allGuids[i], AesEncrypt(licenseKey));
            }
            else
            {
                // Each decoy holds the ciphertext of a random GUID string, so decoys look just
                // like the real entry in storage.
                Preferences.Set(_p + allGuids[i], AesEncrypt(Guid.NewGuid().ToString("D")));
            }
        }

        // The pointer and list are written after all entries exist, so the pointer never names an
        // entry that has not been written yet.
        Preferences.Set(_p + StaticKeyGuid, realGuid);
        Preferences.Set(_p + "DynList", string.Join(",", allGuids));
        return realGuid;
    }

    /// <summary>
    /// ステータスが trial の場合のみ動的キーを削除する。
    /// </summary>
    public void CleanupDynamicKeysIfTrial()
    {
        // Licensed, pending and stopped records keep their hidden entries.
        if (PGet("Status") != "trial") return;
        ClearDynamicKeys();
    }

    private void ClearDynamicKeys()
    {
        // Every name in DynList is removed, then the list and the pointer. If DynList is missing,
        // only those two removals happen, and any unlisted entries remain.
        var dynList = Preferences.Get(_p + "DynList", "");
        if (!string.IsNullOrEmpty(dynList))
        {
            foreach (var g in dynList.Split(',', StringSplitOptions.RemoveEmptyEntries))
                Preferences.Remove(_p + g);
        }
        Preferences.Remove(_p + "DynList");
        Preferences.Remove(_p + StaticKeyGuid);
    }

    // ══════════════════════════════════════════════════════
    // MAUI Preferences ヘルパー
    // ══════════════════════════════════════════════════════
    private string? PGet(string name)
    {
        // Both a missing key and a stored "" come back as null.
        var val = Preferences.Get(_p + name, "");
        return string.IsNullOrEmpty(val) ? null : val;
    }
    private void PSet(string name, string? value) => Preferences.Set(_p + name, value ?? "");
    /// <summary>
    /// An empty or non-numeric value fails to parse and gives null.
    /// </summary>
    private int? PGetInt(string name) => int.TryParse(Preferences.Get(_p + name, ""), out var i) ? i : null;
    private void PSetInt(string name, int? value) => Preferences.Set(_p + name, value?.ToString() ?? "");
    /// <summary>
    /// C# picks this overload for non-nullable arguments, which always store a number.
    /// </summary>
    private void PSetInt(string name, int value) => Preferences.Set(_p + name, value.ToString());
    /// <summary>
    /// Any value other than "1" reads as false, including a missing entry.
    /// </summary>
    private bool PGetBool(string name) => Preferences.Get(_p + name, "") == "1";
    private void PSetBool(string name, bool value) => Preferences.Set(_p + name, value ? "1" : "0");

    // ══════════════════════════════════════════════════════
    // AES暗号化・復号
    // ══════════════════════════════════════════════════════
    private static readonly byte[] AesKey = System.Text.Encoding.UTF8.GetBytes("REPLACE_KEY_16B!");
    /// <summary>
    /// Both directions use the same key and IV, so AesDecrypt can only read text that AesEncrypt
    /// produced.
    /// </summary>
    private static readonly byte[] AesIv  = System.Text.Encoding.UTF8.GetBytes("REPLACE_IV_16BY!");

    /// <summary>
    /// Aes.Create defaults to CBC mode with PKCS7 padding. The ciphertext is Base64-encoded so it
    /// can be stored as a string preference.
    /// </summary>
    private static string AesEncrypt(string plainText)
    {
        using var aes = Aes.Create();
        aes.Key = AesKey;
        aes.IV  = AesIv;
        using var enc = aes.CreateEncryptor();
        var bytes = Encoding.UTF8.GetBytes(plainText);
        return Convert.ToBase64String(enc.TransformFinalBlock(bytes, 0, bytes.Length));
    }

    /// <summary>
    /// Bad Base64, a padding error or invalid UTF-8 all give null instead of throwing.
    /// </summary>
    private static string? AesDecrypt(string base64)
    {
        try
        {
            var cipher = Convert.FromBase64String(base64);
            using var aes = Aes.Create();
            aes.Key = AesKey;
            aes.IV  = AesIv;
            using var dec = aes.CreateDecryptor();
            var plain = dec.TransformFinalBlock(cipher, 0, cipher.Length);
            return Encoding.UTF8.GetString(plain);
        }
        catch { return null; }
    }
}
