/*
 * Edits the time of day of one emergency test schedule and adds dates to its timeclock event
 * schedule. A FixedTime helper, built lazily from the stored ExecutionTime, holds the hours,
 * minutes and AM/PM designator. Each setter changes the helper, writes its TimeOffset back to
 * ExecutionTime on the domain object, then raises notifications for the properties shown from it.
 * Dates go to the event schedule model view that ModelViewCache returns for the schedule's
 * container.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.ModelViews
{
    public class DaliEmergencyTestScheduleModelView : DomainObjectModelViewBase, IParentModelViewType<DaliEmergencyTestGroupModelView, DaliEmergencyTestGroup>
    {
        private FixedTime fixedTime;

        internal DaliEmergencyTestSchedule DaliEmergencyTestSchedule => (DaliEmergencyTestSchedule)DomainObject;

        public TimeclockEventScheduleByDateModelView EventScheduleModelView => ModelViewCache.GetModelView<TimeclockEventScheduleByDateModelView>(DaliEmergencyTestSchedule.ScheduleContainer.TimeClockEventSchedule);

        public uint ExecutionTime
        {
            get
            {
                return DaliEmergencyTestSchedule.ExecutionTime;
            }
            private set
            {
                DaliEmergencyTestSchedule.ExecutionTime = value;
            }
        }

        public int Hours
        {
            get { return FixedTime.Hours; }
            set
            {
                FixedTime.Hours = value;
                // ExecutionTime is written on every edit, so the domain value always follows the
                // time shown.
                ExecutionTime = (uint)FixedTime.TimeOffset;
                OnPropertyChanged(nameof(AMPM));
                OnPropertyChanged(nameof(Hours));
                OnPropertyChanged(nameof(ScheduleTimeString));
            }
        }

        public int Minutes
        {
            get { return FixedTime.Minutes; }
            set
            {
                FixedTime.Minutes = value;
                ExecutionTime = (uint)FixedTime.TimeOffset;
                OnPropertyChanged(nameof(Minutes));
                OnPropertyChanged(nameof(ScheduleTimeString));
            }
        }

        public string ScheduleTimeString
        {
            get { return DomainObjects.BelridorTime.FixedTime.GetTimeString(Hours, Minutes, AMPM, null); }
        }

        public string AMPM
        {
            get
            {
                // When the designator is hidden, this returns an empty string, and that empty
                // value is also what ScheduleTimeString receives.
                if (UtilityFunctions.ShowAMPMDesignator)
                {
                    return FixedTime.AMPM;
                }
                return string.Empty;
            }
            set 
            { 
                // The incoming text passes through SetTimeDesignator before FixedTime takes it.
                FixedTime.AMPM = UtilityFunctions.SetTimeDesignator((string)value); 
                ExecutionTime = (uint)FixedTime.TimeOffset; 
                OnPropertyChanged(nameof(Minutes));
                OnPropertyChanged(nameof(AMPM));
                OnPropertyChanged(nameof(Hours));
                OnPropertyChanged(nameof(ScheduleTimeString));
            }
        }

        public DaliEmergencyTestType TestType => DaliEmergencyTestSchedule.TestType;

        public void AddExecutionDate(CustomDate date, bool isRecurring)
        {
            EventScheduleModelView.AddExecutionDates(date, isRecurring);
        }

        private FixedTime FixedTime
        {
            get
            {
                if (fixedTime == null)
                {
                    // Created once from ExecutionTime at first use and cached. The callback writes
                    // any offset the helper reports back to ExecutionTime. Hours, Minutes and AMPM
                    // all read from this cached object.
                    fixedTime = new FixedTime((int)ExecutionTime, x => ExecutionTime = (uint)x);
                }
                return fixedTime;
            }
        }
    }
}
