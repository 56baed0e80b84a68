/*
 * Holds the floor plan's current colour theme. When the theme changes, it asks every graphical
 * domain object of every floor plan in the open project to rebuild its graphics.
 */
using System;
using System.Windows;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.FloorPlan.Properties;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// Static class for themes
    /// </summary>
    [BelridorLogging]
    public static partial class FloorPlanTheme
    {
        /// <summary>
        /// Logger for the class
        /// </summary>
        private class LogT { }
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;

        /// <summary>
        /// Selected theme
        /// </summary>
        static Themes selectedTheme = Themes.Daylight;

        /// <summary>
        /// Selected theme
        /// </summary>
        public static Themes SelectedTheme
        {
            get { return selectedTheme; }
            set
            {
                // Setting the same theme returns early, so no redraw happens.
                if (selectedTheme == value) return;
                // The new value is stored before the project is fetched, so it stays in effect
                // even when no project is open or the refresh fails.
                selectedTheme = value;
                try
                {
                    Project project = Project.Fetch();
                    if (project == null) return;

                    foreach (var item in project.GetFloorPlanGraphicalItems())
                    {
                        item.GetGraphicalDomainObjects().ForEach(y => y.UpdateGraphicalData(true));
                    }
                }
                catch (Exception e)
                {

                    // Failures are logged and swallowed, so the setter still returns normally.
                    Log.LogError(e, "Error occurred while trying to fetch project on theme change {ErrorMessage}", e.Message);
                }
            }
        }


    }
}
