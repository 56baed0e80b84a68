/*
 * Carries the results of DALI emergency tests for several groups as one list of
 * DaliEmergencyTestReportValues, held under a single property key. The list is created empty by
 * Initialize and by the values constructor, so later reads and Adds have a list to work on. Clone
 * copies the echoed test parameters first, then clones every list entry into the new result. XML
 * writes the list only when it has entries, and JSON sees it only through a member that turns an
 * empty list into null.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

#endregion

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType(TypeName = "MultipleDaliEmergencyTestGroupValuesResult")]
    [DataContract]
    public class MultipleDaliEmergencyTestGroupValuesResult : DaliEmergencyTestReportResultBase
    {       
        #region Constructors

        public MultipleDaliEmergencyTestGroupValuesResult() { }

        // Deep Copy constructor
        public MultipleDaliEmergencyTestGroupValuesResult(PropertyValueDictionary values)
            : base(values)
        {
            // Follows the base constructor, which leaves this result with a freshly created empty
            // list whatever the values held.
            CreateCollections();
        }

        // Parameter Echo constructor
        public MultipleDaliEmergencyTestGroupValuesResult(DaliEmergencyTestReportParameters daliEmergencyTestReportParameters)
            : base(daliEmergencyTestReportParameters) { }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Each entry becomes a DaliEmergencyTestReportValues element inside one array wrapper.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "DaliEmergencyTestReportValues")]
        public List<DaliEmergencyTestReportValues> DaliEmergencyTestReportValues
        {
            get { return GetValue<List<DaliEmergencyTestReportValues>>(PropertyType.DaliEmergencyTestReportValues); }

            set { UpdateValue(PropertyType.DaliEmergencyTestReportValues, value); }
        }

        /// <summary>
        /// XmlSerializer's Specified-suffix convention: false for an empty list, so no array
        /// element is written.
        /// </summary>
        [XmlIgnore]
        public bool DaliEmergencyTestReportValuesSpecified => DaliEmergencyTestReportValues.Count != 0;

        /// <summary>
        /// Returning null when empty lets EmitDefaultValue = false omit the member; the setter
        /// assigns through the main property, so JSON input lands in the same stored list.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "DaliEmergencyTestReportValues", EmitDefaultValue = false)]
        public List<DaliEmergencyTestReportValues> DaliEmergencyTestReportValuesForJsonSerialization
        {
            get { return (DaliEmergencyTestReportValuesSpecified) ? DaliEmergencyTestReportValues : null; }
            set { DaliEmergencyTestReportValues = value; }
        }

        /// <summary>
        /// True if the base has data or at least one test entry exists.
        /// </summary>
        public override bool HasData => base.HasData || DaliEmergencyTestReportValuesSpecified;

        #endregion Public Properties

        #region Public Methods

        public override object Clone()
        {
            // The parameter constructor receives a cloned parameter object, or null when the
            // source has none.
            var multipleDaliEmergencyValuesResult = new MultipleDaliEmergencyTestGroupValuesResult((DaliEmergencyTestReportParameters != null) ? (DaliEmergencyTestReportParameters)DaliEmergencyTestReportParameters.Clone() : null);

            // Each entry is cloned before being added, so changing the copy's entries leaves the
            // source untouched.
            DaliEmergencyTestReportValues.ForEach(daliEmergencyValues => multipleDaliEmergencyValuesResult.DaliEmergencyTestReportValues.Add((DaliEmergencyTestReportValues)daliEmergencyValues.Clone()));

            return multipleDaliEmergencyValuesResult;
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Base keys come first; this type adds only the key for its test list.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new[]
            {
                PropertyType.DaliEmergencyTestReportValues
            });
        }

        protected override void Initialize()
        {
            base.Initialize();

            // Creates the list after base setup, so the Specified flag's Count check works on a
            // new instance.
            CreateCollections();
        }

        #endregion Protected Methods

        #region Private Methods

        private void CreateCollections()
        {
            DaliEmergencyTestReportValues = new List<DaliEmergencyTestReportValues>();
        }

        #endregion Private Methods
    }
}
