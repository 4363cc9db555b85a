using System;

namespace Common
{
    public class Consts
    {
        /// <summary>Absolute tolerance for flattening and combining SVG-derived XAML geometry (WPF's standard flattening tolerance).</summary>
        public const double ToleranceOfSvg2Xaml = 0.25;

        /// <summary>The OS version text written into exception reports.</summary>
        public static string GetOSVersion()
        {
            return Environment.OSVersion.ToString();
        }
    }
}
