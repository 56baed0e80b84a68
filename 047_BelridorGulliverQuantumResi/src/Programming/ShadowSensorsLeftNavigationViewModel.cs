/*
 * Adapts the shared left-navigation tree to shade sensors. An area's device groups are its
 * control-station sensors with IsProgrammableForSensorMode set, and each group holds just that one
 * device. Selection moves through SelectedArea and SelectedDeviceModelView, and each change ends
 * by refreshing the next and previous device-group commands. The properties command publishes the
 * selected device on the Design context and closes the engraving selector before it shows the
 * modal dialog.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Linq;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Collections.Generic;
using System.Collections;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class ShadowSensorsLeftNavigationViewModel : LeftNavigationTreeViewModelBase
    {
        /// <summary>
        /// Filtered fresh on every call, so the index lookups below always see the area's current
        /// devices, in the order of the area's collection.
        /// </summary>
        internal override IList<DomainObjectModelViewBase> GetDeviceGroupForArea(AreaModelView area)
        {
            return area.ControlStationSensorModelViewCollection.Where(device => device.IsProgrammableForSensorMode).ToList();
        }
        /// <summary>
        /// A one-item collection, because in this screen a device group is the device itself.
        /// </summary>
        internal override ObservableCollection<DomainObjectModelViewBase> GetDevicesForDeviceGroup(DomainObjectModelViewBase deviceGroup)
        {
            return new ObservableCollection<DomainObjectModelViewBase>() { deviceGroup };
        }

        public ICommand ViewControlStationPropertyCommand { get; private set; }

        public override void Initialize()
        {
            base.Initialize();
            // Expands every non-leaf area for this screen's UIContext, so leaf areas are visible
            // in the tree without the user opening their parents.
            ProjectModelView.GetInstance.RootAreaModelView.AllNonLeafAreas.ForEach(area =>
            {
                area.IsExpanded[UIContext] = true;
            });
        }

        internal override bool IsValidDevice(DomainObjectModelViewBase device)
        {
            return device.IsProgrammableForSensorMode;
        }

        /// <summary>
        /// Accepts every device; filtering is done by IsValidDevice and GetDeviceGroupForArea.
        /// </summary>
        internal override bool HasValidDevice(DomainObjectModelViewBase device)
        {
            return true;
        }

        /// <summary>
        /// A null selection is ignored and the previous area and device stay in place. An area
        /// replaces only SelectedArea, and any other object is taken as the device.
        /// </summary>
        protected override void SelectedItemChanged(DomainObjectModelViewBase modelView)
        {
            if (modelView == null)
            {
                return;
            }
            if (modelView is AreaModelView)
            {
                SelectedArea = modelView as AreaModelView;
            }
            else
            {
                SelectedDeviceModelView = modelView;
            }
            RaiseExecuteChangedForNextAndPreviousDeviceGroupCommand();
        }

        protected override void GetFirstSelectedAreaWithDevices(UIEventArgs args)
        {
            // Runs only while the current action is shade-sensor programming.
            if (this.selectedProgramAction == ProgramAction.ProgramShadowSensors)
            {
                // Items are deleted after navigating back from Design Mode
                // When this is called by InitiliazeAfterFirstPaint, this check is required because first selection does not happen yet
                // When this is called from PopulateLeftNav, this check is required because it is highly possible that selected area & device has already been deleted in between
                if (SelectedArea == null || SelectedArea.IsDeleted)
                {
                    SelectFirstLeafAreaWithDevices();
                }
                else if (SelectedDeviceModelView == null || SelectedDeviceModelView.IsDeleted)
                {
                    // The area is still valid but the device is missing, so the area's first
                    // programmable sensor is taken. For example, an area with sensors [S1, S2]
                    // selects S1, and an area with none falls back to the first leaf area that has
                    // devices.
                    IList<DomainObjectModelViewBase> devices = GetDeviceGroupForArea(SelectedArea);
                    if (devices.Count > 0)
                    {
                        SelectedDeviceModelView = devices[0];
                    }
                    else
                    {
                        // If currently selected area gets deleted and then the area in which shadow sensor is deleted later becomes the first area in cycle, ensure to fallback on first leaf which has device(if there is one).
                        SelectFirstLeafAreaWithDevices();
                    }
                }
                RaiseExecuteChangedForNextAndPreviousDeviceGroupCommand();
            }
        }

        protected override void SelectFirstDeviceInTheArea()
        {
            // Cleared first, so when there is no area, or the area has no programmable sensors, no
            // device ends up selected.
            SelectedDeviceModelView = null;
            if (SelectedArea != null)
            {
                IList<DomainObjectModelViewBase> devices = GetDeviceGroupForArea(SelectedArea);
                if (devices.Count > 0)
                {
                    SelectedDeviceModelView = devices[0];
                }
            }
        }

        protected override void SetSelectedDeviceGroupModelView(DomainObjectModelViewBase device)
        {
            SelectedDeviceModelView = device;
            RaiseExecuteChangedForNextAndPreviousDeviceGroupCommand();
        }

        protected override AreaModelView GetSelectedDeviceArea()
        {
            if (SelectedDeviceModelView == null)
            {
                return null;
            }
            // Walks up from the device to its AREA ancestor.
            return SelectedDeviceModelView.GetAncestorObject(ObjectType.Area) as AreaModelView;
        }

        protected override int CurrentIndexOfSelectedDeviceInArea(AreaModelView area)
        {
            // Both index methods return -1 when the selected device is not in the area's list,
            // including when no device is selected.
            return GetDeviceGroupForArea(area).IndexOf(SelectedDeviceModelView);
        }

        protected override int CurrentlySelectedIndex()
        {
            return GetDeviceGroupForArea(SelectedArea).IndexOf(SelectedDeviceModelView);
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Created after the base commands; the handler does nothing when no device is
            // selected.
            ViewControlStationPropertyCommand = new DelegateCommand<object>(ViewControlStationProperty);
        }

        private void ViewControlStationProperty(object param)
        {
            if (SelectedDeviceModelView != null)
            {
                // The steps run in order: the dialog is prepared, the device is published as
                // selected on the Design context, the engraving selector popup is told to close,
                // and then the modal dialog opens with a localized title.
                DialogHandle newDialog = PrepareDialog("DeviceLocationPropertiesView");
                UIEventArgs objectSelectedEventArgs = new UIEventArgs(UIContext.Design, SelectedDeviceModelView);
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(objectSelectedEventArgs);
                UICommunicationEventArgs uiCommunicationEventArgs = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.CloseEngravingSelectorPopup);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiCommunicationEventArgs);
                ShowViewAsModalDialog(newDialog, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SH_SENSORS_SELECT_OPTION_LABEL));
            }
        }
    }
}
