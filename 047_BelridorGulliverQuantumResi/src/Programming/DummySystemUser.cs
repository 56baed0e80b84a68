/*
 * Holds an editable copy of one integration login that the list binds to, and writes each change
 * through to the project's system user model view. That model view is found again on every access
 * by matching LoginId, so it is null until the login has been saved once. Typing a passphrase
 * recomputes its strength through two static lookup tables: the score becomes a status, and the
 * status becomes an indicator value. UpdatePassword commits the typed passphrase after it matches
 * the confirmation. Whitelisted credentials take a separate path that suspends business-rule
 * validation and turns off the whitelisted-user prompt preference.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class DummySystemUser : NotifiableDependencyObjectBase
    {
        private string loginId;
        private string password;
        private string userInputPassword;
        private string userInputConfirmPassword;
        /// <summary>
        /// role and selectedUserStatus are only passed to the model view when UpdatePassword first
        /// creates it.
        /// </summary>
        private SystemUserRole role = SystemUserRole.None;
        private SystemUserStatus selectedUserStatus;
        private PassphraseStrengthStatus strengthStatus;

        public DummySystemUser(string loginId)
        {
            this.loginId = loginId;
        }

        /// <summary>
        /// isUserDisbled maps to the Disabled status when true and to Enabled otherwise.
        /// </summary>
        public DummySystemUser(string loginId, string password, SystemUserRole role, bool isUserDisbled)
        {
            this.loginId = loginId;
            this.password = password;
            this.role = role;
            selectedUserStatus = isUserDisbled ? SystemUserStatus.Disabled : SystemUserStatus.Enabled;
        }

        public string LoginId
        {
            get { return loginId; }
            set
            {
                if (loginId != value)
                {
                    // The model view is looked up by the current LoginId, so it has to be updated
                    // before loginId changes; after the change the lookup would no longer find it.
                    if (SystemUserModelView != null)
                    {
                        SystemUserModelView.LoginId = value;
                    }

                    loginId = value;
                }
            }
        }

        /// <summary>
        /// This reflects the saved password, which UpdatePassword refreshes, and not the text being
        /// typed.
        /// </summary>
        public bool IsPasswordNullOrEmpty
        {
            get
            {
                return string.IsNullOrEmpty(password);
            }
        }

        public bool IsWhiteListedCredential
        {
            get
            {
                // Both parts must hold: the login has to be a whitelisted ID and the typed
                // passphrase has to equal that ID's whitelisted passphrase exactly.
                return SystemUser.IsWhiteListedLoginId(LoginId) && SystemUser.GetWhiteListedUserPassphrase(LoginId).Equals(UserInputPassword);
            }
        }

        public SystemUserRole Role
        {
            get { return role; }
            set
            {
                // As with LoginId, the model view is updated while the lookup still matches.
                if (role != value)
                {
                    if (SystemUserModelView != null)
                    {
                        SystemUserModelView.Role = value;
                    }
                    role = value;
                }
            }
        }

        public string UserInputPassword
        {
            get
            {
                return userInputPassword;
            }

            set
            {
                userInputPassword = value;

                /// Calculate strength value
                int score = SystemUser.GetPasswordScore(UserInputPassword);
                // The score indexes ScoreToStatus. For example, a score of 2 gives Weak, and 0 or
                // 1 give VeryWeak. A score outside 0–4 has no key, and the indexer throws.
                StrengthStatus = ScoreToStatus[score];

                RaisePropertyChangedEvent("UserInputPassword");
                // StrengthStatus and PasswordStrengthValue raise no events of their own, so they
                // are announced here whenever the input changes.
                RaisePropertyChangedEvent("StrengthStatus");
                RaisePropertyChangedEvent("PasswordStrengthValue");
            }
        }

        public string UserInputConfirmPassword
        {
            get
            {
                return userInputConfirmPassword;
            }

            set
            {
                userInputConfirmPassword = value;
                RaisePropertyChangedEvent("UserInputConfirmPassword");
            }
        }

        public float PasswordStrengthValue
        {
            get
            {
                // The indicator value comes from the attribute on the current status, through
                // StatusToIndicatorValue.
                return StatusToIndicatorValue[StrengthStatus];
            }
        }

        public PassphraseStrengthStatus StrengthStatus
        {
            get
            {
                return strengthStatus;
            }

            set
            {
                strengthStatus = value;
            }
        }

        private static Dictionary<int, PassphraseStrengthStatus> scoreToStatus = FillScoreToStatusDictionary();

        private static Dictionary<int, PassphraseStrengthStatus> ScoreToStatus
        {
            get
            {
                // The field initializer already fills the table. This rebuild only runs if the
                // field is ever null.
                if (scoreToStatus == null)
                {
                    scoreToStatus = FillScoreToStatusDictionary();
                }

                return scoreToStatus;
            }
        }

        private static Dictionary<PassphraseStrengthStatus, float> statusToIndicatorValue = FillIndicatorValueForStatus();

        private static Dictionary<PassphraseStrengthStatus, float> StatusToIndicatorValue
        {
            get
            {
                if (statusToIndicatorValue == null)
                {
                    statusToIndicatorValue = FillIndicatorValueForStatus();
                }

                return statusToIndicatorValue;
            }
        }

        private static Dictionary<int, PassphraseStrengthStatus> FillScoreToStatusDictionary()
        {
            return new Dictionary<int, PassphraseStrengthStatus>
            {
                { 0, PassphraseStrengthStatus.VeryWeak },
                { 1, PassphraseStrengthStatus.VeryWeak },
                { 2, PassphraseStrengthStatus.Weak },
                { 3, PassphraseStrengthStatus.Medium },
                { 4, PassphraseStrengthStatus.Strong }
            };
        }

        private static Dictionary<PassphraseStrengthStatus, float> FillIndicatorValueForStatus()
        {
            var dummyStatusToIndicatorValue = new Dictionary<PassphraseStrengthStatus, float>();

            // One entry is added for each enum member, so every status has an indicator value.
            foreach (PassphraseStrengthStatus status in Enum.GetValues(typeof(PassphraseStrengthStatus)))
            {
                dummyStatusToIndicatorValue.Add(status, status.GetValueOfPassphraseStrengthAttribute());
            }

            return dummyStatusToIndicatorValue;
        }

        private SystemUserModelView SystemUserModelView
        {
            // This searches the project collection on each access. It returns null when no saved
            // user has this LoginId.
            get { return ProjectModelView.GetInstance.SystemUserModelViewCollection.FirstOrDefault(user => user.LoginId == LoginId); }
        }

        public SystemUserStatus SelectedUserStatus
        {

            get { return selectedUserStatus; }
            set
            {
                bool isValueUpdateAllowed = true;

                if (selectedUserStatus != value)
                {
                   
                    // Disabling the default home control user needs a Yes in the warning dialog.
                    // Answering No leaves the status unchanged.
                    if (value == SystemUserStatus.Disabled && IsDefaultHomeControlUser)
                    {
                        isValueUpdateAllowed = Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DisableDefaultHomeControlDeviceUser, null), CustomDialogIcons.Warning, null, true) == CustomDialogResults.Yes;
                    }
                    if (isValueUpdateAllowed)
                    {
                        if (SystemUserModelView != null)
                        {
                            // Any status whose underlying value is non-zero is written as
                            // disabled.
                            SystemUserModelView.IsUserDisabled = Convert.ToUInt32(value) != 0;
                        }

                        selectedUserStatus = value;
                    }                                                        
                }
            }
        }

        public bool IsDefaultHomeControlUser
        {
            get
            {
                bool isDefaultHomeControlUser = false;

                // This is false until a saved model view exists for this login.
                if (SystemUserModelView != null)
                {
                    isDefaultHomeControlUser = SystemUserModelView.IsDefaultHomeControlUser;
                }

                return isDefaultHomeControlUser;
            }
        }

        /// <summary>
        /// The passphrase is committed only when both typed fields match. On a mismatch, both
        /// fields are cleared and PreValidationException is thrown. Either way,
        /// IsPasswordNullOrEmpty is raised only after a successful update.
        /// </summary>
        public void UpdatePassword()
        {
            // This is null when the login has not been saved yet. Both branches then create the
            // model view.
            SystemUserModelView systemUser = ProjectModelView.GetInstance.SystemUserModelViewCollection.FirstOrDefault(user => user.LoginId == LoginId);

            if (UserInputPassword.Equals(UserInputConfirmPassword))
            {
                // Whitelisted credentials are given so add users to DB
                if (IsWhiteListedCredential)
                {
                    HandleWhiteListedCredentials(out systemUser);
                }
                else
                {
                    // EncryptionHasher.EncryptSystemUserPassword() alters the input param. This can cause issue in the TelnetLoginsSytemUserEditMV and force user input to be reset.
                    // To avoid this issue, storing the string and nulling it out beforehand
                    string tempUserPassword = UserInputPassword;
                    // Clearing the input also resets the strength status through the
                    // UserInputPassword setter.
                    UserInputPassword = string.Empty;
                    UserInputConfirmPassword = string.Empty;
                    if (systemUser != null)
                    {
                        systemUser.Password = tempUserPassword;
                    }
                    else
                    {
                        // A new model view gets its role and status right away, because until now
                        // they existed only on this object.
                        systemUser = ProjectModelView.GetInstance.AddNewSystemUserModelView(LoginId, tempUserPassword);
                        systemUser.Update(Role, SelectedUserStatus);
                    }
                }

                // Once changes are triggered, reset the dummy user password field with above updated password
                password = systemUser.Password;
            }
            else
            {
                UserInputPassword = string.Empty;
                UserInputConfirmPassword = string.Empty;
                throw new PreValidationException(I18NStringKey.SystemUser_PassWordMismatch);
            }

            RaisePropertyChangedEvent("IsPasswordNullOrEmpty");
        }

        /// <summary>
        /// This writes the whitelisted passphrase with business-rule validation suspended, creating
        /// the model view if needed. For a new user, Update runs after the suspended block ends.
        /// </summary>
        private void HandleWhiteListedCredentials(out SystemUserModelView systemUser)
        {
            // The lookup is repeated here because the out parameter must be assigned before use.
            systemUser = ProjectModelView.GetInstance.SystemUserModelViewCollection.FirstOrDefault(user => user.LoginId == LoginId);

            if (systemUser != null)
            {
                using (Singleton<BusinessRuleManager>.Instance.SuspendValidationsBlock())
                {
                    systemUser.Password = UserInputPassword;
                }
            }
            else
            {
                using (Singleton<BusinessRuleManager>.Instance.SuspendValidationsBlock())
                {
                    systemUser = ProjectModelView.GetInstance.AddNewSystemUserModelView(LoginId, UserInputPassword);
                }

                systemUser.Update(Role, SelectedUserStatus);
            }

            if (systemUser.IsDefaultHomeControlUser)
            {
                // IsDefaultHomeControlUser reads from the model view, which may have just been
                // created, so bindings are told to read it again.
                RaisePropertyChangedEvent("IsDefaultHomeControlUser");
            }

            // Setting up that this event should not happen in the same project
            SystemUserManager.Instance.SetPromptPreferenceForWhiteListedUser(PromptForWhiteListedUser.False);
        }
    }
}
