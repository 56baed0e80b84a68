/*
 * Drives the DMX colour-table screen. An ObjectSelectedEvent for this table that carries an
 * enclosure fills DMXCollectionInSelectedPanel with the enclosure's DMX devices and selects the
 * first one. Selecting a device points the selected row and the two interpolation bounds at that
 * device's colour table. SetColorInColorWheel copies the selected row into SelectedColor when a
 * row is selected, when the colour format changes and on every change of that row. ApplyColor
 * copies the other way, from SelectedColor into the row. The commands send interpolation, reset
 * and CSV import and export to the selected device's table, with a warning prompt before rows are
 * overwritten.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// ViewModel for the static color table.
    /// </summary>
    public class DMXColorTableViewModel : ViewModelBase
    {
        #region Constants
        /// <summary>
        /// Localized string key for the error shown when the file picked for import no longer
        /// exists.
        /// </summary>
        private const int fileNotFoundString = 7657;
        #endregion Constants

        #region Instance Fields
        /// <summary>
        /// Devices of the selected enclosure that the device picker lists. The collection is
        /// cleared and refilled in place on each enclosure selection and never replaced, so
        /// bindings to it stay attached.
        /// </summary>
        private ObservableCollection<DeviceModelViewBase> dmxCollectionInSelectedPanel = new ObservableCollection<DeviceModelViewBase>();
        private EnclosureModelView selectedEnclosureModelView;
        private DeviceModelViewBase selectedDMX;
        private CyanMagentaYellowKeyColorTableRowModelView selectedCyanMagentaYellowKeyColorTableRowModelView;
        /// <summary>
        /// Created on the first read of SelectedColor, so code inside the class goes through the
        /// property rather than this field.
        /// </summary>
        private ExtendedColor selectedColor;
        private ValueFormat selectedValueFormat;
        private ColorFormat selectedColorFormat = ColorFormat.RGB;
        private bool isInterpolateRowVisible = false;
        private string CSV_FILE_EXTENSION = ".csv";
        /// <summary>
        /// Intensities are bytes used directly as indexes into the colour table rows. SelectedDMX
        /// sets the start to 0 and the end to 255 whenever a device is chosen.
        /// </summary>
        private byte selectedStartZoneIntensityForInterpolate = 0;
        private byte selectedEndZoneIntensityForInterpolate;
        private CyanMagentaYellowKeyColorTableRowModelView selectedStartCMYKColorTableRowModelViewForInterpolate;
        private CyanMagentaYellowKeyColorTableRowModelView selectedEndCMYKColorTableRowModelViewForInterpolate;

        #endregion Instance Fields

        #region Properties

        public ICommand DoneCommand { get; private set; }
        public ICommand ResetColorTableCommand { get; private set; }
        public ICommand ApplyColorCommand { get; private set; }
        public ICommand ExportCommand { get; private set; }
        public ICommand ImportCommand { get; private set; }
        public ICommand ShowHideInterpolateCommand { get; private set; }
        public ICommand InterpolateCommand { get; private set; }
        public EnclosureModelView SelectedEnclosureModelView
        {
            get { return selectedEnclosureModelView; }
            private set
            {
                if (selectedEnclosureModelView != value)
                {
                    selectedEnclosureModelView = value;
                    RaisePropertyChangedEvent("SelectedEnclosureModelView");
                }
            }
        }

        public CyanMagentaYellowKeyColorTableRowModelView SelectedCyanMagentaYellowKeyColorTableRowModelView
        {
            get { return selectedCyanMagentaYellowKeyColorTableRowModelView; }
            set
            {
                if (selectedCyanMagentaYellowKeyColorTableRowModelView != value)
                {
                    if (selectedCyanMagentaYellowKeyColorTableRowModelView != null)
                    {
                        RemovePropertyChangeListener(selectedCyanMagentaYellowKeyColorTableRowModelView, SelectedCyanMagentaYellowKeyColorTableRowModelView_PropertyChanged);
                    }
                    selectedCyanMagentaYellowKeyColorTableRowModelView = value;
                    // A null row leaves SelectedColor as it was. Only the
                    // property change is raised.
                    if (selectedCyanMagentaYellowKeyColorTableRowModelView != null)
                    {
                        // Loads the new row's channels into SelectedColor before listening, so the
                        // colour wheel shows the row at once.
                        SetColorInColorWheel(selectedCyanMagentaYellowKeyColorTableRowModelView);
                        // Listening to the selected row refreshes SelectedColor whenever the row
                        // raises a change, for example after ApplyColor or interpolation.
                        // Detaching first keeps a row that is selected again from holding the
                        // handler twice.
                        RemovePropertyChangeListener(SelectedCyanMagentaYellowKeyColorTableRowModelView, SelectedCyanMagentaYellowKeyColorTableRowModelView_PropertyChanged);
                        AddPropertyChangeListener(SelectedCyanMagentaYellowKeyColorTableRowModelView, SelectedCyanMagentaYellowKeyColorTableRowModelView_PropertyChanged);
                    }
                    RaisePropertyChangedEvent("SelectedCyanMagentaYellowKeyColorTableRowModelView");
                }
            }
        }

        public ObservableCollection<DeviceModelViewBase> DMXCollectionInSelectedPanel
        {
            get
            {
                return dmxCollectionInSelectedPanel;
            }
        }

        /// <summary>
        /// Selected DMX.
        /// </summary>
        public DeviceModelViewBase SelectedDMX
        {
            get
            {
                return selectedDMX;
            }
            set
            {
                if (selectedDMX != value)
                {
                    // The field is set before the row and intensity setters below run, because the
                    // intensity setters read selectedDMX to find their rows.
                    selectedDMX = value;
                    RaisePropertyChangedEvent("SelectedDMX");

                    if (selectedDMX != null)
                    {
                        // Row 0 is the lowest intensity, so the device's table must hold at least
                        // one row.
                        SelectedCyanMagentaYellowKeyColorTableRowModelView = selectedDMX.CyanMagentaYellowKeyColorTableModelView.CyanMagentaYellowKeyColorTableRowModelViewCollection[0];
                        SelectedStartZoneIntensityForInterpolate = 0;
                        // An end bound of 255 reaches the last byte intensity, so the table needs
                        // a row for every value from 0 to 255.
                        SelectedEndZoneIntensityForInterpolate = 255;
                    }
                    else
                    {
                        SelectedCyanMagentaYellowKeyColorTableRowModelView = null;
                    }
                }
            }
        }

        /// <summary>
        /// List of possible value displays.
        /// </summary>
        public System.Array ValueFormats
        {
            get
            {
                // Returns a new array of every enum value on each read, for binding to a picker.
                return System.Enum.GetValues(typeof(ValueFormat));
            }
        }

        public System.Array ColorFormats
        {
            get
            {
                return System.Enum.GetValues(typeof(ColorFormat));
            }
        }

        /// <summary>
        /// Property that holds the selected value format.
        /// </summary>
        public ValueFormat SelectedValueFormat
        {
            get
            {
                return selectedValueFormat;
            }
            set
            {
                selectedValueFormat = value;
                RaisePropertyChangedEvent("SelectedValueFormat");
            }
        }

        /// <summary>
        /// Property that holds whether interpolate is visible.
        /// </summary>
        public bool IsInterpolateRowVisible
        {
            get
            {
                return isInterpolateRowVisible;
            }
            set
            {
                isInterpolateRowVisible = value;
                RaisePropertyChangedEvent("IsInterpolateRowVisible");
            }
        }

        /// <summary>
        /// Property that holds the selected color format.
        /// </summary>
        public ColorFormat SelectedColorFormat
        {
            get
            {
                return selectedColorFormat;
            }
            set
            {
                selectedColorFormat = value;
                RaisePropertyChangedEvent("SelectedColorFormat");
                // SetColorInColorWheel fills only the channels of the current format, so the row
                // is read again after a switch. Switching to CMYK, for example, fills cyan,
                // magenta, yellow and key from the selected row.
                SetColorInColorWheel(selectedCyanMagentaYellowKeyColorTableRowModelView);
            }
        }

        /// <summary>
        /// Property holding the currently selected color (in RGB or CMYK).
        /// </summary>
        public ExtendedColor SelectedColor
        {
            get
            {
                // Created as black on first read, so this getter never returns null and callers
                // can set channels on it directly.
                if (selectedColor == null)
                {
                    selectedColor = new ExtendedColor(0, 0, 0);
                }
                return selectedColor;
            }
        }

        public CyanMagentaYellowKeyColorTableRowModelView SelectedStartCMYKColorTableRowModelViewForInterpolate
        {
            get
            {
                return selectedStartCMYKColorTableRowModelViewForInterpolate;
            }
            set
            {
                selectedStartCMYKColorTableRowModelViewForInterpolate = value;
                RaisePropertyChangedEvent("SelectedStartCMYKColorTableRowModelViewForInterpolate");
            }
        }

        public byte SelectedStartZoneIntensityForInterpolate
        {
            get
            {
                return selectedStartZoneIntensityForInterpolate;
            }
            set
            {
                selectedStartZoneIntensityForInterpolate = value;
                // Looks the row up by intensity in the selected device's table, so a device must
                // be selected before this is set. A start of 10 selects the row at index 10.
                SelectedStartCMYKColorTableRowModelViewForInterpolate = selectedDMX.CyanMagentaYellowKeyColorTableModelView.CyanMagentaYellowKeyColorTableRowModelViewCollection[selectedStartZoneIntensityForInterpolate];
                RaisePropertyChangedEvent("SelectedStartZoneIntensityForInterpolate");
            }
        }

        public CyanMagentaYellowKeyColorTableRowModelView SelectedEndCMYKColorTableRowModelViewForInterpolate
        {
            get
            {
                return selectedEndCMYKColorTableRowModelViewForInterpolate;
            }
            set
            {
                selectedEndCMYKColorTableRowModelViewForInterpolate = value;
                RaisePropertyChangedEvent("SelectedEndCMYKColorTableRowModelViewForInterpolate");
            }
        }

        public byte SelectedEndZoneIntensityForInterpolate
        {
            get
            {
                return selectedEndZoneIntensityForInterpolate;
            }
            set
            {
                selectedEndZoneIntensityForInterpolate = value;
                SelectedEndCMYKColorTableRowModelViewForInterpolate = selectedDMX.CyanMagentaYellowKeyColorTableModelView.CyanMagentaYellowKeyColorTableRowModelViewCollection[selectedEndZoneIntensityForInterpolate];
                RaisePropertyChangedEvent("SelectedEndZoneIntensityForInterpolate");
            }
        }
        #endregion Properties

        #region UI Event Binding Methods

        /// <summary>
        /// Configure the commands object for this view model.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Every command ignores its parameter and acts on SelectedDMX and the current
            // selections.
            ImportCommand = new DelegateCommand<object>(ImportColorTable);
            ExportCommand = new DelegateCommand<object>(ExportColorTable);
            ResetColorTableCommand = new DelegateCommand<object>(ResetColorTable);
            DoneCommand = new DelegateCommand<object>(CloseColorTable);
            ApplyColorCommand = new DelegateCommand<object>(ApplyColor);
            InterpolateCommand = new DelegateCommand<object>(ApplyInterpolate);
            ShowHideInterpolateCommand = new DelegateCommand<object>(ShowHideInterpolate);
        }

        /// <summary>
        /// Configures event subscriptions for this view model.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // The filter lets through only selections aimed at this table that carry an
            // EnclosureModelView, so OnEquipmentLocationSelected can cast Data without checking
            // its type.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnEquipmentLocationSelected, args =>
                   args.UIContext == QuantumResiUIContext.DMXColorTable && args.Data is EnclosureModelView, false);
        }
        #endregion

        #region Event Handlers

        private void CloseColorTable(object parameter)
        {
            ClosePopupView("DMXColorTableView");
        }

        private void ShowHideInterpolate(object parameter)
        {
            IsInterpolateRowVisible = !IsInterpolateRowVisible;
        }

        private void ApplyInterpolate(object parameter)
        {
            byte minStartEndValue;
            byte maxStartEndValue;
            // The bounds are put in order, so the user may pick them either way round. A start of
            // 200 and an end of 50 gives min 50 and max 200.
            if (SelectedStartZoneIntensityForInterpolate <= SelectedEndZoneIntensityForInterpolate)
            {
                minStartEndValue = SelectedStartZoneIntensityForInterpolate;
                maxStartEndValue = SelectedEndZoneIntensityForInterpolate; 
            }
            else
            {
                minStartEndValue = SelectedEndZoneIntensityForInterpolate;
                maxStartEndValue = SelectedStartZoneIntensityForInterpolate; 
            }

            if (SelectedDMX == null)
            {
                return;
            }
            CyanMagentaYellowKeyColorTableModelView cyanMagentaYellowKeyColorTableModelView = SelectedDMX.CyanMagentaYellowKeyColorTableModelView;
            // Only rows strictly between the bounds are checked for a colour name. Bounds 10 and
            // 20 check rows 11 to 19, and equal or adjacent bounds check none.
            for (int index = minStartEndValue + 1; index <= maxStartEndValue - 1; index++)
            {
                if (!string.IsNullOrEmpty(cyanMagentaYellowKeyColorTableModelView.CyanMagentaYellowKeyColorTableRowModelViewCollection[index].ColorName))
                {
                    // One prompt covers all named rows. No cancels the whole blend, and Yes stops
                    // the scan and goes on to interpolate.
                    if (MessageDialogService.ShowYesNo(languageManager.GetString((I18NStringKey)18042), CustomDialogIcons.Warning, languageManager.GetString((I18NStringKey)11916), true) == CustomDialogResults.No)
                    {
                        return;
                    }
                    break;
                }
            }
           
            // The blend runs in the model of the current colour format, so the same bounds can
            // give different in-between colours in RGB and in CMYK.
            if (this.SelectedColorFormat == ColorFormat.RGB)
            {
                cyanMagentaYellowKeyColorTableModelView.InterpolateUsingRGB(minStartEndValue, maxStartEndValue);
            }
            else
            {
                cyanMagentaYellowKeyColorTableModelView.InterpolateUsingCMYK(minStartEndValue, maxStartEndValue);
            }
        }

        private void ImportColorTable(object parameter)
        {
            if (SelectedDMX == null)
            {
                return;
            }
            OpenFileService.Filter = "CSV Files (*.csv)|*.csv";
            if (OpenFileService.ShowDialog() == true)
            {
                // A path that no longer exists gets the localized error before any read is tried.
                if (!File.Exists(OpenFileService.FileName))
                {
                    MessageDialogService.ShowError(languageManager.GetString((I18NStringKey)fileNotFoundString));
                }
                else
                {
                    string[] csvRows;
                    try
                    {
                        // The whole file is read before the user is asked to confirm, so a file
                        // that cannot be read never reaches the prompt. An IOException shows its
                        // own message and ends the import.
                        csvRows = File.ReadAllLines(OpenFileService.FileName);
                    }
                    catch (IOException ioException)
                    {
                        MessageDialogService.ShowError(ioException.Message);
                        return;
                    }

                    // Asks for confirmation before the table is replaced. ResetColorTable uses the
                    // same prompt.
                    if (MessageDialogService.ShowYesNo(languageManager.GetString((I18NStringKey)17854), CustomDialogIcons.Warning, languageManager.GetString((I18NStringKey)17855), true) == CustomDialogResults.Yes)
                    {
                        // A false result means the table model view did not accept the rows, and
                        // the user sees the localized error.
                        if (!SelectedDMX.CyanMagentaYellowKeyColorTableModelView.ImportColorTableFromCSVRows(csvRows))
                        {
                            MessageDialogService.ShowError(languageManager.GetString((I18NStringKey)18021));
                        }
                    }
                }
            }
        }

        private void ExportColorTable(object parameter)
        {
            if (SelectedDMX == null)
            {
                return;
            }
            SaveFileService.Filter = "CSV Files (*.csv)|*.csv";
            SaveFileService.DefaultExt = CSV_FILE_EXTENSION;
            // The save dialog starts with the device name as the file name and .csv as the default
            // extension.
            SaveFileService.FileName = SelectedDMX.DeviceName;
            try
            {
                if (SaveFileService.ShowDialog(true, CSV_FILE_EXTENSION) == true)
                {
                    var CSVrows = SelectedDMX.CyanMagentaYellowKeyColorTableModelView.ExportColorTableToCSVRows();
                    // Writes one exported row per line. An IOException from the dialog or the
                    // write shows a localized error, and other exceptions pass to the caller.
                    File.WriteAllLines(SaveFileService.FileName, CSVrows.ToArray());
                }
            }
            catch (IOException)
            {
                MessageDialogService.ShowError(languageManager.GetString((I18NStringKey)19468));
            }
        }

        private void ResetColorTable(object parameter)
        {
            // With no device selected, the reset command does nothing.
            if (SelectedDMX != null)
            {
                if (MessageDialogService.ShowYesNo(languageManager.GetString((I18NStringKey)17854), CustomDialogIcons.Warning, languageManager.GetString((I18NStringKey)17855), true) == CustomDialogResults.Yes)
                {
                    SelectedDMX.ResetColorTable();
                }
            }
        }

        void OnEquipmentLocationSelected(UIEventArgs args)
        {
            SelectedEnclosureModelView = args.Data as EnclosureModelView;
            // The device is cleared before the list is emptied, which also clears the selected row
            // through the SelectedDMX setter.
            SelectedDMX = null;
            dmxCollectionInSelectedPanel.Clear();

            // Lists only devices of the DMX device class, in the order the enclosure returns them.
            foreach (DeviceModelViewBase deviceModelViewBase in selectedEnclosureModelView.GetItemsFromDeviceCollection(new DeviceClass[] { DeviceClass.DMXUnivereseBealite }))
            {
                dmxCollectionInSelectedPanel.Add(deviceModelViewBase);
            }

            // If the enclosure holds no DMX device, SelectedDMX stays null.
            if (dmxCollectionInSelectedPanel.Count > 0)
            {
                SelectedDMX = dmxCollectionInSelectedPanel[0];
            }

        }

        private void ApplyColor(object value)
        {
            if (SelectedCyanMagentaYellowKeyColorTableRowModelView != null && SelectedColor != null)
            {
                // RGB goes through the row's SetFromRedGreenBlue, and CMYK writes the four
                // channels one by one.
                if (SelectedColorFormat == ColorFormat.RGB)
                {
                    SelectedCyanMagentaYellowKeyColorTableRowModelView.SetFromRedGreenBlue(SelectedColor.Red, SelectedColor.Green, SelectedColor.Blue);
                }
                else
                {
                    // The channels are read into locals before the row is written, because a
                    // change on the row runs the handler that copies the row back into
                    // SelectedColor.
                    byte cyanvalue = SelectedColor.Cyan;
                    byte magentaValue = SelectedColor.Magenta;
                    byte yellowValue = SelectedColor.Yellow;
                    byte keyValue = SelectedColor.Key;

                    SelectedCyanMagentaYellowKeyColorTableRowModelView.CyanValue = cyanvalue;
                    SelectedCyanMagentaYellowKeyColorTableRowModelView.MagentaValue = magentaValue;
                    SelectedCyanMagentaYellowKeyColorTableRowModelView.YellowValue = yellowValue;
                    SelectedCyanMagentaYellowKeyColorTableRowModelView.KeyValue = keyValue;
                }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Copies only the channels of the current format from the row into SelectedColor. A null
        /// row leaves SelectedColor as it was.
        /// </summary>
        private void SetColorInColorWheel(CyanMagentaYellowKeyColorTableRowModelView cyanMagentaYellowKeyColorTableRowModelView)
        {
            if (cyanMagentaYellowKeyColorTableRowModelView != null)
            {
                if (SelectedColorFormat == ColorFormat.RGB)
                {
                    SelectedColor.Red = cyanMagentaYellowKeyColorTableRowModelView.RedValue;
                    SelectedColor.Green = cyanMagentaYellowKeyColorTableRowModelView.GreenValue;
                    SelectedColor.Blue = cyanMagentaYellowKeyColorTableRowModelView.BlueValue;
                }
                else
                {
                    SelectedColor.Cyan = cyanMagentaYellowKeyColorTableRowModelView.CyanValue;
                    SelectedColor.Magenta = cyanMagentaYellowKeyColorTableRowModelView.MagentaValue;
                    SelectedColor.Yellow = cyanMagentaYellowKeyColorTableRowModelView.YellowValue;
                    SelectedColor.Key = cyanMagentaYellowKeyColorTableRowModelView.KeyValue;
                }
            }
        }

        /// <summary>
        /// Any property change on the selected row, whatever its name, refreshes SelectedColor from
        /// that row.
        /// </summary>
        private void SelectedCyanMagentaYellowKeyColorTableRowModelView_PropertyChanged(PropertyChangeEventArgs e)
        {
            SetColorInColorWheel(selectedCyanMagentaYellowKeyColorTableRowModelView);
        }

        #endregion
    }
}
