/*
 * Builds a new SqlServerDriver on every call, using the RuntimeProjectConnectionString property
 * read through the ServiceLocator singleton.
 */
namespace Belridor.Core.DataAccess {
    using Belridor.Services.Core.Infrastructure.Utils;

    public static class DataAccessManager {

        public static IDbProvider GetRuntimeDbProvider() {
            return new SqlServerDriver(Singleton<Services.Core.Infrastructure.Config.ServiceLocator>.Instance.GetProperty("RuntimeProjectConnectionString"));
        }
    }
}
