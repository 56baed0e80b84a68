using Belridor.PCDesigner.DatabaseAccessServices;
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
/// <summary>
/// Defines the interface for a resolver of <see cref="IDBProvider"/>.
/// </summary>
public interface IDBProviderResolver
{
    /// <summary>
    /// Retrieves a provider capable of performing the provided stored procedures.
    /// </summary>
    bool TryGetDataSetProvider(string deleteStoredProcedureName, string insertStoredProcedureName, string selectStoredProcedureName, string updateStoredProcedureName, out IDBProvider dBProvider);
    
    /// <summary>
    /// Retrieves a provider capable of perfoming the stored procedure.
    /// </summary>
    bool TryGetProvider(string storedProcedureName, out IDBProvider dBProvider);
}
}
