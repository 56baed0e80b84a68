/*
 * Parameters for adding a system together with its authentication info, each stored under its own
 * key in the base property dictionary. Initialize gives both properties empty definitions so they
 * are non-null when a message omits them, and the two-argument constructor then overwrites them.
 * Each value has a JSON twin that returns null unless the value reports data, so empty parts are
 * left out. HasData is true if either part has data, and Clone deep-copies both parts. The
 * serialized type names differ from the class name.
 */
using Belridor.Services.Protocol.ProtocolDataContract.UserResourceRepresentation;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.AuthenticationInfoResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation
{
    [XmlType(TypeName = "AddLimelightSystemCommandParameters")]
    [DataContract(Name = "Parameter")]
    public class AddSystemWithAuthenticationInfoCommandParameters : PropertyValueObjectBase
    {
        #region Constructors

        public AddSystemWithAuthenticationInfoCommandParameters() { }

        public AddSystemWithAuthenticationInfoCommandParameters(PropertyValueDictionary values)
            : base(values) { }

        public AddSystemWithAuthenticationInfoCommandParameters(SystemDefinition system, AuthenticationInfoDefinition authenticationInfo)
            : this((PropertyValueDictionary)null) 
        {
            // Passing null for either argument overwrites the empty default that InitializeSystem
            // assigns; the specified checks below treat null the same as empty.
            AuthenticationInfo = authenticationInfo;
            System = system;
        }

        #endregion

        #region Public Properties

        [XmlElement]
        public SystemDefinition System
        {
            get { return GetValue<SystemDefinition>(PropertyType.System); }
            set { UpdateValue(PropertyType.System, value); }
        }

        /// <summary>
        /// Used by the json serializer to determine if this object contains specified data.
        /// When using the JavaScriptDataContractJsonSerializer, we have to return null in order
        /// to prevent the serialization of unused properties.
        /// </summary>
        [XmlIgnore]
        public Boolean SystemSpecified
        {
            // A system that exists but reports no data counts as unspecified, so an empty default
            // is never written to JSON.
            get { return System != null && System.HasData; }
        }

        /// <summary>
        /// Used by the json serializer to serialize this member only if it has data
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "System", EmitDefaultValue = false)]
        public SystemDefinition SystemForSerialization
        {
            get { return SystemSpecified ? System : null; }
            set { System = value; }
        }

        [XmlElement]
        public AuthenticationInfoDefinition AuthenticationInfo
        {
            get { return GetValue<AuthenticationInfoDefinition>(PropertyType.AuthenticationInfo); }
            set { UpdateValue(PropertyType.AuthenticationInfo, value); }
        }

        /// <summary>
        /// Used by the json serializer to determine if this object contains specified data.
        /// When using the JavaScriptDataContractJsonSerializer, we have to return null in order
        /// to prevent the serialization of unused properties.
        /// </summary>
        [XmlIgnore]
        public Boolean AuthenticationInfoSpecified
        {
            get { return AuthenticationInfo != null && AuthenticationInfo.HasData; }
        }

        /// <summary>
        /// Used by the json serializer to serialize this member only if it has data
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "AuthenticationInfo", EmitDefaultValue = false)]
        public AuthenticationInfoDefinition AuthenticationInfoForSerialization
        {
            get { return AuthenticationInfoSpecified ? AuthenticationInfo : null; }
            set { AuthenticationInfo = value; }
        }

        public override Boolean HasData
        {
            get
            {
                // With only the empty defaults in place both checks are false, so a freshly built
                // instance with nothing filled in reports no data.
                return base.HasData || SystemSpecified || AuthenticationInfoSpecified;
            }
        }

        #endregion

        #region Overrides

        public override object Clone()
        {
            // Arguments go in constructor order, system then authentication info; each non-null
            // part is cloned, so the copy shares neither object with the source.
            return new AddSystemWithAuthenticationInfoCommandParameters(
                System == null ? null : ((SystemDefinition)System.Clone()),
                AuthenticationInfo == null ? null : ((AuthenticationInfoDefinition)AuthenticationInfo.Clone()));
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            PropertyType[] allowableTypes =
			{
                PropertyType.System,
                PropertyType.AuthenticationInfo
            };

            return allowableTypes;
        }

        protected override void Initialize()
        {
            base.Initialize();

            InitializeSystem();
        }

        private void InitializeSystem()
        {
            // Both parts get empty definitions, so callers can set their members without checking
            // for null first.
            System = new SystemDefinition();
            AuthenticationInfo = new AuthenticationInfoDefinition();
        }

        #endregion
    }
}
