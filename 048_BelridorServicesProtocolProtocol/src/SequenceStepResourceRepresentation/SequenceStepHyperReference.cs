/*
 * Links to one sequence step by the Id, Name and Href from the base type plus an optional step
 * number kept under the StepNumber key. The nullable StepNumber is the JSON member, while XML uses
 * a non-nullable int attribute guarded by a Specified flag, because XmlSerializer cannot write a
 * nullable value as an attribute.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.SequenceStepResourceRepresentation
{
   using System.Collections.Generic;
   using System.Linq;
   using System.Runtime.Serialization;
   using System.Xml.Serialization;

   [DataContract(Name = "SequenceStep")]
   [XmlType]
   public class SequenceStepHyperReference : IdHyperReferenceBase
   {
      public SequenceStepHyperReference()
         {}

      public SequenceStepHyperReference(PropertyValueDictionary values)
         : base(values)
      {}

      public SequenceStepHyperReference(int? id, string name, string href, int? stepNumber)
      {
         Id = id;
         Name = name;
         Href = href;
         StepNumber = stepNumber;
      }

      [XmlIgnore]
      [DataMember(EmitDefaultValue = false)]
      public int? StepNumber
      {
         get { return GetValue<int?>(PropertyType.StepNumber); }
         set { UpdateValue(PropertyType.StepNumber, value); }
      }

      /// <summary>
      /// Reading Value on an empty StepNumber throws, so this getter must only be reached when the
      /// Specified flag below is true. For StepNumber 3 XML gets StepNumber="3"; for null the
      /// attribute is left out and this getter is not read.
      /// </summary>
      [XmlAttribute(AttributeName = "StepNumber")]
      public int StepNumberForXmlSerializer
      {
         get { return StepNumber.Value; }
         set { StepNumber = value; }
      }

      [XmlIgnore]
      public bool StepNumberForXmlSerializerSpecified
      {
         get { return StepNumber.HasValue; }
      }

      public override object Clone()
      {
         // Id and StepNumber are passed as values; Name and Href go through string Clone when not
         // null.
         return new SequenceStepHyperReference(Id,
                                              Name == null ? null : (string)Name.Clone(),
                                              Href == null ? null : (string)Href.Clone(),
                                              StepNumber);
      }

      protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
      {
         // Appends StepNumber to the keys the base type allows.
         return base.GetAllowablePropertyTypes().Concat(new[]
                                                        {
                                                           PropertyType.StepNumber
                                                        });
      }
   }
}
