/*
 * Copies four indicator settings from a staged Led onto a domain Led, each in its own step, so one
 * bad value does not stop the others. A null staged value, or a state that the domain rejects with
 * a PreValidationException, is recorded as a recoverable error. Such errors go to diagnostics
 * only, and their remedy keeps the Led's previous value. An instance lives for a single SetAll
 * call and holds the three inputs so the setters can share them.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSync.StagedObjectsHelpers;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.LedSync
{
    [BelridorLogging]
    internal sealed partial class LedPropertySetter
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        private readonly Led led;
        private readonly StagedLed stagedLed;
        private readonly IDiagnosticCollector diagnosticCollector;

        private LedPropertySetter(Led led, StagedLed stagedLed, IDiagnosticCollector diagnosticCollector)
        {
            this.led = led;
            this.stagedLed = stagedLed;
            this.diagnosticCollector = diagnosticCollector;
        }

        /// <summary>
        /// Used for both newly created and updated Leds. Exceptions other than
        /// PreValidationException are not caught in this class and pass to the caller.
        /// </summary>
        internal static void SetAll(Led led, StagedLed stagedLed, IDiagnosticCollector diagnosticCollector)
        {
            LedPropertySetter instance = new(led, stagedLed, diagnosticCollector);
            instance.SetAll();
        }

        private void SetAll()
        {
            SetNightlightIntensity();
            SetActiveLedState();
            SetInactiveLedState();
            SetLedNumberOnLink();
        }

        private void SetNightlightIntensity()
        {
            if (stagedLed.NightlightIntensity == null)
            {
                // A null staged value counts as invalid. The error records null as the attempted
                // value, and the Led's NightlightIntensity is left as it was.
                SetPropertyError<Led, byte?> setPropertyError = new SetPropertyError<Led, byte?>(led, nameof(led.NightlightIntensity), null,
                    UserReportOptions.DoNotShowToUser, "Invalid NightlightIntensity");
                SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, setPropertyError);
            }
            else
            {
                // Plain assignment with no try, so anything the setter throws escapes SetAll.
                led.NightlightIntensity = stagedLed.NightlightIntensity.Value;
            }
        }

        private void SetActiveLedState()
        {
            if (stagedLed.ActiveLedState == null)
            {
                SetPropertyError<Led, StagedEnums.LedState?> setPropertyError = new SetPropertyError<Led, StagedEnums.LedState?>(led, nameof(led.ActiveLedState), null,
                    UserReportOptions.DoNotShowToUser, "Invalid ActiveLedState");
                SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, setPropertyError);
            }
            else
            {
                try
                {
                    // The staged enum is mapped to the domain LedState. Only
                    // PreValidationException is handled here, so any other failure from the
                    // conversion or the setter leaves this method.
                    led.ActiveLedState = SyncUtilities.ConvertStagedEnumToDOEnum<LedState, StagedEnums.LedState>(stagedLed.ActiveLedState.Value);
                }
                catch (PreValidationException preValEx)
                {
                    Log.LogError(preValEx);
                    // Unlike the null case, this error carries the staged value that was refused,
                    // typed as the non-nullable enum.
                    SetPropertyError<Led, StagedEnums.LedState> setPropertyError = new SetPropertyError<Led, StagedEnums.LedState>(led, nameof(led.ActiveLedState), stagedLed.ActiveLedState.Value,
                        UserReportOptions.DoNotShowToUser, $"Unable to set new ActiveLedState due to {preValEx.Message}");
                    SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, setPropertyError);
                }
            }
        }

        private void SetInactiveLedState()
        {
            if (stagedLed.InactiveLedState == null)
            {
                SetPropertyError<Led, StagedEnums.LedState?> setPropertyError = new SetPropertyError<Led, StagedEnums.LedState?>(led, nameof(led.InactiveLedState), null,
                    UserReportOptions.DoNotShowToUser, "Invalid InactiveLedState");
                SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, setPropertyError);
            }
            else
            {
                try
                {
                    // Mirrors the active-state handling, with its own error so the two states are
                    // reported separately.
                    led.InactiveLedState = SyncUtilities.ConvertStagedEnumToDOEnum<LedState, StagedEnums.LedState>(stagedLed.InactiveLedState.Value);
                }
                catch (PreValidationException preValEx)
                {
                    Log.LogError(preValEx);
                    SetPropertyError<Led, StagedEnums.LedState> setPropertyError = new SetPropertyError<Led, StagedEnums.LedState>(led, nameof(led.InactiveLedState), stagedLed.InactiveLedState.Value,
                        UserReportOptions.DoNotShowToUser, $"Unable to set new InactiveLedState due to {preValEx.Message}");
                    SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, setPropertyError);
                }
            }
        }

        private void SetLedNumberOnLink()
        {
            if (stagedLed.LedNumberOnLink == null)
            {
                SetPropertyError<Led, ushort?> setPropertyError = new SetPropertyError<Led, ushort?>(led, nameof(led.LedNumberOnLink), null,
                    UserReportOptions.DoNotShowToUser, "Invalid LedNumberOnLink");
                SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, setPropertyError);
            }
            else
            {
                // Written through SetProperty by name rather than by assignment; any exception it
                // raises is not caught here.
                led.SetProperty(nameof(led.LedNumberOnLink), stagedLed.LedNumberOnLink.Value);
            }
        }
    }
}
