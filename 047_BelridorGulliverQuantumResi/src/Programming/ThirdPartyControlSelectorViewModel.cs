/*
 * Chooses which integration command of a third-party keypad control station is being programmed.
 * The selected device's command set supplies the programmable integration commands. A command can
 * be chosen through SelectedIntegrationCommand, by a device change or by selecting the Program
 * tab. Each path goes through UpdateProgrammableItem, which resolves the command into this
 * device's programmable item, and OnProgrammableItemChanged then gives that item a Preset model if
 * it has none. A separate command opens the integration command set dialog after publishing which
 * tab and which command set it should show.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System.Windows;
using System.Windows.Input;
using static Belridor.Gulliver.UIFramework.WpfCore.Events.UIEventMessengerExtensionMethods;
using I18N = Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class ThirdPartyControlSelectorViewModel : ProgrammableButtonSelectorViewModel
    {
       //Data Entity Properties
        public ThirdPartyDeviceModelView SelectedThirdPartyDevice 
        {
            get
            {
                return this.SelectedDevice as ThirdPartyDeviceModelView;
            }
        }

        //Public Commands
        public ICommand ViewEditIntegrationCommandSetCommand { get; private set; }

        /// <summary>
        /// Backing field for SelectedIntegrationCommand. The getter fills it lazily, and the setter
        /// sets it only after the programmable item has been updated.
        /// </summary>
        IntegrationCommandModelView selectedIntegrationCommand = null;
        public IntegrationCommandModelView SelectedIntegrationCommand
        {
            get
            {
                // With nothing chosen yet, the first programmable command is returned and cached.
                // For example, with commands A, B and C and no choice made, A is returned. This
                // path does not call UpdateProgrammableItem and raises no property change.
                if (this.selectedIntegrationCommand == null && this.SelectedThirdPartyDevice != null &&
                    this.SelectedThirdPartyDevice.RefCommandSet.ProgrammableIntegrationCommands.Count > 0)
                {
                    this.selectedIntegrationCommand = this.SelectedThirdPartyDevice.RefCommandSet.ProgrammableIntegrationCommands[0];
                }
                return this.selectedIntegrationCommand;
            }
            set
            {
                // Setting the same command again does nothing, so the programmable item is not
                // resolved again.
                if (this.selectedIntegrationCommand != value)
                {
                    if (value != null)
                    {
                        // UpdateProgrammableItem runs before the field changes, so handlers
                        // reacting to the item change still read the previous command.
                        this.UpdateProgrammableItem(value);
                    }
                    else
                    {
                        // Clearing the command also clears the programmable item.
                        this.SelectedProgrammableItem = null;
                    }
                    this.selectedIntegrationCommand = value;
                    this.OnPropertyChanged("SelectedIntegrationCommand");
                }
            }
        }


                //Protected Methods
        protected override void OnProgrammableItemChanged()
        {
            base.OnProgrammableItemChanged();
            // A programmable item that has no programming model yet is given a Preset model as its
            // default.
            if (this.SelectedProgrammableItem != null && this.SelectedProgrammableItem.ProgrammingModelView == null)
            {
                ProgrammingModelType newType = ProgrammingModelType.Preset;
                this.SelectedProgrammableItem.SetProgrammingModel(newType);
            }
        }
         protected override void OnSelectedDeviceChanged()
        {
            base.OnSelectedDeviceChanged();
            this.selectedIntegrationCommand = null;

            // Devices that are not third-party devices, or whose command set has no programmable
            // commands, leave the programmable item as the base class set it.
            if (this.SelectedThirdPartyDevice != null && this.SelectedThirdPartyDevice.RefCommandSet.ProgrammableIntegrationCommands.Count > 0)
            {
                if(this.SelectedThirdPartyDevice.RefCommandSet.ProgrammableIntegrationCommands.Count > 0)
                {
                    this.UpdateProgrammableItem(this.SelectedThirdPartyDevice.RefCommandSet.ProgrammableIntegrationCommands[0]);
                }
                else
                {
                    this.SelectedProgrammableItem = null;
                }
            }
            // SelectedThirdPartyDevice is derived from SelectedDevice, so its change is raised on
            // every device change, whatever the device type.
            this.OnPropertyChanged("SelectedThirdPartyDevice");
            this.OnPropertyChanged("SelectedIntegrationCommand");
        }

        protected override void OnObjectSelected(UIEventArgs args)
        {
            base.OnObjectSelected(args);
            // Only Program tab selections made in the application context are handled here. Other
            // contexts and tabs go only to the base handler.
            if (args.UIContext == UIContext.Application)
            {
                if (args.Data is ApplicationMainTab && (ApplicationMainTab)args.Data == ApplicationMainTab.Program)
                {
                    //on application mode program tab is selected
                    this.OnSelectingProgramTab(args);
                }
            }
        }

        //Private Methods
        private void ViewEditIntegrationCommandSets(object parameter)
        {
            // Without a selected third-party device there is no command set to open, so an error
            // is shown instead.
            if (this.SelectedThirdPartyDevice == null)
            {
                this.MessageDialogService.ShowError(ViewModelBase.languageManager.GetString(I18N.I18NStringKey.SelectAControltoViewICS));
                return;
            }

            // The dialog is prepared directly instead of being requested through the event
            // messenger.
            DialogHandle dialogHandle = this.PrepareDialog("ConfigureIntegrationMainView"); //Do not use the event messager

            // The tab selection and the command-set change are published before the dialog is
            // shown, because the modal call blocks until the dialog closes. These events tell the
            // dialog which tab to open and which command set to show.
            UIEventArgs s_args = new UIEventArgs(UIContext.Design, ConfigureIntegrationTab.ThirdPartyCommandSets);
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(s_args);

            UICommunicationEventArgs communicationEventArgs = new UICommunicationEventArgs(UIContext.Design, (UICommunicationType)QuantumResiUICommunicationType.IntegrationCommandSetChanged, SelectedThirdPartyDevice.RefCommandSet);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(communicationEventArgs);

            ShowViewAsModalDialog(dialogHandle, I18N.VisualIdManager.GetManager().GetI18NManager().GetString(I18N.I18NStringKey.ConfigureIntegrationMainView), false);
        }

        private void OnSelectingProgramTab(UIEventArgs eventArgs)
        {
            // The first command is filled in only when no programmable item is selected yet, so
            // returning to the Program tab keeps the user's current choice.
            if (this.SelectedThirdPartyDevice != null && this.SelectedProgrammableItem == null &&
                this.SelectedThirdPartyDevice.RefCommandSet.ProgrammableIntegrationCommands.Count > 0)
            {
                this.UpdateProgrammableItem(this.SelectedThirdPartyDevice.RefCommandSet.ProgrammableIntegrationCommands[0]);
            }
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // The command is created in this override, so it exists only after the base class has
            // called ConfigureCommands.
            ViewEditIntegrationCommandSetCommand = new DelegateCommand<object>(this.ViewEditIntegrationCommandSets);
        }

        public override bool IsDeviceTypeSupported(DomainObjectModelViewBase deviceModel)
        {
            DeviceModelViewBase deviceModelBase = deviceModel as DeviceModelViewBase;
            // A device is accepted only when the base check passes and it is a DeviceModelViewBase
            // whose enclosure type is KeypadKeypad_ControlStation. A missing enclosure info means
            // the device is rejected.
            return base.IsDeviceTypeSupported(deviceModel) && deviceModelBase != null &&
                   deviceModelBase.EnclosureDeviceInfo != null && 
                   deviceModelBase.EnclosureDeviceInfo.EnclosureDeviceType == InfoObjects.ModelInfo.EnclosureDeviceType.KeypadKeypad_ControlStation;
        }

        private void UpdateProgrammableItem(IntegrationCommandModelView integrationCommandModelView)
        {
            if (this.SelectedThirdPartyDevice != null)
            {
                // The command supplies the argument that belongs to this device, and that argument
                // becomes the programmable item. The item can be null.
                this.SelectedProgrammableItem = integrationCommandModelView.GetArgumentForThisDevice(this.SelectedThirdPartyDevice);
                if (this.SelectedProgrammableItem == null)
                {
                    // When the device has no argument for the command, an ObjectSelectedEvent
                    // carrying the command is published, but only if the command reports
                    // IsSupportedCELSCommand. Otherwise the item simply stays null.
                    if (integrationCommandModelView.IsSupportedCELSCommand)
                    {
                        var selectedCommandSet = new UIEventArgs(this.UIContext, integrationCommandModelView);
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(selectedCommandSet);
                    }
                }
            }
        }

    }
}
