using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace Pelrira.Tests.Shared
{
    /// <summary>
    /// Runs code that opens modal windows (message boxes, dialogs) and closes each one as soon as it shows,
    /// recording its text, so that a test never blocks on a window.
    /// </summary>
    public static class FormsHelper
    {
        public static List<string> RunClosingWindows(Action action)
        {
            var seen = new List<string>();
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in new List<Form>(EnumerateForms()))
                {
                    if (!f.Modal) continue;
                    seen.Add(TextOf(f));
                    f.DialogResult = DialogResult.Cancel;
                    f.Close();
                }
            };
            timer.Start();
            try { action(); }
            finally { timer.Stop(); timer.Dispose(); }
            return seen;
        }

        static IEnumerable<Form> EnumerateForms()
        {
            foreach (Form f in Application.OpenForms) yield return f;
        }

        /// <summary>The caption and, for Mono's message box, its message.</summary>
        public static string TextOf(Form f)
        {
            string text = f.Text;
            foreach (FieldInfo fi in f.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                if (fi.FieldType == typeof(string) && fi.GetValue(f) is string s)
                    text += "\n" + s;
            return text;
        }
    }
}
