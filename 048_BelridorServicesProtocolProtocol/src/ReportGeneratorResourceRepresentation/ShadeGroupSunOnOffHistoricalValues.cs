/*
 * Carries a time series of sun on and off states for one shade group, held as a list of
 * HistoricalValue items next to a reference to that group. Both values live in the base property
 * store under their property types. The XML side relies on the Specified flags, and the JSON side
 * relies on properties that return null when a value is missing or empty. The dictionary
 * constructor and Initialize give the series a new empty list, and Clone deep-copies the reference
 * and each entry.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class ShadeGroupSunOnOffHistoricalValues : PropertyValueObjectBase
    {
        public ShadeGroupSunOnOffHistoricalValues()
        {
        }

        public ShadeGroupSunOnOffHistoricalValues(PropertyValueDictionary values)
            : base(values)
        {
            // Once the base holds the dictionary, the sun on/off key is set to a new empty list,
            // so the property is not null on objects built this way.
            this.CreateCollections();
        }

        /// <summary>
        /// Builds the group reference from its parts and passes it to the reference constructor
        /// below.
        /// </summary>
        public ShadeGroupSunOnOffHistoricalValues(int? id, string name, string href, int? sortOrder, bool? isAffectedByHyperion)
            : this(new ShadeGroupHyperReference(id, name, href, sortOrder, isAffectedByHyperion))
        {
        }

        public ShadeGroupSunOnOffHistoricalValues(ShadeGroupHyperReference shadeGroup)
        {
            // Keeps the caller's reference object rather than a clone.
            this.ShadeGroup = shadeGroup;
        }

        [XmlElement]
        public ShadeGroupHyperReference ShadeGroup
        {
            get { return this.GetValue<ShadeGroupHyperReference>(PropertyType.ShadeGroupHyperReference); }
            set { this.UpdateValue(PropertyType.ShadeGroupHyperReference, value); }
        }

        [XmlIgnore]
        public bool ShadeGroupSpecified { get { return (this.ShadeGroup != null) && (this.ShadeGroup.HasData); } }

        [XmlIgnore]
        [DataMember(Name = "ShadeGroup", EmitDefaultValue = false)]
        public ShadeGroupHyperReference ShadeGroupForJsonSerializer
        {
            get
            {
                if (this.ShadeGroupSpecified) return this.ShadeGroup;
                else return null;
            }
            set { this.ShadeGroup = value; }
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "ShadeGroupSunOnOffValue")]
        public List<HistoricalValue> ShadeGroupSunOnOffValues
        {
            get { return this.GetValue<List<HistoricalValue>>(PropertyType.ShadeGroupSunOnOff); }
            set { this.UpdateValue(PropertyType.ShadeGroupSunOnOff, value); }
        }

        [XmlIgnore]
        public bool ShadeGroupSunOnOffValuesSpecified { get { return (this.ShadeGroupSunOnOffValues != null) && (this.ShadeGroupSunOnOffValues.Count != 0); } }

        [XmlIgnore]
        [DataMember(Name = "ShadeGroupSunOnOffValues", EmitDefaultValue = false)]
        public List<HistoricalValue> ShadeGroupBrightPositionsForJsonSerialization
        {
            get
            {
                if (this.ShadeGroupSunOnOffValuesSpecified) return this.ShadeGroupSunOnOffValues;
                else return null;
            }

            set { this.ShadeGroupSunOnOffValues = value; }
        }

        public override bool HasData
        {
            // Returns true when base data, a group reference with data, or at least one sun on/off
            // entry is present.
            get { return base.HasData || this.ShadeGroupSpecified || this.ShadeGroupSunOnOffValuesSpecified; }
        }

        public override object Clone()
        {
            // Clones the reference, or passes null, so the copy and the source hold separate
            // reference objects.
            ShadeGroupSunOnOffHistoricalValues shadeGroupSunOnOffHistoricalValues = new ShadeGroupSunOnOffHistoricalValues((this.ShadeGroup == null) ? null : (ShadeGroupHyperReference)this.ShadeGroup.Clone());

            // When a list exists, every entry is cloned into a new list in its original order.
            // When the list is null, nothing is copied.
            if (this.ShadeGroupSunOnOffValues != null)
            {
                shadeGroupSunOnOffHistoricalValues.ShadeGroupSunOnOffValues = new System.Collections.Generic.List<HistoricalValue>();
                this.ShadeGroupSunOnOffValues.ForEach(historicalValue => shadeGroupSunOnOffHistoricalValues.ShadeGroupSunOnOffValues.Add((HistoricalValue)historicalValue.Clone()));
            }

            return shadeGroupSunOnOffHistoricalValues;
        }

        protected override System.Collections.Generic.IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Lists the two keys this type stores, the group reference and the sun on/off series.
            return new PropertyType[]
            {
                PropertyType.ShadeGroupHyperReference,
                PropertyType.ShadeGroupSunOnOff,
            };
        }

        protected override void Initialize()
        {
            base.Initialize();
            // The base runs first, and then the series is set to a new empty list.
            this.CreateCollections();
        }

        private void CreateCollections()
        {
            this.ShadeGroupSunOnOffValues = new List<HistoricalValue>();
        }
    }
}
