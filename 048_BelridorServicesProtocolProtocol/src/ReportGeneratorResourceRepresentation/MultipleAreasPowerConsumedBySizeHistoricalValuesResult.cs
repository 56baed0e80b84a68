/*
 * Represents a multi-area report of power consumed by area size as a list of per-area history
 * entries, stored in the base class's keyed value store together with the report parameters.
 * Initialize and the values constructor start the list out empty. XML writes the list only when
 * the Specified flag is true and JSON only when the companion property is not null, and both
 * require at least one entry. HasData, Clone and GetAllowablePropertyTypes extend the base
 * behaviour with this list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType(TypeName = "MultipleAreasPowerConsumedBySizeHistoricalValuesResult")]
    [DataContract]
    public class MultipleAreasPowerConsumedBySizeHistoricalValuesResult : AreaReportResultBase
    {
        public MultipleAreasPowerConsumedBySizeHistoricalValuesResult() { }

        public MultipleAreasPowerConsumedBySizeHistoricalValuesResult(PropertyValueDictionary values)
            : base(values)
        {
            // After the base has received the dictionary, the list property is set to a new empty
            // list.
            CreateCollections();
        }

        public MultipleAreasPowerConsumedBySizeHistoricalValuesResult(AreaReportParameters areaReportParameters) :
            base(areaReportParameters)
        {
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "AreaPowerConsumedBySizeHistoricalValues")]
        public List<AreaPowerConsumedBySizeHistoricalValues> AreasPowerConsumedBySizeHistoricalValues
        {
            get { return GetValue<List<AreaPowerConsumedBySizeHistoricalValues>>(PropertyType.AreasPowerConsumedBySizeHistoricalValues); }
            set { UpdateValue(PropertyType.AreasPowerConsumedBySizeHistoricalValues, value); }
        }

        [XmlIgnore]
        public bool AreasPowerConsumedBySizeHistoricalValuesSpecified
        {
            // An empty list makes this false, which keeps the list out of the XML.
            get { return AreasPowerConsumedBySizeHistoricalValues.Count != 0; }
        }

        // For JSON serialization/deserialization
        [XmlIgnore]
        [DataMember(Name = "AreasPowerConsumedBySizeHistoricalValues", EmitDefaultValue = false)]
        public List<AreaPowerConsumedBySizeHistoricalValues> AreasPowerConsumedBySizeHistoricalValuesForJsonSerialization
        {
            get { return AreasPowerConsumedBySizeHistoricalValuesSpecified ? AreasPowerConsumedBySizeHistoricalValues : null; }
            set { AreasPowerConsumedBySizeHistoricalValues = value; }
        }

        public override bool HasData
        {
            // False only when the base has no data and the list is empty.
            get { return base.HasData || AreasPowerConsumedBySizeHistoricalValuesSpecified; }
        }

        public override object Clone()
        {
            // Each item is cloned rather than shared, and a null AreaReportParameters stays null
            // in the copy.
            var multipleAreaPowerConsumedBySizeHistoricalValuesResult = new MultipleAreasPowerConsumedBySizeHistoricalValuesResult(AreaReportParameters == null ? null : (AreaReportParameters)AreaReportParameters.Clone());
            AreasPowerConsumedBySizeHistoricalValues.ForEach(areaPowerConsumedBySizeHistoricalValues => multipleAreaPowerConsumedBySizeHistoricalValuesResult.AreasPowerConsumedBySizeHistoricalValues.Add((AreaPowerConsumedBySizeHistoricalValues)areaPowerConsumedBySizeHistoricalValues.Clone()));
            return multipleAreaPowerConsumedBySizeHistoricalValuesResult;
        }
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Adds PropertyType.AreasPowerConsumedBySizeHistoricalValues, the key the list
            // property reads and writes, to the keys the base allows.
            return base.GetAllowablePropertyTypes().Concat(new[]
                       {
                           PropertyType.AreasPowerConsumedBySizeHistoricalValues
                       });
        }

        protected override void Initialize()
        {
            base.Initialize();
            CreateCollections();
        }

        private void CreateCollections()
        {
            AreasPowerConsumedBySizeHistoricalValues = new List<AreaPowerConsumedBySizeHistoricalValues>();
        }
    }
}
