/*
 * Drives the navigation tree on the device-programming screen, choosing which area, device group
 * and device are selected. While ShowAllMaestros is false, each area lists only
 * ProgrammableDevicesExceptUnprogrammedDimmers, and toggling the flag rebuilds those lists and
 * moves the selection off groups that are now hidden. On products that support area saving, the
 * chosen area's Id is written to ViewStateManager when the view is left and read back in
 * GetFirstSelectedAreaWithDevices. All of this runs only while the selected program action is
 * ProgramDevices.
 */
namespace Belridor.Gulliver.QuantumResi.Programming
{
    using System.Collections.Generic;
    using System.Linq;
    using System.IO;
    using Common;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using ModelViews;
    using UIFramework;
    using UIFramework.WpfCore;
    using UIFramework.WpfCore.Events;
    using Infrastructure.Utilities;
    using CoreInfrastructure.Configuration;

    public class LeftNavButtonSelectorViewModel : LeftNavigationTreeViewModelBase
    {
        /// <summary>
        /// Starts as true only for the product types that the check accepts, so on those products
        /// nothing is filtered until a user turns the option off.
        /// </summary>
        private bool showAllMaestros = GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProductOrHWQS();

        #region Public Methods
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            this.SubscribeToUICommunicationEvent(
                this.OnProjectModeChange,
                QuantumResiUICommunicationType.SwitchApplicationView);
            // The filter passes only requests raised in the Programming context whose data is
            // ProgramDevices; both subscriptions end up saving the selected area.
            this.SubscribeToUICommunicationEvent(
               this.OnActivateActionChangeRequested,
               QuantumResiUICommunicationType.ActivateActionChangeRequested,
               (args) => args.UIContext == UIContext.Programming && args.Data == (object)ProgramAction.ProgramDevices);
        }

