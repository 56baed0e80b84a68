/*
 * Holds a list of space-type definitions as one message body, keeping the list in the base
 * property store under the SpaceTypeDefinitions key. Both constructors put an empty list in place
 * when none was supplied, and Initialize puts an empty list in place, so the Specified check and
 * Clone can read Count and iterate without a null test.
 * XML output uses the SpaceTypes array, which is skipped when empty. JSON output uses the
 * ForJsonSerialization mirror, which hands back null for an empty list so the member is left out.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.SpaceTypeResourceRepresentation
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [XmlType(TypeName = "MultipleSpaceTypes")]
    [DataContract(Name = "MultipleSpaceTypes")]
    public class MultipleSpaceTypeDefinitions : PropertyValueObjectBase, ICommuniqueBody
    {
        public MultipleSpaceTypeDefinitions()
            : this(null)
        {
        }

        public MultipleSpaceTypeDefinitions(PropertyValueDictionary values)
            : base(values)
        {
            if (SpaceTypes == null)
            {
                CreateCollections();
            }
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "SpaceType")]
        public List<SpaceTypeDefinition> SpaceTypes
        {
            get { return GetValue<List<SpaceTypeDefinition>>(PropertyType.SpaceTypeDefinitions); }
            set { UpdateValue(PropertyType.SpaceTypeDefinitions, value); }
        }

        [XmlIgnore]
        public bool SpaceTypesSpecified
        {
            // Reads Count directly, so it relies on the list having been created. When this is
            // false, XmlSerializer omits the SpaceTypes array and HasData falls back to the base
            // result.
            get { return SpaceTypes.Count != 0; }
        }

        /// <summary>
        /// Used when serializing to JSON
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "SpaceTypes", EmitDefaultValue = false)]
        public List<SpaceTypeDefinition> SpaceTypesForJsonSerialization
        {
            get { return SpaceTypesSpecified ? SpaceTypes : null; }
            set { SpaceTypes = value; }
        }

        public override bool HasData
        {
            get
            {
                return base.HasData ||
                       SpaceTypesSpecified;
            }
        }

        public override object Clone()
        {
            var multipleSpaceTypes = new MultipleSpaceTypeDefinitions();
            // The copy starts with its own empty list, and each definition is added through
            // SpaceTypeDefinition.Clone in the original order, so edits to the copy's definitions
            // do not reach this instance.
            SpaceTypes.ForEach(spacetypeDefinition => multipleSpaceTypes.SpaceTypes.Add((SpaceTypeDefinition)spacetypeDefinition.Clone()));
            return multipleSpaceTypes;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
                       {
                           PropertyType.SpaceTypeDefinitions,
                       };
        }

        protected override void Initialize()
        {
            base.Initialize();

            CreateCollections();
        }

        private void CreateCollections()
        {
            SpaceTypes = new List<SpaceTypeDefinition>();
        }
    }
}
