/*
 * Keeps an editable list of DummySystemUser rows for the telnet logins grid, copied from the
 * project's SystemUserModelView collection and kept in step with it through that collection's
 * change events. Grid edits arrive through commands: a cell edit either renames or re-roles an
 * existing row, or, on a row with no data context, validates a typed login id and adds a new row.
 * The add, delete and passphrase commands go through SystemUserManager checks and show any
 * PreValidationException message in an error dialog. Before the integration tab or its main dialog
 * closes, logins with no passphrase are listed in a prompt, and the answer either deletes them all
 * or cancels the close.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Windows.Data;
using System.Windows.Input;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class TelnetLoginsViewModel : ViewModelBase
    {
        /// <summary>
        /// Row the grid has selected; passphrase changes, deletes and cell edits all act on this
        /// user, which is why AssignModifiedTelnetPortProperty sets it before editing.
        /// </summary>
        private DummySystemUser  selectedDummyUser;

        /// <summary>
        /// Backing field of TelnetLoginsCollection; it stays null until the property is first read
        /// and is then filled from the project users.
        /// </summary>
        private ObservableCollection<DummySystemUser> telnetLoginsCollection;

        /// <summary>
        /// Built once, on the first read of SystemUsersStatus.
        /// </summary>
        private List<SystemUserStatus> systemUsersStatus;

        public ICommand AddNewSystemUserCommand { get; private set; }

        public ICommand SystemUserPropertyModifiedCommand { get; private set; }

        public ICommand DeleteSystemUserCommand { get; private set; }

        public ICommand CustomSortCommand { get; private set; }

        public ICommand OpenChangePassphrasePopupCommand { get; private set; }

        public ICommand CloseChangePassphrasePopupCommand { get; private set; }

        public ICommand ChangeAndSavePassphraseCommand { get; private set; }

        public override void Initialize()
        {
            base.Initialize();
            // Subscribes at initialization so that users added to or removed from the project
            // collection elsewhere also appear in or vanish from this grid.
            ProjectMV.SystemUserModelViewCollection.CollectionChanged += SystemUserModelViewCollection_CollectionChanged;
        }

        /// <summary>
        /// Catch Add/Delete of SystemUserModelView - This is useful for adding and removal of system users when created or delete from tools.
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">NotifyCollectionChangedEventArgs</param>
        private void SystemUserModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only the first item of NewItems or OldItems is mirrored, so a change carrying
            // several items adds or removes just one row.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                var newSystemUser = (SystemUserModelView) e.NewItems[0];
                // Reading the property rather than the field fills the list on first use; that
                // fill already copies the newly added project user, so the duplicate check then
                // skips the insert.
                var isExist = TelnetLoginsCollection.Any(dummyUser => dummyUser.LoginId == newSystemUser.LoginId);
                if (!isExist)
                {
                    var systemUser = new DummySystemUser(newSystemUser.LoginId, newSystemUser.Password, newSystemUser.Role, newSystemUser.IsUserDisabled); 
                    // Inserts at the index the project collection reports, so a new project user
                    // takes the same position in this list.
                    telnetLoginsCollection.Insert(e.NewStartingIndex, systemUser);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // Matching is by LoginId because the rows are separate DummySystemUser copies, not
                // the project objects themselves.
                var systemUser = TelnetLoginsCollection.FirstOrDefault(dummyUser => dummyUser.LoginId == ( (SystemUserModelView) e.OldItems[0]).LoginId);
                if (systemUser != null)
                {
                    telnetLoginsCollection.Remove(systemUser);
                }
            }
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            AddNewSystemUserCommand = new DelegateCommand<object>(AddNewSystemUserInProject);
            // Delete is the only command with a can-execute check; CanExecuteDeleteSystemUser
            // decides whether it is enabled.
            DeleteSystemUserCommand = new DelegateCommand<object>(DeleteSystemUser, CanExecuteDeleteSystemUser);
            SystemUserPropertyModifiedCommand = new DelegateCommand<object>(SystemUserPropertyModified);
            CustomSortCommand = new DelegateCommand<DataGridCustomSortCellArgs>(CustomSort);
            OpenChangePassphrasePopupCommand = new DelegateCommand<object>(OpenChangePassphrasePopup);
            CloseChangePassphrasePopupCommand = new DelegateCommand<object>(CloseChangePassphrasePopup);
            ChangeAndSavePassphraseCommand = new DelegateCommand<object>(ChangeAndSavePassphrase);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // A telnet-login screen update leads either to the leave check or to a reload,
            // depending on its context; a modal-dialog clear is checked by BeforeClosingMainTab.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnUpdateTelnetLoginScreen, UICommunicationType.UpdateTelnetLoginSceen);
            SubscribeToUICommunicationEvent<ModalDialogOpenClose>(BeforeClosingMainTab, UICommunicationType.ClearModalDialog);
        }

        public ProjectModelView ProjectMV
        {
            get { return ProjectModelView.GetInstance; }
        }

        /// <summary>
        /// Gets the Telnet Login Collections
        /// </summary>
        public ObservableCollection<DummySystemUser> TelnetLoginsCollection
        {
            get
            {
                if (telnetLoginsCollection == null)
                {
                    // Lazy creation lets the event handlers and commands read the list in any
                    // order without a separate setup call.
                    telnetLoginsCollection = new ObservableCollection<DummySystemUser>(FillTelnetLoginCollection());
                }

                return telnetLoginsCollection;
            }
        }

        /// <summary>
        /// Reload the telnet login collection. This particular method takes in UIEventArgs parameter
        /// but it doesn't do anything about, it is just to support the event subscriptions related to tab navigation.
        /// </summary>
        /// <param name="args"></param>
        private void ReloadTelnetLoginCollection(UIEventArgs args)
        {
            // Replaces the list instead of clearing it and rebinds the grid through the property
            // change; rows that exist only here and not in the project collection are dropped.
            telnetLoginsCollection = null;
            telnetLoginsCollection = new ObservableCollection<DummySystemUser>(FillTelnetLoginCollection());
            OnPropertyChanged("TelnetLoginsCollection");
        }

        /// <summary>
        /// Gets or sets the selected dummy user
        /// </summary>
        public DummySystemUser SelectedDummyUser
        {
            get
            {
                return selectedDummyUser;
            }

            set
            {
                selectedDummyUser = value;
                OnPropertyChanged("SelectedDummyUser");
            }
        }

        /// <summary>
        /// Validate the count of user too me added to Telnet Login Collections before adding the user.
        /// </summary>
        /// <param name="systemUser">Sysetm user</param>
        private void AddToNewCollection(DummySystemUser systemUser)
        {
            // If ValidateSystemUserCount throws, the Add is skipped; every caller catches
            // PreValidationException and shows its message.
            SystemUserManager.Instance.ValidateSystemUserCount(TelnetLoginsCollection);
            telnetLoginsCollection.Add(systemUser);
        }

        /// <summary>
        /// Gets whether the current product type is Quantum Resi or RadioRA 3.
        /// </summary>
        public bool IsTweakBuildPermissionSupported
        {
            get
            {
                return GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3();
            }
        }

        /// <summary>
        /// Gets the SystemUserStatus.
        /// </summary>
        public ReadOnlyCollection<SystemUserStatus> SystemUsersStatus
        {
            get
            {
                if (systemUsersStatus == null)
                {
                    systemUsersStatus = new List<SystemUserStatus>();
                    systemUsersStatus.Add(SystemUserStatus.Enabled);
                    systemUsersStatus.Add(SystemUserStatus.Disabled);
                }

                // Each read returns a new read-only wrapper over the same two-item list, so
                // bindings cannot change the Enabled and Disabled choices.
                return systemUsersStatus.AsReadOnly();
            }
        }

        #region Command Actions
        /// <summary>
        /// Adds a new system user to project
        /// </summary>
        /// <param name="parameter">dummy parameter</param>
        private void AddNewSystemUserInProject(object parameter)
        {
            try
            {
                // The new row is added only to this list; nothing is added to the project
                // collection here.
                var systemUser = new DummySystemUser(SystemUserManager.Instance.GetNextUniqueUserName(TelnetLoginsCollection));
                AddToNewCollection(systemUser);
            }
            catch (PreValidationException preValidationException)
            {
                MessageDialogService.ShowError(preValidationException.Message, false, null);
            }
        }

        /// <summary>
        /// Handles the SystemUserPropertyModified event
        /// </summary>
        /// <param name="parameter">Passed from Datagrid in XAML file</param>
        private void SystemUserPropertyModified(object parameter)
        {
            var cellArgs = (DataGridCellArgs)parameter;
            var dummyUser = cellArgs.DataContext as DummySystemUser;
            // Edits with no column identifier are ignored; a null DataContext, as on an
            // uncommitted new row, is passed on as null and handled by IsExistingSystemUser.
            if (!string.IsNullOrEmpty(cellArgs.ColumnIdentifier))
            {
                AssignModifiedTelnetPortProperty(cellArgs.ColumnIdentifier, cellArgs.NewValue, dummyUser);
            }
        }

        /// <summary>
        /// Custom sort for datagrid using custom comparator
        /// </summary>
        /// <param name="cellArgs">DataGridCustomSortCell Args</param>
        private void CustomSort(DataGridCustomSortCellArgs cellArgs)
        {
            // The default view of an ObservableCollection is a ListCollectionView, which is what
            // allows a custom comparer; setting CustomSort reorders the view, not the collection.
            var defaultView = (ListCollectionView)CollectionViewSource.GetDefaultView(TelnetLoginsCollection);

            var systemUserCustomSort = new SystemUserCustomSort(cellArgs);
            defaultView.CustomSort = systemUserCustomSort;
        }

        /// <summary>
        /// Deletes a telnet login user
        /// </summary>
        /// <param name="parameter">dummy parameter</param>
        private void DeleteSystemUser(object parameter)
        {
            // Confirmation is asked only when a row is selected; answering No leaves the user
            // untouched.
            if ((SelectedDummyUser != null) && CheckIfCanBeDeleted())
            {
                DeleteSystemUserWithoutConfirmation(SelectedDummyUser);
            }
        }

        /// <summary>
        /// Can execute Login delete
        /// </summary>
        /// <param name="sender">dummy object</param>
        /// <returns>Whether user is right.</returns>
        private bool CanExecuteDeleteSystemUser(object sender)
        {
            // The default home-control user can never be deleted from this grid.
            if (SelectedDummyUser != null && !SelectedDummyUser.IsDefaultHomeControlUser)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Command to open Change Passphrase popup window
        /// </summary>
        /// <param name="parameter">User object</param>
        private void OpenChangePassphrasePopup(object parameter)
        {
            // Refreshes the enabled state and bindings of the popup's save and close commands
            // before the dialog opens.
            RaiseCanExecuteChanged(ChangeAndSavePassphraseCommand);
            RaiseCanExecuteChanged(CloseChangePassphrasePopupCommand);
            RaisePropertyChangedEvent(nameof(ChangeAndSavePassphraseCommand));
            RaisePropertyChangedEvent(nameof(CloseChangePassphrasePopupCommand));
            if (SelectedDummyUser != null)
            {
                // Clears earlier typed entries so the dialog always opens with empty passphrase
                // fields.
                SelectedDummyUser.UserInputPassword = string.Empty;
                SelectedDummyUser.UserInputConfirmPassword = string.Empty;
                var titleKeyValue = I18NStringKey.TelnetLogins_Heading_Change_Passphrase;
                // A user who has no passphrase yet gets the set heading instead of the change
                // heading.
                if (SelectedDummyUser.IsPasswordNullOrEmpty)
                {
                    titleKeyValue = I18NStringKey.TelnetLogins_Heading_Set_Passphrase;
                }

                ShowViewAsModalDialog(PrepareDialog("ChangePassphrasePopupView"), languageManager.GetString(titleKeyValue));
            }
        }

        /// <summary>
        /// Close the Change Passphrase poup window
        /// </summary>
        /// <param name="parameter">Current parameter which is selected Dummy User</param>
        private void CloseChangePassphrasePopup(object parameter)
        {
            ClosePopupView("ChangePassphrasePopupView");
        }

        /// <summary>
        /// Command to Change Passphrase
        /// </summary>
        /// <param name="parameter">Dummy Parameter</param>
        private void ChangeAndSavePassphrase(object parameter)
        {
            try
            {
                // UpdatePassword runs before the popup closes, so a PreValidationException leaves
                // the dialog open and shows the error over it.
                SelectedDummyUser.UpdatePassword();
                ClosePopupView("ChangePassphrasePopupView");
                
                if (SelectedDummyUser.IsDefaultHomeControlUser)
                {
                    // Re-evaluates the delete command, whose enabled state
                    // CanExecuteDeleteSystemUser ties to the default home-control user.
                    RaiseCanExecuteChanged(DeleteSystemUserCommand);
                }
            }
            catch (PreValidationException preValidationException)
            {
                MessageDialogService.ShowError(preValidationException.Message, false, null);
            }
        }
        #endregion

        #region User Login

        private void AssignModifiedTelnetPortProperty(string propertyPath, object newValue, DummySystemUser dummySystemUser)
        {
            try
            {
                // Returns false both after adding a new row from a typed login id and when a null
                // row edits any other column, so the switch runs only for rows that already
                // existed.
                if (IsExistingSystemUser(ref dummySystemUser, propertyPath, newValue))
                {
                    SelectedDummyUser = dummySystemUser;

                    switch (propertyPath)
                    {
                        case "LoginId":
                            EditLoginId(newValue);
                            break;
                        case "Role":
                            EditRole(newValue);
                            break;
                    }
                }
            }
            catch (PreValidationException preValidationException)
            {
                MessageDialogService.ShowError(preValidationException.Message, false, null);
            }
        }

        private void EditLoginId(object newValue)
        {
            DummySystemUser user = SelectedDummyUser;
            // An empty id is ignored and the row keeps its old id; a non-empty id must pass
            // ValidateLoginID first, and if that throws, the id is not changed.
            if (!string.IsNullOrEmpty(newValue.ToString()))
            {
                SystemUserManager.Instance.ValidateLoginID(newValue.ToString(), user, TelnetLoginsCollection);
                user.LoginId = newValue.ToString();
            }
        }

        private void EditRole(object newValue)
        {
            DummySystemUser user = SelectedDummyUser;
            SystemUserRole role;
            // Text that does not parse to a SystemUserRole leaves the role unchanged;
            // Enum.TryParse also accepts the numeric value of a role.
            if (Enum.TryParse(newValue.ToString(), out role))
            {
                user.Role = role;
            }
        }

        private bool IsExistingSystemUser(ref DummySystemUser dummySystemUser, string propertyPath, object newValue)
        {
            bool existingSystemUser = false;

            if (dummySystemUser == null)
            {
                if (propertyPath == "LoginId")
                {
                    // Validation runs with a null user and before the row is built, so an invalid
                    // id creates no row.
                    SystemUserManager.Instance.ValidateLoginID((string)newValue, dummySystemUser, TelnetLoginsCollection);
                    dummySystemUser = new DummySystemUser((string)newValue);
                    AddToNewCollection(dummySystemUser);
                }
            }
            else
            {
                existingSystemUser = true;
            }

            return existingSystemUser;
        }

        private void OnUpdateTelnetLoginScreen(UIEventArgs args)
        {
            // Leaving the integration context runs the passphrase check, which may cancel the
            // navigation; a transfer context reloads the list from the project.
            if (args.UIContext == QuantumResiUIContext.ConfigureIntegration)
            {
                BeforeClosingTelnetLoginTab(args);
            }
            else if (args.UIContext == UIContext.Transfer)
            {
                ReloadTelnetLoginCollection(args);
            }
        }

        private void BeforeClosingTelnetLoginTab(UIEventArgs args)
        {
            bool proceed = ProceedFurther(false);
            if (!proceed)
            {
                // Cancel is only ever set to true here, so a cancel set elsewhere is never
                // cleared.
                args.Cancel = !proceed;
            }
        }

        private void BeforeClosingMainTab(UIEventArgs args)
        {
            // Only the close of ConfigureIntegrationMainView is checked; other dialog clears pass
            // without a prompt.
            if (args.Data != null && args.Data.ToString() == "ConfigureIntegrationMainView")
            {
                bool proceed = ProceedFurther(true);
                if (!proceed)
                {
                    // A refusal is reported by publishing CancelClosingDialog instead of setting
                    // args.Cancel.
                    EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(new UICommunicationEventArgs(UICommunicationType.CancelClosingDialog));
                }
            }
        }

        /// <summary>
        /// For null user input, allow delete when below properties are true, IsDefaultHomeControlUser or IsReprogrammingUser.
        /// Overview of User roles of Standard, Transfer and 2-way does not have confidence to allow to delete user as above for delete.
        /// </summary>
        /// <param name="isClosingDialog">Is Closing Dialog flag</param>
        /// <returns>Should allow Integration to continue or not</returns>
        private bool ProceedFurther(bool isClosingDialog)
        {
            bool proceed = true;
            // When every login has a passphrase, this returns true without any prompt.
            bool haveNullUsers = TelnetLoginsCollection.Any(user => user.IsPasswordNullOrEmpty);
            if (haveNullUsers)
            {
                // Only the Secondary answer deletes the listed logins and lets the close go on;
                // any other answer returns false.
                if (ConfirmUserForProceeding() == DualStateDialogResult.Button2)
                {
                    DeleteAllLoginsWithoutPassphrase();
                    if (isClosingDialog)
                    {
                        // After the deletion no passphrase-less login remains, so if this
                        // publication reaches BeforeClosingMainTab again, ProceedFurther returns
                        // true without a second prompt.
                        EventMessenger.PublishUICommunicationEvent<ModalDialogOpenClose>(new UICommunicationEventArgs(UICommunicationType.ClearModalDialog));
                    }
                }
                else
                {
                    proceed = false;
                }
            }

            return proceed;
        }

        private DualStateDialogResult ConfirmUserForProceeding()
        {
            // The id list is inserted into the localized message as its only format argument.
            string invalueUsers = GetInvalueUsersIds().ToString();
            DualStateDialogResult dialogResult = MessageDialogService.ShowDualStateMessageBox(
                BelridorI18NReader.GetReader().GetInstance().GetString(
                    I18NStringKey.TelnetLoginsHomelandUsers,
                    I18NManager.CurrentCulture,
                    new object[] { invalueUsers }),
                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TelnetLogins, I18NManager.CurrentCulture),
                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GeneralDontKeep, I18NManager.CurrentCulture),
                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GeneralKeep, I18NManager.CurrentCulture),
                CustomDialogIcons.Exclamation);
            return dialogResult;
        }

        private StringBuilder GetInvalueUsersIds()
        {
            // For logins a and b without passphrases the text is two line breaks, then a, a line
            // break, b, a line break, and one more line break, which sets the ids apart inside the
            // message.
            StringBuilder list = new StringBuilder();
            list.Append(Environment.NewLine);
            list.Append(Environment.NewLine);
            TelnetLoginsCollection.Where(user => user.IsPasswordNullOrEmpty).ToList().ForEach(s =>
            {
                list.Append(s.LoginId);
                list.Append(Environment.NewLine);
            });
            list.Append(Environment.NewLine);
            return list;
        }

        /// <summary>
        /// Delete all Login(s) having null password
        /// </summary>
        private void DeleteAllLoginsWithoutPassphrase()
        {
            // ToList copies the matches first, because removing rows while enumerating the live
            // collection would throw.
            TelnetLoginsCollection.Where(user => user.IsPasswordNullOrEmpty).ToList().ForEach(s =>
            {
                DeleteSystemUserWithoutConfirmation(s);
            });
        }

        private void DeleteSystemUserWithoutConfirmation(DummySystemUser dummySystemUser)
        {
            // Rows added only in this list have no project user, so the lookup can return null and
            // then only the local row is removed.
            SystemUserModelView sytemUser = ProjectMV.SystemUserModelViewCollection.FirstOrDefault(user => user.LoginId == dummySystemUser.LoginId);
            sytemUser?.Delete();
            // ObservableCollection.Remove returns false when the row is already gone, for example
            // if the project collection's remove event has already dropped it.
            telnetLoginsCollection.Remove(dummySystemUser);
        }

        /// <summary>
        /// Dialog Confirmation
        /// </summary>
        /// <returns>True if user chossed to delete</returns>
        private bool CheckIfCanBeDeleted()
        {
            bool canDelete = true;

            //Confirmation before deleting an item
            if (this.MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.UserTypes_Question_DeleteConfirmation, SelectedDummyUser.LoginId), CustomDialogIcons.Exclamation, default(string), true) == CustomDialogResults.No)
            {
                canDelete = false;
            }

            return canDelete;
        }

        private IEnumerable<DummySystemUser> FillTelnetLoginCollection()
        {
            ObservableCollection<DummySystemUser> dummyCollection = new ObservableCollection<DummySystemUser>();
            // Each project user is copied by value into a new DummySystemUser, so grid edits
            // change the copies rather than the project objects.
            foreach (SystemUserModelView systemUser in ProjectMV.SystemUserModelViewCollection)
            {
                var telnetLoginsCollection = new DummySystemUser(systemUser.LoginId, systemUser.Password, systemUser.Role, systemUser.IsUserDisabled);
                dummyCollection.Add(telnetLoginsCollection);
            }

            return dummyCollection;
        }

        #endregion User Login
    }
}
