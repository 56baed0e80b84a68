/*
 * Code-behind for a view that lists equipment enclosures in a tree and passes gestures from
 * realistic panel images on to the EquipmentLocationsViewModel held in DataContext. The
 * constructor stores the UIContext, which merges the Design resource dictionary, then loads the
 * placement cursors into Resources, builds the markup, and subscribes to tree item changes and to
 * design-action events. The cached design action later decides whether a newly added enclosure is
 * scrolled into view. Panel events carry a device position as a string or as a Button Tag, which
 * the handlers parse before calling the view model. The right-click handler also shows, hides,
 * enables or disables context-menu items according to the view model's tri-state availability.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.QuantumResi.Common;
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.CoreInfrastructure;
using System.IO;
using System.Reflection;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// This class corresponds to the Code-Behind for EquipmentLocationView.xaml.
    /// </summary>
    public partial class EquipmentLocationsView : UserControl, IView, IUIContextAware, IDisposable
    {
        /// <summary>
        /// Most recent text box whose Loaded event fired; each load overwrites it, so Dispose
        /// detaches only that one.
        /// </summary>
        private TextBox lastOpendTextBox;
        /// <summary>
        /// Latest design action from ActionSelectorChangedEvent; it stays at default(DesignAction)
        /// until the first event arrives, because events published before the subscription in the
        /// constructor are not received.
        /// </summary>
        private DesignAction selectedDesignAction;

        public EquipmentLocationsView(UIContext uiContext) :
           base()
        {
            // Runs first, so the merged Design dictionary and then the cursors added by
            // LoadResource are already in Resources when InitializeComponent loads the markup.
            UIContext = uiContext;

            LoadResource();
            this.InitializeComponent();

            // Lets an enclosure added while equipment is being defined be scrolled into view.
            EquipmentLocationsList.ItemContainerGenerator.ItemsChanged += ItemContainerGenerator_ItemsChanged;

            // The handler only caches the action; ItemContainerGenerator_ItemsChanged reads it.
            ServiceLocator.Instance.GetEventMessenger().SubscribeToEvent<ActionSelectorChangedEvent<DesignAction>, UIEventArgs<DesignAction>>(this, OnDesignActionChanged);

            // An assignment or unassignment that this screen's view model reports changes the switch legs the list's
            // filter reads (an EMI filter BALSW enclosure is listed only while its first device has none), so the
            // filter is applied again.
            ServiceLocator.Instance.GetEventMessenger().SubscribeToUICommunicationEvent(this, RefreshVisibleDeviceGroupLocations, QuantumResiUICommunicationType.ItemAssignedSuccessfully, args => args.UIContext == UIContext);
            ServiceLocator.Instance.GetEventMessenger().SubscribeToUICommunicationEvent(this, RefreshVisibleDeviceGroupLocations, QuantumResiUICommunicationType.ItemUnassignedSuccessfully, args => args.UIContext == UIContext);
        }
        private void DataGridRowSelected(object sender, RoutedEventArgs e)
        {
            // Does nothing when the sender is not a DataGridRow.
            DataGridRow row = sender as DataGridRow;
            if (row != null)
            {
                row.BringIntoView();
            }
        }
        /// <summary>
        /// The list shows only the enclosures EquipmentLocationsUtility accepts; DeviceGroupLocations keeps every
        /// enclosure at its collection index.
        /// </summary>
        private void VisibleDeviceGroupLocations_Filter(object sender, FilterEventArgs e)
        {
            e.Accepted = e.Item is EnclosureModelView enclosure && enclosure.IsEnclosureVisibleOnEquipmentLocations();
        }
        private void RefreshVisibleDeviceGroupLocations(UICommunicationEventArgs eventArgs)
        {
            (Resources["VisibleDeviceGroupLocations"] as CollectionViewSource)?.View?.Refresh();
        }
        private void OnDesignActionChanged(UIEventArgs<DesignAction> eventArgs)
        {
            selectedDesignAction = eventArgs.Data;
        }       

        #region Load the necessary resource resource dictionary

        /// <summary>
        /// Gets and sets the UIContext Object.
        /// </summary>
        public UIContext UIContext
        {
            get
            {
                // Returns null when the key is missing or holds a different type.
                return Resources["UIContext"] as UIContext;
            }

            private set
            {
                // Stored under the same key the getter reads back.
                Resources["UIContext"] = value;

                // While unfortunate, put Design Resource Dictionary in the View due to immature MVVM support for Common/Design
                // Design resources have knowledge of View-Models, which per common design goals, Common resources shouldn't have.
                const string Resource = "Design/Resources.xaml";
                // The cast gives null if the loaded component is not a ResourceDictionary; each
                // call to this setter merges the dictionary again, and the constructor calls it
                // once.
                ResourceDictionary rd = Application.LoadComponent(new Uri(Resource, UriKind.Relative)) as ResourceDictionary;

                Resources.MergedDictionaries.Add(rd);
            }
        }


        private void EditableControlTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Kept so that Dispose can detach Loaded from it; a sender that is not a TextBox gives
            // null.
            lastOpendTextBox = sender as TextBox;
            UtilityFunctions.FocusTextBoxWithSelection(lastOpendTextBox);
        }

        #endregion

        #region Event Handlers
             

        private void EquipmentLocationsExpanderTextBlock_KeyDown(object sender, KeyEventArgs e)
        {
            // Space, Enter and F2 toggle the expander from its header; other keys are ignored, and
            // the event is never marked handled, so it keeps bubbling.
            if (e.Key == Key.Space || e.Key == Key.Enter || e.Key == Key.F2)
            {
                EquipmentLocationListingContainer.IsExpanded = !EquipmentLocationListingContainer.IsExpanded;
            }
        }

        /// <summary>
        /// To fire selection changed only if an item from Tabcontrol is selected
        /// This prevents the update of binding source in TwoWay Binding with TabItems
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // OriginalSource is the selector that actually changed, so changes bubbling up from a
            // nested ComboBox or list stop here, while the TabControl's own change passes on.
            if (!(e.OriginalSource is TabControl))
            {
                e.Handled = true;
            }
        }



        #endregion


        /// <summary>
        /// Each block reads one embedded .cur file from the entry assembly, builds a Cursor, stores
        /// it in Resources under a key and closes the stream. A missing resource gives a null
        /// stream and that key is simply never added. Resources.Add throws ArgumentException on a
        /// key that already exists, so running this a second time on the same view would throw.
        /// </summary>
        private void LoadResource()
        {

            Stream LoadIconCursorStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.LoadiconCursor.cur");
            if (LoadIconCursorStream != null)
            {
                Cursor LoadIconCursor = new Cursor(LoadIconCursorStream);
                Resources.Add("LoadIconCursor", LoadIconCursor);
                LoadIconCursorStream.Close();
                LoadIconCursorStream.Dispose();
            }
            Stream ShadeIconCursorStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.ShadeIconCursor.cur");
            if (ShadeIconCursorStream != null)
            {
                Cursor ShadeIconCursor = new Cursor(ShadeIconCursorStream);
                Resources.Add("ShadeIconCursor", ShadeIconCursor);
                ShadeIconCursorStream.Close();
                ShadeIconCursorStream.Dispose();
            }
            Stream SensorIconCursorStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.SensorIconCursor.cur");
            if (SensorIconCursorStream != null)
            {
                Cursor SensorIconCursor = new Cursor(SensorIconCursorStream);
                Resources.Add("SensorIconCursor", SensorIconCursor);
                SensorIconCursorStream.Close();
                SensorIconCursorStream.Dispose();
            }

            Stream SeeTempIconCursorStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.SeeTempCursor.cur");
            if (SeeTempIconCursorStream != null)
            {
                Cursor SeeTempIconCursor = new Cursor(SeeTempIconCursorStream);
                Resources.Add("SeeTempCursor", SeeTempIconCursor);
                SeeTempIconCursorStream.Close();
                SeeTempIconCursorStream.Dispose();
            }

            Stream TemperatureSensorCursorStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.TemperatureSensorCursor.cur");
            if (TemperatureSensorCursorStream != null)
            {
                Cursor TemperatureSensorIconCursor = new Cursor(TemperatureSensorCursorStream);
                Resources.Add("TemperatureSensorCursor", TemperatureSensorIconCursor);
                TemperatureSensorCursorStream.Close();
                TemperatureSensorCursorStream.Dispose();
            }

            Stream SensorIconLOSCDTStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.SensorIconLOSCDT.cur");
            if (SensorIconLOSCDTStream != null)
            {
                Cursor SensorIconLOSCDT = new Cursor(SensorIconLOSCDTStream);
                Resources.Add("SensorIconLOSCDT", SensorIconLOSCDT);
                SensorIconLOSCDTStream.Close();
                SensorIconLOSCDTStream.Dispose();
            }

            Stream SensorIconLOSCIRStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.SensorIconLOSCIR.cur");
            if (SensorIconLOSCIRStream != null)
            {
                Cursor SensorIconLOSCIR = new Cursor(SensorIconLOSCIRStream);
                Resources.Add("SensorIconLOSCIR", SensorIconLOSCIR);
                SensorIconLOSCIRStream.Close();
                SensorIconLOSCIRStream.Dispose();
            }

            Stream SensorIconLOSCUSStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.SensorIconLOSCUS.cur");
            if (SensorIconLOSCUSStream != null)
            {
                Cursor SensorIconLOSCUS = new Cursor(SensorIconLOSCUSStream);
                Resources.Add("SensorIconLOSCUS", SensorIconLOSCUS);
                SensorIconLOSCUSStream.Close();
                SensorIconLOSCUSStream.Dispose();
            }

            Stream SensorIconLOSWDTStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.SensorIconLOSWDT.cur");
            if (SensorIconLOSWDTStream != null)
            {
                Cursor SensorIconLOSWDT = new Cursor(SensorIconLOSWDTStream);
                Resources.Add("SensorIconLOSWDT", SensorIconLOSWDT);
                SensorIconLOSWDTStream.Close();
                SensorIconLOSWDTStream.Dispose();
            }

            Stream SensorIconLOSWIRStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.SensorIconLOSWIR.cur");
            if (SensorIconLOSWIRStream != null)
            {
                Cursor SensorIconLOSWIR = new Cursor(SensorIconLOSWIRStream);
                Resources.Add("SensorIconLOSWIR", SensorIconLOSWIR);
                SensorIconLOSWIRStream.Close();
                SensorIconLOSWIRStream.Dispose();
            }
            Stream WirelessCeilingMountedOccSensorStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.WirelessCeilingMountedOccSensor.cur");
            if (WirelessCeilingMountedOccSensorStream != null)
            {
                Cursor WirelessCeilingMountedOccSensor = new Cursor(WirelessCeilingMountedOccSensorStream);
                Resources.Add("WirelessCeilingMountedOccSensor", WirelessCeilingMountedOccSensor);
                WirelessCeilingMountedOccSensorStream.Close();
                WirelessCeilingMountedOccSensorStream.Dispose();
            }

            Stream WirelessWallMountOccSensorStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.WirelessWallMountOccSensor.cur");
            if (WirelessWallMountOccSensorStream != null)
            {
                Cursor WirelessWallMountOccSensor = new Cursor(WirelessWallMountOccSensorStream);
                Resources.Add("WirelessWallMountOccSensor", WirelessWallMountOccSensor);
                WirelessWallMountOccSensorStream.Close();
                WirelessWallMountOccSensorStream.Dispose();
            }

            Stream DaylightSensorCursorStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.DaylightSensorCursor.cur");
            if (DaylightSensorCursorStream != null)
            {
                Cursor DaylightSensorCursor = new Cursor(DaylightSensorCursorStream);
                Resources.Add("DaylightSensorCursor", DaylightSensorCursor);
                DaylightSensorCursorStream.Close();
                DaylightSensorCursorStream.Dispose();
            }

            Stream WiredPartitionSensorCursorStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.WiredPartitionSensorCursor.cur");
            if (WiredPartitionSensorCursorStream != null)
            {
                Cursor WiredPartitionSensorCursor = new Cursor(WiredPartitionSensorCursorStream);
                Resources.Add("WiredPartitionSensorCursor", WiredPartitionSensorCursor);
                WiredPartitionSensorCursorStream.Close();
                WiredPartitionSensorCursorStream.Dispose();
            }

            Stream IRSensorCursorStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.IRSensorCursor.cur");
            if (IRSensorCursorStream != null)
            {
                Cursor IRSensorCursor = new Cursor(IRSensorCursorStream);
                Resources.Add("IRSensorCursor", IRSensorCursor);
                IRSensorCursorStream.Close();
                IRSensorCursorStream.Dispose();
            }

            // The key differs from the file name here; lookups must use the key.
            Stream PicoSensorCursorStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.MRF2-3BRL.cur");
            if (PicoSensorCursorStream != null)
            {
                Cursor PicoSensorCursor = new Cursor(PicoSensorCursorStream);
                Resources.Add("PicoSensorCursor", PicoSensorCursor);
                PicoSensorCursorStream.Close();
                PicoSensorCursorStream.Dispose();
            }

            // Key and embedded file name differ here as well.
            Stream EcoSystem1BRLSensorCursorStream =
                Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.CC-1BRLIR.cur");
            if (EcoSystem1BRLSensorCursorStream != null)
            {
                Cursor EcoSystem1BRLSensorCursor = new Cursor(EcoSystem1BRLSensorCursorStream);
                Resources.Add("EcoSystem1BRLSensorCursor", EcoSystem1BRLSensorCursor);
                EcoSystem1BRLSensorCursorStream.Close();
                EcoSystem1BRLSensorCursorStream.Dispose();
            }
            Stream EcoSystem4BRLSensorCursorStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.CC-4BRLIR.cur");
            if (EcoSystem4BRLSensorCursorStream != null)
            {
                Cursor EcoSystem4BRLSensorCursor = new Cursor(EcoSystem4BRLSensorCursorStream);
                Resources.Add("EcoSystem4BRLSensorCursor", EcoSystem4BRLSensorCursor);
                EcoSystem4BRLSensorCursorStream.Close();
                EcoSystem4BRLSensorCursorStream.Dispose();
            }
            Stream DaylightIRSensorCursorStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.DaylightIRSensor.cur");
            if (DaylightIRSensorCursorStream != null)
            {
                Cursor DaylightIRSensor = new Cursor(DaylightIRSensorCursorStream);
                Resources.Add("DaylightIRSensor", DaylightIRSensor);
                DaylightIRSensorCursorStream.Close();
                DaylightIRSensorCursorStream.Dispose();
            }
            Stream EmergencyLightiningSensorStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.EmergencyLightiningCursor.cur");
            if (EmergencyLightiningSensorStream != null)
            {
                Cursor EmergencyLightiningSensorCursor = new Cursor(EmergencyLightiningSensorStream);
                // Stored under this exact key string, which is the one lookups must use.
                Resources.Add("EmergencyLightiningSensorStream", EmergencyLightiningSensorCursor);
                EmergencyLightiningSensorStream.Close();
                EmergencyLightiningSensorStream.Dispose();
            }
        }
        private void BringNodeIntoView()
        {
            // Searches the tree view's visual tree for its ExtendedVirtualizingStackPanel; if the
            // panel has not been generated yet nothing is found and no scrolling happens.
            var stackpanel = UtilityFunctions.FindVisualElementInVisualTree<ExtendedVirtualizingStackPanel>(EquipmentLocationsList);
            if (stackpanel != null)
            {
                // Targets the last item: with 5 enclosures the index is 4. The caller checks for
                // at least one item, so the index is never -1 from there.
                int index = EquipmentLocationsList.Items.Count - 1;
                stackpanel.BringIntoView(index, EquipmentLocationsList);
            }
        }
        private void ItemContainerGenerator_ItemsChanged(object sender, ItemsChangedEventArgs e)
        {
            // Acts only while the selected design action is DefineEquipment and the list is not
            // empty.
            if (selectedDesignAction == DesignAction.DefineEquipment && EquipmentLocationsList.Items.Count > 0)
            {
                // The newest enclosure is taken to be the last item in the list.
                var enclosureView = (EnclosureModelView)EquipmentLocationsList.Items[EquipmentLocationsList.Items.Count - 1];
                // Scrolls only for an Add where the last enclosure is not an entry point, shade
                // group, LCD model or modular panel, and has at least one device whose first
                // device is not a module filler; a removal, or an enclosure with an empty device
                // collection, leaves the view where it is.
                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add && enclosureView != null && enclosureView.EnclosureType != EnclosureType.EnclosureEntryPoint && !enclosureView.EnclosureType.IsShadeGroup() && enclosureView.EnclosureType != EnclosureType.LCD_MODEL && enclosureView.DeviceModelViewCollection.Count > 0 &&
                    enclosureView.DeviceModelViewCollection[0].EnclosureDeviceInfo.EnclosureDeviceType != EnclosureDeviceType.ModuleFiller && enclosureView.EnclosureType != EnclosureType.MODULAR_PANEL)
                {
                    BringNodeIntoView();
                }
            }           
        }
        /// <summary>
        /// Dispose of view and remove resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) does all the cleanup; SuppressFinalize tells the GC not to run a
            // finalizer for this object.
            GC.SuppressFinalize(this);
        }

        private bool disposed = false;

        /// <summary>
        /// Cleanup of various DependancyProperties and Triggers
        /// </summary>
        /// <param name="disposing">true to dispose of managed code</param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeat calls do nothing.
            if (!disposed)
            {
                if (disposing)
                {
                    // Cleans this control and then, separately, the tree, before letting the tree
                    // run its own OnDispose.
                    UtilityFunctions.RemoveTriggersAndDragDropReferencesFromElementAndChildElements(this);

                    UtilityFunctions.RemoveTriggersAndDragDropReferencesFromElementAndChildElements(EquipmentLocationsList);
                    EquipmentLocationsList.OnDispose();

                    if (this.lastOpendTextBox != null)
                    {
                        // Detaches Loaded from the only text box still referenced, then drops the
                        // reference.
                        this.lastOpendTextBox.Loaded -= EditableControlTextBox_Loaded;
                        this.lastOpendTextBox = null;
                    }
                }
            }
            // Set even when disposing is false, so a later Dispose(true) then does no managed
            // cleanup.
            disposed = true;
        }      

        private void RealisticDevice_ButtonClick(object sender, RoutedEventArgs e)
        {
            // The panel packs its payload into OriginalSource as an ArrayList: element 0 is the
            // enclosure model view and element 1 is the clicked position as a string. Any other
            // payload, or one with fewer than two elements, is ignored.
            ArrayList al = e.OriginalSource as ArrayList;
            if (al != null && al.Count >= 2)
            {
                // DataContext must be an EquipmentLocationsViewModel.
                var viewModel = this.DataContext as EquipmentLocationsViewModel;
                viewModel.SelectedEnclosureModelView = al[0] as EnclosureModelView;
                // Anchors the components popup to the clicked panel before the view model acts on
                // the position.
                AvailableComponentsPopup.PlacementTarget = sender as UIElement;
                // Parses "3" as 3; uint.Parse throws for null, non-numeric or negative text.
                uint location = uint.Parse(al[1] as string);
                viewModel.EnclosurePositionClicked(location);
            }
        }

        /// <Summary>
        /// Handles delete operation from realistic programmable panel
        /// </Summary>
        private void RealisticDevice_DeviceDelete(object sender, RoutedEventArgs e)
        {
            // OriginalSource is the device position as text, parsed as an int; text that is not a
            // number throws FormatException.
            int inDevicePosition = int.Parse(e.OriginalSource as string);
            EquipmentLocationsViewModel elvm = this.DataContext as EquipmentLocationsViewModel;
            elvm.DeleteModularPanelDevice(inDevicePosition);
        }

        /// <Summary>
        /// Handles delete where programmed  operation from realistic programmable panel
        /// </Summary>
        private void RealisticDevice_DeviceWhereProgrammed(object sender, RoutedEventArgs e)
        {
            // Same position format as delete; the view model opens the where-programmed window for
            // that position.
            int inDevicePosition = int.Parse(e.OriginalSource as string);
            EquipmentLocationsViewModel elvm = this.DataContext as EquipmentLocationsViewModel;
            elvm.OpenWhereProgrammedWindow(inDevicePosition);
        }

        /// <Summary>
        /// Handles cut operation from realistic programmable panel
        /// </Summary>
        private void RealisticDevice_DeviceCut(object sender, RoutedEventArgs e)
        {
            // Same position format as delete; the view model marks the device at that position as
            // cut.
            int inDevicePosition = int.Parse(e.OriginalSource as string);
            EquipmentLocationsViewModel elvm = this.DataContext as EquipmentLocationsViewModel;
            elvm.CutModularPanelDevice(inDevicePosition);
        }

        /// <Summary>
        /// Handles Paste operation from realistic programmable panel
        /// </Summary>
        private void RealisticDevice_DevicePaste(object sender, RoutedEventArgs e)
        {
            // Parsed as a uint, as in ButtonClick, while cut, delete and where-programmed use int;
            // here a negative value throws OverflowException.
            uint location = uint.Parse(e.OriginalSource as string);
            EquipmentLocationsViewModel elvm = this.DataContext as EquipmentLocationsViewModel;
            elvm.PasteModularPanelDevice(location);
        }

        private void RealisticDevice_DeviceRightMouseButtonDown(object sender, RoutedEventArgs e)
        {
            Button devicePositionButton = e.OriginalSource as Button;
            // The position comes from the button's Tag; Convert.ToInt32 returns 0 for a null Tag.
            int inDevicePosition = System.Convert.ToInt32(devicePositionButton.Tag);
            EquipmentLocationsViewModel elvm = (EquipmentLocationsViewModel)this.DataContext;
            if (devicePositionButton != null)
            {
                // Context-menu items are read by fixed index: cut, paste, delete and
                // where-programmed at indexes 0 to 3.
                MenuItem cutContextMenu = (devicePositionButton.ContextMenu.Items[0] as MenuItem);
                MenuItem pasteContextMenu = (devicePositionButton.ContextMenu.Items[1] as MenuItem);
                MenuItem deleteContextMenu = (devicePositionButton.ContextMenu.Items[2] as MenuItem);
                MenuItem whereProgrammedContextMenu = (devicePositionButton.ContextMenu.Items[3] as MenuItem);
                // Each availability is tri-state: null hides the item, while true or false shows
                // it enabled or disabled.
                bool? cutAvailability = elvm.IsCutAvailable(inDevicePosition);
                bool? pasteAvailability = elvm.IsPasteAvailable(inDevicePosition);
                bool? deleteAvailability = elvm.IsDeleteAvailable(inDevicePosition);
                bool? whereProgrammedAvailability = elvm.IsWhereProgrammedAvailable(inDevicePosition);
                // Example: cut true, paste null, delete false and where-programmed null show the
                // menu with cut enabled, delete disabled and the other two hidden; if all four are
                // null, the whole menu is collapsed.
                if (cutAvailability != null || pasteAvailability != null || deleteAvailability != null || whereProgrammedAvailability != null)
                {
                    (devicePositionButton.ContextMenu as ContextMenu).Visibility = System.Windows.Visibility.Visible;
                    SetMenuItemState(cutContextMenu, cutAvailability);
                    SetMenuItemState(pasteContextMenu, pasteAvailability);
                    SetMenuItemState(deleteContextMenu, deleteAvailability);
                    SetMenuItemState(whereProgrammedContextMenu, whereProgrammedAvailability);
                }
                else
                {
                    (devicePositionButton.ContextMenu as ContextMenu).Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Set the menu item state
        /// </summary>
        /// <param name="menuItem">Menu Item</param>
        /// <param name="availability">Menu item availability</param>
        private void SetMenuItemState(MenuItem menuItem, bool? availability)
        {
            if (availability != null)
            {
                menuItem.Visibility = System.Windows.Visibility.Visible;
                // The null branch above guarantees a value for this cast.
                menuItem.IsEnabled = (bool)availability;
            }
            else
            {
                // IsEnabled keeps its previous value while the item is hidden.
                menuItem.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void Popup_Opened(object sender, EventArgs e)
        {
            Popup popup = (Popup)sender;
            if (popup.Child != null)
            {
                // Moves keyboard focus into the popup content; with no child, focus is left where
                // it was.
                popup.Child.Focus();
            }
        }

        /// <summary>
        /// To update the combobox for default selected value in OLEMe datagrid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = sender as ComboBox;
            if (comboBox != null)
            {
                // Acts only when the selection has been cleared (index -1) while an items source
                // exists, and restores the index of SelectedValue in ItemsSource. If that value is
                // not in the list, IndexOf returns -1 and the selection stays empty. Setting the
                // index raises SelectionChanged again, but the index is then no longer -1, so the
                // second call does nothing.
                if (comboBox.ItemsSource != null && comboBox.SelectedIndex == -1)
                {
                    comboBox.SelectedIndex = (comboBox.ItemsSource as IList).IndexOf(comboBox.SelectedValue);
                }
            }
        }
    }
}
