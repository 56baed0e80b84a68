/*
 * Exposes a switch-leg controller's numbering, communications master, raise/lower configuration,
 * power-booster, spare, dimming-curve and daylighting settings as numeric fields, plus its Xid.
 * Most values are read or calculated by the controller itself each time a property is read.
 * DaylightingDesignType instead looks through the zonable assigned to the controller. The optional
 * IDs and the raise/lower configuration go through the base class's GetDefaultID and
 * GetDefaultValue.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Provides data about the Switch Leg Controller Domain Object.
    /// </summary>
    public class SwitchLegControllerData : DataObjectBase
    {
        #region private members ---------------------------------------------
        /// <summary>
        /// Typed view of the constructor's domain object that every property reads. The device and
        /// communications-master component numbers come from two independent calculations on the
        /// controller, CalculateComponentNumber and CalculateComponentNumberInCommunicationsMaster.
        /// </summary>
        private SwitchLegController switchLegController;
        #endregion -----------------------------------------------------------

        #region constructor ----------------------------------------------------
        /// <summary>
        /// Initializes the object.
        /// </summary>
        /// <param name="switchLegControllerObject">Switch Leg Controller DomainObject</param>

        public SwitchLegControllerData(IDomainObject switchLegControllerObject)
            : base(switchLegControllerObject)
        {
            // Null when the argument is not a SwitchLegController, and every property then throws
            // NullReferenceException.
            switchLegController = switchLegControllerObject as SwitchLegController;
        }
        #endregion -------------------------------------------------------------

        #region Public Interface - Properties  -------------------------------------------
        /// <summary>
        /// Gets the component number of the Switch leg controller Domain Object
        /// </summary>
        public long DeviceComponentNumber => switchLegController.CalculateComponentNumber();

        /// <summary>
        /// Gets the component number of the Switch leg controller Domain Object on the communications master
        /// </summary>
        public long CommMasterComponentNumber => switchLegController.CalculateComponentNumberInCommunicationsMaster();

        /// <summary>
        /// Gets the parent ID (smart lamp or control station ID) of the Switch leg controller Domain Object
        /// </summary>
        public long? CommMasterDeviceId => GetDefaultID(switchLegController.CommunicationsMasterDevice);

        /// <summary>
        /// Gets the output number of the Switch leg controller Domain Object
        /// </summary>
        public long OutputNumber => switchLegController.OutputNumber;

        /// <summary>
        /// Gets the raise lower configuration of switch leg interface
        /// </summary>
        public long? RaiseLowerConfiguration => GetDefaultValue(switchLegController.GetRaiseLowerConfiguration());

        /// <summary>
        /// Converts the AccessoryControlType property    
        /// </summary>
        public long AccessoryControlType => (int)switchLegController.AccessoryControlType;

        /// <summary>
        /// Converts the IsSpare property    
        /// </summary>
        public long IsSpare => Convert.ToUInt32(switchLegController.IsSpare);

        /// <summary>
        /// Converts the PowerBoosterModelInfo property    
        /// </summary>
        public long? PowerBoosterModelInfoId =>  GetDefaultID(switchLegController.PowerBoosterModelInfo);
        
        /// <summary>
        /// Converts the PowerBoosterChainCount property    
        /// </summary>
        public long PowerBoosterChainCount => switchLegController.PowerBoosterChainCount;

        /// <summary>
        /// Converts the IsInvalidLoadInterfaceSolution property    
        /// </summary>
        public long IsInvalidLoadInterfaceSolution => Convert.ToUInt32(switchLegController.IsInvalidLoadInterfaceSolution);

        /// <summary>
        /// Converts the DimmingCurveType property    
        /// </summary>
        public long DimmingCurveType => (uint)switchLegController.DimmingCurveType;

        /// <summary>
        /// Gets the DaylightingDesignType value for SwitchLegInterface associated with zone
        /// </summary>
        public long DaylightingDesignType 
        {
            // Computed on every read, so a change to the controller's assigned zonable shows up at
            // once.
            get
            {
                // The as cast gives null both when no zonable is assigned and when the assigned
                // zonable does not implement IDaylightable.
                var daylightableAssignedToSwitchLeg = switchLegController.AssignedZonable as IDaylightable;
                // The null-conditional read keeps that null, and the (long?) cast turns the design
                // type into a nullable long. GetDefaultValue therefore receives null for a switch
                // leg with no daylightable zone, and the design type's numeric value otherwise.
                return GetDefaultValue((long?)daylightableAssignedToSwitchLeg?.DaylightingDesignType);
            }
        }
        /// <summary>
        /// Converts the Xid property
        /// </summary>
        public string Xid => switchLegController.Xid;

        #endregion --------------------------------------------------

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    // After disposal every property, including DaylightingDesignType, throws
                    // NullReferenceException because each one reads this field.
                    switchLegController = null;
                }

                base.Dispose(disposing);
            }
        }
        #endregion
    }
}
