/*
 * Wraps one sequence link as a message body under the SequenceHyperReference key. The link is
 * written only when it is non-null and has data, and that same test feeds HasData.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.SequenceResourceRepresentation
{
   using System.Collections.Generic;
   using System.Runtime.Serialization;
   using System.Xml.Serialization;

   [DataContract(Name = "OneSequenceHyperReference")]
   [XmlType(TypeName = "OneSequenceHyperReference")]
   public class OneSequenceHyperReference : PropertyValueObjectBase, ICommuniqueBody
   {
      public OneSequenceHyperReference()
      {}

      public OneSequenceHyperReference(PropertyValueDictionary values)
         : base(values)
      {}

      public OneSequenceHyperReference(SequenceHyperReference sequenceHyperReference)
      {
         Sequence = sequenceHyperReference;
      }

      /// <summary>
      /// In XML the element is named SequenceHyperReference, while in JSON the same value is the
      /// member Sequence.
      /// </summary>
      [XmlElement(ElementName = "SequenceHyperReference")]
      public SequenceHyperReference Sequence
      {
         get { return GetValue<SequenceHyperReference>(PropertyType.SequenceHyperReference); }
         set { UpdateValue(PropertyType.SequenceHyperReference, value); }
      }

      [XmlIgnore]
      public bool SequenceSpecified
      {
         get { return Sequence != null && Sequence.HasData; }
      }

      [XmlIgnore]
      [DataMember(Name = "Sequence", EmitDefaultValue = false)]
      public SequenceHyperReference SequenceForJsonSerializer
      {
         // Null for an absent or empty link, so EmitDefaultValue=false leaves it out of the JSON.
         get { return SequenceSpecified ? Sequence : null; }
         set { Sequence = value; }
      }

      public override bool HasData
      {
         get { return base.HasData || SequenceSpecified; }
      }

      public override object Clone()
      {
         // A null link stays null; otherwise the clone is handed to the constructor that takes a
         // link.
         return new OneSequenceHyperReference(Sequence == null ? null : (SequenceHyperReference)Sequence.Clone());
      }

      protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
      {
         return new[]
                {
                   PropertyType.SequenceHyperReference
                };
      }
   }
}
