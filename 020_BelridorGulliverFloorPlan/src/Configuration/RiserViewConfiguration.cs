/*
 * Style for one panel in the riser grid view: border, font, alignment and margin, with a deep copy
 * made through JSON.
 */
using System;
using System.Linq;
using System.Windows;
using Newtonsoft.Json;

namespace Belridor.Gulliver.FloorPlan.Configuration
{
    /// <summary>
    /// This class holds the configuration for the each panel objects withint riser gridview
    /// </summary>
    public class RiserViewConfiguration : Belridor.Gulliver.FloorPlan.Configuration.IRiserViewConfiguration, ICloneable
    {

        /// <summary>
        /// border configuration
        /// </summary>
        public BorderConfigration Border { get; set; }

        /// <summary>
        /// font configuration
        /// </summary>
        public FontConfiguration Font { get; set; }

        /// <summary>
        /// Panel alignment configuration
        /// </summary>
        public AlignmentConfigration Alignment { get; set; }


        /// <summary>
        /// padding configuration or margin if used in panel 
        /// </summary>
        public Thickness Margin { get; set; }

        /// <summary>
        /// Deep-copies by writing to JSON and reading back, so nested border, font and alignment
        /// objects become new instances. References shared inside the object are written once and
        /// rejoined, and members missing from the JSON get default values. Typeface is not
        /// serialized, so the copied font rebuilds it.
        /// </summary>
        public virtual object Clone()
        {
            return JsonConvert.DeserializeObject<RiserViewConfiguration>(JsonConvert.SerializeObject(this), new JsonSerializerSettings
            { PreserveReferencesHandling = PreserveReferencesHandling.All, DefaultValueHandling = DefaultValueHandling.Populate });

        }


    }

}
