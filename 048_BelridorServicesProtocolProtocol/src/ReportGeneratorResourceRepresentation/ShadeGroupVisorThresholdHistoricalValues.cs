/*
 * Carries a time series of visor thresholds for one shade group, held as a list of HistoricalValue
 * items beside a reference to that group. Both are stored in the base property dictionary under
 * their property types. XML serialization writes an element only when its Specified flag is true,
 * and the JSON-only properties return null otherwise so the DataContract serializer skips them.
 * The dictionary constructor and Initialize set the thresholds to a new empty list, and Clone
 * builds an independent copy of the reference and of every threshold.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class ShadeGroupVisorThresholdHistoricalValues : PropertyValueObjectBase
    {
        public ShadeGroupVisorThresholdHistoricalValues()
        {
        }

        public ShadeGroupVisorThresholdHistoricalValues(PropertyValueDictionary values)
            : base(values)
        {
            // After the base takes the dictionary, the threshold key is set to a new empty list,
            // so the property is not null for objects built this way.
            this.CreateCollections();
        }

        /// <summary>
        /// Builds the group reference from its parts and passes it to the reference constructor
        /// below.
        /// </summary>
        public ShadeGroupVisorThresholdHistoricalValues(int? id, string name, string href, int? sortOrder, bool? isAffectedByHyperion)
            : this(new ShadeGroupHyperReference(id, name, href, sortOrder, isAffectedByHyperion))
        {
        }

        public ShadeGroupVisorThresholdHistoricalValues(ShadeGroupHyperReference shadeGroup)
        {
            // Holds the reference object passed in rather than a copy of it.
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
        [XmlArrayItem(ElementName = "ShadeGroupVisorThreshold")]
        public List<HistoricalValue> ShadeGroupVisorThresholds
        {
            get { return this.GetValue<List<HistoricalValue>>(PropertyType.ShadeGroupVisorThreshold); }
            set { this.UpdateValue(PropertyType.ShadeGroupVisorThreshold, value); }
        }

        [XmlIgnore]
        public bool ShadeGroupVisorThresholdsSpecified { get { return (this.ShadeGroupVisorThresholds != null) && (this.ShadeGroupVisorThresholds.Count != 0); } }

        [XmlIgnore]
        [DataMember(Name = "ShadeGroupVisorThresholds", EmitDefaultValue = false)]
        public List<HistoricalValue> ShadeGroupVisorThresholdsForJsonSerialization
        {
            get
            {
                if (this.ShadeGroupVisorThresholdsSpecified) return this.ShadeGroupVisorThresholds;
                else return null;
            }

            set { this.ShadeGroupVisorThresholds = value; }
        }

        public override bool HasData
        {
            // Returns true when base data, a group reference with data, or at least one threshold
            // exists.
            get { return base.HasData || this.ShadeGroupSpecified || this.ShadeGroupVisorThresholdsSpecified; }
        }

        public override object Clone()
        {
            // The reference is cloned, or left null, before the copy is built, so the copy has its
            // own reference object.
            ShadeGroupVisorThresholdHistoricalValues shadeGroupVisorThresholdHistoricalValues = new ShadeGroupVisorThresholdHistoricalValues((this.ShadeGroup == null) ? null : (ShadeGroupHyperReference)this.ShadeGroup.Clone());

            // Threshold entries are cloned one by one into a new list in their original order. A
            // null source list is not copied.
            if (this.ShadeGroupVisorThresholds != null)
            {
                shadeGroupVisorThresholdHistoricalValues.ShadeGroupVisorThresholds = new System.Collections.Generic.List<HistoricalValue>();
                this.ShadeGroupVisorThresholds.ForEach(historicalValue => shadeGroupVisorThresholdHistoricalValues.ShadeGroupVisorThresholds.Add((HistoricalValue)historicalValue.Clone()));
            }

            return shadeGroupVisorThresholdHistoricalValues;
        }

        protected override System.Collections.Generic.IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Lists the two keys this type stores, the group reference and the thresholds.
            return new PropertyType[]
            {
                PropertyType.ShadeGroupHyperReference,
                PropertyType.ShadeGroupVisorThreshold,
            };
        }

        protected override void Initialize()
        {
            base.Initialize();
            // Calls the base first and then sets the thresholds to a new empty list.
            this.CreateCollections();
        }

        private void CreateCollections()
        {
            this.ShadeGroupVisorThresholds = new List<HistoricalValue>();
        }
    }
}
