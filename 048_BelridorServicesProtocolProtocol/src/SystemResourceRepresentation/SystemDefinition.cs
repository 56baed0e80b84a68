/*
 * Holds the description of one installed system as typed properties whose values all live in the
 * base class's keyed store, read through GetValue and written through UpdateValue under a
 * PropertyType key. Most data properties come in a trio: the real property, a read-only Specified
 * flag, and a serializer-facing twin. XmlSerializer looks for a bool named after an XML member
 * plus "Specified" to decide whether to write that member. The JSON twins return null when the
 * flag is false, so that EmitDefaultValue = false drops the member. HasData combines all the
 * flags, Clone rebuilds a deep copy through the full constructor, and GetAllowablePropertyTypes
 * declares the keys this class uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.HyperionSettingsResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation; 

namespace Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation
{
    /// <summary>
    /// This class represents a system.
    /// </summary>    
    [XmlType(TypeName = "System")]
    [DataContract(Name = "System")]
    public class SystemDefinition : IdHyperReferenceBase
    {
        /// <summary>
        /// Initializes an instance of <see cref="SystemDefinition"/> class.
        /// </summary>
        /// <remarks>DxpXmlSerializer creates the instance of this class and initializes it using this constructor.</remarks>
        public SystemDefinition()
        {
        }

        /// <summary>
        /// Initializes an instance of <see cref="SystemDefinition"/> class using the specified values dictionary.
        /// </summary>
        /// <param name="values">The PropertyValueDictionary object</param>
        /// <remarks>DxpJsonSerializer creates the instance of this class and initializes it using this constructor.</remarks>
        public SystemDefinition(PropertyValueDictionary values)
            : base(values)
        {
            // Runs after the base constructor, so WorkHoursSettings, SubSystems and
            // AssociatedAreas are then set to new empty lists, and code that reads Count or adds
            // items finds a list rather than null.
            CreateCollections();
        }

        /// <summary>
        /// Initializes an instance of <see cref="SystemDefinition"/> class.
        /// </summary>
        public SystemDefinition(int? id, string href, HyperionSettingsHyperReference hyperionSettings, List<WorkHoursSetting> workHoursSetting, 
            string name, double? latitude, double? longitude, string timezone, DateTime? date, DateTime? time, 
            SystemConnectionProperties connectionProperties, string serialNumber, string productVersion, AreaHyperReference assignedToFloor,
            SystemStatusEnum? systemStatus, SystemType? systemType)
        {
            // Neither chains to the dictionary constructor nor calls CreateCollections. SubSystems
            // and AssociatedAreas are created below, while WorkHoursSettings takes whatever list
            // the caller passes, including null.
            this.Id = id;
            this.Href = href;
            this.Name = name;
            this.HyperionSettings = hyperionSettings;
            this.WorkHoursSettings = workHoursSetting;
            this.SubSystems = new List<SystemHyperReference>();
            this.Latitude = latitude;
            this.Longitude = longitude;
            this.TimeZone = timezone;
            // Date and Time are always wrapped, even when the argument is null. After this
            // constructor the wrappers are therefore non-null, and DateSpecified or TimeSpecified
            // depend only on each wrapper's HasData.
            this.Date = new DateTimeForSerialization(date);
            this.Time = new DateTimeForSerialization(time);
            this.ConnectionProperties = connectionProperties;
            this.SerialNumber = serialNumber;
            this.ProductVersion = productVersion;
            this.AssignedToFloor = assignedToFloor;
            this.AssociatedAreas = new List<AreaHyperReference>();
            this.SystemStatus = systemStatus;
            this.SystemType = systemType;
        }

        /// <summary>
        /// Gets or sets the <see cref="HyperionSettingsHyperReference"/> object associated with this system.
        /// </summary>
        [XmlElement]
        public HyperionSettingsHyperReference HyperionSettings
        {
            // Reads and writes the HyperionSettings key. XmlSerializer pairs the element with
            // HyperionSettingsSpecified, so a null reference writes no XML element.
            get { return GetValue<HyperionSettingsHyperReference>(PropertyType.HyperionSettings); }
            set { UpdateValue(PropertyType.HyperionSettings, value); }
        }

        /// <summary>
        /// Gets the boolean indicating whether the HyperionSettings property is set or not.
        /// </summary>
        /// <value>True if the HyperionSettings property is set, false otherwise</value>
        [XmlIgnore]
        public bool HyperionSettingsSpecified => HyperionSettings != null;

        /// <summary>
        /// Gets or sets the value that will be used by Json Serializer as the value or the HyperionSettings property
        /// </summary>        
        [XmlIgnore]
        [DataMember(Name = "HyperionSettings", EmitDefaultValue = false)]
        public HyperionSettingsHyperReference HyperionSettingsForJsonSerialization
        {
            // Example: with no settings reference the flag is false, this getter returns null, and
            // EmitDefaultValue = false leaves HyperionSettings out of the JSON. Setting it writes
            // straight through to HyperionSettings.
            get { return HyperionSettingsSpecified ? HyperionSettings : null; }
            set { HyperionSettings = value; }
        }

        /// <summary>
        /// Gets or sets the work hours settings associated with the system.
        /// </summary>
        [XmlArrayItem(ElementName = "WorkHoursSetting")]
        public List<WorkHoursSetting> WorkHoursSettings
        {
            // Items are written as WorkHoursSetting elements inside a WorkHoursSettings element,
            // and only when WorkHoursSettingsSpecified is true.
            get { return GetValue<List<WorkHoursSetting>>(PropertyType.WorkHoursSettings); }
            set { UpdateValue(PropertyType.WorkHoursSettings, value); }
        }

        /// <summary>
        /// Gets the boolean indicating whether the WorkHoursSettings property is set or not.
        /// </summary>
        /// <value>True if the WorkHoursSettings property is set, false otherwise</value>
        [XmlIgnore]
        public bool WorkHoursSettingsSpecified
        {
            // An empty list counts as unset, the same as null. An empty WorkHoursSettings list is
            // therefore left out of the XML through this flag and out of the JSON through the twin
            // below, and Clone hands the copy null instead of a list.
            get { return WorkHoursSettings != null && WorkHoursSettings.Count != 0; }
        }

        /// <summary>
        /// Gets or sets the value that will be used by Json Serializer as the value or the WorkHoursSettings property
        /// </summary>        
        [XmlIgnore]
        [DataMember(Name = "WorkHoursSettings", EmitDefaultValue = false)]
        public List<WorkHoursSetting> WorkHoursSettingsForJsonSerialization
        {
            get { return WorkHoursSettingsSpecified ? WorkHoursSettings : null; }
            set { WorkHoursSettings = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="SystemHyperReference"/> object associated with this system.
        /// </summary>
        [XmlArrayItem(ElementName = "SubSystem")]
        public List<SystemHyperReference> SubSystems
        {
            // Stored under the SystemHyperReferences key, not a key named after the property. Each
            // item is written as a SubSystem element.
            get { return GetValue<List<SystemHyperReference>>(PropertyType.SystemHyperReferences); }
            set { UpdateValue(PropertyType.SystemHyperReferences, value); }
        }

        /// <summary>
        /// Gets the boolean indicating whether the SubSystems property is set or not.
        /// </summary>
        /// <value>True if the SubSystems property is set, false otherwise</value>
        [XmlIgnore]
        public bool SubSystemsSpecified
        {
            // As with WorkHoursSettings, null and an empty list are treated alike, so a system
            // with zero sub-systems writes no SubSystems element or member.
            get { return SubSystems != null && SubSystems.Count != 0; }
        }

        /// <summary>
        /// Gets or sets the value that will be used by Json Serializer as the value or the SubSystems property
        /// </summary>        
        [XmlIgnore]
        [DataMember(Name = "SubSystems", EmitDefaultValue = false)]
        public List<SystemHyperReference> SubSystemsForJsonSerialization
        {
            get { return SubSystemsSpecified ? SubSystems : null; }
            set { SubSystems = value; }
        }

        /// <summary>
        /// Gets or sets the latitude of the geographic location of the system.
        /// </summary>        
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public double? Latitude
        {
            // Latitude is hidden from XmlSerializer and reaches JSON only through this property.
            // LatitudeForXmlSerializer below exposes the same stored key as a non-nullable double
            // for XML.
            get { return GetValue<double?>(PropertyType.Latitude); }
            set { UpdateValue(PropertyType.Latitude, value); }
        }

        /// <summary>
        /// Gets or sets the latitude of the geographic location of the system for serialization.
        /// </summary>
        [XmlElement(ElementName = "Latitude")]
        public double LatitudeForXmlSerializer
        {
            // XmlSerializer reads this getter only when LatitudeForXmlSerializerSpecified is true.
            // Calling it directly while no latitude is stored makes Nullable.Value throw
            // InvalidOperationException.
            get { return GetValue<double?>(PropertyType.Latitude).Value; }
            // Assigning a double always stores a value. After an XML Latitude element is read, the
            // nullable Latitude therefore has a value as well.
            set { UpdateValue(PropertyType.Latitude, value); }
        }

        /// <summary>
        /// Gets the boolean indicating whether the Latitude property is set or not.
        /// </summary>
        /// <value>True if the Latitude property is set, false otherwise</value>
        [XmlIgnore]
        public bool LatitudeForXmlSerializerSpecified => this.GetValue(PropertyType.Latitude) != null;

        /// <summary>
        /// Gets or sets the longitude of the geographic location of the system.
        /// </summary>        
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public double? Longitude
        {
            // Same split as latitude: the nullable Longitude serves JSON, and
            // LongitudeForXmlSerializer serves XML over the same Longitude key.
            get { return GetValue<double?>(PropertyType.Longitude); }
            set { UpdateValue(PropertyType.Longitude, value); }
        }

        /// <summary>
        /// Gets or sets the longitude of the geographic location of the system for serialization.
        /// </summary>
        [XmlElement(ElementName = "Longitude")]
        public double LongitudeForXmlSerializer
        {
            // Reading this while no longitude is stored throws. Code other than the serializer can
            // check LongitudeForXmlSerializerSpecified first or read the nullable Longitude
            // instead.
            get { return GetValue<double?>(PropertyType.Longitude).Value; }
            set { UpdateValue(PropertyType.Longitude, value); }
        }

        /// <summary>
        /// Gets the boolean indicating whether the Longitude property is set or not.
        /// </summary>
        /// <value>True if the Longitude property is set, false otherwise</value>
        [XmlIgnore]
        public bool LongitudeForXmlSerializerSpecified => this.GetValue(PropertyType.Longitude) != null;

        /// <summary>
        /// Gets or sets the time zone of the system.
        /// </summary>
        [XmlElement]
        public string TimeZone
        {
            // TimeZoneSpecified treats an empty time zone string as unset. "" is therefore omitted
            // from both XML and JSON and becomes null in a clone.
            get { return GetValue<string>(PropertyType.TimeZone); }
            set { UpdateValue(PropertyType.TimeZone, value); }
        }

        /// <summary>
        /// Gets the boolean indicating whether the TimeZone property is set or not.
        /// </summary>
        /// <value>True if the TimeZone property is set, false otherwise</value>
        [XmlIgnore]
        public bool TimeZoneSpecified => !string.IsNullOrEmpty(this.TimeZone);

        /// <summary>
        /// Gets or sets the value that will be used by Json Serializer as the value or the TimeZone property
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "TimeZone", EmitDefaultValue = false)]
        public string TimeZoneForJsonSerializer
        {
            // Returns null for a null or empty time zone, so the JSON member is dropped. Setting
            // it writes through to TimeZone.
            get { return TimeZoneSpecified ? TimeZone : null; }
            set { TimeZone = value; }
        }

        /// <summary>
        /// Gets or sets SystemType
        /// </summary>        
        [XmlIgnore]
        public SystemType? SystemType
        {
            // The nullable enum is hidden from XML and has no DataMember. It reaches both formats
            // only as a string, through SystemTypeForXmlSerializer.
            get { return GetValue<SystemType?>(PropertyType.SystemType); }
            set { UpdateValue(PropertyType.SystemType, value); }
        }

        /// <summary>
        /// Gets or sets the string value associated with SystemType property. The value returned by this property will be seen as 
        /// the value of the serialized SystemType property
        /// </summary>
        [XmlElement("SystemType")]
        [DataMember(Name = "SystemType", EmitDefaultValue = false)]
        public string SystemTypeForXmlSerializer
        {
            // Converts with the ToIntegrationString helper. A null SystemType yields null, which
            // JSON drops through EmitDefaultValue = false and XmlSerializer does not write as an
            // element.
            get { return this.SystemType.HasValue ? this.SystemType.Value.ToIntegrationString() : null; }
            // A null or empty incoming string clears SystemType instead of being handed to
            // ParseIntegrationString.
            set { this.SystemType = !string.IsNullOrEmpty(value) ? value.ParseIntegrationString<SystemType>() : (SystemType?)null; }
        }

        /// <summary>
        /// Gets or sets the date of the member xml compliant object.
        /// </summary>
        [XmlElement]
        public DateTimeForSerialization Date
        {
            // Uses the DateTimeForSerialization wrapper. DateSpecified treats a wrapper without
            // data the same as a null one, so it is omitted from both formats.
            get { return GetValue<DateTimeForSerialization>(PropertyType.Date); }
            set { UpdateValue(PropertyType.Date, value); }
        }

        /// <summary>
        /// Gets the boolean indicating whether the Date property is set or not.
        /// </summary>
        /// <value>True if the Date property is set, false otherwise</value>
        [XmlIgnore]
        public bool DateSpecified => Date != null && Date.HasData;

        /// <summary>
        /// Gets or sets the value that will be used by Json Serializer as the value or the Date property
        /// </summary>        
        [XmlIgnore]
        [DataMember(Name = "Date", EmitDefaultValue = false)]
        public DateTimeForSerialization DateForJsonSerialization
        {
            get { return DateSpecified ? Date : null; }
            set { Date = value; }
        }

        /// <summary>
        /// Gets or sets the time of the member xml compliant object.
        /// </summary>
        [XmlElement]
        public DateTimeForSerialization Time
        {
            // Same arrangement as Date, under the Time key. Clone passes only the wrapped
            // DateTime, and the constructor rewraps it.
            get { return GetValue<DateTimeForSerialization>(PropertyType.Time); }
            set { UpdateValue(PropertyType.Time, value); }
        }

        /// <summary>
        /// Gets the boolean indicating whether the Time property is set or not.
        /// </summary>
        /// <value>True if the Time property is set, false otherwise</value>
        [XmlIgnore]
        public bool TimeSpecified => Time != null && Time.HasData;

        /// <summary>
        /// Gets or sets the value that will be used by Json Serializer as the value or the Time property
        /// </summary>        
        [XmlIgnore]
        [DataMember(Name = "Time", EmitDefaultValue = false)]
        public DateTimeForSerialization TimeForJsonSerialization
        {
            get { return TimeSpecified ? Time : null; }
            set { Time = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="SystemConnectionProperties"/> object.
        /// </summary>        
        [XmlIgnore]
        public SystemConnectionProperties ConnectionProperties
        {
            // Has no XML mapping of its own. ConnectionPropertiesForJsonSerialization below
            // carries both XmlElement and DataMember, so that one getter feeds both formats.
            get { return GetValue<SystemConnectionProperties>(PropertyType.ConnectionProperties); }
            set { UpdateValue(PropertyType.ConnectionProperties, value); }
        }

        /// <summary>
        /// Gets the boolean indicating whether the ConnectionProperties property is set or not.
        /// </summary>
        /// <value>True if the ConnectionProperties property is set, false otherwise</value>
        [XmlIgnore]
        public bool ConnectionPropertiesSpecified => ConnectionProperties != null;


        /// <summary>
        /// Gets or sets the value that will be used by the serializers as the value of the ConnectionProperties property.
        /// </summary>        
        [XmlElement(ElementName = "ConnectionProperties")]
        [DataMember(Name = "ConnectionProperties", EmitDefaultValue = false)]
        public SystemConnectionProperties ConnectionPropertiesForJsonSerialization
        {
            // Returns null when unset, so XML writes no ConnectionProperties element and JSON
            // drops the member.
            get { return ConnectionPropertiesSpecified ? ConnectionProperties : null; }
            set { ConnectionProperties = value; }
        }


        /// <summary>
        /// Gets or sets the system serial number.
        /// </summary>        
        [XmlAttribute(AttributeName = "SerialNumber")]
        public string SerialNumber
        {
            // Written as an XML attribute. XmlSerializer skips the attribute when
            // SerialNumberSpecified is false, which covers both null and empty strings.
            get { return GetValue<string>(PropertyType.SerialNumber); }
            set { UpdateValue(PropertyType.SerialNumber, value); }
        }

        /// <summary>
        /// Gets the boolean indicating whether the SerialNumber property is set or not.
        /// </summary>
        /// <value>True if the SerialNumber property is set, false otherwise</value>
        [XmlIgnore]
        public bool SerialNumberSpecified => !string.IsNullOrEmpty(this.SerialNumber);

        /// <summary>
        /// Gets or sets the value that will be used by Json Serializer as the value or the SerialNumber property
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "SerialNumber", EmitDefaultValue = false)]
        public string SerialNumberForJsonSerializer
        {
            // Maps an empty serial number to null so that JSON drops it, matching the XML
            // attribute being left out.
            get { return this.SerialNumberSpecified ? this.SerialNumber : null; }
            set { this.SerialNumber = value; }
        }

        /// <summary>
        /// Gets or sets the system product version.
        /// </summary>        
        [XmlAttribute(AttributeName = "ProductVersion")]
        public string ProductVersion
        {
            // Also written as an XML attribute. ProductVersionSpecified treats null and empty the
            // same way that SerialNumber's flag does.
            get { return GetValue<string>(PropertyType.ProductVersion); }
            set { UpdateValue(PropertyType.ProductVersion, value); }
        }

        /// <summary>
        /// Gets the boolean indicating whether the ProductVersion property is set or not.
        /// </summary>
        /// <value>True if the ProductVersion property is set, false otherwise</value>
        [XmlIgnore]
        public bool ProductVersionSpecified => !string.IsNullOrEmpty(this.ProductVersion);

        /// <summary>
        /// Gets or sets the value that will be used by Json Serializer as the value or the ProductVersion property
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ProductVersion", EmitDefaultValue = false)]
        public string ProductVersionForJsonSerializer
        {
            get { return this.ProductVersionSpecified ? this.ProductVersion : null; }
            set { this.ProductVersion = value; }
        }

        /// <summary>
        /// Gets or sets the AreaHyperReference whose contents is the IntegrationID of the 
        /// floor to which the system will be assigned.
        /// </summary>
        /// <values>representing the full href of the floor to which
        /// the system has been assigned.</values>
        [XmlIgnore]
        public AreaHyperReference AssignedToFloor
        {
            // Hidden from XML. AssignedToFloorForSerialization carries the same value to both XML
            // and JSON.
            get { return GetValue<AreaHyperReference>(PropertyType.AssignedToFloor); }
            set { UpdateValue(PropertyType.AssignedToFloor, value); }
        }

        /// <summary>
        /// Gets the boolean indicating whether the AssignedToFloor property is set or not.
        /// </summary>
        /// <value>True if the AssignedToFloor property is set, false otherwise</value>
        [XmlIgnore]
        public bool AssignedToFloorSpecified => AssignedToFloor != null;

        /// <summary>
        /// Gets or sets the value that will be used by Json Serializer as the value or the AssignedToFloor property
        /// </summary>        
        [XmlElement(ElementName = "AssignedToFloor")]
        [DataMember(Name = "AssignedToFloor", EmitDefaultValue = false)]
        public AreaHyperReference AssignedToFloorForSerialization
        {
            // Returns the stored reference without consulting AssignedToFloorSpecified. A null is
            // still omitted, from JSON by EmitDefaultValue = false and from XML because
            // XmlSerializer does not write null elements by default.
            get { return AssignedToFloor; }
            set { AssignedToFloor = value; }
        }

        /// <summary>
        /// Gets or sets the collection of hyperlinks to Areas of the System.
        /// </summary>        
        [XmlArray(ElementName = "Areas")]
        [XmlArrayItem(ElementName = "Area")]
        public List<AreaHyperReference> AssociatedAreas
        {
            // XML nests each item as an Area element inside an Areas element. JSON uses the name
            // Areas through the twin below.
            get { return GetValue<List<AreaHyperReference>>(PropertyType.AssociatedAreas); }
            set { UpdateValue(PropertyType.AssociatedAreas, value); }
        }

        /// <summary>
        /// Gets the boolean indicating whether the AssociatedAreas property is set or not.
        /// </summary>
        /// <value>True if the AssociatedAreas property is set, false otherwise</value>
        [XmlIgnore]
        public bool AssociatedAreasSpecified => this.AssociatedAreas != null && this.AssociatedAreas.Count != 0;

        /// <summary>
        /// Gets or sets the value that will be used by Json Serializer as the value or the AssociatedAreas property
        /// </summary>        
        [XmlIgnore]
        [DataMember(Name = "Areas", EmitDefaultValue = false)]
        public List<AreaHyperReference> AssociatedAreasForJsonSerializer
        {
            // Assigning through this twin replaces the list that CreateCollections or the
            // constructor created.
            get { return AssociatedAreasSpecified ? this.AssociatedAreas : null; }
            set { this.AssociatedAreas = value; }
        }

        /// <summary>
        /// Gets or sets the system status.
        /// </summary>
        [XmlIgnore]
        public SystemStatusEnum? SystemStatus
        {
            // Stored under the ConnectionStatus key, the same key that
            // SystemStatus.ConnectionStatus uses. It reaches the serializers only as a string,
            // through SystemStatusForSerialization.
            get { return GetValue<SystemStatusEnum?>(PropertyType.ConnectionStatus); }
            set { UpdateValue(PropertyType.ConnectionStatus, value); }
        }

        /// <summary>
        /// Gets or sets the system status for serialization and deserialization.
        /// </summary>
        [XmlAttribute(AttributeName = "SystemStatus")]
        [DataMember(Name = "SystemStatus", EmitDefaultValue = false)]
        public string SystemStatusForSerialization
        {
            // Serves as both an XML attribute and a JSON member. It is null when no status is set,
            // so both serializers leave it out.
            get { return this.SystemStatus.HasValue ? this.SystemStatus.Value.ToIntegrationString() : null; }
            set
            {
                // Null or empty text clears the status. Any other string goes to
                // ParseIntegrationString, which decides how unknown text is handled.
                if (string.IsNullOrEmpty(value))
                {
                    this.SystemStatus = null;
                    return;
                }

                this.SystemStatus = value.ParseIntegrationString<SystemStatusEnum>();
            }
        }

        /// <summary>
        /// Gets a boolean value indicating whether the this object contains data or not.
        /// </summary>
        /// <value>True if the object has data, False otherwise</value>
        public override bool HasData
        {
            get
            {
                // True as soon as any single flag is true. For example, a system holding only
                // TimeZone "UTC" has data. One holding only empty lists, empty strings and
                // data-less Date and Time wrappers depends on base.HasData alone. SystemParameters
                // uses this result to decide whether to serialize its System.
                return base.HasData || HyperionSettingsSpecified || WorkHoursSettingsSpecified || SubSystemsSpecified || LatitudeForXmlSerializerSpecified 
                    || LongitudeForXmlSerializerSpecified || TimeZoneSpecified || DateSpecified || TimeSpecified || ConnectionPropertiesSpecified 
                    || SerialNumberSpecified || ProductVersionSpecified || AssignedToFloorSpecified || AssociatedAreasSpecified || this.SystemStatus.HasValue
                    || this.SystemType.HasValue;
            }
        }

        /// <summary>
        /// Maintains clone semantics. Clones this instance by cloning the internal properties.
        /// </summary>
        /// <returns>A clone of this instance.</returns>
        public override object Clone()
        {
            // Both lists stay null when the source list is null or empty, so in that case the
            // clone receives null rather than an empty list.
            List<WorkHoursSetting> workHoursSetting = null;
            List<SystemHyperReference> subSystems = null;

            if (this.WorkHoursSettingsSpecified)
            {
                workHoursSetting = new List<WorkHoursSetting>();
                WorkHoursSettings.ForEach(setting =>
                {
                    // Each item is cloned, so editing the clone's settings does not change the
                    // source's items.
                    workHoursSetting.Add((WorkHoursSetting)setting.Clone());
                });
            }

            if (this.SubSystemsSpecified)
            {
                subSystems = new List<SystemHyperReference>();
                SubSystems.ForEach(subSystem =>
                {
                    // Each sub-system reference is cloned through SystemHyperReference.Clone,
                    // which copies its id, href, name and type.
                    subSystems.Add((SystemHyperReference)subSystem.Clone());
                });
            }

            // Strings go through string.Clone, which returns the same immutable instance. Id,
            // Latitude, Longitude and the nullable enums are value types and copy directly. Date
            // and Time are reduced to their DateTime values, which the constructor wraps again.
            SystemDefinition system = new SystemDefinition(
                Id,
                Href == null ? null : (string)Href.Clone(),
                HyperionSettings == null ? null : (HyperionSettingsHyperReference)HyperionSettings.Clone(),
                workHoursSetting,
                Name == null ? null : (string)Name.Clone(),
                Latitude,
                Longitude,
                this.TimeZoneSpecified ? (string)this.TimeZone.Clone() : null,
                this.DateSpecified ? this.Date.DateTime : null,
                this.TimeSpecified ? this.Time.DateTime : null,
                this.ConnectionPropertiesSpecified ? (SystemConnectionProperties)this.ConnectionProperties.Clone() : null,
                this.SerialNumberSpecified ? (string)this.SerialNumber.Clone() : null,
                this.ProductVersionSpecified ? (string)this.ProductVersion.Clone() : null,
                this.AssignedToFloorSpecified ? (AreaHyperReference)this.AssignedToFloor.Clone() : null,
                this.SystemStatus,
                this.SystemType);

            // Overwrites the empty list the constructor made. When the source had no sub-systems,
            // the clone's SubSystems becomes null, which SubSystemsSpecified still reads as unset.
            system.SubSystems = subSystems;
            system.SystemType = this.SystemType;

            // AssociatedAreas is copied into the list the constructor created, because the full
            // constructor has no parameter for areas.
            this.AssociatedAreas?.ForEach(areaHyperReference =>
            {
                system.AssociatedAreas.Add((AreaHyperReference)areaHyperReference.Clone());
            });
            return system;
        }

        /// <summary>
        /// Gets IEnumerable of PropertyType representing the possible values for this instance.
        /// </summary>
        /// <returns>IEnumerable of PropertyType.</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Adds this class's keys to the base keys. The SystemStatus property uses
            // ConnectionStatus and SubSystems uses SystemHyperReferences, so those keys appear
            // here instead of names matching the properties.
            return base.GetAllowablePropertyTypes().Concat(new[] {PropertyType.HyperionSettings, PropertyType.WorkHoursSettings,
                PropertyType.SystemHyperReferences, PropertyType.Latitude, PropertyType.Longitude, PropertyType.TimeZone,
                PropertyType.Date, PropertyType.Time, PropertyType.ConnectionProperties, PropertyType.SerialNumber, PropertyType.ProductVersion,
                PropertyType.AssignedToFloor, PropertyType.AssociatedAreas, PropertyType.ConnectionStatus, PropertyType.SystemType});
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected override void Initialize()
        {
            // The base runs first, and then the three lists are reset to empty ones.
            base.Initialize();
            this.CreateCollections();
        }

        /// <summary>
        /// Shared by the dictionary constructor and Initialize. It replaces whatever lists are
        /// currently stored with new empty ones.
        /// </summary>
        private void CreateCollections()
        {
            this.WorkHoursSettings = new List<WorkHoursSetting>();
            this.SubSystems = new List<SystemHyperReference>();
            this.AssociatedAreas = new List<AreaHyperReference>();
        }
    }
}
