/*
 * Runs the project database's sel_NextIntegrationID query through a provider disposed by the using
 * block. It returns the query's Int32 scalar cast to uint.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.DomainObjects
{
    class IntegrationIdFetcher
    {
        public static uint NextId()
        {
            uint lastIntegrationId = 0;

            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_NextIntegrationID"))
            {
                lastIntegrationId = (uint) provider.ExecuteInt32Scalar();
            }
            return lastIntegrationId;
        }
    }
}
