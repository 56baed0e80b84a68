/*
 * Runs the SQL Server side of project database conversion: reading the stored version, stepping a
 * database through registered conversions and wrapping failures in Belridor exceptions.
 * ConvertDatabase totals the expected steps for progress reporting, opens a connection with an
 * optional transaction, then applies each conversion keyed by its from-version until the target is
 * reached, committing on success or rolling back after SQL and connection failures.
 * GetApplicationVersion decodes the version row into an ApplicationVersion, and Convert runs a
 * converter between two application versions and writes the new version only if the conversion
 * succeeds.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer
{
    [BelridorLogging]
    internal class SQLDatabaseConverterCommonAlgo : IDatabaseConverterCommonAlgo
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        public void ConvertDatabase(DatabaseVersion fromVersion, DatabaseVersion toVersion, Dictionary<DatabaseVersion, DatabaseConversionInformation> conversionData, IDBConversionInformation dbConversionInformation, CancellationToken convertToken)
        {
            // Downgrades are refused; equal versions pass, run no conversion step, and still reach
            // the commit below.
            if (fromVersion > toVersion)
            {
                throw new BelridorException((I18NStringKey)9997, ExceptionSeverity.ConstraintViolation, fromVersion, toVersion);
            }

            // Make sure our counters are set to zero
            DatabaseVersionManager.ResetConversionStepCounters();

            // For each of the conversions, tell the database version manager how many steps it will have.
            // If the conversion has a GetStepCountMethod, use that to get the number of steps, we need do 
            // this because some conversions take information from the DB to determine how many steps they need        
            foreach (var conversionInfoPair in conversionData.Values)
            {
                // Ensure that we only count the conversions that we'll actually be doing
                if (toVersion >= conversionInfoPair.ToVersion && conversionInfoPair.FromVersion >= fromVersion)
                {
                    // Does this conversion have a method to get the number of steps? If so, we need to call it now that we know the version we're
                    // converting from
                    if (conversionInfoPair.GetStepCountMethod != null)
                    {
                        // Example of the filter above: converting 1.0.0 to 1.2.0 with entries
                        // 1.0.0→1.1.0, 1.1.0→1.2.0 and 1.2.0→1.3.0 counts the first two and skips
                        // the third, because its ToVersion 1.3.0 exceeds the target. The
                        // step-count method is looked up in conversionData by this entry's
                        // FromVersion.
                        DatabaseVersionManager.AddToConversionStepTotal(conversionData[conversionInfoPair.FromVersion].GetStepCountMethod(dbConversionInformation));
                    }
                    else
                    {
                        DatabaseVersionManager.AddToConversionStepTotal(conversionInfoPair.NumberOfSteps);
                    }
                }
            }

            // The connection is disposed at the end of this block, after commit or rollback, and
            // also when an exception escapes.
            using (System.Data.IDbConnection connection = dbConversionInformation.CreateNewOpenConnectionWithOptionalTransaction())
            {
                // These two locals carry a caught failure out of the catch blocks, so rollback and
                // the wrapped exception are handled in one place below.
                bool needToRollbackTransaction = false;
                Exception sqlEx = null;

                try
                {
                    // Each conversion is looked up by the current version and then moves it to
                    // that entry's ToVersion, so the entries must form an unbroken chain. A
                    // missing key throws KeyNotFoundException, which reaches the general catch and
                    // is logged and rethrown unless the checker classes it as a connection
                    // failure. Cancellation is checked only between steps, and its
                    // OperationCanceledException takes the same general path.
                    while (fromVersion < toVersion)
                    {
                        convertToken.ThrowIfCancellationRequested();
                        conversionData[fromVersion].ConversionMethod(dbConversionInformation);
                        fromVersion = conversionData[fromVersion].ToVersion;
                    }
                }
                catch (Microsoft.Data.SqlClient.SqlException ex)
                {
                    // SQL errors, transport errors and DatabaseConversion1_12_10Exception are
                    // handled alike: with a transaction they are deferred for rollback, and
                    // without one the original exception is rethrown unchanged.
                    sqlEx = ex;

                    // If we optionally wrap the conversion in a transaction, we want to do that.  Turns out, it's the callers
                    // job to roll back the transaction if the conversion fails.  We need to throw either way so the
                    // caller knows the conversion failed.
                    if (dbConversionInformation.UseTransaction)
                    {
                        needToRollbackTransaction = true;
                    }
                    else
                    {
                        throw;
                    }
                }
                catch (SQLTransportErrorException ex)
                {
                    sqlEx = ex;

                    // If we optionally wrap the conversion in a transaction, we want to do that.  Turns out, it's the callers
                    // job to roll back the transaction if the conversion fails.  We need to throw either way so the
                    // caller knows the conversion failed.
                    if (dbConversionInformation.UseTransaction)
                    {
                        needToRollbackTransaction = true;
                    }
                    else
                    {
                        throw;
                    }
                }
                catch (DatabaseConversion1_12_10Exception ex)
                {
                    sqlEx = ex;

                    // If we optionally wrap the conversion in a transaction, we want to do that.
                    // It's the callers job to roll back the transaction if the conversion fails.  
                    // We need to throw either way so the caller knows the conversion failed.

                    if (dbConversionInformation.UseTransaction)
                    {
                        needToRollbackTransaction = true;
                    }
                    else
                    {
                        throw;
                    }
                }
                catch (Exception ex)
                {
                    // Other exceptions join that path only when the checker reports a connection
                    // failure; anything else is logged and rethrown here, skipping both the
                    // rollback and the commit below.
                    if (DBExceptionChecker.IsConnectionFailureException(ex))
                    {
                        sqlEx = ex;

                        // If we optionally wrap the conversion in a transaction, we want to do that.
                        // It's the callers job to roll back the transaction if the conversion fails.  
                        // We need to throw either way so the caller knows the conversion failed.
                        if (dbConversionInformation.UseTransaction)
                        {
                            needToRollbackTransaction = true;
                        }
                        else
                        {
                            throw;
                        }
                    }
                    else
                    {
                        Log.LogError(ex);
                        throw;
                    }
                }

                // Reached as true only when a transaction is in use, since every failure without
                // one was already rethrown.
                if (needToRollbackTransaction == true)
                {
                    // Roll back the transaction (if we are using them) and throw a belridor exception so the UI knows
                    // something terrible happened
                    try
                    {
                        // If the rollback call throws InvalidOperationException, the handler below
                        // reports the same failure with TransactionState.RollbackFailed, so
                        // callers can tell the rollback did not happen.
                        dbConversionInformation.RollbackTransactionIfExists();
                        // Thrown after a successful rollback so callers still learn that the
                        // conversion failed; the original exception is kept as the inner
                        // exception.
                        throw new BelridorDatabaseException(sqlEx.Message, sqlEx, ExceptionSeverity.ConstraintViolation);
                    }
                    catch (InvalidOperationException)
                    {
                        // connection is broken.
                        throw new BelridorDatabaseException(sqlEx.Message, sqlEx, ExceptionSeverity.ConstraintViolation, TransactionState.RollbackFailed);
                    }
                }
                else
                {
                    // Commit runs only after every step has succeeded.
                    dbConversionInformation.CommitTransactionIfExists();
                }
            }
        }

        public ApplicationVersion GetApplicationVersion(IDBProvider provider)
        {
            // Stays InvalidApplicationVersion when no row is read or any check below rejects the
            // data; only the first row is used.
            ApplicationVersion retVal = ApplicationVersion.InvalidApplicationVersion;

            try
            {
                var reader = provider.ExecuteReader();

                if (reader.Read())
                {
                    // We may read a 0.9.0 app, which has Major and Minor Columns but no ReleaseVersion and no "DB" prefix
                    // Check for this case and then handle it
                    string dbVersionPrefix = reader.ColumnExists("DBMajorVersion") ? "DB" : "";
                    // A row with DBMajorVersion reads DBMajorVersion, DBMinorVersion and
                    // DBReleaseVersion; without it, MajorVersion and MinorVersion must both exist
                    // or the method returns the invalid version.
                    if (string.IsNullOrEmpty(dbVersionPrefix))
                    {
                        if (false == (reader.ColumnExists("MajorVersion") && reader.ColumnExists("MinorVersion")))
                        {
                            return retVal;
                        }
                    }

                    // If either component of the database version is null, we can assume that the database is corrupt and return 
                    // an invalid application version
                    if (reader.GetUInt16(dbVersionPrefix + "MajorVersion") is null || reader.GetUInt16(dbVersionPrefix + "MinorVersion") is null)
                    {
                        return retVal;
                    }

                    // We store the version number in the db as a string without a decimal.  Version 1.39.19 is stored as MajorVersion: 1, 
                    // MinorVersion: 3919, ReleaseVersion: 0.  While in all shipping version we know that the first two numbers of the minor
                    // version number will be the minor version number and the second two should be the release version number, 
                    // we do not know that will always be true in the future.  For safety, we are also including a check in this conversion
                    // function that allows us to safely find the release version for a version of the database that possibly used to increment
                    // the minor version number
                    var dotNotationMajorVersion = reader.GetUInt16(dbVersionPrefix + "MajorVersion").ToString();
                    // A stored minor of 512 splits into minor 5 and release 12. A minor of 42
                    // stays whole and takes its release from the ReleaseVersion column, so that
                    // column is ignored whenever the minor has three or more digits.
                    var dotNotationMinorVersion = reader.GetUInt16(dbVersionPrefix + "MinorVersion").ToString();
                    string dotNotationReleaseVersion = null;

                    if (dotNotationMinorVersion.Length > 2)
                    {
                        dotNotationReleaseVersion = dotNotationMinorVersion.Substring(dotNotationMinorVersion.Length - 2, 2);
                        dotNotationMinorVersion = dotNotationMinorVersion.Substring(0, dotNotationMinorVersion.Length - 2);
                    }
                    else
                    {
                        dotNotationReleaseVersion = reader.GetUInt16(dbVersionPrefix + "ReleaseVersion")?.ToString();
                    }

                    if (dotNotationReleaseVersion is null)
                    {
                        return retVal;
                    }

                    // Here, we expect that the dot notation database version has already had 0 removed so 1.5.4 == 1.5.4.  However, we should 
                    // fail gracefully if we encounter a bad case where the database was converted to a major version 0
                    Byte? major = System.Convert.ToByte(dotNotationMajorVersion);
                    // Convert.ToByte throws OverflowException above 255, for example when a minor
                    // of 25600 splits into minor 256; only BelridorException is caught below, so
                    // that exception reaches the caller.
                    Byte? minor = System.Convert.ToByte(dotNotationMinorVersion);
                    UInt16? release = System.Convert.ToUInt16(dotNotationReleaseVersion);
                    DatabaseVersion guiVersion = DatabaseVersion.InvalidDatabaseVersion;
                    // Database schema version built from the split values, kept separate from the
                    // GUI version resolved below.
                    DatabaseVersion dbMigratedVersion = new DatabaseVersion((byte)major, (byte)minor, (ushort)release);

                    // For LEAP, representation of DB version to GUI version mapping is a mess.
                    // GUI version hotfix releases record its own GUI.Version but falls back to DB version if unknown.
                    // Thus, DBVersion must belong to one and only one GUI version with or without the GUI.Version recorded.
                    // We can enforce the GUI.Version to be mandatory in the future and no fall back required.

                    ProductType productType = reader.ColumnExists("ProductType") ? (ProductType)reader.GetUInt16("ProductType") : GulliverConfiguration.Instance.ProductType;

                    if (major.HasValue && minor.HasValue && release.HasValue)
                    {
                        // We retrieve the GUI version from the database if it exists
                        if (dbVersionPrefix != "" && reader.GetUInt16("GUIMajorVersion").HasValue && reader.GetUInt16("GUIMinorVersion").HasValue && reader.GetUInt16("GUIReleaseVersion").HasValue)
                        {
                            // The stored GUI version is used only for rows with the DB prefix and
                            // all three GUI columns non-null. ProductType, taken from the row or
                            // from configuration when that column is absent, goes with it into the
                            // ApplicationVersion.
                            var dbGUIMajorVersion = reader.GetUInt16("GUIMajorVersion").ToString();
                            var dbGUIMinorVersion = reader.GetUInt16("GUIMinorVersion").ToString();
                            var dbGUIReleaseVersion = reader.GetUInt16("GUIReleaseVersion").ToString();

                            var major1 = System.Convert.ToByte(dbGUIMajorVersion);
                            var minor1 = System.Convert.ToByte(dbGUIMinorVersion);
                            var release1 = System.Convert.ToUInt16(dbGUIReleaseVersion);
                            guiVersion = new DatabaseVersion((byte)major1, (byte)minor1, (ushort)release1);
                            retVal = new ApplicationVersion(dbMigratedVersion, guiVersion, productType);
                        }
                        else // we need to reverse lookup if the GUI version is not available in the database
                        {
                            // Fallback lookup from database version to GUI version for this
                            // product type; an unknown mapping yields a database-only
                            // ApplicationVersion without a product type.
                            guiVersion = DBVersionToGUIVersionWrapper.Instance.GetGUIVersionForDBVersion(productType, dbMigratedVersion);
                            if (guiVersion == DatabaseVersion.InvalidDatabaseVersion)
                            {
                                retVal = new ApplicationVersion(dbMigratedVersion); // make an Database application version
                            }
                            else
                            {
                                retVal = new ApplicationVersion(dbMigratedVersion, guiVersion, productType); // make an LEAP application version
                            }
                        }
                    }
                }
            }
            catch (BelridorException lex)
            {
                // An inner IndexOutOfRangeException, or an inner SqlException with number 2812,
                // gives the invalid version; every other BelridorException is rethrown.
                if (lex.InnerException is IndexOutOfRangeException)
                {
                    return ApplicationVersion.InvalidApplicationVersion;
                }
                else
                {
                    if (lex.InnerException is Microsoft.Data.SqlClient.SqlException sqlException && sqlException.Number == 2812)
                        return ApplicationVersion.InvalidApplicationVersion;//This error happens whenever sql is partially installed
                    else
                        throw;
                }
            }
            return retVal;
        }

        public void Convert(ApplicationVersion initialVersion, ApplicationVersion currentSoftwareVersion, DatabaseConverterBase databaseConverter)
        {
            if (initialVersion is null)
            {
                throw new BelridorException((I18NStringKey)3442);
            }

            // WriteVersion below is reached only if RunConversion returns normally, so a failed
            // conversion never writes the new version.
            try
            {
                // Convert the database to the current software version.
                databaseConverter.RunConversion(initialVersion.DBVersion, currentSoftwareVersion.DBVersion);
            }
            catch (KeyNotFoundException)
            {
                // Reported with the initial version as the message argument.
                throw new BelridorException((I18NStringKey)15493, ExceptionSeverity.ConstraintViolation, initialVersion);
            }
            catch (Microsoft.Data.SqlClient.SqlException ex)
            {
                // Every SqlException goes to ExceptionProcessor first and is then mapped in this
                // order: number -2 to the ProjectConversionCommandTimeout exception, corruption to
                // a corruption exception chosen by IsStaticDatabase, and anything else to a
                // generic one. Exceptions other than KeyNotFoundException and SqlException pass
                // through unchanged.
                ExceptionProcessor.ProcessException(ex, ExceptionSeverity.ConstraintViolation);
                
                if (ex.Number == -2)
                {
                    // throwing a user-friendly exception with suggestion
                    throw new BelridorException((I18NStringKey)20640, "ProjectConversionCommandTimeout");
                }

                if (SqlServerErrorHandler.IsCorrupted(ex))
                {
                    throw SqlServerErrorHandler.BuildCorruptionException(ex, databaseConverter.IsStaticDatabase);
                }

                throw new BelridorException((I18NStringKey)6917);
            }

            // The database is now upgraded.  We need to now stamp the new version into the database.
            databaseConverter.WriteVersion(currentSoftwareVersion);
        }
    }
}
