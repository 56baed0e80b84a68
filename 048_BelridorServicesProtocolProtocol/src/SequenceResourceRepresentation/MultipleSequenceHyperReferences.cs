/*
 * Carries a list of sequence links as a message body under the SequenceHrefs key. The constructors
 * and Initialize keep an empty list in place; XML writes it as Sequence items only when it has
 * items, and JSON sees it through a property that returns null for an empty list, which
 * EmitDefaultValue=false then drops.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.SequenceResourceRepresentation
{
   using System.Collections.Generic;
   using System.Runtime.Serialization;
   using System.Xml.Serialization;

   [DataContract(Name = "MultipleSequenceHyperReferences")]
   [XmlType(TypeName = "MultipleSequenceHyperReferences")]
   public class MultipleSequenceHyperReferences : PropertyValueObjectBase, ICommuniqueBody
   {
      public MultipleSequenceHyperReferences()
         : this(null)
      {}

      public MultipleSequenceHyperReferences(PropertyValueDictionary values)
         : base(values)
      {
         CreateCollections();
      }

      [XmlArray]
      [XmlArrayItem(ElementName = "Sequence")]
      public List<SequenceHyperReference> Sequences
      {
         get { return GetValue<List<SequenceHyperReference>>(PropertyType.SequenceHrefs); }
         set { UpdateValue(PropertyType.SequenceHrefs, value); }
      }

      [XmlIgnore]
      public bool SequencesSpecified
      {
         // Used both by XmlSerializer as the switch for the Sequences array and by HasData.
         get { return Sequences.Count != 0; }
      }

      [XmlIgnore]
      [DataMember(Name = "Sequences", EmitDefaultValue = false)]
      public List<SequenceHyperReference> SequencesForJsonSerialization
      {
         // An empty list becomes null here so the JSON writer omits Sequences instead of writing
         // an empty array.
         get { return SequencesSpecified ? Sequences : null; }
         set { Sequences = value; }
      }

      public override bool HasData
      {
         get { return base.HasData || SequencesSpecified; }
      }

      public override object Clone()
      {
         var multipleSequenceDefinitions = new MultipleSequenceHyperReferences();
         // The copy's constructor made its own empty list, so each link is cloned and added to
         // that list rather than the original list being shared.
         Sequences.ForEach(SequenceHyperReference => multipleSequenceDefinitions.Sequences.Add((SequenceHyperReference)SequenceHyperReference.Clone()));
         return multipleSequenceDefinitions;
      }

      protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
      {
         return new[]
                {
                   PropertyType.SequenceHrefs
                };
      }

      protected override void Initialize()
      {
         // Base setup runs first; the empty list is created afterwards.
         base.Initialize();

         CreateCollections();
      }

      private void CreateCollections()
      {
         Sequences = new List<SequenceHyperReference>();
      }
   }
}
