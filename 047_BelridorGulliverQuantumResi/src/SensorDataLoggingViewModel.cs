/*
 * Backs the sensor data logging tree. It reads the project's root area once, caches it and expands
 * it on first access. It turns logging on or off for one sensor or for every programmable sensor
 * under an area, and rolls the displayed state back when validation rejects the change. It also
 * expands or collapses the whole tree for this UI context. Each RefreshSensorDataLoggingDetails
 * event recomputes the per-area flags and signals that the "any sensor found" flag has changed.
 */
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi
{
    using System.Collections.Generic;
    using System.Linq;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;

    /// <summary>
    /// The SensorDataLoggingViewModel class
    /// </summary>
    public class SensorDataLoggingViewModel : ViewModelBase
    {
        /// <summary>
        /// Stays null until RootAreaModelView is first read, and keeps that first root afterwards.
        /// </summary>
        private AreaModelView rootAreaModelView;

        /// <summary>
        /// Gets the project root area model view
        /// </summary>
        public AreaModelView RootAreaModelView
        {
            get
            {
                if (this.rootAreaModelView == null)
                {
                    this.rootAreaModelView = ProjectModelView.GetInstance.RootAreaModelView;
                    // The expansion only runs on the first read, so the tree opens fully expanded
                    // and later reads keep whatever the user has collapsed.
                    this.ToggleExpandCollapseState(true, this.rootAreaModelView.AreaModelViewCollection);
                }

                return this.rootAreaModelView;
            }
        }

        /// <summary>
        /// Gets the IsAnySensorProgrammableForSensorModeFound.
        /// </summary>
        public bool IsAnySensorProgrammableForSensorModeFound
        {
            get
            {
                // True when at least one leaf area has a sensor programmable for sensor mode; an
                // area tree without such sensors gives false.
                return this.RootAreaModelView.GetAllLeafAreas(false).Where(area => area.HasSensorProgrammableForSensorMode).Count() > 0;
            }
        }

        /// <summary>
        /// Gets the command for toggling the sensor data logging
        /// </summary>
        public ICommand ToggleSensorDataLoggingCommand { get; private set; }

        /// <summary>
        /// Gets the command for closing the popup window
        /// </summary>
        public ICommand CloseSensorDataLoggingPopupCommand { get; private set; }

        /// <summary>
        /// Gets the ExpandAllStatesCommand.
        /// </summary>
        public ICommand ExpandAllAreasCommand { get; private set; }

        /// <summary>
        /// Gets the CollapseAllAreaCommand.
        /// </summary>
        public ICommand CollapseAllAreaCommand { get; private set; }

        /// <summary>
        /// Configures the Event Subscription.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Every RefreshSensorDataLoggingDetails communication event re-runs OnViewLoad.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnViewLoad, QuantumResiUICommunicationType.RefreshSensorDataLoggingDetails);
        }

        /// <summary>
        /// Configures the commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // All four commands take an object parameter; only ToggleSensorDataLogging uses it, as
            // the tree item that raised the command.
            ToggleSensorDataLoggingCommand = new DelegateCommand<object>(this.ToggleSensorDataLogging);
            CloseSensorDataLoggingPopupCommand = new DelegateCommand<object>(this.CloseSensorDataLoggingPopupWindow);
            ExpandAllAreasCommand = new DelegateCommand<object>(this.ExpandAllState);
            CollapseAllAreaCommand = new DelegateCommand<object>(this.CollapseAllState);
        }

        /// <summary>
        /// Toggles the sensor data logging
        /// </summary>
        /// <param name="parameter">The model view toggling the command</param>
        private void ToggleSensorDataLogging(object parameter)
        {
            try
            {
                DomainObjectModelViewBase modelView = parameter as DomainObjectModelViewBase;

                if (modelView.ObjectType == ObjectType.Area)
                {
                    AreaModelView areaModelView = modelView as AreaModelView;
                    // The area's tri-state flag picks one target for all of its sensors: false
                    // gives true (enable all), true gives false, and null (a mix of states) also
                    // gives false, so a mixed area is switched off.
                    bool isAllSensorDataLoggingEnabledForArea = areaModelView.IsAllSensorDataLoggingEnabled.HasValue && !areaModelView.IsAllSensorDataLoggingEnabled.Value;
                    IEnumerable<DomainObjectModelViewBase> sensors = null;

                    // A leaf area uses its own sensors. A parent area gathers them from every leaf
                    // area beneath it. In both cases only sensors programmable for sensor mode are
                    // included.
                    if (areaModelView.IsLeaf)
                    {
                        sensors = areaModelView.ControlStationSensorModelViewCollection.Where(device => device.IsProgrammableForSensorMode);
                    }
                    else
                    {
                        sensors = areaModelView.GetAllLeafAreas(false).SelectMany(area => area.ControlStationSensorModelViewCollection.Where(device => device.IsProgrammableForSensorMode));
                    }

                    // Each sensor's handler is set to the same value rather than toggled, so the
                    // area ends with all of its sensors in one state.
                    sensors.ToList().ForEach(sensorDevice =>
                    {
                        SensorDataLoggingHelper.GetSensorEventHandlerForSensorDevice(sensorDevice).IsDataLoggingEnabled = isAllSensorDataLoggingEnabledForArea;
                    });
                }
                else
                {
                    // A single sensor is flipped through its own event handler.
                    SensorDataLoggingHelper.GetSensorEventHandlerForSensorDevice(modelView).ToggleSensorDataLogging();
                }
            }
            catch (PreValidationException exception)
            {
                // On a rejected change the message is shown first, then the area flag or the
                // sensor flag is refreshed, so the tree shows the state that was kept.
                this.MessageDialogService.ShowError(exception.Message);

                DomainObjectModelViewBase modelView = parameter as DomainObjectModelViewBase;
                if (modelView.ObjectType == ObjectType.Area)
                {
                    (modelView as AreaModelView).RefreshIsAllSensorDataLoggingEnabledOnPrevalidationFailure();
                }
                else
                {
                    SensorDataLoggingHelper.GetSensorEventHandlerForSensorDevice(modelView).RefreshIsDataLoggingEnabledOnPrevalidationFailure();
                }
            }
        }

        /// <summary>
        /// Closes the sensor data logging popup window.
        /// </summary>
        /// <param name="parameter">Window parameter</param>
        private void CloseSensorDataLoggingPopupWindow(object parameter)
        {
            // Closes the popup registered under the name "SensorDataLoggingView".
            this.ClosePopupView("SensorDataLoggingView");
        }

        /// <summary>
        /// Expands all nodes in Tree View.
        /// </summary>
        /// <param name="args">Expected args to be object.</param>
        private void ExpandAllState(object args)
        {
            // Starts from the root's child areas, so the root node itself is not changed.
            this.ToggleExpandCollapseState(true, this.RootAreaModelView.AreaModelViewCollection);
        }

        /// <summary>
        /// Toggles the expand/collapse state.
        /// </summary>
        /// <param name="newState">A value indicating whether to expand or collapse the node/s.</param>
        /// <param name="areaModelViewCollection">The Area Model View collection.</param>
        private void ToggleExpandCollapseState(bool newState, AreaModelViewCollection areaModelViewCollection)
        {
            // Walks depth first. IsExpanded is indexed by this view model's UIContext, so only the
            // expansion state for this context changes.
            foreach (AreaModelView areaModelView in areaModelViewCollection)
            {
                areaModelView.IsExpanded[UIContext] = newState;
                // Leaf areas have no child areas to descend into.
                if (!areaModelView.IsLeaf)
                {
                    this.ToggleExpandCollapseState(newState, areaModelView.AreaModelViewCollection);
                }
            }
        }

        /// <summary>
        /// Collapses all nodes in Treeview.
        /// </summary>
        /// <param name="args">Expected args to be object.</param>
        private void CollapseAllState(object args)
        {
            // Uses the same walk as Expand All, with false, so every area below the root
            // collapses.
            this.ToggleExpandCollapseState(false, this.RootAreaModelView.AreaModelViewCollection);
        }

        /// <summary>
        /// Refreshes all the areas on view load
        /// </summary>
        private void RefreshAllAreasOnViewLoad()
        {
            // Reads the root straight from ProjectModelView rather than from the cached field.
            // Only leaf areas that hold a programmable sensor recompute their all-enabled flag.
            ProjectModelView.GetInstance.RootAreaModelView.GetAllLeafAreas(false).Where(area => area.HasSensorProgrammableForSensorMode).ToList().ForEach(areaModelView =>
            {
                areaModelView.UpdateIsAllSensorDataLoggingEnabledForAllAreas();
            });
        }

        /// <summary>
        /// Actions to perform on view load
        /// </summary>
        /// <param name="uiEventArgs">UI event arguments</param>
        private void OnViewLoad(UIEventArgs uiEventArgs)
        {
            // The flags are refreshed before the change notification, so the view reads current
            // values.
            this.RefreshAllAreasOnViewLoad();
            this.OnPropertyChanged(nameof(IsAnySensorProgrammableForSensorModeFound));
        }
    }
}
