/*
 * Models one project contact as a domain object. Values live in private fields, and edits go
 * through SetProperty into SetPropertyInternal, which pre-validates the value, stores it only if
 * it changed, and marks the object dirty. New contacts come from Create; existing ones come from
 * Fetch or LoadAllObjectsFromDB, which check the delete list and the shared cache before
 * InitializeFromDatabase reads a row. WriteProperties persists every field with the description in
 * invariant form, then records the installer's details in a project preference keyed by the
 * default installer name. A new primary installer is prefilled from that preference, from older
 * per-field preferences, or from the signed-in user.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.DomainObjects.Preferences;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CachingFramework;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
    using Belridor.Gulliver.Infrastructure.Utilities;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;
    using Belridor.Gulliver.DomainObjects.BusinessRules;
    using Microsoft.Extensions.Logging;
    using Newtonsoft.Json;
    using PCDesigner.DatabaseAccessServices;
    using System;
    using System.Globalization;
    using System.Linq;
    using Belridor.Gulliver.CoreInfrastructure;

    [BelridorLogging]
    public class ContactInformation : ProjectDomainObjectBase, IInstanceDataProvider<ContactInformationInstanceData>
    {
        #region Private Fields
        #region StaticFields
        /// <summary>
        /// Upper bound passed to the numeric-length rule for Notes; the pattern-based rules in the
        /// static constructor write their limits inline instead.
        /// </summary>
        public const int MaxNotesLength = 1000;
        public const int MaxContactNameLength = 50;
        /// <summary>
        /// Upper bound passed to the numeric-length rule for Address.
        /// </summary>
        public const int MaxAddressLength = 255;
        /// <summary>
        /// DefaultInstallerName is cut to this many characters, so a 60-character account name
        /// keeps only its first 50.
        /// </summary>
        private const int MaxInstallerNameLength = 50;
        #endregion StaticFields

        /// <summary>
        /// The constructors, Clear, the preference loader and InitializeFromDatabase write these
        /// fields directly, with no validation or change notification; the public setters route
        /// through SetPropertyInternal instead.
        /// </summary>
        private string address;
        private string emailAddress;
        private string phoneNumber;
        private string cellNumber;
        private string faxNumber;
        private string url;
        private string notes;
        private string description;
        private string contactName;
        private string company;
        /// <summary>
        /// Shipping and billing objects are held only in these fields: their setters assign without
        /// validation or change events, and the load and write paths in this class do not touch
        /// them.
        /// </summary>
        private ShippingInformation shippingInfo;
        private BillingInformation billingInfo;
        private string companyContactName;
        private string companyContactJobTitle;
        private string emergencyPhoneNumber;
        private string emergencyEmailAddress;
        /// <summary>
        /// Set at creation or load; afterwards it changes only through SetInstanceData via the
        /// private IsPrimaryInstaller setter.
        /// </summary>
        private bool isPrimaryInstaller;
        #endregion Private Fields

        #region Properties

        public ShippingInformation ShippingInfo
        {
            get
            {
                return shippingInfo;
            }
            set
            {
                shippingInfo = value;
            }
        }

        public BillingInformation BillingInformation
        {
            get
            {
                return billingInfo;
            }

            set
            {
                billingInfo = value;
            }
        }

        /// <summary>
        /// Gets or sets the Email address of the Contact.
        /// </summary>
        public string EmailAddress
        {
            get
            {
                return emailAddress;
            }

            set
            {
                // SetProperty leads to SetPropertyInternal, where the email length and format
                // rules are applied before the field is stored.
                SetProperty("EmailAddress", value);
            }
        }

        /// <summary>
        /// Gets or sets the Address of the Contact.
        /// </summary>
        public string Address
        {
            get
            {
                return address;
            }

            set
            {
                SetProperty("Address", value);
            }
        }

        /// <summary>
        /// Gets or sets the Phone Number of the Contact.
        /// </summary>
        public string PhoneNumber
        {
            get
            {
                return phoneNumber;
            }

            set
            {
                SetProperty("PhoneNumber", value);
            }
        }

        /// <summary>
        /// Gets or sets the Cell Number of the Contact.
        /// </summary>
        public string CellNumber
        {
            get
            {
                return cellNumber;
            }

            set
            {
                SetProperty("CellNumber", value);
            }
        }

        /// <summary>
        /// Gets or sets the Fax Number of the Contact.
        /// </summary>
        public string FaxNumber
        {
            get
            {
                return faxNumber;
            }

            set
            {
                SetProperty("FaxNumber", value);
            }

        }

        /// <summary>
        /// Gets or sets the URL of the Contact.
        /// </summary>
        public string URL
        {
            get
            {
                return url;
            }

            set
            {
                SetProperty("URL", value);
            }
        }

        /// <summary>
        /// Gets or sets the Notes associated with the Contact.
        /// </summary>
        public string Notes
        {
            get
            {
                return notes;
            }

            set
            {
                SetProperty("Notes", value);
            }
        }

        /// <summary>
        /// Gets or sets the Description of the Contact.
        /// </summary>
        public string Description
        {
            get
            {
                return description;
            }

            set
            {
                SetProperty("Description", value);
            }
        }

        /// <summary>
        /// Gets or sets the Contact Name.
        /// </summary>
        public string ContactName
        {
            get
            {
                return contactName;
            }

            set
            {
                SetProperty("ContactName", value);
            }
        }

        /// <summary>
        /// Gets or sets the Company Name.
        /// </summary>
        public string Company
        {
            get
            {
                return company;
            }

            set
            {
                SetProperty("Company", value);
            }
        }

        /// <summary>
        /// Gets or sets the name of the parent project.
        /// </summary>
        public string ProjectName
        {
            get
            {
                // The contact keeps no copy of the project name: it is read from the parent
                // project, and setting it renames that project.
                return BelridorParent.Name;
            }

            set
            {
                // SetPropertyInternal handles this name by assigning BelridorParent.Name.
                SetProperty("ProjectName", value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this contact information is for the primary project installer.
        /// </summary>
        public bool IsPrimaryInstaller
        {
            get { return isPrimaryInstaller; }

            // Private and outside SetProperty, so no pre-validation or dirty marking happens; only
            // a change notification is raised, and only when the value actually differs.
            private set
            {
                if (isPrimaryInstaller != value)
                {
                    isPrimaryInstaller = value;

                    OnPropertyChanged("IsPrimaryInstaller");
                }
            }
        }

        /// <summary>
        /// Company contact person's name
        /// </summary>
        public string CompanyContactName
        {
            get { return companyContactName; }
            set { SetProperty("CompanyContactName", value); }
        }

        /// <summary>
        /// Company contact person's job title
        /// </summary>
        public string CompanyContactJobTitle
        {
            get { return companyContactJobTitle; }
            set { SetProperty("CompanyContactJobTitle", value); }
        }

        ///<summary>
        ///Emergency contact phone number
        ///</summary>
        public string EmergencyPhoneNumber
        {
            get
            {
                return emergencyPhoneNumber;
            }

            set
            {
                SetProperty("EmergencyPhoneNumber", value);
            }
        }

        /// <summary>
        /// Emergency contact email address
        /// </summary>
        public string EmergencyEmailAddress
        {
            get
            {
                return emergencyEmailAddress;
            }

            set
            {
                SetProperty("EmergencyEmailAddress", value);
            }
        }
        /// <summary>
        /// Returns a boolean if all the required contact information are available
        /// </summary>
        public bool IsRequiredInstallerContactInfoAvailable
        {
            get
            {
                // True only when company, phone and email are all non-empty. For example, a
                // contact with company and phone but an empty email gives false; no other field is
                // checked.
                return (!string.IsNullOrEmpty(Company)
                        && !string.IsNullOrEmpty(PhoneNumber)
                        && !string.IsNullOrEmpty(EmailAddress));
            }
        }
        /// <summary>
        /// Get default installer name
        /// </summary>
        private string DefaultInstallerName
        {
            get
            {
                // Project.Fetch() runs on every read of this property, including once per element
                // in the lambdas that match preference entries by installer name.
                Project currentProject = Project.Fetch();

                // The project's CreatedBy wins; a null or empty CreatedBy falls back to the
                // operating-system account name.
                string installerName = string.IsNullOrEmpty(currentProject.CreatedBy) ? Environment.UserName : currentProject.CreatedBy;

                // Names longer than MaxInstallerNameLength are cut, so the result fits the same
                // 50-character cap the ContactName rule enforces.
                return (installerName.Length > MaxInstallerNameLength) ? installerName.Substring(0, MaxInstallerNameLength) : installerName;
            }
        }

        /// <summary>
        /// Shared logger for the informational and error messages written below.
        /// </summary>
        private static ILogger<ContactInformation> Log
        {
            get
            {
                return BelridorLogging<ContactInformation>.Log;
            }
        }
        #endregion Properties

        #region Constructors

        /// <summary>
        /// Runs once before the type is first used and registers each property's rules with the
        /// business-rule framework. SetPropertyInternal applies them through PreValidate before any
        /// field is stored.
        /// </summary>
        static ContactInformation()
        {
            // ContactName gets two rules: this one rejects an empty value, and the later one caps
            // it at 50 characters.
            StringValidationRules.Create(typeof(ContactInformation), "ContactName", I18NStringKey.StaticText_ContactInformationName, "^.+$"); // Has a character (i.e.: not empty)
            // The pattern ^.{0,50}$ accepts zero to fifty characters, so an empty value passes but
            // 51 characters fail.
            StringValidationRules.Create(typeof(ContactInformation), "Description", I18NStringKey.StaticText_Description, "^.{0,50}$");
            StringValidationRules.Create(typeof(ContactInformation), "PhoneNumber", I18NStringKey.StaticText_PhoneNumber, "^.{0,50}$");
            StringValidationRules.Create(typeof(ContactInformation), "CellNumber", I18NStringKey.StaticText_CellPhoneNumber, "^.{0,50}$");
            StringValidationRules.Create(typeof(ContactInformation), "FaxNumber", I18NStringKey.StaticText_FaxNumber, "^.{0,50}$");
            StringValidationRules.Create(typeof(ContactInformation), "Company", I18NStringKey.StaticText_CompanyName, "^.{0,50}$");
            // Email and URL allow up to 255 characters; their format rules are registered
            // separately below.
            StringValidationRules.Create(typeof(ContactInformation), "EmailAddress", I18NStringKey.StaticText_EmailAddress, "^.{0,255}$");
            StringValidationRules.Create(typeof(ContactInformation), "URL", I18NStringKey.StaticText_Website, "^.{0,255}$");
            // Notes and Address use the overload that takes a numeric maximum instead of a
            // pattern.
            StringValidationRules.Create(typeof(ContactInformation), "Notes", I18NStringKey.StaticText_Notes, MaxNotesLength);
            StringValidationRules.Create(typeof(ContactInformation), "Address", I18NStringKey.StaticText_Address, MaxAddressLength);
            StringValidationRules.Create(typeof(ContactInformation), "ContactName", I18NStringKey.StaticText_ContactName, "^.{0,50}$");

            // Format checks sit alongside the length rules on the same property, so an email can
            // fail either one.
            IsEmailAddressValidRule.Create(typeof(ContactInformation), "EmailAddress", I18NStringKey.StaticText_InvalidEmailAddress);
            IsURLAddressValidRule.Create(typeof(ContactInformation), "URL", I18NStringKey.EngraveNews_InvalidWebsite);

            // The company-contact and emergency fields follow the same limits as the main fields:
            // 50 characters for names and phones, 255 for email.
            StringValidationRules.Create(typeof(ContactInformation), "CompanyContactName", I18NStringKey.StaticText_CompanyContactName, "^.{0,50}$");
            StringValidationRules.Create(typeof(ContactInformation), "CompanyContactJobTitle", I18NStringKey.StaticText_CompanyContactName, "^.{0,50}$");
            StringValidationRules.Create(typeof(ContactInformation), "EmergencyPhoneNumber", I18NStringKey.StaticText_PhoneNumber, "^.{0,50}$");
            StringValidationRules.Create(typeof(ContactInformation), "EmergencyEmailAddress", I18NStringKey.StaticText_EmailAddress, "^.{0,255}$");

            // Only the emergency email gets a format rule; the emergency phone is checked for
            // length alone.
            IsEmailAddressValidRule.Create(typeof(ContactInformation), "EmergencyEmailAddress", I18NStringKey.StaticText_InvalidEmailAddress);
        }

        /// <summary>
        /// Used for ordinary contacts. Every new contact starts as an architect, with contactName
        /// taken from the object name. Fields are assigned directly, so construction raises no
        /// change events.
        /// </summary>
        private ContactInformation(string name, Project belridorParent) :

            base((ObjectType)ObjectType.ContactInformation, name, belridorParent)
        {
            // Stores the form GetValueString returns without a culture; GetSelectedDescription()
            // maps it to the invariant form when writing.
            this.description = BelridorEnum.GetValueString(ContactDescriptionType.Architect);
            this.contactName = name;
        }

        /// <summary>
        /// Chains to the basic constructor first, so a primary installer's description and contact
        /// name are set there and then overwritten here.
        /// </summary>
        private ContactInformation(string name, Project belridorParent, bool isPrimaryInstaller)
            : this(name, belridorParent)
        {
            this.isPrimaryInstaller = isPrimaryInstaller;

            if (isPrimaryInstaller)
            {
                description = BelridorEnum.GetValueString(ContactDescriptionType.Installer);

                // Preferences are used only when the product both requires installer details and
                // supports global preferences; otherwise the signed-in user supplies the details.
                if (GulliverConfiguration.Instance.ProductType.IsPrimaryInstallerContactInfoRequired() && GulliverConfiguration.Instance.ProductType.DoesSupportGlobalPreference())
                {
                    SetContactInfoFromGlobalPreference();
                }
                else
                {
                    // If reading the user fails, the fields keep what Clear set, all empty
                    // strings, and only the contact name is filled from DefaultInstallerName.
                    try
                    {
                        SetContactInfoFromCurrentLoggedInUser();
                    }
                    catch
                    {
                        contactName = DefaultInstallerName;
                    }
                }
            }
        }

        /// <summary>
        /// Sets contact information from the currently logged-in user.
        /// </summary>
        public void SetContactInfoFromCurrentLoggedInUser()
        {
            // Wipes the contact fields first so no value from an earlier source survives. Fax
            // number and description are left as they were. Fields are written directly, so
            // calling this on an existing object raises no change events and marks nothing dirty.
            Clear();

            LoggerExtensions.LogInformation(
                Log,
                "Setting primary installer contact info to current logged-in user's information");

            // If this call or the property reads below throw, the exception propagates; the
            // primary-installer constructor catches it and falls back to DefaultInstallerName.
            var user = Infrastructure.myBelridorService.UserManager.Instance.GetCurrentUser();

            contactName = user.FullName;
            // A user with no company yields a null company rather than an empty string.
            company = user.Company?.Name;
        }

        /// <summary>
        /// Resets to empty strings rather than null. Fax number, description, the primary-installer
        /// flag and the object name are not touched.
        /// </summary>
        private void Clear()
        {
            contactName = string.Empty;

            company = string.Empty;

            emailAddress = string.Empty;

            companyContactName = string.Empty;
            companyContactJobTitle = string.Empty;
            address = string.Empty;
            phoneNumber = string.Empty;
            cellNumber = string.Empty;
            emergencyPhoneNumber = string.Empty;
            emergencyEmailAddress = string.Empty;

            url = string.Empty;
            notes = string.Empty;
        }

        /// <summary>
        /// Bare object for the load path; DBFetch or InitializeFromDatabase fills its fields
        /// afterwards.
        /// </summary>
        private ContactInformation()
        {
            ObjectType = (ObjectType)ObjectType.ContactInformation;
        }

        /// <summary>
        /// Single load path behind Fetch and the reader-based loader: objects pending deletion are
        /// hidden, cached objects are reused, and data is read only on a cache miss.
        /// </summary>
        private static ContactInformation FetchInternal(uint id, IBelridorDataReader reader)
        {
            // A contact on the delete list yields null even if it is still cached, so callers must
            // handle a null result.
            if (DeleteManager.IsContained((ObjectType)ObjectType.ContactInformation, id))
            {
                return null;
            }

            // A cached instance wins. On a hit, any reader row passed in is ignored and its values
            // are not reapplied.
            ContactInformation contactInformation = Cache.GetCache().Get(
                (ObjectType)ObjectType.ContactInformation,
                id) as ContactInformation;

            if (contactInformation == null)
            {
                // Load new
                contactInformation = new ContactInformation();
                // Without a reader the row is queried by id; with one, the reader's current row is
                // consumed.
                if (reader == null)
                {
                    // If no row matches, DBFetch leaves the object with default field values, and
                    // it is still passed on.
                    contactInformation.DBFetch(id);
                }
                else
                {
                    contactInformation.InitializeFromDatabase(reader);
                }
            }

            // The base class decides what the caller finally receives.
            return ValidateAndReturn(contactInformation);
        }
        #endregion Constructors

        #region Public Methods, Create/Fetch methods

        /// <summary>
        /// Creates a new contact information object
        /// </summary>
        /// <param name="name">The name of the contact information object</param>
        /// <returns>ContactInformation</returns>
        internal static ContactInformation Create(string name, Project belridorParent)
        {
            // Nothing is cached here; in this class only InitializeFromDatabase adds to the cache.
            ContactInformation objectToCreate = new ContactInformation(name, belridorParent);
            return objectToCreate;
        }

        /// <summary>
        /// Creates a new contact information object
        /// </summary>
        /// <param name="name">The name of the contact information object</param>
        /// <param name="belridorParent">The parent project</param>
        /// <param name="isPrimaryInstaller">Flag to indicate whether or not the contact information is for the
        /// primary project installer.</param>
        /// <returns>ContactInformation</returns>
        internal static ContactInformation Create(string name, Project belridorParent, bool isPrimaryInstaller)
        {
            ContactInformation objectToCreate = new ContactInformation(name, belridorParent, isPrimaryInstaller);
            return objectToCreate;
        }

        /// <summary>
        /// The id comes from the current row, so the reader must already be positioned on a row.
        /// </summary>
        internal static ContactInformation CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetContactInformationIdFromReader(reader), reader);
        }

        /// <summary>
        /// Fetch a contact information object with the specified ID
        /// </summary>
        /// <param name="id">ID of the contact information</param>
        /// <returns>ContactInformation</returns>
        public static ContactInformation Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Returns the ID of the contact info in the IBelridorDataReader
        /// </summary>
        public static uint GetContactInformationIdFromReader(IBelridorDataReader reader)
        {
            // GetUInt32 returns a nullable value, and the explicit cast throws
            // InvalidOperationException when the column is null.
            return (uint)reader.GetUInt32("ContactInformationId");
        }

        /// <summary>
        /// Fetches contact information based on its ID.
        /// </summary>
        /// <param name="id">ID of the contact information to fetch.</param>
        protected void DBFetch(uint id)
        {
            // The provider is disposed at the end of the block, after InitializeFromDatabase has
            // read the row.
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_ContactInformation"))
            {
                provider.Add("@InpContactInformationID", id);

                IBelridorDataReader reader = provider.ExecuteReader();
                // Only the first row is used; an empty result leaves the object unchanged.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Can't fire events in constructors as it can lead to really bad things like just an initialized (but not yet constructed)
            // created object
            this.SuppressEvent = true;

            // Id, and ObjectType from the parameterless constructor, must be set before the
            // Cache.Add at the end, because FetchInternal later looks objects up by type and id.
            this.id = GetContactInformationIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            SetWhereUsed(whereUsedId);
            this.name = reader.GetNotNullString("Name");
            this.emailAddress = reader.GetNotNullString("EmailAddress");
            this.address = reader.GetNotNullString("Address");
            this.phoneNumber = reader.GetNotNullString("PhoneNumber");
            this.cellNumber = reader.GetNotNullString("CellNumber");
            this.faxNumber = reader.GetNotNullString("FaxNumber");
            this.url = reader.GetNotNullString("URL");
            // Notes and the company-contact and emergency fields use GetString rather than
            // GetNotNullString, so they may load as null while the other text fields load
            // non-null.
            this.notes = reader.GetString("Notes");
            // The stored description is in invariant form. It is mapped back to the display form
            // so that later comparisons in GetSelectedDescription() match.
            this.description = GetSelectedDescription(reader.GetNotNullString("Description"));
            this.contactName = reader.GetNotNullString("ContactName");

            this.company = reader.GetNotNullString("Company");
            this.isPrimaryInstaller = reader.GetBool("IsPrimaryInstaller");

            this.companyContactName = reader.GetString("CompanyContactName");
            this.companyContactJobTitle = reader.GetString("CompanyContactJobTitle");
            this.emergencyPhoneNumber = reader.GetString("EmergencyPhoneNumber");
            this.emergencyEmailAddress = reader.GetString("EmergencyEmailAddress");

            // ParentProjectID is optional. When present, the parent is a lazy reference that calls
            // Project.Fetch on first use, so loading a contact does not load its project.
            if (reader.GetUInt32("ParentProjectID").HasValue)
            {
                SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentProjectID").Value,
                    Project.Fetch));
            }
            sortOrder = reader.GetNotNullInt32("SortOrder");
            // Marks the object clean so freshly loaded values are not treated as pending changes.
            this.MarkOld();

            this.SuppressEvent = false;

            // Cache insertion comes last, after every field and the clean state have been set.
            Cache.GetCache().Add(this);
        }

        /// <summary>
        /// Deleting a contact cascades to no other object.
        /// </summary>
        protected override void DeleteDescendants()
        {
        }

        /// <summary>
        /// Central setter for every public property. It applies the registered rules, stores the
        /// value only if it changed, raises the change event, marks the object dirty, and returns
        /// the previous value. Unknown names go to the base class.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            object oldValue;
            string propValue = string.Empty;

            // Rules registered in the static constructor are applied here, before the switch
            // touches any field.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            switch (propertyName)
            {
                case "ProjectName":
                    oldValue = ProjectName;
                    propValue = (string)propertyValue;

                    // String inequality in C# is ordinal, so a change in letter case counts as a
                    // change, while assigning the same text raises no event.
                    if ((string)oldValue != propValue)
                    {
                        // Writes through to the parent project; ProjectName always reads it back
                        // from there.
                        BelridorParent.Name = propValue;
                        RaisePropertyChangeAndMarkDirty("ProjectName");
                    }
                    break;

                case "EmailAddress":
                    oldValue = EmailAddress;
                    propValue = (string)propertyValue;

                    if ((string)oldValue != propValue)
                    {
                        emailAddress = propValue;
                        RaisePropertyChangeAndMarkDirty("EmailAddress");
                    }
                    break;

                case "Address":
                    oldValue = Address;
                    propValue = (string)propertyValue;

                    if ((string)oldValue != propValue)
                    {
                        address = propValue;
                        RaisePropertyChangeAndMarkDirty("Address");
                    }
                    break;

                case "PhoneNumber":
                    oldValue = PhoneNumber;
                    propValue = (string)propertyValue;

                    if ((string)oldValue != propValue)
                    {
                        phoneNumber = propValue;
                        RaisePropertyChangeAndMarkDirty("PhoneNumber");
                    }
                    break;

                case "CellNumber":
                    oldValue = CellNumber;
                    propValue = (string)propertyValue;

                    if ((string)oldValue != propValue)
                    {
                        cellNumber = propValue;
                        RaisePropertyChangeAndMarkDirty("CellNumber");
                    }
                    break;


                case "FaxNumber":
                    oldValue = FaxNumber;
                    propValue = (string)propertyValue;

                    // Compares the field directly, which gives the same result as comparing the
                    // old value read through FaxNumber.
                    if (faxNumber != propValue)
                    {
                        faxNumber = propValue;
                        RaisePropertyChangeAndMarkDirty("FaxNumber");
                    }
                    break;

                case "URL":
                    oldValue = URL;
                    propValue = (string)propertyValue;

                    if ((string)oldValue != propValue)
                    {
                        url = propValue;
                        RaisePropertyChangeAndMarkDirty("URL");
                    }
                    break;

                case "Notes":
                    oldValue = Notes;
                    propValue = (string)propertyValue;

                    if (notes != propValue)
                    {
                        notes = propValue;
                        RaisePropertyChangeAndMarkDirty("Notes");
                    }
                    break;

                case "Description":
                    oldValue = Description;
                    // Surrounding whitespace is trimmed, so " Installer " is stored as
                    // "Installer"; a null value throws on Trim.
                    propValue = ((string)propertyValue).Trim();

                    if (description != propValue)
                    {
                        description = propValue;
                        RaisePropertyChangeAndMarkDirty("Description");
                    }
                    break;

                case "ContactName":
                    oldValue = ContactName;
                    propValue = (string)propertyValue;

                    if ((string)oldValue != propValue)
                    {
                        contactName = propValue;
                        RaisePropertyChangeAndMarkDirty("ContactName");
                    }
                    break;

                case "Company":
                    oldValue = Company;
                    propValue = (string)propertyValue;

                    if ((string)oldValue != propValue)
                    {
                        company = propValue;
                        RaisePropertyChangeAndMarkDirty("Company");
                    }
                    break;

                case "CompanyContactName":
                    oldValue = CompanyContactName;
                    propValue = (string)propertyValue;

                    if ((string)oldValue != propValue)
                    {
                        companyContactName = propValue;
                        RaisePropertyChangeAndMarkDirty("CompanyContactName");
                    }
                    break;

                case "CompanyContactJobTitle":
                    oldValue = CompanyContactJobTitle;
                    propValue = (string)propertyValue;

                    if ((string)oldValue != propValue)
                    {
                        companyContactJobTitle = propValue;
                        RaisePropertyChangeAndMarkDirty("CompanyContactJobTitle");
                    }
                    break;
                case "EmergencyPhoneNumber":
                    oldValue = EmergencyPhoneNumber;
                    propValue = (string)propertyValue;

                    if ((string)oldValue != propValue)
                    {
                        emergencyPhoneNumber = propValue;
                        RaisePropertyChangeAndMarkDirty("EmergencyPhoneNumber");
                    }
                    break;
                case "EmergencyEmailAddress":
                    oldValue = EmergencyEmailAddress;
                    propValue = (string)propertyValue;

                    if ((string)oldValue != propValue)
                    {
                        emergencyEmailAddress = propValue;
                        RaisePropertyChangeAndMarkDirty("EmergencyEmailAddress");
                    }
                    break;

                default:
                    // Properties not declared here, such as Name, fall through to the base, which
                    // returns their old value.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            // Returns the value from before the call, even when nothing changed.
            return oldValue;
        }
        #endregion Public Methods

        #region Internal Methods

        /// <summary>
        /// Write properties of the contact information object using the specified writer.
        /// </summary>
        /// <param name="writer">The writer to persist the object.</param>
        internal override void WriteProperties(IWriter writer)
        {
            // Id is written first, and it is the only value written for a deleted object.
            writer.Write("Id", Id);
            if (this.IsDeleted)
            {
                return;
            }
            writer.Write("WhereUsedId", GetWhereUsedId());
            writer.Write("ObjectType", this.ObjectType);
            writer.Write("ParentID", BelridorParent.Id);
            writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
            // Sort order is written twice, under this key and under SortOrder at the end.
            writer.Write("SortOrder_Processor", this.SortOrder);

            writer.Write("Name", Name);
            writer.Write("EmailAddress", EmailAddress);
            writer.Write("Address", Address);

            writer.Write("PhoneNumber", PhoneNumber);
            writer.Write("CellNumber", CellNumber);
            writer.Write("FaxNumber", FaxNumber);
            writer.Write("URL", URL);
            writer.Write("Notes", Notes);
            // Persisted in invariant form so the stored text does not depend on the UI culture.
            writer.Write("Description", GetSelectedDescription());
            writer.Write("ContactName", ContactName);
            writer.Write("Company", Company);

            writer.Write("IsPrimaryInstaller", IsPrimaryInstaller);
            writer.Write("CompanyContactName", CompanyContactName);
            writer.Write("CompanyContactJobTitle", CompanyContactJobTitle);

            writer.Write("EmergencyPhoneNumber", EmergencyPhoneNumber);
            writer.Write("EmergencyEmailAddress", EmergencyEmailAddress);

            // The parent id is written as both ParentID and ParentProjectID;
            // InitializeFromDatabase reads ParentProjectID back.
            writer.Write("ParentProjectID", BelridorParent.Id);
            // DesignRevision is always written as 1.
            ushort designRevision = 1;
            writer.Write("DesignRevision", designRevision);
            writer.Write("DatabaseRevision", DatabaseRevision);

            writer.Write("SortOrder", this.SortOrder);

            // Runs only on writes of a non-deleted primary installer. The installer preference
            // entry is therefore seeded from the first primary installer written for the current
            // default installer name.
            if (IsPrimaryInstaller)
            {
                UpdateGlobalPreference();
            }
        }


        /// <summary>
        /// Walks every row of every result set and creates or reuses a cached object for each. The
        /// returned objects are discarded because the cache holds them.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                // A null reader is rejected before any result set is touched.
                throw new BelridorInvalidArgumentException(
                    I18NStringKey.StaticText_NullArgument,
                    "reader");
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
        #endregion Internal Methods

        #region Private Methods
        /// <summary>
        /// Maps the display description to its invariant form for persistence and instance data.
        /// Text that matches no enum value, such as a free-form description, is returned unchanged.
        /// </summary>
        internal string GetSelectedDescription()
        {
            string selectedDescription = Description;
            foreach (ContactDescriptionType contactItem in Enum.GetValues(typeof(ContactDescriptionType)).OfType<ContactDescriptionType>())
            {
                // string.Compare without options is culture-sensitive and case-sensitive, so a
                // value that differs only in letter case does not match.
                if (string.Compare(contactItem.GetValueString(), Description) == 0)
                {
                    selectedDescription = contactItem.GetValueString(CultureInfo.InvariantCulture);
                    break;
                }
            }

            return selectedDescription;
        }

        /// <summary>
        /// Inverse mapping, from the invariant form in storage or instance data to the display
        /// form; unmatched text passes through unchanged.
        /// </summary>
        private string GetSelectedDescription(string selectedDescription)
        {
            string description = selectedDescription;
            foreach (ContactDescriptionType contactItem in Enum.GetValues(typeof(ContactDescriptionType)).OfType<ContactDescriptionType>())
            {
                if (string.Compare(contactItem.GetValueString(CultureInfo.InvariantCulture), selectedDescription) == 0)
                {
                    description = contactItem.GetValueString();
                    break;
                }
            }

            return description;
        }

        private string ReadGlobalPreferenceValue(PreferenceInfoType preferenceInfoType)
        {
            // Preferences are read at project level, the same level UpdateGlobalPreference writes
            // to.
            object preferenceValue = Singleton<PreferenceManager>.Instance.GetPreferenceValue(preferenceInfoType, PreferenceTypes.Project);
            // A missing or non-string preference becomes an empty string, so callers test the
            // result with string.IsNullOrEmpty.
            if (!(preferenceValue is string))
            {
                return string.Empty;
            }

            return ((string)preferenceValue);
        }

        /// <summary>
        /// Fills a new primary installer from project preferences in this order: the project name,
        /// then the contact name, then either the matching entry of the JSON list keyed by
        /// installer name or, if the list is absent, the older one-value-per-field preferences.
        /// </summary>
        private void SetContactInfoFromGlobalPreference()
        {
            #region Extracting Values from preferences for Project Installer contact information
            string result = ReadGlobalPreferenceValue(PreferenceInfoType.ProjectName);

            // A failure while renaming the parent project is logged, and the remaining fields are
            // still filled.
            try
            {
                if (!string.IsNullOrEmpty(result))
                {
                    BelridorParent.Name = result;
                }
            }
            catch (Exception ex)
            {
                LoggingExtensions.LogError(Log, ex);
            }

            result = ReadGlobalPreferenceValue(PreferenceInfoType.InstallerName);
            // Without a saved contact-name preference, the name falls back to
            // DefaultInstallerName; a matching JSON entry below overwrites either value.
            if (!string.IsNullOrEmpty(result))
            {
                contactName = ReadGlobalPreferenceValue(PreferenceInfoType.InstallerName);
            }
            else
            {
                contactName = DefaultInstallerName;
            }

            try
            {
                // A null result sends the code to the per-field preferences. Malformed JSON lands
                // in the catch below, and the fields set so far are kept.
                var contactInformationMetaDatas = JsonConvert.DeserializeObject<System.Collections.Generic.List<ContactInformationMetaData>>(ReadGlobalPreferenceValue(PreferenceInfoType.UserContactInformation));
                if (contactInformationMetaDatas != null)
                {
                    // Entries match only on an exact, case-sensitive UserId equal to
                    // DefaultInstallerName. With no match, the remaining fields keep whatever the
                    // constructor left, which for these fields is null.
                    var installerMetaData = contactInformationMetaDatas.FirstOrDefault(coninfo => coninfo.UserId == DefaultInstallerName);
                    if (installerMetaData != null)
                    {
                        // The entry overwrites the contact name chosen above; fax number is not
                        // part of the entry.
                        contactName = installerMetaData.ContactName;
                        address = installerMetaData.Address;
                        emailAddress = installerMetaData.EmailAddress;
                        phoneNumber = installerMetaData.PhoneNumber;
                        company = installerMetaData.Company;
                        cellNumber = installerMetaData.CellNumber;
                        url = installerMetaData.URL;
                        companyContactName = installerMetaData.CompanyContactName;
                        emergencyPhoneNumber = installerMetaData.EmergencyPhoneNumber;
                        emergencyEmailAddress = installerMetaData.EmergencyEmailAddress;
                        notes = installerMetaData.Notes;
                        companyContactJobTitle = installerMetaData.CompanyContactJobTitle;
                    }
                }
                else
                {
                    //Read existing preferences and parse as required if contact info metadata not available
                    company = ReadGlobalPreferenceValue(PreferenceInfoType.InstallerCompanyName);
                    address = ReadGlobalPreferenceValue(PreferenceInfoType.InstallerPostalAddress);
                    emailAddress = ReadGlobalPreferenceValue(PreferenceInfoType.InstallerEmailAddress);
                    phoneNumber = ReadGlobalPreferenceValue(PreferenceInfoType.InstallerTelephoneNumber);
                    cellNumber = ReadGlobalPreferenceValue(PreferenceInfoType.InstallerCellphoneNumber);
                    url = ReadGlobalPreferenceValue(PreferenceInfoType.InstallerURL);
                    // Notes come from the miscellaneous-notes preference rather than an
                    // installer-specific one.
                    notes = ReadGlobalPreferenceValue(PreferenceInfoType.InstallerNotes);
                    companyContactName = ReadGlobalPreferenceValue(PreferenceInfoType.InstallerCompanyContactName);
                    companyContactJobTitle = ReadGlobalPreferenceValue(PreferenceInfoType.InstallerCompanyContactJobTitle);
                    emergencyPhoneNumber = ReadGlobalPreferenceValue(PreferenceInfoType.InstallerEmergencyPhoneNumber);
                    emergencyEmailAddress = ReadGlobalPreferenceValue(PreferenceInfoType.InstallerEmergencyEmailAddress);
                }
            }
            catch(Exception ex)
            {
                // Any exception is logged and swallowed so that object creation still completes.
                LoggingExtensions.LogError(Log, ex);
            }
            #endregion
        }

        /// <summary>
        /// Seeds the per-user installer entry once. It reads the JSON list, starts a new list if
        /// the stored one is missing or unreadable, and adds an entry only if none exists for
        /// DefaultInstallerName. Existing entries are never updated here, so later edits do not
        /// change the saved defaults.
        /// </summary>
        private void UpdateGlobalPreference()
        {
            #region Updating the global preference for Project Installer contact information
            System.Collections.Generic.List<ContactInformationMetaData> contactInformationMetaData = null;
            try
            {
                contactInformationMetaData = JsonConvert.DeserializeObject<System.Collections.Generic.List<ContactInformationMetaData>>(ReadGlobalPreferenceValue(PreferenceInfoType.UserContactInformation));
            }
            catch(JsonException ex)
            {
                // Only JSON errors are caught. An unreadable list is replaced by a fresh one, and
                // the save below then overwrites the stored preference with just the new entry.
                LoggingExtensions.LogError(Log, ex);
                contactInformationMetaData = null;
            }
            if (contactInformationMetaData == null)
            {
                contactInformationMetaData = new System.Collections.Generic.List<ContactInformationMetaData>();
            }

            // For example, if the list holds entries for two other users, this contact's values
            // are appended as a third and the whole list is saved back; a second write for the
            // same user changes nothing.
            if (!contactInformationMetaData.Any(coninfo => coninfo.UserId == DefaultInstallerName))
            {
                //Fill in the installer contact information and update preference
                ContactInformationMetaData installer = new ContactInformationMetaData();
                // The entry is keyed by the default installer name and holds this contact's
                // current values.
                installer.UserId = DefaultInstallerName;
                installer.Company = Company;
                installer.Address = Address;
                installer.CellNumber = CellNumber;
                installer.EmailAddress = EmailAddress;
                installer.ContactName = ContactName;
                installer.PhoneNumber = PhoneNumber;
                installer.ProjectName = ProjectName;
                installer.CompanyContactJobTitle = CompanyContactJobTitle;
                installer.URL = URL;
                installer.CompanyContactName = CompanyContactName;
                installer.EmergencyPhoneNumber = EmergencyPhoneNumber;
                installer.EmergencyEmailAddress = EmergencyEmailAddress;
                installer.Notes = Notes;
                contactInformationMetaData.Add(installer);
                // The preference is saved only when an entry was added, so an unchanged list is
                // never rewritten.
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.UserContactInformation,
                                                                        PreferenceTypes.Project,
                                                                        JsonConvert.SerializeObject(contactInformationMetaData));
            }
            #endregion
        }
        #endregion Private Methods

        #region IInstancedDataProvider

        /// <summary>
        /// Description is exported in invariant form, matching what WriteProperties stores.
        /// </summary>
        public ContactInformationInstanceData GetInstanceData()
        {
            return new ContactInformationInstanceData()
            {
                Id = Id,
                Name = Name,
                XId = Xid,
                ObjectType = ObjectType,
                Address = Address,
                CellNumber = CellNumber,
                Company = Company,
                CompanyContactJobTitle = CompanyContactJobTitle,
                CompanyContactName = CompanyContactName,
                ContactName = ContactName,
                Description = GetSelectedDescription(),
                EmailAddress = EmailAddress,
                EmergencyEmailAddress = EmergencyEmailAddress,
                EmergencyPhoneNumber = EmergencyPhoneNumber,
                FaxNumber = FaxNumber,
                IsPrimaryInstaller = IsPrimaryInstaller,
                Notes = Notes,
                PhoneNumber = PhoneNumber,
                URL = URL
            };
        }

        /// <summary>
        /// Applies an instance-data snapshot. Null members are skipped and keep the current value,
        /// while an empty string overwrites it. Each assignment goes through the public setter, so
        /// validation, change events and dirty marking apply per field.
        /// </summary>
        public void SetInstanceData(ContactInformationInstanceData instanceData)
        {
            // Xid and IsPrimaryInstaller are applied unconditionally, unlike the text fields
            // below.
            Xid = instanceData.XId;
            IsPrimaryInstaller = instanceData.IsPrimaryInstaller;
            if (instanceData.Address != null) Address = instanceData.Address;
            if (instanceData.CellNumber != null) CellNumber = instanceData.CellNumber;
            if (instanceData.Company != null) Company = instanceData.Company;
            if (instanceData.CompanyContactJobTitle != null) CompanyContactJobTitle = instanceData.CompanyContactJobTitle;
            if (instanceData.CompanyContactName != null) CompanyContactName = instanceData.CompanyContactName;
            if (instanceData.ContactName != null) ContactName = instanceData.ContactName;
            // The incoming description is expected in invariant form and is converted to display
            // form; the Description setter then trims it.
            if (instanceData.Description != null) Description = GetSelectedDescription(instanceData.Description);
            if (instanceData.EmailAddress != null) EmailAddress = instanceData.EmailAddress;
            if (instanceData.EmergencyEmailAddress != null) EmergencyEmailAddress = instanceData.EmergencyEmailAddress;
            if (instanceData.EmergencyPhoneNumber != null) EmergencyPhoneNumber = instanceData.EmergencyPhoneNumber;
            if (instanceData.FaxNumber != null) FaxNumber = instanceData.FaxNumber;
            if (instanceData.Notes != null) Notes = instanceData.Notes;
            if (instanceData.PhoneNumber != null) PhoneNumber = instanceData.PhoneNumber;
            if (instanceData.URL != null) URL = instanceData.URL;
        }
        #endregion
    }
}
