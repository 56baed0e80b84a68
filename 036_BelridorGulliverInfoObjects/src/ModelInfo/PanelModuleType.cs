/*
 * Panel module kinds numbered by declaration order, from ESNModule = 0 to WireLandingBoardModule =
 * 3. There is no Unknown member, so an unassigned value reads as ESNModule.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public enum PanelModuleType
    {
        [I18NInformation(34698)]
        ESNModule,
        [I18NInformation(34699)]
        ControlModule,
        [I18NInformation(34700)]
        PowerSupplyModule,
        [I18NInformation(34701)]
        WireLandingBoardModule,
        // members named by 007, written here; numbers not in the first commit
        PowerSupply,
        DINModule,
        ControlEquipment,
        WireLandingBoard
    }
}
