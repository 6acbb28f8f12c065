/*
 * Holds client-wide settings in static fields: server names and URLs, default login credentials,
 * PDF viewer commands, the log file path, the working date and corporation, and control background
 * colours. Most accessors call _Initialize on first use. It finds LambdaClient.conf, reads it
 * through clsSettingFileHandler and builds the https URLs, or uses built-in defaults when the file
 * is missing. xReload only clears the loaded flag, so the next guarded accessor rereads everything
 * _Initialize sets, while 法人コード and 法人名 survive. The session ID, form count, 決算期 values and
 * colours never trigger the load.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.IO;
using System.Drawing;
using System.Reflection;

namespace Pelrira.Util
{
    class clsClientInfo
    {
        /// <summary>
        /// Set from the IsLocalSystem setting; it is false when no settings file is found.
        /// </summary>
        private static bool myIsLocalSystem=false;

        //すべてのフォームで共有するデータ
        private static bool myIsLoaded_ = false;

        private static string myPdfViewer_ = "";
        private static string myPdfViewPara_ = "";
        private static string myPdfPrintPara_ = "";

        /// <summary>
        /// _Initialize never writes this, so it stays empty until a caller assigns it and is kept
        /// across xReload.
        /// </summary>
        private static string myCurrent法人コード_ = "";    //java:aplComCode
        private static string myCurrent法人名_ = "";
        private static string myCurrentDate_ = "";          //java: process date

        private static string myAppServerName_ = "";        //java:Server
        private static string myAppServerUrl_ = "";         //java:URL

        private static string myBatchServerName_ = ""; 
        private static string myBatchServerUrl_ = ""; 

        private static string myFileServerName_ = "";  
        private static string myFileServerUrl_ = "";

        /// <summary>
        /// Relative default, kept when the setting is absent or empty or when GetFullPath rejects
        /// it.
        /// </summary>
        private static string myTextLogFileName_ = "./log.txt";

        /// <summary>
        /// Names of known colours, turned into Color values by the colour properties below.
        /// </summary>
        private static string myControlErrorBackColor_ = "Pink";
        private static string myControlDefaultBackColor_ = "Window";
        private static string myControlDefaultInputBackColor_ = "Window";
        private static string myControlDefaultReadOnlyBackColor_ = "Info";

        //リモート通信時に必要なデータ
        private static string myLoginUserID_ = "";
        /// <summary>
        /// ログインユーザIDを取得する
        /// </summary>
        internal static string xLoginUserID
        {
            get
            {
                if (myIsLoaded_ == false) { _Initialize(); }
                return myLoginUserID_;
            }
            // The load runs before storing because otherwise the first later getter would trigger
            // _Initialize and overwrite this value with the LoginUserID setting.
            set
            {
                if (myIsLoaded_ == false) { _Initialize(); }
                myLoginUserID_ = value;
            }
        }

        private static string myLoginPassword_ = "";
        /// <summary>
        /// ログインパスワードを取得する
        /// </summary>
        internal static string xLoginPassword
        {
            get 
            {
                if (myIsLoaded_ == false) { _Initialize(); }
                return myLoginPassword_;
            }
            set
            {
                if (myIsLoaded_ == false) { _Initialize(); }
                myLoginPassword_ = value;
            }
        }

        private static string myLoginSessionID_ = "";

        /// <summary>
        /// セッションIDを取得/設定する
        /// </summary>
        internal static string xLoginSessionID
        {
            // Not part of the settings file, so it needs no load and xReload leaves it alone.
            get
            {
                return myLoginSessionID_;
            }
            set
            {
                myLoginSessionID_ = value;
            }
        }

        /// <summary>
        /// Nothing is reloaded here. The next guarded accessor reloads, replacing setter-assigned
        /// values that _Initialize also writes: the user ID, the password and the current date.
        /// </summary>
        internal static void xReload()
        {
            myIsLoaded_ = false;
        }

        internal static bool xIsLocalSystem()
        {
            if (myIsLoaded_ == false) { _Initialize(); }
            return myIsLocalSystem;
        }

        private static clsSettingFileHandler mySettings_ = null;

        /// <summary>
        /// These three return an empty string, false and false while no settings file has been
        /// found, because mySettings_ is then null.
        /// </summary>
        internal static string xGetItem(string Item)
        {
            if (myIsLoaded_ == false) { _Initialize(); }
            return mySettings_ == null ? "" : mySettings_.xGetItem(Item);
        }

        internal static bool xSetItem(string Item, string Value)
        {
            if (myIsLoaded_ == false) { _Initialize(); }
            return mySettings_ == null ? false : mySettings_.xSetItem(Item, Value);
        }

        internal static bool xSave()
        {
            if (myIsLoaded_ == false) { _Initialize(); }
            return mySettings_ == null ? false : mySettings_.xSave();
        }

        /// <summary>
        /// The directory properties only force the load and return the clsSystemInfo values
        /// unchanged.
        /// </summary>
        internal static string xConfDir
        {
            get
            {
                if (myIsLoaded_ == false) { _Initialize(); }
                return clsSystemInfo.xConfDirectory;
            }
        }
        internal static string xTempDir
        {
            get
            {
                if (myIsLoaded_ == false) { _Initialize(); }
                return clsSystemInfo.xTempDirectory;
            }
        }
        internal static string xVUpDir
        {
            get
            {
                if (myIsLoaded_ == false) { _Initialize(); }
                return clsSystemInfo.xVUpDirectory;
            }
        }
        internal static string xProgramDir
        {
            get
            {
                if (myIsLoaded_ == false) { _Initialize(); }
                return clsSystemInfo.xProgramDirectory;
            }
        }

        internal static string xPdfViewer
        {
            get
            {
                if (myIsLoaded_ == false) { _Initialize(); }
                return myPdfViewer_;
            }
        }

        internal static string xPdfViewPara
        {
            get
            {
                if (myIsLoaded_ == false) { _Initialize(); }
                return myPdfViewPara_;
            }
        }
        internal static string xPdfPrintPara
        {
            get
            {
                if (myIsLoaded_ == false) { _Initialize(); }
                return myPdfPrintPara_;
            }
        }


        internal static string xCurrent法人コード
        {
            get 
            {
                if (myIsLoaded_ == false) { _Initialize(); }
                return myCurrent法人コード_; 
            }
            set 
            {
                if (myIsLoaded_ == false) { _Initialize(); }
                myCurrent法人コード_ = value; 
            }
        }

        internal static string xCurrent法人名
        {
            get 
            {
                if (myIsLoaded_ == false) { _Initialize(); }
                return myCurrent法人名_; 
            }
            set
            {
                if (myIsLoaded_ == false) { _Initialize(); }
                myCurrent法人名_ = value; 
            }
          
        }

        internal static string xCurrentDate
        {
            get 
            {
                if (myIsLoaded_ == false) { _Initialize(); }
                return myCurrentDate_; 
            }
            // Same load-before-store order as the other setters, yet a later xReload still resets
            // this date to today.
            set
            {
                if (myIsLoaded_ == false) { _Initialize(); }
                myCurrentDate_ = value;
            }
        }

        internal static string xAppServerName
        {
            get
            {
                if (myIsLoaded_ == false) { _Initialize(); }
                return myAppServerName_;
            }
        }

        internal static string xAppServerUrl
        {
            get
            {
                if (myIsLoaded_ == false) { _Initialize(); }
                return myAppServerUrl_;
            }
        }

        internal static string xBatchServerName
        {
            get
            {
                if (myIsLoaded_ == false) { _Initialize(); }
                return myBatchServerName_;
            }
        }

        internal static string xBatchServerUrl
        {
            get
            {
                if (myIsLoaded_ == false) { _Initialize(); }
                return myBatchServerUrl_;
            }
        }

        internal static string xFileServerName
        {
            get
            {
                if (myIsLoaded_ == false) { _Initialize(); }
                return myFileServerName_;
            }
        }

        internal static string xFileServerUrl
        {
            get
            {
                if (myIsLoaded_ == false) { _Initialize(); }
                return myFileServerUrl_;
            }
        }

        internal static string xTextLogFileName
        {
            get
            {
                if (myIsLoaded_ == false) { _Initialize(); }
                return myTextLogFileName_;
            }
        }

        /// <summary>
        /// Unlike most properties, the colour getters skip the load and resolve the stored name
        /// with Color.FromName, e.g. Pink.
        /// </summary>
        internal static System.Drawing.Color xControlDefaultBackColor
        {
            get
            {
                System.Drawing.Color color;
                color = Color.FromName(myControlDefaultBackColor_);
                return color;
            }
        }

        internal static System.Drawing.Color xControlDefaultInputBackColor
        {
            get
            {
                System.Drawing.Color color;
                color = Color.FromName(myControlDefaultInputBackColor_);
                return color;
            }
        }

        internal static System.Drawing.Color xControlDefaultReadOnlyBackColor
        {
            get
            {
                System.Drawing.Color color;
                color = Color.FromName(myControlDefaultReadOnlyBackColor_);
                return color;
            }
        }

        internal static System.Drawing.Color xControlErrorBackColor
        {
            get
            {
                System.Drawing.Color color;
                color = Color.FromName(myControlErrorBackColor_);
                return color;
            }
        }

        /// <summary>
        /// Counts open forms. xAddForm and xRemoveForm must be called in pairs for the count to
        /// stay accurate, and nothing keeps it from going below zero.
        /// </summary>
        private static int myFormsCount_ = 0;

        internal static void xAddForm()
        {
            myFormsCount_ = myFormsCount_ + 1;
        }

        internal static void xRemoveForm()
        {
            myFormsCount_ = myFormsCount_ - 1;
        }

        internal static int xFormsCount
        {
            get
            {
                return myFormsCount_;
            }
        }

        /// <summary>
        /// Returns the 編集文字列 of the first cached row whose 項目ID matches, using a filter such as
        /// 項目ID='X1'. It returns an empty string when no row matches or the lookup throws.
        /// </summary>
        internal static string xGetEditStrings(string 項目ID)
        {
            string strReturn = "";
            DataRow[] rows = null;

            try
            {
                rows = clsClientCache.xTBL編集文字列.Select("項目ID='" + 項目ID + "'");
                if ((rows.Length > 0))
                {
                    strReturn = rows[0]["編集文字列"].ToString();
                }
            }
            catch
            {
            }
            return strReturn;
        }

        /// <summary>
        /// These three values are plain storage with no lazy load, so xReload does not reset them.
        /// </summary>
        private static string my決算期コード_="";
        internal static string x決算期コード
        {
            get { return my決算期コード_; }
            set { my決算期コード_ = value; }
        }
        private static string my期首年月日_ = "";
        internal static string x期首年月日
        {
            get { return my期首年月日_; }
            set { my期首年月日_ = value; }
        }
        private static string my期末年月日_ = "";
        internal static string x期末年月日
        {
            get { return my期末年月日_; }
            set { my期末年月日_ = value; }
        }

        /// <summary>
        /// Finds the settings directory, stamps today's date, then loads LambdaClient.conf or
        /// applies the defaults; the loaded flag is set on both paths.
        /// </summary>
        private static void _Initialize()
        {
            string normalData = "";
            string actualPath = "";

            if (System.IO.Directory.Exists(clsSystemInfo.xConfDirectory))
            {
                actualPath = clsSystemInfo.xConfDirectory;
            }
            else
            {
                // Falls back to the folder of the running assembly, taken from its CodeBase URI.
                actualPath = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
                // OSVersion.Platform reads e.g. Win32NT on Windows, so the lowercase prefix check
                // picks the Windows branch.
                if (System.Environment.OSVersion.Platform.ToString().ToLower().StartsWith("win"))
                {
                    actualPath = actualPath.Substring(8);
                }
                else
                {
                    actualPath = new Uri(actualPath).LocalPath;
                }

                actualPath = System.IO.Path.GetDirectoryName(actualPath);
            }

            // Every load resets the working date to today in yyyy/MM/dd form.
            myCurrentDate_ = System.DateTime.Now.ToString("yyyy/MM/dd");

            string fname = "";
            
                          
              // GetFullPath normalises the combined path, so a relative directory resolves against
              // the process's current directory.
              fname = System.IO.Path.GetFullPath(

              System.IO.Path.Combine(actualPath, "LambdaClient.conf")

              );
         
            if (System.IO.File.Exists(fname))
            {
                mySettings_ = new clsSettingFileHandler();
                if (mySettings_.xLoad(fname))    //環境設定ファイルをロード
                {
                    myAppServerName_ = mySettings_.xGetItem("AppServerName");    //環境設定ファイルから取得
                    myAppServerUrl_ = mySettings_.xGetItem("AppServerUrl");      //環境設定ファイルから取得
                    myAppServerUrl_ = "https://" + myAppServerName_ + "/" + myAppServerUrl_;

                    myBatchServerName_ = mySettings_.xGetItem("BatchServerName");
                    myBatchServerUrl_ = mySettings_.xGetItem("BatchServerUrl");
                    myBatchServerUrl_ = "https://" + myBatchServerName_ + "/" + myBatchServerUrl_;

                    myFileServerName_ = mySettings_.xGetItem("FileServerName");
                    myFileServerUrl_ = mySettings_.xGetItem("FileServerUrl");
                    myFileServerUrl_ = "https://" + myFileServerName_ + "/" + myFileServerUrl_;

                    normalData = mySettings_.xGetItem("TextLogFileName");        //環境設定ファイルから取得
                    if (normalData.Length > 0)
                    {
                        try
                        {
                            // A relative name resolves against the current directory at load time;
                            // if GetFullPath throws, the previous value is kept, at first
                            // ./log.txt.
                            myTextLogFileName_ = System.IO.Path.GetFullPath(normalData);
                        }
                        catch
                        {
                        }
                    }

                    myLoginUserID_ = mySettings_.xGetItem("LoginUserID");
                    myLoginPassword_ = mySettings_.xGetItem("LoginPassword");

                    myPdfViewer_ = mySettings_.xGetItem("PdfViewer");
                    myPdfViewPara_ = mySettings_.xGetItem("PdfViewPara");
                    myPdfPrintPara_ = mySettings_.xGetItem("PdfPrintPara");

                    normalData = mySettings_.xGetItem("IsLocalSystem");//本番，評価環境を振り分けフラグ
                    // Only values starting with y or Y, such as yes, select the local system;
                    // anything else, including an empty value, means false.
                    if (normalData.ToLower().StartsWith("y"))
                    {
                        myIsLocalSystem = true;
                    }
                    else
                    {
                        myIsLocalSystem = false;

                    }
                }
                // Set even when xLoad fails, so a later accessor does not load again and reset
                // values assigned through the setters, such as the current date.
                myIsLoaded_ = true;
            }
            else
            {
                // Without a settings file, fixed server values and anonymous credentials are used.
                // mySettings_ keeps its earlier value, and the batch and file server values and
                // PDF settings are not touched.
                myAppServerName_ = "appserver.example";
                myAppServerUrl_ = "https://appserver.example/WebService/Trads.LambdaServer.clsAppServer.asmx";
                
                myLoginUserID_ = "anonymous";
                myLoginPassword_ = "anonymous";

                myIsLocalSystem = false;//本番，評価環境を振り分けフラグ

                myIsLoaded_ = true;
            }
          
        }
    }
}
