/*
 * Writes venetian switch leg controller rows with the mapping inherited unchanged from the shade
 * switch leg controller writer, sending them to the VENETIAN_SWITCH_LEG_CONTROLLER table instead.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class VenetianSwitchLegControllerSQLiteDataWriter : ShadeSwitchLegControllerSQLiteDataWriter
    {
        /// <summary>
        /// These fields belong to this class alone, so the venetian writer is created and cached
        /// independently of the shade one.
        /// </summary>
        private static readonly object objectLock = new object();
        private static VenetianSwitchLegControllerSQLiteDataWriter instance;

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static new VenetianSwitchLegControllerSQLiteDataWriter Instance
        {
            get
            {
                // Because Instance is hidden with new and static lookup follows the written type,
                // this class's Instance yields this writer while the base type's Instance yields
                // its own. Double-checked locking makes the first creation happen once.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new VenetianSwitchLegControllerSQLiteDataWriter();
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
                return SQLiteDBInfo.SQLiteTables.VenetianSwitchLegController;
            }
        }
    }
}
