/*
 * Repairs a fixture whose staged absolute minimum level was rejected. The rejected value is moved
 * into the range allowed for the fixture's load type and written back to the fixture. The Remedy
 * base drives the TryRemedy, OnRemedySuccess and OnRemedyFailure hooks, and each hook sets how the
 * original SetPropertyError is shown to the user.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;
using static Belridor.PCDesigner.SystemSync.StagedObjectsHelpers.SyncUtilities;
using ModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.PCDesigner.SystemSync.FixtureSync.Recovery
{
    [BelridorLogging]
    internal class AbsoluteMinimumLevelAutoFix : Remedy
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// This is the rejected set-property error. It supplies both the fixture and the invalid
        /// byte, and its UserReport is changed by the outcome hooks.
        /// </summary>
        private SetPropertyError<Fixture, byte> propertyError;
        /// <summary>
        /// This holds the language default of 0 until TryRemedy computes it. If the range lookup
        /// throws first, the failure log reports 0.
        /// </summary>
        private byte newLevel;

        public AbsoluteMinimumLevelAutoFix(SetPropertyError<Fixture, byte> error)
        {
            propertyError = error;
        }
        private byte InvalidLevel => propertyError.NewPropertyValue;
        private Fixture ProblemFixture => propertyError.ProblemDomainObject;
        protected override string ActionTakenMessageOnSuccess => StringManagerReader.GetString(I18NStrings.Sync_Action_InvalidAbsoluteMinLevelFixed, newLevel, ProblemFixture.Name);
        protected override string UserActionMessageOnFailure => StringManagerReader.GetString(I18NStrings.Sync_Action_AbsoluteMinLevelFixFailed, ProblemFixture.Name);
        protected override void TryRemedy()
        {
            // Both bounds depend only on the fixture's LoadType, so fixtures with different load
            // types can get different corrected levels from the same invalid input.
            byte minAllowableAbsoluteLevel = ModelInfo.LoadTypeDefaultValues.GetMinAllowableAbsoluteMinimumLevel(ProblemFixture.LoadType);
            byte maxAllowableAbsoluteLevel = ModelInfo.LoadTypeDefaultValues.GetMaxAllowableAbsoluteMinimumLevel(ProblemFixture.LoadType);
            // The corrected level is computed from the rejected value rather than from the
            // fixture's current level.
            newLevel = GetValueWithinRange(InvalidLevel, (minAllowableAbsoluteLevel, maxAllowableAbsoluteLevel));

            ProblemFixture.AbsoluteMinimumLevel = newLevel;
        }
        protected override void OnRemedyFailure(System.Exception ex)
        {
            // After a failed fix, the original error is marked so it is not shown again.
            propertyError.UserReport = UserReportOptions.DoNotShowToUser;
            Log.LogError(ex, "Remedy: {RemedyType} has failed to set AbsoluteMinimumLevel of Fixture {FixtureId} to {NewLevel}", GetType().Name, ProblemFixture.Id, newLevel);
        }
        /// <summary>
        /// The success path raises reporting to ShowAsAutoFixedInAfterActionReport. An error already set to
        /// DoNotShowToUser stays suppressed.
        /// </summary>
        protected override void OnRemedySuccess()
        {
            Log.LogInformation("Absolute minimum level of Fixture {FixtureId}:{FixtureName} changed from {OldLevel} to {NewLevel}.", ProblemFixture.Id, ProblemFixture.Name, InvalidLevel, newLevel);

            // For UI to not show this error again.
            if (propertyError.UserReport != UserReportOptions.DoNotShowToUser) propertyError.UserReport = UserReportOptions.ShowAsAutoFixedInAfterActionReport;
        }
    }
}
