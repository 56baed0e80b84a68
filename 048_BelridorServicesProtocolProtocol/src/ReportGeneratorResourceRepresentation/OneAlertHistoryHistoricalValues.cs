/*
 * Carries one AlertHistoryHistoricalValues object as the result of an alert report, next to the
 * AlertReportParameters echoed by the base. The object sits under a single property key appended
 * to the base type's keys. It counts as present only when it is non-null and reports data itself.
 * Clone copies the parameters through the parameter constructor and then sets a cloned history, or
 * null. Unlike the list results, nothing is created during construction, so the history starts out
 * however the base store leaves it.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.AlertResourceRepresentation;

#endregion

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType(TypeName = "OneAlertHistoryHistoricalValues")]
    [DataContract]
    public class OneAlertHistoryHistoricalValues : AlertReportResultBase
    {
        #region Constructors

        public OneAlertHistoryHistoricalValues() { }

        // Deep Copy constructor
        public OneAlertHistoryHistoricalValues(PropertyValueDictionary values)
            : base(values) { }

        // Parameter Echo constructor
        public OneAlertHistoryHistoricalValues(AlertReportParameters alertReportParameters)
            : base(alertReportParameters) { }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Written as a single AlertHistoryHistoricalValues element when the Specified flag allows
        /// it.
        /// </summary>
        [XmlElement]
        public AlertHistoryHistoricalValues AlertHistoryHistoricalValues
        {
            get { return GetValue<AlertHistoryHistoricalValues>(PropertyType.AlertHistoryHistoricalValues); }
            set { UpdateValue(PropertyType.AlertHistoryHistoricalValues, value); }
        }

        /// <summary>
        /// XmlSerializer omits the element for a null history and also for one whose HasData is
        /// false.
        /// </summary>
        [XmlIgnore]
        public bool AlertHistoryHistoricalValuesSpecified => (AlertHistoryHistoricalValues != null && AlertHistoryHistoricalValues.HasData);

        /// <summary>
        /// Null for an absent or empty history lets EmitDefaultValue = false drop the member;
        /// reading JSON assigns through the main property.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "AlertHistoryHistoricalValues", EmitDefaultValue = false)]
        public AlertHistoryHistoricalValues AlertHistoryHistoricalValuesForJsonSerialization
        {
            get { return (AlertHistoryHistoricalValuesSpecified) ? AlertHistoryHistoricalValues : null; }
            set { this.AlertHistoryHistoricalValues = value; }
        }

        /// <summary>
        /// True when the base has data or the history exists and has data.
        /// </summary>
        public override bool HasData => base.HasData || AlertHistoryHistoricalValuesSpecified;

        #endregion Public Properties

        #region Public Methods

        public override object Clone()
        {
            // The parameters are cloned when present so the copy does not share them with the
            // source.
            var oneAlertHistoryHistoricalValues = new OneAlertHistoryHistoricalValues((AlertReportParameters != null) ? (AlertReportParameters)AlertReportParameters.Clone() : null);

            // Assigns null explicitly when the source has no history; otherwise the copy holds its
            // own clone.
            oneAlertHistoryHistoricalValues.AlertHistoryHistoricalValues = (AlertHistoryHistoricalValues != null) ? (AlertHistoryHistoricalValues) AlertHistoryHistoricalValues.Clone() : null;

            return oneAlertHistoryHistoricalValues;
        }

        #endregion Public Methods

        #region Protected Methods

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Base keys first, then the history key.
            return base.GetAllowablePropertyTypes().Concat(new [] 
            {
                PropertyType.AlertHistoryHistoricalValues
            });
        }

        protected override void Initialize()
        {
            // Only the base setup runs, since this type holds no collection to create.
            base.Initialize();
        }

        #endregion Protected Methods
    }


}
