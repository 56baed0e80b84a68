/*
 * Wraps a single UserPreferenceDefinition as a message body, stored in the property bag under
 * PropertyType.UserPreferenceDefinition. A wrapped preference counts as specified only when it is
 * non-null and reports HasData itself. That one check drives the XML output, the JSON property and
 * this object's HasData.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.UserPreferenceResourceRepresentation;

[DataContract(Name = "OneUserPreference")]
[XmlType(TypeName = "OneUserPreference")]
public partial class OneUserPreferenceDefinition : PropertyValueObjectBase, ICommuniqueBody
{
    public OneUserPreferenceDefinition()
    {
    }
    public OneUserPreferenceDefinition( PropertyValueDictionary values)
        : base(values)
    {
    }

    public OneUserPreferenceDefinition( UserPreferenceDefinition? userPreferenceDefinition )
    {
        UserPreference = userPreferenceDefinition;
    }

    #region Properties

    [XmlElement]
    public UserPreferenceDefinition? UserPreference 
    {
        get { return GetValue<UserPreferenceDefinition?>(PropertyType.UserPreferenceDefinition); }
        set { UpdateValue(PropertyType.UserPreferenceDefinition, value); }
    }

    [XmlIgnore]
    public bool UserPreferenceSpecified
    {
        // A preference whose own HasData is false is treated like null. It is not written to XML,
        // the JSON getter returns null, and HasData falls back to base.HasData.
        get { return UserPreference is not null && UserPreference.HasData; }
    }

    [XmlIgnore]
    [DataMember(Name= "UserPreference", EmitDefaultValue = false)]
    public UserPreferenceDefinition? UserPreferenceForJsonSerializer
    {
        get
        {
            if (UserPreferenceSpecified)
            {
                return UserPreference;
            }
            return null;
        }
        set { UserPreference = value!; }
    }

    #endregion

    #region IValueCompare Implementation

    public override bool HasData
    {
        get 
        {
            return base.HasData ||
                   UserPreferenceSpecified
                ;
        }
    }

    #endregion

    #region IClonable Implementation

    /// <summary>
    /// Clones the wrapped preference whenever it is non-null, even one without data, and passes the
    /// copy to the single-argument constructor.
    /// </summary>
    public override object Clone()
    {
        return new OneUserPreferenceDefinition(
            UserPreference is not null?(UserPreferenceDefinition)UserPreference.Clone():null
            );  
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

    #endregion
}
