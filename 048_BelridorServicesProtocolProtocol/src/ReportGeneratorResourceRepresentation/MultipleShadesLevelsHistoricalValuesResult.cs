/*
 * Carries a shade-group report's shade-level history as a list of ShadeLevelsHistoricalValues
 * stored under one property key. The values constructor and Initialize each end by assigning a new
 * empty list. Clone rebuilds the result around copied parameters and then adds cloned entries one
 * by one. The XML form writes the list only when it has entries. The JSON form maps the same list
 * through a member that yields null when it is empty.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

#endregion


namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType(TypeName = "MultipleShadesLevelsHistoricalValuesResult")]
    [DataContract]
    public class MultipleShadesLevelsHistoricalValuesResult : ShadeGroupReportResultBase
    {
        #region Constructors

        public MultipleShadesLevelsHistoricalValuesResult() { }

        // Deep Copy constructor
        public MultipleShadesLevelsHistoricalValuesResult(PropertyValueDictionary values)
            : base(values)
        {
            // Whatever list the values carried, the instance ends construction with a new empty
            // list under this key.
            CreateCollections();
        }

        // Parameter Echo constructor
        public MultipleShadesLevelsHistoricalValuesResult(ShadeGroupReportParameters shadeGroupReportParameters)
            : base(shadeGroupReportParameters) { }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// The element name for each entry is ShadeLevelHistoricalValues, singular "Shade", which
        /// differs from the C# type name.
        /// </summary>
        [XmlArray, XmlArrayItem(ElementName = "ShadeLevelHistoricalValues")]
        public List<ShadeLevelsHistoricalValues> ShadesLevelsHistoricalValues
        {
            get { return GetValue<List<ShadeLevelsHistoricalValues>>(PropertyType.ShadesLevelsHistoricalValues); }
            set { UpdateValue(PropertyType.ShadesLevelsHistoricalValues, value); }
        }

        /// <summary>
        /// XmlSerializer checks this flag; with zero entries the array element is omitted.
        /// </summary>
        [XmlIgnore]
        public bool ShadesLevelsHistoricalValuesSpecified => ShadesLevelsHistoricalValues.Count != 0;

        /// <summary>
        /// Null for an empty list makes EmitDefaultValue = false skip the member; setting it
        /// replaces the stored list.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ShadesLevelsHistoricalValues", EmitDefaultValue = false)]
        public List<ShadeLevelsHistoricalValues> ShadesLevelsHistoricalValuesForJsonSerialization
        {
            get { return (ShadesLevelsHistoricalValuesSpecified)? ShadesLevelsHistoricalValues : null; }
            set { ShadesLevelsHistoricalValues = value; }
        }       

        /// <summary>
        /// Non-empty shade-level data or base data makes the result count as having data.
        /// </summary>
        public override bool HasData => base.HasData || ShadesLevelsHistoricalValuesSpecified;

        #endregion Public Properties

        #region Public Methods

        public override object Clone()
        {
            // Parameters are cloned when present so the copy and source never share one.
            var multipleShadeLevelsHistoricalValuesResult = new MultipleShadesLevelsHistoricalValuesResult((ShadeGroupReportParameters != null) ? (ShadeGroupReportParameters)ShadeGroupReportParameters.Clone() : null);

            // Each entry is cloned and added in order, so the new list has as many entries as the
            // source.
            ShadesLevelsHistoricalValues.ForEach(shadeLevelHistoricalValues => multipleShadeLevelsHistoricalValuesResult.ShadesLevelsHistoricalValues.Add((ShadeLevelsHistoricalValues) shadeLevelHistoricalValues.Clone()));

            return multipleShadeLevelsHistoricalValuesResult;
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Adds only the shade-level list key after the inherited ones.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new[]
            {
                PropertyType.ShadesLevelsHistoricalValues
            });
        }

        protected override void Initialize()
        {
            base.Initialize();

            // The list must exist before Clone or the Specified flag read its Count, so it is
            // created right after base setup.
            CreateCollections();
        }

        #endregion Protected Methods

        #region Private Methods

        private void CreateCollections()
        {
            ShadesLevelsHistoricalValues = new List<ShadeLevelsHistoricalValues>();
        }

        #endregion Private Methods
    }
}
