/*
 * Holds the metadata of a shape gallery, with Chinese and English names and authors, a date and an
 * ordered list of shapes. The constructor creates the list so shapes can be appended right away.
 * ToString picks the Chinese or English fields from the current thread's culture.
 */
using System;
using System.Collections.Generic;

namespace Common.Gallery
{
    public class Gallery
    {
        /// <summary>是否系统图库（只读，不可添加进图库）</summary>
        public bool IsSystemGallery { get; set; }
        /// <summary>图库名称（中文）</summary>
        public string NameZh { get; set; }
        /// <summary>图库名称（英文）</summary>
        public string NameEn { get; set; }
        /// <summary>作者（中文）</summary>
        public string AuthorZh { get; set; }
        /// <summary>作者（英文）</summary>
        public string AuthorEn { get; set; }
        /// <summary>日期</summary>
        public string Date { get; set; }
        /// <summary>图库中的形状列表</summary>
        public List<ShapeInfo> Shapes { get; set; }

        public Gallery()
        {
            // Created here so AddShape works on a new gallery; assigning null through the setter
            // later would make AddShape throw.
            Shapes = new List<ShapeInfo>();
        }

        /// <summary>添加形状到图库</summary>
        public void AddShape(ShapeInfo s)
        {
            // Appends without checking for null or duplicates, so adding the same shape twice
            // lists it twice.
            Shapes.Add(s);
        }

        public override string ToString()
        {
            // The upper-cased culture name must equal "ZH-CN" exactly: "zh-CN" gives the Chinese
            // text, while "zh-TW" or "zh" fall back to the English fields.
            bool isZh = System.Threading.Thread.CurrentThread.CurrentCulture.Name.ToUpper().Equals("ZH-CN");
            return isZh
                ? $"{NameZh} ({AuthorZh}, {Date})"
                : $"{NameEn} ({AuthorEn}, {Date})";
        }
    }

    /// <summary>
    /// One gallery entry that carries both geometry path data and an image. The UseGeometry flag
    /// records which of the two applies.
    /// </summary>
    public class ShapeInfo
    {
        /// <summary>名称（中文）</summary>
        public string NameZh { get; set; }
        /// <summary>名称（英文）</summary>
        public string NameEn { get; set; }
        /// <summary>鼠标悬停提示</summary>
        public string Tooltip { get; set; }
        /// <summary>几何数据（Geometry PathGeometry 模式）</summary>
        public string Geometry { get; set; }
        /// <summary>是否使用几何数据模式</summary>
        public bool UseGeometry { get; set; }
        /// <summary>图像内容</summary>
        public System.Windows.Media.ImageSource Content { get; set; }
        /// <summary>Base64 编码的形状数据</summary>
        public string ContentBase64 { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="nameZh">中文术语</param>
        /// <param name="nameEn">英文名称</param>
        /// <param name="tooltip">悬停提示</param>
        /// <param name="geo">几何图形数据；如果为矢量图，需要加载此内容</param>
        /// <param name="useGeometry">是否使用矢量图；否则请加载 PNG 图片</param>
        /// <param name="contentBase64">Base64 编码的图形</param>
        /// <param name="content">图像内容</param>
        public ShapeInfo(string nameZh, string nameEn, string tooltip, string geo,
            bool useGeometry, string contentBase64,
            System.Windows.Media.ImageSource content)
        {
            NameZh = nameZh;
            NameEn = nameEn;
            Tooltip = tooltip;
            Geometry = geo;
            // Stored as given; the constructor does not check that the chosen form's data is
            // present.
            UseGeometry = useGeometry;
            ContentBase64 = contentBase64;
            Content = content;
        }
    }
}
