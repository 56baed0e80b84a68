/*
 * Holds the state behind the guest-room settings panel. Each toggle goes either to the new-project
 * default preferences or to the open project, depending on a settings mode that arrives through UI
 * communication events. The mode becomes current-project settings at start-up when a project is
 * open; otherwise it keeps the enum's default value. Writes go through the singleton preference
 * manager or the project model view, and most of them publish a UI communication event so other
 * views can react. Mode changes and preference imports re-raise the toggle properties so bindings
 * read them again.
 */
using System.Windows.Input;
using Unity;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting;

/// <summary>
/// Defines the view model for the MyRoomPropertieView
/// </summary>
public class MyRoomPropertiesViewModel : ViewModelBase
{
    /// <summary>
    /// Singleton preference manager, used here only to write the new-project default values.
    /// </summary>
    PreferenceManagerModelView preferenceManager = PreferenceManagerModelView.GetInstance;
    /// <summary>
    /// Only RoomSelectionTemplateSettings targets new-project defaults; every other value routes
    /// reads and writes to the open project, and only CurrentProjectSettings asks for confirmation.
    /// </summary>
    ProjectSettingsMode selectedProjectSettingsMode;
    private bool userAuthenticated;
    private bool isMyRoomSettingsEnabled;

    public ICommand ShowHospitalityPreferencesCommand { get; private set; }

    public bool UserAuthenticated
    {
        get
        {
            // The result is true if the local flag is set, if any guest-room preference is already
            // enabled, or if the configuration marks a guest-room project; the setter changes only
            // the local flag, so it cannot make the result false while either of the other two
            // holds.
            return userAuthenticated
                   || ApplicationViewModel.IsAnyMyRoomPreferencesEnabled()
                   || GulliverConfiguration.Instance.IsMyRoomProject;
        }

        private set
        {
            if (!userAuthenticated.Equals(value))
            {
                userAuthenticated = value;
                RaisePropertyChangedEvent(nameof(UserAuthenticated));
            }
        }
    }

