/*
 * Declares a titled table whose headers and data rows are read-only collections, changed only
 * through the add and remove methods.
 */
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.OneLineDrawLibrary;

public interface IBelridorTable
{
    string Title { get; }

    /// <summary>
    /// Header count sets the table's column count, and each header's Width is read as a percentage
    /// of the table width.
    /// </summary>
    ReadOnlyCollection<BelridorHeader> BelridorHeaders { get; }

    ReadOnlyCollection<BelridorDataRow> BelridorDataRows { get; }

    void AddHeader(BelridorHeader belridorHeader);

    void AddDataRow(BelridorDataRow belridorDataRow);

    void RemoveDataRow(BelridorDataRow belridorDataRow);
}
