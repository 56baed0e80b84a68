/*
 * Copies a staged fixture's settings onto a project Fixture in one pass, and writes only values
 * the staged side supplies that differ from what the fixture already holds. A static entry point
 * builds a short-lived instance that carries the fixture, the staged fixture and the diagnostic
 * collector. That instance applies the name, the load type and the descriptive text first, then
 * one load-type-specific group chosen from the fixture's current properties type, and finally
 * voltage and wattage. Most setters catch PreValidationException from the fixture's property
 * setter, log it and hand a SetPropertyError plus a remedy to the collector so the pass goes on.
 * Setters without that catch let any exception escape, which ends the pass and skips every later
 * setter.
 */
using System.Runtime.CompilerServices;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.FixtureSync.Recovery;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon.Recovery;
using Belridor.PCDesigner.SystemSync.StagedObjectsHelpers;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;
using static Belridor.PCDesigner.SystemSync.StagedObjectsHelpers.SyncUtilities;
using ContactClosureOutputType = Belridor.Gulliver.DomainObjects.ContactClosureOutputType;

namespace Belridor.PCDesigner.SystemSync.FixtureSync;

/// <summary>
/// This internal class is used to set the properties of a fixture with the configuration settings from a staged fixture.
/// </summary>
[BelridorLogging]
internal sealed class FixturePropertySetter
{
    /// <summary>
    /// Target of every write. Most setters read its current value first so that an assignment which
    /// would change nothing is skipped.
    /// </summary>
    private readonly Fixture fixture;
    /// <summary>
    /// Source of every value. In the guarded setters a nullable member with no value means the
    /// fixture is left exactly as it is, not cleared.
    /// </summary>
    private readonly StagedFixture stagedFixture;
    /// <summary>
    /// Receives each value the fixture rejected, as a recoverable error with its remedy. Only the
    /// catch blocks use it, so a pass with no rejections adds nothing here.
    /// </summary>
    private readonly IDiagnosticCollector diagnosticCollector;

    /// <summary>
    /// Private, so an instance exists only inside the static SetAll for one pass over one fixture
    /// and staged fixture pair. Nothing is reset afterwards and the instance is not kept.
    /// </summary>
    private FixturePropertySetter(Fixture fixture, StagedFixture stagedFixture, IDiagnosticCollector diagnosticCollector)
    {
        this.fixture = fixture;
        this.stagedFixture = stagedFixture;
        this.diagnosticCollector = diagnosticCollector;
    }

    /// <summary>
    /// Sets all properties of the fixture from the staged fixture.
    /// </summary>
    internal static void SetAll(Fixture fixture, StagedFixture stagedFixture, IDiagnosticCollector diagnosticCollector)
    {
        // A fresh instance per call keeps the three references together for the private setters,
        // so none of them needs parameters.
        FixturePropertySetter instance = new FixturePropertySetter(fixture, stagedFixture, diagnosticCollector);
        instance.SetAll();
    }

    /// <summary>
    /// The order below decides what the fixture already holds when each later value goes through
    /// the fixture's validation. Changing it can change which writes are accepted.
    /// </summary>
    private void SetAll()
    {
        // The name is written first and is the only setter here whose failure is reported silently
        // with a name-specific automatic fix.
        SetName();
        // Runs before the switch below, so the switch reads CurrentLoadTypePropertiesType from the
        // fixture after the staged load type has been written, not from its state on entry.
        SetGuiLoadType();
        SetManufacturerModel();
        SetManufacturerName();
        SetNotes();
        SetFixtureDescription();
        // Exactly one group runs. Staged values that belong to other groups are ignored even when
        // they carry values. For example, a fixture reporting Fan properties takes only HardStart
        // from its group, and any staged lamp or HVAC fields are never read.
        switch (fixture.CurrentLoadTypePropertiesType)
        {
            // Plain lighting fixtures and repeaters share the same lighting group, so any setter
            // added to that group affects both.
            case LoadTypePropertiesType.Lighting:
            case LoadTypePropertiesType.RepeaterProperties:
                SetLightingSpecificProperties();
                break;
            case LoadTypePropertiesType.ContactClosureOutput:
                SetContactClosureSpecificProperties();
                break;
            case LoadTypePropertiesType.Fan:
                SetFanSpecificProperties();
                break;
            case LoadTypePropertiesType.HeatingVentilationAirConditioning:
                SetHvacSpecificProperties();
                break;
            case LoadTypePropertiesType.HighVoltage3WireMotor:
                SetHVMotorSpecificProperties();
                break;
            // For any other properties type no group is applied and only an informational log
            // entry is written. Name, descriptive fields, voltage and wattage are still applied
            // around it.
            default:
                Log.LogInformation("We are not setting load-type-specific properties for {LoadTypeProperties}", fixture.CurrentLoadTypeProperties);
                break;
        }

        // Voltage and wattage are applied for every load type, including the default branch, and
        // only after the type-specific group has run.
        SetVoltage();
        SetFixtureWattage();
    }

    /// <summary>
    /// Lighting group. Each call reads and writes its own properties, but the order fixes what the
    /// fixture holds when later values are validated. For example, LowEnd and HighEnd are in place
    /// before AbsoluteMinimumLevel is written, and both interfaces are set before the lamp fields.
    /// </summary>
    private void SetLightingSpecificProperties()
    {
        SetBallastInterfaceInfoId();
        SetLoadInterfaceId();
        SetBlankingPulse();
        SetBlipTimeOffset();
        SetBlipWidth();
        SetElectronicBypassTime();
        SetFrequencyFiltering();
        SetLampQuantity();
        SetLampWattage();
        SetLoadInterfaceQuantity();
        SetSoftStart();
        SetPhaseControl();
        SetSlushing();
        SetSoftwarePll();
        SetVoltageCompensationAlgorithm();
        SetLowAndHighEnd();
        SetAbsoluteMinimumLevel();
        SetFixtureLampType();
        SetDimmingRange();
        SetBallastFactor();
    }

    /// <summary>
    /// Contact-closure group: pulse time, normal state, then output type. Only normal state and
    /// output type catch validation failures.
    /// </summary>
    private void SetContactClosureSpecificProperties()
    {
        SetDefaultPulseTime();
        SetNormalState();
        SetContactClosureOutputType();
    }

    /// <summary>
    /// The fan group applies a single flag, HardStart, which is copied without a HasValue guard.
    /// </summary>
    private void SetFanSpecificProperties()
    {
        SetHardStart();
    }

