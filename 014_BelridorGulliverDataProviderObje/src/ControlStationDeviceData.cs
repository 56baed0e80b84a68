/*
 * Flattens a control station device into the numeric, boolean and text fields the processor
 * configuration expects: addressing, serial and model data, link position, backlight level, and
 * engraving and template references. Most properties read the wrapped device directly, or reduce a
 * related object to an ID or type code through the base-class helpers. The system and
 * processor-number fields both resolve the controlling processor through GetControllingProcessor,
 * which falls back to a sensor's master processor when the device has none of its own. The
 * backlight field chains three DomainUtilityFunctions calls to turn the device's status and
 * backlight settings into a processor intensity.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// ControlStationDeviceData is the class the wraps the ControlStationDevice and allows
    /// for dynamic properties to be set on the DataObjects
    /// </summary>
    public class ControlStationDeviceData : DataObjectBase
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="controlStationDeviceObject"></param>
        public ControlStationDeviceData(IDomainObject controlStationDeviceObject) : base(controlStationDeviceObject)
        {
            controlStationDevice = controlStationDeviceObject as ControlStationDevice;
        }

        /// <summary>
        /// Typed reference from the constructor's as-cast; properties dereference it without null
        /// checks, so the wrapped object must be a ControlStationDevice.
        /// </summary>
        private ControlStationDevice controlStationDevice = null;

        public long IntegrationId => GetDefaultValue(controlStationDevice.IntegrationId);

        public long ModelInfoId => GetDefaultID(controlStationDevice.ModelInfo);

        public long SerialNumber => controlStationDevice.GetSerialNumberForProcessor();

        public long ProgrammingId => controlStationDevice.ProgrammingId;

        /// <summary>
        /// Zero-based address of the system that owns the controlling processor, and 0 when there
        /// is no controlling processor or it has no assigned system. For example, a processor on
        /// the system at zero-based address 2 exports 2.
        /// </summary>
        public long System
        {
            get
            {
                var controllingProcessor = GetControllingProcessor();
                return (uint)(controllingProcessor?.ProcessorSystemAssignedTo != null
                    ? controllingProcessor.ProcessorSystemAssignedTo.AddressOfSystemInDomainZeroBased
                    : 0);
            }
        }

        /// <summary>
        /// Each read runs GetControllingProcessor again, which may fetch a processor by ID; the
        /// result is 0 when none is found.
        /// </summary>
        public long ProcessorNumberOnSystem
        {
            get
            {
                var controllingProcessor = GetControllingProcessor();
                return (uint)(controllingProcessor != null ? controllingProcessor.AddressOfProcessorInSystemZeroBased : 0);
            }
        }

        /// <summary>
        /// Returns the device's own ControllingProcessor when it is set. Otherwise it turns to the
        /// device's sensor, but only when that sensor is assigned to a sensor connection, the two
        /// parents are different objects (compared by reference through object casts), and the
        /// sensor lists at least one processor to transfer to. In that case a present
        /// MasterProcessorId is looked up with Processor.FetchProcessor; in every other case the
        /// result is null.
        /// </summary>
        private Processor GetControllingProcessor()
        {
            var controllingProcessor = controlStationDevice.ControllingProcessor;
            if (controllingProcessor == null)
            {
                // If the ControllingProcessor is null, check if the CSD's sensor is assigned destined to another sensor's sensor port
                if (controlStationDevice.Sensor != null &&
                    controlStationDevice.Sensor.SensorConnectionAssignedTo != null &&
                    (object)controlStationDevice.Sensor.BelridorParent != (object)controlStationDevice.Sensor.SensorConnectionAssignedTo.BelridorParent &&
                    controlStationDevice.Sensor.ProcessorsToTransferToIds.Count > 0)
                {
                    // If so, get the processor ID from the sensor's 'MasterProcessorId'
                    if (controlStationDevice.Sensor.MasterProcessorId != null)
                    {
                        controllingProcessor = Processor.FetchProcessor(controlStationDevice.Sensor.MasterProcessorId.Value);
                    }
                }
            }

            return controllingProcessor;
        }

        public long LinkNumberOnProc => controlStationDevice.GetLinkNumber();

        public long RFDeviceSlot => controlStationDevice.RFDeviceSlot;

        /// <summary>
        /// returns the serial number state value.
        /// </summary>
        public long SerialNumberState
        {
            get
            {
                // Reads the state only after IsSerialNumberStateValid succeeds; an invalid state
                // is exported as 0.
                return IsSerialNumberStateValid() ? (long)controlStationDevice.GetSerialNumberState() : 0;
            }
        }

        /// <summary>
        /// Checks if the serial number state is valid.
        /// </summary>
        /// <returns>True if the serial number state is valid; otherwise, false.</returns>
        public bool IsSerialNumberStateValid()
        {
            // Call the ControlStationDevice's version of the method to check if serial number state is valid.
            return controlStationDevice.IsSerialNumberStateValid();
        }

        public long HardwareRevision => controlStationDevice.HardwareRevision;
        
        public bool ModelIsLocked => controlStationDevice.ModelIsLocked;
        
        public long? CommunicationsMasterDeviceId => GetDefaultID(controlStationDevice.CommunicationsMasterDevice);

        /// <summary>
        /// Paired with CommunicationsMasterDeviceId above; both come from base-class helpers
        /// applied to the same related device.
        /// </summary>
        public long? CommunicationsMasterDeviceType => GetDefaultObjectType(controlStationDevice.CommunicationsMasterDevice);

        public long NumComponents => controlStationDevice.NumberOfComponents;

        /// <summary>
        /// Reads through ModelInfo.ControlStationDeviceInfo without null checks, so the device must
        /// have model info with control station details.
        /// </summary>
        public long DeviceType => (long)controlStationDevice.ModelInfo.ControlStationDeviceInfo.DeviceType;

        public long DeviceClass => controlStationDevice.GetDeviceClassForProcessor();

        public bool ManualProgrammed => controlStationDevice.IsManuallyProgrammed;

        public long? BACnetID => GetDefaultValue(controlStationDevice.GetBacNetId());

        public long GangPosition => controlStationDevice.GangPosition;

        public long NumFinsBroken => controlStationDevice.NumberOfFinsBroken;

        public bool IsAuto => controlStationDevice.IsAuto;

        public string Notes => GetDefaultValue(controlStationDevice.Notes);

        public long AppliedEngravingType => GetDefaultID(controlStationDevice.EngravingSuggestionInfo);

        public long? PowerSupplyOutputAssignedToID => GetDefaultID(controlStationDevice.PowerSupplyOutputAssignedTo);
        
        public long OrderOnCommunicationLink => controlStationDevice.OrderOnCommunicationLink;
        
        public  bool IsSceneSaveEnabled => controlStationDevice.IsSceneSaveEnabled;

        /// <summary>
        /// First derives a ring active intensity level from StatusOnIntensity and BacklightLevel,
        /// then asks for the off-level brightness at that level. When that returns null, the raw
        /// BacklightLevel is used instead, and GetIntensityForProcessor converts the chosen level
        /// into the exported value.
        /// </summary>
        public long DeviceBacklightIntensity
        {
            get
            {
                RingActiveIntensityLevel ringActiveIntensityLevel = DomainUtilityFunctions.GetRingActiveIntensityLevel(
                    controlStationDevice.StatusOnIntensity, controlStationDevice.BacklightLevel);
                int level = (int)(DomainUtilityFunctions.GetOffLevelBrightnessIntensity(controlStationDevice,
                    (int)ringActiveIntensityLevel) ?? controlStationDevice.BacklightLevel);

                return DomainUtilityFunctions.GetIntensityForProcessor(controlStationDevice, level);
            }
        }

        public long? AssociatedTemplateId => GetDefaultID(controlStationDevice.AssociatedTemplate);

        /// <summary>
        /// Returns the value of the MyProjectsGUID data property
        /// </summary>
        public string MyProjectsGUID => controlStationDevice.GetMyProjectItemsToDomainObjectMap().MyProjectObjectId.ToString();

        public string Xid => controlStationDevice.Xid;

        /// <summary>
        /// dispose method
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Only the first call clears the device reference and reaches the base class; later
            // calls see isDisposed and do nothing.
            if (!isDisposed)
            {
                if (disposing)
                {
                    controlStationDevice = null;
                }
                base.Dispose(disposing);
            }
        }
   }
}
