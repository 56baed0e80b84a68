/*
 * Describes one long-running system operation: an href that identifies it, its progress status and
 * the device transfers it covers. All three are held in the base property store under the Href,
 * Status and DeviceTransfers keys. Status is a nullable ProgressResourceStatus that neither
 * serializer touches directly; StatusForSerialization converts it to and from its integration
 * string form with EnumExtensions. Counting or iterating DeviceTransfers assumes the list was
 * created by CreateCollections, which is called from Initialize. Clone builds a new object from
 * the href and the status and then appends a clone of each transfer to the copy's list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.DeviceResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.ProgressResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.OperationResourceRepresentation
{
    /// <summary>
    /// Represents a top-level Operation Status object on the system.
    /// This class is used when a single system operation process is manipulated or queried via the protocol.
    /// </summary>
    [XmlType( TypeName = "OperationStatus" )]
    [DataContract( Name = "OperationStatus" )]
    public class OperationStatus : PropertyValueObjectBase
    {
        /// <summary>
        /// Initializes a new instance of <see cref="OperationStatus"/>.
        /// This constructor is required for deserialization.
        /// </summary>
        public OperationStatus()
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="OperationStatus"/> with the specified property values.
        /// </summary>
        /// <param name="values">The property value dictionary.</param>
        public OperationStatus( PropertyValueDictionary values )
            : base( values )
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="OperationStatus"/> with the specified property values.
        /// </summary>
        /// <param name="href">The href object.</param>
        /// <param name="status">The status object.</param>
        public OperationStatus( String href,
                                ProgressResourceStatus? status )
            : this( (PropertyValueDictionary) null )
        {
            // The two-argument constructor first chains to the dictionary constructor with null.
            // Both values then go through their property setters, and a null status leaves Status
            // unset.
            Href = href;
            Status = status;
        }

        /// <summary>
        /// The href of this object.
        /// </summary>
        [XmlAttribute( AttributeName = "href" )]
        public String Href
        {
            // Written as an href attribute in XML rather than as a child element.
            get { return GetValue<String>( PropertyType.Href ); }
            set { UpdateValue( PropertyType.Href, value ); }
        }

        /// <summary>
        /// Indicates if the href property is specified.
        /// </summary>
        [XmlIgnore]
        public bool HrefSpecified
        {
            // Null and the empty string both count as absent, so an empty href is not written in
            // either format.
            get { return !String.IsNullOrEmpty( Href ); }
        }

        /// <summary>
        /// Used only for JSON serialization. Holds the <see cref="Href"/> property.
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "href", EmitDefaultValue = false )]
        public String HrefForJsonSerializer
        {
            // The getter returns null when the href is absent, so EmitDefaultValue false omits the
            // JSON href member.
            get { return HrefSpecified ? Href : null; }
            set { Href = value; }
        }

        /// <summary>
        /// The <see cref="DeviceTransfer"/> list in this object.
        /// </summary>
        [XmlArray]
        [XmlArrayItem( ElementName = "DeviceTransfer" )]
        public List<DeviceTransfer> DeviceTransfers
        {
            // In XML each transfer is written as a DeviceTransfer element inside DeviceTransfers.
            get { return GetValue<List<DeviceTransfer>>( PropertyType.DeviceTransfers ); }
            set { UpdateValue( PropertyType.DeviceTransfers, value ); }
        }

        /// <summary>
        /// Indicates if the <see cref="DeviceTransfers"/> property has been specified.
        /// </summary>
        [XmlIgnore]
        public bool DeviceTransfersSpecified
        {
            // This reads Count without a null check. An empty list counts as not specified, so
            // XmlSerializer writes no empty DeviceTransfers element.
            get { return DeviceTransfers.Count != 0; }
        }

        /// <summary>
        /// Used only for JSON serialization. Holds the <see cref="DeviceTransfers"/> property.
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "DeviceTransfers", EmitDefaultValue = false )]
        public List<DeviceTransfer> DeviceTransfersForJsonSerialization
        {
            // An empty list becomes null and is dropped from JSON. A list read through the setter
            // replaces the current one.
            get { return DeviceTransfersSpecified ? DeviceTransfers : null; }
            set { DeviceTransfers = value; }
        }

        /// <summary>
        /// The status for the system transfer operation.
        /// </summary>
        [XmlIgnore]
        public ProgressResourceStatus? Status
        {
            // With XmlIgnore and no DataMember, this enum is kept out of both serializers.
            // StatusForSerialization carries it instead.
            get { return GetValue<ProgressResourceStatus?>( PropertyType.Status ); }
            set { UpdateValue( PropertyType.Status, value ); }
        }

        /// <summary>
        /// Used only for serialization. Use <see cref="Status"/> instead.
        /// </summary>
        [XmlElement( ElementName = "Status" )]
        [DataMember( Name = "Status", EmitDefaultValue = false )]
        public String StatusForSerialization
        {
            // Converts the value with EnumExtensions.ToIntegrationString, the counterpart of the
            // parse in the setter. No status gives null, so the member is left out.
            get { return Status.HasValue ? EnumExtensions.ToIntegrationString<ProgressResourceStatus>( Status.Value ) : null; }
            // Null or empty text clears Status. Any other text is parsed with
            // EnumExtensions.ParseIntegrationString.
            set { Status = String.IsNullOrEmpty( value ) ? (ProgressResourceStatus?) null : EnumExtensions.ParseIntegrationString<ProgressResourceStatus>( value ); }
        }

        /// <summary>
        /// Indicates whether the object has any data, including the object itself.
        /// If false, the object has no data specified and should be ignored.
        /// </summary>
        public override bool HasData
        {
            get
            {
                // Any one of these is enough: base data, a non-empty href, at least one transfer,
                // or a status that is set.
                return base.HasData || HrefSpecified || DeviceTransfersSpecified || Status != null;
            }
        }

        /// <summary>
        /// Creates a deep copy of this object.
        /// </summary>
        /// <returns>A copy of this object containing the same data (but is no longer the same object).</returns>
        public override Object Clone()
        {
            // The href goes through String.Clone. Status is a nullable enum, so it is copied by
            // value.
            OperationStatus operationStatus = new OperationStatus( Href == null ? null : (String) Href.Clone(),
                                                                   Status );
        
            // A clone of each transfer is appended to the copy's list in order, so the copy shares
            // no DeviceTransfer objects with this one.
            DeviceTransfers.ForEach( ( DeviceTransfer deviceTransfer ) =>
                operationStatus.DeviceTransfers.Add( (DeviceTransfer) deviceTransfer.Clone() ) );

            return operationStatus;
        }

        /// <summary>
        /// Gets the allowable property types (list of PropertyType values) for this object.
        /// </summary>
        /// <returns>An enumerable list of PropertyType values.</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Lists exactly the three keys that the Href, Status and DeviceTransfers properties
            // read and write.
            return new PropertyType[]
                {
                    PropertyType.DeviceTransfers,
                    PropertyType.Href,
                    PropertyType.Status
                };
        }

        /// <summary>
        /// Applies any newly initialized values after this object has been deserialized.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            // A fresh empty list is assigned after the base has run, so DeviceTransfers is
            // non-null and empty when this method returns.
            CreateCollections();
        }

        /// <summary>
        /// Creates all collections in this object.
        /// </summary>
        private void CreateCollections()
        {
            DeviceTransfers = new List<DeviceTransfer>();
        }
    }
}
