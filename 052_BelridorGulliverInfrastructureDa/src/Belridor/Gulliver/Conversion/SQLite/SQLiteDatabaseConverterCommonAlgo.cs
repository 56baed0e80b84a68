/*
 * Carries a database from one schema version to another by chaining registered conversion steps,
 * each found by the version it starts from. It first totals the expected progress steps for the
 * entries inside the requested range. It then opens one connection with an optional transaction
 * and runs the steps in order until the target version is reached. A failure rolls back the
 * transaction when there is one and is rethrown as a database exception naming the transaction
 * state; otherwise it propagates unchanged. Convert runs the conversion and records the new
 * version only afterwards.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using System.Threading;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.Conversion.SQLite
{
    public class SQLiteDatabaseConverterCommonAlgo : IDatabaseConverterCommonAlgo
    {
        public void ConvertDatabase(DatabaseVersion fromVersion, DatabaseVersion toVersion,
            Dictionary<DatabaseVersion, DatabaseConversionInformation> conversionData, IDBConversionInformation dbConversionInformation,
            CancellationToken convertToken)
        {
            // Counters are reset first so that progress reported by each step's completion call is
            // measured against this run's total only.
            DatabaseVersionManager.ResetConversionStepCounters();
            DatabaseVersion currentVersion = fromVersion;
            foreach (DatabaseConversionInformation dbConversionInfo in conversionData.Values)
            {
                // An entry counts only when it lies wholly inside the range: from 2.0.4 to 2.0.8,
                // the four entries 2.0.4 to 2.0.5 through 2.0.7 to 2.0.8 count, each with a step
                // count of 1, for a total of 4.
                if (toVersion >= dbConversionInfo.ToVersion && dbConversionInfo.FromVersion >= fromVersion)
                {
                    if (dbConversionInfo.GetStepCountMethod != null)
                    {
                        DatabaseVersionManager.AddToConversionStepTotal(
                            conversionData[dbConversionInfo.FromVersion].GetStepCountMethod(dbConversionInformation));
                    }
                    else
                    {
                        DatabaseVersionManager.AddToConversionStepTotal(dbConversionInfo.NumberOfSteps);
                    }
                }
            }

            using (dbConversionInformation.CreateNewOpenConnectionWithOptionalTransaction())
            {
                bool needsRollback = false;
                Exception exception = null;
                try
                {           
                    // Each pass looks up the entry for the current version and jumps to its
                    // target, so the entries must form an unbroken chain; a missing link throws
                    // KeyNotFoundException, which is handled like any failed step.
                    while (currentVersion < toVersion)
                    {
                        // check for cancellation
                        convertToken.ThrowIfCancellationRequested();
                        conversionData[currentVersion].ConversionMethod(dbConversionInformation);
                        currentVersion = conversionData[currentVersion].ToVersion;
                    }
                }
                catch (Exception ex)
                {
                    // Cancellation also lands here, so a cancelled run inside a transaction is
                    // rolled back just like a failed one.
                    exception = ex;
                    if (dbConversionInformation.UseTransaction)
                    {
                        needsRollback = true;
                    }
                    else
                    {
                        throw;
                    }
                }

                if (needsRollback)
                {
                    try
                    {
                        dbConversionInformation.RollbackTransactionIfExists();
                        // Thrown inside the try so that an InvalidOperationException from the
                        // rollback is reported with TransactionState.Unknown instead of RollbackSucceeded.
                        throw new BelridorDatabaseException(exception.Message, exception, ExceptionSeverity.Unhandleable, TransactionState.RollbackSucceeded);
                    }
                    catch (InvalidOperationException)
                    {
                         throw new BelridorDatabaseException(exception.Message, exception, ExceptionSeverity.Unhandleable, TransactionState.Unknown);
                    }
                }

                // Reached only when every step succeeded.
                dbConversionInformation.CommitTransactionIfExists();
            }
        }

        public ApplicationVersion GetApplicationVersion(IDBProvider provider)
        {
            throw new NotSupportedException();
        }

        public void Convert(ApplicationVersion initialVersion, ApplicationVersion currentSoftwareVersion, DatabaseConverterBase databaseConverter)
        {
            // The version is written only after RunConversion returns without throwing.
            databaseConverter.RunConversion(initialVersion.DBVersion, currentSoftwareVersion.DBVersion);
            databaseConverter.WriteVersion(currentSoftwareVersion);
        }
    }
}
