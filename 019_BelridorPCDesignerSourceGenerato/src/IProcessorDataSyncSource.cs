/*
 * Declares change sources tagged as processor or cloud; a processor source lists modifications
 * given a last-sync timestamp and opens a staged-object reader for a source name and object id,
 * both calls taking a diagnostic collector.
 */
using Belridor.PCDesigner.SystemSyncCommon;
using System.Collections.Generic;

namespace Belridor.PCDesigner.SourceGeneratorDataReader
{
    public enum DataSyncSourceType
    {
        Processor,
        Cloud
    }

    public interface IDataSyncSource
    {
        DataSyncSourceType SourceType { get; }
    }

    public interface IProcessorDataSyncSource : IDataSyncSource
    {
        List<ProcessorModification> GetProcessorModifications(IDiagnosticCollector diagnosticCollector, uint lastSyncTimestamp);

        IStagedObjectDataReader GetStagedObjectDataReaderFor(string objectSourceName, uint objectId, IDiagnosticCollector diagnosticCollector);
    }
}
