/*
 * Bundles, for a request that stores preferences for several users at once, a list of mappings
 * that each pair a user with that user's preferences. The list is kept in the property store under
 * the UserToUserPreferenceMappingDefinitions key and is created empty by Initialize. It is written
 * to JSON only when it holds items. The type is also marked as an ICommuniqueBody.
 */
using Belridor.Services.Protocol.ProtocolDataContract.UserPreferenceResourceRepresentation;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;


namespace Belridor.Services.Protocol.ProtocolDataContract.UserResourceRepresentation
{
    [XmlType(TypeName = "AddUserPreferencesForMultipleUsersCommandParameters")]
    [DataContract(Name = "AddUserPreferencesForMultipleUsersCommandParameters")]
    public class AddUserPreferencesForMultipleUsersCommandParameters : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors

        public AddUserPreferencesForMultipleUsersCommandParameters()
        {
        }

        public AddUserPreferencesForMultipleUsersCommandParameters(PropertyValueDictionary values)
            :
            base(values)
        {
        }

        #endregion

        #region Public Properties

        #region Non-Serializable Properties

        [XmlArray]
        [XmlArrayItem(ElementName = "UserToUserPreferencesMapping")]
        public List<UserToUserPreferencesMappingDefinition> UserToUserPreferencesMappings
        {
            get { return GetValue<List<UserToUserPreferencesMappingDefinition>>(PropertyType.UserToUserPreferenceMappingDefinitions); }
            set { UpdateValue(PropertyType.UserToUserPreferenceMappingDefinitions, value); }
        }
        #endregion

        #region Serializable Properties

        [XmlIgnore]
        public bool UserToUserPreferenceMappingsSpecified
        {
            // Null and empty lists both count as unspecified.
            get { return UserToUserPreferencesMappings != null && UserToUserPreferencesMappings.Count != 0; }
        }

        [XmlIgnore]
        [DataMember(Name="UserToUserPreferencesMappings", EmitDefaultValue=false)]
        public List<UserToUserPreferencesMappingDefinition> UserPreferencesForJsonSerialization { get { return UserToUserPreferenceMappingsSpecified ? UserToUserPreferencesMappings : null; } set { UserToUserPreferencesMappings = value; } }
        #endregion
        #endregion

        #region Public Virtual Methods

        public override bool HasData
        {
            get
            {
                return base.HasData || UserToUserPreferenceMappingsSpecified;
            }
        }
        #endregion

        #region IDeepCopy

        public override object Clone()
        {
            // The new instance's list comes from CreateCollections through Initialize; the cloned
            // items are then added to it.
            var instance = new AddUserPreferencesForMultipleUsersCommandParameters();
            if (UserToUserPreferenceMappingsSpecified)
            {
                // Each mapping is cloned, so the copy shares no mapping objects. With no mappings,
                // the copy keeps its empty list.
                UserToUserPreferencesMappings.ForEach(usertoUserPreferenceMapping => instance.UserToUserPreferencesMappings.Add((UserToUserPreferencesMappingDefinition)usertoUserPreferenceMapping.Clone()));
            }
            return instance;
        }
        #endregion

        #region PropertyValueObjectBase Overrrides
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
            {
				PropertyType.UserToUserPreferenceMappingDefinitions
            };
        }

        protected override void Initialize()
        {
            base.Initialize();

            // Creating the list here lets callers and Clone add items without a null check.
            CreateCollections();
        }
        #endregion

        #region Private Methods

        private void CreateCollections()
        {
            UserToUserPreferencesMappings = new List<UserToUserPreferencesMappingDefinition>();
        }
        #endregion
    }
}
