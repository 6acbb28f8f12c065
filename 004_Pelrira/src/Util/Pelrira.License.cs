/*
 * Locates and manages a per-licence settings file and answers licence questions from it: whether
 * the file loads, whether this machine matches, what the registration state is, and whether today
 * lies in the lease period. The one-argument constructor runs _Initialize, which resolves the file
 * path from the assembly folder or the registry and then calls _Load. _Load rebuilds mySettings_
 * from disk and fills trial defaults when no registration state is stored. Every check and
 * property reads that shared mySettings_ object, and _Regist and _Save write it back. The static
 * StringReplace overloads replace at most a given number of matches.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Management;
using System.Security.Cryptography;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Text;
using System.Xml.XPath;
using System.Diagnostics;
using System.Web.Services;
using Trads.Lambda;



namespace Pelrira.Util
{
    /// <summary>
    /// Pelrira@Office ライセンスハンドラークラス
    /// </summary>
    public class clsLicenseHandler : IDisposable
    {
        /// <summary>
        /// Null until _Load or xCreate runs. Every settings-backed property, xGetItem, xSetItem,
        /// xSave and the terminal and lease checks dereference it, so they throw
        /// NullReferenceException on an instance built with the two-argument constructor until
        /// xCreate is called.
        /// </summary>
        private clsSettingFileHandler mySettings_ = null;
        /// <summary>
        /// Created only in _Initialize. The terminal check and the trial defaults in _Load read the
        /// disk serial through it, so both need the one-argument constructor.
        /// </summary>
        private clsHDDInfo myHDDInfo_ = null;
        /// <summary>
        /// Number of months added to today for the lease end that _Load writes when the file has no
        /// registration state yet.
        /// </summary>
        private int myお試しリース月数_ = 6;
        private string myLicenseID_ = "";
        /// <summary>
        /// Template name. _Initialize replaces the ten-character placeholder with the licence ID
        /// and then overwrites this field with the full path, so an ID of "ABC" gives
        /// "Pelrira.ABC.dll" in the chosen folder.
        /// </summary>
        private string myFileName_ = "Pelrira.%%%%%%%%%%.dll";

        /// <summary>
        /// コンストラクタ（早期バインド用）
        /// </summary>
        /// <param name="LicenseID">Pelrira.OfficeのライセンスID</param>
        /// <param name="flg">適当</param>
        public clsLicenseHandler(string LicenseID, bool flg)
        {
            // Only records the ID. No path is resolved and no file is loaded, so myFileName_ keeps
            // its placeholder template and myHDDInfo_ stays null.
            myLicenseID_ = LicenseID;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="LicenseID">Pelrira.OfficeのライセンスID</param>
        public clsLicenseHandler(string LicenseID)
        {
            myLicenseID_ = LicenseID;
            // Runs after the ID is stored because _Initialize builds the file name from
            // myLicenseID_, not from the parameter. The registry lookup uses the parameter.
            _Initialize(LicenseID);
        }

        /// <summary>
        /// 破棄
        /// </summary>
        public void Dispose() {
            // Only drops the references. Calling members that use these fields afterwards throws
            // NullReferenceException.
            mySettings_ = null;
            myHDDInfo_ = null;
        }


        /// <summary>
        /// ライセンス判定（ライセンスファイル有無）
        /// </summary>
        /// <returns>True:ファイル有 False:ファイル無</returns>
        public bool xライセンス判定_ライセンスファイル有無()
        {
            return _ライセンス判定_ライセンスファイル有無();
        }

        /// <summary>
        /// ライセンス判定（使用端末判定）
        /// </summary>
        /// <returns>True:使用端末である False:この端末で使用できません</returns>
        public bool xライセンス判定_使用端末判定()
        {
            return _ライセンス判定_使用端末判定();
        }

        /// <summary>
        /// ライセンス判定（登録状態）
        /// </summary>
        /// <returns>登録されていない場合、"未登録"を返す</returns>
        public string xライセンス判定_登録状態()
        {
            return _ライセンス判定_登録状態();
        }

        /// <summary>
        /// ライセンス判定（リース期間判定）
        /// </summary>
        /// <returns>True:常態 False:リース期間切れ</returns>
        public bool xライセンス判定_リース期間判定()
        {
            return _ライセンス判定_リース期間判定();
        }

        /// <summary>
        /// ライセンス登録状態の取得（登録状態）
        /// </summary>
        /// <returns>登録状態</returns>
        public string xライセンス登録状態
        {
            get
            {
                return mySettings_.xGetItem("ライセンス登録状態");
            }
            set
            {
                mySettings_.xSetItem("ライセンス登録状態", value);
            }
        }

        /// <summary>
        /// ライセンス判定（ライセンスID）
        /// </summary>
        /// <returns>ライセンスID</returns>
        public string xライセンスID {
            get {
                return myLicenseID_;
            }
            set {
                myLicenseID_ = value;
            }
        }

        /// <summary>
        /// ライセンス番号の取得（ライセンス番号）
        /// </summary>
        /// <returns>ライセンス番号</returns>
        public string xライセンス番号
        {
            get
            {
                return mySettings_.xGetItem("ライセンス番号");
            }
            set
            {
                mySettings_.xSetItem("ライセンス番号", value);
            }
        }

        /// <summary>
        /// リース期間開始年月日の取得（リース開始年月日）
        /// </summary>
        /// <returns>リース期間開始年月日</returns>
        public string xリース開始年月日
        {
            get
            {
                return mySettings_.xGetItem("リース開始年月日");
            }
            set
            {
                mySettings_.xSetItem("リース開始年月日", value);

            }
        }

        /// <summary>
        /// リース期間終了年月日の取得（リース終了年月日）
        /// </summary>
        /// <returns>リース期間終了年月日</returns>
        public string xリース終了年月日
        {
            get
            {
                return mySettings_.xGetItem("リース終了年月日");
            }
            set
            {
                mySettings_.xSetItem("リース終了年月日", value);
            }
        }

        /// <summary>
        /// ライセンスファイルVersionの取得（バージョン）
        /// </summary>
        /// <returns>ライセンスファイルVersion</returns>
        public string xバージョン
        {
            get
            {
                return mySettings_.xGetItem("ver");
            }
        }

        /// <summary>
        /// ライセンスファイルへ製品シリアル登録
        /// </summary>
        /// <param name="ライセンス番号"></param>
        /// <returns></returns>
        public bool xRegist(string ライセンス番号)
        {
            // A month count of 0 makes _Regist store an open-ended lease end.
            return _Regist(ライセンス番号, 0);
        }

        /// <summary>
        /// ライセンスファイルへ製品シリアル登録
        /// </summary>
        /// <param name="ライセンス番号">登録する製品シリアル</param>
        /// <param name="有効月数">有効年月数（0:無期限）</param>
        /// <returns></returns>
        public bool xRegist(string ライセンス番号, int 有効月数)
        {
            return _Regist(ライセンス番号, 有効月数);
        }

        /// <summary>
        /// ライセンスファイルの項目の取得
        /// </summary>
        /// <param name="Item">項目名</param>
        /// <returns>値</returns>
        public string xGetItem(string Item)
        {
            return mySettings_.xGetItem(Item);
        }

        /// <summary>
        /// ライセンスファイルの項目値の更新
        /// </summary>
        /// <param name="Item">項目名</param>
        /// <param name="Value">値</param>
        public void xSetItem(string Item, string Value)
        {
            mySettings_.xSetItem(Item, Value);
        }

        /// <summary>
        /// ライセンスファイルの保存
        /// </summary>
        /// <returns>clsRet</returns>
        public clsRet xSave()
        {
            // An empty name makes _Save use the file name already held by the settings handler.
            return _Save("");
        }

        /// <summary>
        /// ライセンスファイルの保存
        /// </summary>
        /// <param name="SaveFileName"></param>
        /// <returns></returns>
        public clsRet xSave(string SaveFileName)
        {
            return _Save(SaveFileName);
        }

        /// <summary>
        /// ライセンスファイルの作成
        /// </summary>
        /// <returns></returns>
        public void xCreate()
        {
            // Replaces any loaded settings with a fresh handler. myFileName_ is left unchanged.
            mySettings_ = new clsSettingFileHandler();
            mySettings_.xCreate();
        }

        #region プライベートメソッド
        /// <summary>
        /// ライセンスファイルの取得
        /// </summary>
        /// <param name="LicenseID">ライセンスID</param>
        /// <returns></returns>
        private void _Initialize(string LicenseID)
        {
            // Errors are only logged and recorded in this local object, which the method discards.
            // The constructor never throws, so callers learn about failure from later checks.
            clsRet RetInfo = new clsRet();
            string ErrorMessage = "";
            string Path = "";
            string FileFormat = myFileName_;
            try
            {
                // Set to true as soon as an existing file is found. Later search steps then run
                // only while it is still false.
                bool flg = false;
                //アプリケーションパスの取得
                if (!flg)
                {
                    myHDDInfo_ = new clsHDDInfo();
                    Path = System.Reflection.Assembly.GetAssembly(typeof(clsLicenseHandler)).CodeBase;
                    if (Environment.OSVersion.Platform.ToString().ToLower().StartsWith("win"))
                    {
                        Path = Path.Substring(8);
                    }
                    else
                    {
                        // On other platforms the URI is converted to a local path instead of
                        // cutting characters.
                        Path = new Uri(Path).LocalPath;
                    }
                    Path = System.IO.Path.GetDirectoryName(Path);

                    // Replacing the placeholder in the saved template rather than in the field
                    // keeps the registry step able to rebuild the name from scratch.
                    myFileName_ = FileFormat.Replace("%%%%%%%%%%", myLicenseID_);
                    myFileName_ = System.IO.Path.Combine(Path, myFileName_);
                    if (System.IO.File.Exists(myFileName_))
                    {
                        flg = true;
                    }
                }
                //レジストリ情報の取得
                if (!flg)
                {
                    //どのレジストリを探したらいいのか調べる
                    RegistryKey[] skey = new RegistryKey[3] {
                        Registry.ClassesRoot.OpenSubKey("Software\\Pelrira@Office\\" + LicenseID,false),
                        Registry.LocalMachine.OpenSubKey("Software\\Pelrira@Office\\" + LicenseID,false),
                        Registry.CurrentUser.OpenSubKey("Software\\Pelrira@Office\\" + LicenseID,false),
                    };
                    // Keys are tried in the order ClassesRoot, LocalMachine, CurrentUser. The
                    // first key whose Path folder holds the file wins, and missing keys are
                    // skipped.
                    for (int i = 0; i < skey.Length; i++)
                    {
                        RegistryKey rkey = skey[i];
                        if (rkey != null)
                        {
                            // Each key's Path value replaces the folder. If nothing matches,
                            // myFileName_ keeps the last path tried, which the error message then
                            // reports.
                            Path = (string)rkey.GetValue("Path");
                            rkey.Close();

                            myFileName_ = FileFormat.Replace("%%%%%%%%%%", myLicenseID_);
                            myFileName_ = System.IO.Path.Combine(Path, myFileName_);
                            if (System.IO.File.Exists(myFileName_))
                            {
                                flg = true;
                                break;
                            }
                        }
                    }
                }

                //以上状態悪し
                if (!flg)
                {
                    //ライセンスファイルなし
                    ErrorMessage = "ライセンスファイルが存在しません！(" + myFileName_ + ")";
                    clsTextLogger.xWriteTextLog(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ErrorMessage);
                    RetInfo.xSetError(ErrorMessage);
                }
                // Runs even when no file was found. Its result overwrites the "file missing" error
                // recorded above.
                RetInfo = _Load();

                if (RetInfo.xIsError)
                {
                    return;
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = "予期せぬエラーが発生しました！";
                ErrorMessage += System.Environment.NewLine + ex.Message;
                ErrorMessage += System.Environment.NewLine + ex.StackTrace;
                clsTextLogger.xWriteTextLog(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ErrorMessage);
                RetInfo.xSetError(ErrorMessage);
                return;
            }
        }


        /// <summary>
        /// ライセンスファイルの読込
        /// </summary>
        /// <returns></returns>
        private clsRet _Load()
        {
            clsRet RetInfo = new clsRet();
            string ErrorMessage = "";
            // Taken once so the start and end dates written below come from the same moment.
            DateTime dt = System.DateTime.Now;

            try
            {
                // A new handler on every call, so values set through xSetItem but not yet saved
                // are lost whenever this method runs again, including from the file check and
                // _Regist.
                mySettings_ = new clsSettingFileHandler();
                mySettings_.xFileName = myFileName_;
                if (!mySettings_.xLoad())
                {
                    ErrorMessage = "ライセンスファイル読込中に予期せぬエラーが発生しました！(" + myFileName_ + ")";
                    clsTextLogger.xWriteTextLog(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ErrorMessage);
                    RetInfo.xSetError(ErrorMessage);
                    return RetInfo;
                }

                // An empty registration state is treated as a first run. A trial lease from today
                // to today plus myお試しリース月数_ months is written, in the yyyy/MM/dd format that the
                // lease check compares as text.
                if (mySettings_.xGetItem("ライセンス登録状態") == "")
                {
                    mySettings_.xSetItem("ライセンス登録状態", "未登録");
                    mySettings_.xSetItem("ライセンス番号", "");
                    mySettings_.xSetItem("リース開始年月日", dt.ToString("yyyy/MM/dd"));
                    mySettings_.xSetItem("リース終了年月日", dt.AddMonths(myお試しリース月数_).ToString("yyyy/MM/dd"));
                    // Stores this machine's disk serial in encrypted form. _ライセンス判定_使用端末判定 later
                    // decrypts it and compares it with the live serial.
                    mySettings_.xSetItem("LambdaKey", clsCrypt.xEncrypt(myHDDInfo_.xGetHDDSerialNumber(), clsCrypt.xGetPublicKey()));
                    // The defaults are written straight back to the file, so the trial start is
                    // fixed at the first load. Its return value is not checked.
                    mySettings_.xSave();
                }
                return RetInfo;
            }
            catch (Exception ex)
            {
                ErrorMessage = "ライセンスファイル読込中に予期せぬエラーが発生しました。";
                ErrorMessage += System.Environment.NewLine + ex.Message;
                ErrorMessage += System.Environment.NewLine + ex.StackTrace;
                clsTextLogger.xWriteTextLog(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ErrorMessage);
                RetInfo.xSetError(ErrorMessage);
                return RetInfo;
            }
        }

        /// <summary>
        /// ライセンスファイルの存在チェック
        /// </summary>
        /// <returns>Boolean : True:ファイル有 False:ファイル無</returns>
        private bool _ライセンス判定_ライセンスファイル有無()
        {
            bool flg = true;

            // Checks by reloading the file, not by testing that it exists. A parse failure also
            // reports false, and mySettings_ is replaced as a side effect.
            if (_Load().xIsError)
            {
                flg = false; // ファイル無
                return flg;
            }
            else
            {
                return flg; // ファイル有
            }
        }

        /// <summary>
        /// ライセンス対象端末か判定
        /// </summary>
        /// <returns></returns>
        private bool _ライセンス判定_使用端末判定()
        {
            bool flg = true;

            // An empty decrypted key means the file carries no usable machine binding, so the
            // check fails with a message box.
            if (clsCrypt.xDecrypt(mySettings_.xGetItem("LambdaKey")) == "")
            {
                System.Windows.Forms.MessageBox.Show("Pelrira.License :  LambdaKey is Empty");
                flg = false;
                return flg;
            }
            else
            {
                string LambdaKey = clsCrypt.xDecrypt(mySettings_.xGetItem("LambdaKey"));
                string HDD_TargetID = myHDDInfo_.xGetHDDSerialNumber();

                // VMWare環境下では固体ごとにユニークにならないHDDSerialNumberが存在するため
                if (LambdaKey.Length >= 7 && LambdaKey.Substring(0, 7) == "VMWare,")
                {
                    // Stored keys that start with "VMWare," pass when the stored key and the live
                    // serial both start with this exact constant. Shorter strings skip this
                    // shortcut and fall through to the general comparison.
                    string SpecificNumber = @"VMWare, VMWare Virtual S SCSI Disk Device-000C29E9";
                    // Length guards keep Substring from throwing ArgumentOutOfRangeException on
                    // short serials.
                    if (LambdaKey.Length >= SpecificNumber.Length && HDD_TargetID.Length >= SpecificNumber.Length
                        && LambdaKey.Substring(0, SpecificNumber.Length) == HDD_TargetID.Substring(0, SpecificNumber.Length))
                    {
                        flg = true;
                        return flg;
                    }
                }

                // Comparisons get looser in stages: exact match, then same characters ignoring
                // spaces and order, then the first 18 characters. A live serial containing
                // "volume" in any case passes every remaining mismatch.
                if (LambdaKey != HDD_TargetID)
                {
                    // Sorting the characters makes a serial that comes back reordered still match.
                    // For example "B A 2 1" and "12AB" both become "12AB".
                    if (StringSortAsc(LambdaKey.Replace(" ", "")) != StringSortAsc(HDD_TargetID.Replace(" ", "")))
                    {
                        // VPN経由では18桁のHDDシリアルが15桁程度にしかならない場合があるため、一致しなくても、18桁未満の場合はライセンスチェックを素通ししてエラーとしない特例を追加
                        if (LambdaKey.Length >= 18 && HDD_TargetID.Length >= 18)
                        {
                            // When both strings have at least 18 characters, a match in the first
                            // 18 passes even if the rest differs.
                            if (LambdaKey.Substring(0, 18) != HDD_TargetID.Substring(0, 18)) // ノートPCに別ケースのHDDがつながると失敗していた対策
                            {
                                // ネットワーク経由(Volume)は例外でスルーする
                                if (HDD_TargetID.ToLower().IndexOf("volume") == -1)
                                {
                                    System.Windows.Forms.MessageBox.Show("Pelrira.License :  HDD Serial UnMutch" + Environment.NewLine + "Serial No. (Licese File) = " + LambdaKey + Environment.NewLine + "Serial No. (this HDD) = " + HDD_TargetID);
                                    flg = false;
                                    return flg;
                                }
                            }
                            
                        }
                        else
                        {
                            // ネットワーク経由(Volume)は例外でスルーする
                            if (HDD_TargetID.ToLower().IndexOf("volume") == -1)
                            {
                                // When either string is shorter than 18 characters, only a live
                                // serial containing "volume" avoids failure here.
                                System.Windows.Forms.MessageBox.Show("Pelrira.License :  HDD Serial UnMutch" + Environment.NewLine + "Serial No. (Licese File) = " + LambdaKey + Environment.NewLine + "Serial No. (this HDD) = " + HDD_TargetID);
                                flg = false;
                                return flg;
                            }
                        }
                    }
                }
                // Reached only when one of the relaxed rules above accepted the serial.
                return flg;
            }
        }

        private string StringSortAsc(string s) {
            // Used only for the order-insensitive serial comparison. Sorting is by char value, so
            // upper and lower case still count as different.
            char[] ca = s.ToCharArray();                              
            System.Array.Sort(ca);                                    
            string st = new string(ca);
            return st;
        }

        /// <summary>
        /// ライセンス登録状態判定
        /// </summary>
        /// <returns></returns>
        private string _ライセンス判定_登録状態()
        {
            string flg = "";

            // An empty state is reported as "未登録" without writing it to the settings.
            if (mySettings_.xGetItem("ライセンス登録状態") == "")
            {
                return "未登録";
            }
            else
            {
                flg = mySettings_.xGetItem("ライセンス登録状態");
                return flg;
            }
        }

        /// <summary>
        /// ライセンスのリース期間内かどうか判定
        /// </summary>
        /// <returns></returns>
        private bool _ライセンス判定_リース期間判定()
        {
            bool flg = true;
            DateTime dt = System.DateTime.Now;

            // Plain string comparison works because both sides use the fixed-width yyyy/MM/dd
            // format, where text order follows date order. An empty start sorts before today and
            // passes.
            if (String.Compare(mySettings_.xGetItem("リース開始年月日"), dt.ToString("yyyy/MM/dd")) <= 0)
            {
                //リース開始後
            }
            else
            {
                flg = false;
                return flg;
            }

            // An empty end sorts before today and fails. "9999/99/99" written by _Regist sorts
            // after any real date and never expires.
            if (String.Compare(mySettings_.xGetItem("リース終了年月日"), dt.ToString("yyyy/MM/dd")) >= 0)
            {
                //リース終了前
            }
            else
            {
                flg = false;
                return flg;
            }
            return flg;
        }

        /// <summary>
        /// セーブ
        /// </summary>
        /// <returns></returns>
        private clsRet _Save(string SaveFileName)
        {
            clsRet RetInfo = new clsRet();
            string ErrorMessage = "";
            string FileName = "";

            try
            {
                // An empty name means the handler's current file name. Any other name saves to
                // that file, and whether the handler's own file name changes is up to
                // clsSettingFileHandler.
                if (SaveFileName == "")
                {
                    FileName = mySettings_.xFileName;
                }
                else
                {
                    FileName = SaveFileName;
                }

                // A false return becomes an error without a log entry. Only exceptions are logged.
                if (!mySettings_.xSave(FileName))
                {
                    RetInfo.xSetError("設定ファイルのSaveに失敗しました！");
                }

                return RetInfo;
            }
            catch (Exception ex)
            {
                ErrorMessage = "ライセンスファイルの保存中に予期せぬエラーが発生しました！";

                ErrorMessage += System.Environment.NewLine + ex.Message;
                ErrorMessage += System.Environment.NewLine + ex.StackTrace;
                RetInfo.xSetError(ErrorMessage);
                clsTextLogger.xWriteTextLog(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ErrorMessage);
                return RetInfo;
            }
        }

        /// <summary>
        /// Win32OS VolumeSerialNumberを取得 
        /// </summary>
        /// <returns></returns>
        private string _GetVolumeSerialNumber()
        {
            string Result = "";

            // Reads the system drive from the environment, for example "C:", and queries WMI for
            // that logical disk.
            string DriveName = System.Environment.GetEnvironmentVariable("SystemDrive");
            // Yields an empty string if the disk has no VolumeSerialNumber property.
            ManagementObject DiskInfo = new ManagementObject(@"Win32_LogicalDisk.DeviceID=""" + DriveName + @"""");
            foreach (PropertyData property in DiskInfo.Properties)
            {
                if (property.Name == "VolumeSerialNumber")
                {
                    Result = property.Value.ToString();
                    break;
                }
            }
            return Result;
        }

        /// <summary>
        /// 新規でライセンスファイルに登録する
        /// </summary>
        /// <param name="ライセンス番号">ライセンス番号</param>
        /// <param name="有効月数">有効月数</param>
        /// <returns></returns>
        private bool _Regist(string ライセンス番号, int 有効月数)
        {
            bool flg = true;
            string ErrorMessage = "";
            DateTime dt = System.DateTime.Now;

            try
            {
                // Reloads the file first, so registration always starts from what is on disk and
                // discards unsaved edits. A load failure returns false before anything is changed.
                if (_Load().xIsError) return false;

                mySettings_.xSetItem("ライセンス登録状態", "登録済");
                mySettings_.xSetItem("ライセンス番号", ライセンス番号);
                mySettings_.xSetItem("リース開始年月日", dt.ToString("yyyy/MM/dd"));
                // 0 means no expiry and stores the sentinel end "9999/99/99". A negative count
                // gives an end before today, so the lease check then fails.
                if (有効月数 == 0)
                    mySettings_.xSetItem("リース終了年月日", "9999/99/99");
                else
                    mySettings_.xSetItem("リース終了年月日", dt.AddMonths(有効月数).ToString("yyyy/MM/dd"));
                // The changes persist only if this save succeeds. On failure the in-memory values
                // stay changed while the file keeps the old ones.
                if (_Save("").xIsError)
                {
                    ErrorMessage = "ライセンスファイルの登録に失敗しました！";
                    clsTextLogger.xWriteTextLog(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ErrorMessage);
                    return false;
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = "ライセンスファイルの登録時に予期せぬエラーが発生しました！";
                ErrorMessage += System.Environment.NewLine + ex.Message + System.Environment.NewLine + ex.StackTrace;
                clsTextLogger.xWriteTextLog(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ErrorMessage);
                return false;
            }

            return flg;
        }

        #region 文字列を指定した回数置換する(2006年10月30日記)
        //@ ★文字列を指定した回数置換する
        /// <summary>
        /// StringReplace関数相当の置き換え処理
        /// </summary>
        /// <param name="input">文字列</param>
        /// <param name="oldValue">置き換えられる文字列</param>
        /// <param name="newValue">置き換える文字列</param>
        /// <param name="count">置換回数</param>
        /// <param name="compInfo">比較情報</param>
        /// <param name="compOptions">比較オプション</param>
        /// <returns></returns>
        public static string StringReplace(string input, string oldValue, string newValue, int count, CompareInfo compInfo, CompareOptions compOptions)
        {
            // Empty or null input or search text, or a count of 0, returns the input unchanged. A
            // negative count never equals replaceCount, so every match is replaced.
            if (input == null || input.Length == 0 ||
                oldValue == null || oldValue.Length == 0 ||
                count == 0)
            {
                return input;
            }

            // A null comparer falls back to ordinal comparison. The caller's options are then
            // ignored.
            if (compInfo == null)
            {
                compInfo = CultureInfo.InvariantCulture.CompareInfo;
                compOptions = CompareOptions.Ordinal;
            }

            int inputLen = input.Length;
            int oldValueLen = oldValue.Length;
            StringBuilder result = new StringBuilder(inputLen);
            int splitStart = 0;
            int foundAt = -1;
            int replaceCount = 0;

            do
            {
                // Each search starts just after the previous match, so replaced text is never
                // searched again and matches do not overlap.
                foundAt = compInfo.IndexOf(input, oldValue, splitStart, compOptions);
                if (foundAt < 0)
                {
                    result.Append(input.Substring(splitStart));
                    break;
                }

                result.Append(input.Substring(splitStart, foundAt - splitStart));

                result.Append(newValue);

                // For input "aaaa", search "a", replacement "b" and count 2: matches at 0 and 1
                // append "b" twice, splitStart becomes 2, and the rest "aa" is appended, giving
                // "bbaa".
                splitStart = foundAt + oldValueLen;

                replaceCount++;

                // Once the limit is reached, the remainder is copied unchanged.
                if (replaceCount == count)
                {
                    result.Append(input.Substring(splitStart));
                    break;
                }
            } while (splitStart < inputLen);

            return result.ToString();
        }

        /// <summary>
        /// StringReplace関数相当の置き換え処理
        /// </summary>
        /// <param name="input">文字列</param>
        /// <param name="oldValue">置き換えられる文字列</param>
        /// <param name="newValue">置き換える文字列</param>
        /// <param name="count">置換回数</param>
        /// <param name="ignoreCase">大文字小文字を無視する</param>
        /// <returns></returns>
        public static string StringReplace(string input, string oldValue, string newValue, int count, bool ignoreCase)
        {
            // Both branches search in ordinal order. ignoreCase only switches between
            // case-insensitive and exact matching.
            if (ignoreCase)
            {
                return StringReplace(input, oldValue, newValue, count, CultureInfo.InvariantCulture.CompareInfo, CompareOptions.OrdinalIgnoreCase);
            }
            else
            {
                return StringReplace(input, oldValue, newValue, count, CultureInfo.InvariantCulture.CompareInfo, CompareOptions.Ordinal);
            }
        }

        /// <summary>
        /// StringReplace関数相当の置き換え処理
        /// </summary>
        /// <param name="input">文字列</param>
        /// <param name="oldValue">置き換えられる文字列</param>
        /// <param name="newValue">置き換える文字列</param>
        /// <param name="count">置換回数</param>
        /// <returns></returns>
        public static string StringReplace(string input, string oldValue, string newValue, int count)
        {
            // Uses case-sensitive ordinal matching.
            return StringReplace(input, oldValue, newValue, count, CultureInfo.InvariantCulture.CompareInfo, CompareOptions.Ordinal);
        }
        #endregion


        #endregion
    }
}
