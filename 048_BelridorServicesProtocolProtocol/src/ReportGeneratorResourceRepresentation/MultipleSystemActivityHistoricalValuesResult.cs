/*
 * Stores a system-activity report's history as a list of SystemActivityHistoricalValue entries
 * under a single property key. The base type reaches the key through GetValue and UpdateValue.
 * Initialize ends by putting a new empty list there, and the values constructor does so only
 * when the values hold no list. Clone makes a result from copied report parameters and then
 * appends a clone of every activity entry. XML writes the list only when it has entries, and JSON
 * reaches it through a member that turns an empty list into null so it is omitted.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation;

#endregion

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType(TypeName = "MultipleSystemActivityHistoricalValuesResult")]
    [DataContract]
    public class MultipleSystemActivityHistoricalValuesResult : SystemActivityReportResultBase
    {
        #region Constructors

        public MultipleSystemActivityHistoricalValuesResult() { }

        // Deep Copy constructor
        public MultipleSystemActivityHistoricalValuesResult(PropertyValueDictionary values)
            : base(values)
        {
            // Runs once the base constructor has taken the values, and creates an empty activity
            // list only when the values hold none.
            if (SystemActivityHistoricalValues == null)
                CreateCollections();
        }

        // Parameter Echo constructor
        public MultipleSystemActivityHistoricalValuesResult(SystemActivityReportParameters systemActivityReportParameters)
            : base(systemActivityReportParameters) { }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// One SystemActivityHistoricalValue element is written per entry inside a single wrapper.
        /// </summary>
        [XmlArray, XmlArrayItem(ElementName = "SystemActivityHistoricalValue")]
        public List<SystemActivityHistoricalValue> SystemActivityHistoricalValues
        {
            get { return GetValue<List<SystemActivityHistoricalValue>>(PropertyType.SystemActivityHistoricalValues); }
            set { UpdateValue(PropertyType.SystemActivityHistoricalValues, value); }
        }

        /// <summary>
        /// Drives XmlSerializer's Specified convention: no entries means no array element.
        /// </summary>
        [XmlIgnore]
        public bool SystemActivityHistoricalValuesSpecified => SystemActivityHistoricalValues.Count != 0;

        /// <summary>
        /// The main list has no DataMember, so data-contract output depends on this member alone;
        /// an empty list becomes null and is dropped.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "SystemActivityHistoricalValues", EmitDefaultValue = false)]
        public List<SystemActivityHistoricalValue> SystemActivityHistoricalValuesForJsonSerialization
        {
            get { return (SystemActivityHistoricalValuesSpecified) ? SystemActivityHistoricalValues : null; }
            set { SystemActivityHistoricalValues = value; }
        }

        /// <summary>
        /// With no activity entries, only the base decides whether the result has data.
        /// </summary>
        public override bool HasData => base.HasData || SystemActivityHistoricalValuesSpecified;

        #endregion Public Properties

        #region Public Methods

        public override object Clone()
        {
            // The new result gets its own copy of the parameters, or null when the source has
            // none.
            var multipleSystemActivityHistoricalValuesResult = new MultipleSystemActivityHistoricalValuesResult((SystemActivityReportParameters != null) ? (SystemActivityReportParameters)SystemActivityReportParameters.Clone() : null);

            // Adds a clone of each activity entry in order; this needs the list the new result
            // already holds.
            SystemActivityHistoricalValues.ForEach(systemActivityHistoricalValue => multipleSystemActivityHistoricalValuesResult.SystemActivityHistoricalValues.Add((SystemActivityHistoricalValue)systemActivityHistoricalValue.Clone()));

            return multipleSystemActivityHistoricalValuesResult;
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Keeps every base key and adds the one for the activity list.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new [] 
            {
                PropertyType.SystemActivityHistoricalValues
            });
        }

        protected override void Initialize()
        {
            base.Initialize();

            // Base setup first, then the empty list that later reads and Adds depend on.
            CreateCollections();
        }

        #endregion Protected Methods

        #region Private Methods

        private void CreateCollections()
        {
            this.SystemActivityHistoricalValues = new List<SystemActivityHistoricalValue>();
        }

        #endregion Private Methods
    }
}
