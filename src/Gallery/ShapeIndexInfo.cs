/*
 * Holds an index, two names and a geometry string for one shape, and orders shapes by ascending
 * Index when sorted through IComparable.
 */
using System;

namespace Common.Gallery
{
    public class ShapeIndexInfo : IComparable
    {
        public int Index { get; set; }

        public string NameZh { get; set; }

        public string NameEn { get; set; }

        public string GeoString { get; set; }

        public ShapeIndexInfo(int index, string nameZh, string nameEn, string geoString)
        {
            Index = index;
            NameZh = nameZh;
            NameEn = nameEn;
            GeoString = geoString;
        }

        public int CompareTo(object obj)
        {
            // A null argument or one of another type returns -1, so this instance sorts before it.
            if (!(obj is ShapeIndexInfo))
            {
                return -1;
            }

            var o = (ShapeIndexInfo)obj;
            // Comparing Index 3 with 5 returns -1, and 5 with 3 returns 1.
            if (Index > o.Index)
            {
                return 1;
            }
            else if (Index == o.Index)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
    }
}
