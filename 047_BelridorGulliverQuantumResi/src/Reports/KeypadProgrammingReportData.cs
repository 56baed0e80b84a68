/*
 * Wraps one DataRow of the keypad programming report and exposes its cells as typed properties for
 * binding. Text fields come from named columns through ToString. The device list and faceplate
 * info come from object columns cast to their types, and the first device in the list is the
 * selected one. Values derived from the device, such as colour, engravings, gang position and CCI
 * availability, are computed from the selected device on each read. Devices that are not control
 * stations get fallback values.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using Belridor.Gulliver.CommonWpfControls.ControlStationDisplay;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;
namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// The class for the report data.
    /// </summary>
    public class KeypadProgrammingReportData
    {
        #region constructor
        public KeypadProgrammingReportData(DataRow rowItem)
        {
            reportDataRow = rowItem;
        }
        #endregion
        #region Private variables

        /// <summary>
        /// The only state. Every property reads it on demand, so changes to the row show up on the
        /// next read.
        /// </summary>
        DataRow reportDataRow;
        private const uint MaxCharsInArea = 80;
        #endregion
        #region Getters

        /// <summary>
        /// Color of the device.
        /// </summary>
        public ColorInfo DeviceColor
        {
            get { return SelectedDevice.ColorInfo; }
        }


        /// <summary>
        /// Zone name.
        /// </summary>
        public string Area
        {
            // A DBNull cell gives an empty string; a column missing from the row's table throws.
            get { return (reportDataRow["Area"].ToString()); }
        }

        /// <summary>
        /// Input number.
        /// </summary>
        public string InputNumber
        {
            get { return reportDataRow["InputNumber"].ToString(); }
        }

        /// <summary>
        /// Preset name.
        /// </summary>
        public string PresetName
        {
            get { return reportDataRow["PresetName"].ToString(); }
        }

        /// <summary>
        /// Closure type.
        /// </summary>
        public string ClosureType
        {
            get { return reportDataRow["ClosureType"].ToString(); }
        }

        /// <summary>
        /// Led logic.
        /// </summary>
        public string LedLogic
        {
            get { return reportDataRow["LedLogic"].ToString(); }
        }

        public FaceplateSystemInfo FaceplateSystemInfo
        {
            // Direct cast: the cell must hold a FaceplateSystemInfo, and a DBNull cell throws
            // InvalidCastException.
            get { return (FaceplateSystemInfo)reportDataRow["FaceplateSystemInfo"]; }
        }

        public IList<EngravingData> FaceplateEngravingsData
        {
            get
            {
                if (SelectedDevice is ControlStationDeviceModelView)
                {
                    return ((ControlStationDeviceModelView)SelectedDevice).FaceplateEngravingsData;
                }
                // Devices that are not control stations have no engravings here and return null.
                return null;
            }
        }

        public ColorInfo FaceplateEngravingTextColor
        {
            get
            {
                if (SelectedDevice is ControlStationDeviceModelView)
                {
                    return ((ControlStationDeviceModelView)SelectedDevice).FaceplateEngravingTextColor;
                }
                // Falls back to black text for devices that are not control stations.
                return ColorInfo.Fetch((uint)InfoObjects.ModelInfo.BelridorColors.Black);
            }
        }

        public string ButtonType
        {
            get { return reportDataRow["ProgrammingModelName"].ToString(); }
        }

        public DeviceModelViewBase SelectedDevice
        {
            // Always the first device in the row's list. An empty list throws
            // ArgumentOutOfRangeException, so the null check in IsCCIAvailable only covers a null
            // first entry.
            get { return DeviceModelViewCollection[0]; }
        }

        /// <summary>
        /// whether CCI image is availble or not for the selected device and the platform
        /// </summary>
        public bool IsCCIAvailable
        {
            get
            {
                if (SelectedDevice == null)
                    return false;
                if (!(SelectedDevice is ControlStationDeviceModelView))
                    return false;

                // No CCI for devices without sensor connections, or for devices whose control
                // station device type is DaliDevice.
                if ((SelectedDevice.SensorConnectionModelViewCollection.Count <= 0) || SelectedDevice.ModelInfo.ControlStationDeviceInfo.DeviceType == InfoObjects.ModelInfo.DeviceType.DaliDevice)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Gang position of the control stations.
        /// </summary>
        public string GangPosition
        {
            get
            {
                string gangPosition = "-";

                ControlStationDeviceModelView controlStationDevice = SelectedDevice as ControlStationDeviceModelView;
                if (controlStationDevice != null)
                {
                    // Converts the zero-based gang position to one-based text: position 0 prints
                    // "1". Devices that are not control stations print "-".
                    gangPosition = Convert.ToString(controlStationDevice.GangPosition + 1);
                }
                return gangPosition;
            }
        }

        /// <summary>
        /// Devices for a givenmodelgroup.
        /// </summary>
        public List<DeviceModelViewBase> DeviceModelViewCollection
        {
            // The cell must hold a List<DeviceModelViewBase>; any other type makes the cast throw.
            get { return (List<DeviceModelViewBase>)reportDataRow["DeviceModelViewCollection"]; }
        }


        private string FormattedString(string actualString, uint MaxLength)
        {
            // Null, empty, or short enough strings come back unchanged.
            if (actualString == null || actualString == string.Empty || actualString.Length <= MaxLength)
                return actualString;
            // Keeps the last MaxLength characters, drops the first backslash-separated segment
            // (which may be cut), and prefixes "...\". For example, "A\BBB\CC" with MaxLength 6
            // keeps "BBB\CC" and returns "...\CC". A tail with no backslash returns just "...\".
            actualString = actualString.Substring(actualString.Length - (int)MaxLength, (int)MaxLength);
            string[] arrSplittedText = (actualString.Split(new[] { @"\" }, StringSplitOptions.None));
            actualString = "..." + @"\" + string.Join(@"\", arrSplittedText, 1, arrSplittedText.Length - 1);
            return actualString;
        }
        #endregion
    }
}
