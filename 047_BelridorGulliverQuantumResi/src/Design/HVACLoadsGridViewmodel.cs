/*
 * Backs the HVAC loads grid. Each cell edit arrives as a command and is routed by column
 * identifier to a zone property. A phantom HVAC zone is created first when the edited row has no
 * zone yet. Power columns accept only whole numbers that fit a ushort, and a failed edit on a
 * freshly created zone removes that zone again. Copy, paste, cut and delete build on the zone
 * commands of ZonesViewModel, but an HVAC zone can't be cut or deleted through them. New zones go
 * into SelectedArea, which is set from area-change events.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.CommonWpfControls;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class HvacLoadsGridViewModel : ZonesViewModel
    {
        public ICommand AddPhantomZoneCommand { get; private set; }

        public ICommand CopyThirdPartyZoneCommand { get; private set; }

        public ICommand HvacZonePropertyModifiedCommand { get; private set; }

        public ICommand DeletePhantomZoneCommand { get; private set; }

        public ICommand UpdateSupportedOperatingModesCommand { get; private set; }

        public ICommand UpdateSupportedFanSpeedsCommand { get; private set; }

        public ICommand SetFanTypeHVACZoneCommand { get; private set; }

        private AreaModelView selectedArea;

        /// <summary>
        /// The area that receives new HVAC zones; it is set only in OnSelectedAreaChanged and
        /// raises a change notice only when the reference differs.
        /// </summary>
        public AreaModelView SelectedArea
        {
            get
            {
                return selectedArea;
            }
            private set
            {
                if (selectedArea != value)
                {
                    selectedArea = value;
                    RaisePropertyChangedEvent("SelectedArea");
                }
            }
        }
        /// <summary>
        /// DeletePhantomZoneCommand reuses CanExecuteDeleteZone, so it obeys the same HVAC-zone
        /// block as the base delete.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            AddPhantomZoneCommand = new DelegateCommand<object>(AddPhantomZone);
            DeletePhantomZoneCommand = new DelegateCommand<object>(DeletePhantomZone, CanExecuteDeleteZone);
            UpdateSupportedOperatingModesCommand = new DelegateCommand<object>(UpdateSupportedOperatingModes);
            UpdateSupportedFanSpeedsCommand = new DelegateCommand<object>(UpdateSupportedFanSpeeds);
            HvacZonePropertyModifiedCommand = new DelegateCommand<object>(HVACZonePropertyModified);
            CopyThirdPartyZoneCommand = new DelegateCommand<object>(CopyThirdPartyZone, CanExecuteCopyThirdPartyZone);
            SetFanTypeHVACZoneCommand = new DelegateCommand<object>(SetFanTypeHVACZone);
        }
        /// <summary>
        /// A copy through the shared zone handler also puts the zone on the clipboard through
        /// CopyThirdPartyZone, with the assigned-location paste option.
        /// </summary>
        protected override void OnCopyZone(UICommunicationEventArgs eventArgs)
        {
            base.OnCopyZone(eventArgs);
            OnCopyThirdPartyLoad(eventArgs);
        }
        /// <summary>
        /// Keeps the base answer but turns it off while an HVAC zone is selected; because
        /// DeletePhantomZoneCommand shares this predicate, that command is disabled for HVAC zones
        /// too.
        /// </summary>
        protected override bool CanExecuteDeleteZone(object parameter)
        {
            bool canDelete = base.CanExecuteDeleteZone(parameter);

            if (canDelete && SelectedZoneModelView != null)
            {
                if(SelectedZoneModelView.ObjectType==ObjectType.HVACZone )
                {
                    canDelete = false;
                }
            }
            return canDelete;
        }
        /// <summary>
        /// Same rule as delete: selecting an HVAC zone disables cut even when the base allows it.
        /// </summary>
        protected override bool CanExecuteCutZone(object parameter)
        {
            bool cut = base.CanExecuteCutZone(parameter);
            if (cut && SelectedZoneModelView != null)
            {
                if (SelectedZoneModelView.ObjectType == ObjectType.HVACZone)
                {
                    cut = false;
                }
            }
            return cut;
        }
        /// <summary>
        /// Both extra commands depend on SelectedZoneModelView, so their enabled state is rechecked
        /// on every selection change.
        /// </summary>
        protected override void RefreshCanExecuteForCommandsOnSelectionChange()
        {
            base.RefreshCanExecuteForCommandsOnSelectionChange();
            RaiseCanExecuteChanged<object>(DeletePhantomZoneCommand);
            RaiseCanExecuteChanged<object>(CopyThirdPartyZoneCommand);
        }

        /// <summary>
        /// Paste needs a zone placed on the clipboard from this same UIContext. A cut zone can't go
        /// back into the area it came from: cut in area A, then paste with A selected, is refused,
        /// while pasting into area B, or pasting a copied zone into A, is allowed.
        /// </summary>
        protected override bool CanExecutePasteZone(object sender)
        {
            bool result = false;
            if (Singleton<Clipboard>.Instance.CurrentUIContext == UIContext && Singleton<Clipboard>.Instance.CurrentClipboardObject is ZoneModelView)
            {
                ZoneModelView clipboardZoneModelView = Singleton<Clipboard>.Instance.CurrentClipboardObject as ZoneModelView;
                if (clipboardZoneModelView != null)
                {
                    if (!(clipboardZoneModelView.IsCut[UIContext] && SelectedAreaModelView == clipboardZoneModelView.ParentModelView))
                    {
                        result = true;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Names the new zone uniquely from the area name, adds it as a phantom zone and gives it
        /// an HVAC switch leg; a PreValidationException is shown as an error rather than
        /// propagated.
        /// </summary>
        private void AddPhantomZone(object parameter)
        {
            try
            {
               string uniqueHVACZoneName = ProjectModelView.GetInstance.GetUniqueNameForHVACZone(SelectedArea.Area.Name);
                HVACZoneModelView hvacZoneModelView = SelectedArea.AddNewPhantomHVACZoneModelView(uniqueHVACZoneName);
                hvacZoneModelView.AddNewSwitchLegAndAssign(LoadType.HVAC);
                RaiseCanExecuteChanged<object>(DeletePhantomZoneCommand);
            }
            catch (PreValidationException exception)
            {
                MessageDialogService.ShowError(exception.Message);
            }
        }
        /// <summary>
        /// Entry point for grid cell edits. The data context is null on a row that has no zone yet,
        /// and AssignModifiedPropertyOfHVACZone then creates one; edits without a column identifier
        /// are ignored.
        /// </summary>
        private void HVACZonePropertyModified(object parameter)
        {
            DataGridCellArgs args = (DataGridCellArgs)parameter;
            HVACZoneModelView hvacZoneModelView = args.DataContext as HVACZoneModelView;
            if (!String.IsNullOrEmpty(args.ColumnIdentifier))
            {
                AssignModifiedPropertyOfHVACZone(args.ColumnIdentifier, args.NewValue, hvacZoneModelView);
            }
        }
        /// <summary>
        /// For example "1500" sets 1500, while null, "-5", "12.5" or "70000" fail the ushort parse
        /// and throw PreValidationException for the caller to report. A parsed value with a path
        /// not listed here changes nothing.
        /// </summary>
        private void ValidatePowerFieldValue(string propertyPath, object value, HVACZoneModelView selectedHvacZone)
        {


                if (value != null && ushort.TryParse(value.ToString(),out ushort result))
                {

                    switch (propertyPath)
                    {
                        case "Heat1Power":
                            selectedHvacZone.Heat1Power = result;
                            break;

                        case "Heat2Power":
                            selectedHvacZone.Heat2Power = result;
                            break;

                        case "Heat3Power":
                            selectedHvacZone.Heat3Power = result;
                            break;

                        case "Cool1Power":
                            selectedHvacZone.Cool1Power = result;
                            break;
                        case "Cool2Power":
                            selectedHvacZone.Cool2Power = result;
                            break;
                        case "FanHighPower":
                            selectedHvacZone.FanHighPower = result;
                            break;
                        case "FanLowPower":
                            selectedHvacZone.FanLowPower = result;
                            break;
                        case "FanMediumPower":
                            selectedHvacZone.FanMediumPower = result;
                            break;
                        case "EmergencyHeatPower":
                            selectedHvacZone.EmergencyHeatPower = result;
                            break;
                    }
                }
                else
                {
                    throw new PreValidationException(I18NStringKey.InvalidIntegerRanges, (ushort)0, (ushort)65000);
                }

        }
        /// <summary>
        /// Name and UID take any non-empty text and otherwise keep their old value; the power
        /// columns go through ValidatePowerFieldValue; other identifiers change nothing.
        /// </summary>
        private void AssignModifiedPropertyOfHVACZone(string propertyPath, object newValue, HVACZoneModelView selectedHvacZone)
        {
            // Records whether this call created the zone, so a rejected first edit doesn't leave
            // an empty zone behind while an existing zone keeps its earlier values.
            bool hvacZoneCreationFlag = false;
            if (selectedHvacZone == null)
            {
                selectedHvacZone = AddNewHVACZone();
                hvacZoneCreationFlag = true;
            }
            try
            {

                switch (propertyPath)
                {
                    case "ZoneName":
                        if (newValue != null && !String.IsNullOrEmpty(newValue.ToString()))
                        {
                            selectedHvacZone.Name = newValue.ToString();
                        }

                        break;

                    case "UID":
                        if (newValue != null && !String.IsNullOrEmpty(newValue.ToString()))
                        {
                            selectedHvacZone.UniqueID = newValue.ToString();
                        }
                        break;

                    case "Heat1Power":
                    case "Cool1Power":
                    case "Heat2Power":
                    case "Cool2Power":
                    case "Heat3Power":
                    case "FanHighPower":
                    case "FanLowPower":
                    case "FanMediumPower":
                    case "EmergencyHeatPower":
                        {
                            ValidatePowerFieldValue(propertyPath, newValue, selectedHvacZone);
                        }
                        break;
                }
            }
            catch (PreValidationException exception)
            {
                if (hvacZoneCreationFlag)
                {
                    DeleteZoneWithoutConfirmation(selectedHvacZone);
                }
                MessageDialogService.ShowError(exception.Message);
            }
        }
        /// <summary>
        /// Uses the same creation steps as AddPhantomZone but catches nothing itself, and returns
        /// the zone so the pending cell edit can be applied to it.
        /// </summary>
        private HVACZoneModelView AddNewHVACZone()
        {
            string uniqueHVACZoneName = ProjectModelView.GetInstance.GetUniqueNameForHVACZone(SelectedArea.Area.Name);
            HVACZoneModelView hvacZoneModelView = SelectedArea.AddNewPhantomHVACZoneModelView(uniqueHVACZoneName);
            hvacZoneModelView.AddNewSwitchLegAndAssign(LoadType.HVAC);
            return hvacZoneModelView;
        }

        /// <summary>
        /// Any answer other than Delete leaves everything unchanged; on Delete the zone goes
        /// together with its associated zonables.
        /// </summary>
        private void DeletePhantomZone(object parameter)
        {
            ZoneModelView zoneToBeCleared = parameter as ZoneModelView;
            CustomDialogResults result = MessageDialogService.ShowDeleteCancel(languageManager.GetString(I18NStringKey.DeleteZoneConfirmationMessage, zoneToBeCleared.Name), CustomDialogProminentButton.Secondary);
            if (result == CustomDialogResults.Delete)
            {
                try
                {
                    zoneToBeCleared.DeleteZoneAndAssociatedZonables();
                }
                catch (PreValidationException exception)
                {
                    MessageDialogService.ShowError(exception.Message);
                }
                finally
                {
                    // Runs whether or not the delete succeeded, so the command's state follows the
                    // zones that remain.
                    RaiseCanExecuteChanged<object>(DeletePhantomZoneCommand);
                }                
            }
        }

        /// <summary>
        /// Expects a list of [zone, mode]. If none of the mode's bits are available, they are
        /// added; if any are, all of them are cleared. With available modes A|B, toggling B leaves
        /// A, and toggling B again gives A|B.
        /// </summary>
        private void UpdateSupportedOperatingModes(object parameters)
        {
            List<object> parameterList = (List<object>)parameters;
            ZoneModelView zoneMV = (ZoneModelView)parameterList[0];
            OperatingModes operatingMode = (OperatingModes)parameterList[1];

            if ((zoneMV.AssignedFixtureModelView.AvailableOperatingModes & operatingMode) == OperatingModes.Unknown)
            {
                zoneMV.AssignedFixtureModelView.AvailableOperatingModes |= operatingMode;
            }
            else
            {
                zoneMV.AssignedFixtureModelView.AvailableOperatingModes &= ~operatingMode;
            }
        }

        /// <summary>
        /// Expects a list of [zone, fan speed]; the zone makes the change itself, and a first item
        /// that isn't a zone is ignored.
        /// </summary>
        private void UpdateSupportedFanSpeeds(object parameters)
        {
            List<object> parameterList = (List<object>)parameters;
            ZoneModelView zoneMV = parameterList[0] as ZoneModelView;
            if (zoneMV != null)
            {
                zoneMV.UpdateSupportedFanSpeeds((FanSpeeds)parameterList[1]);
            }
        }

        /// <summary>
        /// Makes the zone the selected one, then toggles its fixture between gas fan and no fan; a
        /// parameter that isn't an HVAC zone does nothing.
        /// </summary>
        private void SetFanTypeHVACZone(object parameter)
        {
            HVACZoneModelView selectedHvacZone = parameter as HVACZoneModelView;
            if (selectedHvacZone != null)
            {
                SelectedZoneModelView = selectedHvacZone;
                selectedHvacZone.AssignedFixtureModelView.ToggleFanTypeBetweenGasAndNoFan();
            }
        }

        private void OnCopyThirdPartyLoad(UICommunicationEventArgs eventArgs)
        {
            if (eventArgs.Data is ZoneModelView)
            {
                CopyThirdPartyZone(eventArgs.Data);
            }
        }
        /// <summary>
        /// Uses the zone passed in, or else the selected zone. Clearing IsCut for this context
        /// makes CanExecutePasteZone treat the zone as a copy; the paste command is then refreshed
        /// and the new edit options are published.
        /// </summary>
        private void CopyThirdPartyZone(object parameter)
        {
            ZoneModelView zoneModelView;
            if (parameter != null && parameter is ZoneModelView)
            {
                zoneModelView = parameter as ZoneModelView;
            }
            else
            {
                zoneModelView = SelectedZoneModelView;
            }
            Singleton<Clipboard>.Instance.SetData(zoneModelView, UIContext);
            ClipboardContext.Instance.Options.Add(PasteTypes.PasteAssignedLocation, true);
            zoneModelView.IsCut[UIContext] = false;
            ((DelegateCommand<object>)PasteZoneCommand).RaiseCanExecuteChanged();
            UIEventArgs args = new UIEventArgs(UIContext, GetEditOptions());
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
        }
        /// <summary>
        /// The area is cached before the base handler runs; AddPhantomZone and AddNewHVACZone add
        /// their zones to it.
        /// </summary>
        protected override void OnSelectedAreaChanged(UIEventArgs args)
        {
            SelectedArea = (AreaModelView)args.Data;
            base.OnSelectedAreaChanged(args);
        }

        private bool CanExecuteCopyThirdPartyZone(object sender)
        {
            bool canCopyThirdPartyZone = false;
            if (SelectedZoneModelView != null)
            {
                canCopyThirdPartyZone = true;
            }
            return canCopyThirdPartyZone;
        }
        /// <summary>
        /// With a non-HVAC zone selected and a pasteable zone on the clipboard, the result is
        /// Copy|Cut|Paste, and an HVAC zone gets no Cut; with nothing selected and no zone on the
        /// clipboard, it is None.
        /// </summary>
        protected override EditOption GetEditOptions()
        {
            EditOption editOption = EditOption.None;
            if (SelectedZoneModelView != null)
            {
                editOption = SelectedZoneModelView.ObjectType == ObjectType.HVACZone ? EditOption.Copy : EditOption.Copy | EditOption.Cut;
            }

            if (PasteZoneCommand.CanExecute(null))
            {
                editOption |= EditOption.Paste;
            }
            return editOption;
        }
    }
}
