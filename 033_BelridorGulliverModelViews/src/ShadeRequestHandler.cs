/*
 * Turns each shade and shade group operation into one request object and passes it to a private
 * SendCommand. SendCommand opens a LeapCommunicationManager for the processor, sends the request,
 * logs the outcome and returns the typed response. There are two SendCommand overloads, one for
 * ShadeLeapCommandRequestBase and one for ZoneLeapCommandRequestBase, and the compiler picks one
 * from each request's static type. The only shared state is a set of constant strings: the Start,
 * Continue and Stop action words and a fixed identify timeout. Every call uses a new connection,
 * so nothing here ties one command to the next. Callers get null when nothing usable came back,
 * and must check IsValid on any response they do get.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.ModelViews;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using System;

namespace Belridor.Gulliver.ModelViews;

[BelridorLogging]
public class ShadeRequestHandler
{
    /// <summary>
    /// Action words passed to the raise and lower lift and tilt requests. One request class per
    /// direction and axis is reused for all three phases, and only this string differs.
    /// </summary>
    private readonly string Start = "Start";
    private readonly string Continue = "Continue";
    private readonly string Stop = "Stop";
    /// <summary>
    /// Passed unchanged with every StartIdentifyShadeRequest, so callers cannot choose another
    /// timeout. It is kept as text and reaches the request in exactly this format.
    /// </summary>
    private const string IdentificationTimeout = "00:01:00.00";

    /// <summary>
    /// Static, so all instances log through the same logger.
    /// </summary>
    private static ILogger<ShadeRequestHandler> Log => BelridorLogging<ShadeRequestHandler>.Log;

    /// <summary>
    /// Like every public method here, this builds one request and returns SendCommand's result
    /// unchanged. A null result means no response came back, and the reason is only in the log.
    /// </summary>
    public ShadeRequestResponse EnterShadeLimitSetMode(ProcessorModelView processor, string shadeId)
    {
        var request = new EnterShadeLimitSetModeRequest(shadeId);
        return SendCommand<ShadeRequestResponse>(processor, request);
    }

    public ShadeRequestResponse ExitShadeLimitSetMode(ProcessorModelView processor, string shadeId)
    {
        var request = new ExitShadeLimitSetModeRequest(shadeId);
        return SendCommand<ShadeRequestResponse>(processor, request);
    }

    /// <summary>
    /// Each save sends a single request for the shade named by shadeId. Nothing here records which
    /// limits were saved or whether limit-set mode was entered, so any sequencing is up to the
    /// caller.
    /// </summary>
    public ShadeRequestResponse ShadeLimitSaveClosedLiftCommand(ProcessorModelView processor, string shadeId)
    {
        var request = new ShadeLimitSaveClosedLiftRequest(shadeId);
        return SendCommand<ShadeRequestResponse>(processor, request);
    }
    public ShadeRequestResponse ShadeLimitSaveOpenLiftCommand(ProcessorModelView processor, string shadeId)
    {
        var request = new ShadeLimitSaveOpenLiftRequest(shadeId);
        return SendCommand<ShadeRequestResponse>(processor, request);
    }

    public ShadeRequestResponse ShadeLimitSaveClosedTiltCommand(ProcessorModelView processor, string shadeId)
    {
        var request = new ShadeLimitSaveClosedTiltRequest(shadeId);
        return SendCommand<ShadeRequestResponse>(processor, request);
    }
    public ShadeRequestResponse ShadeLimitSaveOpenTiltCommand(ProcessorModelView processor, string shadeId)
    {
        var request = new ShadeLimitSaveOpenTiltRequest(shadeId);
        return SendCommand<ShadeRequestResponse>(processor, request);
    }

    public ShadeRequestResponse ShadeLimitSaveHorizontalReferenceCommand(ProcessorModelView processor, string shadeId)
    {
        var request = new ShadeLimitSaveHorizontalReferenceRequest(shadeId);
        return SendCommand<ShadeRequestResponse>(processor, request);
    }

    //Raise Shade Start Commands
    public ShadeRequestResponse ShadeLimitRaiseLiftStartCommand(ProcessorModelView processor, string shadeId)
    {
        // The three raise-lift methods all send ShadeLimitRaiseLiftRequest and differ only in the
        // action word: Start here, Continue and Stop below.
        var request = new ShadeLimitRaiseLiftRequest(shadeId, Start);
        return SendCommand<ShadeRequestResponse>(processor, request);
    }

    public ShadeRequestResponse ShadeLimitRaiseTiltStartCommand(ProcessorModelView processor, string shadeId)
    {
        var request = new ShadeLimitRaiseTiltRequest(shadeId, Start);
        return SendCommand<ShadeRequestResponse>(processor, request);
    }

    //Lower Shade Start Commands
    public ShadeRequestResponse ShadeLimitLowerLiftStartCommand(ProcessorModelView processor, string shadeId)
    {
        var request = new ShadeLimitLowerLiftRequest(shadeId, Start);
        return SendCommand<ShadeRequestResponse>(processor, request);
    }

    public ShadeRequestResponse ShadeLimitLowerTiltStartCommand(ProcessorModelView processor, string shadeId)
    {
        var request = new ShadeLimitLowerTiltRequest(shadeId, Start);
        return SendCommand<ShadeRequestResponse>(processor, request);
    }

    //Raise Shade Continue Commands
    public ShadeRequestResponse ShadeLimitRaiseLiftContinueCommand(ProcessorModelView processor, string shadeId)
    {
        // Each Continue call opens a fresh connection like any other command, and no connection is
        // held between the Start, Continue and Stop calls.
        var request = new ShadeLimitRaiseLiftRequest(shadeId, Continue);
        return SendCommand<ShadeRequestResponse>(processor, request);
    }

    public ShadeRequestResponse ShadeLimitRaiseTiltContinueCommand(ProcessorModelView processor, string shadeId)
    {
        var request = new ShadeLimitRaiseTiltRequest(shadeId, Continue);
        return SendCommand<ShadeRequestResponse>(processor, request);
    }

    //Lower Shade Continue Commands
    public ShadeRequestResponse ShadeLimitLowerLiftContinueCommand(ProcessorModelView processor, string shadeId)
    {
        var request = new ShadeLimitLowerLiftRequest(shadeId, Continue);
        return SendCommand<ShadeRequestResponse>(processor, request);
    }

    public ShadeRequestResponse ShadeLimitLowerTiltContinueCommand(ProcessorModelView processor, string shadeId)
    {
        var request = new ShadeLimitLowerTiltRequest(shadeId, Continue);
        return SendCommand<ShadeRequestResponse>(processor, request);
    }

    //Raise Shade Stop Commands
    public ShadeRequestResponse ShadeLimitRaiseLiftStopCommand(ProcessorModelView processor, string shadeId)
    {
        // If this Stop call fails or throws, the only trace is a log entry and a null or invalid
        // result. Nothing here retries it.
        var request = new ShadeLimitRaiseLiftRequest(shadeId, Stop);
        return SendCommand<ShadeRequestResponse>(processor, request);
    }
    public ShadeRequestResponse ShadeLimitRaiseTiltStopCommand(ProcessorModelView processor, string shadeId)
    {
        var request = new ShadeLimitRaiseTiltRequest(shadeId, Stop);
        return SendCommand<ShadeRequestResponse>(processor, request);
    }

    //Lower Shade Stop Commands
    public ShadeRequestResponse ShadeLimitLowerLiftStopCommand(ProcessorModelView processor, string shadeId)
    {
        var request = new ShadeLimitLowerLiftRequest(shadeId, Stop);
        return SendCommand<ShadeRequestResponse>(processor, request);
    }
    public ShadeRequestResponse ShadeLimitLowerTiltStopCommand(ProcessorModelView processor, string shadeId)
    {
        var request = new ShadeLimitLowerTiltRequest(shadeId, Stop);
        return SendCommand<ShadeRequestResponse>(processor, request);
    }

    /// <summary>
    /// No range check is made here; level reaches the request constructor exactly as given.
    /// </summary>
    public ShadeRequestResponse GoToShadeLevelCommand(ProcessorModelView processor, string shadeZoneId, double level)
    {
        var request = new GoToShadeLevelRequest(shadeZoneId, level);
        return SendCommand<ShadeRequestResponse>(processor, request);
    }

    public ShadeRequestResponse GoToShadeLevelWithTiltCommand(ProcessorModelView processor, string shadeZoneId, double level, double tilt)
    {
        // Level and tilt are passed straight through; any limits on their values are not enforced
        // in this class.
        var request = new GoToShadeLevelWithTiltRequest(shadeZoneId, level, tilt);
        return SendCommand<ShadeRequestResponse>(processor, request);
    }
    public ShadeRequestResponse GoToShadeLevelWithTiltWhenClosedCommand(ProcessorModelView processor, string shadeZoneId, double level, double tilt)
    {
        var request = new GoToShadeLevelWithTiltWhenClosedRequest(shadeZoneId, level, tilt);
        return SendCommand<ShadeRequestResponse>(processor, request);
    }
    public ShadeRequestResponse GoToTiltCommand(ProcessorModelView processor, string shadeZoneId, double tilt)
    {
        var request = new GoToTiltRequest(shadeZoneId, tilt);
        return SendCommand<ShadeRequestResponse>(processor, request);
    }

    /// <summary>
    /// Shade group and scene IDs are unsigned integers. Unlike the group level methods, this one
    /// asks SendCommand for a ShadeRequestResponse, because the type argument alone decides the
    /// response type returned.
    /// </summary>
    public ShadeRequestResponse GoToSceneCommandforShadeGroup(ProcessorModelView processor, uint shadeGroupId, uint sceneId)
    {
        var request = new GoToSceneRequest(shadeGroupId, sceneId);
        return SendCommand<ShadeRequestResponse>(processor, request);
    }

    public ShadeGroupRequestResponse GoToShadeGroupLevelCommand(ProcessorModelView processor, uint shadeGroupId, double level)
    {
        // Group level and tilt methods ask for ShadeGroupRequestResponse, so callers get that type
        // back, or null.
        var request = new GoToShadeGroupLevelRequest(shadeGroupId, level);
        return SendCommand<ShadeGroupRequestResponse>(processor, request);
    }

    public ShadeGroupRequestResponse GoToShadeGroupLevelWithTiltCommand(ProcessorModelView processor, uint shadeGroupId, double level)
    {
        var request = new GoToShadeGroupLevelWithTiltRequest(shadeGroupId, level);
        return SendCommand<ShadeGroupRequestResponse>(processor, request);
    }
    public ShadeGroupRequestResponse GoToShadeGroupLevelWithTiltWhenClosedCommand(ProcessorModelView processor, uint shadeGroupId, double level, double tilt)
    {
        var request = new GoToShadeGroupLevelWithTiltWhenClosedRequest(shadeGroupId, level, tilt);
        return SendCommand<ShadeGroupRequestResponse>(processor, request);
    }
    public ShadeGroupRequestResponse GoToShadeGroupTiltCommand(ProcessorModelView processor, uint shadeGroupId, double tilt)
    {
        var request = new GoToShadeGroupTiltRequest(shadeGroupId, tilt);
        return SendCommand<ShadeGroupRequestResponse>(processor, request);
    }
    public ShadeRequestResponse RaiseCommand(ProcessorModelView processor, uint shadeGroupId)
    {
        // Raise, lower and stop carry only the shade group ID, with no level, tilt or action word.
        var request = new RaiseRequest(shadeGroupId);
        return SendCommand<ShadeRequestResponse>(processor, request);
    }
    public ShadeRequestResponse RaiseLiftCommand(ProcessorModelView processor, uint shadeGroupId)
    {
        var request = new RaiseLiftRequest(shadeGroupId);
        return SendCommand<ShadeRequestResponse>(processor, request);
    }
    public ShadeRequestResponse RaiseTiltCommand(ProcessorModelView processor, uint shadeGroupId)
    {
        var request = new RaiseTiltRequest(shadeGroupId);
        return SendCommand<ShadeRequestResponse>(processor, request);
    }
    public ShadeRequestResponse LowerCommand(ProcessorModelView processor, uint shadeGroupId)
    {
        var request = new LowerRequest(shadeGroupId);
        return SendCommand<ShadeRequestResponse>(processor, request);
    }
    public ShadeRequestResponse LowerLiftCommand(ProcessorModelView processor, uint shadeGroupId)
    {
        var request = new LowerLiftRequest(shadeGroupId);
        return SendCommand<ShadeRequestResponse>(processor, request);
    }
    public ShadeRequestResponse LowerTiltCommand(ProcessorModelView processor, uint shadeGroupId)
    {
        var request = new LowerTiltRequest(shadeGroupId);
        return SendCommand<ShadeRequestResponse>(processor, request);
    }
    public ShadeRequestResponse StopCommand(ProcessorModelView processor, uint shadeGroupId)
    {
        var request = new StopRequest(shadeGroupId);
        return SendCommand<ShadeRequestResponse>(processor, request);
    }
    public ShadeRequestResponse GoToShadeZoneLevelCommand(ProcessorModelView processor, string shadeZoneId, double level, string delayTime)
    {
        // The zone variants use the request constructors that also take delayTime. It is a string
        // passed through untouched, with no parsing or checking here.
        var request = new GoToShadeLevelRequest(shadeZoneId, level, delayTime);
        return SendCommand<ShadeRequestResponse>(processor, request);
    }
    public ShadeRequestResponse GoToShadeZoneLevelWithTiltCommand(ProcessorModelView processor, string shadeZoneId, double level, double tilt, string delayTime)
    {
        var request = new GoToShadeLevelWithTiltRequest(shadeZoneId, level, tilt, delayTime);
        return SendCommand<ShadeRequestResponse>(processor, request);
    }
    public ShadeRequestResponse GoToShadeZoneTiltCommand(ProcessorModelView processor, string shadeZoneId, double tilt, string delayTime)
    {
        var request = new GoToTiltRequest(shadeZoneId, tilt, delayTime);
        return SendCommand<ShadeRequestResponse>(processor, request);
    }
    public ShadeRequestResponse StartIdentifyShadeCommand(ProcessorModelView processor, string shadeZoneId)
    {
        // The identify timeout is always the constant above. Stopping identification early is a
        // separate StopIdentifyShadeCommand call.
        var request = new StartIdentifyShadeRequest(shadeZoneId, IdentificationTimeout);
        return SendCommand<ShadeRequestResponse>(processor, request);
    }

    public ShadeRequestResponse StopIdentifyShadeCommand(ProcessorModelView processor, string shadeZoneId)
    {
        var request = new StopIdentifyShadeRequest(shadeZoneId);
        return SendCommand<ShadeRequestResponse>(processor, request);
    }

    /// <summary>
    /// Overload for requests typed as ShadeLeapCommandRequestBase. Because T is constrained to
    /// LeapCommandResponse, default(T) is null. The method returns null after an exception, and
    /// otherwise returns the response as received, even when IsValid fails.
    /// </summary>
    private T SendCommand<T>(ProcessorModelView processor, ShadeLeapCommandRequestBase request) where T : LeapCommandResponse
    {
        T leapCommandResponse = default(T);
        try
        {
            // The using block disposes the manager even when the send throws, so no connection
            // outlives a single command.
            using (var leapCommunicationManager = new LeapCommunicationManager(processor))
            {
                leapCommandResponse = leapCommunicationManager.SendRequestAndGetBackResponse<T>(request);
                // A null response and an invalid one share the same failure log line in this
                // overload.
                if (leapCommandResponse != null && leapCommandResponse.IsValid())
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
            // The exception is logged with the processor's path and not rethrown, so the caller
            // sees only a null result.
            Log.LogError(ex, "class: ShadeRequestHandler | Error while sending {RequestName} command for processor : {ProcessorFullPath}", request.GetName(), processor?.FullPathWithoutRootArea);
        }

        return leapCommandResponse;
    }

    /// <summary>
    /// Overload for requests typed as ZoneLeapCommandRequestBase. It returns the same way as the
    /// overload above but checks the processor first and logs a null response separately.
    /// </summary>
    private T SendCommand<T>(ProcessorModelView processor, ZoneLeapCommandRequestBase request) where T : LeapCommandResponse
    {
        T leapCommandResponse = default(T);

        // With a null processor, no manager is created and nothing is sent. Only the command name
        // is logged, since there is no address to report, and null is returned.
        if (processor is not null)
        {
            try
            {
                using (var leapCommunicationManager = new LeapCommunicationManager(processor))
                {
                    leapCommandResponse = leapCommunicationManager.SendRequestAndGetBackResponse<T>(request);
                    // A null response is logged apart from an invalid one, so the log shows
                    // whether anything came back at all.
                    if (leapCommandResponse == null)
                    {
                        Log.LogInformation("Reponse for command {CommandName} is null", request.GetName());
                    }
                    else if (leapCommandResponse.IsValid())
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
                // Swallowed like the other overload. Any exception inside the try, including one
                // from disposing the manager, ends as a log entry and a null result.
                Log.LogError(ex, "class: ShadeRequestHandler | Error while sending {RequestName} command for processor : {ProcessorFullPath}", request.GetName(), processor.FullPathWithoutRootArea);
            }
        }
        else
        {
            Log.LogInformation("Command {CommandName} is not sent as controlling processor is null", request.GetName());
        }


        // Returns null for a null processor, an exception or a null response, and otherwise the
        // response as received, valid or not.
        return leapCommandResponse;
    }
}
