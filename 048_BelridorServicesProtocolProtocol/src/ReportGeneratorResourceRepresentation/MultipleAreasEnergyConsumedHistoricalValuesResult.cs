/*
 * Holds the per-area consumed-energy history for a multi-area report as one list, stored through
 * the base class's keyed GetValue and UpdateValue next to the report parameters the base keeps.
 * The list goes to XML only when it has items, through the Specified property, and to JSON only
 * through a companion property that yields null when the list is empty. Initialize and the values
 * constructor give the list its starting value, HasData and Clone read it, and
 * GetAllowablePropertyTypes adds its key to those of the base.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType(TypeName = "MultipleAreasEnergyConsumedHistoricalValuesResult")]
    [DataContract]
    public class MultipleAreasEnergyConsumedHistoricalValuesResult : AreaReportResultBase
    {
        /// <summary>
        /// Parameterless constructor, which XmlSerializer requires in order to create the object
        /// when reading XML.
        /// </summary>
        public MultipleAreasEnergyConsumedHistoricalValuesResult() { }

        public MultipleAreasEnergyConsumedHistoricalValuesResult(PropertyValueDictionary values)
            : base(values)
        {
            CreateCollections();
        }

        public MultipleAreasEnergyConsumedHistoricalValuesResult(AreaReportParameters areaReportParameters) :
            base(areaReportParameters)
        {
        }

        /// <summary>
        /// Written as one wrapper element with an AreaEnergyConsumedHistoricalValues child per list
        /// item, in list order.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "AreaEnergyConsumedHistoricalValues")]
        public List<AreaEnergyConsumedHistoricalValues> AreasEnergyConsumedHistoricalValues
        {
            get { return GetValue<List<AreaEnergyConsumedHistoricalValues>>(PropertyType.AreasEnergyConsumedHistoricalValues); }
            set { UpdateValue(PropertyType.AreasEnergyConsumedHistoricalValues, value); }
        }

        [XmlIgnore]
        public bool AreasEnergyConsumedHistoricalValuesSpecified
        {
            // XmlSerializer reads this as the flag for whether to write the list, so an empty list
            // produces no element at all.
            get { return AreasEnergyConsumedHistoricalValues.Count != 0; }
        }

        // For JSON serialization/deserialization
        [XmlIgnore]
        [DataMember(Name = "AreasEnergyConsumedHistoricalValues", EmitDefaultValue = false)]
        public List<AreaEnergyConsumedHistoricalValues> AreasEnergyConsumedHistoricalValuesForJsonSerialization
        {
            get { return AreasEnergyConsumedHistoricalValuesSpecified ? AreasEnergyConsumedHistoricalValues : null; }
            set { AreasEnergyConsumedHistoricalValues = value; }
        }

        public override bool HasData
        {
            get { return base.HasData || AreasEnergyConsumedHistoricalValuesSpecified; }
        }

        public override object Clone()
        {
            // Deep copy: the parameters are cloned when present and passed to the constructor,
            // then each item is cloned into the new list, which must already exist once that
            // constructor returns because it creates none itself. For three items the copy holds
            // three new items in the same order.
            var multipleAreaEnergyConsumedHistoricalValuesResult = new MultipleAreasEnergyConsumedHistoricalValuesResult(AreaReportParameters == null ? null : (AreaReportParameters)AreaReportParameters.Clone());
            AreasEnergyConsumedHistoricalValues.ForEach(areaEnergyConsumedHistoricalValues => multipleAreaEnergyConsumedHistoricalValuesResult.AreasEnergyConsumedHistoricalValues.Add((AreaEnergyConsumedHistoricalValues)areaEnergyConsumedHistoricalValues.Clone()));
            return multipleAreaEnergyConsumedHistoricalValuesResult;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new[]
                       {
                           PropertyType.AreasEnergyConsumedHistoricalValues
                       });
        }

        protected override void Initialize()
        {
            base.Initialize();
            CreateCollections();
        }

        private void CreateCollections()
        {
            AreasEnergyConsumedHistoricalValues = new List<AreaEnergyConsumedHistoricalValues>();
        }
    }
}
