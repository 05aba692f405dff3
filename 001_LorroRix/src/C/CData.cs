/*
 * Declares an empty CData class and DataUpdateSummary, which sorts ModelClientBase objects into
 * separate create, modify and delete dictionaries keyed by string, so a key appears at most once
 * in each.
 */
using System.Collections.Generic;
using LorroRix.Common;
using LorroRix.Helper;
using LorroRix.Model;

namespace LorroRix.C
{
    public class CData
    {
        public CData()
        {
        }
    }
    /// <summary>
    /// 变化数据集合
    /// </summary>
    public class DataUpdateSummary<T> where T : ModelClientBase
    {
        public Dictionary<string, T> dicCreate = new Dictionary<string, T>();
        public Dictionary<string, T> dicModify = new Dictionary<string, T>();
        public Dictionary<string, T> dicDelete = new Dictionary<string, T>();
    }
}
