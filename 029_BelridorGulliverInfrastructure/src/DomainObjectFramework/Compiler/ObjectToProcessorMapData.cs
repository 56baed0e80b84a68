/*
 * Holds a list of rows that each carry a processor id and gives lookup by that id, much like a
 * dictionary. Nothing here stops two rows from sharing an id.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler
{
    [BelridorLogging]
    internal class ObjectToProcessorMapData
    {
        private List<ObjectToProcessorMapDataRow> objectToProcessorList;

        internal ObjectToProcessorMapData()
        {
            objectToProcessorList = new List<ObjectToProcessorMapDataRow>();
        }

        internal ObjectToProcessorMapDataRow this[uint processorId]
        {
            get
            {
                // First throws InvalidOperationException when no row has the id; when several rows
                // have it, the earliest added one is returned.
                return objectToProcessorList.First(objectToProcessormap => objectToProcessormap.ProcessorId == processorId);
            }
        }

        internal IEnumerable<ObjectToProcessorMapDataRow> Values
        {
            get
            {
                // This returns the live list itself, so later calls to Add or Remove change what
                // callers see.
                return objectToProcessorList;
            }
        }

        internal void Add(ObjectToProcessorMapDataRow dataRow)
        {
            objectToProcessorList.Add(dataRow);
        }

        internal void Remove(uint processorId)
        {
            // Every row with the id is removed, not just the first one.
            objectToProcessorList.RemoveAll(dataRow => dataRow.ProcessorId == processorId);
        }

        internal bool ContainsKey(uint processorId)
        {
            return objectToProcessorList.Any(dataRow => dataRow.ProcessorId == processorId);
        }
        private static ILogger<ObjectToProcessorMapData> Log { get => BelridorLogging<ObjectToProcessorMapData>.Log; }
    }
}
