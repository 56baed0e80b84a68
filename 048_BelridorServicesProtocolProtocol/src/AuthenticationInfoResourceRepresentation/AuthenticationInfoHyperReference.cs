/*
 * Holds just the href link of an authentication info resource in the keyed property store, and
 * serves as the base for AuthenticationInfoDefinition. The href is written as an XML attribute and
 * a JSON member, both named in lower case. It is left out of both formats when it is null or
 * empty.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AuthenticationInfoResourceRepresentation
{
    [XmlType]
    [DataContract(Name = "AuthenticationInfo")]
    public class AuthenticationInfoHyperReference : PropertyValueObjectBase
    {
        #region Constructors
        public AuthenticationInfoHyperReference()
        {
        }

        public AuthenticationInfoHyperReference(PropertyValueDictionary values)
            : base(values)
        {
        }

        public AuthenticationInfoHyperReference(string href)
        {
            Href = href;
        }
        #endregion

        #region Properties
        [XmlAttribute(AttributeName = "href")]
        public string Href
        {
            get
            {
                return GetValue<string>(PropertyType.Href);
            }

            set
            {
                UpdateValue(PropertyType.Href, value);
            }
        }

        /// <summary>
        /// Treats an empty string like null, so HasData and both serializers ignore an empty href.
        /// </summary>
        [XmlIgnore]
        public bool HrefSpecified
        {
            get
            {
                return !string.IsNullOrEmpty(Href);
            }
        }

        [XmlIgnore]
        [DataMember(Name = "href", EmitDefaultValue = false)]
        public string HrefForJsonSerializer
        {
            get
            {
                return HrefSpecified ? Href : null;
            }
            set
            {
                Href = value;
            }
        }

        public override bool HasData
        {
            get
            {
                return base.HasData ||
                    HrefSpecified;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Strings are immutable and string.Clone returns the same instance, so the copy shares the
        /// href text.
        /// </summary>
        public override object Clone()
        {
            return new AuthenticationInfoHyperReference(
                Href == null ? null : (string)Href.Clone());
        }

        /// <summary>
        /// Returns only Href and does not call the base method.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] { PropertyType.Href };
        }
        #endregion
    }

}
