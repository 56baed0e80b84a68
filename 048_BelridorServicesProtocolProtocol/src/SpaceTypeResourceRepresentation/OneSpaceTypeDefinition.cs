/*
 * Wraps one space-type definition as a message body, kept under the SpaceTypeDefinition key. A
 * definition counts as present only when it is non-null and holds data. That single test controls
 * the XML element, the JSON SpaceType member and HasData. Clone passes the nested definition's own
 * Clone to the wrapping constructor.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.SpaceTypeResourceRepresentation
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [XmlType(TypeName = "OneSpaceType")]
    [DataContract(Name = "OneSpaceType")]
    public class OneSpaceTypeDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneSpaceTypeDefinition()
        {
        }

        public OneSpaceTypeDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        public OneSpaceTypeDefinition(SpaceTypeDefinition spacetypeDefinition)
        {
            SpaceType = spacetypeDefinition;
        }

        [XmlElement]
        public SpaceTypeDefinition SpaceType
        {
            get { return GetValue<SpaceTypeDefinition>(PropertyType.SpaceTypeDefinition); }
            set { UpdateValue(PropertyType.SpaceTypeDefinition, value); }
        }

        [XmlIgnore]
        public bool SpaceTypeSpecified
        {
            // A definition object with no areas, no trims, no colour data and no base data counts
            // as absent here, just like null.
            get { return SpaceType != null && SpaceType.HasData; }
        }

        /// <summary>
        /// Used when serializing to JSON
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "SpaceType", EmitDefaultValue = false)]
        public SpaceTypeDefinition SpaceTypeForJsonSerializer
        {
            // Returning null lets EmitDefaultValue=false drop the SpaceType member from the JSON.
            get { return SpaceTypeSpecified ? SpaceType : null; }
            set { SpaceType = value; }
        }
        public override bool HasData
        {
            get
            {
                return base.HasData ||
                       SpaceTypeSpecified;
            }
        }

        public override object Clone()
        {
            // Null stays null, so cloning an empty wrapper gives another empty wrapper.
            return new OneSpaceTypeDefinition(SpaceType == null ? null : (SpaceTypeDefinition)SpaceType.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
                       {
                           PropertyType.SpaceTypeDefinition,
                       };
        }
    }
}
