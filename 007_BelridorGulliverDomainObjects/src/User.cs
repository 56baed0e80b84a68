using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;

using Belridor.Gulliver.DomainObjects.Alerts;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ActiveDirectoryFramework;
using Belridor.Gulliver.Infrastructure.AlertFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This is User DomainObject. 
    /// </summary>
/// <BelridorApi2 DefaultExposed="false" />
    public class User : DomainControlBase
    {
        /// <summary>
        ///  Gets the display name of "Unknown User" for the application 
        /// </summary>
/// <BelridorApi2 DefaultExposed="false" />
        public static string UnknownUser
        {
            get
            {
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UI_User_UnknownUser, null);
            }
        }
        /// <summary>
        /// This property indicates whether a user object needs a parent. If the user is a QCPlus user the parent will be the 
        /// QControl project object. On the desktop, all users are independent
        /// </summary>
        internal static bool NeedsParent
        {
            get
            {
                return (GulliverConfiguration.Instance.CurrentApplicationId != GulliverApplicationId.QSelect) ? true : false;
            }
        }

        /// <summary>
        /// This property gets or sets the LoginId of the currently logged in user.
        /// </summary>
        public static string CurrentUserLoginId
        {
            get
            {
                return currentUserLoginId;
            }
            internal set
            {
                currentUserLoginId = value;
            }
        }

        static User()
        {
            StringValidationRules.Create(typeof(User), "LoginId", I18NStringKey.UI_User_loginIdBusinessRuleExplanation, @"^.+$");
            UserNameUnique.Create(typeof(User), "LoginId", I18NStringKey.UI_User_loginIdNotUniqueMessage);

            StringValidationRules.Create(typeof(User), "Password", I18NStringKey.UI_User_PasswordRuleString, @"^.{8,}$");
            StringValidationRules.Create(typeof(User), "Password", I18NStringKey.UI_User_PasswordRuleString, @"^[\w\p{P}\s\p{S}]*$");

            StringValidationRules.Create(typeof(User), PasscodeProperty, I18NStringKey.UI_User_PasscodeRuleString, @"^[0-9]{4}$");

            UniqueName.Create(typeof(User), typeof(AddNewReportTemplateChildCommand), I18NStringKey.General_ReportsWithNameMessage);

            CannotDeleteLastApplicationAdmin.Create(typeof(DeleteCommand), typeof(User), I18NStringKey.DataManager_User_lastApplicationAdminDeleteMessageString);
            CannotDeleteLastApplicationAdmin.Create(typeof(User), AccessTypeProperty, I18NStringKey.DataManager_User_lastApplicationAdminDeleteMessageString);
            CannotDeleteLastApplicationAdmin.Create(typeof(User), "Role", I18NStringKey.DataManager_User_lastApplicationAdminDeleteMessageString);
            CannotDeleteLastApplicationAdmin.Create(typeof(User), ContextTypeString, I18NStringKey.DataManager_User_lastApplicationAdminDeleteMessageString);
            CannotDeleteLastApplicationAdmin.Create(typeof(User), "IsActive", I18NStringKey.DataManager_User_lastApplicationAdminInactivateMessageString);

            ValidateUserForQControlPlusAccess.Create(typeof(User), AccessTypeProperty, I18NStringKey.UI_User_UserAccessChangeRuleMessageString);
            ValidateUserForQControlPlusAccess.Create(typeof(User), ContextTypeString, I18NStringKey.UI_User_UserAccessChangeRuleMessageString);

            IsEmailAddressValidRule.Create(typeof(User), "EmailAddress", I18NStringKey.UI_User_EmailAddressBusinessRuleExplanation);
        }

        private static string currentUserLoginId;

        private string loginId;
        private string firstName;
        private string lastName;
        private string password;
        private string salt;
        private string emailAddress;
        private string contextName;
        private UserRoleEnum role;
        private PrincipalContextEnum contextType;
        private bool isActive = true;
        private bool areAllTimeClocksAccessible = true;
        private bool promptPasswordChange;
        private string passcode = string.Empty;
        private int attemptsRemaining;
        private DateTime? lastLogInFailedTime;
        private bool isLocked;
        private bool isPasscodeChangeRequired;
        private GulliverApplicationId accessType = GulliverApplicationId.Cavalier;

        private UserAreaAssociationList userAreaAssociations;
        private UserTimeClockAssociationList userTimeClockAssociations;
        private UserMacroAssociationList userMacroAssociations;
        private Association<AlertSettings, User> assignedAlertSettingsRef;
        private ReportTemplateList reportTemplateList;
        private UserPreferenceAssociationList childUserPreferenceAssociations;
        private UserAlertConfigurationList childUserAlertConfigurations;

        private const string PasscodeProperty = "Passcode";
        private const string IsPasscodeChangeRequiredProperty = "IsPasscodeChangeRequired";
        private const string PromptChangePasswordProperty = "PromptChangePassword";
        private const string AttemptsRemainingProperty = "AttemptsRemaining";
        private const string LastLogInFailedTimeProperty = "LastLogInFailedTime";
        private const string AccessTypeProperty = "AccessType";
        private const int DefaultAttemtsRemaining = 10;
        private const int ResetTime = 1;
        private const string ContextTypeString = "ContextType";
        private const string ContextNameString = "ContextName";
        private const string AssignedAlertSettingsPropertyName = "AssignedAlertSettings";
        private const string SelectAlertSettingsForUserSPName = "sel_AlertSettingsForUser";
        private const string SelectDistinctContextNameAndType = "sel_ContextNameAndType";
        private const string InputParameterUserID = "@InpUserID";
        private const string AlertSettingsIDColumnName = "AlertSettingsID";
        private const string ProcessorSaltPropertyName = "ProcSalt";

        #region Properties

        /// <summary>
        /// Gets the report templates of the user.
        /// </summary>
        private ReportTemplateList ReportTemplates
        {
            get
            {
                if (this.reportTemplateList == null)
                {
                    this.reportTemplateList = new ReportTemplateList(this, "ReportTemplateList");
                    this.reportTemplateList.Fetch();
                }
                return this.reportTemplateList;
            }
        }

        /// <summary>
        /// Gets the login id of the user.
        /// </summary>
        public string LoginId
        {
            get
            {
                return this.loginId;
            }
            internal set
            {
                if (this.loginId != value)
                {
                    this.loginId = value;
                    this.RaisePropertyChangeAndMarkDirty("LoginId");
                }
            }
        }

        /// <summary>
        /// Gets the first name of the user.
        /// </summary>
        public string FirstName
        {
            get
            {
                return this.firstName;
            }
            internal set
            {
                if (this.firstName != value)
                {
                    this.firstName = value;
                    this.RaisePropertyChangeAndMarkDirty("FirstName");
                }
            }
        }

        /// <summary>
        /// Gets the last name of the user.
        /// </summary>
        public string LastName
        {
            get
            {
                return this.lastName;
            }
            internal set
            {
                if (this.lastName != value)
                {
                    this.lastName = value;
                    this.RaisePropertyChangeAndMarkDirty("LastName");
                }
            }
        }

        /// <summary>
        /// Gets or sets the password of the user.
        /// </summary>
        public string Password
        {
            get
            {
                return this.password;
            }
            set
            {
                SetProperty("Password", value);
            }
        }

        /// <summary>
        /// Gets or sets the password salt of the user.
        /// </summary>
        public string Salt
        {
            get
            {
                return this.salt;
            }
            set
            {
                SetProperty("Salt", value);
            }
        }

        /// <summary>
        /// Gets or sets the passcode of the user.
        /// </summary>
        public string Passcode
        {
            get
            {
                return this.passcode;
            }
            set
            {
                SetProperty(PasscodeProperty, value);
            }
        }

        /// <summary>
        /// Gets the email address of the user.
        /// </summary>
        public string EmailAddress
        {
            get
            {
                return this.emailAddress;
            }
            private set
            {
                if (this.emailAddress != value)
                {
                    this.emailAddress = value;
                    this.RaisePropertyChangeAndMarkDirty("EmailAddress");
                }
            }
        }

        /// <summary>
        /// Gets the number of login attempts remaining.
        /// </summary>
        public int AttemptsRemaining
        {
            get
            {
                return this.attemptsRemaining;
            }
            private set
            {
                if (this.attemptsRemaining != value)
                {
                    SetProperty(AttemptsRemainingProperty, value);
                }
            }
        }

        /// <summary>
        /// Gets the time of the last failed login.
        /// </summary>
        public DateTime? LastLogInFailedTime
        {
            get
            {
                return this.lastLogInFailedTime;
            }
            private set
            {
                if (this.lastLogInFailedTime != value)
                {
                    SetProperty(LastLogInFailedTimeProperty, value);
                }
            }
        }

        /// <summary>
        /// Gets whether the account is locked.
        /// </summary>
        public bool IsLocked
        {
            get
            {
                return this.isLocked;
            }
            private set
            {
                if (this.isLocked != value)
                {
                    SetProperty("IsLocked", value);
                }
            }
        }

        /// <summary>
        /// Gets the context name of the user.
        /// </summary>
        public string ContextName
        {
            get
            {
                return this.contextName;
            }
            internal set
            {
                if (this.contextName != value)
                {
                    this.contextName = value;
                    this.RaisePropertyChangeAndMarkDirty(ContextNameString);
                }
            }
        }

        /// <summary>
        /// Gets or sets the role of the user.
        /// </summary>
        public UserRoleEnum Role
        {
            get
            {
                return this.role;
            }
            set
            {
                if (this.role != value)
                {
                    SetProperty("Role", value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the context type of the user.
        /// </summary>
        public PrincipalContextEnum ContextType
        {
            get
            {
                return this.contextType;
            }
            set
            {
                if (this.ContextType != value)
                {
                    SetProperty(ContextTypeString, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the user is active.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return this.isActive;
            }
            set
            {
                if (this.isActive != value)
                {
                    SetProperty("IsActive", value);
                }
            }
        }

        /// <summary>
        /// Gets whether the user is prompted to change the password.
        /// </summary>
        public bool PromptChangePassword
        {
            get
            {
                return this.promptPasswordChange;
            }
            private set
            {
                if (this.promptPasswordChange != value)
                {
                    this.promptPasswordChange = value;
                    this.RaisePropertyChangeAndMarkDirty(PromptChangePasswordProperty);
                }
            }
        }

        /// <summary>
        /// Gets whether the user has to change the passcode.
        /// </summary>
        public bool IsPasscodeChangeRequired
        {
            get
            {
                return this.isPasscodeChangeRequired;
            }
            private set
            {
                if (this.isPasscodeChangeRequired != value)
                {
                    this.isPasscodeChangeRequired = value;
                    this.RaisePropertyChangeAndMarkDirty(IsPasscodeChangeRequiredProperty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the applications the user has access to.
        /// </summary>
        public GulliverApplicationId AccessType
        {
            get
            {
                return this.accessType;
            }
            set
            {
                if (this.AccessType != value)
                {
                    SetProperty(AccessTypeProperty, value);
                }
            }
        }

        /// <summary>
        /// Gets whether all areas are accessible to the user.
        /// </summary>
        public bool AreAllAreasAccessible
        {
            get
            {
                return this.UserAreaAssociations.Count == 1 && this.UserAreaAssociations[0].Area.Equals(Project.Fetch().GetDomains()[0].RootArea);
            }
        }

        /// <summary>
        /// Gets whether all timeclocks are accessible to the user.
        /// </summary>
        public bool AreAllTimeClocksAccessible
        {
            get
            {
                return this.areAllTimeClocksAccessible;
            }
            internal set
            {
                if (this.areAllTimeClocksAccessible != value)
                {
                    this.areAllTimeClocksAccessible = value;
                    this.RaisePropertyChangeAndMarkDirty("AreAllTimeClocksAccessible");
                }
            }
        }

        /// <summary>
        /// Gets the user area associations.
        /// </summary>
        public UserAreaAssociationList UserAreaAssociations
        {
            get
            {
                if (this.userAreaAssociations == null)
                {
                    this.userAreaAssociations = new UserAreaAssociationList(this, "UserAreaAssociationList");
                    this.userAreaAssociations.Fetch();
                }
                return this.userAreaAssociations;
            }
        }

        /// <summary>
        /// Gets the user timeclock associations.
        /// </summary>
        public UserTimeClockAssociationList UserTimeClockAssociations
        {
            get
            {
                if (this.userTimeClockAssociations == null)
                {
                    this.userTimeClockAssociations = new UserTimeClockAssociationList(this, "UserTimeClockAssociationList");
                    this.userTimeClockAssociations.Fetch();
                }
                return this.userTimeClockAssociations;
            }
        }

        /// <summary>
        /// Gets the user macro associations.
        /// </summary>
        public UserMacroAssociationList UserMacroAssociations
        {
            get
            {
                if (this.userMacroAssociations == null)
                {
                    this.userMacroAssociations = new UserMacroAssociationList(this, "UserMacroAssociationList");
                    this.userMacroAssociations.Fetch();
                }
                return this.userMacroAssociations;
            }
        }

        /// <summary>
        /// Gets the association to the assigned alert settings, loading it from the database when needed.
        /// </summary>
        private Association<AlertSettings, User> AssignedAlertSettingsRef
        {
            get
            {
                if (this.assignedAlertSettingsRef == null)
                {
                    this.assignedAlertSettingsRef = new Association<AlertSettings, User>(this, AssignedAlertSettingsPropertyName);
                    if (!this.IsNew)
                    {
                        using (IDBProvider provider = DataAccessManager.NewProjectProvider(SelectAlertSettingsForUserSPName))
                        {
                            provider.Add(InputParameterUserID, this.Id);
                            IBelridorDataReader reader = provider.ExecuteReader();
                            if (reader.Read())
                            {
                                if (reader.GetUInt32(AlertSettingsIDColumnName).HasValue)
                                {
                                    this.assignedAlertSettingsRef.LoadItem(AlertSettings.Fetch(reader.GetNotNullUInt32(AlertSettingsIDColumnName)));
                                }
                            }
                        }
                    }
                }
                return this.assignedAlertSettingsRef;
            }
        }

        /// <summary>
        /// Gets the alert settings assigned to the user.
        /// </summary>
        public AlertSettings AssignedAlertSettings
        {
            get
            {
                return this.AssignedAlertSettingsRef.AssociationItem;
            }
        }

        /// <summary>
        /// Gets the user preference associations.
        /// </summary>
        private UserPreferenceAssociationList ChildUserPreferenceAssociations
        {
            get
            {
                if (this.childUserPreferenceAssociations == null)
                {
                    this.childUserPreferenceAssociations = new UserPreferenceAssociationList(this, "ChildUserPreferenceAssociationsList");
                    this.childUserPreferenceAssociations.Fetch();
                }
                return this.childUserPreferenceAssociations;
            }
        }

        #endregion

        #region default constructor for persistence layer

        private User(string loginId, string password, string emailAddress, UserRoleEnum userRole, Project belridorParent)
            : base(ObjectType.User, loginId, belridorParent)
        {
            this.loginId = loginId;
            this.password = (password == string.Empty) ? string.Empty : Argon2HashGenerator.GetGenerator().GenerateHashValueWithSalt(password, out salt);
            this.emailAddress = emailAddress;
            this.role = userRole;

            if (GulliverConfiguration.Instance.CurrentApplicationId != GulliverApplicationId.QSelect)
            {
                EstablishDefaultAreaAssociation();
            }
        }

        private User(string loginId, string password, string emailAddress, string contextName, PrincipalContextEnum contextType, UserRoleEnum userRole, Project belridorParent)
            : base(ObjectType.User, loginId, belridorParent)
        {
            this.loginId = loginId;
            this.password = (password == string.Empty) ? string.Empty : Argon2HashGenerator.GetGenerator().GenerateHashValueWithSalt(password, out salt);
            this.emailAddress = emailAddress;
            this.contextName = contextName;
            this.contextType = contextType;
            this.role = userRole;

            if (GulliverConfiguration.Instance.CurrentApplicationId != GulliverApplicationId.QSelect)
            {
                EstablishDefaultAreaAssociation();
            }

            this.attemptsRemaining = DefaultAttemtsRemaining;
            this.lastLogInFailedTime = DateTime.MinValue;
            this.IsLocked = false;
            this.promptPasswordChange = true;
        }

        private User(string loginId, string password, string passcode, string emailAddress, string contextName, PrincipalContextEnum contextType, UserRoleEnum userRole, Project belridorParent, GulliverApplicationId accessType)
            : this(loginId, password, emailAddress, contextName, contextType, userRole, belridorParent)
        {
            this.accessType = accessType;
            this.passcode = (passcode == string.Empty) ? string.Empty : SHA256HashGenerator.GetGenerator().GetHashValue(passcode);
        }

        private User(string loginId, Project belridorParent)
            : this(loginId, string.Empty, string.Empty, string.Empty, BelridorEnum.GetValueString(PrincipalContextEnum.Application), PrincipalContextEnum.Application, UserRoleEnum.Programmer, belridorParent, GulliverApplicationId.Cavalier)
        {
        }

        private User()
        {
            this.ObjectType = ObjectType.User;
        }

        #endregion

        #region private methods

        /// <summary>
        /// This private methods does the actual fetch of user.
        /// </summary>
        /// <param name="id">id is the unique identifier of User object.</param>
        /// <param name="reader">reader is the Belridor Data Reader object.</param>
        /// <returns>User object</returns>
        private static User FetchInternal(uint id, IBelridorDataReader reader)
        {
            User user = Cache.GetCache().Get(ObjectType.User, Convert.ToUInt32(id)) as User;

            if (user == null)
            {
                user = new User();
                if (reader == null)
                {
                    user.DBFetch(id);
                }
                else
                {
                    user.InitializeFromDatabase(reader);
                }
                if (!user.HasValidId)
                {
                    user = null;
                }
            }

            if (user == null)
            {
                return null;
            }

            return ValidateAndReturn(user);
        }

        /// <summary>
        /// This private method does the actual fetch of the user when login name is passed.
        /// </summary>
        /// <param name="loginId">loginId is the unique identifier of user to be fetched.</param>
        /// <param name="contextType">ContextEnum is the id of the context in which user is to be validated.</param>
        /// <returns>User object.</returns>
        private static User FetchInternal(string loginId, PrincipalContextEnum contextType, GulliverApplicationId accessType)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_UserByLoginId"))
            {
                provider.Add("@InpLoginID", loginId);
                if (GulliverConfiguration.Instance.CurrentApplicationId != GulliverApplicationId.QSelect)
                {
                    provider.Add("@InpContextType", (byte)contextType);
                }

                IBelridorDataReader reader = provider.ExecuteReader();
                while (reader.Read())
                {
                    User user = FetchInternal(GetUserIdFromReader(reader), reader);
                    if (GulliverConfiguration.Instance.CurrentApplicationId != GulliverApplicationId.QSelect)
                    {
                        if (user.AccessType != accessType)
                        {
                            continue;
                        }
                        return user;
                    }
                    return user;
                }
            }

            return null;
        }

        #endregion

        #region Internal methods
        internal static User CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(reader.GetUInt32("UserID").Value, reader);
        }

        /// <summary>
        /// This method writes the all properties of User in form of Key-Value pair.
        /// </summary>
        /// <param name="writer">writer is the target to which the object is to be written.</param>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", this.Id);
            writer.Write("WhereUsedId", this.GetWhereUsedId());
            writer.Write("ObjectType", this.ObjectType);

            if (GulliverConfiguration.Instance.CurrentApplicationId != GulliverApplicationId.QSelect)
            {
                writer.Write("ParentID", this.BelridorParent.Id);
                writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
            }

            ushort designRevision = (ushort)1;
            writer.Write("DesignRevision", designRevision);

            writer.Write("DatabaseRevision", this.DatabaseRevision);

            writer.Write("SortOrder", (int?)this.SortOrder);

            writer.Write("LoginId", this.loginId);
            writer.Write("FirstName", this.firstName);
            writer.Write("LastName", this.lastName);
            writer.Write("Password", this.password);
            writer.Write("EmailAddress", this.emailAddress);
            writer.Write(PromptChangePasswordProperty, this.promptPasswordChange);
            writer.Write("AreAllTimeClocksAccessible", this.areAllTimeClocksAccessible);
            byte userRole = (byte)this.role;
            writer.Write("Role", userRole);
            writer.Write(ContextNameString, this.contextName);
            writer.Write(ContextTypeString, (byte)this.contextType);
            writer.Write(PasscodeProperty, this.passcode);
            writer.Write(AccessTypeProperty, (uint)this.accessType);
            writer.Write(IsPasscodeChangeRequiredProperty, this.isPasscodeChangeRequired);
            writer.Write("IsActive", this.isActive);
            writer.Write("Salt", this.salt);
            writer.Write(AttemptsRemainingProperty, (int?)this.attemptsRemaining);
            writer.Write(LastLogInFailedTimeProperty, this.lastLogInFailedTime);
            writer.Write("IsLocked", this.isLocked);
            writer.Write(ProcessorSaltPropertyName, GetUserPasswordSalt());
        }

        /// <summary>
        /// This method returns the byte[] equivalent of password salt.
        /// </summary>
        /// <returns>Returns byte[] of password salt.</returns>
        private byte[] GetUserPasswordSalt()
        {
            byte[] userPasswordSalt;
            if (string.IsNullOrEmpty(this.Salt) == false)
            {
                userPasswordSalt = new byte[this.salt.Length >> 1];
                for (int saltCounter = 0; saltCounter < (this.salt.Length >> 1); ++saltCounter)
                {
                    userPasswordSalt[saltCounter] = (byte)((GetHexVal(this.salt[saltCounter << 1]) << 4) + (GetHexVal(this.salt[(saltCounter << 1) + 1])));
                }
            }
            else
            {
                userPasswordSalt = new byte[16];
                const byte TotalSaltLength = 16;

                for (int saltCounter = 0; saltCounter < TotalSaltLength; saltCounter++)
                {
                    // Setting 0xFF salt if password is blank, this salt is used by processors to verifiy password string on controller.
                    userPasswordSalt[saltCounter] = 0xFF;
                }
            }

            return userPasswordSalt;
        }

        /// <summary>
        /// The method returns the hex decimal equivalent for the provided hex character.
        /// </summary>
        /// <param name="hex">Char to convert.</param>
        /// <returns>hex decimal equivalent for the provided hex character</returns>
        private static int GetHexVal(char hex)
        {
            int val = (int)hex;
            return val - (val < 58 ? 48 : (val < 97 ? 55 : 87));
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.SuppressEvent = true;

            this.id = GetUserIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            SetWhereUsed(whereUsedId);
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetInt32("SortOrder").Value;
            name = reader.GetString("LoginID");

            if (GulliverConfiguration.Instance.CurrentApplicationId == GulliverApplicationId.QSelect)
            {
                SetParent((ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>)null);
            }
            else
            {
                SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(1u, Project.Fetch));
            }

            this.loginId = reader.GetString("LoginID");
            this.firstName = reader.GetString("FirstName");
            this.lastName = reader.GetString("LastName");
            this.password = reader.GetString("Password");
            this.emailAddress = reader.GetStringIfFieldNameExists("EmailAddress");
            this.contextName = reader.GetStringIfFieldNameExists(ContextNameString);
            this.promptPasswordChange = reader.GetBool(PromptChangePasswordProperty);
            this.areAllTimeClocksAccessible = reader.GetBool("AreAllTimeClocksAccessible");
            this.contextType = (PrincipalContextEnum)reader.GetByte(ContextTypeString);
            this.accessType = (GulliverApplicationId)reader.GetUInt32(AccessTypeProperty).Value;
            this.passcode = reader.GetString(PasscodeProperty);
            this.isPasscodeChangeRequired = reader.GetBool(IsPasscodeChangeRequiredProperty);
            byte userRole = reader.GetByte("Role");
            this.role = (UserRoleEnum)Enum.ToObject(typeof(UserRoleEnum), userRole);
            this.isActive = reader.GetBool("IsActive");
            this.salt = reader.GetString("Salt");
            this.attemptsRemaining = reader.GetNotNullInt32(AttemptsRemainingProperty);
            this.lastLogInFailedTime = reader.GetDateTime(LastLogInFailedTimeProperty);
            this.isLocked = reader.GetBool("IsLocked");

            this.MarkOld();
            this.SuppressEvent = false;

            Cache.GetCache().Add(this);
        }

        #endregion

        #region External methods

        public static User Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// This static method performs the lookup of User in the cache.
        /// </summary>
        /// <param name="loginId">loginId is the unique identifier of User object.</param>
        /// <param name="contextType">contextType is the context in which User belongs </param>
        /// <param name="accessType">accessType is the qcplus application for which the access is provided to the user </param>
        /// <returns>Matched User object or null</returns>
        public static User Fetch(string loginId, PrincipalContextEnum contextType, GulliverApplicationId accessType)
        {
            return FetchInternal(loginId, contextType, accessType);
        }

        /// <summary>
        /// This creates an instance of User.
        /// </summary>
        /// <param name="loginId">Identifier for the User.</param>
        /// <param name="password">Password to authenticate for the User.</param>
        /// <param name="passcode">Passcode needed to access hardware type </param>
        /// <param name="emailAddress">Email address of the User.</param>
        /// <param name="contextName">Name of the context.</param>
        /// <param name="contextType">Application/Network.</param>
        /// <param name="userRole">Role of the User.</param>
        /// <param name="belridorParent">Belridor parent for this User</param>
        /// <param name="accessType">QControlPlus application that this User can use</param>
        /// <returns>New instance of User.</returns>
        internal static User Create(string loginId, string password, string passcode, string emailAddress, string contextName, PrincipalContextEnum contextType, UserRoleEnum userRole, Project belridorParent, GulliverApplicationId accessType)
        {
            return new User(loginId, password, passcode, emailAddress, contextName, contextType, userRole, belridorParent, accessType);
        }

        /// <summary>
        /// This creates an instance of User.
        /// </summary>
        /// <param name="loginId">Identifier for the User.</param>
        /// <param name="password">Password to authenticate for the User.</param>
        /// <param name="emailAddress">Email address of the User.</param>
        /// <param name="contextName">Name of the context.</param>
        /// <param name="contextType">Application/Network.</param>
        /// <param name="userRole">Role of the User</param>
        /// <param name="belridorParent">Belridor parent for this User</param>
        /// <returns>New instance of User.</returns>
        internal static User Create(string loginId, string password, string emailAddress, string contextName, PrincipalContextEnum contextType, UserRoleEnum userRole, Project belridorParent)
        {
            return new User(loginId, password, emailAddress, contextName, contextType, userRole, belridorParent);
        }

        /// <summary>
        /// This creates an instance of User.
        /// </summary>
        /// <param name="loginId">Identifier for the User.</param>
        /// <param name="password">Password to authenticate for the User.</param>
        /// <param name="emailAddress">Email address of the User.</param>
        /// <param name="userRole">Role of the User</param>
        /// <param name="belridorParent">Belridor parent for this User</param>
        /// <returns>New instance of User.</returns>
        internal static User Create(string loginId, string password, string emailAddress, UserRoleEnum userRole, Project belridorParent)
        {
            return new User(loginId, password, emailAddress, userRole, belridorParent);
        }

        /// <summary>
        /// This creates an instance of User.
        /// </summary>
        /// <param name="loginId">Identifier for the User.</param>
        /// <param name="belridorParent">Belridor parent for this User</param>
        /// <returns>New instance of User.</returns>
        internal static User Create(string loginId, Project belridorParent)
        {
            return new User(loginId, belridorParent);
        }

        /// <summary>
        /// This method gets the user id from the reader.
        /// </summary>
        /// <param name="reader">Reader from which to extract the user id.</param>
        /// <returns>User id.</returns>
        private static uint GetUserIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32("UserID").Value;
        }

        /// <summary>
        /// This method performs the database fetch for User object.
        /// </summary>
        /// <param name="loginId">Identifier for the User object.</param>
        /// <param name="contextType">Context in which to look up the user.</param>
        protected void DBFetch(string loginId, PrincipalContextEnum contextType)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_UserByLoginId"))
            {
                provider.Add("@InpLoginID", loginId);
                if (GulliverConfiguration.Instance.CurrentApplicationId != GulliverApplicationId.QSelect)
                {
                    provider.Add("@InpContextType", (byte)contextType);
                }

                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// This method performs the database fetch for User object.
        /// </summary>
        /// <param name="id">ID for the User object.</param>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_User"))
            {
                provider.Add(InputParameterUserID, id);

                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// This method loads all User objects from database.
        /// </summary>
        /// <param name="reader">reader is the Belridor Data reader.</param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ArgumentNullExceptionMessage, new object[] { "reader" });
            }

            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }

        /// <summary>
        /// Virtual method that if overridden allow for custom property setting.
        /// </summary>
        /// <param name = "propertyName">Name of the property value to snag.</param>
        /// <param name = "propertyValue">Value assigned to be returned here for viewing.</param>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            object retval = null;
            // For PreValidation, we do not want to continue if, the business rule is not passed
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);

            switch (propertyName)
            {
                case "LoginId":
                    retval = this.loginId;
                    this.LoginId = (string)propertyValue;
                    break;
                case "FirstName":
                    retval = this.firstName;
                    this.FirstName = (string)propertyValue;
                    break;
                case "LastName":
                    retval = this.lastName;
                    this.LastName = (string)propertyValue;
                    break;
                case "Password":
                    retval = password;
                    //Set the password only if user changes the password
                    if (!Argon2HashGenerator.GetGenerator().VerifyHash((string)retval, (string)propertyValue))
                    {
                        string newSalt;
                        string newPassword = Argon2HashGenerator.GetGenerator().GenerateHashValueWithSalt((string)propertyValue, out newSalt);
                        this.password = newPassword;
                        this.salt = newSalt;

                        this.RaisePropertyChangeAndMarkDirty("Password");
                    }

                    this.SetPromptChangePasswordFlag();
                    break;
                case "Salt":
                    retval = this.salt;
                    this.salt = (string)propertyValue;
                    break;
                case PasscodeProperty:
                    retval = this.passcode;
                    string hashPasscodeValue = SHA256HashGenerator.GetGenerator().GetHashValue((string)propertyValue);
                    //Set the passcode only if user changes the passcode
                    if (string.Compare(this.passcode, hashPasscodeValue) != 0)
                    {
                        this.passcode = hashPasscodeValue;
                        this.RaisePropertyChangeAndMarkDirty(PasscodeProperty);
                    }
                    this.SetIsPasscodeChangeRequiredFlag();
                    break;
                case ContextTypeString:
                    retval = this.contextType;
                    PrincipalContextEnum contextTypeReceived = (PrincipalContextEnum)propertyValue;
                    if (this.contextType != contextTypeReceived)
                    {
                        this.contextType = contextTypeReceived;
                        this.RaisePropertyChangeAndMarkDirty(ContextTypeString);
                    }
                    break;
                case ContextNameString:
                    retval = this.contextName;
                    this.ContextName = (string)propertyValue;
                    break;
                case "IsActive":
                    retval = this.isActive;
                    if (this.isActive != (bool)propertyValue)
                    {
                        this.isActive = (bool)propertyValue;
                        this.RaisePropertyChangeAndMarkDirty("IsActive");
                    }
                    break;
                case "Role":
                    retval = this.role;
                    UserRoleEnum newRole = (UserRoleEnum)propertyValue;
                    if (this.role != newRole)
                    {
                        this.role = newRole;
                        this.RaisePropertyChangeAndMarkDirty("Role");
                    }
                    break;
                case "AreAllTimeClocksAccessible":
                    retval = this.areAllTimeClocksAccessible;
                    this.AreAllTimeClocksAccessible = (bool)propertyValue;
                    break;
                case AttemptsRemainingProperty:
                    retval = this.attemptsRemaining;
                    this.attemptsRemaining = (int)propertyValue;
                    this.RaisePropertyChangeAndMarkDirty(AttemptsRemainingProperty);
                    break;
                case LastLogInFailedTimeProperty:
                    retval = this.lastLogInFailedTime;
                    this.lastLogInFailedTime = (DateTime)propertyValue;
                    this.RaisePropertyChangeAndMarkDirty(LastLogInFailedTimeProperty);
                    break;
                case "IsLocked":
                    retval = this.isLocked;
                    this.isLocked = (bool)propertyValue;
                    this.RaisePropertyChangeAndMarkDirty("IsLocked");
                    break;
                case "EmailAddress":
                    retval = this.emailAddress;
                    this.EmailAddress = (string)propertyValue;
                    break;
                case AccessTypeProperty:
                    retval = this.accessType;
                    GulliverApplicationId accessTypeReceived = (GulliverApplicationId)propertyValue;
                    if (this.accessType != accessTypeReceived)
                    {
                        this.accessType = accessTypeReceived;
                        this.RaisePropertyChangeAndMarkDirty(AccessTypeProperty);
                    }
                    break;
                case PromptChangePasswordProperty:
                    retval = this.promptPasswordChange;
                    bool accessReceived = (bool)propertyValue;
                    if (this.promptPasswordChange != accessReceived)
                    {
                        this.promptPasswordChange = accessReceived;
                        this.RaisePropertyChangeAndMarkDirty(PromptChangePasswordProperty);
                    }
                    break;
                default:
                    retval = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return retval;
        }

        /// <summary>
        /// When delting the User then all associations will also get deleted.
        /// </summary>
        protected override void DeleteDescendants()
        {
            this.GetUserAlertSettingsAssociation();
            this.UserAreaAssociations.DeleteAll();
            this.UserTimeClockAssociations.DeleteAll();
            this.UserMacroAssociations.DeleteAll();
            this.ReportTemplates.DeleteAll();
            this.ChildUserAlertConfigurations.DeleteAll();
            this.ChildUserPreferenceAssociations.DeleteAll();
        }

        /// <summary>
        /// Marks the user as deleted in the QSelect application, otherwise deletes the user.
        /// </summary>
        protected override void DeleteInternal()
        {
            if (GulliverConfiguration.Instance.CurrentApplicationId == GulliverApplicationId.QSelect)
            {
                MarkDeleted();
            }
            else
            {
                base.DeleteInternal();
            }
        }

        /// <summary>
        /// Compiles the current instance of user
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            // If the domainObject is a user, review the below comments
            // User objects are not hardware dependent and therefore do not have any explict processors to transfer to.
            // Project, the master processor's belridor parent, most likely has explicit processors which is why we must explicitly call compile the user.
            // This will force the user's saved information to be transfered to the master processor even when nothing is transfered to it.

            ReadOnlyCollection<uint> processorIds = ((ProjectDomainObjectBase)BelridorParent).ProcessorsToTransferToIds;
            uint? masterProcessorId = ((ProjectDomainObjectBase)BelridorParent).MasterProcessorId;

            if (processorIds.Count > 0 && masterProcessorId != null) // QCPlus catches the user
            {
                // Forces a user domain object to be transfered even if none of the explicit processors are connected.
                ObjectToProcessorMap.Add(this, processorIds, masterProcessorId);
            }
            else // QControl catches the user; QCP doesn't need to adhere to this rule since the master is always loaded.
            {
                ObjectToProcessorMap.Add(this.Id);
            }
        }

        /// <summary>
        /// This method can be used to mark an user object dirty.
        /// </summary>
        internal void MarkDirty()
        {
            MarkDirty(GulliverConfiguration.Instance.CurrentApplicationId == GulliverApplicationId.QSelect);
        }

        /// <summary>
        /// Validates that the delete action can be performed over the current domain object.
        /// If the delete command is performed for current instance, and the delete action
        /// is restricted I18N foreign key contraint validation fail message is thrown.
        /// </summary>
        /// <param name="message">Message returned.</param>
        /// <returns>True is returned if delete action is successful otherwise false.</returns>
        public bool CanBeDeleted(out string message)
        {
            try
            {
                message = string.Empty;
                BusinessRuleManager.GetInstance().PreValidate((ICommand)new DeleteCommand(this), (IDomainObject)this);
                return true;
            }
            catch (PreValidationException e)
            {
                message = e.Message;
                return false;
            }
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// This method call's Active directory which validates if the user is with in the context provided.
        /// </summary>
        /// <param name="userName">userName who needs to be validated</param>
        /// <param name="contextName">context for which the user needs to be validated</param>
        /// <returns>True or False</returns>
        public static bool IsUserValid(string userName, PrincipalContextEnum contextType, string contextName)
        {
            return ActiveDirectory.ValidateUser(userName, ConvertContextTypeToContextTypeEnum(contextType), contextName)
                 || ActiveDirectory.ValidateGroup(userName, ConvertContextTypeToContextTypeEnum(contextType), contextName);
        }

        public static bool ValidateLogin(string userName, string password, string passcode, GulliverApplicationId applicationId, out bool adminWantsPasswordChange, out User currentInstance, out LoginMessageType loginMessage)
        {
            User localUser = Fetch(userName, PrincipalContextEnum.Application, applicationId);
            if (localUser != null)
            {
                currentInstance = localUser;
                adminWantsPasswordChange = localUser.PromptChangePassword;
                VerifyStatus(localUser, applicationId, out loginMessage);
                if (loginMessage == LoginMessageType.UserValidAndActive)
                {
                    if (!string.IsNullOrEmpty(password) && VerifyPassword(localUser, password))
                    {
                        return true;
                    }

                    if (!string.IsNullOrEmpty(passcode) && VerifyPasscode(localUser, passcode))
                    {
                        return true;
                    }

                    loginMessage = LoginMessageType.UserPasswordComboInvalid;
                    return false;
                }
                return false;
            }
            else
            {
                currentInstance = localUser;
                adminWantsPasswordChange = false;
                loginMessage = LoginMessageType.UserNotInDatabase;
                return false;
            }
        }

        /// <summary>
        /// This method is used to perform login validation. It first checks the credentials in Q-Control and then performs the active
        /// directory checks. The method also checks if the user has appropriate access rights for the application.
        /// </summary>
        /// <param name="userName">userName for the user who wants to login</param>
        /// <param name="password">Password that user has provided</param>
        /// <param name="applicationId">Application Id that user wants access to</param>
        /// <param name="contextName">Context in which the validation should take place</param>
        /// <param name="adminWantsPasswordChange">boolean value indicating if the admin wants the user to change password</param>
        /// <param name="currentInstance">reference to the current user being validated. </param>
        /// <param name="loginMessage">loginMessage that needs to be shown based on the validity of the user</param>
        /// <returns>Validation state</returns>
        public static bool ValidateLogin(string userName, string password, GulliverApplicationId applicationId, string contextName, out bool adminWantsPasswordChange, out User currentInstance, out LoginMessageType loginMessage)
        {
            adminWantsPasswordChange = false;
            PrincipalContextEnum contextType = GetContextType(contextName);
            currentInstance = null;

            // Check if the given context is valid in AD. If it is invalid, immediately stop the login attempt
            if (ActiveDirectory.ValidateContext(ConvertContextTypeToContextTypeEnum(contextType), contextName))
            {
                if (VerifyPassword(contextType, contextName, password, userName))
                {
                    // check if Q user exists at given context
                    User localUser = Fetch(userName, contextType, applicationId);
                    if (localUser != null && localUser.ContextName == contextName && localUser.ContextType == contextType)
                    {
                        currentInstance = localUser;
                        return VerifyStatus(localUser, applicationId, out loginMessage);
                    }
                    else // user is part of a group
                    {
                        return VerifyUserGroups(userName, contextName, contextType, applicationId, out currentInstance, out loginMessage);
                    }
                }
                else
                {
                    loginMessage = LoginMessageType.UserPasswordComboInvalid;
                    return false;
                }
            }
            else
            {
                loginMessage = LoginMessageType.ContextConnectionFailure;
                return false;
            }
        }

        /// <summary>
        /// The method gets the all user groups and valid context distinct name along with valid context type.
        /// </summary>
        /// <returns>DataTable containing context names and types</returns>
        public static DataTable GetDistinctContextNamesAndTypes()
        {
            //Create DataTable
            DataTable dtContext = new DataTable();

            //Define columns of DataTable
            dtContext.Columns.Add(ContextTypeString, typeof(PrincipalContextEnum));
            dtContext.Columns.Add(ContextNameString, typeof(string));
            DataRow newDataRow = null;
            PrincipalContextEnum ctxType;

            using (IDBProvider provider = DataAccessManager.NewProjectProvider(SelectDistinctContextNameAndType))
            {
                IBelridorDataReader dataReader = provider.ExecuteReader();

                //Read all valid context names and types stored in database
                while (dataReader.Read())
                {
                    newDataRow = dtContext.NewRow();
                    ctxType = (PrincipalContextEnum)dataReader.GetInt32(ContextTypeString).Value;
                    if (ctxType == PrincipalContextEnum.Application)
                    {
                        newDataRow[0] = ctxType;
                        newDataRow[1] = BelridorEnum.GetValueString(ctxType);
                    }
                    else
                    {
                        newDataRow[0] = ctxType;
                        newDataRow[1] = dataReader.GetString(ContextNameString);
                    }
                    dtContext.Rows.Add(newDataRow);
                }
            }
            return dtContext;
        }

        #endregion

        public string ConvertPrincipalContextToString(PrincipalContextEnum context)
        {
            string ctx = null;
            switch (context)
            {
                case PrincipalContextEnum.Network:
                    ctx = DomainObjectBase.stringManager.GetString(I18NStringKey.UI_Common_Network, null);
                    break;
                case PrincipalContextEnum.Application:
                    ctx = DomainObjectBase.stringManager.GetString(I18NStringKey.UI_Common_Application, null);
                    break;
                case PrincipalContextEnum.NotDefined:
                default:
                    break;
            }
            return ctx;
        }

        public bool IsValidPassword(string password)
        {
            bool retValue = false;
            try
            {
                BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, "Password", password);
                retValue = true;
            }

            catch (PreValidationException)
            {
                // PVE is already handled by User control, no need to trow any message
            }
            return retValue;
        }

        /// <summary>
        /// Decrement the attemptsremaining count for the user and set the logintimefaile with current time.
        /// If the user attempt fails & count is not More that zero only then change the current date time.
        /// If the count is zero & isnotValid then lock out an account if  count reaches 0 then IsLocked flag->
        /// CR#-388624-User Access
        /// </summary>
        /// <param name="user"></param>
        /// <param name="isValid"></param>
        /// <returns></returns>
        public static LoginMessageType SetPasswordAttempts(User user, bool isValid)
        {
            LoginMessageType message = LoginMessageType.UnKnown;

            if (isValid)
            {
                user.LastLogInFailedTime = DateTime.MinValue;
                user.AttemptsRemaining = DefaultAttemtsRemaining;
                user.IsLocked = false;
            }
            else
            {
                if (user.AttemptsRemaining == 0)
                {
                    // Account is already locked so setting islocked==true
                    // This Will Prevent any re-computation to get islocked flag if DateTime.Now -lastTime > 1 Hr  
                    user.IsLocked = true;
                    message = LoginMessageType.UserAccounLocked;
                }
                else if (user.AttemptsRemaining > 0)
                {
                    user.lastLogInFailedTime = DateTime.Now;
                    user.AttemptsRemaining--;
                }
            }

            return message;
        }

        public bool IsValidPasscode(string passcode)
        {
            bool retValue = false;
            try
            {
                BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, PasscodeProperty, passcode);
                retValue = true;
            }

            catch (PreValidationException)
            {
                // PVE is already handled by User control, no need to trow any message
            }
            return retValue;
        }

        /// <summary>
        /// Iterate thru dirty users and save them in DB
        /// </summary>
        public static void SaveUsers()
        {
            if (GulliverConfiguration.Instance.CurrentApplicationId != GulliverApplicationId.QSelect)
            {
                return;
            }

            IWriter writer = new DBWriter(DatabaseName.Project);
            writer.Initialize(ObjectType.User);
            List<IDomainObject> userListToBeDeleted = new List<IDomainObject>();
            //We can't modify IDictionary while running for loop so adding it in new list.
            IDictionary<uint, IDomainObject> allDirtyUsersIdMap = Cache.GetCache().GetAllDirtyItems(ObjectType.User);
            List<IDomainObject> allDirtyUsers = new List<IDomainObject>();
            allDirtyUsers.AddRange(allDirtyUsersIdMap.Values);

            foreach (IDomainObject user in allDirtyUsers)
            {
                if (user.IsDeleted == false)
                {
                    if (user.IsDirty)
                    {
                        writer.PerformWrites(user);
                    }
                }
                else
                {
                    userListToBeDeleted.Add(user);
                }
            }

            foreach (IDomainObject user in userListToBeDeleted)
            {
                writer.PerformWrites(user);
            }
        }

        #region Private Methods

        /// <summary>
        /// Verify the status of the account. Only if an account is active and not loked it can login.
        /// </summary>
        /// <param name="user"></param>
        /// <param name="applicationId"></param>
        /// <param name="loginMessage"></param>
        /// <returns></returns>
        private static bool VerifyStatus(User user, GulliverApplicationId applicationId, out LoginMessageType loginMessage)
        {
            bool retValue = true;
            if (user.LastLogInFailedTime != DateTime.MinValue)
            {
                if ((DateTime.Now - Convert.ToDateTime(user.LastLogInFailedTime)).TotalHours > ResetTime)
                {
                    user.isLocked = false;
                    user.LastLogInFailedTime = DateTime.MinValue;
                    user.AttemptsRemaining = DefaultAttemtsRemaining;
                }
            }

            if (user.isLocked)
            {
                loginMessage = LoginMessageType.UserAccounLocked;
                retValue = false;
            }
            else if (!user.isActive)
            {
                loginMessage = LoginMessageType.UserValidNotActive;
                retValue = false;
            }
            else if (user.accessType != 0 && (user.AccessType & applicationId) == applicationId)
            {
                loginMessage = LoginMessageType.UserValidAndActive;
            }
            else if (user.ContextType == PrincipalContextEnum.Application && string.IsNullOrEmpty(user.Password))
            {
                loginMessage = LoginMessageType.PasswordNotSetForUser;
            }
            else
            {
                loginMessage = LoginMessageType.NoApplicationRights;
                retValue = false;
            }

            return retValue;
        }

        private static bool VerifyPasscode(User user, string passcode)
        {
            string hashPasscodeValue = SHA256HashGenerator.GetGenerator().GetHashValue(passcode);
            if (user.passcode.Equals(hashPasscodeValue))
            {
                return true;
            }
            return false;
        }

        private static bool VerifyPassword(PrincipalContextEnum contextType, string contextName, string password, string userName)
        {
            return ActiveDirectory.ValidateLogin(userName, password, ConvertContextTypeToContextTypeEnum(contextType), contextName);
        }
        private static bool VerifyPassword(User user, string password)
        {
            if (user.Salt != null)
            {
                return Argon2HashGenerator.GetGenerator().VerifyHash(user.Password, password);
            }
            else
            {
                if (user.password.Equals(password))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The method verifies if the user credentials make an user valid/invalid.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="contextName">Login context name for user.</param>
        /// <param name="contextType">Login context type for user.</param>
        /// <param name="applicationId">Login application type.</param>
        /// <param name="currentInstance">Login application user instance.</param>
        /// <param name="loginMessage">Login message received.</param>
        /// <returns></returns>
        private static bool VerifyUserGroups(string userName, string contextName, PrincipalContextEnum contextType, GulliverApplicationId applicationId, out User currentInstance, out LoginMessageType loginMessage)
        {
            ReadOnlyCollection<string> activeDirectoryUserGroups = ActiveDirectory.GetCompleteUserGroups(userName, ConvertContextTypeToContextTypeEnum(contextType), contextName);
            ReadOnlyCollection<string> qControlUserGroups = GetGroupsInContext(contextName);

            bool isValidAndActive = false;
            bool isActiveButNoRights = false;
            currentInstance = null;

            foreach (string adGroup in activeDirectoryUserGroups)
            {
                foreach (string qControlGroup in qControlUserGroups)
                {
                    if (adGroup != null && adGroup.ToUpper() == qControlGroup.ToUpper())
                    {
                        isActiveButNoRights = true;
                        User userInGroup = Fetch(qControlGroup, contextType, applicationId);
                        if (userInGroup == null)
                        {
                            continue;
                        }

                        //CR # 349231 There is no check for NUll value,when user is not present,added null check for user instance
                        if (currentInstance == null)
                        {
                            currentInstance = userInGroup;
                        }

                        if (VerifyStatus(userInGroup, applicationId, out loginMessage))
                        {
                            //Only for the first time the currentinstance is not valid and active
                            if (!isValidAndActive)
                            {
                                currentInstance = userInGroup;
                            }

                            //Set the user whose role is more than other users role.
                            SetUserInGroupUserRole(userInGroup, ref currentInstance);

                            isValidAndActive = true;
                        }
                    }
                }
            }

            if (isValidAndActive && isActiveButNoRights)
            {
                loginMessage = LoginMessageType.UserValidAndActive;
                return true;
            }
            else if (!isValidAndActive && isActiveButNoRights)
            {
                loginMessage = LoginMessageType.UserValidNotActive;
                return false;
            }
            else // no rights
            {
                loginMessage = LoginMessageType.NoApplicationRights;
                return false;
            }
        }

        /// <summary>
        ///  The method checks for the user's having more access privilege in the current group user's.
        /// </summary>
        /// <param name="user">Group user instance</param>
        /// <param name="currentInstance">Current user instance</param>
        private static void SetUserInGroupUserRole(User user, ref User currentInstance)
        {
            switch (user.Role)
            {
                case UserRoleEnum.Admin:
                    currentInstance = user;
                    break;
                case UserRoleEnum.Programmer:
                    if (currentInstance.Role == UserRoleEnum.Controller)
                    {
                        currentInstance = user;
                    }
                    break;
                case UserRoleEnum.Controller:
                default:
                    if (currentInstance.Role == UserRoleEnum.Controller)
                    {
                        currentInstance = user;
                    }
                    break;
            }
        }

        /// <summary>
        /// Gets all distinct context from users who are valid.
        /// </summary>
        /// <param name="contextName">Context name.</param>
        /// <returns>Context type enumeration.</returns>
        private static PrincipalContextEnum GetContextType(string contextName)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_ContextType"))
            {
                provider.Add("@InpContextName", contextName);

                IBelridorDataReader reader = provider.ExecuteReader();

                //Read the context type for the context.
                if (reader.Read())
                {
                    int? contextType = reader.GetInt32(ContextTypeString);
                    return (PrincipalContextEnum)contextType.Value;
                }

                return PrincipalContextEnum.NotDefined;
            }
        }

        /// <summary>
        /// Gets all user names from user groups already moved from AD to Desktop/QCPlus.
        /// </summary>
        /// <param name="contextName">Name of the group.</param>
        /// <returns>List of strings for user names.</returns>
        private static ReadOnlyCollection<string> GetGroupsInContext(string contextName)
        {
            List<string> contextGroupsOnQCP = new List<string>();
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_ContextGroups"))
            {
                provider.Add("@InpContextName", contextName);
                IBelridorDataReader reader = provider.ExecuteReader();
                while (reader.Read())
                {
                    contextGroupsOnQCP.Add(reader.GetString("LoginID"));
                }
            }
            return contextGroupsOnQCP.AsReadOnly();
        }

        /// <summary>
        /// Converts the context type from qcp enum to AD enum.
        /// </summary>
        /// <param name="contextType">Login context type for user.</param>
        /// <returns>AD context enum value.</returns>
        private static ContextTypeEnum ConvertContextTypeToContextTypeEnum(PrincipalContextEnum contextType)
        {
            switch (contextType)
            {
                case PrincipalContextEnum.Network:
                    return ContextTypeEnum.Domain;
                case PrincipalContextEnum.Application:
                    return ContextTypeEnum.ApplicationDirectory;
                case PrincipalContextEnum.NotDefined:
                default:
                    return ContextTypeEnum.ApplicationDirectory;
            }
        }

        /// <summary>
        /// Sets user's IsPasscodeChangeRequired flag.
        /// </summary>
        private void SetIsPasscodeChangeRequiredFlag()
        {
            if (GulliverConfiguration.Instance.CurrentApplicationId == GulliverApplicationId.QSelect)
            {
                if (this.LoginId.Equals(CurrentUserLoginId))
                {
                    this.IsPasscodeChangeRequired = false;
                }
                else
                {
                    this.IsPasscodeChangeRequired = true;
                }
            }
            else
            {
                if (((ProjectRuntimeDomainObject)Project.Fetch().RuntimeDomainObject).CurrentLoggedInUserId == this.Id)
                {
                    this.IsPasscodeChangeRequired = false;
                }
                else
                {
                    this.IsPasscodeChangeRequired = true;
                }
            }
        }

        /// <summary>
        /// Sets user's prompt change password flag.
        /// </summary>
        internal void SetPromptChangePasswordFlag()
        {
            if (GulliverConfiguration.Instance.CurrentApplicationId == GulliverApplicationId.QSelect)
            {
                if (this.LoginId.Equals(CurrentUserLoginId))
                {
                    this.PromptChangePassword = false;
                }
                else
                {
                    this.PromptChangePassword = true;
                }
            }
            else
            {
                if (((ProjectRuntimeDomainObject)Project.Fetch().RuntimeDomainObject).CurrentLoggedInUserId == this.Id)
                {
                    this.PromptChangePassword = false;
                }
                else
                {
                    this.PromptChangePassword = true;
                }
            }
        }

        /// <summary>
        /// Adds one default user area association.
        /// </summary>
        private void EstablishDefaultAreaAssociation()
        {
            // Add an default area association to all new user
            if (this.UserAreaAssociations.Count == 0)
            {
                this.UserAreaAssociations.AddNew().Area = (this.BelridorParent as Project).GetDomains()[0].RootArea;
            }
        }

        #endregion
        #region Association list implementation

        private AlertSettings GetUserAlertSettingsAssociation()
        {
            return this.AssignedAlertSettingsRef.AssociationItem;
        }

        #endregion

        #region User Area Association List

        /// <summary>
        /// This method returns the UserAreaAssociations.
        /// </summary>
        /// <returns>Collection to store UserAreaAssociation</returns>
        public ReadOnlyCollection<UserAreaAssociation> GetUserAreaAssociations()
        {
            return this.UserAreaAssociations.GetContents();
        }

        /// <summary>
        /// This method returns the ReportTemplate list.
        /// </summary>
        /// <returns>Collection of ReportTemplate</returns>
        public ReadOnlyCollection<ReportTemplate> GetReportTemplates()
        {
            return ReportTemplates.GetContents();
        }

        /// <summary>
        /// This method encapsulate all the steps associted with adding a userAreaAssociation.
        /// </summary>
        /// <returns>returns the added UserAreaAssociation</returns>
        public UserAreaAssociation AddNewUserAreaAssociation()
        {
            User returnedUser = (User)new AddNewChildCommand(this, ObjectType.UserAreaAssociation).Execute();
            return returnedUser.UserAreaAssociations[returnedUser.UserAreaAssociations.Count - 1];
        }

        /// <summary>
        /// This method encapsulate all the steps associted with adding a userAreaAssociation.
        /// </summary>
        /// <param name="name">name to be added to the new UserAreaAssociation.</param>
        /// <returns>returns the added userAreaAssociation   object.</returns>
        public UserAreaAssociation AddNewUserAreaAssociation(string name)
        {
            User returnedUser = (User)new AddNewChildCommand(this, ObjectType.UserAreaAssociation, name).Execute();
            return returnedUser.UserAreaAssociations[returnedUser.UserAreaAssociations.Count - 1];
        }

        /// <summary>
        /// This method encapsulate all the steps associted with adding a userAreaAssociation.
        /// </summary>
        /// <param name="index">Index where the UserAreaAssociation to be added.</param>
        /// <returns>returns the added userAreaAssociation   object.</returns>
        public UserAreaAssociation AddNewUserAreaAssociation(int index)
        {
            return ((User)new AddNewChildCommand(this, ObjectType.UserAreaAssociation, index).Execute()).UserAreaAssociations[index];
        }

        /// <summary>
        /// This method encapsulate all the steps associted with adding a userAreaAssociation.
        /// </summary>
        /// <param name="index">index where the UserAreaAssociation to be added.</param>
        /// <param name="name">name to be added to the new UserAreaAssociation.</param>
        /// <returns>returns the added userAreaAssociation.</returns>
        public UserAreaAssociation AddNewUserAreaAssociation(int index, string name)
        {
            return ((User)new AddNewChildCommand(this, ObjectType.UserAreaAssociation, name, index).Execute()).UserAreaAssociations[index];
        }

        /// <summary>
        /// This method updates the user area associations.
        /// </summary>
        /// <param name="listOfAssociatedAreas">This reference variable holds the users associated area collection.</param>
        public void UpdateUserAreaAssociations(ReadOnlyCollection<Area> listOfAssociatedAreas)
        {
            List<Area> associatedAreaList = listOfAssociatedAreas.OrderBy(A => A.Id).ToList();
            ReadOnlyCollection<UserAreaAssociation> userAreaAssociationList = GetUserAreaAssociations();

            int areaIndex = 0;
            int associatedAreaIndex = 0;

            while (areaIndex < userAreaAssociationList.Count && associatedAreaIndex < associatedAreaList.Count)
            {
                if (userAreaAssociationList[areaIndex].Area.Id < associatedAreaList[associatedAreaIndex].Id)
                {
                    this.UserAreaAssociations[areaIndex].Delete();
                }
                else if (userAreaAssociationList[areaIndex].Area.Id > associatedAreaList[associatedAreaIndex].Id)
                {
                    this.UserAreaAssociations.InsertNew(areaIndex).Area = associatedAreaList[associatedAreaIndex];
                    ++associatedAreaIndex;
                    ++areaIndex;
                }
                else
                {
                    ++areaIndex;
                    ++associatedAreaIndex;
                }
            }

            // This loop deletes the contents of the user area Association that are not currently assigned to the user.
            // the while and the for loop are structured this way to avoid infinite loops which happend when using a for loop with if else post.increments
            while (areaIndex < this.UserAreaAssociations.Count)
            {
                this.UserAreaAssociations[areaIndex].Delete();
            }

            // This loop add the areas associated with the user to the Use Area Association.
            while (associatedAreaIndex < associatedAreaList.Count)
            {
                this.UserAreaAssociations.AddNew().Area = associatedAreaList[associatedAreaIndex];
                ++associatedAreaIndex;
            }

            Project.Fetch().GetDomains()[0].RootArea.UpdateAlertConfigAsPerUserAreaAccess(this);
        }

        #endregion

        #region User Timeclock Association

        /// <summary>
        /// This method returns the UserTimeClockAssociations.
        /// </summary>
        /// <returns>Collection to store UserTimeClockAssociation</returns>
        public ReadOnlyCollection<UserTimeClockAssociation> GetUserTimeClockAssociations()
        {
            return this.UserTimeClockAssociations.GetContents();
        }

        /// <summary>
        /// This method encapsulate all the steps associted with adding a userTimeClockAssociation.
        /// </summary>
        /// <returns>returns the added UserTimeClockAssociation</returns>
        public UserTimeClockAssociation AddNewUserTimeClockAssociation()
        {
            User returnedUser = (User)new AddNewChildCommand(this, ObjectType.UserTimeClockAssociation).Execute();
            return returnedUser.UserTimeClockAssociations[returnedUser.UserTimeClockAssociations.Count - 1];
        }

        /// <summary>
        /// This method encapsulate all the steps associted with adding a userTimeClockAssociation.
        /// </summary>
        /// <param name="name">name to be added to the new UserTimeClockAssociation.</param>
        /// <returns>returns the added userTimeClockAssociation   object.</returns>
        public UserTimeClockAssociation AddNewUserTimeClockAssociation(string name)
        {
            User returnedUser = (User)new AddNewChildCommand(this, ObjectType.UserTimeClockAssociation, name).Execute();
            return returnedUser.UserTimeClockAssociations[returnedUser.UserTimeClockAssociations.Count - 1];
        }

        /// <summary>
        /// This method encapsulate all the steps associted with adding a userTimeClockAssociation.
        /// </summary>
        /// <param name="index">Index where the UserTimeClockAssociation to be added.</param>
        /// <returns>returns the added userTimeClockAssociation   object.</returns>
        public UserTimeClockAssociation AddNewUserTimeClockAssociation(int index)
        {
            return ((User)new AddNewChildCommand(this, ObjectType.UserTimeClockAssociation, index).Execute()).UserTimeClockAssociations[index];
        }

        /// <summary>
        /// This method encapsulate all the steps associted with adding a userTimeClockAssociation.
        /// </summary>
        /// <param name="index">index where the UserTimeClockAssociation to be added.</param>
        /// <param name="name">name to be added to the new UserTimeClockAssociation.</param>
        /// <returns>returns the added userTimeClockAssociation.</returns>
        public UserTimeClockAssociation AddNewUserTimeClockAssociation(int index, string name)
        {
            return ((User)new AddNewChildCommand(this, ObjectType.UserTimeClockAssociation, name, index).Execute()).UserTimeClockAssociations[index];
        }

        #endregion

        /// <summary>
        /// This method returns a collection of User Macro Presets.
        /// </summary>
        /// <returns>returns a collection of User Macro Presets.</returns>
        public ReadOnlyCollection<UserMacroAssociation> GetUserMacroAssociations()
        {
            return this.UserMacroAssociations.GetContents();
        }

        /// Keep an observable collection in memory to avoid calling the linq method GetContents() every time the Designer calls that method. GetContents().ToObservableCollection() also forces a complete collection recreation every time the parent method is called.
		public BelridorObservableReadOnlyCollection<UserMacroAssociation> ObservableUserMacroAssociations
        {
            get
            {
                return this.UserMacroAssociations.GetObservableContents();
            }
        }

        public bool IsPresetInUserMacroAssociationList(Preset macroPreset)
        {
            return this.ObservableUserMacroAssociations.Where(x => (object)x.MacroPreset == (object)macroPreset).Any();
        }
        /// <summary>
        /// This method encapsulate all the steps associated with adding a userMacroAssociation.
        /// </summary>
        /// <param name="macroPreset"></param>
        /// <returns></returns>
        internal UserMacroAssociation AddNewUserMacroAssociation(Preset macroPreset)
        {
            User returnedUser = (User)new AddNewUserMacroAssociationCommand(this, macroPreset).Execute();
            return returnedUser.UserMacroAssociations[returnedUser.UserMacroAssociations.Count - 1];
        }

        /// <summary>
        /// Internal method used to add a new user macro association
        /// Used for added the relationship for in memory changes, like new preset addition in system setup
        /// </summary>
        /// <param name="macroPreset"></param>
        /// <returns></returns>
        internal UserMacroAssociation AddNewUserMacroAssociationInternal(Preset macroPreset)
        {
            return UserMacroAssociations.AddNew(macroPreset);
        }

        #region Report Templates

        /// <summary>
        /// Gets the Next Object name for the given child type.
        /// </summary>
        /// <param name="childObjectType">Child Object type for which the name to be generated.</param>
        /// <param name="baseName">Base name.</param>
        /// <param name="numberLength">Length of number.</param>
        /// <returns>Next name.</returns>
        public string GetNextChildObjectName(ObjectType childObjectType, string baseName, int numberLength)
        {
            string name = string.Empty;

            switch (childObjectType)
            {
                case ObjectType.ReportTemplate:
                    name = this.ReportTemplates.GetNextObjectName(baseName, numberLength);
                    break;
                default:
                    throw new BelridorException(I18NStringKey.UnsupportedChildObjectTypeExceptionMessage, new object[] { childObjectType.ToString() });
            }

            return name;
        }

        /// <summary>
        /// This method encapsulate all the steps associted with adding a ReportTemplate.
        /// </summary>
        /// <param name="reportfunction">reportfunction associated with the ReportTemplate.</param>
        /// <returns>returns the added ReportTemplate</returns>
        public ReportTemplate AddNewReportTemplate(ReportFunctionInfo reportfunction)
        {
            User returnUser = (User)new AddNewReportTemplateChildCommand(this, reportfunction).Execute();
            return returnUser.ReportTemplates[returnUser.ReportTemplates.Count - 1];
        }

        /// <summary>
        /// This method encapsulate all the steps associted with adding a ReportTemplate.
        /// </summary>
        /// <param name="name">name to be added to the new ReportTemplate.</param>
        /// <param name="reportfunction">reportfunction associated with the ReportTemplate.</param>
        /// <returns>returns the added ReportTemplate</returns>
        public ReportTemplate AddNewReportTemplate(string name, ReportFunctionInfo reportfunction)
        {
            User returnUser = (User)new AddNewReportTemplateChildCommand(this, reportfunction, name).Execute();
            return returnUser.ReportTemplates[returnUser.ReportTemplates.Count - 1];
        }

        /// <summary>
        /// Removes the report template using id.
        /// </summary>
        /// <param name="reportTemplateId">Report Template id which needs to be removed.</param>
        public void RemoveReportTemplate(uint reportTemplateId)
        {
            ReportTemplate reportTemplate = ReportTemplate.Fetch(reportTemplateId);
            if (reportTemplate != null)
            {
                reportTemplate.Delete();
            }
        }

        /// <summary>
        /// Removes the report template from a given report template.
        /// </summary>
        /// <param name="reportTemplate">Report Template object which needs to be removed.</param>
        public void RemoveReportTemplate(ReportTemplate reportTemplate)
        {
            if (reportTemplate != null)
            {
                reportTemplate.Delete();
            }
        }

        /// <summary>
        /// Removes all report templates.
        /// </summary>
        public void RemoveReportTemplates()
        {
            if (this.reportTemplateList != null)
            {
                this.reportTemplateList.DeleteAll();
            }
        }

        /// <summary>
        /// This method encapsulate all the steps associted with adding a new ReportTemplate.
        /// </summary>
        /// <param name="reportfunction">reportfunction associated with the ReportTemplate.</param>
        /// <returns>returns the added ReportTemplate</returns>
        internal DomainObjectBase AddNewReportTemplateInternal(ReportFunctionInfo reportfunction)
        {
            this.ReportTemplates.AddNew(reportfunction);
            return this.ReportTemplates[this.ReportTemplates.Count - 1];
        }

        /// <summary>
        /// This method encapsulate all the steps associted with adding a new ReportTemplate.
        /// </summary>
        /// <param name="name">name to be added to the new ReportTemplate.</param>
        /// <param name="reportfunction">reportfunction associated with the ReportTemplate.</param>
        /// <returns>returns the added ReportTemplate</returns>
        internal DomainObjectBase AddNewReportTemplateInternal(ReportFunctionInfo reportfunction, string name)
        {
            this.ReportTemplates.AddNew(name, reportfunction);
            return this.ReportTemplates[this.ReportTemplates.Count - 1];
        }
        #endregion

        #region User Alert Configuration

        /// <summary>
        /// Gets the user alert configurations.
        /// </summary>
        private UserAlertConfigurationList ChildUserAlertConfigurations
        {
            get
            {
                if (this.childUserAlertConfigurations == null)
                {
                    this.childUserAlertConfigurations = new UserAlertConfigurationList(this, "childUserAlertConfigurations");
                    this.childUserAlertConfigurations.Fetch();
                }
                return this.childUserAlertConfigurations;
            }
        }

        /// <summary>
        /// This method returns a collection of UserAlertConfiguration which owns current User object as Parent   .
        /// </summary>
        /// <returns>returns a collection of user alert configuration.</returns>
        public ReadOnlyCollection<UserAlertConfiguration> GetChildUserAlertConfigurations()
        {
            return this.ChildUserAlertConfigurations.GetContents();
        }

        /// <summary>
        /// Keep an observable collection in memory to avoid calling the linq method GetContents() every time the Designer calls that method. GetContents().ToObservableCollection() also forces a complete collection recreation every time the parent method is called.
		/// </summary>
		/// <returns>ObservableCollection of UserAlertConfiguration.</returns>
		public BelridorObservableReadOnlyCollection<UserAlertConfiguration> ObservableChildUserAlertConfigurationList
        {
            get
            {
                return this.ChildUserAlertConfigurations.GetObservableContents();
            }
        }

        /// <summary>
        /// This method encapsulate all the steps associted with adding a UserAlertConfiguration to User.
        /// </summary>
        /// <param name="notificationFrequency">UserNotificationFrequency associated with the UserAlertConfiguration.</param>
        /// <returns>returns the added UserAlertConfiguration</returns>
        internal UserAlertConfiguration AddNewUserAlertConfiguration(UserNotificationFrequency notificationFrequency)
        {
            AddUserAlertConfigurationCommand command = new AddUserAlertConfigurationCommand(this, notificationFrequency);

            User user = (User)command.Execute();
            return user.ChildUserAlertConfigurations[user.ChildUserAlertConfigurations.Count - 1];
        }

        internal UserAlertConfiguration AddNewChildUserAlertConfigurationInternal(UserNotificationFrequency notificationFrequency)
        {
            return this.ChildUserAlertConfigurations.AddNew(notificationFrequency);
        }

        #endregion
        #region User preference association
        /// <summary>
        /// This method returns a collection of user preferences its child user preference association.
        /// </summary>
        /// <returns> Collection of User Preference Association</returns>		
        public ReadOnlyCollection<UserPreferenceAssociation> GetChildUserPreferenceAssociations()
        {
            return this.ChildUserPreferenceAssociations.GetContents();
        }

        /// Keep an observable collection in memory to avoid calling the linq method GetContents() every time the Designer calls that method. GetContents().ToObservableCollection() also forces a complete collection recreation every time the parent method is called.
		public BelridorObservableReadOnlyCollection<UserPreferenceAssociation> ObservableChildUserPreferenceAssociations
        {
            get
            {
                return this.ChildUserPreferenceAssociations.GetObservableContents();
            }
        }

        internal UserPreferenceAssociation AddNewUserPreferenceAssociation(UserPreference userPreference)
        {
            User user = (User)new AddNewUserPreferenceAssociationCommand(this, userPreference).Execute();
            return user.ChildUserPreferenceAssociations[this.ChildUserPreferenceAssociations.Count - 1];
        }

        internal UserPreferenceAssociation AddNewUserPreferenceAssociationInternal(UserPreference userPreference)
        {
            return this.ChildUserPreferenceAssociations.AddNew(userPreference);
        }
        #endregion
        #region Generics Methods region

        /// <summary>
        /// Simple method for adding a child of this type, empty.
        /// used for undo/redo operations.
        /// </summary>
        /// <returns>new child</returns>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
        {
            switch (childObjectType)
            {
                case ObjectType.UserAreaAssociation:
                    return UserAreaAssociations.AddNew();
                case ObjectType.UserTimeClockAssociation:
                    return UserTimeClockAssociations.AddNew();
                case ObjectType.UserMacroAssociation:
                    return UserMacroAssociations.AddNew();
                default:
                    throw new NotSupportedException(DomainObjectBase.stringManager.GetExceptionString(I18NStringKey.DataManager_DomainObjectBase_AddNeWChildInvalid, new object[] { childObjectType.ToString(), ObjectType.ToString() }));
            }
        }

        /// <summary>
        /// Simple method for adding a child of this type with a given name, empty.
        /// used for undo/redo operations.
        /// </summary>
        /// <param name="name">name for the new child</param>
        /// <returns>new child</returns>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name)
        {
            switch (childObjectType)
            {
                case ObjectType.UserAreaAssociation:
                    return UserAreaAssociations.AddNew(name);
                case ObjectType.UserTimeClockAssociation:
                    return UserTimeClockAssociations.AddNew(name);
                case ObjectType.UserMacroAssociation:
                    return ((DomainObjectListBase<UserMacroAssociation, User>)this.UserMacroAssociations).AddNew(name);
                default:
                    throw new NotSupportedException(DomainObjectBase.stringManager.GetExceptionString(I18NStringKey.DataManager_DomainObjectBase_AddNeWChildInvalid, new object[] { childObjectType.ToString(), ObjectType.ToString() }));
            }
        }

        /// <summary>
        /// Simple method for adding a child of this type with a given index, empty.
        /// used for undo/redo operations.
        /// </summary>
        /// <param name="index">index for the new child</param>
        /// <returns>new child</returns>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index)
        {
            switch (childObjectType)
            {
                case ObjectType.UserAreaAssociation:
                    return this.UserAreaAssociations.InsertNew(index);
                case ObjectType.UserTimeClockAssociation:
                    return this.UserTimeClockAssociations.InsertNew(index);
                case ObjectType.UserMacroAssociation:
                    return this.UserMacroAssociations.InsertNew(index);
                default:
                    throw new NotSupportedException(DomainObjectBase.stringManager.GetExceptionString(I18NStringKey.DataManager_DomainObjectBase_AddNeWChildInvalid, new object[] { childObjectType.ToString(), ObjectType.ToString() }));
            }
        }

        /// <summary>
        /// Simple method for adding a child of this type with a given index
        /// and name, empty. Used for undo/redo operations.
        /// </summary>
        /// <param name="index">index for the new child</param>
        /// <param name="name">name for the new child</param>
        /// <returns>new child</returns>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index, string name)
        {
            switch (childObjectType)
            {
                case ObjectType.UserAreaAssociation:
                    return this.UserAreaAssociations.InsertNew(index, name);
                case ObjectType.UserTimeClockAssociation:
                    return this.UserTimeClockAssociations.InsertNew(index, name);
                case ObjectType.UserMacroAssociation:
                    return this.UserMacroAssociations.InsertNew(index, name);
                default:
                    throw new NotSupportedException(DomainObjectBase.stringManager.GetExceptionString(I18NStringKey.DataManager_DomainObjectBase_AddNeWChildInvalid, new object[] { childObjectType.ToString(), ObjectType.ToString() }));
            }
        }

        /// <summary>
        /// This internal method is used to assign items.
        /// </summary>
        /// <param name="itemToAssign">the domain object base item to assign</param>
        internal override void AssignItemInternal(ProjectDomainObjectBase itemToAssign)
        {
            switch (itemToAssign.ObjectType)
            {
                case ObjectType.AlertSettings:
                    this.AssignedAlertSettingsRef.AssignItem((AlertSettings)itemToAssign);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.InvalidArgumentExceptionMessage, new object[] { typeof(User).ToString() });
            }
        }

        /// <summary>
        /// This internal method is used to unassign items.
        /// </summary>
        /// <param name="itemToUnassign">the domain object base item to unassign</param>
        internal override void UnassignItemInternal(ProjectDomainObjectBase itemToUnassign)
        {
            switch (itemToUnassign.ObjectType)
            {
                case ObjectType.AlertSettings:
                    this.AssignedAlertSettingsRef.UnassignItem((AlertSettings)itemToUnassign);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.InvalidArgumentExceptionMessage, new object[] { typeof(User).ToString() });
            }
        }

        /// <summary>
        /// Called when fetching from the database, to make associations.
        /// </summary>
        /// <param name="itemToLoad">parent to assign to this object</param>
        internal override void LoadItemInternal(DomainObjectBase itemToLoad)
        {
            switch (itemToLoad.ObjectType)
            {
                case ObjectType.AlertSettings:
                    if (this.assignedAlertSettingsRef == null)
                    {
                        this.assignedAlertSettingsRef = new Association<AlertSettings, User>(this, AssignedAlertSettingsPropertyName);
                    }
                    this.AssignedAlertSettingsRef.LoadItem((AlertSettings)itemToLoad);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.InvalidArgumentExceptionMessage, new object[] { typeof(User).ToString() });
            }
        }

        /// <summary>
        /// Adds the child object to the appropriate list.
        /// </summary>
        /// <param name="child">child object</param>
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.UserPreferenceAssociation:
                    this.ChildUserPreferenceAssociations.LoadItem((UserPreferenceAssociation)child);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.InvalidArgumentExceptionMessage, new object[] { typeof(Area).ToString() });
            }
        }

        #endregion

        #region Authenticate domainobject

        /// <summary>
        /// Authenticate's the domain object.
        /// </summary>
        /// <param name="domainObject">Domain object.</param>
        /// <returns>True or false.</returns>
        public bool Authenticate(ProjectDomainObjectBase domainObject)
        {
            ObjectType objType = domainObject.ObjectType;
            switch (objType)
            {
                case ObjectType.TimeClock:
                    //Get the outputs of the timeclock, Check if any one of them is partition wall, Fail the authentication if not accessible
                    //If not a parition, check the area association of the output and timeclock.
                    List<ProjectDomainObjectBase> assignableObjectsOfTimeclock = (domainObject as TimeClock).GetChildTimeclockAssignableObjectAssociations().Select(p => p.AssignableObjectAssignedTo).ToList();
                    return this.AreAssignedOutputsAccessibleToUser(assignableObjectsOfTimeclock, this);
                case ObjectType.Preset:
                    //Get the outputs of the preset, Check if any one of them is partition wall, Fail the authentication if not accessible
                    //If not a parition, check the area association of the output and preset.
                    List<ProjectDomainObjectBase> assignableObjectsOfPreset = (domainObject as Preset).GetChildPresetAssignments().Select(p => p.AssignableObject as ProjectDomainObjectBase).ToList();
                    return this.AreAssignedOutputsAccessibleToUser(assignableObjectsOfPreset, this);
                default:
                    throw new NotImplementedException();
            }
        }


        /// <summary>
        /// This method checks if the assigned outputs(timeaclock or preset) are accessible to user.
        /// </summary>
        /// <param name="assignedObjects">assigned object collection</param>
        /// <param name="user">user validated for timeclock</param>
        /// <returns>true if the outputs are accessible to users, else false</returns>
        public bool AreAssignedOutputsAccessibleToUser(List<ProjectDomainObjectBase> assignedObjects, User user)
        {
            DomainObjectBase assignableObjectContainer = null;
            ReadOnlyCollection<Area> memberArea;
            foreach (ProjectDomainObjectBase assignableObj in assignedObjects)
            {
                memberArea = new ReadOnlyCollection<Area>(new List<Area>());
                if ((assignableObj as IAssignableObject).ControlType == ControlType.PartitionWall)
                {
                    if (!(assignableObj as PartitionWall).IsAccessible(user))
                    {
                        // Box Should not be shown as we have FAILED the authentication.
                        return false;
                    }
                }
                else
                {
                    // Get the containing domain objects and member areas.
                    assignableObjectContainer = Area.FindContainingDomainObjectAndMemberAreas(assignableObj, ref memberArea);
                }

                //Check if the first container is valid and has access for the current user
                if ((assignableObjectContainer is Area) && !(assignableObjectContainer as Area).IsAccessibleForCurrentUser(user))
                {
                    return false;
                }

                // Check the area association for the direct area which itself is the member area of the assignable objects
                if (!memberArea.All(area => area.IsAccessibleForCurrentUser(user)))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Used by QCP only. Checks whether a user has access to a particular area. Checks not only against the user 
        /// area associations but also recurses up the heirarchy chain in order to check parent areas all the way up until
        /// the topmost area.
        /// </summary>
        internal bool CanAccessArea(Area area)
        {
            if (UserAreaAssociations.ToList().Exists(x => x.Area.Id == area.Id))
            {
                return true;
            }

            if (area.BelridorParent.ObjectType == ObjectType.Area)
            {
                return CanAccessArea(area.BelridorParent as Area);
            }

            return false;
        }

        #endregion  // Authenticate domainobject
    }
}
