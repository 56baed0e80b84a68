/*
 * Carries the reply to a ping, holding the protocol version string LEAPVersion in the keyed value
 * store. An empty version counts as absent, so it is left out of XML and JSON and does not count
 * toward HasData.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ServerResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class PingResponse : PropertyValueObjectBase
    {
        #region Constructors

        public PingResponse()
        {
        }

        public PingResponse(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Stores the version through the setter, and null leaves it unset.
        /// </summary>
        public PingResponse(string leapVersion)
        {
            this.LEAPVersion = leapVersion;
        }

        #endregion

        #region Public Properties

        [XmlElement]
        public string LEAPVersion
        {
            get { return this.GetValue<string>(PropertyType.LEAPVersion); }
            set { this.UpdateValue(PropertyType.LEAPVersion, value); }
        }

        [XmlIgnore]
        public bool LEAPVersionSpecified
        {
            // Lets XmlSerializer skip the LEAPVersion element when the version is null or empty.
            get { return !string.IsNullOrEmpty(this.LEAPVersion); }
        }

        /// <summary>
        /// Used for serialization only. Please do not use this in your code.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "LEAPVersion", EmitDefaultValue = false)]
        public string LEAPVersionForJsonSerializer
        {
            // Returns null for an empty version so EmitDefaultValue=false leaves it out of JSON.
            // The setter accepts any text.
            get { return this.LEAPVersionSpecified ? this.LEAPVersion : null; }
            set { this.LEAPVersion = value; }
        }

        public override bool HasData
        {
            // True when the base has data or the version is non-empty.
            get { return base.HasData || LEAPVersionSpecified; }
        }

        #endregion

        #region Public Methods

        public override object Clone()
        {
            // Passes the version to the constructor of a new reply, keeping null as null.
            return new PingResponse(this.LEAPVersion == null ? null : (String)this.LEAPVersion.Clone());
        }

        #endregion

        #region Protected Methods

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // LEAPVersion is the only allowed key, and no base keys are included.
            return new[] { PropertyType.LEAPVersion };
        }

        #endregion
    }
}
