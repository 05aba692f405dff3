namespace LorroRix.EnumClass
{
    /// <summary>
    /// step
    /// </summary>
    enum ESort
    {
        //query_step_list，in_tpye为2
        CreateTimeAsc, //按【创建时间，最早优先】排序（按【创建时间】升序）
        /// <summary>
        /// Values run 0 to 5 in declaration order, so reordering members changes the sort code.
        /// </summary>
        CreateTimeDesc, //按【创建时间，最新优先】排序（按【创建时间】降序）
        UpdateTimeAsc, //按【修改时间，最早优先】排序（按【修改时间】升序）
        UpdateTimeDesc, //按【修改时间，最新优先】排序（按【修改时间】降序）
        DoneTimeAsc, //按【完成时间，最早优先】排序（按【完成时间】升序）
        DoneTimeDesc, //按【完成时间，最新优先】排序（按【完成时间】降序） 
    }

    /// <summary>
    /// 更新状态
    /// </summary>
    public enum EUpdateStatus
    {
        /// <summary>
        /// create
        /// </summary>
        Create,
        /// <summary>
        /// Modify
        /// </summary>
        Modify,
        /// <summary>
        /// Del
        /// </summary>
        Del,
        /// <summary>
        /// done
        /// </summary>
        Done,
        /// <summary>
        /// recover
        /// </summary>
        Recover,
        /// <summary>
        /// Stick
        /// </summary>
        Stick
    }

    /// <summary>
    /// 效果内容
    /// </summary>
    enum EContentState
    {
        /// <summary>
        /// Explicit numbers matching the stored states. All = 9 is only a query filter, never an
        /// item state.
        /// </summary>
        Todo = 0,//正常0
        Done = 1,//已完成1
        Del = 2,//删除2
        All = 9,//查询时已完成全部内容
    }

    /// <summary>
    /// Compared with err_code in service responses. Only sucess = 0 counts as success.
    /// </summary>
    enum ErrCode
    {
        /// <summary>
        /// 与article.errcode一致，没有该类型的异常
        /// </summary>
        sucess = 0,
        /// <summary>
        /// 参数错误
        /// </summary>
        paraErr = -1,
        /// <summary>
        /// 工服接口调用失败
        /// 网络异常
        /// </summary>
        netErr = -2,
        authorityErr = 401
    }

    /// <summary>
    /// A task's state as the v1 service sends it.
    /// </summary>
    enum EListStatus
    {
        hasDone = 1,
    }

    /// <summary>
    /// A plan's rule: every day, chosen weekdays, chosen days of the month, a day of the year
    /// (solar or lunar). Stored as plan_type.
    /// </summary>
    enum EPlanType
    {
        Day = 1,
        Week = 2,
        Month = 3,
        Year = 4,
        Year2 = 5,
    }

    /// <summary>
    /// The state of a plan, board or tag: 1 in use, 2 deleted.
    /// </summary>
    enum EMarkdownState
    {
        Normal = 1,
    }

    enum EPlan
    {
        Del = 2,
    }

    enum RetState
    {
        OK = 0,
        Error = 1
    }

    /// <summary>
    /// The member name becomes a URL path segment via ToString, so renaming one changes the request
    /// path. none = 0 omits the segment.
    /// </summary>
    enum EVersion
    {
        none = 0,
        v1,
        v2,
        v3
    }

    /// <summary>
    /// Also used as a path segment by name, so renaming breaks the endpoint. none omits it.
    /// </summary>
    enum EClass
    {
        none = 0,
        list,//待办
        pay,//会员
        tag,
        plan,
        board,
        report,//检测报告
        cashback,//返现
        cashback_auth,//返现认证
        login_auth,//登录
    }

    /// <summary>
    /// mail = 0 here, unlike ETypeLoginNew, where mail is 5.
    /// </summary>
    public enum ETypeLogin
    {
        mail = 0,
        google,
        facebook,
        weixin,
        qq
    }

    /// <summary>
    /// URLs use the member name, not its number, so names must match the service's method names
    /// exactly.
    /// </summary>
    enum EMethod
    {
        product_list = 1,   //获取会员产品列表
        add_record = 2,     //增加充值记录
        query_records = 3,  //查询会员充值记录
        unified_order = 4,  //调用微信支付统一下单接
        pay_notice = 5,     //微信回调返回支付结果

        log = 6,            //订阅/取消订阅
        logv2 = 7,          //新版订阅
        add_list2 = 8,      //新增计划/任务
        mod_list2 = 9,      //修改计划/任务
        done_list2 = 10,    //完成计划/任务
        del_list = 11,      //删除计划/任务
        recover_list = 12,  //恢复计划/任务
        query_lists2 = 13,  //查询计划/任务列表
        batch_add_lists = 14, //批量增加
        feedback = 15,      //反馈
        share = 16,         //分享
        reg = 17,           //用户注册
        ver = 18,           //获取待办系统版本号
        stick_list = 19,    //一级要点置顶

        query_list = 20,    //查询单个计划/任务
        query_lists = 21,    //查询记录列表,提供，更新、完成、删除、恢复、新增要点四个操作后的统计数量，当前统计已完成、未完成数
        query_num = 22,
        login = 23,//登录
        logout = 24,//登出

        //获取登录数据
        get = 25,//v1
        get2 = 26,//v2
        create = 27, //创建v1  v2
        update = 28, //编辑要点，v2
        edit = 29,//修改工作计划/笔记名、修改笔记备注,v2
        done = 30,//完成（包括标记为已完成和未完成操作）v2
        recover = 31,//恢复要点到未完成状态v2
        del = 32,//删除工作计划/记录v2
        stick = 33,//置顶/取消置顶 v2

        check_token = 34,//检查token是否过期

        activity = 35,
        activity_status = 36,
        vip_days = 37,
        can_buy_discount = 38, // 是否可以购买折后价格

        delete = 39,//删除二级要点,v2
        getlist = 40,
        getbyboardid = 41,

        updateboardsort = 42,
        queryboardsort = 43,

        commonreport = 44,

        summary = 45,

        detail = 46,
        bind = 47,
        list = 48,
    }
}
