/*
 * WebClient subclass that applies one timeout in milliseconds, 6000 by default, to both the
 * response wait and the stream reads of every request.
 */
using System;
using System.Net;

namespace LorroRix
{
    public class WebClientEx : WebClient
    {
        public int Timeout { get; set; }

        public WebClientEx(int timeout = 6000)
        {
        
            this.Timeout = timeout;
        }
        protected override WebRequest GetWebRequest(Uri address)
        {
            var result = (HttpWebRequest)base.GetWebRequest(address);
            result.Timeout = this.Timeout;
            result.ReadWriteTimeout = this.Timeout;
            return result;
        }
    }
}
