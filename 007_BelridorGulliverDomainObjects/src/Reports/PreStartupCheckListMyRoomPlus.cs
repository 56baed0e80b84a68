/*
 * Produces the pre-startup commissioning checklist for projects that hold a BelridorAppMonitor
 * link. A caller asks IsCheckListRequired first, which goes from the fetched project through the
 * first domain to its root area and inspects that domain's links. GetData then builds an
 * eight-column table from GetTableSchema and appends rows made by GetCheckOffDatamyRoomPlus, with
 * every caption looked up through GetReportString in the report culture. Rows fall into groups 1
 * to 4 by GroupID; each group starts with a caption row followed by numbered test rows, and only
 * group 1 carries the metadata row.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using Autofac.Core;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Reports
{
    internal class PreStartupCheckListmyRoomPlus : IPreStartupCheckList
    {

        /// <summary>
        /// Project.Fetch runs once, when the instance is constructed, and both RootArea and
        /// IsCheckListRequired read this same Project afterwards.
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
                // The configured product type picks the path: processor-system hierarchies take
                // the root area from the first child processor system of the first domain, and all
                // others take it from the first domain itself. Only index 0 is read at each level,
                // so at least one domain, and in the first case one processor system, must exist.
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
        /// Column order is the contract for GetCheckOffDatamyRoomPlus, because
        /// DataRowCollection.Add places array values by ordinal, so the Nth value lands in the Nth
        /// column here. GroupID is the only int column; serial numbers and dates are stored as
        /// text.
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
                {"Check", typeof(string)},
                {"DevicesConfirmed", typeof(string)},
                {"Initials", typeof(string)},
                {"Date", typeof(string)},
            }
            };

            return table;
        }

        /// <summary>
        /// Returns the eight values in exactly the column order of GetTableSchema; the parameter
        /// names describe test rows, but caption rows pass their headings through the same slots.
        /// </summary>
        private object[] GetCheckOffDatamyRoomPlus(int groupId, string serialNumber, string item, string test, string checkFor, string confirmation, string initials, string date)
        {
            return new object[]
            {
                groupId,
                serialNumber,
                item,
                test,
                checkFor,
                confirmation,
                initials,
                date
            };
        }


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
        /// Looks each key up through the I18N manager and passes ReportUtilities.ReportCultureInfo
        /// as the culture, so every caption in the table is requested in one report culture.
        /// </summary>
        private string GetReportString(I18NStringKey stringKey)
        {
            return VisualIdManager.GetManager().GetI18NManager().GetString(stringKey, ReportUtilities.ReportCultureInfo);
        }
        public bool IsCheckListRequired()
        {
            // True as soon as the root area's domain holds at least one link of type
            // BelridorAppMonitor; with none, Any returns false.
            return RootArea.Domain.GetLinks(LinkType.BelridorAppMonitor).Any();
        }
        /// <summary>
        /// Builds a fresh table on every call and caches nothing, so each call repeats all lookups
        /// and stamps the current date again.
        /// </summary>
        public DataTable GetData()
        {
            DataTable data = GetTableSchema();
            // Caption row of group 1, whose cells hold localized column headings. Because values
            // go in by position, the Initials heading lands in the Date column and the
            // DeviceInstalledColon text in the Initials column.
            data.Rows.Add(GetCheckOffDatamyRoomPlus(1, GetReportString(I18NStringKey.SerialNumber), GetReportString(I18NStringKey.DeviceWiringColon), GetReportString(I18NStringKey.Test), GetReportString(I18NStringKey.ChecklistForColon), GetReportString(I18NStringKey.DevicesConfirmedColon), GetReportString(I18NStringKey.DeviceInstalledColon), GetReportString(I18NStringKey.Initials)));
            // Metadata row: the serial cell is empty, the Initials column holds a fixed literal
            // code, and the Date column holds today's local date as MM/dd/yy. The slashes in that
            // format are the date separator of the current thread culture, not of the report
            // culture.
            data.Rows.Add(GetCheckOffDatamyRoomPlus(1, string.Empty, GetReportString(I18NStringKey.ChecklistMetaData), GetReportString(I18NStringKey.ChecklistMetaDataTest), GetReportString(I18NStringKey.ChecklistMetaDataCheck), GetReportString(I18NStringKey.ChecklistMetaDataVersion), "XQZ", DateTime.Now.ToString("MM/dd/yy")));


            // MyRoom+ 
            data.Rows.Add(GetCheckOffDatamyRoomPlus(1, "1", GetReportString(I18NStringKey.QS_SeettingsAndSchedules), GetReportString(I18NStringKey.SeettingsAndSchedules), GetReportString(I18NStringKey.SettingsAndSchedulesMP), GetReportString(I18NStringKey.ConfirmedCheckBox), string.Empty, string.Empty));
            // Group 1 test rows carry serial numbers "1" to "11" as strings, each with the
            // ConfirmedCheckBox text in DevicesConfirmed and empty Initials and Date cells.
            // Nothing counts the rows, so a new row needs the next number written in by hand.
            data.Rows.Add(GetCheckOffDatamyRoomPlus(1, "2", GetReportString(I18NStringKey.QS_LBackServerWrite), GetReportString(I18NStringKey.SeettingsAndSchedules), GetReportString(I18NStringKey.BackServerWrite), GetReportString(I18NStringKey.ConfirmedCheckBox), string.Empty, string.Empty));
            data.Rows.Add(GetCheckOffDatamyRoomPlus(1, "3", GetReportString(I18NStringKey.QS_VerifyQSCommunication), GetReportString(I18NStringKey.SeettingsAndSchedules), GetReportString(I18NStringKey.BackServerWrite), GetReportString(I18NStringKey.ConfirmedCheckBox), string.Empty, string.Empty));
            data.Rows.Add(GetCheckOffDatamyRoomPlus(1, "4", GetReportString(I18NStringKey.QMVariables), GetReportString(I18NStringKey.SeettingsAndSchedules), GetReportString(I18NStringKey.QClickCreateVariables), GetReportString(I18NStringKey.ConfirmedCheckBox), string.Empty, string.Empty));
            data.Rows.Add(GetCheckOffDatamyRoomPlus(1, "5", GetReportString(I18NStringKey.QEveryPage), GetReportString(I18NStringKey.QEveryPageTest), GetReportString(I18NStringKey.BackServerWrite), GetReportString(I18NStringKey.ConfirmedCheckBox), string.Empty, string.Empty));
            data.Rows.Add(GetCheckOffDatamyRoomPlus(1, "6", GetReportString(I18NStringKey.QWebsite), GetReportString(I18NStringKey.SeettingsAndSchedules), GetReportString(I18NStringKey.BackServerWrite), GetReportString(I18NStringKey.ConfirmedCheckBox), string.Empty, string.Empty));
            data.Rows.Add(GetCheckOffDatamyRoomPlus(1, "7", GetReportString(I18NStringKey.QApplication), GetReportString(I18NStringKey.SeettingsAndSchedules), GetReportString(I18NStringKey.BackServerWrite), GetReportString(I18NStringKey.ConfirmedCheckBox), string.Empty, string.Empty));
            data.Rows.Add(GetCheckOffDatamyRoomPlus(1, "8", GetReportString(I18NStringKey.QThirdPartyControl), GetReportString(I18NStringKey.SeettingsAndSchedules), GetReportString(I18NStringKey.LongClickPress), GetReportString(I18NStringKey.ConfirmedCheckBox), string.Empty, string.Empty));
            // Rows "9" to "11" join two localized strings with string.Format("{0}{1}"), which adds
            // no separator, so any spacing must come from the localized texts themselves.
            data.Rows.Add(GetCheckOffDatamyRoomPlus(1, "9", string.Format("{0}{1}", GetReportString(I18NStringKey.AdmaDualTech), GetReportString(I18NStringKey.QDevice)), GetReportString(I18NStringKey.Vacancy), GetReportString(I18NStringKey.VacancyOccupancy), GetReportString(I18NStringKey.ConfirmedCheckBox), string.Empty, string.Empty));
            data.Rows.Add(GetCheckOffDatamyRoomPlus(1, "10", string.Format("{0}{1}", GetReportString(I18NStringKey.AdmaPIRTech), GetReportString(I18NStringKey.QDevice)), GetReportString(I18NStringKey.SeettingsAndSchedules), GetReportString(I18NStringKey.LongClickPressSensor), GetReportString(I18NStringKey.ConfirmedCheckBox), string.Empty, string.Empty));
            data.Rows.Add(GetCheckOffDatamyRoomPlus(1, "11", string.Format("{0}{1}", GetReportString(I18NStringKey.AdmaUltraSonicTech), GetReportString(I18NStringKey.QDevice)), GetReportString(I18NStringKey.SeettingsAndSchedules), GetReportString(I18NStringKey.LongClickPressSensor), GetReportString(I18NStringKey.ConfirmedCheckBox), string.Empty, string.Empty));

            // Groups 2 to 4 each open with their own caption row, which differs from group 1's
            // only in the wiring heading and an empty DevicesConfirmed heading. Serial numbers
            // restart at "1" in each group, so GroupID together with SerialNumber tells rows
            // apart.
            data.Rows.Add(GetCheckOffDatamyRoomPlus(2, GetReportString(I18NStringKey.SerialNumber), GetReportString(I18NStringKey.DeviceWiringColon2), GetReportString(I18NStringKey.Test), GetReportString(I18NStringKey.ChecklistForColon), string.Empty, GetReportString(I18NStringKey.DeviceInstalledColon), GetReportString(I18NStringKey.Initials)));
            data.Rows.Add(GetCheckOffDatamyRoomPlus(2, "1", GetReportString(I18NStringKey.QS_LBackServerWrite), GetReportString(I18NStringKey.QVCRW_SeettingsAndSchedules), GetReportString(I18NStringKey.QVCRW_BackServerWrite), GetReportString(I18NStringKey.ConfirmedCheckBox), string.Empty, string.Empty));
            data.Rows.Add(GetCheckOffDatamyRoomPlus(2, "2", GetReportString(I18NStringKey.QS_VerifyQSCommunication), GetReportString(I18NStringKey.QVCRW_SeettingsAndSchedules), GetReportString(I18NStringKey.QVCRW_BackServerWrite), GetReportString(I18NStringKey.ConfirmedCheckBox), string.Empty, string.Empty));
            data.Rows.Add(GetCheckOffDatamyRoomPlus(2, "3", GetReportString(I18NStringKey.QWebsite), GetReportString(I18NStringKey.ButtonPress), GetReportString(I18NStringKey.ButtonResponse), GetReportString(I18NStringKey.ConfirmedCheckBox), string.Empty, string.Empty));
            data.Rows.Add(GetCheckOffDatamyRoomPlus(2, "4", GetReportString(I18NStringKey.QApplication), GetReportString(I18NStringKey.QVCRW_ButtonPress), GetReportString(I18NStringKey.FavoritesService), GetReportString(I18NStringKey.ConfirmedCheckBox), string.Empty, string.Empty));

            data.Rows.Add(GetCheckOffDatamyRoomPlus(3, GetReportString(I18NStringKey.SerialNumber), GetReportString(I18NStringKey.DeviceWiringColon3), GetReportString(I18NStringKey.Test), GetReportString(I18NStringKey.ChecklistForColon), string.Empty, GetReportString(I18NStringKey.DeviceInstalledColon), GetReportString(I18NStringKey.Initials)));
            // Group 3 rows reuse the QS_VerifyQSCommunication and QEveryPage texts, joined with
            // the QDevice suffix, and check against the Configuration text.
            data.Rows.Add(GetCheckOffDatamyRoomPlus(3, "1", string.Format("{0}{1}", GetReportString(I18NStringKey.QS_VerifyQSCommunication), GetReportString(I18NStringKey.QDevice)), GetReportString(I18NStringKey.SeettingsAndSchedules), GetReportString(I18NStringKey.Configuration), GetReportString(I18NStringKey.ConfirmedCheckBox), string.Empty, string.Empty));
            data.Rows.Add(GetCheckOffDatamyRoomPlus(3, "2", string.Format("{0}{1}", GetReportString(I18NStringKey.QEveryPage), GetReportString(I18NStringKey.QDevice)), GetReportString(I18NStringKey.SeettingsAndSchedules), GetReportString(I18NStringKey.Configuration), GetReportString(I18NStringKey.ConfirmedCheckBox), string.Empty, string.Empty));

            data.Rows.Add(GetCheckOffDatamyRoomPlus(4, GetReportString(I18NStringKey.SerialNumber), GetReportString(I18NStringKey.DeviceWiringColon4), GetReportString(I18NStringKey.Test), GetReportString(I18NStringKey.ChecklistForColon), string.Empty, GetReportString(I18NStringKey.DeviceInstalledColon), GetReportString(I18NStringKey.Initials)));
            data.Rows.Add(GetCheckOffDatamyRoomPlus(4, "1", string.Format("{0}{1}", GetReportString(I18NStringKey.QS_VerifyQSCommunication), GetReportString(I18NStringKey.QDevice)), GetReportString(I18NStringKey.ShadeVacancy), GetReportString(I18NStringKey.VacancyOccupancy), GetReportString(I18NStringKey.ConfirmedCheckBox), string.Empty, string.Empty));
            data.Rows.Add(GetCheckOffDatamyRoomPlus(4, "2", GetReportString(I18NStringKey.QEveryPage), GetReportString(I18NStringKey.ShadeVacancy), GetReportString(I18NStringKey.VacancyOccupancy), GetReportString(I18NStringKey.ConfirmedCheckBox), string.Empty, string.Empty));

            // The finished table holds 24 rows: 13 in group 1 (caption, metadata and 11 tests), 5
            // in group 2, 3 in group 3 and 3 in group 4.
            return data;
        }


    }
}
