/*
 * Maps each panel type to a fixed maximum load count through an extension method that holds no
 * state.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public static class PanelTypeExtensionMethods
    {
        private const int MaxLoadForXP = 48;
        private const int MaxLoadForGP = 144;
        private const int MaxLoadForCCP = 48;
        private const int MaxLoadForQSDinRailPanel = 512;
        /// <summary>
        /// Any PanelType value not listed in the switch returns 0; for example GP gives 144, XP and
        /// CCP give 48, and QSDinRailPanel gives 512.
        /// </summary>
        public static int GetMaxLoadsSupported(this PanelType panelType)
        {
            int maxLoads = 0;
            switch (panelType)
            {
                case PanelType.CCP:
                    maxLoads = MaxLoadForCCP;
                    break;
                case PanelType.GP:
                    maxLoads = MaxLoadForGP;
                    break;
                case PanelType.XP:
                    maxLoads = MaxLoadForXP;
                    break;
                case PanelType.QSDinRailPanel:
                    maxLoads = MaxLoadForQSDinRailPanel;
                    break;
            }
            return maxLoads;
        }
    }
}
