/*
 * Holds one user record as values stored under PropertyType keys, read and written through the
 * inherited GetValue and UpdateValue, so each public property is a view over that shared store
 * rather than a field of its own. Most values have up to three faces: the typed property, an
 * XmlSerializer form with a matching Specified flag, and a DataContract form that returns null
 * when the value is empty so EmitDefaultValue = false drops it. Enum values travel as integration
 * strings. Nullable flags get non-nullable XML wrappers, each guarded by its Specified flag.
 * Constructors and Initialize put empty lists in place, and Clone relies on those lists before
 * filling them with copies.
 */
using System.Xml.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.GraphicalRegionResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.ProjectResourceRepresentation;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.UserResourceRepresentation;

/// <summary>
/// Serialized under the name "User" in both XML and DataContract form; it adds profile, credential,
/// role, status and association values to the id, login id and href inherited from
/// UserHyperReference.
/// </summary>
[XmlType(TypeName = "User")]
[DataContractAttribute(Name = "User")]
public class UserDefinition : UserHyperReference
{
   public UserDefinition()
   {
   }

   /// <summary>
   /// Builds from a value dictionary through the base class, then assigns fresh empty lists to
   /// AssociatedArea, AssociatedSystems, AssociatedGraphicalRegion, AssociatedApplicationGuid and
   /// Features where the dictionary supplied none.
   /// </summary>
   public UserDefinition(PropertyValueDictionary values) : base(values)
   {
      AssociatedArea ??= [];
      AssociatedSystems ??= [];
      AssociatedGraphicalRegion ??= [];
      AssociatedApplicationGuid ??= [];
      Features ??= [];
   }

   /// <summary>
   /// Forwards to the full constructor with null in the encryptedPassword position, so
   /// EncryptedPassword stays unset and EncryptedPasswordSpecified is false.
   /// </summary>
   public UserDefinition(int? id,
      string loginId,
      string href,
      ProjectHyperReference project,
      string firstName,
      string lastName,
      string password,
      string passcode,
      string emailAddress,
      UserRoleType? userRole,
      ApplicationIds? accessibleApplications,
      bool? isActive,
      bool? promptToChangePassword,
      bool? promptToChangePasscode,
      string contextName,
      ContextType? contextType) :
      this(id,
         loginId,
         href,
         project,
         firstName,
         lastName,
         password,
         null,
         passcode,
         emailAddress,
         userRole,
         accessibleApplications,
         isActive,
         promptToChangePassword,
         promptToChangePasscode,
         contextName,
         contextType)
   {
   }

   public UserDefinition(int? id,
      string loginId,
      string href,
      ProjectHyperReference project,
      string firstName,
      string lastName,
      string password,
      string encryptedPassword,
      string passcode,
      string emailAddress,
      UserRoleType? userRole,
      ApplicationIds? accessibleApplications,
      bool? isActive,
      bool? promptToChangePassword,
      bool? promptToChangePasscode,
      string contextName,
      ContextType? contextType) :
      base(id, loginId, href)
   {
      // Every assignment goes through a setter and so through UpdateValue; a null argument is
      // stored exactly as a setter call with null would be.
      Project = project;
      FirstName = firstName;
      LastName = lastName;
      Password = password;
      EncryptedPassword = encryptedPassword;
      Passcode = passcode;
      EmailAddress = emailAddress;
      UserRole = userRole;
      AccessibleApplications = accessibleApplications;
      IsActive = isActive;
      PromptToChangePassword = promptToChangePassword;
      PromptToChangePasscode = promptToChangePasscode;
      ContextName = contextName;
      ContextType = contextType;
      // Lists are created after the scalar values; Clone depends on these empty lists already
      // existing so it can Add into them instead of assigning new ones.
      CreateCollections();
   }

   [XmlElement]
   public ProjectHyperReference Project
   {
      get => GetValue<ProjectHyperReference>(PropertyType.Project);
      set => UpdateValue(PropertyType.Project, value);
   }

   /// <summary>
   /// XmlSerializer reads a bool named after a member plus "Specified" to decide whether to write
   /// that member; Project is written only when it exists and its own HasData reports content, so
   /// an empty reference produces no element.
   /// </summary>
   [XmlIgnore]
   public bool ProjectSpecified =>
      Project != null
      && Project.HasData;

