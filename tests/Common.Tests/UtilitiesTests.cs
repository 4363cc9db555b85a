/*
 * Tests the MD5 helpers, the AES-encrypted XML container and two text helpers. The XML tests save
 * a string with a header and root name, look at the raw elements, load it back, and then check
 * that a wrong header, altered content or the wrong gallery type is rejected. The fixed key and IV
 * make the ciphertext the same on every run, so it can be compared exactly.
 */
using System;
using System.IO;
using System.Xml;
using Common.Exceptions;
using Common.Utilities;
using Xunit;

namespace Common.Tests
{
    public class UtilitiesTests
    {
        /// <summary>
        /// Sixteen ASCII characters give 16 UTF-8 bytes, which is an AES-128 key.
        /// </summary>
        private const string Key = "0123456789abcdef";
        /// <summary>
        /// The IV is 16 bytes, the AES block size that CBC needs.
        /// </summary>
        private static readonly byte[] Iv = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15 };

        [Fact]
        public void Md5OfTextAndFileIs32LowerCaseHexDigits()
        {
            // Digests are 32 lowercase hex characters.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Md5Crypter.MD5OfStringUTF8("abc"));
            Assert.Equal("6084bc4be0a6657b6cab6ef54e393a15", Md5Crypter.MD5OfString("图库", "UTF-8"));
            // Code page 65001 is UTF-8, so naming the encoding or giving its number yields the
            // same digest.
            Assert.Equal("6084bc4be0a6657b6cab6ef54e393a15", Md5Crypter.MD5OfString("图库", 65001));

            var file = Path.GetTempFileName();
            File.WriteAllText(file, "abc");
            // A file's digest equals the digest of the text it holds.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Md5Crypter.MD5OfFile(file));
            File.Delete(file);
        }

        [Fact]
        public void EncryptedXmlSavesAesContentWithMd5AndLoadsBack()
        {
            var file = Path.GetTempFileName();
            XmlCrypter.EncryptXmlStringAndSave("<g>图库</g>", "HDR", "Doc", Key, Iv, file);
            var doc = new XmlDocument();
            doc.Load(file);
            // The 13 UTF-8 bytes of the input are padded by PKCS7 to one 16-byte block, which is
            // 24 Base64 characters.
            Assert.Equal("gQaqs863RtR9ieo+XdwGHA==", doc["Doc"]["Content"].InnerText);
            Assert.Equal("09efad97a0f75f8acb159dc958d82ecd", doc["Doc"]["MD5"].InnerText);
            // With no thumbnail arguments, no Thumbnail element is written.
            Assert.Null(doc["Doc"]["Thumbnail"]);
            Assert.Equal("<g>图库</g>", XmlCrypter.GetDecryptedStringFromXml(file, "HDR", "Doc", Key, Iv));

            // A header that does not match throws a plain Exception before anything is decrypted.
            var e = Assert.Throws<Exception>(() => XmlCrypter.GetDecryptedStringFromXml(file, "OTHER", "Doc", Key, Iv));
            Assert.Equal("File header not matched", e.Message);

            // The content is replaced by a different block of valid Base64, so the stored MD5 no
            // longer matches.
            doc["Doc"]["Content"].InnerText = "AAAAAAAAAAAAAAAAAAAAAA==";
            doc.Save(file);
            Assert.Throws<Md5VerifyFailedException>(() => XmlCrypter.GetDecryptedStringFromXml(file, "HDR", "Doc", Key, Iv));
            File.Delete(file);
        }

        [Fact]
        public void GalleryFilesKeepTheirTypeAndThumbnail()
        {
            var system = Path.GetTempFileName();
            var user = Path.GetTempFileName();
            // The positional arguments give a thumbnail size of 3, thumbnail data "AQID", and
            // isGallery true, which makes this a system gallery.
            XmlCrypter.EncryptXmlStringAndSave("<gallery/>", "HDR", "Doc", Key, Iv, system, 3, "AQID", true);
            XmlCrypter.EncryptXmlStringAndSave("<gallery/>", "HDR", "Doc", Key, Iv, user, isGallery: true, isUserGallery: true);

            Assert.Equal("<gallery/>", XmlCrypter.GetDecryptedStringFromXml(system, "HDR", "Doc", Key, Iv, true));
            Assert.Equal("<gallery/>", XmlCrypter.GetDecryptedStringFromXml(user, "HDR", "Doc", Key, Iv, true, true));
            // Opening a user gallery with only isGallery set throws, and Type names the expected
            // type (System), not the type the file actually has.
            var e = Assert.Throws<GalleryTypeWrongException>(() => XmlCrypter.GetDecryptedStringFromXml(user, "HDR", "Doc", Key, Iv, true));
            Assert.Equal(GalleryTypeWrongType.System, e.Type);
            Assert.Equal(user, e.Filename);
            e = Assert.Throws<GalleryTypeWrongException>(() => XmlCrypter.GetDecryptedStringFromXml(system, "HDR", "Doc", Key, Iv, true, true));
            Assert.Equal(GalleryTypeWrongType.User, e.Type);

            var doc = new XmlDocument();
            doc.Load(system);
            // The thumbnail is stored as Size and Data child elements, exactly as they were passed
            // in.
            Assert.Equal("3", doc["Doc"]["Thumbnail"]["Size"].InnerText);
            Assert.Equal("AQID", doc["Doc"]["Thumbnail"]["Data"].InnerText);
            File.Delete(system);
            File.Delete(user);
        }

        [Fact]
        public void SimplifiedStringKeepsShortTextAndCutsLongTextToMaxLen()
        {
            // A null input comes back as null.
            Assert.Null(Utilities.Utilities.GetSimplifiedString(null, 8));
            Assert.Equal("abcd", Utilities.Utilities.GetSimplifiedString("abcd", 2));
            // Text whose length equals maxLen is kept whole.
            Assert.Equal("abcdefgh", Utilities.Utilities.GetSimplifiedString("abcdefgh", 8));
            // Ten characters with maxLen 8 keep 5 characters plus "...", for 8 in total.
            Assert.Equal("abcde...", Utilities.Utilities.GetSimplifiedString("abcdefghij", 8));
        }

        [Fact]
        public void XmlToStringIndentsAndParsesBack()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<a><b>x</b><c /></a>");
            var text = Utilities.Utilities.XmlToString(doc);
            // Child elements sit on new lines with two-space indentation.
            Assert.Contains("\n  <b>x</b>", text);
            var back = new XmlDocument();
            back.LoadXml(text);
            // LoadXml drops whitespace-only nodes by default, so the indented text parses back to
            // the same root element, and comparing that element leaves out any declaration the
            // text carries.
            Assert.Equal(doc.OuterXml, back.DocumentElement.OuterXml);
        }
    }
}
