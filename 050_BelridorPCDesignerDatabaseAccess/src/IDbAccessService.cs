/*
 * Every generic member requires a reference type. All data operations are asynchronous, and each
 * write, delete or execute reports its outcome as Task<bool>. CheckDatabaseIntegrity alone is
 * synchronous and returns lists of strings keyed by string.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belridor.PCDesigner.DatabaseAccessServices
{
    public interface IDbAccessService
    {
        Task<IEnumerable<T>> SelectAllAsync<T>() where T : class;
        Task<T> SelectAsync<T>(string columnName, object columnValue) where T : class;
        Task<bool> UpdateAsync<T>(T entityToUpdate) where T : class;
        Task<bool> InsertAsync<T>(T entityToInsert) where T : class;
        Task<bool> ExecuteAsync<T>(string queryToExecute, T entity) where T : class;
        Task<bool> DeleteAsync<T>(string columnName, object columnValue) where T : class;
        Task<bool> ExecuteWithinTransactionAsync(List<(string query, object entity)> queryAndEntityCollection);
        Dictionary<string, List<string>> CheckDatabaseIntegrity();
    }
}
