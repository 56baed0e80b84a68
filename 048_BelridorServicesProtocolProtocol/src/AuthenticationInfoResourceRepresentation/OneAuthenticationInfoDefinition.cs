/*
 * Wraps one AuthenticationInfoDefinition as a message body, as OneBallastFeedbackDefinition does
 * for feedback. The wrapped object is stored under a single property type and written to XML as an
 * element. It reaches JSON through a twin that is null unless the object has data, and Clone
 * deep-copies it.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AuthenticationInfoResourceRepresentation
{
    [XmlType(TypeName = "OneAuthenticationInfo")]
    [DataContract(Name = "OneAuthenticationInfo")]
    public class OneAuthenticationInfoDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors
        public OneAuthenticationInfoDefinition()
        {
        }

        public OneAuthenticationInfoDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// The parameter shares its name with the type; the argument goes through the
        /// AuthenticationInfo setter.
        /// </summary>
        public OneAuthenticationInfoDefinition(AuthenticationInfoDefinition AuthenticationInfoDefinition)
        {
            AuthenticationInfo = AuthenticationInfoDefinition;
        }

        #endregion

        #region Properties
        [XmlElement]
        public AuthenticationInfoDefinition AuthenticationInfo
        {
            get
            {
                return GetValue<AuthenticationInfoDefinition>(PropertyType.AuthenticationInfoDefinition);
            }

            set
            {
                UpdateValue(PropertyType.AuthenticationInfoDefinition, value);
            }
        }

        [XmlIgnore]
        public bool AuthenticationInfoSpecified
        {
            get
            {
                // Both a null object and one whose HasData is false count as absent. In that case
                // the body is empty in both formats, and HasData below is false unless the base
                // reports data.
                return AuthenticationInfo?.HasData == true;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "AuthenticationInfo", EmitDefaultValue = false)]
        public AuthenticationInfoDefinition AuthenticationInfoForJsonSerializer
        {
            get
            {
                return AuthenticationInfoSpecified ? AuthenticationInfo : null;
            }
            set
            {
                AuthenticationInfo = value;
            }
        }

        public override bool HasData
        {
            get
            {
                return base.HasData || AuthenticationInfoSpecified;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Uses AuthenticationInfoDefinition.Clone, which reads the expiration time, for the nested
        /// copy; a null AuthenticationInfo stays null.
        /// </summary>
        public override object Clone()
        {
            return new OneAuthenticationInfoDefinition(
                AuthenticationInfo == null ? null : (AuthenticationInfoDefinition)AuthenticationInfo.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] { PropertyType.AuthenticationInfoDefinition };
        }
        #endregion
    }
}
