/*
 * Keeps one process-wide cache of native dataset handles keyed by moniker, opening each dataset on
 * its first request and returning the same handle afterwards. GetHandle holds a lock while it
 * scans the list and, on a miss, opens the file through the native wrapper, memory-mapped or plain
 * depending on a setting. Failed opens return IntPtr.Zero and are not cached, so a later call
 * tries again. Dispose closes every cached handle under the same lock and empties the list.
 */
using System;
using System.Collections.Generic;
using RenneNex.MELLETRA.Repository.Properties;
using System.Diagnostics;

namespace RenneNex.MELLETRA.Repository.Torromex
{
    /// <summary>
    /// This class maintains TorromexDataset instance lifetimes. 
    /// Caches TORROMEX FileHandle handles
    /// </summary>
    class TorromexCache : IDisposable
    {
        /// <summary>
        /// Seven is only the starting capacity; Add never checks the count, so the list grows past
        /// it.
        /// </summary>
        private TorromexCache() { handles = new List<KeyValuePair<string, IntPtr>>(depth); }

        public static TorromexCache Instance { get { return instance; } }
        private static readonly TorromexCache instance = new TorromexCache();
        private const int depth = 7;
        private List<KeyValuePair<string, IntPtr>> handles;
        private readonly object handleLock = new object();
        /// <summary>
        /// Nothing in this class reassigns it, so the value read at type initialisation decides
        /// every open.
        /// </summary>
        private static bool mmap = Settings.Default.MMAPIO_DATA;

        public IntPtr GetHandle(TorromexDataset ds)
        {
            lock (handleLock)
            {
                // if exists just return existing handle
                IntPtr handle;
                // A linear scan with ordinal string equality; a moniker can't appear twice because
                // adds only follow a miss inside the lock.
                handle = FindHandle(ds.Moniker);
                if (handle != IntPtr.Zero)
                    return handle;

                // It doesn't exist so we have to find a suitable handle
                handle = OpenDataset(ds);
                // Zero handles are not stored, so a dataset that failed to open is opened again on
                // the next request.
                if (handle != IntPtr.Zero)
                    handles.Add(new KeyValuePair<string, IntPtr>(ds.Moniker, handle));

                return handle;
            }
        }

        private IntPtr FindHandle(string moniker)
        {
            foreach (KeyValuePair<string, IntPtr> kvp in handles)
            {
                if (kvp.Key == moniker)
                    return kvp.Value;
            }

            return IntPtr.Zero;
        }

        private void CloseDataset(IntPtr handle)
        {
            Debug.AutoFlush = true;

            TorromexWrapper.TorromexErr err = TorromexWrapper.TorromexErr.torromexErrNone;

            try
            {
                TorromexWrapper.FileClose(handle, out err);
            }
            catch (Exception ex)
            {
                Trace.Instance.Error("CloseDataset: " + handle.ToString() + " failed, exception: " + ex.ToString());
                Trace.Instance.Error(ex);
            }
            // The native error code is traced apart from any exception, and the handle is not
            // retried in either case.
            if (err != TorromexWrapper.TorromexErr.torromexErrNone)
                Trace.Instance.Error("CloseDataset failed, error=" + err);
        }

        private IntPtr OpenDataset(TorromexDataset ds)
        {
            TorromexWrapper.TorromexErr err = TorromexWrapper.TorromexErr.torromexErrNone;

            Debug.AutoFlush = true;

            IntPtr handle = IntPtr.Zero;

            // open it
            try
            {
                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Start();
                if (mmap == true)
                    handle = TorromexWrapper.FileOpenMmap(ds.FullPathName, ds.Password, out err);
                else
                    handle = TorromexWrapper.FileOpen(ds.FullPathName, ds.Password, out err);
                stopwatch.Stop();
                Trace.Instance.Verbose("OpenDataset: {0} returned from FileOpen interop: {1}, IntPtr = {2}, Done in {3}", ds.Moniker, err, IntPtr.Zero == handle ? "failed" : "ok", stopwatch.Elapsed);
            }
            catch (Exception ex)
            {
                Trace.Instance.Error("OpenDataset: " + ds.Moniker + " failed, exception: " + ex.ToString());
                Trace.Instance.Error(ex);
                handle = IntPtr.Zero;
            }
            // A nonzero error code discards the handle even if the native call returned one.
            if (err != TorromexWrapper.TorromexErr.torromexErrNone)
            {
                Trace.Instance.Error("OpenDataset: " + ds.Moniker + " failed: " + err);
                handle = IntPtr.Zero;
            }
            // This is set whether or not the handle is zero, so Loaded alone doesn't show that the
            // open succeeded.
            ds.Dataset.Loaded = true;
            Trace.Instance.Info("OpenDataset:exit (" + (IntPtr.Zero == handle ? "failed" : "ok") + ") " + ds.FullPathName);
            return handle;
        }

        public void Dispose()
        {
            lock (handleLock)
            {
                // Handles close in insertion order; a failed close is only traced, so the
                // remaining handles still close and the list is cleared.
                foreach (KeyValuePair<string, IntPtr> kvp in handles)
                {
                    CloseDataset(kvp.Value);
                }
                handles.Clear();
            }
        }
    }
}
