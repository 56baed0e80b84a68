/*
 * Chooses how an archive's logs are read by scanning its entries in stored order and returning at
 * the first decisive one. A version-code entry whose value is 0 selects the Athena strategy, and a
 * text entry whose name looks like a processor log selects the Gulliver strategy. Null means
 * neither was found.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport.Utils
{
    class LogStrategyFactory
    {
        public LogStrategyFactory()
        {

        }

        public static readonly IList<string> ProcessorLogFileNames = new ReadOnlyCollection<string>(
            new List<string>
            {
                "processor_",
                "proc_log",
                "customer"
            });
        /// <summary>
        /// Order matters: if a processor log text entry comes before the version-code entry,
        /// Gulliver is returned without the version being read. A version-code first line without a
        /// ':' or with a non-numeric value throws, and the exception is not caught here.
        /// </summary>
        public ILogStrategy GetLogStrategy(string fileName)
        {
            using (ZipArchive archive = ZipFile.OpenRead(fileName))
            {
                foreach (ZipArchiveEntry entry in archive.Entries.Where(entry => entry.Name != String.Empty))
                {
                    if (entry.Name.Contains("AthenaVersionCode"))
                    {
                        using (StreamReader reader = new StreamReader(entry.Open()))
                        {
                            string content = reader.ReadLine();
                            string[] splitContent = content.Split(':');
                            // The value after the first ':' is parsed. Any nonzero value falls
                            // through to test this same entry's name for a text log and then moves
                            // on.
                            if (int.Parse(splitContent[1].Trim()) == 0)
                                return new AthenaLogStrategy();
                        }
                    }

                    if (entry.Name.Contains(".txt"))
                    {
                        if (entry.Name.ToLower().Contains(ProcessorLogFileNames[0]) || entry.Name.ToLower().Contains(ProcessorLogFileNames[1]))
                            return new GulliverLogStrategy();
                    }
                }
            }

            return null;
        }
    }
}
