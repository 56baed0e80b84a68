/*
 * Carries the criteria of a user search: an optional Directory, a search string, and three
 * optional flags that choose whether display names, login IDs or e-mail addresses are matched.
 * Every value lives in the inherited property bag under its PropertyType key, and
 * GetAllowablePropertyTypes lists the five keys this type accepts. Each public value has
 * companions for the two serializers. XmlSerializer reads the ...Specified properties to decide
 * what to write. The DataContract JSON path reads the ...ForJson... properties, which return null
 * for unspecified values so that EmitDefaultValue = false drops them. HasData and Clone are built
 * from the same checks and values.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.UserResourceRepresentation;

[DataContract(Name = "UserSearchParameters")]
[XmlType(TypeName = "UserSearchParameters")]
public partial class UserSearchParameters : PropertyValueObjectBase
{
    #region Construction

    public UserSearchParameters()
    {
    }

    public UserSearchParameters(PropertyValueDictionary values)
        : base(values)
    {
    }

    /// <summary>
    /// Assigns through the property setters, so each argument is stored with UpdateValue under its
    /// own key; Clone builds its copies through this constructor.
    /// </summary>
    public UserSearchParameters(
        Directory? directory,
        string? searchString,
        bool? isDisplayNameSearch,
        bool? isLoginIdSearch,
        bool? isEmailAddressSearch
        )
    {
        Directory = directory;             
        SearchString = searchString;             
        IsDisplayNameSearch = isDisplayNameSearch;             
        IsLoginIdSearch = isLoginIdSearch;             
        IsEmailAddressSearch = isEmailAddressSearch;
    }

    #endregion

    #region Properties

    [XmlElement]
    public Directory? Directory 
    {
        get { return GetValue<Directory?>(PropertyType.Directory); }
        set { UpdateValue(PropertyType.Directory, value); }
    }

    /// <summary>
    /// XmlSerializer's Specified pattern: Directory is written only when this returns true, which
    /// is whenever it is not null.
    /// </summary>
    [XmlIgnore]
    public bool DirectorySpecified
    {
        get { return Directory != null; }
    }

    [XmlIgnore]
    [DataMember(Name= "Directory", EmitDefaultValue = false)]
    public Directory? DirectoryForJsonSerialization
    {
        get
        {
            if (DirectorySpecified)
            {
                return Directory;
            }
            return null;
        }
        set { Directory = value; }
    }

    [XmlAttribute(AttributeName = "SearchString")]
    public string? SearchString
    {
        get { return GetValue<string?>(PropertyType.SearchString); }
        set { UpdateValue(PropertyType.SearchString, value); }
    }

    /// <summary>
    /// Empty counts as absent. With SearchString = "" this is false, so no SearchString attribute
    /// is written to XML, and the JSON property below returns null and is omitted.
    /// </summary>
    [XmlIgnore]
    public bool SearchStringSpecified
    {
        get { return !string.IsNullOrEmpty(SearchString); }
    }

    [XmlIgnore]
    [DataMember(Name = "SearchString", EmitDefaultValue = false)]
    public string? SearchStringForJsonSerializer
    {
        get
        {
            if (SearchStringSpecified)
            {
                return SearchString;
            }
            return null;
        }
        set
        {
            SearchString = value;
        }
    }

    /// <summary>
    /// JSON carries the nullable flag directly under its own name. XML ignores it and goes through
    /// the non-nullable proxy below, because XmlSerializer cannot write a Nullable&lt;bool&gt; as
    /// an attribute.
    /// </summary>
    [XmlIgnore]
    [DataMember(EmitDefaultValue = false)]
    public bool? IsDisplayNameSearch
    {
        get { return GetValue<bool?>(PropertyType.IsDisplayNameSearch); }
        set { UpdateValue(PropertyType.IsDisplayNameSearch, value); }
    }

    [XmlAttribute(AttributeName = "IsDisplayNameSearch")]
    public bool IsDisplayNameSearchForXmlSerializer
    {
        // The null-forgiving .Value throws when the flag is null, so this getter is read only when
        // IsDisplayNameSearchForXmlSerializerSpecified is true, which is the condition
        // XmlSerializer checks before writing it.
        get { return IsDisplayNameSearch!.Value; }
        set { IsDisplayNameSearch = value; }
    }

    [XmlIgnore]
    public bool IsDisplayNameSearchForXmlSerializerSpecified
    {
        // Unlike the string checks, false counts as specified. IsDisplayNameSearch = false writes
        // IsDisplayNameSearch="false" and makes HasData true; only null leaves the attribute out.
        get { return IsDisplayNameSearch.HasValue; }
    }

    [XmlIgnore]
    [DataMember(EmitDefaultValue = false)]
    public bool? IsLoginIdSearch
    {
        get { return GetValue<bool?>(PropertyType.IsLoginIdSearch); }
        set { UpdateValue(PropertyType.IsLoginIdSearch, value); }
    }

    [XmlAttribute(AttributeName = "IsLoginIdSearch")]
    public bool IsLoginIdSearchForXmlSerializer
    {
        get { return IsLoginIdSearch!.Value; }
        set { IsLoginIdSearch = value; }
    }

    [XmlIgnore]
    public bool IsLoginIdSearchForXmlSerializerSpecified
    {
        get { return IsLoginIdSearch.HasValue; }
    }

    [XmlIgnore]
    [DataMember(EmitDefaultValue = false)]
    public bool? IsEmailAddressSearch
    {
        get { return GetValue<bool?>(PropertyType.IsEmailAddressSearch); }
        set { UpdateValue(PropertyType.IsEmailAddressSearch, value); }
    }

    [XmlAttribute(AttributeName = "IsEmailAddressSearch")]
    public bool IsEmailAddressSearchForXmlSerializer
    {
        get { return IsEmailAddressSearch!.Value; }
        set { IsEmailAddressSearch = value; }
    }

    [XmlIgnore]
    public bool IsEmailAddressSearchForXmlSerializerSpecified
    {
        get { return IsEmailAddressSearch.HasValue; }
    }

    #endregion
    
    #region IValueCompare Implementation

    /// <summary>
    /// True as soon as any single criterion is present, for example only IsLoginIdSearch = true. A
    /// Directory with no data of its own still counts, because DirectorySpecified tests only for
    /// null.
    /// </summary>
    public override bool HasData
    {
        get
        {
            return base.HasData || 
                   DirectorySpecified || 
                   SearchStringSpecified || 
                   IsDisplayNameSearchForXmlSerializerSpecified || 
                   IsLoginIdSearchForXmlSerializerSpecified || 
                   IsEmailAddressSearchForXmlSerializerSpecified
                ;
        }
    }

    #endregion

    #region IClonable Implementation

    /// <summary>
    /// Directory is copied through its own Clone when non-null; the three nullable flags are value
    /// types and are passed as they are.
    /// </summary>
    public override object Clone()
    {
        return new UserSearchParameters(
            Directory==null?null:(Directory)Directory.Clone(),             
            SearchString==null?null:(string)SearchString.Clone(),             
            IsDisplayNameSearch,            
            IsLoginIdSearch,            
            IsEmailAddressSearch            
            );
    }

    #endregion
    
    #region IPropertyBag Implementation

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return new PropertyType[]
        {
            PropertyType.Directory,
            PropertyType.SearchString,
            PropertyType.IsDisplayNameSearch,
            PropertyType.IsLoginIdSearch,
            PropertyType.IsEmailAddressSearch,
        };
    }

    #endregion
}
