/*
 * Exposes a fan speed configuration's four speed levels as bytes, its Xid and its
 * communications-master id. It also gives the fan component number and the total number of speeds,
 * both read from the model info of the parent control station device. The typed wrapper is reached
 * through TypedDomainObject.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;


namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Object providing data for FanSpeedConfiguration.
    /// </summary>
    public class FanSpeedConfigurationData : TypedDataObjectBase<FanSpeedConfiguration>
    {
        public FanSpeedConfigurationData(IDomainObject domainObject) : base(domainObject) { }

        /// <summary>
        /// If the parent is not a ControlStationDevice this is null, and ComponentNumber and
        /// TotalFanSpeeds then throw NullReferenceException.
        /// </summary>
        private ControlStationDevice ParentDevice => domainObject.BelridorParent as ControlStationDevice;

        public string XId => this.TypedDomainObject.Xid;

        /// <summary>
        /// In the default unchecked context the byte cast keeps only the low 8 bits, so a speed of
        /// 300 would export as 44; the other speeds are cast the same way.
        /// </summary>
        public byte LowSpeed => (byte)this.TypedDomainObject.LowSpeed;

        public byte MediumSpeed => (byte)this.TypedDomainObject.MediumSpeed;

        public byte MediumHighSpeed => (byte)this.TypedDomainObject.MediumHighSpeed;

        public byte HighSpeed => (byte)this.TypedDomainObject.HighSpeed;

        public uint ComponentNumber => this.ParentDevice.ModelInfo.FanConfigurationInfo.ComponentNumber;

        public long CommMasterDeviceID => this.GetDefaultID(this.TypedDomainObject.CommunicationsMasterDevice);

        public uint TotalFanSpeeds => this.ParentDevice.ModelInfo.FanConfigurationInfo.TotalFanSpeeds;
    }
}
