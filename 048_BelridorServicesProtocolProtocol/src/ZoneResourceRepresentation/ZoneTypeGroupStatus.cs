/*
 * Reports the live state of one zone type group: a reference to the group plus four optional level
 * readings. These are a numeric Level and three enum levels for switched, receptacle and contact
 * closure output devices. Each value sits in the base property store under its own PropertyType
 * key and counts as absent when null. XmlSerializer writes the plain properties, guided by the
 * ...Specified flags. JSON reads and writes the XmlIgnore'd ...ForJsonSerializer twins, which
 * return null when unspecified and carry the enum levels as integration strings. HasData is true
 * once any one part is present, and Clone copies the levels and deep-clones the group reference.
 */
using System.Diagnostics.CodeAnalysis;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation
{
    /// <summary>
    /// Status about a zone type group.  The type contains links to all
    /// associated zones as a convenience to the client
    /// </summary>
    [XmlType]
    [DataContract]
    public class ZoneTypeGroupStatus : PropertyValueObjectBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZoneTypeGroupStatus"/> class.
        /// </summary>
        public ZoneTypeGroupStatus()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ZoneTypeGroupStatus"/> class.
        /// </summary>
        /// <param name="values"></param>
        public ZoneTypeGroupStatus(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ZoneTypeGroupStatus"/> class.
        /// </summary>
        /// <param name="zoneTypeGroup"></param>
        public ZoneTypeGroupStatus(ZoneTypeGroupHyperReference zoneTypeGroup)
            : this(zoneTypeGroup, default(CCOLevel?), default(int?), default(ReceptacleLevel?), default(SwitchedLevel?))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ZoneTypeGroupStatus"/> class.
        /// </summary>
        /// <param name="zoneTypeGroup"></param>
        /// <param name="cCOLevel"></param>
        /// <param name="level"></param>
        /// <param name="receptacleLevel"></param>
        /// <param name="switchedLevel"></param>
        public ZoneTypeGroupStatus(
            ZoneTypeGroupHyperReference zoneTypeGroup,
            CCOLevel? cCOLevel,
            int? level,
            ReceptacleLevel? receptacleLevel,
            SwitchedLevel? switchedLevel)
        {
            // Every argument is stored as given, so a null level leaves that reading unspecified
            // and the one-argument constructor yields a status with the group reference only.
            this.ZoneTypeGroup = zoneTypeGroup;
            this.Level = level;
            this.SwitchedLevel = switchedLevel;
            this.ReceptacleLevel = receptacleLevel;
            this.CCOLevel = cCOLevel;
        }

        /// <summary>
        /// Zone Type GroupHyperreference for this status
        /// </summary>
        [XmlElement]
        public ZoneTypeGroupHyperReference ZoneTypeGroup
        {
            get
            {
                // Stored under the ZoneTypeGroupHyperReference key; the object is kept by
                // reference, not copied.
                return this.GetValue<ZoneTypeGroupHyperReference>(PropertyType.ZoneTypeGroupHyperReference);
            }
            set
            {
                this.UpdateValue(PropertyType.ZoneTypeGroupHyperReference, value);
            }
        }

        /// <summary>
        /// The Level status for this zone type group.  Will be null if the devices in the zone are not
        /// all static levels (for example, 2 switches with different capabilities within the same 
        /// zone type group).  In that case, switchedlevel or receptaclelevel should be examined to
        /// see the status
        /// </summary>
        [XmlElement]
        public int? Level
        {
            get
            {
                // A null Level means no single numeric level applies, and LevelSpecified and the
                // JSON twin then treat it as absent.
                return this.GetValue<int?>(PropertyType.Level);
            }
            set
            {
                this.UpdateValue(PropertyType.Level, value);
            }
        }

        /// <summary>
        /// The Switched level status for this zone type group.  Will be null if the zone type group contains
        /// devices that have different switched statuses (for example, 1 switch has a level of 100, and another
        /// a level of 0)
        /// </summary>
        [XmlElement]
        [StatusProperty(true)]
        public SwitchedLevel? SwitchedLevel
        {
            get
            {
                // XML writes this enum property directly, while JSON goes through
                // SwitchedLevelForJsonSerializer as text.
                return this.GetValue<SwitchedLevel?>(PropertyType.SwitchedLevel);
            }
            set
            {
                this.UpdateValue(PropertyType.SwitchedLevel, value);
            }
        }

        /// <summary>
        /// The receptacle level status for this zone type group. Will be null if the zone type group contains
        /// devices that have different receptacle statuses (for example, 1 receptacle has a lelve of 100, and another
        /// a level of 0)
        /// </summary>
        [XmlElement]
        [StatusProperty(true)]
        public ReceptacleLevel? ReceptacleLevel
        {
            get
            {
                // As with SwitchedLevel, XML writes the enum directly and JSON uses the string
                // twin below.
                return this.GetValue<ReceptacleLevel?>(PropertyType.ReceptacleLevel);
            }
            set
            {
                this.UpdateValue(PropertyType.ReceptacleLevel, value);
            }
        }
        /// <summary>
        /// The Contact Closure Output level status for this zone type group.  Will be null if the zone type group contains
        /// devices that have different contact closure statuses.
        /// </summary>
        [XmlElement]
        public CCOLevel? CCOLevel
        {
            get
            {
                // XML writes the contact closure output enum directly, and JSON uses
                // CCOLevelForJsonSerializer.
                return GetValue<CCOLevel?>(PropertyType.CCOLevel);
            }
            set
            {
                this.UpdateValue(PropertyType.CCOLevel, value);
            }
        }

        /// <summary>
        /// PreSerialization hook for Zonetypegrouphyperreference member (based on ZoneTypeGroup != null)
        /// </summary>
        [XmlIgnore]
        public bool ZoneTypeGroupSpecified
        {
            get
            {
                // A group reference with neither href nor type counts as unspecified, so it is
                // omitted just like a null one.
                return (this.ZoneTypeGroup != null) && this.ZoneTypeGroup.HasData;
            }
        }

        /// <summary>
        /// PostDeserialization hook for Zonetypegrouphyperreference member
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ZoneTypeGroup", EmitDefaultValue = false)]
        public ZoneTypeGroupHyperReference ZoneTypeGroupForJsonSerializer
        {
            get
            {
                // Null for a missing or empty group reference, so JSON leaves out ZoneTypeGroup.
                return this.ZoneTypeGroupSpecified ? this.ZoneTypeGroup : null;
            }
            set
            {
                this.ZoneTypeGroup = value;
            }
        }

        /// <summary>
        /// PreSerialization hook for Level member (based on Level.HasValue)
        /// </summary>
        [XmlIgnore]
        public bool LevelSpecified
        {
            get
            {
                // Zero is a real level: Level = 0 gives true and is written, and only null is left
                // out.
                return this.Level.HasValue;
            }
        }

        /// <summary>
        /// PostDeserialization hook for Level member
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Level", EmitDefaultValue = false)]
        public int? LevelForJsonSerializer
        {
            get
            {
                // Passes Level through when it has a value and gives null otherwise, which
                // EmitDefaultValue = false drops from JSON.
                return this.LevelSpecified ? this.Level : default(int?);
            }
            set
            {
                this.Level = value;
            }
        }

        /// <summary>
        /// PreSerialization hook for SwitchedLevel member (based on SwitchedLevel.HasValue)
        /// </summary>
        [XmlIgnore]
        public bool SwitchedLevelSpecified
        {
            get
            {
                return this.SwitchedLevel.HasValue;
            }
        }

        /// <summary>
        /// PostDeserialization hook for SwitchedLevel member
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "SwitchedLevel", EmitDefaultValue = false)]
        public string SwitchedLevelForJsonSerializer
        {
            get
            {
                // JSON carries the switched level as its integration string, not as the enum type,
                // and gets null when there is no value.
                return this.SwitchedLevelSpecified ? this.SwitchedLevel.Value.ToIntegrationString() : null;
            }
            set
            {
                // Null or empty text clears the level; any other text is parsed back with
                // ParseIntegrationString, the counterpart of the getter's conversion.
                this.SwitchedLevel = string.IsNullOrEmpty(value) ? default(SwitchedLevel?) : value.ParseIntegrationString<SwitchedLevel>();
            }
        }

        /// <summary>
        /// PreSerialization hook for ReceptacleLevel member (based on ReceptacleLevel.HasValue)
        /// </summary>
        [XmlIgnore]
        public bool ReceptacleLevelSpecified
        {
            get
            {
                // HasValue is the whole test, so every defined SwitchedLevel value is emitted,
                // whatever its underlying number.
                return this.ReceptacleLevel.HasValue;
            }
        }

        /// <summary>
        /// PostDeserialization hook for ReceptacleLevel member
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ReceptacleLevel", EmitDefaultValue = false)]
        public string ReceptacleLevelForJsonSerializer
        {
            get
            {
                // Uses the same string conversion as SwitchedLevel, applied to ReceptacleLevel
                // values.
                return this.ReceptacleLevelSpecified ? this.ReceptacleLevel.Value.ToIntegrationString() : null;
            }
            set
            {
                // Blank text clears the receptacle level instead of being parsed.
                this.ReceptacleLevel = string.IsNullOrEmpty(value) ? default(ReceptacleLevel?) : value.ParseIntegrationString<ReceptacleLevel>();
            }
        }

        /// <summary>
        /// PreSerialization hook for CCOLevel member (based on CCOLevel.HasValue)
        /// </summary>
        [XmlIgnore]
        public bool CCOLevelSpecified
        {
            get
            {
                return this.CCOLevel.HasValue;
            }
        }

        /// <summary>
        /// PostDeserialization hook for CCOLevel member
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "CCOLevel", EmitDefaultValue = false)]
        public string CCOLevelForJsonSerializer
        {
            get
            {
                // Gives the contact closure output level as its integration string, or null when
                // it is unset.
                return this.CCOLevelSpecified ? this.CCOLevel.Value.ToIntegrationString() : null;
            }
            set
            {
                // Blank text clears CCOLevel; any other text is parsed as a CCOLevel.
                this.CCOLevel = string.IsNullOrEmpty(value) ? default(CCOLevel?) : value.ParseIntegrationString<CCOLevel>();
            }
        }

        /// <summary>
        /// Returns true if has message and is specified
        /// </summary>
        public override bool HasData
        {
            get
            {
                // Any single part suffices: a status holding only Level = 0 and no group reference
                // still has data.
                return base.HasData ||
                    this.ZoneTypeGroupSpecified ||
                    this.LevelSpecified ||
                    this.SwitchedLevelSpecified ||
                    this.ReceptacleLevelSpecified ||
                    this.CCOLevelSpecified;
            }
        }

        /// <summary>
        /// Creates and returns a clone of the zonetypegroup status message
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // Arguments follow the constructor's order of CCOLevel, Level, ReceptacleLevel,
            // SwitchedLevel, which differs from the property order above. The nullable levels are
            // value types and copy directly, while the group reference is cloned.
            return new ZoneTypeGroupStatus(
                this.ZoneTypeGroup == null ? null : (ZoneTypeGroupHyperReference)this.ZoneTypeGroup.Clone(),
                this.CCOLevel, 
                this.Level,
                this.ReceptacleLevel,
                this.SwitchedLevel);
        }

        /// <summary>
        /// Gets the allowable property types for the object.  This allowable properties
        /// are used for debugging when a set operation tries to write to a unsupported
        /// property.
        /// </summary>
        /// <returns></returns>
        protected override System.Collections.Generic.IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Five keys, one per stored property: the group reference and the four levels.
            return new PropertyType[] { 
                PropertyType.ZoneTypeGroupHyperReference,
                PropertyType.CCOLevel,
                PropertyType.Level,
                PropertyType.ReceptacleLevel,
                PropertyType.SwitchedLevel,
            };
        }
    }
}
