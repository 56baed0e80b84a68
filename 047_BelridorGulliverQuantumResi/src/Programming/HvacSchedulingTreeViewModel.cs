/*
 * Drives the thermostat-programming tree. It lists the HVAC zones under the selected root area and
 * tracks one selected zone per UI context. It copies one zone's daily schedules onto another
 * through the shared Clipboard. Selecting a zone sets its per-context IsSelected flag and
 * publishes select and deselect events, and each selection or clipboard change re-evaluates the
 * paste command. Selection and copy cast PasteSchedulesCommand without a null check, so
 * ConfigureCommands has to run before them.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class HvacSchedulingTreeViewModel : ProcessorSystemAwareViewModelBase
    {
        /// <summary>
        /// Backing field, written by SelectHvacZone and cleared directly by
        /// SelectFirstHvacZoneIfExists when no zones exist.
        /// </summary>
        private HVACZoneModelView selectedHVACZone;

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            this.CopySchedulesCommand = new DelegateCommand<object>(this.CopySchedules);
            // Paste's enabled state depends on both the clipboard and the selection, so it is
            // refreshed explicitly whenever either of them changes.
            this.PasteSchedulesCommand = new DelegateCommand<object>(this.PasteSchedules, this.CanExecutePasteSchedules);

        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // The filter limits the handler to switches into the ProgramThermostat action.
            this.SubscribeToEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(this.ProgramActionChanged,
                                    args => args.Data == ProgramAction.ProgramThermostat);

            // Only clipboard clears raised for this view's UIContext refresh the paste command
            // here.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnClipboardClear, UICommunicationType.ClearClipboard, args => args.UIContext == this.UIContext);
        }

        public ICommand CopySchedulesCommand { get; private set; }
        public ICommand PasteSchedulesCommand { get; private set; }

        private void ProgramActionChanged(UIEventArgs<ProgramAction> eventArgs)
        {
            // Bindings are told to re-read HVACZones because that list is rebuilt on every get.
            this.SelectFirstHvacZoneIfExists();
            this.OnPropertyChanged("HVACZones");
            this.RaisePropertyChangedEvent("SelectedHvacZoneType");
        }

        public HVACZoneModelView SelectedHVACZone
        {
            get => this.selectedHVACZone;

            set => this.SelectHvacZone(value);
        }

        /// <summary>
        /// Repeating the current zone is ignored, so duplicate events are never published. The old
        /// zone is unmarked for this UIContext only. A null new zone ends after the deselect, with
        /// no ObjectSelectedEvent.
        /// </summary>
        private void SelectHvacZone(HVACZoneModelView havcZone)
        {
            if (havcZone != this.selectedHVACZone)
            {
                if (this.selectedHVACZone != null)
                {
                    this.selectedHVACZone.IsSelected[this.UIContext] = false;
                    UIEventArgs args = new UIEventArgs(UIContext, this.selectedHVACZone);
                    EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(args);
                }

                this.RaisePropertyChangedEvent("SelectedHvacZoneType");
                this.selectedHVACZone = havcZone;
                if (this.selectedHVACZone != null)
                {
                    this.selectedHVACZone.IsSelected[this.UIContext] = true;
                    RaisePropertyChangedEvent("SelectedHVACZone");
                    if (this.selectedHVACZone != null)
                    {
                        UIEventArgs eventArgs = new UIEventArgs(UIContext, this.selectedHVACZone);
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(eventArgs);
                    }
                }
                ((DelegateCommand<object>)PasteSchedulesCommand).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Gathers the zones of every leaf area except instance areas. The ?. short-circuits the
        /// whole chain, so the result is null when no root area parent is selected.
        /// </summary>
        public List<HVACZoneModelView> HVACZones
        {
            get
            {
                return ApplicationViewModel.Instance.SelectedRootAreaParentModelView
                        ?.RootAreaModelView
                        .GetAllLeafAreas(false)
                        .Where(a => !a.IsInstanceArea)
                        .SelectMany(area => area.HVACZonesCollection)
                        .OfType<HVACZoneModelView>()
                        .ToList();
            }
        }

        /// <summary>
        /// A live selection is kept. Otherwise only the first zone's IsSelected flag is set. With
        /// no zones, or a null list, the field is cleared without deselect events or notifications.
        /// </summary>
        private void SelectFirstHvacZoneIfExists()
        {
            if (this.HVACZones?.Count > 0)
            {
                if (this.selectedHVACZone == null || this.selectedHVACZone.IsDeleted)
                {
                    this.HVACZones[0].IsSelected[this.UIContext] = true;
                }
            }
            else
            {
                this.selectedHVACZone = null;
            }
        }

        private void OnClipboardClear(object parameter)
        {
            if (this.PasteSchedulesCommand != null)
            {
                ((DelegateCommand<object>)this.PasteSchedulesCommand).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Example: a copied zone whose DoesSupportSingleSetPoint is true and a selected zone whose
        /// value is false gives false. Pasting onto the copied zone itself is refused, and content
        /// copied in another UIContext never enables paste here.
        /// </summary>
        private bool CanExecutePasteSchedules(object sender)
        {
            if (Clipboard.Instance.CurrentUIContext == this.UIContext)
            {
                HVACZoneModelView hvacZoneModelView = Clipboard.Instance.CurrentClipboardObject as HVACZoneModelView;
                if (hvacZoneModelView != null && SelectedHVACZone != null && !hvacZoneModelView.Equals(SelectedHVACZone))
                {
                    return hvacZoneModelView.DoesSupportSingleSetPoint == SelectedHVACZone.DoesSupportSingleSetPoint;
                }
            }
            return false;
        }

        private void CopySchedules(object parameter)
        {
            // Copy stores the zone together with this UIContext, so only this context can paste
            // it.
            if (this.SelectedHVACZone != null)
            {
                Clipboard.Instance.SetData(this.SelectedHVACZone, this.UIContext);
                ((DelegateCommand<object>)this.PasteSchedulesCommand).RaiseCanExecuteChanged();
            }
        }

        private void PasteSchedules(object parameter)
        {
            try
            {
                // The flag stays set through the dialog and the paste, and the finally block
                // resets it even when an exception escapes.
                ProjectModelView.PasteCommandInProgress = true;
                HVACZoneModelView lhs = SelectedHVACZone;
                if (Clipboard.Instance.CurrentClipboardObject is HVACZoneModelView rhs && lhs != null)
                {
                    // A warning appears only when the source has half-degree setpoints that the
                    // target cannot hold. Answering No leaves the clipboard intact so that another
                    // zone can be tried.
                    bool flag = true;
                    if (rhs.DoesSupportHalfDegreeCelsius && !lhs.DoesSupportHalfDegreeCelsius)
                    {
                        string @string = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.VRV_WARNING_THERMOSTAT_CANT_SPT_0_5_TO_C);
                        if (MessageDialogService.ShowYesNo(@string, CustomDialogIcons.Warning) == CustomDialogResults.No)
                        {
                            flag = false;
                        }
                    }
                    if (flag)
                    {
                        // The copied zone writes its schedules onto the selected one. A false
                        // return shows an error, yet the clipboard is still cleared and completion
                        // is still published.
                        if (!rhs.PasteHvacDailySchedules(lhs))
                        {
                            MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.SCHEDULE_PASTE_FAILURE));
                        }
                        Clipboard.Instance.ClearClipboard();
                        UICommunicationEventArgs args = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.OnPasteSchedulesCompleted);
                        EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
                    }
                }
            }
            catch (PreValidationException e)
            {
                MessageDialogService.ShowError(e.Message);
            }
            finally
            {
                ProjectModelView.PasteCommandInProgress = false;
            }
        }
    }
}
