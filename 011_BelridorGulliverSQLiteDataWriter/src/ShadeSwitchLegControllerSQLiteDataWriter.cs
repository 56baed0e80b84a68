/*
 * Supplies a single shared writer that keeps its parent's switch-leg-controller column mapping
 * unchanged and only retargets it to the ShadeSwitchLegController table. With no GetDataDictionary
 * override, the parent's dictionary is exactly what this writer produces.
 */
using InfoObjects = Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class ShadeSwitchLegControllerSQLiteDataWriter : SwitchLegControllerSQLiteDataWriter
    {
        #region Properties

        private static readonly object objectLock = new object();

        private static ShadeSwitchLegControllerSQLiteDataWriter instance;

        public static ShadeSwitchLegControllerSQLiteDataWriter Instance
        {
            get
            {
                // Same double-checked creation as the other writers, using this class's own lock
                // and instance field.
                if (instance == null)
                {
                    // Ensure thread safety
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new ShadeSwitchLegControllerSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override InfoObjects.SQLiteDBInfo.SQLiteTables SQLiteTable
        { get { return InfoObjects.SQLiteDBInfo.SQLiteTables.ShadeSwitchLegController; } }

        #endregion

    }
}
