/*
 * Defines the sensor message bodies: a single sensor definition, a single sensor status, and a
 * list of sensor statuses. Every value is read and written through the base class's GetValue and
 * UpdateValue under a PropertyType key. SensorHyperReference adds the sensor type to the
 * identifying fields of IdHyperReferenceBase, SensorDefinition adds the link-assignment flag, and
 * SensorStatus pairs a hyper-reference with a reading. Each member that can be empty has two
 * faces: a typed property marked XmlIgnore, and a serializer-facing twin. A Specified flag makes
 * XmlSerializer skip the twin, and a null return makes the data contract omit it. Clone rebuilds
 * objects through constructors, so nested definitions and statuses in the copy are new instances.
 */
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.SensorResourceRepresentation
{
    /// <summary>
    /// Represents a list of statuses for all sensors.
    /// </summary>
    [XmlType(TypeName = "MultipleSensorStatuses"), DataContract]
    public class MultipleSensorStatuses : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Chains to the dictionary constructor with null, so both construction paths end with an
        /// empty status list.
        /// </summary>
        public MultipleSensorStatuses() : this(null) { }

        /// <summary>
        /// Sets the empty list after the base constructor has run, unless the values supplied one.
        /// </summary>
        public MultipleSensorStatuses(PropertyValueDictionary values) : base(values)
        {
            // Initialize the collections.
            this.SensorStatuses = this.SensorStatuses ?? new List<SensorStatus>();
        }

        /// <summary>
        /// Represents a list of statuses for all sensors.
        /// </summary>
        [XmlArray, XmlArrayItem(ElementName = "ShadeGroupStatus")]
        public List<SensorStatus> SensorStatuses
        {
            get { return GetValue<List<SensorStatus>>(PropertyType.SensorStatuses); }
            set { UpdateValue(PropertyType.SensorStatuses, value); }
        }

        /// <summary>
        /// XmlSerializer checks a public bool named after the member plus Specified. When the list
        /// is empty or null, the ShadeGroupStatus array is left out of the XML.
        /// </summary>
        [XmlIgnore]
        public bool SensorStatusesSpecified
        {
            get
            {
                return this.SensorStatuses != null && this.SensorStatuses.Count > 0;
            }
        }

        /// <summary>
        /// Returns null for an empty list, so EmitDefaultValue = false drops the ShadeGroupStatuses
        /// member from JSON. The setter writes straight through to SensorStatuses, so a
        /// deserialized list becomes the stored one.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ShadeGroupStatuses", EmitDefaultValue = false)]
        public List<SensorStatus> SensorStatusesForJsonSerialization
        {
            get
            {
                if (SensorStatusesSpecified)
                {
                    return SensorStatuses;
                }

                return null;
            }

            set
            {
                SensorStatuses = value;
            }
        }

        /// <summary>
        /// True when the base reports data or the list holds at least one status; an empty list by
        /// itself counts as no data.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return base.HasData || this.SensorStatusesSpecified;
            }
        }

        /// <summary>
        /// The new instance already has an empty list from its constructor, and a Clone of each
        /// status is added to it. The copy's list and items are therefore separate objects from
        /// this one's. Each result is cast back to SensorStatus because Clone returns object.
        /// </summary>
        public override object Clone()
        {
            MultipleSensorStatuses clone = new()
            {
            };

            this.SensorStatuses?.ForEach(sensorStatus => clone.SensorStatuses.Add((SensorStatus)sensorStatus.Clone()));
            return clone;
        }

        /// <summary>
        /// Limits this object to the single SensorStatuses key.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[]
            {
                PropertyType.SensorStatuses,
            };
        }
    }

    /// <summary>
    /// Represents a single sensor.
    /// </summary>
    [XmlType(TypeName = "OneSensor"), DataContract(Name = "OneSensor")]
    public class OneSensorDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneSensorDefinition() { }

        public OneSensorDefinition(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Stores the definition through the Sensor property, so it lands under the
        /// SensorDefinition key like a value set later.
        /// </summary>
        public OneSensorDefinition(SensorDefinition sensorDefinition)
        {
            this.Sensor = sensorDefinition;
        }

        /// <summary>
        /// Represents the definition of a single sensor.
        /// </summary>
        [XmlElement]
        public SensorDefinition Sensor
        {
            get { return GetValue<SensorDefinition>(PropertyType.SensorDefinition); }
            set { UpdateValue(PropertyType.SensorDefinition, value); }
        }

        /// <summary>
        /// Treats a definition without data like a missing one. The Sensor element is written only
        /// when the definition is non-null and its HasData is true.
        /// </summary>
        [XmlIgnore]
        public bool SensorSpecified
        {
            get
            {
                return this.Sensor != null && this.Sensor.HasData;
            }
        }

        /// <summary>
        /// Mirrors SensorSpecified for JSON: a null or empty definition returns null and is omitted
        /// from the Sensor member.
        /// </summary>
        [XmlIgnore, DataMember(Name = "Sensor", EmitDefaultValue = false)]
        public SensorDefinition SensorForJsonSerializer
        {
            get
            {
                if (SensorSpecified)
                {
                    return Sensor;
                }

                return null;
            }

            set
            {
                Sensor = value;
            }
        }

        /// <summary>
        /// Has data if the base does or the contained definition has data of its own.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return base.HasData || this.SensorSpecified;
            }
        }

        /// <summary>
        /// A null definition stays null. Otherwise SensorDefinition.Clone produces a new
        /// definition, which is wrapped through the copying constructor.
        /// </summary>
        public override object Clone()
        {
            return new OneSensorDefinition(this.Sensor == null ? null : (SensorDefinition)this.Sensor.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[]
            {
                PropertyType.SensorDefinition,
            };
        }
    }

    /// <summary>
    /// Represents a status for a single sensor.
    /// </summary>
    [XmlType, DataContract]
    public class OneSensorStatus : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneSensorStatus() { }

        public OneSensorStatus(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Stores the status under the SensorStatus key through its property.
        /// </summary>
        public OneSensorStatus(SensorStatus sensorStatus)
        {
            this.SensorStatus = sensorStatus;
        }

        /// <summary>
        /// Represents a single status for a given sensor.
        /// </summary>
        [XmlElement]
        public SensorStatus SensorStatus
        {
            get { return GetValue<SensorStatus>(PropertyType.SensorStatus); }
            set { UpdateValue(PropertyType.SensorStatus, value); }
        }

        /// <summary>
        /// The SensorStatus element is written only for a non-null status whose HasData is true, so
        /// an empty status is treated as absent.
        /// </summary>
        [XmlIgnore]
        public bool SensorStatusSpecified
        {
            get
            {
                return this.SensorStatus != null && this.SensorStatus.HasData;
            }
        }

        /// <summary>
        /// Returns null when SensorStatusSpecified is false, so the JSON SensorStatus member is
        /// omitted in the same cases as the XML element.
        /// </summary>
        [XmlIgnore, DataMember(Name = "SensorStatus", EmitDefaultValue = false)]
        public SensorStatus SensorStatusForJsonSerializer
        {
            get
            {
                if (SensorStatusSpecified)
                {
                    return this.SensorStatus;
                }

                return null;
            }

            set
            {
                this.SensorStatus = value;
            }
        }

        public override bool HasData
        {
            get
            {
                return base.HasData || this.SensorStatusSpecified;
            }
        }

        /// <summary>
        /// Clones a non-null status through SensorStatus.Clone and wraps it; null stays null.
        /// </summary>
        public override object Clone()
        {
            return new OneSensorStatus(this.SensorStatus == null ? null : (SensorStatus)this.SensorStatus.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[]
            {
                PropertyType.SensorStatus,
            };
        }
    }

    /// <summary>
    /// Represents a sensor definition.
    /// </summary>
    [XmlType(TypeName = "Sensor"), DataContract(Name = "Sensor")]
    public class SensorDefinition : SensorHyperReference
    {
        public SensorDefinition() { }

        public SensorDefinition(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Passes the five identifying values to SensorHyperReference, then stores the link flag. A
        /// null flag leaves IsAssignedToLink out of both formats.
        /// </summary>
        public SensorDefinition(int? id, string name, string href, int? sortOrder, SensorType? sensorType, bool? isAssignedToLink) : base(id, name, href, sortOrder, sensorType)
        {
            this.IsAssignedToLink = isAssignedToLink;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this sensor is assigned to a link or not.
        /// </summary>
        [XmlIgnore, DataMember(EmitDefaultValue = false)]
        public bool? IsAssignedToLink
        {
            get { return GetValue<bool?>(PropertyType.IsAssignedToLink); }
            set { UpdateValue(PropertyType.IsAssignedToLink, value); }
        }

        /// <summary>
        /// Plain bool XML face of IsAssignedToLink; the nullable property carries the DataMember
        /// for JSON. The getter dereferences with .Value, so it can only be read while
        /// IsAssignedToLinkForXmlSerializerSpecified is true, which is the only case in which
        /// XmlSerializer reads it.
        /// </summary>
        [XmlElement(ElementName = "IsAssignedToLink")]
        public bool IsAssignedToLinkForXmlSerializer
        {
            get
            {
                return this.IsAssignedToLink!.Value;
            }
            set
            {
                this.IsAssignedToLink = value;
            }

        }

        /// <summary>
        /// Lets XmlSerializer skip the IsAssignedToLink element when the flag is null. For example,
        /// true or false is written as an element, and null writes nothing.
        /// </summary>
        [XmlIgnore]
        public bool IsAssignedToLinkForXmlSerializerSpecified
        {
            get
            {
                return this.IsAssignedToLink != null;
            }
        }

        /// <summary>
        /// The test is for null, not for true, so a definition whose only value is IsAssignedToLink
        /// = false still has data.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return base.HasData || this.IsAssignedToLink != null;
            }
        }

        /// <summary>
        /// Rebuilds through the six-value constructor, carrying id, name, href, sort order, sensor
        /// type and link flag into a new instance.
        /// </summary>
        public override object Clone()
        {
            return new SensorDefinition(this.Id, this.Name == null ? null : (string)this.Name.Clone(), this.Href == null ? null : (string)this.Href.Clone(), this.SortOrder, this.SensorType, this.IsAssignedToLink);
        }

        /// <summary>
        /// Concatenates IsAssignedToLink onto the inherited key set, so keys allowed by
        /// SensorHyperReference and IdHyperReferenceBase stay allowed.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new PropertyType[]
            {
                PropertyType.IsAssignedToLink,
            });
        }
    }

    /// <summary>
    /// Defines a hyper-reference to a sensor.
    /// </summary>
    [XmlType, DataContract(Name = "Sensor")]
    public class SensorHyperReference : IdHyperReferenceBase
    {
        public SensorHyperReference()
        {
        }

        public SensorHyperReference(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Assigns each value through its property, so each is stored under its own PropertyType
        /// key. Nulls leave the matching members out of the output.
        /// </summary>
        public SensorHyperReference(int? id, string name, string href, int? sortOrder, SensorType? sensorType)
        {
            this.Id = id;
            this.Name = name;
            this.Href = href;
            this.SortOrder = sortOrder;
            this.SensorType = sensorType;
        }

        /// <summary>
        /// Kept out of XML because SensorTypeForSerialization writes the enum as an integration
        /// string.
        /// </summary>
        [XmlIgnore]
        public SensorType? SensorType
        {
            get { return GetValue<SensorType?>(PropertyType.SensorType); }
            set { UpdateValue(PropertyType.SensorType, value); }
        }

        /// <summary>
        /// One face for both formats: a SensorType attribute in XML and a SensorType member in
        /// JSON. A null type returns null, so XmlSerializer skips the attribute and the data
        /// contract omits the member. When reading, null or empty text clears the type. Any other
        /// text goes through ParseIntegrationString for SensorType.
        /// </summary>
        [XmlAttribute(AttributeName = "SensorType")]
        [DataMember(Name = "SensorType", EmitDefaultValue = false)]
        public string? SensorTypeForSerialization
        {
            get
            {
                if (this.SensorType == null)
                {
                    return null;
                }
                return this.SensorType.Value.ToIntegrationString<SensorType>();
            }

            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.SensorType = null;
                    return;
                }
                this.SensorType = value.ParseIntegrationString<SensorType>();
            }
        }

        /// <summary>
        /// Copies the five identifying values into a new instance through the same constructor used
        /// to build one.
        /// </summary>
        public override object Clone()
        {
            return new SensorHyperReference(this.Id, this.Name == null ? null : (string)this.Name.Clone(), this.Href == null ? null : (string)this.Href.Clone(),
                        this.SortOrder, this.SensorType);
        }

        /// <summary>
        /// Adds SensorType to the keys allowed by IdHyperReferenceBase.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new PropertyType[]
            {
                PropertyType.SensorType,
            });
        }
    }

    /// <summary>
    /// Represents a sensor status.
    /// </summary>
    [XmlType, DataContract]
    public class SensorStatus : PropertyValueObjectBase
    {
        public SensorStatus() { }

        public SensorStatus(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Forwards with a null reading, so the status carries only the sensor reference and no
        /// SensorReading element or member is written.
        /// </summary>
        public SensorStatus(int? id, string name, string href, int? sortOrder, SensorType? sensorType) : this(id, name, href, sortOrder, sensorType, null)
        {
        }

        /// <summary>
        /// Builds a new sensor reference from the five identifying values instead of taking an
        /// existing one; Clone goes through this overload.
        /// </summary>
        public SensorStatus(int? id, string name, string href, int? sortOrder, SensorType? sensorType, int? sensorReading)
        {
            Sensor = new SensorHyperReference(id, name, href, sortOrder, sensorType);
            this.SensorReading = sensorReading;
        }


        /// <summary>
        /// Takes the given reference as it is, including null.
        /// </summary>
        public SensorStatus(SensorHyperReference sensor, int? sensorReading)
        {
            Sensor = sensor;
            this.SensorReading = sensorReading;
        }

        /// <summary>
        /// Hyper-reference to Sensor object.
        /// </summary>
        [XmlElement]
        public SensorHyperReference Sensor
        {
            get { return GetValue<SensorHyperReference>(PropertyType.SensorHyperReference); }
            set { UpdateValue(PropertyType.SensorHyperReference, value); }
        }

        /// <summary>
        /// A reference without data is treated as absent, so the Sensor element and the JSON Sensor
        /// member are written only when it has data.
        /// </summary>
        [XmlIgnore]
        public bool SensorSpecified
        {
            get
            {
                return this.Sensor != null && Sensor.HasData;
            }
        }

        /// <summary>
        /// Returns null whenever SensorSpecified is false, keeping the JSON output in step with the
        /// XML output.
        /// </summary>
        [XmlIgnore, DataMember(Name = "Sensor", EmitDefaultValue = false)]
        public SensorHyperReference SensorForJsonSerializer
        {
            get
            {
                if (SensorSpecified)
                {
                    return this.Sensor;
                }

                return null;
            }

            set
            {
                this.Sensor = value;
            }
        }

        /// <summary>
        /// Status returned from the daylighting sensor.  This read-only unit-less value ranges from zero to 1000.
        /// </summary>
        [XmlIgnore, DataMember(EmitDefaultValue = false)]
        [StatusProperty(true)]
        public int? SensorReading
        {
            get { return GetValue<int?>(PropertyType.SensorReading); }
            set { UpdateValue(PropertyType.SensorReading, value); }
        }

        // XML serialization only
        [XmlElement(ElementName = "SensorReading")]
        public int SensorReadingForXmlSerializer
        {
            // Dereferences with .Value, so it is valid only while
            // SensorReadingForXmlSerializerSpecified is true, which is when XmlSerializer reads
            // it.
            get
            {
                return SensorReading!.Value;
            }
            set
            {
                SensorReading = value;
            }

        }

        #region XML Serialization only methods.
        /// <summary>
        /// Suppresses the SensorReading element only when the reading is null. A reading of 0 is
        /// still written, because only null counts as absent.
        /// </summary>
        [XmlIgnore]
        public bool SensorReadingForXmlSerializerSpecified
        {
            get
            {
                return this.SensorReading != null;
            }
        }
        #endregion

        /// <summary>
        /// Any one of base data, a sensor reference with data, or a set reading (including 0) makes
        /// the status non-empty.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return base.HasData || this.SensorSpecified || SensorReading != null;
            }
        }

        /// <summary>
        /// Flattens the reference into its five fields and rebuilds both objects through the
        /// six-value constructor. When Sensor is null, each field falls back to null. The clone
        /// then gets a new reference with all fields null rather than a null Sensor.
        /// </summary>
        public override object Clone()
        {
            return new SensorStatus(this.Sensor == null ? null : this.Sensor.Id, this.Sensor == null ? null : this.Sensor.Name == null ? null : (string)this.Sensor.Name.Clone(), this.Sensor == null ? null : this.Sensor.Href == null ? null : (string)this.Sensor.Href.Clone(),
                this.Sensor == null ? null : this.Sensor.SortOrder, this.Sensor == null ? null : this.Sensor.SensorType, this.SensorReading);
        }

        /// <summary>
        /// Lists its two keys, the reference and the reading, directly rather than concatenating a
        /// base set.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[]
            {   PropertyType.SensorHyperReference,
                PropertyType.SensorReading,
            };
        }

        /// <summary>
        /// Both lookups pass this type to the shared base helper and differ only in the flag: false
        /// here, and true in the subscription variant. SensorReading is the member marked
        /// StatusProperty(true).
        /// </summary>
        public static ReadOnlyCollection<string> GetStatusPropertyNames()
        {
            return PropertyValueObjectBase.GetStatusPropertyNames(typeof(SensorStatus), false);
        }

        public static ReadOnlyCollection<string> GetStatusPropertyNamesForSubscription()
        {
            return PropertyValueObjectBase.GetStatusPropertyNames(typeof(SensorStatus), true);
        }
    }
}
