/*
 * Represents a login account for the system, with a login id, a role, a disabled flag and a
 * password stored only as a salted SHA-256 hash. The static constructor registers validation rules
 * on the login id and the password, and SetPropertyInternal runs those rules before applying a
 * change and rehashing a new password with a fresh salt. Instances come from the cache when
 * present, and otherwise are read from a data reader or the database and then added to the cache.
 * WriteProperties writes the fields out, including the password hash and salt as bytes. A fixed
 * table of whitelisted login ids can also be checked against the stored hash.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.TorneNo;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// UID defines information uniquely identifying a system user. This information is used for accessing the system (load console)
    /// </summary>
    [BelridorLogging]
    public class SystemUser : ProjectDomainObjectBase
    {
        /// <summary>
        /// Property-name constants double as the database column names in InitializeFromDatabase,
        /// as the writer keys in WriteProperties, and as the switch cases in SetPropertyInternal,
        /// so renaming one affects all three.
        /// </summary>
        public const string SecurityAlgPropertyName = "PassphraseSecurityAlg";
        public const string LoginIdPropertyName = "LoginId";
        public const string PasswordPropertyName = "Passphrase";
        public const string RolePropertyName = "Role";
        public const string Salt1PropertyName = "PassphraseSalt";
        public const string ProcessorSalt1PropertyName = "ProcSalt1";
        internal const string IsUserDisabledPropertyName = "IsUserDisabled";
        /// <summary>
        /// Matches only strings containing no whitespace character at all, so "ab c" fails as well
        /// as " abc".
        /// </summary>
        public const string regexForLeadingTrailingSpaces = "^[^\\s]+$";
        /// <summary>
        /// Accepts 0 to 33 characters; a 34-character value fails.
        /// </summary>
        public const string regexForMaxLength = @"^.{0,33}$";
        public const string regexForMinLength = @"^.{6,}$";
        // one digit Minimum
        public const string regexForAtleastOneDigit = @"[0-9]+";
        /// <summary>
        /// Requires at least one character, so an empty login id fails.
        /// </summary>
        public const string regexForEmptyString = @"^.+$";
        public const uint MaximumSystemUsersCountInProject = 16;
        public const int MinimumPasswordScore = 3;
        /// <summary>
        /// New users are created with the User role unless the role-taking constructor is used.
        /// </summary>
        private SystemUserRole role = SystemUserRole.User;
        private PasswordSecurityAlg passphraseSecurityAlg;
        private bool isUserDisabled;
        private string loginId;
        /// <summary>
        /// Holds the hex hash of salt plus password, never the plain text. It is null until a
        /// password is first hashed.
        /// </summary>
        private string passphrase;
        /// <summary>
        /// Per-user salt. Any password check has to use this same salt, so it is replaced whenever
        /// the password hash is replaced.
        /// </summary>
        private string salt1;        

        #region Custom library leaving in place for whitelisted logins
        /// <summary>
        /// Maps whitelisted login ids to the plain passwords they are checked against. It is static
        /// and shared by every instance.
        /// </summary>
        private static readonly Dictionary<string, string> WhiteListedTelnetLoginCredentials = new Dictionary<string, string>
                                                                                 {
                                                                                     {"belridor", "<integration-password>"}, { "admin", "<admin-password>" }, { "itsthebishop", ""}
                                                                                 };
        #endregion

        #region Static Constructor

        /// <summary>
        /// Registers rules keyed by type and property name. SetPropertyInternal calls PreValidate
        /// with the incoming value, so the password rules see the plain text before it is hashed.
        /// </summary>
        static SystemUser()
        {
            StringValidationRules.Create(typeof(SystemUser), LoginIdPropertyName, I18NStringKey.EXCEPTION_SYSTEMUSER_LOGINID_EMPTY, regexForEmptyString);
            StringValidationRules.Create(typeof(SystemUser), LoginIdPropertyName, I18NStringKey.EXCEPTION_SYSTEMUSER_LOGINID_WHITESPACE, regexForLeadingTrailingSpaces);
            StringValidationRules.Create(typeof(SystemUser), LoginIdPropertyName, I18NStringKey.EXCEPTION_SYSTEMUSER_LOGINID_MAXLENGTH, regexForMaxLength);
            DuplicateSystemUserLoginIDInProject.Create(typeof(SystemUser), LoginIdPropertyName, I18NStringKey.EXCEPTION_SYSTEMUSER_DUPLICATE_LOGINID);
            StringValidationRules.Create(typeof(SystemUser), PasswordPropertyName, I18NStringKey.EXCEPTION_SYSTEMUSER_PASSWORD_MAXLENGTH, regexForMaxLength);
            ValidatePasswordScore.Create(typeof(SystemUser), PasswordPropertyName, I18NStringKey.EXCEPTION_SYSTEMUSER_PASSWORD_WEAK);
        }

        #endregion

        #region Properties

        public PasswordSecurityAlg PassphraseSecurityAlg
        {
            get
            {
                return passphraseSecurityAlg;
            }
            set
            {
                // Setters route through SetProperty rather than assigning the field, so the
                // validation, change notification and dirty marking in SetPropertyInternal apply.
                SetProperty(SecurityAlgPropertyName, value);
            }
        }

        public bool IsUserDisabled
        {
            get
            {
                return isUserDisabled;
            }
            set
            {
                SetProperty(IsUserDisabledPropertyName, value);
            }
        }

        public string LoginId
        {
            get
            {
                return loginId;
            }
            set
            {
                SetProperty(LoginIdPropertyName, value);
            }
        }

        public string Password
        {
            get
            {
                return passphrase;
            }
            set
            {
                // The getter returns the stored hash, while the setter takes plain text and hashes
                // it.
                SetProperty(PasswordPropertyName, value);
            }
        }

        public SystemUserRole Role 
        {
            get
            {
                return role;
            }
            set
            {
                SetProperty(RolePropertyName, value);
            }
        }

        /// <summary>
        /// Checks if the user is white listed according to the white listed id & password mapping.
        /// </summary>
        public bool IsWhiteListedSystemUser
        {
            get
            {
                // Needs both a whitelisted id and a stored hash that equals the hash of this
                // user's salt combined with the whitelisted password. The short-circuit prevents
                // the dictionary lookup for unknown ids, which would throw.
                return WhiteListedTelnetLoginCredentials.ContainsKey(LoginId) &&
                       MatchPassword(Password, WhiteListedTelnetLoginCredentials[LoginId]);
            }
        }

        /// <summary>
        /// Checks if the user is 'itsthebishop' as no password and hence should receive special handling.
        /// </summary>
        public bool IsDefaultHomeControlUser
        {
            get
            {
                // The id comparison runs first, so the dictionary lookup only happens for an id
                // known to be in the table.
                return LoginId.Equals("itsthebishop") &&
                       MatchPassword(Password, WhiteListedTelnetLoginCredentials[LoginId]);
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Used only when loading from the database; every other field is filled by
        /// InitializeFromDatabase.
        /// </summary>
        private SystemUser()
        {
            ObjectType = ObjectType.SystemUser;
        }

        /// <summary>
        /// Hashes the password with a fresh salt straight into the fields, without going through
        /// SetProperty, so the property rules are not run on this path.
        /// </summary>
        private SystemUser(string loginId, string password, Project belridorParent) :
            base(ObjectType.SystemUser, loginId, belridorParent)
        {
            this.loginId = loginId;

            // password hashing process
            salt1 = SHA256HashGenerator.GetGenerator().GenerateSalt();
            passphrase = SHA256HashGenerator.GetGenerator().GetHashValue(CombineSaltWithPassword(salt1, password));
        }

        private SystemUser(string loginId, string password, Project belridorParent, SystemUserRole role) :
            this(loginId, password, belridorParent)
        {
            this.role = role;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Returns null for ids queued for deletion. Otherwise it returns the cached instance, or
        /// builds one from the given reader or from a database query when the reader is null.
        /// </summary>
        private static SystemUser FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.SystemUser, id))
            {
                return null;
            }

            // The cache check comes first, so an instance already in memory is reused and the
            // reader row is ignored.
            SystemUser systemUser = Cache.GetCache().Get(ObjectType.SystemUser, id) as SystemUser;

            if (systemUser == null)
            {
                systemUser = new SystemUser();

                if (reader == null)
                {
                    systemUser.DBFetch(id);
                }
                else
                {
                    systemUser.InitializeFromDatabase(reader);
                }
            }
            // Both the cached and the freshly loaded instance pass through ValidateAndReturn.
            return ValidateAndReturn(systemUser);
        }
        #endregion

        #region Creation & fetching

        internal static SystemUser Create(string loginId, string password, Project parent)
        {
            return new SystemUser(loginId, password, parent);
        }

        /// <summary>
        /// Reads the id from the current row, then takes the cache-or-load path in FetchInternal.
        /// </summary>
        internal static SystemUser CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            uint id = GetSystemUserIdFromReader(reader);
            return FetchInternal(id, reader);
        }

        /// <summary>
        /// Fetch a SystemUser Object for the specified database id and put into cache
        /// </summary>
        /// <param name="id">the database id number of the user</param>
        public static SystemUser Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// When the query returns no row, the object keeps its constructor defaults and is not
        /// added to the cache here.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider dataAccess = DataAccessManager.NewProjectProvider("sel_SystemUser"))
            {
                dataAccess.Add("@InpSystemUserID", id);

                IBelridorDataReader reader = dataAccess.ExecuteReader();

                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// The do-while handles the first result set before calling NextResult, so rows across
        /// every result set are loaded. A null reader is rejected up front.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.EXCEPTION_DDOBJECT_LOADALL_INVALID_INPUT, "reader");
            }

            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }
        /// <summary>
        /// Check if a system user has been whitelisted to allow telnet login to the system.
        /// </summary>
        /// <param name="loginId">Username/LoginID to be checked against the whitelist.</param>
        /// <returns>True if whitelisted else false</returns>
        public static bool IsWhiteListedLoginId(string loginId)
        {
            // Checks only the id, not the password.
            return WhiteListedTelnetLoginCredentials.ContainsKey(loginId);
        }

        /// <summary>
        /// Gets the password for a whitelisted user.
        /// </summary>
        /// <param name="loginId">Username/LoginID to extract password</param>
        /// <returns></returns>
        public static string GetWhiteListedUserPassphrase(string loginId)
        {
            // Indexing throws KeyNotFoundException for an id that is not in the table, so callers
            // should check IsWhiteListedLoginId first.
            return WhiteListedTelnetLoginCredentials[loginId];
        }

        private static uint GetSystemUserIdFromReader(IBelridorDataReader reader)
        {
            return (uint)reader.GetUInt32("SystemUserID");
        }
        #endregion


        #region Implementation of DomainObjectBase Methods

        /// <summary>
        /// Validate and Set the properties specific first
        /// If the property doesn't exist here then invoke the base method
        /// </summary>
        /// <param name="propertyName">Name of the property</param>
        /// <param name="propertyValue">Value of the property</param>
        /// <returns></returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            object oldValue = null;
            // Runs before any field changes, so a value that fails a rule leaves the object
            // untouched.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            switch (propertyName)
            {
                case LoginIdPropertyName:
                    oldValue = loginId;
                    // A null value would throw at ToString here, before any comparison.
                    string loginIdNewValue = propertyValue.ToString();
                    if (loginId != loginIdNewValue)
                    {
                        loginId = loginIdNewValue;
                        RaisePropertyChangeAndMarkDirty(LoginIdPropertyName);
                    }
                    break;
                case PasswordPropertyName:
                    oldValue = passphrase;

                    // With no stored hash yet, the value is hashed unconditionally with a new
                    // salt.
                    if (oldValue == null)
                    {
                        // password generation
                        string newSalt = SHA256HashGenerator.GetGenerator().GenerateSalt();
                        string hashPassword = SHA256HashGenerator.GetGenerator().GetHashValue(CombineSaltWithPassword(newSalt, (string)propertyValue));
                        passphrase = hashPassword;
                        salt1 = newSalt;

                        RaisePropertyChangeAndMarkDirty(PasswordPropertyName);
                    }
                    else
                    {
                        // Hashes the new plain text with the current salt and compares it to the
                        // stored hash. Setting the same password again changes nothing and does
                        // not mark the object dirty.
                        bool match = MatchPassword((string)oldValue, (string)propertyValue);
                        if (!match)
                        {
                            // password generation
                            string newSalt = SHA256HashGenerator.GetGenerator().GenerateSalt();
                            string hashPassword = SHA256HashGenerator.GetGenerator().GetHashValue(CombineSaltWithPassword(newSalt, (string)propertyValue));
                            passphrase = hashPassword;
                            salt1 = newSalt;

                            RaisePropertyChangeAndMarkDirty(PasswordPropertyName);
                        }
                    }
                    break;
                case RolePropertyName:
                    oldValue = role;
                    SystemUserRole systemUserRoleNewValue = (SystemUserRole)propertyValue;
                    if (role != systemUserRoleNewValue)
                    {
                        role = systemUserRoleNewValue;
                        RaisePropertyChangeAndMarkDirty(RolePropertyName);
                    }
                    break;
                case IsUserDisabledPropertyName:
                    oldValue = isUserDisabled;
                    if (isUserDisabled != (bool)propertyValue)
                    {
                        isUserDisabled = (bool)propertyValue;
                        RaisePropertyChangeAndMarkDirty(IsUserDisabledPropertyName);
                    }
                    break;
                default:
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            // Returns the previous field value. For the password this is the old hash, not plain
            // text.
            return oldValue;
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed while fields are filled from the row, so loading does not
            // raise change notifications.
            SuppressEvent = true;
            id = GetSystemUserIdFromReader(reader);
            sortOrder = (int)reader.GetInt32("SortOrder");
            // The display name is taken from the same column as the login id.
            name = reader.GetString(LoginIdPropertyName);

            // The parent is the project with id 1, resolved lazily through Project.Fetch on first
            // access.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(1u, Project.Fetch));

            loginId = reader.GetString(LoginIdPropertyName);
            byte[] passwordBytes = reader.GetBinary(PasswordPropertyName);
            // Stored binary becomes an uppercase hex string without separators; for example, bytes
            // 0xAB,0x01 give "AB-01" and then "AB01".
            passphrase = BitConverter.ToString(passwordBytes).Replace("-",String.Empty);
            
            byte roleByte = reader.GetByte(RolePropertyName);
            role = (SystemUserRole)Enum.ToObject(typeof(SystemUserRole), roleByte);
            salt1 = reader.GetString(Salt1PropertyName);
            isUserDisabled = reader.GetBool(IsUserDisabledPropertyName);
            byte securityAlgByte = reader.GetByte(SecurityAlgPropertyName);
            passphraseSecurityAlg = (PasswordSecurityAlg)Enum.ToObject(typeof(PasswordSecurityAlg), securityAlgByte);
            // Marked old before it is cached, so a freshly loaded user does not count as a change.
            MarkOld();
            SuppressEvent = false;

            Cache.GetCache().Add(this);
        }
        #endregion

        #region Implementation of Writable

        internal override void WriteProperties(IWriter writer)
        {
            // The id, type, parent and sort order are written first, followed by the user-specific
            // fields.
            writer.Write("Id", Id); // ID
            writer.Write("ObjectType", ObjectType);
            writer.Write("ParentID", BelridorParent.Id);
            writer.Write("ParentType", (UInt16)BelridorParent.ObjectType);
            writer.Write("SortOrder", sortOrder); // Sort Order

            writer.Write(LoginIdPropertyName, loginId);
            // The hex hash string is written as bytes through StringUtilities, not as text.
            writer.Write(PasswordPropertyName, GetPasswordInBytes());
            byte roleByte = (byte)role;
            writer.Write(RolePropertyName, roleByte);
            writer.Write(Salt1PropertyName, salt1);
            // Below property is added for the procesor to pull from procUserAndUidToDevice structure.
            // Since the processor will not have access to username- Hence we are having unique salt to identify the user
            // using password will be hashed using unique salt for processor.
            byte[] passwordSaltForProcessor = GetPasswordSaltForProcessor();
            writer.Write(ProcessorSalt1PropertyName, passwordSaltForProcessor);
            writer.Write(IsUserDisabledPropertyName, isUserDisabled);
            byte securityAlgByte = (byte)passphraseSecurityAlg;
            writer.Write(SecurityAlgPropertyName, securityAlgByte);
        }

        /// <summary>
        /// Gets the unique password salt used with processor authentication.
        /// </summary>
        /// <returns>password salt in bytes</returns>
        internal byte[] GetPasswordSaltForProcessor()
        {
            // Returns the same per-user salt, converted to bytes.
            return StringUtilities.GetValueInBytes(salt1);

        }

        internal byte[] GetPasswordInBytes()
        {
            return StringUtilities.GetValueInBytes(passphrase);
        }

        private bool MatchPassword(string oldPassword, string newPassword)
        {
            // The first argument is the stored hash and the second is plain text, which is
            // combined with the current salt before verification.
            return SHA256HashGenerator.GetGenerator().VerifyHash(oldPassword, CombineSaltWithPassword(salt1, newPassword));
        }

        private string CombineSaltWithPassword(string saltValue, string password)
        {
            // Salt comes first; for example, salt "s1" and password "pw" give "s1pw" before
            // hashing.
            return saltValue + password;
        }
        #endregion

        #region Delete
        protected override void DeleteDescendants()
        {
            // No Delete Descendants
        }
        #endregion

        #region Override Methods
        public override void CompileProcessorsToTransferTo()
        {
            // Disabled users are skipped, so no processors are compiled for them to be transferred
            // to.
            if (!this.IsUserDisabled)
                base.CompileProcessorsToTransferTo();
        }
        #endregion

        public static int GetPasswordScore(string password)
        {
            int score = 0;
            try
            {
                // A NullReferenceException from the strength check is logged and gives a score of
                // 0, which is below MinimumPasswordScore of 3.
                score = PasswordStrengthManager.GetPasswordScore(password);
            }
            catch (NullReferenceException ex)
            {
                Log.LogError(ex);
            }
            return score;
        }

        private static ILogger<SystemUser> Log => BelridorLogging<SystemUser>.Log;
    }
}
