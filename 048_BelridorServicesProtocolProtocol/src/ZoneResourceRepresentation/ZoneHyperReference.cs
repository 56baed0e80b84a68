/*
 * Describes a reference to a zone: the id, name, link and sort order handled by
 * IdHyperReferenceBase, plus control type, load type and two optional flags. Values live in the
 * base property store, and each typed property has companions that turn it into an attribute for
 * XmlSerializer and a member for DataContractSerializer. Enums travel as integration strings
 * through ToIntegrationString and ParseIntegrationString. Each nullable boolean is paired with a
 * non-nullable XML property and a Specified flag, so absent values are not written.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract;

namespace Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation
{
    [XmlType]
    [DataContract(Name = "Zone")]
    public class ZoneHyperReference : IdHyperReferenceBase
    {
        public ZoneHyperReference()
        {
        }

        public ZoneHyperReference(PropertyValueDictionary values) : base(values)
        {
        }

        public ZoneHyperReference(int? id, string name, string href, int? sortOrder, ControlType? controlType, bool? hasDaylightingSwitchLegs, bool? tuningAllowed, LoadType? loadType)
        {
            Id = id;
            Name = name;
            Href = href;
            SortOrder = sortOrder;
            ControlType = controlType;
            HasDaylightingSwitchLegs = hasDaylightingSwitchLegs;
            TuningAllowed = tuningAllowed;
            LoadType = loadType;
        }

        /// <summary>
        /// Text form of Id for both serializers: a missing Id gives an empty string, and Id 42
        /// gives "42".
        /// </summary>
        [XmlElement]
        public string PersistentId
        {
            get
            {
                var idAsString = string.Empty;
                if (Id.HasValue)
                {
                    idAsString = Id.Value.ToString();
                }

                return idAsString;
            }

            // A value that does not parse as an int, such as "abc", null or an empty string,
            // leaves Id unchanged rather than clearing it.
            set
            {
                int newIdValue;
                if (int.TryParse(value, out newIdValue))
                {
                    Id = newIdValue;
                }
            }
        }

        /// <summary>
        /// The getter yields an empty string for a null Id, so this flag is false exactly when Id
        /// has no value; Id 0 still counts as specified.
        /// </summary>
        [XmlIgnore]
        public bool PersistentIdSpecified { get { return !string.IsNullOrEmpty(PersistentId); } }

        [XmlIgnore]
        [DataMember(Name = "PersistentId", EmitDefaultValue = false)]
        public string PersistentIdForJsonSerializer { get { return PersistentIdSpecified ? PersistentId : null; } set { PersistentId = value; } }

        [XmlIgnore]
        public ControlType? ControlType { get { return GetValue<ControlType?>(PropertyType.ControlType); } set { UpdateValue(PropertyType.ControlType, value); } }

        [XmlAttribute(AttributeName = "ControlType")]
        [DataMember(Name = "ControlType", EmitDefaultValue = false)]
        public string ControlTypeForSerialization
        {
            get
            {
                return ControlType == null ? null : ControlType.Value.ToIntegrationString();
            }

            // Null or empty input clears the control type; any other text is handed to
            // ParseIntegrationString, and that method decides what happens to unknown names.
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    ControlType = null;
                }
                else
                {
                    ControlType = value.ParseIntegrationString<ControlType>(); 
                }
            }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? HasDaylightingSwitchLegs { get { return GetValue<bool?>(PropertyType.HasDaylightingSwitchLegs); } set { UpdateValue(PropertyType.HasDaylightingSwitchLegs, value); } }

        /// <summary>
        /// XmlSerializer consults HasDaylightingSwitchLegsForXmlSerializerSpecified before it reads
        /// this getter, so the .Value access is reached only while the flag holds a value; JSON
        /// uses the nullable property directly.
        /// </summary>
        [XmlAttribute(AttributeName = "HasDaylightingSwitchLegs")]
        public bool HasDaylightingSwitchLegsForXmlSerializer
        {
            get { return HasDaylightingSwitchLegs.Value; }
            set { HasDaylightingSwitchLegs = value; }
        }

        [XmlIgnore]
        public bool HasDaylightingSwitchLegsForXmlSerializerSpecified
        {
            get
            {
                return HasDaylightingSwitchLegs != null;
            }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? TuningAllowed { get { return GetValue<bool?>(PropertyType.TuningAllowed); } set { UpdateValue(PropertyType.TuningAllowed, value); } }

        /// <summary>
        /// Follows the same pattern as the daylighting flag: the XML attribute is written only
        /// while TuningAllowed is non-null.
        /// </summary>
        [XmlAttribute(AttributeName = "TuningAllowed")]
        public bool TuningAllowedForXmlSerializer
        {
            get { return TuningAllowed.Value; }
            set { TuningAllowed = value; }
        }

        [XmlIgnore]
        public bool TuningAllowedForXmlSerializerSpecified
        {
            get
            {
                return TuningAllowed != null;
            }
        }

        [XmlIgnore]
        public LoadType? LoadType { get { return GetValue<LoadType?>(PropertyType.LoadType); } set { UpdateValue(PropertyType.LoadType, value); } }
        [XmlAttribute(AttributeName = "LoadType")]
        [DataMember(Name = "LoadType", EmitDefaultValue = false)]
        public string LoadTypeForSerialization
        {
            get { return LoadType?.ToIntegrationString(); }
            // Mirrors the control type setter: an empty value clears the load type, and any other
            // text is parsed as a LoadType integration string.
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    LoadType = null;
                }
                else
                {
                    LoadType = value.ParseIntegrationString<LoadType>(); ;
                }
            }
        }

        /// <summary>
        /// Adds the zone-specific values to the base test; a false flag still counts as data
        /// because only null is treated as absent.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return base.HasData || ControlType != null || HasDaylightingSwitchLegsForXmlSerializerSpecified || TuningAllowedForXmlSerializerSpecified || LoadType != null;
            }
        }

        /// <summary>
        /// Builds the copy through the full constructor, so every value passes through the setters
        /// into a new property store; the enums, ints and booleans are value types and need no deep
        /// copy.
        /// </summary>
        public override object Clone()
        {
            return new ZoneHyperReference(
                Id,
                Name == null ? null : (string)Name.Clone(),
                Href == null ? null : (string)Href.Clone(),
                SortOrder,
                ControlType,
                HasDaylightingSwitchLegs,
                TuningAllowed,
                LoadType
                );
        }

        /// <summary>
        /// Extends the base key list with the four keys this class reads and writes.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(
                new[] { PropertyType.ControlType, PropertyType.HasDaylightingSwitchLegs, PropertyType.TuningAllowed, PropertyType.LoadType }
            );
        }
    }
}
