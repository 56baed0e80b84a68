/*
 * Wraps a single BatchRequest as a message body, stored under the BatchRequest key of the base
 * property store. The batch is emitted in XML and JSON only when it exists and has data, which
 * needs at least one request, and HasData follows the same rule. GetTypesInUse passes the inner
 * batch's list of request classes through. Clone deep-copies the inner batch together with all its
 * requests.
 */
using Belridor.Core.Utils.Serialization;
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.BatchProcessorResource
{
    /// <summary>
    /// OneBatchRequest Message
    /// </summary>
    [XmlType(TypeName = "OneBatchRequest")]
    [DataContract(Name = "OneBatchRequest")]
    public class OneBatchRequest : PropertyValueObjectBase, ISerializableTypeContainer, ICommuniqueBody
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OneBatchRequest"/> class.
        /// </summary>
        public OneBatchRequest()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneBatchRequest"/> class.
        /// </summary>
        /// <param name="values"></param>
        public OneBatchRequest(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneBatchRequest"/> class.
        /// </summary>
        /// <param name="batchRequest"></param>
        public OneBatchRequest(BatchRequest batchRequest)
        {
            // Stored as given; a null batch leaves BatchRequestSpecified false and makes
            // GetTypesInUse return null.
            this.BatchRequest = batchRequest;
        }

        /// <summary>
        /// The batch request
        /// </summary>
        [XmlElement]
        public BatchRequest BatchRequest
        {
            get
            {
                // Read from the base store under the BatchRequest key, the only key this class
                // allows.
                return this.GetValue<BatchRequest>(PropertyType.BatchRequest);
            }
            set
            {
                this.UpdateValue(PropertyType.BatchRequest, value);
            }
        }

        /// <summary>
        /// Returns true if BatchRequest has data
        /// </summary>
        [XmlIgnore]
        public bool BatchRequestSpecified
        {
            get
            {
                // A batch with no requests has no data, so a wrapper around an empty BatchRequest
                // omits the element entirely.
                return (this.BatchRequest != null) && this.BatchRequest.HasData;
            }
        }

        /// <summary>
        /// PostDeserialization hook for BatchRequest member
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "BatchRequest", EmitDefaultValue = false)]
        public BatchRequest BatchRequestForJsonSerializer
        {
            get
            {
                // Null when unspecified, so EmitDefaultValue = false drops BatchRequest from JSON;
                // the setter stores whatever is read, null included.
                return this.BatchRequestSpecified ? this.BatchRequest : null;
            }
            set
            {
                this.BatchRequest = value;
            }
        }

        /// <summary>
        /// Returns a list of all types used for serialization
        /// </summary>
        /// <returns></returns>
        public Type[] GetTypesInUse()
        {
            // Callers see two kinds of empty result: null when there is no batch, and an empty
            // array when the batch has no requests.
            if (this.BatchRequest == null)
            {
                return null;
            }

            // Delegates to the inner batch, which lists each request class once.
            return this.BatchRequest.GetTypesInUse();
        }

        /// <summary>
        /// Gets a value indicating whether the object has data
        /// </summary>
        public override bool HasData
        {
            get
            {
                // True for a wrapper around a batch holding one request, and false for an empty
                // batch or no batch, unless base.HasData is set.
                return base.HasData ||
                    this.BatchRequestSpecified
                    ;
            }
        }

        /// <summary>
        /// Returns a clone of the message
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // A null batch stays null in the copy; otherwise the whole batch and every request in
            // it are cloned.
            return new OneBatchRequest(this.BatchRequest == null ? null :
                (BatchRequest)this.BatchRequest.Clone());
        }

        /// <summary>
        /// Gets the allowable property types for the object.  This allowable properties
        /// are used for debugging when a set operation tries to write to a unsupported
        /// property.
        /// </summary>
        /// <returns></returns>
        protected override System.Collections.Generic.IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] { 
                PropertyType.BatchRequest
            };
        }
    }
}
