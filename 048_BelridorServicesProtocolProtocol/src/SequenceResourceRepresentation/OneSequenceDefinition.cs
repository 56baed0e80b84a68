/*
 * Wraps one full sequence definition as a message body under the SequenceDefinition key. A
 * sequence counts as present only when it is non-null and has data itself, and that test governs
 * the XML element, the JSON member and HasData alike.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.SequenceResourceRepresentation
{
   using System.Collections.Generic;
   using System.Runtime.Serialization;
   using System.Xml.Serialization;

   [DataContract(Name = "OneSequence")]
   [XmlType(TypeName = "OneSequence")]
   public class OneSequenceDefinition : PropertyValueObjectBase, ICommuniqueBody
   {
      public OneSequenceDefinition()
      {}

      public OneSequenceDefinition(PropertyValueDictionary values)
         : base(values)
      {}

      public OneSequenceDefinition(SequenceDefinition sequenceDefinition)
      {
         Sequence = sequenceDefinition;
      }

      [XmlElement]
      public SequenceDefinition Sequence
      {
         get { return GetValue<SequenceDefinition>(PropertyType.SequenceDefinition); }
         set { UpdateValue(PropertyType.SequenceDefinition, value); }
      }

      [XmlIgnore]
      public bool SequenceSpecified
      {
         // An empty SequenceDefinition object gives false here, so it is written neither to XML
         // nor to JSON.
         get { return Sequence != null && Sequence.HasData; }
      }

      [XmlIgnore]
      [DataMember(Name = "Sequence", EmitDefaultValue = false)]
      public SequenceDefinition SequenceForJsonSerializer
      {
         get { return SequenceSpecified ? Sequence : null; }
         set { Sequence = value; }
      }

      public override bool HasData
      {
         get { return base.HasData || SequenceSpecified; }
      }

      public override object Clone()
      {
         // A null Sequence goes into the constructor as null, giving a wrapper with nothing set.
         return new OneSequenceDefinition(Sequence == null ? null : (SequenceDefinition)Sequence.Clone());
      }

      protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
      {
         return new[]
                {
                   PropertyType.SequenceDefinition
                };
      }
   }
}
