using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LorroRix.C;
using LorroRix.Common;
using LorroRix.EnumClass;
using LorroRix.Model;

namespace LorroRix
{
    /// <summary>
    /// The user's tasks, plans, boards and tags on the service (the v2 JSON calls of EClass list,
    /// plan, board and tag), and the sync that merges them with the local store.
    /// </summary>
    class CDBNetV3
    {
        /// <summary>
        /// The fields that go to and come from the service, per model. A time field is sent from
        /// its Ex value and read into its text, which the Ex property parses.
        /// </summary>
        private static readonly Dictionary<Type, string[]> fields = new Dictionary<Type, string[]>()
        {
            { typeof(ModelList), new[] { "list_id", "content", "plan_id", "tag_list", "state", "create_time", "modify_time", "done_time", "stick_time" } },
            { typeof(ModelPlan), new[] { "plan_id", "plan_name", "plan_type", "plan_rule", "tag_list", "state", "create_time", "modify_time", "plan_create_note_time" } },
            { typeof(ModelBoard), new[] { "board_id", "board_name", "board_filter_rule", "list_sort_result", "type", "state", "create_time", "modify_time" } },
            { typeof(ModelTag), new[] { "tag_id", "tag_name", "state", "create_time", "modify_time" } },
        };

        /// <summary>
        /// What waits to be sent, in order. What the service cannot be reached for stays here for
        /// the next try.
        /// </summary>
        private static readonly List<Tuple<EClass, ModelClientBase, EUpdateStatus>> queue = new List<Tuple<EClass, ModelClientBase, EUpdateStatus>>();

        public void UpdateList(ModelListObj obj)
        {
            Queue(EClass.list, obj.item, obj.status);
        }

        public void UpdatePlan(ModelPlanObj obj)
        {
            Queue(EClass.plan, obj.item, obj.status);
        }

        public void UpdatePlan(ModelPlan item, EUpdateStatus status)
        {
            Queue(EClass.plan, item, status);
        }

        public void UpdateBoard(ModelBoardObj obj)
        {
            Queue(EClass.board, obj.item, obj.status);
        }

        /// <summary>
        /// Queues a change and sends the queue on a worker thread, as CDBNetV2.UpdateData does.
        /// </summary>
        private void Queue(EClass eClass, ModelClientBase item, EUpdateStatus status)
        {
            if (!CState.isValid())
                return;
            Enqueue(eClass, item, status);
            new Thread(() => SendQueued()).Start();
        }

        private static void Enqueue(EClass eClass, ModelClientBase item, EUpdateStatus status)
        {
            lock (queue)
                queue.Add(Tuple.Create(eClass, item, status));
        }

        /// <summary>
        /// Sends the queue in order. It stops at the first change that gets no answer, which stays
        /// queued; false then.
        /// </summary>
        public static bool SendQueued()
        {
            lock (queue)
            {
                while (queue.Count > 0)
                {
                    var change = queue[0];
                    EMethod eMethod = change.Item3 == EUpdateStatus.Create ? EMethod.create : change.Item3 == EUpdateStatus.Del ? EMethod.del : EMethod.update;
                    string ret = CUrlInterfaceV3.PostUrlJson<JObject>(change.Item1, eMethod, ToJson(change.Item2));
                    if (string.IsNullOrWhiteSpace(ret))
                        return false;
                    queue.RemoveAt(0);
                }
                return true;
            }
        }

        private static JObject ToJson(ModelClientBase item)
        {
            JObject o = new JObject();
            Type type = item.GetType();
            foreach (string name in fields[type])
            {
                var ex = type.GetProperty(name + "Ex");
                object value = ex != null && ex.PropertyType == typeof(DateTime?) ? TimeCov.ToDateTimeStr((DateTime?)ex.GetValue(item), true) : type.GetProperty(name).GetValue(item);
                o[name] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
            }
            return o;
        }

        private static T FromJson<T>(JObject o) where T : ModelClientBase, new()
        {
            T item = new T();
            foreach (string name in fields[typeof(T)])
            {
                JToken token;
                if (o.TryGetValue(name, out token) && token.Type != JTokenType.Null)
                {
                    var property = typeof(T).GetProperty(name);
                    property.SetValue(item, token.ToObject(property.PropertyType));
                }
            }
            return item;
        }

        /// <summary>
        /// The user's records of one kind on the service, by id; null when they cannot be read.
        /// An expired token (10703) signs the user out.
        /// </summary>
        public static Dictionary<string, T> GetAll<T>(EClass eClass) where T : ModelClientBase, new()
        {
            string ret = CUrlInterfaceV3.PostUrlJson<string>(eClass, EMethod.getlist, null);
            try
            {
                RootRtn<List<JObject>> result = JsonConvert.DeserializeObject<RootRtn<List<JObject>>>(ret);
                if (result == null)
                    return null;
                if (result.code == 10703)
                {
                    CState.userShare.myUid = 0;
                    CState.userShare.nickname = "";
                    CState.userShare.enabled = false;
                    return null;
                }
                if (result.code != 0 || result.data == null)
                    return null;
                string idName = fields[typeof(T)][0];
                return result.data.ToDictionary(o => o.Value<string>(idName), o => FromJson<T>(o));
            }
            catch (Exception ex)
            {
                WriteLog.Write("sync read " + eClass, ex);
                return null;
            }
        }

