/*
 * Wraps one OccupancySettingsDefinition as an ICommuniqueBody message body, stored under
 * PropertyType.OccupancySettingsDefinition. The inner settings are written as an OccupancySettings
 * element in XML and a JSON member of that name only when they hold data. Because the inner
 * HasData includes the href, settings carrying only an href are still written.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    [DataContract(Name = "OneOccupancySettings")]
    [XmlType(TypeName = "OneOccupancySettings")]
    public class OneOccupancySettingsDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneOccupancySettingsDefinition()
        {
        }

        public OneOccupancySettingsDefinition(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Stores the given settings through the OccupancySettings setter, under the key the getter
        /// reads.
        /// </summary>
        public OneOccupancySettingsDefinition(OccupancySettingsDefinition occupancySettingsDefinition)
        {
            this.OccupancySettings = occupancySettingsDefinition;
        }
        #region properties

        [XmlElement]
        public OccupancySettingsDefinition OccupancySettings
        {
            get
            {
                return GetValue<OccupancySettingsDefinition>(PropertyType.OccupancySettingsDefinition);
            }
            set
            {
                UpdateValue(PropertyType.OccupancySettingsDefinition, value);
            }
        }

        /// <summary>
        /// Needs non-null settings whose HasData is true. For example, settings with only an empty
        /// OccupancyMode count as empty and are omitted, while settings with
        /// PresetAssignmentUnsupported = false are written.
        /// </summary>
        [XmlIgnore]
        public bool OccupancySettingsSpecified
        {
            get
            {
                return this.OccupancySettings != null && this.OccupancySettings.HasData;
            }
        }

        /// <summary>
        /// Hands JSON the settings only when OccupancySettingsSpecified holds; otherwise it returns
        /// null, which EmitDefaultValue = false drops.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "OccupancySettings", EmitDefaultValue = false)]
        public OccupancySettingsDefinition OccupancySettingsForJsonSerializer
        {
            get
            {
                return this.OccupancySettingsSpecified ? this.OccupancySettings : null;
            }
            set
            {
                this.OccupancySettings = value;
            }
        }
        #endregion properties

        /// <summary>
        /// True when the base reports data or the wrapped settings have data.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return base.HasData
                    || OccupancySettingsSpecified
                    ;
            }
        }

        /// <summary>
        /// Copies through OccupancySettingsDefinition.Clone, which rebuilds every nested value;
        /// null stays null.
        /// </summary>
        public override object Clone()
        {
            return new OneOccupancySettingsDefinition(
                this.OccupancySettings == null ? null : (OccupancySettingsDefinition)this.OccupancySettings.Clone());
        }
        /// <summary>
        /// Only the settings key; nothing from the base class list is added.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
            {
                PropertyType.OccupancySettingsDefinition
            };
        }
        
    }
}
