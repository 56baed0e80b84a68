/*
 * Supplies lookup-based defaults for assignments in one shared singleton instance, which other
 * code reaches through Singleton<DefaultAssignableObjectValues>. GetDefaultCommandType resolves a
 * command type from a control type, a command group or a preset assignment, using dictionaries
 * that the load methods fill in. LoadDefaultControlToCommandTypes must run before any control-type
 * lookup, because it creates the dictionary that those lookups read. The scene helpers complete a
 * parameter list in place: AddMissingParameters adds any absent parameter types, and
 * SetVibrancyIfAutoVibrancyOn derives the auto-vibrancy value from the zone values in that list.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects;

public partial class DefaultAssignableObjectValues : Singleton<DefaultAssignableObjectValues>
{
    #region Default scene operations

    /// <summary>
    /// Appends one entry for each parameter type that the reference map lists for this control type
    /// and command type, but only when the list has no entry of that type yet, so existing values
    /// are never overwritten. The nested indexers throw KeyNotFoundException if either the control
    /// type or the command type is missing from the reference map.
    /// </summary>
    private void AddMissingParameters(List<ControlCommandParameterValue> result, ControlType controlType,
        AssignmentCommandType assignmentCommandType)
    {
        foreach (AssignmentCommandParameterType parameterType in
                 ControlTypeCommandTypeParameterTypeReference.Instance.ControlCommandParameterReferenceMap[
                     controlType][assignmentCommandType])
        {
            // Matches by parameter type only, so an existing entry of the same type blocks the
            // default even if its value is null.
            if (!result.Any(f => f.ParameterType == parameterType))
            {
                // Level and SwitchedLevel both start from DefaultLevelParameterValue rather
                // than from a literal.
                if (parameterType == AssignmentCommandParameterType.Level ||
                    parameterType == AssignmentCommandParameterType.SwitchedLevel)
                {
                    result.Add(new ControlCommandParameterValue(controlType, assignmentCommandType,
                        parameterType, DefaultLevelParameterValue));
                }
                else if (parameterType == AssignmentCommandParameterType.Fade ||
                         parameterType == AssignmentCommandParameterType.Delay)
                {
                    // Fade and Delay both start at 0.
                    result.Add(new ControlCommandParameterValue(controlType, assignmentCommandType,
                        parameterType, 0));
                }
                else
                {
                    // Any other parameter type gets int.MinValue.
                    result.Add(new ControlCommandParameterValue(controlType, assignmentCommandType,
                        parameterType, int.MinValue));
                }
            }
        }
    }

    /// <summary>
    /// Changes the Vibrancy entry in place and leaves every other entry unchanged. Find
    /// returns the first match or null, so when a parameter type appears more than once, only its
    /// first entry is read or written.
    /// </summary>
    private void SetVibrancyIfAutoVibrancyOn(List<ControlCommandParameterValue> result)
    {
        ControlCommandParameterValue levelParameter =
            result.Find(f => f.ParameterType == AssignmentCommandParameterType.CCT);
        ControlCommandParameterValue xParameter =
            result.Find(f => f.ParameterType == AssignmentCommandParameterType.CIE1931X);
        ControlCommandParameterValue yParameter =
            result.Find(f => f.ParameterType == AssignmentCommandParameterType.CIE1931Y);
        ControlCommandParameterValue vibrancyParameter =
            result.Find(f => f.ParameterType == AssignmentCommandParameterType.WarmDimCurveId);
        ControlCommandParameterValue autoVibrancyParameter =
            result.Find(f => f.ParameterType == AssignmentCommandParameterType.Vibrancy);

        // If there is no Vibrancy entry, the method does nothing, even when the colour values
        // are present.
        if (autoVibrancyParameter is not null)
        {
            // The optimal vibrancy is computed only when all four inputs exist. The null-forgiving
            // .Value reads still throw InvalidOperationException if one of those entries holds a
            // null ParameterValue.
            if ((levelParameter is not null) && (xParameter is not null) && (yParameter is not null) &&
                (vibrancyParameter is not null))
            {
                autoVibrancyParameter.ParameterValue = ColorConversion.GetOptimalVibrancy(
                    vibrancyParameter.ParameterValue!.Value,
                    levelParameter.ParameterValue!.Value, Utilities.ConvertFromAssignmentCommandParameterValueToCIE(
                        xParameter.ParameterValue!.Value),
                    Utilities.ConvertFromAssignmentCommandParameterValueToCIE(yParameter.ParameterValue!
                        .Value));
            }
            else
            {
                // If any of the CCT, CIE x, CIE y or warm-dim curve entries is missing, the fixed
                // value 25 is used instead.
                autoVibrancyParameter.ParameterValue = 25;
            }
        }
    }

    /// <summary>
    /// Returns the defaults for all scenes, keyed first by scene number, then by control type, then
    /// by command type.
    /// </summary>
    public Dictionary<uint, Dictionary<ControlType, Dictionary<AssignmentCommandType,
        List<ControlCommandParameterValue>>>> GetDefaultSceneInformation()
    {
        return DefaultSceneValues;
    }

    public Dictionary<ControlType, Dictionary<AssignmentCommandType, List<ControlCommandParameterValue>>>
        GetDefaultSceneInformationForGivenScene(uint sceneNumber)
    {
        // The dictionary lookup is wrapped so that an unknown scene number reaches callers as an
        // invalid-argument error instead of a KeyNotFoundException.
        try
        {
            return DefaultSceneValues[sceneNumber];
        }
        catch (KeyNotFoundException e)
        {
            // The original lookup exception is passed to the new exception along with the
            // localisable message key.
            throw new BelridorInvalidArgumentException(I18NStringKey.ASSIGNING_INVALID_SCENE_NUMBER_DEFAULT_VALUES, e);
        }
    }

    #endregion

    #region Defaults

    /// <summary>
    /// Reads the map built by LoadDefaultControlToCommandTypes and throws KeyNotFoundException for
    /// any control type it does not contain.
    /// </summary>
    public AssignmentCommandType GetDefaultCommandType(ControlType controlType)
    {
        return defaultControlToCommandType[controlType];
    }

    /// <summary>
    /// Reads defaultCommandGroupToCommandType and throws KeyNotFoundException for any group that
    /// map does not contain.
    /// </summary>
    public AssignmentCommandType GetDefaultCommandType(AssignmentCommandGroup assignmentCommandGroup)
    {
        return defaultCommandGroupToCommandType[assignmentCommandGroup];
    }

    /// <summary>
    /// A preset that already uses CF keeps CF, and any other preset takes the default for its
    /// command group. The initial Unaffected value is overwritten on both paths, so it is never
    /// returned.
    /// </summary>
    public AssignmentCommandType GetDefaultCommandType(PresetAssignment presetAssignment)
    {
        AssignmentCommandType commandType = AssignmentCommandType.Unaffected;
        if (presetAssignment.AssignmentCommandType == AssignmentCommandType.CF)
        {
            commandType = AssignmentCommandType.CF;
        }
        else
        {
            IAssignableObject assignableObject = presetAssignment.AssignableObject;
            // Only the preset's command group decides the result here, so the preset's current
            // command type is ignored.
            commandType = GetDefaultCommandType(presetAssignment.AssignmentCommandGroup);
        }

        return commandType;
    }

    // BZ 100460: Special assignment commands for Area Scenes
    public AssignmentCommandType GetDefaultCommandTypeForAreaScenes(ControlType controlType)
    {
        // These four control types always return Unaffected for area scenes. For example,
        // OpenCloseStop, whose normal default is OpenMotor, and WhiteTune, whose normal default
        // is GotoLevel, both give Unaffected.
        switch (controlType)
        {
            case ControlType.OpenCloseStop   :
            case ControlType.ReceptacleSwitch :
            case ControlType.DMX3ChannelLighting     :
            case ControlType.WhiteTune   :
                return AssignmentCommandType.Unaffected;
        }

        // Every other control type falls through to the ordinary control-type default, which can
        // throw for an unmapped type.
        return GetDefaultCommandType(controlType);
    }

    /// <summary>
    /// Reads defaultControlToCommandGroupType and throws KeyNotFoundException for any control type
    /// that map does not contain.
    /// </summary>
    public AssignmentCommandGroup GetDefaultControlToCommandGroupType(ControlType controlType)
    {
        return defaultControlToCommandGroupType[controlType];
    }

    #endregion

    #region Load Data Methods

    /// <summary>
    /// Builds the control-type map that GetDefaultCommandType(ControlType) and
    /// GetDefaultCommandTypeForAreaScenes depend on. Dictionary.Add throws ArgumentException on a
    /// repeated key, so each control type may appear only once across all the branches below.
    /// </summary>
    private void LoadDefaultControlToCommandTypes()
    {
        // A new dictionary is created on every call, which replaces any earlier map instead of
        // adding to it.
        defaultControlToCommandType = new Dictionary<ControlType, AssignmentCommandType>();

        defaultControlToCommandType.Add(ControlType.Unknown, AssignmentCommandType.Unknown);
        defaultControlToCommandType.Add(ControlType.Dimmed, AssignmentCommandType.GotoLevel);
        defaultControlToCommandType.Add(ControlType.Switched, AssignmentCommandType.GotoSwitchedLevel);
        defaultControlToCommandType.Add(ControlType.OpenCloseStop, AssignmentCommandType.OpenMotor);
        defaultControlToCommandType.Add(ControlType.FanSpeed, AssignmentCommandType.GotoSpeed);
        defaultControlToCommandType.Add(ControlType.ContactClosureMaintained, AssignmentCommandType.GoToMaintainedClosureLevel);
        defaultControlToCommandType.Add(ControlType.Qed, AssignmentCommandType.GoToShadeLevel);
        defaultControlToCommandType.Add(ControlType.AreaState, AssignmentCommandType.GotoScene);
        defaultControlToCommandType.Add(ControlType.ContactClosurePulsed, AssignmentCommandType.Pulse);
        defaultControlToCommandType.Add(ControlType.PartitionWall, AssignmentCommandType.GoToWallState);
        defaultControlToCommandType.Add(ControlType.TimeClockState, AssignmentCommandType.SetTimeClockState);
        // Several control types share one command type. AreaState and the three shade group states
        // all default to GotoScene, and Qed, QSShade and SawDust all default to GoToShadeLevel.
        defaultControlToCommandType.Add(ControlType.ShadeGroupState, AssignmentCommandType.GotoScene);
        defaultControlToCommandType.Add(ControlType.QSShade, AssignmentCommandType.GoToShadeLevel);
        defaultControlToCommandType.Add(ControlType.SawDust, AssignmentCommandType.GoToShadeLevel);
        defaultControlToCommandType.Add(ControlType.OccupancyGroup, AssignmentCommandType.SetAfterHoursState);
        defaultControlToCommandType.Add(ControlType.Hyperion, AssignmentCommandType.SetHyperionState);
        defaultControlToCommandType.Add(ControlType.AutomaticSequence, AssignmentCommandType.GoToSequenceStep);
        defaultControlToCommandType.Add(ControlType.ManualSequence, AssignmentCommandType.GoToSequenceStep);
        defaultControlToCommandType.Add(ControlType.Door, AssignmentCommandType.Open);
        defaultControlToCommandType.Add(ControlType.ReceptacleSwitch, AssignmentCommandType.GotoSwitchedLevel);
        // The lock-capable device mappings depend on the product type at the moment this method runs. Changing the
        // configuration later does not change the map until the method runs again.
        if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
        {
            // In this branch every lock-capable device maps to GotoLevelWithOptions, as 036 offers
            // it for these editions, and AlisseKeypad is added only here.
            defaultControlToCommandType.Add(ControlType.KeyPad, AssignmentCommandType.GotoLevelWithOptions);
            defaultControlToCommandType.Add(ControlType.Dimmer, AssignmentCommandType.GotoLevelWithOptions);
            defaultControlToCommandType.Add(ControlType.Switch, AssignmentCommandType.GotoLevelWithOptions);
            defaultControlToCommandType.Add(ControlType.AlisseKeypad, AssignmentCommandType.GotoLevelWithOptions);
            defaultControlToCommandType.Add(ControlType.VCRX, AssignmentCommandType.GotoLevelWithOptions);
            defaultControlToCommandType.Add(ControlType.DKP, AssignmentCommandType.GotoLevelWithOptions);
            defaultControlToCommandType.Add(ControlType.ContactClosureInterface, AssignmentCommandType.GotoLevelWithOptions);
            defaultControlToCommandType.Add(ControlType.QSSlider, AssignmentCommandType.GotoLevelWithOptions);
            defaultControlToCommandType.Add(ControlType.HWIContactClosureInput, AssignmentCommandType.GotoLevelWithOptions);
            defaultControlToCommandType.Add(ControlType.GrafikTSlider, AssignmentCommandType.GotoLevelWithOptions);
        }
        else
        {
            // The same control types map to GoToLockState here, except AlisseKeypad, which this
            // branch does not add.
            defaultControlToCommandType.Add(ControlType.KeyPad, AssignmentCommandType.GoToLockState);
            defaultControlToCommandType.Add(ControlType.Dimmer, AssignmentCommandType.GoToLockState);
            defaultControlToCommandType.Add(ControlType.Switch, AssignmentCommandType.GoToLockState);
            defaultControlToCommandType.Add(ControlType.VCRX, AssignmentCommandType.GoToLockState);
            defaultControlToCommandType.Add(ControlType.DKP, AssignmentCommandType.GoToLockState);
            defaultControlToCommandType.Add(ControlType.ContactClosureInterface, AssignmentCommandType.GoToLockState);
            defaultControlToCommandType.Add(ControlType.QSSlider, AssignmentCommandType.GoToLockState);
            defaultControlToCommandType.Add(ControlType.HWIContactClosureInput, AssignmentCommandType.GoToLockState);
            defaultControlToCommandType.Add(ControlType.GrafikTSlider, AssignmentCommandType.GoToLockState);
        }

        // Entries from here on do not depend on the product type.
        defaultControlToCommandType.Add(ControlType.DaliEmergencyTestGroup, AssignmentCommandType.StartDaliEmergencyTest);
        defaultControlToCommandType.Add(ControlType.DMX3ChannelLighting, AssignmentCommandType.GoToDMXColorLevel);
        defaultControlToCommandType.Add(ControlType.DMX1ChannelIntegration, AssignmentCommandType.GoToDMXColorLevel);
        defaultControlToCommandType.Add(ControlType.DaylightingGroup, AssignmentCommandType.SetDaylightingTSP);
        defaultControlToCommandType.Add(ControlType.Variable, AssignmentCommandType.GoToVariableState);
        defaultControlToCommandType.Add(ControlType.HeatingVentilationAirConditioning, AssignmentCommandType.UpdateHVACData);
        defaultControlToCommandType.Add(ControlType.VenetianBlind, AssignmentCommandType.GoToShadeLevelWithTilt);
        defaultControlToCommandType.Add(ControlType.VenetianShadeGroupState, AssignmentCommandType.GotoScene);
        defaultControlToCommandType.Add(ControlType.ThirdPartyDevice, AssignmentCommandType.GoToIntegrationCommand);
        defaultControlToCommandType.Add(ControlType.SoftSheerShadeGroupState, AssignmentCommandType.GotoScene);
        defaultControlToCommandType.Add(ControlType.WhiteTune, AssignmentCommandType.GotoLevel);
        defaultControlToCommandType.Add(ControlType.TemperatureSensors, AssignmentCommandType.TemperatureSensors);
        defaultControlToCommandType.Add(ControlType.Oblania, AssignmentCommandType.GoToLoadState);
        defaultControlToCommandType.Add(ControlType.DALICCTOnly, AssignmentCommandType.GoToLoadState);
        defaultControlToCommandType.Add(ControlType.WhiteTuneSmartLamp, AssignmentCommandType.GoToLoadState);
        defaultControlToCommandType.Add(ControlType.NaturalLightOptimizer, AssignmentCommandType.SetNaturalLightOptimizerEnabledState);
        defaultControlToCommandType.Add(ControlType.RentableSpace, AssignmentCommandType.UpdateRentableSpaceProperties);
        // The GoToLoadState command type is shared by four control types: Oblania,
        // DALICCTOnly, WhiteTuneSmartLamp and this one.
        defaultControlToCommandType.Add(ControlType.ColorSmartLamp, AssignmentCommandType.GoToLoadState);
    }

    #endregion
}
