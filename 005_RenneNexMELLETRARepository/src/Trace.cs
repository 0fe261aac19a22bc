/*
 * Writes timestamped diagnostic lines to System.Diagnostics.Trace through one shared instance that
 * is created on first use. Each message is written only if a TraceSwitch named "MELLETRA
 * TraceSwitch" is at or above the message's level. Every public method checks the matching switch
 * property and then passes its text to PrintLine, which adds the date and time. The Error
 * overloads for exceptions follow the InnerException chain recursively and number each inner
 * level. Setting Level changes the threshold for all later calls.
 */
using System;
using System.Diagnostics;

namespace RenneNex.MELLETRA.Repository
{
    public class Trace
    {
        #region data

        private static Trace _instance;
        private TraceSwitch _traceSwitch;

        #endregion


        /// <summary>
        /// constructor Trace
        /// </summary>
        public Trace()
        {
            // TraceSwitch takes its starting level from the application configuration entry with
            // this display name; the description text is informational only.
            _traceSwitch = new TraceSwitch("MELLETRA TraceSwitch", "Use this switch to set the trace level of this application");
            // Any exception thrown while gathering system info is swallowed, so creating the
            // logger never fails for that reason.
            try
            {
                PrintLine(SystemInfo.GetInfo());

            }
            catch
            {
            }
        }

        public static Trace Instance
        {
            // The first access builds the instance, so the system info line is written once, at
            // that moment.
            get
            {
                //if object not exists
                if (_instance == null)
                {
                    //create new instance of Trace
                    _instance = new Trace();
                }
                return _instance;
            }
        }

        public TraceLevel Level
        {
            get { return _traceSwitch.Level; }
            set { _traceSwitch.Level = value; }
        }

        public void Error(string text)
        {
            if (_traceSwitch.TraceError)
            {
                PrintLine("Errr:\t" + text);
            }
        }

        public void Error(Exception ex)
        {
            string errormessage = string.Format("Error: {0}", ex.Message);
            if (_traceSwitch.TraceError)
            {
                PrintLine(errormessage);
                PrintLine(ex.Source);
                PrintLine(ex.StackTrace);
            }
            //handle inner exception.
            if (ex.InnerException != null)
            {
                // Inner exceptions are numbered from 0. An error with two nested inner exceptions
                // prints "Error: msg", then "Error: 0 msg", then "Error: 1 msg".
                Error(ex.InnerException, 0);
            }
        }

        public void Error(Exception ex, int level)
        {
            string errormessage = string.Format("Error: {0} {1}", level, ex.Message);
            if (_traceSwitch.TraceError)
            {
                PrintLine(errormessage);
                PrintLine(ex.Source);
                PrintLine(ex.StackTrace);
            }
            //handle inner exception.
            if (ex.InnerException != null)
            {
                // The recursion stops at the first exception that has no inner exception.
                level = level + 1;
                Error(ex.InnerException, level);
            }
        }

        public void Warning(string text)
        {
            if (_traceSwitch.TraceWarning)
            {
                PrintLine("Warn:\t" + text);
            }
        }

        public void Info(string text)
        {
            if (_traceSwitch.TraceInfo)
            {
                PrintLine("Info:\t" + text);
            }
        }

		public void Info(string text, params object[] args)
		{
			// The text is formatted before the switch is checked, so formatting runs even when
			// info output is off.
			string message = string.Format(text, args);
			if (_traceSwitch.TraceInfo)
			{
				PrintLine("Info:\t" + message);
			}
		}

        public void Verbose(string text)
        {
            if (_traceSwitch.TraceVerbose)
            {
                PrintLine("Verb:\t" + text);
            }
        }

		public void Verbose(string text, params object[] args)
		{
			string message = string.Format(text, args);
			if (_traceSwitch.TraceVerbose)
            {
				PrintLine("Verb:\t" + message);
            }
        }

        private void PrintLine(string text)
        {
            DateTime time = DateTime.Now;
            // Both parts follow the current culture: the short date, a dash, then the long time.
            string date = time.ToShortDateString() + "-" + time.ToLongTimeString();
            string message = date + ":\t" + text;
            System.Diagnostics.Trace.WriteLine(message);
        }
    }
}
