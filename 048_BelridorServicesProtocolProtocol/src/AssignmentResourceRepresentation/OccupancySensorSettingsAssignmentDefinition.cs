/*
 * Pairs an assignment with a nested OccupancySensorSettingsDefinition. The assignment's href,
 * parent and assignable resource come from AssignmentLevelBase. The nested settings are kept under
 * their own PropertyType key. They are written as an XML element, and as the JSON member
 * "OccupancySensorSettings", only when they are not null. Clone copies each reference part by
 * calling that part's own Clone. GetAllowablePropertyTypes extends the base key list with the
 * nested settings key.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.AssignableResourceResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    /// <remarks/>
    [XmlType("OccupancySensorSettingsAssignment")]
    [DataContract(Name = "OccupancySensorSettingsAssignment")]
    public class OccupancySensorSettingsAssignmentDefinition : AssignmentLevelBase
    {
        /// <remarks/>
        public OccupancySensorSettingsAssignmentDefinition()
        {
        }

        /// <remarks/>
        public OccupancySensorSettingsAssignmentDefinition(PropertyValueDictionary values) : base(values)
        {
        }

        /// <remarks/>
        public OccupancySensorSettingsAssignmentDefinition(string href, SharedHyperReference parent, AssignableResourceHyperReference assignableResource, OccupancySensorSettingsDefinition occupancySensorSettings) : base(href, parent, assignableResource)
        {
            // The nested settings are stored as given, with no copy, so later changes to that
            // object show through this one.
            OccupancySensorSettings = occupancySensorSettings;
        }

        /// <remarks/>
        [XmlElement]
        public OccupancySensorSettingsDefinition OccupancySensorSettings
        {
            get { return GetValue<OccupancySensorSettingsDefinition>(PropertyType.OccupancySensorSettingsDefinition); }
            set { UpdateValue(PropertyType.OccupancySensorSettingsDefinition, value); }
        }

        /// <remarks/>
        [XmlIgnore]
        public bool OccupancySensorSettingsSpecified => OccupancySensorSettings != null;

        /// <remarks/>
        [XmlIgnore]
        [DataMember(Name = "OccupancySensorSettings", EmitDefaultValue = false)]
        public OccupancySensorSettingsDefinition OccupancySensorSettingsForJsonSerialization
        {
            // Null makes EmitDefaultValue = false drop the member from JSON.
            get { return OccupancySensorSettingsSpecified ? OccupancySensorSettings : null; }
            set { OccupancySensorSettings = value; }
        }

        /// <inheritdoc />
        public override bool HasData
        {
            // Does not look inside the nested settings. Attaching any non-null
            // OccupancySensorSettingsDefinition makes this true.
            get { return base.HasData || OccupancySensorSettingsSpecified; }
        }

        /// <inheritdoc />
        public override object Clone()
        {
            // The ?. operator keeps absent parts null instead of calling Clone on them. Parent,
            // AssignableResource and the nested settings each use their own Clone.
            return new OccupancySensorSettingsAssignmentDefinition
            {
                Href = (string)Href?.Clone(),
                Parent = (SharedHyperReference)Parent?.Clone(),
                AssignableResource = (AssignableResourceHyperReference)AssignableResource?.Clone(),
                OccupancySensorSettings = (OccupancySensorSettingsDefinition)OccupancySensorSettings?.Clone()
            };
        }

        /// <inheritdoc />
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Returns the base key list plus the one key for the nested settings.
            return base.GetAllowablePropertyTypes().Concat(
                new[]
                {
                    PropertyType.OccupancySensorSettingsDefinition
                });
        }
    }
}
