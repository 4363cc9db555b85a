/*
 * Keeps a list of recently used file paths in an XML file whose root holds a recentFilesCount
 * element and numbered file elements. The constructor loads that document, or loads a copied
 * template if the first load fails. Each public edit first rereads the list from the document,
 * changes the in-memory list, rewrites the count and each numbered element, then saves. The
 * in-memory list runs from oldest to newest, while file0 in the XML holds the newest entry.
 */
namespace Common.Settings
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Xml;

	public class RecentFiles
	{
		/// <summary>
		/// Once the list holds this many entries, inserting a path that is not already present
		/// drops the oldest entry at index 0.
		/// </summary>
		private const int MaxRecentFiles = 36;

		private const string RecentFileElementPrefix = "file";

		private string filePathname;

		private XmlDocument doc;

		private List<string> recentFilesList;

		public RecentFiles(string filePathname)
		{
			this.doc = new XmlDocument();
			// With no resolver, loading does not fetch external resources that the XML refers to.
			this.doc.XmlResolver = null;
			this.filePathname = filePathname;
			this.recentFilesList = new List<string>(MaxRecentFiles);

			try
			{
				this.doc.Load(this.filePathname);
			}
			catch (Exception ex)
			{
				// When loading fails, the default template is copied over and loaded. A file that
				// exists but is malformed is overwritten.
				File.Copy(Environment.CurrentDirectory + @"\Ini\recentFiles.xml", filePathname, true);

				try
				{
					this.doc.Load(this.filePathname);
				}
				catch (Exception)
				{
					this.doc = null;
					// The message reports the first load failure, not the failure to reload the
					// copied template.
					throw new Exception("RecentFiles::RecentFiles - " + ex.Message);
				}
			}
		}

		public List<string> RecentFilesList
		{
			get
			{
				return this.recentFilesList;
			}
		}

		public void InsertRecentFile(string pathname)
		{
			if (this.doc == null)
				return;
			try
			{
				this.ReadRecentFilesList();

				StringBuilder sb = new StringBuilder();
				int i;
				for (i = 0; i < this.recentFilesList.Count; i++)
				{
					// Only the argument is trimmed before the comparison; stored entries are
					// compared as they were read.
					if (pathname.Trim().Equals(this.recentFilesList[i]))
						break;
				}
				// A matching path is moved to the end, which marks it newest, rather than being
				// stored twice.
				if (i < this.recentFilesList.Count)
					this.recentFilesList.RemoveAt(i);
				else if (this.recentFilesList.Count >= RecentFiles.MaxRecentFiles)
					this.recentFilesList.RemoveAt(0);
				this.recentFilesList.Add(pathname);
				this.doc["root"]["recentFilesCount"].InnerText = this.recentFilesList.Count.ToString();
				for (i = this.recentFilesList.Count - 1; i >= 0; i--)
				{
					sb.Append(RecentFileElementPrefix + i.ToString());
					// Index i receives list[Count-i-1], so for [a, b, c] file2 gets a and file0
					// gets c. Each fileN element must already exist in the document, or the
					// indexer returns null and the catch rethrows.
					this.doc["root"][sb.ToString()].InnerText = this.recentFilesList[this.recentFilesList.Count - i - 1];
					sb.Remove(0, sb.Length);
				}
				this.doc.Save(this.filePathname);
			}
			catch
			{
				throw new Exception("RecentFiles::InsertRecentFile - Unable to save Recent files list") ;
			}
		}

		public void CleanRecentFileList()
		{
			StringBuilder sb;
			int i;

			try
			{
				this.ReadRecentFilesList();
				this.doc["root"]["recentFilesCount"].InnerText = "0";

				sb = new StringBuilder();
				for (i = this.recentFilesList.Count - 1; i >= 0; i--)
				{
					sb.Append(RecentFileElementPrefix + i.ToString());
					// Only elements below the previous count are blanked; any higher-numbered ones
					// keep their text but are not read, because the count is now 0.
					this.doc["root"][sb.ToString()].InnerText = "";
					sb.Remove(0, sb.Length);
				}

				this.doc.Save(this.filePathname);
			}
			catch (Exception)
			{
				throw new Exception("RecentFiles::CleanRecentFileList - Unable to clean" ) ;
			}
		}

		public void DeleteRecentFile(string pathname)
		{
			if (this.doc == null)
				return;

			try
			{
				this.ReadRecentFilesList();
				StringBuilder sb = new StringBuilder();

				int i;
				for (i = 0; i < this.recentFilesList.Count; i++)
				{
					if (pathname.Trim().Equals(this.recentFilesList[i]))
						break;
				}

				if (i < this.recentFilesList.Count)
					this.recentFilesList.RemoveAt(i);

				this.doc["root"]["recentFilesCount"].InnerText = this.recentFilesList.Count.ToString();
				for (int j = this.recentFilesList.Count - 1; j >= 0; j--)
				{
					sb.Append(RecentFileElementPrefix + j.ToString());
					this.doc["root"][sb.ToString()].InnerText = this.recentFilesList[this.recentFilesList.Count - j - 1];
					sb.Remove(0, sb.Length);
				}
				this.doc.Save(this.filePathname);
			}
			catch
			{
				throw new Exception("RecentFiles::CleanRecentFileList - Unable to clean");
			}
		}

		public void ReadRecentFilesList()
		{
			if (this.doc == null)
				return;
			try
			{
				this.recentFilesList.Clear();

				// A missing or non-numeric count makes this throw, and the catch reports it as a
				// read failure.
				int recentFilesCount = Convert.ToInt32(this.doc["root"]["recentFilesCount"].InnerText.Trim());
				StringBuilder sb = new StringBuilder();
				// Reading from the highest index down puts file0, the newest, last in the list,
				// which matches the order used when writing.
				for (int i = recentFilesCount - 1; i >= 0;)
				{
					sb.Append(RecentFileElementPrefix + i.ToString());
					this.recentFilesList.Add(this.doc["root"][sb.ToString()].InnerText);
					sb.Remove(0, sb.Length);
					i--;
				}
			}
			catch
			{
				throw new Exception("RecentFiles::ReadRecentFilesList - Unable to read the Recent files list");
			}
		}
	}
}
