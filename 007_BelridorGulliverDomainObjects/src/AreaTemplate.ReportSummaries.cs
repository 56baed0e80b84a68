/*
 * Turns an area template's settings into localized report text, with one private builder per
 * topic. Each builder returns an empty string when its feature is off or does not apply, so the
 * caller can skip it. Every string comes from the I18N reader for the given locale, and the time,
 * level and day helpers format the values that the after-hours and circadian texts embed. Several
 * builders also read state outside the template: the processor counts on QuantumLicenseManager
 * decide which variants are written, and the assigned areas and their devices decide the
 * thermostat check and the room list. The room list groups the areas that use the template by
 * floor, then by parent area, one line per parent.
 */
namespace Belridor.Gulliver.DomainObjects {

    #region Using Directives
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.InfoObjects;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.PCDesigner.DatabaseAccessServices;
    using System.Collections.Generic;
    using System;
    using System.Linq;
    using System.Globalization;
    using System.Text;
    #endregion

    #region IMPLEMENTATION

    /// <summary>
    /// Area Template class.
    /// </summary>
    public partial class AreaTemplate : ProjectDomainObjectBase,
        IAssociationObject<AreaTemplate, Area>,
        IAssociationObject<AreaTemplate, SpaceType> {

        #region Private Methods
        /// <summary>
        /// Gets After Hours string.
        /// </summary>
        /// <param name="currentCulture">Current CultureInfo</param>
        /// <param name="AfterHoursBeginTemplate">After Hours Begin Template</param>
        /// <param name="AfterHoursEndTemplate">After Hours End Template</param>
        /// <param name="locale">Culture to translate the reportSummary</param>
        /// <returns>AfterHourString</returns>
        private string GetAfterHourString(CultureInfo currentCulture, TimeClockEventTemplate AfterHoursBeginTemplate, TimeClockEventTemplate AfterHoursEndTemplate, CultureInfo locale) {
            // Both variants of the after-hours sentence are built up front, and the processor
            // counts checked below decide which ones reach the report. Each starts with a space so
            // it can follow earlier text directly. Begin and end times go through
            // ConvertToAMPMTime, and the level is taken from the begin event only.
            string afterHrString = " ";
            afterHrString += string.Format(currentCulture, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AREAPROPERTY_AFTERHRS, locale), ConvertToAMPMTime(AfterHoursBeginTemplate.TimeOfDay, AfterHoursBeginTemplate.Offset, locale),
            ConvertToAMPMTime(AfterHoursEndTemplate.TimeOfDay, AfterHoursEndTemplate.Offset, locale), 3, GetLevelString(AfterHoursBeginTemplate.Level, locale), AfterHoursSettingsSingleChild.Value.SensorTimeout);

            // The OMNI variant uses a different resource key and takes the same values without the
            // literal 3 that the standard text passes as its third argument.
            string afterHrStringOMNI = " ";
            afterHrStringOMNI += string.Format(currentCulture, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AREAPROPROTY_AFTERHRS_OMNI, locale), ConvertToAMPMTime(AfterHoursBeginTemplate.TimeOfDay, AfterHoursBeginTemplate.Offset, locale),
                ConvertToAMPMTime(AfterHoursEndTemplate.TimeOfDay, AfterHoursEndTemplate.Offset, locale), GetLevelString(AfterHoursBeginTemplate.Level, locale), AfterHoursSettingsSingleChild.Value.SensorTimeout);

