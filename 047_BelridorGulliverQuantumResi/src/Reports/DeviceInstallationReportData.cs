/*
 * Wraps one control-station row of the report table so that a DeviceInstallationReportContent
 * control can bind to it as its DataContext. Text fields are read straight from named columns. The
 * device list and faceplate info come from the DeviceModelViewCollection and FaceplateSystemInfo
 * columns, which PreProcess in DeviceInstallationReportDocument adds and fills before the row
 * reaches here. The "print in color" user preference is read once, in the constructor. It decides
 * whether the device and engraving colors come from the selected device or from fixed defaults.
 */
using System.Collections.Generic;
using System.Data;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Business logic for Device Installation Report
    /// Contains Presentation DataContract so that it can be
    /// used as the datacontext of DeviceInstallationReportContent control
    /// </summary>
    public class DeviceInstallationReportData : IFaceplateEngraving
    {
        /// <summary>
        /// The control-station row this instance reads every value from. It is set once, in the
        /// constructor.
        /// </summary>
        DataRow reportDataRow;
        bool showColor;
        /// <summary>
        /// Preference group and name that hold the user's "print in color" choice. Only an integer
        /// value of 1 turns color printing on.
        /// </summary>
        const string DeviceInstallationReportPrintOptionPreferenceGroup = "DeviceInstallationReportPrintOptionPreferenceGroup";
        const string PrintInColorPreferenceName = "PrintInColor";

        public DeviceInstallationReportData(DataRow rowItem)
        {
            reportDataRow = rowItem;
            // Turns the preference value into text and parses it as an integer. A stored 1 gives
            // color and any other integer gives none. A value that does not parse as an integer
            // throws here, so no instance is created.
            if(int.Parse(PreferenceManager.Instance.GetPreferenceValue(DeviceInstallationReportPrintOptionPreferenceGroup,PrintInColorPreferenceName, PreferenceTypes.User).ToString()) == 1)
            {
                showColor = true;
            }
            else
            {
                showColor = false;
            }
        }
        /// <summary>
        /// Returns color value based on printincolor
        /// </summary>
        public bool ShowColor
        {
            get
            {
                return showColor;
            }
        }

        /// <summary>
        /// Without color printing, this returns the faceplate's default color, so every device on
        /// the station prints the same color. With color printing, it returns the first device's
        /// own color.
        /// </summary>
        public ColorInfo DeviceColor
        {
            get
            {
                //When printincolor is not checked, then return color based on the faceplate

                if(!showColor)
                {
                    return (reportDataRow["FaceplateSystemInfo"] as FaceplateSystemInfo).DefaultColor;
                }
                else
                {
                    return SelectedDevice.ColorInfo;
                }
            }
        }

        /// <summary>
        /// Assumes the first entry of the device list is a ControlStationDeviceModelView. An empty
        /// list, or a first entry of another type, throws here rather than returning null.
        /// </summary>
        public ControlStationDeviceModelView SelectedDevice
        {
            get
            {
                return (ControlStationDeviceModelView)DeviceModelViewCollection[0];
            }
        }

        public string Area
        {
            get
            {
                return reportDataRow["Area"].ToString();
            }
        }

        public string DeviceLocation
        {
            get
            {
                return reportDataRow["DeviceLocation"].ToString();
            }
        }

        public string BoxNumber
        {
            get
            {
                return reportDataRow["BoxNumber"].ToString();
            }
        }

        public string Wallplate
        {
            get
            {
                return reportDataRow["Wallplate"].ToString();
            }
        }

        public string Color
        {
            get
            {
                return reportDataRow["Color"].ToString();
            }
        }

        /// <summary>
        /// Unboxes the list that PreProcess stored in the row. Reading it before PreProcess has
        /// added the column throws.
        /// </summary>
        public List<DeviceModelViewBase> DeviceModelViewCollection
        {
            get { return (List<DeviceModelViewBase>)reportDataRow["DeviceModelViewCollection"]; }
        }

        public FaceplateSystemInfo FaceplateSystemInfo
        {
            get { return (FaceplateSystemInfo)reportDataRow["FaceplateSystemInfo"]; }
        }

        /// <summary>
        /// Returns null when the device list is null or empty, or when its first entry is not a
        /// ControlStationDeviceModelView. Otherwise it returns the engravings of the control
        /// station that owns that first device.
        /// </summary>
        public IDictionary<uint, EngravingData> FaceplateEngravings
        {
            get
            {
                if (DeviceModelViewCollection != null && DeviceModelViewCollection.Count > 0 &&
                    DeviceModelViewCollection[0] is ControlStationDeviceModelView)
                {
                    return ((ControlStationDeviceModelView)DeviceModelViewCollection[0]).ControlStationModelView.FaceplateEngravings;
                }
                else
                {
                    return null;
                }
            }
        }
       /// <summary>
       /// Uses the same guard as FaceplateEngravings, but returns the owning control station's
       /// FaceplateEngravingsData instead.
       /// </summary>
       public IDictionary<uint, EngravingData> FaceplateEngravingsData
       {
            get
            {
                if (DeviceModelViewCollection != null && DeviceModelViewCollection.Count > 0 &&
                    DeviceModelViewCollection[0] is ControlStationDeviceModelView)
                {
                    return ((ControlStationDeviceModelView)DeviceModelViewCollection[0]).ControlStationModelView.FaceplateEngravingsData;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Without color printing, the engraving text always uses the fixed color returned by
        /// ColorInfo.Fetch(7u). With color printing, it follows the selected device's engraving
        /// text color.
        /// </summary>
        public ColorInfo FaceplateEngravingTextColor
		{
            get
            {
                if(!showColor)
                {
                    return ColorInfo.Fetch(7u);
                }
                else
                {
                    return SelectedDevice.FaceplateEngravingTextColor;
                }
            }
        }

        private const uint MaxCharsInArea = 80;
        /// <summary>
        /// Keeps the last MaxLength characters and cuts them back to whole backslash-separated
        /// segments, marked by a leading "...\". For example, "Floor\Kitchen\Island" with MaxLength
        /// 10 keeps "hen\Island", drops "hen" and returns "...\Island". Null, empty, or short
        /// enough strings come back unchanged.
        /// </summary>
        private string FormattedString(string actualString, uint MaxLength)
        {
            if (actualString == null || actualString == string.Empty || actualString.Length <= MaxLength)
                return actualString;

            actualString = actualString.Substring(actualString.Length - (int)MaxLength, (int)MaxLength);
            string[] arr = actualString.Split(new string[] { "\\" }, System.StringSplitOptions.None);
            // The first split piece is dropped because the cut may have landed inside a segment.
            // If the kept tail holds no backslash, only "...\" remains.
            actualString = @"...\" + string.Join("\\", arr, 1, arr.Length - 1);

            return actualString;
        }
        
    }
}
