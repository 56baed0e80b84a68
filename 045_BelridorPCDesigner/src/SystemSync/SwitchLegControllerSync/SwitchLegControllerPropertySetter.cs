/*
 * Copies the values of a staged switch-leg controller onto a live SwitchLegController, one
 * property at a time in a fixed order. The last step writes the daylighting design type onto the
 * controller's assigned switch leg. Nullable staged values that are null leave the live property
 * untouched. A PreValidationException on output number, accessory control type or dimming curve
 * type is logged and becomes a recoverable SetPropertyError, so later properties are still set.
 * Any other exception leaves SetAll and stops the remaining setters.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSync.StagedObjectsHelpers;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.SwitchLegControllerSync;

[BelridorLogging]
internal sealed class SwitchLegControllerPropertySetter
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    private readonly SwitchLegController switchLegController;
    private readonly StagedSwitchLegController stagedSwitchLegController;
    private readonly IDiagnosticCollector diagnosticCollector;

    private SwitchLegControllerPropertySetter(
        SwitchLegController switchLegController,
        StagedSwitchLegController stagedSwitchLegController,
        IDiagnosticCollector diagnosticCollector)
    {
        this.switchLegController = switchLegController;
        this.stagedSwitchLegController = stagedSwitchLegController;
        this.diagnosticCollector = diagnosticCollector;
    }

    /// <summary>
    /// Builds a fresh instance for each call, so no state carries over between controllers. Both
    /// the creator, after binding a found controller, and the controller syncer, after fetching one
    /// by id, come through here.
    /// </summary>
    public static void SetAll(SwitchLegController switchLeg, StagedSwitchLegController stagedSwitchLeg, IDiagnosticCollector diagnosticCollector)
    {
        var propertySetter = new SwitchLegControllerPropertySetter(switchLeg, stagedSwitchLeg, diagnosticCollector);
        propertySetter.SetProperties();
    }

    private void SetProperties()
    {
        SetOutputNumber();
        SetAccessoryControlType();
        SetIsSpare();
        SetIsInvalidLoadInterfaceSolution();
        SetDimmingCurveType();
        SetDaylightingDesignType(switchLegController.AssignedSwitchLeg, stagedSwitchLegController);
    }

    private void SetOutputNumber()
    {
        if(stagedSwitchLegController.OutputNumber != null)
        {
            try
            {
                // The staged output number is a uint and is converted to a short here. If a
                // PreValidationException is thrown at this point, the assignment below never runs
                // and the controller keeps its current number.
                var outputNumber = SyncUtilities.GetShortValueFromProperty(stagedSwitchLegController.OutputNumber.Value);
                switchLegController.OutputNumber = outputNumber;
            }
            catch (PreValidationException preValidationException)
            {
                Log.LogError(preValidationException);

                // The error carries the property name, the raw staged uint and the exception text.
                // It is reported as essential only when nothing else failed, and it is filed with
                // the leave-as-previous-value remedy.
                var setPropertyError = new SetPropertyError<SwitchLegController, uint>(
                    switchLegController,
                    nameof(switchLegController.OutputNumber),
                    stagedSwitchLegController.OutputNumber.Value,
                    UserReportOptions.ShowAsNeedsUserAction,
                    preValidationException.Message
                );

                SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(
                    diagnosticCollector,
                    setPropertyError
                );
            }
        }
    }

    private void SetAccessoryControlType()
    {
        if (stagedSwitchLegController.AccessoryControlType == null)
        {
            return;
        }

        try
        {
            // The staged and domain enums are separate types. A PreValidationException from
            // converting or assigning is handled below with a message that names the property.
            switchLegController.AccessoryControlType = SyncUtilities.ConvertStagedEnumToDOEnum<Gulliver.InfoObjects.ModelInfo.AccessoryControlType, StagedEnums.AccessoryControlType>(stagedSwitchLegController.AccessoryControlType.Value);
        }
        catch (PreValidationException preValidationException)
        {
            Log.LogError(preValidationException);

            var setPropertyError = new SetPropertyError<SwitchLegController, StagedEnums.AccessoryControlType>(
                switchLegController,
                nameof(switchLegController.AccessoryControlType),
                stagedSwitchLegController.AccessoryControlType.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new AccessoryControlType due to " + preValidationException.Message
            );

            SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(
                diagnosticCollector,
                setPropertyError
            );
        }
    }

    private void SetIsSpare()
    {
        // IsSpare is not nullable on the staged object, so it is always copied, unlike the other
        // properties here.
        switchLegController.IsSpare = stagedSwitchLegController.IsSpare;
    }

    private void SetIsInvalidLoadInterfaceSolution()
    {
        // A null staged flag keeps the controller's current value.
        if (stagedSwitchLegController.IsInvalidLoadInterfaceSolution == null)
        {
            return;
        }

        switchLegController.IsInvalidLoadInterfaceSolution = stagedSwitchLegController.IsInvalidLoadInterfaceSolution.Value;
    }
    private void SetDimmingCurveType()
    {
        if (stagedSwitchLegController.DimmingCurveType == null)
        {
            return;
        }

        try
        {
            // Handled like AccessoryControlType, with the same prefixed message and the
            // EssentialIfNoOtherErrors report level.
            switchLegController.DimmingCurveType = SyncUtilities.ConvertStagedEnumToDOEnum<DimmingCurveType, StagedEnums.DimmingCurveType>(stagedSwitchLegController.DimmingCurveType.Value);
        }
        catch (PreValidationException preValidationException)
        {
            Log.LogError(preValidationException);

            var setPropertyError = new SetPropertyError<SwitchLegController, StagedEnums.DimmingCurveType>(
                switchLegController,
                nameof(switchLegController.DimmingCurveType),
                stagedSwitchLegController.DimmingCurveType.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new DimmingCurveType due to " + preValidationException.Message
            );

            SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(
                diagnosticCollector,
                setPropertyError
            );
        }
    }

    /// <summary>
    /// Writes to the switch leg assigned to the controller, not to the controller itself. It does
    /// nothing when either argument is null, for example when the controller has no assigned switch
    /// leg. No exception is caught here, so a failed conversion leaves SetAll and goes to the
    /// caller's catch.
    /// </summary>
    internal static void SetDaylightingDesignType(SwitchLeg switchLeg, StagedSwitchLegController stagedSwitchLegController)
    {
        if (stagedSwitchLegController != null && switchLeg != null)
        {
            switchLeg.DaylightingDesignType = SyncUtilities.ConvertStagedEnumToDOEnum<DaylightingDesignType, StagedEnums.DaylightingDesignType>(stagedSwitchLegController.DaylightingDesignType);
        }
    }
}
