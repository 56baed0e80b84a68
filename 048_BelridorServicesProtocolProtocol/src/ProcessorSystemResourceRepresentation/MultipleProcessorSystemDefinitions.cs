/*
 * Holds a list of ProcessorSystemDefinition entries as one message body, stored under the
 * ProcessorSystemDefinitions key. CreateCollections creates the list empty, both when a
 * constructor finds no list and when Initialize runs, so the getter has a list either way. An empty
 * list counts as not specified. In that case XmlSerializer skips the array, the JSON shadow
 * property returns null and is omitted, and HasData rests on the base alone.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ProcessorSystemResourceRepresentation;

[XmlType(TypeName = "MultipleProcessorSystems")]
[DataContract(Name = "MultipleProcessorSystems")]
public class MultipleProcessorSystemDefinitions : PropertyValueObjectBase, ICommuniqueBody
{
   #region: Constructor Definitions

   /// <summary>
   /// Chains to the values constructor with null, so CreateCollections also runs on this path.
   /// </summary>
   public MultipleProcessorSystemDefinitions() : this(null)
   {
   }

   public MultipleProcessorSystemDefinitions(PropertyValueDictionary values)
      : base(values)
   {
      // This runs after base(values), so a list that values held under that key is kept, and a new
      // empty list is created only when none was supplied.
      if (ProcessorSystems == null)
      {
         CreateCollections();
      }
   }

   #endregion

   #region: Public Properties

   [XmlArray]
   [XmlArrayItem(ElementName = "ProcessorSystem")]
   public List<ProcessorSystemDefinition> ProcessorSystems
   {
      get { return GetValue<List<ProcessorSystemDefinition>>(PropertyType.ProcessorSystemDefinitions); }
      set { UpdateValue(PropertyType.ProcessorSystemDefinitions, value); }
   }

   [XmlIgnore]
   public bool ProcessorSystemsSpecified
   {
      get { return ProcessorSystems.Count != 0; }
   }

   [XmlIgnore]
   [DataMember(Name = "ProcessorSystems", EmitDefaultValue = false)]
   public List<ProcessorSystemDefinition> ProcessorSystemsForJsonSerialization
   {
      get { return ProcessorSystemsSpecified ? ProcessorSystems : null; }
      set { ProcessorSystems = value; }
   }

   /// <summary>
   /// True if this object has data values set on it.
   /// </summary>
   public override bool HasData
   {
      get { return base.HasData || ProcessorSystemsSpecified; }
   }

   #endregion

   #region: Public Methods

   /// <summary>
   /// Clones the whole object
   /// </summary>
   public override object Clone()
   {
      // The new instance already owns an empty list from its constructor, and each source entry is
      // cloned into it. Two entries therefore give two independent copies in the same order.
      var lightingZoneDefinitions = new MultipleProcessorSystemDefinitions();
      ProcessorSystems.ForEach(processorSystemDefinition => lightingZoneDefinitions.ProcessorSystems.Add((ProcessorSystemDefinition)processorSystemDefinition.Clone()));
      return lightingZoneDefinitions;
   }

   #endregion

   #region: Private Methods

   /// <summary>
   /// Returns the allowable PropertyTypes for this PropertyValueObject.
   /// </summary>
   /// <returns>Allowable PropertyTypes for this PropertyValueObject.</returns>
   protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
   {
      return
      [
         PropertyType.ProcessorSystemDefinitions
      ];
   }

   /// <summary>
   /// Takes the place of a constructor. Override this instead of overriding the constructors to assure
   /// that initialization is not duplicated for the serialization constructor. This method should do 
   /// whatever initialization is necessary for the object.
   /// </summary>
   protected override void Initialize()
   {
      base.Initialize();
      CreateCollections();
   }

   /// <summary>
   /// Creates the collections of the object instance.
   /// </summary>
   private void CreateCollections()
   {
      // Assigns through the property setter, so the list is kept in the property store like any
      // other value.
      ProcessorSystems = new List<ProcessorSystemDefinition>();
   }

   #endregion
}
