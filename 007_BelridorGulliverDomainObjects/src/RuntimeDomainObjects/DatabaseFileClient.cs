/*
 * Singleton file client for the project database. Around a publish it first unregisters all
 * runtime monitor properties and afterwards clears the project file manager's connection pool. It
 * allows a publish only when the runtime server is loaded, or running with exactly one connected
 * client.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using static Belridor.Gulliver.DomainObjects.Database.ProjectFileManagerDAO;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.RuntimeServerProxy;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects {

   [BelridorLogging]
   public class DatabaseFileClient : FileClient {
      private static DatabaseFileClient instance;

      private DatabaseFileClient()
          : base(FileType.Database) {
      }

      /// <summary>
      /// Created on the first read and reused on every later read.
      /// </summary>
      public static DatabaseFileClient GetInstance {
         get {
            if(instance == null) {
               instance = new DatabaseFileClient();
            }
            return instance;
         }
      }

      protected override void BeforePublish() {
         MonitorClient.GetInstance.UnregisterAllRuntimeProperties();
      }

      protected override void AfterPublish() {
         ProjectFileManager.ClearConnectionPool(); 
      }

      protected override bool CanPublish() {
         RuntimeServerProxy.RuntimeServerProxy proxy = RuntimeServerProxy.RuntimeServerProxy.GetInstance(MonitorClient.GetInstance);

         bool canPublish = false;

         // Example: Running with two clients is refused and logged, Running with one client is
         // allowed, and Loaded is allowed whatever the client count.
         if(proxy.ServerStatus == ServerStatus.Loaded || 
            (proxy.ServerStatus == ServerStatus.Running && proxy.Clients.Count == 1)) {

            canPublish = true;
         } else {
            Log.LogInformation("Cannot publish file and server status is: {ServerStatus} and no. of connected clients are {ClientCount}", 
               proxy.ServerStatus, proxy.Clients.Count);
         }

         return canPublish;
      }

      private static ILogger<DatabaseFileClient> Log { get => BelridorLogging<DatabaseFileClient>.Log; }
   }
}
