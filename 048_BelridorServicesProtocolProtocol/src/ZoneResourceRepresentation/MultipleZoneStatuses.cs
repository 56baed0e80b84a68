/*
 * Wraps a list of zone statuses as a message body, stored in the base property store under the
 * ZoneStatuses key. The constructors and Initialize always finish by setting an empty list.
 * XmlSerializer consults ZoneStatusesSpecified, so an empty list writes no element. For JSON,
 * ZoneStatusesForJsonSerialization returns null in that case, and EmitDefaultValue = false then
 * omits the member. A status collection with no entries and no base data reports HasData as false.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation
{
    [XmlType(TypeName = ProtocolResourceTypeNames.MultipleZoneStatuses)]
    [DataContract(Name = ProtocolResourceTypeNames.MultipleZoneStatuses)]
    public class MultipleZoneStatuses : PropertyValueObjectBase, ICommuniqueBody
    {
        public MultipleZoneStatuses()
            : this(null)
        {
        }
       
        public MultipleZoneStatuses(PropertyValueDictionary values)
            : base(values)
        {
            // Sets an empty status list once the base constructor has run.
            this.CreateCollections();
        }

        [XmlArray]
        [XmlArrayItem(ElementName = ProtocolResourceTypeNames.ZoneStatus)]
        public List<ZoneStatus> ZoneStatuses
        {
            get { return GetValue<List<ZoneStatus>>(PropertyType.ZoneStatuses); }
            set { this.UpdateValue(PropertyType.ZoneStatuses, value); }
        }

        [XmlIgnore]
        public bool ZoneStatusesSpecified
        {
            // Reads Count directly, which relies on the list the constructors put in place.
            get { return ZoneStatuses.Count != 0; }
        }

        [XmlIgnore]
        [DataMember(Name = "ZoneStatuses", EmitDefaultValue = false)]
        public List<ZoneStatus> ZoneStatusesForJsonSerialization
        {
            get { return ZoneStatusesSpecified ? ZoneStatuses : null; }
            set { ZoneStatuses = value; }
        }

        public override bool HasData
        {
            get { return base.HasData || ZoneStatusesSpecified; }
        }

        /// <summary>
        /// Fills a new instance's list with a Clone of each status, one by one; other base data is
        /// not copied.
        /// </summary>
        public override object Clone()
        {
            MultipleZoneStatuses multipleZoneStatuses = new MultipleZoneStatuses();
            this.ZoneStatuses.ForEach(zoneStatus => multipleZoneStatuses.ZoneStatuses.Add((ZoneStatus)zoneStatus.Clone()));
            return multipleZoneStatuses;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] {PropertyType.ZoneStatuses};
        }

        protected override void Initialize()
        {
            base.Initialize();
            // Recreates the empty list after base initialization so ZoneStatuses stays readable.
            this.CreateCollections();
        }

        private void CreateCollections()
        {
            this.ZoneStatuses = new List<ZoneStatus>();
        }
    }

}
