/*
 * Holds an area's daylighting state history as a list of HistoricalValue entries, alongside the
 * area reference from AreaValuesBase. The list is stored under PropertyType.DaylightingState in
 * the base property dictionary, and the values constructor and Initialize put an empty list there.
 * XML writes one DaylightingState element per entry, but only when the list has items. The JSON
 * member, also named DaylightingState, is null for a null or empty list and is then omitted. Clone
 * copies the area reference and each historical value.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    /// <summary>
    /// Contains the Area's DaylightingState report data.
    /// </summary>
    [XmlType]
    [DataContract]
    public class AreaDaylightingStateHistoricalValues : AreaValuesBase
    {
        #region Properties
        public AreaDaylightingStateHistoricalValues() : base()
        {
        }

        /// <summary>
        /// Creates the empty list after the base has taken the values, replacing any list under
        /// that key.
        /// </summary>
        public AreaDaylightingStateHistoricalValues(PropertyValueDictionary values) 
            : base(values)
        {
            CreateCollections();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AreaDaylightingStateHistoricalValues"/> class.
        /// </summary>
        /// <param name="areaHyperReference"><see cref="AreaHyperReference"/></param>
        public AreaDaylightingStateHistoricalValues(AreaHyperReference areaHyperReference)
            : base(areaHyperReference)
        {
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "DaylightingState")]
        public List<HistoricalValue> DaylightingState
        {
            get { return GetValue<List<HistoricalValue>>(PropertyType.DaylightingState); }
            set { UpdateValue(PropertyType.DaylightingState, value); }
        }

        /// <summary>
        /// Null and empty are treated alike, so no empty DaylightingState array is written.
        /// </summary>
        [XmlIgnore]
        public bool DaylightingStateSpecified => DaylightingState != null && DaylightingState.Count != 0;

        /// <summary>
        /// Gets or sets the DaylightingStates as a JSON serializable.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "DaylightingState", EmitDefaultValue = false)]
        public List<HistoricalValue> DaylightingStateForJsonSerialization
        {
            get { return DaylightingStateSpecified ? DaylightingState : null; }
            set { DaylightingState = value; }
        }
        #endregion

        /// <summary>
        /// AreaValuesBase decides whether the area counts; a non-empty history is enough on its
        /// own.
        /// </summary>
        public override bool HasData => base.HasData || DaylightingStateSpecified;

        public override object Clone()
        {
            // The area is cloned first and passed to the area constructor, so the copy holds its
            // own reference.
            var areaDaylightingStateHistoricalValues = new AreaDaylightingStateHistoricalValues(Area == null ? null : (AreaHyperReference) Area.Clone());
            // A null source list leaves the copy's list as its constructor set it. Otherwise a new
            // list receives a clone of each value in the same order, so the copy shares no entries
            // with the source.
            if (DaylightingState != null)
            {
                areaDaylightingStateHistoricalValues.DaylightingState = new List<HistoricalValue>();
                DaylightingState.ForEach(historicalValue =>
                        areaDaylightingStateHistoricalValues.DaylightingState.Add((HistoricalValue) historicalValue.Clone()));
            }
            return areaDaylightingStateHistoricalValues;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Appends the DaylightingState key to the keys the area base allows.
            return base.GetAllowablePropertyTypes().Concat(new[]
            {
                PropertyType.DaylightingState,
            });
        }

        /// <summary>
        /// After the base step, a fresh empty list replaces any history held before.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            CreateCollections();
        }

        /// <summary>
        /// Creates necessary collection objects.
        /// </summary>
        private void CreateCollections()
        {
            DaylightingState = new List<HistoricalValue>();
        }
    }
}
