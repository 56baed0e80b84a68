/*
 * Defines the typed kinds of connection between devices as a fixed set of static instances on a
 * TypeSafeEnum base. Root kinds have no parent; every InputConnection has Input as its parent and
 * every OutputConnection has Output, and each instance also records a ParentConnectionType such as
 * wired, wireless, load or power. Input connections also carry the sensor types they accept as
 * flags.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    using Belridor.Gulliver.Infrastructure.Utilities;

    public class ConnectionType : TypeSafeEnum
    {
        /// <summary>
        /// Used by the root instances, which get no parent and ParentConnectionType.All.
        /// </summary>
        private ConnectionType() : this(null) { }

        public ConnectionType(ConnectionType parent) : this(parent, ParentConnectionType.All)
        { }

        /// <summary>
        /// Both values are stored as given and cannot change afterwards, since their setters are
        /// private.
        /// </summary>
        public ConnectionType(ConnectionType parent, ParentConnectionType parentConnectionType)
        {
            this.Parent = parent;
            this.ParentConnectionType = parentConnectionType;
        }

        public ConnectionType Parent { get; private set; }

        public ParentConnectionType ParentConnectionType { get; private set; }

        public static ConnectionType Input = new();

        public static ConnectionType Output = new();

        public static ConnectionType Link = new();

        public static ConnectionType Daylight = new();

        /// <summary>
        /// The only root kind with a category other than All.
        /// </summary>
        public static ConnectionType PowerOverEthernet = new(null, ParentConnectionType.PoE);
    }

    public class InputConnection : ConnectionType
    {
        /// <summary>
        /// A flags value that can hold more than one sensor type, as RFOccupancyVacancy and
        /// RFShadow do.
        /// </summary>
        public SensorTypes SensorTypes { get; set; }

        /// <summary>
        /// Fixes the parent to Input, so only the sensor types and the wired or wireless category
        /// vary between instances.
        /// </summary>
        public InputConnection(SensorTypes sensorTypes, ParentConnectionType parentConnectionType) : base(ConnectionType.Input, parentConnectionType)
        {
            SensorTypes = sensorTypes;
        }

        public static InputConnection RFTemperature = new(
            SensorTypes.RFTemperature,
            ParentConnectionType.Wireless
        );

        /// <summary>
        /// One connection that accepts either RF occupancy or RF vacancy sensors.
        /// </summary>
        public static InputConnection RFOccupancyVacancy = new(
            SensorTypes.RFOccupancy | SensorTypes.RFVacancy,
            ParentConnectionType.Wireless
        );

        public static InputConnection RFDaylight = new(
            SensorTypes.RFDaylight,
            ParentConnectionType.Wireless
        );

        public static InputConnection Pico = new(
            SensorTypes.Pico,
            ParentConnectionType.Wireless
        );

        public static InputConnection RFShadow = new(
            SensorTypes.RFShadowSensor | SensorTypes.RFMullionSensor,
            ParentConnectionType.Wireless
        );

        /// <summary>
        /// Wired counterpart of RFOccupancyVacancy, taking both occupancy and vacancy sensors.
        /// </summary>
        public static InputConnection WiredOccupancyVacancy = new(
            SensorTypes.Occupancy | SensorTypes.Vacancy,
            ParentConnectionType.Wired
        );

        public static InputConnection WiredDaylight = new(
            SensorTypes.LightLevel,
            ParentConnectionType.Wired
        );

        public static InputConnection CCI = new(
            SensorTypes.ContactClosureInput,
            ParentConnectionType.Wired
        );

        public static InputConnection Emergency = new(
            SensorTypes.EmergencyLightingInterface,
            ParentConnectionType.Wired
        );

        public static InputConnection Partition = new(
            SensorTypes.Partition,
            ParentConnectionType.Wired
        );

        public static InputConnection Infrared = new(
            SensorTypes.Infrared,
            ParentConnectionType.Wired
        );

        public static InputConnection MomentarySwitch = new(
            SensorTypes.MomentarySwitch,
            ParentConnectionType.Wired
        );
    }

    public class OutputConnection : ConnectionType
    {
        /// <summary>
        /// Fixes the parent to Output and leaves only the category, so Load, CCOLoad,
        /// NonEcoDaliZone, RemoteZone, HVACZone and ReceptacleConnection carry identical field
        /// values and differ only as separate objects.
        /// </summary>
        public OutputConnection(ParentConnectionType parentConnectionType) : base(ConnectionType.Output, parentConnectionType)
        {
        }

        public static OutputConnection Load = new(
            ParentConnectionType.Load
        );

        public static OutputConnection CCOLoad = new(
            ParentConnectionType.Load
        );

        public static OutputConnection NonEcoDaliZone = new(
            ParentConnectionType.Load
        );

        /// <summary>
        /// The only output in the Loop category.
        /// </summary>
        public static OutputConnection EcoDaliZone = new(
            ParentConnectionType.Loop
        );

        public static OutputConnection RemoteZone = new(
            ParentConnectionType.Load
        );
        
        public static OutputConnection HVACZone = new(
            ParentConnectionType.Load
        );

        /// <summary>
        /// Power category, shared with ShadePowerSupplyOutput.
        /// </summary>
        public static OutputConnection PowerSupplyOutput = new(
            ParentConnectionType.Power
        );
        
        public static OutputConnection ShadePowerSupplyOutput = new(
            ParentConnectionType.Power
        );
        
        public static OutputConnection ReceptacleConnection = new(
            ParentConnectionType.Load
        );
    }
}
