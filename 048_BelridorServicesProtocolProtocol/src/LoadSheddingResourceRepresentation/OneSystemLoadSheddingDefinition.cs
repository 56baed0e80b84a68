/*
 * Wraps a single system-wide load-shedding definition as a message body, kept in the base
 * property-value store under PropertyType.SystemLoadSheddingDefinition. The wrapped definition is
 * emitted to XML and JSON only when it exists and its own HasData is true. This wrapper therefore
 * reports data only if the base does or the inner definition holds something, and Clone copies the
 * inner definition rather than sharing it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.LoadSheddingResourceRepresentation
{
    [XmlType(TypeName = "OneSystemLoadShedding")]
    [DataContract(Name = "OneSystemLoadShedding")]
    public class OneSystemLoadSheddingDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneSystemLoadSheddingDefinition()
        {

        }

        public OneSystemLoadSheddingDefinition(PropertyValueDictionary values)
            : base(values)
        {

        }

        /// <summary>
        /// Does not chain to the dictionary constructor. The given definition, possibly null, is
        /// stored through the setter.
        /// </summary>
        public OneSystemLoadSheddingDefinition(SystemLoadSheddingDefinition systemLoadSheddingDefinition)
        {
            SystemLoadShedding = systemLoadSheddingDefinition;
        }

        [XmlElement]
        public SystemLoadSheddingDefinition SystemLoadShedding
        {
            get
            {
                return GetValue<SystemLoadSheddingDefinition>(PropertyType.SystemLoadSheddingDefinition);
            }
            set
            {
                UpdateValue(PropertyType.SystemLoadSheddingDefinition, value);
            }
        }

        [XmlIgnore]
        public bool SystemLoadSheddingSpecified
        {
            get
            {
                // Parsed as (SystemLoadShedding == null) == false, so HasData is only called on a
                // present definition. A present but empty definition still counts as unspecified
                // and is left out of the output.
                return
                    SystemLoadShedding == null == false &&
                    SystemLoadShedding.HasData;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "SystemLoadShedding", EmitDefaultValue = false)]
        public SystemLoadSheddingDefinition SystemLoadSheddingForJsonSerializer
        {
            get
            {
                return SystemLoadSheddingSpecified ? SystemLoadShedding : null;
            }
            set
            {
                SystemLoadShedding = value;
            }
        }

        public override bool HasData
        {
            get
            {
                return
                    base.HasData ||
                    SystemLoadSheddingSpecified;
            }
        }

        /// <summary>
        /// The inner definition is cloned through its own Clone when present, and otherwise the
        /// copy gets null.
        /// </summary>
        public override object Clone()
        {
            return new OneSystemLoadSheddingDefinition(
                SystemLoadShedding == null ? null : (SystemLoadSheddingDefinition)SystemLoadShedding.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
                       {
                           PropertyType.SystemLoadSheddingDefinition,
                       };
        }
    }
}