    /// <summary>
    /// HVAC group. The stage counts are written before the per-stage deltas, and the heat/cool
    /// setpoint difference before the four setpoint limits. Each of those later writes is therefore
    /// validated against a fixture that already holds the new counts and difference.
    /// </summary>
    private void SetHvacSpecificProperties()
    {
        SetEcoOffset();
        SetOperatingTemperatureOffset();
        SetOperatingTemperatureAnticipator();
        SetFilterChangeInterval();
        SetMaintenanceInterval();

        SetMinimumRunTime();
        SetMinimumOffTime();
        SetNumberHeatStages();
        SetNumberCoolStages();
        SetFanType();
        SetTemperatureUnit();
        SetMinimHeatCoolSetpointDifference();
        SetHeatDeltaStage1On();
        SetHeatDeltaStage2On();
        SetHeatDeltaStage3On();
        SetCoolDeltaStage1On();
        SetCoolDeltaStage2On();
        SetMinCoolSetpoint();
        SetMaxCoolSetpoint();
        SetMinHeatSetpoint();
        SetMaxHeatSetpoint();
        SetAvailableOperatingModes();
        SetAvailableFanModes();
        SetAvailableMiscFeatures();
    }

    /// <summary>
    /// Motor group. Interlock delay and jog-to-latch time catch validation failures. Jog time and
    /// time-to-off do not, so an exception from either ends the pass.
    /// </summary>
    private void SetHVMotorSpecificProperties()
    {
        SetInterlockDelay();
        SetFixtureJogTime();
        SetJogToLatchTime();
        SetTimeToOff();
    }

    #region Set Properties
    /// <summary>
    /// Unlike the other text setters there is no null guard, so a null staged name is compared and,
    /// if it differs, assigned like any other value. Equality uses string content, so an unchanged
    /// name causes no write.
    /// </summary>
    private void SetName()
    {
        if (fixture.Name == stagedFixture.Name)
        {
            return;
        }

        try
        {
            fixture.Name = stagedFixture.Name;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            // Reported with UserReportOptions.DoNotShowToUser, unlike every other setter here. It also uses
            // the ObjectSyncCommon-qualified SetPropertyError type with the fixture's property
            // name.
            ObjectSyncCommon.SetPropertyError<Fixture, string> objPropError = new ObjectSyncCommon.SetPropertyError<Fixture, string>(
                fixture,
                nameof(fixture.Name),
                stagedFixture.Name,
                UserReportOptions.DoNotShowToUser,
                "Unable to set new " + nameof(fixture.Name) + " due to " + ex.Message);

            // Unlike the leave-as-previous path used elsewhere, this hands the collector a
            // DomainObjectNameAutoFix built from the same error and asks it to add and run that
            // remedy now.
            diagnosticCollector.AddAndRunRemedyForRecoverableError(objPropError, new DomainObjectNameAutoFix<Fixture>(objPropError));
        }
    }