   /// <summary>
   /// JSON serializer does not respect XmlIgnore, so this API gives a way to hide the attribute from JSON serialization.
   /// </summary>
   [XmlIgnore]
   [DataMember(Name = "Project", EmitDefaultValue = false)]
   public ProjectHyperReference ProjectForJsonSerializer
   {
      // Returning null when nothing is specified lets EmitDefaultValue = false omit the member;
      // the setter writes straight through, so a JSON null clears Project.
      get => ProjectSpecified
         ? Project
         : null;
      set => Project = value;
   }

   [XmlElement]
   public string FirstName
   {
      get => GetValue<string>(PropertyType.FirstName);
      set => UpdateValue(PropertyType.FirstName, value);
   }

   /// <summary>
   /// Null and "" both count as absent, so FirstName = "" is left out of XML here and, through the
   /// JSON form below, out of JSON too.
   /// </summary>
   [XmlIgnore]
   public bool FirstNameSpecified =>
      !string.IsNullOrEmpty(FirstName);

   /// <summary>
   /// JSON serializer does not respect XmlIgnore, so this API gives a way to hide the attribute from JSON serialization.
   /// </summary>
   [XmlIgnore]
   [DataMember(Name = "FirstName", EmitDefaultValue = false)]
   public string FirstNameForJsonSerializer
   {
      // Maps "" to null, because EmitDefaultValue = false only omits null and would otherwise
      // write an empty string.
      get => FirstNameSpecified
         ? FirstName
         : null;
      set => FirstName = value;
   }

   [XmlElement]
   public string LastName
   {
      get => GetValue<string>(PropertyType.LastName);
      set => UpdateValue(PropertyType.LastName, value);
   }

   [XmlIgnore]
   public bool LastNameSpecified =>
      !string.IsNullOrEmpty(LastName);

   /// <summary>
   /// JSON serializer does not respect XmlIgnore, so this API gives a way to hide the attribute from JSON serialization.
   /// </summary>
   [XmlIgnore]
   [DataMember(Name = "LastName", EmitDefaultValue = false)]
   public string LastNameForJsonSerializer
   {
      get => LastNameSpecified
         ? LastName
         : null;
      set => LastName = value;
   }

   [XmlElement]
   public string Password
   {
      get => GetValue<string>(PropertyType.Password);
      set => UpdateValue(PropertyType.Password, value);
   }

   [XmlIgnore]
   public bool PasswordSpecified =>
      !string.IsNullOrEmpty(Password);

   /// <summary>
   /// JSON serializer does not respect XmlIgnore, so this API gives a way to hide the attribute from JSON serialization.
   /// </summary>
   [XmlIgnore]
   [DataMember(Name = "Password", EmitDefaultValue = false)]
   public string PasswordForJsonSerializer
   {
      get => PasswordSpecified
         ? Password
         : null;
      set => Password = value;
   }

   /// <summary>
   /// Kept under its own key, independent of Password; either, both or neither may be present and
   /// emitted.
   /// </summary>
   [XmlElement]
   public string EncryptedPassword
   {
      get => GetValue<string>(PropertyType.EncryptedPassword);
      set => UpdateValue(PropertyType.EncryptedPassword, value);
   }

   [XmlIgnore]
   public bool EncryptedPasswordSpecified =>
      !string.IsNullOrEmpty(EncryptedPassword);

   /// <summary>
   /// JSON serializer does not respect XmlIgnore, so this API gives a way to hide the attribute from JSON serialization.
   /// </summary>
   [XmlIgnore]
   [DataMember(Name = "EncryptedPassword", EmitDefaultValue = false)]
   public string EncryptedPasswordForJsonSerializer
   {
      get => EncryptedPasswordSpecified
         ? EncryptedPassword
         : null;
      set => EncryptedPassword = value;
   }

   [XmlElement]
   public string Passcode
   {
      get => GetValue<string>(PropertyType.Passcode);
      set => UpdateValue(PropertyType.Passcode, value);
   }

   [XmlIgnore]
   public bool PasscodeSpecified =>
      !string.IsNullOrEmpty(Passcode);

