/*
 * Caches per-user lookup tables in static DataTables. They are loaded from the Sys database the
 * first time an accessor or the permission check runs, and reused until xReload or xDispose. The
 * load chains three queries: the login user's group codes from TBL利用者グループ名 build an IN list for
 * TBL法人操作権限, and the 法人コード values it permits build the IN list that fills xTBL法人名. The user ID
 * comes from clsClientSession and the date from clsClientInfo, so both must be set before first
 * use; later changes are not seen until xReload. A failed query shows a warning box and loading
 * goes on.
 */
using System.Text;
using System.Data;
using System.Windows.Forms;

using Trads.Lambda;

namespace Pelrira.Util
{
    class clsClientCache
    {
        /// <summary>
        /// Set to true at the end of every _Initialize, even when queries failed, so a failed load
        /// is not retried until xReload or xDispose clears it.
        /// </summary>
        private static bool myIsLoaded_ = false;

        private static DataTable myTBL法人名_ = null;

        private static DataTable myTBL決算期_ = null;
        private static DataTable myTBL事業名_ = null;
        private static DataTable myTBL部門名_ = null;
        private static DataTable myTBL担当者名_ = null;
        private static DataTable myTBL編集文字列_ = null;

        private static DataTable myTBL機能操作権限_ = null;

        /// <summary>
        /// Runs the load at once instead of on first access; because it ignores myIsLoaded_,
        /// calling it again reruns all the queries.
        /// </summary>
        internal static void xLoad()
        {
            _Initialize();
        }
        /// <summary>
        /// Clears the cache and queries again, for example after the session user ID or
        /// clsClientInfo.xCurrentDate has changed.
        /// </summary>
        internal static void xReload()
        {
            xDispose();
            _Initialize();
        }
        /// <summary>
        /// Drops the cached references and the loaded flag, so the next accessor or permission
        /// check starts a fresh load.
        /// </summary>
        internal static void xDispose()
        {
            myIsLoaded_ = false;

            myTBL法人名_ = null;
            myTBL事業名_ = null;
            myTBL部門名_ = null;
            myTBL担当者名_ = null;
            myTBL編集文字列_ = null;

            myTBL機能操作権限_ = null;
        }

        /// <summary>
        /// Holds the result of the third query: the permitted corporations, ordered by 法人コード.
        /// Callers get the shared static instance, so edits to it are seen by every other caller.
        /// It keeps its previous value, null on the first load, when that query fails.
        /// </summary>
        internal static System.Data.DataTable xTBL法人名
        {
            get
            {
                if (myIsLoaded_ == false)
                {
                    _Initialize();
                }
                return myTBL法人名_;
            }
        }

        internal static System.Data.DataTable xTBL決算期
        {
            get
            {
                if (myIsLoaded_ == false)
                {
                    _Initialize();
                }
                return myTBL決算期_;
            }
        }

        internal static System.Data.DataTable xTBL事業名
        {
            get
            {
                if (myIsLoaded_ == false)
                {
                    _Initialize();
                }
                return myTBL事業名_;
            }
        }
        internal static System.Data.DataTable xTBL部門名
        {
            get
            {
                if (myIsLoaded_ == false)
                {
                    _Initialize();
                }
                return myTBL部門名_;
            }
        }
        internal static System.Data.DataTable xTBL担当者名
        {
            get
            {
                if (myIsLoaded_ == false)
                {
                    _Initialize();
                }
                return myTBL担当者名_;
            }
        }
        internal static System.Data.DataTable xTBL編集文字列
        {
            get
            {
                if (myIsLoaded_ == false)
                {
                    _Initialize();
                }
                return myTBL編集文字列_;
            }
        }
        internal static System.Data.DataTable xTBL機能操作権限
        {
            get
            {
                if (myIsLoaded_ == false)
                {
                    _Initialize();
                }
                return myTBL機能操作権限_;
            }
        }

        /// <summary>
        /// 機能操作の許可チェック
        /// </summary>
        /// <param name="AppID">アプリケーションID</param>
        /// <param name="機能名">機能名</param>
        /// <returns>許可されていれば true</returns>
        internal static bool xGet機能操作許可(string AppID, string 機能名)
        {
            bool flgReturn = false;
            DataRow[] rows = null;
            string strWhere = "";

            if (myIsLoaded_ == false)
            {
                _Initialize();
            }

            try
            {
                // Builds a DataTable filter expression, e.g. AppID='A1' and 機能名='Print'; the
                // operation counts as permitted when at least one cached row matches both values.
                strWhere = "AppID='" + AppID + "'";
                strWhere += " and 機能名='" + 機能名 + "'";

                rows = myTBL機能操作権限_.Select(strWhere);
                if ((rows.Length > 0))
                {
                    flgReturn = true;
                }
            }
            catch
            {
            }
            // Any exception from building or running the filter is swallowed, so errors read as
            // not permitted.
            return flgReturn;
        }

