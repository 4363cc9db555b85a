/*
 * Tests the recent-files list kept in an XML file: creating it, ordering, moving a re-added name,
 * deleting, clearing, recovering from a broken file, and the cap on the list's length. Each test
 * uses its own temporary path and deletes the file at the end.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Common.Settings;
using Xunit;

namespace Common.Tests
{
    public class RecentFilesTests
    {
        private static string NewListPath()
        {
            // A new GUID name each time keeps tests from sharing or reusing a list file.
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
        }

        [Fact]
        public void ListIsMadeFromTemplateAndKeepsNewestAsFile0()
        {
            var path = NewListPath();
            var recent = new RecentFiles(path);
            // The constructor alone creates the file on disk.
            Assert.True(File.Exists(path));

            recent.InsertRecentFile("a.xml");
            recent.InsertRecentFile("b.xml");
            recent.InsertRecentFile("c.xml");
            // RecentFilesList runs oldest first, while the XML stores the newest as file0.
            Assert.Equal(new[] { "a.xml", "b.xml", "c.xml" }, recent.RecentFilesList);
            var doc = new XmlDocument();
            doc.Load(path);
            Assert.Equal("3", doc["root"]["recentFilesCount"].InnerText);
            Assert.Equal("c.xml", doc["root"]["file0"].InnerText);

            // Inserting a name that is already listed moves it to the newest end instead of adding
            // a duplicate.
            recent.InsertRecentFile("a.xml");
            Assert.Equal(new[] { "b.xml", "c.xml", "a.xml" }, recent.RecentFilesList);
            recent.DeleteRecentFile("c.xml");
            // A fresh instance reads only what is on disk, which shows that the delete was saved.
            var reread = new RecentFiles(path);
            reread.ReadRecentFilesList();
            Assert.Equal(new[] { "b.xml", "a.xml" }, reread.RecentFilesList);

            reread.CleanRecentFileList();
            reread.ReadRecentFilesList();
            Assert.Empty(reread.RecentFilesList);

            // The file is overwritten with broken XML; a new instance still reads it as an empty
            // list and does not throw.
            File.WriteAllText(path, "<root>");
            var restored = new RecentFiles(path);
            restored.ReadRecentFilesList();
            Assert.Empty(restored.RecentFilesList);
            File.Delete(path);
        }

        [Fact]
        public void The37thFileDropsTheOldest()
        {
            var path = NewListPath();
            var recent = new RecentFiles(path);
            // This loop inserts 37 names, f0 through f36.
            for (int i = 0; i <= 36; i++)
            {
                recent.InsertRecentFile("f" + i);
            }
            // The list keeps at most 36 names, so the oldest, f0, is dropped.
            Assert.Equal(Enumerable.Range(1, 36).Select(i => "f" + i), recent.RecentFilesList);
            File.Delete(path);
        }
    }
}
