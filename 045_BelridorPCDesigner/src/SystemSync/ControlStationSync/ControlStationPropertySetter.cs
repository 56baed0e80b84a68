/*
 * Copies a staged control station's values onto its live station, one property at a time, and
 * reports each value it cannot apply to the diagnostic collector instead of stopping. SetAll
 * builds a one-shot instance holding the live station, its staged counterpart and the collector,
 * and SetProperties then runs a fixed list of setters, so a problem in one setter does not block
 * the others. Nulls and pre-validation failures become recoverable errors that leave the old value
 * in place, while any other exception escapes to the caller.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon.Recovery;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using Belridor.PCDesigner.SystemSync.StagedObjectsHelpers;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.SystemSync.ControlStationSync;

[BelridorLogging]
internal class ControlStationPropertySetter
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    private readonly ControlStation controlStation;
    private readonly StagedControlStation stagedControlStation;
    private readonly IDiagnosticCollector diagnosticCollector;

    /// <summary>
    /// Private, so every instance comes from SetAll and lives for a single pass.
    /// </summary>
    private ControlStationPropertySetter(ControlStation controlStation,
        StagedControlStation stagedControlStation,
        IDiagnosticCollector diagnosticCollector)
    {
        this.controlStation = controlStation;
        this.stagedControlStation = stagedControlStation;
        this.diagnosticCollector = diagnosticCollector;
    }

    internal static void SetAll(ControlStation controlStation,
        StagedControlStation stagedControlStation,
        IDomainObjectLoader domainObjectLoader,
        IDiagnosticCollector diagnosticCollector)
    {
        ControlStationPropertySetter setter = new(controlStation, stagedControlStation,
            diagnosticCollector
        );
        setter.SetProperties();
    }

    private void SetProperties()
    {
        SetColorInfo();
        SetHasTranslucentCover();
        SetUsePicoPedestal();
        SetPicoAdapterKitRequired();
        SetBoxNumber();
        SetShadeGroupCount();
        SetName();
    }

    private void SetName()
    {
        // Equal names need no work and raise no error.
        if (controlStation.Name == stagedControlStation.Name)
        {
            return;
        }

        try
        {
            // Only a station created in this sync takes the staged name; for an existing station a
            // differing name is reported as a recoverable error, and the current name stays.
            if (stagedControlStation.IsNewObject)
            {
                controlStation.Name = stagedControlStation.Name;
            }
            else
            {
                var error = new CannotSyncWithNewFramework(controlStation, nameof(controlStation.Name), stagedControlStation.Name);
                diagnosticCollector.AddRecoverableError(error);
            }
        }
        catch (Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException ex)
        {
            Log.LogError(ex);

            // A rejected name is logged and reported with a name auto-fix remedy, which the
            // collector runs straight away.
            var error = new SetPropertyError<ControlStation, string>(controlStation, nameof(controlStation.Name), stagedControlStation.Name, UserReportOptions.ShowAsNeedsUserAction, ex.Message);
            diagnosticCollector.AddAndRunRemedyForRecoverableError(error, new DomainObjectNameAutoFix<ControlStation>(error));
        }
    }


    private void SetShadeGroupCount()
    {
        // A missing count is reported, and the method returns before assigning, so the station
        // keeps its previous count; past this check the int cast cannot fail.
        if (stagedControlStation.ShadeGroupCount == null)
        {
            var error = new SetPropertyError<ControlStation, int?>(controlStation, "ShadeGroupCount", null, UserReportOptions.ShowAsNeedsUserAction, "Null Shade Group Count");
            SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, error);
            return;
        }

        controlStation.ShadeGroupCount = (int)stagedControlStation.ShadeGroupCount;
    }

    private void SetBoxNumber()
    {
        if (stagedControlStation.BoxNumber == null)
        {
            // Same null rule as the shade group count: report the error and keep the existing box
            // number.
            var error = new SetPropertyError<ControlStation, string?>(controlStation, nameof(controlStation.BoxNumber), null, UserReportOptions.ShowAsNeedsUserAction, "Null Box Number");
            SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, error);
            return;
        }

        try
        {
            controlStation.BoxNumber = stagedControlStation.BoxNumber;
        }
        catch (Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException ex)
        {
            string propertyName = nameof(controlStation.BoxNumber);
            // The rejection message is carried inside the error text, and the box number stays as
            // it was.
            var error = new SetPropertyError<ControlStation, string?>(controlStation, propertyName, stagedControlStation.BoxNumber, UserReportOptions.ShowAsNeedsUserAction, $"Unable to set new {propertyName} due to {ex.Message}");
            SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, error);
        }
    }

    /// <summary>
    /// The three flag setters copy their value with no check and no error path, unlike the nullable
    /// properties.
    /// </summary>
    private void SetPicoAdapterKitRequired()
    {
        controlStation.PicoAdapterKitRequired = stagedControlStation.PicoAdapterKitRequired;
    }

    private void SetUsePicoPedestal()
    {
        controlStation.UsePicoPedestal = stagedControlStation.UsePicoPedestal;
    }

    private void SetHasTranslucentCover()
    {
        controlStation.HasTranslucentCover = stagedControlStation.HasTranslucentCover;
    }

    private void SetColorInfo()
    {
        // Both null and 0 count as no colour: with ColorInfoId 0 the error is recorded and
        // ColorInfo.Fetch is never called.
        if (stagedControlStation.ColorInfoId == null || stagedControlStation.ColorInfoId == 0)
        {
            var error = new SetPropertyError<ControlStation, ColorInfo?>(controlStation, nameof(controlStation.ColorInfo), null, UserReportOptions.ShowAsNeedsUserAction, "Invalid color info id");
            SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, error);
            return;
        }

        try
        {
            // Only PreValidationException is handled here; any other exception from the fetch or
            // the assignment leaves SetAll and reaches the syncer's catch-all.
            controlStation.ColorInfo = ColorInfo.Fetch((uint)stagedControlStation.ColorInfoId);
        }
        catch (Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException ex)
        {
            Log.LogError(ex);

            var error = new SetPropertyError<ControlStation, uint>(controlStation, nameof(controlStation.ColorInfo), (uint)stagedControlStation.ColorInfoId, UserReportOptions.ShowAsNeedsUserAction, $"Unable to set new color info due to {ex.Message}");
            SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, error);
        }
    }
}