            // One line is appended per processor family present in the project:
            // AthenaProcessorsCount adds the OMNI text and QuantumProcessorsCount adds the
            // standard text, in that order.
            var reportData = new StringBuilder();
            // The family labels are prepended only when both counts are positive, so each of the
            // two lines carries its label. With one family only, its line is written without a
            // label.
            if (QuantumLicenseManager.Instance.AthenaProcessorsCount > 0 && QuantumLicenseManager.Instance.QuantumProcessorsCount > 0) {
                // Prepend the Labels
                afterHrStringOMNI = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.REPORT_EXCEPTIONFEATUREESUMMARY_ATHENA, locale) + afterHrStringOMNI;
                afterHrString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.REPORT_EXCEPTIONFEATUREESUMMARY_QUANTUM, locale) + afterHrString;
            }

            if (QuantumLicenseManager.Instance.AthenaProcessorsCount > 0) {
                _ = reportData.AppendLine(afterHrStringOMNI);
            }

            if (QuantumLicenseManager.Instance.QuantumProcessorsCount > 0) {
                _ = reportData.AppendLine(afterHrString);
            }

            // Example: Athena 2 and Quantum 0 gives only the unlabelled OMNI line followed by a
            // newline. Both counts positive gives the labelled OMNI line, then the labelled
            // standard line.
            string afterHrStringOMNIAndAthena = reportData.ToString();

            // With no processor of either family the builder stays empty, and the unlabelled OMNI
            // text, still with its leading space, is returned instead of an empty string.
            return string.IsNullOrEmpty(afterHrStringOMNIAndAthena) ? afterHrStringOMNI : afterHrStringOMNIAndAthena;
        }
        /// <summary>
        /// Get Level string.
        /// </summary>
        /// <param name="level">Level</param>
        /// <param name="locale">Culture to translate</param>
        /// <returns>level string</returns>
        private static string GetLevelString(int level, CultureInfo locale) {
            // The numeric form is built first and then replaced for the two special values. A null
            // locale falls back to the current culture for formatting the number. Example: 75
            // gives "75" followed by the localized percent sign.
            string levelString = level.ToString(locale ?? CultureInfo.CurrentCulture) + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PERCENTAGE_SIGN, locale);

            // -1 and -2 are not percentages here: they render as the localized On and Off words.
            // Any other negative value still prints as a percentage.
            if (level == -1) {
                levelString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ON, locale);
            }
            else if (level == -2) {
                levelString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.OFF, locale);
            }

            return levelString;
        }

        /// <summary>
        /// To cancatenate the two set of Days
        /// </summary>
        /// <param name="DaysOfWeek1">1'st Day of Week</param>
        /// <param name="DaysOfWeek2">2'nd Day of Week</param>
        /// <param name="locale">Culture to translate the string</param>
        /// <returns></returns>
        private static string ConcatenateDaysOfWeek(DayOfWeekTypes DaysOfWeek1, DayOfWeekTypes DaysOfWeek2, CultureInfo locale) {
            // When both inputs are None, the result is the empty string and
            // MergeSelectedDaysString is never called.
            string daysOfWeek = string.Empty;

            DayOfWeekTypes DaysOfWeek = DayOfWeekTypes.None;

            if (DaysOfWeek1 != DayOfWeekTypes.None || DaysOfWeek2 != DayOfWeekTypes.None) {
                // Every defined enum value, including combined ones such as All, is tested. A
                // value is added when either input holds all of its bits, so the result is the
                // union of both inputs. Example: Monday|Tuesday with Tuesday|Friday gives
                // Monday|Tuesday|Friday.
                foreach (DayOfWeekTypes dayFlags in Enum.GetValues(typeof(DayOfWeekTypes))) {
                    // Skip 'None' as it has a value of 0 which will always match.
                    if (dayFlags != DayOfWeekTypes.None) {
                        if ((DaysOfWeek1 & dayFlags) == dayFlags || (DaysOfWeek2 & dayFlags) == dayFlags) {
                            DaysOfWeek |= dayFlags;
                        }
                    }
                }

                // MergeSelectedDaysString receives the single combined value rather than two
                // separate day sets.
                daysOfWeek = MergeSelectedDaysString(DaysOfWeek, locale);
            }

            return daysOfWeek;
        }
        /// <summary>
        /// Retrieves the HyperionSettings string while taking of Optional Dayofweek.
        /// </summary>
        /// <param name="locale"></param>
        private string GetHyperionSettingReportSummary(CultureInfo locale = null) {
            // The circadian text is produced only when the template has Hyperion settings and the
            // project contains a Quantum processor; otherwise the empty string is returned.
            string HyperionSettings = string.Empty;
            if (this.HyperionTemplateSettings != null && QuantumLicenseManager.Instance.IsProjectContainsQuantumProcessor) {
                // The seven settings fill the resource's placeholders in this order: work surface
                // height, maximum sunlight penetration, facade angle, minimum interval, override
                // time, shade open height and shade closed height.
                string hyperionSettingsString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AREAPROPERTY_CIRCADIANLIGHTING,
               locale, this.HyperionTemplateSettings.WorkSurfaceHeight, this.HyperionTemplateSettings.MaxSunlightPenetration, this.HyperionTemplateSettings.FacadeAngle, this.HyperionTemplateSettings.MinInterval, this.HyperionTemplateSettings.OverrideTime, this.HyperionTemplateSettings.ShadeOpenHeight, this.HyperionTemplateSettings.ShadeClosedHeight);
               
                // Only the first start-schedule event and the first end-schedule event are read;
                // later events with the same command type are not reported.
                TimeClockEventTemplate startEvent = ChildTimeClockEventTemplates.Where(p => p.CommandType == TimeClockEventCommandType.StartHyperionSchedule).FirstOrDefault();
                TimeClockEventTemplate endEvent = ChildTimeClockEventTemplates.Where(p => p.CommandType == TimeClockEventCommandType.EndHyperionSchedule).FirstOrDefault();

                // When neither event has any day selected, the whole summary is dropped, including
                // the settings text already built above, and the empty string is returned.
                if (startEvent.DaysOfWeek != DayOfWeekTypes.None || endEvent.DaysOfWeek != DayOfWeekTypes.None) {
                    string daysOfWeekString = string.Empty;
                    // If the two day sets together cover every day, the single "any day" text is
                    // used instead of a day list.
                    if ((startEvent.DaysOfWeek | endEvent.DaysOfWeek) == DayOfWeekTypes.All) {
                        daysOfWeekString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.EDIT_NOTIFICATION_DAYS_ANYDAY, locale);
                    }
                    else {
                        daysOfWeekString = ConcatenateDaysOfWeek(startEvent.DaysOfWeek, endEvent.DaysOfWeek, locale);
                    }

                    // The override flag only picks which sentence is used. Both sentences take the
                    // start time, end time and day text as their three arguments.
                    I18NStringKey hyperionOverride = IsHyperionOverrideEnabled ? I18NStringKey.TEMPLATIZATION_SUMMARYREPORT_CIRCADIANLIGHTING_OVERRIDE : I18NStringKey.TEMPLATIZATION_SUMMARYREPORT_CIRCADIANLIGHTING_NOOVERRIDE;
                    HyperionSettings = hyperionSettingsString + " " + BelridorI18NReader.GetReader().GetInstance().GetString(hyperionOverride, locale, ConvertToAMPMTime(startEvent.TimeOfDay,
                        startEvent.Offset, locale), ConvertToAMPMTime(endEvent.TimeOfDay, endEvent.Offset, locale), daysOfWeekString);
                }
            }

            return HyperionSettings;
        }

        /// <summary>
        /// Retrieve Shade Information of Area's Area Template.
        /// </summary>
        /// <param name="locale">Culture to translate the string.</param>
        /// <returns>Return Shades Information.</returns>
        private string GetShadeReportSummary(CultureInfo locale = null) {
            // Any shade type other than None yields the same fixed text; the type itself is not
            // written.
            string Shades = string.Empty;
            if (this.ShadesType != ShadesType.None) {
                Shades = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SHADESAPPLICABLE, locale);
            }
            return Shades;
        }

        /// <summary>
        /// Retrieve Manual Shade Information of Area's Area Template.
        /// </summary>
        /// <param name="locale">Culture to translate the string.</param>
        /// <returns>Return Manual Shade Information.</returns>
        private string GetManualShadesReportSummary(CultureInfo locale = null) {
            // Empty unless manual shades are enabled on the template.
            string Shades = string.Empty;
            if (IsManualShadesEnabled) {
                Shades = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SENSOR_MANUALSHADES, locale);
            }
            return Shades;
        }

        /// <summary>
        /// Retrieve Drapery Shade Information of Area's Area Template.
        /// </summary>
        /// <param name="locale">Culture to translate the string.</param>
        /// <returns>Return Drapery Shade Information.</returns>
        private string GetDraperyShadesReportSummary(CultureInfo locale = null) {
            // Empty unless drapery shades are enabled on the template.
            string Shades = string.Empty;
            if (IsDraperyShadesEnabled) {
                Shades = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TEMPLATE_DRAPERY_SHADE_SETTING, locale);
            }
            return Shades;
        }

        /// <summary>
        /// Is Thermostat added in occupancy and area level or not.
        /// </summary>
        /// <returns>Return true if thermostat added otherwise return false.</returns>
        private bool IsThermostatAddedInArea() {
            // Assigned areas are checked first; the template's own parent is checked only when
            // none of them holds a thermostat. A device counts when its model's control station
            // device type passes IsThermostat, and Any stops at the first match.
            bool isThermostatAdded = false;
            if (GetAssignedAreas().Any(area => area.GetAllControlStationDevices().Any(csd => ControlStationDeviceTypeExtensionMethods.IsThermostat(csd.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType)))) {
                isThermostatAdded = true;
            }
            else if (BelridorParent is Area areaToCheck) {
                // This check applies only when the template's BelridorParent is an Area; any other
                // parent leaves the result false.
                if (areaToCheck.GetAllControlStationDevices().Any(csd => ControlStationDeviceTypeExtensionMethods.IsThermostat(csd.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType))) {
                    isThermostatAdded = true;
                }
            }

            return isThermostatAdded;
        }

        /// <summary>
        /// Retrieve Temperature controlled with template summary string.
        /// </summary>
        /// <param name="locale">Culture to translate the string.</param>
        /// <returns>Return Temperature summary string.</returns>
        private string GetManualTemperatureControlledReportSummary(CultureInfo locale = null) {
            string temperatureControl = string.Empty;
            // Comfort-control text appears only when temperature is enabled, temperature is not
            // under guest presence detection, and a thermostat exists. IsThermostatAddedInArea is
            // evaluated last, so its walk over areas and devices runs only when both property
            // checks pass.
            if (IsTemperatureEnabled && (AutoControlTemperatureTemplateType != AreaTemplateType.GuestPresenceDetection) && IsThermostatAddedInArea()) {
                temperatureControl = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TEMP_COMFORT_CONTROL, locale);
            }

            return temperatureControl.ToString();
        }

        /// <summary>
        /// GetGuestPresenceDetectionReportSummary.
        /// </summary>
        /// <param name="locale">locale (optional)</param>
        /// <returns>GuestPresence detection summary string.</returns>
        private string GetGuestPresenceDetectionReportSummary(CultureInfo locale = null) {
            // The text is built in a fixed order: property management details, the day/night
            // welcome block, a second no-welcome line for temperature, the shared detection and
            // timeout line, and a final property management line. A newline is inserted only when
            // the builder already holds text, so the result never starts with a blank line.
            StringBuilder stringbuilder = new StringBuilder();
            // The occupancy state text joins the lighting and temperature parts wherever both
            // appear in one sentence.
            string occupancyState = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.OCCUPANCY_STATE, locale);

            bool isGuestPresenceDetectionForLightSelected = this.AutoOnTemplateType == AreaTemplateType.GuestPresenceDetection;
            bool isGuestPresenceDetectionForTemperatureSelected = this.AutoControlTemperatureTemplateType == AreaTemplateType.GuestPresenceDetection;

            // Nothing is written unless settings exist and guest presence detection drives lights,
            // temperature or both; otherwise the result is the empty string.
            if (this.GuestPresenceDetectionTemplateSetting != null && (isGuestPresenceDetectionForLightSelected || isGuestPresenceDetectionForTemperatureSelected)) {

                bool isGuestPresenceDetectionForLightAndTemperatureCapable = false;

                if (this.AutoGeneratedFrom != null) {
                    isGuestPresenceDetectionForLightAndTemperatureCapable = this.GuestPresenceDetectionTemplateSetting.IsDoorLockLicensePresent && !this.AutoGeneratedFrom.GetAllSensors()
                        .Any(sensor => sensor.IsMyRoomDoorSensor);
                }

                // Property Management
                if (this.GuestPresenceDetectionTemplateSetting.IsPropertyManagementEnabled) {
                    // Capability or temperature detection adds the capable-details text.
                    // Capability then adds the light details, joined to the temperature details by
                    // the occupancy state text when temperature detection is selected too.
                    if (isGuestPresenceDetectionForLightAndTemperatureCapable || isGuestPresenceDetectionForTemperatureSelected) {
                        _ = stringbuilder.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TEMPLATE_GPD_PMS_CAPABLE_DETAILS, locale));
                    }

                    if (isGuestPresenceDetectionForLightAndTemperatureCapable) {
                        _ = stringbuilder.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LIGHT_DETAILS, locale));

                        if (isGuestPresenceDetectionForTemperatureSelected) {
                            _ = stringbuilder.Append(occupancyState);
                        }
                    }

                    if (isGuestPresenceDetectionForTemperatureSelected) {
                        _ = stringbuilder.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TEMP_DETAILS, locale));
                    }
                }

                // Day Night Welcome
                if ((this.GuestPresenceDetectionTemplateSetting.IsDayNightWelcomeEnabled || isGuestPresenceDetectionForLightAndTemperatureCapable)) {
                    // Inside the welcome block, the occupied part comes before the vacant part. A
                    // non-capable light selection writes the full occupied setting and details,
                    // while capability with temperature writes only the occupied setting.
                    if (isGuestPresenceDetectionForLightSelected && !isGuestPresenceDetectionForLightAndTemperatureCapable) {
                        if (stringbuilder.Length > 0) {
                            _ = stringbuilder.Append(Environment.NewLine);
                        }

                        _ = stringbuilder.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LIGHT_GPD_OCCUPIED_SETTING_DETAILS, locale));

                        _ = stringbuilder.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LIGHT_GPD_OCCUPIED_DETAILS, locale));
                    }
                    if (isGuestPresenceDetectionForLightAndTemperatureCapable && isGuestPresenceDetectionForTemperatureSelected) {
                        if (stringbuilder.Length > 0) {
                            _ = stringbuilder.Append(Environment.NewLine);
                        }
                        _ = stringbuilder.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LIGHT_GPD_OCCUPIED_SETTING_DETAILS, locale));
                    }

                    // The comfort text is appended without a newline, so it continues the occupied
                    // sentence. The flag passed is the inverse of capability, so the occupancy
                    // state prefix is written only in the non-capable case.
                    if (isGuestPresenceDetectionForTemperatureSelected) {

                        this.AddTemperatureComfortModeText(stringbuilder, !isGuestPresenceDetectionForLightAndTemperatureCapable, locale);
                    }

                    if (isGuestPresenceDetectionForLightSelected && !isGuestPresenceDetectionForLightAndTemperatureCapable) {
                        if (stringbuilder.Length > 0) {
                            _ = stringbuilder.Append(Environment.NewLine);
                        }
                        _ = stringbuilder.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LIGHT_GPD_VACANT_SETTING_DETAILS, locale));
                        _ = stringbuilder.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LIGHT_GPD_VACANT_DETAILS, locale));

                        // For a non-capable light selection with temperature, the comfort text
                        // also follows the vacant details, so it appears after both the occupied
                        // and the vacant part.
                        if (isGuestPresenceDetectionForTemperatureSelected) {
                            this.AddTemperatureComfortModeText(stringbuilder, !isGuestPresenceDetectionForLightAndTemperatureCapable, locale);
                        }
                    }

                    if (isGuestPresenceDetectionForLightAndTemperatureCapable && isGuestPresenceDetectionForTemperatureSelected) {
                        if (stringbuilder.Length > 0) {
                            _ = stringbuilder.Append(Environment.NewLine);
                        }
                        _ = stringbuilder.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LIGHT_GPD_VACANT_SETTING_DETAILS, locale));
                        this.AddTemperatureComfortModeText(stringbuilder, !isGuestPresenceDetectionForLightAndTemperatureCapable, locale);
                    }
                }
                else {
                    // With neither welcome nor capability, a single no-welcome line replaces the
                    // occupied and vacant parts. Lights add the combined occupied/vacant details,
                    // and the helper adds comfort text only when temperature is under detection.
                    if (stringbuilder.Length > 0) {
                        _ = stringbuilder.Append(Environment.NewLine);
                    }
                    _ = stringbuilder.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NO_DAY_NIGHT_WELCOME_DETAILS, locale));
                    if (isGuestPresenceDetectionForLightSelected) {
                        _ = stringbuilder.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LIGHT_GPD_OCCUPIED_VACANT_DETAILS, locale));
                    }

                    this.AddTemperatureComfortModeText(stringbuilder, !isGuestPresenceDetectionForLightAndTemperatureCapable, locale);
                }

                // Temperature detection always adds this second no-welcome line, whether or not
                // the welcome block ran.
                if (isGuestPresenceDetectionForTemperatureSelected) {
                    if (stringbuilder.Length > 0) {
                        _ = stringbuilder.Append(Environment.NewLine);
                    }
                    _ = stringbuilder.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NO_DAY_NIGHT_WELCOME_DETAILS_2, locale));
                }

                // Example: lights only, not capable, no property management, welcome enabled. The
                // result is the occupied setting and details, a newline, the vacant setting and
                // details, a newline, then the detection line with the occupancy-detected text and
                // the timeout part.
                if (stringbuilder.Length > 0) {
                    _ = stringbuilder.Append(Environment.NewLine);
                }
                _ = stringbuilder.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LIGHT_AND_TEMP_GPD_DETAILS, locale));
                if (isGuestPresenceDetectionForLightSelected) {
                    _ = stringbuilder.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AUTOCONTROL_OCCUPANCY_DETECTED, locale));
                }

                if (isGuestPresenceDetectionForTemperatureSelected) {
                    if (isGuestPresenceDetectionForLightSelected) {
                        _ = stringbuilder.Append(occupancyState);
                    }
                    _ = stringbuilder.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PRESERCE_DETECTED_TEXT, locale));
                }

                // The timeout part goes on the same line as the detection text, with TimeoutPeriod
                // as its argument.
                _ = stringbuilder.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GPD_TIMEOUT_SETTING_DETAILS_PART1, locale, this.GuestPresenceDetectionTemplateSetting.TimeoutPeriod));

                // The closing property management line repeats the detection pattern:
                // occupancy-detected text for lights, then, when both are selected, the occupancy
                // state before the presence-occupied text.
                if (this.GuestPresenceDetectionTemplateSetting.IsPropertyManagementEnabled) {
                    // GUEST PRESENCE DETECTION - SUMMARY & DETAILS REPORT LINE 11
                    if (stringbuilder.Length > 0) {
                        _ = stringbuilder.Append(Environment.NewLine);
                    }
                    _ = stringbuilder.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GPD_TIMEOUT_SETTING_DETAILS_PART2, locale));
                    if (isGuestPresenceDetectionForLightSelected) {
                        _ = stringbuilder.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AUTOCONTROL_OCCUPANCY_DETECTED, locale));
                    }

                    if (isGuestPresenceDetectionForTemperatureSelected) {
                        if (isGuestPresenceDetectionForLightSelected) {
                            _ = stringbuilder.Append(occupancyState);
                        }
                        _ = stringbuilder.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PRESERCE_DETECTED_OCCUPIED_TEXT, locale));
                    }
                }
            }

            return stringbuilder.ToString();
        }
        /// <summary>
        /// Add Guest Presence Detection mode for Temperature.
        /// </summary>
        /// <param name="result">Report summary string builder.</param>
        /// <param name="isGuestPresenceDetectionForLightSelected">GPD for light is selected or not.</param>
        /// <param name="locale">Locale (optional).</param>
        private void AddTemperatureComfortModeText(StringBuilder result, bool isGuestPresenceDetectionForLightSelected,CultureInfo locale = null) {
            // Nothing is written unless temperature is under guest presence detection. When the
            // flag is true, the occupancy state text comes before the comfort mode text; the
            // callers here pass the inverse of the capability result as that flag.
            string occupancyState = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.OCCUPANCY_STATE, locale);
            if (this.AutoControlTemperatureTemplateType == AreaTemplateType.GuestPresenceDetection) {
                if (isGuestPresenceDetectionForLightSelected) {
                    _ = result.Append(occupancyState);
                }
                _ = result.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MODE_SET_COMFORT_TEXT, locale));
            }
        }
        /// <summary>
        /// Retrieves the Daylighting settings for the current Area and appends the child Areas that share the Daylighting Settings.
        /// </summary>
        /// <param name="locale"></param>
        private string GetDaylightReportSummary(CultureInfo locale = null) {
            // The summary is built only when the template has lights and daylight harvest
            // settings; if either is missing, the empty string is returned.
            string DayLightingString = string.Empty;
            if (this.LightsType != LightsType.None && this.DaylightHarvestSettings != null) {
                // there is possibility that daylighting setting is null for some reason so putting
                // null check here.
                if ((LightsType & (LightsType.Dimmed | LightsType.Oblania)) != 0) {
                    // Dimmed and Oblania lights share the same dimmed text.
                    DayLightingString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DEVICETYPE_DIMMED, locale);
                }

                // Switched text is appended after the dimmed text with no separator.
                // Dimmed|Switched gives both texts run together, and Switched alone gives only the
                // switched text.
                if ((LightsType & LightsType.Switched) != 0) {
                    DayLightingString += BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TEMPLATATIONREPORT_SWITCHED, locale);
                }
            }

            return DayLightingString;
        }
        /// <summary>
        /// Returns the Current Assigned Area that share the template along with their parent Floor.
        /// </summary>
        private string GetAssignedAreasReportSummary() {
            // An empty assignment list gives the empty string. Otherwise one line is written per
            // parent area, and the lines are joined by "\n".
            var assignedAreaslist = GetAssignedAreas();
            List<string> allAreasNames = new List<string>();
            if (assignedAreaslist.Count != 0) {
                // Every parent path below is shortened by this root path, which is taken from the
                // first assigned area.
                var rootAreaPath = assignedAreaslist[0].RootAreaParent.RootArea.FullPath;
                // GroupBy keeps keys in the order they are first met, so sorting by floor
                // SortOrder before grouping makes floors appear in that order. Within a floor,
                // parent areas follow their own SortOrder in the same way.
                foreach (var areasGrouped in assignedAreaslist.OrderBy(area => area.GetParentFloor().SortOrder).GroupBy(area => area.GetParentFloor())) {
                    foreach (var areaGroup in areasGrouped.OrderBy(area => area.BelridorParent.SortOrder).GroupBy(area => area.BelridorParent as Area)) {
                        string areaNames = "";
                        if (!areaGroup.Key.IsRoot) {
                            // The root path plus one separator character is cut from the front.
                            // Example: a root path 8 characters long removes the first 9
                            // characters, leaving the path below the root, which is then followed
                            // by ": " and the room names.
                            areaNames = areaGroup.Key.FullPath.Remove(0, rootAreaPath.Length + 1);
                            areaNames = (areaNames + ": " + GetAreaNames(areaGroup));
                        }
                        else {
                            // Areas directly under the root are listed by name alone, without a
                            // path prefix.
                            areaNames = GetAreaNames(areaGroup);
                        }

                        allAreasNames.Add(areaNames);
                    }
                }
            }

            return string.Join("\n", allAreasNames);
        }

        /// <summary>
        /// Retrieves a comma seaparated string of given areas' names 
        /// </summary>
        /// <param name="areas"> Collection of areas whose names need to be retireved</param>
        /// <returns></returns>
        private string GetAreaNames(IEnumerable<Area> areas) {
            // Names are joined with ", " in the group's order, and an empty group gives the empty
            // string.
            string areaName = string.Empty;
            List<string> areaNames = new List<string>();

            // Each area contributes exactly one entry, and the input order is kept.
            areas.ForEach(area => {
                areaName = area.Name;

                // If the area is a single room multiplier area, append its count to the area name. No need to show
                // count of individual rooms as the user can already know how many areas are there in this single room
                // multiplier area.
                if (area.IsSingleRoomMultiplierArea) {
                    // The count text comes from VisualIdManager with MultiplierCount as its
                    // argument, and it is separated from the name by one space.
                    areaName = $"{areaName} {VisualIdManager.GetManager().GetString(I18NStringKey.S_ARETEMPLATE_COLUMN_NUMBEROFMULTIPLIERROOMS, area.MultiplierCount)}";
                }

                areaNames.Add(areaName);
            });

            return string.Join(", ", areaNames);
        }
        #endregion
    }
    #endregion
}
