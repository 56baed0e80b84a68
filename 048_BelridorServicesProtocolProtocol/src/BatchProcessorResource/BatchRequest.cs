/*
 * Carries a batch of protocol requests as a list of RequestCommuniqueBase items stored under the
 * Requests key of the base property store. XML writes the list as Request elements when it is not
 * empty. JSON uses an XmlIgnore'd twin that returns null for an empty list, so the member is
 * omitted. GetTypesInUse reports the distinct runtime classes of the requests, Clone deep-copies
 * every request into a new batch, and Initialize supplies the empty list that the other members
 * read without a null check.
 */
using System.Diagnostics.CodeAnalysis;
using Belridor.Services.Protocol.ProtocolDataContract.Communique;
using Belridor.Core.Utils.Serialization;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Belridor.Services.Protocol.ProtocolDataContract.BatchProcessorResource
{
    /// <summary>
    /// Represents a batch request message
    /// </summary>
    [XmlType(TypeName = "BatchRequest")]
    [DataContract(Name = "BatchRequest")]
    public class BatchRequest : PropertyValueObjectBase, ISerializableTypeContainer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BatchRequest"/> class.
        /// </summary>
        public BatchRequest()
        {

        }

        /// <summary>
        /// The requests in the batch request
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "Request")]
        public List<RequestCommuniqueBase> Requests
        {
            get
            {
                return this.GetValue<List<RequestCommuniqueBase>>(PropertyType.Requests);
            }
            set
            {
                this.UpdateValue(PropertyType.Requests, value);
            }
        }

        /// <summary>
        /// Returns true if Requests is not empty
        /// </summary>
        [XmlIgnore]
        public bool RequestsSpecified
        {
            // Uses Any() rather than a null test: an empty list is unspecified and its XML array
            // is skipped.
            get { return this.Requests.Any(); }
        }

        /// <summary>
        /// PostDeserialization hook for Requests member
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Requests", EmitDefaultValue = false)]
        public List<RequestCommuniqueBase> RequestsForJsonSerialization
        {
            get
            {
                // An empty batch gives null, so JSON omits Requests instead of writing an empty
                // array.
                return this.RequestsSpecified ? this.Requests : null;
            }
            set
            {
                this.Requests = value;
            }
        }

        /// <summary>
        /// Returns a list of all types used in all requests
        /// </summary>
        /// <returns></returns>
        public Type[] GetTypesInUse()
        {
            // Each request contributes its concrete runtime type and Distinct keeps one entry per
            // class, so three requests of two classes yield two types and an empty batch yields an
            // empty array.
            return this.Requests
                .Select((request) => request.GetType()).Distinct().ToArray();
        }

        /// <summary>
        /// Gets a value indicating whether the object has data
        /// </summary>
        public override bool HasData
        {
            get
            {
                // The batch has data once it holds at least one request, or when base.HasData is
                // true.
                return base.HasData ||
                    this.RequestsSpecified
                    ;
            }
        }

        /// <summary>
        /// Creates and returns a clone of the batch request.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // The parameterless constructor has an empty body, so the Requests list that the next
            // statement adds to comes from Initialize.
            BatchRequest batchRequest = new BatchRequest();
            // Each request is cloned and added in order, so the copy shares no request objects
            // with this batch.
            this.Requests.ForEach(
                (request) => { batchRequest.Requests.Add((RequestCommuniqueBase)request.Clone()); });

            return batchRequest;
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
                PropertyType.Requests
            };
        }

        /// <summary>
        /// Initializes collections
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            // The list is created after base initialization, so Requests, RequestsSpecified and
            // Clone all find a non-null list.
            this.CreateCollections();
        }

        /// <summary>
        /// Creates the request collection
        /// </summary>
        private void CreateCollections()
        {
            this.Requests = new List<RequestCommuniqueBase>();
        }
    }
}
