/*
 * Chooses the editing template for a preference row when its cell enters edit mode. Unlike the
 * display selector, it checks the value type first and the ID second, so the same ID can get a
 * different editor under a different type. Booleans get a check box, decimal and float values a
 * combo box, and plain integers a text box. The color, integer-without-range and wattage types
 * pick per ID among a combo box, an editable combo box, three emergency-level editors and a
 * text-box default. Items that are not preferences, or whose type is not listed, get the base
 * selector's result.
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

public class PreferencesCellEditingTemplateSelector : DataTemplateSelector
{
    /// <summary>
    /// TextBoxTemplate is the default both for plain integers and for unlisted IDs in the color,
    /// integer-without-range and wattage branch.
    /// </summary>
    public required DataTemplate TextBoxTemplate { get; set; }
    public required DataTemplate ComboBoxTemplate { get; set; }
    public required DataTemplate CheckBoxTemplate { get; set; }
    public required DataTemplate EditableComboBoxTemplate { get; set; }
    public required DataTemplate EmergencyLevelEditingTemplate { get; set; }
    /// <summary>
    /// This editor serves a single emergency-level ID that the display selector does not list, so
    /// outside edit mode that row gets the template for its value type.
    /// </summary>
    public required DataTemplate ChromaZoneEmergencyLevelEditingTemplate { get; set; }
    /// <summary>
    /// The two emergency-level IDs listed last in the branch below use this editor.
    /// </summary>
    public required DataTemplate DaliEmergencyLevelEditingTemplate { get; set; }
    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        PreferenceModelViewBase preference = item as PreferenceModelViewBase;
        if (preference != null)
        {
            switch (preference.ValueType)
            {
                case PreferenceValueTypes.Boolean:
                    {
                        return CheckBoxTemplate;
                    }
                case PreferenceValueTypes.Decimal:
                case PreferenceValueTypes.Float:
                    {
                        //Simple flag will be displayed as check as they are represeting boolean true/false, all other regular preferece option will be dislayed as combo box with 1 and 0 
                        if (preference.Id == (uint)PreferenceInfoType.AutoCheckSoftwareforUpdate)
                        {
                            // Example: a float preference with any other ID gets ComboBoxTemplate,
                            // while the update-check ID gets a check box here, matching the
                            // boolean template the display selector gives it.
                            return CheckBoxTemplate;
                        }
                        return ComboBoxTemplate;
                    }
                case PreferenceValueTypes.Integer:
                    {
                        // Time-zone and time-zone-behavior integers are picked from a list, and
                        // other integers are typed in. Time-zone behavior is matched again in the
                        // branch below, so it gets a combo box under either value type.
                        if (preference.Id == (uint)PreferenceInfoType.TimeZone || preference.Id == (uint)PreferenceInfoType.TimeZoneBehavior)
                        {
                            return ComboBoxTemplate;
                        }
                        return TextBoxTemplate;
                    }
                case PreferenceValueTypes.ProgrammingColor:
                case PreferenceValueTypes.IntegerWithoutMinMax:
                case PreferenceValueTypes.DaliWattage:
                    {
                        // The ID lookup happens only inside this branch, so an emergency-level ID
                        // whose value type is Integer would get a text box from the Integer branch
                        // instead.
                        switch (preference.Id)
                        {
                            case (uint)PreferenceInfoType.EnergySavingLow:
                            case (uint)PreferenceInfoType.TimeZoneBehavior:
                            case (uint)PreferenceInfoType.RF_CommunicationThreshold:
                            case (uint)PreferenceInfoType.RF_SignalStrengthThreshold:
                            case (uint)PreferenceInfoType.DefaultProgrammingColorModel:
                            case (uint)PreferenceInfoType.DefaultDaliWattage:
                                {
                                    return ComboBoxTemplate;
                                }
                            // These three IDs let the user pick from a list or type a value that
                            // is not in it.
                            case (uint)PreferenceInfoType.InitialDefaultProgramingColor:
                            case (uint)PreferenceInfoType.AllHandledShadeGroupAddresses:
                            case (uint)PreferenceInfoType.PreferredRfMeshChannels:
                                {
                                    return EditableComboBoxTemplate;
                                }
                            // These IDs are the display selector's emergency-level list minus the
                            // two that are sent to DaliEmergencyLevelEditingTemplate below. A new
                            // emergency-level ID must be added to both selectors so that it
                            // displays and edits in step.
                            case (uint)PreferenceInfoType.DefaultEmergencyLevel_LEM_US:
                            case (uint)PreferenceInfoType.DefaultEmergencyLevel_DLM_US:
                            case (uint)PreferenceInfoType.DefaultEmergencyLevel_MLCT_US:
                            case (uint)PreferenceInfoType.DefaultEmergencyLevel_VCRX_US:
                            case (uint)PreferenceInfoType.DefaultEmergencyLevel_Keypad_US:
                            case (uint)PreferenceInfoType.EmergencyLevelPreference:
                            case (uint)PreferenceInfoType.DefaultEmergencyLevel_BP10x_US:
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
                            case (uint)PreferenceInfoType.DefaultEmergencyLevel_ResiLPM08V2:
                            case (uint)PreferenceInfoType.DefaultEmergencyLevel_CommercialRA3SBE4:
                            case (uint)PreferenceInfoType.DefaultEmergencyLevel_CommercialRA3SBE6:
                            case (uint)PreferenceInfoType.DefaultEmergencyLevel_CommercialRA3SBE8:
                            case (uint)PreferenceInfoType.DefaultEmergencyLevel_CommercialRA3SBE10:
                            case (uint)PreferenceInfoType.DefaultEmergencyLevel_ChromaOmni:
                                {
                                    return EmergencyLevelEditingTemplate;
                                }
                            case (uint)PreferenceInfoType.DefaultEmergencyLevel_ChromaZone:
                                {
                                    return ChromaZoneEmergencyLevelEditingTemplate;
                                }


                            case (uint)PreferenceInfoType.DefaultEmergencyLevel_ChroLuma:
                            case (uint)PreferenceInfoType.DefaultEmergencyLevel_CommercialRF2ECO8O:
                                {
                                    return DaliEmergencyLevelEditingTemplate;
                                }
                            // Any other ID in this branch is edited as free text.
                            default:
                                {
                                    return TextBoxTemplate;
                                }
                        }
                    }
            }
        }
        // Non-preference items and value types not handled above end here, and the base selector
        // returns null.
        return base.SelectTemplate(item, container);
    }

}
