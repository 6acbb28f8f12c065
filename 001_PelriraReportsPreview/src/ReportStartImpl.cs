using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

[assembly: InternalsVisibleTo("Pelrira.Reports.Preview.Tests")]

namespace Pelrira.Reports.Preview
{
    /// <summary>
    /// The previewer's start: Pelrira.Reports.Preview.exe [FILE.prepe] opens the print file
    /// (args[0], as the .prepe association passes it) in the preview window and runs it.
    /// </summary>
    internal class ReportStartImpl
    {
        internal void Run(string[] args)
        {
            Application.EnableVisualStyles();
            PreviewWindow window = new PreviewWindow();
            if (args != null && args.Length > 0 && args[0] != "")
            {
                try
                {
                    window.Open(args[0]);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, window.Text);
                }
            }
            Application.Run(window);
        }
    }
}
