/*
 * Reads the processor's clock with a system definition request over a per-call
 * LeapCommunicationManager and returns it with the response status code. The time is built from
 * the Date and Time parts of the body only when the status is "200 OK" and a System body exists.
 * In every other case, exceptions included, the time stays DateTimeExtension.StartDate, so callers
 * must check the status code to tell a real time from the default.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using System;

namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging]
    public class SystemDefinitionRequestHandler
    {
        #region Public Methods
        /// <summary>
        /// Item2 is null when no response or header came back, or when the send threw before a
        /// status was read.
        /// </summary>
        public Tuple<DateTime, string?> ReadSystemTime(ProcessorModelView processor)
        {
            // Result
            DateTime systemTime = DateTimeExtension.StartDate;
            string? statusCode = null;
            try
            {
                // The LeapCommunicationManager is disposed using using directive
                using (LeapCommunicationManager communicationManager = new LeapCommunicationManager(processor))
                {
                    SystemDefinitionCommandResponse? systemDefinitionResponse = communicationManager.SendRequestAndGetBackResponse<SystemDefinitionCommandResponse>(
                        new SystemDefinitionRequest());

                    statusCode = systemDefinitionResponse?.Header?.StatusCode;
                    // The status is stored before this check, so a non-200 reply still returns its
                    // code together with the default time.
                    if(statusCode == "200 OK" && systemDefinitionResponse.Body?.System is not null)
                    {
                        Date systemDate = systemDefinitionResponse.Body.System.Date;
                        int year = systemDate.Year;
                        int month = systemDate.Month;
                        int day = systemDate.Day;
                        Time systemTimeAsDateTime = systemDefinitionResponse.Body.System.Time;

                        int hour = systemTimeAsDateTime.Hour;
                        int minute = systemTimeAsDateTime.Minute;
                        int second = systemTimeAsDateTime.Second;

                        // The result has unspecified DateTimeKind and no sub-second part;
                        // out-of-range fields make the constructor throw, and the catch then
                        // returns StartDate with the "200 OK" already stored.
                        systemTime = new DateTime(year, month, day, hour, minute, second);
                        Log.LogInformation("UTC datetime and timezone recieved from Processor: {IPAddress} - Day: {Day} | Month: {Month} | Year: {Year} | Hour:{Hour} | Minute: {Minute} | Second: {Second} | TimeZone: {TimeZone}", processor.IPAddress, day, month, year, hour, minute, second, systemDefinitionResponse.Body.System.TimeZone);
                    }                    
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception occurred while getting the time of processor: {IPAddress}", processor.IPAddress);
            }

            // Return result.
            return new Tuple<DateTime, string?>(systemTime, statusCode);
        }

        #endregion Public Methods

        #region Log ILogger instance

        /// <summary>
        /// Gets the ILogger instance
        /// </summary>
        private static ILogger<SystemDefinitionRequestHandler> Log => BelridorLogging<SystemDefinitionRequestHandler>.Log;

        #endregion Log ILogger instance
    }
}
