/*
 * Reads and writes the local database tables for tags, plans, boards, board window settings, list
 * items and the board sort order, using SQL text in the OleDb dialect that takes #…# date
 * literals, [bracketed] names, "delete *" and format(). Insert statements collect column/value
 * pairs in a Dictionary and join keys and values in one pass. Update statements are joined from
 * CDBNew.GetPair pieces, and every statement runs through CDB.HandleDB or CDB.HandleDBSelect. The
 * query methods read rows for uid 0 plus the logged-in user (CState.userShare.myUid) into
 * dictionaries keyed by id. CreatePlanTask joins these pieces: it loads plans, asks
 * GetIsPlanNeedCreateList whether each is due today, then inserts a list item and saves the plan's
 * note time. ChangeUid moves uid-0 rows to the user after login, and ChangeDataAndCreateTable
 * creates missing tables and imports rows from the [User] table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using System.Data;
using System.Windows;

namespace LorroRix
{
    /// <summary>
    /// Holds no instance state of its own; apart from the static calendar below, every method works
    /// from its arguments, CState and the database, so any instance gives the same results.
    /// </summary>
    public class CDBV3
    {
        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        private static string SqlText(object value)
        {
            // string.Format turns a null value into an empty string, so null gives '' rather than
            // an exception. Each single quote is doubled, so it's becomes it''s; the caller must
            // still add the surrounding quotes.
            return string.Format("{0}", value).Replace("'", "''");
        }

        #region "标签"
        /// <summary>
        /// 创建TAG
        /// </summary>
        public bool CreateTag(LorroRix.Model.ModelTag item)
        {
            StringBuilder sbSql = new StringBuilder();
            StringBuilder sbKey = new StringBuilder();
            StringBuilder sbVal = new StringBuilder();
            // Keys and values are appended in the same loop from the same pair, so the column list
            // and the value list always line up, whatever order the dictionary yields.
            Dictionary<string, string> dicSet = new Dictionary<string, string>();
            sbSql.AppendFormat("insert into [TTag] ");

            // The uid always comes from the logged-in user (0 when none), not from item.uid, and
            // it is written as a bare number.
            dicSet.Add("uid", string.Format("{0}", CState.userShare.myUid));
            dicSet.Add("tag_id", string.Format("'{0}'", SqlText(item.tag_id)));
            // A null time becomes the SQL keyword NULL; any other value is wrapped in # so the
            // text is read as a date literal.
            dicSet.Add("create_time", item.create_timeEx == null ? "NULL" : "#" + TimeCov.ToDateTimeStr(item.create_timeEx, true) + "#");
            dicSet.Add("modify_time", item.modify_timeEx == null ? "NULL" : "#" + TimeCov.ToDateTimeStr(item.modify_timeEx, true) + "#");
            // tag_name is escaped here with Replace rather than SqlText, so it must not be null or
            // a NullReferenceException is thrown before any SQL runs.
            dicSet.Add("tag_name", string.Format("'{0}'", item.tag_name.Replace("'", "''")));
            dicSet.Add("state", string.Format("'{0}'", item.state));

            // A comma is written before every pair except the first, which is detected by sbKey
            // still being empty. With only uid 5 and tag_id abc this would yield (uid,tag_id)
            // values (5,'abc').
            foreach (KeyValuePair<string, string> kv in dicSet)
            {
                if (sbKey.Length > 0)
                {
                    sbKey.AppendFormat(",");
                    sbVal.AppendFormat(",");
                }
                // The key is passed as a format string; the column names used here contain no
                // braces, so they are appended unchanged.
                sbKey.AppendFormat(kv.Key);
                sbVal.Append(kv.Value);
            }
            sbSql.AppendFormat("({0}) values ({1})", sbKey, sbVal);
            // The return value is whatever CDB.HandleDB reports for the statement.
            return CDB.HandleDB(sbSql.ToString(), true);
        }

        /// <summary>
        /// 修改TAG
        /// </summary>
        public bool ModifyTag(LorroRix.Model.ModelTag item)
        {
            // Every column except tag_id is rewritten, including uid, which is set to the
            // logged-in user. The row is found by tag_id alone, so an item with no matching row
            // changes nothing.
            string strSql = "update [TTag] set " +
                CDBNew.GetPair("uid", CState.userShare.myUid) +
                "," + CDBNew.GetPair("create_time", item.create_timeEx) +
                "," + CDBNew.GetPair("modify_time", item.modify_timeEx) +
                "," + CDBNew.GetPair("tag_name", item.tag_name) +
                "," + CDBNew.GetPair("state", item.state) +
                string.Format(" where tag_id='{0}'", SqlText(item.tag_id));

            return CDB.HandleDB(strSql, true);
        }

        /// <summary>
        /// 删除标签,pid=tag_id
        /// </summary>
        public bool DeleteTag(LorroRix.Model.ModelTag item, bool isDelLoc)
        {
            string strSql = "";
            // With isDelLoc the row is removed; otherwise it is kept and only modify_time and
            // state are written, so the caller must already have set the state it wants stored.
            if (isDelLoc)
            {
                strSql = string.Format("delete * from [TTag] where [tag_id]='{0}'", SqlText(item.tag_id));
            }
            else
            {
                strSql = "update [TTag] set " +
                CDBNew.GetPair("modify_time", item.modify_timeEx) + "," +
                CDBNew.GetPair("state", item.state) + string.Format(" where tag_id='{0}'", SqlText(item.tag_id));
            }
            return CDB.HandleDB(strSql, true);
        }

        /// <summary>
        /// 删除标签s,pid=tag_id
        /// </summary>
        public bool DeleteTags(List<string> listIDs)
        {
            // A null or empty list returns true without running any SQL.
            if (listIDs == null || listIDs.Count == 0) return true;
            // Each id is escaped and the ids are joined by ',' inside one pair of quotes, so ids a
            // and b give in ('a','b').
            string strSql = string.Format("delete * from [TTag] where [tag_id] in ('{0}')", string.Join("','", listIDs.Select(id => SqlText(id))));
            return CDB.HandleDB(strSql, true);
        }
        #endregion

        #region "计划"

        /// <summary>
        /// 创建
        /// </summary>
        public bool CreatePlan(LorroRix.Model.ModelPlan item)
        {
            StringBuilder sbSql = new StringBuilder();
            StringBuilder sbKey = new StringBuilder();
            StringBuilder sbVal = new StringBuilder();
            Dictionary<string, string> dicSet = new Dictionary<string, string>();
            sbSql.AppendFormat("insert into [TPlan] ");

            dicSet.Add("uid", string.Format("{0}", CState.userShare.myUid));
            // plan_id is the key later used by ModifyPlan, DeletePlan and the in-memory
            // dictionaries.
            dicSet.Add("plan_id", string.Format("'{0}'", SqlText(item.plan_id)));
            dicSet.Add("create_time", item.create_timeEx == null ? "NULL" : "#" + TimeCov.ToDateTimeStr(item.create_timeEx, true) + "#");
            dicSet.Add("modify_time", item.modify_timeEx == null ? "NULL" : "#" + TimeCov.ToDateTimeStr(item.modify_timeEx, true) + "#");
            dicSet.Add("plan_name", string.Format("'{0}'", item.plan_name.Replace("'", "''")));
            // plan_create_note_time holds the time of the last list item created from this plan;
            // GetIsPlanNeedCreateList compares its date with today.
            dicSet.Add("plan_create_note_time", item.plan_create_note_time == null ? "NULL" : "#" + TimeCov.ToDateTimeStr(item.plan_create_note_time, true) + "#");
            dicSet.Add("state", string.Format("'{0}'", item.state));
            // plan_type selects the branch in GetIsPlanNeedCreateList, and plan_rule holds the
            // comma-separated values that branch parses.
            dicSet.Add("plan_type", string.Format("'{0}'", item.plan_type));
            dicSet.Add("plan_rule", string.Format("'{0}'", SqlText(item.plan_rule)));
            // tag_list is stored as JSON text from CMethod.SerializeJson; GetAllPlan reads it back
            // with CMethod.DeserializeJson.
            dicSet.Add("tag_list", string.Format("'{0}'", SqlText(CMethod.SerializeJson(item.tag_list))));

            foreach (KeyValuePair<string, string> kv in dicSet)
            {
                if (sbKey.Length > 0)
                {
                    sbKey.AppendFormat(",");
                    sbVal.AppendFormat(",");
                }
                sbKey.AppendFormat(kv.Key);
                sbVal.Append(kv.Value);
            }
            sbSql.AppendFormat("({0}) values ({1})", sbKey, sbVal);

            return CDB.HandleDB(sbSql.ToString(), true);
        }

        /// <summary>
        /// 修改
        /// </summary>
        public bool ModifyPlan(LorroRix.Model.ModelPlan item)
        {
            // plan_create_note_time is included so that CreatePlanTask, which sets it before
            // calling here, stores the time that stops a second item from being created on the
            // same day.
            string strSql = "update [TPlan] set " +
            CDBNew.GetPair("uid", CState.userShare.myUid) +
            "," + CDBNew.GetPair("create_time", item.create_timeEx) +
            "," + CDBNew.GetPair("modify_time", item.modify_timeEx) +
            "," + CDBNew.GetPair("plan_create_note_time", item.plan_create_note_time) +
            "," + CDBNew.GetPair("plan_name", item.plan_name) +
            "," + CDBNew.GetPair("state", item.state) +
            "," + CDBNew.GetPair("plan_type", item.plan_type) +
            "," + CDBNew.GetPair("plan_rule", item.plan_rule) +
            "," + CDBNew.GetPair("tag_list", CMethod.SerializeJson(item.tag_list)) +
            string.Format(" where plan_id='{0}'", SqlText(item.plan_id));

            return CDB.HandleDB(strSql, true);
        }

        /// <summary>
        /// 删除
        /// </summary>
        public bool DeletePlan(LorroRix.Model.ModelPlan item, bool isDelLoc)
        {
            string strSql = "";
            // The soft delete writes uid, both times, the name and the state, which is more than
            // the tag, board and list soft deletes write.
            if (isDelLoc)
            {
                strSql = string.Format("delete * from [TPlan] where [plan_id]='{0}'", SqlText(item.plan_id));
            }
            else
            {
                strSql = "update [TPlan] set " +
                CDBNew.GetPair("uid", CState.userShare.myUid) +
                "," + CDBNew.GetPair("create_time", item.create_timeEx) +
                "," + CDBNew.GetPair("modify_time", item.modify_timeEx) +
                "," + CDBNew.GetPair("plan_name", item.plan_name) +
                "," + CDBNew.GetPair("state", item.state) +
                string.Format(" where plan_id='{0}'", SqlText(item.plan_id));
            }
            return CDB.HandleDB(strSql, true);
        }

        /// <summary>
        /// 删除
        /// </summary>
        public bool DeletePlans(List<string> listIDs)
        {
            if (listIDs == null || listIDs.Count == 0) return true;
            // Same IN-list build as DeleteTags: each id is escaped and quoted, and an empty list
            // returns true without running SQL.
            string strSql = string.Format("delete * from [TPlan] where [plan_id] in ('{0}')", string.Join("','", listIDs.Select(id => SqlText(id))));
            return CDB.HandleDB(strSql, true);
        }
        #endregion

        #region "看板"

        /// <summary>
        /// 创建
        /// </summary>
        public bool CreateBoard(LorroRix.Model.ModelBoard item)
        {
            StringBuilder sbSql = new StringBuilder();
            StringBuilder sbKey = new StringBuilder();
            StringBuilder sbVal = new StringBuilder();
            Dictionary<string, string> dicSet = new Dictionary<string, string>();
            sbSql.AppendFormat("insert into [TBoard] ");

            dicSet.Add("uid", string.Format("{0}", CState.userShare.myUid));
            dicSet.Add("board_id", string.Format("'{0}'", SqlText(item.board_id)));
            dicSet.Add("create_time", item.create_timeEx == null ? "NULL" : "#" + TimeCov.ToDateTimeStr(item.create_timeEx, true) + "#");
            dicSet.Add("modify_time", item.modify_timeEx == null ? "NULL" : "#" + TimeCov.ToDateTimeStr(item.modify_timeEx, true) + "#");
            // board_name and board_filter_rule are escaped with Replace and must not be null;
            // list_sort_result goes through string.Format first, so a null there becomes ''.
            dicSet.Add("board_name", string.Format("'{0}'", item.board_name.Replace("'", "''")));
            dicSet.Add("board_filter_rule", string.Format("'{0}'", item.board_filter_rule.Replace("'", "''")));
            dicSet.Add("list_sort_result", string.Format("'{0}'", string.Format("{0}", item.list_sort_result).Replace("'", "''")));
            dicSet.Add("state", string.Format("'{0}'", item.state));

            foreach (KeyValuePair<string, string> kv in dicSet)
            {
                if (sbKey.Length > 0)
                {
                    sbKey.AppendFormat(",");
                    sbVal.AppendFormat(",");
                }
                sbKey.Append(kv.Key);
                sbVal.Append(kv.Value);
            }
            sbSql.AppendFormat("({0}) values ({1})", sbKey, sbVal);

            return CDB.HandleDB(sbSql.ToString(), true);
        }

        /// <summary>
        /// 修改
        /// </summary>
        public bool ModifyBoard(LorroRix.Model.ModelBoard item)
        {
            // Every column except board_id is rewritten from the item, with uid set to the
            // logged-in user.
            string strSql = "update [TBoard] set " +
            CDBNew.GetPair("uid", CState.userShare.myUid) +
            "," + CDBNew.GetPair("create_time", item.create_timeEx) +
            "," + CDBNew.GetPair("modify_time", item.modify_timeEx) +
            "," + CDBNew.GetPair("board_name", item.board_name) +
            "," + CDBNew.GetPair("board_filter_rule", item.board_filter_rule) +
            "," + CDBNew.GetPair("list_sort_result", item.list_sort_result) +
            "," + CDBNew.GetPair("state", item.state) +
            string.Format(" where board_id='{0}'", SqlText(item.board_id));
            return CDB.HandleDB(strSql, true);
        }

        /// <summary>
        /// 删除
        /// </summary>
        public bool DeleteBoard(LorroRix.Model.ModelBoard item, bool isDelLoc)
        {
            string strSql = "";
            // With isDelLoc the row is removed; otherwise only modify_time and the item's state
            // are written.
            if (isDelLoc)
            {
                strSql = string.Format("delete * from [TBoard] where [board_id]='{0}'", SqlText(item.board_id));
            }
            else
            {
                strSql = "update [TBoard] set " +
                CDBNew.GetPair("modify_time", item.modify_timeEx) +
                "," + CDBNew.GetPair("state", item.state) +
                string.Format(" where board_id='{0}'", SqlText(item.board_id));
            }
            return CDB.HandleDB(strSql, true);
        }

        /// <summary>
        /// 删除
        /// </summary>
        public bool DeleteBoards(List<string> listIDs)
        {
            if (listIDs == null || listIDs.Count == 0) return true;
            // Same IN-list build as DeleteTags; an empty list returns true without running SQL.
            string strSql = string.Format("delete * from [TBoard] where [board_id] in ('{0}')", string.Join("','", listIDs.Select(id => SqlText(id))));
            return CDB.HandleDB(strSql, true);
        }
        #endregion

        #region "十大看板参数设置"

        /// <summary>
        /// 创建
        /// </summary>
        public bool CreateBoardSet(LorroRix.Model.ModelBoardSetting item)
        {
            StringBuilder sbSql = new StringBuilder();
            StringBuilder sbKey = new StringBuilder();
            StringBuilder sbVal = new StringBuilder();
            Dictionary<string, string> dicSet = new Dictionary<string, string>();
            // TBoardLocSet has no uid column, so settings are keyed by board_id alone and
            // GetAllBoardSetting reads them without any user filter.
            sbSql.AppendFormat("insert into [TBoardLocSet] ");

            dicSet.Add("board_id", string.Format("'{0}'", SqlText(item.board_id)));
            dicSet.Add("winMode", string.Format("'{0}'", item.WinMode));
            dicSet.Add("winOpacity", string.Format("'{0}'", item.Opacity));
            // The colours are written through their ToString text; GetAllBoardSetting turns that
            // text back into colours with CState.CvtStr2Color.
            dicSet.Add("winBackground", string.Format("'{0}'", item.BkgColor));
            dicSet.Add("FontSize", string.Format("'{0}'", item.FontSize));
            dicSet.Add("FontInterval", string.Format("'{0}'", item.FontInterval));
            dicSet.Add("Font", string.Format("'{0}'", SqlText(item.Font)));
            dicSet.Add("FontColor", string.Format("'{0}'", item.FontColor));
            // The two flags are stored as 1 or 0, and GetAllBoardSetting reads them back as true
            // only when the text is exactly "1".
            dicSet.Add("Sorption", item.Sorption ? "1" : "0");
            dicSet.Add("Hide", item.Hide ? "1" : "0");
            foreach (KeyValuePair<string, string> kv in dicSet)
            {
                if (sbKey.Length > 0)
                {
                    sbKey.AppendFormat(",");
                    sbVal.AppendFormat(",");
                }
                sbKey.AppendFormat(kv.Key);
                sbVal.Append(kv.Value);
            }
            sbSql.AppendFormat("({0}) values ({1})", sbKey, sbVal);
            return CDB.HandleDB(sbSql.ToString(), true);
        }

        /// <summary>
        /// 修改
        /// </summary>
        public bool ModifyBoardSet(LorroRix.Model.ModelBoardSetting item)
        {
            // The row is found by board_id; the colours are passed as their ToString text,
            // matching what CreateBoardSet stores.
            string strSql = "update [TBoardLocSet] set " +
            CDBNew.GetPair("winMode", item.WinMode) +
            "," + CDBNew.GetPair("winOpacity", item.Opacity) +
            "," + CDBNew.GetPair("winBackground", item.BkgColor.ToString()) +
            "," + CDBNew.GetPair("FontSize", item.FontSize) +
            "," + CDBNew.GetPair("FontInterval", item.FontInterval) +
            "," + CDBNew.GetPair("Font", item.Font) +
            "," + CDBNew.GetPair("FontColor", item.FontColor.ToString()) +
            "," + CDBNew.GetPair("Sorption", item.Sorption) +
            "," + CDBNew.GetPair("Hide", item.Hide) +
            string.Format(" where board_id='{0}'", SqlText(item.board_id));
            return CDB.HandleDB(strSql, true);
        }
        #endregion

        #region "列表"
        /// <summary>
        /// 创建ADO
        /// </summary>
        public bool CreateList(List<LorroRix.Model.ModelList> items)
        {
            // The batch overload uses its own OleDb connection on CDB.PathDB rather than
            // CDB.HandleDB, so each row is added through a DataTable instead of separate SQL
            // strings.
            using (OleDbConnection oleConn = new OleDbConnection(CDB.PathDB))
            {
                oleConn.Open();
                // The condition 0=1 returns no rows, so Fill only gives the DataTable TList's
                // columns to build new rows on.
                OleDbDataAdapter adapter = new OleDbDataAdapter("select * from TList where 0=1", oleConn);
                OleDbCommandBuilder builder = new OleDbCommandBuilder(adapter);

                System.Data.DataTable data = new System.Data.DataTable();
                adapter.Fill(data);
                //插入data 数据
                for (int i = 0; i < items.Count; i++)
                {
                    DataRow row = data.NewRow();
                    // Unlike GetInsertSql, each row keeps the item's own uid rather than the
                    // logged-in user's.
                    row["uid"] = items[i].uid;
                    row["list_id"] = items[i].list_id;
                    row["content"] = items[i].content;
                    row["plan_id"] = items[i].plan_id;
                    row["tag_list"] = string.Format("{0}", CMethod.SerializeJson(items[i].tag_list));

                    row["state"] = items[i].state;
                    // create_timeEx and modify_timeEx must both have values; .Value on a null one
                    // throws InvalidOperationException and no rows are written.
                    row["create_time"] = items[i].create_timeEx.Value.ToString("yyyy-MM-dd HH:mm:ss");
                    row["modify_time"] = items[i].modify_timeEx.Value.ToString("yyyy-MM-dd HH:mm:ss");
                    // A missing done time, or one whose year is 1970 or earlier, is replaced by a
                    // fixed fallback time. A default DateTime (year 1) is replaced as well.
                    row["done_time"] = (items[i].done_timeEx.HasValue && items[i].done_timeEx.Value.Year > 1970) ? items[i].done_timeEx : DateTime.Parse("1970-01-01 08:00:01");
                    row["stick_time"] = (items[i].stick_timeEx.HasValue && items[i].stick_timeEx.Value.Year > 1970) ? items[i].stick_timeEx : DateTime.Parse("1970-01-01 08:00:01");
                    data.Rows.Add(row);
                }
                // Update writes every row added above with the commands the builder derives from
                // the select; an error from Open, Fill or Update escapes as an exception.
                adapter.UpdateCommand = builder.GetUpdateCommand();
                adapter.Update(data);
            }
            // Reaching this line means the batch went through, so the method reports true and
            // never returns false.
            return true;
        }

        /// <summary>
        /// 创建
        /// </summary>
        public bool CreateList(LorroRix.Model.ModelList item)
        {
            // The single-item path builds the statement with GetInsertSql and runs it through
            // CDB.HandleDB.
            string strSql = GetInsertSql(item);
            return CDB.HandleDB(strSql, true);
        }

        /// <summary>
        /// 生成插入SQL
        /// </summary>
        private string GetInsertSql(LorroRix.Model.ModelList item)
        {
            StringBuilder sbSql = new StringBuilder();
            StringBuilder sbKey = new StringBuilder();
            StringBuilder sbVal = new StringBuilder();
            Dictionary<string, string> dicSet = new Dictionary<string, string>();
            sbSql.AppendFormat("insert into [TList] ");
            // The uid is the logged-in user, not item.uid, so a row is always stored under the
            // current account.
            dicSet.Add("uid", string.Format("{0}", CState.userShare.myUid));
            dicSet.Add("list_id", string.Format("'{0}'", SqlText(item.list_id)));
            dicSet.Add("create_time", item.create_timeEx == null ? "NULL" : "#" + TimeCov.ToDateTimeStr(item.create_timeEx, true) + "#");
            dicSet.Add("modify_time", item.modify_timeEx == null ? "NULL" : "#" + TimeCov.ToDateTimeStr(item.modify_timeEx, true) + "#");
            // Done and stick times are nullable; a null becomes NULL, and GetAllModelList then
            // reads them back as null.
            dicSet.Add("done_time", item.done_timeEx == null ? "NULL" : "#" + TimeCov.ToDateTimeStr(item.done_timeEx, true) + "#");
            dicSet.Add("stick_time", item.stick_timeEx == null ? "NULL" : "#" + TimeCov.ToDateTimeStr(item.stick_timeEx, true) + "#");
            // content goes through string.Format before escaping, so a null content is stored as
            // ''.
            dicSet.Add("content", string.Format("'{0}'", string.Format("{0}", item.content).Replace("'", "''")));
            dicSet.Add("state", string.Format("'{0}'", item.state));
            dicSet.Add("plan_id", string.Format("'{0}'", SqlText(item.plan_id)));
            // The tag list is serialized to JSON, and any single quotes in the JSON are doubled
            // before quoting.
            dicSet.Add("tag_list ", string.Format("'{0}'", CMethod.SerializeJson(item.tag_list).Replace("'", "''")));
            foreach (KeyValuePair<string, string> kv in dicSet)
            {
                if (sbKey.Length > 0)
                {
                    sbKey.AppendFormat(",");
                    sbVal.AppendFormat(",");
                }
                sbKey.AppendFormat(kv.Key);
                sbVal.Append(kv.Value);
            }
            sbSql.AppendFormat("({0}) values ({1})", sbKey, sbVal);
            return sbSql.ToString();
        }

        /// <summary>
        /// 修改
        /// </summary>
        public bool ModifyList(LorroRix.Model.ModelList item)
        {
            // Every column except list_id is rewritten, with uid set to the logged-in user; the
            // row is found by list_id.
            string strSql = "update [TList] set " +
            CDBNew.GetPair("uid", CState.userShare.myUid) +
            "," + CDBNew.GetPair("create_time", item.create_timeEx) +
            "," + CDBNew.GetPair("modify_time", item.modify_timeEx) +
            "," + CDBNew.GetPair("done_time", item.done_timeEx) +
            "," + CDBNew.GetPair("stick_time", item.stick_timeEx) +
            "," + CDBNew.GetPair("content", item.content) +
            "," + CDBNew.GetPair("state", item.state) +
            "," + CDBNew.GetPair("plan_id", item.plan_id) +
            "," + CDBNew.GetPair("tag_list", CMethod.SerializeJson(item.tag_list).Replace("'", "''")) +
            string.Format(" where list_id='{0}'", SqlText(item.list_id));

            return CDB.HandleDB(strSql, true);
        }

        /// <summary>
        /// 删除
        /// </summary>
        public bool DeleteList(LorroRix.Model.ModelList item, bool isDelLoc)
        {
            string strSql = "";
            // With isDelLoc the row is removed; otherwise only modify_time and the item's state
            // are written.
            if (isDelLoc)
            {
                strSql = string.Format("delete * from [TList] where [list_id]='{0}'", SqlText(item.list_id));
            }
            else
            {
                strSql = "update [TList] set " +
                CDBNew.GetPair("modify_time", item.modify_timeEx) +
                "," + CDBNew.GetPair("state", item.state) +
                string.Format(" where list_id='{0}'", SqlText(item.list_id));
            }

            return CDB.HandleDB(strSql, true);
        }

        /// <summary>
        /// 删除
        /// </summary>
        public bool DeleteLists(List<string> listIDs)
        {
            if (listIDs == null || listIDs.Count == 0) return true;
            // Same IN-list build as DeleteTags; an empty list returns true without running SQL.
            string strSql = string.Format("delete * from [TList] where [list_id] in ('{0}')", string.Join("','", listIDs.Select(id => SqlText(id))));
            return CDB.HandleDB(strSql, true);
        }
        #endregion

        #region "当前看板列表排序"

        /// <summary>
        /// 修改
        /// </summary>
        public bool UpdateBoardSort(LorroRix.Model.ModelBoardSort item)
        {
            // Without a sort list nothing is written and false is returned.
            if (item.board_sort_result_list != null)
            {
                StringBuilder sbSql = new StringBuilder();
                StringBuilder sbKey = new StringBuilder();
                StringBuilder sbVal = new StringBuilder();
                Dictionary<string, string> dicSet = new Dictionary<string, string>();
                sbSql.AppendFormat("insert into [TBoardSort] ");
                dicSet.Add("uid", string.Format("{0}", CState.userShare.myUid));
                // modify_time is not checked for null here, unlike the times in the other inserts.
                dicSet.Add("modify_time", "#" + TimeCov.ToDateTimeStr(item.modify_time, true) + "#");
                // The sort list is stored as JSON text in one column, with its single quotes
                // doubled.
                dicSet.Add("board_sort_result ", string.Format("'{0}'", CMethod.SerializeJson(item.board_sort_result_list).Replace("'", "''")));

                foreach (KeyValuePair<string, string> kv in dicSet)
                {
                    if (sbKey.Length > 0)
                    {
                        sbKey.AppendFormat(",");
                        sbVal.AppendFormat(",");
                    }
                    sbKey.AppendFormat(kv.Key);
                    sbVal.Append(kv.Value);
                }
                sbSql.AppendFormat("({0}) values ({1})", sbKey, sbVal);
                // The user's old row is deleted before the new one is inserted, so the table keeps
                // one row per uid. The delete's result is not checked, and the return value
                // reflects only the insert.
                CDB.HandleDB(string.Format("delete from TBoardSort where uid={0}", CState.userShare.myUid), true);
                return CDB.HandleDB(sbSql.ToString(), true);
            }
            return false;
        }
        #endregion

        #region "查询"
        //获取所有离线TAG
        public bool GetAllTag(out Dictionary<string, LorroRix.Model.ModelTag> dicModel)
        {
            dicModel = new Dictionary<string, Model.ModelTag>();
            StringBuilder sb = new StringBuilder();
            // The times are selected as text through format() and then read back with
            // DateTime.TryParse, so a value that does not parse falls back to
            // CState.dateNullDefault.
            sb.Append("Select uid,tag_id,tag_name,state,format(create_time,'yyyy-mm-dd HH:mm:ss') as create_time,format(modify_time,'yyyy-mm-dd HH:mm:ss') as modify_time from [TTag] where ");

            // 1=1 lets every later condition start with " and" whichever branch adds it.
            sb.Append(" 1=1");
            // A logged-in user with uid 42 gets "uid in (0,42)", which means rows made before
            // login plus their own; with no user only uid 0 rows are read.
            if (CState.userShare.myUid > 0)
            {
                sb.AppendFormat(" and uid in (0,{0})", CState.userShare.myUid);
            }
            else
            {
                sb.AppendFormat(" and uid in (0)");
            }

            System.Data.DataTable dtTemp = CDB.HandleDBSelect(sb.ToString(), true);
            for (int i = 0; i < dtTemp.Rows.Count; i++)
            {
                DataRow r = dtTemp.Rows[i];
                // Convert.ToInt32 on the text of a NULL cell (empty string) throws
                // FormatException, so every row must have a uid and a state.
                int uid = Convert.ToInt32(string.Format("{0}", r["uid"]));
                int state = Convert.ToInt32(string.Format("{0}", r["state"]));
                string tag_id = string.Format("{0}", r["tag_id"]);
                string tag_name = string.Format("{0}", r["tag_name"]);
                DateTime dtCreate = new DateTime();
                DateTime dtModify = new DateTime();
                bool hasCreate = DateTime.TryParse(string.Format("{0}", r["create_time"]), out dtCreate);
                bool hasModify = DateTime.TryParse(string.Format("{0}", r["modify_time"]), out dtModify);
                // When rows share a tag_id, only the first one returned is kept, and the query
                // sets no order.
                if (!dicModel.ContainsKey(tag_id))
                {
                    dicModel.Add(tag_id, new LorroRix.Model.ModelTag()
                    {
                        uid = uid,
                        state = state,
                        tag_id = tag_id,
                        tag_name = tag_name,
                        create_timeEx = (hasCreate ? dtCreate : CState.dateNullDefault),
                        modify_timeEx = (hasModify ? dtModify : CState.dateNullDefault)
                    });
                }
            }
            // Always returns true; a failing query or conversion escapes as an exception.
            return true;
        }

        //获取所有离线看板
        public bool GetAllBoard(out Dictionary<string, LorroRix.Model.ModelBoard> dicModel)
        {
            dicModel = new Dictionary<string, Model.ModelBoard>();
            StringBuilder sb = new StringBuilder();
            // The result is filtered by uid in the same way as GetAllTag.
            sb.Append("Select uid,board_id,board_name,board_filter_rule,list_sort_result,format(create_time,'yyyy-mm-dd HH:mm:ss') as create_time,format(modify_time,'yyyy-mm-dd HH:mm:ss') as modify_time,state,type from [TBoard] where ");
            sb.Append(" 1=1");

            if (CState.userShare.myUid > 0)
            {
                sb.AppendFormat(" and uid in (0,{0})", CState.userShare.myUid);
            }
            else
            {
                sb.AppendFormat(" and uid in (0)");
            }
            System.Data.DataTable dtTemp = CDB.HandleDBSelect(sb.ToString(), true);
            for (int i = 0; i < dtTemp.Rows.Count; i++)
            {
                DataRow r = dtTemp.Rows[i];
                int uid = Convert.ToInt32(string.Format("{0}", r["uid"]));
                int state = Convert.ToInt32(string.Format("{0}", r["state"]));
                string board_id = string.Format("{0}", r["board_id"]);
                string board_name = string.Format("{0}", r["board_name"]);
                string board_filter_rule = string.Format("{0}", r["board_filter_rule"]);
                // list_sort_result and board_filter_rule are kept as raw text, and NULL cells
                // become empty strings.
                string list_sort_result = string.Format("{0}", r["list_sort_result"]);
                DateTime dtCreate = new DateTime();
                DateTime dtModify = new DateTime();
                bool hasCreate = DateTime.TryParse(string.Format("{0}", r["create_time"]), out dtCreate);
                bool hasModify = DateTime.TryParse(string.Format("{0}", r["modify_time"]), out dtModify);
                if (!dicModel.ContainsKey(board_id))
                {
                    dicModel.Add(board_id, new LorroRix.Model.ModelBoard()
                    {
                        uid = uid,
                        state = state,
                        board_id = board_id,
                        board_name = board_name,
                        board_filter_rule = board_filter_rule,
                        list_sort_result = list_sort_result,
                        create_timeEx = (hasCreate ? dtCreate : CState.dateNullDefault),
                        modify_timeEx = (hasModify ? dtModify : CState.dateNullDefault)
                    });
                }
            }

            return true;
        }

        //获取所有离线计划
        public bool GetAllPlan(out Dictionary<string, LorroRix.Model.ModelPlan> dicModel)
        {
            dicModel = new Dictionary<string, Model.ModelPlan>();
            StringBuilder sb = new StringBuilder();
            // plan_create_note_time is formatted the same way as the other times so that it can be
            // parsed back below.
            sb.Append("Select uid,plan_id,plan_name,plan_type,plan_rule,tag_list,state,format(create_time,'yyyy-mm-dd HH:mm:ss') as create_time,format(modify_time,'yyyy-mm-dd HH:mm:ss') as modify_time,format(plan_create_note_time,'yyyy-mm-dd HH:mm:ss') as plan_create_note_time from [TPlan] where ");
            sb.Append(" 1=1");

            if (CState.userShare.myUid > 0)
            {
                sb.AppendFormat(" and uid in (0,{0})", CState.userShare.myUid);
            }
            else
            {
                sb.AppendFormat(" and uid in (0)");
            }
            System.Data.DataTable dtTemp = CDB.HandleDBSelect(sb.ToString(), true);
            for (int i = 0; i < dtTemp.Rows.Count; i++)
            {
                DataRow r = dtTemp.Rows[i];
                int uid = Convert.ToInt32(string.Format("{0}", r["uid"]));
                int state = Convert.ToInt32(string.Format("{0}", r["state"]));
                string plan_id = string.Format("{0}", r["plan_id"]);
                string plan_name = string.Format("{0}", r["plan_name"]);
                // plan_type must be a number in every row, because Convert.ToInt32 throws on empty
                // text.
                int plan_type = Convert.ToInt32(string.Format("{0}", r["plan_type"]));
                string plan_rule = string.Format("{0}", r["plan_rule"]);
                // tag_list comes back as the List<string> that CMethod.DeserializeJson returns for
                // the stored JSON.
                List<string> tag_list = CMethod.DeserializeJson(string.Format("{0}", r["tag_list"]));

                DateTime dtCreate = new DateTime();
                DateTime dtModify = new DateTime();
                DateTime dtNote;
                bool hasCreate = DateTime.TryParse(string.Format("{0}", r["create_time"]), out dtCreate);
                bool hasModify = DateTime.TryParse(string.Format("{0}", r["modify_time"]), out dtModify);
                // A missing or unparsable note time is not given CState.dateNullDefault; the
                // property is left as the new model sets it, so GetIsPlanNeedCreateList's null
                // test decides whether it counts.
                bool hasNote = DateTime.TryParse(string.Format("{0}", r["plan_create_note_time"]), out dtNote);
                // When rows share a plan_id, only the first one returned is kept.
                if (!dicModel.ContainsKey(plan_id))
                {
                    var m = new LorroRix.Model.ModelPlan()
                    {
                        uid = uid,
                        state = state,
                        plan_id = plan_id,
                        plan_name = plan_name,
                        plan_type = plan_type,
                        plan_rule = plan_rule,
                        tag_list = tag_list,
                        create_timeEx = (hasCreate ? dtCreate : CState.dateNullDefault),
                        modify_timeEx = (hasModify ? dtModify : CState.dateNullDefault)
                    };

                    if (hasNote)
                    {
                        m.plan_create_note_time = dtNote;
                    }
                    dicModel.Add(plan_id, m);
                }
            }

            return true;
        }

        //获取所有离线看板设置
        public bool GetAllBoardSetting(out Dictionary<string, LorroRix.Model.ModelBoardSetting> dicModel)
        {
            dicModel = new Dictionary<string, Model.ModelBoardSetting>();
            StringBuilder sb = new StringBuilder();
            // Every settings row is read, with no uid filter, because TBoardLocSet has no uid
            // column.
            sb.Append("Select * from [TBoardLocSet] where ");
            sb.Append(" 1=1");
            System.Data.DataTable dtTemp = CDB.HandleDBSelect(sb.ToString(), true);
            for (int i = 0; i < dtTemp.Rows.Count; i++)
            {
                DataRow r = dtTemp.Rows[i];
                string board_id = string.Format("{0}", r["board_id"]);
                int WinMode = Convert.ToInt32(string.Format("{0}", r["winMode"]));
                double Opacity = Convert.ToDouble(string.Format("{0}", r["winOpacity"]));
                string BkgColor = string.Format("{0}", r["winBackground"]);
                int FontSize = Convert.ToInt32(string.Format("{0}", r["FontSize"]));
                int FontInterval = Convert.ToInt32(string.Format("{0}", r["FontInterval"]));
                string Font = string.Format("{0}", r["Font"]);
                string FontColor = string.Format("{0}", r["FontColor"]);
                // Only the exact text "1" counts as true; 0, empty or any other value gives false.
                bool Sorption = string.Format("{0}", r["Sorption"]) == "1";
                bool Hide = string.Format("{0}", r["Hide"]) == "1";

                if (!dicModel.ContainsKey(board_id))
                {
                    dicModel.Add(board_id, new LorroRix.Model.ModelBoardSetting()
                    {
                        board_id = board_id,
                        WinMode = WinMode,
                        Opacity = Opacity,
                        BkgColor = CState.CvtStr2Color(BkgColor),
                        FontSize = FontSize,
                        FontInterval = FontInterval,
                        Font = Font,
                        FontColor = CState.CvtStr2Color(FontColor),
                        Sorption = Sorption,
                        Hide = Hide
                    });
                }
            }

            return true;
        }

        //获取所有离线列表 modifylist
        public bool GetAllModelList(out Dictionary<string, LorroRix.Model.ModelList> dicModel)
        {
            dicModel = new Dictionary<string, Model.ModelList>();
            StringBuilder sb = new StringBuilder();
            sb.Append("Select uid,list_id,content,plan_id,tag_list,state,format(create_time,'yyyy-mm-dd HH:mm:ss') as create_time,format(modify_time,'yyyy-mm-dd HH:mm:ss') as modify_time,format(done_time,'yyyy-mm-dd HH:mm:ss') as done_time,format(stick_time,'yyyy-mm-dd HH:mm:ss') as stick_time  from [TList] where ");
            // Rows with an empty-string list_id are left out, and the same uid filter as GetAllTag
            // follows.
            sb.Append(" 1=1 and list_id<>'' ");

            if (CState.userShare.myUid > 0)
            {
                sb.AppendFormat(" and uid in (0,{0})", CState.userShare.myUid);
            }
            else
            {
                sb.AppendFormat(" and uid in (0)");
            }
            System.Data.DataTable dtTemp = CDB.HandleDBSelect(sb.ToString(), true);
            for (int i = 0; i < dtTemp.Rows.Count; i++)
            {
                DataRow r = dtTemp.Rows[i];
                int uid = Convert.ToInt32(string.Format("{0}", r["uid"]));
                string list_id = string.Format("{0}", r["list_id"]);
                string content = string.Format("{0}", r["content"]);
                string plan_id = string.Format("{0}", r["plan_id"]);
                List<string> tag_list = CMethod.DeserializeJson(string.Format("{0}", r["tag_list"]));
                int state = Convert.ToInt32(string.Format("{0}", r["state"]));
                DateTime dtCreate = new DateTime();
                DateTime dtModify = new DateTime();
                DateTime dtDone = new DateTime();
                DateTime dtStick = new DateTime();
                bool hasCreate = DateTime.TryParse(string.Format("{0}", r["create_time"]), out dtCreate);
                bool hasModify = DateTime.TryParse(string.Format("{0}", r["modify_time"]), out dtModify);
                bool hasDone = DateTime.TryParse(string.Format("{0}", r["done_time"]), out dtDone);
                bool hasStick = DateTime.TryParse(string.Format("{0}", r["stick_time"]), out dtStick);
                // A typed null is needed so that the conditional below has DateTime? as its type;
                // a bare null against a DateTime would not compile.
                DateTime? dtnull = null;

                if (!dicModel.ContainsKey(list_id))
                {
                    dicModel.Add(list_id, new LorroRix.Model.ModelList()
                    {
                        uid = uid,
                        list_id = list_id,
                        content = content,
                        plan_id = plan_id,
                        tag_list = tag_list,
                        state = state,
                        create_timeEx = (hasCreate ? dtCreate : CState.dateNullDefault),
                        modify_timeEx = (hasModify ? dtModify : CState.dateNullDefault),
                        done_timeEx = (hasDone ? dtDone : dtnull),
                        stick_timeEx = (hasStick ? dtStick : dtnull)
                    });
                }
            }
            return true;
        }
        #endregion

        #region "十大看板方案"


        /// <summary>
        /// 查询
        /// </summary>
        public bool GetQueryBoardSort(out LorroRix.Model.ModelBoardSort m)
        {
            // When no row matches, the new model is returned as is, and the method still reports
            // true.
            m = new Model.ModelBoardSort();
            StringBuilder sb = new StringBuilder();
            sb.Append("Select uid,board_sort_result,format(create_time,'yyyy-mm-dd HH:mm:ss') as create_time,format(modify_time,'yyyy-mm-dd HH:mm:ss') as modify_time from [TBoardSort] where ");
            sb.Append(" 1=1");

            if (CState.userShare.myUid > 0)
            {
                sb.AppendFormat(" and uid in (0,{0})", CState.userShare.myUid);
            }
            else
            {
                sb.AppendFormat(" and uid in (0)");
            }
            System.Data.DataTable dtTemp = CDB.HandleDBSelect(sb.ToString(), true);
            // Only the first returned row is read; when both a uid-0 row and the user's row exist,
            // the query does not fix which one comes first.
            if (dtTemp.Rows.Count > 0)
            {
                DataRow r = dtTemp.Rows[0];
                int uid = Convert.ToInt32(string.Format("{0}", r["uid"]));
                string board_sort_result = string.Format("{0}", r["board_sort_result"]);
                DateTime dtCreate = new DateTime();
                DateTime dtModify = new DateTime();
                DateTime? dtnull = null;
                bool hasCreate = DateTime.TryParse(string.Format("{0}", r["create_time"]), out dtCreate);
                bool hasModify = DateTime.TryParse(string.Format("{0}", r["modify_time"]), out dtModify);
                // If modify_time does not parse, TryParse has set dtModify to DateTime.MinValue,
                // and that value is stored.
                m.modify_time = dtModify;
                m.board_sort_result = board_sort_result;
            }

            return true;
        }

        #endregion

        #region "改UID"
        /// <summary>
        /// 登陆时修改值创建时的UID=0为登陆后的UID
        /// </summary>
        public void ChangeUid()
        {
            // Nothing happens unless a user is logged in (uid above 0).
            if (CState.userShare.myUid > 0)
            {
                List<string> sqlList = new List<string>();
                //游客看板ToDo处理
                if (CState.frmViewModelEntity.mVipDays == 0)
                {
                    #region "游客(无付费) 看板ToDo处理"

                    System.Data.DataTable dtBoard0 = CDB.HandleDBSelect(string.Format("select board_id from TBoard  where uid={0} and state=1", CState.userShare.myUid), true);
                    List<string> l1 = new List<string>();
                    if (dtBoard0.Rows.Count > 0)
                    {
                        #region "删除游客 内置的board"
                        foreach (var item in CState.fStart.listBingObsBoard)
                        {
                            LorroRix.Model.Cboard_filter_rule r = item.Value.board_filter_rule_TagList;
                            if (r != null)
                            {
                                //ToDo
                                if (item.Value.board_name == "ToDo" &&
                                    r.contain_list.Count == 1
                                    && r.contain_list[0] == "1"
                                    && r.contain_tag.Count == 1
                                    && r.contain_tag[0] == CState.allTag)
                                {
                                    item.Value.state = 2;
                                    l1.Add(item.Key);
                                }
                            }
                        }

                        // The delete is limited to uid 0 and state 1, so matching boards of other
                        // users in memory stay in the table. With no match the list is empty and
                        // the filter becomes in (''), which only matches an empty board_id.
                        sqlList.Add(string.Format("delete from TBoard where uid=0 and state=1 and board_id in ('{0}')", string.Join("','", l1.Select(id => SqlText(id)))));
                        #endregion
                    }
                    else
                    {
                        sqlList.Add(string.Format("update TBoard set uid={0} where uid=0 and state=1", CState.userShare.myUid));
                    }
                    #endregion
                }
                else
                {
                    #region "非游客看板ToDo处理"
                    // On this path uid-0 active boards are not moved to the user; each is set to
                    // state 2 in memory when present there, and in the table by one update.
                    System.Data.DataTable dtBoard0 = CDB.HandleDBSelect("select board_id from TBoard  where uid=0 and state=1", true);
                    if (dtBoard0.Rows.Count > 0)
                    {
                        for (int i0 = 0; i0 < dtBoard0.Rows.Count; i0++)
                        {
                            string board_id = string.Format("{0}", dtBoard0.Rows[i0]["board_id"]);
                            if (CState.fStart.listBingObsBoard != null && CState.fStart.listBingObsBoard.ContainsKey(board_id))
                            {
                                CState.fStart.listBingObsBoard[board_id].state = 2;
                            }
                        }
                        sqlList.Add("update TBoard set state=2 where uid=0 and state=1");
                    }
                    #endregion
                }

                // Lists move with state 0 or 1, while plans and tags move only with state 1.
                sqlList.Add(string.Format("update TList set uid={0} where uid=0 and state in (0,1)", CState.userShare.myUid));
                sqlList.Add(string.Format("update TPlan set uid={0} where uid=0 and state=1", CState.userShare.myUid));
                sqlList.Add(string.Format("update TTag set uid={0} where uid=0 and state=1", CState.userShare.myUid));
                // The statements run one by one in the order added, and their results are not
                // checked.
                foreach (var item in sqlList)
                {
                    CDB.HandleDB(item, true);
                }
            }
        }
        #endregion

        #region "计划判断创建"

        /// <summary>
        /// 计划任务处理
        /// </summary>
        public void CreatePlanTask()
        {
            //获取所有计划
            Dictionary<string, LorroRix.Model.ModelPlan> dicModel;       //子内存数据
            // Plans are read for uid 0 and the logged-in user, as GetAllPlan filters them.
            GetAllPlan(out dicModel);
            //可用的计划执行创建
            List<string> listPlanIDs = dicModel.Where(item => item.Value.state == (int)LorroRix.EnumClass.EMarkdownState.Normal).Select(item => item.Key).ToList();
            // One reading of the clock serves the new item's times, the plan's note time and the
            // date key below, so all three agree.
            DateTime DateTimeNow = CMethod.GetDateTimeNow();
            DateTime DateTimeNowDate = DateTimeNow.Date;

            foreach (string item in listPlanIDs)
            {
                LorroRix.Model.ModelPlan m = dicModel[item];
                if (GetIsPlanNeedCreateList(m))
                {
                    // The note time is set before the log line, which reads it, and before
                    // ModifyPlan, which saves it; that saved value stops the plan from firing
                    // again the same day.
                    m.plan_create_note_time = DateTimeNow;
                    LorroRix.Model.ModelList item0 = new Model.ModelList()
                    {
                        uid = CState.userShare.myUid,
                        content = m.plan_name,
                        state = (int)LorroRix.EnumClass.EContentState.Todo,
                        plan_id = item,
                        create_timeEx = DateTimeNow,
                        modify_timeEx = DateTimeNow,
                        tag_list = m.tag_list,
                        list_id = CMethod.GetTimestampNewGuid("pc_list_"),
                    };
                    WriteLog.WriteOneDay("根据计划创建任务", (string.Format("plan_create_note_time:{1:yyyy-MM-dd HH:mm:ss} plan_name:{0}", m.plan_name, m.plan_create_note_time.Value)), 2);

                    // The item is written locally and passed to dbNet as a create before the
                    // plan's new note time is saved and passed on as a modify.
                    CreateList(item0);
                    CState.fStart.dbNet.UpdateList(
                        new Model.ModelListObj() { item = item0, status = LorroRix.EnumClass.EUpdateStatus.Create }
                        );

                    ModifyPlan(m);
                    CState.fStart.dbNet.UpdatePlan(
                        new Model.ModelPlanObj() { item = m, status = LorroRix.EnumClass.EUpdateStatus.Modify }
                        );

                    // dicPlanTaskEnd keeps, for each plan id, the dates on which an item was
                    // created; today's date is added once, even if this runs again.
                    if (!CState.fStart.dicPlanTaskEnd.ContainsKey(item))
                    {
                        CState.fStart.dicPlanTaskEnd.Add(item, new List<DateTime>());
                    }

                    if (!CState.fStart.dicPlanTaskEnd[item].Contains(DateTimeNowDate))
                    {
                        CState.fStart.dicPlanTaskEnd[item].Add(DateTimeNowDate);
                    }
                }
            }
        }



        /// <summary>
        /// 获取程序启动时，该计划是否需要创建列表
        /// </summary>
        public bool GetIsPlanNeedCreateList(LorroRix.Model.ModelPlan m)
        {
            // Only the date is kept, so every comparison below is made by day.
            DateTime dtNow = CMethod.GetDateTimeNow().Date;
            string[] rules = m.plan_rule.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            bool CreatedToday = false;
            bool bCreate = false;

            bool isShouldCreate = false;
            // Any plan_type outside the listed cases leaves both flags false, so nothing is
            // created and statusText is cleared.
            switch (m.plan_type)
            {
                case (int)EnumClass.EPlanType.Day:     //1 每天
                    isShouldCreate = true;
                    // A note time whose date is today or later means an item already exists for
                    // today. A note time of 09:00 today gives the same date, so the method returns
                    // false.
                    if ((m.plan_create_note_time != null) && m.plan_create_note_time.Value.Date >= dtNow)
                    {
                        CreatedToday = true;
                    }

                    if (!CreatedToday)
                    {
                        bCreate = true;
                    }
                    break;
                case (int)EnumClass.EPlanType.Week: //2 每周
                case (int)EnumClass.EPlanType.Month: //3 每月
                    List<int> selectedWeekDayResult = new List<int>();
                    // The rule is a comma-separated list of numbers, and tokens that are not
                    // integers are skipped.
                    if (!string.IsNullOrWhiteSpace(m.plan_rule))
                    {
                        string[] split1 = m.plan_rule.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (var item in split1)
                        {
                            int num;
                            if (int.TryParse(item, out num))
                                selectedWeekDayResult.Add(num);
                        }
                    }

                    int DoW = (int)dtNow.DayOfWeek;
                    // DayOfWeek counts Sunday as 0; mapping it to 7 gives Monday 1 through Sunday
                    // 7, so the rule 1,3,5 matches Monday, Wednesday and Friday.
                    if (DoW == 0) DoW = 7;
                    if (m.plan_type == (int)EnumClass.EPlanType.Month)
                        DoW = dtNow.Day;
                    if (selectedWeekDayResult.Contains(DoW))
                    {
                        isShouldCreate = true;
                        if ((m.plan_create_note_time != null) && m.plan_create_note_time.Value.Date >= dtNow)
                        {
                            CreatedToday = true;
                        }

                        if (!CreatedToday)
                        {
                            bCreate = true;
                        }
                    }
                    break;
                case (int)EnumClass.EPlanType.Year: // 每年
                case (int)EnumClass.EPlanType.Year2: // 每年农历
                    Dictionary<int, List<int>> dicMt = new Dictionary<int, List<int>>();
                    if (!string.IsNullOrWhiteSpace(m.plan_rule))
                    {
                        string[] split2 = m.plan_rule.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (var item in split2)
                        {
                            // Each year token must be four characters, month then day: 0305 gives
                            // month 3, day 5. Tokens of any other length or with non-digits are
                            // skipped.
                            if (item.Length == 4)
                            {
                                int month;
                                int day;
                                if (int.TryParse(item.Substring(0, 2), out month) &&
                                int.TryParse(item.Substring(2, 2), out day))
                                {
                                    if (!dicMt.ContainsKey(month))
                                    {
                                        dicMt.Add(month, new List<int>());
                                    }
                                    dicMt[month].Add(day);
                                }
                            }
                        }
                    }

                    int CurMon = dtNow.Month;
                    int CurDay = dtNow.Day;
                    if (m.plan_type == (int)EnumClass.EPlanType.Year2)
                    {
                        // On the lunar path ChineseLunisolarCalendar numbers months 1 to 13 in a
                        // leap year. The leap month takes its own number, so every later month
                        // is turned back to its usual lunar number; the leap month itself (0)
                        // matches no rule, as the plan's months are 1 to 12.
                        CurMon = ChineseCalendar.GetMonth(dtNow);
                        int leapMon = ChineseCalendar.GetLeapMonth(ChineseCalendar.GetYear(dtNow));
                        // If the leap month is 5, a lunar month number of 5 (the leap month)
                        // becomes 0 and 6 becomes 5, while 4 and lower stay as they are.
                        if (leapMon > 0 && CurMon >= leapMon)
                            CurMon = CurMon == leapMon ? 0 : CurMon - 1;
                        // On the lunar path the day also comes from the lunar calendar, so a rule
                        // entry 0815 matches the 15th day of lunar month 8.
                        CurDay = ChineseCalendar.GetDayOfMonth(dtNow);
                    }
                    if (dicMt.ContainsKey(CurMon) && dicMt[CurMon].Contains(CurDay))
                    {
                        isShouldCreate = true;
                        if ((m.plan_create_note_time != null) && m.plan_create_note_time.Value.Date >= dtNow)
                        {
                            CreatedToday = true;
                        }

                        if (!CreatedToday)
                        {
                            bCreate = true;
                        }
                    }
                    break;
            }


            // statusText is set whenever today matches the plan's schedule, even when the item was
            // already created and false is returned; otherwise it is cleared.
            m.statusText = isShouldCreate ? "已创建" : "";
            // True only when today matches the schedule and the note time is missing or dated
            // before today.
            return bCreate;
        }

        /// <summary>
        /// One static calendar instance serves every call; its methods throw
        /// ArgumentOutOfRangeException for dates outside the range the calendar supports.
        /// </summary>
        static System.Globalization.ChineseLunisolarCalendar ChineseCalendar = new System.Globalization.ChineseLunisolarCalendar();
        #endregion

        #region "升级"
        /// <summary>
        /// 添加1.6 修改表结构+导入老数据
        /// </summary>
        public void ChangeDataAndCreateTable()
        {
            // The select returns no rows and only probes for the column. An empty column set is
            // taken to mean the tables are missing, and then the whole set is created.
            System.Data.DataTable dt = CDB.HandleDBSelect("select create_time from TBoardSort where 1<>1", false);
            List<string> SqlList = new List<string>();
            if (dt.Columns.Count == 0)
            {
                SqlList.Add("CREATE TABLE TBoard  (\r\nuid int   NULL,\r\nboard_id varchar   NULL,\r\nboard_name varchar   NULL,\r\nboard_filter_rule text   NULL,\r\nlist_sort_result text   NULL,\r\ncreate_time datetime   NULL,\r\nmodify_time datetime   NULL,\r\nstate int   NULL,\r\ntype int   NULL)");
                SqlList.Add("CREATE TABLE TBoardContentSort  (\r\nuid  int   NULL,\r\nboard_id  varchar   NULL,\r\nboard_sort_result  text   NULL,\r\ncreate_time  datetime   NULL,\r\nmodify_time  datetime   NULL)");
                SqlList.Add("CREATE TABLE TBoardLocSet  (\r\nboard_id  varchar   NULL,\r\nClientModifyTime  datetime   NULL,\r\nstate  int   NULL,\r\nwinMode  int   NULL,\r\nwinOpacity  varchar   NULL,\r\nwinBackground  varchar   NULL,\r\nFontSize  int   NULL,\r\nFontInterval  int   NULL,\r\nFont  varchar   NULL,\r\nFontColor  varchar   NULL,\r\nSorption  int   NULL,\r\nHide  int   NULL)");
                // list_id is TList's primary key, so inserting an id that already exists fails;
                // stick_time is not in this definition and is added at the end of the method.
                SqlList.Add("CREATE TABLE TList  (\r\nuid  int   NULL,\r\nlist_id  varchar   primary key,\r\ncontent  text   NULL,\r\nplan_id  varchar   NULL,\r\ntag_list  text   NULL,\r\nstate  int   NULL,\r\ncreate_time  datetime   NULL,\r\nmodify_time  datetime   NULL,\r\ndone_time  datetime   NULL)");
                SqlList.Add("CREATE TABLE TPlan  (\r\nuid  int   NULL,\r\nplan_id  varchar   NULL,\r\nplan_name  varchar   NULL,\r\nplan_type  int   NULL,\r\nplan_rule  varchar   NULL,\r\ntag_list  text   NULL,\r\nstate  int   NULL,\r\ncreate_time  datetime   NULL,\r\nmodify_time  datetime   NULL,\r\nplan_create_note_time  datetime   NULL)");
                SqlList.Add("CREATE TABLE TTag  (\r\nuid  int   NULL,\r\ntag_id  varchar   NULL,\r\ntag_name  varchar   NULL,\r\nstate  int   NULL,\r\ncreate_time  datetime   NULL,\r\nmodify_time  datetime   NULL)");
                SqlList.Add("CREATE TABLE TBoardSort  (\r\nuid  int   NULL,\r\nboard_sort_result  text   NULL,\r\ncreate_time  datetime   NULL,\r\nmodify_time  datetime   NULL)");

                // Each CREATE is wrapped in its own try, so a table that already exists does not
                // stop the remaining ones.
                foreach (var item in SqlList)
                {
                    try
                    {
                        CDB.HandleDB(item, true);
                    }
                    catch (Exception)
                    {
                    }
                }
                // Rows from the [User] table are imported through the batch CreateList, which
                // keeps each item's own uid.
                Dictionary<string, LorroRix.Model.ModelList> modelDic = GetUpdateList();
                if (modelDic.Count > 0)
                {
                    CreateList(modelDic.Values.ToList());
                }
            }
            else
            {
                // An ini value of 1 asks for a second import; after it the key is deleted, so it
                // runs once.
                int VerUpdateData = CState.ini.IniReadInt(CString.iniSection, "VerUpdateData", 0);
                //1 说明升级完成 需要再次执行是为了补VIP后历史记录
                if (VerUpdateData == 1)
                {
                    Dictionary<string, LorroRix.Model.ModelList> modelDic = GetUpdateList();
                    // Ids already in TList are removed from the import so that the primary key
                    // does not reject the batch.
                    System.Data.DataTable dt1 = CDB.HandleDBSelect("select list_id from TList", false);
                    for (int i1 = 0; i1 < dt1.Rows.Count; i1++)
                    {
                        string keyS = string.Format("{0}", dt1.Rows[i1]["list_id"]);
                        if (modelDic.ContainsKey(keyS))
                        {
                            modelDic.Remove(keyS);
                        }
                    }
                    if (modelDic.Count > 0)
                    {
                        CreateList(modelDic.Values.ToList());
                    }
                    //执行成功后 删除VerUpdateData节点
                    CState.ini.DelKey(CString.iniSection, "VerUpdateData");
                }
            }
            // The stick_time probe runs on every call, whichever branch ran above, so newly
            // created tables get the column as well.
            System.Data.DataTable dtStick = CDB.HandleDBSelect("select stick_time from TList where 1<>1", false);
            if (dtStick.Columns.Count == 0)
            {
                CDB.HandleDB("ALTER TABLE TList add COLUMN stick_time datetime", true);
            }
        }

        /// <summary>
        /// 移动user表时添加guid字段
        /// </summary>
        public Dictionary<string, LorroRix.Model.ModelList> GetUpdateList()
        {
            Dictionary<string, LorroRix.Model.ModelList> modelDic = new Dictionary<string, Model.ModelList>();
            // All rows of [User] are read with no uid filter, and update_time in that table
            // becomes modify_time in the model.
            System.Data.DataTable dt = CDB.HandleDBSelect(@"Select ID,guid,uid,list_iduid,list_id,content,state,format(create_time,'yyyy-mm-dd HH:mm:ss') as create_time,format(update_time,'yyyy-mm-dd HH:mm:ss') as update_time,format(done_time,'yyyy-mm-dd HH:mm:ss') as done_time from [User]", true);
            for (int i0 = 0; i0 < dt.Rows.Count; i0++)
            {
                DataRow row = dt.Rows[i0];
                //获取guid
                string id = string.Format("{0}", row["ID"]);
                string guid = string.Format("{0}", row["guid"]);
                // uid is read as a 64-bit number here, while the other readers use
                // Convert.ToInt32.
                long uid = Convert.ToInt64(string.Format("{0}", row["uid"]));
                string list_id = string.Format("{0}", row["list_iduid"]);
                if (string.IsNullOrWhiteSpace(list_id))
                {
                    // When list_iduid is empty, rows with either of these two fixed guid values
                    // are skipped.
                    if ("429d082b0ff046229ca8e61a892e7be4" == guid || "429d082b0ff046229ca8e61a892e7be5" == guid)
                    {
                        continue;
                    }
                    else
                    {
                        // Otherwise the id is ID followed by guid, so ID 7 and guid abc give 7abc.
                        list_id = string.Format("{0}{1}", id, guid);
                    }
                }
                string content = string.Format("{0}", row["content"]);
                int state = Convert.ToInt32(string.Format("{0}", row["state"]));
                DateTime dtCreate = new DateTime();
                DateTime dtUpdate = new DateTime();
                DateTime dtDone = new DateTime();
                bool hasCreate = DateTime.TryParse(string.Format("{0}", row["create_time"]), out dtCreate);
                bool hasUpdate = DateTime.TryParse(string.Format("{0}", row["update_time"]), out dtUpdate);
                bool hasDone = DateTime.TryParse(string.Format("{0}", row["done_time"]), out dtDone);
                // When rows share a list_id, only the first one returned is kept.
                if (!modelDic.ContainsKey(list_id))
                {
                    modelDic.Add(list_id, new LorroRix.Model.ModelList()
                    {
                        uid = uid,
                        list_id = list_id,
                        content = content,
                        state = state,
                        create_time = TimeCov.ToDateTimeStr(dtCreate, true),
                        modify_time = TimeCov.ToDateTimeStr(dtUpdate, true),
                        done_timeEx = dtDone
                    });
                }
            }
            return modelDic;
        }
        #endregion
    }
}
