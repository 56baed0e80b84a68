/*
 * Carries a list of full sensor definitions as a message body under the SensorDefinitions key.
 * Both constructors (when no list is supplied) and Initialize put an empty list in place, which SensorsSpecified relies on
 * when it reads Count. XML writes the list as Sensor items only when it is non-empty, and JSON
 * reaches it through a property that turns an empty list into null so the member is dropped.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.SensorResourceRepresentation
{
   using System.Collections.Generic;
   using System.Runtime.Serialization;
   using System.Xml.Serialization;

   [DataContract(Name = "MultipleSensors")]
   [XmlType(TypeName = "MultipleSensors")]
   public class MultipleSensorDefinitions : PropertyValueObjectBase, ICommuniqueBody
   {
      public MultipleSensorDefinitions()
         : this(null)
      {}

      public MultipleSensorDefinitions(PropertyValueDictionary values)
         : base(values)
      {
         if (Sensors == null)
         {
            CreateCollections();
         }
      }

      [XmlArray]
      [XmlArrayItem(ElementName = "Sensor")]
      public List<SensorDefinition> Sensors
      {
         get { return GetValue<List<SensorDefinition>>(PropertyType.SensorDefinitions); }
         set { UpdateValue(PropertyType.SensorDefinitions, value); }
      }

      [XmlIgnore]
      public bool SensorsSpecified
      {
         // Doubles as the XmlSerializer switch for the Sensors array and as the list part of
         // HasData.
         get { return Sensors.Count != 0; }
      }

      [XmlIgnore]
      [DataMember(Name = "Sensors", EmitDefaultValue = false)]
      public List<SensorDefinition> SensorsForJsonSerialization
      {
         get { return SensorsSpecified ? Sensors : null; }
         set { Sensors = value; }
      }

      public override bool HasData
      {
         get { return base.HasData || SensorsSpecified; }
      }

      public override object Clone()
      {
         var multipleSensorDefinitions = new MultipleSensorDefinitions();
         // Each sensor definition is cloned and added, in order, to the new instance's own empty
         // list.
         Sensors.ForEach(sensorDefinitions => multipleSensorDefinitions.Sensors.Add((SensorDefinition)sensorDefinitions.Clone()));
         return multipleSensorDefinitions;
      }

      protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
      {
         return new[]
                {
                   PropertyType.SensorDefinitions
                };
      }

      protected override void Initialize()
      {
         // The base setup runs before the list is recreated, so the empty list is what remains
         // afterwards.
         base.Initialize();

         CreateCollections();
      }

      private void CreateCollections()
      {
         Sensors = new List<SensorDefinition>();
      }
   }
}
