/*
 * Holds one user found by a search: display name, login ID and e-mail address, each stored in the
 * inherited property bag under its own PropertyType key and written as an XML attribute. All three
 * strings follow the same pattern. A ...Specified property treats null and empty alike and tells
 * XmlSerializer to skip the attribute. A ...ForJsonSerializer property turns an unspecified value
 * into null so that the DataContract JSON output drops it. HasData, Clone and
 * GetAllowablePropertyTypes cover the same three keys.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.UserResourceRepresentation;

[DataContract(Name = "UserSearchResult")]
[XmlType(TypeName = "UserSearchResult")]
public partial class UserSearchResult : PropertyValueObjectBase
{
    #region Construction

    public UserSearchResult()
    {
    }

    public UserSearchResult(PropertyValueDictionary values)
        : base(values)
    {
    }

    public UserSearchResult(
        string? displayName,
        string? loginId,
        string? emailAddress
        )
    {
        DisplayName = displayName;             
        LoginId = loginId;             
        EmailAddress = emailAddress;
    }

    #endregion

    #region Properties

    [XmlAttribute(AttributeName = "DisplayName")]
    public string? DisplayName
    {
        get { return GetValue<string?>(PropertyType.DisplayName); }
        set { UpdateValue(PropertyType.DisplayName, value); }
    }

    /// <summary>
    /// Example: DisplayName = "" makes this false, so the XML has no DisplayName attribute and the
    /// JSON has no DisplayName member, just as if the value were null.
    /// </summary>
    [XmlIgnore]
    public bool DisplayNameSpecified
    {
        get { return !string.IsNullOrEmpty(DisplayName); }
    }

    /// <summary>
    /// The getter turns an empty value into null so EmitDefaultValue = false omits it. The setter
    /// passes any incoming value, including an empty one, straight to DisplayName.
    /// </summary>
    [XmlIgnore]
    [DataMember(Name = "DisplayName", EmitDefaultValue = false)]
    public string? DisplayNameForJsonSerializer
    {
        get
        {
            if (DisplayNameSpecified)
            {
                return DisplayName;
            }
            return null;
        }
        set
        {
            DisplayName = value;
        }
    }

    [XmlAttribute(AttributeName = "LoginId")]
    public string? LoginId
    {
        get { return GetValue<string?>(PropertyType.LoginId); }
        set { UpdateValue(PropertyType.LoginId, value); }
    }

    [XmlIgnore]
    public bool LoginIdSpecified
    {
        get { return !string.IsNullOrEmpty(LoginId); }
    }

    [XmlIgnore]
    [DataMember(Name = "LoginId", EmitDefaultValue = false)]
    public string? LoginIdForJsonSerializer
    {
        get
        {
            if (LoginIdSpecified)
            {
                return LoginId;
            }
            return null;
        }
        set
        {
            LoginId = value;
        }
    }

    [XmlAttribute(AttributeName = "EmailAddress")]
    public string? EmailAddress
    {
        get { return GetValue<string?>(PropertyType.EmailAddress); }
        set { UpdateValue(PropertyType.EmailAddress, value); }
    }

    [XmlIgnore]
    public bool EmailAddressSpecified
    {
        get { return !string.IsNullOrEmpty(EmailAddress); }
    }

    [XmlIgnore]
    [DataMember(Name = "EmailAddress", EmitDefaultValue = false)]
    public string? EmailAddressForJsonSerializer
    {
        get
        {
            if (EmailAddressSpecified)
            {
                return EmailAddress;
            }
            return null;
        }
        set
        {
            EmailAddress = value;
        }
    }

    #endregion
    
    #region IValueCompare Implementation

    /// <summary>
    /// A result with only an e-mail address still has data. One whose three strings are all null or
    /// empty depends on base.HasData alone.
    /// </summary>
    public override bool HasData
    {
        get
        {
            return base.HasData || 
                   DisplayNameSpecified || 
                   LoginIdSpecified || 
                   EmailAddressSpecified
                ;
        }
    }

    #endregion

    #region IClonable Implementation

    /// <summary>
    /// Builds the copy through the three-argument constructor, so only these three values are read
    /// from this object into the new one.
    /// </summary>
    public override object Clone()
    {
        return new UserSearchResult(
            DisplayName==null?null:(string)DisplayName.Clone(),             
            LoginId==null?null:(string)LoginId.Clone(),             
            EmailAddress==null?null:(string)EmailAddress.Clone()            
            );
    }

    #endregion
    
    #region IPropertyBag Implementation

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return new PropertyType[]
        {
            PropertyType.DisplayName,
            PropertyType.LoginId,
            PropertyType.EmailAddress,
        };
    }

    #endregion
}
