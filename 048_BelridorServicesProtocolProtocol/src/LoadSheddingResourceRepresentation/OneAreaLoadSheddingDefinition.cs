/*
 * Wraps a single area load-shedding definition as a message body, kept in the base property-value
 * store under PropertyType.AreaLoadSheddingDefinition. The inner object is written to XML and JSON
 * only when it is present and reports data of its own. An empty wrapped definition therefore
 * vanishes from the output and leaves this wrapper's HasData to the base alone.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.LoadSheddingResourceRepresentation
{
    [XmlType(TypeName = "OneAreaLoadShedding")]
    [DataContract(Name = "OneAreaLoadShedding")]
    public class OneAreaLoadSheddingDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneAreaLoadSheddingDefinition()
        {

        }

        public OneAreaLoadSheddingDefinition(PropertyValueDictionary values)
            : base(values)
        {

        }

        /// <summary>
        /// Skips the dictionary constructor and stores the given definition through the setter,
        /// null included.
        /// </summary>
        public OneAreaLoadSheddingDefinition(AreaLoadSheddingDefinition areaLoadSheddingDefinition)
        {
            AreaLoadShedding = areaLoadSheddingDefinition;
        }

        [XmlElement]
        public AreaLoadSheddingDefinition AreaLoadShedding
        {
            get
            {
                return GetValue<AreaLoadSheddingDefinition>(PropertyType.AreaLoadSheddingDefinition);
            }
            set
            {
                UpdateValue(PropertyType.AreaLoadSheddingDefinition, value);
            }
        }

        [XmlIgnore]
        public bool AreaLoadSheddingSpecified
        {
            get
            {
                // This parses as (AreaLoadShedding == null) == false, and the && stops before
                // HasData on null. XmlSerializer reads this flag to skip the element, and the JSON
                // property below returns null in the same case.
                return
                AreaLoadShedding == null == false &&
                AreaLoadShedding.HasData;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "AreaLoadShedding", EmitDefaultValue = false)]
        public AreaLoadSheddingDefinition AreaLoadSheddingForJsonSerializer
        {
            get
            {
                return AreaLoadSheddingSpecified ? AreaLoadShedding : null;
            }
            set
            {
                AreaLoadShedding = value;
            }
        }

        public override bool HasData
        {
            get
            {
                return
                    base.HasData ||
                    AreaLoadSheddingSpecified;
            }
        }

        /// <summary>
        /// This is a deep copy: the inner definition is cloned rather than shared, and null stays
        /// null.
        /// </summary>
        public override object Clone()
        {
            return new OneAreaLoadSheddingDefinition(
                AreaLoadShedding == null ? null : (AreaLoadSheddingDefinition) AreaLoadShedding.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
                       {
                           PropertyType.AreaLoadSheddingDefinition,
                       };
        }
    }
}
