/*
 * Holds a shade-group report's list of HyperionChangeHistoricalValue entries under one property
 * key. Both the values constructor and Initialize finish by storing a new empty list. Clone starts
 * from a copy of the shade-group parameters and appends a clone of every change entry. For XML the
 * list is written only when non-empty. JSON uses a separate data member that returns null when the
 * list is empty.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

#endregion

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType(TypeName = "MultipleHyperionChangeHistoryReportResult")]
    [DataContract]
    public class MultipleHyperionChangeHistoryReportResult : ShadeGroupReportResultBase
    {
        #region Constructors

        public MultipleHyperionChangeHistoryReportResult() { }

        // Deep Copy constructor
        public MultipleHyperionChangeHistoryReportResult(PropertyValueDictionary values)
            : base(values)
        {
            // Leaves the list empty after the base constructor has processed the values.
            CreateCollections();
        }

        // Parameter Echo constructor
        public MultipleHyperionChangeHistoryReportResult(ShadeGroupReportParameters shadeGroupReportParameters)
            : base(shadeGroupReportParameters) { }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Each change is written as a HyperionChange element within the array wrapper.
        /// </summary>
        [XmlArray, XmlArrayItem(ElementName = "HyperionChange")]
        public List<HyperionChangeHistoricalValue> HyperionChanges
        {
            get { return GetValue<List<HyperionChangeHistoricalValue>>(PropertyType.HyperionChanges); }
            set { UpdateValue(PropertyType.HyperionChanges, value); }
        }

        /// <summary>
        /// XmlSerializer skips the list whenever this is false, that is, when it has no entries.
        /// </summary>
        [XmlIgnore]
        public bool HyperionChangesSpecified => HyperionChanges.Count != 0;

        /// <summary>
        /// Only data-contract member for the changes; null for an empty list makes EmitDefaultValue
        /// = false leave it out.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "HyperionChanges", EmitDefaultValue = false)]
        public List<HyperionChangeHistoricalValue> HyperionChangesForJsonSerialization
        {
            get { return (HyperionChangesSpecified) ? HyperionChanges : null; }
            set { HyperionChanges = value; }
        }

        /// <summary>
        /// A result with an empty change list has data only if the base says so.
        /// </summary>
        public override bool HasData => base.HasData || HyperionChangesSpecified;

        #endregion Public Properties

        #region Public Methods

        public override object Clone()
        {
            // Cloned parameters go into the new result, or null when the source has none.
            var multipleHyperionChangeHistoryReportResult = new MultipleHyperionChangeHistoryReportResult((ShadeGroupReportParameters != null) ? (ShadeGroupReportParameters)ShadeGroupReportParameters.Clone() : null);

            // Per-entry clones keep the copy's change list independent of the source's.
            HyperionChanges.ForEach(hyperionChangeHistoricalValue => multipleHyperionChangeHistoryReportResult.HyperionChanges.Add((HyperionChangeHistoricalValue)hyperionChangeHistoricalValue.Clone()));

            return multipleHyperionChangeHistoryReportResult;
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// The change-list key is appended after every key the base allows.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new[]
            {
                PropertyType.HyperionChanges
            });
        }

        protected override void Initialize()
        {
            base.Initialize();

            // Base setup first, then an empty change list.
            CreateCollections();
        }

        #endregion Protected Methods

        #region Private Methods

        private void CreateCollections()
        {
            HyperionChanges = new List<HyperionChangeHistoricalValue>();
        }

        #endregion Private Methods
    }
}
