/*
 * Wraps one rented space's programming criteria for display and editing. Scene getters read
 * straight through to the criteria. Time getters turn each stored minutes and offset pair into a
 * BelridorTime kind and display text through GetBelridorTimeFromMinAndOffset and
 * MinutesAndOffsetToString. Edits never write the criteria directly: SetTimeProperties turns a
 * chosen kind and amount into a minutes and signed offset pair, and UpdateCriteriaTime publishes
 * that pair as a UI communication event. ChangeTimeStandard publishes a time-standard change, but
 * only after the user confirms a dialog. Because the getters read the criteria on every call, they
 * show a change only once it has been stored there.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class RSProgrammingCriteriaViewModel : ViewModelBase, ITimeProvider
    {
        /// <summary>
        /// Every getter reads from this object. It is held by reference, so a change made to it
        /// elsewhere shows on the next read.
        /// </summary>
        private readonly RentableSpaceProgrammingCriteria criteria;

        #region Public Properties

        public RentableSpaceProgrammingCriteria RentableSpaceProgrammingCriteria
        {
            get { return criteria; }
        }

        /// <summary>
        ///     Gets or sets the selected preset.
        /// </summary>
        public Preset SelectedPreset
        {
            get { return criteria.SingleActionProgrammingModel.PresetContainer.Preset; }
            set { criteria.SingleActionProgrammingModel.PresetContainer.Preset = value; }
        }

        /// <summary>
        /// Gets the selected preset path.
        /// </summary>
        public string SelectedPresetPath
        {
            get { return criteria.SingleActionProgrammingModel.Preset.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator; }
        }

        /// <summary>
        /// Gets the Scene Time start time as a string that can be used by the user interface.
        /// </summary>
        public string StartTimeAsUserVisibleString
        {
            // A null time or offset counts as zero, which resolves to FixedTime at minute zero.
            get { return MinutesAndOffsetToString(criteria.TimeOfDayStartTime.GetValueOrDefault(), criteria.TimeOfDayStartOffset.GetValueOrDefault()); }
        }

        /// <summary>
        /// Gets the Scene Time end time as a string that can be used by the user interface.
        /// </summary>
        public string EndTimeAsUserVisibleString
        {
            get { return MinutesAndOffsetToString(criteria.TimeOfDayEndTime.GetValueOrDefault(), criteria.TimeOfDayEndOffset.GetValueOrDefault()); }
        }
        public Belridor.Gulliver.ModelViews.ModelViewModes Mode { get; set; }
        #endregion Public Properties

        #region Constructors

        public RSProgrammingCriteriaViewModel(RentableSpaceProgrammingCriteria criteria)
        {
            this.criteria = criteria;
        }

        #endregion Constructors


        /// <summary>
        /// These values are stored in place of clock minutes to mark a time tied to sunrise or
        /// sunset. The signed offset then holds the distance from that event.
        /// </summary>
        private const int SUNRISE = 2000;
        private const int SUNSET = 2001;
        public BelridorTime TimeType
        {
            // This describes only the start time; the end time has no matching property.
            get { return GetBelridorTimeFromMinAndOffset(criteria.TimeOfDayStartTime.GetValueOrDefault(), criteria.TimeOfDayStartOffset.GetValueOrDefault()); }
        }

        public int TimeOffset
        {
            get
            {
                int time = criteria.TimeOfDayStartTime.GetValueOrDefault();
                // For a sunrise or sunset start this returns the offset's magnitude, because
                // TimeType already carries the sign. For a fixed time it returns the stored
                // minutes since midnight.
                if (time == SUNRISE || time == SUNSET)
                    return Math.Abs(criteria.TimeOfDayStartOffset.GetValueOrDefault());

                return time;
            }
        }

        /// <summary>
        /// This is the inverse of TimeType and TimeOffset: it takes an unsigned amount and a kind
        /// and rebuilds the stored pair.
        /// </summary>
        public void SetTimeProperties(int offset, BelridorTime type)
        {
            if (type == BelridorTime.FixedTime)
            {
                // For a fixed time the amount is the clock time in minutes, and the offset is
                // cleared.
                UpdateCriteriaTime(offset, 0);
            }
            else
            {
                int direction;
                // The id picks the sign. Ids 1 and 4 negate the amount, 3 and 6 keep it, and 2, 5
                // and any other id zero it. For example, amount 30 with id 1 stores offset -30.
                switch (type.Id)
                {
                    case 1:
                    case 4:
                        direction = -1;
                        break;
                    case 2:
                    case 5:
                        direction = 0;
                        break;
                    case 3:
                    case 6:
                        direction = 1;
                        break;
                    default:
                        direction = 0;
                        break;
                }

                int NewOffset = offset * direction;

                // The kind's astronomic event value is sent as the minutes field, the same slot
                // where fixed times keep their clock minutes.
                int time = (int)type.AstronomicEventType;

                UpdateCriteriaTime(time, NewOffset);
            }
        }
        public void ChangeTimeStandard(TimeStandard timeStandard)
        {
            // Nothing is published on Cancel. On Ok the payload pairs the guest presence detection
            // programming type with the new standard.
            if (MessageDialogService.ShowContinueCancel("If you continue, all programming time ranges will be changed. Proceed?", languageManager.GetString(I18NStringKey.TweakingManagerTitle)) == CustomDialogResults.Continue)
            {
                var daysAndTimeStandard = new Tuple<PresenceDetectionProgrammingType, TimeStandard>(RentableSpaceProgrammingCriteria.GuestPresenceDetectionProgrammingType, timeStandard);
                var eventArgs = new Belridor.Gulliver.UIFramework.WpfCore.Events.UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.PresenceDetectionProgrammingCriteriaTimeStandardChange, daysAndTimeStandard);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
            }
        }

        #region Public Functions

        public IEnumerable<BelridorTime> GetSupportedTimeTypes()
        {
            return TimeSettingCommonFunctions.GetGroupedTimeTypes();
        }
        #endregion Public Functions

        #region Internal Functions

        internal static string MinutesAndOffsetToString(int totalMinutes, int totalOffset)
        {
            BelridorTime time = GetBelridorTimeFromMinAndOffset(totalMinutes, totalOffset);

            if (time.TimeStandard == TimeStandard.AmPm)
            {
                // Example: 750 minutes gives hour 12 (since 12 % 12 = 0), minute 30 and the PM
                // designator, because 750 is not below 720. By contrast, 30 minutes gives 12:30
                // with AM.
                int hourOfDay = (totalMinutes / 60) % 12;
                if (hourOfDay == 0)
                    hourOfDay = 12;

                int minuteOfHour = totalMinutes % 60;

                string designator = (totalMinutes < (12 * 60)) ? UtilityFunctions.AMDesignator : UtilityFunctions.PMDesignator;

                return time.GetTimeString(hourOfDay, minuteOfHour, designator);
            }
            else
            {
                // Outside the AmPm case, exact sunrise or sunset uses a localized phrase. Every
                // other kind formats only the offset's magnitude, so -95 gives hour 1 and minute
                // 35 and the sign is dropped here.
                switch ((BelridorTimeIds)time.Id)
                {
                    case BelridorTimeIds.AtSunrise:
                        return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AtSunrise);
                    case BelridorTimeIds.AtSunset:
                        return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AtSunset);
                    default:
                        int hourOffset = Math.Abs(totalOffset) / 60;
                        int minuteOffset = Math.Abs(totalOffset) % 60;
                        return time.GetTimeString(hourOffset, minuteOffset, "");
                }
            }
        }
        #endregion Internal Functions

        #region Helper Functions

        private void UpdateCriteriaTime(int newMinutes, int newOffset)
        {
            // The criteria itself travels in the payload together with the new minutes and offset;
            // nothing on this object is written here.
            var daysAndTime = new Tuple<RentableSpaceProgrammingCriteria, int, int>(this.RentableSpaceProgrammingCriteria, newMinutes, newOffset);
            var eventArgs = new Belridor.Gulliver.UIFramework.WpfCore.Events.UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.PresenceDetectionProgrammingCriteriaTimeChange, daysAndTime);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
        }

        internal static BelridorTime GetBelridorTimeFromMinAndOffset(int minutes, int offset)
        {
            // Only the two sentinel values produce astronomical kinds, and the offset's sign
            // chooses before, at or after. Any other minutes value, including zero from a null, is
            // FixedTime.
            if (minutes == SUNRISE)
            {
                if (offset > 0)
                    return BelridorTime.AfterSunrise;
                if (offset < 0)
                    return BelridorTime.BeforeSunrise;
                return BelridorTime.AtSunrise;
            }
            else if (minutes == SUNSET)
            {
                if (offset > 0)
                    return BelridorTime.AfterSunset;
                if (offset < 0)
                    return BelridorTime.BeforeSunset;
                return BelridorTime.AtSunset;
            }

            return BelridorTime.FixedTime;
        }
        #endregion Helper Functions
    }
}
