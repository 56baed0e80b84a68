/*
 * Base for the occupancy-settings types: holds just the href, stored through GetValue and
 * UpdateValue under PropertyType.Href and written as an XML href attribute and a JSON href member.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    [DataContract(Name = "OccupancySettings")]
    [XmlType]
    public class OccupancySettingsHyperReference : PropertyValueObjectBase
    {
        // this constructor is for serialization purpose
        public OccupancySettingsHyperReference()
        {
        }
        public OccupancySettingsHyperReference(PropertyValueDictionary values) : base(values)
        {
        }

        public OccupancySettingsHyperReference(string href) 
        {
            this.Href = href;
        }
        #region properties

        [XmlAttribute(AttributeName = "href")]
        public string Href
        {
            get
            {
                return GetValue<string>(PropertyType.Href);
            }
            set
            {
                UpdateValue(PropertyType.Href, value);
            }
        }

        [XmlIgnore]
        public bool HrefSpecified
        {
            get
            {
                // An empty href counts as absent: it is left out of XML and JSON and adds nothing
                // to HasData.
                return !string.IsNullOrEmpty(this.Href);
            }
        }

        [XmlIgnore]
        [DataMember(Name = "href", EmitDefaultValue = false)]
        public string HrefForJsonSerializer
        {
            get
            {
                return this.HrefSpecified ? this.Href : null;
            }
            set
            {
                this.Href = value;
            }
        }

        #endregion properties

        public override bool HasData
        {
            get
            {
                return base.HasData
                    || HrefSpecified
                    ;
            }
        }

        /// <summary>
        /// Copies only Href; string.Clone hands back the same instance, which is enough for an
        /// immutable string.
        /// </summary>
        public override object Clone()
        {
            return new OccupancySettingsHyperReference(
                this.Href == null ? null : (string)this.Href.Clone());
        }

        
        /// <summary>
        /// Lists only Href, without anything from the base; OccupancySettingsDefinition appends its
        /// own keys to this list.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
            {
                PropertyType.Href
            };
        }
        
    }
}
