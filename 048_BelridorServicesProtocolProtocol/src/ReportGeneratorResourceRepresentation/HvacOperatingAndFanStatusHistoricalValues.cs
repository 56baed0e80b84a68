/*
 * Carries a zone reference and an ordered list of operating-and-fan-status samples for an HVAC
 * report. The list sits in the inherited property dictionary beside the zone key from
 * HvacValuesBase. It is written as an XML array of OperatingAndFanStatus elements, or as a JSON
 * array that is dropped when empty. Clone makes a deep copy by cloning the zone and every sample.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation;

    [XmlType]
    [DataContract]
    public class HvacOperatingAndFanStatusHistoricalValues : HvacValuesBase
    {
        public HvacOperatingAndFanStatusHistoricalValues()
        {
        }

        public HvacOperatingAndFanStatusHistoricalValues(PropertyValueDictionary values)
            : base(values)
        {
            // Once the base constructor has run, a missing status list is set to a new empty list.
            if (this.OperatingAndFanStatuses == null)
            {
                this.CreateCollections();
            }
        }

        public HvacOperatingAndFanStatusHistoricalValues(ZoneHyperReference hvacZone)
            : base(hvacZone)
        {
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "OperatingAndFanStatus")]
        public List<HvacOperatingAndFanStatusHistoricalValue> OperatingAndFanStatuses
        {
            get { return GetValue<List<HvacOperatingAndFanStatusHistoricalValue>>(PropertyType.HvacOperatingAndFanStatuses); }
            set { UpdateValue(PropertyType.HvacOperatingAndFanStatuses, value); }
        }

        [XmlIgnore]
        public bool OperatingAndFanStatusesSpecified
        {
            // This is false for both a null list and an empty list, so HasData, Clone and the JSON
            // shadow property all treat an empty history as absent.
            get { return this.OperatingAndFanStatuses != null && this.OperatingAndFanStatuses.Count > 0; }
        }

        [XmlIgnore]
        [DataMember(Name = "OperatingAndFanStatuses", EmitDefaultValue = false)]
        public List<HvacOperatingAndFanStatusHistoricalValue> OperatingAndFanStatusesForJsonSerialization
        {
            get
            {
                return this.OperatingAndFanStatusesSpecified
                    ? this.OperatingAndFanStatuses
                    : null;
            }

            set
            {
                this.OperatingAndFanStatuses = value;
            }
        }

        public override bool HasData
        {
            get { return base.HasData || this.HvacZoneSpecified || this.OperatingAndFanStatusesSpecified; }
        }

        public override object Clone()
        {
            // The zone is cloned rather than shared, and a null zone stays null.
            var operatingAndFanStatusHistoricalValues = new HvacOperatingAndFanStatusHistoricalValues(this.HvacZone == null ? null : (ZoneHyperReference)this.HvacZone.Clone());
            // When the source list is null or empty, the copy gets no list from this method.
            if (this.OperatingAndFanStatusesSpecified)
            {
                operatingAndFanStatusHistoricalValues.OperatingAndFanStatuses = new List<HvacOperatingAndFanStatusHistoricalValue>();
                // Each sample is cloned, so a source with three entries yields a new list of three
                // independent copies in the same order.
                this.OperatingAndFanStatuses.ForEach(delegate(HvacOperatingAndFanStatusHistoricalValue operatingAndFanStatuse)
                    {
                        operatingAndFanStatusHistoricalValues.OperatingAndFanStatuses.Add((HvacOperatingAndFanStatusHistoricalValue)operatingAndFanStatuse.Clone());
                    });
            }

            return operatingAndFanStatusHistoricalValues;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // The base's zone key is extended with the status-list key, so both properties are
            // allowable.
            return base.GetAllowablePropertyTypes().Concat(new[] { PropertyType.HvacOperatingAndFanStatuses });
        }

        protected override void Initialize()
        {
            // Base initialization runs first, and then the status list is replaced with a new
            // empty one.
            base.Initialize();
            this.CreateCollections();
        }

        private void CreateCollections()
        {
            this.OperatingAndFanStatuses = new List<HvacOperatingAndFanStatusHistoricalValue>();
        }
    }
}
