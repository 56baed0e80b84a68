/*
 * Shapes the body of a scene recall. The scene is named by a link string, serialized under the
 * LeapJsonTags.HrefTag key.
 */
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
    public class GoToSceneCommand : LeapCommand
    {
        public GoToSceneParameters GoToSceneParameters { get; set; }
    }

    public class GoToSceneParameters
    {
        public CurrentScene CurrentScene { get; set; }
    }

    public class CurrentScene
    {
        [JsonProperty(LeapJsonTags.HrefTag)]
        public string Href { get; set; }
    }
}
