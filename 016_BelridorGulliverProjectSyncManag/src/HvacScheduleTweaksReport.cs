/*
 * Turns the sync manager's pending tweaks for HVAC daily schedules and their events into a report
 * DataTable. PopulateDomainObjectsCollection first groups every sync record by schedule, and
 * within a schedule by event, into HvacScheduleTweakedCollection.
 * PopulatePrintableObjectsCollection then turns those groups into localized, indented text held in
 * a three-level dictionary. GetHvacScheduleTweaksReport finally walks that dictionary and writes
 * one row per line of text. Both collections are instance state rebuilt on each call, so the two
 * populate steps must run in that order before any rows are written.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using static Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities.AstronomicUtilities;

namespace Belridor.Gulliver.ProjectSyncManager
{
    [BelridorLogging]
    internal class HvacScheduleTweaksReport : TweaksReportBase
    {
        #region Constants

        private const int hvacEventDaysStringID = 35368; //{0} \u2192 {1}.
        private const int hvacScheduleNameStringId = 18344; // Hvac Schedule: {0}\: {1}
        private const int hvacScheduleEventNameStringId = 18345; // Event: {0}
        private const int hvacScheduleEventEnableDisableStringId = 18346; // Enable/Disable Event:  {0} \u2192 {1}";
        private const int hvacScheduleEventTimeStringId = 18347;//Event time: {0} -> {1}
        private const int enableStringId = 17539;
        private const int disableStringId = 17540;
        private const int hvacScheduleEventFahrenheitHeatingSetPointStringId = 18348; // Event heating setpoint: {0} \u2192 {1} \u00B0F
        private const int hvacScheduleEventCelsiusHeatingSetPointStringId = 19132; // Event heating setpoint: {0} \u2192 {1} \u00B0C
        private const int hvacScheduleEventFahrenheitCoolingSetPointStringId = 18349; // Event cooling setpoint: {0} \u2192 {1} \u00B0F
        private const int hvacScheduleEventCelsiusCoolingSetPointStringId = 19133; // Event cooling setpoint: {0} \u2192 {1} \u00B0C
        private const int phantomHVACScheduleEventFahrenheitCoolingSetPointStringId = 24167; // Event Setpoint: {0} \u2192 {1} \u00B0F
        private const int phantomHVACScheduleEventCelsiusCoolingSetPointStringId = 24168; // Event Setpoint: {0} \u2192 {1} \u00B0C
        /// <summary>
        /// Indent tiers handed to GetFormattedStringForDataRow for the three kinds of line:
        /// schedule, event, then event property.
        /// </summary>
        private const IndentationLevel hvacScheduleNameIndentation = IndentationLevel.Level1;
        private const IndentationLevel hvacEventNameIndentation = IndentationLevel.Level2;
        private const IndentationLevel hvacEventValueIndentation = IndentationLevel.Level3;

        private const int updatedHvacScheduleNameStringId = 35369; // 'Hvac Schedule: {0} \u2192 {1}',
        #endregion Constants

        #region Private Properties

        /// <summary>
        /// Holds one entry per schedule Id. PopulateDomainObjectsCollection fills it and
        /// PopulatePrintableObjectsCollection reads it; it is null until the first of these runs.
        /// </summary>
        private IList<HvacScheduleSyncObjects> HvacScheduleTweakedCollection;

        /// <summary>
        /// Holds every tweak that touches one schedule; each of its two collections stays null
        /// until a record of its kind arrives.
        /// </summary>
        private class HvacScheduleSyncObjects
        {
            #region Public properties

            /// <summary>
            /// Sync records for the schedule itself, such as Days or Description changes. It is
            /// null when only the schedule's events were tweaked, which
            /// PopulatePrintableObjectsCollection checks for.
            /// </summary>
            public IList<SyncedObject> SyncedObjectList { get; set; }
            /// <summary>
            /// Records for each event, keyed by the event object, so lookups rely on
            /// HvacScheduleEvent's equality; null when only the schedule itself was tweaked.
            /// </summary>
            public IDictionary<HvacScheduleEvent, IList<SyncedObject>> HvacScheduleEventList { get; set; }
            public HvacDailySchedule HvacDailySchedule { get; set; }
            #endregion Public properties

            public HvacScheduleSyncObjects(HvacDailySchedule hvacDailySchedule)
            {
                HvacDailySchedule = hvacDailySchedule;
            }
        }

        /// <summary>
        /// Maps a schedule display line to its event display lines, and each event line to its
        /// property lines. The outer level is sorted, so schedules print in case-insensitive order
        /// of their full text.
        /// </summary>
        private IDictionary<string, IDictionary<string, IList<string>>> HvacScheduleDisplayStringCollection { get; set; }
        #endregion Private Properties

        /// <summary>
        /// Builds a fresh table on every call, since both collections are recreated inside.
        /// </summary>
        internal override System.Data.DataTable Execute(ReportTemplate reportTemplate)
        {
            return GetHvacScheduleTweaksReport(reportTemplate);
        }

        /// <summary>
        /// Return the report for HvacSchedule tweaks
        /// </summary>
        /// <param name="reportTemplate">Report template for Tweaks</param>
        /// <returns></returns>
        private System.Data.DataTable GetHvacScheduleTweaksReport(ReportTemplate reportTemplate)
        {
            //Grab out the tweaks from sync manager, with the sepcified schmea.
            PopulateDomainObjectsCollection();

            //Populate string collections before exporting data in to datatable.
            PopulatePrintableObjectsCollection();

            // Express reports must have at least one row of data.  
            // Letting it go too far without any lines immediately causes a crash.
            // Putting dummy data in here at the right spot ensures the column header 
            // gets printed.
            DataTable dataTable = InitializeReturnDataTable(reportTemplate, true);

            // Iterate though the collections and fill the datatable row with Hvac Schedule
            // names and respective events

            foreach (string hvacDailyScheduleDisplayString in HvacScheduleDisplayStringCollection.Keys)
            {
                // The schedule line goes in column 1, events in column 3 and property changes in
                // column 6; the extra true argument is passed only for schedule rows.
                AddDataRow(dataTable, hvacDailyScheduleDisplayString,
                                           1, true);

                foreach (string hvacScheduleEventsDisplayString in
                                     HvacScheduleDisplayStringCollection[hvacDailyScheduleDisplayString].Keys)
                {
                    AddDataRow(dataTable, hvacScheduleEventsDisplayString,
                                               3);

                    foreach (string eventPropertyDisplayString in
                                         HvacScheduleDisplayStringCollection[hvacDailyScheduleDisplayString][hvacScheduleEventsDisplayString])
                    {
                        AddDataRow(dataTable, eventPropertyDisplayString,
                                                   6);
                    }
                }
            }
            // With no tweaks, the table holds only what InitializeReturnDataTable put there.
            return dataTable;
        }

        /// <summary>
        /// Populate all il8n strings collection to display in the report.
        /// </summary>
        private void PopulatePrintableObjectsCollection()
        {
            // CurrentCultureIgnoreCase means two schedules whose display text differs only in case
            // count as one key, and the later Add would throw ArgumentException.
            HvacScheduleDisplayStringCollection = new SortedDictionary<string, IDictionary<string, IList<string>>>(StringComparer.CurrentCultureIgnoreCase);

            foreach (HvacScheduleSyncObjects hvacScheduleSyncObjects in HvacScheduleTweakedCollection)
            {
                IDictionary<string, IList<string>> daysChangesDisplayStringCollection =
                                        new Dictionary<string, IList<string>>();

                // Schedule-level changes are appended to this one line, separated by spaces,
                // instead of getting rows of their own. For example, a rename followed by a day
                // change gives the heading text, then the name change, then the day change, all on
                // one line.
                string hvacScheduleDisplayText = GetHvacDailyScheduleDisplayText(hvacScheduleSyncObjects.HvacDailySchedule);

                if (hvacScheduleSyncObjects.SyncedObjectList is not null)
                {
                    foreach (SyncedObject syncedObject in hvacScheduleSyncObjects.SyncedObjectList)
                    {
                        hvacScheduleDisplayText = string.Format("{0} {1}",
                                hvacScheduleDisplayText,
                                GetHvacDailySchdeuleDaysChangesDisplayString(syncedObject));
                    }
                }
                // The event dictionary is added while still empty; the events put into it below
                // show up through the same reference.
                HvacScheduleDisplayStringCollection.Add(hvacScheduleDisplayText, daysChangesDisplayStringCollection);

                IDictionary<HvacScheduleEvent, IList<SyncedObject>> hvacScheduleEventSyncedObjects =
                                     hvacScheduleSyncObjects.HvacScheduleEventList;

                if (hvacScheduleEventSyncedObjects is not null)
                {
                    foreach (HvacScheduleEvent hvacScheduleEvent in hvacScheduleEventSyncedObjects.Keys)
                    {
                        IList<string> eventPropertiesDisplayText = new List<string>();

                        string eventDisplayName = GetHvacScheduleEventDisplayName(hvacScheduleEvent);
                        // If two events of one schedule have matching formatted names, this Add
                        // throws ArgumentException.
                        daysChangesDisplayStringCollection.Add(eventDisplayName, eventPropertiesDisplayText);

                        // The key came from this same dictionary, so this lookup always finds a
                        // list here.
                        foreach (SyncedObject syncedObject in GetHvacEventSyncObjects(hvacScheduleSyncObjects, hvacScheduleEvent))
                        {
                            //Following setpoint(old behavior) are no more needed to support for single setpoint HvacEvents
                            if (CanShowTweakedPropertyInReport(hvacScheduleEvent, syncedObject))
                            {
                                // Lines keep the order in which the sync manager listed the
                                // records.
                                eventPropertiesDisplayText.Add(GetHvacEventPropertyDisplayText(hvacScheduleEvent, syncedObject));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks if tweaked property can be displayed on the report
        /// </summary>
        /// <param name="hvacScheduleEvent"></param>
        /// <param name="syncedObject"></param>
        /// <returns></returns>
        private bool CanShowTweakedPropertyInReport(HvacScheduleEvent hvacScheduleEvent,
                                                    SyncedObject syncedObject)
        {
            bool canShow = true;
            // Single-setpoint events drop the Celsius-numbered setpoint record, so their setpoint
            // change is shown only through the HVACScheduleEventSetpointFahrenheit record. Every
            // other property of every event is shown.
            if (hvacScheduleEvent.DoesSupportSingleSetPoint &&
                syncedObject.PropertyNumber == ConfigurationPropertyNumberEnum.HVACScheduleEventSetpointCelsius)
            {
                canShow = false;
            }
            return canShow;
        }

        /// <summary>
        /// Gets the text to report for changes to the hvac schedule.  These show up as changes to
        /// either the hvac schedule name or the days that are selected.
        /// </summary>
        /// <param name="syncedObject"> The object to generate a message for.  It should either be a
        ///                             name change message or a change in days associated with the
        ///                             hvac schedule.</param>
        /// <returns></returns>
        private string GetHvacDailySchdeuleDaysChangesDisplayString(SyncedObject syncedObject)
        {
            var daysChangesDisplayText = string.Empty;
            // Any other property number returns an empty string, which still adds a space to the
            // schedule line.
            switch (syncedObject.PropertyNumber)
            {
                case ConfigurationPropertyNumberEnum.HvacDaysAssignedTo:
                    // Days values are read as integers and named through
                    // GetWeekDaysNameFromInteger; Convert.ToInt32 throws if a value can't be read
                    // as a number.
                    daysChangesDisplayText = BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)hvacEventDaysStringID,
                            GetWeekDaysNameFromInteger(Convert.ToInt32(syncedObject.OriginalValue)),
                            GetWeekDaysNameFromInteger(Convert.ToInt32(syncedObject.UpdatedValue)));
                    break;
                case ConfigurationPropertyNumberEnum.Name:
                    daysChangesDisplayText = BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)updatedHvacScheduleNameStringId,
                                syncedObject.OriginalValue, syncedObject.UpdatedValue);
                    break;
            }
            return daysChangesDisplayText;
        }

        /// <summary>
        /// Converts a representation of a real number to a summation of days it represents.
        /// </summary>
        /// <param name="value">
        /// Indicates a value which represents one or more weekdays.
        /// </param>
        /// <returns>
        /// A string that is a summation of WeekDays that are represented in the value.
        /// </returns>
        private string GetWeekDaysNameFromInteger(int value)
        {
            // The text is whatever Enum.ToString gives: a member name, a comma-separated list of
            // names if DayOfWeekTypes is a Flags enum whose bits match, or plain digits when
            // nothing matches.
            return ((DayOfWeekTypes)value).ToString();
        }

        /// <summary>
        /// Gets the text to report for the specific hvac schedule containing the events.
        /// </summary>
        /// <param name="hvacDailySchedule"></param>
        /// <returns></returns>
        private string GetHvacDailyScheduleDisplayText(HvacDailySchedule hvacDailySchedule)
        {
            // The schedule's parent must be an HVACZone, or this cast throws InvalidCastException.
            // The zone's path, without the root area and joined with angle separators, comes
            // before the schedule name.
            HVACZone hvacZone = (HVACZone)hvacDailySchedule.BelridorParent;
            return GetFormattedStringForDataRow(BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)hvacScheduleNameStringId, hvacZone.Path.FullPathWithoutRootAreaWithAngleSeparator, hvacDailySchedule.Name), hvacScheduleNameIndentation);
        }

        /// <summary>
        /// Gets the text to report for the specific hvac schedule event.
        /// </summary>
        /// <param name="hvacScheduleEvent"></param>
        /// <returns></returns>
        private string GetHvacScheduleEventDisplayName(HvacScheduleEvent hvacScheduleEvent)
        {
            // Only the event's name goes on this line; the zone and schedule are on the schedule
            // line above it.
            return GetFormattedStringForDataRow(BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)hvacScheduleEventNameStringId, hvacScheduleEvent.Name), hvacEventNameIndentation);
        }

        /// <summary>
        /// Gets the text to report for a Hvac schedule event property.
        /// </summary>
        /// <param name="hvacScheduleEvent"></param>
        /// <param name="syncedObject"></param>
        /// <returns></returns>
        private string GetHvacEventPropertyDisplayText(HvacScheduleEvent hvacScheduleEvent, SyncedObject syncedObject)
        {
            // A property number not handled below leaves this empty. That empty text still goes
            // through GetFormattedStringForDataRow and becomes a line.
            string propertyDisplayText = string.Empty;

            switch (syncedObject.PropertyNumber)
            {
                case ConfigurationPropertyNumberEnum.HvacEventEnabled:
                    // enable holds the label for the original value and disable the label for the
                    // updated value. Each is the enableStringId or disableStringId text, chosen by
                    // that value read as a boolean.
                    string enable = Convert.ToBoolean(syncedObject.OriginalValue)
                            ? VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)enableStringId, null)
                            : VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)disableStringId, null);
                    string disable = Convert.ToBoolean(syncedObject.UpdatedValue)
                            ? VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)enableStringId, null)
                            : VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)disableStringId, null);
                    propertyDisplayText = BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)hvacScheduleEventEnableDisableStringId, enable, disable);
                    break;
                case ConfigurationPropertyNumberEnum.HVACScheduleEventSetpointCelsius:
                    // The project's TemperatureUnits picks the °F or °C format string, while the
                    // numbers come from GetSetpointToDisplay for the event's zone.
                    Project project = Project.Fetch();
                    // The event's grandparent must be an HVACZone; otherwise the as cast gives
                    // null and GetSetpointToDisplay fails on it.
                    HVACZone hvacZone = hvacScheduleEvent.BelridorParent.BelridorParent as HVACZone;

                    // Single-setpoint events use the plain event setpoint strings. In this report,
                    // that branch is reached only through the Fahrenheit case, because
                    // CanShowTweakedPropertyInReport filters out the Celsius one.
                    if (hvacScheduleEvent.DoesSupportSingleSetPoint)
                    {
                        propertyDisplayText = BelridorI18NReader.GetReader().GetInstance().
                                              GetString((I18NStringKey)((project.TemperatureUnits == TemperatureUnitType.Fahrenheit) ?
                                                        phantomHVACScheduleEventFahrenheitCoolingSetPointStringId :
                                                        phantomHVACScheduleEventCelsiusCoolingSetPointStringId),
                                            GetSetpointToDisplay(hvacZone, syncedObject.OriginalValue),
                                            GetSetpointToDisplay(hvacZone, syncedObject.UpdatedValue));

                    }
                    else
                    {
                        // For dual-setpoint events, the Celsius-numbered property is reported with
                        // the heating-setpoint strings.
                        propertyDisplayText = BelridorI18NReader.GetReader().GetInstance().
                                              GetString((I18NStringKey)((project.TemperatureUnits == TemperatureUnitType.Fahrenheit) ?
                                                         hvacScheduleEventFahrenheitHeatingSetPointStringId :
                                                         hvacScheduleEventCelsiusHeatingSetPointStringId),
                                            GetSetpointToDisplay(hvacZone, syncedObject.OriginalValue),
                                            GetSetpointToDisplay(hvacZone, syncedObject.UpdatedValue));
                    }

                    break;
                case ConfigurationPropertyNumberEnum.HVACScheduleEventSetpointFahrenheit:
                    Project p = Project.Fetch();
                    HVACZone hZone = hvacScheduleEvent.BelridorParent.BelridorParent as HVACZone;

                    if (hvacScheduleEvent.DoesSupportSingleSetPoint)
                    {
                        propertyDisplayText = BelridorI18NReader.GetReader().GetInstance().
                                              GetString((I18NStringKey)((p.TemperatureUnits == TemperatureUnitType.Fahrenheit) ?
                                                        phantomHVACScheduleEventFahrenheitCoolingSetPointStringId :
                                                        phantomHVACScheduleEventCelsiusCoolingSetPointStringId),
                                            GetSetpointToDisplay(hZone, syncedObject.OriginalValue),
                                            GetSetpointToDisplay(hZone, syncedObject.UpdatedValue));

                    }
                    else
                    {
                        // For dual-setpoint events, the Fahrenheit-numbered property is reported
                        // with the cooling-setpoint strings.
                        propertyDisplayText = BelridorI18NReader.GetReader().GetInstance().
                                              GetString((I18NStringKey)((p.TemperatureUnits == TemperatureUnitType.Fahrenheit) ?
                                                         hvacScheduleEventFahrenheitCoolingSetPointStringId :
                                                         hvacScheduleEventCelsiusCoolingSetPointStringId),
                                            GetSetpointToDisplay(hZone, syncedObject.OriginalValue),
                                            GetSetpointToDisplay(hZone, syncedObject.UpdatedValue));

                    }

                    break;
                case ConfigurationPropertyNumberEnum.HvacScheduleEventTime:
                    // Times are minutes from midnight, read with the current culture. For example,
                    // an original 390 and an updated 1020 show as 6:30 AM and 5:00 PM under an
                    // en-US pattern.
                    propertyDisplayText = BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)hvacScheduleEventTimeStringId,
                                           GetDisplayTime(Convert.ToInt32(syncedObject.OriginalValue, I18NManager.CurrentCulture)),
                                           GetDisplayTime(Convert.ToInt32(syncedObject.UpdatedValue, I18NManager.CurrentCulture)));
                    break;
            }
            return GetFormattedStringForDataRow(propertyDisplayText, hvacEventValueIndentation);
        }

        /// <summary>
        /// Rounds a temperature to 0.5 degree Celsus in the fractional place
        /// </summary>
        /// <param name="zone"></param>
        /// <param name="fahrenheitValue"></param>
        /// <returns></returns>
        private object GetSetpointToDisplay(HVACZone zone,
                                            object fahrenheitValue)
        {
            // With half-degree support, the value is converted to Celsius whatever the project
            // unit is, then doubled, rounded and halved: 21.3 gives 42.6, then 43, then 21.5.
            // Otherwise it is converted to the project's unit and rounded to a whole degree.
            // Math.Round sends exact halves to the even neighbour, so 21.25 becomes 21.0 and 70.5
            // becomes 70.
            return zone.DoesSupportHalfDegreeCelsius ?
                   Math.Round((Convert.ToDouble(TemperatureConverter.GetAbsoluteCelsius(fahrenheitValue))) * 2) / 2 :
                   Math.Round(Convert.ToDouble(TemperatureConverter.GetAbsoluteTemperature(Project.Fetch().TemperatureUnits, fahrenheitValue)));
        }


        /// <summary>
        /// Turns the int into a form suitable for display to the end user.
        /// </summary>
        /// <param name="time"> The time to convert in minutes from midnight.</param>
        /// <returns> The time to be displayed to the user in a string format.  Always uses the current culture.</returns>
        private string GetDisplayTime(int time)
        {
            // Splitting into hours and a remainder and then recombining them gives back time
            // exactly, so dt is midnight today plus time minutes.
            int hours = time / MinutesPerHour;
            int min = time % MinutesPerHour;
            DateTime dt = DateTime.Today.AddMinutes(min + (double)(hours * MinutesPerHour));
            // The pattern and the formatting below both use I18NManager.CurrentCulture.
            string format = DateTimeFormatInfo.GetInstance(I18NManager.CurrentCulture).ShortTimePattern.ToString();
            return dt.ToString(format, I18NManager.CurrentCulture);
        }

        /// <summary>
        /// Get sync manager objects from SyncManager.SyncDataForTweakableObjects.
        /// </summary>
        private void PopulateDomainObjectsCollection()
        {
            ProjectSyncManager syncManager = ProjectSyncManager.Instance;

            // Holds tweak records for every object type; only schedules and schedule events are
            // kept, and the rest are logged and skipped.
            var syncObjectCollection = syncManager.SyncDataForTweakableObjects;

            HvacScheduleTweakedCollection = new List<HvacScheduleSyncObjects>();
            foreach (SyncedObject syncedObject in syncObjectCollection)
            {
                switch (syncedObject.ObjectType)
                {
                    case ObjectType.HvacDailySchedule:
                        // The cast throws InvalidCastException if the resolved domain object is
                        // not an HvacDailySchedule.
                        HvacDailySchedule hvacDailySchedule = (HvacDailySchedule)syncManager.GetSyncedDomainObject(syncedObject);
                        HvacScheduleSyncObjects hvacScheduleSyncObjects =
                                                GetHvacScheduleSyncObjects(hvacDailySchedule);
                        // Groups are found by Id, so every record of one schedule lands in the
                        // same group, whichever record came first.
                        if (hvacScheduleSyncObjects is null)
                        {
                            hvacScheduleSyncObjects = new HvacScheduleSyncObjects(hvacDailySchedule);
                            HvacScheduleTweakedCollection.Add(hvacScheduleSyncObjects);
                            hvacScheduleSyncObjects.SyncedObjectList = new List<SyncedObject>();
                        }
                        else
                        {
                            // A group created earlier by an event record has no schedule list yet.
                            if (hvacScheduleSyncObjects.SyncedObjectList is null)
                            {
                                hvacScheduleSyncObjects.SyncedObjectList = new List<SyncedObject>();
                            }
                        }
                        hvacScheduleSyncObjects.SyncedObjectList.Add(syncedObject);
                        break;
                    case ObjectType.HvacScheduleEvent:
                        HvacScheduleEvent hvacScheduleEvent = (HvacScheduleEvent)syncManager.GetSyncedDomainObject(syncedObject);
                        // An event record also creates its schedule's group when needed, so
                        // schedules with only event changes still get a heading line; their
                        // SyncedObjectList stays null.
                        hvacDailySchedule = (HvacDailySchedule)hvacScheduleEvent.BelridorParent;
                        hvacScheduleSyncObjects = GetHvacScheduleSyncObjects(hvacDailySchedule);
                        if (hvacScheduleSyncObjects is null)
                        {
                            hvacScheduleSyncObjects = new HvacScheduleSyncObjects(hvacDailySchedule);
                            HvacScheduleTweakedCollection.Add(hvacScheduleSyncObjects);
                        }

                        IDictionary<HvacScheduleEvent, IList<SyncedObject>> hvacScheduleEventTweakedCollection =
                                                                               hvacScheduleSyncObjects.HvacScheduleEventList;
                        var hvacScheduleEventSyncedObjects = GetHvacEventSyncObjects(hvacScheduleSyncObjects, hvacScheduleEvent);
                        // On the first record for this event, the dictionary is made on demand,
                        // given an empty list for the event, and stored back on the group.
                        if (hvacScheduleEventSyncedObjects is null)
                        {
                            if (hvacScheduleEventTweakedCollection is null)
                            {
                                hvacScheduleEventTweakedCollection = new Dictionary<HvacScheduleEvent, IList<SyncedObject>>();
                            }
                            hvacScheduleEventSyncedObjects = new List<SyncedObject>();
                            hvacScheduleEventTweakedCollection.Add(hvacScheduleEvent, hvacScheduleEventSyncedObjects);
                            hvacScheduleSyncObjects.HvacScheduleEventList = hvacScheduleEventTweakedCollection;
                        }
                        // Later records for the same event are appended to the list found above.
                        hvacScheduleEventSyncedObjects.Add(syncedObject);
                        break;
                    default:
                        Log.LogInformation("HVACSchedule Tweak Report doesn't support object: {ObjectId} of object type: {ObjectType}",
                                            syncedObject.ObjectId, syncedObject.ObjectType);
                        break;
                }
            }
        }

        /// <summary>
        /// Get hvac daily schedule collection from hvac daily schedule list.
        /// </summary>
        /// <param name="hvacDailySchedule"></param>
        /// <returns></returns>
        private HvacScheduleSyncObjects GetHvacScheduleSyncObjects(HvacDailySchedule hvacDailySchedule)
        {
            // A linear search by Id, so each record costs one scan of the group list.
            foreach (HvacScheduleSyncObjects tweakedCollection in HvacScheduleTweakedCollection)
            {
                if (tweakedCollection.HvacDailySchedule.Id == hvacDailySchedule.Id)
                {
                    return tweakedCollection;
                }
            }
            return null;
        }

        /// <summary>
        /// Get hvac schdeuel event collection from domain object.
        /// </summary>
        /// <param name="hvacScheduleSyncObjects"></param>
        /// <param name="hvacScheduleEvent"></param>
        /// <returns></returns>
        private IList<SyncedObject> GetHvacEventSyncObjects(HvacScheduleSyncObjects hvacScheduleSyncObjects,
                                              HvacScheduleEvent hvacScheduleEvent)
        {
            IDictionary<HvacScheduleEvent, IList<SyncedObject>> hvacScheduleEventSyncedObjects =
                                   hvacScheduleSyncObjects.HvacScheduleEventList;

            // Returns null when the group has no events yet or lacks this one; the grouping code
            // takes that as a cue to create a new list.
            return (hvacScheduleEventSyncedObjects is not null &&   hvacScheduleEventSyncedObjects.ContainsKey(hvacScheduleEvent)) ?
                        hvacScheduleEventSyncedObjects[hvacScheduleEvent] : null;
        }



        /// <summary>
        /// Used only to log records of unsupported object types that are skipped.
        /// </summary>
        private static ILogger<HvacScheduleTweaksReport> Log { get { return BelridorLogging<HvacScheduleTweaksReport>.Log; } }
    }
}
