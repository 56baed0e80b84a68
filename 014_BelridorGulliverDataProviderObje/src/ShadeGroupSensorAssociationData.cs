/*
 * Exposes a link between a shade group and a sensor as two values: the assigned sensor's ID and
 * the sensor's base type cast to an integer. The domain object must be a
 * ShadeGroupSensorAssociation, because the as-cast leaves the field null otherwise and both
 * getters then throw.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class ShadeGroupSensorAssociationData: DataObjectBase
    {
        private ShadeGroupSensorAssociation shadeGroupSensorAssociation;
        public ShadeGroupSensorAssociationData(IDomainObject shadeGroupSensorAssociationObject) : base(shadeGroupSensorAssociationObject)
        {
            shadeGroupSensorAssociation = shadeGroupSensorAssociationObject as ShadeGroupSensorAssociation;
        }
        
        public Int64 AssignedSensorID
        {
            get { return GetDefaultID(shadeGroupSensorAssociation.SensorAssignedTo); }
        }

        public Int64 SensorBaseType
        {
            get { return (int)shadeGroupSensorAssociation.SensorBaseType; }
        }
        
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    // After an explicit dispose the reference is gone, so later getter calls throw
                    // NullReferenceException.
                    shadeGroupSensorAssociation = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