   /// <summary>
   /// JSON serializer does not respect XmlIgnore, so this API gives a way to hide the attribute from JSON serialization.
   /// </summary>
   [XmlIgnore]
   [DataMember(Name = "Passcode", EmitDefaultValue = false)]
   public string PasscodeForJsonSerializer
   {
      get => PasscodeSpecified
         ? Passcode
         : null;
      set => Passcode = value;
   }

   [XmlElement]
   public string EmailAddress
   {
      get => GetValue<string>(PropertyType.EmailAddress);
      set => UpdateValue(PropertyType.EmailAddress, value);
   }

   [XmlIgnore]
   public bool EmailAddressSpecified =>
      !string.IsNullOrEmpty(EmailAddress);

   /// <summary>
   /// JSON serializer does not respect XmlIgnore, so this API gives a way to hide the attribute from JSON serialization.
   /// </summary>
   [XmlIgnore]
   [DataMember(Name = "EmailAddress", EmitDefaultValue = false)]
   public string EmailAddressForJsonSerializer
   {
      get => EmailAddressSpecified
         ? EmailAddress
         : null;
      set => EmailAddress = value;
   }

   /// <summary>
   /// The typed role is hidden from both serializers, since it carries XmlIgnore and no DataMember;
   /// only the string form below is written, under the name "UserRole".
   /// </summary>
   [XmlIgnore]
   public UserRoleType? UserRole
   {
      get => GetValue<UserRoleType?>(PropertyType.UserRole);
      set => UpdateValue(PropertyType.UserRole, value);
   }

   [XmlElement(ElementName = "UserRole")]
   [DataMember(Name = "UserRole", EmitDefaultValue = false)]
   public string UserRoleForSerialization
   {
      // Converts the enum with ToIntegrationString; with no role set it returns null, so neither
      // XML nor JSON gets a UserRole entry.
      get => UserRole.HasValue
         ? UserRole.Value.ToIntegrationString()
         : null;
      set
      {
         // Null or "" clears the role instead of being parsed; any other text goes to
         // ParseIntegrationString, and how unknown text is handled depends on that helper.
         if (string.IsNullOrEmpty(value))
         {
            UserRole = null;
         }
         else
         {
            UserRole = value.ParseIntegrationString<UserRoleType>();
         }
      }
   }

   [XmlIgnore]
   public ApplicationIds? AccessibleApplications
   {
      get => GetValue<ApplicationIds?>(PropertyType.AccessibleApplications);
      set => UpdateValue(PropertyType.AccessibleApplications, value);
   }

   [XmlElement(ElementName = "AccessibleApplications")]
   [DataMember(Name = "AccessibleApplications", EmitDefaultValue = false)]
   public string AccessibleApplicationsForSerialization
   {
      get => AccessibleApplications.HasValue
         ? AccessibleApplications.Value.ToIntegrationString()
         : null;
      set
      {
         if (string.IsNullOrEmpty(value))
         {
            AccessibleApplications = null;
         }
         else
         {
            // Uses the dedicated ApplicationIdsExtensions parser, not the generic
            // ParseIntegrationString used for roles and context types.
            AccessibleApplications = ApplicationIdsExtensions.ParseApplicationIdsIntegrationString(value);
         }
      }
   }

   /// <summary>
   /// The nullable flag itself is the JSON member, because EmitDefaultValue = false already omits
   /// null; XmlSerializer uses the non-nullable wrapper below instead.
   /// </summary>
   [XmlIgnore]
   [DataMember(EmitDefaultValue = false)]
   public bool? IsActive
   {
      get => GetValue<bool?>(PropertyType.IsActive);
      set => UpdateValue(PropertyType.IsActive, value);
   }

   [XmlElement(ElementName = "IsActive")]
   public bool IsActiveForXmlSerializer
   {
      // Reading .Value throws when IsActive is null, so this getter may only run while
      // IsActiveForXmlSerializerSpecified is true, which XmlSerializer checks before writing the
      // element.
      get => IsActive.Value;
      set => IsActive = value;
   }

   [XmlIgnore]
   public bool IsActiveForXmlSerializerSpecified =>
      IsActive != null;

   [XmlIgnore]
   [DataMember(EmitDefaultValue = false)]
   public bool? PromptToChangePassword
   {
      get => GetValue<bool?>(PropertyType.PromptToChangePassword);
      set => UpdateValue(PropertyType.PromptToChangePassword, value);
   }

