/*
 * Wraps a list of UserPreferenceDefinition entries as a message body, stored in the property bag
 * under PropertyType.UserPreferenceDefinition. Both constructors and the Initialize hook call
 * CreateCollections to install an empty list. UserPreferenceSpecified, HasData and Clone read that
 * list without a null check. An empty list counts as no data, and the JSON property reports it as
 * null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.UserPreferenceResourceRepresentation;

[DataContract(Name = "MultipleUserPreferences")]
[XmlType(TypeName = "MultipleUserPreferences")]
public partial class MultipleUserPreferencesDefinition : PropertyValueObjectBase , ICommuniqueBody
{
    #region Construction

    /// <summary>
    /// Chains to the dictionary constructor with null, so the empty list is created in one place.
    /// </summary>
    public MultipleUserPreferencesDefinition():this(null)
    {
    }

    public MultipleUserPreferencesDefinition(PropertyValueDictionary values)
        : base(values)
    {
        CreateCollections();
    }

    #endregion

    #region Properties


    [XmlArray]
    [XmlArrayItem(ElementName = "UserPreference")]
    public List<UserPreferenceDefinition> UserPreferences
    {
        get { return GetValue<List<UserPreferenceDefinition>>(PropertyType.UserPreferenceDefinition); }
        set { UpdateValue(PropertyType.UserPreferenceDefinition, value); }
    }

    [XmlIgnore]
    public bool UserPreferenceSpecified
    {
        // Relies on the list created by CreateCollections. A Count of zero makes the JSON property
        // null and leaves HasData to base.HasData.
        get { return UserPreferences.Count > 0; }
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
        set { UserPreferences = value ?? new List<UserPreferenceDefinition>(); }
    }

    #endregion

    #region IValueCompare Implementation

    public override bool HasData
    {
        get { return base.HasData || UserPreferenceSpecified; }
    }

    #endregion

    #region IClonable Implementation

    /// <summary>
    /// Starts from a fresh instance, whose constructor already holds an empty list, and appends a
    /// clone of each entry in order. Two entries in the source give two separately cloned entries
    /// in the copy.
    /// </summary>
    public override object Clone()
    {
        MultipleUserPreferencesDefinition multipleUserPreferencesDefinition = new MultipleUserPreferencesDefinition();
        UserPreferences.ForEach(UserPreferenceDefinitions =>
        {
            multipleUserPreferencesDefinition.UserPreferences.Add((UserPreferenceDefinition)UserPreferenceDefinitions.Clone());
        });
        return multipleUserPreferencesDefinition;
    }

    #endregion
    
    #region IPropertyBag Implementation

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return new PropertyType[]
        {
            PropertyType.UserPreferenceDefinition,
        };
    }


    /// <summary>
    /// Runs the base initialization first and then installs the empty list, so the list is set
    /// after whatever the base does.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
        CreateCollections();
    }

    #endregion

    private void CreateCollections()
    {
        UserPreferences = new List<UserPreferenceDefinition>();
    }
}
