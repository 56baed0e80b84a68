/*
 * Chooses which stored keypad button-group templates a manual light or shade control may use, and
 * which template to switch to when one setting of the control changes. The template rows are read
 * once from the reference database into two static lists, one for lights and one for shades, the
 * first time either public collection property is read. Every other method reads only through
 * those properties, so the load happens lazily and once. A template matches when its ControlType
 * flags share at least one bit with the requested control type, and is then narrowed by button
 * count and raise/lower.
 */
#region Using directives

using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

#endregion

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo;

public static class ManualControlFunctionCalculator
{
    /// <summary>
    /// Filled together with the shade list by the loader. Null means nothing has been loaded yet,
    /// and both getters use this field as that marker.
    /// </summary>
    private static List<StandAloneQSTemplateButtonGroupInfo>? standAloneQSTemplateButtonGroupInfosForLights;

    /// <summary>
    /// Holds templates whose function type has the shade flag but not the light flag. It is sorted
    /// by Description right after loading.
    /// </summary>
    private static List<StandAloneQSTemplateButtonGroupInfo>? standAloneQSTemplateButtonGroupInfosForShades;

    /// <summary>
    /// Templates for lights, in the order the database reader returned them. Unlike the shade list,
    /// this one is not re-sorted after loading.
    /// </summary>
    public static ReadOnlyCollection<StandAloneQSTemplateButtonGroupInfo> StandAloneQSTemplateButtonGroupInfosForLights
    {
        get
        {
            // Both getters test the light list because the loader assigns both lists before it
            // returns, so one null check covers both.
            if (standAloneQSTemplateButtonGroupInfosForLights == null)
            {
                SetStandAloneQSTemplateButtonGroupInfosForLightsAndShades();

                // Sorting happens right after the load and before any caller sees the list, so the
                // shade collection is ordered by Description from its first use on.
                standAloneQSTemplateButtonGroupInfosForShades =
                    standAloneQSTemplateButtonGroupInfosForShades!.OrderBy(b => b.Description).ToList();
            }
            // AsReadOnly wraps the cached list rather than copying it. Callers see one shared list
            // and cannot add to it or remove from it.
            return standAloneQSTemplateButtonGroupInfosForLights!.AsReadOnly();
        }
    }

    /// <summary>
    /// Uses the same lazy load as the light property; whichever property is read first triggers it.
    /// </summary>
    public static ReadOnlyCollection<StandAloneQSTemplateButtonGroupInfo> StandAloneQSTemplateButtonGroupInfosForShades
    {
        get
        {
            if (standAloneQSTemplateButtonGroupInfosForLights == null)
            {
                SetStandAloneQSTemplateButtonGroupInfosForLightsAndShades();

                standAloneQSTemplateButtonGroupInfosForShades =
                    standAloneQSTemplateButtonGroupInfosForShades!.OrderBy(b => b.Description).ToList();
            }
            return standAloneQSTemplateButtonGroupInfosForShades!.AsReadOnly();
        }
    }

