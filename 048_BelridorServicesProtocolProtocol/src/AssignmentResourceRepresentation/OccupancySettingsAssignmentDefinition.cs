/*
 * Pairs an assignment with a nested OccupancySettingsDefinition. The assignment's href, parent and
 * assignable resource come from AssignmentLevelBase. The nested settings are kept under their own
 * PropertyType key. They are written as an XML element, and as the JSON member
 * "OccupancySettings", only when they are not null. Clone rebuilds the object by calling Clone on
 * each reference part, and GetAllowablePropertyTypes adds the nested key to the base list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.AssignableResourceResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    /// <remarks/>
    [XmlType("OccupancySettingsAssignment")]
    [DataContract(Name = "OccupancySettingsAssignment")]
    public class OccupancySettingsAssignmentDefinition : AssignmentLevelBase
    {
        /// <remarks/>
        public OccupancySettingsAssignmentDefinition()
        {
        }

        /// <remarks/>
        public OccupancySettingsAssignmentDefinition(PropertyValueDictionary values) : base(values)
        {
        }

        /// <remarks/>
        public OccupancySettingsAssignmentDefinition(string href, SharedHyperReference parent, AssignableResourceHyperReference assignableResource, OccupancySettingsDefinition occupancySettings) : base(href, parent, assignableResource)
        {
            // The settings object is stored as given, with no copy.
            OccupancySettings = occupancySettings;
        }

        /// <remarks/>
        [XmlElement]
        public OccupancySettingsDefinition OccupancySettings
        {
            get { return GetValue<OccupancySettingsDefinition>(PropertyType.OccupancySettingsDefinition); }
            set { UpdateValue(PropertyType.OccupancySettingsDefinition, value); }
        }

        /// <remarks/>
        [XmlIgnore]
        public bool OccupancySettingsSpecified => OccupancySettings != null;

        /// <remarks/>
        [XmlIgnore]
        [DataMember(Name = "OccupancySettings", EmitDefaultValue = false)]
        public OccupancySettingsDefinition OccupancySettingsForJsonSerialization
        {
            // Null makes EmitDefaultValue = false drop the member.
            get { return OccupancySettingsSpecified ? OccupancySettings : null; }
            set { OccupancySettings = value; }
        }

        /// <inheritdoc />
        public override bool HasData
        {
            // Does not look inside the nested settings, so any non-null value makes this true.
            get { return base.HasData || OccupancySettingsSpecified; }
        }

        /// <inheritdoc />
        public override object Clone()
        {
            // The ?. operator keeps missing parts null. Each reference part is copied through its
            // own Clone.
            return new OccupancySettingsAssignmentDefinition
            {
                Href = (string)Href?.Clone(),
                Parent = (SharedHyperReference)Parent?.Clone(),
                AssignableResource = (AssignableResourceHyperReference)AssignableResource?.Clone(),
                OccupancySettings = (OccupancySettingsDefinition)OccupancySettings?.Clone()
            };
        }

        /// <inheritdoc />
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Returns the base key list plus one.
            return base.GetAllowablePropertyTypes().Concat(
                new[]
                {
                    PropertyType.OccupancySettingsDefinition
                });
        }
    }
}
