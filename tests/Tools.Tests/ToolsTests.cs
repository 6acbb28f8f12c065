/*
 * Drives two tool programs through their private handlers and entry point. The file-association
 * form must register and then remove the .prepd and .prepe types under LocalMachine classes, and
 * the console tool's folder permission change must end in its own error box. Handlers are invoked
 * by reflection after the checkbox states are set, and message boxes are recorded through
 * FormsHelper. Empty executables are written beside the assembly when missing and deleted
 * afterwards.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Pelrira.Tests.Shared;
using Xunit;

namespace Tools.Tests
{
    public class WindowsApplication1Tests
    {
        /// <summary>
        /// chkD and chkE take the designer and preview choices before the named private handler is
        /// invoked with the form as sender; a missing field or method makes reflection fail.
        /// </summary>
        static void Click(Form form, string handler, bool designer, bool preview)
        {
            Type t = form.GetType();
            ((CheckBox)t.GetField("chkD", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form)).Checked = designer;
            ((CheckBox)t.GetField("chkE", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form)).Checked = preview;
            t.GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form, EventArgs.Empty });
        }

        /// <summary>
        /// Returns the key's default value from LocalMachine, or null when the key is absent.
        /// </summary>
        static string Value(string key) =>
            Registry.LocalMachine.OpenSubKey(key)?.GetValue("") as string;

        [Fact]
        public void RegisterThenRemoveWritesAndDeletesTheAssociations()
        {
            string dir = Path.GetDirectoryName(typeof(WindowsApplication1.Form1).Assembly.Location);
            string[] exes = { "Pelrira.Reports.Design.exe", "Pelrira.Reports.Preview.exe" };
            // Records which files this test created, so that only those are deleted later.
            bool[] made = new bool[2];
            for (int i = 0; i < 2; i++)
                if (!File.Exists(Path.Combine(dir, exes[i]))) { File.WriteAllBytes(Path.Combine(dir, exes[i]), new byte[0]); made[i] = true; }
            try
            {
                using (var form = new WindowsApplication1.Form1())
                {
                    // With both kinds selected, the completion message must show and both
                    // extensions, their open command and their icon must be registered.
                    var shown = FormsHelper.RunClosingWindows(() => Click(form, "button1_Click", true, true));
                    Assert.Contains(shown, s => s.Contains("関連付けが完了しました。"));
                    Assert.Equal("Reports.net.Design", Value(@"Software\Classes\.prepd"));
                    Assert.Equal("Reports.net.Preview", Value(@"Software\Classes\.prepe"));
                    // The command quotes the full program path and passes %1 as the file argument,
                    // while the icon entry points at index 0 of the designer program.
                    Assert.Equal("\"" + dir + "\\Pelrira.Reports.Preview.exe\" %1", Value(@"Software\Classes\Reports.net.Preview\shell\open\command"));
                    Assert.Equal(dir + "\\Pelrira.Reports.Design.exe,0", Value(@"Software\Classes\Reports.net.Design\DefaultIcon"));

                    // Removal must delete both the extension keys and the class keys.
                    shown = FormsHelper.RunClosingWindows(() => Click(form, "button2_Click", true, true));
                    Assert.Contains(shown, s => s.Contains("関連付けの解除が完了しました。"));
                    Assert.Null(Registry.LocalMachine.OpenSubKey(@"Software\Classes\.prepd"));
                    Assert.Null(Registry.LocalMachine.OpenSubKey(@"Software\Classes\Reports.net.Preview"));

                    // Removing again: both keys are missing, so each kind reports it and no completion shows.
                    shown = FormsHelper.RunClosingWindows(() => Click(form, "button2_Click", false, true));
                    Assert.Contains(shown, s => s.Contains("アプリケーションとして登録されていません。"));
                    Assert.Contains(shown, s => s.Contains("拡張子(.prepe)が登録されていません。"));
                    // When every selected kind fails, no message containing the completion word
                    // may appear.
                    Assert.DoesNotContain(shown, s => s.Contains("完了"));
                }
            }
            finally
            {
                // Only files this test wrote are removed, so existing program files stay in place.
                for (int i = 0; i < 2; i++) if (made[i]) File.Delete(Path.Combine(dir, exes[i]));
            }
        }

        [Fact]
        public void RegisterWithoutTheProgramsReportsTheMissingDesigner()
        {
            string dir = Path.GetDirectoryName(typeof(WindowsApplication1.Form1).Assembly.Location);
            // The test runs only when no designer program sits beside the assembly; otherwise it
            // returns and passes without checking.
            if (File.Exists(Path.Combine(dir, "Pelrira.Reports.Design.exe"))) return;
            using (var form = new WindowsApplication1.Form1())
            {
                // Only the designer is selected, so the error must name the missing designer
                // program and no completion message may show.
                var shown = FormsHelper.RunClosingWindows(() => Click(form, "button1_Click", true, false));
                Assert.Contains(shown, s => s.Contains("Pelrira.Reports.Design.exe) が"));
                Assert.DoesNotContain(shown, s => s.Contains("完了"));
            }
        }
    }

    public class ConsoleApplication1Tests
    {
        [Fact]
        public void GrantingOnAFolderEndsInItsOwnErrorBoxWithoutWindowsAcls()
        {
            // A new, empty temp folder serves as the target, and it is deleted afterwards even
            // when the run fails.
            string dir = Path.Combine(Path.GetTempPath(), "acl-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                // The entry point of the assembly holding SECURITY_DESCRIPTOR is invoked directly,
                // with the quoted folder path as its only argument.
                MethodInfo main = typeof(ConsoleApplication1.SECURITY_DESCRIPTOR).Assembly.EntryPoint;
                var shown = FormsHelper.RunClosingWindows(() => main.Invoke(null, new object[] { new[] { "\"" + dir + "\"" } }));
                // The program must report the failed change in its own error box, which the window
                // closer records.
                Assert.Contains(shown, s => s.Contains("アクセス権変更エラー: "));
            }
            finally { Directory.Delete(dir); }
        }
    }
}
