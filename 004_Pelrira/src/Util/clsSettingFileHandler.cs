using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Pelrira.Util
{
    /// <summary>
    /// Key/value settings file, one "item=value" line per item in UTF-8 (lines without "=" and lines
    /// starting with "#" are skipped). Used for the licence file and for LambdaClient.conf.
    /// </summary>
    class clsSettingFileHandler
    {
        private string myFileName_ = "";
        private List<string> myItemNames_ = new List<string>();
        private Dictionary<string, string> myItems_ = new Dictionary<string, string>();

        internal string xFileName
        {
            get { return myFileName_; }
            set { myFileName_ = value; }
        }

        /// <summary>Starts an empty set of items in memory; nothing is written until xSave.</summary>
        internal void xCreate()
        {
            myItemNames_.Clear();
            myItems_.Clear();
        }

        internal bool xLoad()
        {
            return xLoad(myFileName_);
        }

        /// <summary>
        /// Reads the file. A missing file (or no name) returns false and creates nothing.
        /// </summary>
        internal bool xLoad(string FileName)
        {
            myFileName_ = FileName;
            xCreate();
            if (string.IsNullOrEmpty(FileName) || !File.Exists(FileName)) return false;

            foreach (string line in File.ReadAllLines(FileName, Encoding.UTF8))
            {
                int pos = line.IndexOf('=');
                if (pos <= 0 || line.StartsWith("#")) continue;
                xSetItem(line.Substring(0, pos).Trim(), line.Substring(pos + 1));
            }
            return true;
        }

        /// <summary>The item's value, or "" when the file holds no such item.</summary>
        internal string xGetItem(string Item)
        {
            string value;
            return myItems_.TryGetValue(Item, out value) ? value : "";
        }

        /// <summary>Sets an item in memory, adding it at the end when it is new.</summary>
        internal bool xSetItem(string Item, string Value)
        {
            if (!myItems_.ContainsKey(Item)) myItemNames_.Add(Item);
            myItems_[Item] = (Value ?? "").Replace("\r", "").Replace("\n", "");
            return true;
        }

        internal bool xSave()
        {
            return xSave(myFileName_);
        }

        /// <summary>Writes all items in their order. Without a file name nothing is written.</summary>
        internal bool xSave(string FileName)
        {
            if (string.IsNullOrEmpty(FileName)) return false;

            StringBuilder sb = new StringBuilder();
            foreach (string name in myItemNames_)
            {
                sb.Append(name).Append('=').Append(myItems_[name]).Append("\r\n");
            }
            File.WriteAllText(FileName, sb.ToString(), new UTF8Encoding(false));
            return true;
        }
    }
}
