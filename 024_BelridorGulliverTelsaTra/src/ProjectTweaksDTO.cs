/*
 * Maps a single any_tweaks_made flag from JSON to a bool.
 */
using Newtonsoft.Json;
namespace Belridor.Gulliver.TelsaTra
{
    public class ProjectTweaksDTO
    {
        [JsonProperty("any_tweaks_made")]
        public bool TweaksExist { get; set; }

    }
}
