/*
 * Maps a conditional button programming model to a record of LED settings, hold time, notes,
 * control type, reference preset, master processor id and Xid. It reads the model through
 * TypedDomainObject instead of keeping its own field. Its parent columns come from the parent
 * chosen for the processor rather than the general parent used by the base.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using System;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class AdvancedConditionalProgrammingModelData : TypedDataObjectBase<AdvancedConditionalProgrammingModel>
    {
        public AdvancedConditionalProgrammingModelData(IDomainObject domainObject) : base(domainObject)
        {
        }

        #region Properties

        public override long? ParentID
        {
            get
            {
                // As in the base, a missing parent gives 0.
                return GetDefaultID(TypedDomainObject.BelridorParentForProcessor);
            }
        }        
        
        public override long? ParentType
        {
            get
            {
                return GetDefaultObjectType(TypedDomainObject.BelridorParentForProcessor);
            }
        }

        public long LedLogic => (long)TypedDomainObject.LedLogic;
        /// <summary>
        /// Convert.ToUInt32 turns the value into an unsigned integer before it is widened to long.
        /// </summary>
        public long UseReverseLedLogic => Convert.ToUInt32(TypedDomainObject.UseReverseLedLogic);
        public string Notes => GetDefaultValue(TypedDomainObject.Notes);
        public long LightingControlType => (long)TypedDomainObject.LightingControlType;
        public long ReferencePresetForLed => GetDefaultValue(Preset.GetIdForTransfer(TypedDomainObject.ReferencePresetForLed));
        /// <summary>
        /// The byte? cast is widened through the long? overload, so a null hold time is written as
        /// 0.
        /// </summary>
        public long? HoldTime => GetDefaultValue((byte?)TypedDomainObject.HoldTime);
        public long? MasterProcID => GetDefaultValue(TypedDomainObject.MasterProcessorId);
        public string Xid => TypedDomainObject.Xid;

        #endregion Properties
    }
}
