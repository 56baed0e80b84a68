/*
 * Unpacks a processor log archive into plain text files, then parses their lines into typed log
 * entries. ParseFiles extracts each .gz entry of the outer zip into a temporary folder owned by
 * this instance and opens that entry as an archive. It then gunzips nested .gz files and returns
 * the paths of the text files. FetchProcessorLogs reads those paths, takes a section from each
 * file's folder name, and keeps only lines whose type is in the given mapping. Both steps share
 * the temporary folder, so CleanDecompressedFileDirectory must run after parsing; ParseFiles
 * deletes the folder itself only when it fails.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport.Logs;
using Belridor.Gulliver.DomainObjects.Reports;

using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport.Utils
{
    [BelridorLogging]
    class AthenaLogStrategy : ILogStrategy
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// Each instance gets a fresh random folder under the temp path; ParseFiles creates it and
        /// only CleanDecompressedFileDirectory removes it.
        /// </summary>
        private readonly string decompressedDirectory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        /// <summary>
        /// List of Processor log file names.
        /// </summary>
        public static readonly IList<string> ProcessorLogFileNames =
            new ReadOnlyCollection<string>(new List<string>()
            {
                "processor_",
                "proc_log",
                "customer"
            });

        public List<string> GetProcessorLogFilePaths(List<string> filePaths)
        {
            // Keeps the non-null paths that contain the third name after lower-casing, so this
            // match ignores case.
            return filePaths.Where(filePath => filePath != null && filePath.ToLower().Contains(ProcessorLogFileNames[2])).ToList();
        }

        public ZipResult ParseFiles(string fileName)
        {
            ZipResult zipResult = new()
            {
                FilePaths = [],
                Success = true
            };
            try
            {
                Directory.CreateDirectory(decompressedDirectory);
                using (var archive = ZipFile.OpenRead(fileName))
                {
                    foreach (var entry in archive.Entries.Where(entry => entry.Name != string.Empty))
                    {
                        var file = new FileInfo(entry.Name);
                        // Only .gz entries are processed, using a case-sensitive extension check;
                        // entries with an empty Name are skipped above.
                        if (file.Extension.Equals(".gz"))
                        {
                            string decompressedFilePath = Path.Combine(decompressedDirectory, entry.Name);
                            // A copy already extracted by an earlier call on the same instance is
                            // reused rather than overwritten.
                            if (!File.Exists(decompressedFilePath))
                                entry.ExtractToFile(decompressedFilePath);
                            // The inner folder is named after the entry without its extension, so
                            // 'proc_main.gz' becomes 'proc_main'; FetchProcessorLogs later reads
                            // the section from this folder name.
                            string tempDirPath = Path.Combine(decompressedDirectory, file.Name.Remove(file.Name.Length - (file.Extension.Length)));
                            Directory.CreateDirectory(tempDirPath);
                            // The extracted .gz entry is opened here as a zip archive, and only
                            // the top-level files of the result are examined below.
                            ZipFile.ExtractToDirectory(decompressedFilePath, tempDirPath);
                            string[] directoryCollection = Directory.GetFiles(tempDirPath);
                            foreach (var filePath in directoryCollection)
                            {
                                FileInfo filestream = new(filePath);

                                if (filestream.Extension.Equals(".gz"))
                                {
                                    using var originalFileStream = filestream.OpenRead();
                                    // A nested .gz file is gunzipped next to itself under the same
                                    // name without the extension, and only the decompressed copy
                                    // is returned.
                                    string targetFilePath = Path.Combine(tempDirPath, filestream.Name.Remove(filestream.Name.Length - (filestream.Extension.Length)));
                                    using var decompressedFileStream = File.Create(targetFilePath);
                                    using var decompressionStream = new GZipStream(originalFileStream, CompressionMode.Decompress);
                                    decompressionStream.CopyTo(decompressedFileStream);
                                    zipResult.FilePaths.Add(targetFilePath);
                                }
                                else if (filestream.Name.Contains(ProcessorLogFileNames[2]))
                                {
                                    zipResult.FilePaths.Add(filestream.FullName);
                                }
                            }
                        }
                    }
                }
            }
            catch (FileNotFoundException ex)
            {
                zipResult.Success = false;
                // A missing file gets its own message and any other failure gets a general one;
                // both are read in the report culture and the exception is logged.
                zipResult.ErrorMessage = VisualIdManager.GetManager().GetString((I18NStringKey)7657, ReportUtilities.ReportCultureInfo);
                Log.LogError(ex);
            }
            catch (Exception ex)
            {
                zipResult.Success = false;
                zipResult.ErrorMessage = VisualIdManager.GetManager().GetString((I18NStringKey)35735, ReportUtilities.ReportCultureInfo);
                Log.LogError(ex);
            }
            finally
            {
                // On failure the partial extraction is deleted; on success the files stay so that
                // FetchProcessorLogs can read them.
                if (!zipResult.Success)
                {
                    CleanDecompressedFileDirectory();
                }
            }
            return zipResult;
        }

        public List<ProcessorLogBase> FetchProcessorLogs(List<string> filePaths, Dictionary<string, string> identifierToEventMapping)
        {
            List<ProcessorLogBase> logBase = [];
            foreach (var filePath in filePaths)
            {
                Log.LogInformation("[AthenaLogParsing] Reading file: {FilePath}", filePath);
                string[] lines = File.ReadAllLines(filePath);

                DirectoryInfo? directoryInfo = Directory.GetParent(filePath);
                if (directoryInfo == null)
                {
                    Log.LogInformation("[AthenaLogParsing] Skipping file due to missing parent directory: {FilePath}", filePath);
                    continue;
                }

                var file2 = new FileInfo(directoryInfo.FullName);
                // The section comes from the folder that holds the file: any extension is stripped
                // and the text after the first underscore is used, so 'proc_main' gives 'main',
                // and a folder with no underscore is skipped.
                string fileNameWithoutExtension = file2.Name.Remove(file2.Name.Length - (file2.Extension.Length));
                string[] parts = fileNameWithoutExtension.Split('_');
                if (parts.Length < 2)
                {
                    Log.LogInformation("[AthenaLogParsing] Skipping file due to invalid folder name: {FolderName}", fileNameWithoutExtension);
                    continue;
                }

                var section = parts[1];

                foreach (var line in lines)
                {
                    // A usable line has exactly two '|' characters, which separate level, type and
                    // message; any other line is skipped without logging.
                    if (line.Count(f => f == '|') != 2)
                    {
                        continue;
                    }
                    var sanitized = line.Replace("\0", string.Empty);
                    var tokens = sanitized.Split(' ');

                    if (tokens.Length < 2)
                    {
                        continue;
                    }

                    // Getting Timestamp from token 0 below
                    var dateTimeToken = tokens[0].Split('T');

                    if (dateTimeToken.Length != 2)
                    {
                        continue;
                    }

                    // Removing the timestamp first keeps the colons of its time out of the ':'
                    // split, so level and type land in the third piece; ' host proc: app:
                    // 0|ValidDeviceCount|valid: 6,29,77' splits into ' host proc', ' app', '
                    // 0|ValidDeviceCount|valid' and ' 6,29,77'.
                    var restOfString = line.Replace(tokens[0], "");
                    var restOfStringTokens = restOfString.Split(':');
                    if (restOfStringTokens.Length < 3)
                    {
                        continue;
                    }

                    // Getting Level, Type and Message from third token
                    var thirdPart = restOfStringTokens[2];
                    // Third token is '0|ValidDeviceCount|Processor has valid device in pipe call: 6,29,77', splitting it by '|' token
                    var thirdPartTokens = thirdPart.Split('|');
                    // Level, Type and Message
                    if (thirdPartTokens.Length < 3 || string.IsNullOrWhiteSpace(thirdPartTokens[0])) //Skipping for blank level token
                    {
                        continue;
                    }

                    var level = thirdPartTokens[0].Trim();
                    var type = thirdPartTokens[1].Trim();
                    // The message is the text after the second '|' up to the next colon, then a
                    // colon, then the remaining pieces joined with ':'; the example above gives
                    // 'valid: 6,29,77', and a line with nothing after that colon ends with a
                    // trailing ':'.
                    var remainingMsgOfFourthToken = thirdPartTokens[2] + ":";
                    var message = string.Concat(remainingMsgOfFourthToken, string.Join(":", restOfStringTokens.Skip(3)));
                    // Types missing from identifierToEventMapping are logged and dropped, so the
                    // mapping decides which lines become entries.
                    if (!identifierToEventMapping.ContainsKey(type))
                    {
                        Log.LogInformation("[AthenaLogParsing] Unknown type '{Type}' in line: {Line}", type, line);
                        continue;
                    }

                    // Parse timestamp from token 0
                    var datePart = dateTimeToken[0];
                    // Everything from the first '-' onward is cut from the time part, so
                    // '10:15:00-05:00' gives '10:15:00'.
                    var timePart = dateTimeToken[1].Split('-')[0];
                    AthenaProcessorLog athenaProcessorLog = new(datePart, timePart, level, type, identifierToEventMapping[type], message, section);
                    logBase.Add(athenaProcessorLog);
                }
                // The logged count is the running total over all files read so far, not the number
                // of entries from this file alone.
                Log.LogInformation("[AthenaLogParsing] File: {FilePath} - Parsed logs: {Count}", filePath, logBase.Count);
            }
            return logBase;
        }

        public void CleanDecompressedFileDirectory()
        {
            if (!Directory.Exists(decompressedDirectory))
            {
                return;
            }
            // Deletes the folder together with everything extracted into it; when the folder is
            // absent the method does nothing.
            Directory.Delete(decompressedDirectory, recursive: true);
        }

        public ProcessorLogType GetLogType()
        {
            return ProcessorLogType.Athena;
        }
    }
}
