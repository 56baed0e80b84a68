/*
 * Carries a list of sequence-step links as a message body, kept in the inherited property
 * dictionary under the SequenceStepHrefs key rather than in a field. The constructors and
 * Initialize both put an empty list there, so SequenceStepsSpecified can read Count. XML writes
 * the list as SequenceStep items, while JSON goes through a second property that yields null for
 * an empty list, so an empty list is left out of both forms.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.SequenceStepResourceRepresentation
{
   using System.Collections.Generic;
   using System.Runtime.Serialization;
   using System.Xml.Serialization;

   [DataContract(Name = "MultipleSequenceStepHyperReferences")]
   [XmlType(TypeName = "MultipleSequenceStepHyperReferences")]
   public class MultipleSequenceStepHyperReferences : PropertyValueObjectBase, ICommuniqueBody
   {
      public MultipleSequenceStepHyperReferences()
         : this(null)
      {}

      public MultipleSequenceStepHyperReferences(PropertyValueDictionary values)
         : base(values)
      {
         CreateCollections();
      }

      [XmlArray]
      [XmlArrayItem(ElementName = "SequenceStep")]
      public List<SequenceStepHyperReference> SequenceSteps
      {
         get { return GetValue<List<SequenceStepHyperReference>>(PropertyType.SequenceStepHrefs); }
         set { UpdateValue(PropertyType.SequenceStepHrefs, value); }
      }

      [XmlIgnore]
      public bool SequenceStepsSpecified
      {
         // XmlSerializer treats a public bool named after a member plus Specified as the switch
         // for writing that member, so an empty list writes no array element at all.
         get { return SequenceSteps.Count != 0; }
      }

      [XmlIgnore]
      [DataMember(Name = "SequenceSteps", EmitDefaultValue = false)]
      public List<SequenceStepHyperReference> SequenceStepsForJsonSerialization
      {
         get { return SequenceStepsSpecified ? SequenceSteps : null; }
         set { SequenceSteps = value; }
      }

      public override bool HasData
      {
         get { return base.HasData || SequenceStepsSpecified; }
      }

      public override object Clone()
      {
         var multipleSequenceStepDefinitions = new MultipleSequenceStepHyperReferences();
         // The new instance's constructor already holds an empty list; each item is then cloned
         // and appended in order, so two items in the original give two separate copies in the
         // clone.
         SequenceSteps.ForEach(SequenceStepHyperReference => multipleSequenceStepDefinitions.SequenceSteps.Add((SequenceStepHyperReference)SequenceStepHyperReference.Clone()));
         return multipleSequenceStepDefinitions;
      }

      protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
      {
         return new[]
                {
                   PropertyType.SequenceStepHrefs
                };
      }

      protected override void Initialize()
      {
         base.Initialize();

         CreateCollections();
      }

      private void CreateCollections()
      {
         SequenceSteps = new List<SequenceStepHyperReference>();
      }


   }
}
