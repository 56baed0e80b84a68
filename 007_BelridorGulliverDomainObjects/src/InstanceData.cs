/*
 * Abstract base for the import snapshots. Subclasses supply GetDomainObject, and Validate uses it
 * to find the live object, then compares that object with the stored XId and ObjectType. Validate
 * returns the first failure and logs it, and GetInfoMessage turns a result into user text.
 * Subclasses can relax the XID rule through ValidateXid or change the messages.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging]
    public abstract class InstanceData
    {
        private static ILogger<InstanceData> Log => BelridorLogging<InstanceData>.Log;

        public uint Id { get; set; }

        public string Name { get; set; }

        public ObjectType ObjectType { get; set; }

        public string XId { get; set; }

        /// <summary>
        /// Should return the live object for Id, or null if there is none.
        /// </summary>
        public abstract ProjectDomainObjectBase GetDomainObject();

        /// <summary>
        /// The checks run in a fixed order: existence, then XID, then object type. Only the first
        /// failure is returned and logged, and NoError means all three passed.
        /// </summary>
        public virtual InstanceDataValidationType Validate()
        {
            ProjectDomainObjectBase projectDomainObjectBase = GetDomainObject();
            InstanceDataValidationType instanceDataValidationType = InstanceDataValidationType.NoError;

            if (projectDomainObjectBase == null)
            {
                instanceDataValidationType = InstanceDataValidationType.ObjectDoesNotExist;
                Log.LogInformation("myRoomXC: Import fails {ObjectType}:{ObjectId} as object does not exist", ObjectType, Id);
            }
            else if (!ValidateXid(projectDomainObjectBase))
            {
                instanceDataValidationType = InstanceDataValidationType.XIdMismatch;
                Log.LogInformation("myRoomXC: Import fails {ObjectType}:{ObjectId} as XID of InstanceData: {InstanceDataXId} and DomainObject: {DomainObjectXId} do not match", ObjectType, Id, XId, projectDomainObjectBase.Xid);
            }
            else if (projectDomainObjectBase.ObjectType != ObjectType)
            {
                instanceDataValidationType = InstanceDataValidationType.ObjectTypeMismatch;
                Log.LogInformation("myRoomXC: Import fails {ObjectType}:{ObjectId} as ObjectType of InstanceData: {InstanceDataObjectType} and DomainObject: {DomainObjectObjectType} do not match", ObjectType, Id, ObjectType, projectDomainObjectBase.ObjectType);
            }

            return instanceDataValidationType;
        }

        public virtual bool ValidateXid(ProjectDomainObjectBase domainObject)
        {
            // Uses ordinal string equality, so a difference in case fails, and both values being
            // null counts as a match.
            return domainObject.Xid == XId;
        }

        public virtual string GetInfoMessage(InstanceDataValidationType validationType)
        {
            string infoMessage = string.Empty;

            // Only ObjectDoesNotExist produces text. Every other result, including the mismatches,
            // yields an empty string.
            switch (validationType)
            {
                case InstanceDataValidationType.ObjectDoesNotExist:
                    {
                        // Name is the only argument passed to the localised format.
                        infoMessage = string.Format(Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance().GetString(Infrastructure.I18N.I18NStringKey.StartupWizard_ImportPreviousProjectDatabase_SpecifyMissingObject), Name);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            return infoMessage;
        }
    }
}
