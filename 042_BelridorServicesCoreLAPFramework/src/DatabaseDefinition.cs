/*
 * A project database on the processor and its status.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class DatabaseDefinition
    {
        public DatabaseDefinition()
        {
        }

        // named by 033 (DatabaseDefinitionManager caches a definition made from the href alone until it is read)
        public DatabaseDefinition(string href)
        {
            this.href = href;
        }

        public string href { get; set; }
        public string Name { get; set; }

        // named by 033: the transfer the database came from, its schema version and its changes not yet synchronized
        public string TransferGuid { get; set; }
        public DatabaseVersion Version { get; set; }
        public UnsynchronizedChanges UnsynchronizedChanges { get; set; }
    }

    // named by 033 (ProcessorVersionValidator): the version of the database on the processor
    public class DatabaseVersion
    {
        public uint? Schema { get; set; }
    }

    // named by 033 (SyncDatabaseDownloaderBase): how many objects were changed on the processor since the last sync
    public class UnsynchronizedChanges
    {
        public ChangeCount WithSourceOfTruth { get; set; }
    }

    public class ChangeCount
    {
        public uint Count { get; set; }
    }

    public class DatabaseStatus
    {
        public string href { get; set; }
        public string DataIntegrity { get; set; }
    }
}
