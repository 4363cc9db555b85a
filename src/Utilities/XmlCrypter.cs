/*
 * Wraps an XML string in an encrypted envelope file and reads it back. EncryptXmlStringAndSave
 * encrypts the trimmed text with AesCrypter, then writes a root element holding a Header string,
 * an MD5 of the ciphertext, the ciphertext in Content and an optional Thumbnail.
 * GetDecryptedStringFromXml checks the header, recomputes the hash over Content and only then
 * decrypts. Both calls need the same header, root name, key, IV and gallery flags, because gallery
 * payloads carry a three-character marker that is added before encryption and removed after.
 */
using System;
using System.Runtime.CompilerServices;
using System.Xml;
using Common.Exceptions;

namespace Common.Utilities
{
    public class XmlCrypter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void EncryptXmlStringAndSave(string xmlString, string fileHeaderString, string rootElementName, string key, byte[] iv, string saveFilename, long picSize = -1, string picBase64 = null, bool isGallery = false, bool isUserGallery = false)
        {
            string encryptedData;
            string fileContent;
            string xmlContent;
            XmlDocument xmlDoc;
            AesCrypter aesCrypter = new AesCrypter(key, iv);

            // Both markers must stay three characters long and match the literals the reader
            // checks, since the reader strips exactly the last three characters.
            var galleryFooter = "ss>";
            if (isUserGallery)
                galleryFooter = "ser";
            
            if (isGallery)
                xmlContent = xmlString + galleryFooter;
            else
                xmlContent = xmlString;
            // Trimming runs after the marker is appended, so the marker is never cut off.
            encryptedData = aesCrypter.Encrypt(xmlContent.Trim());
            // The hash covers the ciphertext rather than the plain XML, which lets the reader
            // check integrity without decrypting.
            var md5Str = Md5Crypter.MD5OfStringUTF8(encryptedData);
            // rootElementName and fileHeaderString are inserted into the markup unescaped, so
            // LoadXml throws if either would break the XML.
            fileContent = "<" + rootElementName + "><Header>" + fileHeaderString + "</Header></" + rootElementName + ">";
            xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(fileContent);
            XmlElement elem;
            try
            {
                XmlNode node = xmlDoc[rootElementName];
                elem = xmlDoc.CreateElement("MD5");
                elem.InnerText = md5Str;
                node.AppendChild(elem);
                elem = xmlDoc.CreateElement("Content");
                elem.InnerText = encryptedData;
                node.AppendChild(elem);
                // The thumbnail is written only when a positive size and data are both supplied;
                // for example, picSize 0 with data leaves it out.
                if (picSize > 0 && picBase64 != null)
                {
                    XmlElement thumbnail = xmlDoc.CreateElement("Thumbnail");
                    elem = xmlDoc.CreateElement("Size");
                    elem.InnerText = picSize.ToString();
                    thumbnail.AppendChild(elem);
                    elem = xmlDoc.CreateElement("Data");
                    elem.InnerText = picBase64;
                    thumbnail.AppendChild(elem);
                    node.AppendChild(thumbnail);
                }
            }
            catch (Exception e)
            {
                // Only the message is carried over, with a suffix naming the failed stage.
                throw new Exception(e.Message + " (XmlCrypter AppendChild failed)");
            }
            //save
            try
            {
                xmlDoc.Save(saveFilename);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message + " (XmlCrypter Save failed)");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDecryptedStringFromXml(string filename, string fileHeaderString, string rootElementName, string key, byte[] iv,bool isGallery = false, bool isUserGallery = false)
        {
            XmlDocument xmlDoc;
            string decryptedStr = "", encryptedData = "";

            xmlDoc = new XmlDocument();
            // A null resolver keeps Load from fetching external resources that the file
            // references.
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.Load(filename);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message + " (AESHelper Load failed)");
            }

            // Indexers return null for a missing element, so a file without Header, MD5 or Content
            // fails with a NullReferenceException rather than these messages.
            if (!xmlDoc[rootElementName]["Header"].InnerText.Trim().Equals(fileHeaderString))
                throw new Exception("File header not matched");

            var md5Str = xmlDoc[rootElementName]["MD5"].InnerText.Trim();
            encryptedData = xmlDoc[rootElementName]["Content"].InnerText.Trim();
            var md5 = Md5Crypter.MD5OfStringUTF8(encryptedData);
            if (!md5Str.Equals(md5))
                throw new Md5VerifyFailedException("encryptedData not matched MD5");

            decryptedStr = new AesCrypter(key, iv).Decrypt(encryptedData);

            if (!isGallery)
                return decryptedStr;

            // Text shorter than three characters gives an empty marker, which fails either check.
            var lastFooter = decryptedStr.Length < 3 ? "" : decryptedStr.Substring(decryptedStr.Length - 3);
            if (isUserGallery)
            {
                if (!lastFooter.Equals("ser")) throw new GalleryTypeWrongException(GalleryTypeWrongType.User, filename, "");
            }
            else if (!lastFooter.Equals("ss>"))
            {
                throw new GalleryTypeWrongException(GalleryTypeWrongType.System, filename, "");
            }
            // For example, "<a/>ss>" becomes "<a/>".
            decryptedStr = decryptedStr.Substring(0, decryptedStr.Length - 3);
            return decryptedStr;
        }
    }
}
