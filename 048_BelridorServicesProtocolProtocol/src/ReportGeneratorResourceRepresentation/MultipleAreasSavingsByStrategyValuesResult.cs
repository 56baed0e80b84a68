/*
 * Holds savings-by-strategy values for many areas in a single list under
 * PropertyType.AreasSavingsByStrategyValues in the base class's value store, next to the report
 * parameters. That list drives XML output through the Specified flag and JSON output through a
 * companion property that is null when the list is empty. It also drives the HasData check and the
 * deep copy made by Clone.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType(TypeName = "MultipleAreasSavingsByStrategyValuesResult")]
    [DataContract]
    public class MultipleAreasSavingsByStrategyValuesResult : AreaReportResultBase
    {
        public MultipleAreasSavingsByStrategyValuesResult() { }

        public MultipleAreasSavingsByStrategyValuesResult(PropertyValueDictionary values)
            : base(values)
        {
            CreateCollections();
        }

        public MultipleAreasSavingsByStrategyValuesResult(AreaReportParameters areaReportParameters) :
            base(areaReportParameters)
        {
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "AreaSavingsByStrategyValues")]
        public List<AreaSavingsByStrategyValues> AreasSavingsByStrategyValues
        {
            get { return GetValue<List<AreaSavingsByStrategyValues>>(PropertyType.AreasSavingsByStrategyValues); }
            // Replaces the stored list under this type's key, which GetAllowablePropertyTypes adds
            // to the allowed keys.
            set { UpdateValue(PropertyType.AreasSavingsByStrategyValues, value); }
        }

        [XmlIgnore]
        public bool AreasSavingsByStrategyValuesSpecified
        {
            // Lets XmlSerializer skip the AreasSavingsByStrategyValues element when there are no
            // entries.
            get { return AreasSavingsByStrategyValues.Count != 0; }
        }

        // For JSON serialization/deserialization
        [XmlIgnore]
        [DataMember(Name = "AreasSavingsByStrategyValues", EmitDefaultValue = false)]
        public List<AreaSavingsByStrategyValues> AreasSavingsByStrategyValuesForJsonSerialization
        {
            // Null instead of an empty list, so EmitDefaultValue false leaves the member out of
            // JSON.
            get { return AreasSavingsByStrategyValuesSpecified ? AreasSavingsByStrategyValues : null; }
            set { AreasSavingsByStrategyValues = value; }
        }

        public override bool HasData
        {
            // An empty list adds nothing, which leaves the answer to the base.
            get { return base.HasData || AreasSavingsByStrategyValuesSpecified; }
        }

        public override object Clone()
        {
            // Clones the parameters unless they are null, then clones each entry; a result with
            // four entries yields a copy with four new entries in the same order.
            var multipleAreaSavingsByStrategyValuesResult = new MultipleAreasSavingsByStrategyValuesResult(AreaReportParameters == null ? null : (AreaReportParameters)AreaReportParameters.Clone());
            AreasSavingsByStrategyValues.ForEach(areaSavingsByStrategyValues => multipleAreaSavingsByStrategyValuesResult.AreasSavingsByStrategyValues.Add((AreaSavingsByStrategyValues)areaSavingsByStrategyValues.Clone()));
            return multipleAreaSavingsByStrategyValuesResult;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new[]
                       {
                           PropertyType.AreasSavingsByStrategyValues
                       });
        }

        protected override void Initialize()
        {
            base.Initialize();
            // The base first, then the list, so the list exists once initialization is done.
            CreateCollections();
        }

        private void CreateCollections()
        {
            AreasSavingsByStrategyValues = new List<AreaSavingsByStrategyValues>();
        }
    }
}
