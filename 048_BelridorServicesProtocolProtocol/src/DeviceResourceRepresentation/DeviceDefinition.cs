/*
 * Models a lighting-control device for the protocol layer. Every value lives in the base class's
 * keyed property store through GetValue and UpdateValue calls keyed by PropertyType, not in
 * fields. Most parts have three faces: a plain property, a Specified flag that XmlSerializer reads
 * to skip null or empty parts, and a ForJsonSerialization twin carrying the DataMember attribute.
 * That twin returns null when the part is not specified, so DataContract serialization with
 * EmitDefaultValue false drops it too. HasData folds all the flags together, Clone builds a deep
 * copy through the long constructor, and GetAllowablePropertyTypes lists the keys this class adds.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Collections.Generic;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.SwitchLegResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.LinkNodeResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.SensorResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.DeviceResourceRepresentation
{
    using System.Linq;

    /// <summary>
    /// Both serializers name the element Device rather than the class name, and because the class
    /// is a data contract only members marked DataMember reach JSON; the plain properties reach it
    /// through their twins.
    /// </summary>
    [XmlType(TypeName = "Device")]
    [DataContract(Name = "Device")]
    public class DeviceDefinition : DeviceHyperReference
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceDefinition"/> class.
        /// </summary>
        public DeviceDefinition() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceDefinition"/> class.
        /// </summary>
        public DeviceDefinition(PropertyValueDictionary values) : base(values) { }

        /// <summary>
        /// Builds a device without a communication link node or associated area, which stay unset.
        /// Identity, sort order, link address and control type go to the base constructor, and the
        /// rest go into the keyed store.
        /// </summary>
        public DeviceDefinition(
            int? id,
            string name,
            string href,
            int? sortOrder,
            AreaHyperReference area,
            string containerName,
            ControlType? controlType,
            DeviceType? deviceType,
            int? addressOnLink,
            List<ZoneHyperReference> zones,
            List<GainGroupHyperReference> gainGroups,
            List<LampType> fixtureLampTypes,
            List<SwitchLegHyperReference> assignedSwitchLegs,
            List<SensorHyperReference> occupancySensors,
            List<SensorHyperReference> daylightingSensors,
            List<SensorHyperReference> picoSensors,
            List<SensorHyperReference> infraredSensors,
            bool? isGanged,
            int? gangPosition
            ) : base(id, name, href, sortOrder, addressOnLink, controlType)
        {
            this.Area = area;
            this.ContainerName = containerName;
            this.DeviceType = deviceType;
            this.Zones = zones;
            this.GainGroups = gainGroups;
            this.FixtureLampTypes = fixtureLampTypes;
            this.AssignedSwitchLegs = assignedSwitchLegs;
            this.OccupancySensors = occupancySensors;
            this.DaylightingSensors = daylightingSensors;
            this.PicoSensors = picoSensors;
            this.InfraredSensors = infraredSensors;
            this.IsGanged = isGanged;
            this.GangPosition = gangPosition;
        }

        /// <summary>
        /// Full overload used by Clone; it adds the communication link node and associated area.
        /// Local zones are a parameter of neither overload and must be filled in after
        /// construction.
        /// </summary>
        public DeviceDefinition(
            int? id,
            string name,
            string href,
            int? sortOrder,
            AreaHyperReference area,
            string containerName,
            ControlType? controlType,
            DeviceType? deviceType,
            int? addressOnLink,
            LinkNodeHyperReference communicationLinkNode,
            List<ZoneHyperReference> zones,
            List<GainGroupHyperReference> gainGroups,
            List<LampType> fixtureLampTypes,
            List<SwitchLegHyperReference> assignedSwitchLegs,
            List<SensorHyperReference> occupancySensors,
            List<SensorHyperReference> daylightingSensors,
            List<SensorHyperReference> picoSensors,
            List<SensorHyperReference> infraredSensors,
            bool? isGanged,
            int? gangPosition,
            AreaHyperReference associatedArea
            ) : base(id, name, href, sortOrder, addressOnLink, controlType)
        {
            this.Area = area;
            this.ContainerName = containerName;
            this.DeviceType = deviceType;
            this.CommunicationLinkNode = communicationLinkNode;
            this.Zones = zones;
            this.GainGroups = gainGroups;
            this.FixtureLampTypes = fixtureLampTypes;
            this.AssignedSwitchLegs = assignedSwitchLegs;
            this.OccupancySensors = occupancySensors;
            this.DaylightingSensors = daylightingSensors;
            this.PicoSensors = picoSensors;
            this.InfraredSensors = infraredSensors;
            this.IsGanged = isGanged;
            this.GangPosition = gangPosition;
            this.AssociatedArea = associatedArea;
        }

        /// <summary>
        /// Gets or sets the area.
        /// </summary>
        /// <value>
        /// The area.
        /// </value>
        [XmlElement]
        public AreaHyperReference Area
        {
            // Reads and writes the keyed store under PropertyType.AreaHyperReference; the same
            // pattern backs every property in this class, each with its own key.
            get { return this.GetValue<AreaHyperReference>(PropertyType.AreaHyperReference); }
            set { this.UpdateValue(PropertyType.AreaHyperReference, value); }
        }

        [XmlIgnore]
        public bool AreaSpecified
        {
            get
            {
                // An area reference counts only if it reports HasData, so an empty reference
                // object is left out of XML exactly like null.
                return this.Area != null && this.Area.HasData;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "Area", EmitDefaultValue = false)]
        public AreaHyperReference AreaForJsonSerialization
        {
            get
            {
                // JSON sees the area only through this twin: it yields null unless AreaSpecified,
                // and EmitDefaultValue false then omits the member.
                return this.AreaSpecified ? this.Area : default(AreaHyperReference);
            }
            set
            {
                // The setter writes straight through, so an area read from JSON lands in Area
                // itself.
                this.Area = value;
            }
        }

        [XmlArrayItem(ElementName = "SwitchLeg")]
        public List<SwitchLegHyperReference> AssignedSwitchLegs
        {
            // Stored under the SwitchLegHyperReference key, not a key named after the property.
            get { return this.GetValue<List<SwitchLegHyperReference>>(PropertyType.SwitchLegHyperReference); }
            set { this.UpdateValue(PropertyType.SwitchLegHyperReference, value); }
        }


        [XmlIgnore]
        public bool AssignedSwitchLegsSpecified
        {
            get
            {
                // A list counts as specified only when it has at least one item, so an empty list
                // is omitted just like null; every list below follows the same rule.
                return this.AssignedSwitchLegs != null && this.AssignedSwitchLegs.Count > 0;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "AssignedSwitchLegs", EmitDefaultValue = false)]
        public List<SwitchLegHyperReference> AssingedSwitchLegsForJsonSerialization
        {
            get
            {
                // Emitted under the name AssignedSwitchLegs whatever this property is called, and
                // returns null for an empty list so the member is dropped.
                return this.AssignedSwitchLegsSpecified ? this.AssignedSwitchLegs : default(List<SwitchLegHyperReference>);
            }
            set
            {
                this.AssignedSwitchLegs = value;
            }
        }

        /// <summary>
        /// Gets or sets the Communication Link Node.
        /// </summary>
        /// <value>
        /// The Communication Link Node.
        /// </value>
        [XmlElement]
        public LinkNodeHyperReference CommunicationLinkNode
        {
            get { return this.GetValue<LinkNodeHyperReference>(PropertyType.LinkNodeHyperReference); }
            set { this.UpdateValue(PropertyType.LinkNodeHyperReference, value); }
        }

        [XmlIgnore]
        public bool CommunicationLinkNodeSpecified
        {
            get
            {
                // Same rule as the area: a link node must report HasData to be written to XML.
                return this.CommunicationLinkNode != null && this.CommunicationLinkNode.HasData;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "CommunicationLinkNode", EmitDefaultValue = false)]
        public LinkNodeHyperReference CommunicationLinkNodeForJsonSerialization
        {
            get
            {
                // Returns null unless the link node has data, so JSON omits empty link nodes as
                // well.
                return this.CommunicationLinkNodeSpecified ? this.CommunicationLinkNode : default(LinkNodeHyperReference);
            }
            set
            {
                this.CommunicationLinkNode = value;
            }
        }

        [XmlElement]
        public string ContainerName
        {
            get { return this.GetValue<string>(PropertyType.ContainerName); }
            set { this.UpdateValue(PropertyType.ContainerName, value); }
        }

        [XmlIgnore]
        public bool ContainerNameSpecified
        {
            get
            {
                // Empty string and null are both treated as absent, so an empty container name
                // never reaches XML or JSON.
                return !string.IsNullOrEmpty(this.ContainerName);
            }
        }

        [XmlIgnore]
        [DataMember(Name = "ContainerName", EmitDefaultValue = false)]
        public string ContainerNameForJsonSerializer
        {
            get
            {
                return this.ContainerNameSpecified ? this.ContainerName : default(string);
            }
            set
            {
                this.ContainerName = value;
            }
        }

        [XmlArrayItem(ElementName = "DaylightingSensor")]
        public List<SensorHyperReference> DaylightingSensors
        {
            // Each sensor category has its own key, so the four sensor lists never share storage
            // even though they hold the same type.
            get { return this.GetValue<List<SensorHyperReference>>(PropertyType.DaylightingSensors); }
            set { this.UpdateValue(PropertyType.DaylightingSensors, value); }
        }


        [XmlIgnore]
        public bool DaylightingSensorsSpecified
        {
            get
            {
                return this.DaylightingSensors != null && this.DaylightingSensors.Count > 0;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "DaylightingSensors", EmitDefaultValue = false)]
        public List<SensorHyperReference> DaylightingSensorsForJsonSerialization
        {
            get
            {
                return this.DaylightingSensorsSpecified ? this.DaylightingSensors : default(List<SensorHyperReference>);
            }
            set
            {
                this.DaylightingSensors = value;
            }
        }

        /// <summary>
        /// The enum itself is hidden from XML and carries no DataMember; both serializers use the
        /// string form below instead.
        /// </summary>
        [XmlIgnore]
        public DeviceType? DeviceType
        {
            get { return this.GetValue<DeviceType?>(PropertyType.DeviceType); }
            set { this.UpdateValue(PropertyType.DeviceType, value); }
        }

        [XmlElement(ElementName = "DeviceType")]
        [DataMember(Name = "DeviceType", EmitDefaultValue = false)]
        public string DeviceTypeForSerialization
        {
            get
            {
                // Writes the enum's integration string, or null when unset, which both serializers
                // then leave out.
                return this.DeviceType.HasValue ? this.DeviceType.Value.ToIntegrationString() : default(string);
            }
            set
            {
                // Null and empty input both clear the device type instead of reaching the parser,
                // so an empty value round-trips to no device type.
                if (string.IsNullOrEmpty(value))
                {
                    this.DeviceType = default(DeviceType?);
                }
                else
                {
                    // Any other string goes through ParseIntegrationString; how an unknown string
                    // is handled is decided there.
                    this.DeviceType = value.ParseIntegrationString<DeviceType>();
                }
            }
        }

        [XmlArrayItem(ElementName = "FixtureLampType")]
        public List<LampType> FixtureLampTypes
        {
            get { return this.GetValue<List<LampType>>(PropertyType.FixtureLampTypes); }
            set { this.UpdateValue(PropertyType.FixtureLampTypes, value); }
        }


        [XmlIgnore]
        public bool FixtureLampTypesSpecified
        {
            get
            {
                return this.FixtureLampTypes != null && this.FixtureLampTypes.Count > 0;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "FixtureLampTypes", EmitDefaultValue = false)]
        public List<string> FixtureLampTypesForSerialization
        {
            // Lamp types reach JSON as a list of integration strings, one per stored item in the
            // same order.
            get
            {
                List<string> result = default(List<string>);
                // Null or empty lists return null so the member is omitted; with two lamp types
                // the result is a new two-string list, never the stored list itself.
                if (this.FixtureLampTypesSpecified)
                {
                    result = new List<string>();
                    foreach (LampType item in this.FixtureLampTypes)
                    {
                        result.Add(item.ToIntegrationString());
                    }
                }
                return result;
            }
            set
            {
                // Null and empty input both store null, not an empty list, so the Specified flag
                // and HasData see no lamp types.
                if (value == null || value.Count == 0)
                {
                    this.FixtureLampTypes = null;
                }
                else
                {
                    // The new list is stored first and then filled by reading it back through the
                    // getter, each string parsed in order.
                    this.FixtureLampTypes = new List<LampType>();
                    foreach (string item in value)
                    {
                        this.FixtureLampTypes.Add(item.ParseIntegrationString<LampType>());
                    }
                }
            }
        }

        [XmlArrayItem(ElementName = "GainGroup")]
        public List<GainGroupHyperReference> GainGroups
        {
            // Stored under the GainGroupHyperReference key.
            get { return this.GetValue<List<GainGroupHyperReference>>(PropertyType.GainGroupHyperReference); }
            set { this.UpdateValue(PropertyType.GainGroupHyperReference, value); }
        }

        [XmlIgnore]
        public bool GainGroupsSpecified
        {
            get
            {
                return this.GainGroups != null && this.GainGroups.Count > 0;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "GainGroups", EmitDefaultValue = false)]
        public List<GainGroupHyperReference> GainGroupsForJsonSerialization
        {
            get
            {
                return this.GainGroupsSpecified ? this.GainGroups : default(List<GainGroupHyperReference>);
            }
            set
            {
                this.GainGroups = value;
            }
        }

        /// <summary>
        /// Nullable values are hidden from XmlSerializer and go out there through the twin below;
        /// JSON uses this property directly and omits it when null.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? GangPosition
        {
            get { return this.GetValue<int?>(PropertyType.GangPosition); }
            set { this.UpdateValue(PropertyType.GangPosition, value); }
        }

        [XmlAttribute(AttributeName = "GangPosition")]
        public int GangPositionForXmlSerializer
        {
            // Written as an XML attribute, not an element. Reading Value is only valid while
            // GangPosition holds a value; the Specified flag below keeps XmlSerializer from
            // reading it otherwise.
            get { return this.GangPosition.Value; }
            set { this.GangPosition = value; }
        }

        [XmlIgnore]
        public bool GangPositionForXmlSerializerSpecified
        {
            // The name is GangPositionForXmlSerializer plus Specified, which is how XmlSerializer
            // pairs it with that property. A position of 0 is still written, because only null
            // counts as absent.
            get { return this.GangPosition != null; }
        }

        [XmlArrayItem(ElementName = "InfraredSensor")]
        public List<SensorHyperReference> InfraredSensors
        {
            get { return this.GetValue<List<SensorHyperReference>>(PropertyType.InfraredSensors); }
            set { this.UpdateValue(PropertyType.InfraredSensors, value); }
        }


        [XmlIgnore]
        public bool InfraredSensorsSpecified
        {
            get
            {
                return this.InfraredSensors != null && this.InfraredSensors.Count > 0;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "InfraredSensors", EmitDefaultValue = false)]
        public List<SensorHyperReference> InfraredSensorsForJsonSerialization
        {
            get
            {
                return this.InfraredSensorsSpecified ? this.InfraredSensors : default(List<SensorHyperReference>);
            }
            set
            {
                this.InfraredSensors = value;
            }
        }

        /// <summary>
        /// Same split as the gang position: JSON uses this nullable property directly, and false is
        /// a real value here, distinct from null.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? IsGanged
        {
            get { return this.GetValue<bool?>(PropertyType.IsGanged); }
            set { this.UpdateValue(PropertyType.IsGanged, value); }
        }

        [XmlElement(ElementName = "IsGanged")]
        public bool IsGangedForXmlSerializer
        {
            // Written as an element, unlike the gang position attribute; reading Value when
            // IsGanged is null would throw, which the Specified flag below prevents during
            // serialization.
            get { return this.IsGanged.Value; }
            set { this.IsGanged = value; }
        }

        [XmlIgnore]
        public bool IsGangedForXmlSerializerSpecified
        {
            // Only null hides the element, so IsGanged false is written out.
            get { return this.IsGanged != null; }
        }

        [XmlArrayItem(ElementName = "OccupancySensor")]
        public List<SensorHyperReference> OccupancySensors
        {
            // Stored under the OccupancySensors key.
            get { return this.GetValue<List<SensorHyperReference>>(PropertyType.OccupancySensors); }
            set { this.UpdateValue(PropertyType.OccupancySensors, value); }
        }


        [XmlIgnore]
        public bool OccupancySensorsSpecified
        {
            get
            {
                return this.OccupancySensors != null && this.OccupancySensors.Count > 0;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "OccupancySensors", EmitDefaultValue = false)]
        public List<SensorHyperReference> OccupancySensorsForJsonSerialization
        {
            get
            {
                return this.OccupancySensorsSpecified ? this.OccupancySensors : default(List<SensorHyperReference>);
            }
            set
            {
                this.OccupancySensors = value;
            }
        }

        [XmlArrayItem(ElementName = "PicoSensor")]
        public List<SensorHyperReference> PicoSensors
        {
            // Stored under the PicoSensors key.
            get { return this.GetValue<List<SensorHyperReference>>(PropertyType.PicoSensors); }
            set { this.UpdateValue(PropertyType.PicoSensors, value); }
        }


        [XmlIgnore]
        public bool PicoSensorsSpecified
        {
            get
            {
                return this.PicoSensors != null && this.PicoSensors.Count > 0;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "PicoSensors", EmitDefaultValue = false)]
        public List<SensorHyperReference> PicoSensorsForJsonSerialization
        {
            get
            {
                return this.PicoSensorsSpecified ? this.PicoSensors : default(List<SensorHyperReference>);
            }
            set
            {
                this.PicoSensors = value;
            }
        }

        [XmlArrayItem(ElementName = "Zone")]
        public List<ZoneHyperReference> Zones
        {
            // Stored under the ZoneHyperReference key, separate from the local zones.
            get { return this.GetValue<List<ZoneHyperReference>>(PropertyType.ZoneHyperReference); }
            set { this.UpdateValue(PropertyType.ZoneHyperReference, value); }
        }

        [XmlIgnore]
        public bool ZonesSpecified
        {
            get
            {
                return this.Zones != null && this.Zones.Count > 0;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "Zones", EmitDefaultValue = false)]
        public List<ZoneHyperReference> ZonesForJsonSerialization
        {
            get
            {
                return this.ZonesSpecified ? this.Zones : default(List<ZoneHyperReference>);
            }
            set
            {
                this.Zones = value;
            }
        }

        /// <summary>
        /// The only list with an explicit XmlArray attribute. Its items are named LocalZone and
        /// stored under their own key, separate from Zones.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "LocalZone")]
        public List<ZoneHyperReference> LocalZones
        {
            get { return this.GetValue<List<ZoneHyperReference>>(PropertyType.LocalZones); }
            set { this.UpdateValue(PropertyType.LocalZones, value); }
        }

        [XmlIgnore]
        public bool LocalZonesSpecified
        {
            get { return this.LocalZones != null && this.LocalZones.Count > 0; }
        }

        [XmlIgnore]
        [DataMember(Name = "LocalZones", EmitDefaultValue = false)]
        public List<ZoneHyperReference> LocalZonesForJsonSerialization
        {
            get
            {
                return this.LocalZonesSpecified ? this.LocalZones : default(List<ZoneHyperReference>);
            }
            set
            {
                this.LocalZones = value;
            }
        }

        /// <summary>
        /// Gets or sets the Associated Area.
        /// </summary>
        /// <value>
        /// The Associated Area.
        /// </value>
        [XmlElement]
        public AreaHyperReference AssociatedArea
        {
            // Stored under its own key, so it is independent of Area even though both hold an area
            // reference.
            get { return this.GetValue<AreaHyperReference>(PropertyType.AssociatedArea); }
            set { this.UpdateValue(PropertyType.AssociatedArea, value); }
        }

        [XmlIgnore]
        public bool AssociatedAreaSpecified
        {
            get
            {
                return this.AssociatedArea != null && this.AssociatedArea.HasData;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "AssociatedArea", EmitDefaultValue = false)]
        public AreaHyperReference AssociatedAreaForJsonSerialization
        {
            get
            {
                return this.AssociatedAreaSpecified ? this.AssociatedArea : default(AreaHyperReference);
            }
            set
            {
                this.AssociatedArea = value;
            }
        }

        public override bool HasData
        {
            get
            {
                // True as soon as any part would be serialized: base data, a specified reference
                // or list, a device type, or any non-null ganging value. IsGanged false or
                // GangPosition 0 still count as data, while empty lists and references without
                // data do not.
                return
                    base.HasData ||
                    this.AreaSpecified ||
                    this.CommunicationLinkNodeSpecified ||
                    this.ContainerNameSpecified ||
                    this.DeviceType.HasValue ||
                    this.FixtureLampTypesSpecified ||
                    this.GainGroupsSpecified ||
                    this.ZonesSpecified ||
                    this.AssignedSwitchLegsSpecified ||
                    this.OccupancySensorsSpecified ||
                    this.DaylightingSensorsSpecified ||
                    this.PicoSensorsSpecified ||
                    this.InfraredSensorsSpecified ||
                    this.IsGanged != null ||
                    this.GangPosition != null ||
                    this.LocalZonesSpecified ||
                    this.AssociatedAreaSpecified;
            }
        }

        public override object Clone()
        {
            // Each list is rebuilt with cloned items only when specified, so an empty list in the
            // original becomes null in the copy, not an empty list.
            List<ZoneHyperReference> zones = null;
            if (this.ZonesSpecified)
            {
                zones = new List<ZoneHyperReference>();
                foreach (ZoneHyperReference item in this.Zones)
                {
                    zones.Add((ZoneHyperReference)item.Clone());
                }
            }

            List<GainGroupHyperReference> gainGroups = null;
            if (this.GainGroupsSpecified)
            {
                gainGroups = new List<GainGroupHyperReference>();
                foreach (GainGroupHyperReference item in this.GainGroups)
                {
                    gainGroups.Add((GainGroupHyperReference)item.Clone());
                }
            }

            // Lamp types are added as they are, without Clone, though the list holding them is
            // new.
            List<LampType> fixtureLampTypes = null;
            if (this.FixtureLampTypesSpecified)
            {
                fixtureLampTypes = new List<LampType>();
                foreach (LampType item in this.FixtureLampTypes)
                {
                    fixtureLampTypes.Add(item);
                }
            }

            List<SwitchLegHyperReference> assignedSwitchLegs = null;
            if (this.AssignedSwitchLegsSpecified)
            {
                assignedSwitchLegs = new List<SwitchLegHyperReference>();
                foreach (SwitchLegHyperReference item in this.AssignedSwitchLegs)
                {
                    assignedSwitchLegs.Add((SwitchLegHyperReference)item.Clone());
                }
            }

            List<SensorHyperReference> occupancySensors = null;
            if (this.OccupancySensorsSpecified)
            {
                occupancySensors = new List<SensorHyperReference>();
                foreach (SensorHyperReference item in this.OccupancySensors)
                {
                    occupancySensors.Add((SensorHyperReference)item.Clone());
                }
            }

            List<SensorHyperReference> daylightingSensors = null;
            if (this.DaylightingSensorsSpecified)
            {
                daylightingSensors = new List<SensorHyperReference>();
                foreach (SensorHyperReference item in this.DaylightingSensors)
                {
                    daylightingSensors.Add((SensorHyperReference)item.Clone());
                }
            }

            List<SensorHyperReference> picoSensors = null;
            if (this.PicoSensorsSpecified)
            {
                picoSensors = new List<SensorHyperReference>();
                foreach (SensorHyperReference item in this.PicoSensors)
                {
                    picoSensors.Add((SensorHyperReference)item.Clone());
                }
            }

            List<SensorHyperReference> infraredSensors = null;
            if (this.InfraredSensorsSpecified)
            {
                infraredSensors = new List<SensorHyperReference>();
                foreach (SensorHyperReference item in this.InfraredSensors)
                {
                    infraredSensors.Add((SensorHyperReference)item.Clone());
                }
            }


            // Strings are copied through Clone, nullable values by value, and area references are
            // cloned. CommunicationLinkNode is cloned as well, so the copy does not share it with
            // the original.
            DeviceDefinition cloneDevice = new DeviceDefinition(
                this.Id,
                this.Name == null ? null : (string)this.Name.Clone(),
                this.Href == null ? null : (string)this.Href.Clone(),
                this.SortOrder,
                this.Area == null ? null : (AreaHyperReference)this.Area.Clone(),
                this.ContainerName == null ? null : (string)(this.ContainerName.Clone()),
                this.ControlType,
                this.DeviceType,
                this.AddressOnLink,
                this.CommunicationLinkNode == null ? null : (LinkNodeHyperReference)this.CommunicationLinkNode.Clone(),
                zones,
                gainGroups,
                fixtureLampTypes,
                assignedSwitchLegs,
                occupancySensors,
                daylightingSensors,
                picoSensors,
                infraredSensors,
                this.IsGanged,
                this.GangPosition,
                this.AssociatedArea == null ? null : (AreaHyperReference)this.AssociatedArea.Clone()
            );

            // Local zones are not a constructor parameter, so their clones are appended to the new
            // device's LocalZones list, which must already exist at this point. An empty original
            // list adds nothing and leaves the copy's list as it was.
            if (this.LocalZones != null)
            {
                this.LocalZones.ForEach(localZone =>
                {
                    cloneDevice.LocalZones.Add((ZoneHyperReference)localZone.Clone());
                });
            }
            return cloneDevice;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Appends this class's keys to those of the base. Every key used by a getter or setter
            // above appears here, so a new stored property needs its key added too.
            return base.GetAllowablePropertyTypes().Concat(new PropertyType[]
            {
                PropertyType.AreaHyperReference,
                PropertyType.ContainerName,
                PropertyType.DeviceType,
                PropertyType.FixtureLampTypes,
                PropertyType.GainGroupHyperReference,
                PropertyType.LinkNodeHyperReference,
                PropertyType.ZoneHyperReference,
                PropertyType.SwitchLegHyperReference,
                PropertyType.OccupancySensors,
                PropertyType.DaylightingSensors,
                PropertyType.PicoSensors,
                PropertyType.InfraredSensors,
                PropertyType.IsGanged,
                PropertyType.GangPosition,
                PropertyType.LocalZones,
                PropertyType.AssociatedArea
            });
        }

        protected override void Initialize()
        {
            // Runs the base setup first and then gives every list property a fresh empty list.
            base.Initialize();
            this.CreateCollections();
        }

        private void CreateCollections()
        {
            // Every list starts empty rather than null, so callers can add items without a null
            // check. The Specified flags still report these empty lists as absent until items are
            // added.
            this.Zones = new List<ZoneHyperReference>();
            this.GainGroups = new List<GainGroupHyperReference>();
            this.FixtureLampTypes = new List<LampType>();
            this.AssignedSwitchLegs = new List<SwitchLegHyperReference>();
            this.OccupancySensors = new List<SensorHyperReference>();
            this.DaylightingSensors = new List<SensorHyperReference>();
            this.PicoSensors = new List<SensorHyperReference>();
            this.InfraredSensors = new List<SensorHyperReference>();
            this.LocalZones = new List<ZoneHyperReference>();
        }
    }
}
