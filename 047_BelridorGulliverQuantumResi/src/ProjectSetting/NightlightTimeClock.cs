/*
 * A change-notifying holder for one end of the nightlight period: a time of day or sun marker, a
 * signed offset, and the derived time type and time standard. Every setter raises its property
 * name even when the value is unchanged. NighlightSettingsViewModel listens only for TimeOfDay and
 * Offset to write them to the domain, so the two type properties are never written back by it.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.UIFramework;


namespace Belridor.Gulliver.QuantumResi.ProjectSetting
{
    public class NightlightTimeClock : NotifiableDependencyObjectBase
    {
        private uint timeOfDay;
        public uint TimeOfDay
        {
            get
            {
                return timeOfDay;
            }
            set
            {
                timeOfDay = value;
                RaisePropertyChangedEvent("TimeOfDay");
            }
        }

        /// <summary>
        /// Signed: zero, positive and negative values select at, after and before in the view
        /// model.
        /// </summary>
        private int offset;
        public int Offset
        {
            get
            {
                return offset;
            }
            set
            {
                offset = value;
                RaisePropertyChangedEvent("Offset");
            }
        }

        private BelridorTime timeclockTimeType;
        public BelridorTime TimeClockTimeType
        {
            get
            {
                return timeclockTimeType;
            }
            set
            {
                timeclockTimeType = value;
                RaisePropertyChangedEvent("TimeClockTimeType");
            }
        }

        private TimeStandard timeClockEventTimeType;
        public TimeStandard TimeClockEventTimeType
        {
            get
            {
                return timeClockEventTimeType;
            }
            set
            {
                timeClockEventTimeType = value;
                RaisePropertyChangedEvent("TimeClockEventTimeType");
            }
        }
    }
}
