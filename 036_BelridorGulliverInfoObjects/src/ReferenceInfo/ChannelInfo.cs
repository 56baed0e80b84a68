/*
 * One RF channel of the reference data (ReferenceInfoObjectType.ChannelInfo): its id and channel
 * number. RFChannelInfoDataProvider and ControlStationDeviceInfo build it from the rows they read, and
 * each channel id is built once and shared through ReferenceInfoObjectCache. Declared nowhere in the
 * first commit; written from its callers.
 */
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public class ChannelInfo : ReferenceInfoObjectBase
    {
        private byte channel;

        private ChannelInfo() : base(ReferenceInfoObjectType.ChannelInfo)
        {
        }

        public byte Channel
        {
            get { return channel; }
        }

        internal static ChannelInfo CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            ChannelInfo channelInfo = (ChannelInfo)ReferenceInfoObjectCache.GetCache().Cache.Get(ReferenceInfoObjectType.ChannelInfo, reader.GetNotNullUInt32("ChannelInfoID"));
            if (channelInfo is null)
            {
                channelInfo = new ChannelInfo();
                channelInfo.InitializeFromDatabase(reader);
                ReferenceInfoObjectCache.GetCache().Cache.Add(channelInfo);
            }

            return channelInfo;
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            Id = reader.GetNotNullUInt32("ChannelInfoID");
            channel = reader.GetByte("Channel");
        }
    }
}
