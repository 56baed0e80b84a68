/*
 * Written here (not in the first commit): how one kind of processor log file package is read, written
 * from its two implementations (GulliverLogStrategy, AthenaLogStrategy), LogStrategyFactory that picks
 * one and ActivityReportContentViewModel that uses it.
 */
using System.Collections.Generic;
using Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport.Logs;

namespace Belridor.Gulliver.QuantumResi.Diagnostics.DiagnosticsActivityReport.Utils
{
    public interface ILogStrategy
    {
        List<string> GetProcessorLogFilePaths(List<string> filePaths);

        ZipResult ParseFiles(string fileName);

        List<ProcessorLogBase> FetchProcessorLogs(List<string> filePaths, Dictionary<string, string> identifierToEventMapping);

        void CleanDecompressedFileDirectory();

        ProcessorLogType GetLogType();
    }
}
