using System;
using System.Windows.Forms;
using Pelrira.License;
using Pelrira.Util;

namespace LicenseExample
{
    /// <summary>
    /// Example of Pelrira.dll:
    ///   LicenseExample.exe PRODUCTCODE            shows the licence dialog (frmLicense_en) for the product
    ///   LicenseExample.exe PRODUCTCODE offline    shows the offline steps (FormOffline) with this machine's
    ///                                             offline code
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: LicenseExample.exe PRODUCTCODE [offline]");
                return 2;
            }
            Application.EnableVisualStyles();

            if (args.Length > 1 && args[1].Equals("offline", StringComparison.OrdinalIgnoreCase))
            {
                string hdd;
                using (clsHDDInfo info = new clsHDDInfo())
                {
                    hdd = info.xGetHDDSerialNumber();
                }
                Application.Run(new FormOffline(args[0], common.encodeHDD3(DateTime.Now, hdd)));
                return 0;
            }

            using (frmLicense_en form = new frmLicense_en(args[0]))
            {
                form.ShowLicenseDialog();
                Console.WriteLine("licence registered: " + form.HasLicense);
            }
            return 0;
        }
    }
}
