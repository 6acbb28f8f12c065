/*
 * Holds process-wide static settings: a corporate ID, a system ID, product info, and the folders
 * used for configuration, logs, temporary files, version updates, the program and application
 * data. xCreate sets the IDs from a product info object and then resolves the folders. Until then
 * every path is "./" and both IDs are "nothing". The folders are resolved relative to the folder
 * above the directory holding the assembly of clsTextLogger. Because the application-data path is
 * built from the two IDs, they must be set before the folders are resolved.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Management;

namespace Pelrira.Util
{
    /// <summary>
    /// 共有クラス
    /// </summary>
    internal class clsSystemInfo
    {
        #region 共通の変数
        /// <summary>法人ID</summary>
        static private string my法人ID_ = "nothing";
        /// <summary>システムID</summary>
        static private string mySystemID_ = "nothing";
        /// <summary>ApplicationDataパス</summary>
        static private string myAppDataDir_ = @"./";
        /// <summary>Confパス</summary>
        static private string myConfDir_ = @"./";
        /// <summary>Logパス</summary>
        static private string myLogDir_ = @"./";
        /// <summary>Tempパス</summary>
        static private string myTempDir_ = @"./";
        /// <summary>VersionUpdateパス</summary>
        static private string myVUpDir_ = @"./";
        /// <summary>Programパス</summary>
        static private string myProgramDir_ = @"./";
        /// <summary>プロダクト情報</summary>
        static private clsProductInfoBase myProductInfo_ = null;
        #endregion

        /// <summary>
        /// 各システムのシステムクラスの作成
        /// </summary>
        /// <param name="法人ID">法人ID</param>
        /// <param name="ProductInfo">プロダクト情報</param>
        /// <returns></returns>
        static internal void xCreate(string 法人ID, clsProductInfoBase ProductInfo)
        {
            // ProductInfo must not be null, because _Create reads its xSystemID.
            _Create(法人ID, ProductInfo);
        }


        #region プロパティ
        /// <summary>
        /// <para>法人ID取得</para>
        /// </summary>
        static internal string x法人ID
        {
            // The setters change only the stored value. Folders derived from it are not recomputed
            // until xSetAppDataDir is called.
            get { return my法人ID_; }
            set { my法人ID_ = value; }
        }

        /// <summary>
        /// <para>システムID取得</para>
        /// </summary>
        static internal string xSystemID
        {
            get { return mySystemID_; }
            set { mySystemID_ = value; }
        }

        /// <summary>
        /// プロダクト情報クラスインスタンスの参照
        /// </summary>
        static internal clsProductInfoBase xProductInfo
        {
            get { return myProductInfo_; }
            set { myProductInfo_ = value; }
        }

        /// <summary>
        ///  <para>ApplicationDataのフルパスを取得</para>
        /// </summary>
        static internal string xAppDataDirectory
        {
            get { return myAppDataDir_; }
            set { myAppDataDir_ = value; }
        }

        /// <summary>
        /// <para>Confのフルパスを取得</para>
        /// </summary>
        static internal string xConfDirectory
        {
            get { return myConfDir_; }
            set { myConfDir_ = value; }
        }
        /// <summary>
        /// <para>Logのフルパスを取得</para>
        /// </summary>
        static internal string xLogDirectory
        {
            get { return myLogDir_; }
            set { myLogDir_ = value; }
        }
        /// <summary>
        /// <para>Tempのフルパスを取得</para>
        /// </summary>
        static internal string xTempDirectory
        {
            get { return myTempDir_; }
            set { myTempDir_ = value; }
        }
        /// <summary>
        /// <para>VersionUpdateのフルパスを取得</para>
        /// </summary>
        static internal string xVUpDirectory
        {
            get { return myVUpDir_; }
            set { myVUpDir_ = value; }
        }
        /// <summary>
        /// <para>Programのフルパスを取得</para>
        /// </summary>
        static internal string xProgramDirectory
        {
            get { return myProgramDir_; }
            set { myProgramDir_ = value; }
        }
        #endregion


        /// <summary>
        /// システム用フォルダの再設定
        /// </summary>
        /// <returns></returns>
        static internal bool xSetAppDataDir()
        {
            // Recomputes every folder from the current IDs. Call it after changing x法人ID or
            // xSystemID so the application-data path follows.
            return _SetSystemUseDirectory();
        }

        /// <summary>
        /// システムクラスの作成
        /// </summary>
        /// <param name="法人ID">法人ID</param>
        /// <param name="ProductInfo">プロダクト情報</param>
        static private void _Create(string 法人ID, clsProductInfoBase ProductInfo)
        {
            my法人ID_ = 法人ID;
            myProductInfo_ = ProductInfo;
            // The system ID always comes from the product info here, overwriting any value set
            // earlier through xSystemID.
            mySystemID_ = myProductInfo_.xSystemID;

            // Its false result is dropped, so xCreate cannot report a folder failure.
            _SetSystemUseDirectory();
        }

        /// <summary>
        /// システムで使う各フォルダの設定
        /// </summary>
        /// <returns></returns>
        static private bool _SetSystemUseDirectory()
        {
            bool bReturn = true;
            string TempPath = "";
            string Path = "";

            try
            {
                // システムプログラムファイルのディレクトリパスは、このライブラリの参照渡し元添づけとなる
                Path = System.Reflection.Assembly.GetAssembly(typeof(clsTextLogger)).CodeBase;
                if (Environment.OSVersion.Platform.ToString().ToLower().StartsWith("win"))
                {
                    // For a library in C:\App\Bin the program folder becomes C:\App\Bin.
                    myProgramDir_ = System.IO.Path.GetDirectoryName(Path.Substring(8));
                }
                else
                {
                    myProgramDir_ = System.IO.Path.GetDirectoryName(new Uri(Path).LocalPath);
                }

                // Path becomes the parent of the program folder, for example C:\App\. Conf, Log,
                // Temp and VUp are looked up there first.
                Path = System.IO.Path.Combine(myProgramDir_, @"../");
                Path = System.IO.Path.GetFullPath(Path);

                // システム設定フォルダ
                TempPath = System.IO.Path.Combine(Path, @"Conf");
                // Search order: the parent folder's Conf, then Conf one level higher, for example
                // C:\App\Conf and then C:\Conf.
                if (System.IO.Directory.Exists(TempPath))
                {
                    myConfDir_ = TempPath;
                }
                else
                {
                    // ConfフォルダがBinフォルダと同階層にある場合を念の為にマイグレーション考慮
                    TempPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(Path, "../" + @"Conf"));
                    if (System.IO.Directory.Exists(TempPath))
                    {
                        myConfDir_ = TempPath;
                    }
                    else
                    {
                        // With neither folder present, configuration is read from the program
                        // folder itself. Log uses the same fallback.
                        myConfDir_ = myProgramDir_;
                    }
                }

                // システムログフォルダ
                TempPath = System.IO.Path.Combine(Path, @"Log");
                if (System.IO.Directory.Exists(TempPath))
                {
                    myLogDir_ = TempPath;
                }
                else
                {
                    // LogフォルダがBinフォルダと同階層にある場合を念の為にマイグレーション考慮
                    TempPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(Path, "../" + @"Log"));
                    if (System.IO.Directory.Exists(TempPath))
                    {
                        myLogDir_ = TempPath;
                    }
                    else
                    {
                        myLogDir_ = myProgramDir_;
                    }
                }

                // システム一時フォルダ
                TempPath = System.IO.Path.Combine(Path, @"Temp");
                if (System.IO.Directory.Exists(TempPath))
                {
                    myTempDir_ = TempPath;
                }
                else
                {
                    // TempフォルダがBinフォルダと同階層にある場合を念の為にマイグレーション考慮
                    TempPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(Path, "../" + @"Temp"));
                    if (System.IO.Directory.Exists(TempPath))
                    {
                        myTempDir_ = TempPath;
                    }
                    else
                    {
                        // Tempフォルダが無い場合は作成
                        TempPath = System.IO.Path.Combine(Path, @"Temp");
                        // Temp is the only folder this method creates, under the parent folder. A
                        // creation failure jumps to the catch and returns false.
                        System.IO.Directory.CreateDirectory(TempPath);
                        myTempDir_ = TempPath;
                    }
                }

                // システムVUPフォルダ
                TempPath = System.IO.Path.Combine(Path, @"VUp");
                // VUp is assigned without checking whether it exists and without creating it.
                myVUpDir_ = TempPath;


                // アプリケーションデータフォルダ
                TempPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                // Combines the user's roaming application-data folder with the corporate ID and
                // system ID. With unset IDs this gives ...\nothing\nothing.
                TempPath = System.IO.Path.Combine(TempPath, my法人ID_);
                TempPath = System.IO.Path.Combine(TempPath, mySystemID_);
                myAppDataDir_ = TempPath;

            }
            catch
            {
                // Fields assigned before the exception keep their new values. The rest keep their
                // earlier values.
                bReturn = false;
            }
            return bReturn;
        }
    }
}
