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
        /// Any PanelType value not listed in the switch returns 0; for example GPPanel gives 144, XPPanel and
        /// CCPPanel give 48, and QSDinPanel gives 512.
        /// </summary>
        public static int GetMaxLoadsSupported(this PanelType panelType)
        {
            int maxLoads = 0;
            switch (panelType)
            {
                case PanelType.CCPPanel:
                    maxLoads = MaxLoadForCCP;
                    break;
                case PanelType.GPPanel:
                    maxLoads = MaxLoadForGP;
                    break;
                case PanelType.XPPanel:
                    maxLoads = MaxLoadForXP;
                    break;
                case PanelType.QSDinPanel:
                    maxLoads = MaxLoadForQSDinRailPanel;
                    break;
            }
            return maxLoads;
        }
    }
}
