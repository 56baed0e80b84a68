/*
 * Keeps historical sensor values for a multi-area report in one list under
 * PropertyType.SensorsHistoricalValues, stored through the base class's GetValue and UpdateValue
 * together with the report parameters. The list decides whether the result has data and whether
 * anything is written to XML or JSON. Clone copies it item by item.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType(TypeName = "MultipleAreaSensorsHistoricalValuesResult")]
    [DataContract]
    public class MultipleAreaSensorsHistoricalValuesResult : AreaReportResultBase
    {
        public MultipleAreaSensorsHistoricalValuesResult() { }

        public MultipleAreaSensorsHistoricalValuesResult(PropertyValueDictionary values)
            : base(values)
        {
            if (SensorsHistoricalValues == null)
            {
                CreateCollections();
            }
        }

        public MultipleAreaSensorsHistoricalValuesResult(AreaReportParameters areaReportParameters) :
            base(areaReportParameters)
        {
        }

        /// <summary>
        /// XML form: a SensorsHistoricalValues wrapper holding one SensorHistoricalValues element
        /// per entry.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "SensorHistoricalValues")]
        public List<SensorHistoricalValues> SensorsHistoricalValues
        {
            get { return GetValue<List<SensorHistoricalValues>>(PropertyType.SensorsHistoricalValues); }
            set { UpdateValue(PropertyType.SensorsHistoricalValues, value); }
        }

        [XmlIgnore]
        public bool SensorsHistoricalValuesSpecified
        {
            // With no entries this is false, so XmlSerializer writes no sensor element.
            get { return SensorsHistoricalValues.Count != 0; }
        }

        // For JSON serialization/deserialization
        [XmlIgnore]
        [DataMember(Name = "SensorsHistoricalValues", EmitDefaultValue = false)]
        public List<SensorHistoricalValues> SensorsHistoricalValuesForJsonSerialization
        {
            // An empty list becomes null here, and EmitDefaultValue false then drops the member
            // from JSON.
            get { return SensorsHistoricalValuesSpecified ? SensorsHistoricalValues : null; }
            set { SensorsHistoricalValues = value; }
        }

        public override bool HasData
        {
            get { return base.HasData || SensorsHistoricalValuesSpecified; }
        }

        public override object Clone()
        {
            // The copy gets cloned parameters, or null if there are none, and a clone of every
            // sensor entry in the original order. The parameters constructor does not create the
            // list itself, so the copy's list comes from the base construction path.
            var multipleAreaSensorsHistoricalValuesResult = new MultipleAreaSensorsHistoricalValuesResult(AreaReportParameters == null ? null : (AreaReportParameters)AreaReportParameters.Clone());
            SensorsHistoricalValues.ForEach(sensorHistoricalValue => multipleAreaSensorsHistoricalValuesResult.SensorsHistoricalValues.Add((SensorHistoricalValues)sensorHistoricalValue.Clone()));
            return multipleAreaSensorsHistoricalValuesResult;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new[]
                       {
                           PropertyType.SensorsHistoricalValues
                       });
        }

        protected override void Initialize()
        {
            base.Initialize();
            // Runs base setup before creating the list, so the list is in place for Specified,
            // HasData and Clone.
            CreateCollections();
        }

        private void CreateCollections()
        {
            SensorsHistoricalValues = new List<SensorHistoricalValues>();
        }
    }
}
