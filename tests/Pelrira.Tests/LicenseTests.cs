/*
 * Exercises the licence handler and its English licence dialog against a throwaway licence ID.
 * Each test uses a LicenceFolder whose registry Path value points at a temp directory, writes a
 * licence file there, and then checks file presence, registration state, machine binding, lease
 * dates, dialog pricing, registry markers and server error paths. The machine identity comes from
 * the HDD serial helper, and private dialog controls are reached by reflection. Modal windows
 * raised during checks are closed and recorded through FormsHelper, so their messages can be
 * asserted.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Pelrira.License;
using Pelrira.Tests.Shared;
using Pelrira.Util;
using Trads.Lambda;
using Xunit;

namespace Pelrira.Tests
{
    /// <summary>
    /// A licence ID of its own whose file lives in a temp folder, found through the registry Path
    /// value as the handler looks it up. Removes the folder and the ID's registry keys afterwards.
    /// </summary>
    sealed class LicenceFolder : IDisposable
    {
        /// <summary>
        /// The ID is a T followed by nine hex digits of a fresh GUID, so separate runs get separate
        /// folders and registry keys.
        /// </summary>
        public readonly string Id = "T" + Guid.NewGuid().ToString("N").Substring(0, 9);
        public readonly string Dir;
        /// <summary>
        /// The licence file is named after the ID and sits in Dir, the folder that the Path value
        /// names.
        /// </summary>
        public string FileName => Path.Combine(Dir, "Pelrira." + Id + ".dll");
        public string Key => @"Software\Pelrira@Office\" + Id;

        public LicenceFolder()
        {
            Dir = Path.Combine(Path.GetTempPath(), Id);
            Directory.CreateDirectory(Dir);
            // Path is written in the constructor, so it is in place before any test builds a
            // handler or dialog for this ID.
            using (RegistryKey k = Registry.CurrentUser.CreateSubKey(Key)) k.SetValue("Path", Dir);
        }

        public void Write(params string[] lines) => File.WriteAllLines(FileName, lines);

        public void Dispose()
        {
            Directory.Delete(Dir, true);
            Registry.CurrentUser.DeleteSubKeyTree(Key, false);
            // LocalMachine can also hold the key, because the dialog writes markers there on
            // close; a failure on that hive is swallowed so that cleanup still finishes.
            try { Registry.LocalMachine.DeleteSubKeyTree(Key, false); } catch { }
        }
    }

    public class LicenseTests
    {
        static readonly string Today = DateTime.Now.ToString("yyyy/MM/dd");

        public LicenseTests()
        {
            clsSystemInfo.xSetAppDataDir();   // log and settings beside the assembly, as the dialog sets them
        }

        static string ThisMachine()
        {
            // The HDD info object is disposed after it returns the serial that licence keys are
            // bound to.
            using (clsHDDInfo info = new clsHDDInfo()) return info.xGetHDDSerialNumber();
        }

        /// <summary>
        /// Reads a private instance field by name to reach dialog controls; a mistyped name makes
        /// GetField return null, and the call then throws.
        /// </summary>
        static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

        [Fact]
        public void MissingFileIsReportedAndNothingIsCreated()
        {
            using (var lf = new LicenceFolder())
            using (var form = new frmLicense_en(lf.Id))
            {
                // A missing file gives status -1, while an unregistered file that exists gives 0,
                // as the next test shows.
                Assert.Equal(-1, form.LicenseStatus());
                Assert.False(form.HasLicense);
                Assert.False(File.Exists(lf.FileName));
                // The file must not appear beside the assembly either, and the log there, read as
                // UTF-16, must record the missing path.
                string bin = Path.GetDirectoryName(typeof(frmLicense_en).Assembly.Location);
                Assert.False(File.Exists(Path.Combine(bin, "Pelrira." + lf.Id + ".dll")));
                Assert.Contains("ライセンスファイルが存在しません！(" + lf.FileName + ")",
                    File.ReadAllText(Path.Combine(bin, "Lambda.log"), System.Text.Encoding.Unicode));
            }
        }

        [Fact]
        public void EmptyFileBecomesSixMonthTrialBoundToThisMachine()
        {
            using (var lf = new LicenceFolder())
            {
                // A file holding only a version line counts as present and unregistered; the
                // handler fills in a six-month lease from today and an encrypted LambdaKey for
                // this machine, and writes the state back to the file.
                lf.Write("ver=7");
                var handler = new clsLicenseHandler(lf.Id);

                Assert.True(handler.xライセンス判定_ライセンスファイル有無());
                Assert.Equal("未登録", handler.xライセンス判定_登録状態());
                Assert.True(handler.xライセンス判定_使用端末判定());
                Assert.True(handler.xライセンス判定_リース期間判定());
                Assert.Equal(DateTime.Now.AddMonths(6).ToString("yyyy/MM/dd"), handler.xリース終了年月日);
                string id = ThisMachine();
                Assert.DoesNotContain("volume", id.ToLower());
                // Decrypting the stored key gives back this machine's serial, which binds the
                // trial to this machine.
                Assert.Equal(id, clsCrypt.xDecrypt(handler.xGetItem("LambdaKey")));
                Assert.Contains("ライセンス登録状態=未登録", File.ReadAllText(lf.FileName));

                using (var form = new frmLicense_en(lf.Id))
                {
                    // The dialog reports 0 for an existing unregistered file and still reports no
                    // licence.
                    Assert.Equal(0, form.LicenseStatus());
                    Assert.False(form.HasLicense);
                }
            }
        }

        [Theory]
        [InlineData("same", true, null)]
        [InlineData("shuffled", true, null)]
        [InlineData("other", false, "HDD Serial UnMutch")]
        [InlineData("garbage", false, "LambdaKey is Empty")]
        public void MachineCheckAcceptsOnlyThisMachinesKey(string kind, bool expected, string message)
        {
            // Four cases are tested: the exact serial, the serial reversed and padded with spaces,
            // another machine's string, and text that is not base64; only the first two must pass.
            string id = ThisMachine();
            string plain = kind == "same" ? id
                : kind == "shuffled" ? " " + new string(id.Reverse().ToArray()) + " "
                : "OTHER-MACHINE-4711";
            // The garbage case skips encryption and is expected to be reported as an empty key.
            string key = kind == "garbage" ? "not base64!" : clsCrypt.xEncrypt(plain, clsCrypt.xGetPublicKey());
            using (var lf = new LicenceFolder())
            {
                // Start and end are both today, so the lease stays valid and only the key varies.
                lf.Write("ライセンス登録状態=未登録", "LambdaKey=" + key, "リース開始年月日=" + Today, "リース終了年月日=" + Today);
                var handler = new clsLicenseHandler(lf.Id);
                // The flag starts true, so the failing cases prove that the check itself returned
                // false.
                bool result = true;
                var shown = FormsHelper.RunClosingWindows(() => result = handler.xライセンス判定_使用端末判定());

                Assert.Equal(expected, result);
                // A passing key must raise no window at all.
                if (message == null) Assert.Empty(shown);
                else Assert.Contains(shown, s => s.Contains(message));
            }
        }

        [Theory]
        [InlineData(0, 0, true)]
        [InlineData(1, 5, false)]
        [InlineData(-5, -1, false)]
        [InlineData(-5, null, false)]
        public void LeaseCountsFromStartToEndInclusive(int startDays, int? endDays, bool expected)
        {
            // Offsets are in days from today. Start 0 and end 0 passes, so both ends are
            // inclusive, while a start tomorrow, an end yesterday or an empty end each fail.
            using (var lf = new LicenceFolder())
            {
                lf.Write("ライセンス登録状態=未登録",
                    "リース開始年月日=" + DateTime.Now.AddDays(startDays).ToString("yyyy/MM/dd"),
                    "リース終了年月日=" + (endDays == null ? "" : DateTime.Now.AddDays(endDays.Value).ToString("yyyy/MM/dd")));
                Assert.Equal(expected, new clsLicenseHandler(lf.Id).xライセンス判定_リース期間判定());
            }
        }

        [Fact]
        public void DialogPricesCountAndSupportAndMarksTheRegistryOnClose()
        {
            using (var lf = new LicenceFolder())
            {
                // The unit price is 100, support costs 50 for three years and 80 for five, and the
                // default breakdown Pro must be the one selected.
                lf.Write("ver=8", "製品名_en=Test Product", "単価_en=100", "サポート単価_3年_en=50", "サポート単価_5年_en=80",
                    "製品販売URL_en=", "製品内訳_en=Standard,Pro", "製品内訳既定値_en=Pro");
                using (var form = new frmLicense_en(lf.Id))
                {
                    // Controls are read only after Show, once the form has loaded its values from
                    // the file.
                    form.Show();
                    Assert.Equal("Test Product", Field<TextBox>(form, "txt製品名").Text);
                    Assert.Equal("Pro", Field<ComboBox>(form, "cbo製品内訳").Text);
                    var amount = Field<TextBox>(form, "txt支払金額");
                    // With no support chosen, the total is the unit price, formatted as dollars
                    // with two decimals.
                    Assert.Equal("$100.00", amount.Text);
                    Field<ComboBox>(form, "cboサポート").SelectedIndex = 2;
                    // Index 2 gives 180, which is 100 plus the five-year rate of 80.
                    Assert.Equal("$180.00", amount.Text);
                    Field<NumericUpDown>(form, "txtライセンス数").Value = 3;
                    // The licence count multiplies the whole line: (100 + 80) × 3 = 540.
                    Assert.Equal("$540.00", amount.Text);
                    form.Close();
                }

                // Not registered: both hives get the "no licence" marker, with Remote2 from version 8 on.
                foreach (RegistryKey hive in new[] { Registry.CurrentUser, Registry.LocalMachine })
                    using (RegistryKey k = hive.OpenSubKey(lf.Key))
                    {
                        // Remote2 is built from fixed text with two character pairs of Remote, the
                        // one at index 2 and then the one at index 4, inserted in that order.
                        string remote = (string)k.GetValue("Remote");
                        Assert.StartsWith("TbQHJK", remote);
                        Assert.Equal("452" + remote.Substring(2, 2) + "87A15b" + remote.Substring(4, 2) + "047", k.GetValue("Remote2"));
                    }
            }
        }

        [Fact]
        public void ServerStepsEndInTheirErrorPathsWhenTheServerRefuses()
        {
            using (var lf = new LicenceFolder())
            {
                lf.Write("ver=8");
                using (var form = new frmLicense_en(lf.Id))
                {
                    // All three steps run under one window closer because each refused login shows
                    // a message.
                    int register = 0, stop = 0, migrate = 0;
                    var shown = FormsHelper.RunClosingWindows(() =>
                    {
                        register = form.x登録処理("KEY-0001");
                        stop = form.x停止処理("KEY-0001");
                        migrate = form.x移行処理("KEY-0001");
                    });
                    // Each step ends on its error path and returns -1.
                    Assert.Equal(new[] { -1, -1, -1 }, new[] { register, stop, migrate });
                    Assert.Contains(shown, s => s.Contains("Failed to login."));
                    Assert.Equal(1, form.xサーバ停止チェック("KEY-0001"));   // unverifiable counts as not stopped
                    Assert.Equal(0, form.LicenseStatus());                    // the local file stays unregistered
                }
            }
        }

        [Fact]
        public void OfflineWindowShowsTheProductAndThisMachinesCode()
        {
            string hdd = ThisMachine();
            // The offline code is encoded from the current time and this serial; the window must
            // show it with the product ID and with no '%' left in the text.
            string code = common.encodeHDD3(DateTime.Now, hdd);
            using (var form = new FormOffline("PRD-1", code))
            {
                string text = form.Controls[0].Text;
                Assert.Contains("PRD-1", text);
                Assert.Contains(code, text);
                Assert.DoesNotContain("%", text);
            }
            // Decoding checks the code against a serial: the matching serial passes and a prefixed
            // one fails.
            Assert.True(common.decodeHDD3(hdd, code));
            Assert.False(common.decodeHDD3("ZZZ" + hdd, code));
            // encodeDT and decodeDT, given the same second argument, round-trip today's date.
            Assert.Equal(DateTime.Today, common.decodeDT(common.encodeDT(DateTime.Today, 95), 95));
        }
    }
}
