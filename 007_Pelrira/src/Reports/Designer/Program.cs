using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

[assembly: InternalsVisibleTo("Pelrira.Reports.Design.Tests")]

namespace Pelrira.Reports.Designer
{
    static class Program
    {
        /// <summary>
        /// Pelrira.Reports.Design.exe [FILE.prepd]: the designer, opening the layout given (the file
        /// association passes it as %1).
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new DesignForm(args));
        }
    }
}
