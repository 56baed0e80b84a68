/*
 * Wraps a single alert configuration as a message body, kept under one key of the base property
 * dictionary. The configuration counts as present only when it is non-null and reports data. XML
 * uses that check through the Specified pattern, and JSON through a property that returns null
 * otherwise, so an empty configuration is left out of both.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ProjectResourceRepresentation
{
    [XmlType(TypeName = "OneAlertConfiguration")]
    [DataContract(Name = "OneAlertConfiguration")]
    public class OneAlertConfigurationDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneAlertConfigurationDefinition()
        {   
        }

        public OneAlertConfigurationDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Sets the configuration through the same setter as the property, so it is stored under
        /// the AlertConfigurationDefinition key.
        /// </summary>
        public OneAlertConfigurationDefinition(AlertConfigurationDefinition AlertConfigurationDefinition)
        {
            AlertConfiguration = AlertConfigurationDefinition;
        }

        [XmlElement]
        public AlertConfigurationDefinition AlertConfiguration
        {
            get { return GetValue<AlertConfigurationDefinition>(PropertyType.AlertConfigurationDefinition); }
            set { UpdateValue(PropertyType.AlertConfigurationDefinition, value); }
        }

        [XmlIgnore]
        public bool AlertConfigurationSpecified
        {
            get { return AlertConfiguration != null && AlertConfiguration.HasData; }
        }

        /// <summary>
        /// Returns null unless the configuration has data, and EmitDefaultValue false then omits
        /// the member; the setter writes a deserialized value straight through.
        /// </summary>
        [XmlIgnore, DataMember(Name = "AlertConfiguration", EmitDefaultValue = false)]
        public AlertConfigurationDefinition AlertConfigurationForJsonSerializer
        {
            get
            {
                if (AlertConfigurationSpecified)
                {
                    return AlertConfiguration;
                }
                return null;
            }
            set { AlertConfiguration = value; }
        }
        
        public override bool HasData
        {
            get
            {
                return base.HasData || AlertConfigurationSpecified;
            }
        }

        /// <summary>
        /// Copies the configuration with its own Clone, or passes null when there is none.
        /// </summary>
        public override object Clone()
        {
            return new OneAlertConfigurationDefinition(AlertConfiguration == null ? null : (AlertConfigurationDefinition)AlertConfiguration.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] {PropertyType.AlertConfigurationDefinition};
        }
    }
}
