/*
 * Finds a per-dictionary native library, checks its CRC32 against an expected value, and calls its
 * exports through delegates built from GetProcAddress pointers. GetPassword returns the ANSI
 * string from the getLicenseXml export, and Extract can parse that XML into a License.
 * OpenProtectionManager calls another export and then raises LicenseChangedEvent. Each call loads
 * the library, uses it, and frees it, and the getLicenseXml call runs under the shared static
 * locker.
 */
namespace RenneNex.MELLETRA.Repository.License {
	using System;
	using System.Diagnostics;
	using System.IO;
	using System.Runtime.InteropServices;
	using System.Xml;

	using RenneNex.MELLETRA.Repository;
	using Trace = RenneNex.MELLETRA.Repository.Trace;

    public class LicenseChecker {

        /// <summary>
        /// Raised with a null sender and null arguments after openProtectionManager has been
        /// called, so handlers cannot tell which dictionary changed.
        /// </summary>
        public static event LicenseChanged LicenseChangedEvent;

        /// <summary>
        /// GetPassword holds this public lock while it resolves and calls getLicenseXml, so any
        /// other code locking the same object waits for that call.
        /// </summary>
        public static object locker = new object();

        /// <summary>
        /// These signatures match Cdecl exports that return a pointer; the pointer from
        /// getLicenseXml is read as a null-terminated ANSI string.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr getLicenseXml();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr openProtectionManager();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr setParentWindow(IntPtr Handle);

        /// <summary>
        /// Returns null if the library is in neither folder, the checksum differs, loading or
        /// export lookup fails, or an exception is caught; lcCrc must be a decimal unsigned 32-bit
        /// number, because UInt32.Parse runs outside the try.
        /// </summary>
        public static string GetPassword(string fullPathName, string lcCrc) {
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            string result = null;
            Trace.Instance.Verbose("LicenseChecker GetPassword" + fullPathName);
            // try to find the dll in the current directory, then next to the dictionary file
            var idx = fullPathName.LastIndexOf('\\') + 1;
            // Continuing the example, "abc.torromex" becomes "lcabc.dll"; Replace changes every
            // occurrence of "torromex", not just the extension.
            var dllFileName = "lc" + fullPathName.Substring(idx).Replace("torromex", "dll");
            var dllFilePath = Environment.CurrentDirectory;
            Trace.Instance.Verbose("Checking for dll " + dllFilePath + dllFileName);
            var exists = File.Exists(Path.Combine(dllFilePath, dllFileName));
            if (!exists) {
                Trace.Instance.Error("File does not exist: " + dllFilePath);
                dllFilePath = Path.GetDirectoryName(fullPathName);
                exists = File.Exists(Path.Combine(dllFilePath, dllFileName));
                if (!exists) {
                    Trace.Instance.Error("File does not exist: " + dllFilePath);
                    return null;
                }
            }
            // The whole file is read for the checksum and closed before LoadLibrary opens it.
            Stream fsIn = new FileStream(Path.Combine(dllFilePath, dllFileName), FileMode.Open, FileAccess.Read);
            var crc32 = Crc32.GetCrc32(fsIn);
            fsIn.Close();
            var mycrc32 = UInt32.Parse(lcCrc);
            Trace.Instance.Info("Before CRC32 check: " + crc32.ToString() + " " + mycrc32.ToString());
            // An expected value of 0 turns the comparison off, so any file passes.
            if(mycrc32 == 0 || crc32 == mycrc32) {
                Trace.Instance.Info("After CRC32 check: " + crc32.ToString() + " " + mycrc32.ToString());
                try {
                    // Passing the full path makes the load use the folder just checked instead of
                    // the DLL search order.
                    IntPtr libraryHandle = NativeMethods.LoadLibrary(Path.Combine(dllFilePath, dllFileName));
                    if(IntPtr.Zero != libraryHandle) {
                        lock(locker) {
                            Trace.Instance.Info("LicenseChecker: GetPassword - GetLicenseXML pointer");
                            IntPtr ptr = NativeMethods.GetProcAddress(libraryHandle, "getLicenseXml");
                            if(IntPtr.Zero != ptr) {
                                Trace.Instance.Info("LicenseChecker: GetPassword - Call GetLicenseXML");
                                var func = (getLicenseXml)Marshal.GetDelegateForFunctionPointer(ptr, typeof(getLicenseXml));
                                // PtrToStringAnsi copies the native string into a managed one, so
                                // the result stays usable after FreeLibrary unloads the module.
                                result = Marshal.PtrToStringAnsi(func());
                                Trace.Instance.Info("LicenseChecker: GetPassword returned [{0}]", result);
                            }
                        }
                        NativeMethods.FreeLibrary(libraryHandle);
                    }
                    else {
                        Trace.Instance.Error("File does not exist: " + dllFilePath + dllFileName);
                    }
                    Trace.Instance.Info("Interop " + dllFilePath + dllFileName);
                }
                catch(Exception e) {
                    Trace.Instance.Error("Interop exception [" + dllFilePath + "]: " + e);
                    Trace.Instance.Error(e);
                }
            }
            else {
                Trace.Instance.Error("CRC check failed");
            }
            return result;
        }

