/*
 * Collects maximum-energy history for many areas into one list kept under its own PropertyType key
 * through the base class's GetValue and UpdateValue. HasData, Clone and both serializers read that
 * list, and XML and JSON both leave out the empty case. Initialize and the values constructor
 * create the list; the parameters constructor does not.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType(TypeName = "MultipleAreasMaxEnergyHistoricalValuesResult")]
    [DataContract]
    public class MultipleAreasMaxEnergyHistoricalValuesResult : AreaReportResultBase
    {
        public MultipleAreasMaxEnergyHistoricalValuesResult() { }

        public MultipleAreasMaxEnergyHistoricalValuesResult(PropertyValueDictionary values)
            : base(values)
        {
            CreateCollections();
        }

        /// <summary>
        /// Passes the parameters on to the base only; Clone uses this constructor and then adds to
        /// the list, so the list must be in place once the base constructor has run.
        /// </summary>
        public MultipleAreasMaxEnergyHistoricalValuesResult(AreaReportParameters areaReportParameters) :
            base(areaReportParameters)
        {
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "AreaMaxEnergyHistoricalValues")]
        public List<AreaMaxEnergyHistoricalValues> AreasMaxEnergyHistoricalValues
        {
            get { return GetValue<List<AreaMaxEnergyHistoricalValues>>(PropertyType.AreasMaxEnergyHistoricalValues); }
            set { UpdateValue(PropertyType.AreasMaxEnergyHistoricalValues, value); }
        }

        [XmlIgnore]
        public bool AreasMaxEnergyHistoricalValuesSpecified
        {
            // A count of 0 gives false, so XmlSerializer leaves out the
            // AreasMaxEnergyHistoricalValues element for an empty list.
            get { return AreasMaxEnergyHistoricalValues.Count != 0; }
        }

        // For JSON serialization/deserialization
        [XmlIgnore]
        [DataMember(Name = "AreasMaxEnergyHistoricalValues", EmitDefaultValue = false)]
        public List<AreaMaxEnergyHistoricalValues> AreasMaxEnergyHistoricalValuesForJsonSerialization
        {
            get { return AreasMaxEnergyHistoricalValuesSpecified ? AreasMaxEnergyHistoricalValues : null; }
            set { AreasMaxEnergyHistoricalValues = value; }
        }

        public override bool HasData
        {
            get { return base.HasData || AreasMaxEnergyHistoricalValuesSpecified; }
        }

        public override object Clone()
        {
            var multipleAreaMaxEnergyHistoricalValuesResult = new MultipleAreasMaxEnergyHistoricalValuesResult(AreaReportParameters == null ? null : (AreaReportParameters)AreaReportParameters.Clone());
            // Each item is added as the result of its own Clone call rather than as the same
            // reference.
            AreasMaxEnergyHistoricalValues.ForEach(areaMaxEnergyHistoricalValues => multipleAreaMaxEnergyHistoricalValuesResult.AreasMaxEnergyHistoricalValues.Add((AreaMaxEnergyHistoricalValues)areaMaxEnergyHistoricalValues.Clone()));
            return multipleAreaMaxEnergyHistoricalValuesResult;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new[]
                       {
                           PropertyType.AreasMaxEnergyHistoricalValues
                       });
        }

        protected override void Initialize()
        {
            // The base is initialized first and the list is created afterwards, so the base
            // finishes its own setup before this type's list is assigned.
            base.Initialize();
            CreateCollections();
        }

        private void CreateCollections()
        {
            AreasMaxEnergyHistoricalValues = new List<AreaMaxEnergyHistoricalValues>();
        }
    }
}
