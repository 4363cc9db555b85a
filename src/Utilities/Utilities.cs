using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Security.Cryptography;

namespace Common.Utilities
{
    /// <summary>
    /// Summary description for Utilities.
    /// </summary>
    public class Utilities
    {
        public static String GetSimplifiedString(String str, int maxLen)
        {
            if (str == null)
            {
                return null;
            }
            else if (str.Length <= 4)
            {
                return str;
            }

            if (str.Length <= maxLen)
            {
                return str;
            }

            StringBuilder sb = new StringBuilder();
            // Keeps maxLen-3 characters so that with the ellipsis the result is exactly maxLen
            // long; 10 characters with maxLen 8 give 5 characters plus "...".
            sb.Append(str.Substring(0, maxLen - 3));
            sb.Append("...");

            return sb.ToString();
        }

        //Reads an XmlDocument into a string
        public static String XmlToString(XmlDocument xmlDoc)
        {
            //Create a memory stream
            MemoryStream memory_stream = new MemoryStream();

            //Copy the XmlDocument to the memory stream
            XmlTextWriter textWriter = new XmlTextWriter(memory_stream, null);
            // Indented output puts each element on its own line.
            textWriter.Formatting = Formatting.Indented;
            xmlDoc.Save(textWriter);

            //Create a stream reader to read all the bytes from the
            //memory stream into a string
            StreamReader streamReader = new StreamReader(memory_stream, Encoding.UTF8);

            //Be sure to set the position back to 0 before you read
            memory_stream.Position = 0;
            // A null encoding on the writer writes UTF-8, so the reader decodes with UTF-8.
            String xmlString = streamReader.ReadToEnd();
            streamReader.Close(); 

            //Close the MemoryStream
            memory_stream.Close();  

            return xmlString;
        }
    }
}
