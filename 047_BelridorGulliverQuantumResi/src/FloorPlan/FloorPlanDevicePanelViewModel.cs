/*
 * Backs the device palette next to the floor plan. It exposes the project's device templates as a
 * sorted, filtered view and tracks the selected template, mirroring that selection both ways with
 * the shared FloorPlanViewCommonData singleton. It also turns palette commands into floor-plan
 * actions. Every selection change goes through the SelectedTemplate setter, which re-evaluates the
 * Select All and Delete From Floor Plan commands and listens to the chosen template's per-floor
 * usage count. Deletion first passes CheckIfCanBeDeleted for validation and confirmation, then
 * detaches links, deletes template users or the whole template, and reloads the affected canvas
 * connections. GetDeviceShapeTemplate reports the one template shared by the current canvas
 * selection.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Data;

using UIFrameworkModel = Belridor.Gulliver.UIFramework.WpfCore;
using Infrastructure = Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Palette;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Implements IPaletteViewModel, and PaletteType identifies this instance as the device palette
    /// to code that handles palettes generically.
    /// </summary>
    public class FloorPlanDevicePanelViewModel : UIFrameworkModel.ViewModelBase, IPaletteViewModel
    {
        #region Private Fields

        /// <summary>
        /// Defaults to true, so counts are shown until toggled; unlike the name setting, this value
        /// lives only in this instance and is not written to preferences.
        /// </summary>
        bool showDeviceCount = true;

        /// <summary>
        /// Null means the preference has not been read yet; the ShowDeviceName getter loads it on
        /// first access and caches it here.
        /// </summary>
        private bool? showDeviceName;

        /// <summary>
        /// Backing field only; the SelectedTemplate setter also moves a property-change listener
        /// between templates, so assigning this directly would leave the listener on the wrong
        /// template.
        /// </summary>
        DeviceTemplateReadOnly selectedTemplate;

        /// <summary>
        /// Created on the first read of FilteredToolBoxItems and reused afterwards, so the sort
        /// descriptions and filter handler are attached only once.
        /// </summary>
        private CollectionViewSource filteredToolBoxItemsCollectionSource;
        #endregion

        #region Constructor

        public FloorPlanDevicePanelViewModel()
        {
            // Keeps this palette in step with other floor-plan views: the handler syncs
            // SelectedTemplate, refreshes floor-dependent commands and forwards other shared
            // property changes.
            FloorPlanViewCommonData.GetInstance().PropertyChanged += new PropertyChangedEventHandler(FloorPlanViewCommonData_PropertyChanged);
        }
        #endregion

        #region IPaletteViewModel Members
        public PaletteType PaletteType
        {
            get { return PaletteType.Device; }
        }

        public BelridorObservableReadOnlyCollection<DeviceTemplateReadOnly> ToolBoxItems
        {
            // Returns the project's live template collection without sorting or filtering;
            // ConfigureCommands re-announces this property whenever that collection changes.
            get { return Project.Fetch().ObservableDeviceTemplates; }
        }

        public System.ComponentModel.ICollectionView FilteredToolBoxItems
        {
            get
            {
                if (filteredToolBoxItemsCollectionSource == null)
                {
                    // The view wraps the same observable collection, so templates added or removed
                    // later appear in the view without rebuilding the source.
                    filteredToolBoxItemsCollectionSource = new CollectionViewSource { Source = Project.Fetch().ObservableDeviceTemplates };
                    // Sorts by control category order first and by model number within a category,
                    // so two templates of the same category appear in model-number order.
                    filteredToolBoxItemsCollectionSource.SortDescriptions.Add(new SortDescription("ControlCategorySortOrder", ListSortDirection.Ascending));
                    filteredToolBoxItemsCollectionSource.SortDescriptions.Add(new SortDescription("ModelNumber", ListSortDirection.Ascending));

                    // The filter runs for each item, and only templates that can be drawn on the
                    // canvas stay visible.
                    this.filteredToolBoxItemsCollectionSource.Filter += new FilterEventHandler(FilterObsoleteAndNotSupportedTemplates);
                }

                return filteredToolBoxItemsCollectionSource.View;
            }
        }
        private void FilterObsoleteAndNotSupportedTemplates(object sender, FilterEventArgs e)
        {
            // Only ever rejects; templates that can render keep the default Accepted value of
            // true.
            if (!((DeviceTemplateReadOnly)e.Item).ModelInfo.CanRenderOnCanvas())
            {
                e.Accepted = false;
            }
        }

        public DeviceTemplateReadOnly SelectedTemplate
        {
            get { return selectedTemplate; }
            set
            {
                // Reference comparison stops redundant work and also ends the round trip when
                // FloorPlanViewCommonData echoes this same value back through its change
                // notification.
                if (selectedTemplate != value)
                {
                    if (selectedTemplate != null)
                    {
                        // Detaches from the old template before the swap, so count changes on a
                        // template that is no longer selected stop re-querying the commands.
                        RemovePropertyChangeListener(selectedTemplate, SelectedTemplate_PropertyChanged);
                    }

                    this.selectedTemplate = value;
                    // Pushes the selection into the shared data; if that raises a change, it comes
                    // back through FloorPlanViewCommonData_PropertyChanged and stops at the
                    // equality check above.
                    FloorPlanViewCommonData.GetInstance().SelectedTemplate = this.selectedTemplate;
                    // Both commands depend on the selected template's user count on the current
                    // floor, so their enabled state must be re-evaluated whenever the template
                    // changes.
                    RaiseCanExecuteChanged<object>(this.SelectAllCommand);
                    RaiseCanExecuteChanged<object>(this.DeleteFromFloorPlanCommand);

                    if (selectedTemplate != null)
                    {
                        AddPropertyChangeListener(selectedTemplate, SelectedTemplate_PropertyChanged);
                    }


                    // Raised asynchronously, after the shared data and the command states have
                    // already been updated.
                    this.RaisePropertyChangedEventAsync("SelectedTemplate");
                }
            }
        }

        public bool ShowDeviceCount
        {
            get { return showDeviceCount; }
            set
            {
                // The equality guard keeps the property from notifying when it is set to its
                // current value.
                if (showDeviceCount != value)
                {
                    showDeviceCount = value;
                    this.OnPropertyChanged("ShowDeviceCount");
                }
            }
        }

        public bool ShowDeviceName
        {
            get
            {
                if (!showDeviceName.HasValue)
                {
                    // Read once per instance. Judging by the argument order, the user-scope value
                    // is tried first and the global-scope value is the fallback.
                    bool? showDeviceNamePreference = (bool?)Belridor.Gulliver.ModelViews.PreferenceManagerModelView.GetInstance.GetPreferenceWithFallback(
                                          Belridor.Gulliver.Infrastructure.Utilities.PreferenceInfoType.ShowDeviceNameInDevicePalette,
                                          Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.User,
                                          Belridor.Gulliver.Infrastructure.Utilities.PreferenceInfoType.ShowDeviceNameInDevicePalette,
                                          Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.Global);

                    // When neither scope holds a value, the default comes from the current user's
                    // account setting and is written to both scopes, so later reads find a stored
                    // value.
                    if (!showDeviceNamePreference.HasValue)
                    {
                        showDeviceNamePreference = Infrastructure.myBelridorService.UserManager.Instance.ShowDeviceNameInDevicePaletteForCurrentUser();
                        Belridor.Gulliver.ModelViews.PreferenceManagerModelView.GetInstance.SetPreferenceValue(Belridor.Gulliver.Infrastructure.Utilities.PreferenceInfoType.ShowDeviceNameInDevicePalette, Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.Global, showDeviceNamePreference);
                        Belridor.Gulliver.ModelViews.PreferenceManagerModelView.GetInstance.SetPreferenceValue(Belridor.Gulliver.Infrastructure.Utilities.PreferenceInfoType.ShowDeviceNameInDevicePalette, Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.User, showDeviceNamePreference);
                    }
                    showDeviceName = showDeviceNamePreference.Value;
                }

                return showDeviceName.Value; 
            }
            set
            {
                // Compares the nullable cache with the new bool; an unread cache is null and
                // differs from true or false, so the first assignment always stores, persists and
                // notifies.
                if (showDeviceName != value)
                {
                    showDeviceName = value;
                    // Persists to both global and user scopes, the same two scopes the getter
                    // reads back in a fresh instance.
                    Belridor.Gulliver.ModelViews.PreferenceManagerModelView.GetInstance.SetPreferenceValue(Belridor.Gulliver.Infrastructure.Utilities.PreferenceInfoType.ShowDeviceNameInDevicePalette, Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.Global, showDeviceName);
                    Belridor.Gulliver.ModelViews.PreferenceManagerModelView.GetInstance.SetPreferenceValue(Belridor.Gulliver.Infrastructure.Utilities.PreferenceInfoType.ShowDeviceNameInDevicePalette, Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.User, showDeviceName);
                    this.OnPropertyChanged("ShowDeviceName");
                }
            }
        }

        /// <summary>
        /// Pass-through to the shared data; a SelectedFloor change there is re-announced for this
        /// property by FloorPlanViewCommonData_PropertyChanged.
        /// </summary>
        public GraphicalSheet SelectedFloor { get { return FloorPlanViewCommonData.GetInstance().SelectedFloor; } }

        /// <summary>
        /// Pass-through as well; a FloorPlanCanvas change in the shared data reaches bindings
        /// through the forwarding branch of FloorPlanViewCommonData_PropertyChanged.
        /// </summary>
        public Belridor.Gulliver.FloorPlan.Drawing.Shapes.IShape FloorPlanCanvas { get { return FloorPlanViewCommonData.GetInstance().FloorPlanCanvas; } }

        public ICommand EditCommand { get; private set; }

        public ICommand EditToolboxCommand { get; private set; }

        public ICommand ShowHideDeviceCountCommand { get; private set; }

        public ICommand ShowHideDeviceNameCommand { get; private set; }
        /// <summary>
        /// Enabled only when a floor and a template are selected and the template has users on that
        /// floor, as checked by CanDeleteFromFloorPlan.
        /// </summary>
        public ICommand DeleteFromFloorPlanCommand { get; private set; }

        /// <summary>
        /// Has no CanExecute predicate, so it is always enabled; CheckIfCanBeDeleted guards it when
        /// it runs.
        /// </summary>
        public ICommand DeleteFromProjectCommand { get; private set; }

        public ICommand SelectAllCommand { get; private set; }

        /// <summary>
        /// Takes an object array parameter whose layout is read in OpenWarningPopup.
        /// </summary>
        public ICommand OpenWarningPopupCommand { get; private set; }
        #endregion

        #region Protected Methods
        protected override void ConfigureCommands()
        {
            // The base configuration runs first. The commands created here are the ones the
            // SelectedTemplate setter and the shared-data handler ask to re-evaluate.
            base.ConfigureCommands();
            this.EditToolboxCommand = new UIFrameworkModel.DelegateCommand<object>(EditToolbox);
            this.ShowHideDeviceCountCommand = new UIFrameworkModel.DelegateCommand<object>(ShowHideDeviceCount);
            this.ShowHideDeviceNameCommand = new UIFrameworkModel.DelegateCommand<object>(ShowHideDeviceName);
            DeleteFromFloorPlanCommand = new Belridor.Gulliver.UIFramework.WpfCore.DelegateCommand<object>(DeleteFromFloorPlan, CanDeleteFromFloorPlan);
            DeleteFromProjectCommand = new UIFrameworkModel.DelegateCommand<object>(DeleteFromProject);
            SelectAllCommand = new UIFrameworkModel.DelegateCommand<object>(SelectAll, CanSelectAll);
            OpenWarningPopupCommand = new UIFrameworkModel.DelegateCommand<object>(OpenWarningPopup);

            // Any change to the template collection re-announces ToolBoxItems, so bindings to the
            // unfiltered list refresh.
            AddCollectionChangeListener(Project.Fetch().ObservableDeviceTemplates, ObservableDevicesCollection_PropertyChanged);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Fires when the device picker opened by EditToolbox is closed, and
            // OnDevicePickerClosed then chooses the palette selection.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnDevicePickerClosed, QuantumResiUICommunicationType.CloseDevicePicker);

        }

        private void OnDevicePickerClosed(UICommunicationEventArgs eventArgs)
        {
            // Selects the last template in collection order that can be drawn on the canvas, or
            // clears the selection when none can.
            this.SelectedTemplate = Project.Fetch().ObservableDeviceTemplates.LastOrDefault(d => d.ModelInfo.CanRenderOnCanvas());
        }
        private void OpenWarningPopup(object parameter)
        {
            // The array must hold the popup position as a Point at index 0 and the template at
            // index 2; index 1 is not read here.
            var parameters = parameter as object[];
            var popUpLocation = (System.Windows.Point)parameters[0];
            var dialog = PrepareDialog(QuantumResiDialogTypes.PalleteWarningView.ToString());
           
            // Published before ShowPopup, so listeners receive the template before the warning
            // popup is displayed.
            this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.DevicePaletteWarning, (DeviceTemplateBase)parameters[2]));
            
            this.ShowPopup(dialog, popUpLocation);
        }
        #endregion

        #region Private Methods

        private void ObservableDevicesCollection_PropertyChanged(UIFrameworkModel.CollectionChangeEventArgs e)
        {
            // Raised synchronously, unlike most of the forwarding in this class.
            this.RaisePropertyChangedEvent("ToolBoxItems");
        }

        void FloorPlanViewCommonData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any active tool other than Device clears the palette selection; picking a template
            // sets Device, so the palette keeps what was picked.
            if ((e.PropertyName == "SelectedHandlerType") && FloorPlanViewCommonData.GetInstance().SelectedHandlerType != HandlerType.Device)
            {
                SelectedTemplate = null;
            }
            else if (e.PropertyName == "SelectedFloor")
            {
                // Both commands index template counts by the selected floor's id, so a floor
                // change re-queries them; the null checks cover a notification that arrives before
                // ConfigureCommands has created them.
                if (DeleteFromFloorPlanCommand != null) ((UIFrameworkModel.DelegateCommand<object>)DeleteFromFloorPlanCommand).RaiseCanExecuteChanged();
                if (SelectAllCommand != null) ((UIFrameworkModel.DelegateCommand<object>)SelectAllCommand).RaiseCanExecuteChanged();
                OnPropertyChanged(e.PropertyName);
            }
            else if (e.PropertyName == "SelectedTemplate")
            {
                // Pulls the shared selection in; when the change came from this view model, the
                // setter's equality check ends the round trip.
                SelectedTemplate = FloorPlanViewCommonData.GetInstance().SelectedTemplate;
            }
            else
            {
                RaisePropertyChangedEventAsync(e.PropertyName);
            }
        }

        private void SelectedTemplate_PropertyChanged(UIFrameworkModel.PropertyChangeEventArgs e)
        {
            // Only the per-floor usage count affects the two commands, so other template property
            // changes are ignored.
            if(e.Value.PropertyName == "TemplateUsersCountOnFloors")
            {
                RaiseCanExecuteChanged<object>(this.SelectAllCommand);
                RaiseCanExecuteChanged<object>(this.DeleteFromFloorPlanCommand);
            }
        }

        private bool CanSelectAll(object parameter)
        {
            DeviceTemplateReadOnly template = this.SelectedTemplate;
            // Stays 0 when no template is selected, which disables the command.
            uint count = 0;

            if (template != null && SelectedFloor != null)
            {
                // Looks up the template's users on the current floor by floor id; for example, 3
                // users there enables Select All and 0 disables it.
                count = template.TemplateUsersCountOnFloors[SelectedFloor.Id];
            }

            return (count != 0);
        }

        private void SelectAll(object parameter)
        {
            // The command parameter, not the current selection, decides the template, and it also
            // becomes the selected template.
            DeviceTemplateReadOnly template = (DeviceTemplateReadOnly)parameter;
            SelectedTemplate = template;
            List<IDeviceTemplateUser> templateUsers = template.GetAssociatedTemplateUsers(FloorPlanViewCommonData.GetInstance().SelectedFloor).ToList();
            List<ProjectDomainObjectBase> domainObjects = new List<ProjectDomainObjectBase>();



            // A control station device is replaced by its parent station, added once per parent
            // id, so two devices on one station add that station a single time; other users are
            // added as themselves.
            templateUsers.ForEach(templateUser =>
            {
                if (templateUser is ControlStationDevice)
                {
                    var csd = templateUser as ControlStationDevice;
                    if (!domainObjects.Any(item => item.Id.Equals(((DomainObjectBase)csd).BelridorParent.Id)))
                    {
                        domainObjects.Add(((DomainObjectBase)csd).BelridorParent as ProjectDomainObjectBase);
                    }
                }
                else
                {

                    domainObjects.Add(templateUser as ProjectDomainObjectBase);
                }
            });


            // When this handler-type change is announced, FloorPlanViewCommonData_PropertyChanged
            // treats a value other than None as a reason to clear SelectedTemplate.
            FloorPlanViewCommonData.GetInstance().SelectedHandlerType = HandlerType.Pointer;
            // Clears the existing selection on the floor first, so only this template's shapes end
            // up selected.
            FloorPlanRenderer.Instance.ClearSelection(FloorPlanViewCommonData.GetInstance().SelectedFloor);
            FloorPlanRenderer.Instance.SelectShapes(FloorPlanCanvas, domainObjects);
        }

        private void EditToolbox(object parameter)
        {
            // Prepares the dialog, asks the device picker to open for the canvas view, then shows
            // it modally; when it closes, OnDevicePickerClosed picks the new selection.
            DialogHandle dialog = PrepareDialog(QuantumResiDialogTypes.EditToolBoxView.ToString());
            UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.OpenDevicePickerForCanvasView);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
            // The modal closes without a confirmation prompt.
            ShowViewAsModalDialog(dialog, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Edit_device_palette));
        }


        private void ShowHideDeviceCount(object parameter)
        {
            this.ShowDeviceCount = !this.ShowDeviceCount;
        }

        private void ShowHideDeviceName(object parameter)
        {
            // Reading the getter first can trigger the preference load, so the toggle always flips
            // the stored value.
            this.ShowDeviceName = !this.ShowDeviceName;
        }

        private bool CanDeleteFromFloorPlan(object parameter)
        {
            // Null checks come before indexing the counts by floor id; a count above zero means
            // the template has at least one user on this floor.
            return (SelectedFloor != null && SelectedTemplate != null  &&
                SelectedTemplate.TemplateUsersCountOnFloors[SelectedFloor.Id] > 0);
        }
        private static void RefreshConnections(List<IConnection> connectionsToRefresh)
        {
            foreach (IConnection connection in connectionsToRefresh)
            {
                // Links already marked deleted are skipped. For every other connection, each shape
                // that supports links for it reloads all its connections, so drawn wires match the
                // model after users are removed.
                if (!(connection is Link && ((Link)connection).IsDeleted))
                {
                    foreach (LinkConnectionShapeBase linkSupportedShape in FloorPlanRenderer.Instance.GetAllLinkSupportedShapeFor(connection))
                    {
                        linkSupportedShape.ReLoadAllConnection();
                    }
                }
            }
        }

        /// <summary>
        /// Walks the template's users on the selected floor that own connectables. For each
        /// connectable it takes the first connection that is either a link owned by another
        /// connectable or a power supply output. Links are disconnected from that connectable,
        /// while power supply outputs are only recorded. Each connection is collected once so it
        /// can be refreshed after deletion.
        /// </summary>
        private List<IConnection> GetConnectedConnectionsAndDisconnectIfRequired(DeviceTemplateReadOnly deviceTemplate)
        {
            List<IConnection> connectionsToRefresh = new List<IConnection>();

            deviceTemplate.GetAssociatedTemplateUsers(FloorPlanViewCommonData.GetInstance().SelectedFloor).ToList().ForEach(
                    tu =>
                    {
                        var conOwner = tu as IConnectableOwner;

                        if (conOwner != null)
                        {
                            conOwner.GetConnectables().ToList().ForEach(
                                con =>
                                {
                                    // Only the first match per connectable is handled, and a link
                                    // owned by the connectable itself never matches.
                                    var connection = con.ConnectedTo().FirstOrDefault(
                                                conn => (conn is Link && conn.ConnectionOwner != con) || conn is PowerSupplyOutput);

                                    if (connection != null)
                                    {
                                        if (connection is Link)
                                        {
                                            ((Link)connection).Disconnect(con);
                                        }

                                        // The Contains check keeps a link shared by two users from
                                        // being refreshed twice.
                                        if (!connectionsToRefresh.Contains(connection))
                                            connectionsToRefresh.Add(connection);
                                    }
                                }
                            );
                        }
                    }
                );
            return connectionsToRefresh;
        }

        private bool CheckIfCanBeDeleted(DeviceTemplateReadOnly deviceTemplate, bool isDeleteFromProject)
        {
            // Returns true only when no blocking processor is found, the user confirms, and every
            // follow-up warning is accepted; each later step runs only while success is still
            // true. A null template returns false without showing any dialog.
            bool success = false;
            if (deviceTemplate != null)
            {
                // Any processor with a NotProgrammed serial number, in an enclosure that uses this
                // template, blocks the deletion. The query is deferred, so it is re-evaluated by
                // both Any and the loop below.
                var validateProcNoSer = deviceTemplate.GetTemplateUsers().OfType<Enclosure>()
                    .SelectMany(enc => enc.ObservableProcessors.Where(processor => processor.SerialNumberState == SerialNumberState.NotProgrammed));
                if (!isDeleteFromProject)
                {
                    // A floor-level delete narrows the check to processors found, by id, under the
                    // selected floor's domain object.
                    validateProcNoSer = validateProcNoSer.Where(processor => this.SelectedFloor.AssociatedDomainObject.GetAllProcessors().Any(proc => proc.Id == processor.Id));
                }
                if (validateProcNoSer.Any())
                {
                    var sb = new StringBuilder();

                    foreach (var proc in validateProcNoSer)
                    {
                        string location = proc.Path.FullPathWithoutRootAreaWithAngleSeparator;


                        if (!isDeleteFromProject)
                        {
                            var floorLocation = ((Area)SelectedFloor.AssociatedDomainObject).Path.FullPathWithoutRootAreaWithAngleSeparator;
                            // Drops the floor's own path plus three further characters, so the
                            // listed locations are relative to the floor; a floor path of 10
                            // characters, for example, removes the first 13.
                            location = location.Substring(floorLocation.Length + 3);
                        }

                        sb.AppendLine(location);

                    }
                    // The error names the project or the floor as the scope, the model number, and
                    // the blocking processor paths, one per line.
                    this.MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.MSG_CANNOT_DELETE_TEMPLATE, isDeleteFromProject ? Belridor.Gulliver.DomainObjects.Project.Fetch().Name : SelectedFloor.Name, deviceTemplate.ModelNumber, sb));
                    return false;
                }
                string messageI18N;
                CustomDialogResults result;
                // A floor delete asks Delete or Cancel, and a project delete asks Delete All or
                // Cancel; in both cases only a Delete result counts as confirmation.
                if (!isDeleteFromProject)
                {
                    messageI18N = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Confirm_Delete_Template, deviceTemplate.ModelNumber, this.SelectedFloor.Name);

                    result = this.MessageDialogService.ShowDeleteCancel(messageI18N, CustomDialogProminentButton.None);
                }
                else
                {
                    messageI18N = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Confirm_Delete_Template_From_Project, deviceTemplate.ModelNumber);

                    result = MessageDialogService.ShowDeleteAllCancel(messageI18N, CustomDialogProminentButton.None);
                }

                success = result == CustomDialogResults.Delete;

                // ccx
                if (success)
                {
                    if (deviceTemplate.GetTemplateUsers().OfType<Enclosure>().Any(enc => enc.HasActivatedCcxDeviceAssigned()))
                    {
                        // Cancel is the prominent button, and only Continue keeps the deletion
                        // going.
                        success = this.MessageDialogService.ShowContinueCancel(languageManager.GetString(I18NStringKey.MSG_CONFIRM_WHEN_TEMPLATE_USER_HAS_ACTIVIATED_LICENSE, null), languageManager.GetString(I18NStringKey.title_Device_Warning), CustomDialogProminentButton.Cancel, CustomDialogIcons.Warning) == CustomDialogResults.Continue;
                    }
                }

                // display warning dialog when removing an Device from Enclosure in Equipment locations window.
                // the deletion is the Module Removal case.
                if (success)
                {
                    // The null-conditional with == true treats a null enclosure device as not
                    // matching.
                    if (deviceTemplate.GetTemplateUsers().OfType<Enclosure>().Any(enc => enc.ObservableEnclosureDevices.Any(en => en?.EnclosureDeviceType.IsEsnEcoDevice() == true)))
                    {
                        DialogHandle dialog = PrepareDialog(QuantumResiDialogTypes.DeleteModuleConfirmationPopupView.ToString());
                        bool dialogResult = false;
                        // The callback stores the popup's answer in dialogResult, which is read
                        // after the modal returns; if the popup never calls it, dialogResult stays
                        // false and the deletion is cancelled.
                        UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(QuantumResiUIContext.EquipmentLocations, QuantumResiUICommunicationType.OpenDeleteModuleConfirmationPopup, new Action<bool>(canDeleteEnclosure =>
                        {
                            dialogResult = canDeleteEnclosure;
                        }));
                        EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
                        // The modal show blocks until the popup closes, so dialogResult is final
                        // when it is read on the next line.
                        this.ShowViewAsModalDialog(dialog, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.empty_error_description), false);
                        success = dialogResult;
                    }
                }
            }
            return success;
        }

        private void DeleteFromFloorPlan(object parameter)
        {
            DeviceTemplateReadOnly template = (DeviceTemplateReadOnly)parameter;
            // Making the passed template the selection first means SelectedTemplate.ModelInfo
            // below refers to that same template.
            SelectedTemplate = template;

            if (CheckIfCanBeDeleted(template, false))
            {
                try
                {
                    // Captured before the deletion so UpdateDeviceWarning still receives the model
                    // info once the users are gone.
                    var modelInfo = SelectedTemplate.ModelInfo;

                    // Connections are gathered and links detached before the users are deleted,
                    // while the users still expose their connectables.
                    List<IConnection> connectionsToRefresh = GetConnectedConnectionsAndDisconnectIfRequired(template);
                    template.GetAssociatedTemplateUsers(FloorPlanViewCommonData.GetInstance().SelectedFloor).ToList()
                           .ForEach
                             (
                                tu =>
                                {
                                    if (tu is ControlStationDevice)
                                    {
                                        var del_csd = tu as ControlStationDevice;
                                        // The parent station is captured before the device is
                                        // deleted so it can be checked afterwards.
                                        var ownerContrStation = ((DomainObjectBase)del_csd).BelridorParent as ControlStation;

                                        tu.Delete();


                                        // The station is removed only once its last device is
                                        // gone; a station with two devices, only one of this
                                        // template, stays.
                                        if (ownerContrStation.GetControlStationDevices().Count == 0)
                                        {
                                            ((DomainObjectBase)ownerContrStation).Delete();
                                        }
                                    }
                                    else
                                    {
                                        tu.Delete();
                                    }
                                }
                            );

                    // Runs after the deletion, so reloaded connections no longer include the
                    // removed users.
                    RefreshConnections(connectionsToRefresh);
                    CommonActionHandler.UpdateDeviceWarning(modelInfo, null);
                }
                catch (Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException ex)
                {
                    // A business-rule pre-validation failure is shown as an error dialog instead
                    // of propagating.
                    this.MessageDialogService.ShowError(ex.Message);
                }
            }
        }

        private void DeleteFromProject(object parameter)
        {
            DeviceTemplateReadOnly template = (DeviceTemplateReadOnly)parameter;
            SelectedTemplate = template;

            if (CheckIfCanBeDeleted(template, true))
            {
                try
                {

                    var modelInfo = SelectedTemplate.ModelInfo;
                    List<IConnection> connectionsToRefresh = GetConnectedConnectionsAndDisconnectIfRequired(template);

                    // Deletes the template itself rather than each user on the floor, which
                    // removes it from the whole project.
                    template.Delete();
                    RefreshConnections(connectionsToRefresh);
                    CommonActionHandler.UpdateDeviceWarning(modelInfo, null);
                }
                catch (Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException ex)
                {
                    this.MessageDialogService.ShowError(ex.Message);
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns the template shared by every selected canvas item, or null. Template users count
        /// with their own template, and a control station counts when all its devices share one.
        /// Any other item, or a second template, gives null, and an empty selection also gives
        /// null. For example, two devices of template A plus a station whose devices all use A
        /// return A.
        /// </summary>
        public ProjectDomainObjectBase GetDeviceShapeTemplate()
        {
            ProjectDomainObjectBase selectedDeviceShape = null;
            DeviceTemplateReadOnly template = null;
            var isAllSelectedItemsBelridorModels = true;

            if (FloorPlanCanvas != null)
            {
                foreach (var selectedItem in FloorPlanRenderer.Instance.GetSelectedGraphicalItems(FloorPlanCanvas))
                {
                    if (selectedItem is IGraphicalDomainObject graphicalDomainObject)
                    {
                        var associatedDomainObject = graphicalDomainObject.GetAssociatedDomainObject();

                        if (template == null)
                        {
                            if (associatedDomainObject is IDeviceTemplateUser iDeviceTemplateUser)
                            {
                                template = iDeviceTemplateUser.AssociatedTemplate;
                                continue;
                            }

                            if (associatedDomainObject is ControlStation controlStation)
                            {
                                // A station whose devices use more than one template ends the
                                // search, and the method returns null.
                                if (controlStation.ObservableControlStationDevices.Count > 0)
                                {
                                    template = controlStation.ObservableControlStationDevices[0].AssociatedTemplate;

                                    // The copy gives the lambda a fixed value to compare each
                                    // device's template against.
                                    var temp = template;
                                    var isTemplateInvalid = controlStation.ObservableControlStationDevices.Any(device =>
                                    {
                                        return device.AssociatedTemplate != temp;
                                    });

                                    if (isTemplateInvalid)
                                    {
                                        template = null;
                                        isAllSelectedItemsBelridorModels = false;
                                        break;
                                    }
                                }

                                continue;
                            }

                            isAllSelectedItemsBelridorModels = false;
                            break;
                        }
                        else
                        {
                            if (associatedDomainObject is ControlStation controlStation)
                            {
                                // Once a template is known, a station matches only when all its
                                // devices use it; a station with no devices also matches, because
                                // All is true for an empty sequence.
                                if (controlStation.ObservableControlStationDevices.All(csd => csd.AssociatedTemplate == template))
                                    continue;
                            }
                            if (associatedDomainObject is IDeviceTemplateUser deviceTemplateUser)
                            {
                                if (deviceTemplateUser.AssociatedTemplate == template)
                                    continue;
                            }

                            isAllSelectedItemsBelridorModels = false;
                            break;
                        }
                    }
                    else
                    {
                        // A selected item that is not a graphical domain object ends the search,
                        // and the method returns null.
                        isAllSelectedItemsBelridorModels = false;
                        break;
                    }
                }

                if (isAllSelectedItemsBelridorModels)
                {
                    selectedDeviceShape = template;
                }
            }

            return selectedDeviceShape;
        }

    }
}
