/*
 * Builds the database and lowercased table-name keys used for schema and data table lookups.
 */
using Belridor.CodeGen.ModelBridj.Schema;
using System.Text.Json;
using static Belridor.CodeGen.ModelBridj.Integration.JsonExtra;

namespace Belridor.CodeGen.ModelBridj.Integration;

/// <summary>
/// Utility for N2M naming
/// </summary>
internal static class InfoNameTranslation
{
    internal static (InfoDatabase, string) GetTableKey(this JsonElement elem, out string tableName)
    {
        // The db value must match an InfoDatabase member name, or Enum.Parse throws.
        InfoDatabase db = Enum.Parse<InfoDatabase>(elem.GetProperty("db").GetString()!);
        tableName = elem.GetProperty("table").GetString()!;
        return db.GetTableKey(tableName);
    }

    internal static (InfoDatabase, string) GetTableKey(this InfoDatabase db, string tableName)
    {
        // Lowercasing makes Users and USERS both key as users.
        return (db, tableName.ToLowerInvariant());
    }
}
