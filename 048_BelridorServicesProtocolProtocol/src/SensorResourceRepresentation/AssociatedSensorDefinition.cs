/*
 * Pairs an item with one occupancy sensor link stored under the OccupancySensor key; unlike the
 * wrappers around it, it is not declared as a message body. The sensor is written to XML and JSON
 * only when it is non-null and has data, and the same test feeds HasData.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.SensorResourceRepresentation
{
   using System.Collections.Generic;
   using System.Runtime.Serialization;
   using System.Xml.Serialization;

   [DataContract(Name = "AssociatedSensor")]
   [XmlType(TypeName = "AssociatedSensor")]
   public class AssociatedSensorDefinition : PropertyValueObjectBase
   {
      public AssociatedSensorDefinition()
      {}

      public AssociatedSensorDefinition(PropertyValueDictionary values)
         : base(values)
      {}

      public AssociatedSensorDefinition(SensorHyperReference sensor)
      {
         OccupancySensor = sensor;
      }

      [XmlElement]
      public SensorHyperReference OccupancySensor
      {
         get { return GetValue<SensorHyperReference>(PropertyType.OccupancySensor); }
         set { UpdateValue(PropertyType.OccupancySensor, value); }
      }

      [XmlIgnore]
      public bool OccupancySensorSpecified
      {
         get { return OccupancySensor != null && OccupancySensor.HasData; }
      }

      [XmlIgnore]
      [DataMember(Name = "OccupancySensor", EmitDefaultValue = false)]
      public SensorHyperReference OccupancySensorForJsonSerializer
      {
         // Returns null for an absent or empty sensor so the JSON writer omits it; the setter
         // stores whatever it is given, null included.
         get { return OccupancySensorSpecified ? OccupancySensor : null; }
         set { OccupancySensor = value; }
      }

      public override bool HasData
      {
         get { return base.HasData || OccupancySensorSpecified; }
      }

      public override object Clone()
      {
         // Clones the sensor, if there is one, into the constructor that takes a sensor; a null
         // sensor gives a copy with nothing set.
         return new AssociatedSensorDefinition(OccupancySensor == null ? null : (SensorHyperReference)OccupancySensor.Clone());
      }

      protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
      {
         return new[]
                {
                   PropertyType.OccupancySensor
                };
      }
   }
}
