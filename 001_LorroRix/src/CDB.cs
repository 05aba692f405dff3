/*
 * Wraps all access to a local, password-protected Jet .mdb database. PathDB creates the database
 * file from an embedded resource on first use and supplies the connection string, and each helper
 * opens its own connection with it. Reads go through HandleDBSelect; the GetListAll and
 * GetListUpdate queries pass their rows to GetListFromDB, which turns them into UserItem objects
 * keyed by guid. Writes use HandleDB for one statement or HandleDBComm for an all-or-nothing
 * batch. checkField and SetUserInfoToken add missing columns before use, and GetUserInfoLocalToken
 * loads the stored token from TUserInfo into CState.userShare and checks it with the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.IO;
using LorroRix.Model;
using System.Windows.Forms;

namespace LorroRix
{
    /// <summary>
    /// 数据库处理类
    /// </summary>
    class CDB
    {
        private static string pathDB = @"";

        /// <summary>
        /// The type parameters are named UserItem and DateTime, so inside this method those names
        /// mean the type arguments, not the model class or System.DateTime. The argument is not
        /// read and the result is always 0.
        /// </summary>
        public static int Get<UserItem, DateTime>(UserItem u)
        {


            return 0;

        }


        #region 数据库处理方法

        /// <summary>
        /// 获取数据库连接
        /// </summary>
        public static string PathDB
        {
            // This runs on every access, and each query helper reads it once per connection, so
            // the file check and any file creation happen every time a connection is made.
            get
            {
                // By default the database is DB.mdb in the folder given by
                // CMethod.GetDocumentPath. When CState.isTest is set, the working directory is
                // used instead.
                string path = Path.Combine(CMethod.GetDocumentPath(), "DB.mdb");
                if (CState.isTest)
                    path = Path.Combine(Environment.CurrentDirectory, "DB.mdb");
                // On first run, or after the file has been deleted, the embedded DB resource is
                // written out as a fresh database, so callers never meet a missing file. An
                // existing file is never overwritten.
                if (!File.Exists(path))
                {
                    File.WriteAllBytes(path, Properties.Resources.DB);
                }

                // The Data Source is the resolved path. The database password goes in the Jet
                // OLEDB:Database Password property, so the file is opened with that password.
                return @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source =" + path + ";Jet OLEDB:Database Password =NOTE123";
            }
        }

        /// <summary>
        /// 判断本地数据库字段是否为最新
        /// </summary>
        public static void checkField()
        {
            // Only the set of columns matters here. Fill builds the column schema even when the
            // table has no rows, and 'top 1' keeps the read small.
            string sql = "select top 1 * from [User]";
            DataTable dt = HandleDBSelect(sql);
            List<string> list = new List<string>();
            // If the select itself failed, HandleDBSelect returns a table with no columns, so both
            // ALTER statements get queued.
            if (!dt.Columns.Contains("done_time"))
            {
                list.Add("alter table [User] add column  done_time Time;");
            }   
            if (!dt.Columns.Contains("stick_time"))
            {
                list.Add("alter table [User] add column  stick_time Time;");
            }          
            // The queued statements run one by one on a single connection, without a transaction.
            if (list.Count > 0)
            {
                OleDbConnection conn2 = new OleDbConnection(CDB.PathDB);
                conn2.Open();
                // Any error ends the loop and is discarded. If the first ALTER fails, the second
                // is not tried and the caller gets no signal; the next checkField call sees the
                // column still missing and tries again.
                try
                {
                    foreach (string str in list)
                    {
                        OleDbCommand cmd2 = new OleDbCommand(str, conn2);
                        cmd2.ExecuteNonQuery();
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    conn2.Close();
                }
            }
        }

        /// <summary>
        ///获取所有信息,根据创建时间和日历回顾状态获取,仅是本地数据库操作
        /// </summary>
        /// <param name="start_time">开始时间</param>
        /// <param name="end_time">结束时间</param>
        /// <param name="state">事件状态</param>
        /// <returns>本地的数据</returns>
        public static Dictionary<string, UserItem> GetListAll(DateTime start_time, DateTime end_time, int state)
        {
            StringBuilder sbSql = new StringBuilder();
            // Jet date literals are wrapped in # and formatted as yyyy-MM-dd HH:mm:ss. Both bounds
            // are exclusive, so a row whose update_time equals start_time or end_time is left out.
            sbSql.Append(string.Format("select * from [User] where update_time > #{0:yyyy-MM-dd HH:mm:ss}# and update_time<  #{1:yyyy-MM-dd HH:mm:ss}#", start_time, end_time));
            // Only states 0, 1 and 2 add a filter; for example, state 2 appends ' and state =2'.
            // Any other value, such as -1, returns rows in every state.
            if (state >= 0 && state <= 2)
                sbSql.Append(" and state =" + state);
            return GetListFromDB(sbSql.ToString());
        }

        /// <summary>
        /// 获取所有信息.根据状态.排序获取,按置顶时间降序排序
        /// </summary>
        /// <param name="state">事件状态</param>
        /// <param name="asc">排序方式</param>
        /// <returns></returns>
        public static Dictionary<string, UserItem> GetListAll(int state, LorroRix.EnumClass.ESort asc)
        {
            StringBuilder sbSql = new StringBuilder();
            // '1=1' lets each optional condition below start with 'and', whichever of them apply.
            sbSql.Append("select * from [User] where 1=1 ");
            // With a signed-in uid, rows owned by that uid and rows with uid 0 are returned; for
            // example, myUid 42 gives 'and uid in (42,0) '. A uid of 0 or below adds no owner
            // filter.
            if (CState.userShare.myUid > 0)
                sbSql.AppendFormat("and uid in ({0},0) ", CState.userShare.myUid);
            // State 3 is outside this range, so it adds no state filter but still gets the
            // stick_time ordering below.
            if (state >= 0 && state <= 2)
                sbSql.Append(" and state =" + state);

            string ascEnum = "";
            // Maps the sort option to the second ORDER BY column. Only these six ESort values set
            // one.
            switch (asc)
            {
                case EnumClass.ESort.CreateTimeAsc:
                    ascEnum = "create_time asc"; break;
                case EnumClass.ESort.CreateTimeDesc:
                    ascEnum = "create_time desc"; break;
                case EnumClass.ESort.UpdateTimeDesc:
                    ascEnum = "update_time desc"; break;
                case EnumClass.ESort.UpdateTimeAsc:
                    ascEnum = "update_time asc"; break;
                case EnumClass.ESort.DoneTimeDesc:
                    ascEnum = "done_time desc"; break;
                case EnumClass.ESort.DoneTimeAsc:
                    ascEnum = "done_time asc"; break;
            }
            //只有这两个状态按置顶时间排序
            if (state == 0 || state == 3)
                sbSql.Append(" order by stick_time desc," + ascEnum);
            else
                sbSql.Append(" order by " + ascEnum);
            return GetListFromDB(sbSql.ToString());
        }

        /// <summary>
        /// 获取所有未更新到服务器的数据,仅是本地数据库操作
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, UserItem> GetListUpdate()
        {
            // Selects only rows whose Yes/No column isupdate is False. Rows then go through the
            // same guid de-duplication as the other list queries.
            return GetListFromDB("select * from [User] where  isupdate=False");
        }

        /// <summary>
        /// 表数据格转换
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private static Dictionary<string, UserItem> GetListFromDB(string str)
        {
            // A failed select gives an empty table, so the result is then an empty dictionary
            // rather than an exception.
            DataTable dt = HandleDBSelect(str);
            Dictionary<string, UserItem> dic = new Dictionary<string, UserItem>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                if (row != null)
                {
                    long uid;
                    // uid is read through the indexer, so the query must return a uid column. A
                    // null or unparsable value leaves uid at 0.
                    long.TryParse(row["uid"].ToString(), out uid);
                    // GetTableCol returns '' for a missing column or a null cell, so each TryParse
                    // below keeps its default (0 or DateTime.MinValue) when a value is missing.
                    string guid = GetTableCol(row, "guid");
                    string list_iduid = GetTableCol(row, "list_iduid");
                    string list_id = GetTableCol(row, "list_id");
                    string content = GetTableCol(row, "content");
                    DateTime create_time;
                    DateTime.TryParse(GetTableCol(row, "create_time"), out create_time);
                    DateTime update_time;
                    DateTime.TryParse(GetTableCol(row, "update_time"), out update_time);
                    DateTime update_timeNet;
                    DateTime.TryParse(GetTableCol(row, "update_timeNet"), out update_timeNet);
                    DateTime done_timeO;
                    int state;
                    int.TryParse(GetTableCol(row, "state"), out state);
                    // isdone records whether a stored done_time parsed. done_timeO only means
                    // something when it is true.
                    bool isdone = DateTime.TryParse(GetTableCol(row, "done_time"), out done_timeO);
                    DateTime? stick_time = TimeCov.ToDateTimeCanNull(GetTableCol(row, "stick_time"));

                    //归档时间
                    DateTime? done_time = null;
                    // done_time is chosen in this order: the stored done_time if it parsed;
                    // otherwise, for rows in the Done state, update_timeNet (DateTime.MinValue if
                    // that also failed to parse); any other state leaves it null.
                    if (isdone)
                        done_time = done_timeO;
                    else
                    {
                        if (state == (int)EnumClass.EContentState.Done)
                        {
                            done_time = update_timeNet;
                        }
                    }
                    UserItem c = new UserItem(create_time, update_time, content, uid, guid, list_iduid, list_id, update_timeNet, state, done_time, stick_time);
                    //如果之前的值时间更晚,则采用之前的数据
                    if (!dic.ContainsKey(guid))
                        dic.Add(guid, c);
                    else
                    {
                        // Rows with the same guid collapse to one entry. The later
                        // client_update_time wins, and when the times are equal the row read first
                        // stays.
                        if (dic[guid].client_update_time < c.client_update_time)
                            dic[guid] = c;
                    }
                }
            }
            return dic;

        }

        /// <summary>
        /// 处理数据库返回的数据
        /// </summary>
        /// <param name="str"></param>
        /// <param name="isWriteLog">是否写入日志</param>
        /// <returns></returns>
        public static bool HandleDB(string str,bool isWriteLog=true)
        {
            // Each call uses its own connection, opened inside the try so that an open failure is
            // reported the same way as a statement failure.
            OleDbConnection conn = new OleDbConnection(CDB.PathDB);
            OleDbCommand cmd = new OleDbCommand(str, conn);
            try
            {
                conn.Open();
                int i = cmd.ExecuteNonQuery();
                // Returns true only for a positive affected-row count. An UPDATE or DELETE that
                // matches nothing, or a schema statement, returns false even though it ran without
                // error.
                return i > 0;

            }
            catch (Exception e)
            {
                // When CState.IsAttached is set, the error text is also shown in a message box.
                // Logging can be turned off with isWriteLog.
                if (CState.IsAttached)
                    MessageBox.Show(e.Message);
                if (isWriteLog)
                    WriteLog.Write("db handle",e);
                return false;
             
            }
            finally
            {
                conn.Close();

            }

        }

        /// <summary>
        /// /事务组控制
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool HandleDBComm(List<string> list)
        {
            // The connection is opened before the try, so an open failure reaches the caller as an
            // exception instead of a false result.
            OleDbConnection conn = new OleDbConnection(CDB.PathDB);
            conn.Open();
            OleDbCommand comm = new OleDbCommand();
            comm.Connection = conn;

            // One transaction covers the whole list. Either every statement commits, or after the
            // first exception none of them do.
            comm.Transaction = conn.BeginTransaction();
            try
            {
                for (int i = 0; i < list.Count; i++)
                {
                    string str = list[i];
                    // Entries whose trimmed length is 0 or 1, such as blank lines or a lone ';',
                    // are skipped. A null entry throws inside the try and rolls the batch back.
                    if (str.Trim().Length > 1)
                    {
                        comm.CommandText = str;
                        comm.ExecuteNonQuery();
                    }
                }

                comm.Transaction.Commit();

                return true;
            }
            catch (Exception)
            {//有异常则回滚
                comm.Transaction.Rollback();
            }
            finally
            {
                conn.Close();
            }
            // Reached only after a rollback.
            return false;


        }


        /// <summary>
        /// 处理数据库返回的有返回值的查询
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static DataTable HandleDBSelect(string str,bool isWriteLog=true)
        {
            // The adapter opens and closes the connection itself around Fill.
            try
            {
                OleDbConnection conn = new OleDbConnection(CDB.PathDB);
                OleDbDataAdapter da = new OleDbDataAdapter(str, conn);
                DataTable dt = new DataTable();
                da.Fill(dt);
                return dt;           

            }
            catch (Exception e)
            {
                if(isWriteLog)
                WriteLog.Write("db select",e);
                // On failure it returns a new table with no columns and no rows. Callers read this
                // as no data: Rows.Count is 0 and Columns.Contains is false.
                return new DataTable();
            }

        }

        /// <summary>
        /// 获取本地用户信息
        /// </summary>
        /// <returns>连接到服务器返回true,不能返回false</returns>
        public static bool GetUserInfoLocal()
        {
            // enabled ends up equal to the result of the token check. While the check runs it
            // reads false, because GetUserInfoLocalToken clears it first.
            CState.userShare.enabled = GetUserInfoLocalToken();
            return CState.userShare.enabled;

        }


        public static bool GetUserInfoLocalToken()
        {
            // This method never sets enabled to true itself. Calling it directly leaves the user
            // disabled even on success; only GetUserInfoLocal copies a true result back.
            CState.userShare.enabled = false;
            string sql = "select * from [TUserInfo]";
            DataTable dt = HandleDBSelect(sql);

            // Only the first row of TUserInfo is used; SetUserInfoToken keeps the table to a
            // single row.
            if (dt.Rows.Count > 0)
            {
                // string.Format turns a DBNull cell into '', so a null or blank token counts as
                // not signed in. A table without a token column is treated the same way.
                if (dt.Columns.Contains("token") && !string.IsNullOrWhiteSpace( string.Format("{0}", dt.Rows[0]["token"])))   // 验证数据库结构
                {
                    CState.userShare.token = string.Format("{0}", dt.Rows[0]["token"]);
                    CState.userShare.nickname = string.Format("{0}", dt.Rows[0]["nickname"]);
                    // uid must be numeric here. A blank or non-numeric value makes Convert.ToInt64
                    // throw out of this method.
                    CState.userShare.myUid = Convert.ToInt64( string.Format("{0}", dt.Rows[0]["uid"]));

                    //验证token是否有效
                    int code = 0;
                    bool? re = CDBNetV2.CheckToken(out code);
                    // Server code 10701 causes exactly one repeat of the check. The second result
                    // is used whatever code it returns.
                    if (code == 10701)
                    {
                        re = CDBNetV2.CheckToken(out code);
                    }
                    // re has three values. null means no answer, and the loaded fields are kept.
                    // false means the token was rejected. true means the token is valid and the
                    // vip days are fetched.
                    if (re != null)
                    {
                        if (re == false)
                        {
                            // A rejected token clears the nickname and uid but leaves
                            // CState.userShare.token as it was loaded.
                            CState.userShare.nickname = "";
                            CState.userShare.myUid = 0;
                            return false;
                        }
                        else CState.frmViewModelEntity.mVipDays = CDBNetV2.vip_days();
                    }
                    else
                    {
                        //提示无网络不能连接成功
                        return false;
                    }
                    return true;                   
                }
            }
            // Reached when there is no row or no usable token.
            return false;

        }


        /// <summary>
        /// Returns '' when the column is missing. rowIndex is not range-checked, so it must be less
        /// than dt.Rows.Count.
        /// </summary>
        private static string GetTableCol(DataTable dt, int rowIndex, string colText)
        {
            if (dt.Columns.Contains(colText))
                return dt.Rows[rowIndex][colText].ToString();
            return "";
        }
        private static string GetTableCol(DataRow r, string colText)
        {
            // Same contract for a single row: a missing column and a DBNull cell both give ''.
            if (r.Table.Columns.Contains(colText))
                return r[colText].ToString();
            return "";
        }


        /// <summary>
        /// 设置本地用户信息表,不存在则创建
        /// </summary>
        /// <param name="userShare">用户对象,包括返回字段</param>
        public static bool SetUserInfo(UserOpenShare userShare)
        {
            // Passes straight through to SetUserInfoToken.
            return CDB.SetUserInfoToken(userShare);
        }
        public static bool SetUserInfoToken(UserOpenShare userShare)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // Values are stored as ready-made SQL literals. Text fields have their quotes doubled
            // by EscapeSql, and the numeric uid is also written as a quoted literal, for example
            // '42'.
            dic.Add("nickname", string.Format("'{0}'", EscapeSql(userShare.nickname)));
            dic.Add("uid", string.Format("'{0}'", userShare.myUid));
            dic.Add("token", string.Format("'{0}'", EscapeSql(userShare.token)));

            //10.5.1增加
            bool exist1 = ExistColumn("TUserInfo", "token");
            // Adds the token column when the table lacks it, before the insert below names that
            // column. HandleDB's false result for this ALTER is ignored.
            if (!exist1)
            {
                string str1 = "alter table TUserInfo add [token] varchar(255)";
                HandleDB(str1);
            }

            StringBuilder sbCols = new StringBuilder();
            StringBuilder sbVals = new StringBuilder();
            foreach (var item in dic)
            {
                // Keys and values come from the same enumeration, so each column stays paired with
                // its value whatever order the dictionary yields.
                sbCols.AppendFormat("{0},", item.Key);
                sbVals.AppendFormat("{0},", item.Value);
            }

            // Drops the trailing comma, so 'nickname,uid,token,' becomes 'nickname,uid,token'. The
            // dictionary always has three entries, so neither builder is empty here.
            sbCols.Remove(sbCols.Length - 1, 1);
            sbVals.Remove(sbVals.Length - 1, 1);
            // All existing rows are deleted first, so TUserInfo holds at most one user. The
            // delete's result is not checked, and if the insert then fails the table is left
            // empty.
            CDB.HandleDB("delete * from [TUserInfo]");
            string insertstr = string.Format("insert into [TUserInfo]({0}) values({1})", sbCols.ToString(), sbVals.ToString());
            return CDB.HandleDB(insertstr);
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote, so O'Neil becomes O''Neil. null passes through unchanged,
            // and string.Format then writes it as the empty literal ''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 查询某列是否存在
        /// </summary>
        /// <param name="table_name"></param>
        /// <param name="column_name"></param>
        /// <returns></returns>
        private static bool ExistColumn(string table_name, string column_name)
        {
            bool exist = false;
            OleDbConnection conn = new OleDbConnection(CDB.PathDB);
            try
            {
                conn.Open();
                // The restriction array order is catalog, schema, table, column. Only the table is
                // fixed, so one row comes back for each column of table_name.
                DataTable dataTable = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new Object[] { null, null, table_name, null });

                //获取表结构
                foreach (DataRow row in dataTable.Rows)
                {
                    string name = row["COLUMN_NAME"].ToString();
                    // Column names are compared exactly, including case.
                    if (name == column_name)
                    {
                        exist = true;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are shown when CState.IsAttached is set and are always logged. The method
                // then reports the column as missing.
                if (CState.IsAttached)
                    MessageBox.Show(e.Message);
                WriteLog.Write("db handle", e);
            }
            finally
            {
                conn.Close();
            }

            return exist;
        }

        /// <summary>
        /// 获取某表结构信息
        /// </summary>
        /// <param name="table_name"></param>
        private static void column_info(string table_name)
        {
            OleDbConnection conn = new OleDbConnection(CDB.PathDB);
            try
            {
                conn.Open();
                DataTable dataTable = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new Object[] { null, null, table_name, null });

                //获取表结构
                List<ColumnsInfo> ColumnsInfoList = new List<ColumnsInfo>();
                foreach (DataRow row in dataTable.Rows)
                {
                    ColumnsInfo ColumnsInfo = new ColumnsInfo();
                    ColumnsInfo.name = row["COLUMN_NAME"].ToString();
                    // DATA_TYPE holds the OleDbType code as a number and is mapped to a C# type
                    // name. Every code not listed falls back to 'string'.
                    int t = int.Parse(row["DATA_TYPE"].ToString());
                    string type = "string";
                    switch (t)
                    {
                        case (int)OleDbType.SmallInt:
                            type = "int";
                            break;
                        case (int)OleDbType.Integer:
                            type = "int";
                            break;
                        case (int)OleDbType.Single:
                            type = "Single";
                            break;
                        case (int)OleDbType.Double:
                            type = "double";
                            break;
                        case (int)OleDbType.Currency:
                            type = "decimal";
                            break;
                        case (int)OleDbType.Date:
                            type = "DateTime";
                            break;
                        case (int)OleDbType.Boolean:
                            type = "bool";
                            break;
                        case (int)OleDbType.UnsignedTinyInt:
                            type = "byte";
                            break;
                        case (int)OleDbType.Guid:
                            type = "string";
                            break;
                        case (int)OleDbType.WChar:
                            type = "string";
                            break;
                        case (int)OleDbType.Numeric:
                            type = "decimal";
                            break;
                        case (int)OleDbType.Binary:
                            type = "string";
                            break;
                        default:
                            type = "string";
                            break;
                    }
                    ColumnsInfo.type = type;
                    // CHARACTER_MAXIMUM_LENGTH is DBNull for non-text columns, which ToString
                    // turns into ''.
                    ColumnsInfo.length = row["CHARACTER_MAXIMUM_LENGTH"].ToString();
                    // IS_NULLABLE is parsed as a boolean and stored as 'True' or ''.
                    ColumnsInfo.isnull = bool.Parse(row["IS_NULLABLE"].ToString()) ? "True" : "";
                    ColumnsInfo.description = row["DESCRIPTION"].ToString();
                    ColumnsInfo.identity = false;
                    ColumnsInfoList.Add(ColumnsInfo);
                }

                //给表结构添加自增长
                dataTable = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Primary_Keys, null);
                // Primary_Keys is fetched for every table (null restrictions) and filtered here by
                // TABLE_NAME. Matching columns get identity = true.
                foreach (DataRow row in dataTable.Rows)
                {
                    //填充主键字段
                    if (table_name == row["TABLE_NAME"].ToString())
                    {
                        for (int i = 0; i < ColumnsInfoList.Count; i++)
                        {
                            if (ColumnsInfoList[i].name == row["COLUMN_NAME"].ToString())
                            {
                                ColumnsInfoList[i].identity = true;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (CState.IsAttached)
                    MessageBox.Show(e.Message);
                WriteLog.Write("db handle", e);
            }
            finally
            {
                conn.Close();
            }
        }

        #endregion
        /// <summary>
        /// 为表结构设置用的
        /// </summary>
        private class ColumnsInfo
        {
            /// <summary>
            /// Describes one column as gathered by column_info. Every value except identity is kept
            /// as text.
            /// </summary>
            public string name { get; set; }
            public string type { get; set; }
            public string length { get; set; }
            public string isnull { get; set; }
            public string description { get; set; }
            public bool identity { get; set; }
        }

    }

}
