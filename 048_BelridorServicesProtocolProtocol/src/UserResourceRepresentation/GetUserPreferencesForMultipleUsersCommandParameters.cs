/*
 * Lists the users whose preferences are to be read in a single request. The list lives in the
 * property store under the GetUserPreferencesForMultipleUsersCommandParameters key and is created
 * empty by Initialize. It is written to XML and JSON only when it holds at least one user. The
 * class is also marked as an ICommuniqueBody.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.UserResourceRepresentation
{
    [XmlType(TypeName = "GetUserPreferencesForMultipleUsersCommandParameters")]
    [DataContract(Name = "GetUserPreferencesForMultipleUsersCommandParameters")]
    public class GetUserPreferencesForMultipleUsersCommandParameters : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors

        public GetUserPreferencesForMultipleUsersCommandParameters()
        {
        }

        public GetUserPreferencesForMultipleUsersCommandParameters(PropertyValueDictionary values)
            :
            base(values)
        {
        }

        #endregion

        #region Public Properties

        #region Non-Serializable Properties

        /// <summary>
        /// Gets or sets the specified Users.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "User")]
        public List<UserHyperReference> Users
        {
            // The list is stored under the key named after the parameter type, not one named after
            // Users.
            get { return GetValue<List<UserHyperReference>>(PropertyType.GetUserPreferencesForMultipleUsersCommandParameters); }
            set { UpdateValue(PropertyType.GetUserPreferencesForMultipleUsersCommandParameters, value); }
        }
        #endregion

        #region Serializable Properties

        [XmlIgnore]
        public bool UsersSpecified
        {
            // Null and empty lists both count as unspecified, so the XML array is left out.
            get { return Users != null && Users.Count != 0; }
        }

        /// <summary>
        /// Gets or sets for JSON Serialized data specified list of Users.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name="Users", EmitDefaultValue=false)]
        public List<UserHyperReference> UsersForJsonSerialization { get { return UsersSpecified ? Users : null; } set { Users = value; } }
        #endregion

        #endregion

        #region Public Virtual Methods

        public override bool HasData
        {
            get
            {
                // This is true once the list holds at least one user.
                return base.HasData || UsersSpecified;
            }
        }
        #endregion

        #region IDeepCopy

        public override Object Clone()
        {
            // The copy starts with the empty list from CreateCollections. Each user reference is
            // then cloned into it, so the two instances share no user objects.
            var instance = new GetUserPreferencesForMultipleUsersCommandParameters();
            if (UsersSpecified)
            {
                Users.ForEach(user => instance.Users.Add((UserHyperReference)user.Clone()));
            }
            return instance;
        }
        #endregion

        #region PropertyValueObjectBase Overrrides
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
            {
				PropertyType.GetUserPreferencesForMultipleUsersCommandParameters
            };
        }

        protected override void Initialize()
        {
            base.Initialize();

            CreateCollections();
        }
        #endregion

        #region Private Methods

        private void CreateCollections()
        {
            // The list is created here so that Clone and callers can add users to a new instance
            // without a null check.
            this.Users = new List<UserHyperReference>();
        }
        #endregion
    }
}
