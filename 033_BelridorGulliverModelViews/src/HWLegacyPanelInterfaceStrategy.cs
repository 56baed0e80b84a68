/*
 * Upgrades a legacy panel in place through LegacyPowerPanelUpgradeHelper. A panel without a QS
 * interface gets the spec-grade interface if it is LegacyGP, and otherwise one based on its model
 * info. A panel that already has one has its RPM moved to the legacy panel interface.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.ModelViews
{
    public class HWLegacyPanelInterfaceStrategy : ILegacyPanelInterfaceStrategy
    {
        public void ReplacePowerPanelInterfaceWithQSInterface(EnclosureModelView panel)
        {
            if (!panel.ContainsQSInterfaceForLegacyPanel)
            {
                if (panel.EnclosureType == EnclosureType.LegacyGP)
                {
                    LegacyPowerPanelUpgradeHelper.AddQSInterfaceForSpecGradePanel(panel);
                }
                else
                {
                    LegacyPowerPanelUpgradeHelper.AddQSInterfaceBasedOnContainedModelInfo(panel);
                }
            }
            else
            {
                LegacyPowerPanelUpgradeHelper.MoveRPMToLegacyPanelInterface(panel);
            }
        }
    }
}
