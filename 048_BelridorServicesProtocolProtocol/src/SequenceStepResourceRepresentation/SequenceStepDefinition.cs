/*
 * Extends a sequence-step link with a link to its programming model, stored under the
 * ProgrammingModelHyperReference key beside the keys the base type allows. The model is written as
 * an XML element and, through a second property, as a JSON member, and both are skipped when the
 * model is null or holds no data.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.SequenceStepResourceRepresentation
{
   using System.Collections.Generic;
   using System.Linq;
   using System.Runtime.Serialization;
   using System.Xml.Serialization;
   using ProgrammingModelResourceRepresentation;

   [DataContract(Name = "SequenceStep")]
   [XmlType(TypeName = "SequenceStep")]
   public class SequenceStepDefinition : SequenceStepHyperReference
   {
      public SequenceStepDefinition()
      {}

      public SequenceStepDefinition(PropertyValueDictionary values)
         : base(values)
      {}

      /// <summary>
      /// Sets Name, Href, ProgrammingModel and SortOrder; Id and StepNumber are not set here.
      /// </summary>
      public SequenceStepDefinition(string name, string href, ProgrammingModelHyperReference programmingModel, int? sortOrder)
      {
         Name = name;
         Href = href;
         ProgrammingModel = programmingModel;
         SortOrder = sortOrder;
      }

      [XmlElement]
      public ProgrammingModelHyperReference ProgrammingModel
      {
         get { return GetValue<ProgrammingModelHyperReference>(PropertyType.ProgrammingModelHyperReference); }
         set { UpdateValue(PropertyType.ProgrammingModelHyperReference, value); }
      }

      [XmlIgnore]
      public bool ProgrammingModelSpecified
      {
         get { return ProgrammingModel != null && ProgrammingModel.HasData; }
      }

      [XmlIgnore]
      [DataMember(Name = "ProgrammingModel", EmitDefaultValue = false)]
      public ProgrammingModelHyperReference ProgrammingModelForJsonSerializer
      {
         // Null for an absent or empty model, so EmitDefaultValue=false omits the JSON member.
         get { return ProgrammingModelSpecified ? ProgrammingModel : null; }
         set { ProgrammingModel = value; }
      }

      public override object Clone()
      {
         // Rebuilds through the four-value constructor, passing Name, Href, a clone of the
         // programming model and SortOrder, then copies Id and StepNumber.
         return new SequenceStepDefinition(Name == null ? null : (string)Name.Clone(),
                                           Href == null ? null : (string)Href.Clone(),
                                           ProgrammingModel == null ? null : (ProgrammingModelHyperReference)ProgrammingModel.Clone(),
                                           SortOrder)
                {
                   Id = Id,
                   StepNumber = StepNumber
                };
      }

      protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
      {
         // The result holds the base type's keys followed by ProgrammingModelHyperReference.
         return base.GetAllowablePropertyTypes().Concat(new[]
                                                        {
                                                           PropertyType.ProgrammingModelHyperReference
                                                        });
      }
   }
}
