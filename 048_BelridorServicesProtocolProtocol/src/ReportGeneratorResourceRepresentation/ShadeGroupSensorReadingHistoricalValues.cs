/*
 * Carries a time series of sensor readings for one shade group, held as a list of HistoricalValue
 * items next to a reference to that group. Both values live in the base property store under their
 * own property types. XmlSerializer reads the plain properties and skips any element whose
 * Specified flag is false. The JSON-only properties return null in the same cases, so the
 * DataContract serializer omits them. The dictionary constructor and Initialize set the readings
 * to a new empty list, and Clone deep-copies both the reference and every reading.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class ShadeGroupSensorReadingHistoricalValues : PropertyValueObjectBase
    {
        public ShadeGroupSensorReadingHistoricalValues()
        {
        }

        public ShadeGroupSensorReadingHistoricalValues(PropertyValueDictionary values)
            : base(values)
        {
            // After the base takes the dictionary, the readings key is set to a new empty list, so
            // the property is not null on objects built this way.
            this.CreateCollections();
        }

        /// <summary>
        /// Builds the group reference from its parts and passes it to the reference constructor
        /// below.
        /// </summary>
        public ShadeGroupSensorReadingHistoricalValues(int? id, string name, string href, int? sortOrder, bool? isAffectedByHyperion)
            : this(new ShadeGroupHyperReference(id, name, href, sortOrder, isAffectedByHyperion))
        {
        }

        public ShadeGroupSensorReadingHistoricalValues(ShadeGroupHyperReference shadeGroup)
        {
            // Stores the given reference as it is, without cloning it.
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
        [XmlArrayItem(ElementName = "ShadeGroupSensorReading")]
        public List<HistoricalValue> ShadeGroupSensorReadings
        {
            get { return this.GetValue<List<HistoricalValue>>(PropertyType.ShadeGroupSensorReading); }
            set { this.UpdateValue(PropertyType.ShadeGroupSensorReading, value); }
        }

        [XmlIgnore]
        public bool ShadeGroupSensorReadingsSpecified { get { return (this.ShadeGroupSensorReadings != null) && (this.ShadeGroupSensorReadings.Count != 0); } }

        [XmlIgnore]
        [DataMember(Name = "ShadeGroupSensorReadings", EmitDefaultValue = false)]
        public List<HistoricalValue> ShadeGroupSensorReadingsForJsonSerialization
        {
            get
            {
                if (this.ShadeGroupSensorReadingsSpecified) return this.ShadeGroupSensorReadings;
                else return null;
            }

            set { this.ShadeGroupSensorReadings = value; }
        }

        public override bool HasData
        {
            // Returns true if base data, a group reference with data, or at least one reading is
            // present.
            get { return base.HasData || this.ShadeGroupSpecified || this.ShadeGroupSensorReadingsSpecified; }
        }

        public override object Clone()
        {
            // The reference is cloned before construction, or left null, so the copy never shares
            // it with the source.
            ShadeGroupSensorReadingHistoricalValues shadeGroupSensorReadingHistoricalValues = new ShadeGroupSensorReadingHistoricalValues((this.ShadeGroup == null) ? null : (ShadeGroupHyperReference)this.ShadeGroup.Clone());

            // Each reading is cloned into a new list in the same order, so neither list nor items
            // are shared with the source. A null list is not copied.
            if (this.ShadeGroupSensorReadings != null)
            {
                shadeGroupSensorReadingHistoricalValues.ShadeGroupSensorReadings = new System.Collections.Generic.List<HistoricalValue>();
                this.ShadeGroupSensorReadings.ForEach(historicalValue => shadeGroupSensorReadingHistoricalValues.ShadeGroupSensorReadings.Add((HistoricalValue)historicalValue.Clone()));
            }

            return shadeGroupSensorReadingHistoricalValues;
        }

        protected override System.Collections.Generic.IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Lists the two keys this type stores, the group reference and the readings.
            return new PropertyType[]
            {
                PropertyType.ShadeGroupHyperReference,
                PropertyType.ShadeGroupSensorReading,
            };
        }

        protected override void Initialize()
        {
            base.Initialize();
            // Calls the base first and then sets the readings to a new empty list.
            this.CreateCollections();
        }

        private void CreateCollections()
        {
            this.ShadeGroupSensorReadings = new List<HistoricalValue>();
        }
    }
}
