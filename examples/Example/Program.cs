using System;
using Common.Settings;
using Common.Utilities;

namespace Example
{
    /// <summary>
    /// Prints the MD5 digest of each file named on the command line, records it in the recent-files
    /// list (recentFiles.xml in the working folder, made from Ini\recentFiles.xml), then prints the list.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            var recentFiles = new RecentFiles("recentFiles.xml");

            foreach (var file in args)
            {
                Console.WriteLine(Md5Crypter.MD5OfFile(file) + "  " + file);
                recentFiles.InsertRecentFile(file);
            }

            recentFiles.ReadRecentFilesList();
            Console.WriteLine("Recent files, oldest first:");
            foreach (var file in recentFiles.RecentFilesList)
            {
                Console.WriteLine("  " + file);
            }
        }
    }
}
