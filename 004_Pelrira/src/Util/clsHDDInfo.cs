/*
 * Identifies the machine's disk through WMI, falling back to the MAC address or a virtual disk ID
 * from License. The constructor fills a list of clsHardDrive entries with model and interface type
 * from Win32_DiskDrive, then pairs Win32_PhysicalMedia serial numbers with them by enumeration
 * position. xGetHDDSerialNumber runs its own queries: it reads a disk index from the operating
 * system's Name and returns that disk's model and serial. WMI failures are caught, so missing data
 * shows up as empty strings.
 */
using System;
using System.Management;
using System.Collections;

namespace Pelrira.Util
{
    class clsHDDInfo : IDisposable
    {
        private ArrayList myHDDCollection_ = null;

        public clsHDDInfo()
        {
            _Initialize();
        }

        /// <summary>
        /// Clears the drive list and sets it to null.
        /// </summary>
        public void Dispose()
        {
            myHDDCollection_.Clear();
            myHDDCollection_ = null;
        }

        internal string xGetHDDSerialNumber()
        {
            string myReturnValue = "";
            // ProductName Like "Harddisk0" の場合 Harddisk0 よりシリアルナンバー取得
            string ProductName = "";
            string HDDModel = "";
            string HDDSerialNo = "";

            // Without WMI (e.g. under Mono) the query throws; model and serial stay empty and the
            // fallback below runs.
            try
            {
            //Collection Class
            ManagementObjectSearcher os_searcher = new ManagementObjectSearcher("Select * from Win32_OperatingSystem");

            foreach (ManagementObject mo in os_searcher.Get())
                ProductName = mo["Name"].ToString();

            int iHDDPosition = 0;
            try
            {
                // IndexOf plus 8 points just past Harddisk, and only one character is read, so
                // Harddisk1 gives 1 and a two-digit index gives its first digit; if parsing fails,
                // disk 0 is used.
                int iHDDStart = ProductName.IndexOf("Harddisk") + 8;
                iHDDPosition = Convert.ToInt16(ProductName.Substring(iHDDStart, 1));
            }
            catch
            {
            }

            ManagementObjectSearcher harddrive_searcher = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive WHERE Index=" + iHDDPosition.ToString());
            foreach (ManagementObject mo in harddrive_searcher.Get())
            {
                // When several physical media relate to the drive, the last one's serial wins;
                // both values are trimmed.
                foreach (ManagementObject pm in mo.GetRelated("Win32_PhysicalMedia"))
                {
                    HDDModel = mo["Model"].ToString().Trim();
                    HDDSerialNo = pm["SerialNumber"].ToString().Trim();
                }
            }
            }
            catch
            {
                HDDModel = "";
                HDDSerialNo = "";
            }

            // The result is the model, a hyphen, then the serial, e.g. ABC and 123 give ABC-123;
            // with no model the hyphen is left out.
            myReturnValue = HDDModel;
            if (myReturnValue.Length > 0) myReturnValue += "-";

            // An empty serial falls back to the MAC address, then to the virtual disk ID, with a
            // message box each time a source comes back empty.
            if (HDDSerialNo == "")
            {
				// Virtual OS for Windows without any network connection.
				HDDSerialNo = License.GetMacAddr();
				if (HDDSerialNo == "")
				{
					System.Windows.Forms.MessageBox.Show("Can not get Serial Number - 1 !?");

					// Virtual OS for linux without any network connection.
					HDDSerialNo = License.GetVDiskID();
					if (HDDSerialNo == "")
					{
						System.Windows.Forms.MessageBox.Show("Can not get Serial Number -2 !?");
					}
				}
            }
			
            myReturnValue += HDDSerialNo;
            return myReturnValue;
        }

        private void _Initialize()
        {
            myHDDCollection_ = new ArrayList();
            // Without WMI (e.g. under Mono) the queries throw and the list stays empty.
            try
            {
            //Start the Finding process, find the HDD model name and host bus type
            ManagementObjectSearcher searcher =
                new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive");

            foreach (ManagementObject queryObj in searcher.Get())
            {
                try
                {
                    clsHardDrive objHard = new clsHardDrive();
                    objHard.xHDDModel = queryObj["Model"].ToString();
                    objHard.xHDDType = queryObj["InterfaceType"].ToString();
                    myHDDCollection_.Add(objHard);
                }
                catch
                { }
            }
            //Now find the HDD serial no
            searcher =
    new ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMedia");

            // iCount advances only after a successful pairing, so the nth physical media entry
            // goes to the nth drive; media entries beyond the drive list throw and the inner catch
            // skips them.
            int iCount = 0;
            bool brHDFound = false;
            foreach (ManagementObject queryObj in searcher.Get())
            {
                try
                {
                    clsHardDrive objHard = (clsHardDrive)myHDDCollection_[iCount];
                    // Serials that are null or shorter than 3 characters are stored as empty and
                    // do not count as found.
                    if (queryObj["SerialNumber"] == null || Convert.ToString(queryObj["SerialNumber"]).Length < 3)
                        objHard.xHDDSerialNo = "";
                    else
                    {
                        objHard.xHDDSerialNo = Convert.ToString(queryObj["SerialNumber"]);

                        if (objHard.xHDDSerialNo != "")
                        {
                            brHDFound = true;
                        }
                    }
                    iCount = iCount + 1;
                }
                catch
                { }
            }

            // If no usable serial was found, the first drive gets the MAC address, or the virtual
            // disk ID when that is empty.
            if (!brHDFound && myHDDCollection_.Count > 0)
            {

                clsHardDrive objHard = (clsHardDrive)myHDDCollection_[0];

                objHard.xHDDSerialNo = License.GetMacAddr();

                if (objHard.xHDDSerialNo == "")
                {
                    objHard.xHDDSerialNo = License.GetVDiskID();
                }
            }
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Plain holder for one drive's model, interface type and serial, filled by clsHDDInfo.
    /// </summary>
    class clsHardDrive
    {
        private string myHDDModel_ = "";
        private string myHDDType_ = "";
        private string myHDDSerialNo_ = "";

        internal string xHDDModel
        {
            get { return myHDDModel_; }
            set { myHDDModel_ = value; }
        }

        internal string xHDDType
        {
            get { return myHDDType_; }
            set { myHDDType_ = value; }
        }

        internal string xHDDSerialNo
        {
            get { return myHDDSerialNo_; }
            set { myHDDSerialNo_ = value; }
        }
    }
}
