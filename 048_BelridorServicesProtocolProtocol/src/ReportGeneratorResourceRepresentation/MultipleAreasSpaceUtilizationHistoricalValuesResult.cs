/*
 * Collects space-usage history for several areas into one list of per-area records. The list is
 * kept under a single key in the property-value store that the base type reaches through GetValue
 * and UpdateValue. The values constructor and Initialize both end by creating an empty list. Clone
 * rebuilds the result from a copy of the echoed parameters and then copies each entry. XML output
 * writes the list only when its Specified flag is true, and JSON output goes through a separate
 * member that yields null for an empty list.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

#endregion

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType(TypeName = "MultipleAreasSpaceUtilizationHistoricalValuesResult")]
    [DataContract]
    public class MultipleAreasSpaceUtilizationHistoricalValuesResult : SpaceUtilizationReportResultBase
    {
        #region Constructors

        public MultipleAreasSpaceUtilizationHistoricalValuesResult() { }

        // Deep Copy constructor
        public MultipleAreasSpaceUtilizationHistoricalValuesResult(PropertyValueDictionary values)
            : base(values)
        {
            // Runs after the base constructor has taken the values, so when construction ends the
            // list property holds a new empty list.
            CreateCollections();
        }

        // Parameter Echo constructor
        public MultipleAreasSpaceUtilizationHistoricalValuesResult(SpaceUtilizationReportParameters spaceUtilizationReportParameters)
            : base(spaceUtilizationReportParameters) { }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Writes one wrapper element with one AreaSpaceUtilizationHistoricalValues child per
        /// entry.
        /// </summary>
        [XmlArray, XmlArrayItem(ElementName = "AreaSpaceUtilizationHistoricalValues")]
        public List<AreaSpaceUtilizationHistoricalValues> AreasSpaceUtilizationHistoricalValues
        {
            get { return GetValue<List<AreaSpaceUtilizationHistoricalValues>>(PropertyType.AreasSpaceUtilizationHistoricalValues); }
            set { UpdateValue(PropertyType.AreasSpaceUtilizationHistoricalValues, value); }
        }

        /// <summary>
        /// XmlSerializer uses a public bool named with the Specified suffix to decide whether to
        /// write the matching member, so an empty list produces no element.
        /// </summary>
        [XmlIgnore]
        public bool AreasSpaceUtilizationHistoricalValuesSpecified => AreasSpaceUtilizationHistoricalValues.Count != 0;

        /// <summary>
        /// The list property has no DataMember, so this is its only data-contract member; returning
        /// null for an empty list lets EmitDefaultValue = false drop it, and the setter writes into
        /// the same stored list.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "AreasSpaceUtilizationHistoricalValues", EmitDefaultValue = false)]
        public List<AreaSpaceUtilizationHistoricalValues> AreasSpaceUtilizationHistoricalValuesForJsonSerialization
        {
            get { return (AreasSpaceUtilizationHistoricalValuesSpecified) ? AreasSpaceUtilizationHistoricalValues : null; }
            set { AreasSpaceUtilizationHistoricalValues = value; }
        }

        /// <summary>
        /// An empty list adds nothing, so this is false unless the base reports data or at least
        /// one area entry exists.
        /// </summary>
        public override bool HasData => base.HasData || AreasSpaceUtilizationHistoricalValuesSpecified;

        #endregion Public Properties

        #region Public Methods

        public override object Clone()
        {
            // Clones the parameters when present and passes null otherwise, so the copy shares no
            // parameter object with the source.
            var multipleAreasSpaceUtilizationHistoricalValuesResult = new MultipleAreasSpaceUtilizationHistoricalValuesResult((SpaceUtilizationReportParameters != null) ? (SpaceUtilizationReportParameters)SpaceUtilizationReportParameters.Clone() : null);

            // Adds clones in source order, so three areas yield three independent entries; Add
            // needs the parameter constructor to have left a list in place.
            AreasSpaceUtilizationHistoricalValues.ForEach(areaSpaceUtilizationHistoricalValues => multipleAreasSpaceUtilizationHistoricalValuesResult.AreasSpaceUtilizationHistoricalValues.Add((AreaSpaceUtilizationHistoricalValues)areaSpaceUtilizationHistoricalValues.Clone()));

            return multipleAreasSpaceUtilizationHistoricalValuesResult;
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Keeps the inherited keys first and appends the one key the list is stored under.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new []
            {
                PropertyType.AreasSpaceUtilizationHistoricalValues
            });
        }

        protected override void Initialize()
        {
            base.Initialize();

            CreateCollections();
        }

        #endregion Protected Methods

        #region Private Methods

        private void CreateCollections()
        {
            AreasSpaceUtilizationHistoricalValues = new List<AreaSpaceUtilizationHistoricalValues>();
        }

        #endregion Private Methods
    }
}
