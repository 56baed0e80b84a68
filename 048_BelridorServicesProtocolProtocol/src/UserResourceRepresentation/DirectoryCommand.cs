/*
 * Describes a directory command: an optional command type and the user search parameters it acts
 * on. Both values live in the property store. The command type is serialized only through its
 * integration string, and the search parameters are written only when they hold data. Initialize
 * gives every new command an empty UserSearchParameters, so the reference is not null but counts
 * as unspecified until something is filled in.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.UserResourceRepresentation
{
    [XmlType(TypeName = "DirectoryCommand")]
    [DataContract(Name = "Command")]
    public class DirectoryCommand : PropertyValueObjectBase
    {
        #region Constructors
        public DirectoryCommand()
        {
        }

        public DirectoryCommand(PropertyValueDictionary values)
            :
            base(values)
        {
        }

        /// <summary>
        /// Stores both arguments through the setters; a null userSearchParameters is stored as
        /// null.
        /// </summary>
        public DirectoryCommand(DirectoryCommandType? commandType, UserSearchParameters userSearchParameters)
        {
            CommandType = commandType;
            UserSearchParameters = userSearchParameters;
        }
        #endregion

        #region Public Properties
        #region Non-Serializable Properties
        [XmlIgnore]
        public DirectoryCommandType? CommandType
        {
            get { return GetValue<DirectoryCommandType?>(PropertyType.CommandType); }
            set { UpdateValue(PropertyType.CommandType, value); }
        }

        [XmlElement]
        public UserSearchParameters UserSearchParameters
        {
            get { return GetValue<UserSearchParameters>(PropertyType.UserSearchParameters); }
            set { UpdateValue(PropertyType.UserSearchParameters, value); }
        }
        #endregion

        #region Serializable Properties
        [XmlElement(ElementName = "CommandType")]
        [DataMember(Name = "CommandType", EmitDefaultValue = false)]
        public string CommandTypeForSerialization
        {
            // A missing command type yields null, which XML and JSON both leave out.
            get { return CommandType.HasValue ? CommandType.Value.ToIntegrationString() : null; }
            // Null or empty input clears the command type rather than being parsed.
            set { if (string.IsNullOrEmpty(value)) CommandType = null; else CommandType = value.ParseIntegrationString<DirectoryCommandType>(); }
        }

        [XmlIgnore]
        public bool UserSearchParametersSpecified
        {
            // Empty parameters count as absent, which keeps the initial empty object out of the
            // output.
            get { return UserSearchParameters != null && UserSearchParameters.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = "UserSearchParameters", EmitDefaultValue = false)]
        public UserSearchParameters UserSearchParametersForJsonSerializer { get { return UserSearchParametersSpecified ? UserSearchParameters : null; } set { UserSearchParameters = value; } }
        #endregion
        #endregion

        #region Public Virtual Methods
        public override bool HasData
        {
            get
            {
                // A command counts as having data when its type is set or its search parameters
                // hold data.
                return base.HasData ||
                        CommandType.HasValue ||
                        UserSearchParametersSpecified;
            }
        }
        #endregion

        #region IDeepCopy
        public override Object Clone()
        {
            // Copies the type and deep-copies the search parameters; null parameters stay null in
            // the copy.
            var instance = new DirectoryCommand()
            {
                CommandType = CommandType,
                UserSearchParameters = (UserSearchParameters != null) ? (UserSearchParameters)UserSearchParameters.Clone() : null
            };

            return instance;
        }
        #endregion

        #region PropertyValueObjectBase Overrrides
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
            {
				PropertyType.UserSearchParameters,
				PropertyType.CommandType
            };
        }
        #endregion
        protected override void Initialize()
        {
            base.Initialize();

            CreateCollections();
        }

        private void CreateCollections()
        {
            // Gives every initialized command its own empty search parameters, which the Specified
            // check keeps out of serialized output until they are filled.
            UserSearchParameters = new UserSearchParameters();
        }
    }
}
