/*
 * Wraps a single OperationStatus as a communique body, so that the progress of one system
 * operation can be sent or queried on its own. The status is held in the base property store under
 * the OperationStatus key, and every member here reads or writes that slot. XML writes the element
 * only when OperationStatusSpecified is true. JSON writes it through
 * OperationStatusForJsonSerializer, which gives null for an empty status so the member is omitted.
 * Clone hands the inner status to its own Clone, which also copies the status's device transfers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.OperationResourceRepresentation
{
    /// <summary>
    /// Represents a top-level Operation status object on the system.
    /// This class is used when a single status operation is manipulated or queried via the protocol.
    /// </summary>
    [XmlType]
    [DataContract]
    public class OneOperationStatus : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Initializes a new instance of <see cref="OneOperationStatus"/>.
        /// This constructor is required for deserialization.
        /// </summary>
        public OneOperationStatus()
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="OneOperationStatus"/> with the specified property values.
        /// </summary>
        /// <param name="values">The property value dictionary.</param>
        public OneOperationStatus( PropertyValueDictionary values )
            : base( values )
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneOperationStatus"/> class.
        /// </summary>
        /// <param name="operationStatus">The Operation Status instance.</param>
        public OneOperationStatus( OperationStatus operationStatus )
        {
            // Stored through the property setter. A null argument leaves the wrapper empty.
            OperationStatus = operationStatus;
        }

        /// <summary>
        /// The Operation Status object itself. This is a required property.
        /// </summary>
        [XmlElement]
        public OperationStatus OperationStatus
        {
            // Uses the same key name as the property, OperationStatus, which is the only key
            // GetAllowablePropertyTypes allows.
            get { return GetValue<OperationStatus>( PropertyType.OperationStatus ); }
            set { UpdateValue( PropertyType.OperationStatus, value ); }
        }

        /// <summary>
        /// Indicates if the OperationStatus property is specified.
        /// </summary>
        [XmlIgnore]
        public bool OperationStatusSpecified
        {
            // A status whose HasData is false counts as not specified, so XmlSerializer writes no
            // empty element.
            get { return OperationStatus != null && OperationStatus.HasData; }
        }

        /// <summary>
        /// Used only for JSON serialization. Holds the <see cref="OperationStatus"/> property.
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "OperationStatus", EmitDefaultValue = false )]
        public OperationStatus OperationStatusForJsonSerializer
        {
            // The getter returns null for a missing or empty status, so EmitDefaultValue false
            // removes it from JSON. The setter stores the read value as is.
            get { return OperationStatusSpecified ? OperationStatus : null; }
            set { OperationStatus = value; }
        }

        /// <summary>
        /// Indicates whether the object has any data, including the object itself.
        /// If false, the object has no data specified and should be ignored.
        /// </summary>
        public override bool HasData
        {
            get
            {
                // The wrapper reports false when it holds only an empty status.
                return base.HasData || OperationStatusSpecified;
            }
        }

        /// <summary>
        /// Creates a deep copy of this object.
        /// </summary>
        /// <returns>A copy of this object containing the same data (but is no longer the same object).</returns>
        public override Object Clone()
        {
            // A null status stays null. Otherwise the status's own Clone copies its href, its
            // status value and each device transfer.
            return new OneOperationStatus( OperationStatus == null ? null : (OperationStatus) OperationStatus.Clone() );
        }

        /// <summary>
        /// Gets the allowable property types (list of PropertyType values) for this object.
        /// </summary>
        /// <returns>An enumerable list of PropertyType values.</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // This single key limits the wrapper to one operation status.
            return new PropertyType[]
                {
                    PropertyType.OperationStatus
                };
        }
    }
}