   [XmlElement(ElementName = "PromptToChangePassword")]
   public bool PromptToChangePasswordForXmlSerializer
   {
      // Same guard as IsActive: read only while PromptToChangePasswordForXmlSerializerSpecified is
      // true.
      get => PromptToChangePassword.Value;
      set => PromptToChangePassword = value;
   }

   [XmlIgnore]
   public bool PromptToChangePasswordForXmlSerializerSpecified =>
      PromptToChangePassword != null;

   [XmlIgnore]
   [DataMember(EmitDefaultValue = false)]
   public bool? PromptToChangePasscode
   {
      get => GetValue<bool?>(PropertyType.PromptToChangePasscode);
      set => UpdateValue(PropertyType.PromptToChangePasscode, value);
   }

   [XmlElement(ElementName = "PromptToChangePasscode")]
   public bool PromptToChangePasscodeForXmlSerializer
   {
      // Same guard: read only while PromptToChangePasscodeForXmlSerializerSpecified is true.
      get => PromptToChangePasscode.Value;
      set => PromptToChangePasscode = value;
   }

   [XmlIgnore]
   public bool PromptToChangePasscodeForXmlSerializerSpecified =>
      PromptToChangePasscode != null;

   [XmlElement]
   public string ContextName
   {
      get => GetValue<string>(PropertyType.ContextName);
      set => UpdateValue(PropertyType.ContextName, value);
   }

   [XmlIgnore]
   public bool ContextNameSpecified =>
      !string.IsNullOrEmpty(ContextName);

   /// <summary>
   /// JSON serializer does not respect XmlIgnore, so this API gives a way to hide the attribute from JSON serialization.
   /// </summary>
   [XmlIgnore]
   [DataMember(Name = "ContextName", EmitDefaultValue = false)]
   public string ContextNameForJsonSerializer
   {
      get => ContextNameSpecified
         ? ContextName
         : null;
      set => ContextName = value;
   }

   [XmlIgnore]
   public ContextType? ContextType
   {
      get => GetValue<ContextType?>(PropertyType.ContextType);
      set => UpdateValue(PropertyType.ContextType, value);
   }

   [XmlElement(ElementName = "ContextType")]
   [DataMember(Name = "ContextType", EmitDefaultValue = false)]
   public string ContextTypeForSerialization
   {
      // Follows the UserRole pattern: the typed ContextType is hidden, and this string form is
      // written or omitted according to whether a value is set.
      get => ContextType.HasValue
         ? ContextType.Value.ToIntegrationString()
         : null;
      set
      {
         if (string.IsNullOrEmpty(value))
         {
            ContextType = null;
         }
         else
         {
            ContextType = value.ParseIntegrationString<ContextType>();
         }
      }
   }
   
   /// <summary>
   /// Written as an AssociatedArea wrapper element holding one Area element per entry.
   /// </summary>
   [XmlArray]
   [XmlArrayItem(ElementName = "Area")]
   public List<AreaHyperReference> AssociatedArea
   {
      get => GetValue<List<AreaHyperReference>>(PropertyType.AssociatedArea);
      set => UpdateValue(PropertyType.AssociatedArea, value);
   }

   /// <summary>
   /// The property pattern also accepts a null list, as do the other list flags, so a list set to
   /// null reads as empty.
   /// </summary>
   [XmlIgnore]
   public bool AssociatedAreaSpecified =>
      AssociatedArea is { Count: > 0 };

   /// <summary>
   /// JSON serializer does not respect XmlIgnore, so this API gives a way to hide the attribute from JSON serialization.
   /// </summary>
   [XmlIgnore]
   [DataMember(Name = "AssociatedArea", EmitDefaultValue = false)]
   public List<AreaHyperReference> AssociatedAreaForJsonSerialization
   {
      get => AssociatedAreaSpecified
         ? AssociatedArea
         : null;
      set => AssociatedArea = value;
   }

   /// <summary>
   /// Also holds AreaHyperReference items, but each is written as a System element.
   /// </summary>
   [XmlArray]
   [XmlArrayItem(ElementName = "System")]
   public List<AreaHyperReference> AssociatedSystems
   {
      get => GetValue<List<AreaHyperReference>>(PropertyType.AssociatedSystems);
      set => UpdateValue(PropertyType.AssociatedSystems, value);
   }

