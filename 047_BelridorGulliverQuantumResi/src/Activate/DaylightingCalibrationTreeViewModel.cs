/*
 * Drives the daylighting calibration tree. When the Daylighting activate action is chosen, it
 * prepares the wizard dialog and keeps the selection on a leaf area that has daylighting, walking
 * leaf nodes from the chosen area or the root until one qualifies. A region chosen in the details
 * view is stored, and the start command is enabled only from that region, the communication mode
 * and the sensor connection assignments. Starting checks that every processor controlling the
 * region's sensors is activated and asks for confirmation when any is not connected locally. It
 * then publishes a start-calibration message carrying the region to the wizard.
 */
using Autofac;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using ApplicationMainTab = Belridor.Gulliver.QuantumResi.Main.ApplicationMainTab;
using RuntimeDomainObjects = Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public class DaylightingCalibrationTreeViewModel : ActivateTreeViewModel
    {
        /// <summary>
        /// Last action from the action selector; the view refreshes only when it equals
        /// Daylighting.
        /// </summary>
        private ActivateAction selectedActivateAction = null;
        /// <summary>
        /// Region reported by the details view; it stays null until one is chosen, which keeps the
        /// start command disabled.
        /// </summary>
        private DaylightingRegionModelView selectedRegion = null;
        public ICommand StartCalibrationCommand { get; private set; }
        /// <summary>
        /// Null whenever the selected node is not an area.
        /// </summary>
        public AreaModelView SelectedArea { get => SelectedNode as AreaModelView; }

        public int TwentyFivePercentoOfLDesired
        {
            get
            {
                // Rounds half up through float arithmetic: target 150 gives 37.5 + 0.5 = 38.0,
                // cast to 38.
                return (int)((25 * SelectedArea.TargetLightLevel / 100f) + 0.5f);
            }
        }

        public int NintyPercentoOfLDesired
        {
            get
            {
                // Integer arithmetic truncates instead of rounding: target 150 gives 13500 / 100 =
                // 135, and target 155 gives 13950 / 100 = 139.
                return (90 * SelectedArea.TargetLightLevel) / 100;
            }
        }

        /// <summary>
        /// The comparison ignores case, so "offline" matches too; OnCommunicationModeChange
        /// re-raises this so bindings re-read it.
        /// </summary>
        public static bool IsOfflineMode => GulliverConfiguration.Instance.CommunicationMode.Equals("Offline", StringComparison.OrdinalIgnoreCase);

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Listens to the action selector so that switching to Daylighting refreshes the tree.
            SubscribeToEvent<ActionSelectorChangedEvent<ActivateAction>, UIEventArgs<ActivateAction>>(ActivateActionChanged);
        }

        protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            // Application-context selections carry the main tab; only the Activate tab triggers a
            // refresh.
            if (eventArguments.UIContext == UIContext.Application)
                OnApplicationMainTabChanged(eventArguments);

            // Only regions chosen in the details view replace the stored region, and the base
            // handler runs afterwards in every case.
            if (eventArguments.UIContext == QuantumResiUIContext.DaylightingCalibrationDetailsView && (eventArguments as UIEventArgs<object>).Data is DaylightingRegionModelView)
                OnDaylightingRegionChanged(eventArguments);

            base.OnObjectSelected(eventArguments);
        }

        protected override void OnObjectDeSelected(UIEventArgs eventArguments)
        {
            base.OnObjectDeSelected(eventArguments);
            // The base deselect runs first; then, for an area in this tree, the light-level
            // listener added in SelectedNodeChanged is detached.
            if (eventArguments.UIContext == QuantumResiUIContext.DaylightingCalibrationTreeView && (eventArguments as UIEventArgs<object>).Data is AreaModelView)
            {
                OnObjectDeSelectedChanged(eventArguments);
            }
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // CanStartCalibration is re-evaluated only when RaiseCanExecuteChanged is called,
            // which happens after node and region changes.
            StartCalibrationCommand = new DelegateCommand<object>(StartCalibration, CanStartCalibration);
        }

        /// <summary>
        /// The empty body means the base handling of this setting never runs for this tree.
        /// </summary>
        protected override void OnShowActivationRequiringLinksChanged()
        {
        }

        protected override void SelectedNodeChanged()
        {
            base.SelectedNodeChanged();
            if (SelectedArea != null)
            {
                // A branch area is never kept; selection moves to the first leaf, searched from
                // that area onward, that has daylighting and is not deleted.
                if(!SelectedArea.IsLeaf)
                {
                    SelectNode(GetFirstDaylightingLeafNode(SelectedArea));
                }
                else
                {
                    // Only leaf areas get the listener, so the two percentage properties follow
                    // that area's target light level.
                    AddPropertyChangeListener(SelectedArea, SelectedArea_PropertyChanged);
                }          
            }
            ((DelegateCommand<object>)StartCalibrationCommand).RaiseCanExecuteChanged();
        }

        protected void SelectedArea_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            // Any other property change on the area is ignored.
            if(eventArgs.Value.PropertyName == nameof(SelectedArea.TargetLightLevel))
            {
                OnPropertyChanged(nameof(TwentyFivePercentoOfLDesired));
                OnPropertyChanged(nameof(NintyPercentoOfLDesired));
            }            
        }

        private void OnObjectDeSelectedChanged(UIEventArgs eventArgs)
        {
            if (SelectedArea != null)
            {
                RemovePropertyChangeListener(SelectedArea, SelectedArea_PropertyChanged);
            }          
        }

        private void ActivateActionChanged(UIEventArgs<ActivateAction> eventArgs)
        {
            selectedActivateAction = eventArgs.Data;
            RefreshViewOnActionChange();
        }

        private void OnDaylightingRegionChanged(UIEventArgs args)
        {
            // The stored region feeds both the enable check and the payload sent when calibration
            // starts.
            selectedRegion = (DaylightingRegionModelView)((UIEventArgs<object>)args).Data;
            ((DelegateCommand<object>) StartCalibrationCommand).RaiseCanExecuteChanged();
        }

        private void OnApplicationMainTabChanged(UIEventArgs args)
        {
            if (((UIEventArgs<object>)args).Data == ApplicationMainTab.Activate)
            {
                RefreshViewOnActionChange();
            }
        }

        protected override void OnCommunicationModeChange(UIEventArgs args)
        {
            if (args != null)
            {
                RaisePropertyChangedEvent(nameof(IsOfflineMode));
                ((DelegateCommand<object>)StartCalibrationCommand).RaiseCanExecuteChanged();
            }
        }

        private void RefreshViewOnActionChange()
        {
            if (selectedActivateAction == ActivateAction.Daylighting)
            {
                // The wizard dialog is prepared before the selection is restored.
                PrepareDialog("DaylightingCalibrationWizardView");
                // The area is captured before AreasCollectionView is re-raised, so the check below
                // tests the area that was selected before the refresh.
                AreaModelView currentSelectedArea = SelectedArea;
                OnPropertyChanged(nameof(AreasCollectionView));
                // Keeps the previous area only while it is still a live daylighting leaf.
                if (currentSelectedArea != null && !currentSelectedArea.IsDeleted && IsDaylightingLeafNode(currentSelectedArea))
                {
                    SelectNode(currentSelectedArea);
                }
                else
                {
                    // Tests the current SelectedArea rather than the captured one; a qualifying
                    // selection is left alone and nothing else is picked.
                    if (!IsDaylightingLeafNode(SelectedArea))
                    {
                        SelectFirstLeafAreaIfCurrentViewInitialised();
                    }
                }
            }
        }

        private void SelectFirstLeafAreaIfCurrentViewInitialised()
        {
            // Before initialization no fallback selection is made.
            if (Initialized)
            {
                SelectFirstLeafAreaForCommissioning();
            }
        }

        private void SelectFirstLeafAreaForCommissioning()
        {
            AreaModelView parentArea = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
            SelectNode(GetFirstDaylightingLeafNode(parentArea));
        }

        private void SelectNode(DomainObjectModelViewBase node)
        {
            // A null node, which is what comes back when no qualifying leaf exists, leaves the
            // selection unchanged.
            if (node != null)
            {
                SelectedNode = node;
                SelectedNode.IsSelected[UIContext] = true;
            }
        }

        private static AreaModelView GetFirstDaylightingLeafNode(AreaModelView parentArea)
        {
            // Tests parentArea itself first, then follows GetNextLeafNode until a match is found,
            // and returns null when the walk runs out. E.g. root (branch), leaf A (no
            // daylighting), leaf B (daylighting) returns B.
            AreaModelView area = parentArea;
            while (area != null)
            {
                if (IsDaylightingLeafNode(area))
                {
                    break;
                }
                else
                {
                    area = area.GetNextLeafNode();
                }
            }
            return area;
        }

        private static bool IsDaylightingLeafNode(AreaModelView area)
        {
            bool isValidDaylightLeafNode = false;
            if (area != null)
            {
                // A null area gives false; otherwise the area must be a leaf, not deleted, and
                // have any daylighting type other than None.
                isValidDaylightLeafNode = area.IsLeaf && !area.IsDeleted && area.DaylightingType != DomainObjects.DaylightingType.NoDaylighting;
            }
            return isValidDaylightLeafNode;
        }

        private bool CanStartCalibration(object param)
        {
            bool result = false;
            // All three conditions must hold: online mode, a chosen region, and assigned sensor
            // connections.
            if (!IsOfflineMode && selectedRegion != null && ValidateSensorConnectionAvailable())
            {
                result = true;
            }
            return result;
        }

        private bool ValidateSensorConnectionAvailable()
        {
            bool result = false;
            // Sensor1 is required: if it is null the result stays false whatever Sensor2 is.
            // Sensor2 is optional but must be assigned when present. E.g. Sensor1 assigned and
            // Sensor2 null gives true.
            if(selectedRegion.Sensor1 != null)
            {
                result = selectedRegion.Sensor1.SensorConnectionAssignedTo != null;
            }
            if (result && selectedRegion.Sensor2 != null)
            {
                result = selectedRegion.Sensor2.SensorConnectionAssignedTo != null;
            }
            return result;
        }
        private void StartCalibration(object param)
        {
            // Returns without publishing when a processor is not activated or the user declines
            // the non-local warning.
            if (!ShouldProceedWithCalibration())
                return;
            UICommunicationEventArgs eventArguments = new UICommunicationEventArgs(QuantumResiUIContext.DaylightingCalibrationWizard, (UICommunicationType)QuantumResiUICommunicationType.StartDaylightCalibration, selectedRegion);
            EventMessenger.PublishUICommunicationEvent(eventArguments);
        }

        private bool ShouldProceedWithCalibration()
        {
            var processors = GetControllingProcessors().ToList();

            // An empty list, when no sensor leads to a controlling processor, gets the same error
            // as a processor that is not activated.
            if (!processors.Any() || processors.Any(processor => !processor.IsActivated))
            {
                MessageDialogService.ShowError(ViewModelBase.languageManager.GetString(I18NStringKey.ActivateConnectorNotActivateError));
                return false;
            }
            // When every processor is connected locally, no prompt is shown; otherwise only an
            // explicit Yes continues.
            if (AreAllProcessorsLocallyConnected(processors))
            {
                return true;
            }
            var dialogResult = MessageDialogService.ShowYesNo(ViewModelBase.languageManager.GetString(I18NStringKey.LocalConnectionRequiredContinueProcedure), CustomDialogIcons.Warning);
            return dialogResult == CustomDialogResults.Yes;
        }

        private IEnumerable<ProcessorModelView> GetControllingProcessors()
        {
            // A null link at any step drops that sensor, and Distinct removes a processor listed
            // twice, as when both sensors share one.
            return new[]
            {
            selectedRegion.Sensor1?.SensorConnectionAssignedTo?.DeviceModelView?.ControllingProcessor,
            selectedRegion.Sensor2?.SensorConnectionAssignedTo?.DeviceModelView?.ControllingProcessor
            }.Where(processor => processor != null).Distinct();
        }

        private bool AreAllProcessorsLocallyConnected(IEnumerable<ProcessorModelView> processors)
        {
            // Any IPL connection status other than Connected counts as not local.
            return processors.All(proc => proc.GetIPLConnectionStatus() == Belridor.Gulliver.ModelViews.ProcessorStatus.Connected);
        }
    }
}
