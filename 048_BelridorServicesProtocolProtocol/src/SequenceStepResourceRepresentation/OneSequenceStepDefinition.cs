/*
 * Wraps one full sequence-step definition as a message body, stored under the
 * SequenceStepDefinition key. A step counts as present only when it is non-null and has data of
 * its own, and that single test decides whether XML writes it, whether JSON writes it, and whether
 * this wrapper reports data.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.SequenceStepResourceRepresentation
{
   using System.Collections.Generic;
   using System.Runtime.Serialization;
   using System.Xml.Serialization;

   [DataContract(Name = "OneSequenceStep")]
   [XmlType(TypeName = "OneSequenceStep")]
   public class OneSequenceStepDefinition : PropertyValueObjectBase, ICommuniqueBody
   {
      public OneSequenceStepDefinition()
      {}

      public OneSequenceStepDefinition(PropertyValueDictionary values)
         : base(values)
      {}

      public OneSequenceStepDefinition(SequenceStepDefinition sequenceDefinition)
      {
         SequenceStep = sequenceDefinition;
      }

      [XmlElement]
      public SequenceStepDefinition SequenceStep
      {
         get { return GetValue<SequenceStepDefinition>(PropertyType.SequenceStepDefinition); }
         set { UpdateValue(PropertyType.SequenceStepDefinition, value); }
      }

      [XmlIgnore]
      public bool SequenceStepSpecified
      {
         // XmlSerializer writes SequenceStep only when this is true, so a step object with no data
         // is dropped just as a null one is.
         get { return SequenceStep != null && SequenceStep.HasData; }
      }

      [XmlIgnore]
      [DataMember(Name = "SequenceStep", EmitDefaultValue = false)]
      public SequenceStepDefinition SequenceStepForJsonSerializer
      {
         // Null for an absent or empty step, which EmitDefaultValue=false then leaves out of the
         // JSON.
         get { return SequenceStepSpecified ? SequenceStep : null; }
         set { SequenceStep = value; }
      }

      public override bool HasData
      {
         get { return base.HasData || SequenceStepSpecified; }
      }

      public override object Clone()
      {
         // Goes through the constructor that takes a step, so a null step gives a wrapper with
         // nothing set.
         return new OneSequenceStepDefinition(SequenceStep == null ? null : (SequenceStepDefinition)SequenceStep.Clone());
      }

      protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
      {
         return new[]
                {
                   PropertyType.SequenceStepDefinition
                };
      }
   }
}
