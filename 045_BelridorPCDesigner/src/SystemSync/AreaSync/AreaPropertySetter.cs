/*
 * Copies a staged cloud area's name, sort order and occupancy control onto a local Area. SetAll
 * creates a short-lived instance that holds the area, the staged data and the collector, so the
 * three private setters can share them. It then runs the setters in a fixed order. Each setter
 * catches only PreValidationException, logs it and records a recoverable error with a remedy, so
 * one rejected value does not stop the others. Any other exception propagates to the caller.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon.Recovery;
using Belridor.PCDesigner.SystemSync.StagedObjectsHelpers;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.AreaSync;

[BelridorLogging]
internal sealed class AreaPropertySetter
{
    private readonly Area area;
    private readonly StagedCloudArea stagedArea;
    private readonly IDiagnosticCollector diagnosticCollector;

    private AreaPropertySetter(
        Area area,
        StagedCloudArea stagedArea,
        IDiagnosticCollector diagnosticCollector
    )
    {
        this.area = area;
        this.stagedArea = stagedArea;
        this.diagnosticCollector = diagnosticCollector;
    }

    private static ILogger<AreaPropertySetter> Log => BelridorLogging<AreaPropertySetter>.Log;

    public static void SetAll(
        Area area,
        StagedCloudArea stagedArea,
        IDiagnosticCollector diagnosticCollector
    )
    {
        var setter = new AreaPropertySetter(area, stagedArea, diagnosticCollector);
        setter.SetProperties();
    }

    private void SetProperties()
    {
        SetName();
        SetSortOrder();
        SetOccupancyControlType();
    }

    private void SetName()
    {
        // Unchanged names are skipped, so a name that already matches can never raise an error.
        if (area.Name == stagedArea.Name)
        {
            return;
        }

        try
        {
            area.Name = stagedArea.Name;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var error = new SetPropertyError<Area, string>(
                area,
                nameof(Area.Name),
                stagedArea.Name,
                UserReportOptions.ShowAsNeedsUserAction,
                ex.Message
            );

            // The name gets DomainObjectNameAutoFix as its remedy, passed to the collector
            // together with the error. The other two properties use the leave-as-previous-value
            // remedy.
            diagnosticCollector.AddAndRunRemedyForRecoverableError(
                error,
                new DomainObjectNameAutoFix<Area>(error)
            );
        }
    }

    private void SetSortOrder()
    {
        if (stagedArea.SortOrder == area.SortOrder)
        {
            return;
        }

        try
        {
            area.SortOrder = stagedArea.SortOrder;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);

            // The message wraps the validation text, for example "Unable to set new SortOrder due
            // to <exception message>".
            var error = new SetPropertyError<Area, int>(
                area,
                nameof(area.SortOrder),
                stagedArea.SortOrder,
                UserReportOptions.ShowAsNeedsUserAction,
                $"Unable to set new {nameof(area.SortOrder)} due to {ex.Message}"
            );

            SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(
                diagnosticCollector,
                error
            );
        }
    }

    private void SetOccupancyControlType()
    {
        // Unlike name and sort order, this property has no equality check and is assigned on every
        // call.
        try
        {
            // Null or empty staged text maps to NoControl. Any other text goes through
            // ConvertStringToDOEnum, and exceptions from that call other than
            // PreValidationException are not caught here.
            if (string.IsNullOrEmpty(stagedArea.OccupancyControlType))
            {
                area.AreaOccupancyControlType = Area.OccupancyControlType.None;
            }
            else
            {
                area.AreaOccupancyControlType = SyncUtilities.ConvertStringToDOEnum<
                    Area.OccupancyControlType
                >(stagedArea.OccupancyControlType);
            }
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);

            var error = new SetPropertyError<Area, string>(
                area,
                nameof(area.AreaOccupancyControlType),
                stagedArea.OccupancyControlType,
                UserReportOptions.ShowAsNeedsUserAction,
                ex.Message
            );

            SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(
                diagnosticCollector,
                error
            );
        }
    }
}
