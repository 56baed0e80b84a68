/*
 * Holds one project's outgoing mail server settings and keeps them consistent across editing,
 * validation, saving and the shared object cache. The static constructor registers the business
 * rules once. Every property change goes through SetPropertyInternal, which pre-validates the
 * value, skips unchanged values, and raises a change and marks the object dirty only when a value
 * differs. Objects come from Fetch or from a reader row via FetchInternal, which returns a cached
 * instance when there is one and otherwise builds one from the database; InitializeFromDatabase
 * always ends by adding the instance to the cache. The password field only ever holds encrypted
 * text: it is encrypted on set, decrypted on get, and written and read in encrypted form.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Email Server Settings Object containing Encrypted Credentials
    /// </summary>
    public class EmailServerSettings : ProjectDomainObjectBase
    {
        #region Fields - Private

        private bool isSslEncrptionRequired;
        private bool isAuthenticationRequired;
        /// <summary>
        /// Each of these strings is both the property name used by SetProperty and the registered
        /// rules, and the column name used by the reader and the writer, so renaming one affects
        /// both sides.
        /// </summary>
        private const string DatabaseRevisionProperty = "DatabaseRevision";
        private const string SortOrderProperty = "SortOrder";
        private const string ParentProjectIDProperty = "ParentProjectID";
        private const string EmailServerSettingsIdProperty = "EmailServerSettingsId";
        private const string ServerNameProperty = "ServerName";
        private const string PortNumberProperty = "PortNumber";
        private const string IsSslEncryptionRequiredProperty = "IsSslEncryptionRequired";
        private const string IsAuthenticationRequiredProperty = "IsAuthenticationRequired";
        private const string UserNameProperty = "UserName";
        private const string PasswordProperty = "Password";
        private const string SenderEmailProperty = "SenderEmail";
        private const string AliasNameProperty = "AliasName";
        private const string ObjectTypeProperty = "ObjectType";
        // fetch
        private const string SelectEmailServerSettings = "sel_EmailServerSettings";
        /// <summary>
        /// Parameter of the sel_EmailServerSettings query used by DBFetch.
        /// </summary>
        private const string EmailServerSettingsIdParameter = "@EmailServerSettingsId";
        /// <summary>
        /// WriteProperties writes the ID under this column name, while
        /// GetEmailServerSettingIdFromReader reads it from the EmailServerSettingsId column.
        /// </summary>
        private const string EmailServerSettingsId = "Id";
        #endregion

        #region Fields - Internal
        /// <summary>
        /// The name to use for the Email Server Settings
        /// </summary>
        internal const string EmailServerSettingsName = "EmailServerSettings";
        #endregion

        /// <summary>
        /// Port number used when none has been set
        /// </summary>
        public const int DefaultPortNumber = -1;

        /// <summary>
        /// DefaultPortNumber lies outside the 1 to 65535 range registered for PortNumber, so an
        /// unset port cannot be mistaken for a valid one.
        /// </summary>
        private int portNumber = DefaultPortNumber;
        /// <summary>
        /// The string fields start empty rather than null; ServerName, SenderEmail and AliasName
        /// are compared through an instance Equals call on these fields in SetPropertyInternal.
        /// </summary>
        private string userName = string.Empty;
        private string password = string.Empty;
        private string senderEmail = string.Empty;
        private string aliasName = string.Empty;
        private string serverName = string.Empty;

        #region Constructor

        /// <summary>
        /// Private constructor for creating a new EmailServerSettings
        /// </summary>
        private EmailServerSettings()
        {
            // The loading constructor runs the base's parameterless constructor, so it sets the
            // object type itself; ID, values and parent are filled in later by
            // InitializeFromDatabase.
            ObjectType = ObjectType.EmailServerSettings;
        }

        /// <summary>
        /// Used by Create for a new object owned by the given project and named
        /// EmailServerSettingsName.
        /// </summary>
        private EmailServerSettings(Project belridorParent) :
            base(ObjectType.EmailServerSettings, EmailServerSettingsName, belridorParent)
        {
        }

        #endregion

        #region Static Constructor

        /// <summary>
        /// Runs once, before the type is first used, so the rules are registered before any value
        /// reaches PreValidate.
        /// </summary>
        static EmailServerSettings()
        {
            // A property can carry several rules. ServerName needs at least one character and at
            // most 4000, so a 4001-character host name fails only the second rule.
            StringValidationRules.Create(typeof(EmailServerSettings), ServerNameProperty, I18NStringKey.NoServerHostName, @"^.+$");
            StringValidationRules.Create(typeof(EmailServerSettings), ServerNameProperty, I18NStringKey.ValueLengthBetween1AndXChars, @"^.{1,4000}$");
            StringValidationRules.Create(typeof(EmailServerSettings), PortNumberProperty, I18NStringKey.PortNumberMustBeSpecified, @"^.+$");
            // PortNumber has a pattern rule and an integer range rule. Under the range rule, 0 or
            // 70000 is rejected and 587 is accepted.
            RangeValidationRules<int>.Create(typeof(EmailServerSettings), PortNumberProperty, I18NStringKey.PortNumberMustBeSpecified, 1, 65535);
            // Password and user name use EmailServerCredentialsRule instead of
            // StringValidationRules. The password pattern allows 1 to 24 characters, so a
            // 25-character password fails, and the user name pattern allows 1 to 127 characters.
            EmailServerCredentialsRule.Create(typeof(EmailServerSettings), PasswordProperty, I18NStringKey.EmptyEmailPassword, @"^.+$");
            EmailServerCredentialsRule.Create(typeof(EmailServerSettings), PasswordProperty, I18NStringKey.PasswordLengthBetween1AndXCharacters, @"^.{1,24}$");
            EmailServerCredentialsRule.Create(typeof(EmailServerSettings), UserNameProperty, I18NStringKey.EmptyUserName, @"^.+$");
            EmailServerCredentialsRule.Create(typeof(EmailServerSettings), UserNameProperty, I18NStringKey.UserNameLengthBetween1AndXCharacters, @"^.{1,127}$");
            StringValidationRules.Create(typeof(EmailServerSettings), SenderEmailProperty, I18NStringKey.EmptySenderAddress, @"^.+$");
            // The sender address must be non-empty and must also pass the e-mail address rule.
            IsEmailAddressValidRule.Create(typeof(EmailServerSettings), SenderEmailProperty, I18NStringKey.SenderEmailIsNotValid);
            StringValidationRules.Create(typeof(EmailServerSettings), AliasNameProperty, I18NStringKey.AliasNameShouldNotBeEmpty, @"^.+$");
            StringValidationRules.Create(typeof(EmailServerSettings), AliasNameProperty, I18NStringKey.AliasNameMaxLengthNotRespected, @"^.{1,4000}$");
        }

        #endregion

        #region Properties
        /// <summary>
        /// Host Name of the E-Mail Server
        /// </summary>
        public string ServerName
        {
            get
            {
                return this.serverName;
            }

            set
            {
                this.SetProperty(ServerNameProperty, value);
            }
        }

        /// <summary>
        /// Port Number of the E-Mail Server
        /// </summary>
        public int PortNumber
        {
            get
            {
                return this.portNumber;
            }

            set
            {
                this.SetProperty(PortNumberProperty, value);
            }
        }

        /// <summary>
        /// Denotes SSL Encryption
        /// </summary>
        public bool IsSslEncryptionRequired
        {
            get
            {
                return this.isSslEncrptionRequired;
            }

            set
            {
                this.SetProperty(IsSslEncryptionRequiredProperty, value);
            }
        }

        /// <summary>
        /// Denotes Authentication
        /// </summary>
        public bool IsAuthenticationRequired
        {
            get
            {
                return this.isAuthenticationRequired;
            }

            set
            {
                this.SetProperty(IsAuthenticationRequiredProperty, value);
            }
        }

        /// <summary>
        /// UserName of the E-Mail Server
        /// </summary>
        public string UserName
        {
            get
            {
                return this.userName;
            }

            set
            {
                this.SetProperty(UserNameProperty, value);
            }
        }

        /// <summary>
        /// User Password of the E-Mail Server, stored encrypted
        /// </summary>
        public string Password
        {
            get
            {
                // A null or empty stored value returns an empty string without calling Decrypt.
                // Otherwise the stored encrypted text is decrypted on every read, with
                // EmailServerSettingsName as the second argument.
                if (string.IsNullOrEmpty(this.password))
                {
                    return string.Empty;
                }

                return Crypto.Decrypt(this.password, EmailServerSettingsName);
            }

            set
            {
                // The plain-text value is passed on; the PasswordProperty case of
                // SetPropertyInternal encrypts whatever value it receives.
                this.SetProperty(PasswordProperty, value);
            }
        }

        /// <summary>
        /// Sender E-Mail
        /// </summary>
        public string SenderEmail
        {
            get
            {
                return this.senderEmail;
            }

            set
            {
                this.SetProperty(SenderEmailProperty, value);
            }
        }

        public string AliasName
        {
            get { return this.aliasName; }
            set { this.SetProperty(AliasNameProperty, value); }
        }
        #endregion

        #region Overridden Methods

        /// <summary>
        /// Cancels the changes and resets the E-Mail settings
        /// </summary>
        public override void CancelChanges()
        {
            // An unchanged object is left alone, and nothing is reloaded.
            if (this.IsDirty)
            {
                // Removing this instance first makes Fetch miss the cache and load the stored row
                // into a fresh object. Without this step Fetch would return this same edited
                // instance.
                Cache.GetCache().Remove(this);

                EmailServerSettings oldData = Fetch(this.Id);

                // Stored values are copied field by field, so existing references to this instance
                // see the reverted data. The password is copied from the private field as
                // encrypted text, without decrypting it.
                this.aliasName = oldData.AliasName;
                this.isAuthenticationRequired = oldData.IsAuthenticationRequired;
                this.isSslEncrptionRequired = oldData.IsSslEncryptionRequired;
                this.password = oldData.password;
                this.portNumber = oldData.PortNumber;
                this.senderEmail = oldData.SenderEmail;
                this.serverName = oldData.ServerName;
                this.userName = oldData.UserName;

                // Loading oldData put it in the cache under the same ID, so it is swapped out for
                // this instance to keep one cached object per ID.
                Cache.GetCache().Remove(oldData);
                Cache.GetCache().Add(this);
            }
        }

        /// <summary>
        /// Initializes the E-Mail Settings from DataBase
        /// </summary>
        /// <param name="reader">Belridor data reader</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Fields are assigned directly while events are off, which bypasses
            // SetPropertyInternal and its validation.
            this.SuppressEvent = true;

            this.id = GetEmailServerSettingIdFromReader(reader);

            uint whereUsedId = reader.GetNotNullUInt32(WhereUsedIdProperty);

            this.SetWhereUsed(whereUsedId);

            // The name is always the constant and is not read from a column.
            this.name = EmailServerSettingsName;
            this.databaseRevision = reader.GetNotNullUInt16(DatabaseRevisionProperty);
            this.sortOrder = reader.GetNotNullInt32(SortOrderProperty);

            this.serverName = reader.GetNotNullString(ServerNameProperty);
            this.portNumber = reader.GetNotNullInt32(PortNumberProperty);

            this.isSslEncrptionRequired = reader.GetBool(IsSslEncryptionRequiredProperty);
            this.isAuthenticationRequired = reader.GetBool(IsAuthenticationRequiredProperty);
            // User name and password are read with GetString, not GetNotNullString. The password
            // column holds encrypted text, and it goes into the field as it is.
            this.userName = reader.GetString(UserNameProperty);
            this.password = reader.GetString(PasswordProperty);
            this.senderEmail = reader.GetNotNullString(SenderEmailProperty);
            this.aliasName = reader.GetNotNullString(AliasNameProperty);

            // The parent is recorded as the stored project ID together with Project.Fetch, which
            // resolves it.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32(ParentProjectIDProperty),
                 Project.Fetch));

            this.MarkOld();
            this.SuppressEvent = false;

            // The instance is cached last, so a later Fetch or reader row with the same ID returns
            // this instance.
            Cache.GetCache().Add(this);
        }

        /// <summary>
        ///   Write Email Server Settings Properties
        /// </summary>
        /// <param name="writer">Belridor data writer</param>
        internal override void WriteProperties(IWriter writer)
        {
            // The ID is always written first; for a deleted object it is the only value written.
            writer.Write(EmailServerSettingsId, this.Id);

            if (this.IsDeleted)
            {
                // We don't need anything else
                return;
            }

            writer.Write(WhereUsedIdProperty, this.GetWhereUsedId());
            writer.Write(ObjectTypeProperty, this.ObjectType);
            writer.Write(DatabaseRevisionProperty, this.DatabaseRevision);
            writer.Write(SortOrderProperty, this.SortOrder);
            // The parent must be resolvable here, because its Id is read for the parent column.
            writer.Write(ParentProjectIDProperty, this.BelridorParent.Id);

            writer.Write(ServerNameProperty, this.ServerName);
            writer.Write(PortNumberProperty, this.PortNumber);
            writer.Write(IsSslEncryptionRequiredProperty, this.IsSslEncryptionRequired);
            writer.Write(IsAuthenticationRequiredProperty, this.IsAuthenticationRequired);
            writer.Write(UserNameProperty, this.UserName);
            // The private field is written, so the database receives the encrypted text and not
            // the decrypted Password value.
            writer.Write(PasswordProperty, this.password);
            writer.Write(SenderEmailProperty, this.SenderEmail);
            writer.Write(AliasNameProperty, this.AliasName);
        }

        /// <summary>
        /// Sets the specific property value.
        /// </summary>
        /// <param name="propertyName">Property Name to set</param>
        /// <param name="propertyValue">Value</param>
        /// <returns>returns the old property value</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Every change, including names passed on to the base, is pre-validated against the
            // registered rules before any field changes.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            object oldValue;

            switch (propertyName)
            {
                case ServerNameProperty:

                    // Each case captures the old value first and returns it even when nothing
                    // changes. It raises a change and marks the object dirty only when the new
                    // value differs.
                    oldValue = this.ServerName;

                    // string.Equals is ordinal here, so a change in letter case only, such as a to
                    // A, counts as a change.
                    if (this.serverName.Equals(propertyValue))
                    {
                        break;
                    }

                    this.serverName = (string)propertyValue;
                    this.RaisePropertyChangeAndMarkDirty(ServerNameProperty);

                    break;

                case PortNumberProperty:

                    oldValue = this.PortNumber;

                    // The unboxing casts require propertyValue to be a boxed int.
                    if (this.portNumber == (int)propertyValue)
                    {
                        break;
                    }

                    this.portNumber = (int)propertyValue;
                    this.RaisePropertyChangeAndMarkDirty(PortNumberProperty);

                    break;

                case IsSslEncryptionRequiredProperty:

                    oldValue = this.IsSslEncryptionRequired;

                    if (this.isSslEncrptionRequired == (bool)propertyValue)
                    {
                        break;
                    }

                    this.isSslEncrptionRequired = (bool)propertyValue;
                    this.RaisePropertyChangeAndMarkDirty(IsSslEncryptionRequiredProperty);

                    break;

                case IsAuthenticationRequiredProperty:

                    oldValue = this.IsAuthenticationRequired;

                    if (this.isAuthenticationRequired == (bool)propertyValue)
                    {
                        break;
                    }

                    this.isAuthenticationRequired = (bool)propertyValue;
                    this.RaisePropertyChangeAndMarkDirty(IsAuthenticationRequiredProperty);

                    break;

                case UserNameProperty:

                    oldValue = this.UserName;

                    // User names are compared with the invariant culture, unlike the Equals calls
                    // used for the other strings.
                    if (string.Compare(this.userName, (string)propertyValue, System.StringComparison.InvariantCulture) == 0)
                    {
                        break;
                    }

                    this.userName = (string)propertyValue;
                    this.RaisePropertyChangeAndMarkDirty(UserNameProperty);

                    break;

                case PasswordProperty:

                    // For the password, the returned old value is the encrypted field and not the
                    // decrypted text that the getter gives.
                    oldValue = this.password;

                    // The new value is encrypted before the check, so encrypted texts are compared
                    // and the field only ever receives encrypted text.
                    string encrypt = Crypto.Encrypt((string)propertyValue, EmailServerSettingsName);

                    if (string.Compare(this.password, encrypt, System.StringComparison.InvariantCulture) == 0)
                    {
                        break;
                    }

                    this.password = encrypt;
                    this.RaisePropertyChangeAndMarkDirty(PasswordProperty);

                    break;

                case SenderEmailProperty:

                    oldValue = this.SenderEmail;

                    if (this.senderEmail.Equals(propertyValue))
                    {
                        break;
                    }

                    this.senderEmail = (string)propertyValue;
                    this.RaisePropertyChangeAndMarkDirty(SenderEmailProperty);

                    break;

                case AliasNameProperty:

                    oldValue = this.AliasName;

                    if (this.aliasName.Equals(propertyValue))
                    {
                        break;
                    }

                    this.aliasName = (string)propertyValue;
                    this.RaisePropertyChangeAndMarkDirty(AliasNameProperty);

                    break;
                default:

                    // Names not handled here go to the base implementation, after the
                    // pre-validation above.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);

                    break;
            }

            return oldValue;
        }

        /// <summary>
        /// Registers the email settings in the object to processor map
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            // Adds only this object's Id to the shared ObjectToProcessorMap.
            Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this.Id);
        }

        /// <summary>
        /// Determines whether this object can be deleted.
        /// </summary>
        /// <returns>true, if this instance can be deleted; otherwise, false</returns>
        public override bool CanBeDeletedExternally()
        {
            // Always false, whatever the object's state.
            return false;
        }

        /// <summary>
        /// Delete any owned children 
        /// </summary>
        protected override void DeleteDescendants()
        {
        }

        #endregion

        #region Internal static

        /// <summary>
        /// Create an E-Mail Settings instance. Do NOT place it in cache, since we want this to be a situation specific object
        /// </summary>
        /// <param name="belridorParent">Belridor parent thats owns this e-mail settings</param>
        /// <returns>New E-Mail Settings object</returns>
        internal static EmailServerSettings Create(Project belridorParent)
        {
            return new EmailServerSettings(belridorParent);
        }

        /// <summary>
        /// This method is used to create E-Mail settings instance.
        /// </summary>
        /// <param name="reader">Belridor data reader that contains E-Mail settings data</param>
        /// <returns>EmailServerSettings instance represented by the data in reader</returns>
        internal static EmailServerSettings CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The ID is read from the current row first, so an instance already in the cache can
            // be returned without using the rest of the row.
            return FetchInternal(GetEmailServerSettingIdFromReader(reader), reader);
        }

        #endregion

        #region Public static

        /// <summary>
        /// Fetch a E-Mail Settings based on the ID. The E-Mail Settings will be returned from cache or DataBase
        /// </summary>
        /// <param name="id">ID of the Email Settings</param>
        /// <returns>E-Mail Settings instance</returns>
        public static EmailServerSettings Fetch(uint id)
        {
            // A null reader makes FetchInternal query the database when the ID is not cached.
            return FetchInternal(id, null);
        }

        #endregion

        #region Private static
        /// <summary>
        /// This method creates email settings instance
        /// </summary>
        /// <param name="id">ID of the E-Mail Settings to fetch</param>
        /// <param name="reader">
        ///   if not null -> Reader contains E-Mail settings data, so fetch will create object with data from given reader
        /// if null -> we will go to db and fetch data
        /// </param>
        /// <returns>E-Mail Settings instance represented by the data in reader</returns>
        private static EmailServerSettings FetchInternal(uint id, IBelridorDataReader reader)
        {
            // IDs held by DeleteManager yield null before the cache or database is consulted, so
            // callers of Fetch must handle null.
            if (DeleteManager.IsContained(ObjectType.EmailServerSettings, id))
            {
                return null;
            }

            // A cached instance is returned as it is, even when a reader row with different values
            // was supplied.
            EmailServerSettings obj = Cache.GetCache().Get(ObjectType.EmailServerSettings, id) as EmailServerSettings;
            if (obj == null)
            {
                // Built with the private parameterless constructor; loading then fills in the ID,
                // values and parent and adds the object to the cache.
                obj = new EmailServerSettings();

                if (reader == null)
                {
                    // We want to go to DB and fetch since reader is null
                    obj.DBFetch(id);
                }
                else
                {
                    obj.InitializeFromDatabase(reader);
                }
            }

            // Cached and newly built objects alike pass through ValidateAndReturn.
            return ValidateAndReturn(obj);
        }

        /// <summary>
        /// Fetching the email settings from the the database
        /// </summary>
        /// <param name="id">The and Id of the email settings</param>
        protected void DBFetch(uint id)
        {
            // The provider is disposed at the end of the using block, after the row has been
            // consumed.
            using (IDBProvider db = DataAccessManager.NewProjectProvider(SelectEmailServerSettings))
            {
                db.Add(EmailServerSettingsIdParameter, id);

                // Read the Properties from the data-base
                IBelridorDataReader reader = db.ExecuteReader();

                // Only the first row is read. If no row comes back, the object keeps its
                // constructed defaults, such as port -1.
                if (reader.Read())
                {
                    // Initialize all the email settings object
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// This method get the email settings id from reader
        /// </summary>
        /// <param name="reader">Belridor database reader</param>
        /// <returns>Id of the email settings</returns>
        public static uint GetEmailServerSettingIdFromReader(IBelridorDataReader reader)
        {
            // The value from the EmailServerSettingsId column is cast to uint; this ID is also the
            // cache key in FetchInternal.
            return (uint)reader.GetUInt32(EmailServerSettingsIdProperty);
        }

        /// <summary>
        /// This method is used to load initialize and load all Email Server Settings objects
        /// from Database If not found in cache. Iterates all the records in the reader and
        /// constructs the EmailServerSettings
        /// </summary>
        /// <param name="reader">BelridorDataReader containing query data</param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ArgumentCannotBeNull, "reader");
            }

            // The outer loop walks the result sets and the inner loop the rows. For example, two
            // result sets of three rows each give six cache-aware creations, and the first set is
            // read before NextResult is called.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }
        #endregion
    }
}
