/*
 * Copies one staged zone's values onto a zone in the model, in a fixed order: name, description,
 * raise/lower configuration, integration id, zone number and exposure. Each setter deals with its
 * own failure by recording a recoverable error, often running an automatic fix straight away, so
 * one rejected value does not stop the properties after it. The three fields hold the only shared
 * state and are fixed for the life of one instance. Both the update path of the zone syncer and
 * the foster-area fix that adds a zone call SetAll.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon.Recovery;
using Belridor.PCDesigner.SystemSync.StagedObjectsHelpers;
using Belridor.PCDesigner.SystemSync.ZoneSync.ZonePropertyRecovery;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.ZoneSync;

[BelridorLogging]
internal sealed class ZonePropertySetter
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    private readonly Zone zone;
    private readonly StagedZone stagedZone;
    private readonly IDiagnosticCollector diagnosticCollector;

    private ZonePropertySetter(Zone zone, StagedZone stagedZone, IDiagnosticCollector diagnosticCollector)
    {
        this.zone = zone;
        this.stagedZone = stagedZone;
        this.diagnosticCollector = diagnosticCollector;
    }

    /// <summary>
    /// Builds a single-use setter and applies every property, so callers never keep an instance.
    /// </summary>
    public static void SetAll(Zone zone, StagedZone stagedZone, IDiagnosticCollector diagnosticCollector)
    {
        var zoneSetter = new ZonePropertySetter(zone, stagedZone, diagnosticCollector);

        zoneSetter.SetProperties();
    }

    /// <summary>
    /// Each setter catches its own failures, so later setters still run when an earlier one is
    /// rejected.
    /// </summary>
    private void SetProperties()
    {
        SetName();
        SetDescription();
        SetRaiseLowerConfiguration();
        SetIntegrationId();
        SetZoneNumber();
        SetIsZoneExposed();
    }

    /// <summary>
    /// Valid staged values are cast straight onto the zone. Null or undefined values go through the
    /// error-and-autofix path instead, and the zone's current value is not assigned here.
    /// </summary>
    private void SetRaiseLowerConfiguration()
    {
        if (EnumValueInRange())
        {
            zone.RaiseLowerConfiguration = (RaiseLowerConfiguration)stagedZone.RaiseLowerConfiguration!;
        }
        else
        {
            SetRaiseLowerConfigurationToDefault();
        }
    }

    /// <summary>
    /// Returns false when the staged value is null, or when it is an integer the enum does not
    /// define.
    /// </summary>
    private bool EnumValueInRange()
    {
        if (stagedZone.RaiseLowerConfiguration.HasValue)
        {
            return Enum.IsDefined(typeof(RaiseLowerConfiguration), ((int)stagedZone.RaiseLowerConfiguration));
        }
        return false;
    }

    private void SetRaiseLowerConfigurationToDefault()
    {
        // A null staged value is recorded as 0, so the error always carries a concrete enum value,
        // even one outside the defined range.
        var rasieLowerConfig = (int)(stagedZone.RaiseLowerConfiguration ?? 0);

        var error = new SetPropertyError<Zone, RaiseLowerConfiguration>(
            zone,
            nameof(zone.RaiseLowerConfiguration),
            (RaiseLowerConfiguration)rasieLowerConfig,
            UserReportOptions.DoNotShowToUser,
            "RaiseLowerConfiguration is invalid or null");

        // The error is logged only, and RaiseLowerConfigAutoFix is handed that error to run
        // straight away.
        diagnosticCollector.AddAndRunRemedyForRecoverableError(
            error,
            new RaiseLowerConfigAutoFix(error));
    }

    private void SetDescription()
    {
        // The zone may reject the description during pre-validation. Only that exception is
        // caught, and any other exception reaches the caller.
        try
        {
            zone.ZoneDescription = stagedZone.ZoneDesc;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);

            var error = new SetPropertyError<Zone, string>(
                    zone,
                    nameof(zone.ZoneDescription),
                    stagedZone.ZoneDesc,
                    UserReportOptions.DoNotShowToUser,
                    ex.Message);

            diagnosticCollector.AddAndRunRemedyForRecoverableError(
                error,
                new ZoneDescriptionAutoFix(error));
        }
    }

    private void SetName()
    {
        // An unchanged name is skipped early, so an existing zone whose name already matches
        // records no error.
        if (zone.Name == stagedZone.Name)
        {
            return;
        }

        try
        {
            // Only a newly created zone takes the staged name. For an existing zone a different
            // name is recorded as a CannotSyncWithNewFramework error, and the zone keeps its
            // current name.
            if (stagedZone.IsNewObject)
            {
                zone.Name = stagedZone.Name;
            }
            else
            {
                var error = new CannotSyncWithNewFramework(zone, nameof(zone.Name), stagedZone.Name);

                diagnosticCollector.AddRecoverableError(error);
            }
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);

            var error = new SetPropertyError<Zone, string>(
                zone,
                nameof(zone.Name),
                stagedZone.Name,
                UserReportOptions.DoNotShowToUser,
                ex.Message);

            // A rejected name is passed to DomainObjectNameAutoFix, which runs at once on the same
            // error.
            diagnosticCollector.AddAndRunRemedyForRecoverableError(
                error,
                new DomainObjectNameAutoFix<Zone>(error));
        }
    }

    private void SetIntegrationId()
    {
        // Null, unchanged and zero ids are all skipped. For example, staged 0 against a zone
        // holding 5 leaves 5 in place with no error.
        if (stagedZone.IntegrationId == null || stagedZone.IntegrationId == zone.IntegrationId
            || stagedZone.IntegrationId!.Value == 0)
        {
            return;
        }

        try
        {
            var integrationIdManager = IntegrationIdManager.GetManager();
            // The assignment sits between BeginEdit and EndEdit on the integration id manager. If
            // it fails, EndEdit is skipped and the catch cancels the edit instead.
            integrationIdManager.BeginEdit();

            zone.IntegrationId = stagedZone.IntegrationId;

            integrationIdManager.EndEdit();
        }
        catch (Exception ex)
        {
            OnErrorUpdatingIntegrationID(ex);
        }
    }

    private void OnErrorUpdatingIntegrationID(Exception ex)
    {
        Log.LogError(ex);

        // The manager is fetched again because the one used in SetIntegrationId is local to that
        // method.
        var integrationIdManager = IntegrationIdManager.GetManager();
        integrationIdManager.CancelEdit();

        // This error uses LogAndPopup, so the user is told as well as the log, and the zone keeps
        // its previous id.
        var error = new SetPropertyError<Zone, uint?>(zone, nameof(zone.IntegrationId), stagedZone.IntegrationId,
                                    UserReportOptions.ShowAsNeedsUserAction,
                                    $"Unable to set new IntegrationId due to {ex.Message}");

        SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, error);
    }

    private void SetZoneNumber()
    {
        uint? newValue = stagedZone.ZoneNumber;
        // Equal values, including both being null, need no change.
        if (newValue == zone.ZoneNumber)
        {
            return;
        }

        // A missing staged number cannot be assigned, so it is reported with a remedy that leaves
        // the current number in place.
        if (newValue is null)
        {
            var error = new SetPropertyError<Zone, uint?>(
                zone,
                nameof(zone.ZoneNumber),
                null,
                UserReportOptions.ShowAsNeedsUserAction,
                "Invalid ZoneNumber");

            SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, error);
        }
        else
        {
            try
            {
                zone.ZoneNumber = newValue.Value;
            }
            catch (PreValidationException ex)
            {
                Log.LogError(ex);

                // The null case is handled above, so in this branch the non-null assertion on the
                // staged number holds.
                var error = new SetPropertyError<Zone, uint>(
                    zone,
                    nameof(zone.ZoneNumber),
                    stagedZone.ZoneNumber!.Value,
                    UserReportOptions.ShowAsNeedsUserAction,
                    $"Unable to set new ZoneNumber due to {ex.Message}");

                SyncUtilities.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(diagnosticCollector, error);
            }
        }
    }

    private void SetIsZoneExposed()
    {
        // The staged flag maps directly to one of two configurations. This is the only setter with
        // no error handling.
        zone.ZoneConfiguration = stagedZone.IsZoneExposed ? ZoneConfigurations.ZoneExposed : ZoneConfigurations.Unknown;
    }
}
