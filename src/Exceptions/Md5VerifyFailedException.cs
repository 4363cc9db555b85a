using System;

namespace Common.Exceptions
{
    /// <summary>The MD5 digest stored in an encrypted XML file does not match its content.</summary>
    public class Md5VerifyFailedException : Exception
    {
        public Md5VerifyFailedException(string message) : base(message)
        {
        }
    }
}
