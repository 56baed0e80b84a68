/*
 * Turns a master raise/lower programming model into flat long and string values for the data
 * provider. The constructor keeps a typed reference to the model, and every getter reads through
 * it. Enums are cast to int, and booleans become 1 or 0 through Convert.ToUInt32. The Jog,
 * JogToLatch, LowerToLowEnd and RaiseFromOff values are each one bit tested in the flag set that
 * GetRaiseLowerData returns for the model's own Direction. Dispose clears the reference, so no
 * property may be read after disposal.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class MasterRaiseLowerProgrammingModelData : DataObjectBase
    {
        /// <summary>
        /// The `as` cast in the constructor leaves this null when the domain object is not a
        /// MasterRaiseLowerProgrammingModel. Dispose also sets it back to null.
        /// </summary>
        private MasterRaiseLowerProgrammingModel masterRaiseLowerProgrammingModel;

        public MasterRaiseLowerProgrammingModelData(IDomainObject domainObject) : base(domainObject)
        {
            masterRaiseLowerProgrammingModel = domainObject as MasterRaiseLowerProgrammingModel;
        }
        public long LedLogic
        {
            get
            {
                return (int)masterRaiseLowerProgrammingModel.LedLogic;
            }
        }
        public long UseReverseLedLogic
        {
            get
            {
                // Convert.ToUInt32 maps true to 1 and false to 0, and the result widens into long.
                return Convert.ToUInt32(masterRaiseLowerProgrammingModel.UseReverseLedLogic);
            }
        }
        public string Notes
        {
            get
            {
                return GetDefaultValue(masterRaiseLowerProgrammingModel.Notes);
            }
        }
        public long LightingControlType
        {
            get
            {
                return (int)masterRaiseLowerProgrammingModel.LightingControlType;
            }
        }
        public long ReferencePresetForLed
        {
            get
            {
                // Reads a static default from AdvancedConditionalProgrammingModel rather than from
                // this model, so every instance returns the same value.
                return GetDefaultValue(AdvancedConditionalProgrammingModel.ReferencePresetIDForLedToProcessorDefault);
            }
        }
        public long Jog
        {
            get
            {
                // Direction is passed back into the model's own GetRaiseLowerData, and the
                // returned flags are tested for one bit. For example, if the set holds Jog and
                // JogToLatch, both Jog and JogToLatch report 1, while LowerToLowEnd and
                // RaiseFromOff report 0.
                return Convert.ToUInt32(masterRaiseLowerProgrammingModel.GetRaiseLowerData(masterRaiseLowerProgrammingModel.Direction).HasFlag(Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.RaiseLowerDirection.Jog));
            }
        }
        public long JogToLatch
        {
            get
            {
                return Convert.ToUInt32(masterRaiseLowerProgrammingModel.GetRaiseLowerData(masterRaiseLowerProgrammingModel.Direction).HasFlag(Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.RaiseLowerDirection.JogToLatch));
            }
        }
        public long RaiseFromProgrammedOff
        {
            get
            {
                // Returns 0 for every model, whatever its settings.
                return 0;
            }
        }
        public long UseActiveScene
        {
            get
            {
                // Returns 0 for every model, in the same way as RaiseFromProgrammedOff.
                return 0;
            }
        }
        public long LowerToLowEnd
        {
            get
            {
                return Convert.ToUInt32(masterRaiseLowerProgrammingModel.GetRaiseLowerData(masterRaiseLowerProgrammingModel.Direction).HasFlag(Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.RaiseLowerDirection.Lower_To_Low_End));
            }
        }
        public long RaiseFromOff
        {
            get
            {
                return Convert.ToUInt32(masterRaiseLowerProgrammingModel.GetRaiseLowerData(masterRaiseLowerProgrammingModel.Direction).HasFlag(Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.RaiseLowerDirection.RaiseFromOff));
            }
        }
        public long RaiseLowerDirection
        {
            get
            {
                // This is the same Direction value that the four flag properties pass to
                // GetRaiseLowerData, exported here as its raw enum number.
                return (int)masterRaiseLowerProgrammingModel.Direction;
            }
        }
        public string Xid
        {
            get
            {
                return masterRaiseLowerProgrammingModel.Xid;
            }
        }

        /// <summary>
        /// Only the first call does any work, because of the isDisposed check. A managed dispose
        /// (disposing true) drops the model reference before base disposal, while a finalizer-path
        /// call goes straight to the base.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    masterRaiseLowerProgrammingModel = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
