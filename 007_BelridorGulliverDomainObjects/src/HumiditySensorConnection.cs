/*
 * Represents a device's connection point to which a humidity sensor can be assigned. The static
 * constructor runs once, before the class is first used, and registers the sensor-assignment
 * business rules. Each rule is tied to ReconnectSensorCommand and this connection type, with the
 * message key reported when it fails. Instances are built through Create or the internal
 * parameterless constructor. Nothing extra is read from the database, and writing fills the
 * columns of other sensor connection types with their null values.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.BusinessRules;

namespace Belridor.Gulliver.DomainObjects
{
    ///<summary>
    /// Domain object class that represents the connection point of a device
    /// to which a humidity sensor can be assigned.
    /// It acts as an agent between the design studio, database and the device to
    /// persist the data.
    ///</summary>
    public class HumiditySensorConnection : SensorConnection

    {
        /// <summary>
        /// Registration lives in the type initializer, which runs once per application domain, so
        /// each rule is created once and only after the class is first touched.
        /// </summary>
        static HumiditySensorConnection()
        {
            SensorAssignmentToCompatibleDeviceRule.Create(typeof(ReconnectSensorCommand),
                                                          typeof(HumiditySensorConnection),
                                                          I18NStringKey.Unsupported_Sensor);
            CanReconnectSensorOnSelectedSensorConnection.Create(typeof(ReconnectSensorCommand),
                                                                typeof(HumiditySensorConnection),
                                                                I18NStringKey.Unsupported_Sensor);
            ValidateDeviceAssignmentOnPowerSupplyOutput.Create(typeof(ReconnectSensorCommand),
                                                               typeof(HumiditySensorConnection),
                                                               I18NStringKey.All_Devices_except_Holiday_LCI_invalid_for_PS_connection);
            CanNotAssignPartitionAndPhotoSensorOnSameDeviceAssignedOnStandaloneLink.Create(typeof(ReconnectSensorCommand),
                                                                                           typeof(HumiditySensorConnection),
                                                                                           I18NStringKey.Partition_and_Daylighting_incompatible);
            // Several rules here share Unsupported_Sensor, so failures from any of them produce
            // the same message text.
            MaxNumberOfDayLightAndOccupancySensorOnBallastLink.Create(typeof(ReconnectSensorCommand),
                                                                      typeof(HumiditySensorConnection),
                                                                      I18NStringKey.Unsupported_Sensor);

            MaximunNumberOfDoorSensorsOnMyRoomPrimeLink.Create(typeof(ReconnectSensorCommand),
                                                               typeof(HumiditySensorConnection),
                                                               I18NStringKey.Max_Door_sensors_exceeded);

            // This call and the others that list HumiditySensorConnection first pass the
            // connection type before the command type, unlike most calls here. When editing a
            // rule, keep the order its existing call uses.
            MaxOccVacSensorsCanBeAssignedOnLink.Create(typeof(HumiditySensorConnection),
                                                       typeof(ReconnectSensorCommand),
                                                       I18NStringKey.Unsupported_Sensor);

            MaxPicoIRWallControlsOnLink.Create(typeof(HumiditySensorConnection),
                                               typeof(ReconnectSensorCommand),
                                               I18NStringKey.IR_WallControls_exceeded);

            PhotoCellCompatibleWithDevice.Create(typeof(ReconnectSensorCommand),
                                                 typeof(HumiditySensorConnection),
                                                 I18NStringKey.Daylighting_only_incompatible);
            SingleRoomLinkRestrictionsRule.Create(typeof(ReconnectSensorCommand),
                                                  typeof(HumiditySensorConnection),
                                                  I18NStringKey.SingleRoom_Link_restrictions);
            IsSensorCompatibleToNonEcoDevice.Create(typeof(HumiditySensorConnection),
                                                    typeof(ReconnectSensorCommand),
                                                    I18NStringKey.IrSensor_Without_Eco_Protocol);
            CannotAssignSensorToIncompatibleLink.Create(typeof(ReconnectSensorCommand),
                                                        typeof(HumiditySensorConnection),
                                                        I18NStringKey.Unsupported_Sensor);

            OutputsAndInputsForFCShouldBeInSameArea.Create(typeof(HumiditySensorConnection),
                                                           typeof(ReconnectSensorCommand),
                                                           I18NStringKey.Features_not_supported_in_non_control_areas);
            CannotAssignPartitionSensorWithCCOLoadsOnStandaloneQSLink.Create(typeof(ReconnectSensorCommand),
                                                                             typeof(HumiditySensorConnection),
                                                                             I18NStringKey.Unsupported_Sensor);
        }

        #region Constructor
        internal HumiditySensorConnection()
        {
            ObjectType = ObjectType.HumiditySensorConnection;
        }

        /// <summary>
        /// Forwards everything to the base constructor with the HumiditySensorConnection object
        /// type; the class adds no fields of its own.
        /// </summary>
        private HumiditySensorConnection(
            string name,
            SensorConnectionDetailInfo sensorConnectionDetailInfo,
            DomainDeviceBase belridorParent)
            : base(ObjectType.HumiditySensorConnection,
                  name,
                  sensorConnectionDetailInfo,
                  belridorParent)
        {
        }
        #endregion

        #region Factory and Initialize methods

         internal static HumiditySensorConnection
            Create(string name,
                   SensorConnectionDetailInfo sensorConnectionDetailInfo,
                   DomainDeviceBase belridorParent)
        {
            return new HumiditySensorConnection(name,
                                            sensorConnectionDetailInfo,
                                            belridorParent);
        }

        #endregion

        /// <summary>
        /// Reads nothing: this connection writes no columns of its own, so all loaded state comes
        /// from the base class.
        /// </summary>
        protected override void SetSensorConnectionSpecificProperties(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {
        }

        /// <summary>
        /// Writes no values of its own and only blanks the columns owned by the contact-closure,
        /// infrared and daylighting connection types.
        /// </summary>
        protected override void WriteSensorConnectionSpecificProperties(IWriter writer)
        {
            //Write null properties that are unique for other SensorConnection types
            ContactClosureInputSensorConnection.WriteNullProperties(writer);
            //Writing Infrared Specific Properties
            InfraredSensorConnection.WriteNullProperties(writer);
            //Writing Daylighting Specific Properties
            DaylightingSensorConnection.WriteNullProperties(writer);
        }
    }
}
