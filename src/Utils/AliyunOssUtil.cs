/*
 * Uploads a local file to an Aliyun OSS bucket under the given object name and returns a presigned
 * URL for it. Credentials, endpoint and bucket come from static fields on each call.
 */
using Aliyun.OSS;
using System;

namespace talbeno.Utils
{
    public static class AliyunOssUtil
    {
        // accessKeyId和accessKeySecret为必填项，可登录RAM控制台查看密钥信息：https://ram.console.aliyun.com/manage/ak。
        static String accessKeyId = "YOUR_ACCESS_KEY_ID";
        static String accessKeySecret = "YOUR_ACCESS_KEY_SECRET";

        // yourEndpoint填写Bucket所在地域对应的Endpoint。以华东1（杭州）为例，Endpoint填写为https://oss-cn-hangzhou.aliyuncs.com。
        static String endpoint = "oss-cn-qingdao.aliyuncs.com";

        public static String bucketName = "webtts";
        public static Uri upload(String objectName, String localFilename)
        {
            OssClient client = new OssClient(endpoint, accessKeyId, accessKeySecret);
            client.PutObject(bucketName, objectName, localFilename);
            // A new OssClient is built per upload. PutObject blocks until the transfer ends, and
            // any SDK exception reaches the caller.
            return client.GeneratePresignedUri(bucketName, objectName);
        }

    }
}
