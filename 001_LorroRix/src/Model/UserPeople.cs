/*
 * Collects the data types passed between the client's models and its server JSON. The Obj classes
 * pair a model with an EUpdateStatus; CommRtn, CommRtnOther and the RootRtn pair wrap replies,
 * with the payload either as object or typed through RootRtn<T>. Login, payment, product and batch
 * sync types mirror JSON field names through Newtonsoft.Json, and ModelBatchItem turns its
 * nullable done and stick times into fixed-format strings. CParaLogin and the CParaReturn family
 * are field-based parameter and reply holders, and CListOne carries one list record with two
 * constructors.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LorroRix.EnumClass;
using System.Windows.Controls;
using LorroRix.Helper;

namespace LorroRix.Model
{
    /// <summary>
    /// 说明文字与实体对象
    /// </summary>
    internal class UserItemObj
    {
        /// <summary>
        /// Pairs one model item with an EUpdateStatus value; the four classes after it repeat this
        /// shape for tags, plans, boards and lists.
        /// </summary>
        public UserItem item { get; set; }
        public EUpdateStatus status { get; set; }
    }
    internal class ModelTagObj
    {
        public ModelTag item { get; set; }
        public EUpdateStatus status { get; set; }
    }
    internal class ModelPlanObj
    {
        public ModelPlan item { get; set; }
        public EUpdateStatus status { get; set; }
    }
    internal class ModelBoardObj
    {
        public ModelBoard item { get; set; }
        public EUpdateStatus status { get; set; }
    }
    internal class ModelListObj
    {
        public ModelList item { get; set; }
        public EUpdateStatus status { get; set; }
    }
    internal class CPassEntity
    {
        /// <summary>
        /// Carries a UserItem together with an integer index; both are public fields set by the
        /// constructor.
        /// </summary>
        public UserItem userItem;
        public int index;
        public CPassEntity(UserItem userItem, int index)
        {
            this.userItem = userItem;
            this.index = index;
        }
    }
    /// <summary>
    /// 界面设置
    /// </summary>
    class CFormSetting
    {
        /// <summary>
        /// 0-媒体大小；1-顶边；2-底边；3-左边；4-右边；5-左上角；6-左下角；7-右下角；8-右下角；9-特殊状态
        /// </summary>
        public int sorption = 0;
        public bool bLock = false;
    }
}

namespace LorroRix.Model
{
    /// <summary>
    /// Reply envelope with code and msg; data is typed object, so Newtonsoft.Json leaves a JSON
    /// object or array in it as a JToken rather than a specific class.
    /// </summary>
    public class CommRtnOther
    {
        public int code { get; set; }
        public string msg { get; set; }
        /// <summary>
        /// JSON传输的数据
        /// </summary>
        public object data { get; set; }
    }
    /// <summary>
    /// Request signing fields: key, signature, timestamp and app id, all as strings.
    /// </summary>
    public class CommSend
    {
        public string appKey { get; set; }
        public string sign { get; set; }
        public string timestamp { get; set; }
        public string appId { get; set; }
    }
    /// <summary>
    /// Reply envelope using err_code and err_msg; UnifiedOrderInfo extends it with order fields.
    /// </summary>
    public class CommRtn
    {
        public int err_code { get; set; }
        public string err_msg { get; set; }
        /// <summary>
        /// 旧版。
        /// </summary>
        public object result { get; set; }
        public object lists_info { get; set; }
    }
    #region Mini_pay
    public class ProductInfo
    {
        public string product_id { get; set; }
        /// <summary>
        /// pay_amount is an integer here but a double in RecordInfo.
        /// </summary>
        public int pay_amount { get; set; }
        public string valid_time { get; set; }
        public int day_count { get; set; }
        public string title { get; set; }
        public string detail { get; set; }
    }
    /// <summary>
    /// 接收常规返回
    /// </summary>
    public class RecordInfo
    {
        /// <summary>
        /// "支付流水号",
        /// </summary>
        public string pay_id { get; set; }
        /// <summary>
        /// "用户编号",
        /// </summary>
        public int uid { get; set; }
        /// <summary>
        /// "支付金额",
        /// </summary>
        public double pay_amount { get; set; }
        /// <summary>
        /// 对应JSON标准的负数日期和类PHP的date格式化不兼容。
        /// </summary>
        public string pay_time { get; set; }
        /// <summary>
        /// "支付渠道 WX",
        /// </summary>
        public string pay_channel { get; set; }
        /// <summary>
        /// "支付类型 NATIVE",
        /// </summary>
        public string pay_type { get; set; }
        /// <summary>
        /// "产品编号",
        /// </summary>
        public string product_id { get; set; }
        /// <summary>
        /// "订单状态 1已支付，2取消，3退款"
        /// </summary>
        public string state { get; set; }
    }
    /// <summary>
    /// PHP提交返回值方式。每个接口单独指明
    /// </summary>
    public class UnifiedOrderInfo : CommRtn
    {
        /// <summary>
        /// "取值如下：JSAPI，NATIVE，APP",
        /// </summary>
        public string trade_type { get; set; }
        /// <summary>
        /// Identifier of the prepared payment, kept alongside code_url and out_trade_no.
        /// </summary>
        public string prepay_id { get; set; }
        /// <summary>
        /// "二维码链接",
        /// </summary>
        public string code_url { get; set; }
        /// <summary>
        /// 订单号
        /// </summary>
        public string out_trade_no { get; set; }
    }
    #endregion
    #region "四个公用的包含其他JSON数据的传输对象"
    /// <summary>
    /// Login request envelope: device and client details at the top level, the login fields
    /// themselves in data.
    /// </summary>
    public class RootLogin
    {
        /// <summary>
        /// Mac地址
        /// </summary>
        public string mac_addr { get; set; }
        /// <summary>
        /// 企鹅独占设备
        /// </summary>
        public string m_type { get; set; }
        /// <summary>
        /// 企鹅独占运营商信息
        /// </summary>
        public string operater_info { get; set; }
        /// <summary>
        /// 企鹅独占网络信息
        /// </summary>
        public string net_info { get; set; }
        /// <summary>
        /// 企鹅独占系统信息
        /// </summary>
        public string system_info { get; set; }
        /// <summary>
        /// open_type, client_type and client_ver describe the client, all as strings.
        /// </summary>
        public string open_type { get; set; }
        public string client_type { get; set; }
        public string client_ver { get; set; }
        /// <summary>
        /// JSON传输对象
        /// </summary>
        public object data { get; set; }
    }

    /// <summary>
    /// 泛型
    /// </summary>
    public class RootRtn<T>
    {
        /// <summary>
        /// With a concrete T, Newtonsoft.Json deserializes data straight into that type; the
        /// non-generic RootRtn below leaves it as object.
        /// </summary>
        public int code { get; set; }
        public string msg { get; set; }
        /// <summary>
        /// JSON传输对象
        /// </summary>
        public T data { get; set; }
    }
    /// <summary>
    /// 非泛型
    /// </summary>
    public class RootRtn
    {
        public int code { get; set; }
        public string msg { get; set; }
        /// <summary>
        /// JSON传输对象
        /// </summary>
        public object data { get; set; }
    }
    #endregion
    #region "登录用到的类包"
    /// <summary>
    /// 与登录注册相一致
    /// </summary>
    public class DataLogin
    {
        /// <summary>
        /// 微信登录专用
        /// </summary>
        public string code { get; set; }
        public string open_id { get; set; }
        public string open_nick { get; set; }
        public string union_id { get; set; }
        /// <summary>
        /// 邮箱
        /// </summary>
        public string mail { get; set; }
        /// <summary>
        /// md5二次
        /// </summary>
        public string passwd { get; set; }
    }
    /// <summary>
    /// 不管登录或注册
    /// </summary>
    public class DataLoginRtn
    {
        /// <summary>
        /// 无数据就是0
        /// </summary>
        public int uid { get; set; }
        public string open_nick { get; set; }
        public string token { get; set; }
        /// <summary>
        /// 以前2，目前5微信登录
        /// </summary>
        public int login_type { get; set; }
        public string head_img_url { get; set; }
    }

    /// <summary>
    /// Reply holding a single list_id.
    /// </summary>
    public class DataRtnCreate
    {
        public string list_id { get; set; }
    }
    public class TokenRtnCheck
    {
        /// <summary>
        /// checked is a C# keyword, so the property is named Checked and mapped back to the JSON
        /// key checked; its value is kept as a string.
        /// </summary>
        [JsonProperty("checked")]
        public string Checked { get; set; }
    }
    /// <summary>
    /// can_pay arrives as a string, so a check must compare text such as "1", not a number.
    /// </summary>
    public class CanBuyDiscountRtn
    {
        /// <summary>
        /// 1可购，0不可购
        /// </summary>
        public string can_pay { get; set; }
    }
    /// <summary>
    /// "<strong>实际返回天数</strong> = vip_days。如果用户在支付中使用优惠券的话，实际返回天数的计算方式为：vip_days = product_info里面的day_count + add_days"
    /// </summary>
    public class VipDaysRtn
    {
        /// <summary>
        /// 用户剩余天数；小于0过期
        /// </summary>
        public int vip_days { get; set; }
    }
    public class ProductItem
    {
        /// <summary>
        /// Prices are integers in the smallest currency unit, so amount 1990 means 19.90; is_ios
        /// and is_discount are integer flags.
        /// </summary>
        public string product_id { get; set; }
        public string product_name { get; set; }
        /// <summary>
        /// 原价。单位：分
        /// </summary>
        public int amount_ori { get; set; }
        /// <summary>
        /// 现价。单位：分
        /// </summary>
        public int amount { get; set; }
        public int days { get; set; }
        public int state { get; set; }
        public string detail { get; set; }
        /// <summary>
        /// 针对微信后台的审核，设置此字段为1可用于IOS可见。
        /// </summary>
        public int is_ios { get; set; }
        /// <summary>
        /// 是否已打折
        /// </summary>
        public int is_discount { get; set; }
    }
    /// <summary>
    /// Field names are lowercase and unseparated as in the JSON; timestamp is an integer while
    /// every other field is a string.
    /// </summary>
    public class UnifiedOrderRtn
    {
        public string appid { get; set; }
        public string partnerid { get; set; }
        public string package { get; set; }
        public string noncestr { get; set; }
        public int timestamp { get; set; }
        public string prepayid { get; set; }
        public string sign { get; set; }
    }
    #endregion
    #region Batchdata
    /// <summary>
    /// One record in a batch sync. The DateTime? done and stick times are ignored by JSON and sent
    /// through done_timeStr and stick_timeStr under the names done_time and stick_time.
    /// </summary>
    internal class ModelBatchItem
    {
        /// <summary>
        /// 服务器和客户端记录标识1-6
        /// </summary>
        public string nid { set; get; }
        /// <summary>
        /// 随机字符串唯一标识
        /// </summary>
        public string list_id { set; get; }
        /// <summary>
        /// 服务器和客户端记录创建时间1-6
        /// </summary>
        public DateTime? create_time { set; get; }
        /// <summary>
        /// 服务器和客户端记录变更时间1-6
        /// </summary>
        public DateTime modify_time { set; get; }
        [JsonIgnore]
        public DateTime? done_timedt { set; get; }
        /// <summary>
        /// Kept out of the JSON, like done_timedt: stick_timeStr is written as stick_time.
        /// </summary>
        [JsonIgnore]
        public DateTime? stick_timedt { set; get; }
        public string content { set; get; }
        /// <summary>
        /// 服务器和客户端记录校验和
        /// </summary>
        public string checksum { set; get; }

        /// <summary>
        /// 0常规，1完成，2删除
        /// </summary>
        public int state { set; get; }
        /// <summary>
        /// Read-only, so Newtonsoft.Json writes it but has nothing to set when reading. A null time
        /// is sent as the all-zero date text, which DateTime.TryParse rejects; that is the case in
        /// which ModelList.done_timeEx clears its string.
        /// </summary>
        [JsonProperty(PropertyName = "done_time")]
        public string done_timeStr
        {
            get
            {
                if (done_timedt != null)
                    return done_timedt.Value.ToString("yyyy-MM-dd HH:mm:ss");
                else
                    return  "0000-00-00 00:00:00";
            }
        }
        /// <summary>
        /// Same format and null handling as done_timeStr.
        /// </summary>
        [JsonProperty(PropertyName = "stick_time")]
        public string stick_timeStr
        {
            get
            {
                if (stick_timedt != null)
                    return stick_timedt.Value.ToString("yyyy-MM-dd HH:mm:ss");
                else
                    return "0000-00-00 00:00:00";
            }
        }
    }

    internal class ModelBatchItems
    {
        /// <summary>
        /// uid is a long, and list_batch_data is typed object so any shape, such as a list of
        /// ModelBatchItem, is serialized as it is.
        /// </summary>
        public long uid { set; get; }
        public string client_ver { get; set; }
        /// <summary>
        /// client_time is a DateTime, so Newtonsoft.Json writes it in its default ISO 8601 form,
        /// unlike the formatted strings in ModelBatchItem.
        /// </summary>
        public DateTime client_time { get; set; }
        /// <summary>
        /// 使用对象而不是列表。屏蔽差错的外层JSON转换，直接处理C\#类型
        /// </summary>
        public object list_batch_data { set; get; }
    }
    #endregion
    /// <summary>
    /// Every time is a string here, so any text the server sends, including all-zero dates,
    /// deserializes without error; state is int?, so a missing state stays null instead of becoming
    /// 0.
    /// </summary>
    internal class ModelItem
    {
        public string list_id { set; get; }

        public string client_time { set; get; }
        public string create_time { set; get; }
        public string modify_time { set; get; }
        public string done_time { set; get; }
        public string stick_time { set; get; }
        public string content { set; get; }
        public string checksum { set; get; }

        /// <summary>
        /// 0常规，1完成，2删除
        /// </summary>
        public int? state { set; get; }
    }

    internal class ModelLogin
    {
        public string mobile { set; get; }
        public string open_id { get; set; }
        public string open_nick { get; set; }
        /// <summary>
        /// "登录类型 2个人用户,5微信,",
        /// </summary>
        public int login_type { get; set; }
        public string client_type { get; set; }
        /// <summary>
        /// "新版本开放平台类型wx/web/mobile或新终端类型windows/phone/pad/width",
        /// </summary>
        public string open_type { get; set; }
        public string passwd { set; get; }
        public string client_ver { get; set; }
        public string mac_addr { get; set; }
        public string client_ip { get; set; }
        public int action { get; set; }
        public string client_time { get; set; }
        /// <summary>
        /// 企鹅独占设备
        /// </summary>
        public string m_type { get; set; }
        /// <summary>
        /// 企鹅独占运营商信息
        /// </summary>
        public string operater_info { get; set; }
        /// <summary>
        /// 企鹅独占网络信息
        /// </summary>
        public string net_info { get; set; }
        /// <summary>
        /// 企鹅独占系统信息
        /// </summary>
        public string system_info { get; set; }
        /// <summary>
        /// 1-男; 2-女 ; 0-保密
        /// </summary>
        public string sex { get; set; }

        public string province { get; set; }

        public string city { get; set; }

        public string country { get; set; }

        public string privilege { get; set; }
        public string unionid { get; set; }
        /// <summary>
        /// create_time is a DateTime while client_time above is a string.
        /// </summary>
        public DateTime create_time { get; set; }
		public string mail { get; set; }
    }
}

namespace LorroRix.Model
{
    /// <summary>
    /// String fields start empty rather than null, so an unset field holds an empty string; action
    /// defaults to 1 and timestamp to 0.
    /// </summary>
    internal class CParaLogin
    {
        public string mobile = "";
        public string open_id = "";
        public string open_nick = "";
        public string open_type = "";
        public string passwd = "";
        public string client_ver = "";
        public string mac_addr = "";
        public string client_ip = "";
        public int action = 1;//1登录，2退出
        /// <summary>
        /// timestamp is an int, unlike the string client_time in ModelLogin.
        /// </summary>
        public int timestamp = 0;
        public string m_type = "";
        public string operater_info = "";
        public string net_info = "";
        public string system_info = "";

        public string GetValue()
        {
            string strReturn = "";
            System.Reflection.MemberInfo[] propertyInfo = this.GetType().GetMembers();

            return strReturn;
        }
    }
    /// <summary>
    /// Base reply with error code, message and checksum; CParaRetLogin and CParaRetContent add
    /// their own fields.
    /// </summary>
    internal class CParaReturn
    {
        public int err_code;
        public string err_msg;
        public string checksum;
    }

    internal class CParaRetLogin : CParaReturn
    {
        /// <summary>
        /// uid is a long here, matching UserItem.uid, while DataLoginRtn and RecordInfo use int.
        /// </summary>
        public long uid;
        public string target_vet;
        public int priority = 0;//0空闲1优先

    }
    internal class CParaRetContent : CParaReturn
    {
        /// <summary>
        /// content, state and create_time extend the base fields; create_time is kept as text.
        /// </summary>
        public string content;
        public int state;
        public string create_time;
    }
    
    public class CListOne
    {
        public string guid { set; get; }
        public string list_iduid { get; set; }
        public string list_id { get; set; }
        public string content { set; get; }
        public int state { set; get; }
        public DateTime create_time { set; get; }
        public DateTime update_time { set; get; }
        public DateTime client_time { set; get; }

        public DateTime? done_time { set; get; }
        public DateTime? stick_time { set; get; }
        /// <summary>
        /// Fills every property from its arguments, in the order they are declared.
        /// </summary>
        public CListOne(string guid, string list_iduid, string list_id, string content,
            int state, DateTime create_time, DateTime update_time, DateTime client_time,
            DateTime? done_time, DateTime? stick_time)
        {
            this.guid = guid;
            this.list_iduid = list_iduid;
            this.list_id = list_id;
            this.content = content;
            this.state = state;
            this.create_time = create_time;
            this.update_time = update_time;
            this.client_time = client_time;

            this.done_time = done_time;
            this.stick_time = stick_time;
        }
        /// <summary>
        /// Leaves guid and list_id unset, so they stay null until assigned.
        /// </summary>
        public CListOne(string list_iduid, string content, int state, DateTime create_time, DateTime update_time, 
            DateTime client_time, DateTime? done_time, DateTime? stick_time)
        {
            this.list_iduid = list_iduid;
            this.content = content;
            this.state = state;
            this.create_time = create_time;
            this.update_time = update_time;
            this.client_time = client_time;

            this.done_time = done_time;
            this.stick_time = stick_time;
        }
    }
}
