/*
 * Style for the riser grid: separate borders and fonts for columns and rows, a page footer font,
 * alignment and margin, plus fixed sizes that never come from settings. Clone copies it through
 * JSON, like the panel styles.
 */
using System;
using System.Linq;
using System.Windows;
using Newtonsoft.Json;

namespace Belridor.Gulliver.FloorPlan.Configuration
{
    public class RiserGridViewConfiguration : Belridor.Gulliver.FloorPlan.Configuration.IRiserViewConfiguration, ICloneable
    {
        public BorderConfigration ColumnBorder { get; set; }
        public FontConfiguration ColumnFont { get; set; }
        public BorderConfigration RowBorder { get; set; }
        public FontConfiguration RowFont { get; set; }
        public FontConfiguration PageFooterFont { get; set; }
        /// <summary>
        /// Panel alignment configuration
        /// </summary>
        public AlignmentConfigration Alignment { get; set; }
        /// <summary>
        ///The is used to define a minimum width for all the columns
        /// </summary>
        public double RiserColumnMinWidth
        {
            // Get-only, so any value for it in the settings file is ignored on reading.
            get
            {
                return 1200;
            }
        }
        public double RiserLegendViewWidth
        {
            // Also fixed, at 240, and not settable from JSON.
            get
            {
                return 240;
            }
        }
        /// <summary>
        /// padding configuration or margin if used in panel
        /// </summary>
        public Thickness Margin { get; set; }


        /// <summary>
        ///Determines the width assigned to the NetworkCloudCheckBox column.The value is 1 for global network cloud
        /// </summary>
        public GridLength RiserNetworkCloudColumnWidth
        {
            // Star sizing shared with the device column's 8: if these are the only two star
            // columns and they split 900 pixels, this column gets 100 and the device column gets
            // 800.
            get
            {
                return new GridLength(1, GridUnitType.Star);
            }
        }

        /// <summary>
        ///Determines the width assigned to RiserDeviceViews column within RiserGridView.It defines the proportion of space occupied within the grid.
        /// </summary>
        public GridLength RiserGridColumnWidth
        {
            get
            {
                return new GridLength(8, GridUnitType.Star);
            }
        }

        /// <summary>
        /// Copies through a JSON round trip; the fixed sizes come from getters, so they are the
        /// same in the copy.
        /// </summary>
        public virtual object Clone()
        {
            return JsonConvert.DeserializeObject<RiserGridViewConfiguration>(JsonConvert.SerializeObject(this), new JsonSerializerSettings
            { PreserveReferencesHandling = PreserveReferencesHandling.All, DefaultValueHandling = DefaultValueHandling.Populate });
        }

    }
}
