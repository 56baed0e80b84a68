/*
 * Pairs a GUI version with a database version for a device as a serializable value whose fields
 * are never changed after they are set.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    [Serializable]
    public class DeviceDatabaseInfo
    {
        #region Data Members

        /// <summary>
        /// GUI Version corresponding to the device
        /// </summary>
        private System.Version guiVersion;

        /// <summary>
        /// DB Version corresponding to the device
        /// </summary>
        private DatabaseVersion dbVersion;
        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// Added as per XSDB-37554 issue to fix the deserialization exception.
        /// User defined constructor is required for deserialization purpose.
        /// </summary>
        public DeviceDatabaseInfo()
        {
        }

        /// <summary>
        /// Constructor Initialising GUI and DB Version
        /// </summary>
        /// <param name="guiVersion">Gui Version</param>
        /// <param name="dbVersion">Db Version</param>
        public DeviceDatabaseInfo(System.Version guiVersion, DatabaseVersion dbVersion)
        {
            // Stored as passed, with no null check. There are no setters, so after construction
            // these fields change only through deserialization; the parameterless constructor
            // leaves both null.
            this.guiVersion = guiVersion;
            this.dbVersion = dbVersion;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the GUI Version
        /// </summary>
        public System.Version GUIVersion
        {
            // Returns null for an instance built with the parameterless constructor and not filled
            // by deserialization.
            get { return this.guiVersion; }
        }

        /// <summary>
        /// Returns the DB Version
        /// </summary>
        public DatabaseVersion DBVersion
        {
            get { return this.dbVersion; }
        }
        #endregion
    }
}
