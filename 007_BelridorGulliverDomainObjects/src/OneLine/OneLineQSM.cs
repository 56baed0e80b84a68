/*
 * Builds a QSM entry from one enclosure device. It collects the device's connected sensors as
 * line-voltage groups, numbers the wired sensors by connection, and then attaches power supplies
 * for them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.OneLine
{
    /// <summary>
    /// QSM
    /// </summary>
    public class OneLineQSM : OneLineDevice, IOneLineQSM
    {
        public OneLineQSM(EnclosureDevice enclosureDevice, int positionOnLink, DevicePositionOnLink devicePositionOnLink, IOneLineLink link)
            : base(OneLineItemType.QSM, positionOnLink, devicePositionOnLink, enclosureDevice, link)
        {
            this.ModelNumber = enclosureDevice.BelridorModelNumber;
            this.DisplayName = enclosureDevice.DisplayName;
            this.QSMType = enclosureDevice.ModelInfo.SensorConnectionSystemType;
            // The line-voltage wire type is passed to the sensor helper as a plain int.
            int connectionWireType = (int)ConnectionWireType.LineVoltage;
            var sensors = OneLineSensorHelper.GetSensorConnectedToDevice(enclosureDevice);
            this.Sensors = OneLineSensorHelper.GetDistinctSensorList(sensors.ToList(), this, enclosureDevice, connectionWireType, true);

            // The wire index rises each time a wired sensor's sequence number differs from that of
            // the previous wired sensor, across all groups in order. Wireless sensors are skipped
            // and do not break a run. Example: sequence numbers 5, 5, 7 give indexes 1, 1, 2;
            // sequence numbers 5, 7, 5 give 1, 2, 3.
            int wireIndex = 0;
            uint? previousSequenceNumber = null;
            foreach (var sensorGroup in this.Sensors)
            {
                foreach (var sensor in sensorGroup)
                {
                    if (!sensor.IsWireLess)
                    {
                        if (!previousSequenceNumber.HasValue || sensor.SensorSequenceNumber != previousSequenceNumber.Value)
                        {
                            wireIndex++;
                        }

                        sensor.ConnectionOwnerWireIndex = wireIndex;
                        previousSequenceNumber = sensor.SensorSequenceNumber;
                    }
                }
            }

            // Power supplies are added only after numbering, from the device's sensor connections,
            // into the same sensor groups.
            OneLineSensorHelper.AddPowerSuppliesForSensors(enclosureDevice.ObservableSensorConnections, this.Sensors);
        }

        /// <summary>
        /// Gets the sensors.
        /// </summary>
        /// <value>
        /// The sensors.
        /// </value>
        public ReadOnlyCollection<List<IOneLineSensor>> Sensors { get; private set; }

        /// <summary>
        /// Gets the QSMType.
        /// </summary>
        /// <value>
        /// The QSMType.
        /// </value>
        public SystemTypes QSMType { get; private set; }
    }
}
