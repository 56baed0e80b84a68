/*
 * Written here from the callers: the device's assigned sensors of every type (SensorTypes.None is
 * no filter), with those on the links the device owns, as GetAssignedSensors(SensorTypes) gives them.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public abstract partial class DomainDeviceBase
    {
        public ReadOnlyCollection<Sensor> GetAssignedSensors()
        {
            return GetAssignedSensors(SensorTypes.None);
        }
    }
}
