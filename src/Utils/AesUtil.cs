/*
 * Provides AES-128 encryption and decryption for byte arrays and strings. The byte-array Encrypt
 * and Decrypt build a 16-byte key and IV from the model's strings, set up a RijndaelManaged
 * instance with the model's mode and padding, and pass the data through a CryptoStream. The string
 * overloads wrap them with fixed ECB mode and PKCS7 padding. They convert plaintext through UTF-8
 * and ciphertext through Base64, and turn a null result into an empty string. Errors inside the
 * crypto streams are caught, so callers see null or "" instead of an exception.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace talbeno.Utils
{
    /// <summary>
    /// AES
    /// </summary>
    public class AesUtil
    {
        #region AES密钥模型

        /// <summary>
        /// Carries every input for one Encrypt or Decrypt call. Key and IV must be non-null,
        /// because they are padded before any try block and a null throws straight to the caller.
        /// </summary>
        public class AesModel
        {
            /// <summary>
            /// 带加密或解密的数据
            /// </summary>
            public byte[] Data { get; set; }

            /// <summary>
            /// 密钥
            /// </summary>
            public string Key { get; set; }

            /// <summary>
            /// IV，长度为16位
            /// </summary>
            public string IV { get; set; }

            /// <summary>
            /// 指示在分块加密时对加密块执行的转换的模式
            /// </summary>
            public CipherMode Mode { get; set; }

            /// <summary>
            /// 指示在分块加密时要使用的填充模式点
            /// </summary>
            public PaddingMode Padding { get; set; }
        }

        #endregion
        /// <summary>
        /// 加密操作
        /// </summary>
        /// <param name="aesModel"></param>
        /// <returns></returns>
        public static byte[] Encrypt(AesModel aesModel)
        {
            //密钥
            byte[] keyArray = new byte[16];
            // Pads the key string with spaces to 16 characters, takes its UTF-8 bytes and copies
            // only the first 16. For example, "abc" becomes "abc" plus 13 spaces. A 20-character
            // key, or one with multi-byte characters, is cut to its first 16 bytes, so keys that
            // share those bytes encrypt identically.
            Array.Copy(Encoding.UTF8.GetBytes(aesModel.Key.PadRight(keyArray.Length)), keyArray, keyArray.Length);
            byte[] ivArray = new byte[16];
            // The IV follows the same pad-and-truncate rule. In ECB mode the cipher does not use
            // it, so any IV string gives the same output there.
            Array.Copy(Encoding.UTF8.GetBytes(aesModel.IV.PadRight(ivArray.Length)), ivArray, ivArray.Length);

            RijndaelManaged rijndaelManaged = new RijndaelManaged();
            rijndaelManaged.Mode = aesModel.Mode;
            rijndaelManaged.Padding = aesModel.Padding;
            // A 16-byte key with the default 128-bit block size makes this AES-128.
            rijndaelManaged.Key = keyArray;
            rijndaelManaged.IV = ivArray;

            // result stays null if anything in the try block throws, such as data whose length
            // PaddingMode.None cannot handle, so callers must check for null.
            byte[] result = null;
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, rijndaelManaged.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        //写入到加密流中
                        cs.Write(aesModel.Data, 0, aesModel.Data.Length);
                        // FlushFinalBlock writes the padded last block; reading ms before this
                        // would return ciphertext without its final block.
                        cs.FlushFinalBlock();
                        result = ms.ToArray();
                    }
                }
            }
            catch
            {
            }
            //AES加密
            return result;
        }
        /// <summary>
        /// 解密操作
        /// </summary>
        /// <param name="aesModel"></param>
        /// <returns></returns>
        public static byte[] Decrypt(AesModel aesModel)
        {
            //密钥
            byte[] keyArray = new byte[16];
            Array.Copy(Encoding.UTF8.GetBytes(aesModel.Key.PadRight(keyArray.Length)), keyArray, keyArray.Length);
            byte[] ivArray = new byte[16];
            Array.Copy(Encoding.UTF8.GetBytes(aesModel.IV.PadRight(ivArray.Length)), ivArray, ivArray.Length);

            RijndaelManaged rijndaelManaged = new RijndaelManaged();
            rijndaelManaged.Mode = aesModel.Mode;
            rijndaelManaged.Padding = aesModel.Padding;
            rijndaelManaged.Key = keyArray;
            rijndaelManaged.IV = ivArray;

            byte[] result = null;
            try
            {
                // The ciphertext is read back through a CryptoStream, so padding is checked and
                // stripped when the stream reaches its end. A wrong key or corrupt data usually
                // fails there and leaves result null.
                using (MemoryStream ms = new MemoryStream(aesModel.Data))
                {
                    using (CryptoStream cs = new CryptoStream(ms, rijndaelManaged.CreateDecryptor(), CryptoStreamMode.Read))
                    {
                        using (MemoryStream temp = new MemoryStream())
                        {
                            byte[] buff = new byte[1024 * 1024];
                            int length = 0;
                            // Copies plaintext in 1 MiB chunks until Read returns 0, which happens
                            // only after the last block is decrypted and unpadded.
                            while ((length = cs.Read(buff, 0, buff.Length)) > 0)
                            {
                                temp.Write(buff, 0, length);
                            }
                            result = temp.ToArray();
                        }
                    }
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// aes加密（ECB模式）
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string Encrypt(string data, string key, string iv = "")
        {
            var aesData = Encoding.UTF8.GetBytes(data);
            var aesModel = new AesUtil.AesModel()
            {
                Data = aesData,
                Key = key,
                IV = iv,
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            };
            // With PKCS7, even empty input yields one 16-byte block, so a successful call never
            // returns "" and "" signals failure.
            var encryptData = AesUtil.Encrypt(aesModel);
            if (encryptData != null)
            {
                var aesString = Convert.ToBase64String(encryptData);
                return aesString;
            }
            return "";
        }

        /// <summary>
        /// aes解密（ECB模式）
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string Decrypt(string data, string key, string iv = "")
        {
            // FromBase64String runs outside any try, so malformed Base64 throws FormatException to
            // the caller instead of returning "".
            var aesData = Convert.FromBase64String(data);
            var aesModel = new AesUtil.AesModel()
            {
                Data = aesData,
                Key = key,
                IV = iv,
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7
            };
            // A null result from a wrong key or bad padding becomes "". That looks the same as
            // decrypting a message whose plaintext was empty.
            var decryptData = AesUtil.Decrypt(aesModel);
            if (decryptData != null)
            {
                var aesString = Encoding.UTF8.GetString(decryptData);
                return aesString;
            }
            return "";
        }
    }
}
