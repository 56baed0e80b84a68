/*
 * Copies each setting of a staged switch leg onto the matching design SwitchLeg, one setter at a
 * time in a fixed order. SetAll builds a short-lived instance that holds the target, the staged
 * source and a diagnostic collector, then runs every setter. Each setter skips its setting when
 * the staged value is absent, converts the value where needed and assigns it. A
 * PreValidationException is logged and turned into a SetPropertyError carrying the staged value.
 * That error goes to the collector either with a leave-as-previous-value remedy or with an
 * auto-fix remedy that runs at once. Because most setters catch their own failure, one rejected
 * setting does not stop the settings after it.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.DomainObjects;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSync.StagedObjectsHelpers;
using Belridor.PCDesigner.SystemSync.SwitchLegSync.PropertyRecovery;
using Belridor.PCDesigner.SystemSyncCommon;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.PCDesigner.SystemSync.SwitchLegSync
{
    [BelridorLogging]
    internal sealed class SwitchLegPropertySetter
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Design object that receives the values; every setter writes to it, and several first
        /// read its current state or assignments.
        /// </summary>
        private readonly SwitchLeg switchLeg;
        /// <summary>
        /// Source of the values. Its nullable members decide which settings are applied at all.
        /// </summary>
        private readonly StagedSwitchLeg stagedSwitchLeg;
        /// <summary>
        /// Receives the recoverable errors; a rejected setting that a setter catches is reported
        /// here and never thrown to the caller.
        /// </summary>
        private readonly IDiagnosticCollector diagnosticCollector;

        /// <summary>
        /// Private, so instances exist only inside SetAll and live for one sync of one switch leg.
        /// </summary>
        private SwitchLegPropertySetter(SwitchLeg switchLeg, StagedSwitchLeg stagedSwitchLeg, IDiagnosticCollector diagnosticCollector)
        {
            this.switchLeg = switchLeg;
            this.stagedSwitchLeg = stagedSwitchLeg;
            this.diagnosticCollector = diagnosticCollector;
        }

        /// <summary>
        /// Applies every staged setting to switchLeg. The instance built here is not kept, so no
        /// state carries over between calls.
        /// </summary>
        public static void SetAll(SwitchLeg switchLeg, StagedSwitchLeg stagedSwitchLeg, IDiagnosticCollector diagnosticCollector)
        {
            var dimmedZoneSetter = new SwitchLegPropertySetter(switchLeg, stagedSwitchLeg, diagnosticCollector);
            dimmedZoneSetter.SetProperties();
        }

        /// <summary>
        /// Order matters where settings depend on each other. The emergency mode is applied before
        /// the emergency level, and IsNightLight before the nightlight level, so each level step
        /// reads the preset assignment as it stands after the earlier step has run. LowEnd is
        /// handled before HighEnd.
        /// </summary>
        private void SetProperties()
        {
            SetOuputNumberOnLink();
            SetBallastInterface();
            SetFeed();
            SetControllableOutputNumber();
            SetAbsoluteMaximumLevel();
            SetAbsoluteMinimumLevel();
            SetManualOverrideLevel();
            SetAFCI();
            SetBurnInTime();
            SetLampRunHoursThreshold();
            SetLampPreWarningTime();
            SetLampLifeExpectancy();
            SetElectronicBypassLevel();
            SetEmergencyModeType();
            SetEmergencyLevel();
            SetIsNightLight();
            SetNightLightLevel();
            SetInrushDelay();
            SetLowEnd();
            SetHighEnd();
        }

        private void SetOuputNumberOnLink()
        {
            // A missing staged value leaves the design value untouched and adds no diagnostic; the
            // other optional setters follow the same rule.
            if (!stagedSwitchLeg.OutputNumberOnLink.HasValue)
            {
                return;
            }

            try
            {
                // The conversion sits inside the try, so a PreValidationException from converting
                // is handled the same way as one from assigning.
                var outputNumberOnLink = SyncUtilities.GetShortValueFromProperty(stagedSwitchLeg.OutputNumberOnLink.Value);

                switchLeg.OuputNumberOnLink = outputNumberOnLink;
            }
            catch (PreValidationException e)
            {
                Log.LogError(e);
                // The error records the raw staged value rather than the converted one, so the
                // report shows what the connected system sent.
                var outputNumberOnLinkError = new
                    SetPropertyError<SwitchLeg, uint>(
                        switchLeg,
                        nameof(switchLeg.OuputNumberOnLink),
                        stagedSwitchLeg.OutputNumberOnLink.Value,
                        UserReportOptions.ShowAsNeedsUserAction,
                        e.Message);

                // Reports the error with a remedy that keeps the design's earlier value for this
                // setting.
                SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, outputNumberOnLinkError);
            }
        }

        private void SetBallastInterface()
        {
            if (!stagedSwitchLeg.BallastInterfaceId.HasValue)
            {
                return;
            }

            try
            {
                // Resolves the model through the shared ModelInfoController using the staged id.
                // This catch takes any exception, so a failed lookup is reported the same way as a
                // rejected assignment.
                switchLeg.BallastInterface = ModelInfoController.GetController().GetModelInfo(stagedSwitchLeg.BallastInterfaceId.Value);
            }
            catch (System.Exception ex)
            {
                Log.LogError(ex);
                var ballastInterfaceError = new
                    SetPropertyError<SwitchLeg, uint>(
                        switchLeg,
                        nameof(switchLeg.BallastInterface),
                        stagedSwitchLeg.BallastInterfaceId.Value,
                        UserReportOptions.ShowAsNeedsUserAction,
                        ex.Message);

                SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, ballastInterfaceError);
            }
        }

        private void SetFeed()
        {
            if (stagedSwitchLeg.Feed == null)
            {
                return;
            }

            try
            {
                // The string is assigned as is; any validation happens in the SwitchLeg setter.
                switchLeg.Feed = stagedSwitchLeg.Feed;
            }
            catch (PreValidationException e)
            {
                Log.LogError(e);
                var feedError =
                    new SetPropertyError<SwitchLeg, string>(
                        switchLeg,
                        nameof(switchLeg.Feed),
                        stagedSwitchLeg.Feed,
                        UserReportOptions.ShowAsNeedsUserAction,
                        e.Message);

                // A rejected feed that is not blank gets the feed auto-fix remedy, which the
                // collector runs immediately. A whitespace-only feed such as "  " falls through to
                // the leave-as-previous remedy. Null never reaches this point because of the early
                // return above.
                if (!string.IsNullOrWhiteSpace(stagedSwitchLeg.Feed))
                {
                    diagnosticCollector.AddAndRunRemedyForRecoverableError(
                        feedError,
                        new SwitchLegFeedAutoFix(feedError));
                    // Returning here keeps the leave-as-previous path below from adding a second
                    // error for the same feed.
                    return;
                }

                SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, feedError);
            }
        }

        private void SetControllableOutputNumber()
        {
            // This is a string setting, so absence is signalled by null rather than HasValue. A
            // non-null value is always passed on to the setter.
            if (stagedSwitchLeg.ControllableOutputNumber == null)
            {
                return;
            }

            try
            {
                switchLeg.ControllableOutputNumber = stagedSwitchLeg.ControllableOutputNumber;
            }
            catch (PreValidationException e)
            {
                Log.LogError(e);
                var controllableOutputNumberError =
                    new SetPropertyError<SwitchLeg, string>(
                        switchLeg,
                        nameof(switchLeg.ControllableOutputNumber),
                        stagedSwitchLeg.ControllableOutputNumber,
                        UserReportOptions.ShowAsNeedsUserAction,
                        e.Message);

                SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, controllableOutputNumberError);
            }
        }

        private void SetAbsoluteMaximumLevel()
        {
            if (!stagedSwitchLeg.AbsoluteMaximumLevel.HasValue)
            {
                return;
            }

            try
            {
                // The staged level is converted to an unsigned level and then narrowed to byte.
                // The explicit cast does not range-check, so in an unchecked context only the low
                // 8 bits are kept.
                switchLeg.AbsoluteMaximumLevel = (byte)SyncUtilities.GetProcessorLevelAsUnsignedIntegerLevel(stagedSwitchLeg.AbsoluteMaximumLevel.Value);
            }
            catch (PreValidationException e)
            {
                Log.LogError(e);
                var absoluteMinimumLevelError =
                    new SetPropertyError<SwitchLeg, uint>(
                        switchLeg,
                        nameof(switchLeg.AbsoluteMaximumLevel),
                        stagedSwitchLeg.AbsoluteMaximumLevel.Value,
                        UserReportOptions.ShowAsNeedsUserAction,
                        e.Message);

                SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, absoluteMinimumLevelError);
            }
        }

        private void SetAbsoluteMinimumLevel()
        {
            if (!stagedSwitchLeg.AbsoluteMinimumLevel.HasValue)
            {
                return;
            }

            try
            {
                // Assigned by name through SetProperty instead of the property setter; a
                // PreValidationException from it is still caught below.
                switchLeg.SetProperty(nameof(switchLeg.AbsoluteMinimumLevel), (byte)SyncUtilities.GetProcessorLevelAsUnsignedIntegerLevel(stagedSwitchLeg.AbsoluteMinimumLevel.Value));
            }
            catch (PreValidationException e)
            {
                Log.LogError(e);
                var absoluteMinimumLevelError =
                    new SetPropertyError<SwitchLeg, uint>(
                        switchLeg,
                        nameof(switchLeg.AbsoluteMinimumLevel),
                        stagedSwitchLeg.AbsoluteMinimumLevel.Value,
                        UserReportOptions.ShowAsNeedsUserAction,
                        e.Message);

                SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, absoluteMinimumLevelError);
            }
        }

        private void SetManualOverrideLevel()
        {
            if (!stagedSwitchLeg.ManualOverrideLevel.HasValue)
            {
                return;
            }

            try
            {
                // Converted and narrowed to byte in the same way as the absolute maximum level.
                switchLeg.ManualOverrideLevel = (byte)SyncUtilities.GetProcessorLevelAsUnsignedIntegerLevel(stagedSwitchLeg.ManualOverrideLevel.Value);
            }
            catch (PreValidationException e)
            {
                var manualOverrideLevelError =
                    new SetPropertyError<SwitchLeg, uint>(
                        switchLeg,
                        nameof(switchLeg.ManualOverrideLevel),
                        stagedSwitchLeg.ManualOverrideLevel.Value,
                        UserReportOptions.ShowAsNeedsUserAction,
                        e.Message);

                // Not logged here. The collector records the error and runs the manual-override
                // auto-fix right away instead of keeping the previous value.
                diagnosticCollector.AddAndRunRemedyForRecoverableError(
                    manualOverrideLevelError,
                    new SwitchLegManualOverrideLevelAutoFix(manualOverrideLevelError));
            }
        }

        private void SetAFCI()
        {
            // There is no catch, so an exception from this setter is not turned into a diagnostic;
            // it leaves SetAll and skips every later setter.
            if (stagedSwitchLeg.Afci.HasValue)
            {
                switchLeg.AFCI = stagedSwitchLeg.Afci.Value;
            }
        }

        private void SetBurnInTime()
        {
            if (stagedSwitchLeg.BurnInTime.HasValue)
            {
                try
                {
                    // The byte conversion is inside the try, so a failure while converting is
                    // reported like a rejected assignment.
                    var burnInTime = SyncUtilities.GetByteValueFromProperty(stagedSwitchLeg.BurnInTime.Value);

                    switchLeg.BurnInTime = burnInTime;
                }
                catch (PreValidationException e)
                {
                    Log.LogError(e);
                    var burnInTimeError = new
                        SetPropertyError<SwitchLeg, uint>(
                            switchLeg,
                            nameof(switchLeg.BurnInTime),
                            stagedSwitchLeg.BurnInTime.Value,
                            UserReportOptions.ShowAsNeedsUserAction,
                            e.Message);

                    SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, burnInTimeError);
                }
            }
        }

        private void SetLampRunHoursThreshold()
        {
            if (stagedSwitchLeg.LampRunHoursThreshold.HasValue)
            {
                try
                {
                    // Uses the same short conversion as OuputNumberOnLink before assigning.
                    var lampRunHoursThreshold = SyncUtilities.GetShortValueFromProperty(stagedSwitchLeg.LampRunHoursThreshold.Value);

                    switchLeg.LampRunHoursThreshold = lampRunHoursThreshold;
                }
                catch (PreValidationException e)
                {
                    Log.LogError(e);
                    var lampRunHoursThresholdError = new
                        SetPropertyError<SwitchLeg, uint>(
                            switchLeg,
                            nameof(switchLeg.LampRunHoursThreshold),
                            stagedSwitchLeg.LampRunHoursThreshold.Value,
                            UserReportOptions.ShowAsNeedsUserAction,
                            e.Message);

                    SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, lampRunHoursThresholdError);
                }
            }
        }

        private void SetLampPreWarningTime()
        {
            if (!stagedSwitchLeg.EndOfLifeWarningTime.HasValue)
            {
                return;
            }

            try
            {
                // The staged EndOfLifeWarningTime maps onto LampPreWarningTime in the lamp
                // settings container. The cast narrows the value to ushort.
                switchLeg.LampSettingsContainer.LampPreWarningTime = (ushort)(stagedSwitchLeg.EndOfLifeWarningTime.Value);
            }
            catch (PreValidationException e)
            {
                Log.LogError(e);
                // nameof yields only "LampPreWarningTime", so the error names the container member
                // without the container path.
                var lampPreWarningTimeError =
                    new SetPropertyError<SwitchLeg, uint>(
                        switchLeg,
                        nameof(switchLeg.LampSettingsContainer.LampPreWarningTime),
                        stagedSwitchLeg.EndOfLifeWarningTime.Value,
                        UserReportOptions.ShowAsNeedsUserAction,
                        e.Message);

                SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, lampPreWarningTimeError);
            }
        }

        private void SetLampLifeExpectancy()
        {
            if (!stagedSwitchLeg.LifeExpectancy.HasValue)
            {
                return;
            }

            try
            {
                // The value is assigned without conversion into the lamp settings container.
                switchLeg.LampSettingsContainer.LampLifeExpectancy = stagedSwitchLeg.LifeExpectancy.Value;
            }
            catch (PreValidationException e)
            {
                Log.LogError(e);
                var lampLifeExpectancyError =
                    new SetPropertyError<SwitchLeg, uint>(
                        switchLeg,
                        nameof(switchLeg.LampSettingsContainer.LampLifeExpectancy),
                        stagedSwitchLeg.LifeExpectancy.Value,
                        UserReportOptions.ShowAsNeedsUserAction,
                        e.Message);

                SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, lampLifeExpectancyError);
            }
        }

        private void SetElectronicBypassLevel()
        {
            if (!stagedSwitchLeg.ElectronicBypassLevel.HasValue)
            {
                return;
            }

            try
            {
                // Converted and narrowed to byte in the same way as the other level settings.
                switchLeg.ElectronicBypassLevel = (byte)SyncUtilities.GetProcessorLevelAsUnsignedIntegerLevel(stagedSwitchLeg.ElectronicBypassLevel.Value);
            }
            catch (PreValidationException e)
            {
                Log.LogError(e);
                var absoluteMinimumLevelError =
                    new SetPropertyError<SwitchLeg, uint>(
                        switchLeg,
                        nameof(switchLeg.ElectronicBypassLevel),
                        stagedSwitchLeg.ElectronicBypassLevel.Value,
                        UserReportOptions.ShowAsNeedsUserAction,
                        e.Message);

                SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, absoluteMinimumLevelError);
            }
        }

        private void SetEmergencyModeType()
        {
            if (!stagedSwitchLeg.EmergencyModeType.HasValue)
            {
                return;
            }

            // The enum conversion runs outside the try, so an exception from it is not caught here
            // and reaches the caller of SetAll.
            var emergencyModeType = SyncUtilities.ConvertStagedEnumToDOEnum<EmergencyModeType, StagedEnums.EmergencyModeType>(stagedSwitchLeg.EmergencyModeType.Value);

#pragma warning disable CS0618 
            try
            {
                // Applies the mode to the switch leg and its assigned graphical objects. The
                // objects are copied into a new list, so the callee gets its own list rather than
                // the sequence returned by GetAssignedGraphicalObjects.
                switchLeg.SetEmergencyForSWLAndGraphicalItem(emergencyModeType, new List<GraphicalObjectBase>(switchLeg.GetAssignedGraphicalObjects()));
            }
            catch (PreValidationException e)
            {
                Log.LogError(e);
                // This error is typed by the staged enum and holds the staged value before
                // conversion.
                var emergencyModeTypeError =
                    new SetPropertyError<SwitchLeg, StagedEnums.EmergencyModeType>(
                        switchLeg,
                        nameof(switchLeg.EmergencyModeType),
                        stagedSwitchLeg.EmergencyModeType.Value,
                        UserReportOptions.ShowAsNeedsUserAction,
                        e.Message);

                SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, emergencyModeTypeError);
            }
#pragma warning restore CS0618
        }

        private void SetEmergencyLevel()
        {
            // Skips when there is no staged level or no emergency preset assignment to write into;
            // neither case adds a diagnostic.
            if (!stagedSwitchLeg.EmergencyLevel.HasValue || switchLeg.EmergencyModePresetAssignment == null)
            {
                return;
            }

            try
            {
                // The level is stored as a command parameter on the assignment, keyed by the
                // parameter type of its existing LevelParameter, with the converted level cast to
                // int.
                switchLeg.EmergencyModePresetAssignment.SetAssignmentCommandParameter(
                    switchLeg.EmergencyModePresetAssignment.LevelParameter.ParameterType,
                    (int)SyncUtilities.GetProcessorLevelAsUnsignedIntegerLevel(stagedSwitchLeg.EmergencyLevel.Value));
            }
            catch (PreValidationException e)
            {
                Log.LogError(e);
                var emergencyLevelError =
                    new SetPropertyError<SwitchLeg, uint>(
                        switchLeg,
                        nameof(switchLeg.EmergencyModePresetAssignment),
                        stagedSwitchLeg.EmergencyLevel.Value,
                        UserReportOptions.ShowAsNeedsUserAction,
                        e.Message);

                SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, emergencyLevelError);
            }
        }

        private void SetIsNightLight()
        {
            // Always assigned, with no absence check and no catch. It runs before
            // SetNightLightLevel, which depends on the nightlight preset assignment.
            switchLeg.IsNightLight = stagedSwitchLeg.IsNightLight;
        }

        private void SetNightLightLevel()
        {
            // Mirrors SetEmergencyLevel: without a staged level or a nightlight preset assignment,
            // nothing is written and nothing is reported.
            if (!stagedSwitchLeg.NightlightLevel.HasValue || switchLeg.NightlightPresetAssignment == null)
            {
                return;
            }

            try
            {
                // Writes the converted level into the nightlight assignment's level parameter, the
                // same way the emergency level is written.
                switchLeg.NightlightPresetAssignment.SetAssignmentCommandParameter(
                    switchLeg.NightlightPresetAssignment.LevelParameter.ParameterType,
                    (int)SyncUtilities.GetProcessorLevelAsUnsignedIntegerLevel(stagedSwitchLeg.NightlightLevel.Value));
            }
            catch (PreValidationException e)
            {
                Log.LogError(e);
                var nightlightLevelError =
                    new SetPropertyError<SwitchLeg, uint>(
                        switchLeg,
                        nameof(switchLeg.NightlightPresetAssignment),
                        stagedSwitchLeg.NightlightLevel.Value,
                        UserReportOptions.ShowAsNeedsUserAction,
                        e.Message);

                SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, nightlightLevelError);
            }
        }

        private void SetInrushDelay()
        {
            if (stagedSwitchLeg.InrushDelay.HasValue)
            {
                try
                {
                    // The byte conversion is inside the try, the same way as for BurnInTime.
                    var inrushDelay = SyncUtilities.GetByteValueFromProperty(stagedSwitchLeg.InrushDelay.Value);

                    switchLeg.InrushDelay = inrushDelay;
                }
                catch (PreValidationException e)
                {
                    Log.LogError(e);
                    var inrushDelayError = new
                        SetPropertyError<SwitchLeg, uint>(
                            switchLeg,
                            nameof(switchLeg.InrushDelay),
                            stagedSwitchLeg.InrushDelay.Value,
                            UserReportOptions.ShowAsNeedsUserAction,
                            e.Message);

                    SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, inrushDelayError);
                }
            }
        }

        private void SetLowEnd()
        {
            if (!stagedSwitchLeg.LowEnd.HasValue)
            {
                return;
            }

            // Converted before the comparison, so the check uses the design's own unit. For
            // example, if the conversion yields 10 and LowEnd is already 10, nothing happens, even
            // for an existing object.
            var newLowEnd = (ushort)SyncUtilities.GetProcessorLevelAsUnsignedIntegerLevel(stagedSwitchLeg.LowEnd.Value);

            if (switchLeg.LowEnd == newLowEnd)
            {
                return;
            }

            // On an object that already existed, a changed value is not applied. Instead a
            // CannotSyncWithNewFramework recoverable error names the setting and the staged value,
            // and the design keeps its LowEnd. Only newly created objects reach the assignment
            // below.
            if (!stagedSwitchLeg.IsNewObject)
            {
                var unableToChangeLowEnd = new CannotSyncWithNewFramework(switchLeg, nameof(switchLeg.LowEnd), stagedSwitchLeg.LowEnd.Value);
                diagnosticCollector.AddRecoverableError(unableToChangeLowEnd);
                return;
            }

            try
            {
                switchLeg.LowEnd = newLowEnd;
            }
            catch (PreValidationException e)
            {
                Log.LogError(e);
                // The message adds the switch leg's Id and the setting name to the exception text,
                // so the report identifies the object.
                var lowEndError = new
                    SetPropertyError<SwitchLeg, uint>(
                        switchLeg,
                        nameof(switchLeg.LowEnd),
                        stagedSwitchLeg.LowEnd.Value,
                        UserReportOptions.ShowAsNeedsUserAction,
                        $"Unable to set new {nameof(switchLeg.LowEnd)} to {nameof(SwitchLeg)}: {switchLeg.Id} due to {e.Message}");

                SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, lowEndError);
            }
        }

        private void SetHighEnd()
        {
            if (!stagedSwitchLeg.HighEnd.HasValue)
            {
                return;
            }

            // Converted and narrowed to ushort before the comparison, the same way as LowEnd.
            var newHighEnd= (ushort)SyncUtilities.GetProcessorLevelAsUnsignedIntegerLevel(stagedSwitchLeg.HighEnd.Value);

            if (switchLeg.HighEnd == newHighEnd)
            {
                return;
            }

            // As with LowEnd, a changed HighEnd on an existing object is reported and not applied.
            if (!stagedSwitchLeg.IsNewObject)
            {
                var unableToChangeHighEnd = new CannotSyncWithNewFramework(switchLeg, nameof(switchLeg.HighEnd), stagedSwitchLeg.HighEnd.Value);
                diagnosticCollector.AddRecoverableError(unableToChangeHighEnd);
                return;
            }

            try
            {
                switchLeg.HighEnd = newHighEnd;
            }
            catch (PreValidationException e)
            {
                Log.LogError(e);
                // The message names the setting and includes the switch leg's Id, as in SetLowEnd.
                var highEndError = new
                    SetPropertyError<SwitchLeg, uint>(
                        switchLeg,
                        nameof(switchLeg.HighEnd),
                        stagedSwitchLeg.HighEnd.Value,
                        UserReportOptions.ShowAsNeedsUserAction,
                        $"Unable to set new {nameof(switchLeg.HighEnd)} to {nameof(SwitchLeg)}: {switchLeg.Id} due to {e.Message}");

                SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, highEndError);
            }
        }
    }
}
