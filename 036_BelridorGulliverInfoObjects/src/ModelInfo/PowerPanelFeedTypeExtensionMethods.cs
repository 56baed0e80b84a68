/*
 * Maps a panel feed type to its short label, to its maximum input rating as text, and to a
 * difference score between two feed types. Feed types not listed give an empty string from both
 * string helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public static class PowerPanelFeedTypeExtensionMethods
    {
        public static string GetAbbreviation(this PowerPanelFeedType powerPanelFeedType)
        {
            String abbreviation = "";
            switch (powerPanelFeedType)
            {
                case PowerPanelFeedType.OnePhaseTwoWires:
                    abbreviation = "L2";
                    break;
                case PowerPanelFeedType.OnePhaseThreeWires:
                    abbreviation = "L3";
                    break;
                case PowerPanelFeedType.ThreePhaseFourWires:
                    abbreviation = "L4";
                    break;
                case PowerPanelFeedType.FeedThrough:
                    abbreviation = "FT";
                    break;
            }
            return abbreviation;
        }

        /// <summary>
        /// Returns the rating as a display string; only FeedThrough looks at the enclosure, giving
        /// "20" for QSDinRailPanel120V and "10" for any other enclosure.
        /// </summary>
        public static string GetMaxInput(this PowerPanelFeedType powerPanelFeedType, EnclosureType panelEnclosureType)
        {
            string returnValue = string.Empty;
            switch (powerPanelFeedType)
            {
                case PowerPanelFeedType.OnePhaseThreeWires:
                case PowerPanelFeedType.ThreePhaseFourWires:
                    returnValue = "125";
                    break;
                case PowerPanelFeedType.OnePhaseTwoWires:
                    returnValue = "63";
                    break;
                case PowerPanelFeedType.FeedThrough:
                    returnValue = panelEnclosureType == EnclosureType.QSDinRailPanel120V ? "20" : "10";
                    break;
            }
            return returnValue;
        }

        /// <summary>
        /// Equal types give 0; any two different types give the same value, the spread between the
        /// largest and smallest underlying values of the whole enum, whatever the two arguments
        /// are.
        /// </summary>
        public static int GetMaximumDifference(this PowerPanelFeedType powerPanelFeedType, PowerPanelFeedType feedType)
        {
            if (powerPanelFeedType == feedType)
            {
                return 0;
            }

            IEnumerable<int> values = from PowerPanelFeedType type in Enum.GetValues(typeof(PowerPanelFeedType))
                                      select (int)type; 
            return values.Max() - values.Min();

        }
    }
}
