/*
 * Chooses the read-only display template for a preference row in a grid. The preference ID is
 * checked before the value type: a fixed list of emergency-level IDs gets the emergency-level
 * template, and the update-check preference always gets the boolean template. Only after that does
 * the value type decide: numeric, color and wattage types show as text and booleans as the boolean
 * template. Unlisted types, and items that are not preferences, fall back to the base selector.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.UIFramework.WpfCore.Converters;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting;

public class PerferenceCellTemplateSelector : DataTemplateSelector
{
    /// <summary>
    /// This template covers boolean preferences and also the update-check preference, whatever its
    /// value type.
    /// </summary>
    public required DataTemplate BooleanTypeTemplate { get; set; }
    public required DataTemplate TextTypeTemplate { get; set; }
    /// <summary>
    /// Every ID in the emergency-level case list below gets this template.
    /// </summary>
    public required DataTemplate EmergancyLevelTemplate { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        PreferenceModelViewBase preference = item as PreferenceModelViewBase;

        if (preference != null)
        {
            // IDs are compared as uint, so Id must hold the enum value converted to uint. For
            // example, an emergency-level preference whose value type is Integer still gets the
            // emergency-level template, because this switch returns before the type switch runs.
            switch (preference.Id)
            {
                case (uint)PreferenceInfoType.AutoCheckSoftwareforUpdate:
                    {
                        return BooleanTypeTemplate;
                    }

                case (uint)PreferenceInfoType.DefaultEmergencyLevel_LEM_US:
                case (uint)PreferenceInfoType.DefaultEmergencyLevel_DLM_US:
                case (uint)PreferenceInfoType.DefaultEmergencyLevel_MLCT_US:
                case (uint)PreferenceInfoType.DefaultEmergencyLevel_VCRX_US:
                case (uint)PreferenceInfoType.DefaultEmergencyLevel_Keypad_US:
                case (uint)PreferenceInfoType.EmergencyLevelPreference:
                case (uint)PreferenceInfoType.DefaultEmergencyLevel_BP10x_US:
                case (uint)PreferenceInfoType.DefaultEmergencyLevel_ChromaOmni:
                case (uint)PreferenceInfoType.DefaultEmergencyLevel_CommercialDM8D:
                case (uint)PreferenceInfoType.DefaultEmergencyLevel_CommercialDM8Dr:
                case (uint)PreferenceInfoType.DefaultEmergencyLevel_CommercialDM16:
                case (uint)PreferenceInfoType.DefaultEmergencyLevel_CommercialDM16D:
                case (uint)PreferenceInfoType.DefaultEmergencyLevel_CommercialDM4R:
                case (uint)PreferenceInfoType.DefaultEmergencyLevel_ResiTT9B:
                case (uint)PreferenceInfoType.DefaultEmergencyLevel_ResiHT9B:
                case (uint)PreferenceInfoType.DefaultEmergencyLevel_ResiTTIP9B:
                case (uint)PreferenceInfoType.DefaultEmergencyLevel_ResiHTIP9B:
                case (uint)PreferenceInfoType.DefaultEmergencyLevel_ResiTT8B:
                case (uint)PreferenceInfoType.DefaultEmergencyLevel_ResiHT8B:
                case (uint)PreferenceInfoType.DefaultEmergencyLevel_ResiSHIP8B:
                case (uint)PreferenceInfoType.DefaultEmergencyLevel_ResiTTIP8B:
                case (uint)PreferenceInfoType.DefaultEmergencyLevel_ResiHTIP8B:
                case (uint)PreferenceInfoType.DefaultEmergencyLevel_ResiSHIP9B:
                case (uint)PreferenceInfoType.DefaultEmergencyLevel_RP2:
                case (uint)PreferenceInfoType.DefaultEmergencyLevel_VCRX2:
                case (uint)PreferenceInfoType.DefaultEmergencyLevel_CommercialRA3DG10:
                case (uint)PreferenceInfoType.DefaultEmergencyLevel_CommercialRA3SBE4:
                case (uint)PreferenceInfoType.DefaultEmergencyLevel_CommercialRA3SBE6:
                case (uint)PreferenceInfoType.DefaultEmergencyLevel_CommercialRA3SBE8:
                case (uint)PreferenceInfoType.DefaultEmergencyLevel_CommercialRA3SBE10:
                case (uint)PreferenceInfoType.DefaultEmergencyLevel_ResiLPM08V2:
                case (uint)PreferenceInfoType.DefaultEmergencyLevel_ChroLuma:
                case (uint)PreferenceInfoType.DefaultEmergencyLevel_CommercialRF2ECO8O:
                    {
                        return EmergancyLevelTemplate;
                    }
            }

            // Only IDs not listed above reach this switch; value types not named here fall through
            // to the base selector.
            switch (preference.ValueType)
            {
                case PreferenceValueTypes.Integer:
                case PreferenceValueTypes.Decimal:
                case PreferenceValueTypes.Float:
                case PreferenceValueTypes.IntegerWithoutMinMax:
                case PreferenceValueTypes.ProgrammingColor:
                case PreferenceValueTypes.DaliWattage:
                    {
                        return TextTypeTemplate;
                    }
                case PreferenceValueTypes.Boolean:
                    {
                        return BooleanTypeTemplate;
                    }
            }
        }
        // The base DataTemplateSelector returns null, so no template is chosen for this cell.
        return base.SelectTemplate(item, container);
    }

}
