/*
 * Maps enclosure types and control station device types to whether an equipment-locations grid
 * column should be shown. EnclosureTypeToBoolean holds the per-enclosure column table, and
 * EnclosureTypeToVisibility turns its answer into Visible or Collapsed. The private compatibility
 * check does the same for control station devices: it starts from compatible and then applies the
 * product-type rules, and DeviceTypeToColumnVisibilityConverter exposes the result as Visible or
 * Collapsed. A column not named in a case falls to false in the enclosure table but stays visible
 * in the device table.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.QuantumResi.Design.Devices.EquipmentLocations;
using System.Windows;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.QuantumResi.Design.EquipmentLocations.Converters
{
    public static class ConverterHelper
    {
        /// <summary>
        /// Every break leaves the switch and reaches the final false, so a case shows only the
        /// columns it lists. MicroCore is the reverse and shows every column except ClosureType.
        /// For example, FC8 with Voltage returns false and FC8 with PanelId returns true.
        /// </summary>
        public static bool EnclosureTypeToBoolean(EnclosureType enclosureType,EnclosureDeviceType enclosureDeviceType,  ExtendedDataGridColumnType equipmentLocationsColumnType)
        {
            switch (enclosureType)
            {
                case EnclosureType.MicroCore:
                    {
                        if (equipmentLocationsColumnType == ExtendedDataGridColumnType.ClosureType)
                        {
                            return false;
                        }
                        return true;
                    }
                case EnclosureType.FC8:
                    {
                        if (equipmentLocationsColumnType == ExtendedDataGridColumnType.Zone ||
                            equipmentLocationsColumnType == ExtendedDataGridColumnType.PanelId ||
                            equipmentLocationsColumnType == ExtendedDataGridColumnType.ClosureType ||
                             equipmentLocationsColumnType == ExtendedDataGridColumnType.ModelNumber)
                        {
                            return true;
                        }
                        // Any other FC8 column returns false here, including InputType and
                        // Interface, which the FC16 group can show.
                        break;
                    }
                case EnclosureType.FC16:
                case EnclosureType.LUMSA:
                case EnclosureType.ProjectorScreenMCAMGroup:
                case EnclosureType.ProjectorScreenMCAM:
                    {
                        // For this group ModelNumber and ClosureType are always shown, and
                        // InputType is shown for every device except BelridorCcoInput. Interface
                        // and InterfaceQuantity are shown only for BelridorSumpInterface and
                        // BelridorVccInterface devices, so FC16 with a BelridorCcoInput device and
                        // the Interface column returns false.
                        switch (equipmentLocationsColumnType)
                        {
                            case ExtendedDataGridColumnType.ModelNumber:
                            case ExtendedDataGridColumnType.ClosureType:
                                return true;

                            case ExtendedDataGridColumnType.InputType:
                                if (enclosureDeviceType == EnclosureDeviceType.BelridorCcoInput)
                                {
                                    return false;
                                }
                                return true;

                            case ExtendedDataGridColumnType.Interface:
                            case ExtendedDataGridColumnType.InterfaceQuantity:
                                if (enclosureDeviceType == EnclosureDeviceType.BelridorSumpInterface ||
                                      enclosureDeviceType == EnclosureDeviceType.BelridorVccInterface)
                                {
                                    return true;
                                }
                                // This break leaves only the inner switch, and the outer break
                                // then reaches the false return.
                                break;
                        }
                        break;
                    }
                case EnclosureType.DpmA8U5:
                case EnclosureType.DpmA:
                    {
                        // Only LampWattage and LampQuantity are shown, so DpmA with ModelNumber
                        // returns false, unlike the default case.
                        if (equipmentLocationsColumnType == ExtendedDataGridColumnType.LampWattage ||
                            equipmentLocationsColumnType == ExtendedDataGridColumnType.LampQuantity)
                        {
                            return true;
                        }
                        break;
                    }
                case EnclosureType.CombinedELV:
                    {
                        if (equipmentLocationsColumnType == ExtendedDataGridColumnType.Emergency ||
                             equipmentLocationsColumnType == ExtendedDataGridColumnType.Voltage)
                        {
                            return true;
                        }
                        break;
                    }
                case EnclosureType.ElvLedDriver:
                case EnclosureType.ELVDriver:
                case EnclosureType.ELVSDimmer:
                    {
                        if (equipmentLocationsColumnType == ExtendedDataGridColumnType.FixtureWattage ||
                            equipmentLocationsColumnType == ExtendedDataGridColumnType.FixtureQuantity)
                        {
                            return true;
                        }
                        break;
                    }
                default:
                    {
                        // Enclosure types with no case of their own show only ModelNumber and
                        // ClosureType.
                        if (equipmentLocationsColumnType == ExtendedDataGridColumnType.ModelNumber ||
                          equipmentLocationsColumnType == ExtendedDataGridColumnType.ClosureType )
                        {
                            return true;
                        }
                        break;
                    }
            }
            return false;
        }

        /// <summary>
        /// Starts from true and only ever turns it false, first by the device type's excluded
        /// columns and then by the product-type rules below, which apply to every device type. A
        /// device type with no case keeps every column unless a product rule hides it.
        /// </summary>
        private static bool ControlStationDeviceTypeCompatibleWithColumnType(ControlStationDeviceType controlStationDeviceType, ExtendedDataGridColumnType dataGridColumnType)
        {
            bool isCompatible = true;
            switch (controlStationDeviceType)
            {
                // For example, PowConLowVoltageInput with Fixture returns false, while with
                // ModelNumber it returns true because no product rule touches that column.
                case ControlStationDeviceType.PowConLowVoltageInput:
                    {
                        if (dataGridColumnType == ExtendedDataGridColumnType.Interface ||
                            dataGridColumnType == ExtendedDataGridColumnType.InterfaceQuantity ||
                            dataGridColumnType == ExtendedDataGridColumnType.Emergency ||
                            dataGridColumnType == ExtendedDataGridColumnType.ZoneNumber ||
                            dataGridColumnType == ExtendedDataGridColumnType.Fixture)
                        {
                            isCompatible = false;
                        }
                    }
                    break;
                case ControlStationDeviceType.StandAloneIOModuleLVDI4H:
                    {
                        if (dataGridColumnType == ExtendedDataGridColumnType.Interface ||
                            dataGridColumnType == ExtendedDataGridColumnType.InterfaceQuantity ||
                            dataGridColumnType == ExtendedDataGridColumnType.Emergency ||
                            dataGridColumnType == ExtendedDataGridColumnType.FixtureWattage ||
                            dataGridColumnType == ExtendedDataGridColumnType.TotalWattage ||
                            dataGridColumnType == ExtendedDataGridColumnType.FixtureQuantity ||
                            dataGridColumnType == ExtendedDataGridColumnType.ZoneNumber ||
                            dataGridColumnType == ExtendedDataGridColumnType.Fixture ||
                            dataGridColumnType == ExtendedDataGridColumnType.Voltage)
                        {
                            isCompatible = false;
                        }
                    }
                    break;

                // DeltaO2 and P7K924HV share a case and hide only the interface and emergency
                // columns.
                case ControlStationDeviceType.DeltaO2:
                case ControlStationDeviceType.P7K924HV:
                    {
                        if (dataGridColumnType == ExtendedDataGridColumnType.Interface ||
                            dataGridColumnType == ExtendedDataGridColumnType.InterfaceQuantity ||
                            dataGridColumnType == ExtendedDataGridColumnType.Emergency)
                        {
                            isCompatible = false;
                        }
                    }
                    break;
                // LVAbrusShadeInterface hides every lamp, fixture, wattage, voltage, emergency and
                // interface column, which still leaves ModelNumber and ZoneNumber visible.
                case ControlStationDeviceType.LVAbrusShadeInterface:
                    {
                        if (dataGridColumnType == ExtendedDataGridColumnType.Emergency ||
                            dataGridColumnType == ExtendedDataGridColumnType.Fixture ||
                            dataGridColumnType == ExtendedDataGridColumnType.Voltage ||
                            dataGridColumnType == ExtendedDataGridColumnType.LampWattage ||
                            dataGridColumnType == ExtendedDataGridColumnType.LampQuantity ||
                            dataGridColumnType == ExtendedDataGridColumnType.FixtureQuantity ||
                            dataGridColumnType == ExtendedDataGridColumnType.TotalWattage ||
                            dataGridColumnType == ExtendedDataGridColumnType.Interface ||
                            dataGridColumnType == ExtendedDataGridColumnType.InterfaceQuantity ||
                            dataGridColumnType == ExtendedDataGridColumnType.FixtureWattage)
                        {
                            isCompatible = false;
                        }
                    }
                    break;
                case ControlStationDeviceType.PowerUpModule:
                    {
                        if (dataGridColumnType == ExtendedDataGridColumnType.ModelNumber)
                        {
                            isCompatible = false;
                        }
                    }
                    break;
                
            }
            // Fixture wattage is hidden for Quantum, stand-alone and myRoom products; lamp wattage and quantity for QuantumResi and RadioRA 3
            if (dataGridColumnType == ExtendedDataGridColumnType.FixtureWattage &&
                    GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
            {
                isCompatible = false;
            }
            else if (dataGridColumnType == ExtendedDataGridColumnType.LampWattage ||
                dataGridColumnType == ExtendedDataGridColumnType.LampQuantity)
            {
                // The lamp rule depends only on product type, so it overrides a true from the
                // device table. For example, DeltaO2 with LampWattage passes its case but becomes
                // false under QuantumResi or RadioRa3.
                if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {
                    isCompatible = false;
                }
            }
            return isCompatible;
        }

        /// <summary>
        /// Collapsed is used instead of Hidden so that a column not needed takes no space in the
        /// grid.
        /// </summary>
        public static Visibility EnclosureTypeToVisibility(EnclosureType enclosureType, EnclosureDeviceType enclosureDeviceType, ExtendedDataGridColumnType equipmentLocationsColumnType)
        {
            bool visiblebool = EnclosureTypeToBoolean(enclosureType,enclosureDeviceType, equipmentLocationsColumnType);
            Visibility visibility = Visibility.Collapsed;
            if (visiblebool)
            {
                visibility = Visibility.Visible;
            }
            return visibility;
        }

        /// <summary>
        /// Same mapping for control station devices: compatible columns are Visible and all others
        /// Collapsed.
        /// </summary>
        public static Visibility DeviceTypeToColumnVisibilityConverter(ControlStationDeviceType controlStationDeviceType, ExtendedDataGridColumnType deteGridColumnType)
        {
            bool visiblebool = ControlStationDeviceTypeCompatibleWithColumnType(controlStationDeviceType, deteGridColumnType);
            Visibility visibility = Visibility.Collapsed;
            if (visiblebool)
            {
                visibility = Visibility.Visible;
            }
            return visibility;
        }
    }
}
