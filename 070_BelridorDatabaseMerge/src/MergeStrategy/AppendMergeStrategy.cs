/*
 * Carries out one pairwise merge by passing both input paths and the output path to
 * MergeProjectDatabasesProcessor, together with the PreserveRootArea option. While the merge runs,
 * the processor's static status messages are forwarded to this instance's StatusUpdateEvent. Any
 * exception becomes a status message, a log entry and a false result instead of propagating.
 */
using System;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Database;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;

namespace Belridor.DatabaseMerge.MergeStrategy
{
    /// <summary>
    ///     Due to performance improvement we are moving away from previous intelligent routine which works based on 
    ///     flattened xml structure. The previous routine still exists as a complimentary merge strategy as well. This 
    ///     strategy is identified as 'AppendMergeStrategy' in the code base. This strategy relies exclusively on the 
    ///     XML Append and Save features offered by the infrastructure library.
    /// </summary>
    [BelridorLogging]
    internal class AppendMergeStrategy : IMergeDbStrategy
    {
        #region IMergeDbStrategy Members
        public bool PreserveRootArea { get; set; }

        public bool Merge(string databaseAFileName, string databaseBFileName, string outputFileName)
        {
            bool mergeResult = true;
            try
            {
                this.ListenToStatusUpdate();

                MergeProjectDatabasesProcessor.MergeOptions options = new MergeProjectDatabasesProcessor.MergeOptions();
                // The option is read on every call, so a change made between calls applies to the
                // next merge.
                options.preserveRootArea = this.PreserveRootArea;
                MergeProjectDatabasesProcessor.Instance.Merge(databaseAFileName, databaseBFileName, outputFileName, options);

            }
            catch (Exception e)
            {
                // Users see only the exception message; the full exception goes to the log.
                StatusUpdateEvent?.Invoke("Merge error: " + e.Message);
                
                Log.LogError(e);
                mergeResult = false;
            }
            finally
            {
                // Detaching in finally, even after a failure, stops the static event from reaching
                // this instance's subscribers once the call ends, and stops forwarders from piling
                // up across calls.
                this.StopListeningToStatusUpdate();
            }
            return mergeResult;
        }

        private void ListenToStatusUpdate()
        {
            // StatusUpdateEvent.Invoke is bound to the subscriber list as it stands now, so
            // handlers added to StatusUpdateEvent later are not reached during this call.
            if (StatusUpdateEvent != null)
                MergeProjectDatabasesProcessor.StatusUpdateEvent += StatusUpdateEvent.Invoke;
        }

        private void StopListeningToStatusUpdate()
        {
            if (StatusUpdateEvent != null)
                MergeProjectDatabasesProcessor.StatusUpdateEvent -= StatusUpdateEvent.Invoke;
        }

        public event Action<string> StatusUpdateEvent;
        #endregion //IMergeDbStrategy Members
        #region Logging
        private static ILogger<AppendMergeStrategy> Log => BelridorLogging<AppendMergeStrategy>.Log;
        #endregion
    }
}
