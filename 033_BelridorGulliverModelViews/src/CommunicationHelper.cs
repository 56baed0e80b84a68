/*
 * Static helpers that reset or close communication with the runtime server's device command
 * server, which is reached through the RuntimeServerProxy instance for the monitor client. Resets
 * clear the connection validator before calling the server. The no-argument reset acts only in
 * Online communication mode. Before asking the server to reset, it reloads the processor system
 * map, saving the project first if it has unsaved changes.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.RuntimeServerProxy;

namespace Belridor.Gulliver.ModelViews
{
    public class CommunicationHelper
    {
        public static void ResetCommunication(string macAddress)
        {
            ProcIPLConnectionValidator.Instance.Clean();

            // Remote monitoring access is allowed only when IsmyRoomProject returns false and the
            // local NIC address was not chosen manually.
            bool allowRemoteMonitoringAccess = !ProjectModelView.GetInstance.IsmyRoomProject() && !GulliverConfiguration.Instance.IsLocalNicIPAddressSelectionManual;

            RuntimeServerProxy.RuntimeServerProxy.GetInstance(MonitorClient.GetInstance).GetDeviceCommandServer().ResetCommunication(macAddress, allowRemoteMonitoringAccess);
        }

        /// <summary>
        /// Reload the processor system map check with server and reset communication if generation for project is needed.
        /// </summary>
        public static void ResetCommunication()
        {
            // Case-insensitive match on the mode; in any other mode this method does nothing.
            if (string.Compare(GulliverConfiguration.Instance.CommunicationMode, "Online", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // The map reload, and any save it needs, happens before the validator is cleared
                // and the server is reset.
                ReloadProcessorSystemMap();

                ProcIPLConnectionValidator.Instance.Clean();
                RuntimeServerProxy.RuntimeServerProxy.GetInstance(MonitorClient.GetInstance).GetDeviceCommandServer().ResetCommunication();
            }
        }

        /// <summary>
        /// Cleans the instance of Communication Validator and calls reset communication API of device communication server
        /// which resets to current transition(TCL engine) only. If no transition is available, this will be a NOP.
        /// </summary>
        public static void ResetCommunicatorIfNeeded(bool resetSystemMap = true)
        {
            IExtendedDeviceCommandServer server = RuntimeServerProxy.RuntimeServerProxy.GetInstance(MonitorClient.GetInstance).GetDeviceCommandServer() as IExtendedDeviceCommandServer;

            // Servers that do not implement IExtendedDeviceCommandServer are skipped silently;
            // resetSystemMap is passed through unchanged.
            if (server != null)
            {
                server.ResetCommunicatorIfNeeded(resetSystemMap);
            }
        }

        /// <summary>
        /// Save the project and reload map only when we have file updates.
        /// </summary>
        public static void ReloadProcessorSystemMap()
        {
            // Saves only when there are unsaved changes; the map is reset either way.
            if (ProjectModelView.GetInstance.NeedsSave)
            {
                Project.SaveProject(false, true);
            }
            ProcessorToSystemMap.Instance.Reset();
        }

        /// <summary>
        /// Calls Dispose of RuntimeServer, this closes TCL and IPL connections with the device.
        /// </summary>
        public static void DisposeRuntimeServer()
        {            
            RuntimeServerProxy.RuntimeServerProxy.GetInstance(MonitorClient.GetInstance).DisposeRuntimeServer();
        }
    }
}
