/*
 * Wraps a dual-action programming model and exposes its LED logic, control type, double-tap and
 * shade flags, and the ids of its press, release and double-tap presets as flat long and string
 * values. The constructor casts the source object once into a private field that every getter
 * reads. The getters therefore throw NullReferenceException if the source was not a
 * DualActionProgrammingModel, or after Dispose has cleared the field. Enums are exported through
 * their Int32 value, booleans through Convert.ToUInt32 as 1 or 0, and optional values and preset
 * links pass through the base class's GetDefaultValue.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.DataProviderObjects
{
    ///<summary>
    /// Object providing data for DualActionProgrammingModel.
    ///</summary>
    public class DualActionProgrammingModelData : DataObjectBase
    {
        private DualActionProgrammingModel dualActionProgrammingModel;
        ///<summary>
        /// Constructor for the DualActionProgrammingModelData class.
        ///</summary>
        ///<param name="domainObject">Object that is the data source.</param>
        public DualActionProgrammingModelData(IDomainObject domainObject)
            : base(domainObject)
        {
            // The as cast yields null for any other domain object type, while the base constructor
            // still receives the object, so a wrong type only shows up when a getter first
            // dereferences this field.
            this.dualActionProgrammingModel = domainObject as DualActionProgrammingModel;
        }

        /// <summary>
        /// Gets LedLogic
        /// </summary>
        public long LedLogic
        {
            get
            {
              // The enum is cast to Int32 and then widened to long, so the export carries the
              // enum's underlying number rather than its name.
              return (Int32)dualActionProgrammingModel.LedLogic;
            }           
        }

        /// <summary>
        /// Gets UseReverseLedLogic
        /// </summary>
        public long UseReverseLedLogic
        {
            get
            {
                // Convert.ToUInt32 on a bool gives 1 for true and 0 for false.
                return Convert.ToUInt32(dualActionProgrammingModel.UseReverseLedLogic);
            }           
        }

        /// <summary>
        /// Gets Notes
        /// </summary>
        public string Notes
        {
            get
            {
                return GetDefaultValue(dualActionProgrammingModel.Notes);
            }           
        }

        /// <summary>
        /// Gets LightingControlType
        /// </summary>
        public long LightingControlType
        {
            get
            {
                return (Int32)dualActionProgrammingModel.LightingControlType;
            }           
        }

       /// <summary>
        /// Gets ReferencePresetForLed
        /// </summary>
        public long ReferencePresetForLed
        {
            get
            {
                // This value does not depend on the wrapped model: it comes from a static member
                // of AdvancedConditionalProgrammingModel, so every instance returns the same
                // number.
                return GetDefaultValue(AdvancedConditionalProgrammingModel.ReferencePresetIDForLedToProcessorDefault);
            }           
        }

        /// <summary>
        /// Gets AllowDoubleTap     
        /// </summary>
        public long? AllowDoubleTap
        {
            get
            {
                return GetDefaultValue(dualActionProgrammingModel.AllowDoubleTap);
            }           
        }

        /// <summary>
        /// Gets StopQedShadesIfMoving     
        /// </summary>
        public long? StopQedShadesIfMoving
        {
            get
            {
                return GetDefaultValue(dualActionProgrammingModel.StopQedShadesIfMoving);
            }           
        }

        /// <summary>
        /// Gets this.RefPressPresetID.
        /// </summary>
        public long RefPressPresetID
        {
            get
            {
                // Preset.GetIdForTransfer turns the press preset link into its transfer id before
                // defaulting; the release preset below takes the same path.
                return GetDefaultValue(Preset.GetIdForTransfer(dualActionProgrammingModel.PressPreset));
            }           
        }

         /// <summary>
        /// Gets this.RefReleasePresetID.
        /// </summary>
        public long RefReleasePresetID
        {
            get
            {
                return GetDefaultValue(Preset.GetIdForTransfer(dualActionProgrammingModel.ReleasePreset));
            }           
        }

        /// <summary>
        /// Gets this.RefDoubleTapPresetID.
        /// </summary>
        public long RefDoubleTapPresetID
        {
            get
            {
                // Unlike press and release, the double-tap id is obtained from the model's own
                // method rather than from Preset.GetIdForTransfer.
                return GetDefaultValue(dualActionProgrammingModel.GetDoubleTapPresetId());
            }
        }

        /// <summary>
        /// Gets this.NoLastButtonPressRaiseLower.
        /// </summary>
        public long NoLastButtonPressRaiseLower
        {
            get
            {
                // Exports 1 when the model reports that it cannot be raised or lowered, and 0
                // otherwise.
                return Convert.ToUInt32(dualActionProgrammingModel.CanNotBeRaiseLowered());
            }
        }

        /// <summary>
        /// To get xid of the DualActionProgrammingModel object
        /// </summary>
        public string Xid
        {
            get
            {
                return dualActionProgrammingModel.Xid;
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing">True to release both unmanaged and managed resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The isDisposed guard makes repeated Dispose calls skip the cleanup and the base
            // call.
            if(!isDisposed)
            {
                if(disposing)
                {
                    // Once the reference is cleared, every getter on this object throws
                    // NullReferenceException.
                    dualActionProgrammingModel = null;
                }
               base.Dispose(disposing);
            }
        }


    }
}