    /// <summary>
    /// Picks the template a control should move to after one of its settings changes. It takes the
    /// current template, the control type, and the changed property's name and new value. Each case
    /// first looks for the closest match and then relaxes the conditions one at a time. Returns
    /// null for an unlisted property name or when no fallback applies. Where the last fallback uses
    /// First and nothing matches at all, InvalidOperationException is thrown.
    /// </summary>
    public static StandAloneQSTemplateButtonGroupInfo? CalculateNewStandAloneQSTemplateButtonGroupInfo(
        StandAloneQSTemplateButtonGroupInfo standAloneQSTemplateButtonGroupInfo,
        ManualControlType controlType,
        ManualControlSettingsPropertyChangedArguement btnGrpTemplateInfoChangeArgument)
    {
        StandAloneQSTemplateButtonGroupInfo? newStandAloneQSTemplateButtonGroupInfo = null;
        switch (btnGrpTemplateInfoChangeArgument.PropertyName)
        {
            // New button count: keep the current raise/lower setting if a light template with that
            // count has it, otherwise take the first light template with that count for the
            // control type. Only the light list is searched here. Example: the current template
            // has raise/lower, the new count is 4, and only a 4-button template without
            // raise/lower exists. The first search returns null and the second returns that
            // template.
            case "NumberOfButtons":
                {
                    newStandAloneQSTemplateButtonGroupInfo = StandAloneQSTemplateButtonGroupInfosForLights.FirstOrDefault(tmpltBtnGrpInfo =>
                    {
                        if ((tmpltBtnGrpInfo.ControlType & controlType) != default(ManualControlType))
                        {
                            // Propertyvalue is cast to int?, so a null new count matches templates
                            // whose NumberOfButtons is null.
                            if (tmpltBtnGrpInfo.NumberOfButtons == (int?)btnGrpTemplateInfoChangeArgument.Propertyvalue &&
                                tmpltBtnGrpInfo.HasRaiseLower == standAloneQSTemplateButtonGroupInfo.HasRaiseLower)
                            {
                                return true;
                            }
                        }
                        return false;
                    });
                    // This fallback uses First, not FirstOrDefault, so it throws when no light
                    // template with this count suits the control type.
                    if (newStandAloneQSTemplateButtonGroupInfo == null)
                    {
                        newStandAloneQSTemplateButtonGroupInfo =
                            StandAloneQSTemplateButtonGroupInfosForLights.First(tmpltBtnGrpInfo =>
                            {
                                if ((tmpltBtnGrpInfo.ControlType & controlType) != default(ManualControlType))
                                {
                                    if (tmpltBtnGrpInfo.NumberOfButtons == (int?)btnGrpTemplateInfoChangeArgument.Propertyvalue)
                                    {
                                        return true;
                                    }
                                }
                                return false;
                            });
                    }
                }
                break;
            // New control type, taken from Propertyvalue rather than the controlType argument. The
            // current template's function type decides which list is searched, with the light flag
            // checked first.
            case "ControlType":
                {
                    if ((standAloneQSTemplateButtonGroupInfo.FunctionType & AreaControlFunctionType.ManualLightFunction) ==
                        AreaControlFunctionType.ManualLightFunction)
                    {
                        // Lights get three passes: same button count and raise/lower, then same
                        // count only, then any template for the new control type. The first pass
                        // that finds one wins.
                        newStandAloneQSTemplateButtonGroupInfo = StandAloneQSTemplateButtonGroupInfosForLights.FirstOrDefault(
                            tmpltBtnGrpInfo =>
                            {
                                if ((tmpltBtnGrpInfo.ControlType & (ManualControlType)btnGrpTemplateInfoChangeArgument.Propertyvalue) !=
                                    default(ManualControlType))
                                {
                                    if (tmpltBtnGrpInfo.NumberOfButtons == standAloneQSTemplateButtonGroupInfo.NumberOfButtons &&
                                        tmpltBtnGrpInfo.HasRaiseLower == standAloneQSTemplateButtonGroupInfo.HasRaiseLower)
                                    {
                                        return true;
                                    }
                                }

                                return false;
                            });
                        if (newStandAloneQSTemplateButtonGroupInfo == null)
                        {
                            newStandAloneQSTemplateButtonGroupInfo = StandAloneQSTemplateButtonGroupInfosForLights.FirstOrDefault(
                                tmpltBtnGrpInfo =>
                                {
                                    if ((tmpltBtnGrpInfo.ControlType & (ManualControlType)btnGrpTemplateInfoChangeArgument.Propertyvalue) !=
                                        default(ManualControlType))
                                    {
                                        if (tmpltBtnGrpInfo.NumberOfButtons == standAloneQSTemplateButtonGroupInfo.NumberOfButtons)
                                        {
                                            return true;
                                        }
                                    }

                                    return false;
                                });
                        }
                        if (newStandAloneQSTemplateButtonGroupInfo == null)
                        {
                            // The last fallback uses First, so a control type that no light
                            // template supports throws here.
                            newStandAloneQSTemplateButtonGroupInfo = StandAloneQSTemplateButtonGroupInfosForLights.First(
                                tmpltBtnGrpInfo =>
                                {
                                    if ((tmpltBtnGrpInfo.ControlType & (ManualControlType)btnGrpTemplateInfoChangeArgument.Propertyvalue) !=
                                        default(ManualControlType))
                                    {
                                        return true;
                                    }

                                    return false;
                                });
                        }
                    }
                    else if ((standAloneQSTemplateButtonGroupInfo.FunctionType & AreaControlFunctionType.ManualShadeFunction) ==
                            AreaControlFunctionType.ManualShadeFunction)
                    {
                        // Shade templates are matched by control type alone, ignoring button count
                        // and raise/lower; First throws when none fits. A current function type
                        // with neither flag leaves the result null.
                        newStandAloneQSTemplateButtonGroupInfo =
                            StandAloneQSTemplateButtonGroupInfosForShades.First(tmpltBtnGrpInfo =>
                            {
                                if ((tmpltBtnGrpInfo.ControlType & (ManualControlType)btnGrpTemplateInfoChangeArgument.Propertyvalue) !=
                                    default(ManualControlType))
                                {
                                    return true;
                                }

                                return false;
                            });
                    }
                }
                break;
            // New raise/lower value: keep the current button count and take the first light
            // template with the new value.
            case "HasRaiseLower":
                {
                    newStandAloneQSTemplateButtonGroupInfo = StandAloneQSTemplateButtonGroupInfosForLights.FirstOrDefault(tmpltBtnGrpInfo =>
                    {
                        if ((tmpltBtnGrpInfo.ControlType & controlType) != default(ManualControlType))
                        {
                            // The (bool) cast throws if Propertyvalue is not a boxed bool.
                            if (tmpltBtnGrpInfo.NumberOfButtons == (int?)standAloneQSTemplateButtonGroupInfo.NumberOfButtons &&
                                tmpltBtnGrpInfo.HasRaiseLower == (bool)btnGrpTemplateInfoChangeArgument.Propertyvalue)
                            {
                                return true;
                            }
                        }

                        return false;
                    });
                    // The fallback that drops the count runs only when the current template has no
                    // button count. If a count is set and there is no exact match, the method
                    // returns null.
                    if (newStandAloneQSTemplateButtonGroupInfo == null)
                    {
                        if (standAloneQSTemplateButtonGroupInfo.NumberOfButtons == null)
                        {
                            // First throws when no light template for the control type has the
                            // requested raise/lower value.
                            newStandAloneQSTemplateButtonGroupInfo =
                                StandAloneQSTemplateButtonGroupInfosForLights.First(tmpltBtnGrpInfo =>
                                {
                                    if ((tmpltBtnGrpInfo.ControlType & controlType) != default(ManualControlType))
                                    {
                                        if (tmpltBtnGrpInfo.HasRaiseLower == (bool)btnGrpTemplateInfoChangeArgument.Propertyvalue)
                                        {
                                            return true;
                                        }
                                    }

                                    return false;
                                });
                        }
                    }
                }
                break;
            // Any other property name changes nothing, and the method returns null.
            default:
                break;
        }
        return newStandAloneQSTemplateButtonGroupInfo;
    }

