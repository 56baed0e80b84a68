/*
 * Shared names for the devices report: a fixed set of column identifiers, two preference key
 * strings, the Emergency column name, and the value string of the
 * OffFadedUnaffectedFromCommandAction command type.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DomainObjects.Reports
{
    public static class ReportConstants
    {
        /// <summary>
        /// The private constructor makes the twelve static instances below the only values of this
        /// type, each carrying its name in Text.
        /// </summary>
        public class DevicesReportColumns : Infrastructure.Utilities.TypeSafeEnum
        {
            public string Text
            {
                get; private set;
            }
            public static readonly DevicesReportColumns AreaName = new DevicesReportColumns("AreaName");
            public static readonly DevicesReportColumns DeviceName = new DevicesReportColumns("DeviceName");
            public static readonly DevicesReportColumns DeviceType = new DevicesReportColumns("DeviceType");
            public static readonly DevicesReportColumns SerialNumber = new DevicesReportColumns("SerialNumber");
            public static readonly DevicesReportColumns ActivationStatus = new DevicesReportColumns("ActivationStatus");
            public static readonly DevicesReportColumns EquipmentRoom = new DevicesReportColumns("EquipmentRoom");
            public static readonly DevicesReportColumns Panel = new DevicesReportColumns("Panel");
            public static readonly DevicesReportColumns Processor = new DevicesReportColumns("Processor");
            public static readonly DevicesReportColumns ProcessorLink = new DevicesReportColumns("ProcessorLink");
            public static readonly DevicesReportColumns ProcessorIP = new DevicesReportColumns("ProcessorIP");
            public static readonly DevicesReportColumns AreaId = new DevicesReportColumns("AreaId");
            public static readonly DevicesReportColumns ProcessorId = new DevicesReportColumns("ProcessorId");

            /// <summary>
            /// Only the static fields of this class can call this, so each column exists as one
            /// shared instance.
            /// </summary>
            private DevicesReportColumns(string text)
            {
                this.Text = text;
            }

        }

        public const string devicesReportColumnsOptionPreferenceGroup = "ShowColumnsOptionsInDevicesReport";
        public const string devicesReportColumnsOptionPreferenceName = "ShowDevicesReportColumnsOptions";
        public const string EmergencyColumnName = "Emergency";
        /// <summary>
        /// Computed once, when the class is first used, from BelridorEnum.GetValueString, and not
        /// read again afterward.
        /// </summary>
        public static readonly string UnaffectedString = BelridorEnum.GetValueString(AssignmentCommandType.OffFadedUnaffectedFromCommandAction);
    }
}
