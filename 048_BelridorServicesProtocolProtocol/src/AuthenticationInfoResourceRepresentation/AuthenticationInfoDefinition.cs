/*
 * Carries an authentication record: an href, a gateway number, the authentication, refresh and ID
 * tokens with a token type, a client ID and an expiration time. These are stored by key in the
 * property store inherited through AuthenticationInfoHyperReference. The strings go to XML as
 * attributes and to JSON through twins that return null when empty. The nullable gateway number
 * and token type use separate wrapper properties, because each format needs a different shape.
 * HasData reports whether anything is set, and Clone builds a copy through the seven-argument
 * constructor.
 */
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AuthenticationInfoResourceRepresentation
{
    [XmlType(TypeName = "AuthenticationInfo")]
    [DataContract(Name = "AuthenticationInfo")]
    public class AuthenticationInfoDefinition : AuthenticationInfoHyperReference
    {
        #region Constructors
        public AuthenticationInfoDefinition()
        {
        }

        public AuthenticationInfoDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// expirationTime is a required DateTime and is wrapped in a new DateTimeForSerialization
        /// before it is stored, so this constructor never leaves ExpirationTime null. Clone passes
        /// the source's unwrapped time back in here.
        /// </summary>
        public AuthenticationInfoDefinition(string href, int? gatewayID, string authenticationToken, string refreshToken, string idToken, DateTime expirationTime, string clientID)
        {
            Href = href;
            GatewayID = gatewayID;
            AuthenticationToken = authenticationToken;
            ExpirationTime = new DateTimeForSerialization(expirationTime);
            RefreshToken = refreshToken;
            IDToken = idToken;
            ClientID = clientID;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The nullable number is hidden from XML and goes to JSON directly, where a null is
        /// omitted because EmitDefaultValue is false.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? GatewayID
        {
            get
            {
                return GetValue<int?>(PropertyType.GatewayID);
            }
            set
            {
                UpdateValue(PropertyType.GatewayID, value);
            }
        }

        /// <summary>
        /// XML gets a plain int element instead. Its getter reads GatewayID.Value, which would
        /// throw for a null, so XmlSerializer checks GatewayIDForXmlSerializerSpecified first and
        /// skips the element when that flag is false.
        /// </summary>
        [XmlElement(ElementName = "GatewayID")]
        public int GatewayIDForXmlSerializer
        {
            get
            {
                return GatewayID.Value;
            }

            set
            {
                GatewayID = value;
            }
        }

        /// <summary>
        /// Named after the XML property so that XmlSerializer pairs the two; it is true exactly
        /// when GatewayID has a value.
        /// </summary>
        [XmlIgnore]
        public bool GatewayIDForXmlSerializerSpecified
        {
            get
            {
                return GatewayID.HasValue;
            }
        }

        [XmlAttribute(AttributeName = "AuthenticationToken")]
        public string AuthenticationToken
        {
            get
            {
                return GetValue<string>(PropertyType.AuthenticationToken);
            }

            set
            {
                UpdateValue(PropertyType.AuthenticationToken, value);
            }
        }

        /// <summary>
        /// An empty token counts as absent just like a null one, so an empty string is written to
        /// neither XML nor JSON.
        /// </summary>
        [XmlIgnore]
        public bool AuthenticationTokenSpecified
        {
            get
            {
                return !string.IsNullOrEmpty(AuthenticationToken);
            }
        }

        [XmlIgnore]
        [DataMember(Name = "AuthenticationToken", EmitDefaultValue = false)]
        public string AuthenticationTokenForJsonSerializer
        {
            get
            {
                return AuthenticationTokenSpecified ? AuthenticationToken : null;
            }
            set
            {
                AuthenticationToken = value;
            }
        }

        /// <summary>
        /// The enum is hidden from XML and has no DataMember, so both formats carry it as text
        /// through AuthenticationTokenTypeForSerialization.
        /// </summary>
        [XmlIgnore]
        public TokenType? AuthenticationTokenType
        {
            get
            {
                return GetValue<TokenType?>(PropertyType.AuthenticationTokenType);
            }

            set
            {
                UpdateValue(PropertyType.AuthenticationTokenType, value);
            }
        }
        
        /// <summary>
        /// Written as an element, not an attribute, and a null return leaves the element out of
        /// XML. Null or empty input clears AuthenticationTokenType, and any other text goes through
        /// ParseIntegrationString.
        /// </summary>
        [XmlElement(ElementName = "AuthenticationTokenType")]
        [DataMember(Name = "AuthenticationTokenType", EmitDefaultValue = false)]
        public string AuthenticationTokenTypeForSerialization
        {
            get
            {
                if (!AuthenticationTokenType.HasValue)
                {
                    return null;
                }

                return AuthenticationTokenType.Value.ToIntegrationString();
            }
            set
            {
                if(string.IsNullOrEmpty(value))
                {
                    AuthenticationTokenType = null;
                }
                else
                {
                    AuthenticationTokenType = value.ParseIntegrationString<TokenType>();
                }
            }
        }

        [XmlAttribute(AttributeName = "RefreshToken")]
        public string RefreshToken
        {
            get
            {
                return GetValue<string>(PropertyType.RefreshToken);
            }

            set
            {
                UpdateValue(PropertyType.RefreshToken, value);
            }
        }

        /// <summary>
        /// RefreshToken, IDToken and ClientID follow the same pattern: an attribute in XML, a JSON
        /// twin that returns null, and a Specified flag that treats an empty string as unset.
        /// </summary>
        [XmlIgnore]
        public bool RefreshTokenSpecified
        {
            get
            {
                return !string.IsNullOrEmpty(RefreshToken);
            }
        }

        [XmlIgnore]
        [DataMember(Name = "RefreshToken", EmitDefaultValue = false)]
        public string RefreshTokenForJsonSerializer
        {
            get
            {
                return RefreshTokenSpecified ? RefreshToken : null;
            }
            set
            {
                RefreshToken = value;
            }
        }

        [XmlAttribute(AttributeName = "IDToken")]
        public string IDToken
        {
            get
            {
                return GetValue<string>(PropertyType.IDToken);
            }

            set
            {
                UpdateValue(PropertyType.IDToken, value);
            }
        }

        [XmlIgnore]
        public bool IDTokenSpecified
        {
            get
            {
                return !string.IsNullOrEmpty(IDToken);
            }
        }

        [XmlIgnore]
        [DataMember(Name = "IDToken", EmitDefaultValue = false)]
        public string IDTokenForJsonSerializer
        {
            get
            {
                return IDTokenSpecified ? IDToken : null;
            }
            set
            {
                IDToken = value;
            }
        }

        [XmlAttribute(AttributeName = "ClientID")]
        public string ClientID
        {
            get
            {
                return GetValue<string>(PropertyType.ClientID);
            }

            set
            {
                UpdateValue(PropertyType.ClientID, value);
            }
        }

        [XmlIgnore]
        public bool ClientIDSpecified
        {
            get
            {
                return !string.IsNullOrEmpty(ClientID);
            }
        }

        [XmlIgnore]
        [DataMember(Name = "ClientID", EmitDefaultValue = false)]
        public string ClientIDForJsonSerializer
        {
            get
            {
                return ClientIDSpecified ? ClientID : null;
            }
            set
            {
                ClientID = value;
            }
        }

        [XmlElement]
        public DateTimeForSerialization ExpirationTime
        {
            get
            {
                return GetValue<DateTimeForSerialization>(PropertyType.ExpirationTime);
            }

            set
            {
                UpdateValue(PropertyType.ExpirationTime, value);
            }
        }

        /// <summary>
        /// Checks the wrapper's own HasData, so an ExpirationTime object holding no time is neither
        /// written nor counted by HasData.
        /// </summary>
        [XmlIgnore]
        public bool ExpirationTimeSpecified
        {
            get
            {
                return ExpirationTime?.HasData == true;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "ExpirationTime", EmitDefaultValue = false)]
        public DateTimeForSerialization ExpirationTimeForJsonSerialization
        {
            get
            {
                return ExpirationTimeSpecified ? ExpirationTime : null;
            }
            set
            {
                ExpirationTime = value;
            }
        }

        /// <summary>
        /// Any single set field counts; for example, an object carrying only a ClientID reports
        /// true.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return base.HasData ||
                    GatewayID.HasValue ||
                    HrefSpecified ||
                    AuthenticationTokenSpecified ||
                    RefreshTokenSpecified ||
                    IDTokenSpecified ||
                    ClientIDSpecified ||
                    ExpirationTimeSpecified;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Reads ExpirationTime.DateTime.Value, so the source must hold an expiration time for
        /// Clone to complete, and the constructor then wraps that time again. string.Clone returns
        /// the same string, and because strings are immutable the copy shares the text with no
        /// effect on the source.
        /// </summary>
        public override object Clone()
        {
            return new AuthenticationInfoDefinition(
                Href == null ? null : (string)Href.Clone(),
                GatewayID,
                AuthenticationToken,
                RefreshToken,
                IDToken,
                ExpirationTime.DateTime.Value,
                ClientID == null ? null : (string)ClientID.Clone())
            {
                AuthenticationTokenType = this.AuthenticationTokenType
            };
        }

        /// <summary>
        /// Returns its own list of eight types, Href included, without calling the base method.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] {
                PropertyType.Href,
                PropertyType.GatewayID,
                PropertyType.AuthenticationToken,
                PropertyType.AuthenticationTokenType,
                PropertyType.RefreshToken,
                PropertyType.IDToken,
                PropertyType.ClientID,
                PropertyType.ExpirationTime};
        }
        #endregion
    }

}
