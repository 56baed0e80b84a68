/*
 * Wraps a PingResponse as a message body under the PingResponse key. The reply is written to XML
 * or JSON only when it is non-null and its HasData is true, which for PingResponse means a
 * non-empty LEAPVersion or base data.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ServerResourceRepresentation
{
    /// <summary>
    /// Uses the default XML type and data contract names, which are taken from the class name
    /// because none are given.
    /// </summary>
    [XmlType]
    [DataContract]
    public class OnePingResponse : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors

        public OnePingResponse()
        {
        }

        public OnePingResponse(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Stores the reply through the setter, and a null reply leaves the key absent.
        /// </summary>
        public OnePingResponse(PingResponse pingResponse)
        {
            this.PingResponse = pingResponse;
        }

        #endregion

        #region Public Properties

        [XmlElement]
        public PingResponse PingResponse
        {
            get { return this.GetValue<PingResponse>(PropertyType.PingResponse); }
            set { this.UpdateValue(PropertyType.PingResponse, value); }
        }

        [XmlIgnore]
        public bool PingResponseSpecified
        {
            // A reply with an empty LEAPVersion and no base data gives false here, so the
            // PingResponse element is left out of XML.
            get { return this.PingResponse != null && this.PingResponse.HasData; }
        }

        /// <summary>
        /// Used for serialization only. Please do not use this in your code.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "PingResponse", EmitDefaultValue = false)]
        public PingResponse PingResponseForJsonSerializer
        {
            // Returns null for a missing or empty reply so the JSON member is dropped.
            get { return this.PingResponseSpecified ? this.PingResponse : null; }
            set { this.PingResponse = value; }
        }

        public override bool HasData
        {
            get { return base.HasData || this.PingResponseSpecified; }
        }

        #endregion

        #region Public Methods

        public override object Clone()
        {
            // Builds the copy from a cloned reply, or from null when there is no reply.
            return new OnePingResponse(this.PingResponse == null ? null : (PingResponse)this.PingResponse.Clone());
        }

        #endregion

        #region Protected Methods

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Only the PingResponse key is allowed, and the base set is not added.
            return new[] { PropertyType.PingResponse };
        }

        #endregion
    }
}
