/*
 * Resolves a log folder and file name from placeholders, creates them if needed, and appends one
 * timestamped line per call. Each line carries the time since the previous entry. A single lock
 * serializes writers, so lines never interleave and the elapsed-time stopwatch is read and
 * restarted by one caller at a time. Every write opens, appends to, flushes and closes the file.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows;

namespace AsyncLogging
{
   internal class SimpleAsyncLogger
    {
        /// <summary>
        /// Full path of the log file, set once in the constructor and used by every write.
        /// </summary>
        private string LoggingFileName;

        /// <summary>
        /// Null until the first entry, so that entry gets no elapsed part.
        /// </summary>
        private Stopwatch LogEntryDeltaTimer;

        private object WriteLock = new object();


        /// <summary>
        /// Trailing backslashes are trimmed from the folder before the pieces are joined with one
        /// backslash. The same placeholders are replaced in both the folder and the file name:
        /// &lt;Date&gt; becomes yyyy-MM-dd, &lt;Time&gt; becomes HH-mm-ss, and
        /// &lt;AppNameUnderscores&gt; turns "A B" into "A_B". Failure to create either the folder
        /// or the file is rethrown as a plain Exception that names the path.
        /// </summary>
        public SimpleAsyncLogger(string logFolder, string logFileName)
        {
            string argProgramData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string argUserAppData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string argMyDocuments = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            string argCompany = "Belridor";
            string argAppName = Assembly.GetExecutingAssembly().GetName().Name;
            string argAppNameUnderscores = argAppName.Replace(' ', '_');
            string argAppVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            string argDate = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            string argTime = DateTime.Now.ToString("HH-mm-ss", CultureInfo.InvariantCulture);

            string fullFolderPath = logFolder.TrimEnd(new char[] { '\\' });

            fullFolderPath = fullFolderPath.Replace("<ProgramData>", argProgramData);
            fullFolderPath = fullFolderPath.Replace("<UserAppData>", argUserAppData);
            fullFolderPath = fullFolderPath.Replace("<MyDocuments>", argMyDocuments);
            fullFolderPath = fullFolderPath.Replace("<Company>", argCompany);
            fullFolderPath = fullFolderPath.Replace("<AppName>", argAppName);
            fullFolderPath = fullFolderPath.Replace("<AppNameUnderscores>", argAppNameUnderscores);
            fullFolderPath = fullFolderPath.Replace("<AppVersion>", argAppVersion);
            fullFolderPath = fullFolderPath.Replace("<Date>", argDate);
            fullFolderPath = fullFolderPath.Replace("<Time>", argTime);

            try
            {
                if (!Directory.Exists(fullFolderPath))
                {
                    Directory.CreateDirectory(fullFolderPath);
                }
            }
            catch
            {
                throw new Exception("Could not create or access the directory '" + fullFolderPath + "'");
            }

            string fullFilePath = logFileName;

            fullFilePath = fullFilePath.Replace("<ProgramData>", argProgramData);
            fullFilePath = fullFilePath.Replace("<UserAppData>", argUserAppData);
            fullFilePath = fullFilePath.Replace("<MyDocuments>", argMyDocuments);
            fullFilePath = fullFilePath.Replace("<Company>", argCompany);
            fullFilePath = fullFilePath.Replace("<AppName>", argAppName);
            fullFilePath = fullFilePath.Replace("<AppNameUnderscores>", argAppNameUnderscores);
            fullFilePath = fullFilePath.Replace("<AppVersion>", argAppVersion);
            fullFilePath = fullFilePath.Replace("<Date>", argDate);
            fullFilePath = fullFilePath.Replace("<Time>", argTime);

            string fullPath = fullFolderPath + '\\' + fullFilePath;

            try
            {
                if (!File.Exists(fullPath))
                {
                    // Creates an empty file and closes its handle at once, so appends can open it
                    // later.
                    File.Create(fullPath).Close();
                }
            }
            catch
            {
                throw new Exception("Could not create or access the file '" + fullPath + "'");
            }

            LoggingFileName = fullPath;

            // Writes the first entry, which has no elapsed part.
            WriteToLogAndWait("Started logging for " + argAppName + " version " + argAppVersion);
        }

        /// <summary>
        /// Blocks until the line is flushed. The resulting format is "yyyy-MM-dd HH:mm:ss (Elapsed:
        /// 000001234 msec) text" for an entry 1234 ms after the previous one.
        /// </summary>
        public void WriteToLogAndWait(string stringToWrite)
        {
            lock (WriteLock)
            {
                String timeAndDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                String elapsedIndicator = getTimeElapsedSincePreviousLogEntry();


                using (StreamWriter writer = File.AppendText(LoggingFileName))
                {
                    stringToWrite = timeAndDate + " " + elapsedIndicator + stringToWrite;
                    writer.WriteLine(stringToWrite);
                    writer.Flush();
                }
            }
        }


        /// <summary>
        /// Restarts the stopwatch on every call, so each value is the gap since the previous entry.
        /// PadLeft only adds zeros, so a gap longer than nine digits is shown in full.
        /// </summary>
        private string getTimeElapsedSincePreviousLogEntry()
        {
            long milisecondsOfDelta = 0;
            string deltaTimetamp;

            if (LogEntryDeltaTimer != null)
            {
                milisecondsOfDelta = LogEntryDeltaTimer.ElapsedMilliseconds;
                string millisecondString = milisecondsOfDelta.ToString().PadLeft(9, '0');
                deltaTimetamp = "(Elapsed: " + millisecondString + " msec) ";
                LogEntryDeltaTimer.Restart();
            }
            else
            {
                deltaTimetamp = "";
                LogEntryDeltaTimer = Stopwatch.StartNew();
            }

            return deltaTimetamp;
        }

        public string GetLogFolderPath()
        {
            // Returns the folder part of the resolved log file path.
            return Path.GetDirectoryName(LoggingFileName);
        }
    }
}
