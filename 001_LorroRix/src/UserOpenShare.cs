/*
 * Holds the account from a third-party login together with app-side data such as the linked uid,
 * login record, token and head image. The constructor sets enabled; Login and Exit both clear
 * openid and myUid and differ only in setting enabled to true or false, so ids must be assigned
 * after Login. GetFromQQ and GetFromWeiXin copy only city and province from the provider's user
 * object, leaving every other property as it was.
 */
using System.Windows.Media;

using LorroRix.Helper;

namespace LorroRix
{
    public class UserOpenShare
    {
        /// <summary>
        /// isEnabled seeds enabled; all other properties keep their defaults (null, 0, false) until
        /// set.
        /// </summary>
        public UserOpenShare(bool isEnabled)
        {
            this.enabled = isEnabled;
        }

        public string unionid
        {
            get;
            set;
        }

        public string openid
        {
            get;
            set;
        }
        public long myUid
        {
            get;
            set;
        }
        public bool isExpire
        {
            get;
            set;
        }


        public string nickname
        {
            get;
            set;
        }

        public string open_type
        {
            get;
            set;
        }
        public string url
        {
            get;
            set;
        }
        public string gender
        {
            get;
            set;
        }

        /// <summary>
        /// 微信用户是否已经关联用户,在登录页会用此对象
        /// </summary>
        public bool enabled
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the province.
        /// </summary>
        /// <value>The province.</value>
        public string province
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the city.
        /// </summary>
        /// <value>The city.</value>
        public string city
        {
            get;
            set;
        }

        public string country
        {
            get;
            set;
        }
        public string privilege
        {
            get;
            set;
        }
        public string mail
        {
            get;
            set;
        }
        public string pwd
        {
            get;
            set;
        }

        internal void GetFromQQ(UserOpenQQ userQQ)
        {

            this.city = userQQ.city;
            this.province = userQQ.province;

        }

        internal void GetFromWeiXin(UserOpenWX userWX)
        {

            this.city = userWX.city;
            this.province = userWX.province;
        }

        public void Login()
        {
            openid = "";
            myUid = 0;
            enabled = true;
        }
        /// <summary>
        /// Exit ends with enabled false, so the object reads as not linked to a user.
        /// </summary>
        public void Exit()
        {
            enabled = false;
            myUid = 0;
            openid = "";
        }

        public LorroRix.Model.DataLogin mlogin
        {
            get;
            set;
        }

        public ETypeLoginNew eTypeLogin
        {
            get;
            set;
        }

        public string token
        {
            get;
            set;
        }

        public bool bTokenVerify
        {
            get;
            set;
        }

        public Brush headImg
        {
            get;
            set;
        }
    }
}
