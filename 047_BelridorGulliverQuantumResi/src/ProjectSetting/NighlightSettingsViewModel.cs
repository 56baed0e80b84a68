/*
 * Backs the nightlight section of the programming preferences screen. Initialize reads the open
 * project's nightlight mode into two NightlightTimeClock objects and two flags, and later edits go
 * back out through SetProperty calls on DomainNightlightMode. Start and end times reach the domain
 * through property-change listeners on the clocks. The two checkbox-style properties write
 * NightlightOperation directly from their setters. Initialize must run with a project loaded
 * before any setter is used, since every write goes through domainModelView and only Initialize
 * assigns it.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting
{
    public class NighlightSettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// Marker values compared against TimeOfDay: a clock whose TimeOfDay equals one of these is
        /// treated as sunrise or sunset rather than a clock time, and they are written as the
        /// defaults when the project stores no nightlight times.
        /// </summary>
        private uint SUNRISE = 2000;
        private uint SUNSET = 2001;
        /// <summary>
        /// Both flags start true and keep that value if the stored NightlightOperation matches no
        /// case in SetNightlightSettings.
        /// </summary>
        private bool isNightlightEnabled = true;
        private bool occupiedLightsCanGoBelowNightlightLevel = true;

        /// <summary>
        /// Each clock holds one end of the nightlight period; changes to its TimeOfDay and Offset
        /// are mirrored into the domain by the handlers below.
        /// </summary>
        private NightlightTimeClock nightlightFromTime = new NightlightTimeClock();
        private NightlightTimeClock nightlightToTime = new NightlightTimeClock();
        private DomainModelView domainModelView;
        /// <summary>
        /// Filled lazily by the TimeTypes getter on first read.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<BelridorTime> timeTypes;

        #region Public Properties

        /// <summary>
        /// Is Nightlight Enabled.
        /// </summary>
        public bool IsNightlightEnabled
        {
            get { return isNightlightEnabled; }
            set
            {
                // Only a real change does anything, so rebinding the same value neither rewrites
                // the domain nor raises a change.
                if (isNightlightEnabled != value)
                {
                    isNightlightEnabled = value;
                    // Forwarding through the other property's setter writes an operation and
                    // updates its bound checkbox; when disabling, the write below must come after
                    // it so NightlightIsDisabled is the value that stays.
                    OccupiedLightsCanGoBelowNightlightLevel = value;
                    if (!isNightlightEnabled)
                    {
                        // Nightlight is disabled 
                        domainModelView.DomainNightlightMode.SetProperty("NightlightOperation", NightlightOperation.NightlightIsDisabled);
                    }

                    OnPropertyChanged("IsNightlightEnabled");
                }
            }
        }

        /// <summary>
        /// Are Occupied Lights Allowed Go Below Nightlight Level.
        /// </summary>
        public bool OccupiedLightsCanGoBelowNightlightLevel
        {
            get { return occupiedLightsCanGoBelowNightlightLevel; }
            // Unlike IsNightlightEnabled there is no equality check: every assignment writes
            // NightlightOperation and raises a change, including the one made from
            // IsNightlightEnabled.
            set
            {
                occupiedLightsCanGoBelowNightlightLevel = value;
                if (occupiedLightsCanGoBelowNightlightLevel)
                {
                    // Lights are always equal or above nightlight level
                    domainModelView.DomainNightlightMode.SetProperty("NightlightOperation", NightlightOperation.LightsAreAlwaysEqualOrAboveNightlightLevel);
                }
                else
                {
                    // Lights can optionally drop below nightlight level
                    domainModelView.DomainNightlightMode.SetProperty("NightlightOperation", NightlightOperation.LightsCanOptionallyDropBelowNightlightLevel);
                }
                OnPropertyChanged("OccupiedLightsCanGoBelowNightlightLevel");
            }
        }

        /// <summary>
        /// Gets Time Types for Time enumeration.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<BelridorTime> TimeTypes
        {
            get
            {
                // Built on first access and reused afterwards.
                if (timeTypes == null)
                {
                    FillTimeTypes();
                }
                return timeTypes;
            }
        }


        public NightlightTimeClock NightlightFromTime
        {
            get { return nightlightFromTime; }
            set
            {
                nightlightFromTime = value;
            }
        }


        public NightlightTimeClock NightlightToTime
        {
            get { return nightlightToTime; }
            set
            {
                nightlightToTime = value;
            }
        }

        #endregion

        #region BaseProperties and Methods

        /// <summary>
        /// Does nothing without an open project, leaving domainModelView unset.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            if (!ProjectModelView.IsProjectNull)
            {
                domainModelView = ((ProjectModelView)ProjectModelView.GetInstance).DomainModelView;
                // Listeners go on before the times are loaded, so the assignments in
                // SetNightlightFromAndToTime are also written back to DomainNightlightMode through
                // the handlers.
                AttachHandlersForNightlightControls();
                SetNightlightFromAndToTime();

                // Must follow SetNightlightFromAndToTime, because the time type is chosen from the
                // TimeOfDay just loaded together with the stored offsets.
                SetTimeClockEventTimeTypeForNightlights(NightlightFromTime, domainModelView.DomainNightlightMode.NightBeginsOffset);
                SetTimeClockEventTimeTypeForNightlights(NightlightToTime, domainModelView.DomainNightlightMode.NightEndsOffset);
                // Runs last and sets the backing fields directly, so loading the operation neither
                // calls the setters nor writes anything back to the domain.
                SetNightlightSettings();
            }
        }

        private void AttachHandlersForNightlightControls()
        {
            AddPropertyChangeListener(NightlightFromTime, nightlightFromTime_PropertyChanged);
            AddPropertyChangeListener(NightlightToTime, nightlightToTime_PropertyChanged);
        }

        private void SetNightlightFromAndToTime()
        {
            // All four stored values being zero is taken as no nightlight period saved yet; the
            // clocks then run from SUNSET to SUNRISE, with both offsets left at zero.
            if (domainModelView.DomainNightlightMode.NightBeginsTimeOfDay == 0 &&
                domainModelView.DomainNightlightMode.NightEndsTimeOfDay == 0 &&
                domainModelView.DomainNightlightMode.NightBeginsOffset == 0 &&
                domainModelView.DomainNightlightMode.NightEndsOffset == 0)
            {
                NightlightFromTime.TimeOfDay = SUNSET;
                NightlightToTime.TimeOfDay = SUNRISE;
            }
            else
            {
                NightlightFromTime.TimeOfDay = domainModelView.DomainNightlightMode.NightBeginsTimeOfDay;
                NightlightFromTime.Offset = domainModelView.DomainNightlightMode.NightBeginsOffset;
                NightlightToTime.TimeOfDay = domainModelView.DomainNightlightMode.NightEndsTimeOfDay;
                NightlightToTime.Offset = domainModelView.DomainNightlightMode.NightEndsOffset;
            }
        }

        private void SetNightlightSettings()
        {
            // Maps the stored operation onto the two flags; disabled and not-supported both clear
            // them, and an unlisted value leaves them untouched.
            switch (domainModelView.DomainNightlightMode.NightlightOperation)
            {
                case NightlightOperation.LightsAreAlwaysEqualOrAboveNightlightLevel:
                    isNightlightEnabled = true;
                    occupiedLightsCanGoBelowNightlightLevel = true;
                    break;
                case NightlightOperation.LightsCanOptionallyDropBelowNightlightLevel:
                    isNightlightEnabled = true;
                    occupiedLightsCanGoBelowNightlightLevel = false;
                    break;
                case NightlightOperation.NightlightIsDisabled:
                case NightlightOperation.NightlightIsNotSupported:
                    isNightlightEnabled = false;
                    occupiedLightsCanGoBelowNightlightLevel = false;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Derives the clock's display type from the sign of offset and from whether TimeOfDay is
        /// one of the markers. For example, SUNSET with offset 0 gives AtSunset, SUNRISE with
        /// offset 30 gives AfterSunrise, and SUNSET with offset -15 gives BeforeSunset, all on the
        /// Solar standard. Any other TimeOfDay gives FixedTime on LocalTime whatever the offset.
        /// These assignments raise changes, but the handlers ignore them, so nothing reaches the
        /// domain.
        /// </summary>
        private void SetTimeClockEventTimeTypeForNightlights(NightlightTimeClock nightlightTime, int offset)
        {
            if (offset == 0)
            {
                // Set To Fixed Time. Default Valuse should be Local Time with Fix Time
                if (nightlightTime.TimeOfDay == SUNRISE)
                {
                    // Set it to At Sunrise
                    nightlightTime.TimeClockTimeType = BelridorTime.AtSunrise;
                    nightlightTime.TimeClockEventTimeType = TimeStandard.Astronomic;
                }
                else if (nightlightTime.TimeOfDay == SUNSET)
                {
                    // Set it to At Sunset
                    nightlightTime.TimeClockTimeType = BelridorTime.AtSunset;
                    nightlightTime.TimeClockEventTimeType = TimeStandard.Astronomic;
                }
                else
                {
                    nightlightTime.TimeClockEventTimeType = TimeStandard.FixedTime;
                    nightlightTime.TimeClockTimeType = BelridorTime.FixedTime;
                }
            }
            else if (offset > 0)
            {
                // Set To After Sunrise/Sunset.
                if (nightlightTime.TimeOfDay == SUNRISE)
                {
                    // Set it to After Sunrise
                    nightlightTime.TimeClockTimeType = BelridorTime.AfterSunrise;
                    nightlightTime.TimeClockEventTimeType = TimeStandard.Astronomic;
                }
                else if (nightlightTime.TimeOfDay == SUNSET)
                {
                    // Set it to After Sunset
                    nightlightTime.TimeClockTimeType = BelridorTime.AfterSunset;
                    nightlightTime.TimeClockEventTimeType = TimeStandard.Astronomic;
                }
                else
                {
                    nightlightTime.TimeClockEventTimeType = TimeStandard.FixedTime;
                    nightlightTime.TimeClockTimeType = BelridorTime.FixedTime;
                }
            }
            else if (offset < 0)
            {
                // Set To Before Sunrise/Sunset
                if (nightlightTime.TimeOfDay == SUNRISE)
                {
                    // Set it to Before Sunrise
                    nightlightTime.TimeClockTimeType = BelridorTime.BeforeSunrise;
                    nightlightTime.TimeClockEventTimeType = TimeStandard.Astronomic;
                }
                else if (nightlightTime.TimeOfDay == SUNSET)
                {
                    // Set it to Before Sunset
                    nightlightTime.TimeClockTimeType = BelridorTime.BeforeSunset;
                    nightlightTime.TimeClockEventTimeType = TimeStandard.Astronomic;
                }
                else
                {
                    nightlightTime.TimeClockEventTimeType = TimeStandard.FixedTime;
                    nightlightTime.TimeClockTimeType = BelridorTime.FixedTime;
                }
            }
        }

        /// <summary>
        /// Copies only TimeOfDay and Offset into the night-begins values. Other property names,
        /// such as the time types set in SetTimeClockEventTimeTypeForNightlights, fall through
        /// without effect.
        /// </summary>
        private void nightlightFromTime_PropertyChanged(PropertyChangeEventArgs e)
        {
            switch (e.Value.PropertyName)
            {
                case "TimeOfDay":
                    domainModelView.DomainNightlightMode.SetProperty("NightBeginsTimeOfDay", NightlightFromTime.TimeOfDay);
                    break;
                case "Offset":
                    domainModelView.DomainNightlightMode.SetProperty("NightBeginsOffset", NightlightFromTime.Offset);
                    break;
            }
        }

        /// <summary>
        /// Same as the handler above, but for the night-ends values.
        /// </summary>
        private void nightlightToTime_PropertyChanged(PropertyChangeEventArgs e)
        {
            switch (e.Value.PropertyName)
            {
                case "TimeOfDay":
                    domainModelView.DomainNightlightMode.SetProperty("NightEndsTimeOfDay", NightlightToTime.TimeOfDay);
                    break;
                case "Offset":
                    domainModelView.DomainNightlightMode.SetProperty("NightEndsOffset", NightlightToTime.Offset);
                    break;
            }
        }

        private void FillTimeTypes()
        {
            if (timeTypes == null)
            {
                timeTypes = TimeSettingCommonFunctions.GetGroupedTimeTypes();
            }
        }

        #endregion

    }
}
