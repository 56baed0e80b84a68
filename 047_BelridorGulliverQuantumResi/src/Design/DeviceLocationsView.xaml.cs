/*
 * Code-behind for the device locations screen. The constructor runs in a fixed order: it stores
 * the UI context and merges the design resource dictionary, adds the placement cursors to the
 * control's resources, builds the XAML tree, and then subscribes to bring-into-view messages.
 * Handlers that fire when focus leaves an edited row run the view model's
 * UpdateDeviceLocationCommand with that row's ControlStationModelView. Keyboard handlers toggle
 * the listing expander and expand or collapse tree items with the arrow keys. Loaded handlers
 * record each station list box and the last text box so that Dispose can release them.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.RealisticControls;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using StretchingTreeView = Belridor.Gulliver.QuantumResi.Common.StretchingTreeView;
using StretchingTreeViewItem = Belridor.Gulliver.QuantumResi.Common.StretchingTreeViewItem;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class DeviceLocationsView : UserControl, IView, IUIContextAware, IDisposable
    {
        public DeviceLocationsView(UIContext uiContext)
        {
            // UIContext must be set before InitializeComponent, because its setter puts the
            // context and Design/Resources.xaml into Resources. XAML lookups of those keys while
            // the tree is built can then find them.
            UIContext = uiContext;
            // Cursors are added before the XAML is loaded for the same reason. A cursor file
            // missing from the assembly is skipped, so its key never exists.
            LoadResource();
            InitializeComponent();
            ConfigureEventSubscriptions();
        }

        /// <summary>
        /// Only messages whose UIContext is Design reach BringNodeIntoView. The type passed is the
        /// QuantumResi bring-new-item value cast to the shared UICommunicationType enum.
        /// </summary>
        private void ConfigureEventSubscriptions()
        {
            ServiceLocator.Instance.GetEventMessenger().SubscribeToUICommunicationEvent(
                this, BringNodeIntoView, (UICommunicationType)QuantumResiUICommunicationType.BringNewItemIntoView,
                args => args.UIContext == UIContext.Design, true);
        }

        /// <summary>
        /// Holds only the most recently loaded text box, and Dispose unhooks Loaded from this one
        /// alone.
        /// </summary>
        TextBox? lastOpendTextBox;

        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            lastOpendTextBox = sender as TextBox;
            UtilityFunctions.FocusTextBoxWithSelection(lastOpendTextBox);
        }

        /// <summary>
        /// Each station list box that has raised Loaded, kept once apiece so Dispose can unhook it
        /// and call OnDispose on it.
        /// </summary>
        List<RealisticControlStationListBox> devicesImagesListboxList = new List<RealisticControlStationListBox>();
        private void DevicesImagesListBox_loaded(object sender, RoutedEventArgs e)
        {
            RealisticControlStationListBox? item = sender as RealisticControlStationListBox;
            // Loaded can fire again when an element re-enters the visual tree, so the Contains
            // check keeps the list free of duplicates.
            if (item != null && !devicesImagesListboxList.Contains(item))
            {
                devicesImagesListboxList.Add(item);
            }
        }

        /// <summary>
        /// Saves a row only when keyboard focus leaves the grid entirely. The property also changes
        /// as focus enters, and moving between controls inside the grid leaves
        /// IsKeyboardFocusWithin true, so neither case triggers the update.
        /// </summary>
        private void Grid_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is Grid)
            {
                Grid? grid = sender as Grid;
                if (!grid.IsKeyboardFocusWithin)
                {
                    // Only rows bound to a ControlStationModelView are saved; any other data
                    // context is ignored.
                    if (grid.DataContext is Belridor.Gulliver.ModelViews.ControlStationModelView)
                    {
                        (this.DataContext as DeviceLocationsViewModel).UpdateDeviceLocationCommand.Execute(grid.DataContext);
                    }
                }
            }
        }

        private void DeviceLocationsExpanderTextBlock_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter, Space and F2 each flip the expander, so pressing one of them twice restores
            // the original state.
            if (e.Key == Key.Enter || e.Key == Key.Space || e.Key == Key.F2)
            {
                DeviceLocationListingContainer.IsExpanded = !DeviceLocationListingContainer.IsExpanded;
            }
        }

        public UIContext UIContext
        {
            // Reads back the value the setter stored under the "UIContext" key; if that entry is
            // not a UIContext, the as-cast yields null.
            get { return Resources["UIContext"] as UIContext; }
            private set
            {
                Resources["UIContext"] = value;
                // Each assignment also loads Design/Resources.xaml and appends it to
                // MergedDictionaries. The setter is private and only the constructor calls it, so
                // the dictionary is merged once per view.
                var resourceDic = Application.LoadComponent(new Uri("Design/Resources.xaml", UriKind.Relative)) as ResourceDictionary;
                Resources.MergedDictionaries.Add(resourceDic);
            }
        }

        /// <summary>
        /// Each block reads one .cur file embedded in the entry assembly, builds a Cursor from it
        /// and adds it under its own resource key. Callers must use these keys, and several differ
        /// from their file names: CC-1BRLIR.cur, for example, is stored as
        /// EcoSystem1BRLSensorCursor. Resources.Add throws on a duplicate key, so this must run
        /// only once per view instance.
        /// </summary>
        private void LoadResource()
        {
            using (Stream UngroupIconStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.LoadiconCursor.cur"))
            {
                if (UngroupIconStream != null)
                {
                    Cursor LoadIconCursor = new Cursor(UngroupIconStream);
                    Resources.Add("LoadIconCursor", LoadIconCursor);
                    UngroupIconStream.Close();
                    UngroupIconStream.Dispose();
                }
            }

            using (Stream UngroupIconStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.ShadeIconCursor.cur"))
            {
                if (UngroupIconStream != null)
                {
                    Cursor ShadeIconCursor = new Cursor(UngroupIconStream);
                    Resources.Add("ShadeIconCursor", ShadeIconCursor);
                    UngroupIconStream.Close();
                    UngroupIconStream.Dispose();
                }
            }

            using (Stream UngroupIconStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.SensorIconCursor.cur"))
            {
                if (UngroupIconStream != null)
                {
                    Cursor SensorIconCursor = new Cursor(UngroupIconStream);
                    Resources.Add("SensorIconCursor", SensorIconCursor);
                    UngroupIconStream.Close();
                    UngroupIconStream.Dispose();
                }
            }
            using (Stream UngroupIconStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.SeeTempCursor.cur"))
            {
                if (UngroupIconStream != null)
                {
                    Cursor SeeTempCursor = new Cursor(UngroupIconStream);
                    Resources.Add("SeeTempCursor", SeeTempCursor);
                    UngroupIconStream.Close();
                    UngroupIconStream.Dispose();
                }
            }
            using (Stream UngroupIconStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.TemperatureSensorCursor.cur"))
            {
                if (UngroupIconStream != null)
                {
                    Cursor tempCursor = new Cursor(UngroupIconStream);
                    Resources.Add("TemperatureSensorCursor", tempCursor);
                    UngroupIconStream.Close();
                    UngroupIconStream.Dispose();
                }
            }

            using (Stream UngroupIconStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.SensorIconLOSCDT.cur"))
            {
                if (UngroupIconStream != null)
                {
                    Cursor SensorIconCursor = new Cursor(UngroupIconStream);
                    Resources.Add("SensorIconLOSCDT", SensorIconCursor);
                    UngroupIconStream.Close();
                    UngroupIconStream.Dispose();
                }
            }

            using (Stream UngroupIconStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.SensorIconLOSCIR.cur"))
            {
                if (UngroupIconStream != null)
                {
                    Cursor SensorIconCursor = new Cursor(UngroupIconStream);
                    Resources.Add("SensorIconLOSCIR", SensorIconCursor);
                    UngroupIconStream.Close();
                    UngroupIconStream.Dispose();
                }
            }

            using (Stream UngroupIconStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.SensorIconLOSCUS.cur"))
            {
                if (UngroupIconStream != null)
                {
                    Cursor SensorIconCursor = new Cursor(UngroupIconStream);
                    Resources.Add("SensorIconLOSCUS", SensorIconCursor);
                    UngroupIconStream.Close();
                    UngroupIconStream.Dispose();
                }
            }
            using (Stream UngroupIconStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.SensorIconLOSWDT.cur"))
            {
                if (UngroupIconStream != null)
                {
                    Cursor SensorIconCursor = new Cursor(UngroupIconStream);
                    Resources.Add("SensorIconLOSWDT", SensorIconCursor);
                    UngroupIconStream.Close();
                    UngroupIconStream.Dispose();
                }
            }
            using (Stream UngroupIconStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.SensorIconLOSWIR.cur"))
            {
                if (UngroupIconStream != null)
                {
                    Cursor SensorIconCursor = new Cursor(UngroupIconStream);
                    Resources.Add("SensorIconLOSWIR", SensorIconCursor);
                    UngroupIconStream.Close();
                    UngroupIconStream.Dispose();
                }
            }
            using (Stream UngroupIconStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.WirelessCeilingMountedOccSensor.cur"))
            {
                if (UngroupIconStream != null)
                {
                    Cursor WirelessCeilingMountedOccSensor = new Cursor(UngroupIconStream);
                    Resources.Add("WirelessCeilingMountedOccSensor", WirelessCeilingMountedOccSensor);
                    UngroupIconStream.Close();
                    UngroupIconStream.Dispose();
                }
            }
            using (Stream UngroupIconStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.WirelessWallMountOccSensor.cur"))
            {
                if (UngroupIconStream != null)
                {
                    Cursor WirelessWallMountOccSensor = new Cursor(UngroupIconStream);
                    Resources.Add("WirelessWallMountOccSensor", WirelessWallMountOccSensor);
                    UngroupIconStream.Close();
                    UngroupIconStream.Dispose();
                }
            }

            using (Stream UngroupIconStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.DaylightSensorCursor.cur"))
            {
                if (UngroupIconStream != null)
                {
                    Cursor DaylightSensorCursor = new Cursor(UngroupIconStream);
                    Resources.Add("DaylightSensorCursor", DaylightSensorCursor);
                    UngroupIconStream.Close();
                    UngroupIconStream.Dispose();
                }
            }

            using (Stream UngroupIconStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.WiredPartitionSensorCursor.cur"))
            {
                if (UngroupIconStream != null)
                {
                    Cursor WiredPartitionSensorCursor = new Cursor(UngroupIconStream);
                    Resources.Add("WiredPartitionSensorCursor", WiredPartitionSensorCursor);
                    UngroupIconStream.Close();
                    UngroupIconStream.Dispose();
                }
            }
            using (Stream UngroupIconStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.IRSensorCursor.cur"))
            {
                if (UngroupIconStream != null)
                {
                    Cursor IRSensorCursor = new Cursor(UngroupIconStream);
                    Resources.Add("IRSensorCursor", IRSensorCursor);
                    UngroupIconStream.Close();
                    UngroupIconStream.Dispose();
                }
            }

            // The cursor from MRF2-3BRL.cur is stored under the key PicoSensorCursor.
            using (Stream UngroupIconStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.MRF2-3BRL.cur"))
            {
                if (UngroupIconStream != null)
                {
                    Cursor PicoSensorCursor = new Cursor(UngroupIconStream);
                    Resources.Add("PicoSensorCursor", PicoSensorCursor);
                    UngroupIconStream.Close();
                    UngroupIconStream.Dispose();
                }
            }

            using (Stream UngroupIconStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.CC-1BRLIR.cur"))
            {
                if (UngroupIconStream != null)
                {
                    Cursor PicoSensorCursor = new Cursor(UngroupIconStream);
                    Resources.Add("EcoSystem1BRLSensorCursor", PicoSensorCursor);
                    UngroupIconStream.Close();
                    UngroupIconStream.Dispose();
                }
            }

            using (Stream UngroupIconStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.CC-4BRLIR.cur"))
            {
                if (UngroupIconStream != null)
                {
                    Cursor PicoSensorCursor = new Cursor(UngroupIconStream);
                    Resources.Add("EcoSystem4BRLSensorCursor", PicoSensorCursor);
                    UngroupIconStream.Close();
                    UngroupIconStream.Dispose();
                }
            }

            using (Stream DaylightIRSensorStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.DaylightIRSensor.cur"))
            {
                if (DaylightIRSensorStream != null)
                {
                    Cursor IRSensorCursor = new Cursor(DaylightIRSensorStream);
                    Resources.Add("DaylightIRSensor", IRSensorCursor);
                    DaylightIRSensorStream.Close();
                    DaylightIRSensorStream.Dispose();
                }
            }

            // This cursor is stored under the key EmergencyLightiningSensorStream, which is the
            // stream variable's name, not a name ending in Cursor.
            using (Stream EmergencyLightiningSensorStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.EmergencyLightiningCursor.cur"))
            {
                if (EmergencyLightiningSensorStream != null)
                {
                    Cursor EmergencyLightiningSensorCursor = new Cursor(EmergencyLightiningSensorStream);
                    Resources.Add("EmergencyLightiningSensorStream", EmergencyLightiningSensorCursor);
                    EmergencyLightiningSensorStream.Close();
                    EmergencyLightiningSensorStream.Dispose();
                }
            }
        }

        /// <summary>
        /// Handles the bring-new-item message. args.Data is passed as an index to the extended
        /// virtualizing panel found inside DeviceLocationsList; if that panel is not yet in the
        /// visual tree, the message is dropped.
        /// </summary>
        private void BringNodeIntoView(UIEventArgs args)
        {
            ExtendedVirtualizingStackPanel? panel = UtilityFunctions.FindVisualElementInVisualTree<ExtendedVirtualizingStackPanel>(DeviceLocationsList);
            if (panel != null)
            {
                // Unboxing throws InvalidCastException if Data holds anything other than a boxed
                // int.
                int nodeIndent = (int)args.Data;
                panel.BringIntoView(nodeIndent, DeviceLocationsList);
            }
        }

        /// <summary>
        /// After the key is released, Right expands and Left collapses the focused tree item, which
        /// is then scrolled into view. Keys raised from any other source are ignored.
        /// </summary>
        private void DeviceLocationsTree_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.OriginalSource is StretchingTreeViewItem)
            {
                if (e.Key == Key.Right || e.Key == Key.Left)
                {
                    StretchingTreeViewItem? item = null;
                    if (e.OriginalSource is StretchingTreeViewItem)
                    {
                        item = e.OriginalSource as StretchingTreeViewItem;
                    }
                    else if (sender != null && sender is StretchingTreeView)
                    {
                        item = (sender as StretchingTreeView).ItemContainerGenerator.ContainerFromItem((sender as StretchingTreeView).SelectedItem) as StretchingTreeViewItem;
                    }

                    // Only a selected item changes, so focus on an unselected container does
                    // nothing.
                    if (item != null && item.IsSelected)
                    {
                        // Left on an expanded, selected item sets IsExpanded to false, and Right
                        // on a collapsed one sets it to true. Repeating either key leaves the
                        // state as it is.
                        item.IsExpanded = (e.Key == Key.Right) ? true : false;
                        item.BringIntoView();
                    }
                }
            }
        }

        /// <summary>
        /// SelectionChanged is a bubbling routed event, so selection changes in list boxes or combo
        /// boxes inside a tab also reach here. Marking those handled stops them from travelling
        /// further up, while the TabControl's own changes pass on.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(e.OriginalSource is TabControl))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Whenever a tab item loads, its enclosing TabControl is switched back to the first tab,
        /// so the content starts on tab 0 rather than the last tab shown.
        /// </summary>
        private void TabItem_Loaded(object sender, RoutedEventArgs e)
        {
            TabItem tabItem = sender as TabItem;
            if (tabItem != null)
            {
                TabControl? selectedTabControl = Utilities.GetParentDependencyObject<TabControl>(tabItem);
                if (selectedTabControl != null)
                {
                    selectedTabControl.SelectedIndex = 0;
                }
            }
        }

        private void Popup_Opened(object sender, EventArgs e)
        {
            // A sender that is not a Popup makes this cast throw.
            Popup popup = (Popup)sender;
            // Focus on child control to enable arrow keys scrolling
            if (popup.Child != null)
            { popup.Child.Focus(); }
        }

        #region IDisposable

        /// <summary>
        /// Once set, later Dispose calls skip the teardown, including the list that was already set
        /// to null.
        /// </summary>
        bool disposed = false;

        /// <summary>
        /// Dispose(true) releases the tracked controls, and SuppressFinalize tells the garbage
        /// collector that no finalizer work remains.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // DeviceLocationsList is torn down first. Then each tracked list box loses its
                    // Loaded handler before its own OnDispose runs.
                    DeviceLocationsList.OnDispose();
                    foreach (RealisticControlStationListBox deviceImage in devicesImagesListboxList)
                    {
                        deviceImage.Loaded -= DevicesImagesListBox_loaded;
                        deviceImage.OnDispose();
                    }
                    devicesImagesListboxList.Clear();
                    // The list is null from here on, so DevicesImagesListBox_loaded must not run
                    // after Dispose.
                    devicesImagesListboxList = null;
                    if (lastOpendTextBox != null)
                    {
                        lastOpendTextBox.Loaded -= TextBox_Loaded;
                        lastOpendTextBox = null;
                    }
                }
            }
            // Set whether or not disposing is true, so a later Dispose(true) does nothing.
            disposed = true;
        }
        #endregion IDisposable

        /// <summary>
        /// LostFocus bubbles up from the grid's child controls. Checking IsKeyboardFocusWithin
        /// makes it act only once focus has left the grid, running the same save as
        /// Grid_IsKeyboardFocusWithinChanged.
        /// </summary>
        private void EditableControl_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is Grid)
            {
                Grid? grid = sender as Grid;
                if (!grid.IsKeyboardFocusWithin)
                {
                    if (grid.DataContext is Belridor.Gulliver.ModelViews.ControlStationModelView)
                    {
                        (this.DataContext as DeviceLocationsViewModel).UpdateDeviceLocationCommand.Execute(grid.DataContext);
                    }
                }
            }
        }
    }
}