    /// <summary>
    /// Lists the distinct button counts, in ascending order, offered by templates whose control
    /// type overlaps the given one. The function type's flags choose lights or shades, and lights
    /// win if both flags are set. Templates with no button count are left out. Returns null when
    /// neither flag is set and an empty collection when nothing matches. Example: light templates
    /// with counts 4, 2, 4 and null give 2, 4.
    /// </summary>
    public static ReadOnlyCollection<int>? GetAllowableNumberOfButtonsForControlType(
        ManualControlType controlType, AreaControlFunctionType functionType)
    {
        List<int>? templates = null;

        if ((functionType & AreaControlFunctionType.ManualLightFunction) == AreaControlFunctionType.ManualLightFunction)
        {
            // Nulls are filtered out before Cast<int>, so the unboxing to int never meets a null.
            templates = StandAloneQSTemplateButtonGroupInfosForLights
                .Where(tmpltBtnGrpInfo => (tmpltBtnGrpInfo.ControlType & controlType) != default(ManualControlType) &&
                       tmpltBtnGrpInfo.NumberOfButtons != null)
                .Select(tmpltBtnGrpInfo => tmpltBtnGrpInfo.NumberOfButtons)
                .Distinct().Cast<int>().ToList();
        }
        else if ((functionType & AreaControlFunctionType.ManualShadeFunction) == AreaControlFunctionType.ManualShadeFunction)
        {
            templates = StandAloneQSTemplateButtonGroupInfosForShades
                .Where(tmpltBtnGrpInfo => (tmpltBtnGrpInfo.ControlType & controlType) != default(ManualControlType) &&
                tmpltBtnGrpInfo.NumberOfButtons != null)
                .Select(tmpltBtnGrpInfo => tmpltBtnGrpInfo.NumberOfButtons)
                .Distinct().Cast<int>().ToList();
        }

        // Sort runs after Distinct and ToList, so the order is ascending whatever order the
        // templates are in.
        templates?.Sort();
        return templates?.AsReadOnly();
    }

