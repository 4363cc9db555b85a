/*
 * Pairs a file name with an integer index; instances sort by index only.
 */
using System;

namespace Common.Gallery
{
  public class FileIndexInfo: IComparable
  {
    public int Index { get; set; }
    public string Filename { get; set; }

    public FileIndexInfo(int index, string filename)
    {
      Index = index;
      Filename = filename;
    }

    public int CompareTo(object obj)
    {
      // Null or any other type yields -1, placing this instance before it.
      if (!(obj is FileIndexInfo)) return -1;
      var saved = (FileIndexInfo)obj;
      if (Index > saved.Index) return 1;
      if (Index == saved.Index) return 0;

      return -1;
    }
  }
}
