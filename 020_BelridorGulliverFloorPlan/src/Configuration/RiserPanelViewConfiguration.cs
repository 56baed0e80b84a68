/*
 * Riser panel style that adds a wrapping flag and keeps it when cloned.
 */
using Newtonsoft.Json;

namespace Belridor.Gulliver.FloorPlan.Configuration
{
    /// <summary>
    /// Riser panel configuration that can also allow its content to wrap
    /// </summary>
    public class RiserPanelViewConfiguration : RiserViewConfiguration
    {
        /// <summary>
        /// whether the panel content is allowed to wrap
        /// </summary>
        public bool AllowWrapping { get; set; }

        /// <summary>
        /// Reads the copy back as this type; the base Clone would read the JSON as
        /// RiserViewConfiguration and drop AllowWrapping.
        /// </summary>
        public override object Clone()
        {
            return JsonConvert.DeserializeObject<RiserPanelViewConfiguration>(JsonConvert.SerializeObject(this), new JsonSerializerSettings
            { PreserveReferencesHandling = PreserveReferencesHandling.All, DefaultValueHandling = DefaultValueHandling.Populate });
        }
    }
}
