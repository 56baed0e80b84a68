/*
 * Carries a zone reference and a list of room-occupied historical values for an HVAC report. The
 * list is stored in the inherited property dictionary under its own key, which
 * GetAllowablePropertyTypes appends to the zone key from HvacValuesBase. It is written as an XML
 * array of RoomOccupiedHistoricalValue elements, or as a JSON array that is dropped when empty.
 * Clone deep-copies the zone and every value.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation;

    [XmlType]
    [DataContract]
    public class HvacRoomOccupiedHistoricalValues : HvacValuesBase
    {
        public HvacRoomOccupiedHistoricalValues()
        {
        }

        public HvacRoomOccupiedHistoricalValues(PropertyValueDictionary values)
            : base(values)
        {
            // Once the base constructor has run, a missing occupancy list is set to a new empty list.
            if (this.RoomOccupiedHistoricalValues == null)
            {
                this.CreateCollections();
            }
        }

        public HvacRoomOccupiedHistoricalValues(ZoneHyperReference hvacZone)
            : base(hvacZone)
        {
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "RoomOccupiedHistoricalValue")]
        public List<HistoricalValue> RoomOccupiedHistoricalValues
        {
            get { return GetValue<List<HistoricalValue>>(PropertyType.HvacRoomOccupiedHistoricValues); }
            set { UpdateValue(PropertyType.HvacRoomOccupiedHistoricValues, value); }
        }

        [XmlIgnore]
        public bool RoomOccupiedHistoricalValuesSpecified
        {
            // A null list and an empty list both count as unspecified, so neither is emitted to
            // JSON or adds to HasData.
            get { return this.RoomOccupiedHistoricalValues != null && this.RoomOccupiedHistoricalValues.Count > 0; }
        }

        [XmlIgnore]
        [DataMember(Name = "RoomOccupiedHistoricalValues", EmitDefaultValue = false)]
        public List<HistoricalValue> RoomOccupiedHistoricalValuesForJsonSerialization
        {
            get
            {
                return this.RoomOccupiedHistoricalValuesSpecified
                    ? this.RoomOccupiedHistoricalValues
                    : null;
            }

            set
            {
                this.RoomOccupiedHistoricalValues = value;
            }
        }

        public override bool HasData
        {
            get { return base.HasData || this.HvacZoneSpecified || this.RoomOccupiedHistoricalValuesSpecified; }
        }

        public override object Clone()
        {
            // The zone is cloned, and a null zone passes through as null.
            var result = new HvacRoomOccupiedHistoricalValues(this.HvacZone == null ? null : (ZoneHyperReference)this.HvacZone.Clone());
            // An empty or null source list leaves the copy without a list from this method.
            if (this.RoomOccupiedHistoricalValuesSpecified)
            {
                result.RoomOccupiedHistoricalValues = new List<HistoricalValue>();
                // Every value is cloned in order, so for example two source entries give a new
                // two-entry list sharing no HistoricalValue instances with the original.
                this.RoomOccupiedHistoricalValues.ForEach(delegate(HistoricalValue RoomOccupiedHistoricValue)
                {
                    result.RoomOccupiedHistoricalValues.Add((HistoricalValue)RoomOccupiedHistoricValue.Clone());
                });
            }

            return result;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new[] { PropertyType.HvacRoomOccupiedHistoricValues });
        }

        protected override void Initialize()
        {
            // Base initialization runs first, and then the occupancy list is replaced with a new
            // empty list.
            base.Initialize();
            this.CreateCollections();
        }

        private void CreateCollections()
        {
            this.RoomOccupiedHistoricalValues = new List<HistoricalValue>();
        }
    }
}
