/*
 * Wraps a shade group's sensor association so screens can bind to it. SensorAssignedTo turns the
 * assigned domain sensor or sensor group into its cached model view. AssociationIndex is a
 * view-side value that raises a change notification on every set.
 */
using Belridor.Gulliver.ModelViews.ModelViews;

namespace Belridor.Gulliver.ModelViews;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

public class ShadeGroupSensorAssociationModelView : DomainObjectModelViewBase, IParentModelViewType<ShadeGroupModelView, ShadeGroup>
{
    internal ShadeGroupSensorAssociation ShadeGroupSensorAssociation =>
        (ShadeGroupSensorAssociation)DomainObject;

    public SensorBaseModelView SensorAssignedTo
    {
        get
        {
            SensorBaseModelView assignedDevice = null;

            // Returns null when nothing is assigned or the assigned object is neither a Sensor nor
            // a SensorGroup. A single Sensor is looked up through SensorModelView's own cache
            // helper, while a SensorGroup goes through the shared ModelViewCache.
            if (ShadeGroupSensorAssociation.SensorAssignedTo != null)
            {
                if (ShadeGroupSensorAssociation.SensorAssignedTo is Sensor)
                {
                    assignedDevice =
                        SensorModelView.GetSensorModelViewFromCache((Sensor)
                            ShadeGroupSensorAssociation.SensorAssignedTo);
                }
                else if (ShadeGroupSensorAssociation.SensorAssignedTo is SensorGroup)
                {
                    assignedDevice =
                        ModelViewCache.GetModelView<SensorGroupModelView>(
                            (IDomainObject)ShadeGroupSensorAssociation.SensorAssignedTo);
                }
            }

            return assignedDevice;
        }
    }

    private int associationIndex;

    public int AssociationIndex
    {
        get { return associationIndex; }
        set
        {
            // Only this field is written and the domain object is untouched. The notification
            // fires even when the new value equals the old one.
            associationIndex = value;
            OnPropertyChanged(nameof(AssociationIndex));
        }
    }
}
