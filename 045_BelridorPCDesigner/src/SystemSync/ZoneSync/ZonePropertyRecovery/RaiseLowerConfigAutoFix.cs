/*
 * Resolves a failed raise/lower configuration assignment on a zone by forcing the zone to
 * NotASwitch (the enum's default, plain raise/lower). TryRemedy stores the chosen value in newRaiseLowerConfig and then assigns it. The
 * success message and both log entries read that field, so they reflect whatever TryRemedy last
 * stored. On failure the error is raised to a modal dialog. On success the error's notification is
 * lowered to no message.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSync.StagedObjectsHelpers;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.ZoneSync.ZonePropertyRecovery
{
#pragma warning disable CA1515
    [BelridorLogging]
#pragma warning restore CA1515
    internal class RaiseLowerConfigAutoFix(SetPropertyError<Zone, RaiseLowerConfiguration> error) : Remedy
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        private readonly SetPropertyError<Zone, RaiseLowerConfiguration> setZoneRaiseLowerConfigError = error;
        /// <summary>
        /// Holds the value TryRemedy applied. It keeps the enum default until TryRemedy runs, so
        /// any message built before then shows that default.
        /// </summary>
        private RaiseLowerConfiguration newRaiseLowerConfig;

        private Zone ProblemZone => setZoneRaiseLowerConfigError.ProblemDomainObject;
        private string ZonePath => setZoneRaiseLowerConfigError.ProblemDomainObject.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator;

        protected override string ActionTakenMessageOnSuccess => SyncUtilities.StringManagerReader.GetString(I18NSystemSyncKeys.RaiseLowerConfigureRemedyMessage, newRaiseLowerConfig, ZonePath);

        protected override string UserActionMessageOnFailure => SyncUtilities.StringManagerReader.GetString(I18NSystemSyncKeys.RaiseLowerConfigFailedMessage, ZonePath);

        protected override void TryRemedy()
        {
            newRaiseLowerConfig = RaiseLowerConfiguration.NotASwitch;

            setZoneRaiseLowerConfigError.ProblemDomainObject.RaiseLowerConfiguration = newRaiseLowerConfig;
        }

        protected override void OnRemedyFailure(Exception ex)
        {
            // Escalates the error so the user is shown a modal dialog for this zone instead of a
            // quieter report.
            setZoneRaiseLowerConfigError.UserReport = UserReportOptions.ShowAsAutoFixFailedInAfterActionReport;
            Log.LogError(ex, "Remedy: {RemedyType} failed to set RaiseLowerConfiguration of zone: {ZoneId} to {NewRaiseLowerConfig}", GetType().Name, ProblemZone.Id, newRaiseLowerConfig);
        }

        protected override void OnRemedySuccess()
        {
            Log.LogInformation("Raise/lower configuration: {NewRaiseLowerConfig} is set to Zone: {ZoneId}",  newRaiseLowerConfig, ProblemZone.Id);

            // A DoNotShowToUser setting is kept as it is. Any other level, including an earlier
            // ShowAsNeedsUserAction, is lowered to DoNotShowToUser.
            if (setZoneRaiseLowerConfigError.UserReport != UserReportOptions.DoNotShowToUser)
            {
                setZoneRaiseLowerConfigError.UserReport = UserReportOptions.DoNotShowToUser;
            }
        }
    }
}
