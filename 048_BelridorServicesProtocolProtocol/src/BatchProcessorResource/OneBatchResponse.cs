/*
 * Wraps a single BatchResponse as a message body, stored under the BatchResponse key of the base
 * property store. The batch is emitted in XML and JSON only when it exists and has data, which
 * needs at least one response, and HasData follows the same rule. GetTypesInUse passes the inner
 * batch's list of response classes through. Clone deep-copies the inner batch together with all
 * its responses.
 */
using Belridor.Core.Utils.Serialization;
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.BatchProcessorResource
{
    /// <summary>
    /// OneBatchResponse Message
    /// </summary>
    [XmlType(TypeName = "OneBatchResponse")]
    [DataContract(Name = "OneBatchResponse")]
    public class OneBatchResponse : PropertyValueObjectBase, ISerializableTypeContainer, ICommuniqueBody
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OneBatchResponse"/> class.
        /// </summary>
        public OneBatchResponse()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneBatchResponse"/> class.
        /// </summary>
        /// <param name="values"></param>
        public OneBatchResponse(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneBatchResponse"/> class.
        /// </summary>
        /// <param name="batchResponse"></param>
        public OneBatchResponse(BatchResponse batchResponse)
        {
            // Stored as given; a null batch leaves BatchResponseSpecified false and makes
            // GetTypesInUse return null.
            this.BatchResponse = batchResponse;
        }

        /// <summary>
        /// The batch response
        /// </summary>
        [XmlElement]
        public BatchResponse BatchResponse
        {
            get
            {
                // Read from the base store under the BatchResponse key, the only key this class
                // allows.
                return this.GetValue<BatchResponse>(PropertyType.BatchResponse);
            }
            set
            {
                this.UpdateValue(PropertyType.BatchResponse, value);
            }
        }

        /// <summary>
        /// Returns true if BatchResponse has data
        /// </summary>
        [XmlIgnore]
        public bool BatchResponseSpecified
        {
            get
            {
                // A batch with no responses has no data, so a wrapper around an empty
                // BatchResponse omits the element entirely.
                return (this.BatchResponse != null) && this.BatchResponse.HasData;
            }
        }

        /// <summary>
        /// PostDeserialization hook for BatchResponse member
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "BatchResponse", EmitDefaultValue = false)]
        public BatchResponse BatchResponseForJsonSerializer
        {
            get
            {
                // Null when unspecified, so EmitDefaultValue = false drops BatchResponse from
                // JSON; the setter stores whatever is read, null included.
                return this.BatchResponseSpecified ? this.BatchResponse : null;
            }
            set
            {
                this.BatchResponse = value;
            }
        }

        /// <summary>
        /// Returns a list of all types used for serialization
        /// </summary>
        /// <returns></returns>
        public Type[] GetTypesInUse()
        {
            // Callers see two kinds of empty result: null when there is no batch, and an empty
            // array when the batch has no responses.
            if (this.BatchResponse == null)
            {
                return null;
            }

            // Delegates to the inner batch, which lists each response class once.
            return this.BatchResponse.GetTypesInUse();
        }

        /// <summary>
        /// Gets a value indicating whether the object has data
        /// </summary>
        public override bool HasData
        {
            get
            {
                // True for a wrapper around a batch holding one response, and false for an empty
                // batch or no batch, unless base.HasData is set.
                return base.HasData ||
                    this.BatchResponseSpecified
                    ;
            }
        }

        /// <summary>
        /// Returns a clone of the message
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // A null batch stays null in the copy; otherwise the whole batch and every response in
            // it are cloned.
            return new OneBatchResponse(this.BatchResponse == null ? null :
                (BatchResponse)this.BatchResponse.Clone());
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
                PropertyType.BatchResponse
            };
        }

    }
}
