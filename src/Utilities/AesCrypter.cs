using System;
using System.Security.Cryptography;
using System.Text;

namespace Common.Utilities
{
    /// <summary>
    /// AES in CBC mode with PKCS7 padding. The key is the UTF-8 bytes of the key string (16, 24 or
    /// 32 bytes); encrypted text is Base64 so that it can be stored as an XML element's text.
    /// </summary>
    public class AesCrypter
    {
        private readonly byte[] key;
        private readonly byte[] iv;

        public AesCrypter(string key, byte[] iv)
        {
            this.key = Encoding.UTF8.GetBytes(key);
            this.iv = iv;
        }

        public string Encrypt(string plainText)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(plainText);
            return Convert.ToBase64String(Transform(bytes, true));
        }

        public string Decrypt(string cipherText)
        {
            byte[] bytes = Convert.FromBase64String(cipherText);
            return Encoding.UTF8.GetString(Transform(bytes, false));
        }

        private byte[] Transform(byte[] data, bool encrypt)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = key;
                aes.IV = iv;
                using (ICryptoTransform transform = encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor())
                {
                    return transform.TransformFinalBlock(data, 0, data.Length);
                }
            }
        }
    }
}
