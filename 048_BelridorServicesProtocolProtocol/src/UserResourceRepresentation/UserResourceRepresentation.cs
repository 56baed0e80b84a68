/*
 * Wraps user search results, user definitions, directories, and user and directory commands as
 * protocol message bodies. Each body keeps its values in a property bag keyed by PropertyType.
 * Each wrapper exposes a typed property that reads and writes the bag. A public Specified flag
 * tells XmlSerializer to leave out a value that is null or empty, and a JSON twin property returns
 * null in that case, so DataContractSerializer with EmitDefaultValue = false leaves it out too.
 * HasData combines the base check with these flags, and Clone rebuilds each object from deep
 * copies of its nested values.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Belridor.Core.Utils;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.UserResourceRepresentation
{
    /// <summary>
    /// Holds a single UserSearchResult under the PropertyType.UserSearchResult key. The XML element
    /// name comes from the property name, and the JSON member name comes from the DataMember on its
    /// twin.
    /// </summary>
    [XmlType(TypeName = "OneUserSearchResult")]
    [DataContract(Name = "OneUserSearchResult")]
    public class OneUserSearchResult : PropertyValueObjectBase
    {
        public OneUserSearchResult()
        {
        }

        public OneUserSearchResult(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Stores the given result through the property setter, so it goes into the bag by the same
        /// path as any later assignment.
        /// </summary>
        public OneUserSearchResult(UserSearchResult userSearchResult)
        {
            UserSearchResult = userSearchResult;
        }

        [XmlElement]
        public UserSearchResult UserSearchResult
        {
            get
            {
                return GetValue<UserSearchResult>(PropertyType.UserSearchResult);
            }
            set
            {
                UpdateValue(PropertyType.UserSearchResult, value);
            }
        }

        /// <summary>
        /// XmlSerializer reads a public bool named after a member plus "Specified" to decide
        /// whether to write that member, and XmlIgnore keeps the flag itself out of the output. A
        /// null result, or one whose HasData is false, gives false, so an empty result element is
        /// never written.
        /// </summary>
        [XmlIgnore]
        public bool UserSearchResultSpecified
        {
            get
            {
                return UserSearchResult == null ? false : UserSearchResult.HasData;
            }
        }

        /// <summary>
        /// This is the JSON-only view of the same bag entry. Returning null when nothing is
        /// specified lets EmitDefaultValue = false drop the member, and the setter sends
        /// deserialized values back through the main property.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "UserSearchResult", EmitDefaultValue = false)]
        public UserSearchResult UserSearchResultForJsonSerializer
        {
            get
            {
                return UserSearchResultSpecified ? UserSearchResult : null;
            }
            set
            {
                this.UserSearchResult = value;
            }
        }

        /// <summary>
        /// True when the base reports data or the nested result has any. For example, a wrapper
        /// holding a result whose HasData is false reports only what the base reports.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return base.HasData
                    || UserSearchResultSpecified;
            }
        }

        /// <summary>
        /// Deep copy: the nested result is cloned rather than shared, and a null result stays null.
        /// </summary>
        public override object Clone()
        {
            return new OneUserSearchResult(UserSearchResult == null ? null : (UserSearchResult)UserSearchResult.Clone());
        }

        /// <summary>
        /// Names the one bag key this type reads and writes.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] { PropertyType.UserSearchResult };
        }
    }


    /// <summary>
    /// List body for search results, stored under PropertyType.UserSearchResults. XmlArrayItem
    /// writes each entry as a UserSearchResult element inside the array element.
    /// </summary>
    [XmlType(TypeName = "MultipleUserSearchResults")]
    [DataContract(Name = "MultipleUserSearchResults")]
    public class MultipleUserSearchResults : PropertyValueObjectBase, ICommuniqueBody
    {
        public MultipleUserSearchResults()
        {
        }

        public MultipleUserSearchResults(PropertyValueDictionary values)
            : base(values)
        {
            CreateCollections();
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "UserSearchResult")]
        public List<UserSearchResult> UserSearchResults
        {
            get
            {
                return GetValue<List<UserSearchResult>>(PropertyType.UserSearchResults);
            }
            set
            {
                UpdateValue(PropertyType.UserSearchResults, value);
            }
        }

        /// <summary>
        /// Reads Count directly, so it expects the list that CreateCollections assigns to be
        /// present. An empty list gives false, and the array is then omitted from XML.
        /// </summary>
        [XmlIgnore]
        public bool UserSearchResultsSpecified
        {
            get
            {
                return UserSearchResults.Count != 0;
            }
        }

        /// <summary>
        /// Returns null for an empty list, so DataContractSerializer, with EmitDefaultValue =
        /// false, leaves out the UserSearchResults member instead of writing an empty array.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "UserSearchResults", EmitDefaultValue = false)]
        public List<UserSearchResult> UserSearchResultsForJsonSerialization
        {
            get
            {
                return UserSearchResultsSpecified ? UserSearchResults : null;
            }
            set
            {
                this.UserSearchResults = value;
            }
        }

        /// <summary>
        /// For example, three results give true whatever the base says, while zero results leave
        /// the answer to the base.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return base.HasData
                    || UserSearchResultsSpecified;
            }
        }

        /// <summary>
        /// Starts from a fresh instance so the copy gets its own list, then adds a clone of each
        /// result in the same order. The source and the copy never share result objects.
        /// </summary>
        public override object Clone()
        {
            var obj = new MultipleUserSearchResults();

            UserSearchResults.ForEach(userSearchResult => obj.UserSearchResults.Add((UserSearchResult)userSearchResult.Clone()));

            return obj;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] { PropertyType.UserSearchResults };
        }

        /// <summary>
        /// Overrides the base initialization hook and adds the list after the base setup has run,
        /// so the typed property and the Specified flag have a list to work on.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            CreateCollections();
        }

        private void CreateCollections()
        {
            UserSearchResults = new List<UserSearchResult>();
        }
    }

    /// <summary>
    /// Command for user operations. The XML type name is UserCommand, while the JSON contract name
    /// is Command. It specializes CommandBase with the user command type, parameter type and
    /// parameter class, and adds an optional AddUserCommandParameters block.
    /// </summary>
    [XmlType(TypeName = "UserCommand")]
    [DataContract(Name = "Command")]
    public class UserCommand : CommandBase<UserCommandType, UserCommandParameterType, UserCommandParameter>
    {
        public UserCommand()
        {
        }

        public UserCommand(PropertyValueDictionary values)
            : base(values)
        {
        }

        public UserCommand(UserCommandType? commandType)
            : base(commandType)
        {
        }

        public UserCommand(UserCommandType? commandType, IEnumerable<UserCommandParameter> parameters)
            : base(commandType, parameters)
        {
        }

        [XmlElement]
        public AddUserCommandParameters AddUserCommandParameters
        {
            get
            {
                return GetValue<AddUserCommandParameters>(PropertyType.AddUserCommandParameters);
            }
            set
            {
                UpdateValue(PropertyType.AddUserCommandParameters, value);
            }
        }

        /// <summary>
        /// False for a null block or a block without data, so in both cases XmlSerializer omits the
        /// AddUserCommandParameters element.
        /// </summary>
        [XmlIgnore]
        public bool AddUserCommandParametersSpecified
        {
            get
            {
                return AddUserCommandParameters != null && AddUserCommandParameters.HasData;
            }
        }
        /// <summary>
        /// As with the other JSON twins, null here means the member is not emitted, and the setter
        /// writes through to the same bag entry.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "AddUserCommandParameters", EmitDefaultValue = false)]
        public AddUserCommandParameters AddUserCommandParametersForJsonSerializer
        {
            get
            {
                return AddUserCommandParametersSpecified ? AddUserCommandParameters : null;
            }
            set
            {
                this.AddUserCommandParameters = value;
            }
        }

        /// <summary>
        /// True once any parameter reports data; an empty Parameter list gives false.
        /// </summary>
        protected override bool AtLeastOneParameterHasValue()
        {
            return Parameter.Any(parameter => parameter.HasData);
        }

        /// <summary>
        /// Rebuilds the command from its type, then deep-clones each parameter into the new
        /// instance's Parameter list in the same order. It also clones the AddUserCommandParameters
        /// block, which stays null when the source has none.
        /// </summary>
        public override object Clone()
        {
            var obj = new UserCommand(CommandType);

            Parameter.ForEach(userCommandParameter => obj.Parameter.Add((UserCommandParameter)userCommandParameter.Clone()));

            obj.AddUserCommandParameters = AddUserCommandParameters != null ? (AddUserCommandParameters)AddUserCommandParameters.Clone() : null;

            return obj;
        }

        /// <summary>
        /// Delegates to the ToIntegrationString extension, and the parse override below uses
        /// ParseIntegrationString, so the text form of a command type is defined by those
        /// extensions.
        /// </summary>
        protected override string CommandTypeToIntegrationString(UserCommandType commandType)
        {
            return commandType.ToIntegrationString();
        }

        /// <summary>
        /// Returns the first parameter whose type matches, or null when none does. If several
        /// parameters share a type, the later ones are never returned.
        /// </summary>
        public override UserCommandParameter GetParameter(UserCommandParameterType parameterType)
        {
            return Parameter.Where(parameter => parameter.ParameterType == parameterType).FirstOrDefault();
        }

        protected override UserCommandType ParseCommandTypeIntegrationstring(string integrationString)
        {
            return integrationString.ParseIntegrationString<UserCommandType>();
        }

        /// <summary>
        /// Keeps every key the base command lists and appends
        /// PropertyType.AddUserCommandParameters, the key the extra block is stored under.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes()
                .Concat(new[] { 
                    PropertyType.AddUserCommandParameters
                });
        }
    }

    /// <summary>
    /// Message body holding one UserCommand under PropertyType.Command. OneDirectoryCommand uses
    /// the same key for its DirectoryCommand.
    /// </summary>
    [XmlType]
    [DataContract]
    public class OneUserCommand : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneUserCommand()
        {
        }

        public OneUserCommand(PropertyValueDictionary values)
            : base(values)
        {
        }

        public OneUserCommand(UserCommand command)
        {
            UserCommand = command;
        }

        [XmlElement]
        public UserCommand UserCommand
        {
            get
            {
                return GetValue<UserCommand>(PropertyType.Command);
            }
            set
            {
                UpdateValue(PropertyType.Command, value);
            }
        }

        /// <summary>
        /// A null command, or one whose HasData is false, gives false, so XmlSerializer writes no
        /// command element.
        /// </summary>
        [XmlIgnore]
        public bool UserCommandSpecified
        {
            get
            {
                return UserCommand != null && UserCommand.HasData;
            }
        }

        /// <summary>
        /// Null unless a command with data is present, so the JSON Command member appears only when
        /// there is something to send.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Command", EmitDefaultValue = false)]
        public UserCommand UserCommandForJsonSerializer
        {
            get
            {
                return UserCommandSpecified ? UserCommand : null;
            }
            set
            {
                this.UserCommand = value;
            }
        }

        public override bool HasData
        {
            get
            {
                return base.HasData || UserCommandSpecified;
            }
        }

        /// <summary>
        /// Deep copy through UserCommand.Clone, which also copies the command's parameters; a null
        /// command stays null.
        /// </summary>
        public override object Clone()
        {
            return new OneUserCommand(UserCommand == null ? null : (UserCommand)UserCommand.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] { PropertyType.Command };
        }
    }

    /// <summary>
    /// One typed parameter of a UserCommand, with the value held as a string. The XML type is
    /// UserCommandParameter and the JSON contract name is Parameter.
    /// </summary>
    [XmlType(TypeName = "UserCommandParameter")]
    [DataContract(Name = "Parameter")]
    public class UserCommandParameter : CommandParameterBase<UserCommandParameterType>
    {
        public UserCommandParameter()
        {
        }

        public UserCommandParameter(PropertyValueDictionary values)
            : base(values)
        {
        }

        public UserCommandParameter(UserCommandParameterType? parameterType, string parameterValue)
            : base(parameterType, parameterValue)
        {
        }

        /// <summary>
        /// String.Clone returns the same instance, and a string cannot change, so sharing it does
        /// not link the two copies. The null check keeps Clone from being called on a missing
        /// value.
        /// </summary>
        public override object Clone()
        {
            return new UserCommandParameter(ParameterType, ParameterValue == null ? null : (string) ParameterValue.Clone());
        }

        /// <summary>
        /// Converts the parameter type to its text form through the ToIntegrationString extension,
        /// and the override below parses it back with ParseIntegrationString.
        /// </summary>
        protected override string ParameterTypeToIntegrationString(UserCommandParameterType parameterType)
        {
            return parameterType.ToIntegrationString();
        }

        protected override UserCommandParameterType ParseParameterTypeIntegrationstring(string integrationString)
        {
            return integrationString.ParseIntegrationString<UserCommandParameterType>();
        }
    }
    

    /// <summary>
    /// List body of user definitions. The XML type is MultipleUsers with each entry written as a
    /// User element, and the JSON member is Users.
    /// </summary>
    [XmlType(TypeName = "MultipleUsers")]
    [DataContract(Name = "MultipleUsers")]
    public class MultipleUserDefinitions: PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Chains to the values constructor with null, so CreateCollections also runs for instances
        /// built this way.
        /// </summary>
        public MultipleUserDefinitions()
            : this(null)
        {
        }


        public MultipleUserDefinitions(PropertyValueDictionary values)
            : base(values)
        {
            CreateCollections();
        }


        [XmlArray]
        [XmlArrayItem(ElementName = "User")]
        public List<UserDefinition> Users
        {
            get
            {
                return base.GetValue<List<UserDefinition>>(PropertyType.UserDefinitions);
            }
            set
            {
                UpdateValue(PropertyType.UserDefinitions, value);
            }
        }

        /// <summary>
        /// Reads Count directly on the list that CreateCollections assigns. An empty list gives
        /// false, which omits the array from XML.
        /// </summary>
        [XmlIgnore]
        public bool UsersSpecified
        {
            get
            {
                return Users.Count != 0;
            }
        }

        /// <summary>
        /// The property name differs, but the DataMember name makes the JSON member Users.
        /// Returning null for an empty list keeps that member out.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Users", EmitDefaultValue = false)]
        public List<UserDefinition> AreasForJsonSerialization
        {
            get
            {
                return UsersSpecified ? Users : null;
            }
            set
            {
                this.Users = value;
            }
        }

        /// <summary>
        /// For example, two users give true whatever the base says, while an empty list leaves the
        /// answer to the base.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return base.HasData || UsersSpecified;
            }
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] { PropertyType.UserDefinitions };
        }

        /// <summary>
        /// Like MultipleUserSearchResults.Clone: a fresh instance with its own list, filled with
        /// clones of each definition in order.
        /// </summary>
        public override object Clone()
        {
            var obj = new MultipleUserDefinitions();

            Users.ForEach(userDefinition => obj.Users.Add((UserDefinition)userDefinition.Clone()));

            return obj;
        }

        protected override void Initialize()
        {
            base.Initialize();
            CreateCollections();
        }

        private void CreateCollections()
        {
            Users = new List<UserDefinition>();
        }
    }

    /// <summary>
    /// Body holding one Directory under PropertyType.Directory.
    /// </summary>
    [XmlType(TypeName = "OneDirectory")]
    [DataContract(Name = "OneDirectory")]
    public class OneDirectory : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneDirectory()
        {
        }

        public OneDirectory(PropertyValueDictionary values)
            : base(values)
        {
        }

        public OneDirectory(Directory directory)
        {
            Directory = directory;
        }

        [XmlElement]
        public Directory Directory
        {
            get
            {
                return GetValue<Directory>(PropertyType.Directory);
            }
            set
            {
                UpdateValue(PropertyType.Directory, value);
            }
        }

        /// <summary>
        /// False for a null directory or one without data, so an empty Directory element is never
        /// written to XML.
        /// </summary>
        [XmlIgnore]
        public bool DirectorySpecified
        {
            get
            {
                return Directory != null && Directory.HasData;
            }
        }

        /// <summary>
        /// Null unless the directory has data, so the JSON Directory member is dropped otherwise;
        /// the setter writes through to the bag.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Directory", EmitDefaultValue = false)]
        public Directory DirectoryForJsonSerializer
        {
            get
            {
                return DirectorySpecified ? Directory : null;
            }
            set
            {
                this.Directory = value;
            }
        }

        public override bool HasData
        {
            get
            {
                return base.HasData || DirectorySpecified;
            }
        }

        /// <summary>
        /// Deep copy of the directory; null stays null.
        /// </summary>
        public override object Clone()
        {
            return new OneDirectory(Directory == null ? null : (Directory)Directory.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] { PropertyType.Directory };
        }
    }

    /// <summary>
    /// Body holding one DirectoryCommand. It shares both PropertyType.Command and the JSON member
    /// name Command with OneUserCommand, so the two bodies differ only in the type stored under
    /// that key.
    /// </summary>
    [XmlType]
    [DataContract]
    public class OneDirectoryCommand : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneDirectoryCommand()
        {
        }

        public OneDirectoryCommand(PropertyValueDictionary values)
            : base(values)
        {
        }

        public OneDirectoryCommand(DirectoryCommand command)
        {
            DirectoryCommand = command;
        }

        [XmlElement]
        public DirectoryCommand DirectoryCommand
        {
            get
            {
                return GetValue<DirectoryCommand>(PropertyType.Command);
            }
            set
            {
                UpdateValue(PropertyType.Command, value);
            }
        }

        [XmlIgnore]
        public bool DirectoryCommandSpecified
        {
            get
            {
                return DirectoryCommand != null && DirectoryCommand.HasData;
            }
        }

        /// <summary>
        /// Null unless the command has data, which lets EmitDefaultValue = false drop the Command
        /// member.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Command", EmitDefaultValue = false)]
        public DirectoryCommand DirectoryCommandForJsonSerializer
        {
            get
            {
                return DirectoryCommandSpecified ? DirectoryCommand : null;
            }
            set
            {
                DirectoryCommand = value;
            }
        }

        public override bool HasData
        {
            get
            {
                return base.HasData || DirectoryCommandSpecified;
            }
        }

        /// <summary>
        /// Deep copy through DirectoryCommand.Clone; a null command stays null.
        /// </summary>
        public override object Clone()
        {
            return new OneDirectoryCommand(DirectoryCommand == null ? null : (DirectoryCommand)DirectoryCommand.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] { PropertyType.Command };
        }
    }

    /// <summary>
    /// Body for one user definition: XML type OneUser with element User, JSON member User, and the
    /// value stored under PropertyType.UserDefinition.
    /// </summary>
    [XmlType(TypeName = "OneUser")]
    [DataContract(Name = "OneUser")]
    public class OneUserDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneUserDefinition()
        {
        }

        public OneUserDefinition(PropertyValueDictionary values)
               : base(values)
        {
        }


        public OneUserDefinition(UserDefinition UserDefinition)
        {
            User = UserDefinition;
        }

        [XmlElement]
        public UserDefinition User
        {
            get
            {
                return base.GetValue<UserDefinition>(PropertyType.UserDefinition);
            }
            set
            {
                UpdateValue(PropertyType.UserDefinition, value);
            }
        }

        /// <summary>
        /// False for a null definition or one without data, so XmlSerializer omits the User element
        /// in both cases.
        /// </summary>
        [XmlIgnore]
        public bool UserSpecified
        {
            get
            {
                return User != null && User.HasData;
            }
        }

        /// <summary>
        /// Same JSON twin pattern: null suppresses the member, and assignments go back through User
        /// to the bag.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "User", EmitDefaultValue = false)]
        public UserDefinition UserForJsonSerializer
        {
            get
            {
                return UserSpecified ? User : null;
            }
            set
            {
                this.User = value;
            }
        }


        public override bool HasData
        {
            get
            {
                return base.HasData || UserSpecified;
            }
        }

        /// <summary>
        /// Deep copy of the user definition; a null definition stays null.
        /// </summary>
        public override object Clone()
        {
            return new OneUserDefinition(User == null ? null : (UserDefinition)User.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] { PropertyType.UserDefinition };
        }
    }

}
