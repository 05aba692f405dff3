namespace LorroRix
{
    /// <summary>
    /// 多语言枚举
    /// </summary>
    enum EMulLanguage
    {
        /// <summary>
        /// Language keys. Values follow declaration order, so inserting a member shifts every later
        /// value wherever keys are stored or matched by number.
        /// </summary>
        ExistSoft,
        login,
        loginEx,
        Exit,
        loginExit,
        autoRun,
        autoRunMission,
        autoRunMissionCancel,
        Font,
        FontSize,
        FontMargin,
        FontColor,
        hotKeyErr,
        hotKey,
        tipRefresh,
        tipClose,
        tiplogin,
        tipSetting,
        tipExport,
        tipUrl,
        ExistAndClearData,
        tip,

        noLoginTip,
        noLoginTipExpire,
        tipSorption,
        tipLengthMaxErr,
        tipCopyUrl,
        tipComment,
        tipExportDesk,
        tipHelp,
        tipOfficial,
        tipLock,
        tipUnLock,
        tipLoginFailed,
        tipProxy,
        tipProxyCancel,
        tipResetLocation,
        tipExitUserTitle,
        tipExitUserContent,
        tipRecharge,
        tipRenewal,
        tipExpired,
        tipBuySync,
        tipActivityTitle,
        tipActivityDes,
        tipUsingWeixin,
        tipPay,
        tipRefreshVipDays,

        /// <summary>
        /// Trailing comments show sample English text for each key.
        /// </summary>
        strPos, //"With the desktop；"
        strPos1, //"topmost；"
        strPos2, //"lock top left corner；"
        strPos3, //"hide(focus f3)；"
        strSkin, //"auto"
        strSkin1, //"light"
        strSkin2, //"dark"
        strSkin3, //"simple"
        strSignUp, //"immediate registration"
        strLogin,//"state：no login"
        txtLoginSignUp,//"REGISTER/LOG IN",
        strErrEmail, //"email format error"
        strErrPwdShort, //"The password must be at least 6 digits"
        strEnterNick,//"enter nick name",
        strEnterEmail,//"enter email address",
        strEnterPassword, // "enter password (at least 6 digits)",
        strEmailTip,// "your unique instant registration account (need to be authenticated)",
        strMore, // "More Login Methods",
        strEmailSignUp,//"register",
        strEmailLogin,//"login",
        strLoginExpired,//"LOGIN EXPIRED",
        strLoginWeixin,//"login with wechat"
        strLoginQQ,//"login with qq"
        strLoginGoogle,//"login with google"
        strLoginFacebook,//"login with facebook"
        strLoginApple,//"login with apple"
        strNoneProductList, //"There is no discount for purchases over the season and year, welcome to continue to pay attention",
        strCash,//"cash",
        strTag,//"TAG",
        strBoard,//"BLACKBOARD",
        strPlan,//"PLAN",
        strBoardSet,//"背景设置",
        strPlanSet,//"提醒设置",
        strCodeDownApp, //"code to download the YYYY notes app",
        strChangeImg,//"change picture"
        strSubscribe,//"subscribe"
        strViewAllTodo,//"view all todos"
        strTagDes,//要点以【标签（TAG））分类，每个要点可以增加多个标签，方便汇总归类统计分析。点击标签名，或者关键字搜索，展示选定的要点内容。
        strBkgOpacityTitle,//背景透明度
        strBkgColor,//背景颜色
        strBoardHide,//"WITH THE DESKTOP"
        strDay,//"D"
        strWeek,//"W"
        strMonth,//"M"
        strYear,//"Y"
        strDayShort,//"DAY"
        strWeekShort,//"WEEK"
        strMonthShort,//"MONTH"
        strYearShort,//"YEAR"
        strFromDay,//"日"
        strFromWeek,//"周"
        strFromMonth,//"月"
        strFromYear,//"年"
        strWayDiscount,//"续费折上折"
        strAgreePrivacy,//"阅读并同意"
        strPrivacy,//"隐私政策"
        strClause,//"服务条款"
        /// <summary>
        /// strSynDes1 and strSynDes2 are two halves of one sentence, with a device count placed
        /// between them.
        /// </summary>
        strSynDes1,//会员有效期内同时登录的设备总数同时只能有
        strSynDes2,//台PC(和1台手机)在线，PAD或手机等末端设备数量同时只能有2台在线。
        strLimitedActivity,//"限时活动"

        tipBoard,//在桌面显示透明无边框背景板，背景板可以设置透明度、颜色与壁纸；默认，无要点时左下角显示今日投入产出情况
        tipHotKey,//“呼出（要点/黑板）（快捷键）”可设置桌面弹出小助手的热键
        tipAutoRun,//开机自动启动
        tipChangeImg,//"点击更换背景壁纸"
        tipDragSort,//"要点支持拖动排序，每日回顾中实时调整后的要点顺序，会自动保存推荐到前端展示"

        txtAccountMang,//账户管理
        txtBindingNone,//未绑定
        txtBindingDone,//已绑定

        strQRForCash,//二维码二维码二维码二维码二维码二维码二维码

        strMoreClientDes // 更多平台客户端
    }

    /// <summary>
    /// 窗体类型
    /// </summary>
    public enum ETypeForm
    {
        /// <summary>
        /// Window styles: minimal, transparent and note.
        /// </summary>
        Simple,//极简窗体
        Transparency,//透明窗体
        Note,//笔记窗体
    }

    /// <summary>
    /// 窗体层叠
    /// </summary>
    public enum ETypeLayer
    {
        /// <summary>
        /// Layering runs from embedded in the desktop, through normal, to always on top.
        /// </summary>
        embed,//嵌入
        normal,//常态
        topmost,//置顶
    }

    /// <summary>
    /// Starts at none = 0, so weixin is 1 here. This numbering differs from both ETypeLogin enums.
    /// </summary>
    public enum ETypeLoginNew
    {
        none = 0,
        weixin,
        qq,
        facebook,
        google,
        mail
    }
}
