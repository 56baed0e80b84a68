/*
 * Carries the energy-saved history of several areas as a list held in the base class's keyed value
 * store, next to the report parameters the base keeps. The constructors and Initialize give the
 * list an empty starting value. The XML attributes, the Specified flag and a JSON-only twin
 * property decide when the list is written, and HasData and Clone build on the same list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType(TypeName = "MultipleAreasEnergySavedHistoricalValuesResult")]
    [DataContract]
    public class MultipleAreasEnergySavedHistoricalValuesResult : AreaReportResultBase
    {
        public MultipleAreasEnergySavedHistoricalValuesResult() { }

        public MultipleAreasEnergySavedHistoricalValuesResult(PropertyValueDictionary values)
            : base(values)
        {
            // Runs after the base constructor has taken the value dictionary, so once construction
            // finishes the list property holds a new empty list.
            CreateCollections();
        }

        public MultipleAreasEnergySavedHistoricalValuesResult(AreaReportParameters areaReportParameters) :
            base(areaReportParameters)
        {
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "AreaEnergySavedHistoricalValues")]
        public List<AreaEnergySavedHistoricalValues> AreasEnergySavedHistoricalValues
        {
            get { return GetValue<List<AreaEnergySavedHistoricalValues>>(PropertyType.AreasEnergySavedHistoricalValues); }
            set { UpdateValue(PropertyType.AreasEnergySavedHistoricalValues, value); }
        }

        [XmlIgnore]
        public bool AreasEnergySavedHistoricalValuesSpecified
        {
            get { return AreasEnergySavedHistoricalValues.Count != 0; }
        }

        // For JSON serialization/deserialization
        [XmlIgnore]
        [DataMember(Name = "AreasEnergySavedHistoricalValues", EmitDefaultValue = false)]
        public List<AreaEnergySavedHistoricalValues> AreasEnergySavedHistoricalValuesForJsonSerialization
        {
            // With EmitDefaultValue false, returning null for an empty list keeps the member out
            // of the JSON; reading JSON assigns straight to the list property.
            get { return AreasEnergySavedHistoricalValuesSpecified ? AreasEnergySavedHistoricalValues : null; }
            set { AreasEnergySavedHistoricalValues = value; }
        }

        public override bool HasData
        {
            // True when the base reports data or at least one area entry exists; an empty list
            // with no base data gives false.
            get { return base.HasData || AreasEnergySavedHistoricalValuesSpecified; }
        }

        public override object Clone()
        {
            var multipleAreaEnergySavedHistoricalValuesResult = new MultipleAreasEnergySavedHistoricalValuesResult(AreaReportParameters == null ? null : (AreaReportParameters)AreaReportParameters.Clone());
            AreasEnergySavedHistoricalValues.ForEach(areaEnergySavedHistoricalValues => multipleAreaEnergySavedHistoricalValuesResult.AreasEnergySavedHistoricalValues.Add((AreaEnergySavedHistoricalValues)areaEnergySavedHistoricalValues.Clone()));
            return multipleAreaEnergySavedHistoricalValuesResult;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Appends this type's list key after the base's allowable keys, so the base keys come
            // first and the subclass adds one more.
            return base.GetAllowablePropertyTypes().Concat(new[]
                       {
                           PropertyType.AreasEnergySavedHistoricalValues
                       });
        }

        protected override void Initialize()
        {
            base.Initialize();
            CreateCollections();
        }

        private void CreateCollections()
        {
            AreasEnergySavedHistoricalValues = new List<AreaEnergySavedHistoricalValues>();
        }
    }
}
