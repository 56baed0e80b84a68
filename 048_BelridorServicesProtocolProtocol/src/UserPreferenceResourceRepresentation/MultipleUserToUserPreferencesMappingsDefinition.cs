/*
 * Wraps a list of user-to-preferences mappings as a message body; each mapping pairs a user
 * reference with that user's preferences. The list lives in the property bag under
 * PropertyType.UserToUserPreferenceMappingDefinitions, and both constructors and the Initialize
 * hook create it empty through CreateCollections. The Specified check guards against a null list
 * as well as an empty one, and Clone uses that check before it reads the list. A null assigned
 * through the JSON setter therefore yields no data instead of a dereference.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.UserPreferenceResourceRepresentation;

[DataContract(Name = "MultipleUserToUserPreferencesMappingsDefinition")]
[XmlType(TypeName = "MultipleUserToUserPreferencesMappingsDefinition")]
public partial class MultipleUserToUserPreferencesMappingsDefinition : PropertyValueObjectBase , ICommuniqueBody
{
    #region Construction

    public MultipleUserToUserPreferencesMappingsDefinition():this(null)
    {
    }

    public MultipleUserToUserPreferencesMappingsDefinition(PropertyValueDictionary values)
        : base(values)
    {
        CreateCollections();
    }

    #endregion

    #region Properties


    [XmlArray]
    [XmlArrayItem(ElementName = "UserToUserPreferencesMappingDefinition")]
    public List<UserToUserPreferencesMappingDefinition> UserToUserPreferencesMappings
    {
        get { return GetValue<List<UserToUserPreferencesMappingDefinition>>(PropertyType.UserToUserPreferenceMappingDefinitions); }
        set { UpdateValue(PropertyType.UserToUserPreferenceMappingDefinitions, value); }
    }

    /// <summary>
    /// False for both a null and an empty list. Either case makes the JSON property null and leaves
    /// HasData to base.HasData.
    /// </summary>
    [XmlIgnore]
    public bool UserToUserPreferenceMappingsSpecified
    {
        get { return UserToUserPreferencesMappings != null && UserToUserPreferencesMappings.Count > 0; }
    }

    /// <summary>
    /// The DataMember Name, UserToUserPreferencesMappingsDefinition, is what appears in JSON, not
    /// the C# property name UserPreferencesForJsonSerialization.
    /// </summary>
    [XmlIgnore]
    [DataMember(Name = "UserToUserPreferencesMappingsDefinition", EmitDefaultValue = false)]
    public List<UserToUserPreferencesMappingDefinition>? UserPreferencesForJsonSerialization
    {
        get
        {
            if (UserToUserPreferenceMappingsSpecified)
            {
                return UserToUserPreferencesMappings;
            }
            return null;
        }
        set { UserToUserPreferencesMappings = value!; }
    }

    #endregion

    #region IValueCompare Implementation

    public override bool HasData
    {
        get { return base.HasData || UserToUserPreferenceMappingsSpecified; }
    }

    #endregion

    #region IClonable Implementation

    /// <summary>
    /// Copies nothing when the source list is null or empty, so the new instance keeps the empty
    /// list its constructor made. Otherwise each mapping is cloned and appended in the same order.
    /// </summary>
    public override object Clone()
    {
        MultipleUserToUserPreferencesMappingsDefinition multipleUserToUserPreferencesDefinition = new MultipleUserToUserPreferencesMappingsDefinition();
        if (UserToUserPreferenceMappingsSpecified)
        {
            UserToUserPreferencesMappings.ForEach(usertoUserPreferenceMapping =>
            {
                multipleUserToUserPreferencesDefinition.UserToUserPreferencesMappings.Add((UserToUserPreferencesMappingDefinition)usertoUserPreferenceMapping.Clone());
            });
        }
        return multipleUserToUserPreferencesDefinition;
    }

    #endregion
    
    #region IPropertyBag Implementation

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return new PropertyType[]
        {
            PropertyType.UserToUserPreferenceMappingDefinitions,
        };
    }


    /// <summary>
    /// Base initialization runs before the empty list is installed, so the list is set last.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
        CreateCollections();
    }

    #endregion

    private void CreateCollections()
    {
        UserToUserPreferencesMappings = new List<UserToUserPreferencesMappingDefinition>();
    }
}
