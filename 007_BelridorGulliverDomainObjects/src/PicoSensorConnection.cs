/*
 * Represents a sensor connection of type PICOSENSORCONNECTION and attaches to it the checks run
 * when a ReconnectSensorCommand targets it. The static constructor registers those checks once,
 * before the type is first used. Instances come from Create, which hands the object type, name,
 * detail info and parent to SensorConnection, or from the internal parameterless constructor.
 * Reading and copying add nothing beyond the base class, while writing only emits the null
 * properties of three other connection types.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using I18N = Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Domain object for a Pico sensor connection
    /// </summary>
    public class PicoSensorConnection : SensorConnection
    {
        private SensorConnectionRuntimeDomainObject runtimeDomainObject;
        /// <summary>
        /// Runs once before the type's first use, so every rule is registered before any reconnect
        /// onto this connection type is checked. Each call ties one rule to ReconnectSensorCommand
        /// on this type with its translated message. Some calls pass the connection type first and
        /// others the command type first, and each is kept in the order written.
        /// </summary>
        static PicoSensorConnection()
        {
            SensorAssignmentToCompatibleDeviceRule.Create(typeof(ReconnectSensorCommand), typeof(PicoSensorConnection), Belridor.Gulliver.Infrastructure.I18N.Strings.RULE_CHKAPPLICABELSENSOR);
            CanReconnectSensorOnSelectedSensorConnection.Create(typeof(ReconnectSensorCommand), typeof(PicoSensorConnection), Belridor.Gulliver.Infrastructure.I18N.Strings.RULE_CHKAPPLICABELSENSOR);
            ValidateDeviceAssignmentOnPowerSupplyOutput.Create(typeof(ReconnectSensorCommand), typeof(PicoSensorConnection), Belridor.Gulliver.Infrastructure.I18N.Strings.RULE_POWERSUPPLY);
            CanNotAssignPartitionAndPhotoSensorOnSameDeviceAssignedOnStandaloneLink.Create(typeof(ReconnectSensorCommand), typeof(PicoSensorConnection), Belridor.Gulliver.Infrastructure.I18N.Strings.RULE_CANNOT_ASSIGN_PARTITIONSENSOR_WITH_PHOTOCELL);
            MaxNumberOfDayLightAndOccupancySensorOnBallastLink.Create(typeof(ReconnectSensorCommand), typeof(PicoSensorConnection), Belridor.Gulliver.Infrastructure.I18N.Strings.RULE_CHKAPPLICABELSENSOR);
            MaximunNumberOfDoorSensorsOnMyRoomPrimeLink.Create(typeof(ReconnectSensorCommand), typeof(PicoSensorConnection), Belridor.Gulliver.Infrastructure.I18N.Strings.MYROOM_RADIORA2_DOORSTATUS);
            MaxOccVacSensorsCanBeAssignedOnLink.Create(typeof(PicoSensorConnection), typeof(ReconnectSensorCommand), Belridor.Gulliver.Infrastructure.I18N.Strings.RULE_CHKAPPLICABELSENSOR);
            MaxPicoIRWallControlsOnLink.Create(typeof(PicoSensorConnection), typeof(ReconnectSensorCommand), Belridor.Gulliver.Infrastructure.I18N.Strings.RULEPICOIRWALLCONTROL);
            PhotoCellCompatibleWithDevice.Create(typeof(ReconnectSensorCommand), typeof(PicoSensorConnection), Belridor.Gulliver.Infrastructure.I18N.Strings.RULE_PHOTOCELLCOMPATIBLEWITHDEVICE);
            SingleRoomLinkRestrictionsRule.Create(typeof(ReconnectSensorCommand), typeof(PicoSensorConnection), Belridor.Gulliver.Infrastructure.I18N.Strings.RULE_SINGLE_ROOM_LINK_RESTRICTIONS);
            IsSensorCompatibleToNonEcoDevice.Create(typeof(PicoSensorConnection), typeof(ReconnectSensorCommand), Belridor.Gulliver.Infrastructure.I18N.Strings.RULE_OCCUPANCYVACANCY_COMPATIBLE_WITH_NON_ECODEVICE);
            CannotAssignSensorToIncompatibleLink.Create(typeof(ReconnectSensorCommand), typeof (PicoSensorConnection), Belridor.Gulliver.Infrastructure.I18N.Strings.RULE_CHKAPPLICABELSENSOR);
            OutputsAndInputsForFCShouldBeInSameArea.Create(typeof (PicoSensorConnection), typeof (ReconnectSensorCommand), Belridor.Gulliver.Infrastructure.I18N.Strings.RULE_FC_INPUT_OUTPUT_AREA);
            CannotAssignPartitionSensorWithCCOLoadsOnStandaloneQSLink.Create(typeof(ReconnectSensorCommand), typeof(PicoSensorConnection), Belridor.Gulliver.Infrastructure.I18N.Strings.RULE_CHKAPPLICABELSENSOR);
        }

        #region constructor

        /// <summary>
        /// Sets only ObjectType; name, detail info and parent are left to be filled later, unlike
        /// instances built by Create.
        /// </summary>
        internal PicoSensorConnection()
        {
            this.ObjectType = ObjectType.PicoSensorConnection;
        }

        private PicoSensorConnection(string name, SensorConnectionDetailInfo sensorConnectionDetailInfo, DomainDeviceBase belridorParent)
            : base(ObjectType.PicoSensorConnection, name, sensorConnectionDetailInfo, belridorParent)
        {

        }

        /// <summary>
        /// Builds a fully initialised instance through the private constructor, which passes
        /// ObjectType.PicoSensorConnection to the base together with the name, detail info and
        /// parent.
        /// </summary>
        internal static PicoSensorConnection Create(string name, SensorConnectionDetailInfo sensorConnectionDetailInfo, DomainDeviceBase belridorParent)
        {
            return new PicoSensorConnection(name, sensorConnectionDetailInfo, belridorParent);
        }

        #endregion

        /// <summary>
        /// Reads no extra columns, since everything this connection holds is loaded by
        /// SensorConnection.
        /// </summary>
        protected override void SetSensorConnectionSpecificProperties(PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {           
        }

        /// <summary>
        /// Copies nothing to target beyond what the base class copies.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
        }
        /// <summary>
        /// Calls WriteNullProperties for the contact-closure, infrared and daylighting connection
        /// types and writes no values of its own.
        /// </summary>
        protected override void WriteSensorConnectionSpecificProperties(IWriter writer)
        {
            Belridor.Gulliver.DomainObjects.ContactClosureInputSensorConnection.WriteNullProperties(writer);
            Belridor.Gulliver.DomainObjects.InfraredSensorConnection.WriteNullProperties(writer);
            Belridor.Gulliver.DomainObjects.DaylightingSensorConnection.WriteNullProperties(writer);
        }
    }
}
