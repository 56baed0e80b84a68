/*
 * Holds the BACnet settings snapshot, with its object type fixed when the snapshot is constructed.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class BacNetPropertiesInstanceData : InstanceData
    {
        #region CTOR
        public BacNetPropertiesInstanceData() : base()
        {
            // The object type is set here because the base class never sets it, and Validate
            // compares it against the live object's type.
            ObjectType = ObjectType.BACNetProperties;
        }
        #endregion //CTOR

        #region Properties
        public ushort NetworkNumber { get; set; }

        public ushort Port { get; set; }

        public string BBMDIPAddress { get; set; }

        public uint BBMDTimeToLive { get; set; }
        #endregion //Properties

        public override ProjectDomainObjectBase GetDomainObject()
        {
            return BACNetProperties.Fetch(Id);
        }

        public override string GetInfoMessage(InstanceDataValidationType validationType)
        {
            // Returns an empty message for every result, including a missing object, so this
            // snapshot never adds text to the import report.
            return string.Empty;
        }
    }
}
