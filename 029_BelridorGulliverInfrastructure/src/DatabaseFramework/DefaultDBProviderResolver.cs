/*
 * A resolver that never supplies a provider: both lookups set the out value to null and return
 * false, whatever procedure names are passed.
 */

using Belridor.PCDesigner.DatabaseAccessServices;
namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    class DefaultDBProviderResolver: IDBProviderResolver
    {
        #region IDBProviderResolver Members

        public bool TryGetDataSetProvider(string deleteStoredProcedureName, string insertStoredProcedureName, string selectStoredProcedureName, string updateStoredProcedureName, out IDBProvider dBProvider)
        {
            dBProvider = null;
            return false;
        }

        public bool TryGetProvider(string storedProcedureName, out IDBProvider dBProvider)
        {
            dBProvider = null;
            return false;
        }

        #endregion
    }
}
