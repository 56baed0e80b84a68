/*
 * Gathers, for several areas, history that combines power consumed with maximum power into one
 * list, which the base class keeps under
 * PropertyType.AreasPowerConsumedAndMaxPowerHistoricalValues. The constructors and Initialize
 * decide when the list is created. The Specified flag and the JSON-only property write the list in
 * XML or JSON only when it has items, and Clone and HasData build on the same list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType(TypeName = "MultipleAreasPowerConsumedAndMaxPowerHistoricalValuesResult")]
    [DataContract]
    public class MultipleAreasPowerConsumedAndMaxPowerHistoricalValuesResult : AreaReportResultBase
    {
        /// <summary>
        /// Used by XmlSerializer, which needs a public parameterless constructor to create the
        /// instance before filling it from XML.
        /// </summary>
        public MultipleAreasPowerConsumedAndMaxPowerHistoricalValuesResult() { }

        public MultipleAreasPowerConsumedAndMaxPowerHistoricalValuesResult(PropertyValueDictionary values)
            : base(values)
        {
            CreateCollections();
        }

        public MultipleAreasPowerConsumedAndMaxPowerHistoricalValuesResult(AreaReportParameters areaReportParameters) :
            base(areaReportParameters)
        {
        }

        /// <summary>
        /// Each list item becomes an AreaPowerConsumedAndMaxPowerHistoricalValues element inside a
        /// wrapper element named after the property.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "AreaPowerConsumedAndMaxPowerHistoricalValues")]
        public List<AreaPowerConsumedAndMaxPowerHistoricalValues> AreasPowerConsumedAndMaxPowerHistoricalValues
        {
            get { return GetValue<List<AreaPowerConsumedAndMaxPowerHistoricalValues>>(PropertyType.AreasPowerConsumedAndMaxPowerHistoricalValues); }
            set { UpdateValue(PropertyType.AreasPowerConsumedAndMaxPowerHistoricalValues, value); }
        }

        [XmlIgnore]
        public bool AreasPowerConsumedAndMaxPowerHistoricalValuesSpecified
        {
            get { return AreasPowerConsumedAndMaxPowerHistoricalValues.Count != 0; }
        }

        // For JSON serialization/deserialization
        [XmlIgnore]
        [DataMember(Name = "AreasPowerConsumedAndMaxPowerHistoricalValues", EmitDefaultValue = false)]
        public List<AreaPowerConsumedAndMaxPowerHistoricalValues> AreasPowerConsumedAndMaxPowerHistoricalValuesForJsonSerialization
        {
            // Returns null for an empty list so that EmitDefaultValue false drops the member from
            // JSON; on read, the setter replaces the list with the deserialized one.
            get { return AreasPowerConsumedAndMaxPowerHistoricalValuesSpecified ? AreasPowerConsumedAndMaxPowerHistoricalValues : null; }
            set { AreasPowerConsumedAndMaxPowerHistoricalValues = value; }
        }

        public override bool HasData
        {
            get { return base.HasData || AreasPowerConsumedAndMaxPowerHistoricalValuesSpecified; }
        }

        public override object Clone()
        {
            // Builds the copy through the parameters constructor with cloned parameters, then
            // fills its list with clones of the items; two items give a copy with two new items in
            // the same order.
            var multipleAreaPowerConsumedAndMaxPowerHistoricalValuesResult = new MultipleAreasPowerConsumedAndMaxPowerHistoricalValuesResult(AreaReportParameters == null ? null : (AreaReportParameters)AreaReportParameters.Clone());
            AreasPowerConsumedAndMaxPowerHistoricalValues.ForEach(areaPowerConsumedAndMaxPowerHistoricalValues => multipleAreaPowerConsumedAndMaxPowerHistoricalValuesResult.AreasPowerConsumedAndMaxPowerHistoricalValues.Add((AreaPowerConsumedAndMaxPowerHistoricalValues)areaPowerConsumedAndMaxPowerHistoricalValues.Clone()));
            return multipleAreaPowerConsumedAndMaxPowerHistoricalValuesResult;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new[]
                       {
                           PropertyType.AreasPowerConsumedAndMaxPowerHistoricalValues
                       });
        }

        protected override void Initialize()
        {
            // Base setup runs first, and the list is then created so that Specified, HasData and
            // Clone find a list to read.
            base.Initialize();
            CreateCollections();
        }

        private void CreateCollections()
        {
            AreasPowerConsumedAndMaxPowerHistoricalValues = new List<AreaPowerConsumedAndMaxPowerHistoricalValues>();
        }
    }
}
