/*
 * Client side of the server protocol: it turns each operation into a request packet, sends it
 * through one shared post routine and returns the server's result object. The x-prefixed entry
 * points only forward to protected virtual implementations, so a subclass can replace any single
 * step. Most implementations stamp the packet with a job ID, the encrypted login user ID, the
 * session ID, an encrypted function name and a date, then call _Request. Login and logout write
 * the shared static session state, and most other operations read it and refuse with an error when
 * no login has succeeded.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Windows.Forms;
using System.IO;
using System.Data;
using System.Reflection;
using Milazo.Lambda;

using Pelrira.Util;

namespace Pelrira.Util
{
    /// <summary>
    /// Clientからのアクセスメソッド
    /// </summary>
    internal class clsClientBase
    {
        /// <summary>
        /// Each x method forwards to the underscore method of the same stem, so overriding the
        /// underscore method changes what callers of the x method get.
        /// </summary>
        internal virtual clsRet xLogin(String UserID, String Password)
        {
            return _Login(UserID, Password);
        }
        internal virtual clsRet xForcibleLogin(String UserID, String Password)
        {
            return _ForcibleLogin(UserID, Password);
        }
        internal virtual clsRet xLogout()
        {
            return _Logout();
        }
        internal virtual clsRet xChengePassword(String Password)
        {
            return _ChengePassword(Password);
        }
        internal virtual clsRet xGetMenuName()
        {
            return _GetMenuName();
        }
        internal virtual clsRet xGetMenu(String メニューコード)
        {
            return _GetMenu(メニューコード);
        }
        /// <summary>
        /// Without a DBType the query goes to the database named by clsConstants.xDBType.App; the
        /// overload below lets the caller choose another, as _Login does with xDBType.Sys.
        /// </summary>
        internal virtual clsRet xGetData(String SQLString)
        {
            return _GetData(SQLString, clsConstants.xDBType.App);
        }
        internal virtual clsRet xGetData(String SQLString, String DBType)
        {
            return _GetData(SQLString, DBType);
        }
        /// <summary>
        /// Same defaulting as xGetData: the one-argument form targets xDBType.App.
        /// </summary>
        internal virtual clsRet xExecuteSQL(String SQLString)
        {
            return _ExecuteSQL(SQLString, clsConstants.xDBType.App);
        }
        internal virtual clsRet xExecuteSQL(String SQLString, String DBType)
        {
            return _ExecuteSQL(SQLString, DBType);
        }
        internal virtual clsRet xUnSynchroUpdate(System.Data.DataTable TBLSource)
        {
            return _UnSynchroUpdate(TBLSource);
        }
        internal virtual clsRet xGetPrimaryKey(String TableName)
        {
            return _GetPrimaryKey(TableName);
        }
        internal virtual clsRet xGetTableList(String Where)
        {
            return _GetTableList(Where);
        }
        internal virtual clsRet xGetDBVersion()
        {
            return _GetDBVersion();
        }
        internal virtual clsRet xExclusion(String 排他分類, String 排他キー)
        {
            return _Exclusion(排他分類, 排他キー);
        }
        internal virtual clsRet xRelease(String 排他分類, String 排他キー)
        {
            return _Release(排他分類, 排他キー);
        }
        internal virtual clsRet xWriteDBLog(String ログメッセージ, String 発信元)
        {
            return _WriteDBLog(ログメッセージ, 発信元);
        }
        /// <summary>
        /// Start and end logs are ordinary DB log writes with a fixed message, so they need a
        /// logged-in session and return the not-logged-in error otherwise.
        /// </summary>
        internal virtual clsRet xWriteJobStartLog(String 発信元)
        {
            String ログメッセージ = "Client Job Start";

            return _WriteDBLog(ログメッセージ, 発信元);
        }
        internal virtual clsRet xWriteJobEndtLog(String 発信元)
        {
            String ログメッセージ = "Client Job End";

            return _WriteDBLog(ログメッセージ, 発信元);
        }
        /// <summary>
        /// The two-argument form launches the job without waiting and returns once the server has
        /// answered the launch request.
        /// </summary>
        internal virtual clsRet xExecuteJob(String JobID, String Para)
        {
            return _ExecuteJob(JobID, Para, false);
        }
        internal virtual clsRet xExecuteJob(String JobID, String Para, bool Wait)
        {
            return _ExecuteJob(JobID, Para, Wait);
        }
        internal virtual clsRet xExecuteJobWithResult(String JobID, String Para)
        {
            return _ExecuteJobWithResult(JobID, Para);
        }
        internal virtual clsRet xPutTriggerFile(String FileName, String Para)
        {
            return _PutTriggerFile(FileName, Para);
        }
        internal virtual clsRet xDownloadFileFromBatchJobNo(String BatchJobNo)
        {
            return _DownloadFileFromBatchJobNo(BatchJobNo);
        }
        internal virtual clsRet xUploadFile(String FileName)
        {
            return _UploadFile(FileName);
        }
        internal virtual clsRet xUpdate(clsArgs Args)
        {
            return _Update(Args);
        }
        internal virtual clsRet xDownloadPrograms(clsArgs Args)
        {
            return _DownloadPrograms(Args);
        }
        internal virtual clsRet xGetFileList(clsArgs Args)
        {
            return _GetFileList(Args);
        }
        internal virtual clsRet xGetFile(clsArgs Args)
        {
            return _GetFile(Args);
        }
        internal virtual clsRet xPutFile(clsArgs Args)
        {
            return _PutFile(Args);
        }
        internal virtual clsRet xDeleteFile(clsArgs Args)
        {
            return _DeleteFile(Args);
        }
        /// <summary>
        /// Returns a plain version string rather than a clsRet; a failure shows up only as the
        /// default version text produced by _GetSystemVarsion.
        /// </summary>
        internal virtual String xGetSystemVersion()
        {
            return _GetSystemVarsion();
        }
        /// <summary>ジョブＩＤ格納用</summary>

        #region "要求応答"
        protected String myJobID__ = "";

        /// <summary>
        /// AppServerに要求パケットを送信する
        /// </summary>
        /// <para>
        /// サーバにパケットを送信し、応答よりパケットを受信する共通処理であるため、
        /// 個々のメソッド実行に非依存である。
        /// 適宜、メソッドをコールし、その他の要件に応じて前後処理を行う必要がある。
        /// </para>
        /// <param name="Args">パケットの本文</param>
        /// <returns>パケットの本文。正常、異常を問わず、同じ型を使用している</returns>
        protected virtual clsRet _Request(clsArgs Args)
        {
            // Ret starts as an empty result so the catch block has an object to mark as failed;
            // callers get a clsRet whether the call succeeded, the server answered with an error
            // or the transport threw.
            clsRet Ret = new clsRet();
            String Msg = "";

            Pelrira.License.AppServer.clsAppServer AppServer;

            // A new proxy is built on every call, so a change to clsClientInfo.xAppServerUrl takes
            // effect on the next request.
            AppServer = new Pelrira.License.AppServer.clsAppServer();

            try
            {
                AppServer.Url = clsClientInfo.xAppServerUrl;
                // This one fixed timeout applies to every function sent through this method,
                // whatever that function is.
                AppServer.Timeout = 900000;
                // The packet is serialized to bytes and posted, and the reply bytes are
                // deserialized and cast to clsRet; a reply of another type makes the cast throw,
                // which lands in the catch below.
                byte[] RecvBytes = AppServer.xPost(clsUtil.xSerialize(Args));
                Ret = (clsRet)clsUtil.xDeserialize(RecvBytes);
                // A null deserialization result is turned into a fresh error result, so callers
                // can always test xIsError instead of checking for null.
                if (Ret == null)
                {
                    Msg = "サーバにRequest中に予期せぬエラーが発生しました。(clsRet=null)";
                    Msg += Environment.NewLine + "URL=" + AppServer.Url;
                    // The log source label is the declaring type's full name plus the method name,
                    // for example Pelrira.Util.clsClientBase._Request.
                    clsTextLogger.xWriteTextLog(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, Msg);
                    Ret = new clsRet();
                    Ret.xSetError(Msg);
                }
            }
            catch (Exception ex)
            {
                Msg = "サーバにRequest中に予期せぬエラーが発生しました。";
                Msg += Environment.NewLine + "URL=" + AppServer.Url;
                // The exception message and stack trace are appended right after the URL with no
                // separator, so both the log and the error returned to the caller carry the full
                // trace.
                Msg += ex.Message + ex.StackTrace;
                clsTextLogger.xWriteTextLog(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, Msg);
                // Ret can be null here if the throw came after the cast produced null but before
                // it was replaced, for example inside the logger call.
                if (Ret == null) Ret = new clsRet();
                Ret.xSetError(Msg);
            }

            return Ret;
        }
        #endregion

        #region "認証"

        /// <summary>
        /// ライセンス認証基盤サーバとセッションを確立する。
        /// </summary>
        /// <param name="UserID">ライセンス認証基盤サーバ認証済みの利用者を特定するためのキーとして用いるＩＤ</param>
        /// <param name="Password">ライセンス認証基盤サーバの認証をパスする上で必要とされるパスワード</param>
        /// <returns>ライセンス認証基盤サーバからの応答</returns>
        protected virtual clsRet _Login(String UserID, String Password)
        {
            // The result of this method decides the whole session: on success the static session
            // is filled and the user groups are loaded, and on any error every session field is
            // reset.
            clsRet Ret = new clsRet();
            String Msg = "";

            // The user ID, the password and the function name are each encrypted with the public
            // key; no session ID is sent because none exists yet, and the date is today's date as
            // yyyy/MM/dd.
            String UserIDEnc = clsCrypt.xEncrypt(UserID, clsCrypt.xGetPublicKey()); // ＵｓｅｒＩＤを暗号化
            String PasswordEnc = clsCrypt.xEncrypt(Password, clsCrypt.xGetPublicKey()); // Passwordを暗号化

            clsArgs Args = new clsArgs();

            Args.xJobID = myJobID__;
            Args.xLoginUserID = UserIDEnc;
            Args.xLoginPassword = PasswordEnc;
            Args.xFunctionID = clsCrypt.xEncrypt("Login", clsCrypt.xGetPublicKey()); // FunctionIDを暗号化
            Args.xCurrentDate = DateTime.Now.ToString("yyyy/MM/dd");

            // サーバで認証チェック
            Ret = _Request(Args);

            // サーバが「ログイン済」エラーを返した場合、クライアントで確認を求める
            if (Ret.xIsError)
            {
                // This is an exact match on the server's "already logged in" text; any other error
                // falls straight through to the session reset below.
                if (Ret.xGetMessage() == "既にログイン済")
                {
                    // 確認する。
                    Msg = "既にログイン済です。" + Environment.NewLine;
                    Msg += "現在のログインを破棄し、再ログインしますか？";

                    // Answering Yes replaces Ret with the outcome of _ForcibleLogin, which already
                    // fills or clears the session itself; the block below then runs again on that
                    // result and repeats the same session writes and the group query.
                    if (MessageBox.Show(Msg, "Lambda Client", MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                         == System.Windows.Forms.DialogResult.Yes)
                    {
                        // 強制的にログインを行う。
                        Ret = _ForcibleLogin(UserID, Password);
                    }
                    else
                    {
                        // 処理を中止するにあたり、エラーメッセージをクリア
                        Ret.xSetMessage("");
                    }
                }
            }

            if (Ret.xIsError)
            {
                // Every session field is reset, including the group list and the server name and
                // URL, so a failed attempt also drops any session stored before it.
                clsClientSession.xSetIsLogin(false);
                clsClientSession.xSetUserID("");
                clsClientSession.xSetLoginPassword("");
                clsClientSession.xSetUserGroupID(new String[0]);
                clsClientSession.xSetSessionID("");
                clsClientSession.xSetServerName("");
                clsClientSession.xSetServerUrl("");
            }
            else
            {
                // The server name and URL are copied from clsClientInfo at login time, recording
                // which server this session belongs to.
                clsClientSession.xSetServerName(clsClientInfo.xAppServerName);
                clsClientSession.xSetServerUrl(clsClientInfo.xAppServerUrl);

                // サーバとメソッド配送のセッションが確立したため、ログイン情報はそのまま引き継ぐ。
                clsClientSession.xSetUserID(UserID);
                // The session keeps the unencrypted ID and password; the later methods encrypt
                // clsClientSession.xLoginUserID again on every request.
                clsClientSession.xSetLoginPassword(Password);
                // The server-issued session ID comes back under the SessionID return key and is
                // sent with each later request.
                clsClientSession.xSetSessionID(Ret.xGetReturn("SessionID"));
                // IsLogin must be true before the group query below, because _GetData refuses to
                // send anything while the session is not logged in.
                clsClientSession.xSetIsLogin(true);

                // 利用者グループコードをセッションに登録する。
                StringBuilder SQLString = new StringBuilder();
                SQLString.Append("select * from TBL利用者グループ名");
                // Single quotes in the user ID are doubled so the ID stays inside one SQL string
                // literal, and a null ID becomes an empty literal; for example ab'c is sent as
                // 'ab''c'.
                SQLString.Append(" where 利用者コード='" + (UserID == null ? "" : UserID.Replace("'", "''")) + "'");
                // The group table is read from the Sys database, not the App default; if this
                // query fails, the login still succeeds and the group list stored earlier is left
                // as it was.
                clsRet RetGroup = _GetData(SQLString.ToString(), clsConstants.xDBType.Sys);
                if (RetGroup.xIsError)
                {
                }
                else
                {
                    String[] UserGroup = new String[0];
                    String Group = "";
                    System.Data.DataTable TBL = RetGroup.xGetDataTable(0);
                    // Codes are joined with tabs and then split back, so rows A and B give A\tB
                    // and then the array {A, B}; with no rows Group stays empty and the array has
                    // zero length, and a code that itself holds a tab would split into several
                    // entries.
                    for (int i = 0; i < TBL.Rows.Count; i++)
                    {
                        if (i > 0) Group +="\t";
                        Group += TBL.Rows[i]["利用者グループコード"].ToString();
                    }
                    if (Group.Length > 0)
                    {
                        UserGroup = Group.Split(new Char[] { '\t' });
                    }
                    clsClientSession.xSetUserGroupID(UserGroup);
                }
            }
            return Ret;
        }


        /// <summary>
        /// ライセンス認証基盤サーバとセッションを確立する。
        /// （強制ログインバージョン）
        /// </summary>
        ///
        /// <param name="UserID">ライセンス認証基盤サーバ認証済みの利用者を特定するためのキーとして用いるＩＤ</param>
        /// <param name="Password">ライセンス認証基盤サーバの認証をパスする上で必要とされるパスワード</param>
        /// <returns>ライセンス認証基盤サーバからの応答</returns>
        protected virtual clsRet _ForcibleLogin(String UserID, String Password)
        {
            // Forced login sends the same packet as _Login plus one argument asking the server to
            // take over an existing login; it never prompts, and on success it fills the session
            // and loads the groups the same way.
            clsRet Ret = new clsRet();

            String UserIDEnc = clsCrypt.xEncrypt(UserID, clsCrypt.xGetPublicKey()); // ＵｓｅｒＩＤを暗号化
            String PasswordEnc = clsCrypt.xEncrypt(Password, clsCrypt.xGetPublicKey()); // Passwordを暗号化

            clsArgs Args = new clsArgs();

            Args.xJobID = myJobID__;
            Args.xLoginUserID = UserIDEnc;
            Args.xLoginPassword = PasswordEnc;
            Args.xFunctionID = clsCrypt.xEncrypt("Login", clsCrypt.xGetPublicKey()); // FunctionIDを暗号化
            Args.xCurrentDate = DateTime.Now.ToString("yyyy/MM/dd");

            // The 強制ログイン=Yes argument is the only difference from the normal login packet.
            Args.xSetArgs("強制ログイン", "Yes");

            // サーバで認証チェック
            Ret = _Request(Args);

            // There is no special handling of the already-logged-in message here, so any refusal
            // simply resets the session.
            if (Ret.xIsError)
            {
                clsClientSession.xSetIsLogin(false);
                clsClientSession.xSetUserID("");
                clsClientSession.xSetLoginPassword("");
                clsClientSession.xSetUserGroupID(new String[0]);
                clsClientSession.xSetSessionID("");
                clsClientSession.xSetServerName("");
                clsClientSession.xSetServerUrl("");
            }
            else
            {
                clsClientSession.xSetServerName(clsClientInfo.xAppServerName);
                clsClientSession.xSetServerUrl(clsClientInfo.xAppServerUrl);

                // サーバとメソッド配送のセッションが確立したため、ログイン情報はそのまま引き継ぐ。
                clsClientSession.xSetUserID(UserID);
                clsClientSession.xSetLoginPassword(Password);
                clsClientSession.xSetSessionID(Ret.xGetReturn("SessionID"));
                clsClientSession.xSetIsLogin(true);

                // 利用者グループコードをセッションに登録する。
                StringBuilder SQLString = new StringBuilder();
                SQLString.Append("select * from TBL利用者グループ名");
                SQLString.Append(" where 利用者コード='" + (UserID == null ? "" : UserID.Replace("'", "''")) + "'");
                // As in _Login, this group query can only be sent because IsLogin was set to true
                // just above.
                clsRet RetGroup = _GetData(SQLString.ToString(), clsConstants.xDBType.Sys);
                if (RetGroup.xIsError)
                {
                }
                else
                {
                    String[] UserGroup = new String[0];
                    String Group = "";
                    System.Data.DataTable TBL = RetGroup.xGetDataTable(0);
                    for (int i = 0; i < TBL.Rows.Count; i++)
                    {
                        if (i > 0) Group += "\t";
                        Group += TBL.Rows[i]["利用者グループコード"].ToString();
                    }
                    if (Group.Length > 0)
                    {
                        UserGroup = Group.Split(new Char[] { '\t' });
                    }
                    clsClientSession.xSetUserGroupID(UserGroup);
                }
            }
            return Ret;
        }


        /// <summary>
        /// ライセンス認証基盤サーバとセッションを切断する。
        /// </summary>
        ///
        /// <returns>ライセンス認証基盤サーバからの応答</returns>
        protected virtual clsRet _Logout()
        {
            clsRet Ret = new clsRet();

            // Without a stored login, logout returns an error and sends nothing to the server.
            if (!clsClientSession.xIsLogin)
            {
                Ret.xSetError("ログインしていません。");
                return Ret;
            }

            // The stored plain user ID is encrypted again for the packet, and the current session
            // ID tells the server which session to close.
            String LoginUserIDEnc = clsCrypt.xEncrypt(clsClientSession.xLoginUserID, clsCrypt.xGetPublicKey());

            clsArgs Args = new clsArgs();
            Args.xJobID = myJobID__;
            Args.xLoginUserID = LoginUserIDEnc;
            Args.xSessionID = clsClientSession.xSessionID;
            Args.xFunctionID = clsCrypt.xEncrypt("Logout", clsCrypt.xGetPublicKey()); // FunctionIDを暗号化
            Args.xCurrentDate = DateTime.Now.ToString("yyyy/MM/dd");

            // もしログインしているならログアウト作業を開始
            Ret = _Request(Args);

            // Local state is cleared only when the server answers without an error; after a failed
            // logout the session stays marked as logged in, so a retry sends the same session ID.
            if (!Ret.xIsError)
            {
                clsClientSession.xSetIsLogin(false);
                clsClientSession.xSetUserID("");
                clsClientSession.xSetLoginPassword("");
                clsClientSession.xSetSessionID("");
                clsClientSession.xSetServerName("");
                clsClientSession.xSetServerUrl("");

                // Besides the session fields, the login fields held in clsClientInfo are emptied
                // too; the user group list is not reset in this branch.
                clsClientInfo.xLoginUserID = "";
                clsClientInfo.xLoginPassword = "";
                clsClientInfo.xLoginSessionID = "";
            }

            return Ret;
        }

        protected virtual clsRet _ChengePassword(String Password)
        {
            // Password change sends the new password, encrypted, in the login password field along
            // with the current session; it does not test IsLogin first, and it leaves the password
            // stored in clsClientSession as it was whatever the server answers.
            clsRet Ret = new clsRet();

            String LoginUserIDEnc = clsCrypt.xEncrypt(clsClientSession.xLoginUserID, clsCrypt.xGetPublicKey()); // ＵｓｅｒＩＤを暗号化
            String PasswordEnc = clsCrypt.xEncrypt(Password, clsCrypt.xGetPublicKey()); // Passwordを暗号化

            clsArgs Args = new clsArgs();
            Args.xJobID = myJobID__;
            Args.xLoginUserID = LoginUserIDEnc;
            Args.xSessionID = clsClientSession.xSessionID;
            Args.xLoginPassword = PasswordEnc;
            Args.xFunctionID = clsCrypt.xEncrypt("ChengePassword", clsCrypt.xGetPublicKey()); // FunctionIDを暗号化
            Args.xCurrentDate = DateTime.Now.ToString("yyyy/MM/dd");

            // パスワードを変更する
            Ret = _Request(Args);

            return Ret;
        }

        protected virtual clsRet _GetMenuName()
        {
            clsRet Ret = new clsRet();

            return Ret;
        }

        protected virtual clsRet _GetMenu(String メニューコード)
        {
            clsRet Ret = new clsRet();

            return Ret;
        }

        /// <summary>
        /// AppServerＤＢに対して、SQL文を実行し、結果を得る。
        /// </summary>
        protected virtual clsRet _GetData(String SQLString, String DBType)
        {
            // The SQL travels as raw text together with the DB type; unlike most methods here, the
            // date sent is clsClientInfo.xCurrentDate rather than today's system date.
            clsRet Ret = new clsRet();
            if (!clsClientSession.xIsLogin)
            {
                Ret.xSetError("ログインしていません。");
                return Ret;
            }

            clsArgs Args = new clsArgs();
            Args.xJobID = myJobID__;
            Args.xLoginUserID = clsCrypt.xEncrypt(clsClientSession.xLoginUserID, clsCrypt.xGetPublicKey()); // ＵｓｅｒＩＤを暗号化
            Args.xSessionID = clsClientSession.xSessionID;
            Args.xDBType = DBType;
            Args.xSQL = SQLString;
            Args.xFunctionID = clsCrypt.xEncrypt("GetData", clsCrypt.xGetPublicKey()); // FunctionIDを暗号化
            Args.xCurrentDate = clsClientInfo.xCurrentDate;



            Ret = _Request(Args);

            return Ret;
        }


        protected virtual clsRet _ExecuteSQL(String SQLString, String DBType)
        {
            // The packet matches _GetData field for field except for the encrypted function name.
            clsRet Ret = new clsRet();
            if (!clsClientSession.xIsLogin)
            {
                Ret.xSetError("ログインしていません。");
                return Ret;
            }

            clsArgs Args = new clsArgs();
            Args.xJobID = myJobID__;
            Args.xLoginUserID = clsCrypt.xEncrypt(clsClientSession.xLoginUserID, clsCrypt.xGetPublicKey()); // ＵｓｅｒＩＤを暗号化
            Args.xSessionID = clsClientSession.xSessionID;
            Args.xDBType = DBType;
            Args.xSQL = SQLString;
            Args.xFunctionID = clsCrypt.xEncrypt("ExecuteSQL", clsCrypt.xGetPublicKey()); // FunctionIDを暗号化
            Args.xCurrentDate = clsClientInfo.xCurrentDate;

            Ret = _Request(Args);

            return Ret;
        }

        protected virtual clsRet _UnSynchroUpdate(System.Data.DataTable TBLSource)
        {
            // The caller's DataTable travels inside the packet through xAddDataTable with no SQL
            // text; the date again comes from clsClientInfo.xCurrentDate.
            clsRet Ret = new clsRet();
            if (!clsClientSession.xIsLogin)
            {
                Ret.xSetError("ログインしていません。");
                return Ret;
            }

            clsArgs Args = new clsArgs();
            Args.xJobID = myJobID__;
            Args.xLoginUserID = clsCrypt.xEncrypt(clsClientSession.xLoginUserID, clsCrypt.xGetPublicKey()); // ＵｓｅｒＩＤを暗号化
            Args.xSessionID = clsClientSession.xSessionID;
            Args.xFunctionID = clsCrypt.xEncrypt("UnSynchroUpdate", clsCrypt.xGetPublicKey()); // FunctionIDを暗号化
            Args.xCurrentDate = clsClientInfo.xCurrentDate;

            Args.xAddDataTable(TBLSource);

            Ret = _Request(Args);

            return Ret;
        }

        protected virtual clsRet _GetPrimaryKey(String TableName)
        {
            // The table name is sent as the TableName argument rather than in the SQL field, with
            // today's date.
            clsRet Ret = new clsRet();

            if (!clsClientSession.xIsLogin)
            {
                Ret.xSetError("ログインしていません。");
                return Ret;
            }

            clsArgs Args = new clsArgs();
            Args.xJobID = myJobID__;
            Args.xLoginUserID = clsCrypt.xEncrypt(clsClientSession.xLoginUserID, clsCrypt.xGetPublicKey()); // ＵｓｅｒＩＤを暗号化
            Args.xSessionID = clsClientSession.xSessionID;
            Args.xSetArgs("TableName", TableName);
            Args.xFunctionID = clsCrypt.xEncrypt("GetPrimaryKey", clsCrypt.xGetPublicKey()); // FunctionIDを暗号化
            Args.xCurrentDate = DateTime.Now.ToString("yyyy/MM/dd");


            Ret = _Request(Args);

            return Ret;
        }

        protected virtual clsRet _GetTableList(String Where)
        {
            // The Where text is forwarded unchanged as the Where argument, so any quoting it needs
            // must already be in place when it arrives here.
            clsRet Ret = new clsRet();

            if (!clsClientSession.xIsLogin)
            {
                Ret.xSetError("ログインしていません。");
                return Ret;
            }

            clsArgs Args = new clsArgs();
            Args.xJobID = myJobID__;
            Args.xLoginUserID = clsCrypt.xEncrypt(clsClientSession.xLoginUserID, clsCrypt.xGetPublicKey()); // ＵｓｅｒＩＤを暗号化
            Args.xSessionID = clsClientSession.xSessionID;
            Args.xFunctionID = clsCrypt.xEncrypt("GetTableList", clsCrypt.xGetPublicKey()); // FunctionIDを暗号化
            Args.xSetArgs("Where", Where);
            Args.xCurrentDate = DateTime.Now.ToString("yyyy/MM/dd");


            Ret = _Request(Args);

            return Ret;
        }

        protected virtual clsRet _GetDBVersion()
        {
            // Only the identity fields and the function name are sent; there are no arguments.
            clsRet Ret = new clsRet();

            if (!clsClientSession.xIsLogin)
            {
                Ret.xSetError("ログインしていません。");
                return Ret;
            }

            clsArgs Args = new clsArgs();
            Args.xJobID = myJobID__;
            Args.xLoginUserID = clsCrypt.xEncrypt(clsClientSession.xLoginUserID, clsCrypt.xGetPublicKey()); // ＵｓｅｒＩＤを暗号化
            Args.xSessionID = clsClientSession.xSessionID;
            Args.xFunctionID = clsCrypt.xEncrypt("GetDBVersion", clsCrypt.xGetPublicKey()); // FunctionIDを暗号化
            Args.xCurrentDate = DateTime.Now.ToString("yyyy/MM/dd");


            Ret = _Request(Args);

            return Ret;
        }

        protected virtual clsRet _Exclusion(String 排他分類, String 排他キー)
        {
            // The lock is described by the pair of category and key; _Release sends the same two
            // argument names, so a release matches a lock only when it passes the same two values.
            clsRet Ret = new clsRet();

            if (!clsClientSession.xIsLogin)
            {
                Ret.xSetError("ログインしていません。");
                return Ret;
            }

            clsArgs Args = new clsArgs();
            Args.xJobID = myJobID__;
            Args.xLoginUserID = clsCrypt.xEncrypt(clsClientSession.xLoginUserID, clsCrypt.xGetPublicKey()); // ＵｓｅｒＩＤを暗号化
            Args.xSessionID = clsClientSession.xSessionID;
            Args.xFunctionID = clsCrypt.xEncrypt("排他", clsCrypt.xGetPublicKey()); // FunctionIDを暗号化
            Args.xCurrentDate = DateTime.Now.ToString("yyyy/MM/dd");
            Args.xSetArgs("排他分類", 排他分類);
            Args.xSetArgs("排他キー", 排他キー);

            Ret = _Request(Args);

            return Ret;
        }

        protected virtual clsRet _Release(String 排他分類, String 排他キー)
        {
            clsRet Ret = new clsRet();

            if (!clsClientSession.xIsLogin)
            {
                Ret.xSetError("ログインしていません。");
                return Ret;
            }

            clsArgs Args = new clsArgs();
            Args.xJobID = myJobID__;
            Args.xLoginUserID = clsCrypt.xEncrypt(clsClientSession.xLoginUserID, clsCrypt.xGetPublicKey()); // ＵｓｅｒＩＤを暗号化
            Args.xSessionID = clsClientSession.xSessionID;
            Args.xFunctionID = clsCrypt.xEncrypt("排他解除", clsCrypt.xGetPublicKey()); // FunctionIDを暗号化
            Args.xCurrentDate = DateTime.Now.ToString("yyyy/MM/dd");
            Args.xSetArgs("排他分類", 排他分類);
            Args.xSetArgs("排他キー", 排他キー);

            Ret = _Request(Args);

            return Ret;
        }

        protected virtual clsRet _WriteDBLog(String ログメッセージ, String 発信元)
        {
            // The message and the source are sent as named arguments, so logging fails with the
            // not-logged-in error before login and after logout.
            clsRet Ret = new clsRet();

            if (!clsClientSession.xIsLogin)
            {
                Ret.xSetError("ログインしていません。");
                return Ret;
            }

            clsArgs Args = new clsArgs();
            Args.xJobID = myJobID__;
            Args.xLoginUserID = clsCrypt.xEncrypt(clsClientSession.xLoginUserID, clsCrypt.xGetPublicKey()); // ＵｓｅｒＩＤを暗号化
            Args.xSessionID = clsClientSession.xSessionID;
            Args.xFunctionID = clsCrypt.xEncrypt("WriteDBLog", clsCrypt.xGetPublicKey()); // FunctionIDを暗号化
            Args.xCurrentDate = DateTime.Now.ToString("yyyy/MM/dd");
            Args.xSetArgs("ログメッセージ", ログメッセージ);
            Args.xSetArgs("発信元", 発信元);

            Ret = _Request(Args);

            return Ret;
        }

        protected virtual clsRet _ExecuteJob(String JobID, String Para, bool Wait)
        {
            // Unlike the other requests, the packet's job ID here is the JobID argument, not
            // myJobID__, and the launch parameter string travels as 起動パラメータ.
            clsRet Ret = new clsRet();
            String Msg = "";

            if (!clsClientSession.xIsLogin)
            {
                Ret.xSetError("ログインしていません。");
                return Ret;
            }

            clsArgs Args = new clsArgs();
            Args.xJobID = JobID;
            Args.xLoginUserID = clsCrypt.xEncrypt(clsClientSession.xLoginUserID, clsCrypt.xGetPublicKey()); // ＵｓｅｒＩＤを暗号化
            Args.xSessionID = clsClientSession.xSessionID;
            Args.xFunctionID = clsCrypt.xEncrypt("ExecuteJob", clsCrypt.xGetPublicKey()); // FunctionIDを暗号化
            Args.xCurrentDate = DateTime.Now.ToString("yyyy/MM/dd");
            Args.xSetArgs("起動パラメータ", Para);

            Ret = _Request(Args);
            // A launch error is returned at once, before any batch job number is read.
            if (Ret.xIsError)
            {
                return Ret;
            }

            // 起動したジョブの終了を待つ
            String BatchJobNo = Ret.xGetReturn("バッチジョブ番号");
            DateTime Dtn = DateTime.Now;
            if (Wait)
            {
                while (true)
                {
                    // TimeSpan.Minutes becomes 1 once 60 seconds have passed since Dtn, so the
                    // user is asked every 60 seconds, and answering Yes resets Dtn to start
                    // another 60-second wait.
                    if (((TimeSpan)(DateTime.Now - Dtn)).Minutes > 0)
                    {
                        Msg = "60秒経過しましたが、サーバーから応答がありません。このまま待ちますか？";
                        if (MessageBox.Show(Msg, "Lambda Client", MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                             == System.Windows.Forms.DialogResult.Yes)
                        {
                            Dtn = DateTime.Now;
                        }
                        else
                        {
                            Msg = "待ち合わせを中止しました。" + Environment.NewLine;
                            Msg = Msg + "処理結果は、業務メニューの「バッチジョブ情報表示」で参照することができます。";
                            MessageBox.Show(Msg, "Lambda Client", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            Application.DoEvents();
                            // Ret here holds the last poll result; its download file name is
                            // cleared, so the result returned after an abort carries no file name.
                            Ret.xDownloadFileName = "";
                            break;
                        }
                    }
                    // The sleep comes before each poll, so polls run about once a second and the
                    // first one starts a second after the launch; each poll is a full server
                    // request through _DownloadFileFromBatchJobNo.
                    System.Threading.Thread.Sleep(1000);

                    Ret = _DownloadFileFromBatchJobNo(BatchJobNo);
                    if (Ret.xIsError)
                    {
                        break;
                    }
                    // The loop ends on a request error or when the file result reads 正常終了 (normal
                    // end); any other value keeps it going, so a job that never reaches that state
                    // is left only when the user declines to wait.
                    if (Ret.xGetReturn("ファイル取得結果") == "正常終了")
                    {
                        break;
                    }
                }
            }

            return Ret;
        }
        protected virtual clsRet _ExecuteJobWithResult(String JobID, String Para)
        {
            // The launch is the same as in _ExecuteJob but waiting is always on, and the loop
            // polls _GetBatchJobResult and checks 取得結果 instead of the download result.
            clsRet Ret = new clsRet();
            String Msg = "";

            if (!clsClientSession.xIsLogin)
            {
                Ret.xSetError("ログインしていません。");
                return Ret;
            }

            clsArgs Args = new clsArgs();
            Args.xJobID = JobID;
            Args.xLoginUserID = clsCrypt.xEncrypt(clsClientSession.xLoginUserID, clsCrypt.xGetPublicKey()); // ＵｓｅｒＩＤを暗号化
            Args.xSessionID = clsClientSession.xSessionID;
            Args.xFunctionID = clsCrypt.xEncrypt("ExecuteJob", clsCrypt.xGetPublicKey()); // FunctionIDを暗号化
            Args.xCurrentDate = DateTime.Now.ToString("yyyy/MM/dd");
            Args.xSetArgs("起動パラメータ", Para);

            Ret = _Request(Args);
            if (Ret.xIsError)
            {
                return Ret;
            }

            // 起動したジョブの終了を待つ
            String BatchJobNo = Ret.xGetReturn("バッチジョブ番号");
            DateTime Dtn = DateTime.Now;
            while (true)
            {
                if (((TimeSpan)(DateTime.Now - Dtn)).Minutes > 0)
                {
                    Msg = "60秒経過しましたが、サーバーから応答がありません。このまま待ちますか？";
                    if (MessageBox.Show(Msg, "Lambda Client", MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                         == System.Windows.Forms.DialogResult.Yes)
                    {
                        Dtn = DateTime.Now;
                    }
                    else
                    {
                        Msg = "待ち合わせを中止しました。" + Environment.NewLine;
                        Msg = Msg + "処理結果は、業務メニューの「バッチジョブ情報表示」で参照することができます。";
                        MessageBox.Show(Msg, "Lambda Client", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        Application.DoEvents();
                        Ret.xDownloadFileName = "";
                        break;
                    }
                }
                // Here the poll runs before the sleep, so the first status request follows the
                // launch at once.
                Ret = _GetBatchJobResult(JobID, BatchJobNo);
                if (Ret.xIsError)
                {
                    break;
                }
                if (Ret.xGetReturn("取得結果") == "正常終了")
                {
                    break;
                }
                System.Threading.Thread.Sleep(1000);
            }

            return Ret;
        }

        protected virtual clsRet _GetBatchJobResult(String JobID, String BatchJobNo)
        {
            // Both the job ID, in the packet's job ID field, and the batch job number, as an
            // argument, are sent.
            clsRet Ret = new clsRet();
            if (!clsClientSession.xIsLogin)
            {
                Ret.xSetError("ログインしていません。");
                return Ret;
            }

            clsArgs Args = new clsArgs();
            Args.xJobID = JobID;
            Args.xLoginUserID = clsCrypt.xEncrypt(clsClientSession.xLoginUserID, clsCrypt.xGetPublicKey()); // ＵｓｅｒＩＤを暗号化
            Args.xSessionID = clsClientSession.xSessionID;
            Args.xFunctionID = clsCrypt.xEncrypt("GetBatchJobResult", clsCrypt.xGetPublicKey()); // FunctionIDを暗号化
            Args.xCurrentDate = DateTime.Now.ToString("yyyy/MM/dd");
            Args.xSetArgs("バッチジョブ番号", BatchJobNo);

            Ret = _Request(Args);

            return Ret;

        }

        protected virtual clsRet _PutTriggerFile(String FileName, String Para)
        {
            // The file name and the parameter go only as text arguments; no file content is read
            // here, unlike _UploadFile.
            clsRet Ret = new clsRet();
            if (!clsClientSession.xIsLogin)
            {
                Ret.xSetError("ログインしていません。");
                return Ret;
            }

            clsArgs Args = new clsArgs();
            Args.xJobID = myJobID__;
            Args.xLoginUserID = clsCrypt.xEncrypt(clsClientSession.xLoginUserID, clsCrypt.xGetPublicKey()); // ＵｓｅｒＩＤを暗号化
            Args.xSessionID = clsClientSession.xSessionID;
            Args.xFunctionID = clsCrypt.xEncrypt("PutTriggerFile", clsCrypt.xGetPublicKey()); // FunctionIDを暗号化
            Args.xCurrentDate = DateTime.Now.ToString("yyyy/MM/dd");
            Args.xSetArgs("FileName", FileName);
            Args.xSetArgs("Para", Para);


            Ret = _Request(Args);

            return Ret;
        }

        protected virtual clsRet _DownloadFileFromBatchJobNo(String BatchJobNo)
        {
            // Only the batch job number ties this request to a launched run; the job ID field
            // holds myJobID__, not the launched job's ID.
            clsRet Ret = new clsRet();
            if (!clsClientSession.xIsLogin)
            {
                Ret.xSetError("ログインしていません。");
                return Ret;
            }

            clsArgs Args = new clsArgs();
            Args.xJobID = myJobID__;
            Args.xLoginUserID = clsCrypt.xEncrypt(clsClientSession.xLoginUserID, clsCrypt.xGetPublicKey()); // ＵｓｅｒＩＤを暗号化
            Args.xSessionID = clsClientSession.xSessionID;
            Args.xFunctionID = clsCrypt.xEncrypt("DownloadFileFromBatchJobNo", clsCrypt.xGetPublicKey()); // FunctionIDを暗号化
            Args.xCurrentDate = DateTime.Now.ToString("yyyy/MM/dd");
            Args.xSetArgs("バッチジョブ番号", BatchJobNo);


            Ret = _Request(Args);

            return Ret;
        }

        protected virtual clsRet _UploadFile(String FileName)
        {
            // The whole file is read into memory and sent along with the path as given;
            // File.ReadAllBytes throws for a missing or unreadable file, and that exception
            // escapes this method because the read happens outside _Request.
            clsRet Ret = new clsRet();

            if (!clsClientSession.xIsLogin)
            {
                Ret.xSetError("ログインしていません。");
                return Ret;
            }

            clsArgs Args = new clsArgs();
            Args.xJobID = myJobID__;
            Args.xLoginUserID = clsCrypt.xEncrypt(clsClientSession.xLoginUserID, clsCrypt.xGetPublicKey()); // ＵｓｅｒＩＤを暗号化
            Args.xSessionID = clsClientSession.xSessionID;
            Args.xFunctionID = clsCrypt.xEncrypt("登録", clsCrypt.xGetPublicKey()); // FunctionIDを暗号化
            Args.xCurrentDate = DateTime.Now.ToString("yyyy/MM/dd");
            Args.xUploadFileName = FileName;

            byte[] FileContent = System.IO.File.ReadAllBytes(FileName);
            Args.xUploadFile = FileContent;

            Ret = _Request(Args);

            return Ret;
        }

        protected virtual clsRet _Update(clsArgs Args)
        {
            // Arg is the same object as the caller's Args, so the identity, session, function and
            // date fields are written into the caller's packet and stay there after the call,
            // while any arguments the caller set are sent unchanged.
            clsRet Ret = new clsRet();
            if (!clsClientSession.xIsLogin)
            {
                Ret.xSetError("ログインしていません。");
                return Ret;
            }

            clsArgs Arg = Args;
            Arg.xJobID = myJobID__;
            Arg.xLoginUserID = clsCrypt.xEncrypt(clsClientSession.xLoginUserID, clsCrypt.xGetPublicKey()); // ＵｓｅｒＩＤを暗号化
            Arg.xSessionID = clsClientSession.xSessionID;
            Arg.xFunctionID = clsCrypt.xEncrypt("Update", clsCrypt.xGetPublicKey()); // FunctionIDを暗号化
            Arg.xCurrentDate = DateTime.Now.ToString("yyyy/MM/dd");


            Ret = _Request(Arg);

            return Ret;
        }
        protected virtual clsRet _DownloadPrograms(clsArgs Args)
        {
            // Same pattern as _Update: the caller's packet is stamped in place, here with the
            // DownloadPrograms function.
            clsRet Ret = new clsRet();
            if (!clsClientSession.xIsLogin)
            {
                Ret.xSetError("ログインしていません。");
                return Ret;
            }

            clsArgs Arg = Args;
            Arg.xJobID = myJobID__;
            Arg.xLoginUserID = clsCrypt.xEncrypt(clsClientSession.xLoginUserID, clsCrypt.xGetPublicKey()); // ＵｓｅｒＩＤを暗号化
            Arg.xSessionID = clsClientSession.xSessionID;
            Arg.xFunctionID = clsCrypt.xEncrypt("DownloadPrograms", clsCrypt.xGetPublicKey()); // FunctionIDを暗号化
            Arg.xCurrentDate = DateTime.Now.ToString("yyyy/MM/dd");


            Ret = _Request(Arg);

            return Ret;
        }
        protected virtual clsRet _GetFileList(clsArgs Args)
        {
            // _GetFileList, _GetFile, _PutFile and _DeleteFile all stamp the caller's packet
            // directly and differ only in the function name; any file details the caller set are
            // sent as they are.
            clsRet Ret = new clsRet();
            if (!clsClientSession.xIsLogin)
            {
                Ret.xSetError("ログインしていません。");
                return Ret;
            }

            Args.xJobID = myJobID__;
            Args.xLoginUserID = clsCrypt.xEncrypt(clsClientSession.xLoginUserID, clsCrypt.xGetPublicKey()); // ＵｓｅｒＩＤを暗号化
            Args.xSessionID = clsClientSession.xSessionID;
            Args.xFunctionID = clsCrypt.xEncrypt("GetFileList", clsCrypt.xGetPublicKey()); // FunctionIDを暗号化
            Args.xCurrentDate = DateTime.Now.ToString("yyyy/MM/dd");


            Ret = _Request(Args);

            return Ret;
        }
        protected virtual clsRet _GetFile(clsArgs Args)
        {
            // The function name written here replaces whatever an earlier call left in the same
            // clsArgs.
            clsRet Ret = new clsRet();
            if (!clsClientSession.xIsLogin)
            {
                Ret.xSetError("ログインしていません。");
                return Ret;
            }

            Args.xJobID = myJobID__;
            Args.xLoginUserID = clsCrypt.xEncrypt(clsClientSession.xLoginUserID, clsCrypt.xGetPublicKey()); // ＵｓｅｒＩＤを暗号化
            Args.xSessionID = clsClientSession.xSessionID;
            Args.xFunctionID = clsCrypt.xEncrypt("GetFile", clsCrypt.xGetPublicKey()); // FunctionIDを暗号化
            Args.xCurrentDate = DateTime.Now.ToString("yyyy/MM/dd");


            Ret = _Request(Args);

            return Ret;

        }
        protected virtual clsRet _PutFile(clsArgs Args)
        {
            // As with _GetFile, the caller's clsArgs is changed in place before it is sent.
            clsRet Ret = new clsRet();
            if (!clsClientSession.xIsLogin)
            {
                Ret.xSetError("ログインしていません。");
                return Ret;
            }

            Args.xJobID = myJobID__;
            Args.xLoginUserID = clsCrypt.xEncrypt(clsClientSession.xLoginUserID, clsCrypt.xGetPublicKey()); // ＵｓｅｒＩＤを暗号化
            Args.xSessionID = clsClientSession.xSessionID;
            Args.xFunctionID = clsCrypt.xEncrypt("PutFile", clsCrypt.xGetPublicKey()); // FunctionIDを暗号化
            Args.xCurrentDate = DateTime.Now.ToString("yyyy/MM/dd");


            Ret = _Request(Args);

            return Ret;

        }

        protected virtual clsRet _DeleteFile(clsArgs Args)
        {
            // Reusing one clsArgs for several of these calls overwrites the function name, date
            // and session fields each time.
            clsRet Ret = new clsRet();
            if (!clsClientSession.xIsLogin)
            {
                Ret.xSetError("ログインしていません。");
                return Ret;
            }

            Args.xJobID = myJobID__;
            Args.xLoginUserID = clsCrypt.xEncrypt(clsClientSession.xLoginUserID, clsCrypt.xGetPublicKey()); // ＵｓｅｒＩＤを暗号化
            Args.xSessionID = clsClientSession.xSessionID;
            Args.xFunctionID = clsCrypt.xEncrypt("DeleteFile", clsCrypt.xGetPublicKey()); // FunctionIDを暗号化
            Args.xCurrentDate = DateTime.Now.ToString("yyyy/MM/dd");


            Ret = _Request(Args);

            return Ret;

        }
        protected virtual String _GetSystemVarsion()
        {
            String Version = "0.0.0.0";
            clsRet Ret = new clsRet();
            clsArgs Arg = new clsArgs();
            if (!clsClientSession.xIsLogin)
            {
                Ret.xSetError("ログインしていません。");
                return Version;
            }

            Arg.xJobID = myJobID__;
            Arg.xLoginUserID = clsCrypt.xEncrypt(clsClientSession.xLoginUserID, clsCrypt.xGetPublicKey()); // ＵｓｅｒＩＤを暗号化
            Arg.xSessionID = clsClientSession.xSessionID;
            // The request asks for the download program file list of clsSystemInfo.xSystemID; the
            // version comes from the file names, not from a version field.
            Arg.xFunctionID = clsCrypt.xEncrypt("GetDownloadProgramFileName", clsCrypt.xGetPublicKey()); // FunctionIDを暗号化
            Arg.xSystemID = clsSystemInfo.xSystemID;
            Arg.xCurrentDate = DateTime.Now.ToString("yyyy/MM/dd");


            Ret = _Request(Arg);
            if (Ret.xIsError)
            {
            }
            else
            {
                System.Data.DataTable TBL = Ret.xGetDataTable(0);
                if (TBL.Rows.Count > 0)
                {
                    // A SEQ column is added to the returned table to hold one sortable number per
                    // row.
                    TBL.Columns.Add("SEQ", typeof(long));
                    for (int i = 0; i < TBL.Rows.Count; i++)
                    {
                        // Each file name without its extension is split on hyphens and the second
                        // piece is read as a four-part dotted version; a name with no hyphen or
                        // with fewer than four parts throws here, and this method does not catch
                        // that.
                        String 版 = System.IO.Path.GetFileNameWithoutExtension(TBL.Rows[i]["ファイル名"].ToString()).Split(new char[] { '-' })[1];
                        int iVer1 = System.Convert.ToInt32(版.Split(new char[] { '.' })[0]);
                        int iVer2 = System.Convert.ToInt32(版.Split(new char[] { '.' })[1]);
                        int iVer3 = System.Convert.ToInt32(版.Split(new char[] { '.' })[2]);
                        int iVer4 = System.Convert.ToInt32(版.Split(new char[] { '.' })[3]);

                        TBL.Rows[i]["SEQ"] = ((long)iVer1 * 1000000000) + ((long)iVer2 * 1000000) + ((long)iVer3 * 1000) + iVer4;
                    }
                    System.Data.DataRow[] dr = TBL.Select("", "SEQ DESC");
                    Version = System.IO.Path.GetFileNameWithoutExtension(dr[0]["ファイル名"].ToString()).Split(new char[] { '-' })[1];
                }
            }

            return Version;
        }
        #endregion
    }
}