        internal override IList<DomainObjectModelViewBase> GetDeviceGroupForArea(AreaModelView area)
        {
            if (this.ShowAllMaestros)
            {
                return base.GetDeviceGroupForArea(area);
            }
            else
            {
                // With the option off, groups that hold only unprogrammed dimmers are left out of
                // the area's list, and the navigation tree is built from that list.
                return area.ProgrammableDevicesExceptUnprogrammedDimmers;
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            // Every non-leaf area is expanded for this screen's UIContext only, so its expanded
            // state on other screens is left as it was.
            ProjectModelView.GetInstance.RootAreaModelView.AllNonLeafAreas.ForEach(area => area.IsExpanded[this.UIContext] = true);
        }

        #endregion

        #region  Internal Methods

        internal override System.Collections.ObjectModel.ObservableCollection<DomainObjectModelViewBase> GetDevicesForDeviceGroup(DomainObjectModelViewBase deviceGroup)
        {
            // The caller must pass an IProgrammableGroup; any other object makes the cast throw
            // InvalidCastException.
            return ((IProgrammableGroup)deviceGroup).ProgrammableDeviceModelViewCollection;
        }

        internal override bool IsValidDevice(DomainObjectModelViewBase device)
        {
            return ((IProgrammableGroup)device).IsProgrammableDevice;
        }

        internal override bool HasValidDevice(DomainObjectModelViewBase device)
        {
            return ((IProgrammableGroup)device).HasProgrammableDevices;
        }
        #endregion

        #region  Protected Methods

        protected override void SelectedItemChanged(DomainObjectModelViewBase modelView)
        {
            if (modelView is IProgrammableGroup && modelView != null)
            {
                var deviceGroup = (DomainObjectModelViewBase)modelView;

                // A group with no devices is ignored, so the current selection stays as it was.
                if (GetDevicesForDeviceGroup(deviceGroup).Count > 0)
                {
                    // Clicking the group that is already selected while no device is selected
                    // picks the group's first valid device; any other group simply becomes the
                    // selected group.
                    if ((this.SelectedDeviceGroupModelView == deviceGroup) && this.SelectedDeviceModelView == null)
                    {
                        this.SelectedDeviceModelView = GetDevicesForDeviceGroup(this.SelectedDeviceGroupModelView).Where(p => IsValidDevice(p)).FirstOrDefault();
                    }
                    else
                    {
                        this.SelectedDeviceGroupModelView = deviceGroup;
                    }
                }
            }
            else if (modelView is AreaModelView && this.selectedProgramAction == ProgramAction.ProgramDevices)
            {
                var selectedArea = modelView as AreaModelView;
                this.SelectedArea = selectedArea;
            }
        }

        protected override void GetFirstSelectedAreaWithDevices(UIEventArgs args)
        {
            if (this.selectedProgramAction == ProgramAction.ProgramDevices)
            {
                // An Id of 0 or less means no area was saved, so the base class chooses the first
                // area instead.
                if (GulliverConfiguration.Instance.ProductType.IsAreaSaveSupported() && ViewStateManager.Instance.SelectedAreaId > 0)
                {
                    var area = ModelViewCache.GetModelView(ViewStateManager.Instance.SelectedAreaId, typeof(AreaProxy)) as AreaModelView;
                    var deviceGroup = SelectedDeviceGroupModelView;
                    if (area != this.SelectedArea)
                    {
                        // Falls back in this order: first area under the saved one that has
                        // devices, then the root's first child area when the saved area is the
                        // root, then the saved area itself.
                        this.SelectedArea = GetFirstAreaWithDevices(area) ?? (area == ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView ? ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.AreaModelViewCollection[0] : area);
                        SelectFirstDeviceInTheArea();
                    }
                    else if (deviceGroup == null || (deviceGroup as DeviceGroupModelViewBase) is { HasOnlyUnprogrammedDimmer: true })
                    {
                        RefreshProgrammableDevicesExceptUnprogrammedDimmers();
                        SelectFirstDeviceInTheArea();
                    }
                    else if (SelectedDeviceModelView == null)
                    {
                        // Selected device could have been changed so need to update the selected 
                        if (GetDevicesForDeviceGroup(SelectedDeviceGroupModelView).Count > 0)
                        {
                            // Keeps the current group and selects its first valid device; if the
                            // group has no devices, the selection moves to the first device in the
                            // area.
                            this.SelectedDeviceModelView = GetDevicesForDeviceGroup(SelectedDeviceGroupModelView).Where(p => IsValidDevice(p)).FirstOrDefault();
                        }
                        else
                        {
                            SelectFirstDeviceInTheArea();
                        }
                    }
                    // Runs on every restore path so that the next-group and previous-group buttons
                    // match the new selection.
                    RaiseExecuteChangedForNextAndPreviousDeviceGroupCommand();
                    return;
                }
                base.GetFirstSelectedAreaWithDevices(args);
            }
        }

        private void RefreshProgrammableDevicesExceptUnprogrammedDimmers()
        {
            // The false argument passed to GetAllLeafAreas is used again in ShowAllMaestros, so
            // both places walk the same set of leaf areas.
            var allLeafAreas = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.GetAllLeafAreas(false);
            foreach (var deviceGroup in allLeafAreas.SelectMany(p => p.DeviceGroupModelViewCollection).ToList())
            {
                // Each group reports that HasOnlyUnprogrammedDimmer has changed before the area
                // lists that depend on it are reset.
                deviceGroup.OnPropertyChanged(nameof(DeviceGroupModelViewBase.HasOnlyUnprogrammedDimmer));
            }

            foreach (var allLeafArea in allLeafAreas)
            {
                allLeafArea.ResetProgrammableDevicesExceptUnprogrammedDimmers();
            }
            RaiseExecuteChangedForNextAndPreviousDeviceGroupCommand();
        }
        #endregion

        #region Public Properties
        [ValidProductTypes(ProductTypes = new[] {
            ProductType.Quantum,
            ProductType.MyRoom,
            ProductType.QuantumResi})]
        public bool ShowAllMaestros
        {
            get
            {
                return this.showAllMaestros;
            }

            set
            {
                // Setting the same value does nothing, so no refresh or reselection happens.
                if (this.showAllMaestros != value)
                {
                    this.showAllMaestros = value;
                    this.RaisePropertyChangedEvent(nameof(ShowAllMaestros));
                    // The lists are rebuilt before the code below reads GetDeviceGroupForArea or
                    // HasOnlyUnprogrammedDimmer.
                    RefreshProgrammableDevicesExceptUnprogrammedDimmers();
                    var deviceGroup = SelectedDeviceGroupModelView as DeviceGroupModelViewBase;
                    if (GulliverConfiguration.Instance.ProductType.IsAreaSaveSupported())
                    {
                        // Here the area is kept and its first listed group is taken, which may be
                        // null if the area now lists nothing.
                        if (this.SelectedArea != null && (this.SelectedDeviceGroupModelView == null || (deviceGroup != null && deviceGroup.HasOnlyUnprogrammedDimmer)))
                        {
                            this.SelectedDeviceGroupModelView = GetDeviceGroupForArea(this.SelectedArea).FirstOrDefault();
                        }
                    }
                    else if (!this.showAllMaestros && deviceGroup != null && deviceGroup.HasOnlyUnprogrammedDimmer && this.SelectedArea != null)
                    {
                        bool areaFound = false;
                        var allLeafAreas = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.GetAllLeafAreas(false);
                        foreach (var area in allLeafAreas)
                        {
                            DomainObjectModelViewBase deviceGroupInArea = area.ProgrammableDeviceCollection.Where(p => (p is DeviceGroupModelViewBase) ? !(p as DeviceGroupModelViewBase).HasOnlyUnprogrammedDimmer : true).FirstOrDefault();
                            if (deviceGroupInArea != null)
                            {
                                this.SelectedDeviceGroupModelView = deviceGroupInArea;
                                this.SelectedArea = area;
                                areaFound = true;
                                break;
                            };
                        }
                        // If no leaf area has such an entry, the area and the group are both
                        // cleared.
                        if (!areaFound)
                        {
                            this.SelectedArea = null;
                            this.SelectedDeviceGroupModelView = null;
                        }
                    }
                }
            }
        }

        public string IRRemoteHelpDocumentPath
        {
            get
            {
                // The document is read from the application's read-only files folder; the property
                // only builds the path and does not check that the file exists.
                return Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPathForReadOnlyFiles, @"IRRemotes_InputNumbers.pdf");
            }
        }
        #endregion

