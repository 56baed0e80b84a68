/*
 * Contract for an owner of BelridorDataRow instances, through which a row can be removed, a SQL
 * statement can be written, and pending changes can be flagged with NeedsSave.
 */
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler
{
    /// <summary>
    /// Internal, so only code in this assembly can implement or call it.
    /// </summary>
    internal interface IBelridorDataRowOwner
    {
        /// <summary>
        /// Removes the data row.
        /// </summary>
        /// <param name="dataRow">The data row.</param>
        void RemoveDataRow(BelridorDataRow dataRow);
        /// <summary>
        /// Gets or sets a value indicating whether [needs save].
        /// </summary>
        /// <value><c>True</c> if [needs save]; otherwise, <c>false</c>.</value>
        bool NeedsSave { get; set; }
        /// <summary>
        /// Writes the data row.
        /// </summary>
        /// <param name="sqlStatement">The SQL statement.</param>
        void WriteDataRow(string sqlStatement);
    }
}