    public bool SupportMyRoomPrimeTransferFeature
    {
        get
        {
            bool preferenceValue = false;
            // New-project mode reads the default preference, and every other mode reads the open
            // project's value.
            if (selectedProjectSettingsMode == ProjectSettingsMode.RoomSelectionTemplateSettings)
            {
                preferenceValue = ApplicationViewModel.GetMyRoomPrimeTransferPreferenceValue(PreferenceTypes.Global);
            }
            else
            {
                preferenceValue = ApplicationViewModel.GetMyRoomPrimeTransferPreferenceValue(PreferenceTypes.Project);
            }
            return preferenceValue;
        }

        set
        {
            bool canChangeSettings = true;
            // Only current-project mode asks for confirmation, with different text for turning on
            // and off; answering No leaves both the project and the preferences unchanged.
            if (selectedProjectSettingsMode == ProjectSettingsMode.CurrentProjectSettings)
            {
                if (value)
                {
                    if (MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.msg_DPMyRoomTransferPreferenceTurnCLC), CustomDialogIcons.Alert, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.title_Confirmation), true) == CustomDialogResults.No)
                    {
                        canChangeSettings = false;
                    }
                }
                else
                {
                    if (MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.msg_DPMyRoomTransferPreferenceTurnOffCLC), CustomDialogIcons.Alert, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.title_Confirmation), true) == CustomDialogResults.No)
                    {
                        canChangeSettings = false;
                    }
                }
            }

            // New-project mode stores the default preference without publishing an event;
            // otherwise the project flag is set and a toggle event carries the new value.
            if (canChangeSettings)
            {
                if (selectedProjectSettingsMode == ProjectSettingsMode.RoomSelectionTemplateSettings)
                {
                    SetMyRoomPrimeTransferPreferenceValue(PreferenceTypes.Global, value);
                }
                else
                {
                    ProjectModelView.GetInstance.IsTransferAsMyRoomEnabled = value;
                    RaisePreferenceChangeEvent(value,QuantumResiUICommunicationType.ToggleMyRoomPrimeTransfer);
                }
            }
        }
    }

    public bool SupportMyRoomDevicesFeature
    {
        get
        {
            bool preferenceValue = false;
            // A configured guest-room project always reports device support as on, whatever the
            // mode or stored value; the setter still writes, so writing false there changes
            // storage but not what this getter returns.
            if (GulliverConfiguration.Instance.IsMyRoomProject)
            {
                preferenceValue = true;
            }
            else if (selectedProjectSettingsMode == ProjectSettingsMode.RoomSelectionTemplateSettings)
            {
                preferenceValue = ApplicationViewModel.GetMyRoomDevicePreferenceValue(PreferenceTypes.Global);
            }
            else if(Project != null)
            {
                preferenceValue = Project.IsHospitalityDevicesFeatureEnabled;
            }
            return preferenceValue;
        }

        set
        {
            // Unlike the transfer setter, both branches publish an event, each with its own
            // communication type, and no confirmation is asked.
            if (selectedProjectSettingsMode == ProjectSettingsMode.RoomSelectionTemplateSettings)
            {
                SetMyRoomDevicePreferenceValue(PreferenceTypes.Global, value);
                RaisePreferenceChangeEvent(value, QuantumResiUICommunicationType.ToggleHospitalityDeviceSupportForNewProject);
            }
            else if (Project != null)
            {
                Project.IsHospitalityDevicesFeatureEnabled = value;
                RaisePreferenceChangeEvent(value, QuantumResiUICommunicationType.ToggleHospitalityDeviceSupport);
            }
        }
    }

    /// <summary>
    /// This is null in new-project mode, so while defaults are being edited the device toggle never
    /// touches the open project.
    /// </summary>
    private ProjectModelView Project => selectedProjectSettingsMode == ProjectSettingsMode.RoomSelectionTemplateSettings ? null : ProjectModelView.GetInstance;

    public bool IsMyRoomSettingsEnabled
    {
        get => isMyRoomSettingsEnabled;
        set
        {
            // Raising only on a real change keeps repeated events from making the view refocus or
            // clear the password box again.
            if (isMyRoomSettingsEnabled != value)
            {
                isMyRoomSettingsEnabled = value;
                RaisePropertyChangedEvent(nameof(IsMyRoomSettingsEnabled));
            }
        }
    }

    #region Initialization

    public override void Initialize()
    {
        base.Initialize();
        // Without an open project, the mode stays at its default value until a mode-change event
        // arrives.
        if(!ProjectModelView.IsProjectNull)
        {
            selectedProjectSettingsMode = ProjectSettingsMode.CurrentProjectSettings;
        }
    }

    protected override void ConfigureCommands()
    {
        base.ConfigureCommands();
        ShowHospitalityPreferencesCommand = new DelegateCommand<object>(ShowHospitalityPreferencesSection);
    }

    protected override void ConfigureEventSubscriptions()
    {
        base.ConfigureEventSubscriptions();
        // The filter passes only events for the project-properties context whose data is a
        // ProjectSettingsMode, so the cast in the handler cannot fail.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProjectOptionsSettingsModeChanged, QuantumResiUICommunicationType.ProjectOptionsSettingsModeChanged,
            args => args.UIContext == QuantumResiUIContext.ProjectProperties && args.Data is ProjectSettingsMode);
        SubscribeToUICommunicationEvent<UICommunicationEvent>(OnPreferencesImport, QuantumResiUICommunicationType.ProjectSettingsImported);
        // The event data is unboxed straight to bool, so publishers must send a boolean.
        SubscribeToUICommunicationEvent<UICommunicationEvent>(OnMyRoomSettingsEnabled, QuantumResiUICommunicationType.MyRoomSettingsEnabled);
    }

    private void OnProjectOptionsSettingsModeChanged(UIEventArgs uiEventArgs)
    {
        ProjectSettingsMode index = (ProjectSettingsMode)uiEventArgs.Data;
        // A new mode changes which store the toggles read from, so both are re-raised for the
        // bindings to fetch fresh values.
        selectedProjectSettingsMode = index;
        RaiseGUIPropertyChanges();
    }

    private void OnPreferencesImport(UIEventArgs uiEventArgs)
    {
        RaiseGUIPropertyChanges();
        // An import can change which guest-room preferences are enabled, and UserAuthenticated
        // reads those, so it is re-raised along with the toggles.
        RaisePropertyChangedEvent(nameof(UserAuthenticated));
    }

    private void OnMyRoomSettingsEnabled(UIEventArgs uiEventArgs)
    {
        IsMyRoomSettingsEnabled = (bool)uiEventArgs.Data;
    }

    private void RaiseGUIPropertyChanges()
    {
        RaisePropertyChangedEvent(nameof(SupportMyRoomDevicesFeature));
        RaisePropertyChangedEvent(nameof(SupportMyRoomPrimeTransferFeature));
    }

    #endregion

    #region Preferences

    private void SetMyRoomPrimeTransferPreferenceValue(PreferenceTypes preferenceType, bool preferenceValue)
    {
        // The write is skipped without notice when the preference isn't registered with the
        // manager.
        if (preferenceManager.DoesPreferenceExist(PreferenceInfoType.MyRoomPrimeTransfer))
        {
            preferenceManager.SetPreferenceValue(PreferenceInfoType.MyRoomPrimeTransfer, preferenceType, preferenceValue);
        }
    }

    private void SetMyRoomDevicePreferenceValue(PreferenceTypes preferenceType, bool preferenceValue)
    {
        if (preferenceManager.DoesPreferenceExist(PreferenceInfoType.HospitalityDevicesFeature))
        {
            preferenceManager.SetPreferenceValue(PreferenceInfoType.HospitalityDevicesFeature, preferenceType, preferenceValue);
        }
    }

    private void ShowHospitalityPreferencesSection(object parameter)
    {
        // The command only shows an error message and opens no section.
        MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.feature_NotUsedInCurrentOffering), false);
    }

    private void RaisePreferenceChangeEvent(bool preferenceValue,UICommunicationType communicationType)
    {
        // The event is published under this view model's UIContext and carries the boolean as its
        // data.
        EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(new UICommunicationEventArgs(UIContext, communicationType, preferenceValue));
    }
    #endregion
}
