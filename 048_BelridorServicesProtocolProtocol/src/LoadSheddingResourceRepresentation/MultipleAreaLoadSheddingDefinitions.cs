/*
 * Wraps a list of area load-shedding settings as a message body, kept in the base property-value
 * store under PropertyType.AreaLoadSheddingDefinitions. Both constructors end with an empty list,
 * since the parameterless one chains to the dictionary one. The Initialize override likewise sets
 * a fresh empty list after the base has initialized. An empty list is treated as absent: it
 * produces no JSON member, no XML array and no contribution to HasData.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.LoadSheddingResourceRepresentation
{
    [XmlType(TypeName = "MultipleAreaLoadSheddings")]
    [DataContract(Name = "MultipleAreaLoadSheddings")]
    public class MultipleAreaLoadSheddingDefinitions : PropertyValueObjectBase, ICommuniqueBody
    {
        public MultipleAreaLoadSheddingDefinitions()
            : this(null)
        {
        }

        public MultipleAreaLoadSheddingDefinitions(PropertyValueDictionary values)
            : base(values)
        {
            CreateCollections();
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "AreaLoadShedding")]
        public List<AreaLoadSheddingDefinition> AreaLoadSheddings
        {
            get
            {
                return GetValue<List<AreaLoadSheddingDefinition>>(PropertyType.AreaLoadSheddingDefinitions);
            }
            set
            {
                UpdateValue(PropertyType.AreaLoadSheddingDefinitions, value);
            }
        }

        [XmlIgnore]
        public bool AreaLoadSheddingsSpecified
        {
            get
            {
                // Count is read without a null check, so this depends on the non-null list the
                // constructors set. XmlSerializer uses the flag to skip an empty array.
                return AreaLoadSheddings.Count > 0;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "AreaLoadSheddings", EmitDefaultValue = false)]
        public List<AreaLoadSheddingDefinition> AreasForJsonSerialization
        {
            get
            {
                return AreaLoadSheddingsSpecified ? AreaLoadSheddings : null;
            }
            set
            {
                AreaLoadSheddings = value;
            }
        }

        public override bool HasData
        {
            get
            {
                return base.HasData || AreaLoadSheddingsSpecified;
            }
        }

        /// <summary>
        /// The new instance already owns an empty list from its constructor. Each source entry is
        /// cloned and appended in the same order, so two entries give a copy holding two fresh
        /// clones.
        /// </summary>
        public override object Clone()
        {
            var multipleAreaLoadSheddingDefinitions = new MultipleAreaLoadSheddingDefinitions();
            AreaLoadSheddings.ForEach(areaLoadSheddingDefinition => multipleAreaLoadSheddingDefinitions.AreaLoadSheddings.Add(
                (AreaLoadSheddingDefinition) areaLoadSheddingDefinition.Clone()));
            return multipleAreaLoadSheddingDefinitions;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
                       {
                           PropertyType.AreaLoadSheddingDefinitions,
                       };
        }

        protected override void Initialize()
        {
            base.Initialize();
            CreateCollections();
        }

        private void CreateCollections()
        {
            AreaLoadSheddings = new List<AreaLoadSheddingDefinition>();
        }
    }
}
