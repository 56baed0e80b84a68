/*
 * Models the signed-in account as a serializable data contract that can only be built through the
 * Create factories, because its constructor is private; internal setters keep the filling of
 * identity, company, channels, tokens, roles and permissions inside this assembly. Derived values
 * such as FullName, EmailHost and the channel checks are computed from the stored fields on every
 * read. Only IsAuthenticated and ChannelTypes raise PropertyChanged. Changing UserGuid forwards
 * the new value to the feature-flag service and logs it. ResetProperties clears the login state of
 * an existing instance so it can be reused.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Mail;
using System.Runtime.Serialization;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure.myBelridorService
{
    /// <summary>
    /// Represents the User information
    /// </summary>
    [DataContract(Name = "User")]
    [BelridorLogging]
    public class User : INotifyPropertyChanged
    {
        #region private members
        private string username;

        private string firstName;

        private string lastName;

        private string email;

        private string accountNumber;

        /// <summary>
        /// Channel membership as a flag set; the hybrid-workflow and usage-tracking checks test
        /// bits of it.
        /// </summary>
        private ChannelTypes channels;

        private Company company;

        private bool isAuthenticated;

        private List<string> roles;

        private List<string> permissions;

        private string userGuid;
        #endregion private members

        /// <summary>
        /// Property to determine if a user is verified by the UM login system
        /// </summary>
        public bool VerifiedByUMLogin { get; set; } = true;


        /// <summary>
        /// Initializes a new instance of the User class.
        /// </summary>
        /// <param name="username">The username</param>
        private User(string username)
        {
            // Apart from channels, every backing field is left at its default (null or false)
            // until set.
            this.username = username;
            this.channels = ChannelTypes.None;
        }

        /// <summary>
        /// Gets the boolean value indicating whether or not to use Hybrid workflow.
        /// </summary>
        public bool CanQuoteUsingHybridWorkflow
        {
            get
            {
                // HasFlag is true only when every bit of that flag is set, so None, the value
                // after construction or reset, gives false.
                return ChannelTypes.HasFlag(ChannelTypes.Beta_BelridorDesignerPlus_DTDT_OQT_Hybrid);
            }
        }

        /// <summary>
        /// Gets the username
        /// </summary>
        [DataMember(Name = "Username")]
        public string Username
        {
            get
            {
                return username;
            }
            internal set
            {
                username = value;
            }
        }

        /// <summary>
        /// Gets the FirstName.
        /// </summary>
        [DataMember(Name = "FirstName")]
        public string FirstName
        {
            get
            {
                return firstName;
            }
            internal set
            {
                // The comparison only skips a redundant store; no notification is raised either
                // way.
                if (firstName != value)
                {
                    firstName = value;
                }
            }
        }

        /// <summary>
        /// Gets the LastName.
        /// </summary>
        [DataMember(Name = "LastName")]
        public string LastName
        {
            get
            {
                return lastName;
            }
            internal set
            {
                if (lastName != value)
                {
                    lastName = value;
                }
            }
        }

        /// <summary>
        /// Gets the Full name.
        /// </summary>
        public string FullName
        {
            get
            {
                // A null part concatenates as empty, so a first name "A" with no last name gives
                // "A " with a trailing space, and no names at all give a single space.
                return this.FirstName + " " + this.LastName;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the user is authenticated or not
        /// </summary>
        public bool IsAuthenticated
        {
            get
            {
                return isAuthenticated;
            }
            private set
            {
                // The event fires only on a real change; assigned through SetAuthencticationStatus
                // or ResetProperties.
                if (isAuthenticated != value)
                {
                    isAuthenticated = value;
                    OnPropertyChanged("IsAuthenticated");
                }
            }
        }

        /// <summary>
        /// Gets the Channels to which the user belongs to.
        /// </summary>
        [DataMember(Name = "ChannelTypes")]
        public ChannelTypes ChannelTypes
        {
            get
            {
                return this.channels;
            }
            internal set
            {
                // Unlike IsAuthenticated, this raises PropertyChanged even when the value is
                // unchanged.
                this.channels = value;
                this.OnPropertyChanged("ChannelTypes");
            }
        }

        /// <summary>
        /// Gets the AllChannelTypes.
        /// </summary>
        public ChannelTypes AllChannelTypes { get; internal set; }

        /// <summary>
        /// Gets the list of channels to which the user belongs to.
        /// </summary>
        [DataMember(Name = "Channels")]
        public List<string> Channels { get; internal set; }

        /// <summary>
        /// Gets the Survey Information
        /// </summary>
        [DataMember(Name = "UserSurvey")]
        public SurveyInformation UserSurvey { get; internal set; }

        /// <summary>
        /// Gets the SecurityToken
        /// </summary>
        [DataMember(Name = "SecurityToken")]
        public string SecurityToken { get; internal set; }

        /// <summary>
        /// Gets the RefreshToken
        /// </summary>
        [DataMember(Name = "RefreshToken")]
        public string RefreshToken { get; internal set; }

        /// <summary>
        /// Gets the Company of the user.
        /// </summary>
        [DataMember(Name = "Company")]
        public Company Company
        {
            get
            {
                return company;
            }
            internal set
            {
                company = value;
            }
        }

        /// <summary>
        /// Gets the Email ID of the user.
        /// </summary>
        [DataMember(Name = "Email")]
        public string Email
        {
            get
            {
                return email;
            }
            internal set
            {
                email = value;
            }
        }

        /// <summary>
        /// Gets the Email assinged to the user on myBelridor.
        /// </summary>
        public string EmailHost
        {
            get
            {
                return MailAddress.TryCreate(Email, out MailAddress mailAddress) ? mailAddress.Host : string.Empty;
            }
        }

        /// <summary>
        /// Gets the account number of the users company.
        /// </summary>
        [DataMember(Name = "AccountNumber")]
        public string AccountNumber
        {
            get
            {
                return accountNumber;
            }
            internal set
            {
                accountNumber = value;
            }
        }

        /// <summary>
        /// Retrieves true, if the user has Belridor id and false otherwise.
        /// </summary>
        public bool IsBelridorUser
        {
            get
            {
                // Case-insensitive match of the whole address host; a null or invalid Email
                // gives an empty host and so false.
                return string.Equals(this.EmailHost, "vendor.example", StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Returns true, if usage tracking is blocked   
        /// </summary>
        public bool IsUsageTrackingBlockedForUser
        {
            get
            {
                // The mask test is true only when every bit of that flag is present, the same rule
                // as HasFlag.
                return (ChannelTypes & ChannelTypes.LDBlockUsageTrac) == ChannelTypes.LDBlockUsageTrac;
            }
        }

        /// <summary>
        /// Gets the roles of the user.
        /// </summary>
        [DataMember(Name = "Roles")]
        public List<string> Roles
        {
            get
            {
                // The stored list instance itself is returned, so a caller that adds or removes
                // entries changes this user's roles; it stays null until assigned.
                return roles;
            }
            internal set
            {
                roles = value;
            }
        }

        /// <summary>
        /// Gets the permissions of the user.
        /// </summary>
        [DataMember(Name = "Permissions")]
        public List<string> Permissions
        {
            get
            {
                // Same shared-instance behaviour as Roles.
                return permissions;
            }
            internal set
            {
                permissions = value;
            }
        }

        /// <summary>
        /// Gets the authorization Code
        /// </summary>
        [DataMember(Name = "Code")]
        public string Code
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the Code Verifier
        /// </summary>
        [DataMember(Name = "CodeVerifier")]
        public string CodeVerifier
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the Accounts
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "Accounts")]
        public Accounts Accounts
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the user guid
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "UserGuid")]
        public string UserGuid
        {
            get
            {
                return this.userGuid;
            }
            internal set
            {
                // The guard keeps an unchanged guid from being sent or logged again; assigning
                // null while the field is already null does nothing.
                if (this.userGuid != value)
                {
                    this.userGuid = value;
                    // The service is fetched from the factory on every change. The field is
                    // updated first, so the pushed value is the new one.
                    FeatureFlagServiceFactory.GetService().SetProperty(SystemPropertyType.UserGuid, userGuid);
                    // FullName is read at this point, so if the names are set later the log shows
                    // only a space or a partial name.
                    Log.LogInformation("GUID of User: {FullName} is set on Feature flag server.", FullName);
                }
            }
        }

        /// <summary>
        /// The customer reference ID as returned from MyBelridor's SSO once the user has logged in
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "UserReferenceId")]
        public string UserReferenceId { get; internal set; }
        /// <summary>
        /// Reference Id for the user. User Reference Id.
        /// </summary>
        public string UserRef { get; internal set; }

        private static ILogger<User> Log
        {
            get
            {
                // Resolved from the shared generic holder on every access instead of being cached
                // in a field.
                return BelridorLogging<User>.Log;
            }
        }

        /// <summary>
        /// Creates a new User object
        /// </summary>
        /// <param name="username"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        internal static User Create(string username, string code)
        {
            // The object initializer runs after the constructor, so the user starts with channels
            // None and the given authorization code.
            return new User(username) { Code = code };
        }

        /// <summary>
        /// Creates a new user object
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        internal static User Create(string username)
        {
            return new User(username);
        }

        /// <summary>
        /// Resets the user parameters in the userinformation object.
        /// </summary>
        /// <param name="userInformation"> User whose data is to be set to default</param>
        internal static void ResetProperties(User userInformation)
        {
            // Username and channels are written to their fields directly and raise no
            // notification, while IsAuthenticated goes through its setter and raises the event
            // only if it was true. Names, email, roles, permissions and guid keep their
            // values.
            userInformation.username = string.Empty;
            userInformation.SecurityToken = string.Empty;
            userInformation.RefreshToken = string.Empty;
            userInformation.Code = string.Empty;
            userInformation.CodeVerifier = string.Empty;
            userInformation.IsAuthenticated = false;
            userInformation.channels = ChannelTypes.None;
            // Restores the same default as the property initializer.
            userInformation.VerifiedByUMLogin = true;
        }

        /// <summary>
        /// Sets the Authentication status.
        /// </summary>
        /// <param name="isAuthenticated">Authentication status.</param>
        internal void SetAuthencticationStatus(bool isAuthenticated)
        {
            // Gives the rest of the assembly access to the private setter, so the change
            // notification still applies.
            this.IsAuthenticated = isAuthenticated;
        }

        #region INotifyPropertyChanged Members
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        /// <exclude>Excluded</exclude>
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                // Same pattern as the survey class: the event is raised with this instance as
                // sender and the literal property name.
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion INotifyPropertyChanged Members
    }
    /// <summary>
    /// contains the user's accounts.
    /// </summary>
    [BelridorLoggingAttribute]
    public class Accounts {
        /// <summary>
        /// The user's BelridorSellingCompany.
        /// </summary>
        public string BelridorSellingCompany { get; set; }
        /// <summary>
        /// The user's Shipto.
        /// </summary>
        public string ShipToNumber { get; set; }

        private static ILogger<Accounts> Log
        {
            get
            {
                // Same per-access logger lookup as in User.
                return BelridorLogging<Accounts>.Log;
            }
        }
    }
}
