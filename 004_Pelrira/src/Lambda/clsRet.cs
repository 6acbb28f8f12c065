using System;
using System.Collections.Generic;
using System.Data;

namespace Trads.Lambda
{
    /// <summary>
    /// Result of a call, returned by the application server and by local operations alike: an error
    /// flag with its message, named return values, DataTables and the name of a downloaded file.
    /// </summary>
    [Serializable]
    public class clsRet
    {
        private bool myIsError_ = false;
        private string myMessage_ = "";
        private Dictionary<string, string> myReturns_ = new Dictionary<string, string>();
        private List<DataTable> myDataTables_ = new List<DataTable>();
        private string myDownloadFileName_ = "";

        /// <summary>True once xSetError has been called.</summary>
        public bool xIsError
        {
            get { return myIsError_; }
        }

        /// <summary>Marks the result as failed with the given message.</summary>
        public void xSetError(string Message)
        {
            myIsError_ = true;
            myMessage_ = Message;
        }

        public string xGetMessage()
        {
            return myMessage_;
        }

        /// <summary>Replaces the message; the error flag stays as it is.</summary>
        public void xSetMessage(string Message)
        {
            myMessage_ = Message;
        }

        /// <summary>A named return value, or "" when the result holds none of that name.</summary>
        public string xGetReturn(string Name)
        {
            string value;
            return myReturns_.TryGetValue(Name, out value) && value != null ? value : "";
        }

        /// <summary>The Index-th DataTable of the result.</summary>
        public DataTable xGetDataTable(int Index)
        {
            return myDataTables_[Index];
        }

        public string xDownloadFileName
        {
            get { return myDownloadFileName_; }
            set { myDownloadFileName_ = value; }
        }
    }
}
