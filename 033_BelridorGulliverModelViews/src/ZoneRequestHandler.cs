/*
 * Sends zone commands to a processor: levels for dimmed, switched, CCO, fan and receptacle zones,
 * raise, lower and stop, tuning levels, identify and high- and low-end verification. Every command
 * except start identify goes through SendCommand, which opens a manager for that one call, logs
 * the outcome and returns the response, or null after an exception. Start identify runs in the
 * background and reports only through StartIdentifyResponseRecieved: true when accepted, false on
 * completion or after 45 seconds.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// One instance can serve many commands; only the start identify path keeps state across calls,
    /// in responseWaitHandle.
    /// </summary>
    [BelridorLogging]
    public class ZoneRequestHandler
    {
        #region Private Fields

        /// <summary>
        ///  Occurs when Event StartIdentifyResponseRecieved received.
        /// </summary>
        public event EventHandler<bool> StartIdentifyResponseRecieved;

        /// <summary>
        /// Created unsignaled; the background start identify task blocks on it until
        /// Response_Recieved sets it. It is one field shared by every start identify call on this
        /// instance.
        /// </summary>
        readonly ManualResetEvent responseWaitHandle = new ManualResetEvent(false);

        /// <summary>
        /// Milliseconds the background task waits for the completion response after a 202 Accepted,
        /// which is 45 seconds.
        /// </summary>
        const int StartIdentifyResponseWaitTimeout = 45000;

        #endregion

        #region Public Methods
        /// <summary>
        /// fadeTime and delayTime are passed on as given; nothing here checks their format.
        /// </summary>
        public GoToDimmedLevelRequestResponse? GoToDimmedLevelCommand(ProcessorModelView processor, uint zoneId , float level, string fadeTime = null, string delayTime = null)
        {
            GoToDimmedLevelRequest request = new GoToDimmedLevelRequest(zoneId, level, fadeTime, delayTime);
            return SendCommand<GoToDimmedLevelRequestResponse>(processor, request);
        }
        public GoToSwitchedLevelRequestResponse? GoToSwitchedLevelCommand(ProcessorModelView processor, uint zoneId, string level, string delayTime = null)
        {
            GoToSwitchedLevelRequest request = new GoToSwitchedLevelRequest(zoneId, level, delayTime);
            return SendCommand<GoToSwitchedLevelRequestResponse>(processor, request);
        }

        public GoToCCOLevelRequestResponse? GoToCCOLevelCommand(ProcessorModelView processor, uint zoneId, string level, string delayTime)
        {
            GoToCCOLevelRequest request = new GoToCCOLevelRequest(zoneId, level, delayTime);
            return SendCommand<GoToCCOLevelRequestResponse>(processor, request);
        }

        public GoToFanSpeedRequestResponse? GoToFanSpeedCommand(ProcessorModelView processor, uint zoneId, string level)
        {
            GoToFanSpeedRequest request = new GoToFanSpeedRequest(zoneId, level);
            return SendCommand<GoToFanSpeedRequestResponse>(processor, request);
        }

        public GoToReceptacleLevelRequestResponse? GoToReceptacleLevelCommand(ProcessorModelView processor, uint zoneId, string level, string delayTime = null)
        {
            GoToReceptacleLevelRequest request = new GoToReceptacleLevelRequest(zoneId, level, delayTime);
            return SendCommand<GoToReceptacleLevelRequestResponse>(processor, request);
        }

        public ZoneRequestResponse? RaiseCommand(ProcessorModelView processor, uint zoneId)
        {
            RaiseRequest request = new RaiseRequest(zoneId);
            return SendCommand<ZoneRequestResponse>(processor, request);
        }

        public ZoneRequestResponse? LowerCommand(ProcessorModelView processor, uint zoneId)
        {
            LowerRequest request = new LowerRequest(zoneId);
            return SendCommand<ZoneRequestResponse>(processor, request);
        }

        public ZoneRequestResponse? StopCommand(ProcessorModelView processor, uint zoneId)
        {
            StopRequest request = new StopRequest(zoneId);
            return SendCommand<ZoneRequestResponse>(processor, request);
        }

        /// <summary>
        /// Returns at once; the result arrives later through StartIdentifyResponseRecieved, raised
        /// on a thread pool thread, so listeners that touch WPF elements need to marshal to the
        /// dispatcher.
        /// </summary>
        public void StartIdentifyCommand(ProcessorModelView processor, uint zoneId, string timeOut)
        {
            ZoneStartIdentifyRequest request = new ZoneStartIdentifyRequest(zoneId, timeOut);
            SendCommandForStartIdentify<IdentifyRequestResponse>(processor, request);
        }

        public ZoneRequestResponse? StopIdentifyCommand(ProcessorModelView processor, uint zoneId)
        {
            ZoneStopIdentifyRequest request = new ZoneStopIdentifyRequest(zoneId);
            return SendCommand<ZoneRequestResponse>(processor, request);
        }

        /// <summary>
        /// The zone comes from the args object, since there is no separate zoneId parameter.
        /// </summary>
        public ChromaZoneRequestResponse? GoToSpectrumTuningLevelCommand(ProcessorModelView processor, TuningLevelArgs spectrumTuningArgs)
        {
            GoToSpectrumTuningLevelRequest request = new GoToSpectrumTuningLevelRequest(spectrumTuningArgs);
            return SendCommand<ChromaZoneRequestResponse>(processor, request);
        }

        public ChromaZoneRequestResponse? GoToWhiteTuningLevelCommand(ProcessorModelView processor, TuningLevelArgs whiteTuningLevelArgs)
        {
            GoToWhiteTuningLevelRequest request = new GoToWhiteTuningLevelRequest(whiteTuningLevelArgs);
            return SendCommand<ChromaZoneRequestResponse>(processor, request);
        }

        /// <summary>
        /// High- and low-end verification address the zone by its string zoneXid instead of a
        /// numeric id.
        /// </summary>
        public ZoneRequestResponse? VerifyHighEndZoneCommand(ProcessorModelView processor, string zoneXid)
        {
            VerifyHighEndZoneRequest request = new VerifyHighEndZoneRequest(zoneXid);
            return SendCommand<ZoneRequestResponse>(processor, request);
        }
        
        public ZoneRequestResponse? VerifyLowEndZoneCommand(ProcessorModelView processor, string zoneXid)
        {
            VerifyLowEndZoneRequest request = new VerifyLowEndZoneRequest(zoneXid);
            return SendCommand<ZoneRequestResponse>(processor, request);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// The constraint lets IsValid be called on any response type. Each call gets its own
        /// manager, disposed when the using block ends, so commands never share a connection.
        /// </summary>
        private T? SendCommand<T>(ProcessorModelView processor, ZoneLeapCommandRequestBase request) where T:LeapCommandResponse
        {
            T? response = default(T);
            try
            {
                // The LeapCommunicationManager is disposed using using directive
                using (LeapCommunicationManager communicationManager = new LeapCommunicationManager(processor))
                {
                    response = communicationManager.SendRequestAndGetBackResponse<T>(request);
                    // A null response gets its own branch because IsValid cannot be called on it.
                    if (response is null)
                    {
                        Log.LogInformation("Reponse for command {CommandName} is null", request.GetName());
                    }
                    else if (response.IsValid())
                    {
                        Log.LogInformation("{CommandName} is sent successfully for Processor: {IPAddress}", request.GetName(), processor.IPAddress);
                    }
                    else
                    {
                        Log.LogInformation("{CommandName} failed on Processor: {IPAddress}", request.GetName(), processor.IPAddress);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "class: ZoneRequestHandler | Error while sending {RequestName} command for processor : {ProcessorFullPath}", request.GetName(), processor.FullPathWithoutRootArea);
            }
            return response;
        }

        private void SendCommandForStartIdentify<T>(ProcessorModelView processor, ZoneStartIdentifyRequest request) where T:LeapCommandResponse
        {
            T? response = default(T);
            // The task is discarded, so exceptions never reach the caller; the try block inside
            // catches and logs them.
            _ = Task.Run(
                () =>
                {
                    try
                    {
                        // The LeapCommunicationManager is disposed using using directive
                        using (LeapCommunicationManager communicationManager = new LeapCommunicationManager(processor))
                        {
                            // The handler is attached before sending, so a completion response
                            // that arrives while the send is still running reaches
                            // Response_Recieved.
                            responseWaitHandle.Reset();
                            communicationManager.ResponseReceived += Response_Recieved;
                            response = communicationManager.SendRequestAndGetBackResponse<T>(request);

                            if (response is null)
                            {
                                Log.LogInformation("Reponse for command {CommandName} is null", request.GetName());
                            }
                            else if (response.Header.StatusCode == "202 Accepted")
                            {
                                // A 202 Accepted means the identify has started; listeners get
                                // true before the wait begins.
                                StartIdentifyResponseRecieved?.Invoke(this, true);
                                // Blocks this pool thread for up to 45000 ms. When a 204 NoContent
                                // arrives, Response_Recieved raises false and sets the handle, so
                                // a true return here means completion was already reported.
                                if (responseWaitHandle.WaitOne(StartIdentifyResponseWaitTimeout))
                                {
                                    Log.LogInformation("{CommandName} is sent successfully for Processor: {IPAddress}", request.GetName(), processor.IPAddress);
                                }
                                else
                                {
                                    // On timeout, false is raised here instead, so listeners get
                                    // false on both the completion path and the timeout path.
                                    StartIdentifyResponseRecieved?.Invoke(this, false);
                                    Log.LogInformation("TimeOut happened for {CommandName} for Processor: {IPAddress}", request.GetName(), processor.IPAddress);
                                }
                            }
                            else
                            {
                                Log.LogInformation("{CommandName} failed on Processor: {IPAddress}", request.GetName(), processor.IPAddress);
                            }
                            // Detached before the using block disposes the manager, so this
                            // instance stops receiving that manager's responses.
                            communicationManager.ResponseReceived -= Response_Recieved;
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.LogError(ex, "class: ZoneRequestHandler | Error while sending {RequestName} command for processor : {ProcessorFullPath}", request.GetName(), processor.FullPathWithoutRootArea);
                    }
                }    
            );
        }

        private void Response_Recieved(LeapCommandResponse? response)
        {
            // Only a Multiple-type response with status 204 NoContent counts as completion; any
            // other pushed response is ignored.
            if (response is not null && response.ResponseType == LeapResponseType.Multiple && 
                response.Header is not null && response.Header.StatusCode == "204 NoContent")
            {
                StartIdentifyResponseRecieved?.Invoke(this, false);
                responseWaitHandle.Set();
            }
        }

        #endregion Private Methods

        #region Log ILogger instance

        /// <summary>
        /// Gets the ILogger instance
        /// </summary>
        private static ILogger<ZoneRequestHandler> Log => BelridorLogging<ZoneRequestHandler>.Log;

        #endregion Log ILogger instance
    }
}
