/*
 * Says whether the app waits for the user at prompts or proceeds unattended with defaults.
 */
using Belridor.Gulliver.PlaceFirst.ConnectSyncCommunication;

using Newtonsoft.Json;

namespace Belridor.Gulliver.PlaceFirst
{
    public enum ApplicationModeType
    {
        UserInteractionMode, // App should wait for user's response for any interaction, Eg: to show Confimation Message
        BackgroundWorkerMode, //App should not wait for user's response for any interaction like Confimation Message, Ok to set default parameter
        // named by 047, written here; number not in the first commit
        OnPremi = 6
    }
}
