/*
 * Keeps the power-consumed history of several areas as one list in the base class's keyed store
 * and ties it to the report parameters. Only a list with items counts toward HasData and appears
 * in XML or JSON. Clone produces a separate copy of the parameters and of each item.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType(TypeName = "MultipleAreasPowerConsumedHistoricalValuesResult")]
    [DataContract]
    public class MultipleAreasPowerConsumedHistoricalValuesResult : AreaReportResultBase
    {
        public MultipleAreasPowerConsumedHistoricalValuesResult() { }

        public MultipleAreasPowerConsumedHistoricalValuesResult(PropertyValueDictionary values)
            : base(values)
        {
            CreateCollections();
        }

        /// <summary>
        /// Leaves list creation to the base constructor path; Clone calls this constructor and adds
        /// to the list immediately afterwards.
        /// </summary>
        public MultipleAreasPowerConsumedHistoricalValuesResult(AreaReportParameters areaReportParameters) :
            base(areaReportParameters)
        {
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "AreaPowerConsumedHistoricalValues")]
        public List<AreaPowerConsumedHistoricalValues> AreasPowerConsumedHistoricalValues
        {
            get { return GetValue<List<AreaPowerConsumedHistoricalValues>>(PropertyType.AreasPowerConsumedHistoricalValues); }
            set { UpdateValue(PropertyType.AreasPowerConsumedHistoricalValues, value); }
        }

        [XmlIgnore]
        public bool AreasPowerConsumedHistoricalValuesSpecified
        {
            // Zero items gives false and one or more gives true; XmlSerializer writes the element
            // only in the true case.
            get { return AreasPowerConsumedHistoricalValues.Count != 0; }
        }

        // For JSON serialization/deserialization
        [XmlIgnore]
        [DataMember(Name = "AreasPowerConsumedHistoricalValues", EmitDefaultValue = false)]
        public List<AreaPowerConsumedHistoricalValues> AreasPowerConsumedHistoricalValuesForJsonSerialization
        {
            // On JSON read, the setter hands the deserialized list to the main property, so both
            // properties then refer to the same stored value.
            get { return AreasPowerConsumedHistoricalValuesSpecified ? AreasPowerConsumedHistoricalValues : null; }
            set { AreasPowerConsumedHistoricalValues = value; }
        }

        public override bool HasData
        {
            get { return base.HasData || AreasPowerConsumedHistoricalValuesSpecified; }
        }

        public override object Clone()
        {
            var multipleAreaPowerConsumedHistoricalValuesResult = new MultipleAreasPowerConsumedHistoricalValuesResult(AreaReportParameters == null ? null : (AreaReportParameters)AreaReportParameters.Clone());
            // Walks the source list in order and appends a clone of every entry to the copy's
            // list.
            AreasPowerConsumedHistoricalValues.ForEach(areaPowerConsumedHistoricalValues => multipleAreaPowerConsumedHistoricalValuesResult.AreasPowerConsumedHistoricalValues.Add((AreaPowerConsumedHistoricalValues)areaPowerConsumedHistoricalValues.Clone()));
            return multipleAreaPowerConsumedHistoricalValuesResult;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new[]
                       {
                           PropertyType.AreasPowerConsumedHistoricalValues
                       });
        }

        protected override void Initialize()
        {
            base.Initialize();
            // The base goes first and the list is created afterwards, so the base has completed
            // its own setup before the list is assigned through UpdateValue.
            CreateCollections();
        }

        private void CreateCollections()
        {
            AreasPowerConsumedHistoricalValues = new List<AreaPowerConsumedHistoricalValues>();
        }
    }
}
