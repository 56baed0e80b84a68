/*
 * Works out which database version and application (GUI) version a project database was made with,
 * plus the version recorded by its earliest conversion. GetApplicationVersion runs the caller's
 * provider and reads only the first row, accepting DB-prefixed or unprefixed version columns. When
 * explicit GUI columns are unusable, it asks DBVersionToGUIVersionWrapper to map the database
 * version. GetOriginaApplicationlVersion opens its own provider on sel_allVersionHistory and keeps
 * the earliest conversion row. Both fall back to ApplicationVersion.InvalidApplicationVersion, and
 * both take the product type from the row when that column exists, else from
 * GulliverConfiguration.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Data.SqlClient;
using System;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer
{
    public class SQLServerProjectDBVersionProvider : ProjectDatabaseVersionProviderBase
    {
        #region Protected members

        /// <summary>
        /// get the project db version
        /// </summary>
        /// <returns>ApplicationVersion with version details</returns>
        protected override ApplicationVersion GetApplicationVersion(IDBProvider provider)
        {
            // Default result, returned when the first row lacks usable version values or a
            // tolerated error occurs.
            ApplicationVersion projectVersion = ApplicationVersion.InvalidApplicationVersion;

            try
            {
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    // If DBMajorVersion exists, every version column is read with the prefix
                    // (DBMajorVersion, DBMinorVersion, DBReleaseVersion) and GUI columns are
                    // consulted later. Otherwise the unprefixed names are used, and only
                    // MajorVersion and MinorVersion are checked for existence.
                    string prefix = reader.ColumnExists("DBMajorVersion") ? "DB" : "";

                    if (string.IsNullOrEmpty(prefix))
                    {
                        if (!reader.ColumnExists("MajorVersion")
                          || !reader.ColumnExists("MinorVersion")
                           )
                        {
                            return projectVersion;
                        }
                    }

                    // A NULL major or minor value means there is no usable version.
                    if (!reader.GetUInt16(prefix + "MajorVersion").HasValue
                        || !reader.GetUInt16(prefix + "MinorVersion").HasValue)
                    {
                        return projectVersion;
                    }

                    string databaseMajorVersion = reader.GetUInt16(prefix + "MajorVersion").ToString();
                    string dataBaseMinorVersion = reader.GetUInt16(prefix + "MinorVersion").ToString();
                    string databaseReleaseVersion = reader.GetUInt16(prefix + "ReleaseVersion").ToString();

                    // ToString on a nullable with no value gives an empty string, so a NULL
                    // release value ends here with the invalid default.
                    if (string.IsNullOrEmpty(databaseReleaseVersion))
                    {
                        return projectVersion;
                    }
                    // The strings come from UInt16 values, so a stored major or minor above 255
                    // makes byte.Parse throw OverflowException. That exception is not a
                    // BelridorException and so passes the catch below.
                    byte? dbMajorVersion = byte.Parse(databaseMajorVersion);
                    byte? dbMinorVersion = byte.Parse(dataBaseMinorVersion);
                    ushort? dbReleaseVersion = ushort.Parse(databaseReleaseVersion);
                    DatabaseVersion guiVersion = DatabaseVersion.InvalidDatabaseVersion;
                    DatabaseVersion dbVersion = new DatabaseVersion((byte)dbMajorVersion, (byte)dbMinorVersion, (ushort)dbReleaseVersion);

                    // The product type is used both for the GUI mapping lookup and in the result.
                    ProductType productType = reader.ColumnExists("ProductType") ? (ProductType)reader.GetUInt16("ProductType").Value : GulliverConfiguration.Instance.ProductType;

                    if (dbMajorVersion.HasValue && dbMinorVersion.HasValue && dbReleaseVersion.HasValue)
                    {
                        // Explicit GUI columns are used only in the DB-prefixed layout and only
                        // when all three are non-NULL. In that case they are returned without the
                        // mapping lookup.
                        if (!prefix.Equals(""))
                        {
                            if (reader.GetUInt16("GUIMajorVersion").HasValue)
                            {
                                if (reader.GetUInt16("GUIMinorVersion").HasValue)
                                {
                                    if (reader.GetUInt16("GUIReleaseVersion").HasValue)
                                    {
                                        string guiMajorVersion = reader.GetUInt16("GUIMajorVersion").ToString();
                                        string guiMinorVersion = reader.GetUInt16("GUIMinorVersion").ToString();
                                        string guiReleaseVersion = reader.GetUInt16("GUIReleaseVersion").ToString();
                                        byte? gMajorVersion = byte.Parse(guiMajorVersion);
                                        byte? gMinorVersion = byte.Parse(guiMinorVersion);
                                        ushort? gRelVersion = ushort.Parse(guiReleaseVersion);
                                        guiVersion = new DatabaseVersion((byte)gMajorVersion, (byte)gMinorVersion, (ushort)gRelVersion);
                                        projectVersion = new ApplicationVersion(dbVersion, guiVersion, productType);
                                        return projectVersion;
                                    }
                                }
                            }
                        }
                        // Fallback when GUI values are absent or NULL: map the database version to
                        // a GUI version for this product type.
                        guiVersion = DBVersionToGUIVersionWrapper.Instance.GetGUIVersionForDBVersion(productType, dbVersion);
                        if (guiVersion == DatabaseVersion.InvalidDatabaseVersion)
                        {
                            // With no known mapping, the result carries only the database version.
                            projectVersion = new ApplicationVersion(dbVersion);
                        }
                        else
                        {
                            projectVersion = new ApplicationVersion(dbVersion, guiVersion, productType);
                        }
                    }
                    return projectVersion;
                }

            }
            catch (BelridorException exception)
            {
                // A wrapped IndexOutOfRangeException is treated as no usable version rather than
                // an error.
                if (exception.InnerException is System.IndexOutOfRangeException)
                {
                    return ApplicationVersion.InvalidApplicationVersion;
                }

                SqlException sqlException = exception.InnerException as SqlException;
                // A wrapped SQL Server error number 2812 is treated the same way. Any other
                // BelridorException is rethrown by the bare throw, which keeps its stack trace.
                if (sqlException != null && (sqlException.Number == 2812))
                {
                    return ApplicationVersion.InvalidApplicationVersion;
                }
                throw;
            }
            // Reached only when the reader returns no row.
            return ApplicationVersion.InvalidApplicationVersion;
        }

        /// <summary>
        /// Method to Fetch the  Original DB Version at GExStart
        /// </summary>
        /// <returns>ApplicationVersion</returns>
        protected override ApplicationVersion GetOriginaApplicationlVersion()
        {
            // Stays invalid when the history returns no rows.
            ApplicationVersion projectVersion = ApplicationVersion.InvalidApplicationVersion;
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_allVersionHistory"))
            {
                // Starting at DateTime.MaxValue lets the first row win. The strict less-than keeps
                // the earlier-read row when timestamps tie. For rows read with timestamps t2 then
                // t1, where t1 is earlier, the t1 row replaces the t2 row.
                DateTime oldestDate = DateTime.MaxValue;
                IBelridorDataReader reader = provider.ExecuteReader();
                while (reader.Read())
                {
                    // The .Value on a NULL timestamp throws InvalidOperationException out of this
                    // method.
                    DateTime currentTimeStamp = reader.GetDateTime("CONVERSIONTIMESTAMP").Value;
                    if (currentTimeStamp < oldestDate)
                    {
                        oldestDate = currentTimeStamp;
                        byte dbMajorVersion = reader.GetByte("TODBMAJORVERSION");
                        byte dbMinorVersion = reader.GetByte("TODBMINORVERSION");
                        ushort dbRelVersion = reader.GetUInt16("TODBRELEASEVERSION").Value;
                        DatabaseVersion dbVersion = new DatabaseVersion(dbMajorVersion, dbMinorVersion, dbRelVersion);
                        byte? guiMajorVersion = reader.GetByte("TOGUIMAJORVERSION");
                        // dbMinorVersion and dbRelVersion are reused for the GUI values. dbVersion
                        // was already built from copies of the earlier values, so it is
                        // unaffected.
                        dbMinorVersion = reader.GetByte("TOGUIMINORVERSION");
                        dbRelVersion = reader.GetUInt16("TOGUIRELEASEVERSION").Value;
                        DatabaseVersion guiVersion = new DatabaseVersion((byte)guiMajorVersion, dbMinorVersion, dbRelVersion);
                        ProductType productType = reader.ColumnExists("ProductType") ? (ProductType)reader.GetUInt16("ProductType").Value : GulliverConfiguration.Instance.ProductType;
                        projectVersion = new ApplicationVersion(dbVersion, guiVersion, productType);
                    }
                }
            }

            // The row that last won the timestamp comparison decides the result. The using block
            // has already disposed the provider.
            return projectVersion;
        }



        #endregion
    }
}
