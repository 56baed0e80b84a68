/*
 * Builds a localized text note for a thermostat controller from a multi-binding, comparing the
 * zones it serves through its zone control UIs with the zones of the devices on its Modbus link.
 * When a second bound value is a zone, the note covers only that zone. Otherwise the note
 * summarizes all assigned zones and, for split-zone setups, counts how many fall on each side.
 * Every piece of text comes from the I18N manager and is joined in a fixed order.
 */
using Belridor.Gulliver.ModelViews;
using System;
using System.Linq;
using System.Text;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class CompanionMasterNotationConverter : IMultiValueConverter
    {
        /// <summary>
        /// values[0] must be the controller; values[1] is optional and, when it is an HVAC zone,
        /// selects the single-zone note.
        /// </summary>
        public object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var controllerDMV = values[0] as ControlStationDeviceModelView;

            // Binding.DoNothing leaves the target's current value unchanged instead of clearing
            // it, whenever the controller or its link data is missing.
            if (controllerDMV == null || !controllerDMV.IsPalladiomThermostat || controllerDMV.ModbusLinkNode == null || controllerDMV.ModbusLinkNode.DeviceNodesOnAssignedLink == null)
            {
                return Binding.DoNothing;
            }

            string notation = string.Empty;
            
            if (values.Count() == 2 && values[1] is HVACZoneModelView)
            {
                HVACZoneModelView hvacZone = (HVACZoneModelView)values[1];
                // The zone matches when any device node on the link has a DeviceModelView equal
                // (by ==) to the zone's assigned controller; the matched and unmatched cases
                // append different strings.
                if (controllerDMV.ModbusLinkNode.DeviceNodesOnAssignedLink.Any(d => d.DeviceModelView == hvacZone.AssignedController))
                {
                    notation += VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)30245);
                }
                else
                {
                    notation += VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)12636);
                }
            }
            else if (controllerDMV.ZoneControlUIModelViewCollection.Where(zcui => zcui.AssignedZone != null).Select(zcui => zcui.AssignedZone).ToList().Count > 0) 
            {             
                // This branch runs only when at least one zone control UI has an assigned zone;
                // otherwise the note stays empty.
                notation += VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)19720);

                if (controllerDMV.IsConfiguredForSplitZone)
                {
                    
                    // Collects the first assigned zone of each third-party device on the link.
                    var modbusPro3ControlledZones = controllerDMV.ModbusLinkNode.DeviceNodesOnAssignedLink.Select(ln => (ThirdPartyDeviceModelView)ln.ParentModelView).Select(tpd => tpd.FirstAssignedZone).ToList();
                    
                    var ZoneControlUIs = controllerDMV.ZoneControlUIModelViewCollection.Where(zcui => zcui.AssignedZone != null).Select(zcui => zcui.AssignedZone).ToList();
                   
                    // Except and Intersect act as set operations and drop duplicates. For example,
                    // UI zones {A,B,C} and link zones {B,D} give 2 UI-only zones (A,C) and 1
                    // shared zone (B).
                    var ZonesViaZoneControlUIOnly = ZoneControlUIs.Except(modbusPro3ControlledZones).Count();
 
                    var ZonesWhichIsBoth = ZoneControlUIs.Intersect(modbusPro3ControlledZones).Count();

                   
                    if(ZonesWhichIsBoth > 0)
                    {
                        notation += String.Format("{0}{1} {2}", VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)30245), VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)13444),  ZonesWhichIsBoth);                    
                        // A count above 1 picks one suffix string and exactly 1 picks the other.
                        notation += (ZonesWhichIsBoth > 1) ? String.Format(" {0}", VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)17473)) : String.Format(" {0}", VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)20153));
                    }

                    if(ZonesViaZoneControlUIOnly > 0)
                    {
                        // The separator goes in only when the shared-zone text already sits before
                        // it.
                        if (ZonesWhichIsBoth > 0)
                        {
                            notation += String.Format("{0} ", VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)19723));            
                        }

                        notation += String.Format("{0}{1} {2}", VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)12636), VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)13444), ZonesViaZoneControlUIOnly);                    
                        notation += (ZonesViaZoneControlUIOnly > 1) ? String.Format(" {0}", VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)17473)) : String.Format(" {0}", VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)20153));
                    }
                }
                else 
                {                                     
                    // Without split zones, the choice depends only on whether the link has any
                    // device nodes, not on which zones match.
                    notation += controllerDMV.ModbusLinkNode.DeviceNodesOnAssignedLink.Count > 0 ? VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)30245) : VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)12636);
                }

                // The closing string is appended after both the split and non-split branches.
                notation += VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)19721);
            }

            return notation;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way binding is supported.
            throw new NotImplementedException();
        }
    }
}
