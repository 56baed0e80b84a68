/*
 * Converts typed assignment parameter text into the stored integer for each parameter type, and
 * fills the color-fixture fields of a scene or preset assignment from its command parameters. The
 * static converter first maps fixed words (percent, default, none, last) straight to values. It
 * then strips "%", "SCENE" and "°" marks, parses the rest in the current culture and applies
 * per-type ranges, throwing PreValidationException for bad input or returning oldValue when
 * nothing applies. Heat and cool setpoint updates consult the zone's fixture to keep the pair
 * valid before writing both to the PresetAssignment together. The remaining members build display
 * strings for level and locked-level choices and flag shade tilt values above the soft-sheer
 * limit.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews;

public partial class PresetAssignmentModelView : DomainObjectModelViewBase, IParentModelViewType<PresetModelView, Preset>,
    IParentModelViewType<SceneModelView, Scene>
{
    /// <summary>
    /// Parses the text entered for one parameter type into its stored integer. Returns oldValue for
    /// types not handled below, and for text that matches no rule in a case that ends in break.
    /// </summary>
    public static int ConvertAssignmentCommandParameterTextToValue(
        AssignmentCommandParameterType assignmentCommandParameterType, 
        string assignmentCommandParameterText, 
        int oldValue)
    {
        // Stays 0 when TryParse fails, and the setpoint and EcoSchedule cases below then use that
        // 0 as the value.
        double parameterValue = 0.0;
        // The localized keywords are compared with the whole text, using current-culture,
        // case-insensitive matching.
        var percentString = ProjectModelView.GetI18NString(I18NStringKey.Percent);
        var percentageString = ProjectModelView.GetI18NString(I18NStringKey.Percentage);
        var defaultString = ProjectModelView.GetI18NString(I18NStringKey.Default);
        var noneString = ProjectModelView.GetI18NString(I18NStringKey.None);
        var lastString = ProjectModelView.GetI18NString(I18NStringKey.Last);
        var unaffectedString = ProjectModelView.GetI18NString(I18NStringKey.Unaffected);

        // Entering just the localized word for percent selects 100 for every type except shade
        // level, where that word falls through to the parsing below.
        var valueIsPercentage = assignmentCommandParameterType != AssignmentCommandParameterType.BelridorShadeLevel 
                                && (string.Compare(assignmentCommandParameterText, percentString, StringComparison.CurrentCultureIgnoreCase) == 0 
                                    || string.Compare(assignmentCommandParameterText, percentageString, StringComparison.CurrentCultureIgnoreCase) == 0);

        if (valueIsPercentage)
        {
            return 100;
        }

        // Default, None and Last all store 0, whatever the parameter type.
        if (string.Compare(assignmentCommandParameterText, defaultString, StringComparison.CurrentCultureIgnoreCase) == 0 
            || string.Compare(assignmentCommandParameterText, noneString, StringComparison.CurrentCultureIgnoreCase) == 0 
            || string.Compare(assignmentCommandParameterText, lastString, StringComparison.CurrentCultureIgnoreCase) == 0)
        {
            return 0;
        }

        if (assignmentCommandParameterText.IndexOf('%') > -1)
        {
            // Drops the percent sign and anything after it, so "50%" becomes "50".
            assignmentCommandParameterText = assignmentCommandParameterText.Remove(assignmentCommandParameterText.IndexOf('%')).Trim();
        }

        if (assignmentCommandParameterText.ToUpper().IndexOf("SCENE") > -1)
        {
            // Removes only the first "SCENE" found case-insensitively, so "Scene 3" becomes "3".
            assignmentCommandParameterText = assignmentCommandParameterText.Remove(assignmentCommandParameterText.ToUpper().IndexOf("SCENE"), 5).Trim();
        }

        if (assignmentCommandParameterText.IndexOf('°') > -1)
        {
            // Cuts at the degree sign, so "72°F" becomes "72" before parsing.
            assignmentCommandParameterText = assignmentCommandParameterText.Remove(assignmentCommandParameterText.IndexOf('°')).Trim();
        }

        // AllowDecimalPoint alone rejects signs, thousands separators and surrounding spaces, so
        // "-5" leaves valueIsDecimal false.
        var valueIsDecimal = double.TryParse(assignmentCommandParameterText, NumberStyles.AllowDecimalPoint, I18NManager.CurrentCulture, out parameterValue);

        switch (assignmentCommandParameterType)
        {
            case AssignmentCommandParameterType.BelridorLevel:
            case AssignmentCommandParameterType.LEDRevealPercent:
            case AssignmentCommandParameterType.SetLEDFadePercentage:
                // Only whole numbers from 0 to 100 are accepted; "50.5" parses but fails the cast
                // check and reaches the range error below.
                if (valueIsDecimal && parameterValue >= 0 && parameterValue <= 100 && parameterValue == (int)parameterValue)
                {
                    return (int)parameterValue;
                }

                // The Unaffected keyword is checked only after the numeric test; it stores 65280
                // for LED reveal and -1 for the other two types.
                if (string.Compare(assignmentCommandParameterText, unaffectedString, StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    if (assignmentCommandParameterType == AssignmentCommandParameterType.LEDRevealPercent)
                    {
                        return 65280;
                    }
                    else
                    {
                        return -1;
                    }
                }
               
                // Empty text or an out-of-range number gives the range error naming 0 and 100; any
                // other text is treated as a load-state option, which these types do not accept.
                if (string.IsNullOrEmpty(assignmentCommandParameterText) || valueIsDecimal)
                {
                    if (assignmentCommandParameterType == AssignmentCommandParameterType.LEDRevealPercent)
                    {
                        throw new PreValidationException(I18NStringKey.InvalidLEDRevealPercent, 
                            0.ToString(), 
                            100.ToString());
                    }
                    else
                    {
                        throw new PreValidationException(I18NStringKey.InvalidDimmingLevelEntered,
                            0.ToString(), 
                            100.ToString());
                    }
                }
                else
                {
                    throw new PreValidationException(I18NStringKey.ErrGoesToLoadStateProgrammerOption);
                }

            case AssignmentCommandParameterType.LedWallStationPanelCapTrimPercent:
                // Same whole-number rule with MAX_TRIM as the upper bound; trim has no Unaffected
                // keyword.
                if (valueIsDecimal && parameterValue >= 0 && parameterValue <= MAX_TRIM && parameterValue == (int)parameterValue)
                {
                    return (int)parameterValue;
                }
                
                if (string.IsNullOrEmpty(assignmentCommandParameterText) || valueIsDecimal)
                {
                    throw new PreValidationException(I18NStringKey.InvalidPanelCapTrimPercent,
                        0.ToString(),
                        MAX_TRIM.ToString());
                }
                
                throw new PreValidationException(I18NStringKey.ErrGoesToLoadStateProgrammerOption);

            case AssignmentCommandParameterType.BelridorShadeLevel:
                // Shade level checks for the range error before Unaffected, unlike the level case;
                // the percent keyword also reaches here and ends as a load-state error.
                if (valueIsDecimal && parameterValue >= 0 && parameterValue <= SHADE_MAX_SCENEVALUE && parameterValue == (int)parameterValue)
                {
                    return (int)parameterValue;
                }
                else
                {
                    if (string.IsNullOrEmpty(assignmentCommandParameterText) || valueIsDecimal)
                    {
                        throw new PreValidationException(I18NStringKey.InvalidShadeLevelEntered,
                            0.ToString(), 
                            SHADE_MAX_SCENEVALUE.ToString());
                    }

                    if (string.Compare(assignmentCommandParameterText, unaffectedString, StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        return -1;
                    }

                    throw new PreValidationException(I18NStringKey.ErrGoesToLoadStateProgrammerOption);
                }

            case AssignmentCommandParameterType.BelridorFadeRate:
            case AssignmentCommandParameterType.BelridorDelayTime:
                try
                {
                    // The time converter is tried first, and the raw number is used only if it
                    // throws, multiplied by 4, so "5" becomes 20. Only whole positive numbers
                    // qualify; otherwise the switch breaks and oldValue is returned.
                    return BelridorConvertStringToTime(assignmentCommandParameterText, true, assignmentCommandParameterType);
                }
                catch (Exception)
                {
                    if (valueIsDecimal && parameterValue > 0 && parameterValue == (int)parameterValue)
                    {
                        return (int)parameterValue * 4;
                    }
                }
                break;

            case AssignmentCommandParameterType.SwitchHoldTime:
                try
                {
                    // Unlike fade and delay, any parsed number is accepted here, including 0 and
                    // fractions, which the int cast truncates: "2.7" becomes 8.
                    return BelridorConvertStringToTime(assignmentCommandParameterText, true, assignmentCommandParameterType);
                }
                catch (Exception)
                {
                    if (valueIsDecimal)
                    {
                        return (int)parameterValue * 4;
                    }
                }
                break;

            //Level to Locked Level Parameter
            case AssignmentCommandParameterType.CCOccupancyState:
            case AssignmentCommandParameterType.BelridorOccupancyState:
                // Fractions are allowed and scaled by 100, so "12.5" is stored as 1250; the range
                // 0 to 100 is inclusive.
                if (valueIsDecimal && parameterValue >= 0 && parameterValue <= 100)
                {
                    return (int)(parameterValue * 100);
                }

                // Unaffected stores 65280 for BelridorOccupancyState and -1 for CCOccupancyState.
                if (string.Compare(assignmentCommandParameterText, unaffectedString, StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    if (assignmentCommandParameterType == AssignmentCommandParameterType.BelridorOccupancyState)
                    {
                        return 65280;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else if (valueIsDecimal)
                {
                    throw new PreValidationException(I18NStringKey.InvalidOccupancyStateEntered, 
                        0.ToString(),
                        100.ToString());
                }
                else if (!valueIsDecimal)
                {
                    throw new PreValidationException(I18NStringKey.ErrGoesToLoadStateProgrammerOption);
                }
                break;
            
            case AssignmentCommandParameterType.BelridorSwitchOnTime:
            {
                // Dashes are removed before the text is matched against
                // LevelValuesForFanSpeedControlType names, ignoring case; the matched enum's
                // integer is stored.
                var afterOnTimeText = assignmentCommandParameterText.Replace("-", string.Empty).Trim();
                foreach (LevelValuesForFanSpeedControlType returnValue in Enum.GetValues(typeof(LevelValuesForFanSpeedControlType)))
                {
                    if (string.Compare(returnValue.ToString(), afterOnTimeText, true) == 0)
                    {
                        return (int)returnValue;
                    }
                }
                // Text that matches no enum name and is not Unaffected returns oldValue.
                if (string.Compare(afterOnTimeText, unaffectedString, StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    return 65280;
                }
                break;
            }
            case AssignmentCommandParameterType.EcoSchedule:
            {
                // Because parameterValue is 0 when parsing fails, unparsable text stores 0; parsed
                // values are truncated, so "3.9" is checked and stored as 3.
                if (((int)parameterValue >= 0) && ((int)parameterValue <= MAX_ECO_OFFSET))
                {
                    return (int)parameterValue;
                }
                break;
            }
            case AssignmentCommandParameterType.LeapOccupancyState:
            {
                // Only the Unaffected keyword is converted, to -1; numbers and other text return
                // oldValue.
                if (string.Compare(assignmentCommandParameterText, unaffectedString, StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    return -1;
                }
                break;
            }
            case AssignmentCommandParameterType.BelridorHeatSetpoint:
            case AssignmentCommandParameterType.BelridorCoolSetpoint:
            case AssignmentCommandParameterType.BelridorSingleSetpoint:
            case AssignmentCommandParameterType.BelridorDesignModePreset:
            case AssignmentCommandParameterType.BelridorDesignModeShow:
                // Setpoint and design-mode values are truncated with no range check, and
                // unparsable text yields 0 here.
                return (int)parameterValue;
        }
        return oldValue;
    }

    /// <summary>
    /// Loads the color-fixture fields of this assignment from its stored command parameters, then
    /// notifies bindings. Level, fade and delay are always loaded; the rest start at
    /// Int32.MinValue, and only those the command uses are overwritten.
    /// </summary>
    private void InitializeChromaZoneProperties()
    {
        //Common Chroma Commands
        level = InitializeAssignmentCommandParameterModelView(AssignableObjectModelView.LevelCommandParameterType);
        fade = InitializeAssignmentCommandParameterModelView(AssignableObjectModelView.FadeCommandParameterType);
        delay = InitializeAssignmentCommandParameterModelView(AssignableObjectModelView.DelayCommandParameterType);

        // Int32.MinValue marks a field the current command does not carry, so a value left over
        // from a previous command never remains.
        cie1931X = Int32.MinValue;
        cie1931Y = Int32.MinValue;
        vibrancy = Int32.MinValue;
        colorSwatchTemplateId = Int32.MinValue;
        warmDimCurveId = Int32.MinValue;
        cctValue = Int32.MinValue;
       
        naturalShowObjectId = Int32.MinValue;
        kaleidoDisplayID = Int32.MinValue;

        // Color swatch and design-mode preset commands skip the reference map and read only their
        // object id, with auto vibrancy forced on.
        if (AssignmentCommandType == AssignmentCommandType.GoToColorSwatch)
        {
            isAutoVibrancyOn = true;
            naturalShowObjectId = InitializeAssignmentCommandParameterModelView(AssignmentCommandParameterType.NaturalShowObjectId);
        }
        else if (AssignmentCommandType == AssignmentCommandType.GoToDesignModePreset)
        {
            isAutoVibrancyOn = true;
            kaleidoDisplayID = InitializeAssignmentCommandParameterModelView(AssignmentCommandParameterType.DesignModePresetObjectId);
        }
        else
        {
            // The reference map lists, per control type and command type, which parameter types
            // the command carries; only those listed are read.
            foreach (var commandParameterType in ControlTypeCommandTypeParameterTypeReference.Instance
                         .ControlCommandParameterReferenceMap[
                             AssignableObjectModelView.ControlType][AssignmentCommandType])
            {
                switch (commandParameterType)
                {
                    case AssignmentCommandParameterType.CIE1931X:
                        cie1931X = InitializeAssignmentCommandParameterModelView(commandParameterType);
                        break;
                    case AssignmentCommandParameterType.CIE1931Y:
                        cie1931Y = InitializeAssignmentCommandParameterModelView(commandParameterType);
                        break;
                    case AssignmentCommandParameterType.CCTValue:
                        cctValue = InitializeAssignmentCommandParameterModelView(commandParameterType);
                        break;
                    case AssignmentCommandParameterType.BelridorWarmDimCurve:
                        // The stored curve id is passed to the chroma zone, which may replace it
                        // with that zone's default; non-chroma objects keep the stored value.
                        int defaultWarmDimCurveID = InitializeAssignmentCommandParameterModelView(commandParameterType);
                        // To Support BACnetChromaFixture use case in performer: The BACNetChroma supports only default CWDim Curve.
                        // AssignableObjectModelView can be null(Eg: Hardware outputs) and cannot be casted to desired chroma fixture
                        if (AssignableObjectModelView is ChromaZoneModelView chromaZoneModelView)
                        {
                            // ModelView getter to return the default warmDimCurveID of respective zone.
                            defaultWarmDimCurveID = chromaZoneModelView.GetDefaultWarmDimCurveID(defaultWarmDimCurveID);
                        }

                        warmDimCurveId = defaultWarmDimCurveID;
                        break;
                    case AssignmentCommandParameterType.ColorSwatchID:
                        colorSwatchTemplateId = InitializeAssignmentCommandParameterModelView(commandParameterType);
                        break;
                    case AssignmentCommandParameterType.CIE1931Vibrancy:
                        vibrancy = InitializeAssignmentCommandParameterModelView(commandParameterType);
                        break;
                    case AssignmentCommandParameterType.AutoVibrancy:
                        // The stored integer is read as a boolean, so any nonzero value turns auto
                        // vibrancy on.
                        isAutoVibrancyOn = Convert.ToBoolean(
                            InitializeAssignmentCommandParameterModelView(AssignmentCommandParameterType.AutoVibrancy));
                        break;
                }
            }
        }

        // Every color property is raised, including those reset to Int32.MinValue, so the view
        // also clears fields the new command lacks.
        OnPropertyChanged(nameof(CIE1931X));
        OnPropertyChanged(nameof(CIE1931Y));
        OnPropertyChanged(nameof(CCTValue));
        OnPropertyChanged(nameof(Vibrancy));
        OnPropertyChanged(nameof(WarmDimCurveId));
        OnPropertyChanged(nameof(ColorSwatchTemplateID));
        OnPropertyChanged(nameof(NaturalShowObjectId));
        OnPropertyChanged(nameof(KaleidoDisplayID));

        RaisePropertyChangeForChromaZoneProgramming();
    }

    /// <summary>
    /// Raises the properties whose values depend on the color fields, so it must run after those
    /// fields are set.
    /// </summary>
    private void RaisePropertyChangeForChromaZoneProgramming()
    {
        OnPropertyChanged(nameof(IsColorSetToUnaffected));
        OnPropertyChanged(nameof(FadeEnabled));
        OnPropertyChanged(nameof(DelayEnabled));
        OnPropertyChanged(nameof(ChromaZoneDisplayString));
    }

    /// <summary>
    /// Reads the blindsTilt field, so it reflects the tilt this view holds rather than a value
    /// passed in.
    /// </summary>
    private bool HasUnsupportedTiltForSoftSheer => IsTiltValueNotSupportedForSoftSheer(blindsTilt);

    /// <summary>
    /// Looks up the entry of levelParameterCollection whose DisplayValue equals Level, stopping at
    /// the first match, and returns null when none matches. An entry built for another command is
    /// copied with this assignment's command type, except under OccupancyLock, where the entry is
    /// returned unchanged.
    /// </summary>
    public ParameterValueDisplayObject UpdateOccupiedUnoccupiedDisplayParameter()
    {
        ParameterValueDisplayObject currentLevelParameterValueObject = null;

        foreach (ParameterValueDisplayObject parameterValueObject in levelParameterCollection)
        {
            if (Level == parameterValueObject.DisplayValue)
            {
                if (AssignmentCommandType != parameterValueObject.DisplayObjectCommand
                    && AssignmentCommandType != AssignmentCommandType.OccupancyLock)
                {
                    currentLevelParameterValueObject = new ParameterValueDisplayObject(parameterValueObject.DisplayString,
                        parameterValueObject.DisplayValue, AssignmentCommandType);
                }
                else
                {
                    currentLevelParameterValueObject = parameterValueObject;
                }
                break;
            }
        }

        return currentLevelParameterValueObject;
    }

    public void UpdateLevelFromTimeClockMode(TimeClockModeModelView timeClockModeModelView)
    {
        // The time clock mode's Id is stored as the level, cast to int.
        Level = (int)timeClockModeModelView.Id;
    }

    /// <summary>
    /// Writes both setpoints in one call to the domain object; the two methods below decide the
    /// pair before calling it.
    /// </summary>
    public void UpdateHeatCoolSetPoints(int heatSetPoint, int coolSetPoint)
    {
        PresetAssignment.UpdateHeatCoolSetpoints(heatSetPoint, coolSetPoint);
    }

    /// <summary>
    /// When the requested pair is invalid but raising cool to heat plus SetPointHeatCoolDelta makes
    /// it valid, cool is moved up; e.g. heat 75, cool 74, delta 2 gives cool 77. Otherwise both are
    /// written as given. Expects a zone assignment, as CorrespondingFixtureModelView is null for
    /// anything else.
    /// </summary>
    public void UpdateHeatSetPoint(int heatSetPoint, int coolSetPoint)
    {
        var fixture = CorrespondingFixtureModelView;
        var newCoolSetPoint = coolSetPoint;
        if (!fixture.AreValidHeatCoolSetPoints(heatSetPoint, coolSetPoint, DoesSetPointHaveMultiplyFactor) 
            && fixture.AreValidHeatCoolSetPoints(heatSetPoint, heatSetPoint + fixture.SetPointHeatCoolDelta, DoesSetPointHaveMultiplyFactor))
        {
            newCoolSetPoint = heatSetPoint + fixture.SetPointHeatCoolDelta;
        }
            UpdateHeatCoolSetPoints(heatSetPoint, newCoolSetPoint);
    }
    
    /// <summary>
    /// Mirror of UpdateHeatSetPoint: the cool value is kept and heat is lowered to cool minus
    /// SetPointHeatCoolDelta when that makes the pair valid; e.g. heat 75, cool 74, delta 2 gives
    /// heat 72.
    /// </summary>
    public void UpdateCoolSetPoint(int heatSetPoint, int coolSetPoint)
    {
        var fixture = CorrespondingFixtureModelView;
        var newHeatSetPoint = heatSetPoint;
        if (!fixture.AreValidHeatCoolSetPoints(heatSetPoint, coolSetPoint, DoesSetPointHaveMultiplyFactor)
            && fixture.AreValidHeatCoolSetPoints(coolSetPoint - fixture.SetPointHeatCoolDelta, coolSetPoint, DoesSetPointHaveMultiplyFactor))
        {
            newHeatSetPoint = coolSetPoint - fixture.SetPointHeatCoolDelta;
        }
            UpdateHeatCoolSetPoints(newHeatSetPoint, coolSetPoint);
    }


    /// <summary>
    /// Null for any assignable object that is not a zone, including a null
    /// AssignableObjectModelView.
    /// </summary>
    public FixtureModelView CorrespondingFixtureModelView
    {
        get
        {
            if (AssignableObjectModelView is ZoneModelView zoneModelView)
            {
                return zoneModelView.AssignedFixtureModelView;
            }
            return null;
        }
    }

    /// <summary>
    /// Returns true if tilt value is not supported for soft sheer shade
    /// </summary>
    public bool IsTiltValueNotSupportedForSoftSheer(int tilt)
    {
        // True only on the product types this check names, for a soft-sheer shade, when tilt
        // exceeds MaxSoftSheerTiltLevel; a tilt of 65280 is always allowed.
        return GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3()
            && AssignableObjectModelView != null && AssignableObjectModelView.ShadeType.IsSoftSheerShade()
            && tilt > MaxSoftSheerTiltLevel && tilt != 65280;
    }

    [SuppressMessage("ReSharper", "FormatStringProblem")]
    public override string ToString()
    {
        // Lists the id, name and object type of the domain object plus its child command
        // parameters; the cast throws if DomainObject is not a PresetAssignment.
        return string.Format(
            "Object ID : {0} Object Name : {1} ObjectType: {2} AssignmentCommandParameters : {3}",
            DomainObject.Id,
            DomainObject.Name,
            DomainObject.ObjectType,
            ((PresetAssignment)DomainObject).GetChildAssignmentCommandParameters().ToString());
    }

    /// <summary>
    /// <paramref name="parameterType"/>Assignment command parameter to be updated.
    ///Returns true, if assignment command parameter can be updated.
    /// </summary>
    public bool CanGoToLoadStateParameterBeUpdated(AssignmentCommandParameterType parameterType)
    {
        // Delegates to the domain object, which decides per parameter type.
        return PresetAssignment.CanGoToLoadStateParameterBeUpdated(parameterType);
    }

    /// <summary>
    /// Builds the level text shown where the assignment is programmed, from one of three sources:
    /// intensity text for color commands, the locked-level list for assignable control types on the
    /// products the configuration check names, and otherwise the level list plus any address-mode
    /// suffix.
    /// </summary>
    private string WhereProgrammedDisplayStringForLevel()
    {
        var whereProgrammedDisplayString = string.Empty;
        if (AssignmentCommandGroup == AssignmentCommandGroup.BacklightIntensity || AssignmentCommandGroup == AssignmentCommandGroup.StatusIntensity)
        {
            whereProgrammedDisplayString = IntensityText;
        }
        else if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3()
                 && AssignableObjectModelView.ControlType.IsControlTypeCanBeAssignable())
        {
            // Matches on both the locked level and this command type; when nothing matches, the
            // text stays empty and the miss is only logged.
            var parameterValueObject = LockedLevelParameterValueCollection.FirstOrDefault(i =>
                i.DisplayValue == LockedLevel && AssignmentCommandType == i.DisplayObjectCommand);
            if (parameterValueObject != null)
            {
                whereProgrammedDisplayString = parameterValueObject.DisplayString;
            }
            else
            {
                Log.LogInformation("Locked level value not found for Preset assignment {PresetAssignmentId}. Locked Level = {LockedLevel} and LockedLevelParameterValueCollection count = {CollectionCount}",
                    PresetAssignment.Id, 
                    LockedLevel.ToString(),
                    LockedLevelParameterValueCollection == null ? "null" : LockedLevelParameterValueCollection.Count.ToString());
            }
        }
        else
        {
            var levels = (GoToLevelOption)LevelOptions;

            //Checks if both toggle occupied and toggle unoccupied flags are set
            if ((levels & (GoToLevelOption.ActivatingToggleOccupied | GoToLevelOption.ActivatingToggleUnoccupied)) == (GoToLevelOption.ActivatingToggleOccupied | GoToLevelOption.ActivatingToggleUnoccupied))
            {
                // When both toggle flags are set, the text of the combined flags is used in place
                // of any level lookup.
                whereProgrammedDisplayString = GoToLevelOption.ActivatingToggleOccupied.GetValueString() + ", " + GoToLevelOption.ActivatingToggleUnoccupied.GetValueString();
            }
            else
            {
                // When no entry has this level and command, the first entry's text is used, so an
                // empty LevelParameterCollection makes First throw.
                var parameterValueObject = LevelParameterCollection.FirstOrDefault(i => i.DisplayValue == Level && AssignmentCommandType == i.DisplayObjectCommand);
                if (parameterValueObject != null)
                {
                    whereProgrammedDisplayString = parameterValueObject.DisplayString;
                }
                else
                {
                    whereProgrammedDisplayString = LevelParameterCollection.First().DisplayString;
                }
            }

            // At most one address-mode suffix is appended, checked in the order numeric, named,
            // friendly.
            if (levels.HasFlag(GoToLevelOption.AddressModeNumeric))
            {
                whereProgrammedDisplayString = whereProgrammedDisplayString + ", " + GoToLevelOption.AddressModeNumeric.GetValueString();
            }
            else if (levels.HasFlag(GoToLevelOption.AddressModeNamed))
            {
                whereProgrammedDisplayString = whereProgrammedDisplayString + ", " + GoToLevelOption.AddressModeNamed.GetValueString();
            }
            else if (levels.HasFlag(GoToLevelOption.AddressModeFriendly))
            {
                whereProgrammedDisplayString = whereProgrammedDisplayString + ", " + GoToLevelOption.AddressModeFriendly.GetValueString();
            }
        }
        return whereProgrammedDisplayString;
    }
}
