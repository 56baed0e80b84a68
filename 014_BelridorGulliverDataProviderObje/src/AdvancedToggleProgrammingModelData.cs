/*
 * Maps a toggle button programming model to a record of LED settings, double-tap and hold
 * behavior, the shade stop option, and the ids of its press-on, press-off, double-tap and hold
 * presets. Each preset id goes through Preset.GetIdForTransfer and then GetDefaultValue, so a
 * missing value becomes 0. Disposal clears the model field before the base drops the shared
 * object.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using System;


namespace Belridor.Gulliver.DataProviderObjects
{
    public class AdvancedToggleProgrammingModelData : DataObjectBase
    {
        #region Members

        private AdvancedToggleProgrammingModel advancedToggleProgrammingModel;

        #endregion Members

        #region Constructors

        public AdvancedToggleProgrammingModelData(IDomainObject domainObject) : base(domainObject)
        {
            // The `as` cast leaves the field null for any other domain type, and every property
            // then throws.
            advancedToggleProgrammingModel = domainObject as AdvancedToggleProgrammingModel;
        }

        #endregion Constructors

        #region Properties

        public long LedLogic => (long)advancedToggleProgrammingModel.LedLogic;
        public long UseReverseLedLogic => Convert.ToUInt32(advancedToggleProgrammingModel.UseReverseLedLogic);
        public string Notes => GetDefaultValue(advancedToggleProgrammingModel.Notes);
        public long LightingControlType => (long)advancedToggleProgrammingModel.LightingControlType;
        /// <summary>
        /// This always writes the static default from AdvancedConditionalProgrammingModel, so this
        /// model's own presets never change the LED reference column.
        /// </summary>
        public long? ReferencePresetForLed => GetDefaultValue(AdvancedConditionalProgrammingModel.ReferencePresetIDForLedToProcessorDefault);
        public long? AllowDoubleTap => GetDefaultValue(advancedToggleProgrammingModel.AllowDoubleTap);
        public long HeldButtonAction => (long)advancedToggleProgrammingModel.HeldButtonAction;
        /// <summary>
        /// The byte? cast is widened through the long? overload, so a null hold time is written as
        /// 0.
        /// </summary>
        public long? HoldTime => GetDefaultValue((byte?)advancedToggleProgrammingModel.HoldTime);
        public long? StopQedShadesIfMoving => GetDefaultValue(advancedToggleProgrammingModel.StopQedShadesIfMoving);
        public long? RefPressOnPresetID => GetDefaultValue(Preset.GetIdForTransfer(advancedToggleProgrammingModel.OnLevelPreset));
        public long? RefPressOffPresetID => GetDefaultValue(Preset.GetIdForTransfer(advancedToggleProgrammingModel.OffLevelPreset));
        public long? RefDoubleTapPresetID => GetDefaultValue(Preset.GetIdForTransfer(advancedToggleProgrammingModel.DoubleTapPreset));
        public long RefHoldPresetID => GetDefaultValue(Preset.GetIdForTransfer(advancedToggleProgrammingModel.HoldPreset));
        /// <summary>
        /// CanNotBeRaiseLowered is evaluated on each read, and its result is converted with
        /// Convert.ToUInt32.
        /// </summary>
        public long NoLastButtonPressRaiseLower => Convert.ToUInt32(advancedToggleProgrammingModel.CanNotBeRaiseLowered());
        public string Xid => advancedToggleProgrammingModel.Xid;

        #endregion Properties

        #region Methods

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    advancedToggleProgrammingModel = null;
                }

                base.Dispose(disposing);
            }
        }

        #endregion Methods
    }
}
