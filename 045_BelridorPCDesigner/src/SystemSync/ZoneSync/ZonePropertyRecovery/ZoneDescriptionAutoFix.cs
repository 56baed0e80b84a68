/*
 * Repairs a rejected zone description by rewriting the staged value into a usable description and
 * assigning it to the zone. TryRemedy computes the corrected text from the error's
 * NewPropertyValue, keeps it in newDescription and sets ZoneDescription. The success message and
 * both log entries read that field. On failure the error's report is raised to a modal dialog. On
 * success it is lowered to NoMessage unless it is already NoNotification.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSync.StagedObjectsHelpers;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;
using System.Text.RegularExpressions;

namespace Belridor.PCDesigner.SystemSync.ZoneSync.ZonePropertyRecovery
{
#pragma warning disable CA1515
    [BelridorLogging]
#pragma warning restore CA1515
    internal sealed class ZoneDescriptionAutoFix(SetPropertyError<Zone, string> error) : Remedy
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        private readonly SetPropertyError<Zone, string> setZoneDescriptionError = error;
        private string newDescription;

        private Zone ProblemZone => setZoneDescriptionError.ProblemDomainObject;
        private string ZonePath => setZoneDescriptionError.ProblemDomainObject.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator;

        protected override string ActionTakenMessageOnSuccess => SyncUtilities.StringManagerReader.GetString(I18NSystemSyncKeys.ZoneDescriptionRemedyMessage, newDescription, ZonePath);
        protected override string UserActionMessageOnFailure => SyncUtilities.StringManagerReader.GetString(I18NSystemSyncKeys.ZoneDescriptionRecoverableMessageForUser, ZonePath);

        protected override void TryRemedy()
        {
            newDescription = CorrectDescription(setZoneDescriptionError.NewPropertyValue);
            ProblemZone.ZoneDescription = newDescription;
        }

        protected override void OnRemedyFailure(Exception ex)
        {
            setZoneDescriptionError.UserReport = UserReportOptions.ShowAsAutoFixFailedInAfterActionReport;
            Log.LogError(ex, "Remedy: {RemedyType} failed to set description: {NewDescription} to zone: {ZoneId}", GetType().Name, newDescription, ProblemZone.Id);
        }

        protected override void OnRemedySuccess()
        {
            Log.LogInformation("Zone description is set to {NewDescription} for zone Id: {ZoneId} name: {ZonePath}", newDescription, ProblemZone.Id, ZonePath);

            if (setZoneDescriptionError.UserReport != UserReportOptions.DoNotShowToUser)
            {
                setZoneDescriptionError.UserReport = UserReportOptions.DoNotShowToUser;
            }
        }

        /// <summary>
        /// Null or empty input gets a generated description stamped with the current UTC time to
        /// the millisecond. Any other input has its Unicode category C characters (control, format,
        /// private-use, surrogate, unassigned) removed, is trimmed, and is cut to 100 characters.
        /// For example, 130 characters left after trimming become the first 100. Input made only of
        /// whitespace or removed characters ends up as an empty string, not a generated one.
        /// </summary>
        private static string CorrectDescription(string newName)
        {
            if (string.IsNullOrEmpty(newName))
            {
                return $"Sync_Auto_Zone_Description_{DateTime.UtcNow:MM-dd-yyyy:HH:mm:ss:fff}";
            }
            // The four-second timeout makes a runaway match throw RegexMatchTimeoutException
            // instead of blocking.
            var correctedDescription = Regex.Replace(newName, @"\p{C}+", string.Empty, RegexOptions.None, TimeSpan.FromSeconds(4.0));
            correctedDescription = correctedDescription.Trim();
            if(correctedDescription.Length >100)
            {
                correctedDescription = correctedDescription.Substring(0, 100);
            }
            return correctedDescription;
        }
    }
}
