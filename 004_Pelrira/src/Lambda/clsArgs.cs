using System;
using System.Collections.Generic;
using System.Data;

namespace Trads.Lambda
{
    /// <summary>
    /// Request packet sent to the application server: who calls (job, user, session), what to run
    /// (function, SQL and its database, named arguments, DataTables, an uploaded file) and the date.
    /// </summary>
    [Serializable]
    internal class clsArgs
    {
        private Dictionary<string, string> myArgs_ = new Dictionary<string, string>();
        private List<DataTable> myDataTables_ = new List<DataTable>();

        internal string xJobID { get; set; } = "";
        internal string xLoginUserID { get; set; } = "";
        internal string xLoginPassword { get; set; } = "";
        internal string xSessionID { get; set; } = "";
        internal string xFunctionID { get; set; } = "";
        internal string xSystemID { get; set; } = "";
        internal string xCurrentDate { get; set; } = "";
        internal string xDBType { get; set; } = "";
        internal string xSQL { get; set; } = "";
        internal string xUploadFileName { get; set; } = "";
        internal byte[] xUploadFile { get; set; } = null;

        /// <summary>Sets a named argument; a second call with the same name replaces the value.</summary>
        internal void xSetArgs(string Name, string Value)
        {
            myArgs_[Name] = Value;
        }

        internal void xAddDataTable(DataTable Table)
        {
            myDataTables_.Add(Table);
        }
    }
}
