/*
 * Picks a legacy panel interface strategy from the configured product type and uses it to swap a
 * panel's power panel interface for a QS interface. The choice is cached in a static field, so
 * ResetStrategy must be called before the next use whenever the product type may have changed.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.ModelViews.Utilities;

public class LegacyPanelInterfaceProvider
{
    private static ILegacyPanelInterfaceStrategy legacyPanelInterfaceStrategy;
    
    public static ILegacyPanelInterfaceStrategy LegacyPanelInterfaceStrategy {
        get {
            // QuantumResi (HW) and Quantum (Athena) each get their own strategy; for any other product type the
            // field stays null and the getter returns null.
            if (legacyPanelInterfaceStrategy == null) {
                if (GulliverConfiguration.Instance.ProductType == ProductType.QuantumResi) {
                    legacyPanelInterfaceStrategy = new HWLegacyPanelInterfaceStrategy();
                } else if (GulliverConfiguration.Instance.ProductType == ProductType.Quantum) {
                    legacyPanelInterfaceStrategy = new AthenaLegacyPanelInterfaceStrategy();
                }
            }
            
            return legacyPanelInterfaceStrategy;
        }
    }
    
    public static void AddInterfaceForLegacyPanel(EnclosureModelView panel)
    {
        if (panel != null) {
            LegacyPanelInterfaceStrategy?.ReplacePowerPanelInterfaceWithQSInterface(panel);            
        }
    }

    public static void ResetStrategy()
    {
        legacyPanelInterfaceStrategy = null;
    }
}
