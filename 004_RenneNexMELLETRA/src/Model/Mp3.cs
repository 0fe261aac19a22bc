/*
 * Plays an audio file through the Windows multimedia API in winmm.dll, first with the given url
 * and, on failure, with the configured UitspraakPingURL as base. PlayWithMci opens the media under
 * a random alias, plays it to the end, closes it and traces any error text. Each call blocks until
 * playback finishes.
 */
using System;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using RenneNex.MELLETRA.Repository;

namespace RenneNex.MELLETRA.Model
{
    public sealed class Mp3
    {
        [DllImport("winmm.dll", EntryPoint = "mciSendString")]
        private static extern Int32 mciSendString(string strCommand, StringBuilder strReturn, Int32 iReturnLength ,IntPtr winHandle);

        [DllImport("winmm.dll", EntryPoint = "mciGetErrorString")]
        private static extern bool mciGetErrorString(Int32 fdwError, StringBuilder lpszErrorText, Int32 cchErrorText);

        public static void Play(string fileName, string url)
        {
            Trace.Instance.Verbose("Mp3.Play: filename:{0}, url:{1}", fileName, url);
            bool playSuccessful = PlayWithMci(fileName, url);
            if (playSuccessful == true)
                return;
            // The second attempt keeps the same fileName, joining it to the configured base
            // instead of the given url; only when both attempts fail is an error traced.
            playSuccessful = PlayWithMci(fileName, RenneNex.MELLETRA.Model.Properties.Settings.Default.UitspraakPingURL); 
            if (playSuccessful == false)
                Trace.Instance.Error("Mp3.Play: no sound played.");
        }


        private static bool PlayWithMci( string fileName, string url )
        {
            string strCommand ="";
            // A fresh random alias per call keeps separate playbacks from addressing the same MCI
            // device name.
            string mciAlias = Path.GetRandomFileName();

            // Quotes are stripped first because the joined path is wrapped in double quotes; url
            // "base/" and fileName "a.mp3" give a command that opens "base/a.mp3" as mpegvideo
            // under the alias.
            strCommand = string.Format("open \"{0}{1}\" type mpegvideo alias {2}", StripQuotes(url), StripQuotes(fileName), mciAlias);
            int returnValue = mciSendString(strCommand, null, 0, IntPtr.Zero);
            if (returnValue == 0)
            {
                // The wait flag makes mciSendString return only after playback ends.
                strCommand = string.Format("play {0} wait", mciAlias);
                returnValue = mciSendString(strCommand, null, 0, IntPtr.Zero);
                // The opened device is closed whether or not it played.
                mciSendString(string.Format("close {0}", mciAlias), null, 0, IntPtr.Zero);
                if (returnValue == 0)
                    return true;
            }

            // Reached when open or play failed; the 128-character buffer receives the system text
            // for that error code.
            StringBuilder buffer = new StringBuilder(128);
            bool success = mciGetErrorString(returnValue, buffer, buffer.Capacity );
            if (success)
            {
                Trace.Instance.Error("Mp3.PlayWithMci: mci error=" + buffer);
            }
            else
            {
                Trace.Instance.Error("Mp3.PlayWithMci: Could not play media file.");
            }
            return false;
        }

        private static string StripQuotes(string value)
        {
            // A null input stays null, which string.Format then renders as an empty string.
            return value == null ? null : value.Replace("\"", string.Empty);
        }

    }
}
