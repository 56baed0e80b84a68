/*
 * Parameters for updating one mapped user: a user definition plus a global href, both stored in
 * the base property dictionary. Each value has an XML-facing property and a JSON twin that yields
 * null when the value is absent, so the data-contract serializer omits it. HasData is true when
 * either value is present. Clone rebuilds the object through the two-argument constructor.
 */
using Belridor.Services.Protocol.ProtocolDataContract.UserResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.MappedObjectResourceRepresentation
{
    [XmlType(TypeName = "UpdateMappedUserCommandParameters")]
    [DataContract(Name = "UpdateMappedUserCommandParameters")]
    public class UpdateMappedUserCommandParameters : PropertyValueObjectBase
    {
        #region Constructors

        public UpdateMappedUserCommandParameters() { }

        public UpdateMappedUserCommandParameters(PropertyValueDictionary values)
            : base(values) { }

        /// <summary>
        /// Chains to the dictionary constructor with a null dictionary before assigning, so base
        /// setup runs first and the two setters then fill the dictionary.
        /// </summary>
        public UpdateMappedUserCommandParameters(UserDefinition user, String globalHref)
            : this((PropertyValueDictionary)null)
        {
            User = user;
            GlobalHref = globalHref;
        }

        #endregion

        #region Public Properties

        [XmlElement]
        public String GlobalHref
        {
            get { return GetValue<String>(PropertyType.GlobalHref); }
            set { UpdateValue(PropertyType.GlobalHref, value); }
        }

        /// <summary>
        /// Used by the json serializer to determine if this object contains specified data.
        /// When using the JavaScriptDataContractJsonSerializer, we have to return null in order
        /// to prevent the serialization of unused properties.
        /// </summary>
        [XmlIgnore]
        public Boolean GlobalHrefSpecified
        {
            // Null and empty strings are both absent, so a GlobalHref of "" is not emitted to JSON
            // and does not count toward HasData.
            get { return !String.IsNullOrEmpty(GlobalHref); }
        }

        /// <summary>
        /// Used by the json serializer to serialize this member only if it has data
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "GlobalHref", EmitDefaultValue = false)]
        public String GlobalGlobalHrefForJsonSerializer
        {
            // The JSON member name is GlobalHref, so the doubled CLR property name never appears
            // on the wire.
            get { return GlobalHrefSpecified ? GlobalHref : null; }
            set { GlobalHref = value; }
        }

        [XmlElement]
        public UserDefinition User
        {
            get { return GetValue<UserDefinition>(PropertyType.UserDefinition); }
            set { UpdateValue(PropertyType.UserDefinition, value); }
        }

        /// <summary>
        /// Used by the json serializer to determine if this object contains specified data.
        /// When using the JavaScriptDataContractJsonSerializer, we have to return null in order
        /// to prevent the serialization of unused properties.
        /// </summary>
        [XmlIgnore]
        public Boolean UserSpecified
        {
            // An empty user definition is treated as absent, the same as a null one.
            get { return User != null && User.HasData; }
        }

        /// <summary>
        /// Used by the json serializer to serialize this member only if it has data
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "User", EmitDefaultValue = false)]
        public UserDefinition UserForJsonSerializer
        {
            get { return UserSpecified ? User : null; }
            set { User = value; }
        }

        public override Boolean HasData
        {
            get
            {
                return base.HasData || GlobalHrefSpecified || UserSpecified;
            }
        }

        #endregion Public Properties

        #region Overrides

        public override object Clone()
        {
            // Arguments go in constructor order, user then href. An empty GlobalHref becomes null
            // in the copy because the specified check rejects it: a source with GlobalHref "" and
            // no user clones to an object with both values null.
            return new UpdateMappedUserCommandParameters(
                User == null ? null : ((UserDefinition)User.Clone()),
                GlobalHrefSpecified ? ((String)GlobalHref.Clone()) : null);
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Lists exactly the two keys that the GlobalHref and User properties read and write.
            PropertyType[] allowableTypes =
			{
                PropertyType.GlobalHref,
                PropertyType.UserDefinition
            };

            return allowableTypes;
        }

        #endregion Overrides
    }
}
