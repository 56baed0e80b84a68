/*
 * Holds a list of DALI emergency test group statuses as the only allowed property of a
 * property-value object. The list is exposed to XML as a wrapped array and to JSON through a
 * separate member. Initialize, and the constructors when no list is supplied, put an empty list in
 * place, so code here reads the list without checking it for null. Whether the list has entries decides if it is serialized
 * and if the object counts as having data. Clone builds a new instance and fills its fresh list
 * with a clone of each status.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DaliEmergencyResourceRepresentation
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;


    /// <summary>
    /// This is one way for multiple LEDD1A2S-UNV drivers to report their DALI emergency test group statuses.  Each
    /// driver may contain many groups within it as well.
    /// </summary>
    [XmlType(TypeName = "MultipleDaliEmergencyTestGroupStatuses")]
    [DataContract(Name = "MultipleDaliEmergencyTestGroupStatuses")]
    public class MultipleDaliEmergencyTestGroupStatuses :
        PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors

        public MultipleDaliEmergencyTestGroupStatuses()
            : this(null)
        {
        }

        /// <summary>
        /// After the base constructor stores the supplied values, CreateCollections assigns a new
        /// empty list through the property setter when no list was supplied.
        /// </summary>
        public MultipleDaliEmergencyTestGroupStatuses(
            PropertyValueDictionary values) : base(values)
        {
            if (this.DaliEmergencyTestGroupStatuses == null)
            {
                this.CreateCollections();
            }
        }

        #endregion // Constructors

        #region Properties

        /// <summary>
        /// In XML each entry is written as a DaliEmergencyTestGroupStatus element inside a
        /// DaliEmergencyTestGroupStatuses wrapper.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "DaliEmergencyTestGroupStatus")]
        public List<DaliEmergencyTestGroupStatus> DaliEmergencyTestGroupStatuses
        {
            get => this.GetValue<List<DaliEmergencyTestGroupStatus>>(
                PropertyType.DaliEmergencyTestStatuses);

            set => this.UpdateValue(
                PropertyType.DaliEmergencyTestStatuses,
                value);
        }

        /// <summary>
        /// XmlSerializer reads this to skip the array when it has no entries. It calls Count
        /// directly, so it relies on the list the constructors create.
        /// </summary>
        [XmlIgnore]
        public bool DaliEmergencyTestGroupStatusesSpecified =>
            this.DaliEmergencyTestGroupStatuses.Count != 0;

        /// <summary>
        /// Returns null for an empty list so that EmitDefaultValue = false drops the member: zero
        /// statuses gives no DaliEmergencyTestGroupStatuses key in JSON at all.
        /// </summary>
        [XmlIgnore]
        [DataMember(
            Name = "DaliEmergencyTestGroupStatuses",
            EmitDefaultValue = false)]
        public List<DaliEmergencyTestGroupStatus>
        DaliEmergencyTestGroupStatusesForJsonSerialization
        {
            get => this.DaliEmergencyTestGroupStatusesSpecified
                       ? this.DaliEmergencyTestGroupStatuses
                       : null;
            set => this.DaliEmergencyTestGroupStatuses = value;
        }

        /// <summary>
        /// An instance whose list is empty and whose base holds no data reports false.
        /// </summary>
        public override bool HasData => base.HasData ||
                                        this.DaliEmergencyTestGroupStatusesSpecified;

        #endregion // Properties


        #region Methods

        /// <summary>
        /// The list property reads and writes DaliEmergencyTestStatuses, and it is the only key
        /// declared allowable here.
        /// </summary>
        protected override IEnumerable<PropertyType>
            GetAllowablePropertyTypes() =>
            new[] { PropertyType.DaliEmergencyTestStatuses };

        public override object Clone()
        {
            var clone =
                new MultipleDaliEmergencyTestGroupStatuses();

            // The new instance already has an empty list from its constructor, so each source
            // status is cloned and appended. With three statuses the copy gets three new objects
            // and shares none with the source.
            this.DaliEmergencyTestGroupStatuses.ForEach(
                daliEmergencyTestGroupStatus => clone.DaliEmergencyTestGroupStatuses.Add(
                    (DaliEmergencyTestGroupStatus)daliEmergencyTestGroupStatus.Clone()));

            return clone;
        }

        /// <summary>
        /// Creates the empty list again after base initialization, so the instance ends with a list
        /// in place.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            this.CreateCollections();
        }

        private void CreateCollections() =>
            this.DaliEmergencyTestGroupStatuses = new List<DaliEmergencyTestGroupStatus>();

        #endregion // Methods
    }
}
