/*
 * Code-behind for the keypad programming report content. When its data context becomes a
 * KeypadProgrammingReportData, it takes a control station display resource and builds the selected
 * device's sensor connections into it. When that display loads, it finds the display in the visual
 * tree and selects the first button. Any other data context detaches the handler, so later data
 * context changes are no longer followed.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.CommonWpfControls.ControlStationDisplay;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;





namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Interaction logic for KeypadProgrammingReportContent.xaml
    /// </summary>
    public partial class KeypadProgrammingReportContent : UserControl
    {
        #region constructor
        public KeypadProgrammingReportContent()
        {
            InitializeComponent();
            // Subscribed after InitializeComponent, so the named elements exist before the handler
            // can run.
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(KeypadProgrammingReportContent_DataContextChanged);
        }

        private void KeypadProgrammingReportContent_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var viewDataContext = this.DataContext as KeypadProgrammingReportData;
            if (viewDataContext != null)
            {
                SetControlTemplate(viewDataContext);
            }
            else
            {
                // Removing a new delegate instance works because delegates compare by target and
                // method. From here on, the control stops reacting to data context changes.
                this.DataContextChanged -= new DependencyPropertyChangedEventHandler(KeypadProgrammingReportContent_DataContextChanged);
            }
        }

        private void SetControlTemplate(KeypadProgrammingReportData reportData)
        {
            // The display is built only when the report data says a CCI image is available and the
            // device is neither a variable component nor an IsAlisseKeypad device.
            if (reportData.IsCCIAvailable
                && reportData.SelectedDevice.DeviceFamilyType != DeviceFamily.VariableComponent && !reportData.SelectedDevice.IsAlisseKeypad)
            {
                // FindResource searches this control and its ancestors and throws if the key is
                // missing. The as cast yields null for a resource of another type, which the
                // loader below tolerates.
                var controlStationDisplayForDevice = this.FindResource("MyControlStationFromDevice") as MyControlStation;
                LoadDomainDeviceForProgramming(reportData.SelectedDevice, controlStationDisplayForDevice);
            }
        }

        public void LoadDomainDeviceForProgramming(DeviceModelViewBase deviceModel, MyControlStation myControlStation)
        {
            if (myControlStation != null)
            {
                // Clears the clipboard copy and cut flags so the report display starts with no cut
                // or copy state.
                myControlStation.IsClipboardDeviceCopy = false;
                myControlStation.IsClipboardDeviceCut = false;
                myControlStation.IsClipboardButtonCopy = false;
                myControlStation.IsClipboardButtonCut = false;

                // Sensor connections are created only for control station devices; other device
                // models leave the display unchanged.
                if ((myControlStation != null) && (deviceModel is ControlStationDeviceModelView))
                {

                    myControlStation.CreateSensorConnection(deviceModel.ModelInfo, deviceModel);
                }
            }

        }
        #endregion
        /// <summary>
        /// Gets the view model for the current view.
        /// </summary>
        private KeypadProgrammingReportData ViewModel
        {
            get { return this.DataContext as KeypadProgrammingReportData; }
        }

        /// <summary>
        /// Gets the device model from the datacontext of the current view model.
        /// </summary>
        private DeviceModelViewBase CurrentDeviceModel
        {
            get
            {
                if (ViewModel == null)
                    return null;
                return ViewModel.SelectedDevice;
            }
        }

        /// <summary>
        /// Load event handler for the control used to display device information.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyControlStationFromDevice_Loaded(object sender, RoutedEventArgs e)
        {
            LoadDomainDeviceForSelectedControlStationDisplayMode();
        }
        /// <summary>
        /// Method to call LoadCCIForProgramming.
        /// </summary>
        private void LoadDomainDeviceForSelectedControlStationDisplayMode()
        {
            // CurrentDeviceModel is null when the data context is not report data.
            // LoadCCIForProgramming then does nothing, because null fails its type test.
            LoadCCIForProgramming(CurrentDeviceModel);

        }

        public void LoadCCIForProgramming(DeviceModelViewBase deviceModel)
        {
            // Searches the visual tree under CCIImageControl, so the display is found only once it
            // has been loaded into that panel.
            MyControlStation controlStationDisplayForDevice = UtilityFunctions.FindVisualChild<MyControlStation>(this.CCIImageControl);
            if (controlStationDisplayForDevice != null && deviceModel is ControlStationDeviceModelView)
            {
                controlStationDisplayForDevice.CreateSensorConnection(deviceModel.ModelInfo, deviceModel);
                // Selects the button of the first sensor connection. This expects at least one
                // connection, which IsCCIAvailable requires before the display is built.
                controlStationDisplayForDevice.SetSelectedSensorButton(((ControlStationDeviceModelView)deviceModel).SensorConnectionModelViewCollection[0].SensorConnectionNumber);
            }
        }
    }
}
