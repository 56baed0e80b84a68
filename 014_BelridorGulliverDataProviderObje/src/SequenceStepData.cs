/*
 * Exposes one step of a sequence as processor numbers: its number, the preset it recalls, the time
 * and action for moving to the next step, its LED state and its linked programming model. The
 * domain object must be a SequenceStep, because the as-cast leaves the field null otherwise and
 * every getter then throws.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class SequenceStepData: DataObjectBase
    {
        private SequenceStep sequenceStep;
        public SequenceStepData(IDomainObject domainObject) : base(domainObject)
        {
            sequenceStep = domainObject as SequenceStep;
        }
        
        public Int64 StepNumber
        {
            get { return sequenceStep.StepNumber; }
        }
        
        public Int64 StepPreset
        {
            // The preset is first mapped by Preset.GetIdForTransfer, and the result goes through
            // GetDefaultValue, so the step always yields a plain number.
            get { return GetDefaultValue(Preset.GetIdForTransfer(sequenceStep.StepPreset)); }
        }
        
        public Int64 NextStepTime
        {
            get { return sequenceStep.GetNextSteptime(); }
        }
        
        public Int64 NextStepAction
        {
            get { return (int)sequenceStep.NextStepActionType; }
        }
        
        public Int64 LedState
        {
            get { return (int)sequenceStep.LedState; }
        }
        
        public Int64 AssociatedProgrammingModelID
        {
            // The linked programming model is read through GetDefaultID, so a number is sent
            // rather than an object.
            get { return GetDefaultID(sequenceStep.CorrespondingProgrammingModel); }
        }
        
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    sequenceStep = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
