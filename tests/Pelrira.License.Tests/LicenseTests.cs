/*
 * These tests exercise LicenseFileManager, the status page and Localization against a Preferences
 * store that FilePreferences keeps in one JSON file in the temp folder. Each test makes its own
 * product code, so several product records can share that file without meeting. ScreenText starts
 * the app with the given arguments, opens its window and turns each row of the status page into
 * one line of text. The tests compare those lines with the shared Localization strings.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using Pelrira.License;
using Pelrira.License.Models;
using Pelrira.License.Services;
using Stubs.Maui;
using Xunit;

// Preferences and Localization.Instance are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Pelrira.License.Tests;

public class LicenseTests
{
    /// <summary>
    /// The process id in the file name gives each test process its own store file.
    /// </summary>
    private static readonly string StorePath = Path.Combine(Path.GetTempPath(), "pelrira-license-tests-" + Environment.ProcessId + ".json");
    /// <summary>
    /// Static constructors run before the first test instance exists, so the old file is deleted
    /// and Preferences.Default is redirected before any manager reads or writes.
    /// </summary>
    static LicenseTests() { File.Delete(StorePath); FilePreferences.Register(StorePath); }

    /// <summary>
    /// "T" plus the first 8 hex digits of a new GUID makes a 9-character code, so keys of the form
    /// "Pelrira_" + code + "_Status" differ from test to test.
    /// </summary>
    private static string NewCode() => "T" + Guid.NewGuid().ToString("N")[..8];

    private static IEnumerable<string> ScreenText(string[] args)
    {
        // The arguments become the product code that the page shows; an empty array means no
        // product.
        var app = MauiProgram.CreateMauiApp(args).Services.GetRequiredService<IApplication>();
        var page = (StatusPage)((Window)app.CreateWindow(null)).Page!;
        // A row that is a Layout gives its labels' texts joined by spaces (label, then value); any
        // other row is cast to Label, so a row of another type would throw.
        return page.Rows.Children.Select(r => string.Join(" ",
            r is Layout l ? l.Children.OfType<Label>().Select(x => x.Text) : new[] { ((Label)r).Text }));
    }

    [Fact]
    public void Start_ShowsUsageWithoutProduct_AndTrialStatusForANewProduct()
    {
        // With no product, the page holds exactly one row: the no-product message.
        Assert.Equal(new[] { Localization.Instance.MsgNoProduct }, ScreenText(Array.Empty<string>()));
        var code = NewCode();
        var rows = ScreenText(new[] { code }).ToList();
        Assert.Contains(Localization.Instance.LblProduct + " " + code, rows);
        Assert.Contains(Localization.Instance.LblStatus + " " + Localization.Instance.StatusTrial, rows);
        // Only showing the page for a new code is enough to store a trial record; a fresh manager
        // then reads it back.
        Assert.Equal("trial", new LicenseFileManager(code).Load().Status);
    }

    [Fact]
    public void Load_FirstRunWritesTrialToTheStore_AndLaterLoadsReadItBack()
    {
        var code = NewCode();
        var first = new LicenseFileManager(code).Load();
        // The first Load of an unknown code writes defaults: trial, end date "9999/99/99", version
        // "1.0" and a start date of today.
        Assert.Equal(("trial", "9999/99/99", "1.0"), (first.Status, first.TrialEndDate, first.Version));
        Assert.Equal(DateTime.Now.ToString("yyyy/MM/dd"), first.TrialStartDate);
        // A new FilePreferences reads the file from disk, so this shows that Load wrote through to
        // the JSON file.
        Assert.Equal("trial", new FilePreferences(StorePath).Get("Pelrira_" + code + "_Status", "", null));
        var again = new LicenseFileManager(code).Load();
        // A second Load reads the stored start date back instead of writing a new one.
        Assert.Equal(first.TrialStartDate, again.TrialStartDate);
        Assert.Null(again.LicenseNumber);
        Assert.Null(new LicenseFileManager(NewCode()).Load().Email); // products are kept apart
    }

    [Fact]
    public void StatusFlows_PendingLicensedStoppedReset()
    {
        var code = NewCode();
        var m = new LicenseFileManager(code);
        m.Load();
        m.SetPending("a@example.com");
        // SetPending changes the status and stores the email in the same call.
        Assert.Equal(("pending", "a@example.com"), (m.Load().Status, m.Load().Email));
        Assert.Contains(Localization.Instance.LblStatus + " " + Localization.Instance.StatusPending, ScreenText(new[] { code }));

        m.SetLicensed("LIC-0001", "b@example.com");
        var d = m.Load();
        Assert.Equal(("licensed", "LIC-0001", "b@example.com"), (d.Status, d.LicenseNumber, d.Email));
        Assert.Equal(DateTime.Now.ToString("yyyy/MM/dd"), d.RegisterDate);
        Assert.Contains(Localization.Instance.LblLicenseNumber + " LIC-0001", ScreenText(new[] { code }));

        m.SetStopped();
        d = m.Load();
        // SetStopped keeps the licence number and adds a stop date.
        Assert.Equal(("stopped", "LIC-0001"), (d.Status, d.LicenseNumber));
        Assert.NotNull(d.StopDate);

        m.SetMigrationPending();
        Assert.True(m.IsMigrationPending);
        m.ClearMigrationPending();
        Assert.False(m.IsMigrationPending);

        m.Reset();
        d = m.Load();
        Assert.Equal("trial", d.Status);
        Assert.Null(d.LicenseNumber);
        // Reset drops the number and the GUID pointer that leads to it, and goes back to trial.
        Assert.Null(m.GetCurrentDynamicGuid());
    }

    [Fact]
    public void SavedFormProductCacheAndFlags_RoundTrip()
    {
        var m = new LicenseFileManager(NewCode());
        m.Load();
        m.SaveFormData("User", "u@example.com", "", "sub", 2, 3, 1, "Payer", "2026/01/02", true, false, true, false);
        m.SaveProductCache("Product", 5000, 7000, productUrl: "https://example.com/p");
        m.SaveDiscountFlag(true);
        m.SetContinuedUse(new DateTime(2027, 3, 4));
        var d = m.Load();
        // The empty corporate name reads back as null, not as "".
        Assert.Equal(("User", null, 2, 3, 1), (d.SavedUserName, d.SavedCorporateName, d.SavedSupportIndex, d.SavedLicenseCount, d.SavedPaymentIndex));
        Assert.Equal((true, false, true, false), (d.SavedNeedEstimate, d.SavedNeedDeliveryNote, d.SavedNeedInvoice, d.SavedNeedReceipt));
        // The 5-year support price and the sub-options were not passed, so they read as 0 and
        // null.
        Assert.Equal(("Product", 5000, 7000, 0, null), (d.CachedProductName, d.CachedUnitPrice, d.CachedSupportPrice3Year, d.CachedSupportPrice5Year, d.CachedProductSubOptions));
        Assert.True(d.DiscountFlag);
        Assert.False(d.ContinuedUseFlag);
        // SetContinuedUse stores its date as ValidUntilDate in yyyy/MM/dd form, while
        // ContinuedUseFlag still reads false.
        Assert.Equal("2027/03/04", d.ValidUntilDate);
        Assert.Equal("trial", d.Status); // saving data never changes the licence state
    }

    [Fact]
    public void LicenseNumber_IsHiddenUnderRotatingGuidKeys()
    {
        var code = NewCode();
        var m = new LicenseFileManager(code);
        m.Load();
        m.SetLicensed("SECRET-NUMBER-42", "c@example.com");
        var p = Preferences.Default;
        // DynList holds 3 to 10 comma-separated GUID keys, and the current key for the number is
        // one of them.
        var list = p.Get("Pelrira_" + code + "_DynList", "", null).Split(',');
        Assert.InRange(list.Length, 3, 10);
        var real = m.GetCurrentDynamicGuid();
        Assert.Contains(real, list);
        Assert.All(list, g => Assert.Matches("^[0-9A-F-]{36}$", g));
        // The plain licence number never appears in the store file.
        Assert.DoesNotContain("SECRET-NUMBER-42", File.ReadAllText(StorePath));

        var rotated = m.RotateDynamicKeys();
        // Rotation returns a new GUID and removes every entry stored under the old keys, yet Load
        // still finds the number.
        Assert.NotEqual(real, rotated);
        Assert.All(list, g => Assert.False(p.ContainsKey("Pelrira_" + code + "_" + g, null)));
        Assert.Equal("SECRET-NUMBER-42", m.Load().LicenseNumber);

        // Saving data loaded without the number keeps the stored one; a trial cleanup only in trial.
        m.Save(new LicenseData { ProductCode = code, Status = "licensed" });
        // While the status is licensed, the cleanup leaves the number in place.
        m.CleanupDynamicKeysIfTrial();
        Assert.Equal("SECRET-NUMBER-42", m.Load().LicenseNumber);
        m.Save(new LicenseData { ProductCode = code, Status = "trial" });
        m.CleanupDynamicKeysIfTrial();
        Assert.Null(m.Load().LicenseNumber);
        // Once the trial cleanup has run, there is nothing left to rotate, so RotateDynamicKeys
        // returns null.
        Assert.Null(m.RotateDynamicKeys());

        // A pointer to an entry that is not ciphertext reads as no number.
        p.Set("Pelrira_" + code + "_C9A7E3D1-4F82-4B17-9E5A-1D3C8F2B6A70", "X", null);
        p.Set("Pelrira_" + code + "_X", "not base64!", null);
        // Load gives a null number here instead of throwing on the bad Base64.
        Assert.Null(m.Load().LicenseNumber);
    }

    [Fact]
    public void TrialDaysRemaining()
    {
        var code = NewCode();
        var m = new LicenseFileManager(code);
        // The result is -1 when no record exists, when the end date is "9999/99/99" and once the
        // product is licensed.
        Assert.Equal(-1, m.GetTrialDaysRemaining()); // nothing stored
        m.Load();
        Assert.Equal(-1, m.GetTrialDaysRemaining()); // "9999/99/99"
        m.Save(new LicenseData { ProductCode = code, TrialEndDate = DateTime.Now.AddDays(10.5).ToString("yyyy/MM/dd HH:mm:ss") });
        // An end date 10.5 days ahead gives 10, so part days are dropped.
        Assert.Equal(10, m.GetTrialDaysRemaining());
        m.Save(new LicenseData { ProductCode = code, TrialEndDate = "2000/01/01" });
        Assert.Equal(0, m.GetTrialDaysRemaining());
        m.Save(new LicenseData { ProductCode = code, TrialEndDate = "someday" });
        // A past end date and text that is not a date both give 0, never a negative count.
        Assert.Equal(0, m.GetTrialDaysRemaining());
        m.SetLicensed("N1", "d@example.com");
        Assert.Equal(-1, m.GetTrialDaysRemaining());

        Assert.Null(m.GetLastCheckDate());
        m.SetLastCheckDate();
        // GetLastCheckDate is null until SetLastCheckDate stores today's date.
        Assert.Equal(DateTime.Today, m.GetLastCheckDate());
    }

    [Fact]
    public void Localization_SwitchesLanguageOnTheSharedInstance()
    {
        var loc = Localization.Instance;
        Assert.Equal("試用版", loc.StatusTrial);
        try
        {
            // Switching the shared instance changes every string it serves, including what the
            // page shows; the finally block sets Japanese back for later tests.
            loc.IsJapanese = false;
            Assert.Equal(("Trial", "Licensed"), (loc.StatusTrial, loc.StatusLicensed));
            Assert.Contains("Usage: Pelrira.License.exe [ProductCode]", loc.MsgNoProduct);
            Assert.EndsWith("until 2027/01/01", loc.MsgContinuedUseNotYet("2027/01/01"));
            // A new Localization starts in Japanese and is not tied to the shared instance's flag.
            Assert.Equal("登録済", new Localization().StatusLicensed); // a separate instance keeps its own flag
            Assert.Contains("Status: Trial", ScreenText(new[] { NewCode() }));
        }
        finally { loc.IsJapanese = true; }
        Assert.Equal("ライセンス状態", loc.SectionStatus);
    }
}
