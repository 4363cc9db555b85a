/*
 * Checks gallery helpers: the sort order of file and shape index records, reading a shape's
 * description from a XAML file, and turning an image file into Base64 text. Each file test writes
 * a temporary file, then checks how the helper handles good, malformed and missing files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Gallery;
using Xunit;

namespace Common.Tests
{
    public class GalleryTests
    {
        [Fact]
        public void FilesAndShapesSortByIndex()
        {
            // The items are added out of order so that List.Sort, with no comparer given, has to
            // order them by their index.
            var files = new List<FileIndexInfo> { new FileIndexInfo(2, "c"), new FileIndexInfo(0, "a"), new FileIndexInfo(1, "b") };
            files.Sort();
            Assert.Equal(new[] { "a", "b", "c" }, files.Select(f => f.Filename));

            // A negative index is accepted and sorts first, so -1, 3, 5 puts "a" before "c" and
            // "e".
            var shapes = new List<ShapeIndexInfo> { new ShapeIndexInfo(5, "", "e", ""), new ShapeIndexInfo(-1, "", "a", ""), new ShapeIndexInfo(3, "", "c", "") };
            shapes.Sort();
            Assert.Equal(new[] { "a", "c", "e" }, shapes.Select(s => s.NameEn));
        }

        [Fact]
        public void XamlShapeInfoReadsDescriptionTextOrGivesNull()
        {
            var file = Path.GetTempFileName();
            // The attribute value has spaces around it, and the helper returns it trimmed.
            File.WriteAllText(file, "<cc:CustomControlInfo xmlns:cc=\"urn:cc\" DescriptionText=\"  Arrow Right \" />");
            Assert.Equal("Arrow Right", GalleryShapeHelper.GetMetroStudioXamlShapeInfo(file));

            // The root element is left unclosed, so the XML is malformed, and the helper gives
            // null instead of throwing.
            File.WriteAllText(file, "<cc:CustomControlInfo xmlns:cc=\"urn:cc\"");
            Assert.Null(GalleryShapeHelper.GetMetroStudioXamlShapeInfo(file));
            File.Delete(file);
            // A file that no longer exists also gives null.
            Assert.Null(GalleryShapeHelper.GetMetroStudioXamlShapeInfo(file));
        }

        [Fact]
        public void ImageShapeInfoIsBase64OfTheFileOrNamesTheMissingFile()
        {
            var file = Path.GetTempFileName();
            var bytes = new byte[] { 0x89, 0x50, 0x4e, 0x47, 0, 255 };
            File.WriteAllBytes(file, bytes);
            // The result is the plain Base64 of the file's bytes, with nothing added.
            Assert.Equal(Convert.ToBase64String(bytes), GalleryShapeHelper.GetImageShapeInfo(file));

            File.Delete(file);
            // A missing image throws the base Exception type, and its message ends with the path.
            var e = Assert.Throws<Exception>(() => GalleryShapeHelper.GetImageShapeInfo(file));
            Assert.Equal("Error Creating Image from file: " + file, e.Message);
        }
    }
}
