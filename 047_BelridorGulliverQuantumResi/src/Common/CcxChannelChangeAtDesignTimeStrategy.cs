/*
 * Changes a wireless link's channel in the design only, with no processor involved. It sets the
 * new channel, deactivates every smart lamp and device assigned to the link, and resets the link's
 * details, all while the auto-save block is held. The strategy always reports its prerequisite
 * checks as passed. Failures are reported through the interaction handler and then rethrown to the
 * caller.
 */
using Belridor.Gulliver.QuantumResi.Design;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Utilities;
using Microsoft.Extensions.Logging;
using System;

namespace Belridor.Gulliver.QuantumResi.Common
{
    [BelridorLogging]
    public class CcxChannelChangeAtDesignTimeStrategy : ICcxChannelChangeStrategy
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        private readonly IAppMonitor appMonitor;

        public CcxChannelChangeAtDesignTimeStrategy(IAppMonitor appMonitor = null)
        {
            this.appMonitor = appMonitor;
        }

        /// <summary>
        /// Returns Success whenever no exception occurs. Any exception is rethrown after it has
        /// been reported and logged.
        /// </summary>
        public CcxChannelChangeStatus UpdateChannel(PegasusLink pegasusLink, byte channel, byte? previousChannel = 0)
        {
            // The old channel is logged before it is overwritten.
            Log.LogInformation("Initiating CCX off-line channel update for LinkId: {LinkId} from Channel:{OldChannel} to Channel: {NewChannel}",
                               pegasusLink.Id,
                               pegasusLink.Channel,
                               channel);
            try
            {
                // All edits happen inside the block returned by DisableBlock. It is disposed on
                // both normal exit and exception, so auto-save is not triggered partway through
                // the change.
                using (AutoSaveManager.Instance.DisableBlock())
                {
                    pegasusLink.Channel = channel;

                    // Deactivate each smart lamp or device assigned to the link.
                    foreach (var assignable in pegasusLink.GetAssignedActivatables())
                    {
                        // SmartLamp is tested before DomainDeviceBase. Activatables that are
                        // neither type are left untouched.
                        if (assignable is SmartLamp lamp)
                        {
                            lamp.DeactivateDevice();
                        }
                        else if (assignable is DomainDeviceBase targetDevice)
                        {
                            targetDevice.DeactivateDevice();
                        }
                    }
                    pegasusLink.ResetLinkDetails();
                }
                Log.LogInformation("CCX off-line channel updated successfully for LinkId: {LinkId} Channel: {Channel}", pegasusLink.Id, channel);
                return CcxChannelChangeStatus.Success;
            }
            catch (Exception exception)
            {
                CcxChannelChangeInteractionHandler.OnChannelChangeException($"CCX off-line channel update failed for LinkId: {pegasusLink.Id} to Channel: {channel} Error: {exception.Message}", exception, appMonitor);
                Log.LogError(exception);
                throw;
            }
        }

        public ChannelChangePrerequisiteChecksState PrerequisiteChecksState => ChannelChangePrerequisiteChecksState.Success;
    }
}
