/*
 * Pairs a user reference with the list of that user's preferences, on top of IdHyperReferenceBase.
 * The user is stored under PropertyType.UserHyperReference and the list under
 * PropertyType.UserPreferenceDefinitions. That plural key is distinct from the singular one used
 * by OneUserPreferenceDefinition and MultipleUserPreferencesDefinition. The list may be null: the
 * parameterless constructor does not create it, the other two call CreateCollections, and the
 * Specified check, HasData and Clone all allow for null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.UserResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.UserPreferenceResourceRepresentation;

[DataContract(Name = "UserToUserPreferencesMappingDefinition")]
[XmlType(TypeName = "UserToUserPreferencesMappingDefinition")]
public partial class UserToUserPreferencesMappingDefinition : IdHyperReferenceBase
{
    #region Construction

    public UserToUserPreferencesMappingDefinition()
    {
    }

    public UserToUserPreferencesMappingDefinition( PropertyValueDictionary values)
        : base(values)
    {
        CreateCollections();
    }

    /// <summary>
    /// CreateCollections runs first, and the argument then replaces that empty list through the
    /// setter, so the setter receives whatever the caller passed, null included.
    /// </summary>
    public UserToUserPreferencesMappingDefinition(
        UserHyperReference? user,

        List<UserPreferenceDefinition>? userPreferences
        )
    {
        CreateCollections();
        User = user;
        UserPreferences = userPreferences;
    }

    #endregion

    #region Properties
    
    [XmlElement]
    public UserHyperReference? User 
    {
        get { return GetValue<UserHyperReference?>(PropertyType.UserHyperReference); }
        set { UpdateValue(PropertyType.UserHyperReference, value); }
    }

    [XmlIgnore]
    public bool UserSpecified
    {
        // A user reference with no data of its own counts as absent for XML, JSON and HasData.
        get { return User is not null && User.HasData; }
    }

    [XmlIgnore]
    [DataMember(Name= "User", EmitDefaultValue = false)]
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

    [XmlArray]
    [XmlArrayItem(ElementName = "UserPreference")]
    public List<UserPreferenceDefinition>? UserPreferences
    {
        get { return GetValue<List<UserPreferenceDefinition>?>(PropertyType.UserPreferenceDefinitions); }
        set { UpdateValue(PropertyType.UserPreferenceDefinitions, value); }
    }

    [XmlIgnore]
    public bool UserPreferenceSpecified
    {
        // Null and empty both count as unspecified, so an empty list gives a JSON null that
        // EmitDefaultValue = false omits.
        get { return UserPreferences != null && UserPreferences.Count > 0; }
    }

    [XmlIgnore]
    [DataMember(Name = "UserPreferences", EmitDefaultValue = false)]
    public List<UserPreferenceDefinition>? UserPreferencesForJsonSerialization
    {
        get
        {
            if (UserPreferenceSpecified)
            {
                return UserPreferences;
            }
            return null;
        }
        set { UserPreferences = value!; }
    }

    #endregion

    #region IValueCompare Implementation

    public override bool HasData
    {
        get 
        {
            return base.HasData ||  
                   UserSpecified ||  
                   UserPreferenceSpecified;
        }
    }

    #endregion

    #region IClonable Implementation

    /// <summary>
    /// Builds the copy with the parameterless constructor, so no list is created up front. The user
    /// reference is cloned whenever it is non-null. Only when the source list has entries does the
    /// copy get a new list of element clones: with three entries it holds three fresh clones in the
    /// same order, and with none its list is never assigned.
    /// </summary>
    public override object Clone()
    {
        UserToUserPreferencesMappingDefinition UserPreferenceDefinition = new UserToUserPreferencesMappingDefinition
        {
            Id = Id,
            Name = Name,
            Href = Href,
            SortOrder = SortOrder
        };
        UserPreferenceDefinition.User = User == null?null:(UserHyperReference)User.Clone();
        if (UserPreferenceSpecified)
        {
            UserPreferenceDefinition.UserPreferences = new List<UserPreferenceDefinition>();
            // The null-forgiving operator is backed by UserPreferenceSpecified, which has just
            // ruled out null.
            UserPreferences!.ForEach(UserPreferenceDefinitions =>
            {
                UserPreferenceDefinition.UserPreferences.Add((UserPreferenceDefinition)UserPreferenceDefinitions.Clone());
            });

        }
        return UserPreferenceDefinition;
    }

    #endregion
    
    #region IPropertyBag Implementation

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return base.GetAllowablePropertyTypes().Concat(new PropertyType[]
        {
            PropertyType.UserHyperReference,
            PropertyType.UserPreferenceDefinitions,
        });
    }

    #endregion
    private void CreateCollections()
    {
        UserPreferences = new List<UserPreferenceDefinition>();
    }
}
