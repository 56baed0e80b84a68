/*
 * Turns a power panel size into a display abbreviation, a number that depends on whether the panel
 * is a satellite, and localized dimension text from the I18N string manager. It also supplies the
 * fixed set of Athena panel sizes. Sizes not handled in a switch fall through to an empty string
 * or zero.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public static class PowerPanelSizeExtensionMethods
    {
        /// <summary>
        /// Mini has no case, so it yields an empty abbreviation.
        /// </summary>
        public static String GetAbbreviation(this PowerPanelSize powerPanelSize)
        {
            String abbreviation = "";
            switch (powerPanelSize)
            {
                case PowerPanelSize.Standard:
                    abbreviation = "3";
                    break;
                case PowerPanelSize.Large:
                    abbreviation = "6";
                    break;
            }
            return abbreviation;
        }

        /// <summary>
        /// For a non-satellite panel Standard is 4 and Large is 8, while Mini and any other size
        /// give 0; so Mini returns 2 only when isSatellitePanel is true.
        /// </summary>
        public static int GetValue(this PowerPanelSize powerPanelSize, bool isSatellitePanel)
        {
            int returnValue = 0;
            // Satellite panels start at 2 and then go 6 and 10
            if (isSatellitePanel)
            {
                switch (powerPanelSize)
                {
                    case PowerPanelSize.Mini: returnValue = 2; break;
                    case PowerPanelSize.Standard: returnValue = 6; break;
                    case PowerPanelSize.Large: returnValue = 10; break;
                    default: break;
                }
            }
            else
            {
                switch (powerPanelSize)
                {
                    case PowerPanelSize.Standard: returnValue = 4; break;
                    case PowerPanelSize.Large: returnValue = 8; break;
                }
            }
            return returnValue;
        }

        public static string GetDimensions(this PowerPanelSize powerPanelSize)
        {
            string returnValue = string.Empty;
            switch (powerPanelSize)
            {
                case PowerPanelSize.Mini:
                    returnValue = VisualIdManager.GetManager().GetString(I18NStringKey.POWERPANELPLACEMENT_MINI);
                    break;
                case PowerPanelSize.Standard:
                    returnValue = VisualIdManager.GetManager().GetString(I18NStringKey.POWERPANELPLACEMENT_STANDARD);
                    break;
                case PowerPanelSize.Large:
                    returnValue = VisualIdManager.GetManager().GetString(I18NStringKey.POWERPANELPLACEMENT_LARGE);
                    break;
            }
            return returnValue;
        }

        /// <summary>
        /// Builds a new list on every call, in the order Mini, Standard, Large, so one caller's
        /// copy is never shared with another's.
        /// </summary>
        public static IEnumerable<PowerPanelSize> GetAllAthenaPowerPanelSizes()
        {
            IEnumerable<PowerPanelSize> athenaPowerPanelSizes = new List<PowerPanelSize>()
                    { PowerPanelSize.Mini, PowerPanelSize.Standard, PowerPanelSize.Large};
            return athenaPowerPanelSizes;
        }
    }
}
