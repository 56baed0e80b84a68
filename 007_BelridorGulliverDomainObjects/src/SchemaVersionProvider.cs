/*
 * Singleton that caches the schema version the local SQLite database expects, loaded once on first
 * use, together with a map of the versions reported by each processor ID. A processor is valid
 * when its reported version is non-null and not below the expected version.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.SQLiteDataReaders;
using System.Collections.Concurrent;

namespace Belridor.Gulliver.DomainObjects
{
    public class SchemaVersionProvider : Singleton<SchemaVersionProvider>
    {
        private uint? schemaVersion;
        private readonly object lockObject = new object();
        private readonly ConcurrentDictionary<uint, uint?> processorSchemaVersionMap = new ConcurrentDictionary<uint, uint?>();        

        private SchemaVersionProvider()
        {
        }

        public uint SchemaVersion
        {
            get
            {
                if (!schemaVersion.HasValue)
                {
                    lock (lockObject)
                    {
                        // The second test under the lock stops two threads that both saw no value
                        // from each opening the SQLite reader.
                        if (!schemaVersion.HasValue)
                        {
                            using (var reader = new VersionInfoSQLiteDataReader())
                            {
                                schemaVersion = reader.LatestSchemaVersion;
                            }
                        }
                    }                    
                }
                // schemaVersion has been assigned to a non null value.
                return schemaVersion!.Value;
            }
        }

        public uint? GetProcessorSchemaVersion(uint procID)
        {
            _ = processorSchemaVersionMap.TryGetValue(procID, out uint? schemaVersion);
            return schemaVersion;
        }

        public void SetProcessorSchemaVersion(uint procID, uint? schemaVersion)
        {
            processorSchemaVersionMap[procID] = schemaVersion;
        }

        public bool IsSchemaVersionValid(uint procID)
        {
            var schemaVersion = GetProcessorSchemaVersion(procID);
            return IsSchemaVersionValidInternal(schemaVersion);
        }

        public uint? GetInvalidProcessorSchemaVersion()
        {
            // Returns the version of an arbitrary invalid entry, since ConcurrentDictionary order
            // is unspecified; a null result can mean either that no processor is invalid or that
            // an invalid one has a null version.
            var invalidPairKeyValue = processorSchemaVersionMap.FirstOrDefault(pr => !IsSchemaVersionValidInternal(pr.Value));
            return invalidPairKeyValue.Equals(default(KeyValuePair<uint, uint?>)) ? null : invalidPairKeyValue.Value;
        }

        protected override void OnCleanUp()
        {
            // Cleanup empties only the processor map; the cached expected version stays.
            processorSchemaVersionMap.Clear();
        }

        private bool IsSchemaVersionValidInternal(uint? procSchemaVersion)
        {
            // With a SchemaVersion of 12, a processor at 11 or null is invalid and one at 12 or 13
            // is valid.
            return procSchemaVersion != null && !(procSchemaVersion < SchemaVersion);
        }
    }
}
