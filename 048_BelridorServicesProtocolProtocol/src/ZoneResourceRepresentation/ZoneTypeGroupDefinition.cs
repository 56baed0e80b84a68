/*
 * Describes a zone type group in full: on top of the href and zone type kept by
 * ZoneTypeGroupHyperReference, it adds the owning area, a list of member zone references and an
 * occupancy settings reference. Each of these is stored in the base property store under its own
 * PropertyType key. Every member has two faces. XmlSerializer writes the plain property and checks
 * the matching ...Specified flag to decide whether to emit it. An XmlIgnore'd twin carries the
 * DataMember for JSON and returns null when that flag is false, so EmitDefaultValue = false drops
 * it. HasData combines the same flags, and Clone rebuilds the group through the four-argument
 * constructor before copying each zone.
 */
using System.Diagnostics.CodeAnalysis;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;
using Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation
{
    /// <summary>
    /// Definition of a ZoneTypegroup and associated contained Zones. This
    /// is generally read-only, and all write operations will be rejected
    /// </summary>
    [XmlType(TypeName = "ZoneTypeGroup")]
    [DataContract(Name = "ZoneTypeGroup")]
    public class ZoneTypeGroupDefinition : ZoneTypeGroupHyperReference
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZoneTypeGroupDefinition"/> class.
        /// </summary>
        public ZoneTypeGroupDefinition()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ZoneTypeGroupDefinition"/> class.
        /// </summary>
        /// <param name="values"></param>
        public ZoneTypeGroupDefinition(PropertyValueDictionary values)
            : base(values)
        {
            if (this.Zones == null)
            {
                this.CreateCollections();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ZoneTypeGroupDefinition"/> class.
        /// </summary>
        /// <param name="href"></param>
        /// <param name="zoneType"></param>
        /// <param name="area"></param>
        /// <param name="occupancySettings"></param>
        public ZoneTypeGroupDefinition(string href, ZoneType? zoneType, AreaHyperReference area, OccupancySettingsHyperReference occupancySettings)
            : base(href, zoneType)
        {
            // Area and OccupancySettings are stored as given, not cloned; callers that need an
            // independent copy pass clones, as Clone does.
            this.Area = area;
            this.OccupancySettings = occupancySettings;
            // Zones is not a constructor argument, so the list starts empty here and Clone fills
            // it after construction.
            this.CreateCollections();
        }

        /// <summary>
        /// The area that the zone type group belongs to
        /// </summary>
        [XmlElement]
        public AreaHyperReference Area
        {
            get
            {
                // The value lives in the base property store under the AreaHyperReference key,
                // which is listed in GetAllowablePropertyTypes below.
                return this.GetValue<AreaHyperReference>(PropertyType.AreaHyperReference);
            }
            set
            {
                this.UpdateValue(PropertyType.AreaHyperReference, value);
            }
        }

        /// <summary>
        /// The zones that the zone type group contains
        /// </summary>
        [XmlArrayItem(ElementName = "Zone")]
        public List<ZoneHyperReference> Zones
        {
            get
            {
                // Zones is held in the same store as the other members under the Zones key;
                // replacing the list through the setter swaps the stored object.
                return this.GetValue<List<ZoneHyperReference>>(PropertyType.Zones);
            }
            set
            {
                this.UpdateValue(PropertyType.Zones, value);
            }
        }
        /// <summary>
        /// The occupancy settings that the zone type group contains.
        /// </summary>
        [XmlElement]
        public OccupancySettingsHyperReference OccupancySettings
        {
            get
            {
                return GetValue<OccupancySettingsHyperReference>(PropertyType.OccupancySettings);
            }
            set
            {
                UpdateValue(PropertyType.OccupancySettings, value);
            }
        }
        /// <summary>
        /// PreSerialization hook for Area member (based on Area != null)
        /// </summary>
        [XmlIgnore]
        public bool AreaSpecified
        {
            get
            {
                // An Area object that exists but carries no data counts as unspecified, so it is
                // left out of both XML and JSON; an AreaHyperReference with nothing set gives
                // false here, exactly as a null one does.
                return (Area != null) && Area.HasData;
            }
        }

        /// <summary>
        /// PostDeserialization hook for Area member
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Area", EmitDefaultValue = false)]
        public AreaHyperReference AreaForJsonSerializer
        {
            get
            {
                // Returning null when nothing is specified lets EmitDefaultValue = false drop Area
                // from JSON; on reading, the setter stores whatever arrives, null included.
                return this.AreaSpecified ? this.Area : null;
            }
            set
            {
                this.Area = value;
            }
        }
        /// <summary>
        /// PreSerialization hook for Zone member (based on Zones.Count != 0)
        /// </summary>
        [XmlIgnore]
        public bool ZonesSpecified
        {
            get
            {
                // Only the count is tested: an empty list gives false and no Zone elements are
                // written, while a single entry, even one without data, makes the list serialize.
                return this.Zones.Count != 0;
            }
        }

        /// <summary>
        /// PostDeserialization hook for Zone member
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Zones", EmitDefaultValue = false)]
        public List<ZoneHyperReference> ZonesForJsonSerialization
        {
            get
            {
                // An empty list is reported as null, so JSON leaves out Zones rather than writing
                // an empty array.
                return this.ZonesSpecified ? this.Zones : null;
            }
            set
            {
                this.Zones = value;
            }
        }
        /// <summary>
        /// PreSerialization hook for OccupancySettings member (based on OccupancySettings != null)
        /// </summary>
        [XmlIgnore]
        public bool OccupancySettingsSpecified
        {
            // True if this has occupancy settings, for xml serializer
            get { return this.OccupancySettings != null; }
        }

        /// <summary>
        /// PostDeserialization hook for OccupancySettings member
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "OccupancySettings", EmitDefaultValue = false)]
        public OccupancySettingsHyperReference OccupancySettingsForJsonSerialization
        {
            // The flag behind this twin checks only for null, so an OccupancySettings object with
            // no data is still written, unlike Area.
            get { return this.OccupancySettingsSpecified ? this.OccupancySettings : null; }
            set { this.OccupancySettings = value; }
        }


        /// <summary>
        /// Returns true if has area, zones or occupancy settings specified
        /// </summary>
        public override bool HasData
        {
            get
            {
                // Any one flag suffices: a group with only an href and no area, zones or settings
                // still reports data through base.HasData.
                return base.HasData ||
                    this.AreaSpecified ||
                    this.ZonesSpecified ||
                    this.OccupancySettingsSpecified;
            }
        }

        /// <summary>
        /// Creates and returns a clone of the zonetypegroup definition.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // The four-argument constructor gives the copy its own empty Zones list, and Area and
            // OccupancySettings are cloned when present and stay null otherwise.
            var zoneTypeGroupDefinition = new ZoneTypeGroupDefinition(
                this.Href,
                this.Type,
                this.Area == null ? null : (AreaHyperReference)this.Area.Clone(),
                this.OccupancySettings == null ? null : (OccupancySettingsHyperReference)this.OccupancySettings.Clone());
            // Each zone reference is cloned into the new list in order, so a group with three
            // zones yields three new ZoneHyperReference objects, and editing one on the copy
            // leaves this instance untouched.
            this.Zones.ForEach((zoneHyperReference) => { zoneTypeGroupDefinition.Zones.Add((ZoneHyperReference)zoneHyperReference.Clone()); });

            return zoneTypeGroupDefinition;
        }

        /// <summary>
        /// Gets the allowable property types for the object.  This allowable properties
        /// are used for debugging when a set operation tries to write to a unsupported
        /// property.
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Appends the three keys this class stores to the base list of Href and ZoneType, so
            // all five are allowed.
            return base.GetAllowablePropertyTypes().Concat(
                new PropertyType[] { 
                    PropertyType.AreaHyperReference,
                    PropertyType.Zones,
                    PropertyType.OccupancySettings
                });
        }

        /// <summary>
        /// Initializes collections
        /// </summary>
        protected override void Initialize()
        {
            // Base initialization runs first, then the zone list is created, so Zones is non-null
            // for ZonesSpecified and Clone.
            base.Initialize();
            this.CreateCollections();
        }

        /// <summary>
        /// Creates the zone collection
        /// </summary>
        private void CreateCollections()
        {
            // Replaces any existing Zones value with a new empty list.
            this.Zones = new List<ZoneHyperReference>();
        }
    }
}
