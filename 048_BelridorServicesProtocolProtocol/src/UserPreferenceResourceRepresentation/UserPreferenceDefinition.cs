/*
 * Describes one user preference: a group, a name, a value and an optional reference to the user it
 * belongs to, on top of what IdHyperReferenceBase provides. Group, Value and User are stored in
 * the property bag under their own keys, and GetAllowablePropertyTypes appends these three keys to
 * those the base allows. Name and Href are assigned through inherited members. Each local value
 * has a Specified check that XmlSerializer reads, plus a JSON property that yields null when the
 * value is unspecified, so EmitDefaultValue = false drops it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.UserResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.UserPreferenceResourceRepresentation;


[DataContract(Name = "UserPreference")]
[XmlType(TypeName="UserPreference")]
public partial class UserPreferenceDefinition : IdHyperReferenceBase
{
    #region Construction

    public UserPreferenceDefinition()
    {
    }

    public UserPreferenceDefinition(PropertyValueDictionary values)
        : base(values)
    {
    }

    /// <summary>
    /// The parameters run group, name, value, href, user, and Clone passes its arguments in that
    /// same group-first order.
    /// </summary>
    public UserPreferenceDefinition(
        string? group,
        string? name,
        string? value,
        string? href,
        UserHyperReference? userHyperReference
        )
    {
        Href = href;
        Group = group;
        Name = name;
        Value = value;
        User = userHyperReference;
    }
    #endregion

    #region Properties
    [XmlElement]
    public string? Group
    {
        get { return GetValue<string?>(PropertyType.Group); }
        set { UpdateValue(PropertyType.Group, value); }
    }

    [XmlIgnore]
    public bool GroupSpecified
    {
        get { return !string.IsNullOrEmpty(Group); }
    }

    [XmlIgnore]
    [DataMember(Name = "Group", EmitDefaultValue = false)]
    public string? GroupForJsonSerializer
    {
        get
        {
            if (GroupSpecified)
            {
                return Group;
            }
            return null;
        }
        set { Group = value; }
    }

    [XmlElement]
    public string? Value
    {
        // The value is stored under PropertyType.PreferenceValue, not under a key named Value.
        get { return GetValue<string?>(PropertyType.PreferenceValue); }
        set { UpdateValue(PropertyType.PreferenceValue, value); }
    }

    [XmlIgnore]
    public bool ValueSpecified
    {
        get { return !string.IsNullOrEmpty(Value); }
    }

    [XmlIgnore]
    [DataMember(Name = "Value", EmitDefaultValue = false)]
    public string? ValueForJsonSerializer
    {
        get
        {
            if (ValueSpecified)
            {
                return Value;
            }
            return null;
        }
        set { Value = value; }
    }

    [XmlElement]
    public UserHyperReference? User
    {
        get { return GetValue<UserHyperReference?>(PropertyType.UserHyperReference); }
        set { UpdateValue(PropertyType.UserHyperReference, value); }
    }

    [XmlIgnore]
    public bool UserSpecified
    {
        // A user reference that is present but reports no data of its own counts as unspecified,
        // so it is left out of XML and JSON just like null.
        get { return  User is not null && User.HasData; }
    }

    [XmlIgnore]
    [DataMember(Name = "User", EmitDefaultValue = false)]
    public UserHyperReference? UserForJsonSerializer
    {
        get
        {
            if (UserSpecified)
            {
                return User;
            }
            return null;
        }
        set { User = value!; }
    }

    #endregion

    #region IValueCompare Implementation

    /// <summary>
    /// Name is not tested here; anything it or Href contributes comes through base.HasData.
    /// </summary>
    public override bool HasData
    {
        get 
        {
            return base.HasData ||
                   GroupSpecified ||
                   ValueSpecified ||
                   UserSpecified
                   ;
        }
    }

    #endregion

    #region IClonable Implementation

    /// <summary>
    /// Copies the five values through the constructor. The user reference is cloned through its own
    /// Clone whenever it is non-null, even if it has no data.
    /// </summary>
    public override object Clone()
    {
        return new UserPreferenceDefinition(
            Group == null ? null : (string)Group.Clone(),
            Name == null ? null : (string)Name.Clone(),
            Value == null ? null : (string)Value.Clone(),
            Href == null ? null : (string)Href.Clone(),
            User is not null ? (UserHyperReference)User.Clone() : null
            );
    }

    #endregion
    
    #region IPropertyBag Implementation

    /// <summary>
    /// Concat keeps the base keys first and adds Group, PreferenceValue and UserHyperReference
    /// after them.
    /// </summary>
    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return base.GetAllowablePropertyTypes().Concat(new PropertyType[]
        {
            PropertyType.Group,
            PropertyType.PreferenceValue,
            PropertyType.UserHyperReference,
        });
    }

    #endregion
}
