/*
 * Encrypts and decrypts strings with DES, plus one TripleDES encrypt variant, in ECB mode with
 * PKCS7 padding, using UTF-8 for text and Base64 for ciphertext. The key string's UTF-8 bytes are
 * used directly as the key, so their length must be one the algorithm accepts. Decrypt is the
 * inverse of Encrypt and reports failure by returning the string "error".
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace talbeno.Utils
{
    public class DesUtil
    {
        public static string Encrypt(string text, string Key)
        {
            var provider = new DESCryptoServiceProvider()
            {
                Mode = System.Security.Cryptography.CipherMode.ECB,
                Padding =  System.Security.Cryptography.PaddingMode.PKCS7,
                Key = Encoding.UTF8.GetBytes(Key),
            };

            ICryptoTransform transform = provider.CreateEncryptor();

            var data = Encoding.UTF8.GetBytes(text);
            var m = new System.IO.MemoryStream();

            var cs = new CryptoStream(m, transform, CryptoStreamMode.Write);
            cs.Write(data, 0, data.Length);
            cs.FlushFinalBlock();
            // Closing the CryptoStream also closes m, but MemoryStream.ToArray still works on a
            // closed stream.
            cs.Close();

            return Convert.ToBase64String(m.ToArray());

        }




        public static string Encrypt2(string text, string key)
        {
            var provider = new TripleDESCryptoServiceProvider()
            {
                Mode = System.Security.Cryptography.CipherMode.ECB,
                Padding = System.Security.Cryptography.PaddingMode.PKCS7
            };
            var iv = new byte[16];
            var key1 = Encoding.UTF8.GetBytes(key);
            // TripleDES needs a 16- or 24-byte key, so key must encode to one of those lengths in
            // UTF-8.
            provider.Key= Encoding.UTF8.GetBytes(key);
            ICryptoTransform transform = provider.CreateEncryptor();

            var data = Encoding.UTF8.GetBytes(text);
            var m = new System.IO.MemoryStream();

            var cs = new CryptoStream(m, transform, CryptoStreamMode.Write);
            cs.Write(data, 0, data.Length);
            cs.FlushFinalBlock();
            cs.Close();

            return Convert.ToBase64String(m.ToArray());

        }




        public static string Decrypt(string ciphertext, string Key)
        {
            SymmetricAlgorithm sa = new DESCryptoServiceProvider();
            sa.Mode = System.Security.Cryptography.CipherMode.ECB;
            sa.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
            // The key is set outside the try block, so a wrong-length key throws instead of
            // returning "error".
            sa.Key = Encoding.UTF8.GetBytes(Key);
           
            // The IV passed here is the provider's randomly generated one. ECB does not use it, so
            // decryption depends only on the key.
            ICryptoTransform ct = sa.CreateDecryptor(sa.Key, sa.IV);

            try
            {
                byte[] byt = Convert.FromBase64String(ciphertext);
                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);
                cs.Write(byt, 0, byt.Length);
                cs.FlushFinalBlock();
                cs.Close();
                return System.Text.Encoding.UTF8.GetString(ms.ToArray());
            }
            catch (Exception ex)
            {
                // Bad Base64, a wrong key and invalid padding all end here. Callers get the
                // literal "error", which is also a possible plaintext.
                return "error";
            }

        }





    }
}
