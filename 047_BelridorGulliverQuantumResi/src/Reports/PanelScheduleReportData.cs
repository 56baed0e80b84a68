/*
 * Turns one DataRow of a panel schedule report, plus its enclosure type, into text and flags that
 * a report layout binds to. The text getters read a named column. While truncation is on, which is
 * the default, they clip that text with StringClipper to a fixed line count and width, using the
 * report font family and column font size; with IsTruncationRequired off they return the raw
 * column text. Rating getters append localized amps suffixes. The boolean getters combine the
 * enclosure type with row columns such as PhaseDescription, MinSCCR, HasCircuitBreaker and
 * ModularPanelType to decide which columns the report shows. Every getter reads the row again on
 * each call, so nothing is cached.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.ModelViews;
using System;
using System.Data;
using System.Globalization;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class PanelScheduleReportData
    {
        /// <summary>
        /// Shared by all instances and used only by Phase for the feed-through label; the other
        /// localized getters go through VisualIdManager instead.
        /// </summary>
        protected static readonly IBelridorI18NReaderInstance languageManager = BelridorI18NReader.GetReader().GetInstance();

        /// <summary>
        /// Set once in the constructor and never reassigned, so each getter reflects the row's
        /// values at the moment it is read.
        /// </summary>
        private DataRow reportDataRow;

        private EnclosureType powerPanelType;

        /// <summary>
        /// Starts as true, so callers get clipped text until they set IsTruncationRequired to
        /// false.
        /// </summary>
        private bool isTruncationRequired = true;

        /// <summary>
        /// Constructor. 
        /// </summary>
        /// <param name="rowItem">row item passed. </param>
        public PanelScheduleReportData(DataRow rowItem, EnclosureType powerPanelType)
        {
            // The row is not checked for null here; a null row only fails later, when a getter
            // indexes it.
            this.reportDataRow = rowItem;
            this.powerPanelType = powerPanelType;
        }

        /// <summary>
        /// Gets PowerPanelType.
        /// </summary>
        public EnclosureType PowerPanelType
        {
            get
            {
                return this.powerPanelType;
            }
        }

        /// <summary>
        /// Gets PanelLocation.
        /// </summary>
        public string PanelLocation
        {
            get
            {
                if (!isTruncationRequired)
                {
                    return reportDataRow["PanelLocation"].ToString();
                }
                else
                {
                    // Clips to at most 2 lines at a width of 220, using the same font lookups and
                    // the same final 0 argument as every other clipping call in this class.
                    return StringClipper.TruncateStringToAvailableLines(reportDataRow["PanelLocation"].ToString(),
                        ReportUtility.GetFontFamily("ReportFontFamilyStyle"), 2, ReportUtility.GetFontSize("ReportColumnFontStyle"), 220, 0);
                }
            }
        }


        /// <summary>
        /// Gets ESNLocation.
        /// </summary>
        public string ESNLocation
        {
            get
            {
                if (!isTruncationRequired)
                {
                    return reportDataRow["PanelLocation"].ToString();
                }
                else
                {
                    // Reads the same PanelLocation column as PanelLocation but allows only 1 line
                    // at width 335, so the same text can be cut at different points in the two
                    // columns.
                    return StringClipper.TruncateStringToAvailableLines(reportDataRow["PanelLocation"].ToString(),
                        ReportUtility.GetFontFamily("ReportFontFamilyStyle"), 1, ReportUtility.GetFontSize("ReportColumnFontStyle"), 335, 0);
                }
            }
        }

        /// <summary>
        /// Gets PanelID.
        /// </summary>
        public string PanelID
        {
            get
            {
                if (!isTruncationRequired)
                {
                    return reportDataRow["PanelID"].ToString();
                }
                else
                {
                    // IDs get a single line at width 220, compared with the two lines that
                    // LinkAddress gets at the same width.
                    return StringClipper.TruncateStringToAvailableLines(reportDataRow["PanelID"].ToString(),
                    ReportUtility.GetFontFamily("ReportFontFamilyStyle"), 1, ReportUtility.GetFontSize("ReportColumnFontStyle"), 220, 0);
                }
            }
        }

        /// <summary>
        /// Gets LinkAddress.
        /// </summary>
        public string LinkAddress
        {
            get
            {
                if (!isTruncationRequired)
                {
                    return reportDataRow["LinkAddress"].ToString();
                }
                else
                {
                    return StringClipper.TruncateStringToAvailableLines(reportDataRow["LinkAddress"].ToString(),
                    ReportUtility.GetFontFamily("ReportFontFamilyStyle"), 2, ReportUtility.GetFontSize("ReportColumnFontStyle"), 220, 0);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether [show SCCR].
        /// </summary>
        public bool ShowSCCR
        {
            get
            {
                // For these two types, SCCR shows only when PhaseSelected is true and the selected
                // state's parent view, taken as a LocationCountryModelView, has CountryInfo.Id 1.
                // Any other parent view type makes the as-cast yield null before CountryInfo is
                // read.
                if (this.powerPanelType == EnclosureType.FCIPowerDistributionPanel || this.powerPanelType == EnclosureType.APDMiniPowerPanel)
                {
                    if (this.PhaseSelected && (ProjectModelView.GetInstance.SelectedState.ParentModelView as LocationCountryModelView).CountryInfo.Id == 1)
                    {
                        return true;
                    }
                }
                else if (this.powerPanelType == EnclosureType.QSPanel && (Convert.ToInt32(reportDataRow["MinSCCR"], CultureInfo.InvariantCulture) > 0))
                {
                    return true;
                }

                // All remaining cases end here, including FCI or APD panels that failed the check
                // above, so only CustomEnclosure shows SCCR by default.
                return IsGenericPanel;
            }
        }

        public string Feeder
        {
            get
            {
                if (!isTruncationRequired)
                {
                    return reportDataRow["Feeder"].ToString();
                }
                else
                {
                    // Feeder and ModelNumber use the narrower width of 120, with up to 2 lines.
                    return StringClipper.TruncateStringToAvailableLines(reportDataRow["Feeder"].ToString(),
                    ReportUtility.GetFontFamily("ReportFontFamilyStyle"), 2, ReportUtility.GetFontSize("ReportColumnFontStyle"), 120, 0);
                }
            }
        }

        public string ModelNumber
        {
            get
            {
                if (!isTruncationRequired)
                {
                    return reportDataRow["ModelNumber"].ToString();
                }
                else
                {
                    return StringClipper.TruncateStringToAvailableLines(reportDataRow["ModelNumber"].ToString(),
                    ReportUtility.GetFontFamily("ReportFontFamilyStyle"), 2, ReportUtility.GetFontSize("ReportColumnFontStyle"), 120, 0);
                }
            }
        }

        public string MaxInput
        {
            get
            {
                // The ReportAmpsA suffix is chosen only for a DIN-rail panel whose
                // PhaseDescription equals FeedThrough; every other case gets ReportAmps. For
                // example, a MaxInput of 20 on such a panel becomes "20" followed by the
                // ReportAmpsA text. Both lookups pass a null culture, unlike Emergency.
                if (Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureTypeExtensionMethods.IsQSDinRailPanel(this.powerPanelType) &&
                    Convert.ToInt32(reportDataRow["PhaseDescription"], CultureInfo.InvariantCulture) == (int)PowerPanelFeedType.FeedThrough)
                {
                    return reportDataRow["MaxInput"].ToString() + VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ReportAmpsA, null);
                }
                else
                {
                    return reportDataRow["MaxInput"].ToString() + VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ReportAmps, null);
                }
            }
        }

        public string Voltage
        {
            get
            {
                // Field<string> returns null for a DBNull value, whereas the ToString calls
                // elsewhere give an empty string.
                return reportDataRow.Field<string>("PanelVoltage");
            }
        }

        public string Feed
        {
            get
            {
                return reportDataRow["Feed"].ToString();
            }
        }

        public string MinAIC
        {
            get
            {
                return reportDataRow["MinAIC"].ToString();
            }
        }

        public string MinSCCR
        {
            get
            {
                // The ReportAmps suffix is always appended, so an empty MinSCCR still shows the
                // suffix on its own.
                return reportDataRow["MinSCCR"].ToString() + VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ReportAmps, null);
            }
        }

        public string BreakerSize
        {
            get
            {
                return reportDataRow["BreakerSize"].ToString();
            }
        }

        public string MaxLoadCircuit
        {
            get
            {
                return reportDataRow["MaxLoad/Circuit"].ToString();
            }
        }

        public string Emergency
        {
            get
            {
                // An empty or DBNull value gives empty text and skips translation.
                if (string.IsNullOrEmpty(reportDataRow["Emergency"].ToString()))
                {
                    return string.Empty;
                }
                else
                {
                    bool booleanResult;
                    // Boolean.TryParse accepts "True" or "false" in any case and turns them into
                    // the localized affirmative or negative text in the report culture. Any other
                    // text, such as "Yes", is returned unchanged.
                    if (Boolean.TryParse(reportDataRow["Emergency"].ToString(), out booleanResult))
                    {
                        return booleanResult ? VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ReportAffirmative, ReportUtilities.ReportCultureInfo) : VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.ReportNegative, ReportUtilities.ReportCultureInfo);
                    }
                    else
                    {
                        return reportDataRow["Emergency"].ToString();
                    }
                }
            }
        }

        public string Phase
        {
            get
            {
                // The PhaseDescription integer is cast to PowerPanelFeedType without a range
                // check. Feed-through gets its own report string; every other value is rendered by
                // BelridorEnum.GetValueString in the report culture.
                PowerPanelFeedType feedType = (PowerPanelFeedType)Convert.ToInt32(reportDataRow["PhaseDescription"], CultureInfo.InvariantCulture);
                if (feedType == PowerPanelFeedType.FeedThrough)
                {
                    return languageManager.GetString(I18NStringKey.ReportFeedthrough, ReportUtilities.ReportCultureInfo);
                }
                else
                {
                    return BelridorEnum.GetValueString(feedType, ReportUtilities.ReportCultureInfo);
                }
            }
        }

        public bool PhaseSelected
        {
            get
            {
                // Starts as true, so enclosure types not matched below, such as
                // HighVoltageControlPanel, always count as phase selected.
                bool selected = true;
                // FCI, QS and custom panels count as unselected only when their feed type is
                // feed-through.
                if (this.powerPanelType == EnclosureType.FCIPowerDistributionPanel || this.powerPanelType == EnclosureType.QSPanel || IsGenericPanel)
                {
                    if (IsFeedThroughSelected(reportDataRow))
                    {
                        selected = false;
                    }
                }
                else if (this.powerPanelType == EnclosureType.APDMiniPowerPanel && reportDataRow["HasCircuitBreaker"].ToString() == bool.FalseString)
                {
                    selected = false;
                }

                return selected;
            }
        }

        public bool ShowHideMaxLoad
        {
            get
            {
                // Max load is shown only for non-custom panels whose ModularPanelType is not
                // PanelType.CeneralControlPanel.
                return !IsGenericPanel && !IsCCPPanel(reportDataRow);
            }
        }

        public bool IsFeedThroughFeedTypeSelected
        {
            get
            {
                return IsFeedThroughSelected(reportDataRow);
            }
        }

        public bool IsGenericPanel
        {
            get
            {
                return this.powerPanelType == EnclosureType.CustomEnclosure;
            }
        }

        public bool IsPanel
        {
            get
            {
                return this.powerPanelType.IsAPowerPanel();
            }
        }

        public string QSDeviceNumber
        {
            get
            {
                if (!isTruncationRequired)
                {
                    return reportDataRow["QSDeviceNumber"].ToString();
                }
                else
                {
                    // Uses the same single line at width 335 as ESNLocation.
                    return StringClipper.TruncateStringToAvailableLines(reportDataRow["QSDeviceNumber"].ToString(),
                    ReportUtility.GetFontFamily("ReportFontFamilyStyle"), 1, ReportUtility.GetFontSize("ReportColumnFontStyle"), 335, 0);
                }
            }
        }

        public string BreakerType
        {
            get
            {
                return reportDataRow["BreakerType"].ToString();
            }
        }

        public bool IsQSDinRailPanel
        {
            get
            {
                return this.powerPanelType.IsQSDinRailPanel();
            }
        }

        public bool IsHighVoltageControlPanel
        {
            get
            {
                return this.powerPanelType == EnclosureType.HighVoltageControlPanel;
            }
        }

        /// <summary>
        /// Set this before reading the text getters. It switches PanelLocation, ESNLocation,
        /// PanelID, LinkAddress, Feeder, ModelNumber and QSDeviceNumber between raw and clipped
        /// text, and takes effect on their next read.
        /// </summary>
        public bool IsTruncationRequired
        {
            get
            {
                return this.isTruncationRequired;
            }
            set
            {
                this.isTruncationRequired = value;
            }
        }

        private static bool IsCCPPanel(System.Data.DataRow reportDataRow)
        {
            // Both sides are compared as integers; Convert.ToInt32 turns the enum member into its
            // underlying numeric value.
            return Convert.ToInt32(reportDataRow["ModularPanelType"], CultureInfo.InvariantCulture) == Convert.ToInt32(PanelType.CeneralControlPanel, CultureInfo.InvariantCulture);
        }

        private static bool IsFeedThroughSelected(System.Data.DataRow reportDataRow)
        {
            // PhaseSelected and IsFeedThroughFeedTypeSelected rely on this check, while MaxInput
            // and Phase compare the same PhaseDescription column inline.
            return Convert.ToInt32(reportDataRow["PhaseDescription"], CultureInfo.InvariantCulture) == Convert.ToInt32(PowerPanelFeedType.FeedThrough, CultureInfo.InvariantCulture);
        }
    }
}
