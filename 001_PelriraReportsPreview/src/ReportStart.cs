/*
 * Entry point that passes the command-line arguments to ReportStartImpl.Run.
 */
using System;

namespace Pelrira.Reports.Preview
{
    public class ReportStart
    {
        /// <summary>
        /// Runs the main thread in a single-threaded COM apartment.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            new ReportStartImpl().Run(args);
        }
    }
}
