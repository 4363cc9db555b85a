/*
 * Computes MD5 digests and returns them as 32-character lowercase hexadecimal strings. The two
 * string overloads first turn the text into bytes, chosen by encoding name or by code page number,
 * so the same text can give different digests under different encodings. The file overload hashes
 * the file's raw bytes. Each method builds its hex string from the 16 digest bytes the same way,
 * and no state is shared between calls.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace Common.Utilities
{
    /// <summary>
    /// Summary description for Md5Crypter.
    /// </summary>
    public class Md5Crypter
    {

        public static string MD5OfStringUTF8(string str)
        {

            // Delegates to the name-based overload, so "é" is hashed as its two UTF-8 bytes.
            return MD5OfString(str, "UTF-8");
        }

        public static string MD5OfString(string str, string encodingName)
        {

            try
            {
                string enString = "";

                Encoding enc = Encoding.GetEncoding(encodingName);

                Byte[] bytes = enc.GetBytes(str);
                Byte[] result = new MD5CryptoServiceProvider().ComputeHash(bytes);

                string tmpStr;
                for (int i = 0; i < result.Length; i++)
                {
                    // The "x" format drops leading zeros, so byte 0x0A becomes "a" and is padded
                    // to "0a" below; without the padding the digest string would be shorter and
                    // ambiguous.
                    tmpStr = result[i].ToString("x");
                    if (tmpStr.Length < 2)
                    {
                        tmpStr = "0" + tmpStr;
                    }

                    enString = enString + tmpStr;
                }

                return enString;
            }
            catch (Exception err)
            {
                throw err;
            }
        }

        public static string MD5OfFile(string filename)
        {

            byte[] pFileData;
            using (FileStream file = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                // The buffer is sized to the file's length so the whole file is read into memory
                // and hashed in one call.
                pFileData = new byte[file.Length];

                new BinaryReader(file).Read(pFileData, 0, (int)file.Length);
            }

            Byte[] bytes = new MD5CryptoServiceProvider().ComputeHash(pFileData);

            string enString = "";

            for (int count = 0; count < bytes.Length; count++)
            {
                string tmpStr = bytes[count].ToString("x");

                if (tmpStr.Length < 2)
                {
                    tmpStr = "0" + tmpStr;
                }

                enString = enString + tmpStr;
            }

            return enString;
        }

        public static string MD5OfString(string str, int encodingCodepage)
        {
            try
            {
                string enString = "";

                // The code page is resolved by number, for example 65001 for UTF-8.
                Encoding enc = Encoding.GetEncoding(encodingCodepage);

                Byte[] bytes = enc.GetBytes(str);
                Byte[] result = new MD5CryptoServiceProvider().ComputeHash(bytes);

                string tmpStr;
                for (int i = 0; i < result.Length; i++)
                {
                    tmpStr = result[i].ToString("x");
                    if (tmpStr.Length < 2)
                    {
                        tmpStr = "0" + tmpStr;
                    }

                    enString = enString + tmpStr;
                }
                return enString;
            }
            catch (Exception err)
            {
                throw err;
            }
        }
    }
}
