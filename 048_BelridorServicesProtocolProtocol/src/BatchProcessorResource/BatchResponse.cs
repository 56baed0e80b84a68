/*
 * Carries a batch of protocol responses as a list of ResponseCommuniqueBase items stored under the
 * Responses key of the base property store. XML writes the list as Response elements when it is
 * not empty. JSON uses an XmlIgnore'd twin that returns null for an empty list, so the member is
 * omitted. GetTypesInUse reports the distinct runtime classes of the responses, Clone deep-copies
 * every response into a new batch, and Initialize supplies the empty list that the other members
 * read without a null check.
 */
using Belridor.Core.Utils.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.Communique;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.BatchProcessorResource
{
    /// <summary>
    /// Represents a batch response message
    /// </summary>
    [XmlType(TypeName = "BatchResponse")]
    [DataContract(Name = "BatchResponse")]
    public class BatchResponse : PropertyValueObjectBase, ISerializableTypeContainer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BatchResponse"/> class.
        /// </summary>
        public BatchResponse()
        {

        }

        /// <summary>
        /// The responses in the batch response
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "Response")]
        public List<ResponseCommuniqueBase> Responses
        {
            get
            {
                return this.GetValue<List<ResponseCommuniqueBase>>(PropertyType.Responses);
            }
            set
            {
                this.UpdateValue(PropertyType.Responses, value);
            }
        }

        /// <summary>
        /// Returns true if Responses is not empty
        /// </summary>
        [XmlIgnore]
        public bool ResponsesSpecified
        {
            // Uses Any() rather than a null test: an empty list is unspecified and no Response
            // elements are written.
            get { return this.Responses.Any(); }
        }

        /// <summary>
        /// PostDeserialization hook for Responses member
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Responses", EmitDefaultValue = false)]
        public List<ResponseCommuniqueBase> ResponsesForJsonSerialization
        {
            get
            {
                // An empty batch gives null, so JSON omits Responses instead of writing an empty
                // array.
                return this.ResponsesSpecified ? this.Responses : null;
            }
            set
            {
                this.Responses = value;
            }
        }
        /// <summary>
        /// Returns a list of all types used in all responses
        /// </summary>
        /// <returns></returns>
        public Type[] GetTypesInUse()
        {
            // Each response adds its concrete runtime type and Distinct removes repeats, so four
            // responses of one class yield one type and an empty batch yields an empty array.
            return this.Responses
                .Select((response) => response.GetType()).Distinct().ToArray();
        }

        /// <summary>
        /// Gets a value indicating whether the object has data
        /// </summary>
        public override bool HasData
        {
            get
            {
                // The batch has data once it holds at least one response, or when base.HasData is
                // true.
                return base.HasData ||
                    this.ResponsesSpecified
                    ;
            }
        }

        /// <summary>
        /// Returns a clone of the batch response.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // The constructor body is empty, so the Responses list filled below comes from
            // Initialize.
            BatchResponse batchResponse = new BatchResponse();
            // Each response is cloned and added in order, so the copy holds new response objects
            // in the same sequence.
            this.Responses.ForEach(
                (response) => { batchResponse.Responses.Add((ResponseCommuniqueBase)response.Clone()); });

            return batchResponse;
        }

        /// <summary>
        /// Gets the allowable property types for the object.  This allowable properties
        /// are used for debugging when a set operation tries to write to a unsupported
        /// property.
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] { 
                PropertyType.Responses
            };
        }

        /// <summary>
        /// Initializes collections
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            // The list is created after base initialization, so Responses, ResponsesSpecified and
            // Clone all find a non-null list.
            this.CreateCollections();
        }

        /// <summary>
        /// Creates the response collection
        /// </summary>
        private void CreateCollections()
        {
            this.Responses = new List<ResponseCommuniqueBase>();
        }
    }

}
