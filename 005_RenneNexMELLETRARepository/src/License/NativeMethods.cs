/*
 * Declares kernel32 calls to load a native library at run time, find an exported function by name
 * and unload it; the last two take the handle from LoadLibrary, which is IntPtr.Zero on failure.
 */
namespace RenneNex.MELLETRA.Repository.License
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Represents the native methods encapsulation.
	/// </summary>
	internal static class NativeMethods
	{
		[DllImport("kernel32.dll", CharSet=CharSet.Auto)]
		public static extern IntPtr LoadLibrary(string lpFileName);

		[DllImport("kernel32.dll")]
		public static extern IntPtr GetProcAddress(IntPtr hModule, string procedureName);

		[DllImport("kernel32.dll")]
		public static extern bool FreeLibrary(IntPtr hModule);
	}
}
