/*
 * Stores maximum-power history for a set of areas in a list read and written through the base
 * class's keyed store under PropertyType.AreasMaxPowerHistoricalValues. A non-empty list makes the
 * result count as having data and is what gets written to XML and JSON; an empty one is left out
 * of both. Clone copies the parameters and every item into a new instance.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType(TypeName = "MultipleAreasMaxPowerHistoricalValuesResult")]
    [DataContract]
    public class MultipleAreasMaxPowerHistoricalValuesResult : AreaReportResultBase
    {
        public MultipleAreasMaxPowerHistoricalValuesResult() { }

        public MultipleAreasMaxPowerHistoricalValuesResult(PropertyValueDictionary values)
            : base(values)
        {
            CreateCollections();
        }

        public MultipleAreasMaxPowerHistoricalValuesResult(AreaReportParameters areaReportParameters) :
            base(areaReportParameters)
        {
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "AreaMaxPowerHistoricalValues")]
        public List<AreaMaxPowerHistoricalValues> AreasMaxPowerHistoricalValues
        {
            get { return GetValue<List<AreaMaxPowerHistoricalValues>>(PropertyType.AreasMaxPowerHistoricalValues); }
            // Assigns through the base's keyed store under the same key that the getter reads and
            // that GetAllowablePropertyTypes adds for this type.
            set { UpdateValue(PropertyType.AreasMaxPowerHistoricalValues, value); }
        }

        [XmlIgnore]
        public bool AreasMaxPowerHistoricalValuesSpecified
        {
            get { return AreasMaxPowerHistoricalValues.Count != 0; }
        }

        // For JSON serialization/deserialization
        [XmlIgnore]
        [DataMember(Name = "AreasMaxPowerHistoricalValues", EmitDefaultValue = false)]
        public List<AreaMaxPowerHistoricalValues> AreasMaxPowerHistoricalValuesForJsonSerialization
        {
            // JSON sees the list only through this property: null when it is empty and the list
            // itself otherwise, so the JSON output never holds an empty array for it.
            get { return AreasMaxPowerHistoricalValuesSpecified ? AreasMaxPowerHistoricalValues : null; }
            set { AreasMaxPowerHistoricalValues = value; }
        }

        public override bool HasData
        {
            // Either source of data is enough: base data with an empty list still gives true, and
            // so does a list of one item with no base data.
            get { return base.HasData || AreasMaxPowerHistoricalValuesSpecified; }
        }

        public override object Clone()
        {
            // When AreaReportParameters is null the copy is built with null parameters instead of
            // calling Clone on null.
            var multipleAreaMaxPowerHistoricalValuesResult = new MultipleAreasMaxPowerHistoricalValuesResult(AreaReportParameters == null ? null : (AreaReportParameters)AreaReportParameters.Clone());
            AreasMaxPowerHistoricalValues.ForEach(areaMaxPowerHistoricalValues => multipleAreaMaxPowerHistoricalValuesResult.AreasMaxPowerHistoricalValues.Add((AreaMaxPowerHistoricalValues)areaMaxPowerHistoricalValues.Clone()));
            return multipleAreaMaxPowerHistoricalValuesResult;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new[]
                       {
                           PropertyType.AreasMaxPowerHistoricalValues
                       });
        }

        protected override void Initialize()
        {
            base.Initialize();
            CreateCollections();
        }

        private void CreateCollections()
        {
            AreasMaxPowerHistoricalValues = new List<AreaMaxPowerHistoricalValues>();
        }
    }
}
