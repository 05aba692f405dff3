/*
 * Declares the operations of a store for user items: login, creating, changing, finishing,
 * deleting and recovering items, and queries for range counts and single entries. Every method
 * returns a bool, and the queries hand their data back through out parameters.
 */
using System;
using System.Collections.Generic;

using LorroRix.Common;
using LorroRix.EnumClass;
using LorroRix.Model;
using Newtonsoft.Json;

using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;


using LorroRix.Helper;
using LorroRix.Base;

namespace LorroRix.Model
{
    interface IDataBaseLoc
    {
        bool Login(UserOpenShare userShare);
        /// <summary>
        /// Each item operation takes the whole UserItem and reports its outcome as a bool.
        /// </summary>
        bool Create(UserItem item);
        bool Modify(UserItem item);

        bool DoneList(UserItem item);
        bool GetTxtFromUrl(string ret);
        bool Delete(UserItem item, bool isDelLoc);
        bool Recover(UserItem item);

        /// <summary>
        /// 获取待办列表区间统计
        /// </summary>
        /// <param name="start_time"></param>
        /// <param name="end_time"></param>
        /// <param name="state"></param>
        /// <param name="dicList"></param>
        /// <returns></returns>
        bool GetListCount(DateTime start_time, DateTime end_time, int state, out Dictionary<string, string> dicList);

        /// <summary>
        /// 获取待办列表单条
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="list_iduid"></param>
        /// <param name="list_id"></param>
        /// <param name="contentRet"></param>
        /// <returns></returns>
        bool GetListOne(string guid, string list_iduid, string list_id, out CListOne contentRet);


        /// <summary>
        /// Builds one string from a key/value dictionary. The format is left to the implementation.
        /// </summary>
        string JoinStr(Dictionary<string, string> dic);
    }
}