    /// <summary>
    /// The id is optional; with no value the current ballast interface stays.
    /// </summary>
    private void SetBallastInterfaceInfoId()
    {
        if (!stagedFixture.BallastInterfaceInfoId.HasValue)
        {
            return;
        }

        try
        {
            // The lookup sits inside the try, so a PreValidationException raised while fetching
            // the model info is caught the same way as one from the assignment.
            var ballastInterfaceModelInfo = ModelInfo.Fetch(stagedFixture.BallastInterfaceInfoId.Value);
            // Reference comparison skips the write only when the fetched object is the very
            // instance the fixture already holds. An equal but distinct instance is still
            // assigned.
            if (ReferenceEquals(fixture.BallastInterface, ballastInterfaceModelInfo))
            {
                return;
            }

            fixture.BallastInterface = ballastInterfaceModelInfo;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            // The error carries the staged numeric id as a uint, not the model info object, so the
            // reported value is the id that failed.
            var objPropError = new SetPropertyError<Fixture, uint>(
                fixture,
                nameof(fixture.BallastInterface),
                stagedFixture.BallastInterfaceInfoId.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.BallastInterfaceInfoId) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// Same lookup-and-compare as the ballast interface but with no try. A PreValidationException,
    /// or any other exception from the fetch or the assignment, escapes SetAll and stops every
    /// setter after it.
    /// </summary>
    private void SetLoadInterfaceId()
    {
        if (!stagedFixture.LoadInterfaceId.HasValue)
        {
            return;
        }

        var loadInterfaceModelInfo = ModelInfo.Fetch(stagedFixture.LoadInterfaceId.Value);
        if (ReferenceEquals(fixture.LoadInterface, loadInterfaceModelInfo))
        {
            return;
        }

        fixture.LoadInterface = loadInterfaceModelInfo;
    }

    /// <summary>
    /// The staged load type is not nullable, so it is always converted and compared. There is no
    /// catch, so a rejected conversion or assignment ends the pass before the load-type switch
    /// runs.
    /// </summary>
    private void SetGuiLoadType()
    {
        var guiLoadType = ConvertStagedEnumToDOEnum<LoadType, Belridor.PCDesigner.StagedEnums.LoadType>(stagedFixture.GuiLoadType);
        if (fixture.LoadType == guiLoadType)
        {
            return;
        }

        fixture.LoadType = guiLoadType;
    }

    /// <summary>
    /// The comparison is on nullable values, so it works before unwrapping. For example, staged 60
    /// against fixture 60 returns early, while staged 75 against fixture 60 goes on to assign 75.
    /// </summary>
    private void SetFixtureWattage()
    {
        if (!stagedFixture.FixtureWattage.HasValue || fixture.FixtureWattage == stagedFixture.FixtureWattage)
        {
            return;
        }

        try
        {
            fixture.FixtureWattage = stagedFixture.FixtureWattage.Value;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            // The staged wattage is recorded as a uint with the staged property's name in the
            // message text and the fixture's property name as the target.
            var objPropError = new SetPropertyError<Fixture, uint>(
                fixture,
                nameof(fixture.FixtureWattage),
                stagedFixture.FixtureWattage.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.FixtureWattage) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// Null means the staged side supplied no model and the fixture keeps its own. Any non-null
    /// value whose content differs from the fixture's is written.
    /// </summary>
    private void SetManufacturerModel()
    {
        if (stagedFixture.ManufacturerModel is null || fixture.ManufacturerModel == stagedFixture.ManufacturerModel)
        {
            return;
        }

        try
        {
            fixture.ManufacturerModel = stagedFixture.ManufacturerModel;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            // Records the rejected string as typed (string) with the same report option used by
            // nearly every setter in this class.
            var objPropError = new SetPropertyError<Fixture, string>(
                fixture,
                nameof(fixture.ManufacturerModel),
                stagedFixture.ManufacturerModel,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.ManufacturerModel) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// Same pattern as the manufacturer model: null skips, equal content skips, otherwise assign
    /// and catch validation failure.
    /// </summary>
    private void SetManufacturerName()
    {
        if (stagedFixture.ManufacturerName is null || fixture.ManufacturerName == stagedFixture.ManufacturerName)
        {
            return;
        }

        try
        {
            fixture.ManufacturerName = stagedFixture.ManufacturerName;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, string>(
                fixture,
                nameof(fixture.ManufacturerName),
                stagedFixture.ManufacturerName,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.ManufacturerName) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// Notes follow the text-field pattern. Null leaves existing notes in place rather than
    /// clearing them.
    /// </summary>
    private void SetNotes()
    {
        if (stagedFixture.Notes is null || fixture.Notes == stagedFixture.Notes)
        {
            return;
        }

        try
        {
            fixture.Notes = stagedFixture.Notes;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, string>(
                fixture,
                nameof(fixture.Notes),
                stagedFixture.Notes,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.Notes) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }
    
    /// <summary>
    /// The staged voltage is a raw number cast to VoltageTypes for both the comparison and the
    /// assignment. A C# enum cast does not check that the number names a defined member, so any
    /// out-of-range number reaches the fixture's setter unchanged.
    /// </summary>
    private void SetVoltage()
    {
        if (!stagedFixture.Voltage.HasValue || fixture.Voltage == (VoltageTypes)stagedFixture.Voltage.Value)
        {
            return;
        }

        try
        {
            fixture.Voltage = (VoltageTypes)stagedFixture.Voltage.Value;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            // The raw staged number, not the enum, is recorded as a uint, so the report shows the
            // value that came in.
            var objPropError = new SetPropertyError<Fixture, uint>(
                fixture,
                nameof(fixture.Voltage),
                stagedFixture.Voltage.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.Voltage) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// Description follows the text-field pattern: skip on null or on identical content, otherwise
    /// write under a validation catch.
    /// </summary>
    private void SetFixtureDescription()
    {
        if (stagedFixture.FixtureDescription is null || fixture.FixtureDescription == stagedFixture.FixtureDescription)
        {
            return;
        }

        try
        {
            fixture.FixtureDescription = stagedFixture.FixtureDescription;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, string>(
                fixture,
                nameof(fixture.FixtureDescription),
                stagedFixture.FixtureDescription,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.FixtureDescription) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// Guarded and compared like the others but with no catch. Any exception from the assignment
    /// escapes and ends the pass, which skips NormalState, ContactClosureOutputType, voltage and
    /// wattage.
    /// </summary>
    private void SetDefaultPulseTime()
    {
        if (!stagedFixture.DefaultPulseTime.HasValue || fixture.DefaultPulseTime == stagedFixture.DefaultPulseTime.Value)
        {
            return;
        }

        fixture.DefaultPulseTime = stagedFixture.DefaultPulseTime.Value;
    }

    /// <summary>
    /// There is no equality check, so whenever the staged value is present it is converted and
    /// written even if the fixture already holds the same state.
    /// </summary>
    private void SetNormalState()
    {
        if (!stagedFixture.NormalState.HasValue)
        {
            return;
        }

        try
        {
            // Both the conversion and the assignment are inside the try, so a
            // PreValidationException from either lands in the same catch.
            fixture.NormalState = ConvertStagedEnumToDOEnum<ContactNormalState, StagedEnums.ContactClosureNormalStateType>(stagedFixture.NormalState.Value);
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            // The error keeps the staged enum type, ContactClosureNormalStateType, as its value
            // type rather than the converted ContactNormalState.
            var objPropError = new SetPropertyError<Fixture, StagedEnums.ContactClosureNormalStateType>(
                fixture,
                nameof(fixture.NormalState),
                stagedFixture.NormalState.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.NormalState) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// Converts first and compares in the fixture's enum type, so the skip depends on the converted
    /// value matching, not on the staged value.
    /// </summary>
    private void SetContactClosureOutputType()
    {
        if (!stagedFixture.ContactClosureOutputType.HasValue)
        {
            return;
        }

        try
        {
            ContactClosureOutputType contactClosureOutputType = ConvertStagedEnumToDOEnum<ContactClosureOutputType, StagedEnums.ContactClosureOutputType>(stagedFixture.ContactClosureOutputType.Value);
            if (fixture.ContactClosureOutputType == contactClosureOutputType)
            {
                return;
            }

            fixture.ContactClosureOutputType = contactClosureOutputType;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            // As with the other enum setters, the recorded value is the unconverted staged enum.
            var objPropError = new SetPropertyError<Fixture, StagedEnums.ContactClosureOutputType>(
                fixture,
                nameof(fixture.ContactClosureOutputType),
                stagedFixture.ContactClosureOutputType.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.ContactClosureOutputType) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// HardStart is compared and copied without a HasValue guard and without a catch, so the staged
    /// value is always taken when it differs.
    /// </summary>
    private void SetHardStart()
    {
        if (fixture.HardStart == stagedFixture.HardStart)
        {
            return;
        }

        fixture.HardStart = stagedFixture.HardStart;
    }

    /// <summary>
    /// Converted once for the comparison and, if different, again for the assignment. Both
    /// conversions sit inside the try.
    /// </summary>
    private void SetInterlockDelay()
    {
        if (!stagedFixture.InterlockDelay.HasValue)
        {
            return;
        }

        try
        {
            InterlockDelay interlockDelayNew = ConvertStagedEnumToDOEnum<InterlockDelay, Belridor.PCDesigner.StagedEnums.InterlockDelay>(stagedFixture.InterlockDelay.Value);
            if (fixture.InterlockDelay == interlockDelayNew)
            {
                return;
            }

            fixture.InterlockDelay = ConvertStagedEnumToDOEnum<InterlockDelay, Belridor.PCDesigner.StagedEnums.InterlockDelay>(stagedFixture.InterlockDelay.Value);
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            // Records the staged InterlockDelay enum value, typed as the staged enum.
            var objPropError = new SetPropertyError<Fixture, Belridor.PCDesigner.StagedEnums.InterlockDelay>(
                fixture,
                nameof(fixture.InterlockDelay),
                stagedFixture.InterlockDelay.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.InterlockDelay) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// The staged FixtureJogTime maps onto the fixture's JogTime. There is no catch, so any
    /// exception from the assignment ends the pass and skips JogToLatchTime and TimeToOff.
    /// </summary>
    private void SetFixtureJogTime()
    {
        if (!stagedFixture.FixtureJogTime.HasValue || fixture.JogTime == stagedFixture.FixtureJogTime.Value)
        {
            return;
        }

        fixture.JogTime = stagedFixture.FixtureJogTime.Value;
    }

    /// <summary>
    /// Standard enum pattern: return on no value, convert, return on equal, assign, and report a
    /// validation failure with the staged value.
    /// </summary>
    private void SetJogToLatchTime()
    {
        if (!stagedFixture.JogToLatchTime.HasValue)
        {
            return;
        }

        try
        {
            JogToLatchTime jogToLatchTime = ConvertStagedEnumToDOEnum<JogToLatchTime, StagedEnums.JogToLatchTime>(stagedFixture.JogToLatchTime.Value);
            if (fixture.JogToLatchTime == jogToLatchTime)
            {
                return;
            }

            fixture.JogToLatchTime = jogToLatchTime;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, StagedEnums.JogToLatchTime>(
                fixture,
                nameof(fixture.JogToLatchTime),
                stagedFixture.JogToLatchTime.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.JogToLatchTime) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// Guarded by HasValue and equality but with no catch. As the last motor setter, a failure here
    /// still skips voltage and wattage.
    /// </summary>
    private void SetTimeToOff()
    {
        if (!stagedFixture.TimeToOff.HasValue || fixture.TimeToOff == stagedFixture.TimeToOff.Value)
        {
            return;
        }

        fixture.TimeToOff = stagedFixture.TimeToOff.Value;
    }

    /// <summary>
    /// Convert-then-compare enum pattern. The early return inside the try only skips the
    /// assignment; nothing is logged when values match.
    /// </summary>
    private void SetBlankingPulse()
    {
        if (!stagedFixture.BlankingPulse.HasValue)
        {
            return;
        }

        try
        {
            BlankingPulse blankingPulse = ConvertStagedEnumToDOEnum<BlankingPulse, Belridor.PCDesigner.StagedEnums.BlankingPulse>(stagedFixture.BlankingPulse.Value);
            if (fixture.BlankingPulse == blankingPulse)
            {
                return;
            }

            fixture.BlankingPulse = blankingPulse;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, Belridor.PCDesigner.StagedEnums.BlankingPulse>(
                fixture,
                nameof(fixture.BlankingPulse),
                stagedFixture.BlankingPulse.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.BlankingPulse) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// Same enum pattern. The error message names the staged property while the error targets the
    /// fixture property of the same name.
    /// </summary>
    private void SetBlipTimeOffset()
    {
        if (!stagedFixture.BlipTimeOffset.HasValue)
        {
            return;
        }

        try
        {
            BlipTimeOffset blipTimeOffset = ConvertStagedEnumToDOEnum<BlipTimeOffset, Belridor.PCDesigner.StagedEnums.BlipTimeOffset>(stagedFixture.BlipTimeOffset.Value);
            if (fixture.BlipTimeOffset == blipTimeOffset)
            {
                return;
            }

            fixture.BlipTimeOffset = blipTimeOffset;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, Belridor.PCDesigner.StagedEnums.BlipTimeOffset>(
                fixture,
                nameof(fixture.BlipTimeOffset),
                stagedFixture.BlipTimeOffset.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.BlipTimeOffset) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// Same enum pattern for blip width, reported with the staged BlipWidth value.
    /// </summary>
    private void SetBlipWidth()
    {
        if (!stagedFixture.BlipWidth.HasValue)
        {
            return;
        }

        try
        {
            BlipWidth blipWidth = ConvertStagedEnumToDOEnum<BlipWidth, Belridor.PCDesigner.StagedEnums.BlipWidth>(stagedFixture.BlipWidth.Value);
            if (fixture.BlipWidth == blipWidth)
            {
                return;
            }

            fixture.BlipWidth = blipWidth;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, Belridor.PCDesigner.StagedEnums.BlipWidth>(
                fixture,
                nameof(fixture.BlipWidth),
                stagedFixture.BlipWidth.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.BlipWidth) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// Copied when present and different, with no catch, so an exception here ends the pass and
    /// skips the remaining lighting setters plus voltage and wattage.
    /// </summary>
    private void SetElectronicBypassTime()
    {
        if (!stagedFixture.ElectronicBypassTime.HasValue || fixture.ElectronicBypassTime == stagedFixture.ElectronicBypassTime.Value)
        {
            return;
        }

        fixture.ElectronicBypassTime = stagedFixture.ElectronicBypassTime.Value;
    }

    /// <summary>
    /// Same convert, compare and assign enum pattern, with the validation catch covering the
    /// conversion too.
    /// </summary>
    private void SetFrequencyFiltering()
    {
        if (!stagedFixture.FrequencyFiltering.HasValue)
        {
            return;
        }

        try
        {
            FrequencyFiltering frequencyFiltering = ConvertStagedEnumToDOEnum<FrequencyFiltering, Belridor.PCDesigner.StagedEnums.FrequencyFiltering>(stagedFixture.FrequencyFiltering.Value);
            if (fixture.FrequencyFiltering == frequencyFiltering)
            {
                return;
            }

            fixture.FrequencyFiltering = frequencyFiltering;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, Belridor.PCDesigner.StagedEnums.FrequencyFiltering>(
                fixture,
                nameof(fixture.FrequencyFiltering),
                stagedFixture.FrequencyFiltering.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.FrequencyFiltering) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// Nullable comparison as in SetFixtureWattage. For example, staged 2 against fixture 2 returns
    /// early, while staged 4 against fixture 2 writes 4.
    /// </summary>
    private void SetLampQuantity()
    {
        if (!stagedFixture.LampQuantity.HasValue || fixture.LampQuantity == stagedFixture.LampQuantity)
        {
            return;
        }

        try
        {
            fixture.LampQuantity = stagedFixture.LampQuantity.Value;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            // The staged quantity is recorded as a uint.
            var objPropError = new SetPropertyError<Fixture, uint>(
                fixture,
                nameof(fixture.LampQuantity),
                stagedFixture.LampQuantity.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.LampQuantity) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// Compares against the unwrapped staged value and writes it under a validation catch.
    /// </summary>
    private void SetLampWattage()
    {
        if (!stagedFixture.LampWattage.HasValue || fixture.LampWattage == stagedFixture.LampWattage.Value)
        {
            return;
        }

        try
        {
            fixture.LampWattage = stagedFixture.LampWattage.Value;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, uint>(
                fixture,
                nameof(fixture.LampWattage),
                stagedFixture.LampWattage.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.LampWattage) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// Copied when present and different, with no catch.
    /// </summary>
    private void SetLoadInterfaceQuantity()
    {
        if (!stagedFixture.LoadInterfaceQuantity.HasValue || fixture.LoadInterfaceQuantity == stagedFixture.LoadInterfaceQuantity.Value)
        {
            return;
        }

        fixture.LoadInterfaceQuantity = stagedFixture.LoadInterfaceQuantity.Value;
    }

    /// <summary>
    /// Like HardStart, there is no HasValue guard; the staged flag is compared and copied directly,
    /// with no catch.
    /// </summary>
    private void SetSoftStart()
    {
        if (fixture.SoftStart == stagedFixture.SoftStart)
        {
            return;
        }

        fixture.SoftStart = stagedFixture.SoftStart;
    }

    /// <summary>
    /// Enum pattern: the converted value decides both the skip and the write.
    /// </summary>
    private void SetPhaseControl()
    {
        if (!stagedFixture.PhaseControl.HasValue)
        {
            return;
        }

        try
        {
            PhaseControl phaseControl = ConvertStagedEnumToDOEnum<PhaseControl, Belridor.PCDesigner.StagedEnums.PhaseControl>(stagedFixture.PhaseControl.Value);
            if (fixture.PhaseControl == phaseControl)
            {
                return;
            }

            fixture.PhaseControl = phaseControl;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, Belridor.PCDesigner.StagedEnums.PhaseControl>(
                fixture,
                nameof(fixture.PhaseControl),
                stagedFixture.PhaseControl.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.PhaseControl) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// Enum pattern, reported with the staged Slushing value.
    /// </summary>
    private void SetSlushing()
    {
        if (!stagedFixture.Slushing.HasValue)
        {
            return;
        }

        try
        {
            Slushing slushing = ConvertStagedEnumToDOEnum<Slushing, Belridor.PCDesigner.StagedEnums.Slushing>(stagedFixture.Slushing.Value);
            if (fixture.Slushing == slushing)
            {
                return;
            }

            fixture.Slushing = slushing;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, Belridor.PCDesigner.StagedEnums.Slushing>(
                fixture,
                nameof(fixture.Slushing),
                stagedFixture.Slushing.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.Slushing) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// Enum pattern, reported with the staged SoftwarePll value.
    /// </summary>
    private void SetSoftwarePll()
    {
        if (!stagedFixture.SoftwarePll.HasValue)
        {
            return;
        }

        try
        {
            SoftwarePll softwarePll = ConvertStagedEnumToDOEnum<SoftwarePll, Belridor.PCDesigner.StagedEnums.SoftwarePll>(stagedFixture.SoftwarePll.Value);
            if (fixture.SoftwarePll == softwarePll)
            {
                return;
            }

            fixture.SoftwarePll = softwarePll;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, Belridor.PCDesigner.StagedEnums.SoftwarePll>(
                fixture,
                nameof(fixture.SoftwarePll),
                stagedFixture.SoftwarePll.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.SoftwarePll) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// Copied when present and different, with no catch; any exception ends the pass.
    /// </summary>
    private void SetVoltageCompensationAlgorithm()
    {
        if (!stagedFixture.VoltageCompensationAlgorithm.HasValue || fixture.VoltageCompensationAlgorithm == stagedFixture.VoltageCompensationAlgorithm.Value)
        {
            return;
        }

        fixture.VoltageCompensationAlgorithm = stagedFixture.VoltageCompensationAlgorithm.Value;
    }

    // High End and Low End
    private void SetLowAndHighEnd()
    {
        // Both ends must be staged or neither is written. For example, a staged LowEnd of 10 with
        // no HighEnd returns here and leaves both ends of the fixture unchanged.
        if (!stagedFixture.LowEnd.HasValue || !stagedFixture.HighEnd.HasValue)
        {
            return;
        }

        // HighEnd is written before LowEnd, so when LowEnd is validated the fixture already holds
        // the new HighEnd, or the old one if that write was rejected.
        try
        {
            if (fixture.HighEnd != stagedFixture.HighEnd.Value)
            {
                fixture.HighEnd = stagedFixture.HighEnd.Value;
            }
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            // The error message includes the fixture's Id rather than a property name and is built
            // by interpolation.
            var objPropError = new SetPropertyError<Fixture, ushort>(
                fixture,
                nameof(fixture.HighEnd),
                stagedFixture.HighEnd.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                $"Unable to set new HighEnd to Fixture: {fixture.Id} due to {ex.Message}");

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }

        // A separate try, so a rejected HighEnd does not stop the LowEnd write, and each failure
        // is recorded as its own error.
        try
        {
            if (fixture.LowEnd != stagedFixture.LowEnd.Value)
            {
                fixture.LowEnd = stagedFixture.LowEnd.Value;
            }
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, ushort>(
                fixture,
                nameof(fixture.LowEnd),
                stagedFixture.LowEnd.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                $"Unable to set new LowEnd to Fixture: {fixture.Id} due to {ex.Message}");

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// The guard uses a nullable comparison, so a missing value or a value equal to the fixture's
    /// returns early.
    /// </summary>
    private void SetAbsoluteMinimumLevel()
    {
        if (!stagedFixture.AbsoluteMinimumLevel.HasValue || fixture.AbsoluteMinimumLevel == stagedFixture.AbsoluteMinimumLevel)
        {
            return;
        }

        try
        {
            fixture.AbsoluteMinimumLevel = stagedFixture.AbsoluteMinimumLevel.Value;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            // Uses the ObjectSyncCommon-qualified error type with the staged byte value.
            var objPropError = new ObjectSyncCommon.SetPropertyError<Fixture, byte>(
                fixture,
                nameof(fixture.AbsoluteMinimumLevel),
                stagedFixture.AbsoluteMinimumLevel.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.AbsoluteMinimumLevel) + " due to " + ex.Message);

            // Instead of the leave-as-previous path, this adds the error together with an
            // AbsoluteMinimumLevelAutoFix built from it and runs that remedy at once.
            diagnosticCollector.AddAndRunRemedyForRecoverableError(objPropError, new AbsoluteMinimumLevelAutoFix(objPropError));
        }
    }

    /// <summary>
    /// Enum pattern for the lamp type. The staged LampType is converted to the fixture's LampType
    /// before comparing.
    /// </summary>
    private void SetFixtureLampType()
    {
        if (!stagedFixture.FixtureLampType.HasValue)
        {
            return;
        }

        try
        {
            LampType lampType = ConvertStagedEnumToDOEnum<LampType, Belridor.PCDesigner.StagedEnums.LampType>(stagedFixture.FixtureLampType.Value);
            if (fixture.FixtureLampType == lampType)
            {
                return;
            }

            fixture.FixtureLampType = lampType;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            // Records the staged lamp type enum, not the converted one.
            var objPropError = new SetPropertyError<Fixture, StagedEnums.LampType>(
                fixture,
                nameof(fixture.FixtureLampType),
                stagedFixture.FixtureLampType.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.FixtureLampType) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// Enum pattern that maps the staged DimmingRange onto the fixture's DimmingRangeType.
    /// </summary>
    private void SetDimmingRange()
    {
        if (!stagedFixture.DimmingRange.HasValue)
        {
            return;
        }

        try
        {
            DimmingRangeType dimmingRangeType = ConvertStagedEnumToDOEnum<DimmingRangeType, Belridor.PCDesigner.StagedEnums.DimmingRangeType>(stagedFixture.DimmingRange.Value);
            if (fixture.DimmingRange == dimmingRangeType)
            {
                return;
            }

            fixture.DimmingRange = dimmingRangeType;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, Belridor.PCDesigner.StagedEnums.DimmingRangeType>(
                fixture,
                nameof(fixture.DimmingRange),
                stagedFixture.DimmingRange.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.DimmingRange) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// Ballast factor is compared against the unwrapped value and recorded as a long when rejected.
    /// </summary>
    private void SetBallastFactor()
    {
        if (!stagedFixture.BallastFactor.HasValue || fixture.BallastFactor == stagedFixture.BallastFactor.Value)
        {
            return;
        }

        try
        {
            fixture.BallastFactor = stagedFixture.BallastFactor.Value;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, long>(
                fixture,
                nameof(fixture.BallastFactor),
                stagedFixture.BallastFactor.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.BallastFactor) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// EcoOffset is compared and written as is and reported as a byte on failure.
    /// </summary>
    private void SetEcoOffset()
    {
        if (!stagedFixture.EcoOffset.HasValue || fixture.EcoOffset == stagedFixture.EcoOffset.Value)
        {
            return;
        }

        try
        {
            fixture.EcoOffset = stagedFixture.EcoOffset.Value;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, byte>(
                fixture,
                nameof(fixture.EcoOffset),
                stagedFixture.EcoOffset.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.EcoOffset) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// The staged value passes through GetSByteValueFromProperty inside the try, so a
    /// PreValidationException from that conversion is caught too. The comparison uses the converted
    /// value.
    /// </summary>
    private void SetOperatingTemperatureOffset()
    {
        if (!stagedFixture.OperatingTemperatureOffset.HasValue)
        {
            return;
        }

        try
        {
            var newOperatingTemperatureOffset = GetSByteValueFromProperty(stagedFixture.OperatingTemperatureOffset.Value);
            if (fixture.OperatingTemperatureOffset == newOperatingTemperatureOffset)
            {
                return;
            }

            fixture.OperatingTemperatureOffset = newOperatingTemperatureOffset;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            // The raw staged value, not the converted one, is recorded as a uint.
            var objPropError = new SetPropertyError<Fixture, uint>(
                fixture,
                nameof(fixture.OperatingTemperatureOffset),
                stagedFixture.OperatingTemperatureOffset.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.OperatingTemperatureOffset) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// Same conversion, comparison and report as the operating temperature offset, applied to the
    /// anticipator.
    /// </summary>
    private void SetOperatingTemperatureAnticipator()
    {
        if (!stagedFixture.OperatingTemperatureAnticipator.HasValue)
        {
            return;
        }

        try
        {
            var newOperatingTemperatureAnticipator = GetSByteValueFromProperty(stagedFixture.OperatingTemperatureAnticipator.Value);
            if (fixture.OperatingTemperatureAnticipator == newOperatingTemperatureAnticipator)
            {
                return;
            }

            fixture.OperatingTemperatureAnticipator = newOperatingTemperatureAnticipator;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, uint>(
                fixture,
                nameof(fixture.OperatingTemperatureAnticipator),
                stagedFixture.OperatingTemperatureAnticipator.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.OperatingTemperatureAnticipator) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// Copied when present and different; a rejected value is recorded as a ushort.
    /// </summary>
    private void SetFilterChangeInterval()
    {
        if (!stagedFixture.FilterChangeInterval.HasValue || fixture.FilterChangeInterval == stagedFixture.FilterChangeInterval.Value)
        {
            return;
        }

        try
        {
            fixture.FilterChangeInterval = stagedFixture.FilterChangeInterval.Value;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, ushort>(
                fixture,
                nameof(fixture.FilterChangeInterval),
                stagedFixture.FilterChangeInterval.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.FilterChangeInterval) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// Same as the filter change interval, for the maintenance interval.
    /// </summary>
    private void SetMaintenanceInterval()
    {
        if (!stagedFixture.MaintenanceInterval.HasValue || fixture.MaintenanceInterval == stagedFixture.MaintenanceInterval.Value)
        {
            return;
        }

        try
        {
            fixture.MaintenanceInterval = stagedFixture.MaintenanceInterval.Value;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, ushort>(
                fixture,
                nameof(fixture.MaintenanceInterval),
                stagedFixture.MaintenanceInterval.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.MaintenanceInterval) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// Copied when present and different; a rejected value is recorded as a byte.
    /// </summary>
    private void SetMinimumRunTime()
    {
        if (!stagedFixture.MinimumRunTime.HasValue || fixture.MinimumRunTime == stagedFixture.MinimumRunTime.Value)
        {
            return;
        }

        try
        {
            fixture.MinimumRunTime = stagedFixture.MinimumRunTime.Value;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, byte>(
                fixture,
                nameof(fixture.MinimumRunTime),
                stagedFixture.MinimumRunTime.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.MinimumRunTime) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// Same pattern as the minimum run time.
    /// </summary>
    private void SetMinimumOffTime()
    {
        if (!stagedFixture.MinimumOffTime.HasValue || fixture.MinimumOffTime == stagedFixture.MinimumOffTime.Value)
        {
            return;
        }

        try
        {
            fixture.MinimumOffTime = stagedFixture.MinimumOffTime.Value;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, byte>(
                fixture,
                nameof(fixture.MinimumOffTime),
                stagedFixture.MinimumOffTime.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.MinimumOffTime) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// Written before the stage deltas in the HVAC group, so those deltas are validated against
    /// this count.
    /// </summary>
    private void SetNumberHeatStages()
    {
        if (!stagedFixture.NumberHeatStages.HasValue || fixture.NumberHeatStages == stagedFixture.NumberHeatStages.Value)
        {
            return;
        }

        try
        {
            fixture.NumberHeatStages = stagedFixture.NumberHeatStages.Value;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, byte>(
                fixture,
                nameof(fixture.NumberHeatStages),
                stagedFixture.NumberHeatStages.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.NumberHeatStages) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// Written before the cool stage deltas for the same reason as the heat stage count.
    /// </summary>
    private void SetNumberCoolStages()
    {
        if (!stagedFixture.NumberCoolStages.HasValue || fixture.NumberCoolStages == stagedFixture.NumberCoolStages.Value)
        {
            return;
        }

        try
        {
            fixture.NumberCoolStages = stagedFixture.NumberCoolStages.Value;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, byte>(
                fixture,
                nameof(fixture.NumberCoolStages),
                stagedFixture.NumberCoolStages.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.NumberCoolStages) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// The staged HvacFanType is converted to the fixture's FanType; the staged enum is what a
    /// failure records.
    /// </summary>
    private void SetFanType()
    {
        if (!stagedFixture.FanType.HasValue)
        {
            return;
        }

        try
        {
            FanType fanType = ConvertStagedEnumToDOEnum<FanType, Belridor.PCDesigner.StagedEnums.HvacFanType>(stagedFixture.FanType.Value);
            if (fixture.FanType == fanType)
            {
                return;
            }

            fixture.FanType = fanType;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, Belridor.PCDesigner.StagedEnums.HvacFanType>(
                fixture,
                nameof(fixture.FanType),
                stagedFixture.FanType.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.FanType) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// The staged MinimHeatCoolSetpointDifference is written to the fixture's
    /// SetPointHeatCoolDelta, under the odd staged name as it stands. It runs before the four
    /// setpoint limits.
    /// </summary>
    private void SetMinimHeatCoolSetpointDifference()
    {
        if (!stagedFixture.MinimHeatCoolSetpointDifference.HasValue || fixture.SetPointHeatCoolDelta == stagedFixture.MinimHeatCoolSetpointDifference.Value)
        {
            return;
        }

        try
        {
            fixture.SetPointHeatCoolDelta = stagedFixture.MinimHeatCoolSetpointDifference.Value;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, byte>(
                fixture,
                nameof(fixture.SetPointHeatCoolDelta),
                stagedFixture.MinimHeatCoolSetpointDifference.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.MinimHeatCoolSetpointDifference) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// Per-stage delta: copied when present and different, and reported as a byte on failure. The
    /// heat stage count is already written at this point.
    /// </summary>
    private void SetHeatDeltaStage1On()
    {
    if (!stagedFixture.HeatDeltaStage1On.HasValue || fixture.HeatDeltaStage1On == stagedFixture.HeatDeltaStage1On.Value)
        {
            return;
        }

        try
        {
            fixture.HeatDeltaStage1On = stagedFixture.HeatDeltaStage1On.Value;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, byte>(
                fixture,
                nameof(fixture.HeatDeltaStage1On),
                stagedFixture.HeatDeltaStage1On.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.HeatDeltaStage1On) + " due to " + ex.Message);
            
            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// Same pattern for the second heat stage.
    /// </summary>
    private void SetHeatDeltaStage2On()
    {
    if (!stagedFixture.HeatDeltaStage2On.HasValue || fixture.HeatDeltaStage2On == stagedFixture.HeatDeltaStage2On.Value)
        {
            return;
        }

        try
        {
            fixture.HeatDeltaStage2On = stagedFixture.HeatDeltaStage2On.Value;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, byte>(
                fixture,
                nameof(fixture.HeatDeltaStage2On),
                stagedFixture.HeatDeltaStage2On.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.HeatDeltaStage2On) + " due to " + ex.Message);
            
            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// Same pattern for the third heat stage.
    /// </summary>
    private void SetHeatDeltaStage3On()
    {
    if (!stagedFixture.HeatDeltaStage3On.HasValue || fixture.HeatDeltaStage3On == stagedFixture.HeatDeltaStage3On.Value)
        {
            return;
        }

        try
        {
            fixture.HeatDeltaStage3On = stagedFixture.HeatDeltaStage3On.Value;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, byte>(
                fixture,
                nameof(fixture.HeatDeltaStage3On),
                stagedFixture.HeatDeltaStage3On.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.HeatDeltaStage3On) + " due to " + ex.Message);
            
            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// Same pattern for the first cool stage. The cool stage count is already written at this
    /// point.
    /// </summary>
    private void SetCoolDeltaStage1On()
    {
    if (!stagedFixture.CoolDeltaStage1On.HasValue || fixture.CoolDeltaStage1On == stagedFixture.CoolDeltaStage1On.Value)
        {
            return;
        }

        try
        {
            fixture.CoolDeltaStage1On = stagedFixture.CoolDeltaStage1On.Value;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, byte>(
                fixture,
                nameof(fixture.CoolDeltaStage1On),
                stagedFixture.CoolDeltaStage1On.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.CoolDeltaStage1On) + " due to " + ex.Message);
            
            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// Same pattern for the second cool stage.
    /// </summary>
    private void SetCoolDeltaStage2On()
    {
    if (!stagedFixture.CoolDeltaStage2On.HasValue || fixture.CoolDeltaStage2On == stagedFixture.CoolDeltaStage2On.Value)
        {
            return;
        }

        try
        {
            fixture.CoolDeltaStage2On = stagedFixture.CoolDeltaStage2On.Value;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, byte>(
                fixture,
                nameof(fixture.CoolDeltaStage2On),
                stagedFixture.CoolDeltaStage2On.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.CoolDeltaStage2On) + " due to " + ex.Message);
            
            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// The comparison happens in the staged integer format: the fixture's double is converted with
    /// ConvertToQ87Format and compared with the staged value. This avoids comparing doubles and
    /// skips the write when both encode the same setpoint.
    /// </summary>
    private void SetMinCoolSetpoint()
    {
        if (!stagedFixture.MinCoolSetpointQ87DegF.HasValue || fixture.MinCoolSetpoint.ConvertToQ87Format() == stagedFixture.MinCoolSetpointQ87DegF.Value)
        {
            return;
        }

        try
        {
            // The staged value is cast to ushort and then converted back to the fixture's double
            // representation before assignment.
            fixture.MinCoolSetpoint = ((ushort)stagedFixture.MinCoolSetpointQ87DegF.Value).ConvertValueFromQ87FormatToDouble();
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            // The staged encoded value is recorded as a short, and the message names the fixture
            // property rather than the staged one.
            var objPropError = new SetPropertyError<Fixture, short>(
                fixture,
                nameof(fixture.MinCoolSetpoint),
                stagedFixture.MinCoolSetpointQ87DegF.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(fixture.MinCoolSetpoint) + " due to " + ex.Message);
            
            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// Same encoded comparison and conversion as MinCoolSetpoint, for the upper cool limit.
    /// </summary>
    private void SetMaxCoolSetpoint()
    {
        if (!stagedFixture.MaxCoolSetpointQ87DegF.HasValue || fixture.MaxCoolSetpoint.ConvertToQ87Format() == stagedFixture.MaxCoolSetpointQ87DegF.Value)
        {
            return;
        }

        try
        {
            fixture.MaxCoolSetpoint = ((ushort)stagedFixture.MaxCoolSetpointQ87DegF.Value).ConvertValueFromQ87FormatToDouble();
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, short>(
                fixture,
                nameof(fixture.MaxCoolSetpoint),
                stagedFixture.MaxCoolSetpointQ87DegF.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(fixture.MaxCoolSetpoint) + " due to " + ex.Message);
            
            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// Same encoded comparison and conversion, for the lower heat limit.
    /// </summary>
    private void SetMinHeatSetpoint()
    {
        if (!stagedFixture.MinHeatSetpointQ87DegF.HasValue || fixture.MinHeatSetpoint.ConvertToQ87Format() == stagedFixture.MinHeatSetpointQ87DegF.Value)
        {
            return;
        }

        try
        {
            fixture.MinHeatSetpoint = ((ushort)stagedFixture.MinHeatSetpointQ87DegF.Value).ConvertValueFromQ87FormatToDouble();
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, short>(
                fixture,
                nameof(fixture.MinHeatSetpoint),
                stagedFixture.MinHeatSetpointQ87DegF.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(fixture.MinHeatSetpoint) + " due to " + ex.Message);
            
            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// Same encoded comparison and conversion, for the upper heat limit. It is the last setpoint
    /// written in the HVAC group.
    /// </summary>
    private void SetMaxHeatSetpoint()
    {
        if (!stagedFixture.MaxHeatSetpointQ87DegF.HasValue || fixture.MaxHeatSetpoint.ConvertToQ87Format() == stagedFixture.MaxHeatSetpointQ87DegF.Value)
        {
            return;
        }

        try
        {
            fixture.MaxHeatSetpoint = ((ushort)stagedFixture.MaxHeatSetpointQ87DegF.Value).ConvertValueFromQ87FormatToDouble();
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, short>(
                fixture,
                nameof(fixture.MaxHeatSetpoint),
                stagedFixture.MaxHeatSetpointQ87DegF.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(fixture.MaxHeatSetpoint) + " due to " + ex.Message);
            
            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// The staged TemperatureUnit maps onto the fixture's TemperatureUnits property, and is
    /// converted before comparing.
    /// </summary>
    private void SetTemperatureUnit()
    {
        if (!stagedFixture.TemperatureUnit.HasValue)
        {
            return;
        }

        try
        {
            TemperatureUnitType temperatureUnitType = ConvertStagedEnumToDOEnum<TemperatureUnitType, StagedEnums.TemperatureUnitType>(stagedFixture.TemperatureUnit.Value);
            if (fixture.TemperatureUnits == temperatureUnitType)
            {
                return;
            }

            fixture.TemperatureUnits = temperatureUnitType;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, StagedEnums.TemperatureUnitType>(
                fixture,
                nameof(fixture.TemperatureUnits),
                stagedFixture.TemperatureUnit.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.TemperatureUnit) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// Converts the staged OperatingModes to the fixture's OperatingModes and writes it only when
    /// it differs. The whole value is compared and replaced at once.
    /// </summary>
    private void SetAvailableOperatingModes()
    {
        if (!stagedFixture.AvailableOperatingModes.HasValue)
        {
            return;
        }

        try
        {
            OperatingModes operatingModes = ConvertStagedEnumToDOEnum<OperatingModes, StagedEnums.OperatingModes>(stagedFixture.AvailableOperatingModes.Value);
            if (fixture.AvailableOperatingModes == operatingModes)
            {
                return;
            }

            fixture.AvailableOperatingModes = operatingModes;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, StagedEnums.OperatingModes>(
                fixture,
                nameof(fixture.AvailableOperatingModes),
                stagedFixture.AvailableOperatingModes.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.AvailableOperatingModes) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// The staged AvailableFanModes (HvacFanSpeeds) is converted to FanSpeeds and written to the
    /// fixture's AvailableFanSpeeds.
    /// </summary>
    private void SetAvailableFanModes()
    {
        if (!stagedFixture.AvailableFanModes.HasValue)
        {
            return;
        }

        try
        {
            FanSpeeds fanSpeeds = ConvertStagedEnumToDOEnum<FanSpeeds, StagedEnums.HvacFanSpeeds>(stagedFixture.AvailableFanModes.Value);
            if (fixture.AvailableFanSpeeds == fanSpeeds)
            {
                return;
            }

            fixture.AvailableFanSpeeds = fanSpeeds;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, StagedEnums.HvacFanSpeeds>(
                fixture,
                nameof(fixture.AvailableFanSpeeds),
                stagedFixture.AvailableFanModes.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.AvailableFanModes) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// The staged AvailableMiscFeatures (HvacMiscModes) is converted to MiscModes and written to
    /// the fixture's AvailableMiscModes. It is the last HVAC setter before voltage and wattage.
    /// </summary>
    private void SetAvailableMiscFeatures()
    {
        if (!stagedFixture.AvailableMiscFeatures.HasValue)
        {
            return;
        }

        try
        {
            MiscModes miscModes = ConvertStagedEnumToDOEnum<MiscModes, StagedEnums.HvacMiscModes>(stagedFixture.AvailableMiscFeatures.Value);
            if (fixture.AvailableMiscModes == miscModes)
            {
                return;
            }

            fixture.AvailableMiscModes = miscModes;
        }
        catch (PreValidationException ex)
        {
            Log.LogError(ex);
            var objPropError = new SetPropertyError<Fixture, StagedEnums.HvacMiscModes>(
                fixture,
                nameof(fixture.AvailableMiscModes),
                stagedFixture.AvailableMiscFeatures.Value,
                UserReportOptions.ShowAsNeedsUserAction,
                "Unable to set new " + nameof(stagedFixture.AvailableMiscFeatures) + " due to " + ex.Message);

            diagnosticCollector.AddRecoverableErrorWithLeaveAsPreviousValueRemedy(objPropError);
        }
    }

    /// <summary>
    /// Static and read on each use, returning BelridorLogging's logger for this class. Every
    /// setter's catch writes its exception through it, and the load-type switch logs through it
    /// too.
    /// </summary>
    private static ILogger<FixturePropertySetter> Log
    {
        get
        {
            return BelridorLogging<FixturePropertySetter>.Log;
        }
    }

    #endregion
}
