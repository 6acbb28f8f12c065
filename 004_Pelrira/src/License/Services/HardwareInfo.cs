using System.Net.NetworkInformation;

namespace Pelrira.License.Services;

/// <summary>
/// Identifies this machine for the licence record (LicenseData.HddInfo).
/// </summary>
public static class HardwareInfo
{
    /// <summary>
    /// The MAC address (12 hex digits) of the first adapter that is up and not a loopback, or ""
    /// when the machine has none.
    /// </summary>
    public static string GetMacAddress()
    {
        foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
        {
            if (nic.OperationalStatus != OperationalStatus.Up
                || nic.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;
            var mac = nic.GetPhysicalAddress().ToString();
            if (mac.Length > 0) return mac;
        }
        return "";
    }
}
