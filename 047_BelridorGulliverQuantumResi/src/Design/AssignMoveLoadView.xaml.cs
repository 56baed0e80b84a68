/*
 * Shows the popup for moving loads. The constructor puts the UIContext and a set of cursors into
 * this control's Resources before InitializeComponent, so markup that refers to those keys can
 * resolve them. It then subscribes to the AssignMoveLoadSet event and adds Left and Top setters to
 * the PopupStyle resource, which places the popup near the top right of the work area. When a load
 * is set, focus passes through the done button and back. When the control unloads, the view
 * model's close command runs.
 */
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;


namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for AssignMoveLoadView.xaml
    /// </summary>
    public partial class AssignMoveLoadView : UserControl, IView, IUIContextAware
    {
        private void AssignMoveLoad_UnLoaded(object sender, RoutedEventArgs e)
        {
            // The close command runs with a null parameter only when the DataContext is an
            // AssignMoveLoadViewModel. Any other DataContext, or none, does nothing.
            if (DataContext is AssignMoveLoadViewModel)
                (DataContext as AssignMoveLoadViewModel).CloseAssignMoveLoadCommand.Execute(null);
        }

        private void OnAssignMoveLoadSet(UIEventArgs args)
        {
            // Acts only when a load is selected.
            if (DataContext != null && ((AssignMoveLoadViewModel)DataContext).SelectedLoad != null)
            {
                var focusedElement = Keyboard.FocusedElement;

                // Moving focus to the done button and straight back makes the element that had
                // keyboard focus lose it and regain it. Anything that reacts to that focus loss
                // runs, and focus ends up where it started.
                Keyboard.Focus(doneButton);
                Keyboard.Focus(focusedElement); //To maintain Focus on the initial focused element
            }
        }

        /// <summary>
        /// Order matters. The UIContext and the cursors must be in Resources before
        /// InitializeComponent loads the markup. The subscription comes afterwards, so doneButton
        /// exists when an event arrives.
        /// </summary>
        public AssignMoveLoadView(UIContext uiContext)
        {
            this.UIContext = uiContext;

            this.LoadResource();
            InitializeComponent();
            ServiceLocator.Instance.GetEventMessenger().SubscribeToUICommunicationEvent<UICommunicationEvent>(this, this.OnAssignMoveLoadSet, (UICommunicationType)QuantumResiUICommunicationType.AssignMoveLoadSet, null, false);


            // FindResource searches this control, its ancestors and the application resources, and
            // throws when PopupStyle is not found, which stops construction.
            var popupStyle = FindResource("PopupStyle") as Style;

            // Left places the popup 354 units (294 + 60) in from the right edge of the work area.
            // Example: a work area 1920 wide gives 1920 - 294 - 60 = 1566.
            var ScreenWidth = SystemParameters.WorkArea.Width;
            var ViewMargin = 294d;
            var rightMargin = 60d;
            var Left = ScreenWidth - ViewMargin - rightMargin;

            // Top is fixed at 340 + 10 = 350 and does not depend on the screen size.
            var toolTipHeaderHeight = 340d;
            var verticalMargin = 10d;
            var Top = toolTipHeaderHeight + verticalMargin;

            // Both positions are applied through PopupStyle rather than set on this control
            // directly.
            var leftSetter = new Setter(Window.LeftProperty, Left);
            popupStyle.Setters.Add(leftSetter);

            var topSetter = new Setter(Window.TopProperty, Top);
            popupStyle.Setters.Add(topSetter);
        }

        /// <summary>
        /// Kept in Resources under the key UIContext so markup can reference it. The getter returns
        /// null when the entry is missing or of another type. Only the constructor sets it.
        /// </summary>
        public UIContext UIContext
        {
            get
            {
                return Resources["UIContext"] as UIContext;
            }
            private set
            {
                Resources["UIContext"] = value;
            }
        }

        /// <summary>
        /// An explicit IView member that forwards to the control's own DataContext, so a value set
        /// through IView drives the same bindings.
        /// </summary>
        object IView.DataContext
        {
            get
            {
                return DataContext;
            }
            set
            {
                DataContext = value;
            }
        }

        /// <summary>
        /// Every block follows one pattern: open a .cur file embedded in the entry assembly, build
        /// a Cursor from it, store the cursor in Resources under a fixed key, then close the
        /// stream. The entry assembly is the process's starting executable, so the files must be
        /// embedded there, which need not be this assembly. A missing file gives a null stream;
        /// that cursor is skipped without error and its key is never added. Resources.Add throws on
        /// a duplicate key, so this must run only once per instance, as the constructor does.
        /// </summary>
        private void LoadResource()
        {
            Stream loadedIconID = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.LoadiconCursor.cur");
            if (loadedIconID != null)
            {
                // The cursor is built and stored before its stream is closed.
                var loadedIcon = new System.Windows.Input.Cursor(loadedIconID);
                Resources.Add("LoadIconCursor", loadedIcon);
                loadedIconID.Close();
                loadedIconID.Dispose();
            }
            // Each block stands alone, so one missing file does not stop the cursors after it from
            // loading.
            Stream shadeIconCursorStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.ShadeIconCursor.cur");
            if (shadeIconCursorStream != null)
            {
                var shadeIconCursor = new System.Windows.Input.Cursor(shadeIconCursorStream);
                Resources.Add("ShadeIconCursor", shadeIconCursor);
                shadeIconCursorStream.Close();
                shadeIconCursorStream.Dispose();
            }

            Stream sensorIconCursorStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.SensorIconCursor.cur");
            if (sensorIconCursorStream != null)
            {
                var sensorIconCursor = new System.Windows.Input.Cursor(sensorIconCursorStream);
                Resources.Add("SensorIconCursor", sensorIconCursor);
                sensorIconCursorStream.Close();
                sensorIconCursorStream.Dispose();
            }

            Stream sensorIconCursorLOSCDTStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.SensorIconLOSCDT.cur");
            if (sensorIconCursorLOSCDTStream != null)
            {
                var sensorIconLOSCDT = new System.Windows.Input.Cursor(sensorIconCursorLOSCDTStream);
                Resources.Add("SensorIconLOSCDT", sensorIconLOSCDT);
                sensorIconCursorLOSCDTStream.Close();
                sensorIconCursorLOSCDTStream.Dispose();
            }

            Stream sensorIconCursorLOSCIRStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.SensorIconLOSCIR.cur");
            if (sensorIconCursorLOSCIRStream != null)
            {
                var sensorIconLOSCIR = new System.Windows.Input.Cursor(sensorIconCursorLOSCIRStream);
                Resources.Add("SensorIconLOSCIR", sensorIconLOSCIR);
                sensorIconCursorLOSCIRStream.Close();
                sensorIconCursorLOSCIRStream.Dispose();
            }

            Stream sensorIconCursorLOSCUSStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.SensorIconLOSCUS.cur");
            if (sensorIconCursorLOSCUSStream != null)
            {
                var sensorIconLOSCUS = new System.Windows.Input.Cursor(sensorIconCursorLOSCUSStream);
                Resources.Add("SensorIconLOSCUS", sensorIconLOSCUS);
                sensorIconCursorLOSCUSStream.Close();
                sensorIconCursorLOSCUSStream.Dispose();
            }

            Stream sensorIconCursorLOSWDTStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.SensorIconLOSWDT.cur");
            if (sensorIconCursorLOSWDTStream != null)
            {
                var sensorIconLOSWDT = new System.Windows.Input.Cursor(sensorIconCursorLOSWDTStream);
                Resources.Add("SensorIconLOSWDT", sensorIconLOSWDT);
                sensorIconCursorLOSWDTStream.Close();
                sensorIconCursorLOSWDTStream.Dispose();
            }

            Stream sensorIconCursorLOSWIRStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.SensorIconLOSWIR.cur");
            if (sensorIconCursorLOSWIRStream != null)
            {
                var sensorIconLOSWIR = new System.Windows.Input.Cursor(sensorIconCursorLOSWIRStream);
                Resources.Add("SensorIconLOSWIR", sensorIconLOSWIR);
                sensorIconCursorLOSWIRStream.Close();
                sensorIconCursorLOSWIRStream.Dispose();
            }
     
            Stream wirelessCeilingMountedOccSensorCursorStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.WirelessCeilingMountedOccSensor.cur");
            if (wirelessCeilingMountedOccSensorCursorStream != null)
            {
                var wirelessCeilingMountedOccSensorCursor = new System.Windows.Input.Cursor(wirelessCeilingMountedOccSensorCursorStream);
                Resources.Add("WirelessCeilingMountedOccSensor", wirelessCeilingMountedOccSensorCursor);
                wirelessCeilingMountedOccSensorCursorStream.Close();
                wirelessCeilingMountedOccSensorCursorStream.Dispose();
            }

            Stream wirelessWallMountOccSensorCursorStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.WirelessWallMountOccSensor.cur");
            if (wirelessWallMountOccSensorCursorStream != null)
            {                
                var wirelessWallMountOccSensorCursor = new System.Windows.Input.Cursor(wirelessWallMountOccSensorCursorStream);
                Resources.Add("WirelessWallMountOccSensor", wirelessWallMountOccSensorCursor);
                wirelessWallMountOccSensorCursorStream.Close();
                wirelessWallMountOccSensorCursorStream.Dispose();
            }            
            
            Stream daylightSensorCursorStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.DaylightSensorCursor.cur");
            if (daylightSensorCursorStream != null)
            {
                var daylightSensorCursor = new System.Windows.Input.Cursor(daylightSensorCursorStream);
                Resources.Add("DaylightSensorCursor", daylightSensorCursor);
                daylightSensorCursorStream.Close();
                daylightSensorCursorStream.Dispose();
            }            
            
            Stream wiredPartitionSensorCursorStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.WiredPartitionSensorCursor.cur");
            if (wiredPartitionSensorCursorStream != null)
            {
                var wiredPartitionSensorCursor = new System.Windows.Input.Cursor(wiredPartitionSensorCursorStream);
                Resources.Add("WiredPartitionSensorCursor", wiredPartitionSensorCursor);
                wiredPartitionSensorCursorStream.Close();
                wiredPartitionSensorCursorStream.Dispose();
            }

            Stream irSensorCursorStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.IRSensorCursor.cur");
            if (irSensorCursorStream != null)
            {
                var irSensorCursor = new System.Windows.Input.Cursor(irSensorCursorStream);
                Resources.Add("IRSensorCursor", irSensorCursor);
                irSensorCursorStream.Close();
                irSensorCursorStream.Dispose();
            }

            // These later blocks use var and the imported Cursor name. That is the same
            // System.Windows.Input.Cursor type as in the fully qualified blocks above.
            var seeTempCursorStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.SeeTempCursor.cur");
            if (seeTempCursorStream != null)
            {
                var seeTempCursor = new Cursor(seeTempCursorStream);
                this.Resources.Add("SeeTempCursor", seeTempCursor);
                seeTempCursorStream.Close();
                seeTempCursorStream.Dispose();
            }

            var temperatureSensorCursorStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.TemperatureSensorCursor.cur");
            if (temperatureSensorCursorStream != null)
            {
                var temperatureSensorCursor = new Cursor(temperatureSensorCursorStream);
                this.Resources.Add("TemperatureSensorCursor", temperatureSensorCursor);
                temperatureSensorCursorStream.Close();
                temperatureSensorCursorStream.Dispose();
            }

            // The resource key PicoSensorCursor differs from the embedded file name, so markup
            // must use the key, not the file name.
            var picoCursorStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.MRF2-3BRL.cur");
            if (picoCursorStream != null)
            {
                var picoCursor = new Cursor(picoCursorStream);
                this.Resources.Add("PicoSensorCursor", picoCursor);
                picoCursorStream.Close();
                picoCursorStream.Dispose();
            }

            // The keys EcoSystem1BRLSensorCursor and EcoSystem4BRLSensorCursor likewise differ
            // from their file names.
            var pico1BRLCursorStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.CC-1BRLIR.cur");
            if (pico1BRLCursorStream != null)
            {
                var ecoSystem1BRLCursor = new Cursor(pico1BRLCursorStream);
                this.Resources.Add("EcoSystem1BRLSensorCursor", ecoSystem1BRLCursor);
                pico1BRLCursorStream.Close();
                pico1BRLCursorStream.Dispose();
            }

            var pico4BRLCursorStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.CC-4BRLIR.cur");
            if (pico4BRLCursorStream != null)
            {
                var ecoSystem4BRLCursor = new Cursor(pico4BRLCursorStream);
                this.Resources.Add("EcoSystem4BRLSensorCursor", ecoSystem4BRLCursor);
                pico4BRLCursorStream.Close();
                pico4BRLCursorStream.Dispose();
            }

            var daylightIRCursorStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.DaylightIRSensor.cur");
            if (daylightIRCursorStream != null)
            {
                var daylightIRSensorCursor = new Cursor(daylightIRCursorStream);
                this.Resources.Add("DaylightIRSensor", daylightIRSensorCursor);
                daylightIRCursorStream.Close();
                daylightIRCursorStream.Dispose();
            }

            var emergencyLightningCursorStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.EmergencyLightiningCursor.cur");
            if (emergencyLightningCursorStream != null)
            {
                var emLightingCursor = new Cursor(emergencyLightningCursorStream);
                // Markup must use the key EmergencyLightiningSensorStream exactly as written here.
                this.Resources.Add("EmergencyLightiningSensorStream", emLightingCursor);
                emergencyLightningCursorStream.Close();
                emergencyLightningCursorStream.Dispose();
            }
        }
    }
}
