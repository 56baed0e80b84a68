/*
 * Carries a list of full sequence definitions as a message body under the SequenceDefinitions key.
 * Both constructors and Initialize keep an empty list there, so the Count check is never made on
 * null after setup. XML writes the list as Sequence items only when it has some, and JSON reads it
 * through a property that returns null when empty so the member is omitted.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.SequenceResourceRepresentation
{
   using System.Collections.Generic;
   using System.Runtime.Serialization;
   using System.Xml.Serialization;

   [DataContract(Name = "MultipleSequences")]
   [XmlType(TypeName = "MultipleSequences")]
   public class MultipleSequenceDefinitions : PropertyValueObjectBase, ICommuniqueBody
   {
      public MultipleSequenceDefinitions()
         : this(null)
      {}

      public MultipleSequenceDefinitions(PropertyValueDictionary values)
         : base(values)
      {
         if (Sequences == null)
         {
            CreateCollections();
         }
      }

      [XmlArray]
      [XmlArrayItem(ElementName = "Sequence")]
      public List<SequenceDefinition> Sequences
      {
         get { return GetValue<List<SequenceDefinition>>(PropertyType.SequenceDefinitions); }
         set { UpdateValue(PropertyType.SequenceDefinitions, value); }
      }

      [XmlIgnore]
      public bool SequencesSpecified
      {
         // HasData also relies on this, so a body with no sequences and no base data reports no
         // data.
         get { return Sequences.Count != 0; }
      }

      [XmlIgnore]
      [DataMember(Name = "Sequences", EmitDefaultValue = false)]
      public List<SequenceDefinition> SequencesForJsonSerialization
      {
         get { return SequencesSpecified ? Sequences : null; }
         set { Sequences = value; }
      }

      public override bool HasData
      {
         get { return base.HasData || SequencesSpecified; }
      }

      public override object Clone()
      {
         var multipleSequenceDefinitions = new MultipleSequenceDefinitions();
         // Starts from a new instance holding an empty list and appends a clone of each sequence
         // in order; three sequences give the copy three new SequenceDefinition objects.
         Sequences.ForEach(SequenceDefinition => multipleSequenceDefinitions.Sequences.Add((SequenceDefinition)SequenceDefinition.Clone()));
         return multipleSequenceDefinitions;
      }

      protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
      {
         return new[]
                {
                   PropertyType.SequenceDefinitions
                };
      }

      /// <summary>
      /// Runs the base setup first, then puts a fresh empty list back under the SequenceDefinitions
      /// key.
      /// </summary>
      protected override void Initialize()
      {
         base.Initialize();

         CreateCollections();
      }

      private void CreateCollections()
      {
         Sequences = new List<SequenceDefinition>();
      }
   }
}
