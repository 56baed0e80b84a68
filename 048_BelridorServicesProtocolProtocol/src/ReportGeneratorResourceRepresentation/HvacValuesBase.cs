/*
 * Shared base for per-zone HVAC value collections; it holds the zone reference the values belong
 * to under the ZoneHyperReference property key. Derived classes append their own keys to the one
 * returned by GetAllowablePropertyTypes and build their HasData on top of HvacZoneSpecified.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation;

    [XmlType]
    [DataContract]
    public abstract class HvacValuesBase : PropertyValueObjectBase
    {
        public HvacValuesBase()
        {
        }

        public HvacValuesBase(PropertyValueDictionary values)
            : base(values)
        {
        }

        public HvacValuesBase(ZoneHyperReference hvacZone)
        {
            this.HvacZone = hvacZone;
        }

        /// <summary>
        /// Specifies the zone the Hvac values are for
        /// </summary>
        [XmlElement]
        public ZoneHyperReference HvacZone
        {
            get { return GetValue<ZoneHyperReference>(PropertyType.ZoneHyperReference); }
            set { UpdateValue(PropertyType.ZoneHyperReference, value); }
        }

        [XmlIgnore]
        public bool HvacZoneSpecified
        {
            get
            {
                // A zone counts only when it is non-null and its own HasData is true, so an empty
                // reference is left out of XML, out of JSON through the shadow property, and out
                // of HasData.
                return this.HvacZone != null && this.HvacZone.HasData;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "HvacZone", EmitDefaultValue = false)]
        public ZoneHyperReference HvacZoneForJsonSerializer
        {
            get
            {
                // The DataMember name, not this property's name, sets the JSON key to HvacZone.
                return
                    this.HvacZoneSpecified
                    ? this.HvacZone
                    : null;
            }

            set
            {
                this.HvacZone = value;
            }
        }

        public override bool HasData
        {
            get { return base.HasData || this.HvacZoneSpecified; }
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // This is the single base key; derived classes concatenate theirs onto it.
            return new[] { PropertyType.ZoneHyperReference };
        }
    }
}
