/*
 * Wraps a list of zone-type-group load-shedding settings as a message body, kept in the base
 * property-value store under PropertyType.ZoneTypeGroupLoadSheddings. Construction always leaves a
 * non-null empty list, because the parameterless constructor chains to the dictionary one, which
 * creates it. The Initialize override then resets it after the base runs. An empty list produces
 * no XML array, no JSON member and no contribution to HasData.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.LoadSheddingResourceRepresentation
{
    [XmlType(TypeName = "MultipleZoneTypeGroupLoadSheddingDefinition")]
    [DataContract(Name = "MultipleZoneTypeGroupLoadSheddingDefinition")]
    public class MultipleZoneTypeGroupLoadSheddingDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        public MultipleZoneTypeGroupLoadSheddingDefinition()
            : this(null)
        {
        }

        public MultipleZoneTypeGroupLoadSheddingDefinition(PropertyValueDictionary values)
            : base(values)
        {
            CreateCollections();
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "ZoneTypeGroupLoadShedding")]
        public List<ZoneTypeGroupLoadSheddingDefinition> ZoneTypeGroupLoadSheddings
        {
            get
            {
                return GetValue<List<ZoneTypeGroupLoadSheddingDefinition>>(PropertyType.ZoneTypeGroupLoadSheddings);
            }
            set
            {
                UpdateValue(PropertyType.ZoneTypeGroupLoadSheddings, value);
            }
        }

        [XmlIgnore]
        public bool ZoneTypeGroupLoadSheddingsSpecified
        {
            get
            {
                // Count is read directly, so the list must be non-null, which the constructors and
                // Initialize ensure. An empty list makes XmlSerializer skip the array, and the
                // JSON property below returns null.
                return ZoneTypeGroupLoadSheddings.Count > 0;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "ZoneTypeGroupLoadSheddings", EmitDefaultValue = false)]
        public List<ZoneTypeGroupLoadSheddingDefinition> ZoneTypeGroupLoadSheddingsForJsonSerialization
        {
            get
            {
                return ZoneTypeGroupLoadSheddingsSpecified ? ZoneTypeGroupLoadSheddings : null;
            }
            set
            {
                ZoneTypeGroupLoadSheddings = value;
            }
        }

        public override bool HasData
        {
            get
            {
                return base.HasData || ZoneTypeGroupLoadSheddingsSpecified;
            }
        }

        /// <summary>
        /// Builds the copy through the parameterless constructor, which chains to the dictionary
        /// one and so starts with an empty list. Each entry is then cloned and appended in order,
        /// leaving the source list untouched.
        /// </summary>
        public override object Clone()
        {
            var multipleZoneTypeGroupLoadSheddingDefinition = new MultipleZoneTypeGroupLoadSheddingDefinition();
            ZoneTypeGroupLoadSheddings.ForEach(zoneTypeGroupLoadSheddingDefinition => multipleZoneTypeGroupLoadSheddingDefinition.ZoneTypeGroupLoadSheddings.Add(
                (ZoneTypeGroupLoadSheddingDefinition)zoneTypeGroupLoadSheddingDefinition.Clone()));
            return multipleZoneTypeGroupLoadSheddingDefinition;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
                       {
                           PropertyType.ZoneTypeGroupLoadSheddings,
                       };
        }

        /// <summary>
        /// Calls the base first, then sets a new empty list, so after Initialize the list is empty
        /// and non-null.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            CreateCollections();
        }

        private void CreateCollections()
        {
            ZoneTypeGroupLoadSheddings = new List<ZoneTypeGroupLoadSheddingDefinition>();
        }
    }
}
