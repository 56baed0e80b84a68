/*
 * Exposes a Sequence's settings as numbers for the processor. Each getter either casts an enum to
 * an integer or asks the sequence for a value it computes, such as its time, loop count or
 * termination condition. The domain object must be a Sequence, because the as-cast leaves the
 * field null for any other type and every getter then throws.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class SequenceData: DataObjectBase
    {
        private Sequence sequence;
        public SequenceData(IDomainObject domainObject) : base(domainObject)
        {
            sequence = domainObject as Sequence;
        }
        public Int64? IntegrationID
        {
            get { return GetDefaultValue(sequence.IntegrationId); }
        }
        
        public Int64 SequenceType
        {
            get { return (int)sequence.SequenceType; }
        }
        
        public Int64? SequenceTerminatePreset
        {
            get { return GetDefaultValue(Preset.GetIdForTransfer(sequence.TerminatePreset)); }
        }
        
        public Int64 SequenceLifeTime
        {
            get { return sequence.GetSequenceTime(); }
        }
        
        public Int64 SequenceNumberOfLoops
        {
            get { return sequence.NumberOfLoopsForProcessor; }
        }
        
        public Int64 SequenceTerminationCondition
        {
            get { return sequence.GetSequenceTerminationCondition(); }
        }
        
        public Int64 UseAutoTrackingForSequence
        {
            // If the setting is a boolean, Convert.ToUInt32 gives 1 for true and 0 for false.
            get { return Convert.ToUInt32(sequence.UseAutoTrackingForSequence); }
        }
        
        /// <summary>
        /// The reference is cleared only on an explicit dispose, and the isDisposed guard stops a
        /// second call from reaching the base again; getters called afterwards throw
        /// NullReferenceException.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    sequence = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
