/*
 * Exposes a zonable controller's link to its emergency test group as a data record holding the
 * controller id, the group's id and the controller's object type number. The record keeps a
 * reference to the controller until it is disposed.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class DaliEmergencyTestGroupAssociationData : DataObjectBase
    {
        private ZonableControllerBase controllerData;

        public DaliEmergencyTestGroupAssociationData(IDomainObject domainObject)
               : base(domainObject)
        {
            // The object passed in must be a ZonableControllerBase with an assigned test group,
            // because the properties below read through this field.
            controllerData = domainObject as ZonableControllerBase;
        }

        public long ControllerID => ObjectID;

        public long RefDaliEmergencyGroupID => controllerData.DaliEmergencyTestGroupAssignedTo.Id;

        public long ControllerType => (int)controllerData.ObjectType;

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Drops the controller reference before the base disposal runs; the isDisposed
                    // check makes repeat calls do nothing.
                    controllerData = null;
                }

                base.Dispose(disposing);
            }
        }
    }
}
