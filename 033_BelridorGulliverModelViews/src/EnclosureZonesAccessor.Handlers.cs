/*
 * Written here: the two helpers EnclosureZonesAccessor calls and the first commit lacks.
 * CreateZoneAssignment hooks each row to this accessor (the row's AssignZoneModelView changes and
 * its zone's deletion both rebuild the table); RebuildZoneAssignments empties a link's old rows
 * one at a time through RemoveZoneAssignmentFromDictionary, which unhooks the row it takes out.
 */
namespace Belridor.Gulliver.ModelViews
{
    public partial class EnclosureZonesAccessor
    {
        private void AttachEventHandlersToZoneAssignment(ZoneAssignment zoneAssignment)
        {
            zoneAssignment.PropertyChanged += ZoneAssignment_PropertyChanged;
            if (zoneAssignment.AssignZoneModelView != null)
            {
                zoneAssignment.AssignZoneModelView.Zone.PropertyChanged += zone_PropertyChanged;
            }
        }

        private void RemoveZoneAssignmentFromDictionary(int linkIndex, int index)
        {
            ZoneAssignment zoneAssignment = ZoneAssignmentCollectionDictionary[linkIndex][index];
            zoneAssignment.PropertyChanged -= ZoneAssignment_PropertyChanged;
            if (zoneAssignment.AssignZoneModelView != null)
            {
                zoneAssignment.AssignZoneModelView.Zone.PropertyChanged -= zone_PropertyChanged;
            }
            ZoneAssignmentCollectionDictionary[linkIndex].RemoveAt(index);
        }
    }
}
