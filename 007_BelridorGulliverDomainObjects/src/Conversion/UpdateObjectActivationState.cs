/*
 * For Quantum product types, clears the in-memory cache and then runs the
 * UpdateObjectActivationState.sql resource script on a new connection with an optional
 * transaction; other product types are left untouched.
 */
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.Conversion
{
    /// <summary>
    /// Project after conversion should get their object activation state refreshed. Bug 2D17854
    /// </summary>
    public class UpdateObjectActivationState
    {
        private const string SQLSERVER_SCRIPT_PATH = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.PostConversionScripts.";

        public static void Convert(GulliverApplicationId softwareApplicationId, ProductType dbProductType, IDBConversionInformation dbConversionInformation)
        {
            if (dbProductType.IsQuantumProduct())
            {
                using (dbConversionInformation.CreateNewOpenConnectionWithOptionalTransaction())
                {
                    // Clearing comes before the script, so any object loaded after this step is
                    // read from the database as the script left it.
                    Cache.GetCache().Clear();
                    ConversionUtilities.ExecuteResourceAsScript(dbConversionInformation, SQLSERVER_SCRIPT_PATH + "UpdateObjectActivationState.sql");
                }
            }
        }
    }
}