    /// <summary>
    /// Returns true when the matching templates disagree on raise/lower, so the user has a real
    /// choice. The switch compares the function type for equality, so a value with both flags or
    /// extra bits returns false. A null button count matches templates of any count. Example: for a
    /// control type whose 3-button light templates have HasRaiseLower both true and false, asking
    /// with 3 buttons returns true.
    /// </summary>
    public static bool CanChangeRaiseLower(
       ManualControlType controlType,
       int? numberOfButtons,
       AreaControlFunctionType functionType)
    {
        List<bool?> templates;

        switch (functionType)
        {
            case AreaControlFunctionType.ManualLightFunction:
                templates = StandAloneQSTemplateButtonGroupInfosForLights
                    .Where(tmpltBtnGrpInfo =>
                    {
                        if ((tmpltBtnGrpInfo.ControlType & controlType) != 0)
                        {
                            return numberOfButtons == null || tmpltBtnGrpInfo.NumberOfButtons == numberOfButtons;
                        }

                        return false;
                    })
                    .Select(tmpltBtnGrpInfo => tmpltBtnGrpInfo.HasRaiseLower)
                    .Distinct().ToList();
                // More than one distinct value (true, false or null) means the setting can be
                // changed; one value or none means it is fixed.
                return templates.Count > 1;
            case AreaControlFunctionType.ManualShadeFunction:
                // Same test, run against the shade list.
                templates = StandAloneQSTemplateButtonGroupInfosForShades
                    .Where(tmpltBtnGrpInfo =>
                    {
                        if ((tmpltBtnGrpInfo.ControlType & controlType) != 0)
                        {
                            return numberOfButtons == null || tmpltBtnGrpInfo.NumberOfButtons == numberOfButtons;
                        }

                        return false;
                    })
                    .Select(tmpltBtnGrpInfo => tmpltBtnGrpInfo.HasRaiseLower)
                    .Distinct()
                    .ToList();
                return templates.Count > 1;
        }

        // Reached only for function types that are not exactly the light or the shade value.
        return false;
    }