        /// <summary>
        /// The three queries must run in this order, because each one's IN list is built from the
        /// rows returned by the one before.
        /// </summary>
        private static void _Initialize()
        {
            clsRet Ret = new clsRet();

            DataTable tbl = null;
            clsClient Client = null;

            Client = new clsClient("ClientCache");

            System.Text.StringBuilder sb = null;
            string strMsg = "";

            string userid = "";
            string login法人コード = "";

            string normalBag = "";
            string ok法人code = "";

            // Read once per load: a user ID set in clsClientSession after loading is ignored until
            // xReload. Reading xCurrent法人コード also triggers clsClientInfo's own lazy load.
            userid = clsClientSession.xLoginUserID;
            login法人コード = clsClientInfo.xCurrent法人コード;

            //ログイン者の利用者グループ情報 TBL利用者グループ名
            strMsg = "利用者グループ情報を取得しています...";

            sb = new System.Text.StringBuilder();

            sb.Append("select * from TBL利用者グループ名");
            sb.Append(" where (無効区分 = '0'");
            // The date is clsClientInfo's yyyy/MM/dd string and is compared as text, which follows
            // date order only if the validity columns use the same zero-padded form. The
            // parentheses group the validity conditions, and the user code condition is ANDed
            // after them.
            sb.Append("   and 有効開始年月日 <= '" + clsUtil.xSanitizeSQL(clsClientInfo.xCurrentDate) + "'");
            sb.Append("   and 有効終了年月日 >= '" + clsUtil.xSanitizeSQL(clsClientInfo.xCurrentDate) + "')");
            sb.Append("   and 利用者コード= '" + clsUtil.xSanitizeSQL(userid) + "'");

            Ret = Client.xGetData(sb.ToString(), clsConstants.xDBType.Sys);


                // On failure the warning is shown and normalBag stays empty, but the following
                // queries still run.
                if (Ret.xIsError == true)
                {
                    strMsg = "TBL利用者グループ名の取得に失敗しました。";

                    MessageBox.Show(strMsg, "ClientCache", MessageBoxButtons.OK, MessageBoxIcon.Warning);
               }
                else
                {
                    tbl = Ret.xGetDataTable(0);

                    // Joins the group codes as a quoted, comma-separated list, e.g. rows G1 and G2
                    // give 'G1','G2'; a comma goes only before the second and later items, and
                    // each value passes through xSanitizeSQL.
                    for (int i = 0; i < tbl.Rows.Count ;i++ )
                    {
                        if (i > 0) {normalBag += ",";}

                        normalBag += "'" + clsUtil.xSanitizeSQL(tbl.Rows[i]["利用者グループコード"].ToString()) + "'";
                    }
                }


            //法人操作権限 TBL法人操作権限 利用者グループが操作可能な法人
            strMsg = "法人操作権限を取得しています...";

            sb = new System.Text.StringBuilder();

            sb.Append("select 法人コード from TBL法人操作権限");
            sb.Append(" where 利用者グループコード in(" + normalBag + ")");
            sb.Append("   and (無効区分 = '0'");
            sb.Append("   and 有効開始年月日 <= '" + clsUtil.xSanitizeSQL(clsClientInfo.xCurrentDate) + "'");
            sb.Append("   and 有効終了年月日 >= '" + clsUtil.xSanitizeSQL(clsClientInfo.xCurrentDate) + "')");
            // The grouping removes duplicate 法人コード values when several of the user's groups grant
            // the same corporation.
            sb.Append(" group by 法人コード");

            Ret = Client.xGetData(sb.ToString(), clsConstants.xDBType.Sys);

                if (Ret.xIsError == true)
                {
                    strMsg = "TBL法人操作権限の取得に失敗しました。";

                    MessageBox.Show(strMsg, "ClientCache", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    tbl = Ret.xGetDataTable(0);

                    // Same joining pattern as the group list, producing the IN list of permitted
                    // 法人コード values for the next query.
                    for (int i = 0; i < tbl.Rows.Count; i++)
                    {
                        if (i > 0) { ok法人code += ","; }

                        ok法人code += "'" + clsUtil.xSanitizeSQL(tbl.Rows[i]["法人コード"].ToString()) + "'";
                    }
                }

            //法人情報 TBL法人名 許可された法人
            strMsg = "法人情報を取得しています...";

            sb = new System.Text.StringBuilder();

            sb.Append("select * from TBL法人名");
            sb.Append(" where 法人コード in(" + ok法人code + ")");
            sb.Append("   and (無効区分 = '0'");
            sb.Append("   and 有効開始年月日 <= '" + clsUtil.xSanitizeSQL(clsClientInfo.xCurrentDate) + "'");
            sb.Append("   and 有効終了年月日 >= '" + clsUtil.xSanitizeSQL(clsClientInfo.xCurrentDate) + "')");
            sb.Append(" order by 法人コード");

            Ret = Client.xGetData(sb.ToString(), clsConstants.xDBType.Sys);

                if (Ret.xIsError == true)
                {
                    strMsg = "TBL法人名の取得に失敗しました。";

                    MessageBox.Show(strMsg, "ClientCache", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    // The table is replaced only when this query succeeds.
                    myTBL法人名_ = Ret.xGetDataTable(0);
                }

            if (login法人コード == "")
            {
                //ログイン法人は未確定
                myIsLoaded_ = true;
            }
            else
            {
                myIsLoaded_ = true;
            }
        }
    }
}
