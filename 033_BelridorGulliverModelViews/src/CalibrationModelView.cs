/*
 * Empty in the first commit; written from its caller (SensorModelView.Calibration, which asks
 * ModelViewCache for the model view of a sensor's calibration): the model view of one
 * calibration, whose parent is its sensor.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews
{
    public class CalibrationModelView : DomainObjectModelViewBase, IParentModelViewType<SensorModelView, Sensor>
    {
    }
}
