/*
 * Exposes a single-scene raise/lower programming model as transfer fields: LED settings, control
 * type, its preset and a set of 0/1 options. Jog, JogToLatch, LowerToLowEnd and RaiseFromOff each
 * pass the model's Direction to GetRaiseLowerData and give 1 when HasFlag finds their flag set,
 * else 0, while RaiseLowerDirection tests the Raise bit of Direction itself. For example, data
 * holding Jog and RaiseFromOff gives Jog 1, RaiseFromOff 1, JogToLatch 0 and LowerToLowEnd 0.
 * RaiseFromProgrammedOff and UseActiveScene are always 0.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Contains data specific to a Single Scene Raise Lower programming model
    /// </summary>
    public class SingleSceneRaiseLowerProgrammingModelData : DataObjectBase
    {
        #region Constructor

        /// <summary>
        /// Typed reference that every property reads, including the repeated GetRaiseLowerData
        /// calls. Those calls spell out the RaiseLowerDirection enum with its full namespace
        /// because, inside this class, the simple name resolves to the property of the same name.
        /// </summary>
        private SingleSceneRaiseLowerProgrammingModel singleSceneRaiseLowerProgrammingModel;

        public SingleSceneRaiseLowerProgrammingModelData(IDomainObject domainObject)
            : base(domainObject)
        {
            // The as cast leaves this null when the argument is not a
            // SingleSceneRaiseLowerProgrammingModel, and every property that reads it then throws
            // NullReferenceException.
            singleSceneRaiseLowerProgrammingModel = domainObject as SingleSceneRaiseLowerProgrammingModel;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Converts LedLogic property to long
        /// </summary>
        public long LedLogic => (int)singleSceneRaiseLowerProgrammingModel.LedLogic;

        /// <summary>
        /// Converts UseReverseLedLogic property to long 
        /// </summary>
        public long UseReverseLedLogic => Convert.ToUInt32(singleSceneRaiseLowerProgrammingModel.UseReverseLedLogic);

        /// <summary>
        /// Converts Notes property
        /// </summary>
        public string Notes => GetDefaultValue(singleSceneRaiseLowerProgrammingModel.Notes);

        /// <summary>
        /// Converts LightingControlType property to long
        /// </summary>
        public long LightingControlType => (int)(singleSceneRaiseLowerProgrammingModel.LightingControlType);

        /// <summary>
        /// Converts ReferencePresetIDForLedToProcessor property to long
        /// </summary>
        public long? ReferencePresetForLed => GetDefaultValue(AdvancedConditionalProgrammingModel.ReferencePresetIDForLedToProcessorDefault);

        /// <summary>
        /// Converts BelridorSceneRaiseLower property to long 
        /// </summary>
        public long Jog => Convert.ToUInt32(singleSceneRaiseLowerProgrammingModel.GetRaiseLowerData(singleSceneRaiseLowerProgrammingModel.Direction).HasFlag(Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.RaiseLowerDirection.Jog));

        /// <summary>
        /// Converts BelridorSceneRaiseLower property to long 
        /// </summary>
        public long JogToLatch => Convert.ToUInt32(singleSceneRaiseLowerProgrammingModel.GetRaiseLowerData(singleSceneRaiseLowerProgrammingModel.Direction).HasFlag(Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.RaiseLowerDirection.JogToLatch));

        /// <summary>
        /// Converts BelridorSceneRaiseLower property to long 
        /// </summary>
        public long? RaiseFromProgrammedOff => 0;

        /// <summary>
        /// Converts BelridorSceneRaiseLower property to long 
        /// </summary>
        public long UseActiveScene => 0;

        /// <summary>
        /// Converts BelridorSceneRaiseLower property to long 
        /// </summary>
        public long LowerToLowEnd => Convert.ToUInt32(singleSceneRaiseLowerProgrammingModel.GetRaiseLowerData(singleSceneRaiseLowerProgrammingModel.Direction).HasFlag(Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.RaiseLowerDirection.Lower_To_Low_End));

        /// <summary>
        /// Converts BelridorSceneRaiseLower property to long 
        /// </summary>
        public long RaiseFromOff => Convert.ToUInt32(singleSceneRaiseLowerProgrammingModel.GetRaiseLowerData(singleSceneRaiseLowerProgrammingModel.Direction).HasFlag(Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.RaiseLowerDirection.RaiseFromOff));

        /// <summary>
        /// Converts SingleSceneRaiseLowerDirection property to long 
        /// </summary>
        public long RaiseLowerDirection => Convert.ToInt64(singleSceneRaiseLowerProgrammingModel.Direction.HasFlag(Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.RaiseLowerDirection.Raise));

        /// <summary>
        /// Converts Preset property to long 
        /// </summary>
        public long? RefPresetId => GetDefaultValue(Preset.GetIdForTransfer(singleSceneRaiseLowerProgrammingModel.Preset));

        /// <summary>
        /// Xid is returned as stored, without the GetDefaultValue step applied to Notes.
        /// </summary>
        public string Xid => singleSceneRaiseLowerProgrammingModel.Xid;
        #endregion

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            // The isDisposed check from the base class makes the body run only while the object is
            // not yet marked disposed.
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Properties other than the fixed zeros and ReferencePresetForLed throw
                    // NullReferenceException once this is cleared.
                    singleSceneRaiseLowerProgrammingModel = null;
                }

                base.Dispose(disposing);
            }
        }
        #endregion
    }
}
