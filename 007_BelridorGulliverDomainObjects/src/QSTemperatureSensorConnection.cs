/*
 * Models a temperature sensor input on a device. A static constructor registers, once per type,
 * every rule that is checked when a ReconnectSensorCommand targets this connection type, and each
 * rule carries its own message key. Instances come only from the internal constructor or the
 * factory. When the connection is saved, it writes null values for the contact-closure, infrared
 * and daylighting property sets. CompileProcessorsToTransferTo either maps the connection's own Id
 * straight to the processor map or falls back to the inherited logic.
 */
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public class QSTemperatureSensorConnection : SensorConnection
    {
        SensorConnectionRuntimeDomainObject runtimeDomainObject;

        /// <summary>
        /// Static constructors run once, before the type is first used, so these registrations
        /// exist before any reconnect command is validated against this connection type. Some calls
        /// pass the connection type first and the command second, so keep each call's argument
        /// order as written when editing.
        /// </summary>
        static QSTemperatureSensorConnection()
        {
            SensorAssignmentToCompatibleDeviceRule.Create(typeof(ReconnectSensorCommand), typeof(QSTemperatureSensorConnection), I18NStringKeys.CanReconnectSensorOnSelectedSensorConnection);
            CanReconnectSensorOnSelectedSensorConnection.Create(typeof(ReconnectSensorCommand), typeof(QSTemperatureSensorConnection), I18NStringKeys.CanReconnectSensorOnSelectedSensorConnection);
            ValidateDeviceAssignmentOnPowerSupplyOutput.Create(typeof(ReconnectSensorCommand), typeof(QSTemperatureSensorConnection), I18NStringKeys.ValidatePowerSupplyOutputConnectionMessage);
            CanNotAssignPartitionAndPhotoSensorOnSameDeviceAssignedOnStandaloneLink.Create(typeof(ReconnectSensorCommand), typeof(QSTemperatureSensorConnection), I18NStringKeys.CannotAssignPartitionToDeviceMessage);
            MaxNumberOfDayLightAndOccupancySensorOnBallastLink.Create(typeof(ReconnectSensorCommand), typeof(QSTemperatureSensorConnection), I18NStringKeys.CanReconnectSensorOnSelectedSensorConnection);
            MaximunNumberOfDoorSensorsOnMyRoomPrimeLink.Create(typeof(ReconnectSensorCommand), typeof(QSTemperatureSensorConnection), I18NStringKeys.MaxNumberOfSensorMessage);
            MaxOccVacSensorsCanBeAssignedOnLink.Create(typeof(QSTemperatureSensorConnection), typeof(ReconnectSensorCommand), I18NStringKeys.CanReconnectSensorOnSelectedSensorConnection);
            MaxPicoIRWallControlsOnLink.Create(typeof(QSTemperatureSensorConnection), typeof(ReconnectSensorCommand), I18NStringKeys.MaxNumberOfPicoIRWallControlsMessage);
            PhotoCellCompatibleWithDevice.Create(typeof(ReconnectSensorCommand), typeof(QSTemperatureSensorConnection), I18NStringKeys.SensorAssignmentToCompatibleDeviceMessage);
            SingleRoomLinkRestrictionsRule.Create(typeof(ReconnectSensorCommand), typeof(QSTemperatureSensorConnection), I18NStringKeys.NoOfDeviceOnSingleRoomLinkIsLessThanMaxDeviceCountMessage);
            IsSensorCompatibleToNonEcoDevice.Create(typeof(QSTemperatureSensorConnection), typeof(ReconnectSensorCommand), I18NStringKeys.CannotReconnectSensorBecauseSensorNotCompatibleToDevice);
            CannotAssignSensorToIncompatibleLink.Create(typeof(ReconnectSensorCommand), typeof(QSTemperatureSensorConnection), I18NStringKeys.CanReconnectSensorOnSelectedSensorConnection);
            OutputsAndInputsForFCShouldBeInSameArea.Create(typeof(QSTemperatureSensorConnection), typeof(ReconnectSensorCommand), I18NStringKeys.ProcessorsAreAcrossAreaValidationMessageForDraggedPanel);
            CannotAssignPartitionSensorWithCCOLoadsOnStandaloneQSLink.Create(typeof(ReconnectSensorCommand), typeof(QSTemperatureSensorConnection), I18NStringKeys.CanReconnectSensorOnSelectedSensorConnection);
        }

        /// <summary>
        /// Default constructor, marked as internal so that only the Factory can access it.
        /// </summary>
        internal QSTemperatureSensorConnection() : base()
        {
            // The parameterless base constructor receives no object type, so it is assigned here;
            // the private constructor instead passes it through the base call.
            ObjectType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.QSTemperatureSensorConnection;
        }

        /// <summary>
        /// Private constructor, used by the Factory Create method.
        /// </summary>
        private QSTemperatureSensorConnection(string name, SensorConnectionDetailInfo sensorConnectionDetailInfo, DomainDeviceBase belridorParent)
            : base(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.QSTemperatureSensorConnection, name, sensorConnectionDetailInfo, belridorParent)
        {
        }

        /// <summary>
        /// Factory method.
        /// </summary>
        internal static QSTemperatureSensorConnection Create(string name, SensorConnectionDetailInfo sensorConnectionDetailInfo, DomainDeviceBase belridorParent)
        {
            // All arguments go unchanged to the base constructor together with the
            // QSTemperatureSensorConnection object type.
            return new QSTemperatureSensorConnection(name, sensorConnectionDetailInfo, belridorParent);
        }

        /// <summary>
        /// This connection has no properties of its own to write, so it only writes the null
        /// property sets of the three other sensor-connection kinds.
        /// </summary>
        protected override void WriteSensorConnectionSpecificProperties(IWriter writer)
        {
            ContactClosureInputSensorConnection.WriteNullProperties(writer);
            InfraredSensorConnection.WriteNullProperties(writer);
            DaylightingSensorConnection.WriteNullProperties(writer);
        }

        public override void CompileProcessorsToTransferTo()
        {
            // The direct mapping applies only when the parent is a ThirdPartyDevice and at least
            // one of two things holds: the connection's sensor type is TemperatureSensor, or no
            // sensor is assigned. For example, a third-party device whose occupancy-type
            // connection has zero assigned sensors meets the test because 0 < 1, so its Id is
            // mapped here. The same connection with one assigned sensor goes to the base logic.
            if (BelridorParent is ThirdPartyDevice && (SensorConnectionDetailInfo.SensorTypes == SensorTypes.TemperatureSensor || GetAssignedSensors().Count < 1))
            {
                Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(Id);
            }
            else
            {
                base.CompileProcessorsToTransferTo();
            }
        }
    }
}
