/*
 * Deletes every user mapping from the runtime project database by executing the del_UserMappingAll
 * command; the using block disposes the provider even if execution throws.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
namespace Belridor.Gulliver.Infrastructure.Utilities
{
    public static class PublishingHelper
    {
        public static void ClearUserMappingFromDB()
        {
            using (IDBProvider dataBaseProvider = DataAccessManager.NewActualRuntimeProjectProvider("del_UserMappingAll"))
            {
                dataBaseProvider.ExecuteNonQuery();
            }
        }
    }
}
