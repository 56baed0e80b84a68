/*
 * Decides whether the occupancy preset assignment grid shows its information icon, replacing the
 * base grid's rule: the icon is hidden only when the selected preset's parent is a conditional
 * object.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class QuantumOccupancyPresetAssignmentGridViewModel : OccupancyPresetAssignmentGridViewModel
    {
        public override bool ShowInformationIcon
        {
            get
            {

                // Anything that is not a domain object model view, including no selection at all,
                // keeps the icon visible.
                var pmModelView = SelectedPresetModelView as DomainObjectModelViewBase;
                if (pmModelView == null)
                {
                    return true;
                }
                var parentModelView = pmModelView.ParentModelView;
                var parentObjectType = parentModelView.ObjectType;
                if (parentObjectType == ObjectType.AdvancedConditionalProgrammingModel)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
    }
}
