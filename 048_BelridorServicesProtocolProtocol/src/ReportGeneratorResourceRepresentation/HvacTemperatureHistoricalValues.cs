/*
 * Carries a zone reference and a list of temperature historical values for an HVAC report. The
 * list is held in the inherited property dictionary under a key that GetAllowablePropertyTypes
 * adds to the zone key from HvacValuesBase. It is serialized as an XML array of
 * TemperatureHistoricalValue elements, or as a JSON array that is omitted when empty. Clone
 * returns a deep copy of the zone and of each value.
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
    public class HvacTemperatureHistoricalValues : HvacValuesBase
    {
        public HvacTemperatureHistoricalValues()
        {
        }

        public HvacTemperatureHistoricalValues(PropertyValueDictionary values)
            : base(values)
        {
            // After the base constructor, the temperature list is set to a new empty list when none was supplied.
            if (this.TemperatureHistoricalValues == null)
            {
                this.CreateCollections();
            }
        }

        public HvacTemperatureHistoricalValues(ZoneHyperReference hvacZone)
            : base(hvacZone)
        {
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "TemperatureHistoricalValue")]
        public List<HistoricalValue> TemperatureHistoricalValues
        {
            get { return GetValue<List<HistoricalValue>>(PropertyType.HvacTemperatureHistoricValues); }
            set { UpdateValue(PropertyType.HvacTemperatureHistoricValues, value); }
        }

        [XmlIgnore]
        public bool TemperatureHistoricalValuesSpecified
        {
            // Null and empty lists are both unspecified, which keeps them out of JSON and out of
            // HasData.
            get { return this.TemperatureHistoricalValues != null && this.TemperatureHistoricalValues.Count > 0; }
        }

        [XmlIgnore]
        [DataMember(Name = "TemperatureHistoricalValues", EmitDefaultValue = false)]
        public List<HistoricalValue> TemperatureHistoricalValuesForJsonSerialization
        {
            get
            {
                return this.TemperatureHistoricalValuesSpecified
                    ? this.TemperatureHistoricalValues
                    : null;
            }

            set
            {
                this.TemperatureHistoricalValues = value;
            }
        }

        public override bool HasData
        {
            get { return base.HasData || this.HvacZoneSpecified || this.TemperatureHistoricalValuesSpecified; }
        }

        public override object Clone()
        {
            // The zone reference is cloned, and null stays null.
            var result = new HvacTemperatureHistoricalValues(this.HvacZone == null ? null : (ZoneHyperReference)this.HvacZone.Clone());
            // A null or empty source list leaves the copy without a list from this method.
            if (this.TemperatureHistoricalValuesSpecified)
            {
                result.TemperatureHistoricalValues = new List<HistoricalValue>();
                // Each value is cloned in order, so a source of five readings yields five new
                // HistoricalValue objects in a fresh list.
                this.TemperatureHistoricalValues.ForEach(delegate(HistoricalValue TemperatureHistoricalValue)
                {
                    result.TemperatureHistoricalValues.Add((HistoricalValue)TemperatureHistoricalValue.Clone());
                });
            }

            return result;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new[] { PropertyType.HvacTemperatureHistoricValues });
        }

        protected override void Initialize()
        {
            // The base setup runs before the temperature list is replaced with a new empty one.
            base.Initialize();
            this.CreateCollections();
        }

        private void CreateCollections()
        {
            this.TemperatureHistoricalValues = new List<HistoricalValue>();
        }
    }
}
