using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;

namespace Pelrira.Util
{
    /// <summary>
    /// Machine IDs used when the disk serial cannot be read (virtual machines, no WMI): the network
    /// adapter's MAC address, then the virtual disk's ID.
    /// </summary>
    internal static class License
    {
        /// <summary>
        /// The physical address of the first non-loopback adapter that has one, as hex digits
        /// (e.g. "0A1B2C3D4E5F"); "" when there is none.
        /// </summary>
        internal static string GetMacAddr()
        {
            try
            {
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (nic.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;
                    string mac = nic.GetPhysicalAddress().ToString();
                    if (mac.Trim('0') != "") return mac;
                }
            }
            catch
            {
            }
            return "";
        }

        /// <summary>
        /// The ID of the disk on Linux: the first file system UUID under /dev/disk/by-uuid, else the
        /// machine ID in /etc/machine-id; "" when neither can be read.
        /// </summary>
        internal static string GetVDiskID()
        {
            try
            {
                if (Directory.Exists("/dev/disk/by-uuid"))
                {
                    string id = Directory.GetFileSystemEntries("/dev/disk/by-uuid")
                        .Select(Path.GetFileName).OrderBy(s => s, StringComparer.Ordinal).FirstOrDefault();
                    if (!string.IsNullOrEmpty(id)) return id;
                }
                if (File.Exists("/etc/machine-id"))
                {
                    return File.ReadAllText("/etc/machine-id").Trim();
                }
            }
            catch
            {
            }
            return "";
        }
    }
}
