/*
 * Exposes the temperature sensor ID and its averaging status, narrowed to a byte, for a preset
 * assignment that changes an HVAC sensor's emphasis.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects {
  public class ChangeHvacTemperatureSensorEmphasisParameterData : AssignmentCommandParameterDataBase {
    public ChangeHvacTemperatureSensorEmphasisParameterData(IDomainObject presetAssignment)
        : base(presetAssignment) {
      // Stores the assignment typed as PresetAssignment so the getters below can call its sensor
      // methods.
      this.presetAssignment = presetAssignment as Belridor.Gulliver.DomainObjects.PresetAssignment;
    }

    public long SensorID { get { return presetAssignment.GetTempratureSensorID(); } }
    public byte SensorEmphasis { get { return (byte)presetAssignment.GetSensorAveragingStatusForTemperatureSensor(); } }
  }
}
