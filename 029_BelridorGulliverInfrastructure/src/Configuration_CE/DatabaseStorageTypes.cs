/*
 * Storage backend choice: SQL Server Express, SQL Server CE or XML files; SQLServerExpress is 0,
 * so an unset value selects it.
 */
namespace Belridor.Gulliver.Infrastructure.Configuration_CE
{
    /// <summary>
    /// Defines the supported database types.
    /// </summary>
    /// <remarks>
    /// The integer values of these enumerations should remain stable in order to support persisted data.
    /// </remarks>
    public enum DatabaseStorageTypes
    {
        SQLServerExpress = 0,
        SQLServerCE = 1,
        XML = 2
    }
}
