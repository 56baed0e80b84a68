/*
 * Reads a conditional programming model and exposes its LED, control-type, notes, state-variable
 * and raise/lower settings as long and string values, computed on every property read. The
 * constructor stores a typed reference to the domain object, each property reads through it, and
 * Dispose clears it, so properties have to be read before disposal. ReferencePresetForLed reads a
 * static member of AdvancedConditionalProgrammingModel, so it gives the same value for every
 * instance.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class SimpleConditionalProgrammingModelData : DataObjectBase
    {
        #region Constructor
        private SimpleConditionalProgrammingModel simpleConditionalProgrammingModel;

        public SimpleConditionalProgrammingModelData(IDomainObject domainObject)
        : base(domainObject)
        {
            // The as cast leaves the field null when domainObject is not a
            // SimpleConditionalProgrammingModel, and every property except ReferencePresetForLed
            // then throws NullReferenceException.
            simpleConditionalProgrammingModel = domainObject as SimpleConditionalProgrammingModel;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Converts LightingControlType property to long
        /// </summary>
        public long LightingControlType => (long)simpleConditionalProgrammingModel.LightingControlType;

        /// <summary>
        /// Converts ReferencePresetIDForLedToProcessor property to long
        /// </summary>
        public long ReferencePresetForLed => GetDefaultValue(AdvancedConditionalProgrammingModel.ReferencePresetIDForLedToProcessorDefault);
        /// <summary>
        /// Converts LedLogic property to long
        /// </summary>
        public long LedLogic => (long)simpleConditionalProgrammingModel.LedLogic;

        /// <summary>
        /// Converts UseReverseLedLogic property to long 
        /// </summary>
        public long UseReverseLedLogic => Convert.ToUInt32(simpleConditionalProgrammingModel.UseReverseLedLogic);

        /// <summary>
        /// Converts Notes property
        /// </summary>
        public string Notes => GetDefaultValue(simpleConditionalProgrammingModel.Notes);

        /// <summary>
        /// Converts Variable property to long
        /// </summary>
        public long RefStateVariable => GetDefaultID(simpleConditionalProgrammingModel.Variable);

        /// <summary>
        /// Converts CanNotBeRaiseLowered result to long
        /// </summary>
        public long NoLastButtonPressRaiseLower => Convert.ToUInt32(simpleConditionalProgrammingModel.CanNotBeRaiseLowered());

        /// <summary>
        /// Xid is returned as stored, without the GetDefaultValue step applied to Notes.
        /// </summary>
        public string Xid => simpleConditionalProgrammingModel.Xid;
        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            // Checking isDisposed from the base class skips the whole body once the object is
            // marked disposed.
            if (!isDisposed)
            {
                if (disposing)
                {
                    // The reference is cleared only on the disposing path; afterwards every
                    // property that reads it throws NullReferenceException.
                    simpleConditionalProgrammingModel = null;
                }

                base.Dispose(disposing);
            }
        }
        #endregion

    }
}
