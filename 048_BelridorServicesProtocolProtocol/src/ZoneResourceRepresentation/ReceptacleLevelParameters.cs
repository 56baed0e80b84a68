/*
 * Holds an optional receptacle level, kept in the base property store under the ReceptacleLevel
 * key. The enum property is ignored by XmlSerializer. Both XML and JSON instead use a string form
 * produced by ToIntegrationString and read back with ParseIntegrationString. A missing level
 * serializes as null, which omits the element in XML and, through EmitDefaultValue = false, the
 * member in JSON. A null or empty string read back clears the level.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class ReceptacleLevelParameters : PropertyValueObjectBase 
    {
        public ReceptacleLevelParameters()
        {
        }

        public ReceptacleLevelParameters(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Casting null picks the dictionary overload; a bare null would match both this and the
        /// ReceptacleLevel? overload.
        /// </summary>
        public ReceptacleLevelParameters(ReceptacleLevel? receptacleLevel)
            : this((PropertyValueDictionary)null)
        {
            this.ReceptacleLevel = receptacleLevel;
        }

        [XmlIgnore]
        public ReceptacleLevel? ReceptacleLevel
        {
            get { return GetValue<ReceptacleLevel?>(PropertyType.ReceptacleLevel); }
            set { this.UpdateValue(PropertyType.ReceptacleLevel, value); }
        }

        [XmlElement(ElementName = ProtocolResourceTypeNames.ReceptacleLevel)]
        [DataMember(Name = ProtocolResourceTypeNames.ReceptacleLevel, EmitDefaultValue = false)]
        public string ReceptacleLevelForXmlSerializer
        {
            get
            {
                // Null maps to null, so no text is produced for a missing level.
                return this.ReceptacleLevel != null
                           ? this.ReceptacleLevel.Value.ToIntegrationString()
                           : null;
            }
            // Empty text clears the level instead of being parsed.
            set { this.ReceptacleLevel = string.IsNullOrEmpty(value) ? (ReceptacleLevel?)null : value.ParseIntegrationString<ReceptacleLevel>(); }
        }

        [XmlIgnore]
        public bool ReceptacleLevelSerializerSpecified
        {
            // HasData reads this flag, so any non-null level counts as data.
            get { return this.ReceptacleLevel != null; }
        }

        public override bool HasData
        {
            get { return base.HasData || ReceptacleLevelSerializerSpecified; }
        }

        public override object Clone()
        {
            // The level is a nullable value type, so passing it copies it into the new instance.
            return new ReceptacleLevelParameters(this.ReceptacleLevel);
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] { PropertyType.ReceptacleLevel };
        }

    }
}
