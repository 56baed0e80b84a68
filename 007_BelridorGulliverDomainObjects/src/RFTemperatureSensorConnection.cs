/*
 * Registers the reconnect-sensor business rules for RF temperature sensor connections and provides
 * the constructors and factory for this connection kind. The static constructor attaches each rule
 * to ReconnectSensorCommand for this type, with the message key shown beside it. On save, the
 * class writes nothing of its own and instead writes the null values for the contact-closure,
 * infrared and daylighting-specific properties. On load and copy, it has nothing extra to read or
 * transfer.
 */
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public class RFTemperatureSensorConnection : SensorConnection
    {
        #region Construction and Factory Methods
        /// <summary>
        /// Runs once, before the first instance is created or a static member is used, so every RF
        /// temperature sensor connection is covered by these rules when a ReconnectSensorCommand is
        /// checked.
        /// </summary>
        static RFTemperatureSensorConnection()
        {
            SensorAssignmentToCompatibleDeviceRule.Create(typeof(ReconnectSensorCommand), typeof(RFTemperatureSensorConnection), I18NStringKey.SensorAssignmentToNonCompatibleDevice);
            CanReconnectSensorOnSelectedSensorConnection.Create(typeof(ReconnectSensorCommand), typeof(RFTemperatureSensorConnection), I18NStringKey.SensorAssignmentToNonCompatibleDevice);
            ValidateDeviceAssignmentOnPowerSupplyOutput.Create(typeof(ReconnectSensorCommand), typeof(RFTemperatureSensorConnection), I18NStringKey.DevicesAssignedPowerSupplyOutputAreDifferentRule);
            CanNotAssignPartitionAndPhotoSensorOnSameDeviceAssignedOnStandaloneLink.Create(typeof(ReconnectSensorCommand), typeof(RFTemperatureSensorConnection), I18NStringKey.CannotAssignPartitionAndPhotoSensorOnSameDevice);
            MaxNumberOfDayLightAndOccupancySensorOnBallastLink.Create(typeof(ReconnectSensorCommand), typeof(RFTemperatureSensorConnection), I18NStringKey.SensorAssignmentToNonCompatibleDevice);
            MaximunNumberOfDoorSensorsOnMyRoomPrimeLink.Create(typeof(ReconnectSensorCommand), typeof(RFTemperatureSensorConnection), I18NStringKey.TemplateMaxNumberOfDoorSensorsOnMyRoomPrimeLink);
            MaxOccVacSensorsCanBeAssignedOnLink.Create(typeof(RFTemperatureSensorConnection), typeof(ReconnectSensorCommand), I18NStringKey.SensorAssignmentToNonCompatibleDevice);
            MaxPicoIRWallControlsOnLink.Create(typeof(RFTemperatureSensorConnection), typeof(ReconnectSensorCommand), I18NStringKey.MaxPicoIRWallControlsOnLink);
            PhotoCellCompatibleWithDevice.Create(typeof(ReconnectSensorCommand), typeof(RFTemperatureSensorConnection), I18NStringKey.SensorAssignmentToIncompatibleDeviceRule);
            SingleRoomLinkRestrictionsRule.Create(typeof(ReconnectSensorCommand), typeof(RFTemperatureSensorConnection), I18NStringKey.MaximumAssignedSensorRule);
            IsSensorCompatibleToNonEcoDevice.Create(typeof(RFTemperatureSensorConnection), typeof(ReconnectSensorCommand), I18NStringKey.IsSensorCompatibleToNonEcoDevice);
            CannotAssignSensorToIncompatibleLink.Create(typeof(ReconnectSensorCommand), typeof(RFTemperatureSensorConnection), I18NStringKey.SensorAssignmentToNonCompatibleDevice);
            OutputsAndInputsForFCShouldBeInSameArea.Create(typeof(RFTemperatureSensorConnection), typeof(ReconnectSensorCommand), I18NStringKey.OutputsAndInputsForFCShouldBeInSameArea);
            CannotAssignPartitionSensorWithCCOLoadsOnStandaloneQSLink.Create(typeof(ReconnectSensorCommand), typeof(RFTemperatureSensorConnection), I18NStringKey.SensorAssignmentToNonCompatibleDevice);
        }

        /// <summary>
        /// Sets only the object type and leaves name, detail info and parent unset. The factory
        /// path below supplies those through the base constructor instead.
        /// </summary>
        internal RFTemperatureSensorConnection() : base()
        { this.ObjectType = ObjectType.RFTemperatureSensorConnection; }

        private RFTemperatureSensorConnection(string name, SensorConnectionDetailInfo sensorConnectionDetailInfo, DomainDeviceBase belridorParent)
            : base(ObjectType.RFTemperatureSensorConnection, name, sensorConnectionDetailInfo, belridorParent) { }

        /// <summary>
        /// Wraps the private constructor so callers in this assembly get a fully parented
        /// connection; each call returns a new instance.
        /// </summary>
        internal static RFTemperatureSensorConnection Create(string name, SensorConnectionDetailInfo sensorConnectionDetailInfo, DomainDeviceBase belridorParent)
        {
            return new RFTemperatureSensorConnection(name, sensorConnectionDetailInfo, belridorParent);
        }
        #endregion

        #region DataBase Write
        /// <summary>
        /// Declares no specific columns of its own, so it fills the contact-closure, infrared and
        /// daylighting-specific properties with their null values through each class's static
        /// helper.
        /// </summary>
        protected override void WriteSensorConnectionSpecificProperties(Belridor.Gulliver.Infrastructure.DomainObjectFramework.IWriter writer)
        {
            ContactClosureInputSensorConnection.WriteNullProperties(writer);
            InfraredSensorConnection.WriteNullProperties(writer);
            DaylightingSensorConnection.WriteNullProperties(writer);
        }

        #endregion

        #region DataBase Read
        /// <summary>
        /// Nothing to read, matching the write side, which stores only nulls for the specific
        /// properties.
        /// </summary>
        protected override void SetSensorConnectionSpecificProperties(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {
        }

        /// <summary>
        /// Copies the connection specific state to the given target.
        /// </summary>
        /// <param name="target">Destination object</param>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        { }
        #endregion
    }
}
