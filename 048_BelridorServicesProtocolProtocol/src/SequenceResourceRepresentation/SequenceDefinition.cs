/*
 * Describes a full sequence: the Id, Name and Href from the base type, an optional sequence type,
 * an optional step count, and two step lists, one of step links under the SequenceSteps key and
 * one of full step definitions under the SequenceStepDefinitions key. Each nullable value has a
 * plain property for code and a separate form for serialization, and each list is written only
 * when it has items. HasData is true when any part, or the base, holds data, and Clone copies
 * every part, cloning the items of both lists.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.SequenceResourceRepresentation
{
   using System.Collections.Generic;
   using System.Linq;
   using System.Runtime.Serialization;
   using System.Xml.Serialization;
   using Belridor.Core.Utils;
   using SequenceStepResourceRepresentation;

   [DataContract(Name = "Sequence")]
   [XmlType(TypeName = "Sequence")]
   public class SequenceDefinition : IdHyperReferenceBase
   {
      public SequenceDefinition()
      {}

      public SequenceDefinition(PropertyValueDictionary values)
         : base(values)
      {
         CreateCollections();
      }

      /// <summary>
      /// Sets the scalar parts, then creates both lists empty so that Clone can add the copied
      /// items afterwards.
      /// </summary>
      public SequenceDefinition(int? id, string name, string href, SequenceType? sequenceType, int? stepCount)
      {
         Id = id;
         Name = name;
         Href = href;
         SequenceType = sequenceType;
         StepCount = stepCount;
         CreateCollections();
      }

      [XmlArray]
      [XmlArrayItem(ElementName = "SequenceStep")]
      public List<SequenceStepHyperReference> SequenceSteps
      {
         get { return GetValue<List<SequenceStepHyperReference>>(PropertyType.SequenceSteps); }
         set { UpdateValue(PropertyType.SequenceSteps, value); }
      }

      [XmlIgnore]
      public bool SequenceStepsSpecified
      {
         get { return SequenceSteps.Count != 0; }
      }

      /// <summary>
      /// JSON member named SequenceSteps; null for an empty list, so EmitDefaultValue=false leaves
      /// it out.
      /// </summary>
      [XmlIgnore]
      [DataMember(Name = "SequenceSteps", EmitDefaultValue = false)]
      public List<SequenceStepHyperReference> SequenceStepForJsonSerialization
      {
         get { return SequenceStepsSpecified ? SequenceSteps : null; }
         set { SequenceSteps = value; }
      }

      [XmlIgnore]
      public SequenceType? SequenceType
      {
         get { return GetValue<SequenceType?>(PropertyType.SequenceType); }
         set { UpdateValue(PropertyType.SequenceType, value); }
      }

      /// <summary>
      /// One string serves as both the XML attribute and the JSON member, produced by
      /// EnumExtensions.ToIntegrationString. A null SequenceType gives null, which leaves the
      /// attribute out of XML and, with EmitDefaultValue=false, the member out of JSON.
      /// </summary>
      [XmlAttribute(AttributeName = "SequenceType")]
      [DataMember(Name = "SequenceType", EmitDefaultValue = false)]
      public string SequenceTypeForSerialization
      {
         get
         {
            return !SequenceType.HasValue ? null : EnumExtensions.ToIntegrationString(SequenceType.Value);
         }
         set
         {
            // Null and empty input both clear SequenceType; any other text is handed to
            // ParseIntegrationString.
            if (string.IsNullOrEmpty(value))
               SequenceType = null;
            else
               SequenceType = EnumExtensions.ParseIntegrationString<SequenceType>(value);
         }
      }

      /// <summary>
      /// JSON member for the count; XML ignores it and uses StepCountForXmlSerializer.
      /// </summary>
      [XmlIgnore]
      [DataMember(EmitDefaultValue = false)]
      public int? StepCount
      {
         get { return GetValue<int?>(PropertyType.StepCount); }
         set { UpdateValue(PropertyType.StepCount, value); }
      }

      /// <summary>
      /// Non-nullable element for XML, read only when StepCountForXmlSerializerSpecified is true,
      /// since Value on a null StepCount throws. StepCount 4 writes a StepCount element of 4; null
      /// writes nothing.
      /// </summary>
      [XmlElement(ElementName = "StepCount")]
      public int StepCountForXmlSerializer
      {
         get { return StepCount.Value; }
         set { StepCount = value; }
      }

      [XmlIgnore]
      public bool StepCountForXmlSerializerSpecified
      {
         get { return StepCount.HasValue; }
      }

      /// <summary>
      /// Full step definitions written as Step items, kept apart from the link list SequenceSteps.
      /// </summary>
      [XmlArray]
      [XmlArrayItem(ElementName = "Step")]
      public List<SequenceStepDefinition> Steps
      {
         get { return GetValue<List<SequenceStepDefinition>>(PropertyType.SequenceStepDefinitions); }
         set { UpdateValue(PropertyType.SequenceStepDefinitions, value); }
      }

      [XmlIgnore]
      public bool StepsSpecified
      {
         get { return Steps.Count != 0; }
      }
      
      [XmlIgnore]
      [DataMember(Name = "Steps", EmitDefaultValue = false)]
      public List<SequenceStepDefinition> StepsForJsonSerialization
      {
         get { return !StepsSpecified ? null : Steps; }
         set { Steps = value; }
      }

      public override bool HasData
      {
         get
         {
            // A sequence whose only part is a StepCount of 0 still reports data, because the count
            // is specified; only base data absent, both lists empty and both values null give
            // false.
            return base.HasData ||
                   SequenceStepsSpecified ||
                   SequenceType.HasValue ||
                   StepCountForXmlSerializerSpecified ||
                   StepsSpecified;
         }
      }

      public override object Clone()
      {
         // The constructor gives the copy its own empty lists, so the two ForEach calls fill those
         // lists rather than sharing the original's.
         var sequenceDefinition = new SequenceDefinition(Id,
                                                    Name == null ? null : (string)Name.Clone(),
                                                    Href == null ? null : (string)Href.Clone(),
                                                    SequenceType,
                                                    StepCount);

         SequenceSteps.ForEach(sequenceStepHyperReference => sequenceDefinition.SequenceSteps.Add((SequenceStepHyperReference)sequenceStepHyperReference.Clone()));
         // Each step definition is cloned through its own Clone, which also clones its programming
         // model.
         Steps.ForEach(sequenceStep => sequenceDefinition.Steps.Add((SequenceStepDefinition)sequenceStep.Clone()));

         return sequenceDefinition;
      }

      protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
      {
         // Adds four keys after the base type's: the type, the link list, the count and the
         // definition list.
         return base.GetAllowablePropertyTypes().Concat(new[]
                                                        {
                                                           PropertyType.SequenceType,
                                                           PropertyType.SequenceSteps,
                                                           PropertyType.StepCount,
                                                           PropertyType.SequenceStepDefinitions
                                                        });
      }

      protected override void Initialize()
      {
         base.Initialize();

         CreateCollections();
      }

      /// <summary>
      /// Replaces both lists with new empty ones; used by the value constructors and by Initialize.
      /// </summary>
      private void CreateCollections()
      {
         SequenceSteps = new List<SequenceStepHyperReference>();
         Steps = new List<SequenceStepDefinition>();
      }
   }
}
