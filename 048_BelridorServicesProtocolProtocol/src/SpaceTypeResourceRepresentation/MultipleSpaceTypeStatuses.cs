/*
 * Carries a list of space-type statuses as one message body, stored in the base property store
 * under the SpaceTypeStatuses key. Both constructors and Initialize put an empty list in place when none is present,
 * which lets the Specified check read Count and lets Clone iterate without guarding against null.
 * In XML the list is written as an array of SpaceTypeStatus elements. In JSON it goes through the
 * mirror property, which turns an empty list into null so the data-contract serializer drops it.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.SpaceTypeResourceRepresentation
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [XmlType(TypeName = "MultipleSpaceTypeStatuses")]
    [DataContract(Name = "MultipleSpaceTypeStatuses")]
    public class MultipleSpaceTypeStatuses : PropertyValueObjectBase, ICommuniqueBody
    {
        public MultipleSpaceTypeStatuses()
            : this(null)
        {
        }

        public MultipleSpaceTypeStatuses(PropertyValueDictionary values)
            : base(values)
        {
            if (SpaceTypeStatuses == null)
            {
                CreateCollections();
            }
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "SpaceTypeStatus")]
        public List<SpaceTypeStatus> SpaceTypeStatuses
        {
            get { return GetValue<List<SpaceTypeStatus>>(PropertyType.SpaceTypeStatuses); }
            set { UpdateValue(PropertyType.SpaceTypeStatuses, value); }
        }

        [XmlIgnore]
        public bool SpaceTypeStatusesSpecified
        {
            // False for an empty list, which makes XmlSerializer skip the array and makes HasData
            // depend on the base alone.
            get { return SpaceTypeStatuses.Count != 0; }
        }

        /// <summary>
        /// Used when serializing to JSON
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "SpaceTypeStatuses", EmitDefaultValue = false)]
        public List<SpaceTypeStatus> SpaceTypeStatusesForJsonSerialization
        {
            get { return SpaceTypeStatusesSpecified ? SpaceTypeStatuses : null; }
            set { SpaceTypeStatuses = value; }
        }

        public override bool HasData
        {
            get
            {
                return base.HasData ||
                       SpaceTypeStatusesSpecified;
            }
        }

        public override object Clone()
        {
            var multipleSpaceTypeStatuses = new MultipleSpaceTypeStatuses();
            // Starts from a new instance whose list is empty, then adds a clone of every status in
            // the original order, so the copy never shares the original list.
            SpaceTypeStatuses.ForEach(spacetypeStatus => multipleSpaceTypeStatuses.SpaceTypeStatuses.Add((SpaceTypeStatus)spacetypeStatus.Clone()));
            return multipleSpaceTypeStatuses;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
                       {
                           PropertyType.SpaceTypeStatuses,
                       };
        }

        protected override void Initialize()
        {
            base.Initialize();

            CreateCollections();
        }

        private void CreateCollections()
        {
            SpaceTypeStatuses = new List<SpaceTypeStatus>();
        }
    }
}
