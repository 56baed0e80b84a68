/*
 * Reports the version of the global reference database together with the version this code
 * expects, 2.0.4. GetVersion first queries sysobjects for a stored procedure named
 * sel_DatabaseVersion. A database without that procedure is treated as version 1.1.0. Otherwise
 * the procedure is run, and its MajorVersion, MinorVersion and ReleaseVersion columns form the
 * database version. Both paths pair that database version with GUIVersion and the configured
 * product type.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer;
using System.Data;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.Common.BaseClasses
{
    /// <summary>
    /// Version Provider class for getting the version info of Global Reference Database
    /// </summary>
    public class GlobalDatabaseVersionProvider : VersionProviderBase
    {
        #region Protected Properties

        /// <summary>
        /// MajorVersion property of Global Reference DB
        /// </summary>
        protected sealed override byte MajorVersion
        {
            // The expected version numbers 2, 0 and 4 match GUIVersion, so a change here needs the
            // same change there.
            get { return 2; }
        }

        /// <summary>
        /// MinorVersion property of Global Reference DB
        /// </summary>
        protected sealed override byte MinorVersion
        {
            get { return 0; }
        }

        /// <summary>
        /// ReleaseVersion property of GLobal Reference DB
        /// </summary>
        protected sealed override ushort ReleaseVersion
        {
            get { return 4; }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Gets the version info of gloabl database
        /// </summary>
        protected override ApplicationVersion GetVersion()
        {
            return GetApplicationVersion();
        }

        #endregion //Overirdes

        #region Private Methods

        /// <summary>
        /// Returns ApplicationVersion for Global Database
        /// </summary>
        private ApplicationVersion GetApplicationVersion()
        {
            ApplicationVersion currentDBVersion = null;

            // check presence of sel_DatabaseVersion procedure in global reference database
            using (var dbProvider = SQLServerDBProvider.NewGlobalReferenceDataProvider(selectVersionQuery, CommandType.Text))
            {
                // Any row means the procedure exists; no row leads to the 1.1.0 fallback.
                var dataReader = dbProvider.ExecuteReader();
                // no sel_DatabaseVersion procedure is found
                if (!dataReader.Read())
                {
                    // A database without sel_DatabaseVersion is assumed to be 1.1.0. The second
                    // query is then skipped because currentDBVersion is no longer null.
                    currentDBVersion = new ApplicationVersion(new DatabaseVersion(1, 1, 0), GUIVersion, GulliverConfiguration.Instance.ProductType);
                }
            }

            // currentDBVersion is still null here only when the existence check found a row.
            if (currentDBVersion == null)
            {
                // sel_DatabaseVersion procedure is present so execute it and get the values
                using (var dbProvider = SQLServerDBProvider.NewGlobalReferenceDataProvider("sel_DatabaseVersion"))
                {
                    var dataReader = dbProvider.ExecuteReader();
                    // If the procedure returns no rows, currentDBVersion stays null and null is
                    // returned.
                    if (dataReader.Read())
                    {
                        // Only the first row is read. The .Value calls below throw
                        // InvalidOperationException if a column yields null.
                        byte? majorVersion = dataReader.GetByte("MajorVersion");
                        byte? minorVersion = dataReader.GetByte("MinorVersion");
                        var releaseVersion = dataReader.GetUInt16("ReleaseVersion");
                        currentDBVersion = new ApplicationVersion(new DatabaseVersion(majorVersion.Value, minorVersion.Value, releaseVersion.Value), GUIVersion, GulliverConfiguration.Instance.ProductType);
                    }
                }
            }
            return currentDBVersion;
        }
        #endregion //Private Methods

        #region Private data members

        /// <summary>
        /// This version is paired with every database version that GetApplicationVersion returns.
        /// </summary>
        private readonly DatabaseVersion GUIVersion = new DatabaseVersion(2, 0, 4);

        private const byte majorVersion = 2;

        private const byte minorVersion = 0;

        private const ushort releaseVersion = 4;

        /// <summary>
        /// Existence check for the procedure; type 'P' limits the sysobjects rows to stored
        /// procedures.
        /// </summary>
        private const string selectVersionQuery = "select * from sysobjects where type = 'P' and name = 'sel_DatabaseVersion'";

        #endregion 
    }
}