   [XmlIgnore]
   public bool AssociatedSystemsSpecified =>
      AssociatedSystems is { Count: > 0 };

   /// <summary>
   /// JSON serializer does not respect XmlIgnore, so this API gives a way to hide the attribute from JSON serialization.
   /// </summary>
   [XmlIgnore]
   [DataMember(Name = "AssociatedSystems", EmitDefaultValue = false)]
   public List<AreaHyperReference> AssociatedSystemsForJsonSerialization
   {
      // An empty list maps to null, so JSON omits the member instead of writing an empty array.
      get => AssociatedSystemsSpecified
         ? AssociatedSystems
         : null;
      set => AssociatedSystems = value;
   }

   [XmlArray]
   [XmlArrayItem(ElementName = "GraphicalRegion")]
   public List<GraphicalRegionHyperReference> AssociatedGraphicalRegion
   {
      get => GetValue<List<GraphicalRegionHyperReference>>(PropertyType.AssociatedGraphicalRegion);
      set => UpdateValue(PropertyType.AssociatedGraphicalRegion, value);
   }

   [XmlIgnore]
   public bool AssociatedGraphicalRegionSpecified =>
      AssociatedGraphicalRegion is { Count: > 0 };

   /// <summary>
   /// JSON serializer does not respect XmlIgnore, so this API gives a way to hide the attribute from JSON serialization.
   /// </summary>
   [XmlIgnore]
   [DataMember(Name = "AssociatedGraphicalRegion", EmitDefaultValue = false)]
   public List<GraphicalRegionHyperReference> AssociatedGraphicalRegionForJsonSerialization
   {
      get => AssociatedGraphicalRegionSpecified
         ? AssociatedGraphicalRegion
         : null;
      set => AssociatedGraphicalRegion = value;
   }

   /// <summary>
   /// Holds plain enum values, each written as a Features element.
   /// </summary>
   [XmlArray]
   [XmlArrayItem(ElementName = "Features")]
   public List<FeatureType> Features
   {
      get => GetValue<List<FeatureType>>(PropertyType.Features);
      set => UpdateValue(PropertyType.Features, value);
   }

   [XmlIgnore]
   public bool FeaturesSpecified => Features is { Count: > 0 };

   /// <summary>
   /// JSON serializer does not respect XmlIgnore, so this API gives a way to hide the attribute from JSON serialization.
   /// </summary>
   [XmlIgnore]
   [DataMember(Name = "Features", EmitDefaultValue = false)]
   public List<FeatureType> FeaturesForJsonSerialization
   {
      get => FeaturesSpecified
         ? Features
         : null;
      set => Features = value;
   }

   /// <summary>
   /// Holds plain strings, each written as an ApplicationGuid element.
   /// </summary>
   [XmlArray]
   [XmlArrayItem(ElementName = "ApplicationGuid")]
   public List<string> AssociatedApplicationGuid
   {
      get => GetValue<List<string>>(PropertyType.AssociatedApplicationGuid);
      set => UpdateValue(PropertyType.AssociatedApplicationGuid, value);
   }

   [XmlIgnore]
   public bool AssociatedApplicationGuidSpecified =>
      AssociatedApplicationGuid is { Count: > 0 };

   /// <summary>
   /// JSON serializer does not respect XmlIgnore, so this API gives a way to hide the attribute from JSON serialization.
   /// </summary>
   [XmlIgnore]
   [DataMember(Name = "AssociatedApplicationGuid", EmitDefaultValue = false)]
   public List<string> AssociatedApplicationGuidForJsonSerialization
   {
      get => AssociatedApplicationGuidSpecified
         ? AssociatedApplicationGuid
         : null;
      set => AssociatedApplicationGuid = value;
   }

   /// <summary>
   /// True as soon as any single value is present: strings must be non-empty, lists non-empty, and
   /// enums and flags only non-null. For example, a user whose only value is IsActive = false still
   /// has data, because false is a value.
   /// </summary>
   public override bool HasData =>
      base.HasData
      || ProjectSpecified
      || FirstNameSpecified
      || LastNameSpecified
      || PasswordSpecified
      || EncryptedPasswordSpecified
      || PasscodeSpecified
      || EmailAddressSpecified
      || UserRole.HasValue
      || AccessibleApplications.HasValue
      || IsActive.HasValue
      || FeaturesSpecified
      || PromptToChangePasswordForXmlSerializerSpecified
      || PromptToChangePasscodeForXmlSerializerSpecified
      || ContextNameSpecified
      || ContextType != null
      || AssociatedAreaSpecified
      || AssociatedSystemsSpecified
      || AssociatedGraphicalRegionSpecified
      || AssociatedApplicationGuidSpecified;

