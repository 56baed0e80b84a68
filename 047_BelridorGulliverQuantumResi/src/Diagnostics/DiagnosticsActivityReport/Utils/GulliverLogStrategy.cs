/*
 * Unpacks a processor diagnostic archive into a private temporary folder and turns the activity
 * log text files found there into processor log entries. ParseFiles extracts every file of the
 * archive into that one folder and then opens any nested .zip archives it finds there.
 * GetProcessorLogFilePaths picks the log files from the returned paths, and FetchProcessorLogs
 * reads each one. FetchProcessorLogs walks a file line by line, remembers the MAC address and
 * serial number it has seen, and hands each row inside the log grid to
 * GenerateProcessorLogFromARow, which keeps only rows whose ID is in the caller's mapping. The
 * folder and the list of visited archives belong to the instance until
 * CleanDecompressedFileDirectory removes them.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport.Logs;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport.Utils
{
    [BelridorLogging]
    class GulliverLogStrategy : ILogStrategy
    {
        /// <summary>
        /// Unique per instance: GetTempPath ends in a directory separator, so appending a new GUID
        /// names a fresh folder in the temp directory, and every archive, nested ones included, is
        /// extracted into it.
        /// </summary>
        private readonly string decompressedDirectory = Path.GetTempPath().ToString() + Guid.NewGuid().ToString();
        /// <summary>
        /// Holds file names, not full paths, of nested archives already handled. It is created on
        /// first use and set back to null by CleanDecompressedFileDirectory, so it lasts as long as
        /// the extracted folder does.
        /// </summary>
        private List<string> zipFilesVisited;
        /// <summary>
        /// Path list of the ParseFiles call whose folder is being scanned for nested archives.
        /// </summary>
        private List<string> parentFilePaths = new List<string>();

        /// <summary>
        /// GetProcessorLogFilePaths and LogStrategyFactory test the lowered name for the first two
        /// entries as substrings.
        /// </summary>
        public static readonly IList<string> ProcessorLogFileNames = new ReadOnlyCollection<string>(
            new List<string>
            {
                "processor_",
                "proc_log",
                "customer"
            });

        /// <summary>
        /// FetchProcessorLogs tests each line for these texts with Contains, and the first one
        /// found decides what the line means, in the order header, footer, MAC address, serial
        /// number.
        /// </summary>
        private static string GridHeaderString = "INDEX";
        private static string GridFooterString = "Printed";
        private static string ProcessorMacAddress = "Mac Address:";
        private static string ProcessorSerialNumber = "Serial Number:";

        private static char Delimiter = '|';                                // e.g. 25/11/2020 03:00:58 PM.530 | 25/11/2020 14:00:59.660 | R05 | Event | ID=0 B1 L3 SW SW: 2 button Seeetouch ICO | VCS Local
        /// <summary>
        /// Indexes into the pieces of a row split on Delimiter; piece 0 is not read.
        /// </summary>
        private static int DateColumn = 1;
        private static int TimeColumn = 2;
        private static int OSTimeColumn = 3;
        private static int TaskColumn = 4;
        private static int RepeatsColumn = 5;
        private static int TypeColumn = 6;
        private static int InformationColumn = 7;

        // This value shouldnt change as long as the row is coming from processor.
        // If the row has 8 items split by ArrowCharacter, then that means the row
        // is valid and can be passed on further for parsing.
        private static int NumberOfValidFieldsInARow = 8;

        public GulliverLogStrategy()
        {
        }

        /// <summary>
        /// Keeps paths that contain ".txt" (case-sensitive) and whose lowered text contains one of
        /// the first two names, so a path ending in Proc_Log.txt passes through "proc_log". The
        /// whole path is tested, so a matching folder name also counts, and input order is kept.
        /// </summary>
        public List<string> GetProcessorLogFilePaths(List<string> filePaths)
        {
            List<string> results = new List<string>();
            foreach (string filePath in filePaths)
            {
                if (filePath.Contains(".txt"))
                {
                    if (filePath.ToLower().Contains(ProcessorLogFileNames[0]) || filePath.ToLower().Contains(ProcessorLogFileNames[1]))
                    {
                        results.Add(filePath);
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Returns Success true with every extracted path unless the archive cannot be read. A path
        /// is listed even when a file of that name was already there and so was not extracted
        /// again. Entries with an empty Name are folder entries and are skipped. Only entry.Name is
        /// used, so files from different archive folders that share a name collapse into one file,
        /// the first one extracted.
        /// </summary>
        public ZipResult ParseFiles(string fileName)
        {
            ZipResult result = new ZipResult();
            result.FilePaths = new List<string>();
            result.Success = true;
            try
            {
                Directory.CreateDirectory(decompressedDirectory);
                using (ZipArchive archive = ZipFile.OpenRead(fileName))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries.Where(entry => entry.Name != String.Empty))
                    {
                        string txtFilePath = Path.Combine(decompressedDirectory, entry.Name);
                        result.FilePaths.Add(txtFilePath);
                        // A file already present keeps its content; ExtractToFile without
                        // overwrite would throw on it.
                        if (!System.IO.File.Exists(txtFilePath))
                        {
                            entry.ExtractToFile(txtFilePath);
                        }
                    }

                    // Runs after this archive's entries are written, so any .zip it contained is
                    // already in the folder and is extracted into the same folder by a recursive
                    // ParseFiles.
                    parentFilePaths = result.FilePaths;
                    CheckForUnvisitedZipFiles();
                }
            }
            catch(FileNotFoundException ex)
            {
                // A missing archive gets its own localized message; any other failure, such as a
                // file that is not a valid zip, gets the general message below.
                result.Success = false;
                result.ErrorMessage = VisualIdManager.GetManager().GetString(I18NStringKey.IDS_GL_ACTIVITYREPORT_FILE_NOTFOUND, Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo);
                Log.LogError(ex);
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.ErrorMessage = VisualIdManager.GetManager().GetString(I18NStringKey.IDS_GL_ACTIVITYREPORT_INVALIDFILE, Gulliver.DomainObjects.Reports.ReportUtilities.ReportCultureInfo);
                Log.LogError(ex);
            }
            finally
            {
                // On failure the whole folder is deleted, including files extracted earlier by
                // this instance, so no partial extraction is left behind.
                if(!result.Success)
                    CleanDecompressedFileDirectory();
            }

            return result;
        }

        // Needs to be checked after every zip decompression.
        private void CheckForUnvisitedZipFiles()
        {
            // Scans the whole folder after each extraction and opens each .zip whose file name has
            // not been seen; .rar files are only recorded as seen. The name is recorded before the
            // recursive ParseFiles call, so the nested call's own scan does not open the same
            // archive again.
            if (zipFilesVisited == null)
                zipFilesVisited = new List<string>();
            List<string> filePathsOfParent = parentFilePaths;

            string[]? files = Directory.EnumerateFiles(decompressedDirectory, "*.*", SearchOption.AllDirectories).Where(f => f.EndsWith(".zip") || f.EndsWith(".rar")).ToArray();
            foreach (string filePath in files)
            {
                string zipFileName = Path.GetFileName(filePath);
                if(zipFilesVisited.Contains(zipFileName) != true)
                {
                    zipFilesVisited.Add(zipFileName);
                    if (Path.GetExtension(filePath) == ".zip")
                    {
                        ZipResult nestedResult = ParseFiles(filePath);
                        if (!nestedResult.Success)
                            throw new InvalidDataException(nestedResult.ErrorMessage);
                        filePathsOfParent.AddRange(nestedResult.FilePaths);
                    }
                }
            }
        }

        /// <summary>
        /// Each file is read with its own state: the grid flag, the header countdown, and the MAC
        /// address and serial number. These last two start empty and apply to every row parsed
        /// after the line that sets them. Rows that do not parse are dropped, so the result may be
        /// empty.
        /// </summary>
        public List<ProcessorLogBase> FetchProcessorLogs(List<string> filePaths, Dictionary<string, string> identifierToEventMapping)
        {
            List<ProcessorLogBase> ProcessorLogs = new List<ProcessorLogBase>();

            foreach (string path in filePaths)
            {
                var rows = System.IO.File.ReadAllLines(path);
                bool isProcessingLogs = false;
                // Trace: the header line takes the count from 3 to 2 and the next line takes it to
                // 1. The line after that takes it to 0 and is parsed in the same pass, so two
                // lines are skipped. The count is not reset, so a second grid in the same file
                // skips none.
                int headerLinesFollwing = 3;
                string macAddress = "";
                string serialNumber = "";

                foreach (string line in rows)
                {
                    // Starting of the grid.
                    if (line.Contains(GridHeaderString))
                    {
                        isProcessingLogs = true;
                    }

                    // End of the grid.
                    else if (line.Contains(GridFooterString))
                    {
                        isProcessingLogs = false;
                    }

                    // Get Mac Address
                    else if (line.Contains(ProcessorMacAddress))
                    {
                        // Everything but the label is kept, so "Mac Address: X" gives "X".
                        macAddress = line.Replace(ProcessorMacAddress, "").Trim();
                    }

                    // Get Serial Number
                    else if (line.Contains(ProcessorSerialNumber))
                    {
                        serialNumber = line.Replace(ProcessorSerialNumber, "").Trim();
                    }

                    // Extracting the logs after the Header is Reached.
                    // 3 lines following, which are the header,
                    // are excluded from processing.
                    if (isProcessingLogs && headerLinesFollwing > 0)
                    {
                        headerLinesFollwing--;
                    }

                    if (isProcessingLogs && headerLinesFollwing == 0)
                    {
                        GulliverProcessorLog? pLog = GenerateProcessorLogFromARow(line, identifierToEventMapping);
                        if (pLog != null)
                        {
                            // If mac address and serial number are not null, add them to the log.
                            pLog.MACAddress = macAddress;
                            pLog.SerialNumber = serialNumber;

                            ProcessorLogs.Add(pLog);
                        }
                    }
                }
            }

            return ProcessorLogs;
        }

        /// <summary>
        /// Returns null unless the line splits into exactly eight pieces and the trimmed piece at
        /// TypeColumn is a key of the mapping; the mapped value becomes the entry's activity.
        /// Example: a line with seven '|' characters gives pieces 0 to 7, and pieces 1 to 7 feed
        /// date, time, OS time, task, repeats, ID and information. The information piece is passed
        /// untrimmed because the log constructor trims it.
        /// </summary>
        public static GulliverProcessorLog? GenerateProcessorLogFromARow(string line, Dictionary<string, string> identifierToEventMapping)
        {
            GulliverProcessorLog? pLog = null;

            var items = line.Split(Delimiter);
            if(items.Count() == NumberOfValidFieldsInARow)
            {
                string iD = items[TypeColumn].Trim();
                // Identifier to Event Mapping dictionary must cointain the ID to display the log.
                if(identifierToEventMapping.ContainsKey(iD))
                {
                    pLog = new GulliverProcessorLog(items[DateColumn].Trim(),
                                                items[TimeColumn].Trim(),
                                                items[OSTimeColumn].Trim(),
                                                items[TaskColumn].Trim(),
                                                items[RepeatsColumn].Trim(),
                                                iD,
                                                identifierToEventMapping[iD],
                                                items[InformationColumn]);
                }
            }

            return pLog;
        }

        //This should be called only from the view model need to clean up the files
        public void CleanDecompressedFileDirectory()
        {
            if (Directory.Exists(decompressedDirectory))
            {
                // Deletes recursively. Clearing the visited list lets a later ParseFiles on this
                // instance open nested archives again in the recreated folder.
                Directory.Delete(decompressedDirectory, true);
                zipFilesVisited = null;
            }
        }

        public ProcessorLogType GetLogType()
        {
            return ProcessorLogType.Gulliver;
        }

        /// <summary>
        /// Static logger shared by all instances, used for the exceptions caught in ParseFiles.
        /// </summary>
        private static Microsoft.Extensions.Logging.ILogger<GulliverLogStrategy> Log => BelridorLogging<GulliverLogStrategy>.Log;
    }
}