        /// <summary>
        /// The user's order of the boards on the service; null when it cannot be read.
        /// </summary>
        public static ModelBoardSort GetBoardSort()
        {
            string ret = CUrlInterfaceV3.PostUrlJson<string>(EClass.board, EMethod.queryboardsort, null);
            try
            {
                RootRtn<ModelBoardSort> result = JsonConvert.DeserializeObject<RootRtn<ModelBoardSort>>(ret);
                return result != null && result.code == 0 ? result.data : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Binds another sign-in provider to the signed-in user.
        /// </summary>
        public static CommRtnOther LoginAuthBind(RootLogin rootLogin)
        {
            string ret = CUrlInterfaceV3.PostUrlJson<RootLogin>(EClass.login_auth, EMethod.bind, rootLogin);
            return JsonConvert.DeserializeObject<CommRtnOther>(ret) ?? new CommRtnOther() { code = -1, msg = CState.clan.GetLanFromEnum(EMulLanguage.tipLoginFailed) };
        }

        /// <summary>
        /// What of the service's records is new (dicCreate) or newer (dicModify) than the local
        /// ones, by modify time.
        /// </summary>
        public static DataUpdateSummary<T> Compare<T>(Dictionary<string, T> local, Dictionary<string, T> remote) where T : ModelClientBase
        {
            DataUpdateSummary<T> summary = new DataUpdateSummary<T>();
            foreach (var kv in remote)
            {
                T mine;
                if (!local.TryGetValue(kv.Key, out mine))
                    summary.dicCreate.Add(kv.Key, kv.Value);
                else if (kv.Value.modify_timeEx > mine.modify_timeEx)
                    summary.dicModify.Add(kv.Key, kv.Value);
            }
            return summary;
        }

        /// <summary>
        /// Merges one kind: the service's new and newer records into the local store, and what is
        /// only or newer here sent to the service.
        /// </summary>
        private bool Merge<T>(EClass eClass, Dictionary<string, T> local, Func<T, bool> create, Func<T, bool> modify) where T : ModelClientBase, new()
        {
            Dictionary<string, T> remote = GetAll<T>(eClass);
            if (remote == null)
                return false;
            DataUpdateSummary<T> summary = Compare(local, remote);
            foreach (T item in summary.dicCreate.Values)
                create(item);
            foreach (T item in summary.dicModify.Values)
                modify(item);
            foreach (var kv in local)
            {
                if (!remote.ContainsKey(kv.Key))
                    Enqueue(eClass, kv.Value, EUpdateStatus.Create);
                else if (kv.Value.modify_timeEx > remote[kv.Key].modify_timeEx)
                    Enqueue(eClass, kv.Value, EUpdateStatus.Modify);
            }
            return SendQueued();
        }

        /// <summary>
        /// The sync is the paid service: only a signed-in user with VIP days has it.
        /// </summary>
        public static bool IsSyncPaid()
        {
            return CState.isValid() && CState.frmViewModelEntity.mVipDays > 0;
        }

        /// <summary>
        /// The plans only, as the plan list refreshes them.
        /// </summary>
        public bool SyncPlan()
        {
            if (!IsSyncPaid())
                return false;
            CDBV3 db = new CDBV3();
            Dictionary<string, ModelPlan> plans;
            db.GetAllPlan(out plans);
            return Merge(EClass.plan, plans, db.CreatePlan, db.ModifyPlan);
        }

        /// <summary>
        /// One pass of the sync: sends what is queued, then merges the service's tags, plans,
        /// boards, tasks and board order with the local store. False for a user without VIP days, or
        /// when the service could not be read.
        /// </summary>
        public bool SyncData()
        {
            if (!IsSyncPaid())
                return false;
            SendQueued();
            CDBV3 db = new CDBV3();
            Dictionary<string, ModelTag> tags;
            Dictionary<string, ModelBoard> boards;
            Dictionary<string, ModelList> lists;
            db.GetAllTag(out tags);
            db.GetAllBoard(out boards);
            db.GetAllModelList(out lists);
            if (!(Merge(EClass.tag, tags, db.CreateTag, db.ModifyTag) && SyncPlan()
                && Merge(EClass.board, boards, db.CreateBoard, db.ModifyBoard)
                && Merge(EClass.list, lists, db.CreateList, db.ModifyList)))
                return false;
            ModelBoardSort remoteSort = GetBoardSort();
            ModelBoardSort localSort;
            db.GetQueryBoardSort(out localSort);
            if (remoteSort != null && remoteSort.modify_time > localSort.modify_time)
                db.UpdateBoardSort(remoteSort);
            return true;
        }
    }
}
