/*
 * Grants the "Everyone" group full control over the folder named by the first command-line
 * argument. It adds an allow rule to the folder's existing access list and writes the list back.
 * Any failure while reading or writing the list is shown in a message box instead of being thrown.
 */
using System;
using System.IO;
using System.Security.AccessControl;

namespace ConsoleApplication1
{
    class Program
    {
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        static extern void SetFileSecurity(string lpFileName, long SecurityInformation, SECURITY_DESCRIPTOR pSecurityDescriptor);

        static void Main(string[] args)
        {
            // With no arguments this throws before the try block, so no message box appears.
            string path = args[0];
            // Strips every double quote, so "C:\data" becomes C:\data.
            path = path.Replace("\"", "");

            // フォルダのパスを指定
            DirectoryInfo di = new System.IO.DirectoryInfo(path);
            try
            {
                // 変更前のフォルダのアクセス権を取得
                System.Security.AccessControl.DirectorySecurity ds = di.GetAccessControl();

                // ContainerInherit with ObjectInherit and no propagation limits makes the rule
                // apply to the folder, its subfolders and its files.
                FileSystemAccessRule rule3 = new System.Security.AccessControl.FileSystemAccessRule(
                    "Everyone",
                    System.Security.AccessControl.FileSystemRights.FullControl,
                    System.Security.AccessControl.InheritanceFlags.ContainerInherit | System.Security.AccessControl.InheritanceFlags.ObjectInherit,
                    System.Security.AccessControl.PropagationFlags.None,
                    System.Security.AccessControl.AccessControlType.Allow);

                // フォルダのアクセス権にrule3を追加する
                ds.AddAccessRule(rule3);
                // The added rule only takes effect once the modified security object is written
                // back here.
                di.SetAccessControl(ds);
            }
            catch (System.Exception e)
            {
                // エラー処理
                System.Windows.Forms.MessageBox.Show("アクセス権変更エラー: " + e.Message);
            }
        }
    }
}
