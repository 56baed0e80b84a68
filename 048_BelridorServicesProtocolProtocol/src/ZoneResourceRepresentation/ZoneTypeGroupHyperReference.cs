/*
 * Holds a link to a zone type group as an href plus an optional zone type, kept in the base
 * property store under the Href and ZoneType keys. In XML both go out as attributes: href only
 * when it is non-empty, and Type only when it has a value. JSON uses DataMember twins that return
 * null in the same cases. The zone type travels as its integration string and is parsed back the
 * same way. The definition class builds on this type, adding area, zones and occupancy settings.
 */
using System.Diagnostics.CodeAnalysis;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation
{
    /// <summary>
    /// Representation of a hyper-reference to a zonetypegroup, which includes
    /// an href, and the type of the zonetypegroup
    /// </summary>
    [XmlType]
    [DataContract(Name = "ZoneTypeGroup")]
    public class ZoneTypeGroupHyperReference : PropertyValueObjectBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZoneTypeGroupHyperReference"/> class.
        /// </summary>
        public ZoneTypeGroupHyperReference()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ZoneTypeGroupHyperReference"/> class.
        /// </summary>
        /// <param name="values"></param>
        public ZoneTypeGroupHyperReference(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ZoneTypeGroupHyperReference"/> class.
        /// </summary>
        /// <param name="href"></param>
        /// <param name="zoneType"></param>
        public ZoneTypeGroupHyperReference(string href, ZoneType? zoneType)
        {
            // Either argument may be null; it is stored as given, and HasData then depends on the
            // other one.
            this.Href = href;
            this.Type = zoneType;
        }

        /// <summary>
        /// URL for the zone type group
        /// </summary>
        [XmlAttribute(AttributeName = "href")]
        public string Href
        {
            get
            {
                // Read from the base store under the Href key; as an XmlAttribute it appears as
                // href on the element rather than as a child.
                return GetValue<string>(PropertyType.Href);
            }
            set
            {
                UpdateValue(PropertyType.Href, value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether Href is specified.
        /// </summary>
        [XmlIgnore]
        public bool HrefSpecified
        {
            get
            {
                // Both null and an empty string count as absent, so href="" is never emitted in
                // either format.
                return !string.IsNullOrEmpty(this.Href);
            }
        }

        /// <summary>
        /// Processes href for json serialization in order to not use the
        /// XmlAttribute type and have a regular href member
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "href", EmitDefaultValue = false)]
        public string HrefForJsonSerializer
        {
            get
            {
                // Null here lets EmitDefaultValue = false drop href from JSON, giving JSON a plain
                // href member in place of the XML attribute.
                return (this.HrefSpecified) ? Href : null;
            }
            set
            {
                this.Href = value;
            }
        }

        /// <summary>
        /// The type of the zonetypegroup (XmlIgnored, use TypeForSerialization for
        /// serialziation)
        /// </summary>
        [XmlIgnore]
        public ZoneType? Type
        {
            get
            {
                // Type itself is XmlIgnore'd and has no DataMember, so it reaches the wire only
                // through TypeForSerialization.
                return GetValue<ZoneType?>(PropertyType.ZoneType);
            }
            set
            {
                this.UpdateValue(PropertyType.ZoneType, value);
            }
        }

        /// <summary>
        /// The type property serialized
        /// </summary>
        [XmlAttribute(AttributeName = "Type")]
        [DataMember(Name = "Type", EmitDefaultValue = false)]
        public string TypeForSerialization
        {
            get
            {
                // With a value, the enum is converted by ToIntegrationString; with none, the
                // getter returns null, and XmlSerializer writes no attribute for a null string.
                return (this.Type.HasValue) ? Type.Value.ToIntegrationString() : null;
            }
            set
            {
                // Null and empty input both clear Type, so a blank Type attribute reads back as no
                // type instead of reaching the parser.
                if (string.IsNullOrEmpty(value))
                {
                    this.Type = null;
                }
                else
                {
                    // Any other text goes through ParseIntegrationString, the counterpart of the
                    // getter's ToIntegrationString.
                    this.Type = value.ParseIntegrationString<ZoneType>();
                }
            }
        }

        /// <summary>
        /// Returns true if has href or type specified
        /// </summary>
        public override bool HasData
        {
            get
            {
                // Either piece is enough: an instance with only a Type and no href still has data.
                return base.HasData ||
                    this.HrefSpecified ||
                    this.Type.HasValue;
            }
        }

        /// <summary>
        /// Creates and returns a clone of the zonetypegroup hyperreference message
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // ZoneType? is a value type, so passing Type copies it; the href is copied only when
            // it is not null.
            return new ZoneTypeGroupHyperReference(this.Href == null ? null : (string)this.Href.Clone(), this.Type);
        }

        /// <summary>
        /// Gets the allowable property types for the object.  This allowable properties
        /// are used for debugging when a set operation tries to write to a unsupported
        /// property.
        /// </summary>
        /// <returns></returns>
        protected override System.Collections.Generic.IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Only these two keys are allowed here; the definition class concatenates its own keys
            // onto this list.
            return new PropertyType[] { 
                PropertyType.Href,
                PropertyType.ZoneType,
            };
        }
    }
}
