/*
 * Produces an indented, localized listing of the vacation-mode time clock events and, under each
 * event, the zones it turns on and off with their fade and delay. Execute parses parameters, then
 * the vacation-mode events are created, a two-column table of text and tab index is built and
 * filled, and the events are destroyed again. Each event adds a header row, then an On group and
 * an Off group, each a labeled first row followed by indented continuation rows. Two parallel
 * instance lists carry zones switched on by one event into the handling of later events, where a
 * Recall for such a zone reuses the earlier description.
 */
using System;
using System.Linq;
using System.Data;
using System.Text;
using Belridor.Gulliver.Infrastructure;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using TimeConstants = Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.AstronomicEventType;

namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
{
    internal class VacationModeTimeClockEventsReport : DomainObjectReportBase
    {
        #region Const Fields

        /// <summary>
        /// These integer constants are localization keys, cast to I18NStringKey wherever a column
        /// name, label or unit text is looked up.
        /// </summary>
        private const int EventInfoColumnName = 17627;
        private const int TabIndexColumnName = 17628;
        private const int EventNamePrefix = 17629;
        private const int EventNameSuffix = 17630;
        private const int Seconds = 17631;
        private const int AnteMeridian = 1123;
        private const int PostMeridian = 1124;
        private const int On = 17632;
        private const int Off = 17633;
        private const string Colon = ":";
        /// <summary>
        /// Clock arithmetic bounds used by GetTimeString and GetAstronomicTimeAsString, where times
        /// and offsets are counted in minutes.
        /// </summary>
        private const int HoursOfDay = 24;
        private const int HalfDay = 12;
        private const int MinutesInAnHour = 60;
        private const int Zero = 0;
        private const string reportDelimiter = ", ";
        private const string reportSpacer = " ";
        #endregion

        /// <summary>
        /// Selects which localized label, On or Off, AddRowsForPresetAssignment puts on the first
        /// row of a group.
        /// </summary>
        private enum Status
        {
            On,
            Off,
        }

        /// <summary>
        /// Parallel lists: the entry at a given index in each belongs to the same zone, holding its
        /// path and the description built when an event turned it on. PopulatePresetAssignment adds
        /// to both and removes from both at the same index, so they must always change together.
        /// </summary>
        private readonly List<string> onPresetsInLastEvent = new List<string>();
        private readonly List<StringBuilder> onStatePresetsNameInLastEvent = new List<StringBuilder>();
        /// <summary>
        /// Created by InitializeDataTable and filled only through AddDataRow; Execute returns it
        /// after GetVacationModeTimeClockEventsReport has run.
        /// </summary>
        private DataTable vacationModeTimeClockEventsDataTable;

        /// <summary>
        /// Executes report generation.
        /// </summary>
        /// <param name="reportTemplate">Report template to use.</param>
        /// <returns>Dataset containing report data.</returns>
        internal override DataTable Execute(ReportTemplate reportTemplate)
        {
            // parse the parameters and fill the necessary variables
            ParseParameters(reportTemplate);
            // Builds into the field instead of returning a table, so the field is read only after
            // this call.
            GetVacationModeTimeClockEventsReport();
            return vacationModeTimeClockEventsDataTable;
        }

        private void GetVacationModeTimeClockEventsReport()
        {
            // The steps run in this order so that the events exist before the table is filled from
            // them, and are destroyed once the fill has finished or failed.
            PopulateDomainObjectsCollection();
            try
            {
                InitializeDataTable();
                FillDataTableForVacationModeTimeClockEvents();
            }
            finally
            {
                DestroyDomainObjectsCollection();
            }
        }

        /// <summary>
        /// Initializes the return data table.
        /// </summary>
        private void InitializeDataTable()
        {
            // Both column names are localized strings, and AddDataRow finds the columns through
            // the same lookups, so each key must resolve to the same text throughout one run.
            vacationModeTimeClockEventsDataTable = new DataTable();
            vacationModeTimeClockEventsDataTable.Columns.Add(VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)EventInfoColumnName), typeof(string));
            vacationModeTimeClockEventsDataTable.Columns.Add(VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)TabIndexColumnName), typeof(int));
        }

        /// <summary>
        /// The get time string.
        /// </summary>
        /// <param name="startTime">The start time.</param>
        /// <returns>The time in hrs:mins format.</returns>
        private StringBuilder GetTimeString(uint startTime)
        {
            var returnField = new StringBuilder();
            // startTime counts minutes since midnight: for 810, hours is 13 and minutes is 30.
            uint hours = startTime / MinutesInAnHour;
            uint minutes = startTime % MinutesInAnHour;
            string amPm = VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)AnteMeridian);

            // Hours 12 through 23 switch the label from AM to PM.
            if (hours >= HalfDay && hours < HoursOfDay && minutes >= Zero)
            {
                amPm = VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)PostMeridian);
            }

            // Hours above 12 are folded back and hour 0 becomes 12, so 810 renders as 01:30 PM
            // while 720 keeps 12 and renders as 12:00 PM.
            if (hours > HalfDay)
            {
                hours %= HalfDay;
            }
            else if (hours == Zero)
            {
                hours = HalfDay;
            }

            // Both parts are zero-padded to two digits, then a space and the AM or PM text follow.
            returnField.Append(hours.ToString("00"));
            returnField.Append(Colon);
            returnField.Append(minutes.ToString("00"));
            returnField.Append(reportSpacer);
            returnField.Append(amPm);
            return returnField;
        }

        /// <summary>
        /// The get astronomic start time as string.
        /// </summary>
        /// <param name="offSet">The off set.</param>
        /// <param name="startTime">The start time.</param>
        /// <returns>The formatted string.</returns>
        private StringBuilder GetAstronomicTimeAsString(int offSet, uint startTime)
        {
            // Builds the offset in hours and minutes, then the before or after text, then sunrise
            // or sunset; with a zero offset only a space and the sunrise or sunset name are
            // written.
            var returnField = new StringBuilder();
            if (offSet != Zero)
            {
                // C# integer division and remainder keep the sign of offSet, so Math.Abs is
                // applied: for -90, -90/60 is -1 and -90%60 is -30, giving 1 hour and 30 minutes.
                int hourValue = Math.Abs(offSet / MinutesInAnHour);
                int minValue = Math.Abs(offSet % MinutesInAnHour);

                // A zero part is left out and a value of 1 takes the singular unit, so an offset
                // of 60 prints only the hour part.
                if (hourValue > Zero)
                {
                    returnField.Append(string.Format(
                        "{0} {1} ",
                        hourValue, 
                        hourValue == 1 ? BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.HOUR) : BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Hours)));
                }

                if (minValue > Zero)
                {
                    returnField.Append(string.Format(
                        "{0} {1} ",
                        minValue,
                        minValue == 1 ? BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MINUTE) : BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MINUTES)));
                }

                // The sign alone picks the after text for positive offsets and the before text for
                // negative ones.
                if (offSet > Zero)
                {
                    returnField.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AfterText));
                }
                else if (offSet < Zero)
                {
                    returnField.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.BeforeText));
                }
            }

            returnField.Append(reportSpacer);
            // Any start time other than the sunrise constant is labeled as sunset; GetEventName,
            // the only caller, passes only sunrise or sunset here.
            returnField.Append(
                startTime == (uint)TimeConstants.Sunrise
                    ? BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SLRISE)
                    : BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SLSET));
            return returnField;
        }

        /// <summary>
        /// The fill data table for vacation mode time clock events.
        /// </summary>
        private void FillDataTableForVacationModeTimeClockEvents()
        {
            // Only the first domain's vacation-mode time clock is read; its events are produced by
            // PopulateDomainObjectsCollection, which is why that call runs first.
            ReadOnlyCollection<TimeClockEvent> vacationModeTimeClockEvents = Project.Fetch().GetDomains()[0].VacationModeTimeClock.GetChildTimeClockEvents();

            int count = vacationModeTimeClockEvents.Count;
            StringBuilder eventName = new StringBuilder();   //// variable modified several times in this function

            // With three events or fewer nothing is written and the table keeps only its columns.
            if (count > 3)  //// if there exist events other than sunrise and sunset
            {
                // Events from index 3 onward are listed first and numbered from 01: with value 2,
                // index 3 prints 01 and index 4 prints 02.
                for (int index = 3; index < count; index++)
                {
                    eventName = GetEventName(vacationModeTimeClockEvents, index, 2);  //// last 2 events are sunrise and sunset

                    // Tab index 1 marks an event header row; the preset rows beneath it use 4 and
                    // 6.
                    AddDataRow(eventName, 1);

                    // Handling events in index order lets the shared on-lists collect the zones
                    // turned on here, so a Recall in a later handled event can find them.
                    PopulatePresetAssignment(vacationModeTimeClockEvents[index]);
                }

                // The event at index 2 is listed last and numbered after the others: index minus
                // value is 2 + (count - 4), so with count 6 the loop prints 01 to 03 and this
                // event prints 04.
                eventName = GetEventName(vacationModeTimeClockEvents, 2, -(count - 4));    //// values of index and value generateds sunrise event no repeat

                AddDataRow(eventName, 1);

                // Handled after the loop, so a Recall in this event can match zones turned on by
                // any of the events already handled.
                PopulatePresetAssignment(vacationModeTimeClockEvents[2]);
            }
        }

        /// <summary>
        /// The event name.
        /// </summary>
        /// <param name="vacationTimeClockEvents">The vacation time clock events.</param>
        /// <param name="index">The index.</param>
        /// <param name="value">The value.</param>
        /// <returns>The event name.</returns>
        private StringBuilder GetEventName(ReadOnlyCollection<TimeClockEvent> vacationTimeClockEvents, int index, int value)
        {
            // Builds the prefix, a space, the two-digit number index minus value, a comma with two
            // spaces, the time text, a space and the suffix, all in the current UI culture.
            StringBuilder eventName = new StringBuilder();

            eventName.Append(VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)EventNamePrefix, I18NManager.CurrentUICulture));

            eventName.Append(reportSpacer + (index - value).ToString("00", I18NManager.CurrentUICulture));

            uint timeOfDay = vacationTimeClockEvents[index].TimeOfDay;
            // Sunrise and sunset events are described relative to the sun with their offset; any
            // other value is formatted as minutes since midnight.
            if (timeOfDay == (uint)TimeConstants.Sunset || timeOfDay == (uint)TimeConstants.Sunrise)
            {
                eventName.Append(",  " + this.GetAstronomicTimeAsString(vacationTimeClockEvents[index].Offset, timeOfDay));
            }
            else
            {
                eventName.Append(",  " + GetTimeString(timeOfDay));
            }

            eventName.Append(reportSpacer + VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)EventNameSuffix, I18NManager.CurrentUICulture));

            return eventName;
        }

        /// <summary>
        /// The create preset assignment name.
        /// </summary>
        /// <param name="presetAssignment">The preset assignment object.</param>
        /// <returns>The preset assignment name.</returns>
        private StringBuilder CreatePresetAssignmentName(PresetAssignment presetAssignment)
        {
            // The result is the zone path, a space, then the fade text and, when a fade exists,
            // the delay text; each timing that is present reads as delimiter, parameter name,
            // value and the seconds label.
            StringBuilder presetAssignmentName = new StringBuilder();

            // add delay and fade timing

            string delay = GetFadeOrDelayString(presetAssignment, AssignmentCommandParameterType.Delay);
            string fade = GetFadeOrDelayString(presetAssignment, AssignmentCommandParameterType.Fade);

            // PopulatePresetAssignment calls this only for assignments whose object is a Zone, so
            // the cast holds for every call in this class.
            presetAssignmentName.Append(((Zone)presetAssignment.AssignableObject).Path.FullPathWithoutRootArea);
            presetAssignmentName.Append(reportSpacer + fade);

            // Without a fade, the NA text ends the name and the delay is left out; with a fade,
            // the delay text is appended whether it is a value or NA.
            if (fade != VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.NA))
            {
                presetAssignmentName.Append(delay);
            }

            return presetAssignmentName;
        }

        /// <summary>
        /// Looks up the first child parameter of the requested type, fade or delay, and formats it,
        /// or returns the NA text when none exists.
        /// </summary>
        private string GetFadeOrDelayString(PresetAssignment presetAssignment, AssignmentCommandParameterType assignmentCommandParameterType)
        {
            AssignmentCommandParameter assignmentCommandParameter;

            if (assignmentCommandParameterType == AssignmentCommandParameterType.Fade)
            {
                assignmentCommandParameter = presetAssignment.GetChildAssignmentCommandParameters().FirstOrDefault(p => p.ParameterType == AssignmentCommandParameterType.Fade);
            }
            else
            {
                assignmentCommandParameter = presetAssignment.GetChildAssignmentCommandParameters().FirstOrDefault(p => p.ParameterType == AssignmentCommandParameterType.Delay);
            }

            // The enum value prints its member name, so the prefix reads delimiter, name and
            // space, for example ", Fade ".
            var fadeOrDelayString = reportDelimiter + assignmentCommandParameterType + reportSpacer;

            if (assignmentCommandParameter != null)
            {
                fadeOrDelayString += DomainObjectUtilities.ConvertFadeOrDelayValue(assignmentCommandParameter.ParameterValue) + reportSpacer + VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)Seconds);
            }
            else
            {
                // With no matching parameter the whole string, prefix included, becomes the NA
                // text, which CreatePresetAssignmentName compares against to decide whether to add
                // the delay.
                fadeOrDelayString = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.NA);
            }

            return fadeOrDelayString;
        }

        /// <summary>
        /// The populate preset assignment.
        /// </summary>
        /// <param name="timeClockEvent">The time clock event.</param>
        private void PopulatePresetAssignment(TimeClockEvent timeClockEvent)
        {
            // The preset comes from the first conditional state when the model is conditional;
            // otherwise the event's own model is cast to a single-action model.
            var conditionalProgrammingModel = timeClockEvent.ProgrammingModel as SimpleConditionalProgrammingModel;
            Preset preset;

            if (conditionalProgrammingModel != null)
            {
                preset = ((SingleActionProgrammingModel)conditionalProgrammingModel.GetChildConditionalStates()[0].ProgrammingModel).Preset;
            }
            else
            {
                preset = ((SingleActionProgrammingModel)timeClockEvent.ProgrammingModel).Preset;
            }

            ReadOnlyCollection<PresetAssignment> presetAssignments = preset.GetChildPresetAssignments();
            int count = presetAssignments.Count;
            var onStatePresetsName = new List<StringBuilder>();
            var offStatePresetsName = new List<StringBuilder>();

            // Only zone assignments are listed; each yields one description, and its command type
            // decides whether it joins the On or the Off group.
            for (int counter = 0; counter < count; counter++)
            {
                if (presetAssignments[counter].AssignableObject is Zone)
                {
                    StringBuilder presetAssignmentName = this.CreatePresetAssignmentName(presetAssignments[counter]);

                    switch (presetAssignments[counter].AssignmentCommandType)
                    {
                        case AssignmentCommandType.Raise:
                        case AssignmentCommandType.Lower:
                        case AssignmentCommandType.Goto:
                        case AssignmentCommandType.GotoPercent:
                            {
                                // The parameter that decides on or off depends on the zone's
                                // control type: level value for switch-like types, fade time for
                                // dimmer and phaseable, level position for blinds.
                                AssignmentCommandParameter assignmentCommandParameter = null;
                                switch (presetAssignments[counter].AssignableObject.ControlType)
                                {
                                    case ControlType.Switch:
                                    case ControlType.Switchleg:
                                    case ControlType.LED:
                                    case ControlType.Sysvar:
                                    case ControlType.SceneMaster:                                    
                                        assignmentCommandParameter = presetAssignments[counter].GetChildAssignmentCommandParameters().FirstOrDefault(p => p.ParameterType == AssignmentCommandParameterType.LevelValue);
                                        break;
                                    case ControlType.Dimmer:
                                    case ControlType.Phaseable:
                                        assignmentCommandParameter = presetAssignments[counter].GetChildAssignmentCommandParameters().FirstOrDefault(p => p.ParameterType == AssignmentCommandParameterType.FadeTime);
                                        break;
                                    case ControlType.Blinds:
                                        assignmentCommandParameter = presetAssignments[counter].GetChildAssignmentCommandParameters().FirstOrDefault(p => p.ParameterType == AssignmentCommandParameterType.LevelPosition);
                                        break;                                    
                                }
                                
                                // A value above zero lists the zone as on and also records its
                                // path and description in the shared lists for later events; zero
                                // lists it as off.
                                if (assignmentCommandParameter != null && assignmentCommandParameter.ParameterValue > Zero)
                                {
                                    onStatePresetsName.Add(presetAssignmentName);
                                    this.onPresetsInLastEvent.Add(((Zone)presetAssignments[counter].AssignableObject).Path.FullPathWithoutRootArea);
                                    this.onStatePresetsNameInLastEvent.Add(presetAssignmentName);
                                }
                                else
                                {
                                    offStatePresetsName.Add(presetAssignmentName);
                                }

                                break;
                            }

                        // A Recall for a zone recorded as on by an earlier handled event reuses
                        // that event's description in this event's On group and removes the zone
                        // from both shared lists, so each recorded entry matches once; if a path
                        // was recorded twice, the first entry is used. Otherwise the Recall is
                        // listed as off.
                        case AssignmentCommandType.Recall:
                            if (this.onPresetsInLastEvent.Contains(((Zone)presetAssignments[counter].AssignableObject).Path.FullPathWithoutRootArea))
                            {
                                var temp = this.onPresetsInLastEvent.IndexOf(((Zone)presetAssignments[counter].AssignableObject).Path.FullPathWithoutRootArea);
                                onStatePresetsName.Add(this.onStatePresetsNameInLastEvent[temp]);
                                this.onPresetsInLastEvent.RemoveAt(temp);
                                this.onStatePresetsNameInLastEvent.RemoveAt(temp);
                            }
                            else     ////assignment command type is recall
                            {
                                offStatePresetsName.Add(presetAssignmentName);
                            }

                            break;

                        // Other command types add nothing for the zone.
                        default:
                            break;
                    }
                }
            }

            ////adding on state preset to the report sensor
            this.AddRowsForPresetAssignment(onStatePresetsName, Status.On);

            ////adding off state preset to the report sensor
            this.AddRowsForPresetAssignment(offStatePresetsName, Status.Off);
        }

        /// <summary>
        /// Adds the preset assignments in the report sensor's datatable across multiple rows.
        /// </summary>
        /// <param name="statePresetNames">The preset names.</param>
        /// <param name="status">The state of the preset.</param>
        private void AddRowsForPresetAssignment(List<StringBuilder> statePresetNames, Status status)
        {
            // An empty list writes no rows, so its On or Off label does not appear; the first
            // entry gets the label and tab index 4, later entries get a leading space and tab
            // index 6.
            for (int index = 0; index < statePresetNames.Count; index++)
            {
                StringBuilder cellContent = new StringBuilder();

                if (index == 0)     ////adding the on/off property for the first row
                {
                    switch (status)
                    {
                        case Status.On:
                            cellContent.Insert(0, VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)On));
                            cellContent.Append(reportSpacer);
                            cellContent.Append(statePresetNames[index]);
                            this.AddDataRow(cellContent, 4);
                            break;
                        case Status.Off:
                            cellContent.Insert(0, VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)Off));
                            cellContent.Append(reportSpacer);
                            cellContent.Append(statePresetNames[index]);
                            this.AddDataRow(cellContent, 4);
                            break;
                    }
                }
                else
                {
                    cellContent.Append(reportSpacer);
                    cellContent.Append(statePresetNames[index]);
                    this.AddDataRow(cellContent, 6);
                }
            }
        }

        /// <summary>
        /// Populates the collection instances needed for creating the report.
        /// </summary>
        private void PopulateDomainObjectsCollection()
        {
             // Paired with DestroyDomainObjectsCollection, which passes the same argument to the
             // matching destroy call.
             VacationModeTimeClockEventsAlgorithm.CreateVacationModeTimeClockEvents(false);
        }

        /// <summary>
        /// Destroys the domain object instances that are not needed for the report.
        /// </summary>
        private void DestroyDomainObjectsCollection()
        {
            VacationModeTimeClockEventsAlgorithm.DestroyVacationModeTimeClockEvents(false);
        }

        /// <summary>
        /// Adds row to return datatable.
        /// </summary>
        /// <param name="cellContent">Contains the values to be set in the row.</param>
        /// <param name="tabIndex">Determines the indenting of the row.</param>
        private void AddDataRow(StringBuilder cellContent, int tabIndex)
        {
            // Writes the text and indent under the localized column names created in
            // InitializeDataTable, so that method must have run first.
            DataRow dataRow = vacationModeTimeClockEventsDataTable.NewRow();
            dataRow[VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)EventInfoColumnName)] = cellContent;
            dataRow[VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)TabIndexColumnName)] = tabIndex;
            vacationModeTimeClockEventsDataTable.Rows.Add(dataRow);
        }
    }
}
