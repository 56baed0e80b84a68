/*
 * Produces the pre-startup checklist variant for projects that hold a BelridorAppMonitorDIN link.
 * IsCheckListRequired reaches the root area's domain from the fetched project and checks for that
 * link. GetData then fills a ten-column table from GetTableSchema with rows made by
 * GetCheckOffDatamyRoomPrime and captions fetched by GetReportString in the report culture. Where
 * the PreStartupCheckListmyRoomPlus table has one Check column, this one has three device columns,
 * and its rows fall into two groups.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Reports
{
    internal class PreStartupCheckListmyRoomPrime : IPreStartupCheckList
    {

        /// <summary>
        /// Project.Fetch runs once per instance at construction, and the root area lookup reads
        /// this field on every access.
        /// </summary>
        Project Project = Belridor.Gulliver.DomainObjects.Project.Fetch();

        #region Properties
        /// <summary>
        /// The root area of the domain.
        /// </summary>
        private Belridor.Gulliver.DomainObjects.Area RootArea
        {
            get
            {
                // Same choice as the other checklist: processor-system hierarchies use the first
                // child processor system's root area and all others use the first domain's root
                // area, so index 0 must exist at each level.
                if (GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy())
                {
                    return this.Project.GetDomains()[0].GetChildProcessorSystems()[0].RootArea;
                }
                else
                {
                    return this.Project.GetDomains()[0].RootArea;
                }
            }
        }

        #endregion

        /// <summary>
        /// The three device columns sit between Test and DevicesConfirmed, so every row array must
        /// keep that order. Column names that contain spaces are allowed, but they must be
        /// bracketed when used in DataColumn or filter expressions.
        /// </summary>
        private DataTable GetTableSchema()
        {
            DataTable table = new DataTable()
            {
                Columns = {
                {"GroupID", typeof(int)},
                {"SerialNumber", typeof(string)},
                {"DeviceWiring", typeof(string)},
                {"Test", typeof(string)},
                {"DIN power module", typeof(string)},
                {"Palladiom Thermostat", typeof(string)},
                {"WiredQSShades", typeof(string)},
                {"DevicesConfirmed", typeof(string)},
                {"Initials", typeof(string)},
                {"Date", typeof(string)},
            }
            };

            return table;
        }


        /// <summary>
        /// Packs ten values in the schema's column order. Every column after GroupID is a string,
        /// so values passed in another order are accepted without complaint but land under the
        /// wrong headings.
        /// </summary>
        private object[] GetCheckOffDatamyRoomPrime(int groupId, string serialNumber, string item, string test, string dinModule, string palladiomThermostat, string shades, string confirmation, string initials, string date)
        {
            return new object[]
            {
                groupId,
                serialNumber,
                item,
                test,
                dinModule,
                palladiomThermostat,
                shades,
                confirmation,
                initials,
                date
            };
        }

        /// <summary>
        /// Uses the same lookup path and ReportUtilities.ReportCultureInfo as the other checklist,
        /// so both tables share one report culture.
        /// </summary>
        private string GetReportString(I18NStringKey stringKey)
        {
            return VisualIdManager.GetManager().GetI18NManager().GetString(stringKey, ReportUtilities.ReportCultureInfo);
        }
        public bool IsCheckListRequired()
        {
            // True when the root area's domain holds at least one BelridorAppMonitorDIN link.
            return RootArea.Domain.GetLinks(LinkType.BelridorAppMonitorDIN).Any();
        }
        public DataTable GetData()
        {
            DataTable data = GetTableSchema();
            // Caption row: because values go in by position, the Initials heading lands in the
            // Date column and the DeviceInstalledColon text in the Initials column.
            data.Rows.Add(GetCheckOffDatamyRoomPrime(1, GetReportString(I18NStringKey.SerialNumber), GetReportString(I18NStringKey.MyRoomPrimeDeviceWiringColon), GetReportString(I18NStringKey.MyRoomPrimeTest), GetReportString(I18NStringKey.DINModuleColon), GetReportString(I18NStringKey.MyRoomPrimePalladiomThermostatColon), GetReportString(I18NStringKey.WiredQSShadesColon), GetReportString(I18NStringKey.DevicesConfirmedColon), GetReportString(I18NStringKey.DeviceInstalledColon), GetReportString(I18NStringKey.Initials)));
            // Metadata row: it repeats the ChecklistMetaDataCheck text in all three device
            // columns, puts a fixed literal code in Initials, and puts today's local date as
            // MM/dd/yy in Date, so the row changes from day to day.
            data.Rows.Add(GetCheckOffDatamyRoomPrime(1, string.Empty, GetReportString(I18NStringKey.ChecklistMetaData), GetReportString(I18NStringKey.ChecklistMetaDataTest), GetReportString(I18NStringKey.ChecklistMetaDataCheck), GetReportString(I18NStringKey.ChecklistMetaDataCheck), GetReportString(I18NStringKey.ChecklistMetaDataCheck), GetReportString(I18NStringKey.ChecklistMetaDataVersion), "WVT" , DateTime.Now.ToString("MM/dd/yy")));


            // A literal "-" fills device cells where a test row has no entry, and every row ends
            // with the ConfirmedCheckBox text and empty Initials and Date cells. Rows "2" to "4",
            // "8" and "9" leave both the thermostat and shade cells as "-". Rows "1" and "5" to
            // "7" put MyRoomPrimeCommIssue in the thermostat cell.
            data.Rows.Add(GetCheckOffDatamyRoomPrime(1, "1", GetReportString(I18NStringKey.MyRoomPrimeTurnThermostatOff), GetReportString(I18NStringKey.MyRoomPrimeEchoDivisionThermostat), GetReportString(I18NStringKey.MyRoomPrimeDialUp), GetReportString(I18NStringKey.MyRoomPrimeCommIssue), "-",  GetReportString(I18NStringKey.ConfirmedCheckBox), string.Empty, string.Empty));
            data.Rows.Add(GetCheckOffDatamyRoomPrime(1, "2", GetReportString(I18NStringKey.MyRoomPrimeTurnThermostatOff), GetReportString(I18NStringKey.MyRoomPrimeCheckDateTime), GetReportString(I18NStringKey.MyRoomPrimeCheckDateTimeAgain),  "-", "-",  GetReportString(I18NStringKey.ConfirmedCheckBox), string.Empty, string.Empty));
            data.Rows.Add(GetCheckOffDatamyRoomPrime(1, "3", GetReportString(I18NStringKey.MyRoomPrimeChangeScheduleStates), GetReportString(I18NStringKey.MyRoomPrimeCheckTheDateTime), GetReportString(I18NStringKey.MyRoomPrimeCheckComPortSettingsAndCableWiring), "-", "-", GetReportString(I18NStringKey.ConfirmedCheckBox), string.Empty, string.Empty));
            data.Rows.Add(GetCheckOffDatamyRoomPrime(1, "4", GetReportString(I18NStringKey.MyRoomPrimeChangeScheduleStates), GetReportString(I18NStringKey.MyRoomPrimeCheckTheDateTimeAgain), GetReportString(I18NStringKey.MyRoomPrimeCheckComPortSettingsAndCableWiringAgain), "-", "-", GetReportString(I18NStringKey.ConfirmedCheckBox), string.Empty, string.Empty));
            data.Rows.Add(GetCheckOffDatamyRoomPrime(1, "5", GetReportString(I18NStringKey.MyRoomPrimeNoThermostatPresent), GetReportString(I18NStringKey.MyRoomPrimeSwitchTheShadesHVACDuringNonSchedule), GetReportString(I18NStringKey.MyRoomPrimeSlowFastModeConfirm), GetReportString(I18NStringKey.MyRoomPrimeCommIssue), "-", GetReportString(I18NStringKey.ConfirmedCheckBox), string.Empty, string.Empty));
            data.Rows.Add(GetCheckOffDatamyRoomPrime(1, "6", GetReportString(I18NStringKey.MyRoomPrimeUsingMyRoomPlus), GetReportString(I18NStringKey.MyRoomPrimeSwitchTheShadesHVAC), GetReportString(I18NStringKey.MyRoomPrimeSlowFastModeCheck), GetReportString(I18NStringKey.MyRoomPrimeCommIssue), "-", GetReportString(I18NStringKey.ConfirmedCheckBox), string.Empty, string.Empty));
            data.Rows.Add(GetCheckOffDatamyRoomPrime(1, "7", GetReportString(I18NStringKey.MyRoomPrimeUsingMyRoomPlus), GetReportString(I18NStringKey.MyRoomPrimeSwitchFanOff), GetReportString(I18NStringKey.MyRoomPrimeSlowFastModeConfirmAgain), GetReportString(I18NStringKey.MyRoomPrimeCommIssue), "-", GetReportString(I18NStringKey.ConfirmedCheckBox), string.Empty, string.Empty));
            data.Rows.Add(GetCheckOffDatamyRoomPrime(1, "8", GetReportString(I18NStringKey.MyRoomPrimeCheckForCommIssueFromEnergyPlexConnect), GetReportString(I18NStringKey.MyRoomPrimeCheckModeWindowIsSetToOccupied), GetReportString(I18NStringKey.MyRoomPrimeCheck), "-", "-", GetReportString(I18NStringKey.ConfirmedCheckBox), string.Empty, string.Empty));
            data.Rows.Add(GetCheckOffDatamyRoomPrime(1, "9", GetReportString(I18NStringKey.MyRoomPrimeCheckForCommIssueFromEnergyPlexConnect), GetReportString(I18NStringKey.MyRoomPrimeDisableGuestConnect), GetReportString(I18NStringKey.MyRoomPrimeCheckAgain), "-", "-", GetReportString(I18NStringKey.ConfirmedCheckBox), string.Empty, string.Empty));

            // Group 2 opens with a caption row identical to group 1's apart from GroupID, and its
            // serial numbers restart at "1".
            data.Rows.Add(GetCheckOffDatamyRoomPrime(2, GetReportString(I18NStringKey.SerialNumber), GetReportString(I18NStringKey.MyRoomPrimeDeviceWiringColon), GetReportString(I18NStringKey.MyRoomPrimeTest), GetReportString(I18NStringKey.DINModuleColon), GetReportString(I18NStringKey.MyRoomPrimePalladiomThermostatColon), GetReportString(I18NStringKey.WiredQSShadesColon), GetReportString(I18NStringKey.DevicesConfirmedColon), GetReportString(I18NStringKey.DeviceInstalledColon), GetReportString(I18NStringKey.Initials)));
            // Touch screen rows put the fan text in the Test column, "-" in the DIN and thermostat
            // columns, and the Open or Close text in the WiredQSShades column.
            data.Rows.Add(GetCheckOffDatamyRoomPrime(2, "1", GetReportString(I18NStringKey.MyRoomPrimeTouchScreen), GetReportString(I18NStringKey.TouchScreenFanAb), "-", "-", GetReportString(I18NStringKey.Open), GetReportString(I18NStringKey.ConfirmedCheckBox), string.Empty, string.Empty));
            data.Rows.Add(GetCheckOffDatamyRoomPrime(2, "2", GetReportString(I18NStringKey.MyRoomPrimeTouchScreen), GetReportString(I18NStringKey.TouchScreenFanCd), "-", "-", GetReportString(I18NStringKey.Close), GetReportString(I18NStringKey.ConfirmedCheckBox), string.Empty, string.Empty));

            // The finished table holds 14 rows: 11 in group 1 (caption, metadata and nine tests)
            // and 3 in group 2.
            return data;
        }


    }
}
