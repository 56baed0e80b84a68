/*
 * Maps a column-name identifier to a suffix for panel schedule column names: only Second gets
 * "_ForSecondLoad", and every other value, including a numeric value with no named member, gets an
 * empty string.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// PanelScheduleColumnNameIdentifier enum extension methods.
    /// </summary>
    public static class PanelScheduleColumnNameIdentifierExtensionMethods
    {
        /// <summary>
        /// Gets appendable suffix to be appended to Panel Schedule column name.
        /// </summary>
        /// <param name="panelScheduleColumnNameIdentifier">instance of enum.</param>
        /// <returns>Appendable as suffix to column name if exist else empty string.</returns>
        public static string GetSuffixForColumn(this PanelScheduleColumnNameIdentifier panelScheduleColumnNameIdentifier)
        {
            var appendableString = string.Empty;
            if (panelScheduleColumnNameIdentifier == PanelScheduleColumnNameIdentifier.Second)
            {
                appendableString = "_ForSecondLoad";
            }

            return appendableString;
        }
    }
}
