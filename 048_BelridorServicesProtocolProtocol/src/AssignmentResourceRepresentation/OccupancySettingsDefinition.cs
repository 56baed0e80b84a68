/*
 * Carries an occupancy-settings resource: occupied and unoccupied level settings, a mode, an
 * enabled state, Follows and Parent references and a preset-assignment flag, added to the href
 * from OccupancySettingsHyperReference. Each property reads and writes only through the base
 * GetValue and UpdateValue calls, keyed by a PropertyType. Each value is exposed twice. One is an
 * XmlSerializer-facing property whose ...Specified flag decides whether the element is written.
 * The other is a DataMember property for data-contract JSON that returns null when the value is
 * absent, so EmitDefaultValue = false omits it. HasData, Clone and GetAllowablePropertyTypes each
 * cover the same seven keys.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    /// <summary>
    /// Shares the data-contract name OccupancySettings with its base class
    /// OccupancySettingsHyperReference, while the XML type name is set explicitly here.
    /// </summary>
    [DataContract(Name = "OccupancySettings")]
    [XmlType(TypeName = "OccupancySettings")]
    public class OccupancySettingsDefinition : OccupancySettingsHyperReference
    {
        public OccupancySettingsDefinition()
        {
        }
        /// <summary>
        /// Hands a ready PropertyValueDictionary straight to the base, so the values arrive without
        /// passing through this class's property setters.
        /// </summary>
        public OccupancySettingsDefinition(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Used by Clone. The base constructor sets href first, then every other argument goes
        /// through its property setter and so through UpdateValue.
        /// </summary>
        public OccupancySettingsDefinition(
            string href,
            OccupancyLevelSettingsDefinition occupied,
            OccupancyLevelSettingsDefinition unoccupied,
            string occupancyMode,
            EnabledState? enabledState,
            SharedHyperReference follows,
            SharedHyperReference parent,
            bool? presetAssignmentUnsupported) : base(href)
        {
            this.Occupied = occupied;
            this.Unoccupied = unoccupied;
            this.OccupancyMode = occupancyMode;
            this.EnabledState = enabledState;
            this.Follows = follows;
            this.Parent = parent;
            this.PresetAssignmentUnsupported = presetAssignmentUnsupported;
        }
        #region propreties

        [XmlElement]
        public OccupancyLevelSettingsDefinition Occupied
        {
            get
            {
                return GetValue<OccupancyLevelSettingsDefinition>(PropertyType.Occupied);
            }
            set
            {
                UpdateValue(PropertyType.Occupied, value);
            }
        }

        /// <summary>
        /// XmlSerializer treats a public bool named after a property plus Specified as that
        /// property's presence flag, so Occupied is written to XML only when it is not null.
        /// </summary>
        [XmlIgnore]
        public bool OccupiedSpecified
        {
            get
            {
                return this.Occupied != null;
            }
        }

        /// <summary>
        /// JSON face of Occupied. Because OccupiedSpecified is only a null test, the getter returns
        /// the same value as Occupied, and EmitDefaultValue = false leaves the member out when it
        /// is null.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Occupied", EmitDefaultValue = false)]
        public OccupancyLevelSettingsDefinition OccupiedForJsonSerialization
        {
            get
            {
                return this.OccupiedSpecified ? this.Occupied : null;
            }
            set
            {
                this.Occupied = value;
            }
        }


        [XmlElement]
        public OccupancyLevelSettingsDefinition Unoccupied
        {
            get
            {
                return GetValue<OccupancyLevelSettingsDefinition>(PropertyType.Unoccupied);
            }
            set
            {
                UpdateValue(PropertyType.Unoccupied, value);
            }
        }

        [XmlIgnore]
        public bool UnoccupiedSpecified
        {
            get
            {
                return this.Unoccupied != null;
            }
        }
        [XmlIgnore]
        [DataMember(Name = "Unoccupied", EmitDefaultValue = false)]
        public OccupancyLevelSettingsDefinition UnoccupiedForJsonSerialization
        {
            get
            {
                return this.UnoccupiedSpecified ? this.Unoccupied : null;
            }
            set
            {
                this.Unoccupied = value;
            }
        }

        [XmlElement]
        public string OccupancyMode
        {
            get
            {
                return GetValue<string>(PropertyType.OccupancyMode);
            }
            set
            {
                UpdateValue(PropertyType.OccupancyMode, value);
            }
        }
        [XmlIgnore]
        public bool OccupancyModeSpecified
        {
            get
            {
                // An empty mode counts as absent, not only a null one: both the XML element and
                // the JSON member are omitted and the mode adds nothing to HasData.
                return !string.IsNullOrEmpty(this.OccupancyMode);
            }
        }
        [XmlIgnore]
        [DataMember(Name = "OccupancyMode", EmitDefaultValue = false)]
        public string OccupancyModeForJsonSerializer
        {
            get
            {
                return this.OccupancyModeSpecified ? this.OccupancyMode : null;
            }
            set
            {
                this.OccupancyMode = value;
            }
        }

        /// <summary>
        /// Hidden from XmlSerializer; the enum travels in both XML and JSON as the string form in
        /// EnabledStateForSerialization.
        /// </summary>
        [XmlIgnore]
        public EnabledState? EnabledState
        {
            get
            {
                return GetValue<EnabledState?>(PropertyType.EnabledState);
            }
            set
            {
                UpdateValue(PropertyType.EnabledState, value);
            }
        }

        [XmlIgnore]
        public bool EnabledStateSpecified
        {
            get
            {
                // The expression reduces to EnabledState.HasValue.
                return this.EnabledState.HasValue == true ? this.EnabledState.HasValue : false;
            }
        }

        /// <summary>
        /// String form of EnabledState for both serializers, converted with the ToIntegrationString
        /// and ParseIntegrationString extensions. A null state yields null, which XmlSerializer
        /// leaves out by default and EmitDefaultValue = false leaves out of JSON. On read, a null
        /// or empty string clears the state instead of being parsed.
        /// </summary>
        [XmlElement(ElementName = "EnabledState")]
        [DataMember(Name = "EnabledState", EmitDefaultValue = false)]
        /// <summary>
        /// This property is for serialization/deserialization purpose only, don't use it to get/set value,
        /// use EnabledState property instead.
        /// </summary>
        public string EnabledStateForSerialization
        {
            get
            {
                if (EnabledState == null)
                {
                    return null;
                }

                return this.EnabledState.Value.ToIntegrationString();
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.EnabledState = null;
                }
                else
                {
                    this.EnabledState = value.ParseIntegrationString<EnabledState>();
                }
            }
        }

        [XmlElement]
        public SharedHyperReference Follows
        {
            get
            {
                return GetValue<SharedHyperReference>(PropertyType.Follows);
            }
            set
            {
                UpdateValue(PropertyType.Follows, value);
            }
        }
        /// <summary>
        /// Follows and Parent use the same null-test presence pattern as Occupied.
        /// </summary>
        [XmlIgnore]
        public bool FollowsSpecified
        {
            get
            {
                return this.Follows != null;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "Follows", EmitDefaultValue = false)]
        public SharedHyperReference FollowsForJsonSerialization
        {
            get
            {
                return this.FollowsSpecified ? this.Follows : null;
            }
            set
            {
                this.Follows = value;
            }
        }

        [XmlElement]
        public SharedHyperReference Parent
        {
            get
            {
                return GetValue<SharedHyperReference>(PropertyType.Parent);
            }
            set
            {
                UpdateValue(PropertyType.Parent, value);
            }
        }
        [XmlIgnore]
        public bool ParentSpecified
        {
            get
            {
                return this.Parent != null;
            }
        }
        [XmlIgnore]
        [DataMember(Name = "Parent", EmitDefaultValue = false)]
        public SharedHyperReference ParentForJsonSerialization
        {
            get
            {
                return this.ParentSpecified ? this.Parent : null;
            }
            set
            {
                this.Parent = value;
            }
        }

        /// <summary>
        /// Hidden from XmlSerializer but serialized to JSON directly under its own name, since a
        /// null bool? is the default that EmitDefaultValue = false omits.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? PresetAssignmentUnsupported
        {
            get
            {
                return GetValue<bool?>(PropertyType.PresetAssignmentUnsupported);
            }
            set
            {
                UpdateValue(PropertyType.PresetAssignmentUnsupported, value);
            }
        }
        /// <summary>
        /// Non-nullable XML face of PresetAssignmentUnsupported. The getter reads .Value and so
        /// needs the flag to be set; PresetAssignmentUnsupportedForXmlSerializerSpecified keeps
        /// XmlSerializer from calling it otherwise. A false flag is still a value and is written as
        /// an element.
        /// </summary>
        [XmlElement(ElementName = "PresetAssignmentUnsupported")]
        public bool PresetAssignmentUnsupportedForXmlSerializer
        {
            get
            {
                return this.PresetAssignmentUnsupported.Value;
            }
            set
            {
                this.PresetAssignmentUnsupported = value;
            }
        }
        [XmlIgnore]
        public bool PresetAssignmentUnsupportedForXmlSerializerSpecified
        {
            get
            {
                return this.PresetAssignmentUnsupported.HasValue;
            }
        }

        #endregion


        /// <summary>
        /// True when the base reports data or any of the seven values is present by the Specified
        /// rules above. An empty OccupancyMode adds nothing, while PresetAssignmentUnsupported =
        /// false counts as data because only HasValue is tested.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return base.HasData
                    || OccupiedSpecified
                    || UnoccupiedSpecified
                    || OccupancyModeSpecified
                    || EnabledStateSpecified
                    || FollowsSpecified
                    || ParentSpecified
                    || PresetAssignmentUnsupportedForXmlSerializerSpecified
                    ;
            }
        }

        /// <summary>
        /// Copies through the eight-argument constructor. Nested level settings and references are
        /// copied with their own Clone, the enum and bool? are copied by value, and string.Clone
        /// returns the same immutable string instance.
        /// </summary>
        public override object Clone()
        {
            return new OccupancySettingsDefinition(
                this.Href == null ? null : (string)this.Href.Clone(),
                this.Occupied == null ? null : (OccupancyLevelSettingsDefinition)this.Occupied.Clone(),
                this.Unoccupied == null ? null : (OccupancyLevelSettingsDefinition)this.Unoccupied.Clone(),
                this.OccupancyMode == null ? null : (string)this.OccupancyMode.Clone(),
                this.EnabledState,
                this.Follows == null ? null : (SharedHyperReference)this.Follows.Clone(),
                this.Parent == null ? null : (SharedHyperReference)this.Parent.Clone()
                , this.PresetAssignmentUnsupported);


        }

        /// <summary>
        /// Returns the base list, which holds only the Href key, followed by this type's seven
        /// keys.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new[]
            {
                PropertyType.Occupied,
                PropertyType.Unoccupied,
                PropertyType.OccupancyMode,
                PropertyType.EnabledState,
                PropertyType.Follows,
                PropertyType.Parent,
                PropertyType.PresetAssignmentUnsupported
            });
        }
    }
}
