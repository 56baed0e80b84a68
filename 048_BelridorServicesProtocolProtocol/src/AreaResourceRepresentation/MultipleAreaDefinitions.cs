/*
 * A message body holding a list of area definitions, serialized as MultipleAreas with each entry
 * as an Area element. Both constructors and Initialize store an empty list in the base property
 * dictionary, so Areas starts non-null. Areas must stay non-null, because AreasSpecified, HasData
 * and Clone all dereference it. JSON leaves out the list when it is empty.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
    [XmlType(TypeName = "MultipleAreas")]
    [DataContract(Name = "MultipleAreas")]
    public class MultipleAreaDefinitions : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Chains to the dictionary constructor so the default path also creates the empty list.
        /// </summary>
        public MultipleAreaDefinitions() : this(null)
        {
        }

        public MultipleAreaDefinitions(PropertyValueDictionary values) : base(values)
        {
            CreateCollections();
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "Area")]
        public List<AreaDefinition> Areas
        {
            get { return GetValue<List<AreaDefinition>>(PropertyType.AreaDefinitions); }
            set { UpdateValue(PropertyType.AreaDefinitions, value); }
        }

        [XmlIgnore]
        public bool AreasSpecified
        {
            get { return Areas.Count != 0; }
        }

        [XmlIgnore]
        [DataMember(Name = "Areas", EmitDefaultValue = false)]
        public List<AreaDefinition> AreasForJsonSerialization
        {
            get
            {
                return AreasSpecified ? Areas : null;
            }
            set
            {
                Areas = value;
            }
        }

        public override bool HasData
        {
            get { return base.HasData || AreasSpecified; }
        }

        public override object Clone()
        {
            MultipleAreaDefinitions multipleAreaDefinitions = new MultipleAreaDefinitions();
            // Each definition is cloned into the new instance's own list, which its constructor
            // created.
            Areas.ForEach(areaDefinition => multipleAreaDefinitions.Areas.Add((AreaDefinition)areaDefinition.Clone()));
            return multipleAreaDefinitions;
        }

        protected override
            IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
                              {
                                  PropertyType.AreaDefinitions
                              };
        }

        protected override void Initialize()
        {
            base.Initialize();
            CreateCollections();
        }

        private void CreateCollections()
        {
            // Stores a new empty list, replacing any list already held in the dictionary.
            Areas = new List<AreaDefinition>();
        }
    }
}
