/*
 * Event payload for discovery listeners, carrying a progress message and a flag set once discovery
 * has finished.
 */
namespace QsDeviceManager {
    public class DiscoveryProgressUpdateEventArgs : System.EventArgs {
        public string ProgressUpdate { get; set; }
        public bool DiscoveryComplete { get; set; }

        public DiscoveryProgressUpdateEventArgs(bool discoveryComplete, string progressUpdate) {
            ProgressUpdate    = progressUpdate;
            DiscoveryComplete = discoveryComplete;
        }
    }
}
