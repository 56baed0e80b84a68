/*
 * Builds the localized sequence-of-operation text for a room template and keeps its light levels
 * and feature list in line with the chosen automatic modes. CalculateSequenceOfOperationSummary
 * joins a lighting block, a shade block and sections for additional controls, quantum functions,
 * guest presence detection and temperature. Each section is written only when its own summary is
 * non-empty. Level fields use -1 and -2 as markers next to ordinary percentage levels: the
 * occupancy summary prints them as the previous and fade texts, UpdateLevelForDaylightHarvesting
 * writes -2 when daylight harvesting is on, and SetLevelToDefaultValues turns a remaining -2 back
 * into 100 or 0. GetSelectedBaseAreaItemTypes turns the same settings into a list of item types,
 * and ValidateAssignedAreas hands one item type to every room that uses the template, or to the
 * single parent room.
 */
using System.Globalization;
using System.Linq;
using System.Text;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class AreaTemplate : ProjectDomainObjectBase, IAssociationObject< AreaTemplate, Area>, IAssociationObject< AreaTemplate, SpaceType>
    {
        #region Summary
        /// <summary>
        /// Describes which functions users may set keypads to run. Each distinct button group info
        /// from the secured-access settings becomes one localized phrase, and the phrases go to
        /// FormatSummaryForControls under the keypad heading. Scene-select functions are tested
        /// before the Id switch, so they are never described by their Id.
        /// </summary>
        private string GetSecuredAccessOptionsSummary(CultureInfo locale)
        {
            List<string> functionsDescription = new List<string>();
            var i18NManager = BelridorI18NReader.GetReader().GetInstance();
            // Distinct drops repeated group infos, so a function shared by several settings is
            // described once; the order follows the first occurrence in
            // ChildSecuredAccessTemplateSettings.
            ChildSecuredAccessTemplateSettings.Select(securedAccessTemplateSetting => securedAccessTemplateSetting.StandAloneQSTemplateButtonGroupInfo)
                .Distinct()
                .ToList()
                .ForEach(function =>
            {
                if (function.IsSceneSelectOffFunction())
                {
                    // An off-style scene select names only its first scene number.
                    functionsDescription.Add(i18NManager.GetString(I18NStringKey.AREATEMPLATE_USER_PROMPT_SET_KEYPADS_TO_RUN_SCENE_OFF, locale, function.GetSceneNumbers().First()));
                }
                else if (function.IsSceneSelectDualFunction())
                {
                    // A dual scene select names the first and last scene numbers; for example,
                    // scenes {3, 7} give 3 and 7, and a single scene fills both placeholders with
                    // the same number.
                    functionsDescription.Add(i18NManager.GetString(I18NStringKey.AREATEMPLATE_USER_PROMPT_SET_KEYPADS_TO_RUN_SCENE_DUAL, locale, function.GetSceneNumbers().First(), function.GetSceneNumbers().Last()));
                }
                else
                {
                    // An Id that matches none of these cases adds no phrase, so that function does
                    // not appear in the summary.
                    switch (function.Id)
                    {
                        case (int)GulliverFunctionType.Occupancy:
                            functionsDescription.Add(i18NManager.GetString(I18NStringKey.AREAPROMPTSET_RUN_OCCUPANCY, locale));
                            break;
                        case (int)GulliverFunctionType.RaiseAll:
                            functionsDescription.Add(i18NManager.GetString(I18NStringKey.AREAPROMPTSET_RUN_RAISE_ALL, locale));
                            break;
                        case (int)GulliverFunctionType.Release:
                            functionsDescription.Add(i18NManager.GetString(I18NStringKey.AREAPROMPTSET_RUN_RELEASE, locale));
                            break;
                        case (int)GulliverFunctionType.Vacancy:
                            functionsDescription.Add(i18NManager.GetString(I18NStringKey.AREAPROMPTSET_RUN_VACANCY, locale));
                            break;
                        case (int)GulliverFunctionType.Raise:
                            functionsDescription.Add(i18NManager.GetString(I18NStringKey.AREAPROMPTSET_RUN_RAISE, locale));
                            break;
                        case (int)GulliverFunctionType.Lower:
                            functionsDescription.Add(i18NManager.GetString(I18NStringKey.AREAPROMPTSET_RUN_LOWER, locale));
                            break;
                        case (int)GulliverFunctionType.LowerAll:
                            functionsDescription.Add(i18NManager.GetString(I18NStringKey.AREAPROMPTSET_RUN_LOWER_ALL, locale));
                            break;
                        case (int)GulliverFunctionType.Partition1:
                            functionsDescription.Add(i18NManager.GetString(I18NStringKey.AREAPROMPTSET_RUN_PARTITION_RAISE, locale));
                            break;
                        case (int)GulliverFunctionType.Partition0:
                            functionsDescription.Add(i18NManager.GetString(I18NStringKey.AREAPROMPTSET_RUN_PARTITION_LOWER, locale));
                            break;
                        case (int)GulliverFunctionType.Partition2:
                            functionsDescription.Add(i18NManager.GetString(I18NStringKey.AREAPROMPTSET_RUN_PARTITION_RELEASE, locale));
                            break;
                        case (int)GulliverFunctionType.PartitionToggle:
                            functionsDescription.Add(i18NManager.GetString(I18NStringKey.AREAPROMPTSET_RUN_PARTITION_TOGGLE, locale));
                            break;
                    }
                }
            });
            // The phrases keep the order of the distinct functions, and the heading key is the
            // same whichever functions are present.
            return FormatSummaryForControls(I18NStringKey.AREA_GROUPBOX_ALLOW_USER_SET_KEYPADS_TO, functionsDescription.ToArray(), locale);
        }

        /// <summary>
        /// Builds the occupancy/vacancy text in three steps. It first makes the on and off level
        /// texts, then picks one message from which side uses OccVac, the timeout and the
        /// unoccupied level, then appends optional time-clock and sensor-sensitivity sentences. A
        /// null locale falls back to CultureInfo.CurrentCulture for number formatting and
        /// String.Format, while the null itself is still passed to GetString.
        /// </summary>
        private string GetOccVacReportSummary(CultureInfo locale = null)
        {
            string tempSummaryText = "";
            var occupiedLevelString = "";
            var unOccupiedLevelString = "";
            var usedLocale = locale ?? CultureInfo.CurrentCulture;
            if (AutoOnTemplateType == AreaTemplateType.OccVac)
            {
                // The level text is the number in the chosen culture plus the localized percent
                // suffix, so 75 gives "75" followed by that suffix; the markers -1 and -2 then
                // replace it with the previous and fade texts.
                occupiedLevelString = OccupancyTemplateSettings.OccupiedLevel.ToString(usedLocale) + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AREAPROMPTSET_PERCENTAGE,locale);
                if (OccupancyTemplateSettings.OccupiedLevel == -1)
                {
                    occupiedLevelString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AREAPROMPTSET_PREVIOUS,locale);
                }
                else if (OccupancyTemplateSettings.OccupiedLevel == -2)
                {
                    occupiedLevelString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AREAPROMPTSET_FADE,locale);
                }
            }
            // The unoccupied text follows the same rules. It is built only when auto-off uses
            // OccVac; otherwise it stays empty, and none of the messages below reads it.
            if (AutoOffTemplateType == AreaTemplateType.OccVac)
            {
                unOccupiedLevelString = OccupancyTemplateSettings.UnOccupiedLevel.ToString(usedLocale) + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AREAPROMPTSET_PERCENTAGE, locale);
                if (OccupancyTemplateSettings.UnOccupiedLevel == -1)
                {
                    unOccupiedLevelString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AREAPROMPTSET_PREVIOUS, locale);
                }
                else if (OccupancyTemplateSettings.UnOccupiedLevel == -2)
                {
                    unOccupiedLevelString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AREAPROMPTSET_FADE, locale);
                }
            }

            // With auto-on on OccVac: if auto-off uses another type, MANUAL1 gets the occupied
            // level. If both sides use OccVac, a zero timeout picks MANUAL2 (unoccupied level 0)
            // or MANUAL3 (both levels), and a non-zero timeout picks MANUAL4 or MANUAL5, which
            // also take the timeout.
            if (AutoOnTemplateType == AreaTemplateType.OccVac)
            {
                if (AutoOffTemplateType != AreaTemplateType.OccVac)
                {
                    tempSummaryText =
                        String.Format(usedLocale, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AREAPROMPTSET_AUTO_ON_OCCUPANCY_SENSOR_OFF_MANUAL1, locale), occupiedLevelString);
                }
                else if (OccupancyTemplateSettings.TimeOut == Convert.ToUInt16(0))
                {
                    if (OccupancyTemplateSettings.UnOccupiedLevel == 0)
                    {
                        tempSummaryText = String.Format(usedLocale,BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AREAPROMPTSET_AUTO_ON_OCCUPANCY_SENSOR_OFF_MANUAL2,locale), occupiedLevelString);
                    }
                    else
                    {
                        tempSummaryText = String.Format(usedLocale, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AREAPROMPTSET_AUTO_ON_OCCUPANCY_SENSOR_OFF_MANUAL3, locale), occupiedLevelString, unOccupiedLevelString);
                    }
                }
                else if (OccupancyTemplateSettings.UnOccupiedLevel == 0)
                {
                    // TimeOut / 60 is integer division, so 900 becomes 15 and 150 becomes 2; the
                    // remainder is dropped before Convert.ToInt32.
                    tempSummaryText = String.Format(usedLocale, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AREAPROMPTSET_AUTO_ON_OCCUPANCY_SENSOR_OFF_MANUAL4, locale), occupiedLevelString, Convert.ToInt32(OccupancyTemplateSettings.TimeOut / 60));
                }
                else
                {
                    tempSummaryText = String.Format(usedLocale, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AREAPROMPTSET_AUTO_ON_OCCUPANCY_SENSOR_OFF_MANUAL5, locale), occupiedLevelString, Convert.ToInt32(OccupancyTemplateSettings.TimeOut / 60), unOccupiedLevelString);
                }
            }
            else if (AutoOffTemplateType == AreaTemplateType.OccVac)
            {
                // Here auto-off uses OccVac and auto-on does not. A zero timeout gives
                // TURNS_OFF_LIGHTS1 (no arguments, unoccupied level 0) or TURNS_OFF_LIGHTS2 (with
                // the level). A non-zero timeout gives TURNS_OFF_LIGHTS3 (minutes) or
                // TURNS_OFF_LIGHTS4 (minutes and level). When neither side uses OccVac the text
                // stays empty.
                if (OccupancyTemplateSettings.TimeOut == Convert.ToUInt16(0))
                {
                    if (OccupancyTemplateSettings.UnOccupiedLevel == 0)
                    {
                        tempSummaryText = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AREAPROMPTSET_MANUAL_ON_OCCUPANCY_SENSOR_TURNS_OFF_LIGHTS1,locale);
                    }
                    else
                    {
                        tempSummaryText = String.Format(usedLocale, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AREAPROMPTSET_MANUAL_ON_OCCUPANCY_SENSOR_TURNS_OFF_LIGHTS2, locale), unOccupiedLevelString);
                    }
                }
                else if (OccupancyTemplateSettings.UnOccupiedLevel == 0)
                {
                    tempSummaryText = String.Format(usedLocale, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AREAPROMPTSET_MANUAL_ON_OCCUPANCY_SENSOR_TURNS_OFF_LIGHTS3, locale), Convert.ToInt32(OccupancyTemplateSettings.TimeOut / 60));
                }
                else
                {
                    tempSummaryText = String.Format(usedLocale, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AREAPROMPTSET_MANUAL_ON_OCCUPANCY_SENSOR_TURNS_OFF_LIGHTS4, locale), Convert.ToInt32(OccupancyTemplateSettings.TimeOut / 60), unOccupiedLevelString);
                }
            }

            // The extra sentences are added only while occupancy sensing is enabled, and they are
            // appended straight after the message with no separator.
            if (OccupancyTemplateSettings != null && OccupancyTemplateSettings.IsOccupancyEnabled)
            {

                // Only the first DisableOccupancy event and the first EnableOccupancy event are
                // read; they supply the times and days for the time-clock sentence.
                TimeClockEventTemplate disableOccupancyTimeClockEvent = ChildTimeClockEventTemplates.Where(p => p.CommandType == TimeClockEventCommandType.DisableOccupancy).FirstOrDefault();
                TimeClockEventTemplate enableOccupancyTimeClockEvent = ChildTimeClockEventTemplates.Where(p => p.CommandType == TimeClockEventCommandType.EnableOccupancy).FirstOrDefault();
                // DaysOfWeek values are flags joined with |. A disable event on some days and an
                // enable event on the rest can together equal Everyday, which gives TEXT1 with
                // just the two times. Any other non-empty combination gives TEXT2, which also
                // lists the days through ConcatenateDaysOfWeek. If both are None, nothing is
                // added.
                if ((disableOccupancyTimeClockEvent.DaysOfWeek | enableOccupancyTimeClockEvent.DaysOfWeek) == DayOfWeekTypes.All)
                {
                    tempSummaryText += BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AREASUBITEMEDIT_OCCVAC_ENTER_TIMECLOCK_TEXT1, locale, ConvertToAMPMTime(disableOccupancyTimeClockEvent.TimeOfDay, disableOccupancyTimeClockEvent.Offset, locale), ConvertToAMPMTime(enableOccupancyTimeClockEvent.TimeOfDay, enableOccupancyTimeClockEvent.Offset, locale));
                }
                else if ((disableOccupancyTimeClockEvent.DaysOfWeek != DayOfWeekTypes.None || enableOccupancyTimeClockEvent.DaysOfWeek != DayOfWeekTypes.None))
                {
                    tempSummaryText += BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AREASUBITEMEDIT_OCCVAC_ENTER_TIMECLOCK_TEXT2, locale, ConvertToAMPMTime(disableOccupancyTimeClockEvent.TimeOfDay, disableOccupancyTimeClockEvent.Offset, locale), ConvertToAMPMTime(enableOccupancyTimeClockEvent.TimeOfDay, enableOccupancyTimeClockEvent.Offset, locale), ConcatenateDaysOfWeek(disableOccupancyTimeClockEvent.DaysOfWeek, enableOccupancyTimeClockEvent.DaysOfWeek, locale));
                }

                // A template covers every room it is assigned to, while an applied copy covers
                // only its parent Area; the sensor note below is tested against whichever rooms
                // these are.
                List<Area> assignedAreas = new List<Area>();
                if (IsTemplate)
                {
                    assignedAreas.AddRange(ObservableAssignedAreas);
                }
                else
                {
                    assignedAreas.Add(BelridorParent as Area);
                }
                // The note is added when any switch leg in those rooms is assigned to a controller
                // whose communications master device is in the Communications family, is not of
                // the Vive light sensor class, and is not linked through a Vive link. Legs without
                // a controller are skipped.
                if (assignedAreas.Any(delegate(Area area) { return area.ObservableSwitchLegs.Any(delegate(SwitchLeg switchLeg) { return switchLeg.ZonableControllerAssignedTo != null && switchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice.DeviceFamilyType == Infrastructure.DomainObjectFramework.DeviceFamily.Communications && switchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice.DeviceClassType != DeviceClassType.Vive_Device_Light_Sensor && (!(switchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice.LinkToCommunicationsMasterDevice != null && switchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice.LinkToCommunicationsMasterDevice.LinkInfo.LinkType == LinkType.Vive)); }); }))
                {
                    tempSummaryText += BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AREAPROMPTSET_SENSOR_SENSITIVITY_NOTE, locale);
                }
            }
            return tempSummaryText;
        }

        /// <summary>
        /// Assembles the lighting block in a fixed order: lights, color temperature, time clock,
        /// daylight, wall, remote, touch screen, then occupancy. Each part is added only when its
        /// summary is non-empty. The lighting part puts its heading on its own line, the next five
        /// share one line with their heading, and the touch-screen part has no heading here. Every
        /// call passes a null locale.
        /// </summary>
        private string GetLightControlsReportSummary()
        {
            StringBuilder localReportText = new StringBuilder();
            string lightingSummary = GetLightsTypeReportSummary(null);
            if (lightingSummary.Length > 0)
            {
                localReportText.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AREAAUTHORSEQUENCEOFOP_LIGHTING, null) + Environment.NewLine + lightingSummary + Environment.NewLine);
            }
            string colorTemperatureSummary = GetColorTemperatureReportSummary(null);
            if (colorTemperatureSummary.Length > 0)
            {
                localReportText.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.COLOR_TEMP, null) + " " + colorTemperatureSummary + Environment.NewLine);
            }
            string TimeclockSummary = GetTimeclockReportSummary(null);
            if (TimeclockSummary.Length > 0)
            {
                localReportText.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AREAITEM_TIMECLOCK, null) + " " + TimeclockSummary + Environment.NewLine);
            }
            string daylightingHarvestingSummary = GetDaylightReportSummary(null);
            if (daylightingHarvestingSummary.Length > 0)
            {
                localReportText.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AREAITEM_DAYLIGHT, null) + " " + daylightingHarvestingSummary + Environment.NewLine);
            }
            string ManualWallControlForLightSummary = GetManualWallControlForLightReportSummary(null);
            if (ManualWallControlForLightSummary.Length > 0)
            {
                localReportText.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CONTROL_WALL, null) + " " + ManualWallControlForLightSummary + Environment.NewLine);
            }
            string ManualRemoteControlForLightSummary = GetManualRemoteControlForLightReportSummary(null);
            if (ManualRemoteControlForLightSummary.Length > 0)
            {
                localReportText.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CONTROL_REMOTE, null) + " " + ManualRemoteControlForLightSummary + Environment.NewLine);
            }
            string ManualTouchScreenControlForLightSummary = GetManualTouchScreenControlForLightReportSummary(null);
            if (ManualTouchScreenControlForLightSummary.Length > 0)
            {
                localReportText.Append(ManualTouchScreenControlForLightSummary + Environment.NewLine);
            }
            string OccVacSummary = GetOccVacReportSummary(null);
            if (OccVacSummary.Length > 0)
            {
                // OccVacReportHeaderText is joined directly to the occupancy text with no space,
                // unlike the other parts that have a heading.
                localReportText.Append(OccVacReportHeaderText + OccVacSummary + Environment.NewLine);
            }
            return localReportText.ToString();
        }

        /// <summary>
        /// Builds the shade block: a shades heading, then the traditional, manual and drapery shade
        /// summaries, the Hyperion override, the NLO and weather-aware NLO texts, and the wall,
        /// remote and touch-screen shade controls. Each part is added only when non-empty, and the
        /// order shown is the order in the report.
        /// </summary>
        private string GetShadeAndControlReportSummary()
        {
            StringBuilder localReportText = new StringBuilder();
            // The heading is decided from the three shade settings alone, independent of whether
            // the summaries below produce any text.
            if (ShadesType != ShadesType.None || IsManualShadesEnabled || IsDraperyShadesEnabled)
            {
                localReportText.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AAOO_SHADES_CONTROL, null) + Environment.NewLine);
            }
            //Traditional
            string ShadesSummary = GetShadeReportSummary(null);
            if (ShadesSummary.Length > 0)
            {
                localReportText.Append(ShadesSummary + Environment.NewLine);
            }
            //Manual
            string ManualShadesSummary = GetManualShadesReportSummary(null);
            if (ManualShadesSummary.Length > 0)
            {
                localReportText.Append(ManualShadesSummary + Environment.NewLine);
            }
            //Drapery
            string DraperyShadesSummary = GetDraperyShadesReportSummary(null);
            if (DraperyShadesSummary.Length > 0)
            {
                localReportText.Append(DraperyShadesSummary + Environment.NewLine);
            }
            string HyperionOverrideSettingSummary = GetHyperionSettingReportSummary(null);
            if (HyperionOverrideSettingSummary.Length > 0)
            {
                localReportText.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.HYPERION_OVERRIDE, null) + " " + HyperionOverrideSettingSummary + Environment.NewLine);
            }
            //NLO
            var NLOTemplateSummary = NLOTemplateReportText;
            // NLOTemplateReportText and WeatherAwareNloReportText are read as properties and added
            // without a heading of their own.
            if (NLOTemplateSummary.Length > 0)
            {
                localReportText.Append(NLOTemplateSummary + Environment.NewLine);
            }
            //Weather Aware
            var WeatherAwareNloSummary = WeatherAwareNloReportText;
            if (WeatherAwareNloSummary.Length > 0)
            {
                localReportText.Append(WeatherAwareNloSummary + Environment.NewLine);
            }
            // Wall and remote shade controls reuse the same CONTROL_WALL and CONTROL_REMOTE
            // headings as the lighting block.
            string ManualWallControlForShadesSummary = GetManualWallControlForShadesReportSummary(null);
            if (ManualWallControlForShadesSummary.Length > 0)
            {
                localReportText.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CONTROL_WALL, null) + " " + ManualWallControlForShadesSummary + Environment.NewLine);
            }
            string ManualRemoteControlForShadesSummary = GetManualRemoteControlForShadesReportSummary(null);
            if (ManualRemoteControlForShadesSummary.Length > 0)
            {
                localReportText.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CONTROL_REMOTE, null) + " " + ManualRemoteControlForShadesSummary + Environment.NewLine);
            }
            string ManualTouchScreenControlForShadesSummary = GetManualTouchScreenControlForShadesReportSummary(null);
            if (ManualTouchScreenControlForShadesSummary.Length > 0)
            {
                localReportText.Append(ManualTouchScreenControlForShadesSummary + Environment.NewLine);
            }
            return localReportText.ToString();
        }

        /// <summary>
        /// Joins the lighting block, the shade block and the additional controls, quantum, guest
        /// presence detection and temperature sections into one text. A blank-line separator is
        /// added only when something has already been written, so no separator comes before the
        /// first section. A template with nothing enabled yields an empty string.
        /// </summary>
        private string CalculateSequenceOfOperationSummary()
        {
            StringBuilder sequenceOfOperationSummary = new StringBuilder();
            string lightControlsReportSummary = GetLightControlsReportSummary();
            if (lightControlsReportSummary.Length > 0)
            {
                sequenceOfOperationSummary.Append(lightControlsReportSummary);
            }
            string shadeAndControlReportSummary = GetShadeAndControlReportSummary();
            if (shadeAndControlReportSummary.Length > 0)
            {
                if (sequenceOfOperationSummary.Length > 0)
                {
                    sequenceOfOperationSummary.Append(Environment.NewLine);
                }
                sequenceOfOperationSummary.Append(shadeAndControlReportSummary);
            }
            string AdditionalControlsSummary = GetAdditionalControlsReportSummary(null);
            if (AdditionalControlsSummary.Length > 0)
            {
                if (sequenceOfOperationSummary.Length > 0)
                {
                    sequenceOfOperationSummary.Append(Environment.NewLine);
                }
                // The additional, quantum and guest presence sections each put their localized
                // heading on its own line and end with a newline.
                sequenceOfOperationSummary.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AREA_AUTH_OPER_ADDITIONAL_CONTROLS, null) + Environment.NewLine + AdditionalControlsSummary + Environment.NewLine);
            }
            string quantumFunctionsSummary = GetQuantumReportSummary(null);
            if (quantumFunctionsSummary.Length > 0)
            {
                if (sequenceOfOperationSummary.Length > 0)
                {
                    sequenceOfOperationSummary.Append(Environment.NewLine);
                }
                sequenceOfOperationSummary.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AREAMENU_QUANTUM, null) + Environment.NewLine + quantumFunctionsSummary + Environment.NewLine);
            }
            string gpdSummary = GetGuestPresenceDetectionReportSummary(null);
            if (gpdSummary.Length > 0)
            {
                if (sequenceOfOperationSummary.Length > 0)
                {
                    sequenceOfOperationSummary.Append(Environment.NewLine);
                }
                sequenceOfOperationSummary.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GPD_TITLE_TEXT, null) + Environment.NewLine + gpdSummary + Environment.NewLine);
            }
            string manualTemperatureControlledSummary = GetManualTemperatureControlledReportSummary(null);
            if (manualTemperatureControlledSummary.Length > 0)
            {
                if (sequenceOfOperationSummary.Length > 0)
                {
                    sequenceOfOperationSummary.Append(Environment.NewLine);
                }
                // The temperature section comes last and is the only section not followed by a
                // newline.
                sequenceOfOperationSummary.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CONTROL_TEMPERATURE, null) + Environment.NewLine + manualTemperatureControlledSummary);
            }

            return sequenceOfOperationSummary.ToString();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Replaces the -2 marker with a plain level on whichever sides are active. On auto-on, a
        /// time clock or OccVac level becomes 100; on auto-off, a time clock, OccVac or AfterHours
        /// level becomes 0. Other levels are left alone, and each branch does nothing when its
        /// event or settings object is missing.
        /// </summary>
        private void SetLevelToDefaultValues()
        {
            if (AutoOnTemplateType == AreaTemplateType.TimeClock)
            {
                // Only the first SetLightsOnLevel event is changed; any later event with the same
                // command keeps its level.
                var setLightsOnEventTemplate = ChildTimeClockEventTemplates.FirstOrDefault(TCEtemplateModelView => TCEtemplateModelView.CommandType == TimeClockEventCommandType.SetLightsOnLevel);
                // Ignore the time clock event if there is no time clock event provider for this command type
                if (setLightsOnEventTemplate != null)
                {
                    if (setLightsOnEventTemplate.Level == -2)
                    {
                        setLightsOnEventTemplate.Level = 100;
                    }
                }
            }
            else if (AutoOnTemplateType == AreaTemplateType.OccVac && OccupancyTemplateSettings != null)
            {
                if (OccupancyTemplateSettings.OccupiedLevel == -2)
                {
                    OccupancyTemplateSettings.OccupiedLevel = 100;
                }
            }

            // Auto-off is checked independently of auto-on, so one call can reset both sides.
            if (AutoOffTemplateType == AreaTemplateType.TimeClock)
            {
                var setLightsOffEventTemplate = ChildTimeClockEventTemplates.FirstOrDefault(TCEtemplateModelView => TCEtemplateModelView.CommandType == TimeClockEventCommandType.SetLightsOffLevel);
                // Ignore the time clock event if there is no time clock event provider for this command type
                if (setLightsOffEventTemplate != null)
                {
                    if (setLightsOffEventTemplate.Level == -2)
                    {
                        setLightsOffEventTemplate.Level = 0;
                    }
                }
            }
            else if (AutoOffTemplateType == AreaTemplateType.OccVac)
            {
                if (OccupancyTemplateSettings != null && OccupancyTemplateSettings.UnOccupiedLevel == -2)
                {
                    OccupancyTemplateSettings.UnOccupiedLevel = 0;
                }
            }
            else if (AutoOffTemplateType == AreaTemplateType.AfterHours)
            {
                if (AfterHoursSettings != null && AfterHoursSettings.SetToLevel == -2)
                {
                    AfterHoursSettings.SetToLevel = 0;
                }
            }
        }

        /// <summary>
        /// Sets the lights-on level from the daylight-harvesting switch: -2 when harvesting is on,
        /// 100 when it is off. It acts only for SetLightsOnLevel with a TimeClock or OccVac type;
        /// any other command or type leaves every level unchanged. For example, with harvesting on,
        /// an OccVac OccupiedLevel becomes -2, which GetOccVacReportSummary prints as the fade text
        /// and SetLevelToDefaultValues turns back into 100.
        /// </summary>
        private void UpdateLevelForDaylightHarvesting(AreaTemplateType areaTemplateType, TimeClockEventCommandType timeClockEventCommandType)
        {
            if (timeClockEventCommandType == TimeClockEventCommandType.SetLightsOnLevel)
            {
                if (areaTemplateType == AreaTemplateType.TimeClock)
                {
                    // The lookup uses the command type passed in, which at this point can only be
                    // SetLightsOnLevel; only the first matching event is updated.
                    var timeEventTemplate = ChildTimeClockEventTemplates.FirstOrDefault(TCEtemplateModelView => TCEtemplateModelView.CommandType == timeClockEventCommandType);
                    if (timeEventTemplate != null)
                    {
                        timeEventTemplate.Level = IsDaylightHarvestingEnabled ? -2 : 100;
                    }
                }
                else if (areaTemplateType == AreaTemplateType.OccVac && OccupancyTemplateSettings != null)
                {
                    OccupancyTemplateSettings.OccupiedLevel = IsDaylightHarvestingEnabled ?
                        -2 : 100;
                }
            }
        }

        /// <summary>
        /// Lists the item types the template currently uses, in the fixed order of the checks
        /// below, and returns a new list on every call. Everything is derived from the template's
        /// own properties and settings.
        /// </summary>
        public IList<AreaItemType> GetSelectedBaseAreaItemTypes()
        {
            IList<AreaItemType> selectedBaseAreaItemTypes = new List<AreaItemType>();

            if (LightsType != LightsType.None)
            {
                selectedBaseAreaItemTypes.Add(AreaItemType.Loads);
            }

            // FunctionType is read as bit flags: the 0x0001 bit adds LightFunctions and the 0x0002
            // bit adds ShadeFunctions. A manual control whose value has both bits therefore adds
            // both types, and each type is added once however many controls match.
            if (ObservableManualControlTemplateSettings.Any(manualCtrlTempSetting => ((int)manualCtrlTempSetting.StandAloneQSTemplateButtonGroupInfo.FunctionType & 0x0001) == 0x0001))
            {
                selectedBaseAreaItemTypes.Add(AreaItemType.LightFunctions);
            }
            if (ObservableManualControlTemplateSettings.Any(manualCtrlTempSetting => ((int)manualCtrlTempSetting.StandAloneQSTemplateButtonGroupInfo.FunctionType & 0x0002) == 0x0002))
            {
                selectedBaseAreaItemTypes.Add(AreaItemType.ShadeFunctions);
            }
            if (AutoOnTemplateType != AreaTemplateType.None)
            {
                selectedBaseAreaItemTypes.Add(AreaItemType.LightsAutoOn);
            }
            if (AutoOffTemplateType != AreaTemplateType.None)
            {
                selectedBaseAreaItemTypes.Add(AreaItemType.LightsAutoOff);
            }
            // Advanced occupancy settings appear only when one side uses OccVac and occupancy
            // sensing is enabled in the settings.
            if (AutoOnTemplateType == AreaTemplateType.OccVac || AutoOffTemplateType == AreaTemplateType.OccVac)
            {
                if (OccupancyTemplateSettings != null && OccupancyTemplateSettings.IsOccupancyEnabled)
                {
                    selectedBaseAreaItemTypes.Add(AreaItemType.OccVacAdvancedSettings);
                }
            }
            if (IsDaylightHarvestingEnabled)
            {
                selectedBaseAreaItemTypes.Add(AreaItemType.Daylight);
            }
            if (ShadesType != ShadesType.None)
            {
                selectedBaseAreaItemTypes.Add(AreaItemType.Shades);
            }
            if (AutoControlShadeTemplateType != AreaTemplateType.None)
            {
                selectedBaseAreaItemTypes.Add(AreaItemType.AutoControlShade);
            }
            // NaturalLightOptimizer adds NLOShade on top of the AutoControlShade type already
            // added above.
            if (AutoControlShadeTemplateType == AreaTemplateType.NaturalLightOptimizer)
            {
                selectedBaseAreaItemTypes.Add(AreaItemType.NLOShade);
            }
            if (IsManualShadesEnabled)
            {
                selectedBaseAreaItemTypes.Add(AreaItemType.ManualShades);
            }
            if (IsDraperyShadesEnabled)
            {
                selectedBaseAreaItemTypes.Add(AreaItemType.AlenaDrapery);
            }
            if (IsTemperatureEnabled)
            {
                selectedBaseAreaItemTypes.Add(AreaItemType.Temperature);
            }
            if (AutoControlTemperatureTemplateType != AreaTemplateType.None)
            {
                selectedBaseAreaItemTypes.Add(AreaItemType.AutoControlTemperature);
            }
            if (IsHyperionOverrideEnabled)
            {
                selectedBaseAreaItemTypes.Add(AreaItemType.HyperionOverride);
            }
            // Property management takes precedence: when it is enabled, the day/night welcome type
            // is not added even if that is enabled too.
            if (GuestPresenceDetectionTemplateSetting != null)
            {
                if (GuestPresenceDetectionTemplateSetting.IsPropertyManagementEnabled)
                {
                    selectedBaseAreaItemTypes.Add(AreaItemType.GPDPropertyManagement);
                }
                else if (GuestPresenceDetectionTemplateSetting.IsDayNightWelcomeEnabled)
                {
                    selectedBaseAreaItemTypes.Add(AreaItemType.GPDDayNightWelcomScene);
                }
            }
            // Each value of QuantumFunctionType is tested as a flag against QuantumFunctions and
            // mapped through AreaItemTypeHelperMethods; None and AdvancedSequencing never produce
            // an item type. The types are added in the ascending value order in which
            // Enum.GetValues returns them.
            foreach (QuantumFunctionType type in Enum.GetValues(typeof(QuantumFunctionType)))
            {
                switch (type)
                {
                    case QuantumFunctionType.None:
                    case QuantumFunctionType.AdvancedSequencing:
                        break;
                    default:
                        if ((QuantumFunctions & type) != 0)
                        {
                            selectedBaseAreaItemTypes.Add(AreaItemTypeHelperMethods.GetAreaItemTypeForQuantumFunctionType(type));
                        }
                        break;
                }
            }
            // Additional functions use the same flag test and mapping, with None skipped.
            foreach (AdditionalFunctionType type in Enum.GetValues(typeof(AdditionalFunctionType)))
            {
                if (type != AdditionalFunctionType.None)
                {
                    if ((AdditionalFunctions & type) != 0)
                    {
                        selectedBaseAreaItemTypes.Add(AreaItemTypeHelperMethods.GetAreaItemTypeForAdditionalFunctionType(type));
                    }
                }
            }

            return selectedBaseAreaItemTypes;
        }
        #endregion

        #region Internal Methods
        internal void ValidateAssignedAreas(AreaItemType baseItemType)
        {
            if (IsTemplate)
            {
                // Validate individually for each area assigned to its drawing area model view
                var assignedAreas = GetAssignedAreas();
                foreach (Area area in assignedAreas)
                {
                    area.ValidateAssignedTemplateAreaItemType(baseItemType);
                }
            }
            else
            {
                // In case of empty segments , we may not have the template auto generated by Gulliver. We need not notify anything in this case
                // The parent area will take care of the appropriate handlings
                if (!IsTemplateAutoGenerated)
                    ((Area)BelridorParent).ValidateAssignedTemplateAreaItemType(baseItemType);
            }
        }
        #endregion

        #region Public Methods & Properties

        /// <summary>
        /// True only when lights and shades are None, temperature, manual and drapery shades are
        /// off, no additional or quantum functions are set, and Notes is null or empty. Automatic
        /// modes, daylight harvesting and the Hyperion override are not part of this test.
        /// </summary>
        public bool IsEmptyAreaTemplate
        {
            get
            {
                return LightsType == LightsType.None &&
                    ShadesType == ShadesType.None &&
                    !IsTemperatureEnabled &&
                    !IsManualShadesEnabled &&
                    !IsDraperyShadesEnabled &&
                    AdditionalFunctions == AdditionalFunctionType.None &&
                    QuantumFunctions == QuantumFunctionType.None &&
                    string.IsNullOrEmpty(Notes);

            }
        }

        /// <summary>
        /// True only for a template that is empty by IsEmptyAreaTemplate and has no assigned areas;
        /// an applied copy never counts, because IsTemplate is false for it.
        /// </summary>
        public bool IsUnappliedAndEmptyAreaTemplate
        {
            get
            {
                return IsTemplate && IsEmptyAreaTemplate && GetAssignedAreas().Count == 0;
            }
        }
        /// <summary>
        /// The label is the room type's label followed by labelpostfix, or an empty string when
        /// there is no room type.
        /// </summary>
        public string Label
        {
            get
            {
                if (RoomType == null)
                    return string.Empty;

                return RoomType.Label + labelpostfix;
            }
        }
        /// <summary>
        /// The getter always reads through RoomType and returns null when there is none; the setter
        /// passes the value to SetProperty under the TemplateColorInfo name.
        /// </summary>
        public AreaTemplateColorInfo TemplateColorInfo
        {
            get
            {
                if (RoomType == null)
                    return null;

                return RoomType.TemplateColorInfo;
            }
            set
            {
                SetProperty("TemplateColorInfo", value);

            }
        }
        /// <summary>
        /// RoomType is read-only here and comes from the roomType field; when it is null, Label is
        /// empty and TemplateColorInfo is null.
        /// </summary>
        public RoomType RoomType
        {
            get
            {
                return roomType;
            }
        }
        #endregion
    }
}
