/*
 * Gives both tracking loggers the timing and output steps around an operation. InitializeData must
 * be called first: it starts the stopwatch and sets the operation name. LogBOMData later stops the
 * stopwatch, stores the elapsed time and writes the shared record as JSON to the support log.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Belridor.Gulliver.MyProjectsImportExport
{
    [BelridorLogging]
    public abstract class MyProjectTrackingDataLoggerBase : ITrackingDataLogger
    {
        /// <summary>
        /// Lives as long as the logger, which the container registers as a single instance.
        /// LogBOMData resets it after each run, so the next InitializeData starts timing from zero.
        /// </summary>
        protected readonly Stopwatch stopwatch = new Stopwatch();

        private static ILogger<MyProjectTrackingDataLoggerBase> Log => BelridorLogging<MyProjectTrackingDataLoggerBase>.Log;

        public abstract void LogRequest(object request);

        public abstract void LogResponse(object response);

        public virtual void InitializeData(object data)
        {
            ArgumentNullException.ThrowIfNull(data, nameof(data));
            stopwatch.Start();
            // The operation type is the string form of the object passed in.
            MyProjectTrackingDataHandler.MyProjectDataInstance.OperationType = $"{data}";
        }

        public virtual void LogBOMData()
        {
            // Runs on a thread-pool task and returns at once, so the caller does not wait for
            // serialization and logging.
            Task.Run(() =>
            {
                stopwatch.Stop();
                MyProjectTrackingDataHandler.MyProjectDataInstance.TotalOperationTime = stopwatch.Elapsed;

                // In test mode the elapsed time is still stored, but nothing is serialized or
                // written.
                if (!DomainObjectUtilities.IsInTestMode)
                {
                    string bomData = JsonConvert.SerializeObject(MyProjectTrackingDataHandler.MyProjectDataInstance);
                    LogBOMDataOnLocalSupportFile(bomData);
                }

                stopwatch.Reset();
            });
        }

        public void LogBOMDataOnLocalSupportFile(string bomData)
        {
            Log.LogInformation("myProject {OperationType}: {BomData}", MyProjectTrackingDataHandler.MyProjectDataInstance.OperationType, bomData);
        }
    }
}
