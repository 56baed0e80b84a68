/*
 * Stores a single zone reference under the Zone property key. It is written as a Zone element in
 * XML and a Zone member in JSON, in both cases only when the zone has data. HasData and Clone
 * follow the zone.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation
{
    [XmlType(TypeName = "AssociatedZone")]
    [DataContract(Name = "AssociatedZone")]
    public class AssociatedZoneDefinition : PropertyValueObjectBase
    {
        #region - Constructors -

        public AssociatedZoneDefinition()
            : base()
        {
        }

        public AssociatedZoneDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        public AssociatedZoneDefinition(ZoneHyperReference zone)
        {
            // Runs the parameterless base constructor, then the setter stores the zone.
            Zone = zone;
        }
        #endregion

        #region - Properties -
        [XmlElement]
        public ZoneHyperReference Zone { get { return GetValue<ZoneHyperReference>(PropertyType.Zone); } set { UpdateValue(PropertyType.Zone, value); } }
        [XmlIgnore]
        public bool ZoneSpecified { get { return Zone != null && Zone.HasData; } }
        [XmlIgnore]
        [DataMember(Name = "Zone", EmitDefaultValue = false)]
        public ZoneHyperReference ZoneForJsonSerializer
        {
            get
            {
                // Null makes EmitDefaultValue = false omit the JSON member, so an empty zone is
                // written in neither format.
                return ZoneSpecified ? this.Zone : null;
            }
            set { this.Zone = value; }
        }
        public override bool HasData => base.HasData || ZoneSpecified;

        #endregion

        #region - Methods -

        #region - Clonable -

        /// <summary>
        /// Deep-copies the zone. A null zone stays null.
        /// </summary>
        public override object Clone() => new AssociatedZoneDefinition(Zone == null ? null : (ZoneHyperReference)this.Zone.Clone());

        #endregion

        #region - PropertyValueObjectBase -

        /// <summary>
        /// Uses PropertyType.Zone, not PropertyType.ZoneHyperReference as UnaffectedAssignment and
        /// WhiteTuningLevelAssignmentDefinition do.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes() => new PropertyType[1] { PropertyType.Zone };

        #endregion

        #endregion
    }
}
