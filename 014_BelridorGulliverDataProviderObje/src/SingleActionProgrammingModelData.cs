/*
 * Exposes a single-action programming model as transfer fields: its processor parent, LED logic,
 * notes, double-tap and hold settings, and the preset references for press, double tap and hold.
 * The generic base supplies TypedDomainObject already typed as SingleActionProgrammingModel, so no
 * cast or field is kept here and every property reads straight from it. ReferencePresetForLed
 * reads a static member of AdvancedConditionalProgrammingModel, so it is the same for every
 * instance.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Contains data specific to a Single Action programming model
    /// </summary>
    public class SingleActionProgrammingModelData : TypedDataObjectBase<SingleActionProgrammingModel>
    {
        #region Constructor

        /// <summary>
        /// All setup is done by the base constructor, which takes the domain object that the
        /// properties later read through TypedDomainObject.
        /// </summary>
        public SingleActionProgrammingModelData(IDomainObject domainObject)
            : base(domainObject)
        {

        }

        #endregion

        #region Properties

        /// <summary>
        /// ParentID and ParentType both come from BelridorParentForProcessor, so the reported ID and
        /// type always describe the same object; changing only one of them would pair an ID with
        /// the wrong type.
        /// </summary>
        public override long? ParentID
        {
            get
            {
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

        /// <summary>
        /// Converts LedLogic for the processor to long
        /// </summary>
        public long LedLogic => TypedDomainObject.GetLedLogicForProcessor();

        /// <summary>
        /// Converts UseReverseLedLogic property to long 
        /// </summary>
        public long UseReverseLedLogic => Convert.ToUInt32(TypedDomainObject.UseReverseLedLogic);

        /// <summary>
        /// Converts Notes property
        /// </summary>
        public string Notes => GetDefaultValue(TypedDomainObject.Notes);

        /// <summary>
        /// Converts LightingControlType property to long
        /// </summary>
        public long LightingControlType => (long)TypedDomainObject.LightingControlType;

        /// <summary>
        /// Converts ReferencePresetIDForLedToProcessor property to long
        /// </summary>
        public long? ReferencePresetForLed => GetDefaultValue(AdvancedConditionalProgrammingModel.ReferencePresetIDForLedToProcessorDefault);

        /// <summary>
        /// Converts AllowDoubleTap property to long 
        /// </summary>
        public long AllowDoubleTap => GetDefaultValue(TypedDomainObject.AllowDoubleTap);

        /// <summary>
        /// Converts HeldButtonAction property to long   
        /// </summary>
        public long HeldButtonAction => (long)TypedDomainObject.HeldButtonAction;

        /// <summary>
        /// Converts HoldTime property to long
        /// </summary>
        public long? HoldTime => GetDefaultValue(TypedDomainObject.HoldTime);

        /// <summary>
        /// Converts StopQEDShadesIfMoving property to long
        /// </summary>
        public long StopQedShadesIfMoving => GetDefaultValue(TypedDomainObject.StopQedShadesIfMoving);

        /// <summary>
        /// Converts Preset property to long 
        /// </summary>      
        public long? RefPresetId => GetDefaultValue(Preset.GetIdForTransfer(TypedDomainObject.Preset));

        /// <summary>
        /// Each preset reference goes through Preset.GetIdForTransfer and then GetDefaultValue, the
        /// same two steps as RefPresetId, one for the double-tap preset and one for the hold preset
        /// below.
        /// </summary>
        public long? RefDoubleTapPresetId => GetDefaultValue(Preset.GetIdForTransfer(TypedDomainObject.DoubleTapPreset));

        public long? RefHoldPresetId => GetDefaultValue(Preset.GetIdForTransfer(TypedDomainObject.HoldPreset));

        /// <summary>
        /// Converts NoLastButtonPressRaiseLower property to long 
        /// </summary>
        public long NoLastButtonPressRaiseLower => Convert.ToUInt32(TypedDomainObject.CanNotBeRaiseLowered());

        /// <summary>
        /// Xid is returned as stored, with no default handling.
        /// </summary>
        public string Xid => TypedDomainObject.Xid;
        #endregion
    }
}
