/*
 * Builds the localized sentences that reports show for this area template, from its manual control
 * settings, its secured access settings and two flag enums. Each wall, remote or touchscreen
 * summary filters ChildManualControlTemplateSettings by control type and by a FunctionType bit,
 * maps each match to its button group description in the given locale, and passes the list to
 * FormatSummaryForControls. That method joins the list as "a, b and c" and inserts it into a
 * localized template. When locale is null, list separators come from I18NManager.CurrentUICulture.
 * The integration and additional control summaries test flags one at a time, so the order of the
 * checks sets the order of the text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class AreaTemplate: ProjectDomainObjectBase, IAssociationObject<AreaTemplate, Area>, IAssociationObject<AreaTemplate, SpaceType>
    {
        /// <summary>
        /// Gets the manual wall control for light areas summary.
        /// </summary>
        /// <param name="locale">the locale is passed explicitly so that the translation does not depend on the global locale</param>
        /// <returns></returns>
        private string GetManualWallControlForLightReportSummary(CultureInfo locale = null)
        {
            // Starts empty so that a null settings collection returns an empty string instead of
            // throwing.
            string controlFunctionSummaryString = string.Empty;
            if (this.ChildManualControlTemplateSettings != null)
            {
                // A setting is listed only if it is a wall control, its FunctionType has the
                // Lighting bit (a group that also has other bits still passes), its id is not one
                // that IsZoneToggle reports (those ids get their own sentences below), and its id
                // is not 168.
                string[] controlFunctions = this.ChildManualControlTemplateSettings
                    .Where(p => p.ControlType == ManualControlType.WallControl && (p.StandAloneQSTemplateButtonGroupInfo.FunctionType & AreaControlFunctionType.ManualLightFunction) == AreaControlFunctionType.ManualLightFunction && !IsZoneToggle(p.StandAloneQSTemplateButtonGroupInfo.Id) && SupportSOOText(p))
                    .Select(manualControlTemplateSetting => manualControlTemplateSetting.StandAloneQSTemplateButtonGroupInfo.GetDescription(locale))
                    .ToArray();

                // When no setting passes the filter, this returns an empty string, and the
                // sentences appended below then start the text.
                controlFunctionSummaryString = FormatSummaryForControls(I18NStringKey.ReportContentManualControlWallLightingForAllFunctions, controlFunctions, locale);

                // Add the dark return description for the wall control button group 60, otherwise for the group 2
                if (this.ChildManualControlTemplateSettings.Any(p => p.ControlType == ManualControlType.WallControl && (p.StandAloneQSTemplateButtonGroupInfo.FunctionType & AreaControlFunctionType.ManualLightFunction) == AreaControlFunctionType.ManualLightFunction && p.StandAloneQSTemplateButtonGroupInfo.Id == 60u))
                {
                    // Group 60 takes precedence over group 2, so only one dark return sentence is
                    // ever added. No space is inserted before it, unlike the sentences that
                    // follow.
                    controlFunctionSummaryString += BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MC_ManuWallOceButtonDarkReturn, locale);
                }
                else if (this.ChildManualControlTemplateSettings.Any(p => p.ControlType == ManualControlType.WallControl && (p.StandAloneQSTemplateButtonGroupInfo.FunctionType & AreaControlFunctionType.ManualLightFunction) == AreaControlFunctionType.ManualLightFunction && p.StandAloneQSTemplateButtonGroupInfo.Id == 2u))
                {
                    controlFunctionSummaryString += BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MC_ManuWallOption5ButtonDarkReturn, locale);
                }

                // Determine whether one of the wall control button groups 161, 163 or 164 is present.
                if (this.ChildManualControlTemplateSettings.Any(p => p.ControlType == ManualControlType.WallControl && (p.StandAloneQSTemplateButtonGroupInfo.FunctionType & AreaControlFunctionType.ManualLightFunction) == AreaControlFunctionType.ManualLightFunction && (p.StandAloneQSTemplateButtonGroupInfo.Id == 161u || p.StandAloneQSTemplateButtonGroupInfo.Id == 163u || p.StandAloneQSTemplateButtonGroupInfo.Id == 164u)))
                {
                    // Adds a space only when text already exists, so the result never starts with
                    // a space. Example: if no functions are listed and only group 163 is present,
                    // the result is just the four-button sentence.
                    controlFunctionSummaryString += controlFunctionSummaryString.Length > 0 ? " " : "";
                    // Groups 161, 163 and 164 give one shared sentence, added once even if several
                    // of them are present.
                    controlFunctionSummaryString += BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MC_WallFourButtonRequestOptionSelected, locale);
                }

                // Determine whether one of the wall control button groups 162, 165 or 166 is present.
                if (this.ChildManualControlTemplateSettings.Any(p => p.ControlType == ManualControlType.WallControl && (p.StandAloneQSTemplateButtonGroupInfo.FunctionType & AreaControlFunctionType.ManualLightFunction) == AreaControlFunctionType.ManualLightFunction && (p.StandAloneQSTemplateButtonGroupInfo.Id == 162u || p.StandAloneQSTemplateButtonGroupInfo.Id == 165u || p.StandAloneQSTemplateButtonGroupInfo.Id == 166u)))
                {
                    // This check is independent of the one above, so the four-button and
                    // three-button sentences can both appear, in that order.
                    controlFunctionSummaryString += controlFunctionSummaryString.Length > 0 ? " " : "";
                    controlFunctionSummaryString += BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MC_WallThreeButtonRequestOptionSelected, locale);
                }

                // Determine whether the wall control button group 168 is present.
                if (this.ChildManualControlTemplateSettings.Any(p => p.ControlType == ManualControlType.WallControl && (p.StandAloneQSTemplateButtonGroupInfo.FunctionType & AreaControlFunctionType.ManualLightFunction) == AreaControlFunctionType.ManualLightFunction && p.StandAloneQSTemplateButtonGroupInfo.Id == 168u))
                {
                    // Group 168 is dropped from the listed functions by SupportSOOText, so this
                    // sentence is the only place it shows up in the wall lighting summary.
                    controlFunctionSummaryString += controlFunctionSummaryString.Length > 0 ? " " : "";
                    controlFunctionSummaryString += BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MC_WallZWirePicoRemoteAdded, locale);
                }

                // Determine whether the wall control button group 174 or 175 is present.
                if (this.ChildManualControlTemplateSettings.Any(p => p.ControlType == ManualControlType.WallControl && (p.StandAloneQSTemplateButtonGroupInfo.FunctionType & AreaControlFunctionType.ManualLightFunction) == AreaControlFunctionType.ManualLightFunction && (p.StandAloneQSTemplateButtonGroupInfo.Id == 174u || p.StandAloneQSTemplateButtonGroupInfo.Id == 175u)))
                {
                    controlFunctionSummaryString += controlFunctionSummaryString.Length > 0 ? " " : "";
                    // Groups 174 and 175 are excluded from the list by IsZoneToggle and are
                    // reported only through this single sentence.
                    controlFunctionSummaryString += BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ZoneToggleControlPresent, locale);
                }
            }

            return controlFunctionSummaryString;
        }

        /// <summary>
        /// Determines whether the button group is listed in the summary text (group 168 is not).
        /// </summary>
        private static bool SupportSOOText(ManualControlTemplateSetting p)
        {
            // This filter is applied to the wall and remote lighting lists, but not to the shading
            // or touchscreen lists.
            return p.StandAloneQSTemplateButtonGroupInfo.Id != 168u;
        }

        /// <summary>
        /// Returns true for the wall lighting ids 2, 60, 161 through 166, 174 and 175, which the
        /// wall lighting summary reports through dedicated sentences instead of listing their
        /// descriptions. Group 168 is not in this set, because SupportSOOText drops it separately.
        /// </summary>
        private bool IsZoneToggle(uint p)
        {
            switch (p)
            {
                case 2:
                case 60:
                case 161:
                case 162:
                case 163:
                case 164:
                case 165:
                case 166:
                case 174:
                case 175:
                    return true;
                default:
                    break;
            }
            // Any id not matched above, including 168 and 190, falls through to false.
            return false;
        }

        /// <summary>
        /// Gets the manual wall control for shades areas summary.
        /// </summary>
        private string GetManualWallControlForShadesReportSummary(CultureInfo locale = null)
        {
            string controlFunctionSummaryString = string.Empty;
            if (this.ChildManualControlTemplateSettings != null)
            {
                // The shading filter excludes no ids, so every wall control whose FunctionType has
                // the Shading bit is listed by its description.
                string[] controlFunctions = this.ChildManualControlTemplateSettings
                    .Where(p => p.ControlType == ManualControlType.WallControl && (p.StandAloneQSTemplateButtonGroupInfo.FunctionType & AreaControlFunctionType.ManualShadeFunction) == AreaControlFunctionType.ManualShadeFunction)
                    .Select(manualControlTemplateSetting => manualControlTemplateSetting.StandAloneQSTemplateButtonGroupInfo.GetDescription(locale))
                    .ToArray();
                // Wall and remote summaries for both lighting and shading all use this same
                // template key. Only the touchscreen shading summary uses a different one.
                controlFunctionSummaryString = FormatSummaryForControls(I18NStringKey.ReportContentManualControlWallLightingForAllFunctions, controlFunctions, locale);
            }

            return controlFunctionSummaryString;
        }

        /// <summary>
        /// Gets the manual remote control for light areas summary.
        /// </summary>
        private string GetManualRemoteControlForLightReportSummary(CultureInfo locale = null)
        {
            string controlFunctionSummaryString = string.Empty;
            if (this.ChildManualControlTemplateSettings != null)
            {
                // Remote lighting drops group 168 but, unlike the wall list, keeps the ids that
                // IsZoneToggle reports.
                string[] controlFunctions = this.ChildManualControlTemplateSettings
                    .Where(p => p.ControlType == ManualControlType.Remote && (p.StandAloneQSTemplateButtonGroupInfo.FunctionType & AreaControlFunctionType.ManualLightFunction) == AreaControlFunctionType.ManualLightFunction && SupportSOOText(p))
                    .Select(manualControlTemplateSetting => manualControlTemplateSetting.StandAloneQSTemplateButtonGroupInfo.GetDescription(locale))
                    .ToArray();
                controlFunctionSummaryString = FormatSummaryForControls(I18NStringKey.ReportContentManualControlWallLightingForAllFunctions, controlFunctions, locale);
            }

            return controlFunctionSummaryString;
        }

        /// <summary>
        /// Gets the manual touchscreen control for light areas summary, including
        /// secure access information.
        /// </summary>
        private string GetManualTouchScreenControlForLightReportSummary(CultureInfo locale = null)
        {
            string controlFunctionSummaryString = string.Empty;
            if (this.ChildManualControlTemplateSettings != null)
            {
                // shows the Touchscreen column value only for touchscreen functions with a description
                List<string> controlNameList = this.ChildManualControlTemplateSettings
                    .Where(p => p.ControlType == ManualControlType.TouchScreen && (p.StandAloneQSTemplateButtonGroupInfo.FunctionType & AreaControlFunctionType.ManualLightFunction) == AreaControlFunctionType.ManualLightFunction)
                    .Select(manualControlTemplateSetting => manualControlTemplateSetting.StandAloneQSTemplateButtonGroupInfo.GetDescription(locale).Length > 0 ? BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Touchscreen, locale) : string.Empty)
                    .ToList();

                // The secured access sentence is added only to the first entry, after ". ", so it
                // appears once however many touchscreen entries exist.
                if (this.IsTouchScreenAddedInSecureManualControl() && controlNameList.Any())
                {
                    string controlForSecuredAccess = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FPA_TouchscreenControlSecuredAccess, locale);
                    controlNameList[0] = string.Format("{0}. {1}", controlNameList[0], controlForSecuredAccess);
                }

                // This repeats the separator choice in FormatSummaryForControls, because this
                // method builds its list inline instead of calling it.
                string listSeparator = locale == null ? I18NManager.CurrentUICulture.TextInfo.ListSeparator : locale.TextInfo.ListSeparator;
                // Joins every entry except the last. For an empty list, Take(-1) yields nothing
                // and the join gives an empty string.
                string commaSeparatedControlNames = string.Join(listSeparator, controlNameList.Take(controlNameList.Count() - 1).ToArray());

                if (controlNameList.Count() != 0)
                {
                    if (controlNameList.Count() > 1)
                    {
                        // Example: with two entries and a "," separator, the result is
                        // "Touchscreen" + "," + the localized "and" text + "Touchscreen". No
                        // spacing is added here, so any spaces come from the strings themselves.
                        commaSeparatedControlNames = commaSeparatedControlNames + listSeparator + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.OneControlDescription_and, locale) + controlNameList.Last();
                    }
                    else
                    {
                        commaSeparatedControlNames = controlNameList.First();
                    }
                }
                // Unlike the other control summaries, no template key wraps this text. It is
                // returned as is with a trailing period, or as an empty string when nothing was
                // built.
                controlFunctionSummaryString = string.IsNullOrEmpty(commaSeparatedControlNames) ? string.Empty : $"{commaSeparatedControlNames}.";
            }

            return controlFunctionSummaryString;
        }

        /// <summary>
        /// Determines whether a touchscreen is configured  for secure access
        /// in the current set of manual control and secured access settings.
        /// </summary>
        private bool IsTouchScreenAddedInSecureManualControl()
        {
            // True only when at least one touchscreen setting has the Shading or Lighting bit and
            // some secured access setting uses button group 190. Both collections are read without
            // a null check, so callers must make sure they exist. The manual one is checked by
            // every caller before this is reached.
            return this.ChildManualControlTemplateSettings.Where(p => p.ControlType == ManualControlType.TouchScreen && ((p.StandAloneQSTemplateButtonGroupInfo.FunctionType & AreaControlFunctionType.ManualShadeFunction) == AreaControlFunctionType.ManualShadeFunction || (p.StandAloneQSTemplateButtonGroupInfo.FunctionType & AreaControlFunctionType.ManualLightFunction) == AreaControlFunctionType.ManualLightFunction)).Any() &&
                   this.ChildSecuredAccessTemplateSettings.Select(securedAccessTemplateSetting => securedAccessTemplateSetting.StandAloneQSTemplateButtonGroupInfo).Distinct().Any(function => function.Id == 190u);
        }

        /// <summary>
        /// Gets the manual remote control for shades areas summary.
        /// </summary>
        private string GetManualRemoteControlForShadesReportSummary(CultureInfo locale = null)
        {
            string controlFunctionSummaryString = string.Empty;
            if (this.ChildManualControlTemplateSettings != null)
            {
                // As with the wall shading list, no ids are excluded for remote shading controls.
                string[] controlFunctions = this.ChildManualControlTemplateSettings
                    .Where(p => p.ControlType == ManualControlType.Remote && (p.StandAloneQSTemplateButtonGroupInfo.FunctionType & AreaControlFunctionType.ManualShadeFunction) == AreaControlFunctionType.ManualShadeFunction)
                    .Select(manualControlTemplateSetting => manualControlTemplateSetting.StandAloneQSTemplateButtonGroupInfo.GetDescription(locale))
                    .ToArray();
                controlFunctionSummaryString = FormatSummaryForControls(I18NStringKey.ReportContentManualControlWallLightingForAllFunctions, controlFunctions, locale);
            }
            return controlFunctionSummaryString;
        }

        /// <summary>
        /// Gets the manual touchscreen control for shades areas summary, including
        /// secure access information.
        /// </summary>
        private string GetManualTouchScreenControlForShadesReportSummary(CultureInfo locale = null)
        {
            string controlFunctionSummaryString = string.Empty;
            if (this.ChildManualControlTemplateSettings != null)
            {
                // Unlike the touchscreen lighting summary, this one lists each setting's own
                // description and then goes through FormatSummaryForControls.
                string[] controlFunctions = this.ChildManualControlTemplateSettings
                    .Where(p => p.ControlType == ManualControlType.TouchScreen && (p.StandAloneQSTemplateButtonGroupInfo.FunctionType & AreaControlFunctionType.ManualShadeFunction) == AreaControlFunctionType.ManualShadeFunction)
                    .Select(manualControlTemplateSetting => manualControlTemplateSetting.StandAloneQSTemplateButtonGroupInfo.GetDescription(locale))
                    .ToArray();

                if (this.IsTouchScreenAddedInSecureManualControl() && controlFunctions.Any())
                {
                    string controlForSecuredAccess = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FPA_TouchscreenControlSecuredAccess, locale);
                    // The array is a fresh ToArray result, so this edit changes only the report
                    // text and not the settings. The secured access sentence is joined to the
                    // first description only.
                    controlFunctions[0] = string.Format("{0}. {1}", controlFunctions[0], controlForSecuredAccess);
                }

                // Uses the touchscreen template key instead of the wall key shared by the other
                // summaries.
                controlFunctionSummaryString = FormatSummaryForControls(I18NStringKey.ReportTouchscreenAllFunctions, controlFunctions, locale);
            }

            return controlFunctionSummaryString;
        }

        /// <summary>
        /// Formats the summary for controls.
        /// Example- if there are four controls ctrl1,ctrl2,ctrl3 and ctrl4 then final summary will be -> ctrl1, ctrl2, ctrl3 and ctrl4
        /// </summary>
        private static string FormatSummaryForControls(I18NStringKey baseStringKey, string[] controlFunctions, CultureInfo locale)
        {
            // An empty array returns an empty string without looking up baseStringKey. A null
            // array would throw, and every caller passes a ToArray result.
            string controlFunctionSummaryString = string.Empty;
            IBelridorI18NReaderInstance reader = BelridorI18NReader.GetReader().GetInstance();
            string listSeparator = locale == null ? I18NManager.CurrentUICulture.TextInfo.ListSeparator : locale.TextInfo.ListSeparator;
            if (controlFunctions.Count() != 0)
            {
                // Joins all entries but the last. Example: for ["A","B","C"] with separator ",",
                // this gives "A,B".
                string commaSeparatedControlNames = string.Join(listSeparator,
                    controlFunctions.Take(controlFunctions.Count() - 1).ToArray());

                if (controlFunctions.Count() > 1)
                {
                    // Continuing the example, the result becomes "A,B" + "," + the localized "and"
                    // text + "C". A single entry skips this step and is used alone.
                    commaSeparatedControlNames =
                        commaSeparatedControlNames + listSeparator +
                        BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.OneControlDescription_and, locale) +
                        controlFunctions.Last();
                }
                else
                {
                    commaSeparatedControlNames = controlFunctions.First();
                }
                // The joined names are passed as the format argument of the localized template
                // named by baseStringKey.
                controlFunctionSummaryString = reader.GetString(baseStringKey, locale, commaSeparatedControlNames);
            }
            return controlFunctionSummaryString;
        }

        /// <summary>
        /// Tests six flags of QuantumFunctions in a fixed order and collects a localized feature
        /// name for each one that is set. The names are joined with the localized
        /// I18N_ListSeparator string instead of the culture list separator, and the result is
        /// inserted into the MC_QuantumModelDefinedAs template.
        /// </summary>
        private string GetQuantumReportSummary(CultureInfo locale = null)
        {
            var summary = string.Empty;
            // Looked up before the None check, so it is fetched even when it ends up unused.
            string videoListLocalizedString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.I18N_ListSeparator, locale);

            if (this.QuantumFunctions != QuantumFunctionType.None)
            {
                var quantumProjectFeatures = new List<string>();
                if ((this.QuantumFunctions & QuantumFunctionType.BACnetIntegration) == QuantumFunctionType.BACnetIntegration)
                {
                    quantumProjectFeatures.Add(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.BACnetGateway, locale));
                }

                if ((this.QuantumFunctions & QuantumFunctionType.GreenGlance) == QuantumFunctionType.GreenGlance)
                {
                    quantumProjectFeatures.Add(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GreenGlanceServices, locale));
                }

                if ((this.QuantumFunctions & QuantumFunctionType.FloorPlan) == QuantumFunctionType.FloorPlan)
                {
                    quantumProjectFeatures.Add(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GraphicalFloorPlan, locale));
                }

                if ((this.QuantumFunctions & QuantumFunctionType.AdvancedSequencing) == QuantumFunctionType.AdvancedSequencing)
                {
                    quantumProjectFeatures.Add(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AdvancedSequenceControl, locale));
                }

                if ((this.QuantumFunctions & QuantumFunctionType.MobileControl) == QuantumFunctionType.MobileControl)
                {
                    quantumProjectFeatures.Add(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.QuantumMobileApp, locale));
                }

                if ((this.QuantumFunctions & QuantumFunctionType.HotSOSIntegration) == QuantumFunctionType.HotSOSIntegration)
                {
                    quantumProjectFeatures.Add(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.RE_HotelSystem, locale));
                }

                // If QuantumFunctions is not None but none of the six tested flags is set, the
                // summary stays empty.
                if (quantumProjectFeatures.Count > 0)
                {
                    // A leading space is added before the joined names. Example: with
                    // BACnetIntegration and MobileControl set, the argument is " " + gateway text
                    // + separator + mobile app text.
                    var quantumString = " " + string.Join(videoListLocalizedString, quantumProjectFeatures.ToArray());
                    summary += BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MC_QuantumModelDefinedAs, locale, quantumString);
                }
            }

            return summary;
        }

        /// <summary>
        /// Gets the "Additional Control" column value for reports.
        /// </summary>
        private string GetAdditionalControlsReportSummary(CultureInfo locale = null)
        {
            // Builds one sentence per set flag of AdditionalFunctions. Each looked-up string is
            // used as a composite format whose first argument is a space when text already exists
            // and empty otherwise, so sentences are separated without a leading space.
            var additionalFunction = string.Empty;
            // Only string.Format uses this fallback to CultureInfo.CurrentCulture. The lookups
            // themselves still receive the original locale, which may be null.
            CultureInfo culture = locale ?? CultureInfo.CurrentCulture;
            if (this.AdditionalFunctions != AdditionalFunctionType.None)
            {
                if ((this.AdditionalFunctions & AdditionalFunctionType.OutdoorDaylightHarvesting) == AdditionalFunctionType.OutdoorDaylightHarvesting)
                {
                    // This is assigned rather than appended, which is correct only because it is
                    // the first check and nothing precedes it.
                    additionalFunction = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MC_DialogAdditionalControlsOutdoorDaylightHarvesting, locale);
                }

                if ((this.AdditionalFunctions & AdditionalFunctionType.Sequences) == AdditionalFunctionType.Sequences)
                {
                    additionalFunction += string.Format(culture, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Sequence, locale), !string.IsNullOrEmpty(additionalFunction) ? " " : string.Empty);
                }

                if ((this.AdditionalFunctions & AdditionalFunctionType.TimeClockEnableDisable) == AdditionalFunctionType.TimeClockEnableDisable)
                {
                    additionalFunction += string.Format(culture, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TimeClock, locale), !string.IsNullOrEmpty(additionalFunction) ? " " : string.Empty);
                }

                if ((this.AdditionalFunctions & AdditionalFunctionType.PanicMode) == AdditionalFunctionType.PanicMode)
                {
                    additionalFunction += string.Format(culture, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PanicMode, locale), !string.IsNullOrEmpty(additionalFunction) ? " " : string.Empty);
                }

                if ((this.AdditionalFunctions & AdditionalFunctionType.LockOut) == AdditionalFunctionType.LockOut)
                {
                    additionalFunction += string.Format(culture, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LockOut, locale), !string.IsNullOrEmpty(additionalFunction) ? " " : string.Empty);
                }

                if ((this.AdditionalFunctions & AdditionalFunctionType.Partitioning) == AdditionalFunctionType.Partitioning)
                {
                    additionalFunction += string.Format(culture, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Partition, locale), !string.IsNullOrEmpty(additionalFunction) ? " " : string.Empty);
                }

                if ((this.AdditionalFunctions & AdditionalFunctionType.Ethernet) == AdditionalFunctionType.Ethernet)
                {
                    additionalFunction += string.Format(culture, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.IgnoreCaseEthernet, locale), !string.IsNullOrEmpty(additionalFunction) ? " " : string.Empty);
                }

                // Exactly one of the three CCI/CCO sentences is added when either flag is set.
                // When neither is set, nothing is added.
                if ((this.AdditionalFunctions & AdditionalFunctionType.CCI) == AdditionalFunctionType.CCI && (this.AdditionalFunctions & AdditionalFunctionType.CCO) == AdditionalFunctionType.CCO)
                {
                    additionalFunction += string.Format(culture, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CCIAndCCO, locale), !string.IsNullOrEmpty(additionalFunction) ? " " : string.Empty);
                }
                else if ((this.AdditionalFunctions & AdditionalFunctionType.CCI) == AdditionalFunctionType.CCI && (this.AdditionalFunctions & AdditionalFunctionType.CCO) != AdditionalFunctionType.CCO)
                {
                    additionalFunction += string.Format(culture, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CCIOnly, locale), !string.IsNullOrEmpty(additionalFunction) ? " " : string.Empty);
                }
                else if ((this.AdditionalFunctions & AdditionalFunctionType.CCI) != AdditionalFunctionType.CCI && (this.AdditionalFunctions & AdditionalFunctionType.CCO) == AdditionalFunctionType.CCO)
                {
                    additionalFunction += string.Format(culture, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CCOOnly, locale), !string.IsNullOrEmpty(additionalFunction) ? " " : string.Empty);
                }

                if ((this.AdditionalFunctions & AdditionalFunctionType.EmergencyLights) == AdditionalFunctionType.EmergencyLights)
                {
                    additionalFunction += string.Format(culture, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.EmergencyLighting, locale), !string.IsNullOrEmpty(additionalFunction) ? " " : string.Empty);
                }

                if ((this.AdditionalFunctions & AdditionalFunctionType.PersonnaPC) == AdditionalFunctionType.PersonnaPC)
                {
                    additionalFunction += string.Format(culture, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PersonnaPC, locale), !string.IsNullOrEmpty(additionalFunction) ? " " : string.Empty);
                }

                if ((this.AdditionalFunctions & AdditionalFunctionType.SecuredAccessOption) == AdditionalFunctionType.SecuredAccessOption)
                {
                    // Unlike the other flags, this one adds the separating space by hand and
                    // appends the result of GetSecuredAccessOptionsSummary directly instead of
                    // formatting a looked-up string.
                    additionalFunction += string.IsNullOrEmpty(additionalFunction) ? string.Empty : " ";
                    additionalFunction += this.GetSecuredAccessOptionsSummary(locale);
                }

                if ((this.AdditionalFunctions & AdditionalFunctionType.Receptacles) == AdditionalFunctionType.Receptacles)
                {
                    // Receptacles is tested last, so its sentence always closes the additional
                    // controls text when present.
                    additionalFunction += string.Format(culture, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Receptacles, locale), !string.IsNullOrEmpty(additionalFunction) ? " " : string.Empty);
                }
            }

            // Returns an empty string when AdditionalFunctions is None or when none of the tested
            // flags is set.
            return additionalFunction;
        }
    }
}
