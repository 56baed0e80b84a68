/*
 * Stores a single zone reference under the ZoneHyperReference key and serializes it as a Zone
 * element in XML and a Zone member in JSON. HasData and Clone depend only on that zone.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ColorTuningResourceRepresentation
{
    [XmlType(TypeName = "UnaffectedAssignment")]
    [DataContract]
    public class UnaffectedAssignment : PropertyValueObjectBase
    {
        #region - Constructors -

        public UnaffectedAssignment() : base()
        {
        }

        public UnaffectedAssignment(PropertyValueDictionary values) : base(values)
        {
        }

        public UnaffectedAssignment(ZoneHyperReference zone)
        {
            // Runs the parameterless base constructor, then the setter stores the zone.
            Zone = zone;
        }

        #endregion

        #region - Properties -
        /// <summary>
        /// JSON uses the property directly, so the member is omitted only when null. XML relies on
        /// ZoneSpecified and skips a zone without data.
        /// </summary>
        [XmlElement]
        [DataMember(EmitDefaultValue = false)]
        public ZoneHyperReference Zone { get { return GetValue<ZoneHyperReference>(PropertyType.ZoneHyperReference); } set { UpdateValue(PropertyType.ZoneHyperReference, value); } }
        [XmlIgnore]
        public bool ZoneSpecified { get { return Zone != null && Zone.HasData; } }
        /// <summary>
        /// True only when the base has data or the zone reports data.
        /// </summary>
        public override bool HasData => base.HasData || ZoneSpecified;

        #endregion

        #region - Methods -

        #region - Clonable -

        /// <summary>
        /// Clones the zone so the copy shares nothing with the original. A null zone stays null.
        /// </summary>
        public override object Clone() => new UnaffectedAssignment(Zone == null ? null : (ZoneHyperReference)this.Zone.Clone());

        #endregion

        #region - PropertyValueObjectBase -

        /// <summary>
        /// The same key WhiteTuningLevelAssignmentDefinition uses for its Zone.
        /// AssociatedZoneDefinition uses PropertyType.Zone instead.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes() => new PropertyType[1] { PropertyType.ZoneHyperReference };

        #endregion

        #endregion
    }
}
