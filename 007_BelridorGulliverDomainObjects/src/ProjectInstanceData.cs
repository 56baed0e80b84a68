/*
 * Holds the project-level snapshot, with its Guid and on-premises settings, and checks it against
 * the single project object.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class ProjectInstanceData : InstanceData
    {
        public System.Guid Guid
        {
            get;
            set;
        }

        public bool IsOnPremProject
        {
            get;
            set;
        }

        public string OnPremPlaceXid
        {
            get;
            set;
        }

        public override ProjectDomainObjectBase GetDomainObject()
        {
            // Id is ignored, because the project is fetched without a key.
            return Project.Fetch();
        }

        public override bool ValidateXid(ProjectDomainObjectBase domainObject)
        {
            // Always true, so the project never fails on XID. Only its existence and object type
            // are checked.
            return true;
        }
    }
}
