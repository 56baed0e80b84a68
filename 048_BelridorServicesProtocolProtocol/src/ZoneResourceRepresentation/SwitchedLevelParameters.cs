/*
 * Holds an optional switched level, kept in the base property store under the SwitchedLevel key.
 * The enum property is ignored by XmlSerializer. XML and JSON both go through
 * SwitchedLevelForXmlSerializer, which converts with ToIntegrationString and
 * ParseIntegrationString. A missing level becomes a null string, so the XML element is not written
 * and EmitDefaultValue = false drops the JSON member. A null or empty string read back clears the
 * level.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class SwitchedLevelParameters : PropertyValueObjectBase 
    {
        public SwitchedLevelParameters()
        {
        }

        public SwitchedLevelParameters(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// The cast on null picks the dictionary overload; a bare null would also match the
        /// SwitchedLevel? overload.
        /// </summary>
        public SwitchedLevelParameters(SwitchedLevel? switchedLevel)
            : this((PropertyValueDictionary)null)
        {
            this.SwitchedLevel = switchedLevel;
        }

        [XmlIgnore]
        public SwitchedLevel? SwitchedLevel
        {
            get { return GetValue<SwitchedLevel?>(PropertyType.SwitchedLevel); }
            set { this.UpdateValue(PropertyType.SwitchedLevel, value); }
        }

        [XmlElement(ElementName = ProtocolResourceTypeNames.SwitchedLevel)]
        [DataMember(Name = ProtocolResourceTypeNames.SwitchedLevel, EmitDefaultValue = false)]
        public string SwitchedLevelForXmlSerializer
        {
            get
            {
                // A null level gives null text, so no element or member is emitted.
                return this.SwitchedLevel != null
                           ? this.SwitchedLevel.Value.ToIntegrationString()
                           : null;
            }
            // Null or empty input clears the level; any other text is parsed into the enum.
            set { this.SwitchedLevel = string.IsNullOrEmpty(value) ? (SwitchedLevel?)null : value.ParseIntegrationString<SwitchedLevel>(); }
        }

        [XmlIgnore]
        public bool SwitchedLevelSerializerSpecified
        {
            // HasData uses this flag, so any non-null level counts as data.
            get { return this.SwitchedLevel != null; }
        }

        public override bool HasData
        {
            get { return base.HasData || SwitchedLevelSerializerSpecified; }
        }

        public override object Clone()
        {
            // The level is a nullable value type, so the clone receives a copy of it.
            return new SwitchedLevelParameters(this.SwitchedLevel);
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Only the SwitchedLevel key is accepted into the store.
            return new[] { PropertyType.SwitchedLevel };
        }
    }
}
