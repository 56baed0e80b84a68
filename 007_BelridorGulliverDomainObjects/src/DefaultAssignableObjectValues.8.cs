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
                // LEVEL and RED_GREEN_LED_STATE both start from DefaultLevelParameterValue rather
                // than from a literal.
                if (parameterType == AssignmentCommandParameterType.Level ||
                    parameterType == AssignmentCommandParameterType.RED_GREEN_LED_STATE)
                {
                    result.Add(new ControlCommandParameterValue(controlType, assignmentCommandType,
                        parameterType, DefaultLevelParameterValue));
                }
                else if (parameterType == AssignmentCommandParameterType.LINEAR_EDGE ||
                         parameterType == AssignmentCommandParameterType.REVERSE_LINEAR_EDGE)
                {
                    // Both edge parameter types start at 0.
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
    /// Changes the AUTO_VIBRANCY entry in place and leaves every other entry unchanged. Find
    /// returns the first match or null, so when a parameter type appears more than once, only its
    /// first entry is read or written.
    /// </summary>
    private void SetVibrancyIfAutoVibrancyOn(List<ControlCommandParameterValue> result)
    {
        ControlCommandParameterValue levelParameter =
            result.Find(f => f.ParameterType == AssignmentCommandParameterType.ZONE_LEVEL);
        ControlCommandParameterValue xParameter =
            result.Find(f => f.ParameterType == AssignmentCommandParameterType.ZONE_X);
        ControlCommandParameterValue yParameter =
            result.Find(f => f.ParameterType == AssignmentCommandParameterType.ZONE_Y);
        ControlCommandParameterValue vibrancyParameter =
            result.Find(f => f.ParameterType == AssignmentCommandParameterType.BASE_AUTO_VIBRANCY);
        ControlCommandParameterValue autoVibrancyParameter =
            result.Find(f => f.ParameterType == AssignmentCommandParameterType.AutoVibrancy);

        // If there is no AUTO_VIBRANCY entry, the method does nothing, even when the zone values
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
                // If any of the zone level, X, Y or base vibrancy entries is missing, the fixed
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
    /// command group. The initial ON_OFF value is overwritten on both paths, so it is never
    /// returned.
    /// </summary>
    public AssignmentCommandType GetDefaultCommandType(PresetAssignment presetAssignment)
    {
        AssignmentCommandType commandType = AssignmentCommandType.ON_OFF;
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
        // These four relay control types always return ON_OFF for area scenes. For example,
        // HIGHLOWAREARELAYCONTROL, whose normal default is RELAY, and MEDIUMLOWRELAYSPRINGING,
        // whose normal default is CCI, both give ON_OFF.
        switch (controlType)
        {
            case ControlType.HIGHLOWAREARELAYCONTROL   :
            case ControlType.MEDIUMLOWAREARELAYCONTROL :
            case ControlType.HIGHLOWRELAYSPRINGING     :
            case ControlType.MEDIUMLOWRELAYSPRINGING   :
                return AssignmentCommandType.ON_OFF;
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

        defaultControlToCommandType.Add(ControlType.Button, AssignmentCommandType.BUTTON);
        defaultControlToCommandType.Add(ControlType.MOMENTARYCONTACTCLOSURE, AssignmentCommandType.CCI);
        defaultControlToCommandType.Add(ControlType.MaintainedContactClosure, AssignmentCommandType.CCO);
        defaultControlToCommandType.Add(ControlType.HIGHLOWAREARELAYCONTROL, AssignmentCommandType.RELAY);
        defaultControlToCommandType.Add(ControlType.SPECTRUMTUNINGCONTROL, AssignmentCommandType.SPECTRUM);
        defaultControlToCommandType.Add(ControlType.PHANTOMHIGHLOWPREFERENCE, AssignmentCommandType.PREFERENCE);
        defaultControlToCommandType.Add(ControlType.STEPPEDLEVELINGSWITCH, AssignmentCommandType.LED);
        defaultControlToCommandType.Add(ControlType.Dimming, AssignmentCommandType.DIMMING);
        defaultControlToCommandType.Add(ControlType.ONOFFFADING, AssignmentCommandType.ON_OFF_FADING);
        defaultControlToCommandType.Add(ControlType.QUICKPATCH, AssignmentCommandType.COMPOSITE);
        defaultControlToCommandType.Add(ControlType.COMPOSITESCENECONTROL, AssignmentCommandType.COMPOSITE_SCENE);
        // Several control types share one command type. HIGHLOWRELAY, ROLLERSHADE and PHANTOMRELAY
        // all default to DIMMING, and LED, PICO_LED_TRIGGER and STEPPEDLEVELINGSWITCH all default
        // to LED.
        defaultControlToCommandType.Add(ControlType.HIGHLOWRELAY, AssignmentCommandType.DIMMING);
        defaultControlToCommandType.Add(ControlType.LED, AssignmentCommandType.LED);
        defaultControlToCommandType.Add(ControlType.PICO_LED_TRIGGER, AssignmentCommandType.LED);
        defaultControlToCommandType.Add(ControlType.KELVIN, AssignmentCommandType.KELVIN);
        defaultControlToCommandType.Add(ControlType.LED_FADE, AssignmentCommandType.LED_FADE);
        defaultControlToCommandType.Add(ControlType.OccupancySensor, AssignmentCommandType.OCCUPANCY);
        defaultControlToCommandType.Add(ControlType.SUNNYSIDEMODEINPUT, AssignmentCommandType.OCCUPANCY);
        defaultControlToCommandType.Add(ControlType.PSMODEOUTPUT, AssignmentCommandType.PS_MODE);
        defaultControlToCommandType.Add(ControlType.MEDIUMLOWAREARELAYCONTROL, AssignmentCommandType.CCO);
        // The fan mappings depend on the product type at the moment this method runs. Changing the
        // configuration later does not change the map until the method runs again.
        if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
        {
            // In this branch every fan-like and external-load control type maps to RA3_FAN, and
            // CEILINGFANCONTROL is added only here.
            defaultControlToCommandType.Add(ControlType.HVACFANCONTROL, AssignmentCommandType.RA3_FAN);
            defaultControlToCommandType.Add(ControlType.RA3EXTERNALHVACFANCONTROL, AssignmentCommandType.RA3_FAN);
            defaultControlToCommandType.Add(ControlType.Fan, AssignmentCommandType.RA3_FAN);
            defaultControlToCommandType.Add(ControlType.CEILINGFANCONTROL, AssignmentCommandType.RA3_FAN);
            defaultControlToCommandType.Add(ControlType.FLOORINGRADIANTHEATINGFANCONTROL, AssignmentCommandType.RA3_FAN);
            defaultControlToCommandType.Add(ControlType.QS_FAN, AssignmentCommandType.RA3_FAN);
            defaultControlToCommandType.Add(ControlType.QS_EXTERNAL_FAN, AssignmentCommandType.RA3_FAN);
            defaultControlToCommandType.Add(ControlType.QS_EXTERNAL_LOAD_RELAY, AssignmentCommandType.RA3_FAN);
            defaultControlToCommandType.Add(ControlType.RA2EXTERNALLOADCONTROL, AssignmentCommandType.RA3_FAN);
            defaultControlToCommandType.Add(ControlType.RA2ECOEXTERNALLOADCONTROL, AssignmentCommandType.RA3_FAN);
        }
        else
        {
            // The same control types map to FAN here, except CEILINGFANCONTROL, which this branch
            // does not add.
            defaultControlToCommandType.Add(ControlType.HVACFANCONTROL, AssignmentCommandType.FAN);
            defaultControlToCommandType.Add(ControlType.RA3EXTERNALHVACFANCONTROL, AssignmentCommandType.FAN);
            defaultControlToCommandType.Add(ControlType.Fan, AssignmentCommandType.FAN);
            defaultControlToCommandType.Add(ControlType.FLOORINGRADIANTHEATINGFANCONTROL, AssignmentCommandType.FAN);
            defaultControlToCommandType.Add(ControlType.QS_FAN, AssignmentCommandType.FAN);
            defaultControlToCommandType.Add(ControlType.QS_EXTERNAL_FAN, AssignmentCommandType.FAN);
            defaultControlToCommandType.Add(ControlType.QS_EXTERNAL_LOAD_RELAY, AssignmentCommandType.FAN);
            defaultControlToCommandType.Add(ControlType.RA2EXTERNALLOADCONTROL, AssignmentCommandType.FAN);
            defaultControlToCommandType.Add(ControlType.RA2ECOEXTERNALLOADCONTROL, AssignmentCommandType.FAN);
        }

        // Entries from here on do not depend on the product type.
        defaultControlToCommandType.Add(ControlType.HVAC_FLOORING_RADIANT_HEATING_CONTROL, AssignmentCommandType.FLOORING);
        defaultControlToCommandType.Add(ControlType.HIGHLOWRELAYSPRINGING, AssignmentCommandType.LOAD_RELAY);
        defaultControlToCommandType.Add(ControlType.LOADRELAY, AssignmentCommandType.LOAD_RELAY);
        defaultControlToCommandType.Add(ControlType.HVACMULTIZONE_CONTROL_BUFFER, AssignmentCommandType.HVACMULTIZONE);
        defaultControlToCommandType.Add(ControlType.HVACMINIZONE_CONTROL_BUFFER, AssignmentCommandType.HVACMINIZONE);
        defaultControlToCommandType.Add(ControlType.HVACSINGLEZONECOMSWITCH_CONTROL_BUFFER, AssignmentCommandType.HVACSINGLEZONECOMSWITCH);
        defaultControlToCommandType.Add(ControlType.HVACSINGLEZONECONTROL_CONTROL_BUFFER, AssignmentCommandType.HVACSINGLEZONE);
        defaultControlToCommandType.Add(ControlType.RollerShade, AssignmentCommandType.DIMMING);
        defaultControlToCommandType.Add(ControlType.Privacy, AssignmentCommandType.PRIVACY);
        defaultControlToCommandType.Add(ControlType.PHANTOMRELAY, AssignmentCommandType.DIMMING);
        defaultControlToCommandType.Add(ControlType.MEDIUMLOWRELAYSPRINGING, AssignmentCommandType.CCI);
        defaultControlToCommandType.Add(ControlType.POWER, AssignmentCommandType.POWER);
        defaultControlToCommandType.Add(ControlType.OLED_BUTTON_EX, AssignmentCommandType.OLED_BUTTON);
        defaultControlToCommandType.Add(ControlType.SCALABLE_MULTI_BUTTON, AssignmentCommandType.OLED_BUTTON);
        defaultControlToCommandType.Add(ControlType.LED_FADE_2LEVEL, AssignmentCommandType.OLED_BUTTON);
        defaultControlToCommandType.Add(ControlType.SPECIALPATCH, AssignmentCommandType.SPECIAL_PATCH);
        defaultControlToCommandType.Add(ControlType.BALLASTTRIM, AssignmentCommandType.TRIM);
        // The OLED_BUTTON command type is shared by four control types: OLED_BUTTON_EX,
        // SCALABLE_MULTI_BUTTON, LED_FADE_2LEVEL and this one.
        defaultControlToCommandType.Add(ControlType.RS_FOUR_WAY_SWITCH_5_BUTTON, AssignmentCommandType.OLED_BUTTON);
    }

    #endregion
}
