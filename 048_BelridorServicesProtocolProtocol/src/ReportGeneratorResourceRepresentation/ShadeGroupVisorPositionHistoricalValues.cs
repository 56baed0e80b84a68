/*
 * Carries a time series of visor positions for one shade group, held as a list of HistoricalValue
 * items together with a reference to the group. The base property store holds both, keyed by
 * property type. For XML output a Specified flag decides whether each element is written. For JSON
 * a second property returns null under the same conditions, so the member is dropped. Objects
 * built from a dictionary or run through Initialize start with an empty positions list, and Clone
 * produces a deep copy of the reference and of each position.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class ShadeGroupVisorPositionHistoricalValues : PropertyValueObjectBase
    {
        public ShadeGroupVisorPositionHistoricalValues()
        {
        }

        public ShadeGroupVisorPositionHistoricalValues(PropertyValueDictionary values)
            : base(values)
        {
            // After the base takes the dictionary, the visor position key is set to a new empty
            // list, so the property is not null for objects built this way.
            this.CreateCollections();
        }

        /// <summary>
        /// Builds the group reference from its parts and passes it to the reference constructor
        /// below.
        /// </summary>
        public ShadeGroupVisorPositionHistoricalValues(int? id, string name, string href, int? sortOrder, bool? isAffectedByHyperion)
            : this(new ShadeGroupHyperReference(id, name, href, sortOrder, isAffectedByHyperion))
        {
        }

        public ShadeGroupVisorPositionHistoricalValues(ShadeGroupHyperReference shadeGroup)
        {
            // Assigns the caller's reference object directly, without cloning it.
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
        [XmlArrayItem(ElementName = "ShadeGroupVisorPosition")]
        public List<HistoricalValue> ShadeGroupVisorPositions
        {
            get { return this.GetValue<List<HistoricalValue>>(PropertyType.ShadeGroupVisorPosition); }
            set { this.UpdateValue(PropertyType.ShadeGroupVisorPosition, value); }
        }

        [XmlIgnore]
        public bool ShadeGroupVisorPositionsSpecified { get { return (this.ShadeGroupVisorPositions != null) && (this.ShadeGroupVisorPositions.Count != 0); } }

        [XmlIgnore]
        [DataMember(Name = "ShadeGroupVisorPositions", EmitDefaultValue = false)]
        public List<HistoricalValue> ShadeGroupVisorPositionsForJsonSerialization
        {
            get
            {
                if (this.ShadeGroupVisorPositionsSpecified) return this.ShadeGroupVisorPositions;
                else return null;
            }

            set { this.ShadeGroupVisorPositions = value; }
        }

        public override bool HasData
        {
            // Returns true if there is base data, a group reference with data, or at least one
            // visor position.
            get { return base.HasData || this.ShadeGroupSpecified || this.ShadeGroupVisorPositionsSpecified; }
        }

        public override object Clone()
        {
            // Clones the group reference, or keeps it null, before building the copy, so the two
            // objects do not share it.
            ShadeGroupVisorPositionHistoricalValues shadeGroupVisorPositionHistoricalValues = new ShadeGroupVisorPositionHistoricalValues((this.ShadeGroup == null) ? null : (ShadeGroupHyperReference)this.ShadeGroup.Clone());

            // Copies each position into a new list by cloning it and keeps the source order. A
            // null source list leaves the copy's list untouched.
            if (this.ShadeGroupVisorPositions != null)
            {
                shadeGroupVisorPositionHistoricalValues.ShadeGroupVisorPositions = new System.Collections.Generic.List<HistoricalValue>();
                this.ShadeGroupVisorPositions.ForEach(historicalValue => shadeGroupVisorPositionHistoricalValues.ShadeGroupVisorPositions.Add((HistoricalValue)historicalValue.Clone()));
            }

            return shadeGroupVisorPositionHistoricalValues;
        }

        protected override System.Collections.Generic.IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Lists the two keys this type stores, the group reference and the visor positions.
            return new PropertyType[]
            {
                PropertyType.ShadeGroupHyperReference,
                PropertyType.ShadeGroupVisorPosition,
            };
        }

        protected override void Initialize()
        {
            base.Initialize();
            // After base initialization, the positions are set to a new empty list.
            this.CreateCollections();
        }

        private void CreateCollections()
        {
            this.ShadeGroupVisorPositions = new List<HistoricalValue>();
        }
    }
}
