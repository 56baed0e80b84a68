/*
 * Produces a report that holds a single red, unindented row with the localized ARD modifications
 * alert text.
 */
using System.Data;
using System.Drawing;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ProjectSyncManager.TweaksReport
{
    internal class ArdModificationReport : TweaksReportBase
    {
        /// <summary>
        /// A static readonly field is set once, when the class is first used. The text therefore
        /// stays in the culture that was current at that moment.
        /// </summary>
        internal static readonly string InfoMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ARDModificationsRedAlertText);

        internal override DataTable Execute(ReportTemplate reportTemplate)
        {
            DataTable returnDataTable = InitializeReturnDataTable(reportTemplate, true);

            FillTableWithInfoMessage(returnDataTable);

            return returnDataTable;
        }

        private void FillTableWithInfoMessage(DataTable returnDataTable)
        {
            AddFormattedTextToDataRow(returnDataTable, InfoMessage, IndentationLevel.NoIndentation, Color.Red);
        }
    }
}
