/*
 * Implements Model.IDataBaseLoc over the local [User] table by composing SQL text and handing it
 * to CDB. Writes stamp rows with CState.userShare.myUid and find existing rows by [guid]. Text
 * goes through SqlText or a quote-doubling Replace, and dates are formatted by
 * TimeCov.ToDateTimeStr inside # delimiters. CState.dateNull stands for a date the caller does not
 * have, and several updates then leave update_timeNet untouched, whereas nullable done and stick
 * times are written as NULL. Recover, DoneList and Delete set state to 0, 1 and 2.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;


namespace LorroRix
{
    class CDBNew:Model.IDataBaseLoc
    {
        /// <summary>
        /// Builds one insert per item and passes the whole batch to CDB.HandleDBComm in one call,
        /// returning its result. Content is escaped with Replace directly, so a null content throws
        /// before anything is sent.
        /// </summary>
        public bool Create(List<Model.UserItem> items)
        {

            List<string> lis = new List<string>();
            foreach (var item in items)
            {
                // Here create_time comes from item.create_time, while the single-item overload
                // takes it from client_update_time instead.
                string ctimestampStr = TimeCov.ToDateTimeStr(item.create_time);
                StringBuilder sbInsert = new StringBuilder();
                sbInsert.AppendFormat("insert into [User] ");

                // A null time becomes the bare keyword NULL; otherwise the date is wrapped in #
                // here, which is why {7} and {8} in the template carry no delimiters.
                string done_time = item.Done_time == null ? "NULL" : "#" + TimeCov.ToDateTimeStr(item.Done_time) + "#";
                string stick_time = item.Stick_time == null ? "NULL" : "#" + TimeCov.ToDateTimeStr(item.Stick_time) + "#";
                // {6} appears twice, so update_time and update_timeNet both receive
                // update_timeNet.
                sbInsert.AppendFormat("(uid,[guid],list_iduid,list_id,content,create_time,update_time,update_timeNet,done_time,stick_time,state) values ({0},'{1}','{2}','{3}','{4}',#{5}#,#{6}#,#{6}#,{7},{8},{9})", CState.userShare.myUid, SqlText(item.guid), SqlText(item.listiduid), SqlText(item.list_id), item.content.Replace("'", "''"), ctimestampStr, TimeCov.ToDateTimeStr(item.update_timeNet),done_time,stick_time, item.state);

                lis.Add(sbInsert.ToString());
            }
            return CDB.HandleDBComm(lis);
        }
        /// <summary>
        /// Single-item insert run at once through CDB.HandleDB; apart from create_time it writes
        /// the same columns as the batch form.
        /// </summary>
        public bool Create(Model.UserItem item)
        {
            string ctimestampStr = TimeCov.ToDateTimeStr(item.client_update_time);
            StringBuilder sbInsert = new StringBuilder();
            sbInsert.AppendFormat("insert into [User] ");
            string done_time = item.Done_time == null ? "NULL" : "#" + TimeCov.ToDateTimeStr(item.Done_time) + "#";
            string stick_time = item.Stick_time== null ? "NULL" : "#" + TimeCov.ToDateTimeStr(item.Stick_time) + "#";
            sbInsert.AppendFormat("(uid,[guid],list_iduid,list_id,content,create_time,update_time,update_timeNet,done_time,stick_time,state) values ({0},'{1}','{2}','{3}','{4}',#{5}#,#{6}#,#{6}#,{7},{8},{9})", CState.userShare.myUid, SqlText(item.guid), SqlText(item.listiduid), SqlText(item.list_id), item.content.Replace("'", "''"), ctimestampStr, TimeCov.ToDateTimeStr(item.update_timeNet),done_time,stick_time ,item.state);


            return CDB.HandleDB(sbInsert.ToString(), true);
        }
        /// <summary>
        /// Inserts without done_time or stick_time. {5} fills both create_time and update_time from
        /// timestamp, and update_timeNet comes from timestampNet.
        /// </summary>
        public bool Create(string guid, string list_iduid, string list_id, string content, DateTime timestamp, DateTime timestampNet, int state)
        {

            string timestampStr = TimeCov.ToDateTimeStr(timestamp);

            string sql = string.Format("insert into [User] ") + string.Format("(uid,[guid],list_iduid,list_id,content,create_time,update_time,update_timeNet,state) values ({0},'{1}','{2}','{3}','{4}',#{5}#,#{5}#,#{6}#,{7})", CState.userShare.myUid, SqlText(guid), SqlText(list_iduid), SqlText(list_id), content.Replace("'", "''"), timestampStr, TimeCov.ToDateTimeStr(timestampNet), state);
            return CDB.HandleDB(sql, true);



        }
        /// <summary>
        /// With isDelLoc the row is removed. Otherwise it stays and is marked state=2, with uid,
        /// list_iduid and update_time (from client_update_time) restamped.
        /// </summary>
        public bool Delete(Model.UserItem item, bool isDelLoc)
        {
            string localTimestampStr = TimeCov.ToDateTimeStr(item.client_update_time);
            string sqlcommstring = "";
            if (isDelLoc)
            {
                sqlcommstring = string.Format("delete * from [User] where [guid]='{0}'", SqlText(item.guid));
            }
            else
            {
                // When update_timeNet is the CState.dateNull sentinel the column is left out,
                // keeping the stored value; otherwise it is overwritten. DoneList, ModifyNew and
                // Recover branch the same way.
                if (item.update_timeNet == CState.dateNull)
                    sqlcommstring = "update [User] set " + string.Format("uid={0},update_time=#{1}# ,state=2,list_iduid='{4}' where [guid]='{3}'", CState.userShare.myUid, localTimestampStr, TimeCov.ToDateTimeStr(item.update_timeNet), SqlText(item.guid), SqlText(item.listiduid));
                else
                    sqlcommstring = "update [User] set " + string.Format("uid={0},update_time=#{1}# ,state=2,update_timeNet=#{2}#,list_iduid='{4}'  where [guid]='{3}'", CState.userShare.myUid, localTimestampStr, TimeCov.ToDateTimeStr(item.update_timeNet), SqlText(item.guid), SqlText(item.listiduid));

            }
            return CDB.HandleDB(sqlcommstring,true);
        }
        /// <summary>
        /// Marks the row state=1 and restamps uid, update_time and list_iduid; content and list_id
        /// are left as stored.
        /// </summary>
        public bool DoneList(Model.UserItem item)
        {
            string localTimestampStr = TimeCov.ToDateTimeStr(item.client_update_time);
            string sql = "";
            if (item.update_timeNet == CState.dateNull)
                sql = "update [User] set " + string.Format("uid={0},update_time=#{1}# ,state=1,list_iduid='{4}' where [guid]='{3}'", CState.userShare.myUid, localTimestampStr, TimeCov.ToDateTimeStr(item.update_timeNet), SqlText(item.guid), SqlText(item.listiduid));
            else
                sql = "update [User] set " + string.Format("uid={0},update_time=#{1}# ,update_timeNet=#{2}# ,state=1 ,list_iduid='{4}' where [guid]='{3}'", CState.userShare.myUid, localTimestampStr, TimeCov.ToDateTimeStr(item.update_timeNet), SqlText(item.guid), SqlText(item.listiduid));
            return CDB.HandleDB(sql, true);
        }
        /// <summary>
        /// 通用表结构0
        /// </summary>
        /// <param name="start_time"></param>
        /// <param name="end_time"></param>
        /// <param name="state"></param>
        /// <returns></returns>
     
       
        public bool GetListCount(DateTime start_time, DateTime end_time, int state, out Dictionary<string, string> dicList)
        {

            // Returns the distinct list_id values of rows created on or after start_time and
            // updated on or before end_time, as a dictionary whose keys equal its values. It
            // returns true in every case and has no uid condition. Example: rows with list_id a,
            // a, b give {a:a, b:b}.
            StringBuilder sb = new StringBuilder();
            sb.Append("select * from [User] where ");
            sb.Append(string.Format("create_time>=#{0}# and update_time<=#{1}#", TimeCov.ToDateTimeStr(start_time), TimeCov.ToDateTimeStr(end_time)));
            // Only 0, 1 or 2 filter by state; any other value, such as -1, keeps rows of every
            // state.
            if (state >= 0 && state <= 2) sb.Append(" and state=" + state);
            DataTable dt = CDB.HandleDBSelect(sb.ToString(), true);
            dicList = new Dictionary<string, string>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string str = dt.Rows[i]["list_id"].ToString();
                if (!dicList.ContainsKey(str))
                {
                    dicList.Add(str, str);
                }
            }
            return true;
        }
        /// <summary>
        /// 辅助表结构，通用
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="list_iduid"></param>
        /// <param name="list_id"></param>
        /// <param name="contentRet"></param>
        /// <returns></returns>
        public bool GetListOne(string guid, string list_iduid, string list_id, out Model.CListOne contentRet)
        {
            // Matches on guid only, takes the first row, and fills the result with the caller's
            // list_iduid and list_id rather than the row's. With no row it returns false and
            // contentRet stays null.
            contentRet = null;
            StringBuilder sb = new StringBuilder();
            sb.Append("select * from [User] where ");
            sb.Append(" [guid]='" + SqlText(guid) + "'"); ;
            DataTable dt = CDB.HandleDBSelect(sb.ToString(), true);
            if (dt.Rows.Count > 0)
            {
                string content = dt.Rows[0]["content"].ToString();
                // Cells that fail to parse leave defaults: 0 for state and uid, and
                // DateTime.MinValue for the create, update and client times.
                int state; int.TryParse(dt.Rows[0]["state"].ToString(), out state); 

                long uid; long.TryParse(dt.Rows[0]["uid"].ToString(), out uid);
           
                DateTime ctimestamp, timestamp, ctimestampLMT,time;
                ctimestamp = timestamp = ctimestampLMT = new DateTime();
                string list_iduidRet = dt.Rows[0]["list_iduid"].ToString();
                string list_idRet = dt.Rows[0]["list_id"].ToString();
                // create_time, update_time and client_time go into the constructor in that order,
                // as its timestamp, ctimestampLMT and ctimestamp arguments.
                DateTime.TryParse(dt.Rows[0]["create_time"].ToString(), out timestamp);
                DateTime.TryParse(dt.Rows[0]["update_time"].ToString(), out ctimestampLMT);
                DateTime.TryParse(dt.Rows[0]["client_time"].ToString(), out ctimestamp);
                DateTime? doneTime= null;
                DateTime? stickTime = null;
                // A NULL cell reads as an empty string, fails TryParse and leaves the nullable
                // time null.
                if (DateTime.TryParse(dt.Rows[0]["done_time"].ToString(), out time)) doneTime = time; 
                if (DateTime.TryParse(dt.Rows[0]["stick_time"].ToString(), out time)) stickTime = time; 
                contentRet = new Model.CListOne(guid, list_iduid, list_id, content, state, timestamp, ctimestampLMT, ctimestamp,doneTime,stickTime);
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// This and the next two interface members throw NotSupportedException in this
        /// implementation.
        /// </summary>
        public bool GetTxtFromUrl(string ret)
        {
            throw new NotSupportedException();
        }
        public string JoinStr(Dictionary<string, string> dic)
        {
            throw new NotSupportedException();
        }
        public bool Login(LorroRix.UserOpenShare userShare)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Rewrites content, list_iduid, list_id and state by guid and sets update_time from
        /// client_update_time. create_time and update_timeNet are added only when they are not
        /// CState.dateNull.
        /// </summary>
        public bool Modify(Model.UserItem item)
        {
            //state,create_time,update_time,update_timeNet,done_time
            string localTimestampStr = TimeCov.ToDateTimeStr(item.client_update_time);
            StringBuilder sbUpdate = new StringBuilder();
            sbUpdate.AppendFormat("update [User] set uid={0},update_time=#{1}#,content='{2}', list_iduid='{3}',list_id='{4}' ", CState.userShare.myUid, localTimestampStr, item.content.Replace("'", "''"), SqlText(item.listiduid), SqlText(item.list_id));
            sbUpdate.AppendFormat(",state={0}", item.state);
            if (item.create_time != CState.dateNull)
                sbUpdate.AppendFormat(",create_time=#{0}#", TimeCov.ToDateTimeStr(item.create_time));
            if (item.update_timeNet != CState.dateNull)
                sbUpdate.AppendFormat(",update_timeNet=#{0}#", TimeCov.ToDateTimeStr(item.update_timeNet));
            // done_time and stick_time are always written, as NULL when the item has none, so a
            // cleared time in the item clears the column.
            sbUpdate.AppendFormat("," + GetPair("done_time", item.Done_time) );
            sbUpdate.AppendFormat("," + GetPair("stick_time", item.Stick_time) );
            sbUpdate.AppendFormat(" where [guid]='{0}'", SqlText(item.guid));
            return CDB.HandleDB(sbUpdate.ToString(),true);
        }
        /// <summary>
        /// Parameter form of Modify. update_time comes from timestamp, and update_timeNet is
        /// written only when timestampNet is not CState.dateNull. Create, done and stick times are
        /// not touched.
        /// </summary>
        public bool ModifyNew(string guid, string list_iduid, string list_id, string content, DateTime timestamp, DateTime timestampNet, int state)
        {
            string localTimestampStr = TimeCov.ToDateTimeStr(timestamp);
            string sql = "";
            if (timestampNet == CState.dateNull)
                sql = "update [User] set " + string.Format("uid={0},update_time=#{1}#,content='{3}' ,state={4},  list_iduid='{6}',list_id='{7}' where [guid]='{5}'", CState.userShare.myUid, localTimestampStr, TimeCov.ToDateTimeStr(timestampNet), content.Replace("'", "''"), state, SqlText(guid), SqlText(list_iduid), SqlText(list_id));
            else
                sql = "update [User] set " + string.Format("uid={0},update_time=#{1}#,update_timeNet=#{2}# ,content='{3}' ,state={4}  ,list_iduid='{6}',list_id='{7}' where [guid]='{5}'", CState.userShare.myUid, localTimestampStr, TimeCov.ToDateTimeStr(timestampNet), content.Replace("'", "''"), state, SqlText(guid), SqlText(list_iduid), SqlText(list_id));
            return CDB.HandleDB(sql, true);
        }
        /// <summary>
        /// Sets update_time and update_timeNet both to item.update_timeNet and writes or clears
        /// stick_time; uid is not restamped here.
        /// </summary>
        public bool Stick(Model.UserItem item)
        {
            StringBuilder sbUpdate = new StringBuilder();
            sbUpdate.AppendFormat("update [User] set update_time=#{0}#,update_timeNet=#{0}#", TimeCov.ToDateTimeStr(item.update_timeNet));
            if (item.Stick_time ==null)
            {
                sbUpdate.AppendFormat(",stick_time=NULL ");
            }
            else
            {
                sbUpdate.AppendFormat(",stick_time=#{0}# ", TimeCov.ToDateTimeStr(item.Stick_time));
            }
            sbUpdate.AppendFormat("where [guid]='{0}'", SqlText(item.guid));
            return CDB.HandleDB(sbUpdate.ToString(), true);
        }
        /// <summary>
        /// Sets state=0 and always rewrites create_time from item.create_time, unlike Modify, which
        /// skips a CState.dateNull create_time.
        /// </summary>
        public bool Recover(Model.UserItem item)
        {
            string localTimestampStr = TimeCov.ToDateTimeStr(item.client_update_time);
            string sql = "";
            if (item.update_timeNet == CState.dateNull)
                sql = "update [User] set " + string.Format("uid={0},create_time=#{5}# ,update_time=#{1}# ,state=0,  list_iduid='{4}' where [guid]='{3}'", CState.userShare.myUid, localTimestampStr, TimeCov.ToDateTimeStr(item.update_timeNet), SqlText(item.guid), SqlText(item.listiduid), TimeCov.ToDateTimeStr(item.create_time));
            else
                sql = "update [User] set " + string.Format("uid={0},create_time=#{5}# ,update_time=#{1}# ,update_timeNet=#{2}#,state=0,  list_iduid='{4}' where [guid]='{3}'", CState.userShare.myUid, localTimestampStr, TimeCov.ToDateTimeStr(item.update_timeNet), SqlText(item.guid), SqlText(item.listiduid), TimeCov.ToDateTimeStr(item.create_time));
            return CDB.HandleDB(sql, true);
        }

        #region Db拼接
        private static string SqlText(string value)
        {
            // Formatting with {0} turns null into an empty string. Every single quote is then
            // doubled, so it's becomes it''s inside the '...' literal.
            return string.Format("{0}", value).Replace("'", "''");
        }
        /// <summary>
        /// Each GetPair returns a ' col=value ' fragment with spaces on both sides for a set list;
        /// a null date gives ' col=NULL '.
        /// </summary>
        public static string GetPair(string col, DateTime? value)
        {
            if (value != null)
            {
                return string.Format(" {0}=#{1}# ", col, TimeCov.ToDateTimeStr(value));
            }
            else
            {
                return string.Format(" {0}=NULL ", col);
            }

        }
        /// <summary>
        /// Unlike the nullable overload, a plain DateTime is always written as a date.
        /// </summary>
        public static string GetPair(string col, DateTime value)
        {
                return string.Format(" {0}=#{1}# ", col, TimeCov.ToDateTimeStr(value));

        }
        public static string GetPair(string col, int value)
        {
            return string.Format(" {0}={1} ", col, value);
        }
        public static string GetPair(string col, long value)
        {
            return string.Format(" {0}={1} ", col, value);
        }
        public static string GetPair(string col, double value)
        {
            return string.Format(" {0}={1} ", col, value);
        }
        /// <summary>
        /// Quoted and escaped like SqlText; a null value gives col=''.
        /// </summary>
        public static string GetPair(string col, string value)
        {

            return string.Format(" {0}='{1}' ", col, string.Format("{0}", value).Replace("'", "''"));
        }
        /// <summary>
        /// True is written as 1 and false as 0.
        /// </summary>
        public static string GetPair(string col, bool value)
        {
            return string.Format(" {0}={1} ", col, value ? 1 : 0);
        }
        #endregion
    }
}
