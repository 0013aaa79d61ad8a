// Stand-in for the Aliyun OSS SDK, which no registry serves here: the object is stored under a
// local folder and its address is a file:// URI.
using System;
using System.IO;

namespace Aliyun.OSS
{
    public class OssClient
    {
        public static string Root = Path.Combine(Path.GetTempPath(), "oss");

        private readonly string endpoint;

        public OssClient(string endpoint, string accessKeyId, string accessKeySecret)
        {
            this.endpoint = endpoint;
        }

        private string PathOf(string bucketName, string key)
        {
            return Path.Combine(Root, endpoint, bucketName, key);
        }

        public void PutObject(string bucketName, string key, string fileToUpload)
        {
            string path = PathOf(bucketName, key);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.Copy(fileToUpload, path, true);
        }

        public Uri GeneratePresignedUri(string bucketName, string key)
        {
            return new Uri(PathOf(bucketName, key));
        }
    }
}
