/*
 * Column names and bullet glyphs shared by reports built as data tables. IdColumnName and
 * DomianObjectBACnetIdColumnName both hold "ID", so they name the same column. The three bullet
 * strings are public static fields, not constants, so any code can reassign them, and the new
 * value then applies to every later use.
 */
namespace Belridor.Gulliver.DomainObjects.Reports
{
    public static class ReportDocumentConstants
    {
        /// <summary>
        /// Gets the name of the Request code in the datatable Variable.
        /// </summary>
        public const string VariableNameColumnName = "VariableName";
        /// <summary>
        /// Gets the name of the Request ID Column in the data table.
        /// </summary>
        public const string IdColumnName = "ID";
        /// <summary>
        /// Gets the name of the Request Integration ID Column in the data table.
        /// </summary>
        public const string IntegrationIdColumnName = "IntegrationID";
        /// <summary>
        /// Gets the name of the  HVAC Zone column in the data table.
        /// </summary>
        public const string HVACZoneNameColumnName = "HVACZoneName";
        /// <summary>
        /// Gets the name of the Request ID Column in the data table.
        /// </summary>
        public const string DomianObjectBACnetIdColumnName = "ID";
        /// <summary>
        /// Gets the name of the Request Name Column in the data table.
        /// </summary>
        public const string DomianObjectNameColumnName = "Name";
        /// <summary>
        /// Content Column Name.
        /// </summary>
        public const string ContentColumnName = "ReportText";
        /// <summary>
        /// Tab Index column name.
        /// </summary>
        public const string TabIndexColumnName = "TabIndex";

        /// <summary>
        /// These are plain column-name constants like the others, used as data table column keys
        /// next to ContentColumnName.
        /// </summary>
        public const string ContentColorColumnName = "ReportTextColor";
        public const string BoldTextColumnName = "BoldText";
        /// <summary>
        /// Gets or sets the bullet string.
        /// </summary>
        /// <value>The bullet string.</value>
        public static string BulletString = "●";

        /// <summary>
        /// Gets or sets the empty bullet string.
        /// </summary>
        /// <value>The empty bullet string.</value>
        public static string EmptyBulletString = "○";

        /// <summary>
        /// Square glyph, a third bullet style beside the filled and empty bullets above.
        /// </summary>
        public static string SquareBulltetString = "◾";
    }
}
