/*
 * Backs the project-information screen. Project and quotation numbers pass straight through to the
 * shared ProjectModelView singleton, and contacts come from that singleton's collection. The
 * installer's own details are read from and written to a JSON list held in a global preference,
 * with one entry per user. Initialize must run before the installer properties are used, because
 * it caches the model view whose CreatedBy picks the user's entry. It also hooks the model view's
 * PropertyChanged so that outside edits to the numbers reach the view. Commands add and remove
 * contacts or rename and create projects, and UI communication events reset flags or move the
 * selection when the dialog opens, a project closes or an RFI report asks for a contact.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.ModelViews;
using System.Windows.Input;
using Newtonsoft.Json;
using System.Windows.Threading;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Quote.Common;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.ProjectWizard
{
    /// <summary>
    /// Exposes bindable properties and commands over two stores: the project model view for numbers
    /// and contacts, and the preference manager for per-user installer details; it keeps no copy of
    /// either, so every read goes back to the store.
    /// </summary>
    public class ProjectInformationViewModel : ViewModelBase
    {
        /// <summary>
        /// Preference manager handed to the constructor; the only route to the
        /// GlobalContactInformation JSON that the private read and write helpers use.
        /// </summary>
        private IPreferenceManager dqp;

        public ProjectInformationViewModel(IPreferenceManager preferenceManager)
        {
            this.dqp = preferenceManager;
            // The number fields start visible; the setter is internal, so only code in the same
            // assembly can hide them.
            this.showProjectAndQuotationNumber = true;


        }

       
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.RadioRA2,ProductType.QuantumResi,ProductType.Quantum})]
        public bool ShowProjectAndQuotationNumber
        {
            get
            {
                return showProjectAndQuotationNumber;
            }
            internal set
            {
                // The equality guard means a change notification is raised only when the value
                // really changes.
                if (showProjectAndQuotationNumber != value)
                {
                    showProjectAndQuotationNumber = value;
                    RaisePropertyChangedEvent("ShowProjectAndQuotationNumber");
                }
            }
        }
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.RadioRA2,ProductType.QuantumResi,ProductType.Quantum })]
        public bool IsProjectTypeVisible
        {
            get
            {
                // Constant true: no state or context changes this value.
                return true;
            }
        }
        public ObservableCollection<ContactInformationModelView> ContactInformationCollection
        {
            // Hands back whatever collection the singleton exposes, read fresh on each get; this
            // class raises no change notification for it, so bound lists rely on the collection's
            // own events.
            get { return ProjectModelView.GetInstance.ContactInformationModelViewCollection; }
        }

        public ContactInformationModelView SelectedInformation
        {
            get { return selectedInformation; }

            set
            {
                // There is no equality check: every assignment raises SelectedInformation, even
                // when the same contact is set again.
                selectedInformation = value;
                RaisePropertyChangedEvent("SelectedInformation");
            }
        }

        public IList<ProjectType> ProjectTypes
        {
            get
            {
                // The enum scan runs only on the first read; later reads reuse the values already
                // filtered.
                if (projectTypes == null)
                {
                    projectTypes = new List<ProjectType>();
                    foreach (var projectType in Enum.GetValues(typeof(ProjectType)))
                    {
                        //Exclude Undefined option from the visible project type selection list
                        // (Unknown; the appended members past Retail have no display text either)
                        if (((ProjectType)projectType) != ProjectType.Unknown && (ProjectType)projectType <= ProjectType.Retail)
                        {
                            projectTypes.Add((ProjectType)projectType);
                        }
                    }
                }
                // Sorting runs on every read, by each value's localized display string, and the
                // field is replaced with the new list, so each get returns a different list
                // instance in current-language order.
                var orderedItems = projectTypes.OrderBy(projectType => BelridorEnum.GetValueString(projectType, typeof(I18NInformationAttribute)));
                projectTypes = orderedItems.ToList();
                return projectTypes;
            }
        }

        public ContextualValue<bool> IsVisible
        {
            get
            {
                // Null until Initialize builds it.
                return isVisible;
            }
        }

        public string ProjectNumber
        {
            get
            {
                return ProjectModelView.GetInstance.Number;
            }
            set
            {
                // Compares against the model view's current value, so writing the same number
                // raises nothing; changes made to the model view elsewhere come back through
                // ProjectInformationViewModel_PropertyChanged.
                if (this.ProjectNumber != value)
                {
                    ProjectModelView.GetInstance.Number = value;
                    this.RaisePropertyChangedEventAsync("ProjectNumber");
                }
            }
        }

        public string QuotationNumber
        {
            get
            {
                return ProjectModelView.GetInstance.QuotationNumber;
            }
            set
            {
                // Same pattern as ProjectNumber: the model view holds the value and this property
                // only forwards it.
                if (this.QuotationNumber != value)
                {
                    ProjectModelView.GetInstance.QuotationNumber = value;
                    this.RaisePropertyChangedEventAsync("QuotationNumber");
                }
            }
        }

        public string QuotationRevisionId
        {
            get
            {
                return ProjectModelView.GetInstance.QuotationRevisionId;
            }
            set
            {
                // Same pattern as ProjectNumber; the model view raises QuotationRevisionId, which
                // the handler re-raises here.
                if (this.QuotationRevisionId != value)
                {
                    ProjectModelView.GetInstance.QuotationRevisionId = value;
                    this.RaisePropertyChangedEventAsync("QuotationRevisionId");
                }
            }
        }

        public bool CanSwitchPreferenceType
        {
            get
            {
                return this.canSwitchPreferenceType;
            }
            set
            {
                if (this.canSwitchPreferenceType != value)
                {
                    this.canSwitchPreferenceType = value;
                    OnPropertyChanged("CanSwitchPreferenceType");
                }
            }
        }

        public bool IsGlobalInstallerContactInformation
        {
            get
            {
                return this.isGlobalInstallerContactInformation;
            }
            set
            {
                // After the flag changes, every installer-detail property is re-announced so
                // bindings re-read it from the preference store; a property added to the
                // preference-backed set needs its name added to this list to refresh on a switch.
                if (isGlobalInstallerContactInformation != value)
                {
                    isGlobalInstallerContactInformation = value;
                    OnPropertyChanged("IsGlobalInstallerContactInformation");
                    this.OnPropertyChanged("ProjectName");
                    this.OnPropertyChanged("ContactName");
                    this.OnPropertyChanged("Company");
                    this.OnPropertyChanged("Address");
                    this.OnPropertyChanged("PhoneNumber");
                    this.OnPropertyChanged("CellNumber");
                    this.OnPropertyChanged("EmailAddress");
                    this.OnPropertyChanged("URL");
                    this.OnPropertyChanged("Notes");
                    this.OnPropertyChanged("CompanyContactName");
                    this.OnPropertyChanged("CompanyContactJobTitle");
                    this.OnPropertyChanged("EmergencyPhoneNumber");
                    this.OnPropertyChanged("EmergencyEmailAddress");

                }
            }
        }

        public bool IsPrimaryInstallerContactInfoRequired
        {
            get
            {
                // True for Quantum (labelled Athena) outright; any other product type defers to its
                // IsPrimaryInstallerContactInfoRequired extension.
                return (GulliverConfiguration.Instance.ProductType.Equals(ProductType.Quantum) ||
                GulliverConfiguration.Instance.ProductType.IsPrimaryInstallerContactInfoRequired());
            }
        }

        public bool IsNewProjectSettingsEnable
        {
            get
            {
                return this.isNewProjectSettingsEnable;
            }
            set
            {
                if (this.isNewProjectSettingsEnable != value)
                {
                    this.isNewProjectSettingsEnable = value;
                    OnPropertyChanged("IsNewProjectSettingsEnable");
                }
            }
        }
        public bool IsStandAloneProduct
        {
            get
            {
                return (GulliverConfiguration.Instance.ProductType.IsStandAloneProduct());
            }
        }

        public bool IsQuantumProduct
        {
            get
            {
                // IsProjectNull is checked first, so with no open project this is false without
                // consulting the product type.
                return (!ProjectModelView.IsProjectNull && GulliverConfiguration.Instance.ProductType.IsQuantumProduct());
            }
        }

        public bool IsOnPremProject
        {
            get
            {
                // The short-circuit keeps Project.Instance from being read when no project is
                // open.
                return (!ProjectModelView.IsProjectNull && DomainObjects.Project.Instance.IsOnPremProject);
            }
        }
        /// <summary>
        /// Each installer-detail property below maps one PreferenceInfoType onto the current user's
        /// preference entry. A get deserializes the whole stored list, and a set deserializes it
        /// twice more and may rewrite it. None of these setters raise PropertyChanged themselves.
        /// </summary>
        public string ProjectName
        {
            get
            {
                return ReadGlobalPreferenceValue(PreferenceInfoType.ProjectName);
            }
            set
            {
                WriteGlobalPreferenceValue(PreferenceInfoType.ProjectName, value);
            }
        }
        public string EmailAddress
        {
            get
            {
                return ReadGlobalPreferenceValue(PreferenceInfoType.EmailAddress);
            }
            set
            {
                WriteGlobalPreferenceValue(PreferenceInfoType.EmailAddress, value);
            }
        }
        public string Address
        {
            get
            {
                return ReadGlobalPreferenceValue(PreferenceInfoType.Address);
            }
            set
            {
                WriteGlobalPreferenceValue(PreferenceInfoType.Address, value);
            }
        }
        public string PhoneNumber
        {
            get
            {
                return ReadGlobalPreferenceValue(PreferenceInfoType.PhoneNumber);
            }
            set
            {
                WriteGlobalPreferenceValue(PreferenceInfoType.PhoneNumber, value);
            }
        }
        public string CellNumber
        {
            get
            {
                return ReadGlobalPreferenceValue(PreferenceInfoType.CellNumber);
            }
            set
            {
                WriteGlobalPreferenceValue(PreferenceInfoType.CellNumber, value);
            }
        } 
        public string URL
        {
            get
            {
                return ReadGlobalPreferenceValue(PreferenceInfoType.URL);
            }
            set
            {
                WriteGlobalPreferenceValue(PreferenceInfoType.URL, value);
            }
        }
        public string Notes
        {
            get
            {
                return ReadGlobalPreferenceValue(PreferenceInfoType.Notes);
            }
            set
            {
                WriteGlobalPreferenceValue(PreferenceInfoType.Notes, value);
            }
        }
        public string ContactName
        {
            get
            {
                return ReadGlobalPreferenceValue(PreferenceInfoType.ContactName);
            }
            set
            {
                WriteGlobalPreferenceValue(PreferenceInfoType.ContactName, value);
            }
        }
        /// <summary>
        /// Company maps to PreferenceInfoType.CompanyName, whose stored field is Company.
        /// </summary>
        public string Company
        {
            get
            {
                return ReadGlobalPreferenceValue(PreferenceInfoType.CompanyName);
            }
            set
            {
                WriteGlobalPreferenceValue(PreferenceInfoType.CompanyName, value);
            }
        }
        public string CompanyContactName
        {
            get
            {
                return ReadGlobalPreferenceValue(PreferenceInfoType.CompanyContactName);
            }
            set
            {
                WriteGlobalPreferenceValue(PreferenceInfoType.CompanyContactName, value);
            }
        }
        public string CompanyContactJobTitle
        {
            get
            {
                return ReadGlobalPreferenceValue(PreferenceInfoType.CompanyContactJobTitle);
            }
            set
            {
                WriteGlobalPreferenceValue(PreferenceInfoType.CompanyContactJobTitle, value);
            }
        }
        public string EmergencyPhoneNumber
        {
            get
            {
                return ReadGlobalPreferenceValue(PreferenceInfoType.EmergencyPhoneNumber);
            }
            set
            {
                WriteGlobalPreferenceValue(PreferenceInfoType.EmergencyPhoneNumber, value);
            }
        }
        public string EmergencyEmailAddress
        {
            get
            {
                return ReadGlobalPreferenceValue(PreferenceInfoType.EmergencyEmailAddress);
            }
            set
            {
                WriteGlobalPreferenceValue(PreferenceInfoType.EmergencyEmailAddress, value);
            }
        }

        public override void Initialize()
        {
            base.Initialize();

            // Holds the default handed to ContextualValue: true only when the view is opened in
            // the ProjectWizard context.
            var isVisibleInContext = UIContext == QuantumResiUIContext.ProjectWizard;
            // create a contextual value that takes care of when to show/hide this view depending on the
            // context and whether the previous value was set.

            isVisible = new ContextualValue<bool>(this, "IsVisible", UIContext, isVisibleInContext);
            // Caches the singleton. ReadGlobalPreferenceValue, WriteGlobalPreferenceValue,
            // AddContact and RemoveContact all dereference this field, so they need Initialize to
            // have run.
            projectModelView = ProjectModelView.GetInstance;
            // Preselects the primary installer contact, or null when no contact is flagged as
            // primary installer.
            SelectedInformation = projectModelView.ContactInformationModelViewCollection.FirstOrDefault(contactInfo => contactInfo.IsPrimaryInstaller);

            // Switching preference type is allowed only in the ProjectInformation context, so in
            // the wizard context it starts false.
            CanSwitchPreferenceType = (UIContext == QuantumResiUIContext.ProjectInformation);
            // This handler keeps the number fields in step with edits made directly on the model
            // view.
            projectModelView.PropertyChanged += new PropertyChangedEventHandler(ProjectInformationViewModel_PropertyChanged);
        }

        void ProjectInformationViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Translates model view property names to this class's names: Number becomes
            // ProjectNumber, the listed others are raised under the same name, and any other name
            // is ignored.
            switch (e.PropertyName)
            {
                case "Number":
                    this.OnPropertyChanged("ProjectNumber");
                    break;
                case "QuotationNumber":
                    this.OnPropertyChanged("QuotationNumber");
                    break;

                case "QuotationRevisionId":
                    this.OnPropertyChanged("QuotationRevisionId");
                    break;
                case "DocumentRevision":
                    this.OnPropertyChanged("DocumentRevision");
                    break;
            }
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Commands are created only here, since their setters are private; each
            // DelegateCommand passes the command parameter straight to its handler.
            this.AddContactCommand = new DelegateCommand<object>(AddContact);
            this.RemoveContactCommand = new DelegateCommand<object>(RemoveContact);
            this.RenameProjectCommand = new DelegateCommand<object>(RenameProject);
            this.CreateNewProjectCommand = new DelegateCommand<object>(CreateNewProject);
            this.OnProjectInformationCloseCommand = new DelegateCommand<object>(OnProjectInformationClose);

        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            this.SubscribeToUICommunicationEvent(OnCloseProject, UICommunicationType.CloseProject);

            this.SubscribeToUICommunicationEvent(OnOpeningProjectInformationDialog, QuantumResiUICommunicationType.OpeningProjectInformationDialog);
            this.SubscribeToUICommunicationEvent(OnEnableNewProjectSettings, QuantumResiUICommunicationType.EnableNewProjectSettings);
            // The filter lets the RFI handler run only when Data is a ContactDescriptionType,
            // which is what makes the handler's cast hold.
            this.SubscribeToUICommunicationEvent(OnOpeningProjectInformationFromRfiReport, QuantumResiUICommunicationType.OpeningProjectInformationFromRfiReport, args => args.Data is ContactDescriptionType);
        }


        #region Commands
        /// <summary>
        /// Returns <see cref="ICommand"/> for the add contact command
        /// </summary>
        public ICommand AddContactCommand
        {
            get;
            private set;
        }

        private void AddContact(object parameter)
        {
            // The model view creates and adds the contact; this method only adjusts its mode and
            // the selection.
            var contactInfo = projectModelView.AddNewContactInformation();
            // The contact's own mode is saved so it can be put back once the view has reacted to
            // the Add mode.
            ModelViewModes previousMode = contactInfo.Mode;
            contactInfo.Mode = ModelViewModes.Add;
            this.SelectedInformation = contactInfo;

            // The restore is queued at Background priority, which WPF runs after pending
            // higher-priority work such as layout and render. The new contact is therefore shown
            // in Add mode first and then returns to its earlier mode.
            RunOnUIThreadAsync(new DispatcherOperationCallback((obj) =>
            {
                contactInfo.Mode = previousMode;
                return null;
            }), DispatcherPriority.Background, new object[] { null });

        }

        [ApplicableProjectType(true, true)]
        public ICommand RenameProjectCommand
        {
            get;
            private set;
        }

        private void RenameProject(object parameter)
        {
            // The dialog is prepared before the event is published and shown after it, so
            // subscribers learn the RenameProject message type before the dialog appears.
            IDialogService dialogService = CoreInfrastructure.Singleton<ServiceLocator>.Instance.GetDialogService();
            DialogHandle dialogHandle = dialogService.PrepareDialog("ProjectNameConfirmationView");
            EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UICommunicationType.RenameOrCreateNewProject, ProjectConfirmationMesssageType.RenameProject));
            dialogService.ShowDialog(dialogHandle, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.RenameTemplate), true);
        }

        [ApplicableProjectType(true, true)]
        public ICommand CreateNewProjectCommand
        {
            get;
            private set;
        }

        private void CreateNewProject(object parameter)
        {
            // Same sequence as RenameProject; only the message type differs, and the title comes
            // from the same RenameTemplate string.
            IDialogService dialogService = CoreInfrastructure.Singleton<ServiceLocator>.Instance.GetDialogService();
            DialogHandle dialogHandle = dialogService.PrepareDialog("ProjectNameConfirmationView");
            EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UICommunicationType.RenameOrCreateNewProject, ProjectConfirmationMesssageType.CreateNewProject));
            dialogService.ShowDialog(dialogHandle, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.RenameTemplate), true);
        }

        public ICommand OnProjectInformationCloseCommand
        {
            get;
            private set;
        }
        private void OnProjectInformationClose(object parameter)
        {
            // Closing only clears the new-project-settings flag; other state is left as it is.
            this.IsNewProjectSettingsEnable = false;
        }
        
        /// <summary>
        /// Returns <see cref="ICommand"/> for the remove contact command
        /// </summary>
        public ICommand RemoveContactCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Removes the contact information
        /// </summary>
        /// <param name="contact">ContactInformation parameter</param>
        private void RemoveContact(object contact)
        {
            // Anything other than a ContactInformationModelView, including null, is ignored
            // without a prompt.
            if (contact != null && contact is ContactInformationModelView)
            {
                // Any answer other than Yes returns before the contact is touched.
                if (MessageDialogService.ShowYesNo(ViewModelBase.languageManager.GetString(I18NStringKey.Q00000_ConfirmContactInformationRemove), CustomDialogIcons.Question) != CustomDialogResults.Yes)
                {
                    return;
                }
                // Index is read before Delete, because the contact's position is needed after it
                // leaves the collection.
                int index = (contact as ContactInformationModelView).Index;
                ((ContactInformationModelView)contact).Delete();
                // Selection moves only when more than Index items remain, and then to the item at
                // Index - 1. For Index 3 with five contacts left, the item at position 2 is
                // selected; otherwise SelectedInformation is not changed here.
                if (projectModelView.ContactInformationModelViewCollection.Count > index)
                {
                    SelectedInformation = projectModelView.ContactInformationModelViewCollection[index - 1];
                }
            }
        }
        #endregion

        #region Event Handlers
        private void OnEnableNewProjectSettings(object parameter)
        {
            // A null parameter, a parameter that is not a UIEventArgs, or Data that is not a bool
            // leaves the flag as it is.
            object data = (parameter as UIEventArgs)?.Data;
            if (data is bool)
            {
                bool isNewProjectSettingsEnable = (bool)data;
                IsNewProjectSettingsEnable = isNewProjectSettingsEnable;
            }
        }
        private void OnOpeningProjectInformationDialog(object parameter)
        {
            // Resetting the flag re-announces all installer-detail properties; then the primary
            // installer contact, or null, is selected.
            this.IsGlobalInstallerContactInformation = false;
            this.SelectedInformation = ContactInformationCollection.FirstOrDefault(contactInfo => contactInfo.IsPrimaryInstaller);
        }
        private void OnOpeningProjectInformationFromRfiReport(object parameter)
        {
            ContactDescriptionType cit = (ContactDescriptionType)((parameter as UIEventArgs).Data);

            // Contacts are matched by comparing Description with the enum's value string, so the
            // first contact with that text is selected.
            this.SelectedInformation = ContactInformationCollection.FirstOrDefault(contactInfo => contactInfo.Description == BelridorEnum.GetValueString(cit));
            if (this.SelectedInformation == null)
            {
                // AddContact selects the new contact, so SelectedInformation is non-null when the
                // description is assigned.
                this.AddContact(null);
                this.SelectedInformation.Description = BelridorEnum.GetValueString(cit);

            }
        }
        /// <summary>
        /// Invoked on a close project command
        /// </summary>
        /// <param name="args">Arguments passed on by a broadcaster</param>
        private void OnCloseProject(UICommunicationEventArgs args)
        {
            // Both flags return to false so the next project starts from the defaults; clearing
            // IsGlobalInstallerContactInformation also re-announces the installer properties.
            this.CanSwitchPreferenceType = false;
            this.IsGlobalInstallerContactInformation = false;
        }

        #endregion

        #region Private Methods
        private string ReadGlobalPreferenceValue(PreferenceInfoType preferenceInfoType)
        {
            // Each call re-reads and deserializes the stored preference, so no cached copy can go
            // stale, at the cost of parsing the whole list on every property get.
            var contactInformationList = JsonConvert.DeserializeObject<List<ContactInformationMetaData>>(this.dqp.GetPreferenceValue(PreferenceInfoType.UserContactInformation, PreferenceTypes.Global).ToString());
            string value = string.Empty;
            // The entry is chosen by matching UserId to the project's CreatedBy; the first match
            // wins if there are duplicates, and no match yields an empty string.
            ContactInformationMetaData localUserContactInfo = contactInformationList.FirstOrDefault(coninfo => coninfo.UserId == projectModelView.CreatedBy);
            if (localUserContactInfo != null)
            {
                switch (preferenceInfoType)
                {
                    // IntegratorName has no stored field, so it returns an empty string, as does
                    // any type not listed.
                    case PreferenceInfoType.IntegratorName:
                        break;

                    case PreferenceInfoType.CompanyName:

                        value = localUserContactInfo.Company;
                        break;

                    case PreferenceInfoType.PhoneNumber:
                        value = localUserContactInfo.PhoneNumber;
                        break;

                    case PreferenceInfoType.CellNumber:
                        value = localUserContactInfo.CellNumber;
                        break;

                    case PreferenceInfoType.EmailAddress:
                        value = localUserContactInfo.EmailAddress;
                        break;

                    case PreferenceInfoType.URL:
                        value = localUserContactInfo.URL;
                        break;

                    case PreferenceInfoType.ContactName:
                        value = localUserContactInfo.ContactName;
                        break;
                    case PreferenceInfoType.ProjectName:
                        value = localUserContactInfo.ProjectName;
                        break;

                    case PreferenceInfoType.Address:
                        value = localUserContactInfo.Address;
                        break;
                    case PreferenceInfoType.Notes:
                        value = localUserContactInfo.Notes;
                        break;
                    case PreferenceInfoType.CompanyContactName:
                        value = localUserContactInfo.CompanyContactName;
                        break;
                    case PreferenceInfoType.CompanyContactJobTitle:
                        value = localUserContactInfo.CompanyContactJobTitle;
                        break;
                    case PreferenceInfoType.EmergencyPhoneNumber:
                        value = localUserContactInfo.EmergencyPhoneNumber;
                        break;
                    case PreferenceInfoType.EmergencyEmailAddress:
                        value = localUserContactInfo.EmergencyEmailAddress; ;
                        break;
                }
            }
            // A null field in the stored entry also comes back as an empty string, so bindings
            // never receive null.
            return value ?? string.Empty;
        }

        private void WriteGlobalPreferenceValue(PreferenceInfoType preferenceInfoType, object value)
        {
            var contactInformationList = JsonConvert.DeserializeObject<List<ContactInformationMetaData>>(this.dqp.GetPreferenceValue(PreferenceInfoType.UserContactInformation, PreferenceTypes.Global).ToString());
            // The entry is looked up the same way as in ReadGlobalPreferenceValue; with no entry
            // for CreatedBy nothing is written and no new entry is created.
            ContactInformationMetaData localUserContactInfo = contactInformationList.FirstOrDefault(coninfo => coninfo.UserId == projectModelView.CreatedBy);
            // Comparing with the stored value skips the rewrite when nothing changed, though the
            // read deserializes the preference again. Example: with entries for users A and B and
            // CreatedBy B, setting PhoneNumber to 123 when B's entry holds 456 changes only B's
            // PhoneNumber.
            if (localUserContactInfo != null && ReadGlobalPreferenceValue(preferenceInfoType) != value.ToString())
            {
                switch (preferenceInfoType)
                {

                    case PreferenceInfoType.CompanyName:
                        localUserContactInfo.Company = value.ToString();
                        break;

                    case PreferenceInfoType.PhoneNumber:
                        localUserContactInfo.PhoneNumber = value.ToString();
                        break;

                    case PreferenceInfoType.CellNumber:
                        localUserContactInfo.CellNumber = value.ToString();
                        break;

                    case PreferenceInfoType.EmailAddress:
                        localUserContactInfo.EmailAddress = value.ToString();
                        break;

                    case PreferenceInfoType.URL:
                        localUserContactInfo.URL = value.ToString();
                        break;

                    case PreferenceInfoType.ContactName:
                        localUserContactInfo.ContactName = value.ToString();
                        break;
                    case PreferenceInfoType.ProjectName:
                        localUserContactInfo.ProjectName = value.ToString();
                        break;
                    case PreferenceInfoType.Notes:
                        localUserContactInfo.Notes = value.ToString();
                        break;
                    case PreferenceInfoType.CompanyContactName:
                        localUserContactInfo.CompanyContactName = value.ToString();
                        break;
                    case PreferenceInfoType.CompanyContactJobTitle:
                        localUserContactInfo.CompanyContactJobTitle = value.ToString();
                        break;
                    case PreferenceInfoType.EmergencyPhoneNumber:
                        localUserContactInfo.EmergencyPhoneNumber = value.ToString();
                        break;
                    case PreferenceInfoType.EmergencyEmailAddress:
                        localUserContactInfo.EmergencyEmailAddress = value.ToString();
                        break;

                    case PreferenceInfoType.Address:
                        localUserContactInfo.Address = value.ToString();
                        break;
                    // IntegratorName changes nothing, yet the list is still serialized and written
                    // whenever the value differs from the empty string that the read returns.
                    case PreferenceInfoType.IntegratorName:
                        break;
                }
                // The whole list is serialized back, so other users' entries are written out
                // exactly as they were deserialized.
                string installationInformation = JsonConvert.SerializeObject(contactInformationList);
                this.dqp.SetPreferenceValue(PreferenceInfoType.UserContactInformation, PreferenceTypes.Global, installationInformation);
            }
        }


        #endregion

        #region fields

        /// <summary>
        /// Filtered project types, built on the first read of ProjectTypes and replaced by a
        /// freshly sorted list on each read.
        /// </summary>
        private IList<ProjectType> projectTypes;
        /// <summary>
        /// Set in Initialize to the ProjectModelView singleton; null before that.
        /// </summary>
        private ProjectModelView projectModelView;
        /// <summary>
        /// Currently selected contact; null when no contact matched the last lookup.
        /// </summary>
        private ContactInformationModelView selectedInformation;
        private ContextualValue<bool> isVisible;
        /// <summary>
        /// Starts true from the constructor.
        /// </summary>
        private bool showProjectAndQuotationNumber;
        private bool canSwitchPreferenceType;
        /// <summary>
        /// Changing it through the property triggers the bulk notifications in its setter.
        /// </summary>
        private bool isGlobalInstallerContactInformation;
        private bool isNewProjectSettingsEnable;
        #endregion

    }
}
