using System;
using System.Globalization;

namespace RenneNex.MELLETRA.Repository
{
    /// <summary>
    /// Describes the environment in one line for the head of the trace; it must not trace itself.
    /// </summary>
    public static class SystemInfo
    {
        public static string GetInfo()
        {
            return String.Format("OS {0}, CLR {1}, {2}-bit process, culture {3}, directory {4}",
                Environment.OSVersion, Environment.Version, IntPtr.Size * 8,
                CultureInfo.CurrentCulture.Name, Environment.CurrentDirectory);
        }
    }
}
