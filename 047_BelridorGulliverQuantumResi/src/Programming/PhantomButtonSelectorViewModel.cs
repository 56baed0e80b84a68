/*
 * Adds virtual keypad handling to the shared programmable button selector. Only control stations
 * whose device type is a phantom keypad are accepted. Choosing a device selects its first button
 * and announces that no button group is being programmed. A selected button with no programming
 * model gets the project's default model, or ButtonsToggle if no preference is set. The add and
 * delete commands act on the selected device and button.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System.Text;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class PhantomButtonSelectorViewModel : ProgrammableButtonSelectorViewModel
    {
        public ICommand AddButtonCommand { get; private set; }
        public ICommand DeleteButtonCommand { get; private set; }

        protected override void OnProgrammableItemChanged()
        {
            base.OnProgrammableItemChanged();
            if(SelectedProgrammableItem != null && SelectedProgrammableItem.ProgrammingModelView == null)
            {
                PreferenceDomainObjectBase progModelPref = PreferenceManagerModelView.GetInstance.GetProjectPreference(PreferenceInfoType.Programming_DefaultProgrammingModel);
                // ButtonsToggle is the fallback when the project has no DefaultProgrammingModel
                // preference.
                ProgrammingModelType progModel = ProgrammingModelType.ButtonsToggle;
                if(progModelPref != null)
                {
                    // The stored preference value is cast straight to ProgrammingModelType.
                    progModel = (ProgrammingModelType)progModelPref.PreferenceValue;
                }
                SelectedProgrammableItem.SetProgrammingModel(progModel);
                // After the model is set, hold behaviour is adjusted to match that model type if a
                // model view now exists.
                SelectedProgrammableItem?.ProgrammingModelView?.SetAllowHoldForProgrammingModelType();
            }
        }

        protected override void OnSelectedDeviceChanged()
        {
            base.OnSelectedDeviceChanged();
            if(SelectedDevice != null)
            {
                // A device with no buttons leaves the current button selection as it is.
                if(SelectedDevice.KeypadButtonModelViewCollection.Count > 0)
                {
                    SelectedProgrammableItem = SelectedDevice.KeypadButtonModelViewCollection[0];
                }
                // This is published for any non-null device, even one with no buttons, and is
                // tagged with this view's UIContext.
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(new UIEventArgs(UIContext, ButtonGroupProgrammingType.NotSelected));
            }
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Both handlers ignore the command parameter and read the current selections instead.
            AddButtonCommand = new DelegateCommand<object>(AddButton);
            DeleteButtonCommand = new DelegateCommand<object>(DeleteButton);
        }

        public override bool IsDeviceTypeSupported(DomainObjectModelViewBase tobeSelectedDevice)
        {
            ControlStationDeviceModelView controlStationMW = tobeSelectedDevice as ControlStationDeviceModelView;

            // The as-cast result is checked first, so the base check and IsPhantomKeypad run only
            // for control stations.
            return controlStationMW != null && base.IsDeviceTypeSupported(tobeSelectedDevice) && ((ControlStationDeviceType)controlStationMW.DeviceType).IsPhantomKeypad();
        }

        private void DeleteButton(object parameter)
        {
            if (SelectedProgrammableItem == null)
                return;

            // The cast requires the selected item to be a KeypadButtonModelView.
            KeypadButtonModelView button = (KeypadButtonModelView)SelectedProgrammableItem;

            // The button is deleted only when the user picks OK; Cancel leaves it unchanged.
            if (MessageDialogService.ShowOkCancel(languageManager.GetString(I18NStringKey.DeleteOKButtonQuestionText, button.Name), CustomDialogIcons.Question) == CustomDialogResults.OK)
                button.Delete();
        }

        private void AddButton(object obj)
        {
            if (SelectedDevice == null)
                return;

            try
            {
                // Supported devices are always control stations, so the cast holds, and the new
                // button becomes the selection.
                SelectedProgrammableItem = ((ControlStationDeviceModelView)SelectedDevice).AddNewButton();
            }
            catch (PreValidationException ex)
            {
                // Only the max-limit error shows a message; other pre-validation failures are
                // ignored and the selection stays the same.
                if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.MaxLimitExceeded)
                    MessageDialogService.ShowError(ex.Message, false);
            }
        }
    }
}
