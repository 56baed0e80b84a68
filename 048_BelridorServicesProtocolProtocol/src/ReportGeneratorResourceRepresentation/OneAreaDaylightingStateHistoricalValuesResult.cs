/*
 * Holds one area's daylighting-state history as the result of an area report, beside the echoed
 * AreaReportParameters from the base. The history is a single object stored under one key added to
 * the base type's keys. It is written to XML or JSON only when it is non-null and has data. Clone
 * first copies the parameters through the parameter constructor, then assigns a cloned history, or
 * null when the source has none. Nothing is created during construction, so an absent history
 * simply reads as whatever the store holds.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

#endregion

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType(TypeName = "OneAreaDaylightingStateHistoricalValuesResult")]
    [DataContract]
    public class OneAreaDaylightingStateHistoricalValuesResult : AreaReportResultBase
    {
        #region Constructors

        public OneAreaDaylightingStateHistoricalValuesResult() { }

        // Deep Copy constructor
        public OneAreaDaylightingStateHistoricalValuesResult(PropertyValueDictionary values)
            : base(values) { }

        // Parameter Echo constructor
        public OneAreaDaylightingStateHistoricalValuesResult(AreaReportParameters areaReportParameters)
            : base(areaReportParameters) { }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Serialized as one AreaDaylightingStateHistoricalValues element under XmlSerializer's
        /// Specified rule.
        /// </summary>
        [XmlElement]
        public AreaDaylightingStateHistoricalValues AreaDaylightingStateHistoricalValues
        {
            get { return GetValue<AreaDaylightingStateHistoricalValues>(PropertyType.AreaDaylightingStateHistoricalValues); }
            set { UpdateValue(PropertyType.AreaDaylightingStateHistoricalValues, value); }
        }

        /// <summary>
        /// False for a null history and for a history whose own HasData is false, so both are left
        /// out of XML.
        /// </summary>
        [XmlIgnore]
        public bool AreaDaylightingStateHistoricalValuesSpecified => (AreaDaylightingStateHistoricalValues != null && AreaDaylightingStateHistoricalValues.HasData);

        /// <summary>
        /// Yields null in those same cases so that EmitDefaultValue = false drops the member; an
        /// incoming value is stored through the main property.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "AreaDaylightingStateHistoricalValues", EmitDefaultValue = false)]
        public AreaDaylightingStateHistoricalValues AreaDaylightingStateHistoricalValuesForJsonSerialization
        {
            get { return (AreaDaylightingStateHistoricalValuesSpecified) ? AreaDaylightingStateHistoricalValues : null; }
            set { this.AreaDaylightingStateHistoricalValues = value; }
        }

        /// <summary>
        /// The history contributes only when it exists and holds data.
        /// </summary>
        public override bool HasData => base.HasData || AreaDaylightingStateHistoricalValuesSpecified;

        #endregion Public Properties

        #region Public Methods

        public override object Clone()
        {
            // Uses cloned area parameters, or null, so the copy does not share them with the
            // source.
            var oneAreaDaylightingStateHistoricalValuesResult = new OneAreaDaylightingStateHistoricalValuesResult((AreaReportParameters != null) ? (AreaReportParameters)AreaReportParameters.Clone() : null);

            // Explicitly writes null when the source has no history; otherwise the copy gets an
            // independent clone.
            oneAreaDaylightingStateHistoricalValuesResult.AreaDaylightingStateHistoricalValues = (AreaDaylightingStateHistoricalValues != null) ? (AreaDaylightingStateHistoricalValues) AreaDaylightingStateHistoricalValues.Clone() : null;

            return oneAreaDaylightingStateHistoricalValuesResult;
        }

        #endregion Public Methods

        #region Protected Methods

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Adds the daylighting-history key after all the base keys.
            return base.GetAllowablePropertyTypes().Concat(new [] 
            {
                PropertyType.AreaDaylightingStateHistoricalValues
            });
        }

        protected override void Initialize()
        {
            // Only base setup; this result has no list to create.
            base.Initialize();
        }

        #endregion Protected Methods
    }


}
