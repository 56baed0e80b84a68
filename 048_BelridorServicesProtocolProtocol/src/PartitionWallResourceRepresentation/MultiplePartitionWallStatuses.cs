/*
 * Carries a list of partition-wall statuses as a single message body, stored under the
 * PartitionWallStatuses key of the property-value base. Both constructors and Initialize create
 * the list empty, so it can be counted or appended to without a null check. An empty list is
 * omitted from XML and JSON and leaves HasData false unless the base reports data. Clone builds a
 * new container and fills it with cloned statuses in their original order.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.PartitionWallResourceRepresentation
{
    [XmlType(TypeName = "MultiplePartitionWallStatuses")]
    [DataContract(Name = "MultiplePartitionWallStatuses")]
    public class MultiplePartitionWallStatuses : PropertyValueObjectBase, ICommuniqueBody
    {
        #region constructors
        public MultiplePartitionWallStatuses() : this(null)
        {
        }
        /// <summary>
        /// Whether values is null or a populated dictionary, the status list is created after the
        /// base constructor runs.
        /// </summary>
        public MultiplePartitionWallStatuses(PropertyValueDictionary values) : base(values)
        {
            CreateCollections();
        }
        #endregion constructors

        #region properties
        [XmlArray]
        [XmlArrayItem(ElementName = "PartitionWallStatus")]
        public List<PartitionWallStatus> PartitionWallStatuses
        {
            get { return GetValue<List<PartitionWallStatus>>(PropertyType.PartitionWallStatuses); }
            set { UpdateValue(PropertyType.PartitionWallStatuses, value); }
        }

        /// <summary>
        /// For example, 0 statuses gives false and 1 status gives true. The check relies on the
        /// list being non-null.
        /// </summary>
        [XmlIgnore]
        public bool PartitionWallStatusesSpecified
        {
            get { return PartitionWallStatuses.Count > 0; }
        }

        /// <summary>
        /// Returning null for an empty list lets EmitDefaultValue = false drop the member, keeping
        /// JSON output in line with the XML rule above.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "PartitionWallStatuses", EmitDefaultValue = false)]
        public List<PartitionWallStatus> PartitionWallStatusesForJsonSerialization
        {
            get { return PartitionWallStatusesSpecified ? PartitionWallStatuses : null; }
            set { PartitionWallStatuses = value; }
        }

        public override bool HasData
        {
            get
            {
                return base.HasData || PartitionWallStatusesSpecified;
            }
        }
        #endregion properties

        #region methods
        /// <summary>
        /// The copy's constructor supplies an empty list, and each status is cloned and appended,
        /// so both the order and the independence of the items are preserved.
        /// </summary>
        public override object Clone()
        {
            var multiplePartitionWallStatuses = new MultiplePartitionWallStatuses();
            PartitionWallStatuses.ForEach(partitionWallStatus => multiplePartitionWallStatuses.PartitionWallStatuses.Add((PartitionWallStatus)partitionWallStatus.Clone()));
            return multiplePartitionWallStatuses;
        }
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] { PropertyType.PartitionWallStatuses };
        }
        #region helper methods
        /// <summary>
        /// Re-creates the empty status list after the base initialization, so the collection exists
        /// whenever initialization has run.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            CreateCollections();
        }
        private void CreateCollections()
        {
            PartitionWallStatuses = new List<PartitionWallStatus>();
        }
        #endregion helper methods
        #endregion methods
    }
}
