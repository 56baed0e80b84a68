/*
 * Holds an area's alert history as a list of alert definitions, alongside the area reference from
 * AreaValuesBase. Alerts is a plain auto-property, not an entry read through GetValue. The values
 * constructor and Initialize give it an empty list; the parameterless and area constructors do not
 * create it themselves. XML writes the Alert array only when the list has items, and the JSON twin
 * returns null for a null or empty list, so the member is then omitted.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.AlertResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    /// <summary>
    /// Contains the Area's Alert History data.
    /// </summary>
    [XmlType]
    [DataContract]
    public class AlertHistoryHistoricalValues : AreaValuesBase
    {
        public AlertHistoryHistoricalValues() : base()
        {
        }

        /// <summary>
        /// Creates the empty list after the base has taken the values.
        /// </summary>
        public AlertHistoryHistoricalValues(PropertyValueDictionary values) 
            : base(values)
        {
            CreateCollections();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AlertHistoryHistoricalValues"/> class.
        /// </summary>
        /// <param name="areaHyperReference"><see cref="AreaHyperReference"/></param>
        public AlertHistoryHistoricalValues(AreaHyperReference areaHyperReference)
            : base(areaHyperReference)
        {
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "Alert")]
        public List<AlertDefinition> Alerts { get; set; }

        /// <summary>
        /// Null and empty are treated alike, so an empty Alert array is never written.
        /// </summary>
        [XmlIgnore]
        public bool AlertsSpecified => Alerts != null && Alerts.Count != 0;

        /// <summary>
        /// Gets or sets the Alerts as a JSON serializable.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Alerts", EmitDefaultValue = false)]
        public List<AlertDefinition> AlertsForJsonSerialization
        {
            get { return AlertsSpecified ? Alerts : null; }
            set { Alerts = value; }
        }

        /// <summary>
        /// AreaSpecified comes from AreaValuesBase; any one of the three conditions is enough.
        /// </summary>
        public override bool HasData => base.HasData || AreaSpecified || AlertsSpecified;

        public override object Clone()
        {
            // Clones the area reference first and passes it to the area constructor, so the copy
            // has its own reference.
            var alertHistoryHistoricalValues = new AlertHistoryHistoricalValues(Area == null ? null : (AreaHyperReference)Area.Clone());
            // A null source list leaves the copy's Alerts as its constructor left it. Otherwise
            // every alert is cloned into a new list in the same order.
            if (Alerts != null)
            {
                alertHistoryHistoricalValues.Alerts = new List<AlertDefinition>();
                Alerts.ForEach(alert => alertHistoryHistoricalValues.Alerts.Add((AlertDefinition)alert.Clone()));
            }
            return alertHistoryHistoricalValues;
        }

        /// <summary>
        /// Appends the AlertDefinitions key to the keys the area base allows.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new[]
            {
                PropertyType.AlertDefinitions
            });
        }

        /// <summary>
        /// After the base step, a fresh empty list replaces any alerts held before.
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
            Alerts = new List<AlertDefinition>();
        }
    }
}