    /// <summary>
    /// Lists the templates a control may pick, sorted by Description. A light template passes if
    /// its control type overlaps, its button count fits, and its raise/lower equals the requested
    /// one. The count fits when it equals the requested count or either count is null. Setting
    /// isOtherTemplateSelected lifts the raise/lower rule. Shade templates are filtered by control
    /// type only. Returns null when neither flag is set.
    /// </summary>
    public static ReadOnlyCollection<StandAloneQSTemplateButtonGroupInfo>? GetAllowableTemplateButtonGroupInfos(
                                                                               ManualControlType controlType,
                                                                               AreaControlFunctionType functionType,
                                                                               int? numberOfButtons,
                                                                               bool? hasRaiseLower,
                                                                               bool isOtherTemplateSelected)
    {
        if (functionType.HasFlag(AreaControlFunctionType.ManualLightFunction))
        {
            List<StandAloneQSTemplateButtonGroupInfo> filteredTemplates = new();
            filteredTemplates =
               StandAloneQSTemplateButtonGroupInfosForLights.Where(
                                   tmpltBtnGrpInfo =>
                                   {
                                       if ((tmpltBtnGrpInfo.ControlType & controlType) != default(ManualControlType))
                                       {
                                           // A null requested count, or a template with no count,
                                           // skips the count check. This means templates without a
                                           // count appear for every requested count.
                                           if (numberOfButtons != null
                                           && tmpltBtnGrpInfo.NumberOfButtons != numberOfButtons
                                           && tmpltBtnGrpInfo.NumberOfButtons != null)
                                           {
                                               return false;
                                           }

                                           // With isOtherTemplateSelected true, every template for
                                           // the control type and count is offered whatever its
                                           // raise/lower.
                                           return tmpltBtnGrpInfo.HasRaiseLower == hasRaiseLower || isOtherTemplateSelected;
                                       }

                                       return false;
                                   }).OrderBy(tmpltBtnGrpInfo => tmpltBtnGrpInfo.Description).ToList();

            // The template flagged IsOther is appended after sorting, so it ends the list even
            // when the filters dropped it. It is not appended twice when the filters already kept
            // it. If the filters dropped it and the control type is exactly TouchScreen, it is
            // left out.
            StandAloneQSTemplateButtonGroupInfo? otherTemplate = StandAloneQSTemplateButtonGroupInfosForLights.FirstOrDefault(temp => temp.IsOther);
            if (otherTemplate != null && !filteredTemplates.Contains(otherTemplate) && controlType != ManualControlType.TouchScreen)
            {
                filteredTemplates.Add(otherTemplate);
            }

            return filteredTemplates.AsReadOnly();
        }
        if (functionType.HasFlag(AreaControlFunctionType.ManualShadeFunction))
        {
            List<StandAloneQSTemplateButtonGroupInfo> filteredTemplates = StandAloneQSTemplateButtonGroupInfosForShades.Where(
                    tmpltBtnGrpInfo => (tmpltBtnGrpInfo.ControlType & controlType) != default(ManualControlType))
                .OrderBy(tmpltBtnGrpInfo => tmpltBtnGrpInfo.Description).ToList();
            return filteredTemplates.AsReadOnly();
        }

        return null;
    }

    /// <summary>
    /// Replaces both lists with new empty ones, then fills them from the reference database with
    /// one template per reader row. A row with the light flag goes to the light list even if it
    /// also has the shade flag. A row with neither flag is dropped. The getters treat a non-null
    /// light list as loaded.
    /// </summary>
    private static void SetStandAloneQSTemplateButtonGroupInfosForLightsAndShades()
    {
        standAloneQSTemplateButtonGroupInfosForLights = new List<StandAloneQSTemplateButtonGroupInfo>();
        standAloneQSTemplateButtonGroupInfosForShades = new List<StandAloneQSTemplateButtonGroupInfo>();
        // The using block disposes the provider after every row has been read.
        using (IDBProvider dbProvider = DataAccessManager.NewReferenceInfoProvider("sel_LghtShdStndAlnQSTmplBtnGrp", true))
        {
            var reader = dbProvider.ExecuteReader();
            while (reader.Read())
            {
                // CreateNew builds one template from the reader's current row.
                StandAloneQSTemplateButtonGroupInfo info = StandAloneQSTemplateButtonGroupInfo.CreateNew(reader);
                if ((info.FunctionType & AreaControlFunctionType.ManualLightFunction) == AreaControlFunctionType.ManualLightFunction)
                {
                    standAloneQSTemplateButtonGroupInfosForLights.Add(info);
                }
                else if ((info.FunctionType & AreaControlFunctionType.ManualShadeFunction) == AreaControlFunctionType.ManualShadeFunction)
                {
                    standAloneQSTemplateButtonGroupInfosForShades.Add(info);
                }
            }
        }
    }
}
