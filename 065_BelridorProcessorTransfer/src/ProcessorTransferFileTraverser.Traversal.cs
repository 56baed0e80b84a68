/*
 * Writes transfer data for a set of processor systems into per-system SQLite data files, then
 * checks each file's database integrity. Traverse evaluates domain objects, sets the table total
 * used for progress, and runs three write phases in a fixed order: DB data providers, then data
 * providers, then static writers. Each phase updates the shared transferStatusObject before every
 * write, logs which provider or table was current when it failed, and rethrows. Traverse then logs
 * the system ids and rethrows. Its finally block disposes the evaluator and file manager and
 * clears the cached data-provider writer map, whether the run succeeded or failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLite;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ProcessorSystemDataWriter;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.DomainObjects.NetworkFormatter;
using Belridor.Gulliver.SQLiteDataWriters;
using Belridor.Gulliver.SQLiteDataWriterService;
using Belridor.Gulliver.DomainObjects;



namespace Belridor.ProcessorTransfer
{
    public partial class ProcessorTransferFileTraverser : IDataTraverser
    {
        #region Private Variables

        private static ILogger<ProcessorTransferFileTraverser> Log => BelridorLogging<ProcessorTransferFileTraverser>.Log;

        #endregion

        #region Properties

        /// <summary>
        /// Created on first access and cached in its field; it holds a single static writer, which
        /// counts once toward the table total.
        /// </summary>
        internal IList<SQLiteStaticDataWriterBase> SQLiteStaticDataWriters => sqliteStaticDataWriters ??= [CcaTransferlessActivationSupportedSQLiteDataWriter.Instance];

        /// <summary>
        /// Each key must be a type with a parameterless constructor that implements
        /// IDBDataProvider, because WriteDBDataObjects builds it with
        /// Activator.CreateInstance(type) and casts it.
        /// </summary>
        internal Dictionary<Type, List<SQLiteDBDataWriterBase>> SQLiteDBDataProviderTypeAndWriters => sqliteDBDataProviderTypeAndWriters ??= new Dictionary<Type, List<SQLiteDBDataWriterBase>> {
                { typeof(LeapDeviceTypeDBDataProvider), new List<SQLiteDBDataWriterBase> { LeapDeviceTypeSQLiteDBDataWriter.Instance } },
                { typeof(ModelInfoDBDataProvider)     , new List<SQLiteDBDataWriterBase> { ModelInfoSQLiteDBDataWriter.Instance      } },
            };
        #endregion

        #region IDataTraverser Methods

        public void Traverse(IEnumerable<uint> transferToSystemsList, CancellationToken cancellationToken) => Traverse(transferToSystemsList, cancellationToken, null);

        public void Traverse(
            IEnumerable<uint> transferToSystemsList,
            CancellationToken cancellationToken,
            Func<uint, SQLiteProcessorSystemDataFile> dataFileFactory)
        {
            // One file manager is shared by every write phase and the integrity check, and it is
            // disposed only in the finally block.
            var processorSystemFileManager = new ProcessorSystemFileManager<SQLiteProcessorSystemDataFile>(dataFileFactory);

            var evaluator = new DomainObjectEvaluator(transferStatusObject);

            try
            {
                evaluator.InitializeCompilerProcessor();
                // Cancellation is checked only after evaluation, so a cancel that arrives during
                // evaluation takes effect here.
                evaluator.Evaluate();

                cancellationToken.ThrowIfCancellationRequested();

                // The progress total counts writers, not providers. With the maps shown, the DB
                // map adds 2 (one writer per provider) and the static list adds 1, so the total is
                // 3 plus the data-provider writer count.
                transferStatusObject.TotalNumberOfTables =
                    this.SQLiteDataProviderTypeAndWriters.Values.Sum(item => item.Count) +
                    this.SQLiteDBDataProviderTypeAndWriters.Values.Sum(item => item.Count) +
                    this.SQLiteStaticDataWriters.Count;

                transferStatusObject.OneBasedIndexOfCurrentTransferTable = 0;
                // The phase is set to WriteStaticData before any of the three phases runs, not
                // just the static one.
                transferStatusObject.CurrentTransferObjectTypeStatus = TransferStatusObject.TransferPhase.WriteStaticData;

                // Only WriteDataObjects receives the token, so the DB and static phases run to
                // completion once they start.
                WriteDBDataObjects(transferToSystemsList, processorSystemFileManager);

                WriteDataObjects(transferToSystemsList, processorSystemFileManager, cancellationToken);

                WriteStaticData(transferToSystemsList, processorSystemFileManager);

                transferStatusObject.CurrentTransferCommand = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.I18N_COMMON_TRANSFER_CHECKING_DATABASE_MESSAGE);

                // The integrity check runs only after every write phase has finished without
                // throwing.
                CheckDatabaseIntegrity(transferToSystemsList, processorSystemFileManager);
            }
            catch (Exception ex)
            {
                // The system ids are logged comma-separated, and the bare throw keeps the original
                // stack trace.
                Log.LogError(ex, "ProcessorTransfer error for Systems: {Systems}", string.Join(",", transferToSystemsList.ToArray()));
                throw;
            }
            finally
            {
                evaluator.Dispose();
                processorSystemFileManager.Dispose();
                // Clearing this field after every run means the data-provider writer map is not
                // reused from an earlier traversal.
                sqliteDataProviderTypeAndWriters = null;
            }
        }

        /// <summary>
        /// A separate SQLiteWriterService is opened for each system and disposed at the end of its
        /// iteration. The first failure stops the remaining systems from being checked.
        /// </summary>
        private static void CheckDatabaseIntegrity(IEnumerable<uint> transferToSystemsList, ProcessorSystemFileManager<SQLiteProcessorSystemDataFile> processorSystemFileManager)
        {
            foreach (var systemId in transferToSystemsList)
            {
                using var sqliteService = new SQLiteWriterService(processorSystemFileManager.GetProcessorSystemDataFile(systemId));
                sqliteService.CheckDatabaseIntegrity();
            }
        }

        private void WriteDataObjects(IEnumerable<uint> transferToSystemsList, ProcessorSystemFileManager<SQLiteProcessorSystemDataFile> processorSystemFileManager, CancellationToken cancellationToken)
        {
            string currentDataProviderType = string.Empty;
            try
            {
                foreach (var keyValuePair in this.SQLiteDataProviderTypeAndWriters)
                {
                    // The token is checked before each provider is created, so cancellation is
                    // honoured between providers but not inside a provider's writers.
                    cancellationToken.ThrowIfCancellationRequested();

                    // The provider's only constructor argument is the systems list. It is disposed
                    // at the end of each iteration, after its writers and its non-transfer events.
                    using var dataProvider = (IDataProvider)Activator.CreateInstance(keyValuePair.Key, transferToSystemsList)!;
                    // The catch block uses this value to name the provider. It stays empty if the
                    // failure happens before the first provider exists.
                    currentDataProviderType = $"{dataProvider}";

                    foreach (var dataWriter in keyValuePair.Value)
                    {
                        transferStatusObject.CurrentTransferTable = dataWriter.SQLiteTable.ToString();
                        dataWriter.Write(transferToSystemsList, dataProvider, processorSystemFileManager);
                    }

                    // This runs only after every writer for this provider has succeeded.
                    RaiseNonTransferDataEvent(dataProvider, transferToSystemsList);
                }
            }
            catch
            {
                Log.LogError("Error writing data of DataProvider: {DataProvider}", currentDataProviderType);
                throw;
            }
        }

        private void RaiseNonTransferDataEvent(IDataProvider dataProvider, IEnumerable<uint> transferToSystemsList)
        {
            // Only providers that implement INonTransferDataProvider report data that was left out
            // of the transfer.
            if (dataProvider is INonTransferDataProvider ntdp)
            {
                foreach (var dataObject in ntdp.GetNonTransferData(transferToSystemsList))
                {
                    if (dataObject is DomainObjectBase domainObject)
                    {
                        // The message has the form "ParentType ParentName > ObjectType Name".
                        var message = $"{domainObject.BelridorParent.ObjectType} {domainObject.BelridorParent.Name} > {domainObject.ObjectType} {domainObject.Name}";
                        transferStatusObject.RaiseNonTransferDataEvent(message);
                    }
                    else
                    {
                        // Objects that are not DomainObjectBase have no parent to describe, so
                        // they are logged with their id and type instead of raising an event.
                        Log.LogError("{ItemId} {ObjectType} failed to log on transfer.", dataObject.Id, dataObject.ObjectType);
                    }
                }
            }
        }

        private void WriteStaticData(IEnumerable<uint> transferToSystemsList, ProcessorSystemFileManager<SQLiteProcessorSystemDataFile> processorSystemFileManager)
        {
            try
            {
                foreach(var dataWriter in this.SQLiteStaticDataWriters)
                {
                    transferStatusObject.CurrentTransferTable = dataWriter.SQLiteTable.ToString();
                    dataWriter.Write(transferToSystemsList, processorSystemFileManager);
                }
            }
            catch
            {
                // This logs whatever CurrentTransferTable held when the failure occurred, which is
                // the table of the writer that was running.
                Log.LogError("Error while writing data in WriteStaticData method to table {TransferTable}", transferStatusObject.CurrentTransferTable);
                throw;
            }
        }

        private void WriteDBDataObjects(IEnumerable<uint> transferToSystemsList, ProcessorSystemFileManager<SQLiteProcessorSystemDataFile> processorSystemFileManager)
        {
            string currentDataProviderType = string.Empty;
            try
            {
                foreach (var keyValuePair in this.SQLiteDBDataProviderTypeAndWriters)
                {
                    
                    // Unlike data providers, DB data providers are built without the systems list,
                    // and no cancellation check happens between them.
                    using var dbDataProvider = (IDBDataProvider)Activator.CreateInstance(keyValuePair.Key)!;
                    currentDataProviderType = $"{dbDataProvider}";
                    foreach (var dataWriter in keyValuePair.Value)
                    {
                        transferStatusObject.CurrentTransferTable = dataWriter.SQLiteTable.ToString();
                        dataWriter.Write(transferToSystemsList, dbDataProvider, processorSystemFileManager);
                    }
                }
            }
            catch
            {
                Log.LogError("Error writing data of DBDataProvider: {DataProvider}", currentDataProviderType);
                throw;
            }
        }


        #endregion
    }
}
