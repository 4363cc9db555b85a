using System;

namespace Common.Exceptions
{
    /// <summary>The gallery type that was expected when loading a gallery file.</summary>
    public enum GalleryTypeWrongType
    {
        System,
        User
    }

    /// <summary>A gallery file is not of the expected type (system or user gallery).</summary>
    public class GalleryTypeWrongException : Exception
    {
        public GalleryTypeWrongType Type { get; private set; }

        public string Filename { get; private set; }

        public GalleryTypeWrongException(GalleryTypeWrongType type, string filename, string message) : base(message)
        {
            Type = type;
            Filename = filename;
        }
    }
}
