/*
 * Assigns a position to one zone within a shade group preset, storing the zone reference and the
 * position text in the property-value store. The XmlSerializer uses the Specified properties to
 * leave out missing values. JSON omits members that return null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupPresetResourceRepresentation
{

    [XmlType(TypeName = "ShadeGroupPresetPresetAssignment")]
    [DataContract(Name = "PresetPresetAssignment")]
    public class ShadeGroupPresetPresetAssignment : PropertyValueObjectBase
    {
        #region constructors
        public ShadeGroupPresetPresetAssignment()
            : base()
        {
        }

        public ShadeGroupPresetPresetAssignment(PropertyValueDictionary values)
            : base(values)
        {
        }

        public ShadeGroupPresetPresetAssignment(ZoneHyperReference zoneHyperReference,
                                                String position)

        {
            Zone = zoneHyperReference;
            Position = position;
        }
        #endregion
        #region properties
        #region Zone
        [XmlElement]
        [DataMember(EmitDefaultValue = false)]
        public ZoneHyperReference Zone
        {
            // The zone is stored under the ZoneHyperReference key, not a key named after the
            // property.
            get { return GetValue<ZoneHyperReference>(PropertyType.ZoneHyperReference); }
            set { UpdateValue(PropertyType.ZoneHyperReference, value); }
        }

        [XmlIgnore]
        public bool ZoneSpecified
        {
            // XML omits a zone that is null or has no data; the JSON member above omits it only
            // when null, so an empty zone reference still appears in JSON.
            get { return Zone != null && Zone.HasData; }
        }
        #endregion

        #region Position
        [XmlElement]
        public String Position
        {
            get { return GetValue<String>(PropertyType.Position); }
            set { UpdateValue(PropertyType.Position, value); }
        }

        [XmlIgnore]
        public bool PositionSpecified
        {
            // An empty position counts as absent and is omitted from both formats.
            get { return !String.IsNullOrEmpty(Position); }
        }

        [XmlIgnore]
        [DataMember(Name="Position",EmitDefaultValue=false)]
        public String PositionForJsonSerializer
        {
            get
            {
                if (PositionSpecified)
                {
                    return Position;
                }
                return null;
            }
            set
            {
                Position = value;
            }
        }
        #endregion
        #region overrides
        public override bool HasData
        {
            // An empty zone reference and an empty position both count as no data.
            get { return base.HasData || ZoneSpecified || PositionSpecified; }
        }
        #endregion
        #endregion
        #region overrides

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Returns only these two keys and adds none from the base class.
            return new[] { PropertyType.ZoneHyperReference, PropertyType.Position };
        }
        #endregion
        #region structured clone
        public override object Clone()
        {
            // Clones the zone reference and the position; null values stay null.
            return new ShadeGroupPresetPresetAssignment(Zone != null ? (ZoneHyperReference)Zone.Clone() : null,
                                                        Position != null ? (String)Position.Clone() : null);
        }
        #endregion
    }
}
