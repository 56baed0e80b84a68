/*
 * Links to one sequence by the base type's Id, Name and Href plus an optional sequence type under
 * the SequenceType key. The type is held as a nullable enum for code and exposed as one string
 * that serves as both the XML attribute and the JSON member, produced and parsed by
 * EnumExtensions.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.SequenceResourceRepresentation
{
   using System.Collections.Generic;
   using System.Linq;
   using System.Runtime.Serialization;
   using System.Xml.Serialization;
   using Belridor.Core.Utils;

   [DataContract(Name = "Sequence")]
   [XmlType]
   public class SequenceHyperReference : IdHyperReferenceBase
   {
      public SequenceHyperReference()
      {}

      public SequenceHyperReference(PropertyValueDictionary values)
         : base(values)
      {}

      public SequenceHyperReference(int? id, string name, string href, SequenceType? sequenceType)
      {
         Id = id;
         Name = name;
         Href = href;
         SequenceType = sequenceType;
      }

      [XmlIgnore]
      public SequenceType? SequenceType
      {
         get { return GetValue<SequenceType?>(PropertyType.SequenceType); }
         set { UpdateValue(PropertyType.SequenceType, value); }
      }

      [XmlAttribute(AttributeName = "SequenceType")]
      [DataMember(Name = "SequenceType", EmitDefaultValue = false)]
      public string SequenceTypeForSerialization
      {
         get
         {
            // A null type gives a null string, so XmlSerializer skips the attribute and the JSON
            // writer, with EmitDefaultValue=false, skips the member.
            return !SequenceType.HasValue ? null : EnumExtensions.ToIntegrationString(SequenceType.Value);
         }
         set
         {
            // Null and empty input both clear the type without reaching the parser.
            if (string.IsNullOrEmpty(value))
               SequenceType = null;
            else
               SequenceType = EnumExtensions.ParseIntegrationString<SequenceType>(value);
         }
      }

      public override object Clone()
      {
         // Id and SequenceType are copied as values; Name and Href go through string Clone when
         // not null.
         return new SequenceHyperReference(Id,
                                           Name == null ? null : (string)Name.Clone(),
                                           Href == null ? null : (string)Href.Clone(),
                                           SequenceType);
      }

      protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
      {
         return base.GetAllowablePropertyTypes().Concat(new[]
                                                        {
                                                           PropertyType.SequenceType
                                                        });
      }
   }
}
