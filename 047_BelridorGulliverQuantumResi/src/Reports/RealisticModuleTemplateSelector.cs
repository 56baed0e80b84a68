/*
 * Chooses the WPF data template for a module diagram in the load wiring report. The choice rests
 * on a LoadWiringReportConfiguration's device type, model appearance and multi-feed or panel
 * flags. Each template is assigned through the properties, typically from XAML. SelectTemplate
 * starts from RealisticModuleTemplate and switches only when a branch matches. Any other item, or
 * a configuration no branch covers, therefore gets the generic template. The outer branches are
 * tested in order, and only the first matching one applies.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class RealisticModuleTemplateSelector : DataTemplateSelector
{
    public DataTemplate RealisticSwitchingModuleTemplate
    {
        get;
        set;
    }
    public DataTemplate RealisticZeroToTenModuleTemplate
    {
        get;
        set;
    }
    public DataTemplate RealisticMotorModuleTemplate
    {
        get;
        set;
    }

    public DataTemplate RealisticAFCIDRPMotorModuleTemplate
    {
        get;
        set;
    }

    public DataTemplate RealisticAdaptiveModuleTemplate
    {
        get;
        set;
    }

    public DataTemplate RealisticModuleTemplate
    {
        get;
        set;
    }

    public DataTemplate RealisticEcoDaliModuleTemplate
    {
        get;
        set;
    }

    public DataTemplate ControlAssemblyRealisticControlTemplate
    {
        get;
        set;
    }

    public DataTemplate RealisticAdaptiveSwitching1ATemplate
    {
        get;
        set;
    }

    public DataTemplate RealisticAFCIDRPAdaptiveModuleTemplate
    {
        get;
        set;
    }

    public DataTemplate RealisticCacharBulbulModuleTemplate
    {
        get;
        set;
    }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        // This default is returned for non-configuration items and for every unmatched case.
        var template = RealisticModuleTemplate;
        if (item is LoadWiringReportConfiguration loadWiringContent)
        {
            if (loadWiringContent.LoadWiringDeviceType == LoadWiringDeviceType.DriverServiceModule)
            {
                // The "is DPMKits" test guards the cast, so a null or non-DPMKits appearance goes
                // to the adaptive template. Only DPM_Motor gets the motor variant.
                if ((loadWiringContent.ModelAppearance is ModelAppearanceType.DPMKits) && ((ModelAppearanceType.DPMKits)loadWiringContent.ModelAppearance) == ModelAppearanceType.DPMKits.DPM_Motor)
                {
                    template = RealisticAFCIDRPMotorModuleTemplate;
                }
                else
                    template = RealisticAFCIDRPAdaptiveModuleTemplate;

            }
            else if (loadWiringContent.LoadWiringDeviceType == LoadWiringDeviceType.EcoSystemModule)
            {
                // For eco system modules, an adaptive 1A switch wins, then a control assembly
                // appearance; anything else keeps the default.
                if ((loadWiringContent.ModelAppearance is ModelAppearanceType.DPMKits) && ((ModelAppearanceType.DPMKits)loadWiringContent.ModelAppearance).IsDPMAdaptiveSwitch1A())
                {
                    template = RealisticAdaptiveSwitching1ATemplate;
                }
                else if (loadWiringContent.ModelAppearance != null && loadWiringContent.ModelAppearance.Equals(ModelAppearanceType.DPMKits.DPM_ControlAssemblyRealistic))
                {
                    template = ControlAssemblyRealisticControlTemplate;
                }
            }
            else if (loadWiringContent.LoadWiringDeviceType == LoadWiringDeviceType.QuantumMicrosystemModule && (loadWiringContent.ModelAppearance != null) && loadWiringContent.ModelAppearance.Equals(ModelAppearanceType.DPMKits.DPM_Cachar))
            {
                // A Cachar microsystem module gets the Cachar/Bulbul template when it is
                // multi-feed and the adaptive template otherwise. Microsystem modules with other
                // appearances fall through to the later branches.
                if(loadWiringContent.IsMultiFeedDevice)
                {
                    template = RealisticCacharBulbulModuleTemplate;
                }
                else
                {
                    template = RealisticAFCIDRPAdaptiveModuleTemplate;
                }
            }
            else if (loadWiringContent.IsModularPanel && loadWiringContent.ModelAppearance != null)
            {
                if ((loadWiringContent.ModelAppearance is ModelAppearanceType.DPMKits))
                {
                    // Adaptive or switch DPM kits return at once and skip the equality checks
                    // below.
                    if (((ModelAppearanceType.DPMKits)loadWiringContent.ModelAppearance).IsDPMAdaptive() || ((ModelAppearanceType.DPMKits)loadWiringContent.ModelAppearance).IsDPMSwitch())
                    {
                        template = RealisticAdaptiveModuleTemplate;
                        return template;
                    }
                }

                // The remaining modular-panel appearances map one-to-one. For example, DPM_Motor,
                // if neither adaptive nor switch, reaches this chain and gets the motor template;
                // an appearance matching none of them keeps the default.
                if (loadWiringContent.ModelAppearance.Equals(ModelAppearanceType.DPMKits.DPM_0To10))
                {
                    template = RealisticZeroToTenModuleTemplate;
                }
                else if (loadWiringContent.ModelAppearance.Equals(ModelAppearanceType.DPMKits.DPM_Motor))
                {
                    template = RealisticMotorModuleTemplate;
                }
                else if (loadWiringContent.ModelAppearance.Equals(ModelAppearanceType.DPMKits.Eco_Dali2W) || loadWiringContent.ModelAppearance.Equals(ModelAppearanceType.DPMKits.DPM_DaliECOSysWithdriver) || loadWiringContent.ModelAppearance.Equals(ModelAppearanceType.DPMKits.DPM_DimectSwitch))
                {
                    // Three appearances share the Eco Dali template.
                    template = RealisticEcoDaliModuleTemplate;
                }
                else if (loadWiringContent.ModelAppearance.Equals(ModelAppearanceType.DPMKits.DPM_ControlAssemblyRealistic))
                {
                    template = ControlAssemblyRealisticControlTemplate;
                }
            }
            else if((loadWiringContent.ModelAppearance is ModelAppearanceType.DPMKits) && ((ModelAppearanceType.DPMKits)loadWiringContent.ModelAppearance).IsDPMAdaptiveSwitch1A())
            {
                // Configurations not caught above, of any device type, still get the 1A template
                // when their appearance is an adaptive 1A switch.
                template = RealisticAdaptiveSwitching1ATemplate;
            }
        }
        return template;
    }
}