        #region Event Handlers
        private void OnProjectModeChange(UICommunicationEventArgs obj)
        {
            SaveSelectedArea();
        }

        private void OnActivateActionChangeRequested(UICommunicationEventArgs obj)
        {
            SaveSelectedArea();
        }

        protected override void OnObjectDeSelected(UIEventArgs eventArguments)
        {
            base.OnObjectDeSelected(eventArguments);
            // Saves only when the Program main tab is the one being left.
            if (eventArguments.UIContext == UIContext.Application && eventArguments.Data == Main.ApplicationMainTab.Program)
            {
                SaveSelectedArea();
            }
        }

        private void SaveSelectedArea()
        {
            // All three conditions must hold, so leaving another tab or another program action
            // leaves the saved Id unchanged.
            if (GulliverConfiguration.Instance.ProductType.IsAreaSaveSupported() && ApplicationViewModel.Instance.SelectedTab == Main.ApplicationMainTab.Program && this.selectedProgramAction == ProgramAction.ProgramDevices)
            {
                if (this.SelectedDeviceModelView != null)
                    this.SelectedArea = ((IProgrammableGroup)this.SelectedDeviceModelView).AreaModelView;
                if (this.SelectedArea != null)
                    ViewStateManager.Instance.SelectedAreaId = this.SelectedArea.Id;
            }
        }
        #endregion
    }
}
