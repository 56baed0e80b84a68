/*
 * Builds the diagram item for an ESN 0-10 V switched controller: identity fields, sensor groups,
 * an optional emergency lighting interface and a flat list of zones from the device's switch-leg
 * controllers. Sensor wires start at 1 and the interface takes the wire after the last sensor, so
 * Sensors must exist before the interface is placed. Power supplies are attached last, once
 * Sensors is filled.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects.OneLine.Interfaces;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
namespace Belridor.Gulliver.DomainObjects.OneLine
{
    public class OneLineESNZeroToTenSwicthed : OneLineDevice, IOneLineESNZeroToTenSwitched
    {
        public OneLineESNZeroToTenSwicthed(EnclosureDevice enclosureDevice, int positionOnLink, DevicePositionOnLink devicePositionOnLink, IOneLineLink link)
            : base(OneLineItemType.ESNZeroToTenSwitched, positionOnLink, devicePositionOnLink, enclosureDevice, link)
        {

            ModelNumber = enclosureDevice.BelridorModelNumber;
            DisplayName = enclosureDevice.DisplayName;
            IsEmergencyMode = enclosureDevice.IsEmergencyController;
            ESNType = enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType;

            int connectedToLoadWireIndex = 1;
            // ESN MLMAR/ESN MLPAR are having both CCO and SCCR type sensor.
            var observerableSensors = OneLineSensorHelper.GetSensorConnectedToDevice(enclosureDevice);
            // Switch-closure-unit sensors are split off; only the first becomes the interface and
            // the rest are not drawn.
            var emissaryConnectioSensors = observerableSensors.Where(sensor => sensor.SensorTypes == SensorTypes.SwitchClosureUnit);
            var primarySensors = observerableSensors.Where(sensor => sensor.SensorTypes != SensorTypes.SwitchClosureUnit);
            Sensors = OneLineSensorHelper.GetDistinctSensorList(primarySensors, this, enclosureDevice, connectedToLoadWireIndex, true);

            if (emissaryConnectioSensors.Count() > 0)
            {
                EmergencyLightingInterfaceSensor = OneLineEmergencyLightingInterface.GetEmergencyLightingInterface(emissaryConnectioSensors.First(), this);

                //EmergencyInterfaceFixture need to connected link 3 in on ESN
                if (Sensors.Count > 0)
                {
                    var lastSensor = (Sensors.Last() as List<IOneLineSensor>).Last();

                    // A last sensor on wire 2 puts the interface on wire 3; with no sensors it
                    // uses wire 1.
                    connectedToLoadWireIndex = lastSensor.ConnectedToLoadWire + 1;

                }
                EmergencyLightingInterfaceSensor.ConnectedToLoadWire = connectedToLoadWireIndex;
                // Here the interface also owns the wire it connects to.
                EmergencyLightingInterfaceSensor.ConnectionOwnerWireIndex = connectedToLoadWireIndex;
            }
            var switchLegControllers = enclosureDevice.ChildSwitchLegControllers;

            // Only the listed types get zones; for any other type Zones stays null.
            switch (ESNType)
            {
                case EnclosureDeviceType.ECOMLZ0_10:
                case EnclosureDeviceType.ESNNLS:
                case EnclosureDeviceType.NDLZ0_10:
                case EnclosureDeviceType.ESNECOZ0_10:
                case EnclosureDeviceType.ESNNDL:
                case EnclosureDeviceType.ESNNECOLS:
                case EnclosureDeviceType.ESNZ0_10:
                case EnclosureDeviceType.ESNNLSZ0_10:
                case EnclosureDeviceType.ESNECOLS:
                    var switchLegs = new List<IOneLineZone>();
                    // Controllers with no assigned switch leg are skipped; one assigned leg may
                    // expand to several zones through CreateOneLineZoneList, kept in controller
                    // order.
                    foreach (var switchLegController in switchLegControllers)
                    {
                        if (switchLegController.AssignedSwitchLeg != null)
                        {
                            var zone = OneLineZoneBase.CreateOneLineZoneList(switchLegController.AssignedSwitchLeg, this);
                            switchLegs.AddRange(zone);

                        }

                    }
                    Zones = switchLegs.AsReadOnly();
                    break;
            }

            // Runs after Sensors is built because the power supplies are attached to those groups.
            OneLineSensorHelper.AddPowerSuppliesForSensors(enclosureDevice.ObservableSensorConnections, Sensors);

        }

        public EnclosureDeviceType ESNType { get; private set; }
        public ReadOnlyCollection<IOneLineZone> Zones { get; private set; }
        public ReadOnlyCollection<List<IOneLineSensor>> Sensors { get; private set; }

        public IOneLineEmergencyLightingInterface EmergencyLightingInterfaceSensor { get; private set; }
    }
}
