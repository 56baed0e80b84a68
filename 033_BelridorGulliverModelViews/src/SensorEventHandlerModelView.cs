/*
 * Presents one sensor's event handler, a SensorModeManager domain object, for editing through WPF
 * bindings: its sensor modes and their coverage, its active time window, its integration ID, its
 * data-logging bitmap and its programming model. Start and end times are stored on the domain
 * object as a time-of-day number plus a signed offset. The properties here split that pair into
 * hours, minutes, AM/PM and a BelridorTime type, write every edit straight back, and then raise the
 * dependent change notifications. The start and end property families mirror each other and share
 * the static helpers, so changing a helper affects both. The time-type fields are derived lazily
 * from the stored values on first read.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Threading;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// ModelView of the SensorEventHandler class
    /// Created on 10/31/08
    /// </summary>
    public class SensorEventHandlerModelView : ProgrammableItemModelViewBase,
                                                         IParentModelViewType<SensorGroupModelView, SensorGroup>,
                                                         IParentModelViewType<SensorModelView, Sensor>
    {
        #region Fields

        /// <summary>
        /// Cached start time type; null until StartTimeType is first read, when it is derived from
        /// the stored time of day and offset.
        /// </summary>
        private BelridorTime startTimeType;
        /// <summary>
        /// Cached end time type, filled in the same way through EndTimeType.
        /// </summary>
        private BelridorTime endTimeType;
        /// <summary>
        /// Wrapper over the domain object's observable sensor modes, built on first use of
        /// SensorModeModelViewCollection.
        /// </summary>
        private SensorModeModelViewCollection sensorModeModelViewCollection;
        /// <summary>
        /// Sorted view over the wrapper collection, built on first use of SensorModeCollection.
        /// </summary>
        private FilteredCollection<SensorModeModelView> sensorModeCollection;

        #endregion

        #region Handlers
        /// <summary>
        /// Is the SensorEventHandlermodeview supported in where is programmed tree.
        /// </summary>
        /// <returns></returns>
        protected override bool IsSupportedInWhereProgrammedTree()
        {
            // Sensor event handlers never appear in the where-programmed tree.
            return false;
        }

        /// <summary>
        /// Domains the object_ property changed.
        /// </summary>
        /// <param name="sender">Object raising the event</param>
        /// <param name="e">Arguments sent with the event</param>
        protected override void DomainObject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Base handling runs first; the integration ID step below reacts only when the sender
            // is the sensor mode manager itself.
            base.DomainObject_PropertyChanged(sender, e);
            SensorModeManager sme = sender as SensorModeManager;

            if ((e.PropertyName == "HasIntegrationId") && (sme != null))
            {
                // The area ancestor keeps a count keyed by this Id. HasIntegrationId is read after
                // the change, so turning it on adds 1 and turning it off subtracts 1.
                var areaMv = GetAncestorObject(ObjectType.Area) as AreaModelView;
                areaMv.UpdateIntegrationIDThermostatModeCount(HasIntegrationId ? 1 : -1, this.Id);
            }
        }

        /// <summary>
        /// Adding or removing a sensor mode can open or close a gap between ranges, so coverage is
        /// re-announced; other actions such as Replace or Reset raise nothing.
        /// </summary>
        private void SensorModeModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Remove:
                    OnPropertyChanged("AllReadingsCovered");
                    break;
            }
        }

        /// <summary>
        /// Gets the time string.
        /// </summary>
        /// <param name="timeType">Specified BelridorTime.</param>
        /// <param name="hours">Hour.</param>
        /// <param name="minutes">Minutes.</param>
        /// <param name="amPM">AM or PM.</param>
        /// <returns>Formatted time string.</returns>
        private static string GetTimeString(BelridorTime timeType, int hours, int minutes, string amPM)
        {
            // Starts from the clock-style text that the time type builds itself.
            string timeString =
                timeType.GetTimeString(hours, minutes, amPM, null);

            // Types 2 and 5 get a zero offset in SetTimeOfDayAndOffset and have no clock value of
            // their own, so their text is replaced with the localized sunrise or sunset label; all
            // other types keep the formatted text.
            switch (timeType.Id)
            {
                case 2:
                    timeString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SunRiseTimeType, null);
                    break;
                case 5:
                    timeString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SunSetTimeType, null);
                    break;
            }
            return timeString;
        }
        /// <summary>
        /// Gets the time of day based on AM PM.
        /// </summary>
        /// <param name="timeClockEventType">Specifies the clock event Standard time or Solar Noon.</param>
        /// <param name="timeOfDay">Time of day.</param>
        /// <param name="amPM">AM/PM.</param>
        /// <returns>Calculated time.</returns>
        private static ushort GetTimeOfDayBasedOnAMPM(TimeStandard timeClockEventType, ushort timeOfDay, string amPM)
        {
            // Moves a minutes-since-midnight value across the 720-minute noon mark. For example,
            // 570 (9:30) with PM becomes 1290 (21:30), and 1290 with AM becomes 570.
            ushort result = timeOfDay;
            // Designators are compared case-insensitively against the current culture. Any other
            // string, and any solar-based time, leaves the value unchanged.
            if ((string.Compare(amPM, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator, true) == 0) ||
                string.Compare(amPM, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator, true) == 0)
            {
                if (timeClockEventType == TimeStandard.FixedTime)
                {
                    if (string.Compare(amPM, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator, true) == 0)
                    {
                        // A value already in the afternoon half is left as it is by a PM request;
                        // the AM branch likewise leaves morning values alone.
                        if (result < 720)
                        {
                            result += 720;
                        }
                    }
                    else
                    {
                        if (result >= 720)
                        {
                            result -= 720;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the AM PM designator.
        /// </summary>
        /// <param name="timeofDay">Time of day.</param>
        /// <returns>Specified AM or PM setting</returns>
        private static string GetAMPMDesignator(ushort timeofDay)
        {
            // Whole hours since midnight. A value of 12 or more gives PM, including the solar
            // codes 2000 and 2001 (hour 33).
            int mod = timeofDay / 60;
            string returnString =
                System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator;
            if (mod >= 12)
            {
                returnString =
                System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator;
            }

            return returnString;
        }

        /// <summary>
        /// Gets the offset value.
        /// </summary>
        /// <param name="offsetValue">The offset value.</param>
        /// <param name="belridorTime">The belridor time.</param>
        /// <returns>Formatted time string.</returns>
        private static short GetOffsetValue(short offsetValue, BelridorTime belridorTime)
        {
            // The sign of the offset encodes direction: negative for types before their event,
            // positive otherwise. The magnitude is kept, so -45 and 45 both become -45 for a
            // before-event type.
            if (belridorTime.IsBeforeEvent())
            {
                return (short)(-Math.Abs(offsetValue));
            }

            return (short)Math.Abs(offsetValue);
        }

        /// <summary>
        /// Gets the minutes.
        /// </summary>
        /// <param name="timeClockEventType">Specifies the clock event Standard time of solar noon.</param>
        /// <param name="timeOfDay">Time of day.</param>
        /// <param name="offsetValue">The offset value.</param>
        /// <returns>Calculated value.</returns>
        private static int GetMinutes(TimeStandard timeClockEventType, ushort timeOfDay, short offsetValue)
        {
            int minutes = 0;
            // Clock times take their minutes from the time of day. Solar times take them from the
            // offset, which the callers here pass as a non-negative magnitude.
            if (timeClockEventType == TimeStandard.FixedTime)
            {
                minutes = timeOfDay % 60;
            }
            else
            {
                minutes = offsetValue % 60;
            }

            return minutes;
        }

        /// <summary>
        /// Gets the hours.
        /// </summary>
        /// <param name="timeClockEventType">Specifies the clock event Standard time or Solar Noon.</param>
        /// <param name="timeOfDay">Time of day.</param>
        /// <param name="offsetValue">The offset value.</param>
        /// <param name="amPM">AM/PM.</param>
        /// <returns>Calculated value</returns>
        private static int GetHours(TimeStandard timeClockEventType, ushort timeOfDay, short offsetValue, string amPM)
        {
            int hours = 0;

            // Turns 24-hour minutes into a 12-hour display hour. For example, 1290 gives 21 and
            // then 9 under PM, and 0 gives 12 under AM; 720 with PM stays 12.
            if (timeClockEventType == TimeStandard.FixedTime)
            {
                hours = timeOfDay / 60;

                if (string.Compare(amPM, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator, true) == 0 && (hours == 0))
                {
                    hours = 12;
                }

                if (string.Compare(amPM, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator, true) == 0 && (hours > 12))
                {
                    hours -= 12;
                }
            }
            else
            {
                // Solar times show the whole hours of the offset; for example, 90 gives 1 here and
                // 30 from GetMinutes.
                hours = offsetValue / 60;
            }

            return hours;
        }

        /// <summary>
        /// Sets the hours.
        /// </summary>
        /// <param name="value">Set the value for hour.</param>
        /// <param name="minute">Set the value for minute.</param>
        /// <param name="timeOfDay">Time of the day.</param>
        /// <param name="amPM">Am or PM.</param>
        private static void SetHours(int value, int minute, ref ushort timeOfDay, ref string amPM)
        {
            // Callers pass 0-24; 24 wraps to 0 and so means midnight.
            value %= 24;
            int hours = value * 60;

            if (hours == 0)
            {
                // Hour 0 stores the midnight hour with AM, keeping the minute argument.
                timeOfDay = (ushort)minute;
                amPM = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator;
            }
            else if (hours > 720)
            {
                // Hours 13-23 are stored as their 12-hour counterpart and flagged PM. The caller
                // then assigns that PM through StartAMPM or EndAMPM, which adds the 720 back: 14 h
                // 30 m becomes 150 here and 870 afterwards.
                timeOfDay = (ushort)(minute + hours - 720);
                amPM = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator;
            }
            else if (hours < 720)
            {
                // Hours 1-11 keep the current half of the day. With PM, 3 h 15 m becomes 720 + 195
                // = 915; with AM it becomes 195.
                int minutes = minute;

                if (string.Compare(amPM, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.PMDesignator, true) == 0)
                {
                    timeOfDay = 720;
                }
                else
                {
                    timeOfDay = 0;
                }

                timeOfDay += (ushort)(minutes + hours);
            }
            else
            {
                // Hour 12 follows the current designator: under AM it is the midnight hour
                // (minutes only), under PM the noon hour (720 plus minutes).
                if (string.Compare(amPM, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.AMDesignator, true) == 0)
                {
                    timeOfDay = (ushort)minute;
                }
                else
                {
                    timeOfDay = (ushort)(minute + 720);
                }
            }
        }

        /// <summary>
        /// Sets the time of day and offset.
        /// </summary>
        /// <param name="value">Set the value time of the day.</param>
        /// <param name="timeOfDay">Time of the day.</param>
        /// <param name="offset">Sets the offset.</param>
        private static void SetTimeOfDayAndOffset(BelridorTime value, ref ushort timeOfDay, ref short offset)
        {
            // Maps a chosen time type onto the stored pair. Ids not listed return without changes,
            // so the current clock time and offset are kept.
            switch (value.Id)
            {
                default:
                    return;

                case 0: // Noon
                    timeOfDay = 720;
                    offset = 0;
                    break;
                case 1: // Before sunrise
                    // 2000 is the code shared by the sunrise-based types and 2001 the code shared
                    // by the sunset-based types; StartTimeClockEventType and EndTimeClockEventType
                    // read both as solar.
                    timeOfDay = 2000;
                    // Before-event types need a negative offset. Zero becomes a default of -60,
                    // and any other value keeps its magnitude with the sign forced negative, so 30
                    // becomes -30.
                    offset = (short)(offset == 0 ? -60 : -Math.Abs(offset));
                    break;
                case 2: // Sunrise
                    timeOfDay = 2000;
                    offset = 0;
                    break;
                case 3: // After sunrise
                    timeOfDay = 2000;
                    // After-event types get 60 in place of zero; otherwise the existing magnitude
                    // is made positive.
                    offset = (short)(offset == 0 ? 60 : Math.Abs(offset));
                    break;
                case 4: // Before sunset
                    timeOfDay = 2001;
                    offset = (short)(offset == 0 ? -60 : -Math.Abs(offset));
                    break;
                case 5: // Sunset
                    timeOfDay = 2001;
                    offset = 0;
                    break;
                case 6: // After sunset
                    timeOfDay = 2001;
                    offset = (short)(offset == 0 ? 60 : Math.Abs(offset));
                    break;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the associated sensor mode manager.
        /// </summary>
        internal new SensorModeManager SensorEventHandler
        {
            get
            {
                // Every wrapper property below reads through this cast, so the domain object must
                // be a SensorModeManager.
                return (SensorModeManager)DomainObject;
            }
        }

        /// <summary> 
        /// Gets or sets a value indicating whether [specify Integration ID or not].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [specify Integration ID or not]; otherwise, <c>false</c>.
        /// </value>
        public bool HasIntegrationId
        {
            get { return SensorEventHandler.HasIntegrationId; }
            set
            {
                // Integration ID writes are bracketed by the integration ID manager's edit calls;
                // keep the Begin/End pair around any new write.
                try
                {
                    IntegrationIdManager.GetManager().BeginEdit();
                    SensorEventHandler.HasIntegrationId = value;
                }
                finally
                {
                    IntegrationIdManager.GetManager().EndEdit();
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether is programming advanced conditional.
        /// </summary>
        public bool IsProgrammingAdvancedConditional
        {
            get
            {
                return SensorEventHandler.IsProgrammingAdvancedConditional;
            }
        }

        /// <summary>
        /// Gets or sets the integration id.
        /// </summary>
        /// <value>The integration id.</value>
        public uint? IntegrationId
        {
            get
            {
                return SensorEventHandler.IntegrationId;
            }
            set
            {
                // Same Begin/End bracketing as HasIntegrationId.
                IntegrationIdManager.GetManager().BeginEdit();
                SensorEventHandler.IntegrationId = value;
                IntegrationIdManager.GetManager().EndEdit();

            }
        }

        /// <summary>
        /// Gets the associated variable model view. This should only be used in the 2 state theromos for the link between 2 or 3.
        /// </summary>
        /// <value>The associated variable model view.</value>
        public VariableModelView AssociatedVariableModelView
        {
            get
            {
                // Null when no variable is associated; otherwise the shared cached model view for
                // it.
                if (SensorEventHandler.AssociatedVariable != null)
                {
                    return ModelViewCache.GetModelView<VariableModelView>(SensorEventHandler.AssociatedVariable);
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the sensor mode ModelView collection.
        /// </summary>
        public SensorModeModelViewCollection SensorModeModelViewCollection
        {
            get
            {
                // Built once and reused, so all callers share one wrapper tied to this model view.
                if (sensorModeModelViewCollection == null)
                {
                    sensorModeModelViewCollection = new SensorModeModelViewCollection(SensorEventHandler.ObservableSensorModes, this);
                }

                return sensorModeModelViewCollection;
            }
        }

        /// <summary>
        /// Gets collection of values of sensor of the presets.
        /// </summary>
        public FilteredCollection<SensorModeModelView> SensorModeCollection
        {
            get
            {
                if (sensorModeCollection == null)
                {
                    // The filter accepts every mode, so this collection only adds ordering through
                    // SortPresets.
                    sensorModeCollection = new FilteredCollection<SensorModeModelView>(
                                                x => true,
                                                       SortPresets,
                                                       SensorModeModelViewCollection);
                }
                return sensorModeCollection;
            }
        }

        private void SortPresets(List<SensorModeModelView> presetsToSort)
        {
            // Ascending by LowEnd, so ranges are listed from lowest to highest.
            presetsToSort.Sort((x, y) => x.LowEnd.CompareTo(y.LowEnd));
        }

        /// <summary>
        /// Gets the observable sensor modes.
        /// </summary>
        /// <value>The observable sensor modes.</value>
        public BelridorObservableReadOnlyCollection<SensorMode> ObservableSensorModes
        {
            get
            {
                return SensorEventHandler.ObservableSensorModes;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [sensor event handler is a Temperature Sensor].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [sensor event handler is a Temperature Sensor]; otherwise, <c>false</c>.
        /// </value>
        public bool IsParentTemperatureSensor
        {
            get
            {
                return SensorEventHandler.IsParentTemperatureSensor;
            }
        }

        /// <summary>
        /// Gets the minimum value of the sensor in the chosen temperature unit
        /// </summary>
        public double MinSensorReading
        {
            get
            {
                // Non-temperature sensors span 0 to 10000. Temperature sensors use the Celsius
                // limits from SensorModeUtility when the project is metric, and the fixed 40 to
                // 100 range otherwise.
                double minSensorReading = 0;
                if (IsParentTemperatureSensor)
                {
                    if (ProjectModelView.GetInstance.TemperatureUnits == TemperatureUnitType.Celsius)
                    {
                        minSensorReading = SensorModeUtility.TempSensorMinCelcius;
                    }
                    else
                    {
                        minSensorReading = 40;
                    }
                }
                return minSensorReading;
            }
        }

        /// <summary>
        /// Gets the max value of the sensor in the chosen temperature unit
        /// </summary>
        public double MaxSensorReading
        {
            get
            {
                // Pairs with MinSensorReading; AllReadingsCovered compares the ranges against both
                // ends, so they must change together.
                double maxSensorReading = 10000;
                if (IsParentTemperatureSensor)
                {
                    if (ProjectModelView.GetInstance.TemperatureUnits == TemperatureUnitType.Celsius)
                    {
                        maxSensorReading = SensorModeUtility.TempSensorMaxCelcius;
                    }
                    else
                    {
                        maxSensorReading = 100;
                    }
                }
                return maxSensorReading;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [all sensor ranges covered].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [all readings covered]; otherwise, <c>false</c>.
        /// </value>
        public bool AllReadingsCovered
        {
            get
            {
                bool retVal = true;
                // Requires at least one sensor mode, because First and Last throw on an empty
                // list.
                List<SensorModeModelView> listOfPresets = this.SensorModeModelViewCollection.OrderBy(sensorMode => sensorMode.LowEnd).ToList();

                // The outer ranges must reach both ends of the span. With a span of 40-100, a
                // first range starting at 42 or a last range ending at 98 fails.
                if (listOfPresets.First().LowEndInTemperatureUnits > this.MinSensorReading ||
                    listOfPresets.Last().HighEndInTemperatureUnits < this.MaxSensorReading)
                {
                    retVal = false;
                }
                else
                {
                    for (int index = 0; index < listOfPresets.Count - 1; index++)
                    {
                        // Neighbouring ranges may be at most 1 apart. For example, 40-70 followed
                        // by 71-100 counts as covered, while 40-70 followed by 72-100 leaves a gap
                        // of 2 and fails.
                        if (listOfPresets[index + 1].LowEndInTemperatureUnits - listOfPresets[index].HighEndInTemperatureUnits > 1)
                        {
                            retVal = false;
                            break;
                        }
                    }
                }

                return retVal;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is data logging enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is data logging enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsDataLoggingEnabled
        {
            get
            {
                // Any non-zero bitmap counts as enabled.
                return Convert.ToBoolean(SensorEventHandler.SensorLoggingOptionsBitmap);
            }

            set
            {
                // Writes the whole bitmap as 1 or 0, so any other bits are overwritten. The area
                // ancestor then recomputes its all-areas logging state.
                SensorEventHandler.SensorLoggingOptionsBitmap = Convert.ToByte(value);
                OnPropertyChanged("IsDataLoggingEnabled");
                var areaMv = GetAncestorObject(ObjectType.Area) as AreaModelView;
                areaMv.UpdateIsAllSensorDataLoggingEnabledForAllAreas();
            }
        }
        #endregion

        #region Time Properties
        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>The display name.</value>
        public string DisplayName
        {
            get
            {
                return SensorEventHandler.DisplayName;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [loaded from DB].
        /// </summary>
        /// <value><c>true</c> if [loaded from DB]; otherwise, <c>false</c>.</value>
        public bool LoadedFromDB { get; set; }

        /// <summary>
        /// Gets the start time clock event type.
        /// </summary>
        public TimeStandard StartTimeClockEventType
        {
            get
            {
                // Is considered solar noon.
                if (StartTimeOfDay == 2000 || StartTimeOfDay == 2001)
                {
                    return TimeStandard.Astronomic;
                }
                return TimeStandard.FixedTime;
            }
        }

        /// <summary>
        /// Gets or sets the start time type.
        /// </summary>
        public BelridorTime StartTimeType
        {
            get
            {
                if (startTimeType == null)
                {
                    // LoadedFromDB is raised around the lazy derivation. As a result the setter
                    // only caches the type and does not rewrite the stored time and offset it was
                    // derived from.
                    LoadedFromDB = true;
                    this.SetStartTimeType();
                    LoadedFromDB = false;
                }
                return startTimeType;
            }
            set
            {
                // Null and unchanged values are ignored; a real change raises notifications for
                // every derived start property.
                if ((startTimeType != value) && (value != null))
                {
                    startTimeType = value;

                    // A user-driven change moves the stored time and offset to fit the new type.
                    // For example, choosing the before-sunrise type with offset 0 stores 2000 and
                    // -60.
                    if (!LoadedFromDB)
                    {
                        ushort timeOfDay = this.StartTimeOfDay;
                        short offsetValue = this.StartTimeOffset;
                        SetTimeOfDayAndOffset(value, ref timeOfDay, ref offsetValue);
                        this.StartTimeOfDay = timeOfDay;
                        this.StartTimeOffset = offsetValue;
                    }
                    OnPropertyChanged("StartTimeType");
                    OnPropertyChanged("StartTimeString");
                    OnPropertyChanged("StartHours");
                    OnPropertyChanged("StartMinutes");
                    OnPropertyChanged("StartAMPM");
                }
            }
        }

        /// <summary>
        /// Gets or sets the start time of day.
        /// </summary>
        public ushort StartTimeOfDay
        {
            get
            {
                return SensorEventHandler.StartTimeOfDay;
            }

            set
            {
                SensorEventHandler.StartTimeOfDay = value;
            }
        }

        /// <summary>
        /// Gets the start offset of time.
        /// </summary>
        public short StartOffsetValue
        {
            get
            {
                // Always a magnitude; the direction is kept in the sign of StartTimeOffset.
                return (short)Math.Abs(SensorEventHandler.StartTimeOffset);
            }
            set
            {
                // Compares against the signed stored offset, then stores the magnitude re-signed
                // through GetOffsetValue according to the cached start type.
                if (SensorEventHandler.StartTimeOffset != value)
                {
                    this.StartTimeOffset = GetOffsetValue(value, this.startTimeType);
                }
            }
        }

        /// <summary>
        /// Gets the start offset of time.
        /// </summary>
        public short StartTimeOffset
        {
            get
            {
                // Raw signed value, negative for before-event types; StartOffsetValue is the
                // unsigned view of it.
                return SensorEventHandler.StartTimeOffset;
            }
            set
            {
                SensorEventHandler.StartTimeOffset = value;
            }
        }

        /// <summary>
        /// Gets the start hours of time.
        /// </summary>
        public int StartHours
        {
            get
            {
                // Uses the current mode, the offset magnitude and the designator, so the result is
                // a 12-hour clock hour or a count of offset hours.
                return GetHours(this.StartTimeClockEventType, this.StartTimeOfDay, this.StartOffsetValue, this.StartAMPM);
            }
            set
            {
                // Clock mode accepts 0-24 and goes through SetHours. The resulting designator must
                // then be assigned through StartAMPM, because SetHours stores afternoon hours
                // without the 720.
                if (this.StartTimeClockEventType == TimeStandard.FixedTime)
                {
                    if (value >= 0 && value <= 24)
                    {
                        string amPmValue = this.StartAMPM;
                        ushort time = this.StartTimeOfDay;
                        SetHours(value, this.StartMinutes, ref time, ref amPmValue);
                        this.StartTimeOfDay = time;
                        this.StartAMPM = amPmValue;
                        OnPropertyChanged("StartAMPM");
                    }
                }
                else
                {
                    // Solar mode accepts 0-12 hours of offset and keeps the current minutes; for
                    // example, 2 hours with 15 minutes stores a magnitude of 135.
                    if (value >= 0 && value <= 12)
                    {
                        this.StartOffsetValue =
                            (short)(this.StartMinutes + value * 60);
                    }
                }
                // Raised even when the value was out of range, so bindings refresh back to the
                // stored value.
                OnPropertyChanged("StartHours");
                OnPropertyChanged("StartTimeString");
                OnPropertyChanged("StartTimeType");
            }
        }

        /// <summary>
        /// Gets the start minutes of time.
        /// </summary>
        public int StartMinutes
        {
            get
            {
                return GetMinutes(this.StartTimeClockEventType, this.StartTimeOfDay, this.StartOffsetValue);
            }

            set
            {
                // Only 0-59 is applied, as a change relative to the current minutes. For example,
                // 9:15 (555) set to 40 moves the stored time by +25 to 580.
                if (value >= 0 && value < 60)
                {
                    int newValue = value;
                    int currentValue = this.StartMinutes;
                    if (this.StartTimeClockEventType == TimeStandard.FixedTime)
                    {
                        this.StartTimeOfDay += (ushort)(newValue - currentValue);
                    }
                    else
                    {
                        // In solar mode the change goes to the offset magnitude, which
                        // StartOffsetValue then re-signs.
                        this.StartOffsetValue += (short)(newValue - currentValue);
                    }
                }
                OnPropertyChanged("StartMinutes");
                OnPropertyChanged("StartTimeString");
                OnPropertyChanged("StartTimeType");
            }
        }

        /// <summary>
        /// Gets or sets the start am pm settings.
        /// </summary>
        public string StartAMPM
        {
            get
            {
                // The designator is not stored separately; it is always derived from the stored
                // time of day.
                return GetAMPMDesignator(this.StartTimeOfDay);
            }
            set
            {
                // Moves the stored time across noon when needed. Solar-based times stay unchanged,
                // but the notifications still fire.
                this.StartTimeOfDay = GetTimeOfDayBasedOnAMPM(this.StartTimeClockEventType, this.StartTimeOfDay, value);
                OnPropertyChanged("StartMinutes");
                OnPropertyChanged("StartAMPM");
                OnPropertyChanged("StartHours");
                OnPropertyChanged("StartTimeString");
                OnPropertyChanged("StartTimeType");
            }
        }

        /// <summary>
        /// Gets the start time string.
        /// </summary>
        public string StartTimeString
        {
            get
            {
                // Reading StartTimeType here can trigger the lazy type derivation on first
                // display.
                return GetTimeString(this.StartTimeType, this.StartHours, this.StartMinutes, this.StartAMPM);
            }
        }

        /// <summary>
        /// Gets the end time clock event type.
        /// </summary>
        public TimeStandard EndTimeClockEventType
        {
            get
            {
                // Is considered solar noon.
                if (EndTimeOfDay == 2000 || EndTimeOfDay == 2001)
                {
                    // Mirrors StartTimeClockEventType for the end time.
                    return TimeStandard.Astronomic;
                }
                return TimeStandard.FixedTime;
            }
        }

        /// <summary>
        /// Gets or sets the end time type.
        /// </summary>
        public BelridorTime EndTimeType
        {
            get
            {
                if (endTimeType == null)
                {
                    // Same lazy derivation as StartTimeType, guarded by LoadedFromDB in the same
                    // way.
                    LoadedFromDB = true;
                    this.SetEndTimeType();
                    LoadedFromDB = false;
                }
                return endTimeType;
            }

            set
            {
                if ((endTimeType != value) && (value != null))
                {
                    endTimeType = value;
                    // Mirrors the start setter: only user-driven changes rewrite the stored end
                    // time and offset.
                    if (!LoadedFromDB)
                    {
                        ushort timeOfDay = EndTimeOfDay;
                        short offsetValue = this.EndTimeOffset;
                        SetTimeOfDayAndOffset(value, ref timeOfDay, ref offsetValue);
                        this.EndTimeOfDay = timeOfDay;
                        this.EndTimeOffset = offsetValue;
                    }
                    OnPropertyChanged("EndTimeType");
                    OnPropertyChanged("EndTimeString");
                    OnPropertyChanged("EndHours");
                    OnPropertyChanged("EndMinutes");
                    OnPropertyChanged("EndAMPM");
                }
            }
        }

        /// <summary>
        /// Gets or sets the end time of day.
        /// </summary>
        public ushort EndTimeOfDay
        {
            get
            {
                return SensorEventHandler.EndTimeOfDay;
            }

            set
            {
                SensorEventHandler.EndTimeOfDay = value;
            }
        }

        /// <summary>
        /// Gets the end offset of time.
        /// </summary>
        public short EndOffsetValue
        {
            get
            {
                // Magnitude only; the sign lives in EndTimeOffset.
                return (short)Math.Abs(SensorEventHandler.EndTimeOffset);
            }
            set
            {
                if (SensorEventHandler.EndTimeOffset != value)
                {
                    // Same sign handling as StartOffsetValue, using the cached end type.
                    this.EndTimeOffset = GetOffsetValue(value, this.endTimeType);
                }
            }
        }

        /// <summary>
        /// Gets the end offset of time.
        /// </summary>
        public short EndTimeOffset
        {
            get
            {
                return SensorEventHandler.EndTimeOffset;
            }
            set
            {
                SensorEventHandler.EndTimeOffset = value;
            }
        }

        /// <summary>
        /// Gets the end hours of time.
        /// </summary>
        public int EndHours
        {
            get
            {
                return GetHours(this.EndTimeClockEventType, this.EndTimeOfDay, this.EndOffsetValue, this.EndAMPM);
            }
            set
            {
                // Mirrors StartHours: clock mode takes 0-24 through SetHours followed by EndAMPM,
                // and solar mode takes 0-12 hours of offset.
                if (this.EndTimeClockEventType == TimeStandard.FixedTime)
                {
                    if (value >= 0 && value <= 24)
                    {
                        string amPmValue = this.EndAMPM;
                        ushort time = this.EndTimeOfDay;
                        SetHours(value, this.EndMinutes, ref time, ref amPmValue);
                        this.EndTimeOfDay = (ushort)time;
                        this.EndAMPM = amPmValue;
                        OnPropertyChanged("EndAMPM");
                    }
                }
                else
                {
                    if (value >= 0 && value <= 12)
                    {
                        this.EndOffsetValue =
                            (short)(this.EndMinutes + value * 60);
                    }
                }

                OnPropertyChanged("EndHours");
                OnPropertyChanged("EndTimeString");
                OnPropertyChanged("EndTimeType");
                
            }
        }


        /// <summary>
        /// Gets the end minutes of time.
        /// </summary>
        public int EndMinutes
        {
            get
            {
                return GetMinutes(this.EndTimeClockEventType, this.EndTimeOfDay, this.EndOffsetValue);
            }

            set
            {
                // Mirrors StartMinutes: 0-59 is applied as a change to the time of day or to the
                // offset magnitude.
                if (value >= 0 && value < 60)
                {
                    int newValue = value;
                    int currentValue = this.EndMinutes;
                    if (this.EndTimeClockEventType == TimeStandard.FixedTime)
                    {
                        this.EndTimeOfDay += (ushort)(newValue - currentValue);
                    }
                    else
                    {
                        this.EndOffsetValue += (short)(newValue - currentValue);
                    }
                }
                OnPropertyChanged("EndMinutes");
                OnPropertyChanged("EndTimeString");
                OnPropertyChanged("EndTimeType");
            }
        }


        /// <summary>
        /// Gets or sets the end am pm settings.
        /// </summary>
        public string EndAMPM
        {
            get
            {
                return GetAMPMDesignator(this.EndTimeOfDay);
            }
            set
            {
                // Mirrors StartAMPM; solar-based end times are left unchanged.
                this.EndTimeOfDay = GetTimeOfDayBasedOnAMPM(this.EndTimeClockEventType, this.EndTimeOfDay, value);
                OnPropertyChanged("EndMinutes");
                OnPropertyChanged("EndAMPM");
                OnPropertyChanged("EndHours");
                OnPropertyChanged("EndTimeString");
                OnPropertyChanged("EndTimeType");
            }
        }

        /// <summary>
        /// Gets the end time string.
        /// </summary>
        public string EndTimeString
        {
            get
            {
                // Mirrors StartTimeString, combining the type, hours, minutes and designator.
                return GetTimeString(this.EndTimeType, this.EndHours, this.EndMinutes, this.EndAMPM);
            }
        }
        #endregion

        #region Green Mode Properties

        /// <summary>
        /// Gets or sets the lower state transition time.
        /// </summary>
        /// <value>The lower state transition time.</value>
        public ushort LowerStateTransitionTime
        {
            get
            {
                // The green mode values below pass straight to the domain object, and these
                // setters raise no change notifications themselves.
                return SensorEventHandler.LowerStateTransitionTime;
            }
            set
            {
                SensorEventHandler.LowerStateTransitionTime = value;
            }
        }

        /// <summary>
        /// Gets or sets the higher state transition time.
        /// </summary>
        /// <value>The higher state transition time.</value>
        public ushort HigherStateTransitionTime
        {
            get
            {
                return SensorEventHandler.HigherStateTransitionTime;
            }
            set
            {
                SensorEventHandler.HigherStateTransitionTime = value;
            }
        }

        /// <summary>
        /// Gets or sets the disable time of day mode.
        /// </summary>
        /// <value>The disable time of day mode.</value>
        public SensorEnableTimeMode SensorEnableTimeMode
        {
            get
            {
                return SensorEventHandler.SensorEnableTimeMode;
            }
            set
            {
                SensorEventHandler.SensorEnableTimeMode = value;
            }
        }
        #endregion
        #region Method Overrides


        /// <summary>
        /// Fires the every time property that depends on ranges of sensor modes
        /// </summary>
        public void FireRangeDependentProperties()
        {
            // Lets callers refresh the coverage flag after editing a mode's range ends, which does
            // not change which modes the collection holds.
            OnPropertyChanged("AllReadingsCovered");
        }

        /// <summary>
        /// Adds the specified name, low and high end.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="lowEnd"></param>
        /// <param name="highEnd"></param>
        /// <returns></returns>
        public SensorModeModelView AddNewSensorMode(string name, double lowEnd, double highEnd)
        {
            // Creates the mode on the domain object and returns its shared cached model view.
            return ModelViewCache.GetModelView<SensorModeModelView>(SensorEventHandler.AddNewSensorMode(name, lowEnd, highEnd, false));
        }

        /// <summary>
        /// Sets the type of the end time.
        /// </summary>
        private void SetEndTimeType()
        {
            // Derives the type from the stored code and offset. Assigning it through EndTimeType
            // while LoadedFromDB is true, as during the lazy load, caches it without rewriting the
            // stored values.
            BelridorTime type = BelridorTime.GetBelridorTime((AstronomicEventType)this.EndTimeOfDay, this.EndTimeOffset);
            if ((endTimeType == null) || (EndTimeType != type))
            {
                EndTimeType = BelridorTime.GetBelridorTime((AstronomicEventType)this.EndTimeOfDay, this.EndTimeOffset);
            }
            else
            {
                // When the type is unchanged the setter does nothing, so the notifications are
                // raised here to refresh the display.
                OnPropertyChanged("EndTimeType");
                OnPropertyChanged("EndTimeString");
                OnPropertyChanged("EndHours");
                OnPropertyChanged("EndMinutes");
                OnPropertyChanged("EndAMPM");
            }
        }

        /// <summary>
        /// Sets the type of the start time.
        /// </summary>
        private void SetStartTimeType()
        {
            // Mirrors SetEndTimeType for the start time.
            BelridorTime type = BelridorTime.GetBelridorTime((AstronomicEventType)this.StartTimeOfDay, this.StartTimeOffset);
            if ((startTimeType == null) || (StartTimeType != type))
            {
                StartTimeType = BelridorTime.GetBelridorTime((AstronomicEventType)this.StartTimeOfDay, this.StartTimeOffset);
            }
            else
            {
                OnPropertyChanged("StartTimeType");
                OnPropertyChanged("StartTimeString");
                OnPropertyChanged("StartHours");
                OnPropertyChanged("StartMinutes");
                OnPropertyChanged("StartAMPM");
            }
        }

        /// <summary>
        /// Review: DES 5630959
        /// Creates a simple conditional or advanced conditional programming model if it does not exist.
        /// </summary>
        public void CreateProgrammingModelIfRequired()
        {
            // A model is created only when none exists, so repeated calls leave an existing model
            // untouched.
            if (SensorEventHandler.ProgrammingModel == null)
            {
                // The SensorEventHandler class automatically determines the programming model based on the Associated Variable. 
                // The Associated Variable is a variable of type Analog if SensorEventHandlers are linked in 3-State thermostats,
                // in which case an Advanced Conditional shoud be created; otherwise its a Boolean variable field when SensorEventHandlers are
                // linked in 2-State thermostats, in which case a Simple Conditional programming model should be created.
                // It is sufficient to call the CreateSimpleConditionalProgrammingModel method here, which will determine the programming model 
                // based on the associated variable field type and create the appropriate programming model.
                this.SensorEventHandler.CreateSimpleConditionalProgrammingModel(this.SensorEventHandler.AssociatedVariable);
            }
        }

        /// <summary>
        /// Review: DES 5630950
        /// Changes the Simple Conditional programming model to Advanced Conditional or vice versa.
        /// </summary>
        /// <param name="programmingModelObjectType">Type of the programmingmodel to be switched to.</param>
        public void ChangeProgrammingModel(ObjectType programmingModelObjectType)
        {
            // The domain object performs the switch between the two programming model types.
            this.SensorEventHandler.ChangeProgrammingModel(programmingModelObjectType);
        }

        /// <summary>
        /// Toggles the sensor data logging.
        /// </summary>
        public void ToggleSensorDataLogging()
        {
            // Goes through the property so the bitmap write, the change notification and the area
            // update all happen.
            this.IsDataLoggingEnabled = !this.IsDataLoggingEnabled;
        }

        /// <summary>
        /// Refreshes the IsDataLoggingEnabled flag on prevalidation failure.
        /// </summary>
        public void RefreshIsDataLoggingEnabledOnPrevalidationFailure()
        {
            // Raised asynchronously at Render dispatcher priority rather than immediately, so
            // bound controls re-read the stored flag after the current dispatcher work; a control
            // showing a rejected change can then return to the stored value.
            this.RaisePropertyChangedEventAsync("IsDataLoggingEnabled", DispatcherPriority.Render);
        }
        #endregion
    }
}
