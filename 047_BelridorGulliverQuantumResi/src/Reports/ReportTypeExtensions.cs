/*
 * Answers per-report questions that the report screens ask: which viewer data context a report
 * needs, whether it can export CSV or build its PDF in a sub-process, which export prompt to show,
 * and which cover-page preference belongs to it. Every method is a pure check on the report value
 * itself, except where it reads global configuration, a feature flag, localized strings or
 * reflection attributes. Because each answer comes from a fixed list, adding a new report kind
 * means adding it to every list that should include it. Any kind left out of a list gets false, or
 * None in the cover-page mapping.
 */
using System.Windows;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public static class ReportTypeExtensions
    {
        /// <summary>
        /// True only for the five listed kinds. Every other kind, including None, gets false.
        /// </summary>
        public static bool IsFixedDocumentViewerDataContextRequired(this ReportType reportType)
        {
            return reportType == ReportType.OneLine
                || reportType == ReportType.Engraving
                || reportType == ReportType.LoadWiring
                || reportType == ReportType.ControlIntent
                || reportType == ReportType.Riser;
        }

        /// <summary>
        /// All three conditions must hold. The product check runs first and short-circuits, so the
        /// feature flag is never read outside those products. For example, OneLine gives false when
        /// the flag is off, even in a supported product. SpecSheetsCover is in this list but not in
        /// the viewer list above.
        /// </summary>
        public static bool SupportsSubProcessPDfGeneration(this ReportType reportType)
        {
            return GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneQS() &&
                FeatureFlagType.SubProcessToGeneratePDF.IsFeatureFlagEnabled() &&
                (reportType == ReportType.OneLine
                || reportType == ReportType.ReportPackage
                || reportType == ReportType.BallastLinkSchedule
                || reportType == ReportType.ControlIntent
                || reportType == ReportType.Riser
                || reportType == ReportType.SpecSheetsCover);
        }

        /// <summary>
        /// A fixed allow-list of nine kinds. GetExportString uses this same check to choose its
        /// message, so the two cannot disagree.
        /// </summary>
        public static bool SupportsCSVExport(this ReportType reportType)
        {
            return (reportType == ReportType.BillOfMaterial
                || reportType == ReportType.PanelSchedule
                || reportType == ReportType.LoadSchedule
                || reportType == ReportType.FixtureAssumptions
                || reportType == ReportType.ShadeSchedule
                || reportType == ReportType.RFIReport
                || reportType == ReportType.DevicesReport
                || reportType == ReportType.Integration
                || reportType == ReportType.BACnet);
        }

        /// <summary>
        /// The localized reader is fetched before the branch because both outcomes return a
        /// localized string. One tells the user that CSV is not supported, and the other asks them
        /// to pick a target file.
        /// </summary>
        public static string GetExportString(this ReportType reportType)
        {
            IBelridorI18NReaderInstance reader = BelridorI18NReader.GetReader().GetInstance();
            if (!SupportsCSVExport(reportType))
            {
                return reader.GetString(I18NStringKey.SS_CSV_NOT_SUPPORTED_YET);
            }
            return reader.GetString(I18NStringKey.PLS_SELECT_FILE_TO_EXPORT_CSV_DATA);
        }

        /// <summary>
        /// Only SpecSheetsCover counts here. Other cover-related kinds do not.
        /// </summary>
        public static bool IsSpecSheetReport(this ReportType reportType)
        {
            return reportType == ReportType.SpecSheetsCover;
        }

        /// <summary>
        /// Uses reflection to find members of the value's runtime type whose name equals the
        /// value's string form. The first match decides, through ApplicableProjectTypeAttribute. If
        /// no member matches, the report is treated as applicable, so unannotated kinds are never
        /// hidden.
        /// </summary>
        public static bool IsReportTypeApplicableForCurrentProjectType(this ReportType type)
        {
            bool isApplicable = true;
            var members = type.GetType().GetMember((type).ToString());

            if (members != null && members.Length > 0)
            {
                isApplicable = ApplicableProjectTypeAttribute.IsValidForCurrentProjectType(members[0]);
            }
            return isApplicable;
        }

        /// <summary>
        /// Checks the report's UIContext against each known context in order, and the first match
        /// wins. For example, a type whose UIContext is SpecSheetsCover maps to the SpecSheets
        /// option. Any context not listed falls through to None.
        /// </summary>
        public static PreferenceEnumerations.PrintCoverPageUserOptions GetPrintCoverPageUserOption(this ReportType type)
        {
            if (type.UIContext == QuantumResiUIContext.BillOfMaterial) return PreferenceEnumerations.PrintCoverPageUserOptions.BillOfMaterial;
            if (type.UIContext == QuantumResiUIContext.LoadScheduleReport) return PreferenceEnumerations.PrintCoverPageUserOptions.LoadSchedule;
            if (type.UIContext == QuantumResiUIContext.DevicesReport) return PreferenceEnumerations.PrintCoverPageUserOptions.DevicesReport;
            if (type.UIContext == QuantumResiUIContext.ShadeScheduleReport) return PreferenceEnumerations.PrintCoverPageUserOptions.ShadeSchedule;
            if (type.UIContext == QuantumResiUIContext.EngravingReport) return PreferenceEnumerations.PrintCoverPageUserOptions.Engraving;
            if (type.UIContext == QuantumResiUIContext.ReportPackage) return PreferenceEnumerations.PrintCoverPageUserOptions.ReportPackage;
            if (type.UIContext == QuantumResiUIContext.ProjectInformationReport) return PreferenceEnumerations.PrintCoverPageUserOptions.ProjectInformation;
            if (type.UIContext == QuantumResiUIContext.IntegrationReport) return PreferenceEnumerations.PrintCoverPageUserOptions.Integration;
            if (type.UIContext == QuantumResiUIContext.OneLineReport) return PreferenceEnumerations.PrintCoverPageUserOptions.OneLine;
            if (type.UIContext == QuantumResiUIContext.WiringReport) return PreferenceEnumerations.PrintCoverPageUserOptions.Wiring;
            if (type.UIContext == QuantumResiUIContext.DMXChannelReport) return PreferenceEnumerations.PrintCoverPageUserOptions.DMXChannel;
            if (type.UIContext == QuantumResiUIContext.DeviceInstallationReport) return PreferenceEnumerations.PrintCoverPageUserOptions.DeviceInstallation;
            if (type.UIContext == QuantumResiUIContext.PanelSchedule) return PreferenceEnumerations.PrintCoverPageUserOptions.PanelSchedule;
            if (type.UIContext == QuantumResiUIContext.BallastLinkScheduleReport) return PreferenceEnumerations.PrintCoverPageUserOptions.BallastLinkSchedule;
            if (type.UIContext == QuantumResiUIContext.SequenceOfOperations) return PreferenceEnumerations.PrintCoverPageUserOptions.SequenceOfSummary;
            if (type.UIContext == QuantumResiUIContext.LoadWiringReport) return PreferenceEnumerations.PrintCoverPageUserOptions.LoadWiring;
            if (type.UIContext == QuantumResiUIContext.BACnetReport) return PreferenceEnumerations.PrintCoverPageUserOptions.BACnetReport;
            if (type.UIContext == QuantumResiUIContext.DMXScheduleReport) return PreferenceEnumerations.PrintCoverPageUserOptions.DMXSchedule;
            if (type.UIContext == QuantumResiUIContext.KeypadProgramming) return PreferenceEnumerations.PrintCoverPageUserOptions.KeypadProgramming;
            if (type.UIContext == QuantumResiUIContext.FixtureAssumptions) return PreferenceEnumerations.PrintCoverPageUserOptions.FixtureAssumptions;
            if (type.UIContext == QuantumResiUIContext.PreStartupChecklistReport) return PreferenceEnumerations.PrintCoverPageUserOptions.PreStartupCheckListReport;
            if (type.UIContext == QuantumResiUIContext.SpecSheetsCover) return PreferenceEnumerations.PrintCoverPageUserOptions.SpecSheetsReport;
            if (type.UIContext == QuantumResiUIContext.OblaniaConfigurationReport) return PreferenceEnumerations.PrintCoverPageUserOptions.OblaniaConfigurationReport;
            return PreferenceEnumerations.PrintCoverPageUserOptions.None;
        }
    }
}
