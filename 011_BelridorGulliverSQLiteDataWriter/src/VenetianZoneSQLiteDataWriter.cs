/*
 * Writes venetian blind zone rows by reusing the shade zone mapping unchanged and sending it to
 * the VENETIAN_ZONE table instead.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class VenetianZoneSQLiteDataWriter : ShadeZoneSQLiteDataWriter
    {
        /// <summary>
        /// These are this class's own lock and instance fields, so this singleton is kept apart
        /// from whatever ShadeZoneSQLiteDataWriter.Instance returns.
        /// </summary>
        private static readonly object objectLock = new object();
        private static VenetianZoneSQLiteDataWriter instance;

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static new VenetianZoneSQLiteDataWriter Instance
        {
            get
            {
                // new hides the base Instance. Static members bind by the type written at the
                // call, so ShadeZoneSQLiteDataWriter.Instance still returns the shade writer while
                // this one returns the venetian writer.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new VenetianZoneSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Gets the SQLitetable.
        /// </summary>
        /// <value>
        /// The SQLitetable.
        /// </value>
        override public SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get
            {
                return SQLiteDBInfo.SQLiteTables.VenetianZone;
            }
        }
    }
}
