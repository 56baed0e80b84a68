/*
 * Numbers two columns, PreferenceId 0 and PreferenceValue 1, separate from
 * GlobalPreferenceTableColumns.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    /// <summary>
    /// All column names related to preferences.
    /// </summary>
    public enum GlobalPreferenceColumns
    {
        PreferenceId,
        PreferenceValue
    }
}
