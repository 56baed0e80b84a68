/*
 * Wraps one row of the engraving report's DataTable and exposes its cells as typed, display-ready
 * properties for the EngravingReportContent that uses it as DataContext. Most values are read from
 * named columns on every access. Others come from the device model views that
 * EngravingReportFixedDocument.PreProcess stores in the DeviceModelViewCollection column, from the
 * selected device's parent control station, or from user preferences. The colour preference is
 * read once in the constructor and decides whether the colour getters return real device colours
 * or fixed defaults.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class EngravingReportData : IFaceplateEngraving
    {
        /// <summary>
        /// Source for most properties; nothing is cached, so each getter reads the current cell
        /// value.
        /// </summary>
        private readonly DataRow reportDataRow;
        private const string EngravingReportPrintOptionPreferenceGroup = "EngravingReportPrintOptionPreferenceGroup";
        private const string PrintInColorPreferenceName = "PrintInColor";
        /// <summary>
        /// Static, so every instance shares one value; change it through ShouldSplitEngravingOrder
        /// to keep ReportUtilities in step.
        /// </summary>
        private static bool shouldSplitEngravingOrder;

        /// <summary>
        /// Takes the first device in the row's collection, so the list must not be empty. Returns
        /// null when that device is deleted, and ParentControlStation then becomes null too.
        /// </summary>
        public ControlStationDeviceModelView SelectedDevice
        {
            get
            {
                if (this.DeviceModelViewCollection[0] is ControlStationDeviceModelView && ((ControlStationDeviceModelView)this.DeviceModelViewCollection[0]).IsDeleted)
                    return null;
                else
                    return (ControlStationDeviceModelView)this.DeviceModelViewCollection[0];
            }
        }
        /// <summary>
        /// The control station MV related to the device selected for the engraving.
        /// </summary>
        public ControlStationModelView ParentControlStation
        {
            get
            {
                return SelectedDevice != null ? SelectedDevice.ParentModelView as ControlStationModelView : null;
            }
        }

        public int NumberofEngravableButtonKitsInControlStation
        {
            get
            {
                return this.ParentControlStation.NumberOfEngravableButtonKits;
            }
        }

        /// <summary>
        /// True when the parent control station supports faceplate engraving; otherwise true only
        /// if any device of that station reports IsGrafikTHybridKeypad.
        /// </summary>
        public bool IsFaceplateEngravingSupported
        {
            get
            {
                if (!this.ParentControlStation.IsFaceplateEngravingSupported)
                    return ParentControlStation.DeviceModelViewCollection.Any(device => device.IsGrafikTHybridKeypad);
                return true;
            }
        }


        public static bool ShouldSplitEngravingOrder
        {
            get
            {
                return shouldSplitEngravingOrder;
            }
            // Writes both the static field and ReportUtilities.ShouldSplitEngravingOrder, so after
            // a set the two always hold the same value.
            set
            {
                shouldSplitEngravingOrder = value;
                ReportUtilities.ShouldSplitEngravingOrder = value;
            }

        }

        public bool IsStandardReport
        {
            get
            {
                return Convert.ToBoolean(this.reportDataRow["IsStandard"]);
            }
        }

        /// <summary>
        /// The PrintInColor preference is parsed as an integer and only 1 turns colour on; any
        /// other number gives monochrome output, and a non-numeric value makes int.Parse throw.
        /// </summary>
        public EngravingReportData(DataRow rowItem)
        {
            this.reportDataRow = rowItem;

            if (int.Parse(Singleton<PreferenceManager>.Instance.GetPreferenceValue(EngravingReportPrintOptionPreferenceGroup, PrintInColorPreferenceName, PreferenceTypes.CommonPrintPreferenceType).ToString()) == 1)
                showColor = true;
            else
                showColor = false;
        }

        /// <summary>
        /// The initializer is always overwritten by the constructor's preference result.
        /// </summary>
        private readonly bool showColor = true;
        public bool ShowColor
        {
            get
            {
                return this.showColor;
            }
        }

        public string AreaName
        {
            get
            {
                return this.reportDataRow["AreaName"].ToString();
            }
        }

        public string DeviceLocation
        {
            get
            {
                return this.reportDataRow["DeviceLocation"].ToString();
            }
        }

        /// <summary>
        /// Uses as, so a DBNull cell or one holding another type yields null instead of throwing.
        /// </summary>
        public List<string> IdenticalDevicePathList
        {
            get
            {
                return this.reportDataRow["IdenticalDevicePathList"] as List<string>;
            }
        }

        /// <summary>
        /// Read from the merge-duplicate-locations preference on each access, not from the row, so
        /// every row sees the same current setting.
        /// </summary>
        public bool ConsolidatedEngravingReportFlag
        {
            get
            {
                return (bool)Singleton<PreferenceManager>.Instance.GetPreference(PreferenceInfoType.MergeDuplicateEngravingLocations, PreferenceTypes.CommonPrintPreferenceType).PreferenceValue;
            }
        }

        public string BackBoxSize
        {
            get
            {
                return this.reportDataRow["BackBoxSize"].ToString();
            }
        }

        public string BoxNumber
        {
            get
            {
                return this.reportDataRow["BoxNumber"].ToString();
            }
        }

        /// <summary>
        /// DBNull.ToString() returns an empty string, so a missing box number hides the box just as
        /// an empty one does.
        /// </summary>
        public bool IsBoxVisible { get { return !String.IsNullOrEmpty(reportDataRow["BoxNumber"].ToString()); } }

        public ColorInfo Color
        {
            get
            {
                return this.reportDataRow["Color"] as ColorInfo;
            }
        }

        /// <summary>
        /// The cell must hold a boxed EngravingJustifications; it becomes a display string in the
        /// report culture, as FaceplateEngravingAlignment does.
        /// </summary>
        public string Alignment
        {
            get
            {
                return BelridorEnum.GetValueString((EngravingJustifications)this.reportDataRow["Alignment"], ReportUtilities.ReportCultureInfo);
            }
        }

        public EngravingFont FontType
        {
            get
            {
                return (EngravingFont)this.reportDataRow["FontType"];
            }
        }

        public string FontSize
        {
            get
            {
                return this.reportDataRow["FontSize"].ToString();
            }
        }

        public string FaceplateEngravingAlignment
        {
            get
            {
                return BelridorEnum.GetValueString((EngravingJustifications)this.reportDataRow["FaceplateEngravingAlignment"], ReportUtilities.ReportCultureInfo);
            }
        }

        public EngravingFont FaceplateEngravingFontType
        {
            get
            {
                return (EngravingFont)this.reportDataRow["FaceplateEngravingFontType"];
            }
        }

        public string FaceplateEngravingFontSize
        {
            get
            {
                return this.reportDataRow["FaceplateEngravingFontSize"].ToString();
            }
        }

        /// <summary>
        /// With colour printing off, the faceplate system's default colour replaces the device's
        /// own colour.
        /// </summary>
        public ColorInfo DeviceColor
        {
            get
            {
                if (!this.showColor)
                {
                    return (this.reportDataRow["FaceplateSystemInfo"] as FaceplateSystemInfo).DefaultColor;
                }
                return this.SelectedDevice.ColorInfo;
            }
        }

        /// <summary>
        /// EngravingDataAccessor uses this to decide whether a row gets content: any engravable
        /// device in the row, or a parent station flagged for the engraving report, is enough.
        /// </summary>
        public bool IsEngravingSupported
        {
            get
            {
                return this.DeviceModelViewCollection.Any(p => p.IsEngravingSupported) || ParentControlStation.IsSupportedInEngravingReport;
            }
        }

        public ProductType CurrentProductType
        {
            get
            {
                return GulliverConfiguration.Instance.ProductType;
            }
        }

        /// <summary>
        /// Filled per row by EngravingReportFixedDocument.PreProcess with a list copied from the
        /// control station's model view.
        /// </summary>
        public List<DeviceModelViewBase> DeviceModelViewCollection
        {
            get
            {
                return (List<DeviceModelViewBase>)this.reportDataRow["DeviceModelViewCollection"];
            }
        }

        public FaceplateSystemInfo FaceplateSystemInfo
        {
            get
            {
                return (FaceplateSystemInfo)this.reportDataRow["FaceplateSystemInfo"];
            }
        }

        public string BelridorModelNumber => this.reportDataRow["BelridorModelNumber"].ToString();

        /// <summary>
        /// Engravings of the selected device; FaceplateEngravingsData below comes from the parent
        /// control station instead. Both are keyed by uint.
        /// </summary>
        public IDictionary<uint, EngravingData> FaceplateEngravings
        {
            get
            {
                return this.SelectedDevice.FaceplateEngravings;
            }
        }

        public IDictionary<uint, EngravingData> FaceplateEngravingsData
        {
            get
            {
                return this.ParentControlStation.FaceplateEngravingsData;
            }
        }

        /// <summary>
        /// With colour off, a fixed ColorInfo fetched by id replaces the device's engraving text
        /// colour.
        /// </summary>
        public ColorInfo FaceplateEngravingTextColor
        {
            get
            {
                if (!this.showColor)
                {
                    return ColorInfo.Fetch(7u);
                }
                return this.SelectedDevice.FaceplateEngravingTextColor;
            }
        }
        public string EngravingWarning
        {
            get
            {
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ReportEngravingWarningText, ReportUtilities.ReportCultureInfo);
            }
        }
    }
}
