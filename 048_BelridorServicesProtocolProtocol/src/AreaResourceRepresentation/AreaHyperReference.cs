/*
 * Represents one building area as a reference that carries its place in the hierarchy, its type
 * and state, and whether it holds controllable zones. All values live in the base's property
 * dictionary and are read and written through GetValue and UpdateValue, keyed by PropertyType.
 * Where a serializer needs it, a value also gets a companion shim: enums become integration
 * strings, nullable booleans get a plain bool plus a Specified flag for XML attributes, and empty
 * strings become null for JSON. As a result, both XmlSerializer and DataContract serialization
 * leave out every value that is not set.
 */
using Belridor.Core.Utils;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
    [XmlType]
    [DataContract(Name = "Area")]
    public class AreaHyperReference : IdHyperReferenceBase
    {
        public AreaHyperReference()
            : base() { }
        public AreaHyperReference(PropertyValueDictionary values)
            : base(values) { }

        /// <summary>
        /// Fills every area field through the property setters, so each value lands in the shared
        /// dictionary; AreaState stays unset here and is set only by the overload below.
        /// </summary>
        public AreaHyperReference(int? id,
                                 string name,
                                 string href,
                                 int? sortOrder,
                                 bool? hasControllableZones,
                                 bool? isLeaf,
                                 AreaType? areaType,
                                 string areaFullPath)
        {
            Id = id;
            Name = name;
            Href = href;
            SortOrder = sortOrder;

            HasControllableZones = hasControllableZones;
            IsLeaf = isLeaf;
            AreaType = areaType;
            AreaFullPath = areaFullPath;
        }

        public AreaHyperReference(int? id,
                                 string name,
                                 string href,
                                 int? sortOrder,
                                 bool? hasControllableZones,
                                 bool? isLeaf,
                                 AreaType? areaType,
                                 string areaFullPath,
                                 AreaState? areaState)
            : this(id, name, href, sortOrder, hasControllableZones, isLeaf, areaType, areaFullPath)
        {
            AreaState = areaState;
        }

        /// <summary>
        /// The enum is kept out of XML directly; the string property below carries it for both
        /// serializers.
        /// </summary>
        [XmlIgnore]
        public AreaType? AreaType
        {
            get { return GetValue<AreaType?>(PropertyType.AreaType); }
            set { UpdateValue(PropertyType.AreaType, value); }
        }
        [XmlAttribute(AttributeName = "AreaType")]
        [DataMember(Name = "AreaType", EmitDefaultValue = false)]
        public string AreaTypeForSerialization
        {
            get
            {
                // A null AreaType returns null, which makes XmlSerializer omit the attribute and
                // EmitDefaultValue=false drop the JSON member.
                if (AreaType == null)
                {
                    return null;
                }
                return AreaType.Value.ToIntegrationString();
            }
            set
            {
                // Empty or missing text clears the value instead of being parsed, so an empty
                // attribute reads back as null.
                if (string.IsNullOrEmpty(value))
                {
                    AreaType = null;
                }
                else
                {
                    AreaType = value.ParseIntegrationString<AreaType>();
                }
            }
        }

        /// <summary>
        /// DataContract serializes the nullable directly and skips it when null; XmlSerializer
        /// cannot write a nullable as an attribute, so it uses the bool shim and its Specified flag
        /// instead.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? HasControllableZones
        {
            get { return GetValue<bool?>(PropertyType.HasControllableZones); }
            set { UpdateValue(PropertyType.HasControllableZones, value); }
        }
        [XmlAttribute(AttributeName = "HasControllableZones")]
        public bool HasControllableZonesForXmlSerializer
        {
            // XmlSerializer reads this only when the Specified property below is true, so the
            // value is non-null whenever it is serialized.
            get { return HasControllableZones!.Value; }
            set { HasControllableZones = value; }
        }
        /// <summary>
        /// Follows XmlSerializer's Specified naming convention: false suppresses the attribute, and
        /// a document without it leaves HasControllableZones null.
        /// </summary>
        [XmlIgnore]
        public bool HasControllableZonesForXmlSerializerSpecified
        { get { return HasControllableZones != null; } }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? IsLeaf
        {
            get { return GetValue<bool?>(PropertyType.IsLeaf); }
            set { UpdateValue(PropertyType.IsLeaf, value); }
        }
        /// <summary>
        /// Uses the same shim and Specified pairing as HasControllableZones.
        /// </summary>
        [XmlAttribute(AttributeName = "IsLeaf")]
        public bool IsLeafForXmlSerializer
        {
            get { return IsLeaf!.Value; }
            set { IsLeaf = value; }
        }
        [XmlIgnore]
        public bool IsLeafForXmlSerializerSpecified
        { get { return IsLeaf != null; } }

        /// <summary>
        /// Text form of Id for XML: an Id of 42 becomes "42", and a null Id gives an empty string
        /// rather than null.
        /// </summary>
        [XmlElement]
        public string PersistentId
        {
            get
            {
                string persistentId = string.Empty;
                if (Id != null)
                {
                    persistentId = Id.Value.ToString();
                }
                return persistentId;
            }
            set
            {
                // Text that is not an integer, such as "abc" or an empty string, is ignored and
                // leaves Id as it was.
                if (int.TryParse(value, out int id))
                {
                    Id = id;
                }
            }
        }
        /// <summary>
        /// Empty text, meaning a null Id, keeps the PersistentId element out of XML.
        /// </summary>
        [XmlIgnore]
        public bool PersistentIdSpecified
        {
            get { return !string.IsNullOrEmpty(PersistentId); }
        }
        /// <summary>
        /// JSON view of PersistentId: returns null instead of an empty string, so
        /// EmitDefaultValue=false leaves the member out.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "PersistentId", EmitDefaultValue = false)]
        public string? PersistentIdForJsonSerializer
        {
            get => PersistentIdSpecified ? PersistentId : null;
            set => PersistentId = value;
        }

        /// <summary>
        /// Written as an XML attribute only when AreaFullPathSpecified is true.
        /// </summary>
        [XmlAttribute(AttributeName = "AreaFullPath")]
        public string AreaFullPath
        {
            get { return GetValue<string>(PropertyType.AreaFullPath); }
            set { UpdateValue(PropertyType.AreaFullPath, value); }
        }

        /// <summary>
        /// Maps an empty path to null, so the JSON member is dropped in the same cases as the XML
        /// attribute.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "AreaFullPath", EmitDefaultValue = false)]
        public string? AreaFullPathForJsonSerializer
        {
            get => AreaFullPathSpecified ? AreaFullPath : null;
            set => AreaFullPath = value;
        }
        [XmlIgnore]
        public bool AreaFullPathSpecified
        {
            get { return !string.IsNullOrEmpty(AreaFullPath); }
        }

        [XmlIgnore]
        public AreaState? AreaState
        {
            get => GetValue<AreaState?>(PropertyType.AreaState);
            set => UpdateValue(PropertyType.AreaState, value);
        }

        /// <summary>
        /// Same string conversion as AreaType, used both for the XML attribute and for the JSON
        /// member named AreaState.
        /// </summary>
        [XmlAttribute(AttributeName = "AreaState")]
        [DataMember(Name = "AreaState", EmitDefaultValue = false)]
        public string? AreaStateForSerialization
        {
            get
            {
                if (AreaState == null)
                {
                    return null;
                }
                return AreaState.Value.ToIntegrationString();
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    AreaState = null;
                }
                else
                {
                    AreaState = value.ParseIntegrationString<AreaState>();
                }
            }
        }

        /// <summary>
        /// True when the base reports data or any area-specific value is present; an empty
        /// AreaFullPath counts as absent.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return base.HasData ||
                    AreaFullPathSpecified ||
                    AreaType != null ||
                    HasControllableZones != null ||
                    IsLeaf != null ||
                    AreaState != null;
            }
        }

        /// <summary>
        /// Builds the copy through the nine-argument constructor, so only the values it takes are
        /// carried over; string.Clone returns the same reference, so the copy shares those
        /// immutable strings.
        /// </summary>
        public override object Clone()
        {
            return new AreaHyperReference(Id,
                                          (string?)Name?.Clone(),
                                          (string?)Href?.Clone(),
                                          SortOrder,
                                          HasControllableZones,
                                          IsLeaf,
                                          AreaType,
                                          (string?)AreaFullPath?.Clone(),
                                          AreaState);
        }
        /// <summary>
        /// Extends the base's accepted keys with the five area fields, so the getters and setters
        /// above can store them.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes()
                       .Concat(new PropertyType[] { PropertyType.HasControllableZones,
                                                    PropertyType.IsLeaf,
                                                    PropertyType.AreaType,
                                                    PropertyType.AreaFullPath,
                                                    PropertyType.AreaState });
        }
    }
}
