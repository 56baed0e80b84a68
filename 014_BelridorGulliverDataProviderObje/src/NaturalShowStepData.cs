/*
 * Exposes one step of a natural show: its parent show id, its step number, its optional time, CCT
 * and intensity scales, a time-of-day event type, and a formatted time string. Unset scales stay
 * null. The event type is derived from whether TimeSettings is FixedTime. The time string is built
 * from TimeOffset and TimeSettings by DataObjectUtilities.GetTimeString.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class NaturalShowStepData : DataObjectBase
    {
        private NaturalShowStep naturalShowStep;

        public NaturalShowStepData(IDomainObject naturalShowStepObject) : base(naturalShowStepObject)
        {
            naturalShowStep = naturalShowStepObject as NaturalShowStep;
        }

        public long? NaturalShowID
        {
            get
            {
                // The parent Id goes through Convert.ToUInt32, so this long? is never null here.
                // An id outside the uint range makes Convert.ToUInt32 throw OverflowException.
                return Convert.ToUInt32(naturalShowStep.BelridorParent.Id);
            }
        }

        public long StepNumber
        {
            get
            {
                return Convert.ToUInt32(naturalShowStep.StepNumber);
            }
        }

        public long? StepTimeScale
        {
            get
            {
                // A null StepTimeScale stays null. A set value is cast to long, and CCTScale and
                // IntensityScale work the same way.
                return naturalShowStep.StepTimeScale != null ? new long?((long)(naturalShowStep.StepTimeScale)) : null;
            }
        }

        public long? CCTScale
        {
            get
            {
                return naturalShowStep.CCTScale != null ? new long?((long)(naturalShowStep.CCTScale)) : null;
            }
        }

        public long? IntensityScale
        {
            get
            {
                return naturalShowStep.IntensityScale != null ? new long?((long)(naturalShowStep.IntensityScale)) : null;
            }
        }

        public long? TimeOfDayEventType
        {
            get
            {
                return GetTimeOfDayEventType();
            }
        }

        public string StepTimeString
        {
            get
            {
                // Passes the offset together with the time setting, so the same offset can format
                // differently under different TimeSettings. The result then goes through
                // GetDefaultValue.
                return GetDefaultValue(DataObjectUtilities.GetTimeString(naturalShowStep.TimeOffset, naturalShowStep.TimeSettings));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    naturalShowStep = null;
                }
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Maps FixedTime to 0 and every other TimeSettings value to 1. The byte widens into the
        /// long? of TimeOfDayEventType.
        /// </summary>
        private byte GetTimeOfDayEventType()
        {
            return (byte)(naturalShowStep.TimeSettings == BelridorTime.FixedTime? 0: 1);
        }
    }
}
