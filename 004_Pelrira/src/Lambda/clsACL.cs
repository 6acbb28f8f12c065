using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Trads.Lambda
{
    /// <summary>
    /// File access rights: lets every user write the shared log file. Needs Windows ACLs; elsewhere
    /// the call ends in an error result (or an exception the caller catches).
    /// </summary>
    internal class clsACL
    {
        /// <summary>Grants Everyone full control on the file.</summary>
        internal clsRet xChengeFileSecurity(string FileName)
        {
            clsRet Ret = new clsRet();
            try
            {
                FileSecurity fs = File.GetAccessControl(FileName);
                fs.AddAccessRule(new FileSystemAccessRule(
                    new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                    FileSystemRights.FullControl,
                    AccessControlType.Allow));
                File.SetAccessControl(FileName, fs);
            }
            catch (Exception ex)
            {
                Ret.xSetError(ex.Message);
            }
            return Ret;
        }
    }
}