        public static void OpenProtectionManager(string dicname) {
            // Only a bare file name is built, for example "abc" gives "lcabc.dll", so Windows
            // resolves it through its DLL search order; no checksum is taken here.
            var dllFilePath = "lc" + dicname + ".dll";
            try {
                var libraryHandle = NativeMethods.LoadLibrary(dllFilePath);
                if(IntPtr.Zero != libraryHandle) {
                    var ptr = NativeMethods.GetProcAddress(libraryHandle, "openProtectionManager");
                    if(IntPtr.Zero != ptr) {
                        var func = (openProtectionManager)Marshal.GetDelegateForFunctionPointer(ptr, typeof(openProtectionManager));
                        func();
                        // The event fires only when the export was found and called.
                        if(LicenseChangedEvent != null) {
                            LicenseChangedEvent(null, null);
                        }
                        // we don't know for which dic even this was done so uw people
                        // should refresh all opened pages with word translations.
                    }
                    NativeMethods.FreeLibrary(libraryHandle);
                }
                else {
                    Trace.Instance.Error("File does not exist: " + dllFilePath);
                }
                Trace.Instance.Info("Interop opening protection manager" + dllFilePath);
            }
            catch(Exception e) {
                Trace.Instance.Error("Interop opening protection manager exception [" + dllFilePath + "]: " + e);
                Trace.Instance.Error(e);
            }
        }


        /// <summary>
        /// Reads attributes of the root element: valid and active must be XmlConvert booleans, UID
        /// is kept only when valid is true and uid exists, otherwise errorDescription is copied. A
        /// missing required attribute throws inside the try, so null is returned. Example:
        /// valid="true" active="false" uid="X" gives Valid true, Active false, UID "X".
        /// </summary>
        public static License Extract(string xml) {
            License license = null;
            if(String.IsNullOrEmpty(xml)) {
                Trace.Instance.Info("The returning EDSNOW xml is empty.");
                return null;
            }

            Trace.Instance.Verbose("Extracts the UID from the xml.");
            try {
                var doc = new XmlDocument();
                doc.LoadXml(xml);
                var element = doc.DocumentElement;
                var attributes = element.Attributes;
                if(attributes == null) {
                    return null;
                }
                license = new License();
                license.Valid = XmlConvert.ToBoolean(attributes.GetNamedItem("valid").Value);
                license.Active = XmlConvert.ToBoolean(attributes.GetNamedItem("active").Value);
                if(license.Valid && attributes.GetNamedItem("uid") != null) {
                    license.UID = attributes.GetNamedItem("uid").Value;
                }
                else {
                    license.ErrorDescription = attributes.GetNamedItem("errorDescription").Value;
                }
            }
            catch (Exception e) {
                Trace.Instance.Error("Extract xml exception: " + e.Message);
                Trace.Instance.Error(e);
                return null;
            }
            return license;
        }

    }
}
