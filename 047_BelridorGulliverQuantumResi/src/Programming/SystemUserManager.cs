/*
 * Provides the shared checks and lookups used while editing integration logins. It builds a new
 * login name that is not already in the list, validates a login ID and the number of logins, and
 * reads or writes the project preference that controls the whitelisted-user prompt. It also finds,
 * counts and deletes the whitelisted system users stored in the project. The validation methods
 * return nothing when input passes and throw PreValidationException with a localized message key
 * when it fails, so callers react by catching.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using System.Text.RegularExpressions;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Linq;
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.QuantumResi.Programming
{
   
    public class SystemUserManager
    {
        private SystemUserManager()
        {
        }

        private static object thisLock = new object();
        private static SystemUserManager instance;
        public static SystemUserManager Instance
        {
            get
            {
                // Thread - Safe Singleton class setup
                if (instance == null)
                {
                    lock (thisLock)
                    {
                        // The second null test inside the lock means that two threads which both
                        // saw null outside it still create only one instance.
                        if (instance == null)
                        {
                            instance = new SystemUserManager();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Builds the name from the localized "new user" text with its spaces removed, plus a
        /// counter that starts at the list size plus one. With three logins, the counter tries
        /// base+"4", then base+"5", and so on, until no entry has that LoginId.
        /// </summary>
        public string GetNextUniqueUserName(ObservableCollection<DummySystemUser> telnetLoginsCollection)
        {
            string login = string.Empty;
            string baseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SystemUser_New, I18NManager.CurrentUICulture);

            baseName = baseName.RemoveWhiteSpaces();
            // Starting at Count + 1 usually succeeds on the first try, and the loop covers names
            // the user has renamed or reordered.
            int newUserCount = telnetLoginsCollection.Count + 1;
            
            bool isUniqueValueFound = false;

            while (!isUniqueValueFound)
            {
                login = baseName + newUserCount.ToString(I18NManager.InvariantCulture);

                if (!telnetLoginsCollection.Any(user => user.LoginId == login))
                {
                    isUniqueValueFound = true;
                }

                // This increments even after a match is found, but by then login already holds the
                // unique value.
                newUserCount++;
            }

            return login;
        }


        /// <summary>
        /// The first failing check decides the message key. The duplicate test runs first, so an
        /// empty value that another entry also has is reported as a duplicate, not as empty.
        /// </summary>
        public void ValidateLoginID(string newValue, DummySystemUser selectedDummySystemUser, ObservableCollection<DummySystemUser> telnetLoginsCollection)
        {
            bool isLoginIdValid = true;
            I18NStringKey validationFailureKey = I18NStringKey.SystemUser_LoginIdAlreadyExists;

            // The entry being edited is excluded, so keeping its own current ID does not count as
            // a clash.
            if (telnetLoginsCollection.Any(user => user != selectedDummySystemUser && user.LoginId == newValue))
            {
                validationFailureKey = I18NStringKey.SystemUser_LoginIdAlreadyExists;
                isLoginIdValid = false;
            }
            else if (string.IsNullOrEmpty(newValue))
            {
                validationFailureKey = I18NStringKey.SystemUser_LoginIdNullOrEmpty;
                isLoginIdValid = false;
            }
            else if (!Regex.IsMatch(newValue, @"^[^\s]+$"))
            {
                validationFailureKey = I18NStringKey.SystemUser_LoginIdStartWithWhitespace;
                isLoginIdValid = false;
            }
            else if (!Regex.IsMatch(newValue, @"^.{0,33}$"))
            {
                validationFailureKey = I18NStringKey.SystemUser_LoginIdMaxLengthExceeds;
                isLoginIdValid = false;
            }

            if (!isLoginIdValid)
            {
                throw new PreValidationException(validationFailureKey);
            }
        }

        /// <summary>
        /// Adding is refused once the list already holds 16, so 16 is the most logins allowed.
        /// </summary>
        public void ValidateSystemUserCount(ObservableCollection<DummySystemUser> telnetLoginsCollection)
        {
            if (telnetLoginsCollection.Count() >= 16)
            {
                throw new PreValidationException(I18NStringKey.SystemUser_MaxUsersExceeds);
            }

        }

        public PromptForWhiteListedUser GetPromptPreferenceForWhiteListedUser()
        {
            // The stored integer preference is cast back to the PromptForWhiteListedUser enum.
            return (PromptForWhiteListedUser)Singleton<PreferenceManager>.Instance.GetPreference(PreferenceInfoType.PromptForWhiteListedUsers, PreferenceTypes.Quantum).PreferenceValue;
        }

        public void SetPromptPreferenceForWhiteListedUser(PromptForWhiteListedUser value)
        {
            Singleton<PreferenceManager>.Instance.UpdateProjectPreference(PreferenceInfoType.PromptForWhiteListedUsers, (int)value);
        }

        public List<SystemUser> GetWhiteListedUsers()
        {
            // The default home control user is left out even when it is whitelisted, so it is
            // never counted or deleted here.
            return Project.Fetch().ObservableSystemUsers.Where(user => !user.IsDefaultHomeControlUser && user.IsWhiteListedSystemUser).ToList();
        }

        /// <summary>
        /// Checks if we have white listed user is really present in our database
        /// </summary>
        public bool IsWhiteListedUserPresentInDatabase()
        {
            return GetWhiteListedUsers().Count > 0;
        }

        /// <summary>
        /// Each matching user is deleted one at a time from the list built by GetWhiteListedUsers.
        /// </summary>
        public void DeleteWhiteListedUseers()
        {
            GetWhiteListedUsers().ForEach(user => user.Delete());
        }
    }
}
