/*
 * Drives button selection for three wireless control-station families. When the device changes,
 * the first button is selected, homeowner keypads get their engraving data initialized, and the
 * first button group's programming type is published so the grid shows matching columns. When the
 * selected button has no programming model, one is assigned. Single-preset buttons get Preset.
 * Other buttons get the project's default group programming type, the remembered reverse-LED
 * setting and a hold setting that matches the model type.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class WCIButtonSelectorViewModel : ProgrammableButtonSelectorViewModel
    {
        protected override void OnSelectedDeviceChanged()
        {
            base.OnSelectedDeviceChanged();
            if (this.SelectedDevice != null)
            {
                // The first button is selected before the grid event is published. Both steps
                // index element zero, so a selected device needs at least one button and one
                // button group.
                this.SelectFirstButtonforWCIDevice();
                if (this.SelectedDevice.IsHomeownerKeypad)
                {
                    this.SelectedDevice.InitializeKeypadButtonEngravingData();
                }
                // To toggle between whats supposed to be shown in the grid properly
                var deviceIsSelected = new UIEventArgs(UIContext, this.SelectedDevice.ChildButtonGroupModelViewCollection[0].ButtonGroupProgrammingType);
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(deviceIsSelected);
            }
        }

        protected override void OnProgrammableItemChanged()
        {
            base.OnProgrammableItemChanged();

            if (this.SelectedProgrammableItem != null && this.SelectedProgrammableItem.ProgrammingModelView == null)
            {
                // The project preference is stored as a value that is cast directly to
                // ProgrammingModelType.
                ProgrammingModelType newType = (ProgrammingModelType)Singleton<PreferenceManager>.Instance.GetPreferenceValueFromProjectPreferences(PreferenceInfoType.DefaultGroupProgrammingType);
                KeypadButtonModelView keypadButtonModelView = this.SelectedProgrammableItem as KeypadButtonModelView;
                // A button that is not a KeypadButtonModelView is treated as a regular button and
                // gets the project default.
                if (keypadButtonModelView != null && keypadButtonModelView.IsSinglePresetKeypadButton)
                {
                    //For single preset keypads, we always want to use presets.
                    this.SelectedProgrammableItem.SetProgrammingModel(ProgrammingModelType.Preset);
                }
                else
                {
                    this.SelectedProgrammableItem.SetProgrammingModel(newType);

                    // SetProgrammingModel can leave the model null, so the LED and hold settings
                    // are applied only when a model exists.
                    if (this.SelectedProgrammableItem.ProgrammingModelView != null)
                    {
                        // The reverse-LED choice remembered by the base selector carries over to
                        // each newly programmed button.
                        this.SelectedProgrammableItem.ProgrammingModelView.UseReverseLedLogic = this.RememberedIsReversedLogicUsed;
                        this.SelectedProgrammableItem.ProgrammingModelView.SetAllowHoldForProgrammingModelType();
                    }
                }
            }
        }

        public override bool IsDeviceTypeSupported(DomainObjectModelViewBase tobeSelectedDevice)
        {
            bool isDeviceSupported = false;
            ControlStationDeviceModelView controlStationDevice = tobeSelectedDevice as ControlStationDeviceModelView;
            // Only programmable ControlStationDeviceModelView devices reach the family check. Any
            // other device is rejected.
            if (controlStationDevice != null && controlStationDevice.IsProgrammableDevice)
            {
                isDeviceSupported = SupportedDeviceType(controlStationDevice);
            }
            return isDeviceSupported;
        }

        private bool SupportedDeviceType(ControlStationDeviceModelView controlStationDeviceModelView)
        {
            bool isDeviceSupported = false;
            // Only the first family entry is checked. A model with no family entries is
            // unsupported.
            if (controlStationDeviceModelView.ModelInfo.FamilyCategoryInfoList.Count > 0)
            {
                FamilyType currentDeviceType = controlStationDeviceModelView.ModelInfo.FamilyCategoryInfoList[0].FamilyType;
                if (currentDeviceType == FamilyType.WirelessCeilingMountedControlInterface ||
                    currentDeviceType == FamilyType.WirelessCaseta ||
                    currentDeviceType == FamilyType.Wb)
                {
                    isDeviceSupported = true;
                }
            }
            return isDeviceSupported;
        }

        public void SelectFirstButtonforWCIDevice()
        {
            if (this.SelectedDevice != null)
            {
                // This indexes the first button without checking the count, so it expects the
                // selected device to have at least one button.
                this.SelectedProgrammableItem = this.SelectedDevice.KeypadButtonModelViewCollection[0];
            }
        }
    }
}
