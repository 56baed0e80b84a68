/*
 * Keeps a shade-group report's sensor history as a list of SensorHistoricalValues under one
 * property key. The list is created empty at the end of Initialize and of the values constructor.
 * Clone copies the shade-group parameters, constructs the result with them and adds a clone of
 * each sensor entry. XML omits the list when it is empty by means of its Specified flag. JSON
 * reads the list through a member that returns null in that case, so the member is left out.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

#endregion

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType(TypeName = "MultipleSensorsHistoricalValuesResult")]
    [DataContract]
    public class MultipleSensorsHistoricalValuesResult : ShadeGroupReportResultBase
    {
        #region Constructors

        public MultipleSensorsHistoricalValuesResult() { }

        // Deep Copy constructor
        public MultipleSensorsHistoricalValuesResult(PropertyValueDictionary values)
            : base(values)
        {
            // After the base constructor, this sets a new empty list, so the result starts with no
            // sensor entries.
            CreateCollections();
        }

        // Parameter Echo constructor
        public MultipleSensorsHistoricalValuesResult(ShadeGroupReportParameters shadeGroupReportParameters)
            : base(shadeGroupReportParameters) { }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Each sensor's values become one SensorHistoricalValues element.
        /// </summary>
        [XmlArray, XmlArrayItem(ElementName = "SensorHistoricalValues")]
        public List<SensorHistoricalValues> SensorsHistoricalValues
        {
            get { return GetValue<List<SensorHistoricalValues>>(PropertyType.SensorsHistoricalValues); }
            set { UpdateValue(PropertyType.SensorsHistoricalValues, value); }
        }

        /// <summary>
        /// XmlSerializer writes the list only while this is true, which requires at least one
        /// sensor entry.
        /// </summary>
        [XmlIgnore]
        public bool SensorsHistoricalValuesSpecified => SensorsHistoricalValues.Count != 0;

        /// <summary>
        /// Only the data contract sees this member; null for an empty list drops it from output,
        /// and a value read in is stored through the main property.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "SensorsHistoricalValues", EmitDefaultValue = false)]
        public List<SensorHistoricalValues> SensorsHistoricalValuesForJsonSerialization
        {
            get { return (SensorsHistoricalValuesSpecified)? SensorsHistoricalValues : null; }
            set { SensorsHistoricalValues = value; }
        }

        /// <summary>
        /// An empty sensor list leaves the answer to the base.
        /// </summary>
        public override bool HasData => base.HasData || SensorsHistoricalValuesSpecified;

        #endregion Public Properties

        #region Public Methods

        public override object Clone()
        {
            // Copies the parameters, or passes null when there are none.
            var multipleSensorsHistoricalValuesResult = new MultipleSensorsHistoricalValuesResult((ShadeGroupReportParameters != null) ? (ShadeGroupReportParameters)ShadeGroupReportParameters.Clone() : null);

            // Adds one clone per source entry, keeping order, so two sensors give two new
            // independent entries.
            SensorsHistoricalValues.ForEach(shadeLevelHistoricalValues => multipleSensorsHistoricalValuesResult.SensorsHistoricalValues.Add((SensorHistoricalValues) shadeLevelHistoricalValues.Clone()));

            return multipleSensorsHistoricalValuesResult;
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Appends the sensor-list key to the base type's allowable keys.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new[]
            {
                PropertyType.SensorsHistoricalValues
            });
        }

        protected override void Initialize()
        {
            base.Initialize();

            // Creating the list here gives the Count check in the Specified flag something to
            // read.
            CreateCollections();
        }

        #endregion Protected Methods

        #region Private Methods

        private void CreateCollections()
        {
            SensorsHistoricalValues = new List<SensorHistoricalValues>();
        }

        #endregion Private Methods
    }
}
