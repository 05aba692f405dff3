/*
 * Uploads either a local file or an in-memory byte array to a Qiniu storage bucket. Both overloads
 * build the same one-hour upload token from the AccessKey and SecretKey pair, scoped to the bucket
 * and target key. They also configure the south-China zone over HTTPS with CDN domains, and report
 * success only for an HTTP 200 reply. The public fields are read again on every call, so changes
 * made after construction apply to the next upload.
 */
using Qiniu.Http;
using Qiniu.Storage;
using Qiniu.Util;
using System;
using System.IO;
using LorroRix.Helper;

namespace LorroRix.C
{
    public class CQiNiu
    {
        public string AccessKey;
        public string SecretKey;
        public string Bucket;
        public string Domain;
        public string LocalFile;

        public CQiNiu()
        {
            // AccessKey, SecretKey and Bucket are read on each upload, so callers may overwrite
            // these public fields before calling; LocalFile is left null by the constructor.
            this.AccessKey = "YOUR_QINIU_ACCESS_KEY";
            this.SecretKey = "YOUR_QINIU_SECRET_KEY";
            this.Bucket = "yynotelog";
            this.Domain = "csharpsdk.qiniudn.com";
        }
        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="file">本地文件完整路径</param>
        /// <returns></returns>
        public bool UpLoadFile(string file)
        {
            Mac mac = new Mac(AccessKey, SecretKey);//首先生成密钥
            // Only the file name becomes the storage key, so C:\a\x.txt and D:\b\x.txt both upload
            // as x.txt.
            string saveKey = Path.GetFileName(file);
            PutPolicy putPolicy = new PutPolicy();
            // A scope of bucket:key ties the token to this one object key.
            putPolicy.Scope = Bucket + ":" + saveKey;
            putPolicy.SetExpires(3600);//1个小时失效
            putPolicy.DeleteAfterDays = 1;//1天删除，如果是永久存放则设置成0
            string jstr = putPolicy.ToJsonString();
            string token = Auth.CreateUploadToken(mac, jstr);
            Config config = new Config();
            // 设置上传区域
            config.Zone = Zone.ZONE_CN_South;
            config.UseHttps = true;
            config.UseCdnDomains = true;
            //分块上传的块大小
            config.ChunkSize = ChunkUnit.U1024K;
            FormUploader fu = new FormUploader(config);
            HttpResult result = fu.UploadFile(file, saveKey, token, null);
            // Success means exactly HTTP 200; any other code in the result gives false.
            if (result.Code == 200)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 二进制流上传
        /// </summary>
        /// <param name="data"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool UpLoadFile(byte[] data, string key)
        {
            Mac mac = new Mac(AccessKey, SecretKey);//首先生成密钥
            PutPolicy putPolicy = new PutPolicy();
            // Unlike the file overload, the caller chooses the key, which is used unchanged in the
            // scope and in the upload.
            putPolicy.Scope = Bucket + ":" + key;
            putPolicy.SetExpires(3600);//1个小时失效
            putPolicy.DeleteAfterDays = 1;//1天删除，如果是永久存放则设置成0
            string jstr = putPolicy.ToJsonString();
            string token = Auth.CreateUploadToken(mac, jstr);
            Config config = new Config();
            // 设置上传区域
            config.Zone = Zone.ZONE_CN_South;
            config.UseHttps = true;
            config.UseCdnDomains = true;
            //分块上传的块大小
            config.ChunkSize = ChunkUnit.U1024K;
            FormUploader fu = new FormUploader(config);
            HttpResult result = fu.UploadData(data, key, token, null);
            if (result.Code == 200)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