   /// <summary>
   /// Creates a new instance through the full constructor, which also gives it empty lists, then
   /// copies list contents into those lists so the copy and the source share no list. For example,
   /// a source with two associated areas yields a copy holding two separately cloned
   /// AreaHyperReference objects.
   /// </summary>
   public override object Clone()
   {
      var userDefinition = new UserDefinition(
         Id,
         LoginId == null ? null : (string)LoginId.Clone(),
         Href == null ? null : (string)Href.Clone(),
         Project == null ? null : (ProjectHyperReference)Project.Clone(),
         FirstName == null ? null : (string)FirstName.Clone(),
         LastName == null ? null : (string)LastName.Clone(),
         Password == null ? null : (string)Password.Clone(),
         EncryptedPassword == null ? null : (string)EncryptedPassword.Clone(),
         Passcode == null ? null : (string)Passcode.Clone(),
         EmailAddress == null ? null : (string)EmailAddress.Clone(),
         UserRole,
         AccessibleApplications,
         IsActive,
         PromptToChangePassword,
         PromptToChangePasscode,
         ContextName == null ? null : (string)ContextName.Clone(),
         ContextType);

      // Feature entries are enum values, so adding them directly already copies them.
      Features?.ForEach(featureType => userDefinition.Features.Add(featureType));

      // Skipped when the area list is null or empty.
      if (AssociatedArea is {Count: > 0})
      {
         AssociatedArea.ForEach(areaHyperReference =>
            userDefinition.AssociatedArea.Add((AreaHyperReference)areaHyperReference.Clone()));
      }

      // Each system and graphical region reference is cloned one by one instead of being shared.
      AssociatedSystems?.ForEach(system =>
         userDefinition.AssociatedSystems.Add((AreaHyperReference)system.Clone()));

      AssociatedGraphicalRegion?.ForEach(graphicalRegionHyperReference =>
         userDefinition.AssociatedGraphicalRegion.Add((GraphicalRegionHyperReference)graphicalRegionHyperReference.Clone()));

      AssociatedApplicationGuid?.ForEach(application =>
         userDefinition.AssociatedApplicationGuid.Add((string)application.Clone()));

      return userDefinition;
   }

   /// <summary>
   /// Adds every user key to the keys the base type allows, with the base keys first; a key missing
   /// from this list is not among those this type declares.
   /// </summary>
   protected override IEnumerable<PropertyType> GetAllowablePropertyTypes() =>
      base.GetAllowablePropertyTypes()
         .Concat(
         [
            PropertyType.Project,
            PropertyType.FirstName,
            PropertyType.LastName,
            PropertyType.Password,
            PropertyType.EncryptedPassword,
            PropertyType.Passcode,
            PropertyType.EmailAddress,
            PropertyType.UserRole,
            PropertyType.AccessibleApplications,
            PropertyType.Features,
            PropertyType.IsActive,
            PropertyType.PromptToChangePassword,
            PropertyType.PromptToChangePasscode,
            PropertyType.ContextName,
            PropertyType.ContextType,
            PropertyType.AssociatedArea,
            PropertyType.AssociatedSystems,
            PropertyType.AssociatedGraphicalRegion,
            PropertyType.AssociatedApplicationGuid,
            PropertyType.CurrentApplication
         ]);

   /// <summary>
   /// Runs base initialization first, then recreates the five lists empty so the properties whose
   /// flags read Count find a list.
   /// </summary>
   protected override void Initialize()
   {
      base.Initialize();
      CreateCollections();
   }

   /// <summary>
   /// The lists are assigned through their setters, so they live in the keyed value store like
   /// every other property.
   /// </summary>
   private void CreateCollections()
   {
      AssociatedArea = [];
      AssociatedSystems = [];
      AssociatedGraphicalRegion = [];
      AssociatedApplicationGuid = [];
      Features = [];
   }
}
