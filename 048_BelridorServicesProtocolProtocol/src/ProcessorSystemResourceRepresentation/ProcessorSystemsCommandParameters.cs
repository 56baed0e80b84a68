/*
 * Wraps a MultipleProcessorSystemDefinitions as the parameter of a processor-systems command,
 * stored under the ProcessorSystemDefinitions key. Its XML type name and its data-contract name
 * differ, so the two formats label the object differently. Serialization and HasData use different
 * tests. The wrapped object is written to XML and JSON whenever it is not null, but it counts
 * toward HasData only when it also has data. Clone deep-copies the wrapped object through its own
 * Clone.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ProcessorSystemResourceRepresentation
{
   [XmlType(TypeName = "ProcessorSystemsCommandParameters")]
   [DataContract(Name = "Parameter")]
   public class ProcessorSystemsCommandParameters : PropertyValueObjectBase
   {
      #region: Constructor Definitions

      /// <summary>
      /// Constructor that takes no arguments. Required for serialization.
      /// </summary>
      public ProcessorSystemsCommandParameters()
      {
      }

      /// <summary>
      /// Constructor that takes values for its properties. Required for serialization.
      /// </summary>
      public ProcessorSystemsCommandParameters(PropertyValueDictionary values)
         : base(values)
      {
      }

      /// <summary>
      /// Chains to the values constructor with null before assigning, so base initialization runs
      /// first.
      /// </summary>
      public ProcessorSystemsCommandParameters(MultipleProcessorSystemDefinitions multipleProcessorSystemDefinitions)
         : this((PropertyValueDictionary)null)
      {
         MultipleProcessorSystemDefinitions = multipleProcessorSystemDefinitions;
      }

      #endregion

      #region: Public Properties

      [XmlElement]
      public MultipleProcessorSystemDefinitions MultipleProcessorSystemDefinitions
      {
         get { return GetValue<MultipleProcessorSystemDefinitions>(PropertyType.ProcessorSystemDefinitions); }
         set { UpdateValue(PropertyType.ProcessorSystemDefinitions, value); }
      }

      [XmlIgnore]
      public bool MultipleProcessorSystemDefinitionsSpecified
      {
         get { return MultipleProcessorSystemDefinitions != null; }
      }

      [XmlIgnore]
      [DataMember(Name = "MultipleProcessorSystemDefinitions", EmitDefaultValue = false)]
      public MultipleProcessorSystemDefinitions MultipleProcessorSystemDefinitionsForJsonSerializer
      {
         get { return MultipleProcessorSystemDefinitionsSpecified ? MultipleProcessorSystemDefinitions : null; }
         set { MultipleProcessorSystemDefinitions = value; }
      }

      /// <summary>
      /// True if this object has data values set on it.
      /// </summary>
      public override bool HasData
      {
         // For example, a wrapped MultipleProcessorSystemDefinitions with an empty
         // ProcessorSystems list, whose base reports no data, is still serialized, yet adds
         // nothing here, so the result equals base.HasData.
         get { return base.HasData || (MultipleProcessorSystemDefinitionsSpecified && MultipleProcessorSystemDefinitions.HasData); }
      }

      #endregion

      #region: Public Methods

      public override object Clone()
      {
         return new ProcessorSystemsCommandParameters(MultipleProcessorSystemDefinitions == null ? null : (MultipleProcessorSystemDefinitions)MultipleProcessorSystemDefinitions.Clone());
      }

      #endregion

      #region: Private Methods

      protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
      {
         return
         [
            PropertyType.ProcessorSystemDefinitions
         ];
      }

      #endregion
   }
}
